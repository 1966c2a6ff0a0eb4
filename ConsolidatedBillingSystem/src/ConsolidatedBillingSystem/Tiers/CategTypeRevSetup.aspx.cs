/*
 * Drives a Web Forms page for setting up revenue categories and their sub-categories, scoped by
 * the MinID and InstitutionCode held in session. Picking a revenue in Ddlcatname loads its
 * categories into two repeaters, and rptRevCatSubUpdate's item-bound handler runs one more query
 * per category to fill a nested sub-category repeater. New sub-category names are collected in a
 * DataTable kept in ViewState under "SetupCatType_DB" and reach the database only when a bulk save
 * runs; a single save inserts just the category. Edit commands store IDs in hidden labels and in
 * Session["DbCategoryID"] and Session["DbCategTypeID"], which the later update and reset-for-push
 * calls read, so an edit command must come before its save button. Failures in the loaders and
 * command handlers are written through a Serilog SQL Server sink, and most of them then redirect
 * to ~/Issues.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Common;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;
using Hangfire;
using Newtonsoft.Json;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Serilog;
using ConsolidatedBillingSystem.Serivces;
using Zaldetor.DataAccess.Entity;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers

{
    /// <summary>
    /// Keeps no state of its own beyond its controls; what must survive a postback lives in
    /// ViewState, in Session keys and in the ID labels below.
    /// </summary>
    public class CategTypeRevSetup : System.Web.UI.Page
    {
        protected Button BtnTriggerMsg;
        protected Label lblBadMessage;
        protected Label LblGudMsg;
        protected ScriptManager ScriptManager1;
        protected Label Lblbusi;
        protected Label LblMsg;
        /// <summary>
        /// Carries the selected revenue ID in the page; BtnTriggerMsg_Click copies it into
        /// Session["selcetedRevSession"] so a later first load can reselect that revenue.
        /// </summary>
        protected HiddenField HiddenSelRev;
        protected Panel PanelRevName;
        protected DropDownList Ddlcatname;
        protected HtmlInputButton BtnaddCat;
        protected Button BtnTrigger;
        protected PlaceHolder PlaceHoldaSubCat;
        protected Panel PanelShowEdit;
        protected PlaceHolder PlaceHodaShowEdit;
        protected TextBox Txtcatname;
        protected PlaceHolder PlaceHodaShowEdit1;
        protected HtmlGenericControl subheadid;
        protected HtmlGenericControl subhead;
        protected TextBox Txtcatgrpedits;
        protected PlaceHolder PlaceHodaCheckBox;
        /// <summary>
        /// Switches between single-category entry and bulk entry, in which sub-category names are
        /// queued in RptSubcat before saving.
        /// </summary>
        protected CheckBox item_check;
        protected HtmlGenericControl subcatlablID;
        protected TextBox Txtcatgrp;
        protected Button BtnAdd;
        protected PlaceHolder PlaceHodaCatypesetup;
        /// <summary>
        /// Shows the pending sub-category rows from the ViewState table; its DeleteRow command and
        /// btnDeletetriger_OnClick remove rows by their generated pk.
        /// </summary>
        protected Repeater RptSubcat;
        protected Button BtnSavebulk;
        protected Button BtnSaveMoreSubCat;
        protected PlaceHolder PlcHodacatonly;
        protected Button BtnSaveSingle;
        protected Button Btnedit;
        protected Button BtnUpdateCategory;
        /// <summary>
        /// Lists saved entries for the chosen revenue; its EditRow command argument is a
        /// CategTypeID.
        /// </summary>
        protected Repeater RptRevCatSub;
        /// <summary>
        /// Bound to the same query result as RptRevCatSub; each item nests
        /// rptRevCatSubUpdateDetails, and its own commands take a CategoryID as argument.
        /// </summary>
        protected Repeater rptRevCatSubUpdate;
        protected Label LblUserName;
        protected Label LlbModuleID;
        protected Label lbl_InstitutionCode;
        protected Label LblMinID;
        protected Label LblRevID;
        protected Label LblSubCatID;
        /// <summary>
        /// Holds the dropdown's revenue ID as it was when an edit command fired.
        /// </summary>
        protected Label LblCatID;
        protected Label LblsubcatIDEdit;
        /// <summary>
        /// Filled from the CategoryID returned by usp_EditCategorySetup; UpdateCategoryName and
        /// SaveAdditionalSUbCategory parse it as an integer, so an EditRow or AddRow command on
        /// rptRevCatSubUpdate has to fill it first.
        /// </summary>
        protected Label LblCategoryIdForEdit;

        /// <summary>
        /// Does its setup only on the first request; on postbacks control state comes back from
        /// ViewState and the event handlers take over.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // A missing or empty UserName in session sends the user to ~/AccessDenied before
                // any query runs.
                if (String.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
                {
                    Response.Redirect("~/AccessDenied");
                    return;
                }
                // An empty Session["selcetedRevSession"] means a plain entry; a value means
                // BtnTriggerMsg_Click stored a revenue to come back to, and the else branch loads
                // that revenue's categories and reselects it.
                if (String.IsNullOrEmpty(Convert.ToString(Session["selcetedRevSession"])))
                {
                    // Fills the revenue dropdown first; the label and visibility settings that
                    // follow hide the entry and edit controls until a revenue is chosen or a
                    // command fires.
                    BindExistCategory();
                    BtnSavebulk.Visible = false;
                    lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                    LblMinID.Text = Convert.ToString(Session["MinID"]);
                    LblMsg.Visible = false;
                    // Seeds ViewState with an empty pending table so that later Add clicks have a
                    // table to append to.
                    AddDefaultCattypesetupRecord();
                    Txtcatgrp.Visible = false;
                    BtnAdd.Visible = false;
                    PlaceHodaCatypesetup.Visible = false;
                    PlaceHoldaSubCat.Visible = false;
                    BtnSaveSingle.Visible = false;
                    Txtcatgrpedits.Visible = false;
                    item_check.Visible = false;
                    Btnedit.Visible = false;
                    subcatlablID.Visible = true;

                    BtnaddCat.Visible = false;
                    BtnUpdateCategory.Visible = false;
                    BtnSaveMoreSubCat.Visible = false;
                    LblMsg.Visible = false;

                }
                else
                {
                    // The query here takes its revenue ID from session, not from the dropdown, so
                    // it can run before BindExistCategory has filled Ddlcatname.
                    LoadExistCategoryFromSession();
                    BindExistCategory();
                    BtnSavebulk.Visible = false;
                    lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                    LblMinID.Text = Convert.ToString(Session["MinID"]);
                    LblMsg.Visible = false;
                    AddDefaultCattypesetupRecord();
                    Txtcatgrp.Visible = false;
                    BtnAdd.Visible = false;
                    PlaceHodaCatypesetup.Visible = false;
                    PlaceHoldaSubCat.Visible = false;
                    BtnSaveSingle.Visible = false;
                    Txtcatgrpedits.Visible = false;
                    item_check.Visible = false;
                    Btnedit.Visible = false;
                    subcatlablID.Visible = true;

                    BtnaddCat.Visible = false;
                    BtnUpdateCategory.Visible = false;
                    BtnSaveMoreSubCat.Visible = false;
                    // Reselecting has to follow BindExistCategory, because SelectedValue can only
                    // match an item created by the binding or the placeholder insert; the stored
                    // value must parse as an integer, e.g. "14" selects the item whose value is
                    // "14".
                    Ddlcatname.SelectedValue = Convert.ToInt32(Session["selcetedRevSession"]).ToString();
                    LblMsg.Visible = false;
                }

            }

        }

        /// <summary>
        /// Loads the revenues for the session MinID into Ddlcatname, with RevenueName as the shown
        /// text and RevenueID as the value.
        /// </summary>
        private void BindExistCategory()
        {
            var done = false;
            try
            {
                var sqlComm = new SqlCommand
                {
                    CommandType = CommandType.StoredProcedure,
                    CommandText = "[usp_RevenueCategorySetup_List]"
                };

                sqlComm.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));

                var dt = DbUtils.SqlSelect(sqlComm);
                Ddlcatname.DataSource = dt;
                Ddlcatname.DataTextField = "RevenueName";
                Ddlcatname.DataValueField = "RevenueID";
                Ddlcatname.DataBind();
                // The placeholder with value "0" is inserted after DataBind, because DataBind
                // replaces the item list and would drop anything inserted earlier; handlers that
                // parse SelectedValue get 0 while it is still selected.
                Ddlcatname.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-- Select Revenue Name --", "0"));

            }

            catch (Exception ex)
            {
                // The flag moves the redirect out of the try/catch: Response.Redirect ends the
                // request by throwing ThreadAbortException, which this catch (Exception) would
                // otherwise intercept and log.
                done = true;
                Console.WriteLine(ex.Message);
                var extra = ex.Output();
                // A new logger is built for each failure and writes a Fatal entry to dbo.Logs on
                // Constants.Conn; autoCreateSqlTable is false, so that table must already exist.
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                            HttpContext.Current.Request.Url,
                            extra));
            }
            if (done)
                Response.Redirect("~/Issues");


        }

        /// <summary>
        /// When the revenue changes, clears the entry fields and the bulk-entry toggle, reloads the
        /// category lists for the new revenue and shows BtnaddCat so a new category can be started.
        /// </summary>
        protected void Ddlcatname_SelectedIndexChanged(object sender, EventArgs e)
        {
            PlaceHoldaSubCat.Visible = false;
            Txtcatname.Text = string.Empty;
            Txtcatgrpedits.Text = string.Empty;
            Txtcatgrp.Text = string.Empty;
            LoadExistCategory();
            LblMsg.Visible = false;
            BtnAdd.Visible = false;
            PlaceHodaCatypesetup.Visible = false;
            BtnSavebulk.Visible = false;
            Btnedit.Visible = false;
            item_check.Checked = false;
            BtnaddCat.Visible = true;
        }

        private void LoadExistCategory()
        {
            var done = false;
            try
            {
                var revID = Ddlcatname.SelectedValue;
                var sqlComm = new SqlCommand
                {
                    CommandType = CommandType.StoredProcedure,
                    CommandText = "[usp_RevCatSubSetup_Details]"
                };
                sqlComm.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                sqlComm.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                sqlComm.Parameters.AddWithValue("@CatID", revID);
                var dt = DbUtils.SqlSelect(sqlComm);
                RptRevCatSub.DataSource = dt;
                RptRevCatSub.DataBind();
                rptRevCatSubUpdate.DataSource = dt;
                rptRevCatSubUpdate.DataBind();

                // Each pass overwrites Session["DdlRevVal"] and Session["DdlRevValItem"], so
                // afterwards they hold the last row's lblRevID and lblMyName texts; with no rows
                // they keep whatever an earlier call left. A template lacking either label makes
                // Text throw, which ends in the catch and the ~/Issues redirect.
                foreach (RepeaterItem item in RptRevCatSub.Items)
                {

                    var lblid = (Label)item.FindControl("lblRevID");
                    var lblname = (Label)item.FindControl("lblMyName");

                    Session["DdlRevVal"] = lblid.Text;
                    Session["DdlRevValItem"] = lblname.Text;

                }
            }
            catch (Exception ex)
            {
                done = true;
                Console.WriteLine(ex.Message);
                var extra = ex.Output();
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                            HttpContext.Current.Request.Url,
                            extra));
            }
            if (done)
                Response.Redirect("~/Issues");

        }


        /// <summary>
        /// Same query and bindings as LoadExistCategory, except that the revenue ID comes from
        /// Session["selcetedRevSession"] so it can run on a first load before the dropdown has a
        /// selection.
        /// </summary>
        private void LoadExistCategoryFromSession()
        {
            var done = false;
            try
            {
                // Convert.ToInt32 then ToString turns a stored "14" into "14" and a missing entry
                // into "0".
                var revID = Convert.ToInt32(Session["selcetedRevSession"]).ToString();
                var sqlComm = new SqlCommand
                {
                    CommandType = CommandType.StoredProcedure,
                    CommandText = "[usp_RevCatSubSetup_Details]"
                };
                sqlComm.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                sqlComm.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                sqlComm.Parameters.AddWithValue("@CatID", revID);
                var dt = DbUtils.SqlSelect(sqlComm);
                RptRevCatSub.DataSource = dt;
                RptRevCatSub.DataBind();
                rptRevCatSubUpdate.DataSource = dt;
                rptRevCatSubUpdate.DataBind();

                foreach (RepeaterItem item in RptRevCatSub.Items)
                {

                    var lblid = (Label)item.FindControl("lblRevID");
                    var lblname = (Label)item.FindControl("lblMyName");

                    Session["DdlRevVal"] = lblid.Text;
                    Session["DdlRevValItem"] = lblname.Text;

                }
            }
            catch (Exception ex)
            {
                done = true;
                Console.WriteLine(ex.Message);
                var extra = ex.Output();
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                            HttpContext.Current.Request.Url,
                            extra));
            }
            if (done)
                Response.Redirect("~/Issues");

        }

        private void LoadExistCategoryUpdate()
        {
            var done = false;
            try
            {
                var sqlComm = new SqlCommand
                {
                    CommandType = CommandType.StoredProcedure,
                    CommandText = "[usp_RevCatSubSetup_Details]"
                };
                sqlComm.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                sqlComm.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                sqlComm.Parameters.AddWithValue("@CatID", Session["DbCategoryID"].ToString());
                var dt = DbUtils.SqlSelect(sqlComm);
                RptRevCatSub.DataSource = dt;
                RptRevCatSub.DataBind();
                // As in LoadExistCategory, the loop leaves the last row's label texts in
                // Session["DdlRevVal"] and Session["DdlRevValItem"].
                foreach (RepeaterItem item in RptRevCatSub.Items)
                {

                    var lblid = (Label)item.FindControl("lblRevID");
                    var lblname = (Label)item.FindControl("lblMyName");
                    var lblCategoryName = (Label)item.FindControl("lblSubCat");

                    Session["DdlRevVal"] = lblid.Text;
                    Session["DdlRevValItem"] = lblname.Text;

                }
            }
            catch (Exception ex)
            {
                done = true;
                Console.WriteLine(ex.Message);
                var extra = ex.Output();
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                            HttpContext.Current.Request.Url,
                            extra));
            }
            if (done)
                Response.Redirect("~/Issues");

        }

        /// <summary>
        /// Checking the box switches to bulk entry: the sub-category box, Add button, pending list
        /// and bulk save appear, and the category-only area hides. AddDefaultCattypesetupRecord
        /// replaces the ViewState table with an empty one, so each time the box is checked any
        /// pending rows are dropped.
        /// </summary>
        protected void item_check_OnCheckedChanged(object sender, EventArgs e)
        {
            if (item_check.Checked)
            {
                Txtcatgrp.Enabled = true;
                Txtcatgrp.Visible = true;
                BtnAdd.Enabled = true;
                BtnAdd.Visible = true;
                Lblbusi.Visible = false;
                PlaceHodaCatypesetup.Visible = true;
                PlcHodacatonly.Visible = false;
                AddDefaultCattypesetupRecord();
                BtnSavebulk.Visible = true;
                Btnedit.Visible = false;
                subcatlablID.Visible = true;
                Txtcatgrp.Focus();
            }
            else
            {
                // Unchecking hides the bulk controls but leaves the ViewState table as it is.
                Txtcatgrp.Enabled = false;
                Txtcatgrp.Visible = false;
                BtnAdd.Enabled = false;
                BtnAdd.Visible = false;
                PlaceHodaCatypesetup.Visible = false;
                Lblbusi.Visible = false;
                PlcHodacatonly.Visible = true;
                BtnSavebulk.Visible = false;
                Btnedit.Visible = false;
            }
        }

        /// <summary>
        /// Builds a fresh, empty table on each read; the row adder, both delete handlers and the
        /// RptSubcat template all rely on this column layout, and TableName doubles as the
        /// ViewState key.
        /// </summary>
        private DataTable GetCatTypesetupDataTable
        {
            get
            {
                var dt = new DataTable { TableName = "SetupCatType_DB" };
                dt.Columns.Add(new DataColumn("CategoryGrpName", typeof(string)));
                dt.Columns.Add(new DataColumn("Createdby", typeof(string)));
                dt.Columns.Add(new DataColumn("CreatedByID", typeof(string)));
                dt.Columns.Add(new DataColumn("MinID", typeof(string)));

                // pk is the primary key, so Rows.Find can locate a row by the GUID text that each
                // item keeps in its HiddenGenPk field.
                dt.Columns.Add("pk");
                dt.PrimaryKey = new DataColumn[] { dt.Columns["pk"] };
                return dt;
            }
        }

        /// <summary>
        /// Resets the pending list by storing an empty table in ViewState and binding RptSubcat to
        /// it, so no rows show.
        /// </summary>
        private void AddDefaultCattypesetupRecord()
        {
            var dt = GetCatTypesetupDataTable;
            ViewState[dt.TableName] = dt;
            RptSubcat.DataSource = dt;
            RptSubcat.DataBind();
        }


        /// <summary>
        /// Appends the text of Txtcatgrp as one pending row and rebinds RptSubcat; when the
        /// ViewState entry is null, for example after CheckrevcategoryBulk has cleared it, nothing
        /// is added.
        /// </summary>
        private void AddNewCattypesetupRowToGrid()
        {
            var dt = GetCatTypesetupDataTable;

            if (ViewState["SetupCatType_DB"] != null)
            {
                DataTable dtCurrentTable = (DataTable)ViewState["SetupCatType_DB"];
                DataRow drCurrentRow = null;

                drCurrentRow = dtCurrentTable.NewRow();
                drCurrentRow["CategoryGrpName"] = Txtcatgrp.Text;
                var pk = Guid.NewGuid().ToString();
                // Each row gets its own new GUID string as key, so a name typed twice still forms
                // two rows that can be deleted separately.
                drCurrentRow["pk"] = Guid.NewGuid().ToString();
                drCurrentRow["Createdby"] = Convert.ToString(Session["UserName"]);
                // Convert.ToInt32 gives 0 for a missing session value, and because these columns
                // are typed string the value is stored as its text, e.g. "0".
                drCurrentRow["CreatedByID"] = Convert.ToInt32(Session["UserID"]);
                drCurrentRow["MinID"] = Convert.ToInt32(Session["MinID"]);

                // Nothing here accepts changes, so the row stays in the Added state; a later
                // Delete on such a row removes it from the table outright.
                dtCurrentTable.Rows.Add(drCurrentRow);
                // Writing the table back to ViewState lets the next postback see the new row.
                ViewState["SetupCatType_DB"] = dtCurrentTable;
                RptSubcat.DataSource = dtCurrentTable;
                RptSubcat.DataBind();
                Lblbusi.Text = "";
                // Clearing the box lets the next sub-category be typed straight away.
                Txtcatgrp.Text = string.Empty;

            }
        }

        /// <summary>
        /// A category name is required before any sub-category can be queued, and in bulk mode the
        /// sub-category text as well; either gap shows a red Lblbusi message and queues nothing.
        /// </summary>
        protected void BtnAdd_Click(object sender, EventArgs e)
        {

            if (string.IsNullOrWhiteSpace(Txtcatname.Text))
            {
                Lblbusi.Text = "Please ensure you've make all necessaries input";

                Lblbusi.ForeColor = System.Drawing.Color.Red;
                return;
            }


            if (item_check.Checked && string.IsNullOrWhiteSpace(Txtcatgrp.Text))
            {
                Lblbusi.Text = "Please ensure you've make all necessaries input";
                Lblbusi.ForeColor = System.Drawing.Color.Red;
                return;
            }
            AddNewCattypesetupRowToGrid();
        }

        /// <summary>
        /// Asks the service whether the typed category name already exists for the selected
        /// revenue, MinID and institution, where a response with Status true means it does. A
        /// duplicate clears the form and shows an alert; otherwise SingleSave inserts the category.
        /// </summary>
        private void Checkrevcategory()
        {

            var coyinfo = new RevenueCategorySetup
            {

                RevenueId = Convert.ToInt32(Ddlcatname.SelectedValue),
                CategoryName = Txtcatname.Text.Trim(),
                MinId = Convert.ToInt32(Session["MinID"]),
                InstitutionCode = Convert.ToInt32(Session["InstitutionCode"])
            };
            var sv = new RevenueCategorySetupServices();
            var resp = sv.RevenueCategoryCheck(coyinfo);

            if (resp != null && (resp.Status == true))
            {
                LblMsg.Text = resp.CategoryName + " as category name already exist";
                LblMsg.Visible = true;

                Txtcatname.Text = string.Empty;
                Txtcatgrp.Text = string.Empty;
                Txtcatgrp.Enabled = false;
                Txtcatname.Enabled = true;
                BtnSaveSingle.Visible = false;
                RptSubcat.DataSource = null;
                RptSubcat.DataBind();
                PlaceHodaCatypesetup.Visible = false;
                Txtcatname.Enabled = true;

                // UnsuccessfulMessage shows the duplicate text in a plain browser alert.
                UnsuccessfulMessage(LblMsg.Text);

                
            }
            else
            {
                SingleSave();

                
            }


        }

        /// <summary>
        /// Bulk counterpart of Checkrevcategory: runs the same duplicate check, then either resets
        /// the form or calls Save to insert the category with all pending sub-categories, and
        /// returns the outcome for BtnSavebulk_Click to show. Each of its three paths ends with the
        /// ViewState table set to null.
        /// </summary>
        private MessageClass CheckrevcategoryBulk()
        {
            var msg = new MessageClass();
            var coyinfo = new RevenueCategorySetup
            {

                RevenueId = Convert.ToInt32(Ddlcatname.SelectedValue),
                CategoryName = Txtcatname.Text.Trim(),
                MinId = Convert.ToInt32(Session["MinID"]),
                InstitutionCode = Convert.ToInt32(Session["InstitutionCode"])
            };
            var sv = new RevenueCategorySetupServices();
            var resp = sv.RevenueCategoryCheck(coyinfo);

            if (resp != null && (resp.Status == true))
            {
                LblMsg.Text = resp.CategoryName + "  ; as category name already exist";
                // Startup scripts are keyed by type and "alert", and ClientScript registers a
                // given key once per request, so when BtnSavebulk_Click later registers the same
                // key, the script registered here is the one that runs.
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = LblMsg.Text;
                LblMsg.Visible = true;

                Txtcatname.Text = string.Empty;
                Txtcatgrp.Text = string.Empty;
                Txtcatgrpedits.Text = string.Empty;
                Txtcatgrp.Enabled = false;
                Txtcatname.Enabled = true;
                BtnSaveSingle.Visible = false;
                BtnAdd.Visible = false;
                BtnSavebulk.Visible = false;
                // With the entry cleared, AddNewCattypesetupRowToGrid adds nothing until the
                // checkbox is checked again and reseeds the table.
                ViewState["SetupCatType_DB"] = null;
                RptSubcat.DataSource = null;
                RptSubcat.DataBind();
                PlaceHodaCatypesetup.Visible = false;
                Txtcatname.Enabled = false;
                // StatusId -1 reports the duplicate to the caller as a failed save.
                msg.StatusId = -1;
                msg.StatusMessage = LblMsg.Text;

                PlaceHoldaSubCat.Visible = false;
                PlaceHodaShowEdit.Visible = false;
                PlaceHodaShowEdit1.Visible = false;
                PlaceHodaCheckBox.Visible = false;
                Txtcatgrpedits.Visible = false;
            }
            else
            {
                msg = Save();
                if (msg.IsSuccessful)
                {
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                    LblGudMsg.Text = msg.StatusMessage;

                    Txtcatgrp.Text = string.Empty;
                    Txtcatname.Text = string.Empty;
                    Txtcatgrp.Enabled = false;
                    Txtcatname.Enabled = false;
                    LblMsg.Text = msg.StatusMessage;
                    LblMsg.Visible = true;
                    ViewState["SetupCatType_DB"] = null;
                    // Reloading shows the newly saved category and its sub-categories in both
                    // repeaters.
                    LoadExistCategory();
                    Txtcatgrp.Enabled = false;
                    BtnAdd.Visible = false;
                    BtnSavebulk.Visible = false;
                    PlaceHodaCatypesetup.Visible = false;
                    Txtcatname.Enabled = false;
                    PlaceHoldaSubCat.Visible = false;
                    PlaceHodaShowEdit.Visible = false;
                    PlaceHodaShowEdit1.Visible = false;
                    PlaceHodaCheckBox.Visible = false;
                    Txtcatname.Focus();
                }
                else
                {
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = msg.StatusMessage;
                    Txtcatgrp.Text = string.Empty;
                    Txtcatname.Text = string.Empty;
                    Txtcatgrp.Enabled = false;
                    Txtcatname.Enabled = false;
                    LblMsg.Text = msg.StatusMessage;
                    LblMsg.Visible = true;
                    ViewState["SetupCatType_DB"] = null;
                    LoadExistCategory();
                    Txtcatname.Focus();
                }
            }

            return msg;
        }

        /// <summary>
        /// Inserts only the category, with no sub-categories, through
        /// RevenueCategorySetup_SingleInsert, stamped with the session user and DateTime.Now. On
        /// success the service's ErrMsg text serves as the confirmation and is kept in
        /// Session["GudInsert"]; on both paths the lists are reloaded and the name box gets focus.
        /// </summary>
        private void SingleSave()
        {
            // An empty or whitespace name stops here with an alert and no call to the service.
            if (string.IsNullOrWhiteSpace(Txtcatname.Text))
            {
                LblMsg.Text = "Please ensure you've make all necessaries input";
                LblMsg.Visible = true;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = LblMsg.Text;
                return;
            }

            // Ddlcatname.SelectedValue is parsed as an int, so the placeholder item gives
            // RevenueId 0.
            var coyinfo = new RevenueCategorySetup
            {
                RevenueId = Convert.ToInt32(Ddlcatname.SelectedValue),
                CategoryName = Txtcatname.Text.Trim(),
                MinId = Convert.ToInt32(Session["MinID"]),
                InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                Createdby = Convert.ToString(Session["UserName"]),
                CreatedbyId = Convert.ToInt32(Session["UserID"]),
                DateCreated = DateTime.Now,
            };

            var sv = new RevenueCategorySetupServices();
            var resp = sv.RevenueCategorySetup_SingleInsert(coyinfo);
            
            if (resp != null && (resp.Status == true))
            {
                Txtcatgrp.Text = string.Empty;
                Txtcatname.Text = string.Empty;
                LblMsg.Text = resp.ErrMsg;
                LblMsg.Visible = true;
                Txtcatgrp.Enabled = false;
                Txtcatname.Enabled = true;
                BtnAdd.Visible = false;
                PlcHodacatonly.Visible = true;
                PlaceHodaCatypesetup.Visible = false;

                LoadExistCategory();
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                LblGudMsg.Text = resp.ErrMsg; var d = resp.ErrMsg;
                Session["GudInsert"] = d;
                Txtcatname.Focus();
            }
            else
            {
                Txtcatgrp.Text = string.Empty;
                Txtcatname.Text = string.Empty;
                if (resp != null) { LblMsg.Text = resp.ErrMsg; }
                LblMsg.Visible = true;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = resp.ErrMsg;
                LoadExistCategory();
                Txtcatname.Focus();
            }
        }

        /// <summary>
        /// Checks the name again on the server, then hands off to the duplicate check, which
        /// performs the insert when the name is new.
        /// </summary>
        protected void BtnSaveSingle_OnClick(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(Txtcatname.Text))
            {
                Lblbusi.Text = "Please enter category name";
                Lblbusi.ForeColor = System.Drawing.Color.Red;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = Lblbusi.Text;
                return;
            }

            Checkrevcategory();
        }

        /// <summary>
        /// Sends the category and the pending sub-category names to RevenueCategorySetup_BulkInsert
        /// in one call. The entity's CategoryGrpName takes the dropdown's display text, the revenue
        /// name, not a sub-category name. A response with Status true maps to StatusId 1 with the
        /// service message, and Status false to -1.
        /// </summary>
        private MessageClass Save()
        {
            var msg = new MessageClass();
            if (string.IsNullOrWhiteSpace(Txtcatname.Text))
            {
                LblMsg.Text = "Please ensure you've make all necessaries input";
                LblMsg.Visible = true;
                SuccessfulMessage(LblMsg.Text);
            }

            var coyinfo = new RevenueCategorySetup
            {
                RevenueId = Convert.ToInt32(Ddlcatname.SelectedValue),
                CategoryGrpName = Ddlcatname.SelectedItem.Text,
                CategoryName = Txtcatname.Text.Trim(),
                MinId = Convert.ToInt32(Session["MinID"]),
                InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                Createdby = Convert.ToString(Session["UserName"]),
                CreatedbyId = Convert.ToInt32(Session["UserID"]),
                DateCreated = DateTime.Now,
            };

            // The pending table is read back from ViewState, so this must run while that entry is
            // still set, as it is when CheckrevcategoryBulk calls Save before clearing it.
            var dt = (DataTable)ViewState["SetupCatType_DB"];

            // Only the CategoryGrpName column is copied into a one-column table, so pk and the
            // audit columns of the pending rows stay on this page; e.g. two pending rows "Shops"
            // and "Kiosks" become two rows holding just those names.
            var tempTable = new DataTable { TableName = "TableTemp" };
            tempTable.Columns.Add(new DataColumn("CategoryGrpName", typeof(string)));


            foreach (DataRow row in dt.Rows)
            {
                var tempTierlable = row["CategoryGrpName"];
                var nrow = tempTable.NewRow();
                nrow["CategoryGrpName"] = tempTierlable;

                tempTable.Rows.Add(nrow);
            }

            var svforbulk = new RevenueCategorySetupServices();
            var respforbulk = svforbulk.RevenueCategorySetup_BulkInsert(coyinfo, tempTable);

            if (respforbulk != null && (respforbulk.Status == true))
            {
                msg.StatusMessage = respforbulk.ErrMsg;
                msg.StatusId = 1;
            }
            else
            {
                msg.StatusMessage = respforbulk.ErrMsg;
                msg.StatusId = -1;
            }

            return msg;
        }

        /// <summary>
        /// Requires a category name, then runs the duplicate check and bulk save and shows the
        /// outcome in the good or bad popup label.
        /// </summary>
        protected void BtnSavebulk_Click(object sender, EventArgs e)
        {


            var msg = new MessageClass();



            if (string.IsNullOrWhiteSpace(Txtcatname.Text))
            {
                Lblbusi.Text = "Please ensure you've make all necessaries input";
                Lblbusi.ForeColor = System.Drawing.Color.Red;
                return;
            }

            msg = CheckrevcategoryBulk();

            if (msg.IsSuccessful)
            {
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                LblGudMsg.Text = msg.StatusMessage;
            }
            else
            {
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = msg.StatusMessage;
            }
        }

        /// <summary>
        /// EditRow on the main list opens a sub-category edit: the argument is a CategTypeID, and
        /// usp_RevCatSubSetup_DetailsForModify is queried with the dropdown's revenue ID. The form
        /// is filled from the row whose CategTypeID matches, and the category and type IDs are
        /// placed in session for Update and the reset call.
        /// </summary>
        protected void RptRevCatSub_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            var done = false;
            try
            {
                if (e.CommandName.Equals("EditRow"))
                {
                    LblCatID.Text = Ddlcatname.SelectedValue;
                   int y = Convert.ToInt32(e.CommandArgument);
                    LblsubcatIDEdit.Text = y.ToString();
                    subcatlablID.Visible = false;

                    // A non-positive argument, e.g. 0, records the IDs in the labels but loads
                    // nothing.
                    if (y > 0)
                    {
                        var sqlComm = new SqlCommand
                        {
                            CommandType = CommandType.StoredProcedure,
                            CommandText = "[usp_RevCatSubSetup_DetailsForModify]"
                        };
                        sqlComm.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                        sqlComm.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                        sqlComm.Parameters.AddWithValue("@CatID", LblCatID.Text);
                        var dt = DbUtils.SqlSelect(sqlComm);

                        Txtcatgrpedits.Visible = true;
                        PlaceHoldaSubCat.Visible = true;
                        
                        PlaceHodaCatypesetup.Visible = false;
                        PlaceHodaShowEdit1.Visible = true;
                        item_check.Visible = false;
                        // Disabling both panels and the dropdown locks the revenue and category
                        // while a sub-category is edited; Update enables the dropdown again on
                        // success.
                        PanelShowEdit.Enabled = false;
                        PanelRevName.Enabled = false;
                        Txtcatgrp.Visible = false;
                        BtnSavebulk.Visible = false;
                        BtnAdd.Visible = false;
                        Txtcatgrp.Visible = false;
                        BtnSaveSingle.Visible = false;
                        Btnedit.Visible = true;

                        Txtcatname.Enabled = false;

                        subhead.Visible = true;
                        subheadid.Visible = false;
                        BtnUpdateCategory.Visible = false;
                        // The category ID is taken from the first row of the result, while the
                        // text boxes use the row that matches the argument; an empty result or no
                        // match throws on index 0 and leads to the ~/Issues redirect.
                        Ddlcatname.SelectedValue = dt.Rows[0]["RevenueID"].ToString();
                        Ddlcatname.Enabled = false;
                        Session["DbCategoryID"] = dt.Rows[0]["CategoryID"].ToString();
                        Session["DbCategTypeID"] = y.ToString();

                        // Filter text for DataTable.Select, e.g. y = 12 gives "CategTypeID = 12";
                        // y is an int, so the filter contains only digits.
                        DataRow[] foundRows = dt.Select(string.Format("CategTypeID = {0}", y));

                        Txtcatgrpedits.Text = $"{foundRows[0]["CategoryGrpName"]}";
                        Txtcatname.Text = $"{foundRows[0]["CategoryName"]}";
                    }

                }
            }
            catch (Exception ex)
            {
                done = true;
                Console.WriteLine(ex.Message);
                var extra = ex.Output();
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                            HttpContext.Current.Request.Url,
                            extra));
            }
            if (done)
                Response.Redirect("~/Issues");
        }

        /// <summary>
        /// Saves an edited sub-category name and its category name through usp_UpdatedCategorySub,
        /// with the CategTypeID from LblsubcatIDEdit and the category ID from
        /// Session["DbCategoryID"], which must be set or ToString throws here outside any try. Its
        /// result texts go into the session keys that Btnedit_Click reads.
        /// </summary>
        private MessageClass Update()
        {
            var msg = new MessageClass();
           
            var sqlComm = new SqlCommand("[usp_UpdatedCategorySub]", DbConnection.Con) { CommandType = CommandType.StoredProcedure };
            sqlComm.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
            sqlComm.Parameters.AddWithValue("@Createdby", Convert.ToString(Session["UserName"]));
            sqlComm.Parameters.AddWithValue("@CreatedByID", Convert.ToString(Session["UserID"]));
            sqlComm.Parameters.AddWithValue("@ModifiedBy", Convert.ToString(Session["UserName"]));
            sqlComm.Parameters.AddWithValue("@DateModified", DateTime.Now);
            sqlComm.Parameters.AddWithValue("@CatID", Session["DbCategoryID"].ToString());
            sqlComm.Parameters.AddWithValue("@SubCatName", Txtcatgrpedits.Text);
            sqlComm.Parameters.AddWithValue("@SubCatID", LblsubcatIDEdit.Text);
            sqlComm.Parameters.AddWithValue("@RevenueID", Convert.ToInt32(Ddlcatname.SelectedValue));
            sqlComm.Parameters.AddWithValue("@CategoryName", Txtcatname.Text);
            sqlComm.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
            // Success is judged by the affected-row count returned by the handler; any count above
            // zero, e.g. 1, counts as updated.
            var rowsaffected = StoreProcedureHandler.ExecuteSqlCommand(sqlComm, Constants.Conn);
            if (rowsaffected > 0)
            {
                LblMsg.Text = "Record updated successfully";
                LblMsg.ForeColor = System.Drawing.Color.Red;
                LblMsg.Visible = true;
                Session["UpdateGudReturnMsg"] = LblMsg.Text;
                Txtcatgrpedits.Text = string.Empty;
                Txtcatgrpedits.Enabled = false;
                Ddlcatname.Enabled = true;
                Btnedit.Visible = false;
                PlaceHodaShowEdit.Visible = false;
                PlaceHodaShowEdit1.Visible = false;
                Txtcatname.Text = string.Empty;
                Txtcatgrpedits.Text = string.Empty;
                Txtcatgrp.Text = string.Empty;
                // LoadExistCategory runs second and rebinds RptRevCatSub for the dropdown's
                // revenue, so that binding, and the DdlRevVal session values it leaves, are what
                // remain.
                LoadExistCategoryUpdate();
                LoadExistCategory();
                LblGudMsg.Text = LblMsg.Text;
                Txtcatname.Focus();
                // The revenue ID goes into HiddenSelRev and session so that BtnTriggerMsg_Click
                // can return to it.
                HiddenSelRev.Value = Ddlcatname.SelectedValue;
                Session["hiddenSelRev"] = HiddenSelRev.Value;

                msg.StatusId = 1;
                // The StatusId set just above is replaced by the result of the reset call, so the
                // caller's success depends on that procedure's @ErrID and not on the update alone.
                msg = ResetApprdPayaAssForPush();

            }
            else
            {
                LblMsg.Text = "Attempt to update record was unsuccessful, please try again."; ;
                LblMsg.ForeColor = System.Drawing.Color.Red;
                LblMsg.Visible = true;
                HiddenSelRev.Value = Ddlcatname.SelectedValue;
                Session["hiddenSelRev"] = HiddenSelRev.Value;
                lblBadMessage.Text = LblMsg.Text;
                Session["UpdateBadReturnMsg"] = LblMsg.Text;
                msg.StatusId = -1;
            }

            return msg;
        }

        private MessageClass ResetApprdPayaAssForPush()
        {
            var msg = new MessageClass();
            try
            {
                var sqlComm = new SqlCommand("[ResetApprdPayerAsstForPush]", DbConnection.Con) { CommandType = CommandType.StoredProcedure };
                sqlComm.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                sqlComm.Parameters.AddWithValue("@CategoryID", Session["DbCategoryID"].ToString());
                // Session["DbCategTypeID"] is set by the sub-category edit commands in the main
                // and nested details repeaters. Both this call and the one above need their session
                // values, because ToString on a missing session entry throws and the failure ends
                // up in the catch below.
                sqlComm.Parameters.AddWithValue("@CategTypeID", Session["DbCategTypeID"].ToString());                
                // Both outputs are read after execution; if the procedure leaves either of them
                // NULL, the casts below throw and the catch returns msg as it was created.
                sqlComm.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                sqlComm.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                sqlComm.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                sqlComm.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                var rowsaffected = StoreProcedureHandler.ExecuteSqlCommand(sqlComm, Constants.Conn);
                var message = (string)sqlComm.Parameters["@ErrMsg"].Value;
                var err = (int)sqlComm.Parameters["@ErrID"].Value;
                if (err > 0)
                {
                    var val = message;
                    // Hangfire evaluates the call's argument when enqueuing, so the institution
                    // code is read from session now and stored with the job, which runs later
                    // outside this request.
                    var jobId = BackgroundJob.Enqueue(() => new ServiceScheduler().PushApproveAssessment(Convert.ToInt32(this.Session["InstitutionCode"])));
                    msg.StatusId = 1;
                    LblMsg.Text = "Record updated successfully";
                    Session["UpdateGudReturnMsg"] = LblMsg.Text;
                    msg.StatusMessage = LblMsg.Text;

                }
                else
                {
                    var ret = message;
                    Session["UpdateBadReturnMsg"] = ret;
                   msg.StatusMessage = ret;
                    msg.StatusId = -1;
                }
            }
            catch (Exception ex)
            {
                // Unlike the loaders, this catch does not redirect; the caller carries on with the
                // returned message object.
                Console.WriteLine(ex.Message);
                var extra = ex.Output();
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                            HttpContext.Current.Request.Url,
                            extra));
            }

            return msg;
        }

        private MessageClass ResetApprdPayaAssForCatPush()
        {
            var msg = new MessageClass();
            try
            {
                var sqlComm = new SqlCommand("[ResetApprdPayerAsstForPush]", DbConnection.Con) { CommandType = CommandType.StoredProcedure };
                sqlComm.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt64(Session["InstitutionCode"]));
                sqlComm.Parameters.AddWithValue("@CategoryID", Convert.ToInt64(Session["DbCategoryID"]));
                sqlComm.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                sqlComm.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                sqlComm.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                sqlComm.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                var rowsaffected = StoreProcedureHandler.ExecuteSqlCommand(sqlComm, Constants.Conn);
                var message = (string)sqlComm.Parameters["@ErrMsg"].Value;
                var err = (int)sqlComm.Parameters["@ErrID"].Value;
                if (err > 0)
                {
                    var val = message;
                    var jobId = BackgroundJob.Enqueue(() => new ServiceScheduler().PushApproveAssessment(Convert.ToInt32(this.Session["InstitutionCode"])));
                    msg.StatusId = 1;
                    LblMsg.Text = "Record updated successfully";
                    Session["UpdateGudReturnMsg"] = LblMsg.Text;
                    msg.StatusMessage = LblMsg.Text;

                }
                else
                {
                    var ret = message;
                    Session["UpdateBadReturnMsg"] = ret;
                    msg.StatusMessage = ret;
                    msg.StatusId = -1;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                var extra = ex.Output();
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                            HttpContext.Current.Request.Url,
                            extra));
            }
            return msg;
        }

        /// <summary>
        /// Runs Update and shows its result, taking the texts from the session keys that Update and
        /// the reset call write; the success text is read with ToString, so one of those calls must
        /// have stored it.
        /// </summary>
        protected void Btnedit_Click(object sender, EventArgs e)
        {
            var msg = new MessageClass();
            
            msg = Update();
            if (msg.IsSuccessful)
            {
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                LblGudMsg.Text =  Session["UpdateGudReturnMsg"].ToString();
            }
            else
            {
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = Convert.ToString(Session["UpdateBadReturnMsg"]);
            }
           
        }

        /// <summary>
        /// Opens a blank form for a new category: shows the name box, the bulk-entry checkbox
        /// unchecked and the single-save button, and hides edit-only controls.
        /// </summary>
        protected void BtnTrigger_OnClick(object sender, EventArgs e)
        {
            PlaceHoldaSubCat.Visible = true;
            PlaceHodaShowEdit.Visible = true;
            PlaceHodaShowEdit1.Visible = false;


            PlaceHodaCheckBox.Visible = true;
            item_check.Visible = true;
            BtnSaveSingle.Visible = true;
            Txtcatgrp.Visible = false;
            Btnedit.Visible = false;
            Txtcatname.Text = string.Empty;
            Txtcatgrpedits.Text = string.Empty;
            Txtcatgrp.Text = string.Empty;
            Txtcatname.Enabled = true;
            Txtcatname.Visible = true;
            item_check.Visible = true;
            item_check.Checked = false;

           
            LblMsg.Text = string.Empty;
            System.Threading.Thread.Sleep(10);
        }

        private void MessageBox(string message, string title = "title")
        {
            // Registers the alert through ScriptManager, which also works during partial
            // postbacks; JavaScriptStringEncode escapes quotes and line breaks so the message
            // cannot close the string literal early. title is the script key, so one alert per
            // title is registered per request.
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), title, "alert('" + HttpUtility.JavaScriptStringEncode(message) + "');", true);
        }
        /// <summary>
        /// Shows msg in a browser alert registered under the key "Transaction Successful".
        /// </summary>
        public void SuccessfulMessage(string msg)
        {
            var str = msg;
            string script = "window.onload = function(){ alert('";
            script += str;
            script += "')};";
            MessageBox(str, "Transaction Successful");
        }

        /// <summary>
        /// Shows msg in a browser alert registered under the key "UnSuccessful Transaction".
        /// </summary>
        public void UnsuccessfulMessage(string msg)
        {
            var str = msg;
            string script = "window.onload = function(){ alert('";
            script += str;
            script += "')};";
            MessageBox(str, "UnSuccessful Transaction");
        }

        /// <summary>
        /// Handles commands on the category-level list, whose argument is a CategoryID. EditRow
        /// loads the category through usp_EditCategorySetup and opens the rename form with
        /// BtnUpdateCategory; AddRow loads the same data but opens bulk sub-category entry with
        /// BtnSaveMoreSubCat. Both store the category ID in LblCategoryIdForEdit and
        /// Session["DbCategoryID"] for the save that follows.
        /// </summary>
        protected void rptRevCatSubUpdate_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            var done = false;
            try
            {
                if (e.CommandName.Equals("EditRow"))
                {
                    LblCatID.Text = Ddlcatname.SelectedValue;
                    int y = Convert.ToInt32(e.CommandArgument);
                    LblsubcatIDEdit.Text = y.ToString();
                    subcatlablID.Visible = false;
                    if (y > 0)
                    {
                        var sqlComm = new SqlCommand
                        {
                            CommandType = CommandType.StoredProcedure,
                            CommandText = "[usp_EditCategorySetup]"
                        };
                        sqlComm.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                        sqlComm.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                        sqlComm.Parameters.AddWithValue("@CategoryID", LblsubcatIDEdit.Text);
                        sqlComm.Parameters.AddWithValue("@RevenueID", LblCatID.Text);
                        var dt = DbUtils.SqlSelect(sqlComm);

                        Txtcatgrpedits.Visible = true;
                        PlaceHoldaSubCat.Visible = true;

                        PlaceHodaCatypesetup.Visible = false;
                        PlaceHodaShowEdit1.Visible = true;
                        item_check.Visible = false;
                        Txtcatgrp.Visible = false;
                        BtnSavebulk.Visible = false;
                        BtnAdd.Visible = false;
                        Txtcatgrp.Visible = false;
                        BtnSaveSingle.Visible = false;
                        Btnedit.Visible = true;
                        BtnaddCat.Visible = false;
                        // Renaming a category uses BtnUpdateCategory, so the sub-category save
                        // button Btnedit ends up hidden.
                        Btnedit.Visible = false;
                        BtnUpdateCategory.Visible = true;
                        PlaceHodaShowEdit1.Visible = false;
                        Ddlcatname.SelectedValue = dt.Rows[0]["RevenueID"].ToString();
                        Session["DbCategoryID"] = dt.Rows[0]["CategoryID"].ToString();
                        Txtcatname.Text = dt.Rows[0]["CategoryName"].ToString();
                        LblCategoryIdForEdit.Text = dt.Rows[0]["CategoryID"].ToString();
                        Ddlcatname.Enabled = false;
                        Txtcatname.Focus();
                        BtnSaveMoreSubCat.Visible = false;
                        Txtcatname.Enabled = true;
                        Btnedit.Visible = false;
                        // HiddenSelRev keeps the revenue for a later BtnTriggerMsg_Click.
                        HiddenSelRev.Value = Ddlcatname.SelectedValue;
                        Session["hiddenSelRev"] = HiddenSelRev.Value;

                    }
                }
                else if (e.CommandName.Equals("AddRow"))
                {
                    // AddRow: the argument is again a CategoryID; the name box is locked and the
                    // pending list is shown, so names can be queued with BtnAdd and saved with
                    // BtnSaveMoreSubCat.
                    LblCatID.Text = Ddlcatname.SelectedValue;
                    int y = Convert.ToInt32(e.CommandArgument);
                    LblsubcatIDEdit.Text = y.ToString();
                    subcatlablID.Visible = false;
                    if (y > 0)
                    {
                        var sqlComm = new SqlCommand
                        {
                            CommandType = CommandType.StoredProcedure,
                            CommandText = "[usp_EditCategorySetup]"
                        };
                        sqlComm.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                        sqlComm.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                        sqlComm.Parameters.AddWithValue("@CategoryID", LblsubcatIDEdit.Text);
                        sqlComm.Parameters.AddWithValue("@RevenueID", LblCatID.Text);
                        var dt = DbUtils.SqlSelect(sqlComm);

                        Ddlcatname.SelectedValue = dt.Rows[0]["RevenueID"].ToString();
                        Session["DbCategoryID"] = dt.Rows[0]["CategoryID"].ToString();
                        Txtcatname.Text = dt.Rows[0]["CategoryName"].ToString();
                        LblCategoryIdForEdit.Text = dt.Rows[0]["CategoryID"].ToString();
                        BtnaddCat.Visible = false;
                        BtnUpdateCategory.Visible = false;
                        Ddlcatname.Enabled = false;
                        PanelRevName.Visible = true;
                        PlaceHoldaSubCat.Visible = true;
                        PlaceHodaCheckBox.Visible = true;
                        PlaceHodaShowEdit1.Visible = false;
                        Txtcatname.Enabled = false;
                        BtnAdd.Visible = true;
                        subcatlablID.Visible = true;
                        Txtcatgrp.Visible = true;
                        BtnSaveMoreSubCat.Visible = true;
                        PlaceHodaCatypesetup.Visible = true;
                        HiddenSelRev.Value = Ddlcatname.SelectedValue;
                        Session["hiddenSelRev"] = HiddenSelRev.Value;
                        Btnedit.Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                done = true;
                Console.WriteLine(ex.Message);
                var extra = ex.Output();
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                            HttpContext.Current.Request.Url,
                            extra));
            }
            if (done)
                Response.Redirect("~/Issues");

        }

        /// <summary>
        /// Fires once for each bound item of rptRevCatSubUpdate and skips header, footer and
        /// separator items. For each category row it queries usp_RevCatSubSetup_FullDetails with
        /// the row's HiddenCategoryID and binds the nested rptRevCatSubUpdateDetails, so a list of
        /// n categories costs n extra queries.
        /// </summary>
        protected void rptRevCatSubUpdate_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            try
            {
                if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
                {
                    var hifValue = (e.Item.FindControl("HiddenCategoryID") as HiddenField)?.Value;
                    var rpt = (e.Item.FindControl("rptRevCatSubUpdateDetails") as Repeater);
                    // The session institution and MinID are copied into the labels for each item
                    // and then used as parameters; Convert.ToInt32 turns a missing value into "0".
                    lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
                    LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
                    var sqlComm = new SqlCommand
                    {
                        CommandType = CommandType.StoredProcedure,
                        CommandText = "[usp_RevCatSubSetup_FullDetails]"
                    };
                    sqlComm.Parameters.AddWithValue("@CatID", hifValue);
                    sqlComm.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
                    sqlComm.Parameters.AddWithValue("@MinID", LblMinID.Text);

                    var dt = DbUtils.SqlSelect(sqlComm);
                    var json = JsonConvert.SerializeObject(dt);
                    Console.WriteLine(dt);
                    // A category with no sub-categories leaves its nested repeater unbound and
                    // makes LblMsg show a notice.
                    if (dt.Rows.Count > 0)
                    {
                        rpt.DataSource = dt;
                        rpt.DataBind();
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

                // Failures here are logged without a redirect, so the outer list still renders.
                Console.WriteLine(ex.Message);
                var extra = ex.Output();
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                            HttpContext.Current.Request.Url,
                            extra));
            }
        }

        protected void rptRevCatSubUpdateDetails_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            var done = false;
            try
            {
                if (e.CommandName.Equals("EditRow"))
                {
                    LblCatID.Text = Ddlcatname.SelectedValue;
                    int y = Convert.ToInt32(e.CommandArgument);
                    LblsubcatIDEdit.Text = y.ToString();
                    subcatlablID.Visible = false;

                    if (y > 0)
                    {
                        var sqlComm = new SqlCommand
                        {
                            CommandType = CommandType.StoredProcedure,
                            CommandText = "[usp_RevCatSubSetup_DetailsForModify]"
                        };
                        sqlComm.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                        sqlComm.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                        sqlComm.Parameters.AddWithValue("@CatID", LblsubcatIDEdit.Text);
                        var dt = DbUtils.SqlSelect(sqlComm);

                        Txtcatgrpedits.Visible = true;
                        PlaceHoldaSubCat.Visible = true;

                        PlaceHodaCatypesetup.Visible = false;
                        PlaceHodaShowEdit1.Visible = true;
                        item_check.Visible = false;
                        Txtcatgrp.Visible = false;
                        BtnSavebulk.Visible = false;
                        BtnAdd.Visible = false;
                        Txtcatgrp.Visible = false;
                        BtnSaveSingle.Visible = false;
                        Btnedit.Visible = true;

                        BtnUpdateCategory.Visible = false;
                        Ddlcatname.SelectedValue = dt.Rows[0]["RevenueID"].ToString();
                        Session["DbCategoryID"] = dt.Rows[0]["CategoryID"].ToString();
                        // This sets Session["DbCategTypeID"], which
                        // ResetApprdPayaAssForPush requires after an edit.
                        Session["DbCategTypeID"] = dt.Rows[0]["CategTypeID"].ToString();
                       
                        // Picks the row for this argument, e.g. y = 7 gives the filter
                        // "CategTypeID = 7"; no match throws on index 0 and redirects to ~/Issues.
                        DataRow[] foundRows = dt.Select(string.Format("CategTypeID = {0}", y));

                        Txtcatgrpedits.Text = $"{foundRows[0]["CategoryGrpName"]}";
                        Txtcatname.Text = $"{foundRows[0]["CategoryName"]}";
                        BtnSaveMoreSubCat.Visible = false;
                    }

                }
            }
            catch (Exception ex)
            {
                done = true;
                var extra = ex.Output();
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                            HttpContext.Current.Request.Url,
                            extra));
            }

            if (done)
                Response.Redirect("~/Issues");
        }

        /// <summary>
        /// Removes one pending row when its DeleteRow command fires, finding it by the GUID in the
        /// item's HiddenGenPk; other command names return with no change.
        /// </summary>
        protected void RptSubcat_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            try
            {
                var dt = (DataTable)ViewState["SetupCatType_DB"];

                if (e.CommandName != "DeleteRow") return;
                var hifValue = (e.Item.FindControl("HiddenGenPk") as HiddenField)?.Value;
                var genid = hifValue;
                // Rows.Find looks up the pk primary key, and because pending rows are in the Added
                // state, Delete drops the row from the table instead of marking it.
                dt.Rows.Find(hifValue).Delete();
                RptSubcat.DataSource = dt;
                RptSubcat.DataBind();
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.Message);
                var extra = ex.Output();
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                            HttpContext.Current.Request.Url,
                            extra));

            }
        }

        /// <summary>
        /// Deletes each pending row whose cbSelect checkbox is ticked, then writes the table back
        /// to ViewState and rebinds; items without a cbSelect control are skipped.
        /// </summary>
        protected void btnDeletetriger_OnClick(object sender, EventArgs e)
        {
            var dt = (DataTable)ViewState["SetupCatType_DB"];
            var done = false;
            var dele = 0;
            foreach (RepeaterItem itm in RptSubcat.Items)
            {

                var itmcheck = (CheckBox)itm.FindControl("cbSelect");
                if (itmcheck == null || !itmcheck.Checked) continue;
                dele = dele + 1;
                var hifValue = (HiddenField)itm.FindControl("HiddenGenPk");
                var genid = hifValue.Value;
                // The loop walks RptSubcat.Items, not dt.Rows, so removing rows from dt does not
                // change the collection being enumerated.
                dt.Rows.Find(genid).Delete();

            }
            ViewState["SetupCatType_DB"] = dt;
            RptSubcat.DataSource = dt;
            RptSubcat.DataBind();

        }

        /// <summary>
        /// Renames a category through Update_CategoryNameSetup on its own connection from the
        /// conStr connection string, keyed by LblCategoryIdForEdit. A scalar result of 0 is
        /// success, which reloads the lists and runs ResetApprdPayaAssForCatPush, whose result
        /// replaces the returned message; any other value shows the failure popup.
        /// </summary>
        protected MessageClass UpdateCategoryName()
        {
            var msg = new MessageClass();
            try
            {
                string insRetVal = string.Empty;
                string CS = System.Configuration.ConfigurationManager.ConnectionStrings["conStr"].ConnectionString;
                // This connection is opened only for this call and disposed by the using block,
                // while Update passes DbConnection.Con to its command.
                using (SqlConnection sqlConnection = new SqlConnection(CS))
                {
                    int RetVal = 0;
                    using (SqlCommand sqlComm = new SqlCommand("Update_CategoryNameSetup"))
                    {
                        using (SqlDataAdapter adapter = new SqlDataAdapter())
                        {
                            sqlComm.CommandType = CommandType.StoredProcedure;
                            sqlComm.Parameters.AddWithValue("@MinID", Convert.ToInt64(Session["MinID"]));
                            sqlComm.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt64(Session["InstitutionCode"])); ;
                            // LblCategoryIdForEdit must hold an integer set by an EditRow command
                            // on rptRevCatSubUpdate; empty text makes Convert.ToInt32 throw, and
                            // the catch logs it.
                            sqlComm.Parameters.AddWithValue("@CategoryID", Convert.ToInt32(LblCategoryIdForEdit.Text));
                            sqlComm.Parameters.AddWithValue("@RevenueID", Ddlcatname.SelectedValue);
                            sqlComm.Parameters.AddWithValue("@CategoryName", Txtcatname.Text);
                            sqlComm.Parameters.AddWithValue("@CreatedBy", Convert.ToString(Session["UserName"]));
                            sqlComm.Parameters.AddWithValue("@CreatedByID", Convert.ToInt64(Session["CreatedByID"]));

                            sqlComm.Connection = sqlConnection;
                            sqlConnection.Open();
                            // ExecuteScalar returns the first column of the first row; when the
                            // procedure returns no row it yields null, and Convert.ToInt32(null)
                            // gives 0, the success value.
                            RetVal = Convert.ToInt32(sqlComm.ExecuteScalar());
                            sqlConnection.Close();
                        }
                    }
                    if (RetVal == 0)
                    {
                        LblMsg.Text = "Record updated successfully";
                        LblMsg.ForeColor = System.Drawing.Color.Red;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                        LblGudMsg.Text = LblMsg.Text;
                        LoadExistCategory();
                        msg.StatusId = 1;
                        msg.StatusMessage = LblMsg.Text;

                        msg = ResetApprdPayaAssForCatPush();
                    }
                    else
                    {
                        LblMsg.Text = "Attempt to update record fail, pls try again"; ;
                        LblMsg.ForeColor = System.Drawing.Color.Red;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                        msg.StatusId = -1;
                        msg.StatusMessage = LblMsg.Text;
                        LoadExistCategory();
                    }
                }
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.Message);
                var extra = ex.Output();
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                            HttpContext.Current.Request.Url,
                            extra));
            }

            return msg;
        }


        /// <summary>
        /// UpdateCategoryName registers its own popups, so the returned message is not inspected
        /// here.
        /// </summary>
        protected void BtnUpdateCategory_Click(object sender, EventArgs e)
        {
            var msg = new MessageClass();

            msg = UpdateCategoryName();
        }

        /// <summary>
        /// Adds the pending sub-category names to an existing category through
        /// RevenueCategorySetup_BulkInsertMoreSubCat, using the CategoryID that an AddRow command
        /// left in LblCategoryIdForEdit. The pending table is also placed in Session["dataView"].
        /// Like Save, it forwards only CategoryGrpName values and maps Status true to StatusId 1.
        /// </summary>
        private MessageClass SaveAdditionalSUbCategory()
        {
            var msg = new MessageClass();
            if (string.IsNullOrWhiteSpace(Txtcatname.Text))
            {
                LblMsg.Text = "Please ensure you've make all necessaries input";
                LblMsg.Visible = true;
                SuccessfulMessage(LblMsg.Text);
            }

            var coyinfo = new RevenueCategorySetup
            {
                CategoryId = Convert.ToInt32(LblCategoryIdForEdit.Text.Trim()),
                MinId = Convert.ToInt32(Session["MinID"]),
                Createdby = Convert.ToString(Session["UserName"]),
                CreatedbyId = Convert.ToInt32(Session["UserID"]),
                DateCreated = DateTime.Now,
            };

            var dt = (DataTable)ViewState["SetupCatType_DB"];
            Session["dataView"] = dt;
            var tempTable = new DataTable { TableName = "TableTemp" };
            tempTable.Columns.Add(new DataColumn("CategoryGrpName", typeof(string)));


            foreach (DataRow row in dt.Rows)
            {
                var tempTierlable = row["CategoryGrpName"];
                var nrow = tempTable.NewRow();
                nrow["CategoryGrpName"] = tempTierlable;

                tempTable.Rows.Add(nrow);
            }

            var svforbulk = new RevenueCategorySetupServices();
            var respforbulk = svforbulk.RevenueCategorySetup_BulkInsertMoreSubCat(coyinfo, tempTable);

            if (respforbulk != null && (respforbulk.Status == true))
            {
                msg.StatusMessage = respforbulk.ErrMsg;
               msg.StatusId = 1;
            }
            else
            {
                msg.StatusMessage = respforbulk.ErrMsg;
                msg.StatusId = -1;
            }

            return msg;
        }

        /// <summary>
        /// Requires the category name box, which AddRow fills, then saves the queued sub-categories
        /// and shows the result.
        /// </summary>
        protected void BtnSaveMoreSubCat_Click(object sender, EventArgs e)
        {


            var msg = new MessageClass();

            if (string.IsNullOrWhiteSpace(Txtcatname.Text))
            {
                Lblbusi.Text = "Please ensure you've make all necessaries input";
                Lblbusi.ForeColor = System.Drawing.Color.Red;
                return;
            }

            msg = SaveAdditionalSUbCategory();

            if (msg.IsSuccessful)
            {
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                LblGudMsg.Text = msg.StatusMessage;
            }
            else
            {
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = msg.StatusMessage;
            }
        }

        /// <summary>
        /// Stores the remembered revenue ID in Session["selcetedRevSession"] and redirects to
        /// ~/CatTypeSetup; on a first load Page_Load reads that key to load and reselect the
        /// revenue.
        /// </summary>
        protected void BtnTriggerMsg_Click(object sender, EventArgs e)
        {
            Session["selcetedRevSession"] = HiddenSelRev.Value;
           Response.Redirect("~/CatTypeSetup");
        }
    }
}
