/*
 * Code-behind for a page that declares controls for an item's name, type, a text box, a list box,
 * a state field, three link buttons, a sequence number and a save button. None of the controls is
 * read or written in this class.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace selraria.aspx.patrol
{
	public class WebForm1 : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label lbl_item_name;
		protected System.Web.UI.WebControls.TextBox tb_item_name;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label lbl_item_type;
		protected System.Web.UI.WebControls.DropDownList ddl_item_type;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox tb1;
		protected System.Web.UI.WebControls.ListBox lst1;
		protected System.Web.UI.WebControls.TextBox tb_state;
		protected System.Web.UI.WebControls.LinkButton LinkButton1;
		protected System.Web.UI.WebControls.LinkButton LinkButton2;
		protected System.Web.UI.WebControls.LinkButton LinkButton3;
		protected System.Web.UI.WebControls.Label lbl_seqnumber;
		protected System.Web.UI.WebControls.TextBox tb_seqnum;
		protected System.Web.UI.WebControls.Button btn_save_item;

		/// <summary>
		/// The handler is empty on the first request and on postbacks, so no control here gets data
		/// or a saved value until logic is added to it.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
