/*
 * Shows a per-year summary of assessments for the institution code held in session: a drop-down of
 * years, a repeater of rows fetched from a remote web API for the chosen year, and totals, counts
 * and percentage shares in labels. On the first request Page_Load checks the session code, fills
 * the years from a stored procedure, selects one and calls the year-change handler directly. That
 * handler binds the repeater and totals, which also fetch the paid and unpaid counts, and then
 * fetches the payer count; each of these reads the session code and selected year itself. A row's
 * ViewDetails command puts the row argument and year into session for the details page.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;
using Convert = System.Convert;
using System.Web.UI.WebControls;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using Hangfire;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Serilog;

namespace ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport
{
    public partial class AllAssessmentsList : System.Web.UI.Page
    {
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        protected void Page_Load(object sender, EventArgs e)
        {
            // On a postback the drop-down keeps its items and selection, so rebinding here would
            // reset the user's chosen year to the default.
            if (IsPostBack)
            {
                return;
            }

            // Convert.ToString turns a missing session entry into an empty string, so both a
            // missing and an empty code are sent to the access-denied page.
            if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }

            lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
            BindTaxYearOnline();
        }


        private void BindTaxYearOnlines()
        {
            try
            {
                var webservice = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var instCode = Convert.ToInt32(Session["InstitutionCode"]);
                List<HarmonizedDl> postsAsstDue = webservice.GetRemoteService<List<HarmonizedDl>>($"api/SelectHarmGeneratedYear/{instCode}");
                List<HarmonizedDl> listHarmDue = new List<HarmonizedDl>();

                DdlTaxYear.DataSource = postsAsstDue;
                DdlTaxYear.DataTextField = "TaxYear";
                DdlTaxYear.DataValueField = "TaxYear";
                DdlTaxYear.DataBind();

                DdlTaxYear.SelectedIndex = 0;

                DdlTaxYear_OnSelectedIndexChanged(null, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var _error = new CreateLogFiles();
                _error.ErrorLog((Server.MapPath("Logs/ErrorLog")), ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Fills the year list from the BindTaxYear stored procedure, using its Year column for
        /// both text and value, then loads the data for the default year.
        /// </summary>
        private void BindTaxYearOnline()
        {
            // The redirect is kept outside the try because Response.Redirect ends the request by
            // throwing ThreadAbortException, which a catch (Exception) inside the try would
            // otherwise catch and log as a failure.
            var hasDone = false;
            try
            {
                var SqlCom = new System.Data.SqlClient.SqlCommand("BindTaxYear")
                {
                    CommandType = CommandType.StoredProcedure
                };

                DataSet rs = StoreProcedureHandler.SqlSelectDataSet(SqlCom, Constants.Conn);

                DdlTaxYear.DataSource = rs;
                DdlTaxYear.DataTextField = "Year";
                DdlTaxYear.DataValueField = "Year";
                DdlTaxYear.DataBind();

                // Picks the second row the procedure returns, so the default year depends on the
                // procedure's row order.
                DdlTaxYear.SelectedIndex = 1;

                // Setting SelectedIndex in code does not raise SelectedIndexChanged, so the
                // handler is called by hand; it ignores its sender and event arguments, which
                // allows passing null for both.
                DdlTaxYear_OnSelectedIndexChanged(null, null);

                DdlTaxYear.Enabled = true;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // A new logger is built for each failure and writes to the existing dbo.Logs
                // table; autoCreateSqlTable is false, so that table must already exist. Only the
                // message is logged, not the stack trace.
                Serilog.ILogger logger = new LoggerConfiguration()
                                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                   batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false,
                                   columnOptions: null, schemaName: "dbo").CreateLogger();

                logger.Fatal("Method:BindTaxYearOnline, Page: AllAssessmentsList - thrown an error - " + ex.Message);
                hasDone = true;
            }

            if (hasDone)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Runs on the first load and whenever the year changes. If a fetch fails, its redirect
        /// ends the request before the steps after it run.
        /// </summary>
        protected void DdlTaxYear_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            BindAllHarmAssGridViewOnline();
            Getpayercounts();

            PlaceHodaHarmsum.Visible = true;
        }

        /// <summary>
        /// Binds the repeater for the selected year and derives the summary labels from the same
        /// list of rows.
        /// </summary>
        private void BindAllHarmAssGridViewOnline()
        {
            var hasDone = false;
            try
            {
                var webservice = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var instCode = Convert.ToInt32(Session["InstitutionCode"]);

                // The year must parse as an integer; otherwise the message label is shown and the
                // labels keep their earlier values.
                var checkIsInteger = int.TryParse(DdlTaxYear.SelectedValue, out int number);

                if (checkIsInteger == false)
                {
                    LblMsg.Visible = true;
                    return;
                }

                List<HarmonizedDl> posts = webservice.GetRemoteService<List<HarmonizedDl>>("api/DisplayAllAssessment/" + instCode + "/" + DdlTaxYear.SelectedValue + "");
                List<HarmonizedDl> listBill = new List<HarmonizedDl>();


                VwSumHarmonizedRepeater.DataSource = posts;
                VwSumHarmonizedRepeater.DataBind();


                // Totals run over every row returned, so an empty list gives zero for each amount.
                decimal amtBalance = posts.Sum(x => x.OutStandingLiabilities);
                decimal amtPaid = posts.Sum(x => x.AmountPaid);
                decimal totalAss = posts.Sum(x => x.TotalLiabilities);

                // RecordCount is summed across rows, while the agency count below is simply the
                // number of rows returned.
                var recordCount = posts.Sum(x => x.RecordCount);
                var Agencycount = posts.Count;


                // "N" formats with group separators and the culture's default decimals, e.g.
                // 1234567.5 shows as 1,234,567.50 under en-US.
                LblAssAmt.Text = totalAss.ToString("N");
                LblAgencycount.Text = $"{Convert.ToInt32(Agencycount):n0}";
                LblPayAmt.Text = amtPaid.ToString("N");
                Lblbalances.Text = amtBalance.ToString("N");


                // Computes each row's share of the grand total. For example, a row showing
                // 250,000.00 against a total of 1,000,000.00 gives 25.00.
                foreach (RepeaterItem item in VwSumHarmonizedRepeater.Items)
                {
                    Label txtTotalAss = item.FindControl("lbltotalAssAmt") as Label;
                    Label lblpercent = item.FindControl("LblTAssPercent") as Label;

                    if (txtTotalAss != null && LblAssAmt.Text != null && Convert.ToDecimal(LblAssAmt.Text) != 0)
                    {
                        // Both values are parsed back from formatted text, so the parse depends on
                        // the current culture. If the total is zero, the share is left unset.
                        decimal equaled = Convert.ToDecimal(txtTotalAss.Text) / Convert.ToDecimal(LblAssAmt.Text) * 100;

                        if (lblpercent != null)
                        {
                            lblpercent.Text = equaled.ToString("N2");
                        }
                    }
                }

                // Example: a summed record count of 12345 shows as 12,345.
                LblAssItem.Text = $"{Convert.ToInt32(recordCount.ToString()):n0}";

                // Each of these calls makes its own API request for the same institution and year,
                // and each handles its own failure.
                DisplayAmtPaidCount();
                DisplayAmtUnPaidCount();

                // Reached only after a successful bind, so the warning shown for an unparsable
                // year is cleared.
                LblMsg.Visible = false;


            }
            catch (Exception ex)
            {
                Serilog.ILogger logger = new LoggerConfiguration()
                                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                   batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false,
                                   columnOptions: null, schemaName: "dbo").CreateLogger();

                logger.Fatal("Method:BindAllHarmAssGridViewOnline, Page: AllAssessmentsList - thrown an error - " + ex.Message);
                hasDone = true;
            }


            if (hasDone)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Shows the paid-item count from the first row that the paid-count endpoint returns; an
        /// empty list leaves the label as it was.
        /// </summary>
        private void DisplayAmtPaidCount()
        {
            var hasDone = false;
            try
            {

                var webservice = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var instCode = Convert.ToInt32(Session["InstitutionCode"]);
                var checkIsInteger = int.TryParse(DdlTaxYear.SelectedValue, out int number);

                if (checkIsInteger == false)
                {
                    LblMsg.Visible = true;
                    return;
                }

                List<HarmonizedDl> posts = webservice.GetRemoteService<List<HarmonizedDl>>("api/CountAsstHarmSumAmtPaid/" + instCode + "/" + DdlTaxYear.SelectedValue + "");

                var assetsCount = posts.FirstOrDefault();
                if (assetsCount != null)
                {
                    LblPayItems.Text = $"{Convert.ToInt32(assetsCount.AmountPaidCount.ToString()):n0}";
                }
            }
            catch (Exception ex)
            {
                Serilog.ILogger logger = new LoggerConfiguration()
                                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                   batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false,
                                   columnOptions: null, schemaName: "dbo").CreateLogger();

                logger.Fatal("Method:DisplayAmtPaidCount, Page: AllAssessmentsList - thrown an error - " + ex.Message);
                hasDone = true;
            }


            if (hasDone)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Shows the unpaid-item count. This endpoint also delivers its count in the
        /// AmountPaidCount property of its first row, and an empty list leaves the label unchanged.
        /// </summary>
        private void DisplayAmtUnPaidCount()
        {
            var hasDone = false;
            try
            {
                var webservice = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);

                var instCode = Convert.ToInt32(Session["InstitutionCode"]);
                var checkIsInteger = int.TryParse(DdlTaxYear.SelectedValue, out int number);

                if (checkIsInteger == false)
                {
                    LblMsg.Visible = true;
                    return;
                }

                List<HarmonizedDl> posts = webservice.GetRemoteService<List<HarmonizedDl>>("api/CountAsstHarmSumAmtUnPaid/" + instCode + "/" + DdlTaxYear.SelectedValue + "");

                var assetsCount = posts.FirstOrDefault();
                if (assetsCount != null)
                {
                    Lblbalancount.Text = $"{Convert.ToInt32(assetsCount.AmountPaidCount.ToString()):n0}";
                }
            }
            catch (Exception ex)
            {
                Serilog.ILogger logger = new LoggerConfiguration()
                                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                   batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false,
                                   columnOptions: null, schemaName: "dbo").CreateLogger();

                logger.Fatal("Method:DisplayAmtUnPaidCount, Page: AllAssessmentsList - thrown an error - " + ex.Message);
                hasDone = true;
            }


            if (hasDone)
            {
                Response.Redirect("~/Issues");
            }
        }



        /// <summary>
        /// The payer count is the number of rows the endpoint returns, not a value read from any
        /// row.
        /// </summary>
        private void Getpayercounts()
        {
            var hasDone = false;
            try
            {
                var webservice = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);

                var instCode = Convert.ToInt32(Session["InstitutionCode"]);
                var checkIsInteger = int.TryParse(DdlTaxYear.SelectedValue, out int number);

                if (checkIsInteger == false)
                {
                    LblMsg.Visible = true;
                    return;
                }

                List<HarmonizedDl> posts = webservice.GetRemoteService<List<HarmonizedDl>>("api/SumHarmPayaCount/" + instCode + "/" + DdlTaxYear.SelectedValue + "");
                List<HarmonizedDl> listBill = new List<HarmonizedDl>();

                var Paayercount = posts.Count;

                Lblpayercount.Text = $"{Convert.ToInt32(Paayercount):n0}";

            }
            catch (Exception ex)
            {
                Serilog.ILogger logger = new LoggerConfiguration()
                                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                   batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false,
                                   columnOptions: null, schemaName: "dbo").CreateLogger();

                logger.Fatal("Method:Getpayercounts, Page: AllAssessmentsList - thrown an error - " + ex.Message);
                hasDone = true;
            }


            if (hasDone)
            {
                Response.Redirect("~/Issues");
            }
        }


        /// <summary>
        /// Handles repeater commands by passing the row's argument and the year to the details page
        /// through session, then redirecting there.
        /// </summary>
        protected void VwSumHarmonizedRepeater_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            var hasDone = false;
            // The argument is converted outside the try, so a non-numeric CommandArgument throws
            // without being logged here.
            var getSid = Convert.ToInt32(e.CommandArgument);

            try
            {
                if (e.CommandName.Equals("ViewDetails"))
                {
                    // The details page reads this key back as a string and uses it as the ministry
                    // code in its API path.
                    Session["lblministryCode"] = getSid;
                    Session["lblDdlTaxYear"] = DdlTaxYear.SelectedValue;
                }
            }
            catch (Exception ex)
            {
                Serilog.ILogger logger = new LoggerConfiguration()
                                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                   batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false,
                                   columnOptions: null, schemaName: "dbo").CreateLogger();

                logger.Fatal("Method:VwSumHarmonizedRepeater_OnItemCommand, Page: AllAssessmentsList - thrown an error - " + ex.Message);
                hasDone = true;
            }


            if (hasDone)
            {
                Response.Redirect("~/Issues");
            }
            // Runs for any command name, not only ViewDetails. If the catch set hasDone, the
            // redirect above has already ended the request.
            Response.Redirect("~/AllAssessmentsDetails");
        }
    }
}
