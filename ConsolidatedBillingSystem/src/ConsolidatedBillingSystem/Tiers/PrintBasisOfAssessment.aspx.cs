/*
 * Shows the basis of assessment for one payer and tax year. On first load, Page_Load redirects to
 * the Issues page when the session has no institution code, otherwise it copies session values
 * into labels and calls DisplayHarmReport. That method passes only the payer UTIN and tax year,
 * both read straight from session, to BasisOfAssessmentDetails. It then binds the rows to the
 * grid, writes the OutStandingLiabilities total into the footer and shows the first row's agent
 * name. Any exception is logged to a file and sent by mail, then ends in a redirect. The two image
 * properties build the logo and CMBS image paths from the institution code label.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using Newtonsoft.Json;
using Telerik.Reporting.Processing;
using Zaldetor.DataAccess.Entity;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    /// <summary>
    /// Prints the basis of assessment for the payer and tax year held in session, with the
    /// institution's logo and CMBS image.
    /// </summary>
    public class PrintBasisOfAssessment : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Panel Panel1;
        protected System.Web.UI.WebControls.Label LblStateName;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label LblAgentName;
        protected System.Web.UI.WebControls.Label LblgeturlInstcode;
        protected System.Web.UI.WebControls.Label lbl_InstitutionCode;
        protected System.Web.UI.WebControls.Label LblMinID;
        protected System.Web.UI.WebControls.Label lblHarmID;
        protected System.Web.UI.WebControls.Label Lbl;
        protected System.Web.UI.WebControls.Panel Panel2;
        protected System.Web.UI.WebControls.GridView GridViewHarmAss;
        protected System.Web.UI.WebControls.LinkButton printpagebutton;
        protected System.Web.UI.WebControls.LinkButton printpagebutton1;

        protected void Page_Load(object sender, EventArgs e)
        {
            Zaldetor.DataAccess.Entity.MessageClass responseMessage = new Zaldetor.DataAccess.Entity.MessageClass();
            if (!IsPostBack)
            {

                // The Text of a Label is never null in practice, so only the missing institution
                // code triggers this redirect. It is tested before lblHarmID is filled.
                if (string.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])) || lblHarmID.Text == null)
                {
                    Response.Redirect(this.ResolveUrl("~/Issues"));
                    return;
                }

                // Both image properties read LblgeturlInstcode, so their paths depend on this
                // assignment.
                LblgeturlInstcode.Text = Convert.ToString(Session["InstitutionCode"]);
                // lblHarmID takes Session["lblID"] only, and there is no query string fallback
                // here.
                lblHarmID.Text = Convert.ToString(Session["lblID"]);
                lbl_InstitutionCode.Text = Convert.ToString(Session["InstitutionCode"]);
                LblMinID.Text = Convert.ToString(Session["harminisID"]);
                responseMessage = DisplayHarmReport();
            }
        }

        protected Zaldetor.DataAccess.Entity.MessageClass DisplayHarmReport()
        {
            Zaldetor.DataAccess.Entity.MessageClass responseMessage = new Zaldetor.DataAccess.Entity.MessageClass();
            bool huntIssue = false;
            try
            {
                // A missing session value becomes an empty string through Convert.ToString, and it
                // is passed to the procedure as is rather than stopping here.
                string LblAgentID = Convert.ToString(Session["asspayaUTIN"]);
                string Year = Convert.ToString(Session["selectedyr"]);
                SqlCommand cmd = new SqlCommand("dbo.BasisOfAssessmentDetails")
                {
                    CommandType = CommandType.StoredProcedure,
                };
                cmd.Parameters.AddWithValue("@AgentUTIN", LblAgentID);
                cmd.Parameters.AddWithValue("@TaxYear", Year);

                DataTable dtStaffs = DbUtils.SqlSelect(cmd);
                string ajson = JsonConvert.SerializeObject(dtStaffs);
                Console.WriteLine(dtStaffs);
                // With no rows the grid is not bound, so no footer exists and the total code is
                // skipped, and the caller gets StatusId -1.
                if (dtStaffs.Rows.Count > 0)
                {

                    GridViewHarmAss.DataSource = dtStaffs;
                    GridViewHarmAss.DataBind();

                    // For example, rows of 500 and 250.25 give a footer of "750.25".
                    decimal sum = dtStaffs.AsEnumerable().Sum(row => row.Field<decimal>("OutStandingLiabilities"));
                    // The fixed cell indexes 3 and 5 assume the grid has at least six columns.
                    // With fewer, the footer access throws and the catch sends the user to Issues.
                    GridViewHarmAss.FooterRow.Cells[3].Text = "Total Assessment";
                    GridViewHarmAss.FooterRow.Cells[3].HorizontalAlign = HorizontalAlign.Center;
                    GridViewHarmAss.FooterRow.Cells[5].HorizontalAlign = HorizontalAlign.Right;
                    // N2 formats with two decimals and the current culture's group separator, so
                    // 1234.5 shows as "1,234.50" under an English culture.
                    string x = GridViewHarmAss.FooterRow.Cells[5].Text = sum.ToString("N2");

                    // The header name comes from the first row only.
                    LblAgentName.Text = dtStaffs.Rows[0]["AgentName"].ToString();
                    responseMessage.StatusId = 1;
                }
                else
                {
                    responseMessage.StatusMessage = "No Record Found, Awaiting Assessment.";
                    responseMessage.StatusId = -1;
                }
            }
            catch (Exception unknow)
            {
                Console.WriteLine(unknow);
                CreateLogFiles ErrorLog2 = new CreateLogFiles();
                // Server.MapPath resolves "Logs/ErrorLog" relative to the requested page's folder,
                // not the site root.
                ErrorLog2.ErrorLog(Server.MapPath("Logs/ErrorLog"), unknow.Message);
                ExceptionLogging.SendErrorTomail(unknow, System.Web.HttpContext.Current.Request.Url.ToString());
                huntIssue = true;
            }

            // The redirect sits after the try block, so the exception Response.Redirect uses to
            // end the request is not caught and logged by the catch above.
            if (huntIssue == true)
            {
                Response.Redirect("~/Issues");
            }
            return responseMessage;
        }
        protected string InslogintImg
        {
            get
            {
                // For institution code ABC this gives
                // "~/assets/global/img/loginimage/ABC/logo.png".
                string url = "~/assets/global/img/loginimage/" + LblgeturlInstcode.Text + "/logo.png";
                Session["path"] = url;
                return url;
            }
        }

        /// <summary>
        /// The image sits in the same folder as the logo, with CMBSImg.png as the file name, so
        /// each institution folder needs both images.
        /// </summary>
        protected string InsCmbsImg
        {
            get
            {
                // Session["path"] holds whichever image URL property the page read last.
                string url = "~/assets/global/img/loginimage/" + LblgeturlInstcode.Text + "/CMBSImg.png";
                Session["path"] = url;
                return url;
            }
        }
    }
}
