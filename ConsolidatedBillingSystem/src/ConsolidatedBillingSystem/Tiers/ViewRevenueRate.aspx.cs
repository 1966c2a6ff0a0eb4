/*
 * Shows the revenue names recorded for the signed-in user, in one of two modes chosen by comparing
 * the session's HarmonizedStatus with the configured value. In the harmonized mode the page fills
 * a ministry drop-down for the session's InstitutionCode. The user then either ticks a box to see
 * every non-deleted revenue of the institution in RptMDARevenueList, or picks one ministry to see
 * its revenues in RptRevenueList. In the other mode the revenues of the session's MinID are listed
 * at once. Each bind method runs its own parameterised query, switches which repeater is visible,
 * and on any exception logs to file and mail and redirects to ~/Issues.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using ConsolidatedBillingSystem.ErrorLog;

namespace ConsolidatedBillingSystem.Tiers;

public partial class ViewRevenueRate : System.Web.UI.Page
{
    /// <summary>
    /// Opened, if closed, at the start of each revenue bind method and closed after its catch
    /// block. The queries themselves run on a separate connection created inside each call.
    /// </summary>
    private readonly SqlConnection _con = new(ConfigurationManager
        .ConnectionStrings["conStr"].ConnectionString);

    public SqlCommand Cmd = new();

    /// <summary>
    /// Row count of the last revenue table bound; each revenue bind method overwrites it.
    /// </summary>
    private int _recordCount;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the first request runs the session check and the initial binding; on postbacks the
        // event handlers below do any rebinding.
        if (!IsPostBack)
        {
            // Convert.ToString turns a null session value into an empty string, so a missing
            // UserName and an empty one both redirect.
            if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                Response.Redirect("~/AccessDenied");
                // Keeps UserLevelId from running for a request with no UserName.
                return;
            }

            UserLevelId();
        }
    }


    private void UserLevelId()
    {
        var rtnMsg = Convert.ToString(Session["HarmonizedStatus"]);
        var rtnMsg1 = Global.Configs.HarmonizedStatus;


        // Both sides are compared as text, so the configured value matches whatever type it has as
        // long as it prints the same as the session value.
        if (rtnMsg == Convert.ToString(rtnMsg1))
        {
            BindHarmMinsitry();
            // The DetermineMinistry placeholder is shown only in this mode; the else branch binds
            // the session ministry's list immediately instead.
            DetermineMinistry.Visible = true;
        }
        else
        {
            BindRevenue();
            DetermineMinistry.Visible = false;
        }
    }

    /// <summary>
    /// Fills DdlHarministry with the distinct non-deleted ministries of the session's institution,
    /// sorted by name.
    /// </summary>
    private void BindHarmMinsitry()
    {
        var xError = false;
        try
        {
            var conStr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

            using (var con = new SqlConnection(conStr))
            using (var cmd =
                   new SqlCommand(
                       "SELECT DISTINCT VwMinistyPerRevenueName.MinID, VwMinistyPerRevenueName.MinName  FROM VwMinistyPerRevenueName WHERE " +
                       " VwMinistyPerRevenueName.IsDeleted = 0 " +
                       " AND VwMinistyPerRevenueName.InstitutionCode = @InstitutionCode" +
                       " ORDER BY VwMinistyPerRevenueName.MinName ASC"))
            {
                cmd.CommandType = CommandType.Text;
                // The session value is converted to an int and back to a string, so a non-numeric
                // code throws into the catch and a missing one is sent as 0.
                cmd.Parameters.AddWithValue("@InstitutionCode",
                    Convert.ToInt32(Session["InstitutionCode"]).ToString());
                cmd.Connection = con;
                con.Open();

                // DataBind reads the SqlDataReader through, so it has to run while con is still
                // open.
                DdlHarministry.DataSource = cmd.ExecuteReader();
                DdlHarministry.DataTextField = "MinName";
                DdlHarministry.DataValueField = "MinID";
                DdlHarministry.DataBind();
                // Inserted after DataBind because binding replaces the item list; value 0 stands
                // for no ministry chosen.
                DdlHarministry.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-- Select Ministry Name --", "0"));
                con.Close();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            var crt = new CreateLogFiles();
            crt.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
            ExceptionLogging.SendErrorTomail(ex, System.Web.HttpContext.Current.Request.Url.ToString());
            xError = true;
        }

        // The redirect sits outside the try so the ThreadAbortException that Response.Redirect
        // raises is not caught and logged as an error.
        if (xError)
        {
            Response.Redirect("~/Issues");
        }
    }

    /// <summary>
    /// Lists every non-deleted revenue of all ministries belonging to the session's institution.
    /// The joins to Ministry and Institution give each row its MinName and let the query filter by
    /// institution. The rows are bound to RptMDARevenueList, which is shown in place of
    /// RptRevenueList.
    /// </summary>
    private void BindRevenueGeneral()
    {
        var xError = false;
        try
        {
            var conStr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

            if (_con.State == ConnectionState.Closed)
            {
                _con.Open();
            }

            var strQuery =
                "SELECT DISTINCT RevenueName.RevenueID, Ministry.MinName, RevenueName.RevenueName, " +
                "RevenueName.DateEntered, RevenueName.RevenueCode  FROM RevenueName " +
                "INNER JOIN dbo.Ministry " +
                "ON Ministry.MinID = RevenueName.MinID " +
                "INNER JOIN dbo.Institution " +
                "ON Institution.InstitutionCode = Ministry.InstitutionCode " +
                "where " +
                " RevenueName.IsDeleted = 0 AND Institution.InstitutionCode = @InstitutionCode ";
            using (var con = new SqlConnection(conStr))
            {
                using (var cmd = new SqlCommand(strQuery, con))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.AddWithValue("@InstitutionCode",
                        Convert.ToInt32(Session["InstitutionCode"]).ToString());
                    cmd.Connection = con;


                    var sda = new SqlDataAdapter(cmd);
                    var dt = new DataTable();
                    // SqlDataAdapter.Fill opens the closed connection itself and closes it again,
                    // which is why con is never opened explicitly here.
                    sda.Fill(dt);
                    RptMDARevenueList.DataSource = dt;
                    RptMDARevenueList.DataBind();

                    _recordCount = dt.Rows.Count;
                    RptMDARevenueList.Visible = true;
                    RptRevenueList.Visible = false;
                }

                con.Close();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            var crt = new CreateLogFiles();
            crt.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
            ExceptionLogging.SendErrorTomail(ex, System.Web.HttpContext.Current.Request.Url.ToString());
            xError = true;
        }

        // Runs after both success and failure, so the page-level connection is closed before any
        // redirect.
        _con.Close();

        if (xError)
        {
            Response.Redirect("~/Issues");
        }
    }


    /// <summary>
    /// Lists the non-deleted revenues of the session's MinID into RptRevenueList and hides the
    /// institution-wide list. It is used in the non-harmonized mode and by the reload button; a
    /// missing MinID is sent as 0.
    /// </summary>
    private void BindRevenue()
    {
        var xError = false;
        try
        {
            var conStr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

            if (_con.State == ConnectionState.Closed)
            {
                _con.Open();
            }

            var strQuery =
                "SELECT DISTINCT RevenueID, RevenueName, DateEntered, RevenueCode  FROM RevenueName " +
                "where  IsDeleted = 0 AND MinID = @MinID";
            using (var con = new SqlConnection(conStr))
            {
                using (var cmd = new SqlCommand(strQuery, con))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]).ToString());
                    cmd.Connection = con;


                    var sda = new SqlDataAdapter(cmd);
                    var dt = new DataTable();
                    sda.Fill(dt);
                    RptRevenueList.DataSource = dt;
                    RptRevenueList.DataBind();

                    _recordCount = dt.Rows.Count;
                    RptMDARevenueList.Visible = false;
                    RptRevenueList.Visible = true;
                }

                con.Close();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            var crt = new CreateLogFiles();
            crt.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
            ExceptionLogging.SendErrorTomail(ex, System.Web.HttpContext.Current.Request.Url.ToString());
            xError = true;
        }

        _con.Close();

        if (xError)
        {
            Response.Redirect("~/Issues");
        }
    }


    /// <summary>
    /// Same query as BindRevenue, but it is keyed by the ministry chosen in DdlHarministry. When
    /// the prompt item is still selected, 0 is sent.
    /// </summary>
    private void BindRevenuePerMinistry()
    {
        var xError = false;
        try
        {
            var conStr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

            if (_con.State == ConnectionState.Closed)
            {
                _con.Open();
            }

            var strQuery =
                "SELECT DISTINCT RevenueID, RevenueName, DateEntered, RevenueCode  FROM RevenueName " +
                "where  IsDeleted = 0 AND MinID = @MinID";
            using (var con = new SqlConnection(conStr))
            {
                using (var cmd = new SqlCommand(strQuery, con))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.AddWithValue("@MinID", DdlHarministry.SelectedValue);
                    cmd.Connection = con;


                    var sda = new SqlDataAdapter(cmd);
                    var dt = new DataTable();
                    sda.Fill(dt);
                    RptRevenueList.DataSource = dt;
                    RptRevenueList.DataBind();

                    _recordCount = dt.Rows.Count;
                    RptMDARevenueList.Visible = false;
                    RptRevenueList.Visible = true;
                }

                con.Close();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            var crt = new CreateLogFiles();
            crt.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
            ExceptionLogging.SendErrorTomail(ex, System.Web.HttpContext.Current.Request.Url.ToString());
            xError = true;
        }

        _con.Close();

        if (xError)
        {
            Response.Redirect("~/Issues");
        }
    }

    protected void BtnReload_OnClick(object sender, EventArgs e)
    {
        // Rebinds the session ministry's revenues and hides any message left in LblMsg.
        BindRevenue();
        LblMsg.Visible = false;
    }

    protected void ChbAllMinis_OnCheckedChanged(object sender, EventArgs e)
    {
        // Ticked shows the whole institution's revenues and locks the drop-down. Unticked clears
        // both repeaters by binding null, unlocks the drop-down and hides both lists until a
        // ministry is picked. Both branches rebind the drop-down, which resets its selection to
        // the prompt item.
        if (ChbAllMinis.Checked)
        {
            BindRevenueGeneral();
            DdlHarministry.Enabled = false;
            BindHarmMinsitry();
            RptMDARevenueList.Visible = true;
            RptRevenueList.Visible = false;
        }
        else
        {
            RptRevenueList.DataSource = null;
            RptRevenueList.DataBind();
            RptMDARevenueList.DataSource = null;
            RptMDARevenueList.DataBind();
            BindHarmMinsitry();
            DdlHarministry.Enabled = true;

            RptMDARevenueList.Visible = false;
            RptRevenueList.Visible = false;
        }
    }

    protected void DdlHarministry_OnTextChanged(object sender, EventArgs e)
    {
        // Runs when the chosen ministry changes and replaces RptRevenueList with that ministry's
        // revenues.
        BindRevenuePerMinistry();
    }
}
