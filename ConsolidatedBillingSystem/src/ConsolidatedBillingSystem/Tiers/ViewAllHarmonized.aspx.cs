/*
 * Lists the tax years and per-year assessment records that are awaiting harmonized generation for
 * the institution held in session, and posts each checked record to a remote web API to generate
 * it. Page_Load sends the user to Default.aspx when no institution code is in session; otherwise
 * it fills the year drop-down from the API. Picking a year fetches that year's records into the
 * repeater and sets a count message. Clicking generate walks the checked repeater rows and copies
 * each row's labels into page-level labels, which GenerateHarRefOnline reads to build the request;
 * the walk stops at the first failed post. LblMsg is shared status text that several methods
 * overwrite, so the text the user sees is whatever was written last.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Net.Http;
using Zaldetor.AppService;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.ErrorLog;
using System.Web.UI.HtmlControls;
using ConsolidatedBillingSystem.MDAServicePusher;
using System.Web.Http;
using Hangfire;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class ViewAllHarmonized : System.Web.UI.Page
    {
        class TaxYears
        {
            public int TaxYear { get; set; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding runs only on the first request, because calling DataBind again on a postback
            // would replace the drop-down items and lose the chosen year.
            if (!IsPostBack)
            {
                lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                LblMsg.Visible = false;
                // Convert.ToString turns a missing session value into an empty string, so a
                // request with no institution is redirected before any API call is made.
                if (string.IsNullOrEmpty(lbl_InstitutionCode.Text))
                {
                    Response.Redirect("Default.aspx");
                    return;
                }

                BindTaxYearOnline();
            }
        }

        /// <summary>
        /// Asks the web API at api/yearsmapped/{institution code} for the years that have records,
        /// and uses each item's TaxYear as both the text and the value of the drop-down entries.
        /// </summary>
        private void BindTaxYearOnline()
        {
            var httpServiceWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            var instcode = Convert.ToString(Session["InstitutionCode"]);

            var HarmonizedYears = httpServiceWrapper.GetRemoteService<List<HarmonizedDl>>("api/yearsmapped/" + instcode);                    

            if (HarmonizedYears.Any())
            {
                Ddltaxyear.DataSource = HarmonizedYears;
                Ddltaxyear.DataTextField = "TaxYear";
                Ddltaxyear.DataValueField = "TaxYear";
                Ddltaxyear.DataBind();
                // The prompt is inserted after DataBind so the binding does not remove it. Its
                // value equals its text, so int.TryParse in BindAllHarmAssGridViewOnline fails
                // when the prompt is chosen and nothing is fetched.
                Ddltaxyear.Items.Insert(0, new ListItem("-- Select Assessment Year --"));

                LblMsg.Text = "There are Assessment Record(s) globally awaiting harmonized generation.";
                LblMsg.Visible = true;
                LblMsg.ForeColor = Color.Red;

                // The generate button is shown only when at least one year came back.
                lblgenerate.Visible = true;
            }
            else
            {
                LblMsg.Text = "There are no available Assessment Record(s) globally awaiting harmonized generation.";
                LblMsg.Visible = true;
                LblMsg.ForeColor = Color.Red;
                lblgenerate.Visible = false;
            }
        }

        protected void Ddltaxyear_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The repeater is cleared first, so if the parse below fails the page shows an empty
            // list instead of the previous year's rows.
            rptGenHarmonizedAssest.DataSource = null;
            rptGenHarmonizedAssest.DataBind();
            LblMsg.Visible = false;

            BindAllHarmAssGridViewOnline();
        }

        private void BindAllHarmAssGridViewOnline()
        {
            var httpServiceWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            // Unlike BindTaxYearOnline, this converts the code to an int, so a non-numeric session
            // value throws here.
            var instcode = Convert.ToInt32(Session["InstitutionCode"]);
            int outValue;
            var parsed = int.TryParse(Ddltaxyear.SelectedValue, out outValue);
            // When the prompt is selected, LblMsg is shown again with whatever text it last kept
            // in view state.
            if (!parsed)
            {
                LblMsg.Visible = true;
                return;
            }

            // For example, year 2021 and institution 45 request api/Harmonized/2021/45.
            var HarmAssessments = httpServiceWrapper.GetRemoteService<List<HarmonizedDl>>("api/Harmonized/"+ Ddltaxyear.SelectedValue + "/" + instcode.ToString());

            rptGenHarmonizedAssest.DataSource = HarmAssessments;
            rptGenHarmonizedAssest.DataBind();
            LblMsg.Visible = false;

            GrdselectedyearCount(HarmAssessments.Count);


        }

        /// <summary>
        /// Builds a new, empty DataTable named HarmonizedReturnTable with five typed columns on
        /// every get, and adds no rows.
        /// </summary>
        private DataTable GetReturnDataTable
        {
            get
            {
                var ReturnTable = new DataTable
                {
                    TableName = "HarmonizedReturnTable"
                };
                // ReSharper disable once UseObjectOrCollectionInitializer
                ReturnTable.Columns.Add(new DataColumn("AgentUTIN", typeof(string)));
                ReturnTable.Columns.Add(new DataColumn("PresentAddress", typeof(string)));
                ReturnTable.Columns.Add(new DataColumn("AgentName", typeof(string)));
                ReturnTable.Columns.Add(new DataColumn("IsDeleted", typeof(bool)));
                ReturnTable.Columns.Add(new DataColumn("Total_Liabilities", typeof(decimal)));
                return ReturnTable;
            }

        }
        /// <summary>
        /// This sets the text and visibility of LblMsg but leaves its colour unchanged. A count of
        /// 3 with 2021 selected gives "There are 3 Assessment Record(s) Awaiting Harmonized
        /// Generation For 2021; ...".
        /// </summary>
        public void GrdselectedyearCount(int count)
        {
            LblMsg.Visible = true;

            if (count > 0)
            {
                LblMsg.Text = "There are " + count + " Assessment Record(s) Awaiting Harmonized Generation For " + Ddltaxyear.SelectedItem.Text + "; Please generate by clicking the Generate Button.";
            }
            else
                LblMsg.Text = "There are no available Assessment Record(s) awaiting harmonized generation for the selected year.";
            
        }

       

        /// <summary>
        /// Posts one generation request for each checked row, in repeater order. Each row's labels
        /// must be copied into the page-level labels before GetAssessment is called, because
        /// GenerateHarRefOnline reads only those labels. Rows that were posted before a failure
        /// stay posted.
        /// </summary>
        public void GetSelectedRecords()
        {
            var error = false;

            try
            {
                // Counts the checked rows, so a click with nothing checked gets the validation
                // message instead of the success message.
                int Selectedlbl = 0;
                foreach (RepeaterItem item in rptGenHarmonizedAssest.Items)
                {
                    //Declaring the Object of CheckBox
                    var chkBox = (CheckBox)item.FindControl("chkRow");

                    //Checking if the CheckBox is Not NUll
                    if (chkBox != null)
                    {
                        //If CheckBox is checked
                        if (chkBox.Checked)
                        {
                            Selectedlbl = Selectedlbl + 1;


                            var TheAgentName = (Label)item.FindControl("lblAgentName");
                            var TheAgentUtin = (Label)item.FindControl("lblagentutin");
                            var ThePresentAddress = (Label)item.FindControl("lblPresentAddress");
                            var TheMinId = (Label)item.FindControl("LblMinID");
                            // The session stores the row's Label control object under lblHarmID,
                            // not its text.
                            Session["lblHarmID"] = TheAgentUtin;

                            Lblpayaname.Text = Convert.ToString(TheAgentName.Text);
                            LblPresentAddress.Text = Convert.ToString(ThePresentAddress.Text);
                            Lblpayaid.Text = TheAgentUtin.Text;
                            LblMinID.Text = Convert.ToString(TheMinId.Text);

                            MessageClass infoWebService = GetAssessment();

                            // A null result means the HTTP call failed, and LblMsg then keeps its
                            // earlier text. A reply whose StatusId is not 1 shows the API's
                            // StatusMessage instead.
                            if (infoWebService == null || !infoWebService.IsSuccessful)
                            {
                                if (infoWebService != null)
                                {
                                    LblMsg.Text = infoWebService.StatusMessage;
                                }

                                LblMsg.Visible = true;
                                LblMsg.ForeColor = Color.Red;
                                rptGenHarmonizedAssest.DataSource = null;
                                rptGenHarmonizedAssest.DataBind();
                                // Nothing in this class enables the button again, so it stays
                                // disabled across later postbacks.
                                lblgenerate.Enabled = false;

                                // The registered script runs only after the page is rendered, so
                                // lblBadMessage, which is set afterwards, is already in the page
                                // when the script runs.
                                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                                lblBadMessage.Text = LblMsg.Text;

                                return;

                            }
                        }
                    }
                }

                if (Selectedlbl == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";
                    LblMsg.ForeColor = Color.Red;


                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;

                    return;
                }
                // Fetches the year's records again. This call also sets a count message through
                // GrdselectedyearCount, and the success text below replaces it.
                BindAllHarmAssGridViewOnline();

                LblMsg.Visible = true;
                LblMsg.Text = "Harmonized Assessment Successfully Generated.";
                lblgenerate.Enabled = false;

                ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                LblGudMsg.Text = LblMsg.Text;


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                new CreateLogFiles().ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);

                // The error mail is sent by a Hangfire background job rather than during this
                // request.
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString(), ex.Message));

                error = true;
            }

            // The redirect sits outside the try block, so the way Response.Redirect ends the
            // request is not caught and logged by the handler above.
            if (error)
            {
                Response.Redirect("~/Issues");
            }


        }

        /// <summary>
        /// Builds the request from session values and from the page-level labels that
        /// GetSelectedRecords fills. Non-numeric text in LblMinID makes Convert.ToInt32 throw, and
        /// GetSelectedRecords' catch handles that. DateTime.Now gives the server's local time.
        /// </summary>
        private HarmonizedDl GenerateHarRefOnline()
        {
            var GenProfile = new HarmonizedDl
            {
                TaxYear = Convert.ToString(Ddltaxyear.SelectedItem.Text),
                AgentUtin = Convert.ToString(Lblpayaid.Text),
                MinId = Convert.ToInt32(LblMinID.Text),
                AgentName = Lblpayaname.Text,
                PresentAddress = LblPresentAddress.Text,
                MerchantCode = Convert.ToString(Session["InstitutionCode"]),
                MerchantName = Convert.ToString(Session["StateName"]),
                Createdby = Convert.ToString(Session["UserName"]),
                DateCreated = DateTime.Now
            };

            return GenProfile;
        }

        /// <summary>
        /// Returns null for any HTTP status that is not a success; otherwise it blocks on .Result
        /// while reading the body as a MessageClass.
        /// </summary>
        public MessageClass GetAssessment()
        {
            var promp = GenerateHarRefOnline();

            var httpServiceWrapper = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);

            var response = httpServiceWrapper
                            .PostToRemoteService("api/Harmonized", promp);


            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            var result = response.Content.ReadAsAsync<MessageClass>().Result;

            return result;
        }

        public class MessageClass
        {
            public int StatusId { get; set; }
            public string StatusMessage { get; set; }
            /// <summary>
            /// True only when StatusId is 1; a StatusId of 0 or 2, for example, gives false, and
            /// GetSelectedRecords treats that as a failure.
            /// </summary>
            public bool IsSuccessful
            {
                get { return StatusId == 1; }
            }
        }

        /// <summary>
        /// The generate button's click handler, which hands all the work to GetSelectedRecords.
        /// </summary>
        protected void lblgenerate_Click(object sender, EventArgs e)
        {

            GetSelectedRecords();
        }
        /// <summary>
        /// Queries SQL Server directly instead of the web API, and counts distinct agent names
        /// rather than records, across the institution's rows that are neither generated nor
        /// deleted.
        /// </summary>
        public void GridviewGlobalCount()
        {

            using (SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["ConStr"].ConnectionString))
            {
                var ih = "";
                ih = "select COUNT(DISTINCT AgentName) as GridCount from VwAssessRepository2GenHarm where  IsHarmGenerated = 0 and IsDeleted = 0 AND InstitutionCode = @InstitutionCode";
                using (SqlCommand cmd = new SqlCommand(ih, con))
                {
                    // The conversion runs before the try block, so a non-numeric session value
                    // throws outside the handler below.
                    cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                    try
                    {
                        con.Open();

                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // A positive count shows the global message; a count of zero
                                // returns without changing LblMsg.
                                int count = int.Parse(reader["GridCount"].ToString());
                                if (count > 0)
                                {
                                    LblMsg.Visible = true;
                                    LblMsg.Text = "There are Assessment Record(s) Globally Awaiting Harmonized Generation.";
                                    LblMsg.ForeColor = Color.Red;
                                }
                                return;
                            }

                            {
                                LblMsg.Visible = true;
                                LblMsg.Text = "There are no available Assessment Record(s) Globally Awaiting Harmonized Generation.";
                                LblMsg.ForeColor = Color.Red;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        new CreateLogFiles().ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);

                        BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));

                        Response.Redirect("ErrorPage.aspx");
                    }
                }
            }
        }


    }




}
