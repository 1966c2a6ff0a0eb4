/*
 * Lets a user with a session user name find a payer's unpaid assessments within a chosen ministry
 * and disable duplicate entries row by row. Page_Load turns away requests without that session
 * value and fills the ministry list. btnSearch_Click runs the search and stores the payer UTIN in
 * session once rows come back. Deleting a row calls a stored procedure; on a negative status,
 * PayerUnpaidAssessmentDetailsRebuild reruns the search using the session UTIN and the current
 * ministry selection. Failures are logged as Fatal to the Logs table and redirect to ~/Issues.
 */
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.DataAccess.Utils;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class CleanDuplicate : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The check runs only on the first request; postbacks are not checked again here.
                if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
                {
                    Response.Redirect("~/AccessDenied");
                    return;
                }
                else
                {
                    BindMinistry();
                }
            }
        }     
        protected void BindMinistry()
        {
            bool issueId = false;
            try
            {
                // A missing session value converts to 0, so the list is then requested for
                // institution code 0.
                int institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                Ministry ministry = new Ministry
                {
                    InstitutionCode = institutionCode
                };
                MinistryService ministryService = new MinistryService();
                List<Ministry> ministryList = ministryService.tblMinistry_List(ministry);
                DdlMin.DataSource = ministryList;
                DdlMin.DataTextField = "MinName";
                DdlMin.DataValueField = "MinID";
                DdlMin.DataBind();
                // The placeholder is inserted after DataBind so it stays at the top; its value "0"
                // is numeric.
                DdlMin.Items.Insert(0, new ListItem("-- Select Ministry Name --", "0"));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                        .CreateLogger();
                logger.Fatal("Method: BindMinistry thrown an error | Page: CleanDuplicate.aspx - " + ex.Message);
                issueId = true;
            }
            // Redirecting outside the catch keeps the ThreadAbortException thrown by
            // Response.Redirect away from the general catch.
            if (issueId)
            {
                Response.Redirect("~/Issues");
            }
        }       
        private void PayerUnpaidAssessmentDetails()
        {
            bool issueId = false;
            try
            {
                // TryParse rejects only non-numeric values; the placeholder "0" passes and is sent
                // as MinID 0.
                bool isvalid = int.TryParse(this.DdlMin.SelectedValue, out int minId);
                if (!isvalid)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid MDA selection";
                    return;
                }
                SqlCommand cmd = new SqlCommand("[usp_AssPayerWithLiabilities]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                // Institution, ministry and payer UTIN narrow the liability search; the UTIN is
                // sent exactly as typed, with no trimming.
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToInt64(minId));
                cmd.Parameters.AddWithValue("@AgentUtin", Convert.ToString(txtPayerUtin.Text));
                DataTable res = StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
                // An empty or null result leaves the repeater bound as before and the session UTIN
                // unchanged.
                if (res != null && res.Rows.Count > 0)
                {
                    this.rptCleanDuplicate.DataSource = res;
                    this.rptCleanDuplicate.DataBind();
                    // Saved only after a non-empty result, so PayerUnpaidAssessmentDetailsRebuild
                    // repeats the last search that found rows, even if the text box has changed
                    // since.
                    Session["AgentUtin"] = Convert.ToString(txtPayerUtin.Text);
                }
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                        .CreateLogger();
                logger.Fatal("Method: PayerUnpaidAssessmentDetails; Page: CleanDuplicate thrown an error - " + ex.Message);
                issueId = true;
            }
            if (issueId)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Reruns the search for the delete handler without validating input: the ministry comes
        /// from the current selection and the UTIN from session.
        /// </summary>
        private void PayerUnpaidAssessmentDetailsRebuild()
        {
            bool issueId = false;
            try
            {
                SqlCommand cmd = new SqlCommand("[usp_AssPayerWithLiabilities]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                // Convert.ToInt64 throws on a non-numeric selection, and the catch turns that into
                // the redirect.
                cmd.Parameters.AddWithValue("@MinID", Convert.ToInt64(DdlMin.SelectedValue));
                // If no search has stored a UTIN yet, Convert.ToString yields an empty string.
                cmd.Parameters.AddWithValue("@AgentUtin", Convert.ToString(Session["AgentUtin"]));
                DataTable res = StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
                if (res != null && res.Rows.Count > 0)
                {
                    this.rptCleanDuplicate.DataSource = res;
                    this.rptCleanDuplicate.DataBind();
                }
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                        .CreateLogger();
                logger.Fatal("Method: PayerUnpaidAssessmentDetails; Page: CleanDuplicate thrown an error - " + ex.Message);
                issueId = true;
            }
            if (issueId)
            {
                Response.Redirect("~/Issues");
            }
        }
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // Whitespace-only input is rejected and cleared, so the box is empty on the returned
            // page.
            if (string.IsNullOrWhiteSpace(txtPayerUtin.Text))
            {
                LblMsg.Text = "Please enter a vlaid Payer Utin";
                this.txtPayerUtin.Text = string.Empty;
                return;
            }
            PayerUnpaidAssessmentDetails();
        }

        protected void rptCleanDuplicate_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            bool issueId = false;
            try
            {
                // Any other command from the repeater returns without action.
                if (e.CommandName != "DeleteRow")
                {
                    return;
                }
                // The reference number is read from the row's label; it is null when that label is
                // not found.
                string revenueRefNo = (e.Item.FindControl("lblRevenueRefNo") as Label)?.Text;
                // A non-numeric argument makes Convert.ToInt64 throw, which ends in the redirect.
                long debtId = Convert.ToInt64(e.CommandArgument);//extract the DebtId
                SqlCommand item = new SqlCommand("[usp_DisableDuplicateUnpaidAssessment]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                item.Parameters.AddWithValue("@DebtID", debtId);
                item.Parameters.AddWithValue("@RevenueRefNo", Convert.ToString(revenueRefNo));
                int executeStatus = StoreProcedureHandler.ExecuteSqlCommand(item, Constants.Conn);
                // Only a negative status reloads the grid; a zero or positive status leaves the
                // repeater as it was.
                if (executeStatus < 0)
                {
                    PayerUnpaidAssessmentDetailsRebuild();
                    return;
                }
            }
            catch (Exception ex)
            {
                var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                        .CreateLogger();
                logger.Fatal("Method: rptCleanDuplicate_ItemCommand; Page: CleanDuplicate thrown an error - " + ex.Message);
                issueId = true;
            }
            if (issueId)
            {
                Response.Redirect("~/Issues");
            }
        }
    }
}
