/*
 * Lists payment summaries per payer for the institution in session, filtered by a tax year picked
 * from a drop-down that is filled from the TaxYear table. On first load BindTaxYearOnline fills
 * the years and selects the first one. It then calls the selection handler, which goes through
 * UserLevelId to one of two bind methods. The two bind methods differ only in the last URL
 * segment: 0, or the ministry code from session. Each one fills the repeater, the summary totals,
 * and each row's share and status labels. A row's ViewDetails command stores its identifier and
 * the year in session and moves to the details page, while failures are logged to the database
 * through Serilog and end in a redirect to Issues.
 */
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web.UI.WebControls;
using Zaldetor.DataAccess.Utils;
using Newtonsoft.Json;
using Serilog;


namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerPaymentsList : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack)
            {
                return;
            }
            if ((string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"]))))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }
            lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
            // LblMinID shows Session["MinID"], but the ministry segment in
            // BindAllPayerClearanceWithSessionMin reads Session["MinistryCode"].
            LblMinID.Text = Convert.ToString(Session["MinID"]);
            BindTaxYearOnline();
        }
        private void BindTaxYearOnline()
        {
            bool flag = false;
            try
            {
                string constr = System.Configuration.ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                using (SqlConnection con = new SqlConnection(constr))
                {
                    // Years are sorted newest first, so SelectedIndex 0 below picks the latest
                    // year that is not deleted.
                    using (SqlCommand cmd = new SqlCommand("SELECT DISTINCT TaxYearID, Year FROM TaxYear WHERE IsDeleted = 0 ORDER BY year desc"))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        con.Open();
                        Ddltaxyear.DataSource = cmd.ExecuteReader();
                        Ddltaxyear.DataTextField = "Year";
                        // Both the text and the value are the Year column, so SelectedValue is the
                        // year itself, which the bind methods parse and put into the API URL.
                        Ddltaxyear.DataValueField = "Year";
                        Ddltaxyear.DataBind();
                        Ddltaxyear.SelectedIndex = 0;
                        // Setting SelectedIndex in code raises no SelectedIndexChanged event, so
                        // the handler is called directly to bind the default year on first load.
                        Ddltaxyear_OnSelectedIndexChanged(null, null);
                        con.Close();
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                // A new logger is built for each failure and writes to the "Logs" table through
                // Constants.Conn.
                var auditLog = new Serilog.LoggerConfiguration()
                  .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                  .CreateLogger();
                auditLog.Fatal("Method:BindTaxYearOnline, Page: PayerPaymentsList - thrown an error - " + exception.Message);
                flag = true;
            }
            // The redirect comes after the catch so that the exception Response.Redirect uses to
            // end the response is not logged as a failure.
            if(flag)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// BindTaxYearOnline also calls this handler with null arguments, which it never reads.
        /// </summary>
        protected void Ddltaxyear_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            UserLevelId();
        }
        private void BindAllPayerClearance()
        {
            bool flag = false;
            try
            {
                var httpServiceWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var indId = Convert.ToInt32(Session["InstitutionCode"]);
                var status = 0;
                // If SelectedValue is not a whole number, LblMsg is shown and nothing is rebound.
                if (int.TryParse(Ddltaxyear.SelectedValue, out status) == false)
                {
                    LblMsg.Visible = true;
                    return;
                }
                // The URL uses the raw SelectedValue text. Its final segment is fixed at 0 here,
                // and BindAllPayerClearanceWithSessionMin sends the session ministry code in its
                // place.
                var paginatedList = httpServiceWrapper.GetRemoteService<System.Collections.Generic.List<HarmonizedDl>>("api/DisplayPayerPaymentHarmSummary/" + indId + "/" + Ddltaxyear.SelectedValue + "/" + 0);
                if (paginatedList.Count > 0)
                {
                    VwSumHarmonizedRepeater.DataSource = paginatedList;
                    VwSumHarmonizedRepeater.DataBind();
                    var balanceLiabilities = paginatedList.Sum(x => x.OutStandingLiabilities);
                    var paidLiabilities = paginatedList.Sum(x => x.AmountPaid);
                    // Each total is a plain sum over the rows. For example, rows with totals of
                    // 600 and 400 give 1000, which "N" formats with two decimals and the current
                    // culture's group separator.
                    var totalLiability = paginatedList.Sum(x => x.TotalLiabilities);
                    var totalCount = paginatedList.Count;
                    var data = paginatedList.First();
                    var agentName = data.AgentName;
                    // Only the first row's agent name is kept in session, under
                    // Session["clearanceAgentName"].
                    Session["clearanceAgentName"] = agentName;
                    LblAssAmt.Text = totalLiability.ToString("N");
                    LblPayAmt.Text = paidLiabilities.ToString("N");
                    LblTotalUnpaid.Text = balanceLiabilities.ToString("N");
                    foreach (RepeaterItem ri in VwSumHarmonizedRepeater.Items)
                    {
                        var lblTotalLiab = ri.FindControl("lbltotalAssAmt") as Label;
                        var lblTotalPercent = ri.FindControl("LblTAssPercent") as Label;
                        var lblBalItem = ri.FindControl("Lblbalanceamt") as Label;
                        // These two labels are cast directly, so every item template must contain
                        // both. A missing one throws below and ends in the Issues redirect.
                        var lblGoodstate = (Label)ri.FindControl("lblGudStatus");
                        var lblFailureState = (Label)ri.FindControl("lblFailStatus");
                        // The share is worked out from formatted label text. For example, a row
                        // showing "250.00" against a total of "1,000.00" gives 25.00.
                        // Convert.ToDecimal reads the group separators using the current culture,
                        // so both sides must be formatted in the same culture. A zero total leaves
                        // the share unset.
                        if (lblTotalLiab != null && LblAssAmt.Text != null && totalLiability != 0)
                        {
                            var percentage = Convert.ToDecimal(lblTotalLiab.Text) / Convert.ToDecimal(LblAssAmt.Text) * 100;
                            if (lblTotalPercent != null) lblTotalPercent.Text = percentage.ToString("N2");
                        }

                        // Both status labels are hidden first and then exactly one is shown. A
                        // balance of zero or less shows the good state, so "0.00" shows good and
                        // "12.50" shows failure. A row without Lblbalanceamt also shows failure.
                        lblFailureState.Visible = false;
                        lblGoodstate.Visible = false;
                        if (lblBalItem != null && Convert.ToDecimal(lblBalItem.Text) <= 0)
                        {

                            lblFailureState.Visible = false;
                            lblGoodstate.Visible = true;
                        }
                        else
                        {
                            lblFailureState.Visible = true;
                            lblGoodstate.Visible = false;
                            // LblMsg is hidden only when a row still has a balance left.
                            LblMsg.Visible = false;
                        }
                    }

                }
                else
                {
                    // Binding to null clears the rows left from an earlier year. The summary
                    // labels are cleared as well.
                    VwSumHarmonizedRepeater.DataSource = null;
                    VwSumHarmonizedRepeater.DataBind();
                    LblAssAmt.Text = string.Empty;
                    LblPayAmt.Text = string.Empty;
                    LblTotalUnpaid.Text = string.Empty;
                }

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                var auditLog = new Serilog.LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                auditLog.Fatal("Method:BindAllPayerClearance, Page: PayerPaymentsList - thrown an error - " + exception.Message);
                flag = true;
            }
            if (flag)
            {
                Response.Redirect("~/Issues");
            }
        }
        private void BindAllPayerClearanceWithSessionMin()
        {
            bool flag = false;
            try
            {
                var httpServiceWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var indId = Convert.ToInt32(Session["InstitutionCode"]);
                // Convert.ToInt64 turns a missing session value into 0, so without a MinistryCode
                // this request matches the one BindAllPayerClearance sends.
                var minId = Convert.ToInt64(Session["MinistryCode"]);
                if (int.TryParse(Ddltaxyear.SelectedValue, out int status) == false)
                {
                    LblMsg.Visible = true;
                    return;
                }
                // As in BindAllPayerClearance, the URL uses the SelectedValue text rather than the
                // parsed status.
                var paginatedList = httpServiceWrapper.GetRemoteService<System.Collections.Generic.List<HarmonizedDl>>("api/DisplayPayerPaymentHarmSummary/" + indId + "/" + Ddltaxyear.SelectedValue + "/" + minId);
                var lstHarmonizedDl = new System.Collections.Generic.List<HarmonizedDl>();
                if (paginatedList.Count > 0)
                {
                    VwSumHarmonizedRepeater.DataSource = paginatedList;
                    VwSumHarmonizedRepeater.DataBind();
                    var balanceLiabilities = paginatedList.Sum(x => x.OutStandingLiabilities);
                    var paidLiabilities = paginatedList.Sum(x => x.AmountPaid);
                    var totalLiability = paginatedList.Sum(x => x.TotalLiabilities);
                    var totalCount = paginatedList.Count;
                    var data = paginatedList.First();
                    var agentName = data.AgentName;
                    Session["clearanceAgentName"] = agentName;
                    LblAssAmt.Text = totalLiability.ToString("N");
                    LblPayAmt.Text = paidLiabilities.ToString("N");
                    LblTotalUnpaid.Text = balanceLiabilities.ToString("N");
                    foreach (RepeaterItem ri in VwSumHarmonizedRepeater.Items)
                    {
                        var lblTotalLiab = ri.FindControl("lbltotalAssAmt") as Label;
                        var lblTotalPercent = ri.FindControl("LblTAssPercent") as Label;
                        var lblBalItem = ri.FindControl("Lblbalanceamt") as Label;
                        var lblGoodstate = (Label)ri.FindControl("lblGudStatus");
                        var lblFailureState = (Label)ri.FindControl("lblFailStatus");
                        // The share calculation is the same as in BindAllPayerClearance and
                        // follows the same culture and zero-total rules.
                        if (lblTotalLiab != null && LblAssAmt.Text != null && totalLiability != 0)
                        {
                            var percentage = Convert.ToDecimal(lblTotalLiab.Text) / Convert.ToDecimal(LblAssAmt.Text) * 100;
                            if (lblTotalPercent != null) lblTotalPercent.Text = percentage.ToString("N2");
                        }

                        lblFailureState.Visible = false;
                        lblGoodstate.Visible = false;
                        if (lblBalItem != null && Convert.ToDecimal(lblBalItem.Text) <= 0)
                        {

                            lblFailureState.Visible = false;
                            lblGoodstate.Visible = true;
                        }
                        else
                        {
                            lblFailureState.Visible = true;
                            lblGoodstate.Visible = false;
                            LblMsg.Visible = false;
                        }
                    }

                }
                else
                {
                    // When no rows come back for this ministry, the repeater and summary labels
                    // are cleared just as in BindAllPayerClearance.
                    VwSumHarmonizedRepeater.DataSource = null;
                    VwSumHarmonizedRepeater.DataBind();
                    LblAssAmt.Text = string.Empty;
                    LblPayAmt.Text = string.Empty;
                    LblTotalUnpaid.Text = string.Empty;
                }

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                var auditLog = new Serilog.LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                auditLog.Fatal("Method:BindAllPayerClearanceWithSessionMin, Page: PayerPaymentsList - thrown an error - " + exception.Message);
                flag = true;
            }
            if (flag)
            {
                Response.Redirect("~/Issues");
            }

        }
        private void UserLevelId()
        {
            bool flag = false;
            try
            {
                // Both values are compared as strings. A match binds the summary with ministry
                // segment 0, and any other value binds the one narrowed by the session ministry
                // code.
                var levelId = Convert.ToString(Session["HarmonizedStatus"]);
                var status = Global.Configs.HarmonizedStatus;
                if (levelId == Convert.ToString(status))
                {
                    BindAllPayerClearance();
                }
                else
                {
                    BindAllPayerClearanceWithSessionMin();
                }

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                var auditLog = new Serilog.LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                auditLog.Fatal("Method:UserLevelId, Page: PayerPaymentsList - thrown an error - " + exception.Message);
                flag = true;
            }
            if (flag)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Every command from a repeater item ends at the details page, but only ViewDetails stores
        /// the session values that page needs.
        /// </summary>
        protected void VwSumHarmonizedRepeater_OnItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
        {
            var count = 0;
            // CommandArgument becomes Session["clearharmonisedId"], which the details page
            // requires before it will show anything.
            var txtId = Convert.ToString(e.CommandArgument);
            try
            {
                if (e.CommandName.Equals("ViewDetails"))
                {
                    Session["clearharmonisedId"] = txtId;
                    // The stored year is the drop-down's current value, and the details page reads
                    // it back for its URL and its year label.
                    Session["seletedyear"] = Ddltaxyear.SelectedValue;
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                var auditLog = new Serilog.LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                auditLog.Fatal("Method:VwSumHarmonizedRepeater_OnItemCommand, Page: PayerPaymentsList - thrown an error - " + exception.Message);
                count = 1;
            }

            // Response.Redirect(url) ends the response, so after a failure the Issues redirect
            // runs and the details redirect below is never reached.
            if (count == 1)
            {
                Response.Redirect("~/Issues");
            }
            Response.Redirect("~/PayerPaymentsDetails");
        }

    }
}
