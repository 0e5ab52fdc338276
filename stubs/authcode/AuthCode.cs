// Stand-in for Vincent.AutoAuthCode.AuthCode, a third-party captcha control that is not
// available. Only what the pages use: IsMatch, and a place among the page's validators
// (password.aspx checks Page.IsValid).
// Each time the page renders, the control draws a new random code of 4 characters
// (digits and capital letters, without the look-alikes 0/O and 1/I) and keeps it in the
// user's Session; it shows the code as plain text in <span id="ClientID_code"> beside a
// text box named after the control (UniqueID, id "ClientID_input").
// IsMatch is true only when the text typed there, trimmed and compared without regard to
// case, equals the code shown on the page that was posted.
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Vincent.AutoAuthCode
{
    public class AuthCode : WebControl, IValidator
    {
        private const string Chars = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ";
        private static readonly Random random = new Random();
        private string code;

        private string SessionKey { get { return "Vincent.AutoAuthCode." + UniqueID; } }

        /// <summary>True when the typed text equals the code shown (trimmed, ignoring case).</summary>
        public bool IsMatch
        {
            get
            {
                HttpContext context = HttpContext.Current;
                if (context == null || context.Session == null)
                    return false;
                string shown = context.Session[SessionKey] as string;
                string typed = context.Request.Form[UniqueID];
                return !string.IsNullOrEmpty(shown) && typed != null
                    && string.Equals(typed.Trim(), shown, StringComparison.OrdinalIgnoreCase);
            }
        }

        // As a validator on the page, a wrong code makes Page.IsValid false.
        public bool IsValid { get; set; } = true;
        public string ErrorMessage { get; set; }
        public void Validate() { IsValid = IsMatch; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.Validators.Add(this);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            char[] c = new char[4];
            lock (random)
            {
                for (int i = 0; i < c.Length; i++)
                    c[i] = Chars[random.Next(Chars.Length)];
            }
            code = new string(c);
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
                HttpContext.Current.Session[SessionKey] = code;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"text\" name=\"" + UniqueID + "\" id=\"" + ClientID
                + "_input\" maxlength=\"4\" size=\"6\" autocomplete=\"off\" value=\"\" /> ");
            writer.Write("<span id=\"" + ClientID + "_code\" style=\"display:inline-block;padding:1px 6px;"
                + "font:bold 16px monospace;letter-spacing:3px;color:#8b0000;background:#e8e8d0;border:1px solid #999\">"
                + code + "</span>");
        }
    }
}
