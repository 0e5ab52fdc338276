/*
 * Edits a single system-information text and handles product registration tied to the server's
 * network adapter. On the first request the first row of t_system_info fills the text area,
 * customer name and serial, and isnew records whether such a row exists. Saving the text inserts
 * or updates depending on that flag. Registration decrypts the entered serial with DES and accepts
 * it only if it equals this machine's MAC address, which getmac reads through WMI, and then stores
 * the customer and the serial as entered.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace selraria.aspx.sys
{
    /// <summary>
    /// system_set 的摘要说明。
    /// </summary>
    public class system_set : pagebase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.LinkButton lk_info;
        protected System.Web.UI.HtmlControls.HtmlTable table_info;
        protected System.Web.UI.HtmlControls.HtmlTextArea content;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden content2;
        protected System.Web.UI.WebControls.LinkButton lk_reg;
        protected System.Web.UI.HtmlControls.HtmlTable table_reg;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.TextBox tb_custom;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox tb_jq;
        protected System.Web.UI.WebControls.Button btn_jq;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox tb_sn;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected System.Web.UI.WebControls.Button btn_register;
        private csqlcon con = new csqlcon();
        /// <summary>
        /// Set only on the first request and kept in ViewState, so that Button1_Click knows whether
        /// to insert the first row or update it.
        /// </summary>
        public bool isnew
        {
            get
            {
                Object oo = ViewState["isnew"];
                if (oo == null) return false;
                return (bool)oo;
            }
            set
            {
                ViewState["isnew"] = value;
            }
        }
        private DES des = new DES();
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if (!IsPostBack)
            {
                string sql = "select * from t_system_info ";
                DataTable dtable = con.getdatatable(sql, "a");
                if (dtable.Rows.Count > 0)
                {
                    content.Value = dtable.Rows[0]["content"].ToString();
                    tb_custom.Text = dtable.Rows[0]["custom"].ToString();
                    tb_sn.Text = dtable.Rows[0]["sn"].ToString();
                    isnew = false;
                }
                else
                {
                    isnew = true;
                }
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            // Single quotes are doubled because the text is concatenated into the SQL literal.
            string str = content.Value == null ? null : content.Value.Replace("'", "''");
            string sqlstr = "";
            if (isnew)
                sqlstr = "insert into t_system_info(content) values('" + str + "')";
            else
                sqlstr = "update t_system_info set content='" + str + "'";
            try
            {
                con.executesql(sqlstr);
                ShowMessage("保存成功!");
            }
            catch
            {
                ShowMessage("保存失败,请联系管理员!");
            }
        }
        protected void btn_register_Click(object sender, EventArgs e)
        {
            if (!Page.IsValid)
            {
                return;
            }
            string gs = tb_custom.Text;
            string sn= tb_sn.Text;
            string my_sn = getmac();
            string des_sn = sn;
            try
            {
                // A serial that cannot be decrypted throws, and the user is told the registration
                // number is wrong.
                des_sn = des.DesDecrypt(des_sn, "CHANGEME");
            }
            catch
            {
                des_sn = "";
                tb_sn.Text = "";
                ShowMessage("注册号不正确!");
                return;
            }
           
            // The decrypted serial must exactly equal the colon-free MAC of the first IP-enabled
            // adapter.
            if (my_sn.Trim() != des_sn)
            {
                tb_sn.Text = "";
                ShowMessage("注册号不正确!");
                return;
            }
            // The serial is stored as the user entered it, not in decrypted form, with quotes
            // doubled.
            string sqlstr = "update t_system_info set custom='"+gs.Replace("'", "''")+"',sn='"+sn.Replace("'", "''")+"'";
            try
            {
                con.executesql(sqlstr);
                ShowMessage("注册成功!");
            }
            catch
            {
                ShowMessage("注册失败!");
            }

        }
        /// <summary>
        /// Returns the MAC address of the first IP-enabled adapter reported by WMI, with the colons
        /// removed, so "00:1A:2B:3C:4D:5E" becomes "001A2B3C4D5E".
        /// </summary>
        public string getmac()
        {
             string mac = null;
            System.Management.ManagementClass mc = new System.Management.ManagementClass("Win32_NetworkAdapterConfiguration");
            System.Management.ManagementObjectCollection moc = mc.GetInstances();
            foreach (System.Management.ManagementObject mo in moc)
            {
                if ((bool)mo["IPEnabled"])
                {
                    mac = mo["MacAddress"].ToString();
                    break;
                }
            }
            mc.Dispose();
            moc.Dispose();

            mac = mac.Replace(":", "");
            return mac;
        }
        /// <summary>
        /// Shows this machine's code, the same value the registration check compares against.
        /// </summary>
        protected void btn_jq_Click(object sender, EventArgs e)
        {
            tb_jq.Text = getmac();
        }

        /// <summary>
        /// The two link buttons each toggle the visibility of their own panel on every click.
        /// </summary>
        protected void lk_info_Click(object sender, EventArgs e)
        {
            table_info.Visible = !table_info.Visible;
        }

        protected void lk_reg_Click(object sender, EventArgs e)
        {
            table_reg.Visible = !table_reg.Visible;
        }
    }
}
