/*
 * Shows, on first load, the list of unapproved payer assessments for the session's institution and
 * ministry, each with a nested detail table and its outstanding total. Page_Load checks the
 * session and binds the outer repeater. Binding raises rptAssPayerApp_OnItemDataBound once per
 * row; that handler runs a stored procedure for the row's assessment and fills the inner repeater
 * and its footer total.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using Hangfire;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers.AssessmentsApproval
{
    public partial class UnAppPayerAsstList : System.Web.UI.Page
    {

        #region Page Load
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks do nothing here, so the lists are not rebuilt on postback.
            if (IsPostBack)
            {

                return;
            }

            // A missing or empty UserName session value sends the user to AccessDenied before any
            // data is read.
            if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }

            AssessPayerAppist();
            LblMsg.Visible = false;


        }
        #endregion
        #region Load payerAssApprovals
        private void AssessPayerAppist()
        {
            bool gotoErrorPage = false;
            try
            {
                string myUserLevelId = Convert.ToString(Session["UserLevelID"]);
                string nonAsstAppUserLevelId = Global.Configs.NonAsstAppUserLevelId;
                // Both branches call the same list method; the configured non-assessment level
                // only adds AssessmentType "NonAsst" to the filter. Missing session values convert
                // to 0.
                if (myUserLevelId == nonAsstAppUserLevelId)
                {
                    var vwAssessRepos = new AssessRepository
                    {
                        MinId = Convert.ToInt32(Session["MinID"]),
                        InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                        AssessmentType = "NonAsst"
                    };
                    var vwAssessRepos1 = new AssessRepositoryService();
                    var vwList1 = vwAssessRepos1.AssessRepository_UnApprovalList(vwAssessRepos);

                    rptAssPayerApp.DataSource = vwList1;
                    rptAssPayerApp.DataBind();

                }
                else
                {
                    var vwAssessReposAllUnApp = new AssessRepository
                    {
                        MinId = Convert.ToInt32(Session["MinID"]),
                        InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                    };
                    var vwAssessRepos11 = new AssessRepositoryService();
                    var vwList2 = vwAssessRepos11.AssessRepository_UnApprovalList(vwAssessReposAllUnApp);
                    rptAssPayerApp.DataSource = vwList2;
                    rptAssPayerApp.DataBind();
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // The error e-mail is queued as a Hangfire background job carrying the request
                // URL, so the page does not wait for it to be sent.
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(), null));

                gotoErrorPage = true;
            }

            // The redirect sits outside the try block so that the exception Response.Redirect
            // raises to end the request is not caught by the catch above.
            if (gotoErrorPage)
            {
                Response.Redirect("~/Issues");
            }
        }
        #endregion
        protected void rptAssPayerApp_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {

            // Header, footer and separator items carry no assessment and are skipped.
            if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem)
            {
                return;
            }

            var repidval = ((HiddenField)e.Item.FindControl("HiddenAssReposID"))?.Value;
            var rptAssessmentByMinsAssesment = ((Repeater)e.Item.FindControl("rptAprvpayerAssDetails"));

            // The session codes are copied into labels, and the label text is then sent as the
            // stored procedure's parameters, so both values go as strings.
            lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
            LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();

            var cmd = new SqlCommand("dbo.SelectGeneratedAsstForApproal");
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@AssReposID", repidval);
            cmd.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
            cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
            var dt = DbUtils.SqlSelect(cmd);
            // The query has already run at this point; an item without the inner repeater simply
            // discards the result.
            if (rptAssessmentByMinsAssesment == null)
            {
                return;
            }

            rptAssessmentByMinsAssesment.DataSource = dt;
            rptAssessmentByMinsAssesment.DataBind();


            if (dt.Rows.Count > 0)
            {
                // Sums OutStandingLiabilities over the inner rows and writes the total into the
                // inner repeater's last control, its footer. For example, rows of 100.50 and 200
                // show "300.50" under a dot-decimal culture.
                var totpaid = dt.AsEnumerable().Sum(row => row.Field<decimal>("OutStandingLiabilities"));
                ((Label)rptAssessmentByMinsAssesment.Controls[rptAssessmentByMinsAssesment.Controls.Count - 1].Controls[0].FindControl("lblunpaid")).Text = totpaid.ToString("N2");
            }
            else
            {

                // Any single assessment with no detail rows makes the message visible for the
                // whole page.
                LblMsg.Text = "No Record Found, please try again.";
                LblMsg.Visible = true;
            }

        }

    }
}
