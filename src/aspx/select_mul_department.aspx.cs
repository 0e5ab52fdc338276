/*
 * Shows the department table as a checkbox tree and, on confirm, hands the checked departments
 * back to the opening window as a script. On the first request Page_Load builds the tree by
 * calling BuildTree recursively, starting from parent id 0. btn_chk_Click joins the values and
 * texts of the checked nodes into comma lists kept in ViewState, then writes a script into msg
 * that returns those lists and closes the window. btn_reset_Click writes the same script with
 * empty values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
namespace selraria.aspx
{
    public class select_mul_department : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btn_chk;
        protected System.Web.UI.WebControls.Button btn_reset;
        protected System.Web.UI.WebControls.TreeView tvDept;
        public string url;
       

         /// <summary>
         /// Held in ViewState so the value survives postbacks; it reads as an empty string until
         /// set.
         /// </summary>
         public string deptid
        {
            get
            {
                Object obj = ViewState["deptid"];
                return (obj == null) ? "" : (string)obj;
            }
            set { ViewState["deptid"] = value; }
        }
        public string deptname
        {
            get
            {
                Object obj = ViewState["deptname"];
                return (obj == null) ? "" : (string)obj;
            }
            set { ViewState["deptname"] = value; }
        }
        csqlcon con = new csqlcon();
        public string sid = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                tvDept.Nodes.Clear();
                BuildTree(0, null);
            }
        }

         /// <summary>
         /// Each call loads the whole department table and keeps, in memory, only the rows whose
         /// parent_id equals intFather, ordered by sort_id. It then recurses into each row's ID.
         /// The rows must form a tree, because a parent chain that loops back would recurse without
         /// end.
         /// </summary>
         private void BuildTree(int intFather, TreeNode pNode)
         {
             string sel_Criteria = "parent_id = " + intFather.ToString();
             string sel_Expression = "sort_id";
             string strSqlall = "select * from t_system_department";

             DataSet ds = con.getdataset(strSqlall);

             DataRow[] myrows = ds.Tables[0].Select(sel_Criteria, sel_Expression);
             
             foreach (DataRow myrow in myrows)
             {
                 TreeNode myNode = new TreeNode();
                 myNode.Text = myrow["dept_Name"].ToString();
                 myNode.Value = myrow["ID"].ToString();
                 // Top-level departments start expanded and all deeper ones start collapsed.
                 if (pNode == null)
                 {
                     tvDept.Nodes.Add(myNode);
                     myNode.Expanded = true;
                 }
                 else
                 {
                     pNode.ChildNodes.Add(myNode);
                     myNode.Expanded = false;
                 }
                 BuildTree(int.Parse(myrow["ID"].ToString()), myNode);
             }
         }



        protected void btn_chk_Click(object sender, EventArgs e)
        {
            TreeNodeCollection nodes;
           
                //将被选中的TreeView出来放到nodes集合中
                nodes = tvDept.CheckedNodes;
            //遍历TreeView中被选中的节点，导出其中的文本与值
            foreach (TreeNode N in nodes)
            {
                deptid = deptid + "," + N.Value;
                deptname = deptname + "," + N.Text;
            }
            // Every appended entry begins with a comma, so Substring(1) drops the leading one:
            // checked nodes with values 3 and 7 give ",3,7", which becomes "3,7".
            if (deptid.Length > 0 || deptname.Length > 0)
            {
                deptid = deptid.Substring(1);
                deptname = deptname.Substring(1);
            }

            // The two lists are placed between single quotes in the script, where they become
            // ret.ID and ret.Name on the dialog's return value.
            msg = "var ret = new Object();ret.ID='" + deptid + "';ret.Name='" + deptname + "'; window.returnValue =ret;window.top.close();";
       
        }
        public string msg = "";
        protected void btn_reset_Click(object sender, EventArgs e)
        {
            msg="var ret = new Object();ret.ID='';ret.Name=''; window.returnValue =ret;window.top.close();";
        }
    }
}
