/*
 * Drives a web form where a signed-in user picks a tax year and a tax payer, previews that payer's
 * approved revenue items with their totals, and saves them as a fresh assessment. Page_Load checks
 * session values and binds the year, and binding the year also binds the payer list. Choosing a
 * payer runs Checkasspayaexist, then CheckasspayaAwaitingReversal, then BindRevenuePayer, and
 * contact details load through PayerDetails and QuerryReturnStatus only when that chain reports
 * IsSuccessful. BtnSave_Click writes the tax year ID and approval count into labels before
 * AutoFreshAssessed reads them, bulk-inserts the assessment and runs the reversal update. Values
 * pass between requests through Session keys and label texts, and most failures are logged to a
 * SQL table and end in a redirect to ~/Issues.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.Serivces;
using Zaldetor.DataAccess.Utils;
using Serilog;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class FreshAssessment : System.Web.UI.Page
    {
        #region Global Variables
        /// <summary>
        /// Built from the conStr connection string when the page object is created; several methods
        /// close or reopen it, and SendMails runs its reader through it.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

        public SqlCommand Cmd = new SqlCommand();

        public SqlDataReader Dr;

        public DataTable Dt = new DataTable();

        public DataSet Ds;

        public SqlDataAdapter Sdp = new SqlDataAdapter();

        /// <summary>
        /// Running sum of the unpaid amounts parsed from the repeater rows in BindRevenuePayer; it
        /// starts at zero on each request because a new page object serves every request, and
        /// nothing inside the method resets it.
        /// </summary>
        private double _total1;

        /// <summary>
        /// _str and _cmd hold the query text and command that SendMails builds against _con.
        /// </summary>
        private string _str;
        SqlCommand _cmd;
        #endregion

        #region Pageload Event
        protected void Page_Load(object sender, EventArgs e)
        {
            // All setup runs only on the first request; postbacks are left to the change and click
            // handlers.
            if (IsPostBack) return;

            // A missing or empty UserName in session counts as not signed in, so the user is sent
            // to the access-denied page before anything is bound.
            if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }

            lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);

            // Convert.ToString gives an empty string for a missing session value, so the check is
            // for null or empty.
            if (string.IsNullOrEmpty(lbl_InstitutionCode.Text))
            {
                Response.Redirect("~/Issues");
                return;
            }

            // LblMinID carries the MinID into the SQL lookups as text, so later postbacks read it
            // from the label rather than from session.
            LblMinID.Text = Convert.ToString(Session["MinID"]);

            // BindTaxYear also calls the year change handler, so the tax year ID and the payer
            // list are ready before the first render.
            BindTaxYear();

            LblMsg.Visible = false;

            // Save stays hidden until BindRevenuePayer finds revenue rows to show.
            BtnSave.Visible = false;
        }

        // BindTaxYear
        private void BindTaxYear()
        {
            // transfer defers the redirect until after the try/catch, so the abort that
            // Response.Redirect raises to end the response is not intercepted by the
            // catch(Exception) block; the same flag pattern recurs in most methods below.
            var transfer = false;
            try
            {
                var year = DateTime.Today.Year;

                // The loop starts at i = 0 and stops once i falls to -1, so it runs once and the
                // list holds only year - 0, the current year.
                for (var i = 0; i >= 0; i--)
                {
                    DdlTaxYear.Items.Add((year - i).ToString());
                }

                DdlTaxYear.SelectedIndex = 0;

                // The handler is called directly with null arguments because setting SelectedIndex
                // in code raises no change event; it stores the year ID and binds payers, and the
                // year list is then locked so the year cannot be changed.
                DdlTaxYear_SelectedIndexChanged(null, null);
                DdlTaxYear.Enabled = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

                // Each failure builds a new Serilog logger that writes to the Logs table of the
                // Constants.Conn database and records the request URL with the exception text at
                // Fatal level.
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();

                var exceptionMessage = ex.Output();

                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {exceptionMessage}");

                transfer = true;
            }

            if (transfer) Response.Redirect("~/Issues");
        }

        // BindPayer
        private void BindPayer()
        {
            var transfer = false;
            try
            {
                // The payer list is filtered by the session MinID and the selected year text;
                // Convert.ToInt32 turns a missing MinID into 0.
                Payer payer = new Payer
                {
                    MinId = Convert.ToInt32(Session["MinID"]),
                    AssYear = Convert.ToString(DdlTaxYear.SelectedItem.Text)
                };

                var payerwervice = new PayerServices();

                var payerin = payerwervice.Payer_ListByInstsApproved(payer);

                DdlTaxAgent.DataSource = payerin;
                DdlTaxAgent.DataTextField = "AgentName";
                DdlTaxAgent.DataValueField = "AgentID";
                DdlTaxAgent.DataBind();

                // The placeholder is inserted after binding so it sits at index 0; a ListItem
                // built from text alone uses that text as its value, so code that converts
                // SelectedValue to a number throws while the placeholder is selected.
                DdlTaxAgent.Items.Insert(0, new ListItem("-- Select Tax Payer --"));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();

                var exceptionMessage = ex.Output();

                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {exceptionMessage}");

                transfer = true;
            }

            if (transfer) Response.Redirect("~/Issues");
        }

        // DdlTaxYear_SelectedIndexChanged
        protected void DdlTaxYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            // GetCurrentYearId runs first so LblAssCurYrID holds the year's ID before any payer is
            // chosen, since Checkasspayaexist, the reversal check and the save path all read it.
            GetCurrentYearId();

            BindPayer();

            DdlTaxAgent.Enabled = true;

            DdlTaxYear.Enabled = false;
        }

        // CheckAss 
        private MessageClass Checkasspayaexist()
        {
            // First gate after a payer is chosen: a live row in PayerAssessDetails for the same
            // agent, tax year ID and MinID blocks a second assessment with StatusId -1; otherwise
            // the decision passes to CheckasspayaAwaitingReversal, whose result becomes this
            // method's result.
            var mg = new MessageClass();

            var transfer = false;

            try
            {

                // The shared DbConnection.Con is closed if open and then reopened, and _con is
                // closed; the lookup itself uses its own connection built from the constr string.
                if (DbConnection.Con.State == ConnectionState.Open)
                {
                    DbConnection.Con.Close();
                }

                _con.Close();
                if (DbConnection.Con.State == ConnectionState.Closed)
                {
                    DbConnection.Con.Open();
                }

                var constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

                // TOP 1 is enough because only the presence of a row matters; IsDeleted = 0
                // ignores removed records.
                var querys = "SELECT TOP 1 AgentID FROM PayerAssessDetails where AgentID = @AgentID AND TaxYearID = @TaxYearID AND MinID = @MinID AND IsDeleted = 0";

                using (var conn = new SqlConnection(constr))
                {
                    using (var cmd = new SqlCommand(querys, conn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = conn;
                        // AgentID and TaxYearID are converted before the query runs, so the
                        // placeholder payer or a non-numeric year label throws here and ends in
                        // the catch and the ~/Issues redirect.
                        cmd.Parameters.AddWithValue("@AgentID", Convert.ToInt64(DdlTaxAgent.SelectedValue));
                        cmd.Parameters.AddWithValue("@TaxYearID", Convert.ToInt32(LblAssCurYrID.Text));
                        cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                        var sda = new SqlDataAdapter(cmd);
                        var dt = new DataTable();
                        // SqlDataAdapter.Fill opens and closes conn itself and returns the number
                        // of rows added, so any value above zero means an assessment already
                        // exists or is pending.
                        var payresponse = sda.Fill(dt);
                        if (payresponse > 0)
                        {
                            LblMsg.Text = "Either tax payer already assessed for this year or awaiting your checker's approval. Please confirm and if otherwise please contact the administrator";
                            LblMsg.Visible = true;
                            BtnSave.Enabled = false;
                            mg.StatusId = -1;
                            mg.StatusMessage = LblMsg.Text;
                            // Registers a startup script that calls ShowPopupBad on load; the
                            // blocking text is also copied to lblBadMessage.
                            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = mg.StatusMessage;

                        }
                        else
                        {
                            // Only a payer with no existing assessment moves on to the reversal
                            // check, which in turn binds the revenue rows.
                            mg = CheckasspayaAwaitingReversal();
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
                Console.WriteLine(ex);

                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();

                var exceptionMessage = ex.Output();

                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {exceptionMessage}");

                transfer = true;
                // On failure the message would carry the exception text with StatusId -1, but the
                // redirect below ends the request before it is returned.
                mg.StatusMessage = ex.Message;
                mg.StatusId = -1;
            }

            if (transfer) Response.Redirect("~/Issues");

            return mg;
        }

        // BindRevenuePayer
        private MessageClass BindRevenuePayer()
        {
            // Loads the selected payer's approved, non-deleted revenue setups for the MinID into
            // the repeater and computes three totals; StatusId becomes 1 only when the chosen
            // display query returns rows, otherwise the message keeps its defaults and Save stays
            // hidden.
            var mg = new MessageClass();

            var transfer = false;


            try
            {
                var con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

                // A new connection is opened for this call; both queries below share it.
                if (con.State == ConnectionState.Closed) con.Open();

                // The first query only checks for one-off setups (FrequencyID 1): if any exist,
                // the display query takes frequencies 1 and 2, otherwise it takes 2 and 3. For
                // example, a payer with rows of frequency 1 and 3 sees the frequency-1 row but not
                // the frequency-3 row.
                string strquery = "SELECT * FROM VwRevenueFreshPayerSetup WHERE AgentID = @AgentID AND IsApproved = 1 AND IsDeleted = 0 AND MinID = @MinID AND (VwRevenueFreshPayerSetup.FrequencyID = 1)";

                var cmd = new SqlCommand(strquery, con);
                cmd.Parameters.AddWithValue("@AgentID", DdlTaxAgent.SelectedValue);
                cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);

                var sda = new SqlDataAdapter(cmd);

                var dt = new DataTable();

                var sqlresultoneoff = sda.Fill(dt);

                if (sqlresultoneoff > 0)
                {
                    string strQueryYear = "SELECT * FROM VwRevenueFreshPayerSetup WHERE AgentID = @AgentID AND IsApproved = 1 AND IsDeleted = 0 AND MinID = @MinID AND (VwRevenueFreshPayerSetup.FrequencyID = 1 OR VwRevenueFreshPayerSetup.FrequencyID = 2)";

                    var cmdyear = new SqlCommand(strQueryYear, con);
                    cmdyear.Parameters.AddWithValue("@AgentID", DdlTaxAgent.SelectedValue);
                    cmdyear.Parameters.AddWithValue("@MinID", LblMinID.Text);

                    var sdayear = new SqlDataAdapter(cmdyear);
                    var dtyear = new DataTable();
                    var sqlResultYear = sdayear.Fill(dtyear);

                    if (sqlResultYear > 0)
                    {
                        RptPayerFreshAsst.DataSource = dtyear;
                        RptPayerFreshAsst.DataBind();

                        BtnSave.Visible = true;

                        // Sums the decimal Amount column of every shown row; Field<decimal> needs
                        // the column to be decimal and non-null, otherwise it throws and the catch
                        // redirects.
                        var totalamount = dtyear.AsEnumerable().Sum(row => row.Field<decimal>("Amount"));

                        // N2 gives two decimals with group separators, e.g. rows of 1500 and
                        // 2500.5 give 4,000.50 under a culture that groups with commas; the same
                        // text goes to LblTotal, the session key currentamount and, for the
                        // moment, LblTotalBalances.
                        var tamt = totalamount.ToString("N2");
                        LblTotal.Text = tamt;
                        Session["currentamount"] = (tamt);

                        LblTotalBalances.Text = tamt;

                        // Unpaid amounts are read back from each rendered row's lblAmountUnpaid
                        // label; text that does not parse as a double is skipped, so it adds
                        // nothing.
                        foreach (RepeaterItem item in RptPayerFreshAsst.Items)
                        {
                            var lblAmountUnpaid = (Label)item.FindControl("lblAmountUnpaid");

                            double myCost;

                            if (double.TryParse(lblAmountUnpaid.Text.Trim(), out myCost))
                            {
                                _total1 += myCost;
                            }
                        }

                        var ttamt = _total1.ToString("N2");
                        LblTotalOutstanding.Text = ttamt;

                        // The grand balance reparses the two N2 labels as decimals, which relies
                        // on the current culture reading its own separators; continuing the
                        // example, 500.00 outstanding plus 4,000.50 gives 4,500.50.
                        var totalbalance = ((Convert.ToDecimal(LblTotalOutstanding.Text)) +
                                                              (Convert.ToDecimal(LblTotal.Text)));

                        LblTotalBalances.Text = totalbalance.ToString("N2");

                        mg.StatusId = 1;
                    }
                }
                else
                {
                    // Without one-off setups, only frequencies 2 and 3 are shown; the totals below
                    // follow the same steps as the branch above.
                    string strqueryYear = "SELECT * FROM VwRevenueFreshPayerSetup WHERE AgentID = @AgentID AND IsApproved = 1 AND IsDeleted = 0 AND MinID = @MinID AND (VwRevenueFreshPayerSetup.FrequencyID = 2 OR VwRevenueFreshPayerSetup.FrequencyID = 3)";

                    var cmdyear = new SqlCommand(strqueryYear, con);
                    cmdyear.Parameters.AddWithValue("@AgentID", DdlTaxAgent.SelectedValue);
                    cmdyear.Parameters.AddWithValue("@MinID", LblMinID.Text);

                    var sdayear = new SqlDataAdapter(cmdyear);

                    var dtyear = new DataTable();
                    var sqlResultYear = sdayear.Fill(dtyear);

                    if (sqlResultYear > 0)
                    {
                        RptPayerFreshAsst.DataSource = dtyear;
                        RptPayerFreshAsst.DataBind();

                        BtnSave.Visible = true;

                        var totalamount = dtyear.AsEnumerable().Sum(row => row.Field<decimal>("Amount"));

                        var tamt = totalamount.ToString("N2");
                        LblTotal.Text = tamt;
                        Session["currentamount"] = (tamt);

                        LblTotalBalances.Text = tamt;

                        foreach (RepeaterItem item in RptPayerFreshAsst.Items)
                        {
                            // The session key unpaid is overwritten for each row, so after the
                            // loop it holds the last row's hidden value.
                            HiddenField Hiddenunpaid = (HiddenField)item.FindControl("Hiddenunpaid");
                            Session["unpaid"] = Hiddenunpaid.Value;

                            var lblAmountUnpaid = (Label)item.FindControl("lblAmountUnpaid");

                            double myCost;

                            if (double.TryParse(lblAmountUnpaid.Text.Trim(), out myCost))
                            {
                                _total1 += myCost;
                            }
                        }

                        var ttamt = _total1.ToString("N2");
                        LblTotalOutstanding.Text = ttamt;

                        var totalbalance = ((Convert.ToDecimal(LblTotalOutstanding.Text)) +
                                                              (Convert.ToDecimal(LblTotal.Text)));

                        LblTotalBalances.Text = totalbalance.ToString("N2");

                        mg.StatusId = 1;
                    }
                }



                if (con.State == ConnectionState.Open) con.Close();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();

                var exceptionMessage = ex.Output();

                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {exceptionMessage}");

                transfer = true;
                mg.StatusMessage = ex.Message;
                mg.StatusId = -1;
            }

            if (transfer) Response.Redirect("~/Issues");

            return mg;
        }

        // Event
        protected void DdlTaxAgent_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the repeater and hiding Save first means a payer that fails any check shows
            // no stale rows from the previous choice.
            RptPayerFreshAsst.DataSource = null;
            RptPayerFreshAsst.DataBind();
            BtnSave.Visible = false;

            var mg = new MessageClass();

            // Runs the whole check chain, which also binds the repeater when the payer is clear;
            // contact details load only when the returned message reports IsSuccessful.
            mg = Checkasspayaexist();

            if (mg.IsSuccessful)
            {
                PayerDetails();
            }
        }

        // Payers Detatils
        private void PayerDetails()
        {
            // Fetches the selected payer's stored record through usp_SelectedPayer_List, keeps its
            // address, LGA, email and phone in session, puts the payer UTIN in HfPayerUtin and
            // asks the registration service for current details; when no rows come back, nothing
            // changes.
            var transfer = false;
            try
            {
                SqlCommand getPayerUtin = new SqlCommand("[usp_SelectedPayer_List]")
                {
                    CommandType = CommandType.StoredProcedure
                };

                getPayerUtin.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                getPayerUtin.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                getPayerUtin.Parameters.AddWithValue("@AgentID", Convert.ToInt64(DdlTaxAgent.SelectedValue));

                var payerdetails = StoreProcedureHandler.SqlSelect(getPayerUtin, Constants.Conn);
                Console.WriteLine(payerdetails);
                if (payerdetails.Rows.Count > 0)
                {
                    // These session values are what QuerryReturnStatus shows if the remote call
                    // throws.
                    Session["PresentAddress"] = payerdetails.Rows[0]["PresentAddress"].ToString();
                    Session["LgaID"] = payerdetails.Rows[0]["LgaID"].ToString();
                    Session["Email"] = payerdetails.Rows[0]["Email"].ToString();
                    Session["PhoneNO"] = payerdetails.Rows[0]["PhoneNO"].ToString();

                    HfPayerUtin.Value = payerdetails.Rows[0]["AgentUTIN"].ToString();

                    QuerryReturnStatus(HfPayerUtin.Value);
                }
            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();

                var exceptionMessage = ex.Output();

                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {exceptionMessage}");

                transfer = true;
            }

            if (transfer) Response.Redirect("~/Issues");
        }

        // Query Return Status
        private void QuerryReturnStatus(string agentutin)
        {
            #region Check Payer Registration

            // Looks the payer up on the registration service by UTIN, with the session StateID as
            // merchant code, and fills the address, LGA, email and phone fields from the first
            // response item; a blank UTIN returns at once, and an exception falls back to the
            // session copies saved by PayerDetails.
            var message = new MessageClass();
            ResponseData<PayerValidationResponse> response = new ResponseData<PayerValidationResponse>();

            if (String.IsNullOrWhiteSpace(agentutin))
            {
                return;
            }

            var merchantCode = (Session["StateID"]).ToString();

            FetchPayerInput fetchInput = new FetchPayerInput();
            fetchInput.Utin = agentutin;
            fetchInput.MerchantCode = merchantCode;

            try
            {
                var payerRegistrationUrl = Global.Configs.RegistrationUrl;

                var registrationService = new HttpServiceWrapper(payerRegistrationUrl, null, null);

                var getregistrationPayerUrl = "api/reg/fetchAgent";

                // The POST goes to api/reg/fetchAgent relative to the configured RegistrationUrl,
                // and .Result blocks the request thread until the body has been read as a list.
                var RegistrationClient = registrationService.PostToRemoteService<FetchPayerInput>(getregistrationPayerUrl, fetchInput);

                var conversionRegistration = RegistrationClient.Content
                    .ReadAsAsync<List<RegistrationInfoObjectResponse>>().Result;

                var resultsFetch = conversionRegistration.FirstOrDefault();

                // A null first item or an unsuccessful one counts as not found; the form fields
                // then keep whatever they already held.
                if (resultsFetch == null || !resultsFetch.IsSuccessful || resultsFetch.ResponseObject.PayerUtin == null ||
                    resultsFetch.ResponseObject == null)
                {
                    message.StatusMessage = "Payer record not found";
                    message.StatusId = -1;
                }
                else
                {
                    //success
                    TxtLocAdd.Text = resultsFetch.ResponseObject.Address;
                    LblgaId.Text = (resultsFetch.ResponseObject.LgaId).ToString();
                    LblEmail.Text = resultsFetch.ResponseObject.Email;
                    LblPhone.Text = resultsFetch.ResponseObject.Phone;
                }
            }
            catch (Exception httpRequestException)
            {
                // This catch does not redirect: it logs the error and then shows the details
                // PayerDetails saved in session.
                message.StatusMessage = httpRequestException.Message;
                message.StatusId = -1;
                Console.Write(httpRequestException.Message);

                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();

                var exceptionMessage = httpRequestException.Output();

                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {exceptionMessage}");

                TxtLocAdd.Text = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["PresentAddress"]);
                LblgaId.Text = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["LgaID"]);
                LblEmail.Text = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["Email"]);
                LblPhone.Text = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["PhoneNO"]);
            }
            #endregion
        }

        // UpdateReversed
        private MessageClass UpdateRevenueAssessment()
        {
            // Runs the UpdateReversedAssessment procedure for the payer UTIN that
            // AutoFreshAssessed stored in Session agentutinpay, together with the MinID,
            // institution and tax year ID, and maps the output ErrID to the result: above zero
            // gives StatusId 1, zero or less gives -1, and ErrMsg is shown in LblMsg either way.
            var mg = new MessageClass();

            var transfer = false;

            try
            {
                int _inst = Convert.ToInt32(Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["InstitutionCode"]));
                // MinID passes through Convert.ToInt32, which gives 0 for a missing session value,
                // before it is turned into text.
                string _MinId = SessionNullChecker.ObjectToString(Convert.ToInt32(Session["MinID"]));
                var cmdHouse = new SqlCommand("[UpdateReversedAssessment]")
                {
                    CommandType = CommandType.StoredProcedure
                };

                cmdHouse.Parameters.AddWithValue("@AgentUTIN", Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["agentutinpay"]));
                cmdHouse.Parameters.AddWithValue("@MinID", _MinId);
                cmdHouse.Parameters.AddWithValue("@InstitutionCode", _inst);
                cmdHouse.Parameters.AddWithValue("@TaxYearID", Convert.ToInt32(LblAssCurYrID.Text));

                // Output parameters must be added before execution; ErrMsg holds up to 500
                // characters.
                cmdHouse.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                cmdHouse.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;

                cmdHouse.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                cmdHouse.Parameters["@ErrID"].Direction = ParameterDirection.Output;


                var success = StoreProcedureHandler.ExecuteSqlCommand(cmdHouse, Constants.Conn);

                // Output values can only be read after the command has run; a NULL ErrID makes the
                // int cast throw and ends in the catch.
                var theMessage = (string)cmdHouse.Parameters["@ErrMsg"].Value;
                var theID = (int)cmdHouse.Parameters["@ErrID"].Value;

                LblMsg.Text = theMessage;

                if (theID > 0)
                {
                    mg.StatusId = 1;

                    LblMsg.Text = theMessage;
                }
                else
                {
                    mg.StatusId = -1;

                    LblMsg.Text = theMessage;
                }


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();

                var exceptionMessage = ex.Output();

                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {exceptionMessage}");

                transfer = true;
            }

            if (transfer) Response.Redirect("~/Issues");

            return mg;
        }

        // AutoFreshAssessed
        private MessageClass AutoFreshAssessed()
        {
            #region Get Session agentutin

            // Saves the assessment: it copies header values from the form, labels and session into
            // an AssessRepository, turns each repeater row into a detail row, and hands both to
            // AssessRepository_BulkInsert. On success it runs UpdateRevenueAssessment and shows
            // the success popup; otherwise it clears the repeater and shows the error popup. It
            // expects BtnSave_Click to have filled LblAssCurYrID and LblAssessmentApprovalCode
            // first.
            var ams = new MessageClass();

            // Each row writes its agent UTIN, location address and location name into session, so
            // the values kept are those of the last row; the header below reads them back.
            foreach (RepeaterItem item in RptPayerFreshAsst.Items)
            {
                HiddenField HiddenFieldAgentUTIN = (HiddenField)item.FindControl("HiddenFieldAgentUTIN");
                string Hiddenagentutin = HiddenFieldAgentUTIN.Value;

                if (Hiddenagentutin != null)
                {
                    String MyName = Convert.ToString(Hiddenagentutin);

                    Session["agentutinpay"] = MyName;

                    Label Lblrevlocaddres = (Label)item.FindControl("Lblrevlocaddrs");

                    Session["revlocadresst"] = Lblrevlocaddres.Text;

                    Label LblLocationName = (Label)item.FindControl("LblLocationNames");

                    Session["LblLocationNames"] = LblLocationName.Text;

                }
            }

            #endregion
            var asstp = new AssessRepository();

            // TryParse leaves longValues at 0 when the selected value is not a number, so the
            // placeholder becomes AgentId 0 here instead of throwing.
            bool myGuid = Int64.TryParse(DdlTaxAgent.SelectedValue, out long longValues);

            asstp.TaxYearId = Convert.ToInt32(LblAssCurYrID.Text);
            asstp.TaxYear = DdlTaxYear.SelectedItem.Text.Trim();
            asstp.AgentId = (longValues);
            asstp.AgentUtin = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["agentutinpay"]);
            asstp.AgentName = DdlTaxAgent.SelectedItem.Text.Trim();
            asstp.PhoneNumber = LblPhone.Text.Trim();
            asstp.EmailAddress = LblEmail.Text.Trim();
            asstp.Year = Convert.ToInt32(DdlTaxYear.SelectedItem.Text);
            // LblAssessmentApprovalCode holds the approval count written by
            // GetAppMaxAssessmentApprovalCount; an empty label makes Convert.ToInt32 throw.
            asstp.MaxApprovedCount = Convert.ToInt32(LblAssessmentApprovalCode.Text);
            asstp.MinId = Convert.ToInt32(Session["MinID"]);
            asstp.InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
            asstp.Createdby = Convert.ToString(Session["UserName"]);
            asstp.CreatedById = Convert.ToInt32(Session["UserID"]);
            // Total is the grand balance (amount plus unpaid), TotalAmount is the sum of current
            // amounts and TotalUpaidLiabilities is the unpaid sum, each parsed back from its N2
            // label.
            asstp.Total = Convert.ToDecimal(LblTotalBalances.Text);
            // Reads the session key directly, so it relies on the repeater loop above having set
            // it in this or an earlier request.
            asstp.RevLocAddress = Session["revlocadresst"].ToString();
            asstp.TotalAmount = Convert.ToDecimal(LblTotal.Text);
            asstp.TotalUpaidLiabilities = Convert.ToDecimal(LblTotalOutstanding.Text);
            asstp.AsstLocation = Zaldetor.DataAccess.Entity.SessionNullChecker.ObjectToString(Session["LblLocationNames"]);
            asstp.MerchantCode = Convert.ToString(Session["StateID"]);

            // The property returns a fresh empty table on each read, so this copy is the only one
            // that gets filled.
            var assResposDetailsDataTable = GetAssResposDetailsDataTable;

            #region Payer Donor
            // One detail row per repeater item, taken from that row's labels; any label that does
            // not convert throws, and the exception reaches the catch in BtnSave_Click.
            foreach (RepeaterItem item in RptPayerFreshAsst.Items)
            {
                var lblMyId = (Label)item.FindControl("lblMyId");
                int myIdr = Convert.ToInt32(lblMyId.Text);

                var LblsrevlocID = (Label)item.FindControl("LblsrevlocID");

                var lblRevPayerId = (Label)item.FindControl("LblRevPayerId");

                //Get Amount to Pay Remit To Your Revenue Office
                var lblamount = (Label)item.FindControl("lblamt");
                decimal revenueAmount = Convert.ToDecimal(lblamount.Text);

                var lblAmountUnpaid = (Label)item.FindControl("lblAmountUnpaid");
                decimal lblAmountUnpaiditem = Convert.ToDecimal(lblAmountUnpaid.Text);

                var revenueName = Convert.ToString(((Label)item.FindControl("lblrevname")).Text);

                int revdespIDs = Convert.ToInt32(LblsrevlocID.Text);

                string aliasname = Convert.ToString(((Label)item.FindControl("lblAliasname")).Text);

                long revPayerId = Convert.ToInt64(lblRevPayerId.Text);

                var dr = assResposDetailsDataTable.NewRow();

                dr["RevenueID"] = myIdr;
                dr["Amount"] = revenueAmount;
                dr["UnpaidLiabilities"] = lblAmountUnpaiditem;
                dr["RevenueName"] = revenueName;
                dr["AliasName"] = aliasname;
                dr["RevdespID"] = revdespIDs;
                dr["RevPayerID"] = revPayerId;

                assResposDetailsDataTable.Rows.Add(dr);
            }

            #endregion

            var assResoService = new AssessRepositoryService();

            // The result must be non-null with Status true to count as saved; any other result,
            // including null, takes the failure branch.
            var assResposRefNo = assResoService.AssessRepository_BulkInsert(asstp, assResposDetailsDataTable);

            if (assResposRefNo != null && assResposRefNo.Status)
            {
                // The reversal update runs only after a successful insert; its StatusId is then
                // overwritten with 1, so the save is reported as successful whatever the procedure
                // returned, while LblMsg keeps the procedure's message.
                ams = UpdateRevenueAssessment();

                ams.StatusId = 1;
                ams.StatusMessage = string.Concat("Congratulations! Payer assessment successful.");
                ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true);
                LblGudMsg.Text = ams.StatusMessage;
            }
            else
            {
                RptPayerFreshAsst.DataSource = null;
                RptPayerFreshAsst.DataBind();

                // Shows the ErrMsg held on the header object in red.
                LblMsg.Text = asstp.ErrMsg;
                LblMsg.ForeColor = System.Drawing.Color.Red;
                LblMsg.Visible = true;


                ams.StatusId = -1;
                ams.StatusMessage = string.Concat("Payer assessment not successfully setup, please try again.");
                ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = ams.StatusMessage;
            }

            return ams;
        }

        // GetIdYear
        private MessageClass GetCurrentYearId()
        {
            // Resolves the selected year text to its TaxYearID through dbo.TaxYear and stores it
            // in LblAssCurYrID, the label that later lookups and the save read; no matching row
            // gives StatusId -1 with an invalid-year message and leaves the label unchanged.
            var transfer = false;

            var mg = new MessageClass();

            string selyear = DdlTaxYear.SelectedItem.Text;
            try
            {
                // A plain text command sent through StoreProcedureHandler.SqlSelect, with the list
                // text passed as the year.
                SqlCommand cmdRev = new SqlCommand("SELECT * FROM dbo.TaxYear WHERE TaxYear.Year = @Year");
                cmdRev.Parameters.AddWithValue("@Year", selyear);
                var payAssResponse = StoreProcedureHandler.SqlSelect(cmdRev, Constants.Conn);

                if (payAssResponse != null && payAssResponse.Rows.Count > 0)
                {
                    // Only the first matching row is used if the year appears more than once.
                    LblAssCurYrID.Text = SessionNullChecker.ObjectToString(payAssResponse.Rows[0]["TaxYearID"]);

                    mg.StatusId = 1;
                }
                else
                {
                    mg.StatusMessage = "Invalid assessment year, Please try again.";
                    mg.StatusId = -1;
                }
            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();

                var exceptionMessage = ex.Output();

                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {exceptionMessage}");

                transfer = true;
            }

            if (transfer) Response.Redirect("~/Issues");

            return mg;
        }

        // GetAssResposDetatilsDataTable
        private DataTable GetAssResposDetailsDataTable
        {

            get
            {
                // Column names and types here must match the keys and values AutoFreshAssessed
                // writes into each row, e.g. RevPayerID as long and Amount as decimal.
                var dt = new DataTable()
                {
                    TableName = "AssRepostoryTable"
                };

                dt.Columns.Add(new DataColumn("RevenueID", typeof(int)));
                dt.Columns.Add(new DataColumn("RevdespID", typeof(int)));
                dt.Columns.Add(new DataColumn("RevPayerID", typeof(long)));
                dt.Columns.Add(new DataColumn("RevenueName", typeof(string)));
                dt.Columns.Add(new DataColumn("AliasName", typeof(string)));
                dt.Columns.Add(new DataColumn("Amount", typeof(decimal)));
                dt.Columns.Add(new DataColumn("UnpaidLiabilities", typeof(decimal)));

                return dt;
            }
        }

        //SendMail
        private MessageClass SendMail()
        {
            // Builds an HTML notice from the Tiers/MessageProject.html template for the payer's
            // approved assessment in VwApproveAsstForOnline and mails it to the payer's address
            // using the SMTP settings in appSettings. No row gives StatusId -1 and an on-page
            // error; an empty email address returns -1 without sending; a send failure shows an
            // error and queues an error report, yet still returns StatusId 1.
            var message = new MessageClass();

            string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

            #region GetConnection
            DbConnection.CheckConnection();

            _con.Close();
            _con.Open();
            #endregion

            // The view is matched on the selected agent and the tax year ID in LblAssCurYrID; only
            // the first row feeds the template.
            string queryy = "SELECT * FROM dbo.VwApproveAsstForOnline WHERE AgentID = @AgentID AND TaxYearID = @TaxYearID";

            using (SqlConnection conn = new SqlConnection(constr))
            {
                using (SqlCommand cmdi = new SqlCommand(queryy, conn))
                {
                    cmdi.CommandType = CommandType.Text;
                    cmdi.Connection = conn;
                    cmdi.Parameters.AddWithValue("@AgentID", DdlTaxAgent.SelectedValue);
                    cmdi.Parameters.AddWithValue("@TaxYearID", LblAssCurYrID.Text);

                    SqlDataAdapter sdz = new SqlDataAdapter(cmdi);
                    DataTable dtz = new DataTable();
                    var respons = sdz.Fill(dtz);

                    if (respons > 0)
                    {
                        string filePath = Server.MapPath("~/Tiers/MessageProject.html");

                        string readFile = System.IO.File.ReadAllText(filePath);

                        // Each ##...## placeholder in the template is replaced by plain string
                        // replacement, so a placeholder spelled differently in the file is left as
                        // it is.
                        readFile = readFile.Replace("##MinistryName##", Convert.ToString(Session["MinName"]));
                        readFile = readFile.Replace("##AgentName##", dtz.Rows[0]["AgentName"].ToString());
                        // Total_Liabilities is shown with two decimals, e.g. 4500.5 becomes
                        // 4,500.50.
                        readFile = readFile.Replace("##Total##", string.Format("{0:N2}", Convert.ToDecimal(dtz.Rows[0]["Total_Liabilities"])));
                        readFile = readFile.Replace("##StateName##", Convert.ToString(Session["StateName"]));
                        readFile = readFile.Replace("##Year##", dtz.Rows[0]["TaxYear"].ToString());
                        readFile = readFile.Replace("##ZaldetorAssessment No.##", dtz.Rows[0]["AssReposRefNo"].ToString());

                        var emaild = dtz.Rows[0]["Email"].ToString();

                        var sendmail = ConfigurationManager.AppSettings["UserEmail"];

                        if (string.IsNullOrWhiteSpace(emaild))
                        {
                            message.StatusId = -1;
                            // Returning from inside the using blocks still disposes the command
                            // and the connection.
                            return message;
                        }

                        MailMessage msghome = new MailMessage(sendmail, emaild)
                        {
                            Subject = "Auto Response Email",
                            Body = readFile,
                            BodyEncoding = Encoding.UTF8,
                            IsBodyHtml = true
                        };

                        SmtpClient smth = new SmtpClient(ConfigurationManager.AppSettings["Host"], Convert.ToInt32(ConfigurationManager.AppSettings["Port"]));

                        NetworkCredential NetworkClientwd = new NetworkCredential(ConfigurationManager.AppSettings["UserEmail"], ConfigurationManager.AppSettings["Password"]);

                        smth.EnableSsl = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableSsl"]);
                        // Assigning Credentials after UseDefaultCredentials replaces the default
                        // credentials with the configured account, so the order of these two lines
                        // matters.
                        smth.UseDefaultCredentials = true;
                        smth.Credentials = NetworkClientwd;

                        try
                        {
                            smth.Send(msghome);
                            message.StatusId = 1;
                        }
                        catch (Exception ex)
                        {
                            LblMsg.Text = "Oh! We are sorry; Something went wrong, please try again";
                            LblMsg.Visible = true;
                            // Hangfire stores the call and its arguments and runs it later in a
                            // background job, outside this request.
                            Hangfire.BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                            message.StatusId = 1;
                        }
                    }
                    else
                    {
                        LblMsg.Text = "Oh! We are sorry; Something went wrong, please try again";
                        LblMsg.Visible = true;
                        message.StatusMessage = LblMsg.Text;
                        message.StatusId = -1;
                    }

                    if (_con.State == ConnectionState.Open)
                    {
                        _con.Close();
                    }

                    conn.Close();
                }
            }

            DbConnection.CheckConnection();

            _con.Close();
            return message;
        }

        //SendMailss
        private void SendMails()
        {
            // Sends the same template mail as SendMail, but through a data reader on the shared
            // _con and without returning a result: it reads the first row, fills the template and
            // sends; no row closes _con and shows an error, and an empty email address returns
            // silently.
            DbConnection.CheckConnection();

            _str = "SELECT * FROM dbo.VwApproveAsstForOnline WHERE AgentID = @AgentID AND TaxYearID = @TaxYearID";

            _cmd = new SqlCommand(_str, _con);
            _cmd.Parameters.AddWithValue("@AgentID", DdlTaxAgent.SelectedValue);
            // The tax year parameter here is the year list's value, which is the year text itself
            // because the items were added as plain strings.
            _cmd.Parameters.AddWithValue("@TaxYearID", DdlTaxYear.SelectedValue);

            SqlDataReader sdap = _cmd.ExecuteReader();
            // Read is called once before HasRows is checked, so only the first row's columns are
            // used below.
            sdap.Read();

            if (sdap.HasRows)
            {
                string filePath = Server.MapPath("~/Tiers/MessageProject.html");

                string readFile = System.IO.File.ReadAllText(filePath);

                readFile = readFile.Replace("##MinistryName##", Convert.ToString(Session["MinName"]));
                readFile = readFile.Replace("##AgentName##", sdap["AgentName"].ToString());
                readFile = readFile.Replace("##Total##", string.Format("{0:N2}", Convert.ToDecimal(sdap["Total_Liabilities"])));
                readFile = readFile.Replace("##StateName##", Convert.ToString(Session["StateName"]));
                readFile = readFile.Replace("##Year##", sdap["TaxYear"].ToString());
                readFile = readFile.Replace("##ZaldetorAssessment No.##", sdap["AssReposRefNo"].ToString());

                var emaild = sdap["Email"].ToString();

                var sendmail = ConfigurationManager.AppSettings["UserEmail"];

                if (string.IsNullOrWhiteSpace(emaild))
                {
                    return;
                }

                MailMessage msghome = new MailMessage(sendmail, emaild)
                {
                    Subject = "Auto Response Email",
                    Body = readFile,
                    BodyEncoding = Encoding.UTF8,
                    IsBodyHtml = true
                };

                SmtpClient smth = new SmtpClient(ConfigurationManager.AppSettings["Host"], Convert.ToInt32(ConfigurationManager.AppSettings["Port"]));

                NetworkCredential NetworkClientwd = new NetworkCredential(ConfigurationManager.AppSettings["UserEmail"], ConfigurationManager.AppSettings["Password"]);

                smth.EnableSsl = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableSsl"]);
                smth.UseDefaultCredentials = true;
                smth.Credentials = NetworkClientwd;

                try
                {
                    smth.Send(msghome);
                }
                catch (Exception ex)
                {
                    LblMsg.Text = "Oh! We are sorry; Something went wrong, please try again";
                    LblMsg.Visible = true;
                    Hangfire.BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                }
            }
            else
            {
                if (_con.State == ConnectionState.Open)
                {
                    _con.Close();
                }

                LblMsg.Text = "Oh! We are sorry; Something went wrong, please try again";
                LblMsg.Visible = true;
            }
        }

        // GetMaxApprovalCount
        private void GetAppMaxAssessmentApprovalCount()
        {
            // Looks up the approval count set for this institution and the configured
            // AssessmentApprovalCode in dbo.MaxApprovalCount and writes it to
            // LblAssessmentApprovalCode, which AutoFreshAssessed reads as MaxApprovedCount; with
            // no row, the label keeps its earlier text.
            MessageClass mg = new MessageClass();

            string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

            #region GetConnection
            DbConnection.CheckConnection();

            _con.Close();
            // _con is closed and reopened around the lookup, while the query itself runs on its
            // own connection from the constr string.
            _con.Open();
            #endregion

            string query = "SELECT DISTINCT AppApprovalCode, AppApprovalCount FROM dbo.MaxApprovalCount where InstitutionCode = @InstitutionCode AND AppApprovalCode = @AppApprovalCode";

            using (SqlConnection conn = new SqlConnection(constr))
            {
                using (SqlCommand cmd = new SqlCommand(query, conn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                    // The ?? only applies when Convert.ToString returns null.
                    cmd.Parameters.AddWithValue("@AppApprovalCode", Convert.ToString(Global.Configs.AssessmentApprovalCode) ?? string.Empty);

                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();

                    var resp = sda.Fill(dt);

                    if (resp > 0)
                    {
                        // DISTINCT can still yield several rows if the counts differ; the first
                        // row is taken.
                        LblAssessmentApprovalCode.Text = dt.Rows[0]["AppApprovalCount"].ToString();

                        mg.StatusId = 1;
                    }
                    else
                    {
                        mg.StatusMessage = "Invalid assessment year, Please try again.";
                        mg.StatusId = -1;
                    }

                    conn.Close();
                }
            }

            DbConnection.CheckConnection();

            _con.Close();
        }
        #endregion

        #region Button Save
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            // Runs the save in a fixed order: the tax year ID first, then the approval count, then
            // the insert; both lookups write the labels AutoFreshAssessed reads, so reordering
            // them would feed it stale or empty values.
            var transfer = false;

            try
            {
                // Get Tax Year ID.
                var resultTaxYear = GetCurrentYearId();

                // Get App Approval Code.
                GetAppMaxAssessmentApprovalCount();

                // Only the year lookup's result is checked; the approval count method returns
                // nothing, and an empty count label shows up as a conversion error inside
                // AutoFreshAssessed.
                if (resultTaxYear.IsSuccessful)
                {
                    // Auto Fresh Assessment.
                    var resultautopayasstsetup = AutoFreshAssessed();

                    if (resultautopayasstsetup.IsSuccessful)
                    {
                        resultautopayasstsetup.StatusId = 1;
                        resultautopayasstsetup.StatusMessage = string.Concat("Congratulations! Payer assessment successful.");
                        ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true);
                        LblGudMsg.Text = resultautopayasstsetup.StatusMessage;

                        // The success text is also kept in session under GudPayaresponsemessage.
                        Session["GudPayaresponsemessage"] = resultautopayasstsetup.StatusMessage;
                    }
                    else
                    {
                        resultautopayasstsetup.StatusId = -1;
                        resultautopayasstsetup.StatusMessage = string.Concat("Payer assessment not successfully setup, please try again or contact the administrator");
                        ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = resultautopayasstsetup.StatusMessage;
                    }
                }
                else
                {
                    resultTaxYear.StatusId = -1;
                    // The status message from GetCurrentYearId, e.g. the invalid-year text, is
                    // shown unchanged.
                    resultTaxYear.StatusMessage = resultTaxYear.StatusMessage;
                    ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = resultTaxYear.StatusMessage;
                    return;
                }
            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();

                var exceptionMessage = ex.Output();

                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {exceptionMessage}");

                transfer = true;

                Console.WriteLine(ex.Message);
            }

            if (transfer) Response.Redirect("~/Issues");
        }

        // CheckAss 
        private MessageClass CheckasspayaAwaitingReversal()
        {
            // Second gate in the payer check chain: an AssessRepository row for the agent, tax
            // year ID, MinID and institution that is approved, marked deleted and not reversed
            // blocks assessment with an awaiting-reversal message; otherwise BindRevenuePayer
            // loads the revenue rows, and its result decides whether Save is enabled.
            var mg = new MessageClass();

            var transfer = false;

            try
            {
                var con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

                if (con.State == ConnectionState.Closed) con.Open();

                var query = "SELECT * FROM AssessRepository where AgentID = @AgentID AND TaxYearID = @TaxYearID AND MinID = @MinID AND InstitutionCode = @InstitutionCode AND IsDeleted = 1 AND IsApproved = 1 AND IsReversed = 0";

                var cmd = new SqlCommand(query, con);
                cmd.Parameters.AddWithValue("@AgentID", DdlTaxAgent.SelectedValue);
                cmd.Parameters.AddWithValue("@TaxYearID", Convert.ToInt32(LblAssCurYrID.Text));
                cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));

                var sda = new SqlDataAdapter(cmd);

                var dt = new DataTable();

                var resultdel = sda.Fill(dt);

                if (resultdel > 0)
                {
                    LblMsg.Text = "Tax Payer already assessed but reversed, thus; Awaiting reversal approval. Contact your 'Checker'.";
                    LblMsg.Visible = true;
                    BtnSave.Enabled = false;
                    mg.StatusId = -1;
                    mg.StatusMessage = LblMsg.Text;
                    ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = mg.StatusMessage;
                }
                else
                {
                    mg = BindRevenuePayer();

                    if (mg.IsSuccessful)
                    {
                        LblMsg.Text = "";
                        LblMsg.Visible = false;
                        BtnSave.Enabled = true;
                        // The status from BindRevenuePayer is kept as it is and the message is
                        // blanked, so the good-message label is emptied too.
                        mg.StatusId = mg.StatusId;
                        mg.StatusMessage = LblMsg.Text;
                        LblGudMsg.Text = mg.StatusMessage;
                    }
                    else
                    {
                        mg.StatusId = -1;
                        // Reached when BindRevenuePayer's message does not report success, e.g.
                        // when its display query returns no rows, which leaves Save hidden.
                        LblMsg.Text = "Unable to retrieve any Revenue Setup for the selected payer, please try again or contact the administrator";
                        ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                    }
                }

                if (con.State == ConnectionState.Open) con.Close();
            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();

                var exceptionMessage = ex.Output();

                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {exceptionMessage}");

                transfer = true;
                mg.StatusMessage = ex.Message;
                mg.StatusId = -1;
            }

            if (transfer) Response.Redirect("~/Issues");

            return mg;
        }

        // CheckAss 
        private MessageClass CheckasspayaAwaitingReversal1()
        {
            // Variant of the reversal gate that ignores IsApproved and reports failures through a
            // queued Hangfire error mail instead of the SQL log; on success it sets StatusId 1
            // with a success message but keeps LblMsg hidden.
            var mg = new MessageClass();

            var transfer = false;

            try
            {
                var con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

                if (con.State == ConnectionState.Closed) con.Open();

                var query = "SELECT * FROM AssessRepository where AgentID = @AgentID AND TaxYearID = @TaxYearID AND MinID = @MinID AND InstitutionCode = @InstitutionCode AND IsDeleted = 1 AND IsReversed = 0";

                var cmd = new SqlCommand(query, con);
                cmd.Parameters.AddWithValue("@AgentID", DdlTaxAgent.SelectedValue);
                // TaxYearID is taken from the year list's value, which is the year number itself,
                // not the ID held in LblAssCurYrID.
                cmd.Parameters.AddWithValue("@TaxYearID", Convert.ToInt32(DdlTaxYear.SelectedValue));
                cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));

                var sda = new SqlDataAdapter(cmd);

                var dt = new DataTable();

                var resultdel = sda.Fill(dt);

                if (resultdel > 0)
                {
                    LblMsg.Text = "Tax Payer already assessed but reversed, thus; Awaiting reversal approval. Contact your 'Checker'.";
                    LblMsg.Visible = true;
                    BtnSave.Enabled = false;
                    mg.StatusId = -1;
                    mg.StatusMessage = LblMsg.Text;
                    ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = mg.StatusMessage;
                }
                else
                {
                    mg = BindRevenuePayer();

                    if (mg.IsSuccessful)
                    {
                        LblMsg.Text = "Payer Assessed Successfully";
                        LblMsg.Visible = false;
                        BtnSave.Enabled = true;
                        mg.StatusId = 1;
                        mg.StatusMessage = LblMsg.Text;
                    }
                    else
                    {
                        mg.StatusId = -1;
                    }
                }

                if (con.State == ConnectionState.Open) con.Close();
            }
            catch (Exception ex)
            {
                // The exception is handed to a background job rather than logged here, and the
                // request is then redirected.
                Hangfire.BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                Console.WriteLine(ex.Message);
                transfer = true;
                mg.StatusMessage = ex.Message;
                mg.StatusId = -1;
            }

            if (transfer) Response.Redirect("~/Issues");

            return mg;
        }
        #endregion
    }
}
