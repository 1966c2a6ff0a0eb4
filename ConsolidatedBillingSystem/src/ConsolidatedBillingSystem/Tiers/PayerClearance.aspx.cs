/*
 * Shows a payer-clearance summary for the institution held in session, one repeater row per
 * harmonized record for a chosen tax year. On the first request the page fills the year dropdown
 * from the remote service and then calls the dropdown handler directly, so the summary loads
 * without a postback. The handler picks one of two remote endpoints from the session's
 * HarmonizedStatus value, binds the returned rows, fills the totals and sets per-row percentage
 * and status labels. Choosing a row stores its id and the selected year in session and redirects
 * to ClearanceDetails. Any failure is logged and sends the user to the Issues page.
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
using ConsolidatedBillingSystem.ErrorLog;
using Serilog;
using Serilog.Events;

namespace ConsolidatedBillingSystem.Tiers
{
    public class PayerClearance : System.Web.UI.Page
    {
        /// <summary>
        /// Shown when the selected year value does not parse as an integer, and hidden again when a
        /// bound row is marked as having outstanding liabilities.
        /// </summary>
        protected Label LblMsg;
        protected PlaceHolder PlaceHodaMDANo;
        protected Label LblUserName;
        protected Label LlbModuleID;
        protected Label lbl_InstitutionCode;
        protected Label lbl_MerchantCode;
        protected Label LblMinID;
        /// <summary>
        /// The selected value of this dropdown is placed unchanged into every summary request URL,
        /// so its values must be year values the remote service accepts.
        /// </summary>
        protected DropDownList Ddltaxyear;
        /// <summary>
        /// Holds the summed TotalLiabilities formatted with "N"; the row loop parses this text back
        /// to a decimal as the divisor for each row's percentage.
        /// </summary>
        protected Label LblAssAmt;
        protected Label LblPayAmt;
        /// <summary>
        /// Each item template is looked up for the labels lbltotalAssAmt, LblTAssPercent,
        /// lblGudStatus and lblFailStatus; the two status labels are cast directly, so an item
        /// without them fails with a null reference.
        /// </summary>
        protected Repeater VwSumHarmonizedRepeater;
       
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding runs only on the first request; on postbacks the dropdown and repeater keep
            // their state and the year handler rebinds the summary.
            if (!IsPostBack)
            {
                // Convert.ToString returns an empty string for a missing session entry, so a
                // session without InstitutionCode is sent to AccessDenied before any control is
                // filled.
                if (String.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
                {
                    Response.Redirect("~/AccessDenied");
                    return;
                }
               
           
                lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                LblMinID.Text = Convert.ToString(Session["MinID"]);

                // Must run after the session check, because it converts InstitutionCode to an int
                // for the remote call and then loads the summary for the first year.
                BindTaxYearOnline();
                
            }           
        }

        /// <summary>
        /// Raised on a year change and also called directly with null arguments from
        /// BindTaxYearOnline; it ignores both arguments, so either path behaves the same.
        /// </summary>
        protected void Ddltaxyear_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            UserLevelId();
        }



        /// <summary>
        /// Fills the year dropdown from the remote year list for the session's institution, selects
        /// the first entry and loads its summary. No placeholder item is added here, so the first
        /// real year is shown at once.
        /// </summary>
        private void BindTaxYearOnline()
        {
            bool hasError = false;
            try
            {

                // Years come from the remote ZALDETOR service rather than the local database. The year
                // list and the summary rows are therefore read from the same source.
                var remoteService = new MDAServicePusher.HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                // A missing session value converts to 0, so the request path then ends in "/0".
                var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                var surbaGenerationYearList = remoteService.GetRemoteService<List<Zaldetor.Core.Entity.HarmonizedDl>>("api/SelectHarmGeneratedYear/" + institutionCode);
                
                Ddltaxyear.DataSource = surbaGenerationYearList;
                // Text and value both come from the TaxYear property, so the selected value sent
                // to the summary endpoints is the year itself.
                Ddltaxyear.DataTextField = "TaxYear";
                Ddltaxyear.DataValueField = "TaxYear";           
                Ddltaxyear.DataBind();
                Ddltaxyear.SelectedIndex = 0;
                // Calling the handler here binds the summary for the first year on initial load;
                // any exception it raises is handled inside the bind methods it calls.
                Ddltaxyear_OnSelectedIndexChanged(null, null);


            }

            catch (System.Exception ex)
            {

                // A new Serilog logger is built for each failure and writes the fatal entry to the
                // Logs table through the SQL Server sink.
                var log = new LoggerConfiguration()
                    .WriteTo
                    .MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose)
                    .CreateLogger();

                String exceptionError = ex.Output();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {exceptionError}");

                hasError = true;

            }

            // The redirect sits outside the try block, so the end of response it triggers is not
            // caught and logged as an error by the handler above.
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }

        }

     

        /// <summary>
        /// Fills the dropdown with approved, non-deleted years for the institution from the
        /// VwAssessReposListApproval view, newest first, and puts a placeholder at the top.
        /// </summary>
        private void BindHarmTaxYear()
        {
            bool hasError = false;
            try
            {
               

                String CS = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                using (SqlConnection con = new SqlConnection(CS))
                {
                    using (SqlCommand cmd = new SqlCommand(
                        "SELECT DISTINCT TaxYearID, Year FROM VwAssessReposListApproval WHERE IsApproved = 1 and IsDeleted = 0 AND InstitutionCode = @InstitutionCode ORDER BY year desc"))
                    {
                        // The session value is converted to int and back to text, so a missing
                        // value is sent as "0" rather than as null.
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        con.Open();
                        // The data reader is bound while the connection is still open; DataBind
                        // must finish reading it before Close is called.
                        Ddltaxyear.DataSource = cmd.ExecuteReader();
                        Ddltaxyear.DataTextField = "Year";
                        Ddltaxyear.DataValueField = "Year";
                        Ddltaxyear.DataBind();
                        // The placeholder is inserted after DataBind, because binding would
                        // otherwise replace the item list; its value "0" still parses as an
                        // integer in the summary methods.
                        Ddltaxyear.Items.Insert(0, new ListItem("-- Select Year --", "0"));
                        con.Close();
                    }

                }

            }

            catch (System.Exception ex)
            {
                // Failures are written to a file under Logs/ErrorLog and a mail job is queued
                // through Hangfire; the request URL is read when the job is queued, while the
                // request context still exists.
                Console.WriteLine(ex);
                var createLog = new ErrorLog.CreateLogFiles();
                createLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                Hangfire.BackgroundJob.Enqueue(() => ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                hasError = true;

            }

            if (hasError)
            {
                Response.Redirect("~/Issues");
            }

        }

      

        /// <summary>
        /// Same query as BindHarmTaxYear but also filtered by the session's MinID, so only years
        /// for that MinID within the institution are listed.
        /// </summary>
        private void BindTaxYear()
        {
            bool hasError = false;
            try
            {

                String CS = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                using (SqlConnection con = new SqlConnection(CS))
                {
                    using (SqlCommand cmd = new SqlCommand(
                        "SELECT DISTINCT TaxYearID, Year FROM VwAssessReposListApproval WHERE IsApproved = 1 and IsDeleted = 0 AND InstitutionCode = @InstitutionCode AND MinID = @MinID ORDER BY year desc"))
                    {
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                        // A missing MinID becomes "0", which limits the query to rows whose MinID
                        // is 0.
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]).ToString());
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        con.Open();
                        Ddltaxyear.DataSource = cmd.ExecuteReader();
                        Ddltaxyear.DataTextField = "Year";
                        Ddltaxyear.DataValueField = "Year";
                        Ddltaxyear.DataBind();
                        Ddltaxyear.Items.Insert(0, new ListItem("-- Select Year --", "0"));
                        con.Close();
                    }

                }

            }

            catch (System.Exception ex)
            {
                Console.WriteLine(ex);
                var createLog = new ErrorLog.CreateLogFiles();
                createLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                Hangfire.BackgroundJob.Enqueue(() => ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                hasError = true;

            }

            if (hasError)
            {
                Response.Redirect("~/Issues");
            }

        }   
 
        /// <summary>
        /// Loads the summary from the DisplayClearanceAssesHarmSummary endpoint with an empty last
        /// path segment, binds the rows and sets totals, percentages and status labels.
        /// </summary>
        private void BindAllPayerClearance()
        {
            bool hasError = false;
            try
            { 
                var remoteService = new MDAServicePusher.HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                // With minId empty, the URL ends in a trailing slash, for example
                // "api/DisplayClearanceAssesHarmSummary/7/<year>/" for institution 7.
                var minId = string.Empty;
                var sectorId = 0;
                // The parsed number is discarded; the parse only checks that the selected value is
                // numeric before the raw text is used in the URL. An empty dropdown fails here,
                // shows LblMsg and returns without redirecting.
                var isValid = int.TryParse(Ddltaxyear.SelectedValue, out sectorId);
                if (!isValid)
                {
                    LblMsg.Visible = true;
                    return;
                }
                var getSubmittedReturnList = remoteService.GetRemoteService<List<Zaldetor.Core.Entity.HarmonizedDl>>("api/DisplayClearanceAssesHarmSummary/" +
                                                                                                            institutionCode +
                                                                                                            "/" + Ddltaxyear.SelectedValue +
                                                                                                            "/" + minId);

                if (getSubmittedReturnList.Count > 0)
                {
                    VwSumHarmonizedRepeater.DataSource = getSubmittedReturnList;
                    VwSumHarmonizedRepeater.DataBind();

                    // Outstanding liabilities are summed over all rows, so every row gets the same
                    // status below: rows owing 0 and 50 give a sum of 50, and all rows show the
                    // fail label.
                    var de = getSubmittedReturnList.Sum(x => x.OutStandingLiabilities);
                    var said = getSubmittedReturnList.Sum(x => x.AmountPaid);
                    var totalAmount = getSubmittedReturnList.Sum(x => x.TotalLiabilities);
                    // The agent name is taken from the first row only and kept in session under
                    // clearanceAgentName.
                    var agentName = getSubmittedReturnList.First().AgentName;
                    Session["clearanceAgentName"] = agentName;
                    LblAssAmt.Text = totalAmount.ToString("N");
                    LblPayAmt.Text = said.ToString("N");
                    foreach (RepeaterItem item in VwSumHarmonizedRepeater.Items)
                    {
                        var totalAssAmtLbl = item.FindControl("lbltotalAssAmt") as Label;
                        var TAssPercent = item.FindControl("LblTAssPercent") as Label;
                        var gudStatus = (Label)item.FindControl("lblGudStatus");
                        var failStatus = (Label)item.FindControl("lblFailStatus");
                        if (totalAssAmtLbl != null && LblAssAmt.Text != null)
                        {
                            // Example: a row total of 250 against an overall total of 1,000.00
                            // gives 25.00 in LblTAssPercent after "N2" formatting.
                            var tcalculate = ((Convert.ToDecimal(totalAssAmtLbl.Text) / Convert.ToDecimal(LblAssAmt.Text)) * 100);
                            if (TAssPercent != null)
                            {
                                TAssPercent.Text = tcalculate.ToString("N2");
                            }
                        }

                        // Both status labels are reset before one is chosen, so each item ends
                        // with exactly one of them visible.
                        failStatus.Visible = false;
                        gudStatus.Visible = false;
                        // A sum of zero or less, which includes overpayment, counts as cleared and
                        // shows the good status label.
                        if (de <= 0)
                        {
                            failStatus.Visible = false;
                            gudStatus.Visible = true;

                        }

                        else
                        {

                            failStatus.Visible = true;
                            gudStatus.Visible = false;
                            LblMsg.Visible = false;

                        }

                    }          

                }


                else
                {
                    // Binding a null source clears rows left from an earlier year; in this method
                    // the total labels keep their previous text.
                    VwSumHarmonizedRepeater.DataSource = null;
                    VwSumHarmonizedRepeater.DataBind();
                }




            }

            catch (System.Exception ex)
            {
                Console.WriteLine(ex);
                var createLog = new ErrorLog.CreateLogFiles();
                createLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                Hangfire.BackgroundJob.Enqueue(() => ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                hasError = true;

            }
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }

        }


        /// <summary>
        /// Same flow as BindAllPayerClearance but calls the
        /// DisplayClearanceAssesHarmSummaryFullPayment endpoint; UserLevelId chooses it when the
        /// session status matches the configured value.
        /// </summary>
        private void BindAllPayerClearanceFullPayment()
        {
            bool hasError = false;
            try
            {
                var remoteService = new MDAServicePusher.HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                var minId = string.Empty;
                var sectorId = 0;
                var isValid = int.TryParse(Ddltaxyear.SelectedValue, out sectorId);
                if (!isValid)
                {
                    LblMsg.Visible = true;
                    return;
                }
                var getSubmittedReturnList = remoteService.GetRemoteService<List<Zaldetor.Core.Entity.HarmonizedDl>>("api/DisplayClearanceAssesHarmSummaryFullPayment/" +
                                                                                                            institutionCode +
                                                                                                            "/" + Ddltaxyear.SelectedValue +
                                                                                                            "/" + minId);

                if (getSubmittedReturnList.Count > 0)
                {
                    VwSumHarmonizedRepeater.DataSource = getSubmittedReturnList;
                    VwSumHarmonizedRepeater.DataBind();

                    var de = getSubmittedReturnList.Sum(x => x.OutStandingLiabilities);
                    var said = getSubmittedReturnList.Sum(x => x.AmountPaid);
                    var totalAmount = getSubmittedReturnList.Sum(x => x.TotalLiabilities);
                    var agentName = getSubmittedReturnList.First().AgentName;
                    Session["clearanceAgentName"] = agentName;
                    LblAssAmt.Text = totalAmount.ToString("N");
                    LblPayAmt.Text = said.ToString("N");
                    foreach (RepeaterItem item in VwSumHarmonizedRepeater.Items)
                    {
                        var totalAssAmtLbl = item.FindControl("lbltotalAssAmt") as Label;
                        var TAssPercent = item.FindControl("LblTAssPercent") as Label;
                        var gudStatus = (Label)item.FindControl("lblGudStatus");
                        var failStatus = (Label)item.FindControl("lblFailStatus");
                        // The extra zero check skips the percentage when the overall total is 0,
                        // leaving LblTAssPercent with its template text.
                        if (totalAssAmtLbl != null && LblAssAmt.Text != null && Convert.ToDecimal(LblAssAmt.Text) != 0)
                        {
                            var tcalculate = ((Convert.ToDecimal(totalAssAmtLbl.Text) / Convert.ToDecimal(LblAssAmt.Text)) * 100);
                            if (TAssPercent != null)
                            {
                                TAssPercent.Text = tcalculate.ToString("N2");
                            }
                        }

                        failStatus.Visible = false;
                        gudStatus.Visible = false;
                        if (de <= 0)
                        {
                            failStatus.Visible = false;
                            gudStatus.Visible = true;

                        }

                        else
                        {

                            failStatus.Visible = true;
                            gudStatus.Visible = false;
                            LblMsg.Visible = false;

                        }

                    }

                }


                else
                {
                    // Besides emptying the repeater, both total labels are cleared so no figures
                    // from an earlier year stay on screen.
                    VwSumHarmonizedRepeater.DataSource = null;
                    VwSumHarmonizedRepeater.DataBind();
                    LblAssAmt.Text = string.Empty;
                    LblPayAmt.Text = string.Empty;
                }

            }

            catch (System.Exception ex)
            {

                // Failures here go to the Serilog SQL sink instead of the file log and Hangfire
                // mail used by BindAllPayerClearance.
                var log = new LoggerConfiguration()
                    .WriteTo
                    .MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose)
                    .CreateLogger();

                String exceptionError = ex.Output();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {exceptionError}");

                hasError = true;

            }
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }

        }

        /// <summary>
        /// Same flow as the full-payment method, but it calls the regular summary endpoint with the
        /// session's MinistryCode as the last path segment, narrowing the rows to that ministry.
        /// </summary>
        private void BindAllPayerClearanceMin()
        {
            bool hasError = false;
            try
            {
                var remoteService = new MDAServicePusher.HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                // A missing MinistryCode gives an empty string, and the request then matches the
                // institution-wide form with a trailing slash.
                var minId = Convert.ToString(Session["MinistryCode"]);
                var sectorId = 0;
                var isValid = int.TryParse(Ddltaxyear.SelectedValue, out sectorId);
                if (!isValid)
                {
                    LblMsg.Visible = true;
                    return;
                }
                var getSubmittedReturnList = remoteService.GetRemoteService<List<Zaldetor.Core.Entity.HarmonizedDl>>("api/DisplayClearanceAssesHarmSummary/" +
                                                                                                            institutionCode +
                                                                                                            "/" + Ddltaxyear.SelectedValue +
                                                                                                            "/" + minId);

                if (getSubmittedReturnList.Count > 0)
                {
                    VwSumHarmonizedRepeater.DataSource = getSubmittedReturnList;
                    VwSumHarmonizedRepeater.DataBind();

                    var de = getSubmittedReturnList.Sum(x => x.OutStandingLiabilities);
                    var said = getSubmittedReturnList.Sum(x => x.AmountPaid);
                    var totalAmount = getSubmittedReturnList.Sum(x => x.TotalLiabilities);
                    var agentName = getSubmittedReturnList.First().AgentName;
                    Session["clearanceAgentName"] = agentName;
                    LblAssAmt.Text = totalAmount.ToString("N");
                    LblPayAmt.Text = said.ToString("N");
                    foreach (RepeaterItem item in VwSumHarmonizedRepeater.Items)
                    {
                        var totalAssAmtLbl = item.FindControl("lbltotalAssAmt") as Label;
                        var TAssPercent = item.FindControl("LblTAssPercent") as Label;
                        var gudStatus = (Label)item.FindControl("lblGudStatus");
                        var failStatus = (Label)item.FindControl("lblFailStatus");
                        if (totalAssAmtLbl != null && LblAssAmt.Text != null && Convert.ToDecimal(LblAssAmt.Text) != 0)
                        {
                            var tcalculate = ((Convert.ToDecimal(totalAssAmtLbl.Text) / Convert.ToDecimal(LblAssAmt.Text)) * 100);
                            if (TAssPercent != null)
                            {
                                TAssPercent.Text = tcalculate.ToString("N2");
                            }
                        }

                        failStatus.Visible = false;
                        gudStatus.Visible = false;
                        if (de <= 0)
                        {
                            failStatus.Visible = false;
                            gudStatus.Visible = true;

                        }

                        else
                        {

                            failStatus.Visible = true;
                            gudStatus.Visible = false;
                            LblMsg.Visible = false;

                        }

                    }

                }


                else
                {
                    VwSumHarmonizedRepeater.DataSource = null;
                    VwSumHarmonizedRepeater.DataBind();
                    LblAssAmt.Text = string.Empty;
                    LblPayAmt.Text = string.Empty;
                }

            }

            catch (System.Exception ex)
            {

                var log = new LoggerConfiguration()
                    .WriteTo
                    .MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose)
                    .CreateLogger();

                String exceptionError = ex.Output();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {exceptionError}");

                hasError = true;

            }
            if (hasError)
            {
                Response.Redirect("~/Issues");
            }

        }

        /// <summary>
        /// Chooses the summary source for the current user: a session HarmonizedStatus equal to the
        /// configured HarmonizedStatus uses the full-payment endpoint, and any other value,
        /// including a missing one, uses the ministry-filtered endpoint.
        /// </summary>
        private void UserLevelId()
        {

            var roleId = Convert.ToString(Session["HarmonizedStatus"]);
            var limitRoleId = Global.Configs.HarmonizedStatus;

            // Both sides are compared as strings, so the configured value is converted to text
            // before matching the session value.
            if (roleId == Convert.ToString(limitRoleId))
            {
                BindAllPayerClearanceFullPayment();
            }

            else if (roleId != Convert.ToString(limitRoleId))
            {
                BindAllPayerClearanceMin();
            }

        }

        /// <summary>
        /// Handles repeater commands. For ViewDetails it saves the row's command argument and the
        /// selected year to session, then redirects to ClearanceDetails.
        /// </summary>
        protected void VwSumHarmonizedRepeater_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            var hasError = 0;
            // The command argument is read before the try block, so a failure while converting it
            // is not logged by the handler below.
            var id = Convert.ToString(e.CommandArgument);
            try
            {
                // Other command names change no session values but still reach the redirect at the
                // end of the method.
                if (e.CommandName.Equals("ViewDetails"))
                {
                    // The keys clearharmonisedId and seletedyear are written here and are not read
                    // anywhere else on this page.
                    Session["clearharmonisedId"] = id;
                    Session["seletedyear"] = Ddltaxyear.SelectedValue;
                }
            }
            
            catch (System.Exception ex)
            {

                var log = new LoggerConfiguration()
                    .WriteTo
                    .MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose)
                    .CreateLogger();

                String exceptionError = ex.Output();
                log.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {exceptionError}");

                hasError = 1;

            }

            // Response.Redirect ends the response, so after an error the redirect to
            // ClearanceDetails below is not reached.
            if (hasError == 1)
            {

                Response.Redirect("~/Issues");

            }

            // Reached on success and for any command name, including ones that stored nothing in
            // session.
            Response.Redirect("~/ClearanceDetails");
        }
    }
}
