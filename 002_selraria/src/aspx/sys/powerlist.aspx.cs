using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace selraria.aspx.sys
{
	public class PowerList : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.RadioButton rbtnUserRight;
		protected selraria.modules.Pager Pager1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lblUserName;
		protected System.Web.UI.WebControls.DataGrid dgGroup;
		protected System.Web.UI.WebControls.Label lblMenu;
		protected System.Web.UI.WebControls.DropDownList ddlApp;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnDgChanged;
		protected System.Web.UI.WebControls.DataGrid dgrdRight;
		private csqlcon con = new csqlcon();

        public string USERID
        {
            get
            {
                object USERID = ViewState["USERID"];
                if (USERID == null)
                    return string.Empty;
                else
                    return (string)USERID;
            }
            set { ViewState["USERID"] = value; }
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

		protected void Page_Load(object sender, System.EventArgs e)
		{
            this.Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
            
            Pager1.btn_add.Visible = false;
            Pager1.btn_del.Visible = false;
            Pager1.btn_modify.Visible = false;
            Pager1.btn_Save.Visible = false;
            Pager1.btn_Cancel.Visible = false;
            if (!this.Page.IsPostBack)
            {
                if (this.Page.Request.QueryString["USERID"] == null)
                {
                    string s = "<font size=2 Font-Bold=True><strong><center>请从左边列表选择人员</font>";
                    this.Page.Response.Write(s);
                    this.Page.Response.End();
                }
                else
                {
                    USERID = this.Page.Request.QueryString["USERID"];
                    SqlDataReader sqlrd = con.getdatareader("select per_name from t_system_person where per_id='" + USERID.Replace("'", "''") + "'");
                    if (sqlrd.Read())
                    {
                        lblUserName.Text = sqlrd["per_name"].ToString();
                    }
                    sqlrd.Close();
                    con.sqlcon.Close();
                    BindAppList();
                    BindData(USERID, ddlApp.SelectedItem.Value);
                }
              
            }
		}

        private void BindAppList()
        {
            DataSet dsApp;
            dsApp = con.getdataset("select ID,MENU_NAME,parent_id from t_system_menu where parent_id=0");
            ddlApp.DataSource = dsApp;
            ddlApp.DataTextField = "MENU_NAME";
            ddlApp.DataValueField = "ID";
            ddlApp.DataBind();
            ddlApp.Items.Insert(0, new ListItem("所有", "0"));
        }

        private void BindData(string strUserKey, string App)
        {
            BindGroup(strUserKey);
            BindRoleRight(strUserKey, App);
        }

        private void BindGroup(string userid)
        {
            string sql = "select * from t_system_baseinfo where id in (select role_id from t_system_role_user where per_id='" + userid.Replace("'", "''") + "')";
            DataView dv = new DataView();
             dv = con.getdataview(sql, "a");
         
            Pager1.RecordCount = dv.Count;
            Pager1.SetPageGrid(dgGroup);
            dgGroup.DataSource = dv;
            dgGroup.DataKeyField = "id";
            dgGroup.DataBind();
        }

        void Pager1_NavigationClick(object sender, EventArgs e)
        {
            rownum = Pager1.listRowNum.SelectedValue;
            currentPage = int.Parse(Pager1.ddl_page.SelectedValue);
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            BindData(USERID, ddlApp.SelectedItem.Value);
        }

        private void BindRoleRight(string strUserKey, string App)
        {
            string sql="";
            if (App == "0")
            {
                sql = "select * from t_system_menu menu LEFT OUTER JOIN (select id,menu_id,role_id,if_modify,if_query,(select menu_name from t_system_menu where id=menu_id) menu_name from t_system_role_right where role_id in (select role_id from t_system_role_user where per_id = '" + USERID.Replace("'", "''") + "')) role_right on menu.id=role_right.menu_id";
            
            }
            else
            {
                sql = "select * from t_system_menu menu LEFT OUTER JOIN (select id,menu_id,role_id,if_modify,if_query,(select menu_name from t_system_menu where id=menu_id) menu_name from t_system_role_right where role_id in (select role_id from t_system_role_user where per_id = '" + USERID.Replace("'", "''") + "')) role_right on menu.id=role_right.menu_id where menu.parent_id=" + App;
            }
            DataView dv = new DataView();
            dv=con.getdataview(sql,"aa");
            Pager1.RecordCount = dv.Count;
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            Pager1.SetPageGrid(dgrdRight);
            dgrdRight.DataSource = dv;
            dgrdRight.DataKeyField = "id";
            dgrdRight.DataBind();
        
        }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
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
		#endregion

        protected void ddlApp_SelectedIndexChanged(object sender, EventArgs e)
        {
             BindData(USERID, ddlApp.SelectedItem.Value);
            hdnDgChanged.Value = string.Empty;
        }
		
	}
}
