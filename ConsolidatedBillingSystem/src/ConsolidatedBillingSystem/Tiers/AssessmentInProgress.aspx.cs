/*
 * Shows, in a repeater, the payer rows that the stored procedure usp_DisabledPayers returns for
 * the institution held in session. The first load requires a non-empty InstitutionCode in session
 * and then fills the tax-year list. If the session's HarmonizedStatus matches the configured
 * value, the page shows a ministry list and waits for the user to choose. Otherwise it loads rows
 * at once for the session's MinID. Both paths call the same procedure and differ only in where
 * @MinID comes from. Failures in the load and tax-year handlers are written to a Logs table
 * through Serilog, and the user is then sent to Issues.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using static ConsolidatedBillingSystem.Global;
using Serilog;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public class AssessmentInProgress : System.Web.UI.Page
    {
        protected Label LblMsg;
        protected Label LblUserName;
        protected Label LlbModuleID;
        protected Label LblMinID;
        protected Label lbl_InstitutionCode;
        protected PlaceHolder PlaceHarmTacYear;
        protected DropDownList DdlTaxYear;
        protected PlaceHolder PlaceHarmForMins;
        protected DropDownList DdlHarministry;
        protected Repeater rptpayapayledger;

        protected void Page_Load(object sender, EventArgs e)
        {
          
            // Setup runs only on the first request, so postbacks from the drop-downs keep their
            // bound items and selections.
            if (!IsPostBack)
            {
                if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
                {
                    Response.Redirect("~/AccessDenied");
                    return;
                }
                lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                // The page hides this placeholder on the first load and never shows it again.
                PlaceHarmTacYear.Visible = false;
                UserLevelId();
            }
        }
        private void UserLevelId()
        {
            // The flag moves the redirect outside the try/catch, so an exception raised by the
            // redirect is not caught and logged as a failure.
            bool redirect = false;
            try
            {
                if (Convert.ToString(Session["HarmonizedStatus"])
                    == Convert.ToString(Configs.HarmonizedStatus))
                {
                    PlaceHarmForMins.Visible = true;
                    BindTaxYear();
                    BindMinistry();
                }
                else
                {
                    PlaceHarmForMins.Visible = false;
                    BindTaxYear();
                    Displayrecord();
                }
            }
            catch (Exception ex)
            {
                var message = ex.Output();
                // A new logger is built for each failure. It writes to dbo.Logs, which must
                // already exist because automatic table creation is off. The Verbose minimum lets
                // the Fatal entry through.
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn,
                        tableName: "Logs",
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                        autoCreateSqlTable: false,
                        schemaName: "dbo"
                    ).CreateLogger();
                logger.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {message}");
                redirect = true;
            }
            if (redirect)
            {
                Response.Redirect("~/Issues");
            }
        }
        private void BindMinistry()
        {
            var cmdstring = "[SelectMinistryForMapRevenue]";
            var cmd = new SqlCommand(cmdstring)
            {
                CommandType = CommandType.StoredProcedure
            };
            // The institution code goes through as a string here, while the record methods convert
            // it to int first.
            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
            var ds = DbUtils.SqlSelect(cmd);
            Console.WriteLine(ds);

            // The list is bound only when rows exist. With no rows it keeps its earlier items, and
            // no "-- Select Ministry Name--" entry with value "0" is added.
            if (ds.Rows.Count > 0)
            {
                DdlHarministry.DataSource = ds;
                DdlHarministry.DataTextField = "MinName";
                DdlHarministry.DataValueField = "MinID";
                DdlHarministry.DataBind();
                DdlHarministry.Items.Insert(0, new ListItem("-- Select Ministry Name--", "0"));
                return;
            }
        }
        private void BindTaxYear()
        {
            // This method reads its own "constr" connection string instead of going through
            // DbUtils like the other queries.
            String strConnString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            using (SqlConnection con = new SqlConnection(strConnString))
            {
                using (SqlCommand cmd = new SqlCommand("SELECT DISTINCT TaxYearID, Year FROM TaxYear WHERE IsDeleted = 0 ORDER BY year desc"))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = con;
                    con.Open();
                    // The data reader is read during DataBind, so binding must finish before the
                    // connection is closed.
                    DdlTaxYear.DataSource = cmd.ExecuteReader();
                    DdlTaxYear.DataTextField = "Year";
                    DdlTaxYear.DataValueField = "TaxYearID";
                    DdlTaxYear.DataBind();
                    // This placeholder is built from text alone, so its value is the same as its
                    // text.
                    DdlTaxYear.Items.Insert(0, new ListItem("-- Select Assessment Year --"));
                    con.Close();
                }
            }
        }
        protected void DdlTaxYear_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            bool redirect = false;
            try
            {
                if (Convert.ToString(Session["HarmonizedStatus"])
                    == Convert.ToString(Configs.HarmonizedStatus))
                {
                    BindMinistry();
                }
                else
                {
                    Displayrecord();
                }
            }
            catch (Exception ex)
            {
                var message = ex.Output();
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(connectionString: Zaldetor.DataAccess.Utils.Constants.Conn,
                        tableName: "Logs",
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                        autoCreateSqlTable: false,
                        schemaName: "dbo"
                    ).CreateLogger();
                logger.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {message}");
                redirect = true;
            }
            if (redirect)
            {
                Response.Redirect("~/Issues");
            }
        }

        protected void DdlHarministry_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            DisplayrecordHarm();
        }

        private void Displayrecord()
        {
            // Convert.ToInt32 throws a FormatException if the session code is not numeric.
            var InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
            // If MinID is missing from session, it converts to 0. For example, a session MinID of
            // 12 sets the label to "12", and that text is passed as @MinID.
            LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
            SqlCommand cmd = new SqlCommand("[usp_DisabledPayers]")
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.AddWithValue("@InstitutionCode", InstitutionCode);
            cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);

            var ds = DbUtils.SqlSelect(cmd);
            Console.WriteLine(ds);

            // When no rows come back, the repeater keeps its previous binding. The message label
            // is never cleared on success here.
            if (ds.Rows.Count > 0)
            {
                rptpayapayledger.DataSource = ds;
                rptpayapayledger.DataBind();
            }
            else
            {
                var message = "No Record Found";
                LblMsg.Text = message;
            }
        }
        /// <summary>
        /// Runs when the ministry selection changes and uses the chosen ministry in place of the
        /// session MinID.
        /// </summary>
        private void DisplayrecordHarm()
        {
            var InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
            // The label is still set from session, but the query below does not use it.
            LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
            SqlCommand cmd = new SqlCommand("[usp_DisabledPayers]")
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.AddWithValue("@InstitutionCode", InstitutionCode);
            // If the placeholder item is selected, "0" is sent as @MinID.
            cmd.Parameters.AddWithValue("@MinID", DdlHarministry.SelectedValue);

            var ds = DbUtils.SqlSelect(cmd);
            Console.WriteLine(ds);

            // The repeater is bound even when the result is empty, which clears rows left from an
            // earlier ministry choice.
            rptpayapayledger.DataSource = ds;
            rptpayapayledger.DataBind();
            if (ds.Rows.Count > 0)
            {
                // Clearing the label here removes a "No Record Found" message left from an earlier
                // empty result.
                LblMsg.Text = string.Empty;
            }
            else
            {
                var message = "No Record Found";
                LblMsg.Text = message;
            }
        }
    }
}
