/*
 * Runs an approval page for harmonized assessments. On first load it checks the session for an
 * institution code and an approval user level, fills the tax-year list with the current year and
 * locks it. When the approve button is clicked, each payer identifier posted in a hidden field is
 * looked up on a remote web API, and its name, address and total are staged in hidden fields and
 * session. A harmonized record is then built from that staged state and posted back to the API,
 * whose reply picks the success or failure popup. Viewing a payer's details, from a hidden field
 * or a repeater row command, stores the payer id and year in session and redirects to
 * ~/MinistryClearance. Steps are logged through Serilog to a SQL Server table, and caught errors
 * send the user to ~/Issues.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.UI.WebControls;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using Hangfire;
using Newtonsoft.Json;
using Serilog;
using Zaldetor.DataAccess.Utils;
using static ConsolidatedBillingSystem.Global;
using Constants = Zaldetor.DataAccess.Utils.Constants;

namespace ConsolidatedBillingSystem.Tiers
{
    /// <summary>
    /// Web Forms code-behind whose protected control fields are filled from the matching .aspx
    /// markup. Approval state is passed between methods through hidden fields and session keys
    /// rather than parameters, so the order in which those values are written before a record is
    /// built matters.
    /// </summary>
    public class GenerateHarmOverride : System.Web.UI.Page
    {
        protected Label lblBadMessage;
        protected Label LblGudMsg;
        protected Label LblMsg;
        protected Label lblCount;
        protected Label LblUserName;
        protected Label LlbModuleID;
        protected Label lbl_InstitutionCode;
        protected Label LblMinID;
        protected Label lbl_HarmID;
        protected Label Lblpayaname;
        protected Label Lblpayaid;
        protected Label LblMincode;
        protected Label LblPresentAddress;
        protected PlaceHolder PlaceHarmForMins;
        protected DropDownList Ddltaxyear;
        protected Button lblgenerate;
        protected Button BtnViewDetails;
        /// <summary>
        /// Expected to hold a JSON array of payer identifier strings, filled on the client before
        /// the approve button posts back; QuerryReturnStatus returns without doing anything when it
        /// is blank.
        /// </summary>
        protected HiddenField hfSelectedPayer;
        protected HiddenField hfAgentName;
        protected HiddenField hfTotalamount;
        protected HiddenField hfPresentAddress;
        /// <summary>
        /// Expected to hold a single JSON-encoded string, so a quoted value such as "\"ABC\""
        /// deserializes to ABC in BtnViewDetails_OnClick.
        /// </summary>
        protected HiddenField hfSelectedPayerToView;
        protected Repeater VwRevenueListRepeater;

        /// <summary>
        /// Result shape shared by the remote service reply and the local approval loop; StatusId 1
        /// means success, -1 means a stopping failure, and a fresh instance has StatusId 0 with a
        /// null message, which reads as not successful.
        /// </summary>
        private class MessageClass
        {
            public int StatusId { get; set; }
            public string StatusMessage { get; set; }
            /// <summary>
            /// Only StatusId 1 counts as success, so 0, -1 or any other code the service returns
            /// all make callers take the failure path.
            /// </summary>
            public bool IsSuccessful => StatusId == 1;
        }

        private class TaxYears
        {
            public int TaxYear { get; set; }
        }


        /// <summary>
        /// On postbacks the tax-year list is not rebuilt, so the approve handler depends on view
        /// state to bring back the single year item and its selection.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack) return;
            // Convert.ToString turns a missing session entry into an empty string, so an absent or
            // empty institution code is treated as no access.
            if (String.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
            {
                // Response.Redirect(string) ends the response, so the return after it is a guard
                // that is never reached in normal Web Forms execution.
                Response.Redirect("~/AccessDenied");
                return;
            }

            // Runs before the institution label is set, so a user without the approval level is
            // redirected and the rest of the setup does not run.
            DeterminePageRendering();
            lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
            LblMsg.Visible = false;
        }

        /// <summary>
        /// Allows the page only when the session user level equals the configured approval level; a
        /// missing UserLevelID converts to 0, so it is refused unless the configured level is also
        /// 0.
        /// </summary>
        private void DeterminePageRendering()
        {
            var userLevel_Id = Convert.ToInt32(Session["UserLevelID"]);

            var appLevel = Configs.UserApprovalLevelId;

            if (userLevel_Id == Convert.ToInt32(appLevel))
            {
                BindTaxYearOnline();
            }
            else
            {
                Response.Redirect("~/AccessDenied");
            }
        }

        /// <summary>
        /// Fills the year drop-down and disables it, so approvals are always done for the year put
        /// in here and the user cannot choose another one.
        /// </summary>
        private void BindTaxYearOnline()
        {
            lblCount.Visible = true;

            int year = DateTime.Today.Year;
            // The loop starts at 0 and stops once i drops below 0, so it runs exactly once and
            // adds only the current calendar year as text.
            for (int i = 0; i >= 0; i--)
            {
                Ddltaxyear.Items.Add((year - i).ToString());
            }
            Ddltaxyear.SelectedIndex = 0;
            Ddltaxyear_OnSelectedIndexChanged(null, null);
            lblgenerate.Visible = true;
            Ddltaxyear.Enabled = false;
        }

        /// <summary>
        /// Approves each selected payer in turn. It fetches the payer's details from the API,
        /// stages them, then calls GetAssessment to post the harmonized record. The returned object
        /// holds the last successful reply, the first stopping failure, or the default
        /// not-successful state when nothing was selected.
        /// </summary>
        private MessageClass QuerryReturnStatus() 
        {
            
            MessageClass messageClass = new MessageClass();
            bool breakout = false;

            // A blank hidden field returns the default instance with StatusId 0, which
            // lblgenerate_OnClick shows as a failure with an empty message.
            if (string.IsNullOrWhiteSpace(hfSelectedPayer.Value)) return messageClass;

            var selectedPayers = JsonConvert.DeserializeObject<List<string>>(hfSelectedPayer.Value);
            Console.WriteLine(selectedPayers);

            var data = JsonConvert.SerializeObject(selectedPayers);

            // A new SQL Server logger is built and disposed around a single entry; disposing
            // flushes the sink, so the entry is written before the loop starts calling the
            // service.
            var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn,
               schemaName: "dbo", tableName: "Logs"
               , autoCreateSqlTable: false).CreateLogger();
            log.Information("Method:QuerryReturnStatus; Page:GenerateHarmOverride; Selected PayerUtins to be approve - " + data);
            log.Dispose();

            foreach (string payer in selectedPayers)
            {
                // The wrapper and the institution code are rebuilt for every payer; a non-numeric
                // InstitutionCode throws here, before the try block, and so is not handled by the
                // catch below.
                var httpService = new HttpServiceWrapper(Configs.ZaldetorWebUrl);
                int institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                string agentTin = payer;

                try
                {
                    // The lookup sends its parameters as request headers, not in the URL: the
                    // payer identifier, the institution code as merchant code, and the selected
                    // tax year.
                    var headers = new Dictionary<string, string>
                {
                    { "PayerUtin", agentTin },
                    { "MerchantCode", Convert.ToString(institutionCode) },
                    { "TaxYear", Convert.ToString(Ddltaxyear.SelectedValue) }
                };

                    var filterstatus = httpService.GetRemoteService<List<Zaldetor.Core.Entity.HarmonizedDl>>("api/BindoverridepayaWithRequestHeaders", headers);
                    var filterstatuss = JsonConvert.SerializeObject(filterstatus);

                    var serviceLog = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn,
                        schemaName: "dbo", tableName: "Logs"
                        , autoCreateSqlTable: false).CreateLogger();
                    serviceLog.Information("Method:QuerryReturnStatus; Page:GenerateHarmOverride; Record from service - " + filterstatuss);
                    serviceLog.Dispose();

                    // First() throws when the service returns an empty list, and a null list also
                    // throws. Both are handled by the catch below, which marks the result -1 and
                    // leads to the redirect to ~/Issues.
                    var DL0 = filterstatus.First();

                    // Only an empty-string agent name is rejected here; a null name still passes
                    // this check and the payer is staged.
                    if (DL0 != null && DL0.AgentName != "")
                    {
                        // These writes must come before GetAssessment, because
                        // GenerateHarRefOnlineUpdate builds the posted record from hfAgentName,
                        // hfPresentAddress and Session["lblHarmID"] rather than from parameters.
                        hfAgentName.Value = SessionNullChecker.ObjectToString(DL0.AgentName);
                        hfPresentAddress.Value = SessionNullChecker.ObjectToString(DL0.PresentAddress);
                        // The total is written and read back with the invariant culture, so 1500.5
                        // becomes "1500.5" and parses back to 1500.5 whatever the server culture's
                        // decimal separator is.
                        hfTotalamount.Value = Convert.ToDecimal(DL0.TotalLiabilities).ToString(CultureInfo.InvariantCulture);
                        Session["lblHarmID"] = agentTin;
                        Session["harmamount"] = Convert.ToDecimal(hfTotalamount.Value, CultureInfo.InvariantCulture);
                        MessageClass queryReturnstatus = GetAssessment(Convert.ToDecimal(hfTotalamount.Value, CultureInfo.InvariantCulture));

                        // A success is recorded and the loop moves to the next payer, so after
                        // several successes the result carries the message of the last one.
                        if (queryReturnstatus != null && queryReturnstatus.IsSuccessful == true) 
                        {
                            Session["StatusMessage"] = queryReturnstatus.StatusMessage;
                            messageClass.StatusMessage = queryReturnstatus.StatusMessage;
                            messageClass.StatusId = queryReturnstatus.StatusId;
                            continue;
                        }

                        // Only StatusId -1 stops the loop. A null reply or any other non-success
                        // code falls through without changing the result, so a later payer can
                        // still turn the overall result into a success.
                        if (queryReturnstatus != null && queryReturnstatus.StatusId == -1)
                        {
                            messageClass.StatusMessage = queryReturnstatus.StatusMessage;
                            messageClass.StatusId = queryReturnstatus.StatusId;
                            return messageClass;
                        }
                    }
                    else
                    {
                        messageClass.StatusMessage = "Unknown Payer Information, Record not Approve, Pls contact administrator";
                        messageClass.StatusId = -1;
                        return messageClass;
                    }
                }
                catch (Exception ex)
                {
                    messageClass.StatusMessage = ex.Message;
                    messageClass.StatusId = -1;
                    Console.Write(ex.Message);

                    var errorLog = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn,
                        schemaName: "dbo", tableName: "Logs"
                        , autoCreateSqlTable: false).CreateLogger();
                    errorLog.Fatal("Method:QuerryReturnStatus; Page:GenerateHarmOverride when trying to insert approve demand notice throw an error - "
                              + messageClass.StatusMessage);
                    errorLog.Dispose();

                    // The redirect is done after the catch block, not inside it, so the
                    // response-ending exception from Response.Redirect is not caught by catch
                    // (Exception); the -1 result set above is therefore never returned to the
                    // caller.
                    breakout = true;
                }

                if (breakout) { Response.Redirect("~/Issues"); }
            }
            return messageClass;
        }

        /// <summary>
        /// Approve button handler: runs the approval loop and registers exactly one client popup
        /// script, ShowPopupGud on success or ShowPopupBad with the status message otherwise.
        /// </summary>
        protected void lblgenerate_OnClick(object sender, EventArgs e)
        {
            MessageClass queryReturnStatus = QuerryReturnStatus();

            var queryReturnsstatus = JsonConvert.SerializeObject(queryReturnStatus);

            var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn,
                schemaName: "dbo", tableName: "Logs"
                , autoCreateSqlTable: false).CreateLogger();
            // This logger is not disposed here, unlike the ones in QuerryReturnStatus.
            log.Information("Method:GetAssessment; Page:GenerateHarmOverride; Execution of querryReturnstatus method was successful-" + queryReturnsstatus);

            if (queryReturnStatus.IsSuccessful == true)
            {
                LblMsg.Visible = true;
                LblMsg.Text = "Harmonized Assessment Successfully Approved.";
                // The button stays visible after a success, so the same selection can be posted
                // again on a later click.
                lblgenerate.Visible = true;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                LblGudMsg.Text = LblMsg.Text;
            }
            else
            {
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true); lblBadMessage.Text = queryReturnStatus.StatusMessage;
            }
        }

        private void GrdselectedyearCount(int count)
        {
            lblCount.Visible = true;
            if (count > 0)
            {
                lblCount.Text = "There are " + count + " Assessment Record(s) Awaiting Harmonized Approval for the year " + Ddltaxyear.SelectedItem.Text +
                                "; Please Approve by clicking the Approve Button.";
            }
            else
            {
                lblCount.Text = "There are no available Assessment Record(s) awaiting harmonized approval for the selected year.";
                lblgenerate.Enabled = false;
            }
        }

        /// <summary>
        /// Exposed as protected so the .aspx markup, which derives from this class, can read it. It
        /// joins the configured base URL, the institution code and the selected year; for code 12
        /// and year value Y this gives base + "api/Bindoverridepayas/12/Y". The base must end with
        /// a slash for the path to join correctly.
        /// </summary>
        protected string CmbsMdaServicePath
        {
            get
            {
                var breakout = false;
                var serviceUrl = "";
                try
                {
                    serviceUrl = Configs.ZaldetorWebUrl + "api/Bindoverridepayas/" + Session["InstitutionCode"] + "/" +
                             Ddltaxyear.SelectedValue;
                }
                catch (Exception ex)
                {
                    var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn,
                        schemaName: "dbo", tableName: "Logs"
                        , autoCreateSqlTable: false).CreateLogger();
                    log.Fatal("Method:CmbsMdaServicePath Page:GenerateHarmOverride (Could not connect to MDAService 'api/Bindoverridepayas/' - " + ex.Message);
                    breakout = true;
                }

                // On failure the redirect ends the response, so the empty URL is not returned to
                // the markup.
                if (breakout) {Response.Redirect("~/Issues");}

                return serviceUrl;
            }
        }

        /// <summary>
        /// Builds the record from the staged state, posts it to api/Harmonized, and returns null
        /// for a non-success HTTP status. Otherwise it returns the body read as a MessageClass.
        /// Callers treat null as neither success nor a stopping failure.
        /// </summary>
        private MessageClass GetAssessment(decimal harmamount) 
        {
            var generateHArmCollection = GenerateHarRefOnlineUpdate(harmamount);
            var harmCollToSend = JsonConvert.SerializeObject(generateHArmCollection);

            var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn,
                schemaName: "dbo", tableName: "Logs"
                , autoCreateSqlTable: false).CreateLogger();
            log.Information("Method:Successfully fetch record to send to service (GetAssessment); Page:GenerateHarmOverride - " + harmCollToSend);

            var httpService = new HttpServiceWrapper(Configs.ZaldetorWebUrl);

            var response = httpService.PostToRemoteService<Zaldetor.Core.Entity.HarmonizedDl>("api/Harmonized", generateHArmCollection);

            var response_resp = JsonConvert.SerializeObject(response);

            var responseLog = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn,
                schemaName: "dbo", tableName: "Logs"
                , autoCreateSqlTable: false).CreateLogger();
            responseLog.Information("Method:Response after successfully connected to service (GetAssessment); Page:GenerateHarmOverride - " + response_resp);


            if (!response.IsSuccessStatusCode) return null;

            // ReadAsAsync comes from the Web API formatting extensions; .Result blocks the request
            // thread until the body has been read and deserialized.
            var content = response.Content.ReadAsAsync<MessageClass>().Result;

            var resp = JsonConvert.SerializeObject(content);

            var contentLog = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn,
                schemaName: "dbo", tableName: "Logs"
                , autoCreateSqlTable: false).CreateLogger();
            contentLog.Information("Method:GetAssessment; Page:GenerateHarmOverride - Serialize response from service" + resp);

            return content;
        }

        /// <summary>
        /// Builds the record to post. The amount comes from the parameter, while the payer id, name
        /// and address come from Session["lblHarmID"] and the hidden fields that QuerryReturnStatus
        /// set just before, so calling it out of that order posts stale or empty values.
        /// </summary>
        private Zaldetor.Core.Entity.HarmonizedDl GenerateHarRefOnlineUpdate(decimal harmamounts)
        {
            var institutionCode = SessionNullChecker.ObjectToString(Convert.ToString(Session["InstitutionCode"]));

            // A failed institution-code or state check only shows LblMsg and logs an error; the
            // record is still built and returned, with an empty merchant or state code.
            bool isValid = Int32.TryParse(institutionCode, out _);

            if (!isValid)
            {
                LblMsg.Visible = true;
                var institutionLog = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn,
                    schemaName: "dbo", tableName: "Logs"
                    , autoCreateSqlTable: false).CreateLogger();
                institutionLog.Error("Method:GenerateHarRefOnlineUpdate; Page:GenerateHarmOverride (Approved demand notice) - InstitutionCode is null");
            }

            var stateIdCode = SessionNullChecker.ObjectToString(Convert.ToString(Session["StateID"]));

            if (stateIdCode == "")
            {
                LblMsg.Visible = true;
                var stateLog = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn,
                    schemaName: "dbo", tableName: "Logs"
                    , autoCreateSqlTable: false).CreateLogger();
                stateLog.Error("Method:GenerateHarRefOnlineUpdate; Page:GenerateHarmOverride (Approved demand notice) - StateID is null");
            }

            Zaldetor.Core.Entity.HarmonizedDl dl0 = new Zaldetor.Core.Entity.HarmonizedDl()
            {
                TaxYear = Convert.ToString(Ddltaxyear.SelectedItem.Text),
                AgentUtin = SessionNullChecker.ObjectToString(Session["lblHarmID"]),
                AgentName = hfAgentName.Value,
                PresentAddress = hfPresentAddress.Value,
                MerchantCode = Convert.ToString(Session["InstitutionCode"]),
                StateCode = Convert.ToString(Session["StateID"]),
                MerchantName = Convert.ToString(Session["StateName"]),
                Createdby = Convert.ToString(Session["UserName"]),
                DateCreated = DateTime.Now,
                HarmonizedAmount = Convert.ToDecimal(harmamounts)
            };

            var dl0Assess = JsonConvert.SerializeObject(dl0);

            var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn,
                schemaName: "dbo", tableName: "Logs"
                , autoCreateSqlTable: false).CreateLogger();
            log.Information("Method:GenerateHarRefOnlineUpdate; Page:GenerateHarmOverride - " + dl0Assess);

            return dl0;
        }

        /// <summary>
        /// Stores the payer chosen for viewing and the locked year in session, then sends the user
        /// to ~/MinistryClearance; a blank hidden field leaves the page as it is.
        /// </summary>
        protected void BtnViewDetails_OnClick(object sender, EventArgs e)
        {
            var breakout = false;
            if (string.IsNullOrWhiteSpace(hfSelectedPayerToView.Value)) return;

            // The hidden value must be valid JSON for a string; plain unquoted text makes
            // DeserializeObject throw outside the try block below.
            var selectedPayerToView = JsonConvert.DeserializeObject<string>(hfSelectedPayerToView.Value);
            Console.WriteLine(selectedPayerToView);

            var data = Convert.ToString(selectedPayerToView);

            // SelectedItem is read outside the try, so an empty year list would throw a
            // NullReferenceException that this method does not handle.
            string selectedyear = Ddltaxyear.SelectedItem.Text;

            try
            {
                Session["asspayaUTIN"] = data;
                Session["selectedyr"] = selectedyear;
            }
            catch (Exception ex)
            {
                var ErrMagErrLogs = ex;
                Console.WriteLine(ErrMagErrLogs);
                CreateLogFiles ErrLogs = new CreateLogFiles();
                ErrLogs.ErrorLog(Server.MapPath("Logs/ErrorLog"), ErrMagErrLogs.Message);

                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn,
                schemaName: "dbo", tableName: "Logs"
                , autoCreateSqlTable: false).CreateLogger(); log.Fatal("View details of awaiting demand notice approval throw an error - " + ErrMagErrLogs.Message);
                // Hangfire queues the error mail as a background job, so the redirect below does
                // not wait for the mail to be sent.
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ErrMagErrLogs, HttpContext.Current.Request.Url.ToString()));

                breakout = true;
            }

            if (breakout)
            {
                // Response.Redirect ends the response, so on an error the redirect to
                // ~/MinistryClearance below is not reached.
                Response.Redirect("~/Issues");
            }


            Response.Redirect("~/MinistryClearance");
        }

        private void BindTaxYearOnlineBefore()
        {
            lblCount.Visible = true;
            HttpServiceWrapper httpService = new HttpServiceWrapper(Configs.ZaldetorWebUrl);
            int institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
            List<Zaldetor.Core.Entity.HarmonizedDl> onlineHrmRecord = httpService.GetRemoteService<List<Zaldetor.Core.Entity.HarmonizedDl>>("api/SelectAssHarmGeneratedYear/" + institutionCode);

            if (onlineHrmRecord.Any())
            {
                Ddltaxyear.DataSource = onlineHrmRecord;
                Ddltaxyear.DataTextField = "TaxYear";
                Ddltaxyear.DataValueField = "TaxYear";

                Ddltaxyear.DataBind();

                Ddltaxyear.SelectedIndex = 0;
                Ddltaxyear_OnSelectedIndexChanged(null, null);
                lblgenerate.Visible = true;
                Ddltaxyear.Enabled = false;
            }
            else
            {
                lblCount.Text = "There are no available Assessment Record(s) Globally Awaiting Harmonized Approval.";
                lblgenerate.Visible = false;
            }
        }

        private void GetSelectedRecords()
        {
            bool breakout = false;
            int selectedCounter = 0;

            try
            {
                foreach (RepeaterItem dlstRow in VwRevenueListRepeater.Items)
                {
                    var lblexpectMinAssts = (Label)dlstRow.FindControl("lblexpectMinAsst");
                    var lblAvalMinsAssts = (Label)dlstRow.FindControl("lblAvalMinsAsst");
                    int expected = Convert.ToInt32(lblexpectMinAssts.Text);
                    int avail = Convert.ToInt32(lblAvalMinsAssts.Text);

                    var cbSelect = (CheckBox)dlstRow.FindControl("cbSelect");

                    if (cbSelect != null)
                    {
                        if (cbSelect.Checked)
                        {
                            selectedCounter = selectedCounter + 1;

                            Label lblHarmIDss = (Label)dlstRow.FindControl("lblagentid");

                            Label lblpayanames = (Label)dlstRow.FindControl("lblAgentName");
                            Label lblTotalamount = (Label)dlstRow.FindControl("Lbltotalamount");
                            Label lblPresentAddress = (Label)dlstRow.FindControl("lblPresentAddress");
                            Label lblAssRepoRefNo = (Label)dlstRow.FindControl("LblAssRepoRefNo");

                            Session["lblHarmID"] = lblHarmIDss.Text;
                            Lblpayaname.Text = Convert.ToString(lblpayanames.Text);
                            LblPresentAddress.Text = Convert.ToString(lblPresentAddress.Text);
                            Lblpayaid.Text = Convert.ToString(lblHarmIDss.Text);
                            Session["harmamount"] = Convert.ToDecimal(lblTotalamount.Text);
                            Session["assRepoRefNo"] = Convert.ToString(lblAssRepoRefNo.Text);

                            MessageClass assessment = GetAssessment(Convert.ToDecimal(lblTotalamount.Text));

                            if (assessment != null && assessment.IsSuccessful == true)
                            {
                                Session["StatusMessage"] = assessment.StatusMessage;
                            }
                            else
                            {
                                if (assessment != null) LblMsg.Text = assessment.StatusMessage;
                                LblMsg.Visible = true;
                                VwRevenueListRepeater.DataSource = null;
                                VwRevenueListRepeater.DataBind();
                                lblgenerate.Enabled = false;
                                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true); lblBadMessage.Text = LblMsg.Text;

                                return;
                            }
                        }
                    }
                }
                if (SessionNullChecker.ObjectToString(Session["StatusMessage"]) != null)
                {
                    VwRevenueListRepeater.DataSource = null;
                    VwRevenueListRepeater.DataBind();
                    LblMsg.Visible = true;
                    LblMsg.Text = "Harmonized Assessment Successfully Approved.";
                    lblgenerate.Visible = true;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                    LblGudMsg.Text = LblMsg.Text;
                }

                if (selectedCounter == 0)
                {
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true); LblMsg.Text =
                "Either you're yet to make a valid selection or some records are pending assessment from relevant MDA's";
                    lblBadMessage.Text = LblMsg.Text;
                    return;
                }
            }
            catch (Exception ex)
            {
                var ErrMagErrLogs = ex;
                Console.WriteLine(ErrMagErrLogs);
                CreateLogFiles ErrLogs = new CreateLogFiles();
                ErrLogs.ErrorLog(Server.MapPath("Logs/ErrorLog"), ErrMagErrLogs.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ErrMagErrLogs, HttpContext.Current.Request.Url.ToString()));

                breakout = true;

            }

            if (breakout) { Response.Redirect("~/Issues"); }
        }

        private static void GrdselectedyearCounts(int count)
        {
        }

        private void BindAllHarmAssGridViewOnline()
        {
            HttpServiceWrapper httpService = new HttpServiceWrapper(Configs.ZaldetorWebUrl);
            int institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
            int taxYear = 0; var isvalidYear = Int32.TryParse(Ddltaxyear.SelectedValue, out taxYear);

            if (isvalidYear == false)
            {
                LblMsg.Visible = true;
                return;
            }
            string pageTaxYearToSend = Ddltaxyear.SelectedValue;
            var onlineHrmRecord = httpService.GetRemoteService<List<Zaldetor.Core.Entity.HarmonizedDl>>("api/Harmonized/" + pageTaxYearToSend + "/" + institutionCode);

            List<Zaldetor.Core.Entity.HarmonizedDl> onlineH = new List<Zaldetor.Core.Entity.HarmonizedDl>();

            VwRevenueListRepeater.DataSource = onlineHrmRecord;
            VwRevenueListRepeater.DataBind();
            LblMsg.Visible = false;
            LblMsg.ForeColor = Color.Red;
            int count = onlineHrmRecord.Count();
            GrdselectedyearCount(onlineHrmRecord.Count());
        }

        private void BindSelectedPaya()
        {
            var httpService = new HttpServiceWrapper(Configs.ZaldetorWebUrl);
            var institutionCode = SessionNullChecker.ObjectToString(Convert.ToInt32(Session["InstitutionCode"]));


            bool isValid = Int32.TryParse(institutionCode, out _);

            if (!isValid)
            {
                LblMsg.Visible = true;
                Response.Redirect("~/Issues");
                return;
            }

            bool isYearValid = Int32.TryParse(Ddltaxyear.SelectedValue, out _);

            if (!isYearValid)
            {
                LblMsg.Visible = true;
                return;
            }


            var onlineHrmRecord = httpService.GetRemoteService<List<Zaldetor.Core.Entity.HarmonizedDl>>
                ("api/Bindoverridepaya/" + institutionCode + "/" + Ddltaxyear.SelectedValue);

            VwRevenueListRepeater.DataSource = onlineHrmRecord;
            VwRevenueListRepeater.DataBind();
            LblMsg.ForeColor = Color.Red;
            LblMsg.Visible = false;
            GrdselectedyearCount(onlineHrmRecord.Count());
        }




        /// <summary>
        /// Exposed as protected so the page markup can read it; it is the configured base URL with
        /// "api/BindDataToTable" appended, with nothing taken from session.
        /// </summary>
        protected string CmbsMdaServicePathJs
        {
            get
            {
                var serviceUrl = Configs.ZaldetorWebUrl + "api/BindDataToTable";
                return serviceUrl;
            }
        }
        protected void Ddltaxyear_OnSelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows one of two status labels on each repeater row: the good label when the expected
        /// and available counts match (3 and 3), the fail label otherwise (3 and 2). The returned
        /// instance is left at its defaults.
        /// </summary>
        private MessageClass Statusflag()
        {
            MessageClass messageClass = new MessageClass();

            foreach (RepeaterItem dlstRow in VwRevenueListRepeater.Items)
            {
                Label lblGudStatus = (Label)dlstRow.FindControl("lblGudStatus");
                Label lblFailStatus = (Label)dlstRow.FindControl("lblFailStatus");
                // Convert.ToInt32 turns a null label text into 0 but throws on empty or
                // non-numeric text, and a row without these controls gives a null label. Either
                // case throws to the caller, which redirects to ~/Issues.
                var lblexpectMinAssts = (Label)dlstRow.FindControl("lblexpectMinAsst");
                var lblAvalMinsAssts = (Label)dlstRow.FindControl("lblAvalMinsAsst");

                lblFailStatus.Visible = false;
                lblGudStatus.Visible = false;

                if (Convert.ToInt32(lblexpectMinAssts.Text) == Convert.ToInt32(lblAvalMinsAssts.Text))
                {
                    lblFailStatus.Visible = false;
                    lblGudStatus.Visible = true;
                }
                else
                {
                    lblFailStatus.Visible = true;
                    lblGudStatus.Visible = false;
                }
            }
            return messageClass;
        }

        private Zaldetor.Core.Entity.HarmonizedDl GenerateHarRefOnline(decimal harmamounts)
        {
            var institutionCode = SessionNullChecker.ObjectToString(Convert.ToString(Session["InstitutionCode"]));

            bool isValid = Int32.TryParse(institutionCode, out _);

            if (!isValid)
            {
                LblMsg.Visible = true;
                Response.Redirect("~/Issues");
            }

            var stateIdCode = SessionNullChecker.ObjectToString(Convert.ToString(Session["StateID"]));

            if (stateIdCode == "")
            {
                LblMsg.Visible = true;
                Response.Redirect("~/Issues");
            }


            Zaldetor.Core.Entity.HarmonizedDl dl0 = new Zaldetor.Core.Entity.HarmonizedDl()
            {
                TaxYear = Convert.ToString(Ddltaxyear.SelectedItem.Text),
                AgentUtin = Convert.ToString(Lblpayaid.Text),
                AgentName = Lblpayaname.Text,
                PresentAddress = LblPresentAddress.Text,
                MerchantCode = Convert.ToString(Session["InstitutionCode"]),
                StateCode = Convert.ToString(Session["StateID"]),
                MerchantName = Convert.ToString(Session["StateName"]),
                Createdby = Convert.ToString(Session["UserName"]),
                DateCreated = DateTime.Now,
                HarmonizedAmount = Convert.ToDecimal(harmamounts),
                AssReposRefNo = Convert.ToString(Session["assRepoRefNo"])
            };

            return dl0;
        }

        /// <summary>
        /// Raised once for each repeater item as it is bound, including header and footer items.
        /// Each time, it re-checks every row currently in Items through Statusflag instead of only
        /// the item in the event arguments.
        /// </summary>
        protected void VwRevenueListRepeater_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            var breakout = false;
            MessageClass messageClass = new MessageClass();

            try
            {
                messageClass = Statusflag();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                CreateLogFiles ErrLogs = new CreateLogFiles();
                ErrLogs.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                // Unlike the other handlers, this sends the error mail directly on the request
                // thread instead of queuing it with Hangfire, so the redirect waits for it to
                // finish.
                ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString());
                messageClass.StatusMessage = ex.Message;
                messageClass.StatusId = -1;
                breakout = true;
            }

            if (breakout)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Row command handler: only a "ViewDetails" command stores the row's argument as the payer
        /// id along with the year. Every command, including other names, ends with a redirect to
        /// ~/MinistryClearance.
        /// </summary>
        protected void VwRevenueListRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            var breakout = false;
            string idData = Convert.ToString(e.CommandArgument);
            // Read outside the try, so a missing selected year throws before the error handling
            // below can log it.
            string selectedyear = Ddltaxyear.SelectedItem.Text;
            try
            {
                if (e.CommandName.Equals("ViewDetails"))
                {
                    Session["asspayaUTIN"] = idData;
                    Session["selectedyr"] = selectedyear;
                }

            }
            catch (Exception ex)
            {
                var ErrMagErrLogs = ex;
                Console.WriteLine(ErrMagErrLogs);
                CreateLogFiles ErrLogs = new CreateLogFiles();
                ErrLogs.ErrorLog(Server.MapPath("Logs/ErrorLog"), ErrMagErrLogs.Message);

                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn,
                    schemaName: "dbo", tableName: "Logs"
                    , autoCreateSqlTable: false).CreateLogger();
                log.Fatal("View details of awaiting demand notice approval throw an error - " + ErrMagErrLogs.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ErrMagErrLogs, HttpContext.Current.Request.Url.ToString()));

                breakout = true;
            }

            // On an error the redirect to ~/Issues ends the response, so the redirect to
            // ~/MinistryClearance after it runs only when no exception was caught.
            if (breakout)
            {
                Response.Redirect("~/Issues");
            }
            Response.Redirect("~/MinistryClearance");

        }
    }
}
