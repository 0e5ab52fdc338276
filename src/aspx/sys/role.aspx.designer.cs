namespace selraria.aspx.sys
{
    public partial class role
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.GridView gdv;
        protected System.Web.UI.WebControls.DataGrid dgrdRole;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdnItemIndex;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdnEditMode;
    }
}
