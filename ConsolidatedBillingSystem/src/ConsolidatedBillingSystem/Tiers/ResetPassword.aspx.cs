/*
 * Lets a user set a new password from an activation link. The first load resolves the institution
 * code from the request's domain. It then looks up the user whose ActivationCode matches the query
 * string and keeps that user's UserID and UserName in labels. On postback the reset button checks
 * that the two password boxes match and stores the new encoded password, with a fresh VCode,
 * through the Recover_Pwd procedure for that UserID. The institution code also sets the logo and
 * favicon paths.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Hangfire;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class ResetPassword : Page
    {
        private readonly SqlConnection _con =
            new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        /// <summary>
        /// Hold the activation lookup command and its SQL text, both built in Validateactivation.
        /// </summary>
        private SqlCommand _cmd;
        private string _str;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The lookups run only on the first request. On postback the labels keep the values
            // set then, and RecoverPwd depends on this for the UserID.
            if (IsPostBack) return;

            Geturl();
            var activationCode = string.IsNullOrEmpty(Request.QueryString["ActivationCode"]) ? Guid.Empty.ToString() : Request.QueryString["ActivationCode"];


            if (activationCode == null)
            {

                Response.Redirect("~/AccessDenied");

                return;
            }

            Validateactivation();
        }

        private static string GetDomainNameFromRequest(HttpRequest request)
        {
            // Same domain rule as RegStatusMsg: sub.name.co.uk gives name.co.uk. No match gives
            // null, which skips the lookup.
            var match = Regex.Match(request.Url.Host, @"([^.]+\.[^.]{1,3}(\.[^.]{1,3})?)$");
            string domainName = match.Groups[1].Success ? match.Groups[1].Value : null;

            return domainName;
        }

        private static bool IsLocal => HttpContext.Current.Request.Url.Authority.Contains("localhost");

        private void Geturl()
        {
            if (IsLocal)
            {

                return;

            }
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
            if (con.State == System.Data.ConnectionState.Closed)
                con.Open();
            var u = GetDomainNameFromRequest(Request);

            if (string.IsNullOrWhiteSpace(u)) { con.Close(); return; }


            SqlCommand cs = new SqlCommand("usp_StateUrl_Compare", con)
            {
                CommandType = System.Data.CommandType.StoredProcedure
            };
            cs.Parameters.Add("@StateUrlName", System.Data.SqlDbType.VarChar).Value = u;
            SqlDataReader reader = cs.ExecuteReader();
            reader.Read();

            // A matched domain supplies the institution code and hides PlaceHolderState; an
            // unmatched one shows it instead. On localhost neither happens, so the label keeps its
            // markup value.
            if (reader.HasRows)
            {
                LblgeturlInstcode.Text = reader["InstitutionCode"].ToString();
                PlaceHolderState.Visible = false;
            }
            else
            {
                PlaceHolderState.Visible = true;

            }
            con.Close();
        }

        /// <summary>
        /// Fills DdlSateName from Institution_List using an empty search, with StateName as the
        /// display text and InstitutionCode as the value. The prompt item is inserted after
        /// DataBind, which replaces the list's items, so it stays at index 0. Failures are written
        /// to the console and a mail job is queued with Hangfire; the URL and message are captured
        /// when the job is queued.
        /// </summary>
        private void BindData()
        {
            try
            {
                Institution search = new Institution();
                var list = new Zaldetor.AppService.Apps.InstitutionServices();
                var varlist = list.Institution_List(search);
                DdlSateName.DataSource = varlist;
                DdlSateName.DataTextField = "StateName";
                DdlSateName.DataValueField = "InstitutionCode";
                DdlSateName.DataBind();
                DdlSateName.Items.Insert(0, new ListItem("-- Select State --"));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, System.Web.HttpContext.Current.Request.Url.ToString(), ex.Message));
            }
        }

        private void RecoverPwd()
        {


            string ress = string.Empty;
            string pwd = txtPassword.Text;
            string veripwd = txtveripassword.Text;
            // The same generated value goes to EncodePassword and to the @VCode parameter, so the
            // stored password and its VCode are written as one pair.
            var vcode = HashPasswordHelper.GeneratePassword(10);

            var encryptNewPwd = HashPasswordHelper.EncodePassword(pwd, vcode);
            var constr = ConfigurationManager.ConnectionStrings[
            "conStr"].ConnectionString;
            using (SqlConnection con = new SqlConnection(constr))
            {
                
                int id = 0;
                using (SqlCommand cmd = new SqlCommand("Recover_Pwd"))
                {
                    using (SqlDataAdapter sda = new SqlDataAdapter())
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@Password", encryptNewPwd);
                        // UserID comes from the label that Validateactivation filled on the first
                        // load.
                        cmd.Parameters.AddWithValue("@UserID", LlbUserID.Text);
                        cmd.Parameters.AddWithValue("@VCode", vcode);
                        cmd.Connection = con;
                        con.Open();
                        id = Convert.ToInt32(cmd.ExecuteScalar());
                        con.Close();
                    }
                }

                // Only -1 counts as failure. Any other result, including an empty one that
                // converts to 0, takes the success path.
                if (id == -1)
                {
                    LblMsg.Text = "Password changed Unsuccessful, please try again";
                    LblMsg.Visible = true;
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    // On failure the panel stays usable and the boxes are cleared for another try.
                    PanelRecovepas.Enabled = true;

                    TxtUsername.Text = string.Empty;
                    txtPassword.Text = string.Empty;
                    txtveripassword.Text = string.Empty;
                    return;
                }

                LblMsg.Text = "Password successfully changed, please click the Button below to Login into your account";
                LblMsg.Visible = true;
                LblMsg.ForeColor = System.Drawing.Color.Red;
                // On success the form and button panels are disabled and the button panel is
                // hidden, so the form can no longer be used from this page.
                PanelRecovepas.Enabled = false;
                PanelHodaRecaBtn.Enabled = false;
                PanelDisabled.Enabled = false;
                PanelHodaRecaBtn.Visible = false;
            }
        }

        protected void BtnRecoverPwd_OnClick(object sender, EventArgs e)
        {
            string pwd = txtPassword.Text;
            string veripwd = txtveripassword.Text;
            // Only equality is checked here, so two empty boxes match and go on to RecoverPwd.
            if (pwd != veripwd)
            {
                LblMsg.Text = "Password does not match, please cross check";
                LblMsg.Visible = true;
                LblMsg.ForeColor = System.Drawing.Color.Red;
                return;
            }

            RecoverPwd();
        }

        private void Validateactivation()
        {
            DbConnection.CheckConnection();
            DbConnection.Con.Open();

            string activationCode = string.IsNullOrEmpty(Request.QueryString["ActivationCode"]) ? Guid.Empty.ToString() : Request.QueryString["ActivationCode"];

            // The code is passed as a parameter, and only the first matching row is read.
            _str = "SELECT * FROM UsersInformation where  ActivationCode = @ActivationCode";


            _cmd = new SqlCommand(_str, DbConnection.Con);
            _cmd.Parameters.AddWithValue("@ActivationCode", activationCode);


            SqlDataReader reader = _cmd.ExecuteReader();
            reader.Read();
            if (reader.HasRows)
            {
                // LlbUserID carries the user's ID across the postback to RecoverPwd.
                LlbUserID.Text = reader["UserID"].ToString();
                TxtUsername.Text = reader["UserName"].ToString();

            }
            else
            {
                ClientScript.RegisterStartupScript(GetType(), "alert", "alert('Invalid Password, Activation Unsuccessful.');", true);
                Response.Redirect("Default.aspx");
            }
            DbConnection.Con.Close();

            DbConnection.CheckConnection();
        }

        protected string InslogintImg
        {

            get
            {
                // Built from the institution label: with code 12 the path is
                // ~/assets/global/img/loginimage/12/logo.png. Each read also stores the path in
                // Session["path"].
                var imgpath = "~/assets/global/img/loginimage/" + LblgeturlInstcode.Text + "/logo.png";

                Session["path"] = imgpath;

                return imgpath;
            }

        }
        protected string InstImgIco
        {

            get
            {
                // Same pattern for the favicon, but without writing to session.
                var imgpath = "~/InstitutionImages/" + LblgeturlInstcode.Text + "/favicon.ico";


                return imgpath;
            }

        }
    }
}
