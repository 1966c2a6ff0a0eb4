/*
 * An ASP.NET Web Forms page that maps payers picked on the client into local mapped-payer records.
 * On the first request, Page_Load checks that the session has an institution code and shows one of
 * two placeholders. Each button handler reads a JSON list of UTINs from a hidden field and looks
 * up each UTIN with a remote fetchAgent call. It then inserts a Mappedpayer built from the session
 * user, institution and MinID. The main path also looks up category rows by business type, inserts
 * one extra record per row and runs a mapping stored procedure. Every UTIN writes into one shared
 * MessageClass, and its result drives a client-side popup.
 */
using Zaldetor.DataAccess.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using Zaldetor.AppService.Apps;

namespace ConsolidatedBillingSystem.Tiers
{
    using ConsolidatedBillingSystem.Serivces;

    using MDAServicePusher;

    /// <summary>
    /// Code-behind page; the protected fields below are its server controls, bound by ID to the
    /// matching controls in the markup.
    /// </summary>
    public class LocalizedPayer : System.Web.UI.Page
    {
        protected Button BtnTriggerMsg;
        protected Label lblBadMessage;
        protected Label LblGudMsg;
        protected HtmlGenericControl form1;
        protected Label LblUserName;
        protected Label LlbModuleID;
        protected Label lbl_InstitutionCode;
        protected Label LblMinID;
        protected Label LblMsg;
        protected PlaceHolder PlaceHolderMappedPayer;
        protected Button BtnMap;
        protected Button BtnAddMap;
        protected PlaceHolder PlaceHodaRegisterPayer;
        protected Label Lblpayaname;
        protected Label Lblpayaid;
        protected Label Lblpayautin;
        protected Label Lblbuscoyid;
        protected Label LblgaId;
        protected Label LblEmail;
        protected Label LblPhone;
        protected Label TxtLocAdd;
        /// <summary>
        /// Holds a JSON array of UTIN strings chosen on the client; both query methods deserialize
        /// it, and an empty or whitespace value means there is nothing to map.
        /// </summary>
        protected HiddenField hfSelectedPayer;

        /// <summary>
        /// Runs the session check and placeholder setup only on the first GET; postbacks skip all
        /// of it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            MessageClass message = new MessageClass();
            // Postbacks return here, so button handlers run without the InstitutionCode redirect
            // check below.
            if (IsPostBack) return;
            // Check for session expiry/Authentication
            string instCode = Convert.ToString(Session["InstitutionCode"]);
            if (string.IsNullOrEmpty(instCode))
            {
                // Response.Redirect(string) ends the response by throwing ThreadAbortException, so
                // the return after it only covers the case where that does not happen.
                Response.Redirect("~/AccessDenied");
                return;
            }

            string apiUrl = $"{Global.Configs.LocalizedPayerUrl}/{Session["StateID"]?.ToString() }";

            // Must run after the session check so that only sessions with an institution code
            // reach the placeholder toggle.
            UserLevelId();

        }

        /// <summary>
        /// Shows exactly one of the two placeholders. A missing Session["HarmonizedStatus"] becomes
        /// "" through Convert.ToString, which is then compared with the configured value like any
        /// other string.
        /// </summary>
        private void UserLevelId()
        {
            string harmonizedStatus = Convert.ToString(Session["HarmonizedStatus"]);
            string harmonizedStatudSession = Global.Configs.HarmonizedStatus;
            // Equal values show the register-payer placeholder; any other value, including an
            // empty one, shows the mapped-payer placeholder.
            if (harmonizedStatus == Convert.ToString(harmonizedStatudSession))
            {
                PlaceHodaRegisterPayer.Visible = true;
                PlaceHolderMappedPayer.Visible = false;
                return;
            }

            PlaceHodaRegisterPayer.Visible = false;
            PlaceHolderMappedPayer.Visible = true;

        }

