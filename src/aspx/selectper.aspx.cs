/*
 * Lists the people of one department in a sortable grid and lets a click or double-click hand the
 * chosen person back to the opener as window.returnValue. The department id arrives in the deptid
 * request parameter on the first request and is kept in ViewState. bindgv queries people joined to
 * their department, applies the sort held in ViewState["SortOrder"] and ViewState["OrderDire"],
 * and binds the grid. gv_Sorting updates that sort state and rebinds, and gv_RowDataBound attaches
 * the client-side handlers to each row.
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

namespace selraria.aspx
{
    public class selectper : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.Panel Panel2;
        protected System.Web.UI.WebControls.GridView gv;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
        protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectName;
        protected System.Web.UI.WebControls.Label lblDepartmentNumber;
        protected System.Web.UI.WebControls.Label lblNumber;

        public string perid = "";
        public string pername = "";


        public string pwdnew = "";
        public string ispwd
        {
            get
            {
                Object obj = ViewState["ispwd"];
                return (obj == null) ? "0" : (string)obj;
            }
            set
            {
                ViewState["ispwd"] = value;
            }
        }

        private csqlcon con = new csqlcon();

        /// <summary>
        /// Reads as "-1" until a department id has been stored.
        /// </summary>
        public string deptid
        {
            set { ViewState["id"] = value; }
            get { return ViewState["id"] == null ? "-1" : ViewState["id"].ToString(); }
        }
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!IsPostBack)
            {

                if (Request.Params["deptid"] != null && Request.Params["deptid"].ToString() != "")
                {
                    deptid = Request.Params["deptid"].ToString();

                }
                // Sorting starts on per_id ascending; gv_Sorting reads and changes these two keys.
                ViewState["SortOrder"] = "per_id";
                ViewState["OrderDire"] = "asc";

                bindgv();

            }
        }


        private void bindgv()
        {
            long deptnum;
            // Only a value that parses as a long is put into the SQL text; anything else becomes
            // -1, the same as when no deptid was given.
            string deptfilter = long.TryParse(deptid, out deptnum) ? deptnum.ToString() : "-1";
            string strSql = "select p.id,p.per_id,p.per_name,p.sex,p.dept_id,p.pwd,d.dept_name  from t_system_person p,t_system_department d where p.dept_id=d.id and d.id=" + deptfilter;
            DataView dv = new DataView();
            // When the query throws, ShowMessage is called and the method returns before the grid
            // is rebound.
            try{
                 dv = con.getdataview(strSql, "a");
            }
            catch
            {
                ShowMessage("没有相关数据!");
                return;
            }
            lblNumber.Text = dv.Count.ToString();
            string sortstring = (string)ViewState["SortOrder"] + " " + (string)ViewState["OrderDire"];
            dv.Sort = sortstring;

            gv.DataSource = dv;
            gv.DataKeyNames = new string[] { "id" };
            gv.DataBind();
        }

        protected void gv_Sorting(object sender, GridViewSortEventArgs e)
        {
            string sortExpression = e.SortExpression; //获取当前点击的列名
            // Clicking the column that is already sorted flips the direction. The starting value
            // "asc" is not "Desc", so the first repeat click on per_id gives "Desc". Clicking a
            // different column keeps the current direction.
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
            foreach (DataControlField df in gv.Columns)
            {
                // Both arrows are stripped from every header first, so only the sorted column ends
                // up with one: ▼ for "Desc" and ▲ otherwise.
                df.HeaderText = df.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (df.SortExpression == e.SortExpression)
                {
                    if (ViewState["OrderDire"].ToString() == "Desc")
                        df.HeaderText = df.HeaderText + "▼";
                    else
                        df.HeaderText = df.HeaderText + "▲";
                }
            }
            bindgv();
        }
        protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // 通过"DataKeys"来传回需要的值
                string curvalue = gv.DataKeys[e.Row.RowIndex].Value.ToString();
                // perid and pername take the first two cells of each row as it is bound, so after
                // binding they hold the last row's values. Each row's script embeds its own
                // copies.
                perid = e.Row.Cells[0].Text;
                pername = e.Row.Cells[1].Text;

                string strScript = "var ret = new Object();ret.ID='" + perid + "';ret.Name='" + pername + "'; window.returnValue =ret;";

                // A click stores the person on window.returnValue and passes the grid id, the
                // hidden field id and the row's key to OnRowClick. A double-click stores the
                // person and closes the top window.
                e.Row.Attributes.Add("onclick", "javascript:" + strScript + ";OnRowClick('gv','hd','" + curvalue + "')");

                e.Row.Attributes.Add("ondblclick", "javascript:" + strScript + ";window.top.close();");
            }
        }
    }
}
