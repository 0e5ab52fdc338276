/*
 * Adds or edits a row of t_eq_type, where parent_id links types into a tree. With action=add, the
 * id in the query string names the parent; otherwise it names the row itself. Page_Load fills the
 * name and parent fields from that row, and hd_dept_id holds the parent id. btnsave_Click reads
 * those fields back, rejects a new name that already exists, and writes an insert or an update
 * depending on isnew, which ViewState carries between the two requests.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace selraria.aspx.patrol
{
	/// <summary>
	/// eq_type_edit 的摘要说明。
	/// </summary>
	public class eq_type_edit : pagebase
	{
		csqlcon con = new csqlcon();
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button btnsave;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox tbDeptName;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.TextBox tb_updept;
		protected System.Web.UI.WebControls.Button btn_dept;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd_dept_id;
        public string msg = null;
        string sql;
        /// <summary>
        /// Raw id query value: the parent's id on add and the edited row's id otherwise. The
        /// update's WHERE clause uses it.
        /// </summary>
        public string typeid
        {
            get
            {
                if (ViewState["typeid"] == null)
                    return string.Empty;
                else
                    return (string)(ViewState["typeid"]);
            }
            set
            {
                ViewState["typeid"] = value;
            }
        }

        public string parentid
        {
            get
            {
                if (ViewState["parentid"] == null)
                    return string.Empty;
                else
                    return (string)(ViewState["parentid"]);
            }
            set
            {
                ViewState["parentid"] = value;
            }
        }

        /// <summary>
        /// Reads as true until set. Page_Load sets it on first load from the action parameter.
        /// </summary>
        public bool isnew
        {
            get
            {
                if (ViewState["IsNew"] == null)
                    return true;
                else
                    return (bool)(ViewState["IsNew"]);
            }
            set
            {
                ViewState["IsNew"] = value;
            }
        }

		protected void Page_Load(object sender, System.EventArgs e)
		{
			
			if(!this.Page.IsPostBack)
			{
                // QueryString gives null when id is absent, and the Replace calls below then
                // throw.
                typeid = Page.Request.QueryString["id"];
                SqlDataReader dr;
                if (Page.Request.QueryString["action"] == "add")
                {
                    isnew = true;
                    // For add, the given id is looked up as the parent. Its name and id fill the
                    // parent fields, or both fields are cleared when no row matches, and the save
                    // then stores parent_id 0.
                    dr = con.getdatareader("select * from t_eq_type where id='"+typeid.Replace("'", "''")+"'");
                    if (dr.Read())
                    {
                        tb_updept.Text = dr["type_name"].ToString();
                        hd_dept_id.Value = dr["id"].ToString();
                    }
                    else
                    {
                        tb_updept.Text = "";
                        hd_dept_id.Value = "";
                    }
                    dr.Close();
                    con.sqlcon.Close();
                }
                else
                {
                    isnew = false;
                    // The subquery fetches the parent's name through parent_id. When no parent row
                    // exists it yields NULL, which ToString shows as an empty string.
                    sql = "select a.id,a.type_name,a.parent_id,(select type_name from t_eq_type  where id=a.parent_id) parent_name,sort_id from t_eq_type a where a.id='" + typeid.Replace("'", "''") + "'";
                    dr = con.getdatareader(sql);
                    if (dr.Read())
                    {
                        tbDeptName.Text = dr["type_name"].ToString();
                        tb_updept.Text = dr["parent_name"].ToString();
                        // hd_dept_id receives the current parent, so saving without choosing
                        // another parent keeps it.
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

        protected void btnsave_Click(object sender, EventArgs e)
        {
            string tbName = tbDeptName.Text.Replace("'", "''");
            string uppid = hd_dept_id.Value;
            // A missing parent is stored as "0".
            if (uppid=="" || uppid == null) uppid="0";
            if (isnew)
            {

                // The name check runs only for inserts and compares the quote-doubled name exactly
                // against type_name.
                SqlDataReader dr = con.getdatareader("select id from t_eq_type where type_name='" + tbName + "'");
                if (dr.Read())
                {
                    ShowMessage("该类别已存在!");
                    // This early return closes the reader and the connection, just as the normal
                    // path does.
                    dr.Close();
                    con.sqlcon.Close();
                    return;
                }
                dr.Close();
                con.sqlcon.Close();
                sql = "insert into t_eq_type(parent_id,type_name) values('" + uppid.Replace("'", "''") + "','" + tbName + "')";
            }
            else
            {
                sql = "update t_eq_type set type_name='" + tbName + "',parent_id='" + uppid.Replace("'", "''") + "' where id='" + typeid.Replace("'", "''") + "'";
            }
            try
            {
                con.executesql(sql);
                // On success, the script shows an alert and then closes the top window. On failure
                // only the public msg field is set.
                JavaScript_msg("alert('保存成功!');window.top.close();");
            }
            catch
            {
                msg = "alert('保存失败!')";
            }
        }

	}
}
