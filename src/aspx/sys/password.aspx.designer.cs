namespace selraria.aspx.sys
{
    public partial class password
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.TextBox tb_perid;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.TextBox tb_email;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::Vincent.AutoAuthCode.AuthCode AuthCode1;

        protected global::System.Web.UI.WebControls.Button btn_pwd;

        protected global::System.Web.UI.WebControls.Button btn_close;
    }
}
