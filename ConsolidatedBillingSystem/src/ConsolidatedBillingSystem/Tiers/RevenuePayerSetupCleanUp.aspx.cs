/*
 * Removes revenue payer setup records for a chosen agency and payer. On first load the agency list
 * is filled from the Ministry table for the session's institution code. Choosing an agency loads
 * its payers and enables the payer list, choosing a payer loads that payer's setup rows into the
 * repeater, and a DeleteRow command on a row runs the delete procedure and shows a good or bad
 * popup. Session supplies the user name and institution code, and the page writes the chosen row
 * id and payer back to it. Each data step logs any exception through Serilog to the Logs table and
 * sends the user to the issues page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using System.Data;
using System.Data.SqlClient;
using ConsolidatedBillingSystem.ErrorLog;
using Serilog;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RevenuePayerSetupCleanUp : System.Web.UI.Page
    {
        /// <summary>
        /// Convert.ToString turns a missing session entry into an empty string, so an absent user
        /// name is treated the same as a blank one and sent to the access denied page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Checked on every request, postbacks included.
            if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }
            // Binding only on the first request lets view state restore the lists on postbacks;
            // rebinding here would reset the agency the user already picked.
            if (!IsPostBack)
            {
                BindMinistry();
                LblMsg.Visible = false;
                // The payer list stays disabled until BindAssPayer finds payers for a chosen
                // agency.
                DdlPayer.Enabled = false;
            }
        }

        private void BindAssPayer()
        {
            bool errorOccur = false;

            try
            {
                SqlCommand sql = new SqlCommand("[usp_BindRevenuePayerByMinId]") { CommandType = CommandType.StoredProcedure };
                // The agency placeholder has value "0", so picking it still calls the procedure,
                // with MinID 0.
                sql.Parameters.AddWithValue("@MinID", Convert.ToInt32(ddlMinId.SelectedValue));
                DataTable dt = StoreProcedureHandler.SqlSelect(sql, Constants.Conn);
                Console.WriteLine(dt);
                // An agency with no payers clears the old payer list and disables it.
                if (dt.Rows.Count > 0)
                {
                    DdlPayer.DataSource = dt;
                    DdlPayer.DataTextField = "AgentName";
                    DdlPayer.DataValueField = "AgentID";
                    DdlPayer.DataBind();
                    // The placeholder is inserted after DataBind so that binding does not replace
                    // it, and it sits at index 0 with value "0".
                    DdlPayer.Items.Insert(0, new ListItem("-- Select Payer Name --", "0"));
                    DdlPayer.Enabled = true;
                }
                else
                {
                    DdlPayer.Items.Clear();
                    DdlPayer.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // A new logger is built for each failure and writes to the Logs table on the
                // application's connection string.
                string emessage = ex.Output(); var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, emessage));
                errorOccur = true;
            }
            // The flag defers the redirect until after the catch block, so the
            // ThreadAbortException that Response.Redirect raises is not caught and logged as a
            // fault.
            if (errorOccur)
            {
                Response.Redirect("~/Issues");
            }
        }

        private void BindMinistry()
        {
            bool errorOccur = false;
            try
            {
                SqlCommand command = new SqlCommand("SELECT MinName, MinID FROM dbo.Ministry WHERE InstitutionCode = @InstitutionCode AND IsDeleted = 0 ORDER BY MinName ASC") { CommandType = CommandType.Text };
                // A missing institution code converts to 0, so the query looks up institution "0".
                // A non-numeric value throws and goes to the catch block.
                command.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                DataTable dt = StoreProcedureHandler.SqlSelect(command, Constants.Conn);
                Console.WriteLine(dt);
                // When no agency matches, the list is left unbound and gets no placeholder.
                if (dt.Rows.Count > 0)
                {
                    ddlMinId.DataSource = dt;
                    ddlMinId.DataTextField = "MinName";
                    ddlMinId.DataValueField = "MinID";
                    ddlMinId.DataBind();
                    ddlMinId.Items.Insert(0, new ListItem("-- Select Agency Name --", "0"));
                }

            }
            catch (Exception ex)
            {
                string emessage = ex.Output(); var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, emessage));
                errorOccur = true;
            }
            if (errorOccur)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Handles repeater row commands. The payer list is disabled for every command, even when
        /// the command is not DeleteRow and the method returns early.
        /// </summary>
        protected void rtpAssedPayerExist_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            DdlPayer.Enabled = false;
            bool errorOccur = false;
            try
            {
                if (e.CommandName != "DeleteRow")
                {
                    return;
                }
                // A non-numeric command argument throws here and ends on the issues page. The
                // parsed id is kept in session before any branch is taken.
                long revPayerId = Convert.ToInt64(e.CommandArgument);
                Session["revPayerId"] = revPayerId;
                // An id of 0 sends the user to the created revenue payer page and deletes nothing.
                if (revPayerId == 0)
                {
                    Response.Redirect("~/CreatedRevenuePayer");
                    return;
                }
                DeleteRecord(revPayerId);
            }
            catch (Exception ex)
            {
                string emessage = ex.Output(); var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, emessage));
                errorOccur = true;
            }
            if (errorOccur)
            {
                Response.Redirect("~/Issues");
            }
        }

        private void DeleteRecord(long revPayerId)
        {
            bool errorOccur = false;
            try
            {
                int insCode = Convert.ToInt32(Session["InstitutionCode"]);
                int minId = Convert.ToInt32(ddlMinId.SelectedValue);


                // The procedure receives the row id and the selected agency id, and it reports its
                // outcome only through the @ErrMsg and @ErrID output parameters.
                SqlCommand sql = new SqlCommand("[usp_DeleteRevenuePayerSetupForCleanUp]") { CommandType = CommandType.StoredProcedure };

                sql.Parameters.Add(new SqlParameter("@RevPayerID", revPayerId));
                sql.Parameters.Add(new SqlParameter("@MinID", minId));
                sql.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500);
                sql.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                sql.Parameters.Add("@ErrID", SqlDbType.Int, 2);
                sql.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                StoreProcedureHandler.ExecuteSqlCommand(sql, Constants.Conn);
                // If the procedure leaves either output NULL, its Value is DBNull and the cast
                // throws, which ends on the issues page.
                string _Message = (string)sql.Parameters["@ErrMsg"].Value;
                int _ErrorStatus = (int)sql.Parameters["@ErrID"].Value;
                // A positive @ErrID counts as success: ErrID 1 shows the good popup with the
                // message in LblGudMsg. An ErrID of 0 or below shows the bad popup and puts the
                // message in lblBadMessage.
                if (_ErrorStatus > 0)
                {
                    string msg = _Message;
                    // The startup script runs in the browser once the page has loaded. Both
                    // branches register it under the key "alert", so only one popup script is
                    // added per response.
                    ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupGud();", true);
                    LblGudMsg.Text = msg;
                    // Both branches save the selected payer value in session under this key.
                    Session["selcetedAssedPayaSession"] = DdlPayer.SelectedValue;
                    return;
                }
                else
                {
                    string msg = _Message;
                    LblGudMsg.Text = msg;
                    ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopupBad();", true);
                    // The bad popup shows the procedure's message.
                    lblBadMessage.Text = msg;
                    Session["selcetedAssedPayaSession"] = DdlPayer.SelectedValue;
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                string emessage = ex.Output(); var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, emessage));
                errorOccur = true;
            }
            if (errorOccur)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Any change of payer reloads the setup rows for the current agency and payer pair.
        /// </summary>
        protected void DdlPayer_SelectedIndexChanged(object sender, EventArgs e)
        {
            DisplayRecord();
        }

        private void DisplayRecord()
        {
            bool errorOccur = false;
            try
            {
         
                SqlCommand sql = new SqlCommand("[usp_SelectRevenuePayerSetupForHarmonizedCleanUp]") { CommandType = CommandType.StoredProcedure };
                sql.Parameters.AddWithValue("@MinID", Convert.ToInt32(ddlMinId.SelectedValue));
                // The payer placeholder has value "0", so picking it queries with AgentID 0.
                sql.Parameters.AddWithValue("@AgentID", Convert.ToInt64(DdlPayer.SelectedValue));


                DataTable dt = StoreProcedureHandler.SqlSelect(sql, Constants.Conn);
                Console.WriteLine(dt);
                if (dt.Rows.Count > 0)
                {
                    // The UTIN label is taken from the first returned row only.
                    ChosenAgentUtin.Text = dt.Rows[0]["AgentUTIN"].ToString();
                    rtpAssedPayerExist.DataSource = dt;
                    rtpAssedPayerExist.DataBind();
                }
                else
                {
                    // Binding a null source clears the rows left from the previous payer.
                    rtpAssedPayerExist.DataSource = null;
                    rtpAssedPayerExist.DataBind();
                    LblMsg.Text = "No Record Found, please try again.";
                    LblMsg.Visible = false;
                }
            }
            catch (Exception ex)
            {
                string emessage = ex.Output(); var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log.Fatal(string.Format("An Exception Error as occurred in an Application Url ({0}) with the following details : - {1}", HttpContext.Current.Request.Url, emessage));
                errorOccur = true;
            }
            if (errorOccur)
            {
                Response.Redirect("~/Issues");
            }
        }

        /// <summary>
        /// Any change of agency rebinds the payer list, and an agency without payers empties it and
        /// disables it.
        /// </summary>
        protected void ddlMinId_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindAssPayer();
        }

        /// <summary>
        /// The button only navigates, and it does not touch the session or the repeater.
        /// </summary>
        protected void BtnTrigger_OnClick(object sender, EventArgs e)
        {
            Response.Redirect("~/CreatedRevenuePayer");
        }
    }
}
