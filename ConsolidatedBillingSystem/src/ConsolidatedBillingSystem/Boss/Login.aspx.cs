/*
 * Runs a login page that finds the user's institution and checks their credentials against stored
 * procedures. On the first load it clears the session, fills the state dropdown, and tries to
 * match the request's domain to an institution code. If the domain matches, the code goes into a
 * hidden label and the state picker is hidden. On submit, the picker's visibility chooses between
 * taking the institution from the dropdown or from that label. Both branches verify the salted
 * password hash, fill the session and hand off to Calpassexpiring. Calpassexpiring redirects based
 * on how many days have passed since the account's enabled date. Failures and key steps are
 * written to the dbo.Logs table through Serilog's MSSqlServer sink.
 */
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using Zaldetor.DataAccess.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using Serilog.Debugging;
using Serilog.Sinks.MSSqlServer;

namespace ConsolidatedBillingSystem.Boss
{
    public partial class Volt : Page
    {
        /// <summary>
        /// Exposes the shared connection string that the logger sinks below write through.
        /// </summary>
        public static string Conn => Constants.Conn;
        /// <summary>
        /// Reads the "conStr" entry when the page object is built. If that entry is missing from
        /// configuration, the indexer returns null and reading ConnectionString throws.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        private SqlCommand _cmd;
        private string _str;

