/*
 * Shows one payer's clearance rows for a tax year, fetched from the remote web API using the
 * institution code, year and harmonised identifier that the list page stored in session. On first
 * load Page_Load checks session and copies the institution code and identifier into labels.
 * AppearReportOnline then builds its request URL from those labels. It binds the rows, fills the
 * agent, year and total labels, and calls DisplayAmtPaidCountHarmUser for the paid-item count.
 * Either method logs a failure to a file and by mail, then sends the user to the Issues page.
 */
using System;
using System.Linq;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using Newtonsoft.Json;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerPaymentsDetails : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip both the session check and the reload, so the rows are not fetched
            // again.
            if (IsPostBack)
            {
                return;
            }
            // Session["seletedyear"] is not checked here, but it is read later as the year segment
            // of both API URLs.
            if ((string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"]))) ||
                (string.IsNullOrEmpty(Convert.ToString(Session["clearharmonisedId"]))))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }
            lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
            lblHarmID.Text = Convert.ToString(Session["clearharmonisedId"]);
            AppearReportOnline();
        }

        private void AppearReportOnline()
        {
            bool flag = false;
            try
            {
                var httpServiceWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                // The institution and identifier segments come from the labels that Page_Load
                // fills, so those labels must be set before this method runs.
                var getList = httpServiceWrapper.GetRemoteService<System.Collections.Generic.List<HarmonizedDl>>(
                    "api/ClearanceDetailsHarmGenerated/" +
                    lbl_InstitutionCode.Text + "/" + Session["seletedyear"] +
                    "/" + lblHarmID.Text);
                var lstHarmonizedDl = new System.Collections.Generic.List<HarmonizedDl>();
                // With no rows the method returns before the count call, which leaves the agent,
                // year and total labels blank.
                if (getList.Any() == false)
                {
                    return;
                }
                var harmonizedDl = getList.First();
                DisplayAmtPaidCountHarmUser();
                LblshowAgent.Text = harmonizedDl.AgentName;
                Lblshowyear.Text = Convert.ToString(Session["seletedyear"]);
                VwPayaClearDetailsRepeat.DataSource = getList;
                VwPayaClearDetailsRepeat.DataBind();
                var olsAmt = getList.Sum(x => x.OutStandingLiabilities);
                var paykAmt = getList.Sum(x => x.AmountPaid);
                LblAssAmt.Text = olsAmt.ToString("N");
                LblPayAmt.Text = paykAmt.ToString("N");
                var count = getList.Count;
                // For three rows with outstanding amounts of 100, 0 and 50, the sum is 150 and the
                // label shows "3". When no row has anything outstanding, it shows "0" whatever the
                // row count.
                LblAssItem.Text = olsAmt <= 0 ? "0" : string.Format("{0:n0}", Convert.ToInt32(count));
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                var logFiles = new CreateLogFiles();
                logFiles.ErrorLog(Server.MapPath("Logs/ErrorLog"), exception.Message);
                ExceptionLogging.SendErrorTomail(exception, System.Web.HttpContext.Current.Request.Url.ToString());
                flag = true;
            }
            // The redirect sits outside the try because Response.Redirect(url) ends the response
            // by throwing, and the catch above would otherwise intercept that.
            if (flag)
            {
                Response.Redirect("~/Issues");
            }
        }


        private void DisplayAmtPaidCountHarmUser()
        {
            bool flag = false;
            try
            {
                var httpServiceWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var professionId = Convert.ToInt32(Session["InstitutionCode"]);
                var status = Convert.ToString(Session["seletedyear"]);
                // The institution code must parse as an int; if it doesn't, the catch sends the
                // user to Issues.
                var hdl = httpServiceWrapper.GetRemoteService<System.Collections.Generic.List<HarmonizedDl>>("api/NoAmtPaidCountHarmByUTIN/" + professionId + "/" + status + "/" + lblHarmID.Text);
                var logCountDetails = hdl.FirstOrDefault();
                // Only the first returned row's AmountPaidCount is used. An empty result leaves
                // LblPayItem unchanged.
                if (logCountDetails != null)
                {
                    LblPayItem.Text = logCountDetails.AmountPaidCount.ToString();
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                var logFiles = new CreateLogFiles();
                logFiles.ErrorLog(Server.MapPath("Logs/ErrorLog"), exception.Message);
                ExceptionLogging.SendErrorTomail(exception, System.Web.HttpContext.Current.Request.Url.ToString());
                flag = true;
            }
            if (flag)
            {
                Response.Redirect("~/Issues");
            }
        }
    }
}
