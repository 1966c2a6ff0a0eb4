/*
 * Shows a payment ledger for one payer, picked from a dropdown, in a repeater, scoped to the
 * institution code held in session. On first load it fills the payer list for the session's
 * ministry, or, when the session's harmonized status matches the configured value, a ministry list
 * first, whose selection then fills the payer list. Choosing a payer runs the ledger stored
 * procedure, with the ministry taken from the session or from the ministry dropdown, using the
 * same status test. Every handler catches exceptions, queues an error mail through Hangfire and
 * then redirects to the issues page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Hangfire;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.ErrorLog;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;
namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PaymentLedger : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first request, so on postbacks the lists keep their
            // view-state items and the user's selection for the change handlers.
            if (IsPostBack)
            {
                return;
            }
            // Convert.ToString turns a missing session entry into an empty string, so a missing
            // code and an empty code both redirect.
            if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
            {
                Response.Redirect("~/AccessDenied");
            }
            else
            {
                // This label's text is what both payer queries send as @InstitutionCode.
                lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                UserLevelId();
            }
        }
        #region
        /// <summary>
        /// Picks the page mode: harmonized sessions show the ministry placeholder and bind
        /// ministries, others bind payers straight away for the session's ministry.
        /// </summary>
        private void UserLevelId()
        {
            bool shouldRedirect = false;
            try
            {
                string Harmvalue = Convert.ToString(Session["HarmonizedStatus"]);
                string HarmStatus = ConsolidatedBillingSystem.Global.Configs.HarmonizedStatus;
                if (Harmvalue == Convert.ToString(HarmStatus))
                {
                    PlaceHarmForMins.Visible = true;
                    //add harmonized function
                    BindHarmMinsitry();
                }
                else
                {
                    PlaceHarmForMins.Visible = false;
                    //add single fuction binddata function
                    BindTaxPayer();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // Hangfire evaluates the lambda's arguments when the job is queued, so the request
                // URL is read here while HttpContext.Current is still set.
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                shouldRedirect = true;

            }
            // The redirect sits after the try/catch because Response.Redirect ends the response by
            // throwing a ThreadAbortException, which a catch (Exception) inside the try would
            // otherwise trap and log.
            if (shouldRedirect)
            {
                Response.Redirect("~/Issues");
            }
        }
        //to bind the taxpayer name in dropdownlist
        private void BindTaxPayer()
        {
            bool shouldRedirect = false;
            try
            {
                string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

                using (SqlConnection con = new SqlConnection(constr))
                {
                    // Returns approved, undeleted, unreversed rows for this institution and
                    // ministry; DISTINCT collapses repeated summary rows per payer.
                    using (SqlCommand cmd = new SqlCommand("SELECT DISTINCT AgentID, AgentName, AgentUTIN FROM VwAssReposSummary WHERE IsDeleted = 0 AND IsApproved = 1 AND InstitutionCode = @InstitutionCode AND MinID = @MinID AND VwAssReposSummary.IsReversed = 0"))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
                        // Convert.ToInt32 yields 0 for a missing session MinID, so a session
                        // without one queries ministry 0 and gets only the placeholder.
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]).ToString());
                        cmd.Connection = con;
                        con.Open();
                        // The reader is consumed by DataBind while the connection is open, so
                        // Close must come after binding.
                        DdlTaxPayer.DataSource = cmd.ExecuteReader();
                        DdlTaxPayer.DataTextField = "AgentName";
                        // The UTIN, not AgentID, becomes the item value and later travels to the
                        // ledger procedure as @AgentUTIN.
                        DdlTaxPayer.DataValueField = "AgentUTIN";
                        DdlTaxPayer.DataBind();
                        // Inserted after DataBind, because DataBind replaces the item list;
                        // selecting this entry posts "0" as the payer UTIN.
                        DdlTaxPayer.Items.Insert(0, new ListItem("-- Select Payer Name --", "0"));
                        con.Close();
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                shouldRedirect = true;

            }
            if (shouldRedirect)
            {
                Response.Redirect("~/Issues");
            }
        }
        #endregion
        //to bind the taxpayer name in dropdownlist
        private void BindHarmTaxPayer()
        {
            bool shouldRedirect = false;
            try
            {
                string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

                using (SqlConnection con = new SqlConnection(constr))
                {
                    // Same payer query as the single-ministry one but without the IsReversed
                    // filter, and scoped to the ministry chosen in the dropdown.
                    using (SqlCommand cmd = new SqlCommand("SELECT DISTINCT AgentID, AgentUTIN, AgentName FROM VwAssReposSummary WHERE IsDeleted = 0 AND IsApproved = 1  AND InstitutionCode = @InstitutionCode AND MinID = @MinID"))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
                        // If the ministry placeholder is chosen, "0" is sent, which leaves the
                        // list with just the placeholder entry.
                        cmd.Parameters.AddWithValue("@MinID", DdlHarministry.SelectedValue);
                        cmd.Connection = con;
                        con.Open();
                        DdlTaxPayer.DataSource = cmd.ExecuteReader();
                        DdlTaxPayer.DataTextField = "AgentName";
                        DdlTaxPayer.DataValueField = "AgentUTIN";
                        DdlTaxPayer.DataBind();
                        DdlTaxPayer.Items.Insert(0, new ListItem("-- Select Payer Name--", "0"));
                        con.Close();
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                shouldRedirect = true;

            }
            if (shouldRedirect)
            {
                Response.Redirect("~/Issues");
            }

        }
        #region Bind Data
        private void BindHarmMinsitry()
        {
            bool shouldRedirect = false;
            try
            {

                string constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

                using (SqlConnection con = new SqlConnection(constr))
                {
                    // The session code goes through Convert.ToInt32, so a non-numeric code throws
                    // a FormatException, which ends in the issues redirect; ministries are listed
                    // by name.
                    using (SqlCommand cmd = new SqlCommand("SELECT DISTINCT VwAssReposSummary.MinID,VwAssReposSummary.MinName  FROM VwAssReposSummary WHERE IsApproved = 1 and IsDeleted = 0 AND InstitutionCode = '" + Convert.ToInt32(Session["InstitutionCode"]) + "' ORDER BY MinName ASC"))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        con.Open();
                        DdlHarministry.DataSource = cmd.ExecuteReader();
                        DdlHarministry.DataTextField = "MinName";
                        DdlHarministry.DataValueField = "MinID";
                        DdlHarministry.DataBind();
                        // Value "0" marks the no-ministry choice that BindHarmTaxPayer receives.
                        DdlHarministry.Items.Insert(0, new ListItem("-- Select Ministry Name --", "0"));
                        con.Close();
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                shouldRedirect = true;

            }
            if (shouldRedirect)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Only rebinds the payer list; the repeater keeps whatever ledger was shown before until a
        /// payer is chosen again.
        /// </summary>
        protected void DdlHarministry_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            BindHarmTaxPayer();
        }
        //display the repeater record for single ministry
        private void Displayrecord()
        {
            bool shouldRedirect = false;
            try
            {
                int InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                // The session ministry is copied into LblMinID and that label text is what goes
                // out as @MinID.
                LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
                SqlCommand cmd1 = new SqlCommand("[usp_BindPayaPaymentLedger]");
                cmd1.CommandType = CommandType.StoredProcedure;
                // The institution code is sent as the procedure's @MerchantCode parameter.
                cmd1.Parameters.AddWithValue("@MerchantCode", InstitutionCode);
                cmd1.Parameters.AddWithValue("@AgentUTIN", DdlTaxPayer.SelectedValue);
                cmd1.Parameters.AddWithValue("@MinID", LblMinID.Text);
                DataTable dt = DbUtils.SqlSelect(cmd1);
                Console.WriteLine(dt);
                rptpayapayledger.DataSource = dt;
                rptpayapayledger.DataBind();
                if (dt.Rows.Count > 0)
                {

                }
                else
                {
                    // With zero rows the repeater's last child is the footer item, so this needs a
                    // footer template containing trEmpty; if it is absent FindControl returns null
                    // and the exception falls into the catch and redirect.
                    Control footer = rptpayapayledger.Controls[rptpayapayledger.Controls.Count - 1].Controls[0];
                    footer.FindControl("trEmpty").Visible = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Unlike the other handlers, this path also writes the message to a log file under
                // Logs/ErrorLog relative to the page.
                CreateLogFiles Errorlog = new CreateLogFiles();
                Errorlog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                shouldRedirect = true;

            }
            if (shouldRedirect)
            {
                Response.Redirect("~/Issues");
            }
        }
        //display repeater for harmonized ministry
        private void DisplayrecordHarm()
        {
            bool shouldRedirect = false;
            try
            {
                int InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                // LblMinID is still set from the session here, but the procedure gets the
                // dropdown's ministry instead.
                LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
                SqlCommand cmd1 = new SqlCommand("[usp_BindPayaPaymentLedger]");
                cmd1.CommandType = CommandType.StoredProcedure;
                cmd1.Parameters.AddWithValue("@MerchantCode", InstitutionCode);
                cmd1.Parameters.AddWithValue("@AgentUTIN", DdlTaxPayer.SelectedValue);
                cmd1.Parameters.AddWithValue("@MinID", DdlHarministry.SelectedValue);
                DataTable dt = DbUtils.SqlSelect(cmd1);
                Console.WriteLine(dt);
                rptpayapayledger.DataSource = dt;
                rptpayapayledger.DataBind();
                if (dt.Rows.Count > 0)
                {

                }
                else
                {
                    Control footer = rptpayapayledger.Controls[rptpayapayledger.Controls.Count - 1].Controls[0];
                    footer.FindControl("trEmpty").Visible = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                CreateLogFiles Errorlog = new CreateLogFiles();
                Errorlog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                shouldRedirect = true;

            }
            if (shouldRedirect)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// The mode is recomputed from session on every change, so the ledger call matches
        /// whichever payer list UserLevelId bound.
        /// </summary>
        protected void DdlTaxPayer_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            bool shouldRedirect = false;
            try
            {
                string Harmvalue = Convert.ToString(Session["HarmonizedStatus"]);
                string HarmStatus = ConsolidatedBillingSystem.Global.Configs.HarmonizedStatus;
                // Harmonized sessions query the ministry picked in DdlHarministry, others the
                // session MinID.
                if (Harmvalue == Convert.ToString(HarmStatus))
                {
                    DisplayrecordHarm();
                }
                else
                {
                    Displayrecord();
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
                shouldRedirect = true;
            }
            if (shouldRedirect)
            {
                Response.Redirect("~/Issues");
            }
        }
        #endregion
        /// <summary>
        /// Items counts only data items, and the footer is bound after them, so a count of 0 when
        /// the footer binds means the data source was empty and the no-records div is shown.
        /// </summary>
        protected void rptpayapayledger_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if ((rptpayapayledger.Items.Count < 1) && (e.Item.ItemType == ListItemType.Footer))
                if (e.Item.FindControl("dvNoRecords") is HtmlGenericControl dvNoRecords) dvNoRecords.Visible = true;
        }
    }
}
