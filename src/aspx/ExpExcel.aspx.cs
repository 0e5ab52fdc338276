/*
 * Sends the current user's cached DataView to the browser as an Excel download. Page_Load binds
 * the grid from the cache through BindData, and only when that succeeds does it set the headers,
 * so the grid HTML rendered after Page_Load is saved as ExpExcel.xls. The DataView must already be
 * in Cache under the user's id. If it is not there, or if binding throws, a message is shown as an
 * ordinary page instead.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;

namespace selraria.aspx
{
	/// <summary>
	/// ExpExcel 用于把DateGrid中数据导出Excel表格
	/// </summary>
	public class ExpExcel :pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lblTit;
		protected System.Web.UI.WebControls.Label lb_title;
		protected System.Web.UI.WebControls.DataGrid dg;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The Excel number format @ makes Excel read every cell as text, so values such as
			// codes keep their leading zeros.
			dg.Attributes.Add("style","vnd.ms-excel.numberformat:@");

			if( !IsPostBack )
			{
				lblTit.Text = HttpUtility.HtmlEncode(Request.Params["Tit"]);
				lb_title.Text = HttpUtility.HtmlEncode(Request.Params["title"]);

				try
				{
					if(this.BindData()==0)
					{
						ShowMessage("数据不存在,可能需要重新查询！");
						return;
					}
				}
				catch
				{
					ShowMessage("出现异常,确认是否操作正确或重新查询！");
					return;
				}

				// The headers are set only after a successful bind, because both failure paths
				// above return first.
				Response.ContentType="application/vnd.ms-excel";
				Response.ContentEncoding=Encoding.UTF8;
				Response.Write("<meta http-equiv=Content-Type content=text/html;charset=UTF-8>");
				Response.AddHeader("Content-Disposition", "attachment; filename=ExpExcel.xls");
				
			}
		}

		private int BindData()
		{
			// Reads the DataView stored in Cache under the inherited per.Userid. It returns 1
			// after binding and 0 when nothing is cached, and Page_Load turns 0 into a message.
			if(Cache[per.Userid]!=null)
			{
				DataView dv = (DataView)Cache[per.Userid];
				this.dg.Visible=true;
				this.dg.DataSource=dv;
				this.dg.DataBind();
				return 1;
			}
			else
			{
				return 0;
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
	}
}
