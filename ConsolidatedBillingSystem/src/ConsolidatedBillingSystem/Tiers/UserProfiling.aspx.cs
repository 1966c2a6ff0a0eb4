/*
 * Provides the admin page that creates a user account and grants it module permissions. A
 * signed-in session is required. The dropdowns cascade: institution loads ministries, ministry
 * loads user levels, and the chosen level loads the module list. Saving validates the choices,
 * inserts the user through UsersInformationService with a new VCode, encoded password and
 * activation Guid, then stores one permission row per selected module. It then mails an activation
 * link built from the Guid. Each handler logs failures to the SQL "Logs" table and redirects to
 * ~/Issues after its try/catch.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net.Mail;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Common;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Serilog;
using Serilog.Events;
using Serilog.Sinks.MSSqlServer;
using Logger = Serilog.Core.Logger;
using System.Text;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class UserProfiling : Page
    {
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        SqlCommand _cmd;
        String _str;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first GET checks the session and fills the institution list; postbacks keep
            // the dropdown items in view state.
            if (!IsPostBack)
            {
                // Convert.ToString of a missing session entry gives an empty string, so an absent
                // UserName also redirects.
                if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
                {
                    Response.Redirect("~/AccessDenied");
                    return;
                }

                txtUserName.Focus();

                // Institutions are loaded first; ministries depend on this selection through
                // DdlInstitu_SelectedIndexChanged.
                InstitutionLoad();
                PhRoleSelected.Visible = false;
            }
        }

        private void InstitutionLoad()
        {
            var hasError = false;
            try
            {
                Institution obj = new Institution();
                var service = new InstitutionServices();
                List<Institution> lstInstitution = service.Institution_List(obj);
                DdlInstitu.DataSource = lstInstitution;
                DdlInstitu.DataTextField = "StateName";
                DdlInstitu.DataValueField = "InstitutionCode";
                DdlInstitu.DataBind();
                // The placeholder has value "0", which Saveagencyadmin treats as no choice.
                DdlInstitu.Items.Insert(0, new ListItem("-- Select State --", "0"));

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // A new Serilog logger writing to the "Logs" table is built for each failure.
                var  log = new LoggerConfiguration()
                            .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose).CreateLogger();
                log.Fatal("Method: InstitutionLoad thrown an error | Page: UserProfiling.aspx - " + ex.Message);
                hasError = true;
            }

            // The redirect sits outside the try so that the exception Response.Redirect uses to
            // end the request is not caught by the catch (Exception) above.
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }

        protected void DdlInstitu_SelectedIndexChanged(object sender, EventArgs e)
        {
            var hasError = false;
            try
            {
                // The placeholder value "0" parses, so choosing it requests ministries for
                // institution code 0; the message appears only for non-numeric values.
                var convert = int.TryParse(DdlInstitu.SelectedValue, out var getInstitutionCode);
                if (!convert)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please select an institution";
                    ClientScript.RegisterStartupScript(GetType(),
                        "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    return;
                }

                // The ministry query is filtered by the selected institution code.
                var ministry = new Ministry { InstitutionCode = getInstitutionCode };
                var service = new MinistryService();
                var lstMinistry = service.tblMinistry_List(ministry);
                DdlMin.DataSource = lstMinistry;
                DdlMin.DataTextField = "MinName";
                DdlMin.DataValueField = "MinID";
                DdlMin.DataBind();
                DdlMin.Items.Insert(0, new ListItem("-- Select Ministry Name --", "0"));

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose).CreateLogger();
                log.Fatal("Method: DdlInstitu_SelectedIndexChanged thrown an error | Page: UserProfiling.aspx - " + exception.Message);
                hasError = true;
            }

            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }


        private void Saveagencyadmin()
        {
            var hasError = false;
            try
            {
                var convInstitution = int.TryParse(DdlInstitu.SelectedValue, out var getInstitutionCode);
                // The checks run in order: institution, ministry, role, then text fields; each
                // failure shows a message and returns before anything is saved.
                if (!convInstitution || getInstitutionCode == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please select an institution";
                    return;
                }
                var convMin = int.TryParse(DdlMin.SelectedValue, out var getMinistryCode);
                // A failed TryParse also leaves the out value at 0, so this single check covers
                // both a bad value and the placeholder.
                if (getMinistryCode == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please select a Ministry";
                    return;
                }

                var convUser = int.TryParse(DdlUserLevel.SelectedValue, out var getUserlevel);
                if (!convUser || getUserlevel == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please select User Role";
                    return;
                }

                // checking for null fields
                if (string.IsNullOrEmpty(txtUserName.Text) || string.IsNullOrEmpty(TxtFName.Text) || string.IsNullOrEmpty(TxtLastName.Text) || string.IsNullOrEmpty(TxtOdaName.Text))
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please ensure all neccesaries fields are filled ";
                    return;
                }

                //Generate Unique password
                var uniquePass = HashPasswordHelper.GeneratePassword(10);
                // encrypt unique password with user password
                var encodepassword = HashPasswordHelper.EncodePassword(LblPwdHardCode.Text.ToLower(), uniquePass);

                // ToTitleCase leaves all-caps words unchanged, so the text is lowercased first:
                // "NEW STATE" becomes "new state" and then "New State".
                var getStateName = DdlInstitu.SelectedItem.Text.ToLowerInvariant();
                var generateUniqueId = Guid.NewGuid();
                var getNewEncodePassword = encodepassword;

                // The initial password comes from LblPwdHardCode's text, lowercased and encoded
                // with a fresh 10-character VCode that is saved alongside it; the activation page
                // encodes the old password with the same VCode. The new Guid is the ActivationCode
                // the mailed link carries.
                var usInfo = new UsersInformation
                {
                    UserName = txtUserName.Text.Trim().ToLower(),
                    Password = getNewEncodePassword,
                    VCode = uniquePass,
                    ActivationCode = generateUniqueId,
                    MinId = getMinistryCode,
                    MinName = DdlMin.SelectedItem.Text,
                    FirstName = TxtFName.Text.Trim(),
                    LastName = TxtLastName.Text.Trim(),
                    OtherNames = TxtOdaName.Text.Trim(),
                    InstitutionCode = getInstitutionCode,
                    UserLevelId = getUserlevel,
                    StateName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(getStateName),
                    CreatedBy = Convert.ToString(Session["UserName"]), // Get Admin Username
                    CreatedById = Convert.ToInt32(Session["UserID"]), // Get Admin UserID
                };


                var service = new UsersInformationService();
                var result = service.UsersInformation_InsertAgencyAdmin(usInfo);

                // result.Return is used as the new user's id for the permission rows below.
                if (result != null && result.Status)
                {
                    // Save to the [UserLevelPermission] table
                    foreach (ListItem item in UserModules.Items)
                    {
                        // One stored procedure call per selected item, so selecting three modules
                        // writes three permission rows.
                        if (item.Selected)
                        {

                            SqlCommand cmd = new SqlCommand("[uspInsertIntoUserLevelPermission]") { CommandType = System.Data.CommandType.StoredProcedure };
                            cmd.Parameters.AddWithValue("@PanelID", Convert.ToInt32(item.Value));
                            cmd.Parameters.AddWithValue("@UserID", Convert.ToInt32(result.Return));
                            cmd.Parameters.AddWithValue("@UserLevelID", Convert.ToInt32(getUserlevel));
                            // The permission's institution code comes from the admin's session,
                            // not from the DdlInstitu selection used for the user record.
                            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                            cmd.Parameters.AddWithValue("@Createdby", Convert.ToString(Session["UserName"]));
                            cmd.Parameters.AddWithValue("@CreatedByID", Convert.ToInt32(Session["CreatedByID"]));
                            cmd.Parameters.Add("@ErrMsg", System.Data.SqlDbType.VarChar, 500);
                            cmd.Parameters["@ErrMsg"].Direction = System.Data.ParameterDirection.Output;
                            cmd.Parameters.Add("@ErrID", System.Data.SqlDbType.Int, 2);
                            cmd.Parameters["@ErrID"].Direction = System.Data.ParameterDirection.Output;
                            var rowsAffected = StoreProcedureHandler.ExecuteSqlCommand(cmd, Constants.Conn);
                            var stringresult = (string)cmd.Parameters["@ErrMsg"].Value;
                            // If the procedure leaves @ErrID null, Value is DBNull and this cast
                            // throws, sending control to the catch.
                            var intresult = (int)cmd.Parameters["@ErrID"].Value;

                            // A zero or negative ErrID shows the failure popup but does not stop
                            // the loop or the mail.
                            if (intresult <= 0)
                            {
                                LblMsg.Text = stringresult;
                                ClientScript.RegisterStartupScript(GetType(),
                                    "alert", "ShowPopupBad();", true);
                                lblBadMessage.Text = "User Created but unable to send activation mail, please contact administrator";
                            }
                        }
                    }

                    // Send email to user - for activation
                    SendActivationEmail();

                    txtUserName.Text = string.Empty;
                    LblPwdHardCode.Text = String.Empty;
                    TxtFName.Text = string.Empty;
                    TxtOdaName.Text = string.Empty;
                    TxtLastName.Text = string.Empty;
                    // The label is hidden, but its text is copied into LblGudMsg for the success
                    // popup.
                    LblMsg.Text = result.ErrMsg;
                    LblMsg.Visible = false;
                    // Rebinding resets the institution and role dropdowns to their placeholders
                    // for the next entry.
                    InstitutionLoad();
                    BindUserLevel();
                    LblMsg.ForeColor = Color.Red;
                    ClientScript.RegisterStartupScript(GetType(),
                    "alert", "ShowPopupGud();", true);
                    LblGudMsg.Text = LblMsg.Text;
                }
                else
                {
                    // On failure the form is reset the same way and the bad-result popup is shown.
                    txtUserName.Text = string.Empty;
                    LblPwdHardCode.Text = String.Empty;
                    TxtFName.Text = string.Empty;
                    TxtOdaName.Text = string.Empty;
                    TxtLastName.Text = string.Empty;
                    LblMsg.Text = usInfo.ErrMsg;
                    LblMsg.Visible = false;
                    LblMsg.ForeColor = Color.Red;
                    InstitutionLoad();
                    BindUserLevel();
                    ClientScript.RegisterStartupScript(GetType(),
                    "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose).CreateLogger();
                log.Fatal("Method: Saveagencyadmin thrown an error | Page: UserProfiling.aspx - " + ex.Message);
                hasError = true;
            }
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Called only from Saveagencyadmin after a successful insert, inside that method's try, so
        /// an exception thrown before this method's own try is logged and redirected by the caller.
        /// </summary>
        private void SendActivationEmail()
        {
           MessageClass messageClass = new MessageClass();
            bool hasError = false;
            //Get Admin Institution Code
            var getInstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);

            // Get ActivationCode
            SqlCommand cmd = new SqlCommand("[usp_RetrieveUser]") { CommandType = System.Data.CommandType.StoredProcedure };
            // The lookup uses the admin's session institution code and the lowercased user name,
            // matching the lowercasing applied when the user was saved.
            cmd.Parameters.AddWithValue("@InstitutionCode", getInstitutionCode);
            cmd.Parameters.AddWithValue("@UserName", txtUserName.Text.Trim().ToLower());
            // If no row comes back, Rows[0] below throws and the caller's catch handles it.
            var ds = DbUtils.SqlSelectDataSet(cmd);

            // The HTML template holds ##...## placeholders that are replaced one by one below.
            var mailtemp = Server.MapPath("~/Tiers/UserActivationMail.html");
            string mailbody = File.ReadAllText(mailtemp);
            var getdepartment = DdlMin.SelectedItem.Text.ToLowerInvariant();
            var toTitleministry = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(getdepartment);
            var username = ds.Tables[0].Rows[0]["UserName"].ToString().ToLower();
            var getstate = DdlInstitu.SelectedItem.Text.ToLowerInvariant();
            var toTitlestate = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(getstate);
            mailbody = mailbody.Replace("##MinistryName##", toTitleministry);
            mailbody = mailbody.Replace("##UserRole##", ds.Tables[0].Rows[0]["UserLevel"].ToString());
            mailbody = mailbody.Replace("##UserName##", username);
            mailbody = mailbody.Replace("##StateName##", toTitlestate);
            // The current URL's "UserProfile" segment is swapped for the activation page path, so
            // ".../UserProfile" becomes ".../Tiers/UserActivation.aspx?ActivationCode=<guid>"; a
            // URL without that segment is left unchanged.
            var activationLink = Request.Url.AbsoluteUri.Replace("UserProfile",
                  "Tiers/UserActivation.aspx?ActivationCode=" + ds.Tables[0].Rows[0]["ActivationCode"]);
            var activationstringbuilder = $"<a href='" + Server.HtmlEncode(activationLink) + "'>click here</a>.";
            // The anchor is inserted wrapped in single quotes.
            mailbody = mailbody.Replace("##ActivationLink##", "'" + activationstringbuilder + "'");

            // Get user email
            var userEmail = ds.Tables[0].Rows[0]["UserName"].ToString();
            // The recipient is the UserName column, and the sender is the same UserEmail setting
            // that also serves as the SMTP login.
            var adminEmail = ConfigurationManager.AppSettings["UserEmail"];

            // An empty user name skips sending without an error.
            if (string.IsNullOrWhiteSpace(userEmail))
                return;

            MailMessage mail = new MailMessage(adminEmail, userEmail)
            {
                Subject = "Account Activation",
                Body = mailbody,
                BodyEncoding = System.Text.Encoding.UTF8,
                IsBodyHtml = true
                
            };

            // Host, port, login and SSL all come from appSettings; a missing EnableSsl setting
            // converts to false.
            SmtpClient smtp = new SmtpClient(ConfigurationManager.AppSettings["Host"], Convert.ToInt32(ConfigurationManager.AppSettings["Port"]));
            var credentials = new System.Net.NetworkCredential(ConfigurationManager.AppSettings["UserEmail"], ConfigurationManager.AppSettings["Password"]);
            smtp.EnableSsl = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableSsl"]);
            smtp.Credentials = credentials;

            try
            {
                // The user name box is cleared only after a send succeeds.
                smtp.Send(mail);

                txtUserName.Text = string.Empty;
            }
            catch (Exception ex)
            {
                messageClass.StatusMessage = ex.Message;
                messageClass.StatusId = -1;
                hasError = true;
                // Handle the error
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose).CreateLogger();
                log.Fatal("Method:SendActivationEmail; Page:UserProfiling thrown an error - " + messageClass.StatusMessage);
            }
            // The redirect is kept outside the try for the same reason as the other handlers.
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Runs when the user name box changes, and asks usp_CreateUsersCheck whether the name can
        /// be used for the admin's institution.
        /// </summary>
        protected void txtUserName_TextChanged(object sender, EventArgs e)
        {
            MessageClass messageClass = new MessageClass();
            bool hasError = false;

            try
            {
                // check for username
                DbConnection.OpenConnection();
                int getInstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                SqlCommand cmd = new SqlCommand("[usp_CreateUsersCheck]", DbConnection.Con) { CommandType = System.Data.CommandType.StoredProcedure };
                cmd.Parameters.AddWithValue("@InstitutionCode", getInstitutionCode);
                cmd.Parameters.AddWithValue("@UserName", txtUserName.Text);
                cmd.Parameters.Add("@ErrMsg", System.Data.SqlDbType.VarChar, 500);
                cmd.Parameters["@ErrMsg"].Direction = System.Data.ParameterDirection.Output;
                cmd.Parameters.Add("@ErrID", System.Data.SqlDbType.Int, 2);
                cmd.Parameters["@ErrID"].Direction = System.Data.ParameterDirection.Output;
                // Output parameters @ErrMsg and @ErrID carry the result back rather than a result
                // set.
                var rowsAffected = StoreProcedureHandler.ExecuteSqlCommand(cmd, Constants.Conn);

                var stringresult = (string)cmd.Parameters["@ErrMsg"].Value;
                var intresult = (int)cmd.Parameters["@ErrID"].Value;
                LblMsg.Text = stringresult; 

                Console.WriteLine(rowsAffected);
                // A positive ErrID shows the procedure's message, refocuses the box and clears it
                // so a different name has to be entered.
                if (intresult > 0)
                {
                    messageClass.StatusId = 1;
                    messageClass.StatusMessage = stringresult;
                    LblMsg.Text = stringresult;
                    txtUserName.Focus();
                    txtUserName.Text = string.Empty;
                }
                else
                {
                    // Zero or negative keeps the name and leaves the box enabled.
                    txtUserName.Enabled = true;
                    messageClass.StatusId = -1;
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose).CreateLogger();
                log.Fatal("Method: txtUserName_TextChanged thrown an error | Page: UserProfiling.aspx - " + exception.Message);
                hasError = true;
            }
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }

        protected void BtnSubPayment_Click(object sender, EventArgs e)
        {
            Saveagencyadmin();
        }
        /// <summary>
        /// Fills the role list from the admin's own institution and level, passed as strings from
        /// session.
        /// </summary>
        private void BindUserLevel()
        {
            var hasError = false;
            try
            {
                // Get user levels
                SqlCommand cmd = new SqlCommand("[BindSystemUserLevel]") { CommandType = System.Data.CommandType.StoredProcedure };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@UserLevelID", Convert.ToString(Session["UserLevelID"]));
                var ds = DbUtils.SqlSelectDataSet(cmd);
                
                DdlUserLevel.DataSource =  ds;
                DdlUserLevel.DataTextField = "UserLevel";
                DdlUserLevel.DataValueField = "UserLevelID";
                DdlUserLevel.DataBind();
                // The "0" placeholder is what Saveagencyadmin rejects as no role.
                DdlUserLevel.Items.Insert(0, new ListItem("-- Select User Level --", "0"));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose).CreateLogger();
                log.Fatal("Method: BindUserLevel thrown an error | Page: UserProfiling.aspx - " + ex.Message);
                hasError = true;
            }
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }

        private void BindUserModule()
        {
            var hasError = false;
            try
            {
                // Convert.ToInt32 throws on a non-numeric value, which the catch turns into a log
                // entry and a redirect.
                string SelectedUserlevel = DdlUserLevel.SelectedValue;
                //  User is harmonized Admin
                if (Convert.ToInt32(SelectedUserlevel) == Convert.ToInt32(Global.Configs.HarmonizedAdmin))
                {
                    // Get Harmonized Modules
                    SqlCommand cmd = new SqlCommand("[BindHarmonizedUserModule]") { CommandType = System.Data.CommandType.StoredProcedure };
                    cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                    var ds = DbUtils.SqlSelectDataSet(cmd);
                   
                    // Both branches bind the same columns, Description as text and PanelID as
                    // value; PanelID is what Saveagencyadmin stores per selected item.
                    UserModules.DataSource = ds;
                    UserModules.DataTextField = "Description";
                    UserModules.DataValueField = "PanelID";
                    UserModules.DataBind();
                    UserModules.Items.Insert(0, new ListItem("-- Select Module --", "0"));
                }
                else if (Convert.ToInt32(SelectedUserlevel) == Convert.ToInt32(Global.Configs.AgencyAdmin))
                {
                    // Get Agency Modules
                    SqlCommand cmd = new SqlCommand("[BindAgencyUserModule]") { CommandType = System.Data.CommandType.StoredProcedure };
                    cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                    var ds = DbUtils.SqlSelectDataSet(cmd);
                    UserModules.DataSource = ds;
                    UserModules.DataTextField = "Description";
                    UserModules.DataValueField = "PanelID";
                    UserModules.DataBind();
                    UserModules.Items.Insert(0, new ListItem("-- Select Module --", "0"));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose).CreateLogger();
                log.Fatal("Method: BindUserModule thrown an error | Page: UserProfiling.aspx - " + ex.Message);
                hasError = true;
            }
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }
        }

        private void BindAssessmentType()
        {
            // Get assessment types
            SqlCommand cmd = new SqlCommand("[BindAssessmentType]") { CommandType = System.Data.CommandType.StoredProcedure };
            var ds = DbUtils.SqlSelectDataSet(cmd);
        }

        /// <summary>
        /// Choosing a ministry reloads the role list.
        /// </summary>
        protected void DdlMin_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindUserLevel();
        }

        private void DisplaySelectedItems()
        {
            // The label text is reset before the loop, so each click rebuilds the list rather than
            // appending to the previous one.
            lblSelectedTech.Text = "You have Seleceted The Following Roles: ";

            foreach (ListItem tech in UserModules.Items)
            {
                if (tech.Selected)
                {
                    lblSelectedTech.Text += "<li>" + tech.Text + "</li>";
                }
            }
            // Shows the summary until the user level changes, which hides it again.
            PhRoleSelected.Visible = true;
        }

        protected void BtnDisplayItem_OnClick(object sender, EventArgs e)
        {
            DisplaySelectedItems();
        }

        protected void DdlUserLevel_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Modules are rebound for the new level and the summary is hidden, since earlier
            // selections no longer apply.
            BindUserModule();
            PhRoleSelected.Visible = false;
        }
    }
}
