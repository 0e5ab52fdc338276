/*
 * Lists each person's yearly leave allowances, joined with the person, department and leave type
 * tables. The list supports a keyword filter, a department filter, column sorting, paging through
 * Pager1, inline editing and deletion. DataGridDataBind is the single place that builds the query
 * from the filter controls. It sorts the DataView by the ViewState sort keys, configures the pager
 * and binds gdv. Every handler that changes the filter, sort, page or data calls it again
 * afterwards.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;


namespace selraria.aspx.jq
{
	public partial class person_holiday : pagebase
	{
	
		
		csqlcon con=new csqlcon();
		/// <summary>
		/// Extra AND clauses added to the base join; rebuilt from the controls on every bind.
		/// </summary>
		private string swhere="";
		private string swhere0="";
		private string sql="";
		public string msg="";
		public string url="";
		public SqlConnection tempcon=new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["SqlConn"].ToString());

		public string id//记录编号
		{
			get
			{
				object o=ViewState["id"];
				if(o==null)
					return "";
				else return (string)o;
			}
			set
			{
				ViewState["id"]=value;
			}
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Event wiring is not kept across postbacks, so the handler is attached on every
			// request before the pager can raise NavigationClick.
			Pager1.NavigationClick+=new System.EventHandler(Pager1_NavigationClick);
			Pager1.btn_modify.Visible=false;

			// 在此处放置用户代码以初始化页面
			if(!IsPostBack)
			{
				//得到组件显示参数	
				//角色信息
				rolelist=this.get_role_list();
				//得到登录人
				curperid=this.per.Userid;
				curdeptid=this.per.Deptid;
				manager_dept_id=per.Managerdeptid;
				manager_per_id=per.Managerperid;
		
				// A filter passed in the URL is copied into the controls, because DataGridDataBind
				// reads the filter only from the controls.
				tj=Request.Params["tj"];
				txtvalue=Request.Params["txtvalue"];
		
				if(txtvalue!=""&&txtvalue!=null)
				{
					tb_value.Text=txtvalue;
					ddl_tj.SelectedValue=tj;
					
				}

			
			
				// Sort keys are DataView column names, so they must match the aliases in the
				// select; the default is the 工号 column, ascending.
				ViewState["SortOrder"]="工号";
				ViewState["OrderDire"]="asc";

				DataGridDataBind();
			}
			Session["title"]="员工假期信息";
		}


		private void DataGridDataBind()
		{
			tj=ddl_tj.SelectedValue;
			txtvalue=tb_value.Text;

			
			if(txtvalue==""||txtvalue==null)
				swhere="";
			else
			{
				// tj is the selected column expression and goes in unquoted; the text has its
				// quotes doubled and is wrapped in % so it matches anywhere in the column.
				swhere=" and "+tj+" like '%"+txtvalue.Replace("'","''")+"%'";
			}

			string dept=hd_dept_id.Value;
			// Only comma-separated digits such as "3,12" are accepted; any other value drops the
			// department filter.
			if(dept!="" && !Regex.IsMatch(dept,"^[0-9]+(,[0-9]+)*$"))
				dept="";

			if(dept!="")
			{
				// sid is cleared and filled by getalldeptid, and the selected ids are always
				// appended. For example, sid "5,6" with dept "3" gives "5,6,3".
				sid="";
				getalldeptid(dept);
				if(sid=="")
					sid=dept;
				else
					sid=sid+","+dept;

				swhere+=" and p.dept_id in ("+sid+") ";
			}




		
			// Remaining days and times are totals minus used. h.id is selected so it can serve as
			// the grid's data key.
			string sql="select h.id,h.per_id 工号,p.per_name 姓名,d.dept_name 部门,"+
				" h.nian 年度,b.info_name 假期类型,h.hd_days 总天数,h.hd_times 总次数,h.use_days 已用天数,"+
				" h.use_times 已用次数,(h.hd_days-h.use_days) 剩余天数,(h.hd_times-h.use_times)  剩余次数,"+
				" h.s_date 起始日,h.e_date 截止日,SUBSTRING(h.memo,1,5) 备注,h.hd_id "+
				" from t_person_holiday h,t_system_person p,t_system_department d,t_system_baseinfo b " +
				" where h.per_id=p.per_id and d.id=p.dept_id and b.id=h.hd_id "+swhere;
			DataView dv=new DataView();
			// Any query failure shows the no-data message and leaves the grid as it was.
			try
			{
				dv=con.getdataview(sql,"a");
			}
			catch
			{
				ShowMessage("没有相关数据!");
				return;
			}
			//保存排序
			string order=(string)ViewState["SortOrder"]+" "+(string)ViewState["OrderDire"];
			// The direction starts as "asc" and becomes "ASC" or "DESC" after toggling;
			// DataView.Sort accepts either case.
			dv.Sort=order;

			// The pager is configured before binding; rownum must parse as an int.
			Pager1.RecordCount=dv.Count;
			Pager1.PageSize=int.Parse(rownum);
			Pager1.CurrentPageIndex=currentPage;
			Pager1.SetPageGridView(gdv);
			

			gdv.DataSource=dv;
			gdv.DataKeyNames=new string[]{"id"};
			// After binding, the same view is cached under curperid with an absolute 20-minute
			// expiry (TimeSpan.Zero means no sliding expiry).
			gdv.DataBind();

			//缓存
			this.Context.Cache.Insert(curperid,dv,null,System.DateTime.Now.AddMinutes(20),System.TimeSpan.Zero);
		}

		private void Pager1_NavigationClick(object sender, System.EventArgs e)
		{
			// Pager1.msg picks the action: add opens a blank edit dialog, del deletes the checked
			// ids, modify opens the selected row, and anything else is a page or page-size change.
			if(Pager1.msg=="add")
			{
                
				url="../showModal.aspx?url=jq/person_holiday_edit.aspx";
			}
			else if(Pager1.msg=="del")
			{
				// tbhSelectID holds the checked record ids separated by commas; it is cleared
				// after the delete and rebind.
				string record=tbhSelectID.Value;
				if(record=="")
				{
					ShowMessage("请选择要删除的记录!");
				}
				else
				{
					
					delrecord(record);
				
					DataGridDataBind();
					tbhSelectID.Value="";
				}
			}
			else if(Pager1.msg=="modify")
			{
				// hd holds the key of the last clicked row, written by the OnRowClick handler
				// attached in gdv_RowDataBound.
				string id=hd.Value;
				if(id=="")
				{
					ShowMessage("请选择一条记录!");
				}
				else
				{
					url="../showModal.aspx?url=jq/person_holiday_edit.aspx?id="+id;
					hd.Value="";
				}
			}
			else
			{

				// The page size and page index are read from the pager's own dropdowns, then the
				// grid is rebound.
				rownum=Pager1.listRowNum.SelectedValue;
				currentPage=int.Parse(Pager1.ddl_page.SelectedValue);
				Pager1.PageSize=int.Parse(rownum);
				Pager1.CurrentPageIndex=currentPage;

				DataGridDataBind();
			}
		
		}

		private void delrecord(string str)//删除一条记录
		{
			// Only ids made of digits and commas, such as "4,9,15", reach the delete; null or
			// anything else reports failure without touching the database.
			if(str==null||!Regex.IsMatch(str,"^[0-9]+(,[0-9]+)*$"))
			{
				ShowMessage("删除失败!");
				return;
			}
			string sql=" delete from t_person_holiday where id in ("+str+")";
			try
			{
				con.executesql(sql);
				ShowMessage("删除成功!");
			}
			catch
			{
				ShowMessage("删除失败!");
			
			}

		}

		//判断是否为数字
		private bool isnumber(string s)
		{
			// Trims the input, then accepts an optional minus sign, digits and an optional
			// fraction: "-3" and "2.5" pass, ".5" and "3." fail.
			return s!=null && Regex.IsMatch(s.Trim(),"^-?[0-9]+(\\.[0-9]+)?$");
		}


		protected void bntQuery_Click(object sender, System.EventArgs e)
		{
			DataGridDataBind();
		}

		protected void gdv_Sorting(object sender, System.Web.UI.WebControls.GridViewSortEventArgs e)
		{
			string sByName=e.SortExpression;
			// Clicking the current sort column flips the direction. A new column keeps the current
			// direction, so after DESC on 姓名, clicking 部门 sorts 部门 descending.
			if(((string)ViewState["SortOrder"])==sByName)
			{
				if(((string)ViewState["OrderDire"])=="DESC")
					ViewState["OrderDire"]="ASC";
				else
					ViewState["OrderDire"]="DESC";
			}
			else
			{
				ViewState["SortOrder"]=e.SortExpression;
			}

			DataGridDataBind();
		}

		protected void gdv_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
		{
			if(e.Row.RowType==DataControlRowType.DataRow)
			{
				// The key comes from DataKeyNames "id". A click stores it in hd, and a double
				// click opens the edit page for that id.
				string keyvalue=gdv.DataKeys[e.Row.RowIndex].Value.ToString();
				e.Row.Attributes.Add("onclick","chkSelected();OnRowClick('gdv','hd','"+keyvalue+"')");


				string reurl="jq/person_holiday_edit.aspx";
				e.Row.Attributes.Add("ondblclick","Ondbclk('"+reurl+"','"+keyvalue+"')");
			}
			//行编辑，初始化假期类型的下拉菜单
			if(((DropDownList)e.Row.FindControl("ddl_hd"))!=null)
			{
				// The dropdown exists only in the row being edited. For that row the leave types
				// are queried and the current type is selected from hd_hd; SelectedValue throws if
				// that id is not in the list.
				DropDownList ddl=(DropDownList)e.Row.FindControl("ddl_hd");
				//初始化假期类型下拉菜单
				sql="select id,info_name from t_system_baseinfo where info_type='假期类型' order by id";
				DataTable tb1=con.getdatatable(sql,"a");
				ddl.DataSource=tb1;
				ddl.DataTextField="info_name";
				ddl.DataValueField="id";
				ddl.DataBind();

				//设置该员工的假期类型
				ddl.SelectedValue=((HiddenField)e.Row.FindControl("hd_hd")).Value;
	
			}



		}

		//导入
		protected void btn_imp_Click(object sender, System.EventArgs e)
		{
		
			// url is set for the import dialog and the grid is rebound.
			url="../showModal.aspx?url=jq/imp_person_holiday.aspx";
			DataGridDataBind();
		}

		//导出
		protected void btn_exp_all_Click(object sender, System.EventArgs e)
		{
			// Passing true ends the response, so nothing after the redirect runs.
			Response.Redirect("../ExpExcel.aspx?Tit=员工假期",true);
		}

		protected void btn_modify_Click(object sender, System.EventArgs e)
		{
			int allnum=0;//修改条数
			int flagnum=0;//不成功条数
			string flagnum_str="";//未成功记录
			string resultstr="";
			string updatestr="";//修改语句
			// Every grid row is saved, not just edited ones. allnum is the 1-based row number, and
			// each row that fails the number check or the update adds ",n" to flagnum_str.
			for(int i=0;i<gdv.Rows.Count;i++)
			{
				GridViewRow grow=gdv.Rows[i];
				// Quotes are stripped rather than doubled in the text fields.
				string per_holidayid=((HiddenField)grow.Cells[0].FindControl("hdid")).Value.Replace("'","");//取得员工的假期Id
				string nian=((TextBox)grow.Cells[0].FindControl("tb_year")).Text.Replace("'","");
				string day=((TextBox)grow.Cells[0].FindControl("tb_days")).Text.Replace("'","");
				string times=((TextBox)grow.Cells[0].FindControl("tb_times")).Text.Replace("'","");
				string hd_id=((DropDownList)grow.Cells[0].FindControl("ddl_hd")).SelectedValue;
				string sdate=((TextBox)grow.Cells[0].FindControl("tb_sdate")).Text.Replace("'","");
				string edate=((TextBox)grow.Cells[0].FindControl("tb_edate")).Text.Replace("'","");
				string memo=((TextBox)grow.Cells[0].FindControl("tb_memo")).Text.Replace("'","");

				// The statement is built before validation but runs only if the days, times and
				// record id are numeric; hd_id comes from the dropdown without that check.
				updatestr="update t_person_holiday set nian='"+nian+"',hd_days="+day+",hd_times="+times+",hd_id="+hd_id+",s_date='"+sdate+"',e_date='"+edate+"',"+
					" memo='"+memo+"'  where id="+per_holidayid;
				allnum+=1;
				if(!isnumber(day)||!isnumber(times)||!isnumber(per_holidayid))
				{
					flagnum+=1;
					flagnum_str=flagnum_str+","+allnum.ToString();
					continue;
				}
				try
				{
					con.executesql(updatestr);
				}
				catch
				{
					flagnum+=1;
					flagnum_str=flagnum_str+","+allnum.ToString();
				}
			}
			if(flagnum==0)
			{
				resultstr="全部更新成功!";
			}
			else
			{
				// Example: with 5 rows and rows 2 and 5 failing, the message reports 3 saved, 2
				// failed, at ",2,5".
				resultstr="保存成功"+(allnum-flagnum)+"条,有"+flagnum+"条失败！分别在第"+flagnum_str+"行,请修改后再保存！";
			}

			ShowMessage(resultstr);
			// Leaving edit mode before rebinding shows the saved values read back from the
			// database.
			gdv.EditIndex=-1;
			DataGridDataBind();

		}
	}
}