        /// <summary>
        /// Main mapping path. For each selected UTIN it fetches the payer, inserts one mapped
        /// record for the session MinID and looks up category rows by business type. It then either
        /// inserts one more record per row and runs the mapped procedure, or runs the unmapped
        /// procedure when there are no rows. Every UTIN overwrites StatusId and StatusMessage, so
        /// the returned value reflects the last write. For example, if UTIN A is not found (-1) and
        /// UTIN B then maps with status 1, the method returns 1 with B's message.
        /// </summary>
        MessageClass QuerryReturnStatus()
        {
            Zaldetor.DataAccess.Entity.MessageClass MessageClass = new Zaldetor.DataAccess.Entity.MessageClass();
            var errorOnSaving = false;
            // Created once and reused across iterations; only ResponseObject is replaced for each
            // UTIN.
            ResponseData<PayerValidationResponse> mconQuery = new ResponseData<PayerValidationResponse>();
            // Check if the hidden field has a value
            if (string.IsNullOrWhiteSpace(hfSelectedPayer.Value))
                return MessageClass;

            // Deserialize the selected payers into a list
            List<string> selectedPayers = JsonConvert.DeserializeObject<List<string>>(hfSelectedPayer.Value);

            Console.WriteLine(selectedPayers);

            // Each UTIN is handled on its own, and a failed lookup or insert moves on to the next
            // one. Only an exception stops the loop, through the redirect at the bottom.
            foreach (var utin in selectedPayers)
            {
                // Precondition: Session["StateID"] must be set. It is read outside the try, so a
                // missing value raises NullReferenceException that the catch below does not
                // handle.
                string OperatorId = Session["StateID"].ToString();

                string PayerUtin = utin;

                try
                {
                    //***********Payer*Validation****
                    var harmonized = new HttpServiceWrapper(Global.Configs.LocalizedPayerUrl, null, null);
                    // Request body for the lookup: the state ID is sent as the merchant code
                    // together with the UTIN being mapped.
                    var httpResponse = new FetchPayerInput()
                    {
                        MerchantCode = OperatorId, Utin = PayerUtin
                    };
                    var responseFromserver = harmonized.PostToRemoteService($"api/reg/fetchAgent/",
                    httpResponse);

                    // ReadAsAsync(...).Result blocks the request thread until the body is parsed
                    // as a list; only the first element is used, and an empty list gives null.
                    var harmAccountDeatials =
                    responseFromserver.Content.ReadAsAsync<List<RegistrationInfoObjectResponse>>().Result;
                    //*******Payer*Validation*Ends
                    var theHarmonizedResponse = harmAccountDeatials.FirstOrDefault();

                    // These four checks guard every later use of ResponseObject. A miss records -1
                    // and "Payer record not found" without touching the session messages, then
                    // skips to the next UTIN.
                    if (theHarmonizedResponse == null || !theHarmonizedResponse.IsSuccessful ||
                        theHarmonizedResponse.ResponseObject == null ||
                        theHarmonizedResponse.ResponseObject.PayerUtin == null)
                    {
                        MessageClass.StatusMessage = "Payer record not found";
                        MessageClass.StatusId = -1;
                        continue;
                    }

                    //createlocalized payer object
                    PayerValidationResponse registrationPayer = new PayerValidationResponse()
                    {
                        MerchantCode = theHarmonizedResponse.ResponseObject.MerchantCode,
                        PayerName =
                            theHarmonizedResponse.ResponseObject.PayerName,
                        PayerUtin = theHarmonizedResponse.ResponseObject.PayerUtin,
                        Phone = theHarmonizedResponse.ResponseObject.Phone,
                        Email = theHarmonizedResponse.ResponseObject.Email,
                        Address = theHarmonizedResponse.ResponseObject.Address,
                        LgaId = theHarmonizedResponse.ResponseObject.LgaId,

                        BusinessTypeID = theHarmonizedResponse.ResponseObject.BusinessTypeID,
                        BusinessClassId = theHarmonizedResponse.ResponseObject.BusinessClassId,
                        BusinessClassName = theHarmonizedResponse.ResponseObject.BusinessClassName,
                        BusinessTypeName = theHarmonizedResponse.ResponseObject.BusinessTypeName,

                    };
                    //mapped payer object
                    mconQuery.ResponseObject = registrationPayer;

                    string CompositeAgentId =

                        $"{OperatorId}{mconQuery.ResponseObject.PayerUtin}{Guid.NewGuid():N}{DateTime.Now:yyyyMMddHHmmss}";
                    // Both IDs are read from the leading 8 and 4 bytes of fresh Guids, so they are
                    // random-looking, may be negative and are not checked for uniqueness here.
                    // Convert.ToInt64 and Convert.ToInt32 on them below leave the values
                    // unchanged.
                    long result = BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0);
                    int resultForBusinessType = BitConverter.ToInt32(Guid.NewGuid().ToByteArray(), 0);
                    // Convert.ToInt32 on a null session value gives 0, but a non-numeric string
                    // throws FormatException, which the catch turns into a redirect.
                    var map = new Mappedpayer()
                    {
                        AgentId = Convert.ToInt64(result),
                        AgentName = mconQuery.ResponseObject.PayerName,
                        AgentUtin = mconQuery.ResponseObject.PayerUtin,
                        LgaId = mconQuery.ResponseObject.LgaId,
                        Email = mconQuery.ResponseObject.Email,
                        Telephone = mconQuery.ResponseObject.Phone,
                        Address = mconQuery.ResponseObject.Address,
                        Coybustypecode = Convert.ToInt32(resultForBusinessType),
                        InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                        MinId = Convert.ToInt32(Session["MinID"]),
                        Mappedby = Convert.ToString(Session["UserName"]),
                        MappedbyId = Convert.ToInt32(Session["UserID"]),
                        BusinessTypeId = mconQuery.ResponseObject.BusinessTypeID,
                        BusinessClassId = mconQuery.ResponseObject.BusinessClassId,
                        MappedDate = DateTime.Now
                    };
                    MappedPayerServices mappedpayerService = new MappedPayerServices();

                    // Success means a non-null result with Status true; ErrMsg carries the message
                    // in both the success and the failure case.
                    var paymappedpayer = mappedpayerService.MappedPayer_InsertOrUpdate(map);
                    if (paymappedpayer != null && paymappedpayer.Status == true)
                    {
                        MessageClass.StatusMessage = paymappedpayer.ErrMsg;
                        MessageClass.StatusId = 1;
                        // Session["GudResponseMessage"] is set even if a per-row insert later in
                        // this same iteration fails and also sets Session["BadResponseMessage"].
                        Session["GudResponseMessage"] = MessageClass.StatusMessage;


                        // Returns the rows whose MinID column drives the extra mapped-payer
                        // inserts below. It is keyed by institution, the session MinID and the
                        // payer's business type.
                        SqlCommand getAppearanceCat = new SqlCommand("[SelectCategoryMapDetailsByBusinessTypeId]")
                        {
                            CommandType = CommandType.StoredProcedure
                        };
                        // InstitutionCode is sent as a string to this procedure, while the two
                        // insert procedures below receive it as Int64.
                        getAppearanceCat.Parameters.AddWithValue("@InstitutionCode",
                            Convert.ToString(Session["InstitutionCode"]));
                        getAppearanceCat.Parameters.AddWithValue("@MinId", Convert.ToInt32(Session["MinID"]));
                        getAppearanceCat.Parameters.AddWithValue("@BusinessTypeId",
                            Convert.ToInt32(theHarmonizedResponse.ResponseObject.BusinessTypeID));
                        DataTable getAppearanceDT =
                            StoreProcedureHandler.SqlSelect(getAppearanceCat, Constants.Conn);
                        Console.WriteLine(getAppearanceDT);

                        // With category rows, each row gets its own mapped record and then the
                        // mapped procedure runs. Without rows, only the unmapped procedure runs.
                        if (getAppearanceDT.Rows.Count > 0)
                        {
                            foreach (DataRow myRow in getAppearanceDT.Rows)
                            {
                                string rowCompositeAgentId =

                                    $"{OperatorId}{mconQuery.ResponseObject.PayerUtin}{Guid.NewGuid():N}{DateTime.Now:yyyyMMddHHmmss}";
                                long results = BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0);
                                int resultsForBusinessType = BitConverter.ToInt32(Guid.NewGuid().ToByteArray(), 0);
                                Mappedpayer getmap = new Mappedpayer();

                                //add MinIDS
                                if (!Convert.IsDBNull(myRow["MinID"]))
                                {
                                    getmap.MinId = Convert.ToInt32(myRow["MinID"]);
                                }
                                // Same payer data as map, but with new random IDs and the row's
                                // MinID. A DBNull MinID makes Convert.ToInt32 throw
                                // InvalidCastException, which the catch turns into a redirect.
                                var getmap1 = new Mappedpayer()
                                {
                                    AgentId = Convert.ToInt64(results),
                                    AgentName = mconQuery.ResponseObject.PayerName,
                                    AgentUtin = mconQuery.ResponseObject.PayerUtin,
                                    LgaId = mconQuery.ResponseObject.LgaId,

                                    Email = mconQuery.ResponseObject.Email,
                                    Telephone = mconQuery.ResponseObject.Phone,
                                    Address = mconQuery.ResponseObject.Address,
                                    Coybustypecode = Convert.ToInt32(resultsForBusinessType),
                                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                                    MinId = Convert.ToInt32(myRow["MinID"]),
                                    Mappedby = Convert.ToString(Session["UserName"]),
                                    MappedbyId = Convert.ToInt32(Session["UserID"]),
                                    BusinessTypeId = mconQuery.ResponseObject.BusinessTypeID,
                                    BusinessClassId = mconQuery.ResponseObject.BusinessClassId,
                                    MappedDate = DateTime.Now

                                };
                                MappedPayerServices getmappedpayerService = new MappedPayerServices();

                                // A failed agency insert marks the returned status as failed.
                                var getpaymappedpayer = getmappedpayerService.MappedPayer_InsertOrUpdate(getmap1);
                                // On failure, StatusMessage keeps its previous text when ErrMsg is
                                // null, and the loop still goes on to the remaining rows, so a
                                // payer can end up mapped into only some MinIDs.
                                if (getpaymappedpayer == null || getpaymappedpayer.Status != true)
                                {
                                    MessageClass.StatusId = -1;
                                    MessageClass.StatusMessage = getpaymappedpayer?.ErrMsg ?? MessageClass.StatusMessage;
                                    Session["BadResponseMessage"] = MessageClass.StatusMessage;
                                }
                            }

                            // Runs once per UTIN after all row inserts, whether or not any of them
                            // failed.
                            SqlCommand cmd =
                                new SqlCommand("[InsertIntoPayerMdaAppearance&CategoryMdaReqMapping]")
                                {
                                    CommandType = CommandType.StoredProcedure
                                };

                            cmd.Parameters.AddWithValue("@PayerUtin", mconQuery.ResponseObject.PayerUtin);
                            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt64(Session["InstitutionCode"]));
                            cmd.Parameters.AddWithValue("@BusinessTypeId", Convert.ToInt32(theHarmonizedResponse.ResponseObject.BusinessTypeID));
                            cmd.Parameters.AddWithValue("@SentCreatedBy", Convert.ToString(Session["UserName"]));
                            cmd.Parameters.AddWithValue("@SentCreatedById", Convert.ToInt64(Session["UserID"]));
                            //out parameters
                            cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 100);
                            // Output parameters must be added and given a direction before
                            // execution; their values can only be read after ExecuteSqlCommand
                            // returns.
                            cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                            cmd.Parameters.Add("@ErrId", SqlDbType.Int, 2);
                            cmd.Parameters["@ErrId"].Direction = ParameterDirection.Output;
                            int result1 = StoreProcedureHandler.ExecuteSqlCommand(cmd, Constants.Conn);

                            // If the procedure leaves @ErrMsg or @ErrId unset, Value is DBNull and
                            // these casts throw InvalidCastException, which lands in the catch.
                            string retMsg = (string)cmd.Parameters["@ErrMsg"].Value;
                            int retCode = (int)cmd.Parameters["@ErrId"].Value;
                            if (retCode > 0)
                            {
                            }


                        }
                        else
                        {
                            // Used when no category rows exist for the business type; it takes the
                            // same inputs and outputs as the mapped procedure above.
                            SqlCommand InsertCmd =
                                new SqlCommand("[InsertUnmappedIntoPayerMdaAppearance&CategoryMdaReqMapping]")
                                {
                                    CommandType = CommandType.StoredProcedure
                                };

                            InsertCmd.Parameters.AddWithValue("@PayerUtin", mconQuery.ResponseObject.PayerUtin);
                            InsertCmd.Parameters.AddWithValue("@InstitutionCode",
                                Convert.ToInt64(Session["InstitutionCode"]));
                            InsertCmd.Parameters.AddWithValue("@BusinessTypeId",
                                Convert.ToInt32(theHarmonizedResponse.ResponseObject.BusinessTypeID));
                            InsertCmd.Parameters.AddWithValue("@SentCreatedBy", Convert.ToString(Session["UserName"]));
                            InsertCmd.Parameters.AddWithValue("@SentCreatedById", Convert.ToInt64(Session["UserID"]));
                            //out parameters
                            InsertCmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 100);
                            InsertCmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                            InsertCmd.Parameters.Add("@ErrId", SqlDbType.Int, 2);
                            InsertCmd.Parameters["@ErrId"].Direction = ParameterDirection.Output;
                            int InsResult =
                                StoreProcedureHandler.ExecuteSqlCommand(InsertCmd, Constants.Conn);

