/*
 * Shows each person's yearly leave entitlement, use and balance, and can recompute them through
 * the pro_holiday_tj stored procedure. Page_Load fills the year list and copies the user's
 * identity and manager scope into inherited fields, but the grid is first bound by a search, sort
 * or paging event. DataGridDataBind builds the access and filter clauses, sorts and binds the
 * result, and caches the DataView under the user id. btn_tj_Click calls jqtj once per department,
 * once for one person, or once for everyone, and tj_ok collects any failure for the closing
 * message.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using Microsoft.Web.UI.WebControls;

namespace selraria.aspx.tj
{
    public class holiday_mx : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.DropDownList ddl_year;
        protected System.Web.UI.WebControls.Label lb_dept;
        protected System.Web.UI.WebControls.TextBox tb_dept;
        protected System.Web.UI.WebControls.Button btn_dept;
        protected System.Web.UI.WebControls.DropDownList ddl_tj;
        protected System.Web.UI.WebControls.TextBox tb_value;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btn_out;
        protected System.Web.UI.WebControls.Button btn_exp_all;
        protected System.Web.UI.WebControls.Button btn_tj;
        protected System.Web.UI.WebControls.GridView gdv;
        protected selraria.modules.Pager Pager1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_dept_id;

        csqlcon con = new csqlcon();
        string swhere = "";
        string swhere0 = "";
        string sql = "";
        public string msg = "";
        public string url = "";
        /// <summary>
        /// Starts true and only jqtj sets it, to false, so one failed call marks the whole run as
        /// failed.
        /// </summary>
        public bool tj_ok = true;

        protected void Page_Load(object sender, EventArgs e)
        {
            Pager1.NavigationClick += new System.EventHandler(Pager1_NavigationClick);
            // Add, delete and modify are hidden on every request; this page only reads rows.
            Pager1.btn_add.Visible = false;
            Pager1.btn_del.Visible = false;
            Pager1.btn_modify.Visible = false;
            if (!IsPostBack)
            {
                bind_year();
             
                rolelist = get_role_list();
                curperid = per.Userid;
                curdeptid = per.Deptid;
                manager_dept_id = per.Managerdeptid;
                manager_per_id = per.Managerperid;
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
                // The default sort uses the column alias 工号 from the query, since DataView.Sort
                // works on result column names.
                ViewState["SortOrder"] = "工号";
                ViewState["OrderDire"] = "asc";
            }
        }

        /// <summary>
        /// Offers a blank entry plus four years, from two before the current year to one after;
        /// with current year Y the list is "", Y-2, Y-1, Y, Y+1, with Y selected. A blank year
        /// drops the year filter.
        /// </summary>
        private void bind_year()
        {
            ddl_year.Items.Clear();
            int xyear = System.DateTime.Now.Year;
            ddl_year.Items.Add("");
            ddl_year.Items.Add(Convert.ToString(xyear - 2));
            ddl_year.Items.Add(Convert.ToString(xyear - 1));
            ddl_year.Items.Add(Convert.ToString(xyear));
            ddl_year.Items.Add(Convert.ToString(xyear + 1));
            ddl_year.SelectedValue = Convert.ToString(xyear);
        }

        /// <summary>
        /// Accepts only a single 64-bit integer, so a comma list or empty text fails.
        /// </summary>
        private static bool IsDeptId(string s)
        {
            long n;
            return long.TryParse(s, out n);
        }

        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            // Page size and number go into inherited fields that DataGridDataBind applies again.
            rownum = Pager1.listRowNum.SelectedValue.ToString();
            currentPage = Int32.Parse(Pager1.ddl_page.SelectedValue);
            Pager1.PageSize = Int32.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            DataGridDataBind();

        }


        private void DataGridDataBind()
        {
      
            tj = ddl_tj.SelectedValue;
            txtvalue = tb_value.Text;
            // The column is used only when it is an item of ddl_tj, and quotes in the text are
            // doubled before it goes into the like pattern.
            if (txtvalue == "" || txtvalue == null || ddl_tj.Items.FindByValue(tj) == null)
                swhere = "";
            else
                swhere = " and " + tj + " like '%" + txtvalue.Replace("'", "''") + "%'";

            string syear;
            syear = ddl_year.SelectedValue;
            if (syear != "")
            {
                swhere = swhere + " and h.nian ='" + syear.Replace("'", "''") + "'";
            }
            string deptid;
	
            // For system users the department filter uses the person's department p.dept_id,
            // expanded with whatever getalldeptid leaves in sid: id 5 with sid "7" gives p.dept_id
            // in (7,5).
            if (rolelist.IndexOf("system") > 0)
            {
                deptid = hd_dept_id.Value;
                if (deptid != "" && IsDeptId(deptid))
                {
                    sid = "";
                    getalldeptid(deptid);
                    if (sid == "") sid = deptid;
                    else sid = sid + "," + deptid;
                    swhere = swhere + " and (p.dept_id in (" + sid + ")) ";
                } 
            }
            else
            {
                
                // swhere0 starts empty on each request, so the first call sets the own-rows clause
                // and any later call in the same request ORs it on again.
                if (swhere0 == "")
                    swhere0 = " (h.per_id='" + curperid + "') ";
                else
                    swhere0 = swhere0 + " or (h.per_id='" + curperid + "') ";

                sid = "";
                // For managed departments, a list with a comma after its first character is used
                // as it is, and a single id is expanded through getalldeptid.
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
                    swhere0 = swhere0 + " or (p.dept_id in (" + sid + ")) ";
                }
                if (manager_per_id.Length > 0)
                {
                    // Managed persons match when h.per_id occurs within the manager_per_id text.
                    swhere0 = swhere0 + " or (charindex(h.per_id,'" + manager_per_id + "')>0) ";
                }
            }
            // System users leave swhere0 empty, so 1=1 makes the access group always true.
            if (swhere0 == "")
            {
                swhere0 += " 1=1 ";
            }
            // Columns carry Chinese aliases that gdv_RowDataBound and the sort keys read by name;
            // remaining days and times are computed in SQL, e.g. 10 days granted and 3 used give
            // 7.
            sql = "select h.id,h.per_id 工号,p.per_name 姓名,d.dept_name 部门," +
                "(select info_name from t_system_baseinfo where id=h.hd_id) 假期类型,h.nian 年度,h.hd_days 总天数,h.hd_times 总次数,h.use_days 已用天数,h.use_times 已用次数," +
                "(h.hd_days-h.use_days) 剩余天数,(h.hd_times-h.use_times)  剩余次数,h.memo 备注,h.hd_id " +
                " from t_person_holiday h,t_system_person p,t_system_department d " +
                " where h.per_id=p.per_id and d.id=p.dept_id and " +
                " ("+swhere0+") " + swhere;

            DataView dv = new DataView();
            // A failing query is reported as no data, and nothing is bound or cached.
            try
            {
                dv = con.getdataview(sql, "a");
            }
            catch
            {
                ShowMessage("没有相关数据!");
                return;
            }
            string order = ViewState["SortOrder"] + " " + ViewState["OrderDire"];
            dv.Sort = order;
            Pager1.RecordCount = dv.Count;
            Pager1.PageSize = Int32.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            Pager1.SetPageGridView(gdv);
            gdv.DataSource = dv;
            gdv.DataKeyNames = new string[] { "id" };
            gdv.DataBind();
            // The bound view is cached under the user id for 20 minutes with no sliding expiry,
            // replacing any earlier entry for that user.
            Context.Cache.Insert(per.Userid, dv, null, System.DateTime.Now.AddMinutes(20), TimeSpan.Zero);
        }


        protected void btnSearch_Click(object sender, EventArgs e)
        {
            DataGridDataBind();
        }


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

      
        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Numbering continues across pages: zero-based row 4 on page 3 with 10 rows per
                // page is shown as 25.
                int rowIndex = e.Row.RowIndex + 1 + (Pager1.CurrentPageIndex - 1) * Pager1.PageSize;
                e.Row.Cells[0].Text = rowIndex.ToString();

                DataRowView drv = (DataRowView)e.Row.DataItem;
                string per_id = drv["工号"].ToString();
                string hdid = drv["hd_id"].ToString();
                string yn = drv["年度"].ToString();
                string id = gdv.DataKeys[e.Row.RowIndex].Value.ToString();
                e.Row.Attributes.Add("onclick", "OnRowClick('gdv','hd','" + id + "')");
                // A double click passes the employee number, leave type id and year to the record
                // page instead of the row id.
                e.Row.Attributes.Add("ondblclick", "Ondbclk('" + "tj/holiday_mx_record.aspx" + "','"+per_id+"','"+hdid+"','"+yn+"')");
            }
        }
        protected void btn_exp_all_Click(object sender, EventArgs e)
        {
            // Redirects with the report title in the query string; endResponse true ends this
            // request.
            Response.Redirect("../ExpExcel.aspx?Tit=员工假期明细", true);
        }
        protected void ddl_hd_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs pro_holiday_tj for one department, one person or everyone, as btn_tj_Click chooses
        /// with the first argument and flag 1, 0 or 2. Errors set tj_ok to false, and the
        /// connection is closed in every case.
        /// </summary>
        private void jqtj(string perordept, string syear,int flag)
        {
            SqlConnection sqlcon = con.sqlcon;
            SqlCommand cmd_tj = new SqlCommand("pro_holiday_tj", sqlcon);
            cmd_tj.CommandType = CommandType.StoredProcedure;
            cmd_tj.Parameters.AddWithValue("p_perordept", perordept);
            cmd_tj.Parameters.AddWithValue("syear",  syear);
            cmd_tj.Parameters.AddWithValue("flag", flag);
            
            try
            {
                sqlcon.Open();
                cmd_tj.ExecuteNonQuery();
            }
            catch (Exception)
            {
                tj_ok = false;
                return;
            }
            finally
            {
                sqlcon.Close();
            }
        }

        protected void btn_tj_Click(object sender, EventArgs e)
        {
            string syear = ddl_year.SelectedValue;
            string deptid = hd_dept_id.Value;
            // A non-numeric department value is dropped; the person id is always read from
            // tb_value, whatever column ddl_tj shows.
            if (!IsDeptId(deptid)) deptid = "";
            string perid = tb_value.Text;
            //统计部门与子部门
            if (deptid != "")
            {
                // A chosen department expands to itself plus what getalldeptid leaves in sid, e.g.
                // 5 with sid "7,9" becomes "7,9,5".
                sid = "";
                getalldeptid(deptid);
                if (sid == "") sid = deptid;
                else sid = sid + "," + deptid;
                deptid = sid;
            }
            // The split is used only when deptid isn't empty, where it yields one id per
            // department.
            string[] str_deptid_new = deptid.Split(',');
            //年度必须选择
            if (syear != "")
            {
                // A department takes precedence over a person, and a person over the run for
                // everyone; with neither, an empty first argument and flag 2 are passed.
                if (deptid != "")
                {
                    foreach (string ssdept_id in str_deptid_new)
                    {     
                           // Each department runs separately; a failure doesn't stop the loop, it
                           // only makes tj_ok false.
                           jqtj(ssdept_id, syear,1);
                    }                    
                    if (tj_ok)
                    {
                        ShowMessage("统计完成!");
                    }
                    else
                    {
                        ShowMessage("统计失败!");
                    }
                }
                else if(perid!="")
                {
                    jqtj(perid, syear,0);
                    if (tj_ok)
                    {
                        ShowMessage("统计完成!");
                    }
                    else
                    {
                        ShowMessage("统计失败!");
                    }
                }
                else if (deptid == "" && perid == "")
                {
                    jqtj("", syear,2);
                    if (tj_ok)
                    {
                        ShowMessage("统计完成!");
                    }
                    else
                    {
                        ShowMessage("统计失败!");
                    }

                }
                else
                {
                }
                
            }
            else
            {
                // No calculation runs without a year.
                ShowMessage("请选择统计年度!");
            }
        }

    }
}
