/*
 * Lets a signed-in user link business types to a ministry. On the first request it fills the
 * ministry dropdown. Picking a ministry empties the repeater and loads the business classes.
 * Picking a class fills the repeater with that class's business types. The add button turns the
 * checked repeater rows into a two-column DataTable and sends it, with a Ministry built from both
 * selections and session values, to the ministry service in one bulk call. Session keys UserName
 * and InstitutionCode are read throughout. Failures are written to a log file, mailed, and
 * followed by a redirect.
 */
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Zaldetor.DataAccess.Utils;

namespace ConsolidatedBillingSystem.Tiers
{
    public class MapCategoriesWithMda : System.Web.UI.Page
    {
        /// <summary>
        /// Built when the page object is created, so a missing "conStr" entry makes
        /// ConnectionStrings return null and every request to this page fails before Page_Load.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        public SqlCommand Cmd = new SqlCommand();
        public SqlDataReader Dr;
        public DataTable Dt = new DataTable();
        public DataSet Ds;
        public SqlDataAdapter Sdp = new SqlDataAdapter();

        protected System.Web.UI.WebControls.Button BtnTriggerMsg;
        protected System.Web.UI.WebControls.Label lblBadMessage;
        protected System.Web.UI.WebControls.Label LblGudMsg;
        protected System.Web.UI.WebControls.Label LblMsg;
        protected System.Web.UI.WebControls.Label LblUserName;
        protected System.Web.UI.WebControls.Label LlbModuleID;
        protected System.Web.UI.WebControls.PlaceHolder PlaceHarmForMins;
        protected System.Web.UI.WebControls.DropDownList Ddlmda;
        protected System.Web.UI.WebControls.DropDownList DdlCatName;
        protected System.Web.UI.WebControls.Button BtnAddNew;
        protected System.Web.UI.WebControls.Repeater VwRevenueListRepeater;


