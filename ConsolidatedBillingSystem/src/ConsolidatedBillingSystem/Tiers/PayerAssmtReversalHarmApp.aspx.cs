/*
 * Runs an ASP.NET Web Forms page where an approver reviews pending payer assessment reversal
 * requests for the session's institution and approves or disapproves the checked rows. The outer
 * repeater rptAsstReversalApp lists the requests. Its row-bound handler fills a nested repeater
 * with each request's items and an outstanding total. Approval goes through
 * GetSelectedTrueRecords: for each checked row it calls an approval service, then
 * ReverseRevPayaSetup_Liabilities, GetPayaAsstDetailsForLedger (which calls InsertPaymentHistory
 * once per detail row) and RequestReversalGeneral. These steps pass values to each other mostly
 * through Session keys written earlier in the same request, so the call order matters. Handled
 * exceptions are written through Serilog to a SQL "Logs" table and end in a redirect to ~/Issues.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using Hangfire;
using Newtonsoft.Json;
using Serilog;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerAssmtReversalHarmApp : Page
    {
        /// <summary>
        /// The connection is built when the page instance is constructed, so a missing "conStr"
        /// entry in configuration throws on every request, before any handler runs.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        public SqlDataReader Dr;
        public DataTable Dt = new DataTable();
        public DataSet Ds;
        public SqlDataAdapter Sdp = new SqlDataAdapter();

        /// <summary>
        /// The list is bound only on the first GET. Postbacks are not rebound here, so the checkbox
        /// and reason textbox values posted by the repeater rows survive until the button handlers
        /// read them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Convert.ToString of a missing session value gives an empty string, so both a
                // missing key and an empty name count as not logged in.
                if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))        
                {
                    // Response.Redirect with one argument ends the response by throwing
                    // ThreadAbortException. The return after it only matters if that behaviour is
                    // turned off.
                    Response.Redirect("~/AccessDenied");
                    return;
                }
                AssessPayerAppHarmList();
                // This runs after DataBind, so a "No Record Found" message that the row handler
                // showed while binding is hidden again on first load.
                LblMsg.Visible = false;
            }
        }

        /// <summary>
        /// Loads the reversal requests awaiting harm approval for the session's institution and
        /// binds them to the outer repeater. Each bound row then triggers
        /// rptAsstReversalApp_OnItemDataBound. The approve and disapprove paths call this again to
        /// refresh the list after they change records.
        /// </summary>
        private void AssessPayerAppHarmList()
        {
            var isMyExcepErr = false;
            try
            {
                // Convert.ToInt32 of a missing session value returns 0, so a session without
                // InstitutionCode queries institution 0 instead of failing.
                var assessRepository = new AssessRepository() { InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]) };
                var assessRepositoryService = new AssessRepositoryService();
                var assessRepositoryLIst = assessRepositoryService.AssessRepositoryList_ReversalHarmApproval(assessRepository);
                rptAsstReversalApp.DataSource = assessRepositoryLIst;
                rptAsstReversalApp.DataBind();
            }
            catch (Exception ex)
            {
                // A new logger is built for each exception. It writes to the "Logs" table with the
                // minimum level set to Verbose, so the Fatal entry below is always kept.
                Console.WriteLine(ex.Message);
                var res = ex.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn,
                        tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {res}");
                // Only a flag is set here. The redirect happens after the try/catch so that the
                // ThreadAbortException thrown by Redirect is not caught and logged by this
                // method's own catch.
                isMyExcepErr = true;
            }

            if (isMyExcepErr == true)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Runs the given query text against the "constr" connection string and returns the rows as
        /// a DataTable.
        /// </summary>
        private static DataTable GetData(string query)
        {
            var strConnString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            using (var con = new SqlConnection(strConnString))
            {
                using (var cmd = new SqlCommand())
                {
                    cmd.CommandText = query;
                    using (var sda = new SqlDataAdapter())
                    {
                        cmd.Connection = con;
                        sda.SelectCommand = cmd;
                        using (var ds = new DataSet())
                        {
                            var dt = new DataTable();
                            // Fill opens the closed connection itself and closes it again. The
                            // returned DataTable is detached from the connection, so it stays
                            // usable after the using blocks dispose everything.
                            sda.Fill(dt);
                            return dt;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Header, footer and separator items are skipped. For each data row, the handler reads the
        /// request id, runs dbo.SelectAsstReverseDetailsForHarm for it, binds the result to the
        /// row's nested repeater and writes the summed outstanding amount into that repeater's
        /// footer label.
        /// </summary>
        protected void rptAsstReversalApp_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                var hiddenField = e.Item.FindControl("HiddenAssReposID") as HiddenField;
                var valueHiddenField = hiddenField?.Value;

                var hiddenFieldMinId = e.Item.FindControl("HiddenFieldMinID") as HiddenField;
                var valueHiddenMinIdField = hiddenFieldMinId?.Value;
                // The value is overwritten for every bound row, so after DataBind this key holds
                // the last row's value.
                Session["hiddenAssReposMinId"] = valueHiddenMinIdField;

                var repeater2 = e.Item.FindControl("rptAprvpayerAssDetails") as Repeater;
                // A row template without the nested repeater stops here, and no query runs for it.
                if (repeater2 == null) return;
                Session["rptOrders"] = repeater2.ToString();
                // The institution code is normalised through int before it goes into the label,
                // which then supplies the query parameter. A missing session value becomes "0".
                lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
                var cmdnew = new SqlCommand("dbo.SelectAsstReverseDetailsForHarm") { CommandType = CommandType.StoredProcedure };
                cmdnew.Parameters.AddWithValue("@AssReposID", valueHiddenField);
                cmdnew.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
                var dataTable = DbUtils.SqlSelect(cmdnew);

                var obj = JsonConvert.SerializeObject(dataTable);
                Console.WriteLine(dataTable);

                // An empty result leaves the nested repeater unbound. It also shows the page-level
                // message, which is shared by all rows, so one empty row shows it for the whole
                // list.
                if (dataTable.Rows.Count > 0)
                {
                    repeater2.DataSource = dataTable;
                    repeater2.DataBind();
                    // Sums OutStandingLiabilities as decimal. For example, rows of 1500.00 and
                    // 250.50 give 1750.50, shown as "1,750.50" by N2 with culture-dependent
                    // separators. Field<decimal> throws on a DBNull value or on a column that is
                    // not decimal.
                    var total = dataTable.AsEnumerable().Sum(row => row.Field<decimal>("OutStandingLiabilities"));
                    // After DataBind, the last child of the nested repeater is taken as its footer
                    // item. FindControl on the footer's first child searches that child's naming
                    // container, which is the footer item. The footer template must therefore
                    // exist and contain lblunpaid, or the cast or the Text assignment fails.
                    var label2 = (Label)repeater2.Controls[repeater2.Controls.Count - 1].Controls[0].FindControl("lblunpaid");
                    label2.Text = total.ToString("N2");
                }
                else
                {
                    LblMsg.Text = "No Record Found, please try again.s";
                    LblMsg.Visible = true;
                }
            }
        }


        /// <summary>
        /// Walks every nested item under every outer row, checked or not, and calls
        /// usp_ReverseRevPayaSetup_Liabilities once per item with the given reversal type.
        /// returnResult is overwritten on each call, so the caller sees the status of the last item
        /// processed.
        /// </summary>
        public MessageClass ReverseRevPayaSetup_Liabilities(int reversalType)
        {
            var isMyExcepErr = false;
            var returnResult = new MessageClass();

            foreach (RepeaterItem item in rptAsstReversalApp.Items)
            {
                var repeater2 = (Repeater)item.FindControl("rptAprvpayerAssDetails");
                foreach (RepeaterItem innerItem in repeater2.Items)
                {
                    // The agent id comes from the outer row, so every inner item of one request
                    // uses the same agent.
                    var agentIdlBlL = (Label)item.FindControl("Lbldagentid");
                    var resdespIdlBlL = (Label)innerItem.FindControl("LblAsstItemRefNoId");
                    var asstItemRefNoLBL = (Label)innerItem.FindControl("LblAsstItemRefNo");
                    var minidlBlL = (Label)innerItem.FindControl("LblminidInner");

                    // Session receives the Label control object itself, not its text, so any
                    // reader of this key gets a Label.
                    Session["AsstItemRefNoId"] = resdespIdlBlL;
                    LblAsstRefNos.Text = Convert.ToString(resdespIdlBlL.Text);
                    Session["asstItemRefNo"] = asstItemRefNoLBL;
                    var code = minidlBlL.Text;
                    Session["selectedMinId"] = code;
                    try
                    {
                        var cmd = new SqlCommand("[usp_ReverseRevPayaSetup_Liabilities]") { CommandType = CommandType.StoredProcedure };
                        cmd.Parameters.Add(new SqlParameter("@AgentID", Convert.ToInt64(agentIdlBlL.Text)));
                        cmd.Parameters.Add(new SqlParameter("@ResdespID",Convert.ToInt64(resdespIdlBlL.Text)));
                        cmd.Parameters.Add(new SqlParameter("@MinID", Convert.ToInt32(minidlBlL.Text)));
                        cmd.Parameters.Add(new SqlParameter("@AssItemRefNo",Convert.ToString(asstItemRefNoLBL.Text)));
                        cmd.Parameters.Add(new SqlParameter("@ReversalTypeId", Convert.ToInt32(reversalType)));
                        cmd.Parameters.Add(new SqlParameter("@CreatedBy", Convert.ToString(Session["CreatedBy"])));

                        // ErrMsg and ErrID are output parameters. The procedure reports its
                        // outcome through them rather than through the return value of
                        // ExecuteSqlCommand.
                        cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                        cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                        cmd.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                        cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                        var result = StoreProcedureHandler.ExecuteSqlCommand(cmd, Zaldetor.DataAccess.Utils.Constants.Conn);
                        // If the procedure leaves either output as NULL, Value is DBNull and these
                        // casts throw InvalidCastException. That sends the call to the catch and
                        // then to ~/Issues.
                        var message = (string)cmd.Parameters["@ErrMsg"].Value;
                        var statusId = (int)cmd.Parameters["@ErrID"].Value;

                        // A positive ErrID counts as success. Zero or a negative value takes the
                        // failure branch.
                        if (statusId > 0)
                        {
                            LblMsg.Text = "Record approved successfully";
                            LblMsg.Visible = false;
                            LblMsg.ForeColor = System.Drawing.Color.Red;
                            returnResult.StatusId = 1;
                            returnResult.StatusMessage = LblMsg.Text;
                            // ClientScriptManager keeps only the first startup script registered
                            // with a given type and key. Every popup on this page uses the key
                            // "alert", so the first ShowPopupGud or ShowPopupBad registered in a
                            // request is the one the browser runs.
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                            // "responsemessage" is set by GetSelectedTrueRecords just before it
                            // calls this method, so the popup shows the approval service's
                            // message, not this procedure's.
                            LblGudMsg.Text = SessionNullChecker.ObjectToString(Session["responsemessage"]);
                            if (LblGudMsg.Text == null) LblGudMsg.Text = LblMsg.Text;
                        }
                        else
                        {
                            LblMsg.Text = "Record approval not successful";
                            LblMsg.Visible = false;
                            returnResult.StatusId = -1;
                            returnResult.StatusMessage = LblMsg.Text;
                            LblMsg.ForeColor = System.Drawing.Color.Red;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = SessionNullChecker.ObjectToString(Session["responsemessage"]);
                            if (LblGudMsg.Text == null) lblBadMessage.Text = LblMsg.Text;
                        }
                    }
                    catch (Exception ex)
                    {
                        var log = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn,
                            tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                        .CreateLogger();
                        var res = ex.Output();
                        log.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {res}");
                        isMyExcepErr = true;
                    }

                    // The redirect sits inside the item loop, so the first failing item ends the
                    // request, and the items after it are never sent.
                    if (isMyExcepErr == true)
                    {
                        Response.Redirect("~/Issues");
                    }
                }
            }
            return returnResult;
        }
        /// <summary>
        /// Approves the checked outer rows one by one. Each row's values are copied into Session,
        /// an ApprovalDetail is built, and the row is routed by its reversal type id label: "1"
        /// goes to the extension approval call and "2" to the plain one. On success, the liability
        /// reversal, ledger posting and optional payer unmapping run in that order. The first
        /// failure returns at once and leaves later checked rows untouched.
        /// </summary>
        private MessageClass GetSelectedTrueRecords()
        {
            var resultClass = new MessageClass();
            var isMyExcepErr = false;
            var recordSelectedCount = 0;
            try
            {
                foreach (RepeaterItem item in rptAsstReversalApp.Items)
                {
                    var cb = (CheckBox)item.FindControl("cbSelect");
                    // Rows without the checkbox, or with it unchecked, are skipped.
                    // recordSelectedCount only drives the empty-selection message after the loop.
                    if (cb == null || !cb.Checked) continue;
                    recordSelectedCount++;
                    var hiddenField = (HiddenField)item.FindControl("HiddenAssReposID");
                    var recordId = hiddenField.Value;
                    var hiddenPayerUtin = (HiddenField)item.FindControl("HfPayerUtin");
                    var hfReversalRequestId = (HiddenField)item.FindControl("HfReversalRequestId");
                    var hiddenHarmRequest = (HiddenField)item.FindControl("HfHarmRequest");
                    var hiddenMinCode = (HiddenField)item.FindControl("hiddenMinCode");

                    var tagnamelabel = (Label)item.FindControl("lblReversalType");
                    var tagnamelabelId = (Label)item.FindControl("lblReversalTypeId");
                    // These Session writes feed the follow-up calls below (ledger lookup, ledger
                    // insert, unmapping), so they must come before those calls. Each checked row
                    // overwrites the values of the previous one.
                    Session["hiddenMinCode"] = hiddenMinCode.Value;
                    Session["hiddenPayerUtin"] = hiddenPayerUtin.Value;
                    Session["hfHarmRequest"] = hiddenHarmRequest.Value;
                    Session["assReposId"] = Convert.ToInt64(recordId);
                    var lblAgentUtin = (Label)item.FindControl("lblagentutin");
                    var lblAssReposRefNo = (Label)item.FindControl("LblAssReposRefNo");
                    var lblMinId = (Label)item.FindControl("Lblminid");
                    var lblAgentId = (Label)item.FindControl("Lbldagentid");
                    Session["selectagentutin"] = lblAgentUtin.Text;
                    Session["displayResRefNo"] = lblAssReposRefNo.Text;
                    Session["displayMinID"] = lblMinId.Text;
                    Session["displayAgentId"] = lblAgentId.Text;
                    Session["reversalType"] = tagnamelabel.Text;
                    Session["reversalTypeId"] = tagnamelabelId.Text;
                    
                    var headersStep2 = hiddenField.Value;
                    // Several fields go through Session and back through Convert. A non-numeric
                    // hidden or label value throws FormatException, which the catch logs before
                    // redirecting.
                    var approvalDetail = new ApprovalDetail
                    {
                        CreatedBy = Convert.ToString(Session["CreatedBy"]),
                        RecordApproveId = Convert.ToInt64(headersStep2),
                        CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                        ApprovalId = Convert.ToInt32(Session["UserID"]),
                        ApprovalBy = Convert.ToString(Session["UserName"]),
                        AssReposId = Convert.ToInt64(SessionNullChecker.ObjectToString(Session["assReposId"])),
                        AssReposRefNo = Convert.ToString(SessionNullChecker.ObjectToString(Session["displayResRefNo"])),
                        AgentId = Convert.ToInt64(SessionNullChecker.ObjectToString(Session["displayAgentId"])),
                        MinId = Convert.ToInt32(SessionNullChecker.ObjectToString(Session["displayMinID"])),
                        InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                        AgentUtin = hiddenPayerUtin.Value,
                        reversalType = Convert.ToString(Session["reversalType"]),
                    };

                    var assessRepository = new AssessRepository();
                    var approvalDetailService = new ApprovalDetailService();
                    // The reversal type is compared as label text. A row whose id is neither "1"
                    // nor "2" only updates Session and the count, and it is not approved.
                    if (tagnamelabelId.Text == "1")
                    {
                        var akobapprovalDetail3 = approvalDetailService.AssessPayerReversalHarmApprovalDetailsExtention(approvalDetail, Convert.ToInt64(headersStep2), assessRepository);

                        if (akobapprovalDetail3 != null && akobapprovalDetail3.Status)
                        {
                            LblMsg.Text = akobapprovalDetail3.ErrMsg;
                            Session["responsemessage"] = akobapprovalDetail3.ErrMsg;
                            LblMsg.Visible = false;
                            // The type "1" branch passes the service's ErrId through as StatusId.
                            // The type "2" branch below sets StatusId to 1.
                            resultClass.StatusId = akobapprovalDetail3.ErrId;
                            resultClass.StatusMessage = akobapprovalDetail3.ErrMsg;
                            // The order is fixed: reverse the liabilities first, then post the
                            // ledger rows for the same assessment record, then remove the payer
                            // mapping if the row's harm request flag is "True".
                            ReverseRevPayaSetup_Liabilities(Convert.ToInt32(tagnamelabelId.Text));
                            GetPayaAsstDetailsForLedger(Convert.ToInt64(SessionNullChecker.ObjectToString(Session["assReposId"])));
                            RequestReversalGeneral(SessionNullChecker.ObjectToString(Session["hiddenPayerUtin"]), SessionNullChecker.ObjectToString(Session["hfHarmRequest"]));
                        }
                        else
                        {
                            if (akobapprovalDetail3 != null)
                            {
                                LblMsg.Text = akobapprovalDetail3.ErrMsg;
                            }

                            if (akobapprovalDetail3 != null)
                            {
                                Session["responsemessage"] = akobapprovalDetail3.ErrMsg;
                            }

                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            lblBadMessage.Visible = true;
                            resultClass.StatusId = akobapprovalDetail3.ErrId;
                            resultClass.StatusMessage = akobapprovalDetail3.ErrMsg;
                            // This early return skips the refresh at the end of the method. The
                            // list still shows its posted state, and checked rows after this one
                            // stay unprocessed.
                            return resultClass;
                        }
                    }
                    else if (tagnamelabelId.Text == "2")
                    {
                        var akobapprovalDetail3 = approvalDetailService.AssessPayerReversalHarmApprovalDetails(approvalDetail, Convert.ToInt64(headersStep2), assessRepository);
                        if (akobapprovalDetail3 != null && akobapprovalDetail3.Status)
                        {
                            LblMsg.Text = akobapprovalDetail3.ErrMsg;
                            Session["responsemessage"] = akobapprovalDetail3.ErrMsg;
                            LblMsg.Visible = false;
                            resultClass.StatusId = 1;
                            resultClass.StatusMessage = akobapprovalDetail3.ErrMsg;
                            ReverseRevPayaSetup_Liabilities(Convert.ToInt32(tagnamelabelId.Text));
                            GetPayaAsstDetailsForLedger(Convert.ToInt64(Session["assReposId"].ToString()));
                            RequestReversalGeneral(Session["hiddenPayerUtin"].ToString(), Session["hfHarmRequest"].ToString());
                        }
                        else
                        {
                            if (akobapprovalDetail3 != null)
                            {
                                LblMsg.Text = akobapprovalDetail3.ErrMsg;
                            }
                            
                            if (akobapprovalDetail3 != null)
                            {
                                Session["responsemessage"] = akobapprovalDetail3.ErrMsg;
                            }

                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            lblBadMessage.Visible = true;
                            resultClass.StatusId = akobapprovalDetail3.ErrId;
                            resultClass.StatusMessage = akobapprovalDetail3.ErrMsg;
                            return resultClass;
                        }
                    }
                }
                // With nothing checked, this returns before the refresh, so the list and its
                // checkboxes stay as posted.
                if (recordSelectedCount == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    return resultClass;
                }

            }
            catch (Exception ex)
            {

                Console.WriteLine(ex);
                var res =  ex.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();
                log.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {res}");
                isMyExcepErr = true;
            }
            if (isMyExcepErr)
            {
                Response.Redirect("~/Issues");
            }
            // Rebinding after the approvals reloads the outer list from the service, which fires
            // the row handler again for every row.
            AssessPayerAppHarmList();
            return resultClass;
        }


        /// <summary>
        /// Fetches the reversal detail rows for one assessment record through
        /// dbo.SelectAsstReverseDetails, filtered by institution and the min id held in
        /// Session["displayMinID"]. It binds them to rptAsstReversalAppFinal and then inserts one
        /// ledger reversal row per bound item through InsertPaymentHistory.
        /// </summary>
        private MessageClass GetPayaAsstDetailsForLedger(long assReposId)
        {
            var clasResult = new MessageClass();
            var isMyExcepErr = false;


            try
            {
                lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
                // "displayMinID" is written by GetSelectedTrueRecords for the current row. A
                // non-numeric value throws here and ends in the catch.
                LblMinID.Text = Convert.ToInt32(Session["displayMinID"]).ToString();
                var cmdnew = new SqlCommand("dbo.SelectAsstReverseDetails") { CommandType = CommandType.StoredProcedure };
                cmdnew.Parameters.AddWithValue("@AssReposID", assReposId);
                cmdnew.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
                cmdnew.Parameters.AddWithValue("@MinID", LblMinID.Text);

                var dataTable = StoreProcedureHandler.SqlSelect(cmdnew, Zaldetor.DataAccess.Utils.Constants.Conn);
                var obj = JsonConvert.SerializeObject(dataTable);

                Console.WriteLine(dataTable);

                rptAsstReversalAppFinal.DataSource = dataTable;
                rptAsstReversalAppFinal.DataBind();

                // The loop reads the values back from each item's hidden fields, so it depends on
                // DataBind having just created the items from this query's rows.
                foreach (RepeaterItem item in rptAsstReversalAppFinal.Items)
                {
                    var hiddenasstrefno1 = (HiddenField)item.FindControl("HiddenasstRefNo1");
                    var hiddenunpaid1 = (HiddenField)item.FindControl("Hiddenunpaid1");
                    var hiddenlevel1 = (HiddenField)item.FindControl("Hiddenlevel1");
                    var hiddenagentutin1 = (HiddenField)item.FindControl("HiddenAgentUtin1");
                    var hiddenrevname1 = (HiddenField)item.FindControl("HiddenRevName1");

                    // InsertPaymentHistory reads these keys, so they must be set for each item
                    // right before that call. Each item overwrites the last.
                    Session["unpaid"] = hiddenunpaid1.Value;
                    Session["asstRefNo"] = hiddenasstrefno1.Value;
                    Session["level"] = hiddenlevel1.Value;
                    Session["hiddenAgentUtin"] = hiddenagentutin1.Value;
                    Session["hiddenRevName"] = hiddenrevname1.Value;
                    InsertPaymentHistory();
                }


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var res = ex.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();
                log.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {res}");
                isMyExcepErr = true;
            }
            if (isMyExcepErr)
            {
                Response.Redirect("~/Issues");
            }

            return clasResult;
        }

        /// <summary>
        /// Posts one reversal line to the payment ledger through
        /// usp_InsertPayaPaymentLedgerReversal. Every value comes from Session keys set by
        /// GetPayaAsstDetailsForLedger and GetSelectedTrueRecords. The outcome is recorded in
        /// LblMsg and in the "Gudresponsemessage" or "badresponsemessage" session key.
        /// </summary>
        private MessageClass InsertPaymentHistory()
        {
            var clasResult = new MessageClass();
            var isMyExcepErr = false;

            try
            {
                var instCode = Convert.ToInt32(Session["InstitutionCode"]);
                var minID = Convert.ToInt32(Session["displayMinID"]).ToString();
                var cmdnew = new SqlCommand("[usp_InsertPayaPaymentLedgerReversal]") { CommandType = CommandType.StoredProcedure };
                cmdnew.Parameters.AddWithValue("@MerchantCode", instCode);
                // ToString on a missing session key throws NullReferenceException, which the catch
                // logs before redirecting.
                cmdnew.Parameters.AddWithValue("@AgentUTIN", Session["hiddenAgentUtin"].ToString());
                cmdnew.Parameters.AddWithValue("@MinID", minID);
                cmdnew.Parameters.AddWithValue("@AssessmentRefNo", Session["asstRefNo"].ToString());
                // Narration is built as "<level> of <revenue name>". For example, level "A" and
                // name "B" give "A of B".
                cmdnew.Parameters.AddWithValue("@Narration", string.Format("{0} of {1}", Session["level"], Session["hiddenRevName"].ToString()));
                // The credit is sent as the text of the unpaid hidden field, for example
                // "1500.00", and the database converts it to the parameter's type.
                cmdnew.Parameters.AddWithValue("@Credit", string.Format("{0}", Session["unpaid"]));
                cmdnew.Parameters.AddWithValue("@CreatedBy", string.Format("{0}", Session["UserName"]));

                var dataTable = StoreProcedureHandler.SqlSelect(cmdnew, Zaldetor.DataAccess.Utils.Constants.Conn);

                Console.WriteLine(dataTable);


                // Only a null result counts as failure. An empty DataTable is still treated as
                // approved.
                if (dataTable != null)
                {
                    clasResult.StatusId = 1;
                    LblMsg.Text = "Record approved successfully";
                    Session["Gudresponsemessage"] = LblMsg.Text;
                }
                else
                {
                    clasResult.StatusId = -1;
                    LblMsg.Text = "Network error please try again";
                    Session["badresponsemessage"] = LblMsg.Text;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();
                var res = ex.Output();
                log.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {res}");
                isMyExcepErr = true;
            }
            if (isMyExcepErr)
            {
                Response.Redirect("~/Issues");
            }
            return clasResult;
        }
        /// <summary>
        /// Disapproves the checked outer rows through AssessPayerReversalHarmDisApprovalDetails,
        /// using each row's reason text as the comment. The loop stops at the first checked row
        /// without a reason or the first failed call. Rows already sent before that stay
        /// disapproved, and the list is not refreshed.
        /// </summary>
        private void GetSelectedFalseRecords()
        {
            var isMyExcepErr = false;
            var recordSelectedCount = 0;
            try
            {
                foreach (RepeaterItem item in rptAsstReversalApp.Items)
                {
                    var cb = (CheckBox)item.FindControl("cbSelect");
                    if (cb == null || !cb.Checked) continue;
                    recordSelectedCount++;
                    var hiddenField = (HiddenField)item.FindControl("HiddenAssReposID");
                    var lblagentutin = (Label)item.FindControl("lblagentutin");
                    var lblminId = (Label)item.FindControl("Lblminid");
                    var lblAgentId = (Label)item.FindControl("Lbldagentid");
                    var txtRate = (TextBox)item.FindControl("TxtReason");
                    Session["selectagentutin"] = lblagentutin.Text;
                    Session["displayMinID"] = lblminId.Text;
                    Session["displayAgentId"] = lblAgentId.Text;
                    var avgAssessedRecordId = hiddenField.Value;
                    // The reason is checked per row inside the loop. A blank reason on a later row
                    // still leaves the earlier rows' disapprovals in place.
                    if (String.IsNullOrWhiteSpace(txtRate.Text))
                    {
                        LblMsg.Text = "Please add a reason for disapproving respectively";
                        LblMsg.ForeColor = System.Drawing.Color.Red;
                        LblMsg.Visible = true;
                        return;
                    }

                    var approvalDetail = new ApprovalDetail
                    {
                        CreatedBy = Convert.ToString(Session["CreatedBy"]),
                        RecordApproveId = Convert.ToInt32(avgAssessedRecordId),
                        CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                        ApprovalId = Convert.ToInt32(Session["UserID"]),
                        ApprovalBy = Convert.ToString(Session["UserName"]),
                        DisapproveComment = Convert.ToString(txtRate.Text),
                        AgentId = Convert.ToInt64(Session["displayAgentId"].ToString()),
                        InstitutionCode = Convert.ToInt32(Session["InstitutionCode"])
                    };
                    var assessRepository = new AssessRepository();
                    var approvalDetailService = new ApprovalDetailService();
                    var aaproveStatusByTaxoffice = approvalDetailService.AssessPayerReversalHarmDisApprovalDetails(approvalDetail, Convert.ToInt32(avgAssessedRecordId), assessRepository);
                    if (aaproveStatusByTaxoffice != null && aaproveStatusByTaxoffice.Status)
                    {
                        LblMsg.Text = aaproveStatusByTaxoffice.ErrMsg;
                        LblMsg.Visible = true;
                        // With several successful rows, this registers the same "alert" key each
                        // time, and only the first registration reaches the browser.
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                        LblGudMsg.Text = LblMsg.Text;
                        LblGudMsg.Visible = true;
                    }
                    else
                    {
                        if (aaproveStatusByTaxoffice != null)
                        {
                            LblMsg.Text = aaproveStatusByTaxoffice.ErrMsg;
                        }
                        LblMsg.Visible = true;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                        lblBadMessage.Visible = true;
                        return;
                    }
                }
                // No checked rows: show the selection message as a popup and skip the refresh.
                if (recordSelectedCount == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    lblBadMessage.Visible = true;
                    return;
                }

            }
            catch (Exception ex)
            {

                Console.WriteLine(ex);
                var res =  ex.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();
                log.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {res}");
                isMyExcepErr = true;
            }
            if (isMyExcepErr)
            {
                Response.Redirect("~/Issues");
            }

            // The refresh runs only when every checked row went through.
            AssessPayerAppHarmList();
        }



        /// <summary>
        /// Runs the approval pass and then chooses a popup from the returned status.
        /// GetSelectedTrueRecords may already have registered a script under the "alert" key, and
        /// in that case the registrations here have no effect. If neither condition below holds, no
        /// further popup is added.
        /// </summary>
        protected void Btnapprd_OnClick(object sender, EventArgs e)
        {
            var resultClass = new MessageClass();
            resultClass = GetSelectedTrueRecords();

            if (resultClass.IsSuccessful && resultClass.StatusId >= 0)
            {
                // "responsemessage" holds the last approval service message written by
                // GetSelectedTrueRecords.
                LblMsg.Text = SessionNullChecker.ObjectToString(Session["responsemessage"]);

                LblMsg.Visible = true;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                LblGudMsg.Text = SessionNullChecker.ObjectToString(Session["responsemessage"]);
                return;
            }

            if (!resultClass.IsSuccessful && resultClass.StatusId < 0)
            {
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = LblMsg.Text;
                lblBadMessage.Visible = true;
                LblMsg.Visible = true;
                return;
            }
        }

        protected void Btndisapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedFalseRecords();

        }


        /// <summary>
        /// Runs only when the harm request flag equals "True". It deletes the payer's local mapping
        /// through DeleteMappedPayerLocallyByMinId and, if that succeeds, queues a Hangfire job to
        /// delete the online copy. The local delete uses Session["displayMinID"], while the queued
        /// job uses Session["hiddenMinCode"].
        /// </summary>
        private MessageClass RequestReversalGeneral(string payerUtinToBeDelete, string harmRequestStatus)
        {
            var isMyExcepErr = false;
            var message = new MessageClass();
            // The comparison is ordinal and case-sensitive, so "true" or "TRUE" take the else
            // branch.
            if (harmRequestStatus == "True")
            {
                try
                {
                    var instCode = Convert.ToInt32(Session["InstitutionCode"]);
                    var minCode = Convert.ToInt32(Session["displayMinID"]);
                    var mincode = Convert.ToInt32(Session["hiddenMinCode"]);
                    var createBy = Convert.ToString(Session["CreatedBy"]);
                    var cmd = new SqlCommand("[DeleteMappedPayerLocallyByMinId]") { CommandType = CommandType.StoredProcedure };
                    cmd.Parameters.AddWithValue("@AgentUtin", payerUtinToBeDelete);
                    cmd.Parameters.AddWithValue("@InstitutionCode", instCode);
                    cmd.Parameters.AddWithValue("@MinId", minCode);
                    cmd.Parameters.AddWithValue("@DeletedBy", createBy);


                    cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                    cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                    cmd.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                    cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                    var result = StoreProcedureHandler.ExecuteSqlCommand(cmd, Zaldetor.DataAccess.Utils.Constants.Conn);
                    var messageResult = (string)cmd.Parameters["@ErrMsg"].Value;


                    // A NULL ErrID comes back as DBNull, and this cast then throws into the catch.
                    var statusId = (int)cmd.Parameters["@ErrID"].Value;
                    if (statusId > 0)
                    {
                        message.StatusMessage = messageResult;
                        message.StatusId = 1;

                        // Hangfire evaluates and serialises the call's arguments when it enqueues
                        // the job. The job therefore carries the values current now and does not
                        // read Session when it runs later. A failure in the job does not change
                        // this result.
                        BackgroundJob.Enqueue<ServiceScheduler>(x => x.DeleteEditedPayerOnlineByMinId(Convert.ToString(payerUtinToBeDelete), mincode));
                    }
                    else
                    {
                        message.StatusMessage = messageResult;
                        message.StatusId = -1;

                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    var res = ex.Output();
                    var log = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                        .CreateLogger();
                    log.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {res}");
                    isMyExcepErr = true;
                }
                if (isMyExcepErr)
                {
                    Response.Redirect("~/Issues");
                }
            }
            else
            {
                // On the non-harm path, StatusId keeps its default value.
                message.StatusMessage = "";
            }
            return message;
        }



        /// <summary>
        /// An alternate approval pass over the outer list through
        /// AssessPayerReversalApprovalDetails, carrying ModuleId from LlbModuleID and RevdespId
        /// from each row. The loop returns as soon as it meets an unchecked row, even after checked
        /// rows have been approved. When the loop finishes, it shows the success popup and queues
        /// PushPayaAssReversalOnline for the institution.
        /// </summary>
        public MessageClass SelectedTrueRecords()
        {
            var resultClass = new MessageClass();
            var isMyExcepErr = false;
            var totalcheckRows = 0;
            try
            {
                foreach (RepeaterItem item in rptAsstReversalApp.Items)
                {
                    var cb = (CheckBox)item.FindControl("cbSelect");
                    if (cb.Checked && cb != null)
                    {
                        totalcheckRows++;
                        var hiddenField = (HiddenField)item.FindControl("HiddenAssReposID");
                        var lblagentutin = (Label)item.FindControl("lblagentutin");
                        var lblrevlocid = (Label)item.FindControl("LblRevlocid");
                        var lblminId = (Label)item.FindControl("Lblminid");
                        var lblAgentId = (Label)item.FindControl("Lbldagentid");
                        Session["selectagentutin"] = lblagentutin.Text;
                        Session["displayResdespID"] = lblrevlocid.Text;
                        Session["displayMinID"] = lblminId.Text;
                        Session["displayAgentId"] = lblAgentId.Text;
                        var avgAssessedRecordId = hiddenField.Value;
                        var approvalDetail = new ApprovalDetail
                        {
                            CreatedBy = Convert.ToString(Session["CreatedBy"]),
                            RecordApproveId = Convert.ToInt32(avgAssessedRecordId),
                            CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                            ApprovalId = Convert.ToInt32(Session["UserID"]),
                            ApprovalBy = Convert.ToString(Session["UserName"]),
                            ModuleId = Convert.ToInt32(LlbModuleID.Text),
                            RevdespId = Convert.ToInt32(Session["displayResdespID"].ToString()),
                            AgentId = Convert.ToInt64(Session["displayAgentId"].ToString()),
                            MinId = Convert.ToInt32(Session["displayMinID"].ToString())
                        };
                        var assessRepository = new AssessRepository();
                        var approvalDetailService = new ApprovalDetailService();
                        var akobapprovalDetail3 = approvalDetailService.AssessPayerReversalApprovalDetails(approvalDetail, Convert.ToInt32(avgAssessedRecordId), assessRepository);
                        if (akobapprovalDetail3 != null && akobapprovalDetail3.Status)
                        {
                            Session["Gudresponsemessage"] = akobapprovalDetail3.ErrMsg;
                            resultClass.StatusId = 1;
                            resultClass.StatusMessage = akobapprovalDetail3.ErrMsg;

                        }
                        else
                        {
                            LblMsg.Text = approvalDetail.ErrMsg;
                            LblMsg.Visible = true;
                            resultClass.StatusId = -1;
                            resultClass.StatusMessage = LblMsg.Text;
                            // The failure message is kept under "Badresponsemessage", while
                            // ShowPopupGud below reads "Gudresponsemessage".
                            Session["Badresponsemessage"] = resultClass.StatusMessage;
                        }
                    }
                    else
                    {
                        LblMsg.Visible = true;
                        LblMsg.Text = "Please make a valid selection.";
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                        resultClass.StatusId = -1;
                        resultClass.StatusMessage = LblMsg.Text;
                        return resultClass;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                var res = ex.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();
                log.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {res}");
                resultClass.StatusId = -1;
                resultClass.StatusMessage = ex.Message;
                isMyExcepErr = true;
            }
            if (isMyExcepErr)
            {
                Response.Redirect("~/Issues");
            }
            // This runs after the loop whether rows succeeded or failed. It needs
            // Session["Gudresponsemessage"] to be set, either here or by an earlier request. It
            // sits outside the try, so a missing key is not caught in this method.
            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
            LblGudMsg.Text = Session["Gudresponsemessage"].ToString();
            // The institution code is captured when the job is enqueued, and the push job is
            // queued even if some rows failed.
            BackgroundJob.Enqueue<ServiceScheduler>(x => x.PushPayaAssReversalOnline(Convert.ToInt32(Session["InstitutionCode"])));
            return resultClass;
        }


        /// <summary>
        /// An alternate disapproval pass that reads the "chkRow" checkbox and calls
        /// AssessPayerReversalDisApprovalDetails. The comment sent comes from
        /// Session["disapprovetext"], not from the row's reason box. The reason box only decides
        /// whether the row is sent. The loop returns at the first unchecked row.
        /// </summary>
        public void SelectedFalseRecords()
        {
            var isMyExcepErr = false;
            var totalcheckRows = 0;
            try
            {
                foreach (RepeaterItem item in rptAsstReversalApp.Items)
                {
                    var cb = (CheckBox)item.FindControl("chkRow");
                    if (cb.Checked)
                    {
                        totalcheckRows++;
                        if (cb != null)
                        {
                            var hiddenField = (HiddenField)item.FindControl("HiddenAssReposID");
                            var lblagentutin = (Label)item.FindControl("lblagentutin");
                            var lblrevlocid = (Label)item.FindControl("LblRevlocid");
                            var lblminId = (Label)item.FindControl("Lblminid");
                            var lblAgentId = (Label)item.FindControl("Lbldagentid");
                            var txtRate = (TextBox)item.FindControl("TxtReason");
                            Session["selectagentutin"] = lblagentutin.Text;
                            Session["displayResdespID"] = lblrevlocid.Text;
                            Session["displayMinID"] = lblminId.Text;
                            Session["displayAgentId"] = lblAgentId.Text;
                            var avgAssessedRecordId = hiddenField.Value;
                            if (string.IsNullOrWhiteSpace(txtRate.Text))
                            {
                                LblMsg.Text = "Please add a reason for disapproving respectively";
                                LblMsg.ForeColor = System.Drawing.Color.Red;
                                LblMsg.Visible = true;
                                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                lblBadMessage.Text = LblMsg.Text;
                                // Unlike GetSelectedFalseRecords, a blank reason here skips only
                                // this row, and the loop goes on to the next.
                                continue;
                            }
                            try
                            {
                                var approvalDetail = new ApprovalDetail
                                {
                                    CreatedBy = Convert.ToString(Session["CreatedBy"]),
                                    RecordApproveId = Convert.ToInt32(avgAssessedRecordId),
                                    CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                                    ApprovalId = Convert.ToInt32(Session["UserID"]),
                                    ApprovalBy = Convert.ToString(Session["UserName"]),
                                    ModuleId = Convert.ToInt32(LlbModuleID.Text),
                                    DisapproveComment = Convert.ToString(Session["disapprovetext"]),
                                    RevdespId = Convert.ToInt32(Session["displayResdespID"].ToString()),
                                    AgentId = Convert.ToInt32(Session["displayAgentId"].ToString()),
                                    MinId = Convert.ToInt32(Session["displayMinID"].ToString())
                                };
                                var assessRepository = new AssessRepository();
                                var approvalDetailService = new ApprovalDetailService();
                                var aaproveStatusByTaxoffice = approvalDetailService.AssessPayerReversalDisApprovalDetails(approvalDetail, Convert.ToInt32(avgAssessedRecordId), assessRepository);
                                if (aaproveStatusByTaxoffice != null && aaproveStatusByTaxoffice.Status == true)
                                {
                                    LblMsg.Text = aaproveStatusByTaxoffice.ErrMsg;
                                    LblMsg.Visible = true;
                                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                    lblBadMessage.Text = aaproveStatusByTaxoffice.ErrMsg;
                                    Session["Gudresponsemessage"] = aaproveStatusByTaxoffice.ErrMsg;
                                }
                                else
                                {
                                    LblMsg.Text = approvalDetail.ErrMsg;
                                    LblMsg.Visible = true;
                                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                    lblBadMessage.Text = LblMsg.Text;
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.Write(ex.Message);
                                var res = ex.Output();
                                var log = new LoggerConfiguration()
                                    .WriteTo.MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                                    .CreateLogger();
                                log.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {res}");
                                isMyExcepErr = true;
                            }

                            // The redirect is inside the loop, so the first row whose call throws
                            // ends the request, and the rows after it are not processed.
                            if (isMyExcepErr)
                            {
                                Response.Redirect("~/Issues");
                            }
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
                Console.Write(ex.Message);
                var res = ex.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();
                log.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {res}");
                isMyExcepErr = true;
            }
            if (isMyExcepErr)
            {
                Response.Redirect("~/Issues");
            }

            // The list is refreshed only when the loop ends without an early return.
            AssessPayerAppHarmList();
        }
    }
}
