/*
 * Lists the current institution's users in a repeater and lets an administrator enable or disable
 * the checked users, edit names inline, or move on to module-access management. It also exposes
 * static page methods that client script calls to load user levels and modules and to insert,
 * update, fetch and delete users. Almost every query and insert takes its filter from session
 * values such as InstitutionCode, MinID, UserName and UserID, which a missing key turns into 0 or
 * an empty string. Postback handlers log failures through a Serilog SQL sink and then redirect to
 * ~/Issues; most page methods log and return an empty or default result instead.
 */
namespace ConsolidatedBillingSystem.Tiers
{
    #region

    using System;
    using System.Collections;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Web;
    using System.Web.Script.Serialization;
    using System.Web.Script.Services;
    using System.Web.Services;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using Zaldetor.AppService.Apps;
    using Zaldetor.Core.Common;
    using Zaldetor.Core.Entity;
    using Zaldetor.DataAccess.Entity;
    using Zaldetor.DataAccess.Utils;
    using ConsolidatedBillingSystem.EmailProvider;
    using ConsolidatedBillingSystem.ErrorLog;
    using ConsolidatedBillingSystem.MyOwnDBUtility;
    using ConsolidatedBillingSystem.Serivces;

    using Newtonsoft.Json;

    using Serilog;
    using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

    #endregion

    public partial class ViewUsers : Page
    {
        #region Fields

        /// <summary>
        /// Count of the rows bound by the most recent AllUserList call.
        /// </summary>
        private int _recordCount;

        /// <summary>
        /// Command and query text kept in fields by SendActivationEmail while it looks up the new
        /// user.
        /// </summary>
        private SqlCommand _cmd;

        private string _str;

        /// <summary> The constr. </summary>
        public static readonly string Constr = ConfigurationManager.ConnectionStrings["conStr"].ConnectionString;

