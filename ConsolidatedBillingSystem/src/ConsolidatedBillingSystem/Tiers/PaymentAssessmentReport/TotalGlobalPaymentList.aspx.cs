/*
 * Loads payment records for the signed-in institution from the payment validation API and shows
 * their count, positive total and rows for one tax year. Page_Load builds a two-year dropdown on
 * the first request and calls the year handler directly. The handler stores the year in
 * _selectedYearvalue before UserLevelId reads it. UserLevelId then picks one of two fetch methods
 * by the session's harmonized status. Both methods post to the same endpoint and fill the same
 * labels and repeater. The global one covers every returned row, while the ministry one keeps only
 * rows whose AgencyCode matches the session's ministry code.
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
    public partial class TotalGlobalPaymentList : System.Web.UI.Page
    {
        /// <summary>
        /// Provides the HttpClient for the payment validation API in both fetch methods.
        /// </summary>
        private readonly ServiceHelper _serviceHelper = new ServiceHelper();
        /// <summary>
        /// Holds the tax year for this request; both fetch methods read it into the TaxYear
        /// parameter, so the year handler must set it before either one runs.
        /// </summary>
        private int _selectedYearvalue;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Returning on postback keeps BindTaxYearOnline from appending the same years to the
            // dropdown again.
            if (IsPostBack)
            {
                return;
            }
            // A missing or empty institution code sends the user to the access-denied page before
            // any data is fetched.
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
                // The loop counts i from 1 down to 0, so if the year is 2024 it adds "2023" and
                // then "2024", oldest first.
                for (int i = 1; i >= 0; i--)
                {
                    Ddltaxyear.Items.Add((year - i).ToString());
                }
                // Index 1 is the second item, which is the current year.
                Ddltaxyear.SelectedIndex = 1;
                // No change event fires on a first load, so the handler is called directly with
                // null arguments to load the current year's data.
                Ddltaxyear_OnSelectedIndexChanged(null, null);
            }
            catch (Exception ex)
            {
                // A new Serilog logger is built for each error and writes to the "Logs" table of
                // the database at Constants.Conn.
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50)
                    .CreateLogger();
                log.Fatal("Method: BindTaxYearOnline; Page: TotalPaymentWthOutAsstList thrown an error - " + ex.Message);
                // The redirect to the issues page is made after the catch block, keyed on this
                // flag.
                status = true;
            } if (status) { Response.Redirect("~/Issues"); }
        }
        protected void Ddltaxyear_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // If the selected value is not a number, the method returns early, so no data loads
            // and the labels keep their old text.
            var isYearValue = int.TryParse(Ddltaxyear.SelectedValue, out var selectedYearvalue);
            if (!isYearValue) { return; }
            _selectedYearvalue = selectedYearvalue;
            UserLevelId();
        }
        public string TotalPaymentInCollection()
        {
            var status = false;
            try
            {
                // The request carries the session's StateID as merchant code, the configured app
                // name and the stored tax year as a string.
                var paymentInfo = new PaymentInfoParameters {MerchantCode = Convert.ToString(Session["StateID"]), PlatformCode = Global.Configs.AppName, TaxYear = _selectedYearvalue.ToString() };
                var client = _serviceHelper.InitializeClient(Global.Configs.PaymentValidationApiUrl);
                var assessmentDetailObject = JsonConvert.SerializeObject(paymentInfo);
                // .Result blocks the request thread until the service answers.
                var response = client.PostAsJsonAsync("api/GetTotalPaymentDetailsInCollection", paymentInfo).Result;
                // On a non-success status, the method logs the reason and returns the reason
                // phrase; the labels and repeater are left as they were.
                if (!response.IsSuccessStatusCode)
                {
                    var errorMsg = response.ReasonPhrase;
                    var log = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50)
                        .CreateLogger();
                    log.Fatal("Method: TotalPaymentInCollection| Page:Index | Url: Service response is not successful! Unable to fetch Total Payment From Collection - " + response.ReasonPhrase);
                    return errorMsg;
                }
              var result = response.Content.ReadAsAsync<ResponseMessage<List<Paymentinfo>>>().Result;
                // If the record list is null, this block is skipped and the method returns null
                // without redirecting.
                if (result.RecordResponseObject != null)
                {
                    var assessmentDeatilList = new List<Paymentinfo>();
                    // Only positive amounts are summed, so for amounts 100, -20 and 50 the total
                    // is 150.
                    var sumofPayAmt = result.RecordResponseObject.Where(x => Convert.ToDecimal(x.Amountpaid) > 0).Sum(x => Convert.ToDecimal(x.Amountpaid));
                    // The count includes every row, including zero and negative amounts, so that
                    // same example gives 3.
                    var countofPyAmt = result.RecordResponseObject.Count();
                    var countofMdaNo = countofPyAmt;
                    VwSumHarmonizedRepeater.DataSource = result.RecordResponseObject;
                    VwSumHarmonizedRepeater.DataBind();
                    LblAmtCount.Text = string.Format("{0:n0}", Convert.ToInt32(countofMdaNo));
                    // "N" adds group separators and two decimals, so 1234.5 shows as "1,234.50"
                    // under an en-US culture; a total of zero or less shows "0.00".
                    LblPayAmt.Text = sumofPayAmt  > 0 ? sumofPayAmt .ToString("N") : "0.00";
                    string assessmentDetails = JsonConvert.SerializeObject(assessmentDeatilList); return assessmentDetails;
                }
            }
            catch (Exception ex)
            {
                // Any exception is written to the console and the SQL log, and then the user is
                // sent to the issues page.
                Console.WriteLine(ex);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50)
                    .CreateLogger();
                log.Fatal("Method: TotalPaymentInCollection| Page:Index | Url: Payment Validation Service thrown an error - " + ex.Message);
                status = true;
            }
            if (status)
            {
                this.Response.Redirect("~/Issues");
            } return null;
        }
        /// <summary>
        /// Posts the same request as TotalPaymentInCollection and reads the ministry code from
        /// session, then applies that code to the total, the count and the repeater rows.
        /// </summary>
        public string TotalMdaPaymentInCollection()
        {
            var status = false;
            try
            {
                var mincoder = Convert.ToString(Session["MinistryCode"]);
                var paymentInfo = new PaymentInfoParameters { MerchantCode = Convert.ToString(Session["StateID"]), PlatformCode = Global.Configs.AppName, TaxYear = _selectedYearvalue.ToString() };
                var client = _serviceHelper.InitializeClient(Global.Configs.PaymentValidationApiUrl);
                var assessmentDetailObject = JsonConvert.SerializeObject(paymentInfo);
                var response = client.PostAsJsonAsync("api/GetTotalPaymentDetailsInCollection", paymentInfo).Result;
                if (!response.IsSuccessStatusCode)
                {
                    var errorMsg = response.ReasonPhrase;
                    var log = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50)
                        .CreateLogger();
                    log.Fatal("Method: TotalMdaPaymentInCollection| Page:Index | Url: Service response is not successful! Unable to fetch Total Payment From Collection - " + response.ReasonPhrase);
                    return errorMsg;
                }
                var result = response.Content.ReadAsAsync<ResponseMessage<List<Paymentinfo>>>().Result;
                if (result.RecordResponseObject != null)
                {
                    var assessmentDeatilList = new List<Paymentinfo>();
                    // With rows A:100, B:50 and A:-10, and ministry code A, the total is 100,
                    // because B has the wrong code and -10 is not positive.
                    var sumofPayAmt = result.RecordResponseObject
                        .Where(x => Convert.ToDecimal(x.Amountpaid) > 0 && x.AgencyCode == SessionNullChecker.ObjectToString(mincoder))
                        .Sum(x => Convert.ToDecimal(x.Amountpaid));
                    // The count checks only the agency code, so the same example gives 2,
                    // including the negative row.
                    var countofPyAmt = result.RecordResponseObject
                        .Where(x =>x.AgencyCode == SessionNullChecker.ObjectToString(mincoder))
                        .Count();
                    var countofMdaNo = countofPyAmt;
                    // The repeater is bound to the same filtered rows as the count.
                    VwSumHarmonizedRepeater.DataSource = result.RecordResponseObject.Where(x => x.AgencyCode == SessionNullChecker.ObjectToString(mincoder)).ToList();
                    VwSumHarmonizedRepeater.DataBind();
                    LblAmtCount.Text = string.Format("{0:n0}", Convert.ToInt32(countofMdaNo));
                    LblPayAmt.Text = sumofPayAmt > 0 ? sumofPayAmt.ToString("N") : "0.00";
                    string assessmentDetails = JsonConvert.SerializeObject(assessmentDeatilList); return assessmentDetails;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50)
                    .CreateLogger();
                log.Fatal("Method: TotalMdaPaymentInCollection| Page:Index | Url: Payment Validation Service thrown an error - " + ex.Message);
                status = true;
            }
            if (status)
            {
                this.Response.Redirect("~/Issues");
            } return null;
        }
        /// <summary>
        /// UserLevelId decides between the global and ministry views and discards the string that
        /// either fetch method returns.
        /// </summary>
        private void UserLevelId()
        {
            var status = false;
            try
            {
                var harmonizedStatus = Convert.ToString(Session["HarmonizedStatus"]);
                // The session value and the config value are compared as strings; any mismatch,
                // including a missing session value, leads to the ministry-filtered view.
                if (harmonizedStatus == Convert.ToString(Global.Configs.HarmonizedStatus)) { TotalPaymentInCollection(); } else { TotalMdaPaymentInCollection(); }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // A Hangfire background job e-mails the exception together with the current
                // request URL, and the user is then redirected to the issues page.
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
