/*
 * Builds the same permitted menu as a TreeView on the first request. getmenu merges role rights
 * and personal rights with if_query 1 into the comma list menuId, and BuildTree then adds nodes
 * recursively from the top level down.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;
namespace selraria.frame
{
	public class list1 :pagebase
	{
		private csqlcon con=new csqlcon();
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected Microsoft.Web.UI.WebControls.TreeView tvmenu;
		public String s_name="";
		public String s_sex="";
		public String menuId="";
		public String userid="";
		public list1()
		{
			
		}
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				userid = per.Userid;
				if(userid != null && userid != "")
				{
					s_sex = per.Sex;
					s_name = per.Username;
					if(s_sex == "男")
					{
						s_sex="先生";
					}
					else
					{
						s_sex="女士";
					}
					// getRole runs only when a user id is present, but getmenu runs either way and
					// uses role_id.
					getRole(userid);
				}
				getmenu();
				this.tvmenu.Nodes.Clear();
				this.BuildTree(0, null);
			}
		}
		private void getmenu()
		{
			string sql = "select menu_id from t_system_role_right where role_id in ("+role_id+") and if_query=1";
			DataSet ds1 = con.getdataset(sql);
			for(int i =0;i<ds1.Tables[0].Rows.Count;i++)
			{
				menuId = menuId + ds1.Tables[0].Rows[i]["menu_id"].ToString()+",";
			}
			
			string sql1 = "select menu_id from t_system_user_right where per_id='"+userid+"' and if_query=1";
			DataSet ds2 = con.getdataset(sql1);
			for(int i =0;i<ds2.Tables[0].Rows.Count;i++)
			{
				menuId = menuId + ds2.Tables[0].Rows[i]["menu_id"].ToString()+",";
			}			
			if(menuId.Length > 0)
				menuId = menuId.Substring(0, menuId.LastIndexOf(',')) ;				
			else
				menuId = "0" ;
		}

		/// <summary>
		/// Top-level rows are taken without a rights check. Below that level, a node appears only
		/// if its id is in menuId, so a node that is not granted hides its whole subtree. The full
		/// t_system_menu table is queried again on every call, then filtered and sorted by sort_id
		/// in memory with DataTable.Select.
		/// </summary>
		private void BuildTree(int intFather,Microsoft.Web.UI.WebControls.TreeNode pNode)
		{
			string filterstr="";
			if(intFather==0)
				filterstr = "parent_id = " + intFather;
			else
				filterstr = "id in ("+menuId + ") and parent_id = " + intFather;
			string sortstr = "sort_id";
										  
			string strsql="select * from t_system_menu ";

			DataSet dst = con.getdataset(strsql);

			DataRow[] drs=dst.Tables[0].Select(filterstr,sortstr);
            
			String id="";
			string url="";
			foreach (DataRow dr in drs)
			{
				Microsoft.Web.UI.WebControls.TreeNode menu=new Microsoft.Web.UI.WebControls.TreeNode();
				menu.Text =HttpUtility.HtmlEncode(dr["menu_name"].ToString());
				id=dr["id"].ToString();
				menu.NodeData =id;
				// Top-level nodes start expanded with a folder image, while deeper nodes start
				// collapsed without one.
				if (pNode==null)
				{
				   tvmenu.Nodes.Add(menu);
				   menu.Expanded=true;
				}
				else
				{
				   pNode.Nodes.Add(menu);
				   menu.Expanded=false;
				}
				if(intFather == 0)
				{ 
					menu.ImageUrl="../Image/019.GIF";//文件夹
				}
				else
				{
					menu.ImageUrl="";
				}
				
				
				
				url = dr["url"].ToString();
				// Nodes with a url link to it with ?menuId= and their id. The recursion stops when
				// a node has no permitted children.
				if(url=="" || url==null)
					menu.NavigateUrl =""; 
				else				
					menu.NavigateUrl=url+"?menuId="+id;  //为子节点添加链接
				BuildTree(int.Parse(dr["id"].ToString()),menu);
			}
		}
	}
}
