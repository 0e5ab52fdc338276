namespace selraria.aspx.sys
{
    public partial class select_agent
    {
        protected selraria.modules.Pager Pager2;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form2;
        protected System.Web.UI.WebControls.Button btnOK;
        protected System.Web.UI.WebControls.Button btnReturn;
        protected System.Web.UI.WebControls.DropDownList dropListChoosing;
        protected System.Web.UI.WebControls.TextBox txtChoosing;
        protected System.Web.UI.WebControls.Button btnQuery;
        protected System.Web.UI.WebControls.GridView gv_otheruser;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_id;
    }
}
