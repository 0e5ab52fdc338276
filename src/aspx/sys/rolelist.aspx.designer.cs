namespace selraria.aspx.sys
{
	public partial class rolelist
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Microsoft.Web.UI.WebControls.TreeView tvMenu;
	}
}
