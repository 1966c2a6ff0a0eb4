/*
 * Lists excess payments for a year, fetched from the collection service, and totals the positive
 * amounts paid and positive balances. On first load the year list gets last year and this year,
 * the current year is selected and loaded, and the list is then locked. The change handler stores
 * the chosen year in _selectedYearvalue, and both fetch methods read it, so the handler must run
 * before either of them. UserLevelId chooses between a request sent with the literal agency text
 * "null" and one limited to the session's ministry code, based on the session's harmonized status.
 */
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.Serivces;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Zaldetor.DataAccess.Entity;

namespace ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport
{
    public partial class PaymentInExcessList : Page
    {
        /// <summary>
        /// Supplies the HttpClient for the collection service base URL.
        /// </summary>
        private readonly ServiceHelper _serviceHelper = new ServiceHelper();
        /// <summary>
        /// Set only by Ddltaxyear_OnSelectedIndexChanged; it stays 0 until that handler parses a
        /// year.
        /// </summary>
        private int _selectedYearvalue;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Only the institution code is required here; without it the user is sent to the
                // access-denied page.
                if (!string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
                {
                    lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                    LblMinID.Text = Convert.ToString(Session["MinID"]);
                    BindTaxYearOnline();
                }
                else
                {
                    Response.Redirect("~/AccessDenied");
                }
            }
        }
        private void BindTaxYearOnline()
        {
            var hasError = false;
            try
            {
                var currentYear = DateTime.Today.Year;
                // Adds the previous year first, then the current one: in 2024 the items are 2023
                // and 2024, so index 1 is the current year.
                for (int i = 1; i >= 0; i--)
                    Ddltaxyear.Items.Add((currentYear - i).ToString());

                Ddltaxyear.SelectedIndex = 1;
                // Setting SelectedIndex raises no event, so the handler is called directly;
                // disabling the list afterwards keeps the year fixed.
                Ddltaxyear_OnSelectedIndexChanged(null, null);
                Ddltaxyear.Enabled = false;
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                            .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                            .CreateLogger();
                logger.Fatal($"Method:BindTaxYearOnline, Page: PaymentInExcessList - thrown an error - {ex.Message}");
                hasError = true;
            }

            //it is not in the catch because the code up there swallows the Redirect exception
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }


        protected void Ddltaxyear_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // An unparseable value returns without loading and leaves _selectedYearvalue
            // unchanged.
            var isValid = int.TryParse(Ddltaxyear.SelectedValue, out int selectedYear);
            if (!isValid)
                return;

