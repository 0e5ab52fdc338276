/*
 * Lists one person's leave applications with approve_state 3, for one leave type (hdid) and one
 * year (yn). The grid is rebound on every load, postbacks included, so paging reads the query
 * string again. Each row's first cell shows its position across all pages.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

namespace selraria.aspx.tj
{
	/// <summary>
	/// holiday_mx_record 一人一年某类假期的已批请假单（由 holiday_mx.aspx 双击打开：id 工号, hdid 假期, yn 年度）
	/// </summary>
	public class holiday_mx_record : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.GridView gdv;
		public string perid = "";
		public string hdid = "";
		public string yn = "";
		private csqlcon con=new csqlcon();
		protected void Page_Load(object sender, System.EventArgs e)
		{
			perid = Request.Params["id"];
			hdid = Request.Params["hdid"];
			yn = Request.Params["yn"];
			DataGridDataBind();
		}
		private void DataGridDataBind()
		{
			int hd;
			// An hdid that does not parse becomes 0.
			int.TryParse(hdid, out hd);
			// The status name is a constant, since only state 3 is selected. Style 121 starts with
			// the four-digit year, so yn must be a four-digit year string.
			string strsql = "select id,per_id,per_name,(select info_name from t_system_baseinfo where id=hd_id) hdname,apply_date,s_date,e_date,approve_days,reason,'审批完毕' approve_state_name,approve_state,real_days " +
			" from (select a.*,p.per_name from t_holiday_apply a,t_system_person p where a.per_id=p.per_id) t " +
			" where per_id=@perid and approve_state=3 and hd_id=@hdid and convert(varchar(4),s_date,121)=@yn order by s_date";
			// A missing perid or yn is sent as an empty string.
			DataView dv = con.getdataview(strsql, "a", new SqlParameter("@perid", perid ?? ""), new SqlParameter("@hdid", hd), new SqlParameter("@yn", yn ?? ""));
			gdv.DataSource = dv;
			gdv.DataKeyNames = new string[] { "id" };
			gdv.DataBind();
		}
		protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow)
				e.Row.Cells[0].Text = (gdv.PageIndex * gdv.PageSize + e.Row.RowIndex + 1).ToString();
		}
		protected void gdv_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			gdv.PageIndex = e.NewPageIndex;
			// Rebinding is needed for the new PageIndex to take effect.
			DataGridDataBind();
		}
	}
}
