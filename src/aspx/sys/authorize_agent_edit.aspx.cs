/*
 * On save, reads the agent's own role ids and manager departments, plus the logged-in user's
 * departments, before anything is written. One executesql call then sends three statements. The
 * first records the agent's original values and the dates in t_kq_authorize_agent. The second
 * gives the agent every role of the logged-in user the agent lacks. The third sets the agent's
 * manager_dept_id to both department lists joined.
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
	/// Hands the logged-in person's roles and managed departments to an agent picked with
	/// select_agent.aspx, keeping the agent's own roles and departments in t_kq_authorize_agent,
	/// from which Authorize_agent.aspx (btn_del) gives them back. Authorize_agent.aspx (btn_add)
	/// opens it.
	/// </summary>
	public class authorize_agent_edit : pagebase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.TextBox tb_agent_name;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hd_agent;
		protected System.Web.UI.WebControls.TextBox tb_s_date;
		protected System.Web.UI.WebControls.TextBox tb_e_date;
		protected System.Web.UI.WebControls.Button btn_save;

		private csqlcon con = new csqlcon();
		public string msg;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected void btn_save_Click(object sender, System.EventArgs e)
		{
			// hd_agent holds the per_id of the agent picked.
			string agent = hd_agent.Value;
			if (agent == "")
			{
				ShowMessage("请选择代理人!");
				return;
			}
			string role = "";
			DataView dv = con.getdataview("select role_id from t_system_role_user where per_id=@per_id", "a", new SqlParameter("@per_id", agent));
			for (int i = 0; i < dv.Count; i++)
				role = role == "" ? dv[i]["role_id"].ToString() : role + "," + dv[i]["role_id"].ToString();
			string managerdept = dept_of(agent);
			string mydept = dept_of(per.Userid);
			// Agent "3" and own "7,9" give "3,7,9". If either list is empty, the other is used
			// alone. Repeated ids are kept.
			string newdept = managerdept == "" ? mydept : mydept == "" ? managerdept : managerdept + "," + mydept;
			try
			{
				// The creater column reuses @authorized_id, the logged-in user. original_kq_dept
				// is written as an empty string. The "not in" subquery keeps the agent from
				// getting a second row for a role already held. An empty date box is sent as
				// DBNull.
				con.executesql("insert into t_kq_authorize_agent(per_id,authorized_id,s_date,e_date,creater,original_role,original_kq_dept,original_manager_dept) values(@per_id,@authorized_id,@s_date,@e_date,@authorized_id,@original_role,'',@original_manager_dept); " +
					"insert into t_system_role_user(role_id,per_id) select role_id,@per_id from t_system_role_user where per_id=@authorized_id and role_id not in (select role_id from t_system_role_user where per_id=@per_id); " +
					"update t_system_person set manager_dept_id=@manager_dept_id where per_id=@per_id",
					new SqlParameter("@per_id", agent),
					new SqlParameter("@authorized_id", per.Userid),
					new SqlParameter("@s_date", tb_s_date.Text == "" ? (object)DBNull.Value : tb_s_date.Text),
					new SqlParameter("@e_date", tb_e_date.Text == "" ? (object)DBNull.Value : tb_e_date.Text),
					new SqlParameter("@original_role", role),
					new SqlParameter("@original_manager_dept", managerdept),
					new SqlParameter("@manager_dept_id", newdept));
				ShowMessage("保存成功!");
				msg = "window.returnValue='ok';window.top.close();";
			}
			catch (Exception ex)
			{
				ShowMessage("保存失败!" + ex.Message.Replace("'", ""));
			}
		}

		private string dept_of(string perid)
		{
			DataView dv = con.getdataview("select manager_dept_id from t_system_person where per_id=@per_id", "a", new SqlParameter("@per_id", perid));
			// A person with no row gives an empty department list.
			return dv.Count > 0 ? dv[0]["manager_dept_id"].ToString() : "";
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
	}
}
