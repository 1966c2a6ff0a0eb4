/*
 * Builds a printable assessment letter for the institution and harmonized record held in session,
 * shown in one of three panel layouts picked by session flags. On a first request, Page_Load
 * copies session values into labels, Determinepage sets panel visibility, and AppearReportOnline
 * fetches records from a remote API. AppearReportOnline binds those records to a repeater and a
 * grid, fills totals and addressee labels, and calls GetSignatureSettings to read signatory
 * details from SQL Server. The labels are shared state, because later steps read the institution
 * code, harm id, year and signature id back from them rather than from session. Marking the letter
 * printed is queued as a Hangfire background job, either from the button postback or from the
 * static page method. Failures are logged to a SQL Server table through Serilog and then redirect
 * to the issues page.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using Global = ConsolidatedBillingSystem.Global;
using Hangfire;
using Serilog;
using Serilog.Events;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;


namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PrintHarmonizedReport : System.Web.UI.Page
    {
        /// <summary>
        /// Postbacks return at once, so data is loaded only on the first request. A missing or
        /// empty InstitutionCode in session sends the user to the issues page before any label is
        /// filled.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            var message = new MessageClass();
            if (IsPostBack) return;
            if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])) )
            {
                Response.Redirect(ResolveUrl("~/Issues"));
                return;
            }
            // These labels must be filled before AppearReportOnline runs, because it builds its
            // API route from lbl_InstitutionCode, lblHarmID and lblselectedYear rather than from
            // session.
            LblgeturlInstcode.Text = Convert.ToString(Session["InstitutionCode"]);
            lblHarmID.Text = Convert.ToString(Session["lblHarmID"]);
            lblselectedYear.Text = Convert.ToString(Session["selectedYear"]);
            lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
            LblMinID.Text = Convert.ToString(Session["MinID"]);
            HiddenFieldInstitutionCode.Value = Convert.ToString(Session["InstitutionCode"]);
            HiddenFieldHarmID.Value = Convert.ToString(Session["lblHarmID"]);
            // Panel visibility is settled before the data load and depends only on session flags,
            // so a failed load still redirects whichever panel was chosen.
            Determinepage();
           message= AppearReportOnline();
        }

        /// <summary>
        /// Fetches every record for the institution, harm id and year, then fills the page. For
        /// example, code 12 and harm 345 give the route api/DisplayDetailsHarmGenerated/12/345/
        /// followed by the year label text. An empty list returns StatusId -1 and leaves every
        /// label unfilled. Otherwise the first record supplies the addressee, signature and date
        /// fields, and all records feed the repeater, the grid and the totals.
        /// </summary>
        private MessageClass AppearReportOnline()
        {
            var wentwrong = false;
            var message = new MessageClass();
            try
            {
                var service = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var records = service.GetRemoteService<List<HarmonizedDl>>("api/DisplayDetailsHarmGenerated/" + lbl_InstitutionCode.Text + "/" + lblHarmID.Text + "/" + lblselectedYear.Text);
                var result = new List<HarmonizedDl>();
                if (!records.Any())
                {
                    message.StatusMessage = "No Record Found, please try again.";
                    message.StatusId = -1;
                }
                else
                {
                    var record = records.First();
                    Console.WriteLine(record);
                    RptViewAssReposCom.DataSource = records;
                    RptViewAssReposCom.DataBind();
                    GridViewHarmAss.DataSource = records;
                    GridViewHarmAss.DataBind();
                    
                    // Totals are shown as magnitudes: liabilities of -150.50 and -49.50 sum to
                    // -200, and Abs with N2 prints 200.00 with current-culture separators. The
                    // footer writes need a footer row and at least six columns; if FooterRow is
                    // null, the assignment throws and the catch redirects.
                    var total = records.Sum(x => x.TotalLiabilities);
                    var totalToZero = Math.Abs(total);
                    GridViewHarmAss.FooterRow.Cells[3].Text = @"Total Assessment";
                    GridViewHarmAss.FooterRow.Cells[3].HorizontalAlign = HorizontalAlign.Center;
                    GridViewHarmAss.FooterRow.Cells[5].HorizontalAlign = HorizontalAlign.Right;
                    GridViewHarmAss.FooterRow.Cells[5].Text = totalToZero.ToString("N2");
                    var total1 = records.Sum(x => x.TotalLiabilities);
                    var totalout1 = records.Sum(x => x.OutStandingLiabilities);
                    var totalToZero1 = Math.Abs(total1);
                    // The next statement treats the repeater's last child control as its footer
                    // item and looks up lblunpaid inside that item's first child. That control
                    // must exist; if it does not, the null result throws and the page redirects.
                    var totalOutToZero= Math.Abs(totalout1);
                    ((Label)RptViewAssReposCom.Controls[RptViewAssReposCom.Controls.Count - 1].Controls[0].FindControl("lblunpaid")).Text = totalToZero1.ToString("N2");

                    LblAgentName.Text = record.AgentName;
                    Lbladdress.Text = record.PresentAddress;
                    LblPhone.Text = record.Telephone;
                    LblSalutation.Text = record.Salutation;
                    LblParentAssRefNo.Text = record.ParentAssRefNo;
                    LblSignatureSettingsId.Text = Convert.ToString(record.SignatureSettings);
                    lblstatesigned.Text = record.MerchantName;
                    lblstatesignedfinal.Text = record.MerchantName;
                    LblYear.Text = record.TaxYear;
                    LblYear.Style.Add("text-decoration","underline");
                    // MerchantName is lowercased first because ToTitleCase leaves all-capital
                    // words untouched, so "NORTH REGION" becomes "North Region" only after
                    // ToLower. A null MerchantName throws here and ends in the redirect.
                    var textStyle = record.MerchantName;
                    var someText = textStyle.ToLower();
                LblStateName4.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(someText);
                    LblStateName1.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(someText);
                    LblStateNameNoticed.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(someText);
                    LblStateNameFinalNoticed.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(someText);
                    LblStateName2.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(someText);
                    LblStateForPay.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(someText);
                    LblMinget.Text = record.MinName;
                    var getministry = LblMinget.Text;
                    // Must run after LblSignatureSettingsId is set above, because the query takes
                    // its signature id from that label.
                    GetSignatureSettings();
                    // When isprintHarm is "False" (the notice or final reminder layouts), the
                    // reminder date is today's long date in the server culture and FirstDemandDate
                    // sets the letter date. Any other value shows the record's creation date
                    // instead.
                    if (SessionNullChecker.ObjectToString(Session["isprintHarm"]) == "False")
                    {
                        var reminderdate = DateTime.Now;
                        Lblreminderdate.Text = reminderdate.ToLongDateString();
                        FirstDemandDate();
                    }
                    else
                    {
                        Lbldate.Text = record.DateCreated.ToLongDateString();
                    }
                    LblAssRefNo.Text = record.HAssRefNo;
                    // The notice-panel label receives the notice-day selection stored in session,
                    // not the assessment reference.
                    var selecteddays= SessionNullChecker.ObjectToString(Session["DdlNoticeDay"]);
                    LblAssRefNoNoticed.Text=selecteddays;
                    LblTotal.Text = totalToZero.ToString("N2");
                    // The notice and final reminder panels show the absolute outstanding total,
                    // while LblTotal shows the absolute total liabilities.
                    LblTotalNoticed.Text = totalOutToZero.ToString("N2");
                    LblTotalFinalNoticed.Text = totalOutToZero.ToString("N2");
                    message.StatusId = 1;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // A new logger is built on each failure and writes at Fatal level to dbo.Logs
                // through Constants.Conn. It does not create the table, so the table must already
                // exist.
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose, batchPostingLimit: 50, period: default(TimeSpan?), formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                var Error = ex.Output();
                log.Fatal("Method: AppearReportOnline thrown an error | Page: PrintHarmonizedReport.aspx - " + Error);
                wentwrong = true;
            }
            // The redirect sits outside the try because Response.Redirect(url) ends the response
            // by throwing ThreadAbortException, which the general catch above would otherwise
            // trap. After a redirect the return below is not reached.
            if (wentwrong)
            {
                Response.Redirect("~/Issues");
            }

            return message;
        }

        /// <summary>
        /// Builds an app-relative logo path from the institution label: code 12 gives
        /// ~/assets/global/img/loginimage/12/logo.png. It also stores that path in Session["path"],
        /// which InsCmbsImg overwrites with the signature URL whenever it is read.
        /// </summary>
        protected string InslogintImg
        {
            get
            {
                bool wentwrong = false;
                try
                {

                    
                    var img = "~/assets/global/img/loginimage/" + LblgeturlInstcode.Text + "/logo.png";
                    Session["path"] = img;
                    return img;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose, batchPostingLimit: 50, period: default(TimeSpan?), formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                    var Error = ex.Output();
                    log.Fatal("Method: InslogintImg thrown an error | Page: PrintHarmonizedReport.aspx - " + Error);
                    wentwrong = true;
                }
                if (wentwrong)
                {
                    Response.Redirect("~/Issues");
                }

                return null;
            }
        }
        /// <summary>
        /// Loads the active signature row that matches both the session institution code and the
        /// signature id from the fetched record, and copies the first row into the signatory and
        /// office labels. When no row matches, those labels keep their markup values and the page
        /// still renders.
        /// </summary>
        private void GetSignatureSettings()
        {
            var wentwrong = false;
            try
            {
                var message = new MessageClass();

                // Looking up the "constr" entry throws if it is missing from configuration, which
                // ends in the redirect; the connection below is opened with Constants.Conn.
                var constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                var query = "SELECT SignatureId, OfficeAddress, OfficeAddress1, OfficeAddress2, SignatureUrl, SignatoryTitle, SignatoryOffice FROM dbo.SignatureSettings where InstitutionCode = @InstitutionCode AND IsActive = 1 AND SignatureId = @SignatureId";
                using (var con = new SqlConnection(Constants.Conn))
                {
                    using (var sda = new SqlCommand(query, con))
                    {
                        sda.CommandType = CommandType.Text;
                        sda.Connection = con;
                        // The institution code goes through Convert.ToInt32 and back to text, so
                        // "012" is sent as "12". A non-numeric session value throws
                        // FormatException, which leads to the redirect.
                        sda.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                        sda.Parameters.AddWithValue("@SignatureId", LblSignatureSettingsId.Text ?? string.Empty);
                        // SqlDataAdapter.Fill opens the closed connection itself and closes it
                        // again, so no explicit Open is needed. records is the number of rows
                        // loaded.
                        var da = new SqlDataAdapter(sda);
                        var dt = new DataTable();
                        int records = da.Fill(dt);

                        if (records > 0)
                        {
                            LblSignatureUrl.Text = dt.Rows[0]["SignatureUrl"].ToString();
                            LblSignatoryTitle.Text = dt.Rows[0]["SignatoryTitle"].ToString();
                            LblSignatoryTitle2.Text = dt.Rows[0]["SignatoryTitle"].ToString();
                            LblSignatoryOffice.Text = dt.Rows[0]["SignatoryOffice"].ToString();
                            LblSignatoryOffice2.Text = dt.Rows[0]["SignatoryOffice"].ToString();
                            LblOfficeAddress.Text = dt.Rows[0]["OfficeAddress"].ToString();
                            LblOfficeAddress1.Text = dt.Rows[0]["OfficeAddress1"].ToString();
                            LblOfficeAddress2.Text = dt.Rows[0]["OfficeAddress2"].ToString();
                            message.StatusId = 1;
                        }
                        else
                        {
                            message.StatusMessage = "Invalid assessment year, Please try again.";
                            message.StatusId = -1;
                        }

                        con.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose, batchPostingLimit: 50, period: default(TimeSpan?), formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                var Error = ex.Output();
                log.Fatal("Method: GetSignatureSettings thrown an error | Page: PrintHarmonizedReport.aspx - " + Error);
                wentwrong = true;
            }
            if (wentwrong)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Returns the signature URL that GetSignatureSettings placed in LblSignatureUrl, so
        /// reading it before that call yields the label's markup value. It also replaces
        /// Session["path"] with this URL.
        /// </summary>
        protected string InsCmbsImg
        {
            get
            {
                bool wentwrong = false;
                try
                {


                    var img = "" + LblSignatureUrl.Text;
                    Session["path"] = img;
                    return img;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose, batchPostingLimit: 50, period: default(TimeSpan?), formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                    var Error = ex.Output();
                    log.Fatal("Method: InsCmbsImg thrown an error | Page: PrintHarmonizedReport.aspx - " + Error);
                    wentwrong = true;
                }
                if (wentwrong)
                {
                    Response.Redirect("~/Issues");
                }

                return null;
            }
        }

        /// <summary>
        /// Calls api/SetHarmPrintedValue/{institution}/{harm id} directly and reports success when
        /// the returned list has any element; an empty list gives StatusId -1. Exceptions redirect
        /// instead of returning a message.
        /// </summary>
        protected MessageClass SetPrintedValueOnline()
        {
            var wentwrong = false;
            var message = new MessageClass();
            try
            {
                var service = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var records = service.GetRemoteService<List<HarmonizedDl>>("api/SetHarmPrintedValue/" + lbl_InstitutionCode.Text + "/" + lblHarmID.Text);
                var result = new List<HarmonizedDl>();
                if (!records.Any())
                {
                    message.StatusMessage = @"Unable to update printed value";
                    message.StatusId = -1;
                }
                else
                {
                    message.StatusMessage = @"Printed value updated successfully";
                    message.StatusId = 1;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose, batchPostingLimit: 50, period: default(TimeSpan?), formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                var Error = ex.Output();
                log.Fatal("Method: SetPrintedValueOnline thrown an error | Page: PrintHarmonizedReport.aspx - " + Error);
                wentwrong = true;
            }
            if (wentwrong)
            {
                Response.Redirect("~/Issues");
            }

            return message;
        }
        /// <summary>
        /// Picks the background job from the two session flags. When both are "False" (the notice
        /// layout), it queues InsertReminderDate with the institution code, harm id and assessment
        /// reference; any other combination queues SetPrintedValueOnline. Hangfire evaluates the
        /// arguments when enqueuing, so the current label values are stored with the job and the
        /// click returns without waiting for it.
        /// </summary>
        protected void BtnSetPrintedValue_OnClick(object sender, EventArgs e)
        {
            var wentwrong = false;
            try
            {
                if (SessionNullChecker.ObjectToString(Session["isprintFinalReminder"]) == "False" && SessionNullChecker.ObjectToString(Session["isprintHarm"]) == "False")
                {
                    // Convert.ToInt32 on lblHarmID throws for empty or non-numeric text before
                    // anything is queued, and the catch then redirects.
                    BackgroundJob.Enqueue(() => new ServiceScheduler().InsertReminderDate
                   (Convert.ToString(lbl_InstitutionCode.Text),Convert.ToInt32(lblHarmID.Text),Convert.ToString(LblAssRefNo.Text)));
                }
                else
                {
                    BackgroundJob.Enqueue(() => new ServiceScheduler().SetPrintedValueOnline
                   (Convert.ToString(lbl_InstitutionCode.Text), Convert.ToInt32(lblHarmID.Text)));
                }
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose, batchPostingLimit: 50, period: default(TimeSpan?), formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                var Error = ex.Output();
                log.Fatal("Method: BtnSetPrintedValue_OnClick thrown an error | Page: PrintHarmonizedReport.aspx - " + Error);
                wentwrong = true;
            }
            if (wentwrong)
            {
                Response.Redirect("~/Issues");
            }

         
        }
        /// <summary>
        /// A page method with session enabled, so HttpContext.Current.Session is available. It
        /// queues SetPrintedValueOnline only when the posted institution code equals the session's.
        /// For example, session "12" with a request for "12" and HarmId 345 queues the job for
        /// ("12", 345). A missing session, an empty code or a mismatch returns silently with
        /// nothing queued. Exceptions are only logged, since a static method has no page Response
        /// to redirect.
        /// </summary>
        [WebMethod(true)]
        public static void SetPrintedValue(UsersInformation cUsersInformation)
        {
            try
            {
                var instcod = Convert.ToString(cUsersInformation.InstitutionCode);
                var hid= Convert.ToInt32(cUsersInformation.HarmId);
                var currentSession = HttpContext.Current.Session;
                var sessionInstcod = currentSession == null ? null : Convert.ToString(currentSession["InstitutionCode"]);
                if (string.IsNullOrEmpty(sessionInstcod) || sessionInstcod != instcod) return;
            BackgroundJob.Enqueue(() => new ServiceScheduler().SetPrintedValueOnline(instcod,hid));

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose, batchPostingLimit: 50, period: default(TimeSpan?), formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                var Error = ex.Output();
                log.Fatal("Method: SetPrintedValue thrown an error | Page: PrintHarmonizedReport.aspx - " + Error);
               
            }
        }
        /// <summary>
        /// Maps session flags to panels. isprintHarm "True" hides the notice and final reminder
        /// panels. "False" with isprintFinalReminder "True" shows only the final reminder. "False"
        /// with "False" shows only the notice. A missing flag or any other value leaves the
        /// visibility set in markup.
        /// </summary>
        private void Determinepage()
        {
            var message = new MessageClass();
            var wentwrong = false;
            try
            {
                var isprintHarms = SessionNullChecker.ObjectToString(Session["isprintHarm"]);
                var isprintFinals = SessionNullChecker.ObjectToString(Session["isprintFinalReminder"]);
                if (!string.IsNullOrEmpty(Convert.ToString(Session["isprintHarm"])) && isprintHarms == "True"  )
                {
                    PanelNoticed.Visible = false;
                    PanelFinalReminder.Visible = false;
                }else if (!string.IsNullOrEmpty(Convert.ToString(Session["isprintHarm"])) && isprintHarms == "False" && isprintFinals == "True"   )
                {
                    PanelHarmonized.Visible = false;
                    PanelNoticed.Visible = false;
                    PanelFinalReminder.Visible = true;
                }
                else if (!string.IsNullOrEmpty(Convert.ToString(Session["isprintHarm"])) && isprintHarms == "False" && isprintFinals == "False"  )
                {
                    PanelHarmonized.Visible = false;
                    PanelNoticed.Visible = true;
                    PanelFinalReminder.Visible = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose, batchPostingLimit: 50, period: default(TimeSpan?), formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                var Error = ex.Output();
                log.Fatal("Method: Determinepage thrown an error | Page: PrintHarmonizedReport.aspx - " + Error);
                wentwrong = true;
            }
            if (wentwrong)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Runs the BindNoticedDays stored procedure and chooses one of two fixed letter dates
        /// depending on whether the returned DataSet reports errors. Any exception is swallowed
        /// without logging or redirect, which leaves LblLetterDate with its markup value.
        /// </summary>
        private void FirstDemandDate()
        {
            try
            {
       
                using (var command = new SqlCommand("BindNoticedDays"))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    var daysofYear = DbUtils.SqlSelectDataSet(command);

                    if (daysofYear.HasErrors)
                    {
                        LblLetterDate.Text = "15 January 0000";
                    }
                    else
                    {
                        LblLetterDate.Text = "15 August 2018";
                    }
                }
                
            }
            catch
            {
            }
        }
    }
    }
