namespace selraria.aspx.jq
{
    public partial class imp_person_holiday
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HyperLink HyperLink1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile fileup;
        protected global::System.Web.UI.WebControls.Button btn_imp;
        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