        /// <summary> The connection. </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The first request binds the user list and prepares the client side. Postbacks skip all
        /// of this so the repeater is not rebound, because rebinding would clear the checked boxes
        /// that the enable and disable handlers read.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                // The disable button posts back only when the client function Validate returns a
                // true value, since returning false from onclick cancels the click.
                Btndisapprd.OnClientClick = "return Validate();";
                this.AllUserList();
                LblMsg.Visible = false;
                // Exposes the configured agency-admin level to the page's markup and script.
                HfUserLevelId.Value = Convert.ToString(Global.Configs.AgencyAdmin);
            }
        }

        /// <summary>The all user list.</summary>
        private void AllUserList()
        {
            // isError defers the redirect until after the try block. Response.Redirect ends the
            // response by throwing ThreadAbortException, which the catch-all below would otherwise
            // catch and log as a failure.
            var isError = false;
            try
            {
                #region Instantiation

                // Filter for the user query. Convert.ToInt32 of a missing session key gives 0, so
                // an expired session queries MinId 0 and InstitutionCode 0 instead of failing.
                var users = new UsersInformation
                {
                    MinId = Convert.ToInt32(Session["MinID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                    UserLevelId = Convert.ToInt32(Global.Configs.AgencyAdmin)
                };

                var manageProcessesService = new UsersInformationService();

                #endregion

                // The result is materialised once so that the repeater binding and _recordCount
                // use the same rows.
                var entityList = manageProcessesService.AllAssUserList(users).ToList();

                rptViewUsers.DataSource = entityList;
                rptViewUsers.DataBind();
                _recordCount = entityList.Count;

                // Convert.ToString of a missing session value gives an empty string, so the hidden
                // field is blank rather than null.
                HfAssessmentTypeId.Value = Convert.ToString(Session["AssessmentTypeId"]);

                // Module-access panel is hidden so a rebind, including the one after cancel or
                // update, always returns to the list view.
                PhUserModulesAccess.Visible = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // A new logger is built on each failure and writes to the Logs table over
                // Constants.Conn. Verbose is the lowest level, so the Fatal entry below is never
                // filtered out.
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();

                log.Fatal("Method:AllUserList, Page: ViewUsers - thrown an error - " + ex.Message);
                isError = true;
            }

            if (isError)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Adds client mouse handlers to data rows only, leaving header and footer rows untouched.
        /// </summary>
        protected void GrdViewUsers_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Include javascript function 
                e.Row.Attributes.Add("onmouseover", "MouseEvents(this, event)");
                e.Row.Attributes.Add("onmouseout", "MouseEvents(this, event)");
            }
        }

        protected void Btnupdate_Click(object sender, EventArgs e)
        {
        }

        /// <summary> The get selected true records. </summary>
        public void GetSelectedTrueRecords()
        {
            // Walks every repeater row and runs usp_EnableUserinfo once for each checked row, with
            // @isEnable "1". cntr counts the checked rows so that an empty selection can be
            // reported.
            var isError = false;

            var cntr = 0;

            try
            {
                // Iterate through the Users.Rows property 

                foreach (RepeaterItem row in rptViewUsers.Items)
                {
                    // Access the CheckBox 
                    var cb = (CheckBox)row.FindControl("cbSelect");

                    // A row without a cbSelect checkbox is skipped rather than failing the loop.
                    if (cb != null && cb.Checked)
                    {
                        cntr++;

                        // Get the value stored in the hidden field 
                        var hid = (HiddenField)row.FindControl("HiddenUserID");
                        // The id comes back as text. A non-numeric value makes Convert.ToInt32
                        // throw FormatException, which leads to the log-and-redirect path.
                        var i = hid.Value;

                        var v = "1";

                        // Overwritten on each checked row, so with rows 4 and 9 checked the
                        // session ends up holding 9.
                        Session["selecteduserID"] = Convert.ToInt32(i);

                        var cmd = new SqlCommand("[usp_EnableUserinfo]")
                        {
                            CommandType = CommandType.StoredProcedure
                        };
                        cmd.Parameters.AddWithValue("@isEnable", v);
                        cmd.Parameters.AddWithValue("@userID", Convert.ToInt32(i));

                        // Each row is its own database call with no shared transaction. If the
                        // third of five calls fails, the first two users stay enabled and the
                        // redirect follows.
                        DbUtils.ExecuteSqlCommand(cmd);

                        LblMsg.Visible = true;

                        LblMsg.Text = "Record updated successfully.";

                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGood();", true);

                        this.Label2.Text = this.LblMsg.Text;
                    }
                }

                // With nothing checked, the method returns before the popup script at the end, so
                // only the validation message shows.
                if (cntr == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    return;
                }
            }
            catch (Exception exception)
            {
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();

                log.Fatal("Method:GetSelectedTrueRecords, Page: ViewUsers - thrown an error - " + exception.Message);
                isError = true;
            }

            if (isError)
            {
                Response.Redirect("~/Issues");
            }

            // Registered again after the loop under the same type and key "alert". The client
            // script manager keeps only the first registration for a key, so the popup runs once.
            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGood();", true);

            // Label2 mirrors LblMsg, which holds the success text, the selection prompt, or
            // whatever it held before.
            this.Label2.Text = this.LblMsg.Text;
        }

        public void GetSelectedFalseRecords()
        {
            // Mirrors GetSelectedTrueRecords, but calls usp_DisabledUserinfo with @isEnable "0"
            // for each checked row. The using block disposes each command after it runs.
            var isError = false;

            int recordCount = 0;

            try
            {
                // Iterate through the Users.Rows property 

                foreach (RepeaterItem row in rptViewUsers.Items)
                {
                    // Access the CheckBox 
                    var cb = (CheckBox)row.FindControl("cbSelect");

                    if (cb != null && cb.Checked)
                    {
                        recordCount++;

                        // Get the value stored in the hidden field 
                        var hid = (HiddenField)row.FindControl("HiddenUserID");
                        var i = hid.Value;

                        var v = "0";

                        // As in the enable path, this ends up holding the id of the last checked
                        // row.
                        Session["selecteduserID"] = Convert.ToInt32(i);

                        using (var cmd = new SqlCommand("[usp_DisabledUserinfo]")
                        {
                            CommandType = CommandType.StoredProcedure
                        })
                        {
                            cmd.Parameters.AddWithValue("@isEnable", v);
                            cmd.Parameters.AddWithValue("@userID", Convert.ToInt32(i));

                            DbUtils.ExecuteSqlCommand(cmd);
                        }

                        LblMsg.Visible = true;
                        LblMsg.Text = "Record disabled successfully.";

                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGood();", true);

                        this.Label2.Text = this.LblMsg.Text;
                    }
                }

                // An empty selection returns before the popup registration below.
                if (recordCount == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    return;
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();

                log.Fatal("Method:GetSelectedFalseRecords, Page: ViewUsers - thrown an error - " + exception.Message);
                isError = true;
            }

            if (isError)
            {
                Response.Redirect("~/Issues");
            }

            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGood();", true);

            this.Label2.Text = this.LblMsg.Text;
        }

        /// <summary>
        /// Page method that always returns true.
        /// </summary>
        [WebMethod]
        public static bool GetGudResponse()
        {
            return true;
        }

        /// <summary>
        /// Page method that always returns false.
        /// </summary>
        [WebMethod]
        public static bool GetFailResponse()
        {
            return false;
        }

        private void BindUserLevel()
        {
            // Fills DdlExistUserLevel from BindAgencyUserLevel. Both parameters are sent as
            // strings, and a missing InstitutionCode is sent as an empty string.
            var isError = false;
            try
            {
                //getting user level based on agency
                var cmd = new SqlCommand("[BindAgencyUserLevel]")
                {
                    CommandType = CommandType.StoredProcedure
                };

                cmd.Parameters.AddWithValue("@UserLevelID", Convert.ToString(Global.Configs.AgencyAdmin));
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));

                var ds = DbUtils.SqlSelectDataSet(cmd);
                DdlExistUserLevel.DataSource = ds;
                // The result set must contain UserLevel and UserLevelID columns, or DataBind
                // throws and the page redirects to ~/Issues.
                DdlExistUserLevel.DataTextField = "UserLevel";
                DdlExistUserLevel.DataValueField = "UserLevelID";
                DdlExistUserLevel.DataBind();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();

                log.Fatal("Method:BindUserLevel, Page: ViewUsers - thrown an error - " + exception.Message);
                isError = true;
            }

            if (isError)
            {
                Response.Redirect("~/Issues");
            }
        }

        private void BindUserModule(string userlevelId)
        {
            // Binds RptUserModules to the modules for the chosen level within the session's
            // institution.
            var isError = false;
            try
            {
                var cmd = new SqlCommand("[BindUserModule]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                // The caller has already checked the value with long.TryParse, but Convert.ToInt32
                // still throws for values beyond the Int32 range. For example, "3000000000" passes
                // the check, overflows here, and is logged and redirected.
                cmd.Parameters.AddWithValue("@UserLevelID", Convert.ToInt32(userlevelId));


                var ds = DbUtils.SqlSelectDataSet(cmd);
                RptUserModules.DataSource = ds;
                RptUserModules.DataBind();

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);

                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();

                log.Fatal("Method:BindUserModule, Page: ViewUsers - thrown an error - " + exception.Message);
                isError = true;
            }

            if (isError)
            {
                Response.Redirect("~/Issues");
            }
        }

        [WebMethod(true)]
        public static ArrayList BindAgencyUserModule(int userLevelId)
        {
            var collection = new ArrayList();
            try
            {
                var session = HttpContext.Current.Session;
                var cmd = new SqlCommand("[BindAgencyUserModule]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@UserLevelID", Convert.ToInt32(Global.Configs.AgencyAdmin));

                var cmd23 = DbUtils.SqlSelectDataSet(cmd);

                // Field<long> requires PanelID to be a non-null bigint column. Any other type, or
                // a null, throws InvalidCastException and sends control to the catch.
                var list = cmd23.Tables[0].AsEnumerable().Select(
                        dataRow =>
                            new Zaldetor.Core.Entity.UserLevel
                            {
                                Description = dataRow.Field<string>("Description"),
                                PanelID = dataRow.Field<long>("PanelID")
                            })
                    .ToList();

                // With no rows the method returns an empty ArrayList.
                if (cmd23.Tables[0].Rows.Count > 0)
                {
                    foreach (var item in list.ToArray())
                    {
                        // Description is trimmed, so a null Description throws
                        // NullReferenceException partway through the loop.
                        collection.Add(new ListItem(item.Description.Trim(), item.PanelID.ToString()));
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();

                log.Fatal("Method:BindAgencyUserModule, Page: ViewUsers - thrown an error - " + exception.Message);
            }

            // After a failure the caller receives whatever had been added so far, which may be
            // nothing.
            return collection;
        }

        /// <summary>
        /// Same pattern as BindAgencyUserModule, but it reads BindAgencyAdminUserLevel, with
        /// UserLevel as the text and UserLevelID as the value, again for the configured
        /// agency-admin level.
        /// </summary>
        [WebMethod(true)]
        public static ArrayList BindAgencyUserLevel(int userLevelId)
        {
            var collection = new ArrayList();
            try
            {
                var session = HttpContext.Current.Session;
                var cmd = new SqlCommand("[BindAgencyAdminUserLevel]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@UserLevelID", Convert.ToInt32(Global.Configs.AgencyAdmin));

                var cmd23 = DbUtils.SqlSelectDataSet(cmd);

                var list = cmd23.Tables[0].AsEnumerable().Select(
                        dataRow =>
                            new Zaldetor.Core.Entity.UserLevel
                            {
                                UserLevelName = dataRow.Field<string>("UserLevel"),
                                UserLevelID = dataRow.Field<long>("UserLevelID")
                            })
                    .ToList();
                if (cmd23 != null && cmd23.Tables.Count > 0)
                {
                    foreach (var item in list.ToArray())
                    {
                        // Trim throws if a UserLevel value is null. The catch then logs the error
                        // and returns the items added up to that point.
                        collection.Add(new ListItem(item.UserLevelName.Trim(), item.UserLevelID.ToString()));
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();

                log.Fatal("Method:BindAgencyUserLevel, Page: ViewUsers - thrown an error - " + exception.Message);
            }

            return collection;
        }

        /// <summary>
        /// Unlike the two ArrayList versions, this one passes the caller's userLevelId, queries
        /// through StoreProcedureHandler on Constants.Conn, and returns the levels as a Json.NET
        /// string. It has no try block, so any failure reaches the script caller as an error.
        /// </summary>
        [WebMethod(true)]
        public static string BindAgencyUserLevel1(int userLevelId)
        {
            var collection = "";
            var session = HttpContext.Current.Session;
            var cmd = new SqlCommand("[BindAgencyAdminUserLevel]")
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(session["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@UserLevelID", Convert.ToInt32(userLevelId));

            var cmd23 = StoreProcedureHandler.SqlSelectDataSet(cmd, Constants.Conn);

            var list = cmd23.Tables[0].AsEnumerable().Select(
                    dataRow =>
                        new Zaldetor.Core.Entity.UserLevel
                        {
                            UserLevelName = dataRow.Field<string>("UserLevel"),
                            UserLevelID = dataRow.Field<long>("UserLevelID")
                        })
                .ToList();

            collection = JsonConvert.SerializeObject(list);

            return collection;
        }

        //InsertData
        [WebMethod(true)]
        [ScriptMethod]
        public static MessageClass InsertUserData(UsersInformation cUsersInformation)
        {
            // Builds a new user from the client-supplied names and level plus session context,
            // then inserts it through UsersInformationService. The outcome is reported in a
            // MessageClass with StatusId 1 on success and -1 on failure.
            var response = new MessageClass();

            try
            {
                var session = HttpContext.Current.Session;
                var con = new SqlConnection(Constr);
                string randomPassword = SessionNullChecker.ObjectToString(HashPasswordHelper.GeneratePassword(10));
                // The fallback applies only if ObjectToString returns null. Either way, the same
                // vCode is used for the hash below and stored in VCode.
                var vCode = randomPassword ?? HashPasswordHelper.GeneratePassword(10);
                var generatedPassword = HashPasswordHelper.EncodePassword("password", vCode);
                var institutionCode = Convert.ToInt32(session["InstitutionCode"]);
                var guid = Guid.NewGuid();
                // FirstName, LastName and OtherNames are trimmed without null checks. If the
                // client omits one, the catch logs the error and returns a response whose status
                // fields are unset.
                var usersInformation = new UsersInformation
                {
                    UserName = cUsersInformation.UserName.Trim().ToLower(),
                    Password = generatedPassword,
                    FirstName = cUsersInformation.FirstName.Trim(),
                    LastName = cUsersInformation.LastName.Trim(),
                    OtherNames = cUsersInformation.OtherNames.Trim(),
                    VCode = vCode,
                    ActivationCode = guid,
                    MaxAppConstant = Convert.ToInt32(session["MaxAppConstant"]),
                    MinId = Convert.ToInt32(session["MinID"]),
                    MaxApprovedCount = Convert.ToInt32(session["MaxAppConstant"]),
                    MinName = Convert.ToString(session["MinName"]),
                    InstitutionCode = institutionCode,
                    StateName = Convert.ToString(session["StateName"]),
                    CreatedBy = Convert.ToString(session["UserName"]),
                    CreatedById = Convert.ToInt32(session["UserID"]),
                    LastModifiedBy = Convert.ToString(session["UserName"]),
                    UserLevelId = Convert.ToInt32(cUsersInformation.UserLevelId),
                    DateLastmodified = DateTime.Now
                };

                var manageProcessesService = new UsersInformationService();
                var result = manageProcessesService.UsersInformation_Insert(usersInformation);

                // The service's ErrMsg becomes the status message in both branches, and it is
                // copied to the session under separate keys for success and failure.
                if (result != null && result.Status)
                {
                    response.StatusMessage = result.ErrMsg;
                    response.StatusId = 1;
                    session["GudMsg"] = response.StatusMessage;
                    session["gudstatusid"] = response.StatusId;
                }
                else
                {
                    response.StatusMessage = result.ErrMsg;
                    response.StatusId = -1;
                    session["BadMsg"] = response.StatusMessage;
                    session["Badstatusid"] = response.StatusId;
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();

                log.Fatal("Method:InsertUserData, Page: ViewUsers - thrown an error - " + exception.Message);
            }

            // After an exception, StatusMessage and StatusId keep their default values.
            return response;
        }

        //EditData//
        [WebMethod(true)]
        [ScriptMethod]
        public static void UpadtetUserData(UsersInformation cUsersInformation)
        {
            // Updates a user by the client-supplied UserId. Session values supply the ministry,
            // institution and modifier. Any failure is logged and rethrown, so the script caller
            // sees an error instead of a result.
            var response = new MessageClass();
            try
            {
                var session = HttpContext.Current.Session;
                var conn = new SqlConnection(Constr);
                var institutionCode = Convert.ToInt32(session["InstitutionCode"]);

                      
                var usersInformation = new UsersInformation
                {
                    UserId = cUsersInformation.UserId,
                    UserName = cUsersInformation.UserName.Trim().ToLower(),
                    FirstName = cUsersInformation.FirstName.Trim(),
                    LastName = cUsersInformation.LastName.Trim(),
                    OtherNames = cUsersInformation.OtherNames.Trim(),
                    MinId = Convert.ToInt32(session["MinID"]),
                    InstitutionCode = institutionCode,
                    LastModifiedBy = Convert.ToString(session["UserName"]),
                    LastModifiedById = Convert.ToInt32(session["UserID"]),
                    UserLevelId = Convert.ToInt32(cUsersInformation.UserLevelId)
                };

                var manageProcessesService = new UsersInformationService();
                var result = manageProcessesService.UsersInformation_InsertOrUpdate(usersInformation);

                if (result != null && result.Status)
                {
                    response.StatusMessage = result.ErrMsg;
                    response.StatusId = 1;
                    session["GudMsg"] = response.StatusMessage;
                    session["gudstatusid"] = response.StatusId;

                    validate("1"); //noticationmessage
                }
                else
                {
                    validate("0");
                    // A failed or null result is turned into an exception carrying the service's
                    // message, or "Update failed." when there is none. The catch below logs it and
                    // rethrows it.
                    throw new InvalidOperationException(result?.ErrMsg ?? "Update failed.");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();

                log.Fatal("Method:UpadtetUserData, Page: ViewUsers - thrown an error - " + ex.Message);
                // Rethrowing with throw; keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Page method that returns a constant string whatever arguments it is given.
        /// </summary>
        [WebMethod]
        public static string OnSubmit(string name, bool isGoing, string returnAddress)
        {
            return "it worked";
        }

        /// <summary>
        /// Runs usp_UsersInformation_List for one user id and returns the whole DataSet as Json.NET
        /// text, an object keyed by table name that holds arrays of row objects.
        /// </summary>
        [WebMethod]
        public static string FetchUserInfo1(int Userid)
        {
            string retVal = string.Empty;
            try
            {
                var cmd = new SqlCommand("usp_UsersInformation_List")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@UserID", Userid);

                var cmd23 = DbUtils.SqlSelectDataSet(cmd);

                retVal = JsonConvert.SerializeObject(cmd23);
                Console.WriteLine(cmd23);
                return retVal;
            }
            catch
            {
                // Any exception is swallowed and an empty string is returned.
                return retVal;
            }
        }

        /// <summary>
        /// Reads one user row by a parameterised id and copies six columns into a new
        /// UsersInformation. If no row matches, an object with default values is returned.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static UsersInformation FetchUserInfo(int Userid)
        {
            var usersInformation = new UsersInformation();
            try
            {
                var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
                conn.Open();
                string query = "SELECT * FROM dbo.UsersInformation WHERE UsersInformation.UserID = @UserID";
                var comm = new SqlCommand(query, conn);
                comm.Parameters.AddWithValue("@UserID", Userid);
                var reader = comm.ExecuteReader();
                // Only the first row is read. HasRows then tells an empty result apart from a real
                // one.
                reader.Read();
                if (reader.HasRows)
                {
                    usersInformation.UserName = reader["UserName"].ToString();
                    usersInformation.FirstName = reader["FirstName"].ToString();
                    usersInformation.LastName = reader["LastName"].ToString();
                    usersInformation.OtherNames = reader["OtherNames"].ToString();
                    // Columns are converted through ToString. A null UserLevelId becomes "" and
                    // Convert.ToInt32 throws FormatException, so the fields set before that point
                    // are kept and the rest stay at their defaults.
                    usersInformation.UserId = Convert.ToInt32(reader["UserID"].ToString());
                    usersInformation.UserLevelId = Convert.ToInt32(reader["UserLevelId"].ToString());
                    validate("1"); //noticationmessage
                }
                else
                {
                    validate("0");
                }
                reader.Close();
                conn.Close();

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();

                log.Fatal("Method:FetchUserInfo, Page: ViewUsers - thrown an error - " + exception.Message);
            }
            return usersInformation;
        }

        /// <summary>
        /// Maps a row exactly like FetchUserInfo, but for the user id assigned inside the method
        /// rather than one supplied by the caller.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public static UsersInformation FetchAllUserInfo()
        {
            var usersInformation = new UsersInformation();
            try
            {
                var userId = 7;
                var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
                conn.Open();
                string query = "SELECT * FROM dbo.UsersInformation WHERE UsersInformation.UserID = '" + userId + "'";
                var comm = new SqlCommand(query, conn);
                var reader = comm.ExecuteReader();
                reader.Read();
                if (reader.HasRows)
                {
                    usersInformation.UserName = reader["UserName"].ToString();
                    usersInformation.FirstName = reader["FirstName"].ToString();
                    usersInformation.LastName = reader["LastName"].ToString();
                    usersInformation.OtherNames = reader["OtherNames"].ToString();
                    usersInformation.UserId = Convert.ToInt32(reader["UserID"].ToString());
                    usersInformation.UserLevelId = Convert.ToInt32(reader["UserLevelId"].ToString());
                    validate("1"); //noticationmessage
                }
                else
                {
                    validate("0");
                }
                reader.Close();
                conn.Close();

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose)
                    .CreateLogger();

                log.Fatal("Method:FetchUserInfo, Page: ViewUsers - thrown an error - " + exception.Message);
            }
            return usersInformation;
        }

        /// <summary>
        /// Maps "1" to "true" and any other string to "false". A null value throws
        /// NullReferenceException.
        /// </summary>
        [WebMethod]
        private static string validate(string value)
        {
            if (value.Equals("1"))
            {
                return "true";
            }

            return "false";
        }

        /// <summary>
        /// Loads every column of the matching rows into a DataTable named UsersInformation.
        /// DataTable.Load reads the data reader to its end.
        /// </summary>
        [WebMethod]
        [ScriptMethod]
        public DataTable FetchUserInfos(int userid)
        {
            var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
            var queryReturnUserInfo = new SqlCommand("SELECT * FROM dbo.UsersInformation WHERE UsersInformation.UserID = @UserID", conn);
            queryReturnUserInfo.Parameters.AddWithValue("@UserID", userid);
            conn.Open();
            
            var sqldatareader33 = queryReturnUserInfo.ExecuteReader();

            var tBabc1 = new DataTable("UsersInformation");
            tBabc1.Load(sqldatareader33);
            conn.Close();
            return tBabc1;
        }

        /// <summary>
        /// Deletes a user only if DbConnection.IsUserOfInstitution confirms the id belongs to the
        /// session's institution. Otherwise it returns without running the delete.
        /// </summary>
        [WebMethod(true)]
        [ScriptMethod]
        public static void DeleteUser(int userid)
        {
            var retVal = string.Empty;
            try
            {
                DbConnection.OpenConnection();

                if (!DbConnection.IsUserOfInstitution(userid, Convert.ToInt32(HttpContext.Current.Session["InstitutionCode"])))
                {
                    DbConnection.CheckConnection();
                    GetFailResponse();
                    return;
                }

                // The command runs on the shared DbConnection.Con opened above, not on a
                // connection of its own.
                var cmd = new SqlCommand("[usp_UsersInformation_Delete]", DbConnection.Con)
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@UserID", userid);

                // @ErrMsg and @ErrID are output parameters that the procedure fills. They can be
                // read only after ExecuteNonQuery returns.
                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;

                var result1 = cmd.ExecuteNonQuery();
                // If the procedure leaves @ErrMsg null, its value is DBNull, and the string cast
                // throws InvalidCastException, which is rethrown below.
                retVal = (string)cmd.Parameters["@ErrMsg"].Value;
                DbConnection.CheckConnection();

                // ExecuteNonQuery returns the number of affected rows, or -1 when the procedure
                // has SET NOCOUNT ON. Only a positive count takes the success branch.
                if (result1 > 0)
                {
                    GetGudResponse();
                }
                else
                {
                    GetFailResponse();
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
                // The original exception is wrapped in a plain Exception. Its message survives in
                // the new text, but its type is not visible to the caller.
                throw new Exception("An error occur during record transaction, please try again. - " + exception.Message);
            }
        }

        /// <summary>
        /// Fills a DataTable with the row for one user id. SqlDataAdapter.Fill opens the closed
        /// connection itself and closes it again afterwards.
        /// </summary>
        [WebMethod(true)]
        [ScriptMethod]
        public DataTable EditUserData(int userid)
        {
            var usersInformation = new UsersInformation();
            string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            using (var con = new SqlConnection(constr))
            {
                string query = "SELECT * FROM dbo.UsersInformation WHERE UsersInformation.UserID = @UserID";
                using (var cmd = new SqlCommand(query))
                {
                    cmd.Parameters.AddWithValue("@UserID", userid);
                    using (var sda = new SqlDataAdapter())
                    {
                        cmd.Connection = con;
                        sda.SelectCommand = cmd;
                        using (var dt = new DataTable())
                        {
                            dt.TableName = "UsersInformation";
                            sda.Fill(dt);
                            return dt;
                        }
                    }
                }
            }
        }

        /// <summary> The save the selected rows. </summary>
        private void Save()
        {
            // Creates a user from the page's own input fields, hashing the typed password with a
            // freshly generated vCode. On success it sends the activation email. Both outcomes
            // clear the inputs, so the password field never stays filled after a postback.
            var randomPassword = HashPasswordHelper.GeneratePassword(10);
            var generatedPassword = HashPasswordHelper.EncodePassword(Txtpwds.Value, randomPassword);
            var guid = Guid.NewGuid();

            var usersInformation = new UsersInformation
            {
                UserName = txtUserNames.Value.Trim().ToLower(),
                Password = generatedPassword,
                VCode = randomPassword,
                ActivationCode = guid,
                MaxAppConstant = Convert.ToInt32(Session["MaxAppConstant"]),
                MinId = Convert.ToInt32(Session["MinID"]),
                MaxApprovedCount = Convert.ToInt32(Session["MaxAppConstant"]),
                MinName = Convert.ToString(Session["MinName"]),
                FirstName = TxtFNames.Value.Trim(),
                LastName = txtEmails.Value.Trim(),
                OtherNames = TxtOdaNames.Value.Trim(),
                InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                StateName = Convert.ToString(Session["StateName"]),
                CreatedBy = Convert.ToString(Session["UserName"]),
                CreatedById = Convert.ToInt32(Session["UserID"]),
                LastModifiedBy = Convert.ToString(Session["UserName"]),
                DateLastmodified = DateTime.Now
            };


            var manageProcessesService = new UsersInformationService();
            var result = manageProcessesService.UsersInformation_Insert(usersInformation);

            // SendActivationEmail looks the user up by txtUserNames.Value, so it must run before
            // the fields are cleared below.
            if (result != null && result.Status)
            {
                this.SendActivationEmail();
                this.txtUserNames.Value = string.Empty;
                Txtpwds.Value = string.Empty;
                TxtFNames.Value = string.Empty;
                TxtOdaNames.Value = string.Empty;
                txtEmails.Value = string.Empty;

                LblMsg.Text = result.ErrMsg;
                LblMsg.Visible = true;
            }
            else
            {
                this.txtUserNames.Value = string.Empty;
                Txtpwds.Value = string.Empty;
                TxtFNames.Value = string.Empty;
                TxtOdaNames.Value = string.Empty;
                txtEmails.Value = string.Empty;
                LblMsg.Text = usersInformation.ErrMsg;
                LblMsg.Visible = true;
            }
        }

        /// <summary> The send activation email. </summary>
        /// <returns> The <see cref="MessageClass" /> . </returns>
        public MessageClass SendActivationEmail()
        {
            // Looks up the user just saved, by user name and institution, on the page's shared
            // _con. It fills the activation template from disk and emails it to the address held
            // in the UserName column.
            var response = new MessageClass();
            _con.Open();

            _str = "SELECT * FROM UsersInformation where UserName = @UserName AND InstitutionCode = @InstitutionCode";
            _cmd = new SqlCommand(_str, _con);
            _cmd.Parameters.AddWithValue("@UserName", txtUserNames.Value);
            _cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
            var dR = _cmd.ExecuteReader();
            // Only the first matching row is used.
            dR.Read();
            if (dR.HasRows)
            {
                // The link is built by replacing "CreateUser" in the current URL. For example,
                // ".../CreateUser" becomes ".../Tiers/UserActivation.aspx?ActivationCode=<guid>";
                // a URL without that text is left unchanged.
                var accessUrl = Request.Url.AbsoluteUri.Replace("CreateUser", "Tiers/UserActivation.aspx?ActivationCode=" + dR["ActivationCode"]);
                var mapPath = Server.MapPath("~/Tiers/UserActivationMail.html");
                // The template is read from disk on every call. Its ## placeholders are replaced
                // with session values and the row's user name.
                var body = System.IO.File.ReadAllText(mapPath);
                body = body.Replace("##MinistryName##", Convert.ToString(Session["MinName"]));
                body = body.Replace("##UserName##", dR["UserName"].ToString());
                body = body.Replace("##StateName##", Convert.ToString(Session["StateName"]));
                // The link is wrapped in single quotes before it is placed in the template.
                body = body.Replace("##ActivationLink##", "'" + Request.Url.AbsoluteUri.Replace("CreateUser", "Tiers/UserActivation.aspx?ActivationCode=" + dR["ActivationCode"]) + "'");

                var mailMessage = dR["UserName"].ToString();
                var username = ConfigurationManager.AppSettings["UserEmail"];

                // MailSender is given the entered user name, the link and the template path,
                // separately from the SMTP message built below.
                MailSender.SendActivationEmail(this.txtUserNames.Value, accessUrl, mapPath);

                // The UserName column is the recipient address, and no message is built when it is
                // blank.
                if (!string.IsNullOrWhiteSpace(mailMessage))
                {
                    var mail = new System.Net.Mail.MailMessage(username, mailMessage)
                    {
                        Subject = "Account Activation",
                        Body = body,
                        BodyEncoding = System.Text.Encoding.UTF8,
                        IsBodyHtml = true
                    };

                    // The SMTP settings come from appSettings. A missing Port converts to 0, and a
                    // missing EnableSsl converts to false.
                    var client = new System.Net.Mail.SmtpClient(
                        ConfigurationManager.AppSettings["Host"],
                        Convert.ToInt32(ConfigurationManager.AppSettings["Port"]))
                    {
                        EnableSsl = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableSsl"]),
                        Credentials = new System.Net.NetworkCredential(ConfigurationManager.AppSettings["UserEmail"], ConfigurationManager.AppSettings["Password"])
                    };

                    try
                    {
                        // A failed send is only written to the console. The method still returns
                        // normally.
                        client.Send(mail);
                    }
                    catch (Exception exception)
                    {
                        // ignored
                        Console.WriteLine(exception.Message);
                    }
                }
            }
            else
            {
                if (_con.State == ConnectionState.Open)
                {
                    _con.Close();
                }

                LblMsg.Text = @"Invalid Email Supplied";
                LblMsg.Visible = true;
            }

            // The returned MessageClass is the empty one created at the start.
            return response;
        }

        /// <summary>
        /// Queues script that opens BillReceiptReport.aspx in a new window with fixed values. The
        /// URL is
        /// BillReceiptReport.aspx?Id=40&amp;Status=Normal&amp;BillType=BillReceipt&amp;Url=BillReceipt.aspx.
        /// Nothing happens unless the current handler is a Page.
        /// </summary>
        [WebMethod]
        public static void PrintReport()
        {
            string approvalstatus = "Normal";
            string billid = "40";
            string billtype = "BillReceipt";
            string printreporturl = "BillReceipt.aspx";

            if (HttpContext.Current.CurrentHandler is Page)
            {
                Page pge = (Page)HttpContext.Current.CurrentHandler;
                // The ScriptManager registration is used when the page has a ScriptManager, so the
                // script also runs after a partial postback. Otherwise the classic ClientScript
                // registration is used.
                if (ScriptManager.GetCurrent(pge) != null)
                {
                    ScriptManager.RegisterStartupScript(pge, typeof(Page), "ApprovalHistory",
                       "window.open('BillReceiptReport.aspx?Id=" + billid + "&Status=" + approvalstatus + "&BillType=" + billtype + "&Url=" + printreporturl + "', '_blank');", true);
                }
                else
                {
                    pge.ClientScript.RegisterStartupScript(typeof(Page), "ApprovalHistory", "window.open('BillReceiptReport.aspx?Id=" + billid + "&Status=" + approvalstatus + "&BillType=" + billtype + "&Url=" + printreporturl + "', '_blank');", true);
                }
            }
        }

        /// <summary>
        /// Enables every checked user in the list.
        /// </summary>
        protected void Btnapprd_OnClick(object sender, EventArgs e)
        {
            this.GetSelectedTrueRecords();
        }

        /// <summary>
        /// Disables every checked user. The client-side Validate check set in Page_Load runs first.
        /// </summary>
        protected void Btndisapprd_OnClick(object sender, EventArgs e)
        {
            this.GetSelectedFalseRecords();
        }

        /// <summary>
        /// Handles the row commands "edit", "cancel", "manageAccess" and "update" through separate
        /// if blocks that match the exact lower-case names. The row's labels, textboxes and link
        /// buttons are looked up first so that every branch can use them.
        /// </summary>
        protected void rptViewUsers_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            //get the current item
            var lbup = (LinkButton)e.Item.FindControl("lnkUpdate");
            var lbca = (LinkButton)e.Item.FindControl("lnkCancel");
            var lbe = (LinkButton)e.Item.FindControl("lnkEdit");
            var lbma = (LinkButton)e.Item.FindControl("lnkmanageAccess");

            var ldUserID = (Label)e.Item.FindControl("lblUserID");

            var ltUserName = (Label)e.Item.FindControl("lblUserName");
            var ttUserName = (TextBox)e.Item.FindControl("txtUserName");

            var ltFirstName = (Label)e.Item.FindControl("lblFirstName");
            var ttFirstName = (TextBox)e.Item.FindControl("txtFirstName");

            var ltLastName = (Label)e.Item.FindControl("lblLastName");
            var ttLastName = (TextBox)e.Item.FindControl("txtLastName");

            var ltOtherNames = (Label)e.Item.FindControl("lblOtherNames");
            var ttOtherNames = (TextBox)e.Item.FindControl("txtOtherNames");

            //we get the Username by CommandName
            if (e.CommandName == "edit")
            {
                // Edit mode swaps each label for its textbox and the Edit link for Update and
                // Cancel, in this row only.
                lbca.Visible = true;
                lbup.Visible = true;
                lbe.Visible = false;

                ttUserName.Visible = true;
                ltUserName.Visible = false;

                ttFirstName.Visible = true;
                ltFirstName.Visible = false;

                ttLastName.Visible = true;
                ltLastName.Visible = false;

                ttOtherNames.Visible = true;
                ltOtherNames.Visible = false;
            }

            if (e.CommandName == "cancel")
            {
                // Rebinding the list recreates the rows in display mode, which throws away any
                // edits.
                this.AllUserList();
            }

            if (e.CommandName == "manageAccess")
            {
                //gets the currentUser ID
                int userRoleId = Convert.ToInt32(e.CommandArgument);

                // The panels are switched first, so the module-access view shows only when the id
                // is 0. Any other id redirects below before the page renders.
                PhUserList.Visible = false;
                PhUserModulesAccess.Visible = true;

                this.BindUserLevel();

                if (userRoleId != 0)
                {
                    string LastName = string.Empty;
                    string FirstName = string.Empty;
                    string OtherNames = string.Empty;

                    // FindControl returns null when a row lacks the control, so these labels are
                    // checked before their Text is read.
                    if (ltLastName != null) LastName = SessionNullChecker.ObjectToString(ltLastName.Text);
                    if (ltFirstName != null) FirstName = SessionNullChecker.ObjectToString(ltFirstName.Text);
                    if (ltOtherNames != null) OtherNames = SessionNullChecker.ObjectToString(ltOtherNames.Text);

                    Session["CurrentUserName"] = SessionNullChecker.ObjectToString(ltUserName.Text);
                    // Joined with single spaces as last, first, other. Empty parts leave extra
                    // spaces, so "A", "B" and "" give "A B ".
                    Session["CurrentFullName"] = LastName + ' ' + FirstName + ' ' + OtherNames;
                    Session["CurrentUserRole"] = userRoleId;
                    Session["CurrentUserNameId"] = ldUserID.Text;

                    // Response.Redirect ends the request here, so later command checks do not run
                    // for this item.
                    Response.Redirect("~/ManageModules");
                }
            }

            //we get the username when the editbutton was click
            if (e.CommandName == "update")
            {
                string retVal = string.Empty;
                bool isError = false;

                try
                {
                    // Saves the row's textbox values through usp_UsersInformationUpdate on the
                    // shared DbConnection.Con. The institution and modifier come from the session.
                    DbConnection.OpenConnection();
                    using (var cmd = new SqlCommand("[usp_UsersInformationUpdate]", DbConnection.Con)
                    {
                        CommandType = CommandType.StoredProcedure
                    })
                    {
                        cmd.Parameters.AddWithValue("@UserName", ttUserName.Text);
                        cmd.Parameters.AddWithValue("@FirstName", ttFirstName.Text);
                        cmd.Parameters.AddWithValue("@LastName", ttLastName.Text);
                        cmd.Parameters.AddWithValue("@OtherNames", ttOtherNames.Text);
                        cmd.Parameters.AddWithValue("@LastModifiedBy", Convert.ToString(Session["UserName"]));
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));

                        cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                        cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                        cmd.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                        cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;

                        var result1 = cmd.ExecuteNonQuery();
                        retVal = (string)cmd.Parameters["@ErrMsg"].Value;

                        if (result1 > 0)
                        {
                            GetGudResponse();
                        }
                        else
                        {
                            GetFailResponse();
                        }
                    }
                }
                catch (Exception exception)
                {
                    Console.WriteLine(exception);

                    // Failures in this branch are written to a file log under Logs/ErrorLog and
                    // emailed, rather than sent to the Serilog sink.
                    var createLogFiles = new CreateLogFiles();
                    createLogFiles.ErrorLog(Server.MapPath("Logs/ErrorLog"), exception.Message);
                    ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString());

                    isError = true;
                }
                finally
                {
                    // Runs CheckConnection on the shared connection whether the update succeeded
                    // or failed.
                    DbConnection.CheckConnection();
                }

                if (isError)
                {
                    // As elsewhere, the redirect sits outside the try so its ThreadAbortException
                    // is not caught as an error.
                    Response.Redirect("~/Issues");
                }

                // Rebinding returns the list to display mode with the saved values.
                this.AllUserList();
            }
        }

        /// <summary>
        /// A non-numeric selection, such as an empty placeholder item, shows LblMsg with its
        /// current text and disables the dropdown. A numeric one binds that level's modules.
        /// </summary>
        protected void DdlExistUserLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            long val;
            if (!long.TryParse(DdlExistUserLevel.SelectedValue, out val))
            {
                LblMsg.Visible = true;
                DdlExistUserLevel.Enabled = false;
            }
            else
            {
                this.BindUserModule(DdlExistUserLevel.SelectedValue);
            }
        }

        #endregion
    }
}
