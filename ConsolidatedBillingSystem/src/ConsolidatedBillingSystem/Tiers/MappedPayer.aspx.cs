/*
 * Lets a user map payers to the session ministry within the session institution. The first request
 * checks that an institution code is in session, then binds rptMappedPayer with the payers not yet
 * mapped there. When BtnMap posts back, GetSelectedRecords walks the repeater rows and copies each
 * ticked row's values into hidden labels. MappedSelectedPayer then builds a Mappedpayer from those
 * labels and session values and passes it to MappedPayer_InsertOrUpdate. Results are reported
 * through LblMsg and the client-side ShowPopupGud or ShowPopupBad scripts; exceptions are logged
 * to a file and by mail and end on the Issues page.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.AppService.Apps;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class MappedPayer : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The client-side Validate() hook is assigned on every request, postbacks included, so
            // the button never loses it.
            BtnMap.OnClientClick = "return Validate();";
            if (!IsPostBack)
            {
                var institutioncode = Convert.ToString(Session["InstitutionCode"]);

                if (string.IsNullOrEmpty(institutioncode))
                {
                    Response.Redirect("~/AccessDenied");
                    return;
                }
                BtnMap.OnClientClick = "return Validate();";
                LoadPayers();
            }
        }
        /// <summary>
        /// Runs a text command on a new connection and returns the filled table; the finally block
        /// closes and disposes the connection and the adapter even when Fill throws.
        /// </summary>
        private DataTable GetData(SqlCommand cmd)
        {
            var dt = new DataTable();
            var strConnString = ConfigurationManager.ConnectionStrings["ConStr"].ConnectionString;
            var con = new SqlConnection(strConnString);
            var sda = new SqlDataAdapter();
            cmd.CommandType = CommandType.Text;
            cmd.Connection = con;
            try
            {
                con.Open();
                sda.SelectCommand = cmd;
                sda.Fill(dt);
                return dt;
            }
            finally
            {
                con.Close();
                sda.Dispose();
                con.Dispose();
            }
        }
        /// <summary>
        /// Lists payers of any institution that have no mapping row for the session ministry in
        /// the session institution; rows with a null AgentName are left out.
        /// </summary>
        public void LoadPayers()
        {

            const string strQuery = @"SELECT  DISTINCT Payer.AgentID, ltrim(Payer.AgentName) as AgentName, Payer.InstitutionCode, Payer.AgentUTIN, Payer.PresentAddress, Payer.PhoneNO, Payer.Coybustypecode, Payer.LgaID, Payer.Email
FROM    dbo.Payer
        LEFT JOIN dbo.MappedPayer ON MappedPayer.AgentUTIN = Payer.AgentUTIN
                                     AND MappedPayer.InstitutionCode = {1}
                                     AND MinID = {0}
WHERE   MappedPayaID IS NULL AND  Payer.AgentName IS NOT NULL ORDER BY AgentName ASC;";

            // Placeholder {0} receives the ministry and {1} the institution; both are converted to
            // int first, so missing session values become 0.
            var strQuery1 = string.Format(strQuery, Convert.ToInt32(Session["MinID"]), Convert.ToInt32(Session["InstitutionCode"]));

            var cmd = new SqlCommand(strQuery1);
            var dt = GetData(cmd);
            rptMappedPayer.DataSource = dt;
            rptMappedPayer.DataBind();

        }
        public void GetSelectedRecords()
        {
            var ISerror = false;
            int checkMonitor = 0;
            try
            {
                // Ticked rows are mapped one at a time in repeater order; the first failure
                // returns, and rows mapped before it stay mapped.
                foreach (RepeaterItem item in rptMappedPayer.Items)
                {
                    var chkBox = (CheckBox)item.FindControl("cbSelect");
                    if (chkBox != null && chkBox.Checked)
                    {
                        checkMonitor++;
                        var monAccountID = (HiddenField)item.FindControl("HiddenAgentID");
                        var accountIDValue = monAccountID.Value;
                        var HiddenlgaIdID = (HiddenField)item.FindControl("HiddenlgaId");
                        var HiddenEmailID = (HiddenField)item.FindControl("HiddenEmail");
                        var HiddenlgalueId = HiddenlgaIdID.Value;
                        var HiddenEmailueId = HiddenEmailID.Value;

                        if (accountIDValue != null)
                        {
                            var harmid = Convert.ToString(accountIDValue);
                            var agentname = (Label)item.FindControl("Lblagentname");
                            var agentutin = (Label)item.FindControl("Lblagentutin");
                            var tel = (Label)item.FindControl("Lbltel");
                            var addr = (Label)item.FindControl("Lbladdr");

                            // The generated key becomes the business type code, which
                            // MappedSelectedPayer parses with Convert.ToInt32; a non-numeric key
                            // throws and ends in the Issues redirect.
                            var bustype = Hash512Helper.GetUniqueKey(2);
                            Session["lblHarmID"] = harmid;
                            // These labels pass the row to MappedSelectedPayer, which reads its
                            // values back from them instead of taking parameters.
                            Lblpayaname.Text = Convert.ToString(agentname.Text.Trim());
                            Lblpayautin.Text = Convert.ToString(agentutin.Text);
                            Lblbuscoyid.Text = bustype;
                            Lblpayaid.Text = harmid;
                            LblgaId.Text = Convert.ToString(HiddenlgalueId);
                            LblEmail.Text = Convert.ToString(HiddenEmailueId);
                            LblPhone.Text = Convert.ToString(tel.Text);
                            TxtLocAdd.Text = Convert.ToString(addr.Text);
                        }

                        // Status and ErrMsg are read from the object that MappedSelectedPayer
                        // returns for this row.
                        var responseStatus = MappedSelectedPayer();
                        if (responseStatus != null && responseStatus.Status)
                        {
                            LblMsg.Text = responseStatus.ErrMsg;
                            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true);
                            LblGudMsg.Text = responseStatus.ErrMsg;
                            Session["Gudresponsemessage"] = responseStatus.ErrMsg;
                        }
                        else
                        {
                            if (responseStatus != null)
                            {
                                LblMsg.Text = responseStatus.ErrMsg;
                            }
                            LblMsg.Visible = true;
                            BtnMap.Enabled = false;
                            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = responseStatus.ErrMsg;

                            return;
                        }
                    }
                }
                // checkMonitor counts ticked rows; when none are ticked, the selection message is
                // shown in the failure popup and the map button is disabled.
                if (checkMonitor == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    LblMsg.Visible = true;
                    BtnMap.Enabled = false;
                    return;
                }
            }
            catch (Exception exception)
            {
                System.Console.WriteLine(exception);
                var logFiles = new CreateLogFiles();
                logFiles.ErrorLog(Server.MapPath("Logs/ErrorLog"), exception.Message);
                ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString());
                ISerror = true;
            }
            if (ISerror)
            {
                Response.Redirect("~/Issues");
            }
            // Reached only when at least one row was ticked and none failed, so the popup shows
            // the last success message saved in Session["Gudresponsemessage"].
            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true);
            LblGudMsg.Text = Session["Gudresponsemessage"].ToString();
        }
        /// <summary>
        /// Builds the entity from the hand-off labels and from session values such as the ministry,
        /// user name and user ID. What it returns is this same Mappedpayer object, not the
        /// mappedstatus value the service call gives back.
        /// </summary>
        private Zaldetor.Core.Entity.Mappedpayer MappedSelectedPayer()
        {
            var mappedpayer = new Zaldetor.Core.Entity.Mappedpayer()
            {
                AgentId = Convert.ToInt64(Lblpayaid.Text),
                AgentName = Lblpayaname.Text,
                AgentUtin = Lblpayautin.Text,
                Coybustypecode = Convert.ToInt32(Lblbuscoyid.Text),
                InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                MinId = Convert.ToInt32(Session["MinID"]),
                Mappedby = Convert.ToString(Session["UserName"]),
                MappedbyId = Convert.ToInt32(Session["UserID"]),
                MappedDate = DateTime.Now,
                LgaId = Convert.ToInt32(LblgaId.Text),
                Email = Convert.ToString(LblEmail.Text),
                Telephone = Convert.ToString(LblPhone.Text),
                Address = Convert.ToString(TxtLocAdd.Text)
            };

            var employeeRecordServices = new MappedPayerServices();

            var mappedstatus = employeeRecordServices.MappedPayer_InsertOrUpdate(mappedpayer);
            return mappedpayer;
        }
        protected void BtnMap_OnClick(object sender, EventArgs e)
        {
            GetSelectedRecords();
        }
    }
}
