/*
 * Serves a page that re-shows notices already printed once: on first load it checks the session's
 * institution code and status flag, fills and locks the tax-year list, then fetches several
 * summaries from the remote web API and writes counts and totals into labels. Every summary call
 * keeps only records whose OncePrinted is true. Row commands and the two button handlers put the
 * chosen id, year and notice choice into session, then redirect to ~/PrintHarmonized. The session
 * keys isprintHarm and isprintFinalReminder tell that page which print to produce. Failures are
 * logged to the SQL "Logs" table and send the user to ~/Issues.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using Zaldetor.Core.Entity;
using System.Data.SqlClient;
using System.Configuration;

using Newtonsoft.Json;

using Serilog;
using ConsolidatedBillingSystem;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.ErrorLog;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{

    public partial class PrintHarmonizedReportReprintView : Page
    {


        /// <summary>
        /// Built from the "conStr" connection string each time a page instance is created, so a
        /// missing entry makes page construction throw.
        /// </summary>
        readonly SqlConnection _con =
        new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

        /// <summary>
        /// A new page instance serves each request, so both flags start false and are set only by
        /// the handler that runs in the same request. Together they pick the redirect branch: harm
        /// true means the harmonized print, both false means the FR01 reminder, and final-reminder
        /// true means another notice type.
        /// </summary>
        bool _isprintHarm;
        bool _isprintFinalReminder;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The lists and labels are filled only on the first GET; postbacks such as row
            // commands leave them as they are.
            if (!IsPostBack)
            {
                // Convert.ToString on a missing session entry gives an empty string, which the
                // check below turns into a redirect to ~/Start.
                lbl_InstitutionCode.Text = SessionNullChecker.ObjectToString(Convert.ToString(Session["InstitutionCode"]));
                LblMsg.Visible = false;

                if (string.IsNullOrEmpty(lbl_InstitutionCode.Text))
                {
                    // Response.Redirect with its default arguments ends the request, so the status
                    // check below never runs without an institution code.
                    Response.Redirect("~/Start");
                }


                // Both sides are compared as strings, so the session value must match the
                // configured status's ToString form exactly.
                var UIValidator = Convert.ToString(Session["HarmonizedStatus"]);
                var gv = Global.Configs.HarmonizedStatus;

                if (UIValidator == Convert.ToString(gv))
                {
                    BindTaxYearOnline();
                }
                else
                {
                    Response.Redirect("~/AccessDenied");
                }

            }

        }


        /// <summary>
        /// Runs the whole first-load chain: tax years, then the summary labels through
        /// Ddltaxyear_SelectedIndexChanged, then the notice-day and notice-type lists.
        /// BindAllHarmAssGridViewOnline has no catch of its own, so its exceptions end up here.
        /// </summary>
        private void BindTaxYearOnline()
        {
            bool isThereError = false;
            try
            {

                var cmd = new SqlCommand("BindTaxYear") { CommandType = CommandType.StoredProcedure };

                // Reads through StoreProcedureHandler with Constants.Conn, whereas the notice
                // lists use DbUtils.
                var ds = StoreProcedureHandler.SqlSelectDataSet(cmd, Constants.Conn);

                Ddltaxyear.DataSource = ds;
                Ddltaxyear.DataTextField = "Year";
                Ddltaxyear.DataValueField = "Year";
                Ddltaxyear.DataBind();
                // Selects the second row, so with rows A, B, C the page shows B. With fewer than
                // two rows the setter throws ArgumentOutOfRangeException, which the catch logs
                // before redirecting to ~/Issues.
                Ddltaxyear.SelectedIndex = 1;
                // Calls the handler directly to load the summaries for the chosen year; the
                // handler ignores its arguments, so nulls are enough.
                Ddltaxyear_SelectedIndexChanged(null, null);
                // Disabled so the year set above stays fixed. This means the SelectedIndexChanged
                // handler runs only through the direct call above.
                Ddltaxyear.Enabled = false;
                BindNoticedDays();

            }
            catch (Exception ex)
            {
                // autoCreateSqlTable is false, so the "Logs" table must already exist in the
                // Constants.Conn database for the entry to be written.
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                    .CreateLogger();
                var zMessage = ex.Output();
                log.Fatal("An Exception Error as occurred in an Application Url (ServiceScheduler) with the following details : - " + zMessage);
                isThereError = true;
            }
            // The redirect sits after the try, so the catch cannot intercept the abort that
            // Response.Redirect raises. A redirect raised inside a callee still passes through
            // this catch, which logs it before the abort goes on.
            if (isThereError) { Response.Redirect("~/Issues"); }

        }



        /// <summary>
        /// Fills the payer count, assessed, paid and balance labels from the
        /// DisplayHarmonizedGenerated endpoint. It then calls the four helpers in a fixed order,
        /// and because SumHarmEstimate runs last, its count is what LblAssItem finally shows.
        /// </summary>
        private void BindAllHarmAssGridViewOnline()
        {
            var httpSvcWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);

            // A null session value converts to 0, while non-numeric text throws FormatException.
            var mdacode = Convert.ToInt32(Session["InstitutionCode"]);
            int taxYear;
            // TryParse only checks that the year is an integer; the URL uses the selected text
            // itself. On failure, LblMsg is shown and none of the labels or helpers below are
            // updated.
            if (!int.TryParse(Ddltaxyear.SelectedValue, out taxYear))
            {
                LblMsg.Visible = true;
                return;
            }
            var data = httpSvcWrapper.GetRemoteService<List<HarmonizedDl>>("api/DisplayHarmonizedGenerated/" + mdacode + "/" + Ddltaxyear.SelectedValue.Trim(), null);
            // Filtering before counting and summing means records never printed are left out of
            // every figure; a null response would throw here.
            var lst = data.Where(x => x.OncePrinted).ToList();
            var sortedList = new List<HarmonizedDl>();
            LblMsg.Visible = false;

            var count = lst.Count;

            // The same count goes to both labels. "N0" adds group separators with no decimals, so
            // 1234 shows as "1,234" under an en-US culture.
            Lblpayercount.Text = Convert.ToInt32(count).ToString("N0");

            LblAssItem.Text = Convert.ToInt32(count).ToString("N0");

            // These sums use only the OncePrinted records. "N" formats them with two decimals, so
            // 1234.5 becomes "1,234.50" under an en-US culture.
            var balances = lst.Sum(x => x.OutStandingLiabilities);
            var paidsum = lst.Sum(x => x.AmountPaid);
            var sumest = lst.Sum(x => x.TotalLiabilities);

            LblAssAmt.Text = sumest.ToString("N");

            LblPayAmt.Text = paidsum.ToString("N");

            Lblbalances.Text = balances.ToString("N");


            DisplayAmtPaidCount();
            DisplayUnAmtPaidCount();

            BindAllHarmAssGridViewOnlineCount();
            SumHarmEstimate();
        }



        /// <summary>
        /// Shows the paid count from the first OncePrinted row of the CountAsstHarmSumAmtPaid
        /// endpoint. When no such row comes back, LblPayItem keeps its previous text.
        /// </summary>
        private void DisplayAmtPaidCount()
        {
            bool isThereError = false;
            try
            {
                var httpSvcWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);

                var mdacode = Convert.ToInt32(Session["InstitutionCode"]);

                int taxYear;
                if (!int.TryParse(Ddltaxyear.SelectedValue, out taxYear))
                {
                    LblMsg.Visible = true;
                    // Returning inside the try skips the catch and the redirect, leaving only
                    // LblMsg shown.
                    return;
                }

                var data = httpSvcWrapper.GetRemoteService<List<HarmonizedDl>>("api/CountAsstHarmSumAmtPaid/" + mdacode + "/" + Ddltaxyear.SelectedValue, null);
                var sumlist = data.Where(x => x.OncePrinted).ToList();
                var sum = sumlist.FirstOrDefault();
                if (sum != null)
                {
                    // The value is converted through its string form, so text that is not a whole
                    // number throws and takes the catch path to ~/Issues.
                    LblPayItem.Text = Convert.ToInt32(sum.AmountPaidCount.ToString()).ToString("N0");
                }

            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                    .CreateLogger();

                var zMessage = ex.Output();

                log.Fatal("An Exception Error as occurred in an Application Url (ServiceScheduler) with the following details : - " + zMessage);

                isThereError = true;
            }
            if (isThereError) { Response.Redirect("~/Issues"); }
        }


        /// <summary>
        /// Mirrors DisplayAmtPaidCount against the CountAsstHarmSumAmtUnPaid endpoint and reads the
        /// same AmountPaidCount field, writing it to Lblbalancount.
        /// </summary>
        private void DisplayUnAmtPaidCount()
        {
            bool isThereError = false;
            try
            {
                var httpSvcWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);

                var mdacode = Convert.ToInt32(Session["InstitutionCode"]);

                int taxYear;
                if (!int.TryParse(Ddltaxyear.SelectedValue, out taxYear))
                {
                    LblMsg.Visible = true;
                    return;
                }

                var data = httpSvcWrapper.GetRemoteService<List<HarmonizedDl>>("api/CountAsstHarmSumAmtUnPaid/" + mdacode + "/" + Ddltaxyear.SelectedValue, null);
                var sumlist = data.Where(x => x.OncePrinted).ToList();
                var sum = sumlist.FirstOrDefault();
                if (sum != null)
                {
                    Lblbalancount.Text = Convert.ToInt32(sum.AmountPaidCount.ToString()).ToString("N0");
                }

            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                    .CreateLogger();

                var zMessage = ex.Output();

                log.Fatal("An Exception Error as occurred in an Application Url (ServiceScheduler) with the following details : - " + zMessage);

                isThereError = true;
            }
            if (isThereError) { Response.Redirect("~/Issues"); }
        }


        /// <summary>
        /// Counts the OncePrinted rows of the DisplaySumaryOfHarmGenerated endpoint and stores that
        /// count in LblAgencycount.
        /// </summary>
        private void BindAllHarmAssGridViewOnlineCount()
        {
            bool isThereError = false;
            try
            {
                var httpSvcWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);

                var mdacode = Convert.ToInt32(Session["InstitutionCode"]);

                int taxYear;
                if (!int.TryParse(Ddltaxyear.SelectedValue, out taxYear))
                {
                    LblMsg.Visible = true;
                    return;
                }

                var data = httpSvcWrapper.GetRemoteService<List<HarmonizedDl>>("api/DisplaySumaryOfHarmGenerated/" + mdacode + "/" + Ddltaxyear.SelectedValue, null);
                var lst = data.Where(x => x.OncePrinted).ToList();
                var sortedList = new List<HarmonizedDl>();

                var balances = lst.Sum(x => x.OutStandingLiabilities);
                var paidsum = lst.Sum(x => x.AmountPaid);
                var sumest = lst.Sum(x => x.TotalLiabilities);

                var count = lst.Count;

                LblAgencycount.Text = Convert.ToInt32(count).ToString("N0");
                // The label is hidden right after being set, so it holds the count without showing
                // it.
                LblAgencycount.Visible = false;

                LblMsg.Visible = false;

            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                    .CreateLogger();

                var zMessage = ex.Output();

                log.Fatal("An Exception Error as occurred in an Application Url (ServiceScheduler) with the following details : - " + zMessage);

                isThereError = true;
            }
            if (isThereError) { Response.Redirect("~/Issues"); }

        }

        /// <summary>
        /// Queries DisplaySumHarmEstimate and writes its OncePrinted row count to LblAssItem,
        /// replacing the count set earlier in BindAllHarmAssGridViewOnline.
        /// </summary>
        private void SumHarmEstimate()
        {
            bool isThereError = false;
            try
            {
                var httpSvcWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);

                var mdacode = Convert.ToInt32(Session["InstitutionCode"]);

                int taxYear;
                var isValidYear = int.TryParse(Ddltaxyear.SelectedValue, out taxYear);

                // Stored before the year is validated, so even a non-numeric selection reaches
                // session under "lblDdlTaxYear".
                Session["lblDdlTaxYear"] = Ddltaxyear.SelectedValue;
                if (!isValidYear)
                {
                    LblMsg.Visible = true;
                    return;
                }

                var data = httpSvcWrapper.GetRemoteService<List<HarmonizedDl>>("api/DisplaySumHarmEstimate/" + mdacode + "/" + Ddltaxyear.SelectedValue, null);

                var lst = data.Where(x => x.OncePrinted).ToList();

                var sortedList = new List<HarmonizedDl>();

                var balances = lst.Sum(x => x.OutStandingLiabilities);
                var paidsum = lst.Sum(x => x.AmountPaid);
                var sumest = lst.Sum(x => x.TotalLiabilities);

                var count = lst.Count;

                LblAssItem.Text = Convert.ToInt32(count).ToString("N0");

                LblMsg.Visible = false;

            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                    .CreateLogger();

                var zMessage = ex.Output();

                log.Fatal("An Exception Error as occurred in an Application Url (ServiceScheduler) with the following details : - " + zMessage);

                isThereError = true;
            }
            if (isThereError) { Response.Redirect("~/Issues"); }
        }


        protected void Ddltaxyear_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindAllHarmAssGridViewOnline();
        }


        /// <summary>
        /// Leaves this page for ~/ViewHarmReport without touching any session values.
        /// </summary>
        protected void Btnreset_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/ViewHarmReport");
        }



        /// <summary>
        /// Handles a repeater row's "ViewDetails" or "Reminder" command, saving the row id and
        /// choice in session and then redirecting.
        /// </summary>
        protected void VwSumHarmonizedRepeater_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            bool isThereError = false;
            // Converted before the try, so a non-numeric CommandArgument throws FormatException
            // without being logged here.
            var encryptedIdUrl = Convert.ToInt32(e.CommandArgument);
            Session["selectedYear"] = Ddltaxyear.SelectedValue.Trim();

            try
            {
                // With any other command name neither flag is set, so the both-false redirect
                // below is taken with lblHarmID left as it was.
                if (e.CommandName.Equals("ViewDetails"))
                {
                    Session["lblHarmID"] = encryptedIdUrl;
                    _isprintHarm = true;
                }
                else if (e.CommandName.Equals("Reminder"))
                {
                    // For FR01 the chosen notice-day text is saved and both flags stay false. Any
                    // other notice type saves its code and sets the final-reminder flag.
                    if (DdlNoticeType.SelectedValue == "FR01")
                    {
                        Session["lblHarmID"] = encryptedIdUrl;
                        Session["DdlNoticeDay"] = DdlNoticeDay.SelectedItem.Text;
                        _isprintHarm = false;
                        _isprintFinalReminder = false;
                    }
                    else
                    {
                        Session["lblHarmID"] = encryptedIdUrl;
                        Session["DdlNoticeType"] = DdlNoticeType.SelectedValue;
                        _isprintHarm = false;
                        _isprintFinalReminder = true;
                    }
                }
            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                    .CreateLogger();

                var zMessage = ex.Output();

                log.Fatal("An Exception Error as occurred in an Application Url (ServiceScheduler) with the following details : - " + zMessage);

                isThereError = true;
            }
            if (isThereError) { Response.Redirect("~/Issues"); }

            // Only one branch can run, since each redirect ends the request. The harm branch sets
            // only isprintHarm, so any isprintFinalReminder value from an earlier request stays in
            // session.
            if (_isprintHarm)
            {
                Session["isprintHarm"] = true;
                Response.Redirect("~/PrintHarmonized");
                return;
            }
            if (!_isprintHarm && !_isprintFinalReminder)
            {
                Session["isprintHarm"] = false;
                Session["isprintFinalReminder"] = false;
                Response.Redirect("~/PrintHarmonized");
                return;
            }
            if (!_isprintHarm && _isprintFinalReminder)
            {
                Session["isprintHarm"] = false;
                Session["isprintFinalReminder"] = true;
                Response.Redirect("~/PrintHarmonized");
                return;
            }
        }




        /// <summary>
        /// Sets each repeater row's status labels and link buttons. A row whose LblOncePrinted text
        /// is "False" gets the fail label, and the links are enabled only while the session status
        /// matches the configured one. The returned MessageClass is a new instance that the loop
        /// never changes.
        /// </summary>
        MessageClass Statusflag()
        {
            var mclass = new MessageClass();
            // The walk covers the Items collection as it stands at each call, so rows already
            // handled are set again. A row without one of these controls makes FindControl return
            // null, and the property set then throws.
            foreach (RepeaterItem item in VwSumHarmonizedRepeater.Items)
            {
                var lblGudStatus = (Label)item.FindControl("lblGudStatus");
                var lblFailStatus = (Label)item.FindControl("lblFailStatus");

                var lblVwDetails = (LinkButton)item.FindControl("lblVwDetails");
                var lblPrintReminder = (LinkButton)item.FindControl("lblPrintReminder");

                var LblOncePrinted = (Label)item.FindControl("LblOncePrinted");

                var UIValidator = SessionNullChecker.ObjectToString(Session["HarmonizedStatus"]);
                var gv = Global.Configs.HarmonizedStatus;

                lblFailStatus.Visible = false;
                lblGudStatus.Visible = false;

                // "False" is how a false bool prints, and the match is case-sensitive, so any
                // other text, including empty, shows the good-status label.
                if (LblOncePrinted.Text == "False")
                {
                    lblFailStatus.Visible = true;
                    lblGudStatus.Visible = false;
                }
                else
                {
                    lblFailStatus.Visible = false;
                    lblGudStatus.Visible = true;
                }



                if (UIValidator == Convert.ToString(gv))
                {
                    lblVwDetails.Enabled = true;
                    lblPrintReminder.Enabled = true;
                }
                else
                {
                    lblVwDetails.Enabled = false;
                    lblPrintReminder.Enabled = false;
                }
            }
            return mclass;
        }


        /// <summary>
        /// Fills the notice-day list (text from "Days", value from "SN") and selects its first row,
        /// then chains to BindNoticedTypes.
        /// </summary>
        private void BindNoticedDays()
        {
            bool isThereError = false;
            try
            {
                var cmd = new SqlCommand("BindNoticedDays") { CommandType = CommandType.StoredProcedure };

                var ds = DbUtils.SqlSelectDataSet(cmd);

                DdlNoticeDay.DataSource = ds;
                DdlNoticeDay.DataTextField = "Days";
                DdlNoticeDay.DataValueField = "SN";
                DdlNoticeDay.DataBind();
                // Setting index 0 on an empty result throws, which is logged and redirects to
                // ~/Issues.
                DdlNoticeDay.SelectedIndex = 0;

                BindNoticedTypes();    

            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                    .CreateLogger();
                var zMessage = ex.Output();
                log.Fatal("An Exception Error as occurred in an Application Url (ServiceScheduler) with the following details : - " + zMessage);
                isThereError = true;
            }
            if (isThereError) { Response.Redirect("~/Issues"); }

        }

        /// <summary>
        /// Fills the notice-type list with "Description" as the text and "PrCode" as the value. The
        /// handlers compare that value with "FR01".
        /// </summary>
        private void BindNoticedTypes()
        {
            bool isThereError = false;
            try
            {
                var cmd = new SqlCommand("BindNoticedTypes") { CommandType = CommandType.StoredProcedure };

                var ds = DbUtils.SqlSelectDataSet(cmd);

                DdlNoticeType.DataSource = ds;
                DdlNoticeType.DataTextField = "Description";
                DdlNoticeType.DataValueField = "PrCode";
                DdlNoticeType.DataBind();
                DdlNoticeType.SelectedIndex = 0;

            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                    .CreateLogger();
                var zMessage = ex.Output();
                log.Fatal("An Exception Error as occurred in an Application Url (ServiceScheduler) with the following details : - " + zMessage);
                isThereError = true;
            }
            if (isThereError) { Response.Redirect("~/Issues"); }

        }



        /// <summary>
        /// Builds the absolute ReprintNoticeAjax URL from the configured base, the institution
        /// code, the trimmed year and the user id. For code 12, year Y and user u, it ends in
        /// ".../12/Y/u".
        /// </summary>
        protected string CmbsMdaServicePath
        {
            get
            {
                bool isThereError = false;
                string mdaPath = "";
                try
                {
                    // A missing InstitutionCode becomes null through the ?. operator, and
                    // concatenation turns that null into an empty segment.
                    mdaPath = Global.Configs.ZaldetorWebUrl + "api/DisplayHarmonizedGeneratedReprintNoticeAjax/"
                    + Session["InstitutionCode"]?.ToString() + "/" + Ddltaxyear.SelectedValue.Trim() + "/" + SessionNullChecker.ObjectToString(Session["UserID"]);
                }
                catch (Exception ex)
                {
                    var log = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                        .CreateLogger();
                    var zMessage = ex.Output();
                    log.Fatal("An Exception Error as occurred in an Application Url (ServiceScheduler) with the following details : - " + zMessage);
                    isThereError = true;
                }
                if (isThereError) { Response.Redirect("~/Issues"); }

                return mdaPath;
            }
        }


        /// <summary>
        /// Runs for each bound repeater item and re-applies Statusflag. On failure it records the
        /// message and StatusId -1 in msgCls before logging and redirecting.
        /// </summary>
        protected void VwSumHarmonizedRepeater_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            bool isThereError = false;
            var msgCls = new MessageClass();
            try
            {
                msgCls = Statusflag();


            }
            catch (Exception ex)
            {
                msgCls.StatusMessage = ex.Message;
                msgCls.StatusId = -1;

                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                    .CreateLogger();
                var zMessage = ex.Output();
                log.Fatal("An Exception Error as occurred in an Application Url (ServiceScheduler) with the following details : - " + zMessage);

                isThereError = true;
            }
            if (isThereError) { Response.Redirect("~/Issues"); }
        }


        /// <summary>
        /// Takes the payer id that the page put in hfSelectedPayer and opens the harmonized print
        /// for it.
        /// </summary>
        protected void BtnInitiateClickAction_Click(object sender, EventArgs e)
        {
            bool isThereError = false;
            // An empty hidden field ends the handler quietly, without a redirect.
            if (string.IsNullOrWhiteSpace(hfSelectedPayer.Value))
                return;
            // Converted outside the try, so non-numeric text in the field throws FormatException
            // without being logged.
            int selectedId = Convert.ToInt32(hfSelectedPayer.Value);
            if (string.IsNullOrWhiteSpace(Convert.ToString(selectedId)))
                return;

            try
            {
                // The id's digits are read as JSON into a string, and that string, not the int, is
                // what goes into lblHarmID.
                string encryptedIdUrl = JsonConvert.DeserializeObject<string>(Convert.ToString(selectedId));
                Console.WriteLine(encryptedIdUrl);
                string encryptedId = Convert.ToString(encryptedIdUrl);

                var selectedYr = Ddltaxyear.SelectedItem.Text;

                Session["lblHarmID"] = encryptedId;
                Session["selectedYear"] = selectedYr;
                // After a successful try this flag is true, so the first branch below is the one
                // taken.
                _isprintHarm = true;
            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                    .CreateLogger();
                var zMessage = ex.Output();
                log.Fatal("An Exception Error as occurred in an Application Url (ServiceScheduler) with the following details : - " + zMessage);
                isThereError = true;
            }
            if (isThereError) { Response.Redirect("~/Issues"); }

            if (_isprintHarm)
            {
                Session["isprintHarm"] = true;
                Response.Redirect("~/PrintHarmonized");
                return;
            }
            if (!_isprintHarm && !_isprintFinalReminder)
            {
                Session["isprintHarm"] = false;
                Session["isprintFinalReminder"] = false;
                Response.Redirect("~/PrintHarmonized");
                return;
            }
            if (!_isprintHarm && _isprintFinalReminder)
            {
                Session["isprintHarm"] = false;
                Session["isprintFinalReminder"] = true;
                Response.Redirect("~/PrintHarmonized");
                return;
            }
        }


        /// <summary>
        /// Uses the payer id from hfSelectedPayer to open a reminder or other notice, chosen by
        /// DdlNoticeType as in the repeater's "Reminder" command.
        /// </summary>
        protected void BtnInitiateDemandNoticeAction_Click(object sender, EventArgs e)
        {
            bool isThereError = false;
            if (string.IsNullOrWhiteSpace(hfSelectedPayer.Value))
                return;
            int selectedId = Convert.ToInt32(hfSelectedPayer.Value);
            if (string.IsNullOrWhiteSpace(Convert.ToString(selectedId)))
                return;

            try
            {
                string encryptedIdUrl = JsonConvert.DeserializeObject<string>(Convert.ToString(selectedId));
                Console.WriteLine(encryptedIdUrl);
                string encryptedId = Convert.ToString(encryptedIdUrl);

                var selectedYr = Ddltaxyear.SelectedItem.Text;

                Session["selectedYear"] = selectedYr;
                // Unlike BtnInitiateClickAction_Click, this stores the int id in lblHarmID. FR01
                // saves the notice-day text with both flags false, and other types save the notice
                // code with the final-reminder flag set.
                if (DdlNoticeType.SelectedValue == "FR01")
                {
                    Session["lblHarmID"] = selectedId;
                    Session["DdlNoticeDay"] = DdlNoticeDay.SelectedItem.Text;
                    _isprintHarm = false;
                    _isprintFinalReminder = false;
                }
                else
                {
                    Session["lblHarmID"] = selectedId;
                    Session["DdlNoticeType"] = DdlNoticeType.SelectedValue;
                    _isprintHarm = false;
                    _isprintFinalReminder = true;
                }
            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                    .CreateLogger();
                isThereError = true;
                var zMessage = ex.Output();
                log.Fatal("An Exception Error as occurred in an Application Url (ServiceScheduler) with the following details : - " + zMessage);
            }
            if (isThereError) { Response.Redirect("~/Issues"); }

            if (_isprintHarm)
            {
                Session["isprintHarm"] = true;
                Response.Redirect("~/PrintHarmonized");
                return;
            }
            if (!_isprintHarm && !_isprintFinalReminder)
            {
                Session["isprintHarm"] = false;
                Session["isprintFinalReminder"] = false;
                Response.Redirect("~/PrintHarmonized");
                return;
            }
            if (!_isprintHarm && _isprintFinalReminder)
            {
                Session["isprintHarm"] = false;
                Session["isprintFinalReminder"] = true;
                Response.Redirect("~/PrintHarmonized");
                return;
            }

        }





    }
}
