namespace selraria.aspx.patrol
{
    public partial class class_grid
    {
        protected selraria.modules.Pager Pager1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.DropDownList ddl_tj;
        protected System.Web.UI.WebControls.TextBox tb_value;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.GridView gdv;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
    }
}
