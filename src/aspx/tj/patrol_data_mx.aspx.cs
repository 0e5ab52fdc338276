/*
 * Shows the detail rows of one patrol record, joined to equipment names by eq_id, with the record
 * id taken from the request on first load. Extra columns give labels for abnormal rows and for
 * rows that have a picture or a memo. Sorting uses the ViewState keys and paging uses the
 * GridView's own PageIndex; both rebind through DataGridDataBind. Row binding writes the row
 * number and puts the picture name and escaped memo into click handlers on cells 4 and 5.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using selraria.modules;

namespace selraria.aspx.tj
{
    public partial class patrol_data_mx : pagebase
    {
        private csqlcon con = new csqlcon();
        public string sql = "";

        //巡检记录单ID
        public string patrol_id 
        {
            get
            {
                // Returns "-1" when nothing is stored, so a missing id still yields a query for
                // record -1.
                object val = this.ViewState["patrol_id"];
                if (val == null)
                    return "-1";
                return (string)val;
            }
            set
            {
                this.ViewState["patrol_id"] = value;
            }
        }
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if (!Page.IsPostBack)
            {
                patrol_id = Request.Params["id"];
                ViewState["SortOrder"] = "patrol_time";
                ViewState["OrderDire"] = "asc";
                DataGridDataBind();
            }
        }
        private void DataGridDataBind()
        {
            // The getter never returns null, so the second query runs only when id arrived empty;
            // it matches record -1, as a missing id does through the first query. Quotes in the id
            // are doubled.
            if (!string.IsNullOrEmpty(patrol_id))
                sql = @"select m.*,e.eq_name,unusual=case is_unusual when 1 then '异常' else '' end,
                   pic=case when len(pic_name)>0 then '图片' else '' end,memo1=case when len(memo)>0 then '详情' else '' end 
                   from t_patrol_record_mx m,t_eqbaseinfo e where m.eq_id=e.eq_id and m.record_id='"+patrol_id.Replace("'", "''")+"'";
            else
               sql = @"select m.*,e.eq_name,unusual=case is_unusual when 1 then '异常' else '' end,
                    pic=case when len(pic_name)>0 then '图片' else '' end,memo1=case when len(memo)>0 then '详情' else '' end
                    from t_patrol_record_mx m,t_eqbaseinfo e   where m.eq_id=e.eq_id and m.record_id=-1 ";

             // Queried again on every bind; no rows are kept between postbacks.
             DataView dv = con.getdataview(sql, "a");
            
            string sortExpression = (string)ViewState["SortOrder"] + " " + (string)ViewState["OrderDire"];
            dv.Sort = sortExpression;
            gdv.DataSource=dv;
            gdv.DataKeyNames = new string[] { "id" };
            gdv.DataBind();
        }
        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            string sortColumn = e.SortExpression;
            if (this.ViewState["SortOrder"].ToString() == sortColumn)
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

            foreach (DataControlField field in gdv.Columns)
            {

                field.HeaderText = field.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (field.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                        field.HeaderText = field.HeaderText + "▼";
                    else
                        field.HeaderText = field.HeaderText + "▲";
                }
            }

            DataGridDataBind(); 
        }
        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // GridView page indexes start at 0: page index 2, 10 rows per page, row 3 shows
                // 24.
                int pageindex = gdv.PageIndex;
                int pagesize = gdv.PageSize;
                e.Row.Cells[0].Text = (pageindex * pagesize + e.Row.RowIndex + 1).ToString();

                DataRowView drv = (DataRowView)e.Row.DataItem;
                string memo = drv["memo"].ToString();
                string pic = drv["pic_name"].ToString();
                e.Row.Cells[4].Attributes.Add("onclick", "clk1('" + pic + "')");
                // Backslashes are escaped first so those added for quotes are not doubled, keeping
                // the memo inside the single-quoted argument: a'b followed by a newline becomes
                // a\'b\n.
                memo = memo.Replace("\\", "\\\\").Replace("'", "\\'");
                memo = memo.Replace("\n", "\\n");
                // Carriage returns become \r followed by a space.
                memo = memo.Replace("\r", "\\r ");
                e.Row.Cells[5].Attributes.Add("onclick", "clk2('" + memo + "')");
            }
        }

        /// <summary>
        /// Stores the new page and rebinds, since the grid's data source is not kept across
        /// postbacks.
        /// </summary>
        protected void gdv_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gdv.PageIndex = e.NewPageIndex;
            DataGridDataBind();
        }

}
}
