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
    public class system_menu : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btnAdd;
        protected System.Web.UI.WebControls.Button btnDelete;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected Microsoft.Web.UI.WebControls.TreeView tvMenu;

        public string msg;
        public string sid = "";
        public string id = "";
        public string sql = "";
        public string url;

        csqlcon con = new csqlcon();

        protected void Page_Load(System.Object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                tvMenu.Nodes.Clear();
                BuildTree("0", null);
                btnDelete.Attributes.Add("onClick", "javascript:return confirm('操作会同时删除子菜单和此菜单,且不可恢复。确定要删除吗？');");
            }
        }

        private void BuildTree(string intFather, TreeNode pNode)
        {
            TreeNode myRoot = new TreeNode();

            myRoot.Text = "菜单管理";
            myRoot.NodeData = "-1";
            if (pNode == null)
                tvMenu.Nodes.Add(myRoot);

            myRoot.Expanded = true;

            string sel_Criteria = "parent_id = " + intFather;
            string sel_Expression = "sort_id";
            string strSqlall = "select * from t_system_menu order by sort_id";
            DataSet ds = con.getdataset(strSqlall);

            DataRow[] drs = ds.Tables[0].Select(sel_Criteria, sel_Expression);
            foreach (DataRow dr in drs)
            {
                TreeNode myNode = new TreeNode();
                myNode.Text = dr["menu_name"].ToString();
                myNode.NodeData = dr["ID"].ToString();
                if (pNode == null)
                {
                    myRoot.Nodes.Add(myNode);
                    myNode.Expanded = true;
                }
                else
                {
                    pNode.Nodes.Add(myNode);
                    myNode.Expanded = false;
                }
                myNode.NavigateUrl = "system_menu_edit.aspx?id=" + dr["ID"].ToString() + "";
                BuildTree(dr["ID"].ToString(), myNode);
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
            if (tvMenu.SelectedNodeIndex == string.Empty)
            {
                msg = "alert('请先选择一个菜单项！')";
            }
            else
            {
                TreeNode myNode = new TreeNode();
                TreeNode myCurrent = tvMenu.GetNodeFromIndex(tvMenu.SelectedNodeIndex);
                //在treeview中插入一左节点 左节点的父节点为当前被选中的节点
                string parentID = myCurrent.NodeData;
                if (parentID == "-1")
                {
                    parentID = "0";
                }
                sql = "insert into t_system_menu(parent_id,menu_name,url,sort_id)  values(" + parentID + ",'新菜单','','')";
                try
                {
                    con.executesql(sql);
                }
                catch
                {
                    msg = "alert('保存失败!')";
                    return;
                }
                //获取新插入的menuid号

                sql = "select * from t_system_menu where parent_id=" + parentID + " and menu_name='新菜单'";
                DataTable dt = con.getdatatable(sql, "a");
                if (dt.Rows.Count > 0)
                    id = dt.Rows[0]["id"].ToString();

                myNode.Text = "新菜单";
                myNode.NodeData = id;

                myCurrent.Nodes.Add(myNode);
                myCurrent.Expanded = true;
                tvMenu.SelectedNodeIndex = myNode.GetNodeIndex();

                msg = "parent.frames.system_menu_edit.location='system_menu_edit.aspx?id=" + id + "'";
            }
        }

        private void allid(string id)
        {
            sql = "select * from t_system_menu where parent_id='" + id + "'";
            DataSet ds = con.getdataset(sql);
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
            if (tvMenu.SelectedNodeIndex == string.Empty)
            {
                msg = "alert('请选择一个菜单项！')";
            }
            else
            {
                string id = tvMenu.GetNodeFromIndex(tvMenu.SelectedNodeIndex).NodeData;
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
                        con.executesql("begin delete from t_system_menu where id in (" + sid + "); delete from t_system_role_right where menu_id in (" + sid + "); end;");

                        this.ShowMessage("删除成功!");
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
}
