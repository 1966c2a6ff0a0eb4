/*
 * Lists payer records returned by a stored procedure for the institution held in session, and
 * turns away first loads whose session has no institution code. On first load, the session's
 * harmonized status picks the path. When it equals the configured value, the page shows a ministry
 * list and waits for a ministry choice; otherwise it loads records at once for the session's
 * ministry. Changing the assessment year repeats that choice, and choosing a ministry loads
 * records for it. Both record loaders fill the same repeater and message label, so whichever ran
 * last decides what is shown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerAwaitingAsst : System.Web.UI.Page
    {
        /// <summary>
        /// Checks and bindings run only on the first request; on postbacks, only the selection
        /// handlers below load data.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
                {
                    // A missing or empty institution code ends the load here, before any query
                    // runs.
                    Response.Redirect("~/AccessDenied");
                    return;
                }
                lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                PlaceHarmTacYear.Visible = false;
                UserLevelId();

            }
        }
        
        /// <summary>
        /// Chooses between the harmonized path, which binds tax years and a ministry list and loads
        /// records later, and the plain path, which binds tax years and loads records now. Any
        /// failure is written to the console and queued as a Hangfire job that mails the error with
        /// the request URL, then the user is sent to the Issues page.
        /// </summary>
        private void UserLevelId()
        {
            bool isException = false;
            try
            {
                string Harmonized = Convert.ToString(Session["HarmonizedStatus"]);
                if (Harmonized == Convert.ToString(Global.Configs.HarmonizedStatus))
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
                Console.WriteLine(ex.Message);
                Hangfire.BackgroundJob.Enqueue(() => ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                isException = true;
            }
            // The redirect sits after the try block, so the exception Response.Redirect raises to
            // end the response is not caught and logged as a failure.
            if (isException)
            {

                Response.Redirect("~/Issues");
            }

        }
        /// <summary>
        /// Fills the ministry list for the session's institution and puts a leading prompt entry
        /// with value "0" in front. When the procedure returns no rows, the list is left as it was,
        /// including any items from an earlier binding.
        /// </summary>
        private void BindMinistry()
        {

            SqlCommand cmd = new SqlCommand("[SelectMinistryForMapRevenue]")
            {
                CommandType = System.Data.CommandType.StoredProcedure,
            };
            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
            {
                DataTable dt1 = DbUtils.SqlSelect(cmd);
                Console.WriteLine(dt1);
                if (dt1.Rows.Count > 0)
                {
                    DdlHarministry.DataSource = dt1;
                    DdlHarministry.DataTextField = "MinName";
                    DdlHarministry.DataValueField = "MinID";
                    DdlHarministry.DataBind();
                    DdlHarministry.Items.Insert(0, new ListItem("-- Select Ministry Name--", "0"));

                }

            }
        }

       
            /// <summary>
            /// Binds the tax years straight from an open data reader on its own connection, newest
            /// year first. The leading prompt item is given no value, so its value is its own text
            /// rather than a year ID.
            /// </summary>
            private void BindTaxYear()
            {
                string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                using (SqlConnection con = new SqlConnection(constr))
                {
                    using (SqlCommand cmd = new SqlCommand("SELECT DISTINCT TaxYearID, Year FROM TaxYear WHERE IsDeleted = 0 ORDER BY year desc"))
                    {
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.Connection = con;
                        con.Open();
                        DdlTaxYear.DataSource = cmd.ExecuteReader();
                        DdlTaxYear.DataTextField = "Year";
                        DdlTaxYear.DataValueField = "TaxYearID";
                        DdlTaxYear.DataBind();
                        DdlTaxYear.Items.Insert(0, new ListItem("-- Select Assessment Year --"));
                        con.Close();
                    }
                }
            }
      
        /// <summary>
        /// Re-runs the same branch as the first load but does not rebind the tax years. On the
        /// harmonized path it rebinds the ministry list rather than loading records. Errors are
        /// handled as in UserLevelId.
        /// </summary>
        protected void DdlTaxYear_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            bool isException=false;
            try
            {
                string Harmonized = Convert.ToString(Session["HarmonizedStatus"]);
                if (Harmonized == Convert.ToString(Global.Configs.HarmonizedStatus))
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
                Console.WriteLine(ex.Message);
                Hangfire.BackgroundJob.Enqueue(() => ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                isException = true;
            }
            if (isException)
            {

                Response.Redirect("~/Issues");
            }
        }
        protected void DdlHarministry_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            DisplayrecordHarm();
        }

        /// <summary>
        /// Loads records for the session's ministry. Convert.ToInt32 turns a missing session value
        /// into 0, so the procedure then receives 0; a non-numeric value throws. The ministry ID is
        /// shown in LblMinID and passed to the query from that label's text.
        /// </summary>
        private void Displayrecord()
        {
            int InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
            LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
           

            SqlCommand cmd = new SqlCommand("[usp_SelectPayaYetAsst]")
            {
                CommandType = System.Data.CommandType.StoredProcedure
            };
            cmd.Parameters.AddWithValue("@InstitutionCode", InstitutionCode);
            cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
            {
                DataTable dt1 = DbUtils.SqlSelect(cmd);
                Console.WriteLine(dt1);
                // On an empty result the repeater is cleared, so rows from an earlier binding do
                // not show next to the message.
                if (dt1.Rows.Count > 0)
                {
                    rptpayapayledger.DataSource = dt1;
                    rptpayapayledger.DataBind();
                }
                else
                {
                    rptpayapayledger.DataSource = null;
                    rptpayapayledger.DataBind();
                    string msg = "No Record Found";
                    LblMsg.Text = msg;
                }
            }
        }
        private void DisplayrecordHarm()
        {
            int InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
            LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();

            SqlCommand cmd = new SqlCommand("[usp_SelectPayaYetAsst]")
            {
                CommandType = System.Data.CommandType.StoredProcedure
            };
            cmd.Parameters.AddWithValue("@InstitutionCode", InstitutionCode);
            cmd.Parameters.AddWithValue("@MinID", DdlHarministry.SelectedValue);
            {
                DataTable dt1 = DbUtils.SqlSelect(cmd);
                Console.WriteLine(dt1);
                if (dt1.Rows.Count > 0)
                {
                    rptpayapayledger.DataSource = dt1;
                    rptpayapayledger.DataBind();
                    LblMsg.Text = string.Empty;
                }
                else
                {
                    rptpayapayledger.DataSource = null;
                    rptpayapayledger.DataBind();
                    string msg = "No Record Found";
                    LblMsg.Text = msg;
                }
            }
        }

    }
}
