/*
 * Lets a user whose name is in session change their password on a page branded per institution. On
 * first load, Geturl maps the request's domain to an institution code. If no code is found, it
 * shows a state dropdown that BindData fills; the username comes from session. On submit,
 * Btnlogin_OnClick checks that the two new-password boxes match. Statevisible then picks either
 * the dropdown's code or the URL-derived code to look up the user row. That lookup stores UserID
 * and VCode in labels, which ResetPwd reads to encode both passwords and call the Reset_Pwd
 * procedure.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Serilog;
using Constants = Zaldetor.DataAccess.Utils.Constants;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class ChangedPassword : Page
    {
        /// <summary>
        /// _cmd, _str and _read are shared by both lookup methods and are replaced on every call; a
        /// page instance is created per request, so they hold nothing between requests.
        /// </summary>
        private SqlCommand _cmd;
        private string _str;
        private SqlDataReader _read;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Everything below runs only on the first request; on postbacks the labels, dropdown
            // items and placeholder visibility rely on view state.
            if (IsPostBack) return;
            // Geturl and BindData run before the session check, so a BindData failure redirects to
            // ~/Issues even for a request without a UserName.
            Geturl();          
            BindData();
            // Expiremsg is shown in red whatever it holds; a missing session value leaves the
            // label showing nothing.
            LblMsg.Text = (string)Session["Expiremsg"];
            LblMsg.Visible = true;
            LblMsg.ForeColor = System.Drawing.Color.Red;
            // Response.Redirect with a single argument ends the response, so the username is
            // filled in only when the session has one.
            if (String.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }
            txtUsername.Text = Convert.ToString(Session["UserName"]);
        }


            /// <summary>
            /// Keeps the last name before an ending of one to three characters, plus an optional
            /// second such ending. For example, host portal.example.gov.ng yields example.gov.ng; a
            /// host with no dot, such as localhost, gives no match and returns null.
            /// </summary>
            private static string GetDomainNameFromRequest(HttpRequest request)
            {
                //get the host name from the requested url and return its domain name
                var match = Regex.Match(request.Url.Host, @"([^.]+\.[^.]{1,3}(\.[^.]{1,3})?)$");
                var domainName = match.Groups[1].Success ? match.Groups[1].Value : null;
                return domainName;
            }

            /// <summary>
            /// Checks the host and port together, so localhost:44300 counts; it reads the current
            /// HttpContext and therefore only works during a request.
            /// </summary>
            private static bool IsLocal => HttpContext.Current.Request.Url.Authority.Contains("localhost");

            /// <summary>
            /// Looks up the institution for the request's domain through usp_StateUrl_Compare. A
            /// match stores InstitutionCode in LblgeturlInstcode and hides the state dropdown; no
            /// match shows it so the user picks the state. On localhost nothing runs and the
            /// placeholder keeps the visibility set in the markup.
            /// </summary>
            private void Geturl()
        {

            //do not execute if this is localhost
            if (IsLocal)
            {
                return;
            }

            var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

            // A freshly created connection is always closed, so this always opens. The early
            // return on an empty domain below closes it first.
            if (conn.State == ConnectionState.Closed) conn.Open();

            var getUrl = GetDomainNameFromRequest(Request);

            if (string.IsNullOrWhiteSpace(getUrl))
            {
                conn.Close();
                return;
            }

            var cmd = new SqlCommand("usp_StateUrl_Compare", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.Add("@StateUrlName", SqlDbType.VarChar).Value = getUrl;
            var read = cmd.ExecuteReader();
            read.Read();

            // HasRows reports whether the result has any row at all; Read has already moved to the
            // first row, so the indexer reads InstitutionCode from it.
            if (read.HasRows)
            {
                LblgeturlInstcode.Text = read["InstitutionCode"].ToString();
                PlaceHolderState.Visible = false;
            }
            else
            {
                PlaceHolderState.Visible = true;
            }

            conn.Close();
        }

        /// <summary>
        /// Fills the state dropdown from Institution_List, called with a new Institution object,
        /// using StateName as text and InstitutionCode as value.
        /// </summary>
        private void BindData()
        {
            var issueEncountered = false;
            try
            {

                var ax = new Institution();
                var axx = new InstitutionServices();

                var getStatename = axx.Institution_List(ax);
                DdlSateName.DataSource = getStatename;
                DdlSateName.DataTextField = "StateName"; //Column name in the database table
                DdlSateName.DataValueField = "InstitutionCode"; //as above
                DdlSateName.DataBind();
                // A ListItem built from one string uses it as both text and value, so this prompt
                // item's value is its own text rather than empty.
                DdlSateName.Items.Insert(0, new ListItem("-- Select State --"));
            }
            catch (Exception ex)
            {
                // A new logger is built on each failure and writes to the Logs table through the
                // Constants.Conn connection.
                var log5 = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log5.Fatal("Method: BindData was not successful, " + ex.Message + " | Page: ChangePassword.aspx - " + ex.Message);
                issueEncountered = true;
            }

            // The redirect sits outside the try so the exception it raises to end the response is
            // not caught by the catch above.
            if (issueEncountered) Response.Redirect("~/Issues");
        }

        /// <summary>
        /// Routes the submit by the placeholder's visibility, which Geturl set on first load:
        /// visible means the institution code comes from the dropdown, hidden means it comes from
        /// LblgeturlInstcode.
        /// </summary>
        private void Statevisible()
        {
            var s = PlaceHolderState;
            if (s.Visible)
            {
                CheckAuthenticationvisible();
            }
            else
            {
                CheckAuthenticationnotvisible();
            }
        }
        private void CheckAuthenticationvisible()
        {
            // All three password boxes and a state selection are required; because the prompt
            // item's value is its text, it is not treated as blank here.
            if (string.IsNullOrWhiteSpace(txtoldpassword.Value) || string.IsNullOrWhiteSpace(txtPassword.Text) || 
                string.IsNullOrWhiteSpace(txtveripassword.Text) || string.IsNullOrWhiteSpace(DdlSateName.SelectedValue) || 
                DdlSateName.SelectedItem == null || DdlSateName.SelectedValue == null)
            {
                LblMsg.Text = "Please ensure you've fill all neccessary fields";
                LblMsg.Visible = true;
                LblMsg.ForeColor = System.Drawing.Color.Red;
                return;
            }

            var issueencountered = false;
            try
            {
                DbConnection.CheckConnection();
                DbConnection.Con.Open();
                // Finds the user by the trimmed, lower-cased session username and the selected
                // institution code; only the first matching row is read.
                _str = @"SELECT * FROM UsersInformation where  UserName = @UserName AND InstitutionCode = @InstitutionCode";
                _cmd = new SqlCommand(_str, DbConnection.Con);
                _cmd.Parameters.AddWithValue("@UserName", txtUsername.Text.Trim().ToLower());
                _cmd.Parameters.AddWithValue("@InstitutionCode", DdlSateName.SelectedValue);
                _read = _cmd.ExecuteReader();
                _read.Read();
                if (_read.HasRows)
                {
                    // ResetPwd reads UserID and VCode from these labels, so they must be set
                    // before it is called.
                    LlbUserID.Text = _read["UserID"].ToString();
                    Lbloldpass.Text = _read["VCode"].ToString();
                    ResetPwd();
                }
                else
                {
                    // An unknown user gets a browser alert script and also sets the flag, so the
                    // redirect to ~/Issues follows.
                    ClientScript.RegisterStartupScript(this.GetType(), "alert", "alert('Unauthorized User, Passwrod Reset Unsuccessful.');", true);
                    issueencountered = true;
                }
                DbConnection.Con.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                var log5 = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log5.Fatal("Method: CheckAuthenticationvisible was not successful, " + ex.Message + " | Page: ChangePassword.aspx - " + ex.Message);
                issueencountered = true;
            }
           

            if (issueencountered) Response.Redirect("~/Issues");

        }   

        /// <summary>
        /// Same lookup as CheckAuthenticationvisible, but without the state check and using the
        /// code Geturl put in LblgeturlInstcode, which the label keeps across postbacks through
        /// view state.
        /// </summary>
        private void CheckAuthenticationnotvisible()
        {
            if (string.IsNullOrWhiteSpace(txtoldpassword.Value) || string.IsNullOrWhiteSpace(txtPassword.Text) || string.IsNullOrWhiteSpace(txtveripassword.Text))
            {
                LblMsg.Text = "Please ensure you've fill all neccessary fields";
                LblMsg.Visible = true;
                LblMsg.ForeColor = System.Drawing.Color.Red;
                return;
            }

            var issueencountered = false;
            try
            {
                DbConnection.CheckConnection();
                DbConnection.Con.Open();
                _str = @"SELECT * FROM UsersInformation where  UserName = @UserName AND InstitutionCode = @InstitutionCode";
                _cmd = new SqlCommand(_str, DbConnection.Con);
                _cmd.Parameters.AddWithValue("@UserName", txtUsername.Text.Trim().ToLower());
                _cmd.Parameters.AddWithValue("@InstitutionCode", LblgeturlInstcode.Text);
                _read = _cmd.ExecuteReader();
                _read.Read();
                if (_read.HasRows)
                {
                    LlbUserID.Text = _read["UserID"].ToString();
                    Lbloldpass.Text = _read["VCode"].ToString();
                    ResetPwd();
                }
                else
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "alert", "alert('Unauthorized User, Passwrod Reset Unsuccessful.');", true);
                    issueencountered = true;
                }
                DbConnection.Con.Close();
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                var log5 = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                // The log text names CheckAuthenticationvisible, so entries from this method
                // appear under that name.
                log5.Fatal("Method: CheckAuthenticationvisible was not successful, " + ex.Message + " | Page: ChangePassword.aspx - " + ex.Message);
                issueencountered = true;
                // Returning here skips the redirect below, so an exception here only logs and
                // leaves the page as it was.
                return;
            }
           

            if (issueencountered) Response.Redirect("~/Issues");

            DbConnection.CheckConnection();

        }

        /// <summary>
        /// Changes the password using the UserID and VCode that the lookup methods stored in
        /// labels.
        /// </summary>
        private void ResetPwd()
        {
            var issueencountered = false;
            try
            {
                var oldpass = txtoldpassword.Value;
                var newpass = txtPassword.Text;

                // The old password is encoded with the VCode from the user row; the new one is
                // encoded with a fresh 10-character code, and both the code and the encoded
                // password go to Reset_Pwd.
                var getOldpass = $"{HashPasswordHelper.EncodePassword(oldpass, Lbloldpass.Text)}";
                var getnewvcode = HashPasswordHelper.GeneratePassword(10);
                var getnewpass = $"{HashPasswordHelper.EncodePassword(newpass, getnewvcode)}";

                var Scon = ConfigurationManager.ConnectionStrings["conStr"].ConnectionString;

                using (SqlConnection conn = new SqlConnection(Scon))
                {
                    int result;

                    using (SqlCommand sqlComm = new SqlCommand("Reset_Pwd"))
                    {
                        using (new SqlDataAdapter())
                        {
                            sqlComm.CommandType = CommandType.StoredProcedure;

                            sqlComm.Parameters.AddWithValue("@OldPassword", getOldpass);
                            sqlComm.Parameters.AddWithValue("@NewPassword", getnewpass);
                            sqlComm.Parameters.AddWithValue("@UserID", LlbUserID.Text);
                            sqlComm.Parameters.AddWithValue("@NewVCode", getnewvcode);
                            // This institution code comes from session, not from the dropdown or
                            // URL label used in the lookup; Convert.ToInt32 turns a missing
                            // session value into 0.
                            sqlComm.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));

                            sqlComm.Connection = conn;

                            conn.Open();

                            // ExecuteScalar returns the first column of the first row;
                            // Convert.ToInt32 maps a null result to 0, which falls to the else
                            // branch below.
                            result = Convert.ToInt32(sqlComm.ExecuteScalar());

                            conn.Close();
                        }
                    }

                   
                        // Only -1 is treated as failure: the form is cleared and shown again with
                        // the button enabled. Any other value hides the form and disables the
                        // button panel and the button.
                        if (result == -1)
                        {

                            LblMsg.Text = "Password Reset Unsuccessful, please try again";
                            LblMsg.Visible = true;
                            LblMsg.ForeColor = System.Drawing.Color.Red;
                            PanelRecovepas.Visible = true;
                            Btnlogin.Enabled = true;
                            txtoldpassword.Value = String.Empty;
                            txtPassword.Text = String.Empty;
                            txtveripassword.Text = string.Empty;
                        }
                        else
                        {
                            LblMsg.Text =
                                "Password Reset successfully changed, please click theBack to Sign inButton below to Login into your account";
                            LblMsg.Visible = true;
                            LblMsg.ForeColor = System.Drawing.Color.Red;
                            PanelRecovepas.Visible = false;
                            PanelHodaRecaBtn.Enabled = false;
                            Btnlogin.Enabled = false;

                        }
                }
            }
            catch (Exception ex)
            {
                var log5 = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                // The log text names CheckAuthenticationvisible, so failures in ResetPwd appear
                // under that name.
                log5.Fatal("Method: CheckAuthenticationvisible was not successful, " + ex.Message + " | Page: ChangePassword.aspx - " + ex.Message);
                issueencountered = true;
            }
          

            if (issueencountered) Response.Redirect("~/Issues");

        }

        /// <summary>
        /// Builds the app-relative logo path from the institution code label, for example code 12
        /// gives ~/assets/global/img/loginimage/12/logo.png, and writes it to Session["path"] on
        /// every read.
        /// </summary>
        protected string InslogintImg
        {
            get
            {
                string imgStateID = "~/assets/global/img/loginimage/" + LblgeturlInstcode.Text + "/logo.png";
                Session["path"] = imgStateID;
                return imgStateID;
            }
        }

        /// <summary>
        /// Favicon path from the same label but under ~/InstitutionImages; an empty label gives a
        /// path with an empty folder segment.
        /// </summary>
        protected string InstImgIco
        {
            get
            {
                string imgStateID = "~/InstitutionImages/" + LblgeturlInstcode.Text + "/favicon.ico";
                return imgStateID;
            }
        }

        /// <summary>
        /// The match test is an exact, case-sensitive comparison made before any blank check; two
        /// empty boxes match and are then rejected by the blank checks in the Statevisible
        /// branches.
        /// </summary>
        protected void Btnlogin_OnClick(object sender, EventArgs e)
        {
            var newpass = txtPassword.Text;
            var compare = txtveripassword.Text;
            if (newpass != compare)
            {
                LblMsg.Text = "Password does not match, please cross check";
                LblMsg.Visible = true;
                LblMsg.ForeColor = System.Drawing.Color.Red;
                return;
            }

            Statevisible();
        }
    }
}
