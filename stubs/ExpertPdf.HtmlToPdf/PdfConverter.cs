// Stand-in for ExpertPdf.HtmlToPdf's PdfConverter (a commercial HTML-to-PDF renderer that NuGet
// does not serve), with the one member the project calls: GetPdfBytesFromUrl. It fetches the page
// and gives a plain PDF of its text (scripts and styles dropped, one line per block, table cells
// joined with " | "), made with the served iTextSharp.LGPLv2.Core; no layout, images or styling.
// A relative URL is taken relative to the current request's URL, as a browser would, or to the
// current directory outside a request.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace ExpertPdf.HtmlToPdf
{
    public class PdfConverter
    {
        public byte[] GetPdfBytesFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) throw new ArgumentNullException(nameof(url));
            var uri = Resolve(url);
            string html;
            if (uri.IsFile)
            {
                html = File.ReadAllText(uri.LocalPath);
            }
            else
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    try
                    {
                        html = client.DownloadString(uri);
                    }
                    catch (WebException e) when (e.Response != null)
                    {
                        // A page that answers with an error status is rendered as the browser shows it.
                        using (var reader = new StreamReader(e.Response.GetResponseStream(), Encoding.UTF8))
                            html = reader.ReadToEnd();
                    }
                }
            }
            return TextPdf(HtmlText(html));
        }

        private static Uri Resolve(string url)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out var absolute)) return absolute;
            var request = HttpContext.Current?.Request;
            if (request != null) return new Uri(request.Url, url);
            return new Uri(Path.GetFullPath(url));
        }

        private static readonly Regex Dropped = new Regex(@"<(script|style|head|noscript)\b.*?</\1\s*>|<!--.*?-->", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex LineBreaks = new Regex(@"<br\s*/?>|</?(p|div|tr|h[1-6]|li|ul|ol|table|section|header|footer|form|title)\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex CellEnds = new Regex(@"</t[dh]\s*>", RegexOptions.IgnoreCase);
        private static readonly Regex Tags = new Regex(@"<[^>]*>");
        private static readonly Regex Spaces = new Regex(@"[ \t\u00a0]+");

        /// <summary>The text of <paramref name="html"/>, one string per non-empty line.</summary>
        private static string[] HtmlText(string html)
        {
            string text = Dropped.Replace(html, " ");
            text = LineBreaks.Replace(text, "\n");
            text = CellEnds.Replace(text, " | ");
            text = WebUtility.HtmlDecode(Tags.Replace(text, " "));
            var lines = new System.Collections.Generic.List<string>();
            foreach (var raw in text.Split('\n'))
            {
                string line = Spaces.Replace(raw, " ").Trim().TrimEnd('|').Trim();
                if (line.Length > 0) lines.Add(line);
            }
            return lines.ToArray();
        }

        private static byte[] TextPdf(string[] lines)
        {
            using (var output = new MemoryStream())
            {
                var document = new Document(PageSize.A4, 40f, 40f, 40f, 40f);
                PdfWriter.GetInstance(document, output);
                document.Open();
                var font = FontFactory.GetFont(FontFactory.HELVETICA, 10f);
                if (lines.Length == 0) document.Add(new Paragraph(" ", font));
                foreach (var line in lines) document.Add(new Paragraph(line, font));
                document.Close();
                return output.ToArray();
            }
        }
    }
}
