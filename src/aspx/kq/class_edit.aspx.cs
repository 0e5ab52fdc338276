/*
 * Edits one row of t_class. On first load, a non-empty id in the request selects the row, and its
 * name, on/off types and on/off times fill the form; a missing or empty id marks the form as new.
 * The id is kept in ViewState, so btnSave_Click on postback knows which row to update. After an
 * insert, btnSave_Click stores the new identity in id and clears isnew. Free text is quote-doubled
 * before it is spliced into SQL, while the two type values go in unquoted, straight from the
 * drop-down lists.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace selraria.aspx.kq
{
	/// <summary>
	/// class_edit 的摘要说明。
	/// </summary>
	public class class_edit : pagebase
	{
        csqlcon con = new csqlcon();
        public string url = "";
        string sql = "";
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Label Label;
		protected System.Web.UI.WebControls.TextBox tb_class_name;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.DropDownList ddl_on_type;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.HtmlControls.HtmlInputText tb_on_time;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator6;
		protected System.Web.UI.WebControls.Label lbl_finish_state;
		protected System.Web.UI.WebControls.DropDownList ddl_off_type;
		protected System.Web.UI.WebControls.Label Label9;
		protected System.Web.UI.HtmlControls.HtmlInputText tb_off_time;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator7;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd_id;
        /// <summary>
        /// Round-trips through ViewState and reads as an empty string until set. Page_Load fills it
        /// only from a non-empty classname request value.
        /// </summary>
        public string classname
        {
            get
            {
                if (ViewState["classname"] == null)
                    return "";
                else
                    return (string)(ViewState["classname"]);
            }
            set
            {
                ViewState["classname"] = value;
            }
        }
        /// <summary>
        /// Key of the t_class row being edited, held in ViewState so it survives postbacks; an
        /// empty string means no row has been loaded or saved yet.
        /// </summary>
        public string id
        {
            get
            {
                if (ViewState["id"] == null)
                    return "";
                else
                    return (string)(ViewState["id"]);
            }
            set
            {
                ViewState["id"] = value;
            }
        }
		protected void Page_Load(object sender, System.EventArgs e)
		{
            if (!IsPostBack)
            {
                string tid = Request.Params["id"];
                // A null id and an empty id both mean a new record. show is called only when an id
                // is given, so a new form starts with the markup defaults.
                if (tid == "" || tid == null)
                {
                    isnew = true;
                    id = "";
                }
                else
                {
                    isnew = false;
                    id = tid;
                    show(id);
                }
                if (Request.Params["classname"] != null && Request.Params["classname"].ToString() != ""              )
                {
                    classname = Request.Params["classname"].ToString();
                }
            }
		}

        private void show(string id)
        {
            // Looks the row up by id, with its quotes doubled. If no row matches, Read returns
            // false and every control keeps its markup value.
            string sql = "select id,class_name,on_time,off_time,on_type,off_type from t_class where id='" + id.Replace("'", "''") + "'";
            SqlDataReader dr = con.getdatareader(sql);
            if (dr.Read())
            {
                this.tb_class_name.Text = dr["class_name"].ToString();
                ddl_on_type.SelectedValue = dr["on_type"].ToString();
                ddl_off_type.SelectedValue = dr["off_type"].ToString();
                tb_on_time.Value = dr["on_time"].ToString();
                tb_off_time.Value = dr["off_time"].ToString();
            }
            // Closes both the reader and con.sqlcon before any other query runs on con.
            dr.Close();
            con.sqlcon.Close();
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

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Returns early when any validator on the page, such as the required name and time
            // fields, has failed on the server side.
            if (!this.Page.IsValid)
                return;
            string tClassName = tb_class_name.Text.Replace("'", "''");
            // The type values are neither quoted nor escaped, so each drop-down value is written
            // into the statement as a bare numeric literal.
            string tOnType = this.ddl_on_type.SelectedValue;
            string tOffType = ddl_off_type.SelectedValue;
            string tOnTime = this.tb_on_time.Value.Replace("'", "''");
            string tOffTime = tb_off_time.Value.Replace("'", "''");
            if (isnew)
            {
                // Column order and value order match: name, on time, off time, then the two
                // unquoted types.
                sql = "insert into t_class(class_name,on_time,off_time,on_type,off_type) values('" + tClassName + "','" + tOnTime + "','" + tOffTime + "'," + tOnType + "," + tOffType + ")";
                try
                {
                    // The insert and a trailing SELECT scope_identity() run as one batch, so the
                    // value returned is the identity produced by this insert; column id of row 0
                    // becomes the page's id.
                    id = con.getdatatable(sql + " select scope_identity() id", "a").Rows[0]["id"].ToString();
                    this.ShowMessage("保存成功!");
                    // Cleared only on success. After a failure the page stays in insert mode, and
                    // id keeps its earlier value.
                    isnew = false;
                }
                catch
                {
                    ShowMessage("保存失败!");
                }
            }
            else
            {
                // Targets the row named by the ViewState id and sets the same five values, in the
                // same layout as the insert.
                sql = "update t_class set class_name='" + tClassName + "',on_time='" + tOnTime + "',off_time='" + tOffTime + "',on_type=" + tOnType + ",off_type=" + tOffType + "  where id='" + id.Replace("'", "''") + "'";
                try
                {
                    con.executesql(sql);
                    this.ShowMessage("修改成功!");
                }
                catch
                {
                    ShowMessage("修改失败!");
                }
            }
        }

	}
}
