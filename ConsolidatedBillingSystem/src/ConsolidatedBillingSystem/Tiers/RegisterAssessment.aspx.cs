/*
 * Runs a page where a signed-in user builds a manual assessment for one tax payer and then submits
 * it in one batch. On first load it checks the session, fills the payer list, creates an empty
 * line-item table kept in ViewState and looks up the current tax year. Choosing a payer loads the
 * payer's contact details, from a stored procedure and then from a remote registration service,
 * with session values as the fallback; it then loads the revenue list. Choosing a revenue loads
 * its categories and then their types. Save validates the choices and appends a line unless the
 * same combination is already listed, keeping a running total, and the bulk button sends the
 * header plus each repeater line to the assessment service.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;
using System.Data.SqlClient;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using Newtonsoft.Json;
using Serilog;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.ErrorLog;
using Hangfire;
using Zaldetor.Core.Entity;
using Zaldetor.Core.Common;
using Zaldetor.AppService.Apps;
using Zaldetor.DataAccess.Utils;
using Zaldetor.DataAccess.Entity;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RegisterAssessment : System.Web.UI.Page
    {
        /// <summary>
        /// One connection per page instance. Only GetCurrentYearId opens it, and OnUnload disposes
        /// it, which also closes it if it is still open.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        /// <summary>
        /// The setup below runs only on the first GET. On postbacks the drop-down lists, labels and
        /// the ViewState table keep their state, and rebinding them here would lose the user's
        /// selections.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack) 
                return;

            // A missing or empty UserName session value counts as not signed in. Convert.ToString
            // turns null into "", so both cases redirect.
            if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                Response.Redirect("~/AccessDenied");
                // The return stops setup from running if the redirect returns without ending the
                // request.
                return;
            }
            
            lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
            LblMinID.Text = Convert.ToString(Session["MinID"]);

            // The revenue list stays disabled until a payer is chosen, because
            // DdlPayer_OnSelectedIndexChanged binds and enables it. The existing-record
            // placeholder, the bulk button and the return button stay hidden until there is
            // something to show.
            BindPayer();
            DdlRevName.Enabled = false;
            PlaceHoldaexist.Visible = false;
            Btnbulk.Visible = false;
            BtnReturn.Visible = false;
            LlocAdd.Text = string.Empty;
            // Seeds ViewState["SetupPayer_DB"] with an empty table. CheckCombinationOnGrid does
            // nothing when that key is null, so this call must run before any line can be added.
            AddDefaultSetupPayerRecord();
            GetCurrentYearId();
            
            // The category panel's visibility depends on the session setup flag compared with the
            // configured value.
            EnablePanelCategorySection();
        }

        /// <summary>
        /// Disposing the shared connection here ties its lifetime to the page request.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            _con.Dispose();
            base.OnUnload(e);
        }

        protected void BtnAssedAddition_Click(object sender, EventArgs e)
        {
            string fisrtVal = "50";
            string SecondVal = "30";
            lblTotalAssAmt.Text = (fisrtVal + SecondVal).ToString();
        }
        /// <summary>
        /// Looks up the TaxYear row for the server's current calendar year. For example, in year
        /// 2031 it queries Year = '2031'. If a row is found, its TaxYearID goes into LblAssCurYrID.
        /// The input checks and the bulk insert both need that label, so when no row exists they
        /// cannot proceed. The returned status is 1 when found and -1 with a message when not.
        /// </summary>
        private MessageClass GetCurrentYearId()
        {
            MessageClass ms = new MessageClass();
            string connectionString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            //GetCurrentYear
            var currentYear = DateTime.Now.Year.ToString();
            LblAssCurYr.Text = currentYear;
            _con.Open();
            string str = "SELECT * FROM dbo.TaxYear WHERE TaxYear.Year = @Year";

            // The query itself runs on a separate connection opened and closed by the data adapter
            // inside this using block.
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand(str, con))
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.Connection = con;
                    cmd.Parameters.AddWithValue("@Year", currentYear);
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    DataTable dataTable = new DataTable();
                    // Fill returns the number of rows loaded, so any positive count means the year
                    // exists, and only the first row's ID is used.
                    int noofrow = sda.Fill(dataTable);
                    if (noofrow > 0)
                {
                        LblAssCurYrID.Text = dataTable.Rows[0]["TaxYearID"].ToString();
                        LblAssYear.Text = currentYear;
                        ms.StatusId = 1;
                }
                else
                {
                        ms.StatusMessage = "Invalid assessment year, Please try again.";
                        ms.StatusId = -1;
                    }
                    con.Close();
                    return ms;
            }
        }
        }

        /// <summary>
        /// Binds the revenue drop-down through the usp_BindRevenueForManualAsst stored procedure,
        /// scoped by the session's institution, MinID and user. A placeholder item is always put at
        /// index 0. Its value equals its text, so it fails the numeric parse that later handlers
        /// use to detect "nothing chosen".
        /// </summary>
        private void BindRevenue()
        {
            bool strike = false;
            try
            {
                // The command is created without a connection. DbUtils.SqlSelect is relied on to
                // attach one and execute it.
                SqlCommand cmd = new SqlCommand("[usp_BindRevenueForManualAsst]")  //Consolidated
                {
                    CommandType = System.Data.CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]));
                cmd.Parameters.AddWithValue("@UserId", Convert.ToInt32(Session["UserID"]));
                var reader = DbUtils.SqlSelect(cmd);
                // On a result flagged with errors, the list is bound to nothing, so the user sees
                // only the placeholder.
                if (reader.HasErrors)
                {
                    DdlRevName.DataSource = null;
                    DdlRevName.DataBind();
                    DdlRevName.Items.Insert(0, "-- Select Revenue Name --");
                    // Both branches keep the payer list disabled, which locks the payer once
                    // revenues are loaded for it.
                    DdlPayer.Enabled = false;
                }
                else
                {
                    DdlRevName.DataSource = reader;
                    DdlRevName.DataTextField = "RevenueName";
                    DdlRevName.DataValueField = "RevenueID";
                    DdlRevName.DataBind();
                    DdlRevName.Items.Insert(0, "-- Select Revenue Name --");
                    DdlPayer.Enabled = false;

                }
            }
            catch (Exception ex)
            {
                // The same failure pattern appears throughout the file. The error is written by
                // Serilog to the Logs table, an email job is queued with Hangfire using the
                // request URL, and a flag is set. The redirect to ~/Issues happens only after the
                // try/catch. Response.Redirect ends the request by throwing ThreadAbortException,
                // which the general catch would otherwise intercept.
                var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs").CreateLogger();
                logger.Fatal($"Store procedure to revenue name fail - {ex.Message}");
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url + ""));
                System.Console.WriteLine(ex.Message);
                strike = true;
            }

            // The redirect is outside the try block, for the reason given above.
            if (strike)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// A revenue change cascades into the category list, which in turn cascades into the
        /// category type list.
        /// </summary>
        protected void DdlRevName_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            System.Threading.Thread.Sleep(10);
            BindCategory();
        }

        /// <summary>
        /// Loads the categories for the selected revenue through RevCatTypeSetupServices, scoped by
        /// the session MinID and institution. If the selected value is not numeric, such as the
        /// placeholder, TryParse leaves revenueName at 0 and the service is queried with revenue 0.
        /// </summary>
        private void BindCategory()
        { bool strike = false;
            try
            {

                int.TryParse(DdlRevName.SelectedValue, out var revenueName);
                RevCatTypeSetup reg = new RevCatTypeSetup
                {

                    RevenueId = Convert.ToInt32(revenueName),
                    MinId = Convert.ToInt32(Session["MinID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"])
                };
                RevCatTypeSetupServices bll = new RevCatTypeSetupServices();
                var records = bll.ManualRevenueCatategory_Bind(reg);
                catname.DataSource = records;
                catname.DataTextField = "CategoryName";
                catname.DataValueField = "CategoryID";
                catname.DataBind();
                // Selecting the first category and calling its change handler directly binds the
                // type list immediately. Otherwise the types would stay stale until the user
                // changed the category.
                catname.SelectedIndex = 0;
                catname_OnSelectedIndexChanged(null, null);

            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs").CreateLogger();
                logger.Fatal($"Store procedure to bind category fail - {ex.Message}");
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url + ""));
                System.Console.WriteLine(ex.Message);
                strike = true;
            }

            if (strike)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Loads the category types for the selected category. As with revenue, a non-numeric
        /// selection becomes category 0. The first type is preselected, so
        /// AddNewSetupPayerRowToGrid reads a type without the user changing this list.
        /// </summary>
        private void BindType()
        { bool strike = false;
            try
            {

                int.TryParse(catname.SelectedValue, out var getname);
                RevCatTypeSetup reg = new RevCatTypeSetup
                {
                    CategoryId = getname,
                    MinId = Convert.ToInt32(Session["MinID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                };
                RevCatTypeSetupServices bll = new RevCatTypeSetupServices();
                var records = bll.ManualRevenueSubCatategory_Bind(reg);
                catgrpname.DataSource = records;
                catgrpname.DataTextField = "CategoryGrpName";
                catgrpname.DataValueField = "CategTypeID";
                catgrpname.DataBind();
                catgrpname.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs").CreateLogger();
                logger.Fatal($"Store procedure to bind category type fail - {ex.Message}");
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url + ""));
                System.Console.WriteLine(ex.Message);
                strike = true;
            }

            if (strike)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Fills the payer drop-down for the session's institution and MinID, with AgentName as
        /// text and AgentID as value, and puts a placeholder at index 0. That placeholder's value
        /// is its own text, so long.TryParse in the payer handlers rejects it.
        /// </summary>
        private void BindPayer()
        {
            bool strike = false;
            try
            {
                Payer payer = new Payer
                {
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                    MinId = Convert.ToInt32(Session["MinID"])
                };
                PayerServices assessRepository = new PayerServices();
                var rlt = assessRepository.AddendumPayer_ListByInstitution(payer);
                DdlPayer.DataSource = rlt;
                DdlPayer.DataTextField = "AgentName";
                DdlPayer.DataValueField = "AgentID";
                DdlPayer.DataBind();
                DdlPayer.Items.Insert(0, "-- Select Tax Payer --");
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs").CreateLogger();
                logger.Fatal($"Store procedure to bind payers fail - {ex.Message}");
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url + ""));
                System.Console.WriteLine(ex.Message);
                strike = true;
            }

            if (strike)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Fetches the selected payer's details through usp_BindAgentInfo and copies address, LGA,
        /// email, phone and UTIN into session. These session values are the fallback
        /// QuerryReturnStatus uses when the registration service call throws. The UTIN is then
        /// passed to QuerryReturnStatus to fill the visible labels.
        /// </summary>
        private void GetPayerUtin()
        {
            bool strike = false;
            try
            {
                SqlCommand cmd = new SqlCommand("[usp_BindAgentInfo]")  //Consolidated
                {
                    CommandType = System.Data.CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]));
                // Convert.ToInt64 throws on a non-numeric value. The caller has already rejected
                // the placeholder with TryParse before calling this method.
                cmd.Parameters.AddWithValue("@AgentId", Convert.ToInt64(DdlPayer.SelectedValue));
                var reader = DbUtils.SqlSelect(cmd);
                if (reader.HasErrors)
                {
                    string messg = "No record to dispaly";
                }
                else
                {
                    // Only the first returned row is read. An empty result would make Rows[0]
                    // throw, which the catch turns into a redirect to ~/Issues.
                    Session["PresentAddress"] = reader.Rows[0]["PresentAddress"].ToString();
                    Session["LgaID"] = reader.Rows[0]["LgaID"].ToString();
                    Session["Email"] = reader.Rows[0]["Email"].ToString();
                    Session["PhoneNO"] = reader.Rows[0]["PhoneNO"].ToString();
                    Session["AgentUTIN"] = reader.Rows[0]["AgentUTIN"].ToString();
                    QuerryReturnStatus(Session["AgentUTIN"].ToString());
                    
                }
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs").CreateLogger();
                logger.Fatal($"Store procedure to get payer details fail - {ex.Message}");
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url + ""));
                System.Console.WriteLine(ex.Message);
                strike = true;
            }

            if (strike)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Posts the UTIN and the session StateID as merchant code to the registration service's
        /// fetchAgent endpoint. It then shows the first returned record's address, LGA, email,
        /// phone and UTIN. A blank UTIN returns a default MessageClass without calling the service.
        /// A missing or unsuccessful record gives StatusId -1 with "Payer record not found" and
        /// leaves the labels unchanged.
        /// </summary>
        private MessageClass QuerryReturnStatus(string agentutin)
        {
            MessageClass ms = new MessageClass();
            bool strike = false;
            var jsonDataResult = new ResponseData<PayerValidationResponse>();
            if (string.IsNullOrWhiteSpace(agentutin))
            {
                return ms;
            }

            var merchantCode = Session["StateID"].ToString();

            FetchPayerInput request = new FetchPayerInput
            {
                Utin = agentutin,
                MerchantCode = merchantCode
            };
            try
            {
                //hit service endpoint here
                HttpServiceWrapper ss = new HttpServiceWrapper(Global.Configs.RegistrationUrl, null, null);
                var httpResponse = ss.PostToRemoteService("api/reg/fetchAgent", request);
                // The async read is blocked on with .Result, so the page thread waits for the
                // service response.
                var resp = httpResponse.Content.ReadAsAsync<List<RegistrationInfoObjectResponse>>().Result;
                var fectcepayer = resp.FirstOrDefault();

                if (fectcepayer == null || !fectcepayer.IsSuccessful || fectcepayer.ResponseObject.PayerUtin == null
                    || fectcepayer.ResponseObject == null)
                {
                    ms.StatusMessage = "Payer record not found";
                    ms.StatusId = -1;
                    return ms;
                }

                // TxtUtin is filled only here or from the fallback in the catch block. The Save
                // checks require it to be non-empty, so it must be set before a line can be added.
                LlocAdd.Text = fectcepayer.ResponseObject.Address;
                LblgaId.Text = fectcepayer.ResponseObject.LgaId.ToString();
                LblEmail.Text = fectcepayer.ResponseObject.Email;
                LblPhone.Text = fectcepayer.ResponseObject.Phone;
                TxtUtin.Text = fectcepayer.ResponseObject.PayerUtin;

            }
            catch (Exception ex)
            {
                // When the service call throws, the error is logged to the Logs table, written to
                // a log file under Logs/ErrorLog and queued for email. The status is set to -1
                // with the exception message. No redirect follows.
                var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs").CreateLogger();
                logger.Fatal($"GetPayer Registration Service is Down - {ms.StatusMessage}");
                ms.StatusMessage = ex.Message;
                ms.StatusId = -1;
                System.Console.Write(ex.Message);
                CreateLogFiles log = new CreateLogFiles();
                var errormsg = new Exception($"GetPayer Registration Service is Down - {ms.StatusMessage}");
                 log.ErrorLog(Server.MapPath("Logs/ErrorLog"), errormsg.ToString());
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url + "", errormsg.ToString()));
                strike = true;

                // Fallback: the labels take the values GetPayerUtin stored in session from the
                // stored procedure. SessionNullChecker is relied on to turn missing entries into
                // strings.
                LlocAdd.Text =SessionNullChecker.ObjectToString(Session["PresentAddress"]);
                LblgaId.Text = SessionNullChecker.ObjectToString(Session["LgaID"]);
                LblEmail.Text = SessionNullChecker.ObjectToString(Session["Email"]);
                LblPhone.Text = SessionNullChecker.ObjectToString(Session["PhoneNO"]);
                TxtUtin.Text = SessionNullChecker.ObjectToString(Session["AgentUTIN"]);

            }

            return ms;
        }
        
        /// <summary>
        /// Rejects a new line that duplicates an existing grid line for the same payer, revenue,
        /// amount, MinID and institution. Otherwise it appends the line. With payer 12, revenue 3,
        /// amount 500, MinID 4 and institution 7, the filter reads: AgentID = '12' AND RevenueID =
        /// 3 AND Amount = 500 AND MinID = '4' AND InstitutionCode = '7'. If the ViewState table is
        /// missing, nothing happens.
        /// </summary>
        private void CheckCombinationOnGrid()
        {
            bool strike = false;
            try
            {
                if (ViewState["SetupPayer_DB"] != null)
                {
                    DataTable dtCurrentTable = (DataTable)ViewState["SetupPayer_DB"];
                    if (dtCurrentTable.Rows.Count > 0)
                    {
                        string getExpress = "AgentID = '" + DdlPayer.SelectedValue 
                                                          + "' AND RevenueID = {0} AND Amount = {1} AND MinID = '" 
                                                          + Convert.ToInt32(Session["MinID"]) + "' AND InstitutionCode = '"
                                                          + Convert.ToInt32(Session["InstitutionCode"]) + "'";
                        string getfilterExpress = string.Format(getExpress, Convert.ToInt32(DdlRevName.SelectedValue),
                            Convert.ToDouble(txtAssdAmt.Text.Trim()));
                        DataRow[] found = dtCurrentTable.Select(getfilterExpress);
                        // On a match, the error popup is registered and the amount box is cleared,
                        // and the grid is left as it was.
                        if (found.Any()) //Exist
                        {
                            var blank = "Selected setup combination already been added to the gridview against this Payer, Please review your entries.";
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = blank;
                            LblRevNameInter.Visible = true;
                            txtAssdAmt.Text = String.Empty;
                        }
                        else
                        {
                            AddNewSetupPayerRowToGrid();
                        }
                    }
                    else
                    {
                        // An empty table cannot contain a duplicate, so the row is added without
                        // filtering.
                        AddNewSetupPayerRowToGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url + ""));
                strike = true;
            }

            if (strike)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Save entry point. It requires numeric payer and revenue values, which rules out the
        /// placeholders, and non-empty year ID, year, amount and UTIN. Any failure returns early
        /// with a message, and only a complete input set reaches the duplicate check.
        /// </summary>
        private void CheckInputCombination()
        { bool strike = false;
            try
            {
                var payer = long.TryParse(DdlPayer.SelectedValue, out var payerid);
                if (!payer)
                {
                    LblMsg.Text = "Please valid payer name";
                    LblMsg.Visible = true;
                    return;
                }
                var rev = long.TryParse(DdlRevName.SelectedValue, out var revid);
                if (!rev)
                {
                    LblMsg.Text = "Please valid revenue name";
                    LblMsg.Visible = true;
                    return;
                }
                // This covers values filled by earlier steps. LblAssCurYrID comes from
                // GetCurrentYearId, and TxtUtin comes from the payer lookup.
                if (string.IsNullOrWhiteSpace(DdlRevName.SelectedValue) || DdlRevName.SelectedItem == null ||
                    DdlPayer.SelectedItem == null ||
                    string.IsNullOrWhiteSpace(DdlPayer.SelectedValue)
                    || string.IsNullOrWhiteSpace(LblAssCurYrID.Text) || string.IsNullOrWhiteSpace(LblAssYear.Text)
                    || string.IsNullOrWhiteSpace(txtAssdAmt.Text) || string.IsNullOrWhiteSpace(TxtUtin.Text))
                {
                   
                    var blank = "Please ensure you've make all necessaries selection";
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = blank;
                    return;
                }
                else
                {
                    CheckCombinationOnGrid();
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url + ""));
                strike = true;
            }

            if (strike)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// A placeholder or other non-numeric selection disables both lists and shows the message.
        /// A real payer locks the payer list, loads its details, remembers the payer ID in session
        /// and binds and enables the revenue list.
        /// </summary>
        protected void DdlPayer_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var getValue = long.TryParse(DdlPayer.SelectedValue, out var agentid);
            if (!getValue)
            {
                LblMsg.Visible = true;
                DdlPayer.Enabled = false;
                DdlRevName.Enabled = false;
                return;
            }

            DdlPayer.Enabled = false;
            // Details are loaded before revenues. If the lookup fails, the catch redirects, and
            // the revenue list is never bound.
            GetPayerUtin();
            Session["SelectedPayers"] = Convert.ToInt64(DdlPayer.SelectedValue);
            BindRevenue();
            DdlRevName.Enabled = true;
        }

        /// <summary>
        /// Builds a new, empty schema on every read for the line items kept in ViewState. The
        /// decimal Amount column is what the totals sum with Field&lt;decimal&gt;. The string pk
        /// column is the primary key, so the delete handler can find a line with Rows.Find.
        /// </summary>
        private DataTable GetSetupPayerDataTable
        {
            get
            {
                DataTable dt = new DataTable
                {
                    TableName = "SetupPayer_DB"
                };
                dt.Columns.Add(new DataColumn("AgentName", typeof(string)));
                dt.Columns.Add(new DataColumn("AgentID", typeof(long)));
                dt.Columns.Add(new DataColumn("RevenueName", typeof(string)));
                dt.Columns.Add(new DataColumn("RevenueID", typeof(int)));
                dt.Columns.Add(new DataColumn("Amount", typeof(decimal)));
                dt.Columns.Add(new DataColumn("CategoryName", typeof(string)));
                dt.Columns.Add(new DataColumn("CategoryType", typeof(string)));
                dt.Columns.Add("pk");
                dt.PrimaryKey = new DataColumn[] { dt.Columns["pk"] };
                dt.Columns.Add("refIdentityPk");
                dt.Columns.Add(new DataColumn("ModuleID", typeof(string)));
                dt.Columns.Add(new DataColumn("Createdby", typeof(string)));
                dt.Columns.Add(new DataColumn("CreatedByID", typeof(string)));
                dt.Columns.Add(new DataColumn("InstitutionCode", typeof(string)));
                dt.Columns.Add(new DataColumn("MinID", typeof(string)));
                dt.Columns.Add(new DataColumn("MaxApprovedCount", typeof(int)));

                return dt;
            }
        }
        /// <summary>
        /// Resets the line items to an empty table, both in ViewState and in the bound repeater.
        /// </summary>
        private void AddDefaultSetupPayerRecord()
        {
            DataTable dt = GetSetupPayerDataTable;
            ViewState["SetupPayer_DB"] = dt;
            GridViewPayer.DataSource = dt;
            GridViewPayer.DataBind();
        }

        /// <summary>
        /// Re-runs the same input checks as CheckInputCombination and then appends one line to the
        /// ViewState table. The line gets a new GUID as its key and a generated reference ID, the
        /// grid is rebound, and the total is recomputed.
        /// </summary>
        private void AddNewSetupPayerRowToGrid()
        { bool strike = false;
            try
            {
                var payer = long.TryParse(DdlPayer.SelectedValue, out var payerid);
                if (!payer)
                {
                    LblMsg.Text = "Please valid payer name";
                    LblMsg.Visible = true;
                    return;
                }
                var rev = long.TryParse(DdlRevName.SelectedValue, out var revid);
                if (!rev)
                {
                    LblMsg.Text = "Please valid revenue name";
                    LblMsg.Visible = true;
                    return;
                }
                if (string.IsNullOrWhiteSpace(DdlRevName.SelectedValue) || DdlRevName.SelectedItem == null ||
                    DdlPayer.SelectedItem == null || 
                    string.IsNullOrWhiteSpace(DdlPayer.SelectedValue)
                    || string.IsNullOrWhiteSpace(LblAssCurYrID.Text) || string.IsNullOrWhiteSpace(LblAssYear.Text) 
                    || string.IsNullOrWhiteSpace(txtAssdAmt.Text) || string.IsNullOrWhiteSpace(TxtUtin.Text))
                {
                   
                    var blank = "Please ensure you've make all necessaries selection";
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = blank;
                    return;
                }

                DataTable dt = GetSetupPayerDataTable;

                Session["SelectedPayers"] = Convert.ToInt64(DdlPayer.SelectedValue);

                if (ViewState["SetupPayer_DB"] != null)
                {
                    DataTable dtCurrentTable = (DataTable) ViewState["SetupPayer_DB"];
                    DataRow drCurrentRow = null;

                    drCurrentRow = dtCurrentTable.NewRow();
                    drCurrentRow["AgentName"] = DdlPayer.SelectedItem.Text.Trim();
                    drCurrentRow["AgentID"] = DdlPayer.SelectedValue.Trim();
                    drCurrentRow["RevenueName"] = DdlRevName.SelectedItem.Text.Trim();
                    // A blank category or type text is stored as "Not Applicable", so each grid
                    // line has a printable value in both columns.
                    drCurrentRow["CategoryName"] = string.IsNullOrEmpty(catname.SelectedItem.Text.Trim())
                        ? "Not Applicable"
                        : Convert.ToString(catname.SelectedItem.Text.Trim());
                    drCurrentRow["CategoryType"] =string.IsNullOrEmpty(catgrpname.SelectedItem.Text.Trim())
                        ? "Not Applicable"
                        : Convert.ToString(catgrpname.SelectedItem.Text.Trim());
                    drCurrentRow["RevenueID"] = Convert.ToInt32(DdlRevName.SelectedValue);
                    drCurrentRow["Amount"] = string.IsNullOrWhiteSpace(txtAssdAmt.Text) ? 0.00M : Convert.ToDecimal(txtAssdAmt.Text);
                    
                    // A GUID makes each line's pk unique even when lines repeat. Uniqueness is
                    // required because pk is the table's primary key.
                    var guid = Guid.NewGuid().ToString();
                    drCurrentRow["pk"] = guid;

                    var msgid = Convert.ToString(Session["StateID"]);
                    // The reference ID is the first two characters of the session StateID followed
                    // by the random value's characters after the fifth. For example, with StateID
                    // "AB12" and a random value "123456789012", the ID is "AB" + "6789012" =
                    // "AB6789012". The reference travels to the bulk insert through the repeater's
                    // hfrefIdentity field.
                    var rndnumber = ConsolidatedBillingSystem.MyOwnDBUtility.Hash512Helper.GetDigitRandomNumbers();
                    var getMid = new string(msgid.Take(2).ToArray());

                    var referenceid = $"{getMid}{new string(rndnumber.Skip(5).ToArray())}";

                    drCurrentRow["refIdentityPk"] = referenceid;
                    
                    
                    // The module ID must be a number in the LlbModuleID label. Otherwise
                    // Convert.ToInt32 throws and the page redirects.
                    drCurrentRow["ModuleID"] = Convert.ToInt32(LlbModuleID.Text.Trim());
                    drCurrentRow["Createdby"] = Convert.ToString(Session["UserName"]);
                    drCurrentRow["CreatedByID"] = Convert.ToInt32(Session["UserID"]);
                    drCurrentRow["MinID"] = Convert.ToInt32(Session["MinID"]);
                    drCurrentRow["InstitutionCode"] = Convert.ToInt32(Session["InstitutionCode"]);
                    drCurrentRow["MaxApprovedCount"] = Convert.ToInt32(Session["MaxAppConstant"]);
                    dtCurrentTable.Rows.Add(drCurrentRow);
                    // The updated table is written back to ViewState so it survives the next
                    // postback.
                    ViewState["SetupPayer_DB"] = dtCurrentTable;
                    GridViewPayer.DataSource = dtCurrentTable;
                    GridViewPayer.DataBind();



                    // The total is the sum of all line amounts. For lines of 1500.00 and 250.50,
                    // it is 1750.50, shown as "1,750.50" in the N2 format. Both branches show the
                    // bulk button and clear the amount box, and they differ only in the total
                    // text.
                    decimal total = dtCurrentTable.AsEnumerable().Sum(row => row.Field<decimal>("Amount"));
                    double valNyo = Convert.ToDouble(total.ToString("N2"));
                    if (valNyo > 0)
                    {
                        lblTotalAssAmt.Text = total.ToString("N2");
                        Btnbulk.Visible = true;
                        txtAssdAmt.Text = string.Empty;
                    }
                    else
                    {
                        lblTotalAssAmt.Text = "0.00";
                        Btnbulk.Visible = true;
                        txtAssdAmt.Text = string.Empty;
                    }
                   
                }
            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url + ""));
                System.Console.WriteLine(ex.Message);
                strike = true;
            }

            if (strike)
            {
                Response.Redirect("~/Issues");
            }
        }


        
        /// <summary>
        /// Submits the whole assessment. It builds an AssessRepository header from the labels and
        /// session, and builds one detail row for each repeater item by reading its labels and
        /// hidden field by control ID. Both are passed to AssessRepository_ManualBulkInsert.
        /// StatusId is 1 only when the service returns a non-null result with Status true, and -1
        /// otherwise.
        /// </summary>
        private MessageClass AutoFreshAssessed()
        {
            bool strike = false;
            MessageClass ms = new MessageClass();
            try
            {

                AssessRepository ar = new AssessRepository();
                RevenuePayerSetup revPayer = new RevenuePayerSetup();
                // A failed parse leaves setPayerId at 0, which is then sent as the agent ID.
                var parsePId = long.TryParse(DdlPayer.SelectedValue, out var setPayerId);
              
                ar.TaxYearId = Convert.ToInt32(LblAssCurYrID.Text);
                ar.TaxYear =  LblAssCurYr.Text;
                ar.AgentId = setPayerId;
                ar.AgentUtin = TxtUtin.Text;
                ar.Year = Convert.ToInt32(LblAssCurYr.Text);
                ar.MaxApprovedCount = Convert.ToInt32(Session["MaxAppConstant"]);
                ar.MinId = Convert.ToInt32(Session["MinID"]);
                ar.InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                ar.Createdby = Convert.ToString(Session["UserName"]);
                ar.CreatedById = Convert.ToInt32(Session["UserID"]);
                // The total is parsed back from the N2 label text. For example, "1,750.50" becomes
                // 1750.50m because Convert.ToDecimal accepts thousands separators.
                ar.Total = Convert.ToDecimal(lblTotalAssAmt.Text);
                ar.RevLocAddress = LlocAdd.Text;
                ar.TotalAmount = Convert.ToDecimal(lblTotalAssAmt.Text);
                ar.AsstLocation = Convert.ToString(Session["StateName"]);
                ar.MerchantCode = Convert.ToString(Session["StateID"]);
                ar.AgentName = DdlPayer.SelectedItem.Text.Trim().ToUpper();
                PayerAssessDetails assDetails = new PayerAssessDetails
                {
                    MinId = Convert.ToInt32(Session["MinID"]),
                    Createdby = Convert.ToString(Session["UserName"]),
                    CreatedById = Convert.ToInt32(Session["UserID"])

                };
                DataTable dataTable = GetAssResposDetailsDataTable;
                // The details come from the rendered repeater items, not from the ViewState table.
                // The control IDs below must match the repeater template, or FindControl returns
                // null and the cast or read throws.
                for (int i = 0; i < GridViewPayer.Items.Count; i++)
                {
                    var revd = (Label)GridViewPayer.Items[i].FindControl("LblRevID");
                    int revID = Convert.ToInt32(revd.Text);
                    decimal amt = Convert.ToDecimal(((Label) GridViewPayer.Items[i].FindControl("lblAmtInputed")).Text);
                    string revName = Convert.ToString(((Label) GridViewPayer.Items[i].FindControl("LblRevNameSelected")).Text);
                    string cname = Convert.ToString(((Label) GridViewPayer.Items[i].FindControl("LblcategoryName")).Text);
                    string ctype = Convert.ToString(((Label) GridViewPayer.Items[i].FindControl("LblcategoryType")).Text);
                    string refid = Convert.ToString(((HiddenField) GridViewPayer.Items[i].FindControl("hfrefIdentity")).Value);
                    var digi = ConsolidatedBillingSystem.MyOwnDBUtility.Hash512Helper.GetDigitRandomNumbers();

                    DataRow dr = dataTable.NewRow();
                    dr["RevenueID"] = revID;
                    dr["RevenueName"] = revName;
                    // Each detail row gets the fixed alias "Annual Fee".
                    dr["AliasName"] = "Annual Fee";
                    dr["Amount"] = amt;
                    dr["RefIdentity"] = refid;
                    dr["CategoryName"] = cname;
                    dr["CategoryType"] = ctype;
                    dataTable.Rows.Add(dr);



                }

                AssessRepositoryService reg = new AssessRepositoryService();
                AssessRepository res = reg.AssessRepository_ManualBulkInsert(ar, dataTable);
                if (res != null && res.Status)
                {
                    ms.StatusId = 1;
                }
                else
                {
                    ms.StatusId = -1;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs").CreateLogger();
                logger.Fatal($"Store procedure to bind category fail - {ex.Message}");
                ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url + "");
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url + ""));
                strike = true;
            }

            if (strike)
            {
                Response.Redirect("~/Issues");
            }
            // After the catch path has redirected, the request does not get here. Otherwise the
            // status from the service call is returned.
            return ms;
        }
        /// <summary>
        /// Builds a new, empty schema for the detail rows passed to the bulk insert. It has seven
        /// columns, and each is filled for each repeater item in AutoFreshAssessed.
        /// </summary>
        private DataTable GetAssResposDetailsDataTable
        {
            get
            {
                DataTable dt = new DataTable
                {
                    TableName = "ManualAssRepostoryTable"
                };
                dt.Columns.Add(new DataColumn("RevenueID", typeof(int)));
                dt.Columns.Add(new DataColumn("RevenueName", typeof(string)));
                dt.Columns.Add(new DataColumn("AliasName", typeof(string)));
                dt.Columns.Add(new DataColumn("Amount", typeof(decimal)));
                dt.Columns.Add(new DataColumn("RefIdentity", typeof(string)));

                dt.Columns.Add(new DataColumn("CategoryName", typeof(string)));
                dt.Columns.Add(new DataColumn("CategoryType", typeof(string))); 

                return dt;
            }
        }


        /// <summary>
        /// Save only validates and appends a line to the grid. Nothing is written to the database
        /// until the bulk button is clicked.
        /// </summary>
        protected void BtnSave_OnClick(object sender, EventArgs e)
        {
            CheckInputCombination();
        }

        /// <summary>
        /// Shows the success popup only when the response reports IsSuccessful and StatusId 1. Any
        /// other outcome shows the failure popup with a generic retry message.
        /// </summary>
        protected void Btnbulk_OnClick(object sender, EventArgs e)
        {
            MessageClass response = AutoFreshAssessed();
            if (response.IsSuccessful && response.StatusId == 1)
            {
                response.StatusId = 1;
                response.StatusMessage = "Payer assessed successfully.";
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                LblGudMsg.Text = response.StatusMessage;
                return;
            }
            response.StatusId = -1;
            response.StatusMessage = "Payer assessment not successful, please try again.";
            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
            lblBadMessage.Text = response.StatusMessage;
        }
        /// <summary>
        /// The category panel is shown only when the NonAssBaseSetUp session value equals the
        /// configured NonAssBaseSetUp value. If either comparison finds a difference, the panel is
        /// hidden.
        /// </summary>
        private void EnablePanelCategorySection()
        {
            var res = Convert.ToString(Session["QuantityBase"]);
            var ok = Convert.ToString(Session["NonAssBaseSetUp"]);
            
            if (ok != Global.Configs.NonAssBaseSetUp && Session["NonAssBaseSetUp"].ToString() != Global.Configs.NonAssBaseSetUp)
            {
                PanelCategorySection.Visible = false;
          }
          else
          {

                PanelCategorySection.Visible = true;
          
          }

        }

        /// <summary>
        /// A category change rebinds the type list. BindCategory also calls this handler directly
        /// with null arguments.
        /// </summary>
        protected void catname_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            BindType();
        }
        /// <summary>
        /// Handles only the DeleteRow command. It finds the line by the pk stored in the item's
        /// HiddenGenPk field, deletes it from the ViewState table, rebinds the repeater and
        /// recomputes the total as AddNewSetupPayerRowToGrid does. A pk that is not found makes
        /// Find return null, and the resulting exception leads to the ~/Issues redirect.
        /// </summary>
        protected void GridViewPayer_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            bool strike = false;
            try
            {
                DataTable dtCurrentTable = (DataTable) ViewState["SetupPayer_DB"];
                // Other commands leave the table and the total as they are.
                if (e.CommandName != "DeleteRow") return;
                var pk = (e.Item.FindControl("HiddenGenPk") as HiddenField)?.Value;

                string sortExpression = pk;

                dtCurrentTable.Rows.Find(pk).Delete();
                GridViewPayer.DataSource = dtCurrentTable;
                GridViewPayer.DataBind();
                decimal total = dtCurrentTable.AsEnumerable().Sum(row => row.Field<decimal>("Amount"));
                double valNyo = Convert.ToDouble(total.ToString("N2"));
                if (valNyo > 0)
                {
                    lblTotalAssAmt.Text = total.ToString("N2");
                    Btnbulk.Visible = true;
                    txtAssdAmt.Text = string.Empty;
                }
                else
                {
                    lblTotalAssAmt.Text = "0.00";
                    Btnbulk.Visible = true;
                    txtAssdAmt.Text = string.Empty;
                }
                
            }
            catch (Exception ex)
            {
                BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url + ""));
                System.Console.WriteLine(ex.Message);
                strike = true;
            }

            if (strike)
            {
                Response.Redirect("~/Issues");
            } 
        }
    }
}
