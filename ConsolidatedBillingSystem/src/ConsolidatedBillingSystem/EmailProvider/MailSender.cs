using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace ConsolidatedBillingSystem.EmailProvider
{
    /// <summary>
    /// Sends mail from UserEmail through the SMTP settings Host, Port, UserEmail, Password and EnableSsl.
    /// </summary>
    public static class MailSender
    {
        /// <summary>
        /// Mails the activation link to a new user, in the HTML template at templatePath (##UserName##, ##ActivationLink##).
        /// </summary>
        public static void SendActivationEmail(string userEmail, string activationUrl, string templatePath)
        {
            var body = File.ReadAllText(templatePath)
                .Replace("##UserName##", userEmail)
                .Replace("##ActivationLink##", "'" + activationUrl + "'");
            Send(new MailMessage(ConfigurationManager.AppSettings["UserEmail"], userEmail, "Account Activation", body)
            {
                BodyEncoding = Encoding.UTF8,
                IsBodyHtml = true
            });
        }

        public static void Send(MailMessage message)
        {
            using (var client = new SmtpClient(ConfigurationManager.AppSettings["Host"], Convert.ToInt32(ConfigurationManager.AppSettings["Port"])))
            {
                client.EnableSsl = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableSsl"]);
                client.Credentials = new NetworkCredential(ConfigurationManager.AppSettings["UserEmail"], ConfigurationManager.AppSettings["Password"]);
                client.Send(message);
            }
        }
    }
}
