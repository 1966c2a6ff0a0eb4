/*
 * Runs a Web Forms page where an approver reviews pending payer assessments and approves or
 * disapproves the checked rows. The first GET checks the session user and binds up to 20
 * assessments. Binding each row loads its detail lines and their outstanding total through a
 * stored procedure. Approving calls the approval service for each checked row, and a fully
 * approved assessment is written to the payment ledger and queued for a push notification. Results
 * pass back through MessageClass.StatusId and the Session keys "Gudresponsemessage" and
 * "Badresponsemessage", which the button handlers turn into a popup. Exceptions are logged through
 * Serilog to the SQL table "Logs" and redirect to ~/Issues.
 */
namespace ConsolidatedBillingSystem.Tiers
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Linq;
    using System.Web;
    using System.Web.UI.WebControls;

    using Zaldetor.AppService.Apps;
    using Zaldetor.Core.Common;
    using Zaldetor.Core.Entity;
    using Zaldetor.DataAccess.Entity;
    using Zaldetor.DataAccess.Utils;

    using ConsolidatedBillingSystem.ErrorLog;
    using ConsolidatedBillingSystem.MyOwnDBUtility;
    using ConsolidatedBillingSystem.Serivces;

    using Serilog;

    using Hangfire;
    using Newtonsoft.Json;
    using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

    public partial class AssessPayerAppSetUp : System.Web.UI.Page
    {
        /// <summary>
        /// Built for each page instance from the "conStr" connection string;
        /// SelectAndUpdateMappedPayerTblOnline closes it in its finally block if it is not already
        /// closed.
        /// </summary>
        readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding happens only on the first GET; on postbacks the repeater rows come back from
            // view state, and the approve and disapprove handlers read their checkboxes and hidden
            // fields from there.
            if (IsPostBack) return;
            // A missing or empty UserName in the session sends the request to ~/AccessDenied
            // before anything is bound.
            if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }
            AssessPayerAppist();
            LblMsg.Visible = false;
            // The client-side Validate() runs before the disapprove postback; if it returns false,
            // the browser does not post back and no server handler runs.
            Btndisapprd.OnClientClick = "return Validate();";
        }
        #region Clear Cache

        /// <summary>
        /// Copies every key in the application-wide cache into a list first, then removes the
        /// entries, so the cache is not changed while its enumerator is in use. This clears all
        /// cached items, not just this page's.
        /// </summary>
        public void ClearCacheItems()
        {
            var items = new List<string>();
            var enumerator = Cache.GetEnumerator();
            while (enumerator.MoveNext())
            {
                items.Add(enumerator.Key.ToString());
            }
            for (int i = 0; i < items.Count; i++)
            {
                Cache.Remove(items[i]);
            }
        }

        #endregion
        /// <summary>
        /// Chooses the assessment type from the user's level: a user level equal to
        /// Global.Configs.NonAsstAppUserLevelId lists "NonAsst" items, and any other level lists
        /// "AnnualAsst" items. Both branches then build the same query.
        /// </summary>
        private void AssessPayerAppist()
        {
            var anyError = false;
            try
            {
                // Both values are compared as strings, so "3" and "03" do not match and would fall
                // to the AnnualAsst branch.
                var userLevelId = Convert.ToString(Session["UserLevelID"]);
                var NonAsessBaseSetUp = SessionNullChecker.ObjectToString(Session["NonAssBaseSetUp"]);
                var approvalLevel = Global.Configs.NonAsstAppUserLevelId;
                if (userLevelId == approvalLevel)
                {
                    // ModuleId comes from the LlbModuleID label text, which must hold an integer;
                    // otherwise Convert.ToInt32 throws, and the catch logs the error and redirects
                    // to ~/Issues.
                    var entity = new AssessRepository
                    {
                        MinId = Convert.ToInt32(Session["MinID"]),
                        InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                        ModuleId = Convert.ToInt32(LlbModuleID.Text),
                        AssessmentType = "NonAsst"
                    };
                    var service = new AssessRepositoryService();
                    // The service filters the pending approvals by the entity's MinId,
                    // InstitutionCode, ModuleId and type, and by the current UserID.
                    var assrep = service.AssessRepository_ListApproval(entity, Convert.ToInt32(Session["UserID"]));
                    // Only the first 20 items are bound; if the service returns 35, rows 21 to 35
                    // do not appear until earlier ones leave the list.
                    rptAssPayerApp.DataSource = assrep.Take(20);
                    rptAssPayerApp.DataBind();
                }
                else
                {
                    var entity = new AssessRepository
                    {
                        MinId = Convert.ToInt32(Session["MinID"]),
                        InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                        ModuleId = Convert.ToInt32(LlbModuleID.Text),
                        AssessmentType = "AnnualAsst"
                    };
                    var service = new AssessRepositoryService();
                    var assrep = service.AssessRepository_ListApproval(entity, Convert.ToInt32(Session["UserID"]));
                    rptAssPayerApp.DataSource = assrep.Take(20);
                    rptAssPayerApp.DataBind();
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                var output = ex.Output();
                // A new logger that writes to the "Logs" table through Constants.Conn is built for
                // each exception and receives a single Fatal entry with the request URL and the
                // exception text.
                var log = new LoggerConfiguration()
                    .WriteTo
                    .MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                log.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {output}");
                anyError = true;
            }

            // The redirect is placed after the try/catch so the exception Response.Redirect uses
            // to end the request is not caught and logged as an error.
            if (anyError)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Runs once for each bound assessment row and fills that row's nested detail repeater with
        /// the rows returned by dbo.SelectGeneratedAsstForApproal.
        /// </summary>
        protected void rptAssPayerApp_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items have no hidden ID or nested repeater, so only
            // data rows are processed.
            if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem) return;
            {
                var assReposId = (e.Item.FindControl("HiddenAssReposID") as HiddenField)?.Value;
                var rptAprvpayerAssDetails = e.Item.FindControl("rptAprvpayerAssDetails") as Repeater;

                // Session values are copied into labels on every row; GetSelectedTrueRecords later
                // reads LblMinID.Text when it calls the approval-check procedure.
                lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
                LblMinID.Text = (Convert.ToInt32(Session["MinID"])).ToString();

                var sqlCommand = new SqlCommand("dbo.SelectGeneratedAsstForApproal")
                {
                    CommandType = CommandType.StoredProcedure
                };
                // The three parameters are passed as strings taken from the hidden field and the
                // labels, and SQL Server converts them to the procedure's parameter types.
                sqlCommand.Parameters.AddWithValue("@AssReposID", assReposId);
                sqlCommand.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
                sqlCommand.Parameters.AddWithValue("@MinID", LblMinID.Text);

                var q = DbUtils.SqlSelect(sqlCommand);
                var json = JsonConvert.SerializeObject(q);
                Console.WriteLine(q);

                // If the nested repeater is missing from the row template, the query has already
                // run but nothing is bound.
                if (rptAprvpayerAssDetails == null) return;
                rptAprvpayerAssDetails.DataSource = q;
                rptAprvpayerAssDetails.DataBind();


                if (q.Rows.Count > 0)
                {
                    // Adds up OutStandingLiabilities over all detail rows; for example, 1500.00
                    // and 250.50 give 1750.50, shown as "1,750.50" under an English culture. A
                    // NULL in that column makes Field<decimal> throw.
                    var sum = q.AsEnumerable().Sum(x => x.Field<decimal>("OutStandingLiabilities"));

                    // Takes the nested repeater's last child item, which is the footer when the
                    // markup defines one, and looks for lblunpaid inside it. The markup must
                    // provide that label there, or the next line throws.
                    Label nem = (Label)rptAprvpayerAssDetails.Controls[rptAprvpayerAssDetails.Controls.Count - 1].Controls[0]
                        .FindControl("lblunpaid");
                    nem.Text = sum.ToString("N2");
                }
                else
                {
                    // LblMsg is shared by the whole page, so one row with no detail lines shows
                    // this message even when the other rows have data.
                    LblMsg.Text = "No Record Found, please try again.";
                    LblMsg.Visible = true;
                }
            }
        }

        #region Approve true selected PayerAssessment items
        /// <summary>
        /// Approves each checked row through ApprovalDetailService. When the approval check reports
        /// the assessment as fully approved, it also writes ledger entries and queues a push
        /// notification. The returned StatusId is -1 if the last result was a failure; otherwise it
        /// is forced to 1.
        /// </summary>
        private MessageClass GetSelectedTrueRecords()
        {
            var result = new MessageClass();
            var anyError = false;
            int count = 0;
            try
            {
                foreach (RepeaterItem item in rptAssPayerApp.Items)
                {
                    var chkSelect = (CheckBox)item.FindControl("cbSelect");
                    // Unchecked rows and rows without a cbSelect checkbox are skipped; count
                    // tracks only the checked rows.
                    if (chkSelect == null || !chkSelect.Checked) continue;
                    count += 1;

                    // The hidden fields must exist in each row and hold numeric IDs and year; a
                    // missing field or a non-numeric value throws, and the catch logs it and
                    // redirects.
                    HiddenField ddl = (HiddenField)item.FindControl("HiddenAssReposID");
                    var assReposId = ddl.Value;

                    HiddenField hfTaxYearId = (HiddenField)item.FindControl("HfTaxYearId");
                    var HfTaxYearId = hfTaxYearId.Value;

                    HiddenField hfYear = (HiddenField)item.FindControl("HfYear");
                    var HfYear = hfYear.Value;

                    HiddenField hfAssReposRefNo = (HiddenField)item.FindControl("HfAssReposRefNo");
                    var HfAssReposRefNo = hfAssReposRefNo.Value;

                    HiddenField hfCreatedByID = (HiddenField)item.FindControl("HfCreatedByID");
                    var HfCreatedByID = hfCreatedByID.Value;

                   
                    // Overwritten for each checked row, so after the loop it holds the ID of the
                    // last checked row.
                    Session["assReposId"] = Convert.ToInt32(assReposId);
                    var entity = new ApprovalDetail
                    {
                        AssReposRefNo = Convert.ToString(HfAssReposRefNo),
                        TaxYearID = Convert.ToInt64(HfTaxYearId),
                        AssessmentYear = Convert.ToInt32(HfYear),
                        Comments = Convert.ToString(Session["disapprovetext"]),
                        ApprovalBy = Convert.ToString(Session["UserName"]),
                        ItemStatus = true,
                        UserLevelID = Convert.ToInt32(Session["UserLevelID"]),
                        UserID = Convert.ToInt32(Session["UserID"]),
                        MinId = Convert.ToInt32(Session["MinID"]),
                        ApprovalId = Convert.ToInt32(Session["UserID"]),
                        CreatedById = Convert.ToInt32(HfCreatedByID)
                    };
                    var assessModel = new AssessRepository();
                    var service = new ApprovalDetailService();
                    // Records this user's approval step for the assessment; Status tells whether
                    // it succeeded and ErrMsg carries the message to show.
                    var result1 = service.AssessPayerApprovalDetails(entity, Convert.ToInt32(assReposId), assessModel);

                    if (result1 != null && result1.Status)
                    {
                        // After a successful step, the procedure reports whether the assessment as
                        // a whole is now approved.
                        var sql = new SqlCommand("CheckToApprovePayerAssTrueApproval") { CommandType = CommandType.StoredProcedure };
                        sql.Parameters.AddWithValue("@AssReposID", Convert.ToInt32(SessionNullChecker.ObjectToString(assReposId)));
                        sql.Parameters.AddWithValue("@MinID", LblMinID.Text);
                        var ds = DbUtils.SqlSelectDataSet(sql);
                        // Only a single result table with at least one row is read. Any other
                        // shape skips both branches below, and the row falls through to the
                        // failure handling after this block.
                        if (ds.Tables.Count == 1 && ds.Tables[0].Rows.Count > 0)
                        {
                            var dr = ds.Tables[0].Rows[0];
                            // The `as bool?` cast turns DBNull or a non-boolean value into null,
                            // which is handled the same as false by the else branch.
                            bool? isApprobed = dr["IsApproved"] as bool?;
                            if (isApprobed == true)
                            {
                                LblMsg.Text = result1.ErrMsg;
                                LblMsg.Visible = true;
                                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                                LblGudMsg.Text = result1.ErrMsg;
                                Session["Gudresponsemessage"] = result1.ErrMsg;
                                result.StatusId = 1;
                                result.StatusMessage = result1.ErrMsg;

                                // Replaces result with the ledger outcome, so the status and
                                // message set just above are lost and the last ledger insert
                                // decides them.
                                result = GetPayaAsstDetailsForLedger(Convert.ToInt32(assReposId));
                                //push Notifications
                                BackgroundJob.Enqueue<ServiceScheduler>(x => x.PushAssessment(Convert.ToInt32(SessionNullChecker.ObjectToString(assReposId)), Convert.ToInt32(Session["InstitutionCode"]), Convert.ToInt32(Session["MinID"])));
                                continue;
                            }
                            else
                            {
                                LblMsg.Text = result1.ErrMsg;
                                LblMsg.Visible = true;
                                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                                LblGudMsg.Text = result1.ErrMsg;
                                Session["Gudresponsemessage"] = result1.ErrMsg;
                                result.StatusId = 1;
                                result.StatusMessage = result1.ErrMsg;
                                continue;
                            }
                        }
                    }

                    // Reached when the service returned null, Status was false, or the approval
                    // check did not return one usable row. A null result skips the row without any
                    // message.
                    if (result1 != null)
                    {
                        LblMsg.Text = result1.ErrMsg;
                    }

                    if (result1 == null) continue;
                    LblMsg.Visible = true;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = result1.ErrMsg;
                    Session["Badresponsemessage"] = result1.ErrMsg;
                    // The loop does not stop on a failure, so a later checked row that succeeds
                    // can set StatusId back to 1 and hide this failure from the caller.
                    result.StatusId = -1;
                    result.StatusMessage = result1.ErrMsg;  
                }

                // With no checked rows, this only sets the message; the status still goes through
                // the checks below.
                if (count == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                }
            }
            catch (Exception ex)
            {
                result.StatusMessage = ex.Message;
                result.StatusId = -1;
                anyError = true;

                var output = ex.Output();
                var log = new LoggerConfiguration()
                    .WriteTo
                    .MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                log.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {output}");
            }

            // The redirect is outside the catch for the same reason as in AssessPayerAppist.
            if (anyError)
            {
                Response.Redirect("~/Issues");
            }

            // A failure is returned as is; any other outcome becomes success, and LblMsg's current
            // text becomes the popup message.
            if (result.StatusId == -1) return result;
            result.StatusId = 1;
            result.StatusMessage = LblMsg.Text;
            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
            LblGudMsg.Text = result.StatusMessage;
            return result;

        }

        /// <summary>
        /// Calls UpdateMappedPayerTblOnline for one institution and payer UTIN. A non-null result
        /// table counts as success, but that status stays local and is not returned.
        /// </summary>
        private void SelectAndUpdateMappedPayerTblOnline(int instCode, string payerUtin)
        {
            var anyError = false;
            var result = new MessageClass();
            var institutionCode = instCode;
            try
            {
                SqlCommand sqlCommand = new SqlCommand("[UpdateMappedPayerTblOnline]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                sqlCommand.Parameters.AddWithValue("@InstitutionCode", institutionCode);
                sqlCommand.Parameters.AddWithValue("@AgentUTIN", payerUtin);

                var q = DbUtils.SqlSelect(sqlCommand);
                Console.WriteLine(q);

                if (q != null)
                {
                    result.StatusId = 1;
                }
                else
                {
                    result.StatusId = -1;
                }
            }
            catch (Exception ex)
            {
                result.StatusMessage = ex.Message;
                result.StatusId = -1;
                anyError = true;

                var output = ex.Output();
                var log = new LoggerConfiguration()
                    .WriteTo
                    .MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                log.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {output}");
            }
            finally
            {
                // Closes the shared page connection if it is open, whether the procedure call
                // succeeded or threw.
                if (_con.State != ConnectionState.Closed)
                {
                    _con.Close();
                }
            }
        }

        /// <summary>
        /// Loads the approved detail lines for one assessment into the final repeater. For each
        /// bound line it writes a ledger debit and updates the mapped-payer table. It has no
        /// try/catch, so a failure here is caught by the caller's catch in GetSelectedTrueRecords.
        /// </summary>
        private MessageClass GetPayaAsstDetailsForLedger(int assReposId)
        {
            var result = new MessageClass();
            var anyError = false;

            // Refreshes the labels from the session, because the loop below reads the institution
            // code back from lbl_InstitutionCode.Text.
            lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
            LblMinID.Text = (Convert.ToInt32(Session["MinID"])).ToString();

            var sqlCommand = new SqlCommand("dbo.SelectApprovedGeneratedAsst")
            {
                CommandType = CommandType.StoredProcedure
            };
            sqlCommand.Parameters.AddWithValue("@AssReposID", assReposId);
            sqlCommand.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
            sqlCommand.Parameters.AddWithValue("@MinID", LblMinID.Text);

            var q = DbUtils.SqlSelect(sqlCommand);
            var json = JsonConvert.SerializeObject(q);
            Console.WriteLine(q);

            // Binding first makes each line's values available through its hidden fields, which
            // the loop then reads.
            rptAprvpayerAssDetailsFinal.DataSource = q;
            rptAprvpayerAssDetailsFinal.DataBind();

            foreach (RepeaterItem item in rptAprvpayerAssDetailsFinal.Items)
            {
                HiddenField hiddenAsstRefNo = (HiddenField)item.FindControl("HiddenasstRefNo1");
                HiddenField hiddenUnpaid = (HiddenField)item.FindControl("Hiddenunpaid1");
                HiddenField hiddenLevel = (HiddenField)item.FindControl("Hiddenlevel1");
                HiddenField hiddenAgentUtin = (HiddenField)item.FindControl("HiddenAgentUtin1");
                HiddenField hiddenRevName = (HiddenField)item.FindControl("HiddenRevName1");

                // InsertPaymentHistory takes its inputs only from these Session keys, so they must
                // be set for each line before it is called.
                Session["unpaid"] = hiddenUnpaid.Value;
                Session["asstRefNo"] = hiddenAsstRefNo.Value;
                Session["level"] = hiddenLevel.Value;
                Session["hiddenAgentUtin"] = hiddenAgentUtin.Value;
                Session["hiddenRevName"] = hiddenRevName.Value;
                // Each iteration replaces result, so only the last line's ledger status is
                // returned; with zero lines a new MessageClass is returned unchanged.
                result = InsertPaymentHistory();
                SelectAndUpdateMappedPayerTblOnline(Convert.ToInt32(lbl_InstitutionCode.Text), hiddenAgentUtin.Value);
            }

            return result;
        }

        /// <summary>
        /// Writes one debit to the payer ledger through InsertPaymentHistory's procedure, using the
        /// Session values left by GetPayaAsstDetailsForLedger. A non-null result counts as success
        /// and a null one as a network error.
        /// </summary>
        private MessageClass InsertPaymentHistory()
        {
            var result = new MessageClass();
            var anyError = false;
            try
            {
                var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                var minId = (Convert.ToInt32(Session["MinID"])).ToString();

                SqlCommand sqlCommand = new SqlCommand("[InsertPayaPaymentLedger]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                // The institution code is sent as the merchant code.
                sqlCommand.Parameters.AddWithValue("@MerchantCode", institutionCode);
                // Calling ToString on a missing Session key throws NullReferenceException, which
                // the catch logs before redirecting.
                sqlCommand.Parameters.AddWithValue("@AgentUTIN", Session["hiddenAgentUtin"].ToString());
                sqlCommand.Parameters.AddWithValue("@MinID", minId);
                sqlCommand.Parameters.AddWithValue("@AssessmentRefNo", Session["asstRefNo"].ToString());
                // Builds the narration as "<level> of <revenue name>"; for example, level "L2" and
                // revenue name "Rates" give "L2 of Rates".
                sqlCommand.Parameters.AddWithValue("@Narration", $"{Session["level"]} of {Session["hiddenRevName"].ToString()}");
                // The unpaid amount is sent as text exactly as it appeared in the hidden field,
                // and SQL Server must be able to convert it.
                sqlCommand.Parameters.AddWithValue("@Debit", $"{Session["unpaid"]}");
                sqlCommand.Parameters.AddWithValue("@CreatedBy", $"{Session["UserName"]}");
                var q = DbUtils.SqlSelect(sqlCommand);
                Console.WriteLine(q);

                if (q != null)
                {
                    result.StatusId = 1;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                    // On success StatusMessage is still empty, so this sets lblBadMessage to an
                    // empty string.
                    lblBadMessage.Text = result.StatusMessage;
                }
                else
                {
                    result.StatusId = -1;
                    result.StatusMessage = "Network error please try again";
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = result.StatusMessage;
                }
            }
            catch (Exception ex)
            {
                result.StatusMessage = ex.Message;
                result.StatusId = -1;
                anyError = true;
                var output = ex.Output();
                var log = new LoggerConfiguration()
                    .WriteTo
                    .MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                log.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {output}");
            }

            if (anyError)
            {
                Response.Redirect("~/Issues");

            }

            return result;

        }

        /// <summary>
        /// Shows the good popup with the stored success message when approval returns StatusId 1,
        /// and the bad popup with the stored failure message otherwise. Session keys persist across
        /// requests, so a message from an earlier postback can appear if this run did not set one.
        /// </summary>
        protected void Btnapprd_OnClick(object sender, EventArgs e)
        {
            var mess = new MessageClass();
            mess = GetSelectedTrueRecords();
            if (mess.StatusId == 1)
            {
                LblMsg.Visible = true;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                LblGudMsg.Text = SessionNullChecker.ObjectToString(Session["Gudresponsemessage"]);
            }
            else if (mess.StatusId != 1)
            {
                LblMsg.Visible = true;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = SessionNullChecker.ObjectToString(Session["Badresponsemessage"]);
            }
        }
        #endregion

        #region DisApprove true selected PayerAssessment items

        /// <summary>
        /// Disapproves the checked rows one at a time. Each checked row needs a reason, and the
        /// method stops at the first row without one or the first failed service call. Rows
        /// processed before that stop stay disapproved.
        /// </summary>
        private MessageClass GetSelectedFalseRecords()
        {
            var result = new MessageClass();
            var anyError = false;
            int count = 0;
            try
            {
                foreach (RepeaterItem item in rptAssPayerApp.Items)
                {
                    var chkSelect = (CheckBox)item.FindControl("cbSelect");
                    if (chkSelect == null || !chkSelect.Checked) continue;
                    count += 1;

                    HiddenField ddl = (HiddenField)item.FindControl("HiddenAssReposID");
                    var assReposId = ddl.Value;

                    HiddenField hfTaxYearId = (HiddenField)item.FindControl("HfTaxYearId");
                    var HfTaxYearId = hfTaxYearId.Value;

                    HiddenField hfYear = (HiddenField)item.FindControl("HfYear");
                    var HfYear = hfYear.Value;

                    HiddenField hfAssReposRefNo = (HiddenField)item.FindControl("HfAssReposRefNo");
                    var HfAssReposRefNo = hfAssReposRefNo.Value;
                    Session["assReposId"] = Convert.ToInt32(assReposId);

                    // TxtReason must exist in each row; a missing textbox causes a
                    // NullReferenceException, which the catch handles.
                    TextBox txtreason = (TextBox)item.FindControl("TxtReason");

                    // A blank or whitespace-only reason stops the whole run here, before this row
                    // is sent to the service.
                    if (string.IsNullOrWhiteSpace(txtreason.Text))
                    {
                        LblMsg.Text = "Please add a reason for disapproving respectively";
                        LblMsg.ForeColor = Color.Red;
                        LblMsg.Visible = true;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                        return result;
                    }

                    // The same reason text is used for both DisapproveComment and Comments;
                    // RecordApproveId is the row's assessment repository ID.
                    var entity = new ApprovalDetail
                    {
                        CreatedBy = Convert.ToString(Session["CreatedBy"]),
                        MinId = Convert.ToInt32(Session["MinID"]),
                        RecordApproveId = Convert.ToInt32(assReposId),
                        CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                        ApprovalId = Convert.ToInt32(Session["UserID"]),
                        ApprovalBy = Convert.ToString(Session["UserName"]),
                        ModuleId = Convert.ToInt32(LlbModuleID.Text),
                        DisapproveComment = txtreason.Text,
                        AssReposRefNo = Convert.ToString(HfAssReposRefNo),
                        TaxYearID = Convert.ToInt64(HfTaxYearId),
                        AssessmentYear = Convert.ToInt32(HfYear),
                        Comments = txtreason.Text,
                        ItemStatus = true,
                        UserLevelID = Convert.ToInt32(Session["UserLevelID"]),
                        UserID = Convert.ToInt32(Session["UserID"])
                    };
                    var entity2 = new AssessmentApprovalDetails
                    {
                        AssReposRefNo = Convert.ToString(HfAssReposRefNo),
                        TaxYearID = Convert.ToInt64(HfTaxYearId),
                        AssessmentYear = Convert.ToInt32(HfYear),
                        Comments = txtreason.Text,
                        ApprovalBy = Convert.ToString(Session["UserName"]),
                        ItemStatus = true,
                        UserLevelID = Convert.ToInt32(Session["UserLevelID"]),
                        UserID = Convert.ToInt32(Session["UserID"]),
                        MinId = Convert.ToInt32(Session["MinID"])
                    };
                    var assessModel = new AssessRepository();
                    var service = new ApprovalDetailService();
                    // Records the disapproval of this assessment. On success the loop moves on to
                    // the next checked row.
                    var result1 = service.AssessPayerDisApprovalDetails(entity, Convert.ToInt32(assReposId), assessModel);

                    if (result1 != null && result1.Status == true)
                    {
                        LblMsg.Text = result1.ErrMsg;
                        LblMsg.Visible = true;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                        lblBadMessage.Text = result1.ErrMsg;
                        Session["Gudresponsemessage"] = result1.ErrMsg;
                    }
                    else
                    {
                        if (result1 != null)
                        {
                            LblMsg.Text = result1.ErrMsg;
                        }

                        LblMsg.Visible = true;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                        // With a null service result this stores null, which SessionNullChecker
                        // turns into text when the handler shows the popup.
                        Session["Badresponsemessage"] = result1?.ErrMsg;
                        return result;
                    }


                }

                // With no checked rows, the run returns here with only the selection message.
                if (count == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.StatusMessage = ex.Message;
                result.StatusId = -1;
                anyError = true;

                var output = ex.Output();
                var log = new LoggerConfiguration()
                    .WriteTo
                    .MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                log.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {output}");
            }

            if (anyError)
            {
                Response.Redirect("~/Issues");
            }
            return result;

        }

        /// <summary>
        /// Chooses the popup from the returned StatusId in the same way as Btnapprd_OnClick, but
        /// puts both messages into lblBadMessage.
        /// </summary>
        protected void Btndisapprd_OnClick(object sender, EventArgs e)
        {
            var mess = new MessageClass();
            mess = GetSelectedFalseRecords();
            if (mess.StatusId == 1)
            {
                LblMsg.Visible = true;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                lblBadMessage.Text = SessionNullChecker.ObjectToString(Session["Gudresponsemessage"]);
            }
            else if (mess.StatusId != 1)
            {
                LblMsg.Visible = true;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = SessionNullChecker.ObjectToString(Session["Badresponsemessage"]);
            }
        }
        #endregion

        /// <summary>
        /// Redirects to ~/PayerApp, so the next page load discards the current checkbox selections
        /// and reasons.
        /// </summary>
        protected void Btnreset_OnClick(object sender, EventArgs e)
        {
            Response.Redirect("~/PayerApp");
        }
    }
}
