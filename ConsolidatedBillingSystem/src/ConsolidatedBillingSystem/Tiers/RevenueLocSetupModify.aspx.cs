/*
 * Runs a Web Forms page for changing the per-location amounts of a revenue rate setup that already
 * exists. On first load, Page_Load copies the revenue, category, sub-category and description ids
 * from Session into labels and fills the mode, frequency and category lists. BindGridViewExist
 * then loads the current amounts into RptRevenueLocation and selects the stored values in the
 * lists, which calls BindRevenueCategoryGrp to fill the sub-categories. BtnSave goes through
 * Checkexistrecord, which refuses an unchanged row and otherwise lets CheckApproveStatus update in
 * place or queue the edit for approval. The new-location button lists unpriced locations through
 * BindGridViewExistAll and BindLocation1, and SaveNew bulk-inserts their amounts.
 */
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using Serilog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RevenueLocSetupModify : System.Web.UI.Page
    {
        /// <summary>
        /// Page instances are created per request, so this connection and the fields below never
        /// outlive one request.
        /// </summary>
        readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        public SqlCommand Cmd = new SqlCommand();
        public SqlDataReader Dr;
        public DataSet Ds;
        /// <summary>
        /// Shared result table for the two stored procedure calls that go through Sdp. Fill appends
        /// rather than replaces, so rows pile up within a request until DeleteRecord clears it. A
        /// new page instance per request means it starts empty each time.
        /// </summary>
        public DataTable Dt = new DataTable();
        /// <summary>
        /// One adapter serves both usp_Updated3RevRateSetup and DeleteRecord. Each caller assigns
        /// its own SelectCommand just before Fill, so the adapter holds whichever command was set
        /// last.
        /// </summary>
        public SqlDataAdapter Sdp = new SqlDataAdapter();

        #region PageEvent
        protected void Page_Load(object sender, EventArgs e)
        {
            // Everything in this block runs only on the first request. On postbacks the labels,
            // list items, selections and repeater rows come back from view state, and binding
            // again here would overwrite what the user typed or chose.
            if (!IsPostBack)
            {
                // Convert.ToString turns a missing Session entry into an empty string, not null.
                // The null-or-empty test below therefore catches both a key that was never set and
                // one set to a blank value.
                var instid = Convert.ToString(Session["InstitutionCode"]);

                // A session without an institution code cannot scope any query on this page, so
                // the user is sent to the access-denied page.
                if (string.IsNullOrEmpty(instid))
                {
                    // The one-argument Redirect ends the response by throwing
                    // ThreadAbortException. The return after it only makes the early exit visible
                    // in the code.
                    Response.Redirect("~/AccessDenied");
                    return;
                }
                LblMsg.Visible = false;
                // Btnsavenew stays hidden until BindLocation1 finds locations without an amount.
                // Until then BtnSave, made visible by BindGridViewExist, is the only save path.
                Btnsavenew.Visible = false;
                // Session values are copied into labels, so they persist in view state across
                // postbacks. The binders and saves read the labels from then on.
                LblRevID.Text = Convert.ToString(Session["DrpRevVal"]);
                // Two separate ids come from two Session keys. LblrevcattypeID feeds @RevCatTypeID
                // in the load and save queries, and LblCatTyID feeds @CategTypeID in
                // BindGridViewExist.
                LblrevcattypeID.Text = Convert.ToString(Session["LblrevcattypeID"]);
                LblCatTyID.Text = Convert.ToString(Session["LblCatTypeID"]);
                // ToUpper affects only the displayed revenue name. Every query uses the id in
                // LblRevID, never this text.
                LblRevname.Text = Convert.ToString(Session["DrpRevValItem"]).ToUpper();
                // LblRevCatIDs holds the category id that BindGridViewExist converts to int for
                // @CategoryID. Empty or non-numeric text here makes that conversion throw.
                LblRevCatIDs.Text = Convert.ToString(Session["LblCatgoryIDs"]);
                // This starts as the Session copy, but BindGridViewExist and the other binders
                // overwrite it with RevdespID from their first row. DeleteRecord later reads the
                // value left here.
                lblRevdespID.Text = Convert.ToString(Session["revdespid"]);
                PlaceHodaRevAlias.Visible = false;
                LblRevname.Enabled = false;
                // The three lists are disabled, so the category, sub-category and frequency stay
                // as loaded from the existing setup. The user cannot choose different ones while
                // editing amounts.
                DdlFreName.Enabled = false;
                DdlCatName.Enabled = false;
                DdlCatType.Enabled = false;
                // The lists must hold their items before BindGridViewExist runs, because it
                // assigns SelectedValue on them. Assigning a value that a list does not contain
                // throws.
                BindRevenueMode();
                // BindGridViewExist selects the stored FrequencyID in DdlFreName, so the frequency
                // list has to be filled first as well.
                BindFrequency();
                BindRevenueCategory();
                // BindGridViewExist needs the category and sub-category lists filled first,
                // because it selects values in them.
                BindGridViewExist();
                PlaceHolderGridEdits.Visible = false;
                // This runs after BindGridViewExist, so it overrides the Visible = true that
                // method sets when it finds rows. The edit panel therefore starts hidden whether
                // or not rows were found.
                Paneledition.Visible = false;
                PanelnewEntries.Visible = false;
                // LblEditMsg is set last so it shows whatever the binders did. The binders write
                // their own errors to LblMsg and lblBadMessage.
                LblEditMsg.Text = "You are now in modification mode";
                LblEditMsg.Visible = true;
            }
        }

        protected override void OnUnload(EventArgs e)
        {
            // Unload runs after rendering. Disposing here also closes _con if it is still open, so
            // the shared connection is released at the end of each request whether or not a method
            // closed it.
            _con.Dispose();
            base.OnUnload(e);
        }
        #endregion

        #region Gridview
        /// <summary>
        /// Fills DdlCatName with the distinct categories for the revenue in LblRevID, the MinID and
        /// the institution code in Session. The query runs on its own connection built from the
        /// constr entry. An empty result leaves the list unbound and shows a red message.
        /// </summary>
        public void BindRevenueCategory()
        {
            // errMsg records a failure inside the catch so the redirect can happen after the try.
            // An empty result or validation message leaves it false, and the page renders
            // normally.
            var errMsg = false;
            try
            {
                //Your Connection String
                var connStr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                // _con is opened here, but the query below runs on the separate con. _con stays
                // open until a later method closes it or OnUnload disposes it.
                if (_con.State == ConnectionState.Closed)
                {
                    _con.Open();
                }
                // BindRevenueCategoryGrp reads one CategoryGrpName per sub-category from this same
                // view, so a category can span several rows. DISTINCT collapses them to one list
                // entry per CategoryName and CategoryID pair.
                string sqlQuery = "SELECT DISTINCT CategoryName, CategoryID FROM VwCategoryVsSubCategory WHERE  MinID = @MinID AND InstitutionCode = @InstitutionCode AND RevenueID = @RevenueID AND IsDeleted = 0";

                using (var con = new SqlConnection(connStr))
                {
                    using (var cmd = new SqlCommand(sqlQuery, con))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        // Convert.ToInt32 maps a missing Session value to 0 instead of throwing. A
                        // lost session therefore queries MinID 0 and InstitutionCode 0, which
                        // normally return no rows and lead to the message branch.
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]));
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                        // The revenue id goes in as label text, so AddWithValue sends it as a
                        // string parameter. SQL Server converts it for the comparison with
                        // RevenueID.
                        cmd.Parameters.AddWithValue("@RevenueID", LblRevID.Text);
                        var sda = new SqlDataAdapter(cmd);
                        var dt = new DataTable();
                        // Fill returns the number of rows it added. Here i is the number of
                        // distinct categories, and zero means there is nothing to offer.
                        var i = sda.Fill(dt);
                        if (i > 0)
                        {
                            DdlCatName.DataSource = dt;
                            DdlCatName.DataTextField = "CategoryName";
                            DdlCatName.DataValueField = "CategoryID";
                            DdlCatName.DataBind();
                            // The placeholder item has no value, so its value equals its text.
                            // int.TryParse in BindRevenueCategoryGrp then fails and the "valid
                            // selection" message is shown instead of running a query.
                            DdlCatName.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-- Select Category Name --"));
                        }
                        else
                        {
                            LblMsg.Text = @"Please make a valid selection";
                            LblMsg.Visible = true;
                            LblMsg.ForeColor = Color.Red;
                        }

                        // The using block would close the connection anyway. This explicit close
                        // only makes that happen before disposal.
                        if (con.State == ConnectionState.Open) { con.Close(); }
                    }
                }
            }
            catch (Exception ex)
            {
                //Linenoinmsg.
                var linenoinmsg = ex.StackTrace.Substring(ex.StackTrace.Length - 8, 8);
                var errorModel = ex.GetType().Name;
                var exceptiontype = ex.GetType().ToString();
                var exceptiondetails = ex.Message;
                var PageUrl = HttpContext.Current.Request.Url.ToString();
                var methodName = "BindRevenueCategory";
                var errordetails = ("Method Name:  " + methodName + "\t\n | Error Line No : " + linenoinmsg + "\t\n | Error Message : " + errorModel + "\t\n |\t\n  Exception Type : " + exceptiontype + "\t\n | Error Details : " + exceptiondetails + "\t\n | Error Page Url : " + PageUrl);

                Console.WriteLine(ex.Message);
                // A new Serilog logger writes straight to the dbo.Logs table, which must already
                // exist because autoCreateSqlTable is false.
                var logmessage = new Serilog.LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();

                // Fatal is the highest Serilog level, so the entry passes the default minimum
                // level. No MinimumLevel is configured on this logger.
                logmessage.Fatal("An Exception Error as occurred in an Application Url (" + PageUrl + ") with the following details : - " + errordetails);

                errMsg = true;
            }
            // The redirect sits outside the try on purpose. Response.Redirect ends the response by
            // throwing ThreadAbortException, so a redirect inside the try would be caught by the
            // general catch below.
            if (errMsg) { Response.Redirect("~/Issues"); }
        }
        /// <summary>
        /// Loads the amounts of the one setup named by six ids from the labels and Session into
        /// RptRevenueLocation, both approved and pending. On success it selects the stored
        /// category, sub-category and frequency, records the approval state for CheckApproveStatus
        /// and shows the edit panel with BtnSave. With no rows it empties the repeater and shows
        /// the error popup.
        /// </summary>
        private void BindGridViewExist()
        {
            var errMsg = false;
            try
            {
                //Your Connection String
                var connStr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                if (_con.State == ConnectionState.Closed)
                {
                    _con.Open();
                }
                // IsApproved = 1 OR IsApproved = 0 admits both states but excludes NULL. Rows
                // still waiting for approval therefore load here and can be edited.
                string sqlQuery = "SELECT * FROM VwSetupPayerParameters where VwSetupPayerParameters.RevenueID = @RevenueID AND VwSetupPayerParameters.InstitutionCode = @InstitutionCode AND VwSetupPayerParameters.MinID = @MinID AND VwSetupPayerParameters.IsDeleted = 0 AND (VwSetupPayerParameters.IsApproved = 1 OR VwSetupPayerParameters.IsApproved = 0) AND VwSetupPayerParameters.CategoryID = @CategoryID AND VwSetupPayerParameters.CategTypeID = @CategTypeID AND VwSetupPayerParameters.RevdespID = @RevdespID AND VwSetupPayerParameters.RevCatTypeID = @RevCatTypeID ";

                using (var con = new SqlConnection(connStr))
                {
                    using (var cmd = new SqlCommand(sqlQuery, con))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        cmd.Parameters.AddWithValue("@RevenueID", LblRevID.Text);
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]));
                        // These Convert.ToInt32 calls throw on empty label text, for example when
                        // the Session keys were missing. The catch then redirects to the issues
                        // page.
                        cmd.Parameters.AddWithValue("@CategoryID", Convert.ToInt32(LblRevCatIDs.Text));
                        cmd.Parameters.AddWithValue("@CategTypeID", Convert.ToInt32(LblCatTyID.Text));
                        cmd.Parameters.AddWithValue("@RevdespID", Convert.ToInt32(lblRevdespID.Text));
                        cmd.Parameters.AddWithValue("@RevCatTypeID", Convert.ToInt32(LblrevcattypeID.Text));
                        var sda = new SqlDataAdapter(cmd);
                        var dt = new DataTable();
                        sda.Fill(dt);

                        // Zero rows means no live row matches all six ids together. The else
                        // branch then clears the repeater and shows the error popup, and the lists
                        // keep no stored selection.
                        if (dt.Rows.Count > 0)
                        {
                            RptRevenueLocation.DataSource = dt;
                            RptRevenueLocation.DataBind();
                            // Every loaded row already matched @RevdespID from this same label.
                            // Copying the first row's RevdespID back therefore leaves the value
                            // unchanged in practice.
                            lblRevdespID.Text = dt.Rows[0]["RevdespID"].ToString();
                            // The category must be selected before BindRevenueCategoryGrp runs,
                            // because that method reads DdlCatName.SelectedValue to load the
                            // sub-categories. DdlCatType only holds the CategTypeID item after
                            // that call.
                            DdlCatName.SelectedValue = dt.Rows[0]["CategoryID"].ToString();
                            BindRevenueCategoryGrp();
                            // DdlFreName was filled by BindFrequency in Page_Load. The stored
                            // FrequencyID must be one of its values, or this assignment throws and
                            // the catch redirects.
                            DdlFreName.SelectedValue = dt.Rows[0]["FrequencyID"].ToString();
                            // This selection works only after BindRevenueCategoryGrp has filled
                            // DdlCatType. Setting a value the list does not contain throws, and
                            // the catch then sends the user to the issues page.
                            DdlCatType.SelectedValue = dt.Rows[0]["CategTypeID"].ToString();
                            // This holds the text of a bool from the first row, "True" or "False".
                            // CheckApproveStatus compares against the exact string "False" to
                            // choose between a direct update and the approval queue.
                            LblAppoveStatus.Text = dt.Rows[0]["IsApproved"].ToString();

                            Paneledition.Visible = true;
                            // Of the two save buttons, only BtnSave is offered at this point.
                            // Btnsavenew appears only when BindLocation1 finds unpriced locations.
                            Btnsavenew.Visible = false;
                            BtnSave.Visible = true;

                            // Each pass overwrites TxtAlias, so the alias shown is the one in the
                            // last repeater row.
                            foreach (RepeaterItem item in RptRevenueLocation.Items)
                            {
                                var lblMyId = (Label)item.FindControl("lblalisme");
                                TxtAlias.Text = lblMyId.Text;
                            }
                        }
                        else
                        {
                            // Binding null clears any rows the repeater held in view state from an
                            // earlier render.
                            RptRevenueLocation.DataSource = null;
                            RptRevenueLocation.DataBind();
                            // The popup runs through a startup script registered under the key
                            // "alert". lblBadMessage carries the text that accompanies it.
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            LblMsg.Text = "We are sorry something went wrong, please try again.";
                            lblBadMessage.Text = LblMsg.Text;
                        }
                    }
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                //Linenoinmsg.
                var linenoinmsg = ex.StackTrace.Substring(ex.StackTrace.Length - 8, 8);
                var errorModel = ex.GetType().Name;
                var exceptiontype = ex.GetType().ToString();
                var exceptiondetails = ex.Message;
                var PageUrl = HttpContext.Current.Request.Url.ToString();
                var methodName = "BindGridViewExist";
                var errordetails = ("Method Name:  " + methodName + "\t\n | Error Line No : " + linenoinmsg + "\t\n | Error Message : " + errorModel + "\t\n |\t\n  Exception Type : " + exceptiontype + "\t\n | Error Details : " + exceptiondetails + "\t\n | Error Page Url : " + PageUrl);

                Console.WriteLine(ex.Message);
                var logmessage = new Serilog.LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();

                logmessage.Fatal("An Exception Error as occurred in an Application Url (" + PageUrl + ") with the following details : - " + errordetails);

                errMsg = true;
            }
            // The redirect stays outside the try so the catch cannot swallow the
            // ThreadAbortException that Response.Redirect raises.
            if (errMsg) { Response.Redirect("~/Issues"); }
        }
        /// <summary>
        /// Rebinds RptRevenueLocation with every approved, live amount for the revenue and
        /// RevCatTypeID, without BindGridViewExist's category and RevdespID filters. It then
        /// reselects the lists from the first row and calls BindLocation1 to offer the locations
        /// that still have no amount. btnnewloc_OnClick is its only caller in this page.
        /// </summary>
        private void BindGridViewExistAll()
        {
            var errMsg = false;
            try
            {
                //Your Connection String
                var connStr = Constants.Conn;
                if (_con.State == ConnectionState.Closed)
                {
                    _con.Open();
                }

                // Only rows with IsApproved = 1 are loaded. A location whose only amount is still
                // pending is therefore not in the repeater and is not excluded from
                // BindLocation1's list.
                string sqlQuery = "SELECT * FROM VwRevCatTypeLocComp where VwRevCatTypeLocComp.RevenueID = @RevenueID AND VwRevCatTypeLocComp.RevCatTypeID = @RevCatTypeID AND VwRevCatTypeLocComp.InstitutionCode = @InstitutionCode AND MinID = @MinID AND VwRevCatTypeLocComp.IsApproved = 1 AND VwRevCatTypeLocComp.IsDeleted = 0";

                using (var con = new SqlConnection(connStr))
                {
                    using (var cmd = new SqlCommand(sqlQuery, con))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        cmd.Parameters.AddWithValue("@RevenueID", LblRevID.Text);
                        cmd.Parameters.AddWithValue("@RevCatTypeID", LblrevcattypeID.Text);
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]));
                        var sda = new SqlDataAdapter(cmd);
                        var dt = new DataTable();
                        sda.Fill(dt);

                        RptRevenueLocation.DataSource = dt;
                        RptRevenueLocation.DataBind();
                        // Rows[0] is read without a count check. An empty result throws here, and
                        // the catch logs it and redirects to the issues page.
                        lblRevdespID.Text = dt.Rows[0]["RevdespID"].ToString();
                        DdlCatName.SelectedValue = dt.Rows[0]["CategoryID"].ToString();
                        // BindRevenueCategoryGrp rebinds DdlCatType from scratch and discards its
                        // earlier items and selection. CategTypeID can therefore only be selected
                        // after this call.
                        BindRevenueCategoryGrp();
                        DdlFreName.SelectedValue = dt.Rows[0]["FrequencyID"].ToString();
                        DdlCatType.SelectedValue = dt.Rows[0]["CategTypeID"].ToString();

                        foreach (RepeaterItem item in RptRevenueLocation.Items)
                        {
                            var lblMyId = (Label)item.FindControl("lblalisme");
                            TxtAlias.Text = lblMyId.Text;
                        }
                        // This must run after RptRevenueLocation is bound, because BindLocation1
                        // builds its exclusion list from that repeater's lblMyId labels.
                        BindLocation1(); //Bind new Location
                    }
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                //Linenoinmsg.
                var linenoinmsg = ex.StackTrace.Substring(ex.StackTrace.Length - 8, 8);
                var errorModel = ex.GetType().Name;
                var exceptiontype = ex.GetType().ToString();
                var exceptiondetails = ex.Message;
                var PageUrl = HttpContext.Current.Request.Url.ToString();
                var methodName = "BindRevenue";
                var errordetails = ("Method Name:  " + methodName + "\t\n | Error Line No : " + linenoinmsg + "\t\n | Error Message : " + errorModel + "\t\n |\t\n  Exception Type : " + exceptiontype + "\t\n | Error Details : " + exceptiondetails + "\t\n | Error Page Url : " + PageUrl);

                Console.WriteLine(ex.Message);
                var logmessage = new Serilog.LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();

                logmessage.Fatal("An Exception Error as occurred in an Application Url (" + PageUrl + ") with the following details : - " + errordetails);

                errMsg = true;
            }
            // The redirect stays outside the try so the ThreadAbortException from
            // Response.Redirect is not caught and logged as a failure.
            if (errMsg) { Response.Redirect("~/Issues"); }
        }
        /// <summary>
        /// Reloads RptRevenueLocation with every live amount for the revenue, whatever its approval
        /// state, then reselects the lists from the first row and refreshes TxtAlias. Its catch
        /// differs from the other binders: it writes a log file and queues an email through
        /// Hangfire instead of logging through Serilog.
        /// </summary>
        private void BindGridViewExistForFresh()
        {
            var errMsg = false;
            try
            {
                //Your Connection String
                var connStr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                if (_con.State == ConnectionState.Closed)
                {
                    _con.Open();
                }

                string sqlQuery = "SELECT * FROM VwRevCatTypeLocComp where RevenueID = @RevenueID AND RevCatTypeID = @RevCatTypeID AND InstitutionCode = @InstitutionCode AND MinID = @MinID AND IsDeleted = 0 ";

                using (var con = new SqlConnection(connStr))
                {
                    using (var cmd = new SqlCommand(sqlQuery, con))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        cmd.Parameters.AddWithValue("@RevenueID", LblRevID.Text);
                        cmd.Parameters.AddWithValue("@RevCatTypeID", LblCatTyID.Text);
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]));
                        var sda = new SqlDataAdapter(cmd);
                        var dt = new DataTable();
                        sda.Fill(dt);

                        RptRevenueLocation.DataSource = dt;
                        RptRevenueLocation.DataBind();
                        // Rows[0] is read without a count check. An empty result throws, and the
                        // catch logs it to file and mail, then redirects.
                        lblRevdespID.Text = dt.Rows[0]["RevdespID"].ToString();
                        DdlCatName.SelectedValue = dt.Rows[0]["CategoryID"].ToString();
                        BindRevenueCategoryGrp();
                        DdlFreName.SelectedValue = dt.Rows[0]["FrequencyID"].ToString();
                        DdlCatType.SelectedValue = dt.Rows[0]["CategTypeID"].ToString();

                        foreach (RepeaterItem item in RptRevenueLocation.Items)
                        {
                            var lblMyId = (Label)item.FindControl("lblalisme");
                            TxtAlias.Text = lblMyId.Text;
                        }
                    }
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                    Console.Write(ex.Message);
                    var createlog = new ConsolidatedBillingSystem.ErrorLog.CreateLogFiles();
                    // Server.MapPath resolves "Logs/ErrorLog" relative to the folder of the
                    // current page, so the path is built under that folder's Logs directory.
                    createlog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                    // The mail is queued as a Hangfire background job, so sending it does not hold
                    // up the redirect to the issues page.
                    Hangfire.BackgroundJob.Enqueue(() => ConsolidatedBillingSystem.ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(), ex.Message));
                
                errMsg = true;
            }
            // The redirect stays outside the try so the catch cannot swallow the
            // ThreadAbortException from Response.Redirect.
            if (errMsg) { Response.Redirect("~/Issues"); }
        }
        /// <summary>
        /// Fills DdlCatType with the distinct sub-categories of the category selected in
        /// DdlCatName, within the current revenue, MinID and institution scope. The category change
        /// handlers call it, and so does each binder after it selects a stored category. A
        /// selection that does not parse stops with a message before any query runs.
        /// </summary>
        public void BindRevenueCategoryGrp()
        {
            var errMsg = false;
            try
            {
                // This guards against the placeholder item and empty selections. Only an integer
                // category id reaches the query.
                var valid = int.TryParse("" + DdlCatName.SelectedValue + "", out var id);
                // This return happens inside the try, so errMsg stays false and no redirect
                // follows. The message is shown on the same page.
                if (!valid) { LblMsg.Visible = true; LblMsg.Text = "Please make a valid selection"; return; }
                //Your Connection String
                var connStr = Constants.Conn;
                if (_con.State == ConnectionState.Closed)
                {
                    _con.Open();
                }
                string sqlQuery = "SELECT DISTINCT CategoryGrpName, CategTypeID FROM VwCategoryVsSubCategory WHERE CategoryID = @CategoryID AND RevenueID = @RevenueID AND MinID = @MinID AND InstitutionCode = @InstitutionCode AND IsDeleted = 0";

                using (var con = new SqlConnection(connStr))
                {
                    using (var cmd = new SqlCommand(sqlQuery, con))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        cmd.Parameters.AddWithValue("@CategoryID", id);
                        cmd.Parameters.AddWithValue("@RevenueID", LblRevID.Text);
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]));
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                        var sda = new SqlDataAdapter(cmd);
                        var dt = new DataTable();
                        var i = sda.Fill(dt);

                        if (i > 0)
                        {
                            DdlCatType.DataSource = dt;
                            DdlCatType.DataTextField = "CategoryGrpName";
                            DdlCatType.DataValueField = "CategTypeID";
                            // DataBind replaces the list's items, so switching category discards
                            // the previous sub-category list and any sub-category chosen from it.
                            DdlCatType.DataBind();
                            // The placeholder has no value. int.TryParse in Save and SaveNew
                            // rejects it as an invalid sub-category.
                            DdlCatType.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-- Select Sub Category Name --"));
                            // A successful load hides a "valid selection" message that an earlier
                            // postback may have left visible.
                            LblMsg.Visible = false;
                        }
                        else
                        {
                            // DdlCatType is not rebound on an empty result, so it keeps whatever
                            // items and selection it held before.
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);

                            LblMsg.Text = "Please make a valid selection";
                            LblMsg.Visible = true;
                            LblMsg.ForeColor = Color.Red;
                            lblBadMessage.Text = LblMsg.Text;


                        }

                        if (con.State == ConnectionState.Open) { con.Close(); }
                    }
                }
            }
            catch (Exception ex)
            {
                //Linenoinmsg.
                var linenoinmsg = ex.StackTrace.Substring(ex.StackTrace.Length - 8, 8);
                var errorModel = ex.GetType().Name;
                var exceptiontype = ex.GetType().ToString();
                var exceptiondetails = ex.Message;
                var PageUrl = HttpContext.Current.Request.Url.ToString();
                var methodName = "BindRevenueCategoryGrp";
                var errordetails = ("Method Name:  " + methodName + "\t\n | Error Line No : " + linenoinmsg + "\t\n | Error Message : " + errorModel + "\t\n |\t\n  Exception Type : " + exceptiontype + "\t\n | Error Details : " + exceptiondetails + "\t\n | Error Page Url : " + PageUrl);

                Console.WriteLine(ex.Message);
                var logmessage = new Serilog.LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();

                logmessage.Fatal("An Exception Error as occurred in an Application Url (" + PageUrl + ") with the following details : - " + errordetails);

                errMsg = true;
            }
            // The redirect stays outside the try for the same ThreadAbortException reason as the
            // other binders.
            if (errMsg) { Response.Redirect("~/Issues"); }
        }
        protected void DdlRevName_SelectedIndexChanged(object sender, EventArgs e)
        { }
        #endregion

        #region Bind List
        //Bind RevenueMode
        private void BindRevenueMode()
        {
            // DdlRevMode is filled through RevenueModeServices rather than a query on this page.
            // An empty RevenueMode model is passed to RevenueMode_List, and the returned list
            // binds by RevenueModeName and RevenueModeID.
            var errMsg = false;
            try
            {
                var model = new RevenueMode();
                var bizRule = new RevenueModeServices();
                var lst = bizRule.RevenueMode_List(model);
                DdlRevMode.DataSource = lst;
                DdlRevMode.DataTextField = "RevenueModeName";
                DdlRevMode.DataValueField = "RevenueModeID";
                DdlRevMode.DataBind();
                // The placeholder carries value "0", so it passes a null-or-blank check but stands
                // for no mode.
                DdlRevMode.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-- Select Revenue Mode --", "0"));
            }
            catch (Exception ex)
            {
                //Linenoinmsg.
                var linenoinmsg = ex.StackTrace.Substring(ex.StackTrace.Length - 8, 8);
                var errorModel = ex.GetType().Name;
                var exceptiontype = ex.GetType().ToString();
                var exceptiondetails = ex.Message;
                var PageUrl = HttpContext.Current.Request.Url.ToString();
                var methodName = "BindRevenueMode";
                var errordetails = ("Method Name:  " + methodName + "\t\n | Error Line No : " + linenoinmsg + "\t\n | Error Message : " + errorModel + "\t\n |\t\n  Exception Type : " + exceptiontype + "\t\n | Error Details : " + exceptiondetails + "\t\n | Error Page Url : " + PageUrl);

                Console.WriteLine(ex.Message);
                var logmessage = new Serilog.LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();

                logmessage.Fatal("An Exception Error as occurred in an Application Url (" + PageUrl + ") with the following details : - " + errordetails);

                errMsg = true;
            }
            if (errMsg) { Response.Redirect("~/Issues"); }
        }
        //Bind Frequency
        private void BindFrequency()
        {
            // Same service-layer pattern as BindRevenueMode. An empty Frequency model goes to
            // Frequency_List, and the result binds by FrequencyName and FrequencyID. Save and
            // SaveNew rebind this list after each save attempt to reset it.
            var errMsg = false;
            try
            {
                var model = new Frequency();
                var bizRule = new FrequencyServices();
                System.Collections.Generic.List<Frequency> lst = bizRule.Frequency_List(model);
                DdlFreName.DataSource = lst;
                DdlFreName.DataTextField = "FrequencyName";
                DdlFreName.DataValueField = "FrequencyID";
                DdlFreName.DataBind();
                // The placeholder value "0" parses as an integer. Save's TryParse check therefore
                // accepts it, so it does not reject "no frequency" on its own.
                DdlFreName.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-- Select Frequncy --", "0"));
            }
            catch (Exception ex)
            {
                //Linenoinmsg.
                var linenoinmsg = ex.StackTrace.Substring(ex.StackTrace.Length - 8, 8);
                var errorModel = ex.GetType().Name;
                var exceptiontype = ex.GetType().ToString();
                var exceptiondetails = ex.Message;
                var PageUrl = HttpContext.Current.Request.Url.ToString();
                var methodName = "BindFrequency";
                var errordetails = ("Method Name:  " + methodName + "\t\n | Error Line No : " + linenoinmsg + "\t\n | Error Message : " + errorModel + "\t\n |\t\n  Exception Type : " + exceptiontype + "\t\n | Error Details : " + exceptiondetails + "\t\n | Error Page Url : " + PageUrl);

                Console.WriteLine(ex.Message);
                var logmessage = new Serilog.LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();

                logmessage.Fatal("An Exception Error as occurred in an Application Url (" + PageUrl + ") with the following details : - " + errordetails);

                errMsg = true;
            }
            if (errMsg) { Response.Redirect("~/Issues"); }
        }
        protected void DdlCatName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new category needs its own sub-category list, so the change rebuilds DdlCatType.
            // Any sub-category chosen earlier is lost and must be picked again.
            BindRevenueCategoryGrp();
        }
        #endregion

        #region BindLocatiomn1
        //BindLocation1
        private void BindLocation1()
        {
            // Finds the revenue's approved, live locations that have no row in RptRevenueLocation
            // and binds them to RptRevLocationEdit, where amounts can be typed for them. With
            // matches it switches the page to the new-location save path. With none it locks the
            // page and reports that no new locations exist.
            var errMsg = false;
            try
            {
                // count tracks the position in the repeater so the comma logic can tell when it
                // has reached the last item.
                var count = 0;
                var myId = string.Empty;
                // Using your connection String
                var connStr = Constants.Conn;
                if (_con.State == ConnectionState.Closed)
                {
                    _con.Open();
                }
                // This reads the rows already bound to RptRevenueLocation, so BindGridViewExistAll
                // must bind them first. The existing locations are then excluded and only new ones
                // are offered.
                foreach (RepeaterItem item in RptRevenueLocation.Items)
                {
                    var lblMyId = (Label)item.FindControl("lblMyId");
                    // Each location id goes through Convert.ToInt32, so only integer text reaches
                    // the list. For rows with ids 3, 7 and 12 the loop builds "3,7,12".
                    myId += Convert.ToInt32(lblMyId.Text);
                    // A comma is added after every item except the last: with 3 rows, commas
                    // follow items 1 and 2 only.
                    if ((count + 1) < RptRevenueLocation.Items.Count) { myId += ","; }
                    count++;
                }

                using (var con = new SqlConnection(connStr))
                {
                    // The id list is spliced into the SQL text because a single SqlParameter
                    // cannot stand for the values of an IN list. The remaining values still go in
                    // as parameters.
                    string sqlQuery = string.Format("SELECT * FROM RevenueLocation where RevenueID=@RevenueID and InstitutionCode =@InstitutionCode AND MinID =@MinID AND IsDeleted = 0 AND IsApproved = 1 AND RevenueLocation.LocationID NOT IN ({0})", myId);
                    // Only integers produced by Convert.ToInt32 reach the spliced IN list, so it
                    // can hold only digits, minus signs and commas. The other three values are
                    // bound as parameters.
                    using (var cmd = new SqlCommand(sqlQuery, con))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        cmd.Parameters.AddWithValue("@RevenueID", LblRevID.Text);
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]));
                        var sda = new SqlDataAdapter(cmd);
                        var dt = new DataTable();
                        // i is the number of unpriced locations. Zero sends the page into the
                        // locked state below.
                        var i = sda.Fill(dt);

                        if (i > 0)
                        {
                            // The new-location rows are kept in Session under "localresults" for
                            // use on later requests.
                            Session["localresults"] = dt;
                            RptRevLocationEdit.DataSource = dt;
                            RptRevLocationEdit.DataBind();
                            // The grid of existing amounts is locked so only the new-location
                            // repeater can be edited. Btnsavenew, which calls SaveNew, becomes the
                            // save path.
                            Panel1stGrid.Enabled = false;
                            // PlaceHolderGridEdits was hidden in Page_Load. Showing it now exposes
                            // RptRevLocationEdit for the new amounts.
                            PlaceHolderGridEdits.Visible = true;
                            Btnsavenew.Visible = true;
                            BtnSave.Visible = false;
                        }
                        else
                        {
                            // With no new locations, both save buttons are hidden and disabled and
                            // the whole page panel is locked, so nothing can be saved from this
                            // state.
                            Panel1stGrid.Enabled = false;
                            PanelAll.Enabled = false;
                            Btnsavenew.Visible = false;
                            BtnSave.Visible = false;
                            PanelHideBtns.Visible = false;
                            Btnsavenew.Enabled = false;
                            BtnSave.Enabled = false;
                            RptRevLocationEdit.DataSource = null;
                            RptRevLocationEdit.DataBind();
                            LblMsg.Text = "There are no new locations";
                            LblMsg.ForeColor = Color.Red;
                            LblMsg.Visible = true;
                        }
                    }
                }
                // The separate con is closed by its using block. This line closes only the shared
                // _con opened at the start of the method.
                if (_con.State == ConnectionState.Open) { _con.Close(); }
            }
            catch (Exception ex)
            {
                //Linenoinmsg.
                var linenoinmsg = ex.StackTrace.Substring(ex.StackTrace.Length - 8, 8);
                var errorModel = ex.GetType().Name;
                var exceptiontype = ex.GetType().ToString();
                var exceptiondetails = ex.Message;
                var PageUrl = HttpContext.Current.Request.Url.ToString();
                var methodName = "BindLocation1";
                var errordetails = ("Method Name:  " + methodName + "\t\n | Error Line No : " + linenoinmsg + "\t\n | Error Message : " + errorModel + "\t\n |\t\n  Exception Type : " + exceptiontype + "\t\n | Error Details : " + exceptiondetails + "\t\n | Error Page Url : " + PageUrl);

                Console.WriteLine(ex.Message);
                var logmessage = new Serilog.LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();

                logmessage.Fatal("An Exception Error as occurred in an Application Url (" + PageUrl + ") with the following details : - " + errordetails);

                errMsg = true;
            }
            if (errMsg) { Response.Redirect("~/Issues"); }
        }
        #endregion

        #region SP
        /// <summary>
        /// Runs usp_Updated3RevRateSetup on the shared _con and Sdp with the revenue location id
        /// from Session["revloceditids"], the user name and the revenue id. The result rows are
        /// collected into Dt but not examined. Success means only that no exception was thrown; an
        /// exception is logged and sends the user to the issues page.
        /// </summary>
        private void usp_Updated3RevRateSetup()
        {
            var errMsg = false;
            try
            {
                if (_con.State == ConnectionState.Closed)
                {
                    _con.Open();
                }
                SqlCommand cmd = new SqlCommand("[usp_Updated3RevRateSetup]", _con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@RevLocID", Session["revloceditids"]));
                cmd.Parameters.Add(new SqlParameter("@Createdby", Convert.ToString(Session["UserName"])));
                cmd.Parameters.Add(new SqlParameter("@RevenueID", LblRevID.Text));
                cmd.Connection = _con;
                Sdp.SelectCommand = cmd;
                // The procedure's result set goes into the shared Dt field, which DeleteRecord
                // also fills and clears.
                Sdp.Fill(Dt);
                cmd.Dispose();
            }
            catch (Exception ex)
            {
                //Linenoinmsg.
                var linenoinmsg = ex.StackTrace.Substring(ex.StackTrace.Length - 8, 8);
                var errorModel = ex.GetType().Name;
                var exceptiontype = ex.GetType().ToString();
                var exceptiondetails = ex.Message;
                var PageUrl = HttpContext.Current.Request.Url.ToString();
                var methodName = "usp_Updated3RevRateSetup";
                var errordetails = ("Method Name:  " + methodName + "\t\n | Error Line No : " + linenoinmsg + "\t\n | Error Message : " + errorModel + "\t\n |\t\n  Exception Type : " + exceptiontype + "\t\n | Error Details : " + exceptiondetails + "\t\n | Error Page Url : " + PageUrl);

                Console.WriteLine(ex.Message);
                var logmessage = new Serilog.LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();

                logmessage.Fatal("An Exception Error as occurred in an Application Url (" + PageUrl + ") with the following details : - " + errordetails);

                errMsg = true;
            }
            // On failure the redirect ends the response, so the close below is reached only on
            // success.
            if (errMsg) { Response.Redirect("~/Issues"); return; }
            if (_con.State != ConnectionState.Closed) { _con.Close(); }
        }
        #endregion

        #region SaveObjects
        /// <summary>
        /// Copies the last repeater row's amount and location id into Session, then checks the view
        /// for a live row with the same revenue, category, frequency, sub-category, location and
        /// amount. A match blocks the save with an error popup; otherwise CheckApproveStatus
        /// applies the edits. BtnSave and a sub-category change both come here.
        /// </summary>
        public void Checkexistrecord() //ToCheck if the already exit in database before save
        {
            //Instance
            var msgModel = new MessageClass();
            var errMsg = false;
            try
            {

                // Each pass overwrites both Session values, so after the loop they hold only the
                // last row's amount and id. The duplicate check below therefore covers only that
                // row.
                foreach (RepeaterItem item in RptRevenueLocation.Items)
                {
                    // Convert.ToDecimal follows the current culture: "1250.50" parses as 1250.50
                    // under a culture with a dot decimal separator but not under one that uses a
                    // comma. Empty or non-numeric text throws, and the catch redirects.
                    decimal txtmonies = Convert.ToDecimal(((TextBox)item.FindControl("txtAmount")).Text);
                    Session["txtmoneys"] = txtmonies;
                    var lblrevlocids = (Label)item.FindControl("Lblrevlocids");
                    var txtlocs = Convert.ToInt32(lblrevlocids.Text);
                    Session["revloceditids"] = txtlocs;
                }

                //Your Connection String
                var connStr = Constants.Conn;
                if (_con.State == ConnectionState.Closed)
                {
                    _con.Open();
                }
                // A match means a live row already has the same location and the same amount, so
                // the edit would change nothing and saving is refused.
                string sqlQuery = "SELECT * FROM VwRevCatTypeLocComp where RevenueID = @RevenueID AND CategoryID = @CategoryID AND FrequencyID = @FrequencyID AND CategTypeID = @CategTypeID AND InstitutionCode = @InstitutionCode AND MinID = @MinID AND IsDeleted = 0 AND  VwRevCatTypeLocComp.RevLocID = @RevLocID AND VwRevCatTypeLocComp.Amount = @Amount";

                using (var con = new SqlConnection(connStr))
                {
                    using (var cmd = new SqlCommand(sqlQuery, con))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        cmd.Parameters.AddWithValue("@RevenueID", LblRevID.Text);
                        // The three SelectedValue strings are sent as text, and SQL Server
                        // converts them to the column types to compare them. A non-numeric value
                        // such as a placeholder's text makes the conversion fail, and the catch
                        // redirects.
                        cmd.Parameters.AddWithValue("@CategoryID", DdlCatName.SelectedValue);
                        cmd.Parameters.AddWithValue("@FrequencyID", DdlFreName.SelectedValue);
                        cmd.Parameters.AddWithValue("@CategTypeID", DdlCatType.SelectedValue);
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]));
                        cmd.Parameters.AddWithValue("@RevLocID", Convert.ToInt32(Session["revlocids"]));
                        // The amount goes in as the decimal's string form in the current culture,
                        // for example "1250.50", and SQL Server converts it for the equality test
                        // against Amount.
                        cmd.Parameters.AddWithValue("@Amount", Convert.ToString(Session["txtmoneys"]));
                        var sda = new SqlDataAdapter(cmd);
                        var dt = new DataTable();
                        var i = sda.Fill(dt);

                        // Any returned row counts as a duplicate. Because both location and amount
                        // must match, changing the amount of the checked row lets the save go
                        // ahead.
                        if (i > 0)
                        {
                            BtnSave.Visible = false;
                            // Clearing the repeater and disabling PanelRevLocSetup drops the
                            // edited rows from the page, so the refused amounts cannot be
                            // resubmitted from this render.
                            RptRevenueLocation.DataSource = null;
                            RptRevenueLocation.DataBind();
                            PlaceHolderGrid.Visible = false;
                            PanelRevLocSetup.Enabled = false;

                            LblMsg.Text = "The selected Revenue and it's combination has been previously setup.";
                            LblMsg.Visible = true;
                            LblMsg.ForeColor = Color.Red;

                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                        }
                        else
                        {
                            // Only when no identical row exists does the save go ahead.
                            // CheckApproveStatus performs the update or queues it for approval.
                            msgModel = CheckApproveStatus();
                        }
                        if (con.State == ConnectionState.Open) { con.Close(); }
                    }
                }
            }
            catch (Exception ex)
            {
                //Linenoinmsg.
                var linenoinmsg = ex.StackTrace.Substring(ex.StackTrace.Length - 8, 8);
                var errorModel = ex.GetType().Name;
                var exceptiontype = ex.GetType().ToString();
                var exceptiondetails = ex.Message;
                var PageUrl = HttpContext.Current.Request.Url.ToString();
                var methodName = "Checkexistrecord";
                var errordetails = ("Method Name:  " + methodName + "\t\n | Error Line No : " + linenoinmsg + "\t\n | Error Message : " + errorModel + "\t\n |\t\n  Exception Type : " + exceptiontype + "\t\n | Error Details : " + exceptiondetails + "\t\n | Error Page Url : " + PageUrl);

                Console.WriteLine(ex.Message);
                var logmessage = new Serilog.LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();

                logmessage.Fatal("An Exception Error as occurred in an Application Url (" + PageUrl + ") with the following details : - " + errordetails);

                errMsg = true;
            }
            if (errMsg) { Response.Redirect("~/Issues"); }
        }
        private MessageClass CheckApproveStatus()
        {
            var errMsg = false;
            //Instance
            var msgModel = new MessageClass();
            try
            {
                // "False" is how bool.ToString renders IsApproved = 0. An unapproved setup is
                // updated in place straight away. Any other text, including "True", sends the
                // edits through the temp table for approval instead.
                if (LblAppoveStatus.Text == "False")
                {
                    var errmessage = string.Empty;
                    foreach (RepeaterItem item in RptRevenueLocation.Items)
                    {
                        // Rows are sent one at a time. If a later row's amount text fails to
                        // convert, the rows before it have already reached the procedure, and the
                        // catch redirects without reversing them.
                        decimal txtmonies = Convert.ToDecimal(((TextBox)item.FindControl("txtAmount")).Text);
                        var lblrevlocids = (Label)item.FindControl("Lblrevlocids");

                        var txtlocs = Convert.ToInt32(lblrevlocids.Text);
                        // One stored procedure call runs per repeater row. The label and popup
                        // left on screen reflect only the last row's outcome.
                        var cmd = new SqlCommand("[usp_Updated3RevRateSetup]")
                        {
                            CommandType = CommandType.StoredProcedure
                        };
                        // The command is built without a connection. Its connection string goes
                        // separately to MyOwnDBUtility.StoreProcedureHandler.ExecuteSqlCommand.
                        cmd.Parameters.AddWithValue("@RevCatTypeID", LblrevcattypeID.Text);
                        cmd.Parameters.AddWithValue("@RevenueID", LblRevID.Text);
                        cmd.Parameters.AddWithValue("@Amount", txtmonies);
                        // InstitutionCode and MinID are sent as strings here, not as the ints used
                        // in the queries. SQL Server converts them to the procedure's parameter
                        // types.
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                        cmd.Parameters.AddWithValue("@Createdby", Convert.ToString(Session["UserName"]));
                        cmd.Parameters.AddWithValue("@LocationID", txtlocs.ToString());
                        // With size 500, at most 500 characters of the procedure's message come
                        // back in @ErrMsg. A longer message arrives cut short.
                        cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                        cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                        // For SqlDbType.Int the size argument 2 has no effect, because an int
                        // parameter is always four bytes.
                        cmd.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                        cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;

                        // The output parameters are read only after the command has run. The
                        // values are not available until execution completes.
                        var resultValue = MyOwnDBUtility.StoreProcedureHandler.ExecuteSqlCommand(cmd, Constants.Conn);
                        // The cast to string throws if the procedure leaves @ErrMsg as DBNull, and
                        // the catch then redirects to the issues page.
                        errmessage = (string)cmd.Parameters["@ErrMsg"].Value;
                        // The int cast requires the procedure to set @ErrID. A DBNull value
                        // throws, and the catch redirects to the issues page.
                        var errid = (int)cmd.Parameters["@ErrID"].Value;
                        var finalerrormesg = MyOwnDBUtility.StoreProcedureHandler.GenerateErrorMessageByErrorId(errid);

                        // A positive affected-row count is treated as success. Zero or less shows
                        // the procedure's @ErrMsg in the error popup.
                        if (resultValue > 0)
                        {
                            LblMsg.Text = errmessage;
                            // Within one request, a second startup script registered with the same
                            // type and key "alert" is skipped. The first popup call registered by
                            // any row is the one the browser runs, even though LblMsg and
                            // LblGudMsg are overwritten for each row.
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);

                            LblGudMsg.Text = LblMsg.Text;
                            // The panel is locked and Save hidden after either outcome, so the
                            // same edits cannot be submitted twice from this render.
                            PanelAll.Enabled = false;
                            BtnSave.Visible = false;
                        }
                        else
                        {
                            LblMsg.Text = errmessage;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            PanelAll.Enabled = false;
                            BtnSave.Visible = false;
                        }
                    }
                }
                else
                {
                    // This branch handles every label text except the exact string "False". Each
                    // row is written to the edit temp table rather than to the live setup.
                    var errmessage = string.Empty;
                    //Send to Temp table first, then when approve, save to rev setup table
                    foreach (RepeaterItem item in RptRevenueLocation.Items)
                    {
                        decimal txtmonies = Convert.ToDecimal(((TextBox)item.FindControl("txtAmount")).Text);
                        var lblrevlocids = (Label)item.FindControl("Lblrevlocids");
                        var txtlocs = Convert.ToInt32(lblrevlocids.Text);
                        //usp_InsertRevRateSetupEditTempTbl
                        var cmd = new SqlCommand("[usp_InsertRevRateSetupEditTempTbl]")
                        {
                            CommandType = CommandType.StoredProcedure
                        };
                        cmd.Parameters.AddWithValue("@RevCatTypeID", LblrevcattypeID.Text);
                        // RevdespID comes from Session here, while the update path above does not
                        // send it at all.
                        cmd.Parameters.AddWithValue("@RevdespID", Convert.ToString(Session["revdespid"]));
                        cmd.Parameters.AddWithValue("@RevenueID", LblRevID.Text);
                        cmd.Parameters.AddWithValue("@Amount", txtmonies);
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                        cmd.Parameters.AddWithValue("@Createdby", Convert.ToString(Session["UserName"]));
                        // This branch identifies the user by both Session["UserName"] and
                        // Session["UserID"]. The direct update branch sends only the name.
                        cmd.Parameters.AddWithValue("@CreatedID", Convert.ToString(Session["UserID"]));
                        cmd.Parameters.AddWithValue("@LocationID", txtlocs.ToString());
                        cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                        cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                        cmd.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                        cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                        var resultValue = MyOwnDBUtility.StoreProcedureHandler.ExecuteSqlCommand(cmd, Constants.Conn);
                        errmessage = (string)cmd.Parameters["@ErrMsg"].Value;
                        var errid = (int)cmd.Parameters["@ErrID"].Value;
                        var finalerrormesg = MyOwnDBUtility.StoreProcedureHandler.GenerateErrorMessageByErrorId(errid);

                        // LblMsg is set here and again inside both branches with the same text, so
                        // either outcome shows the procedure's message.
                        LblMsg.Text = errmessage;

                        if (resultValue > 0)
                        {
                            LblMsg.Text = errmessage;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);

                            LblGudMsg.Text = LblMsg.Text;
                            PanelAll.Enabled = false;
                            BtnSave.Visible = false;
                        }
                        else
                        {
                            LblMsg.Text = errmessage;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            PanelAll.Enabled = false;
                            BtnSave.Visible = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //Linenoinmsg.
                var linenoinmsg = ex.StackTrace.Substring(ex.StackTrace.Length - 8, 8);
                var errorModel = ex.GetType().Name;
                var exceptiontype = ex.GetType().ToString();
                var exceptiondetails = ex.Message;
                var PageUrl = HttpContext.Current.Request.Url.ToString();
                var methodName = "CheckApproveStatus";
                var errordetails = ("Method Name:  " + methodName + "\t\n | Error Line No : " + linenoinmsg + "\t\n | Error Message : " + errorModel + "\t\n |\t\n  Exception Type : " + exceptiontype + "\t\n | Error Details : " + exceptiondetails + "\t\n | Error Page Url : " + PageUrl);

                Console.WriteLine(ex.Message);
                var logmessage = new Serilog.LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();

                logmessage.Fatal("An Exception Error as occurred in an Application Url (" + PageUrl + ") with the following details : - " + errordetails);

                errMsg = true;
            }
            if (errMsg) { Response.Redirect("~/Issues"); }
            // On an error the redirect ends the response, so this return is reached only after the
            // rows were processed or a message was shown.
            return msgModel;
        }
        //Save
        private void Save()
        {
            // All three lists must have a selected, non-blank item before any id is parsed. Each
            // failure stops with its own message and writes nothing.
            if ((DdlFreName.SelectedItem == null || string.IsNullOrWhiteSpace(DdlFreName.SelectedValue)) || (DdlCatName.SelectedItem == null || string.IsNullOrWhiteSpace(DdlCatName.SelectedValue)) || (DdlCatType.SelectedItem == null || string.IsNullOrWhiteSpace(DdlCatType.SelectedValue)))
            {
                // Unlike SaveNew, this branch does not set LblMsg.Visible. The message reaches the
                // user through lblBadMessage in the error popup.
                LblMsg.Text = "Please ensure you've make all necessaries selection";
                LblMsg.ForeColor = Color.Red;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = LblMsg.Text;
                return;
            }
            var frequencyTrial = int.TryParse("" + DdlFreName.SelectedValue + "", out var frequencyId);
            if (!frequencyTrial)
            {
                LblMsg.Text = "Please select valid frequency name";
                LblMsg.ForeColor = Color.Red;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = LblMsg.Text;
                return;
            }

            var categoryTrial = int.TryParse("" + DdlCatName.SelectedValue + "", out var categoryId);
            if (!categoryTrial)
            {
                LblMsg.Text = "Please select valid category name";
                LblMsg.ForeColor = Color.Red;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = LblMsg.Text;
                return;
            }
            var categoryTypeTrial = int.TryParse("" + DdlCatType.SelectedValue + "", out var categoryTypeId);
            if (!categoryTypeTrial)
            {
                LblMsg.Text = "Please select valid sub category name";
                LblMsg.ForeColor = Color.Red;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = LblMsg.Text;
                return;
            }

            // The existing rate update runs before the bulk insert. It uses
            // Session["revloceditids"], which Checkexistrecord sets from the last repeater row.
            usp_Updated3RevRateSetup();

            //Instance
            var revDesModel = new RevSetUpDescp
            {
                RevenueId = Convert.ToInt32(LblRevID.Text),
                FrequencyId = frequencyId,
                CategoryName = DdlCatName.SelectedItem.Text,
                CategoryId = categoryId,
                MaxApprovedCount = Convert.ToInt32(Session["MaxAppConstant"]),
                MinId = Convert.ToInt32(Session["MinID"]),
                Createdby = Convert.ToString(Session["UserName"]),
                CreatedById = Convert.ToInt32(Session["UserID"]),
                InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
            };
            //CategoryVsSubCategory Model
            var categoryModel = new RevCatTypeSetup
            {
                CategoryName = DdlCatName.SelectedItem.Text,
                CategoryType = DdlCatType.SelectedItem.Text,
                CategoryId = categoryId,
                CategTypeId = categoryTypeId,
                MinId = Convert.ToInt32(Session["MinID"]),
                Createdby = Convert.ToString(Session["UserName"]),
                CreatedById = Convert.ToInt32(Session["UserID"]),
                InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                RevenueId = Convert.ToInt32(LblRevID.Text)
            };
            // GetLocationDataTable returns a new empty table on each read, so rows from earlier
            // saves never carry over.
            var locationTable = GetLocationDataTable;
            // Each existing row contributes its location id from lblMyId and its edited amount.
            // Rows (3, 100.00) and (7, 250.50) become two table rows in that order.
            foreach (RepeaterItem item in RptRevenueLocation.Items)
            {
                var lblMyId = (Label)item.FindControl("lblMyId");
                var locationid = Convert.ToInt32(lblMyId.Text);

                decimal tAmount = Convert.ToDecimal(((TextBox)item.FindControl("txtAmount")).Text);

                DataRow dr = locationTable.NewRow();
                dr["LocationID"] = locationid;
                dr["Amount"] = tAmount;
                locationTable.Rows.Add(dr);
            }
            var rulesBiz = new RevLocSetUpDetailsServices();
            // The header, the category model and every location amount go to the service in one
            // call.
            var rules = rulesBiz.RevenueLocationSetupDetails_RevisedInsertBulk(revDesModel, categoryModel, locationTable);
            // Only a non-null result with Status true counts as success. The service's ErrMsg
            // supplies the success text shown in the label and popup.
            if (rules != null && rules.Status)
            {
                LblMsg.Text = rules.ErrMsg;
                LblMsg.Visible = true;
                // Rebinding resets the mode and frequency lists. DataBind clears the earlier bound
                // items, and each method adds its placeholder again at index 0.
                BindRevenueMode();
                BindFrequency();
                RptRevenueLocation.DataSource = null;
                RptRevenueLocation.DataBind();
                PanelRevLocSetup.Enabled = false;
                PlaceHolderGrid.Visible = false;
                BtnSave.Visible = false;
                btnnewloc.Visible = false;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);

                LblGudMsg.Text = rules.ErrMsg;
            }
            else
            {
                BindRevenueMode();
                BindFrequency();
                RptRevenueLocation.DataSource = null;
                RptRevenueLocation.DataBind();
                // On failure the label takes its text from categoryModel.ErrMsg and the popup from
                // rules.ErrMsg, so the two can show different messages.
                LblMsg.Text = categoryModel.ErrMsg;
                LblMsg.Visible = true;
                PanelRevLocSetup.Enabled = true;
                PlaceHolderGrid.Visible = false;
                BtnSave.Enabled = true;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = rules.ErrMsg;
            }
        }
        /// <summary>
        /// Validates the three list selections, then sends the amounts typed into
        /// RptRevLocationEdit for locations that had none to
        /// RevenueLocationSetupDetails_RevisedInsertBulkEdit, together with setup ids from Session.
        /// Unlike Save, it does not call usp_Updated3RevRateSetup or touch existing amounts. Its
        /// failures are caught, logged and redirected.
        /// </summary>
        private void SaveNew()
        {
            var errMsg = false;
            try
            {
                if ((DdlFreName.SelectedItem == null || string.IsNullOrWhiteSpace(DdlFreName.SelectedValue)) || (DdlCatName.SelectedItem == null || string.IsNullOrWhiteSpace(DdlCatName.SelectedValue)) || (DdlCatType.SelectedItem == null || string.IsNullOrWhiteSpace(DdlCatType.SelectedValue)))
                {
                    LblMsg.Text = "Please ensure you've make all necessaries selection";
                    LblMsg.ForeColor = Color.Red;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);

                    lblBadMessage.Text = LblMsg.Text;
                    // This return happens inside the try, so errMsg stays false and a validation
                    // failure stays on the page instead of redirecting.
                    return;
                }
                var frequencyTrial = int.TryParse("" + DdlFreName.SelectedValue + "", out var frequencyId);
                if (!frequencyTrial)
                {
                    LblMsg.Text = "Please select valid frequency name";
                    LblMsg.ForeColor = Color.Red;
                    LblMsg.Visible = true;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    return;
                }

                var categoryTrial = int.TryParse("" + DdlCatName.SelectedValue + "", out var categoryId);
                if (!categoryTrial)
                {
                    LblMsg.Text = "Please select valid category name";
                    LblMsg.ForeColor = Color.Red;
                    LblMsg.Visible = true;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    return;
                }
                var categoryTypeTrial = int.TryParse("" + DdlCatType.SelectedValue + "", out var categoryTypeId);
                if (!categoryTypeTrial)
                {
                    LblMsg.Text = "Please select valid sub category name";
                    LblMsg.ForeColor = Color.Red;
                    LblMsg.Visible = true;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    return;
                }

                //Instance

                //CategoryVsSubCategory Model
                var categoryModel = new RevCatTypeSetup
                {
                    RevCatTypeId = Convert.ToInt32(Session["LblrevcattypeID"]),
                    RevdespId = Convert.ToInt32(Session["revdespid"]),

                    MinId = Convert.ToInt32(Session["MinID"]),
                    Createdby = Convert.ToString(Session["UserName"]),
                    CreatedById = Convert.ToInt32(Session["UserID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                    RevenueId = Convert.ToInt32(LblRevID.Text)
                };
                // A fresh table is used here too; it is filled only from the new-location
                // repeater, not from the existing amounts.
                var locationTable = GetLocationDataTable;
                // RptRevLocationEdit was filled by BindLocation1 from RevenueLocation, and each
                // item's lblMyId holds the location id to price.
                foreach (RepeaterItem item in RptRevLocationEdit.Items)
                {
                    var lblMyId = (Label)item.FindControl("lblMyId");
                    var locationid = Convert.ToInt32(lblMyId.Text);

                    // Convert.ToDecimal on empty or non-numeric text throws. The catch then logs
                    // and redirects, and no row is saved.
                    decimal tAmount = Convert.ToDecimal(((TextBox)item.FindControl("txtAmount")).Text);

                    DataRow dr = locationTable.NewRow();
                    dr["LocationID"] = locationid;
                    dr["Amount"] = tAmount;
                    locationTable.Rows.Add(dr);
                }
                var rulesBiz = new RevLocSetUpDetailsServices();
                // The model identifies the existing setup through RevCatTypeId and RevdespId taken
                // from Session, not through the list selections.
                var rules = rulesBiz.RevenueLocationSetupDetails_RevisedInsertBulkEdit(categoryModel, locationTable);
               
                if (rules != null && rules.Status)
                {
                    LblMsg.Text = rules.ErrMsg;
                    LblMsg.Visible = true;
                    BindRevenueMode();
                    BindFrequency();
                    RptRevenueLocation.DataSource = null;
                    RptRevenueLocation.DataBind();
                    PanelRevLocSetup.Enabled = false;
                    PlaceHolderGrid.Visible = false;
                    // Disabling BtnSave and hiding Btnsavenew keeps the same new amounts from
                    // being submitted twice from this render.
                    BtnSave.Enabled = false;
                    Btnsavenew.Visible = false;
                    PanelGridEdits.Enabled = false;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);

                    LblGudMsg.Text = rules.ErrMsg;
                    btnnewloc.Visible = false;
                }
                else
                {
                    BindRevenueMode();
                    BindFrequency();
                    RptRevenueLocation.DataSource = null;
                    RptRevenueLocation.DataBind();
                    LblMsg.Text = categoryModel.ErrMsg;
                    LblMsg.Visible = true;
                    PanelRevLocSetup.Enabled = true;
                    PlaceHolderGrid.Visible = false;
                    // A failed insert enables PanelRevLocSetup and BtnSave again. Because
                    // RptRevenueLocation was just cleared, only the selections remain on screen.
                    BtnSave.Enabled = true;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = rules.ErrMsg;
                }
            }
            catch (Exception ex)
            {
                //Linenoinmsg.
                var linenoinmsg = ex.StackTrace.Substring(ex.StackTrace.Length - 8, 8);
                var errorModel = ex.GetType().Name;
                var exceptiontype = ex.GetType().ToString();
                var exceptiondetails = ex.Message;
                var PageUrl = HttpContext.Current.Request.Url.ToString();
                var methodName = "SaveNew";
                var errordetails = ("Method Name:  " + methodName + "\t\n | Error Line No : " + linenoinmsg + "\t\n | Error Message : " + errorModel + "\t\n |\t\n  Exception Type : " + exceptiontype + "\t\n | Error Details : " + exceptiondetails + "\t\n | Error Page Url : " + PageUrl);

                Console.WriteLine(ex.Message);
                var logmessage = new Serilog.LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();

                logmessage.Fatal("An Exception Error as occurred in an Application Url (" + PageUrl + ") with the following details : - " + errordetails);

                errMsg = true;
            }
            if (errMsg) { Response.Redirect("~/Issues"); }
        }
        /// <summary>
        /// The column is named "LocationId" while rows write "LocationID". DataTable column lookup
        /// ignores case when only one column matches, so both refer to the same column.
        /// </summary>
        private DataTable GetLocationDataTable
        {
            get
            {
                // A fresh table is built on every call and holds only the column layout: location
                // id as int, amount as decimal.
                var dt = new DataTable { TableName = "LocationTable" };

                // This is location id
                dt.Columns.Add(new DataColumn("LocationId", typeof(int)));
                dt.Columns.Add(new DataColumn("Amount", typeof(decimal)));

                return dt;
            }
        }
        /// <summary>
        /// The shared _con, Sdp and Dt page fields are used here, so the connection is closed and
        /// Dt cleared once the delete finishes.
        /// </summary>
        private void DeleteRecord(long locationId)
        {
            var errMsg = false;
            try
            {
                // On the delete postback Page_Load skips its binders, so _con is normally still
                // closed and is opened directly. Opening a connection that is already open would
                // throw into the catch.
                _con.Open();
                var cmd = new SqlCommand("[usp_VwRevCatTypeLocComp_DeleteByID]", _con);
                cmd.CommandType = CommandType.StoredProcedure;
                // locationId is a long, so the parameter is inferred as bigint.
                cmd.Parameters.Add(new SqlParameter("@LocationID", locationId));
                // lblRevdespID comes back from view state, set on first load by BindGridViewExist.
                // Empty text makes Convert.ToInt32 throw, and the catch redirects.
                cmd.Parameters.AddWithValue("@RevdespID", Convert.ToInt32(lblRevdespID.Text));
                cmd.Parameters.AddWithValue("@RevenueID", LblRevID.Text);
                cmd.Parameters.Add(new SqlParameter("@LastModifiedBy", Convert.ToString(Session["UserName"])));
                cmd.Parameters.Add(new SqlParameter("@MinID", Convert.ToInt32(Session["MinID"])));
                cmd.Connection = _con;
                Sdp.SelectCommand = cmd;
                Sdp.Fill(Dt);
                // HasErrors reports row errors set on the filled table, not a failed procedure
                // call. A thrown SqlException goes to the catch instead.
                if (Dt.HasErrors)
                {
                    // Both branches disable PanelAll, hide BtnSave and hide the repeaters, so no
                    // further edit can be made from this render after a delete attempt.
                    PanelAll.Enabled = false;
                    BtnSave.Visible = false;
                    LblMsg.Text = @"Problem occur when attempting to delete record, please try again";
                    LblMsg.Visible = true;
                    LblMsg.ForeColor = Color.Red;
                    RptRevLocationEdit.Visible = false;
                    Panel1stGrid.Visible = false;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                }
                else
                {
                    PanelAll.Enabled = false;
                    BtnSave.Visible = false;
                    LblMsg.Text = @"Record deleted successfully";
                    LblMsg.Visible = true;
                    LblMsg.ForeColor = Color.Red;
                    RptRevLocationEdit.Visible = false;
                    Panel1stGrid.Visible = false;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                    LblGudMsg.Text = LblMsg.Text;
                }
                // _con is closed here only on the normal path. After an exception it stays open
                // until OnUnload disposes it.
                _con.Close();
                // Dt is a page field that Sdp.Fill appends to, so it is cleared to keep later
                // fills from seeing these rows.
                Dt.Clear();
            }
            catch (Exception ex)
            {
                //Linenoinmsg.
                var linenoinmsg = ex.StackTrace.Substring(ex.StackTrace.Length - 8, 8);
                var errorModel = ex.GetType().Name;
                var exceptiontype = ex.GetType().ToString();
                var exceptiondetails = ex.Message;
                var PageUrl = HttpContext.Current.Request.Url.ToString();
                var methodName = "DeleteRecord";
                var errordetails = ("Method Name:  " + methodName + "\t\n | Error Line No : " + linenoinmsg + "\t\n | Error Message : " + errorModel + "\t\n |\t\n  Exception Type : " + exceptiontype + "\t\n | Error Details : " + exceptiondetails + "\t\n | Error Page Url : " + PageUrl);

                Console.WriteLine(ex.Message);
                var logmessage = new Serilog.LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();

                logmessage.Fatal("An Exception Error as occurred in an Application Url (" + PageUrl + ") with the following details : - " + errordetails);

                errMsg = true;
            }
            if (errMsg) { Response.Redirect("~/Issues"); }
        }
        #endregion

        #region OtherInteraction
        /// <summary>
        /// This shows all approved locations of the revenue and, through BindLocation1, the ones
        /// not yet priced.
        /// </summary>
        protected void btnnewloc_OnClick(object sender, EventArgs e)
        {
            BindGridViewExistAll();
        }
        /// <summary>
        /// Handles commands raised by buttons inside RptRevenueLocation. Only "DeleteRow" has an
        /// effect; any other command name passes through without doing anything.
        /// </summary>
        protected void RptRevenueLocation_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            var errMsg = false;
            try
            {
                if (e.CommandName == "DeleteRow")
                {
                    // The command argument must be integer text; anything else throws and ends on
                    // the issues page.
                    var locationId = Convert.ToInt32(e.CommandArgument.ToString());
                    // A non-positive id cannot name a location, so the user is sent away instead
                    // of calling the delete.
                    if (locationId <= 0)
                    {
                        Response.Redirect("Default.aspx");
                    }
                    else
                    {
                        // The int id is widened to long for DeleteRecord, which passes it to the
                        // procedure as bigint.
                        DeleteRecord(locationId);
                    }
                }
            }
            catch (Exception ex)
            {
                //Linenoinmsg.
                var linenoinmsg = ex.StackTrace.Substring(ex.StackTrace.Length - 8, 8);
                var errorModel = ex.GetType().Name;
                var exceptiontype = ex.GetType().ToString();
                var exceptiondetails = ex.Message;
                var PageUrl = HttpContext.Current.Request.Url.ToString();
                var methodName = "RptRevenueLocation_OnItemCommand";
                var errordetails = ("Method Name:  " + methodName + "\t\n | Error Line No : " + linenoinmsg + "\t\n | Error Message : " + errorModel + "\t\n |\t\n  Exception Type : " + exceptiontype + "\t\n | Error Details : " + exceptiondetails + "\t\n | Error Page Url : " + PageUrl);

                Console.WriteLine(ex.Message);
                var logmessage = new Serilog.LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();

                logmessage.Fatal("An Exception Error as occurred in an Application Url (" + PageUrl + ") with the following details : - " + errordetails);

                errMsg = true;
            }
            if (errMsg) { Response.Redirect("~/Issues"); }
        }
        protected void DdlCatName_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Same reload as DdlCatName_SelectedIndexChanged. Either handler leads to
            // BindRevenueCategoryGrp rebuilding the sub-category list.
            BindRevenueCategoryGrp();
        }
        /// <summary>
        /// Choosing a sub-category runs the same duplicate check as Save, which can apply or queue
        /// the amounts straight away.
        /// </summary>
        protected void DdlCatType_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            Checkexistrecord();
        }
        #endregion

        #region ButtonInteraction
        /// <summary>
        /// Save goes through the duplicate check first. The update or approval queue runs only when
        /// no identical live row exists.
        /// </summary>
        protected void BtnSave_OnClick(object sender, EventArgs e)
        {
            Checkexistrecord();
        }
        /// <summary>
        /// This saves amounts for locations that had none before; existing amounts are saved
        /// through BtnSave.
        /// </summary>
        protected void Btnsavenew_OnClick(object sender, EventArgs e)
        {
            // SaveNew validates the selections and catches its own failures, so the click handler
            // needs no try of its own.
            SaveNew();
        }
        #endregion
    }
}
