/*
 * Shows today's payments for a tax year. On first load it checks the session's institution code,
 * fills the year list with the previous and current year, and calls the year-change handler
 * itself. That handler stores the parsed year in _selectedYearvalue, which UserLevelId and both
 * fetch methods read during the same request. UserLevelId compares the session's harmonized status
 * with the configured one and calls either the merchant-wide fetch or the agency-filtered one.
 * Both fetches post the same request to the payment validation service, keep only records dated
 * today, bind them to the repeater and fill the count and amount labels. Any caught failure is
 * logged to the Logs table and sends the user to the Issues page.
 */
using Zaldetor.Core.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using System.Net.Http;
using Newtonsoft.Json;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.Serivces;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using static Zaldetor.DataAccess.Entity.SessionNullChecker;
using Zaldetor.Core.Models;

namespace ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport
{
    public partial class TotalTodayPaymentList : System.Web.UI.Page
    {
        /// <summary>
        /// Tax year for the current request, sent as TaxYear. Each request gets a new page instance
        /// where this starts at 0, so the year handler must set it before UserLevelId runs.
        /// </summary>
        int _selectedYearvalue;
        private readonly ServiceHelper _serviceHelper = new ServiceHelper();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip this setup, so the year list is not filled again and the user's
            // selected year is kept.
            if (IsPostBack) return;

            // An empty institution code in session blocks the page. Otherwise the same value
            // labels the page.
            if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }

            lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
            LblMinID.Text = Convert.ToString(Session["MinID"]);
           
