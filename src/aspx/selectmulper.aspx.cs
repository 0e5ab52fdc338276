/*
 * Lists the people of one department in a sortable grid and shows how many there are. The
 * department id comes from the deptid query value on the first request. It is kept in ViewState
 * along with the sort column and direction. bindgv reads all three on every bind, so Page_Load and
 * gv_Sorting only update that state and then call it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Web.Security;


namespace selraria.aspx
{
	public class selectmulper : pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectID;
		protected System.Web.UI.WebControls.Button btnOK;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.Panel Panel2;
		protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
		protected System.Web.UI.WebControls.GridView gv;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tbhSelectName;
		protected System.Web.UI.WebControls.Label lblDepartmentNumber;
		protected System.Web.UI.WebControls.Label lblNumber;

		csqlcon con=new csqlcon();

		/// <summary>
		/// Department filter kept across postbacks; it reads "-1" until a non-empty deptid query
		/// value has been stored.
		/// </summary>
		public string deptid
		{
			get{
				object obj=this.ViewState["id"];
				if(obj==null) return "-1";
				else return (string)obj;
			}
			set {
				this.ViewState["id"]=value;
			}
		}

		/// <summary>
		/// ViewState-backed value that reads "0" until set.
		/// </summary>
		public string ispwd
		{
			get{
				object obj=this.ViewState["ispwd"];
				if(obj==null) return "0";
				else return (string) obj;
			}
			set {
				this.ViewState["ispwd"]=value;
			}
		}
		protected void Page_Load(object sender, System.EventArgs e)
		{
			
			if(!IsPostBack)
			{
				// An absent or empty deptid leaves the "-1" default in place, and that value is
				// still passed to the query.
				if(Request.Params["deptid"]!=null &&Request.Params["deptid"].ToString()!="")
				{
					deptid=Request.Params["deptid"].ToString();
				}
				this.ViewState["SortOrder"] = "per_id";
				this.ViewState["OrderDire"] = "Desc";
				bindgv();
				// Adds a client-side onclick so the browser runs Win_OK when OK is pressed.
				btnOK.Attributes.Add("onclick","Win_OK()");

			}
		}
		
		private void bindgv()
		{
			string sqlstr="select p.id,p.per_id,p.per_name,p.sex,p.dept_id,p.pwd,d.dept_name  from t_system_person p,t_system_department d where p.dept_id=d.id and d.id=@deptid";
			DataView dv=new DataView();
			try
			{
				// The department id goes in as the @deptid parameter rather than being joined into
				// the SQL text.
				dv=con.getdataview(sqlstr,"a",new SqlParameter("@deptid",deptid));
			}
			catch
			{
				// On a query failure the grid and the count label keep whatever they held before.
				ShowMessage("没有相关数据!");
				return; 
			}

			lblNumber.Text=dv.Count.ToString();
			

			// Gives for example "per_id Desc", the DataView sort syntax of column then direction.
			string strsort = (string)this.ViewState["SortOrder"] + " " + (string)this.ViewState["OrderDire"];
			dv.Sort = strsort;
			gv.DataSource=dv;
			gv.DataKeyNames=new string[] {"id"};
			gv.DataBind();
		
	
		}

		protected void gv_Sorting(object sender, GridViewSortEventArgs e)
		{
			string sortExpression = e.SortExpression;

			// Clicking the current sort column flips between Desc and ASC; a different column
			// becomes the sort key and keeps the current direction.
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

			foreach(DataControlField col in gv.Columns)
			{
				// Arrows are stripped from every header first, so only the sorted column shows
				// one.
				col.HeaderText = col.HeaderText.Replace("▼", string.Empty).Replace("▲", string.Empty);
				if(col.SortExpression == e.SortExpression)
				{
					if(this.ViewState["OrderDire"].ToString() == "Desc")
						col.HeaderText = col.HeaderText + "▼";
					else
						col.HeaderText = col.HeaderText + "▲";
				}
			}

			bindgv();
		}

		protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
		{
		}

		public string pwdnew="";
		protected void btnOK_Click(object sender, System.EventArgs e)
		{
		}
	}
}
