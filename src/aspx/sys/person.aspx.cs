/*
 * Lists people in t_system_person for a department and all its sub-departments in a paged,
 * sortable grid, with search, delete, export and edit dialogs. Search terms and the department
 * live in ViewState, while page size and page index live in Session. Each rebind goes through
 * DataGridDataBind: allid expands the department into an ID list, then the results are queried,
 * sorted by the ViewState keys, paged through Pager1 and cached per user. Pager1 raises one
 * NavigationClick event for its whole toolbar, and Pager1.msg tells add, delete, modify and paging
 * apart.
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

namespace selraria.aspx.sys
{
    public class person : selraria.pagebase
    {
        protected selraria.modules.Pager Pager1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblShowMsg;
        protected System.Web.UI.WebControls.DropDownList ddl_tj;
        protected System.Web.UI.WebControls.TextBox tb_value;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btn_export;
        protected System.Web.UI.WebControls.Button btn_imp;
        protected System.Web.UI.WebControls.GridView gdv;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdSetValue;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_deptid;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_deptname;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
        private csqlcon con = new csqlcon();
        public string msg = "";
        public string url = "";
        public string condition = "";
        public string sql = "";
        public string sid = "";
        
        public string tj
        {
            get
            {
                object obj = this.ViewState["tj"];
                if (obj == null) return "";
                return (string)obj;
            }
            set
            {
                this.ViewState["tj"] = value;
            }
        }
        public string txtvalue
        {
            get
            {
                object obj = this.ViewState["txtvalue"];
                if (obj == null) return "";
                return (string)obj;
            }
            set
            {
                this.ViewState["txtvalue"] = value;
            }
        }
        /// <summary>
        /// Page size as a string, in Session under "page", defaulting to "10"; every page in the
        /// session that reads that key shares the value.
        /// </summary>
        public string rownum
        {
            get
            {
                object obj = Session["page"];
                if (obj == null) return "10";
                return (string)obj;
            }
            set
            {
                Session["page"] = value;
            }
        }
        /// <summary>
        /// One-based page index in Session; it must be stored as an int because the getter casts
        /// it.
        /// </summary>
        public int currentPage
        {
            get
            {
                object obj = Session["CurrentPageIndex"];
                if (obj == null) return 1;
                return (int)obj;
            }
            set
            {
                Session["CurrentPageIndex"] = value;
            }
        }
        /// <summary>
        /// When no valid department was passed in, "-1" is the ID used by allid and the grid query.
        /// </summary>
        public string deptid
        {
            get
            {
                object obj = this.ViewState["deptid"];
                if (obj == null) return "-1";
                return (string)obj;
            }
            set
            {
                this.ViewState["deptid"] = value;
            }
        }

        public string deptname
        {
            get
            {
                object obj = this.ViewState["deptname"];
                if (obj == null) return string.Empty;
                return (string)obj;
            }
            set
            {
                this.ViewState["deptname"] = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Subscribed on every request, postbacks included, because handlers are not kept
            // between requests and this event fires on postback.
            Pager1.NavigationClick += new EventHandler(this.Pager1_NavigationClick);//分页
            if (!this.Page.IsPostBack)
            {
                int dept_no;
                // The department is taken from the query string only when deptid parses as an int;
                // otherwise deptid keeps its default and deptname stays empty.
                if (Request.Params["deptid"] != null && Request.Params["deptid"].ToString() != "" && int.TryParse(Request.Params["deptid"], out dept_no))
                {
                    deptid = Request.Params["deptid"];
                    deptname = Request.Params["deptname"];
                    hd_deptid.Value = deptid;
                    hd_deptname.Value = deptname;

                }
                lblShowMsg.Text = HttpUtility.HtmlEncode(deptname);
                this.tj = Request.Params["tj"];
                this.txtvalue = Request.Params["value"];
                if (txtvalue != "" && txtvalue != null)
                {
                    this.tb_value.Text = txtvalue;
                    this.ddl_tj.SelectedValue = tj;
                }
                //记用于排序的参数
                this.ViewState["SortOrder"] = "per_id";
                //记用于排序方向的参数
                this.ViewState["OrderDire"] = "asc";
                DataGridDataBind();
            }
        }
        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            // Any msg other than add, del or modify is treated as a page change.
            if (Pager1.msg == "add")
            {
                string id = "";
                // Passes an empty id with the current department name and ID to the edit dialog.
                this.url = "../showModal.aspx?url=sys/person_edit.aspx?id=" + id + "~deptname=" + HttpUtility.JavaScriptStringEncode(deptname) + "~deptid=" + deptid;
            }

            else if (Pager1.msg == "del")
            {
                // tbhSelectID holds the checked ids as a comma list. The grid is rebound whether
                // or not a delete ran, and the selection is cleared afterwards.
                string id = tbhSelectID.Value;
                if (id == "")
                    ShowMessage("请选择一条记录!");
                else
                    DelRecord(id);
                DataGridDataBind();
                tbhSelectID.Value = "";
            }
            else if (Pager1.msg == "modify")
            {
                string id = hdSetValue.Value;
                if (id == "")
                {
                    ShowMessage("请选择一条记录!");
                }
                else
                {
                    this.url = "../showModal.aspx?url=sys/person_edit.aspx?id=" + id;
                    hdSetValue.Value = "";

                }
            }
            else
            {
                // Saved to Session first so that DataGridDataBind reads the new size and index
                // back.
                rownum = Pager1.listRowNum.SelectedValue;
                currentPage = int.Parse(Pager1.ddl_page.SelectedValue);

                Pager1.PageSize = int.Parse(this.rownum);
                Pager1.CurrentPageIndex = this.currentPage;
                DataGridDataBind();
            }
        }
        /// <summary>
        /// Runs SQL only after every comma-separated part parses as an int: "3,8" proceeds, while
        /// "3,x" stops with the failure message. A row whose per_id is 'admin' is never deleted,
        /// even when its id is listed.
        /// </summary>
        private void DelRecord(string str)
        {
            foreach (string part in str.Split(','))
            {
                int part_no;
                if (!int.TryParse(part, out part_no))
                {
                    ShowMessage("删除失败!");
                    return;
                }
            }
            string strsql = " delete from t_system_person where id in (" + str + ") and per_id<>'admin' ";
            try
            {
                con.executesql(strsql);
                ShowMessage("删除成功!");
            }
            catch
            {
                ShowMessage("删除失败!");
            }
        }
        /// <summary>
        /// Same depth-first walk as the equipment type list, but over t_system_department and into
        /// the plain field sid; parent_id is compared as a quoted string.
        /// </summary>
        private void allid(string id)
        {
            string strsql = "select * from t_system_department where parent_id='" + id.Replace("'", "''") + "'";
            DataSet ds = con.getdataset(strsql);
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                string sidid = ds.Tables[0].Rows[i]["id"].ToString();
                if (sid == "")
                {
                    sid = sidid;
                }
                else
                {
                    sid = sid + "," + sidid;
                }
                allid(sidid);
            }
        }
        //绑定数据
        private void DataGridDataBind()
        {

            string whereStr;
            // The LIKE clause is built only when tj matches an item of ddl_tj, so its column name
            // is always one the dropdown offers; quotes in the search text are doubled.
            if (txtvalue == "" || txtvalue == null || ddl_tj.Items.FindByValue(this.tj) == null) whereStr = " ";
            else
            {
                whereStr = " and " + this.tj + " like '%" + txtvalue.Replace("'", "''") + "%'";
            }
            // sid starts empty in each request. For department 2 with sub-departments 4 and 6 it
            // becomes "4,6,2", and the query covers all three.
            allid(deptid);
            if (sid == "")
            {
                sid = deptid;
            }
            else
            {
                sid = sid + "," + deptid;
            }
            string strsql = "select p.id,p.per_id,p.per_name,p.duty,p.dept_id,d.dept_name  from t_system_person p,t_system_department d where p.dept_id=d.id and p.dept_id in (" + sid + ") " + whereStr;
            System.Data.DataView dv = new System.Data.DataView();

            try
            {
                try
                {
                    // A failed query shows a message and returns without rebinding; the finally
                    // block closes con.sqlcon either way.
                    dv = con.getdataview(strsql, "a");
                }
                catch
                {
                    ShowMessage("没有相关数据!");
                    return;
                }
            }
            finally
            {
                con.sqlcon.Close();
            }

            // Built from the ViewState sort keys, "per_id asc" on first load.
            string strDataSort = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];
            dv.Sort = strDataSort;
            Pager1.RecordCount = dv.Count;
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;//分页部分
            Pager1.SetPageGridView(gdv);
            gdv.DataSource = dv;
            gdv.DataKeyNames = new string[] { "id" };
            gdv.DataBind();
            // The bound view is cached under per.Userid with a 20-minute absolute expiry and no
            // sliding expiry.
            this.Context.Cache.Insert((per.Userid), dv, null, System.DateTime.Now.AddMinutes(20), System.TimeSpan.Zero);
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

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // Copies the inputs into ViewState so that later paging and sorting reuse the same
            // filter.
            this.tj = ddl_tj.SelectedValue;
            this.txtvalue = tb_value.Text;
            DataGridDataBind();
        }

         protected void btn_export_Click(object sender, EventArgs e)
        {
            Response.Redirect("../ExpExcel.aspx?Tit=人员信息", true);
        }

        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            string sortExp = e.SortExpression;
            // Clicking the current sort column flips its direction, while a new column keeps the
            // present direction. Only the exact value "Desc" flips to "ASC", so the initial "asc"
            // becomes "Desc" on the first flip.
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
                // Arrows are stripped from every header, then the sorted column gets the arrow for
                // its direction.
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
                string id = gdv.DataKeys[e.Row.RowIndex].Value.ToString();
                string actions = "sys/person_edit.aspx";
                // A click calls chkSelected, then OnRowClick with the grid, the hidden field name
                // hdSetValue and the row id. A double-click passes the edit page and the id to
                // Ondbclk.
                e.Row.Attributes.Add("onclick", "chkSelected();OnRowClick('gdv','hdSetValue','" + id + "')");
                e.Row.Attributes.Add("ondblclick", "Ondbclk('" + actions + "','" + id + "')");
            }

        }
    }
}