            _selectedYearvalue = selectedYear;
            UserLevelId();
        }


        private MessageClass ExcessPaymentInCollection()
        {
            var messageClass = new MessageClass();
            // AgencyCode is sent as the literal text "null" rather than a ministry code; that is
            // the only difference from ExcessMdaPaymentInCollection.
            var paymentInfoParameters = new PaymentInfoParameters
            {
                MerchantCode = Convert.ToString(Session["StateID"]),
                AppName = Global.Configs.AppName,
                AgencyCode = "null",
                Year = _selectedYearvalue.ToString()
            };

            var httpClient = _serviceHelper.InitializeClient(Global.Configs.CollectionUrl);
            // The service receives its filters as request headers on a GET to a fixed path, not as
            // query parameters.
            httpClient.DefaultRequestHeaders.Add("MerchantCode", paymentInfoParameters.MerchantCode);
            httpClient.DefaultRequestHeaders.Add("AppName", Global.Configs.AppName);
            httpClient.DefaultRequestHeaders.Add("AgencyCode", paymentInfoParameters.AgencyCode);
            httpClient.DefaultRequestHeaders.Add("Year", paymentInfoParameters.Year);
            // .Result blocks until the response arrives; a failed status returns an empty
            // MessageClass and leaves the repeater and labels as they were.
            var result = httpClient.GetAsync($"api/collection/payment/GetNewPaymentListExcess/").Result;
            if (!result.IsSuccessStatusCode) return messageClass;

            var content = result.Content.ReadAsStringAsync().Result;
            // A null body or null ResponseObject throws below; the exception reaches UserLevelId,
            // which logs it and redirects.
            var resObject = JsonConvert.DeserializeObject<ResponseData<List<Paymentinfo>>>(content);

            if (resObject.ResponseObject.Count > 0)
            {

                // When no rows come back, this block is skipped, so the repeater and both labels
                // keep whatever they held before.
                VwSumHarmonizedRepeater.DataSource = resObject.ResponseObject;
                VwSumHarmonizedRepeater.DataBind();

                // Only positive values are summed, so balances of 100, -40 and 60 total 160; a
                // non-numeric value makes Convert.ToDecimal throw.
                var totalAmountUnpaid = resObject.ResponseObject.Where(x => Convert.ToDecimal(x.Balance) > 0).Sum(x =>
                    Convert.ToDecimal(x.Balance));
                var totalPaymentAmt = resObject.ResponseObject.Where(x => Convert.ToDecimal(x.Amountpaid) > 0).Sum(x =>
                    Convert.ToDecimal(x.Amountpaid));

                LblPayAmt.Text = totalPaymentAmt > decimal.Zero ? totalPaymentAmt.ToString("N") : "0.00";
                LblTotalUnpaid.Text = totalAmountUnpaid > decimal.Zero ? totalAmountUnpaid.ToString("N") : "0.00";

            }

            return messageClass;

        }


        /// <summary>
        /// Builds the same request as ExcessPaymentInCollection, except that AgencyCode is the
        /// session ministry code, which narrows the list to that ministry.
        /// </summary>
        private MessageClass ExcessMdaPaymentInCollection()
        {
            var messageClass = new MessageClass();

            var paymentInfoParameters = new PaymentInfoParameters
            {
                MerchantCode = Convert.ToString(Session["StateID"]),
                AppName = Global.Configs.AppName,
                AgencyCode = Convert.ToString(Session["MinistryCode"]),
                Year = _selectedYearvalue.ToString()
            };

            var httpClient = _serviceHelper.InitializeClient(Global.Configs.CollectionUrl);
            httpClient.DefaultRequestHeaders.Add("MerchantCode", paymentInfoParameters.MerchantCode);
            httpClient.DefaultRequestHeaders.Add("AppName", Global.Configs.AppName);
            httpClient.DefaultRequestHeaders.Add("AgencyCode", paymentInfoParameters.AgencyCode);
            httpClient.DefaultRequestHeaders.Add("Year", paymentInfoParameters.Year);
            var result = httpClient.GetAsync($"api/collection/payment/GetNewPaymentListExcess/").Result;
            if (!result.IsSuccessStatusCode) return messageClass;

            var content = result.Content.ReadAsStringAsync().Result;
            var resObject = JsonConvert.DeserializeObject<ResponseData<List<Paymentinfo>>>(content);

            if (resObject.ResponseObject.Count > 0)
            {

                VwSumHarmonizedRepeater.DataSource = resObject.ResponseObject;
                VwSumHarmonizedRepeater.DataBind();

                var totalAmountUnpaid = resObject.ResponseObject.Where(x => Convert.ToDecimal(x.Balance) > 0).Sum(x =>
                    Convert.ToDecimal(x.Balance));
                var totalPaymentAmt = resObject.ResponseObject.Where(x => Convert.ToDecimal(x.Amountpaid) > 0).Sum(x =>
                    Convert.ToDecimal(x.Amountpaid));

                LblPayAmt.Text = totalPaymentAmt > decimal.Zero ? totalPaymentAmt.ToString("N") : "0.00";
                LblTotalUnpaid.Text = totalAmountUnpaid > decimal.Zero ? totalAmountUnpaid.ToString("N") : "0.00";

            }

            return messageClass;

        }
        private void UserLevelId()
        {
            var hasError = false;
            try
            {
                // The session status and the configured value are compared as strings; a missing
                // status becomes an empty string and takes the ministry branch.
                var harStatus = Convert.ToString(Session["HarmonizedStatus"]);
                var harStatus1 = Global.Configs.HarmonizedStatus;
                if (harStatus == Convert.ToString(harStatus1))
                {
                    ExcessPaymentInCollection();
                }
                else
                {
                    ExcessMdaPaymentInCollection();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from either fetch, such as HTTP, JSON or decimal conversion failures,
                // are logged here before the redirect below.
                var logger = new LoggerConfiguration()
                            .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                            .CreateLogger();
                logger.Fatal($"Method:UserLevelId, Page: PaymentInExcessList - thrown an error - {ex.Message}");
                hasError = true;
            }

            //it is not in the catch because the code up there swallows the Redirect exception
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }
    }
}
