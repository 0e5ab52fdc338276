namespace selraria.frame
{
    public partial class content
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Image Image1;
    }
}
