using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace selraria.aspx.sys
{
    /// <summary>
    /// system_menu_edit 的摘要说明
    /// </summary>
    public class system_menu_edit : pagebase
    {
        csqlcon con = new csqlcon();
        public string msg;
        private string sql;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.DropDownList ddl_parent;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label lbl_child;
        protected System.Web.UI.WebControls.TextBox txt_menu_name;
        protected System.Web.UI.WebControls.Label lbl_address;
        protected System.Web.UI.WebControls.TextBox txt_url;
        protected System.Web.UI.WebControls.Label lbl_sort;
        protected System.Web.UI.WebControls.TextBox txt_sort_id;
        protected System.Web.UI.WebControls.Button btnsave;

        public string menuid
        {
            get
            {
                object o = ViewState["menuid"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["menuid"] = value;
            }
        }
        public bool isnew
        {
            get
            {
                object o = ViewState["isnew"];
                return o == null ? true : (bool)o;
            }
            set
            {
                ViewState["isnew"] = value;
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                this.bind_ddl();
                if (Request.QueryString["id"] != null && Request.QueryString["id"].ToString() != "")
                    menuid = this.Page.Request.QueryString["id"].ToString();
                SqlDataReader dr = con.getdatareader("select * from t_system_menu where id='" + menuid.Replace("'", "''") + "'");
                if (dr.Read())
                {
                    txt_menu_name.Text = dr["menu_name"].ToString();
                    txt_url.Text = dr["url"].ToString();
                    txt_sort_id.Text = dr["sort_id"].ToString();
                    ddl_parent.SelectedValue = dr["parent_id"].ToString();
                }
                dr.Close();//关闭数据读取器
                con.sqlcon.Close();//关闭连接
            }
        }

        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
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


        protected void btnsave_Click(object sender, System.EventArgs e)
        {
            string menu_name = txt_menu_name.Text.Replace("'", "''");
            string url = txt_url.Text.Replace("'", "''");
            string sort_id = txt_sort_id.Text.Replace("'", "''");
            string parent_id = ddl_parent.SelectedValue.ToString();
            sql = "update t_system_menu set menu_name='" + menu_name + "',url='" + url + "',sort_id='" + sort_id + "',parent_id=" + parent_id + " where id='" + menuid.Replace("'", "''") + "'";
            try
            {
                con.executesql(sql);
                this.ShowMessage("保存成功！");
                msg = "parent.frames.system_menu.location='system_menu.aspx'";
            }
            catch
            {
                msg = "alert('保存失败！')";
            }
        }
        private void bind_ddl()
        {
            string sql1 = "select * from t_system_menu where parent_id=0";
            DataView dv = con.getdataview(sql1, "a");
            ddl_parent.DataSource = dv;
            ddl_parent.DataTextField = "menu_name";
            ddl_parent.DataValueField = "id";
            ddl_parent.DataBind();
            ddl_parent.Items.Insert(0, new ListItem("菜单管理", "0"));
        }
    }
}
