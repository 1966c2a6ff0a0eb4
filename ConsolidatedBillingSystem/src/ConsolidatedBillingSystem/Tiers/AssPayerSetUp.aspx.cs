namespace ConsolidatedBillingSystem.Tiers
{
    using Zaldetor.AppService.Apps;
    using Zaldetor.Core.Entity;
    using ConsolidatedBillingSystem.ErrorLog;
    using static ConsolidatedBillingSystem.Global;
    using ConsolidatedBillingSystem.MDAServicePusher;
    using ConsolidatedBillingSystem.MyOwnDBUtility;
    using ConsolidatedBillingSystem.Serivces;
    using Hangfire;
    using Serilog;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Data.Odbc;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Net.Http;
    using System.Threading;
    using System.Web;
    using System.Web.Script.Serialization;
    using System.Web.Script.Services;
    using System.Web.Services;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Label = System.Web.UI.WebControls.Label;
    using Zaldetor.DataAccess.Entity;
    using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

    public partial class AssPayerSetUp : Page
    {
        /// <summary>
        /// Connection built from the "conStr" setting for this page instance only, so nothing left
        /// open here carries over to the next postback. Many methods open and close it around their
        /// work, but their queries run on a separate SqlConnection built from "constr";
        /// RevisedPayerAssessed is the one shown method that executes a command on it.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        public SqlCommand Cmd = new SqlCommand();
        public DataTable Dt = new DataTable();
        public SqlDataAdapter Sdp = new SqlDataAdapter();
        public SqlDataReader Dr;
        public DataSet Ds;
        /// <summary>
        /// Holds the table returned by the most recent RevenuePayerPreviousSetupInDb call; each
        /// call replaces it.
        /// </summary>
        public DataTable RevenuePayerPreviousSetupInDbs = new DataTable();
        /// <summary>
        /// Running sum of the parsed lblAmountUnpaid texts from GridViewAssRepos, accumulated in
        /// BindRevenuePayer. It starts at zero with each page instance and is not reset there, so
        /// it only covers the single binding a request performs.
        /// </summary>
        private double _total1;

        /// <summary>
        /// Static, so one list is shared by every request and user in the application domain;
        /// PopulateCategory and PopulateCategory1 overwrite it with whichever category list they
        /// fetched last.
        /// </summary>
        static List<RevCatTypeSetup> Categorylist { get; set; }

        /// <summary>
        /// Static and shared across all requests; BindPayers stores each fetched payer list here
        /// and returns it, so after a failed fetch the caller receives the list some earlier call
        /// stored, or null if none was ever stored.
        /// </summary>
        static List<Payer> Payerlist { get; set; }

        /// <summary>
        /// First-request setup: checks the session, binds payer and revenue lists, seeds the empty
        /// staging table, and reads the approval counts and signature id into labels that later
        /// steps convert to numbers. Later postbacks skip all of it and rely on ViewState for
        /// control contents and the staged rows.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks return here, so the cascade dropdowns and the staged table are not rebound
            // and wiped on every event.
            if (IsPostBack)
            {
                return;
            }

            // Convert.ToString turns a missing session value into an empty string, so an absent
            // UserName is treated as not signed in.
            if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                // Response.Redirect(string) ends the response by raising ThreadAbortException in
                // ASP.NET on the .NET Framework; the return below only matters if execution ever
                // continues past it.
                Response.Redirect("~/AccessDenied");
                return;
            }

            // PanelQuantity is shown only when the session's QuantityBase value equals
            // Configs.QuantityBase exactly, as an ordinal string comparison.
            string qtybasedesignation = Convert.ToString(Session["QuantityBase"]);
            if (qtybasedesignation != Configs.QuantityBase)
            {
                PanelQuantity.Visible = false;
            }
            else
            {
                PanelQuantity.Visible = true;
            }

            // LblMinID.Text is later passed directly as the @MinID parameter by Checkagent,
            // Checkasspayaexist, CheckPayerAssessmentExistence and BindRevenuePayer, so it must
            // carry the session value.
            lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
            LblMinID.Text = Convert.ToString(Session["MinID"]);
            TxtLocAdd.Text = string.Empty;
            // BindPayer runs before BindRevenue; each redirects to ~/Issues on its own failure,
            // and that redirect ends the request before the later setup steps run.
            BindPayer();
            BindRevenue();
            // LblMsg stays hidden until a step has something to report.
            LblMsg.Visible = false;
            // Revenue selection stays locked until DdlPayer_SelectedIndexChanged parses a payer id
            // and enables it.
            DdlRevName.Enabled = false;
            // Seeds ViewState "SetupPayer_DB" with an empty table of the staging schema.
            // AddNewSetupPayerRowToGrid only appends when that entry is non-null, so without this
            // step the first Save would stage nothing.
            AddDefaultSetupPayerRecord();
            PlaceHoldaexist.Visible = false;
            // Btnbulk stays hidden until a line is staged; AddNewSetupPayerRowToGrid and
            // Checkrevenue make it visible again.
            Btnbulk.Visible = false;
            BtnReturn.Visible = false;

            // These three calls fill LblPayerSetupApprovalCode, LblAssessmentApprovalCode and
            // LblSignatureSettings, which staging and AutoFreshAssessed later pass to
            // Convert.ToInt32, where an empty label throws. Each also sets LblAssCurYr to the
            // previous year, a value GetCurrentYearId later replaces with the current year.
            GetAppMaxPayerSetupApprovalCount();
            GetAppMaxAssessmentApprovalCount();
            GetSignatureSettings();
        }

        /// <summary>
        /// Binds DdlRevName from usp_BindAliasRevenue for the session's institution and MinID and
        /// disables every dropdown below it, so the cascade restarts from revenue. Checkrevenue
        /// calls it again after a line is staged to reset the form for the next entry.
        /// </summary>
        private void BindRevenue()
        {
            bool exceptionIsNotEmpty = false;

            try
            {
                SqlCommand cmd = new SqlCommand("[usp_BindAliasRevenue]")
                {CommandType = CommandType.StoredProcedure};

                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));

                DataTable myTable = DbUtils.SqlSelect(cmd);
                DdlRevName.DataSource = myTable;
                DdlRevName.DataTextField = "RevenueName";
                DdlRevName.DataValueField = "RevenueID";
                DdlRevName.DataBind();
                // Items.Insert with a plain string creates a ListItem whose value equals its text,
                // so while the prompt is selected SelectedValue is the prompt text, not a number;
                // the TryParse guards elsewhere depend on this.
                DdlRevName.Items.Insert(0, "-- Select Revenue Name --");
                catname.Enabled = false;
                catgrpname.Enabled = false;
                DdlLocal.Enabled = false;
                DdlFreName.Enabled = false;
                DdlAmount.Enabled = false;
            }
            catch (Exception ex)
            {
                // Hangfire evaluates the job's arguments when it is enqueued, so the exception and
                // the request URL are captured now, while HttpContext.Current still exists, and
                // the mail is sent later by a background worker.
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex,
                    HttpContext.Current.Request.Url.ToString()));
                Console.WriteLine(ex.Message);

                exceptionIsNotEmpty = true;
            }

            // The redirect is made after the try block so that the ThreadAbortException raised by
            // Response.Redirect is not caught by the catch above; the same flag-then-redirect
            // pattern recurs throughout the page.
            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Fills DdlPayer with the agents for the session's institution and MinID, showing
        /// AgentName and using AgentID as the value, with a prompt at index 0. Convert.ToInt32
        /// turns a missing session value into 0, so the lookup then runs for institution or MinID 0
        /// rather than failing.
        /// </summary>
        private void BindPayer()
        {
            bool exceptionIsNotEmpty = false;
            try
            {
                var requestData = new Payer()
                {
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                    MinId = Convert.ToInt32(Session["MinID"]),
                };
                PayerServices services = new PayerServices();


                var paymentReceipts = PayerServices.Payer_ListByInstitForSetUp(requestData);
                DdlPayer.DataSource = paymentReceipts;
                DdlPayer.DataTextField = "AgentName";
                DdlPayer.DataValueField = "AgentID";
                DdlPayer.DataBind();
                DdlPayer.Items.Insert(0, "-- Select Tax Payer --");
            }
            catch (Exception ex)
            {
                // On failure a Serilog logger that writes to the "Logs" table through the SQL
                // Server sink is built just for this message; the flag then causes the ~/Issues
                // redirect below.
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                logger.Fatal($"Method: BindPayer; Page: AssPayerSetUp thrown an error - {ex.Message}");
                
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Loads categories for the selected revenue into catname. Convert.ToInt32 on
        /// DdlRevName.SelectedValue throws a FormatException while the prompt is selected, because
        /// the prompt's value is its text; the catch then logs and the page redirects to ~/Issues.
        /// </summary>
        private void BindCategory()
        {
            bool exceptionIsNotEmpty = false;
            try
            {
                var requestData = new RevCatTypeSetup()
                {
                    RevenueId = Convert.ToInt32(DdlRevName.SelectedValue),
                    MinId = Convert.ToInt32(Session["MinID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                };

                RevCatTypeSetupServices services = new RevCatTypeSetupServices();
                var paymentReceipts = services.RevenueCatategory_Bind(requestData);
                catname.DataSource = paymentReceipts;
                catname.DataTextField = "CategoryName";
                catname.DataValueField = "CategoryID";
                catname.DataBind();
                // The prompt is a ListItem built from text only, so its value is again the prompt
                // text and not a number.
                catname.Items.Insert(0, (new ListItem("-- Select Category Name --")));
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                logger.Fatal($"Method: BindCategory; Page: AssPayerSetUp thrown an error - {ex.Message}");

                Console.WriteLine(ex.Message);

                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Page method for client script: EnableSession makes HttpContext.Current.Session
        /// available, since a static method has no Page.Session. It returns ListItem entries of
        /// trimmed category name and id, an empty list when none exist, or null after an exception.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static System.Collections.ArrayList PopulateCategory(int revenueNameId)
        {
            bool exceptionIsNotEmpty = false;
            try
            {

                ArrayList categories = new ArrayList();
                bool res;
                int refId;
                // Parsing an int's own string always succeeds, so refId always equals
                // revenueNameId.
                res = Int32.TryParse(revenueNameId.ToString(), out refId);

                HttpSessionState session = HttpContext.Current.Session;

                var requestData = new RevCatTypeSetup()
                {
                    RevenueId = refId,
                    MinId = Convert.ToInt32(session["MinID"]),
                    InstitutionCode = Convert.ToInt32(session["InstitutionCode"]),
                };

                RevCatTypeSetupServices services = new RevCatTypeSetupServices();
                var paymentReceipts = services.RevenueCatategory_Bind(requestData);

                if (paymentReceipts.Count > 0)
                {
                    foreach (var rco in paymentReceipts)
                    {
                        // Trim is called on every CategoryName, so a null name throws and the
                        // method returns null through the catch.
                        categories.Add(new ListItem(rco.CategoryName.Trim(), rco.CategoryId.ToString()));

                    }
                    // Only a non-empty result replaces the shared static Categorylist; an empty
                    // result leaves whatever list an earlier call stored.
                    Categorylist = paymentReceipts;
                    return categories;
                }

                return categories;
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                logger.Fatal($"Method: PopulateCategory; Page: AssPayerSetUp thrown an error - {ex.Message}");

                Console.WriteLine(ex.Message);

                exceptionIsNotEmpty = true;
            }
            // Reached only after an exception; the calling script then receives null instead of a
            // list.
            return null;
        }

        /// <summary>
        /// JSON page method that returns the category entities themselves rather than ListItems.
        /// Unlike PopulateCategory it always replaces the shared Categorylist, even with an empty
        /// list, and returns that same list instance.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public static List<RevCatTypeSetup> PopulateCategory1(int revenueNameId)
        {
            bool exceptionIsNotEmpty = false;
            try
            {
                bool res;
                int refId;
                res = Int32.TryParse(revenueNameId.ToString(), out refId);

                HttpSessionState session = HttpContext.Current.Session;

                var requestData = new RevCatTypeSetup()
                {
                    RevenueId = refId,
                    MinId = Convert.ToInt32(session["MinID"]),
                    InstitutionCode = Convert.ToInt32(session["InstitutionCode"]),
                };

                RevCatTypeSetupServices services = new RevCatTypeSetupServices();
                var paymentReceipts = services.RevenueCatategory_Bind(requestData);
                Categorylist = paymentReceipts;
                return Categorylist;
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                        .CreateLogger();
                logger.Fatal($"Method: PopulateCategory1; Page: AssPayerSetUp thrown an error - {ex.Message}");

                Console.WriteLine(ex.Message);
                exceptionIsNotEmpty = true;
            }
            return null;
        }

        /// <summary>
        /// Gets the books matching a partial Title.
        /// </summary>
        /// <param name="strTitle">Title to search on.</param>
        /// <returns>JSON serialized 2D Array of BookNum, Title, Author</returns>
        [WebMethod(Description = "Gets the books matching part of a title.")]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string GetBooksByTitle(string strTitle)
        {
            // Uses the "Books" connection string through ODBC, separate from the SQL Server
            // connections used by the rest of the page.
            OdbcConnection con = new OdbcConnection(ConfigurationManager.ConnectionStrings["Books"].ConnectionString);
            // ODBC binds parameters by position to each ? marker, so the name given below is
            // ignored and only the order of Add calls matters.
            OdbcCommand cmd = new OdbcCommand("SELECT * FROM reading WHERE Title LIKE ? ORDER BY BookNum;", con);
            // Wrapping the term in % makes LIKE match it anywhere in the title; a search for "war"
            // becomes the pattern "%war%".
            cmd.Parameters.AddWithValue("@Title", "%" + strTitle + "%");

            DataSet ds = new DataSet();
            OdbcDataAdapter da = new OdbcDataAdapter(cmd);
            // Fill opens the closed connection itself and closes it again once the rows are read.
            da.Fill(ds, "reading");
            con.Close();
            // One inner array per result row; with no matching rows the outer array is empty and
            // serializes as [].
            string[][] theBooks = new string[ds.Tables[0].Rows.Count][];

            // Save all the book info into an array
            int i = 0;
            foreach (DataRow dr in ds.Tables[0].Rows) // will return none if no books in list
            {
                theBooks[i] = new string[3];
                theBooks[i][0] = dr["BookNum"].ToString();
                theBooks[i][1] = dr["Title"].ToString();
                theBooks[i][2] = dr["Author"].ToString();
                i++;
            }

            //Serialize the array into Json
            JavaScriptSerializer sr = new JavaScriptSerializer();
            // JavaScriptSerializer writes the jagged array as a JSON array of three-string arrays,
            // in the order BookNum, Title, Author.
            string strReturn = sr.Serialize(theBooks);

            return strReturn;
        }

        #region [To be used when going the Web Method Way]

        /// <summary>
        /// Page-method counterpart of BindPayer: fetches the same payer list using session values
        /// and returns it through the static Payerlist, so the value returned is shared state
        /// rather than a local result.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public static List<Payer> BindPayers()
        {
            HttpSessionState session = HttpContext.Current.Session;

            try
            {
                var requestData = new Payer()
                {
                    InstitutionCode = Convert.ToInt32(session["InstitutionCode"]),
                    MinId = Convert.ToInt32(session["MinID"]),
                };
                PayerServices services = new PayerServices();


                var paymentReceipts = PayerServices.Payer_ListByInstitForSetUp(requestData);
                Payerlist = paymentReceipts;
            }
            catch (Exception ex)
            {
                // A failure is only mailed and written to the console; the method still returns
                // Payerlist, which may hold a list stored by an earlier call.
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex,
                    HttpContext.Current.Request.Url.ToString()));

                Console.WriteLine(ex.Message);
            }

            return Payerlist;
        }

        /// <summary>
        /// Returns sub-category ListItems, trimmed CategoryType as text and CategTypeId as value,
        /// for one category. There is no try block, so a database failure or a null CategoryType
        /// propagates out of the page method to the calling script.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static ArrayList PopulateSubCategory(int categoryNameId)
        {
            ArrayList subcategories = new ArrayList();

            HttpSessionState session = HttpContext.Current.Session;

            var requestData = new RevCatTypeSetup()
            {
                CategoryId = categoryNameId,
                MinId = Convert.ToInt32(session["MinID"]),
                InstitutionCode = Convert.ToInt32(session["InstitutionCode"]),
            };

            RevCatTypeSetupServices services = new RevCatTypeSetupServices();
            var paymentReceipts = services.RevenueCatTypeSetupDetails_List(requestData);

            if (paymentReceipts.Count > 0)
            {
                foreach (var rco in paymentReceipts)
                {

                    subcategories.Add(new ListItem(rco.CategoryType.Trim(), rco.CategTypeId.ToString()));
                }
            }
            return subcategories;
        }

        [WebMethod(EnableSession = true)]
        public static ArrayList PopulateLocationName(int cRevenueId, int cCategoryId, int cCategoryTypeId)
        {
            ArrayList getLocalResults = new ArrayList();

            HttpSessionState session = HttpContext.Current.Session;

            SqlCommand cmd = new SqlCommand("[usp_RevLocationBindUpdate]")
            {
                CommandType = CommandType.StoredProcedure
            };

            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(session["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@MinID", Convert.ToString(session["MinID"]));
            cmd.Parameters.AddWithValue("@RevenueID", cRevenueId);
            cmd.Parameters.AddWithValue("@catname", cCategoryId);
            cmd.Parameters.AddWithValue("@catgrpname", cCategoryTypeId);

            DataTable IGrid = DbUtils.SqlSelect(cmd);

            // Rows are copied into a list so the ConvertTo<AssPayerAjaxParameter> extension can
            // map them to typed objects.
            List<DataRow> dataRows = IGrid.Rows.Cast<DataRow>().ToList();

            var customersData = dataRows.ConvertTo<AssPayerAjaxParameter>();

            // HasErrors is true only when some row carries a row error; in that case an empty list
            // is returned rather than a partial one.
            if (!IGrid.HasErrors)
            {
                foreach (var rco in customersData)
                {

                    getLocalResults.Add(new ListItem(rco.LocationName.Trim(), rco.LocationID.ToString()));
                }
            }
            return getLocalResults;
        }

        /// <summary>
        /// Returns frequency ListItems from usp_SelectFrequencyInterpret. The text is
        /// FrequencyInterpretation and the value is RevdespID, so a frequency pick carries a
        /// RevdespID, which later fills the staged row's RevdespID column.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static ArrayList PopulateFrequencyName(int cCategoryId, int cCategoryTypeId, int cRevenueId, int cLocalId)
        {
            ArrayList getLocalResults = new ArrayList();

            HttpSessionState session = HttpContext.Current.Session;

            SqlCommand cmd = new SqlCommand("[usp_SelectFrequencyInterpret]")
            {
                CommandType = CommandType.StoredProcedure
            };

            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(session["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@MinID", Convert.ToString(session["MinID"]));
            // The argument order here is category, sub-category, revenue, location, unlike
            // PopulateLocationName's revenue-first order, so callers must pass values in this
            // method's own order.
            cmd.Parameters.AddWithValue("@CategoryID", cCategoryId);
            cmd.Parameters.AddWithValue("@CategTypeID", cCategoryTypeId);
            cmd.Parameters.AddWithValue("@RevenueID", cRevenueId);
            cmd.Parameters.AddWithValue("@LocationID", cLocalId);

            DataTable IGrid = DbUtils.SqlSelect(cmd);

            List<DataRow> dataRows = IGrid.Rows.Cast<DataRow>().ToList();

            var customersData = dataRows.ConvertTo<AssPayerAjaxParameter>();

            if (!IGrid.HasErrors)
            {
                foreach (var rco in customersData)
                {

                    getLocalResults.Add(new ListItem(rco.FrequencyInterpretation.Trim(), rco.RevdespID.ToString()));
                }
            }
            return getLocalResults;
        }

        /// <summary>
        /// Returns amount ListItems from usp_RevAmountBindAmt. The visible text is the amount and
        /// the value is RevLocID, so an amount pick identifies a revenue-location row while its
        /// text is the unit amount later stored as OriginalAmt.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static ArrayList PopulateAmountName(int cCategoryId, int cCategoryTypeId, int cRevenueId, int cLocalId, int cfreqcode)
        {
            ArrayList getLocalResults = new ArrayList();

            HttpSessionState session = HttpContext.Current.Session;

            SqlCommand cmd = new SqlCommand("[usp_RevAmountBindAmt]")
            {
                CommandType = CommandType.StoredProcedure
            };

            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(session["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@MinID", Convert.ToString(session["MinID"]));
            cmd.Parameters.AddWithValue("@CategoryID", cCategoryId);
            cmd.Parameters.AddWithValue("@CategTypeID", cCategoryTypeId);
            cmd.Parameters.AddWithValue("@RevenueID", cRevenueId);
            cmd.Parameters.AddWithValue("@LocationID", cLocalId);
            cmd.Parameters.AddWithValue("@FrequencyID", cfreqcode);

            DataTable IGrid = DbUtils.SqlSelect(cmd);

            List<DataRow> dataRows = IGrid.Rows.Cast<DataRow>().ToList();

            var customersData = dataRows.ConvertTo<AssPayerAjaxParameter>();

            if (!IGrid.HasErrors)
            {
                foreach (var rco in customersData)
                {

                    // Invariant culture always writes a dot as decimal separator, so 1500.5
                    // becomes "1500.5" whatever the server culture is.
                    getLocalResults.Add(new ListItem(rco.Amount.ToString(CultureInfo.InvariantCulture), rco.RevLocID.ToString()));
                }
            }
            return getLocalResults;
        }

        /// <summary>
        /// Object-parameter form of PopulateAmountName that returns typed RevLocID and Amount
        /// pairs; it runs the query through StoreProcedureHandler with an explicit connection
        /// string instead of DbUtils.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static AssPayerAjaxParameter[] PopulateAmountName1(AssPayerAjaxParameter cParameter)
        {
            List<AssPayerAjaxParameter> patientDetail = new List<AssPayerAjaxParameter>();

            HttpSessionState session = HttpContext.Current.Session;

            SqlCommand cmd = new SqlCommand("[usp_RevAmountBindAmt]")
            {
                CommandType = CommandType.StoredProcedure
            };

            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(session["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@MinID", Convert.ToString(session["MinID"]));
            cmd.Parameters.AddWithValue("@CategoryID", cParameter.CategoryId);
            cmd.Parameters.AddWithValue("@CategTypeID", cParameter.CategoryTypeId);
            cmd.Parameters.AddWithValue("@RevenueID", cParameter.RevenueId);
            cmd.Parameters.AddWithValue("@LocationID", cParameter.LocationID);
            cmd.Parameters.AddWithValue("@FrequencyID", cParameter.FrequencyId);

            DataTable IGrid = StoreProcedureHandler.SqlSelect(cmd, Zaldetor.DataAccess.Utils.Constants.Conn);

            foreach (DataRow dr in IGrid.Rows)
            {
                // Each value goes through ToString before conversion, so a DBNull becomes an empty
                // string and Convert then throws a FormatException; with no try block, that error
                // reaches the calling script.
                AssPayerAjaxParameter patDetail = new AssPayerAjaxParameter()
                {
                    RevLocID = Convert.ToInt32(dr["RevLocID"].ToString()),
                    Amount = Convert.ToDecimal(dr["Amount"].ToString())
                };
                patientDetail.Add(patDetail);

            }
            return patientDetail.ToArray();
        }

        #endregion

        /// <summary>
        /// Fills catgrpname with the sub-categories of the selected category. While catname still
        /// shows its prompt, TryParse fails and category id 0 is sent to the service instead.
        /// </summary>
        private void BindType()
        {
            bool exceptionIsNotEmpty = false;
            try
            {
                int refId = 0;
                bool isParsable = int.TryParse(catname.SelectedValue, out refId);

                var requestData = new RevCatTypeSetup()
                {
                    CategoryId = refId,
                    MinId = Convert.ToInt32(Session["MinID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                };

                RevCatTypeSetupServices services = new RevCatTypeSetupServices();
                var paymentReceipts = services.RevenueCatTypeSetupDetails_List(requestData);

                catgrpname.DataSource = paymentReceipts;
                catgrpname.DataTextField = "CategoryType";
                catgrpname.DataValueField = "CategTypeID";
                catgrpname.DataBind();
                catgrpname.Items.Insert(0, (new ListItem("-- Select Sub Category Name --")));
            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex,
                    HttpContext.Current.Request.Url.ToString()));

                Console.WriteLine(ex.Message);
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Fills DdlLocal through usp_RevLocationBindUpdate from the revenue, category and
        /// sub-category picks. Each TryParse leaves 0 when its dropdown shows a prompt, so a partly
        /// made cascade queries with zeros instead of failing.
        /// </summary>
        private void BindLocation()
        {
            bool exceptionIsNotEmpty = false;
            try
            {
                bool isParsable;
                int refId;
                isParsable = Int32.TryParse(DdlRevName.SelectedValue, out refId);

                bool isParsed;
                int refIds;
                isParsed = Int32.TryParse(catname.SelectedValue, out refIds);

                bool isParseed;
                int refIdss;
                isParseed = Int32.TryParse(catgrpname.SelectedValue, out refIdss);

                SqlCommand cmd = new SqlCommand("[usp_RevLocationBindUpdate]")
                {
                    CommandType = CommandType.StoredProcedure
                };

                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                cmd.Parameters.AddWithValue("@RevenueID", Convert.ToInt32(refId));
                cmd.Parameters.AddWithValue("@catname", Convert.ToInt32(refIds));
                cmd.Parameters.AddWithValue("@catgrpname", Convert.ToInt32(refIdss));

                DataTable myTable = DbUtils.SqlSelect(cmd);
                DdlLocal.DataSource = myTable;
                DdlLocal.DataTextField = "LocationName";
                DdlLocal.DataValueField = "LocationID";
                DdlLocal.DataBind();
                DdlLocal.Items.Insert(0, (new ListItem("-- Select Location Name --")));
            }
            catch (Exception ex)
            {
                // This catch does not set the flag, so a failure is mailed and written to the
                // console and the page carries on without the ~/Issues redirect the other binders
                // make.
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex,
                    HttpContext.Current.Request.Url.ToString()));

                Console.WriteLine(ex.Message);
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Service-based amount binding: it exits quietly while DdlLocal has no numeric value;
        /// otherwise it asks RevLocatSetupDetails_ListAmt for amounts and binds them to DdlAmount
        /// with RevLocID as value.
        /// </summary>
        private void BindAmount()
        {
            bool exceptionIsNotEmpty = false;
            try
            {
                int refId = 0;
                bool isParsable = int.TryParse(DdlLocal.SelectedValue, out refId);

                if (!isParsable)
                {
                    // Returning from inside the try skips the catch, and since the flag is still
                    // false no redirect follows.
                    return;
                }

                int refIdn = 0;
                bool isParsable2 = int.TryParse(DdlRevName.SelectedValue, out refIdn);


                int refIds = 0;
                bool isParsed = int.TryParse(catname.SelectedValue, out refIds);

                int refIdss = 0;
                bool isParseed = int.TryParse(catgrpname.SelectedValue, out refIdss);

                // RevLocId receives the location id parsed from DdlLocal. RevdespId and
                // RevCatTypeId use Convert.ToInt32 directly, so a prompt still selected in
                // DdlFreName or catgrpname throws and ends in the ~/Issues redirect.
                var requestData = new RevenueLocationSetupDetails()
                {
                    MinId = Convert.ToInt32(Session["MinID"]),
                    RevLocId = refId,
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                    RevdespId = Convert.ToInt32(DdlFreName.SelectedValue),
                    RevCatTypeId = Convert.ToInt32(catgrpname.SelectedValue),
                };

                RevLocSetUpDetailsServices services = new RevLocSetUpDetailsServices();
                var paymentReceipts = services.RevLocatSetupDetails_ListAmt(requestData);

                // No prompt is inserted, so the first amount becomes the selected item as soon as
                // the list binds.
                DdlAmount.DataSource = paymentReceipts;
                DdlAmount.DataTextField = "Amount";
                DdlAmount.DataValueField = "RevLocID";
                DdlAmount.DataBind();
            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex,
                    HttpContext.Current.Request.Url.ToString()));

                Console.WriteLine(ex.Message);
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Fills DdlFreName from usp_SelectFrequencyInterpret using the four picks above it. It
        /// returns early only when catname has no numeric value; other dropdowns still showing a
        /// prompt are sent as 0.
        /// </summary>
        private void BindFrequencyInterpret()
        {
            bool exceptionIsNotEmpty = false;
            try
            {
                int refId = 0;
                bool isParsable = int.TryParse(catname.SelectedValue, out refId);

                if (!isParsable)
                {
                    return;
                }


                bool isParsable2;
                int refIdt;
                isParsable2 = Int32.TryParse(DdlRevName.SelectedValue, out refIdt);


                bool isParsed;
                int refIds;
                isParsed = Int32.TryParse(catname.SelectedValue, out refIds);

                bool isParseed;
                int refIdss;
                isParseed = Int32.TryParse(catgrpname.SelectedValue, out refIdss);

                bool isParseds;
                int refIdsss;
                isParseds = Int32.TryParse(DdlLocal.SelectedValue, out refIdsss);

                SqlCommand cmd = new SqlCommand("[usp_SelectFrequencyInterpret]")
                {
                    CommandType = CommandType.StoredProcedure
                };

                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                cmd.Parameters.AddWithValue("@CategoryID", Convert.ToInt32(refIds));
                cmd.Parameters.AddWithValue("@CategTypeID", Convert.ToInt32(refIdss));
                cmd.Parameters.AddWithValue("@RevenueID", Convert.ToInt32(refIdt));
                cmd.Parameters.AddWithValue("@LocationID", Convert.ToInt32(refIdsss));
                DataTable myTable = DbUtils.SqlSelect(cmd);
                DdlFreName.DataSource = myTable;
                DdlFreName.DataTextField = "FrequencyInterpretation";
                DdlFreName.DataValueField = "RevdespID";
                DdlFreName.DataBind();
                DdlFreName.Items.Insert(0, (new ListItem("-- Select Frequency Name --")));
            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex,
                    HttpContext.Current.Request.Url.ToString()));

                Console.WriteLine(ex.Message);
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Alternative sub-category binder that reads RevenueCategrpDetails for the session's MinID
        /// with inline SQL and binds CategoryGrpName as text and CategTypeID as value into
        /// catgrpname. An empty result leaves catgrpname as it was and shows "Please make a valid
        /// selection" instead.
        /// </summary>
        public void BindRevenueSubCategory()
        {
            bool exceptionIsNotEmpty = false;
            try
            {
                string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                // _con is opened here when closed, but the query itself runs on cn below.
                if (_con.State == ConnectionState.Closed)
                {
                    _con.Open();
                }

                // MinID passes through Convert.ToInt32 before being concatenated, so a missing
                // session value becomes '0' in the query text.
                string query = @"SELECT * FROM RevenueCategrpDetails WHERE  MinID = '" + Convert.ToInt32(Session["MinID"]).ToString() + "' ";
                string sqlQuery = string.Format(query);

                using (SqlConnection cn = new SqlConnection(constr))
                {
                    using (SqlCommand cmd = new SqlCommand(sqlQuery, cn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        SqlDataAdapter sda = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        // Fill opens cn itself and returns the number of rows added; that count
                        // chooses between binding the list and showing the message.
                        var count = sda.Fill(dt);

                        if (count > 0)
                        {
                            {
                                this.catgrpname.DataSource = dt;
                                this.catgrpname.DataTextField = "CategoryGrpName";
                                this.catgrpname.DataValueField = "CategTypeID";
                                this.catgrpname.DataBind();
                            }
                            this.catgrpname.Items.Insert(0, new ListItem("-- Select Sub Category Name --"));
                        }
                        else
                        {
                            LblMsg.Text = "Please make a valid selection";
                            LblMsg.Visible = true;
                        }

                        if (cn.State == ConnectionState.Open)
                        {
                            cn.Close();
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex,
                    HttpContext.Current.Request.Url.ToString()));

                Console.WriteLine(ex.Message);
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Binds DdlLocal from VwRevLocNameBind for the session's MinID and institution, with no
        /// filter on revenue or category; an empty result shows the same selection message instead.
        /// </summary>
        public void BindLocationExist()
        {
            bool exceptionIsNotEmpty = false;
            try
            {
                string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                if (_con.State == ConnectionState.Closed)
                {
                    _con.Open();
                }
                string query = @"SELECT * FROM VwRevLocNameBind WHERE  MinID = '" + Convert.ToInt32(Session["MinID"]).ToString() + "' AND InstitutionCode = '" + Convert.ToInt32(Session["InstitutionCode"]).ToString() +"'";
                string sqlQuery = string.Format(query);

                using (SqlConnection cn = new SqlConnection(constr))
                {
                    using (SqlCommand cmd = new SqlCommand(sqlQuery, cn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        SqlDataAdapter sda = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        var count = sda.Fill(dt);

                        if (count > 0)
                        {
                            {
                                this.DdlLocal.DataSource = dt;
                                this.DdlLocal.DataTextField = "LocationName";
                                this.DdlLocal.DataValueField = "LocationID";
                                this.DdlLocal.DataBind();
                            }
                            this.DdlLocal.Items.Insert(0, new ListItem("-- Select Location Name --"));
                        }
                        else
                        {
                            LblMsg.Text = "Please make a valid selection";
                            LblMsg.Visible = true;
                        }

                        if (cn.State == ConnectionState.Open)
                        {
                            cn.Close();
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex,
                    HttpContext.Current.Request.Url.ToString()));

                Console.WriteLine(ex.Message);
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        #region [SqlCommands Way Subs]

        /// <summary>
        /// Binds DdlAmount from usp_RevAmountBindAmt using all five picks above it; DdlFreName's
        /// change handler uses this binder. It returns without binding while catname has no numeric
        /// value, and any other dropdown still showing a prompt is sent as 0.
        /// </summary>
        private void BindAmountReal()
        {
            bool exceptionIsNotEmpty = false;
            try
            {
                int refId = 0;
                bool isParsable = int.TryParse(catname.SelectedValue, out refId);

                if (!isParsable)
                {
                    return;
                }


                bool isParsable2;
                int refIdt;
                isParsable2 = Int32.TryParse(DdlRevName.SelectedValue, out refIdt);


                bool isParsed;
                int refIds;
                isParsed = Int32.TryParse(catname.SelectedValue, out refIds);

                bool isParseed;
                int refIdss;
                isParseed = Int32.TryParse(catgrpname.SelectedValue, out refIdss);

                bool isParseds;
                int refIdsss;
                isParseds = Int32.TryParse(DdlLocal.SelectedValue, out refIdsss);

                bool isParsedsd;
                int refIdssss;
                isParsedsd = Int32.TryParse(DdlFreName.SelectedValue, out refIdssss);

                SqlCommand cmd = new SqlCommand("[usp_RevAmountBindAmt]")
                {
                    CommandType = CommandType.StoredProcedure
                };

                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                cmd.Parameters.AddWithValue("@CategoryID", Convert.ToInt32(refIds));
                cmd.Parameters.AddWithValue("@CategTypeID", Convert.ToInt32(refIdss));
                cmd.Parameters.AddWithValue("@RevenueID", Convert.ToInt32(refIdt));
                cmd.Parameters.AddWithValue("@LocationID", Convert.ToInt32(refIdsss));
                // @FrequencyID receives DdlFreName's value, which is a RevdespID because the
                // frequency list binds RevdespID as its value field.
                cmd.Parameters.AddWithValue("@FrequencyID", Convert.ToInt32(refIdssss));

                DataTable myTable = StoreProcedureHandler.SqlSelect(cmd, Zaldetor.DataAccess.Utils.Constants.Conn);
                // Amount is the display text and RevLocID the value; with no prompt inserted, the
                // first amount is selected at once, and AmtMultiplyQtyResults reads that selected
                // text.
                DdlAmount.DataSource = myTable;
                DdlAmount.DataTextField = "Amount";
                DdlAmount.DataValueField = "RevLocID";
                DdlAmount.DataBind();
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                logger.Fatal($"Method: BindAmountReal; Page: AssPayerSetUp thrown an error - {ex.Message}");

                exceptionIsNotEmpty = true;

            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        #endregion

        /// <summary>
        /// Looks for non-deleted RevenuePayerSetup rows of the chosen agent under LblMinID's MinID.
        /// When any exist they replace the staging table in ViewState and are shown in
        /// GridViewPayer with an "already set up" message; otherwise the message is cleared and
        /// hidden.
        /// </summary>
        public void Checkagent()
        {
            bool exceptionIsNotEmpty = false;
            try
            {
                string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                _con.Open();
                string query = @"SELECT * FROM RevenuePayerSetup WHERE AgentID = @AgentID AND MinID = @MinID AND IsDeleted = 0";
                using (SqlConnection cn = new SqlConnection(constr))
                {
                    using (SqlCommand cmd = new SqlCommand(query, cn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        cmd.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                        cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                        SqlDataAdapter sda = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        var count = sda.Fill(dt);
                        if (count > 0)
                        {
                            // This swaps the staged table in ViewState for the rows of the query,
                            // so any later staging appends to a table shaped by the query's
                            // columns rather than by GetSetupPayerDataTable.
                            this.ViewState["SetupPayer_DB"] = dt;
                            GridViewPayer.DataSource = dt;
                            GridViewPayer.DataBind();
                            LblMsg.Text = "Tax Agent/Payer Has Already Been Setup";
                            LblMsg.Visible = true;
                        }

                        else
                        {
                            LblMsg.Text = "";
                            LblMsg.Visible = false;
                        }

                        cn.Close();
                    }
                }

            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                logger.Fatal($"Method: Checkagent; Page: AssPayerSetUp thrown an error - {ex.Message}");
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Walks the cascade from payer to frequency and returns at the first dropdown whose value
        /// converts to a positive number; Checkrevenue is called only when every one of them
        /// converts to zero or less and the amount value does too. Once DdlPayer holds, say, id 15
        /// the first check returns and nothing below it runs. Convert is used rather than TryParse,
        /// so a prompt value such as "-- Select Revenue Name --" throws here.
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
        /// Dropdown-based form of Checkrevenue: looks for a non-deleted RevenuePayerSetup row that
        /// matches all seven picked ids for the agent and MinID. A match disables the entry panels,
        /// shows the stored address and RevPayerID and hides the save buttons; no match hands over
        /// to Checkvalidatntogrid and then resets the cascade.
        /// </summary>
        private void CheckrevenueFormer()
        {
            bool exceptionIsNotEmpty = false;
            try
            {
                string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                _con.Open();
                string query =
                    @"SELECT * FROM RevenuePayerSetup WHERE AgentID = @AgentID AND RevenueID = @RevenueID AND CategoryID = @CategoryID AND CategTypeID = @CategTypeID AND LocationID = @LocationID AND RevdespID = @RevdespID AND RevLocID = @RevLocID AND MinID = @MinID AND   IsDeleted = 0 ";

                using (SqlConnection cn = new SqlConnection(constr))
                {
                    using (SqlCommand cmd = new SqlCommand(query, cn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        cmd.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                        cmd.Parameters.AddWithValue("@RevenueID", Convert.ToInt32(DdlRevName.SelectedValue));
                        cmd.Parameters.AddWithValue("@CategoryID", catname.SelectedValue);
                        cmd.Parameters.AddWithValue("@CategTypeID", catgrpname.SelectedValue);
                        cmd.Parameters.AddWithValue("@LocationID", DdlLocal.SelectedValue);
                        cmd.Parameters.AddWithValue("@RevdespID", DdlFreName.SelectedValue);
                        cmd.Parameters.AddWithValue("@RevLocID", DdlAmount.SelectedValue.Trim());
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]).ToString());
                        SqlDataAdapter sda = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        var count = sda.Fill(dt);

                        if (count > 0)
                        {
                            {
                                LblMsg.Text =
                                    "Selected setup combination already exist against this Payer, Please click on the 'Cancel Button' to see details.";
                                LblMsg.Visible = true;
                                // RegisterStartupScript ignores a second registration with the
                                // same type and key in one request, so with the shared key "alert"
                                // only the first popup script registered during a request is
                                // actually emitted.
                                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                lblBadMessage.Text = LblMsg.Text;
                                // Disabling both panels stops further picks, leaving the user to
                                // use Cancel as the message says.
                                this.PanelSetupPayer.Enabled = false;
                                this.PanelOdaSet.Enabled = false;
                                TxtLocAdd.Text =
                                    dt.Rows[0]["RevLocAddress"].ToString();
                                LblExitRevPayerID.Text =
                                    dt.Rows[0]["RevPayerID"].ToString();
                                BtnSave.Visible = false;
                                Btnbulk.Visible = false;
                                LblRevNameInter.Visible = true;
                                TxtlblNote.Text = string.Empty;
                            }
                        }
                        else
                        {
                            // Checkvalidatntogrid has to run before BindRevenue and the
                            // Items.Clear calls: the staging it may reach reads DdlRevName's
                            // selected text and value, which BindRevenue replaces with the prompt.
                            Checkvalidatntogrid();
                            Btnbulk.Visible = true;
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

                        cn.Close();
                    }
                }

            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                logger.Fatal($"Method: CheckrevenueFormer; Page: AssPayerSetUp thrown an error - {ex.Message}");
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Save-button entry point. It requires every pick to be present in the Hf* hidden fields,
        /// blocks a combination that already exists undeleted in RevenuePayerSetup for this agent
        /// and MinID, and otherwise passes to Checkvalidatntogrid, which may stage the line, before
        /// resetting the cascade for the next entry.
        /// </summary>
        private void Checkrevenue()
        {
            bool exceptionIsNotEmpty = false;
            
            try
            {
                
                // Each pick arrives as a text field (e.g. Hfcatname) and an id field (e.g.
                // HfcatnameValue); the id fields must be non-blank and a payer must be selected in
                // DdlPayer. Any gap shows a red message and the btnShowPopupBads popup and stops
                // before any query runs.
                if (string.IsNullOrWhiteSpace(HfRevNameValue.Value) || HfRevName.Value == null || DdlPayer.SelectedItem == null || string.IsNullOrWhiteSpace(DdlPayer.SelectedValue) || Hfcatname.Value == null 
                    || string.IsNullOrWhiteSpace(HfcatnameValue.Value) || Hfcatgrpname.Value == null || string.IsNullOrWhiteSpace(HfcatgrpnameValue.Value) 
                    || HfselectedDdlLocal.Value == null || string.IsNullOrWhiteSpace(HfselectedDdlLocalValue.Value) || HfDdlAmount.Value == null 
                    || string.IsNullOrWhiteSpace(HfDdlAmountValue.Value) || HfDdlFreName.Value == null || string.IsNullOrWhiteSpace(HfDdlFreNameValue.Value))
                {
                    LblMsg.Text = "Please ensure you've make all necessaries selection";
                    LblMsg.ForeColor = Color.Red;
                    LblMsg.Visible = true;

                    ClientScript.RegisterStartupScript(GetType(), "alert", "btnShowPopupBads();", true);
                    lblBadMessages.Text = LblMsg.Text;

                    return;
                }

                string valDateFrom = string.Empty;
                string valDateTo = string.Empty;
                valDateFrom = System.DateTime.Now.Year.ToString();
                var DateFrom = Convert.ToInt32(valDateFrom) - 1;
                valDateFrom = Convert.ToString(DateFrom);

                string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                _con.Open();
                string query =
                    @"SELECT * FROM RevenuePayerSetup WHERE AgentID = @AgentID AND RevenueID = @RevenueID AND CategoryID = @CategoryID AND CategTypeID = @CategTypeID AND LocationID = @LocationID AND RevdespID = @RevdespID AND RevLocID = @RevLocID AND MinID = @MinID AND IsDeleted = 0";

                using (SqlConnection cn = new SqlConnection(constr))
                {
                    using (SqlCommand cmd = new SqlCommand(query, cn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        cmd.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                        // RevenueID is converted to int; the other ids are sent as strings and SQL
                        // Server converts them when comparing with the columns.
                        cmd.Parameters.AddWithValue("@RevenueID", Convert.ToInt32(HfRevNameValue.Value));
                        cmd.Parameters.AddWithValue("@CategoryID", HfcatnameValue.Value);
                        cmd.Parameters.AddWithValue("@CategTypeID", HfcatgrpnameValue.Value);
                        cmd.Parameters.AddWithValue("@LocationID", HfselectedDdlLocalValue.Value);
                        cmd.Parameters.AddWithValue("@RevdespID", HfDdlFreNameValue.Value);
                        // @RevLocID takes the amount pick's id, because the amount list uses
                        // RevLocID as its value field.
                        cmd.Parameters.AddWithValue("@RevLocID", HfDdlAmountValue.Value.Trim());
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]).ToString());
                        SqlDataAdapter sda = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        var count = sda.Fill(dt);

                        if (count > 0)
                        {
                            LblMsg.Text =
                            "Selected setup combination already exist against this Payer, Please click on the 'Cancel Button' to see details.";
                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            this.PanelSetupPayer.Enabled = false;
                            this.PanelOdaSet.Enabled = false;
                            // The first matching row's address and RevPayerID are shown so the
                            // user can see which existing setup blocks the entry.
                            TxtLocAdd.Text =
                                dt.Rows[0]["RevLocAddress"].ToString();
                            LblExitRevPayerID.Text =
                                dt.Rows[0]["RevPayerID"].ToString();
                            BtnSave.Visible = false;
                            Btnbulk.Visible = false;
                            LblRevNameInter.Visible = true;
                            TxtlblNote.Text = string.Empty;
                        }
                        else
                        {
                            // As in CheckrevenueFormer, Checkvalidatntogrid runs before the reset
                            // because the staging it may reach still reads DdlRevName's current
                            // selection.
                            Checkvalidatntogrid();
                            Btnbulk.Visible = true;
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
                        cn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                logger.Fatal($"Method: Checkrevenue; Page: AssPayerSetUp thrown an error - {ex.Message}");
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
            _con.Close();
        }

        /// <summary>
        /// Looks up the revenue behind the selected DdlRevName entry through
        /// usp_AliasRevenueInterpret and shows its name and id, also keeping the id in
        /// Session["Lblrevnameidsess"]. An empty result makes Rows[0] throw, which the catch turns
        /// into the ~/Issues redirect.
        /// </summary>
        private void Interpreterevenuname()
        {
            bool exceptionIsNotEmpty = false;
            try
            {
                int refId = 0;
                bool isParsable = int.TryParse(DdlRevName.SelectedValue, out refId);

                if (!isParsable)
                {
                    return;
                }

                SqlCommand cmd = new SqlCommand("[usp_AliasRevenueInterpret]")
                {
                    CommandType = CommandType.StoredProcedure
                };

                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                // DdlRevName's value is passed as the procedure's @RevdespID parameter.
                cmd.Parameters.AddWithValue("@RevdespID", DdlRevName.SelectedValue);
                DataTable myTable = DbUtils.SqlSelect(cmd);
                LblRevNameInter.Text = myTable.Rows[0]["RevenueName"].ToString();
                LblRevNameInterID.Text = myTable.Rows[0]["RevenueID"].ToString();

                Session["Lblrevnameidsess"] = Convert.ToInt32(LblRevNameInterID.Text);
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                logger.Fatal($"Method: Interpreterevenuname; Page: AssPayerSetUp thrown an error - {ex.Message}");
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Thread.Sleep(10) blocks the request thread for ten milliseconds; categories are then
        /// bound for the new revenue, and Checkselcetion runs against the refreshed lists.
        /// </summary>
        protected void DdlRevName_SelectedIndexChanged(object sender, EventArgs e)
        {
            Thread.Sleep(10);

            BindCategory();
            Checkselcetion();
        }

        /// <summary>
        /// Builds a fresh, empty staging table each time it is read. Column names match the
        /// SqlBulkCopy mappings in CheckPayerAssessmentExistence and the DataTable.Select filters
        /// in Checkvalidatntogrid, so renaming a column means renaming it there too; RevPayerID and
        /// pk are the columns the bulk copy does not map.
        /// </summary>
        private DataTable GetSetupPayerDataTable
        {
            get
            {
                DataTable mTable = new DataTable { TableName = "SetupPayer_DB" };
                mTable.Columns.Add(new DataColumn("AgentName", typeof(string)));
                mTable.Columns.Add(new DataColumn("Alias", typeof(string)));
                mTable.Columns.Add(new DataColumn("RevenueName", typeof(string)));
                mTable.Columns.Add(new DataColumn("CategoryName", typeof(string)));
                mTable.Columns.Add(new DataColumn("CategoryType", typeof(string)));
                mTable.Columns.Add(new DataColumn("Location", typeof(string)));
                mTable.Columns.Add(new DataColumn("FileNumber", typeof(string)));
                mTable.Columns.Add(new DataColumn("RevLocAddress", typeof(string)));
                mTable.Columns.Add(new DataColumn("PhoneNO", typeof(string)));
                mTable.Columns.Add(new DataColumn("Email", typeof(string)));
                mTable.Columns.Add(new DataColumn("LiabilitiesComment", typeof(string)));
                mTable.Columns.Add(new DataColumn("LocationID", typeof(int)));
                mTable.Columns.Add(new DataColumn("AgentID", typeof(long)));
                mTable.Columns.Add(new DataColumn("AgentUTIN", typeof(string)));
                mTable.Columns.Add(new DataColumn("RevenueID", typeof(int)));
                mTable.Columns.Add(new DataColumn("CategoryID", typeof(int)));
                mTable.Columns.Add(new DataColumn("CategTypeID", typeof(string)));

                mTable.Columns.Add(new DataColumn("RevLocID", typeof(long)));
                mTable.Columns.Add(new DataColumn("Amount", typeof(decimal)));
                mTable.Columns.Add(new DataColumn("OriginalAmt", typeof(decimal)));
                // Quantity is an int column while staging assigns a decimal, which the column
                // converts on assignment; a TxtQty entry of "3" is stored as 3.
                mTable.Columns.Add(new DataColumn("Quantity", typeof(int)));
                mTable.Columns.Add(new DataColumn("UnpaidLiabilities", typeof(decimal)));

                mTable.Columns.Add(new DataColumn("TaxYearID", typeof(long)));
                mTable.Columns.Add(new DataColumn("TaxYear", typeof(string)));
                mTable.Columns.Add(new DataColumn("ModuleID", typeof(string)));
                mTable.Columns.Add(new DataColumn("Createdby", typeof(string)));
                mTable.Columns.Add(new DataColumn("CreatedByID", typeof(string)));
                mTable.Columns.Add(new DataColumn("MinID", typeof(string)));
                mTable.Columns.Add(new DataColumn("MaxApprovedCount", typeof(int)));
                mTable.Columns.Add(new DataColumn("RevPayerID", typeof(long)));
                mTable.Columns.Add(new DataColumn("RevdespID", typeof(long)));

                // The untyped "pk" column defaults to string and is the primary key, which lets
                // GridViewPayer_OnItemCommand find a staged row by the GUID stored in it.
                mTable.Columns.Add("pk");
                mTable.PrimaryKey = new DataColumn[] { mTable.Columns["pk"] };

                return mTable;
            }
        }
        /// <summary>
        /// Stores an empty staging table in ViewState and binds it so GridViewPayer starts with no
        /// rows; DataTable is serializable, which is what lets it travel in ViewState between
        /// postbacks.
        /// </summary>
        private void AddDefaultSetupPayerRecord()
        {
            DataTable tb = GetSetupPayerDataTable;

            this.ViewState["SetupPayer_DB"] = tb;
            GridViewPayer.DataSource = tb;
            GridViewPayer.DataBind();
        }

        /// <summary>
        /// Dropdown-based way of staging a line, reading picks from the dropdowns where
        /// AddNewSetupPayerRowToGrid reads the hidden fields. It does nothing when ViewState holds
        /// no staging table.
        /// </summary>
        private void AddNewSetupPayerRowToGridFormer()
        {
            bool exceptionIsNotEmpty = false;

            try
            {
                // If catgrpname or DdlFreName has no selected item, the reads of their
                // SelectedItem below throw and the catch redirects to ~/Issues.
                if (DdlPayer.SelectedItem == null || DdlRevName.SelectedItem == null || catname.SelectedItem == null ||
                    DdlLocal.SelectedItem == null || string.IsNullOrWhiteSpace(DdlPayer.SelectedValue) ||
                    string.IsNullOrWhiteSpace(DdlRevName.SelectedValue) || string.IsNullOrWhiteSpace(DdlAmount.SelectedValue) ||
                    string.IsNullOrWhiteSpace(DdlLocal.SelectedValue))
                {
                    LblMsg.Text = "Please ensure you've make all necessaries selection";
                    LblMsg.ForeColor = Color.Red;
                    LblMsg.Visible = true;
                    return;
                }

                DataTable tb = GetSetupPayerDataTable;
                // The chosen payer id is kept in Session["SelectedPayers"], which the trigger
                // buttons copy into Session["selcetedAssedPayaSession"].
                Session["SelectedPayers"] = Convert.ToInt64(DdlPayer.SelectedValue);
                if (this.ViewState["SetupPayer_DB"] != null)
                {
                    DataTable dt = (DataTable)this.ViewState["SetupPayer_DB"];
                    DataRow dr = null;

                    dr = dt.NewRow();
                    dr["AgentName"] = DdlPayer.SelectedItem.Text.Trim();
                    dr["Alias"] = DdlFreName.SelectedItem.Text.Trim();
                    dr["LiabilitiesComment"] = TxtlblNote.Text;
                    dr["RevenueName"] = DdlRevName.SelectedItem.Text.Trim();
                    dr["CategoryName"] = catname.SelectedItem.Text.Trim();
                    dr["CategoryType"] = string.IsNullOrEmpty(catgrpname.SelectedItem.Text.Trim())
                        ? (object)null
                        : Convert.ToString(catgrpname.SelectedItem.Text.Trim());
                    dr["Location"] = DdlLocal.SelectedItem.Text.Trim();
                    dr["FileNumber"] = TxbFileNo.Text.Trim();
                    string revidpayer = Guid.NewGuid().ToString();
                    dr["pk"] = Guid.NewGuid().ToString();
                    dr["RevLocAddress"] = TxtLocAdd.Text;
                    dr["LocationID"] = DdlLocal.SelectedValue.Trim();
                    dr["AgentID"] = DdlPayer.SelectedValue.Trim();
                    dr["RevenueID"] = Convert.ToInt32(DdlRevName.SelectedValue);
                    dr["CategoryID"] = string.IsNullOrEmpty(catname.SelectedValue) ? null : Convert.ToString(catname.SelectedValue);
                    dr["CategTypeID"] = string.IsNullOrEmpty(catgrpname.SelectedValue) ? null : Convert.ToString(catgrpname.SelectedValue);
                    dr["RevLocID"] = DdlAmount.SelectedValue.Trim();
                    // An empty quantity stores 1.
                    dr["Quantity"] = string.IsNullOrWhiteSpace(TxtQty.Text) ? 1 : Convert.ToDecimal(TxtQty.Text);
                    dr["ModuleID"] = Convert.ToInt32(LlbModuleID.Text.Trim());
                    dr["Createdby"] = Convert.ToString(Session["UserName"]);
                    dr["CreatedByID"] = Convert.ToInt32(Session["UserID"]);
                    dr["MinID"] = Convert.ToInt32(Session["MinID"]);
                    // MaxApprovedCount comes from Session["MaxAppConstant"] here, whereas
                    // AddNewSetupPayerRowToGrid takes it from LblPayerSetupApprovalCode.
                    dr["MaxApprovedCount"] = Convert.ToInt32(Session["MaxAppConstant"]);
                    dr["RevdespID"] = DdlFreName.SelectedValue.Trim();

                    // OriginalAmt is the selected amount option's text, Amount is HfAmtbyQuatity
                    // as posted, and UnpaidLiabilities is txtAmount; blank text in any of them
                    // stores 0.
                    dr["OriginalAmt"] = string.IsNullOrWhiteSpace(DdlAmount.SelectedItem.Text) ? 0 : Convert.ToDecimal(DdlAmount.SelectedItem.Text);
                    dr["Amount"] = string.IsNullOrWhiteSpace(HfAmtbyQuatity.Value) ? 0 : Convert.ToDecimal(HfAmtbyQuatity.Value);
                    dr["UnpaidLiabilities"] = string.IsNullOrWhiteSpace(txtAmount.Text) ? 0 : Convert.ToDecimal(txtAmount.Text);

                    dt.Rows.Add(dr);
                    this.ViewState["SetupPayer_DB"] = dt;
                    GridViewPayer.DataSource = dt;
                    GridViewPayer.DataBind();
                    Btnbulk.Visible = true;
                    LblMsg.Text = "";
                    LblRevNameInter.Text = string.Empty;
                    TxtQty.Text = string.Empty;
                }

            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex,
                    HttpContext.Current.Request.Url.ToString()));

                Console.WriteLine(ex.Message);
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Appends one staged line to the ViewState table and rebinds GridViewPayer, reading every
        /// pick except payer and revenue from the Hf* hidden fields. It is reached from
        /// DoDataBaseCheck and from CheckvalidatntogridFormer once their duplicate checks pass.
        /// </summary>
        private void AddNewSetupPayerRowToGrid()
        {
            // GetCurrentYearId runs first, outside the try, so LblAssCurYr and LblAssCurYrID hold
            // the current year and its TaxYearID before the row copies them; an exception there is
            // not caught by this method.
            GetCurrentYearId();
            bool exceptionIsNotEmpty = false;
            
            try
            {
                // Payer, revenue, location id and amount id must be present; a missing one shows a
                // red message and stages nothing.
                if (DdlPayer.SelectedItem == null || HfRevName.Value == null || Hfcatname.Value == null || HfselectedDdlLocal.Value == null 
                    || string.IsNullOrWhiteSpace(DdlPayer.SelectedValue) || string.IsNullOrWhiteSpace(HfRevNameValue.Value) || string.IsNullOrWhiteSpace(HfDdlAmountValue.Value)
                    || string.IsNullOrWhiteSpace(HfselectedDdlLocalValue.Value))
                {
                    LblMsg.Text = "Please ensure you've make all necessaries selection";
                    LblMsg.ForeColor = Color.Red;
                    LblMsg.Visible = true;
                    return;
                }

                DataTable tb = GetSetupPayerDataTable;
                Session["SelectedPayers"] = Convert.ToInt64(DdlPayer.SelectedValue);
                if (this.ViewState["SetupPayer_DB"] != null)
                {
                    DataTable dt = (DataTable)this.ViewState["SetupPayer_DB"];
                    DataRow dr = null;

                    dr = dt.NewRow();
                    // AgentName is stored upper-cased, while AgentID is DdlPayer's own value.
                    dr["AgentName"] = DdlPayer.SelectedItem.Text.Trim().ToUpper();
                    dr["Alias"] = HfDdlFreName.Value.Trim();
                    dr["LiabilitiesComment"] = TxtlblNote.Text;
                    // Revenue text and id still come from DdlRevName, so this must run before
                    // Checkrevenue rebinds that list with only the prompt.
                    dr["RevenueName"] = DdlRevName.SelectedItem.Text.Trim();
                    dr["CategoryName"] = Hfcatname.Value.Trim();
                    dr["CategoryType"] = string.IsNullOrEmpty(Hfcatgrpname.Value.Trim()) ? (object)null : Convert.ToString(Hfcatgrpname.Value.Trim());
                    dr["Location"] = HfselectedDdlLocal.Value.Trim();
                    dr["FileNumber"] = TxbFileNo.Text.Trim();
                    string revidpayer = Guid.NewGuid().ToString();
                    // A new GUID string fills "pk", giving every staged row a unique primary key
                    // for deletion from the grid.
                    dr["pk"] = Guid.NewGuid().ToString();
                    dr["RevLocAddress"] = TxtLocAdd.Text;
                    // Phone, email and UTIN come from the labels and hidden field that
                    // PayerDetails filled when the payer was chosen.
                    dr["PhoneNO"] = LblPhone.Text.Trim();
                    dr["Email"] = LblEmail.Text.Trim();
                    dr["LocationID"] = HfselectedDdlLocalValue.Value.Trim(); 
                    dr["AgentID"] = DdlPayer.SelectedValue.Trim();
                    dr["AgentUTIN"] = HfPayerUtin.Value.Trim();
                    dr["RevenueID"] = Convert.ToInt32(DdlRevName.SelectedValue);
                    dr["CategoryID"] = string.IsNullOrEmpty(HfcatnameValue.Value) ? null : Convert.ToString(HfcatnameValue.Value);
                    dr["CategTypeID"] = string.IsNullOrEmpty(HfcatgrpnameValue.Value) ? null : Convert.ToString(HfcatgrpnameValue.Value);

                    dr["RevLocID"] = HfDdlAmountValue.Value.Trim();
                    // A blank quantity stores 1; an entry of "4" stores 4.
                    dr["Quantity"] = string.IsNullOrWhiteSpace(TxtQty.Text) ? 1 : Convert.ToDecimal(TxtQty.Text);
                    // TaxYearID goes through Convert.ToInt64, so an empty LblAssCurYrID, which
                    // GetCurrentYearId leaves when no tax year row exists, throws and ends in
                    // ~/Issues.
                    dr["TaxYearID"] = Convert.ToInt64(LblAssCurYrID.Text.Trim());
                    dr["TaxYear"] = LblAssCurYr.Text;
                    dr["ModuleID"] = Convert.ToInt32(LlbModuleID.Text.Trim());
                    dr["Createdby"] = Convert.ToString(Session["UserName"]);
                    dr["CreatedByID"] = Convert.ToInt32(Session["UserID"]);
                    dr["MinID"] = Convert.ToInt32(Session["MinID"]);
                    // MaxApprovedCount is the payer-setup approval count read at first load;
                    // Label.Text is kept in view state by default, which carries it across
                    // postbacks.
                    dr["MaxApprovedCount"] = Convert.ToInt32(LblPayerSetupApprovalCode.Text);
                    dr["RevdespID"] = HfDdlFreNameValue.Value.Trim();

                    // OriginalAmt is the unit amount text from HfDdlAmount, Amount is
                    // HfAmtbyQuatity as posted, and UnpaidLiabilities is txtAmount; each blank
                    // value stores 0.
                    dr["OriginalAmt"] = string.IsNullOrWhiteSpace(HfDdlAmount.Value.Trim()) ? 0 : Convert.ToDecimal(HfDdlAmount.Value.Trim());
                    dr["Amount"] = string.IsNullOrWhiteSpace(HfAmtbyQuatity.Value) ? 0 : Convert.ToDecimal(HfAmtbyQuatity.Value);
                    dr["UnpaidLiabilities"] = string.IsNullOrWhiteSpace(txtAmount.Text) ? 0 : Convert.ToDecimal(txtAmount.Text);

                    dt.Rows.Add(dr);
                    // Writing the table back keeps the new row for the next postback, where the
                    // following Save appends after it.
                    this.ViewState["SetupPayer_DB"] = dt;
                    GridViewPayer.DataSource = dt;
                    GridViewPayer.DataBind();
                    Btnbulk.Visible = true;
                    LblMsg.Text = "";
                    LblRevNameInter.Text = string.Empty;
                    TxtQty.Text = string.Empty;
                }

            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex,
                    HttpContext.Current.Request.Url.ToString()));

                Console.WriteLine(ex.Message);
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// After a 10 ms pause, runs Checkselcetion and then binds the frequencies for the chosen
        /// location.
        /// </summary>
        protected void DdlLocal_SelectedIndexChanged(object sender, EventArgs e)
        {
            Thread.Sleep(10);

            Checkselcetion();
            BindFrequencyInterpret();
        }

        /// <summary>
        /// Save stages the current picks through Checkrevenue's chain; nothing is written to
        /// RevenuePayerSetup until the bulk button is used.
        /// </summary>
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            Checkrevenue();
        }

        /// <summary>
        /// Dropdown-based duplicate check for a new line. With staged rows present it compares the
        /// picks with the database and then with the staged table; with an empty staging table it
        /// stages the line at once; with no ViewState entry it does nothing.
        /// </summary>
        public void CheckvalidatntogridFormer()
        {
            bool exceptionIsNotEmpty = false;
            try
            {

                if (this.ViewState["SetupPayer_DB"] != null)
                {
                    DataTable dt = (DataTable)this.ViewState["SetupPayer_DB"];
                    if (dt.Rows.Count > 0)
                    {
                        if (DbConnection.Con.State == ConnectionState.Open)
                        {
                            DbConnection.Con.Close();
                        }
                        DbConnection.Con.Open();

                        string constr = DbConnection.Con.ConnectionString;

                        // Filter expression for DataTable.Select: AgentID and MinID are quoted and
                        // the numeric ids placed unquoted, giving e.g. AgentID = '15' AND
                        // RevenueID = 5 AND ... AND MinID = '4'.
                        string query =
                            @" AgentID = '" + DdlPayer.SelectedValue + "' AND RevenueID = {0} AND CategoryID = {1} AND CategTypeID = {2} AND LocationID = {3} AND RevdespID = {4} AND RevLocID = {5} AND MinID = '" + Convert.ToInt32(Session["MinID"]).ToString() + "'";
                        string sqlQuery = string.Format(query, Convert.ToInt32(DdlRevName.SelectedValue), catname.SelectedValue, catgrpname.SelectedValue, DdlLocal.SelectedValue, DdlFreName.SelectedValue, DdlAmount.SelectedValue.Trim());
                        string commandQuery =
                            @" AgentID = @AgentID AND RevenueID = @RevenueID AND CategoryID = @CategoryID AND CategTypeID = @CategTypeID AND LocationID = @LocationID AND RevdespID = @RevdespID AND RevLocID = @RevLocID AND MinID = @MinID";

                        using (SqlConnection cn = new SqlConnection(constr))
                        {
                            using (SqlCommand cmd = new SqlCommand(commandQuery, cn))
                            {
                                cmd.CommandType = CommandType.Text;
                                cmd.Connection = cn;
                                cmd.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                                cmd.Parameters.AddWithValue("@RevenueID", Convert.ToInt32(DdlRevName.SelectedValue));
                                cmd.Parameters.AddWithValue("@CategoryID", catname.SelectedValue);
                                cmd.Parameters.AddWithValue("@CategTypeID", catgrpname.SelectedValue);
                                cmd.Parameters.AddWithValue("@LocationID", DdlLocal.SelectedValue);
                                cmd.Parameters.AddWithValue("@RevdespID", DdlFreName.SelectedValue);
                                cmd.Parameters.AddWithValue("@RevLocID", DdlAmount.SelectedValue.Trim());
                                cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]).ToString());
                                SqlDataAdapter sda = new SqlDataAdapter(cmd);
                                DataTable myatable = new DataTable();
                                var counts = sda.Fill(myatable);

                                if (counts > 0)
                                {
                                    {
                                        LblMsg.Text =
                                            "Selected payer setup combination already exist in database, Please review your entries.";
                                        LblMsg.Visible = true;
                                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                        lblBadMessage.Text = LblMsg.Text;
                                        LblRevNameInter.Visible = true;
                                        TxtlblNote.Text = string.Empty;
                                        TxtQty.Text = string.Empty;
                                    }
                                }
                                else//select row from table
                                {
                                    // select from memory
                                    DataRow[] foundAuthorWithPhSettings = dt.Select(sqlQuery);

                                    if (foundAuthorWithPhSettings.Any())
                                    {
                                        LblMsg.Text = "Selected setup combination already been added to the gridview against this Payer, Please review your entries.";
                                        LblMsg.Visible = true;
                                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                        lblBadMessage.Text = LblMsg.Text;
                                        LblRevNameInter.Visible = true;
                                        TxtlblNote.Text = string.Empty;
                                        TxtQty.Text = string.Empty;
                                    }
                                    else
                                    {
                                        // No match in memory either, so the line is staged.
                                        AddNewSetupPayerRowToGrid();
                                    }
                                }

                                if (DbConnection.Con.State == ConnectionState.Open)
                                {
                                    DbConnection.Con.Close();
                                }
                            }

                        }
                    }
                    else
                    {
                        AddNewSetupPayerRowToGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                var logerror = ex.Output();
                logger.Fatal($"An Exception Error as occurred in an Application Url (AssPayerSetUp) with the following details : - {logerror}");

                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
               Response.Redirect("~/Issues");
           }
       }

       /// <summary>
       /// Hidden-field duplicate check against lines already staged. A staged row with the same
       /// agent, ids, unit amount, current tax year and MinID blocks the line with a popup;
       /// otherwise, and also when nothing is staged yet, DoDataBaseCheck checks the database and
       /// stages the line. Nothing happens when ViewState holds no staging table.
       /// </summary>
       private void Checkvalidatntogrid()
       {
            string getCurrYear = string.Empty;
            getCurrYear = System.DateTime.Now.Year.ToString();
            var getlastCurrYear = Convert.ToInt32(getCurrYear) - 1;
            bool exceptionIsNotEmpty = false;
            try
            {
                if (this.ViewState["SetupPayer_DB"] != null)
                {
                    DataTable dt = (DataTable)this.ViewState["SetupPayer_DB"];
                    if (dt.Rows.Count > 0)
                    {
                        // The filter is for DataTable.Select, not SQL Server. With agent 15,
                        // revenue 5, category 3, sub-category 7, location 2, frequency 9, amount
                        // id 40, unit amount 1500 and MinID 4 it reads AgentID = '15' AND
                        // RevenueID = 5 AND CategoryID = 3 AND CategTypeID = 7 AND LocationID = 2
                        // AND RevdespID = 9 AND RevLocID = 40 AND Amount = 1500 AND TaxYear =
                        // (current year) AND MinID = '4'.
                        string query =
                            @" AgentID = '" + DdlPayer.SelectedValue + "' AND RevenueID = {0} AND CategoryID = {1} AND CategTypeID = {2} AND LocationID = {3} AND RevdespID = {4} AND RevLocID = {5} AND Amount = {6} AND TaxYear = {7} AND MinID = '" + Convert.ToInt32(Session["MinID"]).ToString() + "'";
                        // A blank hidden id leaves an operand missing, such as "CategoryID =
                        // AND", which Select rejects with an exception that the catch turns into
                        // the ~/Issues redirect.
                        string sqlQuery = string.Format(query, Convert.ToInt32(HfRevNameValue.Value), HfcatnameValue.Value, HfcatgrpnameValue.Value, 
                            HfselectedDdlLocalValue.Value, HfDdlFreNameValue.Value, HfDdlAmountValue.Value.Trim(), HfDdlAmount.Value.Trim(), getCurrYear);

                        // select from memory
                        DataRow[] foundAuthorWithPhSettings = dt.Select(sqlQuery);

                        if (foundAuthorWithPhSettings.Any())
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
                        else
                        {
                            _con.Close();
                            DoDataBaseCheck();
                        }
                    }
                    else
                    {
                        _con.Close();
                        DoDataBaseCheck();
                    }
                }
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                var logerror = ex.Output();
                logger.Fatal($"An Exception Error as occurred in an Application Url (AssPayerSetUp) with the following details : - {logerror}");

                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
            _con.Close();
        }

        /// <summary>
        /// Final gate before staging: looks in RevenuePayerSetup for the agent's row with the
        /// picked RevLocID under this MinID in any of three flag combinations: not deleted, not
        /// disabled and not approved; deleted, not disabled and approved; or not deleted, disabled
        /// and approved. Any hit shows the "awaiting your checker's approval" message; no hit
        /// stages the line via AddNewSetupPayerRowToGrid.
        /// </summary>
        private void DoDataBaseCheck()
        {
            bool exceptionIsNotEmpty = false;
            try
            {
                string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                _con.Close();
                _con.Open();
                // LblMinID is refreshed from the session so the @MinID parameter below and the
                // later steps that read the label use the same value.
                LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
                string query = @"SELECT * FROM RevenuePayerSetup WHERE AgentID = @AgentID AND RevLocID = @RevLocID AND MinID = @MinID AND ((IsDeleted = 0 AND Disabled = 0 AND IsApproved = 0 ) OR (IsDeleted = 1 AND Disabled = 0 AND IsApproved = 1 ) OR (IsDeleted = 0 AND Disabled = 1 AND IsApproved = 1 ))";

                using (SqlConnection cn = new SqlConnection(constr))
                {
                    using (SqlCommand cmd = new SqlCommand(query, cn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        // AgentID goes through Convert.ToInt64, so a non-numeric payer value
                        // throws and the catch redirects to ~/Issues.
                        cmd.Parameters.AddWithValue("@AgentID", Convert.ToInt64(DdlPayer.SelectedValue));
                        cmd.Parameters.AddWithValue("@RevLocID", HfDdlAmountValue.Value.Trim());
                        cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                        SqlDataAdapter sda = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        var count = sda.Fill(dt);

                        if (count > 0)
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
                Console.WriteLine(ex.Message);

                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                var logerror = ex.Output();
                logger.Fatal($"An Exception Error as occurred in an Application Url (AssPayerSetUp) with the following details : - {logerror}");

                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Returns the agent's existing setup rows from uspRevenuePayerPreviousSetupInDb for the
        /// session MinID and also stores them in RevenuePayerPreviousSetupInDbs. After a failure it
        /// redirects and returns null.
        /// </summary>
        public DataTable RevenuePayerPreviousSetupInDb()
        {
            bool exceptionIsNotEmpty = false;
            try
            {
                int minId = Convert.ToInt32(Session["MinID"]);

                SqlCommand cmd = new SqlCommand("[uspRevenuePayerPreviousSetupInDb]")
                {
                    CommandType = CommandType.StoredProcedure
                };

                // The procedure's parameter is named @MinlID; stored-procedure parameter names
                // must match exactly, so this spelling cannot be changed on one side only.
                cmd.Parameters.AddWithValue("@MinlID", minId);
                cmd.Parameters.AddWithValue("@AgentId", Convert.ToInt64(DdlPayer.SelectedValue));
                DataTable revpayerlist = StoreProcedureHandler.SqlSelect(cmd, Zaldetor.DataAccess.Utils.Constants.Conn);

                RevenuePayerPreviousSetupInDbs = revpayerlist;

                return RevenuePayerPreviousSetupInDbs;
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                var logerror = ex.Output();
                logger.Fatal($"An Exception Error as occurred in an Application Url (AssPayerSetUp) with the following details : - {logerror}");
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
                return null;
            }

            return null;

        }

        /// <summary>
        /// Per-row check used by Bulk_Insert: builds a DataTable.Select filter from one staged
        /// row's ids, amount and the current year and searches the agent's existing setups for it.
        /// StatusId ends as 1 when there are no existing setups or none matches, -1 when one
        /// matches or when the staging table is empty, and keeps MessageClass's default when
        /// ViewState holds no table.
        /// </summary>
        private MessageClass DoFinalDataBaseCheckUpdated(string givenRevenueID, string givenCategoryID, string givenCategTypeID, string givenLocationID, string givenRevdespID, string givenRevlocId, string givenAmount)
        {
            MessageClass statusMessageClass = new MessageClass();
            string valDateFrom = string.Empty;
            string valDateTo = string.Empty;
            valDateFrom = System.DateTime.Now.Year.ToString();

            bool exceptionIsNotEmpty = false;
            try
            {
                if (this.ViewState["SetupPayer_DB"] != null)
                {
                    DataTable dt = (DataTable)this.ViewState["SetupPayer_DB"];
                    if (dt.Rows.Count > 0)
                    {
                        string query =
                            @" AgentID = '" + DdlPayer.SelectedValue + "' AND RevenueID = {0} AND CategoryID = {1} AND CategTypeID = {2} AND LocationID = {3} AND RevdespID = {4} AND RevLocID = {5} AND Amount = {6} AND TaxYear = {7} AND MinID = '" + Convert.ToInt32(Session["MinID"]).ToString() + "'";
                        // Every id except RevLocID passes through Convert.ToInt32, so an empty
                        // value, such as a row staged without a sub-category id, throws and ends
                        // in the ~/Issues redirect.
                        string sqlQuery = string.Format(query,
                            Convert.ToInt32(givenRevenueID.Trim()), Convert.ToInt32(givenCategoryID.Trim()),
                            Convert.ToInt32(givenCategTypeID.Trim()), Convert.ToInt32(givenLocationID.Trim()), 
                            Convert.ToInt32(givenRevdespID.Trim()), givenRevlocId.Trim(), givenAmount.Trim(), 
                            valDateFrom);

                        //check if database has this record

                        if (RevenuePayerPreviousSetupInDb().Rows.Count > 0)
                        {
                            // select from memory
                            DataRow[] foundAuthorWithPhSettings = RevenuePayerPreviousSetupInDb().Select(sqlQuery);

                            // The rows searched come from a second call to
                            // RevenuePayerPreviousSetupInDb made just above, after the first call
                            // checked the count, so the procedure runs twice per staged row.
                            if (foundAuthorWithPhSettings.Any())
                            {
                                LblMsg.Text =
                                    "Selected setup combination already been added to the system against this Payer, Please review your entries.";
                                LblMsg.Visible = true;
                                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                lblBadMessage.Text = LblMsg.Text;
                                LblRevNameInter.Visible = true;
                                TxtlblNote.Text = string.Empty;
                                TxtQty.Text = string.Empty;

                                statusMessageClass.StatusId = -1;
                            }
                            else
                            {
                                statusMessageClass.StatusId = 1;
                            }
                        }
                        else
                        {
                            statusMessageClass.StatusId = 1;
                        }


                    }
                    else
                    {
                        // An empty staging table is reported as a failure with its own message.
                        LblMsg.Text = "Please ensure you've made valid selections into the table below.";
                        LblMsg.Visible = true;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                        LblRevNameInter.Visible = true;
                        TxtlblNote.Text = string.Empty;
                        TxtQty.Text = string.Empty;

                        statusMessageClass.StatusId = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                var logerror = ex.Output();
                logger.Fatal($"An Exception Error as occurred in an Application Url (AssPayerSetUp) with the following details : - {logerror}");
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }

            return statusMessageClass;
        }

        /// <summary>
        /// Status-returning form of DoDataBaseCheck for a given RevLocID: -1 with the "awaiting
        /// approval or reversal approval" message when the agent already has that RevLocID in one
        /// of the three flag combinations, 1 otherwise.
        /// </summary>
        private MessageClass DoFinalDataBaseCheck(string givenRelocIds)
        {
            MessageClass statusMessageClass = new MessageClass();

            bool exceptionIsNotEmpty = false;
            try
            {
                string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                _con.Close();
                _con.Open();
                LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
                string query = @"SELECT * FROM RevenuePayerSetup WHERE AgentID = @AgentID AND RevLocID = @RevLocID AND MinID = @MinID AND ((IsDeleted = 0 AND Disabled = 0 AND IsApproved = 0 ) OR (IsDeleted = 1 AND Disabled = 0 AND IsApproved = 1 ) OR (IsDeleted = 0 AND Disabled = 1 AND IsApproved = 1 ))";

                using (SqlConnection cn = new SqlConnection(constr))
                {
                    using (SqlCommand cmd = new SqlCommand(query, cn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        cmd.Parameters.AddWithValue("@AgentID", Convert.ToInt64(DdlPayer.SelectedValue));
                        cmd.Parameters.AddWithValue("@RevLocID", givenRelocIds.Trim());
                        cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                        SqlDataAdapter sda = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        var count = sda.Fill(dt);

                        if (count > 0)
                        {
                            LblMsg.Text = "Payer has already been setup previously and awaiting your checker's approval or checkers reversal approval.";
                            LblMsg.Visible = true;
                            LblEditMsg.Text = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            _con.Close();

                            statusMessageClass.StatusId = -1;
                            statusMessageClass.StatusMessage = LblMsg.Text;

                            // Returning inside the using blocks still disposes cmd and cn.
                            return statusMessageClass;
                        }

                        statusMessageClass.StatusId = 1;
                        cn.Close();
                        _con.Close();
                        _con.Close();
                        cn.Close();
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                logger.Fatal($"Method:CheckCombinationOnGrid, Page: ReAssessPayer - thrown an error - {ex.Message}");
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }

            return statusMessageClass;
        }

        /// <summary>
        /// Runs usp_RevisedRevenuePayerSetup for the chosen agent, institution, MinID and user on
        /// the page's _con. A non-numeric payer value is sent as agent 0.
        /// </summary>
        private void RevisedPayerAssessed()
        {
            bool exceptionIsNotEmpty = false;

            long DdlPayerID = 0;
            bool refIdP = Int64.TryParse(DdlPayer.SelectedValue, out DdlPayerID);

            int lblInstInID = Convert.ToInt32(Session["InstitutionCode"]);
            int lblMiniIDD = Convert.ToInt32(Session["MinID"]);

            try
            {
                DataTable myTable = new DataTable();

                if (this._con.State == ConnectionState.Closed)
                {
                    this._con.Open();
                }
                SqlCommand cmd = new SqlCommand("[usp_RevisedRevenuePayerSetup]", this._con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@AgentID", DdlPayerID));
                cmd.Parameters.Add(new SqlParameter("@InstitutionCode", lblInstInID));
                cmd.Parameters.Add(new SqlParameter("@MinID", lblMiniIDD));
                cmd.Parameters.Add(new SqlParameter("@Createdby", Convert.ToString(Session["UserName"])));
                
                cmd.Connection = this._con;
                cmd.ExecuteNonQuery();

            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));

                Console.WriteLine(ex.Message);

                exceptionIsNotEmpty = true;
            }

            finally
            {
                // Closes _con whether ExecuteNonQuery succeeded or threw.
                if (this._con.State != ConnectionState.Closed)
                {
                    this._con.Close();
                }
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Looks up the approved RevenuePayerSetup row whose RevPayerID is in
        /// Session["revPayerId"], not deleted or deleted but not disabled, and sets LblMsg to one
        /// of two messages depending on whether it exists. There is no try block, so a missing
        /// session value makes ToString throw to the caller.
        /// </summary>
        public void DoFurtherSetupCheck()
        {
             string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                _con.Open();
                LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();

                string query = @"SELECT * FROM RevenuePayerSetup WHERE RevPayerID = @RevPayerID AND MinID = @MinID AND IsApproved = 1 AND (IsDeleted = 0 OR (IsDeleted = 1 AND Disabled = 0 ))";

                using (SqlConnection cn = new SqlConnection(constr))
                {
                    using (SqlCommand cmd = new SqlCommand(query, cn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        cmd.Parameters.AddWithValue("@RevPayerID", Session["revPayerId"].ToString());
                        cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                        SqlDataAdapter sda = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        var count = sda.Fill(dt);

                        if (count > 0)
                        {
                            LblMsg.Text = "Payer has already been setup previously, awaiting your checker's approval.";
                            LblMsg.Visible = true;
                            LblEditMsg.Text = string.Empty;

                        }
                        else
                        {
                            cn.Close();
                            _con.Close();
                            LblMsg.Text = "Opps! Something went wrong, please go back and try again.";
                            LblMsg.Visible = true;
                            LblEditMsg.Text = string.Empty;
                        }

                    _con.Close();
                   cn.Close();

                }
            }

        }

        /// <summary>
        /// Runs DoFinalDataBaseCheckUpdated for each staged row, stopping at the first row whose
        /// StatusId is not 1; only when the result reports success does it go on to
        /// CheckPayerAssessmentExistence, which saves the rows and creates the assessment. With no
        /// ViewState table it returns a default MessageClass.
        /// </summary>
        private MessageClass Bulk_Insert()
        {
            MessageClass statusMessageClass = new MessageClass();
            bool exceptionIsNotEmpty = false;
            
            if (this.ViewState["SetupPayer_DB"] != null)
            {
                DataTable dt = (DataTable)this.ViewState["SetupPayer_DB"];
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow rowed in dt.Rows)
                    {
                        string revenueid = rowed["RevenueID"].ToString();
                        string cateid = rowed["CategoryID"].ToString();
                        string cateTypeid = rowed["CategTypeID"].ToString();
                        string locationid = rowed["LocationID"].ToString();
                        string revdespid = rowed["RevdespID"].ToString();
                        string revlocid = rowed["RevLocID"].ToString();
                        string revamnt = rowed["Amount"].ToString();

                       statusMessageClass = this.DoFinalDataBaseCheckUpdated(revenueid, cateid, cateTypeid,
                       locationid, revdespid, revlocid, revamnt);
                       // The loop keeps one result, so the status tested below belongs to the
                       // first failing row or, when all rows pass, to the last row.
                       if (statusMessageClass.StatusId != 1) break;
                    }

                    // An unsuccessful check is returned as it is; DoFinalDataBaseCheckUpdated has
                    // already shown its own message.
                    if (!statusMessageClass.IsSuccessful)
                    {
                        return statusMessageClass;
                    }
                    else if (statusMessageClass.IsSuccessful && statusMessageClass.StatusId == 1)
                    {
                        //insert into assess repository table
                        statusMessageClass = CheckPayerAssessmentExistence();

                        if (statusMessageClass.IsSuccessful)
                        {
                            statusMessageClass.StatusId = 1;
                            statusMessageClass.StatusMessage = "Payer setup and assessed Successfully.";
                            // If CheckPayerAssessmentExistence or its callees already registered a
                            // popup under the "alert" key in this request, this ShowPopupGud
                            // registration is ignored.
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                            LblGudMsg.Text = statusMessageClass.StatusMessage;
                            Session["GudPayaresponsemessage"] = statusMessageClass.StatusMessage;

                            TxtlblNote.Text = string.Empty;
                        }
                        else
                        {
                            statusMessageClass.StatusId = -1;
                            statusMessageClass.StatusMessage = "Payer assessment not successfully setup, please try again.";
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = statusMessageClass.StatusMessage;
                        }
                    }

                    else
                    {
                        LblMsg.Text =
                            "Selected setup combination already been added to the gridview as well in the application database against this Payer, Please review your entries.";
                        LblMsg.Visible = true;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                        LblRevNameInter.Visible = true;
                        TxtlblNote.Text = string.Empty;
                        TxtQty.Text = string.Empty;

                        statusMessageClass.StatusId = -1;
                    }
                }
                else
                {
                    statusMessageClass.StatusId = -1;
                    // With no earlier message the text reads "No record to save :: . Please review
                    // your entries."
                    statusMessageClass.StatusMessage = "No record to save :: " + statusMessageClass.StatusMessage + ". Please review your entries.";
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = statusMessageClass.StatusMessage;
                }
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }

            return statusMessageClass;
        }

        /// <summary>
        /// Save-all button: rejects an empty staging table, resolves the current tax year with
        /// GetCurrentYearId and then calls Bulk_Insert. Success locks and hides the entry controls
        /// and grids and stores the message in Session["Gudresponsemessage"].
        /// </summary>
        protected void Btnbulk_Click(object sender, EventArgs e)
        {
            bool exceptionIsNotEmpty = false;
            try
            {
                if (this.ViewState["SetupPayer_DB"] != null)
                {
                    DataTable dt = (DataTable)this.ViewState["SetupPayer_DB"];

                    if (dt.Rows.Count == 0)
                    {
                        LblMsg.Text =
                            "Oh Please ensure you have make all necessary selections.";
                        LblMsg.Visible = true;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                        return;
                    }

                    // GetCurrentYearId must run before Bulk_Insert because the year checks and the
                    // assessment read LblAssCurYr and LblAssCurYrID, which may still hold the
                    // previous year or nothing.
                    MessageClass messageClass = GetCurrentYearId();

                    if (messageClass.IsSuccessful)
                    {
                        messageClass = Bulk_Insert();
                        if (messageClass.IsSuccessful)
                        {
                            LblEditMsg.Text = messageClass.StatusMessage;
                            LblEditMsg.Visible = true;
                            LblEditMsg.ForeColor = Color.Red;

                            PlaceHolderGrid.Visible = false;
                            PlaceHoldaexist.Visible = false;
                            GridViewPayer.Visible = false;
                            PanelExist.Enabled = false;
                            this.GridViewAssRepos.Visible = false;
                            this.PlaceHoldaexist.EnableViewState = false;

                            // Binding null clears GridViewPayer's rows; the staging table itself
                            // was already set to null in ViewState after the bulk copy.
                            this.GridViewPayer.DataSource = null;
                            this.GridViewPayer.DataBind();

                            Btnbulk.Enabled = false;
                            this.PanelSetupPayer.Enabled = false;
                            BtnSave.Visible = false;
                            Btnbulk.Visible = false;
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
                    // A missing staging table means this visit has no staged lines, for instance
                    // after a completed save cleared the entry, so the user is sent to
                    // ~/PayerCreate to start again.
                    Response.Redirect("~/PayerCreate");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                var logerror = ex.Output();
                logger.Fatal($"An Exception Error as occurred in an Application Url (AssPayerSetUp) with the following details : - {logerror}");
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Sets LblAssCurYr to the current year and LblAssCurYrID to that year's TaxYearID from
        /// dbo.TaxYear. StatusId is 1 when the year exists and -1 with "Invalid assessment year"
        /// when it does not, in which case LblAssCurYrID keeps whatever text it had; there is no
        /// try block, so database failures propagate to the caller.
        /// </summary>
        private MessageClass GetCurrentYearId()
        {
            MessageClass statusMessageClass = new MessageClass();
            string constr = Zaldetor.DataAccess.Utils.Constants.Conn;
            string getCurrYear = string.Empty;
            getCurrYear = System.DateTime.Now.Year.ToString();
            var getlastCurrYear = Convert.ToInt32(getCurrYear) - 1;
            LblAssCurYr.Text = getCurrYear;

            DbConnection.CheckConnection();
            this._con.Close();
            this._con.Open();
            // The year comes from DateTime.Now.Year, so the value concatenated into the query is
            // always digits.
            string query = @"SELECT * FROM dbo.TaxYear WHERE TaxYear.Year = '" + getCurrYear + "'";

            using (SqlConnection cn = new SqlConnection(constr))
            {
                using (SqlCommand cmd = new SqlCommand(query, cn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = cn;
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    var count = sda.Fill(dt);

                    if (count > 0)
                    {
                        // Only the first matching row's TaxYearID is used.
                        LblAssCurYrID.Text = dt.Rows[0]["TaxYearID"].ToString();
                        statusMessageClass.StatusId = 1;
                    }
                    else
                    {
                        statusMessageClass.StatusMessage = "Invalid assessment year, Please try again.";
                        statusMessageClass.StatusId = -1;
                    }
                    cn.Close();
                }
            }

            DbConnection.CheckConnection();
            this._con.Close();

            return statusMessageClass;
        }
        /// <summary>
        /// Checks PayerAssessDetails for an assessment of the agent in the current TaxYearID, MinID
        /// and institution. Any row blocks with -1 and disables BtnSave; otherwise the decision
        /// passes to CheckasspayaAwaitingReversal. LblAssCurYrID must already hold a number, or
        /// Convert.ToInt32 throws and the page redirects.
        /// </summary>
        private MessageClass Checkasspayaexist()
        {
            MessageClass messageClass = new MessageClass();
            bool exceptionIsNotEmpty = false;
            try
            {

                if (DbConnection.Con.State == ConnectionState.Open)
                {
                    DbConnection.Con.Close();
                }

                _con.Close();
                if (DbConnection.Con.State == ConnectionState.Closed)
                {
                    DbConnection.Con.Open();
                }

                string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                string query = @"SELECT DISTINCT AgentID, AgentUTIN, IsDeleted, IsApproved, IsReversed, HarmRequest FROM dbo.PayerAssessDetails where AgentID = @AgentID AND TaxYearID = @TaxYearID AND MinID = @MinID AND InstitutionCode = @InstitutionCode ";

                using (SqlConnection cn = new SqlConnection(constr))
                {
                    using (SqlCommand cmd = new SqlCommand(query, cn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = cn;
                        cmd.Parameters.AddWithValue("@AgentID", Convert.ToInt64(DdlPayer.SelectedValue).ToString());
                        cmd.Parameters.AddWithValue("@TaxYearID", Convert.ToInt32(LblAssCurYrID.Text).ToString());
                        cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                        SqlDataAdapter sda = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        var count = sda.Fill(dt);

                        if (count > 0)
                        {
                            LblMsg.Text =
                                "Either tax payer already assessed for this year or awaiting your checker's approval. Please confirm.";
                            LblMsg.Visible = true;
                            BtnSave.Enabled = false;
                            messageClass.StatusId = -1;
                            messageClass.StatusMessage = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = messageClass.StatusMessage;
                        }
                        else
                        {
                            messageClass = CheckasspayaAwaitingReversal();
                        }
                        if (DbConnection.Con.State == ConnectionState.Open)
                        {
                            DbConnection.Con.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                messageClass.StatusMessage = ex.Message;
                messageClass.StatusId = -1;

                exceptionIsNotEmpty = true;
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                logger.Fatal($"Method:Checkasspayaexist; Page:AssPayerSetUp when trying to check if assessment already exist - {messageClass.StatusMessage}");
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }

            return messageClass;
        }

        /// <summary>
        /// Decides from the first row of the CheckPayerAssessmentExistence procedure whether the
        /// agent may be assessed for the current tax year, then bulk-copies the staged rows into
        /// dbo.RevenuePayerSetup and calls BindRevenuePayer to build the assessment. When the
        /// procedure returns no row, or a result other than one table, it goes straight to the
        /// copy.
        /// </summary>
        private MessageClass CheckPayerAssessmentExistence()
        {
            MessageClass messageClass = new MessageClass();
            
            bool exceptionIsNotEmpty = false;
            
            try
            {
                SqlCommand cmd = new SqlCommand("CheckPayerAssessmentExistence")
                {
                    CommandType = CommandType.StoredProcedure,
                };

                cmd.Parameters.AddWithValue("@InstitutionCode", Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Convert.ToInt32(Session["InstitutionCode"])));
                cmd.Parameters.AddWithValue("@AgentID", Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Convert.ToInt64(DdlPayer.SelectedValue)));
                cmd.Parameters.AddWithValue("@TaxYearID", Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Convert.ToInt32(LblAssCurYrID.Text)));
                cmd.Parameters.AddWithValue("@MinID", LblMinID.Text) ;
                DataSet IGrid = DbUtils.SqlSelectDataSet(cmd);

                // Exactly one table with at least one row leads to the flag checks; anything else,
                // including an empty result, takes the else branch that saves.
                if (IGrid.Tables.Count == 1 && IGrid.Tables[0].Rows.Count > 0)
                {
                    DataRow row = IGrid.Tables[0].Rows[0];

                    // The as casts give null when a column holds DBNull or a boxed value of
                    // another type, such as an int in AgentID; a null flag then fails every ==
                    // true and == false test below.
                    long? checkAgentID = row["AgentID"] as long?;
                    bool? checkIsDeleted = row["IsDeleted"] as bool?;
                    bool? checkIsApproved = row["IsApproved"] as bool?;
                    bool? checkIsReversed = row["IsReversed"] as bool?;
                    bool? checkHarmRequest = row["HarmRequest"] as bool?;
                    bool? checkReversalRequest = row["ReversalRequest"] as bool?;
                    // Both ids go through SessionNullChecker.ObjectToString so they compare as
                    // strings; a mismatch shows the "Payer ID and Information Mismatch" message.
                    if (Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(checkAgentID) == Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Convert.ToInt64(DdlPayer.SelectedValue)))
                    {
                        // The checks below are separate ifs rather than else-ifs: each matching
                        // one overwrites LblMsg and sets -1, and a later branch can replace that
                        // result again.
                        if (checkIsDeleted == false
                            && checkIsApproved == true
                            && checkReversalRequest == false
                            && checkIsReversed == false)
                        {
                            LblMsg.Text = "Payer already assessed for this year. Please check list of assessment to confirm.";
                            LblMsg.Visible = true;
                            BtnSave.Enabled = false;
                            messageClass.StatusId = -1;
                            messageClass.StatusMessage = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = messageClass.StatusMessage;
                        }

                        if (checkIsDeleted == false
                            && checkIsApproved == false
                            && checkReversalRequest == false
                            && checkIsReversed == false)
                        {
                            LblMsg.Text = "Payer already assessed for this year but awaiting your checker's approval. Please inform your checker.";
                            LblMsg.Visible = true;
                            BtnSave.Enabled = false;
                            messageClass.StatusId = -1;
                            messageClass.StatusMessage = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = messageClass.StatusMessage;
                        }

                        if ((checkIsDeleted == true || checkIsDeleted == false)
                            && checkIsApproved == true
                            && checkReversalRequest == true
                            && checkIsReversed == false)
                        {
                            LblMsg.Text = "Payer already assessed for this year but reversed and awaiting your checker's approval. Please inform your checker.";
                            LblMsg.Visible = true;
                            BtnSave.Enabled = false;
                            messageClass.StatusId = -1;
                            messageClass.StatusMessage = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = messageClass.StatusMessage;
                        }

                        // Only a deleted assessment row leads to saving. A row that also met the
                        // third check, with IsDeleted true, arrives here as well, and the save
                        // result replaces that -1.
                        if (checkIsDeleted == true)
                        {
                            try
                            {
                                DataTable dt = (DataTable)this.ViewState["SetupPayer_DB"];
                                if (dt.Rows.Count > 0)
                                {
                                    string constr = Zaldetor.DataAccess.Utils.Constants.Conn;
                                    using (SqlConnection con = new SqlConnection(constr))
                                    {
                                        con.Open();
                                        // SqlBulkCopy writes only mapped columns; the 30 mappings
                                        // below cover every staging column except "pk" and
                                        // "RevPayerID".
                                        SqlBulkCopy objbulk = new SqlBulkCopy(con);
                                        objbulk.DestinationTableName = "dbo.RevenuePayerSetup";

                                        //[Mapping DataTable Columns with SQL Database Table Column]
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
                                        // WriteToServer inserts all staged rows in one bulk
                                        // operation over con.
                                        objbulk.WriteToServer(dt);
                                        _con.Close();
                                        con.Close();

                                        // Clearing the ViewState entry stops the same rows being
                                        // copied again on a later postback; Btnbulk_Click then
                                        // finds no table and redirects to ~/PayerCreate.
                                        this.ViewState["SetupPayer_DB"] = null;

                                        messageClass.StatusId = 1;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                var logger = new LoggerConfiguration()
                                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                                    .CreateLogger();
                                var logerror = ex.Output();
                                logger.Fatal($"An Exception Error as occurred in an Application Url (AssPayerSetUp) with the following details : - {logerror}");
                                exceptionIsNotEmpty = true;
                            }

                            // BindRevenuePayer runs even if the copy above failed; its result
                            // replaces the copy's StatusId, while the flag set by a failed copy
                            // still causes the redirect at the end.
                            messageClass = BindRevenuePayer();

                            if (messageClass.IsSuccessful)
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
                                LblMsg.Text = "Payer setup successfully but " + messageClass.StatusMessage + ", please confirm and revert";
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
                    try
                    {

                        DataTable dt = (DataTable)this.ViewState["SetupPayer_DB"];
                        if (dt.Rows.Count > 0)
                        {
                            string constr = Zaldetor.DataAccess.Utils.Constants.Conn;
                            using (SqlConnection con = new SqlConnection(constr))
                            {
                                con.Open();
                                SqlBulkCopy objbulk = new SqlBulkCopy(con);
                                objbulk.DestinationTableName = "dbo.RevenuePayerSetup";

                                //[Mapping DataTable Columns with SQL Database Table Column]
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
                                objbulk.WriteToServer(dt);
                                _con.Close();
                                con.Close();

                                this.ViewState["SetupPayer_DB"] = null;

                                messageClass.StatusId = 1;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        var logger = new LoggerConfiguration()
                            .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                            .CreateLogger();
                        var logerror = ex.Output();
                        logger.Fatal($"An Exception Error as occurred in an Application Url (AssPayerSetUp) with the following details : - {logerror}");
                        exceptionIsNotEmpty = true;
                    }

                    messageClass = BindRevenuePayer();

                    if (messageClass.IsSuccessful)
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
                        LblMsg.Text = "Payer setup successfully but " + messageClass.StatusMessage + ", please confirm and revert";
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                    }
                }
            }
            catch (SqlException ex)
            {
                // Only SqlException is caught here; other exceptions from the procedure call or
                // the flag checks propagate to Bulk_Insert and on to Btnbulk_Click's catch.
                messageClass.StatusMessage = ex.Message;
                messageClass.StatusId = -1;
                Console.Write(ex.Message);
                var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                        .CreateLogger();
                var logerror = ex.Output();
                logger.Fatal($"An Exception Error as occurred in an Application Url (AssPayerSetUp) with the following details : - {logerror}");
            }
            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }

            return messageClass;
        }

        /// <summary>
        /// Looks in AssessRepository for the agent's current-year record that is deleted, not
        /// reversed and has a reversal request. Such a record blocks with -1 and the "awaiting
        /// reversal approval" message; otherwise BindRevenuePayer builds the assessment and its
        /// result decides the message.
        /// </summary>
        private MessageClass CheckasspayaAwaitingReversal()
        {
            MessageClass messageClass = new MessageClass();
           
            bool exceptionIsNotEmpty = false;
            
            try
            {
                // cn is not in a using block; it is closed at the end of the try only when
                // execution reaches that point.
                SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
                if (cn.State == ConnectionState.Closed)
                {
                    cn.Open();
                }
                string query = @"SELECT * FROM AssessRepository where AgentID = @AgentID AND TaxYearID = @TaxYearID AND MinID = @MinID AND InstitutionCode = @InstitutionCode AND IsDeleted = 1 AND IsReversed = 0 AND ReversalRequest = 1";
                SqlCommand cmd = new SqlCommand(query, cn);
                cmd.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                cmd.Parameters.AddWithValue("@TaxYearID", Convert.ToInt32(LblAssCurYrID.Text).ToString());
                cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                SqlDataAdapter sda = new SqlDataAdapter(cmd);
                DataTable dt = new DataTable();
                var count = sda.Fill(dt);
                if (count > 0)
                {
                    LblMsg.Text = "Tax Payer already assessed but reversed, thus; Awaiting reversal approval. Contact your 'Checker'.";
                    LblMsg.Visible = true;
                    BtnSave.Enabled = false;
                    messageClass.StatusId = -1;
                    messageClass.StatusMessage = LblMsg.Text;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = messageClass.StatusMessage;
                }
                else
                {
                    messageClass = BindRevenuePayer();

                    if (messageClass.IsSuccessful)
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
                if (cn.State == ConnectionState.Open)
                {
                    cn.Close();
                }

            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));

                Console.WriteLine(ex.Message);
                exceptionIsNotEmpty = true;
                messageClass.StatusMessage = ex.Message;
                messageClass.StatusId = -1;
                var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                        .CreateLogger();
                var logerror = ex.Output();
                logger.Fatal($"An Exception Error as occurred in an Application Url (AssPayerSetUp) with the following details : - {logerror}");
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }

            return messageClass;
        }

        /// <summary>
        /// Status-returning form of DoDataBaseCheck for the hidden amount id: -1 with a message
        /// when the agent already has that RevLocID in one of the three flag combinations, 1
        /// otherwise, without staging anything.
        /// </summary>
        private MessageClass DoFurtherDataBaseCheck()
        {
            MessageClass messageClass = new MessageClass();
            string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            _con.Close();
            _con.Open();
            LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
            string query = @"SELECT * FROM RevenuePayerSetup WHERE AgentID = @AgentID AND RevLocID = @RevLocID AND MinID = @MinID AND ((IsDeleted = 0 AND Disabled = 0 AND IsApproved = 0 ) OR (IsDeleted = 1 AND Disabled = 0 AND IsApproved = 1 ) OR (IsDeleted = 0 AND Disabled = 1 AND IsApproved = 1 ))";

            using (SqlConnection cn = new SqlConnection(constr))
            {
                using (SqlCommand cmd = new SqlCommand(query, cn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = cn;
                    cmd.Parameters.AddWithValue("@AgentID", Convert.ToInt64(DdlPayer.SelectedValue));
                    cmd.Parameters.AddWithValue("@RevLocID", HfDdlAmountValue.Value.Trim());
                    cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    var count = sda.Fill(dt);

                    if (count > 0)
                    {

                        LblMsg.Text = "Either payer has already been setup previously or awaiting your checker's approval.";

                        LblMsg.Visible = true;
                        LblEditMsg.Text = LblMsg.Text;

                        messageClass.StatusId = -1;
                        messageClass.StatusMessage = LblMsg.Text;

                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = messageClass.StatusMessage;
                        _con.Close();
                    }
                    else
                    {
                        messageClass.StatusId = 1;
                        cn.Close();
                        _con.Close();
                    }
                    _con.Close();
                    cn.Close();
                }
            }

            return messageClass;
        }

        /// <summary>
        /// Loads the agent's unapproved, undeleted fresh setups for the current year and MinID from
        /// VwRevenueFreshPayerSetup into the hidden GridViewAssRepos, totals amounts and unpaid
        /// liabilities into labels and the footer, then calls AutoFreshAssessed, which reads those
        /// rows and labels to create the assessment. When no row qualifies nothing is bound and a
        /// default MessageClass is returned.
        /// </summary>
        private MessageClass BindRevenuePayer()
        {

            #region
            //Get the current year
            string valDateFrom = string.Empty;
            string valDateTo = string.Empty;
            // The year is passed as text and matched against the view's TaxYear column.
            valDateFrom = System.DateTime.Now.Year.ToString();
            valDateFrom = Convert.ToString(valDateFrom);
            #endregion
      
            MessageClass messageClass = new MessageClass();

            bool exceptionIsNotEmpty = false;
            
            try
            {
                #region
                SqlConnection cn = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
                if (cn.State == ConnectionState.Closed)
                {
                    cn.Open();
                }

                #region
                //Check for Monthly frequency one time exemption
                string query_mon_test = @"SELECT * FROM VwRevenueFreshPayerSetup WHERE AgentID = @AgentID AND TaxYear = @TaxYear AND IsApproved = 0 AND IsDeleted = 0 AND MinID = @MinID AND (VwRevenueFreshPayerSetup.FrequencyID = 1)";

                // This first query only tests whether any qualifying row has FrequencyID 1; that
                // decides whether the rows bound below are those with FrequencyID 1 or 2, or those
                // with FrequencyID 2 or 3.
                SqlCommand cmd_q = new SqlCommand(query_mon_test, cn);
                cmd_q.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                cmd_q.Parameters.AddWithValue("@TaxYear", valDateFrom);
                cmd_q.Parameters.AddWithValue("@MinID", LblMinID.Text);
                SqlDataAdapter sda_q = new SqlDataAdapter(cmd_q);
                DataTable dtm = new DataTable();
                var countm = sda_q.Fill(dtm);

                if(countm > 0)
                {
                    //query Db
                    string query = @"SELECT * FROM VwRevenueFreshPayerSetup WHERE AgentID = @AgentID AND TaxYear = @TaxYear AND IsApproved = 0 AND IsDeleted = 0 AND MinID = @MinID AND (VwRevenueFreshPayerSetup.FrequencyID = 1 OR VwRevenueFreshPayerSetup.FrequencyID = 2)";

                    SqlCommand cmd = new SqlCommand(query, cn);
                    cmd.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                    cmd.Parameters.AddWithValue("@TaxYear", valDateFrom);
                    cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    var count = sda.Fill(dt);

                    // Both branches then do identical binding and totalling, so a change to one
                    // branch needs the same change in the other.
                    if (count > 0)
                    {
                        //Fill the Grid 
                        this.GridViewAssRepos.DataSource = dt;
                        this.GridViewAssRepos.DataBind();
                        // The grid is bound but hidden: it serves as the row source for
                        // AutoFreshAssessed rather than as display.
                        this.GridViewAssRepos.Visible = false;

                        // Field<decimal> throws on a DBNull Amount, which the catch turns into the
                        // ~/Issues redirect. For amounts 1000 and 500 the total is 1500, and N2
                        // formats it as 1,500.00 under an English culture.
                        decimal total = dt.AsEnumerable().Sum(row => row.Field<decimal>("Amount"));
                        this.GridViewAssRepos.FooterRow.Cells[1].Text = "Total Amount/UnPaid Liabilities";
                        this.GridViewAssRepos.FooterRow.Cells[1].HorizontalAlign = HorizontalAlign.Center;

                        this.GridViewAssRepos.FooterRow.Cells[3].HorizontalAlign = HorizontalAlign.Right;
                        this.GridViewAssRepos.FooterRow.Cells[3].Text = total.ToString("N2");
                        string strghs = total.ToString("N2");

                        LblTotal.Text = strghs;
                        // Session["currentamount"] keeps the formatted total of current amounts.
                        Session["currentamount"] = strghs;

                        LblTotalBalances.Text = strghs;

                        // foreach loop in the datatable rows
                        foreach (GridViewRow grdrws in GridViewAssRepos.Rows)
                        {
                            // Each row's lblAmountUnpaid text is parsed as a double and added to
                            // _total1; text that does not parse is skipped. Rows showing 200.00
                            // and 50.00 give 250, displayed as 250.00.
                            Label lblCatname = (Label)grdrws.Cells[4].FindControl("lblAmountUnpaid");

                            double value;
                            if (double.TryParse(lblCatname.Text.Trim(), out value))
                                this._total1 += value;
                        }
                        this.GridViewAssRepos.FooterRow.Cells[4].HorizontalAlign = HorizontalAlign.Right;
                        this.GridViewAssRepos.FooterRow.Cells[4].Text = _total1.ToString("N2");
                        string strg = _total1.ToString("N2");

                        LblTotalOutstanding.Text = strg;

                        // The N2 texts are read back with Convert.ToDecimal under the same
                        // culture, so the group separators parse; 250.00 outstanding plus 1,500.00
                        // current gives 1,750.00 in LblTotalBalances, which AutoFreshAssessed
                        // stores as the assessment Total.
                        decimal totalcurr = Convert.ToDecimal(LblTotalOutstanding.Text) + Convert.ToDecimal(LblTotal.Text);
                        decimal totalnews = Convert.ToDecimal(LblTotalOutstanding.Text) + Convert.ToDecimal(LblTotal.Text);
                        LblTotalBalances.Text = totalcurr.ToString("N2");

                        // AutoFreshAssessed reads the GridViewAssRepos rows and the total labels
                        // just set, so it must run after the binding and totalling above.
                        messageClass = AutoFreshAssessed();

                        if (messageClass.IsSuccessful)
                        {
                            LblMsg.Text = messageClass.StatusMessage;
                            Session["finalresponemsg"] = LblMsg.Text;
                            messageClass.StatusId = 1;
                            messageClass.StatusMessage = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                            LblGudMsg.Text = messageClass.StatusMessage;

                        }
                        else
                        {
                            messageClass.StatusId = -1;
                            LblMsg.Text = messageClass.StatusMessage;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                        }
                    }

                }
                else
                {
                    //query Db
                    string query = @"SELECT * FROM VwRevenueFreshPayerSetup WHERE AgentID = @AgentID AND TaxYear = @TaxYear AND IsApproved = 0 AND IsDeleted = 0 AND MinID = @MinID AND (VwRevenueFreshPayerSetup.FrequencyID = 2 OR VwRevenueFreshPayerSetup.FrequencyID = 3)";

                    // Runs when no qualifying row has FrequencyID 1; from here the steps repeat
                    // those of the other branch for FrequencyID 2 or 3.
                    SqlCommand cmd = new SqlCommand(query, cn);
                    cmd.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                    cmd.Parameters.AddWithValue("@TaxYear", valDateFrom);
                    cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    var count = sda.Fill(dt);

                    if (count > 0)
                    {
                        //Fill the Grid 
                        this.GridViewAssRepos.DataSource = dt;
                        this.GridViewAssRepos.DataBind();
                        this.GridViewAssRepos.Visible = false;

                        decimal total = dt.AsEnumerable().Sum(row => row.Field<decimal>("Amount"));
                        this.GridViewAssRepos.FooterRow.Cells[1].Text = "Total Amount/UnPaid Liabilities";
                        this.GridViewAssRepos.FooterRow.Cells[1].HorizontalAlign = HorizontalAlign.Center;

                        this.GridViewAssRepos.FooterRow.Cells[3].HorizontalAlign = HorizontalAlign.Right;
                        this.GridViewAssRepos.FooterRow.Cells[3].Text = total.ToString("N2");
                        string strt = total.ToString("N2");

                        LblTotal.Text = strt;
                        Session["currentamount"] = strt;

                        LblTotalBalances.Text = strt;

                        // foreach loop in the datatable rows
                        foreach (GridViewRow grdrwss in GridViewAssRepos.Rows)
                        {
                            Label lblCatname = (Label)grdrwss.Cells[4].FindControl("lblAmountUnpaid");

                            double value;
                            if (double.TryParse(lblCatname.Text.Trim(), out value))
                                this._total1 += value;
                        }
                        this.GridViewAssRepos.FooterRow.Cells[4].HorizontalAlign = HorizontalAlign.Right;
                        this.GridViewAssRepos.FooterRow.Cells[4].Text = _total1.ToString("N2");
                        string strgz = _total1.ToString("N2");

                        LblTotalOutstanding.Text = strgz;

                        decimal totalcurr = Convert.ToDecimal(LblTotalOutstanding.Text) + Convert.ToDecimal(LblTotal.Text);
                        decimal totalnews = Convert.ToDecimal(LblTotalOutstanding.Text) + Convert.ToDecimal(LblTotal.Text);
                        LblTotalBalances.Text = totalcurr.ToString("N2");

                        messageClass = AutoFreshAssessed();

                        if (messageClass.IsSuccessful)
                        {
                            LblMsg.Text = messageClass.StatusMessage;
                            Session["finalresponemsg"] = LblMsg.Text;
                            messageClass.StatusId = 1;
                            messageClass.StatusMessage = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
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
                #endregion

                if (cn.State == ConnectionState.Open)
                {
                    cn.Close();
                }

                #endregion
            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                var logerror = ex.Output();
                logger.Fatal($"An Exception Error as occurred in an Application Url (AssPayerSetUp) with the following details : - {logerror}");
                exceptionIsNotEmpty = true;
                messageClass.StatusMessage = ex.Message;
                messageClass.StatusId = -1;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }

            return messageClass;
        }

        /// <summary>
        /// Loads the chosen agent from usp_SelectedPayer_List and fills the UTIN hidden field,
        /// address, LGA, email, phone and business type, using "Not Provided" for an empty business
        /// type. Address, LGA, email and phone are also kept in session, where QuerryReturnStatus
        /// falls back to them; no row leaves every field as it was.
        /// </summary>
        private void PayerDetails()
        {
            bool exceptionIsNotEmpty = false;
            try
            {

                SqlCommand cmd = new SqlCommand("[usp_SelectedPayer_List]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                cmd.Parameters.AddWithValue("@AgentID", Convert.ToInt64(DdlPayer.SelectedValue));
                DataTable myTable = StoreProcedureHandler.SqlSelect(cmd, Zaldetor.DataAccess.Utils.Constants.Conn);
                Console.WriteLine(myTable);

                if (myTable.Rows.Count > 0)
                {
                    HfPayerUtin.Value = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(myTable.Rows[0]["AgentUTIN"]);
                    TxtLocAdd.Text = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(myTable.Rows[0]["PresentAddress"]);
                    LblgaId.Text = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(myTable.Rows[0]["LgaID"]);
                    LblEmail.Text = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(myTable.Rows[0]["Email"]);
                    LblPhone.Text = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(myTable.Rows[0]["PhoneNO"]);
                    txtBusTypeName.Text = string.IsNullOrEmpty(Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(myTable.Rows[0]["BusinessTypeName"])) ? "Not Provided" : Convert.ToString(Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(myTable.Rows[0]["BusinessTypeName"]));
                    Session["PresentAddress"] = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(myTable.Rows[0]["PresentAddress"]);
                    Session["LgaID"] = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(myTable.Rows[0]["LgaID"]);
                    Session["Email"] = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(myTable.Rows[0]["Email"]);
                    Session["PhoneNO"] = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(myTable.Rows[0]["PhoneNO"]);

                }
            }
            catch (Exception ex)
            {

                 Console.WriteLine(ex);

                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                var logerror = ex.Output();
                logger.Fatal($"An Exception Error as occurred in an Application Url (AssPayerSetUp) with the following details : - {logerror}");
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// QuerryReturnStatus Method - Checks for return status
        /// </summary>
        private MessageClass QuerryReturnStatus(string agentutin)
        {
            // Posts the UTIN and the session's StateID as merchant code to the payer service at
            // Configs.LocalizedPayerUrl and sets the address, LGA, email and phone fields. When
            // the service has no usable record, or the call fails, the fields take the session
            // copies PayerDetails stored; a blank UTIN returns a default MessageClass without
            // calling the service.
            bool exceptionIsNotEmpty = false;
            MessageClass statusMessageClass = new MessageClass();
            ResponseData<PayerValidationResponse> payerSetupStatus = new ResponseData<PayerValidationResponse>();

            if (string.IsNullOrWhiteSpace(agentutin))
           {
               return statusMessageClass;
           }
           // StateID is read before the try, so a missing session value throws to the caller
           // instead of being logged here.
           var mwamount = Session["StateID"].ToString();
           try
            {
                var client = new HttpServiceWrapper(Configs.LocalizedPayerUrl);
                var request = new FetchPayerInput
                {
                    MerchantCode = mwamount,
                    Utin = agentutin,
                };
                HttpResponseMessage response = client.PostToRemoteService("api/reg/fetchAgent/", request);
                // .Result waits synchronously for ReadAsAsync, blocking the request thread; the
                // body is read as a list and only its first element is used.
                var result = response.Content.ReadAsAsync<List<RegistrationInfoObjectResponse>>().Result.FirstOrDefault();
               
                if (result == null || !result.IsSuccessful || result.ResponseObject.PayerUtin == null || result.ResponseObject == null)
                {
                    statusMessageClass.StatusMessage = "Payer record not found";
                    statusMessageClass.StatusId = -1;
                    this.TxtLocAdd.Text = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["PresentAddress"]);
                    this.LblgaId.Text = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["LgaID"]);
                    this.LblEmail.Text = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["Email"]);
                    this.LblPhone.Text = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["PhoneNO"]);
                }
               else
                {
                    var LocationAdd = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["PresentAddress"]);
                    var LGAID = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["LgaID"]);
                    var Email = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["Email"]);
                    var PhoneNO = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["PhoneNO"]);
                   
                    // Each field takes payerSetupStatus.ResponseObject's value when that is
                    // non-empty, otherwise the session copy, or an empty string when that copy is
                    // null.
                    this.TxtLocAdd.Text = !string.IsNullOrEmpty(payerSetupStatus.ResponseObject.Address) ? payerSetupStatus.ResponseObject.Address : (LocationAdd ?? "");
                    this.LblgaId.Text = !string.IsNullOrEmpty(Convert.ToString(payerSetupStatus.ResponseObject.LgaId)) ? Convert.ToString(Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(payerSetupStatus.ResponseObject.LgaId)) : (LGAID ?? "");
                    this.LblEmail.Text = !string.IsNullOrEmpty(payerSetupStatus.ResponseObject.Email) ? Convert.ToString(Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(payerSetupStatus.ResponseObject.Email)) : (Email ?? "");
                    this.LblPhone.Text = !string.IsNullOrEmpty(payerSetupStatus.ResponseObject.Phone) ? Convert.ToString(Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(payerSetupStatus.ResponseObject.Phone)) : (PhoneNO ?? "");
                }
            }
            catch (Exception ex)
            {
                statusMessageClass.StatusMessage = ex.Message;
                statusMessageClass.StatusId = -1;
                // The wrapped text, prefixed "GetPayer Registration Service is Down -", is passed
                // to the mail job together with the original exception.
                Exception errormsg = new Exception("GetPayer Registration Service is Down - " + statusMessageClass.StatusMessage);

                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(), errormsg.ToString()));
                Console.WriteLine(ex);

                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                var logerror = ex.Output();
                logger.Fatal($"An Exception Error as occurred in an Application Url (AssPayerSetUp) with the following details : - {logerror}");
                exceptionIsNotEmpty = true;
                this.TxtLocAdd.Text = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["PresentAddress"]);
                this.LblgaId.Text = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["LgaID"]);
                this.LblEmail.Text = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["Email"]);
                this.LblPhone.Text = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["PhoneNO"]);
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }

            return statusMessageClass;
        }

        /// <summary>
        /// Accepts a payer only when its value parses as a long. A prompt selection shows LblMsg
        /// and locks both DdlPayer and DdlRevName; a valid payer locks DdlPayer, which keeps every
        /// staged line on one agent, opens DdlRevName and loads the payer's details.
        /// </summary>
        protected void DdlPayer_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool isParsableP;
            long refId;
            isParsableP = Int64.TryParse(DdlPayer.SelectedValue, out refId);

            if (!isParsableP)
            {
                LblMsg.Visible = true;
                DdlPayer.Enabled = false;
                DdlRevName.Enabled = false;
                return;
            }
            DdlPayer.Enabled = false;
            DdlRevName.Enabled = true;
            PayerDetails();

            // Convert.ToInt64 cannot fail here because TryParse has already succeeded on the same
            // value.
            Session["SelectedPayers"] = Convert.ToInt64(DdlPayer.SelectedValue);


            Checkselcetion();
        }

        /// <summary>
        /// After a 10 ms pause, binds the sub-categories for the chosen category and then runs
        /// Checkselcetion.
        /// </summary>
        protected void catname_SelectedIndexChanged(object sender, EventArgs e)
        {
            Thread.Sleep(10);

            BindType();
            Checkselcetion();
        }

        /// <summary>
        /// After a 10 ms pause, binds the locations for the chosen revenue, category and
        /// sub-category, then runs Checkselcetion.
        /// </summary>
        protected void catgrpname_SelectedIndexChanged(object sender, EventArgs e)
        {
            Thread.Sleep(10);


            BindLocation();
            Checkselcetion();
        }

        protected void GridViewPayer_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
        }

        /// <summary>
        /// Hides the tdOwner cell in data and alternating rows only; header and footer items keep
        /// it.
        /// </summary>
        private void rptAnimalPatients_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                HtmlGenericControl tdOwner = (HtmlGenericControl)e.Item.FindControl("tdOwner");
                tdOwner.Visible = false;
            }
        }

        /// <summary>
        /// Handles the repeater's "DeleteRow" command: the row's HiddenGenPk value is the GUID in
        /// the staging table's "pk" primary key, Rows.Find locates it and the grid is rebound
        /// without it. A key that is not found returns null, the Delete call then throws, and the
        /// page ends in ~/Issues.
        /// </summary>
        protected void GridViewPayer_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            bool exceptionIsNotEmpty = false;
            try
            {

                DataTable dt = (DataTable)this.ViewState["SetupPayer_DB"];
                if (e.CommandName == "DeleteRow")
                {
                    var gdpk = ((HiddenField)e.Item.FindControl("HiddenGenPk"))?.Value;

                    var dd = gdpk;
                    // DataRow.Delete removes a row still in the Added state outright and otherwise
                    // marks it Deleted; dt is the same instance held in ViewState, so the change
                    // is saved with the page.
                    dt.Rows.Find(gdpk).Delete();
                    GridViewPayer.DataSource = dt;
                    GridViewPayer.DataBind();
                }

            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs")
                    .CreateLogger();
                var logerror = ex.Output();
                logger.Fatal($"An Exception Error as occurred in an Application Url (AssPayerSetUp) with the following details : - {logerror}");
                exceptionIsNotEmpty = true;
            }

            if (exceptionIsNotEmpty)
            {
                Response.Redirect("~/Issues");
            }
        }


        /// <summary>
        /// Hides the edit message and the Return, bulk and Save buttons, shows the staging grid and
        /// LblMsg, and disables PanelSetupPayer.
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
        }


        /// <summary>
        /// Reads the first active SignatureId for the session institution into
        /// LblSignatureSettings, which AutoFreshAssessed converts to int; with no active signature
        /// the label keeps its text. It also sets LblAssCurYr to the previous year.
        /// </summary>
        private void GetSignatureSettings()
        {
            MessageClass messageClass = new MessageClass();
            string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

            string getCurrYear = string.Empty;
            getCurrYear = System.DateTime.Now.Year.ToString();
            var getlastCurrYear = Convert.ToInt32(getCurrYear) - 1;
            LblAssCurYr.Text = Convert.ToString(getlastCurrYear);

            DbConnection.CheckConnection();
            this._con.Close();
            this._con.Open();
            string query =
                @"SELECT DISTINCT SignatureId FROM dbo.SignatureSettings where InstitutionCode = '" + Convert.ToInt32(Session["InstitutionCode"]).ToString() + "' AND IsActive = 1";

            using (SqlConnection cn = new SqlConnection(constr))
            {
                using (SqlCommand cmd = new SqlCommand(query, cn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = cn;
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    var count = sda.Fill(dt);

                    if (count > 0)
                    {
                        LblSignatureSettings.Text = dt.Rows[0]["SignatureId"].ToString();
                        messageClass.StatusId = 1;
                    }
                    else
                    {
                        messageClass.StatusMessage = "Invalid assessment year, Please try again.";
                        messageClass.StatusId = -1;
                    }
                    cn.Close();
                }
            }

            DbConnection.CheckConnection();
            this._con.Close();
        }

        /// <summary>
        /// Reads AppApprovalCount for Configs.AssessmentApprovalCode and the session institution
        /// from dbo.MaxApprovalCount into LblAssessmentApprovalCode, the value AutoFreshAssessed
        /// stores as the assessment's MaxApprovedCount; it too sets LblAssCurYr to the previous
        /// year.
        /// </summary>
        private void GetAppMaxAssessmentApprovalCount()
        {
            MessageClass messageClass = new MessageClass();
            string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

            string getCurrYear = string.Empty;
            getCurrYear = System.DateTime.Now.Year.ToString();
            var getlastCurrYear = Convert.ToInt32(getCurrYear) - 1;
            LblAssCurYr.Text = Convert.ToString(getlastCurrYear);

            DbConnection.CheckConnection();
            this._con.Close();
            this._con.Open();
            string query =
                @"SELECT DISTINCT AppApprovalCode, AppApprovalCount FROM dbo.MaxApprovalCount where InstitutionCode = '" + Convert.ToInt32(Session["InstitutionCode"]).ToString() + "' AND AppApprovalCode = '" + Global.Configs.AssessmentApprovalCode + "'";

            using (SqlConnection cn = new SqlConnection(constr))
            {
                using (SqlCommand cmd = new SqlCommand(query, cn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = cn;
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    var count = sda.Fill(dt);

                    if (count > 0)
                    {
                        LblAssessmentApprovalCode.Text = dt.Rows[0]["AppApprovalCount"].ToString();
                        messageClass.StatusId = 1;
                    }
                    else
                    {
                        messageClass.StatusMessage = "Invalid assessment year, Please try again.";
                        messageClass.StatusId = -1;
                    }
                    cn.Close();
                }
            }

            DbConnection.CheckConnection();
            this._con.Close();
        }

        /// <summary>
        /// Same lookup for Configs.PayerSetupApprovalCode, filling LblPayerSetupApprovalCode, which
        /// each staged row stores as MaxApprovedCount; an empty result leaves the label unchanged.
        /// </summary>
        private void GetAppMaxPayerSetupApprovalCount()
        {
            MessageClass messageClass = new MessageClass();
            string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

            string getCurrYear = string.Empty;
            getCurrYear = System.DateTime.Now.Year.ToString();
            var getlastCurrYear = Convert.ToInt32(getCurrYear) - 1;
            LblAssCurYr.Text = Convert.ToString(getlastCurrYear);

            DbConnection.CheckConnection();
            this._con.Close();
            this._con.Open();
            string query =
                @"SELECT DISTINCT AppApprovalCode, AppApprovalCount FROM dbo.MaxApprovalCount where InstitutionCode = '" + Convert.ToInt32(Session["InstitutionCode"]).ToString() + "' AND AppApprovalCode = '" + Global.Configs.PayerSetupApprovalCode + "'";

            using (SqlConnection cn = new SqlConnection(constr))
            {
                using (SqlCommand cmd = new SqlCommand(query, cn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = cn;
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    var count = sda.Fill(dt);

                    if (count > 0)
                    {
                        LblPayerSetupApprovalCode.Text = dt.Rows[0]["AppApprovalCount"].ToString();
                        messageClass.StatusId = 1;
                    }
                    else
                    {
                        messageClass.StatusMessage = "Invalid assessment year, Please try again.";
                        messageClass.StatusId = -1;
                    }
                    cn.Close();
                }
            }

            DbConnection.CheckConnection();
            this._con.Close();
        }
        /// <summary>
        /// Builds one AssessRepository header and a detail table with one row per GridViewAssRepos
        /// row, then passes both to AssessRepository_BulkInsert. It depends on BindRevenuePayer
        /// having bound the grid and set LblTotal, LblTotalOutstanding and LblTotalBalances, and on
        /// GetCurrentYearId having set LblAssCurYr and LblAssCurYrID.
        /// </summary>
        private MessageClass AutoFreshAssessed()
        {
            MessageClass messageClass = new MessageClass();

            foreach (GridViewRow graf in GridViewAssRepos.Rows)
            {
                DataKey keyVu = GridViewAssRepos.DataKeys[graf.RowIndex];
                if (keyVu != null)
                {
                    // Each row's data key, used as the agent's UTIN, and its address and location
                    // labels go into session; later rows overwrite earlier ones, so the header
                    // receives the last row's values.
                    string agentutin = Convert.ToString(keyVu.Value);
                    Session["agentutinpay"] = agentutin;


                    Label Lblrevlocaddr = (Label)graf.FindControl("Lblrevlocaddrs");
                    var Lblrevlocaddr_v = Lblrevlocaddr.Text;
                    var Lblrevlocaddr_s = Lblrevlocaddr_v;
                    Session["revlocadresst"] = Lblrevlocaddr_s;

                    Label lblLocationName = (Label)graf.FindControl("LblLocationNames");
                    Session["LblLocationNames"] = lblLocationName.Text;
                }
            }


            AssessRepository myAssessRepository = new AssessRepository();
            RevenuePayerSetup myRevenuePayerSetup = new RevenuePayerSetup();

            bool refIdP;
            long refId;
            // A non-numeric payer value leaves AgentId as 0.
            refIdP = Int64.TryParse(DdlPayer.SelectedValue, out refId);

            string getLastString = string.Join<char>(string.Empty, LblAssCurYr.Text.Skip(2));

            // TaxYearId, TaxYear and Year come from labels that GetCurrentYearId set; Year is the
            // TaxYear text parsed as an int.
            myAssessRepository.TaxYearId = Convert.ToInt32(LblAssCurYrID.Text);
            myAssessRepository.TaxYear = LblAssCurYr.Text;
            myAssessRepository.AgentId = refId;
            myAssessRepository.AgentUtin = Session["agentutinpay"].ToString();
            myAssessRepository.AgentName = DdlPayer.SelectedItem.Text.Trim().ToUpper();
            myAssessRepository.PhoneNumber = LblPhone.Text.Trim();
            myAssessRepository.EmailAddress = LblEmail.Text.Trim();
            myAssessRepository.Year = Convert.ToInt32(LblAssCurYr.Text);
            // MaxApprovedCount and SignatureSettings are the label values read at first load; an
            // empty label makes Convert.ToInt32 throw, and this method has no try block.
            myAssessRepository.MaxApprovedCount = Convert.ToInt32(LblAssessmentApprovalCode.Text);
            myAssessRepository.SignatureSettings = Convert.ToInt32(LblSignatureSettings.Text);
            myAssessRepository.MinId = Convert.ToInt32(Session["MinID"]);
            myAssessRepository.InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
            myAssessRepository.Createdby = Convert.ToString(Session["UserName"]);
            myAssessRepository.CreatedById = Convert.ToInt32(Session["UserID"]);
            // Total is the overall balance, and TotalAmount and TotalUpaidLiabilities are its two
            // parts as computed in BindRevenuePayer.
            myAssessRepository.Total = Convert.ToDecimal(LblTotalBalances.Text);
            myAssessRepository.RevLocAddress = Session["revlocadresst"].ToString();
            myAssessRepository.TotalAmount = Convert.ToDecimal(LblTotal.Text);
            myAssessRepository.TotalUpaidLiabilities = Convert.ToDecimal(LblTotalOutstanding.Text);
            myAssessRepository.AsstLocation = Session["LblLocationNames"].ToString();
            myAssessRepository.MerchantCode = Convert.ToString(Session["StateID"]);

            PayerAssessDetails myPayerAssessDetails = new PayerAssessDetails()
            {
                MinId = Convert.ToInt32(Session["MinID"]),
                Createdby = Convert.ToString(Session["UserName"]),
                CreatedById = Convert.ToInt32(Session["UserID"])
            };
            DataTable dataTable = GetAssResposDetailsDataTable;

            foreach (GridViewRow typrfd in GridViewAssRepos.Rows)
            {
                // Detail rows take RevenueID from lblMyId, RevdespID from LblsrevlocID, RevPayerID
                // from LblRevPayerId and the amounts from lblamt and lblAmountUnpaid, so these
                // label ids must exist in the grid's row template.
                Label lblMyId = (Label)typrfd.FindControl("lblMyId");
                int refIds = Convert.ToInt32(lblMyId.Text);

                Label LblsrevlocID = (Label)typrfd.FindControl("LblsrevlocID");
                Label LblRevPayerId = (Label)typrfd.FindControl("LblRevPayerId");

                decimal amts = Convert.ToDecimal(((Label)typrfd.FindControl("lblamt")).Text);
                decimal amtauncpaidst = Convert.ToDecimal(((Label)typrfd.FindControl("lblAmountUnpaid")).Text);

                string lbrevnames = Convert.ToString(((Label)typrfd.FindControl("lblrevname")).Text);
                int revdepi = Convert.ToInt32(LblsrevlocID.Text);
                long revpayid = Convert.ToInt64(LblRevPayerId.Text);
                string lbaliasnames = Convert.ToString(((Label)typrfd.FindControl("lblAliasname")).Text);

                DataRow drsn = dataTable.NewRow();
                drsn["RevenueID"] = refIds;
                drsn["RevdespID"] = revdepi;
                drsn["RevPayerID"] = revpayid;
                drsn["RevenueName"] = lbrevnames;
                drsn["AliasName"] = lbaliasnames;
                drsn["Amount"] = amts;
                drsn["UnpaidLiabilities"] = amtauncpaidst;
                dataTable.Rows.Add(drsn);
            }

            AssessRepositoryService services = new AssessRepositoryService();
            // A non-null result with Status true counts as success, and its ErrMsg text becomes
            // the status message shown to the user.
            AssessRepository assessResult = services.AssessRepository_BulkInsert(myAssessRepository, dataTable);
            if (assessResult != null && assessResult.Status)
            {
                LblMsg.Text = assessResult.ErrMsg;
                LblMsg.Visible = true;
                LblMsg.ForeColor = Color.Red;
                // The grid is cleared in both outcomes, so its rows are not reused by a later step
                // in this request.
                GridViewAssRepos.DataSource = null;
                GridViewAssRepos.DataBind();
                BtnSave.Enabled = false;
                LblTotalBalances.Text = "";

                messageClass.StatusMessage = assessResult.ErrMsg;
                messageClass.StatusId = 1;
            }
            else
            {
                GridViewAssRepos.DataSource = null;
                GridViewAssRepos.DataBind();
                LblMsg.Text = assessResult.ErrMsg;
                messageClass.StatusMessage = LblMsg.Text;
                LblMsg.ForeColor = Color.Red;
                LblMsg.Visible = true;
                messageClass.StatusId = -1;
            }

            return messageClass;
        }

        /// <summary>
        /// Fresh, empty schema for the assessment detail rows; the column names are the ones
        /// AutoFreshAssessed fills and passes to AssessRepository_BulkInsert.
        /// </summary>
        private DataTable GetAssResposDetailsDataTable
        {
            get
            {
                DataTable mTable = new DataTable { TableName = "AssRepostoryTable" };
                mTable.Columns.Add(new DataColumn("RevenueID", typeof(int)));
                mTable.Columns.Add(new DataColumn("RevdespID", typeof(int)));
                mTable.Columns.Add(new DataColumn("RevPayerID", typeof(long)));
                mTable.Columns.Add(new DataColumn("RevenueName", typeof(string)));
                mTable.Columns.Add(new DataColumn("AliasName", typeof(string)));
                mTable.Columns.Add(new DataColumn("Amount", typeof(decimal)));
                mTable.Columns.Add(new DataColumn("UnpaidLiabilities", typeof(decimal)));

                return mTable;
            }
        }

        /// <summary>
        /// Sends one mapping record per GridViewAssRepos row with a data key to
        /// AutoAssMapPayer_BulkInsert, combining the row's revenue id and key with the payer's
        /// labels and session values.
        /// </summary>
        private MessageClass AutoAssMapPayer()
        {
            MessageClass messageClass = new MessageClass();
            bool refIdP;
            long refId;
            refIdP = Int64.TryParse(DdlPayer.SelectedValue, out refId);

            foreach (GridViewRow gr in GridViewAssRepos.Rows)
            {
                DataKey keyX = GridViewAssRepos.DataKeys[gr.RowIndex];
                if (keyX != null)
                {
                    string agentutin = Convert.ToString(keyX.Value);

                    Session["agentutinpays"] = agentutin;
                    Label lblMyIds = (Label)gr.FindControl("lblMyId");
                    int refIds = Convert.ToInt32(lblMyIds.Text);

                    // Coybustypecode takes the first eight bytes of a new GUID as an Int64, so its
                    // value is effectively random and may be negative.
                    long refIdm = BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0);
                    int? payertyferrs = null;
                    int tax;
                    // LgaId stays null unless LblgaId holds an integer.
                    if (int.TryParse(LblgaId.Text, out tax))
                    {
                        payertyferrs = tax;
                    }
                    AssessRepository mygnAssessRepository = new AssessRepository()
                    {
                        AgentId = Convert.ToInt64(refId),
                        AgentName = DdlPayer.SelectedItem.Text.Trim().ToUpper(),
                        AgentUtin = Session["agentutinpays"].ToString(),
                        LgaId = payertyferrs,
                        Email = Convert.ToString(LblEmail.Text),
                        Telephone = Convert.ToString(LblPhone.Text),
                        Address = Convert.ToString(TxtLocAdd.Text),
                        InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                        Coybustypecode = Convert.ToInt64(refIdm),
                        RevenueId = refIds,
                        Createdby = Convert.ToString(Session["UserName"]),
                        CreatedById = Convert.ToInt32(Session["UserID"]),
                        MinId = Convert.ToInt32(Session["MinID"]),

                        Mappedby = Convert.ToString(Session["UserName"]),
                        MappedbyId = Convert.ToInt32(Session["UserID"]),
                        MappedDate = System.DateTime.Now
                    };

                    AssessRepositoryService services = new AssessRepositoryService();
                    var paymentReceipt = services.AutoAssMapPayer_BulkInsert(mygnAssessRepository);

                    // StatusId becomes 1 after any successful row and is never set back, so a
                    // single success among failures still reports 1; StatusMessage ends as the
                    // last row's ErrMsg, or null when the service returned null.
                    if (paymentReceipt != null && paymentReceipt.Status)
                    {
                        messageClass.StatusId = 1;
                    }

                    messageClass.StatusMessage = paymentReceipt?.ErrMsg;

                }
            }
            return messageClass;
        }

        /// <summary>
        /// After the frequency changes, binds the amounts for the full cascade and recomputes the
        /// amount-times-quantity label from the first amount, which binding selects automatically.
        /// </summary>
        protected void DdlFreName_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            Thread.Sleep(10);


            Checkselcetion();
            BindAmountReal();
            AmtMultiplyQtyResults();
        }


        /// <summary>
        /// Registers an alert startup script through ScriptManager, keyed by title, so it also runs
        /// after partial-page postbacks; the message is placed inside alert('...') as given.
        /// </summary>
        private void MessageBox(string message, string title = "title")
        {
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), title, "alert('" + message + "');", true);
        }
        /// <summary>
        /// Shows msg through MessageBox under the key "Successful".
        /// </summary>
        public void SuccessfulMessage(string msg)
        {
            string vb = msg;
            string message = "window.onload = function(){ alert('";
            message += vb;
            message += "')};";
            MessageBox(vb, "Successful");
        }

        /// <summary>
        /// Shows msg through MessageBox under the key "UnSuccessful".
        /// </summary>
        public void UnsuccessfulMessage(string msg)
        {
            string msgl = msg;
            string message = "window.onload = function(){ alert('";
            message += msgl;
            message += "')};";
            MessageBox(msgl, "UnSuccessful");
        }

        /// <summary>
        /// Copies the chosen payer id into Session["selcetedAssedPayaSession"] before redirecting
        /// to ~/CreatePayer; the ?. yields null when no payer was ever chosen.
        /// </summary>
        protected void BtnTrigger_OnClick(object sender, EventArgs e)
        {
            var selpay = Session["SelectedPayers"]?.ToString();
            Session["selcetedAssedPayaSession"] = selpay;
            Response.Redirect("~/CreatePayer");
        }
        /// <summary>
        /// Redirects to ~/CreatePayer without copying the chosen payer.
        /// </summary>
        protected void BtntrigerReturn_OnClick(object sender, EventArgs e)
        {
            Response.Redirect("~/CreatePayer");
        }

        /// <summary>
        /// Shows amount times quantity in LblAmtbyQuatity with invariant formatting. The amount is
        /// DdlAmount's selected text, or HfDdlAmount when nothing is selected, and an empty TxtQty
        /// counts as 1; for amount 250 and quantity 4 the label reads 1000, and with the quantity
        /// blank it reads 250.
        /// </summary>
        private void AmtMultiplyQtyResults()
        {
            decimal num = 0;
            decimal test;
            if (TxtQty.Text == "")
            {
                test = 1;
                // Convert.ToDecimal reads the amount text under the current culture.
                num = Convert.ToDecimal(DdlAmount.SelectedItem?.Text ?? HfDdlAmount.Value) * Convert.ToInt32(test);
                LblAmtbyQuatity.Text = num.ToString(CultureInfo.InvariantCulture);
                return;
            }

            // The quantity goes through Convert.ToInt32, so a fractional entry such as "2.5"
            // throws a FormatException; there is no try block here.
            decimal test2 = (Convert.ToDecimal(DdlAmount.SelectedItem?.Text ?? HfDdlAmount.Value) * Convert.ToInt32(TxtQty.Text));
            LblAmtbyQuatity.Text = test2.ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Recomputes the product whenever the quantity text changes.
        /// </summary>
        protected void TxtQty_OnTextChanged(object sender, EventArgs e)
        {
            AmtMultiplyQtyResults();
        }

        /// <summary>
        /// Recomputes the product on demand with the current amount and quantity.
        /// </summary>
        protected void BtnSubPayment_OnClick(object sender, EventArgs e)
        {
            AmtMultiplyQtyResults();
        }
        /// <summary>
        /// Redirecting to ~/PayerCreate starts a fresh request, so this page's ViewState and any
        /// staged rows are dropped.
        /// </summary>
        protected void BtnReloadPage_OnClick(object sender, EventArgs e)
        {
            Response.Redirect("~/PayerCreate");
        }

        /// <summary>
        /// Stores the chosen payer id for the next page like BtnTrigger_OnClick but stays on this
        /// page.
        /// </summary>
        protected void BtnTriggers_OnClick(object sender, EventArgs e)
        {
            var selpay = Session["SelectedPayers"]?.ToString();
            Session["selcetedAssedPayaSession"] = selpay;
        }
    }
}
