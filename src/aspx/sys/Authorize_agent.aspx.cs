/*
 * Lists agent authorization records with search, sorting and paging, and removes selected records
 * after restoring each agent's earlier roles and manager department. On the first request
 * Page_Load sets the sort to id descending, stores the caller's role list, user id and department
 * id in ViewState, and binds. Later, search, sorting and pager navigation all rebuild the query in
 * BindData1 from the current search controls and sort state. Page size and page index live in
 * Session, so they carry over between requests in the same session. btn_del_Click writes back the
 * saved originals of the selected rows through a second connection, then deletes the rows and
 * rebinds.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace selraria.aspx.sys
{
    public class Authorize_agent : pagebase
    {
        protected selraria.modules.Pager Pager1;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.DropDownList ddl_tj;
        protected System.Web.UI.WebControls.TextBox tb_value;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btn_add;
        protected System.Web.UI.WebControls.Button btn_del;
        protected System.Web.UI.WebControls.GridView gv_groupuser;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd;

        public string url = "";
       
         public string curdeptid
        {
            get
            {
                Object obj = ViewState["curdeptid"];
                return (obj == null) ? "" : (string)obj;
            }
            set { ViewState["curdeptid"] = value; }
        }
         public string curperid
        {
            get
            {
                Object obj = ViewState["curperid"];
                return (obj == null) ? "" : (string)obj;
            }
            set { ViewState["curperid"] = value; }
        }
        public string rolelist
        {
            get
            {
                Object obj = ViewState["rolelist"];
                return (obj == null) ? "" : (string)obj;
            }
            set { ViewState["rolelist"] = value; }
        }
         public string tj
         {
             get
             {
                 Object obj = ViewState["tj"];
                 return (obj == null) ? "" : (string)obj;
             }
             set { ViewState["tj"] = value; }
         }
         public string txtvalue
         {
             get
             {
                 Object obj = ViewState["txtvalue"];
                 return (obj == null) ? "" : (string)obj;
             }
             set { ViewState["txtvalue"] = value; }
         }
        private csqlcon con = new csqlcon();
        private csqlcon con1 = new csqlcon();
        public string swhere = "";
        public string sql = "";
        /// <summary>
        /// Kept as a string in Session and parsed with int.Parse wherever it is used, so it must
        /// hold digits; it defaults to "5".
        /// </summary>
        public string rownum
        {
            get
            {
                Object obj = Session["rownum"];
                return (obj == null) ? "5" : (string)obj;
            }
            set { Session["rownum"] = value; }
        }
        public int currentPage
        {
            get
            {
                Object obj = Session["currentPage"];
                return (obj == null) ? 1 : (int)obj;
            }
            set { Session["currentPage"] = value; }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // The handler is attached on every request, postbacks included. An event subscription
            // is not kept between requests, so without this line navigation clicks would not reach
            // Pager1_NavigationClick.
            Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);

            // The pager's own add, delete and modify buttons and its count label are hidden; the
            // page's btn_add and btn_del take their place.
            Pager1.btn_add.Visible = false;
            Pager1.btn_del.Visible = false;
            Pager1.btn_modify.Visible = false;
            Pager1.lb_num.Visible = false;

            if (!Page.IsPostBack)
            {
                ViewState["SortOrder"] = "id";
                ViewState["OrderDire"] = "desc";

                // These values are captured once on the first request and carried in ViewState for
                // later postbacks.
                rolelist = get_role_list();

                curperid = per.Userid;

                curdeptid = per.Deptid;
                
                BindData1();
            }
        }

        protected void BindData1()
        {
            string strsql = "";
            tj = ddl_tj.SelectedValue;
            txtvalue = tb_value.Text;
            
            // An empty search box adds no filter. Otherwise the dropdown's value is written into
            // the SQL as the column name, and the text is matched with like after its quotes are
            // doubled: ab'c gives like '%ab''c%'.
            if (txtvalue == "" || txtvalue == null)
                swhere = "";
            else
                swhere = " and " + tj + " like '%" + txtvalue.Replace("'", "''") + "%'";
            // When "system" is found in the role list at a position above zero, every agent record
            // is listed. Otherwise only the records the current user created, or in which the user
            // is the authorized_id, are listed.
            if (rolelist.IndexOf("system") > 0)
            {
                strsql = "select a.id,a.per_id,p.per_name,d.dept_name,a.s_date,a.e_date,(select per_name from t_system_person where per_id=a.authorized_id) authorized_name  from t_system_person p,t_system_department d,t_kq_authorize_agent a where p.dept_id=d.id and p.per_id=a.per_id " + swhere;
            }
            else
            {
                strsql = "select a.id,a.per_id,p.per_name,d.dept_name,a.s_date,a.e_date,(select per_name from t_system_person where per_id=a.authorized_id) authorized_name  from t_system_person p,t_system_department d,t_kq_authorize_agent a where p.dept_id=d.id and p.per_id=a.per_id and (a.creater='" + per.Userid + "' or a.authorized_id='" + per.Userid + "') " + swhere;

            }
            
            DataView dv = new DataView();
            try{
                 dv = con.getdataview(strsql, "a");
            }
            catch
            {
                ShowMessage("没有相关数据!");
                return;
            }
            // Sort column and direction come from ViewState, so the order set by
            // gv_groupuser_Sorting holds through searching and paging.
            string sortstring = (string)ViewState["SortOrder"] + " " + (string)ViewState["OrderDire"];
            dv.Sort = sortstring;
            Pager1.RecordCount = dv.Count;
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            Pager1.SetPageGridView(gv_groupuser);

            gv_groupuser.DataSource = dv;

            gv_groupuser.DataKeyNames = new string[] { "id" };
            gv_groupuser.DataBind();
        }
        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            // Both values are copied from the pager's lists into Session before rebinding, so
            // BindData1 picks them up.
            rownum = Pager1.listRowNum.SelectedValue;
            currentPage = int.Parse(Pager1.ddl_page.SelectedValue);
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            BindData1();
        }
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BindData1();
        }


        protected void gv_groupuser_Sorting(object sender, GridViewSortEventArgs e)
        {
            string sortExpression = e.SortExpression; //获取当前点击的列名
            // A repeat click on the sorted column flips the direction. The initial "desc" differs
            // from "Desc" by case, so the first repeat click on id sets "Desc". A click on another
            // column keeps the current direction.
            if (ViewState["SortOrder"].ToString() == sortExpression) //判断是否又点击了上一个列。
            {
                if ((string)ViewState["OrderDire"] == "Desc")
                    ViewState["OrderDire"] = "ASC";
                else
                    ViewState["OrderDire"] = "Desc"; //反转排序
            }
            else
            {
                ViewState["SortOrder"] = e.SortExpression;  //记录排序方式
            }
            foreach (DataControlField df in gv_groupuser.Columns)
            {

                // Both arrows are removed from all headers before the sorted column gets ▼ for
                // "Desc" or ▲ otherwise.
                df.HeaderText = df.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (df.SortExpression == e.SortExpression)
                {
                    if (ViewState["OrderDire"].ToString() == "Desc")
                        df.HeaderText = df.HeaderText + "▼";
                    else
                        df.HeaderText = df.HeaderText + "▲";
                }
            }
            BindData1();
        }
        protected void btn_add_Click(object sender, EventArgs e)
        {
            string id = "";
            // id is left empty, so the edit page is opened through ShowModal.aspx with no record
            // id; the address goes into the url field.
            url = "../ShowModal.aspx?url=sys/authorize_agent_edit.aspx?id=" + id;
        }

        /// <summary>
        /// Turns a comma list into a quoted list for an in clause, trimming each item and doubling
        /// its quotes: "3, 7" gives '3','7'. null gives '', and so does an empty string, because
        /// splitting it yields one empty item.
        /// </summary>
        private static string QuoteIdList(string ids)
        {
            if (ids == null)
                return "''";
            string[] parts = ids.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = "'" + parts[i].Trim().Replace("'", "''") + "'";
            }
            return string.Join(",", parts);
        }

        protected void btn_del_Click(object sender, EventArgs e)
        {
            string perid = "";
            string role = "";
            string kqdept = "";
            string managerdept = "";
            string ids = QuoteIdList(tbhSelectID.Value);
            SqlDataReader ss;
            // Reads the per_id, original_role, original_kq_dept and original_manager_dept saved
            // with each selected record.
            string sql = "select per_id,original_role,original_kq_dept,original_manager_dept from t_kq_authorize_agent where id in (" + ids + ")";

            ss = con.getdatareader(sql);
            while (ss.Read())
            {
                perid = ss["per_id"].ToString();
                role = ss["original_role"].ToString();
                kqdept = ss["original_kq_dept"].ToString();
                managerdept = ss["original_manager_dept"].ToString();

                // con still has the reader open, so each restore goes through con1. The agent's
                // current role links are deleted first, then the saved ones are inserted again.
                con1.executesql("delete from t_system_role_user where per_id ='" + perid + "'");
                string[] srole = role.Split(new char[] { ',' });
                string sql2 = "begin ";
                // Empty items are skipped, so a stored list "2,5," inserts roles 2 and 5; role ids
                // are written unquoted, as numbers.
                for (int i = 0; i < srole.Length; i++)
                {
                    if (srole[i].ToString() != "")
                        sql2 = sql2 + "insert into t_system_role_user(role_id,per_id) values(" + srole[i].ToString() + ",'" + perid + "'); ";
                }
                // The role inserts and the manager department reset are sent as one begin ...
                // commit;end; block per agent.
                sql2 = sql2 + "update t_system_person set manager_dept_id='" + managerdept + "' where per_id='" + perid + "';";
                sql2 = sql2 + "commit;end;";

                con1.executesql(sql2);

            }
            // The reader and con's connection are closed before con runs the delete. That delete
            // removes all selected records only after every one of them has been restored.
            ss.Close();
            con.sqlcon.Close();
            con.executesql("delete from t_kq_authorize_agent where id in (" + ids + ")");
            BindData1();
        }

        

        protected void gv_groupuser_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // 通过"DataKeys"来传回需要的值
                string curvalue = gv_groupuser.DataKeys[e.Row.RowIndex].Value.ToString();

                // A row click passes the grid id, the hidden field id and the row's id key to
                // OnRowClick.
                e.Row.Attributes.Add("onclick", "OnRowClick('gv_groupuser','hd','" + curvalue + "')");
            }
        }
    }
}
