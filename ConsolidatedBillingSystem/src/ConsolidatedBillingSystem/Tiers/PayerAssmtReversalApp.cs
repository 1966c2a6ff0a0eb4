/*
 * Runs a Web Forms page that lists payer assessment reversals waiting for a decision and lets the
 * current user approve or disapprove the checked rows. The first load binds an outer repeater
 * through a service call, and each bound row fills its own nested repeater from a stored procedure
 * and totals its outstanding liabilities. The button handlers walk the checked rows, copy each
 * row's labels into Session, build an ApprovalDetail from them, call the approval service, set the
 * message labels and popup scripts, and then rebind the list. Session is the shared channel
 * between methods: GetPayaAsstDetailsForLedger must write the ledger keys before
 * InsertPaymentHistory reads them, and InsertPaymentHistory writes the response messages that
 * ReverseRevPayaSetup_Liabilities and SelectedTrueRecords later read.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Common;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using Hangfire;
using Newtonsoft.Json;
using Serilog;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    /// <summary>
    /// Page class whose protected control fields are wired by ASP.NET to the server controls with
    /// matching IDs in the page markup.
    /// </summary>
    public class PayerAssmtReversalApp : Page
    {
        /// <summary>
        /// One connection per page instance, used only by ReverseRevPayaSetup_Liabilities, which
        /// opens it when closed and closes it in a finally block after each stored-procedure call.
        /// It reads the "conStr" entry, whereas GetData reads "constr".
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"]
            .ConnectionString);

        public DataTable Dt = new DataTable();
        public SqlDataReader Dr;
        public DataSet Ds;
        public SqlDataAdapter Sdp = new SqlDataAdapter();

        /// <summary>
        /// LlbModuleID must hold integer text, because every load and approval path passes it
        /// through Convert.ToInt32, which throws on anything else.
        /// </summary>
        protected Button BtnTriggerMsg;
        protected Label lblBadMessage;
        protected Label LblGudMsg;
        protected Label LblUserName;
        protected Label LlbModuleID;
        protected Label lbl_InstitutionCode;
        protected Label LblMinID;
        protected Button Btnapprd;
        protected Button Btndisapprd;
        protected Label LblMsg;
        protected Repeater rptAsstReversalApp;
        protected Label LblAsstRefNos;
        protected Repeater rptAsstReversalAppFinal;

        /// <summary>
        /// Binds the list only on the first GET. On a postback the repeater items are rebuilt from
        /// view state, and the button handlers then read the checkboxes and labels from those
        /// items.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Convert.ToString turns a missing session entry into an empty string, so a
                // missing key and an empty user name both lead to the access-denied redirect.
                if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
                {
                    // The return keeps the list from binding even if the redirect does not end the
                    // response.
                    Response.Redirect("~/AccessDenied");
                    return;
                }

                AssessPayerAppist();
                LblMsg.Visible = false;
            }
        }

        /// <summary>
        /// Builds an AssessRepository filter from the session's MinID and InstitutionCode and from
        /// the module label, asks AssessRepositoryService for the reversals awaiting approval for
        /// the current UserID, and binds them to rptAsstReversalApp. The two branches differ only
        /// in that AssessmentType is set to "NonAsst" for the configured user level.
        /// </summary>
        private void AssessPayerAppist()
        {
            // The flag defers the redirect until after the try/catch, so Response.Redirect is not
            // issued inside the catch-all handler.
            var hasError = false;
            try
            {
                var userLevelId = Convert.ToString(Session["UserLevelID"]);
                var nonAssetUserLevelId = Global.Configs.NonAsstAppUserLevelId;
                // Plain string equality: a missing UserLevelID becomes "" and falls to the else
                // branch unless the configured value is also empty.
                if (userLevelId == nonAssetUserLevelId)
                {
                    // Convert.ToInt32 on a missing session value yields 0, so an absent MinID or
                    // InstitutionCode queries with 0 rather than failing.
                    var assessRepository = new AssessRepository
                    {
                        MinId = Convert.ToInt32(Session["MinID"]),
                        InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                        ModuleId = Convert.ToInt32(LlbModuleID.Text),
                        AssessmentType = "NonAsst"
                    };
                    var assessRepositoryService = new AssessRepositoryService();
                    var assessRepositoryList =
                        assessRepositoryService.AssessRepositoryList_ReversalApproval(assessRepository,
                            Convert.ToInt32(Session["UserID"]));
                    // DataBind raises rptAsstReversalApp_OnItemDataBound once per row, which is
                    // where each row's nested detail repeater is filled.
                    rptAsstReversalApp.DataSource = assessRepositoryList;
                    rptAsstReversalApp.DataBind();
                }
                else
                {
                    var assessRepository = new AssessRepository
                    {
                        MinId = Convert.ToInt32(Session["MinID"]),
                        InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                        ModuleId = Convert.ToInt32(LlbModuleID.Text)
                    };
                    var assessRepositoryService = new AssessRepositoryService();
                    var assessRepositoryList =
                        assessRepositoryService.AssessRepositoryList_ReversalApproval(assessRepository,
                            Convert.ToInt32(Session["UserID"]));
                    // Same binding as the other branch; the nested repeaters are filled by the
                    // same ItemDataBound handler.
                    rptAsstReversalApp.DataSource = assessRepositoryList;
                    rptAsstReversalApp.DataBind();
                }
            }
            catch (Exception ex)
            {
                // A new Serilog logger writing to the Logs table is built for each failure, and
                // only the exception message is recorded, not the stack trace.
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                        tableName: "Logs")
                    .CreateLogger();
                log.Fatal("Method:AssessPayerAppist, Page: PayerAssmtReversalApp - thrown an error - " +
                          ex.Message);
                hasError = true;
            }

            // Any failure in loading the list sends the user to the issues page instead of showing
            // an empty grid.
            if (hasError) Response.Redirect("~/Issues");
        }

        /// <summary>
        /// Runs the given text as a command on the "constr" connection and returns the first result
        /// set as a DataTable.
        /// </summary>
        private static DataTable GetData(string query)
        {
            var connectionString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            using (var conn = new SqlConnection(connectionString))
            {
                using (var command = new SqlCommand())
                {
                    command.CommandText = query;
                    using (var sda = new SqlDataAdapter())
                    {
                        command.Connection = conn;
                        sda.SelectCommand = command;
                        using (var ds = new DataSet())
                        {
                            var dt = new DataTable();
                            // SqlDataAdapter.Fill opens the closed connection itself and closes it
                            // again when done, so no explicit Open is needed.
                            sda.Fill(dt);
                            return dt;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Fires once per outer row during AssessPayerAppist's DataBind. It looks up the row's
        /// assessment repository id, fetches its reversal details through
        /// dbo.SelectAsstReverseDetails, binds them to the row's nested repeater and writes the
        /// total of OutStandingLiabilities into the nested repeater's lblunpaid label.
        /// </summary>
        protected void rptAsstReversalApp_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items carry no data controls, so only Item and
            // AlternatingItem rows are processed.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                var hidAssReposID = e.Item.FindControl("HiddenAssReposID") as HiddenField;
                var id = hidAssReposID?.Value;
                var rptAprvpayerAssDetails = e.Item.FindControl("rptAprvpayerAssDetails") as Repeater;
                if (rptAprvpayerAssDetails != null)
                {
                    Session["rptOrders"] = rptAprvpayerAssDetails.ToString();
                    // The session values are converted to int and back to text, so a missing value
                    // is sent as "0". The labels keep the last row's values, and
                    // GetPayaAsstDetailsForLedger rewrites them.
                    lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
                    LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
                    var cmd = new SqlCommand("dbo.SelectAsstReverseDetails")
                        { CommandType = CommandType.StoredProcedure };
                    // The id stays the raw hidden-field string; the stored procedure receives it
                    // as a string parameter.
                    cmd.Parameters.AddWithValue("@AssReposID", id);
                    cmd.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
                    cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                    var dt = StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
                    var behavior = JsonConvert.SerializeObject(dt);
                    Console.WriteLine(dt);
                    // A row with no detail rows leaves its nested repeater unbound and shows the
                    // not-found message instead.
                    if (dt.Rows.Count > 0)
                    {
                        rptAprvpayerAssDetails.DataSource = dt;
                        rptAprvpayerAssDetails.DataBind();
                        // Field<decimal> throws on a DBNull cell, so every detail row must carry a
                        // value. For example, 1200.50 plus 300.25 gives 1500.75, which N2 renders
                        // as "1,500.75" under a culture that uses comma grouping.
                        var result1 = dt.AsEnumerable().Sum(row => row.Field<decimal>("OutStandingLiabilities"));
                        // After DataBind the last child of the repeater is its last created item,
                        // which is the footer item when a FooterTemplate exists.
                        var controlIndex = rptAprvpayerAssDetails.Controls.Count - 1;
                        var control = rptAprvpayerAssDetails.Controls[controlIndex];
                        // Controls[0] is the first control inside that item. FindControl on it
                        // searches that item as its naming container, so lblunpaid must sit in the
                        // repeater's last item.
                        var subControl = control.Controls[0];
                        // If the label is not found, the cast yields null and the Text assignment
                        // throws; this handler has no catch of its own.
                        var childControl = (Label)subControl.FindControl("lblunpaid");
                        childControl.Text = result1.ToString("N2");
                    }
                    else
                    {
                        LblMsg.Text = "No Record Found, please try again.s";
                        LblMsg.Visible = true;
                    }
                }
            }
        }

      
        /// <summary>
        /// For every detail row of every outer row, runs usp_ReverseRevPayaSetup_Liabilities with
        /// the outer row's agent id and the detail row's item id and reference number. Each call
        /// reports success or failure through LblMsg and a popup script. The returned MessageClass
        /// reflects only the last detail row processed, and a class created as new comes back when
        /// there are no detail rows.
        /// </summary>
        public MessageClass ReverseRevPayaSetup_Liabilities()
        {
            var msgObj = new MessageClass();
            var outerRepeater = rptAsstReversalApp;
            foreach (RepeaterItem outerItem in outerRepeater.Items)
            {
                // The cast requires every outer row to contain the nested repeater; a row without
                // it makes innerRepeater null and the inner loop throws outside the try block.
                var innerRepeater = (Repeater)outerItem.FindControl("rptAprvpayerAssDetails");

                foreach (RepeaterItem innerItem in innerRepeater.Items)
                {
                    var dagentID = (Label)outerItem.FindControl("Lbldagentid");
                    var resdespID = (Label)innerItem.FindControl("LblAsstItemRefNoId");
                    var asstItemRefNo = (Label)innerItem.FindControl("LblAsstItemRefNo");
                    Session["AsstItemRefNoId"] = resdespID;
                    // After the loop this label shows the reference id of the last detail row
                    // processed.
                    LblAsstRefNos.Text = Convert.ToString(resdespID.Text);
                    Session["asstItemRefNo"] = asstItemRefNo;
                    try
                    {
                        var newDt = new DataTable();
                        // The finally block closes the connection after each call, so every detail
                        // row reopens it here.
                        if (_con.State == ConnectionState.Closed) _con.Open();
                        var sqlCmd = new SqlCommand("[usp_ReverseRevPayaSetup_Liabilities]", _con)
                            { CommandType = CommandType.StoredProcedure };
                        // AgentID is sent as Int64 and ResdespID as Int32; non-numeric label text
                        // throws FormatException, which the catch below handles.
                        sqlCmd.Parameters.Add(new SqlParameter("@AgentID", Convert.ToInt64(dagentID.Text)));
                        sqlCmd.Parameters.Add(new SqlParameter("@ResdespID", Convert.ToInt32(resdespID.Text)));
                        sqlCmd.Parameters.Add(new SqlParameter("@MinID", Convert.ToInt32(Session["MinID"])));
                        sqlCmd.Parameters.Add(new SqlParameter("@AssItemRefNo", Convert.ToString(asstItemRefNo.Text)));
                        sqlCmd.Connection = _con;
                        // ExecuteNonQuery returns the number of rows affected, or -1 when the
                        // procedure suppresses row counts, and -1 falls into the failure branch.
                        var dr = sqlCmd.ExecuteNonQuery();
                        if (dr > 0)
                        {
                            LblMsg.Text = "Record approved successfully";
                            LblMsg.Visible = true;

                            LblMsg.ForeColor = System.Drawing.Color.Red;
                            msgObj.StatusId = 1;
                            msgObj.StatusMessage = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                            // Reads the message that InsertPaymentHistory stored; if that key was
                            // never set, ToString throws and the catch redirects to the error
                            // page.
                            lblBadMessage.Text = Session["Gudresponsemessage"].ToString();
                        }
                        else
                        {
                            LblMsg.Text = "Record approval not successful";
                            LblMsg.Visible = true;
                            msgObj.StatusId = -1;
                            msgObj.StatusMessage = LblMsg.Text;
                            LblMsg.ForeColor = System.Drawing.Color.Red;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            // Reads the failure message that InsertPaymentHistory stored, with the
                            // same throw-and-redirect outcome when the key is absent.
                            lblBadMessage.Text = Session["badresponsemessage"].ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        var createLogFiles = new CreateLogFiles();
                        createLogFiles.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                        // Hangfire evaluates the job's arguments now, on the request thread, and
                        // serializes them into the job, so the URL recorded is that of the current
                        // request.
                        BackgroundJob.Enqueue(() =>
                            ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                        // The redirect ends processing of the remaining rows; the finally block
                        // still runs and closes the connection.
                        Response.Redirect("ErrorPage.aspx");
                    }
                    finally
                    {
                        // Closing here lets the next detail row's iteration start from a closed
                        // connection.
                        if (_con.State != ConnectionState.Closed) _con.Close();
                    }
                }
            }

            return msgObj;
        }

        /// <summary>
        /// Approval path behind Btnapprd. For each row whose cbSelect box is checked, it copies the
        /// row's labels into Session, builds an ApprovalDetail and calls
        /// AssessPayerReversalApprovalDetails. It stops at the first rejected row and otherwise
        /// rebinds the list when done.
        /// </summary>
        private void GetSelectedTrueRecords()
        {
            var hasError = false;
            var cnt = 0;
            try
            {
                foreach (RepeaterItem item in rptAsstReversalApp.Items)
                {
                    var chk = (CheckBox)item.FindControl("cbSelect");
                    // Rows without a cbSelect control are skipped rather than cast-failed.
                    if (chk != null && chk.Checked)
                    {
                        cnt += 1;
                        var hfId = (HiddenField)item.FindControl("HiddenAssReposID");
                        var id = hfId.Value;
                        // Each checked row overwrites this and the following session keys, so
                        // after the loop they hold the last approved row's values.
                        Session["assReposId"] = Convert.ToInt32(id);
                        var selectagentutin = (Label)item.FindControl("lblagentutin");
                        var assRepoRefNo = (Label)item.FindControl("LblAssReposRefNo");
                        var displayminID = (Label)item.FindControl("Lblminid");
                        var dagentID = (Label)item.FindControl("Lbldagentid");
                        var lblReversalType = (Label)item.FindControl("lblReversalType");
                        var lblReversalTypeId = (Label)item.FindControl("lblReversalTypeId");
                        Session["selectagentutin"] = selectagentutin.Text;
                        Session["displayResRefNo"] = assRepoRefNo.Text;
                        Session["displayMinID"] = displayminID.Text;
                        Session["displayAgentId"] = dagentID.Text;
                        Session["reversalType"] = lblReversalType.Text;
                        Session["reversalTypeId"] = lblReversalTypeId.Text;
                        var messageID = hfId.Value;
                        // RecordApproveId and AgentId are converted to Int64 here, so hidden ids
                        // above Int32.MaxValue still convert. For example, a hidden value of "105"
                        // becomes 105L.
                        var appdetail = new ApprovalDetail
                        {
                            CreatedBy = Convert.ToString(Session["CreatedBy"]),
                            RecordApproveId = Convert.ToInt64(messageID),
                            CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                            ApprovalId = Convert.ToInt32(Session["UserID"]),
                            ApprovalBy = Convert.ToString(Session["UserName"]),
                            ModuleId = Convert.ToInt32(LlbModuleID.Text),
                            AssReposRefNo = Convert.ToString(Session["displayResRefNo"].ToString()),
                            AgentId = Convert.ToInt64(Session["displayAgentId"].ToString()),
                            MinId = Convert.ToInt32(Session["displayMinID"].ToString())
                        };
                        var ar = new AssessRepository();
                        var appdetailservice = new ApprovalDetailService();
                        var newstatus = appdetailservice.AssessPayerReversalApprovalDetails(appdetail,
                            Convert.ToInt64(messageID), ar);
                        // The service result counts as success only when it is non-null with
                        // Status true; a null result goes to the failure branch and leaves
                        // LblMsg's previous text in place.
                        if (newstatus != null && newstatus.Status)
                        {
                            LblMsg.Text = newstatus.ErrMsg;
                            Session["responsemessage"] = newstatus.ErrMsg;
                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);

                            LblGudMsg.Text = LblMsg.Text;
                            LblGudMsg.Visible = true;
                        }
                        else
                        {
                            if (newstatus != null) LblMsg.Text = newstatus.ErrMsg;
                            if (newstatus != null) Session["responsemessage"] = newstatus.ErrMsg;
                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);

                            lblBadMessage.Text = LblMsg.Text;
                            lblBadMessage.Visible = true;
                            // The return skips the remaining checked rows and the final rebind;
                            // rows approved earlier in this loop stay approved.
                            return;
                        }
                    }
                }

                // cnt counts the checked rows, so zero means nothing was selected and the list is
                // left as it is.
                if (cnt == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    return;
                }
            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                        tableName: "Logs")
                    .CreateLogger();
                log.Fatal("Method:GetSelectedTrueRecords, Page: PayerAssmtReversalApp - thrown an error - " +
                          ex.Message);
                hasError = true;
            }

            // Response.Redirect(url) ends the response by default, so the rebind below runs only
            // when no error occurred.
            if (hasError) Response.Redirect("~/Issues");
            AssessPayerAppist();
        }

        /// <summary>
        /// Loads the detail rows for one assessment repository id into rptAsstReversalAppFinal,
        /// then for each bound item copies its hidden ledger fields into Session and calls
        /// InsertPaymentHistory. The result returned is that of the last item, or a MessageClass
        /// created as new when there are none.
        /// </summary>
        private MessageClass GetPayaAsstDetailsForLedger(int assReposId)
        {
            var msgObj = new MessageClass();
            var isError = false;
            // Uses the same int-then-string conversion as the ItemDataBound handler, so missing
            // session values are sent as "0".
            lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
            LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
            var cmd = new SqlCommand("dbo.SelectAsstReverseDetails")
                { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@AssReposID", assReposId);
            cmd.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
            cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
            var dt = DbUtils.SqlSelect(cmd);
            var behavior = JsonConvert.SerializeObject(dt);
            Console.WriteLine(dt);
            rptAsstReversalAppFinal.DataSource = dt;
            rptAsstReversalAppFinal.DataBind();
            // Within each iteration the session keys must be written before InsertPaymentHistory
            // runs, because that method reads them rather than taking parameters.
            foreach (RepeaterItem item in rptAsstReversalAppFinal.Items)
            {
                var lbllasstref = (HiddenField)item.FindControl("HiddenasstRefNo1");
                var lblunpaid = (HiddenField)item.FindControl("Hiddenunpaid1");
                var lblrevderived = (HiddenField)item.FindControl("Hiddenlevel1");

                Session["unpaid"] = lblunpaid.Value;
                Session["asstRefNo"] = lbllasstref.Value;
                Session["level"] = lblrevderived.Value;
                var hiddenAgentUTin = (HiddenField)item.FindControl("HiddenAgentUtin1");
                Session["hiddenAgentUtin"] = hiddenAgentUTin.Value;
                var hiddenRevName = (HiddenField)item.FindControl("HiddenRevName1");
                Session["hiddenRevName"] = hiddenRevName.Value;
                // Each call replaces msgObj, so an earlier failure is lost if a later item
                // succeeds.
                msgObj = InsertPaymentHistory();
            }

            return msgObj;
        }

        /// <summary>
        /// Writes one payment-ledger reversal entry through usp_InsertPayaPaymentLedgerReversal,
        /// taking its values from the session keys that GetPayaAsstDetailsForLedger sets. Any
        /// non-null result table counts as success. The outcome message is stored in Session for
        /// ReverseRevPayaSetup_Liabilities and SelectedTrueRecords to show.
        /// </summary>
        private MessageClass InsertPaymentHistory()
        {
            var msgObj = new MessageClass();
            var isError = false;
            try
            {
                var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                var minid = Convert.ToInt32(Session["MinID"]).ToString();

                var cmd = new SqlCommand("[usp_InsertPayaPaymentLedgerReversal]")
                    { CommandType = CommandType.StoredProcedure };
                cmd.Parameters.AddWithValue("@MerchantCode", institutionCode);

                // ToString on a missing session key throws NullReferenceException, which the catch
                // turns into a redirect to the issues page.
                cmd.Parameters.AddWithValue("@AgentUTIN", Session["hiddenAgentUtin"].ToString());
                cmd.Parameters.AddWithValue("@MinID", minid);
                cmd.Parameters.AddWithValue("@AssessmentRefNo", Session["asstRefNo"].ToString());
                // The narration is the level text followed by " of " and the revenue name. For
                // example, level "Reversal" and name "Land Use" give "Reversal of Land Use".
                cmd.Parameters.AddWithValue("@Narration", $"{Session["level"].ToString()} of {Session["hiddenRevName"].ToString()}");
                // The credit amount is passed as the hidden field's text, not as a number, so the
                // stored procedure does the conversion.
                cmd.Parameters.AddWithValue("@Credit", Session["unpaid"].ToString() ?? "");
                cmd.Parameters.AddWithValue("@CreatedBy", Session["UserName"].ToString() ?? "");
                var dt = DbUtils.SqlSelect(cmd);
                Console.WriteLine(dt);
                // A null table is the only failure signal checked here; an empty table still
                // counts as success.
                if (dt != null)
                {
                    msgObj.StatusId = 1;
                    LblMsg.Text = "Record approved successfully";
                    // This key is read later by ReverseRevPayaSetup_Liabilities and
                    // SelectedTrueRecords.
                    Session["Gudresponsemessage"] = LblMsg.Text;
                }
                else
                {
                    msgObj.StatusId = -1;
                    LblMsg.Text = "Network error please try again";
                    // This key is read by the failure branch of ReverseRevPayaSetup_Liabilities.
                    Session["badresponsemessage"] = LblMsg.Text;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var createLogFiles = new CreateLogFiles();
                createLogFiles.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(() =>
                    ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                isError = true;
            }

            // The redirect follows the try/catch, so the logging and mail job are queued before
            // the response ends.
            if (isError) Response.Redirect("~/Issues");
            return msgObj;
        }
        /// <summary>
        /// Approval path that reads each row's LblRevlocid as the RevdespId and converts ids to
        /// Int32. Walking the rows, it returns at the first unchecked row it meets, showing the
        /// selection message. After the loop it shows the stored success message and queues a
        /// Hangfire job that pushes the institution's approved reversals.
        /// </summary>
        public void SelectedTrueRecords()
        {
            var hasError = false;
            var cnt = 0;

            try
            {
                foreach (RepeaterItem item in rptAsstReversalApp.Items)
                {
                    var chk = (CheckBox)item.FindControl("cbSelect");
                    if (chk.Checked && chk != null)
                    {
                        cnt += 1;
                        var hfId = (HiddenField)item.FindControl("HiddenAssReposID");
                        var selectagentutin = (Label)item.FindControl("lblagentutin");
                        var lblAssetsrefNo = (Label)item.FindControl("LblRevlocid");
                        var displayminID = (Label)item.FindControl("Lblminid");
                        var dagentID = (Label)item.FindControl("Lbldagentid");
                        Session["selectagentutin"] = selectagentutin.Text;
                        Session["displayResdespID"] = lblAssetsrefNo.Text;
                        Session["displayMinID"] = displayminID.Text;
                        Session["displayAgentId"] = dagentID.Text;
                        var messageID = hfId.Value;


                        // Every id here goes through Convert.ToInt32, so any value above
                        // 2,147,483,647 throws OverflowException and the catch redirects.
                        var appdetail = new ApprovalDetail
                        {
                            CreatedBy = Convert.ToString(Session["CreatedBy"]),
                            RecordApproveId = Convert.ToInt32(messageID),
                            CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                            ApprovalId = Convert.ToInt32(Session["UserID"]),
                            ApprovalBy = Convert.ToString(Session["UserName"]),
                            ModuleId = Convert.ToInt32(LlbModuleID.Text),
                            RevdespId = Convert.ToInt32(Session["displayResdespID"].ToString()),
                            AgentId = Convert.ToInt32(Session["displayAgentId"].ToString()),
                            MinId = Convert.ToInt32(Session["displayMinID"].ToString())
                        };
                        var ar = new AssessRepository();
                        var appdetailservice = new ApprovalDetailService();
                        var newstatus = appdetailservice.AssessPayerReversalApprovalDetails(appdetail,
                            Convert.ToInt32(messageID), ar);
                        if (newstatus != null && newstatus.Status)
                        {
                            LblMsg.Text = newstatus.ErrMsg;
                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                            LblGudMsg.Text = newstatus.ErrMsg;
                            Session["Gudresponsemessage"] = newstatus.ErrMsg;
                        }
                        else
                        {
                            // On a rejected row the list is rebound first, and the message shown
                            // is the ErrMsg carried on the request object, not on the service
                            // result.
                            AssessPayerAppist();
                            LblMsg.Text = appdetail.ErrMsg;
                            LblMsg.Visible = true;
                        }
                    }
                    else
                    {
                        LblMsg.Visible = true;
                        LblMsg.Text = "Please make a valid selection.";
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                        // The return skips the remaining rows, the success popup and the push job
                        // below.
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                BackgroundJob.Enqueue(() =>
                    ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(),
                        ex.Message));
                hasError = true;
            }

            if (hasError) Response.Redirect("~/Issues");
            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
            // This reads Session["Gudresponsemessage"] outside any try block; if no approval or
            // ledger insert has set it in this session, ToString throws here.
            LblGudMsg.Text = Session["Gudresponsemessage"].ToString();
            // Hangfire creates a ServiceScheduler instance when the job runs; the institution code
            // is evaluated now, from this request's session.
            BackgroundJob.Enqueue<ServiceScheduler>(ss =>
                ss.PushPayaAssReversalOnline(Convert.ToInt32(Session["InstitutionCode"])));
        }

        /// <summary>
        /// Disapproval path that reads each row's chkRow checkbox and TxtReason box and calls
        /// AssessPayerReversalDisApprovalDetails for each checked row with a reason. It returns at
        /// the first unchecked row and rebinds the list when the loop completes.
        /// </summary>
        public void SelectedFalseRecords()
        {
            var hasError = false;
            var cnt = 0;
            try
            {
                foreach (RepeaterItem item in rptAsstReversalApp.Items)
                {
                    var chk = item.FindControl("chkRow") as CheckBox;
                    if (chk.Checked == true)
                    {
                        cnt += 1;
                        if (chk != null)
                        {
                            var hfId = item.FindControl("HiddenAssReposID") as HiddenField;
                            var selectagentutin = item.FindControl("lblagentutin") as Label;
                            var lblAssetsrefNo = item.FindControl("LblRevlocid") as Label;
                            var displayminID = item.FindControl("Lblminid") as Label;
                            var dagentID = item.FindControl("Lbldagentid") as Label;
                            var txtDisapproveReason = (TextBox)item.FindControl("TxtReason");
                            Session["selectagentutin"] = selectagentutin.Text;
                            Session["displayResdespID"] = lblAssetsrefNo.Text;
                            Session["displayMinID"] = displayminID.Text;
                            Session["displayAgentId"] = dagentID.Text;
                            var messageID = hfId.Value;

                            // A blank or whitespace-only reason, such as "  ", skips only this row
                            // via continue; later checked rows are still processed.
                            if (string.IsNullOrWhiteSpace(txtDisapproveReason.Text))
                            {
                                LblMsg.Text = "Please add a reason for disapproving respectively";
                                LblMsg.ForeColor = System.Drawing.Color.Red;
                                LblMsg.Visible = true;
                                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                lblBadMessage.Text = LblMsg.Text;
                                continue;
                            }

                            // The inner try isolates service failures for each row, but its flag
                            // then redirects before the next row is reached.
                            try
                            {
                                var appdetail = new ApprovalDetail
                                {
                                    CreatedBy = Convert.ToString(Session["CreatedBy"]),
                                    RecordApproveId = Convert.ToInt32(messageID),
                                    CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                                    ApprovalId = Convert.ToInt32(Session["UserID"]),
                                    ApprovalBy = Convert.ToString(Session["UserName"]),
                                    ModuleId = Convert.ToInt32(LlbModuleID.Text),
                                    DisapproveComment = txtDisapproveReason.Text,
                                    RevdespId = Convert.ToInt32(Session["displayResdespID"].ToString()),
                                    AgentId = Convert.ToInt32(Session["displayAgentId"].ToString()),
                                    MinId = Convert.ToInt32(Session["displayMinID"].ToString())
                                };
                                var ar = new AssessRepository();
                                var appdetailservice = new ApprovalDetailService();
                                var newstatus =
                                    appdetailservice.AssessPayerReversalDisApprovalDetails(appdetail,
                                        Convert.ToInt32(messageID),
                                        ar);
                                // A successful disapproval is reported through the ShowPopupBad
                                // popup and lblBadMessage, and its text is also stored under the
                                // success session key.
                                if (newstatus != null && newstatus.Status)
                                {
                                    LblMsg.Text = newstatus.ErrMsg;
                               
                                    LblMsg.Visible = true;
                                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                    lblBadMessage.Text =  newstatus.ErrMsg;
                                    Session["Gudresponsemessage"] = newstatus.ErrMsg;
                                }
                                else
                                {
                                    LblMsg.Text = appdetail.ErrMsg;
                                    LblMsg.Visible = true;
                                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                    lblBadMessage.Text = LblMsg.Text;
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex,
                                    HttpContext.Current.Request.Url.ToString(), ex.Message));
                                hasError = true;
                            }

                            // A failure on one row redirects at once, so rows after it are not
                            // processed.
                            if (hasError) Response.Redirect("~/Issues");
                        }
                        else
                        {
                            LblMsg.Visible = true;
                            LblMsg.Text = "Please make a valid selection.";
                            return;
                        }
                    }
                    else
                    {
                        LblMsg.Visible = true;
                        LblMsg.Text = "Please make a valid selection.";
                        return;
                    }

                   
                }
            }
            catch (Exception ex)
            {
                // The outer catch covers failures outside the per-row try, such as a missing
                // checkbox or label.
                Hangfire.BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(), ex.Message));
                hasError = true;
            }


            if (hasError)
                Response.Redirect("~/Issues");
            // The rebind runs only when the loop finished without returning or redirecting.
            AssessPayerAppist();
        }

        /// <summary>
        /// Disapproval path behind Btndisapprd. For each row whose cbSelect box is checked, it
        /// requires a reason, builds an ApprovalDetail with the row's reference number, agent and
        /// MinID, and calls AssessPayerReversalDisApprovalDetails. It stops at the first blank
        /// reason or rejected row and otherwise rebinds the list.
        /// </summary>
        private void GetSelectedFalseRecords()
        {
            var hasError = false;
            var cnt = 0;
            try
            {
                foreach (RepeaterItem item in rptAsstReversalApp.Items)
                {
                    var chk = (CheckBox)item.FindControl("cbSelect");
                    if (chk != null && chk.Checked)
                    {
                        cnt += 1;
                        var hfId = (HiddenField)item.FindControl("HiddenAssReposID");
                        var selectagentutin = (Label)item.FindControl("lblagentutin");
                        var assRepoRefNo = (Label)item.FindControl("LblAssReposRefNo");
                        var displayminID = (Label)item.FindControl("Lblminid");
                        var dagentID = (Label)item.FindControl("Lbldagentid");
                        var txtDisapproveReason = (TextBox)item.FindControl("TxtReason");
                        Session["selectagentutin"] = selectagentutin.Text;
                        Session["assReposRefNo"] = assRepoRefNo.Text;
                        Session["displayMinID"] = displayminID.Text;
                        Session["displayAgentId"] = dagentID.Text;
                        var messageID = hfId.Value;

                        // A blank reason returns from the whole method, so later checked rows are
                        // not processed and the list is not rebound. Rows disapproved earlier in
                        // the loop keep their new state.
                        if (string.IsNullOrWhiteSpace(txtDisapproveReason.Text))
                        {
                            LblMsg.Text = "Please add a reason for disapproving respectively";
                            LblMsg.ForeColor = System.Drawing.Color.Red;
                            LblMsg.Visible = true;
                            return;
                        }


                        // RecordApproveId goes through Convert.ToInt32 while AgentId uses Int64,
                        // so a hidden id of 3,000,000,000 throws OverflowException here, and the
                        // catch redirects.
                        var appdetail = new ApprovalDetail
                        {
                            CreatedBy = Convert.ToString(Session["CreatedBy"]),
                            RecordApproveId = Convert.ToInt32(messageID),
                            CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                            ApprovalId = Convert.ToInt32(Session["UserID"]),
                            ApprovalBy = Convert.ToString(Session["UserName"]),
                            ModuleId = Convert.ToInt32(LlbModuleID.Text),
                            DisapproveComment = txtDisapproveReason.Text,
                            AgentId = Convert.ToInt64(Session["displayAgentId"].ToString()),
                            MinId = Convert.ToInt32(Session["displayMinID"].ToString()),
                            AssReposRefNo = Convert.ToString(Session["assReposRefNo"])
                        };
                        var ar = new AssessRepository();
                        var appdetailservice = new ApprovalDetailService();
                        var newstatus =
                            appdetailservice.AssessPayerReversalDisApprovalDetails(appdetail,
                                Convert.ToInt32(messageID),
                                ar);
                        // A non-null result with Status true counts as success; a null result
                        // keeps LblMsg's previous text and stops the loop.
                        if (newstatus != null && newstatus.Status)
                        {
                            LblMsg.Text = newstatus.ErrMsg;
                            LblMsg.Visible = true;
                        }
                        else
                        {
                            if (newstatus != null) LblMsg.Text = newstatus.ErrMsg;
                            LblMsg.Visible = true;
                            return;
                        }
                    }
                }

                // cnt counts the checked rows; zero means nothing was selected.
                if (cnt == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var createLogFiles = new CreateLogFiles();
                createLogFiles.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(() =>
                    ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                hasError = true;
            }

            // Response.Redirect(url) ends the response by default, so the rebind below runs only
            // when no error occurred.
            if (hasError) Response.Redirect("~/Issues");
            AssessPayerAppist();
        }

        /// <summary>
        /// The approve button uses GetSelectedTrueRecords, not SelectedTrueRecords, so it does not
        /// queue the push job.
        /// </summary>
        protected void Btnapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedTrueRecords();
        }

        /// <summary>
        /// The disapprove button uses GetSelectedFalseRecords, which reads the cbSelect checkbox
        /// rather than chkRow.
        /// </summary>
        protected void Btndisapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedFalseRecords();
        }
    }
}
