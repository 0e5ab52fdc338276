/*
 * Code-behind with an empty Page_Load; the page adds no server logic.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;

namespace selraria.frame
{
    public partial class content : System.Web.UI.Page
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
