using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using selraria.modules;
using System.Data;



namespace selraria.aspx.sys
{
    public class roleusers : pagebase
    {
        protected selraria.modules.Pager Pager2;
        protected selraria.modules.Pager Pager1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label lblGroupName;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdnRecentKey;
        protected System.Web.UI.WebControls.DropDownList dropListChosen;
        protected System.Web.UI.WebControls.TextBox txtChosen;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btnDelete;
        protected System.Web.UI.WebControls.GridView gv_groupuser;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdnOtherKey;
        protected System.Web.UI.WebControls.DropDownList dropListChoosing;
        protected System.Web.UI.WebControls.TextBox txtChoosing;
        protected System.Web.UI.WebControls.Button btnQuery;
        protected System.Web.UI.WebControls.Button btnAdd;
        protected System.Web.UI.WebControls.GridView gv_otheruser;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;

        csqlcon con = new csqlcon();
        public string roleid{
            get {
                if (ViewState["roleid"] == null) return "-1"; 
                else return (string)ViewState["roleid"]; 
            }
            set { ViewState["roleid"] = value; }
        }
        public string rolename {
            get {
                if (ViewState["rolename"] == null) return ""; 
                else return (string)ViewState["rolename"]; 
            }
            set { ViewState["rolename"] = value; }
        }
        public string dropValue
        {
            get
            {
                if (ViewState["dropValue"] == null) return "";
                else return (string)ViewState["dropValue"];
            }
            set { ViewState["dropValue"] = value; }
        }
        public string txtConVal
        {
            get
            {
                if (ViewState["txtConVal"] == null) return "";
                else return (string)ViewState["txtConVal"];
            }
            set { ViewState["txtConVal"] = value; }
        }

        private string condition = "";

        //  每页显示条数
        public string rownum
        {
            get
            {
                if (Session["rownum"] == null) return "5";
                else return (string)Session["rownum"];
            }
            set { Session["rownum"] = value; }
        }

        //  页号
        public int currentPage
        {
            get
            {
                if (Session["currentPage"] == null) return 1;
                else return (int)Session["currentPage"];
            }
            set { Session["currentPage"] = value; }
        }

        private static string SqlId(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "0";
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
            Pager2.NavigationClick += new EventHandler(Pager2_NavigationClick);
            Pager1.btn_add.Visible = false;
            Pager1.btn_del.Visible = false;
            Pager1.btn_modify.Visible = false;
            Pager1.lb_num.Visible = false;

            Pager2.btn_add.Visible = false;
            Pager2.btn_del.Visible = false;
            Pager2.btn_modify.Visible = false;
            Pager2.lb_num.Visible = false;
            if (!this.Page.IsPostBack)
            {
                roleid = this.Page.Request.Params["roleid"];
                rolename = this.Page.Request.Params["rolename"];
                if (roleid == "-1")
                {
                    string msg = "<font size=2 Font-Bold=True><strong><center>请从左边列表选择角色</font>";
                    this.Page.Response.Write(msg);
                    this.Page.Response.End();
                }
                else
                {
                    this.ViewState["SortOrder"] = "id";
                    this.ViewState["OrderDire"] = "desc";
                    lblGroupName.Text = rolename;
                    
                    BindData1();
                    BindData2();
                }
            }
        }

        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            rownum = Pager1.listRowNum.SelectedValue;
            currentPage = int.Parse(Pager1.ddl_page.SelectedValue);
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;

            BindData1();
        }

        private void Pager2_NavigationClick(object sender, EventArgs e)
        {
            rownum = Pager2.listRowNum.SelectedValue;
            currentPage = int.Parse(Pager2.ddl_page.SelectedValue);
            Pager2.PageSize = int.Parse(rownum);
            Pager2.CurrentPageIndex = currentPage;

            BindData2();
        }

        private void BindData1()
        {
            if (txtConVal == "" || txtConVal == null)
                condition = "";
            else
                condition = " and " + dropValue + " like '%" + txtConVal.Replace("'", "''") + "%'";

            string sqlText = "select p.id,p.per_id,p.per_name,p.dept_id,p.duty,d.dept_name  from t_system_person p,t_system_department d where p.dept_id=d.id and p.per_id in (select per_id from t_system_role_user where role_id=" + SqlId(roleid) + ") " + condition;
            DataView dv = new DataView();
            try
            {
                dv = con.getdataview(sqlText, "a");
            }
            catch
            {
                ShowMessage("没有相关数据!");
                return;
            }
            dv.Sort = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];


