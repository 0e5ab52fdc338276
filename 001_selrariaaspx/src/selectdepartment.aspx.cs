using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace selraria.aspx
{
    public class selectper : pagebase
    {
        private csqlcon con = new csqlcon();
        public string pwdnew = "";
        public string perid = "";
        public string pername = "";

        protected HtmlForm form1;
        protected Label lblDepartmentNumber;
        protected Label lblNumber;
        protected Button Button1;
        protected Button btnCancel;
        protected GridView gv;
        protected HtmlInputHidden hd;
        protected HtmlInputHidden tbhSelectName;
        protected HtmlInputHidden tbhSelectID;

        #region 自定义属性
        public string deptid
        {
            get
            {
                object o = this.ViewState["id"];
                if (o == null)
                    return "-1";
                else
                    return (String)o;
            }
            set
            {
                this.ViewState["id"] = value;
            }
        }
        public string ispwd
        {
            get
            {
                object o = this.ViewState["ispwd"];
                if (o == null)
                    return "0";
                else
                    return (String)o;
            }
            set
            {
                this.ViewState["ispwd"] = value;
            }
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (Request.Params["deptid"] != null && Request.Params["deptid"].ToString() != "")
                {
                    long deptno;
                    if (long.TryParse(Request.Params["deptid"].ToString(), out deptno))
                        deptid = Request.Params["deptid"].ToString();
                }

                this.ViewState["SortOrder"] = "per_id";
                this.ViewState["OrderDire"] = "asc";
                bindgv();
            }
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        private void bindgv()
        {
            string sql;
            sql = "select p.id,p.per_id,p.per_name,p.sex,p.dept_id,p.pwd,d.dept_name  from t_system_person p,t_system_department d where p.dept_id=d.id and d.id=" + deptid;

            DataView dv = new DataView();
            try
            {
                dv = con.getdataview(sql, "a");
            }
            catch
            {
                ShowMessage("没有相关数据!"); return;
            }
            lblNumber.Text = dv.Count.ToString();
            string order = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];
            dv.Sort = order;
            gv.DataSource = dv;
            gv.DataKeyNames = new String[] { "id" };
            gv.DataBind();
        }

        protected void gv_Sorting(object sender, GridViewSortEventArgs e)
        {
            string name = e.SortExpression;
            if (this.ViewState["SortOrder"].ToString() == name)
            {
                if ((string)this.ViewState["OrderDire"] == "Desc") this.ViewState["OrderDire"] = "ASC"; else this.ViewState["OrderDire"] = "Desc";
            }
            else
            {
                this.ViewState["SortOrder"] = e.SortExpression;
            }
            //清除所有列标识
            foreach (DataControlField dc in this.gv.Columns)
            {
                dc.HeaderText = dc.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (dc.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc") dc.HeaderText = dc.HeaderText + "▼";
                    else dc.HeaderText = dc.HeaderText + "▲";
                }
            }
            bindgv();
        }

        protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                string id = gv.DataKeys[e.Row.RowIndex].Value.ToString();
                perid = e.Row.Cells[0].Text;
                pername = e.Row.Cells[1].Text;

                e.Row.Attributes.Add("onclick", "javascript:sel('" + perid + "','" + pername + "');OnRowClick('gv','hd','" + id + "')");
                e.Row.Attributes.Add("ondblclick", "javascript:sel('" + perid + "','" + pername + "');window.top.close();");
            }
        }

    }
}
