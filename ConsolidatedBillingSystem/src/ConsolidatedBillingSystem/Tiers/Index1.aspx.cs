/*
 * Builds a dashboard of assessment and payment figures for one tax year and one institution,
 * scoped either to the whole institution or to a single ministry. On the first, non-postback
 * request, Page_Load checks the session and binds the tax-year list. BindTaxYear then calls
 * Ddltaxyear_SelectedIndexChanged, which stores the year in _selectedYearvalue and the session and
 * hands off to AssignRole. AssignRole picks the institution-wide or the ministry-scoped loaders,
 * then calls UserLevelId. Figures come from direct SQL on the shared _con/_cmd pair, stored
 * procedures and HTTP services, and are written into labels, some of which AssignRole later reads
 * back. Most methods log exceptions through Serilog and continue, leaving the labels they did not
 * reach unchanged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Configuration;
using System.Net.Http;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using Serilog;
using System.Collections.Generic;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.UI;
using System.Globalization;
using Zaldetor.AppService.Apps;
using Zaldetor.Core;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using Zaldetor.Core.Models;
using Newtonsoft.Json;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class Index1 : Page
    {
        /// <summary>
        /// Single connection per page instance, shared through _cmd by the count methods. Those
        /// methods open it, run one scalar query and close it again. The ConStr entry is read when
        /// the page object is constructed.
        /// </summary>
        readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["ConStr"].ConnectionString);
        /// <summary>
        /// Reused command object: each count method resets Connection, CommandText and Parameters
        /// before use, so values bound by an earlier query do not carry over.
        /// </summary>
        readonly SqlCommand _cmd = new SqlCommand();
        /// <summary>
        /// Tax year chosen in the dropdown. It is set only by Ddltaxyear_SelectedIndexChanged and
        /// stays at the int default of 0 for any request where that handler has not run. Every
        /// query, proc call and service URL below reads it.
        /// </summary>
        private int _selectedYearvalue;
        /// <summary>
        /// Supplies the HttpClient instances for the POST and GET calls to the payment validation
        /// and collection services.
        /// </summary>
        readonly ServiceHelper _serviceHelper = new ServiceHelper();

        /// <summary>
        /// Reads the same ConStr entry as _con, but anew on each access and without building a
        /// connection.
        /// </summary>
        public static string Conn => ConfigurationManager.ConnectionStrings["ConStr"].ConnectionString;

        private class TaxYears
        {
            public int TaxYear { get; set; }
        }

        /// <summary>
        /// Runs the whole dashboard load on the first request only. The order is: institution
        /// ministry count, session check, user lookup, hiding the graph placeholders, then binding
        /// the tax years, which in turn loads every figure.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // On postbacks nothing is reloaded here, so labels keep whatever state the page
            // restores.
            if (IsPostBack) return;
            
            // Runs before the login check, so the count query is sent even for a request that is
            // about to be redirected, using whatever InstitutionCode the session holds.
            GetMinistryCount();
            // Convert.ToString of a missing session entry gives an empty string, so both an absent
            // and an empty UserName count as not logged in.
            if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                // Response.Redirect with a single argument ends the current response, so nothing
                // after this runs for an anonymous user.
                Response.Redirect("~/AccessDenied");
                return;
            }
            var usreDetails = new UsersInformation();
            var usersAgentService = new UsersInformationService();
            // Convert.ToInt32 on a missing session value gives 0, so the lookup below then runs
            // for user id 0.
            usreDetails.UserId = Convert.ToInt32(Session["UserID"]);
            LblInstitutionCode.Text = SessionNullChecker.ObjectToString(Session["InstitutionCode"]);
            LblMinID.Text = SessionNullChecker.ObjectToString(Session["MinID"]);
            // The institution and ministry labels were filled above, so they are set even when
            // this lookup finds no user. Without a user row, the method returns before the
            // placeholders are hidden and before any tax year or figure is loaded.
            var responseObject = usersAgentService.UsersInformation_List(usreDetails).FirstOrDefault();
            if (responseObject == null)
            {
                return;
            }
            // Both graph areas start hidden. AssignRole makes exactly one of them visible,
            // depending on which branch it takes.
            PlaceHoldGraphMin.Visible = false;
            PlaceHoldGraph.Visible = false;
            BindTaxYear();
        }

        /// <summary>
        /// Fills DdlTaxYear from the BindTaxYear stored procedure, preselects the second entry and
        /// triggers the full figure load for it. Any failure, including one while binding, is
        /// logged and leaves the page without figures.
        /// </summary>
        private void BindTaxYear()
        {
            var decider = false;
            try
            {
                var sqlcmd = new SqlCommand("BindTaxYear") { CommandType = CommandType.StoredProcedure };
                var ds = DbUtils.SqlSelectDataSet(sqlcmd);

                // A DataSet bound without a DataMember feeds the dropdown from its first table.
                // The Year column supplies both the shown text and the value later parsed as the
                // tax year.
                DdlTaxYear.DataSource = ds;
                DdlTaxYear.DataTextField = "Year";
                DdlTaxYear.DataValueField = "Year";
                DdlTaxYear.DataBind();
                // Selects the second row, not the first. If the procedure returns fewer than two
                // rows, setting this throws ArgumentOutOfRangeException, the catch below logs it,
                // and the handler call that loads the figures is skipped.
                DdlTaxYear.SelectedIndex = 1;
                // A programmatic SelectedIndex change does not raise SelectedIndexChanged, so the
                // handler is invoked by hand; it does not read its sender or event arguments, so
                // nulls are passed.
                Ddltaxyear_SelectedIndexChanged(null, null);
            }
            catch (Exception ex)
            {

                var errorDetails = ex.Output();
                // Logging pattern repeated in most catch blocks. A new Serilog logger writes to
                // the Logs table through Constants.Conn, and the Fatal entry carries the request
                // URL and the details from ex.Output(). The exception is not rethrown.
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Turns the selected dropdown value into the working tax year, writes it and the previous
        /// year into the year labels, stores it in the session and then loads every figure through
        /// AssignRole.
        /// </summary>
        protected void Ddltaxyear_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A non-numeric or empty selection returns here, leaving _selectedYearvalue, the
            // labels and Session["taxYearCode"] unchanged and loading no figures.
            var decider = int.TryParse(DdlTaxYear.SelectedValue, out var convertedValue);
            if (!decider)
                return;
            // Must be set before AssignRole, because every query and service call in the loaders
            // reads this field rather than the dropdown.
            _selectedYearvalue = convertedValue;

            Lblgetbudgetyr.Text = _selectedYearvalue.ToString();
            Lblgetbudgetyr2.Text = _selectedYearvalue.ToString();
            string bYear = _selectedYearvalue.ToString();
            // Previous-year label is the selected year minus one, e.g. 2024 gives "2023". The
            // general and ministry label sets are filled the same way.
            Lblgetbudgetyrprevious.Text = (Convert.ToInt64(bYear) - 1).ToString() ;

            Lblgetbudgetyrmin.Text = _selectedYearvalue.ToString();
            Lblgetbudgetyrmin2.Text = _selectedYearvalue.ToString();
            LblgetbudgetyrminPrevious.Text = (Convert.ToInt64(_selectedYearvalue.ToString()) - 1).ToString();
            // Stored as a boxed int, not as the dropdown's string value.
            Session["taxYearCode"] = convertedValue;
            // Runs last so that all year labels and the stored year are in place before figures
            // are fetched.
            AssignRole();
        }


        //Get the Merchant's count from MappedPayer
        private void GetMinAssesedCount()
        {
            var decider = false;

            // Connection pattern used by the count methods: open the shared connection, bind the
            // query, close and reopen inside the try, run ExecuteScalar, close. After the catch, a
            // final state check closes the connection if an error left it open.
            _cmd.Connection = _con;
            _con.Open();
            // Counts approved, non-deleted assessment items for the selected year, institution and
            // ministry. The ministry code comes from Session["MinistryCode"], not from
            // Session["MinID"].
            _cmd.CommandText = "SELECT COUNT(AgentUTIN) FROM CMBS_Service.dbo.Assessment_Items WHERE IsApproved = 1 AND IsDeleted = 0 AND TaxYear = @TaxYear AND MerchantCode = @MerchantCode AND MinCode = @MinCode";
            // Clearing matters because _cmd is shared: without it, parameters from a previous
            // count method would still be attached when this text runs.
            _cmd.Parameters.Clear();
            _cmd.Parameters.AddWithValue("@TaxYear", _selectedYearvalue);
            _cmd.Parameters.AddWithValue("@MerchantCode", Convert.ToString(Session["InstitutionCode"]));
            _cmd.Parameters.AddWithValue("@MinCode", Convert.ToString(Session["MinistryCode"]));
            try
            {
                // The reopen is inside the try, so a SqlException raised while opening is logged
                // by the catch below.
                _con.Close();
                _con.Open();
                
                // COUNT yields one row even when nothing matches, so the scalar is a number such
                // as 0 and ToString gives "0".
                var returnValue = _cmd.ExecuteScalar().ToString();
                // The n0 format adds group separators and no decimals, e.g. 1234 becomes "1,234"
                // in an English culture. On a SqlException the label keeps its previous text.
                LblAssRaisedMin.Text = string.Format("{0:n0}", Convert.ToInt64(returnValue));
                _con.Close();
            }
            catch (SqlException ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            // Covers the case where an exception skipped the Close inside the try, so the shared
            // connection is closed before the next count method opens it.
            if (_con.State == ConnectionState.Open)
            {
                _con.Close();
            }
        }

        /// <summary>
        /// Institution-wide form of GetMinAssesedCount: the same query without the MinCode filter,
        /// written to LblAssRaised instead of LblAssRaisedMin.
        /// </summary>
        private void GetGenAssesedCount()
        {
            var decider = false;

            _cmd.Connection = _con;
            _con.Open();
            _cmd.CommandText = "SELECT COUNT(AgentUTIN) FROM CMBS_Service.dbo.Assessment_Items WHERE IsApproved = 1 AND IsDeleted = 0 AND TaxYear = @TaxYear AND MerchantCode = @MerchantCode";
            _cmd.Parameters.Clear();
            _cmd.Parameters.AddWithValue("@TaxYear", _selectedYearvalue);
            _cmd.Parameters.AddWithValue("@MerchantCode", Convert.ToString(Session["InstitutionCode"]));
            try
            {
                _con.Close();
                _con.Open();

                var returnValue = _cmd.ExecuteScalar().ToString();
                LblAssRaised.Text = string.Format("{0:n0}", Convert.ToInt64(returnValue));
                _con.Close();
            }
            catch (SqlException ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            if (_con.State == ConnectionState.Open)
            {
                _con.Close();
            }
        }

        //Get the Merchant's count from MappedPayer filtered by MinID
        private void GetCountMappedPaya()
        {
            var decider = false;

            _cmd.Connection = _con;
            _con.Open();
            // DISTINCT applies to the single result row here, so the value is COUNT(AgentUTIN),
            // i.e. the number of non-null AgentUTIN rows with duplicates included. It is filtered
            // by the session MinID, the institution and IsDeleted = '0'.
            _cmd.CommandText = "SELECT DISTINCT COUNT(AgentUTIN) FROM dbo.MappedPayer WHERE MappedPayer.MinID = @MinID AND MappedPayer.IsDeleted = '0' AND MappedPayer.InstitutionCode = @InstitutionCode";
            _cmd.Parameters.Clear();
            _cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
            _cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
            try
            {
                _con.Close();
                _con.Open();
                
                var returnValue = _cmd.ExecuteScalar().ToString();
                _con.Close();
                // Both this method and GetCountMappedPayaGen write LblAssTaxReg. AssignRole calls
                // only one of them per load, so the label shows the ministry figure or the
                // institution figure, never both.
                LblAssTaxReg.Text = string.Format("{0:n0}", Convert.ToInt64(returnValue));
            }
            catch (SqlException ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            if (_con.State == ConnectionState.Open)
            {
                _con.Close();
            }
        }

        //Get the Merchant's count from MappedPayer filtered by MerchantCode
        private void GetCountMappedPayaGen()
        {
            var decider = false;

            _cmd.Connection = _con;
            _con.Open();
            // Institution-wide count of non-deleted mapped payers, the same as GetCountMappedPaya
            // but without the MinID filter.
            _cmd.CommandText = "SELECT DISTINCT COUNT(AgentUTIN) FROM dbo.MappedPayer WHERE MappedPayer.IsDeleted = '0' AND MappedPayer.InstitutionCode = @InstitutionCode";
            _cmd.Parameters.Clear();
            _cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
            try
            {
                _con.Close();
                _con.Open();
                
                var returnValue = _cmd.ExecuteScalar().ToString();
                _con.Close();
                LblAssTaxReg.Text = string.Format("{0:n0}", Convert.ToInt64(returnValue));
            }
            catch (SqlException ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            if (_con.State == ConnectionState.Open)
            {
                _con.Close();
            }
        }

        //Determine whether the user is a Gen or Min

        private void AssignRole()
        {
            // Chooses institution-wide loaders or ministry loaders and then derives the
            // outstanding amount and count from labels those loaders fill. UserLevelId runs last.
            // An exception anywhere in the chosen branch is logged, and the remaining steps,
            // including UserLevelId, are skipped.
            var decider = false;
            try
            {
                var roleId = Convert.ToInt64(Session["UserLevelID"]);
                var data = SessionNullChecker.ObjectToString(Session["NonAssBaseSetUp"]);
                // MinName and MinID come from the session. Convert.ToString turns a missing entry
                // into an empty string, so the name comparison below simply fails for it.
                var minName = Convert.ToString(Session["MinName"]);
                var minId = Convert.ToString(Session["MinID"]);

                var harmonizedString = Global.Configs.HarmonizedMinistryId;
                var harmonizedName = Global.Configs.HarmonizedName;
                var value = SessionNullChecker.ObjectToString(Session["HarmonizedStatus"]);
                var boolValue = Global.Configs.HarmonizedStatus;
                // The raw HarmonizedStatus text is copied into the hidden field, so the page
                // markup or script can see which mode the server used.
                HfHarmonizedOrMinistryDecider.Value = Convert.ToString(value);

                // The first branch is taken when the session ministry name equals the configured
                // harmonized name, or when the session status parses as a boolean and its text
                // equals the configured status text. The compare is case-sensitive, so "True"
                // matches a configured true but "true" does not. Status text other than True/False
                // makes Convert.ToBoolean throw, unless the name check already succeeded and
                // short-circuited it.
                if ((minName == harmonizedName) || (Convert.ToBoolean(value) && (value == Convert.ToString(boolValue))))
                {
                    // Order matters here: TotalCompletedHarmonizedAssessment fills lblMinAssRaised
                    // and lblRawComAssCount, and ShowHarmPaymentDetails fills LblPayAmt and
                    // lblPayOnAsstCount. The arithmetic below reads all four labels back, so those
                    // calls must run first.
                    GetGenAssesedCount();
                    GetCountMappedPayaGen();
                    TotalCompletedHarmonizedAssessment();
                    UnPaidAssessmentCount();
                    ShowHarmUnpaidAsstDetails();
                    TotalPaymentInCollection();
                    ShowHarmPaymentDetails();
                    LblMinID.Text = Convert.ToString(minId);
                    PlaceHoldGraph.Visible = true;
                    // Outstanding amount equals assessed total minus paid on assessment, both
                    // parsed back from label text, e.g. "1,500,000.00" minus "600,000.00" gives
                    // 900000.00. A label left empty by a failed loader makes Convert.ToDecimal
                    // throw, and the outer catch then skips the rest, UserLevelId included.
                    var value1 = Convert.ToDecimal((Convert.ToDecimal(lblMinAssRaised.Text) - Convert.ToDecimal(LblPayAmt.Text)).ToString(CultureInfo.InvariantCulture));
                    // A zero or negative difference, such as payments exceeding the assessed
                    // total, is shown as "0.00"; otherwise N formatting gives e.g. "900,000.00".
                    lblOutstandingPayments.Text = (value1 > 0) ? value1.ToString("N") : "0.00";

                    // lblRawComAssCount holds a plain count and lblPayOnAsstCount a grouped one,
                    // so ParseCount accepts separators, e.g. "12" minus "5" gives 7.
                    var value3 = ParseCount(lblRawComAssCount.Text) - ParseCount(lblPayOnAsstCount.Text);
                    // When the difference is 0 or negative, the count label is not assigned and
                    // keeps the text it already had.
                    if (value3 > 0)
                    {
                        lblOutstandingPaymentsCount.Text = string.Format("{0:n0}", Convert.ToInt64(value3.ToString()));
                    }
                }
                else
                {
                    //Min logic
                    GetMinAssesedCount();
                    // Ministry branch: the same sequence as above, using the ministry-scoped
                    // variants that filter by session MinistryCode or MinID. The outstanding
                    // figures are computed from the same labels.
                    GetCountMappedPaya();
                    TotalCompletedMinistryAssessment();
                    UnPaidAssessmentCountMin();
                    ShowUnpaidAsstDetails();
                    TotalMdaPaymentInCollection();
                    ShowPaymentDetails();
                    LblMinID.Text = minId;
                    // Only this placeholder is shown for ministry users; PlaceHoldGraph stays
                    // hidden from Page_Load.
                    PlaceHoldGraphMin.Visible = true;

                    // Same derivation as in the institution-wide branch; the inputs come from
                    // TotalCompletedMinistryAssessment and ShowPaymentDetails.
                    var value1 = Convert.ToDecimal((Convert.ToDecimal(lblMinAssRaised.Text) - Convert.ToDecimal(LblPayAmt.Text)).ToString(CultureInfo.InvariantCulture));
                    lblOutstandingPayments.Text = (value1 > 0) ? value1.ToString("N") : "0.00";

                    var value3 = ParseCount(lblRawComAssCount.Text) - ParseCount(lblPayOnAsstCount.Text);
                    if (value3 > 0)
                    {
                        lblOutstandingPaymentsCount.Text = string.Format("{0:n0}", Convert.ToInt64(value3.ToString()));
                    }
                }
                // Runs after the branch. Its loaders write LblPayAmtNoAsst and
                // lblPayWithoutAsstCount again, so when they reach those assignments their values
                // replace the ones set by the payment-details call above.
                UserLevelId();
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Parses a count label that may contain group separators. Any text that fails, such as "",
        /// "-5" or a decimal, yields 0, because TryParse sets the out value to 0 on failure.
        /// </summary>
        private static long ParseCount(string text)
        {
            // Only AllowThousands is given, so leading or trailing spaces and signs are rejected.
            // Separators follow the current culture, e.g. "1,234" gives 1234 in an English
            // culture.
            long.TryParse(text, NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out var result);
            return result;
        }

        /// <summary>
        /// Loads the payments made without an assessment and the excess payments, choosing the
        /// institution-wide or ministry-scoped calls.
        /// </summary>
        private void UserLevelId()
        {
            var val = SessionNullChecker.ObjectToString(Session["HarmonizedStatus"]);
            var boolVal = Global.Configs.HarmonizedStatus;
            // Tests only the HarmonizedStatus part of AssignRole's condition, not the
            // ministry-name match. A user who got the institution-wide branch through the name
            // alone, with a false status, is served the ministry-scoped calls here. Non-boolean
            // status text throws, and the exception goes to AssignRole's catch.
            if (Convert.ToBoolean(val) && (val == Convert.ToString(boolVal)))
            {
                TotalWithOutPaymentInCollection();
                ExcessPaymentInCollection();
            }
            else
            {
                TotalMdaPaymentWithOutInCollection();
                ExcessMdaPaymentInCollection();
            }
        }

        /// <summary>
        /// App-relative logo path built from the session institution code, e.g. code 12 gives
        /// "~/InstitutionImages/12.png". A missing code interpolates as empty, giving
        /// "~/InstitutionImages/.png".
        /// </summary>
        protected string InstImgindex
        {
            get
            {
                var imgPath = $"~/InstitutionImages/{Session["InstitutionCode"]}.png";
                return imgPath;
            }
        }

        /// <summary>
        /// Favicon path in a per-institution folder, e.g. "~/InstitutionImages/12/favicon.ico".
        /// </summary>
        protected string InstImgIco
        {
            get
            {
                var imgPath = $"~/InstitutionImages/{Session["InstitutionCode"]}/favicon.ico";
                return imgPath;
            }
        }

        
        /// <summary>
        /// Runs usp_FunnelAssValueGraph for the selected year and session MinID and returns the
        /// result table as JSON text. On any exception it logs and returns null.
        /// </summary>
        protected string AssItemFunnelValueMin()
        {
            var decider = false;
            try
            {
                const string cmString = "[usp_FunnelAssValueGraph]";
                var sqlCommand = new SqlCommand(cmString) { CommandType = CommandType.StoredProcedure };
                // The year is passed as a string and is "0" when _selectedYearvalue was not set in
                // this request.
                sqlCommand.Parameters.AddWithValue("@TaxYear", _selectedYearvalue.ToString());
                sqlCommand.Parameters.AddWithValue("@mincode", Convert.ToString(Session["MinID"]));
                var tableResult = DbUtils.SqlSelect(sqlCommand);
                // Newtonsoft serializes the table returned by DbUtils.SqlSelect as a JSON array
                // with one object per row.
                var jsonString = JsonConvert.SerializeObject(tableResult);
                return jsonString;
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }

        /// <summary>
        /// Static page method that client script can call through ASP.NET AJAX. Being static, it
        /// cannot use the session, the labels or _selectedYearvalue. It runs the same procedure as
        /// AssItemFunnelValueMin with no parameters bound, and returns the JSON or, after logging,
        /// null.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static string AssItemFunnelValueMinTest()
        {
            var decider = false;
            try
            {
                const string cmString = "[usp_FunnelAssValueGraph]";
                var sqlCommand = new SqlCommand(cmString) { CommandType = CommandType.StoredProcedure };
                // No @TaxYear or @mincode are added here; the procedure receives only what it can
                // run without them.
                var tableResult = DbUtils.SqlSelect(sqlCommand);
                var jsonString = JsonConvert.SerializeObject(tableResult);
                return jsonString;
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            return null;
        }

        /// <summary>
        /// Fetches funnel data from the service at ZaldetorWebUrl for the institution code in
        /// LblInstitutionCode and the selected year, re-serialized as JSON. It returns null after
        /// logging any failure.
        /// </summary>
        protected string AssItemFunnelValueService()
        {
            var decider = false;
            try
            {
                var webClient = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var instcod = LblInstitutionCode.Text;
                var taxYear = _selectedYearvalue.ToString();
                // The route is built by concatenation, e.g. institution "12" and year 2024 give
                // "api/GetFunnelValueService/12/2024". An empty label produces an empty path
                // segment.
                var serviceResponse = webClient.GetRemoteService<List<AssItemPerYearGraph>>("api/GetFunnelValueService/" + instcod + "/" + taxYear);
                var jsonString = JsonConvert.SerializeObject(serviceResponse);
                return jsonString;
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }

        /// <summary>
        /// Same service pattern as AssItemFunnelValueService, but the route carries only the
        /// institution code, so the result is not limited to the selected year.
        /// </summary>
        protected string AssmtVsPaymentGraphService1()
        {
            var decider = false;
            try
            {
                var webClient = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var instcod = LblInstitutionCode.Text;
                var serviceResponse = webClient.GetRemoteService<List<AssItemPerYearGraph>>("api/GetAssmtVsPaymentGraph/" + instcod);
                var jsonString = JsonConvert.SerializeObject(serviceResponse);
                return jsonString;
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }

        /// <summary>
        /// Database form of the assessment-versus-payment graph: runs usp_AssmtVsPaymentGraph for
        /// the institution label and session MinID and returns the table as JSON, or null after
        /// logging.
        /// </summary>
        protected string AssmtVsPaymentGraphServiceMin1()
        {
            var decider = false;
            try
            {
                const string cmString = "[usp_AssmtVsPaymentGraph]";
                var sqlCommand = new SqlCommand(cmString) { CommandType = CommandType.StoredProcedure };
                sqlCommand.Parameters.AddWithValue("@MerchantCode", LblInstitutionCode.Text);
                sqlCommand.Parameters.AddWithValue("@mincode", Convert.ToString(Session["MinID"]));
                var tableResult = DbUtils.SqlSelect(sqlCommand);

                var jsonString = JsonConvert.SerializeObject(tableResult);
                return jsonString;
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }

        /// <summary>
        /// Reads the current- and previous-year payment totals for the state merchant from the
        /// collection database and returns them as a one-item JSON list. When the first table is
        /// empty, the item has zero sums instead.
        /// </summary>
        protected string AssmtVsPaymentGraphService()
        {
            var decider = false;
            try
            {
                // The merchant code is the session StateID, not the institution code; AgencyCode
                // is left null so no ministry value is bound.
                var parameterss = new PaymentInfoParameters
                {
                    MerchantCode = Convert.ToString(Session["StateID"]),
                    AppName = Global.Configs.AppName,
                    AgencyCode = null, //insert a ref.No that will return a null
                };

                const string cmString1 = "[Collection].[GetTotalAnnualPaymentFromCollectionReport]";
                var sqlCommand1 = new SqlCommand(cmString1) { CommandType = CommandType.StoredProcedure };
                sqlCommand1.Parameters.AddWithValue("@TaxYear", _selectedYearvalue.ToString());
                sqlCommand1.Parameters.AddWithValue("@MerchantCode", parameterss.MerchantCode);
                sqlCommand1.Parameters.AddWithValue("@AppName", Global.Configs.AppName);
                sqlCommand1.Parameters.AddWithValue("@AgencyCode", parameterss.AgencyCode);
                // Runs against the Constants.CollectionSql connection, not ConStr. The code
                // expects two result tables: the current-year row first and the previous-year row
                // second.
                var tableResult1 = StoreProcedureHandler.SqlSelectDataSet(sqlCommand1, Constants.CollectionSql);
                var jsonString1 = JsonConvert.SerializeObject(tableResult1);
                var totalPaymentList = new List<TotalPaymentList>();

                // Only the first table's row count is checked. If it has rows but the second table
                // is missing or empty, the Tables[1] access throws, the catch logs it and the
                // method returns null.
                if (tableResult1.Tables != null && tableResult1.Tables[0].Rows.Count > 0)
                {
                    // Direct casts require non-null values of the exact types: a DBNull sum or a
                    // non-decimal column throws InvalidCastException, which the catch logs before
                    // returning null.
                    var tPayment = new TotalPaymentList
                    {
                        AppName = (string)tableResult1.Tables[0].Rows[0]["AppName"],
                        PrevYearSum = (decimal)tableResult1.Tables[1].Rows[0]["PrevYearSum"],
                        CurrentYearSum = (decimal)tableResult1.Tables[0].Rows[0]["CurrentYearSum"],
                    };
                    totalPaymentList.Add(tPayment);
                    var resultString = JsonConvert.SerializeObject(totalPaymentList);
                    return resultString;
                }
                // Fallback used when the current-year table has no rows: one entry named "CMBS"
                // with both sums at 0.00, so the caller still receives a one-element list.
                var tPaymens = new TotalPaymentList
                {
                    AppName = "CMBS",
                    PrevYearSum = 0.00M,
                    CurrentYearSum = 0.00M,
                };
                totalPaymentList.Add(tPaymens);
                var resultStrings = JsonConvert.SerializeObject(totalPaymentList);
                return resultStrings;
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }

        protected string AssmtVsPaymentGraphServiceMin(string id)
        {
            var decider = false;
            try
            {
                var parameterss = new PaymentInfoParameters
                {
                    MerchantCode = Convert.ToString(Session["StateID"]),
                    AppName = Global.Configs.AppName,
                    AgencyCode = Convert.ToString(Session["MinistryCode"]),
                };

                const string cmString1 = "[Collection].[GetTotalAnnualPaymentFromCollectionReport]";
                var sqlCommand1 = new SqlCommand(cmString1) { CommandType = CommandType.StoredProcedure };
                sqlCommand1.Parameters.AddWithValue("@TaxYear", _selectedYearvalue.ToString());
                sqlCommand1.Parameters.AddWithValue("@MerchantCode", parameterss.MerchantCode);
                sqlCommand1.Parameters.AddWithValue("@AppName", Global.Configs.AppName);
                sqlCommand1.Parameters.AddWithValue("@AgencyCode", parameterss.AgencyCode);
                var tableResult1 = StoreProcedureHandler.SqlSelectDataSet(sqlCommand1, Constants.CollectionSql);
                var jsonString1 = JsonConvert.SerializeObject(tableResult1);
                var totalPaymentList = new List<TotalPaymentList>();

                if (tableResult1.Tables != null && tableResult1.Tables[0].Rows.Count > 0)
                {
                    var tPayment = new TotalPaymentList
                    {
                        AppName = (string)tableResult1.Tables[0].Rows[0]["AppName"],
                        PrevYearSum = (decimal)tableResult1.Tables[1].Rows[0]["PrevYearSum"],
                        CurrentYearSum = (decimal)tableResult1.Tables[0].Rows[0]["CurrentYearSum"],
                    };
                    totalPaymentList.Add(tPayment);
                    var resultString = JsonConvert.SerializeObject(totalPaymentList);
                    return resultString;
                }
                // Same zero-sum fallback as the institution-wide form.
                var tPaymens = new TotalPaymentList
                {
                    AppName = "CMBS",
                    PrevYearSum = 0.00M,
                    CurrentYearSum = 0.00M,
                };
                totalPaymentList.Add(tPaymens);
                var resultStrings = JsonConvert.SerializeObject(totalPaymentList);
                return resultStrings;
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }

        /// <summary>
        /// Counts ministries belonging to the session institution, writes the grouped count to
        /// LblUserCount and returns the raw count text. On a SqlException it returns "0" and leaves
        /// the label as it was.
        /// </summary>
        private string GetMinistryCount()
        {
            _cmd.Connection = _con;
            _con.Open();
            _cmd.CommandText = "SELECT count(MinID) \u00A0FROM dbo.Ministry WHERE Ministry.InstitutionCode = @InstitutionCode";
            _cmd.Parameters.Clear();
            _cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
            try
            {
                _con.Close();
                _con.Open();
                
                var returnValue = _cmd.ExecuteScalar().ToString();
                // For example, 15 ministries give "15" in the label, and the unformatted "15" is
                // returned.
                LblUserCount.Text = string.Format("{0:n0}", Convert.ToInt64(returnValue));
                _con.Close();
                return returnValue;
            }
            catch (SqlException ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
                return "0";
            }
        }

        /// <summary>
        /// Loads payments made against assessments and payments not yet reconciled for the whole
        /// state merchant and the selected year into four labels. It returns null on every path;
        /// its effect is the label updates.
        /// </summary>
        public string ShowHarmPaymentDetails()
        {
            var decider = false;

            try
            {
                // PlatformCode and TaxYear are set on this object, but only its MerchantCode and
                // AgencyCode are passed to the procedure below.
                var uy = new PaymentInfoParameters
                {
                    MerchantCode = Convert.ToString(Session["StateID"]),
                    PlatformCode =  Global.Configs.AppName,
                    TaxYear = _selectedYearvalue.ToString(),
                    AgencyCode = null //insert a ref.No that will return a null
                };

                ////result starts here
                const string cmString = "[Collection].[GetPaymentOnAssessmentAndUnReconciledPaymentFromCollectionReport]";
                var sqlCommand = new SqlCommand(cmString) { CommandType = CommandType.StoredProcedure };
                sqlCommand.Parameters.AddWithValue("@TaxYear", _selectedYearvalue.ToString());
                sqlCommand.Parameters.AddWithValue("@MerchantCode", uy.MerchantCode);
                sqlCommand.Parameters.AddWithValue("@AppName", Global.Configs.AppName);
                sqlCommand.Parameters.AddWithValue("@AgencyCode", uy.AgencyCode);
                var tableResult = StoreProcedureHandler.SqlSelectDataSet(sqlCommand, Constants.CollectionSql);
                // Two tables are read: table 0 holds OnAssessmentSum and OnAssessmentCount, table
                // 1 holds NoAssessmentSum and NoAssessmentCount.
                if (tableResult.Tables != null && tableResult.Tables.Count > 0)
                {
                    //Sum of payment on Assessment
                    if (tableResult.Tables[0].Rows.Count > 0 && !string.IsNullOrEmpty(Convert.ToString(tableResult.Tables[0].Rows[0]["OnAssessmentSum"])))
                    {
                        // Convert.ToString of DBNull gives "", so the check above skips a NULL sum
                        // and leaves the labels as they were. The count must be a SQL int,
                        // otherwise the cast throws.
                        var value2 = (decimal)tableResult.Tables[0].Rows[0]["OnAssessmentSum"];
                        var count = (int)tableResult.Tables[0].Rows[0]["OnAssessmentCount"];
                        // Non-positive sums show "0.00"; for example 600000 gives "600,000.00".
                        // AssignRole later parses this label back to a number.
                        LblPayAmt.Text = (value2 > 0) ? value2.ToString("N") : "0.00";
                        lblPayOnAsstCount.Text = string.Format("{0:n0}", Convert.ToInt64(count.ToString()));
                    }
                    // Values set here for payments without assessment are written again by
                    // UserLevelId's loaders, which run after this method within AssignRole.
                    if (tableResult.Tables[1].Rows.Count > 0 && !string.IsNullOrEmpty(Convert.ToString(tableResult.Tables[1].Rows[0]["NoAssessmentSum"])))
                    {
                        var value = (decimal)tableResult.Tables[1].Rows[0]["NoAssessmentSum"];
                        var count = (int)tableResult.Tables[1].Rows[0]["NoAssessmentCount"];
                        LblPayAmtNoAsst.Text = (value > 0) ? value.ToString("N") : "0.00";
                        lblPayWithoutAsstCount.Text = string.Format("{0:n0}", Convert.ToInt64(count.ToString()));
                    }
                    //result ends here
                }
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }

        public string ShowPaymentDetails()
        {
            var decider = false;

            try
            {
                var minCode = Convert.ToString(Session["MinistryCode"]);
                var uy = new PaymentInfoParameters
                {
                    MerchantCode = Convert.ToString(Session["StateID"]),
                    PlatformCode =  Global.Configs.AppName,
                    TaxYear = _selectedYearvalue.ToString(),
                    AgencyCode = minCode
                };

                ////result starts here
                const string cmString = "[Collection].[GetPaymentOnAssessmentAndUnReconciledPaymentFromCollectionReport]";
                var sqlCommand = new SqlCommand(cmString) { CommandType = CommandType.StoredProcedure };
                sqlCommand.Parameters.AddWithValue("@TaxYear", _selectedYearvalue.ToString());
                sqlCommand.Parameters.AddWithValue("@MerchantCode", uy.MerchantCode);
                sqlCommand.Parameters.AddWithValue("@AppName", Global.Configs.AppName);
                sqlCommand.Parameters.AddWithValue("@AgencyCode", uy.AgencyCode);
                var tableResult = StoreProcedureHandler.SqlSelectDataSet(sqlCommand, Constants.CollectionSql);
                if (tableResult.Tables != null && tableResult.Tables.Count > 0)
                {
                    //Sum of payment on Assessment
                    if (tableResult.Tables[0].Rows.Count > 0 && !string.IsNullOrEmpty(Convert.ToString(tableResult.Tables[0].Rows[0]["OnAssessmentSum"])))
                    {
                        var value2 = (decimal)tableResult.Tables[0].Rows[0]["OnAssessmentSum"];
                        var count = (int)tableResult.Tables[0].Rows[0]["OnAssessmentCount"];
                        LblPayAmt.Text = (value2 > 0) ? value2.ToString("N") : "0.00";
                        lblPayOnAsstCount.Text = string.Format("{0:n0}", Convert.ToInt64(count.ToString()));
                    }
                    if (tableResult.Tables[1].Rows.Count > 0 && !string.IsNullOrEmpty(Convert.ToString(tableResult.Tables[1].Rows[0]["NoAssessmentSum"])))
                    {
                        var value = (decimal)tableResult.Tables[1].Rows[0]["NoAssessmentSum"];
                        var count = (int)tableResult.Tables[1].Rows[0]["NoAssessmentCount"];
                        LblPayAmtNoAsst.Text = (value > 0) ? value.ToString("N") : "0.00";
                        lblPayWithoutAsstCount.Text = string.Format("{0:n0}", Convert.ToInt64(count.ToString()));
                    }
                    //result ends here
                }
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }

        /// <summary>
        /// Posts the state merchant, app name and tax year to the payment validation service and
        /// fills the without-assessment amount and count labels from the returned payment records.
        /// On a non-success status it logs and returns the reason phrase; in the other cases it
        /// returns JSON text or null.
        /// </summary>
        public string TotalWithOutPaymentInCollection()
        {
            var decider = false;

            try
            {
                var uy = new PaymentInfoParameters
                {
                    MerchantCode = Convert.ToString(Session["StateID"]),
                    PlatformCode =  Global.Configs.AppName,
                    TaxYear = _selectedYearvalue.ToString(),
                };

                var json = JsonConvert.SerializeObject(uy);

                // The request goes to PaymentValidationApiUrl, a different base address from the
                // collection and web services used elsewhere.
                var client = _serviceHelper.InitializeClient(Global.Configs.PaymentValidationApiUrl);
                // Blocks on .Result, so the page request waits for the POST to complete.
                // PostAsJsonAsync serializes uy as the JSON body.
                var response = client.PostAsJsonAsync("api/GetTotalPaymentWithoutAssBasedDetails", uy).Result;//sends the payload here

                // A failed status is logged and its ReasonPhrase returned; the labels keep their
                // earlier values, which are those from ShowHarmPaymentDetails.
                if (!response.IsSuccessStatusCode)
                {
                    var message = response.ReasonPhrase;
                    var logger = new LoggerConfiguration()
                       .WriteTo.MSSqlServer(Constants.Conn,
                       "Logs")
                       .CreateLogger();
                    logger.Fatal("Method: TotalWithOutPaymentInCollection| Page:Index | Url: Service response is not successful! Unable to fetch Total Payment On Assessment From Collection - " + response.ReasonPhrase);
                    return message;
                }
                // Reads the body as a ResponseMessage wrapper; the payment list is in
                // RecordResponseObject. If that is null, no label is changed and the method falls
                // through to return null.
                var respMsg = response.Content.ReadAsAsync<ResponseMessage<List<Paymentinfo>>>().Result;

                //Array of Payments Done Outside
                if (respMsg.RecordResponseObject != null)
                {
                    var paymentinfos = new List<Paymentinfo>();
                    // Only positive Amountpaid values are summed, and each value goes through
                    // Convert.ToDecimal. A value that cannot convert throws, and the catch logs
                    // it.
                    var totalPaymentWithOut =
                                respMsg.RecordResponseObject.Where(x => Convert.ToDecimal(x.Amountpaid) > 0).Sum(x => Convert.ToDecimal(x.Amountpaid));
                    // Counts every record, including zero or negative amounts. For example,
                    // amounts 100, 0 and 50 give a sum of 150.00 and a count of 3.
                    var count = respMsg.RecordResponseObject.Count();
                    LblPayAmtNoAsst.Text = (totalPaymentWithOut > 0) ? totalPaymentWithOut.ToString("N") : "0.00";
                    lblPayWithoutAsstCount.Text = string.Format("{0:n0}", Convert.ToInt64(count.ToString()));
                    // The serialized list is the freshly created paymentinfos, which nothing adds
                    // to, so the returned text is "[]".
                    var jsonString = JsonConvert.SerializeObject(paymentinfos);
                    return jsonString;
                }


            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }

        /// <summary>
        /// Ministry-scoped form of TotalWithOutPaymentInCollection. It sends the same payload, with
        /// no agency in it, and then filters the returned records in memory to those whose
        /// AgencyCode equals the session MinistryCode.
        /// </summary>
        public string TotalMdaPaymentWithOutInCollection()
        {
            var decider = false;
            try
            {
                var minCode = Convert.ToString(Session["MinistryCode"]);
                var uy = new PaymentInfoParameters
                {
                    MerchantCode = Convert.ToString(Session["StateID"]),
                    PlatformCode =  Global.Configs.AppName,
                    TaxYear = _selectedYearvalue.ToString(),
                };

                var json = JsonConvert.SerializeObject(uy);
                var client = _serviceHelper.InitializeClient(Global.Configs.PaymentValidationApiUrl);
                var response = client.PostAsJsonAsync("api/GetTotalPaymentWithoutAssBasedDetails", uy).Result;//sends the payload here

                if (!response.IsSuccessStatusCode)
                {
                    var message = response.ReasonPhrase;
                    var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                        .CreateLogger();
                    logger.Fatal("Method: ShowPaymentDetails| Page:Index | Url: Service response is not successful! Unable to fetch Total Payment On Assessment From Collection - " + response.ReasonPhrase);
                    return message;
                }

                var respMsg = response.Content.ReadAsAsync<ResponseMessage<List<Paymentinfo>>>().Result;

                //Array of Payments Done Outside
                if (respMsg.RecordResponseObject != null)
                {
                    var paymentinfos = new List<Paymentinfo>();
                    // Both conditions must hold for a record to be summed: positive Amountpaid and
                    // an AgencyCode equal to the ministry code text.
                    var totalPaymentWithOut =
                                respMsg.RecordResponseObject.Where(x => Convert.ToDecimal(x.Amountpaid) > 0 && x.AgencyCode == SessionNullChecker.ObjectToString(minCode)).Sum(x => Convert.ToDecimal(x.Amountpaid));
                    // The count uses only the agency filter, so non-positive payments of this
                    // ministry are counted but not summed.
                    var count = respMsg.RecordResponseObject.Where(x => x.AgencyCode == SessionNullChecker.ObjectToString(minCode)).Count();
                    LblPayAmtNoAsst.Text = (totalPaymentWithOut > 0) ? totalPaymentWithOut.ToString("N") : "0.00";
                    lblPayWithoutAsstCount.Text = string.Format("{0:n0}", Convert.ToInt64(count.ToString()));
                    var jsonString = JsonConvert.SerializeObject(paymentinfos);
                    return jsonString;
                }
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }

        /// <summary>
        /// Loads the total payments and the payments made today for the state merchant and year
        /// from the collection database into five labels. It returns null on every path.
        /// </summary>
        public string TotalPaymentInCollection()
        {
            var decider = false;

            try
            {
                var uy = new PaymentInfoParameters
                {
                    MerchantCode = Convert.ToString(Session["StateID"]),
                    PlatformCode = Global.Configs.AppName,
                    TaxYear = _selectedYearvalue.ToString(),
                    AgencyCode = null //insert a ref.No that will return a null
                };

                ////result starts here
                const string cmString = "[Collection].[GetTotalPaymentAndAmountPaidTodayFromCollectionReport]";
                var sqlCommand = new SqlCommand(cmString) { CommandType = CommandType.StoredProcedure };
                sqlCommand.Parameters.AddWithValue("@TaxYear", _selectedYearvalue.ToString());
                sqlCommand.Parameters.AddWithValue("@MerchantCode", uy.MerchantCode);
                sqlCommand.Parameters.AddWithValue("@AppName", Global.Configs.AppName);
                sqlCommand.Parameters.AddWithValue("@AgencyCode", uy.AgencyCode);
                var tableResult = StoreProcedureHandler.SqlSelectDataSet(sqlCommand, Constants.CollectionSql);
                // Expects two tables: table 0 with TotalSum and TotalCount, table 1 with TodaySum
                // and TodayCount. A NULL sum skips the matching labels.
                if (tableResult.Tables != null && tableResult.Tables.Count > 0)
                {
                    //Sum of all Payment
                    if (tableResult.Tables[0].Rows.Count > 0 && !string.IsNullOrEmpty(Convert.ToString(tableResult.Tables[0].Rows[0]["TotalSum"])))
                    {
                        var value = (decimal)tableResult.Tables[0].Rows[0]["TotalSum"];
                        var count = (int)tableResult.Tables[0].Rows[0]["TotalCount"];
                        // The raw count is written unformatted here, while lblGlobalPayCount gets
                        // the grouped form, e.g. 1234 gives "1234" and "1,234".
                        lblRawTotalPayCount.Text = count.ToString();
                        LblGlobalPay.Text = (value > 0) ? value.ToString("N") : "0.00";
                        lblGlobalPayCount.Text = string.Format("{0:n0}", Convert.ToInt64(count.ToString()));
                    }

                    //Sum of Payment made Today
                    if (tableResult.Tables[1].Rows.Count > 0 && !string.IsNullOrEmpty(Convert.ToString(tableResult.Tables[1].Rows[0]["TodaySum"])))
                    {
                        // Today's figures are set independently; if table 1 is missing, the
                        // Tables[1] access throws after the totals were already written, and the
                        // catch logs it.
                        var value = (decimal)tableResult.Tables[1].Rows[0]["TodaySum"];
                        var count = (int)tableResult.Tables[1].Rows[0]["TodayCount"];
                        lblTodayPayments.Text = (value > 0) ? value.ToString("N") : "0.00";
                        lblTodayPaymentsCount.Text = string.Format("{0:n0}", Convert.ToInt64(count.ToString()));
                    }
                    //result ends here
                }
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }

        public string TotalMdaPaymentInCollection()
        {
            var decider = false;

            try
            {
                var minCode = Convert.ToString(Session["MinistryCode"]);
                var uy = new PaymentInfoParameters
                {
                    MerchantCode = Convert.ToString(Session["StateID"]),
                    PlatformCode = Global.Configs.AppName,
                    TaxYear = _selectedYearvalue.ToString(),
                    AgencyCode = minCode
                };

                ////result starts here
                const string cmString = "[Collection].[GetTotalPaymentAndAmountPaidTodayFromCollectionReport]";
                var sqlCommand = new SqlCommand(cmString) { CommandType = CommandType.StoredProcedure };
                sqlCommand.Parameters.AddWithValue("@TaxYear", _selectedYearvalue.ToString());
                sqlCommand.Parameters.AddWithValue("@MerchantCode", uy.MerchantCode);
                sqlCommand.Parameters.AddWithValue("@AppName", Global.Configs.AppName);
                sqlCommand.Parameters.AddWithValue("@AgencyCode", uy.AgencyCode);
                var tableResult = StoreProcedureHandler.SqlSelectDataSet(sqlCommand, Constants.CollectionSql);
                if (tableResult.Tables != null && tableResult.Tables.Count > 0)
                {
                    //Sum of all Payment
                    if (tableResult.Tables[0].Rows.Count > 0 && !string.IsNullOrEmpty(Convert.ToString(tableResult.Tables[0].Rows[0]["TotalSum"])))
                    {
                        var value = (decimal)tableResult.Tables[0].Rows[0]["TotalSum"];
                        var count = (int)tableResult.Tables[0].Rows[0]["TotalCount"];
                        lblRawTotalPayCount.Text = count.ToString();
                        LblGlobalPay.Text = (value > 0) ? value.ToString("N") : "0.00";
                        lblGlobalPayCount.Text = string.Format("{0:n0}", Convert.ToInt64(count.ToString()));
                    }

                    //Sum of Payment made Today
                    if (tableResult.Tables[1].Rows.Count > 0 && !string.IsNullOrEmpty(Convert.ToString(tableResult.Tables[1].Rows[0]["TodaySum"])))
                    {
                        var value = (decimal)tableResult.Tables[1].Rows[0]["TodaySum"];
                        var count = (int)tableResult.Tables[1].Rows[0]["TodayCount"];
                        lblTodayPayments.Text = (value > 0) ? value.ToString("N") : "0.00";
                        lblTodayPaymentsCount.Text = string.Format("{0:n0}", Convert.ToInt64(count.ToString()));
                    }
                    //result ends here
                }
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }

       //Not in Use
        private void TodayApprovedAssessmentSum()
        {
            // Runs SumOfTodayAssessments on the main connection for the institution with a null
            // ministry. It reads the approved sum from table 0 and the count from table 1 into
            // locals.
            var decider = false;

            const string cmString = "[SumOfTodayAssessments]";

            try
            {
                var sqlCommand = new SqlCommand(cmString) { CommandType = CommandType.StoredProcedure };
                // The institution code is parsed from the label as a long; a blank or non-numeric
                // label throws FormatException, which the catch logs.
                var instcod = Convert.ToInt64(LblInstitutionCode.Text);
                sqlCommand.Parameters.AddWithValue("@InstitutionCode", instcod);
                sqlCommand.Parameters.AddWithValue("@MinId", null);
                var tableResult = StoreProcedureHandler.SqlSelectDataSet(sqlCommand, Constants.Conn);
                if (tableResult.Tables != null && tableResult.Tables.Count > 0)
                {
                    if (tableResult.Tables[0].Rows.Count > 0 &&!string.IsNullOrEmpty(Convert.ToString(tableResult.Tables[0].Rows[0]["TotalApprovedAssessment"])))
                    {
                        // The sum cast needs a non-null decimal. The count is taken from the first
                        // row of the second table, so a missing second table throws and is logged.
                        var totalAssSum = (decimal)tableResult.Tables[0].Rows[0]["TotalApprovedAssessment"];
                        var count = Convert.ToString(tableResult.Tables[1].Rows[0]["TotalApprovedAssessmentCount"]);
                    }
                }
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }

            if (decider)
            {
                Response.Redirect("~/Issues");
            }
        }
        //Not in Use
        private void TodayMdaApprovedAssessmentSum()
        {
            // Ministry form of TodayApprovedAssessmentSum: both the institution code and the
            // ministry id are parsed from labels as longs and passed to the same procedure.
            var decider = false;

            const string cmString = "[SumOfTodayAssessments]";

            try
            {
                var sqlCommand = new SqlCommand(cmString) { CommandType = CommandType.StoredProcedure };
                var instcod = Convert.ToInt64(LblInstitutionCode.Text);
                var minCode = Convert.ToInt64(LblMinID.Text);
                sqlCommand.Parameters.AddWithValue("@InstitutionCode", instcod);
                sqlCommand.Parameters.AddWithValue("@MinId", minCode);
                var tableResult = StoreProcedureHandler.SqlSelectDataSet(sqlCommand, Constants.Conn);
                if (tableResult.Tables != null && tableResult.Tables.Count > 0)
                {
                    if (tableResult.Tables[0].Rows.Count > 0 && !string.IsNullOrEmpty(Convert.ToString(tableResult.Tables[0].Rows[0]["TotalApprovedAssessment"])))
                    {
                        var totalAssSum = (decimal)tableResult.Tables[0].Rows[0]["TotalApprovedAssessment"];
                        var count = Convert.ToString(tableResult.Tables[1].Rows[0]["TotalApprovedAssessmentCount"]);
                    }
                }
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }

            if (decider)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Asks the web service for the unpaid assessments of the institution and year, then writes
        /// the sum of their outstanding liabilities to lblExpectedPayment, or "0.00" for an empty
        /// list.
        /// </summary>
        private void ShowHarmUnpaidAsstDetails()
        {
            var decider = false;
            try
            {
                var webClient = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                // Convert.ToInt64 of a missing session value gives 0, so the route then carries 0
                // as the institution segment.
                var institutioncode = Convert.ToInt64(Session["InstitutionCode"]);
                var taxYear = _selectedYearvalue.ToString();
                // The last route segment is the literal "0"; ShowUnpaidAsstDetails passes the
                // session ministry code in the same position.
                var adminMan = 0.ToString();
                var unpaidRespItems = webClient.GetRemoteService<List<HarmonizedDl>>("api/DisplayUnPaidAssessment/" + institutioncode + "/" + taxYear + "/" + adminMan);

                var paymentinfos = new List<HarmonizedDl>();
                // A null result makes .Count throw; the catch logs it and the label keeps its
                // previous text. A non-empty list gives a sum such as 250000 shown as
                // "250,000.00".
                if (unpaidRespItems.Count > 0)
                {
                    var value3 = unpaidRespItems.Sum(x => x.OutStandingLiabilities);
                    lblExpectedPayment.Text = value3.ToString("N");
                }
                else
                {
                    lblExpectedPayment.Text = "0.00";
                }

            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                     .WriteTo.MSSqlServer(Constants.Conn,
                     "Logs")
                     .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Ministry form of ShowHarmUnpaidAsstDetails: the route's last segment is the session
        /// MinistryCode, so only that ministry's unpaid assessments are summed.
        /// </summary>
        private void ShowUnpaidAsstDetails()
        {
            var decider = false;
            try
            {
                var webClient = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutioncode = Convert.ToInt64(Session["InstitutionCode"]);
                var minCode = Convert.ToString(Session["MinistryCode"]); ;
                var taxYear = _selectedYearvalue.ToString();
                var unpaidRespItems = webClient.GetRemoteService<List<HarmonizedDl>>("api/DisplayUnPaidAssessment/" + institutioncode + "/" + taxYear + "/" + minCode);
                var paymentinfos = new List<HarmonizedDl>();
                if (unpaidRespItems.Count > 0)
                {
                    var value3 = unpaidRespItems.Sum(x => x.OutStandingLiabilities);
                    lblExpectedPayment.Text = value3.ToString("N");
                }
                else
                {
                    lblExpectedPayment.Text = "0.00";
                }
                
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                     .WriteTo.MSSqlServer(Constants.Conn, 
                     "Logs")
                     .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Fetches excess payments for the state merchant and year from the collection service and
        /// passes them to CalculateExcessPayments, which fills the excess labels. The returned
        /// MessageClass is the new instance created at the start.
        /// </summary>
        private MessageClass ExcessPaymentInCollection()
        {
            var decider = false;
            var messageClass = new MessageClass();
            try
            {
                // AgencyCode here is the four-letter text "null", not a null reference, because it
                // travels as a header value below.
                var uy = new PaymentInfoParameters
                {
                    MerchantCode = Convert.ToString(Session["StateID"]),
                    AppName = Global.Configs.AppName,
                    AgencyCode = "null", //insert a ref.No that will return a null
                    Year = _selectedYearvalue.ToString()
                };

                var client = _serviceHelper.InitializeClient(Global.Configs.CollectionUrl);
                // Filters are sent as request headers rather than in the route or the body; the
                // route itself carries no parameters.
                client.DefaultRequestHeaders.Add("MerchantCode", uy.MerchantCode);
                client.DefaultRequestHeaders.Add("AppName", Global.Configs.AppName);
                client.DefaultRequestHeaders.Add("AgencyCode", uy.AgencyCode);
                client.DefaultRequestHeaders.Add("Year", uy.Year);

                var response = client.GetAsync("api/collection/payment/GetNewPaymentListExcess/").Result;//api
                // A failed status is logged at Error level, where the other methods use Fatal, and
                // the method returns without touching the excess labels.
                if (!response.IsSuccessStatusCode)
                {
                    var logger = new LoggerConfiguration()
                         .WriteTo.MSSqlServer(Constants.Conn,
                         "Logs")
                         .CreateLogger();
                    logger.Error("Service response is not successful! Unable to fetch Total Excess From Collection");
                    return messageClass;
                }

                var result = response.Content.ReadAsStringAsync().Result;
                // The body is read as a string and deserialized by hand into a ResponseData
                // wrapper; the payment list is in ResponseObject, not RecordResponseObject.
                var respMsg = JsonConvert.DeserializeObject<ResponseData<List<Paymentinfo>>>(result);
                // A null or empty list returns early, so the excess labels keep whatever they held
                // before.
                if (respMsg.ResponseObject == null || respMsg.ResponseObject.Count <= 0)
                    return messageClass;
                var count = respMsg.ResponseObject.Count;

                CalculateExcessPayments(respMsg.ResponseObject);
                var dum = JsonConvert.SerializeObject(respMsg);
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                  .WriteTo.MSSqlServer(Constants.Conn,
                  "Logs")
                  .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            return messageClass;
        }

        /// <summary>
        /// Ministry form of ExcessPaymentInCollection: the AgencyCode header carries the session
        /// MinistryCode, so the collection service filters the excess list by ministry.
        /// </summary>
        private MessageClass ExcessMdaPaymentInCollection()
        {
            var decider = false;
            var messageClass = new MessageClass();

            try
            {
                var minCode = Convert.ToString(Session["MinistryCode"]);
                var uy = new PaymentInfoParameters
                {
                    MerchantCode = Convert.ToString(Session["StateID"]),
                    AppName = Global.Configs.AppName,
                    AgencyCode = minCode,
                    Year = _selectedYearvalue.ToString()
                };

                var client = _serviceHelper.InitializeClient(Global.Configs.CollectionUrl);
                client.DefaultRequestHeaders.Add("MerchantCode", uy.MerchantCode);
                client.DefaultRequestHeaders.Add("AppName", Global.Configs.AppName);
                client.DefaultRequestHeaders.Add("AgencyCode", uy.AgencyCode);
                client.DefaultRequestHeaders.Add("Year", uy.Year);

                var response = client.GetAsync("api/collection/payment/GetNewPaymentListExcess/").Result;//api
                if (!response.IsSuccessStatusCode)
                {
                    var logger = new LoggerConfiguration()
                       .WriteTo.MSSqlServer(Constants.Conn,
                       "Logs")
                       .CreateLogger();
                    logger.Fatal(
                        "Method: ExcessMdaPaymentInCollection; Page: Index (Service response is not successful! Unable to fetch Total Excess From Collection) thrown an error ");
                    return messageClass;

                }

                var result = response.Content.ReadAsStringAsync().Result;
                var respMsg = JsonConvert.DeserializeObject<ResponseData<List<Paymentinfo>>>(result);
                if (respMsg.ResponseObject == null || respMsg.ResponseObject.Count <= 0)
                    return messageClass;
                var count = respMsg.ResponseObject.Count;

                CalculateExcessPayments(respMsg.ResponseObject);

                return messageClass;
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
            return messageClass;
        }

        /// <summary>
        /// Sums and counts the records with a positive Balance and writes them to the excess
        /// labels. Non-positive balances are ignored in both figures.
        /// </summary>
        private void CalculateExcessPayments(IEnumerable<Paymentinfo> collectionList)
        {
            var decider = false;

            try
            {
                // Materializes the sequence once, reusing it when it already is an array, so the
                // sum and the count below do not enumerate the source twice.
                var collectionListArray = collectionList as Paymentinfo[] ?? collectionList.ToArray();

                // For example, balances 20, -5, 0 and 30 give a sum of 50 shown as "50.00" and a
                // count of 2. A balance Convert.ToDecimal cannot read throws, and the catch logs
                // it.
                var value2 = collectionListArray.Where(x => Convert.ToDecimal(x.Balance) > 0).Sum(x => Convert.ToDecimal(x.Balance));
                var count = collectionListArray.Count(x => Convert.ToDecimal(x.Balance) > 0);
                lblExcessPayAnalysis.Text = (value2 > 0) ? value2.ToString("N") : "0.00";
                lblExcessPayAnalysisCount.Text = string.Format("{0:n0}", Convert.ToInt64(count));
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                  .WriteTo.MSSqlServer(Constants.Conn,
                  "Logs")
                  .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Gets the assessments in progress for the institution and year and writes a count to
        /// lblExpectedPaymentCount. Which count is written depends on the Decider flag of the first
        /// returned item.
        /// </summary>
        private void UnPaidAssessmentCount()
        {
            var decider = false;

            try
            {
                var webClient = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutioncode = Convert.ToInt64(Session["InstitutionCode"]);
                var minCode = "0";
                var minName = Convert.ToString(Session["MinName"]);
                var minId = Convert.ToString(Session["MinID"]);
                var sessionMindCode = Convert.ToString(Session["MinistryCode"]);

                //HarmonizationIdChecker
                var harmonizedName = Global.Configs.HarmonizedName;
                var value = SessionNullChecker.ObjectToString(Session["HarmonizedStatus"]);
                var boolValue = Global.Configs.HarmonizedStatus;
                // Same test as AssignRole's branch choice. When reached from its institution-wide
                // branch in the same request, the test holds again and "0" is used as the ministry
                // segment.
                if ((minName == harmonizedName) || (Convert.ToBoolean(value) && (value == Convert.ToString(boolValue))))
                {
                    minCode = "0";
                }
                else
                {
                    minCode = sessionMindCode;
                }

                // Example route: institution 12, year 2024 and the harmonized case give
                // "api/AssessmentInProgress/12/2024/0".
                var value3 = webClient.GetRemoteService<List<AssessmentInProgressDl>>($"api/AssessmentInProgress/{institutioncode}/{_selectedYearvalue.ToString()}/{minCode}");
                // With Decider 1 on the first item, items with a positive AssessedStatus are
                // counted, e.g. statuses 0, 2 and 1 give 2.
                if (value3 != null && value3.FirstOrDefault().Decider == 1)
                {
                    var count2 = value3.Where(x => x.AssessedStatus > 0).ToList().Count;
                    lblExpectedPaymentCount.Text = string.Format("{0:n0}", Convert.ToInt64(count2.ToString()));
                }
                else
                {
                    // Otherwise the first item's RecordCount is used as the total. An empty or
                    // null list makes the dereference throw; the catch logs it and the label is
                    // left unchanged.
                    var value2 = value3.FirstOrDefault().RecordCount;
                    lblExpectedPaymentCount.Text = string.Format("{0:n0}", Convert.ToInt64(value2.ToString()));
                }
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }

            if (decider)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Ministry form of UnPaidAssessmentCount that always sends the session MinistryCode,
        /// without the harmonized test.
        /// </summary>
        private void UnPaidAssessmentCountMin()
        {
            var decider = false;

            try
            {
                var webClient = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutioncode = Convert.ToInt64(Session["InstitutionCode"]);
                // The ministry code is parsed as a long: a missing value gives 0, and non-numeric
                // text throws FormatException, which the catch logs.
                var minCode = Convert.ToInt64(Session["MinistryCode"]); ;
                var value3 = webClient.GetRemoteService<List<AssessmentInProgressDl>>($"api/AssessmentInProgress/{institutioncode}/{_selectedYearvalue.ToString()}/{minCode}");
                if (value3 != null && value3.FirstOrDefault().Decider == 1)
                {
                    var count2 = value3.Where(x => x.AssessedStatus > 0).ToList().Count;
                    lblExpectedPaymentCount.Text = string.Format("{0:n0}", Convert.ToInt64(count2.ToString()));
                }
                else
                {
                    var value2 = value3.FirstOrDefault().RecordCount;
                    lblExpectedPaymentCount.Text = string.Format("{0:n0}", Convert.ToInt64(value2.ToString()));
                }
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }

            if (decider)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Gets the harmonized assessments with demand notices issued for the institution and year.
        /// It writes their total liabilities and their count; AssignRole reads both back for the
        /// outstanding figures.
        /// </summary>
        private void TotalCompletedHarmonizedAssessment()
        {
            var decider = false;

            try
            {
                var webClient = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutioncode = Convert.ToInt64(Session["InstitutionCode"]);
                // A null list makes the Sum calls below throw; the catch then leaves
                // lblMinAssRaised empty, and AssignRole's subtraction fails on it.
                var tcaPaymentResponse = webClient.GetRemoteService<List<HarmonizedDl>>("api/DisplayHarmonizedGeneratedForDemandNoticeIssued/" + institutioncode + "/" + _selectedYearvalue.ToString());

                var paymentinfos = new List<HarmonizedDl>();
                var value4 =
                   tcaPaymentResponse.Sum(x => x.OutStandingLiabilities);
                var value3 =
                   tcaPaymentResponse.Sum(x => x.AmountPaid);
                var value5 =
                   tcaPaymentResponse.Sum(x => x.TotalLiabilities);
                // N2 gives two decimals with group separators, e.g. 1500000 becomes
                // "1,500,000.00". AssignRole parses this text back with Convert.ToDecimal.
                lblMinAssRaised.Text = value5.ToString("N2");
                lblAsstCompletedCount.Text = string.Format("{0:n0}", Convert.ToInt64(tcaPaymentResponse.Count.ToString()));

                // Kept unformatted for ParseCount in AssignRole, next to the grouped version in
                // lblAsstCompletedCount.
                lblRawComAssCount.Text = tcaPaymentResponse.Count.ToString();
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Ministry form of TotalCompletedHarmonizedAssessment, using the by-ministry route with
        /// the session MinistryCode as its last segment.
        /// </summary>
        private void TotalCompletedMinistryAssessment()
        {
            var decider = false;
            try
            {
                var webClient = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutioncode = Convert.ToInt64(Session["InstitutionCode"]);

                var minCode = SessionNullChecker.ObjectToString(Session["MinistryCode"]);

                var tcaPaymentResponse = webClient.GetRemoteService<List<HarmonizedDl>>("api/DisplayHarmonizedGeneratedByMda/" + institutioncode + "/" + _selectedYearvalue.ToString() + "/" + minCode);
                var paymentinfos = new List<HarmonizedDl>();
                var value4 =
                   tcaPaymentResponse.Sum(x => x.OutStandingLiabilities);
                var value3 =
                   tcaPaymentResponse.Sum(x => x.AmountPaid);
                var value5 =
                   tcaPaymentResponse.Sum(x => x.TotalLiabilities);
                lblMinAssRaised.Text = value5.ToString("N2");
                lblAsstCompletedCount.Text = string.Format("{0:n0}", Convert.ToInt64(tcaPaymentResponse.Count.ToString()));
                lblRawComAssCount.Text = tcaPaymentResponse.Count.ToString();
            }
            catch (Exception ex)
            {
                var errorDetails = ex.Output();
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, errorDetails));
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Sums the positive Amountpaid values into LblGlobalPay and counts all records into
        /// lblGlobalPayCount. Unlike most methods here, a failure is logged and then sends the user
        /// to ~/Issues.
        /// </summary>
        private void CalculateTotalPayments(IEnumerable<Paymentinfo> collectionList)
        {
            var decider = false;

            try
            {
                var paymentinfos = new List<PayerPaymentNormalizationDl>();
                var collectionListArray = collectionList as Paymentinfo[] ?? collectionList.ToArray();

                // For example, amounts 100, -20 and 50 give "150.00" with a count of 3, since the
                // count includes the negative record.
                var value2 = collectionListArray.Where(x => Convert.ToDecimal(x.Amountpaid) > 0).Sum(x => Convert.ToDecimal(x.Amountpaid));
                var count = collectionListArray.Count();
                var d = DateTime.Now.ToString("MM");
                var d1 = DateTime.Now.ToString("dd");
                var d2 = DateTime.Now.ToString("yyyy");
                LblGlobalPay.Text = (value2 > 0) ? value2.ToString("N") : "0.00";
                lblGlobalPayCount.Text = string.Format("{0:n0}", Convert.ToInt64(count.ToString()));
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal("CalculateTotalPayments thrown an error - " + ex.Message);
                // Setting this makes the check below redirect after logging; only the exception
                // message is logged, not the ex.Output() details.
                decider = true;
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Same calculation as CalculateTotalPayments, written to the labels for payments without
        /// an assessment. A failure is logged and sends the user to ~/Issues.
        /// </summary>
        private void CalculateTotalPaymentsWithout(IEnumerable<Paymentinfo> collectionList)
        {
            var decider = false;

            try
            {
                var paymentinfos = new List<Paymentinfo>();
                var collectionListArray = collectionList as Paymentinfo[] ?? collectionList.ToArray();
                var count = collectionListArray.Count();
                var value2 = collectionListArray.Where(x => Convert.ToDecimal(x.Amountpaid) > 0).Sum(x => Convert.ToDecimal(x.Amountpaid));
                // There is no positive-value guard here, so an empty list shows "0.00" through N
                // formatting rather than through the fallback text used elsewhere.
                LblPayAmtNoAsst.Text = value2.ToString("N");
                lblPayWithoutAsstCount.Text = string.Format("{0:n0}", Convert.ToInt64(count.ToString()));
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal("CalculateTotalPaymentsWithout thrown an error - " + ex.Message);
                decider = true;
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Requests the ministry's total assessed amount per year and keeps the first item. A
        /// failed request is logged and sends the user to ~/Issues.
        /// </summary>
        private void TotalAssAmtgraphMin()
        {
            var decider = false;

            try
            {
                var webClient = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutioncode = Convert.ToInt64(Session["InstitutionCode"]);
                var sessionMindCode = Convert.ToString(Session["MinistryCode"]);
                // The null-conditional means a null list yields null instead of throwing, so only
                // transport or parsing errors reach the catch.
                var requestResult = webClient.GetRemoteService<List<AssItemPerYearGraph>>($"api/GetTotalAssedAmtPerYear/{institutioncode}/{_selectedYearvalue.ToString()}/{sessionMindCode}")?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                 .WriteTo.MSSqlServer(Constants.Conn,
                 "Logs")
                 .CreateLogger();
                logger.Fatal("Method: TotalAssAmtgraphMin thrown an error | Page: Index.aspx - " + ex.Message);
                // The redirect happens after the catch; the exception message is logged without
                // the request URL.
                decider = true;
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Institution-wide form of TotalAssAmtgraphMin, using the Gen route without a ministry
        /// segment, with the same redirect on failure.
        /// </summary>
        private void TotalAssAmtgraph()
        {
            var decider = false;

            try
            {
                var webClient = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutioncode = Convert.ToInt64(Session["InstitutionCode"]);
                var requestResult = webClient.GetRemoteService<List<AssItemPerYearGraph>>("api/GetTotalAssedAmtPerYearGen/" + institutioncode + "/" + _selectedYearvalue.ToString())?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn,
                   "Logs")
                   .CreateLogger();
                logger.Fatal("Method: TotalAssAmtgraph thrown an error | Page: Index.aspx - " + ex.Message);
                decider = true;
            }
            if (decider)
            {
                Response.Redirect("~/Issues");
            }
        }
    }
}
