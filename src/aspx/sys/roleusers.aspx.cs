/*
 * Manages which people belong to one role, given by the roleid and rolename query values. Two
 * paged, sortable grids show members (gv_groupuser, bound by BindData1) and non-members
 * (gv_otheruser, bound by BindData2). Add and delete change t_system_role_user and then rebind
 * both grids, so a person moves from one grid to the other. The grids share the ViewState sort
 * keys, the saved search field and text, and the Session-held rownum and currentPage. So paging,
 * sorting or searching in one grid changes what the other shows on its next bind. Without a roleid
 * the page writes only a prompt and ends the response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace selraria.aspx.sys
{

	public class roleusers : pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label lblGroupName;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnRecentKey;
		protected System.Web.UI.WebControls.DropDownList dropListChosen;
		protected System.Web.UI.WebControls.TextBox txtChosen;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.GridView gv_groupuser;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnOtherKey;
		protected System.Web.UI.WebControls.DropDownList dropListChoosing;
		protected System.Web.UI.WebControls.TextBox txtChoosing;
		protected System.Web.UI.WebControls.Button btnQuery;
		protected System.Web.UI.WebControls.Button btnAdd;
		protected System.Web.UI.WebControls.GridView gv_otheruser;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;

		// set and retrieve result from the server
		public string roleid
		{
			get{
				object obj=this.ViewState["roleid"];
				if(obj==null) return "-1";
				else return (string)obj;
			}
			set {
				this.ViewState["roleid"]=value;
			}
		}

		public string rolename
		{
			get{
				object obj=this.ViewState["rolename"];
				if(obj==null) return "";
				else return (string)obj;
			}
			set {
				this.ViewState["rolename"]=value;
			}
		}

		/// <summary>
		/// Column name from the last search; it is put into the SQL text only after isSearchField
		/// accepts it.
		/// </summary>
		public string dropValue
		{
			get{
				object obj=this.ViewState["dropValue"];
				if(obj==null) return "";
				else return (string)obj;
			}
			set {
				this.ViewState["dropValue"]=value;
			}
		}

		public string txtConVal
		{
			get{
				object obj=this.ViewState["txtConVal"];
				if(obj==null) return "";
				else return (string)obj;
			}
			set {
				this.ViewState["txtConVal"]=value;
			}
		}
		private string condition="";
		private csqlcon  con=new csqlcon();
		protected selraria.modules.Pager Pager2;
	
		public string rownum
		{
			get
			{
				// Kept in Session, so the chosen page size lasts across requests in the same
				// session; the default is 5 rows.
				object _rownum= Session["rownum"];

				if(_rownum==null)
					return "5";
				else
					return _rownum.ToString();
	            
			}
			set
			{
	                
				Session["rownum"]=value;
			}
		}


		public  int currentPage
		{   //把当前页数放到Session中保存,当前页为0时,分页控件生成乱码
			get
			{
				object _currentPage=Session["currentPage"];
				if(_currentPage==null)
					return 1;
				else
					return (int)_currentPage;
			}
			set
			{
				Session["currentPage"]=value;
			}
		}

		protected selraria.modules.Pager Pager1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			Pager1.NavigationClick+=new System.EventHandler(this.Pager1_NavigationClick);
			Pager2.NavigationClick+=new System.EventHandler(this.Pager2_NavigationClick);
			// Both pagers are used only for navigation here, so their add, delete and modify
			// buttons and count label are hidden on every request.
			Pager1.btn_add.Visible=false;
			Pager1.btn_del.Visible=false;
			Pager1.btn_modify.Visible=false;
			Pager1.lb_num.Visible=false;

			Pager2.btn_add.Visible=false;
			Pager2.btn_del.Visible=false;
			Pager2.btn_modify.Visible=false;
			Pager2.lb_num.Visible=false;
			if(!IsPostBack)
			{
				// A missing roleid query value stores null, which the getter turns into "-1", so
				// the request takes the branch below.
				roleid=this.Page.Request.Params["roleid"];
				rolename=this.Page.Request.Params["rolename"];
				
				if(roleid=="-1") 
				{
					string tmp="<font size=2 Font-Bold=True><strong><center>请从左边列表选择角色</font>";
					this.Page.Response.Write(tmp);
					// Response.End stops the request here, so neither grid is bound or rendered.
					this.Page.Response.End();
				}
				else
				{
					this.ViewState["SortOrder"] = "id";
					this.ViewState["OrderDire"] = "Desc";
					// The role name comes from the query string, so it is HTML-encoded before
					// display.
					lblGroupName.Text=HttpUtility.HtmlEncode(rolename);
					BindData1();
					BindData2();

				}
			}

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
		
		private void Pager1_NavigationClick(object sender,EventArgs e)
		{
			rownum=Pager1.listRowNum.SelectedValue ;
			// Both pagers write the same Session values, so paging in Pager1 also changes the page
			// Pager2 uses on its next bind.
			currentPage=int.Parse(Pager1.ddl_page.SelectedValue);
			Pager1.PageSize = int.Parse(rownum);
			Pager1.CurrentPageIndex = currentPage;
			BindData1();
		}
		private void Pager2_NavigationClick(object sender,EventArgs e)
		{
			rownum=Pager2.listRowNum.SelectedValue ;
			currentPage=int.Parse(Pager2.ddl_page.SelectedValue);
			Pager2.PageSize = int.Parse(rownum);
			Pager2.CurrentPageIndex = currentPage;
			BindData2();
		}

		private bool isSearchField(string value)
		{
			if(value==null) return false;
			// Accepts a column name only if it is an item value in one of the two search lists, so
			// only list values can be concatenated into the query; null is rejected.
			return dropListChosen.Items.FindByValue(value)!=null || dropListChoosing.Items.FindByValue(value)!=null;
		}

		private void BindData1()
		{
			// With field per_name and text "li" this appends " and per_name like
			// '%'+@txtConVal+'%'", a substring match done by SQL Server.
			if(txtConVal=="" || txtConVal==null || !isSearchField(dropValue)) condition="";
			else condition=" and "+dropValue+" like '%'+@txtConVal+'%'";

			// Members are persons whose per_id appears in t_system_role_user for @roleid, joined
			// to their department.
			string sqlstr="select p.id,p.per_id,p.per_name,p.dept_id,p.duty,d.dept_name  from t_system_person p,t_system_department d where p.dept_id=d.id and p.per_id in (select per_id from t_system_role_user where role_id=@roleid) "+condition;
			DataView dv=new DataView();
			try
			{
				// @txtConVal is always supplied, even when condition is empty and the query does
				// not use it.
				dv=con.getdataview(sqlstr,"a",new SqlParameter("@roleid",roleid),new SqlParameter("@txtConVal",txtConVal));
			}
			catch
			{
				ShowMessage("没有相关数据!");
				return; 
			}

			string strsort = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];
			dv.Sort = strsort;

			// The record count, page size and page go into the pager before the grid is handed to
			// it.
			Pager1.RecordCount=dv.Count;
			Pager1.PageSize = int.Parse(rownum);
			Pager1.CurrentPageIndex = currentPage;
			Pager1.SetPageGridView(gv_groupuser);

			gv_groupuser.DataSource=dv;
			gv_groupuser.DataKeyNames=new string[] {"id"};
			gv_groupuser.DataBind();

		}

		private void BindData2()
		{
			if(txtConVal=="" || txtConVal==null || !isSearchField(dropValue)) condition="";
			else condition=" and "+dropValue+" like '%'+@txtConVal+'%'";

			// Same query as BindData1 but with not in, so the two grids split persons into members
			// and non-members of the role.
			string sqlstr="select p.id,p.per_id,p.per_name,p.dept_id,p.duty,d.dept_name  from t_system_person p,t_system_department d where p.dept_id=d.id and p.per_id not in (select per_id from t_system_role_user where role_id=@roleid) "+condition;
			DataView dv=new DataView();
			try
			{
				dv=con.getdataview(sqlstr,"a",new SqlParameter("@roleid",roleid),new SqlParameter("@txtConVal",txtConVal));
			}
			catch
			{
				ShowMessage("没有相关数据!");
				return; 
			}

			string strsort = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];
			dv.Sort = strsort;

			Pager2.RecordCount=dv.Count;
			Pager2.PageSize = int.Parse(rownum);
			Pager2.CurrentPageIndex = currentPage;
			Pager2.SetPageGridView(gv_otheruser);

			gv_otheruser.DataSource=dv;
			gv_otheruser.DataKeyNames=new string[] {"id"};
			gv_otheruser.DataBind();

		}



		protected void btnDelete_Click(object sender, System.EventArgs e)
		{

			string ls="";
			string key = hdnRecentKey.Value;

			// hdnRecentKey holds the comma-separated per_id values selected on the client.
			string[] arr=key.Split(',');
			if(key=="") 
			{
				ShowMessage("请选择人员!");
			}
			else
			{
				List<SqlParameter> parms=new List<SqlParameter>();
				parms.Add(new SqlParameter("@roleid",roleid));
				string keys="";
				for(int i=0;i<arr.Length;i++)
				{
					// For "12,34" this gives keys "@p0,@p1" with @p0=12 and @p1=34, so the IN list
					// is parameterised; spaces and single quotes around each value are trimmed
					// off.
					keys=keys+(i>0?",":"")+"@p"+i.ToString();
					parms.Add(new SqlParameter("@p"+i.ToString(),arr[i].Trim().Trim('\'')));
				}
				
				ls="delete from t_system_role_user where role_id=@roleid and per_id in ("+keys+") ";
				try
				{
					con.executesql(ls,parms.ToArray());
					ShowMessage("删除成功!");
				}
				catch
				{
					ShowMessage("删除失败!");
				}
				finally
				{
					con.sqlcon.Close();
				}
				// Both grids are rebound whether the delete succeeded or failed.
				BindData1();
				BindData2();
			}

		}

		protected void btnAdd_Click(object sender, System.EventArgs e)
		{
			#region add
			// The inserts are gathered into one begin ... end batch and sent as a single command.
			string ls="begin ";
			//如果aspx端是用逗号隔开
			string key = tbhSelectID.Value;
			
			string[] arr=key.Split(',');
			if(key=="") 
			{
				ShowMessage("请选择人员!");
			}
			else
			{
				List<SqlParameter> parms=new List<SqlParameter>();
				parms.Add(new SqlParameter("@roleid",roleid));
				for(int i=0;i<arr.Length;i++)
				{
					// For "12,34" the batch becomes begin insert ... values(@roleid,@p0) insert
					// ... values(@roleid,@p1) end.
					ls=ls+" insert into t_system_role_user(role_id,per_id) values(@roleid,@p"+i.ToString()+") ";
					parms.Add(new SqlParameter("@p"+i.ToString(),arr[i].Trim().Trim('\'')));
				}
				try
				{
					con.executesql(ls+" end ",parms.ToArray());
					ShowMessage("操作成功!");
				}
				catch
				{
					// On failure the grids are not rebound, so they still show the state from
					// before the click.
					ShowMessage("操作失败!");
					return;
				}
				
				BindData1();
				BindData2();


			}

			#endregion
			
		}


		private void dgrdGroupUser_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
		}

		private void dgrdOtherUser_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
		}

		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			// The search field and text are stored before they are checked, so a rejected search
			// still replaces the saved filter; an empty text then means no filter on the next
			// bind.
			dropValue = dropListChosen.SelectedValue;
			txtConVal= txtChosen.Text;

			if(dropValue!="" && dropValue!=null)
			{
				if(txtConVal=="" || txtConVal==null)
				{
					ShowMessage("请输入条件!");
					return;
				}
			}		

			// Only the member grid is rebound, although the stored filter also applies to the
			// other grid's next bind.
			BindData1();

		}

		protected void btnQuery_Click(object sender, System.EventArgs e)
		{
			dropValue = dropListChoosing.SelectedValue;
			txtConVal= txtChoosing.Text;

			if(dropValue!="" && dropValue!=null)
			{
				if(txtConVal=="" || txtConVal==null)
				{
					ShowMessage("请输入条件!");
					return;
				}
			}		

			// Only the non-member grid is rebound here, with the filter now shared by both grids.
			BindData2();

		}

		protected void gv_groupuser_Sorting(object sender, GridViewSortEventArgs e)
		{
			string sortExpression = e.SortExpression;

			// Shares SortOrder and OrderDire with the other grid, so a click here also changes how
			// the other grid is sorted when it is next bound.
			if(this.ViewState["SortOrder"].ToString() == sortExpression) 
			{
				if((string)this.ViewState["OrderDire"] == "Desc")
					this.ViewState["OrderDire"] = "ASC";
				else
					this.ViewState["OrderDire"] = "Desc";
			}
			else
			{
				this.ViewState["SortOrder"] = e.SortExpression;
			}

			// Only this grid's headers are updated with the arrow; the other grid's headers keep
			// what they showed.
			foreach(DataControlField col in gv_groupuser.Columns)
			{
				col.HeaderText = col.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
				if(col.SortExpression == e.SortExpression)
				{
					if(this.ViewState["OrderDire"].ToString() == "Desc")
						col.HeaderText = col.HeaderText + "▼";
					else
						col.HeaderText = col.HeaderText + "▲";
				}
			}

			BindData1();
		}

		protected void gv_otheruser_Sorting(object sender, GridViewSortEventArgs e)
		{
			string sortExpression = e.SortExpression;

			if(this.ViewState["SortOrder"].ToString() == sortExpression) 
			{
				if((string)this.ViewState["OrderDire"] == "Desc")
					this.ViewState["OrderDire"] = "ASC";
				else
					this.ViewState["OrderDire"] = "Desc";
			}
			else
			{
				this.ViewState["SortOrder"] = e.SortExpression;
			}

			foreach(DataControlField col in gv_otheruser.Columns)
			{
				col.HeaderText = col.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
				if(col.SortExpression == e.SortExpression)
				{
					if(this.ViewState["OrderDire"].ToString() == "Desc")
						col.HeaderText = col.HeaderText + "▼";
					else
						col.HeaderText = col.HeaderText + "▲";
				}
			}

			BindData2();
		}
	}
}
