/*
 * Shows one ministry's unpaid assessments for a tax year, using institution, ministry and year
 * values that an earlier page stored in session. On first load it fetches the rows from a remote
 * web API and binds them to a repeater. It then fills the summary labels and footer totals from
 * sums over the same list. Any postback is redirected to the default page.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Linq;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.Serivces;
using Serilog;
using Zaldetor.DataAccess.Utils;

namespace ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport
{
    public partial class UnpaidAssessmentsDetails : System.Web.UI.Page
    {
        #region Page Load
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request builds the page; every postback leaves through the redirect
            // below.
            if (!IsPostBack && lbl_MerchantCode.Text != null)
            {
                lbl_MerchantCode.Text = Convert.ToString(Session["lblmerchantCode"]);
                lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);                    
                ListAllUnPaidAssessmentbyMinistry();
                return;
            }

            Response.Redirect("~/Tiers/Default.aspx");
        }
        /// <summary>
        /// Fills the repeater and total labels from session values set by the calling page; an
        /// empty result leaves the ministry name blank.
        /// </summary>
        private void ListAllUnPaidAssessmentbyMinistry()
        {
            bool gotoErrorPage = false;
            try
            {

                // Missing session values become 0 for the numeric codes and an empty string for
                // the ministry code, and are still placed in the request path.
                var httpServiceWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
                var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                var ministryCode = Convert.ToString(Session["lblministryCode"]);
                // With institution 12, tax-year value 5 and ministry code M01, the request path
                // becomes api/DisplayAllUnPaidAssessmentDetailsByMinistry/12/5/M01.
                var taxYear = Convert.ToInt32(Session["lblDdlTaxYear"]);

                // Getting List of Outstanding Summmary Ministry without Filter
                var getAllUnPaidAssessment = httpServiceWrapper.GetRemoteService<List<HarmonizedDl>>($"api/DisplayAllUnPaidAssessmentDetailsByMinistry/{institutionCode}/{taxYear}/{ministryCode}", null);
                // If the service returns null, the FirstOrDefault call below throws and the catch
                // redirects to Issues.
                var getOnlyRelevantUnPaidAssessment = new List<HarmonizedDl>();

                // Getting the Tax Applications Names
                var getTaxApplicationsName = getAllUnPaidAssessment.FirstOrDefault()?.MinName;
                string assessmentYear = Convert.ToString(Session["lblDdlTaxYear"]);

                // Binding the list of OutStanding Ministry without Filter to a Repeater.
                VwSumHarmDetailsRepeat.DataSource = getAllUnPaidAssessment;
                VwSumHarmDetailsRepeat.DataBind();

                // All three totals come from the unfiltered list. "N" uses the culture's default
                // decimal digits, so 1234.5 shows as "1,234.50" under en-US.
                var totalAmtOutstand = getAllUnPaidAssessment.Sum(x => x.OutStandingLiabilities);
                var totalAmtPaid = getAllUnPaidAssessment.Sum(x => x.AmountPaid);
                var totalAmtAssessed = getAllUnPaidAssessment.Sum(x => x.TotalLiabilities);
                LblAssAmt.Text = totalAmtAssessed.ToString("N");
                LblPayAmt.Text = totalAmtPaid.ToString("N");
                Lblbalances.Text = totalAmtOutstand.ToString("N");

                // Both count labels get the same item count, formatted with group separators and
                // no decimals; for example, 1200 shows as "1,200".
                var ttlCount = getAllUnPaidAssessment.Count();
                LblAssItem.Text = $"{Convert.ToInt32(ttlCount):n0}";
                Lblbalancount.Text = $"{Convert.ToInt32((ttlCount.ToString())):n0}";
                lblAsstAmtName.Text = getTaxApplicationsName;
                LblshowAsstyear.Text = assessmentYear;
                // Hides any earlier message before the footer totals are written into the
                // repeater's last control, its footer item, with two decimals.
                LblMsg.Visible = false;

                //  Setting the Footer for Total Summation of Amount in the Repeater.

                ((Label)VwSumHarmDetailsRepeat.Controls[VwSumHarmDetailsRepeat.Controls.Count - 1].Controls[0].FindControl("LblAmtPaid")).Text = totalAmtPaid.ToString("N2");
                ((Label)VwSumHarmDetailsRepeat.Controls[VwSumHarmDetailsRepeat.Controls.Count - 1].Controls[0].FindControl("LblTotalAss")).Text = totalAmtAssessed.ToString("N2");
                ((Label)VwSumHarmDetailsRepeat.Controls[VwSumHarmDetailsRepeat.Controls.Count - 1].Controls[0].FindControl("LblTotalUnpaidAmt")).Text = totalAmtOutstand.ToString("N2");
            }
            catch (Exception ex)
            {
                // Call and display a call out error message to be sent to user

                var loggerConfigurtaion = new LoggerConfiguration();
                // Only the exception message is logged, at Fatal, through a new logger that writes
                // to the "Logs" table.
                ILogger logger = loggerConfigurtaion.WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                logger.Fatal($"Method:ListAllUnPaidAssessmentbyMinistry, Page: FullyPaidAssessments - thrown an error - {ex.Message}");
                gotoErrorPage = true;
            }

            // The redirect is kept outside the try block so its request-ending exception is not
            // caught by the catch above.
            if (gotoErrorPage)
            {
                Response.Redirect("~/Issues");
            }
        }
        #endregion


    }
}
