/*
 * Handles the return from payer registration. Page_Load requires a StateID in session, keeps any
 * utin from the request in Session["Payerutin"], and passes control to UserLevelId unless both
 * message_code and utin are absent. UserLevelId reports success at once when the session's
 * HarmonizedStatus matches the configured one. Otherwise it calls QuerryReturnStatus, which posts
 * the state and utin to the registration service and records the returned payer as a mapped agent.
 * Every path through Page_Load ends in a redirect, and the result text reaches the next page
 * through the session keys GudMsg, gudstatusid, BadMsg and badstatusid.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using Newtonsoft.Json;
using Serilog;
using Serilog.Events;
using Zaldetor.DataAccess.Entity;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RegReturnUrl : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            MessageClass res = new MessageClass();

            // Convert.ToString turns a missing session entry into an empty string, so an absent
            // StateID and an empty one both send the visitor to AccessDenied. QuerryReturnStatus
            // later relies on StateID being present.
            if (string.IsNullOrEmpty(Convert.ToString(Session["StateID"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }

            string message_code = null;

            // Request.Params merges the query string, form, cookies and server variables, so each
            // value may arrive by GET or POST; blank values are kept as null.
            if (!string.IsNullOrEmpty(Request.Params["message_code"]))
            {
                message_code = Request.Params["message_code"];
            }

            string message = null;

            if (!string.IsNullOrEmpty(Request.Params["message"]))
            {
                message = Request.Params["message"];
            }

            string name = null;

            if (!string.IsNullOrEmpty(Request.Params["name"]))
            {
                name = Request.Params["name"];
            }

            string utin = null;

            if (!string.IsNullOrEmpty(Request.Params["utin"]))
            {
                utin = Request.Params["utin"];

                // Of the values read here, only utin is kept beyond this request.
                // QuerryReturnStatus and FetchPayerDetails read it back from this session key.
                Session["Payerutin"] = utin;
            }

            string type = null;

            if (!string.IsNullOrEmpty(Request.Params["type"]))
            {
                type = Request.Params["type"];
            }


            string transactiontype = null;
            if (!string.IsNullOrEmpty(Request.Params["transactiontype"]))
            {
                transactiontype = Request.Params["transactiontype"];
            }

            // The request is turned away only when both are missing; a message_code or a utin
            // alone is enough to go on. A visit with message_code but no utin goes on with
            // whatever Payerutin an earlier request left in session.
            if ((message_code == null) & (utin == null))
            {
                Response.Redirect("~/Issues");
                return;
            }

            UserLevelId();
        }

       

        /// <summary>
        /// Decides the registration outcome and redirects to SuccessfulEnrol on every path,
        /// failures included. RegStatusMsg.DisplayMessage reads the session keys set here: it shows
        /// GudMsg when gudstatusid is 1 and BadMsg otherwise.
        /// </summary>
        private void UserLevelId()
        {
            MessageClass res = new MessageClass();

            // Both sides go through Convert.ToString, so a session value and a configured value of
            // different types are compared by their text. A match skips the remote lookup entirely
            // and reports success with status 1.
            var hd = Convert.ToString(Session["HarmonizedStatus"]);
            var hd2 = Global.Configs.HarmonizedStatus;
            if (hd == Convert.ToString(hd2))
            {
                res.StatusMessage = "Payer registered successfully";
                SuccessfulMessage(res.StatusMessage);
                Session["GudMsg"] = res.StatusMessage;
                Session["gudstatusid"] = 1;
                Response.Redirect("~/SuccessfulEnrol");

                return;
            }


            // On the remote path gudstatusid takes the StatusId from QuerryReturnStatus, which
            // sets it to 1 when the mapped-payer insert reports Status true.
            res = QuerryReturnStatus();
            if (res.IsSuccessful)
            {
                SuccessfulMessage(res.StatusMessage);
                Session["GudMsg"] = res.StatusMessage;
                Session["gudstatusid"] = res.StatusId;
                Response.Redirect("~/SuccessfulEnrol");

                return;
            }

            UnsuccessfulMessage(res.StatusMessage);
            Session["BadMsg"] = res.StatusMessage;
            Session["badstatusid"] = res.StatusId;
            // Removing gudstatusid makes DisplayMessage see 0 (Convert.ToInt32 of null) and fall
            // to the BadMsg branch, even if an earlier success in the same session had left it at
            // 1.
            Session.Remove("gudstatusid");
            Response.Redirect("~/SuccessfulEnrol");
        }

        /// <summary>
        /// Posts the session's StateCode and Payerutin, wrapped as a one-item list, to the
        /// fetchPayer endpoint and reads the first RegistrationInfoObject back. Both session values
        /// must already be set: they are read with ToString before the try block, so a missing one
        /// throws a NullReferenceException that the catch below does not handle. On success it
        /// returns StatusId 0 and stores the payer's Email and PayerUtin in session.
        /// </summary>
        protected MessageClass FetchPayerDetails()
        {
            bool flag = false;
            MessageClass res = new MessageClass();
            ResponseData<RegistrationInfoObjectResponse>
                resData = new ResponseData<RegistrationInfoObjectResponse>();
            string registrationUrl = "http://site.example/Registration/";
            HttpServiceWrapper _httpService = new HttpServiceWrapper(registrationUrl);

            var stateCode = Session["StateCode"].ToString();
            var utin = Session["Payerutin"].ToString();

            string serviceURL = "api/RegistrationFetchPayer/fetchPayer";

            try
            {
                var rm = new FetchPayerInput
                {
                    MerchantCode = stateCode,
                    Utin = utin
                };
                // The endpoint takes a list of inputs, so the single request is wrapped, and only
                // the first item of the reply is used.
                List<FetchPayerInput> lists = new List<FetchPayerInput>();
                lists.Add(rm);

                HttpResponseMessage response = _httpService
                    .PostToRemoteService<List<FetchPayerInput>>(serviceURL, lists);
                // .Result blocks the request thread until the body has been read and deserialised.
                var paydetails =
                    response.Content.ReadAsAsync<List<RegistrationInfoObject>>().Result;

                var payerdetails = paydetails.FirstOrDefault();
                if (payerdetails != null)
                {
                    // A payer row without a PayerUtin counts as not found and returns StatusId -1.
                    if (payerdetails.PayerUtin == null)
                    {
                        res.StatusMessage = resData.StatusMessage;
                        res.StatusId = -1;

                        return res;
                    }

                    var vcode = HashPasswordHelper.GeneratePassword(10);


                    var usersInformation = new UsersInformation
                    {
                        VCode = vcode
                    };
                    var bzd = new UsersInformationService();

                    if (resData != null)
                    {
                        resData.StatusMessage = "Payer created successfully";
                        resData.StatusCode = "0";
                        res.StatusMessage = resData.StatusMessage;
                        res.StatusId = 0;

                        // The payer's Email becomes the session UserName, which QuerryReturnStatus
                        // later writes as Mappedby.
                        Session["UserName"] = payerdetails.Email;
                        Session["PayerUtin"] = payerdetails.PayerUtin;

                        return res;
                    }

                    resData.StatusMessage = "Payer registering not successful";
                    resData.StatusCode = "-1";
                    res.StatusMessage = resData.StatusMessage;
                    res.StatusId = -1;
                    return res;
                }

                // An empty reply list lands here. Only res is returned, so the -7 code set on
                // resData goes no further.
                resData.StatusMessage = "Get payer request not successful";
                resData.StatusCode = "-7";
                res.StatusMessage = resData.StatusMessage;
                res.StatusId = -1;
                return res;

            }
            catch (Exception e)
            {
                resData.StatusMessage =
                    "Get payer request not successful; Method:QuerryReturnStatus; Page: RegReturnUrl";
                resData.StatusCode = "-6";
                Console.Write(e.Message);
                flag = true;
                CreateLogFiles errorlog = new CreateLogFiles();
                ExceptionLogging.SendErrorTomail(e, System.Web.HttpContext.Current.Request.Url.ToString());
                res.StatusMessage = e.Message;
                res.StatusId = -1;

                // A new Serilog logger writing to the Logs table is built for each failure, and
                // the status text and exception message are written at Fatal level.
                var logger = new Serilog.LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn,
                        tableName: "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose)
                    .CreateLogger();

                logger.Fatal(resData.StatusMessage + " - " + e.Message);
            }
            // flag is set only in the catch, so the redirect to Issues runs only after a failure.
            // Response.Redirect ends the response, so the caller does not receive res in that
            // case.
            if (flag == true)
            {
                Response.Redirect("~/Issues");
            }

            return res;
        }

        /// <summary>
        /// Posts StateID and Payerutin to the fetchAgent endpoint under the configured
        /// RegistrationUrl and checks the first item of the reply. When a payer is found, it
        /// inserts or updates that payer as a Mappedpayer stamped with the current user's session
        /// details. A missing or unsuccessful reply returns StatusId -1 with "Payer record not
        /// found". An insert that reports Status true returns StatusId 1 with the service's ErrMsg.
        /// </summary>
        protected MessageClass QuerryReturnStatus()
        {
            bool flag = false;
            ResponseData<PayerValidationResponse> resData = new ResponseData<PayerValidationResponse>();
            MessageClass res = new MessageClass();

            string serviceURL = "api/reg/fetchAgent";

            // Unlike FetchPayerDetails, the merchant code here is the session StateID. utin goes
            // through Convert.ToString, so a missing Payerutin is sent as an empty string instead
            // of throwing.
            var stateCode = Session["StateID"].ToString();
            var utin = Convert.ToString(Session["Payerutin"]);
            try
            {
                var ur = Global.Configs.RegistrationUrl;
                HttpServiceWrapper _httpService = new HttpServiceWrapper(ur);

                var rm = new FetchPayerInput
                {
                    MerchantCode = stateCode,
                    Utin = utin
                };
                List<FetchPayerInput> lists = new List<FetchPayerInput>();
                lists.Add(rm);

                HttpResponseMessage response = _httpService
                    .PostToRemoteService<List<FetchPayerInput>>(serviceURL, lists);
                var paydetails =
                    response.Content.ReadAsAsync<List<RegistrationInfoObjectResponse>>().Result;

                var payerdetails = paydetails.FirstOrDefault();

                // Any one of four gaps counts as not found: no first item, IsSuccessful false, no
                // ResponseObject, or no PayerUtin. The method then reaches the final return with
                // StatusId -1.
                if (payerdetails == null || !payerdetails.IsSuccessful || payerdetails.ResponseObject == null || payerdetails.ResponseObject.PayerUtin == null)
                {
                    res.StatusMessage = "Payer record not found";
                    res.StatusId = -1;
                }
                else
                {
                    // Copies the service's payer fields into a PayerValidationResponse, which then
                    // supplies the Mappedpayer below.
                    var responseObject = new PayerValidationResponse
                    {
                        MerchantCode = payerdetails.ResponseObject.MerchantCode,
                        PayerName = payerdetails.ResponseObject.PayerName,
                        PayerUtin = payerdetails.ResponseObject.PayerUtin,
                        Phone = payerdetails.ResponseObject.Phone,
                        Email = payerdetails.ResponseObject.Email,
                        Address = payerdetails.ResponseObject.Address,
                        LgaId = payerdetails.ResponseObject.LgaId
                    };

                    resData.ResponseObject = responseObject;

                    #region inserttoMB
                    //# insert payer to mappedbyID


                    long l = BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0);
                    // AgentId comes from the first 8 bytes and Coybustypecode from the first 4
                    // bytes of two separate new Guids. Both are therefore random on each call, and
                    // either can be negative.
                    int bint = BitConverter.ToInt32(Guid.NewGuid().ToByteArray(), 0);
                    // The int fields use Convert.ToInt32 on session values. A missing entry
                    // becomes 0, while non-numeric text throws a FormatException that the catch
                    // turns into the Issues redirect. Mappedby is the session UserName and
                    // MappedDate is local server time.
                    Mappedpayer mpayer = new Mappedpayer()
                    {
                        AgentId = Convert.ToInt64(l),
                        AgentName = resData.ResponseObject.PayerName,
                        AgentUtin = resData.ResponseObject.PayerUtin,
                        LgaId = resData.ResponseObject.LgaId,
                        Email = resData.ResponseObject.Email,
                        Telephone = resData.ResponseObject.Phone,
                        Address = resData.ResponseObject.Address,
                        Coybustypecode = Convert.ToInt32(bint),
                        InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                        MinId = Convert.ToInt32(Session["MinID"]),
                        Mappedby = Convert.ToString(Session["UserName"]),
                        MappedbyId = Convert.ToInt32(Session["UserID"]),
                        MappedDate = DateTime.Now
                    };

                    MappedPayerServices mservice = new MappedPayerServices();
                    // This result decides StatusId: Status true sets it to 1, which UserLevelId
                    // passes on as gudstatusid.
                    var mmpayer = mservice.MappedPayer_InsertOrUpdate(mpayer);
                    if ((mmpayer != null) && mmpayer.Status)
                    {

                        res.StatusMessage = mmpayer.ErrMsg;
                        res.StatusId = 1;
                    }
                    else if (resData != null)
                    {


                        // Otherwise the service's ErrMsg becomes the message, and StatusId is not
                        // set on this path.
                        res.StatusMessage = mmpayer.ErrMsg;
                    }


                    return res;
                    #endregion inserttoMB
                }

            }
            catch (Exception e)
            {

                // An exception from the request, the parsing or the insert gives a fixed retry
                // message with StatusId -1. It is mailed and logged to the Logs table, and flag is
                // set so the redirect below runs.
                res.StatusMessage =
                    "Get payer request not successful, please try again; Method:QuerryReturnStatus; Page: RegReturnUrl";
                res.StatusId = -1;
                Console.Write(e.Message);
                CreateLogFiles errorlog = new CreateLogFiles();
                ExceptionLogging.SendErrorTomail(e, System.Web.HttpContext.Current.Request.Url.ToString());

                var logger = new Serilog.LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn,
                        tableName: "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose)
                    .CreateLogger();

                logger.Fatal(res.StatusMessage + " - " + e.Message);



                flag = true;
            }

            // Response.Redirect ends the response, so after a failure UserLevelId never sees res.
            if (flag == true)
            {
                Response.Redirect("~/Issues");
            }
            return res;
        }

        /// <summary>
        /// Registers a startup alert using title as its key. A second registration with the same
        /// type and key on one page is ignored, so the Successful and UnSuccessful keys keep the
        /// two kinds apart.
        /// </summary>
        private void MessageBox(string message, string title = "title")
        {
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(),
                title, "alert('" + message + "');", true);

        }
        /// <summary>
        /// Shows msg as an alert through MessageBox, using the Successful key.
        /// </summary>
        public void SuccessfulMessage(string msg)
        {
            var msgx = msg;
            string test = "window.onload = function(){ alert('";
            test = test + msgx;
            test = test + "')};";

            MessageBox(msgx, "Successful");
        }

        /// <summary>
        /// Uses the UnSuccessful key, so this alert does not collide with a success alert on the
        /// same page.
        /// </summary>
        public void UnsuccessfulMessage(string msg)
        {
            var msgx = msg;
            string test = "window.onload = function(){ alert('";
            test = test + msgx;
            test = test + "')};";
            MessageBox(msgx, "UnSuccessful");
        }
    }

    /// <summary>
    /// Request item for both payer lookups. The endpoints receive it inside a one-item list, with
    /// MerchantCode taken from a state session value.
    /// </summary>
    public class FetchPayerInput
    {
        public string Utin { get; set; }
        public string MerchantCode { get; set; }
    }
}
