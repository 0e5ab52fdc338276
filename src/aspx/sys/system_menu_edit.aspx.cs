/*
 * Edits an existing row of t_system_menu. On the first load it fills the parent list with
 * top-level menus, saves the query-string id in view state and copies the row's name, url, sort
 * order and parent into the form. On save the handler writes those fields back with a single
 * update keyed by the same id. It then sets msg to a script string that reloads the menu frame.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace selraria.aspx.sys
{
    public class system_menu_edit : pagebase
    {
        protected HtmlForm Form1;
        protected Label Label3;
        protected DropDownList ddl_parent;
        protected Label Label1;
        protected Label lbl_child;
        protected TextBox txt_menu_name;
        protected Label lbl_address;
        protected TextBox txt_url;
        protected Label lbl_sort;
        protected TextBox txt_sort_id;
        protected Button btnsave;

        csqlcon con = new csqlcon();
        public string msg;
        string sql;
        /// <summary>
        /// Kept in view state so the id read on the first load survives the save postback; it reads
        /// as empty when never set.
        /// </summary>
        public string menuid
        {
            get
            {
                object o = ViewState["menuid"];
                if (o == null)
                    return string.Empty;
                else
                    return (string)o;
            }
            set { ViewState["menuid"] = value; }
        }

        /// <summary>
        /// Defaults to true while view state holds no value.
        /// </summary>
        public bool isnew
        {
            get
            {
                object o = ViewState["isnew"];
                if (o == null)
                    return true;
                else
                    return (bool)o;
            }
            set { ViewState["isnew"] = value; }

        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // The list is bound before the row is read, so the stored parent_id has an item to
                // select.
                bind_ddl();
                if (Request.QueryString["id"] != null)
                    if (Request.QueryString["id"].ToString() != "")
                        menuid = Page.Request.QueryString["id"].ToString();
                SqlDataReader sdr = con.getdatareader("select * from t_system_menu where id='" + menuid.Replace("'", "''") + "'");
                if (sdr.Read())
                {
                    txt_menu_name.Text = sdr["menu_name"].ToString();
                    txt_url.Text = sdr["url"].ToString();
                    txt_sort_id.Text = sdr["sort_id"].ToString();
                    ddl_parent.SelectedValue = sdr["parent_id"].ToString();
                }
                sdr.Close();
                con.sqlcon.Close();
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

        protected void btnsave_Click(object sender, System.EventArgs e)
        {
            string menu_name = txt_menu_name.Text.Replace("'", "''");
            string url = txt_url.Text.Replace("'", "''");
            string sort_id = txt_sort_id.Text.Replace("'", "''");
            string parent_id = ddl_parent.SelectedValue.ToString();
            try
            {
                // Text fields have their quotes doubled before being written into the SQL.
                // parent_id goes through int.Parse, so a non-numeric value throws and the catch
                // reports a failure instead of saving.
                sql = "update t_system_menu set menu_name='" + menu_name + "',url='" + url + "',sort_id='" + sort_id + "'" +
                    ",parent_id=" + int.Parse(parent_id) + " where id='" + menuid.Replace("'", "''") + "'";
                con.executesql(sql);
                ShowMessage("保存成功！");
                // msg holds script text; on success it points the parent window's system_menu
                // frame back at system_menu.aspx.
                msg = "parent.frames.system_menu.location='system_menu.aspx'";
            }
            catch
            {
                msg = "alert('保存失败！')";
            }
        }

        private void bind_ddl()
        {
            // Only top-level menus (parent_id 0) are offered, plus a root entry with value 0 at
            // the top, so a menu can be a root item or a child of a top-level one.
            string sql = "select * from t_system_menu where parent_id=0";
            DataView myview = con.getdataview(sql, "a");
            ddl_parent.DataSource = myview;
            ddl_parent.DataTextField = "menu_name";
            ddl_parent.DataValueField = "id";
            ddl_parent.DataBind();
            ddl_parent.Items.Insert(0, new ListItem("菜单管理", "0"));

        }
    }

}
