/*
 * Lists edited-rate revenue records awaiting the current user's approval and lets that user
 * approve or disapprove the ticked ones. Page_Load binds the outer repeater once from the service.
 * While it binds, ItemDataBound runs a stored procedure for each data row to fill that row's
 * nested detail repeater and the page-level update repeater. The button handlers walk the
 * posted-back rows and call the approval service once per ticked row. They stop at the first
 * failure with the bad popup; otherwise the good popup shows the last message. Any exception is
 * logged to SQL Server and the user is redirected to the Issues page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Web.UI.WebControls;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Common;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using Serilog;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Zaldetor.DataAccess.Utils;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RevenueEditedRateApp : System.Web.UI.Page
    {
        /// <summary>
        /// Binds only on the first request, not on postback, so the click handlers read the
        /// checkbox states and hidden ids from the rows that were posted back.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                RevDespSetupApprovalist();
                LblMsg.Visible = false;
                // The disapprove button first runs the client-side Validate(); if that returns
                // false the browser cancels the postback and Btndisapprd_OnClick never fires.
                Btndisapprd.OnClientClick = "return Validate();";
            }
        }

        /// <summary>
        /// Loads the pending list using the session's MinID and InstitutionCode, the module id held
        /// in the LlbModuleID label and the session's UserID. Convert.ToInt32 turns a missing
        /// session value into 0, but empty or non-numeric label text throws FormatException and
        /// ends up in the catch.
        /// </summary>
        private void RevDespSetupApprovalist()
        {
            bool err = false;
            try
            {
                RevSetUpDescp rev = new RevSetUpDescp
                {
                    MinId = Convert.ToInt32(Session["MinID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                    ModuleId = Convert.ToInt32(LlbModuleID.Text)
                };
                RevSetUpDescpServices revAppServices = new RevSetUpDescpServices();
                List<RevSetUpDescp> lit = revAppServices.RevenueSetUpDescription_ListApprovalForRateEdited(rev,Convert.ToInt32(Session["UserID"]));
                rptVwRevDespSetUpApp.DataSource = lit;
                // DataBind raises rptVwRevDespSetUpApp_OnItemDataBound for each row, and that
                // handler fills the row's detail repeater.
                rptVwRevDespSetUpApp.DataBind();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                var evt = ex.Output();
                // A new Serilog logger is built for each failure and writes to the Logs table
                // through the MSSqlServer sink using the shared connection string.
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({System.Web.HttpContext.Current.Request.Url}) with the following details : - {evt}");
                err = true;
            }
            // The redirect sits outside the try because Response.Redirect ends the response by
            // throwing ThreadAbortException, which the catch (Exception) block would otherwise
            // intercept and log as a failure.
            if (err == true)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Approves every ticked row in repeater order, with one service call per row. Rows
        /// approved before a failing one stay approved, because the loop returns at the first
        /// failure. For example, if rows A, B and C are ticked and B fails, A is approved, B's
        /// message shows in the bad popup and C is never reached.
        /// </summary>
        public void GetSelectedTrueRecords()
        {
            bool err = false;
            // Counts the ticked rows; a count of zero after the loop means nothing was selected.
            int responseId = 0;
            try
            {
                foreach (RepeaterItem item in rptVwRevDespSetUpApp.Items)
                {
                    // FindControl returns null when a row's template has no cbSelect, and such
                    // rows are skipped like unticked ones.
                    CheckBox chkIsSelected = (CheckBox) item.FindControl("cbSelect");
                    if (chkIsSelected != null && chkIsSelected.Checked)
                    {
                        responseId = responseId + 1;
                        var hfReportType = (HiddenField) item.FindControl("HiddenRevdespID");
                        var reportTypeId = hfReportType.Value;
                        var revTo = (HiddenField) item.FindControl("HiddenRevLocIdToEdit");
                        var revLocEdit = revTo.Value;
                        // Overwritten for every ticked row, so after the loop Session holds the
                        // ids of the last row processed.
                        Session["assReposId"] = Convert.ToInt32(reportTypeId);
                        
                        var hfRevenId = (HiddenField) item.FindControl("HiddenRevenueID");
                        var revenueId = hfRevenId.Value;
                        Session["revenueIdForEdit"] = Convert.ToInt32(revenueId);

                        
                        // RecordEditedRevLocId comes from HiddenRevLocIdToEdit and is parsed as
                        // Int64, while the record id is parsed as Int32; an empty or non-numeric
                        // hidden value throws and goes to the catch.
                        ApprovalDetail app = new ApprovalDetail
                        {
                            CreatedBy = Convert.ToString(Session["CreatedBy"]),
                            RecordApproveId = Convert.ToInt32(reportTypeId),
                            CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                            ApprovalId = Convert.ToInt32(Session["UserID"]),
                            ApprovalBy = Convert.ToString(Session["UserName"]),
                            ModuleId = Convert.ToInt32(LlbModuleID.Text),
                            RecordEditedRevLocId = Convert.ToInt64(revLocEdit)
                        };
                        RevSetUpDescp rev = new RevSetUpDescp();
                        var revAppService = new ApprovalDetailService();
                        // A blank RevSetUpDescp is passed along with the record id and the
                        // approval details.
                        var response = revAppService.RevDespSetupApprovalDetails(app,
                            Convert.ToInt32(reportTypeId), rev);
                        // A null response counts as a failure, and in that case LblMsg keeps the
                        // text it already had.
                        if (response != null && response.Status)
                        {
                            LblMsg.Text = response.ErrMsg;
                            LblMsg.Visible =true;
                        }
                        else
                        {
                            if (response != null) LblMsg.Text = response.ErrMsg;
                            
                            // response?.ErrMsg stores null in Session when the service returned
                            // nothing.
                            Session["responsemessage"] = response?.ErrMsg;
                            LblMsg.Visible = true;
                            // ShowPopupBad() runs in the browser after the page reloads, and
                            // lblBadMessage is given the same text as LblMsg for that popup.
                            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();",
                                true);
                            lblBadMessage.Text = LblMsg.Text;
                            // Returning here skips the success popup at the end, so only the bad
                            // popup appears.
                            return;
                        }
                    }
                }

                // Reached when every ticked row succeeded or when no row was ticked; the counter
                // tells these two cases apart.
                if (responseId == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = @"Please make a valid selection.";
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();",
                        true);
                    lblBadMessage.Text = LblMsg.Text;
                    return;
                }
            }
            catch (Exception bc)
            {
                var evt = bc.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({System.Web.HttpContext.Current.Request.Url}) with the following details : - {evt}");
                err = true;
            }
            if (err == true)
            {
                Response.Redirect("~/Issues");
            }

            // Reached only after at least one ticked row was approved and none failed. LblMsg
            // holds the message from the last approval, which is copied into the good popup's
            // label.
            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true);

            LblGudMsg.Text = LblMsg.Text;
        }
        
        private MessageClass UpdateRevenueLocationTable()
        {
            MessageClass msg = new MessageClass();
            bool err = false;
            string errMsgN = string.Empty;
            try
            {
                {
                    foreach (RepeaterItem item in rptVwRevDespSetUpAppDetailsForUpdate.Items)
                    {
                        DbConnection.OpenConnection();
                        var inst = Convert.ToInt32(Session["InstitutionCode"]);
                        var minID = Convert.ToInt32(Session["MinID"]).ToString();
                        var HfNewAmount = (HiddenField) item.FindControl("HiddenNewAmount");
                        var newAmount = HfNewAmount.Value;
                        Session["amount"] = newAmount;
                        var HfRevLocId = (HiddenField) item.FindControl("HiddenRevLocID");
                        var revLocId = HfRevLocId.Value;
                        if (HfRevLocId.Value == "" || HfNewAmount.Value == "")
                        {
                            msg.StatusId = 1;
                            LblMsg.Text = @"Record approved successfully" ;
                            Session["Gudresponsemessage"] = LblMsg.Text;
                        }
                        else
                        {
                            var cmd = new SqlCommand("[usp_UpdateRevenueReversalTbl]", DbConnection.Con) { CommandType = CommandType.StoredProcedure };
                            cmd.Parameters.AddWithValue("@RevdespID", Convert.ToInt32(Session["assReposId"].ToString()));
                            cmd.Parameters.AddWithValue("@RevenueID",Convert.ToInt32(Session["revenueIdForEdit"].ToString())  );
                            
                            cmd.Parameters.AddWithValue("@Amount", $"{Convert.ToDecimal(Session["amount"])}");
                            cmd.Parameters.AddWithValue("@MinID", minID);
                            cmd.Parameters.AddWithValue("@InstitutionCode", inst);
                            cmd.Parameters.AddWithValue("@RevLocID", Convert.ToInt32(revLocId));
                            cmd.Parameters.AddWithValue("@CreatedBy", Session["UserName"].ToString() ?? "");
                            cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                            cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                            cmd.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                            cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                            int result = cmd.ExecuteSqlCommand(Constants.Conn);
                            errMsgN = (string) cmd.Parameters["@ErrMsg"].Value;
                            LblMsg.Text = errMsgN;
                            Console.WriteLine(result);
                            if (result > 0)
                            {
                                msg.StatusId = 1;
                                LblMsg.Text = errMsgN;
                                Session["Gudresponsemessage"] = LblMsg.Text;
                            }
                            else
                            {
                                msg.StatusId = -1;
                                LblMsg.Text = "Network error please try again";
                                Session["badresponsemessage"] = LblMsg.Text;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var evt = ex.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({System.Web.HttpContext.Current.Request.Url}) with the following details : - {evt}");
                err = true;
            }
            if (err == true)
            {
                Response.Redirect("~/Issues");
            }

            return msg;
        }
        protected void Btnapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedTrueRecords();
        }
        
        /// <summary>
        /// Disapproves the ticked rows in repeater order, following the approve path, but first
        /// requires text in the row's TxtReason box. A blank reason stops the loop at that row and
        /// shows the bad popup, and any earlier rows have already been disapproved.
        /// </summary>
        public void GetSelectedFalseRecords()
        {
            bool err = false;
            int responseId = 0;
            try
            {
                foreach (RepeaterItem item in rptVwRevDespSetUpApp.Items)
                {
                    CheckBox chkRow = (CheckBox) item.FindControl("cbSelect");
                    if (chkRow != null && chkRow.Checked)
                    {
                        responseId = responseId + 1;
                        var hfReportType = (HiddenField) item.FindControl("HiddenRevdespID");
                        var reportTypeId = hfReportType.Value;
                        Session["assReposId"] = Convert.ToInt32(reportTypeId);

                        var txtReason = (TextBox) item.FindControl("TxtReason");
                        if (string.IsNullOrWhiteSpace(txtReason.Text))
                        {
                            LblMsg.Text = "Please add a reason for disapproving respectively";
                            LblMsg.ForeColor=Color.Red;
                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();",
                                true);
                            lblBadMessage.Text = LblMsg.Text;
                            return;
                        }

                        // Built from the same session values as in approval, without the edited
                        // location id.
                        ApprovalDetail app = new ApprovalDetail
                        {
                            CreatedBy = Convert.ToString(Session["CreatedBy"]),
                            RecordApproveId = Convert.ToInt32(reportTypeId),
                            CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                            ApprovalId = Convert.ToInt32(Session["UserID"]),
                            ApprovalBy = Convert.ToString(Session["UserName"]),
                            ModuleId = Convert.ToInt32(LlbModuleID.Text)
                        };
                        RevSetUpDescp rev = new RevSetUpDescp();
                        var revAppService = new ApprovalDetailService();
                        // The result drives the same logic as approval: a false Status or a null
                        // response ends the loop.
                        var response = revAppService.RevDespSetupDisApprovalDetails(app,
                            Convert.ToInt32(reportTypeId), rev);
                        if (response != null && response.Status)
                        {
                            LblMsg.Text = response.ErrMsg;
                            LblMsg.Visible =true;
                        }
                        else
                        {
                            if (response != null) LblMsg.Text = response.ErrMsg;
                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();",
                                true);
                            lblBadMessage.Text = LblMsg.Text;
                            return;
                        }
                    }
                }

                // Same empty-selection handling as in approval.
                if (responseId == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = @"Please make a valid selection.";
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();",
                        true);
                    lblBadMessage.Text = LblMsg.Text;
                    return;
                }
            }
            catch (Exception bc)
            {
                var evt = bc.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({System.Web.HttpContext.Current.Request.Url}) with the following details : - {evt}");
                err = true;
            }
            if (err == true)
            {
                Response.Redirect("~/Issues");
            }

            // Reached only when at least one row was disapproved and none failed; the last service
            // message goes to the good popup.
            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true);

            LblGudMsg.Text = LblMsg.Text;
        }

        protected void Btndisapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedFalseRecords();
        }

        /// <summary>
        /// Runs once for each row while the outer repeater binds, so the stored procedure is called
        /// once per data row.
        /// </summary>
        protected void rptVwRevDespSetUpApp_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            bool err = false;
            try
            {
                // Header, footer and separator items have no HiddenRevdespID, so only data rows
                // are processed.
                if (e.Item.ItemType == ListItemType.Item ||
                    e.Item.ItemType == ListItemType.AlternatingItem)
                {
                    // The row's HiddenRevdespID value is passed to the procedure as @RevenueID.
                    var hfPatientNo = e.Item.FindControl("HiddenRevdespID") as HiddenField;
                    var assReposId = hfPatientNo.Value;


                    // The nested repeater inside this row's template receives the rows the
                    // procedure returns.
                    var repeater = e.Item.FindControl("rptVwRevDespSetUpAppDetails") as Repeater;
                    // The institution and MinID labels are rewritten with the same session values
                    // for every row.
                    lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
                    LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
                    var cmdj = new SqlCommand("[usp_RevSetDespAppCatSubDetailsForRateModify]")
                    {
                        CommandType = CommandType.StoredProcedure
                    };

                    cmdj.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                    cmdj.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                    cmdj.Parameters.AddWithValue("@UserID", Convert.ToString(Session["UserID"]));
                    cmdj.Parameters.AddWithValue("@RevenueID", Convert.ToInt32(assReposId));
                    cmdj.Parameters.AddWithValue("@ModuleID", Convert.ToInt32(LlbModuleID.Text));
                    DataTable ds = cmdj.SqlSelect(Constants.Conn);
                    Console.WriteLine(ds);
                    // An empty result leaves this row's detail repeater unbound and shows the
                    // no-record message, which binding a later row does not clear.
                    if (ds.Rows.Count > 0)
                    {
                        repeater.DataSource = ds;
                        repeater.DataBind();

                        {
                            // The page-level update repeater is rebound for each row that returns
                            // data, so after the outer binding it holds only the rows of the last
                            // such row.
                            rptVwRevDespSetUpAppDetailsForUpdate.DataSource = ds;
                            rptVwRevDespSetUpAppDetailsForUpdate.DataBind();

                            var sum = ds.AsEnumerable().Sum(row => row.Field<decimal>("Amount"));
                        }
                    }
                    else
                    {
                        LblMsg.Text = "No Record Found, please try again";
                        LblMsg.Visible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                var evt = ex.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({System.Web.HttpContext.Current.Request.Url}) with the following details : - {evt}");
                err = true;
            }
            if (err == true)
            {
                Response.Redirect("~/Issues");
            }
        }
    }
}
