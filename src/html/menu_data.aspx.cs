/*
 * Answers small requests, chosen by the method parameter, by writing a text or HTML fragment and
 * ending the response. getuser returns a greeting with the user name, and getinfo returns either a
 * remaining-days notice or a custom footer text. getmenu builds the accordion menu the current
 * user may see: createhtml gathers into menuId the ids that the user's roles and the person's own
 * rights allow to be queried, then emits one panel of links for each top-level menu that has
 * permitted children.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace selraria.html
{
	/// <summary>
	/// menu_data 的摘要说明。
	/// </summary>
	public class menu_data : pagebase
	{
        csqlcon con = new csqlcon();
        public string strHtml = "";
        public string msg = "";
        public string s_sex = "";
        public string s_name = "";
        public string menuId = "";
        public int num = 0;
        public string userid = "";
        public string custom = "";
		protected void Page_Load(object sender, System.EventArgs e)
		{
            string method = Request.Params["method"];
            // Response.End stops the request, so each request runs at most one branch.
            if (method == "getuser")
            {
                string stxt = "";
                stxt = "欢迎您，" + per.Username + "!";
                Response.Write(stxt);
                Response.End();
            }
            //其他功能
            if (method == "getmenu")
            {
                // createhtml reads userid in its user-rights query, and getRole is called with the
                // same value before createhtml runs.
                userid = per.Userid;
                if (userid != null && userid != "")
                {
                    getRole(userid);
                    try
                    {
                        createhtml();

                        Response.Write(strHtml);
                        Response.End();
                    }
                    catch
                    {
                        Response.Write(""); Response.End();
                    }
                }
            }
            if (method == "getinfo")
            {
                // When per.Sn is null or empty, the notice shows 60 minus the whole days from
                // per.Start to today. For example, a start 15 days ago shows 45, and the number
                // turns negative after 60 days.
                if (per.Sn == null || per.Sn == "")
                {
                    DateTime startdate = Convert.ToDateTime(per.Start);
                    DateTime enddate = DateTime.Now.Date;
                    TimeSpan sp = enddate - startdate;
                    int days = sp.Days;
                    Response.Write("<div style='text-align:center; line-height:30px;'>试用期还剩 " + Convert.ToString(60 - days) + " 天!</div>"); Response.End();
                }
                else
                {
                    custom = per.Custom;
                    // An empty custom text falls back to a default notice.
                    if (custom == "") custom = "示例软件公司.版权所有";
                    Response.Write("<div style='text-align:center; line-height:30px; '>" + custom + "</div>"); Response.End();
                }
            }
        }
        private void createhtml()
        {
            string menu,menuTitle;
            string str = "";
            string username = per.Username;
            if (username != null && username != "")
            {
                s_name = username;
            }
             string sqlco = "select * from t_system_menu where parent_id=0 order by sort_id";//获取用户菜单
                System.Data.DataSet dscc = con.getdataset(sqlco);
                // role_id is placed inside IN (...) as written, so it must already be a
                // comma-separated list of ids.
                string role_right = "select menu_id from t_system_role_right where role_id in (" + role_id + ") and if_query=1";
                System.Data.DataSet dscr = con.getdataset(role_right);
                for (int i = 0; i < dscr.Tables[0].Rows.Count; i++)
                {
                    // Each id from the roles, and then from the person's own rights, is appended
                    // with a trailing comma. Duplicates are kept, which IN tolerates.
                    menuId = menuId + dscr.Tables[0].Rows[i]["menu_id"].ToString() + ",";
                }
                string user_right = "select menu_id from t_system_user_right where per_id='" + userid + "' and if_query=1";
                System.Data.DataSet dsco = con.getdataset(user_right);
                for (int i = 0; i < dsco.Tables[0].Rows.Count; i++)
                {
                    menuId = menuId + dsco.Tables[0].Rows[i]["menu_id"].ToString() + ",";
                }
                // Removes the last comma, so "5,9," becomes "5,9". With no ids at all, the list
                // becomes '' and IN ('') matches no menu, so every panel is skipped.
                if (menuId.IndexOf(',') > 0) menuId = menuId.Substring(0, menuId.LastIndexOf(','));
                else menuId = "''";

                str = "<div id='acc' class='easyui-accordion' data-options='fit:true,border:false,animate:false'>";
                for (int i = 0; i < dscc.Tables[0].Rows.Count; i++)
                {
                    menuTitle = dscc.Tables[0].Rows[i]["MENU_NAME"].ToString();
                    menu = dscc.Tables[0].Rows[i]["ID"].ToString();
                    // Runs one query per top-level menu to fetch its permitted children in sort
                    // order. A top-level menu with none gets no panel.
                    string sqlmenu = "select * from t_system_menu where id in (" + menuId + ") and parent_id=" + menu+" order by sort_id";
                    System.Data.DataSet ds = con.getdataset(sqlmenu);
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        str += "<div title='" + menuTitle + "' style='padding:1px;'>";
                        for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                        {
                            string menuUrl = ds.Tables[0].Rows[j]["url"].ToString();
                            string menuText = ds.Tables[0].Rows[j]["MENU_NAME"].ToString();
                            string menuItemId = ds.Tables[0].Rows[j]["id"].ToString();
                            // A child without a url produces no link, yet it still counts toward
                            // opening the panel, so a panel whose children all lack a url is
                            // emitted empty.
                            if (menuUrl != "" && menuUrl!=null)
                            {
                                // Each link passes the menu text as the tab title and the url as
                                // the address to the client function addTab.
                                str += "<a href='#' class='easyui-linkbutton' plain='true' onclick=\"addTab('" + menuText + "','" + menuUrl + "')\" style='width:144px; padding-left:20px' >" + menuText + "</a>";
                            }
                        }
                        str += "</div>";
                    }
                }
                // Closes the accordion once, after all the panels. strHtml is what getmenu writes.
                strHtml = str + "</div>";
           
        }
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion
	}
}
