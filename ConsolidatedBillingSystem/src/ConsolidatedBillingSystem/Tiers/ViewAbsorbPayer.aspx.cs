/*
 * Lists the payers mapped to the session's institution and lets users page through, search, edit
 * and delist them. Page_Load turns away requests with no user name, then UserLevelId picks one of
 * two modes. In harmonized mode a ministry dropdown drives a paged repeater, built from a
 * PagedDataSource and a DataList of page links. Otherwise a plain repeater is bound from
 * PayerServices. Paging state lives in ViewState as CurrentPage and TotalPages, and each bind must
 * store TotalPages before HandlePaging reads it. Static page methods serve client script: they
 * fetch, update and refresh a payer through stored procedures, queue a Hangfire push, and either
 * request a reversal or delete, reporting back through a MessageClass.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Net.Http;
using Zaldetor.Core.Entity;
using Zaldetor.AppService.Apps;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using Hangfire;
using Serilog;
using Global = ConsolidatedBillingSystem.Global;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;



namespace ConsolidatedBillingSystem.Tiers
{
  
    public partial class ViewAbsorbPayer : Page
    {
        #region Initializations

        /// <summary>
        /// Read once, when the type is first used; if the conStr entry is absent, the indexer
        /// yields null and the static initializer throws.
        /// </summary>
        public static readonly string Constr = ConfigurationManager.ConnectionStrings["conStr"].ConnectionString;
        /// <summary>
        /// One connection object per page instance, built from the same conStr entry; nothing here
        /// opens it.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        /// <summary>
        /// Rebuilt on every request because ASP.NET creates a new page object per request; only
        /// CurrentPage and TotalPages in ViewState carry paging across postbacks.
        /// </summary>
        private readonly PagedDataSource _pgsource = new PagedDataSource();
        /// <summary>
        /// Static, so one helper instance is shared by every request in the application.
        /// </summary>
        private readonly static ServiceHelper _serviceHelper = new ServiceHelper();
        /// <summary>
        /// The first two hold the window of page links that HandlePaging computes; a page size of
        /// 50 rows is applied by every bind that fills the PagedDataSource.
        /// </summary>
        private int _firstIndex, _lastIndex, _pageSize = 50;

        #endregion

        #region Page Properties
        /// <summary>
        /// Zero-based index of the page shown in rptResult, kept in ViewState so it survives
        /// postbacks within the same page session.
        /// </summary>
        private int CurrentPage
        {
            get
            {
                // look for current page in ViewState
                object obj = ViewState["CurrentPage"];
                // No value yet (first request, or after a redirect) means the first page.
                if (obj == null)
                    return 0;
                else
                    return (int)obj;
            }
            set
            {
                // No range check is done here; callers keep the index in range by enabling the
                // Previous and Next buttons only when PagedDataSource says a page exists in that
                // direction.
                ViewState["CurrentPage"] = value;
            }
        }
        #endregion

        #region Processes
        /// <summary>
        /// Load Page loader
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first GET; postbacks rebuild controls from ViewState and the
            // event handlers do their own rebinding.
            if (!IsPostBack)
            {
                // Convert.ToString turns a missing session key into an empty string, so a missing
                // user name and an empty one are both refused.
                if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
                {
                    // Response.Redirect with a single argument ends the response by throwing, so
                    // control does not normally reach the return below.
                    Response.Redirect("~/AccessDenied");
                    return;
                }
                // Message, search button and pager stay hidden until a list is bound.
                LblMsg.Visible = false;
                BtnSearch.Text = string.Empty;
                BtnSearch.Visible = false;
                PlaceHolderPageEngine.Visible = false;
                // Decides between the harmonized view and the plain mapped-payer view from the
                // session status.
                UserLevelId();
            }
        }

        /// <summary>
        /// Method for Binding Harmonized Payers to repeater according to Institution and ministry
        /// </summary>
        public void BindHarmDataIntoRepeater()
        {
            // Joins mapped payers to their ministry and keeps the live rows for the session
            // institution and the ministry picked in DdlHarministry. Convert.ToInt32 of a missing
            // session value gives 0, and a non-numeric one throws FormatException before any query
            // runs.
            var sqlQuery = "SELECT DISTINCT * From dbo.MappedPayer a " +
                           "INNER JOIN dbo.Ministry b " +
                           "ON b.MinID = a.MinID " +
                           "where a.IsDeleted = 0 " +
                           "AND a.InstitutionCode = '" + Convert.ToInt32(Session["InstitutionCode"]) + "' " +
                           "AND a.MinID = @MinID " +
                           "ORDER BY b.MinID ASC ";

            var cmd = new SqlCommand(sqlQuery);
            // The dropdown's first item is the "-- Select Ministry Name --" entry with value "0",
            // so leaving it selected queries MinID 0.
            cmd.Parameters.AddWithValue("@MinID", DdlHarministry.SelectedValue ?? string.Empty);
            var dt = DbUtils.SqlSelect(cmd);
            var populationsize = dt.Rows.Count;
            // The PagedDataSource slices the DataView into pages. For example, 120 rows at 50 per
            // page give PageCount 3; CurrentPage 2 then shows rows 100 to 119.
            _pgsource.DataSource = dt.DefaultView;
            _pgsource.AllowPaging = true;
            _pgsource.PageSize = _pageSize;
            _pgsource.CurrentPageIndex = CurrentPage;
            // Must be stored before HandlePaging runs, because HandlePaging and lbLast_Click read
            // the page count from ViewState and not from _pgsource.
            ViewState["TotalPages"] = _pgsource.PageCount;
            
            // The label is 1-based, so index 0 reads "Page 1 of 3".
            lblpage.Text = "Page " + (CurrentPage + 1) + " of " + _pgsource.PageCount;

            // Disabling the buttons at either end is what keeps lbPrevious_Click and lbNext_Click
            // from moving CurrentPage outside 0..PageCount-1.
            lbPrevious.Enabled = !_pgsource.IsFirstPage;
            lbNext.Enabled = !_pgsource.IsLastPage;
            lbFirst.Enabled = !_pgsource.IsFirstPage;
            lbLast.Enabled = !_pgsource.IsLastPage;

            PlaceHolderPageEngine.Visible = true;
            
            // Binding to the PagedDataSource rather than the table makes the repeater render only
            // the current page's rows.
            rptResult.DataSource = _pgsource;
            rptResult.DataBind();
            PhSearchForHarmonized.Visible = true;
            // Builds the numbered page links from the TotalPages value just stored.
            HandlePaging();
        }
        /// <summary>
        /// Method for Handling Page
        /// </summary>
        private void HandlePaging()
        {
            // One row per visible page link: PageIndex is the zero-based value sent back as the
            // command argument, and PageText is the number the user sees.
            var dt = new DataTable();
            dt.Columns.Add("PageIndex"); //Start from 0
            dt.Columns.Add("PageText"); //Start from 1

            // The window tries to start five pages before the current one.
            _firstIndex = CurrentPage - 5;

            // Up to page index 5 the window ends at 10, so ten links show from the start; after
            // that it runs from five before to five after the current page.
            if (CurrentPage > 5)
                _lastIndex = CurrentPage + 5;
            else
                _lastIndex = 10;

            // Check last page is greater than total page then reduced it to total no. of page is last index
            if (_lastIndex > Convert.ToInt32(ViewState["TotalPages"]))
            {
                // Pulling the end back to the page count shifts the start back too, so ten links
                // still show near the end. Example: 12 pages with CurrentPage 9 gives 4..14,
                // clamped to 2..12, which shows links 3 to 12.
                _lastIndex = Convert.ToInt32(ViewState["TotalPages"]);
                _firstIndex = _lastIndex - 10;
            }

            // With fewer than ten pages the start goes negative and is clamped. Example: 3 pages
            // gives start -7, then 0, so links 1 to 3 show; with 0 pages the loop adds no rows.
            if (_firstIndex < 0)
                _firstIndex = 0;

            // Now creating page number based on above first and last page index
            for (var i = _firstIndex; i < _lastIndex; i++)
            {
                // The end index is exclusive, so _lastIndex equal to the page count never creates
                // a link past the last page.
                var dr = dt.NewRow();
                dr[0] = i;
                dr[1] = i + 1;
                dt.Rows.Add(dr);
            }

            // Each row is bound into the DataList; rptPaging_ItemDataBound then marks the row that
            // matches CurrentPage.
            rptPaging.DataSource = dt;
            rptPaging.DataBind();
        }

        protected void lbFirst_Click(object sender, EventArgs e)
        {
            // Each pager handler below rebinds through BindHarmDataIntoRepeater, so a page change
            // always shows the ministry-filtered list, whichever method bound the previous page.
            CurrentPage = 0;
            BindHarmDataIntoRepeater();
        }

        protected void lbLast_Click(object sender, EventArgs e)
        {
            // Uses the page count stored by the last bind, so the last index is TotalPages - 1;
            // with 3 pages that is index 2.
            CurrentPage = Convert.ToInt32(ViewState["TotalPages"]) - 1;
            BindHarmDataIntoRepeater();
        }

        protected void lbPrevious_Click(object sender, EventArgs e)
        {
            // Reachable only while lbPrevious is enabled, that is, when the current page is not
            // the first.
            CurrentPage -= 1;
            BindHarmDataIntoRepeater();
        }

        protected void lbNext_Click(object sender, EventArgs e)
        {
            // Reachable only while lbNext is enabled, that is, when the current page is not the
            // last.
            CurrentPage += 1;
            BindHarmDataIntoRepeater();
        }

        protected void rptPaging_ItemCommand(object source, DataListCommandEventArgs e)
        {
            // Any command other than "newPage" is ignored, so other buttons in the DataList do not
            // change the page.
            if (!e.CommandName.Equals("newPage"))
                return;
            // The argument is the PageIndex from HandlePaging's table, so it is already
            // zero-based; a non-numeric value would throw FormatException.
            CurrentPage = Convert.ToInt32(e.CommandArgument.ToString());
            BindHarmDataIntoRepeater();
        }

        protected void rptPaging_ItemDataBound(Object sender, DataListItemEventArgs e)
        {
            // Compares the link's command argument, as a string, with the current index. The match
            // disables the link and colors it, so the page being shown cannot be clicked again.
            var lbtnPage = (LinkButton)e.Item.FindControl("lbPaging");
            if (lbtnPage.CommandArgument != CurrentPage.ToString())
                return;

            lbtnPage.Enabled = false;
            lbtnPage.BackColor = System.Drawing.Color.FromName("#00FF00");
        }
        #endregion
        #region Methods
        /// <summary>
        /// Method for Harmonization Clean up team
        /// </summary>
        private void UserLevelId()
        {
            // The session's harmonized status is compared as a string with the configured value;
            // only an exact match selects the harmonized view.
            var session = HttpContext.Current.Session;
            var harLevel = Convert.ToString(session["HarmonizedStatus"]);
            var harLevelStats = Global.Configs.HarmonizedStatus;

            if (harLevel == Convert.ToString(harLevelStats))
            {
                // Harmonized users get the ministry dropdown; the paged list is bound only after a
                // ministry is chosen or "all ministries" is checked.
                BindHarmMinsitry();
                DetermineMinistry.Visible = true;
            }
            else
            {
               // Other users see the mapped payers for their session institution and ministry
               // straight away, without the pager.
               BindPayer();
               PlaceHolderPageEngine.Visible = false;
                DetermineMinistry.Visible = false;
            }
        }

        private void BindHarmMinsitry()
        {
            bool onError =false;
            try
            {
                string connectionString = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
                // The using blocks dispose the command and connection even if binding throws.
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand("SELECT DISTINCT VwMappedpayerUpdate.MinID, VwMappedpayerUpdate.MinName  FROM VwMappedpayerUpdate WHERE  IsDeleted = 0 AND InstitutionCode = '" + Convert.ToInt32(Session["InstitutionCode"]) + "' ORDER BY MinName ASC"))
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.Connection = con;
                        con.Open();
                        // The dropdown reads straight from the open data reader, so DataBind must
                        // finish before the connection is closed.
                        DdlHarministry.DataSource = cmd.ExecuteReader();
                        DdlHarministry.DataTextField = "MinName";
                        DdlHarministry.DataValueField = "MinID";
                        DdlHarministry.DataBind();
                        // Inserted after DataBind because binding replaces the item list; the "0"
                        // value is what BindHarmDataIntoRepeater then receives until a real
                        // ministry is picked.
                        DdlHarministry.Items.Insert(0, new ListItem("-- Select Ministry Name --", "0"));
                        con.Close();
                    }
                }
                
            }
            catch (Exception e)
            {
                // Each failure builds a new Serilog logger that writes to the dbo.Logs table. The
                // sink expects that table to exist (autoCreateSqlTable false) and posts events in
                // batches of up to 50.
                string strErrMsg = e.Output();
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, strErrMsg));
                onError = true;
            }
            // Redirect is kept outside the try so the exception it raises to end the request is
            // not caught and logged as an application failure.
            if (onError)
            {
                Response.Redirect("~/Issues");
            }
        }
        private void BindHarmPayer()
        {
            bool onError =false;
            try
            {
                // Takes the live payers of the session institution in the selected ministry from
                // the VwMappedpayerUpdate view, ordered by AgentID, and shows them in the unpaged
                // RptMappedPayer.
                var cmd = new SqlCommand("SELECT DISTINCT * " +
                                         "From VwMappedpayerUpdate where  " +
                                         "IsDeleted = 0 " +
                                         "AND InstitutionCode = '" + Convert.ToInt32(Session["InstitutionCode"]) + "' AND MinID = @MinID " +
                                         "ORDER BY AgentID ASC");
                cmd.Parameters.AddWithValue("@MinID", DdlHarministry.SelectedValue ?? string.Empty);
                var dt = DbUtils.SqlSelect(cmd);
                RptMappedPayer.DataSource = dt;
                RptMappedPayer.DataBind();
                // Only one of the two mapped-payer repeaters is visible at a time.
                RptHarmMappedPayer.Visible = false;
                RptMappedPayer.Visible = true;
                var populationsize = dt.Rows.Count;
                if (populationsize == 0) { return; }
            }
            catch (Exception ex)
            {
                string strErrMsg = ex.Output();
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, strErrMsg));
                onError = true;
            }
            if (onError)
            {
                Response.Redirect("~/Issues");
            }
        }
        private void BindHarmPayerGeneral()
        {
            bool onError =false;
            try
            {
                // Like the ministry query, but without a MinID filter, so every ministry's payers
                // for the institution are listed, ordered by name.
                var cmd = new SqlCommand("SELECT DISTINCT * " +
                                         "From VwMappedpayerUpdate where  " +
                                         "IsDeleted = 0 " +
                                         "AND InstitutionCode = '" + Convert.ToInt32(Session["InstitutionCode"]) + "' " +
                                         "ORDER BY VwMappedpayerUpdate.AgentName ASC");
                var dt = DbUtils.SqlSelect(cmd);
                // Both unpaged repeaters are hidden because this list goes into the paged
                // rptResult instead.
                RptHarmMappedPayer.Visible = false;
                RptMappedPayer.Visible = false;
                var populationsize = dt.Rows.Count;

                _pgsource.DataSource = dt.DefaultView;
                _pgsource.AllowPaging = true;
                _pgsource.PageSize = _pageSize;
                _pgsource.CurrentPageIndex = CurrentPage;
                // Stored before HandlePaging for the same reason as in BindHarmDataIntoRepeater.
                ViewState["TotalPages"] = _pgsource.PageCount;

                lblpage.Text = "Page " + (CurrentPage + 1) + " of " + _pgsource.PageCount;

                lbPrevious.Enabled = !_pgsource.IsFirstPage;
                lbNext.Enabled = !_pgsource.IsLastPage;
                lbFirst.Enabled = !_pgsource.IsFirstPage;
                lbLast.Enabled = !_pgsource.IsLastPage;

                PlaceHolderPageEngine.Visible = true;

                rptResult.DataSource = _pgsource;
                rptResult.DataBind();
                PhSearchForHarmonized.Visible = true;
                HandlePaging();
                if (populationsize == 0) { return; }
            }
            catch (Exception ex)
            {
                string strErrMsg = ex.Output();
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, strErrMsg));
                onError = true;
            }
            if (onError)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// Method for Binding Mapped Payers
        /// </summary>
        private void BindPayer()
        {
            bool onError =false;
            try
            {
                // The filter object takes institution and ministry from the session; a missing key
                // converts to 0 and a non-numeric one throws, which the catch below logs and
                // redirects.
                var mapp = new Payer()
                {
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                    MinId = Convert.ToInt32(Session["MinID"])
                };
                var mpService = new PayerServices();
                // The list comes from the payer service rather than an inline query, and it is
                // bound without paging.
                var lsmapc = mpService.Payer_ListByInstitution(mapp);
                RptMappedPayer.DataSource = lsmapc;
                RptMappedPayer.DataBind();
                RptHarmMappedPayer.Visible = false;
                RptMappedPayer.Visible = true;
                // The harmonized search box is hidden because it only applies to the paged view.
                PhSearchForHarmonized.Visible = false;
            }
            catch (Exception ex)
            {
                string strErrMsg = ex.Output();
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, strErrMsg));
                onError = true;
            }
            if (onError)
            {
                Response.Redirect("~/Issues");
            }
        }

        protected void DdlHarministry_OnTextChanged(object sender, EventArgs e)
        {
            // Picking a ministry binds its paged list using whatever CurrentPage ViewState already
            // holds.
            BindHarmDataIntoRepeater();
            PlaceHolderPageEngine.Visible = true;
            BtnSearch.Text = string.Empty;
            // The search button is shown only once a ministry list exists.
            BtnSearch.Visible = true;
            LblMsg.Visible = false;
        }

        protected void ChbAllMinis_OnCheckedChanged(object sender, EventArgs e)
        {
            // Checked: the paged list covers all ministries and the dropdown is locked. The
            // dropdown is still rebuilt, so it returns with the placeholder item inserted at the
            // top.
            if (ChbAllMinis.Checked)
            {
                BindHarmPayerGeneral();
                DdlHarministry.Enabled = false;
                BindHarmMinsitry();
            }
            else
            {
                // Binding null empties both unpaged repeaters before they are hidden, and the
                // dropdown is unlocked for a single-ministry choice.
                RptMappedPayer.DataSource = null;
                RptMappedPayer.DataBind();
                RptHarmMappedPayer.DataSource = null;
                RptHarmMappedPayer.DataBind();
                BindHarmMinsitry();
                DdlHarministry.Enabled = true;
                RptHarmMappedPayer.Visible = false;
                RptMappedPayer.Visible = false;
            }
        }

        public void GridViewAllCount()
        {
            bool onError =false;
            using (var connection = new SqlConnection(ConfigurationManager.ConnectionStrings["ConStr"].ConnectionString))
            {
                // Counts distinct agent names among the live payers for the session institution
                // and ministry; the two session values are converted to int before being put into
                // the text.
                using (var command = new SqlCommand("select COUNT(DISTINCT AgentName) as GridCount from MappedPayer where   " +
                                                    "IsDeleted = 0 AND InstitutionCode = '" + Convert.ToInt32(Session["InstitutionCode"]) + "' AND MinID = '" + Convert.ToInt32(Session["MinID"]) + "'", connection))
                {
                    // The try sits inside both using blocks, so the reader, command and connection
                    // are released even when the count fails and is logged.
                    try
                    {
                        connection.Open();
                        using (var reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // Int32.Parse of the value's string form; COUNT always returns a
                                // row, so Read succeeds whenever the query runs.
                                var mappedCount = Int32.Parse(reader["GridCount"].ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErrMsg = ex.Output();
                        var logger = new LoggerConfiguration()
                            .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();
                        logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, strErrMsg));
                        onError = true;
                    }
                }
            }
        }
        /// <summary>
        /// Method for binding Command on Item data bound
        /// </summary>
        protected void RptMappedPayer_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
        }
        /// <summary>
        /// Method for calling Harmonized payer items
        /// </summary>
        protected void RptMappedPayer_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            // Each lookup finds the control in the template of the row whose button was clicked,
            // so edits apply to that row only.
            var lnkupdate = (LinkButton) e.Item.FindControl("lnkUpdate");
            var lnkcancel = (LinkButton) e.Item.FindControl("lnkCancel");
            var lnkedit = (LinkButton) e.Item.FindControl("lnkEdit");
            var lnkdelete = (LinkButton) e.Item.FindControl("lnkDelete");
            var labelAdd = (Label) e.Item.FindControl("lbladdress");
            var textboxAdd = (TextBox) e.Item.FindControl("txtaddress");
            var labelAgentName = (Label) e.Item.FindControl("lblAgentName");
            var textboxAgentName = (TextBox) e.Item.FindControl("txtAgentName");
            var labelAgentSalutation = (Label) e.Item.FindControl("LblSalutation");
            var textboxAgentSalutation = (TextBox) e.Item.FindControl("TxtSalutation");
            var labelAgentEmail = (Label) e.Item.FindControl("Lblmail");
            var textboxAgentEmail = (TextBox) e.Item.FindControl("txtmail");
            var labelAgentphone = (Label) e.Item.FindControl("lblphoneno");
            var textboxAgentPhone = (TextBox) e.Item.FindControl("txtPhone");
            var mappedPayerId = (HiddenField) e.Item.FindControl("hfMappedID");
            var agentUtin = (HiddenField) e.Item.FindControl("hfUtin");

            // Edit mode swaps each label for its text box and the Edit link for Update and Cancel;
            // the state lasts only until the repeater is bound again.
            if (e.CommandName == "edit")
            {
                lnkcancel.Visible = true;
                lnkupdate.Visible = true;
                lnkedit.Visible = false;
                textboxAdd.Visible = true;
                labelAdd.Visible = false;
                textboxAgentName.Visible = true;
                labelAgentName.Visible = false;
                textboxAgentSalutation.Visible = true;
                labelAgentSalutation.Visible = false;
                textboxAgentEmail.Visible = true;
                labelAgentEmail.Visible = false;
                textboxAgentPhone.Visible = true;
                labelAgentphone.Visible = false;
                textboxAgentName.Focus();
            }
            else if (e.CommandName == "cancel")
            {
                // Rebinding recreates the rows from the template, which puts every row back into
                // read mode and drops unsaved text.
                CheckToRebind();
            }
            else if (e.CommandName == "update")
            {
                var message = new MessageClass();
                var onError =false;
                try
                {
                    // Uses the shared DbConnection connection rather than a local one; it is
                    // opened here and handed to CheckConnection after the update.
                    DbConnection.OpenConnection();
                    var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
                    var minId = Convert.ToInt32(Session["MinID"]);
                    // ModifiedBy comes from the session "CreatedBy" key here, while the static
                    // update path uses "UserName".
                    var createdBy = Convert.ToString(Session["CreatedBy"]);
                    var updateData = new SqlCommand("[UpdateEditedselectedMappedPaya]", DbConnection.Con)
                    {
                        CommandType = CommandType.StoredProcedure
                    };

                    updateData.Parameters.AddWithValue("@AgentName", textboxAgentName.Text);
                    updateData.Parameters.AddWithValue("@Salutation", textboxAgentSalutation.Text);
                    updateData.Parameters.AddWithValue("@AgentUtin", agentUtin.Value);
                    updateData.Parameters.AddWithValue("@PhoneNO", textboxAgentPhone.Text);
                    updateData.Parameters.AddWithValue("@PresentAddress", textboxAdd.Text);
                    updateData.Parameters.AddWithValue("@Email", textboxAgentEmail.Text);
                    updateData.Parameters.AddWithValue("@ModifiedBy", createdBy);
                    updateData.Parameters.AddWithValue("@InstitutionCode", institutionCode);
                    // The procedure reports its outcome through these two output parameters: a
                    // message of up to 500 characters and an ID whose sign decides success.
                    updateData.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                    updateData.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                    updateData.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                    updateData.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                    var updatequery = updateData.ExecuteNonQuery();
                    // Output values are readable only after ExecuteNonQuery returns; if the
                    // procedure leaves @ErrID NULL, the cast of DBNull throws and the catch below
                    // handles it.
                    var paramMsg = (string) updateData.Parameters["@ErrMsg"].Value;
                    var paramID = (int) updateData.Parameters["@ErrID"].Value;
                    LblMsg.Text = paramMsg;
                    Console.WriteLine(updatequery);
                    // A positive ErrID counts as success; zero or a negative value keeps the
                    // procedure's message as a failure.
                    if (paramID > 0)
                    {
                        message.StatusId = 1;
                        message.StatusMessage = paramMsg;
                        LblMsg.Text = paramMsg;
                        // Hangfire evaluates the lambda's argument when Enqueue is called and
                        // stores it with the job, so the institution code is read from the session
                        // now, while a request is still present; the push runs later in the
                        // background.
                        BackgroundJob.Enqueue<ServiceScheduler>(x => x.PushSelectMappedPayerOnline(Convert.ToInt32(Session["InstitutionCode"])));
                    }
                    else
                    {
                        message.StatusId = -1;
                        message.StatusMessage = paramMsg;
                    }
                }
                catch (Exception exception)
                {
                    var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();
                    logger.Fatal("Method:RptMappedPayer_OnItemCommand, Page: ViewAbsorbPayer - thrown an error - " + exception.Message);
                    onError =true;
                }
                // As elsewhere, the redirect sits outside the catch; when it fires, the reconnect
                // and rebind below are not reached.
                if (onError)
                {
                    Response.Redirect("~/Issues");
                }
                DbConnection.CheckConnection();
                // Rebinding returns the edited row to read mode and shows the stored values.
                CheckToRebind();
            }
            else if (e.CommandName == "delete")
            {
                // The clicked row's command argument is the payer's UTIN; it is kept in the
                // session and in HfAgentForDelist so a later delist step can read it.
                DbConnection.OpenConnection();
                var message = new MessageClass();
                var payerUtin   = e.CommandArgument;
                Session["payerUtin"] = payerUtin;
                HfAgentForDelist.Value = payerUtin.ToString();
                try
                {
                    // Looks for any assessment on this UTIN within the institution that is neither
                    // deleted nor reversed; a row means the payer has live assessments.
                    var sqlInstance = "SELECT DISTINCT 1 " +
                                      "FROM dbo.MappedPayer " +
                                      "INNER JOIN dbo.PayerAssessDetails " +
                                      "ON PayerAssessDetails.AgentUTIN = MappedPayer.AgentUTIN " +
                                       "WHERE MappedPayer.AgentUTIN = @AgentUtin " +
                                       "AND MappedPayer.InstitutionCode = '" + Convert.ToInt32(Session["InstitutionCode"]) + "' " +
                                       "AND PayerAssessDetails.IsDeleted = 0 " +
                                       "AND PayerAssessDetails.IsReversed = 0";

                    var cmd = new SqlCommand(sqlInstance, DbConnection.Con);
                    cmd.Parameters.AddWithValue("@AgentUtin", Convert.ToString(payerUtin));
                    var adap = new SqlDataAdapter(cmd);
                    var dt = new DataTable();
                    // Fill runs the query on the shared connection, which is then handed to
                    // CheckConnection before the list is rebound.
                    var sdr = adap.Fill(dt);
                    DbConnection.CheckConnection();
                    CheckToRebind();
                }
                catch (Exception ex)
                {
                    // This branch does not redirect on failure; the error is logged and the page
                    // stays where it is.
                    message.StatusMessage = ex.Message;
                    Console.WriteLine(ex);
                    string strErrMsg = ex.Output();
                    var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();
                    logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, strErrMsg));
                }
            }
        }

       
        //----- WebKits for Updating Payers---//
        [System.Web.Services.WebMethod(true)]
        [System.Web.Script.Services.ScriptMethod]
        public static MessageClass UpadtetUserData(MappedPayerDl cMappedInformation)
        {
            // Page method callable from client script; WebMethod(true) turns on session state,
            // which every session read below relies on.
            var session = HttpContext.Current.Session;
            var client = new HttpServiceWrapper(Global.Configs.ModificationUrl);
            // This read sits outside the try, so a missing StateID throws NullReferenceException
            // straight to the script caller, unlogged.
            var state = session["StateID"].ToString();
            var onError =false;
            var staCode = 0;
            var message = new MessageClass();
            // Only an empty name is rejected here; a null name reaches Trim, throws, and returns
            // StatusId -1 with the exception text.
            if (cMappedInformation.AgentName == "")
            {
                message.StatusId = -1;
                message.StatusMessage = "Record not updated please fill all entries";
                validate("0");
            }
            else
            {
                try
                {
                    var institutionCode = Convert.ToInt32(session["InstitutionCode"]);
                    var minId = Convert.ToInt32(session["MinID"]);
                    var createdBy = Convert.ToString(session["UserName"]);
                    // No connection is attached; StoreProcedureHandler runs the command against
                    // Constants.Conn, and the output parameters are read from the same command
                    // object afterwards.
                    var updateData = new SqlCommand("[UpdateEditedselectedMappedPaya]")
                    {
                        CommandType = CommandType.StoredProcedure
                    };
                    updateData.Parameters.AddWithValue("@AgentName", cMappedInformation.AgentName.Trim());
                    updateData.Parameters.AddWithValue("@Salutation", cMappedInformation.Salutation);
                    updateData.Parameters.AddWithValue("@AgentUtin", cMappedInformation.AgentUtin);
                    updateData.Parameters.AddWithValue("@PhoneNO", cMappedInformation.PhoneNo);
                    updateData.Parameters.AddWithValue("@PresentAddress", cMappedInformation.PresentAddress);
                    updateData.Parameters.AddWithValue("@Email", cMappedInformation.Email);
                    // Unlike the row-edit update, this path also sends the local government ID and
                    // the state as merchant code.
                    updateData.Parameters.AddWithValue("@LgaId", cMappedInformation.LgaId);
                    updateData.Parameters.AddWithValue("@ModifiedBy", createdBy);
                    updateData.Parameters.AddWithValue("@InstitutionCode", institutionCode);
                    updateData.Parameters.AddWithValue("@MerchantCode", Convert.ToString(session["StateID"]));
                    updateData.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                    updateData.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                    updateData.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                    updateData.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                    var updatequery = StoreProcedureHandler.ExecuteSqlCommand(updateData, Constants.Conn);
                    var paramMsg = (string) updateData.Parameters["@ErrMsg"].Value;
                    var paramID = (int) updateData.Parameters["@ErrID"].Value;
                    
                    Console.WriteLine(updatequery);
                    // As in the row-edit path, a positive ErrID from the procedure means the payer
                    // row was updated.
                    if (paramID > 0)
                    {
                        var request = new OrgRegRequest()
                        {
                            AppName = Global.Configs.AppName,
                            MerchantCode = state,
                            PayerType = Global.Configs.Organization,
                            Utin = cMappedInformation.AgentUtin,
                            OrgName = cMappedInformation.AgentName,
                            Payername = cMappedInformation.AgentName,
                            Email = cMappedInformation.Email,
                            Address = cMappedInformation.PresentAddress,
                            ReasonForRequest = cMappedInformation.ReasonForRequest,
                            RequestedBy = createdBy,
                            PhoneNo = cMappedInformation.PhoneNo
                    };
                        message.StatusId = 1;
                        message.StatusMessage = paramMsg;
                       
                        // Runs after the payer update. A non-numeric AgentID throws in
                        // Convert.ToInt64, so the catch reports -1 even though the first procedure
                        // has already executed.
                        UpdateRevenuePayerSetUp(Convert.ToInt64(cMappedInformation.AgentID), cMappedInformation.AgentUtin);
                        // Queued only on success; the institution code is captured at enqueue
                        // time, as in the row-edit path.
                        BackgroundJob.Enqueue<ServiceScheduler>(x => x.PushSelectMappedPayerOnline(Convert.ToInt32(session["InstitutionCode"])));
                        staCode = message.StatusId;
                    }
                    else
                    {
                        message.StatusId = -1;
                        message.StatusMessage = paramMsg;
                    
                        staCode = message.StatusId;

                    }
                }
                catch (Exception exception)
                {
                    message.StatusMessage = exception.Message;
                    message.StatusId = -1;
                    Console.Write(exception.Message);
                    string strErrMsg = exception.Output();
                    var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();
                    logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, strErrMsg));
                    onError =true;
                    staCode = message.StatusId;
                }
            
            }
            // Callers read StatusId as 1 for success and -1 for validation, procedure or exception
            // failure, with StatusMessage carrying the text.
            return message;
        }

       

        /// <summary>
        /// Refreshes the revenue payer setup for one agent after its mapped-payer record changes,
        /// and returns 1 or -1; every path, including the catch, sets staCode to one of those two.
        /// </summary>
        private static int UpdateRevenuePayerSetUp(long agentid, string agentUtin)
        {
            var onError =false;
            var staCode = 0;
            var message = new MessageClass();
           
                try
                {
                    // The session is read inside the try, so a missing or non-numeric institution
                    // code comes back as -1 and is logged, not thrown.
                    var session = HttpContext.Current.Session;
                    var institutionCode = Convert.ToInt32(session["InstitutionCode"]);
                    var minId = Convert.ToInt32(session["MinID"]);
                    var createdBy = Convert.ToString(session["UserName"]);
                    var updateData = new SqlCommand("[UpdateRevenuePayaSetupWithEditedPaya]")
                    {
                        CommandType = CommandType.StoredProcedure
                    };
                    updateData.Parameters.AddWithValue("@AgentID", agentid);
                    updateData.Parameters.AddWithValue("@InstitutionCode", institutionCode);
                    updateData.Parameters.AddWithValue("@AgentUtin",  agentUtin);
                    updateData.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                    updateData.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                    updateData.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                    updateData.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                    // Output parameters hold values only after execution, so the message and ID
                    // are read after this call.
                    var updatequery = StoreProcedureHandler.ExecuteSqlCommand(updateData,Constants.Conn);
                    var paramMsg = (string)updateData.Parameters["@ErrMsg"].Value;
                    var paramID = (int)updateData.Parameters["@ErrID"].Value;
                    Console.WriteLine(updatequery);
                    if (paramID > 0)
                    {
                        message.StatusId = 1;
                        message.StatusMessage = paramMsg;
                        staCode = message.StatusId;
                    }
                    else
                    {
                        message.StatusId = -1;
                        message.StatusMessage = paramMsg;
                        staCode = message.StatusId;
                    }
                }
                catch (Exception exception)
                {
                    message.StatusMessage = exception.Message;
                    message.StatusId = -1;
                    Console.Write(exception.Message);
                    string strErrMsg = exception.Output();
                    var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();
                    logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, strErrMsg));
                    onError =true;
                    staCode = message.StatusId;
                }
            return staCode;
        }

        /// <summary>
        /// Same pattern as UpdateRevenuePayerSetUp, keyed only by UTIN and institution; it returns
        /// 1 on a positive ErrID and -1 otherwise or on any exception.
        /// </summary>
        private static int UpdateRevenuePayerSetUpWithPayerDetails(string agentUtin)
        {
            var onError =false;
            var staCode = 0;
            var message = new MessageClass();

            try
            {
                var session = HttpContext.Current.Session;
                var institutionCode = Convert.ToInt32(session["InstitutionCode"]);
                var minId = Convert.ToInt32(session["MinID"]);
                var createdBy = Convert.ToString(session["UserName"]);
                var updateData = new SqlCommand("[UpdateRevenuePayaSetupWithCentralRegistrationDetails]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                updateData.Parameters.AddWithValue("@InstitutionCode", institutionCode);
                updateData.Parameters.AddWithValue("@AgentUtin", agentUtin);
                updateData.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                updateData.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                updateData.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                updateData.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                // The procedure name shows this variant pulls the central registration details
                // into the revenue setup instead of the edited local ones.
                var updatequery = StoreProcedureHandler.ExecuteSqlCommand(updateData, Constants.Conn);
                var paramMsg = (string)updateData.Parameters["@ErrMsg"].Value;
                var paramID = (int)updateData.Parameters["@ErrID"].Value;
                Console.WriteLine(updatequery);
                if (paramID > 0)
                {
                    message.StatusId = 1;
                    message.StatusMessage = paramMsg;
                    staCode = message.StatusId;
                }
                else
                {
                    message.StatusId = -1;
                    message.StatusMessage = paramMsg;
                    staCode = message.StatusId;
                }
            }
            catch (Exception exception)
            {
                message.StatusMessage = exception.Message;
                message.StatusId = -1;
                Console.Write(exception.Message);
                string strErrMsg = exception.Output();
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, strErrMsg));
                onError = true;
                staCode = message.StatusId;
            }
            return staCode;
        }

        [System.Web.Services.WebMethod(true)]
        [System.Web.Script.Services.ScriptMethod]
        public static MappedPayerDl FetchUserInfo(string MappedPayaID)
        {
            // Opens its own connection for each call, since a static page method cannot use the
            // page's instance fields.
            var constr = ConfigurationManager.ConnectionStrings["conStr"].ConnectionString;
            var con = new SqlConnection(constr);
            SqlCommand cmd;
            var mappedPayer = new MappedPayerDl();
            var session = HttpContext.Current.Session;
            var institutionCode = Convert.ToInt32(session["InstitutionCode"]);
            con.Open();

            var sqlQuery = "SELECT * " +
                           "FROM dbo.MappedPayer " +
                           "WHERE MappedPayer.MappedPayaID = @MappedPayaID AND MappedPayer.InstitutionCode = '" + institutionCode + "'";
            cmd = new SqlCommand(sqlQuery, con);
            // A null ID becomes an empty string, so the query simply matches nothing.
            cmd.Parameters.AddWithValue("@MappedPayaID", MappedPayaID ?? string.Empty);
            var dr = cmd.ExecuteReader();
            // Only the first matching row is read; HasRows then separates a found payer from an
            // empty result.
            dr.Read();
            if (dr.HasRows)
            {
                mappedPayer.Salutation = dr["Salutation"].ToString();
                mappedPayer.AgentName = dr["AgentName"].ToString();
                mappedPayer.AgentUtin = dr["AgentUTIN"].ToString();
                mappedPayer.AgentID = dr["AgentID"].ToString();
                mappedPayer.PresentAddress = dr["PresentAddress"].ToString();
                mappedPayer.PhoneNo = dr["PhoneNO"].ToString();
                mappedPayer.Email = dr["Email"].ToString();
                // The ID and local government columns go through their string form; a NULL LgaID
                // becomes "" and Convert.ToInt32 throws, which reaches the caller since this
                // method has no try.
                mappedPayer.MappedPayerId = Convert.ToInt32(dr["MappedPayaID"].ToString());
                mappedPayer.LgaId = Convert.ToInt32(dr["LgaID"].ToString());
                validate("1");
            }
            else
            {
                validate("0");
            }
            dr.Close();
            con.Close();
            // When no row matched, the caller gets a MappedPayerDl with none of its properties set
            // by this method.
            return mappedPayer;
        }

        [System.Web.Services.WebMethod(true)]
        [System.Web.Script.Services.ScriptMethod]
        public static MessageClass GetPayerDetailsFromRegistrationUpdateLocal(string agentUtin)
        {
            // Two stored procedures in sequence: the first reads the payer's central registration
            // record, the second copies its name, address, email and business type into the local
            // mapped payer.
            var session = HttpContext.Current.Session;
            var onError =false;
            var mappedPayer = new MappedPayerDl();
            var message = new MessageClass();
            var institutionCode = Convert.ToInt32(session["InstitutionCode"]);
            var userName = Convert.ToString(session["UserName"]);
            const string appName = "CMBS";

            try
            {
                var updateData = new SqlCommand("GetPayerDetailsFromRegistration")
                {
                    CommandType = CommandType.StoredProcedure
                };
                updateData.Parameters.AddWithValue("@AgentUtin", agentUtin);
                updateData.Parameters.AddWithValue("@InstitutionCode", institutionCode);
                updateData.Parameters.AddWithValue("@AppName", appName);
                updateData.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                updateData.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                updateData.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                updateData.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                // DbUtils.SqlSelect runs the procedure and returns its result set; the output
                // parameters are read from the command afterwards.
                var tblRegistration = DbUtils.SqlSelect(updateData);
                var paramMsg = (string)updateData.Parameters["@ErrMsg"].Value;
                var paramId = (int)updateData.Parameters["@ErrID"].Value;


                if (paramId > 0)
                {
                    // Assumes at least one row whenever ErrID is positive; an empty table throws
                    // IndexOutOfRangeException, which the catch turns into -1.
                    var drMp = tblRegistration.Rows[0];
                    var reassessment = drMp["RequestForModification"] as bool?;
                    // Each as-cast yields null when the column is DBNull or of another type; a
                    // null name, address or email then fails at Trim and lands in the catch.
                    var orgName = drMp["OrganizationName"] as string;
                    var utin = drMp["TaxAgentTIN"] as string;
                    var presentAddress = drMp["Address"] as string;
                    var emailAddress = drMp["Email"] as string;
                    var businessClassId = drMp["BusinessTypeID"] as string;

                    var createdBy = Convert.ToString(session["UserName"]);
                    var updateDatamp = new SqlCommand("[UpdateMappedPayaWithCentralRegistrationDetails]")
                    {
                        CommandType = CommandType.StoredProcedure
                    };

                    updateDatamp.Parameters.AddWithValue("@AgentName", orgName.Trim());
                    updateDatamp.Parameters.AddWithValue("@AgentUtin", utin);
                    updateDatamp.Parameters.AddWithValue("@PayerAddress", presentAddress.Trim());
                    updateDatamp.Parameters.AddWithValue("@Email", emailAddress.Trim());
                    // Convert.ToInt64 of a null string returns 0, so a missing or non-string
                    // BusinessTypeID is sent as 0, not as an error.
                    updateDatamp.Parameters.AddWithValue("@BusinessClassId", Convert.ToInt64(businessClassId));
                    updateDatamp.Parameters.AddWithValue("@ModifiedBy", createdBy);
                    updateDatamp.Parameters.AddWithValue("@InstitutionCode", institutionCode);
                    updateDatamp.Parameters.AddWithValue("@MerchantCode", Convert.ToString(session["StateID"]));
                    updateDatamp.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                    updateDatamp.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                    updateDatamp.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                    updateDatamp.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                    var updatequery = StoreProcedureHandler.ExecuteSqlCommand(updateDatamp, Constants.Conn);
                    var paramMsg1 = (string)updateDatamp.Parameters["@ErrMsg"].Value;
                    var paramId1 = (int)updateDatamp.Parameters["@ErrID"].Value;
                  
                    if (paramId1 > 0)
                    {
                        message.StatusId = 1;
                        message.StatusMessage = paramMsg1;
                        // The revenue setup refresh and the background push run only after the
                        // local mapped-payer update reported success.
                        UpdateRevenuePayerSetUpWithPayerDetails(utin);
                        BackgroundJob.Enqueue<ServiceScheduler>(x => x.PushSelectMappedPayerOnline(Convert.ToInt32(session["InstitutionCode"])));
                        
                    }
                    else
                    {
                        message.StatusId = -1;
                        message.StatusMessage = paramMsg1;
                    }
                }
                else
                {
                    // When the registration lookup fails, its own message is passed back and no
                    // local update is attempted.
                    message.StatusId = -1;
                    message.StatusMessage = paramMsg;
                }
            }
            catch (Exception exception)
            {
                message.StatusMessage = exception.Message;
                message.StatusId = -1;
                Console.Write(exception.Message);
                string strErrMsg = exception.Output();
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, strErrMsg));
                onError = true;
            }
            return message;
        }


        [System.Web.Services.WebMethod(true)]
        [System.Web.Script.Services.ScriptMethod]
        public static MessageClass GetPayerDetailsLocallyProcess(string agentUtin)
        {
            // The argument is matched against MappedPayer.AgentID. A payer with live assessments
            // gets a reversal request, one without gets deleted locally, and an unknown ID returns
            // -1.
            var mappedPayer = new MappedPayerDl();
            var message = new MessageClass();
            var session = HttpContext.Current.Session;
            var institutionCode = Convert.ToInt32(session["InstitutionCode"]);
            var userName = Convert.ToString(session["UserName"]);
            var payerUtin = agentUtin;
            try
            {

                // Live assessments are those in PayerAssessDetails that are neither deleted nor
                // reversed, joined on the payer's UTIN.
                var sqlInstance = "SELECT DISTINCT MappedPayer.AgentUTIN " +
                                  "FROM dbo.MappedPayer " +
                                  "INNER JOIN dbo.PayerAssessDetails " +
                                  "ON PayerAssessDetails.AgentUTIN = MappedPayer.AgentUTIN " +
                                  "WHERE MappedPayer.AgentID = @AgentId " +
                                  "AND MappedPayer.InstitutionCode = '" + Convert.ToInt32(session["InstitutionCode"]) + "' " +
                                  "AND PayerAssessDetails.IsDeleted = 0 " +
                                  "AND PayerAssessDetails.IsReversed = 0";

                var queryInstance = new SqlCommand(sqlInstance) { CommandType = CommandType.Text };
                queryInstance.Parameters.AddWithValue("@AgentId", Convert.ToString(agentUtin) ?? string.Empty);

                var dataInstan = StoreProcedureHandler.SqlSelect(queryInstance , Constants.Conn);
                if (dataInstan.Rows.Count > 0)
                {
                    // The UTIN found in the first row replaces the incoming ID and is kept in the
                    // session before the reversal is requested.
                    agentUtin = SessionNullChecker.ObjectToString(dataInstan.Rows[0]["AgentUTIN"]);
                    session["payerUtin"] = agentUtin;
                    message = RequestReversalGeneral(agentUtin);

                }
                else
                {
                    // Unlike the first query, this one also requires the mapped payer itself to be
                    // not deleted.
                    var findPayerUtinWithState = "SELECT DISTINCT MappedPayer.AgentUTIN " +
                                                 "FROM dbo.MappedPayer " +
                                                 "WHERE MappedPayer.AgentID = @AgentId " +
                                                 "AND MappedPayer.InstitutionCode = '" + Convert.ToInt32(session["InstitutionCode"]) + "' " +
                                                 "AND MappedPayer.IsDeleted = 0";

                    var queryInstanceWithState = new SqlCommand(findPayerUtinWithState) { CommandType = CommandType.Text };
                    queryInstanceWithState.Parameters.AddWithValue("@AgentId", Convert.ToString(agentUtin) ?? string.Empty);
                    var dtPayer = StoreProcedureHandler.SqlSelect(queryInstanceWithState, Constants.Conn);
                    if (dtPayer.Rows.Count > 0)
                    {
                        agentUtin = SessionNullChecker.ObjectToString(dtPayer.Rows[0]["AgentUTIN"]);
                        // Exceptions from the delete procedure propagate here and are caught
                        // below, since DeleteMappedPayerWithoutAssmt has no try of its own.
                        message = DeleteMappedPayerWithoutAssmt(agentUtin);
                    }
                    else
                    {
                        message.StatusId = -1;
                        message.StatusMessage = "Opps! Unable to find payer; thats unusual please contact the administrator.";
                    }  
                }
            }
            catch (Exception exception)
            {
                message.StatusMessage = exception.Message;
                message.StatusId = -1;
                string strErrMsg = exception.Output();
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, strErrMsg));
            }
            return message;
        }

        [System.Web.Services.WebMethod(true)]
        [System.Web.Script.Services.ScriptMethod]
        public static List<LocalGovtDl> GetLocalGovtList()
        {
            // Fetches the institution's local government list from a remote HTTP endpoint; the
            // institution code is appended to the route.
            var message = new MessageClass();
            try
            {
                var session = HttpContext.Current.Session;
                var lgaList = new List<LocalGovtDl>();
                var client = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var institutionCode = Convert.ToInt32(session["InstitutionCode"]);
                var listLga = client.GetRemoteService<List<LocalGovtDl>>("api/BindLocalGovt/" + institutionCode);
                return listLga;
            }

            catch (Exception exception)
            {
                message.StatusMessage = exception.Message;
                message.StatusId = -1;
                Console.Write(exception.Message);
                string strErrMsg = exception.Output();
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, strErrMsg));
            }
            // Reached only after an exception, so script callers receive null when the remote call
            // fails.
            return null;
        }


        [System.Web.Services.WebMethod]
        public static string validate(string value)
        {
            // Returns "true" only for the exact string "1" and "false" for anything else; a null
            // value throws NullReferenceException.
            return value.Equals("1") ? "true" : "false";
        }

        /// <summary>
        /// Runs the local delete procedure with no try; callers must handle any exception, as
        /// GetPayerDetailsLocallyProcess does.
        /// </summary>
        private static MessageClass DeleteMappedPayerWithoutAssmt(string agentUtin)
        {
            var session = HttpContext.Current.Session;
            var message = new MessageClass();
            
            var institutionCode = Convert.ToInt32(session["InstitutionCode"]);
            var userName = Convert.ToString(session["UserName"]);
            var deleteQuery = new SqlCommand("[DeleteMappedPayerWithoutAssMtLocally]")
            {
                CommandType = CommandType.StoredProcedure
            };
            deleteQuery.Parameters.AddWithValue("@AgentUtin", agentUtin);
            deleteQuery.Parameters.AddWithValue("@InstitutionCode", institutionCode);
            deleteQuery.Parameters.AddWithValue("@ModifiedBy", userName);
            deleteQuery.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
            deleteQuery.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
            deleteQuery.Parameters.Add("@ErrID", SqlDbType.Int, 2);
            deleteQuery.Parameters["@ErrID"].Direction = ParameterDirection.Output;
            var result = StoreProcedureHandler.ExecuteSqlCommand(deleteQuery, Constants.Conn);
            var paramMsg = (string)deleteQuery.Parameters["@ErrMsg"].Value;
            var paramID = (int)deleteQuery.Parameters["@ErrID"].Value;
            // A positive ErrID maps to StatusId 1, anything else to -1, with the procedure's
            // message passed through either way.
            if (paramID > 0)
            {
                message.StatusId = 1;
                message.StatusMessage = paramMsg;
            }
            else
            {
                message.StatusId = -1;
                message.StatusMessage = paramMsg;
            }
            return message;
        }


     
        /// <summary>
        /// Requests a reversal of the payer's assessments under a fixed reversal comment, using the
        /// session institution and user name.
        /// </summary>
        private static MessageClass RequestReversalGeneral(string agentUtin)
        {
            var session = HttpContext.Current.Session;
            var message = new MessageClass();
            var pyerUtin = agentUtin;
            try
            {
                var institutionCode = Convert.ToInt32(session["InstitutionCode"]);
                var createdBy = Convert.ToString(session["UserName"]);
                var updateData = new SqlCommand("[usp_RequestReversalGeneral]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                updateData.Parameters.AddWithValue("@AgentUtin", pyerUtin);
                updateData.Parameters.AddWithValue("@InstitutionCode", institutionCode);
                updateData.Parameters.AddWithValue("@Createdby", createdBy);
                updateData.Parameters.AddWithValue("@ReversalComment", "Harmonized clean up team");
                updateData.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                updateData.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                updateData.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                updateData.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                var updatequery = StoreProcedureHandler.ExecuteSqlCommand(updateData, Constants.Conn);
                var paramMsg = (string) updateData.Parameters["@ErrMsg"].Value;
                var paramID = (int) updateData.Parameters["@ErrID"].Value;
                if (paramID > 0)
                {
                    message.StatusMessage = paramMsg;
                    message.StatusId = 1;
                }
                else
                {
                    message.StatusMessage = paramMsg;
                    message.StatusId = -1;
                }
            }
            catch (Exception exception)
            {
                // The catch sets only StatusMessage, so StatusId keeps whatever value MessageClass
                // starts with.
                message.StatusMessage = exception.Message;
                Console.WriteLine(exception);
                string strErrMsg = exception.Output();
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, strErrMsg));
            }

            return message;
        }


        /// <summary>
        /// Repeats the harmonized-status test from UserLevelId so that, after an edit, cancel or
        /// delete, the same kind of list the user started with is reloaded.
        /// </summary>
        private void CheckToRebind()
        {
            var session = HttpContext.Current.Session;
            var harLevel = Convert.ToString(session["HarmonizedStatus"]);
            var harLevelStats = Global.Configs.HarmonizedStatus;

            if (harLevel == Convert.ToString(harLevelStats))
            {
                // Harmonized users get the ministry-filtered paged list at the CurrentPage held in
                // ViewState.
                BindHarmDataIntoRepeater();
            }
            else
            {
               BindPayer();
            }
        }
        #endregion

        public MessageClass DeleteEditedPayerOnline(string payerUtin)
        {
            var onError =false;
            var message = new MessageClass();
            try
            {
                // Calls the remote delist endpoint, first with a GET and then with a POST of the
                // UTIN; only the POST response decides the result.
                var client = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var remoteResult = client.GetRemoteService<HarmonizedDl>("api/DeleteEditedPayerOnline/" + payerUtin);
                var response = client.PostToRemoteService("api/DeleteEditedPayerOnline/", payerUtin);
                // A non-success HTTP status gives -2. A success whose body is null or not marked
                // successful gives -1, and only a successful body gives 1.
                if (response.IsSuccessStatusCode)
                {
                    // ReadAsAsync(...).Result blocks the request thread until the body is parsed.
                    var messageClass = response.Content.ReadAsAsync<MessageClass>().Result;
                    if (messageClass != null && messageClass.IsSuccessful)
                    {
                        message.StatusMessage = "Payer record delisted successfully";
                        message.StatusId = 1;
                    }
                    else
                    {
                        message.StatusMessage = "Unable to delist payer";
                        message.StatusId = -1;
                    }
                }
                else
                {
                    message.StatusMessage = "Something went wrong, please try again";
                    message.StatusId = -2;
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
                string strErrMsg = exception.Output();
                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();
                logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, strErrMsg));
                onError =true;
            }
            // After an exception the message is returned with neither status field set by this
            // method.
            if (onError)
            {
                Console.WriteLine(onError);
            }
            return message;
        }
        protected void BtnReload_OnClick(object sender, EventArgs e)
        {
            // The redirect ends this response and the browser requests the page anew, so Page_Load
            // runs as a first request and CurrentPage starts at 0.
            BindHarmDataIntoRepeater();
            PlaceHolderPageEngine.Visible = true;
            Response.Redirect("~/ViewAbsorbPayer");
        }

        protected void rptResult_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            var onError =false;
            // Only the "delete" command is handled; the UTIN from the row is stored in the session
            // and HfAgentForDelist before the lookup.
            if (e.CommandName == "delete")
            {
                var message = new MessageClass();
                var payerUtin   = e.CommandArgument;
                Session["payerUtin"] = payerUtin;
                HfAgentForDelist.Value = payerUtin.ToString();
                try
                {
 
                    var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);

                    var storedProcedure = new SqlCommand("[GetMappedPayerWithAsst]")
                    {
                        CommandType = CommandType.StoredProcedure
                    };
                    // The procedure reads the UTIN back from the hidden field just set, so both
                    // hold the same value.
                    storedProcedure.Parameters.AddWithValue("@AgentUtin", HfAgentForDelist.Value);
                    storedProcedure.Parameters.AddWithValue("@InstitutionCode", institutionCode);
                    storedProcedure.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                    storedProcedure.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                    storedProcedure.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                    storedProcedure.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                    // The lookup returns a DataSet; its output parameters are read from the
                    // command after the call, and the table count is read from the result.
                    var tblPayerAssessments = StoreProcedureHandler.SqlSelectDataSet(storedProcedure, Constants.Conn);
                    var paramMsg = (string)storedProcedure.Parameters["@ErrMsg"].Value;
                    var paramID = (int)storedProcedure.Parameters["@ErrID"].Value;

                    var norows = tblPayerAssessments.Tables.Count;
                }
                catch (Exception exception)
                {
                    message.StatusMessage = exception.Message;
                    message.StatusId = -1;
                    Console.Write(exception.Message);
                    string strErrMsg = exception.Output();
                    var logger = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false, batchPostingLimit: 50, schemaName: "dbo").CreateLogger();
                    logger.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, strErrMsg));
                    onError =true;
                }
                // On failure the user is sent to the issues page, as in the other page handlers.
                if (onError)
                {
                    Response.Redirect("~/Issues");
                }
            }
        }

        protected void BtnSearch_OnClick(object sender, EventArgs e)
        {
            // The search text comes from the LblSeacrhString input box, and the filter procedure
            // runs on the shared DbConnection connection.
            var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
            var cmd = new SqlCommand("[usp_FilterMappedPayer]", DbConnection.Con)
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.AddWithValue("@AgentName", LblSeacrhString.Value);
            cmd.Parameters.AddWithValue("@InstitutionCode", institutionCode);
            var dt = DbUtils.SqlSelect(cmd);
            var populationsize = dt.Rows.Count;

            // Same paging steps as the ministry list, so TotalPages again comes from this result
            // before HandlePaging; later pager clicks rebind through BindHarmDataIntoRepeater, not
            // through this search.
            _pgsource.DataSource = dt.DefaultView;
            _pgsource.AllowPaging = true;
            _pgsource.PageSize = _pageSize;
            _pgsource.CurrentPageIndex = CurrentPage;
            ViewState["TotalPages"] = _pgsource.PageCount;

            lblpage.Text = "Page " + (CurrentPage + 1) + " of " + _pgsource.PageCount;

            lbPrevious.Enabled = !_pgsource.IsFirstPage;
            lbNext.Enabled = !_pgsource.IsLastPage;
            lbFirst.Enabled = !_pgsource.IsFirstPage;
            lbLast.Enabled = !_pgsource.IsLastPage;

            PlaceHolderPageEngine.Visible = true;

            rptResult.DataSource = _pgsource;
            rptResult.DataBind();
            RptHarmMappedPayer.Visible = false;
            RptMappedPayer.Visible = false;
            // This handler has no try, so a failing procedure goes to the application's default
            // error handling.
            HandlePaging();
        }

        private void DosearchString()
        {
            // Same search as BtnSearch_OnClick, but paging setup runs only when rows come back.
            var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);

            var cmd = new SqlCommand("[usp_FilterMappedPayer]", DbConnection.Con)
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.AddWithValue("@AgentName", LblSeacrhString.Value);
            cmd.Parameters.AddWithValue("@InstitutionCode", institutionCode);
            var dt = DbUtils.SqlSelect(cmd);
            var populationsize = dt.Rows.Count;

            // With rows, the list is paged exactly as in BtnSearch_OnClick and the search box is
            // emptied afterwards.
            if (dt.Rows.Count > 0)
            {
                _pgsource.DataSource = dt.DefaultView; // Datatable name is dt
                _pgsource.AllowPaging = true;
                _pgsource.PageSize = _pageSize;
                _pgsource.CurrentPageIndex = CurrentPage;
                ViewState["TotalPages"] = _pgsource.PageCount;

                lblpage.Text = "Page " + (CurrentPage + 1) + " of " + _pgsource.PageCount;

                lbPrevious.Enabled = !_pgsource.IsFirstPage;
                lbNext.Enabled = !_pgsource.IsLastPage;
                lbFirst.Enabled = !_pgsource.IsFirstPage;
                lbLast.Enabled = !_pgsource.IsLastPage;

                PlaceHolderPageEngine.Visible = true;
                rptResult.DataSource = _pgsource;
                rptResult.DataBind();
                RptHarmMappedPayer.Visible = false;
                RptMappedPayer.Visible = false;
                HandlePaging();
                LblSeacrhString.Value = string.Empty;
                LblSeacrhString.Value = "";
            }
            else
            {
                // With no rows, the repeater is bound to null so it shows nothing, while
                // TotalPages and the pager keep their earlier state.
                rptResult.DataSource = null;
                rptResult.DataBind();
            }
        }

        protected void rptResult_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Both placeholders come from the template of the item being bound; header and footer
            // items may not contain them.
            var holderControl = (PlaceHolder)e.Item.FindControl("HolderActionContol");
            var phmin = (PlaceHolder) e.Item.FindControl("PhMinName");
            // Overwritten for every item, so after binding it holds the placeholder of the last
            // item bound.
            Session["HolderAction"] = holderControl;
            // Only data rows are toggled: harmonized users see the action buttons and the ministry
            // name column, and everyone else has both hidden.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                var session = HttpContext.Current.Session;
                var harLevel = Convert.ToString(session["HarmonizedStatus"]);
                var harLevelStats = Global.Configs.HarmonizedStatus;

                if (harLevel == Convert.ToString(harLevelStats))
                {

                    holderControl.Visible = true;
                    phmin.Visible = true;
                    return;

                }
                holderControl.Visible = false;
                phmin.Visible = false;
                
            }
        }

        protected void searchinput_OnClick(object sender, EventArgs e)
        {
            // The link button's click runs the search that pages results only when rows are found.
            DosearchString();
        }
    }
}
