/*
 * Lists holiday applications with approve_state 3 whose holiday type appears in t_person_holiday,
 * in a paged and sortable GridView, and lets a row be edited to record its cancel date and real
 * days. Page_Load wires the Pager on every request. On first load it also copies the user's role
 * and manager scope, pre-fills the search from the query string, fills the holiday-type list and
 * binds. Each search, type change, page click, sort and edit action ends in DataGridDataBind,
 * which rebuilds the SQL from the filter controls and the user's scope. Saving an edit updates
 * t_holiday_apply, then lowers use_days in t_person_holiday by the days not taken.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace selraria.aspx.jq
{ 
    public class cancel_holiday : pagebase
    {
        csqlcon con = new csqlcon();
        string swhere = "";
        /// <summary>
        /// OR-joined visibility clause built in DataGridDataBind; when nothing is added it becomes
        /// " 1=1 ", so the parenthesised clause in the query is never empty.
        /// </summary>
        string swhere0 = "";
        string sql = ""; 
        public string msg = "";
        public string url = "";

        protected selraria.modules.Pager Pager1;
        protected HtmlForm form1;
        protected DropDownList ddl_hd;
        protected DropDownList ddl_tj;
        protected TextBox tb_value;
        protected Button btnSearch;
        protected Button btn_out;
        protected GridView gdv;
        protected HtmlInputHidden hd;
        protected HtmlInputHidden hd_dept_id;
         
        protected void Page_Load(object sender, EventArgs e)
        {
            // Event wiring does not persist between requests, so the handler is attached on
            // postbacks as well; add, delete and modify are hidden because editing happens inline
            // in the grid.
            Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
            Pager1.btn_add.Visible = false;
            Pager1.btn_del.Visible = false;
            Pager1.btn_modify.Visible = false;
            if (!IsPostBack)
            {
                // These are set only on the first request, yet DataGridDataBind reads rolelist,
                // curperid, manager_dept_id and manager_per_id on every postback too.
                rolelist = get_role_list();
                curperid = per.Userid;
                curdeptid = per.Deptid;
                manager_dept_id = per.Managerdeptid;
                manager_per_id = per.Managerperid;
                this.tj = Request.Params["tj"];
                this.txtvalue = Request.Params["txtvalue"];
                // ddl_tj.SelectedValue throws ArgumentOutOfRangeException when tj is not one of
                // its item values.
                if (this.txtvalue != "" && this.txtvalue != null)
                {
                    tb_value.Text = txtvalue;
                    ddl_tj.SelectedValue = tj;
                }
                // bind_hd must run before DataGridDataBind, which reads ddl_hd.SelectedValue; the
                // inserted blank first item means no type filter by default.
                bind_hd();
                this.ViewState["SortOrder"] = "id";
                this.ViewState["OrderDire"] = "desc";
                DataGridDataBind();
            }
        }
        //绑定假期类型
        private void bind_hd()
        {
            // Item text comes from info_name and item value from id; that id is what
            // DataGridDataBind compares with h.hd_id.
            sql = "select * from t_system_baseinfo where info_type='假期类型' order by sort_id";
            DataTable rq = con.getdatatable(sql, "a");
            ddl_hd.DataSource = rq;
            ddl_hd.DataTextField = "info_name";
            ddl_hd.DataValueField = "id";
            ddl_hd.DataBind();
            //在列表前加一项，内容为"=假期类型="，值为空
            ddl_hd.Items.Insert(0, new ListItem("=假期类型=", ""));

        }

        ////分页代码
        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            // Pager1.msg tells an add or modify button press apart from a page navigation; the
            // first two only set url and do not rebind.
            if (Pager1.msg == "add")
            {
                string id = "";//修改时不传递id值
                url = "../ShowModal.aspx?url=jq/cancel_holiday_edit.aspx?id=" + id;
            }
            else if (Pager1.msg == "modify")
            {
                // hd is filled on the client by the OnRowClick handler added in gdv_RowDataBound,
                // and it is cleared so a later modify needs a fresh row click.
                string id = hd.Value;
                if (id == "") ShowMessage("请选择一条记录!");
                else url = "../ShowModal.aspx?url=jq/cancel_holiday_edit.aspx?id=" + id;
                hd.Value = ""; 
            }
            else
            {
                // The values are stored first because DataGridDataBind sets PageSize and
                // CurrentPageIndex again from rownum and currentPage.
                rownum = Pager1.listRowNum.SelectedValue;
                currentPage = int.Parse(Pager1.ddl_page.SelectedValue);
                Pager1.PageSize = int.Parse(rownum);
                Pager1.CurrentPageIndex = currentPage;

                DataGridDataBind();
            }
        }

        ////数据绑定
        private void DataGridDataBind()
        {
            this.tj = ddl_tj.SelectedValue;
            this.txtvalue = tb_value.Text;
            // The column name in tj is used only if it is one of ddl_tj's item values, and single
            // quotes in the text are doubled; e.g. tj "p.per_name" and text "O'Neil" give " and
            // p.per_name like '%O''Neil%'".
            if (this.txtvalue == "" || this.txtvalue == null || ddl_tj.Items.FindByValue(this.tj) == null) swhere = ""; else swhere = " and " + this.tj + " like '%" + this.txtvalue.Replace("'", "''") + "%'";
            if (ddl_hd.SelectedValue != "")
            {
                swhere = swhere + " and h.hd_id='" + ddl_hd.SelectedValue + "'";
            }
             
            // When rolelist.IndexOf("system") is positive, rows are filtered only by the optional
            // department list in hd_dept_id; otherwise rows are limited to the user's own and
            // managed records.
            if (rolelist.IndexOf("system") > 0)
            {
                 
                string deptid = hd_dept_id.Value;
                // Only digits and commas are accepted; anything else drops the department filter.
                if (!System.Text.RegularExpressions.Regex.IsMatch(deptid, "^[0-9,]*$")) deptid = "";
                if (deptid != "")
                {
                    sid = "";
                    getalldeptid(deptid);
                    // The picked ids are appended to whatever getalldeptid left in sid; e.g. sid
                    // "7,9" and deptid "3" give " and p.dept_id in (7,9,3) ".
                    if (sid == "") sid = deptid; else sid = sid + ',' + deptid;
                    swhere = swhere + " and p.dept_id in (" + sid + ") ";
                }
            }
            else
            {
                
                 
                // The user's own applications are always included.
                if (this.swhere0 == "") this.swhere0 = " (p.per_id='" + curperid + "') "; else this.swhere0 = this.swhere0 + " or (p.per_id='" + curperid + "') ";
              
                sid = "";
                if (manager_dept_id.Length > 0)
                {
                    // A manager_dept_id that already holds a comma after its first character is
                    // used as is; a single id is joined to what getalldeptid left in sid. Note
                    // this branch filters on h.dept_id.
                    if (manager_dept_id.IndexOf(",") > 0)
                    {
                        sid = manager_dept_id;
                    }
                    else
                    {
                        getalldeptid(manager_dept_id);
                        if (sid == "")
                        {
                            sid = manager_dept_id;
                        }
                        else
                        {
                            sid = sid + "," + manager_dept_id;
                        }
                    }
                    this.swhere0 = this.swhere0 + " or (h.dept_id in (" + sid + ")) ";
                }
                if (manager_per_id.Length > 0)
                {
                    // charindex matches the applicant's per_id as a substring of manager_per_id;
                    // e.g. "A01,A02" includes h.per_id "A01".
                    this.swhere0 = this.swhere0 + " or (charindex(h.per_id,'" + manager_per_id + "')>0) ";
                }
            }
            // In the system-role branch swhere0 is never added to, so it becomes 1=1 and no
            // per-user limit applies.
            if (swhere0 == "")
            {
                swhere0 += " 1=1 ";
            }
            // swhere0 sits in parentheses so its ORs cannot escape the AND chain; swhere is
            // appended after it.
            sql = "select h.id,h.per_id,p.per_name,d.dept_name,(select info_name from t_system_baseinfo where id=h.hd_id) hdname,h.apply_date,h.s_date,h.e_date,h.apply_days,h.reason,h.real_days,h.cancel_date  from t_holiday_apply h,t_system_person p,t_system_department d where h.per_id=p.per_id and d.id=p.dept_id  and h.approve_state=3 and h.hd_id  in (select distinct hd_id  from t_person_holiday ) and (" + this.swhere0 + ") " + swhere;
            DataView dv = new DataView();
            try
            {
                // Any query failure shows a message and returns, leaving the grid as it was.
                dv = con.getdataview(sql, "a");
            }
            catch
            {
                ShowMessage("没有相关数据!");
                return;
            }
            // e.g. "id desc" after first load; the sort is applied to the DataView in memory.
            string order = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];
            dv.Sort = order;
            Pager1.RecordCount = dv.Count;
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            Pager1.SetPageGridView(gdv);
            gdv.DataSource = dv;
            // DataKeys by id are what RowDataBound, RowEditing and RowUpdating read.
            gdv.DataKeyNames = new String[] { "id" };
            gdv.DataBind();

        }
        //行绑定事件
        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Running number across pages: page 3, size 10, row index 4 gives 4 + 1 + 20 = 25,
                // written over cell 0.
                int rowIndex = e.Row.RowIndex + 1 + (Pager1.CurrentPageIndex - 1) * Pager1.PageSize;
                e.Row.Cells[0].Text = rowIndex.ToString();
                string id = gdv.DataKeys[e.Row.RowIndex].Value.ToString();
                //可触发控件的脚本的属性添加到某个对象的集合中去
                e.Row.Attributes.Add("onclick", "OnRowClick('gdv','hd','" + id + "')");
                string url_ = "jq/cancel_holiday_edit.aspx";
                // A double-click passes the edit page path and row id to the client-side Ondbclk.
                e.Row.Attributes.Add("ondblclick", "Ondbclk('" + url_ + "','" + id + "')");
            }
        }

        ////排序
        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            string name = e.SortExpression;
            // Clicking the current sort column switches between "Desc" and "ASC"; a new column
            // keeps the current direction.
            if (this.ViewState["SortOrder"].ToString() == name)
            {
                if ((string)this.ViewState["OrderDire"] == "Desc") this.ViewState["OrderDire"] = "ASC"; else this.ViewState["OrderDire"] = "Desc";
            }
            else
            {
                this.ViewState["SortOrder"] = e.SortExpression;
            }
            //清除所有列标识
            foreach (DataControlField dc in this.gdv.Columns)
            {
                // Arrows are removed from every header first, so only the clicked column shows ▼
                // for Desc or ▲ otherwise.
                dc.HeaderText = dc.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (dc.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc") dc.HeaderText = dc.HeaderText + "▼";
                    else dc.HeaderText = dc.HeaderText + "▲";
                }
            }
            DataGridDataBind();
        }
       
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            this.DataGridDataBind();
        }

        protected void ddl_hd_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.DataGridDataBind();
        }
          
        protected void gdv_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gdv.EditIndex = -1;
            DataGridDataBind();
        }

        protected void gdv_RowEditing(object sender, GridViewEditEventArgs e)
        {
            string id = this.gdv.DataKeys[e.NewEditIndex].Value.ToString();
            string hd_cancel="" ;
            // hd_cancel "1" marks a row already cancelled and blocks editing without rebinding;
            // when no row is found, editing goes ahead.
            DataTable rq = con.getdatatable("select hd_cancel from t_holiday_apply where id="+id, "aa");
            if (rq.Rows.Count > 0)
            {
                hd_cancel = rq.Rows[0]["hd_cancel"].ToString();
                if (hd_cancel == "1")
                {
                    gdv.EditIndex = -1;
                    ShowMessage("已销假...!"); return;
                }
            }
            gdv.EditIndex = e.NewEditIndex;
            DataGridDataBind();
        }

        protected void gdv_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // per_id, holiday name and applied days come from labels in the row, while cells 9 and
            // 10 hold the edit TextBoxes for cancel date and real days.
            string per_id = ((Label)gdv.Rows[e.RowIndex].Cells[0].FindControl("lb_per_id")).Text.Replace("'", "");
            string hdname = ((Label)gdv.Rows[e.RowIndex].Cells[0].FindControl("lb_hdname")).Text.Replace("'", "");
            string id = this.gdv.DataKeys[e.RowIndex].Value.ToString();
            string cancel_date = ((TextBox)gdv.Rows[e.RowIndex].Cells[9].Controls[0]).Text.ToString().Trim().Replace("'", "''");
            string real_days = ((TextBox)gdv.Rows[e.RowIndex].Cells[10].Controls[0]).Text.ToString().Trim();
            double real_days_num;
            // real_days must parse as a number because its trimmed text goes straight into the
            // update statement.
            if (!double.TryParse(real_days, out real_days_num))
            { ShowMessage("输入错误...!"); return; }

            string ydays = ((Label)gdv.Rows[e.RowIndex].Cells[0].FindControl("lb_apply_days")).Text.Replace("'", "");
            // Unused days = applied minus real; e.g. 5 applied and 3 real give 2. A negative value
            // means more days than applied and is rejected.
            double ch_days = System.Convert.ToDouble(ydays) - System.Convert.ToDouble(real_days);
          
            try
            {
                if (ch_days < 0)
                {
                    ShowMessage("输入错误，不能超过原申请天数!"); return;
                }
            }
            catch
            { ShowMessage("数据输入错误...!"); return; }

            // Setting hd_cancel=1 is what makes gdv_RowEditing refuse this row afterwards.
            sql = "update t_holiday_apply set cancel_date=convert(datetime,'"+cancel_date+"'),real_days="+real_days+",hd_cancel=1  where id="+id;
            try
            {
                con.executesql(sql);
            }
            catch
            { ShowMessage("输入错误...!"); return; }
            //销假自动修改假期统计
            string nian = gdv.Rows[e.RowIndex].Cells[6].Text;
            // The first four characters of cell 6 are matched against nian; the text needs at
            // least four characters for Substring.
            nian = nian.Substring(0, 4);
            // The holiday type is found by name, and use_days drops by the unused days; e.g.
            // ch_days 2 gives use_days = use_days - 2.
            sql = " update t_person_holiday set use_days=use_days-" + System.Convert.ToString(ch_days) + " where per_id='" + per_id + "' and hd_id=(select id from t_system_baseinfo where info_name='" + hdname + "') and nian='" + nian + "'";            
            try{
                con.executesql(sql);
            }
            catch (Exception)
            {
                ShowMessage("销假错误...!"); return;
            }
            // Leaving edit mode before rebinding shows the saved row read-only.
            gdv.EditIndex = -1;
            DataGridDataBind();
        }




    }
}
