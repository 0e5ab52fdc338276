namespace selraria.aspx.tj
{
    public partial class holiday_apply_record
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.GridView gdv;
    }
}
