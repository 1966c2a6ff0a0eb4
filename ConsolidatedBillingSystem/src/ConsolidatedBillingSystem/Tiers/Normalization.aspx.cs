/*
 * Lets a signed-in user pick a tax year and a tax payer, load that payer's approved assessments
 * from a remote web API, and confirm payments against them by posting a JSON request to a
 * payment-confirmation service. Page_Load checks the session, then BindTaxYear fills the year list
 * and calls the year-change handler, which calls BindPayer to fill the payer list. Choosing a
 * payer calls BindAllPayerClearance, which fills the repeater and the total. The transaction-type
 * list switches between per-row confirmation and bulk confirmation. lblHarmRefNo decides which
 * path BtnSave takes, and caught exceptions are logged, queued for email and end in a redirect to
 * the issues page.
 */
using ConsolidatedBillingSystem.ErrorLog;
using static ConsolidatedBillingSystem.Global;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using static Zaldetor.Core.Entity.PaymentConfirmation;
using Zaldetor.DataAccess.Entity;
using Hangfire;
using MiLib.WebApi.Hmac.Http;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class Normalization : System.Web.UI.Page
    {
        /// <summary>
        /// Setup runs only on the first GET; a postback keeps control state in view state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Rebinding the dropdowns on every postback would reset their selections before the
            // change handlers, which run after Page_Load, could read them.
            if (!IsPostBack)
            {
                if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
                {
                    // Response.Redirect with one argument ends the response, so nothing below runs
                    // for a user without a session name.
                    Response.Redirect("~/AccessDenied");
                }
                else
                {
                    lbl_InstitutionCode.Text = SessionNullChecker.ObjectToString(Session["InstitutionCode"]);
                    if (string.IsNullOrEmpty(lbl_InstitutionCode.Text))
                    {
                        // An empty institution code would produce broken API URLs in the binding
                        // methods, so the user is sent back to the start page before anything is
                        // bound.
                        Response.Redirect("~/Start");
                    }
                    LblMinID.Text = Convert.ToString(Session["MinID"]);
                    // BindTaxYear indirectly runs DdlTaxYear_SelectedIndexChanged, which shows
                    // BtnSave. The visibility settings below run afterwards, so the first page
                    // shows no buttons or panels until a transaction type is chosen.
                    BindTaxYear();
                    LblMsg.Visible = false;
                    BtnSave.Visible = false;
                    BtnSingleSave.Visible = false;
                    BtnNorm.Visible = false;
                    BtnCancel.Visible = false;
                    PanelTranstype.Visible = false;
                    PanelReceiptDetails.Enabled = false;
                    PanelBulkPayRefNo.Visible = false;
                }
            }
        }
        /// <summary>
        /// Fills the year list newest first, selects the top row and calls the year-change handler
        /// directly with null arguments, which it does not use, so the payer list is filled on
        /// first load as well.
        /// </summary>
        private void BindTaxYear()
        {
            bool blExceptionThrown = false;
            var messageclass = new MessageClass();
            string outputMessage = string.Empty;
            DbConnection.OpenConnection();
            try
            {
                DbConnection.OpenConnection();
                const string strSql = @"SELECT DISTINCT TaxYearID, Year FROM dbo.TaxYear ORDER BY year desc";
                SqlCommand myData = new SqlCommand(strSql);
                DataTable dt = DbUtils.SqlSelect(myData);
                if (dt.HasErrors)
                {

                }
                else
                {
                    DdlTaxYear.DataSource = dt;
                    DdlTaxYear.DataTextField = "Year";
                    DdlTaxYear.DataValueField = "TaxYearID";
                    DdlTaxYear.DataBind();
                    // Both this line and the next select the first row, the newest year, because
                    // of the descending ORDER BY. An empty TaxYear table makes Rows[0] throw, and
                    // the catch block handles that.
                    DdlTaxYear.SelectedValue = dt.Rows[0]["TaxYearID"].ToString();
                    DdlTaxYear.SelectedIndex = 0;
                    DdlTaxYear_SelectedIndexChanged(null, null);
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                // Server.MapPath resolves the relative path against the current request's folder.
                new CreateLogFiles().ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(), ex.Message);
                // Hangfire serializes this call and its arguments and runs it later on a
                // background worker instead of in this request.
                BackgroundJob.Enqueue(
                () => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(), ex.Message));
                blExceptionThrown = true;
                return;
            }
            finally
            {
                // The finally block also runs when the catch block returns, so the connection
                // check happens on every path.
                DbConnection.CheckConnection();
            }

            if (blExceptionThrown)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Fills the payer list with approved payers for the session MinID, using AgentID as the
        /// item value, whereas BindPayer uses AgentUTIN.
        /// </summary>
        private void BindPayer1()
        {
            var obj = new Payer
            {
                MinId = Convert.ToInt32(Session["MinID"])
            };
            Payer obj2 = new Payer { InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]) };
            PayerServices objser = new PayerServices();
            List<Payer> result = objser.Payer_ListAll_ApprovedPayer(obj);
            DdlTaxAgent.DataSource = result;
            DdlTaxAgent.DataTextField = "AgentName";
            DdlTaxAgent.DataValueField = "AgentID";
            DdlTaxAgent.DataBind();
            // The prompt item goes in after DataBind so it stays at index 0 above the bound rows.
            DdlTaxAgent.Items.Insert(0, new ListItem("-- Select Tax Payer --"));
        }
        /// <summary>
        /// Fills the payer list for the chosen year from the remote API. UserLevelId runs first
        /// because it sets Session["MinsCode"], which is read two lines later.
        /// </summary>
        private void BindPayer()
        {
            bool blExceptionThrown = false;
            try
            {
                UserLevelId();
                HttpServiceWrapper wrapper = new HttpServiceWrapper(Configs.ZaldetorWebUrl);

                long MinId = Convert.ToInt64(Session["MinsCode"]);
                int institutioncode = Convert.ToInt32(Session["InstitutionCode"]);
                int taxYear = 0;
                // The year is parsed from the item text (the Year column), not its value
                // (TaxYearID), because the API path takes the year number. A non-numeric text
                // shows LblMsg and leaves the list unchanged.
                bool isValid = int.TryParse(DdlTaxYear.SelectedItem.Text, out taxYear);
                if (!isValid)
                {
                    LblMsg.Visible = true;
                    return;
                }
                // The @ prefixes are verbatim identifiers and change nothing; institution 12 and
                // MinsCode 345 give the path api/DisplayDefaulterAssesHarmSummary/12/{year}/345.
                var payerslist = wrapper.GetRemoteService<List<HarmonizedDl>>("api/DisplayDefaulterAssesHarmSummary/" + @institutioncode + "/" + @taxYear + "/" + @MinId);

                DdlTaxAgent.DataSource = payerslist;
                DdlTaxAgent.DataTextField = "AgentName";
                // AgentUTIN becomes the item value that BindAllPayerClearance and the bulk variant
                // read as SelectedValue when they build their URLs.
                DdlTaxAgent.DataValueField = "AgentUTIN";
                DdlTaxAgent.DataBind();
                // A ListItem built from text alone uses that text as its value, so choosing the
                // prompt sends the prompt text as the UTIN segment.
                DdlTaxAgent.Items.Insert(0, new ListItem("-- Select Tax Payer --"));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                new CreateLogFiles().ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                blExceptionThrown = true;
            }
            if (blExceptionThrown)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Loads the approved assessments of the selected payer and year into the repeater and
        /// shows their total liabilities. It also stores the first record's agent name in session
        /// and its harmonized reference in lblHarmRefNo.
        /// </summary>
        private void BindAllPayerClearance()
        {
            bool blExceptionThrown = false;
            try
            {
                UserLevelId();
                HttpServiceWrapper wrapper = new HttpServiceWrapper(Configs.ZaldetorWebUrl);

                int MinId = Convert.ToInt32(Session["MinsCode"]);
                int institutioncode = Convert.ToInt32(Session["InstitutionCode"]);
                int taxYear = 0;

                bool isValid = int.TryParse(DdlTaxYear.SelectedItem.Text, out taxYear);
                if (!isValid)
                {
                    LblMsg.Visible = true;
                    return;
                }
                string AgentUTIn = DdlTaxAgent.SelectedValue;
                // The path order is institution, year, UTIN and then MinsCode, unlike the
                // payer-list call, which has no UTIN.
                var payerList = wrapper.GetRemoteService<List<HarmonizedDl>>("api/DisplayApprovedPayerFromUtin/" + @institutioncode + "/" + @taxYear + "/" + @AgentUTIn + "/" + @MinId);
                List<HarmonizedDl> emptylist = new List<HarmonizedDl>();
                if (payerList.Count > 0)
                {
                    RptApprovedPayer.DataSource = payerList;
                    RptApprovedPayer.DataBind();
                    var TotalOutstanding = payerList.Sum(x => x.OutStandingLiabilities);
                    var amountPaid = payerList.Sum(x => x.AmountPaid);
                    var TotalDue = payerList.Sum(x => x.TotalLiabilities);
                    var noofassment = payerList.Count;
                    var agentname = payerList.First().AgentName;
                    Session["clearanceAgentName"] = agentname;
                    PanelTranstype.Visible = true;
                    PanelReceiptDetails.Visible = false;
                    PanelBulkPayRefNo.Visible = false;
                    // The "N" format adds group separators and two decimals, for example 1234.5
                    // becomes "1,234.50" under an en-US culture. ConfirmBulkPayment parses this
                    // text back with double.Parse under the same current culture.
                    LblTotalBalances.Text = TotalDue.ToString("N");
                    // A non-empty reference here makes BtnSave_Click take the bulk path.
                    lblHarmRefNo.Text = payerList.First().HAssRefNo;
                    LblMsg.Visible = false;
                }
                else
                {
                    // Takes the repeater's last child control and looks inside its first child for
                    // the trEmpty row, then makes it visible. The repeater is not rebound here, so
                    // it keeps whatever the year change left, which is an empty binding.
                    Control ctrl = RptApprovedPayer.Controls[RptApprovedPayer.Controls.Count - 1].Controls[0];
                    ctrl.FindControl("trEmpty").Visible = true;
                    LblMsg.Text = "No record available";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                new CreateLogFiles().ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                blExceptionThrown = true;
            }
            if (blExceptionThrown)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Asks the bulk endpoint whether the selected payer's assessments can be confirmed as one
        /// payment. If records come back, it shows the bulk reference box and the bulk save button.
        /// If none come back, it leaves the per-row editing enabled and offers only the single
        /// save.
        /// </summary>
        private void BindAllPayerClearanceForBulk()
        {
            bool blExceptionThrown = false;
            try
            {
                UserLevelId();
                HttpServiceWrapper wrapper = new HttpServiceWrapper(Configs.ZaldetorWebUrl);

                int MinId = Convert.ToInt32(Session["MinsCode"]);
                int institutioncode = Convert.ToInt32(Session["InstitutionCode"]);
                int taxYear = 0;
                bool isValid = int.TryParse(DdlTaxYear.SelectedItem.Text, out taxYear);
                if (!isValid)
                {
                    LblMsg.Visible = true;
                    return;
                }
                string AgentUTIn = DdlTaxAgent.SelectedValue;
                var payerList = wrapper.GetRemoteService<List<HarmonizedDl>>("api/DisplayApprovedPayerFromUtinBilkPay/" + @institutioncode + "/" + @taxYear + "/" + @AgentUTIn + "/" + @MinId);
                List<HarmonizedDl> emptylist = new List<HarmonizedDl>();
                if (payerList.Count > 0)
                {
                    var noOfAssesssment = payerList.Count;
                    PanelTranstype.Visible = true;
                    PanelReceiptDetails.Visible = false;
                    PanelBulkPayRefNo.Visible = false;
                    // Sets the reference that routes BtnSave to ConfirmBulkPayment.
                    lblHarmRefNo.Text = payerList.First().HAssRefNo;
                    PanelBulkPayRefNo.Visible = true;
                    PanelAppdPayer.Enabled = true;
                    BtnSave.Visible = true;
                    BtnSingleSave.Visible = false;
                }
                else
                {
                    PanelBulkPayRefNo.Visible = false;
                    PanelBulkPayRefNo.Visible = false;
                    PanelAppdPayer.Enabled = true;
                    LblMsg.Visible = true;
                    LblMsg.Text = "Bulk confirmation not available";
                    BtnSave.Visible = false;
                    // Falls back to per-row entry, so the user can still confirm each assessment
                    // through BtnSingleSave.
                    BtnSingleSave.Visible = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                new CreateLogFiles().ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                blExceptionThrown = true;
            }
            if (blExceptionThrown)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Each payer change reloads the assessments and total for that payer under the currently
        /// selected year.
        /// </summary>
        protected void DdlTaxAgent_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindAllPayerClearance();
        }

        /// <summary>
        /// Refills the payer list for the new year, then clears the repeater and total so
        /// assessments from the previous year or payer are not shown or posted. It also resets the
        /// panels to the pre-selection state.
        /// </summary>
        protected void DdlTaxYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindPayer();
            RptApprovedPayer.DataSource = null;
            RptApprovedPayer.DataBind();
            LblTotalBalances.Text = "";
            BtnSave.Visible = true;
            BtnSingleSave.Visible = false;
            BtnNorm.Visible = false;
            BtnCancel.Visible = false;
            PanelTranstype.Visible = false;
            PanelAppdPayer.Enabled = false;
            PanelReceiptDetails.Visible = false;
            PanelBulkPayRefNo.Visible = false;
            LblMsg.Visible = false;
        }

        /// <summary>
        /// lblHarmRefNo is set only by the two clearance-binding methods, from the first returned
        /// record, and keeps its text across postbacks through view state. An empty label sends
        /// each repeater row on its own; otherwise one bulk payment is posted.
        /// </summary>
        protected void BtnSave_Click(object sender, EventArgs e)
        {

            if (lblHarmRefNo.Text == "")
            {
                ConfirmIndividualPayment();
            }
            else
            {
                ConfirmBulkPayment();
            }
        }

        /**----BtnCancel clicked-----**/
        protected void BtnCancel_Click(object sender, EventArgs e)
        {
            // The redirect starts a fresh non-postback request, so Page_Load re-initialises every
            // control.
            Response.Redirect("~/PaymentNormalization");
        }
        /// <summary>
        /// Sets Session["MinsCode"], which every remote URL uses. When the session's
        /// HarmonizedStatus string equals the configured status, the value comes from
        /// SessionNullChecker applied to a cleared key. Otherwise the ministry code is used.
        /// </summary>
        private void UserLevelId()
        {
            var harmstatus = Convert.ToString(Session["HarmonizedStatus"]);
            var consulidatedstatus = Convert.ToString(Global.Configs.HarmonizedStatus);
            if (harmstatus == Convert.ToString(consulidatedstatus))
            {
                // The key is cleared first, so the next line always converts a null session value.
                Session["MinsCodes"] = null;
                var minscodes = SessionNullChecker.ObjectToString(Session["MinsCodes"]);
                Session["MinsCode"] = minscodes;
            }
            else
            {
                //Then return normal min code.
                Session["MinsCode"] = Convert.ToInt64(Session["MinistryCode"]);
            }
        }
        /// <summary>
        /// Value "1" selects per-row confirmation: the rows become editable and only the single
        /// save shows. Any other value disables the rows and lets BindAllPayerClearanceForBulk
        /// decide between bulk and single save.
        /// </summary>
        protected void ddlTransType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var type = ddlTransType.SelectedValue;
            if (type == "1")
            {
                PanelAppdPayer.Enabled = true;
                PanelBulkPayRefNo.Visible = false;
                LblMsg.Visible = false;
                BtnSave.Visible = false;
                BtnSingleSave.Visible = true;
            }
            else
            {
                PanelAppdPayer.Enabled = false;
                BindAllPayerClearanceForBulk();
            }
        }
        /// <summary>
        /// Posts one assessment record for the whole payer. It uses the harmonized reference as the
        /// transaction reference and carries one item that holds the entered bulk reference and the
        /// displayed total. On Status true it reveals the normalize and cancel buttons and enables
        /// the receipt panel; otherwise it shows the service message in red.
        /// </summary>
        public void ConfirmBulkPayment()
        {
            bool blExceptionThrown = false;
            try
            {
                // The empty-reference check returns before anything is built or sent.
                if (BulkTxtPayRefNo.Text == "")
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please enter payment ref. no";
                    return;
                }
                List<PostPaymentItemed> postPaymentItemneds = new List<PostPaymentItemed>();
                List<PostPaymentAssessmentRecord> postPaymentAssessmentRecords = new List<PostPaymentAssessmentRecord>();
                PostPaymentItemed postPaymentItemed = new PostPaymentItemed();

                postPaymentItemed.PaymentRefNumber = BulkTxtPayRefNo.Text;
                // This reads the "N"-formatted total from BindAllPayerClearance. If no clearance
                // was loaded, the label is empty, double.Parse throws, and the catch block
                // redirects to the issues page.
                postPaymentItemed.Amount = double.Parse(LblTotalBalances.Text);
                postPaymentItemneds.Add(postPaymentItemed);

                PostPaymentAssessmentRecord postPaymentAssessmentRecord = new PostPaymentAssessmentRecord();
                postPaymentAssessmentRecord.TransactionRefNo = lblHarmRefNo.Text;
                postPaymentAssessmentRecord.Name = DdlTaxAgent.SelectedItem.Text;
                postPaymentAssessmentRecord.User = SessionNullChecker.ObjectToString(Session["UserName"]);
                postPaymentAssessmentRecord.TransactionTypeCode = "01";
                postPaymentAssessmentRecord.TransactionTypeName = "Transaction A";
                postPaymentAssessmentRecord.PostPaymentItems = postPaymentItemneds;
                postPaymentAssessmentRecords.Add(postPaymentAssessmentRecord);

                // RecordCount counts payment items, which is 1 here and matches the single
                // assessment record.
                PostPaymentInputRecord postPaymentInputRecord = new PostPaymentInputRecord
                {
                    AppId = "YOUR_APP_ID",
                    RecordCount = postPaymentItemneds.Count,
                    PostPaymentAssessmentRecords = postPaymentAssessmentRecords
                };


                PostPaymentAssessmentRecordOutput outputresponse = new PostPaymentAssessmentRecordOutput();
                List<PostPaymentAssessmentRecordOutput> posoutput = new List<PostPaymentAssessmentRecordOutput>();
                // The client is disposed when the using block ends, after the response has been
                // read.
                using (var client = new MiHmacHttpClient("YOUR_APP_ID", "YOUR_HMAC_KEY_BASE64"))
                {
                    client.BaseAddress = new Uri(Global.Configs.ConfirmPaymentUrl);
                    client.DefaultRequestHeaders.Accept.Clear();
                    // Only JSON is accepted, and the formatter serializes the input record with
                    // default Newtonsoft settings.
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    String apiSuffixUrl = "confirmation/payment/assessment";
                    var httpFormatter = new JsonMediaTypeFormatter();
                    httpFormatter.SerializerSettings = new JsonSerializerSettings();
                    // Reading .Result blocks the request thread until the call finishes. Transport
                    // failures surface as an AggregateException, which the general catch block
                    // handles.
                    HttpResponseMessage response = client.PostAsync(apiSuffixUrl, postPaymentInputRecord, httpFormatter).Result;

                    if (!response.IsSuccessStatusCode)
                    {

                        // EnsureSuccessStatusCode throws HttpRequestException here, so a
                        // non-success status is logged and ends on the issues page. The per-row
                        // path shows a retry message instead.
                        response.EnsureSuccessStatusCode();
                    }
                    else
                    {
                        // ReadAsAsync deserializes the JSON body into Outputresonse, and its
                        // Status field, not the HTTP code, decides the outcome shown.
                        Outputresonse outputresonse = response.Content.ReadAsAsync<Outputresonse>().Result;
                        string appytype = outputresonse.AppId;
                        int recordcount = outputresonse.RecordCount;
                        posoutput = outputresonse.postPaymentAssessmentRecordOutputs;
                        bool status = outputresonse.Status;
                        string message = outputresonse.StatusMessage;
                        if (status == true)
                        {
                            BtnNorm.Visible = true;
                            BtnCancel.Visible = true;
                            PanelReceiptDetails.Enabled = true;
                        }
                        else
                        {
                            LblMsg.ForeColor = Color.Red;
                            LblMsg.Text = message;
                            LblMsg.Visible = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                new CreateLogFiles().ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                blExceptionThrown = true;
            }
            if (blExceptionThrown)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Builds one assessment record per repeater row, each carrying a single item with that
        /// row's payment reference and amount. For example, three rows give three records of one
        /// item each and a RecordCount of 3. It posts them in one request and shows the result the
        /// same way the bulk path does.
        /// </summary>
        public void ConfirmIndividualPayment()
        {

            bool blExceptionThrown = false;
            try
            {
                List<PostPaymentItemed> postPaymentItemneds = new List<PostPaymentItemed>();
                List<PostPaymentAssessmentRecord> postPaymentAssessmentRecords = new List<PostPaymentAssessmentRecord>();

                // Repeater.Items holds only the data rows, not the header or footer, so the
                // trEmpty template is never sent.
                foreach (RepeaterItem item in RptApprovedPayer.Items)
                {

                    PostPaymentAssessmentRecord postPaymentAssessmentRecord = new PostPaymentAssessmentRecord();
                    PostPaymentItemed postPaymentItemneds2 = new PostPaymentItemed();
                    List<PostPaymentItemed> postPaymentItemneds3 = new List<PostPaymentItemed>();


                    Label LblItemRefNo = (Label)item.FindControl("lblItemRefNo");
                    TextBox TxtPayRefNo = (TextBox)item.FindControl("TxtPayRefNo");
                    TextBox TxtAmtPaid = (TextBox)item.FindControl("TxtAmtPaid");

                    postPaymentAssessmentRecord.Name = DdlTaxAgent.SelectedItem.Text;
                    postPaymentAssessmentRecord.User = SessionNullChecker.ObjectToString(Session["UserName"]);
                    postPaymentAssessmentRecord.TransactionTypeCode = "01";
                    postPaymentAssessmentRecord.TransactionTypeName = "Transaction A";
                    postPaymentAssessmentRecord.TransactionRefNo = LblItemRefNo.Text;

                    postPaymentItemneds2.PaymentRefNumber = TxtPayRefNo.Text;
                    // An empty or non-numeric amount in any row throws before the request is sent,
                    // so no row is posted and the catch block redirects to the issues page.
                    postPaymentItemneds2.Amount = double.Parse(TxtAmtPaid.Text);

                    postPaymentItemneds3.Add(postPaymentItemneds2);


                    postPaymentAssessmentRecord.PostPaymentItems = postPaymentItemneds3;
                    postPaymentAssessmentRecords.Add(postPaymentAssessmentRecord);
                }
                PostPaymentInputRecord postPaymentInputRecord = new PostPaymentInputRecord
                {
                    AppId = "YOUR_APP_ID",
                    RecordCount = postPaymentAssessmentRecords.Count,
                    PostPaymentAssessmentRecords = postPaymentAssessmentRecords
                };

                PostPaymentAssessmentRecordOutput outputresponse = new PostPaymentAssessmentRecordOutput();
                List<PostPaymentAssessmentRecordOutput> posoutput = new List<PostPaymentAssessmentRecordOutput>();
                using (var client = new MiHmacHttpClient("YOUR_APP_ID", "YOUR_HMAC_KEY_BASE64"))
                {
                    client.BaseAddress = new Uri(Global.Configs.ConfirmPaymentUrl);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                    String apiSuffixUrl = "confirmation/payment/assessment";
                    var httpFormatter = new JsonMediaTypeFormatter();
                    httpFormatter.SerializerSettings = new JsonSerializerSettings();
                    HttpResponseMessage response = client.PostAsync(apiSuffixUrl, postPaymentInputRecord, httpFormatter).Result;

                    // A non-success status only shows a retry message here; nothing is thrown or
                    // logged.
                    if (!response.IsSuccessStatusCode)
                    {
                        LblMsg.Text = "Confirmation not successful, please try again";
                        LblMsg.Visible = true;
                    }
                    else
                    {
                        Outputresonse outputresonse = response.Content.ReadAsAsync<Outputresonse>().Result;
                        string appytype = outputresonse.AppId;
                        int recordcount = outputresonse.RecordCount;
                        posoutput = outputresonse.postPaymentAssessmentRecordOutputs;
                        bool status = outputresonse.Status;
                        string message = outputresonse.StatusMessage;
                        if (status == true)
                        {
                            BtnNorm.Visible = true;
                            BtnCancel.Visible = true;
                            PanelReceiptDetails.Enabled = true;
                        }
                        else
                        {
                            LblMsg.ForeColor = Color.Red;
                            LblMsg.Text = message;
                            LblMsg.Visible = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                new CreateLogFiles().ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                blExceptionThrown = true;
            }
            if (blExceptionThrown)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// BtnSingleSave always uses the per-row path, whatever lblHarmRefNo holds.
        /// </summary>
        protected void BtnSingleSave_Click(object sender, EventArgs e)
        {
            ConfirmIndividualPayment();
        }

        #region --Insert payment history--
        /// <summary>
        /// Calls the ledger stored procedure with values read from session and the page. The
        /// returned StatusId is 1 when DbUtils.SqlSelect returns a table and -1 when it returns
        /// null, and the matching message is stored in session under a success or failure key.
        /// </summary>
        private MessageClass InsertPaymentHistory()
        {
            MessageClass msgclass = new MessageClass();
            bool blExceptionThrown = false;

            try
            {
                var merchantcode = Convert.ToInt32(Session["InstitutionCode"]);
                // MinsCode goes through Int32 before becoming a string, so a value outside the
                // Int32 range throws OverflowException, which the catch block handles.
                var minid = Convert.ToInt32(Session["MinsCode"]).ToString();
                const string strSql = (@"[usp_InsertPayaPaymentLedgerReversal]");
                SqlCommand myData = new SqlCommand(strSql) { CommandType = CommandType.StoredProcedure };
                myData.Parameters.AddWithValue("@MerchantCode", merchantcode);
                // ToString on a missing session key throws NullReferenceException, and the catch
                // block turns that into a redirect to the issues page.
                myData.Parameters.AddWithValue("@AgentUTIN", Session["hiddenAgentUtin"].ToString());
                myData.Parameters.AddWithValue("@MinID", minid);
                myData.Parameters.AddWithValue("@AssessmentRefNo", Session["asstRefNo"].ToString());
                // The narration joins two session values, so a level "Stage 2" and a name "X" give
                // "Stage 2 of X".
                myData.Parameters.AddWithValue("@Narration", Session["level"].ToString() + " of " + Session["hiddenRevName"].ToString());
                myData.Parameters.AddWithValue("@Credit", Session["unpaid"].ToString() ?? "");
                myData.Parameters.AddWithValue("@CreatedBy", Session["UserName"].ToString() ?? "");

                DataTable dtx = DbUtils.SqlSelect(myData);
                Console.WriteLine(dtx);
                if (dtx != null)
                {
                    msgclass.StatusId = 1;
                    LblMsg.Text = "Record approved successfully";
                    Session["Gudresponsemessage"] = LblMsg.Text;
                }
                else
                {
                    msgclass.StatusId = -1;
                    LblMsg.Text = "Network error please try again";
                    Session["badresponsemessage"] = LblMsg.Text;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                new CreateLogFiles().ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                blExceptionThrown = true;
            }
            if (blExceptionThrown)
            {
                // Redirect ends the response here, so the return below is reached only when no
                // exception occurred.
                Response.Redirect("~/Issues");
            }
            return msgclass;
        }
        #endregion
    }
}
