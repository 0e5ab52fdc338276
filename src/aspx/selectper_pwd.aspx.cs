/*
 * Lets the user pick one person of a department and confirm the choice with that person's
 * password. Rows are listed for the deptid in the query string, the third column is hidden, and
 * clicking a row calls the client function onclk with the id and name from the first two cells. On
 * OK, the value in hd_id is looked up as per_id and the stored pwd is compared with the typed
 * password. If they match, msg returns ID and Name through window.returnValue and closes the
 * window; if not, it shows an alert.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace selraria.aspx
{
	/// <summary>
	/// selectper_pwd 的摘要说明。
	/// </summary>
	public class selectper_pwd : pagebase
	{
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Button btnOK;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.Panel Panel2;
        protected System.Web.UI.WebControls.GridView gv;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_id;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_name;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_pwd;
        protected System.Web.UI.WebControls.Label lblDepartmentNumber;
        protected System.Web.UI.WebControls.Label lblNumber;
        protected System.Web.UI.WebControls.Label lb_pwd;
        protected System.Web.UI.WebControls.TextBox tb_pwd;

        csqlcon con = new csqlcon();
        /// <summary>
        /// JavaScript snippet set by btnOK_Click for the page to run.
        /// </summary>
        public string msg;
        /// <summary>
        /// Department id kept in ViewState; "-1" when no deptid was passed.
        /// </summary>
        public string deptid
        {
            get
            {
                object o = ViewState["id"];
                return o == null ? "-1" : (string)o;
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
                if (Request.Params["deptid"] != null && Request.Params["deptid"].ToString() != "")
                {
                    deptid = Request.Params["deptid"].ToString();
                }
                ViewState["SortOrder"] = "per_id";
                ViewState["OrderDire"] = "Desc";
                bindgv();
            }
        
        }

        private void bindgv()
        {
            int dept_no;
            // Keeps anything but an integer out of the SQL text.
            if (!int.TryParse(deptid, out dept_no))
            {
                this.ShowMessage("没有相关数据!");
                return;
            }
            string sql = "select p.id,p.per_id,p.per_name,p.dept_id  from t_system_person p,t_system_department d where p.dept_id=d.id and d.id=" + dept_no;
            
            DataView dv = new DataView();
            try
            {
                dv = con.getdataview(sql, "a");
            }
            catch
            {
                this.ShowMessage("没有相关数据!");
                return;
            }
            // Shows the number of people in the department.
            lblNumber.Text = dv.Count.ToString();
            string sortstr = (string)ViewState["SortOrder"] + " " + (string)ViewState["OrderDire"]; 
            dv.Sort = sortstr;
            gv.DataSource = dv;
            gv.DataKeyNames = new string[] { "id" };
            gv.DataBind();
            
        }

        protected void gv_Sorting(object sender, GridViewSortEventArgs e)
        {
            // 排序字段
            string SortExpression = e.SortExpression;

            // Clicking the sorted column again flips the direction; a new column keeps the current
            // direction.
            if (this.ViewState["SortOrder"].ToString() == SortExpression)
            {
                if ((string)this.ViewState["OrderDire"] == "Desc")
                    this.ViewState["OrderDire"] = "ASC";
                else
                    this.ViewState["OrderDire"] = "Desc";
            }
            else
            {
                this.ViewState["SortOrder"] = e.SortExpression;
            }

            //去除原表头的排序方向，加入新生成的排序方向
            foreach (DataControlField field in gv.Columns)
            {
                field.HeaderText = field.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (field.SortExpression == e.SortExpression)
                {

                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                        field.HeaderText += "▼";
                    else
                        field.HeaderText += "▲";
                }
            }
            bindgv();
        }

        protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
			// Runs for every row type, so the header and footer cell of that column are hidden
			// too.
			e.Row.Cells[2].Visible = false;
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Cell text is HTML-encoded, so it is decoded and then JavaScript-encoded to sit
                // inside a quoted argument of onclk.
                string id = e.Row.Cells[0].Text;
                string uname = e.Row.Cells[1].Text;
                e.Row.Attributes.Add("onclick", "onclk('gv'" + ",'" + HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlDecode(id)) + "','" + HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlDecode(uname)) + "')");
         
            }
        }
        protected void btnOK_Click(object sender, EventArgs e)
        {
            string input_pwd = tb_pwd.Text;
            string id=hd_id.Value;
            // The looked-up value is passed as a parameter, not joined into the SQL text.
            DataTable dt = con.getdataview("select pwd from t_system_person where per_id=@per_id", "a", new SqlParameter("@per_id", id)).Table;
            // With no matching person, real_pwd is null. Since a TextBox returns a string, this
            // never equals the input, so a missing person is always rejected.
            string real_pwd = dt.Rows.Count > 0 ? dt.Rows[0]["pwd"].ToString() : null;
            string uname=hd_name.Value;
            // A plain ordinal string comparison of the typed text with the stored value.
            if (real_pwd != input_pwd)
            {
                msg = "alert('密码错误,请重输!')";
                // Puts the cursor back in the password box for the next try.
                tb_pwd.Focus();
                return;
            }
            else
            {
                // Builds the result object from the hidden fields, hands it to the dialog's caller
                // through window.returnValue and closes the top window.
                msg = "var ret = new Object();ret.ID='" + id + "';ret.Name='" + uname + "'; window.returnValue =ret;window.top.close();";

            }
            //关闭窗口
           

            
        }

	}
}
