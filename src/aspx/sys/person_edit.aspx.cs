/*
 * Adds or edits one person record in t_system_person. On the first request Page_Load fills the
 * department list, then either blanks the form for a new record or loads the row named by the id
 * query value through showinfo. The id, isnew and department values it settles are kept in
 * ViewState so they survive the postback. The save handler checks the employee number and
 * department, then branches on isnew: a new record is checked for a duplicate per_id and inserted,
 * and an existing one is updated by its numeric id.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace selraria.aspx.sys
{
	public class person_edit : pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox txtUserid;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.TextBox txtUserName;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label Label5;
	
		protected System.Web.UI.WebControls.DropDownList ddl_dept;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox txttel;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.TextBox txtduty;
		protected System.Web.UI.WebControls.Label lblpwd;
		protected System.Web.UI.WebControls.TextBox txtPwd;
		protected System.Web.UI.WebControls.Button btn_pwd;
	
		/// <summary>
		/// Database helper used by every query on the page; after each data reader the code closes
		/// the reader and con.sqlcon itself.
		/// </summary>
		private csqlcon con = new csqlcon();
		public string sql;
        public string msg;

        /// <summary>
        /// Key of the record being edited, kept in ViewState; "0" marks a new record, and an empty
        /// string means it was never set.
        /// </summary>
        public string id
        {
            get 
            {
                object id = ViewState["id"];
                if (id == null)
                    return "";
                else
                    return (string)id;
            }
            set { ViewState["id"] = value; }
        }

        /// <summary>
        /// Chooses the insert or update branch on save; it reads false until Page_Load stores a
        /// value.
        /// </summary>
        public bool isnew
        {
            get
            {
                object isnew = ViewState["isnew"];
                if (isnew == null)
                    return false;
                else
                    return (bool)isnew;
            }
            set { ViewState["isnew"] = value; }
        }

		protected void Page_Load(object sender, System.EventArgs e)
		{
          
            // Only the first request reads the query string; on postbacks the ViewState properties
            // carry the values instead.
            if (!IsPostBack)
            {
                // The list is filled first so that the department selection below can find its
                // item.
                init_dept();
                string id1 = Request.QueryString["id"]; ;
                deptid = Request.Params["deptid"];
                deptname = Request.Params["deptname"];

                // No id means add mode, and the department passed in the query preselects the
                // list; with an id such as "12" the form is filled from row 12.
                if (id1 == "" || id1 == null)
                    {
                        id = "0";
                        isnew = true;
                        txtUserid.Text = "";
                        txtUserName.Text = "";
                        txttel.Text = ""; 
                        txtduty.Text="";
                        txtPwd.Text="";
                        ddl_dept.SelectedValue = deptid;
                    
                    }
                    else
                    {
                        id = id1;
                        isnew = false;
                        showinfo();
                    }
                }
            
		}
        /// <summary>
        /// Department passed in by the caller, kept in ViewState; it reads as an empty string when
        /// absent.
        /// </summary>
        public string deptid
        {
            get
            {
                object deptid = ViewState["deptid"];
                if (deptid == null)
                    return string.Empty;
                else
                    return (string)deptid;
            }
            set
            {
                ViewState["deptid"] = value;
            }
        }
        public string deptname
        {
            get
            {
                object depat = ViewState["deptname"];
                if (depat == null)
                    return string.Empty;
                else
                    return (string)depat;
            }
            set
            {
                ViewState["deptname"] = value;
            }
        }
       

        /// <summary>
        /// Binds all departments ordered by ID and puts a "-1" placeholder at index 0, which the
        /// save handler treats as no department chosen.
        /// </summary>
        private void init_dept()
        {
         
            string sql = "select * from T_SYSTEM_DEPARTMENT order by ID";
            DataView dv = new DataView();
            dv = con.getdataview(sql, "a");
            ddl_dept.DataSource = dv;
            ddl_dept.DataTextField = "dept_name";
            ddl_dept.DataValueField = "id";
            ddl_dept.DataBind();
            ddl_dept.Items.Insert(0, new ListItem("=选择部门=", "-1"));
        }
        
        public void showinfo()
        {
            // int.Parse throws a FormatException before any query runs if the stored id is not a
            // whole number.
            sql = "select * from t_system_person where id=" + int.Parse(id);
            SqlDataReader sqlrd = con.getdatareader(sql);
            // If no row matches, the form keeps its current values.
            if (sqlrd.Read())
            {
                // The employee number is locked in edit mode, and the update statement never
                // writes per_id.
                txtUserid.Enabled = false;
                txtUserid.Text = sqlrd["per_id"].ToString();
                txtUserName.Text = sqlrd["per_name"].ToString();
                ddl_dept.SelectedValue = sqlrd["dept_id"].ToString();
                txtduty.Text = sqlrd["duty"].ToString();
                txttel.Text = sqlrd["tel"].ToString();
              
                
            }
            // The reader and the shared connection are closed here whether or not a row was found.
            sqlrd.Close();
            con.sqlcon.Close();
        }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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
        /// Each validation message stops the save before any database work; an employee number of
        /// only spaces counts as empty.
        /// </summary>
        protected void bnt_Save_Click(object sender, EventArgs e)
        {

            if (txtUserid.Text.Trim()=="")
            {
                this.ShowMessage("请输入员工编号!");
                return;
            }
            if (ddl_dept.SelectedValue == "-1")
            {
                this.ShowMessage("请输入部门!");
                return;
            }

            if (isnew) //添加
            {
                // Quotes are doubled so a value such as a'b is sent as 'a''b'; any row coming back
                // means the number is already taken.
                SqlDataReader sqlrd = con.getdatareader("select per_id from t_system_person where per_id='" + txtUserid.Text.Replace("'", "''") + "'");
                if (sqlrd.Read())
                {
                    this.ShowMessage("用户工号已存在！");
                    sqlrd.Close(); con.sqlcon.Close();
                    return;
                }
                // The reader and connection are closed on both paths before the insert runs.
                sqlrd.Close(); con.sqlcon.Close();
                // The password is trimmed before it is stored, while the other text fields keep
                // their spaces.
                sql = "insert into t_system_person(per_id,per_name,pwd,dept_id,tel,duty) values ('" + txtUserid.Text.Replace("'", "''") + "','" + txtUserName.Text.Replace("'", "''") + "','" + txtPwd.Text.Trim().Replace("'", "''") + "','" + ddl_dept.SelectedValue.Replace("'", "''") + "','" + txttel.Text.Replace("'", "''") + "','"+txtduty.Text.Replace("'", "''")+"')";
              
                try
                {
                    con.executesql(sql);
                    // After a successful insert the script goes through JavaScript_msg and isnew
                    // is cleared, so another save from this page takes the update branch.
                    this.JavaScript_msg("alert('保存成功!');window.top.close();");
                    isnew = false;

                }
                catch (Exception ee)
                {
                    // Any insert error is caught and shown only as a generic failure message.
                    this.ShowMessage("保存失败!");
                    
                }
            }
            else//修改
            {
                // The pwd assignment is added only when the password box holds text, so saving
                // with it blank keeps the stored password.
                sql = "Update t_system_person set per_name='" + txtUserName.Text.Replace("'", "''") + "'" + (txtPwd.Text.Trim() == "" ? "" : ",pwd='" + txtPwd.Text.Trim().Replace("'", "''") + "'") + ",dept_id='" + ddl_dept.SelectedValue.Replace("'", "''") + "',tel='" + txttel.Text.Replace("'", "''") + "',duty='" + txtduty.Text.Replace("'", "''") + "' where id=" + int.Parse(id);
              
                try
                {
                    con.executesql(sql);
                    // Unlike the insert branch, the success script is stored in the public msg
                    // field rather than sent through JavaScript_msg, and errors here propagate to
                    // the caller.
                    msg = "window.alert('保存成功!');window.top.close();";
                }
                catch (Exception ee) { throw ee; }

            }
        }
        /// <summary>
        /// Switches the password box to single-line mode so its text is shown.
        /// </summary>
        protected void btn_pwd_Click(object sender, EventArgs e)
        {
            txtPwd.TextMode = TextBoxMode.SingleLine;
        }
	}
}
