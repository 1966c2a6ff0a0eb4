/*
 * Fills a printable harmonized assessment notice on the first load of the page. Page_Load takes
 * the harm id and year from the request and the institution code from session, or fixed values
 * when no harm id is given, and stores them in labels. AppearReportOnline reads those labels to
 * fetch the rows from the web API, binds them to a repeater and a grid, and fills totals and
 * header fields from the first row. It then calls GetSignatureSettings, which reads the
 * institution code and signature id labels to load the signatory block. The labels are the state
 * these methods share, so that order matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.DataAccess.Utils;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
using System.Transactions;
using iTextSharp.text.pdf;
using iTextSharp.text;
using Serilog;
using Logger = Serilog.Core.Logger;
using Newtonsoft.Json;
using Zaldetor.Core.Entity;
using System.Globalization;
using ConsolidatedBillingSystem.MDAServicePusher;
using System.IO;

namespace ConsolidatedBillingSystem
{
    public class PrintHarmonizedReportPdf : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Panel Panel1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label LblgeturlInstcode;
        protected System.Web.UI.WebControls.Label lbl_InstitutionCode;
        protected System.Web.UI.WebControls.Label LblMinID;
        protected System.Web.UI.WebControls.Label lblHarmID;
        protected System.Web.UI.WebControls.Label lblselectedYear;
        protected System.Web.UI.WebControls.HiddenField HiddenFieldInstitutionCode;
        protected System.Web.UI.WebControls.HiddenField HiddenFieldHarmID;
        protected System.Web.UI.WebControls.Label LblSignatureSettingsId;
        protected System.Web.UI.WebControls.Label LblSignatureUrl;
        protected System.Web.UI.WebControls.Panel Panel2;
        protected System.Web.UI.WebControls.Label Lbl;
        protected System.Web.UI.WebControls.Label lblTemplateAdd;
        protected System.Web.UI.WebControls.Label lblTemplateAdd1;
        protected System.Web.UI.WebControls.Label lblTemplateMail;
        protected System.Web.UI.WebControls.Label lblTemplatePhone;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label LblSalutation;
        protected System.Web.UI.WebControls.Label LblAgentName;
        protected System.Web.UI.WebControls.Label Lbladdress;
        protected System.Web.UI.WebControls.Label LblPhone;
        protected System.Web.UI.WebControls.Label LblAssRefNo;
        protected System.Web.UI.WebControls.Label Lbldate;
        protected System.Web.UI.WebControls.Label Lblreminderdate;
        protected System.Web.UI.WebControls.Panel PanelHarmonized;
        protected System.Web.UI.WebControls.Label LblStateName1;
        protected System.Web.UI.WebControls.Label LblStateName2;
        protected System.Web.UI.WebControls.Label LblYear;
        protected System.Web.UI.WebControls.Repeater RptViewAssReposCom;
        protected System.Web.UI.WebControls.GridView GridViewHarmAss;
        protected System.Web.UI.WebControls.Label LblTotal;
        protected System.Web.UI.WebControls.Label LblStateName4;
        protected System.Web.UI.WebControls.Label LblParentAssRefNo;
        protected System.Web.UI.WebControls.Label LblOfficeAddress;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label LblStateForPay;
        protected System.Web.UI.WebControls.Label LblSignatoryTitle2;
        protected System.Web.UI.WebControls.Label lblstatesigned;
        protected System.Web.UI.WebControls.Label LblSignatoryOffice2;
        protected System.Web.UI.WebControls.Label LblMinget;
        protected System.Web.UI.WebControls.LinkButton printpagebutton;
        protected System.Web.UI.WebControls.LinkButton printpagebutton1;
        protected System.Web.UI.WebControls.Button BtnSetPrintedValue;

        protected void Page_Load(object sender, EventArgs e)
        {
            var msg = new MessageClass();
            
            // On postback nothing is fetched again; the controls keep the values view state
            // restored.
            if (IsPostBack)
            {
                return;
            }
            else if (!string.IsNullOrEmpty(Request.Params["harmId"]))
            {
                string harmId = Request.Params["harmId"];
                string selectedYear = Request.Params["selectedYear"];
                lblselectedYear.Text = selectedYear;
                // Convert.ToString turns a missing session value into an empty string; if rows
                // still come back, integer parsing in GetSignatureSettings then throws and the
                // catch redirects.
                LblgeturlInstcode.Text = Convert.ToString(Session["InstitutionCode"]);
                lblHarmID.Text = harmId;
                lbl_InstitutionCode.Text = LblgeturlInstcode.Text;
                LblMinID.Text = "";
                HiddenFieldInstitutionCode.Value = "";
                HiddenFieldHarmID.Value = harmId;
                PanelHarmonized.Visible = true;
                AppearReportOnline();
            }
            else
            {
                // Without a harm id in the request, the report is built from fixed values; unlike
                // the other branch, this one also copies the institution code into its hidden
                // field.
                string harmId = "3";
                LblgeturlInstcode.Text =Convert.ToString("28");
                string selectedYear = "2020";
                lblHarmID.Text = harmId;
                lblselectedYear.Text = selectedYear;
                lbl_InstitutionCode.Text = LblgeturlInstcode.Text;
                LblMinID.Text = "";
                HiddenFieldInstitutionCode.Value = LblgeturlInstcode.Text;
                HiddenFieldHarmID.Value = harmId;
                PanelHarmonized.Visible = true;
                AppearReportOnline();
            }
          
        }


        private void ShowPdf(string s)
        {
            StringWriter sw = new StringWriter();
            HtmlTextWriter hw = new HtmlTextWriter(sw);
            Panel1.RenderControl(hw);
            Response.ContentType = "application/pdf";
            Response.AddHeader("content-disposition", "attachment; filename=MypdfFile.pdf" + s);
            Response.Write(sw.ToString());
            Response.End();
        }



        /// <summary>
        /// Returns StatusId 1 when rows were shown and -1 when the API returned none; any exception
        /// is logged and answered with a redirect to the Issues page instead.
        /// </summary>
        private MessageClass AppearReportOnline()
        {
            bool isexception = false;
            MessageClass msg = new MessageClass();
         
            try
            { 

                HttpServiceWrapper webApiService = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                // The route carries institution code, harm id and year as path segments: code 28,
                // harm 3 and year 2020 give api/DisplayDetailsHarmGenerated/28/3/2020, relative to
                // the configured web URL.
                var harmonizedDisplay = webApiService.GetRemoteService<List<HarmonizedDl>>($"api/DisplayDetailsHarmGenerated/" + lbl_InstitutionCode.Text + "/" + lblHarmID.Text + "/" + lblselectedYear.Text);
                
                // An empty list leaves every label and list unbound; a null result would throw in
                // Any() and go to the catch.
                if (harmonizedDisplay.Any() == false)
                {
                    msg.StatusMessage = "No Record Found, please try again.";
                    msg.StatusId = -1;
                }
                else
                {
                    // Header fields come from the first row only.
                    var docdata = harmonizedDisplay.First();

                    Console.WriteLine(docdata);
                    RptViewAssReposCom.DataSource = harmonizedDisplay;
                    RptViewAssReposCom.DataBind();
                    GridViewHarmAss.DataSource = harmonizedDisplay;
                    GridViewHarmAss.DataBind();

                    // The footer is indexed up to cell 5, so the grid must show a footer with six
                    // or more columns, otherwise this throws into the catch. N2 formats with two
                    // decimals and group separators, so rows of 1000 and 2500.5 give 3,500.50 in
                    // an English culture.
                    var totalass = harmonizedDisplay.Sum(x => x.TotalLiabilities);
                    GridViewHarmAss.FooterRow.Cells[3].Text = "Total Assessment";
                    GridViewHarmAss.FooterRow.Cells[3].HorizontalAlign = HorizontalAlign.Center;
                    GridViewHarmAss.FooterRow.Cells[5].HorizontalAlign = HorizontalAlign.Right;
                    var totAss = GridViewHarmAss.FooterRow.Cells[5].Text = totalass.ToString("N2");
                    var totalOutStandLiability = harmonizedDisplay.Sum(x => x.TotalLiabilities);
                    var totalamt = harmonizedDisplay.Sum(x => x.OutStandingLiabilities);

                    // The repeater's last child control is taken as its footer item, and lblunpaid
                    // is searched for inside that item's first control; if it isn't found, lblsum
                    // is null and the next line throws into the catch.
                    Label lblsum = (Label)RptViewAssReposCom.Controls[RptViewAssReposCom.Controls.Count - 1].Controls[0].FindControl("lblunpaid");
                    lblsum.Text = totalOutStandLiability.ToString("N2");
                    LblAgentName.Text = docdata.AgentName;
                    Lbladdress.Text = docdata.PresentAddress;
                    LblPhone.Text = docdata.Telephone;
                    LblSalutation.Text = docdata.Salutation;
                    LblParentAssRefNo.Text = docdata.ParentAssRefNo;
                    // This label is the signature id that GetSignatureSettings filters on, so it
                    // has to be set before that call.
                    LblSignatureSettingsId.Text = Convert.ToString(docdata.SignatureSettings);
                    lblstatesigned.Text = docdata.MerchantName;
                    LblYear.Text = docdata.TaxYear;
                    LblYear.Style.Add("text-decoration", "underline");
                    string state = docdata.MerchantName;
                    // ToTitleCase leaves all-capital words as they are, so the name is lowered
                    // first: NORTH REGION becomes north region and then North Region.
                    string stateLower = state.ToLower();
                    LblStateName4.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(stateLower);
                    LblStateName1.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(stateLower);
                    LblStateName2.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(stateLower);
                    LblStateForPay.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(stateLower);

                    LblMinget.Text = docdata.MinName;


                    GetSignatureSettings();
                   
                    // Only the exact session string False puts today's date in the reminder label;
                    // any other value puts the row's creation date in the date label instead.
                    if (SessionNullChecker.ObjectToString(Session["isprintHarm"]) == "False")
                    {
                        DateTime time = DateTime.Now;
                        Lblreminderdate.Text = time.ToLongDateString();
                    }
                    else
                    {
                        Lbldate.Text = docdata.DateCreated.ToLongDateString();
                    }
             

                    LblAssRefNo.Text = docdata.HAssRefNo;
                    string ddnotice = SessionNullChecker.ObjectToString(Session["DdlNoticeDay"]);
                   
                    // LblTotal and lblunpaid show the same TotalLiabilities sum as the grid
                    // footer.
                    LblTotal.Text = totalOutStandLiability.ToString("N2");

                    msg.StatusId = 1;
                }
            }
            catch (Exception ex)
            {
                // The error is mailed with the request URL and written at Fatal level to the Logs
                // table through a Serilog logger built for this one failure.
                Console.WriteLine(ex);
                var createlog = new ErrorLog.CreateLogFiles();
                ErrorLog.ExceptionLogging.SendErrorTomail(ex, System.Web.HttpContext.Current.Request.Url.ToString());
                Logger log = new Serilog.LoggerConfiguration()
                    .WriteTo.MSSqlServer(Constants.Conn,
                        "Logs", restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose, batchPostingLimit: 50,
                        autoCreateSqlTable: false, schemaName: "dbo")
                    .CreateLogger();
                log.Fatal("Method: AppearReportOnline; Page: PrintHarmonizedReport thrown an error - " + ex.Message);
                isexception = true;
            }




            // The redirect stays outside the try because Response.Redirect ends the request with a
            // ThreadAbortException, which the catch above would otherwise take as an error.
            if (isexception)
            {
                Response.Redirect("~/Issues");
            }
            return msg;
        }
        /// <summary>
        /// Builds the app-relative logo path from the institution code label, so code 28 gives
        /// ~/assets/global/img/loginimage/28/logo.png; reading it overwrites Session path, which
        /// InsCmbsImg also writes, so the last property read wins.
        /// </summary>
        protected string InslogintImg
        {
            get
            {
                
                    string logoImgUrl = "~/assets/global/img/loginimage/" + LblgeturlInstcode.Text + "/logo.png";
                    Session["path"] = logoImgUrl;
                    return logoImgUrl;
            }
        }
        /// <summary>
        /// Loads the active signature settings row matching the institution code and the signature
        /// id held in labels, and copies its office address, contacts and signatory fields into the
        /// template labels. It runs inside AppearReportOnline's try, so its exceptions end in that
        /// method's catch.
        /// </summary>
        private void GetSignatureSettings()
        {
            var msg = new MessageClass();
            var f = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;
            var sqlString = "SELECT SignatureId, OfficeAddress, SignatureUrl, SignatoryTitle, SignatoryOffice, OfficeEmail, OfficePhone, OfficeAddress1, OfficeAddress2 FROM dbo.SignatureSettings where InstitutionCode = @InstitutionCode AND IsActive = 1 AND SignatureId = @SignatureId";
            // Parsing to an integer and back drops leading zeros, so 028 becomes 28; empty or
            // non-numeric text throws FormatException.
            var institutionCode = Convert.ToInt32(lbl_InstitutionCode.Text).ToString();
            using (SqlConnection con = new SqlConnection(Constants.Conn))
            {
                using (SqlCommand cmd = new SqlCommand(sqlString))
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Connection = con;
                    cmd.Parameters.AddWithValue("@InstitutionCode", institutionCode);
                    cmd.Parameters.AddWithValue("@SignatureId", LblSignatureSettingsId.Text ?? "");
                    SqlDataAdapter sda = new SqlDataAdapter(cmd);
                    DataTable dtloadTeams = new DataTable();
                    // Fill opens and closes the connection itself and returns the number of rows
                    // added; when several rows match, only the first is used.
                    int count = sda.Fill(dtloadTeams);
                    if (count > 0)
                    {
                        LblSignatureUrl.Text = dtloadTeams.Rows[0]["SignatureUrl"].ToString();
                        LblOfficeAddress.Text = dtloadTeams.Rows[0]["OfficeAddress"].ToString();
                        lblTemplateAdd.Text = dtloadTeams.Rows[0]["OfficeAddress"].ToString();
                        lblTemplateAdd1.Text = dtloadTeams.Rows[0]["OfficeAddress1"].ToString();
                        lblTemplateMail.Text = dtloadTeams.Rows[0]["OfficeEmail"].ToString();
                        LblSignatoryTitle2.Text = dtloadTeams.Rows[0]["SignatoryTitle"].ToString();
                        lblTemplatePhone.Text = dtloadTeams.Rows[0]["OfficePhone"].ToString();
                        LblSignatoryOffice2.Text = dtloadTeams.Rows[0]["SignatoryOffice"].ToString();

                        msg.StatusId = 1;
                    }
                    else
                    {
                        msg.StatusMessage = "Invalid assessment year, Please try again.";
                        msg.StatusId = -1;
                    }
                    con.Close();

                }
            }


        }

        /// <summary>
        /// Returns the signature URL loaded by GetSignatureSettings, or an empty string when no
        /// settings row matched, and writes it to Session path as well.
        /// </summary>
        protected string InsCmbsImg
        {
            get
            {
                string imgUrl = LblSignatureUrl.Text ?? "";
                Session["path"] = imgUrl;
                return imgUrl;
            }

        }
    }
}
