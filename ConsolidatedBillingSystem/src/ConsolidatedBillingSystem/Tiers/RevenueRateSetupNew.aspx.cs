/*
 * Web Forms page code that lets a signed-in user pick a revenue from a dropdown and view, edit or
 * delete its rate rows, scoped by the InstitutionCode and MinID held in session. Page_Load fills
 * the dropdown, and if a revenue id was left in session as selcetedRevSession it shows that
 * revenue's rows at once and preselects it. The outer repeater is bound from
 * usp_RevenueSetDespApprovalView, and each of its items binds a nested repeater from
 * usp_RevSetDespAppCatSubDetailsView. Repeater commands either copy the clicked row's ids into
 * session and redirect to the modify page, or run a delete procedure and rebind. Failures are
 * logged through Serilog to a SQL Server Logs table, and the user is then sent to ~/Issues.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using Serilog;
using Zaldetor.DataAccess.Utils;
using Zaldetor.Core.Entity;
using Zaldetor.AppService.Apps;
using System.Linq;
using System.Web.UI.WebControls;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Hangfire;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RevenueRateSetupNew : Page
    {

        /// <summary>
        /// Built once per page instance from the conStr connection string, so a missing entry fails
        /// when the page is constructed. DeleteRecord opens and closes it, and the two grid loaders
        /// open it only if it is closed.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

        public SqlDataReader Dr;
        public DataSet Ds;
        public SqlCommand Cmd = new SqlCommand();
        /// <summary>
        /// Sdp and Dt are the adapter and table that DeleteRecord reuses for each delete. Dt is
        /// cleared at the end of a run that reaches the close step.
        /// </summary>
        public DataTable Dt = new DataTable();
        public SqlDataAdapter Sdp = new SqlDataAdapter();


        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first request. On postbacks the control event handlers do the
            // rebinding.
            if (!IsPostBack)
            {
                // Convert.ToString turns a null session value into an empty string, so a missing
                // UserName and an empty one both count as not signed in and go to AccessDenied.
                if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
                {
                    Response.Redirect("~/AccessDenied");

                }
                else
                {
                    // No revenue is carried in session, so the dropdown is filled with its
                    // placeholder selected and the repeater stays empty until a revenue is chosen.
                    if ((string.IsNullOrEmpty(Convert.ToString(Session["selcetedRevSession"]))))
                    {
                        BindRevenue();
                        LblMsg.Visible = false;
                        

                    }
                    else
                    {
                        // DisplayRecordWithSession reads the revenue straight from session, so the
                        // repeater can be bound before the dropdown has items. Nothing here
                        // catches its exceptions, so a database failure surfaces as an unhandled
                        // error.
                        DisplayRecordWithSession();
                        BindRevenue();
                        // This must come after BindRevenue, because the item has to be in the list
                        // before it can be selected. Passing the value through Convert.ToInt32
                        // normalizes it, so "07" becomes "7" and matches a RevenueID value. A
                        // non-numeric value throws FormatException.
                        DdlRevName.SelectedValue = Convert.ToInt32(Session["selcetedRevSession"]).ToString();
                        LblMsg.Visible = false;
                    }

                }
            }
        }

        protected void DdlRevName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Whether or not selcetedRevSession is set, choosing another revenue shows the rows
            // of the revenue chosen in the dropdown.
            DisplayRecord();
            // This runs after DisplayRecord, so the "No Record Found" text that DisplayRecord
            // shows for an empty result is hidden again here.
            LblMsg.Visible = false;


        }

        /// <summary>
        /// Checks the dropdown value, records the selected revenue's value and text in session as
        /// DrpRevVal and DrpRevValItem, then runs the view query for that revenue under the
        /// session's institution and MinID, leaving out rows flagged IsDeleted. The placeholder
        /// value "0" parses, so it passes the check and queries RevenueID 0.
        /// </summary>
        private void BindGridViewExist()
        {
            var isrevenueId = 0;
            var success = int.TryParse(DdlRevName.SelectedValue, out isrevenueId);

            // A value that is not an integer, such as an empty string when the list has no items,
            // only makes LblMsg visible with whatever text it already holds. Nothing is queried.
            if (!success)
            {
                LblMsg.Visible = true;
                
            }

            else
            {

                var err = false;

                try
                {

                    var myConnection = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                    // SqlConnection.Open throws InvalidOperationException on a connection that is
                    // already open, so the state is checked first.
                    if (_con.State == ConnectionState.Closed)
                    {
                        _con.Open();
                    }
                    // The revenue id goes in as the dropdown's string through AddWithValue, while
                    // institution and MinID are ints read from session. A missing session value
                    // becomes 0 through Convert.ToInt32.
                    var drstxt = "SELECT DISTINCT RevenueID, CategoryName, CategoryType, Alias, FrequencyInterpretation, FrequencyName, RevCatTypeID, Amount, LocationName, CategoryID, IsApprovedForLocal, RevLocID  FROM VwRevCatTypeLocComp where RevenueID = @RevenueID AND InstitutionCode = @InstitutionCode AND MinID = @MinID AND IsDeleted = 0";
                    var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                    var minId = Convert.ToInt32(Session["MinID"]);
                    // These session values are written before the query runs, so they are set even
                    // if the query fails.
                    Session["DrpRevVal"] = DdlRevName.SelectedValue;
                    Session["DrpRevValItem"] = DdlRevName.SelectedItem.Text.Trim();
                    // A separate connection from the constr string runs the query.
                    // SqlDataAdapter.Fill opens a closed connection itself and closes it again
                    // afterwards.
                    using (var con1 = new SqlConnection(myConnection))
                    {


                        using (SqlCommand cmdrs = new SqlCommand(drstxt, con1))
                        {
                            cmdrs.CommandType = CommandType.Text;
                            cmdrs.Parameters.AddWithValue("@RevenueID", DdlRevName.SelectedValue);
                            cmdrs.Parameters.AddWithValue("@InstitutionCode", institutionCode);
                            cmdrs.Parameters.AddWithValue("@MinID", minId);
                            cmdrs.Connection = con1;
                            SqlDataAdapter Dbda = new SqlDataAdapter(cmdrs);
                            DataTable Dbdt = new DataTable();
                            Dbda.Fill(Dbdt);

                        }

                        con1.Close();
                    }
                }
                catch (Exception ex)
                {
                    // The exception text from ex.Output() is logged at Fatal level, together with
                    // the request URL, by a Serilog logger built just for this entry that writes
                    // to dbo.Logs on Constants.Conn.
                    var message = ex.Output();
                    var log = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                            schemaName: "dbo", tableName: "Logs")
                        .CreateLogger();
                    log.Fatal(String.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, message));
                    err = true;
                }

                // The redirect sits outside the try, so the ThreadAbortException that
                // Response.Redirect raises to end the request is not caught and logged by the
                // handler above.
                if (err)
                {
                    Response.Redirect("~/Issues");
                }
            }



        }


        /// <summary>
        /// Same query as BindGridViewExist, but the RevenueID parameter comes from
        /// selcetedRevSession instead of the dropdown. The dropdown value is still parsed and still
        /// copied to session, so both must be set. The column order differs from BindGridViewExist,
        /// which matters only to code that reads columns by position.
        /// </summary>
        private void BindGridViewExistWitSession()
        {
            var isrevenueId = 0;
            var success = int.TryParse(DdlRevName.SelectedValue, out isrevenueId);

            if (!success)
            {
                LblMsg.Visible = true;

            }

            else
            {
                var err = false;
                try
                {
                    var myConnection = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

                    if (_con.State == ConnectionState.Closed)
                    {
                        _con.Open();
                    }

                    var drstxt = "SELECT DISTINCT RevenueID, CategoryName, CategoryType, Alias, FrequencyName, FrequencyInterpretation, RevCatTypeID, Amount, LocationName, CategoryID, IsApprovedForLocal, RevLocID  FROM VwRevCatTypeLocComp where RevenueID = @RevenueID AND InstitutionCode = @InstitutionCode AND MinID = @MinID AND IsDeleted = 0";
                    // Convert.ToInt32 gives 0 for a missing session value. Non-numeric text throws
                    // FormatException, which the catch below handles.
                    var revenueId = Convert.ToInt32(Session["selcetedRevSession"]);
                    var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                    var minId = Convert.ToInt32(Session["MinID"]);
                    Session["DrpRevVal"] = DdlRevName.SelectedValue;
                    Session["DrpRevValItem"] = DdlRevName.SelectedItem.Text.Trim();
                   
                    using (var con1 = new SqlConnection(myConnection))
                    {


                        using (SqlCommand cmdrs = new SqlCommand(drstxt, con1))
                        {
                            cmdrs.CommandType = CommandType.Text;
                            cmdrs.Parameters.AddWithValue("@RevenueID", revenueId);
                            cmdrs.Parameters.AddWithValue("@InstitutionCode", institutionCode);
                            cmdrs.Parameters.AddWithValue("@MinID", minId);
                           
                            cmdrs.Connection = con1;
                            var Dbda = new SqlDataAdapter(cmdrs);
                            var Dbdt = new DataTable();
                            Dbda.Fill(Dbdt);

                        }

                        con1.Close();
                    }
                }
                catch (Exception ex)
                {
                    var message = ex.Output();
                    var log = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                            schemaName: "dbo", tableName: "Logs")
                        .CreateLogger();
                    log.Fatal(String.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, message));
                    err = true;
                }

                if (err)
                {
                    Response.Redirect("~/Issues");
                }

            }

        }


        /// <summary>
        /// Fills DdlRevName with the revenues that RevLocationNameServices lists for the session's
        /// MinID and InstitutionCode. Each item shows RevenueName and posts RevenueID.
        /// </summary>
        private void BindRevenue()
        {
            var err = false;

            try
            {

                var revenueLocation = new RevenueLocation
                {
                    MinId = Convert.ToInt32(Session["MinID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"])
                };
                var revenueNameServices = new RevLocationNameServices();
                var mDas = revenueNameServices.RevenueLocation_ListByMinistrySetup(revenueLocation);
                DdlRevName.DataSource = mDas;

                DdlRevName.DataTextField = "RevenueName";
                DdlRevName.DataValueField = "RevenueID";
                DdlRevName.DataBind();
                // Inserted after DataBind because binding replaces the item list. Index 0 then
                // holds the placeholder with value "0", which parses as an integer revenue id.
                DdlRevName.Items.Insert(0, new ListItem("-- Select Revenue Name --", "0"));
            }
            catch (Exception ex)
            {
                var message = ex.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                        schemaName: "dbo", tableName: "Logs")
                    .CreateLogger();
                log.Fatal(String.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, message));
                err = true;
            }

            if (err)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Like BindRevenue but without the placeholder. After binding it selects the first real
        /// revenue and calls the dropdown's change handler directly with null arguments, which that
        /// handler does not read, to show that revenue's rows.
        /// </summary>
        private void BindRevenueWitSession()
        {
            var err = false;

            try
            {

                var revenueLocation = new RevenueLocation
                {
                    MinId = Convert.ToInt32(Session["MinID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"])
                };
                var revenueNameServices = new RevLocationNameServices();
                var mDas = revenueNameServices.RevenueLocation_ListByMinistrySetup(revenueLocation);
                DdlRevName.DataSource = mDas;

                DdlRevName.DataTextField = "RevenueName";
                DdlRevName.DataValueField = "RevenueID";
                DdlRevName.DataBind();
                DdlRevName.SelectedIndex = 0;
                DdlRevName_SelectedIndexChanged(null, null);
            }
            catch (Exception ex)
            {
                // Errors here take a different path. The message goes to the console and to a file
                // under Logs/ErrorLog, mapped relative to the page. A Hangfire job is also
                // enqueued to mail the exception; its arguments are evaluated at enqueue time, so
                // the URL is read while the request is still current.
                Console.Write(ex.Message);
                var create = new CreateLogFiles();
                create.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(), ex.Message));
                err = true;
            }

            if (err)
            {
                Response.Redirect("~/Issues");
            }
        }



        protected void BtnAddNew_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/Revenuesetup");
        }

        protected void Btnreset_OnClick(object sender, EventArgs e)
        {
            Response.Redirect("~/RevenueRate");
        }

        private void DeleteRecord(long revlocId)
        {
            var err = false;
            try
            {
                // There is no state check here, so this throws InvalidOperationException if _con
                // is already open in this request, and the catch below handles it.
                _con.Open();

                var delcom = new SqlCommand("[usp_VwRevCatTypeLocComp_DeleteByRevdespID]", _con) {CommandType = CommandType.StoredProcedure};
                delcom.Parameters.Add(new SqlParameter("@LocationID", revlocId));
                delcom.Parameters.AddWithValue("@RevdespID", revlocId);
                delcom.Parameters.AddWithValue("@RevenueID", Convert.ToInt32(DdlRevName.SelectedValue));
                delcom.Parameters.Add(new SqlParameter("@LastModifiedBy", Convert.ToString(Session["UserName"])));
                delcom.Parameters.Add(new SqlParameter("@MinID", Convert.ToInt32(Session["MinID"])));
                delcom.Connection = _con;
                // The procedure runs through the adapter's Fill, so any result set it returns
                // lands in the shared Dt.
                Sdp.SelectCommand = delcom;
                Sdp.Fill(Dt);

                // HasErrors reflects row errors set on Dt. When none are set, the delete is
                // treated as successful.
                if (Dt.HasErrors)
                {
                    LblMsg.Text = "Problem occur when attempting to delete record, please try again";
                    LblMsg.Visible = true;
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    // DisplayRecord rebinds the repeater for the dropdown's revenue. The
                    // registered script calls ShowPopupBad() on the client once the page loads,
                    // and lblBadMessage carries the same text.
                    DisplayRecord();
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                }
                else
                {
                  
                    // LblGudMsg copies LblMsg only after DisplayRecord runs. If the revenue has no
                    // rows left, the popup therefore shows DisplayRecord's no-record text instead
                    // of the delete message.
                    BindGridViewExist();
                    LblMsg.Text = "Record deleted successfully";
                    LblMsg.Visible = true;
                    DisplayRecord();
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                    LblGudMsg.Text = LblMsg.Text;


                }

                // Close and Clear run only on paths that reach this point. Clear empties Dt so
                // that the next delete's Fill starts from no rows.
                _con.Close();
                Dt.Clear();
            }
            catch (Exception ex)
            {
                var message = ex.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                        schemaName: "dbo", tableName: "Logs")
                    .CreateLogger();
                log.Fatal(String.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, message));
                err = true;
            }

            if (err)
            {
                Response.Redirect("~/Issues");

            }
        }

        /// <summary>
        /// Handles EditRow and DeleteRow commands whose CommandArgument is the row id. EditRow
        /// stores the id as revlocids and the module label text in ViewState, then leaves for the
        /// modify page. DeleteRow hands positive ids to DeleteRecord. Other command names do
        /// nothing.
        /// </summary>
        protected void RepeaterRevenueRateNew_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {

            if (e.CommandName == "EditRow")
            {
                //Command Name clicked is edit
                var err = false;
                try
                {

                    // A null argument becomes 0 and takes the redirect branch. Non-numeric text
                    // throws FormatException and ends at ~/Issues.
                    var recordId = Convert.ToInt32(e.CommandArgument);

                    if (recordId > 0)
                    {
                        //record id found
                        Session["revlocids"] = recordId;
                        ViewState["SelectedRecords"] = LlbModuleID.Text;
                    }

                    else
                    {
                        Response.Redirect("~/RevenueRate");
                    }


                }

                catch (Exception ex)
                {
                    var message = ex.Output();
                    var log = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                            schemaName: "dbo", tableName: "Logs")
                        .CreateLogger();
                    log.Fatal(String.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, message));
                    err = true;
                }

                if (err)
                {
                    Response.Redirect("~/Issues");
                }

                // Reached after the id was stored. This redirect ends the request and opens the
                // modify page.
                Response.Redirect("~/RevenueModify");

            }

            else if (e.CommandName == "DeleteRow")
            {
                var err = false;
                try
                {
                    if (e.CommandName == "DeleteRow")
                    {
                        var recordId = Convert.ToInt32(e.CommandArgument.ToString());

                        if (recordId > 0)
                        {
                            //record id found
                            DeleteRecord(recordId);

                        }
                        else
                        {
                            // Non-positive ids go to Default.aspx, which is resolved relative to
                            // the current page's folder, not the application root.
                            Response.Redirect("Default.aspx");
                        }

                    }

                }
                catch (Exception ex)
                {
                    var message = ex.Output();
                    var log = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                            schemaName: "dbo", tableName: "Logs")
                        .CreateLogger();
                    log.Fatal(String.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, message));
                    err = true;
                }

                if (err)
                {
                    Response.Redirect("~/Issues");
                }
            }
            
        }


        /// <summary>
        /// Runs for each outer repeater item as it binds. For data rows it loads that row's detail
        /// lines by its RevdespID and binds them into the nested repeater, so one procedure call is
        /// made per displayed row.
        /// </summary>
        protected void rptVwRevDespSetUpApp_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {

            //First, if this is a data-bound item...
            var err = false;
            try
            {
                // Header, footer and separator items have no HiddenRevdespID, so only Item and
                // AlternatingItem rows are processed.
                if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
                {
                    //Extract the rptVwRevDespSetUpAppDetails.
                    string revdespId = (e.Item.FindControl("HiddenRevdespID") as HiddenField).Value;

                    Repeater nestedRepeater = e.Item.FindControl("rptVwRevDespSetUpAppDetails") as Repeater;



                    // These labels are set again to the same session values on every row.
                    lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
                    LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();

                    var r = new SqlCommand("[usp_RevSetDespAppCatSubDetailsView]") { CommandType = CommandType.StoredProcedure };
                    // InstitutionCode and MinID are passed as strings here, while RevdespID is
                    // parsed to an int. An empty or non-numeric hidden field throws and sends the
                    // user to ~/Issues.
                    r.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                    r.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                    r.Parameters.AddWithValue("@RevdespID", Convert.ToInt32(revdespId));
                    var rows = StoreProcedureHandler.SqlSelect(r, Constants.Conn);
                    Console.WriteLine(rows);
                    // A row with no detail lines leaves its nested repeater unbound and sets the
                    // shared LblMsg text, so one empty row is enough to show the message for the
                    // whole page.
                    if (rows.Rows.Count > 0)
                    {
                        nestedRepeater.DataSource = rows;
                        nestedRepeater.DataBind();

                        var sumreg = rows.AsEnumerable().Sum(row => row.Field<decimal>("Amount"));
                    }
                    else
                    {
                        LblMsg.Text = "No Record Found, please try again.s";
                        LblMsg.Visible = true;
                    }

                }
            }
            catch (Exception ex)
            {
                var message = ex.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                        schemaName: "dbo", tableName: "Logs")
                    .CreateLogger();
                log.Fatal(String.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, message));
                err = true;
            }

            if (err)
            {
                Response.Redirect("~/Issues");
            }
        }


        /// <summary>
        /// Binds the outer repeater from usp_RevenueSetDespApprovalView for the dropdown's revenue
        /// under the session institution and MinID. Each bound item then triggers
        /// rptVwRevDespSetUpApp_OnItemDataBound. Selecting the placeholder sends RevenueID 0.
        /// </summary>
        protected void DisplayRecord()
        {
            var err = false;
            try
            {

                var cmddel = new SqlCommand("[usp_RevenueSetDespApprovalView]") { CommandType = CommandType.StoredProcedure };
                cmddel.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmddel.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                // An empty SelectedValue, as with an empty list, throws FormatException and ends
                // at ~/Issues.
                cmddel.Parameters.AddWithValue("@RevenueID", Convert.ToInt32(DdlRevName.SelectedValue));

                var ressDel = StoreProcedureHandler.SqlSelect(cmddel, Constants.Conn);
                Console.WriteLine(ressDel);
                if (ressDel.Rows.Count > 0)
                {
                    rptVwRevDespSetUpApp.DataSource = ressDel;
                    rptVwRevDespSetUpApp.DataBind();
                }
                else
                {
                    // Binding null clears the items left from a previous revenue before the
                    // no-record message is shown.
                    rptVwRevDespSetUpApp.DataSource = null;
                    rptVwRevDespSetUpApp.DataBind();
                    LblMsg.Text = "No Record Found, please try again.";
                    LblMsg.Visible = true;
                }

            }
            catch (Exception ex)
            {
                var message = ex.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                        schemaName: "dbo", tableName: "Logs")
                    .CreateLogger();
                log.Fatal(String.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, message));
                err = true;
            }

            if (err)
            {
                Response.Redirect("~/Issues");
            }
        }


        /// <summary>
        /// Same view as DisplayRecord, but keyed by selcetedRevSession and run through
        /// DbUtils.SqlSelect, with RevenueID passed as a string. It runs before the dropdown is
        /// bound, and nothing here catches its exceptions, so they reach Page_Load.
        /// </summary>
        protected void DisplayRecordWithSession()
        {
            var cmddel = new SqlCommand("[usp_RevenueSetDespApprovalView]") { CommandType = CommandType.StoredProcedure };
            cmddel.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
            cmddel.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
            cmddel.Parameters.AddWithValue("@RevenueID", Convert.ToString(Session["selcetedRevSession"]));

            var ressDel = DbUtils.SqlSelect(cmddel);
            Console.WriteLine(ressDel);
            if (ressDel.Rows.Count > 0)
            {
                rptVwRevDespSetUpApp.DataSource = ressDel;
                rptVwRevDespSetUpApp.DataBind();
            }
            else
            {
                rptVwRevDespSetUpApp.DataSource = null;
                rptVwRevDespSetUpApp.DataBind();
                LblMsg.Text = "No Record Found, please try again.s";
                LblMsg.Visible = true;
            }
        }

        

        /// <summary>
        /// EditRow copies the clicked row's ids into session for the modify page: revlocids,
        /// DrpRevVal and DrpRevValItem from the dropdown, three ids parsed from labels in the item,
        /// revdespid as a string, and ModuleID from LlbModuleID. DeleteRow works as in
        /// RepeaterRevenueRateNew_OnItemCommand.
        /// </summary>
        protected void rptVwRevDespSetUpApp_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            if (e.CommandName == "EditRow")
            {
                //Command Name clicked is edit
                var err = false;
                try
                {

                    var recordId = Convert.ToInt32(e.CommandArgument);

                    if (recordId > 0)
                    {
                        //record id found
                        Session["revlocids"] = recordId;
                        // DrpRevVal is stored as an int here, while BindGridViewExist stores the
                        // raw string, so the key can hold either type depending on which path set
                        // it last.
                        Session["DrpRevVal"] = Convert.ToInt32(DdlRevName.SelectedValue);
                        Session["DrpRevValItem"] = Convert.ToString(DdlRevName.SelectedItem.Text.Trim());

                        // Each label is looked up in the clicked item. A missing label gives a
                        // NullReferenceException, and empty or non-numeric text gives a
                        // FormatException; both are caught and lead to ~/Issues.
                        var lblrevcattypeID = (Label) e.Item.FindControl("LblrevcattypeID");

                        Session["LblrevcattypeID"] = Convert.ToInt32(lblrevcattypeID.Text);

                        var LblCatTypeID = (Label) e.Item.FindControl("LblCatTypeID");

                        Session["LblCatTypeID"] = Convert.ToInt32(LblCatTypeID.Text);

                        var lblCatgoryIDs = (Label) e.Item.FindControl("LblCatgoryIDs");

                        Session["LblCatgoryIDs"] = Convert.ToInt32(lblCatgoryIDs.Text);

                        Session["revdespid"] = Convert.ToString(recordId);
                        Session["ModuleID"] = Convert.ToInt32(LlbModuleID.Text);
                    }

                    else
                    {
                        Response.Redirect("~/RevenueRate");
                    }

                }

                catch (Exception ex)
                {
                    var message = ex.Output();
                    var log = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                            schemaName: "dbo", tableName: "Logs")
                        .CreateLogger();
                    log.Fatal(String.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, message));
                    err = true;
                }

                if (err)
                {
                    Response.Redirect("~/Issues");
                }

                Response.Redirect("~/RevenueModify");

            }

            else if (e.CommandName == "DeleteRow")
            {
                var err = false;
                try
                {
                    if (e.CommandName == "DeleteRow")
                    {
                        var recordId = Convert.ToInt32(e.CommandArgument.ToString());

                        if (recordId > 0)
                        {
                            //record id found
                            DeleteRecord(recordId);

                        }
                        else
                        {
                            Response.Redirect("Default.aspx");
                        }

                    }

                }
                catch (Exception ex)
                {
                    var message = ex.Output();
                    var log = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(connectionString: Constants.Conn,
                            schemaName: "dbo", tableName: "Logs")
                        .CreateLogger();
                    log.Fatal(String.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, message));
                    err = true;
                }

                if (err)
                {
                    Response.Redirect("~/Issues");
                }
            }
        }
    }
}