            BindTaxYearOnline();
        }

        private void BindTaxYearOnline()
        {
            bool NotSeriousError = false;
            try
            {
                int selectYear = DateTime.Today.Year;

                // Adds the previous year and then the current one. If the current year is N, the
                // items are N-1 and N, so index 1 below selects N.
                for (int i = 1; i >= 0; i--)
                {
                    Ddltaxyear.Items.Add((selectYear - i).ToString());
                }
                Ddltaxyear.SelectedIndex = 1;
                // Setting SelectedIndex in code raises no SelectedIndexChanged event, so the
                // handler is called directly to load the first view. Its sender and arguments are
                // not used.
                Ddltaxyear_OnSelectedIndexChanged(null, null);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Each failure builds a new Serilog logger that writes to the SQL Server Logs
                // table. The table is created if absent, and events are posted in batches of up to
                // 50.
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn,
                        tableName: "Logs", autoCreateSqlTable: true, batchPostingLimit: 50)
                    .CreateLogger();
                log.Fatal(
                    "Method: BindTaxYearOnline| Page:TotalTodaysPaymentList | Url: Payment Validation Service thrown an error - " +
                    ex.Message);
                NotSeriousError = true;
            }

            // The redirect sits after the catch, so the abort that Response.Redirect raises to end
            // the response is not caught and logged here.
            if (NotSeriousError)
            {
                Response.Redirect("~/Issues");
            }
        }
        protected void Ddltaxyear_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // A selection that is not a number returns without loading any data.
            var isTaxConverted = int.TryParse(Ddltaxyear.SelectedValue, out var selectYear);
            if (!isTaxConverted) return;
            _selectedYearvalue = selectYear;
            UserLevelId();
        }

        public string TotalPaymentInCollection()
        {
            bool NotSeriousError = false;
            try
            {
                // MerchantCode comes from the session's StateID, not from the institution code
                // shown on the page.
                var requestInfo = new PaymentInfoParameters()
                {
                    MerchantCode = Convert.ToString(Session["StateID"]),
                    PlatformCode = Global.Configs.AppName,
                    TaxYear = _selectedYearvalue.ToString()

                };
                var client = _serviceHelper.InitializeClient(Global.Configs.PaymentValidationApiUrl);
                string text = JsonConvert.SerializeObject(requestInfo);

                // .Result blocks the request thread until the service answers. Transport errors
                // come out as an AggregateException and reach the catch below.
                var input = client.PostAsJsonAsync("api/GetTotalPaymentDetailsInCollection", requestInfo).Result;
                // On an error status the reason phrase is returned, and the repeater and labels
                // keep whatever they showed before.
                if (!input.IsSuccessStatusCode)
                {
                    var resp = input.ReasonPhrase;
                    var log = new LoggerConfiguration().WriteTo
                        .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", autoCreateSqlTable: true,
                            batchPostingLimit: 50).CreateLogger();
                    log.Fatal(
                        "Method: TotalPaymentInCollection| Page:TotalTodaysPaymentList | Url: Service response is not successful! Unable to fetch Total Payment From Collection - " +
                        input.ReasonPhrase);
                    return resp;
                }
                
                var response = input.Content.ReadAsAsync<ResponseMessage<List<Paymentinfo>>>().Result;
                // A null record list skips binding and falls through to return null without a
                // redirect.
                if (response.RecordResponseObject != null)
                {
                    var getList = new List<Paymentinfo>();
                    var getRecord = response.RecordResponseObject;
                    // A record counts as today when the yyyy-MM-dd string of its payment date
                    // matches the server's local date. Only positive amounts are summed, while the
                    // count and the repeater take every record of today. For example, amounts 500,
                    // 0 and 250 give a count of 3 and a sum of 750.
                    var amountPaid = getRecord.Where(x => Convert.ToDecimal(x.Amountpaid) > 0 && x.PaymentDate.Date.ToString("yyyy-MM-dd") == DateTime.Now.ToString("yyyy-MM-dd").ToString()).Sum(x => Convert.ToDecimal(x.Amountpaid));

                    var getrecordCount = getRecord.Where(x => x.PaymentDate.Date.ToString("yyyy-MM-dd") == DateTime.Now.ToString("yyyy-MM-dd").ToString()).Count();
                    var recordCount = getrecordCount;
                    VwSumHarmonizedRepeater.DataSource = getRecord.Where(x => x.PaymentDate.Date.ToString("yyyy-MM-dd") == DateTime.Now.ToString("yyyy-MM-dd").ToString()).ToList();
                    VwSumHarmonizedRepeater.DataBind();

                  
                    // n0 adds group separators and no decimals. For example, 1234 shows as 1,234
                    // under an en-US culture.
                    LblAmtCount.Text = string.Format("{0:n0}", Convert.ToInt32(recordCount));
                    // A sum of zero shows the fixed text 0.00 instead of the culture's N format.
                    LblPayAmt.Text = amountPaid > 0 ? amountPaid.ToString("N") : "0.00";

                    // getList stays empty, so the success result is an empty JSON array.
                    // UserLevelId does not use the return value.
                    string jSONString = JsonConvert.SerializeObject(getList);
                    return jSONString;

                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", autoCreateSqlTable: true, batchPostingLimit: 50).CreateLogger();
                log.Fatal("Method: TotalPaymentInCollection| Page:TotalTodaysPaymentList | Url: Payment Validation Service thrown an error - " + ex.Message);
                NotSeriousError = true;
            }

            if (NotSeriousError)
            {
                Response.Redirect("~/Issues");
            }

            // Reached when the record list is null, or after a caught error.
            return null;
        }

        /// <summary>
        /// Same as TotalPaymentInCollection, but the sum, the count and the repeater keep only
        /// records whose AgencyCode matches the session's MinistryCode.
        /// </summary>
        public string TotalMdaPaymentInCollection()
        {
            bool NotSeriousError = false;
            try
            {
                // Read once, so every filter below compares AgencyCode with the same session
                // ministry code.
                var mincoder = Convert.ToString(Session["MinistryCode"]);
                var requestInfo = new PaymentInfoParameters()
                {
                    MerchantCode = Convert.ToString(Session["StateID"]),
                    PlatformCode = Global.Configs.AppName,
                    TaxYear = _selectedYearvalue.ToString()

                };
                var client = _serviceHelper.InitializeClient(Global.Configs.PaymentValidationApiUrl);
                string text = JsonConvert.SerializeObject(requestInfo);

                var input = client.PostAsJsonAsync("api/GetTotalPaymentDetailsInCollection", requestInfo).Result;
                if (!input.IsSuccessStatusCode)
                {
                    var resp = input.ReasonPhrase;
                    var log = new LoggerConfiguration().WriteTo
                        .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", autoCreateSqlTable: true,
                            batchPostingLimit: 50).CreateLogger();
                    log.Fatal(
                        "Method: TotalMdaPaymentInCollection| Page:TotalTodaysPaymentList | Url: Service response is not successful! Unable to fetch Total Payment From Collection - " +
                        input.ReasonPhrase);
                    return resp;
                }

                var response = input.Content.ReadAsAsync<ResponseMessage<List<Paymentinfo>>>().Result;
                if (response.RecordResponseObject != null)
                {
                    var getList = new List<Paymentinfo>();
                    var getRecord = response.RecordResponseObject;
                    // As in the merchant-wide sum, only positive amounts are added. The count and
                    // the repeater below still include zero amounts.
                    var amountPaid = getRecord.Where(x => Convert.ToDecimal(x.Amountpaid) > 0 && x.AgencyCode == mincoder.ObjectToString() && x.PaymentDate.Date.ToString("yyyy-MM-dd") == DateTime.Now.ToString("yyyy-MM-dd").ToString()).Sum(x => Convert.ToDecimal(x.Amountpaid));
                    var getrecordCount = getRecord.Where(x => x.PaymentDate.Date.ToString("yyyy-MM-dd") == DateTime.Now.ToString("yyyy-MM-dd").ToString() && x.AgencyCode == mincoder.ObjectToString()).Count();
                    var recordCount = getrecordCount;
                    VwSumHarmonizedRepeater.DataSource = getRecord.Where(x => x.PaymentDate.Date.ToString("yyyy-MM-dd") == DateTime.Now.ToString("yyyy-MM-dd").ToString() && x.AgencyCode == mincoder.ObjectToString()).ToList();
                    VwSumHarmonizedRepeater.DataBind();


                    LblAmtCount.Text   = string.Format("{0:n0}", Convert.ToInt32(recordCount));
                    LblPayAmt.Text = amountPaid > 0 ? amountPaid.ToString("N") : "0.00";

                    string jSONString = JsonConvert.SerializeObject(getList);
                    return jSONString;

                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", autoCreateSqlTable: true, batchPostingLimit: 50).CreateLogger();
                log.Fatal("Method: TotalMdaPaymentInCollection| Page:TotalTodaysPaymentList | Url: Payment Validation Service thrown an error - " + ex.Message);
                NotSeriousError = true;
            }
            if (NotSeriousError)
            {
                Response.Redirect("~/Issues");
            }

            return null;
        }

        /// <summary>
        /// Chooses the data scope. A session harmonized status equal to the configured value loads
        /// every record for the merchant. Any other value loads only the records whose agency
        /// matches the session ministry code.
        /// </summary>
        private void UserLevelId()
        {
            {
                // Central Collection 
                var notSeriousError = false;
                try
                {
                    
                    var harmonizedStatus = Convert.ToString(Session["HarmonizedStatus"]);
                    var centralHarmonizedStatus = Global.Configs.HarmonizedStatus;

                    // Both sides go through Convert.ToString, so this is ordinal string equality.
                    // For example, a configured 1 matches a session value of "1".
                    if (harmonizedStatus == Convert.ToString(centralHarmonizedStatus))
                    {
                        // The return value is discarded, since the called method has already bound
                        // the repeater and labels.
                        TotalPaymentInCollection();
                    }
                    else
                    {
                        TotalMdaPaymentInCollection();
                    }
      

                }
                catch (Exception ex)
                {
                    var log = new LoggerConfiguration().WriteTo
                        .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs",
                            autoCreateSqlTable: true, batchPostingLimit: 50)
                        .CreateLogger();
                    log.Fatal(
                        "Method: UserLevelId| Page:TotalTodaysPaymentList | Url: UserLevelId thrown an error - " +
                        ex.Message);
                    notSeriousError = true;
                }

                if (notSeriousError)
                {
                    Response.Redirect("~/Issues");
                }
            }
        }
    }
}
