/*
 * Shows the department hierarchy from t_system_department as a tree on the first request.
 * BuildTree starts at parent id 0 and calls itself for each row, so the nesting follows the
 * parent_id links. Each node links to plan_grid.aspx with the department's id and name. The
 * private helpers below build quote-escaped SQL for deleting a department and collect descendant
 * ids into the shared sid field.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using TreeNode = Microsoft.Web.UI.WebControls.TreeNode;

namespace selraria.aspx.patrol
{
	public class department : pagebase
	{
		private csqlcon con = new csqlcon();
		public string msg;
		public string url;
		public string sid ="";
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
		protected Microsoft.Web.UI.WebControls.TreeView tvDept;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{
				tvDept.Nodes.Clear();
				BuildTree(0,null);
			}
		}

		#region 树形结构的构造
		/// <summary>
		/// 构建树型结构
		/// </summary>
		/// <param name="intFather">节点父节点的ID</param>
		/// <param name="pNode">节点的父节点,如果此父节点是树的根，则此参数为空</param>
		private void BuildTree(int intFather, TreeNode pNode)
		{
			// The parent filter and the sort run on the in-memory DataTable, not in SQL. For
			// example, intFather 3 gives "parent_id = 3", sorted by sort_id.
			string filterstr = "parent_id = " + intFather.ToString();			
			string sortstr= "sort_id";
			//根据节点的父节点，查找此父节点下得所有子节点
			string sql="select * from t_system_department";
			// The whole table is fetched again on every call. A tree of N departments therefore
			// queries the database N+1 times.
			System.Data.DataSet ds=con.getdataset(sql);
			System.Data.DataRow[] rows = ds.Tables[0].Select(filterstr,sortstr);
			//循环遍历得到的子节点集合
			
			foreach(System.Data.DataRow dr in rows)
			{
				//为此节点声称一个新的节点信息
				TreeNode node = new TreeNode();
				//设置节点的文本信息
				node.Text = dr["dept_Name"].ToString();
				node.NodeData = dr["ID"].ToString();
				// pNode is null only for the first call, so top-level departments go straight onto
				// the tree view and start expanded. Deeper levels start collapsed.
				if (pNode == null)
				{
					tvDept.Nodes.Add(node);
					node.Expanded=true;
				}
				else
				{
					pNode.Nodes.Add(node);
					node.Expanded = false;
				}
				//设置节点的URL地址
				node.NavigateUrl = "plan_grid.aspx?deptid="+dr["ID"].ToString()+"&deptname="+dr["dept_Name"].ToString();

				//递归创建当前节点得子节点
				BuildTree(int.Parse(dr["ID"].ToString()), node);
			}
		}
		#endregion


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

		private static string sqlstr(string s)
		{
			// Null becomes an empty string, and each single quote is doubled so the value can sit
			// inside a quoted SQL literal. For example, O'Neil becomes O''Neil.
			return s==null ? "" : s.Replace("'","''");
		}

		private void sqlDeleteID(string id)
		{
			string strsql="delete t_system_department where id='"+sqlstr(id)+"'";
			con.executesql(strsql);
		}

		private void allid(string id)
		{
			// Walks depth-first and appends each child id before that child's own descendants. If
			// id 2 has children 5 and 7, and 5 has child 9, sid becomes "5,9,7". sid is never
			// reset here, so repeated calls keep appending.
			string strsql="select * from t_system_department where parent_id='"+sqlstr(id)+"'";
			
			System.Data.DataSet ds=con.getdataset(strsql);
			for(int i=0;i<ds.Tables[0].Rows.Count;i++)
			{
				string a_id=ds.Tables[0].Rows[i]["id"].ToString();
				if(sid=="")
				{
					sid=a_id;
				}
				else
				{
					sid=sid+","+a_id;
				}
				allid(a_id);
			}
		}
	}
}
