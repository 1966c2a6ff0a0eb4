/*
 * Shows unpaid assessments for the session's institution by tax year, using the remote service at
 * ZaldetorWebUrl. First load checks the institution code, fills the year list from the years the
 * service reports, and calls the year handler directly. That handler binds the per-agency rows and
 * their totals, then the payer count, then shows the summary panel. A row's ViewDetails command
 * puts its agency code and the selected year in session for the detail page. Caught failures are
 * logged to the Logs table and redirect to the Issues page.
 */
using Zaldetor.Core.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.UI.WebControls;
using Zaldetor.DataAccess.Utils;

namespace ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport
{
    public partial class UnpaidAssessments : System.Web.UI.Page
    {
        /// <summary>
        /// Created from the conStr connection string whenever a page instance is built. If that
        /// entry is missing, the lookup yields null and construction fails.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack) return;

            // Without an institution code in session the page is refused before any service call.
            if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }

            lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
            BindTaxYearOnline();


        }

        /// <summary>
        /// This method binds the Tax Year
        /// </summary>
        private void BindTaxYearOnline()
        {
            bool NotSeriousError = false;
            try
            {
                var serv = new MDAServicePusher.HttpServiceWrapper(Global.Configs.ZaldetorWebUrl,null,null );
                // A non-numeric institution code makes Convert.ToInt64 throw. The catch logs it
                // and the request ends on the Issues page.
                var injCode = Convert.ToInt64(Session["InstitutionCode"]);
                var taxyears = serv.GetRemoteService<List<HarmonizedDl>>($"api/SelectHarmGeneratedYear/{injCode}");
                var emptyHarmData = new List<HarmonizedDl>();
                // TaxYear is both the display text and the value, so the value later parsed and
                // placed in URLs is the year text exactly as the service returned it.
                DdlTaxYear.DataSource = taxyears;
                DdlTaxYear.DataTextField = "TaxYear";
                DdlTaxYear.DataValueField = "TaxYear";
                DdlTaxYear.DataBind();
                // Selects the first year the service returned. The handler is then called
                // directly, because setting SelectedIndex in code raises no change event.
                DdlTaxYear.SelectedIndex = 0;
                DdlTaxYear_OnSelectedIndexChanged(null, null);

              
            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", autoCreateSqlTable: true, batchPostingLimit: 50)
                    .CreateLogger();
                log.Fatal("Method:BindTaxYearOnline, Page: UnpaidAssessments - thrown an error - " + ex.Message);
                NotSeriousError = true;
            }

            if (NotSeriousError)
            {
                Response.Redirect("~/Issues");
            }
        }

        protected void DdlTaxYear_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // If the year does not parse, both calls show LblMsg and return early, yet the summary
            // panel below is still made visible.
            BindAllHarmAssGridViewOnline();

            GetPartiallyPaidpayercounts();
            PlaceHodaHarmsum.Visible = true;



        }

        /// <summary>
        /// This method populates the repeater for assessments by MDAs
        /// </summary>
        private void BindAllHarmAssGridViewOnline()
        {
            bool NotSeriousError = false;
            string minCode = string.Empty;
            try
            {
                var serv = new MDAServicePusher.HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
                var injCode = Convert.ToInt64(Session["InstitutionCode"]);
                // minCode stays empty when the session has no ministry code, which leaves the last
                // URL segment empty. The direct string cast throws if the session holds a value
                // that is not a string.
                if (!string.IsNullOrEmpty((string)Session["MinistryCode"]))
                {

                    minCode = Convert.ToString(Session["MinistryCode"]);
                }
                var isParsed = int.TryParse(DdlTaxYear.SelectedValue, out int selectYear);
                if (isParsed == false)
                {
                    LblMsg.Visible = true;
                    return;
                }

                    // The selected text goes into the URL as it is; the parsed year only decides
                    // whether the call is made.
                    var getRecord = serv.GetRemoteService<List<HarmonizedDl>>($"api/DisplayUnPaidAssessment/{injCode}/{DdlTaxYear.SelectedValue}/{minCode}");

                    var emptyHarmData = new List<HarmonizedDl>();

                    VwSumHarmonizedRepeater.DataSource = getRecord;
                    VwSumHarmonizedRepeater.DataBind();
                  
          
                    // If the service returns a null list, these sums throw and the catch
                    // redirects. payerCount is the number of rows, while recordCount adds each
                    // row's RecordCount. For example, rows with counts 3 and 5 give 2 payers and 8
                    // items.
                    decimal outStandLiability = getRecord.Sum(x => x.OutStandingLiabilities);
                    decimal amountPaid = getRecord.Sum(x => x.AmountPaid);
                    decimal totalLiability = getRecord.Sum(x => x.TotalLiabilities);
                    var recordCount = getRecord.Sum(x => x.RecordCount);
                    var payerCount = getRecord.Count;
                    LblAssAmt.Text = totalLiability.ToString("N");
                    LblAgencycount.Text = string.Format("{0:n0}", Convert.ToInt64(payerCount));
                    LblPayAmt.Text = amountPaid.ToString("N");
                    Lblbalances.Text = outStandLiability.ToString("N");

                    // Runs after DataBind, so the repeater items exist. Each row's share of the
                    // grand total is written into its percent label.
                    foreach (RepeaterItem item in VwSumHarmonizedRepeater.Items)
                    {
                        var totalass = item.FindControl("lbltotalAssAmt") as System.Web.UI.WebControls.Label;
                        var percentage = item.FindControl("LblTAssPercent") as System.Web.UI.WebControls.Label;

                        // LblAssAmt.Text is never null after assignment, so totalass and a non-zero
                        // grand total guard this. A grand total of zero leaves the share unset.
                        if (totalass != null && LblAssAmt.Text != null && Convert.ToDecimal(LblAssAmt.Text) != 0)
                        {
                            // The grand total is parsed back from its N-formatted label, so it is
                            // already rounded to two decimals. For example, a row of 2,500.00
                            // against a total of 10,000.00 gives 25.00.
                            var calc = ((Convert.ToDecimal(totalass.Text) / Convert.ToDecimal(LblAssAmt.Text)) * 100);

                            if (percentage != null)
                            {
                                 
                                percentage.Text = calc.ToString("N2");
                            }
                           
                        }

                    }
                    // Both item labels show the same summed RecordCount.
                    LblAssItem.Text = string.Format("{0:n0}", Convert.ToInt64(recordCount.ToString()));
                    Lblbalancount.Text = string.Format("{0:n0}", Convert.ToInt64(recordCount.ToString()));


                // Reached only on success, and hides any message left by an earlier unparsable
                // year.
                LblMsg.Visible = false;
            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", autoCreateSqlTable: true, batchPostingLimit: 50)
                    .CreateLogger();
                log.Fatal("Method:BindAllHarmAssGridViewOnline, Page: UnpaidAssessments - thrown an error - " + ex.Message);
                NotSeriousError = true;
            }

            if (NotSeriousError)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// This method retrieves payerCount with balances
        /// </summary>
        private void GetPartiallyPaidpayercounts()
        {
            bool NotSeriousError = false;
            try
            {
                var serv = new MDAServicePusher.HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
                var injCode = Convert.ToInt64(Session["InstitutionCode"]);
                var isParsed = int.TryParse(DdlTaxYear.SelectedValue, out int selectYear);
                if (isParsed == false)
                {

                    LblMsg.Visible = true;
                    return;

                }

                // No ministry code segment is sent here, unlike the repeater query above.
                var getRecord = serv.GetRemoteService<List<HarmonizedDl>>($"api/GetUnPaidPayercounts/{injCode}/{DdlTaxYear.SelectedValue}");
                var emptyHarmData = new List<HarmonizedDl>();


                decimal outStandLiability = getRecord.Sum(x => x.OutStandingLiabilities);
                var payerCount = getRecord.Count;
                // Shows the number of rows returned, not a sum of any field.
                Lblpayercount.Text = string.Format("{0:n0}", Convert.ToInt64(payerCount));

            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", autoCreateSqlTable: true, batchPostingLimit: 50)
                    .CreateLogger();
                log.Fatal("Method:GetPartiallyPaidpayercounts, Page: UnpaidAssessments - thrown an error - " + ex.Message);
                NotSeriousError = true;
            }

            if (NotSeriousError)
            {
                Response.Redirect("~/Issues");
            }
        }


        /// <summary>
        /// Every command ends on the UnpaidAssessmentsDetail page. Only ViewDetails first stores
        /// the row's agency code and the selected year in session.
        /// </summary>
        protected void VwSumHarmonizedRepeater_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            bool notSerious = false;
            var taxagency = Convert.ToInt64(e.CommandArgument);

            try
            {
                if (e.CommandName.Equals("ViewDetails"))
                {
                    Session["lblministryCode"] = taxagency;
                    Session["lblDdlTaxYear"] = DdlTaxYear.SelectedValue;
                }
            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", autoCreateSqlTable: true, batchPostingLimit: 50)
                    .CreateLogger();
                log.Fatal("Method:VwSumHarmonizedRepeater_OnItemCommand, Page: UnpaidAssessments - thrown an error - " + ex.Message);
                notSerious = true;
            }

            // Redirecting to Issues ends the response, so after an error the detail redirect below
            // is not reached.
            if (notSerious)
            {
                Response.Redirect("~/Issues");
            }
            Response.Redirect("~/UnpaidAssessmentsDetail");
        }
    }
}