        protected void Page_Load(object sender, EventArgs e)
        {
            
            // Binding only on the first request lets view state restore the dropdowns on
            // postbacks; rebinding here would put Ddlmda back on its placeholder before the change
            // handlers read it.
            if (IsPostBack) return;
            // Convert.ToString turns a missing session entry into an empty string, so an absent or
            // empty UserName takes the redirect branch.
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



        /// <summary>
        /// A postback from the business class dropdown reloads the repeater for the new class.
        /// </summary>
        protected void DdlCatName_SelectedIndexChanged(object sender, EventArgs e)
        {

            BindGridViewExist();
            LblMsg.Visible = false;
        }

       
        /// <summary>
        /// Loads the business classes for the session's institution into DdlCatName. When no rows
        /// come back, the dropdown keeps its current items.
        /// </summary>
        private void BindBusinessTypeClass()
        {
            var stopProcess = false;

            try
            {
                var sqlCommand = new SqlCommand("[SelectBusinessTypeClassForMapping]") {CommandType = System.Data.CommandType.StoredProcedure};
                sqlCommand.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));

                var dt = StoreProcedureHandler.SqlSelect(sqlCommand, Constants.Conn);
                Console.WriteLine(dt);
                if (dt.Rows.Count > 0)
                {
                    DdlCatName.DataSource = dt;
                    DdlCatName.DataTextField = "BusinessClassName";
                    DdlCatName.DataValueField = "BusinessClassId";
                    DdlCatName.DataBind();
                    // The placeholder is inserted with its text as its value, which is not
                    // numeric, so the int.TryParse checks in BindGridViewExist and Save treat it
                    // as no selection.
                    DdlCatName.Items.Insert(0, "-- Select Business Class Name --");
                }

            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                var errLog = new ErrorLog.CreateLogFiles();
                errLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                // Hangfire evaluates the call's arguments when the job is enqueued, so the request
                // URL is captured now and the mail is sent later by a background worker.
                Hangfire.BackgroundJob.Enqueue(() => ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(), ex.Message));
                stopProcess = true;
            }
            // The redirect sits outside the try because Response.Redirect ends the request by
            // throwing, and inside the try that throw would land in catch (Exception).
            if (stopProcess)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Fills the ministry dropdown for the session's institution. It has no try/catch, so a
        /// failing query surfaces as an unhandled page error instead of the Issues redirect.
        /// </summary>
        private void BindMinistry()
        {
            var sqlCommand = new SqlCommand("[SelectMinistryForMapRevenue]") { CommandType =System.Data.CommandType.StoredProcedure };
            sqlCommand.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));

            var dt = StoreProcedureHandler.SqlSelect(sqlCommand, Constants.Conn);
            Console.WriteLine(dt);
            if (dt.Rows.Count > 0)
            {
                Ddlmda.DataSource = dt;
                Ddlmda.DataTextField = "MinName";
                Ddlmda.DataValueField = "MinID";
                Ddlmda.DataBind();
                Ddlmda.Items.Insert(0, "-- Select Ministry Name --");
            }
        }

        /// <summary>
        /// Shows the business types of the selected class in the repeater. Each row is expected to
        /// carry the chkRow checkbox and the lblBusinessTypeName and lblBusinessTypeId labels that
        /// Save reads back.
        /// </summary>
        private void BindGridViewExist()
        {
            //Check if a Selection has been made from the dropdown
            var isNum = int.TryParse(DdlCatName.SelectedValue, out _);

            // With the placeholder selected, the repeater is left unchanged and LblMsg is shown
            // with whatever text it currently holds.
            if (!isNum)
            {
                LblMsg.Visible = true;
                return;
            }

            var stopProcess = false;

            try
            {
                var sqlCommand = new SqlCommand("[SelectBusinessTypeDetails]") { CommandType = System.Data.CommandType.StoredProcedure};
                sqlCommand.Parameters.AddWithValue("@BusinessClassId", Convert.ToInt32(DdlCatName.SelectedValue));

                // Only the first table of the returned DataSet is used; a result with no tables
                // throws on Tables[0] and takes the catch path.
                var dt = StoreProcedureHandler.SqlSelectDataSet(sqlCommand, Constants.Conn);
                Console.WriteLine(dt);
                // An empty result clears the repeater.
                if (dt.Tables[0].Rows.Count > 0)
                {
                    VwRevenueListRepeater.DataSource = dt.Tables[0];
                    VwRevenueListRepeater.DataBind();
                }
                else
                {
                    VwRevenueListRepeater.DataSource = null;
                    VwRevenueListRepeater.DataBind();
                }

            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                var errLog = new ErrorLog.CreateLogFiles();
                errLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                Hangfire.BackgroundJob.Enqueue(() => ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(), ex.Message));
                stopProcess = true;
            }
            if (stopProcess)
            {
                Response.Redirect("~/Issues");
            }

        }

        protected void BtnAddNew_OnClick(object sender, EventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Validates both selections, then gathers the checked repeater rows and posts them in one
        /// bulk insert, reporting the outcome in labels and a client popup.
        /// </summary>
        private void Save()
        {
            var stopProcess = false;

            try
            {
                //Check if a Selection has been made from the dropdown
                if (string.IsNullOrWhiteSpace(DdlCatName.SelectedValue) || DdlCatName.SelectedItem == null 
                    || string.IsNullOrWhiteSpace(Ddlmda.SelectedValue) || Ddlmda.SelectedItem == null)
                {
                    LblMsg.Text = "Please ensure you've make all necessaries selection";
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    LblMsg.Visible = true;
                    return;
                }
                //Check if a Selection has been made from the dropdown
                var isNumCat = int.TryParse(DdlCatName.SelectedValue, out _);

                if (!isNumCat)
                {
                    LblMsg.Visible = true;
                    return;
                }

                //Check if a Selection has been made from the dropdown
                var isNumMda = int.TryParse(Ddlmda.SelectedValue, out _);

                if (!isNumMda)
                {
                    LblMsg.Visible = true;
                    return;
                }

                //Create a Ministry object for the category mapping
                var mda = new Ministry
                {
                    BusinessClassName = Convert.ToString(DdlCatName.SelectedItem.Text.Trim().ToUpper()),
                    BusinessClassId = Convert.ToInt32(DdlCatName.SelectedValue),

                    Createdby = Convert.ToString(Session["UserName"]),
                    MinId = Convert.ToInt32(Ddlmda.SelectedValue),
                    MinName = Ddlmda.SelectedItem.Text.Trim().ToUpper(),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"])
                };

                // The property builds a new, empty table on every access, so rows from earlier
                // saves never carry over.
                var categoryDetailsMapTable = GetCategoryDetailsMapTable;

                // Walks the repeater rows in display order. For example, with rows 0–3 and rows 1
                // and 3 checked, the table gets two rows carrying those rows' type ids and names.
                for (int i = 0; i < VwRevenueListRepeater.Items.Count; i++)
                {
                    var box = (System.Web.UI.WebControls.CheckBox)VwRevenueListRepeater.Items[i].FindControl("chkRow");

                    if (!box.Checked) continue;

                    var lblMsg = (System.Web.UI.WebControls.Label)VwRevenueListRepeater.Items[i].FindControl("lblBusinessTypeName");
                    var businessTypeName = Convert.ToString(lblMsg.Text);

                    var lblId = (System.Web.UI.WebControls.Label)VwRevenueListRepeater.Items[i].FindControl("lblBusinessTypeId");
                    // Label text that is not an integer throws FormatException here, which goes to
                    // the catch and the Issues redirect.
                    int businessTypeId = Convert.ToInt32(lblId.Text);

                    DataRow drCatDetailsMaptable = categoryDetailsMapTable.NewRow();

                    drCatDetailsMaptable["BusinessTypeId"] = businessTypeId;
                    drCatDetailsMaptable["BusinessTypeName"] = businessTypeName;

                    categoryDetailsMapTable.Rows.Add(drCatDetailsMaptable);
                }
               

                //Save the category mapping through the Ministry service
                var ministryService = new MinistryService();
                // The table is sent even when no row was checked, in which case it has zero rows.
                var postedMda = ministryService.CategoryDetailsMap_InsertBulk(mda, categoryDetailsMapTable);

                // Success is signalled only by a non-null result whose Status is true; the
                // service's ErrMsg is shown as the message in both outcomes.
                if (postedMda != null && postedMda.Status)
                {
                    LblMsg.Text = postedMda.ErrMsg;
                    LblMsg.Visible = true;
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    // After a successful save, the business classes are reloaded and the repeater
                    // is emptied, so the types just mapped are no longer listed for re-checking.
                    BindBusinessTypeClass();
                    // Registers a startup call to the client function ShowPopupGud; LblGudMsg
                    // receives the same text as LblMsg so the popup can show it.
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();",true);
                    LblGudMsg.Text = LblMsg.Text;
                    VwRevenueListRepeater.DataSource = null;
                    VwRevenueListRepeater.DataBind();

                }
                else
                {
                    // A null result shows no popup and keeps LblMsg's previous text, only making
                    // it visible and red.
                    if (postedMda != null)
                    {
                        LblMsg.Text = postedMda.ErrMsg;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        lblBadMessage.Text = LblMsg.Text;
                    }

                    LblMsg.Visible = true;
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    BindMinistry();
                    return;
                }
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var errLog = new ErrorLog.CreateLogFiles();
                errLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                // This path sends the error mail synchronously inside the request, unlike the
                // Hangfire-queued mail in the bind methods.
                ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString());
                stopProcess = true;

            }
            if (stopProcess)
            {
                Response.Redirect("~/Issues");
            }

        }

        /// <summary>
        /// Defines the table shape handed to CategoryDetailsMap_InsertBulk: an int BusinessTypeId
        /// and a string BusinessTypeName, in that order.
        /// </summary>
        private DataTable GetCategoryDetailsMapTable
        {
            get
            {
                var categoryDetailsMapTable = new DataTable
                {
                    TableName = "CategoryDetailsMapTable"
                };

                categoryDetailsMapTable.Columns.Add(new DataColumn("BusinessTypeId", typeof(int)));
                categoryDetailsMapTable.Columns.Add(new DataColumn("BusinessTypeName", typeof(string)));

                return categoryDetailsMapTable;
            }
        }


        /// <summary>
        /// Emptying the repeater first means rows checked under the previous ministry cannot be
        /// posted with the new one. The class list is queried by InstitutionCode only, so it does
        /// not vary with the chosen ministry.
        /// </summary>
        protected void Ddlmda_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            VwRevenueListRepeater.DataSource = null;
            VwRevenueListRepeater.DataBind();
            BindBusinessTypeClass();
        }


        /// <summary>
        /// Runs the same selection checks as Save, then posts checked rows as RevenueId/MinId pairs
        /// through RevParentChildMap_InsertBulk. The class dropdown's value goes into RevParMapId,
        /// and the creator comes from the session's UserID.
        /// </summary>
        public void GetSelectedRecords()
        {
            //Check if a Selection has been made from the dropdown
            if (string.IsNullOrWhiteSpace(DdlCatName.SelectedValue) || DdlCatName.SelectedItem == null
                || string.IsNullOrWhiteSpace(Ddlmda.SelectedValue) || Ddlmda.SelectedItem == null)
            {
                LblMsg.Text = "Please ensure you've make all necessaries selection";
                LblMsg.ForeColor = System.Drawing.Color.Red;
                LblMsg.Visible = true;
                return;
            }
            //Check if a Selection has been made from the dropdown
            var isNumCat = int.TryParse(DdlCatName.SelectedValue, out _);

            if (!isNumCat)
            {
                LblMsg.Visible = true;
                return;
            }

            //Check if a Selection has been made from the dropdown
            var isNumMda = int.TryParse(Ddlmda.SelectedValue, out _);

            if (!isNumMda)
            {
                LblMsg.Visible = true;
                return;
            }

            var ministry = new Ministry
            {
                MinId = Convert.ToInt32(Ddlmda.SelectedValue),
                RevParMapId = Convert.ToInt32(DdlCatName.SelectedValue),
                CreatedbyId = Convert.ToInt32(Session["UserID"])

            };
            // Counts checked rows. It is only inspected after the service call, so a post with
            // zero rows still reaches the service.
            var revListCnt = 0;
            try
            {
                var categoryDetailsMapTable = new DataTable();
                categoryDetailsMapTable.Columns.Add(new DataColumn("RevenueId", typeof(int)));
                categoryDetailsMapTable.Columns.Add(new DataColumn("MinId", typeof(int)));

                foreach (var item in VwRevenueListRepeater.Items)
                {
                    var box = (System.Web.UI.WebControls.CheckBox)((System.Web.UI.WebControls.RepeaterItem)item).FindControl("chkRow");

                    // Rows without a chkRow control are skipped instead of failing.
                    if (box != null && box.Checked)
                    {
                        revListCnt++;
                        var lbl = (System.Web.UI.WebControls.Label)((System.Web.UI.WebControls.RepeaterItem)item).FindControl("lblRevenueId");
                        var revenueId = Convert.ToInt32(lbl.Text);

                        var lblMinId = (System.Web.UI.WebControls.Label)((System.Web.UI.WebControls.RepeaterItem)item).FindControl("lblMinID");
                        var minId = Convert.ToInt32(lblMinId.Text);

                        DataRow drCatDetailsMapTable = categoryDetailsMapTable.NewRow();

                        drCatDetailsMapTable["RevenueId"] = revenueId;
                        drCatDetailsMapTable["MinId"] = minId;

                        categoryDetailsMapTable.Rows.Add(drCatDetailsMapTable);
                    }
                }
                    //Save the parent-child mapping through the Ministry service
                    var ministryService = new MinistryService();
                    // The table has no name and carries RevenueId and MinId columns, read from
                    // each checked row's lblRevenueId and lblMinID labels.
                    var postedMda = ministryService.RevParentChildMap_InsertBulk(ministry, categoryDetailsMapTable);

                    if (postedMda != null && postedMda.Status)
                    {
                        // On success the add button is disabled, so the same selection cannot be
                        // posted again from this rendered page.
                        BtnAddNew.Enabled = false;
                        LblMsg.Text = postedMda.ErrMsg;
                    }
                    else
                    {
                        if (postedMda != null)
                            LblMsg.Text = postedMda.ErrMsg;

                        LblMsg.Visible = true;
                        LblMsg.ForeColor = System.Drawing.Color.Red;
                        // On failure all three bindings are refreshed. Because each of them resets
                        // its list, the user's checkbox choices are lost.
                        BindBusinessTypeClass();
                        BindMinistry();
                        BindGridViewExist();
                        return;
                    }
                // Reached only if the service call succeeded.
                if (revListCnt == 0)
                {
                    // If nothing was checked, the success message from the service is replaced
                    // with a selection prompt.
                    LblMsg.Visible = true;
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    LblMsg.Text = "Please make a valid selection.";
                    return;
                }
                BindBusinessTypeClass();
                LblMsg.ForeColor = System.Drawing.Color.Red;
                LblMsg.Visible = true;

            }
            catch (Exception ex)
            {
                // Unlike the other error paths, this one writes no log file and redirects to
                // ErrorPage.aspx relative to the current folder. The redirect is inside the catch,
                // so its abort is not caught again here.
                Hangfire.BackgroundJob.Enqueue(() => ErrorLog.ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(), ex.Message));
                Response.Redirect("ErrorPage.aspx");
            }
        }
    }
}
