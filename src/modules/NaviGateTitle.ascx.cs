/*
 * Shows a location line built from the sTitle and sDetail query values, and keeps both values in
 * ViewState.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace selraria.modules
{
	public class NaviGateTitle : System.Web.UI.UserControl
	{	
		public string strTitle;
		public string strDetail;
		
		protected System.Web.UI.WebControls.Label lblLocation; 
		

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{			
				// A missing sTitle is null, which is not "", so this branch still runs, and the
				// label ends up empty.
				if(Request.QueryString["sTitle"] != "")			
				{
					this.ViewState["strTitle"] = Request.QueryString["sTitle"];
					this.ViewState["strDetail"] = Request.QueryString["sDetail"];					

					strTitle = Request.QueryString["sTitle"];
					strDetail = Request.QueryString["sDetail"];					
					
					// sTitle A with sDetail B gives " A->B"; without sDetail the result is " A".
					// The text is HTML-encoded before display.
					lblLocation.Text = HttpUtility.HtmlEncode(strTitle != null ? " " + strTitle + (strDetail != null ? "->" + strDetail : string.Empty) : string.Empty);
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
	}
}
