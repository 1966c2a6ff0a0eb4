/*
 * Lets a signed-in user build a list of assessment lines for one tax payer and submit them
 * together. The first request checks the session, binds the payer list, seeds an empty line table
 * into ViewState, and reads the current tax year and the active signature id into labels. Choosing
 * a payer locks that list, loads the payer's contact details and binds revenues. The category,
 * type, location, frequency and amount lists are filled from browser script through the static
 * page methods, and their picks come back in hidden fields. Save validates the picks, rejects a
 * duplicate combination and appends a row; the bulk button then sends every rendered row, with a
 * header built from labels and session values, to one bulk insert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Common;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using static ConsolidatedBillingSystem.Global;
using Hangfire;
using Serilog;
using LogLevel = Serilog.Events.LogEventLevel;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    /// <summary>
    /// Page state is held in labels, hidden fields, session keys and a DataTable in ViewState
    /// rather than in instance fields, so each postback rebuilds what it needs from those.
    /// </summary>
    public class RegisterAddendumAssessment : Page
    {
        /// <summary>
        /// Built from the "conStr" setting; the year and signature lookups open and close it around
        /// queries that run on their own connections from the "constr" setting.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        protected Button BtnTrigger;
        /// <summary>
        /// Several of these labels double as state: LblAssCurYrID, LblAssCurYr,
        /// LblSignatureSettings and lblTotalAssAmt are parsed back into numbers when a row is added
        /// or the bulk insert is sent.
        /// </summary>
        protected Label lblBadMessage, LblGudMsg, LblUserName, LlbModuleID, lbl_InstitutionCode, LblMinID, LblRevenueID, LblEditMsg, LblMsg, LblgaId, LblEmail, LblPhone, LlocAdd, LblAssYear, LblAssCurYrID, LblSignatureSettings, LblRevNameInter, LblAmtbyQuatity, LblExitRevPayerID, LblTotal, LblAssCurYr, LblTotalOutstanding, LblTotalBalances, lblTotalAssAmt;


        protected ScriptManager ScriptManager1;
        protected HiddenField USERIDD;
        protected Panel PanelSetupPayer, PanelOdaSet, PanelCategorySection, PanelQuantity, PanelExist;
        protected DropDownList DdlPayer, DdlRevName, catname, catgrpname, DdlLocal, DdlFreName, DdlAmount;
        /// <summary>
        /// Each pair holds one pick from a script-filled list: the plain field carries the display
        /// text and the Value-suffixed field carries the id. HfDdlAmount is the exception, holding
        /// the amount text, while HfDdlAmountValue holds the RevLocID.
        /// </summary>
        protected HiddenField HfPayerUtin, HfRevName, HfRevNameValue, Hfcatname, HfcatnameValue, Hfcatgrpname, HfcatgrpnameValue, HfselectedDdlLocal, HfselectedDdlLocalValue, HfDdlFreName, HfDdlFreNameValue, HfDdlAmount, HfDdlAmountValue, HfAmtbyQuatity;
        
        protected TextBox TxtUtin, TxbFileNo, txtAmount, TxtQty, txtAssdAmt, TxtlblNote;
        protected Button Btnbulk, BtnReturn, BtnSave, BtnSubPayment;

        protected Repeater GridViewPayer;
        protected GridView GridViewAssRepos;

        protected PlaceHolder PlcHodacatonly, PlaceHodaHeading, PlaceHolderGrid, PlaceHoldaexist;

        protected Label Label4;
        protected HiddenField HiddenField1;

        /// <summary>
        /// Static, so one list is shared by every request and user of the application;
        /// PopulateCategory replaces it whenever a revenue has categories.
        /// </summary>
        private static List<RevCatTypeSetup> Categorylist { get; set; }
        public static List<Payer> Payerlist { get; set; }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first request; postbacks keep control state through
            // ViewState, and rerunning this would reset the line table and rebind the payer list.
            if (IsPostBack) return;
            //Check and Rediect to Access Denied Page as Global.Configs
            if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }
            
            // A missing session key becomes an empty string here, so the quantity panel stays
            // hidden unless the key holds exactly the configured value.
            var quantityBase = Convert.ToString(Session["QuantityBase"]);
            if (quantityBase == Configs.QuantityBase)
            {
                PanelQuantity.Visible = true;
            }else
            {
                PanelQuantity.Visible = false;
            }
            //Get the InstitutionCode, and MinID
            lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
            LblMinID.Text = Convert.ToString(Session["MinID"]);
            //Bind the Payer to Dropdownlist
            BindPayer();
            DdlRevName.Enabled = false;
            PlaceHoldaexist.Visible = false;
            Btnbulk.Visible = false;
            BtnReturn.Visible = false;
            LlocAdd.Text = string.Empty;

            // Seeds ViewState with an empty, typed table; CheckCombinationOnGrid does nothing at
            // all when ViewState holds no table, so Save depends on this having run.
            AddDefaultSetupPayerRecord();
            // Fills the tax-year labels that new rows and the bulk header parse later; its
            // returned status is not checked here.
            GetCurrentYearId();
            EnablePanelCategorySection();
            // Also overwrites LblAssCurYr with the current year, which is the same value
            // GetCurrentYearId wrote just before.
            GetSignatureSettings();
            
        }
        
        #region For Binding
        /// <summary>
        /// Binds the revenues available to the session's institution, ministry and user. It leaves
        /// the payer list disabled on both paths, so the payer stays fixed once revenues are shown;
        /// a table flagged with errors leaves only the prompt item.
        /// </summary>
        private void BindRevenue()
        {
            var hasError = false;
            try
            {
                SqlCommand sql = new SqlCommand("[usp_BindRevenueForManualAsst]");
                sql.CommandType = CommandType.StoredProcedure;
                sql.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                sql.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]));
                sql.Parameters.AddWithValue("@UserId", Convert.ToInt32(Session["UserID"]));
                DataTable dtbl = MyOwnDbUtility.DbUtils.SqlSelect(sql);
                if (dtbl.HasErrors)
                {
                    DdlRevName.DataSource = null;
                    DdlRevName.DataBind();
                    // Inserting a plain string gives the prompt the same text and value, so its
                    // value fails the long parse in CheckInputCombination.
                    DdlRevName.Items.Insert(0, "-- Select Revenue Name --");
                    DdlPayer.Enabled = false;
                    return;
                }
                DdlRevName.DataSource = dtbl;
                DdlRevName.DataTextField = "RevenueName";
                DdlRevName.DataValueField = "RevenueID";
                DdlRevName.DataBind();
                DdlRevName.Items.Insert(0, "-- Select Revenue Name --");
                DdlPayer.Enabled = false;
            }
            catch (Exception exception)
            {
                // Builds a Serilog logger for each failure, writing Verbose-and-up events to
                // dbo.Logs in batches of up to 50 through the SQL Server sink.
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", LogLevel.Verbose, 50, schemaName: "dbo").CreateLogger();
                var logMsg = exception.Output();
                log.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {logMsg}");
                hasError = true;
            }

            // The redirect sits after the try block, so the request-ending abort raised by
            // Response.Redirect is not caught and logged by the catch above.
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Binds the payers returned by the payer service for the session's institution and
        /// ministry. The item text is AgentName and the value is AgentID, which the later handlers
        /// parse as long.
        /// </summary>
        private void BindPayer()
        {
            var hasError = false;
            try
            {
                var payer = new Payer {InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]), MinId = Convert.ToInt32(Session["MinID"])};

                var service = new PayerServices();
                var type = service.AddendumPayer_ListByInstitution(payer);

                //Bind to Dropdownlist
                DdlPayer.DataSource = type;
                DdlPayer.DataTextField = "AgentName";
                DdlPayer.DataValueField = "AgentID";
                DdlPayer.DataBind();
                DdlPayer.Items.Insert(0, "-- Select Tax Payer --");
            }
            catch (Exception exception)
            {
                // Mailing runs as a Hangfire background job. The exception and the request URL are
                // evaluated and stored with the job when it is enqueued, because no request exists
                // when the job runs.
                BackgroundJob.Enqueue(() =>ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString()));
                Console.WriteLine(exception.Message);
                hasError = true;
            }

            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Reads the active signature id for the session's institution into a label that
        /// AutoFreshAssessed parses as an int. When no row is found the label is left unchanged,
        /// and the bulk submit then fails if that text does not parse. The method also sets the
        /// current-year label.
        /// </summary>
        private void GetSignatureSettings()
        {
            MessageClass response = new MessageClass();
            var connString = System.Configuration.ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            string year = DateTime.Now.Year.ToString();
            LblAssCurYr.Text = year;

            DbConnection.CheckConnection();
            _con.Close();
            _con.Open();
            // DISTINCT can still return several ids, and there is no ordering, so which one the
            // first row holds is up to the database.
            string strQuery = "SELECT DISTINCT SignatureId FROM dbo.SignatureSettings where InstitutionCode = @InstitutionCode AND IsActive = 1 ";
            using (SqlConnection conn = new SqlConnection(connString))
            {
                using (SqlCommand cmd = new SqlCommand(strQuery, conn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    // The institution code goes through int and back to string, so a missing
                    // session value is sent as "0".
                    cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    int count = sda.Fill(dt);

                    if (count > 0)
                    {
                        LblSignatureSettings.Text = dt.Rows[0]["SignatureId"].ToString();
                        response.StatusId = 1;
                    }
                    else
                    {
                        response.StatusMessage = "Invalid assessment year, Please try again.";
                        response.StatusId = -1;
                    }
                    conn.Close();
                }
            }
            DbConnection.CheckConnection();
            _con.Close();
        }

        /// <summary>
        /// Finds the TaxYear row whose Year equals the server clock's current year and writes its
        /// TaxYearID and the year into labels. When no row matches, status is -1 and the ID label
        /// keeps its earlier text, which AddNewSetupPayerRowToGrid and AutoFreshAssessed both
        /// convert to a number.
        /// </summary>
        private MessageClass GetCurrentYearId()
        {
            var response = new MessageClass();

            var connString = System.Configuration.ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            string year = DateTime.Now.Year.ToString();
            LblAssCurYr.Text = year;

            _con.Open();
            // Only the TaxYearID column is read from the selected row; the year is sent as a
            // string parameter.
            string strQuery = "SELECT * FROM dbo.TaxYear WHERE TaxYear.Year = @Year";
            using (SqlConnection conn = new SqlConnection(connString))
            {
                using (SqlCommand cmd = new SqlCommand(strQuery, conn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    cmd.Parameters.AddWithValue("@Year", year);
                    var sda = new SqlDataAdapter(cmd);
                    var dt = new DataTable();
                    var count = sda.Fill(dt);

                    if (count > 0)
                    {
                        LblAssCurYrID.Text = dt.Rows[0]["TaxYearID"].ToString();
                        LblAssYear.Text = year;
                        response.StatusId = 1;
                    }
                    else
                    {
                        response.StatusMessage = "Invalid assessment year, Please try again.";
                        response.StatusId = -1;
                    }
                    conn.Close();
                    _con.Close();
                    // Returning inside the using blocks still disposes the command and the
                    // connection.
                    return response;
                }
            }

        }

        /// <summary>
        /// Page method callable from browser script, with session access enabled by the true
        /// argument. It returns ListItem pairs of trimmed category name and category id for one
        /// revenue, scoped to the session's ministry and institution.
        /// </summary>
        [WebMethod(true)]
        public static ArrayList PopulateCategory(int revenueNameId)
        {

            // revenueNameId is already an int, so this parse always succeeds and just copies the
            // value.
            var mr = int.TryParse(revenueNameId.ToString(), out int revenueConvert);

            var catName = new ArrayList();
            var session = HttpContext.Current.Session;

            var revCatSetup = new RevCatTypeSetup
            {
                RevenueId = revenueConvert,
                MinId = Convert.ToInt32(session["MinID"]),
                InstitutionCode = Convert.ToInt32(session["InstitutionCode"])
            };

            var service = new RevCatTypeSetupServices();
            var type = service.RevenueCatategory_Bind(revCatSetup);

            // An empty result returns before Categorylist is assigned, so the static list keeps
            // whatever an earlier call stored.
            if (type.Count <= 0)
                return catName;

            foreach (var setup in type)
            {
                catName.Add(new ListItem(setup.CategoryName.Trim(), setup.CategoryId.ToString()));
            }
            // This is a static assignment, so concurrent users replace each other's list.
            Categorylist = type;
            return catName;

        }

        /// <summary>
        /// Returns ListItem pairs of trimmed category type and CategTypeId for one category, scoped
        /// to the session's ministry and institution; an empty result gives an empty list.
        /// </summary>
        [WebMethod(true)]
        public static ArrayList PopulateSubCategory(int categoryNameId)
        {
            var catGroup = new ArrayList();
            var session = HttpContext.Current.Session;

            var revCatSetup = new RevCatTypeSetup
            {
                CategoryId = categoryNameId,
                MinId = Convert.ToInt32(session["MinID"]),
                InstitutionCode = Convert.ToInt32(session["InstitutionCode"])
            };
            var service = new RevCatTypeSetupServices();
            var type = service.RevenueCatTypeSetupDetails_List(revCatSetup);

            if (type.Count <= 0)
                return catGroup;

            foreach (var catTypeSetup in type)
            {
                catGroup.Add(new ListItem(catTypeSetup.CategoryType.Trim(), catTypeSetup.CategTypeId.ToString()));
            }

            return catGroup;
        }

        [WebMethod(true)]
        public static ArrayList PopulateLocationName(int cRevenueId, int cCategoryId, int cCategoryTypeId)
        {
            var locName = new ArrayList();
            var session = HttpContext.Current.Session;

            var sql = new SqlCommand("[usp_RevLocationBindUpdate]")
            {
                CommandType = CommandType.StoredProcedure
            };
            sql.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(session["InstitutionCode"]));
            sql.Parameters.AddWithValue("@MinID", Convert.ToString(session["MinID"]));
            sql.Parameters.AddWithValue("@RevenueID", cRevenueId);
            sql.Parameters.AddWithValue("@catname", cCategoryId);
            sql.Parameters.AddWithValue("@catgrpname", cCategoryTypeId);

            var dtbl = DbUtils.SqlSelect(sql);
            // Rows are mapped to AssPayerAjaxParameter before the error flag is checked, so a
            // mapping failure throws even when the table would have been discarded.
            var list = dtbl.Rows.Cast<DataRow>().ToList();
            IList<AssPayerAjaxParameter> iProducts = list.ConvertTo<AssPayerAjaxParameter>();

            if (dtbl.HasErrors)
                return locName; //List is return to the webmethod and bind the result data to the DropdownList control by javascript.

            foreach (var itProduct in iProducts)
            {
                locName.Add(new ListItem(itProduct.LocationName.Trim(), itProduct.LocationID.ToString()));
            }

            return locName;
        }

        /// <summary>
        /// Returns frequency text with RevdespID as the value. A saved row takes RevdespID from
        /// HfDdlFreNameValue and its Alias from HfDdlFreName.
        /// </summary>
        [WebMethod(true)]
        public static ArrayList PopulateFrequencyName(int cCategoryId, int cCategoryTypeId, int cRevenueId, int cLocalId)
        {
            var locName = new ArrayList();
            var session = HttpContext.Current.Session;

            var sql = new SqlCommand("[usp_SelectFrequencyInterpret]")
            {
                CommandType = CommandType.StoredProcedure
            };
            sql.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(session["InstitutionCode"]));
            sql.Parameters.AddWithValue("@MinID", Convert.ToString(session["MinID"]));
            sql.Parameters.AddWithValue("@CategoryID", cCategoryId);
            sql.Parameters.AddWithValue("@CategTypeID", cCategoryTypeId);
            sql.Parameters.AddWithValue("@RevenueID", cRevenueId);
            sql.Parameters.AddWithValue("@LocationID", cLocalId);

            var dtbl = DbUtils.SqlSelect(sql);
            var list = dtbl.Rows.Cast<DataRow>().ToList();
            IList<AssPayerAjaxParameter> iProducts = list.ConvertTo<AssPayerAjaxParameter>();

            if (dtbl.HasErrors)
                return locName; //List is return to the webmethod and bind the result data to the DropdownList control by javascript.

            foreach (var itProduct in iProducts)
            {
                locName.Add(new ListItem(itProduct.FrequencyInterpretation.Trim(), itProduct.RevdespID.ToString()));
            }

            return locName;
        }

        /// <summary>
        /// Returns the amounts for one full combination of category, type, revenue, location and
        /// frequency. The amount is the item's text and the RevLocID is its value, so the amount
        /// travels as text and the id as value.
        /// </summary>
        [WebMethod(true)]
        public static ArrayList PopulateAmountName(int cCategoryId, int cCategoryTypeId, int cRevenueId, int cLocalId, int cfreqcode)
        {
            var locName = new ArrayList();
            var session = HttpContext.Current.Session;

            SqlCommand sql = new SqlCommand("[usp_RevAmountBindAmt]")
            {
                CommandType = CommandType.StoredProcedure
            };
            sql.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(session["InstitutionCode"]));
            sql.Parameters.AddWithValue("@MinID", Convert.ToString(session["MinID"]));
            sql.Parameters.AddWithValue("@CategoryID", cCategoryId);
            sql.Parameters.AddWithValue("@CategTypeID", cCategoryTypeId);
            sql.Parameters.AddWithValue("@RevenueID", cRevenueId);
            sql.Parameters.AddWithValue("@LocationID", cLocalId);
            sql.Parameters.AddWithValue("@FrequencyID", cfreqcode);

            DataTable dtbl = DbUtils.SqlSelect(sql);
            var list = dtbl.Rows.Cast<DataRow>().ToList();
            IList<AssPayerAjaxParameter> amount = list.ConvertTo<AssPayerAjaxParameter>();

            if (dtbl.HasErrors)
                return locName; //List is return to the webmethod and bind the result data to the DropdownList control by javascript.

            foreach (var amt in amount)
            {
                // Invariant formatting keeps a '.' decimal point and the decimal's scale, for
                // example 2500.50m becomes "2500.50".
                locName.Add(new ListItem(amt.Amount.ToString(CultureInfo.InvariantCulture), amt.RevLocID.ToString()));

            }
            return locName;
        }

        #endregion

        #region For DropdownList Event

        /// <summary>
        /// A non-numeric selection, such as the prompt, disables both lists and shows the message.
        /// Otherwise the payer list is locked, contact details are loaded, the id is stored in
        /// session and revenues are bound.
        /// </summary>
        protected void DdlPayer_OnSelectedIndexChanged(object sender, EventArgs e)
        {

            bool selectedrec = long.TryParse(DdlPayer.SelectedValue, out long v);
            if (!selectedrec)
            {
                LblMsg.Visible = true;
                DdlPayer.Enabled = false;
                DdlRevName.Enabled = false;
                return;
            }
            //indicate that a new value has been selected and bind revenue name
            DdlPayer.Enabled = false;
            GetPayerUtin();
            Session["SelectedPayers"] = Convert.ToInt64(DdlPayer.SelectedValue);
            BindRevenue();
            DdlRevName.Enabled = true;

        }

        /// <summary>
        /// Loads the agent's stored contact details into session, then asks the registration
        /// service for current ones; those session copies become the displayed fallback when the
        /// service call throws.
        /// </summary>
        private void GetPayerUtin()
        {
            var hasError = false;
            try
            {
                SqlCommand sql = new SqlCommand("[usp_BindAgentInfo]");
                sql.CommandType = CommandType.StoredProcedure;
                sql.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                sql.Parameters.AddWithValue("@MinID", SessionNullChecker.ObjectToString(Convert.ToInt32(Session["MinID"])));
                sql.Parameters.AddWithValue("@AgentId", Convert.ToInt64(DdlPayer.SelectedValue));
                DataTable dtbl = MyOwnDbUtility.DbUtils.SqlSelect(sql);
                // A table flagged with errors loads nothing, so the labels and session values from
                // any earlier payer remain.
                if (dtbl.HasErrors)
                {
                    string msg = "No record to dispaly";
                }
                else
                {
                    // Only the first row is read; an empty table that is not flagged with errors
                    // throws here and ends in the Issues redirect.
                    Session["PresentAddress"] = dtbl.Rows[0]["PresentAddress"].ToString();
                    Session["LgaID"] = dtbl.Rows[0]["LgaID"].ToString();
                    Session["Email"] = dtbl.Rows[0]["Email"].ToString();
                    Session["PhoneNO"] = dtbl.Rows[0]["PhoneNO"].ToString();
                    Session["AgentUTIN"] = dtbl.Rows[0]["AgentUTIN"].ToString();                   
                    // AgentUTIN is the key for the remote lookup; the status that lookup returns
                    // is ignored.
                    QuerryReturnStatus(Session["AgentUTIN"].ToString());
                }
            }
            catch (Exception exception)
            {
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString()));
                Console.WriteLine(exception.Message);
                hasError = true;
            }

            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Builds a DataTable.Select filter from the current picks and appends a row only when no
        /// existing row matches. An empty table skips the filter and appends directly.
        /// </summary>
        private void CheckCombinationOnGrid()
        {
            //We compare value to ensure duplicate entry were not added to Grid
            DataRow[] foundRows;
            var currentyear = DateTime.Now.Year.ToString();
            var hasError = false;
            try
            {
                if (ViewState["SetupPayer_DB"] != null)
                {
                    DataTable dt = (DataTable)ViewState["SetupPayer_DB"];
                    if (dt.Rows.Count > 0)
                    {
                        // Doubled braces survive interpolation as {0} to {7}, which string.Format
                        // fills next. For payer 42, revenue 7, category 3, type 5, location 9,
                        // frequency 11, RevLocID 13, amount 2500.50 and ministry 4, the filter
                        // reads "AgentID = '42' AND RevenueID = 7 … AND Amount = 2500.50 AND
                        // TaxYear = <year> AND MinID = '4'". Values are inserted unquoted, so a
                        // non-numeric hidden value makes Select throw and ends in the Issues
                        // redirect.
                        var queryParameters = $"AgentID = '{DdlPayer.SelectedValue}' AND RevenueID = {{0}} AND CategoryID = {{1}} AND CategTypeID = {{2}} AND LocationID = {{3}} AND RevdespID = {{4}} AND RevLocID = {{5}} AND Amount = {{6}} AND TaxYear = {{7}} AND MinID = '{Convert.ToInt32(Session["MinID"])}'";
                        var queryConstraint = string.Format(queryParameters, Convert.ToInt32(HfRevNameValue.Value), HfcatnameValue.Value, 
                            HfcatgrpnameValue.Value, HfselectedDdlLocalValue.Value, HfDdlFreNameValue.Value, 
                            HfDdlAmountValue.Value.Trim(), HfDdlAmount.Value.Trim(), currentyear);
                        foundRows = dt.Select(queryConstraint);
                        if (foundRows.Any())
                        {
                            LblMsg.Text = "Selected setup combination already been added to the gridview against this Payer, Please review your entries.";
                            LblMsg.Visible = true;
                            // The startup script opens the error popup once the page renders, and
                            // lblBadMessage supplies its text.
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            LblRevNameInter.Visible = true;
                            // The note and quantity are cleared so they must be entered again
                            // before the next try.
                            TxtlblNote.Text = string.Empty;
                            TxtQty.Text = string.Empty;
                        }
                        else
                        {
                            AddNewSetupPayerRowToGrid();
                        }
                    }
                    else
                    {
                        AddNewSetupPayerRowToGrid();
                    }
                }

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString()));
                hasError = true;
            }
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Shows amount × quantity in LblAmtbyQuatity, treating a blank quantity as 1. For example,
        /// amount "2500.50" with quantity "3" gives 7501.50. The amount comes from the server-side
        /// list's selected item and falls back to HfDdlAmount when that list has no selected item.
        /// </summary>
        private void AmtMultiplyQtyResults()
        {
            var amountText = DdlAmount.SelectedItem?.Text ?? HfDdlAmount.Value;
            if (string.IsNullOrWhiteSpace(amountText))
            {
                LblMsg.Text = "Please ensure you've make all necessaries selection";
                LblMsg.Visible = true;
                return;
            }
            if (TxtQty.Text == "")
            {
                var qt = 1;
                // Convert.ToDecimal parses with the current culture, unlike the invariant
                // formatting used to produce the amount text.
                var qtyresults = Convert.ToDecimal(amountText) * Convert.ToInt32(qt);
                LblAmtbyQuatity.Text = qtyresults.ToString(CultureInfo.InvariantCulture);
                return;
            }
            // Only whole numbers are accepted, so "2.5" stops here with a message.
            if (!int.TryParse(TxtQty.Text, out var qtyValue))
            {
                LblMsg.Text = "Please enter a valid quantity";
                LblMsg.Visible = true;
                return;
            }
            var qtyresult = Convert.ToDecimal(amountText) * qtyValue;
            LblAmtbyQuatity.Text = qtyresult.ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        
        /// <summary>
        /// Validation gate for Save: the payer and revenue values must parse as long, and every
        /// hidden pick must be present before the duplicate check and the append run.
        /// </summary>
        private void CheckInputCombination()
        {
            var hasError = false;
            try
            {
                //Check for valid Payer Id
                var mr1 = long.TryParse(DdlPayer.SelectedValue, out _);
                if (!mr1)
                {
                    LblMsg.Text = "Please valid payer name";
                    LblMsg.Visible = true;
                    return;
                }
                //Check for valid Revenue id
                var mr2 = long.TryParse(DdlRevName.SelectedValue, out _);
                if (!mr2)
                {
                    LblMsg.Text = "Please valid revenue name";
                    LblMsg.Visible = true;
                    return;
                }
                // Name fields are tested against null and id fields against blank or whitespace.
                // The amount id (RevLocID) is required, while the amount text itself is not tested
                // here.
                if (string.IsNullOrWhiteSpace(HfRevNameValue.Value) || HfRevName.Value == null || DdlPayer.SelectedItem == null
                    || string.IsNullOrWhiteSpace(DdlPayer.SelectedValue) || Hfcatname.Value == null || string.IsNullOrWhiteSpace(HfcatnameValue.Value)
                    || Hfcatgrpname.Value == null || string.IsNullOrWhiteSpace(HfcatgrpnameValue.Value) || HfselectedDdlLocal.Value == null 
                    || string.IsNullOrWhiteSpace(HfselectedDdlLocalValue.Value) || HfDdlAmount.Value == null || string.IsNullOrWhiteSpace(HfDdlAmountValue.Value)
                    || HfDdlFreName.Value == null || string.IsNullOrWhiteSpace(HfDdlFreNameValue.Value))
                {
                    LblMsg.Text = "Please ensure you've make all necessaries selection";
                    LblMsg.ForeColor = Color.Red;
                    LblMsg.Visible = true;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    return;
                }
                CheckCombinationOnGrid();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString()));
                hasError = true;
            }
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Posts the UTIN, with the session's StateID as merchant code, to the registration
        /// service's fetchAgent endpoint and fills address, LGA, email, phone and UTIN from the
        /// first result. A not-found reply sets status -1 and leaves the fields as they were. A
        /// thrown call is logged to file and mail, and the fields are filled from session instead.
        /// </summary>
        private MessageClass QuerryReturnStatus(string agentutin)
        {
            var response = new MessageClass();
            var hasError = false;
            var qResponse = new ResponseData<PayerValidationResponse>();

            // A blank UTIN returns the default response without calling the service.
            if (string.IsNullOrWhiteSpace(agentutin))
                return response;
            var merchantCode = SessionNullChecker.ObjectToString(Session["StateID"]);
            var param = new FetchPayerInput
            {
                Utin = agentutin,
                MerchantCode = merchantCode
            };
           
            try
            {
                var httpWrapper = new HttpServiceWrapper(Configs.RegistrationUrl, null, null);
                var response0 = httpWrapper.PostToRemoteService("api/reg/fetchAgent", param);
                // .Result blocks the request thread until the body is read; the body is read as a
                // list, and only its first element is used.
                var tr = response0.Content.ReadAsAsync<List<RegistrationInfoObjectResponse>>().Result;
                var reg = tr.FirstOrDefault();
                // Any missing piece along this chain counts as "not found", so a success flag
                // without a PayerUtin is still rejected.
                if (reg == null || !reg.IsSuccessful || reg.ResponseObject == null || reg.ResponseObject.PayerUtin == null)
                {
                    response.StatusMessage = "Payer record not found";
                    response.StatusId = -1;
                }
                else
                {
                    LlocAdd.Text = reg.ResponseObject.Address;
                    LblgaId.Text = reg.ResponseObject.LgaId.ToString();
                    LblEmail.Text = reg.ResponseObject.Email;
                    LblPhone.Text = reg.ResponseObject.Phone;
                    TxtUtin.Text = reg.ResponseObject.PayerUtin;
                }
            }
            catch (Exception exception)
            {
                response.StatusMessage = exception.Message;
                response.StatusId = -1;
                System.Console.Write(exception.Message);
                var logg = new CreateLogFiles();
                // The exception is wrapped so the file log entry names the registration service.
                var ex = new Exception("GetPayer Registration Service is Down - " + response.StatusMessage);
                logg.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.ToString());
                Hangfire.BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString(), exception.Message));
                hasError = true;

                // Fallback to the values GetPayerUtin stored in session; a missing key becomes an
                // empty string.
                LlocAdd.Text = SessionNullChecker.ObjectToString(Session["PresentAddress"]);
                LblgaId.Text = SessionNullChecker.ObjectToString(Session["LgaID"]);
                LblEmail.Text = SessionNullChecker.ObjectToString(Session["Email"]);
                LblPhone.Text = SessionNullChecker.ObjectToString(Session["PhoneNO"]);
                TxtUtin.Text = SessionNullChecker.ObjectToString(Session["AgentUTIN"]);
            }
            return response;
        }
        /// <summary>
        /// Only recomputes the displayed amount × quantity; nothing is added to the line table.
        /// </summary>
        protected void BtnSubPayment_OnClick(object sender, EventArgs e)
        {
            AmtMultiplyQtyResults();
        }

        protected void BtnSave_OnClick(object sender, EventArgs e)
        {
            // Save goes through validation, then the duplicate check, then the append.
            CheckInputCombination();
        }

        #region For Binding SetupPayer To GridView
        /// <summary>
        /// Each read builds a new, empty table with typed columns. Assigning a string to a typed
        /// column converts it, so a value that cannot convert throws when the row is filled.
        /// </summary>
        private DataTable GetSetupPayerDataTable
        {
            get
            {
                var dataTable = new DataTable {TableName = "SetupPayer_DB"};
                dataTable.Columns.Add(new DataColumn("AgentName", typeof(string)));
                dataTable.Columns.Add(new DataColumn("Alias", typeof(string)));
                dataTable.Columns.Add(new DataColumn("RevenueName", typeof(string)));
                dataTable.Columns.Add(new DataColumn("CategoryName", typeof(string)));
                dataTable.Columns.Add(new DataColumn("CategoryType", typeof(string)));
                dataTable.Columns.Add(new DataColumn("Location", typeof(string)));
                dataTable.Columns.Add(new DataColumn("FileNumber", typeof(string)));
                dataTable.Columns.Add(new DataColumn("RevLocAddress", typeof(string)));
                dataTable.Columns.Add(new DataColumn("PhoneNO", typeof(string)));
                dataTable.Columns.Add(new DataColumn("Email", typeof(string)));
                dataTable.Columns.Add(new DataColumn("LiabilitiesComment", typeof(string)));
                dataTable.Columns.Add(new DataColumn("LocationID", typeof(int)));
                dataTable.Columns.Add(new DataColumn("AgentID", typeof(long)));
                dataTable.Columns.Add(new DataColumn("AgentUTIN", typeof(string)));
                dataTable.Columns.Add(new DataColumn("RevenueID", typeof(int)));
                dataTable.Columns.Add(new DataColumn("CategoryID", typeof(int)));
                dataTable.Columns.Add(new DataColumn("CategTypeID", typeof(string)));
                dataTable.Columns.Add(new DataColumn("RevLocID", typeof(long)));
                dataTable.Columns.Add(new DataColumn("Amount", typeof(decimal)));
                dataTable.Columns.Add(new DataColumn("OriginalAmt", typeof(decimal)));
                dataTable.Columns.Add(new DataColumn("Quantity", typeof(int)));
                dataTable.Columns.Add(new DataColumn("UnpaidLiabilities", typeof(decimal)));
                dataTable.Columns.Add(new DataColumn("TaxYearID", typeof(long)));
                dataTable.Columns.Add(new DataColumn("TaxYear", typeof(string)));
                dataTable.Columns.Add(new DataColumn("ModuleID", typeof(string)));
                dataTable.Columns.Add(new DataColumn("Createdby", typeof(string)));
                dataTable.Columns.Add(new DataColumn("CreatedByID", typeof(string)));
                dataTable.Columns.Add(new DataColumn("InstitutionCode", typeof(string)));
                dataTable.Columns.Add(new DataColumn("MinID", typeof(string)));
                dataTable.Columns.Add(new DataColumn("MaxApprovedCount", typeof(int)));
                dataTable.Columns.Add(new DataColumn("RevPayerID", typeof(long)));
                dataTable.Columns.Add(new DataColumn("RevdespID", typeof(long)));
                // The pk column holds a fresh GUID string per row and is the primary key, so
                // Rows.Find can locate a row for deletion.
                dataTable.Columns.Add("pk");
                dataTable.PrimaryKey = new[] {dataTable.Columns["pk"]};
                return dataTable;
            }
        }
        private void AddDefaultSetupPayerRecord()
        {

            var dataTable = GetSetupPayerDataTable;
            // The table stored here is the one every later save and delete reads and updates.
            ViewState["SetupPayer_DB"] = dataTable;

            GridViewPayer.DataSource = dataTable;
            GridViewPayer.DataBind();
        }

        /// <summary>
        /// Refreshes the tax year and re-checks the key picks. It then appends one row built from
        /// the list selections, hidden fields, labels and session to the ViewState table, rebinds
        /// the repeater and recomputes the total.
        /// </summary>
        private void AddNewSetupPayerRowToGrid()
        {
            // Refreshes LblAssCurYrID, which is parsed into this row's TaxYearID.
            GetCurrentYearId();
            var hasError = false;
            try
            {
                if (DdlPayer.SelectedItem == null || HfRevName.Value == null || Hfcatname.Value == null || HfselectedDdlLocal.Value == null
                    || string.IsNullOrWhiteSpace(DdlPayer.SelectedValue) || string.IsNullOrWhiteSpace(HfRevNameValue.Value) 
                    || string.IsNullOrWhiteSpace(HfDdlAmountValue.Value) || string.IsNullOrWhiteSpace(HfselectedDdlLocalValue.Value))
                {
                    LblMsg.Text = "Please ensure you've make all necessaries selection";
                    LblMsg.ForeColor = Color.Red;
                    LblMsg.Visible = true;
                    return;
                }
                var dataTable = GetSetupPayerDataTable;
                //initialize
                Session["SelectedPayers"] = Convert.ToInt64(DdlPayer.SelectedValue);

                if (ViewState["SetupPayer_DB"] != null)
                {
                    DataTable dt = (DataTable)ViewState["SetupPayer_DB"];

                    
                    DataRow dr = null;
                    dr = dt.NewRow();
                    dr["AgentName"] = DdlPayer.SelectedItem.Text.Trim().ToUpper();
                    dr["Alias"] = HfDdlFreName.Value.Trim();
                    dr["LiabilitiesComment"] = TxtlblNote.Text;
                    dr["RevenueName"] = DdlRevName.SelectedItem.Text.Trim();
                    dr["CategoryName"] = Hfcatname.Value.Trim();
                    dr["CategoryType"] = string.IsNullOrEmpty(Hfcatgrpname.Value.Trim()) ? null : Convert.ToString(Hfcatgrpname.Value.Trim());
                    dr["Location"] = HfselectedDdlLocal.Value.Trim();
                    dr["FileNumber"] = TxbFileNo.Text.Trim();
                    var myKey= SessionNullChecker.ObjectToString(Guid.NewGuid());
                    // GridViewPayer_OnItemCommand finds the row by this value, read back through
                    // the item's HiddenGenPk field.
                    dr["pk"] = SessionNullChecker.ObjectToString(Guid.NewGuid());
                    dr["RevLocAddress"] = LlocAdd.Text;
                    dr["PhoneNO"] = LblPhone.Text.Trim();
                    dr["Email"] = LblEmail.Text.Trim();
                    dr["LocationID"] = HfselectedDdlLocalValue.Value.Trim();
                    dr["AgentID"] = DdlPayer.SelectedValue.Trim();
                    dr["AgentUTIN"] = HfPayerUtin.Value.Trim();
                    // RevenueID is taken from the server-bound revenue list, while the duplicate
                    // check uses HfRevNameValue.
                    dr["RevenueID"] = Convert.ToInt32(DdlRevName.SelectedValue);
                    dr["CategoryID"] = string.IsNullOrEmpty(HfcatnameValue.Value) ? null : Convert.ToString(HfcatnameValue.Value);
                    dr["CategTypeID"] = string.IsNullOrEmpty(HfcatgrpnameValue.Value) ? null : Convert.ToString(HfcatgrpnameValue.Value);
                    dr["RevLocID"] = HfDdlAmountValue.Value.Trim();
                    // A blank quantity is stored as 1, matching the default in
                    // AmtMultiplyQtyResults.
                    dr["Quantity"] = string.IsNullOrWhiteSpace(TxtQty.Text) ? 1 : Convert.ToDecimal(TxtQty.Text);
                    // Parsed from the label GetCurrentYearId sets; an empty label throws and ends
                    // in the Issues redirect.
                    dr["TaxYearID"] = Convert.ToInt64(LblAssCurYrID.Text.Trim());
                    dr["TaxYear"] = DateTime.Now.Year.ToString();
                    dr["ModuleID"] = Convert.ToInt32(LlbModuleID.Text.Trim());
                    dr["Createdby"] = Convert.ToString(Session["UserName"]);
                    dr["CreatedByID"] = Convert.ToInt32(Session["UserID"]);
                    dr["MinID"] = Convert.ToInt32(Session["MinID"]);
                    dr["MaxApprovedCount"] = Convert.ToInt32(Session["MaxAppConstant"]);
                    dr["RevdespID"] = HfDdlFreNameValue.Value.Trim();
                    // OriginalAmt keeps the unit amount and Amount the multiplied value from
                    // HfAmtbyQuatity, with blanks stored as 0. For example, unit 2500.50 with
                    // quantity 3 stores 2500.50 and 7501.50.
                    dr["OriginalAmt"] = string.IsNullOrWhiteSpace(HfDdlAmount.Value.Trim()) ? 0 : Convert.ToDecimal(HfDdlAmount.Value.Trim());
                    dr["Amount"] = string.IsNullOrWhiteSpace(HfAmtbyQuatity.Value) ? 0 : Convert.ToDecimal(HfAmtbyQuatity.Value);
                    dr["UnpaidLiabilities"] = string.IsNullOrWhiteSpace(txtAmount.Text) ? 0 : Convert.ToDecimal(txtAmount.Text);

                    dt.Rows.Add(dr);
                    // Writing the table back into ViewState makes the new row survive the next
                    // postback.
                    ViewState["SetupPayer_DB"] = dt;
                    GridViewPayer.DataSource = dt;
                    GridViewPayer.DataBind();

                    //Resets
                    Btnbulk.Visible = true;
                    LblMsg.Text = "";

                    LblRevNameInter.Text = string.Empty;
                    TxtQty.Text = string.Empty;

                    // Sums Amount over all rows; storing 0 for blanks keeps Field<decimal> away
                    // from DBNull. For example, rows of 7501.50 and 1000 total 8501.50, shown with
                    // two decimals and group separators from the current culture, with the bulk
                    // button visible. A sum that is zero or less shows "0.00" and hides the
                    // button.
                    var totalAss = dt.AsEnumerable().Sum(row => row.Field<Decimal>("Amount"));
                    var convertAss = Convert.ToDouble(totalAss.ToString("N2"));
                    if (convertAss > 0)
                    {
                        lblTotalAssAmt.Text = totalAss.ToString("N2");
                        Btnbulk.Visible = true;
                        txtAssdAmt.Text = string.Empty;
                    }
                    else
                    {
                        lblTotalAssAmt.Text = "0.00";
                        Btnbulk.Visible = false;
                        txtAssdAmt.Text = string.Empty;
                    }

                }
            }
            catch (Exception exception)
            {
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString()));
                Console.WriteLine(exception.Message);
                hasError = true;
            }
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Builds the assessment header from labels and session, turns each rendered repeater row
        /// into a detail row and sends both to one bulk insert. Status is 1 only when the service
        /// returns a result whose Status is true. A signature label that does not parse as an int
        /// returns -1 before the repeater is read.
        /// </summary>
        private MessageClass AutoFreshAssessed()
        {

            var response = new MessageClass();

            var assessRepository = new AssessRepository();
            var revenue = new RevenuePayerSetup();


            // A failed parse leaves payerId at 0, which is sent as the AgentId.
            var mr = long.TryParse(DdlPayer.SelectedValue, out long payerId);

            assessRepository.TaxYearId = Convert.ToInt32(LblAssCurYrID.Text);
            if (!int.TryParse(LblSignatureSettings.Text, out var signatureId))
            {
                response.StatusId = -1;
                return response;
            }
            assessRepository.SignatureSettings = signatureId;
            assessRepository.TaxYear = LblAssCurYr.Text;
            assessRepository.AgentId = payerId;
            assessRepository.AgentUtin = TxtUtin.Text;
            assessRepository.Year = Convert.ToInt32(LblAssCurYr.Text);
            assessRepository.MaxApprovedCount = Convert.ToInt32(Session["MaxAppConstant"]);
            assessRepository.MinId = Convert.ToInt32(Session["MinID"]);
            assessRepository.InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
            assessRepository.Createdby = Convert.ToString(Session["UserName"]);
            assessRepository.CreatedById = Convert.ToInt32(Session["UserID"]);
            // Total and TotalAmount are both parsed back from the formatted total label with
            // Convert.ToDecimal under the current culture.
            assessRepository.Total = Convert.ToDecimal(lblTotalAssAmt.Text);
            assessRepository.RevLocAddress = LlocAdd.Text;
            assessRepository.TotalAmount = Convert.ToDecimal(lblTotalAssAmt.Text);
            assessRepository.AsstLocation = Convert.ToString(Session["StateName"]);
            assessRepository.MerchantCode = Convert.ToString(Session["StateID"]);
            assessRepository.AgentName = DdlPayer.SelectedItem.Text.Trim().ToUpper();

            var payer = new PayerAssessDetails();
            payer.MinId = Convert.ToInt32(Session["MinID"]);
            payer.Createdby = Convert.ToString(Session["UserName"]);
            payer.CreatedById = Convert.ToInt32(Session["UserID"]);


            var assResposDetails = GetAssResposDetailsDataTable;
            // Details are read from the rendered repeater items rather than from the ViewState
            // table, so the labels in the item template decide what is sent.
            foreach (RepeaterItem rp in GridViewPayer.Items)
            {
                var LblRevID = (Label)rp.FindControl("LblRevID");
                var RevID = Convert.ToInt32(LblRevID.Text);
                var AmtI = Convert.ToDecimal(((Label)rp.FindControl("lblAmtInputed")).Text);
                var AmtUnpd = Convert.ToDecimal(((Label)rp.FindControl("lblAmountUnpaid")).Text);
                var rName = Convert.ToString(((Label)rp.FindControl("LblRevNameSelected")).Text);
                var category = Convert.ToString(((Label)rp.FindControl("LblcategoryName")).Text);
                var tyype = Convert.ToString(((Label)rp.FindControl("LblcategoryType")).Text);
                var groop = Convert.ToString(((HiddenField)rp.FindControl("hfrefIdentity")).Value);
                // Keeps only the characters after the 30th and upper-cases them; a 36-character
                // GUID string ending "0123456789ab" gives "6789AB".
                var refId = String.Join(string.Empty, groop.Skip(30)).ToUpper();

                var dataRow = assResposDetails.NewRow();

                dataRow["RevenueID"] = RevID;
                dataRow["RevenueName"] = rName;
                // Every detail row gets the fixed alias "Annual Fee"; the Alias column of the line
                // table is not read.
                dataRow["AliasName"] = "Annual Fee";
                dataRow["Amount"] = AmtI;
                dataRow["UnpaidLiabilities"] = AmtUnpd;
                dataRow["RefIdentity"] = refId;
                dataRow["CategoryName"] = category;
                dataRow["CategoryType"] = tyype;

                assResposDetails.Rows.Add(dataRow);
            }

            var assessRepositoryService = new AssessRepositoryService();
            var save = assessRepositoryService.AssessRepository_ManualBulkInsert(assessRepository, assResposDetails);
            if (save != null && save.Status == true)
            {

                response.StatusId = 1;
            }
            else
            {
                response.StatusId = -1;
            }
            return response;
        }

        /// <summary>
        /// Column names, types and order define the detail table passed to the bulk insert
        /// alongside the header.
        /// </summary>
        private DataTable GetAssResposDetailsDataTable
        {
            get
            {
                var dataTable = new DataTable { TableName = "ManualAssRepostoryTable" };

                dataTable.Columns.Add(new DataColumn("RevenueID", typeof(int)));
                dataTable.Columns.Add(new DataColumn("RevenueName", typeof(string)));
                dataTable.Columns.Add(new DataColumn("AliasName", typeof(string)));
                dataTable.Columns.Add(new DataColumn("Amount", typeof(decimal)));
                dataTable.Columns.Add(new DataColumn("UnpaidLiabilities", typeof(decimal)));
                dataTable.Columns.Add(new DataColumn("RefIdentity", typeof(string)));
                dataTable.Columns.Add(new DataColumn("CategoryName", typeof(string)));
                dataTable.Columns.Add(new DataColumn("CategoryType", typeof(string)));
                return dataTable;
            }
        }

        #endregion

        /// <summary>
        /// Success needs IsSuccessful as well as StatusId 1, but AutoFreshAssessed sets only
        /// StatusId, so the outcome also depends on how MessageClass reports IsSuccessful.
        /// </summary>
        protected void Btnbulk_OnClick(object sender, EventArgs e)
        {
            var result = AutoFreshAssessed();
            if (result.IsSuccessful && result.StatusId == 1)
            {
                result.StatusId = 1;
                result.StatusMessage = "Payer assessed successfully.";            
                
                // The green popup is opened by script after render, and LblGudMsg supplies its
                // text.
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                LblGudMsg.Text = result.StatusMessage;
                return;
            }

            result.StatusId = -1;
            result.StatusMessage = "Payer assessment not successful, please try again.";
            
            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
            lblBadMessage.Text = result.StatusMessage;
        }

        /// <summary>
        /// Shows the category section only when the session's NonAssBaseSetUp value equals the
        /// configured one. The second test calls ToString on the raw session value and is reached
        /// only when the first test fails.
        /// </summary>
        private void EnablePanelCategorySection()
        {
            var quantityBase = Convert.ToString(Session["QuantityBase"]);
            var pBSetUp = Convert.ToString(Session["NonAssBaseSetUp"]);
            if (pBSetUp == Configs.NonAssBaseSetUp || Session["NonAssBaseSetUp"].ToString() == Configs.NonAssBaseSetUp)
            {
                PanelCategorySection.Visible = true;
            }else
            {
                PanelCategorySection.Visible = false;
            }           
        }
        
        /// <summary>
        /// Handles the repeater's DeleteRow command: it finds the row by its pk, deletes it,
        /// rebinds the repeater and recomputes the total the same way AddNewSetupPayerRowToGrid
        /// does.
        /// </summary>
        protected void GridViewPayer_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            var hasError = false;
            try
            {
                var dt = (DataTable) ViewState["SetupPayer_DB"];

                // The table is read before the command name is checked, and any other command
                // returns with nothing changed.
                if (e.CommandName != "DeleteRow") return;
                // Hiddenfield stores the pk
                var pk = (e.Item.FindControl("HiddenGenPk") as HiddenField)?.Value;
                var mmppp = pk;
                
                // Rows.Find matches on the pk primary key; a pk with no matching row gives null,
                // and the call then throws and ends in the Issues redirect.
                dt.Rows.Find(pk).Delete(); // Where dataTable has a primary key set on pk

                GridViewPayer.DataSource = dt;
                GridViewPayer.DataBind();

                // The total is recomputed so the label and the bulk button follow the remaining
                // rows; with no rows left the label shows "0.00" and the button is hidden.
                var totalAss = dt.AsEnumerable().Sum(row => row.Field<Decimal>("Amount"));
                var convertAss = Convert.ToDouble(totalAss.ToString("N2"));
                if (convertAss > 0)
                {
                    lblTotalAssAmt.Text = totalAss.ToString("N2");
                    Btnbulk.Visible = true;
                    txtAssdAmt.Text = string.Empty;
                }
                else
                {
                    lblTotalAssAmt.Text = "0.00";
                    Btnbulk.Visible = false;
                    txtAssdAmt.Text = string.Empty;
                }
            }
            catch (Exception exception)
            {
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString()));
                Console.WriteLine(exception.Message);
                hasError = true;
            }

            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }
    }

}