            Pager1.RecordCount = dv.Count;//所以数据的条数
            Pager1.PageSize = int.Parse(rownum);//每页显示条数
            Pager1.CurrentPageIndex = currentPage;
            Pager1.SetPageGridView(this.gv_groupuser);
            gv_groupuser.DataSource = dv;
            gv_groupuser.DataKeyNames = new string[] { "id" };
            gv_groupuser.DataBind();
        }

        private void BindData2()
        {
            if (txtConVal == "" || txtConVal == null)
                condition = "";
            else
                condition = " and " + dropValue + " like '%" + txtConVal.Replace("'", "''") + "%'";

            string sqlText = "select p.id,p.per_id,p.per_name,p.dept_id,p.duty,d.dept_name  from t_system_person p,t_system_department d where p.dept_id=d.id and p.per_id not in (select per_id from t_system_role_user where role_id=" + SqlId(roleid) + ") " + condition;

            DataView dv = new DataView();
            try
            {
                dv = con.getdataview(sqlText, "a");
            }
            catch
            {
                ShowMessage("没有相关数据!");
                return;
            }
            dv.Sort = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];


            Pager2.RecordCount = dv.Count;
            Pager2.PageSize = int.Parse(rownum);
            Pager2.CurrentPageIndex = currentPage;
            Pager2.SetPageGridView(this.gv_otheruser);
            gv_otheruser.DataSource = dv;
            gv_otheruser.DataKeyNames = new string[] { "id" };
            gv_otheruser.DataBind();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            string strSql = " ";
            string strID = hdnRecentKey.Value;
            string[] strTemp = strID.Split(',');
            if (strID == ""){
                ShowMessage("请选择人员!");
                return;
            }
            
            strSql = "delete from t_system_role_user where role_id=" + SqlId(roleid) + " and per_id in (" + strID + ") ";
            try
            {
                con.executesql(strSql);
                ShowMessage("删除成功!");
            }
            catch {
                ShowMessage("删除失败!");
            }
            finally {
                con.sqlcon.Close();
            }
            BindData1();
            BindData2();
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            string strSql = "begin ";
            string strID = tbhSelectID.Value;
            string[] strTemp = strID.Split(',');
            if (strID == "")
            {
                ShowMessage("请选择人员!");
                return;
            }
                for (int i = 0; i < strTemp.Length; i++)
                {
                    strSql = strSql + " insert into t_system_role_user(role_id,per_id) values(" + SqlId(roleid) + "," + strTemp[i].ToString() + ") ";
                }
                try
                {
                    con.executesql(strSql + " end ");
                    ShowMessage("操作成功!");
                }
                catch {
                    ShowMessage("操作失败!");
                    return;
                }
                BindData1();
                BindData2();
        }

        private void dgrdGroupUser_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
        }

        private void dgrdOtherUser_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            dropValue = dropListChosen.SelectedValue;
            txtConVal = txtChosen.Text;
            if (dropValue != "" && dropValue != null)
            {
                if (txtConVal == "" || txtConVal == null)
                {
                    ShowMessage("请输入条件!");
                    return;
                }
            }

            BindData1();
        }
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            dropValue = dropListChoosing.SelectedValue;
            txtConVal = txtChoosing.Text;
            if (dropValue != "" && dropValue != null)
            {
                if (txtConVal == "" || txtConVal == null)
                {
                    ShowMessage("请输入条件!");
                    return;
                }
            }

            BindData2();
        }
        protected void gv_groupuser_Sorting(object sender, GridViewSortEventArgs e)
        {
            string sortexp = e.SortExpression;
            if (this.ViewState["SortOrder"].ToString() == sortexp)
            {
                if ((string)this.ViewState["OrderDire"] == "Desc")
                    this.ViewState["OrderDire"] = "ASC";
                else
                    this.ViewState["OrderDire"] = "Desc";
            }
            else
            {
                this.ViewState["SortOrder"] = e.SortExpression;
            }

            foreach (DataControlField field in gv_groupuser.Columns)
            {
                field.HeaderText = field.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (field.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                        field.HeaderText += "▼";
                    else
                        field.HeaderText += "▲";
                }
            }

            BindData1();
        }
        protected void gv_otheruser_Sorting(object sender, GridViewSortEventArgs e)
        {
            string sortexp = e.SortExpression;
            if (this.ViewState["SortOrder"].ToString() == sortexp)
            {
                if ((string)this.ViewState["OrderDire"] == "Desc")
                    this.ViewState["OrderDire"] = "ASC";
                else
                    this.ViewState["OrderDire"] = "Desc";
            }
            else
            {
                this.ViewState["SortOrder"] = e.SortExpression;
            }

            foreach (DataControlField field in gv_otheruser.Columns)
            {
                field.HeaderText = field.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (field.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                        field.HeaderText += "▼";
                    else
                        field.HeaderText += "▲";
                }
            }

            BindData2();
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
