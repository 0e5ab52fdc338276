using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace selraria.html
{
    public class menu_data : pagebase
    {
        private csqlcon con = new csqlcon();

        public string strHtml = "";
        public string msg = "";
        public string s_sex = "";
        public string s_name = ""; 
        public string menuId = "";
        public int num = 0;
        public string userid = "";
        public string custom = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            string method = Request.Params["method"];
            if (method == "getuser")
            {
                string str = "";
                str = "欢迎您，" + per.Username + "!";
                Response.Write(str);
                Response.End();
            }
            if (method == "getmenu")
            {
                userid = per.Userid;
                if (userid != null && userid != "")
                {
                    getRole(userid); //得到用户角色
                    try
                    {
                        createhtml();
                        Response.Write(strHtml);
                        Response.End();
                    }
                    catch
                    { Response.Write(""); Response.End(); }

                }
            }
            if (method == "getinfo")
            {
                if (per.Sn == null || per.Sn=="")
                    { 
                    DateTime start_time = Convert.ToDateTime(per.Start);
                    DateTime today_start = DateTime.Now.Date;
                    TimeSpan span = today_start - start_time;
                    int span_day = span.Days; //已试用天数
                    Response.Write("<div style='text-align:center; line-height:30px;'>试用期还剩 " + Convert.ToString(60 - span_day) + " 天!</div>");
                    Response.End();
                }
                else
                {
                    custom = per.Custom;
                    if (custom == "") custom = "示例单位";
                    Response.Write("<div style='text-align:center; line-height:30px; '>"+custom+"</div>");
                    Response.End();
                }
            }
        }


        private void createhtml()
        {
            string strmenu = "";
            string strsql;
            string strname;
            string strurl;
            string strid;
            string userName = per.Username;
            if (userName != null && userName != "")
            {
                s_name = userName;
            }
            strsql = "select * from t_system_menu where parent_id=0 order by sort_id";
            DataSet ds = con.getdataset(strsql);
            // 得到角色菜单权限数据
          
                strsql = "select menu_id from t_system_role_right where role_id in (" + this.role_id + ") and if_query=1";
                DataSet ds1 = con.getdataset(strsql);
                for (int j = 0; j < ds1.Tables[0].Rows.Count; j++)
                {
                    menuId = menuId + ds1.Tables[0].Rows[j]["menu_id"].ToString() + ",";
                }

                // 得到用户菜单权限数据
                strsql = "select menu_id from t_system_user_right where per_id='" + userid + "' and if_query=1";
                DataSet ds3 = con.getdataset(strsql);
                for (int j = 0; j < ds3.Tables[0].Rows.Count; j++)
                {
                    menuId = menuId + ds3.Tables[0].Rows[j]["menu_id"].ToString() + ",";
                }

                if (menuId.IndexOf(',') > 0)
                    menuId = menuId.Substring(0, menuId.LastIndexOf(',')); // 将菜单id串最后的","删除去

            else
                menuId = "''";

            strmenu = "<div id='acc' class='easyui-accordion' data-options='fit:true,border:false,animate:false'>";
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                strname = ds.Tables[0].Rows[i]["MENU_NAME"].ToString();
                strid = ds.Tables[0].Rows[i]["ID"].ToString();
                string sql = "select * from t_system_menu where id in (" + menuId + ") and parent_id=" + strid + " order by sort_id";
                DataSet ds2 = con.getdataset(sql);
                if (ds2.Tables[0].Rows.Count > 0)
                {
                    strmenu = strmenu + "<div title='" + strname + "' style='padding:1px;'>";
                    for (int j = 0; j < ds2.Tables[0].Rows.Count; j++)
                    {
                        strurl = ds2.Tables[0].Rows[j]["url"].ToString();
                        strname = ds2.Tables[0].Rows[j]["MENU_NAME"].ToString();
                        strid = ds2.Tables[0].Rows[j]["id"].ToString();
                        if (strurl != "" && strurl != null)
                        {
                            strmenu = strmenu + "<a href='#' class='easyui-linkbutton' plain='true' onclick=\"addTab('" + strname + "','" + strurl + "')\" style='width:144px; padding-left:20px' >" + strname + "</a>";
                        }
                    }
                    strmenu += "</div>";
                }
            }

            strHtml = strmenu + "</div>";

        }
    }
}
