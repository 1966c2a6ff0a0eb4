/*
 * Lists revenue rate categories, each with nested detail rows, for the institution held in
 * session. On first load, a signed-in user gets one of two views. If the session's
 * HarmonizedStatus matches the configured value, the user gets a ministry dropdown; otherwise the
 * rate list for the session's ministry is bound at once. In the dropdown view, choosing a ministry
 * binds that ministry's rates. Ticking the all-ministries box instead binds a combined list into a
 * second repeater and locks the dropdown. Every parent row bound in either repeater runs its own
 * stored-procedure query for its detail rows. Failures in the bind methods are logged through a
 * Serilog SQL sink, and the user is then redirected to the Issues page.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using System.Web;
using System.Web.UI.WebControls;
using System.Linq;
using Serilog.Events;
using Serilog;
using Zaldetor.DataAccess.Utils;
using System.Web.UI;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RateCategry : Page
    {
        // Create the connection object
        private readonly SqlConnection _con =
            new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

        /// <summary>
        /// Row count of whichever list was bound last; each bind method overwrites it.
        /// </summary>
        private int _recordCount;

        // Load events raised by the page.
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip the initial binding, so the dropdown keeps its items and selection
            // from view state; rebinding here would reset the choice before
            // DdlHarministry_OnTextChanged reads it.
            if (IsPostBack)
            {
                return;
            }

            // Convert.ToString turns a missing session entry into an empty string, so an absent
            // user name and a blank one both count as not signed in.
            if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }

            UserLevelId();
        }

        //Page Methods

        private void UserLevelId()
        {
            var gotError = false;
            try
            {
                // Both sides go through Convert.ToString, so the session value and the configured
                // value are compared as text whatever types they are stored as.
                var status = Convert.ToString(Session["HarmonizedStatus"]);
                var generateCode = Global.Configs.HarmonizedStatus;

                if (status == Convert.ToString(generateCode))
                {
                    // This view only fills the dropdown; no rates show until a ministry is picked
                    // or the all-ministries box is ticked.
                    BindHarmMinsitry();
                    DetermineMinistry.Visible = true;
                }
                else
                {
                    BindRevenueRate();
                    DetermineMinistry.Visible = false;
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee);
                var errMsg = ee.Output();
                // A new logger is built for each failure. It writes to the Logs table in the dbo
                // schema at Verbose level and above, in batches of up to 50, and does not create
                // the table.
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", LogEventLevel.Verbose, 50, null, null, false, null,
                        "dbo")
                    .CreateLogger();
                log.Fatal(string.Format(
                    "An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, errMsg));
                gotError = true;
            }
            finally
            {
                // The redirect sits in finally, so it runs after the exception has been logged; on
                // the normal path gotError stays false and the page renders.
                if (gotError)
                {
                    Response.Redirect("~/Issues");
                }
            }
        }

        private void BindHarmMinsitry()
        {
            var gotError = false;
            try
            {
                var con = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                using (var myConnection = new SqlConnection(con))
                {
                    using (
                        var myCommand =
                            new SqlCommand(
                                "SELECT DISTINCT VwRevCatTypeLocComp.MinID, VwRevCatTypeLocComp.MinName  FROM VwRevCatTypeLocComp WHERE  " +
                                " InstitutionCode = @InstitutionCode ORDER BY MinName ASC"))
                    {
                        myCommand.CommandType = CommandType.Text;
                        // Convert.ToInt32 turns a missing session value into 0, sent as "0"; a
                        // non-numeric value throws and goes to the logging path.
                        myCommand.Parameters.AddWithValue("@InstitutionCode",
                            Convert.ToInt32(Session["InstitutionCode"]).ToString());
                        myCommand.Connection = myConnection;
                        // Open the connection and execute the Command.
                        myConnection.Open();
                        // The reader is bound while the connection is open; DataBind has to run
                        // before Close, which is why Close comes last.
                        DdlHarministry.DataSource = myCommand.ExecuteReader();
                        DdlHarministry.DataTextField = "MinName";
                        DdlHarministry.DataValueField = "MinID";
                        // DataBind replaces the item list, so the placeholder is inserted
                        // afterwards; its value "0" is what BindHarmReveRate sends as MinID when
                        // the placeholder itself is chosen.
                        DdlHarministry.DataBind();
                        //Add a new item in a dropdownlist at 0th position.
                        DdlHarministry.Items.Insert(0, new ListItem("-- Select Ministry Name --", "0"));
                        myConnection.Close();
                    }
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee);
                var errMsg = ee.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", LogEventLevel.Verbose, 50, null, null, false, null,
                        "dbo")
                    .CreateLogger();
                log.Fatal(string.Format(
                    "An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, errMsg));
                gotError = true;
            }
            finally
            {
                if (gotError)
                {
                    Response.Redirect("~/Issues");
                }
            }
        }

        private void BindRevenueRate()
        {
            var gotError = false;
            // The stored procedure runs before the try block, so only errors raised while binding
            // its result go through the logging and redirect path.
            var myCommand = new SqlCommand("[usp_BindRevenueRateList]")
            {
                CommandType = CommandType.StoredProcedure
            };
            // MinID comes from the session here, while BindHarmReveRate takes it from the
            // dropdown.
            myCommand.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
            myCommand.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));

            var dt = StoreProcedureHandler.SqlSelect(myCommand, Constants.Conn);
            try
            {
                // A null result leaves both repeaters and their visibility as they were.
                if (dt != null)
                {
                    RptRevenueRateList.DataSource = dt;
                    RptRevenueRateList.DataBind();
                    _recordCount = dt.Rows.Count;
                    // Only the per-ministry repeater is made visible.
                    RptRevenueRateList.Visible = true;
                    RptRevenueRateListHarm.Visible = false;
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee);
                var errMsg = ee.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", LogEventLevel.Verbose, 50, null, null, false, null,
                        "dbo")
                    .CreateLogger();
                log.Fatal(string.Format(
                    "An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, errMsg));
                gotError = true;
            }
            finally
            {
                if (gotError)
                {
                    Response.Redirect("~/Issues");
                }
            }
        }

        private void BindHarmReveRate()
        {
            var gotError = false;
            var myCommand = new SqlCommand("[usp_BindRevenueRateList]")
            {
                CommandType = CommandType.StoredProcedure
            };
            // The dropdown's selected value goes to the same procedure BindRevenueRate uses, so
            // the results appear in the per-ministry repeater.
            myCommand.Parameters.AddWithValue("@MinID", DdlHarministry.SelectedValue);
            myCommand.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));

            var dt = StoreProcedureHandler.SqlSelect(myCommand, Constants.Conn);
            try
            {
                if (dt != null)
                {
                    RptRevenueRateList.DataSource = dt;
                    RptRevenueRateList.DataBind();
                    _recordCount = dt.Rows.Count;
                    RptRevenueRateList.Visible = true;
                    RptRevenueRateListHarm.Visible = false;
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee);
                var errMsg = ee.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", LogEventLevel.Verbose, 50, null, null, false, null,
                        "dbo")
                    .CreateLogger();
                log.Fatal(string.Format(
                    "An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, errMsg));
                gotError = true;
            }
            finally
            {
                if (gotError)
                {
                    Response.Redirect("~/Issues");
                }
            }
        }

        private void BindHarmReveRateGen()
        {
            var gotError = false;
            // A separate procedure, keyed only by institution, returns rates across all
            // ministries; they are shown in the harmonized repeater.
            var myCommand = new SqlCommand("[usp_BindHarmRevRateList]")
            {
                CommandType = CommandType.StoredProcedure
            };
            myCommand.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));

            var dt = StoreProcedureHandler.SqlSelect(myCommand, Constants.Conn);
            try
            {
                if (dt != null)
                {
                    RptRevenueRateListHarm.DataSource = dt;
                    RptRevenueRateListHarm.DataBind();
                    _recordCount = dt.Rows.Count;
                    RptRevenueRateList.Visible = false;
                    RptRevenueRateListHarm.Visible = true;
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee);
                var errMsg = ee.Output();
                var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", LogEventLevel.Verbose, 50, null, null, false, null,
                        "dbo")
                    .CreateLogger();
                log.Fatal(string.Format(
                    "An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}",
                    HttpContext.Current.Request.Url, errMsg));
                gotError = true;
            }
            finally
            {
                if (gotError)
                {
                    Response.Redirect("~/Issues");
                }
            }
        }

        protected void DdlHarministry_OnTextChanged(object sender, EventArgs e)
        {
            BindHarmReveRate();
        }

        protected void ChbAllMinis_OnCheckedChanged(object sender, EventArgs e)
        {
            // Ticking binds the combined list, then disables the dropdown and rebinds it, which
            // resets it to the placeholder.
            if (ChbAllMinis.Checked)
            {
                BindHarmReveRateGen();
                DdlHarministry.Enabled = false;
                BindHarmMinsitry();
            }
            else
            {
                // Unticking clears both repeaters and hides the combined one; rates appear again
                // only after a ministry is chosen.
                RptRevenueRateList.DataSource = null;
                RptRevenueRateList.DataBind();
                RptRevenueRateListHarm.DataSource = null;
                RptRevenueRateListHarm.DataBind();
                BindHarmMinsitry();
                DdlHarministry.Enabled = true;
                RptRevenueRateListHarm.Visible = false;
            }
        }

        protected void RptRevenueRateList_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items have neither the hidden field nor the nested
            // repeater, so only data rows are handled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                //Find the control in the Repeater
                var mHiddenRevdespId = e.Item.FindControl("HiddenRevdespID") as HiddenField;
                // The hidden field holds the parent row's id, which is later passed through
                // Convert.ToInt32 as the detail query's key.
                var revdespId = mHiddenRevdespId.Value;

                //Find the repeater control inside another repeater control
                var gvDetails = e.Item.FindControl("rptRevenueRateListDetails") as Repeater;
                // These labels are overwritten with the same session values for every item.
                lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
                LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
                //Do data binding and populate the child records

                var myCommand = new SqlCommand("[usp_RevSetDespAppCatSubDetailsView]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                myCommand.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                // Detail rows are filtered by the session MinID, not by the dropdown selection,
                // even when the parent list came from the dropdown or the combined list.
                myCommand.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                myCommand.Parameters.AddWithValue("@RevdespID", Convert.ToInt32(revdespId));
                var dt = StoreProcedureHandler.SqlSelect(myCommand, Constants.Conn);
                // Each parent row costs one database round trip. An item without details leaves
                // its nested repeater unbound and sets the message, which stays shown even if
                // later items have details.
                if (dt.Rows.Count > 0)
                {
                    gvDetails.DataSource = dt;
                    gvDetails.DataBind();
                    var totalBalance = dt.AsEnumerable().Sum(row => row.Field<decimal>("Amount"));
                }
                else
                {
                    LblMsg.Text = "No Record Found, please try again.";
                    LblMsg.Visible = true;
                }
            }
        }

        protected void RptRevenueRateListHarm_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Handled the same way as RptRevenueRateList_OnItemDataBound; only the nested
            // repeater's id differs, matching the harmonized template.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                //Find the control in the Repeater
                var mHiddenRevdespId = e.Item.FindControl("HiddenRevdespID") as HiddenField;
                var revdespId = mHiddenRevdespId.Value;

                //Find the repeater control inside another repeater control
                var gvDetails = e.Item.FindControl("rptHarmRevenueRateListDetails") as Repeater;
                lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
                LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
                //Do data binding and populate the child records

                var myCommand = new SqlCommand("[usp_RevSetDespAppCatSubDetailsView]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                myCommand.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                myCommand.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                myCommand.Parameters.AddWithValue("@RevdespID", Convert.ToInt32(revdespId));
                var dt = StoreProcedureHandler.SqlSelect(myCommand, Constants.Conn);
                if (dt.Rows.Count > 0)
                {
                    gvDetails.DataSource = dt;
                    gvDetails.DataBind();
                    var totalBalance = dt.AsEnumerable().Sum(row => row.Field<decimal>("Amount"));
                }
                else
                {
                    LblMsg.Text = "No Record Found, please try again.";
                    LblMsg.Visible = true;
                }
            }
        }
    }
}
