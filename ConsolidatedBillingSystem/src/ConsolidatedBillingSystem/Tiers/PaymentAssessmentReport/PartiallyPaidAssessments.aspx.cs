/*
 * Shows a yearly summary of partially paid assessments for the institution held in session and
 * passes a chosen row on to the detail page. On first load it checks the session institution code,
 * fills the year list from a stored procedure and selects its second entry. It then runs the
 * year-change handler directly, which calls two remote endpoints: one feeds the repeater and the
 * grand totals, the other only the payer count. On an exception, each step logs a fatal entry to
 * the Logs table and redirects to ~/Issues. A repeater command stores the row id and the selected
 * year in session, then opens the detail page.
 */
namespace ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport
{
  using System;
  using Zaldetor.Core.Entity;
  using Zaldetor.DataAccess.Utils;
  using MDAServicePusher;
  using MyOwnDBUtility;
  using System.Configuration;
  using System.Data;
  using System.Collections.Generic;
  using System.Linq;
  using System.Web.UI.WebControls;
  using Serilog;
  using Serilog.Events;
  using System.Data.SqlClient;

  public partial class PartiallyPaidAssessments : System.Web.UI.Page
  {
    private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
    protected void Page_Load(object sender, EventArgs e)
    {
      // Postbacks return here so the bound year list and repeater keep their state; a year change
      // on postback reaches the data through the SelectedIndexChanged handler instead.
      if (IsPostBack)
      {
        return;
      }

      // A missing or empty institution code in session sends the user to ~/AccessDenied before
      // anything is bound.
      if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
      {
        Response.Redirect("~/AccessDenied");
        return;
      }

      lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
      BindTaxYearOnline();
    }

    private void BindTaxYearOnline()
    {
      var getError = false;
      try
      {
        var cmd = new SqlCommand("BindTaxYear") { CommandType = CommandType.StoredProcedure };
        var dt = StoreProcedureHandler.SqlSelectDataSet(cmd, Zaldetor.DataAccess.Utils.Constants.Conn);
        DdlTaxYear.DataSource = dt;
        DdlTaxYear.DataTextField = "Year";
        DdlTaxYear.DataValueField = "Year";
        DdlTaxYear.DataBind();
        // Picks the second year returned by the stored procedure, not the first.
        DdlTaxYear.SelectedIndex = 1;
        // Called by hand with null arguments, which the handler ignores, because setting
        // SelectedIndex in code does not raise SelectedIndexChanged.
        DdlTaxYear_OnSelectedIndexChanged(null, null);
      }
      catch (Exception ex)
      {
        // A logger is built on each failure and writes to an existing Logs table, since
        // autoCreateSqlTable is false.
        var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", autoCreateSqlTable: false)
          .CreateLogger();
        logger.Fatal("Method:BindTaxYearOnline, Page: PartiallyPaidAssessments - thrown an error - " + ex.Message);
        getError = true;
      }

      // The redirect sits after the try so the ThreadAbortException that Response.Redirect raises
      // is not caught and logged as a failure.
      if (getError)
      {
        Response.Redirect("~/Issues");
      }
    }

    protected void DdlTaxYear_OnSelectedIndexChanged(object sender, EventArgs e)
    {
      // Binds the summary repeater and totals first, then the payer count, and only then shows the
      // summary placeholder.
      BindAllHarmAssGridViewOnline();
      GetPartiallyPaidpayercounts();
      PlaceHodaHarmsum.Visible = true;
    }

