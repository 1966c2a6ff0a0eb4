/*
 * Shows the details of a tax clearance certificate for the TCC number in the request, after
 * matching the site's host name to an institution. Page_Load fills the agency labels from
 * configuration and then calls Geturl. Geturl looks up the institution code for the request's
 * domain through a stored procedure, and only when one is found does it call GetTccInfo to fetch
 * the certificate from the remote tax service. GetTccInfo binds the taxpayer, income and payment
 * repeaters and writes the computed totals into their footer labels. The image path properties
 * read the institution code that Geturl leaves in LblgeturlInstcode. Exceptions from both steps
 * are caught in Geturl and logged to a SQL table.
 */
using System;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI.WebControls;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.Models;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using Zaldetor.DataAccess.Utils;
using Zaldetor.Core;
using Zaldetor.DataAccess.Entity;
using System.Data;
using System.Linq;
using Zaldetor.Core.Entity;
using Serilog.Events;
using Serilog;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class TccDetails : System.Web.UI.Page
    {
        /// <summary>
        /// True when the request authority, meaning the host plus any port such as localhost:44300,
        /// contains "localhost". Any host that merely includes that text also matches.
        /// </summary>
        private static bool IsLocal
        {
            get
            {
                var url = HttpContext.Current.Request.Url;
                return url.Authority.Contains("localhost");
            }
        }

        /// <summary>
        /// Captures the last label that is followed by a one-to-three-character suffix, with an
        /// optional second suffix of the same length. For example, tax.example.gov.ng gives
        /// example.gov.ng, while a host with no dot, such as localhost, gives null.
        /// </summary>
        private static string GetDomainNameFromRequest(HttpRequest request)
        {
            Match match = Regex.Match(request.Url.Host, @"([^.]+\.[^.]{1,3}(\.[^.]{1,3})?)$");
            return match.Groups[1].Success ? match.Groups[1].Value : null;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            var tccNo = !string.IsNullOrEmpty(Request.QueryString["tccNo"]) ? Request.QueryString["tccNo"] : null;
            lblTccAgency.Text = Global.Configs.TccAgency;
            lblTccAddress.Text = Global.Configs.TccAddress;


            Geturl();
        }

        /// <summary>
        ///Geturl extracts URL
        /// </summary>
        private void Geturl()
        {
            // A new logger is built on every call. It sends events of any level to the Logs table
            // behind Constants.Conn, in batches of up to 50.
            var logger = new Serilog.LoggerConfiguration()
               .WriteTo.MSSqlServer(Constants.Conn, tableName: "Logs", restrictedToMinimumLevel: LogEventLevel.Verbose, batchPostingLimit: 50).CreateLogger();
            try
            {
                if (!IsLocal)
                {
                    lblsourceId.Text = GetSubDomain(Request);
                    string txterrorDesc = GetDomainNameFromRequest(Request);
                    if (string.IsNullOrWhiteSpace(txterrorDesc))
                    {
                        // If no domain can be parsed, the method returns without setting a message
                        // or binding any data.
                        return;
                    }

                    SqlCommand stproc = new SqlCommand("usp_StateUrl_Compare")
                    {
                        CommandType = CommandType.StoredProcedure
                    };
                    // Only the domain part captured by the regex is passed to the procedure, so
                    // every subdomain of one domain resolves to the same rows.
                    stproc.Parameters.AddWithValue("@StateUrlName", txterrorDesc);
                   
                    var istate = StoreProcedureHandler.SqlSelect(stproc, Constants.Conn);
                    // If no row comes back, nothing is fetched and no message is shown. Only the
                    // first row's InstitutionCode is used.
                    if (istate.Rows.Count > 0)
                    {
                        LblgeturlInstcode.Text = istate.Rows[0]["InstitutionCode"].ToString();

                        // Request.Params also searches form fields, cookies and server variables,
                        // so the TCC number does not have to arrive in the query string.
                        if (!string.IsNullOrEmpty(Request.Params["tccNo"]))
                        {
                            var tccNo = Request.Params["tccNo"];
                            GetTccInfo(tccNo);
                        }
                        else
                        {
                            LblMsg.Text = "Invalid Tcc No. Supplied. No Record Found!";
                            LblMsg.ForeColor = System.Drawing.Color.Red;
                            LblMsg.Visible = true;
                            PanelRestOfInfomation.Visible = false;
                        }
                    }
                }
                else
                {
                    // This branch runs only for localhost requests. It reports an invalid
                    // merchant, logs that at Information level and hides the details panel.
                    LblMsg.Text = "Invalid Merchant Detected! Please contact the administrator.";
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    LblMsg.Visible = true;
                    logger.Information(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url,
                         LblMsg.Text));
                    PanelRestOfInfomation.Visible = false;
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or from GetTccInfo, including a failed remote
                // call, ends up here. It is logged at Fatal level, and the page shows no error
                // text.
                var formattedException = ex.Output();

                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url,
                        formattedException));
            }
        }

        private void GetTccInfo(string sentTccNo)
        {
            var httpServiceWrapper =
                new HttpServiceWrapper(Global.Configs.TaxSmartUrl);
            var servicePointName = "api/tcc/clearance/fetchTccDetailsWebsite/" + sentTccNo;
            var response = httpServiceWrapper.GetRemoteService<TccResponseData<PushParentPaymentInfoDl>>(servicePointName);

            // A null response or RecordResponseObject throws at this point, and that exception is
            // logged by the catch block in Geturl.
            if (response.RecordResponseObject.PushChildIncomeInfoDl.Count > 0)
            {
                PanelRestOfInfomation.Visible = true;
                // Only the first income record is given to the taxpayer repeater, so the taxpayer
                // block renders once.
                var dataListT = response.RecordResponseObject.PushChildIncomeInfoDl.ToList().Take(1);

                RptTaxPayer.DataSource = dataListT;
                RptTaxPayer.DataBind();

                //-----------------INCOME INFO----------------------------
                RptIncomeInfo.DataSource = response.RecordResponseObject.PushChildIncomeInfoDl;
                RptIncomeInfo.DataBind();

                // The "Total Assessed" figure is the sum of TaxPaid over all income rows. For
                // example, 1500.50 and 2000 give 3,500.50 under N2 in an en-US style culture.
                var totalOutStandingIncomeInfo = response.RecordResponseObject.PushChildIncomeInfoDl.Sum(x => x.TaxPaid);

                // After DataBind, the repeater's last child is its footer item when a footer
                // template exists. If lblTotalAssed is not found there, the cast yields null and
                // setting Text throws.
                var cntFromIncomeInfo = RptIncomeInfo.Controls.Count - 1;

                var labelTotalIncomeInfo =
                    (Label)(RptIncomeInfo.Controls[cntFromIncomeInfo].Controls[0]).FindControl("lblTotalAssed");
                labelTotalIncomeInfo.Text = "Total Assessed :   &nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;₦&nbsp;" + totalOutStandingIncomeInfo.ToString("N2");



                //-----------------PAYMENT INFO----------------------------
                if (response.RecordResponseObject.PushChildPaymentInfoDl.Count > 0)
                {
                    RptPaymentInfo.DataSource = response.RecordResponseObject.PushChildPaymentInfoDl;
                    RptPaymentInfo.DataBind();

                    // The payment total sums AmountPaid over all payment rows and is written to
                    // lblunpaid, found in the same footer position.
                    var totalItemAmtPaymentInfo = response.RecordResponseObject.PushChildPaymentInfoDl.Sum(x => x.AmountPaid);

                    var cntFromPaymentInfo = RptPaymentInfo.Controls.Count - 1;

                    var labelPaymentInfo =
                        (Label)(RptPaymentInfo.Controls[cntFromPaymentInfo].Controls[0]).FindControl("lblunpaid");
                    labelPaymentInfo.Text = "Total Payment :   &nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;₦&nbsp;" + totalItemAmtPaymentInfo.ToString("N2");

                }
                else
                {
                    // With no payments, the repeater is rebound to null so no rows show, and the
                    // footer total is set to a fixed 0.00.
                    RptPaymentInfo.DataSource = null;
                    RptPaymentInfo.DataBind();

                    var cntFromPaymentInfoX = RptPaymentInfo.Controls.Count - 1;

                    var labelPaymentInfoX =
                        (Label)(RptPaymentInfo.Controls[cntFromPaymentInfoX].Controls[0]).FindControl("lblunpaid");
                    labelPaymentInfoX.Text = "Total Payment :   &nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;₦&nbsp;0.00";

                }

            }
            else
            {
                // Only the message text changes here. Unlike the not-found branch in Geturl, this
                // branch does not set the colour or visibility.
                LblMsg.Text = "Invalid Tcc No. Supplied. No Record Found!";
                PanelRestOfInfomation.Visible = false;
            }
        }

        #region Sub domain

        /// <summary>
        /// Returns the whole absolute URI, trimmed and lower-cased. The empty-URL branch produces
        /// the same result as the general path.
        /// </summary>
        private static string GetSubDomain(HttpRequest httpContext)
        {
            string subdomain = string.Empty;
            string url = httpContext.Url.AbsoluteUri;
            if (string.IsNullOrWhiteSpace(url))
            {
                return subdomain.Trim().ToLower();
            }
            subdomain = url;
            return subdomain.Trim().ToLower();
        }
        #endregion

        /// <summary>
        /// Builds the logo path from the code that Geturl put in LblgeturlInstcode and stores it in
        /// Session["path"]. InsCmbsImg writes the same key, so whichever property is read last
        /// wins.
        /// </summary>
        protected string InslogintImgs
        {
            get
            {
                var path = "~/assets/global/img/loginimage/" + LblgeturlInstcode.Text + "/logo.png";

                Session["path"] = path;

                return path;
            }
        }
        protected string InsCmbsImg
        {
            get
            {
                var path = "~/assets/global/img/loginimage/" + LblgeturlInstcode.Text + "/CMBSImg.png";

                Session["path"] = path;

                return path;
            }
        }
    }
}
