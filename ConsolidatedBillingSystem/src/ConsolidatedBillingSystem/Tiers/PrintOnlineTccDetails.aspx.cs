/*
 * Shows the details of a tax clearance certificate, found by the tccNo request value, and can
 * export the rendered page as a PDF. Page_Load clears the income repeater and the payment grid. It
 * then either reports an invalid number and hides the details panel, or passes the number to
 * GetTccInfo. GetTccInfo makes one remote call and binds the income, business-profit, taxpayer and
 * payment grids from that single response. After each grid's DataBind it writes a total into that
 * grid's footer. The two image properties build paths from the institution code label, and both
 * store their result under one session key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using iTextSharp.text;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.Models;
using ConsolidatedBillingSystem.Serivces;
using System.Data.SqlClient;
using ConsolidatedBillingSystem.ErrorLog;
using Serilog;
using Zaldetor.DataAccess.Utils;
using Serilog.Events;
using System.Data;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Zaldetor.Core;
using DevExtreme.AspNet.Data;
using System.IO;
using System.Web.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ConsolidatedBillingSystem.ErrorLog;
using ExpertPdf.HtmlToPdf;
using Path = System.IO.Path;
using Serilog;
using Zaldetor.DataAccess.Utils;
using Hangfire.SqlServer;
using Serilog.Events;
using Document = iTextSharp.text.Document;
using System.Net.Http;
using DevExtreme.AspNet.Data;
using ConsolidatedBillingSystem.ErrorLog;

namespace ConsolidatedBillingSystem.Tiers
{    
    public partial class PrintOnlineTccDetails : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both controls are cleared first, so a request with a missing or unknown number
            // renders them empty instead of with rows restored from view state.
            GvwPaymentInfo.DataSource = null;
            GvwPaymentInfo.DataBind();

            RptIncomeInfo.DataSource = null;
            RptIncomeInfo.DataBind();


            var sentTccNo = !string.IsNullOrEmpty(Request.QueryString["tccNo"]) ? Request.QueryString["tccNo"] : null;


            string tccNoStr;
            // Request.Params searches the query string, form fields, cookies and server variables,
            // so a posted tccNo field is accepted as well as a query string value.
            if (!String.IsNullOrEmpty(Request.Params["tccNo"]))
            {
                tccNoStr = Request.Params["tccNo"];
            }
            else
            {
                LblMsg.Text = "Invalid Tcc No. Supplied. No Record Found!";
                PhTccDetailsTables.Visible = false;//hide information
                return;
            }
            GetTccInfo(tccNoStr);
        }


        protected void BtnSetPrintedValue_OnClick(object sender, EventArgs e)
        {
        }

        [Obsolete]
        private void ConvertToPdf()
        {
            string url = "PrintOnlineTccDetails.aspx";

            PdfConverter pdfConverter = new PdfConverter();
            var pdfBytes = pdfConverter.GetPdfBytesFromUrl(url);

            // The content type and the attachment header make the browser save the response as a
            // PDF file instead of showing a page.
            Response.ContentType = "application/pdf";
            Response.AddHeader("content-disposition",
            "attachment;filename=TestPage.pdf");
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            StringWriter stringWriter = new StringWriter();

            System.Web.UI.Page page = this.Page;
            HtmlTextWriter hw = new HtmlTextWriter(stringWriter);
            // The current page, with whatever data is bound to it, is rendered to an HTML string
            // that becomes the PDF's source.
            page.RenderControl(hw);



            // The page's scripts (the postback script of its links) are left out: HtmlWorker would print their text.
            StringReader sr = new StringReader(Regex.Replace(stringWriter.ToString(), "<script.*?</script>", "", RegexOptions.Singleline));
            // A4 page with 10-point left and right margins, a 100-point top margin and no bottom
            // margin.
            Document pdfDoc = new Document(PageSize.A4, 10f, 10f, 100f, 0f);
            HtmlWorker htmlparser = new HtmlWorker(pdfDoc);
            // Attaching the writer to the response stream sends the PDF bytes to the client as the
            // parser adds content; Close completes the file.
            PdfWriter.GetInstance(pdfDoc, Response.OutputStream);
            pdfDoc.Open();
            htmlparser.Parse(sr);
            pdfDoc.Close();

            Response.Write(pdfDoc);
            // Response.End stops the request, so the normal page markup is not added after the
            // PDF.
            Response.End();
        }

        private void GetTccInfo(string sentTccNo)
        {
            // The number is escaped so characters such as a slash or a space stay inside one path
            // segment; for example, A/1 is sent as A%2F1.
            HttpServiceWrapper serviceRequest = new HttpServiceWrapper(Global.Configs.TaxSmartUrl);
            TccResponseData<PushParentPaymentInfoDl> pushTransResponse =
                serviceRequest.GetRemoteService<TccResponseData<PushParentPaymentInfoDl>>(
                    "api/tcc/clearance/fetchTccDetailsWebsite/" + Uri.EscapeDataString(sentTccNo));

            // An empty income list is treated as an unknown certificate, whatever the payment and
            // business lists contain.
            if (pushTransResponse.RecordResponseObject.PushChildIncomeInfoDl.Count > 0)
            {
                // The taxpayer grid gets the first income record in the order returned, while the
                // label takes the record with the largest TaxYear; with TaxYear values 3, 5 and 4
                // the label shows 5.
                IEnumerable<PushChildIncomeInfoDl> childRecord = pushTransResponse.RecordResponseObject.PushChildIncomeInfoDl.ToList().Take(1);
                IEnumerable<PushChildIncomeInfoDl> resultData = pushTransResponse.RecordResponseObject.PushChildIncomeInfoDl.ToList().OrderByDescending(x => x.TaxYear).Take(1);
                var mResultData = resultData.FirstOrDefault();
                lblAssYear.Text = mResultData.TaxYear.ToString();

                GvwIncomeInfo.DataSource = pushTransResponse.RecordResponseObject.PushChildIncomeInfoDl;
                GvwIncomeInfo.DataBind();
                RptIncomeInfo.DataSource = pushTransResponse.RecordResponseObject.PushChildIncomeInfoDl;
                RptIncomeInfo.DataBind();


                // Only the business record with the latest AssessmentYear is shown, but the footer
                // total below sums NetProfit over every business record.
                GvwBusinessProfit.DataSource = pushTransResponse.RecordResponseObject.PushChildBusinessIncomeInfo.ToList().OrderByDescending(x => x.AssessmentYear).Take(1);
                GvwBusinessProfit.DataBind();

                GvwTaxPayer.DataSource = childRecord;
                GvwTaxPayer.DataBind();


                
                #region Calculate the total amount of Income Information senton TCC
                var totalAmountPaid = pushTransResponse.RecordResponseObject.PushChildIncomeInfoDl.Sum(
                    x => x.TaxPaid);
                

                // Footer text is set after DataBind because binding rebuilds the rows; cell Text
                // is not HTML-encoded, so the &nbsp; entities render as spaces.
                GvwIncomeInfo.FooterRow.Cells[1].HorizontalAlign = HorizontalAlign.Right;
                GvwIncomeInfo.FooterRow.Cells[1].Font.Bold = true;
                GvwIncomeInfo.FooterRow.Cells[1].Font.Bold = true;
                GvwIncomeInfo.FooterRow.BackColor = System.Drawing.Color.Black;
                // N2 gives two decimals with group separators; for example, 1234567.5 becomes
                // 1,234,567.50 under an English culture, with =N= placed before it.
                GvwIncomeInfo.FooterRow.Cells[1].Text = "Total Assessed :   &nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + "=N=" + totalAmountPaid.ToString("N2");
                #endregion

                #region Calculate the total amount of Business Profit senton TCC
                var totalNetProfit = pushTransResponse.RecordResponseObject.PushChildBusinessIncomeInfo.Sum(
                    x => x.NetProfit);

                GvwBusinessProfit.FooterRow.Cells[1].HorizontalAlign = HorizontalAlign.Right;
                GvwBusinessProfit.FooterRow.Cells[1].Font.Bold = true;
                GvwBusinessProfit.FooterRow.Cells[1].Font.Bold = true;
                GvwBusinessProfit.FooterRow.BackColor = System.Drawing.Color.Black;
                GvwBusinessProfit.FooterRow.Cells[1].Text = "Total Income Declared :   &nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + "=N=" + totalNetProfit.ToString("N2");
                #endregion

                // Payments are optional: without them the grid is bound empty and its footer shows
                // 0.00 without the =N= prefix.
                if (pushTransResponse.RecordResponseObject.PushChildPaymentInfoDl.Count > 0)
                {
                    GvwPaymentInfo.DataSource = pushTransResponse.RecordResponseObject.PushChildPaymentInfoDl;
                    GvwPaymentInfo.DataBind();

                    #region Calculate the total amount of Sum of payment senton TCC
                    var totalNetAmountPaid = pushTransResponse.RecordResponseObject.PushChildPaymentInfoDl.Sum(
               x => x.AmountPaid);

                    GvwPaymentInfo.FooterRow.Cells[2].HorizontalAlign = HorizontalAlign.Right;
                    GvwPaymentInfo.FooterRow.Cells[2].Font.Bold = true;
                    GvwPaymentInfo.FooterRow.Cells[2].Font.Bold = true;
                    GvwPaymentInfo.FooterRow.BackColor = System.Drawing.Color.Black;
                    GvwPaymentInfo.FooterRow.Cells[2].Text = "Total Payment :   &nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + "=N=" + totalNetAmountPaid.ToString("N2");
                    #endregion
                }
                else
                {
                    GvwPaymentInfo.DataSource = null;
                    GvwPaymentInfo.DataBind();

                    GvwPaymentInfo.FooterRow.Cells[2].HorizontalAlign = HorizontalAlign.Right;
                    GvwPaymentInfo.FooterRow.Cells[2].Font.Bold = true;
                    GvwPaymentInfo.FooterRow.Cells[2].Font.Bold = true;
                    GvwPaymentInfo.FooterRow.BackColor = System.Drawing.Color.Black;
                    GvwPaymentInfo.FooterRow.Cells[2].Text = "Total Payment :   &nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + "0.00";
                }
            }
            else
            {
                LblMsg.Text = "Invalid Tcc No. Supplied. No Record Found!";
                PhTccDetailsTables.Visible = false;//hide information
            }
        }


        protected string InslogintImgs
           {
               get
               {
               // The path comes from the institution code label and is also stored in
               // Session["path"]; InsCmbsImg writes the same key, so the stored value is from
               // whichever property was read last.
               var srcImg = "~/assets/global/img/loginimage/" + LblgeturlInstcode.Text + "/logo.png";
                  Session["path"] = srcImg;
                  return srcImg;
               }
           }

        protected string InsCmbsImg
           {
               get
               {
               var srcImg = "~/assets/global/img/loginimage/" + LblgeturlInstcode.Text + "/CMBSImg.png";
               Session["path"] = srcImg;
                  return srcImg;
               }
           }

        /// <summary>
        /// Marked Obsolete like ConvertToPdf, because an obsolete member may call another obsolete
        /// member without a compiler warning.
        /// </summary>
        [Obsolete]
        protected void BtnPdf_Click(object sender, EventArgs e)
        {
            ConvertToPdf();
        }
    }

}
