/*
 * Builds the menu as an HTML string in strHtml for the current user. It lists top-level menus from
 * t_system_menu, each followed by a hidden block of the child menus the user may open. Permission
 * comes from role rights and personal rights with if_query 1, merged into the comma list menuId.
 * getRole is called first, and createhtml then uses role_id in its rights query.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace selraria.frame
{
	public class list :pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		public string strHtml = "";
		public String msg="";
		public String s_sex="";
		public String s_name="";
		public String menuId="";
        public int num = 0;
		csqlcon con=new csqlcon();
		public String userid="";
		public list()
		{
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			userid = per.Userid;
			if(userid != null && userid != "")
			{
				getRole(userid); 
				// Any error while building leaves strHtml empty instead of failing the page.
				try
				{
					createhtml();
				}
				catch
				{
				}
			}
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
		private void createhtml()
		{
			String strChild="";
			String mname="";
			String mid="";
			string html="";
			string username = per.Username;
			if(username != null && username != "")
			{
				s_sex = per.Sex;
				s_name = username;
				// A per.Sex of 男 selects the title 先生. Every other value, including empty, gives
				// 女士.
				if(s_sex == "男")
				{
					s_sex="先生";
				}
				else
				{
					s_sex="女士";
				}
			}
			
			String sql="select * from t_system_menu where parent_id=0 order by sort_id";

			DataSet ds=con.getdataset(sql);

			// Menu ids from both queries are appended with a trailing comma, which is cut off
			// afterwards, and duplicates are kept. Example: role rows 3 and 7 plus user row 7 give
			// "3,7,7". With no rows, menuId becomes 0 so the IN list is still valid.
			string sql1 = "select menu_id from t_system_role_right where role_id in ("+role_id+") and if_query=1";
			DataSet ds1 = con.getdataset(sql1);
			for(int i =0;i<ds1.Tables[0].Rows.Count;i++)
			{
				menuId = menuId + ds1.Tables[0].Rows[i]["menu_id"].ToString()+",";
			}
			
			string sql2 = "select menu_id from t_system_user_right where per_id='"+userid+"' and if_query=1";
			DataSet ds2 = con.getdataset(sql2);
			for(int i =0;i<ds2.Tables[0].Rows.Count;i++)
			{
				menuId = menuId + ds2.Tables[0].Rows[i]["menu_id"].ToString()+",";
			}			
			if(menuId.Length > 0)
				menuId = menuId.Substring(0, menuId.LastIndexOf(',')) ;				
			else
				menuId = "0" ;
			
			for(int j=0;j<ds.Tables[0].Rows.Count;j++)
			{
				mname=ds.Tables[0].Rows[j]["MENU_NAME"].ToString();
				mid=ds.Tables[0].Rows[j]["ID"].ToString();
                string sql3 = "select * from t_system_menu where id in ("+menuId+") and parent_id="+mid+" order by sort_id";

				DataSet ds3=con.getdataset(sql3);
				strChild="";
				// A top-level menu is written only when at least one child is permitted. num++
				// runs after the header's menu(num) call, so header k and row submenu_k share the
				// same number, and num advances only for menus that are written.
				if(ds3.Tables[0].Rows.Count >0)
				{
					html+="<table width='164' border='0' cellspacing='0' cellpadding='0'><tr><td width='2'></td><td width='161'><table width='161' border='0' cellspacing='0' cellpadding='0'><tr><td width='161' height='28' background='../Image/titlelift.jpg' onclick=menu("+num+") style='CURSOR:hand'><table width='161' border='0' cellspacing='0' cellpadding='0'><tr><td colspan='2' height='5'></td></tr><tr><td width='25'></td><td width='136' class='Menu_Title'>&nbsp;&nbsp;"+HttpUtility.HtmlEncode(mname)+"</td></tr></table></td></tr>";

					strChild="<tr><td height='68' bgcolor='#E0ECFC' id='submenu_"+(num++)+"' style='DISPLAY: none;'><table width='90%' align='center'> ";
					
					for(int k=0;k<ds3.Tables[0].Rows.Count;k++)
					{
						String menulink = ds3.Tables[0].Rows[k]["url"].ToString();
						String menu_name = ds3.Tables[0].Rows[k]["MENU_NAME"].ToString();
						String menuid=ds3.Tables[0].Rows[k]["id"].ToString();
						
						// Children with an empty url are left out. Under 应用系统, links open in a new
						// window without menuId; all other links open in the main frame with
						// ?menuId= set to the child's id.
						if( menulink!="" && menulink!=null)
						{
							if(mname=="应用系统")
							{
								strChild+="<tr><td height='22'>&nbsp;&nbsp;&nbsp;&nbsp;<img src='../Image/icon.gif' width='8' height='9'>&nbsp;<a href="+menulink+" target='_blank' onclick=ShowSession(\""+HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(mname+","+menu_name))+"\") >"+HttpUtility.HtmlEncode(menu_name)+"</a></td></tr>";		
							}
							else
							{
								strChild+="<tr><td height='22'>&nbsp;&nbsp;&nbsp;&nbsp;<img src='../Image/icon.gif' width='8' height='9'>&nbsp;<a href="+menulink+"?menuId="+menuid+" target='main' onclick=ShowSession(\""+HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(mname+","+menu_name))+"\") >"+HttpUtility.HtmlEncode(menu_name)+"</a></td></tr>";		
							}															
						}																
					}
					strChild+=" </table></td></tr></table></td><td width='2'></td></tr></table>";

				}
				html+=strChild;
			}
			strHtml=html;
		}
	}
}
