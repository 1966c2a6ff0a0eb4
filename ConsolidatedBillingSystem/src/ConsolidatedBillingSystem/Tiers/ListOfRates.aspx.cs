/*
 * On first load, the page sends users with no institution code in session to the access-denied
 * page. Otherwise it shows that code, fills the tax-year dropdown and binds a repeater of agencies
 * with their rates. Changing the year rebinds the repeater and hides the summary placeholder. A
 * repeater command stores the row's id in session under RateMinId and then redirects to the
 * details page. Any caught failure is logged to the Logs table and redirects to the issues page.
 */
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using Serilog;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;
using Zaldetor.DataAccess.Entity;

namespace ConsolidatedBillingSystem.Tiers
{

    public partial class ListOfRates : Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
                {
                    Response.Redirect("~/AccessDenied");
                    return;
                }

                PlaceHodaMDANo.Visible = false;
                lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                BindTaxYearOnline();
            }
        }

        private void BindTaxYearOnline()
        {
            bool isError = false;
            MessageClass result = new MessageClass();
            try
            {
                SqlCommand obj = new SqlCommand("BindTaxYear");
                obj.CommandType = CommandType.StoredProcedure;
                DataSet ds = DbUtils.SqlSelectDataSet(obj);

                if (ds != null && ds.Tables.Count > 0)
                {
                    DdlTaxYear.DataSource = ds;
                    DdlTaxYear.DataTextField = "Year";
                    DdlTaxYear.DataValueField = "Year";
                    DdlTaxYear.DataBind();

                    // Preselects the second year returned, not the first.
                    DdlTaxYear.SelectedIndex = 1;
                    // Calls the change handler directly, with null arguments, so the repeater is
                    // bound on first load too. The handler never reads its arguments.
                    DdlTaxYear_SelectedIndexChanged(null, null);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Builds a new Serilog logger on each failure. It writes to the dbo.Logs table in
                // the same database, at minimum level Verbose with a batch size of 50.
                var loger = new LoggerConfiguration()
               .WriteTo.MSSqlServer(Constants.Conn, "Logs",
               Serilog.Events.LogEventLevel.Verbose, 50, null, null, false, null, "dbo").CreateLogger();
                loger.Fatal("Method:BindTaxYearOnline, Page: ListOfRates - thrown an error - " + result.StatusMessage);
                isError = true;
            }

            // The redirect sits after the catch block, not inside the try. Response.Redirect ends
            // the request by throwing ThreadAbortException, which the catch-all would otherwise
            // log as a failure.
            if (isError) { Response.Redirect("~/Issues"); }
        }


        private void BindAllMDAWithRate()
        {
            bool isError = false;
            MessageClass result = new MessageClass();
            try
            {
                // The command passes no year parameter, so every selected year triggers the same
                // query.
                SqlCommand obj = new SqlCommand("BindMDAWithRates");
                obj.CommandType = CommandType.StoredProcedure;
                DataSet ds = StoreProcedureHandler.SqlSelectDataSet(obj, Constants.Conn);

                if (ds != null && ds.Tables.Count > 0)
                {
                    VwSumHarmonizedRepeater.DataSource = ds;
                    VwSumHarmonizedRepeater.DataBind();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var loger = new LoggerConfiguration()
               .WriteTo.MSSqlServer(Constants.Conn, "Logs",
               Serilog.Events.LogEventLevel.Verbose, 50, null, null, false, null, "dbo").CreateLogger();
                loger.Fatal("Method:BindAllMDAWithRate, Page: ListOfRates - thrown an error - " + result.StatusMessage);
                isError = true;
            }

            if (isError) { Response.Redirect("~/Issues"); }
        }

        protected void DdlTaxYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindAllMDAWithRate();

            PlaceHodaHarmsum.Visible = false;
        }

        protected void VwSumHarmonizedRepeater_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            bool isError = false;
            MessageClass result = new MessageClass();

            // Converted outside the try, so a non-numeric argument throws without being logged or
            // sent to the issues page.
            long MinId = Convert.ToInt64(e.CommandArgument);

            try
            {
                if (e.CommandName.Equals("ViewDetails"))
                {
                    Session["RateMinId"] = MinId;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var loger = new LoggerConfiguration()
               .WriteTo.MSSqlServer(Constants.Conn, "Logs",
               Serilog.Events.LogEventLevel.Verbose, 50, null, null, false, null, "dbo").CreateLogger();
                loger.Fatal("Method:VwSumHarmonizedRepeater_ItemCommand, Page: ListOfRates - thrown an error - " + result.StatusMessage);
                isError = true;
            }
            if (isError) { Response.Redirect("~/Issues"); }
            // Runs for any command name, not just ViewDetails. When isError is set, the earlier
            // redirect has already ended the request.
            Response.Redirect("~/DetailsOfRates");
        }

    }
}
