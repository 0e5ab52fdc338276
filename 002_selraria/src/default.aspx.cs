using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Management;
namespace selraria
{
	public class _default :System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Image Image2;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.HtmlControls.HtmlInputText tb_user;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.HtmlControls.HtmlInputPassword tb_password;
		protected System.Web.UI.WebControls.Button btn_ok;
		protected System.Web.UI.WebControls.Button btn_cancel;
		protected System.Web.UI.WebControls.Label lb_copy;
		protected System.Web.UI.WebControls.Image Image3;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label lb_sm;

		csqlcon con=new csqlcon();
		public String msg="";
		perinfo per=new perinfo();
        DES des = new DES();
        private const string DesKey = "CHANGEME";

        //授权自定义标志
        public String p_custom
        {
            get
            {
                object o = this.ViewState["custom"];
                if (o == null)
                    return "";
                else
                    return (string)o;
            }
            set
            {
                this.ViewState["custom"] = value;
            }
        }
        //授权标志
        public String p_sn
        {
            get
            {
                object o = this.ViewState["sn"];
                if (o == null)
                    return "";
                else
                    return (string)o;
            }
            set
            {
                this.ViewState["sn"] = value;
            }
        }
        //试用标志
        public String p_num
        {
            get
            {
                object o = this.ViewState["num"];
                if (o == null)
                    return "";
                else
                    return (string)o;
            }
            set
            {
                this.ViewState["num"] = value;
            }
        }
        //试用视图 开始日期
        public String p_start
        {
            get
            {
                object o = this.ViewState["start"];
                if (o == null)
                    return "";
                else
                    return (string)o;
            }
            set
            {
                this.ViewState["start"] = value;
            }
        }    
        
        protected void Page_Load(object sender, System.EventArgs e)
		{
			tb_user.Focus();
			if(!this.Page.IsPostBack)
			{
                //地区，授权，试用时间,试用天数
                string sql="select * from t_system_info ";
				DataTable dt=con.getdatatable(sql,"a");
                if (dt.Rows.Count > 0)
                {
                    lb_sm.Text = dt.Rows[0]["content"].ToString();
                    this.p_custom = dt.Rows[0]["custom"].ToString();
                    this.p_sn = dt.Rows[0]["sn"].ToString();
                    this.p_num = dt.Rows[0]["num"].ToString();
                    this.p_num = des.DesDecrypt(this.p_num, DesKey);
                    this.p_start = dt.Rows[0]["start"].ToString();
                    this.p_start = des.DesDecrypt(this.p_start, DesKey);
                }
                else
                {
                    this.Response.Write("试用到期!");
                    this.Response.End();  
                }
				tb_user.Value="";
				tb_password.Value ="";
			}
            Session["title"] = "巡检管理系统";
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
			this.Unload += new System.EventHandler(this._default_Unload);
		}
		#endregion

        protected void getinfo()
        {
            string cpu = "";
            //得到cup序列号
            ManagementClass mc = new ManagementClass("Win32_Processor");
            ManagementObjectCollection moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                cpu = mo.Properties["ProcessorId"].Value.ToString();
                this.Response.Write("cpu序列号："+cpu.ToString());
            }

            //硬盘型号
            ManagementClass mc1 = new ManagementClass("Win32_DiskDrive");
            ManagementObjectCollection moc1 = mc1.GetInstances();
            foreach (ManagementObject mo in moc1)
            {
                string sDID = (string)mo.Properties["Model"].Value;
                this.Response.Write("硬盘序列号："+sDID.ToString());
            }

