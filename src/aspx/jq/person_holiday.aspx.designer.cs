namespace selraria.aspx.jq
{
	public partial class person_holiday
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lb_dept;
		protected System.Web.UI.WebControls.TextBox tb_dept;
		protected System.Web.UI.WebControls.Button btn_dept;
		protected System.Web.UI.WebControls.DropDownList ddl_tj;
		protected System.Web.UI.WebControls.TextBox tb_value;
		protected System.Web.UI.WebControls.Button bntQuery;
		protected System.Web.UI.WebControls.Button btn_exp_all;
		protected System.Web.UI.WebControls.Button btn_imp;
		protected System.Web.UI.WebControls.Button btn_modify;
		protected System.Web.UI.WebControls.GridView gdv;
		protected selraria.modules.Pager Pager1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tb_type;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd_dept_id;
	}
}
