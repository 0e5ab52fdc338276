/*
 * Edits one role's modify and query rights on the menus, filtered by a top-level menu chosen in
 * ddlApp. GROUPID comes from the query string on the first load and is kept in ViewState. Without
 * it, the page writes a prompt and ends the response. Saving checks hdnDgChanged and each row's
 * hdnChanged for "1". It rewrites only those rows and then rebinds.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace selraria.aspx.sys
{
	/// <summary>
	///	A role's rights on the menus (t_system_role_right), for the role given by GROUPID; role.aspx
	///	opens it in frm_role_menu.aspx.
	/// </summary>
	public class menu : pagebase
	{
		protected selraria.modules.Pager Pager1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lblGroupName;
		protected System.Web.UI.WebControls.Label lblMenu;
		protected System.Web.UI.WebControls.DropDownList ddlApp;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnDgChanged;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.DataGrid dgrdRight;
		private csqlcon con = new csqlcon();
        public string GROUPID
        {
            get
            {
                if (ViewState["GROUPID"] == null)
                    return "";
                else
                    return this.ViewState["GROUPID"].ToString();
            }
            set
            {
                this.ViewState["GROUPID"] = value;
            }
        }
		protected void Page_Load(object sender, System.EventArgs e)
		{
            // Handlers are attached on every load, postbacks included. The pager's add, delete and
            // modify buttons are hidden because this page only edits existing rights.
            Pager1.NavigationClick += new System.EventHandler(Pager1_NavigationClick);
            Pager1.btn_add.Visible = false;
            Pager1.btn_del.Visible = false;
            Pager1.btn_modify.Visible = false;
			if (!Page.IsPostBack)
			{
				if (this.Page.Request.QueryString["GROUPID"]==null)
				{
					string strMessage="<font size=4><strong><center>请从左边列表选择角色</font>";
					this.Page.Response.Write(strMessage);
					// Response.End stops the request here, so nothing below runs.
					this.Page.Response.End();
					return;
				}
				else
					GROUPID=this.Page.Request.QueryString["GROUPID"];

				SqlDataReader dr=con.getdatareader("select info_name from t_system_baseinfo where id=@id",new SqlParameter("@id",GROUPID));
				if (dr.Read())
				{
					this.lblGroupName.Text="当前角色： "+dr["info_name"].ToString();
				}
				// The reader and then the connection are closed before the next queries use con.
				dr.Close();
                con.sqlcon.Close();
				BindAppList();
				// BindAppList must come first: the "所有" item inserted at index 0 (value "0") is
				// the initial selection.
				BindData(GROUPID,this.ddlApp.SelectedItem.Value);
			}
		}
        private void Pager1_NavigationClick(object sender, System.EventArgs e)
        {
            BindData(this.GROUPID, this.ddlApp.SelectedValue);
        }

		private void BindAppList()
		{
			DataSet ds=con.getdataset("select ID,MENU_NAME,parent_id from t_system_menu where parent_id=0 order by sort_id");
			ddlApp.DataSource = ds;
			ddlApp.DataTextField="MENU_NAME";
			ddlApp.DataValueField="ID";
			ddlApp.DataBind();
			this.ddlApp.Items.Insert(0,new ListItem("所有","0"));
		}

		private void BindData(string strGroupKey,string App)
		{
			// App "0" lists every menu with a parent; any other value lists the children of that
			// app. @App is passed in both cases but is unused for "0". A rights column is null
			// when the role has no row for that menu.
			string sql="select id,menu_name,(select if_modify from t_system_role_right where role_id=@role_id and menu_id=m.id) if_modify,(select if_query from t_system_role_right where role_id=@role_id and menu_id=m.id) if_query from t_system_menu m where "+(App == "0" ? "parent_id<>0" : "parent_id=@App")+" order by id";
			DataView dv = con.getdataview(sql,"a",new SqlParameter("@role_id",strGroupKey),new SqlParameter("@App",App));
            Pager1.RecordCount = dv.Count;
            Pager1.SetPageGrid(dgrdRight);
			dgrdRight.DataSource =dv;
            dgrdRight.DataKeyField = "id";
			dgrdRight.DataBind();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
		}
		#endregion

		protected void ddlApp_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			BindData(GROUPID,this.ddlApp.SelectedItem.Value);
			// A new list clears the changed flag, so Save ignores edits made to the previous list.
			hdnDgChanged.Value=String.Empty;
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			if(hdnDgChanged.Value=="1")
			{
				foreach(DataGridItem dgi in dgrdRight.Items)
				{
					// A negative ItemIndex marks a header or footer item, which is skipped.
					if(dgi.ItemIndex>=0)
					{
						if(((HtmlInputHidden)dgi.FindControl("hdnChanged")).Value=="1")
						{
							try
							{
								// Deleting and then inserting replaces the role's row for the
								// menu. With modify checked and query unchecked, the row becomes
								// (role, menu, 1, 0). A row that fails shows an error and does not
								// stop the other rows.
								con.executesql("delete from t_system_role_right where role_id=@role_id and menu_id=@menu_id; insert into t_system_role_right(role_id,menu_id,if_modify,if_query) values(@role_id,@menu_id,@if_modify,@if_query)",
									new SqlParameter("@role_id",GROUPID),
									new SqlParameter("@menu_id",dgrdRight.DataKeys[dgi.ItemIndex].ToString()),
									new SqlParameter("@if_modify",((CheckBox)dgi.FindControl("chkIsModify")).Checked?1:0),
									new SqlParameter("@if_query",((CheckBox)dgi.FindControl("chkIsQuery")).Checked?1:0));
								this.ShowMessage("保存成功!");
							}
							catch(Exception ex)
							{
								this.ShowMessage("保存失败!"+ex.Message);
							}
						}
					}
				}
				BindData(GROUPID,this.ddlApp.SelectedItem.Value);
			}
		}
	}
}
