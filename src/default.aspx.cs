/*
 * Runs the login page. On first load it reads the first t_system_info row, including the decrypted
 * trial counter and start, and keeps them in ViewState for the later click. Submit1_ServerClick
 * first enforces either a serial number tied to the machine's network adapters or a 60-day trial.
 * It then checks the user name and password against t_system_person, loads the user's role codes,
 * and stores a filled perinfo in Session before redirecting to the frame page. A failed license
 * check writes a short notice and ends the response, while a failed login sets msg to an alert
 * script and returns.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Management; 
using System.Data.SqlClient;

namespace selraria
{
    /// <summary>
    /// _default 的摘要说明。
    /// </summary>
    public class _default : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Image Image2;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlInputText tb_user;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.HtmlControls.HtmlInputPassword tb_password;
        protected Vincent.AutoAuthCode.AuthCode AuthCode1;
        protected System.Web.UI.WebControls.HyperLink link_pwd;
        protected System.Web.UI.WebControls.Button btn_ok;
        protected System.Web.UI.WebControls.Button btn_cancel;
        protected System.Web.UI.WebControls.Label lb_copy;
        protected System.Web.UI.WebControls.Image Image3;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label lb_sm;
        /// <summary>
        /// 系统标识
        /// </summary>
        public string p_custom
        {
            // These values live in ViewState because Page_Load loads them only on the first
            // request. Submit1_ServerClick runs on a postback and reads them back from there.
            get { object custom = ViewState["custom"]; return (custom == null) ? "" : (string)custom; }
            set { ViewState["custom"] = value; }
        }
        public string p_sn
        {
            get { object sn = ViewState["sn"]; return (sn == null) ? "" : (string)sn; }
            set { ViewState["sn"] = value; }
        }
        public string p_num
        {
            get { object num = ViewState["num"]; return (num == null) ? "" : (string)num; }
            set { ViewState["num"] = value; }
        }
        public string p_start
        {
            get { object start = ViewState["start"]; return (start == null) ? "" : (string)start; }
            set { ViewState["start"] = value; }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            tb_user.Focus();
            // Only the first row of t_system_info is used. num and start are stored encrypted and
            // are decrypted here with des and a fixed key, while sn stays encrypted until verify.
            if (!Page.IsPostBack)
            {
                string sql = "select * from t_system_info ";
                DataTable td = con.getdatatable(sql, "a");
                if (td.Rows.Count > 0)
                {
                    lb_sm.Text = td.Rows[0]["content"].ToString();
                    this.p_custom = td.Rows[0]["custom"].ToString();
                    this.p_sn = td.Rows[0]["sn"].ToString();
                    this.p_num = td.Rows[0]["num"].ToString();
                    this.p_num = des.DesDecrypt(this.p_num, "CHANGEME");
                    this.p_start = td.Rows[0]["start"].ToString();
                    this.p_start = des.DesDecrypt(this.p_start, "CHANGEME");
                    this.p_if_use = td.Rows[0]["if_use"].ToString();
                    // An if_use value of 1 shows link_pwd, and any other value hides it.
                    if (this.p_if_use == "1")
                        link_pwd.Visible = true;
                    else
                        link_pwd.Visible = false;
                }
                else
                {
                    // With no t_system_info row, the page stops here with the trial-expired text.
                    Response.Write("试用到期!");
                    Response.End();
                }
                tb_user.Value = "";
                tb_password.Value = "";
            }
            // This is set on every request, including postbacks.
            Session["title"] = "假期管理系统";
        }

        #region Web 窗体设计器生成的代码
        csqlcon con = new csqlcon();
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
            this.Unload += new System.EventHandler(this._default_Unload);

        }
        #endregion
        public string msg = "";
        public string p_if_use = "";
        private perinfo per = new perinfo();
        /// <summary>
        /// Uses WMI classes to write each processor's ProcessorId, each disk drive's Model and the
        /// MAC address of each IP-enabled adapter straight into the response.
        /// </summary>
        protected void getinfo()
        {
            string str = "";
            ManagementClass cimobject = new ManagementClass("Win32_Processor");
            ManagementObjectCollection moc = cimobject.GetInstances();
            foreach (ManagementObject mo in moc)
            {

                str = mo.Properties["ProcessorId"].Value.ToString();//取CPU号
                Response. Write("cpu序列号：" + str.ToString());

            } 
            cimobject = new ManagementClass("Win32_DiskDrive"); 
            moc = cimobject.GetInstances();

            foreach (ManagementObject mo in moc)
            {
                str = (string)mo.Properties["Model"].Value;//取硬盘型号
                Response.Write("硬盘序列号：" + str.ToString()); 
            } 
  
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            
 
            ManagementObjectCollection moc2 = mc.GetInstances();
            foreach (ManagementObject mo in moc2)
            {
                if ((bool)mo["IPEnabled"] == true)
                    Response.Write("MAC address\t{0}" + mo["MacAddress"].ToString());
                mo.Dispose();

  
            }
  
        }

        //取mac地址
        public string getmac()
        {
            // Joins the MAC addresses of all IP-enabled adapters in enumeration order and removes
            // the colons, producing one string of hex digits for verify to search. With no enabled
            // adapter, the result is empty.
            string str = "";
            string regStr = "";
           
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");


            ManagementObjectCollection moc2 = mc.GetInstances();
            foreach (ManagementObject mo in moc2)
            {
                if ((bool)mo["IPEnabled"] == true)
                {
                    str += mo["MacAddress"].ToString();
                }
  
            }
            mc.Dispose();
            moc2.Dispose();
            str = str.Replace(":", "");
            return str;

  
        }

        //验证序列号
        DES des = new DES();
        /// <summary>
        /// Decrypts the stored serial with des and accepts it only when the result is non-empty and
        /// appears as one contiguous piece of getmac's string. Example: two adapters give twelve
        /// hex digits each, so a serial whose plaintext equals either adapter's digits passes. A
        /// decryption error or a mismatch writes 非授权软件! and ends the response.
        /// </summary>
        private void verify(string sn)
        {
            string str = getmac();
            string str1 = sn;
           
            try
            {
                
                str1 = des.DesDecrypt(str1, "CHANGEME");
                
               
            }
            catch
            {
                str1 = "";
                Response.Write("非授权软件!");
                Response.End();
            }
            if (str.IndexOf(str1) == -1||str1==""  )
            {
                Response.Write("非授权软件!");
                Response.End();
            }
        }
        protected void Submit1_ServerClick(object sender, System.EventArgs e)
        {
            // A stored serial switches the page to the machine check. With no serial, the trial
            // rules below apply.
            if (p_sn != "")
            {
                verify(p_sn);
            }
            else
            {
                string sql = "";
                string dt = "";
                dt = System.DateTime.Now.ToString("yyyy-MM-dd");
                dt = des.DesEncrypt(dt, "CHANGEME");

                // While num is not 1 the trial has not been marked as started. This branch stores
                // today's date and 1, both encrypted, and the trial starts now.
                if (p_num != "1")
                {
                    sql = "update t_system_info set start='" + dt + "',num='" + des.DesEncrypt("1", "CHANGEME") + "' ";
                    con.executesql(sql);
                    p_start = System.DateTime.Now.ToString("yyyy-MM-dd");
                }
                else
                {

                    // Trial days are today minus the decrypted start. Example: a start 61 days ago
                    // gives 61, which is over 60, so the page stops. A start in the future gives a
                    // negative count and also stops the page, as does a start that cannot be
                    // parsed.
                    DateTime t111 = DateTime.Now.Date;
                    try
                    {
                        t111 = System.Convert.ToDateTime(p_start);
                    }
                    catch
                    {

                        Response.Write("试用到期!");
                        Response.End();
                    }
                    DateTime t222 = DateTime.Now.Date;

                    TimeSpan tt = t222 - t111;

                    int ttt = tt.Days;

                    if (ttt > 60 || ttt < 0)
                    {

                        Response.Write("试用到期!");
                        Response.End();
                    }


                }
            }



            string sql3,t_user;
                t_user = tb_user.Value;
                //过滤sql sql
                if (t_user.IndexOf("'") > 0 ||t_user.IndexOf("--") > 0)
                {
                    return;
                }
                string pwd;
               
                pwd = tb_password.Value.Trim();
                if (t_user == "")
                {
                    msg = "alert('请输入用户名!')";
                }
                else 
                {
                    // Looks the user up by per_id and password with single quotes doubled, and
                    // pulls the department name through a subquery on dept_id.
                    sql3 = "select id,per_id,per_name,sex,pwd,dept_id,duty_type,(select dept_name from t_system_department where id=dept_id) deptname,manager_dept_id,manager_per_id  from t_system_person where per_id='" + t_user.Replace("'", "''") + "' and pwd='" + pwd.Replace("'", "''") + "'";

                    SqlDataReader dr = con.getdatareader(sql3);
                    try
                   
                    {
                        // The reader and connection are closed before the AuthCode1 check. If that
                        // check fails, the method returns without setting msg and per is never put
                        // in Session. The finally block closes both again on every path.
                        if (dr.Read() == true)
                        {
                           
                            per.Sex = dr["sex"].ToString();
                            per.Username = dr["per_name"].ToString();
                           per.Userid = t_user;
                            per.Deptname = dr["deptname"].ToString();
                            per.Deptid = dr["dept_id"].ToString();
                            per.Managerdeptid = dr["manager_dept_id"].ToString();
                            per.Dutytype = dr["duty_type"].ToString();

                            per.Managerperid = dr["manager_per_id"].ToString();

                            // The license values read on first load are carried along with the
                            // user in per.
                            per.Sn = p_sn;
                            per.Start = p_start;
                            per.Custom = p_custom;
                            dr.Close();
                            con.sqlcon.Close();
                            if (!AuthCode1.IsMatch)
                            {
                                return;
                            }

                        }
                        else
                        {
                            msg = "alert('用户名或密码输入错误，请重输入!')";
                            return;
                        }
                    }
                    catch
                    {
                        msg = "alert('用户名或密码输入错误，请重输入!')";
                        return;
                    }
                    finally
                    {
                        dr.Close();
                        con.sqlcon.Close();
                    }
                    ArrayList al = new ArrayList();
                    // Role codes are the info_code values of the t_system_baseinfo rows joined to
                    // the user's t_system_role_user rows.
                    sql3 = "select r.per_id,b.info_code  from t_system_role_user r,t_system_baseinfo b where r.role_id=b.id and r.per_id='" + t_user.Replace("'", "''") + "'";
                    SqlDataReader dr2 = con.getdatareader(sql3);
                    try
                   
                    {
                        while (dr2.Read())
                        {
                            al.Add(dr2["info_code"].ToString());
                        }
                        per.Rolelst = al;
                    }
                    catch
                    {
                        dr2.Close();
                        con.sqlcon.Close();
                    }
                        // per is stored in Session before the role count is checked, so a user
                        // with no roles is stored but gets an alert instead of the redirect.
                        Session["per"] = per;
                        
                        dr2.Close();
                        con.sqlcon.Close();
                    if (al.Count == 0)
                    {
                        msg = "alert('该用户没分配角色,请联系管理员!')";
                        return;
                    }
                    else
                    {
                        // Passing false keeps the response from ending at the redirect, so the
                        // rest of the page lifecycle still runs.
                        Page.Response.Redirect("./frame/main.html", false);
                    }
             }
        }

        protected void _default_Unload(object sender, System.EventArgs e)
        {
        }

        protected void btn_cancel_Click(object sender, System.EventArgs e)
        {
            tb_user.Value = "";
            tb_password.Value = "";
        }
    }
}
