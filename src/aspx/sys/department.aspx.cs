/*
 * Administers the department tree. On the first request it fills tvDept recursively from
 * t_system_department and adds a confirmation prompt to the delete button; each node links to
 * person.aspx with the department's ID and name. Add and modify only compose url for the page to
 * open. Delete gathers the selected department and all its descendants into sid, removes those
 * departments and their people in one SQL batch, and sets msg to script that reports the result.
 */
namespace selraria.aspx.sys
{
	using System;
	using System.Data;
    using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.Security;
	using Microsoft.Web.UI.WebControls;
    using System.Data.SqlClient;
	/// <summary>
	///		department 的摘要说明。
	/// </summary>
	public class department : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btnAdd;
        protected System.Web.UI.WebControls.Button btnModify;
        protected System.Web.UI.WebControls.Button btnDelete;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected Microsoft.Web.UI.WebControls.TreeView tvDept;

        public string msg,url;
        csqlcon con = new csqlcon();
        /// <summary>
        /// Comma-separated department IDs built during one delete request; it starts empty on each
        /// request because each request gets a new page object.
        /// </summary>
        public string sid="";
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.IsPostBack)
			{
                tvDept.Nodes.Clear();          
                // The tree starts at parent_id 0. The delete button's browser confirm returns
                // false on cancel, which stops the postback, so btnDelete_Click runs only after
                // the user agrees.
                BuildTree(0, null);
                //删除按钮对话
                btnDelete.Attributes.Add("onClick", "javascript:return confirm('操作会同时删除子部门和此部门人员,且不可恢复。确定要删除吗？');");

               
			}
		}
        /// <summary>
        /// Adds every department whose parent_id equals intFather under pNode, or at the root when
        /// pNode is null, ordered by sort_id, then recurses into each. Roots open expanded and
        /// deeper levels collapsed, and the whole table is read again on every call.
        /// </summary>
        private void BuildTree(int intFather, Microsoft.Web.UI.WebControls.TreeNode pNode)
        {
            string strWhere = "parent_id = " + intFather.ToString();
            string strOrderBy = "sort_id";

            string sqlRead = "select * from t_system_department";

            DataSet dstRead = con.getdataset(sqlRead);

            DataRow[] rowsSelected = dstRead.Tables[0].Select(strWhere, strOrderBy);
            foreach (DataRow rowSelected in rowsSelected)
            {
                Microsoft.Web.UI.WebControls.TreeNode fNode = new Microsoft.Web.UI.WebControls.TreeNode();

                fNode.Text = rowSelected["dept_Name"].ToString();
                fNode.NodeData = rowSelected["ID"].ToString();

                if (pNode == null)
                {
                    tvDept.Nodes.Add(fNode);
                    fNode.Expanded = true;
                }
                else
                {
                    pNode.Nodes.Add(fNode);
                    fNode.Expanded = false;
                }
                // The department name is placed in the query text as it is.
                fNode.NavigateUrl = "person.aspx?deptid=" + rowSelected["ID"].ToString()+"&deptname="+rowSelected["dept_Name"].ToString();

                BuildTree(int.Parse(rowSelected["ID"].ToString()), fNode);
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

        /// <summary>
        /// With no node selected, the new department's parent id is "0", the value BuildTree treats
        /// as top level. The inner parameters are joined with "~" rather than "&amp;", so the
        /// single url parameter of showModal.aspx holds them all.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            string id = "";
            if (tvDept.SelectedNodeIndex == "")
                id = "0";
            else
                id = tvDept.GetNodeFromIndex(tvDept.SelectedNodeIndex).NodeData;
            Session.Add("title", "部门信息");
            url = "../showModal.aspx?url=sys/department_edit.aspx?action=add~id=" + id+"~title=部门信息";
           
        }
       
        private void sqlDeleteID(string id)
        {
            string sql = "delete t_system_department where id='" + id + "'";
            con.executesql(sql);
        }
        /// <summary>
        /// Walks down from id depth-first, appending each child's id to sid and then that child's
        /// descendants. Example: with 2 → 5 → 7 and 2 → 6, allid("2") leaves sid as "5,7,6".
        /// </summary>
        private void allid(string id)
        {
            string sql = "select * from t_system_department where parent_id='" + id + "'";

            DataSet dset = con.getdataset(sql);

            for (int i = 0; i < dset.Tables[0].Rows.Count; i++)
            {
                string pubid = dset.Tables[0].Rows[i]["id"].ToString();

                if (sid == "")
                {
                    sid = pubid;
                }
                else
                {
                    sid = sid + "," + pubid;
                }

                allid(pubid);

            }

        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (tvDept.SelectedNodeIndex == string.Empty)
            {
                ShowMessage("请选择一个部门!");
               
            }
            else
            {
                string nodeData = tvDept.GetNodeFromIndex(tvDept.SelectedNodeIndex).NodeData;
                try
                {
                    // The selected id is appended last, so the list holds it plus every
                    // descendant; a department with no children yields just its own id.
                    allid(nodeData);
                    if (sid == "")
                    {
                        sid = nodeData;
                    }
                    else
                    {
                        sid = sid + "," + nodeData;
                    }

                    // Both deletes run in one batch over the same id list, removing the
                    // departments and the people whose dept_id is in it.
                    con.executesql("begin delete from t_system_department where id in (" + sid + "); delete from t_system_person where dept_id in (" + sid + "); end;");
                    // The script reloads this page and points the parent's person frame back at
                    // person.aspx.
                    msg = "alert('删除成功！');window.location=window.location.href;window.parent.person.location.href='person.aspx';";
               
                }
                catch
                {
                    msg = "alert('删除失败！')";
                }
               
            }
           
        }

        protected void btnModify_Click(object sender, EventArgs e)
        {
            // Modify needs a selected node; otherwise it stops with a message and sets no url.
            if (tvDept.SelectedNodeIndex == string.Empty)
            {
                ShowMessage("请选择一个部门!");
                return;
            }
            string id = tvDept.GetNodeFromIndex(tvDept.SelectedNodeIndex).NodeData;
            url = "../showModal.aspx?url=sys/department_edit.aspx?action=modi~id=" + id+"~title=部门信息";
        }
       
       
	}
}
