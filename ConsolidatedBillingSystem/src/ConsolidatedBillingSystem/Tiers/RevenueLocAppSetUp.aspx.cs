/*
 * Shows revenue locations awaiting the current user's approval and approves or disapproves the
 * ticked ones. Page_Load sends users with no InstitutionCode in session to AccessDenied and
 * otherwise binds the list once. The two button handlers walk the posted-back rows and call the
 * approval service once per ticked row. They stop at the first failure, and when they finish
 * without stopping they rebind the list from the service. Failures are written to a log file,
 * mailed through a Hangfire background job, and the user is redirected to the Issues page.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Common;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using Hangfire;
using Serilog;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RevenueLocAppSetUp : System.Web.UI.Page
    {
        /// <summary>
        /// The session check also runs on postbacks, so a request with no InstitutionCode never
        /// reaches the click handlers: Response.Redirect ends the response before the events run.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack && string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
            {
                Response.Redirect("~/AccessDenied");
            }
            if (!IsPostBack)
            {
                var minID = Convert.ToString(Session["InstitutionCode"]);
                if (string.IsNullOrEmpty(minID))
                {
                    Response.Redirect("~/AccessDenied");
                }
                else
                {
                    BindRevenueLocationApproval();
                    LblMsg.Visible = false;
                }

                // Validate() must return true in the browser before the disapprove postback is
                // sent.
                Btndisapprd.OnClientClick = "return Validate();";
            }
        }

        /// <summary>
        /// There is no try here, so a service or conversion exception propagates to the caller,
        /// which is Page_Load or a handler's final rebind.
        /// </summary>
        private void BindRevenueLocationApproval()
        {
            RevenueLocation rev = new RevenueLocation
            {
                MinId = Convert.ToInt32(Session["MinID"]),
                InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
            };
            RevLocationNameServices revAppServices = new RevLocationNameServices();
            // Filtered by the session's UserID; a missing value converts to 0.
            List<RevenueLocation> lit = revAppServices.RevenueLocation_ListApproval(rev,Convert.ToInt32(Session["UserID"]));
            rptRevLocAppSetUp.DataSource = lit;
            rptRevLocAppSetUp.DataBind();
        }

        protected void Btnapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedTrueRecords();
        }
        /// <summary>
        /// Approves ticked rows in repeater order. The first failed or null response stops the loop
        /// and shows its message, leaving earlier approvals in place and skipping the rebind at the
        /// end.
        /// </summary>
        public void GetSelectedTrueRecords()
        {
            bool err = false;
            int responseId = 0;
            try
            {
                foreach (RepeaterItem item in rptRevLocAppSetUp.Items)
                {
                    CheckBox chkRow = (CheckBox)item.FindControl("chkRow");
                    if (chkRow != null && chkRow.Checked)
                    {
                        // Counts the ticked rows so that an empty selection can be reported after
                        // the loop.
                        responseId = responseId + 1;
                        var hfReportType = (HiddenField)item.FindControl("HiddenLocationID");
                        var reportTypeId = hfReportType.Value;
                        // Overwritten for each ticked row, so afterwards it holds the id of the
                        // last one.
                        Session["assReposId"] = Convert.ToInt32(reportTypeId);

                        ApprovalDetail app = new ApprovalDetail
                        {
                            CreatedBy = Convert.ToString(Session["CreatedBy"]),
                            RecordApproveId = Convert.ToInt32(reportTypeId),
                            CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                            ApprovalId = Convert.ToInt32(Session["UserID"]),
                            ApprovalBy = Convert.ToString(Session["UserName"]),
                            ModuleId = Convert.ToInt32(LlbModuleID.Text)
                        };
                        RevenueLocation rev = new RevenueLocation();
                        var revAppService = new ApprovalDetailService();
                        var response = revAppService.LocationApprovalDetails(app,
                            Convert.ToInt32(reportTypeId), rev);
                        if (response != null && response.Status)
                        {
                            LblMsg.Text = response.ErrMsg;
                            LblMsg.Visible = true;
                        }
                        else
                        {
                            // No popup script is registered on this page; the message appears only
                            // in LblMsg.
                            if (response != null) LblMsg.Text = response.ErrMsg;
                            Session["responsemessage"] = response?.ErrMsg;
                            LblMsg.Visible = true;
                            return;
                        }
                    }
                }

                if (responseId == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = @"Please make a valid selection.";
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // The exception message is written to a file under the mapped Logs/ErrorLog path,
                // and the full exception is queued as a Hangfire background job that mails it with
                // the request URL.
                var exceptionLog = new CreateLogFiles();
                exceptionLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                err = true;
            }
            // Kept outside the try so that the ThreadAbortException from Response.Redirect is not
            // intercepted by the catch.
            if (err == true)
            {
                Response.Redirect("~/Issues");
            }
            // Reached only after at least one ticked row succeeded; the pending list is reloaded
            // from the service after the changes.
            BindRevenueLocationApproval();
        }
        /// <summary>
        /// Follows the same flow as approval, but each record carries the row's TxtReason text as
        /// Coments and goes through LocationDisApprovalDetails.
        /// </summary>
        public void GetSelectedFalseRecords()
        {
            bool err = false;
            int responseId = 0;
            try
            {
                foreach (RepeaterItem item in rptRevLocAppSetUp.Items)
                {
                    CheckBox chkRow = (CheckBox)item.FindControl("chkRow");
                    if (chkRow != null && chkRow.Checked)
                    {
                        responseId = responseId + 1;
                        var hfReportType = (HiddenField)item.FindControl("HiddenLocationID");
                        var reportTypeId = hfReportType.Value;
                        Session["assReposId"] = Convert.ToInt32(reportTypeId);

                        var txtReason = (TextBox)item.FindControl("TxtReason");

                        ApprovalDetail app = new ApprovalDetail
                        {
                            CreatedBy = Convert.ToString(Session["CreatedBy"]),
                            RecordApproveId = Convert.ToInt32(reportTypeId),
                            CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                            ApprovalId = Convert.ToInt32(Session["UserID"]),
                            ApprovalBy = Convert.ToString(Session["UserName"]),
                            ModuleId = Convert.ToInt32(LlbModuleID.Text),
                            Coments = Convert.ToString(txtReason.Text)
                        };
                        RevenueLocation rev = new RevenueLocation();
                        var revAppService = new ApprovalDetailService();
                        var response = revAppService.LocationDisApprovalDetails(app,
                            Convert.ToInt32(reportTypeId), rev);
                        if (response != null && response.Status)
                        {
                            LblMsg.Text = response.ErrMsg;
                            LblMsg.Visible = true;
                        }
                        else
                        {
                            if (response != null) LblMsg.Text = response.ErrMsg;
                            Session["responsemessage"] = response?.ErrMsg;
                            LblMsg.Visible = true;
                            return;
                        }
                    }
                }

                if (responseId == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = @"Please make a valid selection.";
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var exceptionLog = new CreateLogFiles();
                exceptionLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                err = true;
            }
            if (err == true)
            {
                Response.Redirect("~/Issues");
            }
            // Reached only after at least one ticked row was disapproved; the list is reloaded
            // from the service.
            BindRevenueLocationApproval();
        }

        protected void Btndisapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedFalseRecords();
        }
    }
}
