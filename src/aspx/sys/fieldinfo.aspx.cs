/*
 * Lists, searches, sorts, pages, edits in place and deletes the t_system_baseinfo rows of one
 * info_type, which is given as typeId in the query string. The search text, chosen column, type
 * and sort order live in ViewState, while page size and page number live in Session. Every action
 * updates that state and then calls DataGridDataBind, which rebuilds the query and rebinds gdv
 * through Pager1. Row clicks pass the row id and the name hd to the client script OnRowClick, and
 * the pager's del and modify commands read the selected id back from hd.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using selraria.modules;
namespace selraria.aspx.sys
{
	public class fieldinfo : pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form2;
		protected System.Web.UI.WebControls.Label lblShowMsg;
		protected System.Web.UI.WebControls.DropDownList ddl_tj;
		protected System.Web.UI.WebControls.TextBox tb_value;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.Button btn_export;
		protected System.Web.UI.WebControls.Button btn_modify;
		protected System.Web.UI.WebControls.GridView gdv;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd1;
		protected DropDownList DDLDEPT;
		protected Label Label2;
		protected DropDownList DDLSEX;
		protected Label Label1;
		protected Pager Pager1;
		private csqlcon con = new csqlcon();
		/// <summary>
		/// Unlike the other properties, this one has no default, so it must hold a value before it
		/// is read. DataGridDataBind reads it only once txtvalue is non-empty, because the || test
		/// stops early.
		/// </summary>
		public String tj
		{
			get { return this.ViewState["tj"].ToString();}
			set { this.ViewState["tj"] = value;} 
		}
		public String txtvalue
		{
			get 
			{
				object o = this.ViewState["txtvalue"];
				if (o == null)
					return "";
				else
					return this.ViewState["txtvalue"].ToString();
			}
			set { this.ViewState["txtvalue"] = value;} 
		}
		public String type_id
		{
			get 
			{
				object o = this.ViewState["type_id"];
				if (o == null)
					return "";
				else
					return (string) o;
			}
			set { this.ViewState["type_id"] = value;} 
		}
		public String sid
		{
			get 
			{
				object o = this.ViewState["sid"];
				if (o == null)
					return String.Empty;
				else
					return (string) o;
			}
			set { this.ViewState["sid"] = value;} 
		}
		/// <summary>
		/// Page size and page number are kept in Session rather than ViewState, so they persist for
		/// the whole session. The defaults are 10 rows and page 1.
		/// </summary>
		public String rownum
		{
			get 
			{
				object o = Session["rownum"];
				if (o == null)
					return "10";
				else
					return (string) o;
			}
			set 
			{ 
				Session["rownum"] = value;
			} 
		}
		public int currentPage
		{
			get 
			{
				object o = Session["currentPage"];
				if (o == null)
					return 1;
				else
					return (int) o;
			}
			set { Session["currentPage"] = value;} 
		}
		protected void Page_Load(object sender, System.EventArgs e)
		{
			Pager1.NavigationClick+=new EventHandler(Pager1_NavigationClick);
       		if (!this.Page.IsPostBack)
			
       		{
				// A missing or empty typeId leaves type_id empty, and the query then matches rows
				// whose info_type is an empty string.
				if((Request.Params["typeId"]!=null)&&(Request.Params["typeId"].ToString()!=""))
					{
						type_id=Request.Params["typeId"].ToString();
						hd1.Value=type_id;
					}
				
				if (type_id=="")
					lblShowMsg.Text ="";
				else
					lblShowMsg.Text =HttpUtility.HtmlEncode(type_id);

				// A search passed in the query string is preselected. The column in tj is applied
				// later only if ddl_tj offers it.
				this.tj = Request.Params["tj"];
				this.txtvalue = Request.Params["value"];
				if(this.txtvalue!="" && this.txtvalue!=null)
				{
					this.tb_value.Text = this.txtvalue;
					this.ddl_tj.SelectedValue = this.tj;
				}				
				// The first sort is sort_id ascending. gdv_Sorting later flips or replaces these
				// two keys.
				this.ViewState["SortOrder"] = "sort_id";	
				this.ViewState["OrderDire"]="asc";
				
				this.DataGridDataBind();
			}
		}
		public String url="";
		public String msg="";
		/// <summary>
		/// Pager1.msg names the pager command. add and modify set url to a modal editor address,
		/// del removes the row whose id is in hd, and any other value is treated as a page change.
		/// </summary>
		private void Pager1_NavigationClick(object sender, System.EventArgs e)
		{
			if(Pager1.msg=="add")
			{
				String ctxt = "";
				// The add address carries an empty id together with the current type.
				url="../showModal.aspx?url=sys/fieldinfo_modify.aspx?id="+ctxt+"~typeid="+type_id;
			}
			else
			{
				if(Pager1.msg == "del")
				{
					String cid = this.hd.Value;
					if(cid == "")
						ShowMessage("请选择一条记录!");
					else
						delrecord(cid);
					
					// The list is rebound and hd is cleared even when nothing was deleted.
					this.DataGridDataBind();
					hd.Value="";
				}
				else
				{
					if(Pager1.msg=="modify")
					{
						String cid = this.hd.Value;
				
						if(cid == "")
							ShowMessage("请选择一条记录!");
						else
						{
							url="../showModal.aspx?url=sys/fieldinfo_modify.aspx?id="+cid;
							hd.Value="";
						}
					}
					else
					{
						// Takes the size and page chosen in the pager's lists, stores them in
						// Session and applies them before rebinding.
						rownum=Pager1.listRowNum.SelectedValue;
						currentPage=int.Parse(Pager1.ddl_page.SelectedValue);
						Pager1.PageSize=int.Parse(rownum);
						Pager1.CurrentPageIndex= currentPage;
						this.DataGridDataBind();
					}
				}
			}
		}
		private void delrecord(string str)
		{
			try
			{
				// Single quotes are doubled so the id stays inside its string literal. On success,
				// msg gets a script that points the base frame to baseinfo.aspx.
				con.executesql("delete from t_system_baseinfo where id='"+str.Replace("'", "''")+"'");
				ShowMessage("删除成功!");
				msg="parent.frames.base.location='baseinfo.aspx'";
			}
			catch
			{
				ShowMessage("删除失败!");
			}

		}
		public String sql;
		private void DataGridDataBind()
		{
			
			String str=null;
			DataView dv=new DataView();	
			// The like filter is added only when there is search text and tj matches a value in
			// ddl_tj, so the column name comes from the drop-down's values. The text has its
			// quotes doubled. Example: tj info_name and text ab give " and info_name like '%ab%'".
			if(this.txtvalue == "" || this.txtvalue == null || ddl_tj.Items.FindByValue(this.tj) == null)
				str = "";
			else
				str = " and "+this.tj+ " like '%" + txtvalue.Replace("'", "''") + "%'";
			
			this.sql = @"select * from t_system_baseinfo where info_type='"+type_id.Replace("'", "''")+"' "+str+" ";
			try
			{
				dv = con.getdataview(sql,"a");
			}
			catch
			{
				// If the query fails, a message is shown and the method returns before the grid is
				// rebound.
				ShowMessage("没有相关数据!");
				return;
			}
			
			//生成能排序的DataView
			string sortCol = (string)this.ViewState["SortOrder"];
			string ascordesc = (string)this.ViewState["OrderDire"];
			
			string sortexper = sortCol + " " + ascordesc;
			
			// The sort string is, for example, "sort_id asc", built from the ViewState keys set on
			// first load or by gdv_Sorting.
			dv.Sort = sortexper;
			// The pager receives the full row count and the size and page from Session before
			// SetPageGridView runs. gdv is then bound to the whole view, keyed by id for
			// gdv_RowDataBound.
			this.Pager1.RecordCount=dv.Count;
			this.Pager1.PageSize=int.Parse(rownum);
			this.Pager1.CurrentPageIndex=this.currentPage;
			this.Pager1.SetPageGridView(gdv);
			this.gdv.DataSource=dv;
			this.gdv.DataKeyNames=new string[]{"id"};
			gdv.DataBind();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(System.EventArgs e)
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

		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			this.tj = ddl_tj.SelectedValue;
			this.txtvalue = this.tb_value.Text;
			this.DataGridDataBind();
		}

		protected void btn_modify_Click(object sender, EventArgs e)
		{
			int rec=0;
			int errpos=0;
			string poststr="";
			string rstr="";
			// Saves every row currently in the grid with one update each, whether or not it
			// changed. rec counts rows, errpos counts failures, and poststr collects the 1-based
			// numbers of failed rows. Example: five rows with rows 2 and 5 failing give rec 5,
			// errpos 2, poststr ",2,5", and a message reporting 3 saved and 2 failed.
			for (int i = 0; i < this.gdv.Rows.Count; i++)
			{
				GridViewRow grv = this.gdv.Rows[i];
				// Quotes are removed from the id and doubled in the edited texts, since all of
				// them go into string literals in the update.
				string str_id=((HiddenField)grv.Cells[0].FindControl("id")).Value.Replace("'", ""); 
				string str_sort=((TextBox)grv.Cells[0].FindControl("tb_sort_id")).Text.Replace("'", "''");
				string str_code=((TextBox)grv.Cells[0].FindControl("tb_info_code")).Text.Replace("'", "''");
				string str_desc=((TextBox)grv.Cells[0].FindControl("tb_info_desc")).Text.Replace("'", "''");
				string str_name=((TextBox)grv.Cells[0].FindControl("tb_info_name")).Text.Replace("'", "''");

				String sql = "update t_system_baseinfo set sort_id='"+str_sort+"',info_code='"+str_code+"',info_desc='"+
					str_desc+"',info_name='"+str_name+"' where id='"+str_id+"'";
				rec++;
				try
				{
					con.executesql(sql);
									
				}
				catch
				{
					errpos++;
					poststr+=","+rec.ToString();
				}
			}
			if(errpos==0)
			{
				rstr="全部更新成功!";
			}
			else
			{
				rstr="保存成功"+(rec-errpos).ToString()+"条,有"+errpos.ToString()+"条失败！分别在第"+poststr+"行,请修改后再保存！";
			}
			ShowMessage(rstr);
			// Leaves edit mode and reloads the grid so it shows what was stored.
			this.gdv.EditIndex = -1;
			this.DataGridDataBind();
		}
		protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				// Computes a running number across pages. Example: row index 4 on page 3 with page
				// size 10 gives 4 + 1 + 20 = 25.
				int nSeqID = e.Row.RowIndex + 1 + ((Pager1.CurrentPageIndex - 1) * Pager1.PageSize);
				e.Row.Cells[0].Text = nSeqID.ToString();
				// The row's id key feeds the client handlers. A click passes it with gdv and hd to
				// OnRowClick, and a double click passes it to Ondbclk with the edit page and the
				// sizes 450px and 250px.
				string sKeyID = this.gdv.DataKeys[e.Row.RowIndex].Value.ToString();
				e.Row.Attributes.Add("onclick", "OnRowClick('gdv','hd','" + sKeyID + "')");
				e.Row.Attributes.Add("ondblclick", "Ondbclk('sys/fieldinfo_modify.aspx','" + sKeyID + "','450px','250px','fieldinfo.aspx')");
			} 
		}

		protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
		{		
			string sortExpression = e.SortExpression;
			// Clicking the current sort column toggles between Desc and ASC. The first click after
			// load turns asc into Desc, because only the exact value Desc is treated as
			// descending. Clicking a new column keeps the current direction.
			if (this.ViewState["SortOrder"].ToString() == sortExpression)
			{
				if ((string)this.ViewState["OrderDire"] == "Desc") 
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
				this.ViewState["SortOrder"] = e.SortExpression;
			}

			// Arrows are stripped from every header first, so only the sorted column ends up
			// carrying ▼ or ▲.
			foreach (DataControlField col in gdv.Columns)
			{
				col.HeaderText = col.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
				if (col.SortExpression == e.SortExpression)
				{
					if(this.ViewState["OrderDire"].ToString() == "Desc")
						col.HeaderText = col.HeaderText + "▼";
					else
						col.HeaderText = col.HeaderText + "▲";
				}
			}			
			DataGridDataBind();
		}		
	}
}
