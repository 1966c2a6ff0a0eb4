/*
 * Serves a password-recovery page. On first load it maps the request's domain to an institution
 * code through a stored procedure, and redirects to an access-denied page when no code is found.
 * When a user name is submitted, the click handler picks one of two near-identical senders,
 * depending on whether the state selector is shown. Each sender looks the user up in
 * UsersInformation by user name and institution code, fills an HTML template with the row's fields
 * and an activation link, and mails it over SMTP configured in appSettings. The senders open the
 * shared connection _con and the click handler closes it; the same code label also drives the logo
 * and favicon paths.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Configuration;
using System.Linq.Expressions;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Hangfire;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RecoveryPassword : Page
    {
        /// <summary>
        /// Shared by both senders within one request; they open it and BtnRecoverPwd_OnClick closes
        /// it in its finally block, so calling a sender from elsewhere would leave it open after a
        /// successful lookup.
        /// </summary>
        private readonly SqlConnection _con =
          new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        /// <summary>
        /// Hold the user lookup command and its SQL text; each sender overwrites both before use.
        /// </summary>
        private SqlCommand _cmd;
        private string _str;
        protected void Page_Load(object sender, EventArgs e)
        {
          
            // Postbacks skip the domain lookup: the code label's text and the placeholder's
            // visibility set on the first load are restored by view state for the button handler.
            if (IsPostBack)
            {
                return;
            }

            Geturl();
            // An empty code means Geturl found no institution for this host, or skipped the lookup
            // on localhost and the markup set no text; the return stops the handler if the
            // redirect does not end the response.
            if (string.IsNullOrEmpty(LblgeturlInstcode.Text))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }

            var share = Convert.ToString(Session["InstitutionCode"]);
        }



     

        private static string GetDomainNameFromRequest(HttpRequest request)
        {
            //example for grabbing last 2 domain pieces
            var m = Regex.Match(request.Url.Host, @"([^.]+\.[^.]{1,3}(\.[^.]{1,3})?)$");
            var domain = m.Groups[1].Success ? m.Groups[1].Value : null;
            return domain;
        }

        /// <summary>
        /// Authority includes the port, so localhost:44300 also counts as local.
        /// </summary>
        private static bool IsLocal => HttpContext.Current.Request.Url.Authority.Contains("localhost");



        /// <summary>
        /// Writes the institution code for the current domain into LblgeturlInstcode and hides the
        /// state selector when a row is found; otherwise it shows the selector. On localhost, or
        /// when the host yields no domain, it leaves both controls untouched.
        /// </summary>
        private void Geturl()
        {

            if (IsLocal)
            {
                return;
            }

            var con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
            var cmd = new SqlCommand();
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }

            // The finally closes the connection on every exit from here, including the early
            // return for an empty host.
            try
            {
                var host = GetDomainNameFromRequest(Request);
                if (string.IsNullOrWhiteSpace(host))
                {
                    return;
                }

                cmd = new SqlCommand("usp_StateUrl_Compare", con)
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.Add("@StateUrlName", SqlDbType.VarChar).Value = host;
                using (var rdr = cmd.ExecuteReader())
                {
                    // Only the first row is read; HasRows is true whenever the procedure returned
                    // any row, so several matches still take the first code.
                    rdr.Read();
                    if (rdr.HasRows)
                    {
                        LblgeturlInstcode.Text = rdr["InstitutionCode"].ToString();
                        PlaceHolderState.Visible = false;
                    }
                    else
                    {
                        PlaceHolderState.Visible = true;
                    }
                }
            }
            finally
            {
                con.Close();
            }
        }
        //////////////Bind Institution Mininistries///////////////////////////
        private void BindData()
        {
            try
            {
                var ins = new Institution();
                var insServ = new InstitutionServices();
                var ls = insServ.Institution_List(ins);
                DdlSateName.DataSource = ls;
                DdlSateName.DataTextField = "StateName";
                DdlSateName.DataValueField = "InstitutionCode";
                DdlSateName.DataBind();
                DdlSateName.Items.Insert(0, new ListItem("-- Select State --"));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
            }
        }


        /// <summary>
        /// Validates the user name, then chooses the sender by the placeholder's visibility: a
        /// visible state selector means the domain matched no institution, so the code comes from
        /// DdlSateName instead of the label.
        /// </summary>
        protected void BtnRecoverPwd_OnClick(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(Txtrecover.Text))
            {
                LblMsg.Text = "Please enter your User Name, to recover your password";
                LblMsg.ForeColor = Color.Red;
                LblMsg.Visible = true;
                return;
            }

            var placeHolderState = PlaceHolderState;
            try
            {
                if (placeHolderState.Visible)
                {
                    SendRecoverEmailVisible();
                }
                else
                {
                    SendRecoverEmailNotVisible();
                }
            }
            finally
            {
                // The senders leave _con open after a successful lookup, so it is closed here
                // whether they return normally or throw.
                if (_con.State == ConnectionState.Open)
                {
                    _con.Close();
                }
            }

        }

        /// <summary>
        /// Sends the recovery mail using the institution code resolved from the domain.
        /// </summary>
        private void SendRecoverEmailNotVisible()
        {

            var msgObj = new MessageClass();
            _con.Open();
            _str = "SELECT * FROM UsersInformation where UserName = @UserName " +
                   "AND InstitutionCode = @InstitutionCode";
            _cmd = new SqlCommand(_str, _con);
            _cmd.Parameters.AddWithValue("@UserName", Txtrecover.Text);
            // Round-tripping through Int32 normalises the label text, so 007 is sent as 7;
            // non-numeric text throws FormatException out of the click handler.
            _cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(LblgeturlInstcode.Text).ToString());
            var rd = _cmd.ExecuteReader();
            // Only the first matching user row is read; its values feed both the template and the
            // recipient.
            rd.Read();
            if (rd.HasRows)
            {
                var filepath = Server.MapPath("~/Tiers/SendRecoverEmail.html");
                var text = File.ReadAllText(filepath);

                text = text.Replace("##FirstName##", rd["FirstName"].ToString());
                text = text.Replace("##LastName##", rd["LastName"].ToString());
                text = text.Replace("##OtherNames##", rd["OtherNames"].ToString());
                text = text.Replace("##UserName##", rd["UserName"].ToString());
                text = text.Replace("##StateName##", rd["StateName"].ToString());
                text = text.Replace("##MinistryName##", rd["MinName"].ToString());

                // Every occurrence of RecoverPassword in the current absolute URI becomes the
                // reset page path plus the row's activation code, so .../RecoverPassword turns
                // into .../Tiers/ResetPassword.aspx?ActivationCode=X. The result is wrapped in
                // single quotes before replacing the placeholder.
                text = text.Replace("##ActivationLink##", "'" + Request.Url.AbsoluteUri.Replace("RecoverPassword", "Tiers/ResetPassword.aspx?ActivationCode=" +
                                       rd["ActivationCode"]) + "'");

                // The user name doubles as the recipient address, so a row with an empty user name
                // ends the method without sending or showing any message.
                var email = rd["UserName"].ToString();
                var sender = ConfigurationManager.AppSettings["UserEmail"];

                if (string.IsNullOrWhiteSpace(email))
                {
                    return;
                }
                var message = new MailMessage(sender, email)
                {
                    Subject = "Password Recovery",
                    Body = text,
                    BodyEncoding = Encoding.UTF8,
                    IsBodyHtml = true
                };


                // Host, port, SSL flag and credentials come from appSettings; a missing Port or
                // EnableSsl gives 0 or false, while text that does not parse throws before any
                // send.
                var client = new SmtpClient(ConfigurationManager.AppSettings["Host"],
                    Convert.ToInt32(ConfigurationManager.AppSettings["Port"]));

                var credentials = new NetworkCredential(ConfigurationManager.AppSettings["UserEmail"],
                    ConfigurationManager.AppSettings["Password"]);

                client.EnableSsl = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableSsl"]);

                client.Credentials = credentials;

                try
                {
                    // A successful send sets StatusId to 1 and shows the check-your-email message.
                    client.Send(message);
                    msgObj.StatusId = 1;
                    LblMsg.Text = "Please check your email for a reset password link";
                    LblMsg.ForeColor = Color.Red;
                    LblMsg.Visible = true;

                }
                catch (Exception ex)
                {
                    // A send failure is written to the console and queued as Hangfire background
                    // jobs that mail the exception. Only msgObj records the failure, and LblMsg is
                    // not changed.
                    Console.WriteLine(ex.Message);
                    BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                    msgObj.StatusMessage = "Error sending mail to your specified email address";
                    BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                    msgObj.StatusMessage = "Error sending mail to your specified email address";
                    msgObj.StatusId = -1;
                }
            }
            else
            {
                // No matching user: the connection is closed here and the not-found message is
                // shown.
                if (_con.State == ConnectionState.Open)
                {
                    _con.Close();
                }
                LblMsg.Text = "User Name does not exist, please check and try again";
                LblMsg.ForeColor = Color.Red;
                LblMsg.Visible = true;
                msgObj.StatusMessage = "User Name does not exist, please check and try again";
                msgObj.StatusId = -1;
            }

        }
        /// <summary>
        /// Same flow as SendRecoverEmailNotVisible, but the institution code comes from the state
        /// dropdown, and a failed send is mailed directly and written to a log file instead of
        /// going through Hangfire.
        /// </summary>
        private void SendRecoverEmailVisible()
        {

            var msgObj = new MessageClass();
            // A selected value that does not parse as an integer stops here, before the connection
            // is opened, so no lookup runs.
            var stateIsNumber = int.TryParse(DdlSateName.SelectedValue, out var stateIsValue);
            if (!stateIsNumber)
            {
                LblMsg.Visible = true;
                LblMsg.Text = "Please select a valid state before pressing -- Lost Password Button --";
                LblMsg.ForeColor = Color.Red;
                return;
            }

            _con.Open();
            _str = "SELECT * FROM UsersInformation where UserName = @UserName " +
                   "AND InstitutionCode = @InstitutionCode";
            _cmd = new SqlCommand(_str, _con);
            _cmd.Parameters.AddWithValue("@UserName", Txtrecover.Text);
            _cmd.Parameters.AddWithValue("@InstitutionCode", stateIsValue.ToString());
            var rd = _cmd.ExecuteReader();
            rd.Read();
            if (rd.HasRows)
            {
                var filepath = Server.MapPath("~/Tiers/SendRecoverEmail.html");
                var text = File.ReadAllText(filepath);

                text = text.Replace("##FirstName##", rd["FirstName"].ToString());
                text = text.Replace("##LastName##", rd["LastName"].ToString());
                text = text.Replace("##OtherNames##", rd["OtherNames"].ToString());
                text = text.Replace("##UserName##", rd["UserName"].ToString());
                text = text.Replace("##StateName##", rd["StateName"].ToString());
                text = text.Replace("##MinistryName##", rd["MinName"].ToString());

                // Unlike the other sender, the inserted path has a leading slash and no .aspx
                // extension, giving .../Tiers/ResetPassword?ActivationCode=X in place of
                // RecoverPassword.
                text = text.Replace("##ActivationLink##", "'" + Request.Url.AbsoluteUri.Replace("RecoverPassword", "/Tiers/ResetPassword?ActivationCode=" +
                                    rd["ActivationCode"]?.ToString()) + "'");

                var email = rd["UserName"].ToString();
                var sender = ConfigurationManager.AppSettings["UserEmail"];

                if (string.IsNullOrWhiteSpace(email))
                {
                    return;
                }
                var message = new MailMessage(sender, email)
                {
                    Subject = "Password Recovery",
                    Body = text,
                    BodyEncoding = Encoding.UTF8,
                    IsBodyHtml = true
                };


                var client = new SmtpClient(ConfigurationManager.AppSettings["Host"],
                    Convert.ToInt32(ConfigurationManager.AppSettings["Port"]));

                var credentials = new NetworkCredential(ConfigurationManager.AppSettings["UserEmail"],
                    ConfigurationManager.AppSettings["Password"]);

                client.EnableSsl = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableSsl"]);

                client.Credentials = credentials;

                try
                {
                    client.Send(message);
                    msgObj.StatusId = 1;
                    LblMsg.Text = "Please check your email for a reset password link";
                    LblMsg.ForeColor = Color.Red;
                    LblMsg.Visible = true;
                    

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    // Logs/ErrorLog is resolved relative to the current request's folder before
                    // the message is appended.
                    ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString());
                    var fileLog = new CreateLogFiles();
                    fileLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                    msgObj.StatusMessage = "Error sending mail to your specified email address";
                    ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString());
                    msgObj.StatusMessage = "Error sending mail to your specified email address";
                    msgObj.StatusId = -1;
                }
            }
            else
            {
                if (_con.State == ConnectionState.Open)
                {
                    _con.Close();
                }
                LblMsg.Text = "User Name does not exist, please check and try again";
                LblMsg.ForeColor = Color.Red;
                LblMsg.Visible = true;
                msgObj.StatusMessage = "User Name does not exist, please check and try again";
                msgObj.StatusId = -1;
            }

        }


        /// <summary>
        /// Builds the per-institution login logo path from the code label and stores it in
        /// Session["path"] on every read; code 12 gives ~/assets/global/img/loginimage/12/logo.png.
        /// </summary>
        protected string InslogintImg
        {
            get
            {
                var imagepath = "~/assets/global/img/loginimage/" + LblgeturlInstcode.Text +
                                "/logo.png";
                Session["path"] = imagepath;
                return imagepath;
            }
        }


        /// <summary>
        /// Favicon path for the institution; code 12 gives ~/InstitutionImages/12/favicon.ico, and
        /// an empty label leaves an empty folder segment.
        /// </summary>
        protected string InstImgIco
        {
            get
            {
                var imagepath = "~/InstitutionImages/" + LblgeturlInstcode.Text + "/favicon.ico";

                return imagepath;
            }
        }

    }
}
