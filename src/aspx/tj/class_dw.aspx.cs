/*
 * Report page listing patrol totals per date, department and class. It can be filtered by date
 * range, class and department, and it is sorted and paged. DataGridDataBind builds a where
 * fragment from the filters, runs a grouped query, sorts the resulting DataView from two ViewState
 * keys, and feeds it to the pager and grid. It also caches that view per user for five minutes.
 * The first load sets defaults; search, sorting and pager navigation all rebind through the same
 * method.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using selraria.modules;

namespace selraria.aspx.tj
{
    public class class_dw : pagebase
    {
        csqlcon con = new csqlcon();
        public string msg = "";
        public string url = "";
        public string condition = "";
        public string sql = "";
        /// <summary>
        /// Filled by DataGridDataBind. Every clause starts with " and " so it can follow the
        /// query's fixed where condition.
        /// </summary>
        public string swhere = "";
        
        public string sid = "";
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.HtmlControls.HtmlInputText txtsdate;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.HtmlControls.HtmlInputText txtedate;
        protected System.Web.UI.WebControls.DropDownList ddl_class;
        protected System.Web.UI.WebControls.Label lb_dept;
        protected System.Web.UI.WebControls.TextBox tb_dept;
        protected System.Web.UI.WebControls.Button btn_dept;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btn_exp_all;
        protected System.Web.UI.WebControls.GridView gdv;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_dept_id;
        protected selraria.modules.Pager Pager1;

        /// <summary>
        /// Returns an integer literal or "0", e.g. "15" gives "15" and "" gives "0", so filter
        /// values reach the SQL only as numbers.
        /// </summary>
        private static string SqlId(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "0";
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Event wiring is not kept between requests, so the handler and the hidden pager
            // buttons are set up on every load, postbacks included.
            Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
            Pager1.btn_add.Visible = false;
            Pager1.btn_del.Visible = false;
            Pager1.btn_modify.Visible = false;
            // Sets both dates to today and the default sort to patrol_date descending before the
            // first bind, because DataGridDataBind and gdv_Sorting both read SortOrder and
            // OrderDire.
            if (!IsPostBack)
            {
                bind_class();
                txtsdate.Value = System.DateTime.Now.ToString("yyyy-MM-dd");
                txtedate.Value = System.DateTime.Now.ToString("yyyy-MM-dd");
                this.ViewState["SortOrder"] = "patrol_date";
                this.ViewState["OrderDire"] = "desc";
                DataGridDataBind();
            }
        }


        /// <summary>
        /// Fills the class list from the '班次' base-info rows. The item inserted at index 0 has an
        /// empty value, which DataGridDataBind reads as no class filter.
        /// </summary>
        private void bind_class()
        {
            sql = "select * from t_system_baseinfo where info_type='班次'";
            DataTable dt = con.getdatatable(sql, "a");
            ddl_class.DataSource = dt;
            ddl_class.DataTextField = "info_name";
            ddl_class.DataValueField = "id";
            ddl_class.DataBind();
            ddl_class.Items.Insert(0, new ListItem("=班次=", ""));
        }

        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            // rownum and currentPage take the pager's selected page size and page number before
            // rebinding. int.Parse throws if either value is not numeric.
            rownum = Pager1.listRowNum.SelectedValue;
            currentPage = int.Parse(Pager1.ddl_page.SelectedValue);
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            DataGridDataBind();
        }

        private void DataGridDataBind()
        {
            string sdate = txtsdate.Value ;
            // The end date gets " 23:59:59" so that between covers the whole last day: end date D
            // becomes "D 23:59:59". The test uses the raw box because edate is never empty.
            string edate = txtedate.Value + " 23:59:59";
            if (sdate != "" && txtedate.Value != "")
            {
                swhere = swhere + " and r.patrol_date between '" + sdate.Replace("'", "''") + "' and  '" + edate.Replace("'", "''") + "' ";
            }
            if (ddl_class.SelectedValue != "")
            {
                // The class and department filters pass through SqlId, so a non-numeric value
                // becomes 0.
                swhere = swhere + " and r.class_id=" + SqlId(ddl_class.SelectedValue) + "";
            }
            // Hidden input holding the chosen department id; empty means no department filter.
            string did = hd_dept_id.Value;
            if (did != "")
            {
                swhere = swhere + " and r.dept_id=" + SqlId(did) + "";
            }


            // One row per date, department, class and planned total. sj_total sums patrol_num.
            // jh_total is class_eq_num_total, which is part of the grouping, so each group has one
            // value. Names come from correlated lookups, and records with route_eq_num_total of 0
            // are left out.
            sql = @"select r.patrol_date,
                r.dept_id,(select dept_name from t_system_department where id=r.dept_id) dept_name,
                r.class_id,(select info_name from t_system_baseinfo where id=r.class_id) class_name,
                sum(r.patrol_num) sj_total,
                r.class_eq_num_total jh_total  from t_patrol_record r  where r.route_eq_num_total<>0   " + swhere + " group by r.patrol_date,r.dept_id,r.class_id,r.class_eq_num_total ";
            
            DataView dv = new DataView();
            // If the query throws, a message is shown and the grid keeps its previous contents.
            try
            {
                dv = con.getdataview(sql, "a");
            }
            catch
            {
                ShowMessage("没有相关数据!");
                return;
            }
            // Gives e.g. "patrol_date desc". DataView.Sort needs a column of the result, so
            // SortOrder must name one of the selected columns.
            string sorttype = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];
            dv.Sort = sorttype;
            // The pager gets the record count, page size and page index before SetPageGridView is
            // called and the grid is bound.
            Pager1.RecordCount = dv.Count;
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            Pager1.SetPageGridView(gdv);
            gdv.DataSource = dv;
            gdv.DataKeyNames = new string[] { "patrol_date" };
            gdv.DataBind();
            // The view is stored under per.Userid and replaces any earlier one for that user. It
            // expires five minutes after insertion; TimeSpan.Zero means no sliding expiration.
            Context.Cache.Insert(per.Userid, dv, null, System.DateTime.Now.AddMinutes(5), TimeSpan.Zero);
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            DataGridDataBind();
        }
        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            string sortexp = e.SortExpression;

            // The same column flips the direction, while a new column keeps the current one. The
            // test is case-sensitive: from the initial "desc", the first click on patrol_date sets
            // "Desc" (still descending) and the next sets "ASC".
            if (this.ViewState["SortOrder"].ToString() == sortexp)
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
                // Arrows are stripped from every header first, so only the sorted column shows
                // one.
                field.HeaderText = field.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (field.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                        field.HeaderText += "▼";
                    else
                        field.HeaderText += "▲";
                }
            }

            DataGridDataBind();
        }
        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Each data row calls the page's OnRowClick script with the grid id 'gdv' and
                // hidden field 'hd'.
                e.Row.Attributes.Add("onclick", "OnRowClick('gdv','hd','')");
            }
        }

        protected void btn_exp_all_Click(object sender, EventArgs e)
        {
            // Passing true ends the current response right after the redirect, so nothing after it
            // runs.
            Response.Redirect("../ExpExcel.aspx?Tit=巡检数据", true);
        }
        protected void ddl_tj_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

    }
}
