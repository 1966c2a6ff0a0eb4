/*
 * Lets a signed-in user look up a payer by UTIN, see the stored details and save edited values
 * through a stored procedure. On the first request Page_Load checks Session["UserName"] and clears
 * the form. btnSearch_Click runs PayerDetails and then BindLocalGovt, which fills the LGA dropdown
 * and preselects the LGA that PayerDetails left in lblLgaId, so that order matters.
 * BtnUpdates_OnClick hands the form to Runprocess, which saves the values and clears the form when
 * the save succeeds. The methods share the session keys InstitutionCode, StateID and UserName.
 * Failures are logged to a SQL "Logs" table, and most then redirect to ~/Issues.
 */
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using Serilog;
using Serilog.Events;
using Serilog.Sinks.MSSqlServer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class EditUpdatePayerDetails : Page
    {
       

        /// <summary>
        /// The login check runs only on the first GET; postbacks skip both the check and the form
        /// reset.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Convert.ToString turns a missing session entry into an empty string, so an
                // absent login and an empty one both redirect.
                if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
                {
                    Response.Redirect("~/AccessDenied");
                    return;
                }
                txtPayerUtin.Focus();
                txtPayerName.Text = string.Empty;
                txtPayerUtin.Text = string.Empty;
                // The details panel stays hidden until PayerDetails finds a matching row and shows
                // it.
                PhPayerEdited.Visible = false;
               
                }
            }


        protected void BtnUpdates_OnClick(object sender, EventArgs e)
        {
            Runprocess();
        }

        private void Runprocess()
        {
            MessageClass msgclass = new MessageClass();
            var hasError = false;
            try
            {
                // A missing InstitutionCode converts to 0. A non-numeric one throws
                // FormatException, which the catch logs before redirecting.
                int instcode = Convert.ToInt32(Session["InstitutionCode"]);
                var cmdQuery = new SqlCommand("[Edit_UpdatePayerNameLocally]")
                {
                    CommandType = CommandType.StoredProcedure,
                };
                cmdQuery.Parameters.AddWithValue("@InstitutionCode", instcode);
                cmdQuery.Parameters.AddWithValue("@AgentUTIN", txtPayerUtin.Text.Trim());
                // The name is saved in upper case, so "jane doe" is stored as "JANE DOE".
                cmdQuery.Parameters.AddWithValue("@AgentName", txtPayerName.Text.Trim().ToUpper());
                cmdQuery.Parameters.AddWithValue("@CreatedBy", Convert.ToString(Session["UserName"]));
                cmdQuery.Parameters.AddWithValue("@MerchantCode",Convert.ToString(Session["StateID"]));
                cmdQuery.Parameters.AddWithValue("@PayerAddress", txtAddress.Text.Trim());
                cmdQuery.Parameters.AddWithValue("@PhoneNO", txtPhone.Text.Trim());
                cmdQuery.Parameters.AddWithValue("@Email", txtEmail.Text.Trim());
                cmdQuery.Parameters.AddWithValue("@Salutation", txtSalutation.Text.Trim());
                // The placeholder item has no value of its own, so if no LGA is chosen its text
                // "-- Select Local Govt. --" is sent as @LgaID.
                cmdQuery.Parameters.AddWithValue("@LgaID", DdlLga.SelectedValue.Trim());
                // The output parameters must be declared before execution so the procedure can
                // write them; @ErrMsg holds at most 500 characters.
                cmdQuery.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                cmdQuery.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                cmdQuery.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                cmdQuery.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                var r = StoreProcedureHandler.ExecuteSqlCommand(cmdQuery, Constants.Conn);
                // If the procedure leaves either output NULL, its value is DBNull and these casts
                // throw InvalidCastException, which ends in the catch and the redirect.
                string errormsg = (string)cmdQuery.Parameters["@ErrMsg"].Value;
                int returnflag = (int)cmdQuery.Parameters["@ErrID"].Value;
                // The procedure's message is shown whatever the outcome.
                LblMsg.Text = errormsg;
                Console.WriteLine(r);
                // For example, @ErrID 1 takes the success branch, while 0 or -1 takes the else
                // branch.
                if (returnflag > 0)
                {
                    msgclass.StatusId = 1;
                    msgclass.StatusMessage = errormsg;
                    LblMsg.Text = errormsg;
                    txtPayerUtin.Focus();
                    txtPayerName.Text = string.Empty;
                    txtPayerUtin.Text = string.Empty;
                    txtAddress.Text = string.Empty;
                    txtPhone.Text = string.Empty;
                    txtEmail.Text = string.Empty;
                     lblName.Text = string.Empty;
                     lblAddress.Text = string.Empty;
                     lblTelephones.Text = string.Empty;
                     lblEmail.Text = string.Empty;
                     lblLgaName.Text = string.Empty;
                     lblLgaId.Text = string.Empty;
                    // Hiding the panel means the user must search again before making another
                    // edit.
                    PhPayerEdited.Visible = false;
                }
                else
                {
                    txtPayerUtin.Enabled = true;
                    txtPayerName.Enabled = true;
                    msgclass.StatusId = -1;
                }
            }
            catch (Exception exception)
            {
                // The positional arguments set batch size 50, autoCreateSqlTable false and schema
                // "dbo", so the dbo.Logs table must already exist.
                var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", LogEventLevel.Verbose, 50, null, null, false, null, "dbo").CreateLogger();
                logger.Fatal("Method: Runprocess; Page: EditUpdatePayerDetails thrown an error - " + exception.Message);
                hasError = true;
            }

            // The redirect sits outside the try. Response.Redirect ends the request by raising an
            // abort, and inside the try the catch would log that abort as a failure.
            if (hasError) Response.Redirect("~/Issues");
        }

        /// <summary>
        /// Loads the payer's row for the current institution and UTIN. It fills the editable text
        /// boxes and the read-only labels from the same values, so the user sees the stored record
        /// next to the copy being edited.
        /// </summary>
        private void PayerDetails()
        {
            bool hasError = false;
            try
            {


                var cmdQuery = new SqlCommand("[uspSelectedEditedPayerList]")
                {
                    CommandType = CommandType.StoredProcedure,
                };
                cmdQuery.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmdQuery.Parameters.AddWithValue("@AgentUtin", Convert.ToString(txtPayerUtin.Text));
                var dt = StoreProcedureHandler.SqlSelect(cmdQuery, Constants.Conn);
                // Only the first row is used. When no row matches, the fields keep their earlier
                // contents and the panel's visibility is left as it was.
                if (dt.Rows.Count > 0)
                {
                    txtPayerName.Text = SessionNullChecker.ObjectToString(dt.Rows[0]["AgentName"]);
                    txtAddress.Text = SessionNullChecker.ObjectToString(dt.Rows[0]["PresentAddress"]);
                    txtPhone.Text = SessionNullChecker.ObjectToString(dt.Rows[0]["PhoneNO"]);
                    txtEmail.Text = SessionNullChecker.ObjectToString(dt.Rows[0]["Email"]);
                    lblName.Text = SessionNullChecker.ObjectToString(dt.Rows[0]["AgentName"]);
                    lblAddress.Text = SessionNullChecker.ObjectToString(dt.Rows[0]["PresentAddress"]);
                    lblTelephones.Text = SessionNullChecker.ObjectToString(dt.Rows[0]["PhoneNO"]);
                    lblEmail.Text = SessionNullChecker.ObjectToString(dt.Rows[0]["Email"]);
                    lblLgaName.Text = SessionNullChecker.ObjectToString(dt.Rows[0]["LgaName"]);
                    // BindLocalGovt reads lblLgaId to preselect the dropdown, so this value must
                    // be set before that method runs.
                    lblLgaId.Text = SessionNullChecker.ObjectToString(dt.Rows[0]["LgaID"]);
                    PhPayerEdited.Visible = true;
                }
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", LogEventLevel.Verbose, 50, null, null, false, null, "dbo").CreateLogger();
                string exmessage = ex.Output();
                // The log entry records the request URL and the UTIN that was searched.
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1} for {2}", HttpContext.Current.Request.Url, exmessage, Convert.ToString(txtPayerUtin.Text)));
                hasError = true;
            }
            if (hasError) Response.Redirect("~/Issues");
        }

        /// <summary>
        /// Looks up the payer through the registration service. A blank UTIN returns an empty
        /// MessageClass without a remote call. When no usable record comes back, or the call
        /// throws, it falls back to the local lookup in PayerDetails.
        /// </summary>
        private MessageClass QuerryReturnStatus(string agentutin)
        {
            MessageClass msgclass = new MessageClass();
            ResponseData<PayerValidationResponse> response = new ResponseData<PayerValidationResponse>();
            if (string.IsNullOrWhiteSpace(agentutin)) return msgclass;
            // This read is outside the try, so a missing StateID session value is not handled by
            // this method's catch.
            var merchantcode = Session["StateID"].ToString();
            try
            {
                var s = new HttpServiceWrapper(Global.Configs.RegistrationUrl, null, null);
                var requestdetails = new List<FetchPayerInput>
                {
                    new FetchPayerInput{MerchantCode = merchantcode,Utin = agentutin}
                };
                var patternresult = s.PostToRemoteService("api/reg/Registrationinformation/Registrationsinfo/", requestdetails);
                // .Result blocks the request thread until the response body has been read and
                // deserialized.
                var resultcontent = patternresult.Content.ReadAsAsync<RegistrationInfoObjectResponseNew>().Result;
                var results = resultcontent.ResponseObject.FirstOrDefault();
                // If any of these checks fails, the method reports "Payer record not found" with
                // StatusId -1 and tries the local data.
                if (results == null || !resultcontent.IsSuccessful || results.PayerUtin == null ||
                    resultcontent.ResponseObject == null)
                {
                    msgclass.StatusMessage = "Payer record not found";
                    msgclass.StatusId = -1;
                    PayerDetails();//Fetch payerssys
                }
                else
                {
                    txtPayerName.Text = SessionNullChecker.ObjectToString(response.ResponseObject.PayerName);
                    txtAddress.Text = SessionNullChecker.ObjectToString(response.ResponseObject.Address);
                    txtPhone.Text = SessionNullChecker.ObjectToString(response.ResponseObject.Phone);
                    txtEmail.Text = SessionNullChecker.ObjectToString(response.ResponseObject.Email);
                    lblName.Text = SessionNullChecker.ObjectToString(response.ResponseObject.PayerName);
                    lblAddress.Text = SessionNullChecker.ObjectToString(response.ResponseObject.Address);
                    lblTelephones.Text = SessionNullChecker.ObjectToString(response.ResponseObject.Phone);
                    lblEmail.Text = SessionNullChecker.ObjectToString(response.ResponseObject.Email);
                    lblLgaName.Text = SessionNullChecker.ObjectToString(response.ResponseObject.LgaName);
                }

            }
            catch (Exception ex)
            {
                // The exception text goes back to the caller in StatusMessage, with StatusId -1.
                msgclass.StatusMessage = ex.Message;
                msgclass.StatusId = -1;
                var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", LogEventLevel.Verbose, 50, null, null, false, null, "dbo").CreateLogger();
                string exmessage = ex.Output();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, exmessage));
                PayerDetails();
               
            }

            return msgclass;
        }

        /// <summary>
        /// Fetches the LGAs for the session's institution from the remote service and binds them,
        /// showing LgaName and using LgaId as the value. It then preselects the LGA stored in
        /// lblLgaId, if any.
        /// </summary>
        private void BindLocalGovt()
        {
            bool hasError = false;
            try
            {
                var s = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
                int instcode = Convert.ToInt32(Session["InstitutionCode"]);
                var patternresult = s.GetRemoteService<List<LocalGovtDl>>("api/BindLocalGovt/" + instcode, null);
                var year = DateTime.Now.Year.ToString();
                var localgovt = new List<LocalGovtDl>();
                DdlLga.DataSource = patternresult;
                DdlLga.DataTextField = "LgaName";
                DdlLga.DataValueField = "LgaId";
                DdlLga.DataBind();
                // The placeholder is inserted after DataBind because binding replaces the item
                // list, and index 0 makes it the first entry.
                DdlLga.Items.Insert(0, new ListItem("-- Select Local Govt. --"));
                if(!string.IsNullOrEmpty(lblLgaId.Text))
                {
                    // After binding, assigning a value that is not in the list throws. The catch
                    // logs the error and returns without redirecting.
                    DdlLga.SelectedValue = lblLgaId.Text;
                }
               
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", LogEventLevel.Verbose, 50, null, null, false, null, "dbo").CreateLogger();
                string exmessage = ex.Output();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1} fro {2}", HttpContext.Current.Request.Url, exmessage, lblName.Text));
                hasError = true;
            }
        }
        

        /// <summary>
        /// A blank UTIN stops the search. Otherwise PayerDetails must run before BindLocalGovt so
        /// that lblLgaId is filled when the dropdown is bound.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtPayerUtin.Text))
            {
                LblMsg.Text = "Please enter a vlaid Payer Utin";
                txtPayerUtin.Text = string.Empty;
                return;
            }
            PayerDetails();
            BindLocalGovt();
        }
    }
}
