/*
 * Lets a user of an institution pick a tax year and open a payer's assessment clearance. On first
 * load it requires an institution code in session, plus either the configured harmonized ministry
 * name or a matching harmonized status, and then fills the year list from a stored procedure. A
 * payer is chosen through a repeater command or the hidden-field button. Either way, the payer
 * UTIN and year text are stored in session as asspayaUTIN and selectedyr, the keys
 * PayerAsstPendClearMinis reads, and the user is redirected to ~/MinistryClearance. While the
 * repeater binds, each row is flagged by comparing its expected and available counts.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI.WebControls;
using Zaldetor.DataAccess.Utils;
using Newtonsoft.Json;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.ErrorLog;
using Serilog;
using ConsolidatedBillingSystem.Serivces;
using Zaldetor.DataAccess.Entity;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerAsstNofifications : System.Web.UI.Page
    {
        public SqlDataReader Dr;
        public DataSet Ds;
        SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        public DataTable Dt = new DataTable();
        SqlDataAdapter _sdp = new SqlDataAdapter();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string Minname = Convert.ToString(Session["MinName"]);
                string Minid= Convert.ToString(Session["MinID"]);
                string Ministryid = Convert.ToString(Session["MinistryCode"]);
                string harmonizeMda = Global.Configs.HarmonizedName;
                // This line gives null when the session has no HarmonizedStatus, and
                // Convert.ToBoolean treats null as false.
                string harmonizestatus = Session["HarmonizedStatus"]?.ToString();
                string cmminstatus = Global.Configs.HarmonizedStatus;
                // A missing or empty institution code ends the load with a redirect to
                // ~/AccessDenied before any binding happens.
                if(string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
                {
                    Response.Redirect("~/AccessDenied");
                    return;
                }
                
                // && binds tighter than ||. The year list is bound when the ministry name equals
                // the configured harmonized name, or when the session status reads true and equals
                // the configured status text. For example, name "X" with status "True" and config
                // "True" binds; any other case goes to ~/AwaitingPayer. When the name matches,
                // Convert.ToBoolean is not evaluated at all.
                if (Minname== harmonizeMda || Convert.ToBoolean(harmonizestatus) && harmonizestatus == Convert.ToString(cmminstatus))
                {
                    BindTaxYear();

                }
                else
                {
                    Response.Redirect("~/AwaitingPayer");
                }

            }
        }

        private void BindTaxYearBefore()
        {
            String strConnString = System.Configuration.ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            using (SqlConnection con = new SqlConnection(strConnString))
            {
                using (SqlCommand cmd = new SqlCommand("SELECT DISTINCT TaxYearID, Year FROM TaxYear "
                                                         + " WHERE IsDeleted = 0 ORDER BY year desc"))
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.Connection = con;
                    con.Open();
                    Ddltaxyear.DataSource = cmd.ExecuteReader();
                    Ddltaxyear.DataTextField = "Year";
                    Ddltaxyear.DataValueField = "TaxYearID";
                    Ddltaxyear.DataBind();
                    Ddltaxyear.SelectedIndex = 0;
                    Ddltaxyear_OnSelectedIndexChanged(null,null);
                    con.Close();
                }
            }
        }
        /// <summary>
        /// Fills Ddltaxyear from BindTaxYearForPendingAsst, using the Year column for both text and
        /// value. Because of this, the year text later stored in session equals the selected value.
        /// SelectedIndex 0 picks the first row the procedure returns.
        /// </summary>
        private void BindTaxYear()
        {
            var cmd = new System.Data.SqlClient.SqlCommand("BindTaxYearForPendingAsst");
            cmd.CommandType = CommandType.StoredProcedure;
            // A DataSet bound without a DataMember supplies its first table to the list.
            var ds = StoreProcedureHandler.SqlSelectDataSet(cmd, Constants.Conn);

            Ddltaxyear.DataSource = ds;
            Ddltaxyear.DataTextField = "Year";
            Ddltaxyear.DataValueField = "Year";
            Ddltaxyear.DataBind();
            Ddltaxyear.SelectedIndex = 0;
            Ddltaxyear_OnSelectedIndexChanged(null, null);
            Ddltaxyear.Enabled = true;
        }
        protected void Ddltaxyear_OnSelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void BindAvalPayerAssess()
        {
            var isValidTaxyearValue = int.TryParse(Ddltaxyear.SelectedValue, out var taxyear);
            if (isValidTaxyearValue==false)
            {
                LblMsg.Visible = true;
                LblMsg.Text = "Please make a valid selection";
                return;
            }

            var session = Convert.ToInt32(Session["InstitutionCode"]);
            try
            {
                var dtls = new System.Data.DataTable();
                if (_con.State == System.Data.ConnectionState.Closed)
                {
                    _con.Open();
                }
                
                SqlCommand com = new SqlCommand("[usp_PayerAvalPlusMinsAsstCount]", _con);
                com.CommandType = CommandType.StoredProcedure;

                com.Parameters.Add(new SqlParameter("@InstitutionCode", session));
                
                com.Parameters.Add(new SqlParameter("@TaxYear", Ddltaxyear.SelectedValue));

                com.Connection = _con;
                _sdp.SelectCommand = com;
                var result = _sdp.Fill(dtls);
                com.Dispose();


                if (result > 0)
                {
                    RptAssPayaNotifications.DataSource = dtls;
                    RptAssPayaNotifications.DataBind();
                    LblMsg.Visible = false;
                }
                else
                {
                    LblMsg.Visible = true;
                   LblMsg.Text = "There are no records for the selected year";
                   
                    RptAssPayaNotifications.DataSource = null;
                    RptAssPayaNotifications.DataBind();
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                ErrorLog.CreateLogFiles errorlg = new CreateLogFiles();
                errorlg.ErrorLog(Server.MapPath("Logs/ErrorLog"), exception.Message);
                Hangfire.BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(exception,Context.Request.Url.ToString()));
                Response.Redirect("~/Issues");
            }
            finally
            {

                if (_con.State == System.Data.ConnectionState.Open)
                {
                    _con.Close();
                }
            }
        }
        
        /// <summary>
        /// Walks every repeater row and shows lblGudStatus when the expected and available counts
        /// match, otherwise lblFailStatus. Both labels are hidden first, so exactly one is visible
        /// per row afterwards.
        /// </summary>
        private MessageClass Statusflag()
        {
            var messageClass = new MessageClass();
            
            foreach (RepeaterItem item in RptAssPayaNotifications.Items)
            {
               var lblGudStatus =(Label)item.FindControl("lblGudStatus");
               var lblFailStatus =(Label)item.FindControl("lblFailStatus");
               var lblexpectMinAsst =(Label)item.FindControl("lblexpectMinAsst");
               var lblAvalMinsAsst =(Label)item.FindControl("lblAvalMinsAsst");
               lblFailStatus.Visible = false;
               lblGudStatus.Visible = false;
               
               // For example, counts "5" and "5" show the good label, while "5" and "3" show the
               // fail label. Label text that is empty or not numeric makes Convert.ToInt32 throw,
               // which the ItemDataBound handler catches.
               if (Convert.ToInt32(lblexpectMinAsst.Text) == Convert.ToInt32(lblAvalMinsAsst.Text))
               {
                   lblFailStatus.Visible = false;
                   lblGudStatus.Visible = true;
               }
               else
               {
                   lblFailStatus.Visible = true;
                   lblGudStatus.Visible = false;
               }
            }
            return messageClass;
        }
        
        
        protected string CmbsMdaServicePath
        {
            get
            { 
                // The result has the form ZaldetorWebUrl +
                // "api/GetTaxAgentsHarmApprovedOrNot/{institution}/{year}". A missing institution
                // code leaves an empty segment.
                var mdaSearchService = Global.Configs.ZaldetorWebUrl + "api/GetTaxAgentsHarmApprovedOrNot/" + Session["InstitutionCode"]?.ToString()+"/"+ Ddltaxyear.SelectedValue;
                return mdaSearchService;
            }
        }
        /// <summary>
        /// Saves the row's command argument and the selected year in session only for ViewDetails
        /// commands, then redirects to ~/MinistryClearance for any command.
        /// </summary>
        protected void RptAssPayaNotifications_OnItemCommand(object source, RepeaterCommandEventArgs e)
        {
            var errorHasOccured = false;

            var asspayaUTIN = Convert.ToString(e.CommandArgument);
            // Year text and value come from the same column, so this matches
            // Ddltaxyear.SelectedValue.
            var tyear = Ddltaxyear.SelectedItem.Text;
            
            try
            {
                if (e.CommandName.Equals("ViewDetails"))
                {
                  Session["asspayaUTIN"] = asspayaUTIN;
                    Session["selectedyr"] = tyear ;

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var errorLog = new ErrorLog.CreateLogFiles();
                errorLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                // Hangfire stores the call as a background job, so the error mail is sent outside
                // this request.
                Hangfire.BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, Context.Request.Url.ToString()));
                errorHasOccured = true;
            }

            if (errorHasOccured)
            {
                // Response.Redirect ends the response here, so the MinistryClearance redirect is
                // not reached after an error.
                Response.Redirect("~/Issues");
            }
                Response.Redirect("~/MinistryClearance");
        }

       /// <summary>
       /// CALL FLAG STATUS
       /// </summary>
        protected void RptAssPayaNotifications_OnItemDataBound(object sender,RepeaterItemEventArgs e)
        {
            var errorHasOccured = false;
            var messageClass = new MessageClass();

            try
            {
                // The repeater raises this event once for each item while binding, and every call
                // re-checks all items currently in Items rather than only e.Item.
                messageClass = Statusflag();
                

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var errorLog = new ErrorLog.CreateLogFiles();
                errorLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                // Unlike the other handlers, this one sends the error mail directly within the
                // request instead of queuing a Hangfire job.
                ExceptionLogging.SendErrorTomail(ex, Context.Request.Url.ToString());
                messageClass.StatusMessage = ex.Message;
                messageClass.StatusId = -1;
                errorHasOccured = true;
            }


            if (errorHasOccured)
            {
                Response.Redirect("~/Issues");
            }
        }

        

        protected void BtnViewDetails_OnClick(object sender, EventArgs e)
        {
            var errorHasOccured = false;

            // An empty selection returns with the session untouched and no redirect.
            if (string.IsNullOrWhiteSpace(hfSelectedPayerToView.Value))
                return;
            // The hidden field holds a JSON string literal; for example, the text "\"ABC\""
            // becomes ABC.
            var asspayaUTIN = JsonConvert.DeserializeObject<string>(hfSelectedPayerToView.Value);
            
            var asspayautin = Convert.ToString(asspayaUTIN);
            var tyear = Ddltaxyear.SelectedItem.Text;
            
            try
            {
              Session["asspayaUTIN"] = asspayautin;
              Session["selectedyr"] = tyear ;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var errorLog = new ErrorLog.CreateLogFiles();
                errorLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                var log = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn,"Logs").CreateLogger();
                log.Fatal("Method: Page Assessment Status, Page: PayerAsstNofifications - throw an error - " + ex.Message);
                errorHasOccured = true;
            }

            if (errorHasOccured)
            {
                Response.Redirect("~/Issues");
            }
            // Only this path sets the DisableGoBack flag; the repeater command path does not.
            Session["DisableGoBack"] = "DisableGoBack";
                  Response.Redirect("~/MinistryClearance");
            
        }
        
       
    }
}
