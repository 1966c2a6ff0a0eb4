using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Text;
using ConsolidatedBillingSystem.EmailProvider;
using Zaldetor.DataAccess.Utils;

namespace ConsolidatedBillingSystem.ErrorLog
{
    /// <summary>
    /// Mails that the pages enqueue as background jobs.
    /// </summary>
    public static class ExceptionLogging
    {
        /// <summary>
        /// Mails the error's details, with the page it happened on, to the application's mailbox (UserEmail).
        /// </summary>
        public static void SendErrorTomail(Exception exdb, string pageUrl, string message = null)
        {
            var body = new StringBuilder();
            body.AppendLine("Error Page Url : " + pageUrl);
            if (!string.IsNullOrWhiteSpace(message))
            {
                body.AppendLine("Message : " + message);
            }
            body.AppendLine(exdb.Output());

            var sender = ConfigurationManager.AppSettings["UserEmail"];
            MailSender.Send(new MailMessage(sender, sender, "Exception raised in " + ConfigurationManager.AppSettings["AppName"], body.ToString()));
        }

        /// <summary>
        /// Mails a payer the demand notices generated for it: reference, tax year and amount of each.
        /// </summary>
        public static void SendDemandNotice(string institutionCode, string payerUtin)
        {
            var cmd = new SqlCommand("SELECT AgentName, Email, HAssRefNo, TaxYear, Total FROM VwHarmonizedAssesGenerated WHERE AgentUTIN = @AgentUTIN AND InstitutionCode = @InstitutionCode AND IsDeleted = 0 ORDER BY TaxYear");
            cmd.Parameters.AddWithValue("@AgentUTIN", payerUtin);
            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(institutionCode));
            var notices = MyOwnDbUtility.DbUtils.SqlSelect(cmd);
            if (notices.Rows.Count == 0 || string.IsNullOrWhiteSpace(Convert.ToString(notices.Rows[0]["Email"])))
            {
                throw new InvalidOperationException("No demand notice or e-mail address for payer " + payerUtin);
            }

            var body = new StringBuilder();
            body.AppendLine("Dear " + notices.Rows[0]["AgentName"] + ",");
            body.AppendLine("Your demand notices (UTIN " + payerUtin + "):");
            foreach (DataRow notice in notices.Rows)
            {
                body.AppendLine($"{notice["HAssRefNo"]}  Tax year {notice["TaxYear"]}  Amount {Convert.ToDecimal(notice["Total"]):N2}");
            }

            var sender = ConfigurationManager.AppSettings["UserEmail"];
            MailSender.Send(new MailMessage(sender, Convert.ToString(notices.Rows[0]["Email"]), "Demand Notice", body.ToString()));
        }
    }
}