            //mac address
            ManagementClass mc2 = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc2 = mc2.GetInstances();
            foreach (ManagementObject mo in moc2)
            {
                // Network card must have the following attributes
                if ((bool)mo["IPEnabled"])
                    this.Response.Write("MAC address\t{0}" + mo["MacAddress"].ToString());
                mo.Dispose();
            }
        }

        public string getmac()
        {
            string mac = "";
             string sn="";
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                if ((bool)mo["IPEnabled"])
                {
                    mac=mac+mo["MacAddress"].ToString();
                }
            }
            mc.Dispose();
            moc.Dispose();
            mac=mac.Replace(":","");
            return mac;
        }

        private void verify(String sn) //授权码验证
        {
            string mac = this.getmac();
            string content = sn;
            try
            {
                content = des.DesDecrypt(content, DesKey);
            }
            catch
            {
                content = "";
                this.Response.Write("非授权软件!");
                this.Response.End(); 
            }
            if ((mac.IndexOf(content) == -1) || (content == ""))
            {
                this.Response.Write("非授权软件!");
                this.Response.End();  
            }
        }

		protected void Submit1_ServerClick(object sender, System.EventArgs e)
		{
            //校验
            if (p_sn != "")
                this.verify(this.p_sn);
            else //试用开始，save创建这时再保存
            {
                string sql = "";
                string s_start_time="";
                s_start_time = DateTime.Now.ToString("yyyy-MM-dd");
               s_start_time = des.DesEncrypt(s_start_time, DesKey);
                if (this.p_num != "1")
                {
                    sql = "update t_system_info set start='" + s_start_time + "',num='DCA53AA706C0FED3' ";
                    con.executesql(sql);
                    this.p_start = DateTime.Now.ToString("yyyy-MM-dd");
                }
                else
                {
                    DateTime s_stime = DateTime.Now.Date;
                    try
                    {
                        s_stime = System.Convert.ToDateTime(this.p_start);
                    }
                    catch
                    {
                        this.Response.Write("试用到期!");
                        this.Response.End();      
                    }
                    DateTime s_ntime = DateTime.Now.Date;

                    TimeSpan sp = s_ntime.Subtract(s_stime);
                    int days = sp.Days;

                    if ((days > 60) || (days < 0))
                    {
                        this.Response.Write("试用到期!");
                        this.Response.End();    
                    }
                }
            }
			string sql1,pwd1;
			string sql3="";
			string userid1=tb_user.Value;
			if(userid1.IndexOf("'")>0 || userid1.IndexOf("--")>0)
			{
			}
			else
			{
				pwd1=tb_password.Value.Trim();
			
				if(userid1=="")
				{
					msg="alert('请输入用户名!')";
				}
				else
				{
					sql1="select id,per_id,per_name,pwd,dept_id,(select dept_name from t_system_department where id=dept_id) deptname,duty  from t_system_person where per_id='"+userid1.Replace("'", "''")+"' and pwd='"+pwd1.Replace("'", "''")+"'";				
			
                    //是否存在perid&spwd
					SqlDataReader dst1;
					dst1=con.getdatareader(sql1);

					try
					{
                        if (dst1.Read())
                        {
                            per.Username = dst1["per_name"].ToString();
                            per.Userid = userid1;
                            per.Deptname = dst1["deptname"].ToString();
                            per.Deptid = dst1["dept_id"].ToString();
                            per.Sn = this.p_sn;
                            per.Start = this.p_start;
                            per.Custom = this.p_custom;
                            dst1.Close();
                            con.sqlcon.Close();
                            System.Web.Security.FormsAuthentication.RedirectFromLoginPage(userid1,false);
      
                        }
                        else
                        {
                            msg = "alert('用户名或密码输入错误，请重输入!')";
                            return;
                        }
					}
					catch
					{
						msg="alert('用户名或密码输入错误，请重输入!')";
					}
					finally
					{
						dst1.Close();
						con.sqlcon.Close();
					}
					ArrayList al=new ArrayList();
                    sql1="select r.per_id,b.info_code  from t_system_role_user r,t_system_baseinfo b where r.role_id=b.id and r.per_id='"+userid1.Replace("'", "''")+"'";
					SqlDataReader dr=con.getdatareader(sql1);
					try
					{
						while(dr.Read())
						{
							al.Add(dr["info_code"].ToString());
						}
						per.Rolelst=al;
					}
					catch
					{
						dr.Close();
						con.sqlcon.Close();
					}
					Session["per"]=per;
					dr.Close();
					con.sqlcon.Close();
					if(al.Count==0)
					{
						msg="alert('该用户没分配角色,请联系管理员!')";
					}
					else
                        this.Page.Response.Redirect("./html/main.html", false);
				}
			}
		}

		protected void _default_Unload(object sender, System.EventArgs e)
		{
		
		}

        protected void btn_cancel_Click(object sender, EventArgs e)
        {
            tb_user.Value = "";
            tb_password.Value = "";
        }
	}
}
