/*
 * Builds a page that lists, for the institution code held in session, per-agent liability
 * summaries (total, paid, outstanding) for one tax year. The year-filtered rows come from a stored
 * procedure and are bound to a repeater, which sets page-wide totals and each row's share and
 * status labels. Two public methods fetch the same kind of rows from a remote web API and return
 * them as a JSON object with draw, data, recordsFiltered and recordsTotal. Choosing a row's
 * ViewDetails command saves the row key and year in session and redirects to the details page.
 * Every failure is logged through Serilog to the SQL Server Logs table and then sent to ~/Issues.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Newtonsoft.Json;
using Serilog;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerDefaultersList : Page
    {
        #region Members

        /// <summary>
        /// Holds the rows behind the JSON output; the two JSON builders clear and refill it on
        /// every call, and it belongs to the page instance, so nothing in it lasts past the request
        /// that filled it.
        /// </summary>
        private readonly List<HarmonizedDl> Records = new List<HarmonizedDl>();
      
        #endregion

        #region Events

        /// <summary>
        /// Runs the first-load setup only; later postbacks rely on view state and on the dropdown
        /// handler to refresh the grid.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack) return;
           

            // A missing or empty InstitutionCode means the session holds no institution, so the
            // user goes to ~/AccessDenied before any data is read.
            if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }

            this.lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
            this.LblMinID.Text = Convert.ToString(Session["MinID"]);
            
            // The first grid load uses the calendar year, not the dropdown. The dropdown is only
            // filled afterwards and may show a different year until the user changes it.
            int cp=DateTime.Today.Year;
            BindAllPayerClearance(Convert.ToString(cp));

            BindTaxYearOnline();

            this.ajaxstyle.Visible = false;
        }

        /// <summary>
        /// Rebinds the grid from the stored procedure using the year now selected in the dropdown.
        /// </summary>
        protected void Ddltaxyear_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            BindAllPayerClearance();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Fills the year dropdown from the BindTaxYear procedure, using the Year column for both
        /// text and value.
        /// </summary>
        private void BindTaxYearOnline()
        {
            var blnErr = false;
            try
            {
                var myCommand = new SqlCommand("BindTaxYear") {CommandType = CommandType.StoredProcedure};
                var ds = DbUtils.SqlSelectDataSet(myCommand);
                this.Ddltaxyear.DataSource = ds;
                this.Ddltaxyear.DataTextField = @"Year";
                this.Ddltaxyear.DataValueField = @"Year";
                this.Ddltaxyear.DataBind();
                // Selects the second entry rather than the first, so the default year depends on
                // the order the procedure returns.
                this.Ddltaxyear.SelectedIndex = 1;
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Output();
                var iLogger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, autoCreateSqlTable: false)
                    .CreateLogger();
                iLogger.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {errorMessage}");

                blnErr = true;
            }

            // The redirect runs outside the try block. Response.Redirect ends the response by
            // throwing, and inside the try the catch (Exception) would trap that throw.
            if (blnErr)
            {
                this.Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Fetches the summary rows from the remote API for the dropdown's year. It returns null
        /// when the year is not numeric or the API returns no rows, and otherwise sets the total
        /// labels and the session agent name.
        /// </summary>
        private List<HarmonizedDl> AssdetailsLists()
        {
            var client = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            var codeId = Convert.ToInt32(Session["InstitutionCode"]);
            const int minId = 0;

            

            int yearId;
            // The parsed number serves only as a check. The URL below is built from the raw
            // SelectedValue string.
            var isParsed = int.TryParse(Ddltaxyear.SelectedValue, out yearId);
            if (!isParsed)
            {
                LblMsg.Visible = true;
                return null;
            }

            // The route is institution code / year / 0, and the zero fills the third segment
            // through the constant minId.
            var res = client.GetRemoteService<List<HarmonizedDl>>($"api/DisplayDefaulterAssesHarmSummary/{codeId}/{Ddltaxyear.SelectedValue}/{minId}");

            var listOutput = new List<HarmonizedDl>();
            // An empty result gives null, not an empty list, so callers must treat null as "no
            // rows".
            if (res.Count <= 0) return null;
            var totalLiabilitiess = res.Sum(x => x.OutStandingLiabilities);
            var amountpaidd = res.Sum(x => x.AmountPaid);
            var totalAlll = res.Sum(x => x.TotalLiabilities);
            var counterr = res.Count;
            var chkNameercoy = res.First().AgentName;

            // Stores the first row's AgentName for other pages to read. With several agents, only
            // the first one returned is kept.
            Session["clearanceAgentName"] = chkNameercoy;

            //Load total assessement & amt paid
            LblAssAmt.Text = totalAlll.ToString("N");
            // The "N" format adds group separators and two decimals, so 1234.5 shows as 1,234.50
            // in an en-US culture.
            LblPayAmt.Text = amountpaidd.ToString("N");
            return res;
        }


        /// <summary>
        /// Works like AssdetailsLists but takes the year from the caller. It only rejects null and
        /// does not check that the value is numeric before putting it in the URL.
        /// </summary>
        private List<HarmonizedDl> AssdetailsListsByYear(string sentYearId)
        {
            var client = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            var codeId = Convert.ToInt32(Session["InstitutionCode"]);
            const int minId = 0;
            var valuer = sentYearId;
            if (valuer is null)
            {
                LblMsg.Visible = true;
                return null;
            }

            var res = client.GetRemoteService<List<HarmonizedDl>>($"api/DisplayDefaulterAssesHarmSummary/{codeId}/{valuer}/{minId}");

            var listOutput = new List<HarmonizedDl>();
            if (res.Count <= 0) return null;
            var totalLiabilitiess = res.Sum(x => x.OutStandingLiabilities);
            var amountpaidd = res.Sum(x => x.AmountPaid);
            var totalAlll = res.Sum(x => x.TotalLiabilities);
            var counterr = res.Count;
            var chkNameercoy = res.First().AgentName;

            Session["clearanceAgentName"] = chkNameercoy;

            //Load total assessement & amt paid
            LblAssAmt.Text = totalAlll.ToString("N");
            LblPayAmt.Text = amountpaidd.ToString("N");
            return res;
        }

        /// <summary>
        /// Returns the rows for the dropdown's year as a JSON string, or null when there are no
        /// rows. After a logged failure it redirects to ~/Issues.
        /// </summary>
        public string BindAllPayerClearanceServerSide()
        {
            var blnErr = false;

            try
            {
                var rows = AssdetailsLists();
                // Both a null result and an empty list stop here, so no JSON is produced when
                // nothing matched.
                if ((rows?.Count ?? 0) <= 0) return null;
                Records.Clear();
                Records.AddRange(rows);
                
                var users = new List<List<string>>();
                foreach (var item in Records)
                {
                    var totalLiabilitiess = item.TotalLiabilities;
                    // Each row becomes five strings in fixed column order: a constant "0", agent
                    // name, total, paid, outstanding. The amounts use plain ToString, not the "N"
                    // format of the labels. For example, a row with total 1500, paid 500 and
                    // outstanding 1000 gives "0", name, "1500", "500", "1000".
                    var userDetails = new List<string>
                    {
                        "0",item.AgentName,
                        totalLiabilitiess.ToString(),
                        item.AmountPaid.ToString(),
                        item.OutStandingLiabilities.ToString()                           
                    };
                    users.Add(userDetails);
                }

                // draw is always 1, and both record counts equal the number of rows returned,
                // because no filtering or paging is applied here.
                var output = new
                {
                    draw = 1,
                    data = users,
                    recordsFiltered = Records.Count,
                    recordsTotal = Records.Count
                };


                var json = JsonConvert.SerializeObject(output);
                return json;
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Output();
                var iLogger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, autoCreateSqlTable: false)
                    .CreateLogger();
                iLogger.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {errorMessage}");

                blnErr = true;
            }

            if (blnErr)
            {
                this.Response.Redirect("~/Issues");
            }

            return null;
        }

        /// <summary>
        /// Same JSON shape as BindAllPayerClearanceServerSide, but for a caller-supplied year. The
        /// remote fetch runs before the try block, so exceptions from it reach the caller instead
        /// of being logged here.
        /// </summary>
        public string BindAllPayerClearanceServerSideByYear(string yearId)
        {
            // A null result becomes an empty list, so the count check below returns null instead
            // of throwing.
            var tr = (AssdetailsListsByYear(yearId) ?? new List<HarmonizedDl>()).ToList();
            var blnErr = false;
            try
            {                
                if (tr.Count <= 0) return null;
                Records.Clear();
                Records.AddRange(tr);
                var users = new List<List<string>>();
                foreach (var item in tr)
                {
                    var totalLiabilitiess = item.TotalLiabilities;
                    var userDetails = new List<string>
                    {
                        "0",item.AgentName,
                        totalLiabilitiess.ToString(),
                        item.AmountPaid.ToString(),
                        item.OutStandingLiabilities.ToString()
                        
                    };
                    users.Add(userDetails);
                }

                var output = new
                {
                    draw = 1,
                    data = users,
                    recordsFiltered = Records.Count,
                    recordsTotal = Records.Count
                };
                

                var json = JsonConvert.SerializeObject(output);
                return json;
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Output();
                var iLogger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, autoCreateSqlTable: false)
                    .CreateLogger();
                iLogger.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {errorMessage}");

                blnErr = true;
            }

            if (blnErr)
            {
                this.Response.Redirect("~/Issues");
            }

            return null;
        }

        /// <summary>
        /// Binds the repeater for the given year from the stored procedure on the ConnService
        /// connection. It sets the total labels and, for each row, the percentage and status
        /// labels.
        /// </summary>
        private void BindAllPayerClearance(string Curentyear)
        {

            var blnErr = false;

            try
            {
                var client = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var merchantCode = Convert.ToInt32(Session["InstitutionCode"]);
                const int minCode = 0;

                var myCommand = new SqlCommand(@"[Casbar].[ClearanceAssesHarmSummaryWithOutHassRefDefault]") { CommandType = CommandType.StoredProcedure };
                // The year goes in as the string received, the merchant code comes from the
                // session institution code, and MinCode is fixed at 0.
                myCommand.Parameters.AddWithValue("@TaxYear", Curentyear);
                myCommand.Parameters.AddWithValue("@MerchantCode", merchantCode);
                myCommand.Parameters.AddWithValue("@MinCode", minCode);
                var dt = StoreProcedureHandler.SqlSelect(myCommand, Zaldetor.DataAccess.Utils.Constants.ConnService);



                if (dt == null || dt.Rows.Count < 0)
                {
                    this.VwSumHarmonizedRepeater.DataSource = null;
                    this.VwSumHarmonizedRepeater.DataBind();
                    return;
                }
                var model = new List<HarmonizedDl>();
                // Turns the DataTable into HarmonizedDl objects, and all later work reads this
                // list rather than the table.
                model = CollectionHelper.ConvertDataTable<HarmonizedDl>(dt);
                if (dt == null || dt.Rows.Count < 0)
                {
                    this.VwSumHarmonizedRepeater.DataSource = null;
                    this.VwSumHarmonizedRepeater.DataBind();
                    return;
                }
                var payList = new List<HarmonizedDl>();
                // The labels below can only be found after DataBind has created the repeater
                // items, so binding comes first.
                if (model.Count > 0)
                {
                    this.VwSumHarmonizedRepeater.DataSource = model;
                    this.VwSumHarmonizedRepeater.DataBind();

                    var totalLiabilitiess = model.Sum(x => x.OutStandingLiabilities);
                    var amountpaidd = model.Sum(x => x.AmountPaid);
                    // This path sums Total_Liabilities, while the API-based methods sum
                    // TotalLiabilities.
                    var totalAlll = model.Sum(x => x.Total_Liabilities);
                    var counterr = model.Count;
                    var chkNameercoy = model.First().AgentName;

                    Session["clearanceAgentName"] = chkNameercoy;

                    //Load total assessement & amt paid
                    LblAssAmt.Text = totalAlll.ToString("N");
                    LblPayAmt.Text = amountpaidd.ToString("N");

                    foreach (RepeaterItem item in this.VwSumHarmonizedRepeater.Items)
                    {
                        var lblGudStatus = (Label)item.FindControl("lblGudStatus");
                        var lblFailStatus = (Label)item.FindControl("lblFailStatus");

                        var lblRemailAmt = item.FindControl("lbltotalAssAmt") as Label;
                        if (lblRemailAmt != null)
                            if (LblAssAmt.Text != null && Convert.ToDecimal(LblAssAmt.Text) != 0)
                            {
                                // Gives this row's share of the page total as a percentage, so 250
                                // against 1,000.00 gives 25.00 after "N2".
                                var lbfFans = Convert.ToDecimal(lblRemailAmt.Text) / Convert.ToDecimal(LblAssAmt.Text) * 100;

                                var xyz = item.FindControl("LblTAssPercent") as Label;

                                if (xyz != null) xyz.Text = lbfFans.ToString("N2");
                            }
                        lblFailStatus.Visible = false;
                        lblGudStatus.Visible = false;

                        // The status depends on the outstanding total across all rows, not on this
                        // row. Each row therefore shows the same label: the good one when the
                        // total is zero or less, the fail one otherwise.
                        if (totalLiabilitiess <= 0)
                        {
                            lblFailStatus.Visible = false;
                            lblGudStatus.Visible = true;
                        }
                        else
                        {
                            lblFailStatus.Visible = true;
                            lblGudStatus.Visible = false;

                            LblMsg.Visible = false;
                        }
                    }

                    return;

                }

                // Reached when the procedure returned no rows. The repeater is bound empty so that
                // the empty-state row can be shown.
                this.VwSumHarmonizedRepeater.DataSource = model;
                this.VwSumHarmonizedRepeater.DataBind();
                // Depends on the last control the repeater creates having a first child that
                // contains a control with ID trEmpty. Changing the markup templates can break this
                // lookup.
                var ctr = this.VwSumHarmonizedRepeater.Controls[this.VwSumHarmonizedRepeater.Controls.Count - 1].Controls[0];
                var tre = ctr.FindControl("trEmpty");

                tre.Visible = true;
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Output();
                var iLogger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, autoCreateSqlTable: false)
                    .CreateLogger();
                iLogger.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {errorMessage}");

                blnErr = true;
            }

            if (blnErr)
            {
                this.Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Same binding as the overload above, but the year comes from the dropdown and must parse
        /// as an integer. If no rows come back, it clears the grid and total labels instead of
        /// showing the empty-state row.
        /// </summary>
        private void BindAllPayerClearance()
        {

            var blnErr = false;

            try
            {
                var client = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var merchantCode = Convert.ToInt32(Session["InstitutionCode"]);
                const int minCode = 0;

                int yearId;
                var isParsed = int.TryParse(Ddltaxyear.SelectedValue, out yearId);
                // A year that is not numeric shows LblMsg and leaves the grid as it was.
                if (!isParsed)
                {
                    LblMsg.Visible = true;
                    return;
                }
                var myCommand = new SqlCommand(@"[Casbar].[ClearanceAssesHarmSummaryWithOutHassRefDefault]") { CommandType = CommandType.StoredProcedure };
                // The dropdown's string value is passed, not the parsed integer, and it matches
                // the string the calendar-year overload sends.
                myCommand.Parameters.AddWithValue("@TaxYear", Ddltaxyear.SelectedValue);
                myCommand.Parameters.AddWithValue("@MerchantCode", merchantCode);
                myCommand.Parameters.AddWithValue("@MinCode", minCode);
                var dt = StoreProcedureHandler.SqlSelect(myCommand, Zaldetor.DataAccess.Utils.Constants.ConnService);



                if (dt == null || dt.Rows.Count < 0)
                {
                    this.VwSumHarmonizedRepeater.DataSource = null;
                    this.VwSumHarmonizedRepeater.DataBind();
                    return;
                }
                var model = new List<HarmonizedDl>();
                model = CollectionHelper.ConvertDataTable<HarmonizedDl>(dt);
                if (dt == null || dt.Rows.Count < 0)
                {
                    this.VwSumHarmonizedRepeater.DataSource = null;
                    this.VwSumHarmonizedRepeater.DataBind();
                    return;
                }
                var payList = new List<HarmonizedDl>();
                if (model.Count > 0)
                {
                    this.VwSumHarmonizedRepeater.DataSource = model;
                    this.VwSumHarmonizedRepeater.DataBind();

                    var totalLiabilitiess = model.Sum(x => x.OutStandingLiabilities);
                    var amountpaidd = model.Sum(x => x.AmountPaid);
                    var totalAlll = model.Sum(x => x.Total_Liabilities);
                    var counterr = model.Count;
                    var chkNameercoy = model.First().AgentName;

                    Session["clearanceAgentName"] = chkNameercoy;

                    //Load total assessement & amt paid
                    LblAssAmt.Text = totalAlll.ToString("N");
                    LblPayAmt.Text = amountpaidd.ToString("N");

                    foreach (RepeaterItem item in this.VwSumHarmonizedRepeater.Items)
                    {
                        var lblGudStatus = (Label)item.FindControl("lblGudStatus");
                        var lblFailStatus = (Label)item.FindControl("lblFailStatus");

                        var lblRemailAmt = item.FindControl("lbltotalAssAmt") as Label;
                        if (lblRemailAmt != null)
                            if (LblAssAmt.Text != null && Convert.ToDecimal(LblAssAmt.Text) != 0)
                            {
                                var lbfFans = Convert.ToDecimal(lblRemailAmt.Text) / Convert.ToDecimal(LblAssAmt.Text) * 100;

                                var xyz = item.FindControl("LblTAssPercent") as Label;

                                if (xyz != null) xyz.Text = lbfFans.ToString("N2");
                            }
                        lblFailStatus.Visible = false;
                        lblGudStatus.Visible = false;

                        if (totalLiabilitiess <= 0)
                        {
                            lblFailStatus.Visible = false;
                            lblGudStatus.Visible = true;
                        }
                        else
                        {
                            lblFailStatus.Visible = true;
                            lblGudStatus.Visible = false;

                            // LblMsg is hidden only in the branch with outstanding liabilities;
                            // the good-status branch leaves it as it was.
                            LblMsg.Visible = false;
                        }
                    }

                    return;

                }

                // No rows for the year: both totals are blanked so figures from an earlier year do
                // not stay on screen.
                this.VwSumHarmonizedRepeater.DataSource = null;
                this.VwSumHarmonizedRepeater.DataBind();
                LblAssAmt.Text = string.Empty;
                LblPayAmt.Text = string.Empty;

            }
            catch (Exception ex)
            {
                var errorMessage = ex.Output();
                var iLogger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, autoCreateSqlTable: false)
                    .CreateLogger();
                iLogger.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {errorMessage}");

                blnErr = true;
            }

            if (blnErr)
            {
                this.Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Handles repeater row commands. For ViewDetails it saves the row's CommandArgument and
        /// the selected year in session, for the details page to read.
        /// </summary>
        protected void VwSumHarmonizedRepeater_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            var intErr = 0;

            // The argument is read before the try block, and Convert.ToString turns a null
            // argument into an empty string.
            var valu = Convert.ToString(e.CommandArgument);

            try
            {
                if (e.CommandName.Equals("ViewDetails"))
                {
                    this.Session["clearharmonisedId"] = valu;
                    Session["seletedyear"] = this.Ddltaxyear.SelectedValue;

                   
                }
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Output();
                var iLogger = new LoggerConfiguration().WriteTo
                    .MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, autoCreateSqlTable: false)
                    .CreateLogger();
                iLogger.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {errorMessage}");
                intErr = 1;
            }

            // The error redirect returns at once, so a failed command never reaches the details
            // redirect.
            if (intErr == 1)
            {
                this.Response.Redirect(@"~/Issues");
                return;
            }


            // Any command other than ViewDetails also ends here, going to the details page without
            // updating the session keys.
            this.Response.Redirect(@"~/ClearanceDetails");
        }

        #endregion
    }
}
