/*
 * Adds or edits one employee holiday quota in t_person_holiday. On first load it fills the
 * holiday-type list, then either presets the year and a full-year date range for a new record or
 * loads the record named by the id query parameter. The mode and record id live in ViewState, so
 * saving again after an insert updates that same row. Save checks the required fields, escapes
 * each value with sqlstr and runs an INSERT or UPDATE through csqlcon.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;

namespace selraria.aspx.jq
{
    public partial class person_holiday_edit : pagebase
    {
        csqlcon con = new csqlcon();

        public bool isnew
        {
            // Defaults to false when ViewState holds no entry, so the page is in edit mode unless
            // Page_Load marks it new.
            get { object isnew = ViewState["isnew"]; return (isnew == null) ? false : (bool)isnew; }
            set { ViewState["isnew"] = value; }
        }

        public string id
        {
            // Key of the row being edited; empty for a new record until the insert returns its
            // identity.
            get { object id = ViewState["id"]; return (id == null) ? "" : (string)id; }
            set { ViewState["id"] = value; }
        }
        public string url = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            { //首次打开此页
                // The list is bound before show runs, so that setting SelectedValue there finds
                // the stored holiday type.
                bind_hd_type();
                string id = Page.Request.QueryString["id"];
                if (id == "" || id == null)//新增
                {
                    isnew = true;
                    this.id = "";
                    // A new record defaults to the current year, running from January 1 to
                    // December 31.
                    tb_year.Value = DateTime.Now.ToString("yyyy");
                    tb_s_date.Value = DateTime.Now.ToString("yyyy-01-01");
                    tb_e_date.Value = DateTime.Now.ToString("yyyy-12-31");
                }
                else//修改
                {
                    isnew = false;
                    this.id = id;
                    show(id);
                }
                Session["title"] = "员工假期";
            }
        }

        /// <summary>
        /// 转义sql字符串中的单引号
        /// </summary>
        private static string sqlstr(string value)
        {
            // Doubling single quotes lets a value sit inside the quoted SQL literals built here,
            // e.g. it's becomes it''s; null becomes an empty string.
            return (value == null) ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 绑定假期类型
        /// </summary>
        private void bind_hd_type()
        {
            string sql = "select * from t_system_baseinfo where info_type='假期类型' order by sort_id";
            DataTable td = con.getdatatable(sql, "a");
            ddl_hd_type.DataSource = td;
            ddl_hd_type.DataTextField = "info_name";
            ddl_hd_type.DataValueField = "id";
            ddl_hd_type.DataBind();
            // The blank-valued first item is what btnSave_Click treats as no holiday type chosen.
            ddl_hd_type.Items.Insert(0, new ListItem("=假期类型=", ""));
        }

        /// <summary>
        /// 显示假期信息
        /// </summary>
        /// <param name="id"></param>
        private void show(string id)
        {
            // The subquery fetches the employee name for display, while the employee id goes to
            // the hidden field hd1, which save writes back.
            string sql = "select id,per_id,(select per_name from t_system_person where per_id=t_person_holiday.per_id) per_name,nian,hd_id,hd_days,hd_times,s_date,e_date,memo from t_person_holiday  where id='" + sqlstr(id) + "'";
            SqlDataReader red = con.getdatareader(sql);
            try
            {
                if (red.Read())
                {
                    tb_per_name.Text = red["per_name"].ToString();
                    hd1.Value = red["per_id"].ToString();
                    tb_year.Value = red["nian"].ToString();
                    ddl_hd_type.SelectedValue = red["hd_id"].ToString();
                    tb_limit_day.Text = red["hd_days"].ToString();
                    tb_limit_num.Text = red["hd_times"].ToString();
                    // A NULL date reads as DBNull, whose ToString is empty, so the box stays blank
                    // instead of the cast failing.
                    tb_s_date.Value = (red["s_date"].ToString() != null && red["s_date"].ToString() != "") ? ((DateTime)red["s_date"]).ToString("yyyy-MM-dd") : "";
                    tb_e_date.Value = (red["e_date"].ToString() != null && red["e_date"].ToString() != "") ? ((DateTime)red["e_date"]).ToString("yyyy-MM-dd") : "";
                    tb_memo.Text = red["memo"].ToString();
                }
            }
            finally
            {
                // Closes the reader and the csqlcon connection even when reading throws.
                red.Close();
                con.sqlcon.Close();
            }
        }

        string sql = "";
        protected void btnSave_Click(object sender, EventArgs e)
        {

            if (!Page.IsValid) return;
            string per_name = tb_per_name.Text;
            if (per_name == "")
            {
                ShowMessage("员工不能为空!");
                return;
            }
            // per_id comes from the hidden field, not the name box; only the name is checked for
            // blank.
            string per_id = hd1.Value;
            string nian = tb_year.Value;
            if (nian == "")
            {
                ShowMessage("年度不能为空!");
                return;
            }
            string hd_id = ddl_hd_type.SelectedValue;
            if (hd_id == "")
            {
                ShowMessage("假期不能为空!");
                return;
            }
            string hd_day = tb_limit_day.Text;
            // Blank day and time limits are stored as 0.
            if (hd_day == "") hd_day = "0";
            string hd_num = tb_limit_num.Text;
            if (hd_num == "") hd_num = "0";
            if (tb_s_date.Value == "")
            {
                ShowMessage("日期不能为空!");
                return;
            }
            string start_date = tb_s_date.Value;
            string end_date = tb_e_date.Value;

            if (end_date == "")
            {
                ShowMessage("日期不能为空!");
                return;
            }

            string memo = tb_memo.Text;

            if (isnew)
            {
                sql = @"insert into t_person_holiday(per_id,nian,hd_id,hd_days,hd_times,s_date,e_date,memo) 
                                    values('" + sqlstr(per_id) + "','" + sqlstr(nian) + "','" + sqlstr(hd_id) + "','" + sqlstr(hd_day) + "','" + sqlstr(hd_num) + "','" + sqlstr(start_date) + "','" + sqlstr(end_date) + "','" + sqlstr(memo) + "')";
                try
                {
                    // SCOPE_IDENTITY runs in the same batch as the insert and returns the new
                    // row's id; keeping it and clearing isnew makes the next save an UPDATE of
                    // this row.
                    this.id = con.getdatatable(sql + " select scope_identity() id", "a").Rows[0]["id"].ToString();
                    isnew = false;
                    ShowMessage("保存成功！");
                }
                catch
                {
                    ShowMessage("保存失败...!");
                }
            }
            else
            {
                // The WHERE clause uses the id kept in ViewState, so it targets the row loaded or
                // inserted earlier on this page.
                sql = @"update t_person_holiday set per_id='" + sqlstr(per_id) + "',nian='" + sqlstr(nian) + "',hd_id='" + sqlstr(hd_id) + "',hd_days='" + sqlstr(hd_day) + @"',hd_times='" + sqlstr(hd_num) + "',s_date='" + sqlstr(start_date) + "',"
                             + @"e_date='" + sqlstr(end_date) + "',memo='" + sqlstr(memo) + @"'  where id='" + sqlstr(this.id) + "'";
                try
                {
                    con.executesql(sql);
                    ShowMessage("修改成功!");
                }
                catch
                {
                    ShowMessage("修改失败...!");
                }
            }
        }

    }
}
