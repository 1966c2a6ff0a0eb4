/*
 * Lists revenue payer setup records awaiting the signed-in user's approval and lets the user
 * approve or disapprove the rows they tick. On the first request, Page_Load checks the session and
 * binds the outer repeater. Binding fires rptRevPayerSetUp_OnItemDataBound, which runs a stored
 * procedure for that row and fills its nested details repeater. The approve and disapprove buttons
 * walk the ticked rows, build an ApprovalDetail from session values and the row's hidden fields,
 * call ApprovalDetailService, show a popup through a startup script, and rebind the list. Failures
 * are written to the "Logs" SQL table through Serilog and send the user to ~/Issues.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Linq;
using System.Web.UI.WebControls;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using Zaldetor.Core.Common;
using Zaldetor.DataAccess.Entity;
using System.Data;
using System.Data.SqlClient;
using Serilog;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Zaldetor.DataAccess.Utils;
using Hangfire;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerAppSetUp : System.Web.UI.Page
    {
        /// <summary>
        /// Guards the page and fills the list on the first request only; on postbacks the repeater
        /// keeps its rows from view state, so the button handlers can still read the ticked
        /// checkboxes.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Convert.ToString turns a missing session entry into an empty string, so an
                // absent key and an empty code both take the AccessDenied redirect.
                var check = Convert.ToString(Session["InstitutionCode"]);
                if (string.IsNullOrEmpty(check))
                {
                    Response.Redirect("~/AccessDenied");
                    return;
                }
                // LblMsg is hidden after binding, so any "No Record Found" text that ItemDataBound
                // set during this bind is hidden again on the first load.
                PayerAssApprovalist();
                LblMsg.Visible = false;
            }
        }

        /// <summary>
        /// Rebinds the outer repeater from the service's approval list for the session's MinID and
        /// UserID; the button handlers call it after processing so handled rows can drop out of the
        /// list.
        /// </summary>
        private void PayerAssApprovalist()
        {
            var isErrorOccured = false;
            
            try
            {
                // Convert.ToInt32 on a missing session value gives 0, so MinId and the user id
                // fall back to 0 rather than throwing.
                var newEntity = new RevenuePayerSetup
                {
                    MinId = Convert.ToInt32(Session["MinID"])
                };
                var app = new RevenuePayerSetupServices();
                var x = app.RevenuePayerSetup_ListApproval(newEntity, Convert.ToInt32(Session["UserID"]));
                // Only the first 50 rows are bound; with 120 pending rows, rows 51 to 120 appear
                // only after earlier ones are handled and the list is rebound.
                rptRevPayerSetUp.DataSource = x.Take(50);
                rptRevPayerSetUp.DataBind();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var myException = ex.Output();

                // String Format the Exception Class for logging
                var message =
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {myException}";
                // A new Serilog logger is built on each failure and writes a Fatal entry to the
                // existing "Logs" table; autoCreateSqlTable is false, so that table must already
                // exist.
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs",
                        autoCreateSqlTable: false, columnOptions: null)
                    .CreateLogger();
                log.Fatal(message);
                isErrorOccured = true;

            }

            // Check for Error
            if (isErrorOccured)
            {
                // The redirect sits outside the catch, after logging, and only runs when the flag
                // was set.
                Response.Redirect("~/Issues");

            }
        }


        /// <summary>
        /// Runs once for each bound row during DataBind and fills that row's nested details
        /// repeater. Header, footer and separator rows are skipped by the ItemType check.
        /// </summary>
        protected void rptRevPayerSetUp_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            var exCust = new MessageClass();
            var isError = false;

            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                try
                {
                    // The agent id comes from the row's HiddenAgentID field and is null if the
                    // template lacks that control.
                    var agentId = (e.Item.FindControl("HiddenAgentID") as HiddenField)?.Value;

                    var rptRevPayerSetUpDetails = e.Item.FindControl("rptRevPayerSetUpDetails") as Repeater;


                    // Stores the session MinID in a label and passes the label text as @MinID, so
                    // a missing session value is sent as "0".
                    LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();

                    // Runs usp_RevenuePayerSetup_ListByID for this agent and MinID.
                    // StoreProcedureHandler.SqlSelect returns a table whose Rows are checked
                    // below.
                    var sqlCmdSch = new SqlCommand("[usp_RevenuePayerSetup_ListByID]")
                    {
                        CommandType = CommandType.StoredProcedure
                    };
                    sqlCmdSch.Parameters.AddWithValue("@AgentID", agentId);
                    sqlCmdSch.Parameters.AddWithValue("@MinID", LblMinID.Text);
                    var dsSch = StoreProcedureHandler.SqlSelect(sqlCmdSch, Constants.Conn);
                    Console.WriteLine(dsSch);
                    // The nested repeater is bound only when rows came back; with zero rows it
                    // keeps no data, and the shared LblMsg gets the not-found text instead.
                    if (dsSch.Rows.Count > 0)
                    {

                        if (rptRevPayerSetUpDetails != null)
                        {
                            rptRevPayerSetUpDetails.DataSource = dsSch;
                            rptRevPayerSetUpDetails.DataBind();
                        }
                    }
                    else
                    {
                        LblMsg.Text = "No Record Found, please try again.";
                        LblMsg.Visible = true;

                    }
                }
                catch (Exception ex)
                {
                    // The failure is recorded in exCust and the isError flag; the log message
                    // itself is built from ex.Output().
                    exCust.StatusMessage = ex.Message;
                    exCust.StatusId = -1;
                    isError = true;
                    var myException = ex.Output();

                    // String Format the Exception Class for logging
                    var message =
                        $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {myException}";
                    var log = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs",
                            autoCreateSqlTable: false, columnOptions: null)
                        .CreateLogger();
                    log.Fatal(message);
                }


                if (isError)
                {

                    // Redirecting here happens during the outer DataBind, so one failing row sends
                    // the user to ~/Issues before later rows are bound.
                    Response.Redirect("~/Issues");

                }
            }
        }
        
        /// <summary>
        /// Approve button: processes every ticked row as an approval.
        /// </summary>
        protected void Btnapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedTrueRecords();
        }

        /// <summary>
        /// Disapprove button: processes every ticked row as a disapproval, which needs a reason per
        /// row.
        /// </summary>
        protected void Btndisapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedFalseRecords();
        }

        /// <summary>
        /// Approves ticked rows one at a time and stops at the first failure; rows already approved
        /// before that stay approved. For example, if three rows are ticked and the second fails,
        /// the first is committed, the third is never sent, and the bad popup shows the second
        /// row's message.
        /// </summary>
        private void GetSelectedTrueRecords()
        {
            var exCust = new MessageClass();
            var isError = false;
            var numSel = 0;
            try
            {
                // Reads checkbox state from the repeater items rebuilt from view state, which
                // depends on Page_Load not rebinding on postback.
                foreach (RepeaterItem item in rptRevPayerSetUp.Items)
                {
                    var checkbox = (CheckBox)item.FindControl("cbSelect");
                    // Unticked rows and rows without a cbSelect control are skipped and not
                    // counted in numSel.
                    if (checkbox == null || !checkbox.Checked)
                        continue;
                    {
                        numSel += 1;


                        // HiddenAgentID holds the record id sent as RecordApproveId; a non-numeric
                        // value makes Convert.ToInt64 throw and lands in the catch.
                        var hfAgentId = (HiddenField)item.FindControl("HiddenAgentID");
                        var hfValue = hfAgentId.Value;
                        

                        var hfagEntryType = (HiddenField)item.FindControl("HfEntryType");
                        var hfagEntryTypevalue = hfagEntryType.Value;

                        // RecordStatus carries the row's HfEntryType value. CreatedById comes from
                        // Session["CreatedByID"] here, while the disapprove path fills it from
                        // Session["UserID"].
                        var newEntity = new ApprovalDetail
                        {
                            CreatedBy = Convert.ToString(Session["CreatedBy"]),
                            MinId = Convert.ToInt32(Session["MinID"]),
                            RecordApproveId = Convert.ToInt64(hfValue),
                            CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                            ApprovalId = Convert.ToInt32(Session["UserID"]),
                            ApprovalBy = Convert.ToString(Session["UserName"]),
                            ModuleId = Convert.ToInt32(LlbModuleID.Text),
                            RecordStatus = Convert.ToString(hfagEntryTypevalue)
                        };

                        var revPayerSetup = new RevenuePayerSetup();

                        var app = new ApprovalDetailService();
                        // A new empty RevenuePayerSetup is passed along with the record id taken
                        // from the hidden field.
                        var data = app.RevenuePayerApprovalDetails(newEntity, Convert.ToInt64(hfValue), revPayerSetup);
                        // On success the message goes to the label, the good-popup label and
                        // Session["responsemessage"], so the summary after the loop can show the
                        // last success message.
                        if (data != null && data.Status)
                        {
                            LblMsg.Text = data.ErrMsg;
                            LblMsg.Visible = true;
                            Session["responsemessage"] = data.ErrMsg;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                            LblGudMsg.Text = data.ErrMsg;
                        }
                        else
                        {
                            // A null result leaves LblMsg with its earlier text, and the bad popup
                            // repeats that text.
                            if (data != null)
                            {
                                LblMsg.Text = data.ErrMsg;
                            }

                            if (data != null)
                            {
                                Session["responsemessage"] = data.ErrMsg;
                            }

                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            // Returning here skips the no-selection check, the final popup and the
                            // rebind, so the list still shows the rows as they were before this
                            // click.
                            return;
                        }
                    }
                }
                // Only reached when the loop finished without a failure; zero ticked rows gives
                // the selection prompt and no popup.
                if (numSel == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    return;
                }
            }
            catch (Exception ex)
            {
                exCust.StatusMessage = ex.Message;
                exCust.StatusId = -1;
                isError = true;
                // This path logs only ex.Message with a fixed method and page tag, not the
                // ex.Output() text used elsewhere.
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs",
                        autoCreateSqlTable: false, columnOptions: null)
                    .CreateLogger();
                log.Fatal("Method:GetSelectedTrueRecords; Page:PayerAppSetUp thrown an error - " + exCust.StatusMessage);
            }

            if (isError)

            {
                Response.Redirect("~/Issues");
            }

            // This point is reached only after at least one ticked row succeeded, so
            // Session["responsemessage"] holds the last row's success message.
            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
            LblGudMsg.Text = Session["responsemessage"].ToString();
            PayerAssApprovalist();
        }


        /// <summary>
        /// Disapproves ticked rows one at a time and requires a non-blank TxtReason for each row it
        /// reaches. If the first ticked row has a reason and the second is blank, the first is
        /// already disapproved when the method returns with the red prompt.
        /// </summary>
        private void GetSelectedFalseRecords()
        {
            var exCust = new MessageClass();
            var isError = false;

            var numSel = 0;
            try
            {
                foreach (RepeaterItem item in rptRevPayerSetUp.Items)
                {
                    var checkbox = (CheckBox)item.FindControl("cbSelect");
                    if (checkbox == null || !checkbox.Checked)
                        continue;
                    {
                        numSel += 1;


                        var hfAgentId = (HiddenField)item.FindControl("HiddenAgentID");
                        var hfValue = hfAgentId.Value;

                        var hfagEntryType = (HiddenField)item.FindControl("HfEntryType");
                        var hfagEntryTypevalue = hfagEntryType.Value;


                        // Whitespace-only reasons count as blank, and the check runs before any
                        // service call for that row.
                        var txtReason = (TextBox)item.FindControl("TxtReason");
                        if (string.IsNullOrWhiteSpace(txtReason.Text))
                        {
                            LblMsg.Text = "Please add a reason for disapproving respectively";
                            LblMsg.ForeColor = System.Drawing.Color.Red;
                            LblMsg.Visible = true;
                            // Returning here skips the rebind, so rows already handled in this
                            // loop stay on screen until the next load.
                            return;
                        }

                        // The reason text fills both DisapproveComment and Comments. CreatedById
                        // and ApprovalId both take Session["UserID"].
                        var newEntity = new ApprovalDetail
                        {
                            CreatedBy = Convert.ToString(Session["CreatedBy"]),
                            MinId = Convert.ToInt32(Session["MinID"]),
                            RecordApproveId = Convert.ToInt64(hfValue),
                            CreatedById = Convert.ToInt32(Session["UserID"]),
                            ApprovalId = Convert.ToInt32(Session["UserID"]),
                            ApprovalBy = Convert.ToString(Session["UserName"]),
                            ModuleId = Convert.ToInt32(LlbModuleID.Text),
                            DisapproveComment = Convert.ToString(txtReason.Text),
                            RecordStatus = Convert.ToString(hfagEntryTypevalue),
                            Comments = Convert.ToString(txtReason.Text)
                        };

                        var revPayerSetup = new RevenuePayerSetup();

                        var app = new ApprovalDetailService();
                        // Unlike the approve path, success here does not write
                        // Session["responsemessage"]; the popup text comes directly from
                        // data.ErrMsg.
                        var data = app.RevenuePayerDisApprovalDetails(newEntity, Convert.ToInt64(hfValue), revPayerSetup);
                        if (data != null && data.Status)
                        {

                            LblMsg.Text = data.ErrMsg;
                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                            LblGudMsg.Text = data.ErrMsg;
                        }
                        else
                        {
                            if (data != null)
                            {
                                LblMsg.Text = data.ErrMsg;
                            }

                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            // Stops at the first failed row; earlier rows keep their disapproval.
                            return;
                        }
                    }
                }
                // Unlike the approve path, an empty selection here also raises the bad popup with
                // the prompt.
                if (numSel == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    return;
                }
            }
            catch (Exception ex)
            {
                exCust.StatusMessage = ex.Message;
                exCust.StatusId = -1;
                isError = true;
                var myException = ex.Output();

                // String Format the Exception Class for logging
                var message =
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {myException}";
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs",
                        autoCreateSqlTable: false, columnOptions: null)
                    .CreateLogger();
                log.Fatal(message);
            }

            if (isError)
            {
                Response.Redirect("~/Issues");
            }
            // Refreshes the list after all ticked rows were disapproved.
            PayerAssApprovalist();
        }

        /// <summary>
        /// Approves a single record by id using only session values and the module label; no
        /// RecordStatus is set.
        /// </summary>
        private void SaveApproveRecord(long agentId)
        {
            var isError = false;
            try
            {
                var newEntity = new ApprovalDetail
                {
                    CreatedBy = Convert.ToString(Session["CreatedBy"]),
                    MinId = Convert.ToInt32(Session["MinID"]),
                    RecordApproveId = agentId,
                    CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                    ApprovalId = Convert.ToInt32(Session["UserID"]),
                    ApprovalBy = Convert.ToString(Session["UserName"]),
                    ModuleId = Convert.ToInt32(LlbModuleID.Text)
                };




                // The list is rebound in both branches before the message is written, so the label
                // shows this call's result.
                var servDoc = new RevenuePayerSetup();
                var app = new ApprovalDetailService();
                var data = app.RevenuePayerApprovalDetails(newEntity, agentId, servDoc);
                if (data != null && data.Status)
                {
                    PayerAssApprovalist();
                    LblMsg.Text = data.ErrMsg;
                    LblMsg.Visible = true;
                    
                }
                else
                {
                    PayerAssApprovalist();
                    // The failure branch shows ErrMsg from the ApprovalDetail built above, not
                    // from the returned result.
                    LblMsg.Text = newEntity.ErrMsg;
                    LblMsg.Visible = true;
                    
                }

            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                // Server.MapPath with a relative path resolves against the page's own folder, so
                // the error file goes under Tiers/Logs/ErrorLog.
                var b = new CreateLogFiles();
                var strPathAndFile = Server.MapPath("Logs/ErrorLog/");
                b.ErrorLog(strPathAndFile, ex.Message);
                // Hangfire stores the exception, the URL and the message with the job when it is
                // enqueued, and a background worker sends the mail outside this request.
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(), ex.Message));
                isError = true;


            }
            // Check for Error
            if (isError)
            {
                Response.Redirect("~/Issues");

            }

        }

        /// <summary>
        /// Disapproves a single record by id. The comment text comes from
        /// Session["disapprovetext"], so that key must be set beforehand or the comment is empty.
        /// </summary>
        private void SaveDisApproveRecord(long agentId)
        {
            var isError = false;
            try
            {
                var newEntity = new ApprovalDetail
                {
                    CreatedBy = Convert.ToString(Session["CreatedBy"]),
                    MinId = Convert.ToInt32(Session["MinID"]),
                    RecordApproveId = agentId,
                    CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                    ApprovalId = Convert.ToInt32(Session["UserID"]),
                    ApprovalBy = Convert.ToString(Session["UserName"]),
                    ModuleId = Convert.ToInt32(LlbModuleID.Text),
                    DisapproveComment = Convert.ToString(Session["disapprovetext"])
                };




                var servDoc = new RevenuePayerSetup();
                var app = new ApprovalDetailService();
                var data = app.RevenuePayerDisApprovalDetails(newEntity, agentId, servDoc);
               
                if (data != null && data.Status)
                {
                    PayerAssApprovalist();
                    LblMsg.Text = data.ErrMsg;
                    LblMsg.Visible = true;

                }
                else
                {
                    PayerAssApprovalist();
                    // As in the approve variant, the failure text comes from the request entity's
                    // ErrMsg.
                    LblMsg.Text = newEntity.ErrMsg;
                    LblMsg.Visible = true;

                }

            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                var b = new CreateLogFiles();
                var strPathAndFile = Server.MapPath("Logs/ErrorLog/");
                b.ErrorLog(strPathAndFile, ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(), ex.Message));
                isError = true;


            }
            // Check for Error
            if (isError)
            {
                Response.Redirect("~/Issues");

            }

        }
    }
}
