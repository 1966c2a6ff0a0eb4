/*
 * Sets up revenue lines for a chosen payer and assesses them: lines are collected in a ViewState
 * table, written to dbo.RevenuePayerSetup, and then posted as an assessment. First load binds
 * payers, seeds the empty table, and reads the tax year and approval counts into labels. Choosing
 * a payer loads contact data into Session, and session-aware static WebMethods feed the
 * client-side cascade, whose choices the server reads from hidden fields. BtnSave checks the
 * database and the grid, then prices and appends a line. Btnbulk re-checks each line, bulk-copies
 * the table, and runs CheckPayerAssessmentExistence, BindRevenuePayer and AutoFreshAssessed. Most
 * failures are logged to a Logs table and redirect to ~/Issues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Common;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.Serivces;
using Serilog;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class ReAssessPayer : System.Web.UI.Page
    {
        /// <summary>
        /// Page-level connection built from the "conStr" setting. Several methods close and reopen
        /// it around their work, but every query in this class runs on its own SqlConnection (cn or
        /// con) or through a helper, so _con is only opened and closed here and in CheckConnection
        /// and OpenConnection.
        /// </summary>
        public readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        /// <summary>
        /// TaxYear text of the first row returned by uspGetReversedPayerYears, filled in
        /// AddNewSetupPayerRowToGrid. Like the other instance fields it starts fresh on every
        /// request, because Web Forms builds a new page object for each request.
        /// </summary>
        string selectedRevisedYear = "";
        /// <summary>
        /// Running sum of the unpaid-liability labels read back from GridViewAssRepos in
        /// BindRevenuePayer. It starts at 0 on each request and ends up in LblTotalOutstanding.
        /// </summary>
        double _total1;
        /// <summary>
        /// Row count from uspGetReversedPayerYears plus one, or 0 when no rows came back.
        /// AddNewSetupPayerRowToGrid uses it as the year multiplier for annual and renewal fees;
        /// for example, 2 rows give 3.
        /// </summary>
        int selectedRevisedYearCount;
        /// <summary>
        /// Prior-year count written to the PriorYears column of each new grid row. It is 1 for a
        /// one-off fee, the multiplier for an annual fee, the multiplier minus one for a renewal
        /// fee, and 0 for any other frequency.
        /// </summary>
        int selectedPriorYears;

        /// <summary>
        /// Category list last returned by PopulateCategory. Being static, it lives in the
        /// application domain and is shared by every session and request rather than kept per user.
        /// It is replaced only when a lookup returns at least one category.
        /// </summary>
        private static List<RevCatTypeSetup> Categorylist
        {
            get;
            set;
        }

        public static List<Payer> Payerlist
        {
            get;
            set;
        }

        /// <summary>
        /// Sets up the page on the first GET only. The order matters: payers must be bound before
        /// one can be chosen, the empty setup table must be in ViewState before any line is added
        /// or saved, and GetCurrentYearId fills the tax-year labels that row building and
        /// assessment read later.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks keep control state through ViewState, so rebinding here would reset the
            // chosen payer and the grid.
            if (IsPostBack) return;

            // No user name in the session means no signed-in user; Response.Redirect ends the
            // request here.
            if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }

            // The quantity panel is shown only when the session's QuantityBase equals the
            // configured Global.Configs.QuantityBase; in every other case it is hidden.
            var hackquatity = Convert.ToString(Session["QuantityBase"]);
            if (hackquatity != Global.Configs.QuantityBase)
            {
                PanelQuantity.Visible = false;
            }
            else
            {
                PanelQuantity.Visible = true;
            }
            // The institution code and MinID are copied into labels. DoDataBaseCheck and
            // DoFinalDataBaseCheck rewrite LblMinID, and CheckPayerAssessmentExistence and
            // BindRevenuePayer pass LblMinID.Text to their queries as @MinID.
            lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);

            LblMinID.Text = Convert.ToString(Session["MinID"]);

            BindPayer();

            // Revenue stays locked until a payer is chosen; DdlPayer_OnSelectedIndexChanged
            // enables it after binding the revenues.
            DdlRevName.Enabled = false;

            PlaceHoldaexist.Visible = false;

            // The save-all button stays hidden until AddNewSetupPayerRowToGrid or
            // CheckInputCombination shows it.
            Btnbulk.Visible = false;
            BtnReturn.Visible = false;

            LlocAdd.Text = string.Empty;
            // Seeds ViewState["SetupPayer_DB"] with an empty table. CheckCombinationOnGrid and
            // AddNewSetupPayerRowToGrid do nothing, and Btnbulk_OnClick redirects, when this entry
            // is null, so it must exist before the first line is saved.
            AddDefaultSetupPayerRecord();

            // Fills LblAssCurYr, LblAssYear and LblAssCurYrID from the dbo.TaxYear row for the
            // current calendar year.
            GetCurrentYearId();
            // Loads both approval counts into labels before showing the category section.
            EnablePanelCategorySection();
        }


        /// <summary>
        /// Reads the maximum approval count for this institution's assessments from
        /// dbo.MaxApprovalCount into LblAssessmentApprovalCode, which AutoFreshAssessed later
        /// converts into MaxApprovedCount. When no row matches, the label keeps its previous text.
        /// Exceptions are only logged, with no redirect, so Page_Load carries on.
        /// </summary>
        private void GetAppMaxAssessmentApprovalCount()
        {
            try
            {
                MessageClass rtn = new MessageClass();
                var conString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

                // LblAssCurYr is set to the server's calendar year here, as it also is in
                // GetCurrentYearId and GetAppMaxPayerSetupApprovalCount.
                string currentYear = System.DateTime.Now.Year.ToString();
                LblAssCurYr.Text = currentYear;
                MyOwnDBUtility.DbConnection.CheckConnection();
                _con.Close();
                _con.Open();

                // The query filters by the session's institution code and the configured
                // assessment approval code. Only the first returned row is read below.
                string query =
                    "SELECT DISTINCT AppApprovalCode, AppApprovalCount FROM dbo.MaxApprovalCount where " +
                    "InstitutionCode = @InstitutionCode AND AppApprovalCode = @AppApprovalCode";

                using (SqlConnection cn = new SqlConnection(conString))
                {
                    using (SqlCommand cmd = new SqlCommand(query))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        // The session institution code goes through Convert.ToInt32, so a missing
                        // value becomes "0" and a non-numeric one throws a FormatException that
                        // ends in the catch below.
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                        cmd.Parameters.AddWithValue("@AppApprovalCode", Convert.ToString(Global.Configs.AssessmentApprovalCode));
                        SqlDataAdapter sqlDa = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        // SqlDataAdapter.Fill opens cn itself when it is closed and returns the
                        // number of rows it loaded into dt.
                        int Records = sqlDa.Fill(dt);
                        if (Records > 0)
                        {
                            LblAssessmentApprovalCode.Text = dt.Rows[0]["AppApprovalCount"].ToString();
                            rtn.StatusId = 1;
                        }
                        else
                        {
                            rtn.StatusMessage = "Invalid assessment year, Please try again.";
                            rtn.StatusId = -1;
                        }

                        cn.Close();
                    }
                }
                MyOwnDBUtility.DbConnection.CheckConnection();
                _con.Close();
            }
            catch(Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                // Each catch in this class builds a new Serilog logger that writes to the dbo
                // "Logs" table at Constants.Conn. Because autoCreateSqlTable is false, that table
                // must already exist. The logger records the request URL and the text from
                // ex.Output() at Fatal level.
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
            }
        }

        /// <summary>
        /// Same lookup as GetAppMaxAssessmentApprovalCount, but for the payer-setup approval code,
        /// filling LblPayerSetupApprovalCode. On no match the label is left unchanged, and
        /// exceptions are logged without a redirect.
        /// </summary>
        private void GetAppMaxPayerSetupApprovalCount()
        {
            try
            {
                MessageClass rtn = new MessageClass();
                var conString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

                string currentYear = System.DateTime.Now.Year.ToString();
                LblAssCurYr.Text = currentYear;
                MyOwnDBUtility.DbConnection.CheckConnection();
                _con.Close();
                _con.Open();

                string query =
                    "SELECT DISTINCT AppApprovalCode, AppApprovalCount FROM dbo.MaxApprovalCount where " +
                    "InstitutionCode = @InstitutionCode AND AppApprovalCode = @AppApprovalCode";

                using (SqlConnection cn = new SqlConnection(conString))
                {
                    using (SqlCommand cmd = new SqlCommand(query))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                        // This parameter is the only difference from the assessment lookup: it
                        // uses Global.Configs.PayerSetupApprovalCode.
                        cmd.Parameters.AddWithValue("@AppApprovalCode", Convert.ToString(Global.Configs.PayerSetupApprovalCode));
                        SqlDataAdapter sqlDa = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        int Records = sqlDa.Fill(dt);
                        if (Records > 0)
                        {
                            LblPayerSetupApprovalCode.Text = dt.Rows[0]["AppApprovalCount"].ToString();
                            rtn.StatusId = 1;
                        }
                        else
                        {
                            rtn.StatusMessage = "Invalid assessment year, Please try again.";
                            rtn.StatusId = -1;
                        }

                        cn.Close();
                    }
                }
                MyOwnDBUtility.DbConnection.CheckConnection();
                _con.Close();
            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
            }
        }
        /// <summary>
        /// Fills DdlPayer with the payers PayerServices returns for the session's institution and
        /// MinID, showing AgentName and posting AgentID. Any exception is logged, and the redirect
        /// to ~/Issues happens after the catch rather than inside the try.
        /// </summary>
        private void BindPayer()
        {
            var haveError = false;
            try
            {
                // Convert.ToInt32 turns missing session values into 0, so the service is then
                // asked for institution 0 and MinID 0 instead of failing here.
                Payer payerObj = new Payer
                {
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                    MinId = Convert.ToInt32(Session["MinID"])
                };

                PayerServices _serviceProvider = new PayerServices();
                var Payers = _serviceProvider.ReAssessPayerListByInstitution(payerObj);
                DdlPayer.DataSource = Payers;
                DdlPayer.DataTextField = "AgentName";
                DdlPayer.DataValueField = "AgentID";
                // DataBind replaces the items, so the placeholder is inserted after it at index 0.
                // The placeholder's value equals its text, which long.TryParse rejects in
                // DdlPayer_OnSelectedIndexChanged, so choosing it never counts as a payer.
                DdlPayer.DataBind();

                //Insert default Item in Dropdownlist  
                DdlPayer.Items.Insert(0, "-- Select Tax Payer --");
            }
            catch(Exception ex)
            {
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                     .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                haveError = true;
            }

            if (haveError)
            {
                Response.Redirect("~/Issues");
            }
        }

        //Load current payer Revenue state
        private void BindRevenue()
        {
            // Binds DdlRevName to the revenues from usp_BindAliasRevenue for the session
            // institution and MinID (text RevenueName, value RevenueID), always headed by a
            // placeholder. Both outcomes disable DdlPayer, which keeps the payer fixed once
            // revenues are loaded. CheckInputCombination calls this again to reset the revenue
            // choice after a line is saved.
            var haveError = false;
            try
            {
                //RevenueName_Bind
                SqlCommand cmd = new SqlCommand("[usp_BindAliasRevenue]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));

                var dt = DbUtils.SqlSelect(cmd);
                // When the returned table reports errors, the list is rebound with no data source
                // and given only the placeholder.
                if (dt.HasErrors)
                {
                    DdlRevName.DataSource = null;
                    DdlRevName.DataBind();
                    //Insert default Item in Dropdownlist  
                    DdlRevName.Items.Insert(0, "-- Select Revenue Name --");
                    DdlPayer.Enabled = false;
                }
                else
                {
                    // On success the revenue list shows RevenueName and posts RevenueID;
                    // CheckInputCombination later requires that posted value to parse as a long.
                    DdlRevName.DataSource = dt;
                    DdlRevName.DataTextField = "RevenueName";
                    DdlRevName.DataValueField = "RevenueID";
                    DdlRevName.DataBind();

                    DdlRevName.Items.Insert(0, "-- Select Revenue Name --");

                    DdlPayer.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                     .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                haveError = true;
            }
            if (haveError)
            {
                Response.Redirect("~/Issues");
            }
        }

        //Get current assessment year
        private MessageClass GetCurrentYearId()
        {
            // Looks up dbo.TaxYear for the current calendar year. When a row is found it writes
            // TaxYearID into LblAssCurYrID and the year into LblAssYear, returning StatusId 1;
            // otherwise it returns StatusId -1 with an "Invalid assessment year" message.
            // Btnbulk_OnClick stops on that failure, and AddNewSetupPayerRowToGrid calls this
            // first so that LblAssCurYrID is filled before it is converted to Int64.
            var hasError = false;
            MessageClass _retObj = new MessageClass();
            try
            {
                if (_con.State == ConnectionState.Open)
                {
                    _con.Close();
                }

                if (_con.State != ConnectionState.Closed)
                {
                    _con.Open();
                }
                var conString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

                // The server's calendar year is the tax-year key, so a year with no TaxYear row
                // makes every save stop with the invalid-year message.
                string currentYear = System.DateTime.Now.Year.ToString();
                LblAssCurYr.Text = currentYear;
                string query = "SELECT * FROM dbo.TaxYear WHERE TaxYear.Year = @Year";

                using (SqlConnection cn = new SqlConnection(conString))
                {
                    using (SqlCommand cmd = new SqlCommand(query))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        cmd.Parameters.AddWithValue("@Year", currentYear);
                        SqlDataAdapter sqlDa = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        int Records = sqlDa.Fill(dt);
                        // Only the first matching row is used.
                        if (Records > 0)
                        {
                            LblAssCurYrID.Text = dt.Rows[0]["TaxYearID"].ToString();
                            LblAssYear.Text = currentYear;

                            _retObj.StatusId = 1;
                        }
                        else
                        {
                            _retObj.StatusMessage = "Invalid assessment year, Please try again.";
                            _retObj.StatusId = -1;
                        }


                        cn.Close();
                    }
                }

            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                hasError = true;
            }
            // An exception redirects to ~/Issues. Response.Redirect ends the request, so callers
            // see the returned object only when no exception occurred.
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
            return _retObj;
        }

        /// <summary>
        /// Page method called from client script. WebMethod(true) enables session state, which this
        /// static method needs because it has no page instance and reads MinID and InstitutionCode
        /// through HttpContext.Current.Session. It returns one ListItem per category (trimmed name,
        /// CategoryId) for the given revenue, an empty list when there are none, and null after a
        /// logged exception.
        /// </summary>
        [WebMethod(true)]
        public static ArrayList PopulateCategory(int revenueNameId)
        {
            var hasError = false;
            ArrayList _retArrayList = new ArrayList();
            try
            {
                bool Output;
                int fallout;
                // Parsing the int's own text always succeeds, so fallout ends up equal to
                // revenueNameId.
                Output = int.TryParse(revenueNameId.ToString(), out fallout);

                HttpSessionState _sess = HttpContext.Current.Session;

                RevCatTypeSetup _cat = new RevCatTypeSetup
                {
                    RevenueId = fallout,
                    MinId = Convert.ToInt32(_sess["MinID"]),
                    InstitutionCode = Convert.ToInt32(_sess["InstitutionCode"])
                };

                RevCatTypeSetupServices _serviceProvider = new RevCatTypeSetupServices();
                var _list = _serviceProvider.RevenueCatategory_Bind(_cat);
                if (_list.Count > 0)
                {
                    foreach (var x in _list)
                    {
                        // Names are trimmed before display; a null CategoryName would throw, and
                        // the method would then return null.
                        _retArrayList.Add(new ListItem(x.CategoryName.Trim(), x.CategoryId.ToString()));
                    }

                    // The list is stored only when something was found, so an empty lookup leaves
                    // the previous list in place.
                    Categorylist = _list;
                }
            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                hasError = true;
            }
            if (hasError)
            {
                return null;
            }
            return _retArrayList;
        }

        /// <summary>
        /// Follows the same pattern as PopulateCategory for the types under one category, read
        /// through RevenueCatTypeSetupDetails_List. Each item's text is the trimmed CategoryType
        /// and its value is CategTypeId. Missing session values become 0 through Convert.ToInt32.
        /// </summary>
        [WebMethod(true)]
        public static ArrayList PopulateSubCategory(int categoryNameId)
        {
            ArrayList _retArrayList = new ArrayList();
            HttpSessionState _sess = HttpContext.Current.Session;
            var hasError = false;

            try
            {
                RevCatTypeSetup _cat = new RevCatTypeSetup()
                {
                    CategoryId = categoryNameId,
                    MinId = Convert.ToInt32(_sess["MinID"]),
                    InstitutionCode = Convert.ToInt32(_sess["InstitutionCode"])
                };

                RevCatTypeSetupServices _serviceProvider = new RevCatTypeSetupServices();
                var _list = _serviceProvider.RevenueCatTypeSetupDetails_List(_cat);

                if (_list.Count > 0)
                {
                    foreach (var x in _list)
                    {
                        _retArrayList.Add(new ListItem(x.CategoryType.Trim(), x.CategTypeId.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                hasError = true;
            }
            if (hasError)
            {
                return null;
            }
            return _retArrayList;
        }

        /// <summary>
        /// Returns the locations set up for a revenue, category and category type, read through
        /// usp_RevLocationBindUpdate, as ListItems of trimmed LocationName and LocationID. It
        /// returns an empty list when nothing matches or the table reports errors, and null after a
        /// logged exception.
        /// </summary>
        [WebMethod(true)]
        public static ArrayList PopulateLocationName(int cRevenueId, int cCategoryId, int cCategoryTypeId)
        {
            ArrayList _retArrayList = new ArrayList();
            HttpSessionState _sess = HttpContext.Current.Session;
            var hasError = false;
            try
            {
                SqlCommand cmd = new SqlCommand("[usp_RevLocationBindUpdate]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(_sess["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(_sess["MinID"]));
                cmd.Parameters.AddWithValue("@RevenueID", cRevenueId);
                // The procedure's parameter names differ from this method's: @catname receives the
                // category id and @catgrpname receives the category type id.
                cmd.Parameters.AddWithValue("@catname", cCategoryId);
                cmd.Parameters.AddWithValue("@catgrpname", cCategoryTypeId);

                var dt = DbUtils.SqlSelect(cmd);
                // Rows are mapped onto AssPayerAjaxParameter by
                // MyOwnDBUtility.CollectionHelper.ConvertTo before HasErrors is checked, so any
                // exception during mapping reaches the catch and returns null instead of an empty
                // list.
                var convertToList = dt.Rows.Cast<DataRow>().ToList();
                var Output = MyOwnDBUtility.CollectionHelper.ConvertTo<AssPayerAjaxParameter>(convertToList).ToList();
                if (dt.HasErrors)
                {
                    return _retArrayList;
                }

                foreach (var x in Output)
                {
                    _retArrayList.Add(new ListItem(x.LocationName.Trim(), x.LocationID.ToString()));
                }
            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                hasError = true;
            }
            if (hasError)
            {
                return null;
            }
            return _retArrayList;
        }

        /// <summary>
        /// Returns the frequencies for a revenue, category, type and location from
        /// usp_SelectFrequencyInterpret, with FrequencyInterpretation as text and RevdespID as
        /// value. AddNewSetupPayerRowToGrid later compares the chosen frequency text in
        /// HfDdlFreName with Global.Configs.OneOffFee, AnnualFee and RenewalFee, and stores
        /// HfDdlFreNameValue as RevdespID.
        /// </summary>
        [WebMethod(true)]
        public static ArrayList PopulateFrequencyName(int cCategoryId, int cCategoryTypeId, int cRevenueId, int cLocalId)
        {
            ArrayList _retArrayList = new ArrayList();
            HttpSessionState _sess = HttpContext.Current.Session;
            var hasError = false;
            try
            {
                SqlCommand cmd = new SqlCommand("[usp_SelectFrequencyInterpret]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(_sess["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(_sess["MinID"]));
                cmd.Parameters.AddWithValue("@CategoryID", cCategoryId);
                cmd.Parameters.AddWithValue("@CategTypeID", cCategoryTypeId);
                cmd.Parameters.AddWithValue("@RevenueID", cRevenueId);
                cmd.Parameters.AddWithValue("@LocationID", cLocalId);

                var dt = DbUtils.SqlSelect(cmd);
                var convertToList = dt.Rows.Cast<DataRow>().ToList();
                var Output = MyOwnDBUtility.CollectionHelper.ConvertTo<AssPayerAjaxParameter>(convertToList).ToList();
                if (dt.HasErrors)
                {
                    return _retArrayList;
                }

                foreach (var x in Output)
                {
                    _retArrayList.Add(new ListItem(x.FrequencyInterpretation.Trim(), x.RevdespID.ToString()));
                }
            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                hasError = true;
            }
            if (hasError)
            {
                return null;
            }
            return _retArrayList;
        }

        /// <summary>
        /// Returns the amounts for a full combination, including frequency, from
        /// usp_RevAmountBindAmt. Each item's text is the amount written with the invariant culture,
        /// so 1234.5 becomes "1234.5" whatever the server culture; each value is RevLocID. Server
        /// code later reads the amount from HfDdlAmount and the RevLocID from HfDdlAmountValue.
        /// </summary>
        [WebMethod(true)]
        public static ArrayList PopulateAmountName(int cCategoryId, int cCategoryTypeId, int cRevenueId, int cLocalId, int cfreqcode)
        {
            ArrayList _retArrayList = new ArrayList();
            HttpSessionState _sess = HttpContext.Current.Session;
            var hasError = false;
            try
            {
                SqlCommand cmd = new SqlCommand("[usp_RevAmountBindAmt]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(_sess["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(_sess["MinID"]));
                cmd.Parameters.AddWithValue("@CategoryID", cCategoryId);
                cmd.Parameters.AddWithValue("@CategTypeID", cCategoryTypeId);
                cmd.Parameters.AddWithValue("@RevenueID", cRevenueId);
                cmd.Parameters.AddWithValue("@LocationID", cLocalId);
                cmd.Parameters.AddWithValue("@FrequencyID", cfreqcode);

                var dt = DbUtils.SqlSelect(cmd);
                var convertToList = dt.Rows.Cast<DataRow>().ToList();
                var Output = MyOwnDBUtility.CollectionHelper.ConvertTo<AssPayerAjaxParameter>(convertToList).ToList();
                if (dt.HasErrors)
                {
                    return _retArrayList;
                }

                foreach (var x in Output)
                {
                    _retArrayList.Add(new ListItem(x.Amount.ToString(CultureInfo.InvariantCulture), x.RevLocID.ToString()));
                }
            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                hasError = true;
            }
            if (hasError)
            {
                return null;
            }
            return _retArrayList;
        }
        /// <summary>
        /// Runs when a payer is picked. The placeholder, or any non-numeric value, fails
        /// long.TryParse, shows LblMsg and locks both lists. A real payer is locked in: its contact
        /// details are loaded by GetPayerUtin, its id is kept in Session["SelectedPayers"], and
        /// revenues are bound and enabled.
        /// </summary>
        protected void DdlPayer_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            bool result;
            long output;
            result = long.TryParse(DdlPayer.SelectedValue, out output);
            if (!result)
            {
                // Both lists are disabled here, and nothing in this class sets DdlPayer.Enabled
                // back to true.
                LblMsg.Visible = true;
                DdlPayer.Enabled = false;
                DdlRevName.Enabled = false;
                return;
            }

            DdlPayer.Enabled = false;
            // GetPayerUtin runs before BindRevenue so that HfPayerUtin and the contact session
            // keys are set before any line can be added.
            GetPayerUtin();
            Session["SelectedPayers"] = Convert.ToInt64(DdlPayer.SelectedValue);
            BindRevenue();
            // The revenue list is enabled after BindRevenue, which itself disables DdlPayer.
            DdlRevName.Enabled = true;
        }


        #region Get Payer UTIN

        /// <summary>
        /// Reads the chosen payer's contact record from usp_BindAgentInfoForReAssess through
        /// StoreProcedureHandler on Constants.Conn. The first row's address, LGA id, email, phone
        /// and UTIN go into Session, where QuerryReturnStatus falls back to them. The UTIN also
        /// goes into HfPayerUtin, which becomes each grid row's AgentUTIN and keys the
        /// dbo.MappedPayer update in Bulk_Insert.
        /// </summary>
        private void GetPayerUtin()
        {
            var hasError = false;
            try
            {
                SqlCommand cmd = new SqlCommand("[usp_BindAgentInfoForReAssess]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]).ObjectToString());
                cmd.Parameters.AddWithValue("@AgentId", Convert.ToInt64(DdlPayer.SelectedValue));

                var dt = MyOwnDBUtility.StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);

                // With no row, nothing is stored, so the session keys and HfPayerUtin keep
                // whatever an earlier payer left in them.
                if (dt == null || dt.Rows.Count <= 0)
                {
                    string infos = "No record to dispaly";
                }
                else if (dt != null || dt.Rows.Count > 0)
                {
                    Session["PresentAddress"] = dt.Rows[0]["PresentAddress"].ToString();
                    Session["LgaID"] = dt.Rows[0]["LgaID"].ToString();
                    Session["Email"] = dt.Rows[0]["Email"].ToString();
                    Session["PhoneNO"] = dt.Rows[0]["PhoneNO"].ToString();
                    Session["AgentUTIN"] = dt.Rows[0]["AgentUTIN"].ToString();
                    HfPayerUtin.Value = dt.Rows[0]["AgentUTIN"].ObjectToString();
                }
            }
            catch (Exception ex)
            {
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, _message));
                hasError = true;
            }

            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }
        #endregion

        /// <summary>
        /// Stops the same line from being added twice to the unsaved grid. It filters
        /// ViewState["SetupPayer_DB"] for a row with the same payer, revenue, category, type,
        /// location, frequency, RevLocID, amount, current year and MinID. A match shows the error
        /// popup and clears the note and quantity; otherwise DoDataBaseCheck goes on to the
        /// database. When the ViewState table is missing, nothing happens.
        /// </summary>
        private void CheckCombinationOnGrid()
        {
            string currentYear = System.DateTime.Now.Year.ToString();
            var hasError = false;
            try
            {
                if (ViewState["SetupPayer_DB"] != null)
                {
                    DataTable dt = (DataTable)ViewState["SetupPayer_DB"];

                    if (dt.Rows.Count > 0)
                    {
                        // The filter is a DataTable.Select expression built as text: the payer and
                        // MinID are quoted inline, and the other eight values fill {0} to {7}
                        // through string.Format below.
                        string filterExpression = "AgentID = '" + DdlPayer.SelectedValue + 
                              "' AND RevenueID = {0} AND CategoryID = {1} AND CategTypeID = {2} " +
                              "AND LocationID = {3} AND RevdespID = {4} AND RevLocID = {5} AND Amount = {6} " +
                              "AND TaxYear = {7} AND MinID = '" + Convert.ToInt32(Session["MinID"]) + "'";

                        // Example: revenue 5, category 7, type 3, location 12, frequency 4,
                        // RevLocID 88 and amount "2500.00" give "RevenueID = 5 AND CategoryID = 7
                        // AND CategTypeID = 3 AND LocationID = 12 AND RevdespID = 4 AND RevLocID =
                        // 88 AND Amount = 2500.00", compared with each row's stored columns. A
                        // non-numeric HfRevNameValue throws here and redirects.
                        var filterableExpression = string.Format(filterExpression,
                            Convert.ToInt32(HfRevNameValue.Value), HfcatnameValue.Value, HfcatgrpnameValue.Value, HfselectedDdlLocalValue.Value,
                            HfDdlFreNameValue.Value, HfDdlAmountValue.Value.Trim(), HfDdlAmount.Value.Trim(), currentYear);
                        DataRow[] row = dt.Select(filterableExpression);

                        if (row.Any())
                        {
                            LblMsg.Text = "Selected setup combination already been added to the gridview against this Payer, Please review your entries.";
                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;

                            LblRevNameInter.Visible = true;
                            TxtlblNote.Text = string.Empty;
                            TxtQty.Text = string.Empty;
                            return;
                        }
                        // Both the non-empty and the empty table fall through to the database
                        // check; only a grid match stops here.
                        DoDataBaseCheck();
                    }
                    else
                    {
                        DoDataBaseCheck();
                    }
                }
            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                hasError = true;
            }
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Last check before a line is added. It looks in RevenuePayerSetup for this payer and
        /// RevLocID under the session MinID in any of three flag states: pending (not deleted, not
        /// disabled, not approved), approved and deleted, or approved and disabled. A match shows
        /// the awaiting-approval message; no match calls AddNewSetupPayerRowToGrid.
        /// </summary>
        private void DoDataBaseCheck()
        {
            var hasError = false;
            try
            {
                string conString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                _con.Close();
                _con.Open();
                // LblMinID is refreshed from the session here and then used as the @MinID
                // parameter.
                LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
                string query = "SELECT TOP 1 AgentID FROM RevenuePayerSetup WHERE AgentID = @AgentID " +
                               "AND RevLocID = @RevLocID AND MinID = @MinID " +
                               "AND ((IsDeleted = 0 AND Disabled = 0 AND IsApproved = 0 ) OR " +
                               "(IsDeleted = 1 AND Disabled = 0 AND IsApproved = 1 ) OR " +
                               "(IsDeleted = 0 AND Disabled = 1 AND IsApproved = 1 ))";

                using (SqlConnection cn = new SqlConnection(conString))
                {
                    using (SqlCommand cmd = new SqlCommand(query))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        cmd.Parameters.AddWithValue("@AgentID", Convert.ToInt64(DdlPayer.SelectedValue));
                        // HfDdlAmountValue carries the RevLocID chosen in the amount list, trimmed
                        // before use.
                        cmd.Parameters.AddWithValue("@RevLocID", HfDdlAmountValue.Value.Trim());
                        cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                        SqlDataAdapter sqlDa = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        int Records = sqlDa.Fill(dt);
                        if (Records > 0)
                        {
                            LblMsg.Text = "Payer has already been setup previously, awaiting your checker's approval.";
                            LblMsg.Visible = true;
                            LblEditMsg.Text = LblMsg.Text;

                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;

                            _con.Close();
                        }
                        else
                        {
                            // Only a combination with no row in those three states reaches the row
                            // builder.
                            AddNewSetupPayerRowToGrid();
                            cn.Close();

                            _con.Close();
                        }

                        _con.Close();
                        cn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                hasError = true;
            }
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Shows the chosen amount times the quantity in LblAmtbyQuatity. The amount is DdlAmount's
        /// selected text, or HfDdlAmount when the list has no selected item, and an empty quantity
        /// counts as 1. Example: amount 2500.00 with quantity 3 shows "7500.00". A non-numeric
        /// amount or quantity throws and redirects to ~/Issues.
        /// </summary>
        private void AmtMultiplyQtyResults()
        {
            var hasError = false;
            try
            {
                if (TxtQty.Text == "")
                {
                    int _defaultQtyVal = 1;
                    // The decimal amount is multiplied by the int quantity, so the amount's scale
                    // is kept in the invariant-culture text.
                    var output = Convert.ToDecimal(DdlAmount.SelectedItem?.Text ?? HfDdlAmount.Value) * Convert.ToInt32(_defaultQtyVal);
                    LblAmtbyQuatity.Text = output.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    var output = Convert.ToDecimal(DdlAmount.SelectedItem?.Text ?? HfDdlAmount.Value) * Convert.ToInt32(TxtQty.Text);
                    LblAmtbyQuatity.Text = output.ToString(CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                hasError = true;
            }
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Handles BtnSave. It rejects a missing payer or revenue, then any empty hidden-field
        /// selection, then a combination that already exists in RevenuePayerSetup and is not
        /// deleted. Only a new combination goes on to CheckCombinationOnGrid, and from there to
        /// DoDataBaseCheck and AddNewSetupPayerRowToGrid. The cascade lists are then cleared and
        /// revenues rebound for the next line.
        /// </summary>
        private void CheckInputCombination()
        {
            var haveError = false;
            try
            {
                bool result, result1;
                string currentYear = System.DateTime.Now.Year.ToString();
                string conString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                string reqString;
                // The parsed number is not used; TryParse only tests that the selection is
                // numeric, which the placeholders are not.
                result = long.TryParse(this.DdlPayer.SelectedValue, out long _loutput);
                if (!result)
                {
                    LblMsg.Text = "Please valid payer name";
                    LblMsg.Visible = true;
                    return;
                }
                result1 = long.TryParse(this.DdlRevName.SelectedValue, out _loutput);
                if (!result1)
                {
                    LblMsg.Text = "Please valid revenue name";
                    LblMsg.Visible = true;
                    return;
                }

                // Every step of the client-side cascade must have reached its hidden field: each
                // text field (Hf...) must be non-null and each id field (Hf...Value) non-blank.
                // Any gap shows the error popup.
                if (string.IsNullOrWhiteSpace(HfRevNameValue.Value) || HfRevName.Value == null || 
                    DdlPayer.SelectedItem == null || string.IsNullOrWhiteSpace(DdlPayer.SelectedValue) ||
                    Hfcatname.Value == null || string.IsNullOrWhiteSpace(HfcatnameValue.Value) || Hfcatgrpname.Value == null || 
                    string.IsNullOrWhiteSpace(HfcatgrpnameValue.Value) || HfselectedDdlLocal.Value == null || 
                    string.IsNullOrWhiteSpace(HfselectedDdlLocalValue.Value) || HfDdlAmount.Value == null || 
                    string.IsNullOrWhiteSpace(HfDdlAmountValue.Value) || HfDdlFreName.Value == null || 
                    string.IsNullOrWhiteSpace(HfDdlFreNameValue.Value))
                {
                    LblMsg.Text = "Please ensure you've make all necessaries selection";
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    LblMsg.Visible = true;

                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    return;
                }

                _con.Open();

                // Unlike DoDataBaseCheck, this lookup matches the full combination and accepts any
                // row that is not deleted, whatever its approval or disabled flags.
                reqString =
                    "SELECT TOP 1 AgentID, RevPayerID FROM RevenuePayerSetup WHERE AgentID = @AgentID" + 
                    " AND RevenueID = @RevenueID AND CategoryID = @CategoryID AND CategTypeID = @CategTypeID " +
                    "AND LocationID = @LocationID AND RevdespID = @RevdespID AND RevLocID = @RevLocID AND MinID = @MinID AND IsDeleted = 0";

                using (SqlConnection cn = new SqlConnection(conString))
                {
                    using (SqlCommand cmd = new SqlCommand(reqString))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        // @AgentID is passed as the raw selected text. The other ids come from the
                        // hidden fields, with RevenueID converted to int and MinID taken from the
                        // session.
                        cmd.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                        cmd.Parameters.AddWithValue("@RevenueID", Convert.ToInt32(HfRevNameValue.Value));
                        cmd.Parameters.AddWithValue("@CategoryID", HfcatnameValue.Value);
                        cmd.Parameters.AddWithValue("@CategTypeID", HfcatgrpnameValue.Value);
                        cmd.Parameters.AddWithValue("@LocationID", HfselectedDdlLocalValue.Value);
                        cmd.Parameters.AddWithValue("@RevdespID", HfDdlFreNameValue.Value);
                        cmd.Parameters.AddWithValue("@RevLocID", HfDdlAmountValue.Value.Trim());
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]).ToString());
                        SqlDataAdapter sqlDa = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        int Records = sqlDa.Fill(dt);
                        // An existing setup locks both panels and hides both save buttons; the
                        // found RevPayerID is kept in LblExitRevPayerID.
                        if (Records > 0)
                        {
                            //Payer had already been setup previously
                            LblMsg.Text = 
                                "Selected setup combination already exist against this Payer, Please click on the 'Cancel Button' to see details.";
                            LblMsg.Visible = true;

                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;

                            PanelSetupPayer.Enabled = false;
                            PanelOdaSet.Enabled = false;
                            LblExitRevPayerID.Text = dt.Rows[0]["RevPayerID"].ToString();

                            BtnSave.Visible = false;
                            Btnbulk.Visible = false;

                            LblRevNameInter.Visible = true;
                            TxtlblNote.Text = string.Empty;
                        }
                        else
                        {
                            // Runs the grid and database checks and, when both pass, adds the row.
                            // Whatever the outcome, the code below still shows Btnbulk and resets
                            // the inputs.
                            CheckCombinationOnGrid();

                            Btnbulk.Visible = true;

                            // Rebinding revenues and clearing the dependent lists prepares the
                            // form for the next line. txtAmount is cleared only after
                            // AddNewSetupPayerRowToGrid has folded its value into the row's
                            // UnpaidLiabilities.
                            BindRevenue();
                            catname.Items.Clear();
                            catgrpname.Items.Clear();
                            DdlLocal.Items.Clear();
                            txtAmount.Text = "";
                            DdlAmount.Items.Clear();
                            DdlFreName.Items.Clear();
                            LblMsg.Text = "";
                            LblMsg.Visible = false;
                            TxtlblNote.Text = string.Empty;
                            _con.Close();
                        }
                        cn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                haveError = true;
            }
            if (haveError)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Asks the registration service for a payer by UTIN, using the session's StateID as
        /// merchant code. If an exception occurs, it fills the address, LGA, email, phone and UTIN
        /// controls from the values GetPayerUtin stored in Session. A blank UTIN returns an empty
        /// MessageClass without calling the service.
        /// </summary>
        private MessageClass QuerryReturnStatus(string agentutin)
        {
            MessageClass _retObj = new MessageClass();
            var haveError = false;
            ResponseData<PayerValidationResponse> response = new ResponseData<PayerValidationResponse>();
            string utin = agentutin;
            if (string.IsNullOrWhiteSpace(utin))
            {
                return _retObj;
            }
            string merCode = Session["StateID"].ObjectToString();
            FetchPayerInput payload = new FetchPayerInput()
            {
                Utin = utin,
                MerchantCode = merCode
            };

            try
            {
                // Posts the payload to api/reg/fetchAgent under Global.Configs.RegistrationUrl.
                // The .Result call blocks this request thread until the body has been read as a
                // list of RegistrationInfoObjectResponse.
                HttpServiceWrapper ServiceRequester = new HttpServiceWrapper(Global.Configs.RegistrationUrl, null, null);
                var responseHeader = ServiceRequester.PostToRemoteService<FetchPayerInput>("api/reg/fetchAgent", payload);
                var repItem = responseHeader.Content.ReadAsAsync<List<RegistrationInfoObjectResponse>>().Result;
                var repitem = repItem.FirstOrDefault();
                // "Not found" covers an empty list, an unsuccessful first item, or a first item
                // with no ResponseObject or no PayerUtin; StatusId becomes -1.
                if (repitem == null || !repitem.IsSuccessful || repitem.ResponseObject == null || repitem.ResponseObject.PayerUtin == null)
                {
                    _retObj.StatusMessage = "Payer record not found";
                    _retObj.StatusId = -1;
                }
                else
                {
                    // Populate Payers list
                    LlocAdd.Text = response.ResponseObject.Address;
                    LblgaId.Text = response.ResponseObject.LgaId.ToString();
                    LblEmail.Text = response.ResponseObject.Email;
                    LblPhone.Text = response.ResponseObject.Phone;
                    TxtUtin.Text = response.ResponseObject.PayerUtin;
                }

            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                // Any exception returns StatusId -1 with the exception message and is logged with
                // a "Service is Down" prefix. Unlike most methods here, this one does not
                // redirect.
                _retObj.StatusMessage = ex.Message;
                _retObj.StatusId = -1;
                System.Console.Write(ex.Message);
                CreateLogFiles Llog = new ErrorLog.CreateLogFiles();
                var exception = new Exception("GetPayer Registration Service is Down - " + _retObj.StatusMessage);
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", 
                    HttpContext.Current.Request.Url, exception));

                haveError = true;

                // Fallback: fill the contact controls from the session keys written by
                // GetPayerUtin.
                LlocAdd.Text = Session["PresentAddress"].ObjectToString();
                LblgaId.Text = Session["LgaID"].ObjectToString();
                LblEmail.Text = Session["Email"].ObjectToString();
                LblPhone.Text = Session["PhoneNO"].ObjectToString();
                TxtUtin.Text = Session["AgentUTIN"].ObjectToString();
            }
            return _retObj;
        }
        /// <summary>
        /// Recomputes only the amount-by-quantity label; it adds no row.
        /// </summary>
        protected void BtnSubPayment_OnClick(object sender, EventArgs e)
        {
            AmtMultiplyQtyResults();
        }

        /// <summary>
        /// BtnSave adds lines to the grid only; rows reach RevenuePayerSetup through Btnbulk.
        /// </summary>
        protected void BtnSave_OnClick(object sender, EventArgs e)
        {
            // Validate Payer insertion if exit in Table

            CheckInputCombination();
        }

        /// <summary>
        /// Builds a new, empty table with the setup-line schema on every read. Column names match
        /// the SqlBulkCopy mappings in Bulk_Insert, except pk, PriorYears, RevPayerID and
        /// InstitutionCode, which are not mapped there and so are never written to
        /// RevenuePayerSetup.
        /// </summary>
        private DataTable GetSetupPayerDataTable
        {
            get
            {
                DataTable SetupPayer_DB = new DataTable { TableName = "SetupPayer_DB" };
                SetupPayer_DB.Columns.Add(new DataColumn("AgentName", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("Alias", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("RevenueName", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("CategoryName", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("CategoryType", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("Location", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("FileNumber", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("RevLocAddress", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("PhoneNO", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("Email", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("LiabilitiesComment", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("LocationID", typeof(int)));
                SetupPayer_DB.Columns.Add(new DataColumn("AgentID", typeof(long)));
                SetupPayer_DB.Columns.Add(new DataColumn("AgentUTIN", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("RevenueID", typeof(int)));
                SetupPayer_DB.Columns.Add(new DataColumn("CategoryID", typeof(int)));
                SetupPayer_DB.Columns.Add(new DataColumn("CategTypeID", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("RevLocID", typeof(long)));
                SetupPayer_DB.Columns.Add(new DataColumn("Amount", typeof(decimal)));
                SetupPayer_DB.Columns.Add(new DataColumn("OriginalAmt", typeof(decimal)));
                SetupPayer_DB.Columns.Add(new DataColumn("Quantity", typeof(int)));
                SetupPayer_DB.Columns.Add(new DataColumn("UnpaidLiabilities", typeof(decimal)));
                SetupPayer_DB.Columns.Add(new DataColumn("TaxYearID", typeof(long)));
                SetupPayer_DB.Columns.Add(new DataColumn("TaxYear", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("PriorYears", typeof(long)));
                SetupPayer_DB.Columns.Add(new DataColumn("ModuleID", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("Createdby", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("CreatedByID", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("InstitutionCode", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("MinID", typeof(string)));
                SetupPayer_DB.Columns.Add(new DataColumn("MaxApprovedCount", typeof(int)));
                SetupPayer_DB.Columns.Add(new DataColumn("RevPayerID", typeof(long)));
                SetupPayer_DB.Columns.Add(new DataColumn("RevdespID", typeof(long)));
                // pk is an untyped, and therefore string, column holding one GUID per row. Making
                // it the primary key lets the delete command find a row with Rows.Find, and it
                // rejects two rows with the same key.
                SetupPayer_DB.Columns.Add("pk");

                var primaryKey = SetupPayer_DB.Columns["pk"];
                SetupPayer_DB.PrimaryKey = new[] { primaryKey };
                return SetupPayer_DB;
            }
        }
        /// <summary>
        /// Puts a fresh empty table in ViewState and binds it, so the repeater starts empty.
        /// </summary>
        private void AddDefaultSetupPayerRecord()
        {
            DataTable dt = GetSetupPayerDataTable;

            ViewState["SetupPayer_DB"] = dt;
            GridViewPayer.DataSource = dt;
            GridViewPayer.DataBind();
        }

        /// <summary>
        /// Prices the selected line and appends it to ViewState["SetupPayer_DB"], then rebinds
        /// GridViewPayer and recomputes the totals. It refreshes the tax-year labels, checks the
        /// required selections, and reads the payer's rows from uspGetReversedPayerYears to get a
        /// year multiplier. It then splits the charge by frequency into the current amount (Amount)
        /// and a carried amount (UnpaidLiabilities). Nothing is added when the ViewState table is
        /// null.
        /// </summary>
        private void AddNewSetupPayerRowToGrid()
        {
            int minID = Convert.ToInt32(Session["MinID"]);
            string _agentCode = DdlPayer.SelectedValue;

            // Called first so that LblAssCurYrID holds the current TaxYearID before it is
            // converted for the row; an exception there redirects to ~/Issues.
            GetCurrentYearId();

            bool haveError = false;
            try
            {
                // A shorter form of the checks in CheckInputCombination; failing it only shows
                // LblMsg.
                if (DdlPayer.SelectedItem == null || HfRevName.Value == null ||
                    Hfcatname.Value == null || HfselectedDdlLocal.Value == null ||
                    string.IsNullOrWhiteSpace(DdlPayer.SelectedValue) ||
                    string.IsNullOrWhiteSpace(HfRevNameValue.Value) ||
                    string.IsNullOrWhiteSpace(HfDdlAmountValue.Value) ||
                    string.IsNullOrWhiteSpace(HfselectedDdlLocalValue.Value))
                {
                    LblMsg.Text = "Please ensure you've make all necessaries selection";
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    LblMsg.Visible = true;
                    return;
                }

                DataTable dt = GetSetupPayerDataTable;
                Session["SelectedPayers"] = Convert.ToInt64(DdlPayer.SelectedValue);
                if (ViewState["SetupPayer_DB"] != null)
                {
                    // CommandTimeout 0 lets the procedure run without a time limit.
                    SqlCommand cmd = new SqlCommand("[uspGetReversedPayerYears]")
                    {
                        CommandType = CommandType.StoredProcedure, CommandTimeout = 0
                    };
                    cmd.Parameters.AddWithValue("@MinID", minID.ObjectToString());
                    cmd.Parameters.AddWithValue("@AgentID", _agentCode.ObjectToString());
                    var _dt = DbUtils.SqlSelectDataSet(cmd);

                    // With no rows, selectedRevisedYear stays empty and selectedRevisedYearCount
                    // stays 0; the annual and renewal branches below raise 0 to 1.
                    if (_dt != null && _dt.Tables[0].Rows.Count > 0)
                    {
                        // The first row's TaxYear is kept both in the field and in
                        // Session["TaxYear"].
                        selectedRevisedYear  = (string)_dt.Tables[0].Rows[0]["TaxYear"];
                        Session["TaxYear"] = selectedRevisedYear;

                        selectedRevisedYearCount = Convert.ToInt32(_dt.Tables[0].Rows.Count);

                        int OldsselectedRevisedYear = selectedRevisedYearCount;
                        // The multiplier is the row count plus one, so 2 rows returned give 3.
                        selectedRevisedYearCount = selectedRevisedYearCount + 1;
                        LblMsg.Visible = false;
                    }

                    // A blank quantity means 1; a non-numeric quantity throws and redirects.
                    decimal quantity = !string.IsNullOrWhiteSpace(TxtQty.Text) ? Convert.ToDecimal(TxtQty.Text) : 1;

                    // For a quantity above 1, HfAmtbyQuatity is multiplied by the year multiplier,
                    // so 10000 with 3 gives 30000. The one-off, annual and renewal branches below
                    // overwrite HfAmtbyQuatity, so this product survives only for other
                    // frequencies.
                    if (Convert.ToInt32(quantity) > 1)
                    {
                        var amtMultipleTotal = Convert.ToDecimal(HfAmtbyQuatity.Value) * selectedRevisedYearCount;

                        HfAmtbyQuatity.Value = Convert.ToString(amtMultipleTotal);

                        LlblselectedRevisedYearCount.Text = selectedRevisedYearCount.ToString();
                    }

                    bool checkOtherPayamnet = string.IsNullOrWhiteSpace(HfDdlAmount.Value.Trim());

                    // HfDdlFreName holds the chosen frequency text; it is matched against the
                    // configured fee names and also stored as the row's Alias.
                    var selectedFrequencyName = HfDdlFreName.Value.Trim(); // frequency type
                    var selectedTaxYears = selectedRevisedYear;

                    // One-off fee: Amount is the unit amount times the quantity for the current
                    // year only, and txtAmount is left as typed. Example: 2500 × 2 gives 5000 with
                    // PriorYears 1.
                    if (selectedFrequencyName == Global.Configs.OneOffFee)
                    {
                        var bs = decimal.Zero;
                        bs = Convert.ToDecimal(HfDdlAmount.Value) * Convert.ToInt32(quantity) * decimal.One;

                        HfAmtbyQuatity.Value = Convert.ToString(bs);
                        selectedPriorYears = 1;
                        LlblselectedRevisedYearCount.Text = "1";
                    }
                    else if (selectedFrequencyName == Global.Configs.AnnualFee)
                    {
                        // Annual fee: the full charge is unit × quantity × multiplier. Amount
                        // keeps one year's share, and the rest, plus anything typed in txtAmount,
                        // becomes the unpaid liability. Example: 5000 × 2 × 3 = 30000, so Amount
                        // is 10000, the liability is 20000 plus txtAmount, and PriorYears is 3.
                        var bs = decimal.Zero;
                        decimal oriAmt = Convert.ToDecimal(HfDdlAmount.Value);
                        // With no year rows the multiplier becomes 1, so the liability adds
                        // nothing to txtAmount.
                        if (selectedRevisedYearCount == 0)
                        {
                            selectedRevisedYearCount = 1;
                        }
                       bs = Convert.ToDecimal(oriAmt) * Convert.ToInt32(quantity) * selectedRevisedYearCount;

                        decimal ascurrentDueAmt = Convert.ToDecimal(bs) / Convert.ToDecimal(selectedRevisedYearCount);
                        // bs minus one share, which equals unit × quantity × (multiplier − 1);
                        // with non-negative inputs the absolute value does not change it.
                        decimal adjust = Math.Abs(Convert.ToDecimal(bs) - Convert.ToDecimal(ascurrentDueAmt));
                        HfAmtbyQuatity.Value = Convert.ToString(ascurrentDueAmt);
                        decimal adjustOut = adjust + (string.IsNullOrWhiteSpace(txtAmount.Text) ? decimal.Zero : Convert.ToDecimal(txtAmount.Text));

                        txtAmount.Text = adjustOut.ToString();
                        selectedPriorYears = Convert.ToInt32(selectedRevisedYearCount);

                        LlblselectedRevisedYearCount.Text = selectedRevisedYearCount.ToString();
                    }
                    else if (selectedFrequencyName == Global.Configs.RenewalFee)
                    {
                        // Renewal fee: the year count is the multiplier minus one, but at least 1.
                        // Example: 2 year rows give multiplier 3 and a count of 2, so 5000 × 1 × 2
                        // = 10000, Amount is 5000, the liability is 5000 plus txtAmount, and
                        // PriorYears is 2. With no year rows, the count is 1, the liability adds
                        // nothing, and PriorYears is 0.
                        if (selectedRevisedYearCount == 0)
                        {
                            selectedRevisedYearCount = 1;
                        }
                        int asSelectedRevYr = Convert.ToInt32(selectedRevisedYearCount) - 1;
                        if (asSelectedRevYr == 0)
                        {
                            asSelectedRevYr = 1;
                        }
                        decimal bs = Convert.ToDecimal(HfDdlAmount.Value) * Convert.ToInt32(quantity) * (asSelectedRevYr);

                        decimal ascurrentDueAmt = Convert.ToDecimal(bs) / Convert.ToDecimal(asSelectedRevYr);
                        decimal currentPass = Convert.ToDecimal(bs) - Convert.ToDecimal(ascurrentDueAmt);
                        HfAmtbyQuatity.Value = Convert.ToString(ascurrentDueAmt);
                        decimal adjustOut = currentPass + (string.IsNullOrWhiteSpace(txtAmount.Text) ? decimal.Zero : Convert.ToDecimal(txtAmount.Text));

                        txtAmount.Text = adjustOut.ToString();


                        selectedPriorYears = Convert.ToInt32(selectedRevisedYearCount - 1);
                        LlblselectedRevisedYearCount.Text = selectedRevisedYearCount.ToString();
                    }

                    // The row goes into the table held in ViewState, not the empty table built
                    // above, so earlier lines are kept.
                    dt = (DataTable)ViewState["SetupPayer_DB"];
                    var dr = dt.NewRow();

                    dr["AgentName"] = DdlPayer.SelectedItem.Text.Trim().ToUpper();
                    dr["Alias"] = HfDdlFreName.Value.Trim();
                    dr["LiabilitiesComment"] = TxtlblNote.Text;
                    dr["RevenueName"] = DdlRevName.SelectedItem.Text.Trim();
                    dr["CategoryName"] = Hfcatname.Value.Trim();
                    dr["CategoryType"] = string.IsNullOrEmpty(Hfcatgrpname.Value.Trim()) ? null : Convert.ToString(Hfcatgrpname.Value.Trim());
                    dr["Location"] = HfselectedDdlLocal.Value.Trim();
                    dr["FileNumber"] = TxbFileNo.Text.Trim();

                    var uniqueID = Guid.NewGuid().ObjectToString();
                    // A freshly generated GUID becomes the row key used by the delete command.
                    dr["pk"] = Guid.NewGuid().ObjectToString();

                    dr["RevLocAddress"] = LlocAdd.Text;
                    dr["PhoneNO"] = LblPhone.Text.Trim();
                    dr["Email"] = LblEmail.Text.Trim();
                    dr["LocationID"] = HfselectedDdlLocalValue.Value.Trim();

                    dr["AgentID"] = DdlPayer.SelectedValue.Trim();
                    // HfPayerUtin was set by GetPayerUtin when the payer was chosen.
                    dr["AgentUTIN"] = HfPayerUtin.Value.Trim();
                    dr["RevenueID"] = Convert.ToInt32(DdlRevName.SelectedValue);
                    dr["CategoryID"] = string.IsNullOrEmpty(HfcatnameValue.Value) ? null : 
                        Convert.ToString(HfcatnameValue.Value);
                    dr["CategTypeID"] = string.IsNullOrEmpty(HfcatgrpnameValue.Value) ? null :
                        Convert.ToString(HfcatgrpnameValue.Value);
                    // RevLocID comes from the amount list's value; Bulk_Insert re-checks each row
                    // by this id.
                    dr["RevLocID"] = HfDdlAmountValue.Value.Trim();

                    dr["Quantity"] = !string.IsNullOrWhiteSpace(TxtQty.Text) ? Convert.ToDecimal(TxtQty.Text) : 1;
                    // TaxYearID comes from the label GetCurrentYearId has just filled; TaxYear is
                    // the calendar-year text.
                    dr["TaxYearID"] = Convert.ToInt64(LblAssCurYrID.Text.Trim());
                    dr["TaxYear"] = System.DateTime.Now.Year.ToString();
                    dr["PriorYears"] = selectedPriorYears.ToString();
                    dr["ModuleID"] = Convert.ToInt32(LlbModuleID.Text.Trim());
                    dr["Createdby"] = Convert.ToString(Session["UserName"]);
                    dr["CreatedByID"] = Convert.ToInt32(Session["UserID"]);
                    dr["MinID"] = Convert.ToInt32(Session["MinID"]);
                    // MaxApprovedCount comes from Session["MaxAppConstant"], which this class does
                    // not set; a missing value becomes 0.
                    dr["MaxApprovedCount"] = Convert.ToInt32(Session["MaxAppConstant"]);
                    dr["RevdespID"] = HfDdlFreNameValue.Value.Trim();
                    // OriginalAmt keeps the unit amount, Amount the computed current charge, and
                    // UnpaidLiabilities the carried amount, each 0 when blank. Every row therefore
                    // has non-null decimals for the sums below.
                    dr["OriginalAmt"] = (string.IsNullOrWhiteSpace(HfDdlAmount.Value.Trim()) ? decimal.Zero : 
                            Convert.ToDecimal(HfDdlAmount.Value.Trim()));
                    dr["Amount"] = (string.IsNullOrWhiteSpace(HfAmtbyQuatity.Value) ? decimal.Zero : Convert.ToDecimal(HfAmtbyQuatity.Value)) ;
                    dr["UnpaidLiabilities"] = (string.IsNullOrWhiteSpace(txtAmount.Text) ? decimal.Zero : Convert.ToDecimal(txtAmount.Text));
                     dt.Rows.Add(dr);
                    // The table is stored back in ViewState so it is kept for the next postback.
                    ViewState["SetupPayer_DB"] = dt;
                    GridViewPayer.DataSource = dt;
                    GridViewPayer.DataBind();

                    Btnbulk.Visible = true;

                    LblMsg.Text = "";
                    LblRevNameInter.Text = string.Empty;
                    TxtQty.Text = string.Empty;

                    // lblTotalAssAmt shows Amount plus UnpaidLiabilities, while
                    // LblTotalWithLiability shows only Amount. Example: rows with Amount 10000 and
                    // 5000 and liabilities 20000 and 0 show 35,000.00 and 15,000.00 (N2 uses the
                    // current culture's separators).
                    decimal overAllBalances = dt.AsEnumerable().Sum(row => row.Field<decimal>("UnpaidLiabilities"));
                    decimal sumAmount = dt.AsEnumerable().Sum(row => row.Field<decimal>("Amount"));
                    decimal totalAmt = Convert.ToDecimal(sumAmount) + Convert.ToDecimal(overAllBalances);

                    // Only the rounded Amount total decides whether Btnbulk is shown, so a grid
                    // whose Amounts sum to 0 hides it even when liabilities exist.
                    double totalAmount = Convert.ToDouble((sumAmount).ToString("N2"));

                    if (totalAmount > 0)
                    {
                        this.lblTotalAssAmt.Text = (totalAmt).ToString("N2");
                        this.LblTotalWithLiability.Text = (sumAmount).ToString("N2");
                        Btnbulk.Visible = true;
                        txtAssdAmt.Text = string.Empty;
                    }
                    else
                    {
                        this.lblTotalAssAmt.Text = "0.00";
                        this.LblTotalWithLiability.Text = "0.00";
                        Btnbulk.Visible = false;
                        txtAssdAmt.Text = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                haveError = true;
            }
            if (haveError)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Posts the assessment for the lines BindRevenuePayer bound into GridViewAssRepos. It
        /// builds an AssessRepository header from page labels and session values, plus a detail
        /// table with one row per grid row, and hands both to
        /// AssessRepositoryService.AssessRepository_BulkInsert. A result with Status true gives
        /// StatusId 1 and clears the grid; anything else gives -1 with the header's ErrMsg.
        /// </summary>
        private MessageClass AutoFreshAssessed()
        {
            MessageClass _retObj = new MessageClass();
            var haveError = false;

            try
            {
                AssessRepository _assRep = new AssessRepository();

                // Each grid row overwrites the same three session keys, so after the loop they
                // hold the last row's key, address and location name, which the header reads
                // below.
                foreach (GridViewRow gRow in GridViewAssRepos.Rows)
                {
                    DataKey dtkey = GridViewAssRepos.DataKeys[gRow.RowIndex];
                    if (dtkey != null)
                    {
                        string pk = Convert.ToString(dtkey.Value);
                        Session["agentutinpay"] = pk;

                        Label agentUtinid = (Label)gRow.FindControl("Lblrevlocaddrs");
                        Session["revlocadresst"] = agentUtinid.Text;

                        Label lblLocationNames = (Label)gRow.FindControl("LblLocationNames");
                        Session["LblLocationNames"] = lblLocationNames.Text;
                    }
                }

                RevenuePayerSetup _revSetup = new RevenuePayerSetup();
                bool result;
                long LoutinParams;
                // A non-numeric payer leaves LoutinParams at 0, so the header's AgentId becomes 0.
                result = long.TryParse(DdlPayer.SelectedValue, out LoutinParams);

                string m_year = String.Join(string.Empty,
                                LblAssCurYr.Text.Skip(2));

                _assRep.TaxYearId = Convert.ToInt32(LblAssCurYrID.Text);
                _assRep.TaxYear = LblAssCurYr.Text;

                _assRep.AgentId = LoutinParams;
                _assRep.AgentUtin = Session["agentutinpay"].ToString();
                _assRep.AgentName = DdlPayer.SelectedItem.Text.Trim().ToUpper();
                _assRep.PhoneNumber = LblPhone.Text.Trim();
                _assRep.EmailAddress = LblEmail.Text.Trim();

                _assRep.Year = Convert.ToInt32(LblAssCurYr.Text);
                // Read from the label GetAppMaxAssessmentApprovalCount filled at first load; an
                // empty label throws and redirects.
                _assRep.MaxApprovedCount = Convert.ToInt32(LblAssessmentApprovalCode.Text);
                _assRep.MinId = Convert.ToInt32(Session["MinID"]);
                _assRep.InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                _assRep.Createdby = Convert.ToString(Session["UserName"]);
                _assRep.CreatedById = Convert.ToInt32(Session["UserID"]);
                // The totals are parsed back from labels: lblTotalAssAmt and LblTotalWithLiability
                // come from AddNewSetupPayerRowToGrid, and LblTotalOutstanding comes from
                // BindRevenuePayer.
                _assRep.Total = Convert.ToDecimal(lblTotalAssAmt.Text);
                _assRep.RevLocAddress = Session["revlocadresst"].ToString();
                _assRep.TotalAmount = Convert.ToDecimal(LblTotalWithLiability.Text);
                _assRep.TotalUpaidLiabilities = Convert.ToDecimal(LblTotalOutstanding.Text);
                _assRep.AsstLocation = Session["LblLocationNames"].ToString();
                _assRep.MerchantCode = Convert.ToString(Session["StateID"]);

                PayerAssessDetails _assRepDetails = new PayerAssessDetails()
                {
                    MinId = Convert.ToInt32(Session["MinID"]),
                    Createdby = Convert.ToString(Session["UserName"]),
                    CreatedById = Convert.ToInt32(Session["UserID"])
                };

                DataTable dt = GetAssResposDetailsDataTable;

                // Labels are found by ID inside each row's template; a missing control or
                // non-numeric text throws and redirects.
                foreach (GridViewRow row in GridViewAssRepos.Rows)
                {
                    Label lblMyId = (Label)row.FindControl("lblMyId");
                    int lblMyIDParams = Convert.ToInt32(lblMyId.Text); // RevenueID

                    Label LblRevLocIDs = (Label)row.FindControl("LblsrevlocID");
                    Label LblRevPayerIds = (Label)row.FindControl("LblRevPayerId");

                    decimal TxtAmounts = Convert.ToDecimal(((Label)row.FindControl("lblamt")).Text); // Amount
                    int Qut = Convert.ToInt32(((Label)row.FindControl("lblQty")).Text); // Qut
                    // The detail Amount is the unit amount times the quantity, so 2500 with
                    // quantity 3 gives 7500.
                    decimal AmtRunt = Convert.ToDecimal(TxtAmounts) * Convert.ToInt32(Qut);

                    decimal TxtAmountsDept = Convert.ToDecimal(((Label)row.FindControl("lblAmountUnpaid")).Text); // Unpaid liabilities
                    string TxbRevenueName = Convert.ToString(((Label)row.FindControl("lblrevname")).Text); // RevenueName
                    // The row's RevLocID label fills the detail table's RevdespID column.
                    int CallDespID = Convert.ToInt32(LblRevLocIDs.Text); // RevLocID
                    long RetRevPayerID = Convert.ToInt64(LblRevPayerIds.Text); // RevPayerID
                    string AliasName = Convert.ToString(((Label)row.FindControl("lblAliasname")).Text);// Alias

                    var dr = dt.NewRow();
                    dr["RevenueID"] = lblMyIDParams;
                    dr["Amount"] = AmtRunt;
                    dr["UnpaidLiabilities"] = TxtAmountsDept;
                    dr["RevenueName"] = TxbRevenueName;
                    dr["AliasName"] = AliasName;
                    dr["RevdespID"] = CallDespID;
                    dr["RevPayerID"] = RetRevPayerID;
                    dt.Rows.Add(dr);
                }

                var _assessRepService = new AssessRepositoryService();
                var myResult = _assessRepService.AssessRepository_BulkInsert(_assRep, dt);

                // On success the service's ErrMsg text is shown as the message, the grid is
                // cleared, and BtnSave is disabled.
                if (myResult != null && myResult.Status)
                {
                    LblMsg.Text = myResult.ErrMsg;
                    LblMsg.Visible = true;
                    LblMsg.ForeColor = System.Drawing.Color.Red;

                    GridViewAssRepos.DataSource = null;
                    GridViewAssRepos.DataBind();
                    BtnSave.Enabled = false;
                    LblTotalBalances.Text = "";
                    _retObj.StatusMessage = myResult.ErrMsg;
                    _retObj.StatusId = 1;
                }
                else
                {
                    // On failure the message comes from _assRep.ErrMsg, the header object that was
                    // sent to the service.
                    GridViewAssRepos.DataSource = null;
                    GridViewAssRepos.DataBind();
                    LblMsg.Text = _assRep.ErrMsg;
                    _retObj.StatusMessage = LblMsg.Text;
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    LblMsg.Visible = true;
                    _retObj.StatusId = -1;
                }

            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                haveError = true;
            }

            if (haveError)
            {
                Response.Redirect("~/Issues");
            }
            return _retObj;
        }

        /// <summary>
        /// Builds an assessment header from page labels and a detail row for each item of the
        /// GridViewPayer repeater, then sends both to AssessRepository_ManualBulkInsert. StatusId
        /// is 1 only when the result has Status true. This method has no try/catch, so a parse
        /// failure propagates to its caller.
        /// </summary>
        private MessageClass AutoFreshAssessed2()
        {
            MessageClass _retObj = new MessageClass();
            AssessRepository _assRep = new AssessRepository();
            RevenuePayerSetup _revSetup = new RevenuePayerSetup();
            bool result;
            long LoutinParams;
            result = long.TryParse(DdlPayer.SelectedValue, out LoutinParams);
            _assRep.TaxYearId = Convert.ToInt32(LblAssCurYrID.Text);
            _assRep.TaxYear = LblAssCurYr.Text;

            _assRep.AgentId = LoutinParams;
            _assRep.AgentUtin = TxtUtin.Text;
            

            _assRep.Year = Convert.ToInt32(LblAssCurYr.Text);
            _assRep.MaxApprovedCount = Convert.ToInt32(LblAssessmentApprovalCode.Text);
            _assRep.MinId = Convert.ToInt32(Session["MinID"]);
            _assRep.InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
            _assRep.Createdby = Convert.ToString(Session["UserName"]);
            _assRep.CreatedById = Convert.ToInt32(Session["UserID"]);
            _assRep.Total = Convert.ToDecimal(lblTotalAssAmt.Text);
            _assRep.RevLocAddress = LlocAdd.Text;

            _assRep.TotalAmount = Convert.ToDecimal(LblTotalWithLiability.Text);
            _assRep.AsstLocation = Convert.ToString(Session["StateName"]);
            _assRep.MerchantCode = Convert.ToString(Session["StateID"]);
            _assRep.AgentName = DdlPayer.SelectedItem.Text.Trim().ToUpper();
            PayerAssessDetails _assRepDetails = new PayerAssessDetails()
            {
                MinId = Convert.ToInt32(Session["MinID"]),
                Createdby = Convert.ToString(Session["UserName"]),
                CreatedById = Convert.ToInt32(Session["UserID"])
            };

            DataTable dt = GetAssResposDetailsDataTable1;
            foreach (RepeaterItem _aRow in GridViewPayer.Items)
            {
                Label LblRevID = (Label)_aRow.FindControl("LblRevID");
                int RevenueID = Convert.ToInt32(LblRevID.Text); // RevenueID
                decimal Amount = Convert.ToDecimal(((Label)_aRow.FindControl("lblAmtInputed")).Text); // Amount
                string RevenueName = Convert.ToString(((Label)_aRow.FindControl("LblRevNameSelected")).Text); // RevenueName
                string CategoryName = Convert.ToString(((Label)_aRow.FindControl("LblcategoryName")).Text);
                string CategoryType = Convert.ToString(((Label)_aRow.FindControl("LblcategoryType")).Text);
                string RefIdentity = Convert.ToString(((HiddenField)_aRow.FindControl("hfrefIdentity")).Value);
                // The reference is the hidden hfrefIdentity value with its first 30 characters
                // dropped, upper-cased; a 36-character value keeps its last 6.
                string ReferenceId = String.Join(string.Empty, RefIdentity.Skip(30)).ToUpper();


                var dr = dt.NewRow();
                dr["RevenueID"] = RevenueID;
                dr["RevenueName"] = RevenueName;
                // Every detail row is labelled "Annual Fee", whatever frequency was chosen for it.
                dr["AliasName"] = "Annual Fee";
                dr["Amount"] = Amount;
                dr["RefIdentity"] = ReferenceId;
                dr["CategoryName"] = CategoryName;
                dr["CategoryType"] = CategoryType;
                dt.Rows.Add(dr);
            }

            var _assessRepService = new AssessRepositoryService();
            var myResult = _assessRepService.AssessRepository_ManualBulkInsert(_assRep, dt);

            if (myResult != null && myResult.Status)
            {
                _retObj.StatusId = 1;
            }
            else
            {
                _retObj.StatusId = -1;
            }
            return _retObj;
        }

        /// <summary>
        /// Detail schema for AssessRepository_ManualBulkInsert; its columns match those
        /// AutoFreshAssessed2 fills.
        /// </summary>
        private DataTable GetAssResposDetailsDataTable1
        {
            get
            {
                DataTable AssRepostoryTable = new DataTable { TableName = "ManualAssRepostoryTable" };

                AssRepostoryTable.Columns.Add(new DataColumn("RevenueID", typeof(int)));
                AssRepostoryTable.Columns.Add(new DataColumn("RevenueName", typeof(string)));
                AssRepostoryTable.Columns.Add(new DataColumn("AliasName", typeof(string)));
                AssRepostoryTable.Columns.Add(new DataColumn("Amount", typeof(decimal)));
                AssRepostoryTable.Columns.Add(new DataColumn("RefIdentity", typeof(string)));
                AssRepostoryTable.Columns.Add(new DataColumn("CategoryName", typeof(string)));
                AssRepostoryTable.Columns.Add(new DataColumn("CategoryType", typeof(string)));
                return AssRepostoryTable;
            }
        }

        /// <summary>
        /// Detail schema for AssessRepository_BulkInsert, filled by AutoFreshAssessed with one row
        /// per GridViewAssRepos row.
        /// </summary>
        private DataTable GetAssResposDetailsDataTable
        {
            get
            {
                DataTable AssRepostoryTable = new DataTable { TableName = "AssRepostoryTable" };

                AssRepostoryTable.Columns.Add(new DataColumn("RevenueID", typeof(int)));
                AssRepostoryTable.Columns.Add(new DataColumn("RevdespID", typeof(int)));
                AssRepostoryTable.Columns.Add(new DataColumn("RevPayerID", typeof(long)));
                AssRepostoryTable.Columns.Add(new DataColumn("RevenueName", typeof(string)));
                AssRepostoryTable.Columns.Add(new DataColumn("AliasName", typeof(string)));
                AssRepostoryTable.Columns.Add(new DataColumn("Amount", typeof(decimal)));
                AssRepostoryTable.Columns.Add(new DataColumn("UnpaidLiabilities", typeof(decimal)));
                return AssRepostoryTable;
            }
        }

        /// <summary>
        /// Closes _con when it is open and does nothing otherwise.
        /// </summary>
        public void CheckConnection()
        {
            if (_con.State == ConnectionState.Open)
            {
                _con.Close();
            }
        }

        /// <summary>
        /// Opens _con unless it is already open.
        /// </summary>
        public void OpenConnection()
        {
            if (_con.State != ConnectionState.Open)
            {
                _con.Open();
            }
        }

        /// <summary>
        /// Per-row check Bulk_Insert runs just before the bulk copy. It returns StatusId 1 when
        /// RevenuePayerSetup has no row for this payer and RevLocID under the session MinID in the
        /// pending, approved-and-deleted or approved-and-disabled states. Otherwise it returns -1
        /// and shows the awaiting-approval message on the page. The conditions are the same as
        /// DoDataBaseCheck's, but this method reports the result instead of adding a row.
        /// </summary>
        private MessageClass DoFinalDataBaseCheck(string givenRelocIds)
        {
            MessageClass _retObj = new MessageClass();
            var hasError = false;

            try
            {
                string conString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                _con.Close();
                _con.Open();
                LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
                string query = "SELECT * FROM RevenuePayerSetup WHERE AgentID = @AgentID " +
                               "AND RevLocID = @RevLocID AND MinID = @MinID " +
                               "AND ((IsDeleted = 0 AND Disabled = 0 AND IsApproved = 0 ) OR " +
                               "(IsDeleted = 1 AND Disabled = 0 AND IsApproved = 1 ) OR " +
                               "(IsDeleted = 0 AND Disabled = 1 AND IsApproved = 1 ))";

                using (SqlConnection cn = new SqlConnection(conString))
                {
                    using (SqlCommand cmd = new SqlCommand(query))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        cmd.Parameters.AddWithValue("@AgentID", Convert.ToInt64(DdlPayer.SelectedValue));
                        // givenRelocIds is one row's RevLocID as text, trimmed before use.
                        cmd.Parameters.AddWithValue("@RevLocID", givenRelocIds.Trim());
                        cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                        SqlDataAdapter sqlDa = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        int Records = sqlDa.Fill(dt);

                        if (Records > 0)
                        {
                            LblMsg.Text = "Payer has already been setup previously, awaiting your checker's approval.";
                            LblMsg.Visible = true;
                            LblEditMsg.Text = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;

                            _con.Close();

                            _retObj.StatusId = -1;
                            _retObj.StatusMessage = LblMsg.Text;
                        }
                        else
                        {
                            _retObj.StatusId = 1;
                            cn.Close();
                            _con.Close();
                        }

                        _con.Close();
                        cn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                hasError = true;
            }

            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
            return _retObj;
        }

        /// <summary>
        /// Runs after the bulk copy to decide whether the payer may be assessed for the current
        /// TaxYearID. If CheckPayerAssessmentExistence returns a row, it blocks an approved,
        /// pending or reversal-pending assessment and proceeds only when the earlier one is fully
        /// reversed. With no row it proceeds directly. Proceeding means calling BindRevenuePayer,
        /// whose success sets StatusId 1 and shows the success popup.
        /// </summary>
        private MessageClass CheckPayerAssessmentExistence()
        {
            MessageClass _retObj = new MessageClass();
            var hasError = false;

            try
            {
                // The stored procedure shares this method's name and receives the institution,
                // payer, tax-year id and LblMinID.
                SqlCommand cmd = new SqlCommand("CheckPayerAssessmentExistence")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ObjectToString());
                cmd.Parameters.AddWithValue("@AgentID", Convert.ToInt64(DdlPayer.SelectedValue).ObjectToString());
                cmd.Parameters.AddWithValue("@TaxYearID", Convert.ToInt32(LblAssCurYrID.Text).ObjectToString());
                cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);

                var _dt = DbUtils.SqlSelectDataSet(cmd);

                // Exactly one result table with at least one row counts as an existing assessment;
                // only its first row is read.
                if (_dt.Tables.Count == 1 && _dt.Tables[0].Rows.Count > 0)
                {
                    var valueRow = _dt.Tables[0].Rows[0];
                    // The as casts yield null for DBNull or for a value of another type, and null
                    // never equals true or false, so such rows match none of the four cases below.
                    var agType = valueRow["AgentID"] as long?;
                    var v1 = valueRow["IsDeleted"] as bool?;
                    var v2 = valueRow["IsApproved"] as bool?;
                    var g3 = valueRow["IsReversed"] as bool?;
                    var harm = valueRow["HarmRequest"] as bool?;
                    var rev = valueRow["ReversalRequest"] as bool?;

                    // Both sides are rendered as text so the stored AgentID can be compared with
                    // the selected payer.
                    if (agType.ObjectToString() == Convert.ToInt64(DdlPayer.SelectedValue).ObjectToString())
                    {
                        // The four checks are separate ifs. Flag sets outside them, such as not
                        // deleted, approved and reversal requested, set nothing and return an
                        // empty MessageClass. This first case is approved, not deleted, with no
                        // reversal: already assessed.
                        if (v1 == false && v2 == true && rev == false && g3== false)
                        {
                            LblMsg.Text = "Payer already assessed for this year. Please check list of assessment to confirm.";
                            LblMsg.Visible = true;
                            BtnSave.Enabled = false;

                            _retObj.StatusId = -1;
                            _retObj.StatusMessage = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = _retObj.StatusMessage;

                        }

                        // Not approved and not deleted: an assessment is awaiting the checker's
                        // approval.
                        if (v1 == false && v2 == false && rev == false && g3 == false)
                        {
                            LblMsg.Text = "Payer already assessed for this year but awaiting your checker's approval. Please inform your checker.";
                            LblMsg.Visible = true;
                            BtnSave.Enabled = false;

                            _retObj.StatusId = -1;
                            _retObj.StatusMessage = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = _retObj.StatusMessage;

                        }

                        // Deleted and approved, with a reversal requested but not yet reversed.
                        if (v1 == true && v2 == true && rev == true && g3 == false)
                        {
                            LblMsg.Text =
                                "Payer already assessed for this year but reversed and awaiting your checker's approval. Please inform your checker.";
                            LblMsg.Visible = true;
                            BtnSave.Enabled = false;

                            _retObj.StatusId = -1;
                            _retObj.StatusMessage = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = _retObj.StatusMessage;

                        }

                        // Fully reversed, so a new assessment may be made.
                        if (v1 == true && v2 == true && rev == true && g3 == true)
                        {
                            _retObj = BindRevenuePayer();
                            if (_retObj.IsSuccessful)
                            {
                                LblMsg.Text = "Payer Assessed Successfully";
                                LblMsg.Visible = false;
                                BtnSave.Enabled = true;

                                _retObj.StatusId = 1;
                                _retObj.StatusMessage = LblMsg.Text;
                                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                                LblGudMsg.Text = _retObj.StatusMessage;
                            }
                            else
                            {
                                _retObj.StatusId = -1;
                                LblMsg.Text = "Payer assessment not successfully setup, please try again";
                                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                lblBadMessage.Text = LblMsg.Text;
                            }
                        }
                    }
                    else
                    { // Payer IDs are not same
                        // Reached when the stored AgentID differs from the selected payer or is
                        // null.
                        LblMsg.Text = "Oops! Payer ID and Information Mismatch, Please contact administrator.";
                        LblMsg.Visible = true;
                        BtnSave.Enabled = false;

                        _retObj.StatusId = -1;
                        _retObj.StatusMessage = LblMsg.Text;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = _retObj.StatusMessage;

                    }
                }
                else
                {
                    // No earlier assessment exists for this year, so the payer is assessed
                    // directly.
                    _retObj = BindRevenuePayer();
                    if (_retObj.IsSuccessful)
                    {
                        LblMsg.Text = "Payer Assessed Successfully";
                        LblMsg.Visible = false;
                        BtnSave.Enabled = true;

                        _retObj.StatusId = 1;
                        _retObj.StatusMessage = LblMsg.Text;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                        LblGudMsg.Text = _retObj.StatusMessage;
                    }
                    else
                    {
                        _retObj.StatusId = -1;
                        LblMsg.Text = "Payer assessment not successfully setup, please try again";
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                    }
                }

            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                hasError = true;
            }

            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
            return _retObj;
        }


        /// <summary>
        /// Loads this payer's unapproved, undeleted lines for the current calendar year from
        /// VwRevenueFreshPayerSetup into the hidden GridViewAssRepos, writes footer totals and
        /// labels, and calls AutoFreshAssessed to post them. A first query picks the FrequencyID
        /// values to load: if any FrequencyID 1 line exists, lines with 1 or 2; otherwise lines
        /// with 2 or 3. When the chosen query returns no rows, nothing is assessed and an empty
        /// MessageClass is returned.
        /// </summary>
        private MessageClass BindRevenuePayer()
        {
            string currentYear = System.DateTime.Now.Year.ToString();
            MessageClass _retObj = new MessageClass();
            var hasError = false;

            try
            {
                // Uses its own connection from "conStr", opened for the adapters below and closed
                // at the end if still open.
                SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }

                // This probe only counts FrequencyID 1 lines; its rows are not displayed.
                string checkFrequency = "SELECT * FROM VwRevenueFreshPayerSetup WHERE AgentID = @AgentID " +
                                  "AND TaxYear = @TaxYear AND IsApproved = 0 AND IsDeleted = 0 AND MinID = @MinID" + 
                                  " AND (VwRevenueFreshPayerSetup.FrequencyID = 1)";

                SqlCommand cmdTest = new SqlCommand(checkFrequency, con);
                cmdTest.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                cmdTest.Parameters.AddWithValue("@TaxYear", currentYear);
                cmdTest.Parameters.AddWithValue("@MinID", LblMinID.Text);
                SqlDataAdapter sdaTest = new SqlDataAdapter(cmdTest);
                DataTable dtTest = new DataTable();
                int Records = sdaTest.Fill(dtTest);

                if (Records > 0)
                {
                    string query = "SELECT * FROM VwRevenueFreshPayerSetup WHERE AgentID = @AgentID " +
                                                            "AND TaxYear = @TaxYear AND IsApproved = 0 AND IsDeleted = 0 AND MinID = @MinID" + 
                                                            " AND (VwRevenueFreshPayerSetup.FrequencyID = 1 OR VwRevenueFreshPayerSetup.FrequencyID = 2)";

                    SqlCommand cmd2 = new SqlCommand(query, con);
                    cmd2.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                    cmd2.Parameters.AddWithValue("@TaxYear", currentYear);
                    cmd2.Parameters.AddWithValue("@MinID", LblMinID.Text);
                    SqlDataAdapter sda2 = new SqlDataAdapter(cmd2);
                    DataTable dt2 = new DataTable();
                    int Records1 = sda2.Fill(dt2);

                    if (Records1 > 0)
                    {
                        // The grid is bound but hidden; binding still creates its rows and footer,
                        // which AutoFreshAssessed reads back.
                        this.GridViewAssRepos.DataSource = dt2;
                        this.GridViewAssRepos.DataBind();

                        this.GridViewAssRepos.Visible = false;

                        // The Amount sum goes to footer cell 3, LblTotal and
                        // Session["currentamount"], formatted as N2.
                        decimal sumAmounts = dt2.AsEnumerable().Sum(row => row.Field<decimal>("Amount"));

                        GridViewAssRepos.FooterRow.Cells[1].Text = "Total Amount/UnPaid Liabilities";
                        GridViewAssRepos.FooterRow.Cells[1].HorizontalAlign = HorizontalAlign.Center;

                        GridViewAssRepos.FooterRow.Cells[3].HorizontalAlign = HorizontalAlign.Right;
                        GridViewAssRepos.FooterRow.Cells[3].Text = sumAmounts.ToString("N2");

                        string amt = sumAmounts.ToString("N2");

                        LblTotal.Text = amt;

                        Session["currentamount"] = amt;
                        LblTotalBalances.Text = amt;

                        // Unpaid liabilities are summed from the rendered labels, not from the
                        // table, and text that does not parse as a double is skipped.
                        foreach (GridViewRow _aRow in GridViewAssRepos.Rows)
                        {
                            System.Web.UI.WebControls.Label Grid_TextBoxAmt = (System.Web.UI.WebControls.Label)_aRow.Cells[4].FindControl("lblAmountUnpaid");
                            double _totalAmt;
                            if (double.TryParse(Grid_TextBoxAmt.Text.Trim(), out _totalAmt))
                            {
                                _total1 += _totalAmt;
                            }
                        }
                        GridViewAssRepos.FooterRow.Cells[4].HorizontalAlign = HorizontalAlign.Right;
                        GridViewAssRepos.FooterRow.Cells[4].Text = _total1.ToString("N2");
                        string amts = _total1.ToString("N2");
                        LblTotalOutstanding.Text = amts;

                        decimal total = Convert.ToDecimal(LblTotalOutstanding.Text) + Convert.ToDecimal(LblTotalWithLiability.Text);

                        decimal total1 = Convert.ToDecimal(LblTotalOutstanding.Text) + Convert.ToDecimal(LblTotalWithLiability.Text);

                        decimal total2 = Convert.ToDecimal(lblTotalAssAmt.Text);

                        // LblTotalBalances becomes the outstanding liabilities plus
                        // LblTotalWithLiability, the Amount total from the setup grid, replacing
                        // the Amount-only value set above.
                        LblTotalBalances.Text = total.ToString("N2");

                        // Auto Fresh Assess Here
                        _retObj = AutoFreshAssessed();
                        // AutoFreshAssessed reads GridViewAssRepos and the labels set above, so it
                        // must run after them.
                        if (_retObj.IsSuccessful)
                        {
                            LblMsg.Text = "Payer has been setup and assessed Successfully.";
                            Session["finalresponemsg"] = LblMsg.Text;
                            _retObj.StatusId = 1;
                            _retObj.StatusMessage = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                            LblGudMsg.Text = _retObj.StatusMessage;

                        }
                        else 
                        {
                            _retObj.StatusId = -1;
                            LblMsg.Text = "Payer assessment not successfully setup, please try again";
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                        } 
                    }
                }
                else
                {
                    // No FrequencyID 1 line exists, so lines with FrequencyID 2 or 3 are loaded
                    // instead.
                    string reqString = "SELECT * FROM VwRevenueFreshPayerSetup WHERE AgentID = @AgentID " +
                                                     "AND TaxYear = @TaxYear AND IsApproved = 0 AND IsDeleted = 0 AND MinID = @MinID" + 
                                                     " AND (VwRevenueFreshPayerSetup.FrequencyID = 2 OR VwRevenueFreshPayerSetup.FrequencyID = 3)";

                    SqlCommand cmd = new SqlCommand(reqString, con);
                    cmd.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                    cmd.Parameters.AddWithValue("@TaxYear", currentYear);
                    cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    int Records2 = sda.Fill(dt);
                    if (Records2 > 0)
                    {
                        this.GridViewAssRepos.DataSource = dt;
                        this.GridViewAssRepos.DataBind();

                        this.GridViewAssRepos.Visible = false;

                        decimal sumAmount = dt.AsEnumerable().Sum(row => row.Field<decimal>("Amount"));

                        GridViewAssRepos.FooterRow.Cells[1].Text = "Total Amount/UnPaid Liabilities";
                        GridViewAssRepos.FooterRow.Cells[1].HorizontalAlign = HorizontalAlign.Center;

                        GridViewAssRepos.FooterRow.Cells[3].HorizontalAlign = HorizontalAlign.Right;
                        GridViewAssRepos.FooterRow.Cells[3].Text = sumAmount.ToString("N2");

                        var finalAmts = sumAmount.ToString("N2");
                        LblTotal.Text = finalAmts;

                        Session["currentamount"] = finalAmts;
                        LblTotalBalances.Text = finalAmts;
                        foreach (GridViewRow _aRow in GridViewAssRepos.Rows)
                        {
                            System.Web.UI.WebControls.Label Grid_TextBoxAmt = (System.Web.UI.WebControls.Label)_aRow.Cells[4].FindControl("lblAmountUnpaid");
                            double _totalAmt;
                            if (double.TryParse(Grid_TextBoxAmt.Text.Trim(), out _totalAmt))
                            {
                                _total1 += _totalAmt;
                            }
                        }
                        GridViewAssRepos.FooterRow.Cells[4].HorizontalAlign = HorizontalAlign.Right;
                        GridViewAssRepos.FooterRow.Cells[4].Text = _total1.ToString("N2");

                        string amts = _total1.ToString("N2");
                        LblTotalOutstanding.Text = amts;

                        // In this branch the balance is the outstanding liabilities plus LblTotal,
                        // the Amount sum of this grid.
                        decimal total = Convert.ToDecimal(LblTotalOutstanding.Text) + Convert.ToDecimal(LblTotal.Text);

                        decimal total1 = Convert.ToDecimal(LblTotalOutstanding.Text) + Convert.ToDecimal(LblTotal.Text);

                        LblTotalBalances.Text = total.ToString("N2");

                        // Auto Fresh Assess Here
                        _retObj = AutoFreshAssessed();
                        if (_retObj.IsSuccessful)
                        {
                            LblMsg.Text = "Payer has been setup and assessed Successfully.";
                            Session["finalresponemsg"] = LblMsg.Text;
                            _retObj.StatusId = 1;
                            _retObj.StatusMessage = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                            LblGudMsg.Text = _retObj.StatusMessage;
                        }
                        else
                        {
                            // On failure this branch shows the message from AutoFreshAssessed,
                            // while the first branch shows fixed text.
                            LblMsg.Text = _retObj.StatusMessage;
                            _retObj.StatusId = -1;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                        }
                    }
                }

                if (con.State == ConnectionState.Open)
                {
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, _message));
                hasError = true;
            }
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
            return _retObj;
        }

        /// <summary>
        /// Saves all grid lines. Each row's RevLocID is checked with DoFinalDataBaseCheck, stopping
        /// at the first clash. Only if every row passes is the table bulk-copied into
        /// dbo.RevenuePayerSetup, ViewState cleared, and CheckPayerAssessmentExistence run; on its
        /// success, dbo.MappedPayer rows for this UTIN and MinID get IsDeleted = 0. With no
        /// ViewState table, a blank MessageClass is returned.
        /// </summary>
        private MessageClass Bulk_Insert()
        {
            MessageClass output = new MessageClass();
            var hasError = false;
            if (ViewState["SetupPayer_DB"] != null)
            {
                var _dt = (DataTable)ViewState["SetupPayer_DB"];

                if (_dt.Rows.Count > 0)
                {
                    foreach (DataRow rows in _dt.Rows)
                    {
                        var combinedRelocIds = rows["RevLocID"].ToString();
                        output = DoFinalDataBaseCheck(combinedRelocIds);
                        // Stops at the first clash, so output carries that row's -1 status and
                        // message.
                        if (output.StatusId != 1) break;
                    }

                    if (output.IsSuccessful && output.StatusId == 1)
                    {
                        try
                        {
                            string consString = ConfigurationManager.ConnectionStrings["ConStr"].ConnectionString;
                            using (SqlConnection con = new SqlConnection(consString))
                            {
                                con.Open();
                                // SqlBulkCopy writes only the mapped columns, each mapped by the
                                // same name in the DataTable and the target table.
                                SqlBulkCopy objbulk = new SqlBulkCopy(con)
                                {
                                    DestinationTableName = "dbo.RevenuePayerSetup"
                                };

                                objbulk.ColumnMappings.Add("RevenueName", "RevenueName");
                                objbulk.ColumnMappings.Add("AgentName", "AgentName");
                                objbulk.ColumnMappings.Add("AgentID", "AgentID");
                                objbulk.ColumnMappings.Add("AgentUTIN", "AgentUTIN");
                                objbulk.ColumnMappings.Add("CategoryName", "CategoryName");
                                objbulk.ColumnMappings.Add("CategoryID", "CategoryID");
                                objbulk.ColumnMappings.Add("CategoryType", "CategoryType");
                                objbulk.ColumnMappings.Add("CategTypeID", "CategTypeID");
                                objbulk.ColumnMappings.Add("Quantity", "Quantity");
                                objbulk.ColumnMappings.Add("Amount", "Amount");
                                objbulk.ColumnMappings.Add("OriginalAmt", "OriginalAmt");
                                objbulk.ColumnMappings.Add("UnpaidLiabilities", "UnpaidLiabilities");
                                objbulk.ColumnMappings.Add("RevLocID", "RevLocID");
                                objbulk.ColumnMappings.Add("RevenueID", "RevenueID");
                                objbulk.ColumnMappings.Add("LocationID", "LocationID");
                                objbulk.ColumnMappings.Add("Location", "Location");
                                objbulk.ColumnMappings.Add("RevLocAddress", "RevLocAddress");
                                objbulk.ColumnMappings.Add("PhoneNO", "PhoneNO");
                                objbulk.ColumnMappings.Add("Email", "Email");
                                objbulk.ColumnMappings.Add("FileNumber", "FileNumber");
                                objbulk.ColumnMappings.Add("LiabilitiesComment", "LiabilitiesComment");
                                objbulk.ColumnMappings.Add("ModuleID", "ModuleID");
                                objbulk.ColumnMappings.Add("Createdby", "Createdby");
                                objbulk.ColumnMappings.Add("CreatedByID", "CreatedByID");
                                objbulk.ColumnMappings.Add("MinID", "MinID");
                                objbulk.ColumnMappings.Add("Alias", "Alias");
                                objbulk.ColumnMappings.Add("MaxApprovedCount", "MaxApprovedCount");
                                objbulk.ColumnMappings.Add("RevdespID", "RevdespID");
                                objbulk.ColumnMappings.Add("TaxYearID", "TaxYearID");
                                objbulk.ColumnMappings.Add("TaxYear", "TaxYear");
                                
                                // WriteToServer copies every row of the ViewState table in one
                                // call.
                                objbulk.WriteToServer(_dt);

                                _con.Close();

                                con.Close();

                                // Clearing ViewState means a later Btnbulk click redirects to
                                // ~/PayerCreate, and no further lines can be added until the page
                                // is loaded afresh.
                                ViewState["SetupPayer_DB"] = null;
                                // The assessment step follows the copy;
                                // CheckPayerAssessmentExistence may in turn call BindRevenuePayer
                                // and AutoFreshAssessed.
                                output = CheckPayerAssessmentExistence();

                                if (output.IsSuccessful)
                                {
                                    output.StatusId = 1;
                                    output.StatusMessage = "Payer setup and assessed Successfully.";
                                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                                    LblGudMsg.Text = (output.StatusMessage);

                                    Session["GudPayaresponsemessage"] = output.StatusMessage;

                                    TxtlblNote.Text = string.Empty;

                                    // Marks the payer's mapping rows for this MinID as not
                                    // deleted, matched by the UTIN held in HfPayerUtin.
                                    SqlCommand cmd = new SqlCommand("UPDATE dbo.MappedPayer SET IsDeleted = 0 FROM dbo.MappedPayer WHERE AgentUTIN = @AgentUTIN AND MinID = @MinID")
                                    {
                                        CommandType = CommandType.Text
                                    };
                                    cmd.Parameters.AddWithValue("@AgentUTIN", HfPayerUtin.Value.Trim());
                                    cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]).ToString());

                                    // The affected-row count is returned but not checked.
                                    int rowAffected2 = MyOwnDBUtility.StoreProcedureHandler.ExecuteSqlCommand(cmd, Constants.Conn);
                                }
                                else
                                {
                                    output.StatusId = -1;
                                    output.StatusMessage = output.StatusMessage;
                                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                    lblBadMessage.Text = output.StatusMessage;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Log Exception with Serilog
                            Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                                .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                            string _message = ex.Output();
                            log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                                HttpContext.Current.Request.Url, _message));
                            hasError = true;
                        }
                    }
                    else
                    {
                        // Reached when a row failed DoFinalDataBaseCheck; this text replaces the
                        // message that check put in LblMsg and lblBadMessage.
                        LblMsg.Text = "Selected setup combination already been added to the gridview against this Payer, Please review your entries.";
                        LblMsg.Visible = true;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;

                        LblRevNameInter.Visible = true;
                        TxtlblNote.Text = string.Empty;
                        TxtQty.Text = string.Empty;
                    }
                }
                else
                {
                    // A ViewState table with no rows returns -1 with a "No record to save"
                    // message.
                    output.StatusId = -1;
                    output.StatusMessage = "No record to save :: " + output.StatusMessage + ". Please review your entries.";
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = output.StatusMessage;
                }
            }

            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
            return output;
        }

        /// <summary>
        /// Handles the save-all button. It needs a non-empty ViewState table and a TaxYear row for
        /// the current calendar year, then runs Bulk_Insert. On success it hides the grids,
        /// disables the setup panel and buttons, and stores the message in
        /// Session["Gudresponsemessage"]. On failure it shows the returned message in LblEditMsg
        /// with the error popup.
        /// </summary>
        protected void Btnbulk_OnClick(object sender, EventArgs e)
        {
            MessageClass _retObj = new MessageClass();
            bool haveError = false;

            try
            {
                if (ViewState["SetupPayer_DB"] != null)
                {
                    var _dt = (DataTable)ViewState["SetupPayer_DB"];
                    // An empty table has nothing to save, so the user is asked to finish the
                    // selections.
                    if (_dt.Rows.Count == 0)
                    {
                        LblMsg.Text = "Oh Please ensure you have make all necessary selections.";
                        LblMsg.Visible = true;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                        return;
                    }

                    // GetCurrentYearId also refreshes LblAssCurYrID, which
                    // CheckPayerAssessmentExistence and AutoFreshAssessed read later in this
                    // request.
                    _retObj = GetCurrentYearId();

                    if (_retObj.IsSuccessful)
                    {
                        _retObj = Bulk_Insert();
                        if (_retObj.IsSuccessful)
                        {
                            this.LblEditMsg.Text = _retObj.StatusMessage;
                            this.LblEditMsg.Visible = true;
                            this.LblEditMsg.ForeColor = System.Drawing.Color.Red;
                            // After a successful save the page is left read-only; only a fresh
                            // load starts a new setup.
                            this.PlaceHolderGrid.Visible = false;
                            this.PlaceHoldaexist.Visible = false;

                            this.GridViewPayer.Visible = false;
                            this.PanelExist.Enabled = false;
                            this.GridViewAssRepos.Visible = false;
                            this.PlaceHoldaexist.EnableViewState = false;

                            this.GridViewPayer.DataSource = null;
                            this.GridViewPayer.DataBind();

                            Btnbulk.Enabled = false;
                            PanelSetupPayer.Enabled = false;

                            BtnSave.Visible = false;
                            Btnbulk.Visible = false;

                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                            LblGudMsg.Text = _retObj.StatusMessage;
                            Session["Gudresponsemessage"] = _retObj.StatusMessage;

                            TxtlblNote.Text = string.Empty;
                        }
                        else
                        {
                            LblEditMsg.Text = _retObj.StatusMessage;
                            LblEditMsg.Visible = true;
                            LblEditMsg.ForeColor = System.Drawing.Color.Red;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblEditMsg.Text;
                        }
                    }
                    else
                    {
                        LblEditMsg.Text = _retObj.StatusMessage;
                        LblEditMsg.Visible = true;
                        LblEditMsg.ForeColor = System.Drawing.Color.Red;
                        LblEditMsg.ForeColor = System.Drawing.Color.Red;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        return;
                    }
                }
                else
                {
                    // With no table in ViewState, for example after a completed save cleared it,
                    // the user is sent to ~/PayerCreate.
                    Response.Redirect("~/PayerCreate");
                    return;
                }
            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, 
                    restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                haveError = true;
            }
            if (haveError)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Both approval counts must be in their labels before the category section is shown;
        /// AutoFreshAssessed later parses LblAssessmentApprovalCode.
        /// </summary>
        private void EnablePanelCategorySection()
        {
            GetAppMaxAssessmentApprovalCount();
            GetAppMaxPayerSetupApprovalCount();
            PanelCategorySection.Visible = true;
        }

        /// <summary>
        /// Handles the repeater's DeleteRow command. It finds the line by the GUID in its
        /// HiddenGenPk field, deletes it from the ViewState table, rebinds, and recomputes the
        /// totals the same way AddNewSetupPayerRowToGrid does. Other commands do nothing.
        /// </summary>
        protected void GridViewPayer_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            bool haveError = false;
            try
            {
                // This is the same object ViewState holds, so the deletion is kept in the view
                // state saved at the end of the request without storing it again.
                DataTable dt = (DataTable)ViewState["SetupPayer_DB"];
                if (e.CommandName == "DeleteRow")
                {
                    HiddenField hiddenGenPk = (e.Item.FindControl("HiddenGenPk") as HiddenField);
                    string genPK = hiddenGenPk?.Value;
                    string genPk = genPK;
                    // Rows.Find searches the pk primary key. When no row matches, Find returns
                    // null, the Delete call throws, and the catch redirects to ~/Issues.
                    dt.Rows.Find(genPK).Delete();
                    GridViewPayer.DataSource = dt;
                    GridViewPayer.DataBind();

                    // The totals use the same rule as when adding: Amount plus UnpaidLiabilities
                    // for lblTotalAssAmt, and Amount alone for LblTotalWithLiability.
                    decimal overAllBalances = dt.AsEnumerable().Sum(row => row.Field<decimal>("UnpaidLiabilities"));
                    decimal sumAmount = dt.AsEnumerable().Sum(row => row.Field<decimal>("Amount"));
                    decimal totalAmt = Convert.ToDecimal(sumAmount) + Convert.ToDecimal(overAllBalances);

                    double totalAmount = Convert.ToDouble((sumAmount).ToString("N2"));

                    // Btnbulk stays visible only while the rounded Amount total is above 0.
                    if (totalAmount > 0)
                    {
                        this.lblTotalAssAmt.Text = (totalAmt).ToString("N2");
                        this.LblTotalWithLiability.Text = (sumAmount).ToString("N2");
                        Btnbulk.Visible = true;
                        txtAssdAmt.Text = string.Empty;
                    }
                    else
                    {
                        this.lblTotalAssAmt.Text = "0.00";
                        this.LblTotalWithLiability.Text = "0.00";
                        Btnbulk.Visible = false;
                        txtAssdAmt.Text = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                // Log Exception with Serilog
                Serilog.Core.Logger log = new Serilog.LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo").CreateLogger();
                string _message = ex.Output();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, _message));
                haveError = true;
            }

            if (haveError)
            {
                Response.Redirect("~/Issues");
            }
        }
    }
}
