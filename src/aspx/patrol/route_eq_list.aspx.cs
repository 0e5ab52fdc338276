/*
 * Lists the devices assigned to one patrol route, ordered by sort_id, and lets the user search,
 * page, sort, delete, reorder and bulk-add them. The route comes from the query string on the
 * first request and is kept in ViewState, together with the sort column and direction. Every
 * action ends in DataGridDataBind, which rebuilds the SQL from routeid and the current filter,
 * sorts the resulting DataView and binds it to the grid through the pager. Row moves swap sort_id
 * between two adjacent grid rows. Imports append each selected device at the end of the route's
 * order.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using System.Web.Caching;

namespace selraria.aspx.patrol
{
    /// <summary>
    /// route_eq_list 的摘要说明。
    /// </summary>
    public class route_eq_list : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblShowMsg;
        protected System.Web.UI.WebControls.DropDownList ddl_tj;
        protected System.Web.UI.WebControls.TextBox tb_value;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btn_export;
        protected System.Web.UI.WebControls.Button btn_imp;
        protected System.Web.UI.WebControls.GridView gdv;               
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdSetValue;       

        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_routeid;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_routename;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden sel_eqid;
        protected System.Web.UI.HtmlControls.HtmlInputHidden sel_eqname;
        protected selraria.modules.Pager Pager1;

        /// <summary>
        /// Shared database helper for every query and command on the page; DataGridDataBind closes
        /// its underlying connection after each read.
        /// </summary>
        private csqlcon con = new csqlcon();
        public string msg = "";
        public string url = "";
        public string condition = "";
        public string sql = "";
        public string sid = "";

        /// <summary>
        /// Route key held in ViewState across postbacks. It defaults to "-1" when no valid route_id
        /// was supplied, and it is concatenated straight into SQL, so only all-digit values are
        /// ever stored.
        /// </summary>
        public string routeid
        {
            get
            {
                Object oo = ViewState["routeid"];
                if (oo == null) return "-1";
                return (string)oo;
            }
            set
            {
                ViewState["routeid"] = value;
            }
        }
        public string routename
        {
            get
            {
                Object oo = ViewState["routename"];
                if (oo == null) return string.Empty;
                return (string)oo;
            }
            set
            {
                ViewState["routename"] = value;
            }
        }
        /// <summary>
        /// Data key of the row above the one being moved up, set in gdv_RowCommand just before the
        /// swap statement is built; down_key plays the same role for moving down.
        /// </summary>
        public string up_key
        {
            get
            {
                Object oo = ViewState["up_key"];
                if (oo == null) return "";
                return (string)oo;
            }
            set
            {
                ViewState["up_key"] = value;
            }
        }
        public string down_key
        {
            get
            {
                Object oo = ViewState["down_key"];
                if (oo == null) return "";
                return (string)oo;
            }
            set
            {
                ViewState["down_key"] = value;
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
            Pager1.btn_modify.Visible = false;
            Pager1.btn_add.Visible = false;
            // 在此处放置用户代码以初始化页面
            if (!this.Page.IsPostBack)
            {               
                // route_id is accepted only if it is all digits (e.g. "42"); anything else leaves
                // routeid at its "-1" default and the hidden fields unset.
                if (Request.Params["route_id"] != null && Request.Params["route_id"].ToString() != ""
                    && Regex.IsMatch(Request.Params["route_id"], @"^\d+$"))
                {
                    routeid = Request.Params["route_id"];
                    routename = Request.Params["route_name"];

                    hd_routeid.Value = routeid;
                    hd_routename.Value = routename;
                }
                // Encoded before display because routename comes directly from the query string.
                lblShowMsg.Text = HttpUtility.HtmlEncode(routename);               

                // Restores a search passed in the URL: tj names the column and value is the text,
                // and the textbox and dropdown are refilled only when a value is present.
                this.tj = Request.Params["tj"];
                txtvalue = Request.Params["value"];
                if (txtvalue != "" && txtvalue != null)
                {
                    tb_value.Text = txtvalue;
                    ddl_tj.SelectedValue = this.tj;
                }

                //初始化排序参数
                ViewState["SortOrder"] = "sort_id";
                // Default order is ascending sort_id, the route sequence that the up/down commands
                // and imports maintain; gdv_Sorting later toggles this direction between "Desc"
                // and "ASC".
                ViewState["OrderDire"] = "asc";
                DataGridDataBind();
            }
        }

        /// <summary>
        /// Dispatches the shared pager's buttons on Pager1.msg: "add" prepares the device-picker
        /// dialog URL, "del" deletes the checked rows, and anything else is treated as page
        /// navigation.
        /// </summary>
        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            if (Pager1.msg=="add")
            {
                url = "../showModal.aspx?url=select_mul_eq.aspx";
            }
            else if (Pager1.msg == "del")
            {
                // Comma-separated ids of the checked rows, filled on the client; the field is
                // cleared after the rebind so a later postback cannot delete the same rows again.
                string str = tbhSelectID.Value;
                if (str == "")
                    ShowMessage("请选择一条记录!");
                else
                    DelRecord(str);

                DataGridDataBind();
                tbhSelectID.Value = "";
            }
            else
            {
                // Page size and page index are read from the pager's dropdowns so that
                // DataGridDataBind, which reads rownum and currentPage, binds the requested page.
                rownum = Pager1.listRowNum.SelectedValue;
                currentPage = int.Parse(Pager1.ddl_page.SelectedValue);

                Pager1.PageSize = int.Parse(rownum);
                Pager1.CurrentPageIndex = currentPage;

                DataGridDataBind();
            }
        }

        private void DelRecord(string str)
        {
            // Only lists of integers, optionally single-quoted, pass; for example "3, '7',12" is
            // accepted and "3;drop" is rejected. The list is then spliced directly into the IN
            // clause.
            if (!Regex.IsMatch(str, @"^\s*'?\d+'?\s*(,\s*'?\d+'?\s*)*$"))
            {
                ShowMessage("删除失败!");
                return;
            }
            string sqlstr = " delete from t_route_eq where id in (" + str + ")";
            try
            {
                con.executesql(sqlstr);
                ShowMessage("删除成功!");
            }
            catch
            {
                ShowMessage("删除失败!");
                return;
            }
        }

        private void DataGridDataBind()
        {
            string str;
            // The filter is applied only when there is search text and tj looks like a column name
            // such as "e.eq_name". For tj "e.eq_name" and text "pump" it becomes " and e.eq_name
            // like '%pump%'", with single quotes in the text doubled.
            if (txtvalue == "" || txtvalue == null || !Regex.IsMatch(this.tj ?? "", @"^[A-Za-z_][\w\.]*$")) str = " ";
            else
                str = " and " + this.tj + " like " + "'%" + txtvalue.Replace("'", "''") + "%'";

            // Joins the route's link rows to device details and looks up the type name for each
            // device with a subquery; r.id is the link-row key used for delete and reorder.
            sql = "select r.id,r.eq_id,e.eq_name,r.route_id,r.sort_id,(select info_name from t_system_baseinfo where id=e.eq_type) eq_type " +
                    " from t_route_eq r,t_eqbaseinfo e where r.route_id=" + routeid + " and r.eq_id=e.eq_id " + str;

            DataView dv = new DataView();
            try
            {
                dv = con.getdataview(sql, "a");
            }
            catch
            {
                ShowMessage("没有相关数据!");
                return;
            }
            finally
            {
                // Runs even when the catch returns, so the connection is closed on both success
                // and failure.
                con.sqlcon.Close();
            }
            // Built from ViewState, for example "sort_id asc" or "eq_name Desc"; DataView.Sort
            // accepts either case for the direction.
            string CurSorExp = (string)ViewState["SortOrder"] + " " + (string)ViewState["OrderDire"];
            dv.Sort = CurSorExp;

            // The pager needs the total row count and the current page settings before
            // SetPageGridView configures the grid's paging.
            Pager1.RecordCount = dv.Count;
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;

            Pager1.SetPageGridView(gdv);
            gdv.DataSource = dv;
            gdv.DataKeyNames = new string[] { "id" };
            gdv.DataBind();
            // Keeps the sorted, filtered view in the cache under the current user's id for 20
            // minutes, with absolute expiry.
            Context.Cache.Insert(per.Userid, dv, null, DateTime.Now.AddMinutes(20), TimeSpan.Zero);
        }
        
        

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
        #endregion

        /// <summary>
        /// The search takes the column and text from the form controls, replacing any values taken
        /// from the query string.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            this.tj = ddl_tj.SelectedValue;
            txtvalue = tb_value.Text;
            DataGridDataBind();
        }

        protected void btn_export_Click(object sender, EventArgs e)
        {
            // Passing true ends the current response once the redirect is issued.
            Response.Redirect("../ExpExcel.aspx?Tit=人员信息", true);
        }
        /// <summary>
        /// Clicking the current sort column again flips the direction; clicking a different column
        /// keeps the current direction and only changes the column. The header arrows are then
        /// redrawn and the grid is rebound.
        /// </summary>
        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            //排序字段
            string SortOrder = e.SortExpression;
            //排序方式，升序或降序
            if (ViewState["SortOrder"].ToString() == SortOrder)
            {
                if ((string)ViewState["OrderDire"] == "Desc")
                { ViewState["OrderDire"] = "ASC"; }
                else
                { ViewState["OrderDire"] = "Desc"; }
            }
            else
            {
                ViewState["SortOrder"] = e.SortExpression;
            }

            //列标题
            foreach (DataControlField columntitle in gdv.Columns)
            {
                //清除标题中的升降序标志
                columntitle.HeaderText = columntitle.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);

                //为当前排序列添加升降序标志
                if (columntitle.SortExpression == e.SortExpression)
                {
                    // Only the column being sorted gets an arrow, because the earlier Replace
                    // calls removed the arrows from all headers.
                    if (ViewState["OrderDire"].ToString() == "Desc")
                    {
                        columntitle.HeaderText = columntitle.HeaderText + "▼";
                    }
                    else
                    {
                        columntitle.HeaderText = columntitle.HeaderText + "▲";
                    }
                }
            }

            DataGridDataBind();
        }

        /// <summary>
        /// Writes a running number into the second cell and makes each data row clickable, passing
        /// its id to the client-side selection scripts.
        /// </summary>
        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The number continues across pages: row index 0 on page 2 with a page size of 10
                // shows 11.
                int n = e.Row.RowIndex + 1 + (Pager1.CurrentPageIndex - 1) * Pager1.PageSize;
                e.Row.Cells[1].Text = n.ToString();
                string id = gdv.DataKeys[e.Row.RowIndex].Value.ToString();
                e.Row.Attributes.Add("onclick", "chkSelected();OnRowClick('gdv','hdSetValue','" + id + "')");
            }
        }
        protected void gdv_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Sort commands also reach this handler, but their argument is a column name, so they
            // must return before int.Parse.
            if (e.CommandName == "Sort")
                return;
            // The argument is the row index set in gdv_RowCreated, and it is used to look up that
            // row's id and its neighbour's id in DataKeys.
            int index = int.Parse(e.CommandArgument.ToString());
            string key = gdv.DataKeys[index].Value.ToString();

            switch (e.CommandName)
            {
                case "up":
                    if (index - 1 >= 0)
                    {
                        up_key = gdv.DataKeys[index - 1].Value.ToString();
                        // Swaps sort_id between the two rows by setting each to the pair's sum
                        // minus its own value. With values 3 and 5, the sum is 8, so 3 becomes 5
                        // and 5 becomes 3. The neighbour is the adjacent row on the current grid
                        // page. A failure returns without rebinding.
                        sql = "update t_route_eq set sort_id=(select sum(sort_id) from t_route_eq where id in (" + key + "," + up_key + "))-sort_id where id in (" + key + "," + up_key + ")";
                        try
                        {
                            con.executesql(sql);
                            DataGridDataBind();
                        }
                        catch
                        {
                            return;
                        }
                    }
                    else
                    {
                        ShowMessage("已经是首行，不能上移!");
                        return;
                    }
                    break;
                case "down":
                    // Rows.Count counts the current page only, so the last row on a page cannot
                    // move down past the page boundary.
                    if (index + 1 < gdv.Rows.Count)
                    {
                        down_key = gdv.DataKeys[index + 1].Value.ToString();
                        sql = "update t_route_eq set sort_id=(select sum(sort_id) from t_route_eq where id in (" + key + "," + down_key + "))-sort_id where id in (" + key + "," + down_key + ")";
                        try
                        {
                            con.executesql(sql);
                            DataGridDataBind();
                        }
                        catch
                        {
                            return;
                        }
                    }
                    else
                    {
                        ShowMessage("已经是尾行，不能下移!");
                        return;
                    }

                    break;
            }
        
      
        }

        /// <summary>
        /// Stores each row's index as the CommandArgument of its up and down links, which
        /// gdv_RowCommand reads back.
        /// </summary>
        protected void gdv_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lbtn_up = (LinkButton)e.Row.FindControl("lbtn_up");
                lbtn_up.CommandArgument = e.Row.RowIndex.ToString();
                LinkButton lbtn_down = (LinkButton)e.Row.FindControl("lbtn_down");
                lbtn_down.CommandArgument = e.Row.RowIndex.ToString();
                
            }

        }

        /// <summary>
        /// Adds each device id chosen in the picker dialog to the route. sel_eqid holds a
        /// comma-separated list, and an empty list does nothing.
        /// </summary>
        protected void btn_imp_Click(object sender, EventArgs e)
        {
            string selectids = sel_eqid.Value;
            if (selectids == "")
            {
              
                return;
            }
            string[] eqids = selectids.Split(',');
            for(int i=0;i<eqids.Length;i++ )
            {
                // Each insert computes its own next position as the route's max sort_id plus 1, or
                // 1 for an empty route, so devices selected together are appended one after
                // another in list order.
                sql = " declare @seq int  set @seq=(select isnull(max(sort_id),0)+1 from t_route_eq where route_id=" + routeid + ")" +
                    "  insert into t_route_eq(eq_id,route_id,sort_id) values('" + eqids[i].Replace("'", "''") + "'," + routeid + ",@seq)";

                // A failed insert is skipped silently, and the loop goes on with the remaining ids
                // before the single rebind.
                try
                {
                    con.executesql(sql);
                }
                catch
                {                    
                }

             }
            DataGridDataBind();
        }
    }
}