    private void BindAllHarmAssGridViewOnline()
    {
      var getError = false;
      try
      {
        var httpService = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
        var instCode = Convert.ToInt32(Session["InstitutionCode"]);

        // A non-numeric year shows LblMsg and leaves the labels unchanged; the URL below still
        // uses the raw SelectedValue text.
        if (!int.TryParse(DdlTaxYear.SelectedValue, out int fromYr))
        {
          LblMsg.Visible = true;
          return;
        }

        List<HarmonizedDl> hrmMst = httpService.GetRemoteService<List<HarmonizedDl>>("api/DisplayPartiallyPaidAssessment/" + instCode + "/" + DdlTaxYear.SelectedValue);
        this.VwSumHarmonizedRepeater.DataSource = hrmMst;
        this.VwSumHarmonizedRepeater.DataBind();

        // Totals run over every returned row and are zero for an empty list. The payer count is
        // the number of rows, while the item count adds up each row's RecordCount.
        var balance = hrmMst.Sum(x => x.OutStandingLiabilities);
        var apaid = hrmMst.Sum(x => x.AmountPaid);
        var assamt = hrmMst.Sum(x => x.TotalLiabilities);
        var itemcount = Convert.ToInt32(hrmMst.Sum(x => x.RecordCount));
        var payercount = hrmMst.Count;

        LblAssAmt.Text = assamt.ToString("N");
        LblAgencycount.Text = string.Format("{0:n0}", Convert.ToInt32(payercount));

        LblPayAmt.Text = apaid.ToString("N");
        Lblbalances.Text = balance.ToString("N");

        // Fills each row's share of the grand assessed total, for example a row total of 250
        // against 1,000 gives 25.00.
        foreach (RepeaterItem item in VwSumHarmonizedRepeater.Items)
        {
          var lblTtotalAssAmt = item.FindControl("lbltotalAssAmt") as Label;
          var lblTAssPercent = item.FindControl("LblTAssPercent") as Label;

          if (lblTtotalAssAmt != null && LblAssAmt.Text != null && Convert.ToDecimal(LblAssAmt.Text) != 0)
          {
            // Parses the text formatted with "N" back into decimal, so it depends on the current
            // culture's group separator round-tripping. A zero grand total leaves the share
            // unset.
            decimal ramt1 = Convert.ToDecimal(lblTtotalAssAmt.Text) / Convert.ToDecimal(LblAssAmt.Text) * 100;
            if (lblTAssPercent != null)
            {
              lblTAssPercent.Text = ramt1.ToString("N2");
            }
          }
        }

        // The assessed and paid item labels both show the same summed RecordCount.
        LblAssItem.Text = string.Format("{0:n0}", Convert.ToInt32(itemcount.ToString()));
        LblPayItems.Text = string.Format("{0:n0}", Convert.ToInt32(itemcount.ToString()));

        LblMsg.Visible = false;
      }
      catch (Exception ex)
      {
        var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", autoCreateSqlTable: false)
          .CreateLogger();
        logger.Fatal("Method:BindAllHarmAssGridViewOnline, Page: PartiallyPaidAssessments - thrown an error - " + ex.Message);
        getError = true;
      }

      if (getError)
      {
        Response.Redirect("~/Issues");
      }
    }

    /// <summary>
    /// Uses a separate endpoint and shows only how many rows it returns as the payer count.
    /// </summary>
    private void GetPartiallyPaidpayercounts()
    {
      var getError = false;
      try
      {
        var httpService = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
        var instCode = Convert.ToInt32(Session["InstitutionCode"]);

        if (!int.TryParse(DdlTaxYear.SelectedValue, out int fromYr))
        {
          LblMsg.Visible = true;
          return;
        }

        List<HarmonizedDl> hrmMst = httpService.GetRemoteService<List<HarmonizedDl>>("api/GetPartiallyPaidPayercounts/" + instCode + "/" + DdlTaxYear.SelectedValue);
        var payercount = hrmMst.Count;
        Lblpayercount.Text = string.Format("{0:n0}", Convert.ToInt32(payercount));
      }
      catch (Exception ex)
      {
        var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", autoCreateSqlTable: false)
          .CreateLogger();
        logger.Fatal("Method:GetPartiallyPaidpayercounts, Page: PartiallyPaidAssessments - thrown an error - " + ex.Message);
        getError = true;
      }

      if (getError)
      {
        Response.Redirect("~/Issues");
      }
    }

    protected void VwSumHarmonizedRepeater_OnItemCommand(object source, RepeaterCommandEventArgs e)
    {
      // The id is converted before the try, so a non-integer CommandArgument throws outside the
      // logging and redirect below.
      var getError = false; var id = Convert.ToInt32(e.CommandArgument);
      try
      {
        // Only the "ViewDetails" command stores the ministry id and year that the detail page
        // reads back from session.
        if (e.CommandName.Equals("ViewDetails"))
        {
          Session["lblministryCode"] = id;
          Session["lblDdlTaxYear"] = DdlTaxYear.SelectedValue;
        }
      }
      catch (Exception ex)
      {
        var logger = new LoggerConfiguration().WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, tableName: "Logs", autoCreateSqlTable: false)
          .CreateLogger();
        logger.Fatal("Method:VwSumHarmonizedRepeater_OnItemCommand, Page: PartiallyPaidAssessments - thrown an error - " + ex.Message);
        getError = true;
      }

      if (getError)
      {
        Response.Redirect("~/Issues");
      }

      // Reached for every command name, so any repeater command opens the detail page.
      Response.Redirect("~/PartiallyPaidAsstDetails");
    }
  }
}
