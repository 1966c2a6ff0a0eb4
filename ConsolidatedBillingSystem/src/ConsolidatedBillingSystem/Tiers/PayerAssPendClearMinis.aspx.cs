/*
 * Shows, for the payer held in session as asspayaUTIN, the expected ministry assessments and marks
 * each one as found or missing for the tax year held in session as selectedyr. On first load the
 * page checks the session, picks a panel by user level and calls Confirmvalue. Confirmvalue runs
 * ExpectedAsstMinisDetails to fill the repeater, then AvailAsstMinisDetails to check each bound
 * row. The two query methods share one connection field and one adapter field, so they run one
 * after the other. Errors on the load path are logged to a Logs table through Serilog and send the
 * user to ~/Issues.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using ConsolidatedBillingSystem.Serivces;
using Serilog;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.ErrorLog;
using Hangfire;
using System.Linq.Expressions;
using Zaldetor.DataAccess.Entity;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerAsstPendClearMinis : System.Web.UI.Page
    {
        
        public SqlDataReader Dr;
        public DataSet Ds;
        /// <summary>
        /// One connection per page instance, shared by both query methods. Each method opens it
        /// only when it is closed and closes it in finally, so the next method finds it closed
        /// again.
        /// </summary>
        SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        public DataTable Dt = new DataTable();
        /// <summary>
        /// Shared adapter. Each query sets SelectCommand before calling Fill, so it always runs the
        /// command that was set just before.
        /// </summary>
        public SqlDataAdapter Sdp = new SqlDataAdapter();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request runs the lookups; postbacks skip them.
            if (!IsPostBack)
            {
                // Convert.ToString turns a missing session value into an empty string, so a
                // missing UTIN and an empty UTIN both send the user back to Default.aspx.
                if (string.IsNullOrEmpty(Convert.ToString(Session["asspayaUTIN"])))
                {
                    Response.Redirect("Default.aspx");
                    return;
                }
                
               
                
                UserLevelId();
            }
        }

       
       
       
       
        
        
        /// <summary>
        /// AvailAsstMinisDetails walks the rows that ExpectedAsstMinisDetails bound, so it runs
        /// only after that call and only when its result reports IsSuccessful.
        /// AvailAsstMinisDetails has no catch of its own, so its exceptions land here, are logged
        /// and lead to the Issues redirect.
        /// </summary>
        private MessageClass Confirmvalue()
        {
            var errorHasOccured = false;
            var messageClass = new MessageClass();


           try
               {
                  
                messageClass = ExpectedAsstMinisDetails();
               
                if (messageClass.IsSuccessful)
                {
                    
                     messageClass = AvailAsstMinisDetails();
                     messageClass.StatusId = 1;
                  }
            else
            {
                // ExpectedAsstMinisDetails has already shown its own no-records label; this sets
                // the page-level message as well.
                messageClass.StatusMessage = "Record can't be found";
                LblMsg.Text = messageClass.StatusMessage;
                messageClass.StatusId = -1;
            }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn,"Logs").CreateLogger();
                log.Fatal("Method: Confirmvalue, Page:PayerAsstPendClearMinis thrown an error - " + ex.Message);
                errorHasOccured = true;
                messageClass.StatusId = -1;
            }


            if (errorHasOccured)
            {
                // The redirect comes after the catch, so the log entry is written before
                // Response.Redirect ends the response.
                Response.Redirect("~/Issues");
            }

            return messageClass;
        }


        /// <summary>
        /// Loads the expected ministry assessments for the session's institution code and UTIN and
        /// binds them to VwExpectedMinsAsst. It also shows the agent name from the first row.
        /// StatusId is 1 when at least one row came back, and -1 when no rows came back or an error
        /// occurred.
        /// </summary>
        protected MessageClass ExpectedAsstMinisDetails()
        {
            var errorHasOccured = false;
            var messageClass = new MessageClass();
            
            // Convert.ToInt32 gives 0 for a missing session value, so the procedure is then called
            // with institution 0 instead of failing here.
            var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
            var agentutin = Convert.ToString(Session["asspayaUTIN"]);
            try
            {
                var dtls = new System.Data.DataTable();
                if (_con.State == System.Data.ConnectionState.Closed)
                {
                    _con.Open();
                }


                SqlCommand com = new SqlCommand("[usp_PayerExpectedAsstMinsDetails]", _con);
                com.CommandType = CommandType.StoredProcedure;

                com.Parameters.Add(new SqlParameter("@InstitutionCode", institutionCode));
                com.Parameters.Add(new SqlParameter("@AgentUTIN", agentutin));
                

                com.Connection = _con;
                Sdp.SelectCommand = com;
                // Fill returns the number of rows added, which drives the branch below. The
                // adapter leaves the already open connection open.
                var result = Sdp.Fill(dtls);
                // The first row is read only when rows exist; with 0 rows agentname stays null and
                // the branch that uses it is skipped.
                var agentname = result > 0 ? dtls.Rows[0]["AgentName"] : null;
                com.Dispose();



                if (result > 0)
                {
                    VwExpectedMinsAsst.DataSource = dtls;
                    VwExpectedMinsAsst.DataBind();
                    Lbldbagentname.Text = agentname.ToString();

                 
                    LblMsg.Visible = false;
                    
                    messageClass.StatusId = 1;

                    // The row count is kept in session as Expectedresult, for example 4 when four
                    // expected ministries came back.
                    Session["Expectedresult"] = result;
                }
                else
                {
                    
                    LblMsgExpected.Visible=true;
                    LblMsgExpected.Text = "No available records";

                    // Binding null clears any rows left from an earlier bind.
                    VwExpectedMinsAsst.DataSource = null;
                    VwExpectedMinsAsst.DataBind();
                    messageClass.StatusId = -1;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var errorLog = new ErrorLog.CreateLogFiles();
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn,"Logs").CreateLogger();
                log.Fatal("Method: ExpectedAsstMinisDetails, Page:PayerAsstPendClearMinis thrown an error - " + ex.Message);
                errorHasOccured = true;
                messageClass.StatusId = -1;
            }
            finally
            {

                // Closing here lets AvailAsstMinisDetails reopen the shared connection.
                if (_con.State == System.Data.ConnectionState.Open)
                {
                    _con.Close();
                }
            }

            if (errorHasOccured)
            {
                Response.Redirect("~/Issues");
            }
            return messageClass;
        }




        protected MessageClass AvailAsstMinisDetails()
        {
           var messageClass = new MessageClass();
            
            try
            {
             foreach (RepeaterItem item in VwExpectedMinsAsst.Items)
         {
            var ExAsstMinsID = (Label)item.FindControl("lblExAsstMinsID");
             // This is overwritten on each pass, so after the loop the session holds the last
             // row's ministry id.
             Session["lblExAsstMinsId"] = ExAsstMinsID.Text;
            var institutionCode = Convert.ToInt32(Session["InstitutionCode"]);
             var agentutin = Convert.ToString(Session["asspayaUTIN"]);
           
                var dtls = new System.Data.DataTable();
                // The connection is opened on the first row and stays open for the rest of the
                // loop until the finally block closes it.
                if (_con.State == System.Data.ConnectionState.Closed)
                {
                    _con.Open();
                }


                SqlCommand com = new SqlCommand("[usp_PayerAsstAvalMinsDetails]", _con);
                com.CommandType = CommandType.StoredProcedure;

                com.Parameters.Add(new SqlParameter("@InstitutionCode", institutionCode));
                com.Parameters.Add(new SqlParameter("@AgentUTIN", agentutin));
                com.Parameters.Add(new SqlParameter("@TaxYear",Convert.ToString(Session["selectedyr"])));
                com.Parameters.Add(new SqlParameter("@MinID", ExAsstMinsID.Text));
               

                com.Connection = _con;
                Sdp.SelectCommand = com;
                var result = Sdp.Fill(dtls);
                com.Dispose();
               
                if (result > 0)
                {
                    
                    var lblGudStatus =(Label)item.FindControl("lblGudStatus");
                    var lblFailStatus =(Label)item.FindControl("lblFailStatus");
                    lblFailStatus.Visible = false;
                    lblGudStatus.Visible = false;
               
                    lblFailStatus.Visible = false;
                    lblGudStatus.Visible = true;

                     messageClass.StatusId = 1;
                    
                }
                else
                {
                    var lblGudStatus =(Label)item.FindControl("lblGudStatus");
                    var lblFailStatus =(Label)item.FindControl("lblFailStatus");
                    lblFailStatus.Visible = false;
                    lblGudStatus.Visible = false;
                    lblFailStatus.Visible = true;
                    lblGudStatus.Visible = false;
                    messageClass.StatusId = -1;
                }
         }
            }
            finally
            {
                // No catch here; finally still closes the connection before an exception
                // propagates to Confirmvalue.
                if (_con.State == System.Data.ConnectionState.Open)
                {
                    _con.Close();
                }
            }
            
            return messageClass;
        }
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        
        /// <summary>
        /// Stores the clicked row's command argument as the payer UTIN, but only for ViewDetails
        /// commands. It then redirects to ~/PendingAsstDetails for any command. On error it goes to
        /// ~/Issues, and because Response.Redirect ends the response, the second redirect is not
        /// reached.
        /// </summary>
        protected void VwavailMinsAsst_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            var errorHasOccured = false;

            var asspayaUTIN = Convert.ToString(e.CommandArgument);
            try
            {
                if (e.CommandName.Equals("ViewDetails"))
                {
                  Session["asspayaUTIN"] = asspayaUTIN;
                  
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn,"Logs").CreateLogger();
                log.Fatal("Method: VwavailMinsAsst_OnItemCommand, Page:PayerAsstPendClearMinis thrown an error - " + ex.Message);
                errorHasOccured = true;
            }


            if (errorHasOccured)
            {
                Response.Redirect("~/Issues");
            }
                Response.Redirect("~/PendingAsstDetails");
        }

        /// <summary>
        /// Redirects to ~/PendingAsstDetails when the session has a payer UTIN or a tax year;
        /// otherwise it shows a red message in LblMsg.
        /// </summary>
        protected void lblsave_OnClick(object sender, EventArgs e)
        {
           if (!string.IsNullOrEmpty(Convert.ToString(Session["asspayaUTIN"]))||!string.IsNullOrEmpty(Convert.ToString(Session["selectedyr"])))
                {
                    var asspayaUTIN = Convert.ToString(Session["asspayaUTIN"]);
                    var tyear = Convert.ToString(Session["selectedyr"]);
                        Response.Redirect("~/PendingAsstDetails");
                } 
                else
                {
                    LblMsg.Text = @"There are no assessment available";
                    LblMsg.Visible = true;
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                }
           
        }
        
        /// <summary>
        /// Compares the session UserLevelID with the configured UserApprovalLevelId. A match shows
        /// panelHarm, for example 3 and "3"; otherwise panelGeneral is shown. A missing UserLevelID
        /// converts to 0. Both branches then load the data the same way.
        /// </summary>
        private void UserLevelId()
        {
           
            var userlevelid = Convert.ToInt32(Session["UserLevelID"]);
            var harmonizedminsid = Global.Configs.UserApprovalLevelId;

            if (userlevelid== Convert.ToInt32(harmonizedminsid))
            {
                panelGeneral.Visible = false;
                panelHarm.Visible=true;
                 Confirmvalue();
            }
            else
            {
                panelGeneral.Visible = true;
                panelHarm.Visible=false;
                 Confirmvalue();
            }
           
        }
    }
}
