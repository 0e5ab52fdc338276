/*
 * Partial page class whose OnInit just forwards to the base implementation, which raises the Init
 * event.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace selraria.aspx.sys
{
	/// <summary>
	/// frm_SetPwd 的摘要说明。
	/// </summary>
	public partial class frm_SetPwd : System.Web.UI.Page
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
		}
		#endregion

	}
}
