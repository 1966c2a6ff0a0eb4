/*
 * Lists fully paid assessments for the signed-in institution by tax year and lets the user open
 * the details for one row. On the first request with an institution code in session, Page_Load
 * fills the tax-year drop-down from the BindTaxYear stored procedure and runs the change handler.
 * The handler binds the repeater and totals from api/DisplayFullyPaidAssessment and the payer
 * count from api/GetFullyPaidPayercounts. A row's ViewDetails command stores the ministry code and
 * tax year in the session keys that AllAssessmentsDetails reads, then redirects. Failures are
 * logged to dbo.Logs through Serilog and redirect to ~/Issues.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Serilog;
using static Zaldetor.DataAccess.Utils.Constants;

namespace ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport
{
    public partial class FullyPaidAssessments : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Nothing is reloaded on postbacks; year changes are handled by
            // DdlTaxYear_OnSelectedIndexChanged.
            if (IsPostBack) { return; }
            // A missing or empty institution code sends the user to ~/AccessDenied before any data
            // is read.
            if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }
            lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
            BindTaxYearOnline();
        }

        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

        /// <summary>
        /// Binds the Year column as both the text and the value, then preselects the second entry.
        /// </summary>
        private void BindTaxYearOnline()
        {
            bool responseExceptionOccured = false;
            try
            {
                using (SqlCommand cmd = new SqlCommand("BindTaxYear") { CommandType = CommandType.StoredProcedure })
                {
                    DataSet ds = StoreProcedureHandler.SqlSelectDataSet(cmd, Conn);
                    DdlTaxYear.DataSource = ds;
                    DdlTaxYear.DataTextField = "Year";
                    DdlTaxYear.DataValueField = "Year";
                    DdlTaxYear.DataBind();
                    DdlTaxYear.SelectedIndex = 1;
                    // Setting SelectedIndex in code raises no SelectedIndexChanged event, so the
                    // handler is called directly with null arguments, which it never reads, to
                    // load data for the preselected year.
                    DdlTaxYear_OnSelectedIndexChanged(null, null);
                }
            }
            catch (Exception exec)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo")
                    .CreateLogger();
                var errorMessageObjFol = "Method:BindTaxYearOnline, Page: FullyPaidAssessments - thrown an error - " + exec.Message;
                logger.Fatal(errorMessageObjFol);
                responseExceptionOccured = true;
            }
            if (responseExceptionOccured)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Binds the repeater and totals first, then the payer count, and only then shows the
        /// summary placeholder.
        /// </summary>
        protected void DdlTaxYear_OnSelectedIndexChanged(object sender, EventArgs e)
        {

            BindAllHarmAssGridViewOnline();
            GetFullyPaidpayercounts();
            this.PlaceHodaHarmsum.Visible = true;
        }

        /// <summary>
        /// Fetches fully paid rows for the session institution and the selected year, binds them to
        /// the repeater and fills the totals; a year value that does not parse as an integer shows
        /// LblMsg and leaves the earlier data in place.
        /// </summary>
        private void BindAllHarmAssGridViewOnline()
        {
            bool responseExceptionOccured = false;
            try
            {
                HttpServiceWrapper httpWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
                int Institutioncode = Convert.ToInt32(Session["InstitutionCode"]);
                bool success;
                success = int.TryParse(DdlTaxYear.SelectedValue, out int taxyear);
                if (!success)
                {
                    LblMsg.Visible = true;
                    return;
                }
                var outstanding =
                    httpWrapper.GetRemoteService<List<HarmonizedDl>>("api/DisplayFullyPaidAssessment/" + Institutioncode + "/" + DdlTaxYear.SelectedValue, null);
                VwSumHarmonizedRepeater.DataSource = outstanding;
                VwSumHarmonizedRepeater.DataBind();

                decimal lb = outstanding.Sum(hc => hc.OutStandingLiabilities);
                decimal AppliedPayment = outstanding.Sum(hc => hc.AmountPaid);
                decimal TotalLiabilities = outstanding.Sum(hc => hc.TotalLiabilities);
                // RecordCount is summed across rows, while PayerCount is the number of rows; e.g.
                // three rows with RecordCount 4, 2 and 1 give 7 items and show 3 in
                // LblAgencycount.
                int Recordcount = outstanding.Sum(hc => hc.RecordCount);
                int PayerCount = outstanding.Count();
                LblAssAmt.Text = TotalLiabilities.ToString("N");
                LblAgencycount.Text = string.Format("{0:n0}", Convert.ToInt32(PayerCount));
                LblPayAmt.Text = AppliedPayment.ToString("N");
                Lblbalances.Text = lb.ToString("N");
                // Each row's share is its lbltotalAssAmt text divided by the LblAssAmt text times
                // 100, with both parsed back from formatted labels; e.g. 250.00 of 1,000.00 shows
                // 25.00.
                foreach (RepeaterItem item in VwSumHarmonizedRepeater.Items)
                {
                    Label lblLiabilityAmaount = item.FindControl("lbltotalAssAmt") as Label;
                    Label lblTotalPaymentAmount = item.FindControl("LblTAssPercent") as Label;
                    // The zero check on the total avoids a division by zero when no liabilities
                    // were returned, and the percentage labels then keep their bound text.
                    if (lblLiabilityAmaount != null && LblAssAmt.Text != null && Convert.ToDecimal(LblAssAmt.Text) != 0)
                    {

                        decimal assPercentageAmount = Convert.ToDecimal(lblLiabilityAmaount.Text) / Convert.ToDecimal(LblAssAmt.Text) * 100;
                        if (lblTotalPaymentAmount != null)
                            lblTotalPaymentAmount.Text = assPercentageAmount.ToString("N2");
                    }
                }

                // Both item labels show the same summed RecordCount.
                LblAssItem.Text = string.Format("{0:n0}", Convert.ToInt32(Recordcount.ToString()));
                LblPayItems.Text = string.Format("{0:n0}", Convert.ToInt32(Recordcount.ToString()));
                LblMsg.Visible = false;
            }
            catch (Exception exec)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo")
                    .CreateLogger();
                var errorMessageObjFol = "Method:BindTaxYearOnline, Page: FullyPaidAssessments - thrown an error - " + exec.Message;
                logger.Fatal(errorMessageObjFol);
                responseExceptionOccured = true;
            }
            if (responseExceptionOccured)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Shows the number of rows from api/GetFullyPaidPayercounts in Lblpayercount, using the
        /// same year check as BindAllHarmAssGridViewOnline.
        /// </summary>
        private void GetFullyPaidpayercounts()
        {
            bool responseExceptionOccured = false;
            try
            {
                HttpServiceWrapper httpWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
                int Institutioncode = Convert.ToInt32(Session["InstitutionCode"]);
                bool success;
                success = int.TryParse(DdlTaxYear.SelectedValue, out int taxyear);
                if (!success)
                {
                    LblMsg.Visible = true;
                    return;
                }
                var payercount =
                    httpWrapper.GetRemoteService<List<HarmonizedDl>>("api/GetFullyPaidPayercounts/" + Institutioncode + "/" + DdlTaxYear.SelectedValue, null);
                int PayerCount = payercount.Count();
                Lblpayercount.Text = string.Format("{0:n0}", Convert.ToInt32(PayerCount));


            }
            catch (Exception exec)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo")
                    .CreateLogger();
                var errorMessageObjFol = "Method:GetFullyPaidpayercounts, Page: FullyPaidAssessments - thrown an error - " + exec.Message;
                logger.Fatal(errorMessageObjFol);
                responseExceptionOccured = true;
            }
            if (responseExceptionOccured)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Handles repeater commands; CommandArgument is read as the ministry code.
        /// </summary>
        protected void VwSumHarmonizedRepeater_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            bool exceptionOccured = false;
            int payerSearch = Convert.ToInt32(e.CommandArgument);
            try
            {
                // Only ViewDetails stores the session values, but any command that reaches the end
                // of the method is redirected to ~/FullyPaidAsstDetails.
                if (e.CommandName.Equals("ViewDetails"))
                {
                    Session["lblministryCode"] = payerSearch;
                    // The year is stored as the drop-down's string value, which
                    // AllAssessmentsDetails converts with Convert.ToInt32.
                    Session["lblDdlTaxYear"] = DdlTaxYear.SelectedValue;
                }
            }
            catch (Exception ex)
            {
                var loggerViewFully = new LoggerConfiguration()
                     .WriteTo.MSSqlServer(Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, schemaName: "dbo")
                     .CreateLogger();
                var errorMessageObjLimViewFully = "Method:VwSumHarmonizedRepeater_OnItemCommand, Page: FullyPaidAssessments - thrown an error - " + ex.Message;
                loggerViewFully.Fatal(errorMessageObjLimViewFully);
                exceptionOccured = true;
            }
            if (exceptionOccured)
            {
                Response.Redirect("~/Issues");
            }

            Response.Redirect("~/FullyPaidAsstDetails");
        }


    }
}
