using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace selraria.aspx.sys
{
	public class PwdEdit : pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Image Image1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox txtOldPwd;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.TextBox txtNew;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox txtReNew;
		protected System.Web.UI.WebControls.Button btnOK;
		protected System.Web.UI.WebControls.Button btnCancel;

		protected void Page_Load(object sender, System.EventArgs e)
		{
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
		
		private void InitializeComponent()
		{    
			

		}
		public string msg="";
		private csqlcon con=new csqlcon();
		#endregion

		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			txtOldPwd.Text="";
			txtNew.Text="";
			txtReNew.Text="";
		}

		protected void btnOK_Click(object sender, System.EventArgs e)
		{
			string old=txtOldPwd.Text;
			string n=txtNew.Text;
			string n2=txtReNew.Text;
			string sql="select * from t_system_person where per_id='"+per.Userid+"'";
			System.Data.DataSet ds=con.getdataset(sql);
			try
			{				
				if(old!=ds.Tables[0].Rows[0]["pwd"].ToString())
				{
					Response.Write("<script language=javascript>window.alert('旧密码输入错误!');</script>"); 
					return;
				}
				if(n!=n2)
				{
					Response.Write("<script language=javascript>window.alert('重复输入密码必须一致!');</script>"); 
					return;
				}
	
				string strsql="update t_system_person set pwd='"+n.Replace("'","''")+"' where per_id='"+per.Userid+"' and pwd='"+old.Replace("'","''")+"'";
				con.executesql(strsql);
				Response.Write("<script language=javascript>window.alert('密码修改成功!');</script>"); 
			}
			catch
			{
				Response.Write("<script language=javascript>window.alert('旧密码输入错误!');</script>"); 
			}
		}
	}
}
