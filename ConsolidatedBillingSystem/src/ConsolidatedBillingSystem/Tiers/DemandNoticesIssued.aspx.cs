/*
 * Shows summary totals of demand notices for the institution in session and the current tax year,
 * read from the remote service at ZaldetorWebUrl. Page_Load copies the institution code from
 * session into a label and sends the user to ~/Start when it is empty. On first load it fills the
 * year list and calls the selection handler directly, which runs BindAllHarmAssGridViewOnline.
 * That method reads the full record list, writes counts and sums to labels, then calls four
 * helpers in a fixed order; each helper makes its own service call for the same institution and
 * year. The helpers log failures through Serilog to the SQL "Logs" table and redirect to ~/Issues.
 */
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Web.Http;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class DemandNoticesIssued : System.Web.UI.Page
    {
        /// <summary>
        /// The label is filled from session only on first load; on postbacks the check below tests
        /// whatever text the label already holds.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                lbl_InstitutionCode.Text = SessionNullChecker.ObjectToString(Convert.ToString(Session["InstitutionCode"]));
            }
            // The redirect happens when the label text is null or empty.
            if (string.IsNullOrEmpty(lbl_InstitutionCode.Text))
            {
                // Response.Redirect(string) ends the response in Web Forms, so the binding below
                // does not run when there is no institution code.
                Response.Redirect("~/Start");
            }
            if (!IsPostBack)
            {
                // Binding happens only on first load; postbacks keep the labels and dropdown as
                // they were rendered.
                BindTaxYearOnline();
                LblMsg.Visible = false;
            }
        }
        private void BindTaxYearOnline()
        {
            int thisYear = DateTime.Today.Year;

            // The loop body runs once: i starts at 0 and the next decrement fails the test. The
            // list therefore holds one item, thisYear minus 0, which is the current year.
            for (int i = 0; i >= 0; i--)
            {
                Ddltaxyear.Items.Add((thisYear - i).ToString());
            }
            Ddltaxyear.SelectedIndex = 0;
            // Setting SelectedIndex in code raises no change event, so the handler is called
            // directly with null arguments to load the totals. The dropdown is then disabled,
            // which keeps the year fixed.
            Ddltaxyear_SelectedIndexChanged(null, null);
            Ddltaxyear.Enabled = false;
        }
        /// <summary>
        /// Builds base + "api/DisplayHarmonizedGeneratedAjax/{institution}/{year}/{user}" from the
        /// session institution code, the selected year and the session user id.
        /// </summary>
        protected string CmbsMdaServicePath
        {
            get
            {
                bool isError = false;
                var cmbsApiUrl = string.Empty;

                try
                {
                    // The ?. operator turns a missing institution code into an empty path segment
                    // instead of throwing.
                    cmbsApiUrl = Global.Configs.ZaldetorWebUrl + "api/DisplayHarmonizedGeneratedAjax/" +
                                                              Session["InstitutionCode"]?.ToString() + "/" +
                                                              Ddltaxyear.SelectedValue.Trim()
                                                              + "/" +
                                                              SessionNullChecker.ObjectToString(
                                                                  Session["UserID"]);
                }
                catch (Exception e)
                {
                    // Each failure builds a new logger that writes to the existing Logs table;
                    // autoCreateSqlTable is false, so the table is not created if it is missing.
                    var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                   .CreateLogger();
                    logger.Fatal("Method:CmbsMdaServicePath Page:GenerateHarmOverride (Could not connect to MDAService 'api/DisplayHarmonizedGenerated/' - " + e.Message);
                    isError = true;

                }
                if (isError)
                {
                    // The redirect sits outside the catch; on success the built URL is returned
                    // unchanged.
                    Response.Redirect("~/Issues");
                }
                return cmbsApiUrl;
            }
        }
        private void BindAllHarmAssGridViewOnline()
        {
            var cMbsTemp = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            // Convert.ToInt32 gives 0 for a null session value and throws for non-numeric text.
            // This method has no try/catch, so that exception, or any from the service call below,
            // leaves the method.
            var instCode = Convert.ToInt32(Session["InstitutionCode"]);

            List<HarmonizedDl> HarmDataAss,harmData,agencyResult;
            // The year only has to parse as an integer; the URL uses the raw selected text, not
            // taxYear.
            bool parseCheck = int.TryParse(Ddltaxyear.SelectedValue, out int taxYear);

            if (!parseCheck)
            {
                LblMsg.Visible = true;
                return;
            }

            HarmDataAss = cMbsTemp.GetRemoteService<List<HarmonizedDl>>("api/DisplayHarmonizedGenerated/" + instCode + "/" + Ddltaxyear.SelectedValue.Trim().ToString(), null);

            harmData = HarmDataAss;
            agencyResult = new List<HarmonizedDl>();
            LblMsg.Visible = false;
            var v = harmData.ToList();

            // The same record count goes to both labels; LblAssItem is overwritten later by
            // SumHarmEstimate.
            var paidCountAss = Convert.ToInt32(v.Count); 
            Lblpayercount.Text = string.Format("{0:n0}", Convert.ToInt32(paidCountAss));
            LblAssItem.Text = string.Format("{0:n0}", Convert.ToInt32(paidCountAss));


           // These sums cover every fetched record, printed or not. The "N" format adds group
           // separators and two decimals, so 1234.5 shows as "1,234.50" in an en-US culture.
           var sumOutAss = harmData.Sum(x => x.OutStandingLiabilities);
           var sumPaidAss = harmData.Sum(x => x.AmountPaid);
           var sumTotalAss = harmData.Sum(x => x.TotalLiabilities);
            
            LblAssAmt.Text = sumTotalAss.ToString("N");
            LblPayAmt.Text = sumPaidAss.ToString("N");
            Lblbalances.Text = sumOutAss.ToString("N");

           
            // Order matters: SumHarmEstimate runs last, so its unprinted count is what LblAssItem
            // finally shows.
            DisplayAmtPaidCount();
            DisplayUnAmtPaidCount();
            BindAllHarmAssGridViewOnlineCount();
            SumHarmEstimate();

        }

        
        /// <summary>
        /// Reads CountAsstHarmSumAmtPaid and shows the AmountPaidCount of the first record whose
        /// OncePrinted is false in LblPayItem. If no such record exists, the label keeps its
        /// earlier text.
        /// </summary>
        private void DisplayAmtPaidCount()
        {
            bool isError = false;
            try
            {
                var cMbsTemp = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var instCode = Convert.ToInt32(Session["InstitutionCode"]);

                List<HarmonizedDl> HarmData;
                bool parseCheck = int.TryParse(Ddltaxyear.SelectedValue, out int taxYear);

                if (!parseCheck)
                {
                    LblMsg.Visible = true;
                    return;
                }

                HarmData = cMbsTemp.GetRemoteService<List<HarmonizedDl>>("api/CountAsstHarmSumAmtPaid/" + instCode + "/" + Ddltaxyear.SelectedValue, null);
                var harmvalv = HarmData.Where(x => x.OncePrinted == false).ToList().FirstOrDefault();

                if (harmvalv != null)
                    LblPayItem.Text = string.Format("{0:n0}", Convert.ToInt32(harmvalv.AmountPaidCount.ToString()));


            }
            catch (Exception e)
            {
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                   .CreateLogger();
                logger.Fatal("Method: DisplayAmtPaidCount; Page: ViewHarmReport thrown an error - " + e.Message);

                isError = true;

            }
            if (isError)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Works like DisplayAmtPaidCount, but reads CountAsstHarmSumAmtUnPaid, takes the first
        /// record whose OncePrinted is true, and writes to Lblbalancount.
        /// </summary>
        private void DisplayUnAmtPaidCount()
        {
            bool isError = false;
            try
            {
                var cMbsTemp = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var instCode = Convert.ToInt32(Session["InstitutionCode"]);

                List<HarmonizedDl> HarmData;
                bool parseCheck = int.TryParse(Ddltaxyear.SelectedValue, out int taxYear);

                if (!parseCheck)
                {
                    LblMsg.Visible = true;
                    return;
                }

                HarmData = cMbsTemp.GetRemoteService<List<HarmonizedDl>>("api/CountAsstHarmSumAmtUnPaid/" + instCode + "/" + Ddltaxyear.SelectedValue, null);
                var harmval = HarmData.Where(x => x.OncePrinted == true).ToList().FirstOrDefault();
                if (harmval != null)
                    Lblbalancount.Text = string.Format("{0:n0}", Convert.ToInt32(harmval.AmountPaidCount.ToString()));
            }
            catch (Exception e)
            {
                var logger = new LoggerConfiguration()
                  .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                  .CreateLogger();
                logger.Fatal("Method: DisplayUnAmtPaidCount; Page: ViewHarmReport thrown an error - " + e.Message);

                isError = true;

            }
            if (isError)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Counts the records from DisplaySumaryOfHarmGenerated whose OncePrinted is false and puts
        /// that count in LblAgencycount. The label is then hidden, so the count is not displayed.
        /// </summary>
        private void BindAllHarmAssGridViewOnlineCount()
        {
            bool isError = false;
            try
            {
                var cMbsTemp = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var instCode = Convert.ToInt32(Session["InstitutionCode"]);

                List<HarmonizedDl> amtpaid;
                List<HarmonizedDl> item;
                bool parseCheck = Int32.TryParse(Ddltaxyear.SelectedValue, out int taxYear);

                if (!parseCheck)
                {
                    LblMsg.Visible = true;
                    return;
                }

                amtpaid = cMbsTemp.GetRemoteService<List<HarmonizedDl>>("api/DisplaySumaryOfHarmGenerated/" + instCode + "/" + Ddltaxyear.SelectedValue, null);
                var clone1 = amtpaid.Where(x => x.OncePrinted == false).ToList();
                item = new List<HarmonizedDl>();
                var sumOutAss = clone1.Sum(x => x.OutStandingLiabilities);
                var sumPaidAss = clone1.Sum(x => x.AmountPaid);
                var sumTotalAss = clone1.Sum(x => x.TotalLiabilities);
                var paidCountAss = Convert.ToInt32(clone1.Count);
                LblAgencycount.Text = string.Format("{0:n0}", Convert.ToInt32(paidCountAss));
                LblAgencycount.Visible = false;
                LblMsg.Visible = false;
            }
            catch (Exception e)
            {
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                    .CreateLogger();
                logger.Fatal("Method: BindAllHarmAssGridViewOnlineCount; Page: ViewHarmReport thrown an error - " + e.Message);

                isError = true;

            }
            if (isError)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Counts the DisplaySumHarmEstimate records whose OncePrinted is false and puts that count
        /// in LblAssItem.
        /// </summary>
        private void SumHarmEstimate()
        {
            bool isError = false;
            try
            {
                var cMbsTemp = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var instCode = Convert.ToInt32(Session["InstitutionCode"]);

                List<HarmonizedDl> estimate;
                List<HarmonizedDl> item;
                bool parseCheck = Int32.TryParse(Ddltaxyear.SelectedValue, out int taxYear);

                // The year is stored in session before the parse check, so it is saved even when
                // the value is not numeric.
                Session["lblDdlTaxYear"] = Ddltaxyear.SelectedValue;

                if (!parseCheck)
                {
                    LblMsg.Visible = true;
                    return;
                }

                estimate = cMbsTemp.GetRemoteService<List<HarmonizedDl>>("api/DisplaySumHarmEstimate/" + instCode + "/" + Ddltaxyear.SelectedValue, null);
                var clone1 = estimate.Where(x => x.OncePrinted == false).ToList();
                item = new List<HarmonizedDl>();
                var sumOutAss = clone1.Sum(x => x.OutStandingLiabilities);
                var sumPaidAss = clone1.Sum(x => x.AmountPaid);
                var sumTotalAss = clone1.Sum(x => x.TotalLiabilities);
                var paidCountAss = Convert.ToInt32(clone1.Count);
                LblAssItem.Text = string.Format("{0:n0}", Convert.ToInt32(paidCountAss));
                LblMsg.Visible = false;

            }
            catch (Exception e)
            {
                var logger = new LoggerConfiguration()
                   .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                   .CreateLogger();
                logger.Fatal("Method: SumHarmEstimate; Page: ViewHarmReport thrown an error - " + e.Message);

                isError = true;

            }
            if (isError)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Runs on a real selection change and is also called directly from BindTaxYearOnline with
        /// null arguments.
        /// </summary>
        protected void Ddltaxyear_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindAllHarmAssGridViewOnline();

        }

        /// <summary>
        /// Redirecting to the page's own route loads it fresh rather than as a postback, so
        /// Page_Load binds everything again.
        /// </summary>
        protected void Btnreset_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/DemandNoticesIssued");
        }



    }
}
