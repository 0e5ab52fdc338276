/*
 * Shows the base-info rows whose info_type is '班次' as a tree the user can tick, then returns the
 * choice to the opening window through script. On first load the tree is filled once. The check
 * button joins the ticked nodes' values and texts into classid and classname, which live in
 * ViewState. It then writes a script into msg that sets window.returnValue and closes the top
 * window. The reset button writes the same script with empty values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Linq;

namespace selraria.aspx
{
	/// <summary>
	/// select_mul_class 的摘要说明。
	/// </summary>
    public class select_mul_class : System.Web.UI.Page
	{
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btn_chk;
        protected System.Web.UI.WebControls.Button btn_reset;
        protected System.Web.UI.WebControls.TreeView tvDept;

	    public string url;
        //与客户端脚本交互信息
        public string sid="";
        public string msg="";
        csqlcon con = new csqlcon();

        /// <summary>
        /// Kept in ViewState so the joined ids survive postbacks; reads as "" until first set.
        /// </summary>
        public string classid
        {
            get
            {
                if (ViewState["classid"] == null) return "";
                else return (string)ViewState["classid"];
            }
            set { ViewState["classid"] = value; }
        }


        public string classname
        {
            get
            {
                if(ViewState["classname"]==null)return "";
                else return (string)ViewState["classname"];
            }
            set { ViewState["classname"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
		{
			// 在此处放置用户代码以初始化页面

            if (!this.Page.IsPostBack)
            {
                tvDept.Nodes.Clear();
                tvDept.Nodes.Clear();
                // With a null parent every row becomes an expanded root node, so the tree is one
                // flat list.
                BuildTree("班次列表", null);
                
            }
		}

        /// <summary>
        /// Runs one query, ordered by sort_id, and turns each row into a node with info_name as
        /// Text and id as Value. A null pNode adds nodes at the root, expanded; otherwise they go
        /// under pNode, collapsed.
        /// </summary>
        private void BuildTree(string name,TreeNode pNode)
        {
            string stext, sval;

            string sql = "select id,info_name from t_system_baseinfo where info_type='班次' order by sort_id";
            DataSet ds = con.getdataset(sql);
            DataRow[] dr = ds.Tables[0].Select();
            foreach(DataRow DriCurrent in dr)
            {
                stext = DriCurrent["info_name"].ToString();
                sval=DriCurrent["id"].ToString();
                TreeNode newnode = new TreeNode();
                newnode.Text = stext;
                newnode.Value=sval;

                if (pNode == null)
                {
                    tvDept.Nodes.Add(newnode);
                    newnode.Expanded = true;
                }
                else
                {
                    pNode.ChildNodes.Add(newnode);
                    newnode.Expanded = false;
                }
            }
        }

        protected void btn_chk_Click(object sender, EventArgs e)
        {
            TreeNodeCollection tnc = tvDept.CheckedNodes;
            classid = "";
            classname = "";
            foreach (TreeNode n in tnc)
            {
                // A comma goes before every entry and is stripped afterwards, e.g. ticked ids 3
                // and 7 give ",3,7" and then "3,7".
                classid = classid + "," + n.Value;
                classname = classname + "," + n.Text;
            }
            // With nothing ticked both strings stay "", and Substring(1) on an empty string would
            // throw, so the trim is guarded.
            if (classid.Length > 0 || classname.Length > 0)
            {
                classid = classid.Substring(1);
                classname = classname.Substring(1);
            }
            // The names go through JavaScriptStringEncode so quotes or backslashes in them cannot
            // end the single-quoted script literal; the ids come from the id column's text.
            msg = "var ret = new Object();ret.ID='" + classid + "';ret.Name='" + HttpUtility.JavaScriptStringEncode(classname) + "'; window.returnValue =ret;window.top.close();";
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

        protected void btn_reset_Click(object sender, EventArgs e)
        {
            // Hands the opener an object with empty ID and Name, then closes the window, so the
            // caller sees a cleared selection.
            msg = "var ret = new Object();ret.ID='';ret.Name=''; window.returnValue =ret;window.top.close();";
        }
    }
}
