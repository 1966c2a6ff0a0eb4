/*
 * Lists assessment records waiting for approval and lets the signed-in user approve or disapprove
 * the checked ones. On the first request it checks the session, then binds up to 50 records from
 * the approval service into the outer repeater. Binding each row runs a stored procedure that
 * fills that row's nested detail repeater and its outstanding-liabilities total. Approving calls
 * the approval service for each checked row; on success it reads the approved detail rows, copies
 * each row's values into Session, and InsertPaymentHustory reads them back to write a ledger
 * entry, so those Session writes must come first. Disapproving needs a reason on every checked
 * row, and failures are logged through Hangfire and redirect to ~/Issues.
 */
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Hangfire;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Configuration;
using System.Web.UI.WebControls;
using Zaldetor.AppService.Apps;
using Zaldetor.DataAccess.Entity;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;




namespace ConsolidatedBillingSystem.Tiers
{
    public partial class AssessNonAnnualPayerAsst : System.Web.UI.Page

    { private readonly SqlConnection _con = new SqlConnection
    (ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

        /// <summary>
        /// Setup runs only on the first request. Button postbacks skip both the session check and
        /// the rebinding, so the handlers read the checked rows already on the page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
                {
                    // Response.Redirect(string) ends the response, so an anonymous request never
                    // reaches the binding in the else branch.
                    Response.Redirect("~/AccessDenied");
                }
                else
                {
                    AssessPayerAppist();
                    LblMsg.Visible = false;
                    // The disapprove button posts back only when the client-side Validate()
                    // returns true.
                    Btndisapprd.OnClientClick = "return Validate();";

                }
            }
        }
        /// <summary>
        /// All cache keys are copied into a list first, and removal starts only after enumeration
        /// has finished, so entries are not removed while the cache enumerator is still walking
        /// them.
        /// </summary>
        public void ClearCacheItems()
        {
            List<string> removalList = new List<string>();
            var cacheEnumerator = Cache.GetEnumerator();
            while (cacheEnumerator.MoveNext())
            {
                removalList.Add(cacheEnumerator.Key.ToString());	//Add the cache items to a List
            }
            for (var i = 0; i < removalList.Count; i++)
            {
                Cache.Remove(removalList[i]);	//Remove the cache items from this list
            }
        }
        /// <summary>
        /// Builds an AssessRepository filter from Session and the module label, and asks the
        /// service for records of type "NonAsst" that this user can approve.
        /// </summary>
        private void AssessPayerAppist()
        {
            // The redirect is deferred until after the try block. Response.Redirect ends the
            // request by throwing, and inside the try that exception would be caught by the
            // general catch.
            var redirect = false;
            try
            {
                //Select an AssSched Here using get list or paging
                var assessRepo = new AssessRepository
                {
                    MinId = Convert.ToInt32(Session["MinID"]),
                    InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]),
                    ModuleId = Convert.ToInt32(LlbModuleID.Text),
                    AssessmentType = "NonAsst",

                };

                var srService = new Zaldetor.AppService.Apps.AssessRepositoryService();
                var myList = srService.AssessRepository_ListApproval(assessRepo,
                    Convert.ToInt32(Session["UserID"]));


