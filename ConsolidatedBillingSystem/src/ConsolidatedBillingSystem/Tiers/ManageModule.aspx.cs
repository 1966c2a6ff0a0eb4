/*
 * Runs a Web Forms page where an agency or harmonized admin views and edits which menu panels
 * their user level grants. A first, non-postback load copies the user's session values into
 * labels, binds the granted panels into rptCurrentPanel and keeps them in TableData. It then binds
 * into rptAvailablePanel the panels from a level-specific stored procedure whose names are not
 * already in TableData. The button handlers re-run the same load sequence, or walk the checked
 * repeater rows and call one insert or remove procedure per row. Each failure is logged through
 * Serilog to a SQL Server Logs table and sends the user to ~/Issues.
 */
using System;
using System.Configuration;


using System.Data;
using System.Data.SqlClient;

using System.Linq;
using System.Web.Services;
using System.Web.UI;
using Zaldetor.DataAccess.Entity;

using Zaldetor.Core.Entity;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Zaldetor.DataAccess.Utils;
using Serilog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class ManageModule : System.Web.UI.Page
    {
        /// <summary>
        /// Error flag shared by the three fetch-and-bind methods; each one clears it on entry and
        /// sets it in its catch block, and the redirect after the try/catch depends on it.
        /// </summary>
        private bool isError;
        /// <summary>
        /// Panels the user's level already has, filled by CurrentModulesTableData or the TableDatas
        /// getter. The difference methods compare against it, so it must be loaded first in the
        /// same request, because page fields start empty on every request.
        /// </summary>
        public DataTable TableData = new DataTable();
        /// <summary>
        /// Whatever a difference method last bound to rptAvailablePanel; it is null when nothing is
        /// shown.
        /// </summary>
        public DataTable TableDataDifference = new DataTable();

        public DataTable TableData1 = new DataTable();
        /// <summary>
        /// Raw result of the most recent available-panels procedure, before panels already in
        /// TableData are removed.
        /// </summary>
        public DataTable TableData2 = new DataTable();
       
        /// <summary>
        /// Working table for the name-based difference in the two non-"All" methods.
        /// </summary>
        public DataTable diffrence = new DataTable();

        /// <summary>
        /// Read once when the type is first used. If the "conStr" entry is missing, reading
        /// ConnectionString on the null entry throws and the type cannot initialise. Only
        /// UpdateRevenueData uses it; the other queries go through Constants.Conn.
        /// </summary>
        public static readonly string Constr = ConfigurationManager.ConnectionStrings["conStr"].ConnectionString;




        /// <summary>
        /// Runs only on the first GET. It fills the user labels, loads the current panels, and then
        /// loads the available panels and the level dropdown for the two admin levels it
        /// recognises.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // On postback the button handlers reload the data they need, so the first-load work is
            // skipped.
            if (IsPostBack) return;

            // Only the role is checked here; the other session keys read below are assumed
            // present, and ToString on a missing one throws.
            if (String.IsNullOrEmpty(Convert.ToString(Session["CurrentUserRole"])))
            {
                // The logger is built at the point of use. autoCreateSqlTable is false, so the
                // dbo.Logs table must already exist.
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                                            batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo")
                                                            .CreateLogger();
                log.Fatal($"Page: ManageModule; Method: Page Load thrown an error due to invalid CurrentUserRole Session - {Session["CurrentUserRole"]}");
                Response.Redirect("~/Issues");
                return;
            }

            // Later handlers read the user id and role from these labels, not from the session, so
            // they must be filled before any query that uses them.
            lblUserNameFromDb.Text = Session["CurrentUserName"].ToString();
            lblCurrentFullName.Text = Session["CurrentFullName"].ToString();
            CurrentUserRole.Text = Session["CurrentUserRole"].ToString();
            lblUserNameFromDbId.Text = Session["CurrentUserNameId"].ToString();

            // Convert.ToInt32 turns a missing session value into 0, which matches neither admin
            // level, so neither branch below runs.
            var level = Convert.ToInt32(Session["UserLevelID"]);

            // Must run before either difference method, because both subtract TableData from the
            // procedure result.
            CurrentModulesTableData();

            // A level that is neither harmonized admin nor agency admin gets no available-panel
            // list and an unbound dropdown.
            if (level == Convert.ToInt32(Global.Configs.HarmonizedAdmin))
            {
                TableDatasDifferenceForHarmonizedAdmin();
                BindHarmonizedUserLevel();
            }

            else if (level == Convert.ToInt32(Global.Configs.AgencyAdmin))
            {
                TableDatasDifference();
                BindUserLevel();
            }
        }

        /// <summary>
        /// Fills DdlUserLevel from BindAgencyUserLevel, passing the agency-admin level id as a
        /// string together with the session's institution code.
        /// </summary>
        private void BindUserLevel()
        {
            var cmd = new SqlCommand("[BindAgencyUserLevel]") { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@UserLevelID", Convert.ToString(Global.Configs.AgencyAdmin));
            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));


            var ds = DbUtils.SqlSelectDataSet(cmd);

            DdlUserLevel.DataSource = ds;
            DdlUserLevel.DataTextField = "UserLevel";
            DdlUserLevel.DataValueField = "UserLevelID";
            DdlUserLevel.DataBind();

            // The role label must match one of the bound UserLevelID values, because DropDownList
            // throws when SelectedValue is set to a value it does not contain.
            DdlUserLevel.SelectedValue = Convert.ToString(CurrentUserRole.Text.ToString());
        }

        private void BindHarmonizedUserLevel()
        {
            var cmd = new SqlCommand("[BindAgencyUserLevel]") { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@UserLevelID", Convert.ToString(Global.Configs.HarmonizedAdmin));
            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));


            var ds = DbUtils.SqlSelectDataSet(cmd);

            DdlUserLevel.DataSource = ds;
            DdlUserLevel.DataTextField = "UserLevel";
            DdlUserLevel.DataValueField = "UserLevelID";
            DdlUserLevel.DataBind();

            DdlUserLevel.SelectedValue = Convert.ToString(CurrentUserRole.Text.ToString());
        }
        /// <summary>
        /// Loads the panels already granted to the user id in lblUserNameFromDbId for the session's
        /// institution. It binds them to rptCurrentPanel, stores them in TableData and returns
        /// them; on any exception it logs and redirects.
        /// </summary>
        public DataTable CurrentModulesTableData()
        {
            isError = false;
            try
            {
                // Passed as the label's string, so the label must already hold the id set in
                // Page_Load.
                var UserID = lblUserNameFromDbId.Text;

                // A missing institution code becomes 0 rather than throwing.
                int InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);

                var cmd = new SqlCommand("[uspUserCurrentMenu]")
                {

                    CommandType = CommandType.StoredProcedure

                };

                cmd.Parameters.AddWithValue("@UserID", UserID);
                cmd.Parameters.AddWithValue("@InstitutionCode", InstitutionCode);

                var dt = StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);

                rptCurrentPanel.DataSource = dt;
                rptCurrentPanel.DataBind();

                // Keeping the table in the field is what lets the difference methods called later
                // in the same request see it.
                TableData = dt; return TableData;

            }
            catch (Exception er)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                                            batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo")
                                                            .CreateLogger();
                log.Fatal("Method: CurrentModulesTableData; Page: ManageModule thrown an error - " + er.Message);


                isError = true;
            }
            // The redirect sits outside the try so it is not caught by the catch above.
            if (isError)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }

       


        /// <summary>
        /// Builds the list of panels the agency-admin procedure offers for the current role and
        /// institution that the user does not already have. It binds that list to rptAvailablePanel
        /// and returns it, or returns null when nothing is to be shown.
        /// </summary>
        public DataTable TableDatasDifference()
        {
            isError = false;
            try
            {
                var userRoleID = Convert.ToInt32(CurrentUserRole.Text);
                int InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);

                var cmd = new SqlCommand("[uspUserAvailableMenuByAgencyAdmin]")
                {
                    CommandType = CommandType.StoredProcedure

                };

                cmd.Parameters.AddWithValue("@UserLevelID", userRoleID);
                cmd.Parameters.AddWithValue("@InstitutionCode", InstitutionCode);

                var dt = StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);


                TableData2 = dt;


                // With no current panels, the whole procedure result is shown without comparing
                // names.
                if (TableData.Rows.Count <= 0 && TableData2.Rows.Count > 0)
                {
                    rptAvailablePanel.DataSource = TableData2;
                    rptAvailablePanel.DataBind();
                    TableDataDifference = TableData2;
                }
                else if (TableData2.Rows.Count == TableData.Rows.Count)
                {
                    // Equal row counts are taken to mean nothing is left to add, without comparing
                    // names. Two empty tables also land here.
                    rptAvailablePanel.DataSource = null;
                    rptAvailablePanel.DataBind();
                    TableDataDifference = null;
                }
                else
                {
                    // Keeps each available row whose PanelName, trimmed and lower-cased, matches
                    // no current row. For example, current {"Billing ", "Reports"} and available
                    // {"billing", "Reports", "Audit"} leave only "Audit". CopyToDataTable throws
                    // when no rows match, which ends in the catch and the redirect.
                    diffrence =
                          TableData2.AsEnumerable().Where(r => !TableData.AsEnumerable().Any(r2 => r["PanelName"].ToString().Trim().ToLower() == r2["PanelName"].ToString().Trim().ToLower()))
                            .CopyToDataTable();

                    if (diffrence.Rows.Count <= 0)
                    {
                        rptAvailablePanel.DataSource = null;
                        rptAvailablePanel.DataBind();
                        TableDataDifference = null;
                    }
                    else
                    {
                        rptAvailablePanel.DataSource = diffrence;
                        rptAvailablePanel.DataBind();
                        TableDataDifference = diffrence;
                    }


                }
                // The returned table is the same object that is now bound to rptAvailablePanel.
                return TableDataDifference;

            }
            catch (Exception ee)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                                            batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo")
                                                            .CreateLogger();
                log.Fatal("Method: TableDatasDifference; Page: ManageModule thrown an error - " + ee.Message);
                isError = true;
            }
            if (isError)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }


        /// <summary>
        /// Same flow and case split as TableDatasDifference, but the available panels come from the
        /// harmonized-admin procedure.
        /// </summary>
        public DataTable TableDatasDifferenceForHarmonizedAdmin()
        {
            isError = false;
            try
            {
                var userRoleID = Convert.ToInt32(CurrentUserRole.Text);
                int InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);

                // Receives the current role id and the institution code, as the agency-admin
                // version does.
                var cmd = new SqlCommand("[uspUserAvailableMenuByHarmonizedAdmin]")
                {
                    CommandType = CommandType.StoredProcedure

                };

                cmd.Parameters.AddWithValue("@UserLevelID", userRoleID);
                cmd.Parameters.AddWithValue("@InstitutionCode", InstitutionCode);

                var dt = StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);


                TableData2 = dt;


                if (TableData.Rows.Count <= 0 && TableData2.Rows.Count > 0)
                {
                    rptAvailablePanel.DataSource = TableData2;
                    rptAvailablePanel.DataBind();
                    TableDataDifference = TableData2;
                }
                else if (TableData2.Rows.Count == TableData.Rows.Count)
                {
                    rptAvailablePanel.DataSource = null;
                    rptAvailablePanel.DataBind();
                    TableDataDifference = null;
                }
                else
                {
                    diffrence =
                          TableData2.AsEnumerable().Where(r => !TableData.AsEnumerable().Any(r2 => r["PanelName"].ToString().Trim().ToLower() == r2["PanelName"].ToString().Trim().ToLower()))
                            .CopyToDataTable();

                    if (diffrence.Rows.Count <= 0)
                    {
                        rptAvailablePanel.DataSource = null;
                        rptAvailablePanel.DataBind();
                        TableDataDifference = null;
                    }
                    else
                    {
                        rptAvailablePanel.DataSource = diffrence;
                        rptAvailablePanel.DataBind();
                        TableDataDifference = diffrence;
                    }


                }
                return TableDataDifference;

            }
            catch (Exception ee)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                                            batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo")
                                                            .CreateLogger();
                log.Fatal("Method: TableDatasDifference; Page: ManageModule thrown an error - " + ee.Message);
                isError = true;
            }
            if (isError)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }



        /// <summary>
        /// Shows every panel the institution offers that the user does not already have, regardless
        /// of role. It is called from the "all modules" button for agency admins.
        /// </summary>
        public DataTable TableDatasDifferenceForAllModules()
        {
            isError = false;
            try
            {

                var userRoleID = Convert.ToInt32(CurrentUserRole.Text);
                int InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);

                // Only the institution code is sent; the role id parsed above is not passed, but a
                // non-numeric role label still throws here.
                var cmd = new SqlCommand("[uspUserAvailableMenuByAgencyAdminAll]")
                {
                    CommandType = CommandType.StoredProcedure

                };

                cmd.Parameters.AddWithValue("@InstitutionCode", InstitutionCode);

                var dt = StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);


                TableData2 = dt;

                // There is no separate empty-current branch: with no current panels the counts
                // differ, and the difference below keeps every row.
                if (TableData2.Rows.Count == TableData.Rows.Count)
                {
                    rptAvailablePanel.DataSource = null;
                    rptAvailablePanel.DataBind();
                    TableDataDifference = null;
                }
                else
                {
                    var dat =
                      TableData2.AsEnumerable().Where(r => !TableData.AsEnumerable().Any(r2 => r["PanelName"].ToString().Trim().ToLower() == r2["PanelName"].ToString().Trim().ToLower()))
                        .CopyToDataTable();

                    rptAvailablePanel.DataSource = dat;
                    rptAvailablePanel.DataBind();
                    TableDataDifference = dat;
                }

                return TableDataDifference;
            }
            catch (Exception ee)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                                            batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo")
                                                            .CreateLogger();
                log.Fatal("Method: TableDatasDifference; Page: ManageModule thrown an error - " + ee.Message);
                isError = true;
            }
            if (isError)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }



        /// <summary>
        /// Harmonized counterpart of TableDatasDifferenceForAllModules, reading from the harmonized
        /// all-panels procedure with only the institution code.
        /// </summary>
        public DataTable TableDatasDifferenceHarmonizedForAllModules()
        {
            isError = false;
            try
            {

                var userRoleID = Convert.ToInt32(CurrentUserRole.Text);
                int InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);

                var cmd = new SqlCommand("[uspUserAvailableMenuByHarmonizedAgencyAdminAll]")
                {
                    CommandType = CommandType.StoredProcedure

                };

                cmd.Parameters.AddWithValue("@InstitutionCode", InstitutionCode);

                var dt = StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);


                TableData2 = dt;

                if (TableData2.Rows.Count == TableData.Rows.Count)
                {
                    rptAvailablePanel.DataSource = null;
                    rptAvailablePanel.DataBind();
                    TableDataDifference = null;
                }
                else
                {
                    var dat =
                      TableData2.AsEnumerable().Where(r => !TableData.AsEnumerable().Any(r2 => r["PanelName"].ToString().Trim().ToLower() == r2["PanelName"].ToString().Trim().ToLower()))
                        .CopyToDataTable();

                    rptAvailablePanel.DataSource = dat;
                    rptAvailablePanel.DataBind();
                    TableDataDifference = dat;
                }

                return TableDataDifference;
            }
            catch (Exception ee)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                                            batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo")
                                                            .CreateLogger();
                log.Fatal("Method: TableDatasDifference; Page: ManageModule thrown an error - " + ee.Message);
                isError = true;
            }
            if (isError)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }


        /// <summary>
        /// Grants each checked available panel to the user's level, calling the insert procedure
        /// once per checked row. The result message goes to the popup labels. Neither repeater is
        /// rebound here.
        /// </summary>
        public void GetSelectedRecords()
        {

            var hasError = false;
            var itemCount = 0;

               
            try
            {
                foreach (RepeaterItem item in rptAvailablePanel.Items)
                {
                    // The available repeater's checkbox id is "chkItemss", which differs from the
                    // current repeater's "chkItems". The id must match the markup, or every row is
                    // treated as unchecked.
                    var chkList = (HtmlInputCheckBox)item.FindControl("chkItemss");
                    if (chkList != null && chkList.Checked)
                    {
                        itemCount++;   

                        var lblID = (Label)item.FindControl("lblAvailablePanelId");

                       

                        var strAvailablePanelID = "";

                        // A blank id label sends panel id 0 to the procedure rather than failing
                        // to parse.
                        if (string.IsNullOrEmpty(Convert.ToString(lblID.Text.Trim()))) { strAvailablePanelID = "0"; }
                        else
                        {
                            strAvailablePanelID = lblID.Text.Trim();
                        }


                        // Overwritten for every checked row, so after the loop it holds the id of
                        // the last checked panel.
                        Session["panelId"] = Convert.ToInt32(strAvailablePanelID);

                                               


                        // One procedure call per checked row. Earlier rows stay inserted if a
                        // later row throws.
                        var cmd = new SqlCommand("[uspInsertIntoUserLevelPermission]")
                        {
                            CommandType = CommandType.StoredProcedure
                        };

                        cmd.Parameters.AddWithValue("@PanelID", Convert.ToInt32(strAvailablePanelID));
                        cmd.Parameters.AddWithValue("@UserID", Convert.ToInt32(lblUserNameFromDbId.Text));
                        cmd.Parameters.AddWithValue("@UserLevelID", Convert.ToInt32(CurrentUserRole.Text));
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));                       
                        cmd.Parameters.AddWithValue("@Createdby", Convert.ToString(Session["UserName"]));
                        cmd.Parameters.AddWithValue("@CreatedByID", Convert.ToInt32(Session["CreatedByID"]));


                        // The procedure reports its outcome through these outputs; @ErrID above 0
                        // is treated as success.
                        cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                        cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;

                        cmd.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                        cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;


                        var rowsn = StoreProcedureHandler.ExecuteSqlCommand(cmd, Constants.Conn);
                        // Both outputs must be set by the procedure: a DBNull in either makes
                        // these casts throw, which goes to the catch.
                        var Msg = (string)cmd.Parameters["@ErrMsg"].Value;
                        var ErrID = (int)cmd.Parameters["@ErrID"].Value;


                        // RegisterStartupScript keeps only the first script for a type and key, so
                        // with several rows the first row picks the popup. For example, ErrID 1
                        // then 0 shows ShowPopupGud, with LblGudMsg holding the first message and
                        // LblMsg and lblBadMessage the second.
                        if (ErrID > 0) { LblMsg.Text = Msg; ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true); LblGudMsg.Text = LblMsg.Text; }
                        else
                        {
                            LblMsg.Text = Msg; ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true); lblBadMessage.Text = LblMsg.Text;

                        }
                    }

                }


                // Reached only after the loop, so an empty repeater or no ticked box gives this
                // message instead of a procedure call.
                if (itemCount == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true); lblBadMessage.Text = LblMsg.Text;
                    return;
                }

            }
            catch (Exception ex)
            {
                // Any parse, cast or database failure in the loop ends here and leads to the
                // redirect below.
                Console.WriteLine(ex);
                LblMsg.Text = ex.Message;
                ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true); lblBadMessage.Text = LblMsg.Text;


                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                                            batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo")
                                                            .CreateLogger();
                log.Fatal("Method: GetSelectedRecords; Page: ManageModule thrown an error - " + ex.Message);
                hasError = true;
            }
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }

        }



        /// <summary>
        /// Revokes each checked current panel, mirroring GetSelectedRecords but walking
        /// rptCurrentPanel and calling the remove procedure. It sets Session["panelId"] and the
        /// popups the same way.
        /// </summary>
        public void GetSelectedRecordToRemoveModule()
        {
            var hasError = false;
            var itemCount = 0;


            try
            {
                foreach (RepeaterItem item in rptCurrentPanel.Items)
                {
                    // Control ids here are "chkItems" and "lblCurrentPanelId", which match the
                    // current-panel repeater template.
                    var chkList = (HtmlInputCheckBox)item.FindControl("chkItems");
                    if (chkList != null && chkList.Checked)
                    {
                        itemCount++;

                        var lblID = (Label)item.FindControl("lblCurrentPanelId");

                        var strCurrentPanelID = "";

                        if (string.IsNullOrEmpty(Convert.ToString(lblID.Text.Trim()))) { strCurrentPanelID = "0"; }
                        else
                        {
                            strCurrentPanelID = lblID.Text.Trim();
                        }

                        Session["panelId"] = Convert.ToInt32(strCurrentPanelID);




                        // Unlike the insert call, no @UserLevelID is sent; the row is identified
                        // by panel, user and institution.
                        var cmd = new SqlCommand("[uspRemoveUserLevelPermission]")
                        {
                            CommandType = CommandType.StoredProcedure
                        };

                        cmd.Parameters.AddWithValue("@PanelID", Convert.ToInt32(strCurrentPanelID));
                        cmd.Parameters.AddWithValue("@UserID", Convert.ToInt32(lblUserNameFromDbId.Text));                       
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                        cmd.Parameters.AddWithValue("@Createdby", Convert.ToString(Session["UserName"]));
                        cmd.Parameters.AddWithValue("@CreatedByID", Convert.ToInt32(Session["CreatedByID"]));


                        cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                        cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;

                        cmd.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                        cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;


                        var rowsn = StoreProcedureHandler.ExecuteSqlCommand(cmd, Constants.Conn);
                        var Msg = (string)cmd.Parameters["@ErrMsg"].Value;
                        var ErrID = (int)cmd.Parameters["@ErrID"].Value;


                        if (ErrID > 0) { LblMsg.Text = Msg; ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true); LblGudMsg.Text = LblMsg.Text; }
                        else
                        {
                            LblMsg.Text = Msg; ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true); lblBadMessage.Text = LblMsg.Text;

                        }
                    }

                }


                if (itemCount == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true); lblBadMessage.Text = LblMsg.Text;
                    return;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                LblMsg.Text = ex.Message;
                ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true); lblBadMessage.Text = LblMsg.Text;


                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                                            batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false, columnOptions: null, schemaName: "dbo")
                                                            .CreateLogger();
                log.Fatal("Method: GetSelectedRecordToRemoveModule; Page: ManageModule thrown an error - " + ex.Message);
                hasError = true;
            }
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }

        }


        /// <summary>
        /// Page method that flips IsChargedOnce for one RevenueSetUpDescription row. A value read
        /// as "False" becomes 'True'; any other value, including an empty one from a DBNull,
        /// becomes 'False'. If no row has that id, nothing is changed.
        /// </summary>
        [WebMethod]
        public static void UpdateRevenueData(int eid)
        {

            try
            {
                SqlConnection conn = new SqlConnection(Constr);
                string stmt = "Select IsChargedOnce from RevenueSetUpDescription Where RevdespID=@RevdespID";

                SqlCommand cmd = new SqlCommand(stmt, conn);
                cmd.Parameters.AddWithValue("@RevdespID", eid.ToString());
                conn.Open();
                // The reader keeps conn busy while it is open, which is why each update below
                // opens its own connection.
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    string str = dr["IsChargedOnce"].ToString();

                    // A bit column reads back through ToString as "True" or "False", so the
                    // comparison is against that exact casing.
                    if (str == "False")
                    {

                        // The second connection is needed because a command cannot run on a
                        // connection that has an open reader unless multiple active result sets
                        // are enabled.
                        using (SqlConnection conns = new SqlConnection(Constr))
                        {

                            string stmts = "update RevenueSetUpDescription set IsChargedOnce='True' where RevdespID=@RevdespID";

                            conns.Open();
                            SqlCommand cmds = new SqlCommand(stmts, conns);
                            cmds.Parameters.AddWithValue("@RevdespID", eid.ToString());
                            cmds.ExecuteNonQuery();
                            conns.Close();
                        }

                    }
                    else
                    {
                        using (SqlConnection conns = new SqlConnection(Constr))
                        {
                            string stmts = "update RevenueSetUpDescription set IsChargedOnce='False' where RevdespID=@RevdespID";

                            conns.Open();
                            SqlCommand cmds = new SqlCommand(stmts, conns);
                            cmds.Parameters.AddWithValue("@RevdespID", eid.ToString());
                            cmds.ExecuteNonQuery();
                            conns.Close();

                        }
                    }


                }

                conn.Close();
            }

            catch (Exception ex)
            {
                // Exceptions are only written to the console, so the client call completes without
                // an error.
                Console.WriteLine(ex.Message);
            }


        }


        /// <summary>
        /// Server-side handler for the add button; it only runs the grant loop.
        /// </summary>
        protected void btnAddModulePostBack_Click(object sender, EventArgs e)
        {
            GetSelectedRecords();
        }


        /// <summary>
        /// Reloads the current panels first so TableData is filled on this postback, then lists
        /// every panel the institution offers for the recognised admin level.
        /// </summary>
        protected void btnAllModulesPostBack_Click(object sender, EventArgs e)
        {
            var level = Convert.ToInt32(Session["UserLevelID"]);
            CurrentModulesTableData();


            if (level == Convert.ToInt32(Global.Configs.HarmonizedAdmin))
            {
                TableDatasDifferenceHarmonizedForAllModules();

            }
            else if (level == Convert.ToInt32(Global.Configs.AgencyAdmin))
            {
                TableDatasDifferenceForAllModules();

            }
        }

        /// <summary>
        /// Server-side handler for removal; it runs the revoke loop over rptCurrentPanel.
        /// </summary>
        protected void btnupdateCurrentModulePostBack_Click(object sender, EventArgs e)
        {
            GetSelectedRecordToRemoveModule();
        }

        /// <summary>
        /// Rebuilds both repeaters as on first load. Any level other than harmonized admin, not
        /// only agency admin, takes the agency path here. The dropdown is not rebound.
        /// </summary>
        protected void btnResetModulesPostBack_Click_Click(object sender, EventArgs e)
        {
            CurrentModulesTableData();
            if (Convert.ToInt32(Session["UserLevelID"]) == Convert.ToInt32(Global.Configs.HarmonizedAdmin))
            {
                TableDatasDifferenceForHarmonizedAdmin();
            }
            else
            {
                TableDatasDifference();
            }
            var ItemsCount = HdfCurrentPanelID.Value;
        }




        /// <summary>
        /// The true argument turns on session state for this page method.
        /// </summary>
        [WebMethod(true)]
        [System.Web.Script.Services.ScriptMethod]
        public static MessageClass InsertIntoUsersLevelPermission(UsersInformation cArray)
        {
            var rtnResponse = new MessageClass();
            return rtnResponse;
        }



        /// <summary>
        /// Each read runs usp_RetrieveMenu and, as a side effect, replaces TableData, which changes
        /// what the difference methods subtract later in the same request.
        /// </summary>
        public DataTable TableDatas
        {
            get
            {
                // Uses Session["UserID"] rather than the id label that CurrentModulesTableData
                // reads; a missing value becomes 0.
                var UserID = Convert.ToInt32(Session["UserID"]);

                int InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);

                var cmd = new SqlCommand("[usp_RetrieveMenu]")
                {

                    CommandType = CommandType.StoredProcedure

                };

                cmd.Parameters.AddWithValue("@UserID", UserID);
                cmd.Parameters.AddWithValue("@InstitutionCode", InstitutionCode);



                var dt = StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);


                TableData = dt; return TableData;
            }

        }


    }
}
