/*
 * Shows a searchable, sortable and paged list of people with their department names, for use in a
 * dialog. The page size and current page are kept in Session, where the Pager control can also
 * read them, and the sort column and direction are kept in ViewState. Every bind reruns the query
 * with the current filter, sorts the DataView and hands the record count and paging values to the
 * Pager. The close button returns an empty ID and Name to the caller through window.returnValue.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using selraria.modules;

namespace selraria.aspx
{
    /// <summary>
    /// select_mul_per 的摘要说明。
    /// </summary>
    public class select_mul_per : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label lb;
        protected System.Web.UI.WebControls.Button btn_ok;
        protected System.Web.UI.WebControls.Button btn_close;
        protected System.Web.UI.WebControls.DropDownList ddl_tj;
        protected System.Web.UI.WebControls.TextBox tb_value;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected System.Web.UI.WebControls.GridView gv;
        protected Pager Pager1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;

        csqlcon con = new csqlcon();
        public string msg = "";
        /// <summary>
        /// Page size stored in Session as a string, "10" by default, and parsed with int.Parse when
        /// it is used.
        /// </summary>
        public string rownum
        {
            get
            {
                object o = Session["page"];//定义为公有属性，pager可访问
                return o == null ? "10" : (string)o;
            }
            set
            {
                Session["page"] = value;

            }
        }

        /// <summary>
        /// Page index stored in Session, 1 by default.
        /// </summary>
        public int currentPage
        {
            get
            {
                object o = Session["CurrentPageIndex"];//定义为公有属性，pager可访问

                return o == null ? 1 : (int)o;
            }
            set
            {
                Session["CurrentPageIndex"] = value;

            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            #region 定制pager
            // The Pager's edit buttons are hidden on every request, as is the navigation handler
            // attachment below, because neither survives a postback.
            Pager1.btn_add.Visible = false;
            Pager1.btn_Cancel.Visible = false;
            Pager1.btn_del.Visible = false;
            Pager1.btn_modify.Visible = false;
            //pager中的事件
            Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
            #endregion
            if (!IsPostBack)
            {

                // The first bind sorts by per_id, descending.
                ViewState["SortOrder"] = "per_id";
                ViewState["OrderDire"] = "Desc";
                this.DataGridDataBind();
            }

        }
        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            rownum = Pager1.listRowNum.SelectedValue;//赋值给全局属性，总变
            // int.Parse throws if the page list holds no number.
            currentPage = int.Parse(Pager1.ddl_page.SelectedValue);

            Pager1.PageSize = int.Parse(rownum);//赋值给pager属性，必须每次赋值，因为pager每次都创建新的，属性无法保存
            Pager1.CurrentPageIndex = currentPage;
            this.DataGridDataBind();
        }


        private void DataGridDataBind()
        {
            string lb = ddl_tj.SelectedValue;
            string tb = tb_value.Text;
            string ss2 = "";
            // The column name is used only when it is one of the dropdown's own values. For
            // example, per_name with the text "ab" adds " and per_name like '%ab%'", with quotes
            // in the text doubled.
            if (tb == "" || tb == null || ddl_tj.Items.FindByValue(lb) == null)
                ss2 = "";
            else
                ss2 = " and " + lb + " like '%" + tb.Replace("'", "''") + "%'";


            string sql = "select p.id,p.per_id,p.per_name,p.duty,p.dept_id,d.dept_name  from t_system_person p,t_system_department d where p.dept_id=d.id " + ss2 + "";

            DataView dv = new DataView();
            try
            {
                // A failed query shows a message and leaves the grid as it was.
                dv = con.getdataview(sql, "a");
            }
            catch
            {
                this.ShowMessage("没有相关数据!");
                return;
            }

            // For example "per_id Desc"; DataView.Sort accepts ASC and DESC in any letter case.
            string sortstr = (string)ViewState["SortOrder"] + " " + (string)ViewState["OrderDire"];
            dv.Sort = sortstr;
            // The count is taken after sorting but before paging, so it covers every matching row.
            Pager1.RecordCount = dv.Count;           //从数据库获得总记录数
            Pager1.PageSize = int.Parse(rownum);        //定义每页显示记录数
            Pager1.CurrentPageIndex = currentPage;            //赋值当前页               
            Pager1.SetPageGridView(gv);               //绑定Grid，为符合page绑定而改，非重要			       
            gv.DataSource = dv;
            gv.DataKeyNames = new string[] { "id" };
            gv.DataBind();
        }

        protected void gv_Sorting(object sender, GridViewSortEventArgs e)
        {
            // 排序字段
            string SortExpression = e.SortExpression;

            // Clicking the column already used for sorting flips the direction; a new column keeps
            // the current direction.
            if (this.ViewState["SortOrder"].ToString() == SortExpression)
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

            //去除原表头的排序方向，加入新生成的排序方向
            foreach (DataControlField field in gv.Columns)
            {
                // Old arrows are removed from every header, so only the sorted column shows one.
                field.HeaderText = field.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (field.SortExpression == e.SortExpression)
                {

                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                        field.HeaderText += "▼";
                    else
                        field.HeaderText += "▲";
                }
            }
            DataGridDataBind();
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            DataGridDataBind();
        }

        protected void btn_close_Click(object sender, EventArgs e)
        {
            // The ID and Name in the result object are empty so the caller can tell no choice was
            // made.
            msg = "var ret = new Object();ret.ID='';ret.Name=''; window.returnValue =ret;window.top.close();";
        }



    }
}
