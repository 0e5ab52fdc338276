/*
 * Hosts another page whose address comes from the url query parameter, and takes its title from
 * session when the title is empty.
 */
using System;
using System.Web;

namespace selraria.aspx
{
    public class ShowModal : pagebase
    {
        public string url = "";
        public string title = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            url = Request.QueryString["url"].ToString();
           // Callers write & as ~ so that the inner page's query string stays inside this one
           // parameter.
           url =   url.Replace("~", "&");
           if (title == null || title == "") title = Convert.ToString(Session["title"]);
        }

        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
        }
    }
}
