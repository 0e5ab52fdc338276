using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Text.RegularExpressions;

namespace selraria.aspx.sys
{
    public class userlist : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected DropDownList ddl_tj;
        protected TextBox tb_value;
        protected Button btnSearch;
        protected GridView gdv;
        protected selraria.modules.Pager Pager1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdnItemIndex;
        private string swhere = "";
        csqlcon con=new csqlcon(); 
        public string tj
        {
            get
            {
                object tj = ViewState["tj"];
                if (tj == null)
                    return "";
                else
                    return (string)tj;
            }
            set
            {
                ViewState["tj"] = value;
            }
        }
        public string txtvalue
        {
            get
            {
                object txtvalue = ViewState["txtvalue"];
                if (txtvalue == null)
                    return "";
                else
                    return (string)txtvalue;
            }
            set
            {
                ViewState["txtvalue"] = value;
            }
        }
        public string id
        {
            get
            {
                object id = ViewState["id"];
                if (id == null)
                    return "";
                else
                    return (string)id;
            }
            set
            {
                ViewState["id"] = value;
            }
        }
        public string rownum
        {
            get
            {
                object rownum = Session["page"];
                if (rownum == null)
                    return "10";
                else
                    return (string)rownum;
            }
            set
            {
                Session["page"] = value;
            }
        }
        public int currentPage
        {
            get
            {
                object currentPage = Session["CurrentPageIndex"];
                if (currentPage == null)
                    return 1;
                else
                    return (int)currentPage;
            }
            set
            {
                Session["CurrentPageIndex"] = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
            Pager1.btnFirstPage.Visible = false;
            Pager1.btnLastPage.Visible = false;
            Pager1.btn_add.Visible = false;
            Pager1.listRowNum.Visible = false;
            Pager1.btn_del.Visible = false;
            Pager1.btn_modify.Visible = false;
            Pager1.lb_num.Visible = false;
            
            if (IsPostBack) 
                return;
            this.tj = Request.Params["tj"];
            this.txtvalue = Request.Params["value"];
            if (this.txtvalue != "" && this.txtvalue != null)
            {
                tb_value.Text = txtvalue;
                ddl_tj.SelectedValue = this.tj;
            }
            this.ViewState["SortOrder"] = "id";
            this.ViewState["OrderDire"] = "asc ";
            DataGridDataBind();

        }

        void DataGridDataBind()
        {
            if (this.txtvalue == "" || this.txtvalue == null || !Regex.IsMatch(this.tj, @"^[\w\.]+$"))
                this.swhere = " ";
            else
                this.swhere = " and " + this.tj + " like '%" + this.txtvalue.Replace("'", "''") + "%'";
            string sql = " select p.id,p.per_id,p.per_name,d.dept_name  from t_system_person p,t_system_department d where p.dept_id=d.id and p.per_id<>'admin' " + swhere;

            DataView dv = new DataView();
            try
            {
                dv = con.getdataview(sql, "a");
            }
            catch
            {
                this.ShowMessage("没有相关数据!");
                return;
            }

            string SortOrder = (string)(this.ViewState["SortOrder"]) + " " + (string)(this.ViewState["OrderDire"]);
            dv.Sort = SortOrder; 
            this.Pager1.RecordCount = dv.Count;
            this.Pager1.PageSize = int.Parse(rownum);
            this.Pager1.CurrentPageIndex = currentPage;
            this.Pager1.SetPageGridView(this.gdv);
            gdv.DataSource = dv;
            gdv.DataKeyNames = new string[] { "per_id" };
            gdv.DataBind();
        }
        
        void Pager1_NavigationClick(object sender, EventArgs e)
        {
            rownum = Pager1.listRowNum.SelectedValue;
            currentPage = int.Parse(Pager1.ddl_page.SelectedValue);
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            DataGridDataBind();
        }
       

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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

        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            string sortOrder = e.SortExpression;
            if (this.ViewState["SortOrder"].ToString() == sortOrder)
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
            foreach (DataControlField col in gdv.Columns)
            {
                col.HeaderText = col.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (col.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                        col.HeaderText += "▼";
                    else
                        col.HeaderText += "▲";
                }
            }
            DataGridDataBind();
        }

        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                string id = gdv.DataKeys[e.Row.RowIndex].Value.ToString();
                if (this.Page.Request.QueryString["FromPage"] == "frm_power_query.aspx")
                {
                    e.Row.Attributes.Add("onclick",
                    "OnTRClick('gdv','hdnItemIndex','',parent.frames.rightFrame,'powerlist.aspx?FromPage=frm_Power_Query.aspx&USERID="
                    + id + "')");
                }
                else
                {
                    e.Row.Attributes.Add("onclick",
                    "OnTRClick('gdv','hdnItemIndex','',parent.frames.rightFrame,'userright.aspx?FromPage=frm_user_right.aspx&USERID="
                    + id + "')");
                }
            }
        }

        protected void btnSearch_Click1(object sender, EventArgs e)
        {
            this.tj = ddl_tj.SelectedValue;
            this.txtvalue = tb_value.Text;
            DataGridDataBind();
        }
    }
}
