/*
 * Shows one ministry's assessment totals for an institution and tax year, taking the institution
 * code, ministry code and tax year from session. Page_Load copies the codes into labels and calls
 * ListAllAssessmentbyMinistry. That method fetches the assessment rows from the remote Zaldetor
 * API, fills the amount and item labels, and then calls DisplayAmtPaidCount and
 * DisplayAmtUnPaidCount for the paid and unpaid counts. CmbsMdaServicePath builds a URL to an Ajax
 * variant of the same endpoint. Each member other than Page_Load logs failures through a Serilog
 * SQL Server sink and sends the user to ~/Issues.
 */
using Zaldetor.DataAccess.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using static Zaldetor.DataAccess.Utils.Constants;

namespace ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport
{
    public partial class AllAssessmentsDetails : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only a first request loads data; any postback falls to the else branch and is
            // redirected to ~/Tiers/Default.aspx.
            if (!IsPostBack && lbl_MerchantCode.Text != null)
            {
                // Convert.ToString turns a missing session value into an empty string, so the
                // labels stay blank instead of throwing.
                lbl_MerchantCode.Text = Convert.ToString(Session["lblmerchantCode"]);
                lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);

                ListAllAssessmentbyMinistry();

            }
            else
            {
                Response.Redirect("~/Tiers/Default.aspx");
            }
        }
       

        /// <summary>
        /// Shows the paid count from the first row of the api/NoAsstHarmSumAmtPaidMinistry result
        /// in LblPayItem; an empty result leaves the label unchanged.
        /// </summary>
        private void DisplayAmtPaidCount()
        {
            bool exceptionOccured = false;
            try
            {

                HttpServiceWrapper httpWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
                // Missing session values become 0 for the two integers and an empty ministry code,
                // so the request path is still built.
                int Institutioncode = Convert.ToInt32(Session["InstitutionCode"]);
                var ministryCode = Convert.ToString(Session["lblministryCode"]);
                var taxYear = Convert.ToInt32(Session["lblDdlTaxYear"]);
                var checkHarm =
                    httpWrapper.GetRemoteService<List<HarmonizedDl>>("api/NoAsstHarmSumAmtPaidMinistry/" + Institutioncode + "/" + taxYear + "/" + ministryCode, null).FirstOrDefault();
                if (checkHarm == null) return;
                var countExist = checkHarm.AmountPaidCount.ToString();
                // The {0:n0} format adds group separators and no decimals, e.g. 1234 shows as
                // 1,234 under an en-US culture.
                LblPayItem.Text = string.Format("{0:n0}", Convert.ToInt32(countExist));

            }
            catch (Exception exec)
            {
                // A new logger is built on each failure and writes a Fatal entry to the dbo.Logs
                // table using Conn.
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo")
                    .CreateLogger();
                var errorMessageObjFol = "Method: DisplayAmtPaidCount; Page: AllAssessmentsDetails thrown an error - " + exec.Message;
                logger.Fatal(errorMessageObjFol);
                exceptionOccured = true;
            }
            // The redirect sits after the catch, so the ThreadAbortException that
            // Response.Redirect raises is not caught by this method's own handler.
            if (exceptionOccured)
            {
                Response.Redirect("~/Issues");
            }
        }



        /// <summary>
        /// Builds the absolute URL of the api/DisplayAllAssessmentDetailsByMinistryAjax endpoint
        /// for the session's institution, tax year and ministry; after a caught error it redirects
        /// to ~/Issues, and otherwise the result starts as an empty string.
        /// </summary>
        protected string CmbsMdaServicePath
        {
            get
            {
                bool exceptionOccured = false;
                string link = "";
                try
                {
                    int Institutioncode = Convert.ToInt32(Session["InstitutionCode"]);
                    var ministryCode = Convert.ToString(Session["lblministryCode"]);
                    var taxYear = Convert.ToInt32(Session["lblDdlTaxYear"]);
                    link = Global.Configs.ZaldetorWebUrl + "api/DisplayAllAssessmentDetailsByMinistryAjax/" + SessionNullChecker.ObjectToString(Institutioncode) + "/" + SessionNullChecker.ObjectToString(taxYear) + "/" + SessionNullChecker.ObjectToString(ministryCode);
                }
                catch (Exception ex)
                {
                    // ex.Output() supplies the detail text, which is logged together with the
                    // requested URL.
                    string result = ex.Output();
                    var logger = new LoggerConfiguration()
                     .WriteTo.MSSqlServer(Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo")
                     .CreateLogger();
                    var errorMessage = String.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url.ToString(), result);
                    logger.Fatal(errorMessage);
                    exceptionOccured = true;
                }
                if (exceptionOccured)
                {
                    Response.Redirect("~/Issues");
                }
                return link;
            }
        }


        /// <summary>
        /// Fetches all assessment rows for the session's institution, tax year and ministry and
        /// fills the summary labels; the ministry name comes from the first row, so an empty list
        /// leaves it null while every sum is 0.
        /// </summary>
        private void ListAllAssessmentbyMinistry()
        {
            bool exceptionOccured = false;
            try
            {
                HttpServiceWrapper httpWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
                int Institutioncode = Convert.ToInt32(Session["InstitutionCode"]);
                var ministryCode = Convert.ToString(Session["lblministryCode"]);
                var taxYear = Convert.ToInt32(Session["lblDdlTaxYear"]);
                var outstanding =
                    httpWrapper.GetRemoteService<List<HarmonizedDl>>("api/DisplayAllAssessmentDetailsByMinistry/" + Institutioncode + "/" + taxYear + "/" + ministryCode, null);

                string ministryName = outstanding.FirstOrDefault()?.MinName;
                string PaymentSelected = Convert.ToString(Session["lblDdlTaxYear"]);

                // Example under en-US: rows with TotalLiabilities 1,000 and 500, AmountPaid 400
                // and 0 and OutStandingLiabilities 600 and 500 show 1,500.00, 400.00 and 1,100.00.
                decimal lb = outstanding.Sum(hc => hc.OutStandingLiabilities);
                decimal AppliedPayment = outstanding.Sum(hc => hc.AmountPaid);
                decimal TotalLiabilities = outstanding.Sum(hc => hc.TotalLiabilities);
                LblAssAmt.Text = TotalLiabilities.ToString("N");
                LblPayAmt.Text = AppliedPayment.ToString("N");
                Lblbalances.Text = lb.ToString("N");


                // The item count is the number of rows returned, not a field read from the rows.
                int Recordcount = outstanding.Count();
                LblAssItem.Text = string.Format("{0:n0}", Convert.ToInt32(Recordcount));
                lblAsstAmtName.Text = ministryName;
                LblshowAsstyear.Text = PaymentSelected;

                // The two count calls run only after the totals are set, and each makes its own
                // request with its own error handling.
                DisplayAmtPaidCount();
                DisplayAmtUnPaidCount();

                LblMsg.Visible = false;

            }
            catch (Exception exec)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo")
                    .CreateLogger();
                var errorMessageObjFol = "Method: ListAllAssessmentbyMinistry; Page: AllAssessmentsDetails thrown an error - " + exec.Message;
                logger.Fatal(errorMessageObjFol);
                exceptionOccured = true;
            }
            if (exceptionOccured)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Follows the pattern of DisplayAmtPaidCount against api/CountAsstHarmSumAmtUnPaid and
        /// writes the first row's AmountPaidCount into Lblbalancount; here the session values are
        /// interpolated as they stand, with no integer conversion.
        /// </summary>
        private void DisplayAmtUnPaidCount()
        {

            bool exceptionOccured = false;
            try
            {

                HttpServiceWrapper httpWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
                int Institutioncode = Convert.ToInt32(Session["InstitutionCode"]);

                var checkHarm =
                    httpWrapper.GetRemoteService<List<HarmonizedDl>>($"api/CountAsstHarmSumAmtUnPaid/{Institutioncode}/{Session["lblDdlTaxYear"]}/{Session["lblministryCode"]}", null).FirstOrDefault();
               
                if (checkHarm == null) return;
                var countExist = checkHarm.AmountPaidCount.ToString();
                Lblbalancount.Text = string.Format("{0:n0}", Convert.ToInt32(countExist));

            }
            catch (Exception exec)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo")
                    .CreateLogger();
                var errorMessageObjFol = "Method: DisplayAmtUnPaidCount; Page: AllAssessmentsDetails thrown an error - " + exec.Message;
                logger.Fatal(errorMessageObjFol);
                exceptionOccured = true;
            }
            if (exceptionOccured)
            {
                Response.Redirect("~/Issues");
            }

        }
              
        }
}
