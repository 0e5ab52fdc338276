/*
 * Shows every row of t_nxj in a paged, sortable grid whose rows can be edited in place and saved
 * together. Pager1's NavigationClick puts add, del, modify or a page change in Pager1.msg. Add and
 * modify only build a modal dialog address in url, del deletes the selected row, and any other
 * value rereads the page size and page number. The sort column and direction live in ViewState,
 * while rownum and currentPage are inherited members, and DataGridDataBind reads all of them on
 * each bind. A row click stores that row's id in the hidden field hd, which del and modify read
 * and then clear.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace selraria.aspx.sys
{
	public class nxj : pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form2;
		protected System.Web.UI.WebControls.GridView gdv;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd1;
		public string sql ;
		protected selraria.modules.Pager Pager1;
		
		protected void Page_Load(object sender, System.EventArgs e)
{
	// Subscribed on every request, postbacks included, so the pager's click event reaches this
	// page.
	Pager1.NavigationClick+=new EventHandler(this.Pager1_NavigationClick);
    
    if(!this.Page.IsPostBack)
    {
	this.ViewState["SortOrder"] = "id";
	this.ViewState["OrderDire"] = "ASC";
	DataGridDataBind();
	}	
			
		}		
		csqlcon con=new csqlcon();
		public string url="";
		public string msg="";
		
		private void Pager1_NavigationClick(object sender,EventArgs e)
		{
		if(Pager1.msg=="add")
			{
				string id="";
				// A new record opens the edit page with an empty id.
				url="../showModal.aspx?url=sys/nxj_modify.aspx?id="+id;
			}
			else if(Pager1.msg=="del")
			{
				string id=hd.Value;
				if(id=="") ShowMessage("请选择一条记录!");
				else delrecord(id);
				
				// The grid is rebound even when nothing was deleted, and hd is cleared so the next
				// action needs a fresh selection.
				DataGridDataBind();
				hd.Value="";
			}
			else if(Pager1.msg=="modify")
			{
				string id=hd.Value;
				if(id=="") {ShowMessage("请选择一条记录!");}
				else
				{
					url="../showModal.aspx?url=sys/nxj_modify.aspx?id="+id;
					hd.Value="";
				}
			}
			else
			{			
				// Any other message means paging: the chosen rows per page and page number are
				// stored and pushed into the pager before rebinding.
				rownum=Pager1.listRowNum.SelectedValue ;
				currentPage=int.Parse(Pager1.ddl_page.SelectedValue);
				Pager1.PageSize = int.Parse(rownum);
				Pager1.CurrentPageIndex = currentPage;
				DataGridDataBind();
			}
		}


		
		private void delrecord(string str)
		{
			try
			{
				// The id is passed as a parameter; a failure of any kind shows the failure message
				// and is not rethrown.
				con.executesql("delete from t_nxj where id=@id",new SqlParameter("@id",str));
				ShowMessage("删除成功!");
				

			}
			catch
			{
				ShowMessage("删除失败!");
			}
		}

		private void DataGridDataBind()
		{
			
				sql="select * from t_nxj";
				
				DataView dv=new DataView();
				try
				{
					dv=con.getdataview(sql,"a");
				}
				catch
				{
					ShowMessage("没有相关数据!");
					return; 
				}

				// Sorting is done in memory on the DataView after the whole table has been loaded.
				dv.Sort=(string)this.ViewState["SortOrder"]+" "+(string)this.ViewState["OrderDire"];
				Pager1.RecordCount=dv.Count;
				Pager1.PageSize = int.Parse(rownum);
				Pager1.CurrentPageIndex = currentPage;
				// The pager gets the record count, page size and current page before it is handed
				// the grid.
				Pager1.SetPageGridView(gdv);

				gdv.DataSource=dv;
				gdv.DataKeyNames=new string[] {"id"};
				gdv.DataBind();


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
		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			DataGridDataBind();
		}

		protected void btn_modify_Click(object sender, EventArgs e)
		{
			int row_no=0;
			int num_error=0;
			string num_error_str="";
			string _reslut="";
			// Each row is saved with its own UPDATE, so a failure on one row still leaves the rows
			// before and after it saved.
			for(int i=0;i<gdv.Rows.Count;i++)
			{
				GridViewRow row=gdv.Rows[i];
				// Single quotes are stripped from every value before it is sent as a parameter.
				string id=((HiddenField)row.Cells[0].FindControl("id")).Value.Replace("'","");
				string min1=((TextBox)row.Cells[0].FindControl("tb_min1")).Text.Replace("'","");
				string max1=((TextBox)row.Cells[0].FindControl("tb_max1")).Text.Replace("'","");
				string jq_days=((TextBox)row.Cells[0].FindControl("tb_jq_days")).Text.Replace("'","");
				string memo=((TextBox)row.Cells[0].FindControl("tb_memo")).Text.Replace("'","");

				string sql1="update t_nxj set min1=@min1,max1=@max1,jq_days=@jq_days,memo=@memo where id=@id";
				// row_no counts from 1 and ends as the total number of rows tried.
				row_no=row_no+1;
				
				
				try
				{
					con.executesql(sql1,new SqlParameter("@min1",min1),new SqlParameter("@max1",max1),new SqlParameter("@jq_days",jq_days),new SqlParameter("@memo",memo),new SqlParameter("@id",id));
				}

				catch(Exception)
				{
					num_error=num_error+1;
					// Failed row numbers build up with a leading comma; failures on rows 2 and 5
					// give ",2,5".
					num_error_str=num_error_str+","+row_no.ToString();
				}
			}

			if(num_error==0)
			{
				_reslut="全部更新成功!";
			}
			else
			{
				// With 10 rows and 2 failures this reports 8 saved and 2 failed.
				_reslut="保存成功"+(row_no-num_error).ToString()+"条,有"+num_error.ToString()+"条失败！分别在第"+num_error_str+"行,请修改后再保存！";
			}		
			ShowMessage(_reslut);
			// Leaves edit mode before rebinding, so the grid shows the saved values.
			gdv.EditIndex=-1;
			DataGridDataBind();
		}

		
		protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if(e.Row.RowType == DataControlRowType.DataRow)
			{
				// Numbers rows across pages: the first row of page 3 with 10 rows per page gets 0
				// + 1 + 2 * 10 = 21.
				int index = e.Row.RowIndex + 1 + (Pager1.CurrentPageIndex - 1) * Pager1.PageSize;
				e.Row.Cells[0].Text = index.ToString();

				string tmp_id=gdv.DataKeys[e.Row.RowIndex].Value.ToString();
				// A single click passes the grid name, the hidden field name and the row id to the
				// client OnRowClick; a double click opens the edit page for that id.
				e.Row.Attributes.Add("onclick","OnRowClick('gdv','hd','"+tmp_id+"')");
				string url1="sys/nxj_modify.aspx";
				e.Row.Attributes.Add("ondblclick","Ondbclk('"+url1+"','"+tmp_id+"')");
			}
		}

		protected void gdv_Sorting(object sender, GridViewSortEventArgs e)
		{
			string sortExpression = e.SortExpression;

			// Repeating the sorted column flips the direction; choosing a new column keeps the
			// current direction.
			if(this.ViewState["SortOrder"].ToString() == sortExpression) 
			{
				if((string)this.ViewState["OrderDire"] == "Desc")
					this.ViewState["OrderDire"] = "ASC";
				else
					this.ViewState["OrderDire"] = "Desc";
			}
			else
			{
				this.ViewState["SortOrder"] = e.SortExpression;
			}

			foreach(DataControlField col in gdv.Columns)
			{
				col.HeaderText = col.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
				if(col.SortExpression == e.SortExpression)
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
