/*
 * Handles a password-recovery form. When the button posts back with all validators passing, it
 * reads mail server settings from the first row of t_system_info. It then fetches the stored
 * password for the entered person id from t_system_person. It checks that the entered address is
 * that id plus a fixed domain, and mails the password there. Each outcome is written to the public
 * msg field as a script snippet, and each exit path leaves a different alert text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Net.Mail;
using System.Data.OleDb;
using System.Net;
using System.Data.SqlClient;
namespace selraria.aspx.sys
{
    public partial class password : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Database helper used for both lookups in the button handler.
        /// </summary>
        csqlcon con = new csqlcon();
        /// <summary>
        /// Empty until the button handler assigns an alert script.
        /// </summary>
        public string msg = "";

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, so a'b
        /// becomes a''b; null yields an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        protected void btn_pwd_Click(object sender, EventArgs e)
        {
            if (!Page.IsValid)
                return;
            string password = "";
            string pwr = "";
            string email_sender = "";
            string email_user = "";
            string email_pwd = "";
            string email_smtp = "";
            string subject = "";//邮件标题
            string contents = "";
            string email = "";
            string email_port = "";
            //取邮箱服务器
            string sql = "select * from t_system_info";
            SqlDataReader dr = con.getdatareader(sql);
            // Only the first settings row is read; with no rows every mail setting stays an empty
            // string.
            if (dr.Read())
            {
                email = dr["email"].ToString();
                email_user = dr["email_user"].ToString();
                email_smtp = dr["email_smtp"].ToString();
                email_pwd = dr["email_pwd"].ToString();
                email_port = dr["email_port"].ToString();
            }
            dr.Close();
            // Closes the reader and the helper's connection before the next query through the same
            // helper.
            con.sqlcon.Close();
            //询问原密码
            sql = "select pwd from t_system_person where per_id='" + EscapeSql(tb_perid.Text.ToString()) + "'";
            DataTable dt = new DataTable();
            dt = con.getdatatable(sql, "a");
            // Zero rows means the id is unknown, so nothing is mailed; with several rows the first
            // row's pwd is used.
            if (dt.Rows.Count > 0)
                password = dt.Rows[0]["pwd"].ToString();
            else
            {
                msg = "alert('该用户不存在,请重输!')";
                return;
            }
            //只发往该用户本人的邮箱
            if (tb_email.Text.ToString() != tb_perid.Text.ToString() + "@corp.example")
            {
                // The address must equal the id followed by the fixed domain exactly; the string
                // comparison is case-sensitive.
                msg = "alert('邮箱与该用户不符,请重输!')";
                return;
            }
            //发信
            try
            {
                SmtpClient client = new SmtpClient();
                client.DeliveryMethod = SmtpDeliveryMethod.Network; //指定电子邮件发送方式 
                client.Host = email_smtp; //指定SMTP服务器 
                client.Credentials = new NetworkCredential(email_user, email_pwd);//用户名和密码
                subject = "找回密码";
                // The body is the id followed by the stored password.
                contents = tb_perid.Text.ToString() + " 登录密码：" + password;
                //发生电子邮件      
                MailMessage message = new MailMessage(email, tb_email.Text.ToString());
                message.Subject = subject;
                message.Body = contents;
                message.BodyEncoding = System.Text.Encoding.UTF8;
                message.IsBodyHtml = true;//是否是HTML邮件 
                message.Priority = MailPriority.High;//邮件优先级 
                try
                {
                    // A send failure gets its own message; the outer catch covers failures while
                    // building the client or message, such as an address string MailMessage cannot
                    // parse.
                    client.Send(message);
                    this.msg = "alert('发送成功!');window.top.close();";
                }
                catch
                {
                    this.msg = "alert('发送失败,请联系管理员!')";
                    return;
                }
            }
            catch
            {
                this.msg = "alert('请联系管理员检查系统邮箱设置!')";
            }

        }
    }
}
