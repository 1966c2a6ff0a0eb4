/*
 * Lists the revenue setup records of a payer chosen for the session MinID and lets the user open
 * one record for modification or deletion. Page_Load binds the payer list and reselects a payer
 * remembered in Session["selcetedAssedPayaSession"]. The repeater's EditRow command loads one
 * record into the edit panel through a chain of cascading dropdown binds. Saving runs
 * Checkrevenue, which rejects duplicate combinations, then DeletePreviousRecord, GetCurrentYearId
 * and UpdateSetupPayer in that order, while BtnDelete goes to DeleteRecord. State passes between
 * postbacks through Session keys, hidden fields and label text, and most caught failures are
 * logged to the Logs table before a redirect to ~/Issues.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Serilog;
using Constants = Zaldetor.DataAccess.Utils.Constants;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace
    ConsolidatedBillingSystem.Tiers
    {
    public partial class SetupPayerForAssemt : Page
        {
            /// <summary>
            /// Shared connection that Checkrevenue, Checkagent,
            /// CheckAgentAwaitingModificationApproval and GetAppMaxPayerSetupApprovalCount open and
            /// close. The queries in those methods run on separate connections they create
            /// themselves, and no command is attached to this one. It is built once per page
            /// instance from the conStr connection string.
            /// </summary>
            private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

            public SqlCommand Cmd = new SqlCommand();

            public SqlDataReader Dr;
            public DataTable Dt = new DataTable();

            public DataSet Ds;
            public SqlDataAdapter Sdp = new SqlDataAdapter();

            double _total;
            double _total1;
            protected void Page_Load(object sender, EventArgs e)
            {
                if (!IsPostBack)
                {
                    if(string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
                    {
                        Response.Redirect("~/AccessDenied");
                        return;
                    }

                    GetAppMaxPayerSetupApprovalCount();
                    BtnAddMore.Visible = false;
                    // With no payer remembered in Session the page shows only the bare payer list.
                    // Otherwise the same list is bound, the remembered payer is reselected and its
                    // records are shown.
                    if (string.IsNullOrEmpty(Convert.ToString(Session["selcetedAssedPayaSession"])))
                    {
                        BindAssPayer();
                        LblMsg.Visible = false;
                        PanelEditRecord.Visible = false;
                        BtnDelete.Visible = false;

                        return;
                    }

                    BindAssPayer();
                    // Round-tripping through Int64 normalises the stored value, so a remembered
                    // "0042" selects the item whose value is "42". A non-numeric value makes
                    // Convert.ToInt64 throw, and a value missing from the bound list makes the
                    // SelectedValue setter throw ArgumentOutOfRangeException.
                    DdlPayer.SelectedValue = Convert.ToInt64(Session["selcetedAssedPayaSession"]).ToString();
                    LblMsg.Visible = false;
                    // Uses the Session value rather than DdlPayer, and unlike DisplayRecord it
                    // leaves ChosenAgentUtin untouched.
                    DisplayRecordWithSession();
                    PanelEditRecord.Visible = false;
                    BtnDelete.Visible = false;
                }
            }

            /// <summary>
            /// Fills DdlPayer with AgentName/AgentID pairs from usp_BindRevenuePayerByMinId for the
            /// session MinID. Convert.ToString turns a missing MinID into an empty string rather
            /// than null. The placeholder is only inserted when rows come back; on an empty result
            /// the list keeps whatever items it already had.
            /// </summary>
            private void BindAssPayer()
            {
                var isExReg = false;
                try
                {
                    var cmd = new SqlCommand("[usp_BindRevenuePayerByMinId]")
                    {
                        CommandType = CommandType.StoredProcedure
                    };
                    cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));

                    var dt = MyOwnDBUtility.StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
                    Console.WriteLine(dt);
                    if (dt.Rows.Count > 0)
                    {
                        DdlPayer.DataSource = dt;
                        DdlPayer.DataTextField = "AgentName";
                        DdlPayer.DataValueField = "AgentID";
                        DdlPayer.DataBind();
                        // The placeholder's value "0" is numeric. Convert.ToInt64 in DisplayRecord
                        // therefore reads it as payer 0, and the "< 0" test in Checkselcetion
                        // accepts it.
                        DdlPayer.Items.Insert(0, new ListItem("-- Select Payer Name --", "0"));
                    }
                }
                catch (Exception ex)
                {
                    // Each catch on this page builds a new Serilog logger that writes to the Logs
                    // table through the SQL Server sink on Constants.Conn. It records the request
                    // URL and the formatted exception at Fatal level.
                    var outPut = ExceptionExtensions.Output(ex);
                    var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                    log.Fatal(
                        $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {outPut}");
                    isExReg = true;
                }

                // The redirect stays outside the try block. Response.Redirect ends the response by
                // throwing, and inside the try that throw would land in the catch above and be
                // logged as a failure.
                if (isExReg)
                {
                    Response.Redirect("~/Issues");
                }
            }

            /// <summary>
            /// Loads the setup rows of the payer selected in DdlPayer through
            /// usp_SelectRevenuePayerSetup and binds them to the repeater. The first row's
            /// AgentUTIN goes to ChosenAgentUtin, which BtnAddMore_OnClick later reads. With no
            /// rows the repeater is bound to null, so rows from an earlier payer disappear.
            /// </summary>
            private void DisplayRecord()
            {
                var isExReg = false;
                try
                {
                    var cmd = new SqlCommand("[usp_SelectRevenuePayerSetup]")
                    {
                        CommandType = CommandType.StoredProcedure
                    };
                    cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]));
                    // A non-numeric selected value makes Convert.ToInt64 throw FormatException.
                    // The catch turns that into a logged redirect to ~/Issues.
                    cmd.Parameters.AddWithValue("@AgentID", Convert.ToInt64(DdlPayer.SelectedValue));

                    var dt = MyOwnDBUtility.StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
                    Console.WriteLine(dt);
                    if (dt.Rows.Count > 0)
                    {
                        ChosenAgentUtin.Text = dt.Rows[0]["AgentUTIN"].ToString();
                        rtpAssedPayerExist.DataSource = dt;
                        rtpAssedPayerExist.DataBind();
                    }
                    else
                    {
                        rtpAssedPayerExist.DataSource = null;
                        rtpAssedPayerExist.DataBind();
                        LblMsg.Text = "No Record Found, please try again.";
                        LblMsg.Visible = false;
                    }
                }
                catch (Exception ex)
                {
                    var outPut = ExceptionExtensions.Output(ex);
                    var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                    log.Fatal(
                        $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {outPut}");
                    isExReg = true;
                }

                if (isExReg)
                {
                    Response.Redirect("~/Issues");
                }
            }

            /// <summary>
            /// Runs the same query and binding as DisplayRecord, but the AgentID comes from
            /// Session["selcetedAssedPayaSession"], so it works before any dropdown change.
            /// ChosenAgentUtin is not set here.
            /// </summary>
            private void DisplayRecordWithSession()
            {
                var isExReg = false;
                try
                {
                   
                    var cmd = new SqlCommand("[usp_SelectRevenuePayerSetup]")
                    {
                        CommandType = CommandType.StoredProcedure
                    };
                    cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]));
                    cmd.Parameters.AddWithValue("@AgentID", Convert.ToInt64(Session["selcetedAssedPayaSession"]));

                    var dt = MyOwnDBUtility.StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
                    Console.WriteLine(dt);
                    if (dt.Rows.Count > 0)
                    {
                        rtpAssedPayerExist.DataSource = dt;
                        rtpAssedPayerExist.DataBind();
                    }
                    else
                    {
                        rtpAssedPayerExist.DataSource = null;
                        rtpAssedPayerExist.DataBind();
                        LblMsg.Text = "No Record Found, please try again.";
                        LblMsg.Visible = false;
                    }
                }
                catch (Exception ex)
                {
                    var outPut = ExceptionExtensions.Output(ex);
                    var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                    log.Fatal(
                        $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {outPut}");
                    isExReg = true;
                }

                if (isExReg)
                {
                    Response.Redirect("~/Issues");
                }
            }

            /// <summary>
            /// Each payer change reloads the repeater and reveals BtnAddMore, which every first
            /// load hides again.
            /// </summary>
            protected void DdlPayer_OnSelectedIndexChanged(object sender, EventArgs e)
            {
                DisplayRecord();
                BtnAddMore.Visible = true;
            }
            /// <summary>
            /// Sends the user to the payer creation page; no state is saved first.
            /// </summary>
            protected void BtnAddNew_OnClick(object sender, EventArgs e)
            {
                Response.Redirect("~/PayerCreate");
            }

        /// <summary>
        /// Save path for the edit form. It requires a payer and each hidden field pair: name and
        /// value for category, sub category, location, amount and frequency, plus the revenue
        /// value. It then looks in RevenuePayerSetup for a non-deleted row with the same
        /// combination and unpaid amount. Only when none exists does it call DeletePreviousRecord
        /// for the record being edited, and that method performs the update. Any exception is
        /// logged and ends in ~/Issues, and the finally block closes _con on every path.
        /// </summary>
        private void Checkrevenue()
        {
            var isExReg = false;
            try
            {
                // Name fields are only tested for null, while the value fields must also be
                // non-blank, so an empty name still passes this check.
                if (string.IsNullOrWhiteSpace(HfRevNameValue.Value) ||
                    HfRevName.Value == null ||
                    DdlPayer.SelectedItem == null ||
                    string.IsNullOrWhiteSpace(DdlPayer.SelectedValue) ||
                    Hfcatname.Value == null ||
                    string.IsNullOrWhiteSpace(HfcatnameValue.Value) ||
                    Hfcatgrpname.Value == null ||
                    string.IsNullOrWhiteSpace(HfcatgrpnameValue.Value) ||
                    HfselectedDdlLocal.Value == null ||
                    string.IsNullOrWhiteSpace(HfselectedDdlLocalValue.Value) ||
                    HfDdlAmount.Value == null || string.IsNullOrWhiteSpace(HfDdlAmountValue.Value) ||
                   HfDdlFreName.Value == null ||
                    string.IsNullOrWhiteSpace(HfDdlFreNameValue.Value))
                {
                    LblMsg.Text = "Please ensure you've make all necessaries selection";
                    LblMsg.ForeColor = Color.Red;
                    LblMsg.Visible = true;
                    // RegisterStartupScript makes ShowPopupBad() run when the page renders, and
                    // lblBadMessage is given the same text as LblMsg.
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    return;
                }

                var constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

                _con.Open();


                // Thousands separators are removed by splitting on commas and joining the parts.
                // For example, "1,250,000.50" splits into "1", "250" and "000.50", which join to
                // "1250000.50". The comparison therefore uses plain digits.
                var amtss = txtAmount.Text.Trim().Split(',');
                var unpaidbill = string.Concat(amtss);

                // Matches on all seven selection columns plus the unpaid amount and MinID, and
                // skips soft-deleted rows (IsDeleted = 0). Most parameters are sent as strings
                // taken straight from the hidden fields. RevenueID is parsed first, so a
                // non-numeric value throws before the query runs.
                const string Sql =
                 "SELECT * FROM RevenuePayerSetup WHERE AgentID = @AgentID" +
                 " AND RevenueID = @RevenueID AND CategoryID = @CategoryID AND CategTypeID = @CategTypeID AND LocationID = @LocationID AND RevdespID = @RevdespID AND RevLocID = @RevLocID AND UnpaidLiabilities = @UnpaidLiabilities AND MinID = @MinID AND IsDeleted = 0";

                var revenueId = Convert.ToInt32(HfRevNameValue.Value);
                using (var conn = new SqlConnection(constr))
                {
                    using (var cmd = new SqlCommand(Sql, conn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = conn;
                        cmd.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue);
                        cmd.Parameters.AddWithValue("@RevenueID", revenueId);
                        cmd.Parameters.AddWithValue("@CategoryID", HfcatnameValue.Value);
                        cmd.Parameters.AddWithValue("@CategTypeID", HfcatgrpnameValue.Value);
                        cmd.Parameters.AddWithValue("@LocationID", HfselectedDdlLocalValue.Value);
                        cmd.Parameters.AddWithValue("@RevdespID", HfDdlFreNameValue.Value);
                        cmd.Parameters.AddWithValue("@RevLocID", HfDdlAmountValue.Value.Trim());
                        cmd.Parameters.AddWithValue("@UnpaidLiabilities", unpaidbill);
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]).ToString());
                        var sda = new SqlDataAdapter(cmd);
                        var dt = new DataTable();
                        var row = sda.Fill(dt);
                        // A match means the edited values equal an existing active record. The
                        // user sees the error popup, and that row's address and file number are
                        // copied back into the form.
                        if (row > 0)
                        {
                            LblMsg.Text =
                                "Selected setup combination already exist against this Payer, Please check your entries and try again.";
                            LblMsg.Visible = false;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            TxtLocAdd.Text = dt.Rows[0]["RevLocAddress"].ToString();
                            TxbFileNo.Text = dt.Rows[0]["FileNumber"].ToString();
                            LblRevNameInter.Visible = true;
                            _con.Close();
                            return;
                        }

                        // LblExitRevPayerID holds the RevPayerID that Checkagent loaded into the
                        // edit form. If it holds no number, Convert.ToInt32 throws into the catch
                        // and the user lands on ~/Issues.
                        var revPayId = Convert.ToInt32(LblExitRevPayerID.Text);

                        // The request type is fixed at "1", so DeletePreviousRecord always
                        // receives RequestType 1 here.
                        var requestType = "1";
                        if (Convert.ToInt64(requestType) > 0)
                        {
                            DeletePreviousRecord(revPayId, Convert.ToInt64(requestType));
                        }
                        else
                        {
                            LblMsg.Text = "Please select modification type.";
                            LblMsg.Visible = true;
                            Session["selcetedAssedPayaSession"] = DdlPayer.SelectedValue;
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var outPut = ExceptionExtensions.Output(ex);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {outPut}");
                isExReg = true;
            }
            finally
            {
                // This also runs after the early returns above. Closing a SqlConnection that is
                // already closed does nothing, so the earlier Close calls do no harm.
                _con.Close();
            }

            if (isExReg)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Handles repeater commands, but only EditRow does anything. The command argument is the
        /// RevPayerID, stored in Session["revPayerId"] for Checkagent and
        /// CheckAgentAwaitingModificationApproval to read. DdlPayer is disabled before the command
        /// name is checked, so any repeater command locks the payer choice.
        /// </summary>
        protected void rtpAssedPayerExist_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            DdlPayer.Enabled = false;
            var isExReg = false;
            try
            {
                if (e.CommandName != "EditRow")
                {
                    return;
                }
                var id = Convert.ToInt32(e.CommandArgument);
                Session["revPayerId"] = id;

                // An id of 0 sends the user to ~/CreatePayer instead of opening the edit form. A
                // non-numeric argument has already thrown at the conversion above and been caught.
                if (id == 0)
                {
                    Response.Redirect("~/CreatePayer");
                    return;
                }
                Checkagent();
            }
            catch (Exception ex)
            {
                var outPut = ExceptionExtensions.Output(ex);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {outPut}");
                isExReg = true;
            }

            if (isExReg)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Loads one setup record and puts the page into modification mode. The form's dropdowns
        /// are cascaded: each Bind call below reads the Session keys written just before it, so the
        /// order revenue, payer, category, type, location, frequency, amount must be kept. When the
        /// join finds no row, CheckAgentAwaitingModificationApproval decides which message to show.
        /// </summary>
        private void Checkagent()
        {
            var isExReg = false;
            try
            {
                var constr = Constants.Conn;

                _con.Open();
                LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
                // Every join is INNER, so the record yields no row if any related row is missing,
                // if Rps.IsDeleted is not 0, or if AssessRepository has no row matching its UTIN,
                // agent and MinID. In that case control falls to the else branch. Only the first
                // returned row is used.
                const string Sql =
                 "SELECT DISTINCT Rps.RevLocAddress, Rl.RevenueName, Rl.RevenueID, Rps.AgentUTIN, Rps.AgentID, Rps.AgentName, " +
                 "Rps.Alias, Rctsd.CategoryName, Rctsd.CategoryID, Rctsd.CategoryType, Rctsd.CategTypeID, Rl.LocationName AS Location, Rlsd.LocationID, Rlsd.RevLocID, Rctsd.RevdespID, Rps.Createdby, " +
                 "Rps.CreatedByID, Rps.MinID, Rlsd.Amount, Rps.ModuleID, Rps.UnpaidLiabilities, Rsud.MaxApprovedCount, Rps.FileNumber, Rps.LiabilitiesComment, " +
                 "Rps.RevPayerID, Rps.TaxYearID, Rps.TaxYear FROM dbo.RevenuePayerSetup Rps " +
                 "INNER JOIN dbo.RevenueLocationSetupDetails Rlsd ON Rlsd.RevLocID = Rps.RevLocID " +
                 "INNER JOIN dbo.RevenueSetUpDescription Rsud ON Rsud.MinID = Rps.MinID AND Rsud.RevdespID = Rps.RevdespID " +
                 "INNER JOIN dbo.RevenueCatTypeSetupDetails Rctsd ON Rctsd.RevdespID = Rsud.RevdespID AND Rctsd.MinID = Rsud.MinID " +
                 "INNER JOIN dbo.Frequency Frq ON Frq.FrequencyID = Rsud.FrequencyID " +
                 "INNER JOIN dbo.RevenueLocation Rl ON Rl.LocationID = Rps.LocationID " +
                 "INNER JOIN dbo.AssessRepository Asp ON Asp.AgentUTIN = Rps.AgentUTIN AND Asp.MinID = Rps.MinID AND Rps.IsDeleted = 0 AND Asp.AgentID = Rps.AgentID " +
                 "WHERE Rps.RevPayerID = @RevPayerID AND Rps.MinID = @MinID";

                using (var conn = new SqlConnection(constr))
                {
                    using (var cmd = new SqlCommand(Sql, conn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = conn;
                        cmd.Parameters.AddWithValue("@RevPayerID", Session["revPayerId"]);
                        cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                        var sda = new SqlDataAdapter(cmd);
                        var dt = new DataTable();
                        int row = sda.Fill(dt);
                        if (row > 0)
                        {
                            // The tax year and UTIN are kept in hidden fields. GetCurrentYearId
                            // later resolves HfAssYr to a TaxYearID, and UpdateSetupPayer sends
                            // HfAgentExistUtin as @AgentUtin.
                            HfAssYr.Value = dt.Rows[0]["TaxYear"].ToString();
                            HfAssYrID.Value = dt.Rows[0]["TaxYearID"].ToString();
                            HfAgentExistUtin.Value = dt.Rows[0]["AgentUTIN"].ToString();
                            BindRevenue();
                            // Setting SelectedValue after a bind throws
                            // ArgumentOutOfRangeException when the stored id is not in the freshly
                            // bound list, and the catch then redirects to ~/Issues. The selection
                            // is copied into Session because BindLocation, BindFrequencyInterpret
                            // and BindAmountReal read those keys, not the controls.
                            DdlRevName.SelectedValue = dt.Rows[0]["RevenueID"].ToString();
                            Session["DdlRevName"] = DdlRevName.SelectedValue;
                            BindPayer();
                            DdlPayerExit.SelectedValue = dt.Rows[0]["AgentID"].ToString();
                            TxbFileNo.Text = dt.Rows[0]["FileNumber"].ToString();
                            TxtLocAdd.Text = dt.Rows[0]["RevLocAddress"].ToString();
                            var unpaidBilln = dt.Rows[0]["UnpaidLiabilities"].ToString();

                            // The stored amount is shown as it is. Checkrevenue strips commas from
                            // this text before comparing, and UpdateSetupPayer converts it to
                            // decimal.
                            txtAmount.Text = unpaidBilln;
                            TxtlblNote.Text = dt.Rows[0]["LiabilitiesComment"].ToString();
                            // This label carries the record id through the postback to
                            // Checkrevenue and BtnDelete_OnClick.
                            LblExitRevPayerID.Text = Session["revPayerId"].ToString();
                            BindCategory();
                            catname.SelectedValue = dt.Rows[0]["CategoryID"].ToString();
                            Session["catname"] = catname.SelectedValue;
                            BindType();
                            catgrpname.SelectedValue = dt.Rows[0]["CategTypeID"].ToString();
                            Session["catgrpname"] = catgrpname.SelectedValue;
                            BindLocation();
                            DdlLocal.SelectedValue = dt.Rows[0]["LocationID"].ToString();
                            Session["DdlLocal"] = DdlLocal.SelectedValue;
                            BindFrequencyInterpret();
                            DdlFreName.SelectedValue = dt.Rows[0]["RevdespID"].ToString();
                            Session["DdlFreName"] = DdlFreName.SelectedValue;
                            BindAmountReal();
                            DdlAmount.SelectedValue = dt.Rows[0]["RevLocID"].ToString();
                            Session["DdlAmount"] = DdlAmount.SelectedValue;
                            // Modification mode: the payer choices are locked, delete and update
                            // are shown, and the record list is hidden.
                            DdlPayer.Enabled = false;
                            BtnDelete.Visible = true;
                            LblMsg.Visible = false;
                            PanelRecordView.Visible = false;
                            PanelEditRecord.Visible = true;
                            LblEditMsg.Text = "You are now in modification mode";
                            PanelSetupPayer.Enabled = true;
                            LblEditMsg.Visible = true;
                            Btnupdate.Visible = true;
                            Btnupdate.Enabled = true;
                            DdlPayerExit.Enabled = false;
                        }
                        else
                        {
                            _con.Close();
                            conn.Close();

                            // Both connections are closed before the fallback check, which opens
                            // _con again itself.
                            CheckAgentAwaitingModificationApproval();
                        }

                        conn.Close();
                        _con.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                var outPut = ExceptionExtensions.Output(ex);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {outPut}");
                isExReg = true;
            }

            if (isExReg)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Runs when Checkagent's join finds no row. It looks for an approved row with this
        /// RevPayerID and MinID that is either not deleted, or deleted but not disabled. A match is
        /// reported as a modification awaiting approval, and any other outcome as a generic error.
        /// Both outcomes disable the edit panel, hide BtnDelete and clear LblEditMsg.
        /// </summary>
        private void CheckAgentAwaitingModificationApproval()
        {
            var isExReg = false;
            try
            {
                var constr = Constants.Conn;

                _con.Open();
                LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
                const string Sql =
                 "SELECT * FROM RevenuePayerSetup WHERE RevPayerID = @RevPayerID AND MinID = @MinID AND IsApproved = 1 AND (IsDeleted = 0 OR (IsDeleted = 1 AND Disabled = 0 ))";

                using (var conn = new SqlConnection(constr))
                {
                    using (var cmd = new SqlCommand(Sql, conn))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = conn;
                        cmd.Parameters.AddWithValue("@RevPayerID", Session["revPayerId"]);
                        cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                        var sda = new SqlDataAdapter(cmd);
                        var dt = new DataTable();
                        int row = sda.Fill(dt);
                        if (row > 0)
                        {
                            LblMsg.Text = "Payer has already been modified previously, awaiting your checker's approval.";
                            LblMsg.Visible = true;
                            PanelEditRecord.Enabled = false;
                            BtnDelete.Visible = false;
                            LblEditMsg.Text = string.Empty;
                        }
                        else
                        {
                            conn.Close();
                            _con.Close();

                            LblMsg.Text = "Opps! Something went wrong, please go back and try again.";
                            LblMsg.Visible = true;
                            BtnDelete.Visible = false;
                            PanelEditRecord.Enabled = false;
                            LblEditMsg.Text = string.Empty;
                        }


                        _con.Close();
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var outPut = ExceptionExtensions.Output(ex);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {outPut}");
                isExReg = true;
            }
            if (isExReg)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Shows BtnDelete only when the session's HarmonizedStatus equals
        /// Global.Configs.HarmonizedStatus, comparing both as strings. A missing session value
        /// becomes an empty string before the comparison.
        /// </summary>
        private void UserLevelId()
        {
            var uRoleCheaker = Convert.ToString(Session["HarmonizedStatus"]);
            var uRoleChecker = Convert.ToString(Global.Configs.HarmonizedStatus);
            if (uRoleCheaker == uRoleChecker)
            {
                BtnDelete.Visible = true;
            }
            else
            {
                BtnDelete.Visible = false;
            }
        }

        /// <summary>
        /// Fills DdlRevName from usp_BindAliasRevenue for the session institution and MinID. The
        /// placeholder is inserted as a plain string, so its value equals its text and is not
        /// numeric.
        /// </summary>
        private void BindRevenue()
        {
            var isExReg = false;
            try
            {
                var cmd = new SqlCommand("[usp_BindAliasRevenue]")
                {
                    CommandType = CommandType.StoredProcedure
                };

                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));

                var dt = MyOwnDBUtility.StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
                DdlRevName.DataSource = dt;
                DdlRevName.DataTextField = "RevenueName";
                DdlRevName.DataValueField = "RevenueID";
                DdlRevName.DataBind();
                DdlRevName.Items.Insert(0, "-- Select Revenue Name --");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var outPut = ExceptionExtensions.Output(ex);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {outPut}");
                isExReg = true;
            }

            if (isExReg)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Fills DdlPayerExit from uspPayerForReAssessList. BindPayer fills the same list through
        /// PayerServices, and Checkagent uses BindPayer.
        /// </summary>
        private void BindPayerForExistentce()
        {
            var isExReg = false;
            try
            {
                var cmd = new SqlCommand("[dbo].[uspPayerForReAssessList]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));

                var dt = MyOwnDBUtility.StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
                DdlPayerExit.DataSource = dt;
                DdlPayerExit.DataTextField = "AgentName";
                DdlPayerExit.DataValueField = "AgentID";
                DdlPayerExit.DataBind();
                DdlPayerExit.Items.Insert(0, "-- Select Tax Payer --");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var outPut = ExceptionExtensions.Output(ex);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {outPut}");
                isExReg = true;
            }

            if (isExReg)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Loads DdlPayerExit through PayerServices.Payer_ListByInstitution for the session
        /// InstitutionCode and MinID. Convert.ToInt32 on a missing session value gives 0 rather
        /// than throwing.
        /// </summary>
        private void BindPayer()
        {
            var isExReg = false;
            try
            {
                var payerObj = new Payer
                {
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                    MinId = Convert.ToInt32(Session["MinID"])
                };
                var payerService = new PayerServices();

                var dt = payerService.Payer_ListByInstitution(payerObj);
                DdlPayerExit.DataSource = dt;
                DdlPayerExit.DataTextField = "AgentName";
                DdlPayerExit.DataValueField = "AgentID";
                DdlPayerExit.DataBind();
                DdlPayerExit.Items.Insert(0, "-- Select Tax Payer --");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var outPut = ExceptionExtensions.Output(ex);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {outPut}");
                isExReg = true;
            }

            if (isExReg)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Fills catname with the categories of the revenue selected in DdlRevName. Convert.ToInt32
        /// throws on non-numeric text such as the revenue placeholder, and that failure is logged
        /// and redirected to ~/Issues. The category placeholder ListItem takes its text as its
        /// value, so int.TryParse later fails on it; that failure is how "no category chosen" is
        /// detected.
        /// </summary>
        private void BindCategory()
        {
            var isExReg = false;
            try
            {
                var catObj = new RevCatTypeSetup
                {
                    RevenueId = Convert.ToInt32(DdlRevName.SelectedValue),
                    MinId = Convert.ToInt32(Session["MinID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"])
                };
                var catService = new RevCatTypeSetupServices();

                var dt = catService.RevenueCatategory_Bind(catObj);
                catname.DataSource = dt;
                catname.DataTextField = "CategoryName";
                catname.DataValueField = "CategoryID";
                catname.DataBind();
                catname.Items.Insert(0, new ListItem("-- Select Category Name --"));
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var outPut = ExceptionExtensions.Output(ex);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {outPut}");
                isExReg = true;
            }

            if (isExReg)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Fills catgrpname with the sub categories of the selected category. A non-numeric
        /// selection is not an error here: TryParse leaves categoryId at 0, and the service is
        /// asked for category 0.
        /// </summary>
        private void BindType()
        {
            var isExReg = false;
            try
            {
                var isValidNo = Int32.TryParse(catname.SelectedValue, out var categoryId);

                var typObj = new RevCatTypeSetup
                {
                    CategoryId = categoryId,
                    MinId = Convert.ToInt32(Session["MinID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"])
                };
                var typService = new RevCatTypeSetupServices();

                var dt = typService.RevenueCatTypeSetupDetails_List(typObj);
                catgrpname.DataSource = dt;
                catgrpname.DataTextField = "CategoryType";
                catgrpname.DataValueField = "CategTypeID";
                catgrpname.DataBind();
                catgrpname.Items.Insert(0, new ListItem("-- Select Sub Category Name --"));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var outPut = ExceptionExtensions.Output(ex);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {outPut}");
                isExReg = true;
            }

            if (isExReg)
            {
                Response.Redirect("~/Issues");
            }
        }


        /// <summary>
        /// Session-driven variant used by Checkagent. It reads the revenue, category and sub
        /// category ids from Session rather than from the dropdowns, so those keys must be written
        /// first. A missing key makes ToString throw NullReferenceException, and a non-numeric one
        /// becomes 0. It has no catch of its own, so failures surface in Checkagent's catch.
        /// </summary>
        private void BindLocation()
        {
            var isValidNor = int.TryParse(Session["DdlRevName"].ToString(), out var revOdanameid);
            var isValidNo = int.TryParse(Session["catname"].ToString(), out var categoryId);
            var isValidType = int.TryParse(Session["catgrpname"].ToString(), out var categoryTypeId);

            var cmd = new SqlCommand("[usp_RevLocationBindUpdate]")
            {
                CommandType = CommandType.StoredProcedure
            };

            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
            cmd.Parameters.AddWithValue("@RevenueID", Convert.ToInt32(revOdanameid));
            cmd.Parameters.AddWithValue("@catname", Convert.ToInt32(categoryId));
            cmd.Parameters.AddWithValue("@catgrpname", Convert.ToInt32(categoryTypeId));

            var dt = DbUtils.SqlSelect(cmd);
            DdlLocal.DataSource = dt;
            DdlLocal.DataTextField = "LocationName";
            DdlLocal.DataValueField = "LocationID";
            DdlLocal.DataBind();
            DdlLocal.Items.Insert(0, new ListItem("-- Select Location Name --"));
        }

        /// <summary>
        /// Uses the same procedure and binding as BindLocation, but takes the ids from the current
        /// dropdown selections for the cascade driven by user changes. Ids that fail to parse are
        /// sent as 0, and exceptions propagate to the calling event handler.
        /// </summary>
        private void BindLocationEdit()
        {
            var isValidNor = int.TryParse(DdlRevName.SelectedValue, out var revOdanameid);
            var isValidNo = int.TryParse(catname.SelectedValue, out var categoryId);
            var isValidType = int.TryParse(catgrpname.SelectedValue, out var categoryTypeId);

            var cmd = new SqlCommand("[usp_RevLocationBindUpdate]")
            {
                CommandType = CommandType.StoredProcedure
            };

            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
            cmd.Parameters.AddWithValue("@RevenueID", Convert.ToInt32(revOdanameid));
            cmd.Parameters.AddWithValue("@catname", Convert.ToInt32(categoryId));
            cmd.Parameters.AddWithValue("@catgrpname", Convert.ToInt32(categoryTypeId));

            var dt = DbUtils.SqlSelect(cmd);
            DdlLocal.DataSource = dt;
            DdlLocal.DataTextField = "LocationName";
            DdlLocal.DataValueField = "LocationID";
            DdlLocal.DataBind();
            DdlLocal.Items.Insert(0, new ListItem("-- Select Location Name --"));
        }

        /// <summary>
        /// Fills DdlAmount with Amount/RevLocID pairs for the full selection read from Session,
        /// including DdlLocal and DdlFreName, so it must come last in Checkagent's chain. No
        /// placeholder is added, so the first amount is selected by default whenever the list has
        /// items.
        /// </summary>
        private void BindAmountReal()
        {
            var isValidNor = int.TryParse(Session["DdlRevName"].ToString(), out var revOdanameid);
            var isValidNo = int.TryParse(Session["catname"].ToString(), out var categoryId);
            var isValidType = int.TryParse(Session["catgrpname"].ToString(), out var categoryTypeId);
            var isValidNakra = int.TryParse(Session["DdlLocal"].ToString(), out var locationId);
            var isValidNakraka = int.TryParse(Session["DdlFreName"].ToString(), out var frequencyId);
            var cmd = new SqlCommand("[usp_RevAmountBindAmt]")
            {
                CommandType = CommandType.StoredProcedure
            };

            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
            cmd.Parameters.AddWithValue("@CategoryID", categoryId);
            cmd.Parameters.AddWithValue("@CategTypeID", categoryTypeId);
            cmd.Parameters.AddWithValue("@RevenueID", revOdanameid);
            cmd.Parameters.AddWithValue("@LocationID", locationId);
            cmd.Parameters.AddWithValue("@FrequencyID", frequencyId);
            var dt = DbUtils.SqlSelect(cmd);
            DdlAmount.DataSource = dt;
            DdlAmount.DataTextField = "Amount";
            DdlAmount.DataValueField = "RevLocID";
            DdlAmount.DataBind();
        }

        /// <summary>
        /// Control-driven twin of BindAmountReal. When catname holds no number it returns without
        /// touching DdlAmount, and the amount list keeps its previous items.
        /// </summary>
        private void BindAmountRealEdit()
        {
            var ii = Int32.TryParse(catname.SelectedValue, out var valH);
            if (ii == false)
            {
                return;
            }

            var isValidNor = int.TryParse(DdlRevName.SelectedValue, out var revOdanameid);
            var isValidNo = int.TryParse(catname.SelectedValue, out var categoryId);
            var isValidType = int.TryParse(catgrpname.SelectedValue, out var categoryTypeId);
            var isValidNakra = int.TryParse(DdlLocal.SelectedValue, out var locationId);
            var isValidNakraka = int.TryParse(DdlFreName.SelectedValue, out var frequencyId);
            var cmd = new SqlCommand("[usp_RevAmountBindAmt]")
            {
                CommandType = CommandType.StoredProcedure
            };

            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
            cmd.Parameters.AddWithValue("@CategoryID", categoryId);
            cmd.Parameters.AddWithValue("@CategTypeID", categoryTypeId);
            cmd.Parameters.AddWithValue("@RevenueID", revOdanameid);
            cmd.Parameters.AddWithValue("@LocationID", locationId);
            cmd.Parameters.AddWithValue("@FrequencyID", frequencyId);
            var dt = DbUtils.SqlSelect(cmd);
            DdlAmount.DataSource = dt;
            DdlAmount.DataTextField = "Amount";
            DdlAmount.DataValueField = "RevLocID";
            DdlAmount.DataBind();
        }

        /// <summary>
        /// Fills DdlFreName with FrequencyInterpretation/RevdespID pairs for the revenue, category,
        /// sub category and location held in Session. Missing keys throw and unparsable ones become
        /// 0, as in BindLocation.
        /// </summary>
        private void BindFrequencyInterpret()
        {
            var isValidNor = int.TryParse(Session["DdlRevName"].ToString(), out var revOdanameid);
            var isValidNo = int.TryParse(Session["catname"].ToString(), out var categoryId);
            var isValidType = int.TryParse(Session["catgrpname"].ToString(), out var categoryTypeId);
            var isValidNakra = int.TryParse(Session["DdlLocal"].ToString(), out var locationId);

            var cmd = new SqlCommand("[usp_SelectFrequencyInterpret]")
            {
                CommandType = CommandType.StoredProcedure
            };

            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
            cmd.Parameters.AddWithValue("@CategoryID", categoryId);
            cmd.Parameters.AddWithValue("@CategTypeID", categoryTypeId);
            cmd.Parameters.AddWithValue("@RevenueID", revOdanameid);
            cmd.Parameters.AddWithValue("@LocationID", locationId);
            var dt = DbUtils.SqlSelect(cmd);
            DdlFreName.DataSource = dt;
            DdlFreName.DataTextField = "FrequencyInterpretation";
            DdlFreName.DataValueField = "RevdespID";
            DdlFreName.DataBind();
            DdlFreName.Items.Insert(0, new ListItem("-- Select Frequency Name --"));
        }

        /// <summary>
        /// Control-driven twin of BindFrequencyInterpret, skipped when catname is not numeric. It
        /// runs through StoreProcedureHandler with Constants.Conn, while the other location,
        /// frequency and amount binds use DbUtils.SqlSelect.
        /// </summary>
        private void BindFrequencyInterpretEdit()
        {
            var ii = Int32.TryParse(catname.SelectedValue, out var valH);
            if (ii == false)
            {
                return;
            }

            var isValidNor = int.TryParse(DdlRevName.SelectedValue, out var revOdanameid);
            var isValidNo = int.TryParse(catname.SelectedValue, out var categoryId);
            var isValidType = int.TryParse(catgrpname.SelectedValue, out var categoryTypeId);
            var isValidNakra = int.TryParse(DdlLocal.SelectedValue, out var locationId);

            var cmd = new SqlCommand("[usp_SelectFrequencyInterpret]")
            {
                CommandType = CommandType.StoredProcedure
            };

            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
            cmd.Parameters.AddWithValue("@CategoryID", categoryId);
            cmd.Parameters.AddWithValue("@CategTypeID", categoryTypeId);
            cmd.Parameters.AddWithValue("@RevenueID", revOdanameid);
            cmd.Parameters.AddWithValue("@LocationID", locationId);
            var dt = MyOwnDBUtility.StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
            DdlFreName.DataSource = dt;
            DdlFreName.DataTextField = "FrequencyInterpretation";
            DdlFreName.DataValueField = "RevdespID";
            DdlFreName.DataBind();
            DdlFreName.Items.Insert(0, new ListItem("-- Select Frequency Name --"));
        }

        /// <summary>
        /// Resolves the record's tax year in HfAssYr, set by Checkagent, against dbo.TaxYear. On a
        /// match it stores TaxYearID and Year in LblAssCurYrID and LblAssCurYr, which
        /// UpdateSetupPayer sends, and sets StatusId to 1. Otherwise it sets StatusId to -1 with a
        /// message. DeletePreviousRecord reads the result's IsSuccessful to decide whether to
        /// update.
        /// </summary>
        private MessageClass GetCurrentYearId()
        {
            var msdclass = new MessageClass();

            var isExReg = false;
            try
            {
                string currentTaxYear = $"{HfAssYr.Value}";

                LblAssCurYr.Text = currentTaxYear;

                // This is a text query passed to the same helper the stored procedure calls use;
                // the command type keeps its default, Text.
                var cmd = new SqlCommand(
                    "SELECT * FROM dbo.TaxYear WHERE TaxYear.Year = @Year");
                cmd.Parameters.AddWithValue("@Year", currentTaxYear);
                var dt = MyOwnDBUtility.StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);

                if (dt != null && dt.Rows.Count > 0)
                {
                    LblAssCurYrID.Text = dt.Rows[0]["TaxYearID"].ToString();
                    LblAssCurYr.Text = dt.Rows[0]["Year"].ToString();
                    msdclass.StatusId = 1;
                }
                else
                {
                    msdclass.StatusMessage = "Invalid assessment year, Please try again.";
                    msdclass.StatusId = -1;
                }
            }
            catch (Exception ex)
            {
                var outPut = ExceptionExtensions.Output(ex);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {outPut}");
                isExReg = true;
            }

            if (isExReg)
            {
                Response.Redirect("~/Issues");
            }

            return msdclass;
        }

        /// <summary>
        /// Reads AppApprovalCount from dbo.MaxApprovalCount for the session institution and the
        /// configured payer setup approval code, and puts it into LblPayerSetupApprovalCode. With
        /// no matching row the label keeps its previous text. It also seeds LblAssCurYr with the
        /// current calendar year, which GetCurrentYearId overwrites before any update. There is no
        /// catch, so a database error here escapes Page_Load.
        /// </summary>
        private void GetAppMaxPayerSetupApprovalCount()
        {
            var msdclass = new MessageClass();

            var constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            var currentTaxYear = $"{DateTime.Now.Year}";
            LblAssCurYr.Text = currentTaxYear;

            DbConnection.CheckConnection();

            // _con is closed before opening because calling Open on a SqlConnection that is
            // already open throws InvalidOperationException.
            _con.Close();

            _con.Open();

            var sql =
                 "SELECT DISTINCT AppApprovalCode, AppApprovalCount FROM dbo.MaxApprovalCount where InstitutionCode = @InstitutionCode" +
                 " AND AppApprovalCode = @AppApprovalCode";

            using (var conn = new SqlConnection(constr))
            {
                using (var cmd = new SqlCommand(sql, conn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                    cmd.Parameters.AddWithValue("@AppApprovalCode", $"{Global.Configs.PayerSetupApprovalCode}");
                    var sda = new SqlDataAdapter(cmd);
                    var dt = new DataTable();
                    var row = sda.Fill(dt);
                    if (row > 0)
                    {
                        LblPayerSetupApprovalCode.Text = dt.Rows[0]["AppApprovalCount"].ToString();
                        msdclass.StatusId = 1;
                    }
                    else
                    {
                        msdclass.StatusMessage = "Invalid assessment year, Please try again.";
                        msdclass.StatusId = -1;
                    }

                    conn.Close();
                }
            }

            DbConnection.CheckConnection();

            _con.Close();
        }

        /// <summary>
        /// Sends the edited setup to usp_PayerSetupUpdate. Names and ids come from the hidden
        /// fields, the revenue from DdlRevName, the payer from DdlPayer, the tax year from the
        /// labels GetCurrentYearId filled, and the approval count from LblPayerSetupApprovalCode. A
        /// positive result shows the success popup, and anything else shows the failure popup. In
        /// both cases the setup panels are disabled and Btnupdate is hidden, so another save needs
        /// the record to be reopened.
        /// </summary>
        private void UpdateSetupPayer(long revPayerId)
        {
            var assessmentCurrentYear = $"{DateTime.Now.Year}";
            var isExReg = false;
            try
            {
                var cmd = new SqlCommand("[usp_PayerSetupUpdate]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                cmd.Parameters.AddWithValue("@MaxAppConstant", Convert.ToString(LblPayerSetupApprovalCode.Text));
                cmd.Parameters.AddWithValue("@CreatedBy", Convert.ToString(Session["UserName"]));
                cmd.Parameters.AddWithValue("@CreatedByID", Convert.ToString(Session["UserID"]));
                cmd.Parameters.AddWithValue("@Alias", HfDdlFreName.Value.Trim());
                cmd.Parameters.AddWithValue("@ModuleID", Convert.ToInt32(LlbModuleID.Text.Trim()));
                cmd.Parameters.AddWithValue("@RevenueID", Convert.ToInt32(DdlRevName.SelectedValue));
                cmd.Parameters.AddWithValue("@RevdespID", HfDdlFreNameValue.Value.Trim());
                cmd.Parameters.AddWithValue("@RevenueName", DdlRevName.SelectedItem.Text.Trim());
                cmd.Parameters.AddWithValue("@AgentID", DdlPayer.SelectedValue.Trim());
                cmd.Parameters.AddWithValue("@AgentUtin", SessionNullChecker.ObjectToString(HfAgentExistUtin.Value.Trim()));
                cmd.Parameters.AddWithValue("@AgentName", DdlPayer.SelectedItem.Text.Trim());
                // A blank category id, sub category name or sub category id is passed as a C# null
                // rather than as a string.
                cmd.Parameters.AddWithValue("@CategoryID", (String.IsNullOrEmpty(HfcatnameValue.Value) ? null : Convert.ToString(HfcatnameValue.Value)));
                cmd.Parameters.AddWithValue("@CategoryName", Hfcatname.Value.Trim());
                cmd.Parameters.AddWithValue("@CategoryType", (String.IsNullOrEmpty(Hfcatgrpname.Value.Trim()) ? null : Convert.ToString(Hfcatgrpname.Value.Trim())));
                cmd.Parameters.AddWithValue("@CategTypeID", (String.IsNullOrEmpty(HfcatgrpnameValue.Value) ? null : Convert.ToString(HfcatgrpnameValue.Value)));
                cmd.Parameters.AddWithValue("@RevLocID", HfDdlAmountValue.Value.Trim());
                cmd.Parameters.AddWithValue("@Location", HfselectedDdlLocal.Value.Trim());
                cmd.Parameters.AddWithValue("@LocationID", HfselectedDdlLocalValue.Value.Trim());
                cmd.Parameters.AddWithValue("@RevLocAddress", TxtLocAdd.Text);
                cmd.Parameters.AddWithValue("@FileNumber", TxbFileNo.Text);
                cmd.Parameters.AddWithValue("@RevPayerID", revPayerId);
                cmd.Parameters.AddWithValue("@TaxYear",
                    SessionNullChecker.ObjectToString(LblAssCurYr.Text.Trim()));
                cmd.Parameters.AddWithValue("@TaxYearID",
                    SessionNullChecker.ObjectToString(LblAssCurYrID.Text.Trim()));
                // Blank inputs take defaults: a blank quantity counts as 1 and blank amounts as 0.
                // For example, TxtQty "" gives 1 and HfDdlAmount "5000" gives 5000M. Non-numeric
                // text makes Convert.ToDecimal throw into the catch.
                cmd.Parameters.AddWithValue("@Quantity", string.IsNullOrWhiteSpace(TxtQty.Text) ? decimal.One : Convert.ToDecimal(TxtQty.Text));
                cmd.Parameters.AddWithValue("@OriginalAmt", string.IsNullOrWhiteSpace(HfDdlAmount.Value.Trim()) ? 0.0M : Convert.ToDecimal(HfDdlAmount.Value.Trim()));
                cmd.Parameters.AddWithValue("@Amount", string.IsNullOrWhiteSpace(HfAmtbyQuatity.Value) ? 0.0M : Convert.ToDecimal(HfAmtbyQuatity.Value));
                cmd.Parameters.AddWithValue("@UnpaidLiabilities",
                    string.IsNullOrWhiteSpace(txtAmount.Text) ? 0.0M : Convert.ToDecimal(txtAmount.Text));
               
                // The helper's return value is read as an affected count, and only a value greater
                // than 0 counts as success.
                var dt = MyOwnDBUtility.StoreProcedureHandler.ExecuteSqlCommand(cmd, Constants.Conn);

                if (dt > 0)
                {
                    LblEditMsg.Text = "Payer modification successful.";
                    LblEditMsg.Visible = false;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                    LblGudMsg.Text = LblEditMsg.Text;
                    PanelOdaSet.Enabled = false;
                    PanelSetupPayer.Enabled = false;
                    Btnupdate.Visible = false;
                }
                else
                {
                    LblEditMsg.Text = "Payer modification unsuccessful.";
                    LblEditMsg.Visible = false;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    LblGudMsg.Text = LblEditMsg.Text;
                    PanelOdaSet.Enabled = false;
                    PanelSetupPayer.Enabled = false;
                    Btnupdate.Visible = false;
                }
            }
            catch (Exception ex)
            {
                var outPut = ExceptionExtensions.Output(ex);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {outPut}");
                Console.WriteLine(ex.Message);
                isExReg = true;
            }

            if (isExReg)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// First step of saving an edit: usp_RevisedRevenuePayerSetup is called with the record id,
        /// user name, MinID and request type. A negative result stops here silently, with no
        /// message. Otherwise the tax year is resolved, and only if that succeeds does
        /// UpdateSetupPayer write the new values for the same RevPayerID. A failed lookup shows its
        /// message through the ShowPopupGud popup.
        /// </summary>
        private void DeletePreviousRecord(long revPayerId, long requestType)
        {
            var isExReg = false;
            try
            {
                var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                var minId = Convert.ToInt32(Session["MinID"]);
                var cmd = new SqlCommand("[usp_RevisedRevenuePayerSetup]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.Add(new SqlParameter("@RevPayerID", revPayerId));
                cmd.Parameters.Add(new SqlParameter("@Createdby", Convert.ToString(Session["UserName"])));
                cmd.Parameters.Add(new SqlParameter("@MinID", minId));
                cmd.Parameters.Add(new SqlParameter("@RequestType", requestType));

                var dt = MyOwnDBUtility.StoreProcedureHandler.ExecuteSqlCommand(cmd, Constants.Conn);
                
                if(dt < 0)
                {
                    return;
                }

                var pErid = GetCurrentYearId();

                if (pErid.IsSuccessful)
                {
                    UpdateSetupPayer(Convert.ToInt64(revPayerId));
                }
                else
                {
                    LblEditMsg.Text = pErid.StatusMessage;
                    LblEditMsg.Visible = false;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                    LblGudMsg.Text = LblEditMsg.Text;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                var outPut = ExceptionExtensions.Output(ex);
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {outPut}");
                isExReg = true;
            }

            if (isExReg)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Submits the edited record for deletion through
        /// usp_DeleteRevenuePayerSetupForModification with the MinID and user name. Any
        /// non-negative result counts as success and reports that the deletion awaits checker
        /// approval. Both outcomes lock the form, hide both action buttons and remember the payer
        /// in Session, so the next first load of the page reselects it.
        /// </summary>
        private void DeleteRecord(long revPayerId)
        {
            var isExReg = false;
            try
            {
                var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                var minId = Convert.ToInt32(Session["MinID"]);
                var cmd = new SqlCommand("[usp_DeleteRevenuePayerSetupForModification]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.Add(new SqlParameter("@RevPayerID", revPayerId));
                cmd.Parameters.Add(new SqlParameter("@MinID", minId));
                cmd.Parameters.Add(new SqlParameter("@Createdby", Convert.ToString(Session["UserName"])));

                var dt = MyOwnDBUtility.StoreProcedureHandler.ExecuteSqlCommand(cmd, Constants.Conn);

                if (dt >= 0)
                {
                    var message1 = $"Payer record deleted successfully but pending checker's approval";
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                    LblGudMsg.Text = message1;
                    PanelOdaSet.Enabled = false;
                    PanelSetupPayer.Enabled = false;
                    Btnupdate.Visible = false;
                    BtnDelete.Visible = false;
                    Session["selcetedAssedPayaSession"] = DdlPayer.SelectedValue;
                    _con.Close();
                }
                else
                {
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    PanelOdaSet.Enabled = false;
                    PanelSetupPayer.Enabled = false;
                    Btnupdate.Visible = false;
                    BtnDelete.Visible = false;
                    Session["selcetedAssedPayaSession"] = DdlPayer.SelectedValue;
                    _con.Close();
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var outPut = ExceptionExtensions.Output(ex);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {outPut}");
                isExReg = true;
            }

            if (isExReg)
            {
                Response.Redirect("~/Issues");
            }
        }

            /// <summary>
            /// Remembers the selected payer in Session before going to ~/CreatePayer, so Page_Load
            /// reselects that payer when the user returns to this page.
            /// </summary>
            protected void BtntrigerReturn_OnClick(object sender, EventArgs e)
            {
                var assPayerOdaSession =
                    SessionNullChecker.ObjectToString(DdlPayer.SelectedValue) ??
                    null;

                Session["selcetedAssedPayaSession"] = assPayerOdaSession;
                Response.Redirect("~/CreatePayer");
            }

        /// <summary>
        /// All saving goes through Checkrevenue, which validates and checks for duplicates before
        /// anything is written.
        /// </summary>
        protected void Btnupdate_OnClick(object sender, EventArgs e)
        {
            Checkrevenue();
        }

        /// <summary>
        /// Checks the selections from top to bottom and stops at the first invalid one, leaving its
        /// message in LblMsg; only when all pass is LblMsg hidden. Payer and revenue must convert
        /// to non-negative numbers, and the payer placeholder "0" passes. The other lists must hold
        /// an integer, which their placeholder texts do not. Nothing is returned, so callers carry
        /// on either way.
        /// </summary>
        private void Checkselcetion()
        {
            if (Convert.ToInt64(DdlPayer.SelectedValue) < 0)
            {
                LblMsg.Text = "Please select valid payer name";
                LblMsg.Visible = true;
                return;
            }

            if (Convert.ToInt32(DdlRevName.SelectedValue) < 0)
            {
                LblMsg.Text = "Please select valid revenue name";
                LblMsg.Visible = true;
                return;
            }

            var isValidNoo = int.TryParse(catname.SelectedValue, out var valuess);
            if (isValidNoo == false)
            {
                LblMsg.Text = "Please select valid category name";
                LblMsg.Visible = true;
                return;
            }

            var isValidNo = int.TryParse(catgrpname.SelectedValue, out valuess);
            if (isValidNo == false)
            {
                LblMsg.Text = "Please select valid sub category name";
                LblMsg.Visible = true;
                return;
            }

            var isValidNor = int.TryParse(DdlLocal.SelectedValue, out valuess);
            if (isValidNor == false)
            {
                LblMsg.Text = "Please select valid location name";
                LblMsg.Visible = true;
                return;
            }

            var isValidNake = int.TryParse(DdlFreName.SelectedValue, out valuess);
            if (isValidNake == false)
            {
                LblMsg.Text = "Please select valid frequency name";
                LblMsg.Visible = true;
                return;
            }

            var isValidNakra = int.TryParse(DdlAmount.SelectedValue, out valuess);
            if (isValidNakra == false)
            {
                LblMsg.Text = "Please ensure have made all neccessaries selections";
                LblMsg.Visible = true;
                return;
            }

            LblMsg.Visible = false;
        }

        /// <summary>
        /// Each dropdown change rebinds the next level down from the current selections and
        /// rechecks the form. Thread.Sleep(5) first pauses the request for 5 milliseconds.
        /// </summary>
        protected void DdlRevName_OnSelectedIndexChanged(object sender, EventArgs e)
        {

            Thread.Sleep(5);
            BindCategory();
            Checkselcetion();

        }

        /// <summary>
        /// A category change rebinds only the sub categories. The location, frequency and amount
        /// lists keep their items until their own parent changes.
        /// </summary>
        protected void catname_OnSelectedIndexChanged(object sender, EventArgs e)
        {

            Thread.Sleep(5);
            BindType();
            Checkselcetion();

        }

        /// <summary>
        /// A sub category change rebinds the locations from the controls through BindLocationEdit.
        /// </summary>
        protected void catgrpname_OnSelectedIndexChanged(object sender, EventArgs e)
        {

            Thread.Sleep(5);
            BindLocationEdit();
            Checkselcetion();

        }

        /// <summary>
        /// Here the check runs before the bind, unlike in the three handlers above, so LblMsg
        /// reflects the lists as they were before the frequency list is refreshed.
        /// </summary>
        protected void DdlLocal_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            Thread.Sleep(5);
            Checkselcetion();
            BindFrequencyInterpretEdit();

        }

        /// <summary>
        /// A frequency change refreshes the amount list; BindAmountRealEdit adds no placeholder, so
        /// the first amount becomes selected.
        /// </summary>
        protected void DdlFreName_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            Thread.Sleep(5);
            Checkselcetion();
            BindAmountRealEdit();
        }

        /// <summary>
        /// Returns to the payer creation page without saving any Session state.
        /// </summary>
        protected void BtnTrigger_OnClick(object sender, EventArgs e)
        {
            Response.Redirect("~/CreatePayer");
        }

            /// <summary>
            /// Deletes the record whose id Checkagent stored in LblExitRevPayerID. A non-numeric
            /// label makes Convert.ToInt64 throw before DeleteRecord runs, outside any catch on
            /// this page.
            /// </summary>
            protected void BtnDelete_OnClick(object sender, EventArgs e)
            {
                var revPayerId = Convert.ToInt64(LblExitRevPayerID.Text);
                DeleteRecord(revPayerId);
            }
        /// <summary>
        /// Appends years to ddlyear from the current year down to 1980, then appends the current
        /// year minus 2, the current year minus 1 and the current year. For a current year Y the
        /// list ends 1981, 1980, Y-2, Y-1, Y. Items are added after whatever ddlyear already holds.
        /// </summary>
        private void bind_year_ddl()
        {

            int year = DateTime.Now.Year; Int32 currentyear;
            for (int i = year; i >= 1980; i--)
            {
                ddlyear.Items.Add(i.ToString());
            }
            currentyear = DateTime.Today.Year;
            for (int i = 2; i >= 0; i--)
            {
                ddlyear.Items.Add((currentyear - i).ToString());
            }

        }
        /// <summary>
        /// Adds twelve items to ddlmonth. Each item's text is the current culture's name for that
        /// month and its value is the month number, "1" to "12". In an English culture, for
        /// example, January has value "1".
        /// </summary>
        private void bind_month_ddl()
        {
            for (int i = 1; i <= 12; i++)
            {
                if (DateTimeFormatInfo.CurrentInfo != null)
                {
                    ddlmonth.Items.Add(
                        new ListItem(DateTimeFormatInfo.CurrentInfo.GetMonthName(i),
                            i.ToString()));
                }
            }
        }
        /// <summary>
        /// When DisplayRecord has set ChosenAgentUtin, stores the UTIN with trailing spaces trimmed
        /// in Session["PayerUtinAddMore"] and goes to ~/AdditionalPayerSetup. Otherwise it sets
        /// LblMsg and redirects to ~/CreatePayer.
        /// </summary>
        protected void BtnAddMore_OnClick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Convert.ToString(ChosenAgentUtin.Text)))
            {
                Session["PayerUtinAddMore"] =
                    SessionNullChecker.ObjectToString(ChosenAgentUtin.Text.TrimEnd());
                Response.Redirect("~/AdditionalPayerSetup");
                return;
            }

            LblMsg.Text = "Please make a valid selection from the payer dropdownlist";
            Response.Redirect("~/CreatePayer");

        }
    }
}
