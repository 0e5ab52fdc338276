/*
 * Reports patrol records, one row per checked equipment item, in a paged, sortable grid filtered
 * by text, date range, shift, route and department. On first load, Page_Load fills the two
 * dropdowns, sets both dates to today and binds. DataGridDataBind rebuilds the WHERE clause from
 * the current controls on every call, so search, paging and sorting all use whatever the inputs
 * show at that moment. Page size and page index go through the inherited rownum and currentPage.
 */
using System;
using System.Data;
using System.Data.SqlClient;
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
    public class patrol_eq : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.HtmlControls.HtmlInputText txtsdate;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.HtmlControls.HtmlInputText txtedate;
        protected System.Web.UI.WebControls.DropDownList ddl_class;
        protected System.Web.UI.WebControls.DropDownList ddl_route;
        protected System.Web.UI.WebControls.Label lb_dept;
        protected System.Web.UI.WebControls.TextBox tb_dept;
        protected System.Web.UI.WebControls.Button btn_dept;
        protected System.Web.UI.WebControls.DropDownList ddl_tj;
        protected System.Web.UI.WebControls.TextBox tb_value;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btn_exp_all;
        protected System.Web.UI.WebControls.GridView gdv;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_dept_id;
        protected selraria.modules.Pager Pager1;
        public csqlcon con = new csqlcon();
        public string msg = "";
        public string url = "";
        public string condition = "";
        public string sql = "";
        public string swhere = ""; public string sid = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Attached on every request because handlers are not kept across postbacks; the add,
            // delete and modify buttons are hidden because this report has no editing.
            Pager1.NavigationClick += new EventHandler(this.Pager1_NavigationClick);//分页
            Pager1.btn_add.Visible = false;
            Pager1.btn_del.Visible = false;
            Pager1.btn_modify.Visible = false;
            if (!IsPostBack)
            {
                bind_class();
                bind_route();
                // These fill the search inputs on first load only; DataGridDataBind reads the
                // controls, not these properties.
                this.tj = Request.Params["tj"];
                this.txtvalue = Request.Params["value"];
                if (txtvalue != "" && txtvalue != null)
                {
                    this.tb_value.Text = txtvalue;
                    this.ddl_tj.SelectedValue = tj;
                }
                txtsdate.Value = System.DateTime.Now.ToString("yyyy-MM-dd");
                txtedate.Value =System.DateTime.Now.ToString("yyyy-MM-dd");
                //记用于排序的参数
                this.ViewState["SortOrder"] = "id";
                //记用于排序方向的参数
                this.ViewState["OrderDire"] = "desc";
                DataGridDataBind();

            }
        }
        /// <summary>
        /// Each dropdown lists t_system_baseinfo rows of one info_type in sort_id order, valued by
        /// id, with an empty first item meaning no filter.
        /// </summary>
        private void bind_class()
        {
            sql = "select * from t_system_baseinfo where info_type='班次' order by sort_id";
            DataTable dt = con.getdatatable(sql, "a");
            ddl_class.DataSource = dt;
            ddl_class.DataTextField = "info_name";
            ddl_class.DataValueField = "id";
            ddl_class.DataBind();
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
            // Page changes only: stores the pager's size and index, then rebinds.
            rownum = Pager1.listRowNum.SelectedValue;
            currentPage = int.Parse(Pager1.ddl_page.SelectedValue);

            Pager1.PageSize = int.Parse(this.rownum);
            Pager1.CurrentPageIndex = this.currentPage;
            DataGridDataBind();

        }
        //绑定数据
        private void DataGridDataBind()
        {

            string sdate, edate;
            // These locals shadow the inherited members and come straight from the controls; the
            // column is used only when it matches an item of ddl_tj.
            string tj = ddl_tj.SelectedValue;
            string value=tb_value.Text;
            if (value == "" || value == null || ddl_tj.Items.FindByValue(tj) == null) swhere = "";
            else
            {
                swhere = " and " + tj + " like '%" + value.Replace("'", "''") + "%'";
            }
            sdate = txtsdate.Value.Replace("'", "''");
            // The end date gets " 23:59:59" so that records at any time on that day fall inside
            // BETWEEN. Because edate is never empty after this, the range is applied whenever
            // sdate is non-empty.
            edate = txtedate.Value.Replace("'", "''") + " 23:59:59";
            System.Data.DataView dv = new System.Data.DataView();
            if (sdate != "" && edate != "")
            {
                swhere = swhere + " and r.patrol_date between '" + sdate + "' and  '" + edate + "' ";
            }
            
            int class_no;
            // Shift, route and department are added only when the value parses as an int, and the
            // parsed number, not the raw text, goes into the SQL; the empty first item adds
            // nothing.
            if (ddl_class.SelectedValue!="" && int.TryParse(ddl_class.SelectedValue, out class_no))
            {
                swhere = swhere + " and r.class_id=" + class_no + "";
            }
            int route_no;
            if (ddl_route.SelectedValue!="" && int.TryParse(ddl_route.SelectedValue, out route_no))
            {
                swhere = swhere + " and r.route_id=" + route_no + "";
            }
            string dept_id = hd_dept_id.Value;
            int dept_no;
            if (dept_id != "" && int.TryParse(dept_id, out dept_no))
            {
                swhere = swhere + " and r.dept_id=" + dept_no;
   
            }
            
            // Joins record header r to detail m, then to equipment, route info and department. The
            // unusual, pic and memo1 columns hold a label only when is_unusual is 1, or when the
            // picture name or memo is non-empty.
            sql = @"select m.id,r.per_id,(select per_name from t_system_person where per_id=r.per_id) pername,r.dept_id,d.dept_name,r.class_id,
                  (select info_name from t_system_baseinfo where id=r.class_id) class_name,m.memo,m.pic_name,m.is_unusual,
                   m.eq_id,e.eq_name,m.patrol_time,r.patrol_date,r.route_id,(select info_name from t_system_baseinfo where id=r.route_id) route_name,
                   b.info_name,unusual=case m.is_unusual when 1 then '异常' else '' end,pic=case when len(m.pic_name)>0 then '图片' else '' end,
                   memo1=case when len(m.memo)>0 then '详情' else '' end   from t_patrol_record r,t_patrol_record_mx m,t_eqbaseinfo e,t_system_baseinfo b,t_system_department d  
                   where r.record_id=m.record_id and m.eq_id=e.eq_id and b.id=r.route_id and r.dept_id=d.id " + swhere;
            
          
            try
            {
                dv = con.getdataview(sql, "a");
            }
            catch
            {
                // Any query failure is reported as no data, and the grid is not rebound.
                ShowMessage("没有相关数据!");
                return;
            }
            string strDataSort = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];
            dv.Sort = strDataSort;
            Pager1.RecordCount = dv.Count;
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;//分页部分
            Pager1.SetPageGridView(gdv);
            gdv.DataSource = dv;
            gdv.DataKeyNames = new string[] { "id" };
            gdv.DataBind();
            // Cached under per.Userid, with a 5-minute absolute expiry.
            this.Context.Cache.Insert((per.Userid), dv, null, System.DateTime.Now.AddMinutes(5), System.TimeSpan.Zero);
        }
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            
            DataGridDataBind();
            
        }

        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            string sortExp = e.SortExpression;
            // Same toggle as the person list. The first click on the default "id" column turns
            // "desc" into "Desc", since only "Desc" flips to "ASC".
            if (this.ViewState["SortOrder"].ToString() == sortExp)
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
                //序号列 
                int index = e.Row.RowIndex + 1 + (Pager1.CurrentPageIndex - 1) * Pager1.PageSize;
                // Numbering continues across pages: row index 0 on page 3 with page size 10 gives
                // 0 + 1 + (3 - 1) × 10 = 21.
                e.Row.Cells[0].Text = index.ToString();
                string id = gdv.DataKeys[e.Row.RowIndex].Value.ToString();
                e.Row.Attributes.Add("onclick", "OnRowClick('gdv','hd','" + id + "')");
                DataRowView drv;
                drv = (DataRowView)e.Row.DataItem;
                string memo = drv["memo"].ToString();
                string pic_name = drv["pic_name"].ToString();
               
                // Cell 11 gets the picture name and cell 12 the memo as click arguments; both are
                // fixed column positions.
                e.Row.Cells[11].Attributes.Add("onclick", "clk1('"+pic_name+"')");
                // Backslashes are doubled before quotes are escaped, so the backslashes added for
                // quotes are not doubled again; newlines become escapes so the memo fits in a
                // single-quoted script string.
                memo = memo.Replace("\\", "\\\\").Replace("'", "\\'");
                memo = memo.Replace("\n", "\\n");
                memo = memo.Replace("\r", "\\r ");
                e.Row.Cells[12].Attributes.Add("onclick", "clk2('"+memo+"')");
                
            }

        }

        protected void btn_exp_all_Click(object sender, EventArgs e)
        {
            Response.Redirect("../ExpExcel.aspx?Tit=巡检数据", true);
        }
    }
}
