/*
 * Serves a Web Forms page that lists the users of the session's institution at the configured
 * harmonized-admin level in a repeater. From that list the operator can enable or disable the
 * checked rows, edit names inline, or move on to module management. The page also exposes static
 * page methods that client script calls to insert, update, fetch and delete users and to load
 * user-level and module lists. Almost every query is scoped by session values such as
 * InstitutionCode, MinID, UserName and UserID, which must already be in the session. Postback
 * handlers refresh the list through AllUserList after changes, while failures are written at Fatal
 * level to a Logs table through a Serilog SQL sink and postback paths then redirect to ~/Issues.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Configuration;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Common;
using ConsolidatedBillingSystem.ErrorLog;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using Newtonsoft.Json;
using Serilog;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    /// <summary>
    /// Code-behind for the page; the protected control fields are matched to the server controls in
    /// the markup by their ID, so renaming a field or a control ID on one side alone breaks that
    /// link.
    /// </summary>
    public class ViewHarmonizedUsers : Page
    {
        /// <summary>
        /// Connection created with each page instance, so it lives for one request;
        /// GetAppMaxUserApprovalCount and SendActivationEmail open it directly, and the former
        /// closes it before opening so it works whether or not it is already open.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        /// <summary>
        /// Static copy of the same connection string, needed because the static page methods have
        /// no page instance and cannot reach _con.
        /// </summary>
        public static readonly string Constr = ConfigurationManager.ConnectionStrings["conStr"].ConnectionString;
        public LoggerConfiguration logger = new LoggerConfiguration();
        /// <summary>
        /// Set to the number of users bound by AllUserList; like the other instance fields it only
        /// lasts for the current request.
        /// </summary>
        private int _recordCount;
        /// <summary>
        /// Command and SQL text kept at instance level for SendActivationEmail, which builds them
        /// again on each call.
        /// </summary>
        private SqlCommand _cmd;
        private string _str;

        protected HtmlGenericControl form1;
        protected Label lblMessage;
        protected Label LblGudMsg;
        protected Label Label1;
        protected Label Label2;
        protected HtmlInputText txtuserid;
        protected HiddenField HfUserLevelId;
        protected HiddenField HfAssessmentTypeId;
        protected HiddenField HfAssessmentApprovalCode;
        protected HiddenField HiddenField1;
        protected HiddenField HfSelectedUserLevelId;
        protected HtmlInputText txtUserNames;
        protected HtmlInputText TxtFNames;
        protected HtmlInputText txtEmails;
        protected HtmlInputText TxtOdaNames;
        protected PlaceHolder PhUserRole;
        protected DropDownList DdlUserLevel;
        protected PlaceHolder editpasshide;
        protected HtmlInputPassword Txtpwds;
        protected HtmlInputPassword txtConfirmPasswords;
        protected PlaceHolder PhUserList;
        protected Label LblUserName;
        protected Label LlbModuleID;
        protected Button Btnapprd;
        protected Button Btndisapprd;
        protected Label LblMsg;
        protected Repeater rptViewUsers;
        protected PlaceHolder PhUserModulesAccess;
        protected Label Label5;
        protected Label Label6;
        protected DropDownList DdlExistUserLevel;
        protected Button BtnSubmitUserRole;
        protected Label lblCurrentUserName;
        protected Label Label7;
        protected Repeater RptUserModules;

        /// <summary>
        /// On the first request only, wires the disable button's client-side check, loads the user
        /// list and copies the session's UserLevelID into a hidden field for client script;
        /// postbacks skip this so the repeater is not rebound before the button handlers read the
        /// checked boxes.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Returning the result of Validate() makes the browser cancel the postback when
                // that script returns false, so Btndisapprd_OnClick only runs after the
                // client-side check passes.
                Btndisapprd.OnClientClick = "return Validate();";

                AllUserList();
                // Starts hidden; the enable, disable and level-change handlers turn it on when
                // they set a message.
                LblMsg.Visible = false;
                HfUserLevelId.Value = Convert.ToString(Session["UserLevelID"]);
            }
        }

        /// <summary>
        /// Builds the filter from session MinID and InstitutionCode and the configured
        /// HarmonizedAdmin level, asks UsersInformationService for the matching users and binds
        /// them to rptViewUsers. Convert.ToInt32 turns a missing session key into 0, so an empty
        /// session queries with zeros rather than throwing. It also hides the modules panel and
        /// reloads the approval count, so calling it after an edit or cancel returns the page to
        /// plain list mode.
        /// </summary>
        void AllUserList()
        {
            bool response = false;
            try
            {
                var cUsersInformation = new UsersInformation()
                {
                    MinId = Convert.ToInt32(Session["MinID"]),
                    InstitutionCode = (Convert.ToInt32(Session["InstitutionCode"])),
                    UserLevelId = Convert.ToInt32(Global.Configs.HarmonizedAdmin)
                };
                var sLoadErrors = new UsersInformationService();

                // Count is read from this result straight after binding, so a null result throws
                // here and ends in the redirect to ~/Issues.
                var allUsersLists = sLoadErrors.AllAssUserList(cUsersInformation);

                rptViewUsers.DataSource = allUsersLists;
                rptViewUsers.DataBind();
                _recordCount = allUsersLists.Count;
                HfAssessmentTypeId.Value = Convert.ToString(Session["AssessmentTypeId"]);
                PhUserModulesAccess.Visible = false;
                // Called inside the try so a failure reading the approval count is logged and
                // redirected like a list failure.
                GetAppMaxUserApprovalCount();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Builds a fresh Serilog logger for this single write to the Logs table;
                // autoCreateSqlTable is false, so the table must already exist. The same pattern
                // repeats in the other catch blocks.
                var log = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs",
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                        autoCreateSqlTable: false).CreateLogger();
                log.Fatal($"Method:AllUserList, Page: ViewHarmonizedUsers - thrown an error - {ex.Message}");
                response = true;
            }

            // ReSharper disable once InvertIf
            if (response)
            {
                // The redirect sits outside the try because Response.Redirect ends the response by
                // throwing ThreadAbortException, which the catch above would otherwise trap and
                // log as a failure.
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Looks up the approval count stored for the session's institution and the
        /// UserCreationApprovalCode setting in dbo.MaxApprovalCount and puts the first row's
        /// AppApprovalCount into HfAssessmentApprovalCode for client script. The query runs on its
        /// own connection, which SqlDataAdapter.Fill opens and closes itself.
        /// </summary>
        void GetAppMaxUserApprovalCount()
        {
            var result = new MessageClass();
            var con = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            var year = DateTime.Now.Year.ToString();

            // Closing first lets Open succeed even if the shared connection was left open; Close
            // on an already closed connection does nothing.
            _con.Close();
            _con.Open();
            // DISTINCT removes duplicate code/count pairs, but when several different counts exist
            // only the first row returned is used.
            var cmd = "SELECT DISTINCT AppApprovalCode, AppApprovalCount FROM dbo.MaxApprovalCount where InstitutionCode = @InstitutionCode AND AppApprovalCode = @AppApprovalCode";

            using (SqlConnection constr = new SqlConnection(con))
            {
                using (SqlCommand cmds = new SqlCommand(cmd, constr))
                {
                    cmds.CommandType = CommandType.Text;
                    cmds.Connection = constr;
                    // The institution code passes through Int32 and back to text, so a missing
                    // session value is sent as "0" and non-numeric session text throws.
                    cmds.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                    cmds.Parameters.AddWithValue("@AppApprovalCode", Convert.ToString(Global.Configs.UserCreationApprovalCode) ?? string.Empty);
                    SqlDataAdapter sda = new SqlDataAdapter(cmds);
                    DataTable dt = new DataTable();
                    // Fill returns the number of rows it added, so count > 0 means at least one
                    // matching row.
                    int count = sda.Fill(dt);
                    // When no row matches, the hidden field keeps whatever value it already had
                    // and only the local result records the message.
                    if (count > 0)
                    {
                        HfAssessmentApprovalCode.Value = dt.Rows[0]["AppApprovalCount"].ToString();
                        result.StatusId = 1;
                    }
                    else
                    {
                        result.StatusMessage = "Invalid user approval count, Please try again or contact the administrator";
                        result.StatusId = -1;
                    }

                    constr.Close();
                }
            }
            _con.Close();
        }

        /// <summary>
        /// Walks every repeater row and, for each one whose cbSelect box is checked, runs
        /// usp_EnableUserinfo with isEnable "1" and that row's HiddenUserID. No transaction is
        /// opened here, so an error part way through comes after the earlier rows were already sent
        /// to the database. If nothing was checked it shows a selection message and returns before
        /// the popup is registered.
        /// </summary>
        public void GetSelectedTrueRecords()
        {
            bool response = false;
            var counter = 0;
            try
            {

                foreach (RepeaterItem item in rptViewUsers.Items)
                {
                    // FindControl returns null when the row has no control with that ID, and the
                    // null check skips such rows.
                    var chk = (CheckBox)item.FindControl("cbSelect");

                    if (chk != null && chk.Checked)
                    {
                        counter++;
                        var userId = (HiddenField)item.FindControl("HiddenUserID");
                        var getuserId = userId.Value;
                        var isEnable = "1";
                        // Overwritten for each checked row, so after the loop the session holds
                        // the last checked id; checking users 7 and 12 leaves 12.
                        Session["selecteduserID"] =  Convert.ToInt32(getuserId);
                        var cmd = new SqlCommand("[usp_EnableUserinfo]")
                        {
                            CommandType = CommandType.StoredProcedure
                        };
                        cmd.Parameters.AddWithValue("@isEnable", isEnable);
                        // Convert.ToInt32 throws FormatException for an empty or non-numeric
                        // hidden value, which lands in the catch and redirects.
                        cmd.Parameters.AddWithValue("@userID", Convert.ToInt32(getuserId));
                        DbUtils.ExecuteSqlCommand(cmd);
                        LblMsg.Visible = true;
                        LblMsg.Text = "Record updated successfully.";
                        // ClientScript keeps only the first script registered under a given type
                        // and key, so repeating this for every checked row still yields one
                        // ShowPopupGood call.
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGood();", true);
                        Label2.Text = LblMsg.Text;
                    }
                }

                if (counter == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";

                    // Returning here skips the popup registration after the catch, so an empty
                    // selection shows only the label message.
                    return;
                }

            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs",
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                        autoCreateSqlTable: false).CreateLogger();
                log.Fatal($"Method:GetSelectedTrueRecords, Page: ViewHarmonizedUsers - thrown an error - {ex.Message}");
                response = true;
            }

            // ReSharper disable once InvertIf
            if (response)
            {
                Response.Redirect("~/Issues");
            }
            // Reached after a successful loop; registering under the same key again adds nothing
            // new, and Label2 is refreshed from LblMsg.
            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGood();", true);
            Label2.Text = LblMsg.Text;
        }

        /// <summary>
        /// Mirror of GetSelectedTrueRecords that runs usp_DisabledUserinfo with isEnable "0" for
        /// each checked row and reports a disabled message; the empty-selection, session and
        /// redirect behaviour is the same.
        /// </summary>
        public void GetSelectedFalseRecords()
        {
            bool response = false;
            var counter = 0;
            try
            {

                foreach (RepeaterItem item in rptViewUsers.Items)
                {
                    var chk = (CheckBox)item.FindControl("cbSelect");

                    if (chk != null && chk.Checked)
                    {
                        counter++;
                        var userId = (HiddenField)item.FindControl("HiddenUserID");
                        var getuserId = userId.Value;
                        var isEnable = "0";
                        Session["selecteduserID"] = Convert.ToInt32(getuserId);
                        // The using block disposes each command once it has run.
                        using (var cmd = new SqlCommand("[usp_DisabledUserinfo]"))
                        {
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.AddWithValue("@isEnable", isEnable);
                            cmd.Parameters.AddWithValue("@userID", Convert.ToInt32(getuserId));
                            DbUtils.ExecuteSqlCommand(cmd);
                        }

                        LblMsg.Visible = true;
                        LblMsg.Text = "Record disabled successfully.";
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGood();", true);
                        Label2.Text = LblMsg.Text;
                    }
                }

                if (counter == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";

                    return;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs",
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                        autoCreateSqlTable: false).CreateLogger();
                log.Fatal($"Method:GetSelectedFalseRecords, Page: ViewHarmonizedUsers - thrown an error - {ex.Message}");
                response = true;
            }

            // ReSharper disable once InvertIf
            if (response)
            {
                Response.Redirect("~/Issues");
            }
            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGood();", true);
            Label2.Text = LblMsg.Text;
        }

        //Insert a new User to the Database
        [WebMethod(EnableSession = true)]
        [ScriptMethod]
        public static MessageClass InsertUserData(UsersInformation cUsersInformation)
        {
            // Page method called by client script to create a user. MinID, MinName, StateName,
            // InstitutionCode and the creator's UserName and UserID come from the server session,
            // not from the posted object, so the client supplies only the names, user level and
            // MaxAppConstant. A new salt is generated and stored as VCode next to the hashed
            // password. The outcome is returned as a MessageClass and also copied into session
            // keys.
            var result = new MessageClass();
            try
            {
                var ss = HttpContext.Current.Session;

                var con = new SqlConnection(Constr);

                //hash password
                var newpasswordsalt = SessionNullChecker.ObjectToString(HashPasswordHelper.GeneratePassword(10));
                // The fallback only matters if SessionNullChecker.ObjectToString yields null;
                // GeneratePassword(10) is then called a second time.
                var salt = newpasswordsalt ?? HashPasswordHelper.GeneratePassword(10);
                // The hash is built from the fixed text shown here and the new salt, not from any
                // value the client sent.
                var password = HashPasswordHelper.EncodePassword("password", salt);
                var insttitutionCode = Convert.ToInt32(ss["InstitutionCode"]);

                // A new GUID per insert, passed to the service as ActivationCode;
                // SendActivationEmail later reads the ActivationCode column to build its link.
                var activationCode = Guid.NewGuid();
                // Trim is called on each incoming name, so a null UserName, FirstName, LastName or
                // OtherNames throws, is logged by the catch, and the caller gets the MessageClass
                // in its initial state. UserName is also lower-cased, so " AdminA " becomes
                // "admina". MaxAppConstant and MaxApprovedCount both take the client's
                // MaxAppConstant.
                var insertuserdata = new UsersInformation
                {
                    UserName = cUsersInformation.UserName.Trim().ToLower(),
                    Password = password,
                    FirstName = cUsersInformation.FirstName.Trim(),
                    LastName = cUsersInformation.LastName.Trim(),
                    OtherNames = cUsersInformation.OtherNames.Trim(),
                    VCode = salt,
                    ActivationCode = activationCode,
                    MaxAppConstant = Convert.ToInt32(cUsersInformation.MaxAppConstant),
                    MinId = Convert.ToInt32(ss["MinID"]),
                    MaxApprovedCount = Convert.ToInt32(cUsersInformation.MaxAppConstant),
                    MinName = Convert.ToString(ss["MinName"]),
                    InstitutionCode = insttitutionCode,
                    StateName = Convert.ToString(ss["StateName"]),
                    CreatedBy = Convert.ToString(ss["UserName"]),
                    CreatedById = Convert.ToInt32(ss["UserID"]),
                    LastModifiedBy = Convert.ToString(ss["UserName"]),
                    UserLevelId = Convert.ToInt32(cUsersInformation.UserLevelId),
                    DateLastmodified = DateTime.Now,
                };

                var sLoadErrors = new UsersInformationService();

                var codeName = sLoadErrors.UsersInformation_Insert(insertuserdata);
                // A true Status counts as success; the service's ErrMsg becomes the message either
                // way, going to GudMsg/gudstatusid on success and BadMsg/Badstatusid otherwise.
                if (codeName != null && codeName.Status)
                {
                    result.StatusMessage = codeName.ErrMsg;
                    result.StatusId = 1;
                    ss["GudMsg"] = result.StatusMessage;
                    ss["gudstatusid"] = result.StatusId;
                }
                else
                {
                    result.StatusMessage = codeName.ErrMsg;
                    result.StatusId = -1;
                    ss["BadMsg"] = result.StatusMessage;
                    ss["Badstatusid"] = result.StatusId;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs",
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                        autoCreateSqlTable: false).CreateLogger();
                log.Fatal($"Method:InsertUserData, Page: ViewHarmonizedUsers - thrown an error - {ex.Message}");
            }
            return result;
        }

        //Update User Details
        [WebMethod(EnableSession = true)]
        [ScriptMethod]
        public static void UpadtetUserData(UsersInformation cUsersInformation)
        {
            // Page method that updates a user's names and level through
            // UsersInformation_InsertOrUpdate, taking MinID, InstitutionCode and the modifier from
            // the session. It returns nothing: success is recorded in the GudMsg session keys,
            // while failure is signalled by throwing, so the client call receives an error.
            var result = new MessageClass();

            try
            {
                var ss = HttpContext.Current.Session;

                var con = new SqlConnection(Constr);

                var insttitutionCode = Convert.ToInt32(ss["InstitutionCode"]);

                var updateuserdata = new UsersInformation()
                {
                    UserId = cUsersInformation.UserId,
                    UserName = cUsersInformation.UserName.Trim().ToLower(),
                    FirstName = cUsersInformation.FirstName.Trim(),
                    LastName = cUsersInformation.LastName.Trim(),
                    OtherNames = cUsersInformation.OtherNames.Trim(),
                    MinId = Convert.ToInt32(ss["MinID"]),
                    InstitutionCode = insttitutionCode,
                    LastModifiedBy = Convert.ToString(ss["UserName"]),
                    LastModifiedById = Convert.ToInt32(ss["UserID"]),
                    UserLevelId = Convert.ToInt32(cUsersInformation.UserLevelId)
                };

                var sLoadErrors = new UsersInformationService();
                var codeName = sLoadErrors.UsersInformation_InsertOrUpdate(updateuserdata);
                if (codeName != null && codeName.Status)
                {
                    result.StatusMessage = codeName.ErrMsg;
                    result.StatusId = 1;
                    ss["GudMsg"] = result.StatusMessage;
                    ss["gudstatusid"] = result.StatusId;
                    validate("1");
                }
                else
                {
                    validate("0");
                    // The ?. and ?? cover a null service result, which produces the message
                    // "Update failed.".
                    throw new InvalidOperationException(codeName?.ErrMsg ?? "Update failed.");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs",
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                        autoCreateSqlTable: false).CreateLogger();
                log.Fatal($"Method:UpadtetUserData, Page: ViewHarmonizedUsers - thrown an error - {ex.Message}");
                // throw; rethrows the original exception with its stack trace after logging.
                throw;
            }
        }

        protected void Btnapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedTrueRecords();
        }

        protected void Btndisapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedFalseRecords();
        }

        protected void Btnupdate_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs BindAgencyUserModule for the session institution and the given level and returns
        /// one ListItem per row, with the trimmed Description as text and PanelID as value, for
        /// client script to fill a list. Any error is logged and the list built so far, possibly
        /// empty, is returned.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static ArrayList BindAgencyUserModule(int userLevelId)
        {
            var arrayList = new ArrayList();
            try
            {
                var ss = HttpContext.Current.Session;

                var cmd = new SqlCommand("[BindAgencyUserModule]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(ss["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@UserLevelID", Convert.ToInt32(userLevelId));
                var result = DbUtils.SqlSelectDataSet(cmd);


                // ReSharper disable once PossibleNullReferenceException
                var masterResults = result.Tables[0].AsEnumerable().Select(dataRow => new UserLevel
                {
                    Description = dataRow.Field<string>("Description"),
                    PanelID = dataRow.Field<long>("PanelID"),
                }).ToList();

                // The projection above has already read Tables[0], so a null data set or one with
                // no tables throws before this check and ends in the catch with an empty list;
                // Field<long> likewise requires PanelID to arrive as a 64-bit integer.
                if (result != null && result.Tables.Count > 0)
                {
                    foreach (var masterResult in masterResults.ToArray())
                    {
                        // Trim throws on a null Description, leaving only the items added before
                        // that row in the returned list.
                        arrayList.Add(new ListItem(masterResult.Description.Trim(), masterResult.PanelID.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs",
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                        autoCreateSqlTable: false).CreateLogger();
                log.Fatal($"Method:BindAgencyUserModule, Page: ViewHarmonizedUsers - thrown an error - {ex.Message}");
            }
            return arrayList;
        }

        /// <summary>
        /// Same shape as BindAgencyUserModule, but it calls BindAgencyAdminUserLevel and builds
        /// items from UserLevel as text and UserLevelID as value.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static ArrayList BindAgencyUserLevel(int userLevelId)
        {
            var arrayList = new ArrayList();
            try
            {
                var ss = HttpContext.Current.Session;

                var cmd = new SqlCommand("[BindAgencyAdminUserLevel]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(ss["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@UserLevelID", Convert.ToInt32(userLevelId));
                var result = DbUtils.SqlSelectDataSet(cmd);


                // ReSharper disable once PossibleNullReferenceException
                var masterResults = result.Tables[0].AsEnumerable().Select(dataRow => new UserLevel
                {
                    UserLevelName = dataRow.Field<string>("UserLevel"),
                    UserLevelID = dataRow.Field<long>("UserLevelID"),
                }).ToList();

                // As in BindAgencyUserModule, Tables[0] is read before this check, and UserLevelID
                // must come back as a 64-bit integer.
                if (result != null && result.Tables.Count > 0)
                {
                    foreach (var masterResult in masterResults.ToArray())
                    {
                        arrayList.Add(new ListItem(masterResult.UserLevelName.Trim(), masterResult.UserLevelID.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs",
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                        autoCreateSqlTable: false).CreateLogger();
                log.Fatal($"Method:BindAgencyUserLevel, Page: ViewHarmonizedUsers - thrown an error - {ex.Message}");
            }
            return arrayList;
        }

        /// <summary>
        /// Returns the same rows as BindAgencyUserLevel but as a JSON array of UserLevel objects,
        /// and has no catch, so a database or cast error reaches the client as a failed call.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string BindAgencyUserLevel1(int userLevelId)
        {
            var str = string.Empty;
            var ss = HttpContext.Current.Session;

            var cmd = new SqlCommand("[BindAgencyAdminUserLevel]")
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(ss["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@UserLevelID", Convert.ToInt32(userLevelId));
            var result = DbUtils.SqlSelectDataSet(cmd);


            // ReSharper disable once PossibleNullReferenceException
            var masterResults = result.Tables[0].AsEnumerable().Select(dataRow => new UserLevel
            {
                UserLevelName = dataRow.Field<string>("UserLevel"),
                UserLevelID = dataRow.Field<long>("UserLevelID"),
            }).ToList();

            // Json.NET writes every public property of UserLevel by default, so properties not set
            // above appear with their default values.
            str = JsonConvert.SerializeObject(masterResults);
            return str;
        }

        /// <summary>
        /// Returns the whole data set from usp_UsersInformation_List for one user, serialized by
        /// Json.NET, which writes a DataSet as an object holding one array of row objects per
        /// table. Any exception yields an empty string instead of an error.
        /// </summary>
        [WebMethod]
        public static string FetchUserInfo1(int Userid)
        {
            string strResponse = string.Empty;
            try
            {               
                var cmd = new SqlCommand("usp_UsersInformation_List")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@UserID", Userid);
                var result = DbUtils.SqlSelectDataSet(cmd);

                strResponse = JsonConvert.SerializeObject(result);
                Console.WriteLine(result);
                return strResponse;
            }
            catch
            {
                return strResponse;
            }
        }

        /// <summary>
        /// Reads one user row from dbo.UsersInformation and copies the name fields, UserId and
        /// UserLevelId into a new UsersInformation for the edit form; when the id matches nothing,
        /// an empty object is returned.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static UsersInformation FetchUserInfo(int Userid)
        {
            UsersInformation usersInformation = new UsersInformation();
            try
            {
                SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
                con.Open();

                SqlCommand cmd;
                String strSql = @"SELECT * FROM dbo.UsersInformation WHERE UsersInformation.UserID = @UserID";
                cmd = new SqlCommand(strSql, con);
                cmd.Parameters.AddWithValue("@UserID", Userid);
                SqlDataReader dr = cmd.ExecuteReader();

                // Read is called before HasRows is checked; only the first returned row is copied.
                dr.Read();
                if (dr.HasRows)
                {
                    usersInformation.UserName = dr["UserName"].ToString();
                    usersInformation.FirstName = dr["FirstName"].ToString();
                    usersInformation.LastName = dr["LastName"].ToString();
                    usersInformation.OtherNames = dr["OtherNames"].ToString();
                    // DBNull.ToString() gives an empty string, which Convert.ToInt32 rejects, so a
                    // null UserID or UserLevelId throws, is logged, and the partly filled object
                    // is returned.
                    usersInformation.UserId = Convert.ToInt32(dr["UserID"].ToString());
                    usersInformation.UserLevelId = Convert.ToInt32(dr["UserLevelId"].ToString());
                    validate("1");
                }

                else
                {
                    validate("0");
                }

                dr.Close();
                con.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs",
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                        autoCreateSqlTable: false).CreateLogger();
                log.Fatal($"Method:FetchUserInfo, Page: ViewHarmonizedUsers - thrown an error - {ex.Message}");
            }
            return usersInformation;
        }

        /// <summary>
        /// Loads every column of the matching dbo.UsersInformation row into a DataTable named
        /// UsersInformation; errors propagate to the caller.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public DataTable FetchUserInfos(int userid)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
            SqlCommand cmd = new SqlCommand(@"SELECT * FROM dbo.UsersInformation WHERE UsersInformation.UserID = @UserID", con);
            cmd.Parameters.AddWithValue("@UserID", userid);
            con.Open();
            SqlDataReader objSDR = cmd.ExecuteReader();
            DataTable dt = new DataTable("UsersInformation");
            dt.Load(objSDR);
            con.Close();
            return dt;
        }

        /// <summary>
        /// Deletes a user through usp_UsersInformation_Delete after
        /// DbConnection.IsUserOfInstitution confirms the id belongs to the session's institution,
        /// stopping early when it does not. Errors are rethrown as a plain Exception whose message
        /// carries the original one.
        /// </summary>
        [WebMethod(EnableSession = true)]
        [ScriptMethod]
        public static void DeleteUser(int userid)
        {
            var result = string.Empty;
            try
            {
                DbConnection.OpenConnection();

                if (!DbConnection.IsUserOfInstitution(userid, Convert.ToInt32(HttpContext.Current.Session["InstitutionCode"])))
                {
                    DbConnection.CheckConnection();
                    GetFailResponse();
                    return;
                }

                var cmd = new SqlCommand("[usp_UsersInformation_Delete]", DbConnection.Con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@UserID", userid);
                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;

                // ExecuteNonQuery returns the row count reported by SQL Server; if the procedure
                // suppresses row counts it returns -1 and the fail branch is taken.
                int i = cmd.ExecuteNonQuery();
                result = (string)cmd.Parameters["@ErrMsg"].Value;
                DbConnection.CheckConnection();

                if (i > 0)
                {
                    GetGudResponse();
                }
                else
                {
                    GetFailResponse();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw new Exception("An error occur during record transaction, please try again. - " + ex.Message);
            }
        }

        //Edit user data
        [WebMethod(EnableSession = true)]
        [ScriptMethod]
        public DataTable EditUserData(int userid)
        {
            // Fills a DataTable named UsersInformation with the row for the given user id;
            // SqlDataAdapter.Fill opens and closes the connection itself, so no explicit Open is
            // needed.
            var usersInformation = new UsersInformation();
            var con = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            using (SqlConnection constr = new SqlConnection(con))
            {
                using (SqlCommand cmd = new SqlCommand(@"SELECT * FROM dbo.UsersInformation WHERE UsersInformation.UserID = @UserID"))
                {
                    cmd.Parameters.AddWithValue("@UserID", userid);
                    using (SqlDataAdapter sda = new SqlDataAdapter())
                    {
                        cmd.Connection = constr;
                        sda.SelectCommand = cmd;
                        using (DataTable dt = new DataTable())
                        {
                            dt.TableName = "UsersInformation";
                            sda.Fill(dt);
                            return dt;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the user named in txtUserNames within the session's institution, joined to
        /// dbo.UsersLevel for the role name, fills the UserActivationMail.html template and mails
        /// it to the address held in UserName using SMTP settings from appSettings. Only Send is
        /// wrapped: a send failure is logged, recorded in the returned MessageClass and followed by
        /// a redirect to ~/Issues. An unknown user shows "Invalid Email Supplied" instead.
        /// </summary>
        public MessageClass SendActivationEmail()
        {
            bool response = false;
            var result = new MessageClass();

            // Open throws if the shared connection is already open, so it must be closed on entry;
            // GetAppMaxUserApprovalCount leaves it closed.
            _con.Open();

            _str = "SELECT * FROM UsersInformation a INNER JOIN dbo.UsersLevel b ON b.UserLevelID = a.UserLevelID where UserName = @UserName AND InstitutionCode = @InstitutionCode";
            _cmd = new SqlCommand(_str, _con);
            _cmd.Parameters.AddWithValue("@UserName", txtUserNames.Value ?? string.Empty);
            _cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());

            SqlDataReader dr = _cmd.ExecuteReader();
            dr.Read();
            if (dr.HasRows)
            {
                // Server.MapPath resolves the template under Tiers; File.ReadAllText throws if it
                // is missing, and nothing here catches that.
                string appRootPath = Server.MapPath("~/Tiers/UserActivationMail.html");
                string body = File.ReadAllText(appRootPath);

                

                // String.Replace swaps every occurrence of each marker; a marker the template
                // lacks is simply left alone.
                body = body.Replace("##MinistryName##", Convert.ToString(Session["MinName"]));
                body = body.Replace("##UserRole##", dr["UserLevel"].ToString());
                body = body.Replace("##UserName##", dr["UserName"].ToString());
                body = body.Replace("##StateName##", Convert.ToString(Session["StateName"]));
                // The link is made from the current request URL by replacing the text "CreateUser"
                // with the activation page path and the user's code, then wrapped in single quotes
                // for the template. For example …/CreateUser becomes
                // …/Tiers/UserActivation.aspx?ActivationCode=<guid>; a URL without "CreateUser"
                // stays unchanged.
                body = body.Replace("##ActivationLink##", "'" + Request.Url.AbsoluteUri.Replace("CreateUser", "Tiers/UserActivation.aspx?ActivationCode=" + dr["ActivationCode"]) + "'");

                // The user name serves as the recipient address; a blank one skips sending and
                // returns the result untouched.
                string to = dr["UserName"].ToString();
                string from = ConfigurationManager.AppSettings["UserEmail"];
                if (!string.IsNullOrWhiteSpace(to))
                {
                    var message = new MailMessage(from, to)
                    {
                        Subject = "Account Activation",
                        Body = body,
                        BodyEncoding = System.Text.Encoding.UTF8,
                        IsBodyHtml = true
                    };
                    // Convert.ToInt32 and Convert.ToBoolean turn missing Port and EnableSsl
                    // settings into 0 and false.
                    var client = new SmtpClient(ConfigurationManager.AppSettings["Host"],
                        Convert.ToInt32(ConfigurationManager.AppSettings["Port"]))
                    {
                        EnableSsl = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableSsl"]),
                        Credentials = new NetworkCredential(ConfigurationManager.AppSettings["UserEmail"],
                            ConfigurationManager.AppSettings["Password"])
                    };

                    try
                    {
                        client.Send(message);
                    }
                    catch (Exception ex)
                    {
                        result.StatusMessage = ex.Message;
                        result.StatusId = -1;
                        var log = new LoggerConfiguration().WriteTo
                            .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs",
                                restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                autoCreateSqlTable: false).CreateLogger();
                        log.Fatal($"Method : SendActivationEmail; Page: ViewHarmonizedUsers thrown an error when trying to send mail to user - {result.StatusMessage}");
                        response = true;
                    }

                    // ReSharper disable once InvertIf
                    if (response)
                    {
                        Response.Redirect("~/Issues");
                    }
                }
            }
            else
            {
                if (_con.State == ConnectionState.Open)
                {
                    _con.Close();
                }

                LblMsg.Text = "Invalid Email Supplied";
                LblMsg.Visible = true;

            }
            return result;
        }

        /// <summary>
        /// When the current handler is a Page, registers a startup script that opens
        /// BillReceiptReport.aspx in a new window with the fixed query values set above. It uses
        /// the ScriptManager when the page has one, as partial postbacks require, and ClientScript
        /// otherwise. Both use the key ApprovalHistory, so repeated calls in one request add the
        /// script once.
        /// </summary>
        [WebMethod]
        public static void PrintReport()
        {
            var status = "Normal";
            var Id = "40";
            var billType = "BillReceipt";
            var Url = "BillReceipt.aspx";
            var page = HttpContext.Current.CurrentHandler as Page;

            if (page != null)
            {
                // ReSharper disable once MergeIntoPattern
                var scriptManager = ScriptManager.GetCurrent(page);
                if (scriptManager != null)
                {

                    ScriptManager.RegisterStartupScript(page, typeof(Page), "ApprovalHistory", "window.open('BillReceiptReport.aspx?Id=" + Id + "&Status=" + status + "&BillType=" + billType + "&Url=" + Url + "', '_blank');", true);
                }
                else
                {
                    page.ClientScript.RegisterStartupScript(typeof(Page), "ApprovalHistory", "window.open('BillReceiptReport.aspx?Id=" + Id + "&Status=" + status + "&BillType=" + billType + "&Url=" + Url + "', '_blank');", true);
                }
            }

        }

        [WebMethod]
        private static string validate(String value)
        {
            // Returns "true" only for exactly "1" and "false" for anything else; a null argument
            // throws NullReferenceException from Equals.
            if (value.Equals("1"))
            {
                return "true";
            }
            else
            {
                return "false";
            }
        }

        // This is the method to pass data from client to server
        [WebMethod]
        public static string OnSubmit(string name, bool isGoing, string returnAddress)
        {
            // Ignores all three arguments and always returns the same text.
            return "it worked";
        }

        /// <summary>
        /// Always true; DeleteUser and the update command call it or GetFailResponse depending on
        /// the row count.
        /// </summary>
        [WebMethod]
        public static bool GetGudResponse()
        {
            return true;
        }

        /// <summary>
        /// Always false.
        /// </summary>
        [WebMethod]
        public static bool GetFailResponse()
        {
            return false;
        }

        /// <summary>
        /// Fills DdlExistUserLevel from BindAgencyUserLevel for the configured HarmonizedAdmin
        /// level and the session institution. With a DataSet as data source and no DataMember, the
        /// list binds to its first table, using UserLevel as text and UserLevelID as value. Errors
        /// are logged and redirect to ~/Issues.
        /// </summary>
        void BindUserLevel()
        {
            bool response = false;
            try
            {
                var cmd = new SqlCommand("[BindAgencyUserLevel]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                // Here the level is passed as text, while the other procedures receive it as
                // Int32.
                cmd.Parameters.AddWithValue("@UserLevelID", Convert.ToString(Global.Configs.HarmonizedAdmin));
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                var result = DbUtils.SqlSelectDataSet(cmd);

                // ReSharper disable once PossibleNullReferenceException
                DdlExistUserLevel.DataSource = result;
                DdlExistUserLevel.DataTextField =  "UserLevel";
                DdlExistUserLevel.DataValueField = "UserLevelID";
                DdlExistUserLevel.DataBind();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs",
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                        autoCreateSqlTable: false).CreateLogger();
                log.Fatal($"Method:BindUserLevel, Page: ViewHarmonizedUsers - thrown an error - {ex.Message}");
                response = true;
            }

            // ReSharper disable once InvertIf
            if (response)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Binds RptUserModules to the BindUserModule result for the session institution and the
        /// given level, which must parse as Int32; a bad value throws FormatException or
        /// OverflowException, which is logged and redirected.
        /// </summary>
        void BindUserModule(string userlevelId)
        {
            bool response = false;
            try
            {
                var cmd = new SqlCommand("[BindUserModule]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@UserLevelID", Convert.ToInt32(userlevelId));
                var result = DbUtils.SqlSelectDataSet(cmd);

                // ReSharper disable once PossibleNullReferenceException
                RptUserModules.DataSource = result;
                RptUserModules.DataBind();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Constants.Conn, tableName: "Logs",
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                        autoCreateSqlTable: false).CreateLogger();
                log.Fatal($"Method:BindUserModule, Page: ViewHarmonizedUsers - thrown an error - {ex.Message}");
                response = true;
            }

            // ReSharper disable once InvertIf
            if (response)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Handles the row buttons by CommandName. "edit" swaps the row's labels for text boxes and
        /// shows save and cancel, "cancel" rebinds the list from the database, "manageAccess"
        /// stores the chosen user in session and moves to ~/ManageModules, and "update" saves the
        /// row's text boxes through usp_UsersInformationUpdate and rebinds. The FindControl results
        /// are used without checks, so a template lacking one of these IDs throws where the missing
        /// control is touched.
        /// </summary>
        protected void rptViewUsers_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            var eLnkSave = (LinkButton)e.Item.FindControl("lnkUpdate");
            var eLnkCancel = (LinkButton)e.Item.FindControl("lnkCancel");
            var emLnkEdit = (LinkButton)e.Item.FindControl("lnkEdit");
            var emLnkManageAccess = (LinkButton)e.Item.FindControl("lnkmanageAccess");
            var lblUserID = (Label)e.Item.FindControl("lblUserID");
            var elblUserName = (Label)e.Item.FindControl("lblUserName");
            var etxtUserName = (TextBox)e.Item.FindControl("txtUserName");
            var elblFirstName = (Label)e.Item.FindControl("lblFirstName");
            var etxtFirstName = (TextBox)e.Item.FindControl("txtFirstName");
            var elblLastName = (Label)e.Item.FindControl("lblLastName");
            var etxtLastName = (TextBox)e.Item.FindControl("txtLastName");
            var elblOtherNames = (Label)e.Item.FindControl("lblOtherNames");
            var etxtOtherNames = (TextBox)e.Item.FindControl("txtOtherNames");

            // Only visibility changes; nothing is saved until "update" runs, and any rebind
            // rebuilds the rows from the template and drops edit mode.
            if (e.CommandName == "edit")
            {
                eLnkCancel.Visible = true;
                eLnkSave.Visible = true;
                emLnkEdit.Visible = false;
                etxtUserName.Visible = true;
                elblUserName.Visible = false;
                etxtFirstName.Visible = true;
                elblFirstName.Visible = false;
                etxtLastName.Visible = true;
                elblLastName.Visible = false;
                etxtOtherNames.Visible = true;
                elblOtherNames.Visible = false;
            }


            // Rebinding rebuilds every row in its read-only state, which is how cancel leaves edit
            // mode.
            if (e.CommandName == "cancel")
            {
                AllUserList();
            }
            if (e.CommandName == "manageAccess")
            {
                // CommandArgument carries the user's level id; Convert.ToInt32 throws on
                // non-numeric text, and this handler does not catch it.
                var userLevelId = Convert.ToInt32(e.CommandArgument);

                PhUserList.Visible = false;
                PhUserModulesAccess.Visible = true;

                // Fills the level dropdown before the possible redirect; with a level of 0 the
                // page stays on the modules panel with this list shown.
                BindUserLevel();

                if(userLevelId != 0)
                {
                  var lastname = string.Empty;
                  var firstname = string.Empty;
                  var othername = string.Empty;

                  if (elblLastName != null)
                  {
                      lastname = SessionNullChecker.ObjectToString(elblLastName.Text);
                  }

                  if (elblFirstName != null)
                  {
                      firstname = SessionNullChecker.ObjectToString(elblFirstName.Text);
                  }

                  if (elblOtherNames != null)
                  {
                      othername = SessionNullChecker.ObjectToString(elblOtherNames.Text);
                  }

                  Session["CurrentUserName"] = SessionNullChecker.ObjectToString(elblUserName.Text);
                  // Last, first and other names are joined by single spaces, so "A", "B" and ""
                  // give "A B " with a trailing space.
                  Session["CurrentFullName"] = lastname + @" " + firstname + @" " + othername;
                  Session["CurrentUserRole"] = userLevelId;
                  Session["CurrentUserNameId"] = lblUserID.Text;

                  // Response.Redirect ends the request here, so the later "update" branch is not
                  // reached for this command.
                  Response.Redirect("~/ManageModules");
                }

            }
            if (e.CommandName == "update")
            {
                var result = string.Empty;
                var response = false;
                try
                {
                    DbConnection.OpenConnection();

                    // Sends the edited text values, the session's UserName, MinID and
                    // InstitutionCode and two output parameters; ErrMsg is read back into result
                    // after the call.
                    var cmd = new SqlCommand("[usp_UsersInformationUpdate]", DbConnection.Con);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@UserName", etxtUserName.Text);
                    cmd.Parameters.AddWithValue("@FirstName", etxtFirstName.Text);
                    cmd.Parameters.AddWithValue("@LastName", etxtLastName.Text);
                    cmd.Parameters.AddWithValue("@OtherNames", etxtOtherNames.Text);
                    cmd.Parameters.AddWithValue("@LastModifiedBy", Convert.ToString(Session["UserName"]));
                    cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                    cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                    cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                    cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                    cmd.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                    cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;

                    int i = cmd.ExecuteNonQuery();
                    result = (string)cmd.Parameters["@ErrMsg"].Value;

                    if (i > 0)
                    {
                        GetGudResponse();
                    }
                    else
                    {
                        GetFailResponse();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    // This catch writes to a file under Logs/ErrorLog and mails the error through
                    // ExceptionLogging instead of using the Serilog table.
                    var createLogFiles = new CreateLogFiles();
                    createLogFiles.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                    ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString());
                    response = true;
                }
                finally
                {
                    // finally runs on both success and failure, so DbConnection.CheckConnection is
                    // called before any redirect.
                    DbConnection.CheckConnection();
                }

                // ReSharper disable once InvertIf
                if (response)
                {
                    Response.Redirect("~/Issues");
                }

                // Rebinding ends edit mode and shows the values now stored.
                AllUserList();
            }
        }

        /// <summary>
        /// Accepts the dropdown value only if it parses as a long; otherwise it shows LblMsg with
        /// whatever text it holds and disables the list. A value that fits a long but not an Int32,
        /// such as 3000000000, passes here but throws OverflowException in BindUserModule, which
        /// logs it and redirects.
        /// </summary>
        protected void DdlExistUserLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            var converted = long.TryParse(DdlExistUserLevel.SelectedValue, out var convertedValue);
            if (!converted)
            {
                LblMsg.Visible = true;
                DdlExistUserLevel.Enabled = false;
                return;
            }

            BindUserModule(DdlExistUserLevel.SelectedValue);
        }
    }
}
