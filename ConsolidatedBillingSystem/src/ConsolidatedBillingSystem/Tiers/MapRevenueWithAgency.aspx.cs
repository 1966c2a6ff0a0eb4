/*
 * Links revenues to a ministry for the signed-in user's institution. On first load the session is
 * checked and the ministry list is filled. Choosing a ministry clears the checkbox repeater and
 * loads that ministry's revenues into the second list. Choosing a revenue fills the repeater with
 * every undeleted revenue of the institution. The add button then sends each ticked row as a
 * (RevenueId, MinId) pair, with the two selected ids, to MinistryService's bulk insert. Data
 * errors are written to a log file, mailed, and answered with a redirect to ~/Issues.
 */
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Hangfire;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class MapRevenueWithAgency : Page
    {
        /// <summary>
        /// One connection per page instance, built from the "conStr" entry. BindGridViewExist opens
        /// it when it is closed, and OnUnload disposes it at the end of the request.
        /// </summary>
        private readonly SqlConnection _con =
            new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

        public SqlCommand Cmd = new SqlCommand();
        public SqlDataReader Dr;
        public DataSet Ds;
        public DataTable Dt = new DataTable();
        public SqlDataAdapter Sdp = new SqlDataAdapter();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip this block, so the bound lists and their selections survive from view
            // state instead of being rebound.
            if (IsPostBack) return;

            // Convert.ToString turns a missing session value into an empty string, so an absent
            // login also takes the AccessDenied path.
            if (!string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                BindMinistry();
                LblMsg.Visible = false;
            }
            else
            {
                Response.Redirect("~/AccessDenied");
            }
        }

        protected override void OnUnload(EventArgs e)
        {
            _con.Dispose();
            base.OnUnload(e);
        }

        protected void DdlRevName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shows the message label only when the chosen revenue value does not parse. The hide
            // on the next line would undo that, so in practice the label stays hidden after this
            // handler.
            BindGridViewExist();
            LblMsg.Visible = false;
        }

        /// <summary>
        /// Fills DdlRevName with the revenues of the ministry chosen in Ddlmda. When no rows come
        /// back, the list is not rebound.
        /// </summary>
        private void BindRevenue()
        {
            var result = false;
            try
            {
                var command = new SqlCommand("[SelectRevenueForMapPerMin]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                command.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                // When the "-- Select Ministry Name --" entry is chosen, its value is that text.
                // Convert.ToInt32 then throws, and the catch below logs the error and redirects to
                // ~/Issues.
                command.Parameters.AddWithValue("@MinID", Convert.ToInt32(Ddlmda.SelectedValue));


                var theDataTable = DbUtils.SqlSelect(command);
                Console.WriteLine(theDataTable);
                if (theDataTable.Rows.Count > 0)
                {
                    DdlRevName.DataSource = theDataTable;
                    DdlRevName.DataTextField = "RevenueName";
                    DdlRevName.DataValueField = "RevenueID";
                    DdlRevName.DataBind();
                    // The inserted placeholder's value equals its text, so later int.TryParse
                    // calls on DdlRevName reject it.
                    DdlRevName.Items.Insert(0, "-- Select Revenue Name --");
                }
            }
            catch (Exception ex)
            {
                var ex1 = ex;
                Console.Write(ex1.Message);
                var Ilog1 = new CreateLogFiles();
                Ilog1.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex1.Message);
                // The error mail is queued as a Hangfire background job rather than sent while the
                // request runs.
                BackgroundJob.Enqueue(() =>
                    ExceptionLogging.SendErrorTomail(ex1, HttpContext.Current.Request.Url.ToString(), ex1.Message));
                result = true;
            }

            // The redirect runs after the try block. With its default endResponse it aborts the
            // request, and doing that inside the try would let the catch block trap that abort.
            if (result)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Fills Ddlmda for the session's institution and adds a placeholder at index 0. Errors
        /// here are not caught inside this method.
        /// </summary>
        private void BindMinistry()
        {
            var command = new SqlCommand("[SelectMinistryForMapRevenue]")
            {
                CommandType = CommandType.StoredProcedure
            };

            command.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));

            var theDataTable = DbUtils.SqlSelect(command);
            Console.WriteLine(theDataTable);
            if (theDataTable.Rows.Count > 0)
            {
                Ddlmda.DataSource = theDataTable;
                Ddlmda.DataTextField = "MinName";
                Ddlmda.DataValueField = "MinID";
                Ddlmda.DataBind();
                Ddlmda.Items.Insert(0, "-- Select Ministry Name --");
            }
        }

        /// <summary>
        /// Fills the checkbox repeater once a real revenue is chosen. The parsed revenue id only
        /// gates whether the query runs. The rows are filtered by institution code and IsDeleted =
        /// 0 alone.
        /// </summary>
        private void BindGridViewExist()
        {
            var outcome = int.TryParse(DdlRevName.SelectedValue, out var Ministrytxt);

            // A failed parse means the placeholder or nothing is selected. The message label is
            // shown and the repeater keeps its current rows.
            if (!outcome)
            {
                LblMsg.Visible = true;
                return;
            }

            var result = false;
            try
            {
                var strConnString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                if (_con.State == ConnectionState.Closed)
                    _con.Open();


                // DISTINCT with the joins yields one row per revenue with its ministry. The
                // RevenueID and MinID columns feed the lblRevenueId and lblMinID labels that Save
                // reads back.
                var strSearch =
                    "SELECT DISTINCT RevenueName.RevenueID, RevenueName.RevenueName, Ministry.MinName, Ministry.MinID, RevenueName.RevenueCode " +
                    " FROM RevenueName INNER JOIN dbo.Ministry ON Ministry.MinID = RevenueName.MinID" +
                    " INNER JOIN dbo.Institution ON Institution.InstitutionCode = Ministry.InstitutionCode" +
                    " where  RevenueName.IsDeleted = 0 AND Institution.InstitutionCode = @InstitutionCode ";

                using (var conn = new SqlConnection(strConnString))
                {
                    using (var cmd = new SqlCommand(strSearch, conn))
                    {
                        cmd.CommandType = CommandType.Text;
                        // The value goes through int and back to string. A missing session value
                        // (Convert.ToInt32(null) is 0) becomes "0", which matches no institution
                        // and leaves the repeater empty.
                        cmd.Parameters.AddWithValue("@InstitutionCode",
                            Convert.ToInt32(Session["InstitutionCode"]).ToString());

                        cmd.Connection = conn;

                        var a = new SqlDataAdapter(cmd);

                        var dt = new DataTable();

                        a.Fill(dt);

                        VwRevenueListRepeater.DataSource = dt;
                        VwRevenueListRepeater.DataBind();
                    }

                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                var ex1 = ex;
                Console.Write(ex1.Message);
                var Ilog1 = new CreateLogFiles();
                Ilog1.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex1.Message);
                BackgroundJob.Enqueue(() =>
                    ExceptionLogging.SendErrorTomail(ex1, HttpContext.Current.Request.Url.ToString(), ex1.Message));
                result = true;
            }

            if (result)
            {
                Response.Redirect("~/Issues");
            }
        }

        protected void BtnAddNew_OnClick(object sender, EventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Builds one Ministry header from the two dropdowns plus one table row per ticked repeater
        /// item, then sends both to RevParentChildMap_InsertBulk.
        /// </summary>
        private void Save()
        {
            var result = false;
            try
            {
                // A missing selection in either list stops here with a red prompt and no database
                // call.
                if (string.IsNullOrWhiteSpace(DdlRevName.SelectedValue) || DdlRevName.SelectedItem == null ||
                    string.IsNullOrWhiteSpace(Ddlmda.SelectedValue) || Ddlmda.SelectedItem == null)
                {
                    LblMsg.Text = "Please ensure you've make all necessaries selection";
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    LblMsg.Visible = true;
                    return;
                }


                // Ministrytxt holds the revenue list's value and becomes RevParMapId. MinistryName
                // holds the ministry list's value and becomes MinId. For example, revenue "12"
                // with ministry "3" gives RevParMapId=12 and MinId=3.
                var outcome = int.TryParse(DdlRevName.SelectedValue, out var Ministrytxt);

                if (!outcome)
                {
                    LblMsg.Visible = true;
                    return;
                }


                var outcome1 = int.TryParse(Ddlmda.SelectedValue, out var MinistryName);

                if (!outcome1)
                {
                    LblMsg.Visible = true;
                    return;
                }

                var upt1 = new Ministry
                {
                    MinId = MinistryName,
                    RevParMapId = Ministrytxt,
                    CreatedbyId = Convert.ToInt32(Session["UserID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"])
                };


                var dt = GetRevChildMapDataTable;

                // Only ticked rows are added. With none ticked, an empty table still goes to the
                // bulk insert. Each Label text must parse as an int, or Convert.ToInt32 throws
                // into the catch below.
                for (var i = 0; i < VwRevenueListRepeater.Items.Count; i++) //loop through row fields
                {
                    if (((CheckBox)VwRevenueListRepeater.Items[i].FindControl("chkRow")).Checked)
                    {
                        //get the value of the label for the revnue id.
                        var lblrevenuid = ((Label)VwRevenueListRepeater.Items[i].FindControl("lblRevenueId"));
                        var revenueids = Convert.ToInt32(lblrevenuid.Text);

                        var lblrevminid = ((Label)VwRevenueListRepeater.Items[i].FindControl("lblMinID"));
                        var revminid = Convert.ToInt32(lblrevminid.Text);

                        var dr = dt.NewRow();
                        dr["RevenueId"] = revenueids;
                        dr["MinId"] = revminid;

                        dt.Rows.Add(dr);
                    }
                }

                var upr = new MinistryService();

                var response = upr.RevParentChildMap_InsertBulk(upt1, dt);

                if (response != null && response.Status)
                {
                    LblMsg.Text = response.ErrMsg;
                    LblMsg.Visible = true;
                    LblMsg.ForeColor = System.Drawing.Color.Red;

                    // Passing false keeps the response running, so the repeater clearing below
                    // still runs before the redirect is sent.
                    Response.Redirect("~/AgencyRevMapDetails", false);

                    //clear our repeater
                    VwRevenueListRepeater.DataSource = null;
                    VwRevenueListRepeater.DataBind();
                }
                else
                {
                    if (response != null) LblMsg.Text = response.ErrMsg;
                    LblMsg.Visible = true;
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    // Rebinding Ddlmda after a failure resets its items and puts the placeholder
                    // back at index 0.
                    BindMinistry();
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var Ilog1 = new CreateLogFiles();
                Ilog1.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                // Unlike the other handlers, this path sends the error mail synchronously instead
                // of queueing it through Hangfire.
                ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString());
                result = true;
            }

            if (result)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Uses the same validation and insert as Save, except the header carries no
        /// InstitutionCode and the ticked rows are counted. On success the add button is disabled
        /// instead of redirecting.
        /// </summary>
        public void GetSelectedRecords()
        {
            if (string.IsNullOrWhiteSpace(DdlRevName.SelectedValue) || DdlRevName.SelectedItem == null ||
                string.IsNullOrWhiteSpace(Ddlmda.SelectedValue) || Ddlmda.SelectedItem == null)
            {
                LblMsg.Text = "Please ensure you've make all necessaries selection";
                LblMsg.ForeColor = System.Drawing.Color.Red;
                LblMsg.Visible = true;
                return;
            }


            var outcome = int.TryParse(DdlRevName.SelectedValue, out var Ministrytxt);

            if (!outcome)
            {
                LblMsg.Visible = true;
                return;
            }


            var outcome1 = int.TryParse(Ddlmda.SelectedValue, out var MinistryName);

            if (!outcome1)
            {
                LblMsg.Visible = true;
                return;
            }

            var upt1 = new Ministry
            {
                MinId = MinistryName,
                RevParMapId = Ministrytxt,
                CreatedbyId = Convert.ToInt32(Session["UserID"])
            };


            var CounterRecord = 0;
            try
            {
                var dt = GetRevChildMapDataTable;
                foreach (RepeaterItem item in VwRevenueListRepeater.Items)
                {
                    var dChecked = (CheckBox)item.FindControl("chkRow");
                    // The null check skips repeater items that have no chkRow control, where
                    // Save's direct cast would fail instead.
                    if (dChecked == null || !dChecked.Checked) continue;
                    CounterRecord++;

                    //get the value of the label for the revnue id.
                    var lblrevenuid = (Label)item.FindControl("lblRevenueId");
                    var revenueids = Convert.ToInt32(lblrevenuid.Text);

                    var lblrevminid = ((Label)item.FindControl("lblMinID"));
                    var revminid = Convert.ToInt32(lblrevminid.Text);

                    var dr = dt.NewRow();
                    dr["RevenueId"] = revenueids;
                    dr["MinId"] = revminid;

                    dt.Rows.Add(dr);
                }

                var upr = new MinistryService();
                var response = upr.RevParentChildMap_InsertBulk(upt1, dt);

                // The insert runs before the CounterRecord check below. That check is reached only
                // after a successful insert, which by then may have been sent an empty table.
                if (response != null && response.Status)
                {
                    BtnAddNew.Enabled = false;
                    LblMsg.Text = response.ErrMsg;
                }
                else
                {
                    if (response != null) LblMsg.Text = response.ErrMsg;
                    LblMsg.Visible = true;
                    LblMsg.ForeColor = System.Drawing.Color.Red;

                    // On failure all three lists are rebound from the database: revenues for the
                    // current ministry, ministries, then the repeater.
                    BindRevenue();
                    BindMinistry();
                    BindGridViewExist();
                    return;
                }

                if (CounterRecord == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    LblMsg.Text = "Please make a valid selection.";
                    return;
                }

                BindRevenue();
                LblMsg.ForeColor = System.Drawing.Color.Red;
                LblMsg.Visible = true;
            }
            catch (Exception ex)
            {
                var ex1 = ex;
                BackgroundJob.Enqueue(() =>
                    ExceptionLogging.SendErrorTomail(ex1, HttpContext.Current.Request.Url.ToString(), ex1.Message));
                // The relative URL resolves against the Tiers folder, and this redirect is issued
                // from inside the catch block.
                Response.Redirect("ErrorPage.aspx");
            }
        }

        // Get Main Structure table
        private DataTable GetRevChildMapDataTable
        {
            // Each read builds a new empty table, so rows never carry over between calls. Callers
            // fill its RevenueId and MinId int columns.
            get
            {
                //init a data table
                var dt = new DataTable {TableName = "RevChildMapTable"};

                //COLUMNS Build the main structure first
                dt.Columns.Add(new DataColumn("RevenueId", typeof(int)));
                dt.Columns.Add(new DataColumn("MinId", typeof(int)));

                return dt;
            }
        }

        protected void Ddlmda_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // The repeater is emptied first so ticks from the previous ministry cannot be
            // submitted with the newly loaded revenue list.
            VwRevenueListRepeater.DataSource = null;
            VwRevenueListRepeater.DataBind();

            BindRevenue();
        }
    }
}
