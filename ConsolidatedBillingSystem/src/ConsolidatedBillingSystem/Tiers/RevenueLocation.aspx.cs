/*
 * Drives a web page where a signed-in user picks a revenue, frequency, category and sub-category,
 * then either enters an amount per location for a new combination or is shown the existing setup
 * for that combination. Page_Load fills the revenue, mode and frequency lists once. After that,
 * each list's selection-changed handler loads the next list through parameterised SQL, filtered by
 * the session's MinID and InstitutionCode. Checkexistrecord decides between the two paths: a match
 * stores its ids in session and shows the existing rows, and no match makes BindLocation1 list
 * locations for data entry. Save packs the entered amounts into a two-column DataTable and passes
 * it with the selections to a bulk-insert service, while several Session keys carry the chosen ids
 * to other pages reached by redirect.
 */
using System;
using System.Configuration;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Hangfire;
using ConsolidatedBillingSystem.ErrorLog;
using Serilog;
using Serilog.Events;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RevenueLocSetup : System.Web.UI.Page
    {
        /// <summary>
        /// One connection per page instance, built from the 'conStr' entry when the page object is
        /// created. Several binders open it when it is closed, but their queries run on connections
        /// of their own, and this one is released in OnUnload.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

        /// <summary>
        /// Disposes the shared connection at the end of the page lifecycle, closing it if a binder
        /// opened it, and then lets the base unload run.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            _con.Dispose();
            base.OnUnload(e);
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            // The session check runs on every request; the first-time binding runs only on the
            // first GET, and postbacks rely on view state for the lists.
            // A missing or empty UserName in session sends the visitor to the access-denied
            // page before any data is loaded.
            if (string.IsNullOrEmpty(System.Convert.ToString(Session["UserName"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }
            if (!IsPostBack)
            {
                if (!IsPostBack)
                {
                    // The three lists are bound only here and after Save; on postbacks their items
                    // come back from view state, and rebinding them on every request would reset
                    // the user's selections to the placeholders.
                    BindRevenue();
                    BindRevenueMode();
                    BindFrequency();
                    LblMsg.Visible = false;
                    Btnedit.Visible = false;

                    PlaceHoldaexist.Visible = false;
                    PlaceHodaSubCat.Visible = false;
                    PlaceHoldaCategory.Visible = false;
                    // The save postback only happens when the client-side Validate() returns true;
                    // a false return cancels the click in the browser.
                    BtnSave.OnClientClick = "return Validate();";
                    BtnReset.Visible = false;

                }
            }
        }

        /// <summary>
        /// Fills the revenue list from a stored procedure keyed by the session's InstitutionCode
        /// and MinID, then puts a placeholder with value '0' at the top. That value parses as an
        /// integer, so the int.TryParse checks in the later binders accept it as well.
        /// </summary>
        private void BindRevenue()
        {
            bool isTrue = false;
            try
            {
                var cmd = new SqlCommand("[usp_BindApprovedRevSetup_ListRevenue]")
                {
                    CommandType = CommandType.StoredProcedure,

                };
                cmd.Parameters.AddWithValue("@InstitutionCode", System.Convert.ToString(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", System.Convert.ToString(Session["MinID"]));

                // DbUtils.SqlSelect receives a command with no connection attached and returns the
                // result table that is bound to the list.
                DataTable dTable = DbUtils.SqlSelect(cmd);
                DdlRevName.DataSource = dTable;
                DdlRevName.DataTextField = "RevenueName";
                DdlRevName.DataValueField = "RevenueID";
                DdlRevName.DataBind();
                DdlRevName.Items.Insert(0, new ListItem("-- Select Revenue Name --", "0"));
            }
            catch (Exception ex)
            {
                // Each failure is logged through a logger built for this call only, which writes
                // to the 'Logs' table in schema 'dbo' at Verbose minimum with a batch size of 50.
                // The exception is then swallowed, so the page renders with whatever the list
                // held.
                string msgError = ex.Output();
                var log = new LoggerConfiguration()
                  .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs", LogEventLevel.Verbose, 50, null, null, false, null, "dbo")
                  .CreateLogger();
                string fullUrl = System.Web.HttpContext.Current.Request.Url.ToString();
                log.Fatal("An Exception Error as occurred in an Application Url (" + fullUrl + ") with the following details : - " + msgError);
            }

            if (isTrue)
            {
                Response.Redirect("~/Issues");
            }
        }


        /// <summary>
        /// Lists the approved, non-deleted locations for the selected revenue in this institution
        /// and MinID. It binds them to the entry repeater, where Save later reads each item's id
        /// label and amount text box.
        /// </summary>
        private void BindLocation1()
        {
            bool isTrue = false;
            try
            {
                int id = 0;
                // The placeholder value '0' parses, so it reaches the query; only a non-numeric
                // value shows the message.
                bool result = int.TryParse(DdlRevName.SelectedValue, out id);
                if (!result)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection";
                }
                else
                {

                    string strConnString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                    // Opens the page-level connection if it is closed; the query itself runs on
                    // the separate connection created below from the 'constr' entry.
                    if (_con.State == ConnectionState.Closed)
                    {
                        _con.Open();
                    }
                    string strSql = "SELECT * FROM RevenueLocation where RevenueID = @RevenueID AND InstitutionCode = @InstitutionCode AND MinID = @MinID AND IsDeleted = 0 AND IsApproved = 1";
                    using (SqlConnection con = new SqlConnection(strConnString))
                    {
                        using (SqlCommand cmd = new SqlCommand(strSql, con))
                        {
                            cmd.CommandType = CommandType.Text;
                            cmd.Connection = con;
                            cmd.Parameters.AddWithValue("@RevenueID", id.ToString());
                            // Session ids go through Convert.ToInt32 and back to string. A
                            // non-numeric session value throws FormatException, which the catch
                            // below logs, and a missing one becomes '0'.
                            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                            cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]).ToString());
                            SqlDataAdapter sda = new SqlDataAdapter(cmd);
                            DataTable dt = new DataTable();
                            // SqlDataAdapter.Fill opens a closed connection itself and closes it
                            // again, so the connection is already closed when the Close call below
                            // runs.
                            sda.Fill(dt);
                            RptRevenueLocation.DataSource = dt;
                            RptRevenueLocation.DataBind();
                        }
                        con.Close();
                    }
                }
             }
            catch(Exception ex)
            {
                string msgError = ex.Output();
                var log = new LoggerConfiguration()
                  .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs", LogEventLevel.Verbose, 50, null, null, false, null, "dbo")
                  .CreateLogger();
                string fullUrl = System.Web.HttpContext.Current.Request.Url.ToString();
                log.Fatal("An Exception Error as occurred in an Application Url (" + fullUrl + ") with the following details : - " + msgError);
            }

            if (isTrue)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Asks RevSetUpDescpServices whether the chosen category value (passed as CategoryTypeId)
        /// and the chosen revenue are already combined for this MinID and institution. A non-null
        /// list switches the page to the existing-setup state and empties the location repeater. A
        /// null list shows the save button and loads locations for entry.
        /// </summary>
        private void RevenueCheck()
        {
            int catId = 0;
            bool result = int.TryParse(DdlCatName.SelectedValue, out catId);
            if (result)
            {
                int revId = 0;
                bool Results = int.TryParse(DdlRevName.SelectedValue, out revId);
                if (result)
                {
                    RevCatTypeCombine revCo = new RevCatTypeCombine
                    {
                        CategoryTypeId = catId,
                        RevenueId = revId,
                        MinId = Convert.ToInt32(Session["MinID"]),
                        InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                        DateCreated = DateTime.Now,
                    };
                    RevSetUpDescpServices revSetUpDesc = new RevSetUpDescpServices();
                    var revListComb = revSetUpDesc.RevenueSetUpDescription_ListWithChk(revCo);
                    if (revListComb != null)
                    {
                        var catNameex = revListComb.FirstOrDefault();
                        // The text shown is revCo.ErrMsg, read from the same object handed to the
                        // service, so it only has text if the service filled it in.
                        LblMsg.Text = revCo.ErrMsg;
                        LblMsg.Visible = true;
                        BtnSave.Visible = false;
                        Btnedit.Enabled = true;
                        RptRevenueLocation.DataSource = null;
                        RptRevenueLocation.DataBind();
                        RptRevenueLocation.Visible = false;
                    }
                    else
                    {
                        Btnedit.Visible = false;
                        BtnSave.Visible = true;
                        BindLocation1();
                    }
                }
            }
        }

        /// <summary>
        /// Rebinds the frequency list from FrequencyServices with an empty Frequency object.
        /// Calling it again, as the revenue handler and the empty-category branch do, drops the
        /// current selection back to the '0' placeholder.
        /// </summary>
        private void BindFrequency()
        {
            bool isTrue = false;
            try
            {
                Frequency users = new Frequency();
                FrequencyServices userService = new FrequencyServices();
                var userList = userService.Frequency_List(users);
                DdlFreName.DataSource = userList;
                DdlFreName.DataTextField = "FrequencyInterpretation";
                DdlFreName.DataValueField = "FrequencyID";
                DdlFreName.DataBind();
                DdlFreName.Items.Insert(0, new ListItem("-- Select Frequency Name --", "0"));
            }
            catch (Exception ex)
            {
                string msgError = ex.Output();
                var log = new LoggerConfiguration()
                  .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs", LogEventLevel.Verbose, 50, null, null, false, null, "dbo")
                  .CreateLogger();
                string fullUrl = System.Web.HttpContext.Current.Request.Url.ToString();
                log.Fatal("An Exception Error as occurred in an Application Url (" + fullUrl + ") with the following details : - " + msgError);
            }

            if (isTrue)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Binds the revenue-mode list the same way as the frequencies; its selection is read by
        /// Checkselcetion and Checkselcetion1, not by Save.
        /// </summary>
        private void BindRevenueMode()
        {
            var isTrue = false;
            try
            {
                RevenueMode users = new RevenueMode();
                RevenueModeServices userService = new RevenueModeServices();
                var userList = userService.RevenueMode_List(users);
                DdlRevMode.DataSource = userList;
                DdlRevMode.DataTextField = "RevenueModeName";
                DdlRevMode.DataValueField = "RevenueModeID";
                DdlRevMode.DataBind();
                DdlRevMode.Items.Insert(0, new ListItem("-- Select Revenue Mode --", "0"));
            }
            catch (Exception ex)
            {
                string msgError = ex.Output();
                var log = new LoggerConfiguration()
                  .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs", LogEventLevel.Verbose, 50, null, null, false, null, "dbo")
                  .CreateLogger();
                string fullUrl = System.Web.HttpContext.Current.Request.Url.ToString();
                log.Fatal("An Exception Error as occurred in an Application Url (" + fullUrl + ") with the following details : - " + msgError);
            }

            if (isTrue)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Resets the lower part of the form whenever the revenue changes. Categories are reloaded,
        /// the sub-category and existing-setup areas are hidden, the existing-rows repeater is
        /// emptied, and frequency goes back to its placeholder.
        /// </summary>
        protected void DdlRevName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Converts each selection with Convert.ToInt32 before the categories load; a
            // non-numeric value throws here and stops the handler.
            Checkselcetion();
            BindRevenueCategory();
            PlaceHoldaCategory.Visible = true;
            PanelRevLocSetup.Enabled = true;
            PlaceHoldaCategory.Visible = true;
            PlaceHodaSubCat.Visible = false;
            PlaceHoldaexist.Visible = false;
            RepeaterRevenueRateNew.DataSource = null;
            RepeaterRevenueRateNew.DataBind();

            BindFrequency();
            LblMsg.Visible = false;

            //fil the hidden field with the selected revuenue ID
            HiddenSelRev.Value = DdlRevName.SelectedValue;
            // The same revenue id is also kept in session under 'hiddenSelRev', while the hidden
            // field carries it to BtnTrigger_OnClick on a later postback.
            Session["hiddenSelRev"] = HiddenSelRev.Value;

            System.Threading.Thread.Sleep(10);
        }

        /// <summary>
        /// Loads the distinct categories for the selected revenue from VwCategoryVsSubCategory.
        /// With no rows, it hides the category area, shows a red error in the label and as a
        /// browser alert, and resets the frequency list.
        /// </summary>
        public void BindRevenueCategory()
        {
            int id = 0;
            bool result = int.TryParse(DdlRevName.SelectedValue, out id);
            if (!result)
            {
                LblMsg.Visible = true;
            }
            else
            {
                string strConnString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                if (_con.State == ConnectionState.Closed)
                {
                    _con.Open();
                }
                string strSql = "SELECT DISTINCT CategoryName, CategoryID FROM VwCategoryVsSubCategory WHERE " +
                    " MinID = @MinID AND InstitutionCode = @InstitutionCode" +
                    " AND RevenueID = @RevenueID AND IsDeleted = 0";
                using (SqlConnection con = new SqlConnection(strConnString))
                {
                    using (SqlCommand cmd = new SqlCommand(strSql, con))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]).ToString());
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                        // Unlike the session ids, the revenue id is passed as the raw list value;
                        // for the placeholder this is '0'.
                        cmd.Parameters.AddWithValue("@RevenueID", DdlRevName.SelectedValue);
                        SqlDataAdapter sda = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        // Fill returns the number of rows added, which picks the branch below. An
                        // empty result leaves the earlier category items in the list.
                        var noOfRecords = sda.Fill(dt);
                        if (noOfRecords > 0)
                        {
                            DdlCatName.DataSource = dt;
                            DdlCatName.DataTextField = "CategoryName";
                            DdlCatName.DataValueField = "CategoryID";
                            DdlCatName.DataBind();
                            DdlCatName.Items.Insert(0, new ListItem("-- Select Category Name --", "0"));
                        }
                        else
                        {
                            LblMsg.Text = "Oh! We are sorry, something went wrong, please try again";
                            LblMsg.Visible = true;
                            LblMsg.ForeColor = System.Drawing.Color.Red;
                            // Hiding the placeholder also keeps the category list from rendering,
                            // so DdlCatName_SelectedIndexChanged cannot fire until a revenue that
                            // has categories is chosen.
                            PlaceHoldaCategory.Visible = false;
                            BindFrequency();
                            UnsuccessfulMessage(LblMsg.Text);
                        }
                        if (con.State == ConnectionState.Open)
                        {
                            con.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the sub-categories for the chosen category and shows their area, then holds the
        /// response for one second.
        /// </summary>
        protected void DdlCatName_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindRevenueCategoryGrp();
            PlaceHodaSubCat.Visible = true;
            System.Threading.Thread.Sleep(1000);
        }

        /// <summary>
        /// Needs both the revenue and the category values to parse before it queries the
        /// sub-categories (CategoryGrpName, CategTypeID) for that pair within the session's MinID
        /// and institution. A non-numeric value only makes the label visible.
        /// </summary>
        public void BindRevenueCategoryGrp()
        {
            int id = 0;
            bool result = int.TryParse(DdlRevName.SelectedValue, out id);
            if (!result)
            {
                LblMsg.Visible = true;
            }
            else
            {
                int catId = 0;
                bool results = int.TryParse(DdlCatName.SelectedValue, out catId);
                if (!results)
                {
                    LblMsg.Visible = true;
                }
                else
                {
                    string strConnString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                    if (_con.State == ConnectionState.Closed)
                    {
                        _con.Open();
                    }
                    string strSql = "SELECT DISTINCT CategoryGrpName, CategTypeID FROM VwCategoryVsSubCategory WHERE CategoryID = @CategoryID AND RevenueID = @RevenueID AND MinID = @MinID AND InstitutionCode = @InstitutionCode AND IsDeleted = 0";
                    using (SqlConnection con = new SqlConnection(strConnString))
                    {
                        using (SqlCommand cmd = new SqlCommand(strSql, con))
                        {
                            cmd.CommandType = CommandType.Text;
                            cmd.Connection = con;
                            cmd.Parameters.AddWithValue("@CategoryID", catId);
                            cmd.Parameters.AddWithValue("@RevenueID", id);
                            cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]).ToString());
                            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                            SqlDataAdapter sda = new SqlDataAdapter(cmd);
                            DataTable dt = new DataTable();
                            // On zero rows the sub-category list keeps its earlier items, and the
                            // user gets a browser alert through UnsuccessfulMessage.
                            var noOfRecords = sda.Fill(dt);
                            if (noOfRecords > 0)
                            {
                                DdlCatType.DataSource = dt;
                                DdlCatType.DataTextField = "CategoryGrpName";
                                DdlCatType.DataValueField = "CategTypeID";
                                DdlCatType.DataBind();
                                DdlCatType.Items.Insert(0, new ListItem("-- Select Sub Category Name --", "0"));
                            }
                            else
                            {
                                LblMsg.Text = "Please make a valid selection";
                                LblMsg.Visible = true;
                                UnsuccessfulMessage(LblMsg.Text);
                            }
                            if (con.State == ConnectionState.Open)
                            {
                                con.Close();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picking a sub-category runs the existing-setup check, which also decides whether the
        /// location entry grid is loaded.
        /// </summary>
        protected void DdlCatType_SelectedIndexChanged(object sender, EventArgs e)
        {
            Checkexistrecord();
            System.Threading.Thread.Sleep(10);
        }

        /// <summary>
        /// Each test returns early when its list holds a positive id. The first three use
        /// Convert.ToInt32, which throws FormatException on a non-numeric value, while the category
        /// uses TryParse, which yields 0 on failure.
        /// </summary>
        public void Checkselcetion()
        {
            var revName = Convert.ToInt32(DdlRevName.SelectedValue);
            if (revName > 0)
            {
                return;
            }
            var Freq = Convert.ToInt32(DdlFreName.SelectedValue);
            if (Freq > 0)
            {
                return;
            }
            var Revmode = Convert.ToInt32(DdlRevMode.SelectedValue);
            if (Revmode > 0)
            {
                return;
            }
            int catName;
            int.TryParse(DdlCatName.SelectedValue, out catName);
            if (catName > 0)
            {
                return;
            }
        }

        /// <summary>
        /// Returns early when the revenue value is non-numeric; otherwise it ends by running
        /// Checkexistrecord, which parses the sub-category itself.
        /// </summary>
        public void Checkselcetion1()
        {
            int id = 0;
            bool result = int.TryParse(DdlRevName.SelectedValue, out id);
            if (!result)
            {
                return;
            }
            int Freq = 0;
            bool results = int.TryParse(DdlFreName.SelectedValue, out Freq);
            if (!result)
            {
                return;
            }
            int Revmode = 0;
            bool resultds = int.TryParse(DdlRevMode.SelectedValue, out Revmode);
            if (!result)
            {
                return;
            }
            int catName = 0;
            bool Results = int.TryParse(DdlCatName.SelectedValue, out catName);
            if (!result)
            {
                return;
            }
            int catType = 0;
            bool Resultds = int.TryParse(DdlCatType.SelectedValue, out catType);
            if (!result)
            {
                return;
            }
            Checkexistrecord();
        }

        /// <summary>
        /// Looks in VwRevCatTypeLocComp for rows matching the chosen revenue, category, frequency
        /// and sub-category in this institution and MinID. A match locks the entry panel, stores
        /// the match's ids in session and shows the existing rows. No match loads the location grid
        /// for new amounts.
        /// </summary>
        public void Checkexistrecord()
        {
            int catType = 0;
            bool result = int.TryParse(DdlCatType.SelectedValue, out catType);
            if (!result)
            {
                LblMsg.Visible = true;
                LblMsg.Text = "Please make a valid selection";
                // The popup script is registered under the key 'alert', and the label text set
                // after the call reaches the browser in the same response, so the popup shows this
                // message.
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = LblMsg.Text;
            }
            else
            {
                string strConnString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                if (_con.State == ConnectionState.Closed)
                {
                    _con.Open();
                }
                string strSql = "SELECT * FROM VwRevCatTypeLocComp where RevenueID = @RevenueID" +
                                " AND CategoryID = @CategoryID AND FrequencyID = @FrequencyID" +
                                " AND CategTypeID = @CategTypeID AND InstitutionCode = @InstitutionCode" +
                                " AND MinID = @MinID AND IsDeleted = 0";
                // These session values are written before the query runs, so they are stored
                // whether or not a match is found.
                Session["DrpRevVal"] = DdlRevName.SelectedValue;
                Session["DrpRevValItem"] = DdlRevName.SelectedItem.Text;
                Session["DrpCatVal"] = DdlCatName.SelectedValue;
                using (SqlConnection con = new SqlConnection(strConnString))
                {
                    using (SqlCommand cmd = new SqlCommand(strSql, con))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        cmd.Parameters.AddWithValue("@RevenueID", DdlRevName.SelectedValue);
                        cmd.Parameters.AddWithValue("@CategoryID", DdlCatName.SelectedValue);
                        // Frequency is part of the match. After a revenue change rebinds the
                        // frequency list, this value is the '0' placeholder until the user picks
                        // again.
                        cmd.Parameters.AddWithValue("@FrequencyID", DdlFreName.SelectedValue);
                        cmd.Parameters.AddWithValue("@CategTypeID", DdlCatType.SelectedValue);
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]).ToString());
                        SqlDataAdapter sda = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        var noOfRecords = sda.Fill(dt);

                        if (noOfRecords > 0)
                        {
                            // Both buttons are hidden and the entry panel is disabled, so no save
                            // can be made for a combination that already exists; BtnReset, made
                            // visible below, leads back to the setup page.
                            Btnedit.Visible = false;
                            BtnSave.Visible = false;
                            RptRevenueLocation.DataSource = null;
                            RptRevenueLocation.DataBind();
                            PlaceHolderGrid.Visible = false;
                            PanelRevLocSetup.Enabled = false;
                            PlaceHoldaexist.Visible = true;
                            LblMsg.Text = "The selected Revenue and it's combinations has been previously setup, you can modify as applicable";
                            LblMsg.Visible = true;
                            LblMsg.ForeColor = System.Drawing.Color.Red;
                            // Only the first matching row's ids are kept. RevCatTypeID goes to the
                            // label and session, and RevLocID, RevdespID and CategTypeID go to
                            // session for BindGridViewExist and the edit command.
                            LblrevcattypeID.Text = dt.Rows[0]["RevCatTypeID"].ToString();
                            Session["LblrevcattypeID"] = dt.Rows[0]["RevCatTypeID"].ToString();
                            Session["revlocids"] = dt.Rows[0]["RevLocID"].ToString();
                            Session["revdespIDs"] = dt.Rows[0]["RevdespID"].ToString();
                            Session["LblrevcattypeID"] = LblrevcattypeID.Text;
                            Session["CategTypeID"] = dt.Rows[0]["CategTypeID"].ToString();
                            PlaceHoldaexist.Visible = true;
                            BtnSave.Visible = false;
                            // Must come after the Session["revdespIDs"] assignment above, because
                            // BindGridViewExist filters by that key.
                            BindGridViewExist();
                            BtnReset.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                        }
                        else
                        {
                            // No existing setup: the location grid is loaded for entry and the
                            // message is cleared.
                            BindLocation1();
                            LblMsg.Text = "";
                            LblMsg.Visible = false;
                        }
                        if (con.State == ConnectionState.Open)
                        {
                            con.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the non-deleted rows of the matched setup, filtered by revenue, institution, MinID
        /// and the RevdespID stored in session by Checkexistrecord. A missing session key becomes 0
        /// through Convert.ToInt32.
        /// </summary>
        private void BindGridViewExist()
        {
            bool isTrue = false;
            try
            {
                string strConnString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                if (_con.State == ConnectionState.Closed)
                {
                    _con.Open();
                }
                string strSql = "SELECT DISTINCT RevenueID, CategoryName, CategoryType, Alias, FrequencyName, RevCatTypeID, Amount, LocationName, CategoryID, IsApprovedForLocal, RevLocID  FROM VwRevCatTypeLocComp where RevenueID = @RevenueID AND InstitutionCode = @InstitutionCode AND MinID = @MinID AND RevdespID = @RevdespID AND IsDeleted = 0";
                // These keys are rewritten with the same values Checkexistrecord stores before
                // calling here.
                Session["DrpRevVal"] = DdlRevName.SelectedValue;
                Session["DrpRevValItem"] = DdlRevName.SelectedItem.Text;
                using (SqlConnection con = new SqlConnection(strConnString))
                {
                    using (SqlCommand cmd = new SqlCommand(strSql, con))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        cmd.Parameters.AddWithValue("@RevenueID", DdlRevName.SelectedValue);
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]).ToString());
                        cmd.Parameters.AddWithValue("@RevdespID", Convert.ToInt32(Session["revdespIDs"]).ToString());

                        SqlDataAdapter sda = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        var noOfRecords = sda.Fill(dt);
                        // With zero rows, the existing-rows repeater keeps whatever it showed
                        // before.
                        if (noOfRecords > 0)
                        {
                            PlaceHoldaexist.Visible = true;
                            RepeaterRevenueRateNew.DataSource = dt;
                            RepeaterRevenueRateNew.DataBind();
                        }
                    }
                    con.Close();
                }

            }
            catch (Exception ex)
            {
                // Here the error goes to a log file under Logs/ErrorLog and to a Hangfire job that
                // mails it. Hangfire evaluates the call's arguments when enqueuing, so the request
                // URL is read now and the exception is serialised with the job.
                Console.Write(ex.Message);
                var createLog = new CreateLogFiles();
                createLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(
                    () => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(), ex.Message));
                // Setting the flag sends the user to the Issues page once the catch has finished,
                // outside the try block.
                isTrue = true;
            }

            if (isTrue)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Handles buttons in the existing-rows repeater. EditRow stores the chosen id and related
        /// ids in session and redirects to the modify page; DeleteRow only checks its argument.
        /// </summary>
        protected void RepeaterRevenueRateNew_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            if (e.CommandName == "EditRow")
            {
                var isTrue = false;
                try
                {
                    // CommandArgument must be numeric; anything else throws FormatException, which
                    // is logged and ends at the Issues page. A value of 0 or less redirects to the
                    // RevenueRate page instead.
                    int revlocid = Convert.ToInt32(e.CommandArgument);
                    if (revlocid > 0)
                    {
                        Session["revlocids"] = revlocid;                        
                        // The label is read from item 0 of the repeater, so it holds the first
                        // row's value whichever row was clicked.
                        var lblRevcattypeId = (Label)RepeaterRevenueRateNew.Items[0].FindControl("LblrevcattypeID");
                        Session["LblrevcattypeID"] = Convert.ToString(lblRevcattypeId.Text);
                        this.ViewState["SelectedRecords"] = LlbModuleID.Text;
                        Session["DrpRevVal"] = DdlRevName.SelectedValue;
                        Session["DrpRevValItem"] = DdlRevName.SelectedItem.Text;
                        // Session["CategTypeID"] and Session["revdespIDs"] are set by
                        // Checkexistrecord. If either is missing, ToString throws and the handler
                        // ends at the Issues page.
                        string LblCatTypeID = Session["CategTypeID"].ToString();
                        Session["LblCatTypeID"] = LblCatTypeID;
                        string revdespIDs = Session["revdespIDs"].ToString();
                        Session["LblCatgoryIDs"] = DdlCatName.SelectedValue;                        
                        Session["revdespid"] = revdespIDs;
                    }
                    else
                    {
                        Response.Redirect("~/RevenueRate");
                    }
                }
                catch (Exception ex)
                {
                    string linenumber = ex.StackTrace.Substring(ex.StackTrace.Length - 8, 8); //capture last 8 letters in the StackTrace property of exception object, ", line xx"
                    string Name = ex.GetType().Name.ToString();
                    string type = ex.GetType().ToString();
                    string message = ex.Message;
                    string fullUrl = HttpContext.Current.Request.Url.ToString();
                    string methodname = "RepeaterRevenueRateNew_OnItemCommand";
                    string tracemsg = "Method Name:  " + methodname + "\t\n " +
                                      "| Error Line No : " + linenumber + "\t\n " +
                                      "| Error Message : " + Name + "\t\n " +
                                      "|\t\n  Exception Type : " + type + "\t\n " +
                                      "| Error Details : " + message + "\t\n " +
                                      "| Error Page Url : " + fullUrl;
                    Console.WriteLine(ex.Message);
                    var log = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn,
                    "Logs", LogEventLevel.Verbose, 50, null, null, false, null, "dbo")
                    .CreateLogger();
                    log.Fatal("An Exception Error as occurred in an Application Url (" + fullUrl +
                        ") with the following details : - " + tracemsg);
                    isTrue = true;
                }

                if (isTrue)
                {
                    Response.Redirect("~/Issues");
                }
                // Reached only when no exception occurred and the id was positive, sending the
                // user on to the modify page with the session values set above.
                Response.Redirect("~/RevenueModify");
            }
            else if (e.CommandName == "DeleteRow")
            {
                var isTrue = false;
                try
                {
                    if (e.CommandName == "DeleteRow")
                    {
                        // Only a non-positive id has an effect here, sending the user to
                        // Default.aspx; a positive id ends the handler with no further action in
                        // this method.
                        var rowId = Convert.ToInt32(e.CommandArgument.ToString());
                        if (rowId <= 0)
                        {
                            Response.Redirect("Default.aspx");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.Write(ex.Message);
                    var createLog = new CreateLogFiles();
                    createLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                    BackgroundJob.Enqueue(
                        () => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(), ex.Message));
                    isTrue = true;
                }

                if (isTrue)
                {
                    Response.Redirect("~/Issues");
                }
            }
        }

        /// <summary>
        /// Redirects to the Revenuesetup route, which starts a fresh GET request and so drops this
        /// page's view state and selections.
        /// </summary>
        protected void BtnReset_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/Revenuesetup");
        }

        /// <summary>
        /// Checks that the four lists have a selection and parses their values. It then builds the
        /// description and category-type objects from those values and from session, fills a
        /// location table from the entry repeater, and sends the lot to
        /// RevenueLocationSetupDetails_InsertBulk.
        /// </summary>
        private void Save()
        {
            bool isTrue = false;
            try
            {
                // Catches lists with no item selected or with a blank value. The '0' placeholder
                // passes this check and the parses below, so this method does not reject it.
                if (string.IsNullOrWhiteSpace(DdlRevName.SelectedValue) ||
                    DdlRevName.SelectedItem == null || DdlFreName.SelectedItem == null ||
                    string.IsNullOrWhiteSpace(DdlFreName.SelectedValue)
                    || DdlCatName.SelectedItem == null || string.IsNullOrWhiteSpace(DdlCatName.SelectedValue)
                    || DdlCatType.SelectedItem == null || string.IsNullOrWhiteSpace(DdlCatType.SelectedValue))
                {
                    LblMsg.Text = "Please ensure you've make all necessaries selection";
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    LblMsg.Visible = true;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    return;
                }
                int freId = 0;
                bool FreIdResult = Int32.TryParse(DdlFreName.SelectedValue, out freId);
                if (!FreIdResult)
                {
                    LblMsg.Visible = true;
                    return;
                }
                int revId = 0;
                bool RevnId = Int32.TryParse(DdlRevName.SelectedValue, out revId);
                if (!RevnId)
                {
                    LblMsg.Visible = true;
                    return;
                }
                int catId = 0;
                bool CatId = Int32.TryParse(DdlCatName.SelectedValue, out catId);
                if (!CatId)
                {
                    LblMsg.Visible = true;
                    return;
                }
                int catType = 0;
                bool CatType = Int32.TryParse(DdlCatType.SelectedValue, out catType);
                if (!CatType)
                {
                    LblMsg.Visible = true;
                    return;
                }

                var revSetUpDesc = new RevSetUpDescp()
                {
                    RevenueId = revId,
                    FrequencyId = freId,
                    CategoryName = DdlCatName.SelectedItem.Text,
                    CategoryId = catId,
                    MaxApprovedCount = Convert.ToInt32(Session["MaxAppConstant"]),
                    MinId = Convert.ToInt32(Session["MinID"]),
                    Createdby = Convert.ToString(Session["UserName"]),
                    CreatedById = Convert.ToInt32(Session["UserID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                };

                var revType = new RevCatTypeSetup()
                {
                    CategoryName = DdlCatName.SelectedItem.Text,
                    CategoryType = DdlCatType.SelectedItem.Text,
                    CategoryId = catId,
                    CategTypeId = catType,
                    MinId = Convert.ToInt32(Session["MinID"]),
                    Createdby = Convert.ToString(Session["UserName"]),
                    CreatedById = Convert.ToInt32(Session["UserID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                    RevenueId = revId
                };

                var revLoc = new RevenueLocationSetupDetails()
                {
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                    RevenueId = revId,
                };

                // The property returns a new empty table on each read, so this is the single
                // instance that is filled and sent.
                var locTable = GetLocationDataTable;

                // Adds one table row per repeater item; for example, items with ids 3 and 7 and
                // amounts "1500" and "250.50" give rows (3, 1500) and (7, 250.50). An empty or
                // non-numeric amount makes Convert.ToDecimal throw, which the catch logs before
                // redirecting to Issues. The "LocationID" key finds the "LocationId" column
                // because DataTable column lookup falls back to a case-insensitive match.
                foreach (RepeaterItem item in RptRevenueLocation.Items)
                {
                    Label lblMyIdValue = (Label)item.FindControl("lblMyId");
                    var lblMyIdString = Convert.ToInt32(lblMyIdValue.Text);
                    var amount = Convert.ToDecimal(((TextBox)item.FindControl("txtAmount")).Text);
                    DataRow row = locTable.NewRow();
                    row["LocationID"] = lblMyIdString;
                    row["Amount"] = amount;
                    locTable.Rows.Add(row);
                }

                var revLocSetup = new RevLocSetUpDetailsServices();
                var updtRevSetUp = revLocSetup.RevenueLocationSetupDetails_InsertBulk(revSetUpDesc, revType, locTable);
                // Success needs a non-null result with Status true. A null result goes to the
                // failure branch, where ErrMsg is read with ?. and the label is left empty.
                if (updtRevSetUp != null && updtRevSetUp.Status)
                {
                    LblMsg.Text = updtRevSetUp.ErrMsg;
                    LblMsg.Visible = true;
                    // After success, the three top lists go back to their placeholders, the entry
                    // grid is cleared and the panel is disabled, so the revenue must be chosen
                    // again before another save.
                    BindRevenue();
                    BindRevenueMode();
                    BindFrequency();
                    RptRevenueLocation.DataSource = null;
                    RptRevenueLocation.DataBind();
                    PanelRevLocSetup.Enabled = false;
                    BtnSave.Visible = false;
                    Btnedit.Visible = false;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                    LblGudMsg.Text = LblMsg.Text;
                    PanelHodaLocationDetails.Visible = false;
                }
                else
                {
                    BindRevenue();
                    BindRevenueMode();
                    BindFrequency();
                    RptRevenueLocation.DataSource = null;
                    RptRevenueLocation.DataBind();
                    LblMsg.Text = updtRevSetUp?.ErrMsg;
                    LblMsg.Visible = true;
                    // On failure the lists are also rebound, but the panel and the save button
                    // stay enabled so the user can pick again.
                    PanelRevLocSetup.Enabled = true;
                    BtnSave.Enabled = true;
                    Btnedit.Enabled = false;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    PanelHodaLocationDetails.Visible = false;
                }
            }
            catch (Exception ex)
            {
                string msgError = ex.Output();
                var log = new LoggerConfiguration()
                  .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs", LogEventLevel.Verbose, 50, null, null, false, null, "dbo")
                  .CreateLogger();
                string fullUrl = System.Web.HttpContext.Current.Request.Url.ToString();
                log.Fatal("An Exception Error as occurred in an Application Url (" + fullUrl + ") with the following details : - " + msgError);
                isTrue = true;
            }

            if (isTrue)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Builds the table shape for the bulk insert: an int LocationId column and a decimal
        /// Amount column in a table named LocationTable.
        /// </summary>
        private DataTable GetLocationDataTable
        {
            get
            {
                var locTable = new DataTable()
                {
                    TableName = "LocationTable"
                };
                locTable.Columns.Add(new DataColumn("LocationId", typeof(int)));
                locTable.Columns.Add(new DataColumn("Amount", typeof(decimal)));
                return locTable;
            }
        }

        /// <summary>
        /// The click only reaches the server when the client-side Validate() set in Page_Load
        /// returns true.
        /// </summary>
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Registers an alert through ScriptManager with the title as its key, so scripts with
        /// different titles can both run in one response. The message is placed between single
        /// quotes in the script text exactly as given.
        /// </summary>
        private void MessageBox(string message, string title = "title")
        {
            ScriptManager.RegisterStartupScript(
                  Page,
                  Page.GetType(), title,
                  "alert('" + message + "');", true);
        }
        /// <summary>
        /// Shows msg as a browser alert through MessageBox, registered under the key 'Transaction
        /// Successful'.
        /// </summary>
        public void SuccessfulMessage(string msg)
        {
            string sMsg = msg;


            string strScript;
            strScript = "window.onload = function(){ alert('";
            strScript += sMsg;
            strScript += "')};";

            MessageBox(sMsg, "Transaction Successful");
        }

        /// <summary>
        /// Shows msg as a browser alert under the key 'UnSuccessful Transaction'.
        /// BindRevenueCategory and BindRevenueCategoryGrp call it when their queries return no
        /// rows.
        /// </summary>
        public void UnsuccessfulMessage(string msg)
        {
            string sMsg = msg;


            string strScript;
            strScript = "window.onload = function(){ alert('";
            strScript += sMsg;
            strScript += "')};";

            MessageBox(sMsg, "UnSuccessful Transaction");
        }


        /// <summary>
        /// Carries the revenue id from the hidden field, set by the revenue list handler, into
        /// Session["selcetedRevSession"] before moving to the RevenueRate page.
        /// </summary>
        protected void BtnTrigger_OnClick(object sender, EventArgs e)
        {
            Session["selcetedRevSession"] = HiddenSelRev.Value;
            Response.Redirect("~/RevenueRate");
        }

    }
}
