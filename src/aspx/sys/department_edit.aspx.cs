/*
 * Adds or edits one department. On the first request Page_Load reads id and action from the query
 * string. For "add", the id names the parent department, which is shown as the upper department;
 * otherwise the department itself is loaded along with its parent's name. deptid and isnew are
 * kept in ViewState, so btnsave_Click knows on the postback whether to insert or update, and which
 * row.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace selraria.aspx.sys



{
    /// <summary>
    /// department_edit 的摘要说明。
    /// </summary>
    public class department_edit : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btnsave;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox tbDeptName;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox tbUpperDeptName;
        protected System.Web.UI.WebControls.Button btn_dept;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_dept_id;
        protected System.Web.UI.WebControls.Label lbl_sort_id;
        protected System.Web.UI.WebControls.TextBox txt_sort_id;

        public string msg;
        csqlcon con = new csqlcon();
        private string sql;
        /// <summary>
        /// Backed by ViewState so the id survives postbacks; returns an empty string when never
        /// set.
        /// </summary>
        public string deptid
        {
            get
            {
                object o = ViewState["deptid"];
                if (o == null)
                    return string.Empty;
                else
                    return (string)o;
            }
            set
            {
                ViewState["deptid"] = value;
            }
        }
        /// <summary>
        /// Defaults to true when ViewState has no entry, so a missing flag leads to an insert.
        /// </summary>
        public bool isnew
        {
            get
            {
                object status = ViewState["isnew"];
                if (status == null) return true; else return (bool)status;
            }
            set
            {
                ViewState["isnew"] = value;
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // In add mode this id is the parent department, not a row to edit.
                deptid = this.Page.Request.QueryString["id"];
                SqlDataReader dr;
                if (this.Page.Request.QueryString["action"] == "add")
                {
                    isnew = true;
                    SqlCommand cmd_sel = new SqlCommand("select * from t_system_department where id=@id", con.sqlcon);
                    cmd_sel.Parameters.AddWithValue("@id", deptid);
                    con.sqlcon.Open();
                    dr = cmd_sel.ExecuteReader();
                    if (dr.Read())
                    {
                        tbUpperDeptName.Text = dr["dept_name"].ToString();
                        hd_dept_id.Value = dr["id"].ToString();
                    }
                    else
                    {
                        // If the parent isn't found both fields stay blank, and the save then
                        // stores parent 0.
                        tbUpperDeptName.Text = "";
                        hd_dept_id.Value = "";
                    }
                    dr.Close();
                    con.sqlcon.Close();

                }
                else
                {
                    isnew = false;
                    // The correlated subquery finds no row when no department has the parent id,
                    // and DBNull.ToString gives "", so the parent name shows empty.
                    sql = "select a.id,a.dept_name,a.parent_id,(select dept_name from t_system_department " +
                        " where id=a.parent_id) parent_name,sort_id from t_system_department a where a.id=@id";
                    SqlCommand cmd_sel = new SqlCommand(sql, con.sqlcon);
                    cmd_sel.Parameters.AddWithValue("@id", deptid);
                    con.sqlcon.Open();
                    dr = cmd_sel.ExecuteReader();
                    if (dr.Read())
                    {
                        tbDeptName.Text = dr["dept_name"].ToString();
                        txt_sort_id.Text = dr["sort_id"].ToString();
                        tbUpperDeptName.Text = dr["parent_name"].ToString();
                        hd_dept_id.Value = dr["parent_id"].ToString();
                    }
                    dr.Close();
                    con.sqlcon.Close();
                }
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
        //保存记录
        protected void btnsave_Click(object sender, System.EventArgs e)
        {
            string sdeptname = tbDeptName.Text;

            string sort_id = txt_sort_id.Text;
            string upper_dept_id = hd_dept_id.Value;
            // An empty parent is stored as 0.
            if (upper_dept_id == "" || upper_dept_id == null) upper_dept_id = "0";
            if (isnew)
            {
                // The duplicate name check runs only for inserts and stops with a message before
                // anything is written.
                SqlCommand cmd_chk = new SqlCommand("select id from t_system_department where dept_name=@dept_name", con.sqlcon);
                cmd_chk.Parameters.AddWithValue("@dept_name", sdeptname ?? "");
                con.sqlcon.Open();
                SqlDataReader dr = cmd_chk.ExecuteReader();
                if (dr.Read())
                {
                    ShowMessage("部门名称已存在!");
                    // The reader and connection are closed here because the return skips the
                    // closing lines below.
                    dr.Close();
                    con.sqlcon.Close();
                    return;
                }
                dr.Close();
                con.sqlcon.Close();
                sql = "insert into t_system_department(parent_id,dept_name,sort_id) values(@parent_id,@dept_name,@sort_id)";
            }
            else
            {

                sql = "update t_system_department set dept_name=@dept_name,parent_id=@parent_id,sort_id=@sort_id where id=@id";
            }
            try
            {
                //执行操作
                SqlCommand cmd_save = new SqlCommand(sql, con.sqlcon);
                cmd_save.Parameters.AddWithValue("@parent_id", upper_dept_id);
                cmd_save.Parameters.AddWithValue("@dept_name", sdeptname ?? "");
                cmd_save.Parameters.AddWithValue("@sort_id", sort_id ?? "");
                // Every parameter is added for both statements, although the insert text doesn't
                // use @id.
                cmd_save.Parameters.AddWithValue("@id", deptid);
                con.sqlcon.Open();
                cmd_save.ExecuteNonQuery();
                // On success the script shows a saved alert and closes the top window.
                JavaScript_msg("alert('保存成功!');window.top.close();");

            }
            catch
            {
                // A failure only stores alert script text in msg; it isn't passed to
                // JavaScript_msg.
                msg = "alert('保存失败！')";
            }
            finally
            {
                con.sqlcon.Close();
            }
        }
    }
}
