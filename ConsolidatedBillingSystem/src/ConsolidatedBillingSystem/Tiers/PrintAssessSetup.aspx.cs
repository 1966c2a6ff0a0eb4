/*
 * Shows one generated assessment for printing. On first load, Page_Load sends a session without an
 * institution code to AccessDenied, otherwise it copies the assessment ID, institution code and
 * ministry ID into labels, and UserLevelId then picks DisplayHarmReport or DisplayMinReport. Those
 * labels are the state the query methods read, so they must be filled before UserLevelId runs.
 * Either display method binds the procedure's rows to the repeater, totals OutStandingLiabilities
 * into the footer and fills the agent and ministry name labels. AppearReport and
 * AppearReportAssReposHarm run inline SQL over the same labels, and InslogintImg builds the
 * institution's logo path.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using static ConsolidatedBillingSystem.Global;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zaldetor.DataAccess.Entity;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    /// <summary>
    /// Prints one assessment summary. It chooses the harmonized or the per-ministry query by
    /// comparing the session status with the configured value.
    /// </summary>
    public class PrintAssessSetup : System.Web.UI.Page
    {

        #region variable declaration
        /// <summary>
        /// The connection is created per page instance but opened only by AppearReport.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        /// <summary>
        /// AppearReport sets _cmd and _str on each call, and they keep its last command and query
        /// text.
        /// </summary>
        private SqlCommand _cmd;
        private string _str;
        #endregion

        protected Label LblgeturlInstcode;
        protected Label LblMinName;
        protected Label LblMsg;
        protected Label LblAgentName;
        protected Label lbl_InstitutionCode;
        protected Label LblMinID;
        protected Label lbl_AssReposID;
        protected Label Lblast;
        protected Repeater RptViewAssReposCom;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Everything below runs only on the first request, so on postbacks no query reruns and
            // the session is not checked again.
            if (!IsPostBack)
            {
                if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
                {
                    Response.Redirect("~/AccessDenied");
                    return;
                }
                LblgeturlInstcode.Text = Convert.ToString(Session["InstitutionCode"]);
                // The ?? falls back to the query string's id only when Session["lblID"] is null,
                // not when it holds an empty string. With both missing, Convert.ToString gives ""
                // and the procedure receives an empty assessment ID.
                lbl_AssReposID.Text = Convert.ToString(Session["lblID"] ?? Request.QueryString["id"]);
                lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                // LblMinID is also the MinID for AppearReport's inline query.
                LblMinID.Text = Convert.ToString(Session["MinID"]);
                UserLevelId();
            }
        }

        private void UserLevelId()
        {
            MessageClass responseMessage = new MessageClass();
            // String == is ordinal and case-sensitive, so a session value of "True" against a
            // configured "true" takes the ministry branch.
            string HarmonizedStatus1 = Convert.ToString(Session["HarmonizedStatus"]);
            string HarmonizedStatus2 = Configs.HarmonizedStatus;
            // Check to see if the harmonized status is true or false.
            if (HarmonizedStatus1 == Convert.ToString(HarmonizedStatus2))
            {
                // Both branches handle a failed result the same way: the message goes to LblMsg
                // and the repeater stays unbound.
                responseMessage = DisplayHarmReport();
                if (!responseMessage.IsSuccessful)
                {
                    LblMsg.Text = responseMessage.StatusMessage;
                    return;
                }
            }
            else
            {
                responseMessage = DisplayMinReport();
                if (!responseMessage.IsSuccessful)
                {
                    LblMsg.Text = responseMessage.StatusMessage;
                    return;
                }
            }
        }

        /// <summary>
        /// This uses the ministry ID copied into LblMinID from Session["MinID"]. DisplayHarmReport
        /// differs only in taking it from Session["harminisID"].
        /// </summary>
        protected MessageClass DisplayMinReport()
        {
            MessageClass responseMessage = new MessageClass();
            SqlCommand stmtSelectDetails = new SqlCommand("dbo.SelectGeneratedAssesst")
            {
                CommandType = CommandType.StoredProcedure,
            };
            // AddWithValue sends all three values as strings taken from the labels, so an absent
            // ministry ID reaches the procedure as an empty string, whereas DisplayHarmReport
            // sends the integer 0.
            stmtSelectDetails.Parameters.AddWithValue("@AssReposID", lbl_AssReposID.Text);
            stmtSelectDetails.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
            stmtSelectDetails.Parameters.AddWithValue("@MinID", LblMinID.Text);


            DataTable dtStaffs = DbUtils.SqlSelect(stmtSelectDetails);
            string ajson = JsonConvert.SerializeObject(dtStaffs);
            Console.WriteLine(dtStaffs);
            if (dtStaffs.Rows.Count > 0)
            {
                RptViewAssReposCom.DataSource = dtStaffs;
                RptViewAssReposCom.DataBind();
                // This throws if OutStandingLiabilities is null in any row or is not stored as
                // decimal.
                decimal sum = dtStaffs.AsEnumerable().Sum(row => row.Field<decimal>("OutStandingLiabilities"));
                // The footer is the Repeater's last control. "as Label" yields null if the footer
                // lacks "lblunpaid", and the next line then throws.
                Label lblIDUnpaid = RptViewAssReposCom.Controls[RptViewAssReposCom.Controls.Count - 1].Controls[0].FindControl("lblunpaid") as Label;
                lblIDUnpaid.Text = sum.ToString("N2");
                // Only the first row supplies the agent and ministry names, so rows for other
                // agents or ministries would show under the first row's header.
                LblAgentName.Text = dtStaffs.Rows[0]["AgentName"].ToString();
                LblMinName.Text = dtStaffs.Rows[0]["MinName"].ToString();
                responseMessage.StatusId = 1;
            }
            else
            {
                responseMessage.StatusMessage = "No Record Found, please try again.";
                responseMessage.StatusId = -1;
            }
            return responseMessage;
        }
        /// <summary>
        /// The two display methods repeat the same binding and footer code, so a change to the
        /// column names or the footer lookup has to be made in both.
        /// </summary>
        protected MessageClass DisplayHarmReport()
        {
            MessageClass responseMessage = new MessageClass();
            SqlCommand stmtSelectDetails = new SqlCommand("dbo.SelectGeneratedAssesst")
            {
                CommandType = CommandType.StoredProcedure,
            };
            stmtSelectDetails.Parameters.AddWithValue("@AssReposID", lbl_AssReposID.Text);
            stmtSelectDetails.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
            // Convert.ToInt32 on a missing session value gives 0, which passes MinID 0 to the
            // procedure instead of throwing.
            stmtSelectDetails.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["harminisID"]));

            DataTable dtStaffs = DbUtils.SqlSelect(stmtSelectDetails);
            string ajson = JsonConvert.SerializeObject(dtStaffs);
            Console.WriteLine(dtStaffs);
            if (dtStaffs.Rows.Count > 0)
            {
                RptViewAssReposCom.DataSource = dtStaffs;
                RptViewAssReposCom.DataBind();
                decimal sum = dtStaffs.AsEnumerable().Sum(row => row.Field<decimal>("OutStandingLiabilities"));
                Label lblIDUnpaid = RptViewAssReposCom.Controls[RptViewAssReposCom.Controls.Count - 1].Controls[0].FindControl("lblunpaid") as Label;
                lblIDUnpaid.Text = sum.ToString("N2");
                LblAgentName.Text = dtStaffs.Rows[0]["AgentName"].ToString();
                LblMinName.Text = dtStaffs.Rows[0]["MinName"].ToString();
                responseMessage.StatusId = 1;
            }
            else
            {
                responseMessage.StatusMessage = "No Record Found, please try again.";
                responseMessage.StatusId = -1;
            }
            return responseMessage;
        }
        public void AppearReport()
        {
            // Opening _con while it is still open throws, so each call must reach Close below
            // before another call runs.
            _con.Open();
            // The joins need a Payer row and a Ministry row matching the assessment's institution
            // code, plus at least one PayerAssessDetails row for the given MinID. DISTINCT
            // collapses the detail rows to one name pair per payer and ministry.
            _str = "SELECT DISTINCT Payer.AgentName, Ministry.MinName FROM AssessRepository INNER JOIN dbo.Payer ON Payer.AgentUTIN = AssessRepository.AgentUTIN AND Payer.InstitutionCode = AssessRepository.InstitutionCode INNER JOIN dbo.Ministry ON Ministry.MinID = AssessRepository.MinID AND Ministry.InstitutionCode = AssessRepository.InstitutionCode INNER JOIN dbo.PayerAssessDetails ON PayerAssessDetails.AssReposID = AssessRepository.AssReposID where AssessRepository.AssReposID = @AssReposID and AssessRepository.InstitutionCode = @InstitutionCode and PayerAssessDetails.MinID = @MinID";
            _cmd = new SqlCommand(_str, _con);
            _cmd.Parameters.AddWithValue("@AssReposID", lbl_AssReposID.Text);
            _cmd.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
            _cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
            SqlDataReader dr = _cmd.ExecuteReader();
            // The return of Read is ignored, so with no matching row the indexer below throws and
            // the connection is never closed.
            dr.Read();
            // Only the first row read is used.
            LblMinName.Text = dr["MinName"].ToString();
            LblAgentName.Text = dr["AgentName"].ToString();
            _con.Close();
        }

        public void AppearReportAssReposHarm()
        {
            // Unlike AppearReport, this builds its own connection and command inside using blocks,
            // which dispose them even when Fill or the sum throws.
            string CS = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            using (SqlConnection con = new SqlConnection(CS))
            {
                using (SqlCommand cmd = new SqlCommand("SELECT * FROM VwAssessmentGenerate where AssReposID = @AssReposID and InstitutionCode = @InstitutionCode and MinID = @MinID"))
                {
                    cmd.Parameters.AddWithValue("@AssReposID", lbl_AssReposID.Text);
                    cmd.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
                    // The MinID goes through Convert.ToInt32 and back to a string, so a missing
                    // Session["harminisID"] sends "0" and a non-numeric value throws a
                    // FormatException.
                    cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["harminisID"]).ToString());
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = con;
                    con.Open();
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    // Fill works on the connection already opened above and leaves it open, and
                    // Close and the using block then shut it.
                    sda.Fill(dt);
                    RptViewAssReposCom.DataSource = dt;
                    RptViewAssReposCom.DataBind();
                    // Unlike the Display methods there is no row-count check. An empty table sums
                    // to 0 and shows "0.00".
                    decimal sum = dt.AsEnumerable().Sum(row => row.Field<decimal>("OutStandingLiabilities"));
                    Label lblunpaid = RptViewAssReposCom.Controls[RptViewAssReposCom.Controls.Count - 1].Controls[0].FindControl("lblunpaid") as Label;
                    lblunpaid.Text = sum.ToString("N2");
                    con.Close();
                }
            }
        }

        /// <summary>
        /// For institution code ABC the URL is "~/assets/global/img/loginimage/ABC/logo.png", and
        /// each read also stores that value in Session["path"].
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

    }
}
