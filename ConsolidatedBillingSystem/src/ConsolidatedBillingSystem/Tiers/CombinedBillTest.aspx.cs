/*
 * Exports the page as a PDF download: the export click renders the whole page to an HTML string,
 * parses it with iTextSharp's HtmlWorker into an A4 document written straight to the response
 * stream, and ends the response.
 */
using System;
using System.IO;
using System.Web;
using iTextSharp.text;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;
using System.Data.SqlClient;
using System.Net.Http;
using Zaldetor.DataAccess.Utils;
using Zaldetor.DataAccess.Entity;
using Newtonsoft.Json;
using Zaldetor.Core.Entity;
using Serilog;
using Hangfire;
using ConsolidatedBillingSystem.MDAServicePusher;
using Zaldetor.DataAccess;
using System.Web.UI;
using Newtonsoft.Json.Linq;

public class CS : System.Web.UI.Page
{
    protected void btnExport_Click(object sender, EventArgs e)
    {
        Response.ContentType = "application/pdf";
        Response.AddHeader("content-disposition", "attachment;filename=TestPage.pdf");
        Response.Cache.SetCacheability(HttpCacheability.NoCache);
        StringWriter sw = new StringWriter();
        HtmlTextWriter hw = new HtmlTextWriter(sw);

        //To Export all pages
        this.Page.RenderControl(hw);
        
        StringReader sr = new StringReader(sw.ToString());
        // Margins are in points: 10 left, 10 right, 100 top and none at the bottom.
        Document pdfDoc = new Document(PageSize.A4, 10f, 10f, 100f, 0f);
        HtmlWorker htmlparser = new HtmlWorker(pdfDoc);
        PdfWriter writer = PdfWriter.GetInstance(pdfDoc, Response.OutputStream);
        pdfDoc.Open();
        htmlparser.Parse(sr);
        pdfDoc.Close();
        Response.Write(pdfDoc);
        // Ending the response keeps the page's normal HTML from being appended after the PDF
        // bytes.
        Response.End();
    }
}
