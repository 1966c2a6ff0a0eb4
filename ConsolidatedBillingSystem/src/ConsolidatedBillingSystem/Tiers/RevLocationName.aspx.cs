/*
 * Manages the locations listed under one revenue, scoped to the session's institution code and
 * MinID. Page_Load checks for a logged-in user and fills the revenue drop-down. Choosing a revenue
 * lists its non-deleted locations in the repeater. The repeater's EditRow command loads a row into
 * the edit panel and stores its ID in LblLocalIDds for Btnedit to use; DeleteRow removes a row at
 * once. Adding a location runs through BtnSubPayment, which opens the name panel, and then Save.
 * Results appear in LblMsg and in client popups started by ShowPopupGud or ShowPopupBad, while
 * unexpected exceptions are logged, mailed through a Hangfire job and redirected to ~/Issues.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using Hangfire;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RevLocationName : System.Web.UI.Page
    {
        /// <summary>
        /// BindCreatedRevLocation opens this connection when it is closed and closes it afterwards;
        /// the location query itself runs on its own connection.
        /// </summary>
        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding happens only on the first request, because rebinding the drop-down on a
            // postback would replace its items and lose the revenue the user picked.
            if (!IsPostBack)
            {
                // Convert.ToString turns a missing session value into an empty string, so a
                // missing user name and an empty one both lead to AccessDenied.
                if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
                {
                    Response.Redirect("~/AccessDenied");
                }
                else
                {
                    LblMsg.Visible = false;
                    BindRevenue();
                    // Every add and edit control starts hidden; choosing a revenue in
                    // DdlRevName_SelectedIndexChanged is what shows Btnadd.
                    Btnedit.Visible = false;
                    PlaceHodaLocNamedits.Visible = false;
                    PlaceHoldaLocName.Visible = false;
                    BtnSave.Visible = false;
                    Btnadd.Visible = false;
                }
            }
        }

        /// <summary>
        /// Fills DdlRevName from usp_BindRevCatSubSetup, filtered by the session's institution code
        /// and MinID, showing RevenueName and submitting RevenueID.
        /// </summary>
        private void BindRevenue()
        {
            SqlCommand cmd = new SqlCommand("[usp_BindRevCatSubSetup]")
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
            cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
            var dt = Zaldetor.DataAccess.Utils.MyOwnDbUtility.DbUtils.SqlSelect(cmd);
            DdlRevName.DataSource = dt;
            DdlRevName.DataTextField = "RevenueName";
            DdlRevName.DataValueField = "RevenueID";
            DdlRevName.DataBind();
            // The prompt item is given no value, so its value is its text. int.TryParse then fails
            // on it in BindCreatedRevLocation and Save, and that failure is how "nothing selected"
            // is detected.
            DdlRevName.Items.Insert(0, new ListItem("-- Select Revenue Name --"));
        }

        /// <summary>
        /// Rebinds the repeater with the rows of RevenueLocation for the selected revenue and the
        /// session's institution and MinID that have IsDeleted = 0. Add, edit and delete call it
        /// again after they finish so the list shows the change.
        /// </summary>
        private void BindCreatedRevLocation()
        {
            int revenueId = 0;
            bool result = int.TryParse(DdlRevName.SelectedValue, out revenueId);
            // When the prompt item or any other non-numeric value is selected, a message is shown
            // and the repeater keeps its current rows.
            if (!result)
            {
                LblMsg.Visible = true;
                LblMsg.Text = "Please make a valid selection";
                LblMsg.ForeColor = Color.Red;
                return;
            }

            var constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            if (_con.State == ConnectionState.Closed)
            {
                _con.Open();
            }

            // Here the institution code and MinID go in as integers, while the stored-procedure
            // calls in this class pass them as strings. Convert.ToInt32 turns a missing session
            // value into 0 and throws FormatException on non-numeric text, which this method does
            // not catch.
            string cmdtext = "SELECT * FROM RevenueLocation where RevenueID = @RevenueID AND InstitutionCode = @InstitutionCode AND MinID = @MinID AND RevenueLocation.IsDeleted = 0 ";
            using (SqlConnection conn = new SqlConnection(constr))
            {
                using (SqlCommand cmd = new SqlCommand(cmdtext, conn))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = conn;
                    cmd.Parameters.AddWithValue("@RevenueID", revenueId);
                    cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]));
                    cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]));
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    // SqlDataAdapter.Fill opens the closed connection itself and closes it again
                    // after the fill.
                    sda.Fill(dt);
                    RptRevenueLocation.DataSource = dt;
                    RptRevenueLocation.DataBind();
                }
                conn.Close();
            }
            _con.Close();
        }
        protected void DdlRevName_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindCreatedRevLocation();
            PlaceHoldaLocName.Visible = false;
            txtLocName.Text = string.Empty;
            Btnadd.Visible = true;
        }

        /// <summary>
        /// CommandArgument carries the location ID of the clicked row. The result flag is set only
        /// in the catch blocks, and the redirect happens after the try. Response.Redirect ends the
        /// request by throwing, so calling it inside the try would have the catch log it as an
        /// error.
        /// </summary>
        protected void RptRevenueLocation_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            bool result = false;
            if (e.CommandName == "EditRow")
            {
                try
                {
                    // A non-numeric argument makes Convert.ToInt32 throw; the catch below then
                    // sends the user to ~/Issues.
                    int id = Convert.ToInt32(e.CommandArgument.ToString());
                    if (string.IsNullOrEmpty(id.ToString()))
                    {
                        return;
                    }
                    PlaceHoldaLocName.Visible = true;
                    PlaceHodaLocNamedits.Visible = true;
                    txtLocName.Enabled = false;
                    DdlRevName.Enabled = true;
                    // For an ID of 0 or below, the panels become visible but no row is loaded.
                    if (id > 0)
                    {
                        var cmd = new SqlCommand("[usp_RevenueLocation_Edits]")
                        {
                            CommandType = CommandType.StoredProcedure
                        };
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                        cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                        cmd.Parameters.AddWithValue("@LocationID", id);
                        cmd.Parameters.AddWithValue("@RevenueID", DdlRevName.SelectedValue);
                        var dataSet = DbUtils.SqlSelectDataSet(cmd);
                        // Result set 0 is expected to hold a status row with ResponseCode and
                        // ResponseMsg. Code "0" means the location was found, and result set 1
                        // then holds it. Casting a DBNull or non-string column throws, which ends
                        // in the catch.
                        var responseCode = (string)dataSet.Tables[0].Rows[0]["ResponseCode"];
                        var responseMsg = (string)dataSet.Tables[0].Rows[0]["ResponseMsg"];
                        if (responseCode == "0")
                        {
                            var dt = dataSet.Tables[1];
                            // The current name is shown in txtLocName, which was disabled above,
                            // so it cannot be edited. The new name is typed in txtlocnamedits.
                            // LblLocalIDds keeps the ID across the postback so EditDeleteRecord
                            // can send it with the update.
                            txtLocName.Text = dt.Rows[0]["LocationName"].ToString();
                            LblLocalIDds.Text = dt.Rows[0]["LocationID"].ToString();
                            LblMsg.Text = string.Empty;
                            LblMsg.Visible = false;
                            BtnSave.Visible = false;
                            Btnedit.Visible = true;
                            txtlocnamedits.Visible = true;
                            PlaceHodaLocNamedits.Visible = true;
                            txtlocnamedits.Focus();
                            txtlocnamedits.Text = string.Empty;
                        }
                        else
                        {
                            var mesg = (string)dataSet.Tables[0].Rows[0]["ResponseMsg"];
                            LblMsg.Text = mesg;
                            LblMsg.ForeColor = Color.Red;
                            // Besides the label, an alert with the same message is registered
                            // under the key "UnSuccessful".
                            UnsuccessfulMessage(mesg);
                            LblMsg.Visible = true;
                            txtLocName.Text = string.Empty;
                            BtnSave.Visible = false;
                            Btnedit.Visible = false;
                            PlaceHoldaLocName.Visible = false;
                            PlaceHodaLocNamedits.Visible = false;
                            DdlRevName.Enabled = true;
                            // The list is refreshed so that a row the procedure did not return is
                            // not offered for editing again.
                            BindCreatedRevLocation();
                            txtlocnamedits.Text = string.Empty;
                            txtLocName.Text = string.Empty;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failure path: the exception goes to the console, its message is written to
                    // the error log under Logs/ErrorLog, and a background job is queued to mail
                    // the exception together with the request URL.
                    Console.WriteLine(ex);
                    var errLog = new CreateLogFiles();
                    errLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                    BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, Request.Url.ToString()));
                    result = true;
                }
                DbConnection.CheckConnection();
                if (result)
                {
                    Response.Redirect("~/Issues");
                }
            }
            else if (e.CommandName == "DeleteRow")
            {
                try
                {
                    // Delete runs on the shared DbConnection.Con, which OpenConnection prepares,
                    // rather than through DbUtils.
                    DbConnection.OpenConnection();
                    var cmd = new SqlCommand("[usp_LocationDelete]", DbConnection.Con)
                    {
                        CommandType = CommandType.StoredProcedure
                    };
                    cmd.Parameters.AddWithValue("@LocationID", e.CommandArgument);
                    cmd.Parameters.AddWithValue("@LastModifiedBy", Convert.ToString(Session["UserName"]));
                    cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                    cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                    cmd.Parameters.AddWithValue("@RevenueID", DdlRevName.SelectedValue);
                    cmd.Parameters.AddWithValue("@DateLastmodified", DateTime.Now);
                    // @ErrMsg is an output of up to 500 characters. The procedure's message comes
                    // back in it and is shown in either popup.
                    cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                    cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                    cmd.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                    cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                    // ExecuteNonQuery returns the number of rows affected, and any positive count
                    // counts as success. If the procedure suppresses row counts, it returns -1 and
                    // the failure branch runs even when the row was removed.
                    int index = cmd.ExecuteNonQuery();
                    // A DBNull in @ErrMsg cannot be cast to string; the resulting exception leads
                    // to the ~/Issues redirect.
                    string strresult = (string)cmd.Parameters["@ErrMsg"].Value;
                    if (index > 0)
                    {
                        LblMsg.Text = strresult;
                        LblMsg.Visible = true;
                        LblMsg.ForeColor = Color.Red;

                        txtlocnamedits.Visible = false;
                        BtnSave.Visible = false;
                        DdlRevName.Enabled = true;
                        txtLocName.Enabled = true;
                        txtLocName.Text = string.Empty;
                        BindCreatedRevLocation();
                        txtLocName.Focus();
                        PlaceHodaLocNamedits.Visible = false;
                        // The ShowPopupGud script runs when the page loads in the browser and
                        // displays LblGudMsg, so the label is given the message in the same
                        // request.
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                        LblGudMsg.Text = LblMsg.Text;
                        txtlocnamedits.Text = string.Empty;
                        txtLocName.Text = string.Empty;
                    }
                    else
                    {
                        PlaceHoldaLocName.Visible = false;
                        PlaceHodaLocNamedits.Visible = false;
                        txtlocnamedits.Text = string.Empty;
                        LblLocalIDds.Text = string.Empty;
                        txtLocName.Text = string.Empty;
                        DdlRevName.Enabled = true;
                        Btnedit.Visible = false;

                        // The failure popup shows lblBadMessage, which gets the procedure's
                        // message two lines below.
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                        LblMsg.Text = strresult;
                        lblBadMessage.Text = LblMsg.Text;
                        txtlocnamedits.Text = string.Empty;
                        txtLocName.Text = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    var errLog = new CreateLogFiles();
                    errLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                    BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, Request.Url.ToString()));
                    result = true;
                }
                DbConnection.CheckConnection();
                if (result)
                {
                    Response.Redirect("~/Issues");
                }
            }
        }

        /// <summary>
        /// Renames the location whose ID EditRow stored in LblLocalIDds to the text in
        /// txtlocnamedits, using usp_RevenueLocation_Update; Btnedit_OnClick is its only caller
        /// here.
        /// </summary>
        private void EditDeleteRecord()
        {
            bool result = false;
            // A blank or whitespace-only name is rejected before any database call. Both text
            // boxes are cleared, so the user has to choose EditRow again.
            if (string.IsNullOrWhiteSpace(txtlocnamedits.Text))
            {
                LblMsg.Visible = true;
                LblMsg.Text = "Please enter location name";
                LblMsg.ForeColor = Color.Red;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = LblMsg.Text;
                txtlocnamedits.Focus();
                txtlocnamedits.Text = string.Empty;
                txtLocName.Text = string.Empty;
                return;
            }

            try
            {
                DbConnection.OpenConnection();
                var cmd = new SqlCommand("[usp_RevenueLocation_Update]", DbConnection.Con)
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                // The ID is sent as the label's text, so an edit started without EditRow sends an
                // empty string.
                cmd.Parameters.AddWithValue("@LocationID", LblLocalIDds.Text);
                cmd.Parameters.AddWithValue("@LocationName", txtlocnamedits.Text);

                cmd.Parameters.AddWithValue("@RevenueID", DdlRevName.SelectedValue);
                cmd.Parameters.AddWithValue("@LastModifiedBy", Convert.ToString(Session["UserName"]));
                cmd.Parameters.AddWithValue("@DateLastmodified", DateTime.Now);
                cmd.Parameters.AddWithValue("@Createdby", Convert.ToString(Session["UserName"]));
                cmd.Parameters.AddWithValue("@RevenueName", Convert.ToString(DdlRevName.SelectedItem.Text));
                // A missing UserID becomes 0; non-numeric text throws, and the catch below then
                // handles it.
                cmd.Parameters.AddWithValue("@CreatedbyID", Convert.ToInt32(Session["UserID"]));
                cmd.Parameters.AddWithValue("@MaxAppConstant", Convert.ToString(Session["MaxAppConstant"]));
                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                int index = cmd.ExecuteNonQuery();
                string strresult = (string)cmd.Parameters["@ErrMsg"].Value;
                // The same rule as delete: only a positive affected-row count counts as a
                // successful update.
                if (index > 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.ForeColor = Color.Red;
                    LblMsg.Text = strresult;
                    txtlocnamedits.Text = string.Empty;
                    txtlocnamedits.Visible = false;
                    BtnSave.Visible = false;
                    DdlRevName.Enabled = true;
                    txtLocName.Enabled = true;
                    txtLocName.Text = string.Empty;
                    BindCreatedRevLocation();
                    txtLocName.Focus();
                    txtLocName.Text = string.Empty;
                    PlaceHoldaLocName.Visible = false;
                    PlaceHodaLocNamedits.Visible = false;
                    Btnedit.Visible = false;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                    LblGudMsg.Text = LblMsg.Text;
                    txtlocnamedits.Text = string.Empty;
                    txtLocName.Text = string.Empty;
                }
                else
                {
                    BindCreatedRevLocation();
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    LblMsg.Text = strresult;
                    lblBadMessage.Text = LblMsg.Text;
                    txtLocName.Focus();
                    txtLocName.Text = string.Empty;
                    Btnedit.Visible = true;
                    PlaceHoldaLocName.Visible = false;
                    PlaceHodaLocNamedits.Visible = false;
                    Btnedit.Visible = false;
                    txtlocnamedits.Text = string.Empty;
                    txtLocName.Text = string.Empty;
                }
                // This sits inside the try, so unlike in the repeater handler it is skipped when
                // an exception is thrown.
                DbConnection.CheckConnection();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var errLog = new CreateLogFiles();
                errLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, Request.Url.ToString()));
                result = true;
            }
            if (result)
            {
                Response.Redirect("~/Issues");
            }
        }
        /// <summary>
        /// The edit controls are hidden before the update, and EditDeleteRecord leaves them hidden
        /// on both success and failure.
        /// </summary>
        protected void Btnedit_OnClick(object sender, EventArgs e)
        {
            BtnSave.Visible = false;
            Btnedit.Visible = false;
            txtLocName.Enabled = false;
            PlaceHoldaLocName.Visible = false;
            PlaceHodaLocNamedits.Visible = false;
            EditDeleteRecord();
        }
        /// <summary>
        /// Validates the selected revenue and the typed name, then builds a RevenueLocation from
        /// the trimmed name, the selected revenue and session values, and inserts it through
        /// RevLocationNameServices.RevenueLocation_Insert. A non-null result whose Status is true
        /// counts as success.
        /// </summary>
        private void Save()
        {

            int revenueId = 0;
            bool result = int.TryParse(DdlRevName.SelectedValue, out revenueId);
            if (!result)
            {
                LblMsg.Visible = true;
                LblMsg.Text = "Please select a revenue name";
                LblMsg.ForeColor = Color.Red;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = LblMsg.Text;
                return;
            }

            if (string.IsNullOrWhiteSpace(txtLocName.Text))
            {
                LblMsg.Visible = true;
                LblMsg.Text = "Please enter location name";
                LblMsg.ForeColor = Color.Red;
                txtLocName.Focus();
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = LblMsg.Text;
                return;
            }

            // None of these conversions is guarded: a non-numeric session value throws
            // FormatException out of Save, since this method has no catch.
            var objRevLocation = new RevenueLocation()
            {
                LocationName = txtLocName.Text.Trim(),
                RevenueId = revenueId,
                RevenueName = Convert.ToString(DdlRevName.SelectedItem.Text),
                MinId = Convert.ToInt32(Session["MinID"]),
                MaxApprovedCount = Convert.ToInt32(Session["MaxAppConstant"]),
                InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                Createdby = Convert.ToString(Session["UserName"]),
                CreatedbyId = Convert.ToInt32(Session["UserID"]),
                DateCreated = DateTime.Now
            };

            var obj = new RevLocationNameServices();
            var inserted = obj.RevenueLocation_Insert(objRevLocation);
            // A null result and a result with Status false both go to the failure path below.
            if (inserted != null && inserted.Status)
            {
                txtLocName.Text = string.Empty;
                LblMsg.Text = inserted.ErrMsg;
                LblMsg.ForeColor = Color.Red;
                LblMsg.Visible = true;
                BindCreatedRevLocation();
                txtLocName.Focus();
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                LblGudMsg.Text = LblMsg.Text;
                txtlocnamedits.Text = string.Empty;
                return;
            }

            txtLocName.Text = string.Empty;
            txtlocnamedits.Text = string.Empty;

            // When the service returns null, LblMsg keeps the text it already had, and the failure
            // popup shows that text.
            if (inserted != null)
            {
                LblMsg.Text = inserted.ErrMsg;
            }
            LblMsg.Visible = true;
            BindCreatedRevLocation();
            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
            lblBadMessage.Text = LblMsg.Text;
            txtLocName.Focus();
        }

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Opens the add panel: Save and an empty, enabled name box are shown, and the edit panel
        /// and its button are hidden.
        /// </summary>
        protected void BtnSubPayment_OnClick(object sender, EventArgs e)
        {
            PlaceHoldaLocName.Visible = true;
            Btnedit.Visible = false;
            PlaceHodaLocNamedits.Visible = false;
            BtnSave.Visible = true;
            PlaceHodaLocNamedits.Visible = false;
            txtLocName.Focus();
            txtLocName.EnableViewState = true;
            System.Threading.Thread.Sleep(10);
            txtLocName.Enabled = true;
            txtLocName.Text = string.Empty;
        }
        /// <summary>
        /// JavaScriptStringEncode escapes quotes and line breaks so the message cannot end the
        /// alert's string literal. The title serves as the script key, and ScriptManager registers
        /// a given type and key only once per request.
        /// </summary>
        private void MessageBox(string message, string title = "title")
        {
            System.Web.UI.ScriptManager.RegisterStartupScript(Page, Page.GetType(), title, "alert('" + HttpUtility.JavaScriptStringEncode(message) + "');", true);
        }

        /// <summary>
        /// Shows msg in a browser alert registered under the key "Successful".
        /// </summary>
        public void SuccessfulMessage(string msg)
        {
            string message = msg;
            MessageBox(message, "Successful");
        }

        public void UnsuccessfulMessage(string msg)
        {
            string message = msg;
            MessageBox(message, "UnSuccessful");
        }
    }
}
