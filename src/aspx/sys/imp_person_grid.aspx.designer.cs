namespace selraria.aspx.sys
{
	public partial class imp_person_grid
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.HtmlControls.HtmlInputFile fileup;
		protected System.Web.UI.WebControls.Button btn_imp;
		protected System.Web.UI.WebControls.Button Button1;
	}
}
