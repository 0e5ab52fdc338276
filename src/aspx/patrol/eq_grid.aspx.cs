/*
 * Lists rows of t_eqbaseinfo in a paged, sortable GridView, optionally narrowed to one eq_type
 * from the query string and by a text search on a column picked in ddl_tj. DataGridDataBind builds
 * the query, sorts the DataView by the column and direction kept in ViewState, hands paging to
 * Pager1 and caches the view under the user's id. Pager1's NavigationClick routes add, delete,
 * modify and page changes: add and modify only set url, while delete runs here and rebinds. Row
 * clicks put ids into hidden fields that those actions read.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace selraria.aspx.patrol
{
	public class eq_grid : pagebase
	{
		protected selraria.modules.Pager Pager1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lblShowMsg;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.DropDownList ddl_tj;
		protected System.Web.UI.WebControls.TextBox tb_value;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.Button btn_export;
		protected System.Web.UI.WebControls.Button btn_imp;
		protected System.Web.UI.WebControls.GridView gdv;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdSetValue;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd_typeid;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd_typename;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
		csqlcon con = new csqlcon();
		public string msg="";
		public string url="";
		public string condition="";
		public string sql = "";
        public string sid = "";

        /// <summary>
        /// Stored in ViewState and read as "-1" when never set. DataGridDataBind skips the type
        /// filter only for an empty string, so the default still adds the condition eq_type='-1'.
        /// </summary>
        public string typeid
        {
            get
            {
                if (ViewState["typeid"] == null)
                    return "-1";
                else
                    return (string)(ViewState["typeid"]);
            }
            set
            {
                ViewState["typeid"] = value;
            }
        }
        /// <summary>
        /// Shown HTML-encoded in lblShowMsg and passed on in the edit dialog URL. It stays empty
        /// unless a typeid arrives with the request.
        /// </summary>
        public string typename
        {
            get
            {
                if (ViewState["typename"] == null)
                    return string.Empty;
                else
                    return (string)(ViewState["typename"]);
            }
            set
            {
                ViewState["typename"] = value;
            }
        }


		protected void Page_Load(object sender, System.EventArgs e)
		{

            // Subscribed on every request, postbacks included, because a new page object is built
            // for each request. Without this line, pager clicks would reach no handler here.
            this.Pager1.NavigationClick += new System.EventHandler(Pager1_NavigationClick);
            if (!this.Page.IsPostBack)
            {
                // typename is copied only together with a non-empty typeid. Both are mirrored into
                // hidden inputs for client script.
                if (Request.Params["typeid"] != null && Request.Params["typeid"].ToString() != "")
                {
                    typeid = Request.Params["typeid"];
                    typename = Request.Params["typename"];
                    hd_typeid.Value = typeid;
                    hd_typename.Value = typename;
                }
                lblShowMsg.Text = HttpUtility.HtmlEncode(typename);
                
                // The first search comes from tj and value in the query string. The controls are
                // preset only when a value is given.
                this.tj = Request.Params["tj"];
                txtvalue = Request.Params["value"];
                if (txtvalue != "" && txtvalue!=null)
                {
                    tb_value.Text = txtvalue;
                    ddl_tj.SelectedValue = tj;
                }
                // The default order is id descending. gdv_Sorting changes these two ViewState
                // keys, and DataGridDataBind reads them on every bind.
                this.ViewState["SortOrder"] = "id"; //Default Sort Column              
                this.ViewState["OrderDire"] = "desc"; //Default Sort Direction

                DataGridDataBind();
            }
		}

        private void Pager1_NavigationClick(object sender, System.EventArgs e)
        {
            // Pager1.msg picks the action: add, del or modify. Any other value is treated as a
            // page or page-size change.
            if (Pager1.msg == "add")
            {
                string id = "";
                // An empty id asks eq_edit for a new record. '~' separates the inner parameters
                // because '&' would end the single url parameter of showModal.aspx.
                this.url = "../showModal.aspx?url=patrol/eq_edit.aspx?id=" + id+"~typeid="+typeid+"~typename="+HttpUtility.JavaScriptStringEncode(typename);
            }
            else if (Pager1.msg == "del")
            {
                // tbhSelectID holds the ids in the form DelRecord expects, for example "3,7,12".
                // The grid is rebound and the selection cleared whether or not a delete ran.
                string id = tbhSelectID.Value;
                if (id == "") this.ShowMessage("请选择一条记录!");
                else
                    DelRecord(id);
                DataGridDataBind();
                tbhSelectID.Value = "";
            }
            else if (Pager1.msg == "modify")
            {
                // Modify uses the single id that the row onclick wrote into hdSetValue. The field
                // is cleared afterwards, so the next modify without a new click asks for a
                // selection.
                string id = hdSetValue.Value;
                if (id == "")
                {
                    ShowMessage("请选择一条记录!");
                }
                else
                {
                    this.url = "../showModal.aspx?url=patrol/eq_edit.aspx?id=" + id + "~typeid=" + typeid + "~typename=" + typename;
                    hdSetValue.Value = "";
                }
            }
            else
            {
                // Copies page size and page index from Pager1's own lists into rownum and
                // currentPage, which DataGridDataBind applies again when it binds.
                rownum = Pager1.listRowNum.SelectedValue;
                currentPage = int.Parse(Pager1.ddl_page.SelectedValue);
                Pager1.PageSize = int.Parse(rownum);
                Pager1.CurrentPageIndex = currentPage;
                DataGridDataBind();
            }
        }

        private void DelRecord(string str)
        {
            // Accepts only digits separated by single commas: "3,7,12" passes, but "3,,7" and "3,
            // 7" do not. The list can then go unquoted inside IN (...).
            if (!Regex.IsMatch(str, @"^\d+(,\d+)*$"))
            {
                ShowMessage("删除失败!");
                return;
            }
            string sql = " delete from t_eqbaseinfo where id in (" + str + ") ";
            try
            {
                con.executesql(sql);
                ShowMessage("删除成功!");
            }
            catch
            {
                ShowMessage("删除失败!");
            }
        }

        private void DataGridDataBind()
        {
            string swhere = "";
            // The text filter applies only when there is search text and ddl_tj has an item whose
            // value equals tj, so the column name written into the SQL is always one of ddl_tj's
            // values. For example, tj eq_name with text pump gives " and eq_name like '%pump%'".
            if (txtvalue == "" || txtvalue == null || ddl_tj.Items.FindByValue(tj) == null) swhere = " ";
            else swhere = " and " + tj + " like '%" + txtvalue.Replace("'", "''") + "%'";

            if(typeid!="") swhere+=" and eq_type='"+typeid.Replace("'", "''")+"'";
            
            // (1=1) lets every optional filter begin with " and ". The eq_type column in the
            // result is replaced by the matching info_name from t_system_baseinfo.
            string sqlselect = "select id,eq_id,eq_name,eq_desc,card_id,card_no,card_state,(select info_name from t_system_baseinfo where id=eq_type) eq_type  from t_eqbaseinfo where (1=1) " + swhere;
            System.Data.DataView dv = new DataView();

            try
            {
                // If the query fails, the page shows the no-data message and returns before the
                // grid binds. The finally block still closes con.sqlcon on both paths.
                dv = con.getdataview(sqlselect, "a");
            }
            catch
            {
                this.ShowMessage("没有相关数据!");
                return;
            }
            finally
            {
                con.sqlcon.Close();
            }

            // Builds a DataView sort string such as "id desc". The column must exist in the view,
            // so every SortExpression in gdv must name one of the selected columns.
            string _expression = (string)(ViewState["SortOrder"]) + " " + (string)(ViewState["OrderDire"]);
            dv.Sort = _expression;
            // Pager1 receives the full filtered count, the page size and the page index, and then
            // works on gdv before the bind. rownum must hold a number by this point, or int.Parse
            // throws.
            Pager1.RecordCount = dv.Count;
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            Pager1.SetPageGridView(gdv);
            gdv.DataSource = dv;
            gdv.DataKeyNames = new string[] { "id" };
            gdv.DataBind();
            // Caches the sorted, filtered view under the user's id with a 20-minute absolute
            // expiry and no sliding. Each bind overwrites the same key, so the cache follows the
            // latest search and sort.
            this.Context.Cache.Insert(per.Userid, dv, null,
            DateTime.Now.AddMinutes(20), TimeSpan.Zero);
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


        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // Copies the chosen column and the text into tj and txtvalue before rebinding;
            // currentPage is left as it is.
            tj = this.ddl_tj.SelectedValue;
            txtvalue = tb_value.Text;

            DataGridDataBind();
        }
        protected void btn_export_Click(object sender, EventArgs e)
        {
            // Passing true ends the rest of this request once the redirect is issued.
            Response.Redirect("../ExpExcel.aspx?Tit=设备信息", true);
        }
        protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
        {
            string currentSortOrder = e.SortExpression;

            //If the Sort Order is the same as last time, then reverse the order (Asc/Desc)
            if ((this.ViewState["SortOrder"]).ToString() == currentSortOrder)
            {
                if ((string)(this.ViewState["OrderDire"]) == "Desc")
                {
                    this.ViewState["OrderDire"] = "ASC";
                }
                else
                {
                    this.ViewState["OrderDire"] = "Desc";
                }
            }
            else
            {
                //Sort Order is not the same therefore a new column has been selected to sort
                //and sort order is stored
                this.ViewState["SortOrder"] = e.SortExpression;
            }

            //Remove the little arrow (sorting icon) from the previously sorted column
            foreach (DataControlField field in gdv.Columns)
            {
                // Strips both arrows from every header, then appends one to the clicked column
                // only: ▼ for "Desc" and ▲ for any other direction.
                field.HeaderText = field.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);

                if (field.SortExpression == e.SortExpression)
                {
                    if (this.ViewState["OrderDire"].ToString() == "Desc")
                        field.HeaderText = field.HeaderText + "▼";
                    else
                        field.HeaderText = field.HeaderText + "▲";
                }
            }
            
            DataGridDataBind();        
        }
        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // DataKeys is indexed by the row's position on the current page and yields the id
                // named in DataKeyNames.
                string stuid = gdv.DataKeys[e.Row.RowIndex].Value.ToString();
                // A single click passes the grid id, the hdSetValue field id and the row id to
                // client script, and the modify action later reads hdSetValue. A double click
                // passes the eq_edit address and the row id.
                e.Row.Attributes.Add("onclick", "chkSelected();OnRowClick('gdv','hdSetValue','" + stuid + "')");
                string url = "patrol/eq_edit.aspx";
                e.Row.Attributes.Add("ondblclick", "OnRowClickRefresh('" + url + "','" + stuid + "')");
            }
        }
        protected void ddl_hd_SelectedIndexChanged(object sender, EventArgs e)
        { }
        
	}
}