        /// <summary>
        /// The first GET order matters: the dropdown is bound before Geturl decides whether it is
        /// shown. Postbacks skip the whole block.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Ends any session left from an earlier login, so opening the login page always
                // starts logged out.
                Session.Abandon();
                BindData();
                LblMsg.Visible = false;
                Geturl();
                txtUsername.ForeColor = System.Drawing.Color.Black;
                txtpassword.ForeColor = System.Drawing.Color.Black;
            }
        }


        /// <summary>
        /// Gets the name of the domain from the request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        private static string GetDomainNameFromRequest(HttpRequest request)
        {
            // Keeps the last label that is followed by one or two short labels of one to three
            // characters at the end of the host. For example, host "x.abcd.ef.gh" yields
            // "abcd.ef.gh". Host "x.abcd.efgh" yields no match, because the last label has four
            // characters.
            var match = Regex.Match(request.Url.Host, @"([^.]+\.[^.]{1,3}(\.[^.]{1,3})?)$");
            var value = match.Groups[1].Success ? match.Groups[1].Value : null;
            return value;
        }

        /// <summary>
        /// Compares the authority, which includes the port, so "localhost:5000" also counts as
        /// local.
        /// </summary>
        private static bool IsLocal => HttpContext.Current.Request.Url.Authority.Contains("localhost");
        private void Geturl()
        {
            try
            {
                // Local runs skip the domain lookup and leave the state picker at the visibility
                // the markup gives it.
                if (IsLocal)
                {
                    return;
                }
                var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
                SqlCommand cmd = new SqlCommand();

                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
                var hostUrlName = GetDomainNameFromRequest(Request);
                // A host that produced no match leaves the picker as it is, so the user has to
                // choose a state.
                if (string.IsNullOrWhiteSpace(hostUrlName))
                {
                    conn.Close();
                    return;
                }
                // The stored procedure is given only the trimmed domain from
                // GetDomainNameFromRequest, not the full host.
                cmd = new SqlCommand("usp_StateUrl_Compare", conn)
                {
                    CommandType = CommandType.StoredProcedure
                };
                       
                cmd.Parameters.Add("@StateUrlName", SqlDbType.VarChar).Value = hostUrlName;
                var rd = cmd.ExecuteReader();

                // Only the first returned row is used.
                rd.Read();

                // A match stores the institution code, which LoginNotvisible and the two image
                // paths read later. Hiding the placeholder is what routes Btnlogin_Click to
                // LoginNotvisible.
                if (rd.HasRows)
                {
                    LblgeturlInstcode.Text = rd["InstitutionCode"].ToString();
                    PlaceHolderState.Visible = false;
                }
                else
                {
                    PlaceHolderState.Visible = true;
                }
                conn.Close();

            }
            catch (Exception ex)
            {
                string Mesg = ex.Output();
                // A new SQL-backed logger is built for each failure. The exception is logged and
                // the page carries on rendering.
                var barcodeLog = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", schemaName: @"dbo")
                    .CreateLogger();
                barcodeLog.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {Mesg}");
            }
        }

        /// <summary>
        /// Loads the institution list through the service and binds StateName as each item's text
        /// and InstitutionCode as its value.
        /// </summary>
        private void BindData()
        {
            try
            {
                var localGovernment = new Institution();
                var campaign = new InstitutionServices();

                var inst = campaign.Institution_List(localGovernment);

                DdlSateName.DataSource = inst;
                DdlSateName.DataTextField = "StateName";
                DdlSateName.DataValueField = "InstitutionCode";
                DdlSateName.DataBind();
                // This first item is created from text only, so its value equals its text. That
                // makes int.TryParse in Loginvisble fail when no real state is chosen.
                DdlSateName.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-- Select State --"));
            }
            catch (Exception x)
            {
                var codeErrorLineNo = x.StackTrace.Substring(x.StackTrace.Length - 8, 8);
                var errorType = x.GetType().Name.ToString();
                var exceptionType = x.GetType().ToString();
                var errorMsg = x.Message.ToString();
                var urlPage = HttpContext.Current.Request.Url.ToString();
                var errorMethodName = nameof(BindData);
                // Joins method name, line text, type names, message and URL into one string for
                // the log entry below.
                var emialBody = "Method Name:  "
                                + errorMethodName + "\t\n | Error Line No : "
                                + codeErrorLineNo + "\t\n | Error Message : "
                                + errorType + "\t\n |\t\n  Exception Type : "
                                + exceptionType + "\t\n | Error Details : "
                                + errorMsg + "\t\n | Error Page Url : "
                                + urlPage + "";

                Console.WriteLine(x.Message);

                var barcodeLog = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", schemaName: @"dbo")
                    .CreateLogger();
                barcodeLog.Fatal($"An Exception Error as occurred in an Application Url (" + urlPage + ") with the following details : - " + emialBody + "");
            }
        }
        /// <summary>
        /// Blank fields stop here, before any database call. Otherwise the branch depends on the
        /// placeholder visibility that Geturl set on the first load.
        /// </summary>
        protected void Btnlogin_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtUsername.Text) || string.IsNullOrWhiteSpace(txtpassword.Text))
            {
                LblMsg.Text = "Please fill both the UserName and Password field";
                LblMsg.ForeColor = System.Drawing.Color.Red;
                LblMsg.Visible = true;
                return;
            }
            if (PlaceHolderState.Visible)
            {
                Loginvisble();
            }
            else
            {
                LoginNotvisible();
            }


        }

        /// <summary>
        /// Used when the host did not resolve to an institution, so the institution code comes from
        /// the state the user picked in the dropdown.
        /// </summary>
        private void Loginvisble()
        {
            var hashedPassword = SecurePasswordHasher.Hash(txtpassword.Text);
            var baseUrl = Global.Configs.Icmaurl;

            var organisationId = Hash512Helper.GetDigitRandomNumbers();
            var randomKey = Global.Configs.PaydirectPrefix + organisationId +
                            Global.Configs.SecretKey;

            var signature =
                Hash512Helper.GenerateSha512String(
                    "MERCHANT_REF_PLACEHOLDERhttp://merchant.example/response/MAC_KEY_PLACEHOLDER");


            var valid = SecurePasswordHasher.Verify(txtpassword.Text, hashedPassword);



            bool isInteger;
            // The placeholder item, or any other non-numeric value, fails the parse and stops the
            // login with a message.
            var selectedinstCode = int.TryParse(DdlSateName.SelectedValue, out var intValue);
            isInteger = selectedinstCode;
            if (isInteger == false)
            {
                LblMsg.Visible = true;
                LblMsg.Text = @"Please select a valid state.";
                LblMsg.ForeColor = System.Drawing.Color.Red;
                return;
            }
            // The user name is trimmed and lowercased here, and compared in the same form further
            // down. For example, "Admin " becomes "admin".
            var usersabo = new UsersInformation
            {
                InstitutionCode = intValue,
                UserName = txtUsername.Text.Trim().ToLower()
            };

            var userinfototest = new UsersInformationService();
            // Returns the stored user record: VCode is used as the salt and Password as the stored
            // hash. A null result or a false Status goes to the error display at the end of the
            // method.
            var checkthisinfo = userinfototest.LoginHarsh(usersabo);

            if (checkthisinfo != null && checkthisinfo.Status)
            {
                var salt = checkthisinfo.VCode;
                var name = checkthisinfo.UserName;
                Session["UserName"] = checkthisinfo.UserName;
                var vcode = checkthisinfo.UserName;
                var password = checkthisinfo.Password;
                var ministryCode = checkthisinfo.InstitutionCode;
                var hashPassword = HashPasswordHelper.EncodePassword(txtpassword.Text, salt);
                // An account with no salt is sent to reset its password before any hash
                // comparison, with the user name left in session. Response.Redirect with one
                // argument ends the response.
                if (salt == null)
                {
                    Session["Expiremsg"] = "For security reasons, Please change your password.";
                    Session["UserName"] = vcode;
                    Response.Redirect("~/ResetPass");
                    return;
                }
                // Access needs the returned user name to equal the normalized input and
                // EncodePassword(input, salt) to match the stored hash exactly.
                if (vcode == null || vcode != txtUsername.Text.Trim().ToLower() || password == null || hashPassword != password)
                {
                    LblMsg.Text = @"Unauthorized User, contact the administrator.";
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    LblMsg.Visible = true;
                    return;
                }

                // Set to true only when the second service call throws; the user is then sent to
                // the Issues page.
                var recordExist = false;

                try
                {
                    var hasPassword = HashPasswordHelper.EncodePassword(txtpassword.Text, salt);
                    var usrstring = new UsersInformation
                    {
                        InstitutionCode = intValue,
                        UserName = txtUsername.Text.Trim().ToLower(),
                        Password = hasPassword,
                        CreatedDate = DateTime.Now
                    };

                    var userService = new UsersInformationService();
                    // A second call with the salted hash and the current time confirms access and
                    // returns the profile used to fill the session.
                    var personnel = userService.LoginAccessAccount(usrstring);

                    if (personnel != null && personnel.Status)
                    {
                        // These keys carry identity and institution settings to later pages. This
                        // branch does not set IsAccountActivated or AssessmentTypeId, unlike
                        // LoginNotvisible.
                        Session["UserName"] = personnel.UserName;
                        Session["FirstName"] = personnel.FirstName;
                        Session["LastName"] = personnel.LastName;
                        Session["UserID"] = personnel.UserId;
                        Session["MaxAppConstant"] = personnel.MaxAppConstant;
                        Session["Password"] = personnel.Password;
                        Session["MinID"] = personnel.MinId;
                        Session["UserLevelID"] = personnel.UserLevelId;
                        Session["MinName"] = personnel.MinName;
                        Session["InstitutionCode"] = personnel.InstitutionCode;
                        Session["StateName"] = personnel.StateName;
                        Session["CreatedByID"] = personnel.CreatedById;
                        Session["CreatedBy"] = personnel.CreatedBy;
                        Session["EnabledDate"] = personnel.EnabledDate;
                        Session["MinistryCode"] = personnel.MinistryCode;
                        Session["StateID"] = personnel.StateId;
                        Session["HarmonizedStatus"] = personnel.HarmonizedStatus;
                        Session["QuantityBase"] = personnel.QuantityBase;
                        Session["NonAssBaseSetUp"] = personnel.NonAssBaseSetUp;

                    }
                    else
                    {
                        // On rejection, both fields are cleared and the dropdown is refilled
                        // before the message is shown.
                        txtUsername.Text = string.Empty;
                        txtpassword.Text = string.Empty;
                        BindData();
                        // ErrMsg is shown only when a result came back; a null result leaves the
                        // label's earlier text.
                        if (personnel != null)
                        {
                            LblMsg.Text = personnel.ErrMsg;
                        }
                        LblMsg.ForeColor = System.Drawing.Color.Red;
                        LblMsg.Visible = true;
                        return;
                    }
                }

                catch (Exception x)
                {
                    string Mesg = x.Output();
                    var barcodeLog = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs", schemaName: @"dbo")
                        .CreateLogger();
                    barcodeLog.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {Mesg}");
                    recordExist = true;
                }


                if (recordExist)
                {
                    // Redirect ends the response, so Calpassexpiring is not reached after an
                    // exception.
                    Response.Redirect("~/Issues");
                }

                // A fully successful login always leaves the page through one of the redirects in
                // Calpassexpiring.
                Calpassexpiring();
                return;
            }
            // Reached when LoginHarsh returned null or a false Status.
            if (checkthisinfo != null)
            {
                LblMsg.Text = checkthisinfo.ErrMsg;
            }

            LblMsg.ForeColor = System.Drawing.Color.Red;
            LblMsg.Visible = true;
            return;

        }
        /// <summary>
        /// Used when Geturl matched the domain. The institution code is read back from the hidden
        /// label, and label text that is not an integer makes Convert.ToInt32 throw out of this
        /// method.
        /// </summary>
        private void LoginNotvisible()
        {
            var institution = Convert.ToInt32(-1);
            var users = new UsersInformation()
            {
                InstitutionCode = Convert.ToInt32(LblgeturlInstcode.Text),
                UserName = txtUsername.Text.Trim().ToLower(),
            };

            var userService = new UsersInformationService();
            // Same lookup as in Loginvisble. The verification steps below also check IsEnabled and
            // IsAccountActivated.
            var personnel = userService.LoginHarsh(users);

            if (personnel != null && personnel.Status)
            {
                var salt = personnel.VCode;
                var name = personnel.UserName;
                var vcode = personnel.UserName;
                var password = personnel.Password;
                var ministryCode = personnel.InstitutionCode;
                var hashPassword = HashPasswordHelper.EncodePassword(txtpassword.Text, salt);

                Session["UserName"] = vcode;
                // A missing salt forces a password reset before any comparison, as in Loginvisble.
                if (salt == null)
                {
                    Session["Expiremsg"] = "For security reasons, please change your password.";
                    Session["UserName"] = vcode;
                    Response.Redirect("~/ResetPass");
                    return;
                }
                if (vcode == null || vcode != txtUsername.Text.Trim().ToLower() || password == null || hashPassword != password)
                {
                    LblMsg.Text = @"Unauthorized User, contact the administrator.";
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    LblMsg.Visible = true;
                    return;
                }
                // Accounts that pass the password check but are not enabled are turned away before
                // the second service call.
                if (personnel.IsEnabled == false)
                {
                    LblMsg.Text = @"Account is yet to be enabled, please contact your Agency Administrator.";
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    LblMsg.Visible = true;
                    return;
                }

                var recordExist = false;
                try
                {
                    var hasPassword = HashPasswordHelper.EncodePassword(txtpassword.Text, salt);
                    var usrstring = new UsersInformation
                    {
                        InstitutionCode = ministryCode,
                        UserName = txtUsername.Text.Trim().ToLower(),
                        Password = hasPassword,
                        CreatedDate = DateTime.Now
                    };

                    var userService1 = new UsersInformationService();
                    var personnel1 = userService1.LoginAccessAccount(usrstring);

                    if (personnel1 != null && personnel1.Status)
                    {
                        // Only an activated account gets session values. Any other result clears
                        // the form and asks the user to activate.
                        if (personnel1.IsAccountActivated == true)
                        {
                            Session["UserName"] = personnel1.UserName;
                            Session["FirstName"] = personnel1.FirstName;
                            Session["LastName"] = personnel1.LastName;
                            Session["UserID"] = personnel1.UserId;
                            Session["MaxAppConstant"] = personnel1.MaxAppConstant;
                            Session["Password"] = personnel1.Password;
                            Session["MinID"] = personnel1.MinId;
                            Session["UserLevelID"] = personnel1.UserLevelId;
                            Session["MinName"] = personnel1.MinName;
                            Session["InstitutionCode"] = personnel1.InstitutionCode;
                            Session["StateName"] = personnel1.StateName;
                            Session["CreatedByID"] = personnel1.CreatedById;
                            Session["CreatedBy"] = personnel1.CreatedBy;
                            Session["EnabledDate"] = personnel1.EnabledDate;
                            Session["MinistryCode"] = personnel1.MinistryCode;
                            Session["StateID"] = personnel1.StateId;
                            Session["HarmonizedStatus"] = personnel1.HarmonizedStatus;
                            Session["IsAccountActivated"] = personnel1.IsAccountActivated;
                            Session["QuantityBase"] = personnel1.QuantityBase;
                            Session["NonAssBaseSetUp"] = personnel1.NonAssBaseSetUp;
                            // AssessmentTypeId and IsAccountActivated are stored only on this
                            // path.
                            Session["AssessmentTypeId"] = personnel1.AssessmentTypeId;

                            // The profile is logged as JSON with the Password and VCode properties
                            // removed, so neither the hash nor the salt reaches the Logs table.
                            var loggedResponse = JObject.FromObject(personnel1);
                            loggedResponse.Remove("Password");
                            loggedResponse.Remove("VCode");
                            var serializedResponse = loggedResponse.ToString(Formatting.None);
                            var myLog = new LoggerConfiguration()
                                .WriteTo.MSSqlServer(connectionString: Conn, tableName: "Logs",
                                    schemaName: @"dbo").CreateLogger();
                            myLog.Information("Login stored procedure response successful; User credentials found");
                            myLog.Information(serializedResponse);

                        }
                        else
                        {
                            var myLog = new LoggerConfiguration()
                                .WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs",
                                    schemaName: @"dbo").CreateLogger();
                            myLog.Information("Login stored procedure response successful; but User is yet to activate account");
                            txtUsername.Text = string.Empty;
                            txtpassword.Text = string.Empty;
                            BindData();
                            LblMsg.Text = @"Opps! Please activate your account to enable login.";
                            LblMsg.ForeColor = System.Drawing.Color.Red;
                            LblMsg.Visible = true;
                            return;
                        }

                    }
                    else
                    {
                        var myLog = new LoggerConfiguration()
                            .WriteTo.MSSqlServer(connectionString: Constants.Conn, tableName: "Logs",
                                schemaName: @"dbo").CreateLogger();
                        myLog.Error("Login stored procedure response isn't successful; User crendentials not found.");
                        txtUsername.Text = string.Empty;
                        txtpassword.Text = string.Empty;
                        BindData();
                        if (personnel1 != null)
                        {
                            LblMsg.Text = personnel1.ErrMsg;
                        }

                        LblMsg.Visible = true;
                    }
                }

                catch (Exception x)
                {
                    string Mesg = x.Output();
                    var barcodeLog = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs", schemaName: @"dbo")
                        .CreateLogger();
                    barcodeLog.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {Mesg}");
                    recordExist = true;
                }

                // An exception in the block above sends the user to the Issues page before the
                // expiry check.
                if (recordExist)
                {
                    Response.Redirect("~/Issues");
                }

                Calpassexpiring();
            }
            else
            {
                // LoginHarsh returned null or a false Status; its ErrMsg is shown when a result
                // exists.
                if (personnel != null)
                {
                    LblMsg.Text = personnel.ErrMsg;
                }
                LblMsg.ForeColor = System.Drawing.Color.Red;
                LblMsg.Visible = true;
            }
        }

        /// <summary>
        /// Passwords expire 30 days after EnabledDate. Session["displaymsg"] holds the days left.
        /// For example, 12.4 days rounds to 12 and leaves 18, then goes to StartPage. 29.6 days
        /// rounds to 30 and counts as expired.
        /// </summary>
        private void Calpassexpiring()
        {
            // A missing session value converts to an empty string, which fails the parse below and
            // is logged before the redirect to Loginn.
            var checkEnabledDate = Convert.ToString(Session["EnabledDate"]);
            DateTime log2;
            if (!DateTime.TryParse(checkEnabledDate, out log2))
            {
                var dateNullLog = new LoggerConfiguration().WriteTo
                    .MSSqlServer(Constants.Conn, "Logs", schemaName: @"dbo")
                    .CreateLogger();
                dateNullLog.Fatal($"Invalid expiring date check");
                Response.Redirect("~/Loginn");
            }
            else
            {
                var today = DateTime.Now;
                // The same string is parsed again under the same culture, so it gives the date
                // that TryParse accepted.
                var tod = today.Subtract(DateTime.Parse(checkEnabledDate));
                var test = DateTime.Now.Year.ToString();
                // Holds whole days, rounded to nearest, not years.
                var yearUsed = Math.Round(tod.TotalDays);


                var intValue = Convert.ToInt32(yearUsed);

                // Goes negative once an account is past 30 days. For example, 35 days gives -5.
                var displayNudge = 30 - intValue;

                Session["displaymsg"] = displayNudge;
                // Exactly 30 days counts as expired; this sends the user to the Change page
                // instead of StartPage.
                if (intValue >= 30)
                {
                    Session["Expiremsg"] = @"Sorry your password has expired, please reset your password.";
                    ClientScript.RegisterStartupScript(GetType(), "alert",
                    "alert('Sorry your password has expired, please reset your password.');", true);
                    var getLastusedAssessment = Session["UserName"].ToString();
                    Session["UserName"] = getLastusedAssessment;
                    var dateNullLog = new LoggerConfiguration().WriteTo
                  .MSSqlServer(Conn, "Logs", schemaName: @"dbo")
                  .CreateLogger();
                    dateNullLog.Information($"Login process successful but User password has expired; redirected to change password page.");
                    Response.Redirect("~/Change");
                }
                else
                {
                    Session["displaymsg"] = displayNudge;
                    var loginLog = new LoggerConfiguration().WriteTo
                 .MSSqlServer(Conn, "Logs", schemaName: @"dbo")
                 .CreateLogger();
                    loginLog.Information($"Login process successful; User logins into the app");
                    Response.Redirect("~/StartPage");
                }
            }

        }

        /// <summary>
        /// Builds the logo path from the institution code label and also stores it in
        /// Session["path"]. For example, code 12 gives
        /// "~/assets/global/img/loginimage/12/logo.png", and an empty label gives
        /// ".../loginimage//logo.png".
        /// </summary>
        protected string InslogintImg
        {
            get
            {
                var d = "~/assets/global/img/loginimage/" + LblgeturlInstcode.Text + "/logo.png";
                Session["path"] = d;
                return d;
            }
        }

        /// <summary>
        /// Builds the favicon path the same way from the institution code label, but does not store
        /// it in the session.
        /// </summary>
        protected string InstImgIco
        {
            get
            {
                var d = "~/InstitutionImages/" + LblgeturlInstcode.Text + "/favicon.ico";
                return d;
            }
        }
        protected void Button1_Click(object sender, EventArgs e)
        {

        }
    }
}
