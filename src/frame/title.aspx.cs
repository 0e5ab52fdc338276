/*
 * Works out the greeting for the title frame: when the current user's name is non-empty, s_name
 * gets it and s_sex gets a polite form of address chosen from per.Sex. Otherwise both stay "".
 */
namespace selraria.frame
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;


	/// <summary>
	///		title 的摘要说明。
	/// </summary>
    public class title : pagebase
	{ 
		protected System.Web.UI.WebControls.Label Label1;
		protected void Page_Load(object sender, System.EventArgs e)
		{
            string sname = per.Username;
            if (sname != null && sname != "")
            {
                s_sex = per.Sex;
                s_name = sname;
                // Only "男" gives "先生"; any other value, including empty, gives "女士".
                if (s_sex == "男")
                {
                    s_sex = "先生";
                }
                else
                {
                    s_sex = "女士";
                }
            }
		}
        public string s_sex="";
        public string s_name="";
    }
}
