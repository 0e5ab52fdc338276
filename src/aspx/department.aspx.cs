/*
 * Builds a department tree for a picker page. On the first request it reads the ispwd request
 * value, clears the tree and fills it recursively from t_system_department, starting at parent_id
 * 0. Each node links to one of three person-selection pages, chosen by ispwd and carrying the
 * department's ID.
 */
namespace selraria.aspx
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
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label lblDepartment;
        protected System.Web.UI.WebControls.Label lblSelectDepartment;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected System.Web.UI.WebControls.Panel Panel1;
        protected Microsoft.Web.UI.WebControls.TreeView tvDepartment;

        public string msg;
        csqlcon con = new csqlcon();
        /// <summary>
        /// 告诉选择页调用本页,0为选人，1为选人及部门(且部门不可选)
        /// </summary>
        public string ispwd
        {
            // Falls back to "0" when nothing was stored. This also covers a request without an
            // ispwd parameter, because Page_Load stores the null it reads.
            get
            {
                if (ViewState["ispwd"] == null)
                    return "0";
                else
                    return (string)ViewState["ispwd"];
               
            }
            set
            {
                ViewState["ispwd"] = value;
            }
        }
		protected void Page_Load(object sender, System.EventArgs e)
		{
            if (!IsPostBack)
            {
                // Read once on the first request and kept in ViewState, so the choice survives
                // postbacks.
                ispwd = Request.Params["ispwd"];
                            
                tvDepartment.Nodes.Clear();
                // Starting at 0 makes the rows with parent_id 0 the top-level nodes.
                BuildTree(0, null);

               
            }
            
		}
        /// <summary>
        /// Adds every department whose parent_id equals intFather under pNode, or at the tree root
        /// when pNode is null, ordered by sort_id, then recurses into each one with its ID. Each
        /// call reads the whole table again and filters it in memory. Recursion stops at
        /// departments with no children, so the parent_id links must form a tree for it to end.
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
                    tvDepartment.Nodes.Add(fNode);
                    // Top-level nodes open expanded and deeper ones collapsed, so two levels show
                    // at first.
                    fNode.Expanded = true;
                }
                else
                {
                    pNode.Nodes.Add(fNode);
                    fNode.Expanded = false;
                }
                // "1" and "3" each pick their own target page; any other value, including the
                // default "0", uses selectper.aspx.
                if (ispwd == "1")
                    fNode.NavigateUrl = "selectper_pwd.aspx?deptid=" + rowSelected["ID"].ToString();
                else if (ispwd == "3")
                    fNode.NavigateUrl = "select_per.aspx?deptid=" + rowSelected["ID"].ToString();
                else
                    fNode.NavigateUrl = "selectper.aspx?deptid=" + rowSelected["ID"].ToString();

                

                // The ID text must be accepted by int.Parse.
                BuildTree(int.Parse(rowSelected["ID"].ToString()), fNode);
            }
        }

        protected void tvDepartment_SelectedNodeChanged(object sender, EventArgs e)
        {

        }
 
	}
}
