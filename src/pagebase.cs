/*
 * Base page for the application: on init it requires a logged-in person in Session["per"],
 * otherwise writes a redirect script and ends the response. It offers ViewState-backed string
 * properties, Session-backed paging values and helpers that build SQL text and read through one
 * shared csqlcon. Role helpers load role codes and ids for a person and check menu rights in
 * t_system_role_right. flow1 and flow2 pick the next approval state and role from
 * t_kq_flow_define, testing a condition string through Eval. Other helpers send notification mails
 * and stream a DataSet as tab-separated text.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Net.Mail;

namespace selraria
{
	/// <summary>
	/// pagebase 的摘要说明。
	/// </summary>
	[Serializable]

	public class pagebase : System.Web.UI.Page
	{
		/// <summary>
		/// Returns false when never set.
		/// </summary>
		protected bool isnew
		{
			set
			{ 
				ViewState["isnew"]=value;
			}
			get
			{
				if(ViewState["isnew"]==null) return false ; else return (bool)ViewState["isnew"];
			}
		}
		/// <summary>
		/// Comma-separated department ids built up by getalldeptid; "" when unset.
		/// </summary>
		protected  string sid
		{
			set
			{
				ViewState["sid"]=value;
			}
			get
			{
				if(ViewState["sid"]==null)return "" ; else return (string)ViewState["sid"];
			}
		}
		/// <summary>
		/// Like the properties below, returns "" instead of null when unset; values survive only
		/// postbacks of the same page.
		/// </summary>
		protected string date1
		{
			set{ViewState["date1"]= value;}
			get{if(ViewState["date1"]==null)return "" ; else return (string)ViewState["date1"];}
		}
		protected string date2
		{
			set{ViewState["date2"]= value;}
			get{if(ViewState["date2"]==null)return "" ; else return (string)ViewState["date2"];}
		}
		protected string tj
		{
			set{ViewState["tj"]= value;}
			get{if(ViewState["tj"]==null)return "" ; else return (string)ViewState["tj"];}
	
		}
		protected string txtvalue
		{
			set{ViewState["txtvalue"]= value;}
			get{if(ViewState["txtvalue"]==null)return "" ; else return (string)ViewState["txtvalue"];}
	
		}
        /// <summary>
        /// A plain field, so it starts empty on each request; getRole appends to it.
        /// </summary>
        public string role_id="";
        protected string hdtype
        {
            set{ViewState["hdtype"]= value;}
            get{if(ViewState["hdtype"]==null)return "" ; else return (string)ViewState["hdtype"];}
        }
        protected string state
        {
            set{ViewState["state"]= value;}
            get{if(ViewState["state"]==null)return "" ; else return (string)ViewState["state"];}
        }
        protected string cur_approve_role
        {
            set{ViewState["cur_approve_role"]= value;}
            get{if(ViewState["cur_approve_role"]==null)return "" ; else return (string)ViewState["cur_approve_role"];}
        }
        protected string manager_dept_id
        {
            set{ViewState["manager_dept_id"]= value;}
            get{if(ViewState["manager_dept_id"]==null)return "" ; else return (string)ViewState["manager_dept_id"];}
        }
        protected string manager_per_id
        {
            set{ViewState["manager_per_id"]= value;}
            get{if(ViewState["manager_per_id"]==null)return "" ; else return (string)ViewState["manager_per_id"];}
        }
        protected string curperid
        {
            set{ViewState["curperid"]= value;}
            get{if(ViewState["curperid"]==null)return "" ; else return (string)ViewState["curperid"];}
        }
        protected string curdeptid
        {
            set{ViewState["curdeptid"]= value;}
            get{if(ViewState["curdeptid"]==null)return "" ; else return (string)ViewState["curdeptid"];}
        }
        protected string rolelist
        {
            set{ViewState["rolelist"]= value;}
            get{if(ViewState["rolelist"]==null)return "" ; else return (string)ViewState["rolelist"];}
        }
        /// <summary>
        /// Session-backed, so page size and index are shared by every page reading these keys
        /// during the session.
        /// </summary>
        protected string rownum
        {
            set{Session["page"]= value;}
            get{if(Session["page"]==null)return "10" ; else return (string)Session["page"];}
        }
        protected int currentPage
        {
            set{Session["CurrentPageIndex"]= value;}
            get{if(Session["CurrentPageIndex"]==null)return 1 ; else return (int)Session["CurrentPageIndex"];}
        }
            
		/// <summary>
		/// Shared by all helpers here; the reader-based ones close con.sqlcon after use so the next
		/// query can open it again.
		/// </summary>
		private csqlcon con = new csqlcon();	
		
		protected perinfo per = new perinfo(); 		

		public pagebase()
		{
		}

		#region Control 方法 接口
		override protected void OnInit(EventArgs e)
		{
			// per is replaced from Session before the null check; when the session has no person,
			// Response.End stops the request so base.OnInit and the rest of the page never run.
			per = (perinfo) Session["per"];	
            string applicationpath = Request.ApplicationPath;
            string apath;
            // Trimming stops a root application path "/" from producing "//default.aspx"; it
            // becomes "/default.aspx".
            apath = applicationpath.TrimEnd('/');
            if (Session["per"] == null)
            {
                Page.Response.Write("<script language=javascript>alert('您长时间没有操作本系统或者没有登录系统，请重新登录。');window.top.location ='" + apath + "/default.aspx';</script>");
                Page.Response.End();
            }
            else
            {
                InitJavaScritp();
                base.OnInit(e);
            }
            
		}
        /// <summary>
        /// Null gives ""; each single quote is doubled, e.g. a'b becomes a''b, for embedding inside
        /// quoted SQL literals.
        /// </summary>
        protected static string SqlText(string value)
        {
            if (value == null)
                return "";
            return value.Replace("'", "''");
        }
        /// <summary>
        /// Loads the person named by the perid request parameter into per, then their role codes
        /// into per.Rolelst, and stores per in Session["per"]. Nothing happens when perid is empty
        /// or absent.
        /// </summary>
        protected void dd()
        {
            string perid = Page.Request.Params["perid"];
            if (perid == "" || perid == null)
                return;
            string strsql = "select id,per_id,per_name,sex,pwd,dept_id,duty_type,(select dept_name from t_system_department where id=dept_id) deptname,manager_dept_id,manager_per_id  from t_system_person where per_id='" + SqlText(perid) + "'";
            SqlDataReader sd = con.getdatareader(strsql);
            try
            {
                // Exceptions while reading the person row are swallowed, leaving per partly
                // filled; execution then continues to the role query.
                if (sd.Read())
                {
                    per.Sex = sd["sex"].ToString();
                    per.Username = sd["per_name"].ToString();
                    per.Userid = perid;
                    per.Deptname = sd["deptname"].ToString();
                    per.Deptid = sd["dept_id"].ToString();
                    per.Managerdeptid = sd["manager_dept_id"].ToString();
                    per.Dutytype = sd["duty_type"].ToString();
                    per.Managerperid = sd["manager_per_id"].ToString();

                }
                else
                {
                    // The finally block still closes the reader and connection, but roles are not
                    // loaded and Session is left unchanged when no person row exists.
                    return;
                }
            }
            catch
            {
            }
            finally
            {
                sd.Close();
                con.sqlcon.Close();
            }
            ArrayList lst = new ArrayList();
            strsql = "select r.per_id,b.info_code  from t_system_role_user r,t_system_baseinfo b where r.role_id=b.Id and r.per_id='" + SqlText(perid) + "'";
            SqlDataReader sd1 = con.getdatareader(strsql);
            try
            {
                while (sd1.Read())
                {
                    lst.Add(sd1["info_code"].ToString());
                }
                // Assigned only after every row is read; if reading throws, per keeps its previous
                // Rolelst and is still stored in Session below.
                per.Rolelst = lst;
            }
            catch
            {
                sd1.Close();
                con.sqlcon.Close();
            }
            Session["per"] = per;
            sd1.Close();
            con.sqlcon.Close();
        }
		protected void InitJavaScritp()
		{
            // The path is resolved by the browser relative to the page URL, two folders up.
            string script = "<script language=javascript src='../../js/common.js'></script>";
			ClientScript.RegisterStartupScript(Page.GetType(), "common", script);
		}
	
		/// <summary>
		/// ShowMessage and JavaScript_msg share the key "Alert", and RegisterStartupScript keeps
		/// only the first script per type and key, so a second such call in one request is ignored.
		/// </summary>
		protected void ShowMessage(string Msg)
		{
			string script = "<script language=javascript>alert('" + Msg + "');</script>"; 
			ClientScript.RegisterStartupScript(Page.GetType(), "Alert", script);	
		}
		protected void JavaScript_msg(string Msg)
		{
			string script = "<script language=javascript>" + Msg + "</script>"; 
			ClientScript.RegisterStartupScript(Page.GetType(), "Alert", script);	
		}
        /// <summary>
        /// Appends the person's role_id values, comma-separated, to role_id; calling it twice in
        /// one request appends them twice. Query errors are rethrown.
        /// </summary>
        protected void getRole(string per_id)
        {
            DataSet ds = null;
            try
            {
                string strsql = "select * from t_system_role_user where per_id='" + per_id + "'";
                ds = con.getdataset(strsql);
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    if (role_id == "")
                        role_id = ds.Tables[0].Rows[i]["role_id"].ToString();
                    else
                        role_id = role_id + "," + ds.Tables[0].Rows[i]["role_id"].ToString();

                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Runs one rights query per role id for the menu in Session["menuId"] and concatenates
        /// every if_modify value; any '1' grants the right. Example: values "0" and "1" give "01",
        /// so the result is 1.
        /// </summary>
        protected int getIfModify()
        {

            string ss = "";
            string menuid = (string)Session["menuId"];
            string perid = per.Userid;
            if (perid != null && perid != "")
                getRole(perid);
            string[] list = role_id.Split(',');
            for (int i = 0; i < list.Length; i++)
            {
                string strsql1 = "select if_modify from t_system_role_right  where menu_id='" + menuid + "' and role_id in (" + list[i].ToString() + ")";
                SqlDataReader sd = con.getdatareader(strsql1);
                while (sd.Read())
                {
                    ss = ss + sd["if_modify"].ToString();
                }
                sd.Close();
                con.sqlcon.Close();
            }
            if (ss.IndexOf('1') == -1)
                return 0;
            else
                return 1;
        }
        protected int getIfQuery()
        {

            string ss = "";
            // Unlike getIfModify's cast, ToString throws NullReferenceException when
            // Session["menuId"] is unset.
            string menuid = Session["menuId"].ToString();
            string perid = per.Userid;
            if (perid != null && perid != "")
                getRole(perid);
            string[] list = role_id.Split(',');
            for (int i = 0; i < list.Length; i++)
            {
                string strsql1 = "select if_query from t_system_role_right  where menu_id='" + menuid + "' and role_id in (" + list[i].ToString() + ")";
                SqlDataReader sd = con.getdatareader(strsql1);
                while (sd.Read())
                {
                    ss = ss + sd["if_query"].ToString();
                }
                sd.Close();
                con.sqlcon.Close();
            }
            // Same rule as getIfModify: 1 if any role has if_query containing '1', else 0.
            if (ss.IndexOf('1') == -1)
                return 0;
            else
                return 1;
        }
        /// <summary>
        /// Reads the first t_kq_flow_define row for flow, role and state; its next state and role
        /// are the default. A condition has the form "test;state;role", and test is appended to
        /// fieldvalue and evaluated. Example: fieldvalue "3" and condition "&gt;2;5;ld_approve"
        /// evaluate "3&gt;2", which is true, giving "5" and "ld_approve". With no row, both outputs
        /// stay "".
        /// </summary>
        protected void flow1(string flowid,string fieldvalue, string cur_role, string cur_approve_state, out  string next_approve_state, out string next_role)
        {
            next_approve_state = "";
            next_role = "";
            string condition_1 = "";
            string condition = "";
            string strsql = "";
            string[] list;
            string[] list1;
            DataTable dt;
            strsql="select id,cur_role,cur_approve_state,next_role,next_approve_state,condition from t_kq_flow_define "+
                    " where flow_id=" + flowid + " and cur_role='" + cur_role + "' and cur_approve_state='" + cur_approve_state + "'";
            dt = con.getdatatable(strsql, "a");
            if (dt.Rows.Count > 0)
            {
                condition = dt.Rows[0]["condition"].ToString();
                list = condition.Split(';');
                next_approve_state = dt.Rows[0]["next_approve_state"].ToString();
                next_role = dt.Rows[0]["next_role"].ToString();
                if (condition != "")
                {
                    condition_1 = list[0].ToString();
                    // A comma past the first character splits the test in two, both needing to
                    // hold: ">2,<10" with fieldvalue "3" checks "3>2" and "3<10".
                    if (condition_1.IndexOf(",") > 0)
                    {
                        list1 = condition_1.Split(',');
                        if ((Convert.ToBoolean(Eval(fieldvalue + list1[0]) )== true) && (Convert.ToBoolean(Eval(fieldvalue + list1[1])) == true))
                        {
                                next_approve_state = list[1].ToString();
                                next_role = list[2].ToString();
                            
                        }
                    }
                    else
                    {
                        if (Convert.ToBoolean(Eval(fieldvalue + condition_1)) == true)
                        {
                                next_approve_state = list[1].ToString();
                                next_role = list[2].ToString();
                            
                        }
                    }
                }

            }
           
        }
        
        /// <summary>
        /// 获取当前岗位号
        /// </summary>
        /// <param name="perid">人员编号</param>
        /// <param name="approve_state">审批状态 0-初始化，1-提交保存</param>

        protected string get_role(string perid, string approve_state)
        {
            // Only approve_state "1" runs the query; any other value returns "". The role with the
            // highest sort_id among the listed codes wins.
            string strsql = "";
            string role = "";
            string role_list = get_role_list1(perid);
            if (approve_state == "1")
                strsql = "select info_code from t_system_baseinfo where id in (select role_id from t_system_role_user where per_id='" + perid + "') and " +
                    "(info_code in ('bz_member','bz_kq','bz_approve','fb_member','fb_kq','fb_approve','bm_member','bm_kq','bm_approve','fc_approve','ld_approve')) order by sort_id desc";
            if (strsql != "")
            {
                DataTable dt = con.getdatatable(strsql, "a");
                if (dt.Rows.Count > 0)
                {
                    role = dt.Rows[0]["info_code"].ToString();
                }
            }
            // bm_slave_approve overrides the queried role; IndexOf is a substring test on the
            // comma-joined codes, so any code containing that text also matches.
            if (role_list.IndexOf("bm_slave_approve") >= 0 && approve_state == "1")
            {
                
                role = "bm_slave_approve";
            }
            return role;
        }
        /// <summary>
        /// Like flow1, but state "4" is looked up as "1", and the condition test is always a single
        /// expression with no comma splitting.
        /// </summary>
        public void flow2(string flowid, string fieldvalue, string cur_role, string cur_approve_state, out  string next_approve_state, out string next_role)
        {
            next_approve_state = "";
            next_role = "";
            string condition_1 = "";
            string condition = "";
            if (cur_approve_state == "4")
                cur_approve_state = "1";
            string strsql = "";
            string[] list;
            DataTable dt;
            strsql = "select id,cur_role,cur_approve_state,next_role,next_approve_state,condition from t_kq_flow_define "+
                    " where flow_id=" + flowid + " and cur_role='" + cur_role + "' and cur_approve_state='" + cur_approve_state + "'";
            dt = con.getdatatable(strsql, "a");
            if (dt.Rows.Count > 0)
            {
                condition = dt.Rows[0]["condition"].ToString();                
                list = condition.Split(';');
                next_approve_state = dt.Rows[0]["next_approve_state"].ToString();
                next_role = dt.Rows[0]["next_role"].ToString();
                if (condition != "")
                {
                    condition_1 = list[0].ToString();
                    if ((Convert.ToBoolean(Eval(fieldvalue + condition_1)) == true))
                    {
                        next_approve_state = list[1].ToString();
                        next_role = list[2].ToString();
                    }
                }
            }
        }



        /// <summary>
        /// Evaluates a DataColumn expression over a one-row table; the column is typed string, so
        /// "3&gt;2" comes back as "True", which Convert.ToBoolean then parses. An invalid
        /// expression throws.
        /// </summary>
        protected object Eval(string expression)
        {
            DataTable dt = new DataTable();
            DataColumn dcol = new DataColumn("col1", typeof(string), expression);
            dt.Columns.Add(dcol);
            dt.Rows.Add(new object[] { "" });
            return dt.Rows[0][0];
        }
        /// <summary>
        /// Display name for a role code, or "" when none matches.
        /// </summary>
        protected string getrolename(string roleid)
        {

            string rolename = "";
            string strsql = "select info_name from t_system_baseinfo where info_type='角色类型' and info_code='" + roleid + "'";
            DataTable dt = con.getdatatable(strsql, "a");
            if (dt.Rows.Count > 0)
            {
                rolename = dt.Rows[0]["info_name"].ToString();
            }
            return rolename;
        }
        /// <summary>
        /// Quotes role codes for an SQL IN list: ["a","b"] gives "'a','b'"; an empty list gives "".
        /// The single-item branch yields the same text the loop would.
        /// </summary>
        protected string get_role_list()
        {
            ArrayList role_lis = per.Rolelst;
            string rolelist="";
            if (role_lis.Count == 1)
            {
                rolelist = "'" + role_lis[0].ToString() + "'";
            }
            if (role_lis.Count > 1)
            {
                for (int i = 0; i < role_lis.Count; i++)
                {
                    if (rolelist == "")
                        rolelist = "'" + role_lis[i].ToString() + "'";
                    else
                        rolelist = rolelist + ",'" + role_lis[i].ToString() + "'";
                }
            }
            return rolelist;
        }
        /// <summary>
        /// Unlike get_role_list, reads codes from the database and joins them unquoted, e.g. "a,b".
        /// </summary>
        protected string get_role_list1(string perid)
        {
            string rolelist="";
            string strsql = "select r.per_id,b.info_code  from t_system_role_user r,t_system_baseinfo b where r.role_id=b.Id and r.per_id='" + perid + "'";
            SqlDataReader sd1 = con.getdatareader(strsql);
            try
            {
                while (sd1.Read())
                {
                    if (rolelist == "")
                        rolelist += sd1["info_code"].ToString();
                    else
                        rolelist = rolelist + "," + sd1["info_code"].ToString();
                }
            }
            catch
            {
                sd1.Close();
                con.sqlcon.Close();
            }
            sd1.Close();
            con.sqlcon.Close();
            return rolelist;
        }
        /// <summary>
        /// type is concatenated unquoted, so it must be numeric text; "" when no holiday setting
        /// matches.
        /// </summary>
        protected string get_flow(string type)
        {
            string flow_id="";
            string strsql = "select flow_id from t_kq_holiday_set where id=" + type;
            DataTable dt = con.getdatatable(strsql, "a");
            if (dt.Rows.Count > 0)
            {
                flow_id = dt.Rows[0]["flow_id"].ToString();
            }
            return flow_id;
        }
        /// <summary>
        /// info_code of the flow linked to the holiday setting, or "" when none.
        /// </summary>
        protected string get_flow_code(string type)
        {
            string flow_code = "";
            string strsql = "select info_code from t_system_baseinfo where id=(select flow_id from t_kq_holiday_set where id=" + type + ")";
            DataTable dt = con.getdatatable(strsql, "b");
            if (dt.Rows.Count > 0)
            {
                flow_code = dt.Rows[0]["info_code"].ToString();
            }
            return flow_code;
        }
       /// <summary>
       /// duty_type of the person, or "" when not found.
       /// </summary>
       protected string get_duty_type(string perid)
        {
             
            string duty_type="";
            string strsql = "select duty_type from t_system_person where per_id='" + perid + "'";
            DataTable dt = con.getdatatable(strsql, "a");
            if (dt.Rows.Count > 0)
            {
                duty_type = dt.Rows[0]["duty_type"].ToString();
            }
            return duty_type;
        }
       /// <summary>
       /// duty of the person, or "" when not found.
       /// </summary>
       protected string get_duty(string perid)
       {
           string duty = "";
           string strsql = "select duty from t_system_person where per_id='" + perid + "'";
           DataTable dt = con.getdatatable(strsql, "a");
           if (dt.Rows.Count > 0)
           {
               duty = dt.Rows[0]["duty"].ToString();
           }
           return duty;
       }
        /// <summary>
        /// Depth-first: appends every descendant department id to sid, not the given id itself.
        /// Example: 1 has children 2 and 3, and 2 has child 4, so getalldeptid("1") adds "2,4,3".
        /// sid is appended to, so clear it first for a fresh list.
        /// </summary>
        protected void getalldeptid(string id)
        {
            string sqlstr = "select * from t_system_department where parent_id=" + id;
            DataSet ds = con.getdataset(sqlstr);
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                string ff = ds.Tables[0].Rows[i]["id"].ToString();
                if (sid == "")
                {
                    sid = ff;
                }
                else
                {
                    sid = sid + "," + ff;
                }
                getalldeptid(ff);
            }
        }
        /// <summary>
        /// Mails each holder of nextrole that an application awaits approval. Sender and recipient
        /// addresses are built from per_id values.
        /// </summary>
        protected void sendinfo_tj(string applyid, string perid, string nextrole, string desc, string  id, string hdname)
        { 
            string applyee="";
            string approvee="";
            string sql="";
            string sql1="";
            string sql2="";
            string dept_id="";
            string parent_id="";
            string strsql = "";
            string objec = "";
            SmtpClient client1 = new SmtpClient();
            //申请人部门编号，上级部门编号
            sql1 = "select p.dept_id,p.per_name,d.parent_id from t_system_person p,t_system_department d " +
                " where p.dept_id=d.id and  p.per_id='" + perid + "'";
            DataTable dt = con.getdatatable(sql1, "a");
            if (dt.Rows.Count > 0)
            {
                dept_id = dt.Rows[0]["dept_id"].ToString();
                parent_id = dt.Rows[0]["parent_id"].ToString();
            }
            // Scoped query: role holders whose manager_dept_id contains the applicant's dept_id or
            // whose manager_per_id contains perid; charindex is a substring test.
            sql = "select u.per_id from t_system_role_user u,t_system_person p,(select id,info_code from t_system_baseinfo where info_type='角色类型') r " +
                " where u.role_id=r.id and u.per_id=p.per_id and r.info_code='" + nextrole + "' and (charindex('" + dept_id + "',p.manager_dept_id)>0 or charindex('" + perid + "',p.manager_per_id)>0) ";

            sql2 = "select u.per_id from t_system_role_user u,t_system_person p,(select id,info_code from t_system_baseinfo where info_type='角色类型') r " +
                " where u.role_id=r.id and u.per_id=p.per_id and r.info_code='" + nextrole + "'";

            // Department-level roles (bz, fb, bm, fc) use the scoped query; the others mail every
            // holder. Any other nextrole leaves strsql "", and the resulting failure is caught
            // below.
            switch (nextrole)
            { 
                    case "bz_approve":
                    strsql = sql;
                    break;
                    case "fb_approve":
                    strsql = sql;
                    break;
                    case "bm_approve":
                    strsql = sql;
                    break;
                    case "gh_approve":
                    strsql = sql2;
                    break;
                    case "rs_approve":
                    strsql = sql2;
                    break;
                    case "yw_approve":
                    strsql = sql2;
                    break;
                    case "wy_approve":
                    strsql = sql2;
                    break;
                    case "px_approve":
                    strsql = sql2;
                    break;
                    case "rl_approve":
                    strsql = sql2;
                    break;
                    case "fc_approve":
                    strsql = sql;
                    break;
                    case "ld_approve":
                    strsql = sql2;
                    break;
            }
            SqlDataReader sda = null;
            // Any error, including a failed send, stops the loop and is swallowed, so later
            // recipients get no mail.
            try
            {
                sda = con.getdatareader(strsql);
                objec = "请假待审批";
                while (sda.Read()) 
                {
                    applyee = perid + "@corp.example";
                    approvee = sda["per_id"].ToString() + "@corp.example";
                    MailMessage myMail = new MailMessage(applyee, approvee, objec, desc);
                    client1.Send(myMail);
                }
                sda.Close();
                con.sqlcon.Close();
            }
            catch
            {
                if (sda != null) sda.Close();
                con.sqlcon.Close();
            }
            
        }
        /// <summary>
        /// Mails the applicant that the named approver rejected the request, with the current time;
        /// send failures are swallowed. The parameterless SmtpClient takes its host from
        /// configuration.
        /// </summary>
        protected void sendinfo_bh(string apply_perid, string approve_perid)
        {
            string approve_name="";
            string applyee = "";
            string approvee = "";
            string desc ="";
            SmtpClient client1 = new SmtpClient();
            SqlDataReader sd = con.getdatareader("select per_name from t_system_person where per_id='"+approve_perid+"'");
            if (sd.Read())
            {
                approve_name=sd["per_name"].ToString();
            }
            sd.Close();
            con.sqlcon.Close();
            approvee = approve_perid + "@corp.example";
            applyee = apply_perid + "@corp.example";
            desc = approve_name + " 于 " +DateTime.Now.ToString("yyyy-MM-dd:HH:mm:ss")+ " 驳回请假单!";
            try
            {
                MailMessage myMail = new MailMessage(approvee, applyee, "驳回申请", desc);
                client1.Send(myMail);
            }
            catch
            {
            }
        }
        #endregion

        #region  方法 接口
        /// <summary>
        /// Streams the first table as GBK tab-separated text: a caption line, then one line per
        /// row. Example: columns a, b and row 1, 2 give "a\tb\n1\t2\n".
        /// </summary>
        protected void CreateExcel(DataSet ds, string FileName)
        {
            HttpResponse response = Page.Response;
            response.ContentEncoding = System.Text.Encoding.GetEncoding("GBK");
            response.AppendHeader("Content-Disposition", "attachment;filename=" + FileName);
            string stlline = "";
            string stltotalline = "";
            DataTable dt = ds.Tables[0];
            DataRow[] dr;
            dr = dt.Select();
            //获取表的字段个数 
            int i = 0;
            int icol = dt.Columns.Count;

            for (i = 0; i < icol; i++)
            {
                if (i == icol - 1)
                {
                    stlline = stlline + dt.Columns[i].Caption.ToString() + "\n";
                }
                else
                {
                    stlline = stlline + dt.Columns[i].Caption.ToString() + "\t";
                }
            }
            response.Write(stlline);
            foreach (DataRow myRow in dr)
            {
                for (i = 0; i < icol; i++)
                {
                    if (i == icol - 1)
                    {
                        stltotalline = stltotalline + myRow[i].ToString() + "\n";
                    }
                    else
                    {
                        stltotalline = stltotalline + myRow[i].ToString() + "\t";
                    }
                }
                response.Write(stltotalline);
                stltotalline = "";
            }
            // Ending the response stops anything else from being appended to the download.
            response.End();
        }
        #endregion
	}
}
