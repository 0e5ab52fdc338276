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
           url =   url.Replace("~", "&");
           if (title == null || title == "") title = Session["title"].ToString();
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
