/*
 * Shows, for the session's institution, the payers whose assessments are still pending for a
 * chosen tax year, with totals of demand, payment and outstanding balance. On the first request
 * the page copies codes from session into labels, fills the year list from a remote service and
 * loads the list for the first year. Later year changes reload the list through the same handler.
 * When the session's ministry name differs from the configured harmonized name, only rows matching
 * the page's ministry code are shown. A failure is logged to the SQL Server Logs table and the
 * user is redirected to the issues page.
 */
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.MDAServicePusher;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;

namespace ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport
{
    public partial class PayerPendingAsstStatusList : Page
    {
        /// <summary>
        /// Setup runs only on the first request; postbacks rely on view state and on the year
        /// list's change handler.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Either an institution code or a ministry code in session is enough to proceed;
                // with neither, the user is sent back to choose one.
                if (!string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])) ||
                    !string.IsNullOrEmpty(Convert.ToString(Session["MinistryCode"])))
                {
                    lbl_MerchantCode.Text = Convert.ToString(Session["lblmerchantCode"]);
                    lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                    // lblMincode holds the ministry code that the list methods later filter rows
                    // by, so it must be set before BindTaxYearOnline runs.
                    lblMincode.Text = Convert.ToString(Session["MinistryCode"]);
                    BindTaxYearOnline();
                }
                else
                {
                    //Send to select Ministry and MDAs from different controller
                    Response.Redirect("~/Tiers/Default.aspx");
                }
            }
        }

        private void BindTaxYearOnline()
        {
            var hasError = false;
            try
            {
                // First API Call
                var servicesDlClient = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                // Convert.ToInt32 gives 0 for a missing session value, so a ministry-only session
                // requests years for institution 0.
                var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                var institutions =
                    servicesDlClient.GetRemoteService<List<HarmonizedDl>>(
                        "api/SelectHarmGeneratedYear/" + institutionCode);
                DdlTaxYear.DataSource = institutions;
                // The year is both the shown text and the value; AllPayerAssesedPendingStatusList
                // parses that value as an integer.
                DdlTaxYear.DataTextField = "TaxYear";
                DdlTaxYear.DataValueField = "TaxYear";
                DdlTaxYear.DataBind();
                DdlTaxYear.SelectedIndex = 0;
                // Setting SelectedIndex in code raises no change event, so the handler is called
                // directly with null arguments, which it does not read.
                DdlTaxYear_OnSelectedIndexChanged(null, null);
            }
            catch (Exception ex)
            {
                // A logger is built for each failure and writes to the Logs table through
                // Constants.Conn.
                var logger = new LoggerConfiguration()
                            .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                            .CreateLogger();
                logger.Fatal($"Method:BindTaxYearOnline, Page: PayerPendingAsstStatusList - thrown an error - {ex.Message}");
                hasError = true;
            }

            //it is not in the catch because the code up there swallows the Redirect exception
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }


        /// <summary>
        /// Reloads the pending list when the selected year changes; BindTaxYearOnline also calls it
        /// after filling the list.
        /// </summary>
        protected void DdlTaxYear_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            AllPayerAssesedPendingStatusList();
        }

        /// <summary>
        /// Loads the pending list for the current calendar year from DateTime.Today.Year rather
        /// than the drop-down value; the grid and totals use every returned row.
        /// </summary>
        private void AllPayerAssesedPendingStatusListPageLoad()
        {
            var hasError = false;
            try
            {
                var servicesDlClient1 = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutionDlCode1 = Convert.ToInt32(Session["InstitutionCode"]);
                var harmEntry = servicesDlClient1.GetRemoteService<List<HarmonizedDl>>("api/DisplayAllPayerPendingStatusList/" + institutionDlCode1 + "/" + DateTime.Today.Year);

                var herStr = "";
                var harName = Global.Configs.HarmonizedName;
                var minMdaName = Convert.ToString(Session["MinName"]);
                if (minMdaName != harName)
                {
                    // First() throws if no row has the page's ministry code; the exception is
                    // logged and the user redirected.
                    herStr = harmEntry.Where(x => x.MinCode == lblMincode.Text).ToList().First().MinName.ToUpper();
                    lblAsstAmtName.Text = herStr;
                }

                // This assignment runs after the branch above, so this text is what the heading
                // shows.
                herStr = @"HARMONIZED DEPARTMENT";
                lblAsstAmtName.Text = herStr;


                var taxYear = Convert.ToString(DdlTaxYear.SelectedValue);
                VwSumHarmDetailsRepeat.DataSource = harmEntry;
                VwSumHarmDetailsRepeat.DataBind();

                var totalBalance = harmEntry.Sum(x => x.OutStandingLiabilities);
                var totalPayment = harmEntry.Sum(x => x.AmountPaid);
                var totalDemand = harmEntry.Sum(x => x.TotalLiabilities);

                LblAssAmt.Text = totalDemand.ToString("N");
                LblPayAmt.Text = totalPayment.ToString("N");
                Lblbalances.Text = totalBalance.ToString("N");

                var resultCont = harmEntry.Count;
                LblAssItem.Text = $@"{Convert.ToInt32(resultCont):n0}";
                LblshowAsstyear.Text = taxYear;
                LblMsg.Visible = false;
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                            .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                            .CreateLogger();
                logger.Fatal($"Method:AllPayerAssesedPendingStatusList, Page: PayerPendingAsstStatusList - thrown an error - {ex.Message}");
                hasError = true;
            }

            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }


        private void AllPayerAssesedPendingStatusList()
        {
            var hasError = false;
            try
            {
                var servicesDlClient1 = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutionDlCode1 = Convert.ToInt32(Session["InstitutionCode"]);
                // A non-numeric or empty selection shows LblMsg and leaves the grid unchanged;
                // returning inside the try skips the redirect.
                var isSuccess = int.TryParse(DdlTaxYear.SelectedValue, out var taxYear1);
                if (!isSuccess)
                {
                    LblMsg.Visible = true;

                    return;
                }
                var taxYears = Convert.ToInt32(DdlTaxYear.SelectedValue);
                // For example, institution 12 and year 2023 request
                // api/DisplayAllPayerPendingStatusList/12/2023.
                var institutions1 = servicesDlClient1.GetRemoteService<List<HarmonizedDl>>("api/DisplayAllPayerPendingStatusList/" + institutionDlCode1 + "/" + taxYears);

                var showHarmonized = new List<HarmonizedDl>();
                var herStr = "";
                var harName = Global.Configs.HarmonizedName;
                var minMdaName = Convert.ToString(Session["MinName"]);
                // A missing session name becomes an empty string before it is compared with the
                // configured harmonized name.
                if (minMdaName != harName)
                {
                    // The filtered list supplies the heading name, the grid and the totals below.
                    showHarmonized = institutions1.Where(x => x.MinCode == lblMincode.Text).ToList();
                    // If no row matches the ministry code, First() throws and the catch below logs
                    // and redirects.
                    herStr = showHarmonized.First().MinName;
                    lblAsstAmtName.Text = herStr.ToUpper();
                    institutions1 = showHarmonized;
                }
                else
                {
                    herStr = @"HARMONIZED DEPARTMENT";
                    lblAsstAmtName.Text = herStr;
                }


                var taxYear = Convert.ToString(DdlTaxYear.SelectedValue);

                VwSumHarmDetailsRepeat.DataSource = institutions1;
                VwSumHarmDetailsRepeat.DataBind();

                // The totals cover every row listed. For example, demands of 500 and 300 with 200
                // paid give a demand of 800 and a payment of 200.
                var totalBalance = institutions1.Sum(x => x.OutStandingLiabilities);
                var totalPayment = institutions1.Sum(x => x.AmountPaid);
                var totalDemand = institutions1.Sum(x => x.TotalLiabilities);

                // The "N" format follows the current culture; 1234.5 shows as 1,234.50 under an
                // English culture.
                LblAssAmt.Text = totalDemand.ToString("N");
                LblPayAmt.Text = totalPayment.ToString("N");
                Lblbalances.Text = totalBalance.ToString("N");

              var resultCont = institutions1.Count;
                // The count is shown with group separators and no decimals, so 1500 rows show as
                // 1,500.
                LblAssItem.Text = $@"{Convert.ToInt32(resultCont):n0}";
                LblshowAsstyear.Text = taxYear;
                LblMsg.Visible = false;
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                            .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                            .CreateLogger();
                logger.Fatal($"Method:AllPayerAssesedPendingStatusList, Page: PayerPendingAsstStatusList - thrown an error - {ex.Message}");
                hasError = true;
            }

            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }
    }
}
