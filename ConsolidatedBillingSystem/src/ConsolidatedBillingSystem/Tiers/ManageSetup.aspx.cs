/*
 * Code-behind for a page that lists users awaiting approval in a repeater and lets the signed-in
 * approver approve or disapprove the checked rows. The list is filled from session values only on
 * the first request. Each button handler walks the repeater rows, builds an ApprovalDetail for
 * each checked row and passes it to ApprovalDetailService. A successful approval then sends an
 * activation email, which reads the approved user's ID back from Session["SessionUserID"], so that
 * value must be written before SendActivationEmail runs. Unexpected exceptions are logged to a
 * file, queued for mailing through Hangfire and end in a redirect to ~/Issues.
 */
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Common;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using CheckBox = System.Web.UI.WebControls.CheckBox;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class ManageSetup : Page
    {
        #region Objects

        /// <summary>
        /// One connection per page instance. Only SendActivationEmail opens and closes it, and Cmd
        /// and Str hold that method's query between its steps.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        private SqlCommand Cmd;
        private string Str;

        #endregion

      

        protected void Page_Load(object sender, EventArgs e)
        {
            // The approval list is bound only on the first GET. Postbacks from the two buttons
            // rely on the repeater rebuilding its rows from view state, so the checkbox and reason
            // values posted by the user can be read.
            if (!IsPostBack)
            {
                ManageUserApprovalist();
                LblMsg.Visible = false;

                // The client-side Validate() runs before the disapprove postback, and returning
                // false from it cancels the submit.
                Btndisapprd.OnClientClick = "return Validate();";
            }
        }

        private void ManageUserApprovalist()
        {
            var isError = false;
            try
            {
                // Convert.ToInt32 turns a missing session entry into 0, so an expired session
                // queries with zero IDs instead of throwing here.
                var user = new UsersInformation
                {
                    MinId = Convert.ToInt32(Session["MinID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"])
                };
                var s = new UsersInformationService();
                var result = s.UsersInformation_ListApproval(user, Convert.ToInt32(Session["UserID"]));
                rptApproveUsers.DataSource = result;
                rptApproveUsers.DataBind();
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                var error = new CreateLogFiles();
                error.ErrorLog(Server.MapPath(@"Logs/ErrorLog"), ex.Message);
                Hangfire.BackgroundJob.Enqueue(()=> ExceptionLogging.SendErrorTomail(ex, Request.Url.ToString(), ex.Message));
                // The flag defers the redirect to the finally block, so the log file and the
                // queued mail are both done before the response is ended.
                isError = true;
            }
            finally
            {
                if (isError)
                {
                    Response.Redirect("~/Issues");
                }
            }
            
        }

        private void GetSelectedTrueRecords()
        {
            var mssg = new MessageClass();
            var isError = false;
            try
            {
                var cnt = 0;
                // Rows are processed one at a time and each is committed on its own. A failure on
                // a later row returns early, but earlier approvals stay recorded and their emails
                // have already been sent.
                foreach (RepeaterItem item in rptApproveUsers.Items)
                {
                    var chk = (CheckBox) item.FindControl("cbSelect");
                    if (chk != null && chk.Checked)
                    {
                        cnt = cnt + 1;
                        var hfuserID = (HiddenField) item.FindControl("HiddenUserID");
                        var getterUserID = hfuserID.Value;

                        // SendActivationEmail reads the approved user's ID from this session key,
                        // so it must be set before that call on every row.
                        Session["SessionUserID"] = Convert.ToInt32(getterUserID);
                        var appDetail = new ApprovalDetail
                        {
                            UserId = Convert.ToInt32(getterUserID),
                            CreatedBy = Convert.ToString(Session["CreatedBy"]),
                            RecordApproveId = Convert.ToInt32(getterUserID),
                            CreatedById = Convert.ToInt32(Session["UserID"]),
                            ApprovalBy = Convert.ToString(Session["UserName"]),
                            ModuleId = Convert.ToInt32(LlbModuleID.Text)
                        };
                        var us1 = new UsersInformation();
                        var db = new ApprovalDetailService();
                        // The service's result carries a Status flag and a message. The message is
                        // shown to the user whether Status is true or false.
                        var result = db.ApprovalDetails_Insert(appDetail, Convert.ToInt32(Session["UserID"]), us1);

                        if (result != null && result.Status)
                        {
                            LblMsg.Text = result.ErrMsg;
                            LblMsg.Visible = true;
                            SendActivationEmail();
                        }
                        else
                        {
                            if (result != null) LblMsg.Text = result.ErrMsg;
                            Session["responsemessage"] = result.ErrMsg;
                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            // Returning inside the try still runs finally, but isError is false,
                            // so only the error popup is shown and the success popup below is
                            // skipped.
                            return;
                        }
                    }
                }
            
                // No checked row means nothing was submitted, so the error popup is shown instead
                // of a success message.
                if (cnt == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var error = new CreateLogFiles();
                error.ErrorLog(Server.MapPath(@"Logs/ErrorLog"), ex.Message);
                Hangfire.BackgroundJob.Enqueue(()=>ExceptionLogging.SendErrorTomail(ex, Request.Url.ToString()));
                isError = true;
            }
            finally
            {
                if (isError)
                {
                    Response.Redirect("~/Issues");
                }
            }
            // This is reached only when every checked row succeeded. The success popup shows the
            // message from the last processed row.
            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
            LblGudMsg.Text = LblMsg.Text;
        }

        public void GetSelectedFalseRecords()
        {
            var isError = false;
            try
            {
                var cnt = 0;
                foreach (RepeaterItem item in rptApproveUsers.Items)
                {
                    var chk = (CheckBox) item.FindControl("cbSelect");
                    if (chk != null && chk.Checked)
                    {
                        cnt = cnt + 1;
                        var hfuserID = (HiddenField) item.FindControl("HiddenUserID");
                        var getterUserID = hfuserID.Value;
                        var txtreason = (TextBox) item.FindControl("TxtReason");
                        // A reason is required for each disapproved row. The first checked row
                        // without one stops processing, and rows before it are already
                        // disapproved.
                        if (String.IsNullOrWhiteSpace(txtreason.Text))
                        {
                            LblMsg.Text = "Please add a reason for disapproving respectively";
                            LblMsg.ForeColor = Color.Red;
                            LblMsg.Visible = true;
                            return;
                        }

                        var appDetail = new ApprovalDetail()
                        {
                            UserId = Convert.ToInt32(getterUserID),
                            CreatedBy = Convert.ToString(Session["CreatedBy"]),
                            RecordApproveId = Convert.ToInt32(Session["UserID"]),
                            CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                            ApprovalId = Convert.ToInt32(Session["UserID"]),
                            ApprovalBy = Convert.ToString(Session["UserName"]),
                            ModuleId = Convert.ToInt32(LlbModuleID.Text),
                            Coments = Convert.ToString(txtreason.Text)
                        };
                        var us1 = new UsersInformation();
                        var db = new ApprovalDetailService();
                        var result = db.ApprovalDisapproveDetails(appDetail, us1);

                        // Disapproval sends no email. Success only updates the label, and the
                        // popup is raised after the loop.
                        if (result != null && result.Status)
                        {
                            LblMsg.Text = result.ErrMsg;
                            LblMsg.Visible = true;
                        }
                        else
                        {
                            if (result != null) LblMsg.Text = result.ErrMsg;
                            Session["responsemessage"] = result.ErrMsg;
                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            return;
                        }
                    }
                }

                if (cnt == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    // This path only sets the label text and raises no popup, unlike the approval
                    // handler.
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var error = new CreateLogFiles();
                error.ErrorLog(Server.MapPath(@"Logs/ErrorLog"), ex.Message);
                Hangfire.BackgroundJob.Enqueue(()=>ExceptionLogging.SendErrorTomail(ex, Request.Url.ToString()));
                isError = true;
            }
            finally
            {
                if (isError)
                {
                    Response.Redirect("~/Issues");
                }
            }
            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
            LblGudMsg.Text = LblMsg.Text;
        }

        protected void Btnapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedTrueRecords();
        }

        protected void Btndisapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedFalseRecords();
        }

        private void SendActivationEmail()
        {
            var mssage = new MessageClass();
            // SqlConnection.Open throws if the connection is already open, so any open state is
            // closed first.
            if (_con.State == ConnectionState.Open) _con.Close();
            _con.Open();
            Str =
                "SELECT * FROM UsersInformation a INNER JOIN dbo.UsersLevel b ON b.UserLevelID = a.UserLevelID where a.UserID = @UserID AND a.InstitutionCode = @InstitutionCode";
            Cmd = new SqlCommand(Str, _con);
            Cmd.Parameters.AddWithValue("@UserID", Session["SessionUserID"].ToString());
            Cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
            var dr = Cmd.ExecuteReader();
            // Only the first row is read. HasRows tells whether the user and institution pair
            // matched anything at all.
            dr.Read();

            if (dr.HasRows)
            {
                var states = Convert.ToString(Session["StateName"]);
                // The text is lowercased first because ToTitleCase leaves all-uppercase words
                // unchanged. For example, "LAGOS" becomes "lagos" and then "Lagos".
                var lower = states.ToLower();
                var stateName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(lower);
                // The HTML template holds ##…## placeholders that are replaced in turn with
                // session and query values.
                var filePath = Server.MapPath(@"~/Tiers/UserActivationMail.html");
                var formTemplate = File.ReadAllText(filePath);
                formTemplate = formTemplate.Replace("##MinistryName##", Convert.ToString(Session["MinName"]));
                formTemplate = formTemplate.Replace("##UserName##", dr["FirstName"].ToString());
                formTemplate = formTemplate.Replace("##UserRole##", dr["UserLevel"].ToString());
                formTemplate = formTemplate.Replace("##StateName##", stateName);

                var url = Request.Url.AbsoluteUri;
                // Every occurrence of "Manage" in the current absolute URL is replaced with the
                // activation path and the user's code. If the URL has no "Manage", the link stays
                // as the current page URL.
                var newUrl = url.Replace("Manage", "Tiers/UserActivation.aspx?ActivationCode=" + dr["ActivationCode"]);
                var url1 = Server.HtmlEncode(newUrl);
                var url2 = "<a href='" + url1 + "'>click here</a>.";
                // The anchor is HTML-encoded and then wrapped in single quotes before it replaces
                // the placeholder.
                formTemplate = formTemplate.Replace("##ActivationLink##", "'" + url2 + "'");
                // The UserName column is used as the recipient address. An empty value skips
                // sending, without any message.
                var email = dr["UserName"].ToString();
                var emailFrom = ConfigurationManager.AppSettings["UserEmail"];
                if (!String.IsNullOrWhiteSpace(email))
                {
                    var message = new MailMessage(emailFrom, email);
                    message.Subject = "Account Activation";
                    message.Body = formTemplate;
                    message.BodyEncoding = Encoding.UTF8;
                    message.IsBodyHtml = true;

                    // The host, port, sender credentials and SSL setting all come from
                    // appSettings. A missing Port or EnableSsl converts to 0 or false.
                    var smt = new SmtpClient(ConfigurationManager.AppSettings["Host"],
                        Convert.ToInt32(ConfigurationManager.AppSettings["Port"]));
                    var networkCredential = new NetworkCredential(ConfigurationManager.AppSettings["UserEmail"],
                        ConfigurationManager.AppSettings["Password"]);
                    smt.EnableSsl = Convert.ToBoolean(ConfigurationManager.AppSettings["EnableSsl"]);
                    smt.Credentials = networkCredential;

                    // A send failure is only queued for error mailing. The approval has already
                    // been stored and the success message still shows.
                    try
                    {
                        smt.Send(message);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        Hangfire.BackgroundJob.Enqueue(()=>ExceptionLogging.SendErrorTomail(ex, Request.Url.ToString()));
                    }
                }
            }
            else
            {
                // No matching user row means no email is sent, and this label text is overwritten
                // later by the caller's success message.
                LblMsg.Text = "Invalid Email Supplied";
                LblMsg.Visible = true;
            }

            if (_con.State == ConnectionState.Open) _con.Close();
        }
    }
}
