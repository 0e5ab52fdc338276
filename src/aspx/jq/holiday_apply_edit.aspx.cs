/*
 * Edits one leave application and moves it through approval. The first request binds the
 * leave-type and state lists, then either fills defaults for a new record or loads the record
 * named by the id query value through show and showFlow. Saving checks the dates and looks for
 * overlap with the applicant's other leave. For leave types that have ledger rows in
 * t_person_holiday, it also checks remaining days, the validity window and remaining times before
 * inserting or updating t_holiday_apply. Submitting decides the next state and charges the ledger
 * at the final state; it and rejecting each update the record and log a step in t_holiday_approve
 * in one transaction, then reload the view.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Globalization;
namespace selraria.aspx.jq
{
    /// <summary>
    /// 员工请假管理
    /// </summary>
    public class holiday_apply_edit : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Button btn_save;
        protected System.Web.UI.WebControls.Button btn_submit;
        protected System.Web.UI.WebControls.Button btn_back;
        protected System.Web.UI.WebControls.Button btn_close;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.DropDownList ddl_approve_state;
        protected System.Web.UI.WebControls.Label Label11;
        protected System.Web.UI.HtmlControls.HtmlInputText txt_apply_date;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator6;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_perid;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox tb_per_name;
        protected System.Web.UI.WebControls.Button btnSelect;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.DropDownList ddl_hd;
        protected System.Web.UI.WebControls.Button Button2;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected System.Web.UI.WebControls.Label lb_stime;
        protected System.Web.UI.HtmlControls.HtmlInputText txt_stime;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected System.Web.UI.WebControls.Label lb_etime;
        protected System.Web.UI.HtmlControls.HtmlInputText txt_etime;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
        protected System.Web.UI.HtmlControls.HtmlTableRow tr_qj;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.HtmlControls.HtmlInputText tb_apply_days;
        protected System.Web.UI.WebControls.Label lb_days;
        protected System.Web.UI.HtmlControls.HtmlInputText tb_approve_days;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.TextBox tb_reason;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_creater;
        protected System.Web.UI.WebControls.Label Label9;
        protected System.Web.UI.WebControls.TextBox tb_creater;
        protected System.Web.UI.WebControls.Label Label10;
        protected System.Web.UI.WebControls.TextBox tb_create_date;
        protected System.Web.UI.HtmlControls.HtmlTableRow tr_note;
        protected System.Web.UI.WebControls.Label Label12;
        protected System.Web.UI.WebControls.TextBox tb_note;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hd_next_approve_id;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.TextBox tb_next_approve_man;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Button Button3;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.HtmlControls.HtmlTable mytable;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected System.Web.UI.WebControls.GridView gdv;

        public string url = "";
        csqlcon con = new csqlcon();
        string sql = "";
        string sql1 = "";
       
        /// <summary>
        /// id记录主键号
        /// </summary>
        public string id
        {
            // Key of the t_holiday_apply row, kept in ViewState so every postback handler works on
            // the same record; empty means no row has been saved yet.
            get
            {
                if (ViewState["id"]==null)
                    return "";
                else
                    return (string)ViewState["id"]; 
            }
            set
            {
                ViewState["id"] = value;
            }
        }//end public

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string sqlstr(string value)
        {
            // Doubling each single quote keeps the value inside a quoted SQL literal; null becomes
            // empty text.
            return value == null ? "" : value.Replace("'", "''");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Both lists are bound before anything sets their SelectedValue, since a value can
                // only be selected once its item exists.
                bind_hd();//绑定假期  
                bind_approve_sate();

                // rolelist is read here and consulted later by show to decide which buttons
                // appear.
                rolelist = get_role_list();//获取当前用户的角色

                string query_id = Page.Request.QueryString["id"];
               
                // No id in the query string means a new application: the current user is both
                // applicant and creator, times default to now, the state is "1", and only Save is
                // offered until a record exists.
                if (query_id == "" || query_id == null)
                {
                  
                    id = "";
                    isnew = true;
                   
                    ddl_approve_state.SelectedValue="1";
                    txt_apply_date.Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                    tb_creater.Text = per.Username;
                    hd_creater.Value = per.Userid;
                    tb_create_date.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    
                    tb_per_name.Text = per.Username;
                    hd_perid.Value = per.Userid;

                    txt_stime.Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    txt_etime.Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); 
                    tb_apply_days.Value="0";
                    tb_approve_days.Value = "0";
                    btn_back.Visible = false;
                    btn_submit.Visible = false;
                    tr_note.Visible = false;
                }
                else
                {
                    isnew = false;
                  
                    btn_submit.Enabled = true;
                    btn_back.Enabled = true;
                    id = query_id;
                    // show fills the form and sets button visibility; showFlow fills the approval
                    // history grid.
                    show(id);
                    showFlow(id);
                }//end if 
            }
        }//end pload 

        #region 绑定审批状态
        /// <summary>
        /// 绑定审批状态
        /// </summary>
        private void bind_approve_sate()
        {
            // Items show info_name and carry info_code, which is the text stored in approve_state
            // and compared in show and the submit handler.
            string sql = "select * from t_system_baseinfo where info_type='审批状态' order by sort_id ";
            DataTable dt = con.getdatatable(sql, "a");
            ddl_approve_state.DataSource = dt;
            ddl_approve_state.DataTextField = "info_name";
            ddl_approve_state.DataValueField = "info_code";
            ddl_approve_state.DataBind();
        }//绑定审批状态
        #endregion

        #region 绑定假期类型
        /// <summary>
        /// 绑定假期类型
        /// </summary>
        private void bind_hd()
        {
            string sql = "select * from t_system_baseinfo where info_type='假期类型' order by sort_id";
            DataTable dt = con.getdatatable(sql, "a");
            ddl_hd.DataSource= dt;
            ddl_hd.DataTextField = "info_name";
            ddl_hd.DataValueField = "id";
            ddl_hd.DataBind();
            // Placeholder with an empty value; if it stays selected, the save and submit handlers
            // reject it when parsing hd_id.
            ddl_hd.Items.Insert(0, new ListItem("=选择假期=", ""));
        }//绑定假期类型
        #endregion

        #region 显示信息
        /// <summary>
        /// 显示信息
        /// </summary>
        /// <param name="id"></param>
        private void show(string id)
        {
            // The subqueries turn the applicant, creator and next approver ids into names from
            // t_system_person.
            sql = @"select per_id,(select per_name from t_system_person where per_id=t_holiday_apply.per_id) per_name ,
                  hd_id,apply_date,s_date,e_date,apply_days,approve_days,reason,approve_state,
                  (select per_name from t_system_person where per_id=t_holiday_apply.creater) creatername,creater,
                  create_date,(select per_name from t_system_person where per_id=t_holiday_apply.next_approve_man) next_approve_manname,
                  next_approve_man,cur_approve_role from t_holiday_apply where id ='" + sqlstr(id) + "'";
            SqlDataReader dr = con.getdatareader(sql);

            if (dr.Read())
            {
                ddl_approve_state.SelectedValue = dr["approve_state"].ToString();
                tb_per_name.Text = dr["per_name"].ToString();
                hd_perid.Value= dr["per_id"].ToString();

                // A database null arrives as DBNull, whose ToString is empty, so the empty check
                // shows a blank field instead of casting DBNull to DateTime.
                txt_apply_date.Value =(dr["apply_date"].ToString() == null || dr["apply_date"].ToString() == "")?"": ((DateTime)dr["apply_date"]).ToString("yyyy-MM-dd HH:mm:ss");

                ddl_hd.SelectedValue = dr["hd_id"].ToString();//假期类型
                // Start and end are shown to the minute, with the seconds written as 00.
                txt_stime.Value = (dr["s_date"].ToString() == null || dr["s_date"].ToString() == "") ? "" : ((DateTime)dr["s_date"]).ToString("yyyy-MM-dd HH:mm:00");
                txt_etime.Value = (dr["e_date"].ToString() == null || dr["e_date"].ToString() == "") ? "" : ((DateTime)dr["e_date"]).ToString("yyyy-MM-dd HH:mm:00");
                tb_apply_days.Value = dr["apply_days"].ToString();
                tb_approve_days.Value = dr["approve_days"].ToString();
                tb_reason.Text = dr["reason"].ToString();

                tb_creater.Text = dr["creatername"].ToString();
                hd_creater.Value = dr["creater"].ToString();
                tb_create_date.Text = dr["create_date"].ToString();

                tb_next_approve_man.Text = dr["next_approve_manname"].ToString();
                hd_next_approve_id.Value = dr["next_approve_man"].ToString();
                // cur_approve_role is used by the state "2" permission test below and is passed to
                // flow2 on the next submit.
                cur_approve_role = dr["cur_approve_role"].ToString();
            }
            dr.Close();
            // The connection on con is closed once the reader is done.
            con.sqlcon.Close();
            //***显示
            if (rolelist.IndexOf("system") > 0)
            {//系统管理员
                // Users whose role list matches "system" get every button and the note row,
                // whatever the state.
                btn_save.Visible = true;
                btn_submit.Visible = true;
                btn_back.Visible = true;
                tr_note.Visible = true;
            }
            else
            { 

                string userid = per.Userid;
                string appd = ddl_approve_state.SelectedValue;
                // Buttons by state: "1" lets the applicant or creator save and submit. "2" lets
                // the named next approver who also has the manager role, or anyone holding
                // cur_approve_role, submit or reject. "3" shows nothing. "4", the state a
                // rejection writes, gives save and submit back to the applicant or creator. Any
                // other state leaves visibility unchanged.
                switch (appd)
                {
                    case "1":
                         btn_save.Visible = userid == hd_perid.Value || userid == hd_creater.Value;
                         btn_submit.Visible = btn_save.Visible;
                         btn_back.Visible = false;
                         tr_note.Visible = false;
                        break;
                    case "2":
                        // The role test looks for cur_approve_role wrapped in single quotes within
                        // the role list text.
                        if ((hd_next_approve_id.Value == userid && rolelist.IndexOf("manager") > 0) || rolelist.IndexOf("'" + cur_approve_role + "'") >= 0)
                        {
                            btn_save.Visible = false;
                            btn_submit.Visible = true;
                            btn_back.Visible = true;
                            tr_note.Visible = true;
                        }//end if
                        else
                        {
                            btn_save.Visible = false;
                            btn_submit.Visible = false;
                            btn_back.Visible = false;
                            tr_note.Visible = false;
                        }
                        break;
                    case "3":
                        btn_save.Visible = false;
                        btn_submit.Visible = false;
                        btn_back.Visible = false;
                        tr_note.Visible = false;
                        break;
                    case "4":
                        if (userid == hd_perid.Value || userid == hd_creater.Value)
                        {
                            btn_save.Visible = true;
                            btn_submit.Visible = true;
                            btn_back.Visible = false;
                            tr_note.Visible = false;
                        }//end if
                        else
                        {
                            btn_save.Visible = false;
                            btn_submit.Visible = false;
                            btn_back.Visible = false;
                            tr_note.Visible = false;
                        }
                        break;
                }//end switch
            }//end if           
        }//end show
        #endregion

        #region 显示审批流程
        private void showFlow(string id)
        {
            // The CASE turns action 1, written by submit, and action 2, written by reject, into
            // labels; rows come newest first by id.
            sql = @"select id,(select per_name from t_system_person where per_id=approve_man) approve_man,
                     case actions when 1 then '提交' when 2 then '驳回' end as actions,approve_date,note from t_holiday_approve where apply_id='" + sqlstr(id) + "' order by id desc";
            DataTable dt = con.getdatatable(sql, "a");
            gdv.DataSource = dt;
            gdv.DataKeyNames = new string[] { "id" };
            gdv.DataBind();
        }//显示审批流程
        #endregion

        #region 获取部门编号
        /// <summary>
        /// 获取部门编号
        /// </summary>
        /// <returns></returns>
        private string get_deptid(string perid)
        {
            // Returns the person's dept_id, or empty text when no t_system_person row has that
            // per_id.
            string deptid = "";
            string sql = "select dept_id from t_system_person where per_id='" + sqlstr(perid) + "'";
           
            SqlDataReader dr = con.getdatareader(sql);
            if (dr.Read())
            {
                deptid = dr["dept_id"].ToString();
            }//end if
            dr.Close();
            con.sqlcon.Close();
            return deptid;
        }
        #endregion
         
        #region 保存
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btn_save_Click(object sender, EventArgs e)
        {
            // All validators must pass before any other check runs.
            if (!Page.IsValid)
            {
                ShowMessage("信息不完整!");
                return;
            }

            
            string hd = ddl_hd.SelectedItem.Text;
            string hd_id = ddl_hd.SelectedValue.ToString();
            string adays = tb_apply_days.Value.Trim();
            string cdays = tb_approve_days.Value.Trim();
           
            // The chosen next approver, stored on the record as next_approve_man.
            string perid = hd_next_approve_id.Value;

            double d_adays, d_cdays;
            try
            {
                d_adays = Convert.ToDouble(adays);
                d_cdays = Convert.ToDouble(cdays);
            }//end try
            catch
            {
                ShowMessage("天数输入有误!");
                return;
            }

            long n_hd_id;
            // The empty placeholder and any non-integer fail here. The value is then rewritten as
            // a plain invariant integer, because later SQL splices it in without quotes.
            if (!long.TryParse(hd_id, NumberStyles.Integer, CultureInfo.InvariantCulture, out n_hd_id))
            {
                ShowMessage("信息不完整!");
                return;
            }
            hd_id = n_hd_id.ToString(CultureInfo.InvariantCulture);

            string perid_at = hd_perid.Value;
            string approve_state = ddl_approve_state.SelectedValue;
            string apply_date = txt_apply_date.Value;
            string s_date = txt_stime.Value.ToString();
            string e_date = txt_etime.Value.ToString();
            if (s_date == null || s_date == "" || e_date == null || e_date == "")
            {
                ShowMessage("请输入起止时间!");
                return;
            }

            // Ledger year: the first four characters of the start time, which in the yyyy-MM-dd
            // form set by Page_Load and show is the year. Substring needs at least four
            // characters.
            string nian = s_date.Substring(0, 4);
            string reason = tb_reason.Text.ToString();
            string creater = hd_creater.Value;
            string create_date = tb_create_date.Text;
            string deptid = get_deptid(perid_at);

            // Overlap test against the applicant's other applications: two ranges overlap when
            // each starts no later than the other ends. A stored row ends at e_date, or at
            // cancel_date when hd_cancel is not 0. Example: new days 4–6 against stored 3–5 gives
            // 4 ≤ 5 and 6 ≥ 3, which is a clash. When editing, the row itself is excluded by id.
            sql = "select * from t_holiday_apply where convert(datetime,'" + sqlstr(s_date) + @"') <= (case hd_cancel when 0 then e_date else cancel_date end) and 
                        convert(datetime,'" + sqlstr(e_date) + @"') >= s_date 
                     and per_id='" + sqlstr(perid_at) + "'" + (isnew ? "" : " and id<>'" + sqlstr(id) + "'");

            DataTable dt = con.getdatatable(sql, "temp");
            // In both branches, a single overlapping row blocks the save.
            if (isnew)
            {
                if (dt.Rows.Count > 0)
                {
                    ShowMessage("起止日期有误，该时间段内已请其它假!");
                    return;
                }//end if 
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    ShowMessage("起止日期有误，该时间段内已请其它假!");
                    return;
                }//end if 
            }//end else

            // A leave type counts as ledger-tracked when any t_person_holiday row, for any person,
            // uses this hd_id; other types skip all ledger checks.
            sql = "select count(id) c from t_person_holiday where hd_id=" + hd_id;
            DataTable dtpub = con.getdatatable(sql, "b");
            double pubdays = 0; int pubtimes = 0;
            if (Convert.ToInt32(dtpub.Rows[0]["c"]) > 0)//本人公共假期
            {

                // left_days and left_times are the limits minus what was already used, for this
                // applicant, type and year.
                sql = @"select id,per_id,nian,hd_id,hd_days,hd_times,use_days,use_times,s_date,e_date,(hd_days-use_days) left_days,
                     (hd_times-use_times) left_times from t_person_holiday where per_id='" + sqlstr(perid_at) + "' and  hd_id=" + hd_id + " and nian='" + sqlstr(nian) + "'";

                DataTable dtpublic = con.getdatatable(sql, "a");
                if (dtpublic.Rows.Count > 0)//存在台账
                {
                    // A zero hd_days or hd_times means no limit of that kind. Example: hd_days 5
                    // and use_days 3 leave 2, so applying for 3 days is refused. A set times limit
                    // needs left_times above zero.
                    pubdays = Convert.ToDouble(dtpublic.Rows[0]["hd_days"]);
                    pubtimes = Convert.ToInt32(dtpublic.Rows[0]["hd_times"]);
                    //***检查可用天数
                    if (pubdays > 0 && Convert.ToDouble(adays) > Convert.ToDouble(dtpublic.Rows[0]["left_days"]))
                    {
                        ShowMessage("剩余天数不足，请重输!");
                        return;
                    }
                    //检查起止时间是否跨时间段
                    DateTime sdt = Convert.ToDateTime(dtpublic.Rows[0]["s_date"]);
                    DateTime edt = Convert.ToDateTime(dtpublic.Rows[0]["e_date"]);
                    // The whole request must fall inside the ledger row's s_date to e_date window,
                    // ends included.
                    if (!(Convert.ToDateTime(s_date) >= sdt && Convert.ToDateTime(e_date) <= edt))
                    {
                        ShowMessage("请假起止时间超出假期有效期限，请重输!");
                        return;
                    }

                    //***检查可用次数
                    if (pubtimes > 0 && Convert.ToInt32(dtpublic.Rows[0]["left_times"]) <= 0)
                    {
                        ShowMessage("超过允许次数!");
                        return;
                    }

                }//end if 有记录					
                else
                {
                    // A tracked type with no ledger row for this person and year cannot be saved.
                    ShowMessage("请假信息超出台账范围,请联系管理员!");
                    return;
                }//end else 无记录
            }//end if ==1

            // 新增
            if (isnew)
            {
                // apply_date and create_date come from the form and are converted by SQL Server.
                // The stored approve state is the dropdown value, "1" for a new form, and
                // all_approve_man starts as the applicant's id.
                sql = @"insert into t_holiday_apply(per_id,hd_id,apply_date,s_date,e_date,apply_days,approve_days,reason,creater,create_date,dept_id,approve_state,next_approve_man,all_approve_man) 
                     values('" + sqlstr(perid_at) + "'," + hd_id + ",convert(datetime,'" + sqlstr(apply_date) + "'),convert(datetime,'" + sqlstr(s_date)
                    + "'),convert(datetime,'" + sqlstr(e_date) + "')," + d_adays.ToString(CultureInfo.InvariantCulture) + "," + d_cdays.ToString(CultureInfo.InvariantCulture) + ",'" + sqlstr(reason) + "','" + sqlstr(creater) + "',convert(datetime,'"
                    + sqlstr(create_date) + "')," + deptid + ",'" + sqlstr(approve_state) + "','" + sqlstr(perid) + "','"+sqlstr(perid_at)+"')";
               try
                {
                    // Appending select scope_identity() returns the new row's identity in the same
                    // batch, read back as id.
                    SqlDataReader dr = con.getdatareader(sql + " select scope_identity() id");
                    if (dr.Read())
                    {
                        id = dr["id"].ToString();
                    }
                    dr.Close();
                    con.sqlcon.Close();
                    // Clearing isnew and storing the id make the next Save an update of this row,
                    // and Submit appears now that there is a record to submit.
                    isnew = false;
                   btn_submit.Visible = true;

                    ShowMessage("保存成功!");
                }//end try
                catch
                {
                    ShowMessage("保存失败!");
                }
            }//end isnew
            else
            {//编辑
                // The update rewrites applicant, department, type, times, days, reason and next
                // approver; approve state, apply date and creator stay as stored.
                sql = " update t_holiday_apply set per_id='" + sqlstr(perid_at) + "',dept_id=" + deptid + ",hd_id=" + hd_id + 
                    ",s_date='" + sqlstr(s_date) + "',e_date='" + sqlstr(e_date) + "',apply_days=" + d_adays.ToString(CultureInfo.InvariantCulture) + ",approve_days=" + d_cdays.ToString(CultureInfo.InvariantCulture) 
                    + ",reason='" + sqlstr(reason) + "',next_approve_man='" + sqlstr(perid) + "'  where id='" + sqlstr(id) + "'";
                try
                {
                    con.executesql(sql);
                   
                    ShowMessage("修改成功!");
                }//end try
                catch
                {

                    ShowMessage("修改失败!");
                }
            }//end else
        
        }//end save
        #endregion

        #region 提交
        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btn_submit_Click(object sender, EventArgs e)
        {

            // Order of work: decide the next state, charge the ledger on final approval, then
            // record the step and reload.
            string approve_state = ddl_approve_state.SelectedValue;
            string perid_at = hd_perid.Value;
               
            string hd_id = ddl_hd.SelectedValue.ToString();
            string hd = ddl_hd.SelectedItem.Text;

            string userid = per.Userid;
           
            string create_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
           
            string perid = hd_next_approve_id.Value;
            // The approved days, not the applied days, are what get stored and charged to the
            // ledger.
            string cdays = tb_approve_days.Value.Trim();
            double d_cdays;
            try
            {
                d_cdays = Convert.ToDouble(cdays);
            }//end try
            catch
            {
                ShowMessage("批准天数输入错误!");
                return;
            }
            long n_hd_id;
            if (!long.TryParse(hd_id, NumberStyles.Integer, CultureInfo.InvariantCulture, out n_hd_id))
            {
                ShowMessage("信息不完整!");
                return;
            }
            hd_id = n_hd_id.ToString(CultureInfo.InvariantCulture);
            string note = tb_note.Text;
            string stime = txt_stime.Value;
            string etime = txt_etime.Value;
 
            string apply_date = txt_apply_date.Value;

            string nian = stime.Substring(0, 4);
            string approve_name = tb_per_name.Text+" 于 "+apply_date+" 申请 "+hd;

            //按假期类型的审批流程(t_kq_flow_define)取下一审批状态和审批角色
            string next_state = "", next_role = "", flow_id = get_flow(hd_id);
            // When the leave type has a flow, flow2 receives the flow id, the applied days and a
            // role, and returns next_state and next_role. The role is the record's current role
            // when it is already in state "2", else get_role for the applicant. With no flow, both
            // outputs stay empty and the rules below decide.
            if (flow_id != "")
                flow2(flow_id, tb_apply_days.Value.Trim(), approve_state == "2" ? cur_approve_role : get_role(perid_at, "1"), approve_state, out next_state, out next_role);

            if (approve_state != "1")
            {//非提交
                // Any state but "1" gets a default agreement note when the note is blank.
                if (note == "")
                {
                    note = "同意。";
                }
            }//end if 

            // Without a flow, an approver who picks no next approver finishes the approval with
            // state "3". Picking someone else keeps the state at "2" and passes the application
            // on; picking oneself is refused.
            if (approve_state == "2" && next_state == "")
            {
                if (perid == "")
                {
                    approve_state = "3";
                }
                else
                {
                    if (perid == userid)
                    {
                        ShowMessage("请选择上一级审批人!");
                        return;
                    }
                    approve_state = "2";
                }//end perid else
            }//end 2 ==


            // Without a flow, a first submit or a resubmit after rejection moves to "2" and needs
            // a next approver other than the submitter. With none chosen, the handler returns
            // without recording anything or showing a message.
            if ((approve_state == "1" || approve_state == "4") && next_state == "")
            {//提交或者取消
               
                approve_state = "2";
                if (perid == "")
                { 
                    return;
                }
                else
                {
                    if (perid == userid)
                    {
                        ShowMessage("请选择上一级审批人!");
                        return;
                    }
                }//end else
            }// if 提交 

            // A state from the flow overrides whatever the rules above chose.
            if (next_state != "") approve_state = next_state;
            // Final approval re-runs the ledger checks with the approved days, then charges the
            // ledger: use_days grows by the approved days and use_times by one. Example: hd_days
            // 10, use_days 4 and 3 approved days leave left_days 3 afterwards.
            if (approve_state == "3")
            {//最终审批
                double days = 0, pubdays = 0;
                int pubtimes = 0, left_times = 0;
                
                 // Same ledger-tracked test as in the save handler.
                 sql = "select count(id) c from t_person_holiday where hd_id=" + hd_id;
                DataTable dtpublic = con.getdatatable(sql, "b");
                 
                if (Convert.ToInt32(dtpublic.Rows[0]["c"]) > 0)//本人公共假期
                {
                     
                    sql = "select hd_days,hd_days-use_days left_days,hd_times,hd_times-use_times left_times ,s_date,e_date from t_person_holiday where per_id='" + sqlstr(perid_at) + "' and  hd_id=" + hd_id + " and nian='" + sqlstr(nian) + "'";
                    DataTable dt = con.getdatatable(sql, "a");
                    if (dt.Rows.Count > 0)
                    {
                        //*** 检查天数
                        days = Convert.ToDouble(dt.Rows[0]["left_days"].ToString());
                        pubdays = Convert.ToDouble(dt.Rows[0]["hd_days"].ToString());
                        pubtimes = Convert.ToInt32(dt.Rows[0]["hd_times"].ToString());
                        left_times = Convert.ToInt32(dt.Rows[0]["left_times"]);

                        if (pubdays >0 && Convert.ToDouble(cdays) > Convert.ToDouble(dt.Rows[0]["left_days"]))
                        {
                             ShowMessage("剩余天数不足，请重输!");
                            return;
                        }

                        //***检查次数
                        if (pubtimes >0 && left_times <= 0)
                        {
                            ShowMessage("超过允许次数!");
                            return;
                        }

                        //***扣减台账
                        sql = "update t_person_holiday set use_days=use_days+" + d_cdays.ToString(CultureInfo.InvariantCulture) + ",use_times=use_times+1 where per_id='" + sqlstr(perid_at) + "' and hd_id=" + hd_id + " and nian='" + sqlstr(nian) + "'";
                        try
                        {
                            // This update runs on its own, before the transaction below that
                            // changes the application.
                            con.executesql(sql);
                        }
                        catch
                        {
                            ShowMessage("提交失败!");
                            return;
                        }
                    }
                    else
                    {
                        ShowMessage("请假信息超出台账范围，请联系管理员!");
                        return;
                    }
                }//end if 特殊考勤
            }//end 3 ==

            // One batch under xact_abort inside a transaction. It updates the application with the
            // next approver, this user as current approver, this user appended to the comma list
            // all_approve_man, the new state, the approved days and the end date. It also adds a
            // t_holiday_approve row with action 1, and an error rolls both back.
            sql1 = @"set xact_abort on begin tran update t_holiday_apply set next_approve_man='" + sqlstr(perid) + "',cur_approve_man='" + sqlstr(userid) + "',all_approve_man=isnull(all_approve_man,'')+','+'" + sqlstr(userid) + "',approve_state='" + sqlstr(approve_state) 
            + "',approve_days=" + d_cdays.ToString(CultureInfo.InvariantCulture) + ", approve_end_date='" + create_date + "'  where id='" + sqlstr(id) 
                + "' insert into t_holiday_approve(apply_id,approve_man,approve_date,note,actions)  values('" + sqlstr(id) + "','" + sqlstr(userid) + "','" + create_date + "','" + sqlstr(note)  
                + @"',1) if(@@ERROR<>0) begin rollback tran return end commit tran ";
            try
            {
                con.executesql(sql1);
                if (next_state != "")
                {
                    // With a flow, the next step's role is stored through parameters, and id must
                    // parse as an int here. A notice is sent only when the flow's next state is
                    // "2".
                    con.executesql("update t_holiday_apply set cur_approve_role=@role where id=@id", new SqlParameter("@role", next_role), new SqlParameter("@id", int.Parse(id)));
                    if (next_state == "2") sendinfo_tj(id, perid_at, next_role, approve_name, id, hd);
                }
                ShowMessage("提交成功!");
            }//end try
            catch
            {
                ShowMessage("提交失败!");
                return;
            }

            // Reloading re-applies the button rules for the new state and refreshes the history.
            show(id);
            showFlow(id);
        }//提交
        #endregion

        #region 驳回
        /// <summary>
        /// 驳回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btn_back_Click(object sender, EventArgs e)
        {
            // Rejection: a blank note becomes a default disagreement note.
            string note = tb_note.Text;
            if (note == "")
            {
                note = "不同意。";
            }//end if 
            // The application goes back to its applicant as next_approve_man, with state "4".
            string perid = hd_perid.Value;
            string userid = per.Userid;
            string create_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string approve_state = "4";

            // Same transaction shape as submit, but it leaves approved days unchanged and logs
            // action 2.
            sql1 = @"set xact_abort on begin tran update t_holiday_apply set next_approve_man='" + sqlstr(perid) + "',cur_approve_man='" + sqlstr(userid) + "',all_approve_man=isnull(all_approve_man,'')+','+'" + sqlstr(userid)  + "',approve_state='" + approve_state
           + "',approve_end_date='" + create_date + "'  where id='" + sqlstr(id) + "' insert into t_holiday_approve(apply_id,approve_man,approve_date,note,actions)  values('" + sqlstr(id) + "','" + sqlstr(userid) + "','" + create_date + "','" + sqlstr(note)
                + @"',2) if(@@ERROR<>0) begin rollback tran return end commit tran ";
            try
            {
                con.executesql(sql1);
                sendinfo_bh(perid, userid);
                ShowMessage("驳回成功!");
                // Both buttons are disabled here, but the show call below recomputes their
                // visibility from the new state.
                btn_back.Enabled = false;
                btn_submit.Enabled = false;
            }//end try
            catch
            {
                ShowMessage("驳回失败!");
            }

            show(id);
            showFlow(id);
        }//驳回
        #endregion

        protected void gdv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                int pageindex = gdv.PageIndex;
                int pagesize = gdv.PageSize;
                // Numbers rows across pages: page index 1 with page size 10 makes the fourth row,
                // RowIndex 3, show 14.
                e.Row.Cells[0].Text = (pageindex * pagesize + e.Row.RowIndex + 1).ToString();
            }
        }

        protected void gdv_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gdv.PageIndex = e.NewPageIndex;
            // Paging only changes the index, so the rows are bound again from the database for the
            // new page.
            showFlow(id);
        }

    }//end class
}
