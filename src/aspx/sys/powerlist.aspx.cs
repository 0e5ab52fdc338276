/*
 * Shows which roles a chosen person holds and which menu rights those roles grant. The person
 * arrives as the USERID query value on the first request and is kept in ViewState. Page size and
 * page number live in Session, so they persist for the user across pages. BindData refreshes both
 * grids on first load, on pager navigation and when the application list changes, and the shared
 * Pager1 control is reconfigured before each grid is bound.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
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
		protected System.Web.UI.WebControls.DataGrid dgrdRight;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnDgChanged;
		
		/// <summary>
		/// Database helper; the reader opened in Page_Load is closed along with con.sqlcon right
		/// after use.
		/// </summary>
		csqlcon con=new csqlcon();
		/// <summary>
		/// Person key from the query string, kept in ViewState so postbacks keep showing the same
		/// person.
		/// </summary>
		public string USERID  
		{
			get{
				object obj=this.ViewState["USERID"];
				if(obj==null) return string.Empty;
				else return (string)obj;
			}
			set {
				this.ViewState["USERID"]=value;
			}
		}
		//用户选择的每页显示的行数
		//把该变量写在session中可以单个用户记录
		
		public string rownum
		{
			// Page size as a string; with no session value it reads "10", which BindRoleRight
			// parses with int.Parse.
			get
			{
				object _rownum= Session["page"];

				if(_rownum==null)
					return "10";
				else
					return _rownum.ToString();
	            
			}
			set
			{
	                
				Session["page"]=value;
			}
		}
	
		public  int currentPage
		{   //把当前页数放到Session中保存,当前页为0时,分页控件生成乱码
			get
			{
				object _currentPage=Session["CurrentPageIndex"];
				// A missing session value reads as page 1.
				if(_currentPage==null)
					return 1;
				else
					return (int)_currentPage;
			}
			set
			{
				Session["CurrentPageIndex"]=value;
			}
		}
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The handler is attached on every request, postbacks included, because event wiring
			// is not kept between requests.
			Pager1.NavigationClick+=new EventHandler(this.Pager1_NavigationClick);
			// The pager's editing buttons are hidden because this page only lists data.
			Pager1.btn_add.Visible=false;
			Pager1.btn_del.Visible=false;
			Pager1.btn_modify.Visible=false;
			Pager1.btn_Save.Visible=false;
			Pager1.btn_Cancel.Visible=false;
			
			if(!Page.IsPostBack)
			{	
				//1.get url							
				if(this.Page.Request.QueryString["USERID"]==null)
				{
					// Without a person, the page writes a prompt and ends the response, so nothing
					// else renders.
					string tmp="<font size=2 Font-Bold=True><strong><center>请从左边列表选择人员</font>";
					this.Page.Response.Write(tmp);
					this.Page.Response.End();
				}
				else
				{
					//2.get userkey 
					USERID=this.Page.Request.QueryString["USERID"];
					//3.set viewstate and label
					SqlDataReader dr_usershow;
					// per_id is passed as a parameter; if no person matches, the name label keeps
					// its current text.
					dr_usershow=con.getdatareader("select per_name from t_system_person where per_id=@per_id",new SqlParameter("@per_id",USERID));
					if (dr_usershow.Read())
					{
						lblUserName.Text=dr_usershow["per_name"].ToString();
					}
					dr_usershow.Close();
					con.sqlcon.Close();

					//4.bind group
					BindAppList();
					//5.bind right list
					BindData(USERID,ddlApp.SelectedItem.Value);

				}
			}
			
		}
		
		/// <summary>
		/// Lists top-level menus (parent_id 0) as applications and adds an entry with value "0" at
		/// index 0, which is selected on first load so that all menus are shown.
		/// </summary>
		private void BindAppList()
		{
			DataSet dsRight=con.getdataset("select ID,MENU_NAME,parent_id from t_system_menu where parent_id=0");
			ddlApp.DataSource=dsRight;
			ddlApp.DataTextField="MENU_NAME";
			ddlApp.DataValueField="ID";
			ddlApp.DataBind();
			ddlApp.Items.Insert(0,new ListItem("所有","0"));
		}

		/// <summary>
		/// Groups are bound before rights; both set Pager1.RecordCount, so the count left on the
		/// pager is the rights count.
		/// </summary>
		private void BindData(string strUserKey,string App)
		{
			BindGroup(strUserKey);
			BindRoleRight(strUserKey,App);
		}
		
		private void BindGroup(string userid)
		{
			// Roles are the t_system_baseinfo rows whose id appears among this person's role_id
			// values in t_system_role_user.
			string strSql="select * from t_system_baseinfo where id in (select role_id from t_system_role_user where per_id=@per_id)";

			DataView dv=new DataView();
			dv=con.getdataview(strSql,"a",new SqlParameter("@per_id",userid));
			Pager1.RecordCount=dv.Count;
			Pager1.SetPageGrid(dgGroup);
			dgGroup.DataSource=dv;
			dgGroup.DataKeyField="id";
			dgGroup.DataBind();
		}
		
		/// <summary>
		/// Saves the chosen page size and page in Session before rebinding, so later requests use
		/// them too; picking 20 rows and page 3 stores "20" and 3.
		/// </summary>
		private void Pager1_NavigationClick(object sender,EventArgs e)
		{
			rownum=Pager1.listRowNum.SelectedValue ;
			currentPage=int.Parse(Pager1.ddl_page.SelectedValue);
			Pager1.PageSize = int.Parse(rownum);
			Pager1.CurrentPageIndex = currentPage;
			BindData(USERID,ddlApp.SelectedItem.Value);
		}

		private void BindRoleRight(string strUserKey,string App)
		{
			string strSql="";
			// "0" means all applications and returns every menu row; otherwise only menus whose
			// parent_id equals the chosen application ID are returned.
			if(App=="0")
			{
				// The left outer join keeps every menu even when none of the person's roles grants
				// it; such rows carry null role_right columns, and a menu granted by two roles
				// appears twice.
				strSql="select * from t_system_menu menu LEFT OUTER JOIN "+
					"(select id,menu_id,role_id,if_modify,if_query,(select menu_name from t_system_menu where id=menu_id) menu_name from t_system_role_right where role_id in (select role_id from t_system_role_user where per_id = @per_id)) role_right"+
					" on menu.id=role_right.menu_id";
			}
			else
			{
				strSql="select * from t_system_menu menu LEFT OUTER JOIN "+
					"(select id,menu_id,role_id,if_modify,if_query,(select menu_name from t_system_menu where id=menu_id) menu_name from t_system_role_right where role_id in (select role_id from t_system_role_user where per_id = @per_id)) role_right"+
					" on menu.id=role_right.menu_id where menu.parent_id=@App";
			}
			

			DataView dv=new DataView();
			// @per_id is filled from the USERID property.
			dv=con.getdataview(strSql,"aa",new SqlParameter("@per_id",USERID),new SqlParameter("@App",App));

			// Page size and index come from the Session-backed properties, so a size chosen
			// earlier carries over.
			Pager1.RecordCount=dv.Count;
			Pager1.PageSize = int.Parse(rownum);
			Pager1.CurrentPageIndex = currentPage;
			Pager1.SetPageGrid(dgrdRight);

			dgrdRight.DataSource=dv;
			dgrdRight.DataKeyField="id";
			dgrdRight.DataBind();
			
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
		/// Rebinds both grids for the newly chosen application and clears the hidden field
		/// hdnDgChanged.
		/// </summary>
		protected void ddlApp_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			//取控件值时使用SelectedItem.Value,不要使用SelectedValue(myDropList.Text)
			BindData(USERID,ddlApp.SelectedItem.Value);
			hdnDgChanged.Value=string.Empty;
		}
		
	}
}
