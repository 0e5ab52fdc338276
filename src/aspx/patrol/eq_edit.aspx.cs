/*
 * Edits one equipment record in t_eqbaseinfo. The first request fills the type list, then reads
 * the id query value: an empty id starts new mode, otherwise the record is loaded. The id and
 * isnew flags live in ViewState so they survive postbacks. Save inserts or updates depending on
 * isnew. After an insert it stores the new identity and clears isnew, so the next save updates the
 * same row. The continue button puts the page back into new mode with a blank form.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace selraria.aspx.patrol
{
	public class eq_edit : pagebase
	{
		csqlcon con = new csqlcon();
		/// <summary>
		/// Shared by the loading queries and overwritten by each one.
		/// </summary>
		string sql="";
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Button btn_continue;
		protected System.Web.UI.WebControls.Button btn_save;
		protected System.Web.UI.WebControls.Button btn_close;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox tb_eq_id;
		protected System.Web.UI.WebControls.Label Label9;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.TextBox tb_eq_name;
		protected System.Web.UI.WebControls.Label lblPro_Type;
		protected System.Web.UI.WebControls.TextBox tb_card_id;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox tb_card_no;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.DropDownList ddl_eq_type;
		protected System.Web.UI.WebControls.Label Label17;
		protected System.Web.UI.WebControls.DropDownList ddl_card_state;
		protected System.Web.UI.HtmlControls.HtmlInputHidden content2;
		protected System.Web.UI.WebControls.Label Label13;
		protected System.Web.UI.WebControls.TextBox tb_eq_desc;


		/// <summary>
		/// Database key of the record being edited. It is an empty string when unset or in new
		/// mode. It is concatenated unquoted into SQL, so every such use is guarded by isnum.
		/// </summary>
		public  string   id
		{
			get
			{
				object obj=this.ViewState["id"];
				if (obj==null) return "";
				return ((string)obj);
			}
			set
			{
				this.ViewState["id"]=value;
			}
		}


		/// <summary>
		/// Selects insert or update on save. It reads false if never stored, which would make save
		/// take the update path.
		/// </summary>
		public  bool  isnew
		{
			get
			{
				object obj=this.ViewState["isnew"];
				if (obj==null) return false;
				return ((bool)obj);
			}
			set
			{
				this.ViewState["isnew"]=value;
			}
		}

		/// <summary>
		/// Filled from the request on the first load. The getter returns an empty string when
		/// nothing is stored.
		/// </summary>
		public  string  typeid
		{
			get
			{
				object obj=this.ViewState["typeid"];
				if (obj==null) return string.Empty;
				return (string)obj;
			}
			set
			{
				this.ViewState["typeid"]=value;
			}
		}

		public  string  typename
		{
			get
			{
				object obj=this.ViewState["typename"];
				if (obj==null) return string.Empty;
				return (string)obj;
			}
			set
			{
				this.ViewState["typename"]=value;
			}
		}


		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				tb_eq_id.Focus();
				string mp=this.Page.Request.QueryString["id"];
				typename=Request.Params["typename"];
				typeid=Request.Params["typeid"];
				bind_eq_type();

				// A missing or empty id means a new record. Any other value is kept and loaded.
				if (mp=="" || mp==null)
				{
					isnew=true;
					id="";
				}
				else
				{
					isnew=false;
					id=mp;
					show(mp);
				}
			}
		}
		private void bind_eq_type()
		{
			sql="select id,info_name from t_system_baseinfo where info_type='设备类别' order by sort_id";
			System.Data.DataTable dt=con.getdatatable(sql,"a");
			ddl_eq_type.DataSource=dt;
			ddl_eq_type.DataTextField="info_name";
			ddl_eq_type.DataValueField="id";
			ddl_eq_type.DataBind();
			// The blank first entry means no type is selected. Its empty value is what
			// btn_continue_Click selects to reset the list.
			ddl_eq_type.Items.Insert(0,new ListItem("=设备类别=",""));
		}

		private static bool isnum(string s)
		{
			decimal v;
			// Accepts an optional sign, surrounding spaces and a decimal point in invariant
			// culture, with no thousands separators or exponent. For example, " -12.5 " passes,
			// while "1,000", "" and null fail.
			return s!=null && decimal.TryParse(s,
				System.Globalization.NumberStyles.AllowLeadingWhite|System.Globalization.NumberStyles.AllowTrailingWhite|
				System.Globalization.NumberStyles.AllowLeadingSign|System.Globalization.NumberStyles.AllowDecimalPoint,
				System.Globalization.CultureInfo.InvariantCulture,out v);
		}

		private void show(string id)
		{
			// A non-numeric id returns silently and leaves the form blank.
			if (!isnum(id)) return;
			sql="select * from t_eqbaseinfo where id="+id;
			System.Data.SqlClient.SqlDataReader dr=con.getdatareader(sql);
			// The finally block closes the reader and connection even if reading a column or
			// setting a list value throws.
			try
			{
				if (dr.Read())
				{
					tb_eq_id.Text=dr["eq_id"].ToString();
					tb_eq_name.Text=dr["eq_name"].ToString();
					tb_eq_desc.Text=dr["eq_desc"].ToString();
					tb_card_id.Text=dr["card_id"].ToString();
					tb_card_no.Text=dr["card_no"].ToString();
					// A DropDownList throws if SelectedValue is set to a value not among its
					// items, so stored types and states must exist in the lists.
					ddl_eq_type.SelectedValue=dr["eq_type"].ToString();
					ddl_card_state.SelectedValue=dr["card_state"].ToString();
				}
			}
			finally
			{
				dr.Close();
				con.sqlcon.Close();
			}
		}
		protected void btn_save_Click(object sender, System.EventArgs e)
		{
			string strsql="";
			// Quotes are doubled before the empty check because every value is pasted into quoted
			// SQL literals.
			string eq_id=tb_eq_id.Text.Replace("'","''");
			if (eq_id=="" || eq_id==null)
			{
				ShowMessage("设备编号不能为空!");
				return;
			}
			string eq_name=tb_eq_name.Text.Replace("'","''");
			if (eq_name=="" || eq_name==null)
			{
				ShowMessage("设备名称不能为空!");
				return;
			}
			string eq_type=ddl_eq_type.SelectedValue.Replace("'","''");
			string eq_desc=tb_eq_desc.Text.Replace("'","''");
			string card_id=tb_card_id.Text.Replace("'","''");
			string card_state=ddl_card_state.SelectedValue.Replace("'","''");
			string card_no=tb_card_no.Text.Replace("'","''");

			// The duplicate check on eq_id runs only before an insert.
			if (isnew)
			{
				System.Data.SqlClient.SqlDataReader dr=con.getdatareader("select eq_id from t_eqbaseinfo where eq_id='"+eq_id+"'");
				if(dr.Read())
				{
					ShowMessage("设备编码已存在!");
					dr.Close();
					con.sqlcon.Close();
					return;
				}
				else
				{
					dr.Close();
					con.sqlcon.Close();
				}

				strsql="insert into t_eqbaseinfo(eq_id,eq_name,card_id,card_no,card_state,eq_type,eq_desc) "+
					" values('"+eq_id+"','"+eq_name+"','"+card_id+"','"+card_no+"','"+card_state+"','"+eq_type+"','"+eq_desc+"') ";
				try
				{
					// The insert and "select scope_identity()" are sent as one batch. The id read
					// back is therefore the identity created by this insert, and it turns later
					// saves into updates.
					System.Data.SqlClient.SqlDataReader dr2=con.getdatareader(strsql+" select scope_identity() id");
					if (dr2.Read())
					{
						id=dr2["id"].ToString();
					}
					dr2.Close();
					con.sqlcon.Close();
					ShowMessage("保存成功!");
					isnew=false;
				}
				catch (Exception)
				{
					ShowMessage("保存失败!");
				}
			}
			else
			{
				// The key goes into SQL unquoted, so a non-numeric id stops the update.
				if (!isnum(id))
				{
					ShowMessage("更新失败!");
					return;
				}
				strsql="update t_eqbaseinfo set eq_id='"+eq_id+"',eq_name='"+eq_name+"',card_id='"+card_id+"',card_no='"+card_no+"',card_state='"+card_state+"',"+
					"eq_type='"+eq_type+"',eq_desc='"+eq_desc+"' where id="+id;
				try
				{
					con.executesql(strsql);
					ShowMessage("更新成功!");
				}
				catch
				{
					ShowMessage("更新失败!");
				}
			}
		}

		protected void btn_continue_Click(object sender, System.EventArgs e)
		{
			// Clearing id and setting isnew makes the next save insert a new row instead of
			// overwriting the one just saved.
			isnew=true;
			id="";
			tb_eq_id.Text="";
			tb_eq_name.Text="";
			tb_card_id.Text="";
			ddl_card_state.SelectedValue="正常";
			ddl_eq_type.SelectedValue="";
			tb_eq_desc.Text="";
			tb_card_no.Text="";
		}
	}
}
