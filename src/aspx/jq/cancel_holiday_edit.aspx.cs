/*
 * Shows one leave application, picked by the id in the query string, and records its cancellation.
 * On save it gives the unused days back to the person's yearly leave balance. Page_Load runs show
 * once on the first request. The id is kept in ViewState, so the save postback works on the same
 * record. btn_save_Click refuses records already marked cancelled and works out the days to
 * return. It then updates t_holiday_apply, and only if that succeeds does it update
 * t_person_holiday.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace selraria.aspx.jq
{
	public partial class cancel_holiday_edit : pagebase
	{

		csqlcon con=new csqlcon();
		public string url="";

		private string sql="";


		/// <summary>
		/// Stored in ViewState so it survives postbacks; reads false until something assigns it.
		/// </summary>
		public bool isnew//是否为新建记录
		{
			get
			{
				object o=ViewState["isnew"];
				if(o==null)
					return false;
				else return (bool)o;
			}
			set
			{
				ViewState["isnew"]=value;
			}
		}


		/// <summary>
		/// Stored in ViewState and set from the query string on the first request; reads as an
		/// empty string until then.
		/// </summary>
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
			// 在此处放置用户代码以初始化页面
			if(!IsPostBack)
			{
				

				//得到组件显示参数
				id=Page.Request.QueryString["id"];
				show(id);
				// When the stored record has no cancel operator, the name box is still empty, so
				// it defaults to the logged-in user and the current time.
				if(tb_cancel_oper.Text=="")
				{
					tb_cancel_oper.Text=per.Username;
					hd_cancel_oper.Value=per.Userid;
					tb_oper_date.Text=System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
				}
			}
		}

		private void show(string id)
		{
			// int.Parse throws on a missing or non-numeric id, so show only runs its query for a
			// numeric id.
			string sql="select id,per_id,(select per_name from t_system_person where per_id=t_holiday_apply.per_id) per_name,"+
				" (select info_name from t_system_baseinfo where id=hd_id) hdname,hd_id,"+
				" apply_date,s_date,e_date,apply_days,reason,real_days,(select per_name from t_system_person where per_id=t_holiday_apply.cancel_man) cancel_man_name,"+
				" cancel_man,cancel_oper_date,cancel_date from t_holiday_apply  where id="+int.Parse(id);
			SqlDataReader sdr=con.getdatareader(sql);
			if(sdr.Read())
			{
				tb_approve_state.Text="审批完毕";
				hd_perid.Value=sdr["per_id"].ToString();
				hd_hdid.Value=sdr["hd_id"].ToString();
				txt_apply_date.Value=sdr["apply_date"].ToString();
				tb_per_name.Text=sdr["per_name"].ToString();
				tb_hd_name.Text=sdr["hdname"].ToString();
				// A database null turns into an empty string through ToString, so a missing date
				// shows blank; otherwise the DateTime is formatted to the minute.
				txt_stime.Value=sdr["s_date"].ToString()==null||sdr["s_date"].ToString()==""?"":((DateTime)sdr["s_date"]).ToString("yyyy-MM-dd HH:mm");
				txt_etime.Value=sdr["e_date"].ToString()==null||sdr["e_date"].ToString()==""?"":((DateTime)sdr["e_date"]).ToString("yyyy-MM-dd HH:mm");
				tb_days.Text=sdr["apply_days"].ToString();
				tb_reason.Text=sdr["reason"].ToString();
				tb_cancel_oper.Text=sdr["cancel_man_name"].ToString();
				hd_cancel_oper.Value=sdr["cancel_man"].ToString();
				tb_oper_date.Text=sdr["cancel_oper_date"].ToString();
				txt_cancel_date.Value=sdr["cancel_date"].ToString();
				tb_real_days.Value=sdr["real_days"].ToString();
			}
			// The reader and then the connection exposed as con.sqlcon are closed once the single
			// row has been read.
			sdr.Close();
			con.sqlcon.Close();
		}

		//保存数据
		protected void btn_save_Click(object sender, System.EventArgs e)
		{
			if(!Page.IsValid)
			{  
				return;
			}
			// A value of "1" in hd_cancel means the days were already returned; stopping here
			// keeps a second save from adding them again.
			string hd_cancel="";//销假状态
			//更新销假记录
			DataTable tb0=con.getdatatable("select hd_cancel from t_holiday_apply where id="+id,"aa");
			if(tb0.Rows.Count>0)
			{
				hd_cancel=tb0.Rows[0]["hd_cancel"].ToString();
				if(hd_cancel=="1")
				{					
					ShowMessage("已经销假...!");
					return;
				}
			}

			//更新假期余额
			string per_id=hd_perid.Value;
			string hd_id=hd_hdid.Value;
			string hd_name=tb_hd_name.Text;
			string nian=txt_stime.Value;
				   // The year is the first four characters of the start time (yyyy-MM-dd HH:mm).
				   // Substring throws on a shorter value, and this line sits outside the try
				   // below.
				   nian=nian.Substring(0,4);
			string cancel_man=hd_cancel_oper.Value;
			string oper_date=tb_oper_date.Text;
			string cancel_date=txt_cancel_date.Value;
			string real_days=tb_real_days.Value;
			string apply_days=tb_days.Text;

			double cancel_day=0;
			try
			{
				// Returned days are applied minus actual days; for example 5 and 3.5 give 1.5. A
				// negative result means more days were taken than applied for and is rejected.
				// Re-parsing hd_id lets it go into the SQL unquoted, and a parse failure lands in
				// the catch.
				cancel_day=System.Convert.ToDouble(apply_days)-System.Convert.ToDouble(real_days);
				hd_id=int.Parse(hd_id).ToString();
				if(cancel_day<0)
				{
					ShowMessage("输入错误，不能超过原申请天数!");
					return;
				}
			}
			catch
			{
				ShowMessage("数据输入错误...!");
				return;
			}

			#region 更新销假记录
			// The operator, dates and actual days are written together with hd_cancel=1 in one
			// statement.
			sql=" update t_holiday_apply set cancel_man='"+cancel_man.Replace("'","''")+"',cancel_oper_date='"+oper_date.Replace("'","''")+"'"+
				",cancel_date='"+cancel_date.Replace("'","''")+"',real_days='"+real_days.Replace("'","''")+"',hd_cancel=1"+
				" where id="+id;


			try
			{
				con.executesql(sql);
			}
			catch
			{
				ShowMessage("输入错误...!");
				return;
			}

			#endregion

			#region 更新假期余额
			// The matching person, leave type and year row has use_days reduced by cancel_day. If
			// this call fails, the application is already flagged cancelled, so a later save stops
			// at the already-cancelled check.
			sql=" update t_person_holiday set use_days=use_days-"+System.Convert.ToString(cancel_day)+
				" where per_id='"+per_id.Replace("'","''")+"' and hd_id="+hd_id+" and nian='"+nian.Replace("'","''")+"'";

			try
			{
				con.executesql(sql);
				ShowMessage("操作成功!");
			}
			catch(Exception e2)
			{
				ShowMessage("保存失败...!");return;
			}
			#endregion

		}
	}
}
