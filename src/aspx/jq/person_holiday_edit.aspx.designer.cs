namespace selraria.aspx.jq
{
    public partial class person_holiday_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.Label Label;
        protected global::System.Web.UI.WebControls.TextBox tb_per_name;
        protected global::System.Web.UI.WebControls.Button btn1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hd1;
        protected global::System.Web.UI.WebControls.Label lb;
        protected global::System.Web.UI.HtmlControls.HtmlInputText tb_year;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.DropDownList ddl_hd_type;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.TextBox tb_limit_day;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox tb_limit_num;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText tb_s_date;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.HtmlControls.HtmlInputText tb_e_date;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.TextBox tb_memo;
        protected global::System.Web.UI.WebControls.Label Label7;
    }
}