                            // The same DBNull rule applies to these output casts as in the mapped
                            // branch.
                            string InsretMsg = (string)InsertCmd.Parameters["@ErrMsg"].Value;
                            int InsretCode = (int)InsertCmd.Parameters["@ErrId"].Value;
                            if (InsretCode > 0)
                            {
                            }

                        }
                    }
                    else
                    {
                        // When the service returned nothing, StatusMessage keeps whatever an
                        // earlier UTIN left there, or stays at its initial value.
                        if (paymappedpayer != null)
                        {
                            MessageClass.StatusMessage = paymappedpayer.ErrMsg;
                        }

                        // The failure text goes to Session and the status is marked as failed.
                        MessageClass.StatusId = -1;
                        Session["BadResponseMessage"] = MessageClass.StatusMessage;
                    }
                }
                catch (Exception e1)
                {
                    // A new Serilog logger is built for each exception and writes to the "Logs"
                    // table on Constants.Conn. Because autoCreateSqlTable is false, that table
                    // must already exist, and the sink posts events in batches of up to 50.
                    var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs",
                        restrictedToMinimumLevel:
                        Serilog.Events.LogEventLevel.Verbose,
                        batchPostingLimit: 50, autoCreateSqlTable: false).CreateLogger();
                    string result = e1.Output();
                    // The log line includes the current request URL, so HttpContext.Current must
                    // be available on this thread.
                    logger.Fatal(
                        $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {result}");

                    MessageClass.StatusId = -1;
                    MessageClass.StatusMessage = e1.Message;


                    // This flag is checked right after the try, so an exception on any UTIN stops
                    // the loop before the next UTIN is read.
                    errorOnSaving = true;
                }

                if (errorOnSaving)
                {
                    // The redirect sits outside the try and ends the response by throwing, so the
                    // return below is not reached and the remaining UTINs are not processed.
                    Response.Redirect("~/Issues");
                }
            }
            return MessageClass;



        }


        /// <summary>
        /// Addendum variant: same lookup and record building, but each UTIN gets a single
        /// AddendumMappedPayer_InsertOrUpdate call with no category lookup or stored procedures.
        /// The logger is built once up front, and the catch leaves StatusId and StatusMessage as
        /// they were before the redirect.
        /// </summary>
        MessageClass QuerryReturnStatusForAddendumAsst() {
            var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50, autoCreateSqlTable: false).CreateLogger();
            Zaldetor.DataAccess.Entity.MessageClass MessageClass = new Zaldetor.DataAccess.Entity.MessageClass();
            var errorOnSaving = false;
            ResponseData<PayerValidationResponse> mconQuery = new ResponseData<PayerValidationResponse>();
            // Check if the hidden field has a value
            if (string.IsNullOrWhiteSpace(hfSelectedPayer.Value))
                return MessageClass;

            List<string> selectedPayers = JsonConvert.DeserializeObject<List<string>>(hfSelectedPayer.Value);

            Console.WriteLine(selectedPayers);

            foreach (var utin in selectedPayers) {
                // As in the main path, Session["StateID"] is read outside the try and must be set.
                string OperatorId = Session["StateID"].ToString();

                string PayerUtin = utin;
                try {
                    var harmonized = new HttpServiceWrapper(Global.Configs.LocalizedPayerUrl, null, null);
                    var httpResponse = new FetchPayerInput() {
                        MerchantCode = OperatorId, Utin = PayerUtin
                    };
                    var responseFromserver = harmonized.PostToRemoteService($"api/reg/fetchAgent/",
                    httpResponse);

                    // Blocks on the parse just like the main path; an empty list leads to the
                    // not-found branch.
                    var harmAccountDeatials =
                    responseFromserver.Content.ReadAsAsync<List<RegistrationInfoObjectResponse>>().Result;
                    //*******Payer*Validation*Ends
                    var theHarmonizedResponse = harmAccountDeatials.FirstOrDefault();

                    if (theHarmonizedResponse == null || !theHarmonizedResponse.IsSuccessful ||
                        theHarmonizedResponse.ResponseObject == null ||
                        theHarmonizedResponse.ResponseObject.PayerUtin == null) {
                        MessageClass.StatusMessage = "Payer record not found";
                        MessageClass.StatusId = -1;
                        continue;
                    } else {
                        string serializedPayer = JsonConvert.SerializeObject(theHarmonizedResponse);

                        //createlocalized payer object
                        PayerValidationResponse registrationPayer = new PayerValidationResponse() {
                            MerchantCode = theHarmonizedResponse.ResponseObject.MerchantCode,
                            PayerName =
                            theHarmonizedResponse.ResponseObject.PayerName,
                            PayerUtin = theHarmonizedResponse.ResponseObject.PayerUtin,
                            Phone = theHarmonizedResponse.ResponseObject.Phone,
                            Email = theHarmonizedResponse.ResponseObject.Email,
                            Address = theHarmonizedResponse.ResponseObject.Address,
                            LgaId = theHarmonizedResponse.ResponseObject.LgaId,

                            BusinessTypeID = theHarmonizedResponse.ResponseObject.BusinessTypeID,
                            BusinessClassId = theHarmonizedResponse.ResponseObject.BusinessClassId,
                            BusinessClassName = theHarmonizedResponse.ResponseObject.BusinessClassName,
                            BusinessTypeName = theHarmonizedResponse.ResponseObject.BusinessTypeName,

                        };
                        //mapped payer object
                        mconQuery.ResponseObject = registrationPayer;

                        // Random-looking IDs from Guid bytes, with the same sign and uniqueness
                        // caveats as in the main path.
                        long result = BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0);
                        int resultForBusinessType = BitConverter.ToInt32(Guid.NewGuid().ToByteArray(), 0);
                        var map = new Mappedpayer() {
                            AgentId = Convert.ToInt64(result),
                            AgentName = mconQuery.ResponseObject.PayerName,
                            AgentUtin = mconQuery.ResponseObject.PayerUtin,
                            LgaId = mconQuery.ResponseObject.LgaId,
                            Email = mconQuery.ResponseObject.Email,
                            Telephone = mconQuery.ResponseObject.Phone,
                            Address = mconQuery.ResponseObject.Address,
                            Coybustypecode = Convert.ToInt32(resultForBusinessType),
                            InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                            MinId = Convert.ToInt32(Session["MinID"]),
                            Mappedby = Convert.ToString(Session["UserName"]),
                            MappedbyId = Convert.ToInt32(Session["UserID"]),
                            BusinessTypeId = mconQuery.ResponseObject.BusinessTypeID,
                            BusinessClassId = mconQuery.ResponseObject.BusinessClassId,
                            MappedDate = DateTime.Now
                        };
                        MappedPayerServices mappedpayerService = new MappedPayerServices();

                        // This is the only database write per UTIN in this path; its Status alone
                        // sets the status for this iteration.
                        var paymappedpayer = mappedpayerService.AddendumMappedPayer_InsertOrUpdate(map);
                        if (paymappedpayer != null && paymappedpayer.Status == true) {
                            MessageClass.StatusMessage = paymappedpayer.ErrMsg;
                            MessageClass.StatusId = 1;
                            Session["GudResponseMessage"] = MessageClass.StatusMessage;
                        } else {
                            if (paymappedpayer != null) {
                                MessageClass.StatusMessage = paymappedpayer.ErrMsg;
                            }

                            MessageClass.StatusId = -1;
                            Session["BadResponseMessage"] = MessageClass.StatusMessage;
                        }
                    }
                } catch (Exception e1) {
                    // Only logs and sets the flag; the message fields keep whatever the last
                    // successful or failed iteration wrote.
                    string result = e1.Output();
                    logger.Fatal(
                        $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {result}");


                    errorOnSaving = true;
                }

                // Redirects by throwing, so an exception on one UTIN ends processing of the whole
                // list.
                if (errorOnSaving) {
                    Response.Redirect("~/Issues");
                }
            }
            return MessageClass;
        }

        /// <summary>
        /// Picks the main mapping path when the session's NonAssBaseSetUp value differs from the
        /// configured one, and the addendum path otherwise. Either way the result is shown in the
        /// good or bad popup.
        /// </summary>
        private void DetermineTypeOfAssessment()
        {
            if (SessionNullChecker.ObjectToString(Session["NonAssBaseSetUp"])
                != Global.Configs.NonAssBaseSetUp
                &&
                SessionNullChecker.ObjectToString(Session["NonAssBaseSetUp"]) != Global.Configs.NonAssBaseSetUp)
            {
                MessageClass message = QuerryReturnStatus();
                if (message.IsSuccessful)
                {
                    // The startup script is registered under key "alert" for this page type, and
                    // addScriptTags true wraps the call in a script block. ShowPopupGud and
                    // ShowPopupBad must exist on the client.
                    ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true);
                    LblGudMsg.Text = message.StatusMessage;
                    return;
                }

                // Reached whenever IsSuccessful is false, including when the hidden field was
                // empty and no status was set.
                ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = message.StatusMessage;
            }
            else
            {
                MessageClass message = QuerryReturnStatusForAddendumAsst();
                if (message.IsSuccessful)
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true);
                    LblGudMsg.Text = message.StatusMessage;
                    return;
                }

                ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = message.StatusMessage;
            }


        }

        /// <summary>
        /// Always takes the main mapping path, whatever the session's assessment setup. The label
        /// text and the popup script are rendered together in the same response.
        /// </summary>
        protected void BtnMap_Click(object sender, EventArgs e)
        {
            MessageClass message = QuerryReturnStatus();
            if (message.IsSuccessful)
            {
                ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true);
                LblGudMsg.Text = message.StatusMessage;
                return;
            }

            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
            lblBadMessage.Text = message.StatusMessage;
        }

        /// <summary>
        /// URL the markup uses to load agents for the session's state. The configured base URL must
        /// end with "/", because none is inserted before "api".
        /// </summary>
        protected string LocalizedPath
        {
            get
            {
                // A missing StateID yields an empty final segment rather than an error, because of
                // the null-conditional ToString.
                string apiUrl = $"{Global.Configs.LocalizedPayerUrl}api/reg/agents/{Session["StateID"]?.ToString()}";

                return apiUrl;
            }
        }

        /// <summary>
        /// Returns one of three tokens for the markup. NonAssBaseSetUp "True" with UserLevelID "9"
        /// gives HideFirstBtn, "True" with any other level gives ShowBothBtn, and any other setup
        /// value gives HideSecondBtn.
        /// </summary>
        protected string AssessmentType()
        {
            //This function determines the type of assessment to be hidden.
            string isLocalized = SessionNullChecker.ObjectToString(Session["NonAssBaseSetUp"]);
            string userLevelId = SessionNullChecker.ObjectToString(Session["UserLevelID"]);

            // The comparison is ordinal and case-sensitive, so "true" or "TRUE" fall through to
            // HideSecondBtn.
            if (isLocalized != null && isLocalized == "True")
            {
                if (userLevelId == "9")
                {
                    return "HideFirstBtn";
                }
                else
                {
                    return "ShowBothBtn";
                }
            }
            else
            {
                return "HideSecondBtn";
            }

        }

        /// <summary>
        /// Always takes the addendum path; a non-successful result, including an empty selection,
        /// shows the bad popup with the current message text.
        /// </summary>
        protected void BtnAddMap_OnClick(object sender, EventArgs e)
        {
            MessageClass message = QuerryReturnStatusForAddendumAsst();
            if (message.IsSuccessful)
            {
                ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true);
                LblGudMsg.Text = message.StatusMessage;
                return;
            }

            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
            lblBadMessage.Text = message.StatusMessage;
        }
    }
}
