/*
 * Lists the fully paid assessments for the ministry code and year that the list page stored in
 * session, fetched from the remote web API. The rows are bound to a repeater, and the summary
 * labels and the repeater's footer totals are filled from the same list. The list is built only on
 * the first request; a postback redirects to the default page. A failure is logged to a database
 * table and redirects to the issues page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Timers;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.Core.Entity;
using Convert = System.Convert;
using ConsolidatedBillingSystem.MDAServicePusher;
using Zaldetor.DataAccess.Utils;
using Serilog;

namespace ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport
{
    public partial class FullyPaidAssessmentsDetails : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            // Because any postback goes to the default page, this page never handles events from
            // its own controls.
            if (!IsPostBack && lbl_MerchantCode.Text != null)
            {
                lbl_MerchantCode.Text = Convert.ToString(Session["lblmerchantCode"]);
                lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                ListAllFullyPaidAssessmentbyMinistry();
            }
            else
            {
                Response.Redirect(@"~/Tiers/Default.aspx");
            }
        }


        private void ListAllFullyPaidAssessmentbyMinistry()
        {
            var hasDone = false;
            try
            {
                var webservice = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);

                var getinstcode = Convert.ToInt32(Session["InstitutionCode"]);

                var minCode = Convert.ToString(Session["lblministryCode"]);

                // Convert.ToInt32 returns 0 for a missing session entry, so without a stored year
                // the API is asked for year 0.
                var dueYear = Convert.ToInt32(Session["lblDdlTaxYear"]);
                List<HarmonizedDl> postsClassView = webservice.GetRemoteService<List<HarmonizedDl>>("api/DisplayAllFullyPaidAssessmentDetailsByMinistry/" + getinstcode + "/" + dueYear + "/" + minCode + "");
                List<HarmonizedDl> listHarmDue = new List<HarmonizedDl>();
                // The year is also read as text, unchanged, for the heading label.
                var taxYear = Convert.ToString(Session["lblDdlTaxYear"]);
                // A ministry with no fully paid rows leaves the name blank.
                var mdaname = postsClassView.FirstOrDefault()?.MinName;

                VwSumHarmDetailsRepeat.DataSource = postsClassView;
                VwSumHarmDetailsRepeat.DataBind();


                decimal amtBalance = postsClassView.Sum(x => x.OutStandingLiabilities);
                decimal amtPaid = postsClassView.Sum(x => x.AmountPaid);
                decimal totalAss = postsClassView.Sum(x => x.TotalLiabilities);


                LblAssAmt.Text = totalAss.ToString("N");
                LblPayAmt.Text = amtPaid.ToString("N");
                Lblbalances.Text = amtBalance.ToString("N");

                // Every row is fully paid, so the same row count fills both the assessed-items
                // label and the paid-items label.
                var count = postsClassView.Count;


                LblAssItem.Text = $"{Convert.ToInt32(count):n0}";
                LblPayItem.Text = $"{Convert.ToInt32(count.ToString()):n0}";

                lblAsstAmtName.Text = mdaname;
                LblshowAsstyear.Text = taxYear;

                LblMsg.Visible = false;

                // The last control in the repeater is expected to be the footer. For example,
                // three data rows plus a header and footer give five controls, and index 4 is the
                // footer. If the label is not found, the assignment below throws and the catch
                // redirects.
                var amtsum = (Label)VwSumHarmDetailsRepeat.Controls[VwSumHarmDetailsRepeat.Controls.Count - 1].Controls[0].FindControl("LblAmtPaid");
                var amtsum1 = (Label)VwSumHarmDetailsRepeat.Controls[VwSumHarmDetailsRepeat.Controls.Count - 1].Controls[0].FindControl("LblTotalAss");


                amtsum.Text = amtPaid.ToString("N2");
                amtsum1.Text = totalAss.ToString("N2");
            }
            catch (Exception ex)
            {
                Serilog.ILogger logger = new LoggerConfiguration()
                                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                                   batchPostingLimit: 50, period: null, formatProvider: null, autoCreateSqlTable: false,
                                   columnOptions: null, schemaName: "dbo").CreateLogger();

                logger.Fatal("Method:ListAllFullyPaidAssessmentbyMinistry, Page: FullyPaidAssessmentsDetails - thrown an error - " + ex.Message);
                hasDone = true;
            }


            if (hasDone)
            {
                Response.Redirect("~/Issues");
            }
        }
    }
}
