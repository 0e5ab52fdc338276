/*
 * Lets the logged-in user change their own password. btnOK_Click compares the old password with
 * the pwd column of that user's t_system_person row and checks that the two new entries match. It
 * then runs the update. Results are shown as alert scripts written into the response.
 * btnCancel_Click only clears the three boxes.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace selraria.aspx.sys
{
	/// <summary>
	/// PwdEdit 的摘要说明。
	/// </summary>
	public partial class PwdEdit : pagebase
	{
		public string msg="";
	

		csqlcon con=new csqlcon();
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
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

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			txtOldPwd.Text="";
			txtNew.Text="";
			txtReNew.Text="";

		}

		protected void btnOK_Click(object sender, System.EventArgs e)
		{
			string oldpwd=txtOldPwd.Text;
			string newpwd=txtNew.Text;
			string renewpwd=txtReNew.Text;


			//判断旧密码是否一致
			string sql="select * from t_system_person where per_id='"+per.Userid+"'";
			// The row is looked up by per.Userid; Rows[0] below throws if no row exists, and that
			// lands in the failure alert.
			DataSet ds=con.getdataset(sql);
			try
			{
				// An exact, case-sensitive comparison of the typed text with the stored value.
				if(oldpwd!=ds.Tables[0].Rows[0]["pwd"].ToString())
				{
					Response.Write("<script language=javascript>window.alert('旧密码输入错误!');</script>");
					return;
				}
				if(newpwd!=renewpwd)
				{
					Response.Write("<script language=javascript>window.alert('重复输入密码必须一致!');</script>");
					return;
				}
				//更新密码
				string temp_sql="update t_system_person set pwd='"+newpwd.Replace("'","''")+"' where per_id='"+per.Userid+"' and pwd='"+oldpwd.Replace("'","''")+"'";
				// The WHERE also requires the old password, so the update changes nothing if it no
				// longer matches; the success alert does not depend on the affected row count.
				con.executesql(temp_sql);
				Response.Write("<script language=javascript>window.alert('密码修改成功!');</script>");

			}
			catch
			{
				Response.Write("<script language=javascript>window.alert('密码修改失败!');</script>");
			}


		}
	}
}
