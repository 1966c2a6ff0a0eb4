/*
 * Lets a user pick a tax year and a payer, shows that payer's assessment rows, and submits a
 * reversal request through one of two stored procedures chosen by the request type. On first load
 * the institution code is read from session and the tax-year list is bound and locked to the
 * newest year; binding it also loads the payer list. Choosing a payer runs two AssessRepository
 * lookups for a pending or finished reversal, and only when neither matches does it bind the
 * assessment and show Save. Save sends the ID, reference and amount that this binding copied into
 * hidden labels, so a payer must be chosen first. Failures are logged to a "Logs" table and
 * redirect to ~/Issues.
 */
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ConsolidatedBillingSystem.ErrorLog;
using Hangfire;
using Serilog;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RevisedPayerAssmt : System.Web.UI.Page
    {
        /// <summary>
        /// One connection for the page instance; BindPayerAssess and BtnSave_Click open it on
        /// demand and close it in their finally blocks, while the other queries go through
        /// StoreProcedureHandler.SqlSelect with Constants.Conn.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(
            ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

        public SqlDataReader Dr;
        public DataSet Ds;
        public DataTable Dt = new DataTable();
        /// <summary>
        /// Adapter whose SelectCommand is replaced on each BindPayerAssess call.
        /// </summary>
        public SqlDataAdapter Sdp = new SqlDataAdapter();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs on the first request only; on postbacks the lists keep their bound items
            // and selections from view state, and rebinding here would reset the chosen year and
            // payer.
            if (!IsPostBack)
            {
                lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);

                // Binding the years also loads the payer list, through
                // DdlTaxYear_SelectedIndexChanged.
                BindTaxYear();

                // The message and both buttons start hidden; the payer checks and the save outcome
                // show them later.
                LblMsg.Visible = false;
                BtnSave.Visible = false;
                Btnreset.Visible = false;
                ReversalPanel.EnableViewState = false;
            }

            // Runs on every request; the label keeps the value set on first load through view
            // state, so this redirects when the session held no institution code at that point.
            if (string.IsNullOrEmpty(lbl_InstitutionCode.Text)) Response.Redirect("Default.aspx");
        }

        private void BindTaxYear()
        {
            var goToErrorPage = false;
            try
            {
                // Years come back newest first, so index 0, selected below, is the latest year.
                var cmd1 = new SqlCommand("SELECT DISTINCT TaxYearID, Year FROM dbo.TaxYear ORDER BY year desc");
                var dt2 = StoreProcedureHandler.SqlSelect(cmd1, Constants.Conn);

                DdlTaxYear.DataSource = dt2;
                DdlTaxYear.DataTextField = "Year";
                DdlTaxYear.DataValueField = "TaxYearID";
                DdlTaxYear.DataBind();
                DdlTaxYear.SelectedIndex = 0;

                // Setting SelectedIndex in code raises no change event, so the handler is called
                // directly with null arguments to load the payers for that year.
                DdlTaxYear_SelectedIndexChanged(null, null);

                // Disabling the list keeps the user on the newest year.
                DdlTaxYear.Enabled = false;
            }
            catch (Exception ex)
            {
                // A new Serilog logger that writes to the "Logs" table is built for each failure;
                // every catch block in this class does the same.
                var log1 = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log1.Fatal("Method:BindTaxYear, Page: RevisedPayerAssmt - thrown an error - " + ex.Message);
                goToErrorPage = true;
            }

            // The redirect sits outside the try because Response.Redirect ends the request by
            // throwing, which the catch would otherwise log as a failure.
            if (goToErrorPage) Response.Redirect("~/Issues");
        }

        private void BindPayerAssess()
        {
            var goToErrorPage = false;
            // Convert.ToInt32 turns a missing session value into 0, so absent values are sent as 0
            // instead of failing here.
            var instId = Convert.ToInt32(Session["InstitutionCode"]);
            var minId = Convert.ToInt32(Session["MinID"]);
            try
            {
                var dt = new DataTable();

                // Opened only when closed, since the same _con is shared with BtnSave_Click.
                if (_con.State == ConnectionState.Closed)
                    _con.Open();
                var cmd = new SqlCommand("[usp_RevisedPayerAssmt_List]", _con)
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.Add(new SqlParameter("@InstitutionCode", instId));
                cmd.Parameters.Add(new SqlParameter("@MinID", minId));
                // The year is passed as the list's string value, and the parameter type is
                // inferred from that string.
                cmd.Parameters.Add(new SqlParameter("@TaxYearID", DdlTaxYear.SelectedValue));
                cmd.Connection = _con;
                Sdp.SelectCommand = cmd;

                // Fill returns the number of rows loaded; here it serves only as a count that
                // decides whether the payer list is bound.
                var rtVal = Sdp.Fill(dt);

                cmd.Dispose();

                if (rtVal > 0)
                {
                    // The procedure's result must carry AgentName and AgentID columns for this
                    // binding.
                    DdlTaxAgent.DataSource = cmd.ExecuteReader();
                    DdlTaxAgent.DataTextField = "AgentName";
                    DdlTaxAgent.DataValueField = "AgentID";
                    DdlTaxAgent.DataBind();
                    // The placeholder has no explicit value, so its value falls back to this text,
                    // which long.TryParse in the later handlers turns into 0.
                    DdlTaxAgent.Items.Insert(0, new ListItem("-- Select Tax Payer --"));
                }
                else
                {
                    // With zero rows the payer list is not rebound, and this message is shown
                    // instead.
                    LblMsg.Visible = true;
                    LblMsg.Text = "There are no available Tax Payer (s)";
                }
            }
            catch (Exception ex)
            {
                var log1 = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log1.Fatal("Method:BindPayerAssess, Page: RevisedPayerAssmt - thrown an error - " + ex.Message);

                LblMsg.Text = "Oh! We are sorry; Something went wrong, please Reset the page";
                LblMsg.Visible = true;
                goToErrorPage = true;
            }
            finally
            {
                // The finally runs on both paths and before the redirect below, so the shared
                // connection is left closed.
                if (_con.State == ConnectionState.Open)
                    _con.Close();
            }

            if (goToErrorPage) Response.Redirect("~/Issues");
        }

        private MessageClass BindPayerAssessSelected()
        {
            var outMessageClass = new MessageClass();
            var goToErrorPage = false;
            // The parse results are not checked; an unparsable value leaves agentId or taxYearId
            // at 0, and that 0 is sent to the procedure.
            var parseAgentId = long.TryParse(DdlTaxAgent.SelectedValue, out var agentId);

            var parseTaxYearId = int.TryParse(DdlTaxYear.SelectedValue, out var taxYearId);
            var instId = Convert.ToInt32(Session["InstitutionCode"]);
            var minId = Convert.ToInt32(Session["MinID"]);
            try
            {
                var cmd = new SqlCommand("[usp_RevisedPayerAssmt_Selected]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.Add(new SqlParameter("@InstitutionCode", instId));
                cmd.Parameters.Add(new SqlParameter("@MinID", minId));
                cmd.Parameters.Add(new SqlParameter("@TaxYearID", taxYearId));
                cmd.Parameters.Add(new SqlParameter("@AgentID", agentId));

                // The command carries no connection; SqlSelect runs it against Constants.Conn.
                var mDt = StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
                if (mDt != null && mDt.Rows.Count > 0)
                {
                    // One table feeds both controls: the grid's per-row labels are read below, and
                    // the repeater shows the rows.
                    PayerAssReversal.DataSource = mDt;
                    PayerAssReversal.DataBind();

                    RptPayerAssReversal.DataSource = mDt;
                    RptPayerAssReversal.DataBind();

                    BtnSave.Visible = true;

                    // Field<decimal> throws when OutStandingLiabilities is null or not decimal,
                    // which lands in the catch and redirects. Rows of 1500.00 and 250.50 sum to
                    // 1750.50, shown as "1,750.50" under N2 in the current culture. The repeater's
                    // last control must contain a lblunpaid label in its first child.
                    var unpaidCombine = mDt.AsEnumerable().Sum(row => row.Field<decimal>("OutStandingLiabilities"));
                    ((Label)RptPayerAssReversal.Controls[RptPayerAssReversal.Controls.Count - 1]
                        .Controls[0]
                        .FindControl("lblunpaid")).Text = unpaidCombine.ToString("N2");

                    //GET Selected Amount from data
                    foreach (GridViewRow Rosw in PayerAssReversal.Rows)
                    {
                        // Each pass overwrites the hidden labels, so with several rows the last
                        // grid row's ID, reference and amount are the ones BtnSave_Click sends.
                        var lblAssReposID = ((Label)Rosw.FindControl("Lbl_AssReposID"));
                        Session["AssReposID"] = lblAssReposID;
                        LblAssReposID.Text = Convert.ToString(lblAssReposID.Text);
                        var lblRevenueRefNo = ((Label)Rosw.FindControl("LblRevenueRefNo"));
                        Session["RevenueRefNo"] = lblRevenueRefNo;
                        LblAsstRefNos.Text = Convert.ToString(lblRevenueRefNo.Text);
                        var lblSelectedAmt = ((Label)Rosw.FindControl("lblSelectedAmt"));
                        Session["SelectedAmt"] = lblSelectedAmt;
                        lblSelectedAmount.Text = Convert.ToString(lblSelectedAmt.Text);
                    }

                    // StatusId 1 is what CheckasspayaAwaitingReversal uses to show Save.
                    outMessageClass.StatusId = 1;
                }
                else
                {
                    // Binding null clears the rows left from an earlier payer, and StatusId -1
                    // keeps Save hidden.
                    PayerAssReversal.DataSource = null;
                    PayerAssReversal.DataBind();
                    RptPayerAssReversal.DataSource = null;
                    RptPayerAssReversal.DataBind();
                    BtnSave.Visible = false;
                    outMessageClass.StatusId = -1;
                }
            }
            catch (Exception ex)
            {
                var log1 = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log1.Fatal("Method:BindPayerAssessSelected, Page: RevisedPayerAssmt.aspx - thrown an error - " +
                           ex.Message);
                goToErrorPage = true;
            }

            if (goToErrorPage) Response.Redirect("~/Issues");

            return outMessageClass;
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            var goToErrorPage = false;

            // The checks run in order (reason, year, payer, request type); the first failure shows
            // its text in the ShowPopupBad popup and returns before any database work.
            if (string.IsNullOrWhiteSpace(TxtReason.Text))
            {
                LblMsg.Text = "Please add reason for reversal";
                LblMsg.ForeColor = Color.Red;
                LblMsg.Visible = true;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = LblMsg.Text;
                return;
            }

            if (DdlTaxYear.SelectedItem == null || string.IsNullOrWhiteSpace(DdlTaxYear.SelectedValue))
            {
                LblMsg.Text = "Please select a valid tax year";
                LblMsg.ForeColor = Color.Red;
                LblMsg.Visible = true;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = LblMsg.Text;
                return;
            }

            if (DdlTaxAgent.SelectedItem == null || string.IsNullOrWhiteSpace(DdlTaxAgent.SelectedValue))
            {
                LblMsg.Text = "Please select a valid payer";
                LblMsg.ForeColor = Color.Red;
                LblMsg.Visible = true;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = LblMsg.Text;
                return;
            }

            // Value picks the branch below ("1" or "2"), and Text is sent to the procedure as the
            // type's label.
            var requestTypeVal = RequestType.Items[RequestType.SelectedIndex].Value;
            var requestType = RequestType.Items[RequestType.SelectedIndex].Text;

            if (string.IsNullOrWhiteSpace(requestTypeVal.ToString()) ||
                string.IsNullOrWhiteSpace(requestType.ToString()))
            {
                LblMsg.Text = "Please select a valid request type";
                LblMsg.ForeColor = Color.Red;
                LblMsg.Visible = true;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = LblMsg.Text;
                return;
            }

            // As in BindPayerAssessSelected, a failed parse leaves 0 in agentId or taxYearId.
            var parseAgentId = long.TryParse(DdlTaxAgent.SelectedValue, out var agentId);
            var parseTaxYearId = int.TryParse(DdlTaxYear.SelectedValue, out var taxYearId);
            var instId = Convert.ToInt32(Session["InstitutionCode"]);
            var minId = Convert.ToInt64(Session["MinID"]);
            try
            {
                //Revise Payer for all Previous
                if ((requestTypeVal != null) && (requestTypeVal == "1"))
                {
                    var dt = new DataTable();
                    if (_con.State == ConnectionState.Closed)
                        _con.Open();
                    var cmd = new SqlCommand("[usp_RevisedPayerAssmtForAllPreviousAssessment]", _con)
                    {
                        CommandType = CommandType.StoredProcedure
                    };
                    cmd.Parameters.Add(new SqlParameter("@AgentID", agentId));
                    cmd.Parameters.Add(new SqlParameter("@InstitutionCode", instId));
                    cmd.Parameters.Add(new SqlParameter("@MinID", minId));
                    // Both the shown year text and its list value are sent.
                    cmd.Parameters.Add(new SqlParameter("@TaxYear", DdlTaxYear.SelectedItem.Text));
                    cmd.Parameters.Add(new SqlParameter("@TaxYearID", taxYearId));
                    // These three values come from the hidden labels filled by
                    // BindPayerAssessSelected.
                    cmd.Parameters.Add(new SqlParameter("@AssReposID", LblAssReposID.Text));
                    cmd.Parameters.Add(new SqlParameter("@RevenueRefNo", LblAsstRefNos.Text));
                    // Convert.ToDecimal throws a FormatException on an empty or non-numeric label;
                    // the catch logs it and redirects.
                    cmd.Parameters.Add(new SqlParameter("@AmountPaid", Convert.ToDecimal(lblSelectedAmount.Text)));
                    cmd.Parameters.Add(new SqlParameter("@Createdby", Convert.ToString((Session["UserName"]))));
                    cmd.Parameters.Add(new SqlParameter("@ReversalComment", TxtReason.Text));
                    cmd.Parameters.Add(new SqlParameter("@ReversalTypeId", Convert.ToInt32(requestTypeVal)));
                    cmd.Parameters.Add(new SqlParameter("@ReversalType", requestType));
                    cmd.Connection = _con;

                    // ExecuteNonQuery returns the rows the procedure reports as affected, or -1
                    // when it sets NOCOUNT on; any result of 0 or less takes the "Pending
                    // Approval" path.
                    var resul = cmd.ExecuteNonQuery();
                    if (resul > 0)
                    {
                        LblMsg.Text =
                            "Payer Assessment Revised Successful; when approved you can re-assess from the Re-Assess Payer";
                        LblMsg.Visible = true;
                        LblMsg.ForeColor = Color.Red;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                        LblGudMsg.Text = LblMsg.Text;
                        // The success text is also kept in session under Gudresponsemessage.
                        Session["Gudresponsemessage"] = LblMsg.Text;
                        // Rebinding resets the year to the newest one and reloads the payer list,
                        // so the payer selection is dropped; Save and the repeater are then
                        // cleared.
                        BindTaxYear();
                        reservaldisabled.Enabled = false;
                        TxtReason.Text = string.Empty;
                        BtnSave.Visible = false;

                        RptPayerAssReversal.DataSource = null;
                        RptPayerAssReversal.DataBind();
                    }
                    else
                    {
                        LblMsg.Text = "Payer Assessment Reversal Pending Approval";
                        LblMsg.Visible = true;
                        LblMsg.ForeColor = Color.Red;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                    }
                }
                //Revise Payer for Selected Previous
                else if ((requestTypeVal != null) && (requestTypeVal == "2"))
                {
                    var dt = new DataTable();
                    if (_con.State == ConnectionState.Closed)
                        _con.Open();
                    var cmd = new SqlCommand("[usp_RevisedPayerAssmt_Done]", _con)
                    {
                        CommandType = CommandType.StoredProcedure
                    };
                    cmd.Parameters.Add(new SqlParameter("@AgentID", agentId));
                    cmd.Parameters.Add(new SqlParameter("@InstitutionCode", instId));
                    cmd.Parameters.Add(new SqlParameter("@MinID", minId));
                    cmd.Parameters.Add(new SqlParameter("@TaxYear", DdlTaxYear.SelectedItem.Text));
                    cmd.Parameters.Add(new SqlParameter("@TaxYearID", taxYearId));
                    cmd.Parameters.Add(new SqlParameter("@AssReposID", LblAssReposID.Text));
                    cmd.Parameters.Add(new SqlParameter("@RevenueRefNo", LblAsstRefNos.Text));
                    cmd.Parameters.Add(new SqlParameter("@AmountPaid", Convert.ToDecimal(lblSelectedAmount.Text)));
                    cmd.Parameters.Add(new SqlParameter("@Createdby", Convert.ToString((Session["UserName"]))));
                    cmd.Parameters.Add(new SqlParameter("@ReversalComment", TxtReason.Text));
                    // Same inputs as the first branch, but the type goes in as @requestTypeVal and
                    // @requestType, names this procedure must declare.
                    cmd.Parameters.Add(new SqlParameter("@requestTypeVal", Convert.ToInt32(requestTypeVal)));
                    cmd.Parameters.Add(new SqlParameter("@requestType", requestType));

                    cmd.Connection = _con;

                    // Same rule as the first branch: a result of 0 or less shows the pending
                    // message.
                    var res = cmd.ExecuteNonQuery();
                    if (res > 0)
                    {
                        LblMsg.Text =
                            "Payer Assessment Revised Successful; when approved you will re-assess the payer from Fresh Assessment Page";
                        LblMsg.Visible = true;
                        LblMsg.ForeColor = Color.Red;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                        LblGudMsg.Text = LblMsg.Text;
                        Session["Gudresponsemessage"] = LblMsg.Text;
                        BindTaxYear();
                        reservaldisabled.Enabled = false;
                        TxtReason.Text = string.Empty;
                        BtnSave.Visible = false;

                        RptPayerAssReversal.DataSource = null;
                        RptPayerAssReversal.DataBind();
                    }
                    else
                    {
                        LblMsg.Text = "Payer Assessment Reversal Pending Approval";
                        LblMsg.Visible = true;
                        LblMsg.ForeColor = Color.Red;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                    }
                }
            }
            catch (Exception exception)
            {
                // Hangfire evaluates the call's arguments when the job is created, so the request
                // URL is read now, while HttpContext.Current still exists.
                BackgroundJob.Enqueue(() =>
                    ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString()));
                var log1 = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log1.Fatal("Method:BtnSave_Click; Page: RevisedPayerAssmt - thrown an error - " + exception.Message);
                Console.WriteLine(exception);
                goToErrorPage = true;
            }
            finally
            {
                // Closes the shared connection before the redirect below, on both success and
                // failure.
                if (_con.State == ConnectionState.Open)
                    _con.Close();
            }

            if (goToErrorPage) Response.Redirect("~/Issues");
        }
        
        protected void DdlTaxAgent_SelectedIndexChanged(object sender, EventArgs e)
        {
            var outMsgClass = new MessageClass();
            // The check either shows a blocking message or binds the assessment; its result's
            // IsSuccessful flag then decides whether ReversalPanel keeps view state.
            outMsgClass = CheckasspayaAwaitingReversal();
            if (outMsgClass.IsSuccessful)
            {
                ReversalPanel.EnableViewState = true;
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Called both on a real list change and directly from BindTaxYear with null arguments.
        /// </summary>
        protected void DdlTaxYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindPayerAssess();
            // This runs after BindPayerAssess, so any message that method just set is hidden
            // again.
            LblMsg.Visible = false;
            DdlTaxAgent.Enabled = true;
            System.Threading.Thread.Sleep(10);
        }

        private MessageClass CheckasspayaAwaitingReversal()
        {
            var mC = new MessageClass();
            var minId = Convert.ToInt32(Session["MinID"]);
            var goToErrorPage = false;
            try
            {
                //Assessed but Reversal has been Request
                var cmd = new SqlCommand("SELECT TOP 1 AgentID FROM AssessRepository where AgentID = @AgentID"
                                         + " AND TaxYearID = @TaxYearID AND MinID = @MinID"
                                         + " AND InstitutionCode = @InstitutionCode"
                                         + " AND IsDeleted = 1 AND ReversalRequest = 1");
                // The agent ID is sent as the list's string value; the year is converted to int
                // and throws if the value is not numeric.
                cmd.Parameters.Add(new SqlParameter("@AgentID", DdlTaxAgent.SelectedValue));
                cmd.Parameters.Add(new SqlParameter("@TaxYearID", Convert.ToInt32(DdlTaxYear.SelectedValue)));
                cmd.Parameters.Add(new SqlParameter("@MinID", minId));
                cmd.Parameters.Add(new SqlParameter("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"])));
                // First check: a row marked IsDeleted with ReversalRequest set means a reversal is
                // awaiting approval, which blocks a new request.
                var dt = StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    LblMsg.Text =
                        "Tax Payer already assessed but reversed, thus; Awaiting reversal approval. Contact your 'Checker'. If otherwise contact the administrator";
                    LblMsg.Visible = true;
                    // Save is both disabled and hidden, and Reset is shown as the way out.
                    BtnSave.Enabled = false;
                    BtnSave.Visible = false;
                    Btnreset.Visible = true;

                    // StatusId -1 with the message text is returned to the caller.
                    mC.StatusId = -1;
                    mC.StatusMessage = LblMsg.Text;

                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = mC.StatusMessage;

                    UpdatePanel4.EnableViewState = true;
                }
                else
                {
                    //Assessed but Reversed
                    var cmd1 = new SqlCommand("SELECT TOP 1 AgentID FROM AssessRepository where AgentID = @AgentID"
                                              + " AND TaxYearID = @TaxYearID AND MinID = @MinID"
                                              + " AND InstitutionCode = @InstitutionCode"
                                              + " AND IsDeleted = 1 AND IsReversed = 1");
                    cmd1.Parameters.Add(new SqlParameter("@AgentID", DdlTaxAgent.SelectedValue));
                    cmd1.Parameters.Add(new SqlParameter("@TaxYearID", Convert.ToInt32(DdlTaxYear.SelectedValue)));
                    cmd1.Parameters.Add(new SqlParameter("@MinID", minId));
                    cmd1.Parameters.Add(new SqlParameter("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"])));
                    // Reached only when the first check found nothing; a row marked IsDeleted and
                    // IsReversed means the payer must be re-assessed before a new request.
                    var dt1 = StoreProcedureHandler.SqlSelect(cmd1, Constants.Conn);
                    if ((dt1 != null) && (dt1.Rows.Count > 0))
                    {
                        LblMsg.Text =
                            "Tax Payer already assessed but reversed, thus; Kindly re-assess to proceed. If otherwise contact the administrator";
                        LblMsg.Visible = true;
                        BtnSave.Enabled = false;
                        BtnSave.Visible = false;
                        Btnreset.Visible = true;
                        mC.StatusId = -1;
                        mC.StatusMessage = LblMsg.Text;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = mC.StatusMessage;

                        UpdatePanel4.EnableViewState = true;
                    }
                    else
                    {
                        // Neither flag matched, so the assessment rows are bound, and mC now holds
                        // that method's result.
                        mC = BindPayerAssessSelected();
                        LblMsg.Visible = false;
                        // Save is shown here only when BindPayerAssessSelected found rows.
                        BtnSave.Visible = mC.StatusId == 1;
                    }
                }
            }
            catch (Exception exception)
            {
                // Same failure handling as in BtnSave_Click: a mail job is queued, the error is
                // logged to the "Logs" table, and the page redirects.
                BackgroundJob.Enqueue(() =>
                    ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString()));
                var log1 = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log1.Fatal("Method:CheckasspayaAwaitingReversal, Page: RevisedPayerAssmt - thrown an error - " +
                           exception.Message);
                Console.WriteLine(exception.Message);
                goToErrorPage = true;
                // mC records the failure, but the redirect below ends the request before it is
                // returned.
                mC.StatusMessage = exception.Message;
                mC.StatusId = -1;
            }

            if (goToErrorPage) Response.Redirect("~/Issues");

            return mC;
        }


        /// <summary>
        /// Resets by redirecting rather than clearing each control here.
        /// </summary>
        protected void Btnreset_OnClick(object sender, EventArgs e)
        {
            Response.Redirect("~/RevisedAssPayer");
        }
    }
}
