// Stands in for System.Net.Mail.SmtpClient (System.dll), with the members the pages call.
// Mono's own SmtpClient takes only the network settings of web.config's
// system.net/mailSettings/smtp and ignores deliveryMethod and specifiedPickupDirectory, so mail
// meant for the pickup folder fails with "The SMTP host was not specified". This one starts from
// that section's delivery method and pickup folder, applies what the page sets, and hands the
// message to Mono's client. Compiled into the site assembly, so it is the one the pages bind to.
using System.Configuration;
using System.Net.Configuration;
using System.Reflection;

namespace System.Net.Mail
{
    public class SmtpClient
    {
        static readonly Type Real = typeof(MailMessage).Assembly.GetType("System.Net.Mail.SmtpClient");
        readonly object client = Activator.CreateInstance(Real);

        public SmtpClient()
        {
            SmtpSection cfg = ConfigurationManager.GetSection("system.net/mailSettings/smtp") as SmtpSection;
            if (cfg != null && cfg.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
            {
                DeliveryMethod = cfg.DeliveryMethod;
                Set("PickupDirectoryLocation", cfg.SpecifiedPickupDirectory.PickupDirectoryLocation);
            }
        }

        public SmtpDeliveryMethod DeliveryMethod
        {
            get { return (SmtpDeliveryMethod)Get("DeliveryMethod"); }
            set { Set("DeliveryMethod", value); }
        }

        public string Host
        {
            get { return (string)Get("Host"); }
            set { Set("Host", value); }
        }

        public ICredentialsByHost Credentials
        {
            get { return (ICredentialsByHost)Get("Credentials"); }
            set { Set("Credentials", value); }
        }

        public void Send(MailMessage message)
        {
            try
            {
                Real.GetMethod("Send", new[] { typeof(MailMessage) }).Invoke(client, new object[] { message });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        object Get(string name) { return Real.GetProperty(name).GetValue(client, null); }

        void Set(string name, object value) { Real.GetProperty(name).SetValue(client, value, null); }
    }
}
