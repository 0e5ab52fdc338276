/*
 * Shows the patrol routes as a tree on the first request. It builds one root node with a fixed
 * label, then adds one child per route from t_system_baseinfo ordered by sort_id. Each child shows
 * the route name, carries the description as a hover title, and links to route_eq_list.aspx with
 * the route id and name. The type query value is stored in ViewState.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;
using TreeNode = Microsoft.Web.UI.WebControls.TreeNode;

namespace selraria.aspx.patrol
{
	public class route_list : System.Web.UI.Page
	{
		private csqlcon con = new csqlcon();
		public string msg;
		public string url;
		public string sid ="";
		public string id ="";
		public string sql ="";
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Microsoft.Web.UI.WebControls.TreeView tvMenu;
		
		public string type
		{
			get
			{
				object obj=this.ViewState["type"];
				if (obj==null) return "";
				// Returns the stored value as text, or an empty string if none was stored.
				return this.ViewState["type"].ToString();
			}
			set{this.ViewState["type"] = value;}
		}


		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{
				type=Request.Params["type"];
				tvMenu.Nodes.Clear();
				BuildTree("巡检路线",null);
			}
		}

		/// <summary>
		/// 构建树型结构
		/// </summary>
		/// <param name="name">根节点的名称</param>
		/// <param name="pNode">节点的父节点,如果此父节点是树的根，则此参数为空</param>
		private void BuildTree(string name, TreeNode pNode)
		{
			//首先根据传入的父节点构造一个树节点
			TreeNode node = new TreeNode(); 
			node.Text = name;
			node.NodeData = name;
			if (pNode == null)
				this.tvMenu.Nodes.Add(node);
			else
				pNode.Nodes.Add(node);
			node.Expanded=true;
			//从数据库中读取应该挂在此父节点下的节点信息
			string sql="select id,info_name,info_desc from t_system_baseinfo where info_type='巡检路线' order by sort_id";
			System.Data.DataSet ds=con.getdataset(sql);
			System.Data.DataRow[] rows ;
			string tname="";
			string tdesc="";
			string tid="";
		
			rows = ds.Tables[0].Select();
			TreeNode node2;

			foreach(System.Data.DataRow r in rows)//循环遍历节点	
			{
				tname=r["info_name"].ToString();
				tdesc=r["info_desc"].ToString();
				tid=r["id"].ToString();
				node2=new TreeNode();
				// Node text is emitted as markup. The description is escaped for a JavaScript
				// string and then for HTML because it sits inside a quoted attribute script. The
				// name is only HTML-encoded.
				node2.Text="<span onmouseover=\"javascript:title='"+HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(tdesc))+"'\">"+HttpUtility.HtmlEncode(tname)+"</span>";
				node2.NodeData=tname;
				// With a null pNode, routes hang under the new root and are expanded. Otherwise
				// they attach to pNode beside the root node and are collapsed.
				if (pNode==null)
				{
					node.Nodes.Add(node2);
					node2.Expanded=true;
				}
				else
				{
					pNode.Nodes.Add(node2);
					node2.Expanded=false;
				}
				node2.NavigateUrl="route_eq_list.aspx?route_id="+tid+"&route_name="+tname;
			}
		}
	}
}
