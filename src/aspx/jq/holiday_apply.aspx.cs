/*
 * Lists leave applications in a paged, sortable grid where users can filter, open and delete them.
 * On the first request Page_Load fills the type and state lists and restores filters from request
 * parameters. It also copies the user's identity and manager scope from per into inherited fields,
 * then binds the grid. DataGridDataBind rebuilds the query from the controls each time: swhere0
 * limits rows to what the user may see, swhere adds the filters, and the sort order lives in
 * ViewState. Pager1 clicks reach Pager1_NavigationClick, which sets url to a ShowModal address for
 * the edit page, deletes the row whose id is in hd, or changes page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using Microsoft.Web.UI.WebControls;
using System.Drawing;

namespace selraria.aspx.jq
{
    public class holiday_apply : pagebase
    {
        protected selraria.modules.Pager Pager1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputText txtsdate;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.HtmlControls.HtmlInputText txtedate;
        protected System.Web.UI.WebControls.Label lb_dept;
        protected System.Web.UI.WebControls.TextBox tb_dept;
        protected System.Web.UI.WebControls.Button btn_dept;
        protected System.Web.UI.WebControls.DropDownList ddl_hd;
        protected System.Web.UI.WebControls.DropDownList ddl_approve_state;
        protected System.Web.UI.WebControls.DropDownList ddl_tj;
        protected System.Web.UI.WebControls.TextBox tb_value;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btn_out;
        protected System.Web.UI.WebControls.GridView gdv;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_dept_id;

        csqlcon con = new csqlcon();
        /// <summary>
        /// Filter conditions, each starting with " and ", appended after the access clause.
        /// </summary>
        string swhere = "";
        /// <summary>
        /// Access conditions joined by " or ", which DataGridDataBind wraps in parentheses; system
        /// users leave it empty and it becomes 1=1.
        /// </summary>
        string swhere0 = "";
        string sql = "";
        public string msg = "";
        /// <summary>
        /// Set by Pager1_NavigationClick to a ShowModal.aspx address that carries the edit page
        /// path and record id.
        /// </summary>
        public string url = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Attached on every request, postbacks included, because event handlers added in code
            // aren't kept between requests.
            Pager1.NavigationClick += new System.EventHandler(Pager1_NavigationClick);
            if (!IsPostBack)
            {
                // The lists are filled before the request values below are applied, so each
                // SelectedValue has an item to match.
                bind_hd();//绑定类型
                bind_approve_state();//绑定状态
                // Filters can arrive as request parameters, so a link can open the list already
                // filtered; an empty or missing value leaves its control unchanged.
                date1 = this.Request.Params["date1"];
                date2 = this.Request.Params["date2"];
                hdtype = this.Request.Params["hdtype"];
                state = this.Request.Params["state"];
                tj = this.Request.Params["tj"];
                txtvalue = this.Request.Params["txtvalue"];

         
                if (date1 != "" && date1 != null) txtsdate.Value = date1;
                if (date2 != "" && date2 != null) txtedate.Value = date2;
                if (hdtype != "" && hdtype != null) ddl_hd.SelectedValue = hdtype;
                if (state != "" && state != null) ddl_approve_state.SelectedValue = state;
                if (tj != "" && tj != null) ddl_tj.SelectedValue = tj;
                if (txtvalue != "" && txtvalue != null) tb_value.Text = txtvalue;
                // These inherited fields feed the access clause in DataGridDataBind and the owner
                // check in DelRecord.
                rolelist = get_role_list();
                curperid = per.Userid;
                curdeptid = per.Deptid;
                manager_dept_id = per.Managerdeptid;
                manager_per_id = per.Managerperid;
                // The department picker is shown only when "system" is found in the role list at
                // an index above zero; other users are limited by the access clause instead.
                if (rolelist.IndexOf("system") > 0)
                {
                    lb_dept.Visible = true;
                    tb_dept.Visible = true;
                    btn_dept.Visible = true;
                    ddl_tj.Visible = true;
                    tb_value.Visible = true;
                }
                else
                {
                    lb_dept.Visible = false;
                    tb_dept.Visible = false;
                    btn_dept.Visible = false;
                }
                Pager1.btn_add.Text = "申 请";
                Pager1.btn_modify.Text = "查 阅";
                // gdv_Sorting reads both keys, so they must exist before any sort event; rows
                // start with the highest id first.
                ViewState["SortOrder"] = "id";
                ViewState["OrderDire"] = "desc";
                DataGridDataBind();
            }
        }

        /// <summary>
        /// Fills the leave type list using each base info row's id as the value; the blank first
        /// item means no type filter.
        /// </summary>
        private void bind_hd()
        {
            sql = "select * from t_system_baseinfo where info_type='假期类型' order by sort_id";
            DataTable ds = con.getdatatable(sql, "a");
            ddl_hd.DataSource = ds;
            ddl_hd.DataTextField = "info_name";
            ddl_hd.DataValueField = "id";
            ddl_hd.DataBind();
            ddl_hd.Items.Insert(0, new System.Web.UI.WebControls.ListItem("=请假类型=", ""));
        }
        /// <summary>
        /// State values are info_code, compared with h.approve_state, whose codes 1 to 4 the grid
        /// query turns into names.
        /// </summary>
        private void bind_approve_state()
        {
            sql = "select * from t_system_baseinfo where info_type='审批状态' order by sort_id";
            DataTable ds = con.getdatatable(sql, "a");
            ddl_approve_state.DataSource = ds;
            ddl_approve_state.DataTextField = "info_name";
            ddl_approve_state.DataValueField = "info_code";
            ddl_approve_state.DataBind();
            ddl_approve_state.Items.Insert(0, new System.Web.UI.WebControls.ListItem("=审批状态=", ""));
        }

        /// <summary>
        /// True only for text that parses as a 64-bit integer: "12" passes, but "12,13" and ""
        /// don't, so only a single number reaches the IN list.
        /// </summary>
        private static bool IsDeptId(string s)
        {
            long n;
            return long.TryParse(s, out n);
        }
      
        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            // "add" opens the edit page with an empty id; the nested ?id= stays inside ShowModal's
            // url parameter because it contains no &.
            if (Pager1.msg == "add")  //增加记录
            {
                string id = "";
                url = "../ShowModal.aspx?url=jq/holiday_apply_edit.aspx?id=" + id ;
            }
            else if (Pager1.msg == "del")
            {
                string id;
                // hd is the hidden field named in the row click script that gdv_RowDataBound
                // attaches.
                id = hd.Value;
                if (id == "")
                    ShowMessage("请选择一条记录!");
                else
                    DelRecord(id);
                // The grid is rebound whether or not a row was deleted, and hd is cleared so the
                // next action doesn't reuse the old selection.
                DataGridDataBind();
                hd.Value = "";
            }
            else if (Pager1.msg == "modify")
            {
                string id;
                id = hd.Value;
                if (id == "")
                    ShowMessage("请选择一条记录!");
                else
                    url = "../ShowModal.aspx?url=jq/holiday_apply_edit.aspx?id=" + id;
                hd.Value = "";
            }
            else
            {
                // Any other pager action is paging: page size and page number go into inherited
                // fields that DataGridDataBind applies again.
                rownum = Pager1.listRowNum.SelectedValue.ToString();
                currentPage = Int32.Parse(Pager1.ddl_page.SelectedValue);
                Pager1.PageSize = Int32.Parse(rownum);
                Pager1.CurrentPageIndex = currentPage;
                DataGridDataBind();
            }
        }

        /// <summary>
        /// Deletes an application together with its approval rows. Users without the system role
        /// may delete only rows they created that aren't in state 3. A missing row leaves creater
        /// empty, so it fails the owner check unless curperid is also empty.
        /// </summary>
        private void DelRecord(string id)
        {
            //删除
            string approve_state = "";
            string creater = "";
            if (rolelist.IndexOf("system") < 0)
            {
                SqlCommand cmd_chk = new SqlCommand("select approve_state,creater from t_holiday_apply where id=@id", con.sqlcon);
                cmd_chk.Parameters.AddWithValue("@id", id);
                con.sqlcon.Open();
                SqlDataReader dr = cmd_chk.ExecuteReader();
                if (dr.Read())
                {
                    approve_state = dr["approve_state"].ToString();
                    creater = dr["creater"].ToString();
                }
                dr.Close();
                con.sqlcon.Close();
                // The grid query's CASE names state 3 approval complete.
                if (approve_state == "3")
                {
                    ShowMessage("审批完毕，不能删除!");
                    return;
                }
                if (creater != curperid)
                {
                    ShowMessage("无删除权限!");
                    return;
                }
            }
            // One batch removes the application and every approval row that points to it through
            // apply_id, both using the same @id.
            sql = "begin delete from t_holiday_apply where id=@id" +
                " delete from t_holiday_approve where apply_id=@id end ";
            try
            {
                SqlCommand cmd_del = new SqlCommand(sql, con.sqlcon);
                cmd_del.Parameters.AddWithValue("@id", id);
                con.sqlcon.Open();
                cmd_del.ExecuteNonQuery();
                ShowMessage("删除成功!");

            }
            catch
            {
                ShowMessage("删除失败!");
            }
            finally
            {
                con.sqlcon.Close();
            }
        }


        /// <summary>
        /// Rebuilds the grid query from the current controls and binds it. The result is sorted in
        /// a DataView by the ViewState keys, and Pager1 gets the row count, page size and page
        /// before the grid is bound.
        /// </summary>
        private void DataGridDataBind()
        {
  
            tj = ddl_tj.SelectedValue;
            txtvalue = tb_value.Text;
            date1 = txtsdate.Value;
            date2 = txtedate.Value;
            // The chosen column is used only when ddl_tj has an item with that value, and quotes
            // in the text are doubled: column col with text a'b gives " and col like '%a''b%'".
            if (txtvalue == "" || txtvalue == null || ddl_tj.Items.FindByValue(tj) == null)
                swhere = "";
            else
                swhere = " and " + tj + " like '%" + txtvalue.Replace("'", "''") + "%'";
            // Both dates are needed; the range runs from 00:00:00 on the start day to 23:59:59 on
            // the end day, so an s_date falling on the end day is included.
            if (date1 != "" && date2 != "")
            {
                date1 = date1 + " 00:00:00";
                date2 = date2 + " 23:59:59";
                swhere = swhere + " and h.s_date between convert(datetime,'" + date1.Replace("'", "''") + "') and " +
                    " convert(datetime,'" + date2.Replace("'", "''") + "') ";

            }               
            if (ddl_hd.SelectedValue != "")
            {
                    swhere = swhere + " and h.hd_id='" + ddl_hd.SelectedValue.Replace("'", "''") + "'";
            }
            if (ddl_approve_state.SelectedValue != "")
            {
                swhere = swhere + " and h.approve_state='" + ddl_approve_state.SelectedValue.Replace("'", "''")  + "'";
            }
            // For system users, a numeric department id from the picker expands to the department
            // plus whatever getalldeptid leaves in sid: id 5 with sid "7,9" gives h.dept_id in
            // (7,9,5).
            if (rolelist.IndexOf("system") > 0)
            {
                string deptid = hd_dept_id.Value;
                if (deptid != "" && IsDeptId(deptid))
                {
                    sid = "";
                    getalldeptid(deptid);
                    if (sid == "") sid = deptid;
                    else sid = sid + "," + deptid;
                    swhere = swhere + " and (h.dept_id in (" + sid + ")) ";
                } 
            }
            else
            {
                // Non-system users see rows that name them in all_approve_man (a substring test
                // via charindex), or as applicant, creator or next approver.
                swhere0 = " (charindex('" + curperid + "',h.all_approve_man)>0 or h.per_id='" + curperid + "' or h.creater='" + curperid + "' " +
                    "or h.next_approve_man='" + curperid + "') ";
                sid = "";
                // Managed departments widen the access clause. A list with a comma after its first
                // character is used as it is, and a single id is expanded through getalldeptid.
                if (manager_dept_id.Length > 0)
                {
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
                    swhere0 = swhere0 + " or (h.dept_id in (" + sid + ")) ";
                }
                if (manager_per_id.Length > 0)
                {
                    // Managed persons match when h.per_id occurs anywhere within the
                    // manager_per_id text.
                    swhere0 = swhere0 + " or (charindex(h.per_id,'" + manager_per_id + "')>0) ";
                }
            }
            // System users never set swhere0, so 1=1 keeps the parenthesised access group valid
            // and always true.
            if (swhere0 == "")
            {
                swhere0 = " 1=1 ";
            }
             // Inner joins with person and department drop applications whose per_id or dept_id
             // has no match; the CASE names code 4 rejected, 1 applied, 2 awaiting approval and 3
             // approval complete.
             sql = @"select h.*,p.per_name,(select info_name from t_system_baseinfo where id=hd_id) hdname,d.dept_name,
                    case approve_state when 4 then '驳回' when 1 then '申请' when 2 then '待审批' when 3 then '审批完毕' end as approve_state_name,
                    approve_state,cur_approve_man " +
                    " from t_holiday_apply h,t_system_person p,t_system_department d where h.per_id=p.per_id and h.dept_id=d.id and ("+swhere0+") " + swhere;

             DataView dv = new DataView();
            // A failing query is reported as no data, and the grid keeps whatever it showed
            // before.
            try
            {
                dv = con.getdataview(sql, "a");
            }
            catch
            {
                ShowMessage("没有相关数据!");
                return;
            }
            // ViewState holds column and direction, e.g. "id desc", which DataView.Sort accepts as
            // one string.
            string order = ViewState["SortOrder"] + " " + ViewState["OrderDire"];
            dv.Sort = order;
            Pager1.RecordCount = dv.Count;
            Pager1.PageSize = Int32.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            Pager1.SetPageGridView(gdv);
            gdv.DataSource = dv;
            gdv.DataKeyNames = new string[] { "id" };
            gdv.DataBind();
        }

        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Numbering continues across pages: zero-based row 4 on page 3 with 10 rows per
                // page shows 4 + 1 + 20 = 25.
                int rowIndex = e.Row.RowIndex + 1 + (Pager1.CurrentPageIndex - 1) * Pager1.PageSize;
                e.Row.Cells[0].Text = rowIndex.ToString();
                string id = gdv.DataKeys[e.Row.RowIndex].Value.ToString();
                // A click passes the id to the script together with hd for the pager buttons; a
                // double click opens the edit page for that id.
                e.Row.Attributes.Add("onclick", "OnRowClick('gdv','hd','" + id + "')");
                e.Row.Attributes.Add("ondblclick", "Ondbclk('" + "jq/holiday_apply_edit.aspx" + "','" + id + "')");
                DataRowView drv = (DataRowView)e.Row.DataItem;
                string state = drv["approve_state"].ToString();
                string nexter = drv["next_approve_man"].ToString();
                // Cells 10 and 11 are fixed positions in gdv's columns, so reordering the columns
                // changes which cells these lines overwrite; a state 2 row shows its next approver
                // followed by "awaiting approval".
                if (state == "2")
                {                   
                    e.Row.Cells[11].Text = nexter+" 待审批";
                }
                // Red marks rows awaiting the current user's approval, and dark gray marks
                // approved rows; other states keep the default color.
                if (state == "2" && nexter == curperid)
                {
                    e.Row.ForeColor = System.Drawing.Color.Red;
                }
                if (state == "3")
                {
                    e.Row.ForeColor = System.Drawing.Color.DarkGray;
                }
                e.Row.Cells[10].Text = SubStr(drv["reason"].ToString(), 15);
            }
        }

     

        /// <summary>
        /// Clicking the sorted column again flips the direction between "Desc" and "ASC", while a
        /// new column keeps the current direction. Every header first loses any arrow, then the
        /// sorted one gets ▼ for "Desc" or ▲ otherwise, and the grid is rebound.
        /// </summary>
        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            string sortexpression = e.SortExpression;
            if (ViewState["SortOrder"].ToString() == sortexpression)
            {
                if ((string)ViewState["OrderDire"] == "Desc") ViewState["OrderDire"] = "ASC";
                else ViewState["OrderDire"] = "Desc";
            }
            else
            {
                ViewState["SortOrder"] = e.SortExpression;
            }
            //设置排序图标   
            foreach (DataControlField field in gdv.Columns)
            {
                field.HeaderText = field.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (field.SortExpression == e.SortExpression)
                {
                    if (ViewState["OrderDire"].ToString() == "Desc") field.HeaderText = field.HeaderText + "▼";
                    else field.HeaderText = field.HeaderText + "▲";
                }
            }
            DataGridDataBind();
        }

        /// <summary>
        /// Returns the text unchanged when it fits, otherwise its first nLeng characters plus
        /// "...": a 20-character reason with nLeng 15 becomes 18 characters.
        /// </summary>
        public string SubStr(string sString, int nLeng)
        {
            if (sString.Length <= nLeng)
            {
                return sString;
            }
            string sNewStr = sString.Substring(0, nLeng);
            sNewStr = sNewStr + "...";
            return sNewStr;

        }
        /// <summary>
        /// Search and both list changes rebind with the current filters, keeping the page and size
        /// held in the inherited fields.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            DataGridDataBind();
        }
        protected void ddl_hd_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataGridDataBind();
        }
        protected void ddl_approve_state_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataGridDataBind();
        }

    }
}
