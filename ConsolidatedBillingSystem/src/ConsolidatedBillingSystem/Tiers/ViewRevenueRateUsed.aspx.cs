/*
 * Shows the revenue names in use by running stored procedures through DbUtils.SqlSelect, which
 * returns a table. The session's HarmonizedStatus is compared with the configured value. When they
 * match, a ministry drop-down for the session's InstitutionCode is filled, and the user either
 * picks one ministry or ticks the box for all of them. Otherwise the list for the session's MinID
 * is bound at once. Every list method writes into the single RptRevenueInUsed repeater, and any
 * exception is logged to file and mail and then redirects to ~/Issues.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;
using ConsolidatedBillingSystem.ErrorLog;

namespace ConsolidatedBillingSystem.Tiers;

public partial class ViewRevenueRateUsed : System.Web.UI.Page
{
    private readonly SqlConnection _con = new(ConfigurationManager
        .ConnectionStrings["conStr"].ConnectionString);

    public SqlCommand Cmd = new();

    /// <summary>
    /// Row count of the last list bound; each list method overwrites it.
    /// </summary>
    private int _recordCount;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the first request checks the session and binds; postbacks rely on the event
        // handlers below.
        if (!IsPostBack)
        {
            // A null UserName becomes an empty string through Convert.ToString, so missing and
            // empty values both redirect.
            if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }

            UserLevelId();
        }
    }


    private void UserLevelId()
    {
        var rtnMsg = Convert.ToString(Session["HarmonizedStatus"]);
        var rtnMsg1 = Global.Configs.HarmonizedStatus;


        // Compared as text, so the configured value matches whatever its type as long as its
        // string form equals the session value.
        if (rtnMsg == Convert.ToString(rtnMsg1))
        {
            BindHarmMinsitry();
            DetermineMinistry.Visible = true;
        }
        else
        {
            BindRevenueUsed();
            DetermineMinistry.Visible = false;
        }
    }

    /// <summary>
    /// Fills DdlHarministry with the institution's non-deleted ministries by name; a missing
    /// InstitutionCode is sent as 0, and a non-numeric one throws into the catch.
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
                cmd.Parameters.AddWithValue("@InstitutionCode",
                    Convert.ToInt32(Session["InstitutionCode"]).ToString());
                cmd.Connection = con;
                con.Open();

                // The reader is consumed by DataBind while con is still open.
                DdlHarministry.DataSource = cmd.ExecuteReader();
                DdlHarministry.DataTextField = "MinName";
                DdlHarministry.DataValueField = "MinID";
                DdlHarministry.DataBind();
                // Added after DataBind, which would otherwise wipe it; value 0 means no ministry
                // chosen.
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

        // Redirecting outside the try keeps Response.Redirect's ThreadAbortException out of the
        // error log.
        if (xError)
        {
            Response.Redirect("~/Issues");
        }
    }


    /// <summary>
    /// Runs ListOfRevNameUsedbyMinistry for the session's MinID, passed as an int; a missing value
    /// becomes 0.
    /// </summary>
    private void BindRevenueUsed()
    {
        var xError = false;
        try
        {
            var cmd = new SqlCommand("[ListOfRevNameUsedbyMinistry]")
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.AddWithValue("@MinCode", Convert.ToInt32(Session["MinID"]));
            var dt = DbUtils.SqlSelect(cmd);

            RptRevenueInUsed.DataSource = dt;
            RptRevenueInUsed.DataBind();
            _recordCount = dt.Rows.Count;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            var crt = new CreateLogFiles();
            crt.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
            ExceptionLogging.SendErrorTomail(ex, System.Web.HttpContext.Current.Request.Url.ToString());
            xError = true;
        }

        if (xError)
        {
            Response.Redirect("~/Issues");
        }
    }

    /// <summary>
    /// Runs ListOfRevNameUsedbyMinall with no parameters; it is bound when the all-ministries box
    /// is ticked.
    /// </summary>
    private void BindRevenueUsedGen()
    {
        var xError = false;
        try
        {
            var cmd = new SqlCommand("[ListOfRevNameUsedbyMinall]")
            {
                CommandType = CommandType.StoredProcedure
            };
            var dt = DbUtils.SqlSelect(cmd);

            RptRevenueInUsed.DataSource = dt;
            RptRevenueInUsed.DataBind();
            _recordCount = dt.Rows.Count;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            var crt = new CreateLogFiles();
            crt.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
            ExceptionLogging.SendErrorTomail(ex, System.Web.HttpContext.Current.Request.Url.ToString());
            xError = true;
        }

        if (xError)
        {
            Response.Redirect("~/Issues");
        }
    }


    /// <summary>
    /// Runs ListOfRevNameInUsedbyMin for the drop-down's selected value, passed as a string; the
    /// prompt item sends 0.
    /// </summary>
    private void BindRevenueUsedPerMinistry()
    {
        var xError = false;
        try
        {
            var cmd = new SqlCommand("[ListOfRevNameInUsedbyMin]")
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.AddWithValue("@MinCode", DdlHarministry.SelectedValue);
            var dt = DbUtils.SqlSelect(cmd);

            RptRevenueInUsed.DataSource = dt;
            RptRevenueInUsed.DataBind();
            _recordCount = dt.Rows.Count;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            var crt = new CreateLogFiles();
            crt.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
            ExceptionLogging.SendErrorTomail(ex, System.Web.HttpContext.Current.Request.Url.ToString());
            xError = true;
        }

        if (xError)
        {
            Response.Redirect("~/Issues");
        }
    }

    protected void ChbAllMinis_OnCheckedChanged(object sender, EventArgs e)
    {
        // Ticked binds the all-ministries list and locks the drop-down. Unticked empties the
        // repeater by binding null and unlocks the drop-down. Both branches rebind the drop-down,
        // resetting its selection to the prompt item.
        if (ChbAllMinis.Checked)
        {
            BindRevenueUsedGen();
            DdlHarministry.Enabled = false;
            BindHarmMinsitry();
        }
        else
        {
            RptRevenueInUsed.DataSource = null;
            RptRevenueInUsed.DataBind();
            BindHarmMinsitry();
            DdlHarministry.Enabled = true;
        }
    }

    protected void DdlHarministry_OnTextChanged(object sender, EventArgs e)
    {
        // Runs when the chosen ministry changes and replaces the repeater's rows with that
        // ministry's list.
        BindRevenueUsedPerMinistry();
    }
}
