/*
 * Loads a payer's clearance details from a remote web API and shows them on the page. On the first
 * request it checks the session, copies session values into labels, then fetches harmonized
 * records for the payer, merchant and tax year. It binds those records to a repeater and fills
 * labels with totals of outstanding liabilities and amounts paid. When the session's name differs
 * from the configured harmonized name, the list is first narrowed to the session's ministry code.
 * Errors are logged through Serilog to a SQL Server table, and the user is sent to the Issues
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.MDAServicePusher;
using Serilog;

namespace ConsolidatedBillingSystem.Tiers
{
    public class PayaClearanceDetails : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label LblMsg;
        protected System.Web.UI.WebControls.PlaceHolder PlaceHodaMDANo;
        protected System.Web.UI.WebControls.Label LblUserName;
        protected System.Web.UI.WebControls.Label LlbModuleID;
        protected System.Web.UI.WebControls.Label lbl_InstitutionCode;
        protected System.Web.UI.WebControls.Label lblMincode;
        protected System.Web.UI.WebControls.Label lbl_MerchantCode;
        protected System.Web.UI.WebControls.Label lblHarmID;
        protected System.Web.UI.WebControls.Label lblAgentUtin;
        protected System.Web.UI.WebControls.Label LblshowAgent;
        protected System.Web.UI.WebControls.Label Lblshowyear;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label LblAssAmt;
        protected System.Web.UI.WebControls.Label LblAssItem;
        protected System.Web.UI.WebControls.Label LblPayAmt;
        protected System.Web.UI.WebControls.Label LblPayItem;
        protected System.Web.UI.WebControls.Repeater VwPayaClearDetailsRepeat;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Loading runs only on the first request, so postbacks do not call the remote service
            // again.
            if (!IsPostBack)
            {
                // Convert.ToString turns a missing session entry into an empty string, so an
                // absent key also leads to the redirect.
                if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])) ||
                    string.IsNullOrEmpty(Convert.ToString(Session["clearharmonisedId"])))
                {
                    Response.Redirect("~/AccessDenied");
                    // The return keeps the labels from being filled if execution continues past
                    // the redirect.
                    return;
                }

                lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                lblMincode.Text = Convert.ToString(Session["MinistryCode"]);
                lblHarmID.Text = Convert.ToString(Session["clearharmonisedId"]);
                // The clearance id is shown twice; this copy is the value sent as PayerUtin.
                lblAgentUtin.Text = Convert.ToString(Session["clearharmonisedId"]);
                AppearReportOnline();
            }
        }

        private void AppearReportOnline()
        {
            List<HarmonizedDl> result = new List<HarmonizedDl>();
            int RecordAmountpaidCount = 0;
            bool thrownError = false;
            try
            {
                string webUrl = Global.Configs.ZaldetorWebUrl;
                Dictionary<string, string> urlParams = new Dictionary<string, string>();
                urlParams.Add("PayerUtin", lblAgentUtin.Text);
                urlParams.Add("MerchantCode", Convert.ToString(lbl_InstitutionCode.Text));
                // If the session key is missing, TaxYear is sent as an empty string.
                urlParams.Add("TaxYear", Convert.ToString(Session["seletedyear"]));

                HttpServiceWrapper httpClient = new HttpServiceWrapper(webUrl, null, null);
                result = httpClient.GetRemoteService<List<HarmonizedDl>>("api/ClearanceAssesHarmSummaryWithOutstandingPaymentDetailsHeaders", urlParams, null);

                // An empty result leaves the repeater and labels unbound and skips the redirect,
                // because thrownError is still false.
                if (result.Any() == false)
                    return;

                // The agent name comes from the first record of the unfiltered list.
                HarmonizedDl SelectedRecord = result.First();
                string HarmonisedName = Global.Configs.HarmonizedName;
                string MintNameCheck = Convert.ToString(Session["MinName"]);

                if (MintNameCheck != HarmonisedName)
                {
                    // Keeps only the rows whose MinCode matches the session ministry code, so the
                    // repeater, totals and counts all use the narrowed list.
                    result = result.Where(x => x.MinCode == lblMincode.Text).ToList();
                    RecordAmountpaidCount = result.ToList().Where(x => Convert.ToDecimal(x.AmountPaid) > 0 && x.MinCode == lblMincode.Text).Count();

                }
                // Counts the rows with a positive AmountPaid in the current list; rows paying 0,
                // 50 and 20 give 2.
                RecordAmountpaidCount = result.ToList().Where(x => Convert.ToDecimal(x.AmountPaid) > 0).Count();

                LblshowAgent.Text = SelectedRecord.AgentName;
                Lblshowyear.Text = Convert.ToString(Session["seletedyear"]);
                VwPayaClearDetailsRepeat.DataSource = result;
                VwPayaClearDetailsRepeat.DataBind();

                decimal PayableAmt = result.Sum(x => x.OutStandingLiabilities);
                decimal PaidAmt = result.Sum(x => x.AmountPaid);
                // The "N" format uses the current culture's group separator and two decimals, so
                // 1234.5 shows as "1,234.50" under en-US.
                LblAssAmt.Text = PayableAmt.ToString("N");
                LblPayAmt.Text = PaidAmt.ToString("N");

                int CountPayable = result.Count;
                // When no row has a payment, LblPayItem keeps its markup text.
                if (RecordAmountpaidCount > 0)
                {
                    LblPayItem.Text = RecordAmountpaidCount.ToString();
                }
                // The row count is shown only when outstanding liabilities sum above zero; three
                // rows summing to 0 show "0".
                LblAssItem.Text = PayableAmt > 0 ? CountPayable.ToString() : "0";

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // A new logger is built for each error, and only the exception message is written,
                // not the stack trace.
                var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50, schemaName: "dbo")
                .CreateLogger();
                logger.Fatal("Method: AppearReportOnline, Page:PayaClearanceDetails thrown an error - " + ex.Message);

                thrownError = true;
            }

            // The redirect happens outside the catch block, after logging is finished.
            if (thrownError == true)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Asks a second endpoint for a paid-item count, building the route from the institution
        /// code, tax year and harmonized id. A non-numeric institution code makes Convert.ToInt32
        /// throw, which is logged and leads to the redirect. An empty list leaves LblPayItem
        /// unchanged.
        /// </summary>
        private void DisplayAmtPaidCountHarmUser()
        {
            bool thrownError = false;
            try
            {
                string webUrl = Global.Configs.ZaldetorWebUrl;
                HttpServiceWrapper httpClient = new HttpServiceWrapper(webUrl, null, null);
                int UserMincode = Convert.ToInt32(Session["InstitutionCode"]);
                string TaxYear = Convert.ToString(Session["seletedyear"]);
                var dResult = httpClient.GetRemoteService<List<HarmonizedDl>>($"api/NoAmtPaidCountHarmByUTIN/{UserMincode}/{TaxYear}/{lblHarmID.Text}", null);
                var Record = dResult.FirstOrDefault();
                if (Record != null)
                {
                    LblPayItem.Text = Record.AmountPaidCount.ToString();
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50, schemaName: "dbo")
                .CreateLogger();
                logger.Fatal("Method: DisplayAmtPaidCountHarmUser, Page:PayaClearanceDetails thrown an error - " + ex.Message);

                thrownError = true;
            }

            if (thrownError == true)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Repeater item commands are received here but take no action.
        /// </summary>
        protected void VwSumHarmDetailsRepeat_OnItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
        {

        }
    }
}
