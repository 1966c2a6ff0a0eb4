/*
 * Shows an institution's harmonized assessment summary for a chosen tax year, and starts printing
 * of assessments, reminders and demand notices. On first load it fills the tax-year, notice-day,
 * notice-type and local-government dropdowns. It then calls a remote web API several times, with
 * the base address from Global.Configs.ZaldetorWebUrl, to fill the count and amount labels, mostly
 * from rows whose OncePrinted flag is false. Print requests from the repeater or the two buttons
 * store the chosen harm id and notice options in session and redirect to the PrintHarmonized
 * route, which reads those session keys. Mail requests queue one Hangfire job per payer id taken
 * from a hidden field. Failures are written at Fatal level to a SQL Logs table through a Serilog
 * logger built on the spot, and most methods then redirect to the Issues route.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.AppService;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using System.Data.SqlClient;
using System.Data;
using ConsolidatedBillingSystem.ErrorLog;
using System.Drawing;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.MDAServicePusher;
using Newtonsoft.Json;
using Hangfire;
using Serilog;
using Zaldetor.DataAccess.Utils;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class ViewHarmReport : System.Web.UI.Page
    {
        /// <summary>
        /// Per-request choice of what to print, set by the command and button handlers and copied
        /// into Session["isprintHarm"] just before the redirect; a new page instance serves each
        /// request, so both flags start false.
        /// </summary>
        private bool _isprintHarm;
        /// <summary>
        /// Only read when _isprintHarm is false: true sends a final reminder (any notice type other
        /// than FR01), false sends the FR01 style reminder.
        /// </summary>
        private bool _isprintFinalReminder;

        protected void Page_Load(object sender, System.EventArgs e)
        {

            // Dropdowns keep their items and selection in view state across postbacks, so they are
            // bound only on the first GET; rebinding on a postback would reset the user's choices
            // before the change handlers run.
            if (IsPostBack == false)
            {
                // The label keeps this text in view state, so the check below still works on
                // postbacks without reading the session again.
                lbl_InstitutionCode.Text = SessionNullChecker.ObjectToString(Convert.ToString(Session["InstitutionCode"]));
                BindTaxYearOnline();
                LblMsg.Visible = false;
            }
            // The check runs after the binding, so on a first request without an institution code
            // the binding still runs, with Convert.ToInt32 turning the missing value into 0,
            // before the redirect to the start route.
            if (string.IsNullOrEmpty(lbl_InstitutionCode.Text))
            {
                Response.Redirect("~/Start");
            }
            
        }

        /// <summary>
        /// Fills the year list from the BindTaxYear stored procedure and selects the second row. It
        /// then runs the year-change handler by hand so the summary labels match that year, binds
        /// the notice dropdowns, and binds the local-government list again.
        /// </summary>
        private void BindTaxYearOnline()
        {
            SqlCommand cmd = new SqlCommand("BindTaxYear");
            cmd.CommandType = CommandType.StoredProcedure;
            DataSet ds = DbUtils.SqlSelectDataSet(cmd);
            Ddltaxyear.DataSource = ds;
            Ddltaxyear.DataTextField = "Year";
            Ddltaxyear.DataValueField = "Year";
            Ddltaxyear.DataBind();
            // Index 1 is the second row returned by the procedure; the summary calls below read
            // Ddltaxyear.SelectedValue, so a year has to be selected before they run.
            Ddltaxyear.SelectedIndex = 1;
            // Null arguments are fine because the handler never reads sender or e.
            Ddltaxyear_SelectedIndexChanged(null, null);
            Ddltaxyear.Enabled = true;
            BindNoticedDays();
            BindLocalGovt();
        }
        /// <summary>
        /// Loads the local governments for the session's institution from api/BindLocalGovt/{code};
        /// LgaName is shown and LgaId becomes the value.
        /// </summary>
        private void BindLocalGovt()
        {
            try
            {
                var wrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                int instiCode = Convert.ToInt32(Session["InstitutionCode"]);
                var lstlgar = wrapper.GetRemoteService<List<LocalGovtDl>>("api/BindLocalGovt/" + instiCode);
                DdlLga.DataSource = lstlgar;
                DdlLga.DataTextField = "LgaName";
                DdlLga.DataValueField = "LgaId";
                DdlLga.DataBind();

                // The placeholder is built from text only, so its value equals its text; picking
                // it copies that text into DisplayDecider through DdlLga_SelectedIndexChanged.
                DdlLga.Items.Insert(0, new ListItem("-- Select Local Govt. --"));
            }
            catch (Exception exception)
            {
                var outPut = exception.Output();

                // A new logger is built for each failure and writes to the dbo.Logs table through
                // Constants.Conn; Fatal is above the Verbose minimum, so the entry is never
                // filtered out.
                var logger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName:"dbo").CreateLogger();

                logger.Fatal(string.Format(
                    "An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, outPut));
            }
        }
        /// <summary>
        /// Fills the headline labels from api/DisplayHarmonizedGenerated/{code}/{year}, then runs
        /// the four narrower summary calls in order. SumHarmEstimate comes last and overwrites
        /// LblAssItem, which is set here first.
        /// </summary>
        private void BindAllHarmAssGridViewOnline()
        {
            var wrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            int instiCode = Convert.ToInt32(Session["InstitutionCode"]);
            int number;
            var _isNumber = Int32.TryParse(Ddltaxyear.SelectedValue, out number);
            // A year that does not parse as an integer, such as a placeholder row, shows LblMsg
            // and leaves every label unchanged; no remote call is made.
            if (_isNumber == false)
            {
                LblMsg.Visible = true;
                return;
            }
            var lstharm = wrapper.GetRemoteService<List<HarmonizedDl>>("api/DisplayHarmonizedGenerated/" + instiCode + "/" + Ddltaxyear.SelectedValue.Trim());
            // Only rows not yet printed are counted and summed; the filter is deferred and runs
            // again for the count and for each of the three sums below.
            var lsthams = lstharm.Where(x => x.OncePrinted == false);
            LblMsg.Visible = false;

            var lstGroup = lsthams.ToList().Count;
            // The n0 format groups thousands without decimals, so 12345 shows as "12,345" under
            // the server culture.
            Lblpayercount.Text = $"{Convert.ToInt32(lstGroup):n0}";
            LblAssItem.Text = $"{Convert.ToInt32(lstGroup):n0}";

            decimal totalBalance = lsthams.Sum(x => x.OutStandingLiabilities);
            decimal totalPaid = lsthams.Sum(x => x.AmountPaid);
            decimal grandTotal = lsthams.Sum(x => x.TotalLiabilities);
            // Totals are shown as absolute values, so a summed balance of -1500.5 appears as
            // "1,500.50"; the N format gives two decimals.
            decimal absFormula = Math.Abs(totalBalance);
            decimal absTotalPaid = Math.Abs(totalPaid);
            decimal absGrandTotal = Math.Abs(grandTotal);
            LblAssAmt.Text = absGrandTotal.ToString("N");
            LblPayAmt.Text = absTotalPaid.ToString("N");
            Lblbalances.Text = absFormula.ToString("N");
            DisplayAmtPaidCount();
            DisplayUnAmtPaidCount();
            BindAllHarmAssGridViewOnlineCount();
            SumHarmEstimate();
        }
        /// <summary>
        /// Shows in LblPayItem the AmountPaidCount of the first unprinted row returned by
        /// api/CountAsstHarmSumAmtPaid; if no unprinted row comes back, the label keeps its
        /// previous text.
        /// </summary>
        private void DisplayAmtPaidCount()
        {
            bool hasIssues = false;
            try
            {
                var wrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                int instiCode = Convert.ToInt32(Session["InstitutionCode"]);
                int number;
                var _isNumber = Int32.TryParse(Ddltaxyear.SelectedValue, out number);
                if (_isNumber == false)
                {
                    LblMsg.Visible = true;
                    // Returning from inside the try leaves hasIssues false, so an invalid year
                    // only shows the message and never reaches the Issues redirect.
                    return;
                }
                var lstharm = wrapper.GetRemoteService<List<HarmonizedDl>>("api/CountAsstHarmSumAmtPaid/" + instiCode + "/" + Ddltaxyear.SelectedValue);
                var lsthams = lstharm.Where(x => x.OncePrinted == false);
                var model = lsthams.FirstOrDefault();
                if (model != null) LblPayItem.Text = $"{Convert.ToInt32(model.AmountPaidCount):n0}";
            }
            catch (Exception exception)
            {
                var logger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName:"dbo").CreateLogger();
                var outPut = exception.Output();
                logger.Fatal("Method: DisplayAmtPaidCount; Page: ViewHarmReport thrown an error - " + outPut);
                hasIssues = true;
            }
            // Response.Redirect ends the request by throwing ThreadAbortException, so it sits
            // outside the try; inside, the catch (Exception) would catch that abort.
            if (hasIssues)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Same pattern as DisplayAmtPaidCount against api/CountAsstHarmSumAmtUnPaid, but it keeps
        /// rows whose OncePrinted is true, and writes the first one's AmountPaidCount to
        /// Lblbalancount.
        /// </summary>
        private void DisplayUnAmtPaidCount()
        {
            bool hasIssues = false;
            try
            {
                var wrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                int instiCode = Convert.ToInt32(Session["InstitutionCode"]);
                int number;
                var _isNumber = Int32.TryParse(Ddltaxyear.SelectedValue, out number);
                if (_isNumber == false)
                {
                    LblMsg.Visible = true;
                    return;
                }
                var lstharm = wrapper.GetRemoteService<List<HarmonizedDl>>("api/CountAsstHarmSumAmtUnPaid/" + instiCode + "/" + Ddltaxyear.SelectedValue);
                var lsthams = lstharm.Where(x => x.OncePrinted == true);
                var model = lsthams.FirstOrDefault();
                if (model != null) Lblbalancount.Text = $"{Convert.ToInt32(model.AmountPaidCount):n0}";
            }
            catch (Exception exception)
            {
                var logger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName:"dbo").CreateLogger();
                var outPut = exception.Output();
                logger.Fatal("Method: DisplayUnAmtPaidCount; Page: ViewHarmReport thrown an error - " + outPut);
                hasIssues = true;
            }
            if (hasIssues)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Counts the unprinted rows from api/DisplaySumaryOfHarmGenerated into LblAgencycount,
        /// then hides that label, so the number is set but not shown.
        /// </summary>
        private void BindAllHarmAssGridViewOnlineCount()
        {
            bool hasIssues = false;
            try
            {
                var wrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                int instiCode = Convert.ToInt32(Session["InstitutionCode"]);
                int number;
                var _isNumber = Int32.TryParse(Ddltaxyear.SelectedValue, out number);
                if (_isNumber == false)
                {
                    LblMsg.Visible = true;
                    return;
                }
                var lstharm = wrapper.GetRemoteService<List<HarmonizedDl>>("api/DisplaySumaryOfHarmGenerated/" + instiCode + "/" + Ddltaxyear.SelectedValue);
                var lsthams = lstharm.Where(x => x.OncePrinted == false).ToList();
                var totalCount = lsthams.Count;
                LblAgencycount.Text = $"{Convert.ToInt32(totalCount):n0}";
                LblAgencycount.Visible = false;
                LblMsg.Visible = false;
            }
            catch (Exception exception)
            {
                var logger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName:"dbo").CreateLogger();
                var outPut = exception.Output();
                logger.Fatal("Method: BindAllHarmAssGridViewOnlineCount; Page: ViewHarmReport thrown an error - " + outPut);
                hasIssues = true;
            }
            if (hasIssues)
            {
                Response.Redirect("~/Issues");
            }
            
        }
        /// <summary>
        /// Counts the unprinted rows from api/DisplaySumHarmEstimate into LblAssItem, replacing the
        /// count written earlier by BindAllHarmAssGridViewOnline.
        /// </summary>
        private void SumHarmEstimate()
        {
            bool hasIssues = false;
            try
            {
                var wrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                int instiCode = Convert.ToInt32(Session["InstitutionCode"]);
                int number;
                var _isNumber = Int32.TryParse(Ddltaxyear.SelectedValue, out number);
                // The raw selected year goes into session before validation, so even an unparsable
                // value is stored for later pages.
                Session["lblDdlTaxYear"] = Ddltaxyear.SelectedValue;
                if (_isNumber == false)
                {
                    LblMsg.Visible = true;
                    return;
                }
                var lstharm = wrapper.GetRemoteService<List<HarmonizedDl>>("api/DisplaySumHarmEstimate/" + instiCode + "/" + Ddltaxyear.SelectedValue);
                var lsthams = lstharm.Where(x => x.OncePrinted == false).ToList();
                var totalCount = lsthams.Count;
                LblAssItem.Text = $"{Convert.ToInt32(totalCount):n0}";
                LblMsg.Visible = false;
            }
            catch (Exception exception)
            {
                var logger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName:"dbo").CreateLogger();
                var outPut = exception.Output();
                logger.Fatal("Method: SumHarmEstimate; Page: ViewHarmReport thrown an error - " + outPut);
                hasIssues = true;
            }
            if (hasIssues)
            {
                Response.Redirect("~/Issues");
            }

        }
        /// <summary>
        /// Runs on a user's year change and is also called directly from BindTaxYearOnline and
        /// BindTaxYearOnlineBefore; on first load this makes BindLocalGovt run twice.
        /// </summary>
        protected void Ddltaxyear_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindAllHarmAssGridViewOnline();
            BindLocalGovt();
        }

        /// <summary>
        /// Redirecting to the same route starts a fresh GET, so IsPostBack is false and every
        /// dropdown and label is rebuilt from its defaults.
        /// </summary>
        protected void Btnreset_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/ViewHarmReport");
        }

        /// <summary>
        /// Turns a repeater row command into session values for the print page, then redirects
        /// there. "ViewDetails" prints the harmonized assessment; "Reminder" prints an FR01
        /// reminder with the chosen notice day, or a final reminder for any other notice type.
        /// </summary>
        protected void VwSumHarmonizedRepeater_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            bool hasIssues = false;
            // Converted outside the try, so a non-numeric CommandArgument throws before any
            // logging or Issues redirect.
            var harmId = Convert.ToInt32(e.CommandArgument);
            try
            {
                if (e.CommandName.Equals("ViewDetails"))
                {

                    Session["lblHarmID"] = harmId;
                    _isprintHarm = true;
                }
                else if (e.CommandName.Equals("Reminder"))
                {
                    // FR01 is compared against the PrCode values bound by BindNoticedTypes.
                    if (DdlNoticeType.SelectedValue == "FR01")
                    {
                        Session["lblHarmID"] = harmId;
                        Session["DdlNoticeDay"] = DdlNoticeDay.SelectedItem.Text;
                        _isprintHarm = false;
                        _isprintFinalReminder = false;
                    }
                    else
                    {
                        Session["lblHarmID"] = harmId;
                        Session["DdlNoticeType"] = DdlNoticeType.SelectedValue;
                        _isprintHarm = false;
                        _isprintFinalReminder = true;
                    }
                }
            }
            catch (Exception exception)
            {
                var logger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName:"dbo").CreateLogger();
                var outPut = exception.Output();
                logger.Fatal("Method: VwSumHarmonizedRepeater_OnItemCommand; Page: ViewHarmReport thrown an error - " + outPut);
                hasIssues = true;
            }
            // When the Issues redirect fires it ends the request, so the print redirect below is
            // not reached.
            if (hasIssues)
            {
                Response.Redirect("~/Issues");
            }
            // Any other command name leaves both flags false and goes through the FR01 branch,
            // redirecting with both session flags false and lblHarmID unchanged from an earlier
            // request.
            if (_isprintHarm == true)
            {
                Session["isprintHarm"] = true;
                Response.Redirect("~/PrintHarmonized");
            }
            else if (_isprintHarm == false)
            {
                if (!_isprintFinalReminder)
                {
                    Session["isprintHarm"] = false;
                    Session["isprintFinalReminder"] = false;
                    Response.Redirect("~/PrintHarmonized");
                }
                else if (_isprintFinalReminder)
                {
                    Session["isprintHarm"] = false;
                    Session["isprintFinalReminder"] = true;
                    Response.Redirect("~/PrintHarmonized");
                }
            }
        }

        /// <summary>
        /// Sets each repeater row's status labels and links and returns a new MessageClass whose
        /// values are not set here. A row whose LblOncePrinted text is exactly "False" shows the
        /// fail label; any other text shows the good label.
        /// </summary>
        private MessageClass Statusflag()
        {

            var msg = new MessageClass();

            foreach (RepeaterItem item in VwSumHarmonizedRepeater.Items)
            {
                // If a row lacks any of these named controls the cast gives null and the Visible
                // or Enabled assignment throws; the caller catches that, logs it and redirects to
                // Issues.
                Label lblGud = (Label)item.FindControl("lblGudStatus");
                Label lblFail = (Label)item.FindControl("lblFailStatus");
                var l = (LinkButton)item.FindControl("lblVwDetails");
                var lp = (LinkButton)item.FindControl("lblPrintReminder");
                var l3 = (Label)item.FindControl("LblOncePrinted");
                var statusFlagSession = SessionNullChecker.ObjectToString(Session["HarmonizedStatus"]);
                var statusFlagConfig = Global.Configs.HarmonizedStatus;
                lblFail.Visible = false;
                lblGud.Visible = false;
                if (l3.Text == "False")
                {
                    lblFail.Visible = true;
                    lblGud.Visible = false;
                }
                else
                {
                    lblFail.Visible = false;
                    lblGud.Visible = true;
                }

                // Both values are compared as strings, so the view and print links are enabled
                // only when Session["HarmonizedStatus"] textually matches the configured
                // HarmonizedStatus; any other value, a missing one included, disables both.
                if (statusFlagSession == Convert.ToString(statusFlagConfig))
                {
                    l.Enabled = true;
                    lp.Enabled = true;
                }
                else if (statusFlagSession != Convert.ToString(statusFlagConfig))
                {
                    l.Enabled = false;
                    lp.Enabled = false;
                }
            }

            return msg;
        }

        /// <summary>
        /// Binds the notice-day list from the BindNoticedDays procedure, showing Days with SN as
        /// value, selects its first row, then binds the notice types.
        /// </summary>
        private void BindNoticedDays()
        {
            bool hasIssues = false;
            try
            {
                SqlCommand cmd = new SqlCommand("BindNoticedDays");
                cmd.CommandType = CommandType.StoredProcedure;
                DataSet ds = DbUtils.SqlSelectDataSet(cmd);
                DdlNoticeDay.DataSource = ds;
                DdlNoticeDay.DataTextField = "Days";
                DdlNoticeDay.DataValueField = "SN";
                DdlNoticeDay.DataBind();
                DdlNoticeDay.SelectedIndex = 0;
                // Notice types are bound only after the days bind succeeds; a failure above skips
                // this call and redirects to Issues.
                BindNoticedTypes();
            }
            catch (Exception exception)
            {
                var logger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName:"dbo").CreateLogger();
                var outPut = exception.Output();
                logger.Fatal("Method: BindNoticedDays; Page: ViewHarmReport thrown an error - " + outPut);
                hasIssues = true;
            }
            if (hasIssues)
            {
                Response.Redirect("~/Issues");
            }

        }

        /// <summary>
        /// Binds the notice types from the BindNoticedTypes procedure, showing Description with
        /// PrCode as value, so the handlers' "FR01" checks compare against PrCode.
        /// </summary>
        private void BindNoticedTypes()
        {
            bool hasIssues = false;
            try
            {
                SqlCommand cmd = new SqlCommand("BindNoticedTypes");
                cmd.CommandType = CommandType.StoredProcedure;
                DataSet ds = DbUtils.SqlSelectDataSet(cmd);
                DdlNoticeType.DataSource = ds;
                DdlNoticeType.DataTextField = "Description";
                DdlNoticeType.DataValueField = "PrCode";
                DdlNoticeType.DataBind();
                DdlNoticeType.SelectedIndex = 0;
            }
            catch (Exception exception)
            {
                var logger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName:"dbo").CreateLogger();
                var outPut = exception.Output();
                logger.Fatal("Method: BindNoticedTypes; Page: ViewHarmReport thrown an error - " + outPut);
                hasIssues = true;
            }
            if (hasIssues)
            {
                Response.Redirect("~/Issues");
            }

        }

        /// <summary>
        /// Builds the address for api/DisplayHarmonizedGeneratedAjax/{code}/{year}/{user}; for code
        /// 12, year "2023" and user "u7" the result is
        /// "{base}api/DisplayHarmonizedGeneratedAjax/12/2023/u7".
        /// </summary>
        protected string CmbsMdaServicePath
        {
            get
            {
                bool hasIssues = false;
                string paymentListingUrl = "";
                try
                {
                    // The base is joined without a separator, so the configured address needs a
                    // trailing slash; a missing session value adds an empty segment because string
                    // concatenation treats null as "".
                    paymentListingUrl = Global.Configs.ZaldetorWebUrl + "api/DisplayHarmonizedGeneratedAjax/" + Session["InstitutionCode"] + "/" +
                                        Ddltaxyear.SelectedValue.Trim() + "/" + SessionNullChecker.ObjectToString(Session["UserID"]);
                }
                catch (Exception ex)
                {
                    var outPut = ex.Output();
                    var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                    logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, outPut));
                    hasIssues = true;
                }
                if (hasIssues)
                {
                    Response.Redirect("~/Issues");
                }
                return paymentListingUrl;
            }
        }
        /// <summary>
        /// Builds the address for
        /// api/DisplayHarmonizedGeneratedAjaxBySelectedLgaId/{code}/{year}/{value}, where the last
        /// segment is the LGA value copied into DisplayDecider; with LGA 5 it ends in "/12/2023/5".
        /// </summary>
        protected string CmbsMdaServicePathByLgaId
        {
            get
            {
                bool hasIssues = false;
                // An unset HiddenField.Value is an empty string, so Trim below does not throw and
                // the last segment is empty until an LGA is picked.
                string dayz = DisplayDecider.Value;
                string paymentListingUrl = "";
                try
                {
                    paymentListingUrl = Global.Configs.ZaldetorWebUrl + "api/DisplayHarmonizedGeneratedAjaxBySelectedLgaId/" + Session["InstitutionCode"] + "/" +
                                        Ddltaxyear.SelectedValue.Trim()+"/"+dayz.Trim();
                }
                catch (Exception ex)
                {
                    var outPut = ex.Output();
                    var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                    logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, outPut));
                    hasIssues = true;
                }
                if (hasIssues)
                {
                    Response.Redirect("~/Issues");
                }
                return paymentListingUrl;
            }
        }

        /// <summary>
        /// Builds the same LGA-based address as CmbsMdaServicePathByLgaId, without reading id. On
        /// failure it logs the details and returns null instead of redirecting.
        /// </summary>
        protected string AssmtVsPaymentGraphServiceMin(string id)
        {
            string dayz = DisplayDecider.Value;
            try
            {
                var paymentListingUrl = Global.Configs.ZaldetorWebUrl + "api/DisplayHarmonizedGeneratedAjaxBySelectedLgaId/" + Session["InstitutionCode"] + "/" +
                   Ddltaxyear.SelectedValue.Trim() + "/" + dayz.Trim();
                return paymentListingUrl;
            }
            catch (Exception ex)
            {
                // The logged line number is taken as the last eight characters of the stack trace
                // text.
                var line = ex.StackTrace.Substring(ex.StackTrace.Length - 8, 8);
                var dataType = ex.GetType().Name;
                var exceptionType = ex.GetType().ToString();
                var exceptionMessage = ex.Message;
                var stackTrace = HttpContext.Current.Request.Url.ToString();
                var methodName = "AssmtVsPaymentGraphServiceMin";
                var details = "Method Name:  " + methodName + "\t\n" + " | Error Line No : " + line + "\t\n" + " | Error Message : " + dataType + "\t\n" + " |\t\n" + "  Exception Type : " + exceptionType + "\t\n" + " | Error Details : " + exceptionMessage + "\t\n" + " | Error Page Url : " + stackTrace;
                Console.WriteLine(ex.Message);
                var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                logger.Fatal("An Exception Error as occurred in an Application Url (" + stackTrace +
                             ") with the following details : - " + details);
            }
            return null;
        }

        /// <summary>
        /// Runs once per bound repeater item and re-applies Statusflag to the rows in
        /// VwSumHarmonizedRepeater.Items each time; any exception is logged and sends the user to
        /// Issues.
        /// </summary>
        protected void VwSumHarmonizedRepeater_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            bool hasIssues = false;
            var flg = new MessageClass();
            try
            {
                flg = Statusflag();
            }
            catch (Exception ex)
            {
                flg.StatusMessage = ex.Message;
                flg.StatusId = -1;
                var logger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName:"dbo").CreateLogger();
                logger.Fatal("Method: BtnInitiateClickAction_Click; Page: ViewHarmReport thrown an error - " + flg?.StatusMessage);
                hasIssues = true;
            }
            if (hasIssues)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Prints the harmonized assessment for the single harm id held in hfSelectedPayer. The id,
        /// the year's display text and the notice day go into session, then the page redirects to
        /// PrintHarmonized with isprintHarm true.
        /// </summary>
        protected void BtnInitiateClickAction_Click(object sender, EventArgs e)
        {
            // An empty hidden field means no row was chosen, so nothing happens; a non-numeric
            // value throws at the conversion below, outside the try.
            if (string.IsNullOrWhiteSpace(hfSelectedPayer.Value)) return;
            var fetchPayeeArray = Convert.ToInt32(hfSelectedPayer.Value);
            try
            {
                // The integer is turned back into text and parsed as JSON, so session gets the id
                // as a string, for example 42 becomes "42".
                var fetchPayeeArraytest = JsonConvert.DeserializeObject<string>(Convert.ToString(fetchPayeeArray));
                Console.WriteLine(fetchPayeeArraytest);
                var harmId = Convert.ToString(fetchPayeeArraytest);
                var taxyear = Ddltaxyear.SelectedItem.Text;
                Session["lblHarmID"] = harmId;
                Session["selectedYear"] = taxyear;
                _isprintHarm = true;
                Session["DdlNoticeDay"] = DdlNoticeDay.SelectedItem.Text;
            }
            catch (Exception caught)
            {
                var logger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName:"dbo").CreateLogger();
                logger.Fatal("Method: BtnInitiateClickAction_Click; Page: ViewHarmReport thrown an error - " + caught.Message);
                // This redirect is relative to the current page path, unlike the ~/Issues route
                // used elsewhere, and it ends the request, so the lines after it do not run.
                Response.Redirect("ErrorPage.aspx");
                Console.WriteLine(caught.Message);
            }
                // _isprintHarm is set to true only inside the try, so a successful run always
                // takes this first branch.
                if (_isprintHarm)
                {
                    Session["isprintHarm"] = true;
                    Response.Redirect("~/PrintHarmonized");
                }
                else if (!_isprintHarm)
                {
                    if (!_isprintFinalReminder)
                    {
                        Session["isprintHarm"] = false;
                        Session["isprintFinalReminder"] = false;
                        Response.Redirect("~/PrintHarmonized");
                    }
                    else if (_isprintFinalReminder)
                    {
                        Session["isprintHarm"] = false;
                        Session["isprintFinalReminder"] = true;
                        Response.Redirect("~/PrintHarmonized");
                    }
                }
        }

        /// <summary>
        /// Prints a reminder for the single harm id in hfSelectedPayer: FR01 stores the notice day
        /// and clears both flags, any other type stores the notice type and sets the final-reminder
        /// flag, then the page redirects to PrintHarmonized.
        /// </summary>
        protected void BtnInitiateDemandNoticeAction_Click(object sender, EventArgs e)
        {
            bool hasIssues = false;
            if (string.IsNullOrWhiteSpace(hfSelectedPayer.Value)) return;
            var fetchPayeeArray = Convert.ToInt32(hfSelectedPayer.Value);
            try
            {
                var fetchPayeeArraytest = JsonConvert.DeserializeObject<string>(Convert.ToString(fetchPayeeArray));
                Console.WriteLine(fetchPayeeArraytest);
                var harmId = Convert.ToString(fetchPayeeArraytest);

                // The year is stored from SelectedValue here and from SelectedItem.Text in
                // BtnInitiateClickAction_Click; with BindTaxYearOnline both come from the same
                // Year column.
                Session["selectedYear"] = Ddltaxyear.SelectedValue;
                if (DdlNoticeType.SelectedValue == "FR01")
                {
                    // Session receives the integer itself here, while BtnInitiateClickAction_Click
                    // stores its string form, so readers of lblHarmID can see either type.
                    Session["lblHarmID"] = fetchPayeeArray;
                    Session["DdlNoticeDay"] = DdlNoticeDay.SelectedItem.Text;
                    _isprintHarm = false;
                    _isprintFinalReminder = false;
                }

                else
                {
                    Session["lblHarmID"] = fetchPayeeArray;
                    Session["DdlNoticeType"] = DdlNoticeType.SelectedValue;
                    _isprintHarm = false;
                    _isprintFinalReminder = true;
                }

            }
            catch (Exception caught)
            {
                var logger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName:"dbo").CreateLogger();
                hasIssues = true;
                logger.Fatal("Method: BtnInitiateDemandNoticeAction_Click; Page: ViewHarmReport thrown an error - " + caught.Message);
            }
            if (hasIssues)
            {
                Response.Redirect("~/Issues");
            }
                if (_isprintHarm)
                {
                    Session["isprintHarm"] = true;
                    Response.Redirect("~/PrintHarmonized");
                }
                else if (!_isprintHarm)
                {
                    if (!_isprintFinalReminder)
                    {
                        Session["isprintHarm"] = false;
                        Session["isprintFinalReminder"] = false;
                        Response.Redirect("~/PrintHarmonized");
                    }
                    else if (_isprintFinalReminder)
                    {
                        Session["isprintHarm"] = false;
                        Session["isprintFinalReminder"] = true;
                        Response.Redirect("~/PrintHarmonized");
                    }
                }
        }

        /// <summary>
        /// Fills the year list from api/SelectHarmGeneratedYear/{code} with TaxYear as text and
        /// value, binds the notice dropdowns, selects the first year, refreshes the summary, then
        /// disables the list so the year cannot be changed.
        /// </summary>
        private void BindTaxYearOnlineBefore()
        {
            var wrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            int instiCode = Convert.ToInt32(Session["InstitutionCode"]);
            var lsttax = wrapper.GetRemoteService<List<HarmonizedDl>>("api/SelectHarmGeneratedYear/" + instiCode);
            Ddltaxyear.DataSource = lsttax;
            Ddltaxyear.DataTextField = "TaxYear";
            Ddltaxyear.DataValueField = "TaxYear";
            Ddltaxyear.DataBind();
            BindNoticedDays();
            Ddltaxyear.SelectedIndex = 0;
            Ddltaxyear_SelectedIndexChanged(null, null);
            Ddltaxyear.Enabled = false;
        }
        /// <summary>
        /// Loads the distinct approved, non-deleted years for the institution, newest first, into
        /// the year list with TaxYearID as value and a placeholder at index 0.
        /// </summary>
        private void BindTaxYear()
        {
            string conStr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            using (SqlConnection sqlCon = new SqlConnection(conStr))
            {
                SqlCommand sqlCmd = new SqlCommand("SELECT DISTINCT TaxYearID, TaxYear FROM VwHarmonizedAssesGenerated WHERE IsDeleted = 0 AND IsApproved = 1 AND InstitutionCode = @InstitutionCode ORDER BY TaxYear desc");
                using (sqlCmd)
                {
                    sqlCmd.CommandType = System.Data.CommandType.Text;
                    sqlCmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                    sqlCmd.Connection = sqlCon;
                    sqlCon.Open();
                    // The reader is bound while the connection is open; DataBind reads every row
                    // before the connection is closed below.
                    Ddltaxyear.DataSource = sqlCmd.ExecuteReader();
                    Ddltaxyear.DataTextField = "TaxYear";
                    Ddltaxyear.DataValueField = "TaxYearID";
                    Ddltaxyear.DataBind();
                    // The placeholder's value is its text, which fails the integer parse in
                    // BindAllHarmAssGridView and so shows the "select valid year" message.
                    Ddltaxyear.Items.Insert(0, new ListItem("-- Select Assessment Year --"));
                    sqlCon.Close();
                }
            }
        }
        /// <summary>
        /// Binds every row for the server's current calendar year to the repeater, with no
        /// OncePrinted filter, and shows the count without thousands grouping.
        /// </summary>
        private void BindAllHarmAssGridViewOnlineDefault()
        {
            var wrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            int instiCode = Convert.ToInt32(Session["InstitutionCode"]);

            var year = DateTime.Now.Year.ToString();
            var lstharm = wrapper.GetRemoteService<List<HarmonizedDl>>("api/DisplayHarmonizedGenerated/" + instiCode + "/" + year);
            VwSumHarmonizedRepeater.DataSource = lstharm;
            VwSumHarmonizedRepeater.DataBind();
            LblMsg.Visible = false;

            var Total = lstharm.Count;
            Lblpayercount.Text = Total.ToString();
        }
        /// <summary>
        /// Binds the repeater from a direct query that sums Total per agent, reference number and
        /// harm id for the selected year and institution. The selected value is used as TaxYearID,
        /// matching the value field bound by BindTaxYear.
        /// </summary>
        private void BindAllHarmAssGridView()
        {
            int number;
            var _isNumber = Int32.TryParse(Ddltaxyear.SelectedValue, out number);
            // An unparsable year shows a red prompt and clears the repeater by binding it to null,
            // then stops before opening a connection.
            if (_isNumber == false)
            {
                LblMsg.Visible = true;
                LblMsg.Text = "Please select valid assessment tax year";
                LblMsg.ForeColor = Color.Red;
                VwSumHarmonizedRepeater.DataSource = null;
                VwSumHarmonizedRepeater.DataBind();
                return;
            }

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
            if (con.State == ConnectionState.Closed)
                con.Open();

            string QryDebt = @"
SELECT  VwHarmonizedAssesGenerated.AgentID ,
        VwHarmonizedAssesGenerated.AgentName ,
        VwHarmonizedAssesGenerated.HAssRefNo ,
        VwHarmonizedAssesGenerated.HarmID ,
        SUM(VwHarmonizedAssesGenerated.Total) AS Total
FROM    VwHarmonizedAssesGenerated
WHERE   TaxYearID = @TaxYearID
        AND InstitutionCode = @InstitutionCode
GROUP BY VwHarmonizedAssesGenerated.AgentID ,
        VwHarmonizedAssesGenerated.AgentName ,
        VwHarmonizedAssesGenerated.HAssRefNo ,
        VwHarmonizedAssesGenerated.HarmID;";

            SqlCommand cmd = new SqlCommand(QryDebt, con);
            cmd.Parameters.AddWithValue("@TaxYearID", number);
            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
            SqlDataAdapter adptr = new SqlDataAdapter(cmd);
            DataTable dt = new DataTable();
            adptr.Fill(dt);
            VwSumHarmonizedRepeater.DataSource = dt;
            VwSumHarmonizedRepeater.DataBind();
            LblMsg.Visible = false;
        }
        
        /// <summary>
        /// The returned status message is not used; failures already redirect inside
        /// SendMailsToPayers.
        /// </summary>
        protected void lblSendMail_Click(object sender, EventArgs e)
        {
            SendMailsToPayers();
        }

        /// <summary>
        /// Reads hfSelectedPayer as a JSON array of strings and queues one demand-notice job per
        /// entry, so '["U1","U2"]' queues two jobs. Success here means only that the jobs were
        /// queued.
        /// </summary>
        private MessageClass SendMailsToPayers()
        {
            var msg = new MessageClass();
            bool hasIssues = false;
            try
            {
                // An empty field returns a MessageClass with no status set; an empty array "[]"
                // does the same, because the loop never assigns a status.
                if (string.IsNullOrWhiteSpace(hfSelectedPayer.Value)) return msg;
                // This method expects a JSON array, while the two print buttons read the same
                // field as a single integer; a bare number such as "42" fails here and ends in the
                // Issues redirect.
                var selectedPayerUTINs = JsonConvert.DeserializeObject<List<string>>(hfSelectedPayer.Value);
                Console.WriteLine(selectedPayerUTINs);
                foreach (var item in selectedPayerUTINs)
                {
                    var payerUtin = Convert.ToString(item);
                    var instituCode = Convert.ToString(Session["InstitutionCode"]);
                    // Hangfire stores the method call with its argument values when the job is
                    // queued, so the notice is sent later on a worker, outside this request and
                    // its session.
                    BackgroundJob.Enqueue(() => ExceptionLogging.SendDemandNotice(instituCode, payerUtin.ToString()));
                    msg.StatusId = 1;
                    msg.StatusMessage = "Mail sent successfully";



                }

            }
            catch (Exception ex)
            {
                msg.StatusMessage = ex.Message;
                msg.StatusId = -1;
                Console.Write(ex.Message);
                var e = new Exception("Method:SendMailsToPayers; Page: ViewHarmReport - " + msg.StatusMessage);
                var logger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName:"dbo").CreateLogger();
                logger.Fatal(e.ToString());
                hasIssues = true;
            }
            if (hasIssues)
            {
                Response.Redirect("~/Issues");
            }
            return msg;
        }

        /// <summary>
        /// Copies the chosen LGA id into the hidden field, where CmbsMdaServicePathByLgaId and
        /// AssmtVsPaymentGraphServiceMin read it as the last address segment.
        /// </summary>
        protected void DdlLga_SelectedIndexChanged(object sender, EventArgs e)
        {
            DisplayDecider.Value = DdlLga.SelectedValue.Trim();
        }
    }
}
