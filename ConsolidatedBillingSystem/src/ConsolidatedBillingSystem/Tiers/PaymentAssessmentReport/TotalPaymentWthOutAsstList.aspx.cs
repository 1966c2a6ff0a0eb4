/*
 * Shows the count, positive total and rows of payments for one tax year that the payment
 * validation API reports as made without an assessment. The first request builds a dropdown of
 * last year and this year and calls the year handler directly. The handler saves the parsed year
 * in _selectedYearvalue and calls UserLevelId. UserLevelId then compares the session's harmonized
 * status with the configured value. On a match it shows all returned rows; otherwise it shows only
 * rows whose AgencyCode equals the session's ministry code. Both paths fill the same two labels
 * and the repeater.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.Serivces;
using Hangfire;
using Newtonsoft.Json;
using Serilog;
using System.Net.Http;
using Zaldetor.Core.Models;

namespace ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport
{
    public partial class TotalPaymentWthOutAsstList : System.Web.UI.Page
    {
        /// <summary>
        /// Supplies the HttpClient that both fetch methods use to reach the payment validation API.
        /// </summary>
        private readonly ServiceHelper _serviceHelper = new ServiceHelper();
        /// <summary>
        /// The tax year chosen for this request; it must be set by the year handler before a fetch
        /// method builds its TaxYear parameter.
        /// </summary>
        private int _selectedYearvalue;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Skipping postbacks stops the two year items from being added to the dropdown a
            // second time.
            if (IsPostBack)
            {
                return;
            }
            // Without an institution code in session, the page redirects to the access-denied page
            // and loads no data.
            if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
            {
                this.Response.Redirect("~/AccessDenied");
                return;
            }
            lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
            LblMinID.Text = Convert.ToString(Session["MinID"]);
            BindTaxYearOnline();
        }
        private void BindTaxYearOnline()
        {
            var status = false;
            try
            {
                var year = DateTime.Today.Year;
                // With i going from 1 to 0, a current year of 2025 gives the items "2024" and then
                // "2025".
                for (int i = 1; i >= 0; i--)
                {
                    Ddltaxyear.Items.Add((year - i).ToString());
                }
                // Selects the second item, which is the current year.
                Ddltaxyear.SelectedIndex = 1;
                // A first load raises no selection event, so the handler is called directly with
                // null arguments to load the data.
                Ddltaxyear_OnSelectedIndexChanged(null, null);
            }
            catch (Exception ex)
            {
                // Each failure builds its own Serilog logger, which writes to the "Logs" table at
                // Constants.Conn.
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50)
                    .CreateLogger();
                log.Fatal("Method: BindTaxYearOnline; Page: TotalPaymentWthOutAsstList thrown an error - " + ex.Message);
                // The flag defers the redirect to the issues page until after the catch block.
                status = true;
            } if (status) { Response.Redirect("~/Issues"); }
        }
        protected void Ddltaxyear_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // If the value cannot be parsed, the method stops here, no fetch runs and the labels
            // keep their previous text.
            var isYearValue = int.TryParse(Ddltaxyear.SelectedValue, out var selectedYearvalue);
            if (!isYearValue) { return; }
            _selectedYearvalue = selectedYearvalue;
            UserLevelId();
        }
        /// <summary>
        /// Fetches payments made without an assessment for the merchant and year and shows their
        /// count and total. Returns the reason phrase on an HTTP failure, an empty JSON array on
        /// success, and null otherwise.
        /// </summary>
        public string TotalPaymentInCollection()
        {
            // The request uses the session's StateID as merchant code, the configured app name and
            // the stored year.
            var status = false;
            try
            {
                var paymentInfo = new PaymentInfoParameters { MerchantCode = Convert.ToString(Session["StateID"]), PlatformCode = Global.Configs.AppName, TaxYear = _selectedYearvalue.ToString() };
                var client = _serviceHelper.InitializeClient(Global.Configs.PaymentValidationApiUrl);
                var assessmentDetailObject = JsonConvert.SerializeObject(paymentInfo);
                // Blocks on .Result until the API replies to the without-assessment endpoint.
                var response = client.PostAsJsonAsync("api/GetTotalPaymentWithoutAssBasedDetails", paymentInfo).Result;
                // On a non-success status, the method logs the failure and returns the reason
                // phrase; no labels or repeater rows are changed.
                if (!response.IsSuccessStatusCode)
                {
                    var errorMsg = response.ReasonPhrase;
                    var log = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50)
                        .CreateLogger();
                    log.Fatal("Method: ShowHarmPaymentDetails| Page:Index | Url: Service response is not successful! Unable to fetch Total Payment On Assessment From Collection - " + response.ReasonPhrase);
                    return errorMsg;
                }
              
                var result = response.Content.ReadAsAsync<ResponseMessage<List<Paymentinfo>>>().Result;
                // If the record list is null, the method skips binding and returns null, with no
                // redirect.
                if (result.RecordResponseObject != null)
                {
                    var assessmentDeatilList = new List<Paymentinfo>();
                    // Only positive amounts are summed, so amounts 200, 0 and 75 give a total of
                    // 275.
                    var sumofPayAmt = result.RecordResponseObject.Where(x => Convert.ToDecimal(x.Amountpaid) > 0).Sum(x => Convert.ToDecimal(x.Amountpaid));
                    // Every row is counted regardless of amount, so the same three rows give a
                    // count of 3.
                    var countofPyAmt = result.RecordResponseObject.Count();
                    var countofMdaNo = countofPyAmt;
                    // All rows are bound to the repeater, including rows whose amount is zero or
                    // negative.
                    VwSumHarmonizedRepeater.DataSource = result.RecordResponseObject;
                    VwSumHarmonizedRepeater.DataBind();
                    LblAmtCount.Text = string.Format("{0:n0}", Convert.ToInt32(countofMdaNo));
                    // A positive total is shown with group separators and two decimals, for
                    // example "1,500.00" under an en-US culture; otherwise the label reads "0.00".
                    LblPayAmt.Text = sumofPayAmt > 0 ? sumofPayAmt.ToString("N") : "0.00";
                    string assessmentDetails = JsonConvert.SerializeObject(assessmentDeatilList); return assessmentDetails;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are written to the console and the SQL log, and the flag then leads
                // to a redirect to the issues page.
                Console.WriteLine(ex);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50)
                    .CreateLogger();
                log.Fatal("Method: ShowHarmPaymentDetails| Page:Index | Url: Payment Validation Service thrown an error - " + ex.Message);
                status = true;
            }
            if (status)
            {
                this.Response.Redirect("~/Issues");
            } return null;
        }

        /// <summary>
        /// The ministry-only variant: it counts only rows whose AgencyCode equals the session
        /// ministry code, and the repeater shows only those rows.
        /// </summary>
        public string TotalMdaPaymentInCollection()
        {
            var status = false;
            try
            {
                // The ministry code is read once and compared with each row's AgencyCode in all
                // three filters below.
                var mincoder = Convert.ToString(Session["MinistryCode"]);
                var paymentInfo = new PaymentInfoParameters { MerchantCode = Convert.ToString(Session["StateID"]), PlatformCode = Global.Configs.AppName, TaxYear = _selectedYearvalue.ToString() };
                var client = _serviceHelper.InitializeClient(Global.Configs.PaymentValidationApiUrl);
                var assessmentDetailObject = JsonConvert.SerializeObject(paymentInfo);
                // Calls the same endpoint as TotalPaymentInCollection; only the local filtering
                // differs.
                var response = client.PostAsJsonAsync("api/GetTotalPaymentWithoutAssBasedDetails", paymentInfo).Result;
                if (!response.IsSuccessStatusCode)
                {
                    var errorMsg = response.ReasonPhrase;
                    var log = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50)
                        .CreateLogger();
                    log.Fatal("Method: ShowPaymentDetails| Page:Index | Url: Service response is not successful! Unable to fetch Total Payment On Assessment From Collection - " + response.ReasonPhrase);
                    return errorMsg;
                }
                
                var result = response.Content.ReadAsAsync<ResponseMessage<List<Paymentinfo>>>().Result;
                if (result.RecordResponseObject != null)
                {
                    var assessmentDeatilList = new List<Paymentinfo>();
                    // A row must match the ministry code and have a positive amount to be summed;
                    // with rows X:80, Y:40 and X:-5 and ministry code X, the total is 80.
                    var sumofPayAmt = result.RecordResponseObject
                        .Where(x => Convert.ToDecimal(x.Amountpaid) > 0 && x.AgencyCode == SessionNullChecker.ObjectToString(mincoder))
                        .Sum(x => Convert.ToDecimal(x.Amountpaid));
                    // The count applies only the ministry filter, so the same example gives 2,
                    // including the negative X row.
                    var countofPyAmt = result.RecordResponseObject
                        .Where(x => x.AgencyCode == SessionNullChecker.ObjectToString(mincoder))
                        .Count();
                    var countofMdaNo = countofPyAmt;
                    // The repeater shows the same ministry rows that were counted, materialised
                    // with ToList before binding.
                    VwSumHarmonizedRepeater.DataSource = result.RecordResponseObject
                        .Where(x => x.AgencyCode == SessionNullChecker.ObjectToString(mincoder))
                        .ToList();
                    VwSumHarmonizedRepeater.DataBind();
                    LblAmtCount.Text = string.Format("{0:n0}", Convert.ToInt32(countofMdaNo));
                    LblPayAmt.Text = sumofPayAmt > 0 ? sumofPayAmt.ToString("N") : "0.00";
                    string assessmentDetails = JsonConvert.SerializeObject(assessmentDeatilList); return assessmentDetails;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged to the console and to SQL, then redirects to the issues
                // page after the catch block.
                Console.WriteLine(ex);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50)
                    .CreateLogger();
                log.Fatal("Method: ShowPaymentDetails| Page:Index | Url: Payment Validation Service thrown an error - " + ex.Message);
                status = true;
            }
            if (status)
            {
                this.Response.Redirect("~/Issues");
            } return null;
        }
        /// <summary>
        /// UserLevelId routes to the global or the ministry view and ignores the string that either
        /// fetch method returns.
        /// </summary>
        private void UserLevelId()
        {
            var status = false;
            try
            {
                var harmonizedStatus = Convert.ToString(Session["HarmonizedStatus"]);
                // The comparison is done on strings, so a null session value becomes empty and,
                // unless the configured value is also empty, leads to the ministry-filtered
                // branch.
                if (harmonizedStatus == Convert.ToString(Global.Configs.HarmonizedStatus)) { TotalPaymentInCollection(); } else { TotalMdaPaymentInCollection(); }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // A Hangfire job is queued to e-mail the exception with the current request URL
                // before the user is redirected to the issues page.
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                status = true;
            }
            if (status)
            {
                this.Response.Redirect("~/Issues");
            }
        }
    }

}
