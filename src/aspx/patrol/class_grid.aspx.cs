/*
 * Shows the t_class rows in a sortable, paged grid with a one-column text filter, and turns the
 * Pager1 command buttons into add, modify and delete actions. On first load, Page_Load takes the
 * filter from the request and sets the default sort in ViewState. The navigation handler uses
 * Pager1.msg to tell commands from page moves. Deletion goes through DelRecord, and each path that
 * changes data or page ends in DataGridDataBind, which queries, sorts, feeds the pager and binds
 * gdv. Row binding writes running row numbers and client click handlers that fill hd, which modify
 * reads.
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

namespace selraria.aspx.patrol
{
    public partial class class_grid : pagebase
    {
        private csqlcon con = new csqlcon();
        public string msg = "";
        public string url = "";
        public string condition = "";
        public string sql = "";
        public string sid = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Attached on every request, postbacks included, because event handlers are not kept
            // between requests; without it pager clicks would never reach this page.
            Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
            if (!Page.IsPostBack)
            {
                tj = Request.Params["tj"];
                txtvalue = Request.Params["value"];
                // The text box and column list are filled only when a value came in the request;
                // otherwise the grid binds unfiltered.
                if (txtvalue != "" && txtvalue != null)
                {
                    tb_value.Text = txtvalue;
                    ddl_tj.SelectedValue = tj;
                }

                // DataGridDataBind builds the DataView sort from these two keys, and gdv_Sorting
                // changes them.
                ViewState["SortOrder"] = "id";
                ViewState["OrderDire"] = "asc";
                DataGridDataBind();
            }
        }
        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            if (Pager1.msg == "add")
            {
                string id = "";
                url = "../showModal.aspx?url=patrol/class_edit.aspx?id=" + id + "";
            }
            else if (Pager1.msg == "del")
            {
                string str = tbhSelectID.Value;
                if (str == "")
                    ShowMessage("请选择一条记录!");
                else
                    DelRecord(str);
                // Rebinding after the delete attempt shows the current rows; the selection is then
                // cleared so it is not reused on the next click.
                DataGridDataBind();
                tbhSelectID.Value = "";
            }
            else if (Pager1.msg == "modify")
            {
                // Filled on the client by the row click handler set in gdv_RowDataBound, which
                // names hd as its target.
                string id = hd.Value;
                if (id == "")
                {
                    ShowMessage("请选择一条记录!");
                    return;
                }
                else
                {
                    url = "../showModal.aspx?url=patrol/class_edit.aspx?id=" + id + "";
                    hd.Value = "";
                }
            }
            else
            {
                //根据Pager分页控件获得一页的行数，以及当前的页码
                rownum = Pager1.listRowNum.SelectedValue;
                // Reached for page moves and row-count changes, whose clicks leave Pager1.msg
                // empty.
                currentPage = Int32.Parse(Pager1.ddl_page.SelectedValue);
                // Get the page size from the pager
                Pager1.PageSize = Int32.Parse(rownum);
                // Set the CurrentPageIndex from Pager
                Pager1.CurrentPageIndex = currentPage;//page

                //重新绑定gridview,切换完页码时候，需要根据页码重新绑定gridview
                DataGridDataBind();
            }
        }
        /// <summary>
        /// Keeps only the parts that parse as whole numbers after trimming spaces and single
        /// quotes, so "'3', 7,x" becomes "3,7". With no valid part the failure message is shown and
        /// the database is not touched; any exception from the delete also ends in the failure
        /// message.
        /// </summary>
        private void DelRecord(string str)
        {
            string ids = "";
            foreach (string part in str.Split(','))
            {
                long id;
                if (long.TryParse(part.Trim().Trim('\''), out id))
                    ids += (ids == "" ? "" : ",") + id;
            }
            if (ids == "")
            {
                ShowMessage("删除失败!");
                return;
            }
            string sql = " delete from t_class where id in (" + ids + ") ";

            try
            {
                con.executesql(sql);
                ShowMessage("删除成功!");
            }
            catch
            {
                ShowMessage("删除失败!");
            }
        }
        /// <summary>
        /// The filter applies only when text exists and the stored column value is an item of
        /// ddl_tj; quotes in the text are doubled, so "ab'c" on class_name gives " and class_name
        /// like '%ab''c%'". The CASE columns turn on_type and off_type values -1, 0 and 1 into day
        /// labels; other values give NULL.
        /// </summary>
        private void DataGridDataBind()
        {
            string tj;
            if (txtvalue == "" || txtvalue == null || ddl_tj.Items.FindByValue(this.tj) == null)
                tj = " ";
            else
                tj = " and " + this.tj + " like '%" + txtvalue.Replace("'", "''") + "%'";  
            string sql = @"select id,class_name,on_time,off_time,case on_type when -1 then '昨天' when 0 then '今天' when 1 then '明天' end as on_type,case off_type when -1 then '昨天' when 0 then '今天' when 1 then '明天' end as off_type from t_class where (1=1) " + tj;
            
            DataView dv = new DataView();
            try
            {
                // On a query error the message is shown and the grid keeps its old data; the
                // finally block still closes the connection.
                dv = con.getdataview(sql, "a");
            }
            catch
            {
                ShowMessage("没有相关数据!");
                return;
            }
            finally
            {
                con.sqlcon.Close();
            }
            string sortExpression = (string)ViewState["SortOrder"] + " " + (string)ViewState["OrderDire"];
            dv.Sort = sortExpression;
            // RecordCount goes first because the CurrentPageIndex setter clamps against PageCount,
            // computed from RecordCount and page size: 23 records at 10 per page turn a stored
            // page 5 into 3.
            Pager1.RecordCount = dv.Count;
            Pager1.PageSize = Int32.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            Pager1.SetPageGridView(gdv);
            gdv.DataSource = dv;
            gdv.DataKeyNames = new string[] { "id" };
            gdv.DataBind();

            // The sorted view is cached under the user id for 20 minutes from now; TimeSpan.Zero
            // means no sliding expiration.
            Context.Cache.Insert(per.Userid, dv, null, DateTime.Now.AddMinutes(20), TimeSpan.Zero);
        }

        /// <summary>
        /// Takes the current column and text as the filter and rebinds; the stored page number is
        /// kept.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            tj = ddl_tj.SelectedValue;
            txtvalue = tb_value.Text;
            DataGridDataBind();
        }

        /// <summary>
        /// Clicking the current sort column flips its direction; another column keeps the current
        /// direction. From id asc, clicking id gives Desc, then clicking class_name gives
        /// class_name Desc. Arrows are stripped from every header and added back only to the sorted
        /// one.
        /// </summary>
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
                // RowIndex counts from 0 within the page while the pager counts pages from 1: page
                // 3 with 10 rows per page, row index 4 shows 25.
                int i = e.Row.RowIndex + 1 + (Pager1.CurrentPageIndex - 1) * Pager1.PageSize;
                e.Row.Cells[1].Text = i.ToString();
                string pk = gdv.DataKeys[e.Row.RowIndex].Value.ToString();
                // The row key goes into the click handler, which puts it in hd for modify; the
                // double-click passes the edit page and the key.
                e.Row.Attributes.Add("onclick", "chkSelected();OnRowClick('gdv','hd','" + pk + "')");
                string url = "patrol/class_edit.aspx";
                e.Row.Attributes.Add("ondblclick", "Ondbclk('" + url + "','" + pk + "')");
            }
        }
    }
}
