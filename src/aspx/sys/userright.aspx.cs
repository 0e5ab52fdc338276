/*
 * Shows and saves the per-menu modify and query rights of one person, identified by USERID in the
 * query string. On first load it shows the person's name, fills ddlApp with the top-level menus
 * plus an "all" entry with value 0, and has BindData fill dgrdRight with menus and this person's
 * flags from t_system_user_right. A change in ddlApp or a page click rebinds. btnSave_Click writes
 * only the rows marked as changed, calling a stored procedure once per row, and then rebinds.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace selraria.aspx.sys
{
	/// <summary>
	///	Summary description for UserRight.
	/// </summary>
	public class userright : pagebase
	{
		protected selraria.modules.Pager Pager1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lblUserName;
		protected System.Web.UI.WebControls.Label lblMenu;
		protected System.Web.UI.WebControls.DropDownList ddlApp;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hdnDgChanged;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.DataGrid dgrdRight;
		private csqlcon con = new csqlcon();
        /// <summary>
        /// ViewState copy of the USERID query value, so postbacks keep acting on the same person.
        /// </summary>
        public string USERID
        {
            get
            {
                if (ViewState["USERID"] == null)
                    return "";
                else
                    return this.ViewState["USERID"].ToString();
            }
            set
            {
                this.ViewState["USERID"] = value;
            }
        }
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
            Pager1.NavigationClick += new System.EventHandler(Pager1_NavigationClick);
            // Pager1's add, delete and modify buttons are hidden on every request, so only its
            // paging is used here.
            Pager1.btn_add.Visible = false;
            Pager1.btn_del.Visible = false;
            Pager1.btn_modify.Visible = false;
			if (!Page.IsPostBack)
			{
				// Without USERID the page writes a prompt and ends the response, so nothing below
				// runs.
				if (this.Page.Request.QueryString["USERID"]==null)
				{
					string strMessage="<font size=4><strong><center>请从左边列表选择人员</font>";
					this.Page.Response.Write(strMessage);
					this.Page.Response.End();
					return;
				}
				else
					USERID=this.Page.Request.QueryString["USERID"];

				SqlDataReader dr=con.getdatareader("select per_name from t_system_person where per_id='" + USERID.Replace("'", "''") + "'");
				if (dr.Read())
				{
					this.lblUserName.Text="当前人员： "+dr["per_name"].ToString();
				}
				dr.Close();
                con.sqlcon.Close();
				// BindAppList must run first. BindData reads ddlApp's selected item, which after
				// the bind is the inserted "all" entry with value 0.
				BindAppList();
				BindData(USERID,this.ddlApp.SelectedItem.Value);
			}
		}
        private void Pager1_NavigationClick(object sender, System.EventArgs e)
        {
            BindData(this.USERID, this.ddlApp.SelectedValue);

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

		private void BindData(string strUserKey,string App)
		{
            string sql ="";
            strUserKey = strUserKey.Replace("'", "''");

			// Value 0 lists every menu with a non-zero parent_id; any other value lists the
			// children of that top-level menu.
			if (App == "0")
			{
				// Each flag comes from a correlated subquery, which gives NULL when the person has
				// no rights row for that menu.
				sql="select id,menu_name,(select if_modify from t_system_user_right where per_id='"+strUserKey+"' and menu_id=m.id) if_modify,(select if_query from t_system_user_right where per_id='"+strUserKey+"' and menu_id=m.id) if_query from t_system_menu m where parent_id  !=" + App + " order by id ";
			}
			else
			{
				sql="select id,menu_name,(select IF_MODIFY from t_system_user_right where per_id='" + strUserKey + "' and menu_id=m.id) as IF_MODIFY,(select IF_QUERY from t_system_user_right where per_id='" + strUserKey + "' and menu_id=m.id) as IF_QUERY from t_system_menu m WHERE parent_id = " + App + " ORDER BY ID ";
			}
			DataSet ds = con.getdataset(sql);
            Pager1.RecordCount = ds.Tables[0].Rows.Count;
            Pager1.SetPageGrid(dgrdRight);
			dgrdRight.DataSource =ds;
            // With id as the DataKeyField, btnSave_Click can read each row's menu id through
            // DataKeys.
            dgrdRight.DataKeyField = "id";
			dgrdRight.DataBind();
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

		protected void ddlApp_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			BindData(USERID,this.ddlApp.SelectedItem.Value);
			hdnDgChanged.Value=String.Empty;
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			// Save acts only when hdnDgChanged is "1", and each row's own hdnChanged then decides
			// whether that row is written. ddlApp_SelectedIndexChanged clears hdnDgChanged.
			if(hdnDgChanged.Value=="1")
			{
				foreach(DataGridItem dgi in dgrdRight.Items)
				{
					// Header and footer items have ItemIndex -1 and are skipped.
					if(dgi.ItemIndex>=0)
					{
						if(((HtmlInputHidden)dgi.FindControl("hdnChanged")).Value=="1")
						{
							SqlCommand cmd = new SqlCommand("proc_SYSTEM_USER_RIGHT_Update",
								con.sqlcon);
							cmd.CommandType=CommandType.StoredProcedure;

							// USERID travels as a parameter here, so no quote doubling is needed.
							cmd.Parameters.AddWithValue("USER_ID",USERID);
							// DataKeys is indexed by the item's position among the bound rows and
							// yields the menu id.
							cmd.Parameters.AddWithValue("MENU_ID",dgrdRight.DataKeys[dgi.ItemIndex].ToString());
							// A checked box becomes 1 and an unchecked box 0.
							cmd.Parameters.AddWithValue("IF_MODIFY",((CheckBox)dgi.FindControl("chkIsModify")).Checked?1:0);
							cmd.Parameters.AddWithValue("IF_QUERY",((CheckBox)dgi.FindControl("chkIsQuery")).Checked?1:0);

				
							try
							{
								// Opens and closes the connection around each row's call. A
								// failing row shows its error and the loop moves on to the next
								// row; each successful row repeats the success message.
								con.sqlcon.Open();
								cmd.ExecuteNonQuery();
								this.ShowMessage("保存成功!");

							}
							catch(Exception ex)
							{
								this.ShowMessage("保存失败!"+ex.Message);
							}
							finally
							{
								con.sqlcon.Close();
							}
						}
					}
				}
				// Rebinding shows the flags as they are now stored.
				BindData(USERID,this.ddlApp.SelectedItem.Value);
			}
		}
	}
}
