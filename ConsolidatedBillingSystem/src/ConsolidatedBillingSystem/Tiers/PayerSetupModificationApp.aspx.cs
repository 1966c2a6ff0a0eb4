/*
 * Drives a page where the signed-in user reviews pending payer setup modifications and approves or
 * disapproves the rows they tick. The first load checks the session institution code, then fills
 * an outer repeater from a service call keyed by the session MinID and UserID. A per-row
 * data-bound handler fills a nested repeater of details from a stored procedure. The approve path
 * sends each ticked row to the approval service and, unless the row is a deletion entry, runs a
 * liability reclassification procedure by payer UTIN; the disapprove path does the same with a
 * required reason. Session keys (MinID, UserID, UserName, CreatedBy, CreatedByID) are the shared
 * state, and any exception is logged through Serilog to a SQL "Logs" table before redirecting to
 * ~/Issues.
 */
#region

using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Serilog;
using ApprovalDetailService = Zaldetor.AppService.Apps.ApprovalDetailService;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

#endregion

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerSetupModificationApp : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip this block, so the click handlers read the repeater rows as they came
            // back with the postback rather than from a fresh bind.
            if (!IsPostBack)
            {
                var institutionCodeValue = Convert.ToString(Session["InstitutionCode"]);
                // An empty or missing institution code means no usable session, so the user is
                // sent away before any data is loaded.
                if (string.IsNullOrEmpty(institutionCodeValue))
                {
                    Response.Redirect("~/AccessDenied");
                    return;
                }

                PayerAssApprovalist();
                // Set after binding, so any message the row handler sets while this first bind
                // runs stays hidden on first load.
                LblMsg.Visible = false;
                
            }


        }


        /// <summary>
        /// Loads the approval list and binds the outer repeater. The filter object carries only
        /// MinId; a missing Session["MinID"] or Session["UserID"] converts to 0 rather than
        /// failing. On any exception it logs and then redirects to ~/Issues. It runs on first load,
        /// after every approve click and after a completed disapprove run.
        /// </summary>
        private void PayerAssApprovalist()
        {
            bool issue = false;
            try
            {
                var agent = new RevenuePayerSetup
                {
                    MinId = Convert.ToInt32(Session["MinID"]),
                
                };

                var service = new RevenuePayerSetupServices();
                var item = service.RevenuePayerSetupModification_ListApproval(agent, Convert.ToInt32(Session["UserID"]));
                rptRevPayerSetUp.DataSource = item;
                rptRevPayerSetUp.DataBind();
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                var error = ex.Output();
                // A new logger is built for each failure and writes at Fatal level, with the
                // request URL, to the "Logs" table on Constants.Conn.
                var logErr = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                logErr.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {error}");
                issue = true;
            }

            // The redirect is made after the catch block, driven by the flag, rather than from
            // inside it.
            if (issue)
            {
                Response.Redirect("~/Issues");
            }
        }


        /// <summary>
        /// Runs once per bound row. Header, footer and separator rows are skipped because only data
        /// rows carry the HiddenAgentID field and the nested details repeater.
        /// </summary>
        protected void rptRevPayerSetUp_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            bool issue = false;
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                try
                {
                    var agentId = (e.Item.FindControl("HiddenAgentID") as HiddenField).Value;
                    var rptItemRevPayerSetUp = (Repeater) e.Item.FindControl("rptRevPayerSetUpDetails");
                    // The label is rewritten on every row and its text is then sent as @MinID, so
                    // the parameter always matches the session value (0 when the session key is
                    // missing).
                    LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();
                    var cmd = new SqlCommand("[usp_RevenuePayerSetupModification_ListByID]")
                    {
                        CommandType = CommandType.StoredProcedure
                    };
                    cmd.Parameters.AddWithValue("@AgentID", agentId);
                    cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
    
                    var listItem = DbUtils.SqlSelect(cmd);
                    Console.WriteLine(listItem);
                    // A row with no detail records sets the page-wide message, so one empty row
                    // shows "No Record Found" even if other rows have details.
                    if (listItem.Rows.Count > 0)
                    {
                        rptItemRevPayerSetUp.DataSource = listItem;
                        rptItemRevPayerSetUp.DataBind();
                    }
                    else
                    {
                        LblMsg.Text = "No Record Found, please try again.";
                        LblMsg.Visible = true;
                    }




                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    var error = ex.Output();
                    var logErr = new LoggerConfiguration()
                        .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                        .CreateLogger();
                    logErr.Fatal(
                        $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {error}");
                    issue = true;
                }

                if (issue)
                {
                    Response.Redirect("~/Issues");
                }
            }
        }


        


        /// <summary>
        /// Approves the ticked rows, then picks a popup from IsSuccessful on the returned result.
        /// The success text comes from Session["responsemessage"], which GetSelectedTrueRecords
        /// sets from the service message of the last row it approved.
        /// </summary>
        protected void Btnapprd_OnClick(object sender, EventArgs e)
        {
            var msg = new MessageClass();
            var message = GetSelectedTrueRecords();
          
            if (message

                    .IsSuccessful)
            {
                // Only the first script registered under this type and key in a request is
                // emitted. When GetSelectedTrueRecords has already registered one, this call adds
                // nothing.
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);


                LblGudMsg.Text = Session["responsemessage"].ToString();
                LblMsg.Visible = true;


            }
            else
            {
                LblMsg.Visible = true;
                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                lblBadMessage.Text = LblMsg.Text;
            }

            // Rebinds after every approve attempt so the list reflects what the service now
            // returns.
            PayerAssApprovalist();
        }

        /// <summary>
        /// All validation, messaging and rebinding for disapproval happen inside
        /// GetSelectedFalseRecords.
        /// </summary>
        protected void Btndisapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedFalseRecords();
        }

        public void SearchReclassifyLiability(string agentUtin)
        {
          var  msg = new MessageClass();
            bool issues = false;
            var moduleIdValue = Convert.ToInt32(Session["MinID"]);
            try
            {
                // When the null checker gives null for the UTIN, the method stops with a prompt
                // before touching the database.
                if (SessionNullChecker.ObjectToString(agentUtin) == null)
                {
                    
                    LblMsg.Text = "Please enter a valid Payer Utin to search";
                    LblMsg.Visible = true;
                    return;
                }
                SqlCommand cmd = new SqlCommand("[usp_ReclassifyLiability]")
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.AddWithValue("@AgentUtin", SessionNullChecker.ObjectToString(agentUtin));
                cmd.Parameters.AddWithValue("@MinID", SessionNullChecker.ObjectToString(moduleIdValue));
               

                // @ErrMsg (varchar 500) and @ErrID (int) are outputs. They can only be read after
                // the command has executed.
                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                
                var result =
                    StoreProcedureHandler.ExecuteSqlCommand(cmd,  Constants.Conn);
                // If the procedure leaves either output unset, its value is DBNull and these casts
                // throw, so the request goes through the catch block to ~/Issues.
                var errorMessage = (string) cmd.Parameters["@ErrMsg"].Value;
                var responseCode = (int) cmd.Parameters["@ErrID"].Value;
                // For example, @ErrID = 1 shows the returned message, while @ErrID = 0 shows
                // "Unable To process your request."
                if (responseCode > 0)
                {
                    msg.StatusMessage = errorMessage;
                    LblMsg.Text = msg.StatusMessage;
                    LblMsg.Visible = true;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                    LblGudMsg.Text = msg.StatusMessage;
                    msg.StatusId = 01;
                    msg.StatusMessage = "Successful Transaction Information";
                   
                }
                else
                {
                    LblMsg.Text = "Unable To process your request.";
                    
                    LblMsg.Visible = true;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                    LblGudMsg.Text = LblMsg.Text.ToString();
                    msg.StatusId = -01;
                    msg.StatusMessage = "Unsuccessful Transaction Information";
                    
                }
            
                
                
            }
    
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            var error = ex.Output();
            var logErr = new LoggerConfiguration()
                .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                .CreateLogger();
            logErr.Fatal(
                $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {error}");
            issues = true;
        }

        if (issues)
        {
            Response.Redirect("~/Issues");
        }
    }
        
        
        


        /// <summary>
        /// Walks the outer repeater and approves each ticked row with its own service call. Each
        /// call is built from the row's hidden fields plus session values. It stops at the first
        /// row the service rejects and returns StatusId -1; rows approved before that one are not
        /// undone here. With no ticked rows it returns StatusId -1 and a selection prompt.
        /// Otherwise it returns StatusId 1 with the last row's service message.
        /// </summary>
        public MessageClass GetSelectedTrueRecords()
        {
            var issue = false;
            var msg = new MessageClass();
            int countChecked = 0;
            try
            {
                foreach (RepeaterItem item in rptRevPayerSetUp.Items)
                {


                    CheckBox check = item.FindControl("cbSelect") as CheckBox;

                    // A row without the checkbox control, or left unticked, is skipped and does
                    // not count toward the selection.
                    if (check != null && check.Checked)
                    {
                        countChecked++;

                        HiddenField hfAgentID = item.FindControl("HiddenAgentID") as HiddenField;
                        string agentId = hfAgentID.Value;
                        
                        HiddenField hfAgentUtin = item.FindControl("HiddenAgentUtin") as HiddenField;
                        string agentUtinId = hfAgentUtin.Value;

                        HiddenField hfRevPayerId = item.FindControl("HiddenRevPayaID") as HiddenField;
                        string revPayerId = hfRevPayerId.Value;

                        HiddenField hfEntryType = item.FindControl("HfEntryType") as HiddenField;
                        string recordStatus = hfEntryType.Value;
                        
                        HiddenField hfRevLocId = item.FindControl("HfRevLocId") as HiddenField;
                        string revLocId = hfRevLocId.Value;

                        // ModuleId comes from the LlbModuleID label and RevLocId from a hidden
                        // field. An empty or non-numeric value in either makes Convert throw,
                        // which leads to ~/Issues.
                        var obj = new ApprovalDetail()
                        {
                            CreatedBy = Convert.ToString(Session["CreatedBy"]),
                            MinId = Convert.ToInt32(Session["MinID"]),
                            RecordApproveId = Convert.ToInt64(agentId),
                            CreatedById = Convert.ToInt32(Session["CreatedByID"]),
                            ApprovalId = Convert.ToInt32(Session["UserID"]),
                            ApprovalBy = Convert.ToString(Session["UserName"]),
                            ModuleId = Convert.ToInt32(LlbModuleID.Text),
                            
                            RecordStatus = Convert.ToString(recordStatus),
                            RevLocId = Convert.ToInt32(revLocId)
                            
                        };

                        var revPayerObj = new RevenuePayerSetup()
                        {
                            RevPayerId = Convert.ToInt64(revPayerId)
                        };

                        var revPayerServe = new ApprovalDetailService();
                        var obbject =
                            revPayerServe.RevenuePayerTrueApprovalModifications(obj, Convert.ToInt64(agentId),revPayerObj);
                        // A null result or a false Status is treated as a rejection and ends the
                        // loop.
                        if (obbject != null && obbject.Status)
                        {
                            LblMsg.Text = obbject.ErrMsg;
                            LblMsg.Visible = true;
                            // Kept in session so Btnapprd can show this text after the method
                            // returns.
                            Session["responsemessage"] = obbject.ErrMsg;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                            LblGudMsg.Text = obbject.ErrMsg;
                            msg.StatusId = 01;
                            msg.StatusMessage = LblGudMsg.Text;

                            // Rows whose entry type is exactly "New Entry For Deletion" skip
                            // reclassification. Every other approved row triggers
                            // usp_ReclassifyLiability for its UTIN. The call runs after msg has
                            // captured the service message, so msg keeps that text even though the
                            // labels are overwritten.
                            if (recordStatus != "New Entry For Deletion")
                            {
                                SearchReclassifyLiability(agentUtinId);
                            }
                           


                        }
                        else
                        {
                            if (obbject != null) LblMsg.Text = obbject.ErrMsg;
                            Session["responsemessage"] = obbject.ErrMsg;
                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            msg.StatusId = -01;
                            msg.StatusMessage = LblGudMsg.Text;
                           
                            return msg;

                        }
                    }



                }


                // Reached only when the loop finishes. A zero count means nothing was ticked, so
                // no service call was made.
                if (countChecked == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    msg.StatusId = -01;
                    msg.StatusMessage = LblGudMsg.Text;
                    return msg;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var error = ex.Output();
                var logErr = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                logErr.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {error}");
                issue = true;
            }

            if (issue)
            {
                Response.Redirect("~/Issues");
            }

            return msg;
        }


        /// <summary>
        /// Disapproves the ticked rows one by one, each needing a non-blank reason in its own
        /// TxtReason box. The reason check runs inside the loop, so rows before a blank-reason row
        /// are already disapproved when it stops. It returns early on a blank reason, a rejected
        /// row or an empty selection; only a full, successful run reaches the rebind at the end.
        /// </summary>
        public void GetSelectedFalseRecords()
        {
            bool issue = false;
            int countChecked = 0;
            try
            {
                foreach (RepeaterItem item in rptRevPayerSetUp.Items)
                {


                    CheckBox check = item.FindControl("cbSelect") as CheckBox;

                    if (check != null && check.Checked)
                    {
                        countChecked++;

                        HiddenField hfAgentID = item.FindControl("HiddenAgentID") as HiddenField;
                        string agentId = hfAgentID.Value;
                        
                        HiddenField hfEntryType = item.FindControl("HfEntryType") as HiddenField;
                        string recordStatus = hfEntryType.Value;
                        HiddenField hfRevPayerId = item.FindControl("HiddenRevPayaID") as HiddenField;
                        string revPayerId = hfRevPayerId.Value;

                        TextBox disReason = item.FindControl("TxtReason") as TextBox;
                        
                        HiddenField hfRevLocId = item.FindControl("HfRevLocId") as HiddenField;
                        string revLocId = hfRevLocId.Value;
                        
                        // Whitespace-only text counts as blank, and the method returns without
                        // rebinding so the typed reasons stay on screen.
                        if (string.IsNullOrWhiteSpace(disReason.Text))
                        {
                            LblMsg.Text = "Please add a reason for disapproving respectively";
                            LblMsg.ForeColor = System.Drawing.Color.Red;
                            LblMsg.Visible = true;
                            return;     
                        }

                        // Unlike the approve path, CreatedById is taken from Session["UserID"].
                        // The typed reason is carried as DisapproveComment.
                        var obj = new ApprovalDetail
                        {
                            CreatedBy = Convert.ToString(Session["CreatedBy"]),
                            MinId = Convert.ToInt32(Session["MinID"]),
                            RecordApproveId = Convert.ToInt64(agentId),
                            CreatedById = Convert.ToInt32(Session["UserID"]),

                            ApprovalId = Convert.ToInt32(Session["UserID"]),
                            ApprovalBy = Convert.ToString(Session["UserName"]),
                            ModuleId = Convert.ToInt32(LlbModuleID.Text),
                            DisapproveComment = disReason.Text,
                            
                            RecordStatus = Convert.ToString(recordStatus),
                            RevLocId = Convert.ToInt32(revLocId)
                        };
                        
                        var revPayerObj = new RevenuePayerSetup()
                        {
                            RevPayerId = Convert.ToInt64(revPayerId)
                        };

                        var revPayerServe = new ApprovalDetailService();
                        var obbject =
                            revPayerServe.RevenuePayerFalseApprovalModifications(obj, Convert.ToInt64(agentId),revPayerObj);
                        // A successful row does not stop the loop, so each later success
                        // overwrites the labels and the last row's message is the one shown.
                        if (obbject != null && obbject.Status)
                        {
                            LblMsg.Text = obbject.ErrMsg;
                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);


                            LblGudMsg.Text = obbject.ErrMsg;
                        }
                        else
                        {
                            if (obbject != null) LblMsg.Text = obbject.ErrMsg;
                            LblMsg.Visible = true;
                            ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                            lblBadMessage.Text = LblMsg.Text;
                            return;
                        }
                    }



                }



                // No ticked rows gives a selection prompt in the failure popup and skips the
                // rebind.
                if (countChecked == 0)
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
                var error = ex.Output();
                var logErr = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn, "Logs")
                    .CreateLogger();
                logErr.Fatal(
                    $"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {error}");
                issue = true;
            }

            if (issue)
            {
                Response.Redirect("~/Issues");
            }

            // Reached only after every ticked row was disapproved, or when nothing failed early,
            // so the list reloads without the processed rows' former state.
            PayerAssApprovalist();
        }
    }
}
