/*
 * Reports patrol completion rates from t_patrol_record, grouped by date, department, class and
 * route. The first request fills the class and route filters, sets both dates to today, and sets
 * the sort to patrol_date descending. DataGridDataBind builds the WHERE text from the filters,
 * runs the grouped query, sorts a DataView using the ViewState sort keys and pages it with Pager1.
 * It also caches the view under the user id for five minutes. Searching, sorting and pager
 * navigation all rebind through that same method.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace selraria.aspx.tj
{
	public class patrol_dw : pagebase
	{
		protected selraria.modules.Pager Pager1;

		csqlcon con = new csqlcon();
		public string msg="";
		public string url="";
		public string condition="";
		public string sql="";
		/// <summary>
		/// Filter text built fresh per request, because a new page instance starts it empty.
		/// </summary>
		public string swhere="";


		public string sid="";

	


		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.HtmlControls.HtmlInputText txtsdate;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.HtmlControls.HtmlInputText txtedate;
		protected System.Web.UI.WebControls.DropDownList ddl_class;
		protected System.Web.UI.WebControls.DropDownList ddl_route;
		protected System.Web.UI.WebControls.Label lb_dept;
		protected System.Web.UI.WebControls.TextBox tb_dept;
		protected System.Web.UI.WebControls.Button btn_dept;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.Button btn_exp_all;
		protected System.Web.UI.WebControls.GridView gdv;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd_dept_id;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Event wiring is not persisted, so the pager handler is attached again on every
			// request, postbacks included.
			Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
			
			Pager1.btn_add.Visible=false;
			Pager1.btn_del.Visible=false;
			Pager1.btn_modify.Visible=false;
			
			if(!IsPostBack)
			{
				bind_class();
				bind_route();
				txtsdate.Value=System.DateTime.Now.ToString("yyyy-MM-dd");
				txtedate.Value=System.DateTime.Now.ToString("yyyy-MM-dd");
				this.ViewState["SortOrder"] = "patrol_date";
				this.ViewState["OrderDire"] = "desc";			
				DataGridDataBind();
			}
		}

		private void bind_class()
		{
			sql="select * from t_system_baseinfo where info_type='班次'";
			System.Data.DataTable dt=con.getdatatable(sql,"a");
			ddl_class.DataSource=dt;
			ddl_class.DataTextField="info_name";
			ddl_class.DataValueField="id";
			ddl_class.DataBind();
			ddl_class.Items.Insert(0,new ListItem("=班次=",""));
		}
		private void bind_route()
		{
			sql="select * from t_system_baseinfo where info_type='巡检路线' order by sort_id";
			System.Data.DataTable dt=con.getdatatable(sql,"a");
			ddl_route.DataSource=dt;
			ddl_route.DataTextField="info_name";
			ddl_route.DataValueField="id";
			ddl_route.DataBind();
			ddl_route.Items.Insert(0,new ListItem("=路线=",""));
		}
		private void Pager1_NavigationClick(object sender, EventArgs e)
		{
			// Takes the page size and page index chosen in the pager, then rebinds.
			rownum=Pager1.listRowNum.SelectedValue;
			currentPage = int.Parse(Pager1.ddl_page.SelectedValue);
			Pager1.PageSize = int.Parse(rownum);
			Pager1.CurrentPageIndex = currentPage;
			DataGridDataBind();
		}
		private static bool isnum(string s)
		{
			decimal v;
			return s!=null && decimal.TryParse(s,
				System.Globalization.NumberStyles.AllowLeadingWhite|System.Globalization.NumberStyles.AllowTrailingWhite|
				System.Globalization.NumberStyles.AllowLeadingSign|System.Globalization.NumberStyles.AllowDecimalPoint,
				System.Globalization.CultureInfo.InvariantCulture,out v);
		}
		private void DataGridDataBind()
		{
			string sdate=txtsdate.Value.Replace("'","''");
			// The time suffix makes the range cover the whole end day. Because of this suffix
			// edate is never empty, so the date filter depends only on the start date being
			// filled.
			string edate=txtedate.Value.Replace("'","''")+" 23:59:59";
			if (sdate!="" && edate!="")
			{
				swhere=swhere+" and patrol_date between '"+sdate+"' and  '"+edate+"' ";
			}
			// Class, route and department ids are added unquoted, so each is used only when
			// non-empty and numeric. An empty selection applies no filter.
			if (ddl_class.SelectedValue!="" && isnum(ddl_class.SelectedValue))
			{
				swhere=swhere+" and class_id="+ddl_class.SelectedValue+"";
			}
			if (ddl_route.SelectedValue!="" && isnum(ddl_route.SelectedValue))
			{
				swhere=swhere+" and route_id="+ddl_route.SelectedValue+"";
			}
			string deptid=hd_dept_id.Value;
			if(deptid!="" && isnum(deptid))
			{
				swhere=swhere+" and dept_id="+deptid;
			}

			// The rate dwl is sum(patrol_num) divided by times×route_eq_num, rounded to
			// decimal(10,2) and then multiplied by 100. For example, 45 patrols against 2×30 gives
			// 0.75, which becomes 75.00. The SQL order by class_id is replaced by the DataView
			// sort below.
			sql="select patrol_date,"+
				"dept_id,(select dept_name from t_system_department where id=dept_id) dept_name,"+
				"class_id,(select info_name from t_system_baseinfo where id=class_id) class_name,"+
				"route_id,(select info_name from t_system_baseinfo where id=route_id) route_name,"+
				"r.times,r.route_eq_num,r.times*r.route_eq_num total,sum(patrol_num) patrolnum,"+
				"convert(decimal(10,2),convert(float,sum(patrol_num))/convert(float,r.times*r.route_eq_num ))*100 as dwl  "+
				" from t_patrol_record r where r.route_eq_num_total<>0 "+swhere+" group by patrol_date,dept_id,class_id,route_id,times,route_eq_num order by class_id ";


			DataView dv=new DataView();
			try
			{
				// Any query failure shows the no-data message and leaves the grid as it was.
				dv=con.getdataview(sql,"a");
			}
			catch
			{
				ShowMessage("没有相关数据!");
				return;
			}
			// For example, "patrol_date desc".
			string sortstring=(string)ViewState["SortOrder"] + " " + (string)ViewState["OrderDire"];
			dv.Sort=sortstring;
			
			Pager1.RecordCount = dv.Count;
			Pager1.PageSize = int.Parse(rownum);
			Pager1.CurrentPageIndex =currentPage;
			Pager1.SetPageGridView(gdv);
			gdv.DataSource =dv;
			gdv.DataKeyNames =new string[]{"patrol_date"};
			gdv.DataBind();
			// Absolute five-minute expiry with no sliding window. The key is the user id, so each
			// user keeps only their latest result.
			this.Context.Cache.Insert(per.Userid,dv,null,DateTime.Now.AddMinutes(5), TimeSpan.Zero);
		}

		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			DataGridDataBind();
		}

		protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
		{
			string strSortExpression = e.SortExpression;
			// Clicking the column already sorted flips between "Desc" and "ASC". Clicking a new
			// column keeps the current direction.
			if(this.ViewState["SortOrder"].ToString()==strSortExpression)		
			{   
				if((string)ViewState["OrderDire"]=="Desc")
					this.ViewState["OrderDire"]="ASC";
				else
					this.ViewState["OrderDire"]="Desc";
			}
			else
			{
				this.ViewState["SortOrder"] = e.SortExpression;
			}

			//改变列表头文字，用于显示当前排序列排序状态
			foreach(DataControlField column in gdv.Columns) 
			{
				// Arrows are stripped from every header first, so only the sorted column shows
				// one.
				column.HeaderText=column.HeaderText.Replace("▼",string.Empty).Replace("▲",string.Empty);
				if(column.SortExpression==e.SortExpression)
				{					
					if(this.ViewState["OrderDire"].ToString()=="Desc")
						column.HeaderText=column.HeaderText+"▼";
					else
						column.HeaderText=column.HeaderText+"▲";
				}
			}
			DataGridDataBind();
		}

		protected void gdv_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				// Each data row passes the grid id and the hidden field id to the client-side
				// row-click function.
				e.Row.Attributes.Add("onclick","OnRowClick('gdv','hd','')");
			}
		}

		protected void btn_exp_all_Click(object sender, System.EventArgs e)
		{
			// Passing true ends the current response immediately after the redirect.
			Response.Redirect("../ExpExcel.aspx?Tit=巡检到位率",true);
		}
	}
}
