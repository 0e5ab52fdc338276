/*
 * Edits the menu tree kept in t_system_menu, where parent_id links each row to its parent and 0
 * marks the top level. On the first request the tree is built recursively under a fixed root node
 * whose NodeData is "-1". Each tree node's NodeData carries the row id. Selecting a node loads its
 * row into the text boxes, Save writes them back, and Add inserts a default child and selects it.
 * Delete removes the selected row, every row below it and their t_system_role_right rows. Each
 * handler puts its result as a JavaScript snippet in msg.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Microsoft.Web.UI.WebControls;
using TreeNode = Microsoft.Web.UI.WebControls.TreeNode;

namespace selraria.aspx.sbtzgl
{
    /// <summary>
    /// menu_edit 的摘要说明
    /// </summary>
    public class menu_edit : System.Web.UI.Page
    {
        csqlcon con = new csqlcon();
        /// <summary>
        /// JavaScript snippet set by the handlers to report success or failure.
        /// </summary>
        public string msg = "";
        /// <summary>
        /// Shared by several handlers; allid also overwrites it.
        /// </summary>
        public string sql = "";
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btn_add;
        protected System.Web.UI.WebControls.Button btnDelete;
        protected System.Web.UI.WebControls.Button btn_save;
        protected Microsoft.Web.UI.WebControls.TreeView tvMenu;
        protected System.Web.UI.WebControls.Label lbl_child;
        protected System.Web.UI.WebControls.TextBox txt_menu_name;
        protected System.Web.UI.WebControls.Label lbl_address;
        protected System.Web.UI.WebControls.TextBox txt_url;
        protected System.Web.UI.WebControls.Label lbl_sort;
        protected System.Web.UI.WebControls.TextBox txt_sort_id;

        /// <summary>
        /// Kept in ViewState and reads as true until it is set.
        /// </summary>
        public bool isnew
        {
            get
            {
                object o = ViewState["isnew"];
                return o == null ? true : (bool)o;
            }
            set
            {
                ViewState["isnew"] = value;
            }
        }
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                tvMenu.Nodes.Clear();
                // Starts from parent_id 0, so rows with parent_id 0 become the children of the
                // fixed root.
                this.BuildTree("0", null);
                // When the confirm dialog returns false, the click does not post back.
                btnDelete.Attributes.Add("onClick", "javascript:return confirm('此操作会同时删除父菜单与子菜单,且不可恢复。确定要删除吗？');");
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
            tvMenu.SelectedIndexChange += new Microsoft.Web.UI.WebControls.SelectEventHandler(this.tvMenu_SelectedIndexChange);
        }
        #endregion
        /// <summary>
        /// Every call creates a root node and reloads the whole table, but only the top call (pNode
        /// null) attaches that root; recursive calls add their children under pNode. The parent_id
        /// links must form a tree, because a cycle would make the recursion never end.
        /// </summary>
        private void BuildTree(string intFather, TreeNode pNode)
        {
            TreeNode pNew = new TreeNode();

            pNew.Text = "菜单管理";
            pNew.NodeData = "-1";
            pNew.ImageUrl = "../../Image/My DesktopX XP.ico";
            if (pNode == null)
                tvMenu.Nodes.Add(pNew);
            pNew.Expanded = true;
            //调用数据库获得数据
            string strExpression = "parent_id = " + intFather;
            string strSort = "sort_id";
            string strSQL = "select * from t_system_menu order by sort_id";
            DataSet ds = con.getdataset(strSQL);
            // Filters the loaded rows in memory by parent and orders them by sort_id.
            DataRow[] dr = ds.Tables[0].Select(strExpression, strSort);
            foreach (DataRow r in dr)
            {
                TreeNode pChild = new TreeNode();

                // The tooltip name is JavaScript-encoded and then HTML-encoded because it sits in
                // a quoted script inside an attribute; the shown name is HTML-encoded only.
                pChild.Text = "<span onmouseover=\"javascript:title='" + HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(r["menu_name"].ToString())) + "'\">" + HttpUtility.HtmlEncode(r["menu_name"].ToString()) + "</span>";
                // The row id stored here is what the save, add, delete and select handlers read
                // back.
                pChild.NodeData = r["ID"].ToString();
                pChild.ImageUrl = "../../Image/My AOL XP.ico";
                if (pNode == null)
                    pNew.Nodes.Add(pChild);
                else
                    pNode.Nodes.Add(pChild);
                pChild.Expanded = true;
                //递归
                BuildTree(r["ID"].ToString(), pChild);
            }
        }
        protected void btn_save_Click(object sender, System.EventArgs e)
        {
            TreeNode tn = tvMenu.GetNodeFromIndex(tvMenu.SelectedNodeIndex);
            string nodeid = tn.NodeData;
            // Single quotes are doubled so the values stay inside their SQL string literals.
            string menu_name = txt_menu_name.Text.Replace("'", "''");
            string url = txt_url.Text.Replace("'", "''");
            string sort_id = txt_sort_id.Text.Replace("'", "''");
            // The node is set to the plain encoded name, without the tooltip span that BuildTree
            // adds.
            tn.Text = HttpUtility.HtmlEncode(txt_menu_name.Text);
            sql = "update t_system_menu set menu_name='" + menu_name + "',url='" + url + "',sort_id='" + sort_id + "' where id=" + nodeid;
            try
            {
                con.executesql(sql);
                this.msg = "alert('保存成功！');";
            }
            catch
            {
                this.msg = "alert('保存失败！')";
            }
        }
        /// <summary>
        /// Comma-separated ids collected by allid; empty at the start of each request.
        /// </summary>
        public string sid = "";
        public string id = "";
        /// <summary>
        /// Walks the tree depth-first and adds every descendant id. If row 5 has child 7 and 7 has
        /// child 9, allid("5") gives "7,9", and the delete handler then adds 5 to make "7,9,5".
        /// </summary>
        private void allid(string id)
        {
            sql = "select * from t_system_menu where parent_id=" + id;
            DataSet ds = con.getdataset(sql);

            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                //获得id：
                string getid = ds.Tables[0].Rows[i]["id"].ToString();
                if (sid == "")
                {
                    sid = getid;
                }
                else
                {
                    sid = sid + "," + getid;
                }

                allid(getid);
            }
        }
        protected void btnDelete_Click(object sender, System.EventArgs e)
        {
            if (tvMenu.SelectedNodeIndex == string.Empty)
            {
                msg = "alert('请选择一个菜单项！')";
            }
            else
            {
                string id = tvMenu.GetNodeFromIndex(tvMenu.SelectedNodeIndex).NodeData;
                // "-1" is the fixed root, which has no row of its own.
                if (id == "-1")
                {
                    msg = "alert('该节点不能删除！')";
                }
                else
                {
                    try
                    {
                        allid(id);
                        if (sid == "")
                        {
                            sid = id;

                        }
                        else
                        {
                            sid = sid + "," + id;

                        }
                        // Both deletes use the same id list, so the menu rows and their role
                        // rights are removed in one batch.
                        string sql = "begin delete from t_system_menu where id in (" + sid + "); delete from t_system_role_right where menu_id in (" + sid + "); end;";
                        con.executesql(sql);
                        // Reloads the page so the tree is rebuilt without the deleted nodes.
                        msg = "alert('删除成功！');window.location=window.location.href;";
                    }
                    catch
                    {
                        msg = "alert('删除失败！')";
                    }
                }
            }

        }


        protected void btn_add_Click(object sender, System.EventArgs e)
        {
            if (tvMenu.SelectedNodeIndex == string.Empty)
            {
                msg = "alert('请先选择一个菜单项！')";
            }
            else
            {
                TreeNode tnNew = new TreeNode();
                TreeNode tn = tvMenu.GetNodeFromIndex(tvMenu.SelectedNodeIndex);
                string nodeid = tn.NodeData;
                if (nodeid == "-1")
                {
                    // Adding under the root makes a top-level menu, the same parent_id 0 that
                    // BuildTree starts from.
                    nodeid = "0";
                }
                // The text boxes are reset first, and their values are then used for the insert.
                txt_menu_name.Text = "新菜单";
                txt_url.Text = "";
                txt_sort_id.Text = "";
                sql = "insert into t_system_menu(parent_id,menu_name,url,sort_id)  values(" + nodeid + ",'" + txt_menu_name.Text + "','" + txt_url.Text + "','" + txt_sort_id.Text + "')";
                try
                {
                    con.executesql(sql);
                }
                catch
                {
                    msg = "alert('保存失败!')";
                    return;
                }
                // Gets the new row's id by taking the highest id among this parent's children that
                // have the default name. If no row is found, id stays empty.
                sql = "select * from t_system_menu where parent_id=" + nodeid + " and menu_name='新菜单' order by id desc";
                DataTable dt = con.getdatatable(sql, "a");
              
                if (dt.Rows.Count > 0)
                    id = dt.Rows[0]["id"].ToString();
                tnNew.Text = "新菜单";
                tnNew.NodeData = id;
                tn.Nodes.Add(tnNew);
                tn.Expanded = true;
                // Selects the new node so that Save applies to it next.
                tvMenu.SelectedNodeIndex = tnNew.GetNodeIndex();

            }
        }

        private void tvMenu_SelectedIndexChange(object sender, Microsoft.Web.UI.WebControls.TreeViewSelectEventArgs e)
        {
            TreeNode tn = new TreeNode();
            tn = tvMenu.GetNodeFromIndex(tvMenu.SelectedNodeIndex); //当前结点
            string nodeid = tn.NodeData;

            // When the root is selected, the condition is id=-1.
            string strSQL = "select * from t_system_menu where id=" + nodeid;
            SqlDataReader dtr = con.getdatareader(strSQL);

            if (dtr.Read() == true)
            {
                txt_menu_name.Text = dtr["menu_name"].ToString();
                txt_url.Text = dtr["url"].ToString();
                txt_sort_id.Text = dtr["sort_id"].ToString();
                dtr.Close();
                // Both branches close the reader and con's connection before con is used again.
                con.sqlcon.Close();
            }
            else
            {
                dtr.Close();
                con.sqlcon.Close();
            }
        }


    }
}
