/*
 * Lists revenue locations for the signed-in institution, and picks one of two modes on the first
 * request. When the session's harmonized status equals the configured one, a ministry dropdown is
 * shown and filled from the database. Picking a ministry or ticking the all-ministries box then
 * fills one of two repeaters. Otherwise the locations of the session ministry are listed at once.
 * Queries take the institution, and where needed the ministry, from session state; each bind
 * method logs any exception to a file and by mail, then redirects to the Issues page.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Telerik.Reporting;
using Telerik.Reporting.Processing;
using ConsolidatedBillingSystem.ErrorLog;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class LocalRate : System.Web.UI.Page
    {
        /// <summary>
        /// Page-wide connection that the location bind methods open when it is closed; the queries
        /// themselves run on connections created inside each method, and this one is disposed in
        /// OnUnload.
        /// </summary>
        readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        public SqlCommand Cmd = new SqlCommand();
        /// <summary>
        /// Row count of the most recently bound location list; each of the three location bind
        /// methods overwrites it with the number of rows in its DataTable.
        /// </summary>
        int _recordCount = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            // The session check and the mode choice run only on the first request; later postbacks
            // come from the dropdown or the checkbox and are handled by their event handlers.
            if (!IsPostBack)
            {
                // Convert.ToString turns a missing session entry into an empty string, so an
                // absent or empty user name sends the visitor to AccessDenied before any query
                // runs.
                if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
                {
                    Response.Redirect("~/AccessDenied");
                    return;
                }
                UserLevelId();
            }
        }

        /// <summary>
        /// Disposes the page-level connection at the end of the page's life, whether or not a bind
        /// method opened it during this request.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            _con.Dispose();
            base.OnUnload(e);
        }
        private void UserLevelId()
        {
            var ISerror = false;
            try
            {
                var harmonised = Convert.ToString(Session["HarmonizedStatus"]);
                var cfghar = Global.Configs.HarmonizedStatus;
                // Both sides are compared as strings, so the setting can be stored as any type; a
                // missing session value becomes an empty string and takes the non-harmonised
                // branch unless the configured value also converts to empty.
                if (harmonised == Convert.ToString(cfghar))
                {
                    BindHarmMinsitry();
                    // The DetermineMinistry placeholder is visible only in harmonised mode and
                    // hidden in the other branch.
                    DetermineMinistry.Visible = true;
                }
                else
                {
                    BindLocationName();
                    DetermineMinistry.Visible = false;
                }

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                var logFiles = new CreateLogFiles();
                logFiles.ErrorLog(Server.MapPath("Logs/ErrorLog"), exception.Message);
                ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString());
                ISerror = true;
            }
            // The redirect sits after the try block because Response.Redirect ends the response by
            // throwing, and inside the try the catch handler would log that as an error.
            if (ISerror)
            {
                Response.Redirect("~/Issues");
            }
        }

        private void BindHarmMinsitry()
        {
            var ISerror = false;
            try
            {
                var constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                using (var con = new SqlConnection(constr))
                {
                    // Convert.ToInt32 on the session value means only an integer's digits reach
                    // the SQL text; a missing value becomes 0 and a non-numeric one throws, which
                    // the catch turns into the Issues redirect.
                    using (var cmd = new SqlCommand("SELECT DISTINCT VwRevenueMinistry.MinID, VwRevenueMinistry.MinName  FROM VwRevenueMinistry WHERE  InstitutionCode = '" +
                                                    Convert.ToInt32(Session["InstitutionCode"])
                                                    + "' ORDER BY MinName ASC"))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        con.Open();
                        // The reader is consumed by DataBind below while the connection is still
                        // open, so the bind has to come before Close.
                        DdlHarministry.DataSource = cmd.ExecuteReader();
                        DdlHarministry.DataTextField = "MinName";
                        DdlHarministry.DataValueField = "MinID";
                        DdlHarministry.DataBind();
                        // The placeholder with value "0" is inserted after DataBind so that
                        // binding does not replace it; it always sits first in the list.
                        DdlHarministry.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-- Select Ministry Name --", "0"));
                        con.Close();
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                var logFiles = new CreateLogFiles();
                logFiles.ErrorLog(Server.MapPath("Logs/ErrorLog"), exception.Message);
                ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString());
                ISerror = true;
            }
            if (ISerror)
            {
                Response.Redirect("~/Issues");
            }
        }
        private void BindLocationName()
        {
            var ISerror = false;
            try
            {
                var constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                if (_con.State == ConnectionState.Closed)
                {
                    _con.Open();
                }

                // Selects the non-deleted locations of the session ministry in the session
                // institution; both session values go through Convert.ToInt32, so missing ones
                // become 0 and match only rows stored with 0.
                var qry = @"SELECT DISTINCT LocationID, LocationName, RevenueName, DateCreated, Createdby  FROM RevenueLocation where  InstitutionCode = '" +
                                        Convert.ToInt32(Session["InstitutionCode"])
                                        + "' AND MinID = '" + Convert.ToInt32(Session["MinID"])
                                        + "' AND IsDeleted = 0";
                using (var con = new SqlConnection(constr))
                {
                    using (var cmd = new SqlCommand(qry, con))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        var sda = new SqlDataAdapter(cmd);
                        var dt = new DataTable();
                        // SqlDataAdapter.Fill opens a closed connection itself and closes it again
                        // afterwards, so this method never calls Open on con.
                        sda.Fill(dt);
                        RptRevLocationList.DataSource = dt;
                        RptRevLocationList.DataBind();
                        _recordCount = dt.Rows.Count;
                        // Single-ministry results always go to RptRevLocationList, and the
                        // all-ministry repeater is hidden so only one list shows.
                        RptMdaRevLocationList.Visible = false;
                        RptRevLocationList.Visible = true;
                    }
                    con.Close();
                }

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                var logFiles = new CreateLogFiles();
                logFiles.ErrorLog(Server.MapPath("Logs/ErrorLog"), exception.Message);
                ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString());
                ISerror = true;
            }
            if (ISerror)
            {
                Response.Redirect("~/Issues");
            }
        }

        private void BindHarmLocationName()
        {
            var ISerror = false;
            try
            {
                var constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                if (_con.State == ConnectionState.Closed)
                {
                    _con.Open();
                }

                // Same filter as BindLocationName, but the ministry comes from the dropdown
                // through the @MinID parameter; if the "0" placeholder is selected, only rows
                // whose MinID is 0 match.
                var qry = @"SELECT DISTINCT LocationID, LocationName, RevenueName, DateCreated, Createdby  FROM RevenueLocation where  InstitutionCode = '" +
                                        Convert.ToInt32(Session["InstitutionCode"])
                                        + "' AND MinID = @MinID AND IsDeleted = 0";
                using (var con = new SqlConnection(constr))
                {
                    using (var cmd = new SqlCommand(qry, con))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        // AddWithValue sends the selected value as a string parameter, and SQL
                        // Server converts it for the comparison with MinID.
                        cmd.Parameters.AddWithValue("@MinID", DdlHarministry.SelectedValue);

                        var sda = new SqlDataAdapter(cmd);
                        var dt = new DataTable();
                        sda.Fill(dt);
                        RptRevLocationList.DataSource = dt;
                        RptRevLocationList.DataBind();
                        _recordCount = dt.Rows.Count;
                        RptMdaRevLocationList.Visible = false;
                        RptRevLocationList.Visible = true;
                    }
                    con.Close();
                }

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                var logFiles = new CreateLogFiles();
                logFiles.ErrorLog(Server.MapPath("Logs/ErrorLog"), exception.Message);
                ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString());
                ISerror = true;
            }
            if (ISerror)
            {
                Response.Redirect("~/Issues");
            }
        }
        private void BindHarmLocaNameGen()
        {
            var ISerror = false;
            try
            {
                var constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                if (_con.State == ConnectionState.Closed)
                {
                    _con.Open();
                }

                // Joins on both MinID and InstitutionCode so that each location gets the ministry
                // name from its own institution; locations with no matching Ministry row are left
                // out of the list.
                var qry = @"SELECT DISTINCT LocationID, MinName, LocationName, RevenueName, DateCreated, Createdby  FROM RevenueLocation INNER JOIN dbo.Ministry ON Ministry.MinID = RevenueLocation.MinID AND Ministry.InstitutionCode = RevenueLocation.InstitutionCode where  RevenueLocation.InstitutionCode = '" +
                                        Convert.ToInt32(Session["InstitutionCode"])
                                        + "' AND RevenueLocation.IsDeleted = 0";
                using (var con = new SqlConnection(constr))
                {
                    using (var cmd = new SqlCommand(qry, con))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        var sda = new SqlDataAdapter(cmd);
                        var dt = new DataTable();
                        sda.Fill(dt);
                        // This result carries MinName and binds to RptMdaRevLocationList, the
                        // repeater used when all ministries are shown.
                        RptMdaRevLocationList.DataSource = dt;
                        RptMdaRevLocationList.DataBind();
                        _recordCount = dt.Rows.Count;
                        RptMdaRevLocationList.Visible = true;
                        RptRevLocationList.Visible = false;
                    }
                    con.Close();
                }

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                var logFiles = new CreateLogFiles();
                logFiles.ErrorLog(Server.MapPath("Logs/ErrorLog"), exception.Message);
                ExceptionLogging.SendErrorTomail(exception, HttpContext.Current.Request.Url.ToString());
                ISerror = true;
            }
            if (ISerror)
            {
                Response.Redirect("~/Issues");
            }
        }


        /// <summary>
        /// Choosing a ministry re-queries that ministry's locations into RptRevLocationList.
        /// </summary>
        protected void DdlHarministry_OnTextChanged(object sender, EventArgs e)
        {
            BindHarmLocationName();
        }


        protected void ChbAllMinis_OnCheckedChanged(object sender, EventArgs e)
        {
            // When ticked, every ministry's locations are listed, the dropdown is locked, and it
            // is reloaded from the database so it no longer filters the list.
            if (ChbAllMinis.Checked == true)
            {
                BindHarmLocaNameGen();
                DdlHarministry.Enabled = false;
                BindHarmMinsitry();
                RptMdaRevLocationList.Visible = true;
                RptRevLocationList.Visible = false;
            }
            else
            {
                // When unticked, both repeaters are cleared by binding null; the dropdown is
                // reloaded and re-enabled, and both lists stay hidden until a ministry is chosen.
                RptRevLocationList.DataSource = null;
                RptRevLocationList.DataBind();
                RptMdaRevLocationList.DataSource = null;
                RptMdaRevLocationList.DataBind();
                BindHarmMinsitry();
                DdlHarministry.Enabled = true;
                RptMdaRevLocationList.Visible = false;
                RptRevLocationList.Visible = false;
            }
        }
    }
}
