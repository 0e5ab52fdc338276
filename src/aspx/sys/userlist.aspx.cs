/*
 * Lists users, excluding per_id 'admin', with their department in a paged and sortable GridView.
 * Clicking a row loads that user's rights into the parent's rightFrame, using powerlist.aspx or
 * userright.aspx depending on FromPage. Search column and text live in ViewState through tj and
 * txtvalue, and page size and current page live in Session through rownum and currentPage.
 * Page_Load hides most pager controls and binds on first load; search, sort and paging call
 * DataGridDataBind again.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace selraria.aspx.sys
{
    public class userlist : pagebase
    {
        csqlcon con = new csqlcon();
        string swhere = "";

        protected HtmlForm Form1;
        protected DropDownList ddl_tj;
        protected TextBox tb_value;
        protected Button btnSearch;
        protected GridView gdv;
        protected selraria.modules.Pager Pager1;
        protected HtmlInputHidden hdnItemIndex;
        protected HtmlGenericControl Div1;

        #region 自定义属性
        /// <summary>
        /// ViewState-backed, so the search column survives postbacks; unset returns "".
        /// </summary>
        public string tj
        {
            get
            {
                object o = this.ViewState["tj"];
                if (o == null)
                    return "";
                else
                    return (String)o;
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
                object o = this.ViewState["txtvalue"];
                if (o == null)
                    return "";
                else
                    return (String)o;
            }
            set
            {
                this.ViewState["txtvalue"] = value;
            }
        }
        public string id
        {
            get
            {
                object o = this.ViewState["id"];
                if (o == null)
                    return "";
                else
                    return (String)o;
            }
            set
            {
                this.ViewState["id"] = value;
            }
        }
        /// <summary>
        /// 每页显示记录条数(自定义属性)
        /// </summary>
        public string rownum
        {
            get
            {
                object o = Session["page"];
                if (o == null)
                    return "10";
                else
                    return (String)o;
            }
            set
            {
                Session["page"] = value;
            }
        }
        /// <summary>
        /// 当前页(自定义属性)
        /// </summary>
        public int currentPage
        {
            get
            {
                object o = Session["CurrentPageIndex"];

                if (o == null)
                    return 1;
                else
                    return (int)o;
            }
            set
            {
                Session["CurrentPageIndex"] = value;
            }
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
            Pager1.btnFirstPage.Visible = false;
            Pager1.btnLastPage.Visible = false;
            Pager1.btn_add.Visible = false;
            // Hidden controls still exist on the server, so Pager1_NavigationClick can still read
            // listRowNum.
            Pager1.listRowNum.Visible = false;
            Pager1.btn_del.Visible = false;
            Pager1.btn_modify.Visible = false;
            Pager1.lb_num.Visible = false;

            if (!IsPostBack)
            {
                this.tj = Request.Params["tj"];
                // The search text comes from the "value" query key.
                this.txtvalue = Request.Params["value"];
                if (this.txtvalue != "" && this.txtvalue != null)
                {
                    tb_value.Text = txtvalue;
                    ddl_tj.SelectedValue = tj;
                }
                this.ViewState["SortOrder"] = "id";
                this.ViewState["OrderDire"] = "asc ";
                DataGridDataBind();
            }

        }

        /// <summary>
        /// 数据绑定
        /// </summary>
       
        private void DataGridDataBind()
        {
            // Only a column that is one of ddl_tj's item values is used, and single quotes in the
            // text are doubled; an empty search gives " ".
            if (this.txtvalue == "" || this.txtvalue == null || ddl_tj.Items.FindByValue(this.tj) == null) swhere = " "; else swhere = " and " + this.tj + " like '%" + this.txtvalue.Replace("'", "''") + "%'";
            string sql;
            sql = " select p.id,p.per_id,p.per_name,d.dept_name  from t_system_person p,t_system_department d where p.dept_id=d.id and p.per_id<>'admin' " + swhere;
            DataView dv = new DataView();
            try
            {
                dv = con.getdataview(sql, "a");

            }
            catch
            {
                ShowMessage("没有相关数据!"); return;
            }
            string order = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];
            dv.Sort = order;
            Pager1.RecordCount = dv.Count;
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            Pager1.SetPageGridView(gdv);
            gdv.DataSource = dv;
            // per_id is the data key because row clicks pass it as USERID.
            gdv.DataKeyNames = new String[] { "per_id" };
            gdv.DataBind();

        }

        //分页事件
        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            // The pager's selections go to Session first, since DataGridDataBind reads rownum and
            // currentPage.
            rownum = Pager1.listRowNum.SelectedValue;
            currentPage = int.Parse(Pager1.ddl_page.SelectedValue);
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            DataGridDataBind();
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


        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            string name = e.SortExpression;
            // Clicking the current sort column switches between "Desc" and "ASC"; another column
            // keeps the current direction. Headers are then re-marked with ▼ or ▲.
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
                dc.HeaderText = dc.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (dc.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc") dc.HeaderText = dc.HeaderText + "▼";
                    else dc.HeaderText = dc.HeaderText + "▲";
                }
            }
            DataGridDataBind();
        }

        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //可触发控件的脚本的属性添加到某个对象的集合中去
                string per_id = this.gdv.DataKeys[e.Row.RowIndex].Value.ToString();
                // The exact-case FromPage value picks which rights page the row click opens in
                // parent.frames.rightFrame.
                if (this.Page.Request.QueryString["FromPage"] == "frm_power_query.aspx")
                    e.Row.Attributes.Add("onclick", "OnTRClick('gdv','hdnItemIndex','',parent.frames.rightFrame,'powerlist.aspx?FromPage=frm_Power_Query.aspx&USERID=" + per_id + "')");
                else
                    e.Row.Attributes.Add("onclick", "OnTRClick('gdv','hdnItemIndex','',parent.frames.rightFrame,'userright.aspx?FromPage=frm_user_right.aspx&USERID=" + per_id + "')");
                   
            }
        }

        protected void btnSearch_Click1(object sender, EventArgs e)
        {
            // DataGridDataBind reads tj and txtvalue, not the controls, so the controls are copied
            // first; currentPage is not reset, so the page number held in Session is kept.
            this.tj = ddl_tj.SelectedValue;
            this.txtvalue = tb_value.Text;
            DataGridDataBind();
        }

    }
}
