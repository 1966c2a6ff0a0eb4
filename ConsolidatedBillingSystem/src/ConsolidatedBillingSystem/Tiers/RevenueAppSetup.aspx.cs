/*
 * Lists revenue setup description records awaiting approval for the session's MinID and
 * InstitutionCode and the module id held in LlbModuleID, and lets the user approve or disapprove
 * the checked rows. On the first request Page_Load binds the outer repeater through
 * RevSetUpDescpServices. Its ItemDataBound handler loads each row's detail lines by stored
 * procedure into a nested repeater and into the page-level update repeater. The approve and
 * disapprove buttons walk the checked rows, call ApprovalDetailService once per row and stop at
 * the first failure. Ids and amounts pass between steps through Session, and each method with a
 * try block logs exceptions through Serilog to the Logs table and then redirects to ~/Issues.
 */
using ConsolidatedBillingSystem.ErrorLog;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using Zaldetor.Core.Entity;
using Zaldetor.AppService.Apps;
using Zaldetor.DataAccess.Utils;
using Zaldetor.DataAccess.Entity;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Serilog;
using System.Linq;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RevenueAppSetup : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request lets a button postback rebuild the repeater items
            // from view state, so the posted checkbox and reason values are still there when the
            // click handlers read them; rebinding here would replace them.
            if (!IsPostBack)
            {
                RevDespSetupApprovalist();
                LblMsg.Visible = false;
                // A false return from the client-side Validate function cancels the disapproval
                // postback before the server handler runs.
                Btndisapprd.OnClientClick = "return Validate();";
            }

        }
        /// <summary>
        /// Fills the outer approval repeater. Any exception while building the filter, calling the
        /// service or binding is logged and then sends the user to the error page.
        /// </summary>
        private void RevDespSetupApprovalist()
        {
            var logsign = false;

            try
            {
                // Convert.ToInt32 turns a missing session value into 0, but an empty LlbModuleID
                // text throws FormatException, which lands in the catch below.
                var getPosting = new RevSetUpDescp
                {
                    MinId = Convert.ToInt32(Session["MinID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                    ModuleId = Convert.ToInt32(LlbModuleID.Text)

                };

                var svce = new RevSetUpDescpServices();
                var results = svce.RevenueSetUpDescription_ListApproval(getPosting, Convert.ToInt32(Session["UserID"]));

                // DataBind raises ItemDataBound once per row, and
                // rptVwRevDespSetUpApp_OnItemDataBound is written to handle it by loading that
                // row's detail lines.
                rptVwRevDespSetUpApp.DataSource = results;
                rptVwRevDespSetUpApp.DataBind();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                var issue = ex.Output();
                // A new SQL Server sink logger is built per failure, writing to the Logs table
                // through the Constants.Conn connection string.
                var logr = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(
                        connectionString: Constants.Conn,
                        tableName: "Logs")
                    .CreateLogger();
                logr.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {issue}");
                logsign = true;
            }
            // The redirect sits after the try block because Response.Redirect ends the response by
            // aborting the request, and that abort should not be caught by the catch above.
            if (logsign) Response.Redirect("~/Issues");
        }

        /// <summary>
        /// Approves every checked row of the outer repeater in order. If the service reports
        /// failure, the loop stops and shows the bad popup, so earlier rows stay approved and later
        /// checked rows are left untouched. The good popup is reached only when all checked rows
        /// succeed.
        /// </summary>
        public void GetSelectedTrueRecords()
        {
            var logsign = false;
            int cnt = 0;
            try
            {
                foreach (RepeaterItem rptItem in rptVwRevDespSetUpApp.Items)
                {
                    // The null check skips repeater items that have no cbSelect checkbox.
                    var cb = (CheckBox)rptItem.FindControl("cbSelect");
                    if (cb != null && cb.Checked)
                    {
                        cnt++;
                        var revdespId = (HiddenField)rptItem.FindControl("HiddenRevdespID");
                        var myRevdespId = revdespId.Value;
                        var reposLocId = (HiddenField)rptItem.FindControl("HiddenRevLocIdToEdit");
                        var myRevLocId = reposLocId.Value;
                        // Each checked row overwrites this session value and revenueIdForEdit, so
                        // only the last checked row's ids remain. For example, with checked rows
                        // carrying RevdespID 10 and then 30, the value ends as 30.
                        // UpdateRevenueLocationTable reads both values back.
                        Session["assReposId"] = Convert.ToInt32(myRevdespId);
                        var reveId = (HiddenField)rptItem.FindControl("HiddenRevenueID");
                        var myRevenueId = reveId.Value;
                        Session["revenueIdForEdit"] = Convert.ToInt32(myRevenueId);

                        // An empty HiddenRevLocIdToEdit value makes Convert.ToInt64 throw
                        // FormatException, which is logged and ends in the redirect.
                        var apd = new ApprovalDetail
                        {
                            CreatedBy = Convert.ToString(Session["CreatedBy"]),
                            RecordApproveId = Convert.ToInt32(myRevdespId),
                            CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                            ApprovalId = Convert.ToInt32(Session["UserID"]),
                            ApprovalBy = Convert.ToString(Session["UserName"]),
                            ModuleId = Convert.ToInt32(LlbModuleID.Text),
                            RecordEditedRevLocId = Convert.ToInt64(myRevLocId)
                        };
                        var deployRevSetup = new RevSetUpDescp();
                        var sRevenueApp = new ApprovalDetailService();
                        var retmessage = sRevenueApp.RevDespSetupApprovalDetails(apd
                            , Convert.ToInt32(myRevdespId)
                            , deployRevSetup);

                        // A true Status keeps the loop going, and the label then holds the message
                        // of the latest approved row.
                        if (retmessage != null && retmessage.Status)
                        {
                            LblMsg.Text = retmessage.ErrMsg;
                            LblMsg.Visible = true;
                        }
                        else
                        {
                            if (retmessage != null) LblMsg.Text = retmessage.ErrMsg;
                            Session["responsemessage"] = retmessage.ErrMsg;
                            LblMsg.Visible = true;
                            // The bad popup reads its text from lblBadMessage, so that label is
                            // set to the same message as LblMsg before the method returns.
                            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            return;
                        }
                    }
                }
                // cnt counts the checked rows seen. Zero means the user pressed the button with
                // nothing selected.
                if (cnt == 0)
                {

                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    return;
                }

            }
            catch (Exception ex)
            {
                var issue = ex.Output();
                var logr = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(
                        connectionString: Constants.Conn,
                        tableName: "Logs")
                    .CreateLogger();
                logr.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {issue}");
                logsign = true;
            }
            if (logsign) Response.Redirect("~/Issues");
            // This line is reached only when every checked row succeeded, because both failure
            // branches return and the redirect ends the response.
            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true);
            LblGudMsg.Text = LblMsg.Text;
        }
        /// <summary>
        /// Sends each detail row of the update repeater to usp_UpdateRevenueReversalTbl, using the
        /// RevdespID and RevenueID that the approval loop left in Session. StatusId and LblMsg are
        /// overwritten on every row, so the returned status reflects the last row processed. For
        /// example, if one row returns a count of 1 and a later row returns 0, the result is -1.
        /// With no rows, the MessageClass is returned as constructed.
        /// </summary>
        private MessageClass UpdateRevenueLocationTable()
        {
            var mymessmsclss = new MessageClass();
            var logsign = false;
            var myvalue = string.Empty;

            try
            {
                foreach (RepeaterItem rptItem in rptVwRevDespSetUpAppDetailsForUpdate.Items)
                {
                    // The connection is opened again on each iteration, before the row's hidden
                    // fields are read.
                    MyOwnDBUtility.DbConnection.OpenConnection();
                    var minId = Convert.ToInt32(Session["MinID"]).ToString();
                    var instcode = Convert.ToInt32(Session["InstitutionCode"]);
                    var newAmount = (HiddenField)rptItem.FindControl("HiddenNewAmount");
                    var amount = newAmount.Value;
                    Session["amount"] = amount;
                    var revLocID = (HiddenField)rptItem.FindControl("HiddenRevLocID");
                    var revlcid = revLocID.Value;
                        // A row missing either its location id or its new amount is not sent to
                        // the procedure and counts as a success.
                        if (revLocID.Value == "" || newAmount.Value == "")
                        {
                            mymessmsclss.StatusId = 1;
                            LblMsg.Text = "Record approved successfully";
                            Session["Gudresponsemessage"] = LblMsg.Text;
                        }
                    else
                            {
                                var sqlquery = new SqlCommand("[usp_UpdateRevenueReversalTbl]", MyOwnDBUtility.DbConnection.Con)
                                {
                                    CommandType = CommandType.StoredProcedure,
                                };

                                    sqlquery.Parameters.AddWithValue("@RevdespID", Convert.ToInt32(Session["assReposId"].ToString()));
                                    sqlquery.Parameters.AddWithValue("@RevenueID", Convert.ToInt32(Session["revenueIdForEdit"].ToString()));
                                    // The amount comes back from the session value set a few lines
                                    // above from this row, converted to decimal and then passed as
                                    // text.
                                    sqlquery.Parameters.AddWithValue("@Amount", $@"{Convert.ToDecimal(Session["amount"])}");
                                    sqlquery.Parameters.AddWithValue("@MinID",minId);
                                    sqlquery.Parameters.AddWithValue("@InstitutionCode", instcode);
                                    sqlquery.Parameters.AddWithValue("@RevLocID", Convert.ToInt32(revlcid));
                                    // When no user name is in the session, an empty string is
                                    // passed instead of null.
                                    sqlquery.Parameters.AddWithValue("@CreatedBy", Session["UserName"]?.ToString() ?? "");
                                    // Variable-length output parameters need an explicit size,
                                    // here 500 characters, for the message the procedure writes
                                    // back.
                                    sqlquery.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                                    sqlquery.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                                    sqlquery.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                                    sqlquery.Parameters["@ErrID"].Direction = ParameterDirection.Output;

                                    var insertval = StoreProcedureHandler.ExecuteSqlCommand(sqlquery, Constants.Conn);
                                    // The output message is read after execution. A DBNull value
                                    // here would make the string cast throw, and the catch below
                                    // would handle it.
                                    myvalue = (string)sqlquery.Parameters["@ErrMsg"].Value;
                                    LblMsg.Text = myvalue;

                                    Console.WriteLine(insertval);
                                    // A positive count from ExecuteSqlCommand marks success and
                                    // shows the procedure's own message. Anything else is reported
                                    // as a network error.
                                    if (insertval > 0)
                                    {
                                        mymessmsclss.StatusId = 1;
                                        LblMsg.Text = myvalue;
                                        Session["Gudresponsemessage"] = LblMsg.Text;
                                    }
                                    else
                                    {
                                        mymessmsclss.StatusId = -1;
                                        LblMsg.Text = "Network error please try again";
                                        Session["badresponsemessage"] = LblMsg.Text;
                                    }
                            }
                }
            }
            catch (Exception ex)
            {
                var issue = ex.Output();
                var logr = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(
                        connectionString: Constants.Conn,
                        tableName: "Logs")
                    .CreateLogger();
                logr.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {issue}");
                logsign = true;
            }
            if (logsign) Response.Redirect("~/Issues");
            return mymessmsclss;
        }

        protected void Btnapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedTrueRecords();
        }

        /// <summary>
        /// Disapproves the checked rows in order, with the same stop-at-first-failure rule as the
        /// approval loop. Each checked row also needs a non-blank reason in TxtReason.
        /// </summary>
        public void GetSelectedFalseRecords()
        {
            var logsign = false;
            int cnt = 0;
            try
            {
                foreach (RepeaterItem rptItem in rptVwRevDespSetUpApp.Items)
                {
                    var cb = (CheckBox)rptItem.FindControl("cbSelect");
                    if (cb != null && cb.Checked)
                    {
                        cnt++;
                        var revId = (HiddenField)rptItem.FindControl("HiddenRevdespID");
                        var myRevId = revId.Value;
                        Session["assReposId"] = Convert.ToInt32(myRevId);
                        var reStatus = (TextBox)rptItem.FindControl("TxtReason");
                        // Whitespace-only text counts as missing. The first checked row without a
                        // reason stops the loop, and rows before it have already been disapproved.
                        if (string.IsNullOrWhiteSpace(reStatus.Text))
                        {
                            LblMsg.Text = "Please add a reason for disapproving respectively";
                            LblMsg.ForeColor = System.Drawing.Color.Red;
                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            return;
                        }
                        else
                        {
                            var apd = new ApprovalDetail
                            {
                                CreatedBy = Convert.ToString(Session["CreatedBy"]),
                                RecordApproveId = Convert.ToInt32(myRevId),
                                CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                                ApprovalId = Convert.ToInt32(Session["UserID"]),
                                ApprovalBy = Convert.ToString(Session["UserName"]),
                                ModuleId = Convert.ToInt32(LlbModuleID.Text)
                            };
                            var deploysetup = new RevSetUpDescp();
                            var sRevenueApp = new ApprovalDetailService();
                            var retmessage = sRevenueApp.RevDespSetupDisApprovalDetails(apd, Convert.ToInt32(myRevId), deploysetup);
                            // A true Status moves on to the next checked row. Otherwise the
                            // service message, if any, goes to the bad popup and the method
                            // returns.
                            if (retmessage != null && retmessage.Status)
                            {
                                LblMsg.Text = retmessage.ErrMsg;
                                LblMsg.Visible = true;
                            }
                            else
                            {
                                if (retmessage != null) LblMsg.Text = retmessage.ErrMsg;
                                LblMsg.Visible = true;
                                ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                                lblBadMessage.Text = LblMsg.Text;
                                return;
                            }
                        }
                    }
                }
                if (cnt == 0)
                {

                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    return;
                }

            }
            catch (Exception ex)
            {
                var issue = ex.Output();
                var logr = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(
                        connectionString: Constants.Conn,
                        tableName: "Logs")
                    .CreateLogger();
                logr.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {issue}");
                logsign = true;
            }
            // As in the approval path, the good popup shows only after every checked row
            // succeeded, with the message of the last one.
            if (logsign) Response.Redirect("~/Issues");
            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true);
            LblGudMsg.Text = LblMsg.Text;
        }

        protected void Btndisapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedFalseRecords();
        }

        /// <summary>
        /// Runs for each outer repeater item during DataBind and loads that record's detail lines.
        /// </summary>
        protected void rptVwRevDespSetUpApp_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            var logsign = false;
            try
            {
                // Header, footer and separator items carry no hidden fields, so only data rows are
                // processed.
                if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem) return;
                var myRevDesID = (e.Item.FindControl("HiddenRevdespID") as HiddenField).Value;
                var antivRepeater = (e.Item.FindControl("rptVwRevDespSetUpAppDetails") as Repeater);
                // These labels get the same session values on every row, so binding several rows
                // just rewrites them.
                lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
                LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
                // The command has no connection of its own. SqlSelect receives the connection
                // string separately.
                var query = new SqlCommand("[usp_RevSetDespAppCatSubDetails]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                query.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                query.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                query.Parameters.AddWithValue("@UserID", Convert.ToString(Session["UserID"]));
                // The row's HiddenRevdespID value is sent as @RevenueID.
                query.Parameters.AddWithValue("@RevenueID", Convert.ToInt32(myRevDesID));
                query.Parameters.AddWithValue("@ModuleID", Convert.ToInt32(LlbModuleID.Text));

                var desp = StoreProcedureHandler.SqlSelect(query, Constants.Conn);
                Console.WriteLine(desp);
                if (desp.Rows.Count > 0)
                {
                    antivRepeater.DataSource = desp;
                    antivRepeater.DataBind();

                    //Get Total of updated result
                    var itemIvt = from row in desp.AsEnumerable()
                                  select row.Field<decimal>("Amount");
                    decimal sum = itemIvt.Sum(); //get the sum

                    // The page-level update repeater is rebound on every row, so after the full
                    // bind it holds only the details of the last row that had any. For example,
                    // with rows of 3 and then 2 detail lines, it ends with the 2 lines.
                    rptVwRevDespSetUpAppDetailsForUpdate.DataSource = desp;
                    rptVwRevDespSetUpAppDetailsForUpdate.DataBind();
                }
                else
                {
                    // With no detail rows, the nested repeater stays unbound and the message label
                    // is shown.
                    LblMsg.Text = "No Record Found, please try again";
                    LblMsg.Visible = true;
                }
            }
            catch (Exception ss)
            {
                Console.WriteLine(ss.Message);
                var issue = ss.Output();
                var logr = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(
                        connectionString: Constants.Conn,
                        tableName: "Logs")
                    .CreateLogger();
                logr.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {issue}");
                logsign = true;
            }
            if (logsign) Response.Redirect("~/Issues");
        }
    }
}
