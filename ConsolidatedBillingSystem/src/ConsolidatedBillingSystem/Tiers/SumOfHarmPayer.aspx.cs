/*
 * Shows per-agent totals for one ministry and tax year and lets the user open one agent's detail.
 * On first load with an institution code in session, SumHarmPayabyMinistry fetches rows keyed by
 * institution, tax year and ministry code and binds them to the repeater. It totals liabilities,
 * payments and outstanding balances, then fills the paid and unpaid counts from two further
 * endpoints. Clicking a repeater row stores that row's argument under the lblagentUtin session
 * key, which SumOfHarmDetails reads, and redirects to ~/HarmSumDetail. Any caught failure is
 * logged to the SQL Logs table and sends the user to ~/Issues.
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
    public partial class SumOfHarmPayer : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Unlike SumOfHarmDetails there is no redirect here: without an institution code the
            // page renders with its labels unfilled.
            if (IsPostBack || string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"]))) return;
            // lbl_MerchantCode shows the lblmerchantCode session value, a key none of the fetches
            // use.
            lbl_MerchantCode.Text = Convert.ToString(Session["lblmerchantCode"]);
            lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
            SumHarmPayabyMinistry();
        }

        private void DisplayAmtPaidCount()
        {
            var isError = false;
            try
            {
                var serviceWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                var ministryID = Convert.ToString(Session["lblministryCode"]);
                var taxYear = Convert.ToInt32(Session["lblDdlTaxYear"]);

                 // This count endpoint takes no agent segment, so the count covers the whole
                 // ministry for the year.
                 var result =
                    serviceWrapper.GetRemoteService<List<HarmonizedDl>>(
                        $"api/NoAsstHarmSumAmtPaidMinistry/{institutionCode}/{taxYear}/{ministryID}").FirstOrDefault();

                // With n0 a count of 4200 shows as 4,200; when no row comes back, the label keeps
                // its earlier text.
                if (result != null) LblPayItem.Text = string.Format("{0:n0}", Convert.ToInt32(result.AmountPaidCount.ToString()));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs",
                        LogEventLevel.Verbose, 50, schemaName: "dbo")
                    .CreateLogger();
                logger.Fatal("Method:DisplayAmtPaidCount, Page: SumOfHarmPayer - thrown an error - " + ex.Message);
                isError = true;
            }

            if (isError)
                Response.Redirect("~/Issues");
        }

        private void SumHarmPayabyMinistry()
        {
            var isError = false;
            try
            {
                 var serviceWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                var ministryID = Convert.ToString(Session["lblministryCode"]);
            
                var taxYear = Convert.ToInt32(Session["lblDdlTaxYear"]);

                // A null list makes FirstOrDefault and Sum throw, which is caught and redirects;
                // an empty list gives zero totals and a count of 0.
                var result =
                      serviceWrapper.GetRemoteService<List<HarmonizedDl>>( $"api/DisplayHarmPayabyMinistry/{institutionCode}/{taxYear}/{ministryID}");

                var minName = result.FirstOrDefault()?.MinName;
                // The year label shows the raw session text rather than the integer used in the
                // URL.
                var showAssYear = Convert.ToString(Session["lblDdlTaxYear"]);

                VwSumHarmDetailsRepeat.DataSource = result;
                VwSumHarmDetailsRepeat.DataBind();

                // All three totals come from the same rows; two rows with AmountPaid 300 and 200
                // and TotalLiabilities 1000 each show 500.00 paid and 2,000.00 assessed.
                var totalRemainingBalance = result.Sum(x => x.OutStandingLiabilities);
                var totalAmountPaid = result.Sum(x => x.AmountPaid);
                var totalLiabilities = result.Sum(x => x.TotalLiabilities);
               
                LblAssAmt.Text = totalLiabilities.ToString("N");
                LblPayAmt.Text = totalAmountPaid.ToString("N");
                Lblbalances.Text = totalRemainingBalance.ToString("N"); ;

                // LblAssItem counts the returned rows, while LblPayItem and Lblbalancount come
                // from separate endpoints, so the three counts need not agree.
                var dlRemitances = result.Count;
                LblAssItem.Text = string.Format("{0:n0}", Convert.ToInt32(dlRemitances));
                lblAsstAmtName.Text = minName;
                LblshowAsstyear.Text = showAssYear;

                // Both count calls run only after the totals are filled, and each has its own
                // catch and redirect.
                DisplayAmtPaidCount();
                DisplayAmtUnPaidCount();
                LblMsg.Visible = false;
               

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs",
                            LogEventLevel.Verbose, 50, schemaName: "dbo")
                        .CreateLogger();

                logger.Fatal("Method:SumHarmPayabyMinistry, Page: SumOfHarmPayer - thrown an error - " + ex.Message);
                isError = true;
            }

            if (isError)
                Response.Redirect("~/Issues");
        }

        private void DisplayAmtUnPaidCount()
        {
            var isError = false;
            try
            {
                var serviceWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                // Session values go into the URL as they are, and only the institution code is
                // converted, so a missing tax year or ministry code leaves an empty path segment.
                var result =
                    serviceWrapper.GetRemoteService<List<HarmonizedDl>>($"api/CountAsstHarmSumAmtUnPaid/{institutionCode}/{Session["lblDdlTaxYear"]}/{Session["lblministryCode"]}").FirstOrDefault();

                // No row means the unpaid count label keeps its existing text.
                if (result == null)
                {
                    return;
                }

                // The unpaid count is read from the AmountPaidCount property of the row this
                // endpoint returns.
                string dataString = result.AmountPaidCount.ToString();

                Lblbalancount.Text = string.Format("{0:n0}", Convert.ToInt32(dataString));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs",
                        LogEventLevel.Verbose, 50, schemaName: "dbo")
                    .CreateLogger();
                logger.Fatal("Method:DisplayAmtUnPaidCount, Page: SumOfHarmPayer - thrown an error - " + ex.Message);
                isError = true;
            }

            if (isError)
                Response.Redirect("~/Issues");
        }

        protected void VwSumHarmDetailsRepeat_OnItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
        {
            var isError = false;
            // Convert.ToString gives an empty string for a null CommandArgument, and this read
            // sits before the try.
            var agentUtin = Convert.ToString(e.CommandArgument);

            try
            {
                // Only a ViewDetails command changes the key SumOfHarmDetails uses for its agent
                // segment; any other command still reaches the redirect below with the previous
                // value in place.
                if (e.CommandName.Equals("ViewDetails"))
                    Session["lblagentUtin"] = agentUtin;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs",
                        LogEventLevel.Verbose, 50, schemaName: "dbo")
                    .CreateLogger();
                logger.Fatal("Method:VwSumHarmDetailsRepeat_OnItemCommand, Page: SumOfHarmPayer - thrown an error - " + ex.Message);
                isError = true;
            }

            if (isError)
                Response.Redirect("~/Issues");


            Response.Redirect("~/HarmSumDetail");
        }
    }
}
