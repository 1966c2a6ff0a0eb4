/*
 * Code-behind for a Web Forms page that stages extra revenue setup lines for one payer and writes
 * them to RevenuePayerSetup, optionally raising an assessment too. First load checks the session,
 * fills labels and the payer list, and puts an empty staging table in ViewState["SetupPayer_DB"];
 * choosing a payer loads its contact details and the revenue list. Cascading lists are filled by
 * static page methods keyed on session InstitutionCode and MinID, and the server reads the chosen
 * values back from hidden fields. BtnSave runs Checkrevenue, Checkvalidatntogrid and
 * DoDataBaseCheck before AddNewSetupPayerRowToGrid appends a row; Btnbulk and btnSaveAssess
 * resolve the tax year, re-check and bulk copy the staged rows.
 */
using System;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.Models;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using Hangfire;
using Serilog;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Global = ConsolidatedBillingSystem.Global;
using ExceptionLogging = ConsolidatedBillingSystem.ErrorLog.ExceptionLogging;
using System.Collections.Generic;
using System.Web.Services;
using System.Web.Script.Services;
using System.Runtime;
using System.Runtime.Remoting.Messaging;
using System.Web.ModelBinding;
using System.Data.OleDb;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;


namespace ConsolidatedBillingSystem.Tiers
{
    public partial class AdditionalPayerSetups : Page
    {
        #region READER-NEW

        /// <summary>
        /// Page-level connection that several methods close, reopen and close again around their
        /// work, while the queries themselves run on separate connections built from the
        /// connection-string settings; keep the closes when editing those methods so it does not
        /// stay open past the request.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

        // query sql to access database data

        public SqlDataReader Dr;
        public SqlCommand Cmd = new SqlCommand();
        public DataTable Dt = new DataTable();
        public SqlDataAdapter Sdp = new SqlDataAdapter();
        // Create the dataset to hold the records
        public DataSet Ds;
        /// <summary>
        /// Running total of the unpaid-liability column that BindRevenuePayer builds with +=; a new
        /// page object is created per request, so it starts at zero each request and is never reset
        /// in between.
        /// </summary>
        private double _total1;
        /// <summary>
        /// Last result of RevenuePayerPreviousSetupInDb; each call replaces it with a fresh table
        /// from the stored procedure.
        /// </summary>
        public DataTable RevenuePayerPreviousSetupInDbs=new DataTable();
        #endregion

        /// <summary>
        /// Static, so a single copy is shared by every request and user in the application;
        /// PopulateCategory and PopulateCategory1 overwrite it on each call with the last category
        /// list fetched, by whoever called last.
        /// </summary>
        private static List<RevCatTypeSetup> Categorylist { get; set; }
        /// <summary>
        /// Static like Categorylist and set by BindPayers; if that method's service call throws, it
        /// returns whatever an earlier call left here, or null if none has run yet.
        /// </summary>
        private static List<Payer> Payerlist { get; set; }

        /// <summary>
        /// Does all setup only on the first request; postbacks return at once and rely on controls,
        /// labels and the staging table kept in ViewState.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack) { return; }

            // Convert.ToString turns a missing session value into an empty string, so a missing or
            // an empty UserName both send the user to AccessDenied before any data is read.
            if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }

            var qtbase = Convert.ToString(Session["QuantityBase"]);
            // The quantity panel is shown only when the session's QuantityBase equals the
            // configured value; any other value, including a missing one read as an empty string,
            // hides it.
            if (qtbase != Global.Configs.QuantityBase)
            {
                PanelQuantity.Visible = false;
            }
            else
            {
                PanelQuantity.Visible = true;
            }

            lbl_InstitutionCode.Text = SessionNullChecker.ObjectToString(Convert.ToString(Session["InstitutionCode"]));
            LblMinID.Text = SessionNullChecker.ObjectToString(Convert.ToString(Session["MinID"]));
            // Must run before BindPayer, which passes this hidden value as the AgentUtin filter
            // for the payer list.
            HfPayerUtinAddMore.Value = SessionNullChecker.ObjectToString(Convert.ToString(Session["PayerUtinAddMore"]));

            TxtLocAdd.Text = string.Empty;
            // BindPayer selects the first payer and calls the selection handler itself, which in
            // turn loads payer details and the revenue list, so this one call starts the whole
            // cascade.
            BindPayer();
            LblMsg.Visible = false;

            // Puts a new empty staging table into ViewState; every later add, delete and bulk save
            // reads this same ViewState entry.
            AddDefaultSetupPayerRecord();

            PlaceHoldaexist.Visible = false;

            // Save buttons stay hidden until a line is staged; AddNewSetupPayerRowToGrid and
            // Checkrevenue make Btnbulk and btnSaveAssess visible again.
            Btnbulk.Visible = false;
            btnSaveAssess.Visible = false;
            BtnReturn.Visible = false;


