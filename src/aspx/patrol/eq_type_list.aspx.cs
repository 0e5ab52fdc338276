/*
 * Shows the equipment type hierarchy from t_eq_type as a tree, and turns toolbar clicks into
 * client script in msg or a dialog URL in url for the page markup to use. BuildTree fills tvDept
 * on first load, and each node keeps its row ID in NodeData. The add, modify and delete handlers
 * read that ID from the selected node. Delete collects the whole subtree through allid into the
 * ViewState-backed sid, then removes those types and their equipment together.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Linq;
using selraria.modules;

namespace selraria.aspx.patrol
{
	public class eq_type_list : selraria.pagebase
	{
		private string sql = "";
		private csqlcon con = new csqlcon();
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button btnAdd;
		protected System.Web.UI.WebControls.Button btnModify;
		protected System.Web.UI.WebControls.Button btnDelete;		
	    protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
		protected Microsoft.Web.UI.WebControls.TreeView tvDept;
	    public string msg;
		public string url;
		
		/// <summary>
		/// Comma-separated ID list that allid builds; it is kept in ViewState and reads as empty
		/// when unset.
		/// </summary>
		public string sid
		{
			get
			{
				object obj = this.ViewState["sid"];
				if (obj == null) return "";
				return (string)obj ;
			}
			set
			{
				this.ViewState["sid"] = value ;
			}
		}
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{
				tvDept.Nodes.Clear();
				BuildTree(0,null);
				btnDelete.Attributes.Add("onClick", "javascript:return confirm('操作会同时删除子类别和该类别设备,且不可恢复。确定要删除吗？');");
			}
		}

		/// <summary>
		/// Adds each row whose parent_id equals intFather under pNode in sort_id order, then
		/// recurses with that row's ID, so the subtree is built depth first. The full table is read
		/// again on every call and filtered in memory. A null pNode means top level; those nodes go
		/// straight into tvDept and start expanded, while deeper nodes start collapsed.
		/// </summary>
		private void BuildTree(int intFather,Microsoft.Web.UI.WebControls.TreeNode pNode)
		{
			string filterstr = "parent_id = " + intFather.ToString() ;
			string sortstr = "sort_id";
			string strsql="select * from t_eq_type";
			DataSet ds=con.getdataset(strsql);
			DataRow[] foundRows =ds.Tables[0].Select(filterstr,sortstr) ;
			
			foreach (DataRow dr in foundRows )
			{
				
				Microsoft.Web.UI.WebControls.TreeNode TN=new Microsoft.Web.UI.WebControls.TreeNode();
				TN.Text = dr["type_Name"].ToString();
				TN.NodeData = dr["ID"].ToString();
				if (pNode == null)
				{
					tvDept.Nodes.Add(TN);
					TN.Expanded=true;
				}
				else
				{
					pNode.Nodes.Add(TN);
					TN.Expanded=false;
				}
				TN.NavigateUrl="eq_grid.aspx?typeid=" + dr["ID"].ToString() + "&typename=" + dr["type_Name"].ToString();
				BuildTree(int.Parse(dr["ID"].ToString()), TN);
			} 
		}
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		
		}

		protected void btnAdd_Click(object sender, System.EventArgs e)
		{
			string id="";
			// With no node selected, the new type goes under parent 0, the top level.
			if(tvDept.SelectedNodeIndex=="")
                id="0";
			else
                id= tvDept.GetNodeFromIndex(tvDept.SelectedNodeIndex).NodeData;
			Session["title"]="部门信息";
            url = "../showModal.aspx?url=patrol/eq_type_edit.aspx?action=add~id=" + id + "~title=类别信息";
		}
		/// <summary>
		/// Depth first, appends every descendant ID of id to sid. For type 5 with children 7 and 9,
		/// where 7 has child 12, sid grows to "7,12,9". Callers must clear sid first.
		/// </summary>
		private void allid(string id)
		{
			string strsql="select * from t_eq_type where parent_id="+ id;
		    DataSet ds=con.getdataset(strsql);
			for(int i=0;i<ds.Tables[0].Rows.Count;i++)
			{
				string sidid=ds.Tables[0].Rows[i]["id"].ToString();
				if(sid=="")
				{
					sid=sidid;
				}
				else
				{
					sid=sid+","+sidid;
				}
				allid(sidid);
			}
		}

		protected void btnDelete_Click(object sender, System.EventArgs e)
		{
			if(tvDept.SelectedNodeIndex==string.Empty)
			{
				msg="alert('请选择一个类别!')";
			}
			else
			{
				string id=tvDept.GetNodeFromIndex(tvDept.SelectedNodeIndex).NodeData;
				try 
				{
					// Cleared because sid lives in ViewState and would still hold an earlier list.
					// The selected ID is added last, giving "7,12,9,5" in the example above.
					sid="";
					allid(id);
					if(sid=="")
					{
						sid=id;
					}
					else
					{
						sid=sid+","+id;
					}
					// Both deletes go as one batch: the types, and every equipment row whose
					// eq_type is in the list.
					sql="delete from t_eq_type where id in (" +sid+")  delete from t_eqbaseinfo where eq_type in (" +sid+") " ;
					con.executesql(sql);
					// On success, reloads this frame and points the frame named person back at
					// eq_grid.aspx.
					msg="alert('删除成功!');window.location=window.location.href;window.parent.person.location.href='eq_grid.aspx';";
				}
				catch
				{
					msg="alert('删除失败!')";
				}
			}	
		}

		protected void btnModify_Click(object sender, System.EventArgs e)
		{
			if(tvDept.SelectedNodeIndex==string.Empty)
			{
				msg="alert('请选择一个类别!')";
				return;
			}
			string id=tvDept.GetNodeFromIndex(tvDept.SelectedNodeIndex).NodeData;
            url = "../showModal.aspx?url=patrol/eq_type_edit.aspx?action=modi~id=" + id + "~title=类别信息";
		}

	}
}
