/*
 * Asks a user whose session already holds a user name to enter the password again before going on.
 * Page_Load shows the session's user and institution in labels. On submit, LoginNotvisible looks
 * the account up with LoginHarsh to get its salt and stored hash, and compares that hash with the
 * salted hash of the typed password. It then calls LoginAccessAccount, whose result refills the
 * session. Calpassexpiring then reads the session's EnabledDate and sends the user to the start
 * page, or to the change-password page once the password is 30 or more days old.
 */
using System;
using System.Web;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class LockScren : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (string.IsNullOrEmpty(System.Convert.ToString(Session["UserName"])))
                {
                    Response.Redirect("~/AccessDenied");
                    return;
                }
                // The user name label is read back on submit as the account to check, so the
                // unlock always targets the user shown here.
                LblUsername.Text = System.Convert.ToString(Session["UserName"]);
                LblUsernames.Text = System.Convert.ToString(Session["FirstName"]);
                LblgeturlInstcode.Text = Session["InstitutionCode"].ToString();
            }
        }
        /// <summary>
        /// Builds the logo path from the session institution code; every read also stores that path
        /// in Session["path"].
        /// </summary>
        protected string InslogintImg
        {
            get
            {
                var rpath = string.Format("~/assets/global/img/loginimage/{0}/logo.png", Session["InstitutionCode"]);
                Session["path"] = rpath;
                return rpath;
            }
        }
        protected string InstImgIco
        {
            get
            {
                // Favicon path for the session institution, built the same way as the logo path
                // but not stored in session.
                var rpath = string.Format("~/InstitutionImages/{0}/favicon.ico", Session["InstitutionCode"]);
                return rpath;
            }
        }
        protected void Btnlogin_OnClick(object sender, EventArgs e)
        {
            // Both the user name label and the password box must hold non-whitespace text before
            // any lookup is made.
            if (string.IsNullOrWhiteSpace(LblUsername.Text) || string.IsNullOrWhiteSpace(txtpassword.Value))
            {
                LblMsg.Text = "Please fill both the UserName and Password field";
                LblMsg.ForeColor = System.Drawing.Color.Red;
                LblMsg.Visible = true;
            }
            else
            {
                LoginNotvisible();
            }
        }
        public void LoginNotvisible()
        {
            // The lookup sends only the institution code and the trimmed user name;
            // Convert.ToInt32 throws if the institution label is not numeric.
            var user = new UsersInformation()
            {
                InstitutionCode =
            Convert.ToInt32(LblgeturlInstcode.Text), UserName = LblUsername.Text.Trim()
            };

            var employeeRecordServices = new Zaldetor.AppService.Apps.UsersInformationService();

            var logins = employeeRecordServices.LoginHarsh(user);

            if (logins != null && logins.Status)
            {

                // VCode serves as the salt for hashing the typed password, both for the comparison
                // below and for the credential sent later.
                var salt = logins.VCode;
                var username = logins.UserName;
                var passwd = logins.Password;
                var institutioncode = logins.InstitutionCode;
                var oldpwd = HashPasswordHelper.EncodePassword(txtpassword.Value, salt);
                Session["UserName"] = username;
                // An account with no salt cannot be checked against a salted hash, so the user is
                // sent to reset the password instead.
                if (salt == null)
                {
                    Session["Expiremsg"] = "For security reasons, please change your password.";
                    Session["UserName"] = username;
                    Response.Redirect("~/ResetPass");
                    return;
                }
                // The name returned must equal the label text exactly, with case counted, and the
                // salted hash of the typed password must equal the stored hash; any mismatch only
                // shows a message.
                if (username == null || username != LblUsername.Text || passwd == null || oldpwd != passwd)
                {
                    LblMsg.Text = "Unauthorized User, contact the administrator.";
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    LblMsg.Visible = true;
                }
                else
                {
                    try
                    {
                        // The credential passed to LoginAccessAccount is this salted hash, never
                        // the typed password.
                        var vxPassword = HashPasswordHelper.EncodePassword(txtpassword.Value, salt);


                        var logincredentials = new UsersInformation()
                        {
                            InstitutionCode = institutioncode,
                            UserName = LblUsername.Text.Trim(),
                            Password = vxPassword,
                            CreatedDate = System.DateTime.Now
                        };

                        var employeeRecordServicess = new Zaldetor.AppService.Apps.UsersInformationService();

                        var loginsses = employeeRecordServicess.LoginAccessAccount(logincredentials);

                        // On success, every user field that other pages read from session is
                        // replaced with the values of the returned account.
                        if (loginsses != null && loginsses.Status)
                        {
                            Session["UserName"] = loginsses.UserName;
                            Session["FirstName"] = loginsses.FirstName;                            
                            Session["UserID"] = loginsses.UserId;
                            Session["MaxAppConstant"] = loginsses.MaxAppConstant;
                            Session["Password"] = loginsses.Password;
                            Session["MinID"] = loginsses.MinId;
                            Session["UserLevelID"] = loginsses.UserLevelId;
                            Session["MinName"] = loginsses.MinName;
                            Session["InstitutionCode"] = loginsses.InstitutionCode;
                            Session["StateName"] = loginsses.StateName;
                            Session["CreatedByID"] = loginsses.CreatedById;
                            Session["CreatedBy"] = loginsses.CreatedBy;
                            Session["EnabledDate"] = loginsses.EnabledDate;
                            Session["MinistryCode"] = loginsses.MinistryCode;
                            Session["StateID"] = loginsses.StateId;
                        }
                        else
                        {
                            txtpassword.Value = string.Empty;
                            if (loginsses != null)
                            {
                                LblMsg.Text = loginsses.ErrMsg;
                            }
                            LblMsg.Visible = true;
                            return;
                        }
                    }
                    catch (Exception exception)
                    {
                        System.Console.Write(exception.Message);
                        var logFiles = new CreateLogFiles();
                        logFiles.ErrorLog(Server.MapPath("Logs/ErrorLog"), exception.Message);
                        ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString());
                        Response.Redirect("~/Issues");
                        return;
                    }
                    // Reached only when verification finished without an exception; the failure
                    // branch above returns before this call.
                    Calpassexpiring();
                }
            }
            else
            {
                // Covers both a null lookup result and one whose Status is false; the service's
                // message is shown only when a result came back.
                if (logins != null)
                {
                    txtpassword.Value = string.Empty;
                    LblMsg.Text = logins.ErrMsg;
                }
                LblMsg.ForeColor = System.Drawing.Color.Red;
                LblMsg.Visible = true;
            }
        }

        #region ChangePassword
        /// <summary>
        /// Chooses the next page from the age of Session["EnabledDate"], rounded to whole days with
        /// Math.Round's round-half-to-even rule. For example, 12.5 days rounds to 12, stores 30 -
        /// 12 = 18 in Session["displaymsg"] and redirects to StartPage. At 30 or more days it sets
        /// Session["Expiremsg"], registers an alert and falls through to the Change redirect. An
        /// unparsable date also goes to Change.
        /// </summary>
        private void Calpassexpiring()
        {
            var password = System.Convert.ToString(Session["EnabledDate"]);
            if (!DateTime.TryParse(password, out DateTime dateValue))
            {
                Response.Redirect("~/Change");
                return;
            }

            // A future EnabledDate gives a negative day count, so setupnoOfdays rises above 30 and
            // the user still reaches StartPage.
            var timeSpan = DateTime.Now.Subtract(DateTime.Parse(password));
            var year = DateTime.Now.Year.ToString();
            var noOfdays1 = Math.Round(timeSpan.TotalDays);
            var noOfdays = System.Convert.ToInt32(noOfdays1);
            var setupnoOfdays = 30 - noOfdays;
            Session["displaymsg"] = setupnoOfdays;
            // Taken together, the two tests hold whenever noOfdays is 30 or more.
            if ((noOfdays >= 31 || noOfdays >= 30))
            {
                const string msg = "Sorry your password has expired, please reset your password.";
                Session["Expiremsg"] = "Sorry your password has expired, please reset your password.";
                ClientScript.RegisterStartupScript(this.GetType(), "alert", "alert('" + msg + "');", true);

            }
            else
            {
                Session["displaymsg"] = setupnoOfdays;
                // Response.Redirect with one argument ends the response, so the Change redirect
                // below runs only after the expired branch.
                Response.Redirect("~/StartPage");
            }
            Response.Redirect("~/Change");
        }
        #endregion ChangePassword
    }
}
