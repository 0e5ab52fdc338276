/*
 * Edits one row of t_system_baseinfo, or creates one. On the first request the query-string id
 * decides between new and existing mode, an optional typeid pre-fills the type box, and showinfo
 * loads the stored row into the text boxes. On save, type and name are required. A new row is
 * inserted, and its identity value becomes id, which switches the page into update mode. Later
 * saves update that row by id. isnew and id persist in ViewState between postbacks.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace selraria.aspx.sys
{
    public class fieldinfo_modify : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button bnt_Save;
        protected System.Web.UI.WebControls.Button bnt_return;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox tb_info_type;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.TextBox tb_info_name;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox tb_info_desc;
        protected System.Web.UI.WebControls.Label lbl_info_code;
        protected System.Web.UI.WebControls.TextBox tb_info_code;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox tb_sort_id;
        protected System.Web.UI.WebControls.Button bnt_Col;

        csqlcon con = new csqlcon();
        /// <summary>
        /// Defaults to true when ViewState has no entry, so a page that never set it behaves as a
        /// new record.
        /// </summary>
        public bool isnew
        {
            get
            {
                if (ViewState["isnew"] == null) return true; 
                else return (bool)ViewState["isnew"]; 
            }
            set { ViewState["isnew"] = value; }
        }

        public string deptid
        {
            get
            {
                if (ViewState["deptid"] == null) return string.Empty;
                else return (string)ViewState["deptid"];
            }
            set { ViewState["deptid"] = value; }
        }

        /// <summary>
        /// Record key as text, carried across postbacks; it is only placed into SQL through SqlId.
        /// </summary>
        public string id
        {
            get
            {
                if (ViewState["id"] == null) return string.Empty;
                else return (string)ViewState["id"];
            }
            set { ViewState["id"] = value; }
        }
        public string msg;
        public string sql;

        /// <summary>
        /// Turns the text into a plain integer literal, or "0" when it does not parse. For example
        /// "12" gives "12", " 5" gives "5" (leading white space is allowed) and "12a" gives "0".
        /// </summary>
        private static string SqlId(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "0";
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
            
                // A missing or empty id means a new record: id becomes "0" and isnew true, and
                // showinfo still runs with that id.
                if (Request.QueryString["id"] == null || Request.QueryString["id"].ToString() == "")
                {
                    id = "0";
                    isnew = true;
                }
                else
                {
                    id = Request.QueryString["id"].ToString();
                    isnew = false;
                }
                // Request.Params also searches form fields, cookies and server variables, not just
                // the query string. The type is filled before showinfo, so a loaded record's own
                // info_type replaces it.
                if (Request.Params["typeid"] != null && Request.Params["typeid"].ToString() != "")
                {
                    tb_info_type.Text = Request.Params["typeid"].ToString();
                }
                showinfo();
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
        /// <summary>
        /// Copies the first matching row into the boxes. If no row matches, the boxes keep their
        /// current text. The reader and then con.sqlcon are closed afterwards.
        /// </summary>
        public void showinfo()
        {
            sql = "select * from t_system_baseinfo where id=" + SqlId(id);
            SqlDataReader sr = con.getdatareader(sql);
            if (sr.Read())
            {
                tb_info_type.Text = sr["info_type"].ToString();
                tb_info_name.Text = sr["info_name"].ToString();
                tb_info_desc.Text = sr["info_desc"].ToString();
                tb_info_code.Text = sr["info_code"].ToString();
                tb_sort_id.Text = sr["sort_id"].ToString();
            }
            sr.Close();
            con.sqlcon.Close();
        }
        protected void bnt_Save_Click(object sender, System.EventArgs e)
        {
            string info_type = tb_info_type.Text.Trim();
            // Values are trimmed first, so an entry made only of spaces counts as empty and stops
            // the save.
            if (info_type == "" || info_type == null)
            {
                ShowMessage("请输入信息类型!");
                return;
            }
            string info_name = tb_info_name.Text.Trim();
            if (info_name == "" || info_name == null)
            {
                ShowMessage("请输入信息值!");
                return;
            }
            // Description, code and sort order are optional and are not trimmed. sort_id is
            // written as a quoted string.
            string info_desc = tb_info_desc.Text;
            string info_code = tb_info_code.Text;
            string sort_id = tb_sort_id.Text;

            if (isnew)
            {
                // Each single quote is doubled so the text stays inside its SQL literal, e.g. a'b
                // is written as 'a''b'.
                sql = "insert into t_system_baseinfo(info_type,info_name,info_desc,sort_id,info_code) values ('"
                    + info_type.Replace("'", "''") + "','" + info_name.Replace("'", "''") + "','" + info_desc.Replace("'", "''") + "','" + sort_id.Replace("'", "''") + "','" + info_code.Replace("'", "''") + "')";
                try
                {
                    // The insert and "select scope_identity() id" go in one batch, so the identity
                    // read is the one created by this insert. It becomes id, and isnew turns false
                    // so the next Save updates this row instead of inserting another.
                    id = con.getdatatable(sql + " select scope_identity() id", "a").Rows[0]["id"].ToString();
                    ShowMessage("保存成功!");
                    isnew = false;
                }
                catch (Exception e1)
                {
                    // On failure id and isnew are left as they were, so pressing Save again
                    // retries the insert.
                    ShowMessage("保存失败!" + e1.Message);
                    return;
                }
            }
            else
            {
                // Same quoting as the insert. The row is chosen by SqlId(id), so a non-numeric id
                // targets id 0.
                sql = "update t_system_baseinfo set info_type='" + info_type.Replace("'", "''") + "',info_name='" + info_name.Replace("'", "''") + "',info_desc='" + info_desc.Replace("'", "''") +
                    "',sort_id='" + sort_id.Replace("'", "''") + "',info_code='" + info_code.Replace("'", "''") + "' where id=" + SqlId(id);
                try
                {
                    con.executesql(sql);
                    ShowMessage("保存成功!");
                }
                catch
                {
                    // The update path reports failure without the exception text.
                    ShowMessage("保存失败!");
                    return;
                }
            }
        }
    }
}
