// Stand-in for Telerik Reporting (a commercial renderer that NuGet does not serve), with just what
// the project calls: a TypeReportSource naming the report type and its parameters, and
// ReportProcessor.RenderReport("PDF", source, deviceInfo) giving RenderingResult.DocumentBytes.
// The project has no report definitions, so the PDF is a plain one of the data given: the report
// type's name and each parameter's name and value, one line each, made with the served
// iTextSharp.LGPLv2.Core.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Telerik.Reporting
{
    public class Parameter
    {
        public Parameter()
        {
        }

        public Parameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }

    public class ParameterCollection : Collection<Parameter>
    {
    }

    public abstract class ReportSource
    {
        public ParameterCollection Parameters { get; } = new ParameterCollection();
    }

    public class TypeReportSource : ReportSource
    {
        /// <summary>The report class's assembly-qualified name.</summary>
        public string TypeName { get; set; }
    }
}

namespace Telerik.Reporting.Processing
{
    public class RenderingResult
    {
        internal RenderingResult(byte[] documentBytes, string mimeType)
        {
            DocumentBytes = documentBytes;
            MimeType = mimeType;
        }

        public byte[] DocumentBytes { get; }

        public string MimeType { get; }
    }

    public class ReportProcessor
    {
        /// <summary>Renders <paramref name="reportSource"/>; only the format "PDF" is there.</summary>
        public RenderingResult RenderReport(string format, ReportSource reportSource, Hashtable deviceInfo)
        {
            if (reportSource == null) throw new ArgumentNullException(nameof(reportSource));
            if (!string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("This stand-in for Telerik Reporting renders only the format PDF, not '" + format + "'.");

            // The report class's name, without its assembly.
            string title = ((reportSource as TypeReportSource)?.TypeName ?? reportSource.GetType().Name).Split(',')[0].Trim();
            using (var output = new MemoryStream())
            {
                var document = new Document(PageSize.A4, 50f, 50f, 50f, 50f);
                PdfWriter.GetInstance(document, output);
                document.Open();
                document.AddTitle(title);
                document.Add(new Paragraph(title, FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 14f)));
                var font = FontFactory.GetFont(FontFactory.HELVETICA, 11f);
                foreach (var parameter in reportSource.Parameters)
                    document.Add(new Paragraph(parameter.Name + ": " + Convert.ToString(parameter.Value), font));
                document.Close();
                return new RenderingResult(output.ToArray(), "application/pdf");
            }
        }
    }
}
