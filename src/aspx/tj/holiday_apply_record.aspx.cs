/*
 * Shows one person's fully approved (approve_state=3) leave applications in a paged GridView.
 * Page_Load copies the request parameters into public fields and binds the grid on every request.
 * DataGridDataBind picks one of four SQL texts from flag, with the person id and date text
 * quote-escaped. RowDataBound writes a running row number across pages. PageIndexChanging sets the
 * new page and binds again.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace selraria.aspx.tj
{
    public partial class holiday_apply_record : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Request.Params looks in query string, form, cookies and server variables; a missing
            // key gives null, which EscapeSql turns into an empty string.
            userid = Request.Params["userid"];
            date1 = Request.Params["date1"];
            flag = Request.Params["flag"];
            hdid = Request.Params["hdid"];
            // Runs on postbacks as well, so a paging postback binds once here and again in
            // gdv_PageIndexChanging.
            DataGridDataBind();
        }

        /// <summary>
        /// Doubles each single quote, so a'b becomes a''b; null gives an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        private void DataGridDataBind()
        {
            DataView dv;
            // Flag 0 treats date1 as a yyyy-mm-dd day and keeps leaves whose span contains it. The
            // span ends at e_date when hd_cancel is 0, otherwise at cancel_date. Times are
            // stripped so whole days compare; a leave from day 5 to day 7 matches date1 on day 7.
            if (flag == "0")
                sql = "select id,per_id,per_name,(select hd_name from t_kq_holiday_set where id=hd_id) hdname,apply_date,s_date,e_date,approve_days days,reason,'审批完毕' approve_state_name,approve_state,cur_approve_role,real_days  from (select a.*,p.per_name from t_kq_holiday_apply a,t_system_person p where a.per_id=p.per_id)  where per_id='" + EscapeSql(userid) + "' and to_date('" + EscapeSql(date1) + "','yyyy-mm-dd') between to_date(to_char(s_date,'yyyy-mm-dd'),'yyyy-mm-dd') and to_date(to_char(decode(hd_cancel,0,e_date,cancel_date),'yyyy-mm-dd'),'yyyy-mm-dd') and approve_state=3 ";

            // Flag 1 keeps leaves of the type named '加班转补休'; the subquery must yield a single id
            // for the comparison.
            if (flag == "1")//加班单据
                sql = "select id,per_id,per_name,(select hd_name from t_kq_holiday_set where id=hd_id) hdname,apply_date,s_date,e_date,approve_days days,reason,'审批完毕' approve_state_name,approve_state,cur_approve_role,real_days,approve_end_date  from (select a.*,p.per_name from t_kq_holiday_apply a,t_system_person p where a.per_id=p.per_id)  where per_id='" + EscapeSql(userid) + "' and approve_state=3 and hd_id=(select id from t_kq_holiday_set where hd_name='加班转补休')";

            if (flag == "2")//调休单据
                sql = "select id,per_id,per_name,(select hd_name from t_kq_holiday_set where id=hd_id) hdname,apply_date,s_date,e_date,approve_days days,reason,'审批完毕' approve_state_name,approve_state,cur_approve_role,real_days,approve_end_date  from (select a.*,p.per_name from t_kq_holiday_apply a,t_system_person p where a.per_id=p.per_id)  where per_id='" + EscapeSql(userid) + "' and approve_state=3 and hd_id=(select id from t_kq_holiday_set where hd_name='补休')";

            // Flag 3 treats date1 as a yyyy-mm month and keeps leaves that start or end in that
            // month.
            if (flag == "3")//月份
                sql = "select id,per_id,per_name,(select hd_name from t_kq_holiday_set where id=hd_id) hdname,apply_date,s_date,e_date,approve_days days,reason,'审批完毕' approve_state_name,approve_state,cur_approve_role,real_days,approve_end_date  from (select a.*,p.per_name from t_kq_holiday_apply a,t_system_person p where a.per_id=p.per_id)  where per_id='" + EscapeSql(userid) + "' and approve_state=3 and (to_char(s_date,'yyyy-mm')='" + EscapeSql(date1) + "' or to_char(e_date,'yyyy-mm')='" + EscapeSql(date1) + "')";
            
            dv = con.getdataview(sql, "a");
            this.gdv.DataSource = dv;
            // Makes each row's key the application id.
            this.gdv.DataKeyNames = new string[] { "id" };
            this.gdv.DataBind();//获取
        }

        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                int pageIndex = this.gdv.PageIndex;
                int pageSize = this.gdv.PageSize;
                // Numbers rows across pages: page index 2, page size 10 and row index 3 give 24,
                // written over the first cell.
                e.Row.Cells[0].Text = Convert.ToString(pageIndex * pageSize + e.Row.RowIndex + 1);
            }
        }

        protected void gdv_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // GridView does not rebind itself after PageIndex changes, so the data is bound again
            // for the new page.
            this.gdv.PageIndex = e.NewPageIndex;
            DataGridDataBind();
        }

        /// <summary>
        /// These fields are filled from the request in Page_Load before any binding.
        /// </summary>
        public string userid = "";
        public string date1 = "";
        public string flag = "";
        public string sql = "";
        public string hdid = "";
        csqlcon con = new csqlcon();
    }
}
