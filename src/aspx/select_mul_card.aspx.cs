/*
 * Lists one person's attendance log rows (t_kq_log joined to t_system_person) that have flag 0 and
 * no apply_id, optionally limited to a date range, in a sortable and paged GridView. On the first
 * load it reads perid from the request, sets the default sort to id descending and binds. Search,
 * column sorting and the pager's navigation event each rebind through DataGridDataBind. Page size
 * and page index live in Session under the same keys pagebase uses, while perid and the sort
 * column and direction live in ViewState. The close button only fills msg with a script that
 * returns an object with an empty ID and closes the top window.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using selraria;
using System.Data;
using selraria.modules;

namespace selraria.aspx
{
	/// <summary>
	/// select_mul_card 的摘要说明。
	/// </summary>
	public class select_mul_card : pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label lb;
		protected System.Web.UI.WebControls.Button btn_ok;
		protected System.Web.UI.WebControls.Button btn_close;
		protected System.Web.UI.WebControls.Label lblFactory;
		protected System.Web.UI.HtmlControls.HtmlInputText txtsdate;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.HtmlControls.HtmlInputText txtedate;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
		protected System.Web.UI.WebControls.GridView gv;
		protected selraria.modules.Pager Pager1;
		public string msg = "";
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
        /// <summary>
        /// Page size as text in Session["page"], "10" when unset; it hides pagebase.rownum, which
        /// uses the same key, so both always see the same value.
        /// </summary>
        public string rownum
        {
            set { Session["page"] = value; }
            get { if (Session["page"] == null)return "10"; else return (string)Session["page"]; }
        }
        /// <summary>
        /// Pager index from Session["CurrentPageIndex"], 1 when unset; the cast requires that an
        /// int was stored there.
        /// </summary>
        public int currentPage
        {
            set { Session["CurrentPageIndex"] = value; }
            get { if (Session["CurrentPageIndex"] == null)return 1; else return (int)Session["CurrentPageIndex"]; }
        }
		private csqlcon con=new csqlcon();
        /// <summary>
        /// Kept in ViewState so the perid read from the request on the first load survives later
        /// postbacks of this page.
        /// </summary>
        public string perid
        {
            set { ViewState["perid"] = value; }
            get { if (ViewState["perid"] == null)return ""; else return (string)ViewState["perid"]; }
        }
		protected void Page_Load(object sender, System.EventArgs e)
		{
            // Hiding pager buttons and attaching the handler run on every request, postbacks
            // included, because event wiring is not kept between requests and the NavigationClick
            // would otherwise not fire.
            Pager1.btn_add.Visible = false;
            Pager1.btn_Cancel.Visible = false;
            Pager1.btn_del.Visible = false;
            Pager1.btn_modify.Visible = false;
            Pager1.NavigationClick += new EventHandler(Pager1_NavigationClick);
			if(!IsPostBack)
			{
                // A missing perid parameter stores null, which the getter turns into "", so the
                // query then filters on per_id=''.
                perid = Request.Params["perid"];
                ViewState["SortOrder"] = "id";
                ViewState["OrderDire"] = "Desc";
				DataGridDataBind();
				btn_ok.Attributes.Add("onclick","Win_OK()");
			}
		}
        private void Pager1_NavigationClick(object sender, EventArgs e)
        {
            // The chosen size and page are saved to Session and pushed back into Pager1 before
            // rebinding, so later binds and other pages reuse them.
            rownum = Pager1.listRowNum.SelectedValue;
            currentPage = int.Parse(Pager1.ddl_page.SelectedValue);

            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            DataGridDataBind();
            
        }
		private void DataGridDataBind()
		{
            string s_date, e_date;
            string tj = "";
        
            s_date = txtsdate.Value;
            e_date = txtedate.Value;
           
            
            // The filter applies only when both boxes are filled; a start value X becomes "X
            // 00:00:00" and an end value Y becomes "Y 23:59:59", so BETWEEN covers both whole
            // days.
            if (s_date != "" && e_date != "" )
            {
                s_date = s_date + " 00:00:00";
                e_date = e_date + " 23:59:59";

                // SqlText doubles single quotes before concatenation; convert(datetime, ...)
                // parses the text on the server, so unparseable input makes the query throw and
                // lands in the catch below.
                tj = tj + " and log_date between convert(datetime,'" + SqlText(s_date) + "') and " +
                    " convert(datetime,'" + SqlText(e_date) + "') ";
            }
            
			string strsql="select r.id,r.per_id,p.per_name,r.log_date,r.eq_desc from t_kq_log r,t_system_person p "+
                    " where r.per_id=p.per_id and r.flag=0 and apply_id is null and r.per_id='"+SqlText(perid)+"'"+ tj + "";
		
            DataView dv = new DataView();
            try
            {
                // Any query failure shows an alert and returns before the grid is bound.
                dv = con.getdataview(strsql, "a");
            }
            catch
            {
                ShowMessage("没有相关数据!");
                return;
            }
            // Builds e.g. "id Desc"; DataView.Sort accepts ASC/DESC in any letter case.
            string SortField = (string)ViewState["SortOrder"] + " " + (string)ViewState["OrderDire"];
            dv.Sort =SortField;
            // Pager1 needs count, size and index before SetPageGridView configures gv, and only
            // then is the view bound; "id" as the data key lets chosen rows map back to log ids.
            Pager1.RecordCount = dv.Count;
            Pager1.PageSize = int.Parse(rownum);
            Pager1.CurrentPageIndex = currentPage;
            Pager1.SetPageGridView(gv);
            gv.DataSource = dv;
			gv.DataKeyNames = new string[]{"id"};
			gv.DataBind();
		}
		/// <summary>
		/// Clicking the sorted column toggles direction; clicking another column switches column
		/// but keeps the direction. Example: from "id Desc", clicking id gives id ASC, then
		/// clicking log_date gives log_date ASC.
		/// </summary>
		protected void gv_Sorting(object sender,GridViewSortEventArgs e)
		{

            string SortField = e.SortExpression;
			if(ViewState["SortOrder"].ToString() == SortField)
			{
                if((string)ViewState["OrderDire"]=="Desc")
                    ViewState["OrderDire"] = "ASC";
                else
                    ViewState["OrderDire"] = "Desc";
				
			}
			else
			{
				ViewState["SortOrder"] =e.SortExpression;
			}
			foreach(DataControlField col in gv.Columns)
			{
                // Arrows are stripped from every header and added only to the clicked column, so
                // at most one header carries one.
                col.HeaderText = col.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
                if (col.SortExpression == e.SortExpression) 
				{
                    if (ViewState["OrderDire"].ToString() == "Desc") col.HeaderText += "▼"; else col.HeaderText += "▲";

				}
			}
			DataGridDataBind();
		}
	
	
		/// <summary>
		/// Search does not reset currentPage, so results bind at whatever page index Session holds.
		/// </summary>
		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			DataGridDataBind();
		}

		protected void btn_close_Click(object sender, System.EventArgs e)
		{
			msg="var ret = new Object();ret.ID=''; window.returnValue =ret;window.top.close();";
		}
	}
}
