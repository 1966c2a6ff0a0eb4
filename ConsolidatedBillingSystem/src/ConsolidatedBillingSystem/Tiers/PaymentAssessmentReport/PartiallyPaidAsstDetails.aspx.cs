/*
 * Lists the partially paid assessments of one ministry for one year, taking the institution code,
 * ministry code and year from session. On the first request it calls one remote endpoint, binds
 * the rows to a repeater and fills labels with totals, counts, the ministry name and the year. It
 * also writes the totals into the repeater's last control. Any exception is logged to the Logs
 * table and leads to ~/Issues.
 */
namespace ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport
{
  using Zaldetor.Core.Entity;
  using Zaldetor.DataAccess.Utils;
  using ConsolidatedBillingSystem.MDAServicePusher;
  using MyOwnDBUtility;
  using Serilog;
  using Serilog.Events;
  using System;
  using System.Collections.Generic;
  using System.Data.SqlClient;
  using System.Linq;
  using System.Web.UI.WebControls;

  public partial class PartiallyPaidAsstDetails : System.Web.UI.Page
  {
    protected void Page_Load(object sender, EventArgs e)
    {
      // The first request loads the data and returns; every postback falls through to the redirect
      // to ~/Tiers/Default.aspx.
      if (!IsPostBack)
      {
        if (lbl_MerchantCode.Text != null)
        {
          lbl_MerchantCode.Text = Convert.ToString(Session["lblmerchantCode"]);
          lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
          ListAllPartiallyPaidAssessmentbyMinistry();
          return;
        }
      }
      Response.Redirect("~/Tiers/Default.aspx");
    }

    private void ListAllPartiallyPaidAssessmentbyMinistry()
    {
      var getError = false;
      try
      {
        var httpService = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
        var instCode = Convert.ToInt32(Session["InstitutionCode"]);
        // Missing session values turn into an empty ministry code and year 0, because Convert maps
        // null to those values.
        var minCode = Convert.ToString(Session["lblministryCode"]); var year=Convert.ToInt32(Session["lblDdlTaxYear"]);

        // Builds the path as institution, year and ministry code, in that order.
        List<HarmonizedDl> hrmMst = httpService.GetRemoteService<List<HarmonizedDl>>("api/DisplayAllPartiallyPaidAssessmentDetailsByMinistry/" + instCode + "/" + year +"/" + minCode);
        // An empty result leaves the ministry name blank.
        string minname = hrmMst.FirstOrDefault()?.MinName;
        // The year label shows the session text as stored, not the converted integer.
        var yearr = Convert.ToString(Session["lblDdlTaxYear"]);
        this.VwSumHarmDetailsRepeat.DataSource = hrmMst;
        this.VwSumHarmDetailsRepeat.DataBind();

        var balance = hrmMst.Sum(x => x.OutStandingLiabilities);
        var apaid = hrmMst.Sum(x => x.AmountPaid);
        var assamt = hrmMst.Sum(x => x.TotalLiabilities);
        // Each row counts as one item, so the assessed, paid and balance count labels all show the
        // same row count.
        var payitem = hrmMst.Count;

        LblAssAmt.Text = assamt.ToString("N");
        LblPayAmt.Text = apaid.ToString("N");
        Lblbalances.Text =balance.ToString("N");

        LblAssItem.Text = string.Format("{0:n0}", Convert.ToInt32(payitem));
        LblPayItem.Text = string.Format("{0:n0}", Convert.ToInt32(payitem.ToString()));
        Lblbalancount.Text = string.Format("{0:n0}", Convert.ToInt32(payitem.ToString()));

        lblAsstAmtName.Text = minname;
        LblshowAsstyear.Text = yearr;

        // The lines after this take the repeater's last child, which is its footer when the markup
        // defines one. They write N2 totals into its labels, and a label that is not found gives a
        // NullReferenceException that the catch handles.
        LblMsg.Visible = false;

        ((Label)VwSumHarmDetailsRepeat.Controls[VwSumHarmDetailsRepeat.Controls.Count - 1].Controls[0].FindControl("LblAmtPaid")).Text = (apaid.ToString("N2")).ToString();
        ((Label)VwSumHarmDetailsRepeat.Controls[VwSumHarmDetailsRepeat.Controls.Count - 1].Controls[0].FindControl("LblTotalAss")).Text = (assamt.ToString("N2")).ToString();
        ((Label)VwSumHarmDetailsRepeat.Controls[VwSumHarmDetailsRepeat.Controls.Count - 1].Controls[0].FindControl("LblTotalUnpaidAmt")).Text = balance.ToString("N2"); 
      }
      catch (Exception ex)
      {
        var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", autoCreateSqlTable: false)
          .CreateLogger();
        logger.Fatal("Method:ListAllPartiallyPaidAssessmentbyMinistry, Page: ListAllPartiallyPaidAssessmentbyMinistry - thrown an error - " + ex.Message);
        getError = true;
      }

      if (getError)
      {
        Response.Redirect("~/Issues");
      }
    }
  }
}
