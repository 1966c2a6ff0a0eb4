/*
 * Builds a per-local-government report of harmonized assessments for the institution code held in
 * session. On first load it fills the tax years; choosing a year loads the local governments, and
 * choosing one fetches the matching records into the repeater along with a count and two totals.
 * Every list comes from the remote web API at Global.Configs.ZaldetorWebUrl, with the institution
 * code in the route. A row's ViewDetails command passes its UTIN and the year through session to
 * the pending assessment details page. A failure is logged to the SQL Server Logs table and then
 * redirects to the issues page.
 */
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Serilog;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using Zaldetor.Core.Entity;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class LocalGovtReport : System.Web.UI.Page
    {
        /// <summary>
        /// Fills the page only on the first request, so postbacks keep the user's dropdown choices
        /// and the repeater's state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Convert.ToString turns a missing session value into an empty string.
                lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                BindTaxYearOnline();
                LblMsg.Visible = false;
            }
        }

        /// <summary>
        /// Loads the tax years, then empties the repeater and resets the count and amount labels to
        /// zero.
        /// </summary>
        void BindTaxYearOnline()
        {
            //--------create an istance of the HTTP class
            HttpServiceWrapper http = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
            // A missing session value converts to 0, so the call becomes
            // api/SelectHarmGeneratedYear/0.
            int instcode = Convert.ToInt32(Session["InstitutionCode"]);
            List<HarmonizedDl> _Year = http.GetRemoteService<List<HarmonizedDl>>($"api/SelectHarmGeneratedYear/{instcode}", null);

            Ddltaxyear.DataSource = _Year;
            Ddltaxyear.DataTextField = "TaxYear";
            Ddltaxyear.DataValueField = "TaxYear";
            Ddltaxyear.DataBind();
            // The placeholder goes in after DataBind, which would otherwise clear it. It has no
            // separate value, so its value equals its text and a later int.TryParse on it fails.
            Ddltaxyear.Items.Insert(0, new ListItem("-- Select Year --"));
            DdlLga.Enabled = false;
            rptSumHarmonizedByLga.DataSource = null;
            rptSumHarmonizedByLga.DataBind();
            DdlLga.Enabled = true;
            LblMsg.Visible = false;

            var chkassess = "0";
            LblAssItem.Text = chkassess.ToString();

            // Both start at zero; format N gives group separators and two decimals, for example
            // 0.00.
            double PayAmt = Convert.ToDouble("0.00");
            double AmtPaid = Convert.ToDouble("0.00");
            LblAssAmt.Text = AmtPaid.ToString("N");
            LblPayAmt.Text = PayAmt.ToString("N");
        }


        /// <summary>
        /// Each item shows LgaName and carries LgaId as its value, which SumHarmPayabyMinByLga
        /// later parses as the local government id.
        /// </summary>
        void BindLocalGovt()
        {
            HttpServiceWrapper http = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
            int instcode = Convert.ToInt32(Session["InstitutionCode"]);
            List<LocalGovtDl> _Year = http.GetRemoteService<List<LocalGovtDl>>($"api/BindLocalGovt/{instcode}", null);

            DdlLga.DataSource = _Year;
            DdlLga.DataTextField = "LgaName";
            DdlLga.DataValueField = "LgaId";
            DdlLga.DataBind();
            DdlLga.Items.Insert(0, new ListItem("-- Select Local Govt. --"));
        }

        /// <summary>
        /// Choosing a year only reloads DdlLga; the report is fetched once a local government is
        /// picked.
        /// </summary>
        protected void Ddltaxyear_OnSelectedIndexChanged(object sender, EventArgs e)
        {
          BindLocalGovt();
        }

        /// <summary>
        /// The returned message is not read here, because failures redirect inside the call.
        /// </summary>
        protected void DdlLga_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            MessageClass msg = new MessageClass();
            msg = SumHarmPayabyMinByLga();
        }

        private MessageClass SumHarmPayabyMinByLga()
        {
            MessageClass msg = new MessageClass();
            Boolean valid = false;
            try
            {
                HttpServiceWrapper http = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl, null, null);
                int instcode = Convert.ToInt32(Session["InstitutionCode"]);

                // If the placeholder is selected, TryParse fails and taxyr stays 0, so the request
                // still goes out as .../{instcode}/0/{lgaid}.
                bool result1 = int.TryParse(Ddltaxyear.SelectedValue, out int taxyr);
                if (result1 == false)
                {
                    LblMsg.Visible = true;
                }

                bool result2 = int.TryParse(DdlLga.SelectedValue, out int lgaid);
                if (result2 == false)
                {
                    LblMsg.Visible = true;
                }


                List<HarmonizedDl> SumHarmonized = http.GetRemoteService<List<HarmonizedDl>>($"api/DisplayHarmonizedGeneratedByLga/{instcode}/{taxyr}/{lgaid}", null);

                rptSumHarmonizedByLga.DataSource = SumHarmonized;
                rptSumHarmonizedByLga.DataBind();
                DdlLga.Enabled = true;
                LblMsg.Visible = false;

                var chkassess = SumHarmonized.Count;
                LblAssItem.Text = chkassess.ToString();

                // For example, rows with AmountPaid 100 and 50 and TotalLiabilities 300 and 200
                // give 150 paid and 500 in liabilities. LblAssAmt shows the liabilities total and
                // LblPayAmt the paid total.
                var AmtPaid = SumHarmonized.Sum(x => x.AmountPaid);
                var PayAmt = SumHarmonized.Sum(x => x.TotalLiabilities);

                LblAssAmt.Text = PayAmt.ToString("N");
                LblPayAmt.Text = AmtPaid.ToString("N");
               
            }
            catch (Exception ex)
            {
                // A new logger with an MSSqlServer sink is built on each failure and writes to the
                // Logs table through Constants.Conn.
                var log = new LoggerConfiguration()
                .WriteTo
                .MSSqlServer((Constants.Conn), "Logs").CreateLogger();
                log.Fatal("Method:SumHarmPayabyMinByLga, Page: LocalGovtReport - thrown an error - " + ex.Message);
                Console.WriteLine(ex.Message);
                valid = true;
                msg.StatusMessage = ex.Message;
                msg.StatusId = -1;
            }

            // Response.Redirect ends the response, so on failure the message is never returned to
            // the caller.
            if (valid)
            {
                Response.Redirect("~/Issues");
            }

            return msg;
        }

        protected void rptSumHarmonizedByLga_OnItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
        {
            MessageClass msg = new MessageClass();
            Boolean valid = false;
            // CommandArgument carries the row's UTIN as a long.
            long utin = Convert.ToInt64(e.CommandArgument);
            try
            {
                // Only ViewDetails stores a selection; any other command still reaches the final
                // redirect.
                if (e.CommandName.Equals("ViewDetails"))
                {
                    bool result1 = int.TryParse(Ddltaxyear.SelectedValue, out int taxyr);
                    if (result1 == false)
                    {
                        LblMsg.Visible = true;
                    }

                    // Session hands the chosen UTIN, the tax year and the DisableGoBack flag to
                    // the next page.
                    Session["asspayaUTIN"] = utin;
                    Session["selectedyr"] = taxyr;
                    Session["DisableGoBack"] = "DisableGoBack";
                   
                }
            }
            catch (Exception ex)
            {
                var log = new LoggerConfiguration()
                .WriteTo
                .MSSqlServer((Constants.Conn), "Logs").CreateLogger();
                log.Fatal("Method:rptSumHarmonizedByLga_OnItemCommand, Page: LocalGovtReport - thrown an error - " + ex.Message);
                Console.WriteLine(ex.Message);
                valid = true;
                msg.StatusMessage = ex.Message;
                msg.StatusId = -1;
            }

            if (valid)
            {
                Response.Redirect("~/Issues");
            }


            // Reached only when no exception occurred, since the Issues redirect ends the response
            // first.
            Response.Redirect("~/PendingAsstDetails");

        }
    }
}
