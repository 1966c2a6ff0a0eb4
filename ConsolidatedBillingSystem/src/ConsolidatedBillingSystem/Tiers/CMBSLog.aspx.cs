/*
 * Lists stored log entries in the rptpayapayledger repeater and lets the user delete one entry
 * through a stored procedure. Page_Load binds the list through LogsData only on the first request.
 * rptpayapayledger_ItemCommand handles the delete and shows the outcome in a modal. Geturl maps
 * the request's host domain to an institution code using GetDomainNameFromRequest and IsLocal. A
 * handler that fails writes a Fatal entry to the Logs table through a new Serilog logger and then
 * redirects to ~/Issues.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using Serilog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Zaldetor.DataAccess.Utils;
using System.Web;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using System.Configuration;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class CMBSLog : System.Web.UI.Page
    {
        /// <summary>
        /// Holds the table LogsData last bound; it starts empty and is replaced, not merged, on
        /// each successful load.
        /// </summary>
        public DataTable TableData = new DataTable();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding happens only when the request is not a postback, so a delete postback does
            // not reload the list here.
            if (!IsPostBack) LogsData();
        }
        public DataTable LogsData()
        {
            // Set in the catch so the redirect runs after the try/catch, because Response.Redirect
            // ends the response by throwing ThreadAbortException, which the general catch would
            // otherwise intercept.
            bool issueId = false;
            try
            {
                SqlCommand cmd = new SqlCommand("[uspRetrieveLogs]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                DataTable tcSalesOnOTC = StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
                rptpayapayledger.DataSource = tcSalesOnOTC;
                rptpayapayledger.DataBind();
                TableData = tcSalesOnOTC;
                return TableData;
            }
            catch (Exception ex)
            {
                // A new logger is built for each failure and writes to the Logs table over the
                // same connection string as the data calls.
                var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                        .CreateLogger();
                logger.Fatal("Method: LogsData; Page: CMBSLog thrown an error - " + ex.Message);
                issueId = true;
            }
            if (issueId)
            {
                Response.Redirect("~/Issues");
            }
            return null;
        }
        private static string GetDomainNameFromRequest(HttpRequest request)
        {
            // Takes the end of the host: one label, a dot, a label of one to three characters and
            // optionally one more such label. For "portal.example.gov.ng" the leftmost match that
            // reaches the end is "example.gov.ng". A host with no dot, such as "localhost", gives
            // no match and null.
            Match matches = Regex.Match(request.Url.Host, "([^.]+\\.[^.]{1,3}(\\.[^.]{1,3})?)$");
            string uxAgencyName = matches.Groups[1].Success ? matches.Groups[1].Value : null;
            return uxAgencyName;
        }
        private static bool IsLocal
        {
            // Authority includes the port, so "localhost:44300" still counts as local.
            get { return HttpContext.Current.Request.Url.Authority.Contains("localhost"); }
        }
        private void Geturl()
        {
            if (IsLocal)
            {
                return;
            }
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
            SqlCommand cmd = new SqlCommand();
            if (con.State == ConnectionState.Closed)
            {
                con.Open();
            }
            string portUrl = GetDomainNameFromRequest(Request);
            // With no recognised domain there is nothing to look up, so the connection is closed
            // before returning.
            if (string.IsNullOrWhiteSpace(portUrl))
            {
                con.Close();
                return;
            }
            cmd = new SqlCommand("usp_StateUrl_Compare", con)
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.Add("@StateUrlName", SqlDbType.VarChar).Value = portUrl;
            SqlDataReader dr = cmd.ExecuteReader();
            // Only the first row is read; if the procedure returns none, the label keeps its
            // previous text.
            dr.Read();
            if (dr.HasRows)
            {
                LblgeturlInstcode.Text = dr["InstitutionCode"].ToString();
            }
            con.Close();
        }
       
        protected void rptpayapayledger_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            bool issueId = false;
            // Convert.ToString turns a null argument into an empty string, which Convert.ToInt32
            // later rejects with an exception that reaches the catch.
            string commandArgument = Convert.ToString(e.CommandArgument);
            try
            {
                if (e.CommandName.Equals("deleteLog"))
                {
                    SqlCommand cmd = new SqlCommand("[uspDeleteTreatedLogs]")
                    {
                        CommandType = CommandType.StoredProcedure
                    };
                    // The output parameters are added before execution so their values can be read
                    // back from cmd afterwards.
                    cmd.Parameters.AddWithValue("@logId", Convert.ToInt32(commandArgument));
                    cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                    cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                    cmd.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                    cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                    int statusSaved = StoreProcedureHandler.ExecuteSqlCommand(cmd, Constants.Conn);
                    // The direct casts throw if the procedure leaves either output as NULL, which
                    // sends control to the catch and the redirect.
                    string reply = (string)cmd.Parameters["@ErrMsg"].Value;
                    int replyId = (int)cmd.Parameters["@ErrID"].Value;
                    // A positive ErrID counts as success and styles the modal green; zero or a
                    // negative value shows the same message in a red, danger-styled modal.
                    if (replyId > 0)
                    {
                        LblMsg.Text = reply;                     
                        // Both branches register the same startup script, so ShowPopupGud runs on
                        // the returned page to open the modal.
                        ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true);
                        lblHeadInfo.Text = "Successful Transaction Information";
                        lblHeadInfo.ForeColor = Color.Green;
                        lblHeadInfo.Visible = true;
                        LblGudMsg.Text = LblMsg.Text;
                        myModalGud.Attributes.Add("class", "modal modal-success fade");
                    }
                    else
                    {
                        LblMsg.Text = reply;
                        ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true);
                        lblHeadInfo.Text = "Unsuccessful Transaction Information";
                        lblHeadInfo.ForeColor = Color.Red;
                        myModalGud.Attributes.Add("class", "modal modal-danger fade");
                        lblHeadInfo.Visible = true;
                        LblGudMsg.Text = LblMsg.Text;
                    }
                }
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                        .CreateLogger();
                logger.Fatal("Page: rptpayapayledger_ItemCommand; Page: CMBSLog thrown an error - " + ex.Message);
                issueId = true;
            }
            if (issueId)
            {
                Response.Redirect("~/Issues");
            }
        }
    }
}
