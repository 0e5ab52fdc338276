/*
 * Adds or edits one t_nxj row. The id comes from the query string and is kept in ViewState, and an
 * empty id means a new row. After a successful insert, the new id is stored and isnew is cleared,
 * so the page then treats the row as an existing one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

namespace selraria.aspx.sys
{
	/// <summary>
	/// 年休假设置的新增和修改（由 nxj.aspx 打开，id 为空时新增）
	/// </summary>
	public class nxj_modify : pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.TextBox tb_min1;
		protected System.Web.UI.WebControls.TextBox tb_max1;
		protected System.Web.UI.WebControls.TextBox tb_jq_days;
		protected System.Web.UI.WebControls.TextBox tb_memo;
		protected System.Web.UI.WebControls.Button btnSave;
		csqlcon con=new csqlcon();

		public string id
		{
			get { object o=ViewState["id"]; return (o==null)?"":(string)o; }
			set { ViewState["id"]=value; }
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				// A missing id becomes empty, which selects new-row mode.
				id=Request.QueryString["id"]??"";
				isnew=(id=="");
				if(!isnew) show(id);
			}
		}

		private void show(string id)
		{
			// A non-numeric id makes int.Parse throw.
			DataView dv=con.getdataview("select min1,max1,jq_days,memo from t_nxj where id=@id","a",new SqlParameter("@id",int.Parse(id)));
			if(dv.Count>0)
			{
				tb_min1.Text=dv[0]["min1"].ToString();
				tb_max1.Text=dv[0]["max1"].ToString();
				tb_jq_days.Text=dv[0]["jq_days"].ToString();
				tb_memo.Text=dv[0]["memo"].ToString();
			}
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			decimal min1,max1,jq_days;
			// All three numbers must parse before anything is written. The memo may hold any text.
			if(!decimal.TryParse(tb_min1.Text,out min1)||!decimal.TryParse(tb_max1.Text,out max1)||!decimal.TryParse(tb_jq_days.Text,out jq_days))
			{
				ShowMessage("请输入数字!");
				return;
			}
			string sql=isnew?"insert into t_nxj(min1,max1,jq_days,memo) values(@min1,@max1,@jq_days,@memo)"
				:"update t_nxj set min1=@min1,max1=@max1,jq_days=@jq_days,memo=@memo where id=@id";
			try
			{
				con.executesql(sql,new SqlParameter("@min1",min1),new SqlParameter("@max1",max1),new SqlParameter("@jq_days",jq_days),
					new SqlParameter("@memo",tb_memo.Text),new SqlParameter("@id",isnew?0:int.Parse(id)));
				if(isnew)
				{
					// The largest id in t_nxj is taken as the row just inserted.
					id=con.getdatatable("select max(id) id from t_nxj","a").Rows[0]["id"].ToString();
					isnew=false;
				}
				ShowMessage("保存成功!");
			}
			catch
			{
				ShowMessage("保存失败!");
			}
		}
	}
}
