/*
 * Shows a tree of role types read from t_system_baseinfo under one root node. Each role links to
 * the menu page or the user page, depending on the type parameter. type is kept in ViewState, and
 * the tree is built only on the first request.
 */
using System;
using System.Data;
using System.Web;
using Microsoft.Web.UI.WebControls;
namespace selraria.aspx.sys
{
	public partial class rolelist : System.Web.UI.Page
	{


		public string sid="";
		public string id="";
		public string sql="";


		private csqlcon con=new csqlcon();

		
		public string msg,url;
		/// <summary>
		/// Stored in ViewState; reads as an empty string when unset.
		/// </summary>
		public string type//记录菜单管理或角色授权
		{
			get
			{
				object o=ViewState["type"];
				if(o==null)
					return "";
				else return ViewState["type"].ToString();
			}
			set
			{
				ViewState["type"]=value;
			}
		}
		
		//页面加载
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// type comes from the request, is kept in ViewState and is also used as the tree's
			// link target window name.
			if(!Page.IsPostBack)
			{
				//得到组件调用参数
				type=Request.Params["type"];

				//显示或刷新树
				tvMenu.Nodes.Clear();
				//
				tvMenu.Target=type;
				//建立角色树
				BuildTree("角色列表",null);
			}
		}

		//显示角色列表树
		private void BuildTree(string name,TreeNode pNode)
		{
			// With pNode null, as in the only call here, the roles hang expanded under the new
			// root. Otherwise they are added collapsed directly under pNode, beside the root.
			TreeNode root_node=new TreeNode();

			root_node.Text=name;
			root_node.NodeData=name;

			//是否是最上层节点
			if(pNode==null)
				tvMenu.Nodes.Add(root_node);
			else
				pNode.Nodes.Add(root_node);

			root_node.Expanded=true;

			string sql="select id,info_name,info_desc from t_system_baseinfo where info_type='角色类型' order by sort_id";
			DataSet ds=con.getdataset(sql);

			DataRow[] rows=ds.Tables[0].Select();
			foreach(DataRow dr in rows)
			{
				string role_name=dr["info_name"].ToString();
				string role_desc=dr["info_desc"].ToString();
				string id_str=dr["id"].ToString();
				

				TreeNode role_node=new TreeNode();
				// Text is HTML: the role name sits in a span whose mouseover sets the tooltip to
				// the description.
				role_node.Text="<span onmouseover=javascript:title='"+role_desc+"'>"+role_name+"</span>";
				role_node.NodeData=role_name;//节点值

				//是否是最上层节点
				if(pNode==null)
				{
					root_node.Nodes.Add(role_node);
					role_node.Expanded=true;
				}
				else
				{
					pNode.Nodes.Add(role_node);
					role_node.Expanded=false;
				}	
				// Only type "menu" or "user" gives a role node a link; any other value leaves the
				// nodes without a NavigateUrl.
				if(type=="menu")
				{
					role_node.NavigateUrl="menu.aspx?roleid="+id_str+"&rolename="+role_name;
				}


				//传入人员页面名字
				if(type=="user")
				{
					role_node.NavigateUrl="roleusers.aspx?roleid="+id_str+"&rolename="+role_name;
				}


			}
			



		}
	}
}
