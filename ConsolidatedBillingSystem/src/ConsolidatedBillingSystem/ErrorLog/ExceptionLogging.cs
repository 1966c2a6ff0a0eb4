using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Mail;
using System.Text;
using ConsolidatedBillingSystem.EmailProvider;
using ConsolidatedBillingSystem.MDAServicePusher;
using Zaldetor.Core.Entity;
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

        /// <summary>The institution's demand notices of every tax year, as the online service holds them.</summary>
        public static IEnumerable<HarmonizedDl> DemandNotices(HttpServiceWrapper service, string institutionCode)
        {
            return service.GetRemoteService<List<HarmonizedDl>>("api/SelectHarmGeneratedYear/" + institutionCode)
                .SelectMany(year => service.GetRemoteService<List<HarmonizedDl>>("api/DisplayHarmonizedGenerated/" + institutionCode + "/" + year.TaxYear));
        }

        /// <summary>
        /// Mails a payer the demand notices generated for it: reference, tax year and amount of each. The notices are
        /// the online service's (api/Harmonized made them); the payer's e-mail address is the one registered here.
        /// </summary>
        public static void SendDemandNotice(string institutionCode, string payerUtin)
        {
            var notices = DemandNotices(new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl), institutionCode)
                .Where(notice => notice.AgentUtin == payerUtin).OrderBy(notice => notice.TaxYear).ToList();
            var cmd = new SqlCommand("SELECT COALESCE(MAX(NULLIF(p.Email, '')), (SELECT MAX(NULLIF(m.Email, '')) FROM MappedPayer m WHERE m.AgentUTIN = @AgentUTIN AND m.InstitutionCode = @InstitutionCode)) FROM Payer p WHERE p.AgentUTIN = @AgentUTIN AND p.InstitutionCode = @InstitutionCode");
            cmd.Parameters.AddWithValue("@AgentUTIN", payerUtin);
            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(institutionCode));
            var email = Convert.ToString(MyOwnDbUtility.DbUtils.SqlSelect(cmd).Rows[0][0]);
            if (notices.Count == 0 || string.IsNullOrWhiteSpace(email))
            {
                throw new InvalidOperationException("No demand notice or e-mail address for payer " + payerUtin);
            }

            var body = new StringBuilder();
            body.AppendLine("Dear " + notices[0].AgentName + ",");
            body.AppendLine("Your demand notices (UTIN " + payerUtin + "):");
            foreach (var notice in notices)
            {
                body.AppendLine($"{notice.HAssRefNo}  Tax year {notice.TaxYear}  Amount {notice.TotalLiabilities:N2}");
            }

            var sender = ConfigurationManager.AppSettings["UserEmail"];
            MailSender.Send(new MailMessage(sender, email, "Demand Notice", body.ToString()));
        }
    }
}