                // Only the first 50 records are bound. Any further records are not shown until
                // earlier ones leave the approval list.
                rptAssPayerApp.DataSource = myList.Take(50);
                rptAssPayerApp.DataBind();


            }
            catch (Exception ex)

            {
                Console.WriteLine(ex.Message);
                // Hangfire serialises the call and its arguments and sends the mail later on a
                // worker, so the request does not wait for it.
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, Request.Url.ToString(), ex.Message));
                redirect = true;

            }
            if (redirect)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Runs once for each data row; header and footer items are skipped. The row's hidden
        /// AssReposID drives a stored-procedure query whose rows fill the nested detail repeater.
        /// </summary>
        protected void rptAssPayerApp_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                var id = ((HiddenField)e.Item.FindControl("HiddenAssReposID"))?.Value;
                var dataList = e.Item.FindControl("rptAprvpayerAssDetails") as Repeater;

                // These labels are rewritten for every row and then used as procedure parameters,
                // so a missing Session value is sent as "0".
                lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
                LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();

                var cmd = new SqlCommand("dbo.SelectGeneratedAsstForApproal")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@AssReposID", id);
                cmd.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
                cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                var dataTable = DbUtils.SqlSelect(cmd);

                string json = JsonConvert.SerializeObject(dataTable);
                Console.WriteLine(dataTable);
                // If the nested repeater is not found, the query has already run, but nothing is
                // bound and no message is shown.
                if (dataList == null) return;
                dataList.DataSource = dataTable;
                dataList.DataBind();



                if (dataTable.Rows.Count > 0)
                {
                    // Adds up the decimal column over all returned rows. For example, rows of
                    // 1500.00 and 250.50 give 1750.50, which "N2" shows as 1,750.50 with the
                    // current culture's separators. A DBNull in that column makes Field<decimal>
                    // throw.
                    var unpaid = dataTable.AsEnumerable().Sum(row => row.Field<decimal>("OutStandingLiabilities"));
                    // After DataBind, the nested repeater's last control is its footer item when a
                    // footer template exists; lblunpaid is searched for inside that item's first
                    // child.
                    var label = (Label)dataList.Controls[dataList.Controls.Count - 1].Controls[0].FindControl("lblunpaid");
                    label.Text = unpaid.ToString("N2");
                }
                else
                {
                    // LblMsg is shared by the whole page, so any single row with no detail rows
                    // makes this message visible, even when other rows have data.
                    LblMsg.Text = "No Record Found, please try again.";
                    LblMsg.Visible = true;
                }

            }
        }

        /// <summary>
        /// Approves every checked row in turn; each approval that succeeds also writes ledger
        /// entries through GetPayaAsstDetailsForLedger. The returned message reflects the final
        /// popup state and not the result of each row.
        /// </summary>
        private MessageClass GetSelectedTrueRecords()
        {
            var responseMessage = new MessageClass();
            var redirect = false;
            var count = 0;


            try
            {
                foreach (RepeaterItem item in rptAssPayerApp.Items)
                {
                    var checkBox = (CheckBox)item.FindControl("cbSelect");
                    // Unchecked rows and rows with no checkbox are skipped; count records how many
                    // rows were actually processed.
                    if (checkBox == null || !checkBox.Checked) continue;
                    count++;
                    var hssFieldC = (HiddenField)item.FindControl("HiddenAssReposID");
                    var id = hssFieldC.Value;
                    // Overwritten for each checked row, so after the loop Session["assReposId"]
                    // holds the id of the last checked row.
                    Session["assReposId"] = Convert.ToInt32(id);

                    var taxYearIdField = (HiddenField)item.FindControl("HfTaxYearId");
                    // Convert.ToInt64 and Convert.ToInt32 on these hidden-field strings throw on
                    // empty or non-numeric values, and the catch then redirects to ~/Issues.
                    var taxYear = taxYearIdField.Value;

                    var assYearField = (HiddenField)item.FindControl("HfYear");
                    var assYear = assYearField.Value;

                    var repoRefNoField = (HiddenField)item.FindControl("HfAssReposRefNo");
                    var repoRefNo = repoRefNoField.Value;

                    var createdByField = (HiddenField)item.FindControl("HfCreatedByID");
                    var createdBy = createdByField.Value;
                    Session["assReposId"] = Convert.ToInt32(id);


                    //Create a approval details object and populate it 
                    var approvalDetails = new ApprovalDetail
                    {
                        
                        CreatedBy = Convert.ToString(Session["CreatedBy"]),
                        MinId = Convert.ToInt32(Session["MinID"]),
                        RecordApproveId = Convert.ToInt32(id),
                        CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                        ApprovalId = Convert.ToInt32(Session["UserID"]),
                        ApprovalBy = Convert.ToString(Session["UserName"]),
                        ModuleId = Convert.ToInt32(LlbModuleID.Text),
                        AssReposRefNo = Convert.ToString(repoRefNo),
                        TaxYearID = Convert.ToInt64(taxYear),
                        AssessmentYear = Convert.ToInt32(assYear),
                        Comments = Convert.ToString(Session["disapprovetext"]),
                        ItemStatus = true,
                        UserLevelID = Convert.ToInt32(Session["UserLevelID"]),
                        UserID = Convert.ToInt32(Session["UserID"])
                    };

                    var myrepo = new AssessRepository();
                    var aprrovalDetailService = new ApprovalDetailService();

                    // The service gets the populated ApprovalDetail together with the record id
                    // and an empty AssessRepository. Comments come from Session["disapprovetext"],
                    // not from the row.
                    var mresponse = aprrovalDetailService
                        .AssessPayerApprovalDetails(approvalDetails, Convert.ToInt32(id), myrepo);





                    // A null response and a response with Status false both take the failure
                    // branch.
                    if (mresponse != null && mresponse.Status)
                    {


                        LblMsg.Text = mresponse.ErrMsg;
                        LblMsg.Visible = true;

                        // Show the message in the popup
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);

                        LblGudMsg.Text = mresponse.ErrMsg;
                        // Stored in Session because the final popup text after the loop is read
                        // back from this key.
                        Session["Gudresponsemessage"] = mresponse.ErrMsg;
                        responseMessage.StatusId = 1;
                        responseMessage.StatusMessage = mresponse.ErrMsg;
                        // Replaces responseMessage with the ledger result, so the StatusId and
                        // message set just above do not survive.
                        responseMessage = GetPayaAsstDetailsForLedger(Convert.ToInt32(id));




                    }
                    else
                    {
                        // When the service returns null, LblMsg keeps whatever text it already had
                        // and no failure popup is registered.
                        if (mresponse != null)
                        {
                            LblMsg.Text = mresponse.ErrMsg;
                        }

                        if (mresponse != null)
                        {
                            Session["responsemessage"] = mresponse.ErrMsg;
                            LblMsg.Visible = true;
                            // Show the message in the popup
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);

                            lblBadMessage.Text = mresponse.ErrMsg;
                            responseMessage.StatusId = -1;
                            responseMessage.StatusMessage = mresponse.ErrMsg;

                        }



                    }


                }

                // With nothing checked, it returns at once with an empty message and skips the
                // final success popup.
                if (count == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    // Show the message in the popup
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);

                    lblBadMessage.Text = LblMsg.Text;
                    return responseMessage;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var logFile = new CreateLogFiles();

                logFile.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);

                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail
                (ex, Request.Url.ToString()));
                redirect = true;
            }
            if (redirect)
            {
                Response.Redirect("~/Issues");
            }

            // Show the message in the popup
            responseMessage.StatusId = 1;
            // StatusId is set to 1 and the text comes from Session["Gudresponsemessage"] whatever
            // happened to each row. That key is written only by the success branches, possibly on
            // an earlier request; when it is absent, ToString throws outside the try.
            responseMessage.StatusMessage = Session["Gudresponsemessage"].ToString();
            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);

            LblGudMsg.Text = responseMessage.StatusMessage;


            return responseMessage;


        }



        /// <summary>
        /// Sends the institution code and agent UTIN to UpdateMappedPayerTblOnline. Exceptions are
        /// mailed and not rethrown, so the calling ledger loop carries on with the next row.
        /// </summary>
        private void SelectAndUpdateMappedPayerTblOnline(int instCode, string payerUtin) //added the agent message

        {
            var responseMessage = new Zaldetor.DataAccess.Entity.MessageClass();
            var instCode1 = instCode;
            try
            {
                var cmd = new SqlCommand("[UpdateMappedPayerTblOnline]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@InstitutionCode", instCode1);
                cmd.Parameters.AddWithValue("@AgentUTIN", payerUtin);

                var dataTable = DbUtils.SqlSelect(cmd);
                Console.WriteLine(dataTable);


                var ds = dataTable;

                // The only test of success is whether SqlSelect returned a table; the contents of
                // the table are not checked.
                if (ds != null)
                {
                    responseMessage.StatusId = 1;
                    return;
                }

                responseMessage.StatusId = -1;

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail
                (exception, Request.Url.ToString()));
            }
            finally
            {
                // Closes the page's shared connection field if it is in any state other than
                // Closed.
                if (_con.State != ConnectionState.Closed)
                {
                    _con.Close();
                }
            }



        }






        /// <summary>
        /// Loads the approved assessment rows for one record into the final repeater. For each
        /// bound row it writes a ledger entry and updates the mapped payer table.
        /// </summary>
        private MessageClass GetPayaAsstDetailsForLedger(int assReposId)
        {
            var responseMessage = new MessageClass();

            lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
            LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
            var cmd = new SqlCommand("dbo.SelectApprovedGeneratedAsst")
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.AddWithValue("@AssReposID", assReposId);
            cmd.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
            cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
            // The institution code and MinID are passed as the label text that Session values have
            // just produced, so they go to the procedure as strings.
            var dataTable = DbUtils.SqlSelect(cmd);

            string json = JsonConvert.SerializeObject(dataTable);
            Console.WriteLine(dataTable);
            rptAprvpayerAssDetailsFinal.DataSource = dataTable;
            rptAprvpayerAssDetailsFinal.DataBind();

            // Rows are handled one after another through shared Session keys: each pass overwrites
            // the keys, then calls InsertPaymentHustory, which reads them.
            foreach (RepeaterItem item in rptAprvpayerAssDetailsFinal.Items)
            {
                var hiddenasstRefNo = (HiddenField)item.FindControl("HiddenasstRefNo1");
                var hiddenunpaid = (HiddenField)item.FindControl("Hiddenunpaid1");
                var hiddenlevel = (HiddenField)item.FindControl("Hiddenlevel1");
                var hiddenAgentUtin = (HiddenField)item.FindControl("HiddenAgentUtin1");
                var hiddenRevName = (HiddenField)item.FindControl("HiddenRevName1");

                // These Session keys are the only way the values reach InsertPaymentHustory, so
                // they must be set before that call.
                Session["unpaid"] = hiddenunpaid.Value;
                Session["asstRefNo"] = hiddenasstRefNo.Value;
                Session["level"] = hiddenlevel.Value;
                Session["hiddenAgentUtin"] = hiddenAgentUtin.Value;
                Session["hiddenRevName"] = hiddenRevName.Value;
                // Overwritten on every row, so the caller sees only the last row's result. With no
                // rows, a fresh MessageClass is returned.
                responseMessage = InsertPaymentHustory();
                SelectAndUpdateMappedPayerTblOnline
                    (Convert.ToInt32(lbl_InstitutionCode.Text), hiddenAgentUtin.Value);

            }

            return responseMessage;
        }




        //for currentTable Balance
        private MessageClass InsertPaymentHustory()
        {
            // Builds one ledger debit from the Session keys set by GetPayaAsstDetailsForLedger and
            // shows the good or bad popup depending on whether the procedure returned a table.
            var responseMessage = new MessageClass();
            var redirect = false;
            try
            {

                // The institution code is sent as the merchant code, and MinID is sent as a
                // string.
                var merchantCode = Convert.ToInt32(Session["InstitutionCode"]);
                var customerId = Convert.ToInt32(Session["MinID"]).ToString();

                var cmd = new SqlCommand("[InsertPayaPaymentLedger]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@MerchantCode", merchantCode);
                // Session["hiddenAgentUtin"] must already be set; if it is missing, ToString
                // throws, and the catch redirects to ~/Issues.
                cmd.Parameters.AddWithValue("@AgentUTIN", $"{Session["hiddenAgentUtin"].ToString()}");
                cmd.Parameters.AddWithValue("@MinID", customerId);
                cmd.Parameters.AddWithValue("@AssessmentRefNo", $"{Session["asstRefNo"]}");
                // Combines level and revenue name, so a level of "A" and a revenue name of "B"
                // give the narration "A of B".
                cmd.Parameters.AddWithValue("@Narration", $"{Session["level"]} of {Session["hiddenRevName"].ToString()}");
                // The unpaid amount is sent as the hidden field's string, so SQL Server converts
                // it to the procedure parameter's type.
                cmd.Parameters.AddWithValue("@Debit", $"{Session["unpaid"]}");
                cmd.Parameters.AddWithValue("@CreatedBy", $"{Session["UserName"]}");

                var dataTable = DbUtils.SqlSelect(cmd);

                Console.WriteLine(dataTable);
                var ds = dataTable;

                // A non-null table is taken as success, and nothing is inspected inside it.
                if (ds != null)
                {
                    responseMessage.StatusId = 1;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);

                    lblBadMessage.Text = responseMessage.StatusMessage;
                }
                else
                {

                    responseMessage.StatusId = -1;
                    responseMessage.StatusMessage = "Network error please try again";
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);

                    lblBadMessage.Text = responseMessage.StatusMessage;
                };

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var logFile = new CreateLogFiles();

                logFile.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);

                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, Request.Url.ToString()));
                redirect = true;

            }
            if (redirect)
            {
                Response.Redirect("~/Issues");
            }

            return responseMessage;
        }






        /// <summary>
        /// Runs the approval pass over all checked rows; the returned message is not used here.
        /// </summary>
        protected void Btnapprd_OnClick(object sender, EventArgs e)
        {

            GetSelectedTrueRecords();


        }

        /// <summary>
        /// Disapproves the checked rows in order. It stops at the first row without a reason or the
        /// first failed service call, and rows handled before that point stay disapproved.
        /// </summary>
        private void GetSelectedFalseRecords()
        {
            var redirect = false;
            var count = 0;
            try
            {
                foreach (RepeaterItem item in rptAssPayerApp.Items)
                {
                    var checkBox = (CheckBox)item.FindControl("cbSelect");
                    if (checkBox == null || !checkBox.Checked) continue;
                    count++;
                    var hssFieldC = (HiddenField)item.FindControl("HiddenAssReposID");
                    var id = hssFieldC.Value;
                    Session["assReposId"] = Convert.ToInt32(id);
                    var coment = (TextBox)item.FindControl("TxtReason");

                    // The reason is checked per row, in row order, so rows earlier in the loop
                    // have already been sent to the service when a later row is found to have no
                    // reason.
                    if (string.IsNullOrWhiteSpace(coment.Text))
                    {
                        LblMsg.Text = "Please add a reason for disapproving respectively";
                        LblMsg.ForeColor = System.Drawing.Color.Red;
                        LblMsg.Visible = true;
                        // Show the message in the popup
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);

                        lblBadMessage.Text = LblMsg.Text;
                        return;
                    }



                    // Unlike approval, this path sends the row's own TextBox reason as
                    // DisapproveComment and sets no tax year, assessment year or item status.
                    var approvalDetails = new ApprovalDetail
                    {

                        CreatedBy = Convert.ToString(Session["CreatedBy"]),
                        MinId = Convert.ToInt32(Session["MinID"]),
                        RecordApproveId = Convert.ToInt32(id),
                        CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                        ApprovalId = Convert.ToInt32(Session["UserID"]),
                        ApprovalBy = Convert.ToString(Session["UserName"]),
                        ModuleId = Convert.ToInt32(LlbModuleID.Text),
                        DisapproveComment = coment.Text
                    };

                    var myrepo = new AssessRepository();
                    var aprrovalDetailService = new ApprovalDetailService();

                    var mresponse = aprrovalDetailService
                        .AssessPayerDisApprovalDetails(approvalDetails, Convert.ToInt32(id), myrepo);


                    if (mresponse != null && mresponse.Status)
                    {


                        LblMsg.Text = mresponse.ErrMsg;
                        LblMsg.Visible = true;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);


                        // The success text goes into lblBadMessage here, and also into Session for
                        // the final popup read after the loop.
                        lblBadMessage.Text = mresponse.ErrMsg;
                        Session["Gudresponsemessage"] = mresponse.ErrMsg;


                    }
                    else
                    {

                        if (mresponse != null)
                        {
                            LblMsg.Text = mresponse.ErrMsg;
                        }

                        LblMsg.Visible = true;
                        ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);

                        lblBadMessage.Text = LblMsg.Text;
                        // Returns straight away, so the rows after a failure are not processed and
                        // the final success popup is not shown.
                        return;
                    }

                }

                // With nothing checked, it shows the selection prompt and returns without touching
                // any record.
                if (count == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);

                    lblBadMessage.Text = LblMsg.Text;
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var logFile = new CreateLogFiles();

                logFile.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);

                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail
                (ex, Request.Url.ToString()));
                redirect = true;

            }
            if (redirect)
            {
                Response.Redirect("~/Issues");
            }

            // Show the message in the popup
            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
            // Reached only when every checked row succeeded. It reads the Session text that the
            // last success stored; when that key is missing, ToString throws outside the try.
            LblGudMsg.Text = Session["Gudresponsemessage"].ToString();
        }


        /// <summary>
        /// Starts the disapproval pass; the client-side Validate() has already run before this
        /// postback.
        /// </summary>
        protected void Btndisapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedFalseRecords();
        }

        protected void Btnreset_OnClick(object sender, EventArgs e)
        {
            // Redirecting discards the current checkbox and reason state on this page.
            Response.Redirect("~/PayerApp");
        }
    }
}
