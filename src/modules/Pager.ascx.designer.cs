namespace selraria.modules
{
    public partial class Pager
    {
        protected System.Web.UI.WebControls.Label lbrec;
        protected System.Web.UI.WebControls.Label rec;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label LABEL2;
        protected System.Web.UI.WebControls.Label lblTotal;
        protected System.Web.UI.WebControls.Label labOf;
        public System.Web.UI.WebControls.Label lb_num;
        public System.Web.UI.WebControls.Button btn_add;
        public System.Web.UI.WebControls.Button btn_modify;
        public System.Web.UI.WebControls.Button btn_Save;
        public System.Web.UI.WebControls.Button btn_Cancel;
        public System.Web.UI.WebControls.Button btnFirstPage;
        public System.Web.UI.WebControls.Button btnPrevPage;
        public System.Web.UI.WebControls.Button btnNextPage;
        public System.Web.UI.WebControls.Button btnLastPage;
        public System.Web.UI.WebControls.DropDownList ddl_page;
        public System.Web.UI.WebControls.DropDownList listRowNum;
        public System.Web.UI.WebControls.Button btn_del;
        public System.Web.UI.WebControls.Button btn_print;
    }
}