            // These three lookups fill LblSignatureSettings, LblAssessmentApprovalCode and
            // LblPayerSetupApprovalCode, which later postbacks parse as integers; they run only on
            // first load because the labels keep their text across postbacks through ViewState
            // when it is enabled.
            GetSignatureSettings();
            GetAppMaxAssessmentApprovalCount();
            GetAppMaxPayerSetupApprovalCount();

        }
        /// <summary>
        /// Fills DdlPayer with the setup-only payer list for the session institution, MinID and the
        /// UTIN in HfPayerUtinAddMore, shows AgentName and keeps AgentID as value, selects the
        /// first entry and then calls DdlPayer_SelectedIndexChanged directly, since setting
        /// SelectedIndex in code raises no change event.
        /// </summary>
        private void BindPayer()
        {
            var gotoindex = false;

            try
            {
                var payer = new Payer
                {
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                    MinId = Convert.ToInt32(Session["MinID"]),
                    AgentUtin = HfPayerUtinAddMore.Value
                };

                var payerServices = new PayerServices();

                var list = PayerServices.Payer_ListByInstitForSetUpOnly(payer);
                DdlPayer.DataSource = list;
                DdlPayer.DataTextField = "AgentName";
                DdlPayer.DataValueField = "AgentID";
                DdlPayer.DataBind();
                DdlPayer.SelectedIndex = 0;

                DdlPayer_SelectedIndexChanged(null, null);

            }
            catch (Exception ex)
            {
                // Errors are mailed through a Hangfire background job so the request does not wait
                // on mail; Hangfire evaluates the arguments, including the request URL, when the
                // job is enqueued.
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                Console.WriteLine(ex.Message);
                gotoindex = true;
            }

            // The redirect sits after the try/catch because Response.Redirect ends the response by
            // throwing ThreadAbortException, which a catch of Exception inside the try would
            // otherwise intercept; the same gotoindex pattern repeats throughout the page.
            if (gotoindex) { Response.Redirect("~/Issues"); }
        }

        /// <summary>
        /// Loads revenue names for the session institution and MinID through usp_BindAliasRevenue
        /// and resets the cascade: the revenue list is enabled and every later list is disabled, so
        /// selections have to be made again from the top.
        /// </summary>
        private void BindRevenue()
        {
            var gotoindex = false;
            try
            {
                var cmd = new SqlCommand("[usp_BindAliasRevenue]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                // begin parameter
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                // end parameter
                var myDataTable = DbUtils.SqlSelect(cmd);
                DdlRevName.DataSource = myDataTable;
                DdlRevName.DataTextField = "RevenueName";
                DdlRevName.DataValueField = "RevenueID";
                DdlRevName.DataBind();
                // Inserted after DataBind so binding does not wipe it; Items.Insert with a string
                // makes the text also the value, so this prompt's value is not numeric.
                DdlRevName.Items.Insert(0, "-- Select Revenue Name --");
                catname.Enabled = false;
                catgrpname.Enabled = false;
                DdlLocal.Enabled = false;
                DdlFreName.Enabled = false;
                DdlAmount.Enabled = false;
                DdlRevName.Enabled = true;

            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                Console.WriteLine(ex.Message);
                gotoindex = true;
            }
            if (gotoindex) { Response.Redirect("~/Issues"); }
        }

        /// <summary>
        /// Page method for client script; the true argument turns session state on, which is needed
        /// because a static method has no page and reads MinID and InstitutionCode from
        /// HttpContext.Current.Session. Returns ListItem pairs of trimmed category name and
        /// category id.
        /// </summary>
        [WebMethod(true)]
        public static ArrayList PopulateCategory(int revenueNameId)
        {
            // revid always equals revenueNameId, because an int's own string form parses back to
            // the same value.
            int.TryParse(revenueNameId.ToString(), out var revid);
            var catlist = new ArrayList();

            // Get current session state
            var sessionState = HttpContext.Current.Session;

            var categorylisting = new RevCatTypeSetup()
            {
                RevenueId = revid,
                MinId = Convert.ToInt32(sessionState["MinID"]),
                InstitutionCode = Convert.ToInt32(sessionState["InstitutionCode"])
            };
            var revcatservices = new RevCatTypeSetupServices();
            var listcategory = revcatservices.RevenueCatategory_Bind(categorylisting);
            // An empty result returns an empty list and leaves Categorylist holding the previous
            // caller's categories.
            if (listcategory.Count <= 0) return catlist;
            foreach (var v in listcategory)
            {
                catlist.Add(new ListItem(v.CategoryName.Trim(), v.CategoryId.ToString()));
            }
            Categorylist = listcategory;
            return catlist;
        }
        /// <summary>
        /// JSON variant of PopulateCategory that returns the full RevCatTypeSetup objects instead
        /// of ListItems and stores them in Categorylist even when the list is empty.
        /// </summary>
        [WebMethod(true)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public static List<RevCatTypeSetup> PopulateCategory1(int revenueNameId)
        {
            int.TryParse(revenueNameId.ToString(), out var revid);
            // Get current session state
            var sessionState = HttpContext.Current.Session;

            var categorylisting = new RevCatTypeSetup()
            {
                RevenueId = revid,
                MinId = Convert.ToInt32(sessionState["MinID"]),
                InstitutionCode = Convert.ToInt32(sessionState["InstitutionCode"])
            };
            var revcatservices = new RevCatTypeSetupServices();
            var listcategory = revcatservices.RevenueCatategory_Bind(categorylisting);
            Categorylist = listcategory;
            return Categorylist;
        }
        /// <summary>
        /// Instance web method that searches the "Books" ODBC source for titles containing strTitle
        /// and returns the matches, ordered by BookNum, as a JSON array of [BookNum, Title, Author]
        /// string triples.
        /// </summary>
        [WebMethod(Description = "Gets the books matching part of a title.")]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetBooksByTitle(string strTitle)
        {
            OdbcConnection Conn = new
                OdbcConnection(ConfigurationManager.ConnectionStrings["Books"].ConnectionString);

            // ODBC parameters are positional: the ? takes the first parameter added, and the name
            // given below is ignored, so only the order matters.
            OdbcCommand Comm = new OdbcCommand("SELECT * FROM reading WHERE Title LIKE ? ORDER BY BookNum;", Conn);
            // Wraps the input in wildcards, so "war" becomes "%war%" and matches the text anywhere
            // in the title; any % or _ typed by the user also act as wildcards.
            Comm.Parameters.AddWithValue("@Title", "%" + strTitle + "%");
            DataSet ds = new DataSet();
            OdbcDataAdapter da = new OdbcDataAdapter(Comm);
            // Fill opens the connection itself when it is closed and closes it again afterwards,
            // so no explicit Open is needed before it.
            da.Fill(ds, "reading");

            Conn.Close();

            // Make a multi-dim'l jagged array for the results.
            string[][] retValues = new string[ds.Tables[0].Rows.Count][];

            // Loop results into Strings - serialize.
            int i = 0;
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                retValues[i] = new string[3] { dr["BookNum"].ToString(), dr["Title"].ToString(), dr["Author"].ToString() };
                ++i;
            }

            // For two matching rows the result looks like [["1","A","B"],["2","C","D"]], every
            // field being the column's ToString text.
            JavaScriptSerializer js = new JavaScriptSerializer();
            string jRetValues = js.Serialize(retValues);

            return jRetValues;
        }

        /// <summary>
        /// JSON page method returning the payer list for setup (Payer_ListByInstitForSetUp, without
        /// the UTIN filter BindPayer uses) for the session institution and MinID, and caching it in
        /// the static Payerlist.
        /// </summary>
        [WebMethod(true)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public static List<Payer> BindPayers()
        {

            // Get current session state
            var sessionState = HttpContext.Current.Session;
            try
            {
                var payer = new Payer
                {
                    InstitutionCode = Convert.ToInt32(sessionState["InstitutionCode"]),
                    MinId = Convert.ToInt32(sessionState["MinID"])
                };
                var payerServices = new PayerServices();
                var list = PayerServices.Payer_ListByInstitForSetUp(payer);
                Payerlist = list;
            }
            catch (Exception ex)
            {
                // Only logs; execution falls through to return Payerlist, which then holds the
                // last successful result from any request, or null.
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                Console.WriteLine(ex.Message);

            }

            return Payerlist;
        }
        /// <summary>
        /// Returns ListItem pairs of trimmed category type name and CategTypeId for one category
        /// within the session institution and MinID; an empty result gives an empty list.
        /// </summary>
        [WebMethod(true)]
        public static ArrayList PopulateSubCategory(int categoryNameId)
        {
            var subcatlist = new ArrayList();

            // Get current session state
            var sessionState = HttpContext.Current.Session;
            var subcategorylisting = new RevCatTypeSetup()
            {
                CategoryId = categoryNameId,
                MinId = Convert.ToInt32(sessionState["MinID"]),
                InstitutionCode = Convert.ToInt32(sessionState["InstitutionCode"])
            };
            var revcatservices = new RevCatTypeSetupServices();
            var listsubcategory = revcatservices.RevenueCatTypeSetupDetails_List(subcategorylisting);
            if (listsubcategory.Count <= 0) return subcatlist;
            foreach (var v in listsubcategory)
            {
                subcatlist.Add(new ListItem(v.CategoryType.Trim(), v.CategTypeId.ToString()));
            }
            return subcatlist;
        }
        [WebMethod(true)]
        public static ArrayList PopulateLocationName(int cRevenueId, int cCategoryId, int cCategoryTypeId)
        {

            var loclist = new ArrayList();

            // Get current session state
            var sessionState = HttpContext.Current.Session;
            var cmd = new SqlCommand("[usp_RevLocationBindUpdate]")
            {
                CommandType = CommandType.StoredProcedure
            };
            // begin parameter
            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(sessionState["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@MinID", Convert.ToString(sessionState["MinID"]));
            cmd.Parameters.AddWithValue("@RevenueID", cRevenueId);
            cmd.Parameters.AddWithValue("@catname", cCategoryId);
            cmd.Parameters.AddWithValue("@catgrpname", cCategoryTypeId);
            // end parameter
            var myDataTable = DbUtils.SqlSelect(cmd);
            // DataRow Collection using Linq
            var query = myDataTable.Rows.Cast<DataRow>().ToList();
            // ConvertTo turns the rows into AssPayerAjaxParameter objects, whose LocationName and
            // LocationID feed the list below.
            var myCollection = query.ConvertTo<AssPayerAjaxParameter>();
            // Both branches return loclist; when any row carries an error flag the loop is skipped
            // and the list goes back empty.
            if (!myDataTable.HasErrors)
            {
                foreach (var v in myCollection)
                {
                    loclist.Add(new ListItem(v.LocationName.Trim(), v.LocationID.ToString()));
                }
            }
            else
            {
                return loclist;
            }
            return loclist;
        }

        /// <summary>
        /// Returns frequency ListItems whose text is FrequencyInterpretation and whose value is
        /// RevdespID, the same field Checkrevenue and AddNewSetupPayerRowToGrid fill from
        /// HfDdlFreNameValue. Arguments arrive in a different order from the procedure's
        /// parameters, so each is matched by name below.
        /// </summary>
        [WebMethod(true)]
        public static ArrayList PopulateFrequencyName(int cCategoryId, int cCategoryTypeId, int cRevenueId, int cLocalId)
        {
            var freqlist = new ArrayList();
            // Get current session state
            var sessionState = HttpContext.Current.Session;
            var cmd = new SqlCommand("[usp_SelectFrequencyInterpret]")
            {
                CommandType = CommandType.StoredProcedure
            };
            // begin parameter
            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(sessionState["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@MinID", Convert.ToString(sessionState["MinID"]));
            cmd.Parameters.AddWithValue("@CategoryID", cCategoryId);
            cmd.Parameters.AddWithValue("@CategTypeID", cCategoryTypeId);
            cmd.Parameters.AddWithValue("@RevenueID", cRevenueId);
            cmd.Parameters.AddWithValue("@LocationID", cLocalId);
            // end parameter
            var myDataTable = DbUtils.SqlSelect(cmd);
            // DataRow Collection using Linq
            var query = myDataTable.Rows.Cast<DataRow>().ToList();
            var myCollection = query.ConvertTo<AssPayerAjaxParameter>();
            if (!myDataTable.HasErrors)
            {
                foreach (var v in myCollection)
                {
                    freqlist.Add(new ListItem(v.FrequencyInterpretation.Trim(), v.RevdespID.ToString()));
                }
            }
            else
            {
                return freqlist;
            }
            return freqlist;
        }
        /// <summary>
        /// Returns amount ListItems whose text is the Amount and whose value is RevLocID, narrowed
        /// by category, type, revenue, location and frequency code; RevLocID is the field
        /// Checkrevenue and the staged rows fill from HfDdlAmountValue.
        /// </summary>
        [WebMethod(true)]
        public static ArrayList PopulateAmountName(int cCategoryId, int cCategoryTypeId, int cRevenueId, int cLocalId, int cfreqcode)
        {
            var amtlist = new ArrayList();

            // Get current session state
            var sessionState = HttpContext.Current.Session;
            var cmd = new SqlCommand("[usp_RevAmountBindAmt]")
            {
                CommandType = CommandType.StoredProcedure
            };
            // begin parameter
            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(sessionState["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@MinID", Convert.ToString(sessionState["MinID"]));
            cmd.Parameters.AddWithValue("@CategoryID", cCategoryId);
            cmd.Parameters.AddWithValue("@CategTypeID", cCategoryTypeId);
            cmd.Parameters.AddWithValue("@RevenueID", cRevenueId);
            cmd.Parameters.AddWithValue("@LocationID", cLocalId);
            cmd.Parameters.AddWithValue("@FrequencyID", cfreqcode);
            // end parameter
            var myDataTable = DbUtils.SqlSelect(cmd);
            // DataRow Collection using Linq
            var query = myDataTable.Rows.Cast<DataRow>().ToList();
            var myCollection = query.ConvertTo<AssPayerAjaxParameter>();
            if (!myDataTable.HasErrors)
            {
                foreach (var v in myCollection)
                {
                    // InvariantCulture keeps the decimal point fixed, so a value of 1500.50 is
                    // listed as "1500.50", never "1500,50", whatever the server culture.
                    amtlist.Add(new ListItem(v.Amount.ToString(CultureInfo.InvariantCulture), v.RevLocID.ToString()));
                }
                return amtlist;
            }
            else
            {
                return amtlist;
            }


            foreach (DataRow dr in myDataTable.Rows)
            {
                var obj = new AssPayerAjaxParameter
                {
                    RevLocID = Convert.ToInt32(dr["RevLocID"].ToString()),
                    Amount = Convert.ToDecimal(dr["Amount"].ToString())
                };
                amtlist.Add(obj);
            }
            return amtlist;
        }
        /// <summary>
        /// Object-argument variant of PopulateAmountName that returns RevLocID and Amount pairs as
        /// an array of AssPayerAjaxParameter rather than ListItems; with no rows it returns an
        /// empty array.
        /// </summary>
        [WebMethod(true)]
        public static AssPayerAjaxParameter[] PopulateAmountName1(AssPayerAjaxParameter cParameter)
        {
            List<AssPayerAjaxParameter> plist = new List<AssPayerAjaxParameter>();

            // Get current session state
            var sessionState = HttpContext.Current.Session;
            var cmd = new SqlCommand("[usp_RevAmountBindAmt]")
            {
                CommandType = CommandType.StoredProcedure
            };
            // begin parameter
            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(sessionState["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@MinID", Convert.ToString(sessionState["MinID"]));
            cmd.Parameters.AddWithValue("@CategoryID", cParameter.CategoryId);
            cmd.Parameters.AddWithValue("@CategTypeID", cParameter.CategoryTypeId);
            cmd.Parameters.AddWithValue("@RevenueID", cParameter.RevenueId);
            cmd.Parameters.AddWithValue("@LocationID", cParameter.LocationID);
            cmd.Parameters.AddWithValue("@FrequencyID", cParameter.FrequencyId);

            // end parameter
            var myDataTable = DbUtils.SqlSelect(cmd);


            // Each value goes through ToString before conversion, so a DBNull cell becomes an
            // empty string and makes the conversion throw FormatException; nothing here catches
            // it.
            foreach (DataRow dr in myDataTable.Rows)
            {
                var obj = new AssPayerAjaxParameter
                {
                    RevLocID = Convert.ToInt32(dr["RevLocID"].ToString()),
                    Amount = Convert.ToDecimal(dr["Amount"].ToString())
                };
                plist.Add(obj);
            }
            return plist.ToArray();
        }
        /// <summary>
        /// Walks the lists in cascade order and returns at the first one whose value is above zero;
        /// Checkrevenue runs only when the payer and every later list are zero or less and the
        /// amount is too. After a successful payer change the payer value is positive, so the call
        /// from DdlPayer_SelectedIndexChanged normally returns at once. A non-numeric value such as
        /// the revenue prompt item makes Convert throw FormatException.
        /// </summary>
        private void Checkselcetion()
        {
            if (Convert.ToInt64(DdlPayer.SelectedValue) > 0)
            {
                return;
            }

            if (Convert.ToInt32(DdlRevName.SelectedValue) > 0)
            {
                return;
            }

            if (Convert.ToInt32(catname.SelectedValue) > 0)
            {
                return;
            }

            if (Convert.ToInt32(catgrpname.SelectedValue) > 0)
            {
                return;
            }

            if (Convert.ToInt32(DdlLocal.SelectedValue) > 0)
            {
                return;
            }

            if (Convert.ToInt32(DdlFreName.SelectedValue) > 0)
            {
                return;
            }

            if (Convert.ToInt32(DdlAmount.SelectedValue) <= 0)
            {
                Checkrevenue();
            }
        }
        /// <summary>
        /// Main check behind BtnSave. It needs a payer plus both the name and the value hidden
        /// field for revenue, category, category type, location, amount and frequency; if any is
        /// blank it shows the selection popup and stops. Otherwise it looks for an undeleted
        /// RevenuePayerSetup row for the same combination, tax year and MinID: a hit locks the form
        /// and shows that setup, a miss hands on to Checkvalidatntogrid and resets the cascade for
        /// the next line.
        /// </summary>
        private void Checkrevenue()

        {
            var gotoindex = false;
            try
            {
                if (!string.IsNullOrWhiteSpace(HfRevNameValue.Value)
                    && HfRevName.Value != null
                    && DdlPayer.SelectedItem != null
                    && !string.IsNullOrWhiteSpace(DdlPayer.SelectedValue)
                    && Hfcatname.Value != null
                    && !string.IsNullOrWhiteSpace(HfcatnameValue.Value)
                    && Hfcatgrpname.Value != null
                    && !string.IsNullOrWhiteSpace(HfcatgrpnameValue.Value)
                    && HfselectedDdlLocal.Value != null
                    && !string.IsNullOrWhiteSpace(HfselectedDdlLocalValue.Value)
                    && HfDdlAmount.Value != null
                    && !string.IsNullOrWhiteSpace(HfDdlAmountValue.Value)
                    && HfDdlFreName.Value != null
                    && !string.IsNullOrWhiteSpace(HfDdlFreNameValue.Value)
                    )
                {

                    // The tax year compared against is the server's current calendar year as text,
                    // not a year chosen on the page.
                    var chkYear = (DateTime.Now.Year).ToString();

                    var strcon = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                    // _con is opened here and closed on the way out; the query itself runs on
                    // cooon below.
                    _con.Open();

                    var strQuery = "SELECT * FROM RevenuePayerSetup WHERE AgentID = @AgentID" +
                                   " AND RevenueID = @RevenueID AND CategoryID = @CategoryID " +
                                   "AND CategTypeID = @CategTypeID AND LocationID = @LocationID AND RevdespID = @RevdespID AND RevLocID = @RevLocID " +
                                   "AND TaxYear = @TaxYear AND MinID = @MinID AND IsDeleted = 0";
                    // A non-numeric revenue value throws here and lands in the catch, which mails
                    // the error and redirects to Issues.
                    var revenueId = Convert.ToInt32(HfRevNameValue.Value);

                    using (var cooon = new SqlConnection(strcon))
                    {
                        using (var cmmm = new SqlCommand(strQuery, cooon))
                        {
                            cmmm.CommandType = CommandType.Text;
                            cmmm.Connection = cooon;
                            cmmm.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                            cmmm.Parameters.AddWithValue("@RevenueID", revenueId);
                            cmmm.Parameters.AddWithValue("@CategoryID", HfcatnameValue.Value);
                            cmmm.Parameters.AddWithValue("@CategTypeID", HfcatgrpnameValue.Value);
                            cmmm.Parameters.AddWithValue("@LocationID", HfselectedDdlLocalValue.Value);
                            cmmm.Parameters.AddWithValue("@RevdespID", HfDdlFreNameValue.Value);
                            // RevLocID comes from the amount list's value, trimmed, since that
                            // list carries RevLocID as each item's value.
                            cmmm.Parameters.AddWithValue("@RevLocID", HfDdlAmountValue.Value.Trim());
                            cmmm.Parameters.AddWithValue("@TaxYear", chkYear);
                            // A missing MinID converts to 0 and is sent as the string "0".
                            cmmm.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]).ToString());
                            var sda = new SqlDataAdapter(cmmm);
                            var dtt = new DataTable();
                            // Fill returns the number of rows loaded, so result is the count of
                            // matching undeleted setups.
                            var result = sda.Fill(dtt);
                            // A match blocks this combination: the setup panels are disabled, save
                            // buttons hidden, and the address and RevPayerID of the first matching
                            // row are shown so the user can see which setup already exists.
                            if (result > 0)
                            {

                                LblMsg.Text =
                                    "Selected setup combination already exist against this Payer, Please click on the 'Cancel Button' to see details.";
                                LblMsg.Visible = true;
                                // Startup scripts are keyed by type and key, and a later
                                // registration with the same key "alert" in one request is
                                // ignored, so only the first popup registered in a request runs.
                                ClientScript.RegisterStartupScript(GetType(), "alert",
                                    "ShowPopupBad();", true);
                                lblBadMessage.Text = LblMsg.Text;

                                PanelSetupPayer.Enabled = false;
                                PanelOdaSet.Enabled = false;

                                TxtLocAdd.Text = dtt.Rows[0]["RevLocAddress"].ToString();
                                LblExitRevPayerID.Text = dtt.Rows[0]["RevPayerID"].ToString();
                                BtnSave.Visible = false;
                                Btnbulk.Visible = false;
                                btnSaveAssess.Visible = false;

                                LblRevNameInter.Visible = true;
                                TxtlblNote.Text = string.Empty;
                            }

                            else
                            {
                                // No saved duplicate: Checkvalidatntogrid checks the staged rows
                                // and, through DoDataBaseCheck, may append the row. The save
                                // buttons become visible whatever that check decides.
                                Checkvalidatntogrid();
                                Btnbulk.Visible = true;
                                btnSaveAssess.Visible = true;

                                // Clearing runs after the row has been staged; BindRevenue
                                // re-enables only the revenue list, so the user starts the next
                                // line from revenue.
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
                            }
                            _con.Close();
                            cooon.Close();
                        }
                    }


                }
                else
                {
                    LblMsg.Text = "Please ensure you've make all necessaries selection";
                    LblMsg.ForeColor = Color.Red;
                    LblMsg.Visible = true;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "btnShowPopupBads();", true);
                    lblBadMessages.Text = LblMsg.Text;
                    // Returning here skips both the redirect check and the final _con.Close below;
                    // _con has not been opened on this path.
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                gotoindex = true;
            }

            if (gotoindex) { Response.Redirect("~/Issues"); }
            _con.Close();

        }
        /// <summary>
        /// Builds a new empty staging table; Bulk_Insert's mappings copy every column except
        /// RevPayerID and pk to the same-named RevenuePayerSetup column, so a column renamed here
        /// must be renamed in those mappings too.
        /// </summary>
        private DataTable GetSetupPayerDataTable
        {
            get
            {
                var oTable = new DataTable() { TableName = "SetupPayer_DB" };
                oTable.Columns.Add(new DataColumn("AgentName", typeof(string)));
                oTable.Columns.Add(new DataColumn("Alias", typeof(string)));
                oTable.Columns.Add(new DataColumn("RevenueName", typeof(string)));
                oTable.Columns.Add(new DataColumn("CategoryName", typeof(string)));
                oTable.Columns.Add(new DataColumn("CategoryType", typeof(string)));
                oTable.Columns.Add(new DataColumn("Location", typeof(string)));
                oTable.Columns.Add(new DataColumn("FileNumber", typeof(string)));
                oTable.Columns.Add(new DataColumn("RevLocAddress", typeof(string)));
                oTable.Columns.Add(new DataColumn("PhoneNO", typeof(string)));
                oTable.Columns.Add(new DataColumn("Email", typeof(string)));
                oTable.Columns.Add(new DataColumn("LiabilitiesComment", typeof(string)));
                oTable.Columns.Add(new DataColumn("LocationID", typeof(int)));
                oTable.Columns.Add(new DataColumn("AgentID", typeof(long)));
                oTable.Columns.Add(new DataColumn("AgentUTIN", typeof(string)));
                oTable.Columns.Add(new DataColumn("RevenueID", typeof(int)));
                oTable.Columns.Add(new DataColumn("CategoryID", typeof(int)));
                oTable.Columns.Add(new DataColumn("CategTypeID", typeof(string)));
                oTable.Columns.Add(new DataColumn("RevLocID", typeof(long)));
                oTable.Columns.Add(new DataColumn("Amount", typeof(decimal)));
                oTable.Columns.Add(new DataColumn("OriginalAmt", typeof(decimal)));
                oTable.Columns.Add(new DataColumn("Quantity", typeof(int)));
                oTable.Columns.Add(new DataColumn("UnpaidLiabilities", typeof(decimal)));
                oTable.Columns.Add(new DataColumn("TaxYearID", typeof(long)));
                oTable.Columns.Add(new DataColumn("TaxYear", typeof(string)));
                oTable.Columns.Add(new DataColumn("ModuleID", typeof(string)));
                oTable.Columns.Add(new DataColumn("Createdby", typeof(string)));
                oTable.Columns.Add(new DataColumn("CreatedByID", typeof(string)));
                oTable.Columns.Add(new DataColumn("MinID", typeof(string)));
                oTable.Columns.Add(new DataColumn("MaxApprovedCount", typeof(int)));
                oTable.Columns.Add(new DataColumn("RevPayerID", typeof(long)));
                oTable.Columns.Add(new DataColumn("RevdespID", typeof(long)));
                // pk has no type given, so it is a string column; each row gets a new GUID, and
                // the primary key lets GridViewPayer_OnItemCommand find a row with Rows.Find even
                // when two rows are otherwise identical.
                oTable.Columns.Add("pk");
                oTable.PrimaryKey = new[] { oTable.Columns["pk"] };
                return oTable;
            }
        }

        /// <summary>
        /// Starts a fresh staging session: the empty table is stored in ViewState, which serializes
        /// the DataTable into the page so it survives postbacks, and the grid is bound to it to
        /// show no rows.
        /// </summary>
        private void AddDefaultSetupPayerRecord()
        {
            // Creating a Table
            var oTable = GetSetupPayerDataTable;
            ViewState["SetupPayer_DB"] = oTable;

            // Assigning Table to Grid as Datasource
            GridViewPayer.DataSource = oTable;

            // Attaching Dataset to Grid
            GridViewPayer.DataBind();
        }

        /// <summary>
        /// Appends the current selection as one staged row. GetCurrentYearId runs first so
        /// LblAssCurYrID holds the TaxYearID this method parses; its MessageClass result is not
        /// checked here, so a missing tax year leaves the label as it was.
        /// </summary>
        private void AddNewSetupPayerRowToGrid()
        {
            GetCurrentYearId();
            var gotoindex = false;
            try
            {
                // A lighter check than Checkrevenue's: the payer item and the revenue, category
                // and location name fields must not be null, and the payer, revenue, amount and
                // location values must not be blank; anything else blank is let through. It
                // returns without redirecting.
                if (DdlPayer.SelectedItem == null || HfRevName.Value == null || Hfcatname.Value == null || HfselectedDdlLocal.Value == null || string.IsNullOrWhiteSpace(DdlPayer.SelectedValue) || string.IsNullOrWhiteSpace(HfRevNameValue.Value) || string.IsNullOrWhiteSpace(HfDdlAmountValue.Value) || string.IsNullOrWhiteSpace(HfselectedDdlLocalValue.Value))
                {
                    LblMsg.Text = "Please ensure you've make all necessaries selection";
                    LblMsg.ForeColor = Color.Red;
                    LblMsg.Visible = true;
                    return;
                }
                // Remembers the payer for BtnTrigger_OnClick and BtnTriggers_OnClick, which copy
                // it to another session key.
                Session["SelectedPayers"] = Convert.ToInt64(DdlPayer.SelectedValue);
                // Checking if ViewState is not Nothing
                if (ViewState["SetupPayer_DB"] != null)
                {
                    //  retrieving ViewState values into DataTable
                    var oTableContainer = (DataTable)(ViewState["SetupPayer_DB"]);
                    DataRow oRow = null;
                    oRow = oTableContainer.NewRow();
                    oRow["AgentName"] = DdlPayer.SelectedItem.Text.Trim().ToUpper();
                    // Alias holds the frequency list's text taken from HfDdlFreName.
                    oRow["Alias"] = HfDdlFreName.Value.Trim();

                    oRow["LiabilitiesComment"] = TxtlblNote.Text;
                    oRow["RevenueName"] = DdlRevName.SelectedItem.Text.Trim();
                    oRow["CategoryName"] = Hfcatname.Value.Trim();

                    // A blank category type name is stored as null, leaving the cell empty rather
                    // than holding an empty string.
                    oRow["CategoryType"] = string.IsNullOrEmpty(Hfcatgrpname.Value.Trim())
                        ? (null)
                        : Convert.ToString(Hfcatgrpname.Value.Trim());

                    oRow["Location"] = HfselectedDdlLocal.Value.Trim();
                    oRow["FileNumber"] = TxbFileNo.Text.Trim();


                    // A fresh key per row, read back through the repeater's HiddenGenPk field when
                    // the user deletes a row.
                    oRow["pk"] = Guid.NewGuid().ToString();

                    oRow["RevLocAddress"] = TxtLocAdd.Text;
                    oRow["PhoneNO"] = LblPhone.Text.Trim();
                    oRow["Email"] = LblEmail.Text.Trim();
                    // String values assigned to typed columns are converted by the DataTable; a
                    // non-numeric LocationID, AgentID or RevLocID throws, and the catch redirects
                    // to Issues.
                    oRow["LocationID"] = HfselectedDdlLocalValue.Value.Trim();
                    oRow["AgentID"] = DdlPayer.SelectedValue.Trim();
                    oRow["AgentUTIN"] = HfPayerUtin.Value.Trim();
                    // RevenueID here comes from the posted DdlRevName value, while the duplicate
                    // checks used HfRevNameValue.
                    oRow["RevenueID"] = Convert.ToInt32(DdlRevName.SelectedValue);
                    oRow["CategoryID"] = string.IsNullOrEmpty(HfcatnameValue.Value) ? (null) : Convert.ToString(HfcatnameValue.Value);
                    oRow["CategTypeID"] = string.IsNullOrEmpty(HfcatgrpnameValue.Value) ? (null) : Convert.ToString(HfcatgrpnameValue.Value);
                    oRow["RevLocID"] = HfDdlAmountValue.Value.Trim();
                    // A blank quantity stores 1; "3" stores 3 in the int column.
                    oRow["Quantity"] = string.IsNullOrWhiteSpace(TxtQty.Text) ? 1 : Convert.ToDecimal(TxtQty.Text);
                    // Parses the label just filled by GetCurrentYearId; an empty label throws
                    // FormatException and ends in the Issues redirect.
                    oRow["TaxYearID"] = Convert.ToInt64(LblAssCurYrID.Text.Trim());
                    // TaxYear is the current year stored as text in the string column; the
                    // duplicate checks compare it with the same year.
                    oRow["TaxYear"] = DateTime.Now.Year;
                    oRow["ModuleID"] = Convert.ToInt32(LlbModuleID.Text.Trim());
                    oRow["Createdby"] = Convert.ToString(Session["UserName"]); ;
                    oRow["CreatedByID"] = Convert.ToInt32(Session["UserID"]);
                    oRow["MinID"] = Convert.ToInt32(Session["MinID"]);
                    // MaxApprovedCount comes from the label GetAppMaxPayerSetupApprovalCount
                    // filled on first load.
                    oRow["MaxApprovedCount"] = Convert.ToInt32(LblPayerSetupApprovalCode.Text);
                    oRow["RevdespID"] = HfDdlFreNameValue.Value.Trim();
                    // OriginalAmt is the unit amount from HfDdlAmount, Amount is HfAmtbyQuatity
                    // and UnpaidLiabilities is txtAmount; each blank value stores 0.
                    oRow["OriginalAmt"] = string.IsNullOrWhiteSpace(HfDdlAmount.Value.Trim()) ? 0 : Convert.ToDecimal(HfDdlAmount.Value.Trim());
                    oRow["Amount"] = string.IsNullOrWhiteSpace(HfAmtbyQuatity.Value) ? 0 : Convert.ToDecimal(HfAmtbyQuatity.Value);
                    oRow["UnpaidLiabilities"] = string.IsNullOrWhiteSpace(txtAmount.Text) ? 0 : Convert.ToDecimal(txtAmount.Text);

                    // Adding New Row to DataTable
                    oTableContainer.Rows.Add(oRow);
                    // Reassigns the table to ViewState and rebinds so the new row shows at once;
                    // the save buttons appear now that at least one row is staged.
                    ViewState["SetupPayer_DB"] = oTableContainer;
                    GridViewPayer.DataSource = oTableContainer;
                    GridViewPayer.DataBind();
                    Btnbulk.Visible = true;
                    btnSaveAssess.Visible = true;
                    LblMsg.Text = "";
                    LblRevNameInter.Text = string.Empty;
                    TxtQty.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                Console.WriteLine(ex.Message);
                gotoindex = true;
            }

            if (gotoindex) { Response.Redirect("~/Issues"); }
        }

        /// <summary>
        /// Runs the chain Checkrevenue, Checkvalidatntogrid, DoDataBaseCheck,
        /// AddNewSetupPayerRowToGrid, each step calling the next only when its own check passes.
        /// </summary>
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            Checkrevenue();
        }
        /// <summary>
        /// Duplicate check against rows already staged in ViewState, using DataTable.Select with a
        /// filter built from the current selection. When nothing matches, or no rows are staged
        /// yet, it closes the shared connections and hands on to DoDataBaseCheck. A null ViewState
        /// entry does nothing at all.
        /// </summary>
        private void Checkvalidatntogrid()
        {

            var chkYear = (DateTime.Now.Year).ToString();
            var gotoindex = false;

            try
            {
                if (ViewState["SetupPayer_DB"] != null)
                {
                    var gettableViewState = (DataTable)ViewState["SetupPayer_DB"];
                    if (gettableViewState.Rows.Count > 0)
                    {
                        // With payer 12, revenue 3, category 5, type 7, location 9, RevdespID 11,
                        // RevLocID 40, unit amount 1500 and MinID 4 the filter reads AgentID =
                        // '12' AND RevenueID = 3 AND CategoryID = 5 AND CategTypeID = 7 AND
                        // LocationID = 9 AND RevdespID = 11 AND RevLocID = 40 AND Amount = 1500
                        // AND TaxYear = <current year> AND MinID = '4'. Amount is matched against
                        // the staged Amount column using the unit amount from HfDdlAmount.
                        var strQuery = string.Format("AgentID = '" +
                                                     DdlPayer.SelectedValue +
                                                     "' AND RevenueID = {0} AND CategoryID = {1} AND CategTypeID = {2} AND LocationID = {3} AND RevdespID = {4} AND RevLocID = {5} AND Amount = {6} AND TaxYear = {7} AND MinID = '" +
                                                     Convert.ToInt32(Session["MinID"]).ToString() + "'",
                            Convert.ToInt32(HfRevNameValue.Value), HfcatnameValue.Value,
                            HfcatgrpnameValue.Value, HfselectedDdlLocalValue.Value, HfDdlFreNameValue.Value,
                            HfDdlAmountValue.Value.Trim(), HfDdlAmount.Value.Trim(), chkYear);

                        var gv = gettableViewState.Select(strQuery);
                        // A match means this exact line is already staged, so the popup is shown
                        // and no row is added.
                        if (gv.Any())
                        {
                            LblMsg.Text =
                                "Selected setup combination already been added to the gridview against this Payer, Please review your entries.";
                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert",
                                "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;

                            LblRevNameInter.Visible = true;
                            TxtlblNote.Text = string.Empty;
                            TxtQty.Text = string.Empty;
                        }


                        else

                        {
                            // Both the shared MyOwnDBUtility connection and _con are closed before
                            // DoDataBaseCheck reopens _con.
                            if (MyOwnDBUtility.DbConnection.Con.State == ConnectionState.Open) { MyOwnDBUtility.DbConnection.Con.Close(); }
                            _con.Close();

                            DoDataBaseCheck();
                        }
                    }
                    else
                    {
                        // With no staged rows there is nothing to compare, so it goes straight to
                        // the database check.
                        if (MyOwnDBUtility.DbConnection.Con.State == ConnectionState.Open) { MyOwnDBUtility.DbConnection.Con.Close(); }
                        _con.Close();

                        DoDataBaseCheck();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                gotoindex = true;
            }
            if (gotoindex) { Response.Redirect("~/Issues"); }
            _con.Close();
        }

        /// <summary>
        /// Variant of DoDataBaseCheck with a different status filter: it looks for approved rows
        /// for this payer, RevLocID and MinID in the current tax year that are either undeleted or
        /// deleted but not disabled, shows the pending message on a hit and otherwise stages the
        /// row. Unlike DoDataBaseCheck it registers no popup.
        /// </summary>
        private void DoDataBaseChecks()
        {
            var connection = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            // check what is connection open
            if (MyOwnDBUtility.DbConnection.Con.State == ConnectionState.Open) { MyOwnDBUtility.DbConnection.Con.Close(); }
            _con.Close();

            _con.Open();
            LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
            var strQuery = "SELECT * FROM RevenuePayerSetup WHERE AgentID = {0} AND RevLocID = @RevLocID AND MinID = '" + LblMinID.Text + "' AND IsApproved = 1 AND TaxYear = '" + DateTime.Now.Year.ToString() + "' AND (IsDeleted = 0 OR (IsDeleted = 1 AND Disabled = 0 ))";
            // Only the AgentID is formatted into the text, after conversion to long, so a
            // non-numeric payer value throws before any query runs; RevLocID goes in as a
            // parameter.
            var strQuerry = string.Format(strQuery, Convert.ToInt64(DdlPayer.SelectedValue));
            using (var conn = new SqlConnection(connection))
            {
                using (var cmd = new SqlCommand(strQuerry, conn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    cmd.Parameters.AddWithValue("@RevLocID", HfDdlAmountValue.Value.Trim());
                    var sda = new SqlDataAdapter(cmd);
                    var dt = new DataTable();
                    var result = sda.Fill(dt);
                    if (result > 0)
                    {
                        LblMsg.Text = @"Payer has already been setup previously, awaiting your checker's approval.";
                        LblMsg.Visible = true;
                        LblEditMsg.Text = string.Empty;
                        _con.Close();
                    }
                    else
                    {
                        AddNewSetupPayerRowToGrid();
                        conn.Close();
                        _con.Close();
                    }

                    if (MyOwnDBUtility.DbConnection.Con.State == ConnectionState.Open)
                    {
                        MyOwnDBUtility.DbConnection.Con.Close();
                    }

                    _con.Close();
                    conn.Close();
                }
            }
        }
        /// <summary>
        /// Last check before staging. It searches RevenuePayerSetup for the payer, RevLocID and
        /// MinID with no tax-year filter; any row in one of three states blocks the line with a
        /// popup, otherwise AddNewSetupPayerRowToGrid appends it. It has no catch of its own, so
        /// exceptions reach Checkvalidatntogrid's catch.
        /// </summary>
        private void DoDataBaseCheck()
        {
            var connection = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            _con.Close();
            _con.Open();
            LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
            // The three blocking states are: undeleted, enabled and not yet approved; approved and
            // deleted but not disabled; approved and undeleted but disabled. An approved,
            // undeleted, enabled row does not block the line here.
            var strQuery = "SELECT * FROM RevenuePayerSetup WHERE AgentID = {0} AND RevLocID = @RevLocID AND MinID = '" + LblMinID.Text + "' AND ((IsDeleted = 0 AND Disabled = 0 AND IsApproved = 0 ) OR (IsDeleted = 1 AND Disabled = 0 AND IsApproved = 1 ) OR (IsDeleted = 0 AND Disabled = 1 AND IsApproved = 1 ))";
            var querry = string.Format(strQuery, Convert.ToInt64(DdlPayer.SelectedValue));

            using (var conn = new SqlConnection(connection))
            {
                using (var cmd = new SqlCommand(querry, conn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    cmd.Parameters.AddWithValue("@RevLocID", HfDdlAmountValue.Value.Trim());
                    var sda = new SqlDataAdapter(cmd);
                    var dt = new DataTable();
                    var result = sda.Fill(dt);
                    if (result > 0)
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
                        AddNewSetupPayerRowToGrid();
                        conn.Close();
                        _con.Close();
                    }
                    _con.Close();
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Reads AppApprovalCount for the session institution and the configured payer-setup
        /// approval code into LblPayerSetupApprovalCode, which staged rows copy into
        /// MaxApprovedCount, and sets LblAssCurYr to the current year. The status it builds stays
        /// local, so with no matching row the label simply keeps its previous text.
        /// </summary>
        private void GetAppMaxPayerSetupApprovalCount()
        {
            MessageClass messageClass = new MessageClass();

            var connection = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            var sYear = (DateTime.Now.Year).ToString();
            LblAssCurYr.Text = sYear;
            MyOwnDBUtility.DbConnection.CheckConnection();
            _con.Close();
            _con.Open();
            // InstitutionCode passes through int first, so a session value "0015" is sent as '15'
            // and a missing one as '0'.
            var strQuery = "SELECT DISTINCT AppApprovalCode, AppApprovalCount FROM dbo.MaxApprovalCount where InstitutionCode = '" + Convert.ToInt32(Session["InstitutionCode"]).ToString() + "' AND AppApprovalCode = '" + Global.Configs.PayerSetupApprovalCode + "'";
            using (var conn = new SqlConnection(connection))
            {
                using (var cmd = new SqlCommand(strQuery, conn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    var sda = new SqlDataAdapter(cmd);
                    var dt = new DataTable();
                    var result = sda.Fill(dt);
                    if (result > 0)
                    {
                        // Only the first row is used if several approval counts come back for the
                        // same code.
                        LblPayerSetupApprovalCode.Text = dt.Rows[0]["AppApprovalCount"].ToString();
                        messageClass.StatusId = 1;

                    }
                    else
                    {
                        messageClass.StatusMessage = "Invalid assessment year, Please try again.";
                        messageClass.StatusId = -1;
                    }
                    conn.Close();
                }
            }
            MyOwnDBUtility.DbConnection.CheckConnection();
            _con.Close();
        }
        /// <summary>
        /// Reads the active SignatureId for the session institution into LblSignatureSettings,
        /// which AutoFreshAssessed later parses as an int; with several active signatures the first
        /// row returned wins, and with none the label keeps its previous text.
        /// </summary>
        private void GetSignatureSettings()
        {
            MessageClass messageClass = new MessageClass();

            var connection = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            var sYear = (DateTime.Now.Year).ToString();
            LblAssCurYr.Text = sYear;
            MyOwnDBUtility.DbConnection.CheckConnection();
            _con.Close();
            _con.Open();
            var strQuery = "SELECT DISTINCT SignatureId FROM dbo.SignatureSettings where InstitutionCode = '" + Convert.ToInt32(Session["InstitutionCode"]).ToString() + "' AND IsActive = 1 ";

            using (var conn = new SqlConnection(connection))
            {
                using (var cmd = new SqlCommand(strQuery, conn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    var sda = new SqlDataAdapter(cmd);
                    var dt = new DataTable();
                    var result = sda.Fill(dt);
                    if (result > 0)
                    {
                        LblSignatureSettings.Text = dt.Rows[0]["SignatureId"].ToString();
                        messageClass.StatusId = 1;

                    }
                    else
                    {
                        messageClass.StatusMessage = "Invalid assessment year, Please try again.";
                        messageClass.StatusId = -1;
                    }
                    conn.Close();
                }
            }
            MyOwnDBUtility.DbConnection.CheckConnection();
            _con.Close();
        }

        /// <summary>
        /// Same lookup as GetAppMaxPayerSetupApprovalCount but for the configured assessment
        /// approval code; the count lands in LblAssessmentApprovalCode and becomes the assessment's
        /// MaxApprovedCount in AutoFreshAssessed.
        /// </summary>
        private void GetAppMaxAssessmentApprovalCount()
        {
            MessageClass messageClass = new MessageClass();
           
            var connection = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            var sYear = (DateTime.Now.Year).ToString();
            LblAssCurYr.Text = sYear;
            MyOwnDBUtility.DbConnection.CheckConnection();
            _con.Close();
            _con.Open();
            var strQuery = "SELECT DISTINCT AppApprovalCode, AppApprovalCount FROM dbo.MaxApprovalCount where InstitutionCode = '" + Convert.ToInt32(Session["InstitutionCode"]).ToString() + "' AND AppApprovalCode = '"+Global.Configs.AssessmentApprovalCode+"'";

            using (var conn = new SqlConnection(connection))
            {
                using (var cmd = new SqlCommand(strQuery, conn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    var sda = new SqlDataAdapter(cmd);
                    var dt = new DataTable();
                    var result = sda.Fill(dt);
                    if (result > 0)
                    {
                        LblAssessmentApprovalCode.Text = dt.Rows[0]["AppApprovalCount"].ToString();
                        messageClass.StatusId = 1;

                    }
                    else
                    {
                        messageClass.StatusMessage = "Invalid assessment year, Please try again.";
                        messageClass.StatusId = -1;
                    }
                    conn.Close();
                }
            }
            MyOwnDBUtility.DbConnection.CheckConnection();
            _con.Close();
        }

        /// <summary>
        /// Builds one assessment from the hidden GridViewAssRepos rows that BindRevenuePayer has
        /// just bound and hands it to AssessRepository_BulkInsertAdditional: a header from page
        /// labels and session, and a detail table with one row per grid row. It depends on
        /// BindRevenuePayer having filled the total labels and on the approval, signature and
        /// tax-year labels being set.
        /// </summary>
        private MessageClass AutoFreshAssessed()
        {
            MessageClass messageClass = new MessageClass();
            // Each grid row overwrites the same three session keys, so the UTIN, address and
            // location name of the last row are what the header uses.
            foreach (GridViewRow row in GridViewAssRepos.Rows)
            {
                DataKey dataKey = GridViewAssRepos.DataKeys[row.RowIndex];
                if (dataKey != null)
                {
                    var agentutin = dataKey.Value;
                    Session["agentutinpay"] = Convert.ToString(agentutin);

                    var revlocaddress = (Label)row.FindControl("Lblrevlocaddrs");
                    Session["revlocadresst"] = revlocaddress.Text;

                    var locname = (Label)row.FindControl("LblLocationNames");
                    Session["LblLocationNames"] = locname.Text;
                }
            }
            AssessRepository assessRepository = new AssessRepository();
            RevenuePayerSetup assessRepositoryresults = new RevenuePayerSetup();
            // TryParse leaves id at 0 when the payer value is not a number.
            var result = long.TryParse(DdlPayer.SelectedValue, out var id);

            // Tax year id and year come from labels set by GetCurrentYearId; an empty
            // LblAssCurYrID throws FormatException, which this method does not catch but
            // BindRevenuePayer's catch does.
            assessRepository.TaxYearId = Convert.ToInt32(LblAssCurYrID.Text);
            assessRepository.TaxYear = LblAssCurYr.Text;
            assessRepository.AgentId = id;
            // Reading these session keys with ToString throws when they were never set;
            // BindRevenuePayer calls this only after binding at least one row, which sets them
            // unless every DataKey was null.
            assessRepository.AgentUtin = Session["agentutinpay"].ToString();
            assessRepository.AgentName = DdlPayer.SelectedItem.Text.Trim().ToUpper();
            assessRepository.PhoneNumber = LblPhone.Text.Trim();
            assessRepository.EmailAddress = LblEmail.Text.Trim();
            assessRepository.Year = Convert.ToInt32(LblAssCurYr.Text);
            // MaxApprovedCount and SignatureSettings parse labels filled on first load by
            // GetAppMaxAssessmentApprovalCount and GetSignatureSettings.
            assessRepository.MaxApprovedCount = Convert.ToInt32(LblAssessmentApprovalCode.Text);
            assessRepository.SignatureSettings = Convert.ToInt32(LblSignatureSettings.Text);
            assessRepository.MinId = Convert.ToInt32(Session["MinID"]);
            assessRepository.InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
            assessRepository.Createdby = Convert.ToString(Session["UserName"]);
            assessRepository.CreatedById = Convert.ToInt32(Session["UserID"]);
            // The totals labels hold N2 text such as "1,700.00"; formatting and Convert.ToDecimal
            // both use the current culture, so the text reads back as 1700.00.
            assessRepository.Total = Convert.ToDecimal(LblTotalBalances.Text);
            assessRepository.RevLocAddress = Session["revlocadresst"].ToString();
            assessRepository.TotalAmount = Convert.ToDecimal(LblTotal.Text);
            assessRepository.TotalUpaidLiabilities = Convert.ToDecimal(LblTotalOutstanding.Text);
            assessRepository.AsstLocation = Session["LblLocationNames"].ToString();
            // MerchantCode is the session StateID, the same value QuerryReturnStatus sends to the
            // registration service.
            assessRepository.MerchantCode = Convert.ToString(Session["StateID"]);

            var assessRepositoryDetailss = new PayerAssessDetails
            {
                MinId = Convert.ToInt32(Session["MinID"]),
                Createdby = Convert.ToString(Session["UserName"]),
                CreatedById = Convert.ToInt32(Session["UserID"])
            }; ;


            var oTable = GetAssResposDetailsDataTable;

            // Detail columns come from template labels by control ID: lblMyId gives RevenueID,
            // LblsrevlocID gives RevdespID and LblRevPayerId gives RevPayerID, plus amount, unpaid
            // amount, revenue name and alias. A blank or non-numeric label throws during
            // conversion.
            foreach (GridViewRow grow in GridViewAssRepos.Rows)
            {
                var label = (Label)grow.FindControl("lblMyId");
                var showRevID = Convert.ToInt32(label.Text);

                var labelRevPayerID = (Label)grow.FindControl("LblsrevlocID");

                var labelRevenuepayerId = (Label)grow.FindControl("LblRevPayerId");

                var amt = Convert.ToDecimal(((Label)grow.FindControl("lblamt")).Text);
                var amtOutstanding = Convert.ToDecimal(((Label)grow.FindControl("lblAmountUnpaid")).Text);
                var revName = Convert.ToString(((Label)grow.FindControl("lblrevname")).Text);
                var revdepsId = Convert.ToInt32(labelRevPayerID.Text);
                var locId = Convert.ToInt64(labelRevenuepayerId.Text);
                var aliasName = Convert.ToString(((Label)grow.FindControl("lblAliasname")).Text);
                var oTableContainer = oTable.NewRow();

                oTableContainer["RevenueID"] = showRevID;
                oTableContainer["Amount"] = amt;
                oTableContainer["UnpaidLiabilities"] = amtOutstanding;
                oTableContainer["RevenueName"] = revName;
                oTableContainer["AliasName"] = aliasName;
                oTableContainer["RevdespID"] = revdepsId;
                oTableContainer["RevPayerID"] = locId;
                oTable.Rows.Add(oTableContainer);
            }

            var assReposService = new AssessRepositoryService();

            var errormessage = assReposService.AssessRepository_BulkInsertAdditional(assessRepository, oTable);
                    
            // When the service returns an object with Status true, its ErrMsg is shown, the grid
            // cleared, BtnSave disabled and StatusId set to 1; a null result or Status false sets
            // StatusId to -1 with assessRepository.ErrMsg as the text.
            if (errormessage != null && errormessage.Status)
            {
                LblMsg.Text = errormessage.ErrMsg;
                LblMsg.Visible = true;
                LblMsg.ForeColor = Color.Red;

                GridViewAssRepos.DataSource = null;
                GridViewAssRepos.DataBind();
                BtnSave.Enabled = false;
                LblTotalBalances.Text = "";
                messageClass.StatusMessage = errormessage.ErrMsg;
                messageClass.StatusId = 1;
            }
            else
            {
                GridViewAssRepos.DataSource = null;
                GridViewAssRepos.DataBind();
                LblMsg.Text = assessRepository.ErrMsg;
                messageClass.StatusMessage = LblMsg.Text;
                LblMsg.ForeColor = Color.Red;
                LblMsg.Visible = true;
                messageClass.StatusId = -1;
            }

            return messageClass;
        }

        /// <summary>
        /// Loads the payer's unapproved, undeleted setups for the current tax year and MinID from
        /// VwRevenueFreshPayerSetup, binds them to the hidden GridViewAssRepos, computes totals and
        /// calls AutoFreshAssessed. If any such row has FrequencyID 1, rows with frequency 1 or 2
        /// are assessed; otherwise rows with frequency 2 or 3. With no rows in the chosen set
        /// nothing is assessed and the fresh MessageClass is returned.
        /// </summary>
        private MessageClass BindRevenuePayer()
        {
            var chkYear = (DateTime.Now.Year).ToString();
            MessageClass messageClass = new MessageClass();
            var gotoindex = false;
            try
            {
                var strcon = ConfigurationManager.ConnectionStrings["conStr"].ConnectionString;
                using (var conn = new SqlConnection(strcon))
                {
                    conn.Open();

                    // The tax year is placed unquoted through string.Format and MinID comes from
                    // LblMinID, while AgentID is a parameter; this first query only tests whether
                    // a frequency-1 row exists.
                    string strQuery =
                        @"SELECT * FROM VwRevenueFreshPayerSetup WHERE AgentID = @AgentID AND TaxYear = {0} AND IsApproved = 0 AND IsDeleted = 0 AND MinID = '" +
                        LblMinID.Text +
                        @"' AND (VwRevenueFreshPayerSetup.FrequencyID = 1)";

                    string strQuerry = string.Format(strQuery, chkYear);

                    using (var cmd = new SqlCommand(strQuerry, conn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = conn;
                        cmd.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                        var sda = new SqlDataAdapter(cmd);
                        var dt = new DataTable();
                        var theResultSet = sda.Fill(dt);


                        if (theResultSet > 0)
                        {
                            // Once a frequency-1 row is known to exist, the set widens to
                            // frequencies 1 and 2.
                            string strQuery2 =
                                @"SELECT * FROM VwRevenueFreshPayerSetup WHERE AgentID = @AgentID AND TaxYear = {0} AND IsApproved = 0 AND IsDeleted = 0 AND MinID = '" +
                                LblMinID.Text +
                                @"' AND (VwRevenueFreshPayerSetup.FrequencyID = 1 OR VwRevenueFreshPayerSetup.FrequencyID = 2)";
                            string strQuerry2 = string.Format(strQuery2, chkYear);

                            using (var cmd2 = new SqlCommand(strQuerry2, conn))
                            {
                                cmd2.CommandType = CommandType.Text;
                                cmd2.Connection = conn;
                                cmd2.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                                var sda2 = new SqlDataAdapter(cmd2);
                                var dt2 = new DataTable();
                                var theResultSet2 = sda2.Fill(dt2);

                                if (theResultSet2 > 0)
                                {
                                    // bind the gridView
                                    GridViewAssRepos.DataSource = dt2;
                                    GridViewAssRepos.DataBind();

                                    // hide the gridView
                                    GridViewAssRepos.Visible = false;

                                    // FooterRow exists only when the grid's markup shows a footer;
                                    // without one this line throws and the catch redirects to
                                    // Issues.
                                    GridViewAssRepos.FooterRow.Cells[1].HorizontalAlign =
                                        HorizontalAlign.Center;
                                    GridViewAssRepos.FooterRow.Cells[1].Text = "Total Amount/UnPaid Liabilities";

                                    GridViewAssRepos.FooterRow.Cells[3].HorizontalAlign =
                                        HorizontalAlign.Right;
                                    // Example: two rows of 1000 and 500 give 1500, shown as
                                    // "1,500.00" under an en-US culture in the footer, LblTotal,
                                    // LblTotalBalances and Session["currentamount"].
                                    var totals = dt2.AsEnumerable().Sum(row => row.Field<Decimal>("Amount"));
                                    GridViewAssRepos.FooterRow.Cells[3].Text = totals.ToString("N2");

                                    var stringtotals = totals.ToString("N2");
                                    LblTotal.Text = stringtotals;
                                    Session["currentamount"] = stringtotals;
                                    LblTotalBalances.Text = stringtotals;

                                    foreach (GridViewRow r in GridViewAssRepos.Rows)
                                    {
                                        var output =
                                            (Label)r.Cells[4].FindControl("lblAmountUnpaid");
                                        double b;
                                        // Unparsable unpaid amounts, such as an empty label, add
                                        // nothing; unpaid values 200 and 0 give 200, shown as
                                        // "200.00".
                                        if (double.TryParse(output.Text.Trim(), out b))
                                        {
                                            _total1 += b;
                                        }
                                    }

                                    GridViewAssRepos.FooterRow.Cells[4].HorizontalAlign =
                                        HorizontalAlign.Right;
                                    GridViewAssRepos.FooterRow.Cells[4].Text = _total1.ToString("N2");
                                    var stringtotals2 = _total1.ToString("N2");
                                    LblTotalOutstanding.Text = stringtotals2;

                                    // Overall balance is outstanding plus amount: "200.00" and
                                    // "1,500.00" give 1700, so LblTotalBalances becomes
                                    // "1,700.00".
                                    var totaloveralls =
                                        Convert.ToDecimal(LblTotalOutstanding.Text) +
                                        Convert.ToDecimal(LblTotal.Text);

                                    LblTotalBalances.Text = totaloveralls.ToString("N2");
                                    // AutoFreshAssessed replaces messageClass, and its
                                    // IsSuccessful decides which popup and message follow.
                                    messageClass = AutoFreshAssessed();

                                    if (messageClass.IsSuccessful)
                                    {
                                        LblMsg.Text =
                                            "Payer has been setup and assessed Successfully.";
                                        Session["finalresponemsg"] = LblMsg.Text;

                                        messageClass.StatusId = 1;
                                        messageClass.StatusMessage = LblMsg.Text;
                                        ClientScript.RegisterStartupScript(GetType(), "alert",
                                            "ShowPopupGud();", true);
                                        LblGudMsg.Text = messageClass.StatusMessage;
                                    }
                                    else
                                    {
                                        messageClass.StatusId = -1;
                                        LblMsg.Text =
                                            "Payer assessment not successfully setup, please try again";
                                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                        lblBadMessage.Text = LblMsg.Text;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Used when no frequency-1 row exists; the rest of this branch repeats
                            // the binding, totals and assessment steps above, except that its
                            // failure message is the one AutoFreshAssessed produced rather than a
                            // fixed text.
                            string strQuerry1 =
                                @"SELECT * FROM VwRevenueFreshPayerSetup WHERE AgentID = @AgentID AND TaxYear = {0} AND IsApproved = 0 AND IsDeleted = 0 AND MinID = '" +
                                LblMinID.Text +
                                @"' AND (VwRevenueFreshPayerSetup.FrequencyID = 2 OR VwRevenueFreshPayerSetup.FrequencyID = 3)";
                            string strQuerry2 = string.Format(strQuerry1, chkYear);

                            using (var cmd2 = new SqlCommand(strQuerry2, conn))
                            {
                                cmd2.CommandType = CommandType.Text;
                                cmd2.Connection = conn;
                                cmd2.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                                var sda2 = new SqlDataAdapter(cmd2);
                                var dt2 = new DataTable();
                                var theResultSet2 = sda2.Fill(dt2);

                                if (theResultSet2 > 0)
                                {
                                    // bind the gridView
                                    GridViewAssRepos.DataSource = dt2;
                                    GridViewAssRepos.DataBind();

                                    // hide the gridView
                                    GridViewAssRepos.Visible = false;

                                    GridViewAssRepos.FooterRow.Cells[1].HorizontalAlign =
                                        HorizontalAlign.Center;
                                    GridViewAssRepos.FooterRow.Cells[1].Text = "Total Amount/UnPaid Liabilities";

                                    GridViewAssRepos.FooterRow.Cells[3].HorizontalAlign =
                                        HorizontalAlign.Right;
                                    var totals = dt2.AsEnumerable().Sum(row => row.Field<Decimal>("Amount"));
                                    GridViewAssRepos.FooterRow.Cells[3].Text = totals.ToString("N2");
                                    var stringtotals = totals.ToString("N2");
                                    LblTotal.Text = stringtotals;
                                    Session["currentamount"] = stringtotals;
                                    LblTotalBalances.Text = stringtotals;

                                    foreach (GridViewRow r in GridViewAssRepos.Rows)
                                    {
                                        var output =
                                            (Label)r.Cells[4].FindControl("lblAmountUnpaid");
                                        double b;
                                        if (double.TryParse(output.Text.Trim(), out b))
                                        {
                                            _total1 += b;
                                        }
                                    }

                                    GridViewAssRepos.FooterRow.Cells[4].HorizontalAlign =
                                        HorizontalAlign.Right;
                                    GridViewAssRepos.FooterRow.Cells[4].Text = _total1.ToString("N2");
                                    var stringtotals2 = _total1.ToString("N2");
                                    LblTotalOutstanding.Text = stringtotals2;

                                    var totaloveralls =
                                        Convert.ToDecimal(LblTotalOutstanding.Text) +
                                        Convert.ToDecimal(LblTotal.Text);

                                    LblTotalBalances.Text = totaloveralls.ToString("N2");
                                    messageClass = AutoFreshAssessed();

                                    if (messageClass.IsSuccessful)
                                    {
                                        LblMsg.Text =
                                            "Payer has been setup and assessed Successfully.";
                                        Session["finalresponemsg"] = LblMsg.Text;

                                        messageClass.StatusId = 1;
                                        messageClass.StatusMessage = LblMsg.Text;
                                        ClientScript.RegisterStartupScript(GetType(), "alert",
                                            "ShowPopupGud();", true);
                                        LblGudMsg.Text = messageClass.StatusMessage;
                                    }
                                    else
                                    {
                                        LblMsg.Text = messageClass.StatusMessage;

                                        messageClass.StatusId = -1;
                                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                        lblBadMessage.Text = LblMsg.Text;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                // A new Serilog logger writing to the "Logs" table is built for each failure; the
                // error is also mailed, and messageClass gets ex.Message with StatusId -1 before
                // the Issues redirect.
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                log.Fatal("Method:BindRevenuePayer, Page: AssPayerSetUp - thrown an error - " + ex.Message);
                Console.WriteLine(ex.Message);
                gotoindex = true;
                messageClass.StatusMessage = ex.Message;
                messageClass.StatusId = -1;
            }

            if (gotoindex) { Response.Redirect("~/Issues"); }
            return messageClass;
        }
        public DataTable RevenuePayerPreviousSetupInDb()
        {
            var gotoindex = false;
            try
            {
                var agentid = Convert.ToInt32(Session["MinID"]);
                var cmd = new SqlCommand("[uspRevenuePayerPreviousSetupInDb]")
                {
                    CommandType = CommandType.StoredProcedure
                };
               
                cmd.Parameters.AddWithValue("@MinlID", agentid);
                var location = Convert.ToInt64(DdlPayer.SelectedValue);
                cmd.Parameters.AddWithValue("@AgentId", location);
                // StoreProcedureHandler.SqlSelect is given Constants.Conn explicitly, unlike the
                // DbUtils.SqlSelect calls elsewhere on the page.
                var result = MyOwnDBUtility.StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
                RevenuePayerPreviousSetupInDbs = result;
                return RevenuePayerPreviousSetupInDbs;
            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                   .CreateLogger();
                log.Fatal("Method: RevenuePayerPreviousSetupInDb; Page: AssPayerSetup thrown an error - " + ex.Message);
                gotoindex = true;
            }

            if (gotoindex) { Response.Redirect("~/Issues"); }
            return null;
        }

        /// <summary>
        /// Checks one staged row against the payer's setups already in the database and returns
        /// StatusId 1 when none matches, or -1 with a popup when one does or when the staging table
        /// is empty. If ViewState holds no table the fresh MessageClass is returned untouched.
        /// </summary>
        private MessageClass DoFinalDataBaseCheckUpdated(string givenRevenueID, string givenCategoryID, string givenCategTypeID, string givenLocationID, string givenRevdespID, string givenRevlocId, string givenAmount)
        {
            MessageClass messageClass = new MessageClass();
            var chkYear = (DateTime.Now.Year).ToString();
            var gotoindex = false;
            try
            {
                if (ViewState["SetupPayer_DB"] != null)
                {
                    // Retrieving ViewState and storing it into DataTable
                    var gettableViewState = (DataTable)(ViewState["SetupPayer_DB"]);

                    if (gettableViewState.Rows.Count > 0)
                    {
                        var strQuery = "AgentID = '" + DdlPayer.SelectedValue + "' AND RevenueID = {0} AND CategoryID = {1} AND CategTypeID = {2} AND LocationID = {3} AND RevdespID = {4} AND RevLocID = {5} AND Amount = {6} AND TaxYear = {7} AND MinID = '" +
                                       Convert.ToInt32(Session["MinID"]).ToString() + "'";

                        // Ids are parsed as int before formatting; a staged row with an empty
                        // CategoryID or CategTypeID gives an empty string here, which throws
                        // FormatException and ends in the Issues redirect. Example: "3", "5", "7",
                        // "9", "11", "40", "1500.00" produce RevenueID = 3 AND ... RevLocID = 40
                        // AND Amount = 1500.00.
                        var strQueryd = string.Format(strQuery,
                            Convert.ToInt32(givenRevenueID.Trim()),
                                    Convert.ToInt32(givenCategoryID.Trim()),
                                Convert.ToInt32(givenCategTypeID.Trim()),
                                    Convert.ToInt32(givenLocationID.Trim()),
                                    Convert.ToInt32(givenRevdespID.Trim()),
                        givenRevlocId.Trim(),
                        givenAmount.Trim(),
                        chkYear);
                        // The stored procedure runs twice, once for the count and once more for
                        // the Select, so each staged row costs two round trips.
                        if (RevenuePayerPreviousSetupInDb().Rows.Count > 0)
                        {
                            var revPayerSetups = RevenuePayerPreviousSetupInDb().Select(strQueryd);
                            if (revPayerSetups.Any() == true)
                            {
                                LblMsg.Text =
                                    "Selected setup combination already been added to the system against this Payer, Please review your entries.";
                                LblMsg.Visible = true;
                                ClientScript.RegisterStartupScript(GetType(), "alert",
                                    "ShowPopupBad();", true);
                                lblBadMessage.Text = LblMsg.Text;

                                LblRevNameInter.Visible = true;
                                TxtlblNote.Text = string.Empty;
                                TxtQty.Text = string.Empty;
                                messageClass.StatusId = -1;
                            }
                            else
                                messageClass.StatusId = 1;
                        }
                        else
                            messageClass.StatusId = 1;
                    }
                    else
                    {
                        LblMsg.Text = "Please ensure you've made valid selections into the table below.";
                        LblMsg.Visible = true;
                        ClientScript.RegisterStartupScript(GetType(), "alert",
                       "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;

                        LblRevNameInter.Visible = true;
                        TxtlblNote.Text = string.Empty;
                        TxtQty.Text = string.Empty;
                        messageClass.StatusId = -1;
                    }
                }
            }

            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                   .CreateLogger();
                log.Fatal("Method: DoFinalDataBaseCheckUpdated; Page: AssPayerSetUp thrown an error - " + ex.Message);
                gotoindex = true;
            }
            if (gotoindex) { Response.Redirect("~/Issues"); }
            return messageClass;
            
        }
        /// <summary>
        /// Looks up an existing assessment for the payer, tax year (from LblAssCurYrID),
        /// institution and MinID via CheckPayerAssessmentExistence and decides from the first row's
        /// flags whether a new assessment is allowed; with no row it goes straight to
        /// BindRevenuePayer. Only SqlException is caught here, so any other error propagates to the
        /// caller.
        /// </summary>
        private MessageClass CheckPayerAssessmentExistence()
        {

            MessageClass messageClass = new MessageClass();
            var gotoindex = false;
            try
            {
                SqlCommand cmd = new SqlCommand("CheckPayerAssessmentExistence")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode",SessionNullChecker.ObjectToString(Convert.ToInt32(Session["InstitutionCode"])));
                cmd.Parameters.AddWithValue("@AgentID", SessionNullChecker.ObjectToString(Convert.ToInt64(DdlPayer.SelectedValue)));
                cmd.Parameters.AddWithValue("@TaxYearID", SessionNullChecker.ObjectToString(Convert.ToInt32(LblAssCurYrID.Text)));
                cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
               

                // Execute the command and save the results in a DataSet.
                DataSet ds = DbUtils.SqlSelectDataSet(cmd);

                // Only a single result table with at least one row counts as an existing
                // assessment; any other shape is handled like no row.
                if (ds.Tables.Count == 1 && ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    // as yields null when the cell is DBNull or holds a different boxed type, so
                    // an int AgentID column would also read as null; the nullable flags are
                    // compared with == true or == false, which is false for null.
                    var agentId = dr["AgentID"] as long?;
                    var isDeleted= dr["IsDeleted"] as bool?;
                    var isApproved= dr["IsApproved"] as bool?;
                    var isReversed= dr["IsReversed"] as bool?;
                    var harmRequest= dr["HarmRequest"] as bool?;
                    var reversalRequest= dr["ReversalRequest"] as bool?;
                    if (SessionNullChecker.ObjectToString(agentId) ==
                        SessionNullChecker.ObjectToString(Convert.ToInt64(DdlPayer.SelectedValue)))
                    {
                        // Approved, undeleted, not reversed and no reversal pending: already
                        // assessed this year, so saving is disabled.
                        if (isDeleted == false && isApproved == true && reversalRequest == false && isReversed == false)
                        {
                            LblMsg.Text = "Payer already assessed for this year. Please check list of assessment to confirm.";
                            LblMsg.Visible = true;
                            BtnSave.Enabled = false;
                            messageClass.StatusId = -1;
                            messageClass.StatusMessage = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = messageClass.StatusMessage;
                        }
                        // Undeleted but not yet approved: an assessment is waiting for the
                        // checker.
                        if (isDeleted == false && isApproved == false && reversalRequest == false && isReversed == false)
                        {
                            LblMsg.Text = "Payer already assessed for this year but awaiting your checker's approval. Please inform your checker.";
                            LblMsg.Visible = true;
                            BtnSave.Enabled = false;
                            messageClass.StatusId = -1;
                            messageClass.StatusMessage = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = messageClass.StatusMessage;
                        }
                        // True or false simply excludes a null IsDeleted; inside, an approved
                        // assessment with a reversal requested but not yet done blocks saving.
                        if (isDeleted == true || isDeleted == false)
                        {
                            if (isApproved == true && reversalRequest == true && isReversed == false)
                            {
                                LblMsg.Text = "Payer already assessed for this year but reversed and awaiting your checker's approval. Please inform your checker.";
                                LblMsg.Visible = true;
                                BtnSave.Enabled = false;
                                messageClass.StatusId = -1;
                                messageClass.StatusMessage = LblMsg.Text;
                                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                lblBadMessage.Text = messageClass.StatusMessage;
                            }
                        }
                        // A deleted assessment lets the payer be assessed again; these ifs are
                        // independent, so a deleted row that also matched the reversal case shows
                        // that message first and then BindRevenuePayer's outcome replaces
                        // messageClass.
                        if (isDeleted == true)
                        {
                            messageClass = BindRevenuePayer();
                            if (messageClass.IsSuccessful == true)
                            {
                                LblMsg.Text = "Payer Assessed Successfully";
                                LblMsg.Visible = false;
                                BtnSave.Enabled = true;
                                messageClass.StatusId = 1;
                                messageClass.StatusMessage = LblMsg.Text;
                                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                                LblGudMsg.Text = messageClass.StatusMessage;
                            }
                            else
                            {
                                messageClass.StatusId = -1;
                                LblMsg.Text = "Payer assessment not successfully setup, please try again";
                                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                lblBadMessage.Text = LblMsg.Text;
                            }
                        }
                    }
                    else
                    {
                        LblMsg.Text = "Oops! Payer ID and Information Mismatch, Please contact administrator.";
                        LblMsg.Visible = true;
                        BtnSave.Enabled = false;
                        messageClass.StatusId = -1;
                        messageClass.StatusMessage = LblMsg.Text;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = messageClass.StatusMessage;
                    }
                }
                else
                {
                    // No existing assessment: the payer's fresh setups are assessed straight away.
                    messageClass = BindRevenuePayer();
                    if (messageClass.IsSuccessful == true)
                    {
                        LblMsg.Text = "Payer Assessed Successfully";
                        LblMsg.Visible = false;
                        BtnSave.Enabled = true;
                        messageClass.StatusId = 1;
                        messageClass.StatusMessage = LblMsg.Text;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                        LblGudMsg.Text = messageClass.StatusMessage;
                    }
                    else
                    {
                        messageClass.StatusId = -1;
                        LblMsg.Text = "Payer assessment not successfully setup, please try again";
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                    }
                }

            }
            catch (SqlException ex)
            {
                messageClass.StatusMessage = ex.Message;
                messageClass.StatusId = -1;
                Console.Write(ex.Message);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                log.Fatal("Method:CheckPayerAssessmentExistence; Page:AssPayerSetUp when trying to check if assessment already exist - " + messageClass.StatusMessage);
            }

            if (gotoindex) { Response.Redirect("~/Issues"); }
            return messageClass;
        }
        /// <summary>
        /// Called after Bulk_Insert in btnSaveAssess_Click. When an assessment row for this payer
        /// already exists for the tax year, BindRevenuePayer assesses the newly saved setups and
        /// its result decides the message; a different AgentID in that row reports a mismatch. With
        /// no existing row nothing is assessed and the message depends only on the fresh
        /// MessageClass.
        /// </summary>
        private MessageClass CheckPayerAssessmentExistenceOnlyForAdditionalAssessment()
        {
            MessageClass messageClass = new MessageClass();
            var gotoindex = false;
            try
            {
                SqlCommand cmd = new SqlCommand("CheckPayerAssessmentExistence")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", SessionNullChecker.ObjectToString(Convert.ToInt32(Session["InstitutionCode"])));
                cmd.Parameters.AddWithValue("@AgentID", SessionNullChecker.ObjectToString(Convert.ToInt64(DdlPayer.SelectedValue)));
                cmd.Parameters.AddWithValue("@TaxYearID", SessionNullChecker.ObjectToString(Convert.ToInt32(LblAssCurYrID.Text)));
                cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);

                // Execute the command and save the results in a DataSet.
                DataSet ds = DbUtils.SqlSelectDataSet(cmd);
                if (ds.Tables.Count == 1 && ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    var agentId = dr["AgentID"] as long?;
                    var isDeleted = dr["IsDeleted"] as bool?;
                    var isApproved = dr["IsApproved"] as bool?;
                    var isReversed = dr["IsReversed"] as bool?;
                    var harmRequest = dr["HarmRequest"] as bool?;
                    var reversalRequest = dr["ReversalRequest"] as bool?;
                    if (SessionNullChecker.ObjectToString(agentId) ==
                        SessionNullChecker.ObjectToString(Convert.ToInt64(DdlPayer.SelectedValue)))
                    {
                        messageClass = BindRevenuePayer();
                        if (messageClass.IsSuccessful == true)
                        {
                            LblMsg.Text = "Payer Setup & Assessed Successfully";
                            LblMsg.Visible = false;
                            BtnSave.Enabled = true;
                            messageClass.StatusId = 1;
                            messageClass.StatusMessage = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                            LblGudMsg.Text = messageClass.StatusMessage;
                        }
                        else
                        {
                            messageClass.StatusId = -1;
                            LblMsg.Text = "Payer assessment not successfully setup, please try again";
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                        }
                    }
                    else
                    {
                        LblMsg.Text = "Oops! Payer ID and Information Mismatch, Please contact administrator.";
                        LblMsg.Visible = true;
                        BtnSave.Enabled = false;
                        messageClass.StatusId = -1;
                        messageClass.StatusMessage = LblMsg.Text;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = messageClass.StatusMessage;
                    }
                }
                else
                {
                    if (messageClass.IsSuccessful == true)
                    {
                        LblMsg.Text = "Payer Setup But Not Assessed; Proceed To Renew Payer.";
                        LblMsg.Visible = false;
                        BtnSave.Enabled = true;
                        messageClass.StatusId = 1;
                        messageClass.StatusMessage = LblMsg.Text;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                        LblGudMsg.Text = messageClass.StatusMessage;
                    }
                    else
                    {
                        messageClass.StatusId = -1;
                        LblMsg.Text = "Payer assessment not successfully setup, please try again";
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                    }
                }

            }
            catch (SqlException ex)
            {
                messageClass.StatusMessage = ex.Message;
                messageClass.StatusId = -1;
                Console.Write(ex.Message);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                log.Fatal("Method:CheckPayerAssessmentExistence; Page:AssPayerSetUp when trying to check if assessment already exist - " + messageClass.StatusMessage);
            }

            if (gotoindex) { Response.Redirect("~/Issues"); }
            return messageClass;
        }

        /// <summary>
        /// Bulk-copy variant using Constants.Conn: every staged row is checked, but messageClass is
        /// overwritten on each pass, so only the last row's result decides whether the copy runs.
        /// On success it clears the staging entry without setting a success message.
        /// </summary>
        private MessageClass Bulk_InsertNew()
        {
            MessageClass messageClass = new MessageClass();
            var gotoindex = false;
            if (ViewState["SetupPayer_DB"] != null)
            {
                // Retrieving ViewState and storing it into DataTable
                var table = (DataTable)(ViewState["SetupPayer_DB"]);

                if (table.Rows.Count > 0)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        var givenRevenueID = row["RevenueID"].ToString();
                        var givenCategoryID = row["CategoryID"].ToString();
                        var givenCategTypeID = row["CategTypeID"].ToString();
                        var givenLocationID = row["LocationID"].ToString();
                        var givenRevdespID = row["RevdespID"].ToString();
                        var givenRevlocId = row["RevLocID"].ToString();
                        var givenAmount = row["Amount"].ToString();

                        messageClass = DoFinalDataBaseCheckUpdated(givenRevenueID, givenCategoryID, givenCategTypeID, givenLocationID, givenRevdespID, givenRevlocId, givenAmount);
                    }
                    if (!messageClass.IsSuccessful)
                    {
                        return messageClass;
                    }

                    if (messageClass.IsSuccessful && messageClass.StatusId == 1)
                    {
                        try
                        {
                            var constr = Constants.Conn;
                            using (var conn = new SqlConnection(constr))
                            {
                                conn.Open();

                                // Uses the same thirty column mappings as Bulk_Insert, which have
                                // to stay in step with GetSetupPayerDataTable.
                                SqlBulkCopy objbulk = new SqlBulkCopy(conn) { DestinationTableName = "dbo.RevenuePayerSetup" };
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
                                objbulk.WriteToServer(table);
                                _con.Close();
                                conn.Close();
                                ViewState["SetupPayer_DB"] = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            var log = new LoggerConfiguration()
                               .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                               .CreateLogger();
                            log.Fatal("Method: Bulk_Insert; Page: AssPayerSetup thrown an error - " + ex.Message);
                            gotoindex = true;
                        }
                    }
                    else
                    {
                        LblMsg.Text = "Selected setup combination already been added to the gridview as well in the application database against this Payer, Please review your entries.";
                        LblMsg.Visible = true;
                        ClientScript.RegisterStartupScript(GetType(), "alert",
                            "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;

                        LblRevNameInter.Visible = true;
                        TxtlblNote.Text = string.Empty;
                        TxtQty.Text = string.Empty;
                        messageClass.StatusId = -1;
                    }
                }
                else
                {
                    messageClass.StatusId = -1;
                    messageClass.StatusMessage = "No record to save :: " + messageClass.StatusMessage + ". Please review your entries.";

                    ClientScript.RegisterStartupScript(GetType(), "alert",
                        "ShowPopupBad();", true);
                    lblBadMessage.Text = messageClass.StatusMessage;
                }
            }
            if (gotoindex) { Response.Redirect("~/Issues"); }

            return messageClass;
        }
        /// <summary>
        /// Validates every staged row with DoFinalDataBaseCheckUpdated, stopping at the first that
        /// fails, then bulk-copies the whole staging table into dbo.RevenuePayerSetup and clears
        /// the ViewState entry. An empty table returns -1 with a popup; a null ViewState entry
        /// returns the fresh MessageClass.
        /// </summary>
        private MessageClass Bulk_Insert()
        {
            MessageClass messageClass = new MessageClass();
            var gotoindex = false;
            if (ViewState["SetupPayer_DB"] != null)
            {
                // Retrieving ViewState and storing it into DataTable
                var table = (DataTable)(ViewState["SetupPayer_DB"]);

                if (table.Rows.Count > 0)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        var givenRevenueID = row["RevenueID"].ToString();
                        var givenCategoryID = row["CategoryID"].ToString();
                        var givenCategTypeID = row["CategTypeID"].ToString();
                        var givenLocationID = row["LocationID"].ToString();
                        var givenRevdespID = row["RevdespID"].ToString();
                        var givenRevlocId = row["RevLocID"].ToString();
                        var givenAmount = row["Amount"].ToString();

                        messageClass = DoFinalDataBaseCheckUpdated(givenRevenueID, givenCategoryID, givenCategTypeID, givenLocationID, givenRevdespID, givenRevlocId, givenAmount);
                        // Stops at the first row whose StatusId is not 1, so that row's message is
                        // what the caller sees.
                        if (messageClass.StatusId != 1) break;
                    }
                    if (!messageClass.IsSuccessful)
                    {
                        return messageClass;
                    }

                    if (messageClass.IsSuccessful && messageClass.StatusId == 1)
                    {
                        try
                        {
                            var constr = ConfigurationManager.ConnectionStrings["ConStr"].ConnectionString;
                            using (var conn = new SqlConnection(constr))
                            {
                                if (MyOwnDBUtility.DbConnection.Con.State == ConnectionState.Open) { MyOwnDBUtility.DbConnection.Con.Close(); }
                                _con.Close();
                                conn.Close();
                                conn.Open();

                                // Thirty explicit mappings copy every staging column except pk and
                                // RevPayerID; a column added to GetSetupPayerDataTable is not
                                // written unless it is mapped here too.
                                SqlBulkCopy objbulk = new SqlBulkCopy(conn) { DestinationTableName = "dbo.RevenuePayerSetup" };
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
                                objbulk.WriteToServer(table);
                                if (MyOwnDBUtility.DbConnection.Con.State == ConnectionState.Open) { MyOwnDBUtility.DbConnection.Con.Close(); }
                                _con.Close();
                                conn.Close();

                                // Clearing the staging entry means a repeat click finds no table,
                                // and the handlers then reload the page instead of inserting the
                                // rows again.
                                ViewState["SetupPayer_DB"] = null;

                                messageClass.StatusId = 1;
                                messageClass.StatusMessage = "Payer setup successfully.";
                                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                                LblGudMsg.Text = messageClass.StatusMessage;
                                Session["GudPayaresponsemessage"] = messageClass.StatusMessage;
                                TxtlblNote.Text=string.Empty;
                            }
                        }
                        catch (Exception ex)
                        {
                            BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                            gotoindex = true;
                            Console.WriteLine(ex.Message);
                        }

                    }


                }
                else
                {
                    messageClass.StatusId = -1;
                    messageClass.StatusMessage = "No record to save :: " + messageClass.StatusMessage + ". Please review your entries.";
                    ClientScript.RegisterStartupScript(GetType(), "alert",
                        "ShowPopupBad();", true);
                    lblBadMessage.Text = messageClass.StatusMessage;
                }
            }
            if (gotoindex == true)
            {
                Response.Redirect("~/Issues");
            }

            if (MyOwnDBUtility.DbConnection.Con.State == ConnectionState.Open) { MyOwnDBUtility.DbConnection.Con.Close(); }
            _con.Close();
            return messageClass;
        }

        /// <summary>
        /// Save-without-assessment path: refuses an empty staging table, resolves the tax year id,
        /// then runs Bulk_Insert; on success it hides and disables the grid, panels and save
        /// buttons so the same rows cannot be posted again, and on failure it shows Bulk_Insert's
        /// message.
        /// </summary>
        protected void Btnbulk_Click(object sender, EventArgs e)
        {
            var gotoindex = false;
            try
            {
                if (ViewState["SetupPayer_DB"] != null)
                {
                    var dt = (DataTable)(ViewState["SetupPayer_DB"]);
                    if (dt.Rows.Count == 0)
                    {
                        LblMsg.Text = "Oh Please ensure you have make all necessary selections.";
                        LblMsg.Visible = true;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;

                        return;
                    }

                    // GetCurrentYearId must succeed first; a missing TaxYear row brings back its
                    // "Invalid assessment year" message and nothing is saved.
                    var messageClass = GetCurrentYearId();
                    if (messageClass.IsSuccessful == true)
                    {
                        messageClass = Bulk_Insert();
                        if (messageClass.IsSuccessful == true)
                        {
                            LblEditMsg.Text = messageClass.StatusMessage;
                            LblEditMsg.Visible = true;
                            LblEditMsg.ForeColor = Color.Red;
                            PlaceHolderGrid.Visible = false;

                            PlaceHoldaexist.Visible = false;
                            GridViewPayer.Visible = false;
                            PanelExist.Enabled = false;
                            GridViewAssRepos.Visible = false;
                            PlaceHoldaexist.EnableViewState = false;
                            GridViewPayer.DataSource = null;
                            GridViewPayer.DataBind();
                            Btnbulk.Enabled = false;
                            PanelSetupPayer.Enabled = false;
                            BtnSave.Visible = false;
                            btnSaveAssess.Visible = false;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                            LblGudMsg.Text = messageClass.StatusMessage;
                            Session["Gudresponsemessage"] = messageClass.StatusMessage;
                            TxtlblNote.Text = string.Empty;

                        }
                        else
                        {
                            LblEditMsg.Text = messageClass.StatusMessage;
                            LblEditMsg.Visible = true;
                            LblEditMsg.ForeColor = Color.Red;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblEditMsg.Text;
                        }


                    }
                    else
                    {
                        LblEditMsg.Text = messageClass.StatusMessage;
                        LblEditMsg.Visible = true;
                        LblEditMsg.ForeColor = Color.Red;
                        LblEditMsg.ForeColor = Color.Red;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);

                        return;
                    }
                }
                else
                {
                    // No staging table in ViewState, as after a successful save, reloads the page.
                    Response.Redirect("~/AdditionalPayerSetup");
                }
            }
            catch (Exception ex)
            {
                // A fresh Serilog logger records the request URL with whatever Output returns for
                // the exception, before the Issues redirect.
                var emsg = ex.Output();

                var _Logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                _Logger.Fatal(string.Format(
                    "An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, emsg));

                gotoindex = true;
            }

            if (gotoindex == true)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Looks up the TaxYear row for the server's current year and stores its TaxYearID in
        /// LblAssCurYrID, where AddNewSetupPayerRowToGrid, AutoFreshAssessed and the assessment
        /// checks read it; StatusId is 1 when found, -1 with "Invalid assessment year" when not.
        /// With several rows for one year the first row's id is used.
        /// </summary>
        private MessageClass GetCurrentYearId()
        {
            MessageClass messageClass = new MessageClass();

            var connection = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            var sYear = SessionNullChecker.ObjectToString(DateTime.Now.Year);
            LblAssCurYr.Text = sYear;

            
            if (MyOwnDBUtility.DbConnection.Con.State == ConnectionState.Open) { MyOwnDBUtility.DbConnection.Con.Close(); }
            _con.Close();
            _con.Open();
            var strQuery = "SELECT * FROM dbo.TaxYear WHERE TaxYear.Year = '" + sYear + "'";

            using (var conn = new SqlConnection(connection))
            {
                using (var cmd = new SqlCommand(strQuery, conn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    var sda = new SqlDataAdapter(cmd);
                    var dt = new DataTable();
                    var result = sda.Fill(dt);
                    if (result > 0)
                    {
                        LblAssCurYrID.Text = dt.Rows[0]["TaxYearID"].ToString();
                        messageClass.StatusId = 1;

                    }
                    else
                    {
                        messageClass.StatusMessage = "Invalid assessment year, Please try again.";
                        messageClass.StatusId = -1;
                    }
                    conn.Close();
                }
            }
            if (MyOwnDBUtility.DbConnection.Con.State == ConnectionState.Open) { MyOwnDBUtility.DbConnection.Con.Close(); }
            _con.Close();
            return messageClass;
        }

        /// <summary>
        /// Local source of payer contact details: usp_SelectedPayer_List for the selected payer
        /// within the session institution and MinID fills the address, LGA, email and phone labels
        /// and session keys from the first row. It is also where HfPayerUtin is set, which staged
        /// rows copy into AgentUTIN. No row leaves everything unchanged.
        /// </summary>
        private void PayerDetails()
        {
            var gotoindex = false;
            try
            {
                var cmd = new SqlCommand("[usp_SelectedPayer_List]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                // begin parameter
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                cmd.Parameters.AddWithValue("@AgentID", Convert.ToInt64(DdlPayer.SelectedValue));
                // end parameter
                var myDataTable = DbUtils.SqlSelect(cmd);
                Console.WriteLine(myDataTable);
                if (myDataTable.Rows.Count > 0)
                {
                    TxtLocAdd.Text = SessionNullChecker.ObjectToString(myDataTable.Rows[0]["PresentAddress"]);
                    LblgaId.Text = SessionNullChecker.ObjectToString(myDataTable.Rows[0]["LgaID"]);
                    LblEmail.Text = SessionNullChecker.ObjectToString(myDataTable.Rows[0]["Email"]);
                    LblPhone.Text = SessionNullChecker.ObjectToString(myDataTable.Rows[0]["PhoneNO"]);
                    Session["PresentAddress"] = SessionNullChecker.ObjectToString(myDataTable.Rows[0]["PresentAddress"]);
                    Session["LgaID"] = SessionNullChecker.ObjectToString(myDataTable.Rows[0]["LgaID"]);
                    Session["Email"] = SessionNullChecker.ObjectToString(myDataTable.Rows[0]["Email"]);
                    Session["PhoneNO"] = SessionNullChecker.ObjectToString(myDataTable.Rows[0]["PhoneNO"]);
                    HfPayerUtin.Value = SessionNullChecker.ObjectToString(myDataTable.Rows[0]["AgentUTIN"]);
                }

            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                Console.WriteLine(ex.Message);
                gotoindex = true;
            }

            if (gotoindex) { Response.Redirect("~/Issues"); }
        }

        /// <summary>
        /// Asks the remote registration service for the payer by merchant code (session StateID)
        /// and the given identifier, which the caller passes from the payer list value. Not found,
        /// an unsuccessful reply or any exception fall back to PayerDetails; exceptions are also
        /// written to a log file and mailed. A blank identifier returns the fresh MessageClass with
        /// no lookup.
        /// </summary>
        private MessageClass QuerryReturnStatus(string agentutin)
        {
            MessageClass messageClass = new MessageClass();

            var obj = new ResponseData<PayerValidationResponse>();
            if (string.IsNullOrWhiteSpace(agentutin))
            {
                return messageClass;
            }

            // Read outside the try, so a missing StateID throws NullReferenceException to the
            // caller instead of falling back to PayerDetails.
            var stateId = Session["StateID"].ToString();
            try
            {
                var newHttpService =
                    new HttpServiceWrapper(Global.Configs.RegistrationUrl, null, null);
                var fetchPayerUtins = new List<FetchPayerInput> { new FetchPayerInput { MerchantCode = stateId, Utin = agentutin } };

                var results = newHttpService.PostToRemoteService("api/reg/Registrationinformation/Registrationsinfo/", fetchPayerUtins);
                // Result blocks the request thread until the service reply has been read.
                var str2 = results.Content.ReadAsAsync<Zaldetor.Core.Entity.RegistrationInfoObjectResponseNew>().Result;
                var regInfo = str2.ResponseObject.FirstOrDefault();
                // Any of these conditions counts as not found and falls back to the local payer
                // record through PayerDetails.
                if (regInfo == null || str2.IsSuccessful == false || regInfo.PayerUtin == null || str2.ResponseObject == null)
                {
                    messageClass.StatusMessage = "Payer record not found";
                    messageClass.StatusId = -1;
                    PayerDetails();
                }
                else
                {
                    TxtLocAdd.Text = SessionNullChecker.ObjectToString(obj.ResponseObject.Address);
                    LblgaId.Text = SessionNullChecker.ObjectToString(obj.ResponseObject.LgaId);
                    LblEmail.Text = SessionNullChecker.ObjectToString(obj.ResponseObject.Email);
                    LblPhone.Text = SessionNullChecker.ObjectToString(obj.ResponseObject.Phone);
                }
            }
            catch (System.Exception ex)
            {
                messageClass.StatusMessage = ex.Message;
                messageClass.StatusId = -1;
                Console.Write(ex.Message);
                var logger = new CreateLogFiles();
                var errormsg = new Exception("GetPayer Registration Service is Down - " + messageClass.StatusMessage);
                // Server.MapPath with a relative path resolves against the current request's
                // folder, so the log lands under this page's directory.
                logger.ErrorLog(Server.MapPath("Logs/ErrorLog"), errormsg.ToString());
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(), errormsg.ToString()));
                PayerDetails();
            }

            return messageClass;
        }
        /// <summary>
        /// Handles a payer choice and also runs once from BindPayer on first load. Both branches
        /// disable DdlPayer, so the payer stays fixed for the rest of the page; a numeric value
        /// also enables revenue, loads the payer's details, remembers it in session, rebinds
        /// revenue and runs Checkselcetion.
        /// </summary>
        protected void DdlPayer_SelectedIndexChanged(object sender, EventArgs e)
        {
            var getType = long.TryParse(DdlPayer.SelectedValue, out var id);

            // A value that does not parse as long, such as from an empty list, shows LblMsg and
            // leaves revenue disabled.
            if (!getType)
            {
                LblMsg.Visible = true;
                DdlPayer.Enabled = false;
                DdlRevName.Enabled = false;
            }
            else
            {
                DdlPayer.Enabled = false;
                DdlRevName.Enabled = true;
                // The payer list value is what reaches the registration service as the UTIN.
                QuerryReturnStatus(DdlPayer.SelectedValue);
                Session["SelectedPayers"] = Convert.ToInt64(DdlPayer.SelectedValue);
                BindRevenue();
                Checkselcetion();
            }
        }

        /// <summary>
        /// Delete command from the staged-rows repeater: finds the row by the GUID in HiddenGenPk,
        /// deletes it and rebinds. The table object is the one held in ViewState, so the deletion
        /// is saved with it; an unknown key makes Find return null, the Delete call throws and the
        /// catch redirects to Issues.
        /// </summary>
        protected void GridViewPayer_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            var gotoindex = false;
            try
            {
                var table = (DataTable)(ViewState["SetupPayer_DB"]);
                if (e.CommandName != "DeleteRow") return;
                var pk = (e.Item.FindControl("HiddenGenPk") as HiddenField)?.Value;
                table.Rows.Find(pk).Delete();
                GridViewPayer.DataSource = table;
                GridViewPayer.DataBind();
            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                Console.WriteLine(ex.Message);
                gotoindex = true;
            }
            if (gotoindex) { Response.Redirect("~/Issues"); }
        }

        /// <summary>
        /// Restores the grid and message view but leaves the setup panel disabled and every save
        /// button hidden.
        /// </summary>
        protected void BtnReturn_OnClick(object sender, EventArgs e)
        {
            LblEditMsg.Visible = false;
            LblEditMsg.Text = "";
            GridViewPayer.Visible = true;
            LblMsg.Visible = true;
            PanelSetupPayer.Enabled = false;
            BtnReturn.Visible = false;
            Btnbulk.Visible = false;
            BtnSave.Visible = false;
            btnSaveAssess.Visible = false;
        }
        /// <summary>
        /// Schema of the detail table AutoFreshAssessed fills and passes to
        /// AssessRepository_BulkInsertAdditional, one row per assessed setup.
        /// </summary>
        private DataTable GetAssResposDetailsDataTable
        {
            get
            {
                var oTable = new DataTable() { TableName = "AssRepostoryTable" };
                oTable.Columns.Add(new DataColumn("RevenueID", typeof(int)));
                oTable.Columns.Add(new DataColumn("RevdespID", typeof(int)));
                oTable.Columns.Add(new DataColumn("RevPayerID", typeof(long)));
                oTable.Columns.Add(new DataColumn("RevenueName", typeof(string)));
                oTable.Columns.Add(new DataColumn("AliasName", typeof(string)));
                oTable.Columns.Add(new DataColumn("Amount", typeof(decimal)));
                oTable.Columns.Add(new DataColumn("UnpaidLiabilities", typeof(decimal)));
                return oTable;
            }
        }
        /// <summary>
        /// Copies the remembered payer into selcetedAssedPayaSession, null when none was
        /// remembered, and reloads the page.
        /// </summary>
        protected void BtnTrigger_OnClick(object sender, EventArgs e)
        {
            var selectedpayer = Session["SelectedPayers"]?.ToString();
            Session["selcetedAssedPayaSession"] = selectedpayer;
            Response.Redirect("~/AdditionalPayerSetup");
        }

        /// <summary>
        /// Passes the selected payer id to CreatePayer through session; a non-numeric value throws
        /// before the redirect.
        /// </summary>
        protected void BtntrigerReturn_OnClick(object sender, EventArgs e)
        {
            Session["selcetedAssedPayaSession"] = SessionNullChecker.ObjectToString(Convert.ToInt64(DdlPayer.SelectedValue));
            Response.Redirect("~/CreatePayer");
        }
        /// <summary>
        /// Computes amount times quantity into LblAmtbyQuatity, taking the amount from the selected
        /// DdlAmount item's text or, with no selection, from HfDdlAmount. A blank quantity counts
        /// as 1; quantity "3" with amount "1500.50" gives 4501.50. A quantity that is not a whole
        /// number makes Convert.ToInt32 throw, and nothing here catches it.
        /// </summary>
        private void AmtMultiplyQtyResults()
        {
            decimal DdlAmountResults;
            if (TxtQty.Text == "")
            {
                var qty = 1;
                DdlAmountResults= Convert.ToDecimal(DdlAmount.SelectedItem?.Text ?? HfDdlAmount.Value) * Convert.ToInt32(qty);
                LblAmtbyQuatity.Text = DdlAmountResults.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                var DdlAmountResults2 = Convert.ToDecimal(DdlAmount.SelectedItem?.Text ?? HfDdlAmount.Value) * Convert.ToInt32(TxtQty.Text);
                LblAmtbyQuatity.Text = DdlAmountResults2.ToString(CultureInfo.InvariantCulture);
            }
            
        }

        protected void BtnSubPayment_OnClick(object sender, EventArgs e)
        {
            AmtMultiplyQtyResults();
        }

        protected void BtnReloadPage_OnClick(object sender, EventArgs e)
        {
             Response.Redirect("~/AdditionalPayerSetup");
        }

        /// <summary>
        /// Same session copy as BtnTrigger_OnClick but with no redirect.
        /// </summary>
        protected void BtnTriggers_OnClick(object sender, EventArgs e)
        {
            var selectedpayer = Session["SelectedPayers"]?.ToString();
            Session["selcetedAssedPayaSession"] = selectedpayer;
        }

        /// <summary>
        /// The title doubles as the script key, so a second call with the same title in one request
        /// registers nothing new; the message is placed between single quotes inside the script.
        /// </summary>
        private void MessageBox(string message, string title)
        {
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), title, "alert('" + message + "');", true);
        }

        /// <summary>
        /// Save-and-assess path: like Btnbulk_Click it resolves the tax year and runs Bulk_Insert,
        /// then calls CheckPayerAssessmentExistenceOnlyForAdditionalAssessment. The insert has to
        /// come first because the assessment step queries the payer's setups from the database
        /// rather than the staging table, which Bulk_Insert has already cleared. A failure at any
        /// step shows that step's message, and rows already inserted stay in the database.
        /// </summary>
        protected void btnSaveAssess_Click(object sender, EventArgs e)
        {
            var gotoindex = false;
            try
            {
                if (ViewState["SetupPayer_DB"] != null)
                {
                    var dt = (DataTable)(ViewState["SetupPayer_DB"]);
                    if (dt.Rows.Count == 0)
                    {
                        LblMsg.Text = "Oh Please ensure you have make all necessary selections.";
                        LblMsg.Visible = true;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;

                        return;
                    }

                    var messageClass = GetCurrentYearId();
                    if (messageClass.IsSuccessful == true)
                    {
                        messageClass = Bulk_Insert();
                        if (messageClass.IsSuccessful == true)
                        {
                            messageClass = CheckPayerAssessmentExistenceOnlyForAdditionalAssessment();
                            if (messageClass.IsSuccessful == true)
                            {
                                messageClass.StatusId = messageClass.StatusId;
                                messageClass.StatusMessage = messageClass.StatusMessage;

                                LblGudMsg.Text = messageClass.StatusMessage;
                                Session["Gudresponsemessage"] = messageClass.StatusMessage;
                                TxtlblNote.Text = string.Empty;
                                LblEditMsg.Text = messageClass.StatusMessage;
                                LblEditMsg.Visible = true;
                                LblEditMsg.ForeColor = Color.Red;
                                PlaceHolderGrid.Visible = false;

                                PlaceHoldaexist.Visible = false;
                                GridViewPayer.Visible = false;
                                PanelExist.Enabled = false;
                                GridViewAssRepos.Visible = false;
                                PlaceHoldaexist.EnableViewState = false;
                                GridViewPayer.DataSource = null;
                                GridViewPayer.DataBind();
                                Btnbulk.Enabled = false;
                                PanelSetupPayer.Enabled = false;
                                BtnSave.Visible = false;
                                btnSaveAssess.Visible = false;
                                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                            }
                            else
                            {
                                messageClass.StatusId = messageClass.StatusId;
                                messageClass.StatusMessage = messageClass.StatusMessage;
                                LblEditMsg.Text = messageClass.StatusMessage;
                                LblEditMsg.Visible = true;
                                LblEditMsg.ForeColor = Color.Red;
                                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                lblBadMessage.Text= messageClass.StatusMessage;
                            }

                        }
                        else
                        {
                            LblEditMsg.Text = messageClass.StatusMessage;
                            LblEditMsg.Visible = true;
                            LblEditMsg.ForeColor = Color.Red;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblEditMsg.Text;
                        }


                    }
                    else
                    {
                        LblEditMsg.Text = messageClass.StatusMessage;
                        LblEditMsg.Visible = true;
                        LblEditMsg.ForeColor = Color.Red;
                        LblEditMsg.ForeColor = Color.Red;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);

                        return;
                    }
                }
                else
                {
                    // Same reload as in Btnbulk_Click when no staging table remains.
                    Response.Redirect("~/AdditionalPayerSetup");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                gotoindex = true;
            }

            if (gotoindex) { Response.Redirect("~/Issues"); }
        }
    }
}
