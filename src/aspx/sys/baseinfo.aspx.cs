/*
 * Maintains the set of base information types, which are the distinct info_type values of
 * t_system_baseinfo. They are shown as a flat tree whose nodes link to fieldinfo.aspx with the
 * type as typeId. The first request fills the tree through BuildTree0 and attaches a confirmation
 * to the delete button. Adding inserts a new type after checking that it does not already exist
 * and appends its node. Deleting and renaming act on every row whose info_type matches the
 * selected node's text. Results come back as alert script in msg; after a delete or rename, that
 * script also reloads the page.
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
using Microsoft.Web.UI.WebControls;
using TreeNode = Microsoft.Web.UI.WebControls.TreeNode;

namespace selraria.aspx.sys
{
    public class baseinfo : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btn_add;
        protected System.Web.UI.WebControls.Button btnDelete;
        protected System.Web.UI.WebControls.Button btn_save;
        protected System.Web.UI.WebControls.Label lbl_base_type;
        protected System.Web.UI.WebControls.TextBox tb_info_type;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected Microsoft.Web.UI.WebControls.TreeView tvBase;

        public string msg;
        public string url;

        csqlcon con = new csqlcon();
        public string sid = "";

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                tvBase.Nodes.Clear();

                BuildTree0();
                // The confirm runs in the browser before the postback; choosing cancel returns
                // false, so the delete is not posted.
                btnDelete.Attributes.Add("onClick", "javascript:return confirm('操作会同时删除子类型和此基础类型,且不可恢复。确定要删除吗？');");
            }
        }



        /// <summary>
        /// Adds a node labelled name at the top level or under pNode, then one child under it for
        /// each distinct info_type, each linking to fieldinfo.aspx.
        /// </summary>
        private void BuildTree(string name, TreeNode pNode)
        {
            TreeNode myRoot = new TreeNode();

            myRoot.Text = name;
            myRoot.NodeData = name;
            if (pNode == null)
                tvBase.Nodes.Add(myRoot);
            else
                pNode.Nodes.Add(myRoot);

            myRoot.Expanded = true;

            string strSqlall = "select distinct info_type from t_system_baseinfo ";
            DataSet ds = con.getdataset(strSqlall);

            string sel_Criteria;
            DataRow[] drs = ds.Tables[0].Select();
            foreach (DataRow dr in drs)
            {
                sel_Criteria = dr["info_type"].ToString();
                TreeNode myNode = new TreeNode();
                myNode.Text = dr["menu_name"].ToString();
                myNode.NodeData = sel_Criteria;
                myRoot.Nodes.Add(myNode);
                myNode.Expanded = true;
                myNode.NavigateUrl = "fieldinfo.aspx?typeId=" + sel_Criteria;

            }
        }

        /// <summary>
        /// Each distinct type, in info_type order, becomes a top-level node whose text and NodeData
        /// are the type itself, so the node text later serves directly as the type name.
        /// </summary>
        private void BuildTree0()
        {
            string sel_Criteria;
            string strSqlall = "select distinct info_type from t_system_baseinfo order by info_type";
            DataSet ds = con.getdataset(strSqlall);

            DataRow[] drs = ds.Tables[0].Select();
            foreach (DataRow dr in drs)
            {
                sel_Criteria = dr["info_type"].ToString();
                TreeNode myNode = new TreeNode();
                myNode.Text = sel_Criteria;
                myNode.NodeData = sel_Criteria;
                tvBase.Nodes.Add(myNode);
                myNode.Expanded = true;
                myNode.NavigateUrl = "fieldinfo.aspx?typeId=" + sel_Criteria;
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
            // A blank or all-space entry does nothing. The trimmed text is the value checked for
            // duplicates and shown on the new node.
            string selText = tb_info_type.Text.Trim();
            if (selText.Length == 0)
                return;

            // Quotes are doubled so that a name such as ab'c matches as written.
            string strSqlall = "select * from t_system_baseinfo where info_type='" + selText.Replace("'", "''") + "'";
            DataTable dt = con.getdatatable(strSqlall, "a");
            if (dt.Rows.Count > 0)
            {
                msg = "alert('该类型已经存在!')";
            }
            else
            {
                strSqlall = " insert into t_system_baseinfo(info_type) values('" + tb_info_type.Text.Replace("'", "''") + "')";
                try
                {
                    con.executesql(strSqlall);
                    msg = "alert('保存成功！')";
                }
                catch
                {
                    msg = "alert('保存失败！')";
                }

                // The node is appended and selected after the insert attempt, so the new type
                // shows without rebuilding the tree.
                TreeNode myNode = new TreeNode();
                myNode.Text = selText;
                myNode.NodeData = selText;
                myNode.NavigateUrl = "fieldinfo.aspx?typeId=" + selText;
                tvBase.Nodes.Add(myNode);
                tvBase.SelectedNodeIndex = myNode.GetNodeIndex();
            }

        }

        private void sqlDeleteID(string id)
        {
            string sqldelete = "delete t_system_department where id='" + id + "'";

            con.executesql(sqldelete);
        }
        /// <summary>
        /// Walks the department tree depth first from id and appends every descendant id to sid as
        /// a comma list. If 1 has children 2 and 3, and 2 has child 4, sid becomes "2,4,3". The
        /// starting id is not included, and sid is not cleared first.
        /// </summary>
        private void allid(string id)
        {
            string strall = "select * from t_system_department where parent_id='" + id + "'";

            DataSet ds = con.getdataset(strall);
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                string idd = ds.Tables[0].Rows[i]["id"].ToString();
                if (sid == "")
                {
                    sid = idd;
                }
                else
                {
                    sid = sid + "," + idd;
                }
                allid(idd);
            }
        }
        protected void btnDelete_Click(object sender, System.EventArgs e)
        {
            // An empty SelectedNodeIndex means no node is selected.
            if (tvBase.SelectedNodeIndex == string.Empty)
            {
                msg = "alert('请选择一个类型！')";
            }
            else
            {
                string info_type = tvBase.GetNodeFromIndex(tvBase.SelectedNodeIndex).Text;
                {
                    try
                    {
                        con.executesql("delete from t_system_baseinfo where info_type ='" + info_type.Replace("'", "''") + "'");

                        // On success the page reloads itself, and the parent's fieldinfo frame is
                        // sent back to fieldinfo.aspx.
                        msg = "alert('删除成功！'); window.location=window.location.href;parent.frames.fieldinfo.location='fieldinfo.aspx'";
                    }
                    catch
                    {
                        msg = "alert('删除失败！')";
                    }
                }
            }
        }
        protected void btnModify_Click(object sender, EventArgs e)
        {
            // The selected node's text is the current type name, and every row with that name is
            // renamed to the trimmed new text. An empty new name leaves everything unchanged.
            string info_type = tvBase.GetNodeFromIndex(tvBase.SelectedNodeIndex).Text;
            string info_type_new = tb_info_type.Text.Trim();
            if (info_type_new.Length == 0)
                return;
            try
            {
                con.executesql("update t_system_baseinfo set info_type='" + info_type_new.Replace("'", "''") + "' where info_type ='" + info_type.Replace("'", "''") + "'");
                // Reloading issues a fresh request, which rebuilds the tree from the table so the
                // renamed type appears.
                msg = "alert('修改成功！');window.location=window.location.href;";
            }
            catch
            {
                msg = "alert('修改失败！')";
            }
        }

    }
}
