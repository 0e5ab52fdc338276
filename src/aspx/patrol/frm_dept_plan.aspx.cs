/*
 * Empty page class whose load handler does nothing.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using selraria.modules;

namespace selraria.aspx.patrol
{
	public class frm_dept_plan : System.Web.UI.Page
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}


	}
}
