/*
 * Shows the department hierarchy as a tree in a picker dialog and hands the chosen department back
 * to the window that opened it. BuildTree fills tvDepart on first load, and the selection event
 * records the node's text and ID. The OK and cancel buttons then write script into msg that sets
 * window.returnValue and closes the top window.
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
using selraria.modules;

namespace selraria.aspx.sys
{
	public class department_tree : System.Web.UI.Page
	{
		private csqlcon con = new csqlcon();
		public string msg="";
		/// <summary>
		/// Plain fields, not ViewState, so they hold values only in a request where
		/// tvDepart_SelectedIndexChange runs before Button1_Click.
		/// </summary>
		public string deptid;
		public string deptname;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Button btn_cancel;
	    protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
		protected Microsoft.Web.UI.WebControls.TreeView tvDepart;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{
				tvDepart.Nodes.Clear();
				BuildTree(0,null);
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
            this.tvDepart.SelectedIndexChange += new Microsoft.Web.UI.WebControls.SelectEventHandler(this.tvDepart_SelectedIndexChange);
		}

		/// <summary>
		/// Same recursion as the equipment type tree. Rows with parent_id equal to intFather go
		/// under pNode in sort_id order, top-level nodes start expanded, and each node's ID becomes
		/// the next parent.
		/// </summary>
		private void BuildTree(int intFather,Microsoft.Web.UI.WebControls.TreeNode pNode)
		{
			string filterstr = "parent_id = " + intFather.ToString() ;
			string sortstr = "sort_id";
			string strsql="select * from t_system_department";
			DataSet ds=con.getdataset(strsql);
			DataRow[] foundRows =ds.Tables[0].Select(filterstr,sortstr) ;
			
			foreach (DataRow dr in foundRows )
			{
				
				Microsoft.Web.UI.WebControls.TreeNode TN=new Microsoft.Web.UI.WebControls.TreeNode();
				TN.Text = dr["dept_Name"].ToString();
				TN.NodeData = dr["ID"].ToString();
				if (pNode == null)
				{
					tvDepart.Nodes.Add(TN);
					TN.Expanded=true;
				}
				else
				{
					pNode.Nodes.Add(TN);
					TN.Expanded=false;
				}
				
				BuildTree(int.Parse(dr["ID"].ToString()), TN);
			} 
		}

		private void tvDepart_SelectedIndexChange(object sender, Microsoft.Web.UI.WebControls.TreeViewSelectEventArgs e)
		{
			deptname= tvDepart.GetNodeFromIndex(tvDepart.SelectedNodeIndex).Text;
			deptid=tvDepart.GetNodeFromIndex(tvDepart.SelectedNodeIndex).NodeData;
		}

		protected void Button1_Click(object sender, System.EventArgs e)
		{
			// The name is escaped for a single-quoted JavaScript string; the ID is the NodeData
			// taken from the ID column.
			msg="var ret = new Object();ret.ID='"+deptid+"';ret.Name='"+HttpUtility.JavaScriptStringEncode(deptname)+"'; window.returnValue =ret;window.top.close();";
		}

		protected void btn_cancel_Click(object sender, System.EventArgs e)
		{
			// Cancel still returns an object, with empty ID and Name.
			msg="var ret = new Object();ret.ID='';ret.Name=''; window.returnValue =ret;window.top.close();";
		}

	}
}
