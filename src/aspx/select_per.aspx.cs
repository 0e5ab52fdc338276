/*
 * Lists the people of one department, given as deptid in the query string, with their sex and
 * department name. The department id, sort column and sort direction are kept in ViewState, so
 * sorting a column rebinds the same department. The OK button runs the client function Win_OK.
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
	/// select_per 的摘要说明。
	/// </summary>
	public class select_per :pagebase
	{
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label lblDepartmentNumber;
        protected System.Web.UI.WebControls.Label lblNumber;
        protected System.Web.UI.WebControls.Button btnOK;
        protected System.Web.UI.WebControls.Button btn_cancel;
        protected System.Web.UI.WebControls.Panel Panel2;
        protected System.Web.UI.WebControls.GridView gv;
        protected System.Web.UI.WebControls.Button btn1;
        protected System.Web.UI.WebControls.Button btn2;
        protected System.Web.UI.WebControls.Panel Panel1;
        protected System.Web.UI.WebControls.ListBox lst_per;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;

        csqlcon con = new csqlcon();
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

        /// <summary>
        /// Kept in ViewState and reads as "0" until it is set.
        /// </summary>
        public string ispwd
        {
            get
            {
                object o = ViewState["ispwd"];
                return o == null ? "0" : (string)o;
            }
            set
            {
                ViewState["ispwd"] = value;
            }
        }
        public string pwdnew = "";
		protected void Page_Load(object sender, System.EventArgs e)
		{
            if (!IsPostBack)
            {
                // Only a non-empty deptid replaces the default.
                if (Request.Params["deptid"] != null&&Request.Params["deptid"].ToString() != "")
                {
                    deptid = Request.Params["deptid"].ToString();
                }
                ViewState["SortOrder"] = "per_id";
                ViewState["OrderDire"] = "Desc";
                bindgv();
                // Runs the client function Win_OK from the page markup before the button posts
                // back.
                btnOK.Attributes.Add("onclick", "Win_OK()");
            }
        
        }

        private void bindgv()
        {
            int dept_no;
            // Only an integer reaches the SQL text. The default "-1" parses, so the query then
            // runs with d.id=-1.
            if (!int.TryParse(deptid, out dept_no))
            {
                this.ShowMessage("没有相关数据!");
                return;
            }
            string sql = "select p.id,p.per_id,p.per_name,p.sex,p.dept_id,p.pwd,d.dept_name  from t_system_person p,t_system_department d where p.dept_id=d.id and d.id=" + dept_no;
            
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
            // Shows how many people the department has.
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
            // Rebinds with the stored deptid and the new sort.
            bindgv();
        }

        protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
        {

        }


        protected void btnOK_Click(object sender, EventArgs e)
        {
        }
	}
}
