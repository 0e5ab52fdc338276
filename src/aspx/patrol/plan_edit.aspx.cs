/*
 * Creates or edits patrol plans in t_plan. New mode presets the department from the query. The
 * department, class and route hidden fields may each hold a comma-separated id list, and save
 * inserts one row per combination inside a single transaction. Edit mode loads the plan with its
 * names resolved by subqueries, disables the department and class pickers, and saves only times.
 * The id, isnew, deptid and deptname values are kept in ViewState across postbacks.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace selraria.aspx.patrol
{
	public class plan_edit : pagebase
	{
		protected selraria.modules.Pager Pager1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button btn_save;
		protected System.Web.UI.WebControls.Button btn_close;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.TextBox tb_dept;
		protected System.Web.UI.WebControls.Button btn_dept;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd_dept;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox tb_class;
		protected System.Web.UI.WebControls.Button btn_class;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd_class;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.TextBox tb_route;
		protected System.Web.UI.WebControls.Button btn_route;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd_route;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.TextBox tb_times;

		csqlcon con=new csqlcon();

		/// <summary>
		/// Key of the plan being edited, or "-1" in new mode. It is used in SQL only after isnum
		/// accepts it.
		/// </summary>
		public  string   id
		{
			get
			{
				object obj=this.ViewState["id"];
				if (obj==null) return "";
				return ((string)obj);
			}
			set
			{
				this.ViewState["id"]=value;
			}
		}


		public  bool  isnew
		{
			get
			{
				object obj=this.ViewState["isnew"];
				if (obj==null) return false;
				return ((bool)obj);
			}
			set
			{
				this.ViewState["isnew"]=value;
			}
		}

		public  string  deptid
		{
			get
			{
				object obj=this.ViewState["deptid"];
				if (obj==null) return string.Empty;
				return (string)obj;
			}
			set
			{
				this.ViewState["deptid"]=value;
			}
		}

		public  string  deptname
		{
			get
			{
				object obj=this.ViewState["deptname"];
				if (obj==null) return string.Empty;
				return (string)obj;
			}
			set
			{
				this.ViewState["deptname"]=value;
			}
		}

		public string msg="";
		public string url="";
		public string condition="";
		public string sql="";


		public string sid="";


		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				string mp=Request.Params["id"];
				// Carried in from the calling page so a new plan starts with that department
				// filled in.
				deptname=Request.Params["deptname"];
				deptid=Request.Params["deptid"];

				if (mp=="" || mp==null)
				{
					isnew=true;
					id="-1";
					hd_dept.Value=deptid;
					tb_dept.Text=deptname;
				}
				else
				{
					// The update statement changes only times, so the department and class pickers
					// are turned off while editing.
					btn_class.Enabled=false;
					btn_dept.Enabled=false;
					isnew=false;
					id=mp;
					show_plan(mp);
				}
			}
		}

		public void show_plan(string id)
		{
			// A non-numeric id loads nothing and leaves the form empty.
			if (!isnum(id)) return;
			// Subqueries turn dept_id, class_id and route_id into display names. A missing lookup
			// yields an empty name while the hidden id is still set.
			sql="select id,dept_id,(select dept_name from t_system_department where id=dept_id) deptname,"+
				"class_id,(select info_name from t_system_baseinfo where id=class_id) class_name,"+
				"route_id,(select info_name from t_system_baseinfo where id=route_id) route_name,"+
				"times from t_plan where id="+id;
			System.Data.SqlClient.SqlDataReader dr=con.getdatareader(sql);
			if (dr.Read())
			{
				tb_dept.Text=dr["deptname"].ToString();
				hd_dept.Value=dr["dept_id"].ToString();
				deptid=dr["dept_id"].ToString();

				tb_class.Text=dr["class_name"].ToString();
				hd_class.Value=dr["class_id"].ToString();

				hd_route.Value=dr["route_id"].ToString();
				tb_route.Text=dr["route_name"].ToString();

				tb_times.Text=dr["times"].ToString();
			}
			dr.Close();
			con.sqlcon.Close();
		}

		/// <summary>
		/// The same numeric check as on other pages. It accepts an optional sign, surrounding
		/// spaces and a decimal point; "" and null fail.
		/// </summary>
		private static bool isnum(string s)
		{
			decimal v;
			return s!=null && decimal.TryParse(s,
				System.Globalization.NumberStyles.AllowLeadingWhite|System.Globalization.NumberStyles.AllowTrailingWhite|
				System.Globalization.NumberStyles.AllowLeadingSign|System.Globalization.NumberStyles.AllowDecimalPoint,
				System.Globalization.CultureInfo.InvariantCulture,out v);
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

		protected void btn_save_Click(object sender, System.EventArgs e)
		{
			string times=tb_times.Text;
			// An empty count is saved as 0. Any other text must pass isnum.
			if (times=="") times="0";
			if (isnew)
			{
				// Builds the cross product of the three id lists. For example, departments "1,2",
				// class "5" and routes "7,8" give 2×1×2 = 4 insert statements. An empty field
				// splits into one empty string, which fails isnum and stops the save before
				// anything runs.
				string[] farr=hd_dept.Value.Split(',');
				string[] carr=hd_class.Value.Split(',');
				string[] rarr=hd_route.Value.Split(',');
				sql="";
				for(int i=0;i<farr.Length;i++)
				{
					for(int m=0;m<carr.Length;m++)
					{
						for(int n=0;n<rarr.Length;n++)
						{
							if (!isnum(farr[i]) || !isnum(carr[m]) || !isnum(rarr[n]) || !isnum(times))
							{
								ShowMessage("保存失败...!");
								return;
							}
							sql=sql+" insert into t_plan(dept_id,class_id,route_id,times) values("+farr[i].ToString()+","+carr[m].ToString()+","+
								rarr[n]+","+times+") ";
						}
					}
				}
				// With xact_abort on, a run-time error in any insert rolls back the whole
				// transaction, so either all combinations are stored or none.
				sql="set xact_abort on begin tran"+sql+"  if(@@ERROR<>0) begin rollback tran return end commit tran ";
				try
				{
					con.executesql(sql);
					// msg holds script text that alerts and closes the top window, not a
					// ShowMessage call.
					msg="alert('增加成功!');window.top.close();";
					isnew=false;
				}
				catch (Exception)
				{
					ShowMessage("保存失败...!");
				}
				finally 
				{
					con.sqlcon.Close();
				}
			}
			else// 更新
			{
				if (!isnum(times) || !isnum(id))
				{
					ShowMessage("更新失败...!");
					return;
				}
				// Only times is updated; the department, class and route of an existing plan stay
				// unchanged.
				sql="update t_plan set times="+times+" where id="+id;
				try
				{
					con.executesql(sql);
					ShowMessage("更新成功!");
				}
				catch
				{
					ShowMessage("更新失败...!");
				}
				finally
				{
					con.sqlcon.Close();
				}
			}
		}

		/// <summary>
		/// Left empty, so a change to the class hidden field triggers no server work.
		/// </summary>
		protected void hd_class_ServerChange(object sender, System.EventArgs e)
		{
			
		}
	}
}
