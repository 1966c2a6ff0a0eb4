/*
 * Handles the activation link that a new user receives by mail. On the first GET only, Geturl maps
 * the request's domain to an institution code and puts it in a label, and Validateactivation looks
 * up the user by the ActivationCode query value. It then fills hidden labels with the user id,
 * user name and stored VCode, or disables the form if the account is already active. Those labels
 * keep their text in view state across the Save postback. UpdateUser later re-encodes the
 * passwords with that VCode and sends them, with the institution code, to the Update_UserInfo
 * procedure.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Web;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Serilog;
using Serilog.Sinks.MSSqlServer;
using Logger = Serilog.Core.Logger;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class UserActivation : System.Web.UI.Page
    {
        /// <summary>
        /// Page-level connection used only by Validateactivation, which opens it and must close it
        /// on every path, including before its redirect.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        SqlCommand _cmd;
        String _str;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Lookup and label filling run once; on the Save postback the labels already hold the
            // user id, VCode and institution code from view state.
            if (IsPostBack == true)
                return;
            Geturl();
            // A missing or empty query value becomes the all-zero Guid string, so the lookup in
            // Validateactivation runs with a well-formed value.
            var activationCode = string.IsNullOrEmpty(Request.QueryString["ActivationCode"])
                ? Guid.Empty.ToString()
                : Request.QueryString["ActivationCode"];

            if (activationCode == null)
            {
                Response.Redirect("~/Default.aspx");
            }
            else
            {
                Validateactivation();
                PhEnterOldPassword.Visible = false;
            }
        }
        private static string GetDomainNameFromRequest(HttpRequest request)
        {
            // Keeps the last label plus a one-to-three character suffix, with an optional second
            // such suffix, anchored at the end of the host: "app.example.gov.ng" yields
            // "example.gov.ng" and "app.example.com" yields "example.com".
            var match = Regex.Match(request.Url.Host, @"([^.]+\.[^.]{1,3}(\.[^.]{1,3})?)$");
            // A host with no dot, so no match, gives null; Geturl then skips the lookup.
            var domainname = match.Groups[1].Success ? match.Groups[1].Value : null;
            return domainname;
        }

        /// <summary>
        /// Authority includes the port, so "localhost:44300" also counts as local.
        /// </summary>
        private static bool IsLocal => HttpContext.Current.Request.Url.Authority.Contains("localhost");

        private void Geturl()
        {
            // When local, LblgeturlInstcode is left as it is, and the institution-based image
            // paths and UpdateUser read its unchanged text.
            if (IsLocal)
                return;

            var myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
            var myCommand = new SqlCommand();
            if (myConnection.State == 0)
            {
                myConnection.Open();
            }

            // The connection is opened before the domain check, so the early return has to close
            // it.
            var getDomainName = GetDomainNameFromRequest(Request);
            if (string.IsNullOrWhiteSpace(getDomainName))
            {
                myConnection.Close();
                return;
            }

            // The stored procedure is expected to return a row with an InstitutionCode column for
            // a known domain.
            myCommand = new SqlCommand("usp_StateUrl_Compare", myConnection) { CommandType = System.Data.CommandType.StoredProcedure };
            myCommand.Parameters.Add("@StateUrlName", System.Data.SqlDbType.VarChar).Value = getDomainName;

            var myReader = myCommand.ExecuteReader();
            // Read moves to the first row; HasRows guards the column access when the domain
            // matched nothing.
            myReader.Read();
            if (myReader.HasRows)
            {
                LblgeturlInstcode.Text = myReader["InstitutionCode"].ToString();
            }
            myConnection.Close();
        }

        // Validate activation code
        private void Validateactivation()
        {
            // Opened here and closed either just before the redirect or at the end of the method.
            _con.Open();

            string activationCode = string.IsNullOrEmpty(Request.QueryString["ActivationCode"])
                ? Guid.Empty.ToString()
                : Request.QueryString["ActivationCode"];

            // The parameterized query returns the user row whose ActivationCode equals the value
            // from the link, which is the Guid that UserProfiling stores when it creates the user.
            _str = "SELECT * FROM UsersInformation where  ActivationCode = @ActivationCode";
            _cmd = new SqlCommand(_str, _con);
            _cmd.Parameters.AddWithValue("@ActivationCode", activationCode);
            var dr = _cmd.ExecuteReader();
            dr.Read();
            //check record
            if (dr.HasRows)
            {
                // These labels carry the row into the Save postback: the user id for the update
                // and VCode as the key for encoding the old password.
                LlbUserID.Text = dr["UserID"].ToString();
                TxtUsernames.Text = dr["UserName"].ToString();
                Lbloldpass.Text = dr["VCode"].ToString();
                // A bit column becomes "True" or "False" through ToString, so the string compare
                // is exact.
                var isaccountactivated = dr["IsAccountActivated"].ToString();
                if (isaccountactivated == "True")
                {
                    var str = "Account activated previously.";
                    ClientScript.RegisterStartupScript(GetType(),
                        "alert", "alert('" + str + "');", true);

                    // Pop up message     
                    LblMsg.Text = str;
                    // display message     
                    LblMsg.Visible = true;
                    // Invisible panel button     
                    PanelActiveUser.Enabled = false;
                    // Together with the disabled panel, this stops a second activation from the
                    // same link.
                    BtnSave.Enabled = false;
                    BtnReset.EnableViewState = false;
                }

            }
            else
            {
                // No record  
                var str = "Invalid Password, Activation Unsuccessful.";
                // Binding popup message
                ClientScript.RegisterStartupScript(GetType(),
                "alert", "alert('" + str + "');", true);
                // Redirect to default page
                _con.Close();
                // Response.Redirect ends the request here, so the connection is closed first,
                // because the Close call after the if/else is not reached.
                Response.Redirect("Default.aspx");
            }
            _con.Close();
        }

        // Update User  
        private void UpdateUser()
        {
            var error = string.Empty;
            Txtoldpwd.Text = "password";
            var getOldpassword = Txtoldpwd.Text;
            var getpassword = txtPassword.Text;

            // The old password is encoded with the VCode read in Validateactivation, the same way
            // UserProfiling encoded the initial password, so the stored procedure can compare the
            // two.
            var encodeoldpassword = HashPasswordHelper.EncodePassword(getOldpassword, Lbloldpass.Text);
            //Generate Unique password
            var vcode = HashPasswordHelper.GeneratePassword(10);
            // encrypt unique pasword with user password
            var encodepassword = HashPasswordHelper.EncodePassword(getpassword, vcode);

            var connectionstring = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            using (var connect = new SqlConnection(connectionstring))
            {
                int result;
                using (var command = new SqlCommand("Update_UserInfo"))
                {
                    using (var adapter = new SqlDataAdapter())
                    {
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                        command.Parameters.AddWithValue("@Password", encodepassword);
                        command.Parameters.AddWithValue("@OldPassword", encodeoldpassword);
                        command.Parameters.AddWithValue("@UserID", LlbUserID.Text);
                        command.Parameters.AddWithValue("@NewVCode", vcode);
                        // An empty institution label makes Convert.ToInt32 throw FormatException
                        // before the command runs.
                        command.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(LblgeturlInstcode.Text));

                        command.Connection = connect;
                        connect.Open();
                        // ExecuteScalar returns the first column of the first row; with no rows it
                        // returns null, which Convert.ToInt32 turns into 0, so that case takes the
                        // success branch.
                        result = Convert.ToInt32(command.ExecuteScalar());
                        connect.Close();
                    }
                }

                // check for any error message
                var errorMessage = string.Empty;

                // Only -1 is treated as a password mismatch; any other value is reported as a
                // successful activation.
                if (result == -1)
                {
                    // Invalid Password
                    LblMsg.Text = "Invalid Password! Activation Unsuccessful, please try again";
                    // display message     
                    LblMsg.Visible = true;
                    PanelActiveUser.Enabled = true;
                    // The inputs are cleared and the panel stays enabled so the user can try
                    // again.
                    TxtUsernames.Text = string.Empty;
                    txtPassword.Text = string.Empty;
                    txtveripassword.Text = string.Empty;
                }
                else
                {
                    // Activation successful
                    LblMsg.Text = "Activation successful.";
                    // display message     
                    LblMsg.Visible = true;

                    //Panel Active User     
                    PanelActiveUser.Enabled = false;
                    BtnSave.Enabled = false;
                }
            }
        }

        protected string InslogintImg
        {
            get
            {
                // For institution code 12 this gives "~/assets/global/img/loginimage/12/logo.png";
                // with an empty label the segment collapses to "loginimage//logo.png".
                string InslogImg = "~/assets/global/img/loginimage/" + LblgeturlInstcode.Text + "/logo.png";
                // Reading the property also stores the path in session under "path", so every read
                // writes it.
                Session["path"] = InslogImg;
                return InslogImg;
            }
        }

        protected string InstImgIco
        {
            get
            {
                // The path is built from the same label as the logo, so the lookup in Geturl
                // decides both images.
                string InsIco = "~/InstitutionImages/" + LblgeturlInstcode.Text + "/favicon.ico";
                return InsIco;
            }
        }

        /// <summary>
        /// Runs on postback, after Page_Load has returned early, so UpdateUser depends on the label
        /// values from view state.
        /// </summary>
        protected void BtnSave_OnClick(object sender, EventArgs e)
        {
            UpdateUser();
        }
    }
}
