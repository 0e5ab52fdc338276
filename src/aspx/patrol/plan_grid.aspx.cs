/*
 * Lists the patrol plans (t_plan) of one department in a paged GridView and handles the pager's
 * add, delete, modify and paging clicks. The department id and name come from the query string on
 * the first load and are kept in ViewState, so every later rebind after a postback still filters
 * by that department. Add and modify put the showModal address of plan_edit.aspx into url. Delete
 * reads comma-separated ids from tbhSelectID. Modify reads the single id that the row-click script
 * puts into hdSetValue.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace selraria.aspx.patrol
{
	/// <summary>
	/// plan_grid: 部门的巡检计划 (department.aspx opens it as plan_grid.aspx?deptid=..&amp;deptname=.. in
	/// frm_dept_plan.aspx); it adds and modifies through plan_edit.aspx.
	/// </summary>
	public class plan_grid : pagebase
	{
		protected selraria.modules.Pager Pager1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lblShowMsg;
		protected System.Web.UI.WebControls.GridView gdv;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdSetValue;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
		csqlcon con = new csqlcon();
		public string msg="";
		public string url="";

        /// <summary>
        /// Returns "-1" until it is set, so a page opened without deptid queries dept_id -1.
        /// </summary>
        public string deptid
        {
            get
            {
                if (ViewState["deptid"] == null)
                    return "-1";
                else
                    return (string)(ViewState["deptid"]);
            }
            set
            {
                ViewState["deptid"] = value;
            }
        }
        public string deptname
        {
            get
            {
                if (ViewState["deptname"] == null)
                    return string.Empty;
                else
                    return (string)(ViewState["deptname"]);
            }
            set
            {
                ViewState["deptname"] = value;
            }
        }

		protected void Page_Load(object sender, System.EventArgs e)
		{
            this.Pager1.NavigationClick += new System.EventHandler(Pager1_NavigationClick);
            if (!this.Page.IsPostBack)
            {
                // Only a non-empty deptid replaces the stored values. A missing deptname is stored
                // as null and read back as empty.
                if (Request.Params["deptid"] != null && Request.Params["deptid"].ToString() != "")
                {
                    deptid = Request.Params["deptid"];
                    deptname = Request.Params["deptname"];
                }
                lblShowMsg.Text = deptname;
                DataGridDataBind();
            }
		}

        private void Pager1_NavigationClick(object sender, System.EventArgs e)
        {
            // Pager1.msg names the button that was clicked. Any other value counts as page
            // navigation.
            if (Pager1.msg == "add")
            {
                // The inner query string joins its parameters with ~, because a bare & would end
                // showModal's own url parameter.
                this.url = "../showModal.aspx?url=patrol/plan_edit.aspx?deptid=" + deptid + "~deptname=" + deptname;
            }
            else if (Pager1.msg == "del")
            {
                string id = tbhSelectID.Value;
                if (id == "") this.ShowMessage("请选择一条记录!");
                else
                    DelRecord(id);
                // The grid is rebound even when nothing was selected. The selection is then
                // cleared, so the next delete needs a new one.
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
                    this.url = "../showModal.aspx?url=patrol/plan_edit.aspx?id=" + id;
                    hdSetValue.Value = "";
                }
            }
            else
            {
                // Page size and page come from the pager's drop-downs. For example, a rownum of
                // "20" and page 3 give PageSize 20 and CurrentPageIndex 3.
                rownum = Pager1.listRowNum.SelectedValue;
                currentPage = int.Parse(Pager1.ddl_page.SelectedValue);
                Pager1.PageSize = int.Parse(rownum);
                Pager1.CurrentPageIndex = currentPage;
                DataGridDataBind();
            }
        }

        /// <summary>
        /// Deletes each comma-separated id in turn. A part that is not a number throws partway, and
        /// the catch reports failure. With "4,x,7", id 4 is already deleted and 7 is left
        /// untouched.
        /// </summary>
        private void DelRecord(string str)
        {
            try
            {
                foreach (string s in str.Split(','))
                    con.executesql("delete from t_plan where id=@id", new SqlParameter("@id", int.Parse(s)));
                ShowMessage("删除成功!");
            }
            catch
            {
                ShowMessage("删除失败!");
            }
        }

        private void DataGridDataBind()
        {
            int dept;
            // A deptid that does not parse leaves dept at 0.
            int.TryParse(deptid, out dept);
            // The subqueries look up the department and base-info names. Each is null when no row
            // matches.
            string sqlselect = "select id,dept_id,(select dept_name from t_system_department where id=dept_id) deptname," +
                "class_id,(select info_name from t_system_baseinfo where id=class_id) class_name," +
                "route_id,(select info_name from t_system_baseinfo where id=route_id) route_name,times from t_plan where dept_id=@dept_id";
            System.Data.DataView dv = new DataView();

            try
            {
                dv = con.getdataview(sqlselect, "a", new SqlParameter("@dept_id", dept));
            }
            catch
            {
                // On a failed query the method returns without rebinding, but the finally block
                // still closes the connection first.
                this.ShowMessage("没有相关数据!");
                return;
            }
            finally
            {
                con.sqlcon.Close();
            }

            // Sorting by id keeps the row order fixed from page to page.
            dv.Sort = "id";
            Pager1.RecordCount = dv.Count;
            // rownum must hold a number, or int.Parse throws here.
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            Pager1.SetPageGridView(gdv);
            gdv.DataSource = dv;
            gdv.DataKeyNames = new string[] { "id" };
            gdv.DataBind();
        }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
		}
        #endregion

        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The key can be read because DataKeyNames is set to "id" before DataBind.
                string stuid = gdv.DataKeys[e.Row.RowIndex].Value.ToString();
                // A click passes the row id to the script with hdSetValue, which the modify branch
                // reads. A double click opens plan_edit.aspx for that id.
                e.Row.Attributes.Add("onclick", "chkSelected();OnRowClick('gdv','hdSetValue','" + stuid + "')");
                e.Row.Attributes.Add("ondblclick", "OnRowClickRefresh('patrol/plan_edit.aspx','" + stuid + "')");
            }
        }
	}
}
