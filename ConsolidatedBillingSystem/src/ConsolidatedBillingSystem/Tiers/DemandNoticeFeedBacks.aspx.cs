/*
 * Shows the signed-in institution's harmonized records for the current tax year, with totals over
 * the records already printed, and runs a stored procedure for each row the user checks. On first
 * load the year list is filled and its change handler is called directly, so one remote call
 * through HttpServiceWrapper binds the repeater and totals, then three more calls fill the paid,
 * unpaid and estimate counts. Session carries the institution code, user ids and selections
 * between requests. Most failures are logged to the database through Serilog and then send the
 * user to the Issues page.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Zaldetor.DataAccess;
using Zaldetor.DataAccess.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Newtonsoft.Json;
using System.Linq;
using System.Data;
using System.Web.Services;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Configuration;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;
using Hangfire;
using Serilog;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class DemandNoticeFeedBacks : System.Web.UI.Page
    {
        
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
       public DataTable TableData = new DataTable();
        private SqlCommand _cmd;
        private string _str;

        /// <summary>
        /// The label is filled only on the first request, but the empty check runs on every
        /// request, postbacks included, so a session without an institution code always ends on the
        /// Start page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The session value is turned into a string before SessionNullChecker sees it, so
                // a missing session key reaches the checker as an empty string.
                lbl_InstitutionCode.Text = SessionNullChecker.ObjectToString(Convert.ToString(Session["InstitutionCode"]));
                BindTaxYearOnline();
                LblMsg.Visible = false;
            }

            if (string.IsNullOrWhiteSpace(lbl_InstitutionCode.Text))
            {
                // Response.Redirect(string) ends the response at once, so nothing after this line
                // runs for a request that is redirected here.
                Response.Redirect("~/Start");
            }
        }


        /// <summary>
        /// The loop starts at 0 and stops when i drops below 0, so it runs once and adds only the
        /// current year; for 2024 the list holds just "2024". The list is then disabled, so that
        /// year is the only one the page ever shows.
        /// </summary>
        private void BindTaxYearOnline()
        {
            var year = DateTime.Today.Year;
            for (int i = 0; i >= 0; i--)
            {
                Ddltaxyear.Items.Add((year - i).ToString());
            }

            Ddltaxyear.SelectedIndex = 0;
            // The handler is called by hand with null arguments, because setting SelectedIndex in
            // code does not raise the change event; this is what loads the data on first visit.
            Ddltaxyear_SelectedIndexChanged(null, null);

            Ddltaxyear.Enabled = false;
        }

        /// <summary>
        /// Binds the repeater and the totals, then calls the three count methods in a fixed order.
        /// There is no try block here, so an exception from the remote call leaves this method
        /// unhandled.
        /// </summary>
        private void BindAllHarmAssGridViewOnline()
        {
            var cmbs = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
            var MDAInstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);

            // A year that does not parse as an integer shows LblMsg and skips every later call,
            // including the three count methods.
            if (!Int32.TryParse(Ddltaxyear.SelectedValue, out _))
            {
                LblMsg.Visible = true;
                return;
            }
            // The repeater gets the full list, printed or not, while every total below uses only
            // records whose OncePrinted is true.
            var allHarmGenList = cmbs.GetRemoteService<List<HarmonizedDl>>("api/DisplayHarmonizedGenerated/" + MDAInstitutionCode + "/" + Ddltaxyear.SelectedValue.Trim());
            //filter display
            var filterAllHarmGenList = allHarmGenList.Where(x => x.OncePrinted == true).ToList();
            var filterGenerateHarmFailList = new List<HarmonizedDl>();
            VwSumHarmonizedRepeater.DataSource = allHarmGenList;
            VwSumHarmonizedRepeater.DataBind();
            LblMsg.Visible = false;

            //Assessed Amt
            int payerNo = filterAllHarmGenList.Count();
            // With three records returned and two of them printed, both labels show "2".
            // SumHarmEstimate runs last and sets LblAssItem again from its own endpoint, so its
            // count is the one the user finally sees.
            Lblpayercount.Text = string.Format("{0:n0}", Convert.ToInt32(payerNo));
            LblAssItem.Text = string.Format("{0:n0}", Convert.ToInt32(payerNo));

            // "N" formatting follows the server culture; printed liabilities of 100 and 250 give
            // LblAssAmt "350.00" under an invariant culture.
            decimal balances = filterAllHarmGenList.Sum(x => x.OutStandingLiabilities);
            decimal amtPaid = filterAllHarmGenList.Sum(x => x.AmountPaid);
            decimal total = filterAllHarmGenList.Sum(x => x.TotalLiabilities);

            LblAssAmt.Text = total.ToString("N");
            LblPayAmt.Text = amtPaid.ToString("N");
            Lblbalances.Text = balances.ToString("N");
            //Sum
            DisplayAmtPaidCount();
            DisplayUnAmtPaidCount();
            BindAllHarmAssGridViewOnlineCount();
            SumHarmEstimate();
        }

        /// <summary>
        /// Reads the paid count from the first printed entry the service returns. If no entry is
        /// printed, LblPayItem keeps its earlier text.
        /// </summary>
        private void DisplayAmtPaidCount()
        {
            bool go = false;
            try
            {
                var cmbs = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
                int MDAInstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);

                if (!Int32.TryParse(Ddltaxyear.SelectedValue, out _))
                {
                    LblMsg.Visible = true;
                    return;
                }

                var PayersAssSumList = cmbs.GetRemoteService<List<HarmonizedDl>>("api/CountAsstHarmSumAmtPaid/" + MDAInstitutionCode + "/" + Ddltaxyear.SelectedValue);
                var FilterPayersList = PayersAssSumList.Where(x => x.OncePrinted == true).FirstOrDefault();
                if (FilterPayersList != null)
                {
                    LblPayItem.Text = string.Format("{0:n0}", Convert.ToInt32(FilterPayersList.AmountPaidCount.ToString()));
                }


            }
            catch (Exception ex)
            {
                // Each catch in this class builds a new Serilog logger that writes to the dbo.Logs
                // table at every level and records the message as Fatal.
                var callLog = new LoggerConfiguration()
               .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                   tableName: "Logs",
                   schemaName: "dbo",
                   restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose
                   );

                var logger = callLog.CreateLogger();

                logger.Fatal("Method: DisplayAmtPaidCount; Page: ViewHarmReport thrown an error - " + ex.Message);
                go = true;
            }

            // The redirect sits after the catch rather than inside the try, because
            // Response.Redirect ends the request by throwing, and a catch of Exception would
            // otherwise trap that.
            if (go)
            {
                Response.Redirect("~/Issues");
            }

        }

        /// <summary>
        /// Same flow as DisplayAmtPaidCount but against the unpaid endpoint. The count still comes
        /// from the AmountPaidCount field, and it is written to Lblbalancount.
        /// </summary>
        private void DisplayUnAmtPaidCount()
        {
            bool go = false;
            try
            {
                var cmbs = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
                int MDAInstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);

                if (!Int32.TryParse(Ddltaxyear.SelectedValue, out _))
                {
                    LblMsg.Visible = true;
                    return;
                }

                var PayersAssSumList = cmbs.GetRemoteService<List<HarmonizedDl>>("api/CountAsstHarmSumAmtUnPaid/" + MDAInstitutionCode + "/" + Ddltaxyear.SelectedValue);
                var FilterPayersList = PayersAssSumList.Where(x => x.OncePrinted == true).FirstOrDefault();
                if (FilterPayersList != null)
                {
                    Lblbalancount.Text = string.Format("{0:n0}", Convert.ToInt32(FilterPayersList.AmountPaidCount.ToString()));
                }

            }
            catch (Exception ex)
            {
                var callLog = new LoggerConfiguration()
               .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                   tableName: "Logs",
                   schemaName: "dbo",
                   restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose
                   );

                var logger = callLog.CreateLogger();

                logger.Fatal("Method: DisplayUnAmtPaidCount; Page: ViewHarmReport thrown an error - " + ex.Message);
                go = true;
            }

            if (go)
            {
                Response.Redirect("~/Issues");
            }

        }
        /// <summary>
        /// Counts printed records from the summary endpoint into LblAgencycount, then hides that
        /// label, so the count never shows on screen.
        /// </summary>
        private void BindAllHarmAssGridViewOnlineCount()
        {
            bool go = false;
            try
            {
                var cmbs = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
                int MDAInstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                if (!Int32.TryParse(Ddltaxyear.SelectedValue, out _))
                {
                    LblMsg.Visible = true;
                    return;
                }
                var allHarmGenList = cmbs.GetRemoteService<List<HarmonizedDl>>("api/DisplaySumaryOfHarmGenerated/" + MDAInstitutionCode + "/" + Ddltaxyear.SelectedValue);
                //filter display
                var filterAllHarmGenList = allHarmGenList.Where(x => x.OncePrinted == true).ToList();
                var filterGenerateHarmFailList = new List<HarmonizedDl>();

                //Assessed Amt
                decimal balances = filterAllHarmGenList.Sum(x => x.OutStandingLiabilities);
                decimal amtPaid = filterAllHarmGenList.Sum(x => x.AmountPaid);
                decimal total = filterAllHarmGenList.Sum(x => x.TotalLiabilities);

                Int32 payerNo = filterAllHarmGenList.Count();
                LblAgencycount.Text = string.Format("{0:n0}", Convert.ToInt32(payerNo));

                LblAgencycount.Visible = false;
                LblMsg.Visible = false;
            }
            catch (Exception ex)
            {
                var callLog = new LoggerConfiguration()
                .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                    tableName: "Logs",
                    schemaName: "dbo",
                    restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose
                    );

                var logger = callLog.CreateLogger();

                logger.Fatal("Method: BindAllHarmAssGridViewOnlineCount; Page: ViewHarmReport thrown an error - " + ex.Message);
                go = true;
            }

            if (go)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// The selected year goes into Session["lblDdlTaxYear"] before it is validated, so the
        /// session holds the raw value even when the year fails to parse.
        /// </summary>
        private void SumHarmEstimate()
        {
            bool go = false;
            try
            {
                var cmbs = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
                int MDAInstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);

                Session["lblDdlTaxYear"] = (Ddltaxyear.SelectedValue);
                if (!Int32.TryParse(Ddltaxyear.SelectedValue, out _))
                {
                    LblMsg.Visible = true;
                    return;
                }

                var allHarmGenList = cmbs.GetRemoteService<List<HarmonizedDl>>("api/DisplaySumHarmEstimate/" + MDAInstitutionCode + "/" + Ddltaxyear.SelectedValue);
                //filter Once Printed
                var filterAllHarmGenList = allHarmGenList.Where(x => x.OncePrinted == true).ToList();
                var filterGenerateHarmFailList = new List<HarmonizedDl>();

                //Assessed Amt
                decimal balances = filterAllHarmGenList.Sum(x => x.OutStandingLiabilities);
                decimal amtPaid = filterAllHarmGenList.Sum(x => x.AmountPaid);
                decimal totalLiabilities = filterAllHarmGenList.Sum(x => x.TotalLiabilities);

                Int32 harmCount = filterAllHarmGenList.Count();
                // This overwrites the count that BindAllHarmAssGridViewOnline put in LblAssItem,
                // because this method runs after it.
                LblAssItem.Text = string.Format("{0:n0}", Convert.ToInt32(harmCount));
                LblMsg.Visible = false;

            }
            catch (Exception ex)
            {
                var callLog = new LoggerConfiguration()
                 .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                     tableName: "Logs",
                     schemaName: "dbo",
                     restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose
                     );

                var logger = callLog.CreateLogger();

                logger.Fatal("Method: SumHarmEstimate; Page: ViewHarmReport thrown an error - " + ex.Message);
                go = true;
            }

            if (go)
            {
                Response.Redirect("~/Issues");
            }
        }

        protected void Ddltaxyear_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindAllHarmAssGridViewOnline();
        }

        /// <summary>
        /// Leaves this page for ViewHarmReport, so nothing on the current page is kept.
        /// </summary>
        protected void Btnreset_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/ViewHarmReport");
        }

        /// <summary>
        /// CommandArgument is converted outside the try, so a non-numeric argument throws before
        /// the logging and redirect code can run.
        /// </summary>
        protected void VwSumHarmonizedRepeater_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            bool go = false;
            var selected = Convert.ToInt32(e.CommandArgument);
            try
            {
                if (e.CommandName.Equals("ViewDetails"))
                {
                    // Stores the id as an int. BtnInitiateClickAction_Click writes a string to the
                    // same key, so readers of lblHarmID must handle both types.
                    Session["lblHarmID"] = (selected);

                }

            }
            catch (Exception ex)
            {
                var callLog = new LoggerConfiguration()
               .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                   tableName: "Logs",
                   schemaName: "dbo",
                   restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose
                   );

                var logger = callLog.CreateLogger();

                logger.Fatal("Method: VwSumHarmonizedRepeater_OnItemCommand; Page: ViewHarmReport thrown an error - " + ex.Message);
                go = true;
            }

            if (go)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Walks every repeater item and sets which status label shows and whether the two link
        /// buttons are enabled. The MessageClass it returns is new and never filled in.
        /// </summary>
        private MessageClass Statusflag()
        {
            var f = new MessageClass();
            foreach (RepeaterItem itm in VwSumHarmonizedRepeater.Items)
            {
                // The variable named lblFailStatus holds the control with id lblGudStatus, and
                // lblFailStatusFail holds lblFailStatus; the visibility logic below follows these
                // variables, not the control ids.
                var lblFailStatus = (Label)itm.FindControl("lblGudStatus");
                var lblFailStatusFail = (Label)itm.FindControl("lblFailStatus");
                var btnCommandFeedback = (LinkButton)itm.FindControl("lblVwDetails");
                var btnReminder = (LinkButton)itm.FindControl("lblPrintReminder");
                var lblOncePrintd = (Label)itm.FindControl("LblOncePrinted");

                var rmskey = SessionNullChecker.ObjectToString(Session["HarmonizedStatus"]);
                var sRmskey = Global.Configs.HarmonizedStatus;

                lblFailStatusFail.Visible = false;
                lblFailStatus.Visible = false;
                // The text is compared with "False" exactly, so any other text, even an empty one,
                // counts as printed and shows the lblGudStatus label.
                if (lblOncePrintd.Text == "False")
                {
                    lblFailStatusFail.Visible = true;
                    lblFailStatus.Visible = false;

                }
                else
                {
                    lblFailStatusFail.Visible = false;
                    lblFailStatus.Visible = true;
                }


                // Both buttons are enabled only when the session's HarmonizedStatus string equals
                // the configured HarmonizedStatus after both are turned into strings. A missing
                // session value becomes an empty string and does not match unless the configured
                // value is empty too.
                if (rmskey == Convert.ToString(sRmskey))
                {
                    btnCommandFeedback.Enabled = true;
                    btnReminder.Enabled = true;
                }
                else
                {
                    btnCommandFeedback.Enabled = false;
                    btnReminder.Enabled = false;
                }
            }

            return f;
        }
        /// <summary>
        /// Builds a service URL from the configured base URL, the institution code, the trimmed
        /// year and the user id, for example base +
        /// "api/DisplayHarmonizedGeneratedReprintNoticeAjax/12/2024/7". A missing institution code
        /// leaves an empty segment, because of the ?. operator.
        /// </summary>
        protected string CmbsMdaServicePath
        {
            get
            {
                bool go = false;
                var path = "";
                try
                {
                    path = Global.Configs.ZaldetorWebUrl + "api/DisplayHarmonizedGeneratedReprintNoticeAjax/" + Session["InstitutionCode"]?.ToString() + "/" + Ddltaxyear.SelectedValue.Trim() + "/" + SessionNullChecker.ObjectToString(Session["UserID"]);
                }
                catch (Exception e)

                {
                    var callLog = new LoggerConfiguration()
                .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                    tableName: "Logs",
                    schemaName: "dbo",
                    restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose
                    );

                    var logger = callLog.CreateLogger();

                    logger.Fatal("Method:CmbsMdaServicePath Page:GenerateHarmOverride (Could not connect to MDAService 'api/DisplayHarmonizedGeneratedAjax/' - " + e.Message);
                    go = true;

                }
               
                // As in the other methods, the redirect runs outside the try, so the exception
                // that ends the redirected request does not reach the catch. When no redirect
                // happens, the URL is returned.
                if (go)
                {
                    Response.Redirect("~/Issues");
                }
                return path;
            }
        }

        /// <summary>
        /// Runs for each bound row and calls Statusflag, which re-applies the label and button
        /// state across all items currently in the repeater.
        /// </summary>
        protected void VwSumHarmonizedRepeater_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            bool go = false;
            MessageClass msg = new MessageClass();
            try
            {
                msg = Statusflag();
            }
            catch (Exception ex)
            {
                // The exception text is copied into msg so that the logged line below can read it
                // through StatusMessage.
                msg.StatusMessage = ex.Message;
                msg.StatusId = -1;

                var callLog = new LoggerConfiguration()
                                .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                                    tableName: "Logs",
                                    schemaName: "dbo",
                                    restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose
                                    );

                var logger = callLog.CreateLogger();

                logger.Fatal("Method: BtnInitiateClickAction_Click; Page: ViewHarmReport thrown an error - " + msg?.StatusMessage);
                go = true;
            }

            if (go)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// An empty hidden field ends the handler silently. A value that is not numeric throws from
        /// Convert.ToInt32, which sits before the try.
        /// </summary>
        protected void BtnInitiateClickAction_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(hfSelectedPayer.Value))
            {
                return;
            }

            var hfSelectedPayerOne = Convert.ToInt32(hfSelectedPayer.Value);

            try
            {
                // The parsed integer is turned back into text and passed through Json.NET as a
                // string; whatever comes back is stored as the selected id.
                string parsedResult = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(Convert.ToString(hfSelectedPayerOne));
                Console.WriteLine(parsedResult);

                var hfSel = Convert.ToString(parsedResult);

                Session["lblHarmID"] = hfSel;
            }

            catch (Exception ex)
            {
                // Hangfire evaluates the arguments when the job is queued, so the exception and
                // the request URL are captured now and the mail is sent later by a background
                // worker.
                BackgroundJob.Enqueue(() =>
                    ExceptionLogging.SendErrorTomail(ex, Request.Url.ToString()));


                // The path is relative, so ErrorPage.aspx is resolved against the current page's
                // folder.
                Response.Redirect("ErrorPage.aspx");
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Parses the hidden field the same way BtnInitiateClickAction_Click does, but stores
        /// nothing in the session. Its only visible effect is logging and the Issues redirect when
        /// parsing fails.
        /// </summary>
        protected void BtnInitiateDemandNoticeAction_Click(object sender, EventArgs e)
        {
            bool go = false;
            if (string.IsNullOrWhiteSpace(hfSelectedPayer.Value))
            {
                return;
            }

            var hfSelectedPayerOne = Convert.ToInt32(hfSelectedPayer.Value);

            try
            {
                string parsedResult = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(Convert.ToString(hfSelectedPayerOne));
                Console.WriteLine(parsedResult);

                var hfSel = Convert.ToString(parsedResult);


            }

            catch (Exception ex)
            {
                var callLog = new LoggerConfiguration()
                               .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                                   tableName: "Logs",
                                   schemaName: "dbo",
                                   restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose
                                   );

                var logger = callLog.CreateLogger();
                go = true;
                logger.Fatal("Method: BtnInitiateDemandNoticeAction_Click; Page: ViewHarmReport thrown an error - " + ex.Message);
            }

            if (go)
            {
                Response.Redirect("~/Issues");
            }
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            GetSelectedRecords();
        }

        /// <summary>
        /// For each checked row, runs uspInsertIntoUserLevelPermission with that row's panel id and
        /// the session's institution and user values, then reads the two output parameters to pick
        /// a popup. Session["panelId"] ends up holding the last checked row's id.
        /// </summary>
        public void GetSelectedRecords()
        {
            bool go = false;
            var countRows = 0;
            try
            {
                foreach (RepeaterItem rptItem in VwSumHarmonizedRepeater.Items)
                {
                    HtmlInputCheckBox chkItemss = (HtmlInputCheckBox)rptItem.FindControl("chkItemss");
                    if (chkItemss != null && chkItemss.Checked)
                    {
                        countRows++;
                        var lblAvailablePanelId = ((Label)rptItem.FindControl("lblAvailablePanelId")).Text;
                        var vLblAvailablePanelId = "";
                        // A blank panel label becomes "0", so the procedure gets panel 0 rather
                        // than a parse error.
                        if (string.IsNullOrEmpty(Convert.ToString(lblAvailablePanelId.Trim())))
                        {
                            vLblAvailablePanelId = "0";
                        }
                        else
                        {
                            vLblAvailablePanelId = lblAvailablePanelId.Trim();
                        }
                        Session["panelId"] = Convert.ToInt32(vLblAvailablePanelId);

                        var sqlCommand = new SqlCommand("[uspInsertIntoUserLevelPermission]")
                        {
                            CommandType = CommandType.StoredProcedure
                        };

                        sqlCommand.Parameters.AddWithValue("@PanelID", Convert.ToInt32(vLblAvailablePanelId.Trim()));
                        sqlCommand.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                        sqlCommand.Parameters.AddWithValue("@Createdby", Convert.ToString(Session["UserName"]));
                        sqlCommand.Parameters.AddWithValue("@CreatedByID", Convert.ToInt32(Session["CreatedByID"]));
                        // The two output parameters must be added before execution, because the
                        // procedure fills them and they are read right after the call.
                        sqlCommand.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                        sqlCommand.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                        sqlCommand.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                        sqlCommand.Parameters["@ErrID"].Direction = ParameterDirection.Output;

                        var recordIn = StoreProcedureHandler.ExecuteSqlCommand(sqlCommand, Constants.Conn);

                        string errorMessage = (string)sqlCommand.Parameters["@ErrMsg"].Value;
                        // The value is cast straight to int, so a null output from the procedure
                        // throws here and goes to the catch, which shows the bad popup and
                        // redirects.
                        int errorId = (int)sqlCommand.Parameters["@ErrID"].Value;
                        // A positive ErrID counts as success and shows the good popup; zero or a
                        // negative value shows the bad one. The message label takes the
                        // procedure's text either way.
                        if (errorId > 0)
                        {
                            LblMsg.Text = errorMessage;
                            // RegisterStartupScript ignores a second script with the same type and
                            // key, so when several rows are checked only the first row's popup
                            // script is sent, while LblMsg holds the last row's message.
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                        }
                        else
                        {
                            LblMsg.Text = errorMessage;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        }
                    }
                }

                // This check runs only after the loop, so with no checked rows the stored
                // procedure is never called and only the selection prompt is shown.
                if (countRows == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = @"Please make a valid selection.";
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

                LblMsg.Text = ex.Message;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);

                var callLog = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                        tableName: "Logs",
                        schemaName: "dbo",
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose
                        );

                var logger = callLog.CreateLogger();
                go = true;
                logger.Fatal("Method: GetSelectedRecords; Page: ManageModule thrown an error - " + ex.Message);
            }

            // Any exception inside the loop stops the remaining rows; rows already processed have
            // had their procedure calls run.
            if (go)
            {
                Response.Redirect("~/Issues");
            }
        }
    }
}
