/*
 * Shows, in a GridView, one person's holiday applications with approve_state 3 for a given hd_id
 * whose s_date falls in a given year and month, numbering rows in the first cell. perid, hd and
 * date1 are read from the request and the grid is bound on every load, postbacks included. Paging
 * sets the new index and binds again. It derives from Page directly, so pagebase's session check
 * does not run here.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using selraria;
namespace selraria.aspx.tj
{
	/// <summary>
	/// leave_record 的摘要说明。
	/// </summary>
	public class leave_record : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.GridView gdv;
        public string perid = "";
        public string hd = "";
        public string date1 = "";
		private csqlcon con=new csqlcon();
		protected void Page_Load(object sender, System.EventArgs e)
		{
            perid = Request.Params["perid"];
            hd = Request.Params["hd"];
            date1 = Request.Params["date1"];
            DataGridDataBind();
		}
        private void DataGridDataBind()
        { 
            int hdid;
            // A missing or non-numeric hd leaves hdid at 0, so the query filters on hd_id=0
            // instead of failing.
            int.TryParse(hd, out hdid);
            // Style 121 cut to varchar(7) yields year-dash-month, so date1 must use that form to
            // match; null perid or date1 become "" and quotes are doubled.
            string strsql = "select id,per_id,per_name,(select info_name from t_system_baseinfo where id=hd_id) hdname,apply_date,s_date,e_date,approve_days,reason,'审批完毕' approve_state_name,approve_state,real_days " +
            " from (select a.*,p.per_name from t_holiday_apply a,t_system_person p where a.per_id=p.per_id) t " +
            " where per_id='" + (perid ?? "").Replace("'", "''") + "' and approve_state=3 and hd_id=" + hdid + " and convert(varchar(7),s_date,121)='" + (date1 ?? "").Replace("'", "''") + "'";

            DataView dv = con.getdataview(strsql, "a");
           
            gdv.DataSource = dv;
            gdv.DataKeyNames = new string[] { "id" };
            gdv.DataBind();
         }
        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    int pageIndex = gdv.PageIndex;
                    int pageSize = gdv.PageSize;
                    // Numbering continues across pages: page index 2, page size 10, row index 3
                    // gives 2*10+3+1 = 24.
                    e.Row.Cells[ 0].Text = (pageIndex * pageSize + e.Row.RowIndex+1).ToString();

                }
        }
        protected void gdv_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Page_Load has already bound once on this postback; this second bind applies the new
            // index.
            gdv.PageIndex = e.NewPageIndex;
            DataGridDataBind();
        }
	 }
}
