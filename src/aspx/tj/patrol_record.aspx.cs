/*
 * Shows the patrol data for one person, date and piece of equipment, taken from perid, date1 and
 * eqid in the request, in a GridView. The query joins each data row with its person, class,
 * equipment and equipment items, and it is rebuilt on every request and on every page change.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace selraria.aspx.tj
{
	/// <summary>
	/// patrol_record 的摘要说明。
	/// </summary>
	public class patrol_record : System.Web.UI.Page
	{
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.GridView gdv;
        public string perid = "";
        public string date1 = "";
        public string eqid = "";
        public string sql = "";
        csqlcon con = new csqlcon();

        protected void Page_Load(object sender, EventArgs e)
        {
            perid = Request.Params["perid"];
            date1 = Request.Params["date1"];
            eqid = Request.Params["eqid"];

            DataGridDataBind();
        }
        private void DataGridDataBind()
        {
            // A missing request value becomes an empty string, and each value is quote-doubled
            // inside its literal.
            sql = "select d.*,p.per_name,c.class_name,b.eq_name,i.item_name,i.default_value from t_patrol_data d,t_eqbaseinfo b,t_eqitem i,t_system_person p,t_class c  where d.eq_id=b.eq_id and d.eq_id=i.eq_id and d.per_id=p.per_id and d.class_id=c.id and d.per_id='" + (perid ?? "").Replace("'", "''") + "'  and d.patrol_date='" + (date1 ?? "").Replace("'", "''") + "' and d.eq_id='" + (eqid ?? "").Replace("'", "''") + "'";
            DataView dv = con.getdataview(sql, "a");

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
                // Numbers rows across pages. For example, on page index 1 with a page size of 10,
                // row 0 shows 11.
                e.Row.Cells[0].Text = (pageIndex * pageSize + e.Row.RowIndex + 1).ToString();
            }
        }
        protected void gdv_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Sets the new index and rebinds, because the grid is bound by hand and does not page
            // on its own.
            gdv.PageIndex = e.NewPageIndex;
            DataGridDataBind();
        }


	}
}
