/*
 * Builds a read-only summary for one agent within a ministry or institution. On first load it
 * checks that a user name is in session and copies the agent and institution codes from session
 * into labels. It then asks the remote Zaldetor web API for the matching rows. SumHarmEstimate
 * binds those rows to the repeater and fills the totals, then calls DisplayAmtPaidCount to get a
 * paid count from a second endpoint. Both methods read the same four session keys, and any caught
 * failure is logged to the SQL Logs table and ends in a redirect to ~/Issues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.MDAServicePusher;
using Newtonsoft.Json;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class SumOfHarmDetails : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks keep the labels and repeater from view state, so the data is fetched only
            // on the first request.
            if (IsPostBack) return;
            // Convert.ToString turns a missing session entry into an empty string, so both null
            // and "" count as not signed in.
            if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }
            lbl_MinistryCode.Text = Convert.ToString(Session["lblagentUtin"]);
            lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
            // The page is abandoned only when both codes are empty; either one alone is enough to
            // go on.
            if (string.IsNullOrEmpty(lbl_MinistryCode.Text) && string.IsNullOrEmpty(lbl_InstitutionCode.Text))
            {
                Response.Redirect("~/Issues");
                return;
            }
            SumHarmEstimate();
        }

        private void DisplayAmtPaidCount()
        {
            var isError = false;
            try
            {
                var serviceWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                // Convert.ToInt32 yields 0 for a missing entry but throws for non-numeric text,
                // which lands in the catch and redirects.
                var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                var ministryID = Convert.ToString(Session["lblministryCode"]);
                var agentUtin = Convert.ToString(Session["lblagentUtin"]);
                var taxYear = Convert.ToInt32(Session["lblDdlTaxYear"]);

                var result = serviceWrapper
                    .GetRemoteService<List<HarmonizedDl>>(
                        $"api/CountOfPayerPaymentHamSum/{institutionCode}/{taxYear}/{ministryID}/{agentUtin}").FirstOrDefault();

                // The count goes through a string before Convert.ToInt32; with n0 a count of 12345
                // shows as 12,345, and an empty list leaves the label unchanged.
                if (result != null) LblPayItem.Text = string.Format("{0:n0}", Convert.ToInt32(result.AmountPaidCount.ToString()));
            }
            catch (Exception ex)
            {
                // A new logger is built for each failure, writing at Verbose and above to the Logs
                // table in the dbo schema.
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs",
                        LogEventLevel.Verbose, 50, schemaName: "dbo")
                    .CreateLogger();
                logger.Fatal("Method:DisplayAmtPaidCount, Page: SumOfHarmDetails - thrown an error - " + ex.Message);
                isError = true;
            }

            if (isError)
                Response.Redirect("~/Issues");
        }

        private void SumHarmEstimate()
        {
            var isError = false;
            try
            {
                var serviceWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                var ministryID = Convert.ToString(Session["lblministryCode"]);
                var agentUtin = Convert.ToString(Session["lblagentUtin"]);
                var taxYear = Convert.ToInt32(Session["lblDdlTaxYear"]);

                // The URL path carries institution code, tax year, ministry code and agent utin in
                // that order; an empty session string leaves an empty segment.
                var result =
                    serviceWrapper.GetRemoteService<List<HarmonizedDl>>($"api/DisplaySumHarmAmtDetails/{institutionCode}/{taxYear}/{ministryID}/{agentUtin}");

                // Both names come from the first row; with no rows they are null and the labels
                // show nothing.
                var minName = result.FirstOrDefault()?.MinName;
                var agentName = result.FirstOrDefault()?.AgentName;

                VwSumHarmDetailsRepeat.DataSource = result;
                VwSumHarmDetailsRepeat.DataBind();

                // Sums over an empty list are 0; under the "N" format in a culture such as en-US,
                // 1234.5 shows as 1,234.50 and 0 as 0.00.
                var totalAmountPaid =result.Sum(x =>  x.AmountPaid);
                var totalLiabilities = result.Sum(x=> x.TotalLiabilities);
               
                LblAssAmt.Text = totalLiabilities.ToString("N");
                LblPayAmt.Text = totalAmountPaid.ToString("N");

                var dlRemitances = result.Count;
                LblAssItem.Text = string.Format("{0:n0}", Convert.ToInt32(dlRemitances));
                lblAsstAmtName.Text = minName;
                Lblshowpayaname.Text = agentName;

                // Runs only after the main rows and totals succeed, and its own failure is caught
                // inside it and redirects on its own.
                DisplayAmtPaidCount();
                LblMsg.Visible = false;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

                var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs",
                            LogEventLevel.Verbose, 50, schemaName: "dbo")
                        .CreateLogger();

                logger.Fatal("Method:SumHarmEstimate, Page: SumOfHarmDetails - thrown an error - " + ex.Message);
                isError = true;
            }

            if (isError)
                Response.Redirect("~/Issues");
        }
    }
}
