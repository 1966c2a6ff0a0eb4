/*
 * Shows an agent's pending assessment records for the institution and tax year held in session,
 * and lets permitted users roll back the rows they tick. On first load it copies the institution
 * code and agent id from session into labels. A stored procedure then fills the repeater and the
 * agent header labels, and a permission procedure decides whether the reversal button is shown.
 * Clicking that button sends each checked row's revenue reference to a rollback procedure and
 * reports the outcome through a client popup. Errors in either path are logged and send the user
 * to the Issues page.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Serilog;
using Zaldetor.DataAccess.Utils;
using Newtonsoft.Json;
using System.Linq;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Zaldetor.DataAccess.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    /// <summary>
    /// Web Forms page whose repeater rows carry a checkbox and a hidden revenue reference that the
    /// reversal step reads back on postback.
    /// </summary>
    public class PendingAsstDetails : System.Web.UI.Page
    {
        protected Button BtnTriggerMsg;
        protected Label LblGudInformation;
        protected Label LblBadInformation;
        protected Label LblGudMsg;
        protected PlaceHolder PhlkGoBack;
        protected HtmlAnchor lkGoBack;
        protected Label LblgeturlInstcode;
        protected Label LblAgentName;
        protected Label LblAgentAddress;
        protected Label LblMsg;
        protected Label LblMinName;
        /// <summary>
        /// Holds the session institution code that both stored procedures receive; as a label it
        /// keeps its text across postbacks.
        /// </summary>
        protected Label lbl_InstitutionCode;
        protected Label LblAgentID;
        protected Label lbl_AssReposID;
        protected Button Btnapprd;
        protected Label Lblast;
        protected Label Label1;
        protected Repeater RptViewAssReposCom;

        /// <summary>
        /// On first load the labels are filled before the data queries run, because both queries
        /// read the labels rather than the session.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {

                lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                LblAgentID.Text = Convert.ToString(Session["asspayaUTIN"]);
                string year = Convert.ToString(Session["selectedyr"]);
                // The go-back link stays visible unless DisableGoBack holds a non-empty value.
                if (string.IsNullOrEmpty(Convert.ToString(Session["DisableGoBack"])))
                {
                    PhlkGoBack.Visible = true;
                }
                else
                {
                    PhlkGoBack.Visible = false;
                }
                UserLevelId();
                GetUserAssessmentDeletePermission();
            }
            // This check runs on every request, so on first load it comes after the queries have
            // already used an empty institution code.
            if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }

            LblgeturlInstcode.Text = Convert.ToString(Session["InstitutionCode"]);
        }

        /// <summary>
        /// Loads the records and, when none come back, shows the returned status message in LblMsg.
        /// </summary>
        private void UserLevelId()
        {
            MessageClass responseMessage = DisplayHarmReport();
            if (!responseMessage.IsSuccessful)
            {
                LblMsg.Text = responseMessage.StatusMessage;
                return;
            }
        }

        /// <summary>
        /// The reversal button is shown only to users for whom the permission procedure returns
        /// rows; a non-numeric session user id makes Convert.ToInt32 throw, and nothing here
        /// catches it.
        /// </summary>
        private void GetUserAssessmentDeletePermission()
        {
            string ObjUserID = SessionNullChecker.ObjectToString(Session["UserID"]);

            SqlCommand cmd = new SqlCommand("GetUserAssessmentDeletePermission");
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@UserID", Convert.ToInt32(ObjUserID));
            cmd.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
            DataSet SqlSelectDataSet = DbUtils.SqlSelectDataSet(cmd);
            // Permission needs exactly one result table with at least one row; zero tables, extra
            // tables or an empty table all hide the button.
            if (SqlSelectDataSet.Tables.Count == 1 && SqlSelectDataSet.Tables[0].Rows.Count > 0)
            {
                Btnapprd.Visible = true;
            }
            else
            {
                Btnapprd.Visible = false;
            }
        }
        /// <summary>
        /// Returns StatusId 1 when rows are found and -1 with a waiting message when none are; on
        /// an exception it logs, mails the error and redirects.
        /// </summary>
        private MessageClass DisplayHarmReport()
        {

            MessageClass responseMessage = new MessageClass();
            bool huntIssue = false;

            try
            {
                // Opens the shared connection that the command below is bound to.
                DbConnection.OpenConnection();

                SqlCommand stmtSelectList = new SqlCommand("dbo.MinAsstClearDetailsUpdate", DbConnection.Con)
                {
                    CommandType = CommandType.StoredProcedure,
                };

                stmtSelectList.Parameters.AddWithValue("@AgentUTIN", LblAgentID.Text);
                stmtSelectList.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
                stmtSelectList.Parameters.AddWithValue("@TaxYear", Convert.ToString(Session["selectedyr"]));

                DataTable dtStaffs = DbUtils.SqlSelect(stmtSelectList);
                string ajson = JsonConvert.SerializeObject(dtStaffs);
                Console.WriteLine(dtStaffs);
                if (dtStaffs.Rows.Count > 0)
                {

                    RptViewAssReposCom.DataSource = dtStaffs;
                    RptViewAssReposCom.DataBind();
                    // Field<decimal> throws if any row holds DBNull or a non-decimal value there,
                    // which sends control to the catch; for rows of 1500.50 and 250 the sum is
                    // 1750.50, shown as "1,750.50".
                    decimal sum = dtStaffs.AsEnumerable().Sum(row => row.Field<decimal>("OutStandingLiabilities"));

                    // After DataBind the last control the repeater built is searched for
                    // lblunpaid, so the markup must end the repeater with an item that contains
                    // that label.
                    Label lblIDUnpaid = (Label)RptViewAssReposCom.Controls[RptViewAssReposCom.Controls.Count - 1].Controls[0].FindControl("lblunpaid");
                    lblIDUnpaid.Text = sum.ToString("N2");
                    // The header fields come from the first row only, so every row is taken to
                    // belong to the same agent.
                    LblAgentName.Text = dtStaffs.Rows[0]["AgentName"].ToString();
                    LblMinName.Text = dtStaffs.Rows[0]["MinName"].ToString();
                    LblAgentAddress.Text = dtStaffs.Rows[0]["PresentAddress"].ToString();
                    responseMessage.StatusId = 1;
                }
                else
                {
                    responseMessage.StatusMessage = "No Record Found, Awaiting Assessment.";
                    responseMessage.StatusId = -1;
                }
            }
            catch (Exception unknow)
            {
                Console.WriteLine(unknow);
                CreateLogFiles ErrorLog2 = new CreateLogFiles();
                ErrorLog2.ErrorLog(Server.MapPath("Logs/ErrorLog"), unknow.Message);
                ExceptionLogging.SendErrorTomail(unknow, System.Web.HttpContext.Current.Request.Url.ToString());
                huntIssue = true;
            }

            // Response.Redirect with one argument ends the response, so on this path the
            // connection check below is not reached.
            if (huntIssue == true)
            {
                Response.Redirect("~/Issues");
            }
            DbConnection.CheckConnection();
            return responseMessage;
        }

        /// <summary>
        /// Each read rebuilds the logo path and stores it in Session["path"]; for institution code
        /// ABC it gives ~/assets/global/img/loginimage/ABC/logo.png.
        /// </summary>
        protected string InslogintImg
        {
            get
            {

                string url = "~/assets/global/img/loginimage/" + LblgeturlInstcode.Text + "/logo.png";
                Session["path"] = url;
                return url;
            }
        }

        /// <summary>
        /// Processes checked rows in repeater order, one procedure call per row, and stops at the
        /// first failure; rows already rolled back stay rolled back.
        /// </summary>
        public void GetSelectedRecordsForReversal()
        {
            string UserID = SessionNullChecker.ObjectToString(Session["UserID"]);
            string UserName = SessionNullChecker.ObjectToString(Session["UserName"]);
            MessageClass responseMessage = new MessageClass();
            var huntIssue = false;
            int records = 0;
            try
            {
                foreach (RepeaterItem item in this.RptViewAssReposCom.Items)
                {
                    CheckBox cb = (CheckBox)item.FindControl("cbSelect");
                    // Items without a cbSelect checkbox, or whose box is unticked, are skipped and
                    // are not counted.
                    if (cb != null && cb.Checked)
                    {
                        records = records + 1;
                        HiddenField IdHfRevenueRefNo = (HiddenField)item.FindControl("HfRevenueRefNo");
                        string RevenueRefNo = IdHfRevenueRefNo.Value;

                        SqlCommand cmd = new SqlCommand("[usp_AutomaticallyRollBackDuplicateAssessment]");
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@RevenueRefNo", RevenueRefNo);
                        cmd.Parameters.AddWithValue("@UserName", Convert.ToString(UserName));
                        cmd.Parameters.AddWithValue("@UserID", Convert.ToInt32(UserID));
                        // The procedure reports its message and error id through these output
                        // parameters, which are read after execution.
                        cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                        cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                        cmd.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                        cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;

                        int result = DbUtils.ExecuteSqlCommandWitReturn(cmd);

                        var ErrMessage = (string)cmd.Parameters["@ErrMsg"].Value;
                        // A DBNull output value makes this cast throw, which is then handled as an
                        // error.
                        var ErrLogID = (int)cmd.Parameters["@ErrID"].Value;

                        // A positive result counts as success, and the procedure's message is
                        // shown and kept in session for the final popup.
                        if (result > 0)
                        {
                            responseMessage.StatusMessage = ErrMessage;
                            LblMsg.Text = responseMessage.StatusMessage;
                            LblMsg.Visible = true;
                            Session["responsemessage"] = LblMsg.Text;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                            LblGudMsg.Text = LblMsg.Text;
                        }
                        else
                        {
                            if (result <= 0)
                            {
                                LblMsg.Text = "Unable To process your request.";
                            }
                            Session["responsemessage"] = LblMsg.Text;
                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                            LblGudMsg.Text = Session["responsemessage"].ToString();
                            LblGudInformation.Text = "Unsuccessful Transaction Information";
                            // Returning here skips the success text at the end, so the popup keeps
                            // the failure heading.
                            return;
                        }

                    }

                }
                // With no ticked rows nothing has been written to the session message, so the
                // method must stop before reading it below.
                if (records == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    return;
                }
            }
            catch (Exception unknow)
            {
                Console.WriteLine(unknow);
                // A new SQL Server logger is built for each failure and writes to the dbo.Logs
                // table through Constants.Conn.
                var log = new LoggerConfiguration()
           .WriteTo.MSSqlServer(
               connectionString: Constants.Conn,
               tableName: "Logs",
               columnOptions: null,
               schemaName: "dbo",
               restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
               batchPostingLimit: 50
               )
                .CreateLogger();
                log.Fatal("Method:GetSelectedRecordsForReversal, Page: PendingAsstDetails - thrown an error - " + unknow.Message);
                huntIssue = true;
            }

            if (huntIssue == true)
            {
                Response.Redirect("~/Issues");
            }
            // Reached only when every checked row succeeded, so responsemessage holds the last
            // row's message.
            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
            LblGudMsg.Text = Session["responsemessage"].ToString();
            LblGudInformation.Text = "Successful Transaction Information";
        }

        /// <summary>
        /// The reversal button is visible only after the permission check in Page_Load passes.
        /// </summary>
        protected void Btnapprd_Click(object sender, EventArgs e)
        {
            GetSelectedRecordsForReversal();
        }

        /// <summary>
        /// Sends the user back to the ministry clearance page.
        /// </summary>
        protected void lkGoBack_ServerClick(object sender, EventArgs e)
        {
            Response.Redirect("~/MinistryClearance");
        }
    }
}
