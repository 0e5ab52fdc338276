/*
 * Shows t_system_menu as a Microsoft.Web.UI.WebControls TreeView under a fixed root node whose
 * NodeData is -1, and adds or deletes menu rows at the selected node. BuildTree recurses by
 * parent_id, starting from 0. btnAdd_Click inserts a placeholder child, reads its id back and
 * selects it. btnDelete_Click uses allid to gather every descendant id into sid, deletes those
 * menus and their t_system_role_right rows, then rebuilds the tree. Results are left in msg as a
 * script string, either an alert or a change of the system_menu_edit frame location.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;
using TreeNode = Microsoft.Web.UI.WebControls.TreeNode;

namespace selraria.aspx.sys
{
    public class system_menu : pagebase
    {
        private csqlcon con = new csqlcon();
        public string sid="";
        public string id ="";
        public string sql = "";
        public string msg;
        public string url;

        protected HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btnAdd;
        protected System.Web.UI.WebControls.Button btnDelete;
        protected HtmlGenericControl Div1;
        protected Microsoft.Web.UI.WebControls.TreeView tvMenu;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                tvMenu.Nodes.Clear();
                BuildTree("0", null);
                // Returning false from the confirm cancels the delete postback.
                btnDelete.Attributes.Add("onClick", "javascript:return confirm('操作会同时删除子菜单和此菜单,且不可恢复。确定要删除吗？');");
            }
        }
        /// <summary>
        /// 方法为树形菜单对象添加树形结构
        /// </summary>
        private void BuildTree(string intFather, TreeNode pNode)
        {
            // A root node is created on every call, but only the top call (pNode null) adds it;
            // children of parent 0 go under it expanded, and deeper children go under pNode
            // collapsed.
            TreeNode myNode = new TreeNode();
            myNode.Text = "菜单管理";
            myNode.NodeData = "-1";
            if (pNode == null)
                tvMenu.Nodes.Add(myNode);
            myNode.Expanded = true;
            string strCri, strOrder;
            // e.g. "parent_id = 12", sorted by sort_id.
            strCri = "parent_id = " + intFather;
            strOrder = "sort_id";

            // 得到菜单数据
            string sql = "select * from t_system_menu order by sort_id";
            // Every call, including each recursive one, reloads the whole table and filters it in
            // memory with DataTable.Select.
            DataSet ds = con.getdataset(sql);
           
            DataRow[] drs = ds.Tables[0].Select(strCri, strOrder);
            foreach (DataRow dr in drs)
            {
                TreeNode itemNode = new TreeNode();
                // Names are HTML-encoded for display, and NodeData keeps the row id for add and
                // delete.
                itemNode.Text = HttpUtility.HtmlEncode(dr["menu_name"].ToString());
                itemNode.NodeData = dr["ID"].ToString();
                if (pNode == null)
                {
                    myNode.Nodes.Add(itemNode);
                    itemNode.Expanded = true;
                }
                else
                {
                    pNode.Nodes.Add(itemNode);
                    itemNode.Expanded = false;
                }
                itemNode.NavigateUrl = "system_menu_edit.aspx?id=" + dr["ID"].ToString() + "";
                // Recursion stops at rows that have no children.
                BuildTree(dr["ID"].ToString(), itemNode);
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
        //新建菜单
        protected void btnAdd_Click(object sender, System.EventArgs e)
        {
            // An empty SelectedNodeIndex means no node is selected.
            if (tvMenu.SelectedNodeIndex == string.Empty)
            {
                msg = "alert('请先选择一个菜单项！')";
                return;
            }
            TreeNode tn = new TreeNode();
            TreeNode parentNode = tvMenu.GetNodeFromIndex(tvMenu.SelectedNodeIndex);
            string tnParentid = parentNode.NodeData;
            // Adding under the fixed root creates a top-level menu with parent_id 0.
            if (tnParentid == "-1")
            {
                tnParentid = "0";
            }
            sql = "insert into t_system_menu(parent_id,menu_name,url,sort_id)  values("+tnParentid+",'新菜单','','')";
            try
            {
                con.executesql(sql);
            }
            catch
            { msg = "alert('保存失败!')"; return; }

            // Ordering by id desc takes the highest id among placeholder rows under this parent;
            // when none is found, id stays "".
            sql = "select * from t_system_menu where parent_id=" + tnParentid + " and menu_name='新菜单' order by id desc";
            DataTable rq = con.getdatatable(sql, "a");
            if (rq.Rows.Count > 0)
                id = rq.Rows[0]["id"].ToString();
            tn.Text = "新菜单";
            tn.NodeData = id;
            parentNode.Nodes.Add(tn);
            parentNode.Expanded = true;
            //设置新的子菜单为选中模式
            tvMenu.SelectedNodeIndex = tn.GetNodeIndex();
            //操作结束返回' 
            msg = "parent.frames.system_menu_edit.location='system_menu_edit.aspx?id=" + id + "'";
            return;

        }

        /// <summary>
        /// Depth-first collection of descendant ids into sid; e.g. if 5 has children 6 and 7, and 6
        /// has child 8, allid("5") leaves "6,8,7" in query order.
        /// </summary>
        private void allid(string id)
        {
            sql = "select * from t_system_menu where parent_id='" + id + "'";
            DataSet ds = con.getdataset(sql);
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                string childid = ds.Tables[0].Rows[i]["id"].ToString();
                if (sid == "")
                {
                    sid = childid;
                }
                else
                {
                    sid = sid + "," + childid;
                }
                this.allid(childid);
            }
        }

        //删除节点
        protected void btnDelete_Click(object sender, System.EventArgs e)
        {
            if (tvMenu.SelectedNodeIndex == string.Empty)
            {
                msg = "alert('请选择一个菜单项！')";
                return;
            }
            string id_ = tvMenu.GetNodeFromIndex(tvMenu.SelectedNodeIndex).NodeData;
            // The fixed root (-1) has no table row and cannot be deleted.
            if (id_ == "-1")
            {
                msg = "alert('该节点不能删除！')";
                return;
            }
            else
            {
                //删除子菜单和该菜单后返回
                try
                {
                    this.allid(id_);
                    // The selected id is added after its descendants; e.g. "6,8,7" becomes
                    // "6,8,7,5".
                    if (sid == "")
                    {
                        sid = id_;
                    }
                    else
                    {
                        sid = sid + "," + id_;
                    }
                     
                    // One batch removes the menu rows and their role-right rows for all collected
                    // ids.
                    con.executesql("begin delete from t_system_menu where id in (" + sid + "); delete from t_system_role_right where menu_id in (" + sid + "); end;");
                    ShowMessage("删除成功!");
                    // The tree is rebuilt from the table, and the edit frame is reset since the
                    // shown menu may be gone.
                    tvMenu.Nodes.Clear();
                    BuildTree("0", null);
                    msg = "parent.frames.system_menu_edit.location='system_menu_edit.aspx'";
                }
                catch
                {
                    msg = "alert('删除失败！')";
                }
            }
        }
    }
}
