namespace selraria.aspx.tj
{
    public partial class patrol_data_mx
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.GridView gdv;
    }
}
