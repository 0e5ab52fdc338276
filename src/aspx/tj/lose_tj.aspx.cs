/*
 * Lists equipment that was patrolled fewer times than required, per date, department, class and
 * route. DataGridDataBind builds filter clauses from the date, class, route and department
 * controls and runs one grouped query. It sorts the resulting DataView by the column and direction
 * kept in view state and hands it to the pager and the grid. Sorting and pager clicks update that
 * state and rebind, and each bind also caches the view under the user's id for five minutes.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


namespace selraria.aspx.tj
{
    public class lose_tj : pagebase
    {
        protected selraria.modules.Pager Pager1;
        protected HtmlForm form1;
        protected Label Label1;
        protected Label Label3;
        protected HtmlInputText txtsdate;
        protected Label Label2;
        protected HtmlInputText txtedate;
        protected DropDownList ddl_class;
        protected DropDownList ddl_route;
        protected Label lb_dept;
        protected TextBox tb_dept;
        protected Button btn_dept;
        protected Button btnSearch;
        protected Button btn_exp_all;
        protected GridView gdv;
        protected HtmlInputHidden hd;
        protected HtmlInputHidden hd_dept_id;

        csqlcon   con = new csqlcon();
        public string msg = "";
        public string url = "";
        public string condition = "";
        public string sql = "";
        public string swhere = "";
        public string sid = "";

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The pager event is attached on every request, postbacks included, because handlers
            // added in code are not kept between requests.
            Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
            Pager1.btn_add.Visible = false;
            Pager1.btn_del.Visible = false;
            Pager1.btn_modify.Visible = false;
            if (!IsPostBack)
            {
                bind_class();
                bind_route();
                // The first load sets both dates to today and sorts by patrol_date descending.
                txtsdate.Value = DateTime.Now.ToString("yyyy-MM-dd");
                txtedate.Value = DateTime.Now.ToString("yyyy-MM-dd");
                this.ViewState["SortOrder"] = "patrol_date";
                this.ViewState["OrderDire"] = "desc";
                DataGridDataBind();
            }
        }

        private void bind_class()
        {
            sql = "select * from t_system_baseinfo where info_type='班次'";
            DataTable dt = con.getdatatable(sql, "a");
            ddl_class.DataSource = dt;
            ddl_class.DataTextField = "info_name";
            ddl_class.DataValueField = "id";
            ddl_class.DataBind();
            // The empty-valued first item means no class filter; DataGridDataBind skips the clause
            // when the value is empty.
            ddl_class.Items.Insert(0, new ListItem("=班次=", ""));
        }

        private void bind_route()
        {
            sql = "select * from t_system_baseinfo where info_type='巡检路线' order by sort_id";
            DataTable dt = con.getdatatable(sql, "a");
            ddl_route.DataSource = dt;
            ddl_route.DataTextField = "info_name";
            ddl_route.DataValueField = "id";
            ddl_route.DataBind();
            ddl_route.Items.Insert(0, new ListItem("=路线=", ""));
        }

        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            // rownum and currentPage are inherited from pagebase; DataGridDataBind reads them back
            // to size and position the pager.
            rownum = Pager1.listRowNum.SelectedValue;
            currentPage = int.Parse(Pager1.ddl_page.SelectedValue);
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            DataGridDataBind();
        }

        private void DataGridDataBind()
        {
            string date1 = txtsdate.Value;
            // Appending 23:59:59 makes the end day inclusive: with both boxes set to the same day,
            // the between covers that whole day. The date filter applies only when both boxes are
            // filled.
            string date2 = txtedate.Value + " 23:59:59";
            if (date1 != "" && txtedate.Value != "")
            {
                //开始时间和结束时间认为按巡检时间进行检索
                swhere += " and patrol_date between '" + date1.Replace("'", "''") + "' and  '" + date2.Replace("'", "''") + "' ";
            }

            int class_no;
            // TryParse keeps non-numeric values out of the SQL text; a number is written in only
            // after it parses.
            if (ddl_class.SelectedValue != "" && int.TryParse(ddl_class.SelectedValue, out class_no))
            {
                swhere += " and class_id=" + class_no + "";
            }

            int route_no;
            if (ddl_route.SelectedValue != "" && int.TryParse(ddl_route.SelectedValue, out route_no))
            {
                swhere += " and route_id=" + route_no + "";
            }

            string dept_id = hd_dept_id.Value;
            int dept_no;
            if (dept_id != "" && int.TryParse(dept_id, out dept_no))
            {
                // Qualified with the alias a, which ends the query just before swhere is appended.
                swhere += " and a.dept_id=" + dept_no + "";
            }

            // The innermost select joins each patrol record to its detail rows. The middle one
            // counts detail rows per date, department, class, route, required times and equipment
            // as times_sj. The outer one keeps groups where times exceeds that count and reports
            // times_lj as the shortfall; for example, times 3 with one detail row gives times_sj 1
            // and times_lj 2. Because of the join, equipment with no detail row for a record never
            // appears.
            sql = @"select patrol_date,dept_id,class_id,route_id,
                (select dept_name from t_system_department where id=dept_id) dept_name,
                (select info_name from t_system_baseinfo where id=class_id) class_name,
                (select info_name from t_system_baseinfo where id=route_id) route_name,
                eq_id,(select eq_name from t_eqbaseinfo where eq_id=a.eq_id) eqname,
                times,times_sj,times-times_sj as times_lj from 
                (select patrol_date,dept_id,class_id,route_id,eq_id,times,count(eq_id) as times_sj from 
                (select r.record_id,r.dept_id,r.class_id,r.route_id,r.patrol_date,r.times,m.eq_id 
                from t_patrol_record r,t_patrol_record_mx m where r.record_id=m.record_id) a 
                group by dept_id,class_id,route_id,patrol_date,times,eq_id) a where a.times>a.times_sj " + swhere;

            DataView myview = new DataView();
            try
            {
                myview = con.getdataview(sql, "a");
            }
            catch
            {
                // A query error is reported as no data, and the grid is not rebound.
                ShowMessage("没有相关数据!");
                return;
            }
            string strorder;
            // Builds a DataView sort string such as "patrol_date desc".
            strorder = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];
            myview.Sort = strorder;
            Pager1.RecordCount = myview.Count;
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            Pager1.SetPageGridView(gdv);
            gdv.DataSource = myview;
            gdv.DataBind();
            // The entry has an absolute five-minute expiry and no sliding window. It is keyed by
            // per.Userid, so each user keeps one cached view, and a later bind replaces it.
            Context.Cache.Insert(per.Userid, myview, null, DateTime.Now.AddMinutes(5), TimeSpan.Zero);
        }

        protected void btnSearch_Click(object sender, System.EventArgs e)
        {
            DataGridDataBind();
        }

        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {

            string SortExpression;
            SortExpression = e.SortExpression;
            // Clicking the current sort column flips the direction; a new column keeps the current
            // direction.
            if (this.ViewState["SortOrder"].ToString() == SortExpression)
            {
                if ((string)this.ViewState["OrderDire"] == "Desc")
                    this.ViewState["OrderDire"] = "ASC";
                else
                    this.ViewState["OrderDire"] = "Desc";
            }
            else//切换排序字段
            {
                this.ViewState["SortOrder"] = e.SortExpression;
            }
            //找出表头
            foreach (DataControlField dc in gdv.Columns)
            {
                // Arrows are stripped from every header first, so only the sorted column shows
                // one.
                dc.HeaderText = dc.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (dc.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                        dc.HeaderText += "▼";
                    else
                        dc.HeaderText += "▲";
                }
            }
            DataGridDataBind();
        }

        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Each data row gets a client click handler that calls OnRowClick with the grid
                // and hidden-field ids.
                e.Row.Attributes.Add("onclick", "OnRowClick('gdv','hd','')");
            }
        }

        protected void btn_exp_all_Click(object sender, EventArgs e)
        {
            // Passing true ends the current response after the redirect.
            Response.Redirect("../ExpExcel.aspx?Tit=巡检到位率", true);
        }

    }
}
