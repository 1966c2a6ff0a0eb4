/*
 * Lets a logged-in user pick a payer and see its rates in a repeater, in one of two modes chosen
 * by comparing the session's HarmonizedStatus with Global.Configs.HarmonizedStatus. In the plain
 * mode, the payer dropdown is filled once for the session's ministry and institution, and choosing
 * a payer binds its rates through usp_BindPayerRateList. In the harmonized mode, the user first
 * picks a ministry, which refills the payer dropdown for that ministry, or ticks the
 * all-ministries box. Choosing a payer then binds rates filtered by both dropdowns. Each data
 * method logs a failure to a file and by mail, then sends the user to the issues page.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using System.Configuration;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerRates : Page
    {
        private readonly SqlConnection _con =
            new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

        /// <summary>
        /// Row count of the last rate list bound; it is set only when the query returns a table.
        /// </summary>
        private int _recordCount;

        /// <summary>
        /// Setup runs only on the first request, not on the postbacks raised by the dropdowns and
        /// the checkbox.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // A missing or empty UserName in session sends the user to the access-denied page
                // before any data is loaded.
                if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
                {
                    Response.Redirect("~/AccessDenied");
                    return;
                }

                UserLevelId();

                Panel2.Visible = false;
            }
        }

        /// <summary>
        /// Chooses the mode by comparing both values as strings, so a session value of 3 and a
        /// config value of 3 match whether either is stored as a number or as text. Harmonized mode
        /// shows the ministry picker and fills it; otherwise the payer list is filled straight away
        /// and the picker is hidden.
        /// </summary>
        private void UserLevelId()
        {
            var flag = false;
            try
            {
                var harmStatus = Convert.ToString(Session["HarmonizedStatus"]);
                var configIds = Global.Configs.HarmonizedStatus;

                if (harmStatus == Convert.ToString(configIds)) //---- Harmonized
                {
                    BindHarmMinsitry();

                    DetermineMinistry.Visible = true;
                }

                else
                {
                    BindPayerDDlList();

                    DetermineMinistry.Visible = false;

                    Panel2.Visible = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var errorObj = new CreateLogFiles();
                errorObj.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString());
                flag = true;
            }

            // The redirect sits after the catch block because Response.Redirect ends the response
            // by throwing, which the catch-all handler would otherwise log as a failure.
            if (flag)
            {
                Response.Redirect("~/Issues");
            }
        }

        private void BindPayerDDlList()
        {
            var flag = false;
            try
            {
                // Takes MinID from session, so in this mode the payer list is tied to the user's
                // own ministry.
                var cmd = new SqlCommand("[usp_BindHarmPayaRateListGen]") {CommandType = CommandType.StoredProcedure};
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));

                var dt = DbUtils.SqlSelect(cmd);
                if (dt != null)
                {
                    DdlPayerName.DataSource = dt;
                    DdlPayerName.DataTextField = "AgentName";
                    DdlPayerName.DataValueField = "AgentID";
                    DdlPayerName.DataBind();

                    // The placeholder is inserted after DataBind because binding replaces the
                    // whole item list; its value "0" is what later reaches @AgentID if the user
                    // leaves it selected.
                    DdlPayerName.Items.Insert(0, new ListItem("-- Select Payer Name --", "0"));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var errorObj = new CreateLogFiles();
                errorObj.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString());
                flag = true;
            }

            if (flag)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Harmonized counterpart of BindPayerDDlList: the same procedure, but MinID comes from the
        /// ministry dropdown instead of session.
        /// </summary>
        private void BindHarmPayerDDlList()
        {
            var flag = false;
            try
            {
                var cmd = new SqlCommand("[usp_BindHarmPayaRateListGen]") { CommandType = CommandType.StoredProcedure };
                // The placeholder converts to 0; an empty selected value makes Convert.ToInt32
                // throw FormatException, which lands in the catch and redirects.
                cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(DdlHarministry.SelectedValue));
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));

                var dt = DbUtils.SqlSelect(cmd);
                if (dt != null)
                {
                    DdlPayerName.DataSource = dt;
                    DdlPayerName.DataTextField = "AgentName";
                    DdlPayerName.DataValueField = "AgentID";
                    DdlPayerName.DataBind();

                    DdlPayerName.Items.Insert(0, new ListItem("-- Select Payer Name --", "0"));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var errorObj = new CreateLogFiles();
                errorObj.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString());
                flag = true;
            }

            if (flag)
            {
                Response.Redirect("~/Issues");
            }
        }

        private void BindPayerRateList()
        {
            var flag = false;
            try
            {
                var cmd = new SqlCommand("[usp_BindPayerRateList]") { CommandType = CommandType.StoredProcedure };
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                // Choosing the placeholder item passes AgentID 0 to the procedure.
                cmd.Parameters.AddWithValue("@AgentID", Convert.ToInt64(DdlPayerName.SelectedValue));

                var dt = DbUtils.SqlSelect(cmd);
                if (dt != null)
                {
                    RptPayerRateList.DataSource = dt;
                    RptPayerRateList.DataBind();

                    // For example, a payer with 4 rate rows leaves _recordCount at 4.
                    _recordCount = dt.Rows.Count;
                }
                else
                {
                    // With no table returned, the empty-state row is looked up in the repeater's
                    // last child control, taken as the footer, and made visible.
                    var footerRow = RptPayerRateList.Controls[RptPayerRateList.Controls.Count - 1].Controls[0];
                    var trEmp = footerRow.FindControl("trEmpty");

                    trEmp.Visible = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var errorObj = new CreateLogFiles();
                errorObj.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString());
                flag = true;
            }

            if (flag)
            {
                Response.Redirect("~/Issues");
            }
        }

        private void BindHarmPayaRateList()
        {
            var flag = false;
            try
            {
                var cmd = new SqlCommand("[usp_BindPayerRateList]") { CommandType = CommandType.StoredProcedure };
                cmd.Parameters.AddWithValue("@MinID", DdlHarministry.SelectedValue);
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));

                var dt = DbUtils.SqlSelect(cmd);
                if (dt != null)
                {
                    RptPayerRateList.DataSource = dt;
                    RptPayerRateList.DataBind();

                    _recordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var errorObj = new CreateLogFiles();
                errorObj.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString());
                flag = true;
            }

            if (flag)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Runs on a payer change in harmonized mode. Unlike BindPayerRateList, it takes MinID from
        /// the dropdown rather than from session.
        /// </summary>
        private void BindHarmPayaRateListGen()
        {
            var flag = false;
            try
            {
                var cmd = new SqlCommand("[usp_BindPayerRateList]") { CommandType = CommandType.StoredProcedure };
                // In harmonized mode the list is filtered by both payer and the ministry chosen in
                // DdlHarministry. This reads whatever the ministry dropdown currently holds.
                cmd.Parameters.AddWithValue("@AgentID", Convert.ToInt64(DdlPayerName.SelectedValue));
                // Both conversions run before the query. An empty value in either dropdown throws
                // and ends in the issues redirect, while the placeholders pass 0.
                cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(DdlHarministry.SelectedValue));
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));

                var dt = DbUtils.SqlSelect(cmd);
                if (dt != null)
                {
                    RptPayerRateList.DataSource = dt;
                    RptPayerRateList.DataBind();

                    _recordCount = dt.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var errorObj = new CreateLogFiles();
                errorObj.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString());
                flag = true;
            }

            if (flag)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Fills the ministry dropdown with each distinct ministry that has payer setup rows for
        /// the session's institution, sorted by name.
        /// </summary>
        private void BindHarmMinsitry()
        {
            var flag = false;
            try
            {
                var connectionString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                using (var con = new SqlConnection(connectionString))
                {
                    using (var cmd = new SqlCommand("SELECT DISTINCT VwRevenuePayerSetup.MinID, VwRevenuePayerSetup.MinName " +
                                             " FROM VwRevenuePayerSetup" +
                                          " WHERE  InstitutionCode = @InstitutionCode ORDER BY MinName ASC"))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        // The round trip through Int32 normalises the session value, so "007" is
                        // sent as "7"; a null session value becomes "0".
                        cmd.Parameters.AddWithValue("@InstitutionCode",
                            Convert.ToInt32(Session["InstitutionCode"]).ToString());

                        con.Open();

                        // The reader is read during DataBind, so binding has to finish while the
                        // connection is still open and before Close is called.
                        DdlHarministry.DataSource = cmd.ExecuteReader();
                        DdlHarministry.DataTextField = "MinName";
                        DdlHarministry.DataValueField = "MinID";
                        DdlHarministry.DataBind();

                        // Rebinding resets the selection, so after every rebuild the dropdown
                        // shows this placeholder with value "0".
                        DdlHarministry.Items.Insert(0, new ListItem("-- Select Ministry Name --", "0"));

                        con.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var errorObj = new CreateLogFiles();
                errorObj.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString());
                flag = true;
            }

            if (flag)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Only the payer dropdown is rebuilt on a ministry change; the rate list is not rebound
        /// here.
        /// </summary>
        protected void DdlHarministry_OnTextChanged(object sender, EventArgs e)
        {
            BindHarmPayerDDlList();
        }

        protected void ChbAllMinis_OnCheckedChanged(object sender, EventArgs e)
        {
            // Ticking rebuilds the ministry list and locks it, so the rates shown cannot be
            // narrowed by a later ministry change until the box is cleared.
            if (ChbAllMinis.Checked)
            {
                BindHarmMinsitry();
                DdlHarministry.Enabled = false;

                // The rate list is bound after the ministry dropdown is rebuilt, so it uses the
                // placeholder ministry and no payer filter.
                BindHarmPayaRateList();
            }
            else
            {
                // Unticking clears the repeater by binding null, then rebuilds the ministry list
                // so that the user starts again from the placeholder.
                RptPayerRateList.DataSource = null;
                RptPayerRateList.DataBind();

                BindHarmMinsitry();
                DdlHarministry.Enabled = true;
            }
        }

        /// <summary>
        /// Sends a payer change to the binder for the current mode, using the same string
        /// comparison as UserLevelId. Both binders catch their own errors, so this outer handler
        /// only traps failures in the mode check itself.
        /// </summary>
        protected void DdlPayerName_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            var flag = false;
            try
            {
                var harmStatus = Convert.ToString(Session["HarmonizedStatus"]);
                var configIds = Global.Configs.HarmonizedStatus;

                if (harmStatus == Convert.ToString(configIds)) //---- Harmonized
                {
                    BindHarmPayaRateListGen();
                }
                else
                {
                    BindPayerRateList();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var errorObj = new CreateLogFiles();
                errorObj.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString());
                flag = true;
            }

            if (flag)
            {
                Response.Redirect("~/Issues");
            }
        }
    }
}
