// Stand-in for DevExpress RichEdit: RTF→HTML through RtfPipe and a plain-text PDF through PDFsharp, no layout of images.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.XtraRichEdit.API.Layout;
using DevExpress.XtraRichEdit.API.Native;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace DevExpress.XtraRichEdit
{
    /// <summary>Holds one RTF document and exports it as HTML (via RtfPipe) or as a plain-text PDF (via PDFsharp).</summary>
    public class RichEditDocumentServer : IDisposable
    {
        private const double FontSize = 11;
        private const double TitleSize = 16;

        static RichEditDocumentServer()
        {
            // RTF text is usually in a Windows code page (\ansicpg1252), which .NET Core only knows through this provider.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public string RtfText { get; set; }

        public Document Document { get; } = new Document();

        public DocumentLayout DocumentLayout { get; } = new DocumentLayout();

        /// <summary>The RTF converted to an HTML fragment; empty when there is no RTF.</summary>
        public string HtmlText
        {
            get { return string.IsNullOrEmpty(RtfText) ? string.Empty : RtfPipe.Rtf.ToHtml(RtfText, new RtfPipe.RtfHtmlSettings()); }
        }

        /// <summary>Writes an A4 PDF: the title as document title and heading, then the text wrapped to the section's margins.</summary>
        public void ExportToPdf(Stream stream)
        {
            DejaVuFontResolver.EnsureInstalled();
            string title = Document.DocumentProperties.Title ?? string.Empty;
            Section section = Document.GetSection(null);
            // Document units (1/300 inch) to points (1/72 inch).
            double left = section.Margins.Left * 72 / 300;
            double width = (section.Page.Width - section.Margins.Left - section.Margins.Right) * 72 / 300;

            using (PdfDocument pdf = new PdfDocument())
            {
                pdf.Info.Title = title;
                XFont titleFont = new XFont("DejaVu Sans", TitleSize, XFontStyleEx.Bold);
                XFont bodyFont = new XFont("DejaVu Sans", FontSize, XFontStyleEx.Regular);
                XGraphics measure = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);
                XGraphics gfx = null;
                double y = 0;
                double bottom = 0;

                // Draws one line, starting a new page (with the left margin as top and bottom margin) when it does not fit.
                void Write(string line, XFont font)
                {
                    double height = font.GetHeight();
                    if (gfx == null || y + height > bottom)
                    {
                        gfx?.Dispose();
                        PdfPage page = pdf.AddPage();
                        gfx = XGraphics.FromPdfPage(page);
                        y = left;
                        bottom = page.Height.Point - left;
                    }
                    gfx.DrawString(line, font, XBrushes.Black, new XPoint(left, y), XStringFormats.TopLeft);
                    y += height;
                }

                foreach (string line in Wrap(measure, title, titleFont, width))
                {
                    Write(line, titleFont);
                }
                Write(string.Empty, bodyFont);
                foreach (string paragraph in GetPlainText().Split('\n'))
                {
                    foreach (string line in Wrap(measure, paragraph, bodyFont, width))
                    {
                        Write(line, bodyFont);
                    }
                }
                gfx.Dispose();
                measure.Dispose();
                pdf.Save(stream, false);
            }
        }

        public void Dispose()
        {
        }

        /// <summary>The document text: RtfPipe's HTML with block ends as line breaks, tags removed and entities decoded.</summary>
        private string GetPlainText()
        {
            string html = HtmlText;
            html = Regex.Replace(html, @"<span style=""display:inline-block[^""]*""></span>", " ");
            html = Regex.Replace(html, @"<br\s*/?>|</(p|div|li|tr|h[1-6])>", "\n", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<[^>]*>", string.Empty);
            return WebUtility.HtmlDecode(html).Replace("\r", string.Empty).TrimEnd('\n');
        }

        /// <summary>Splits a paragraph into lines no wider than the width, breaking at spaces; an empty paragraph gives one empty line.</summary>
        private static List<string> Wrap(XGraphics measure, string paragraph, XFont font, double width)
        {
            List<string> lines = new List<string>();
            string line = string.Empty;
            foreach (string word in paragraph.Split(' '))
            {
                string candidate = line.Length == 0 ? word : line + " " + word;
                if (line.Length > 0 && measure.MeasureString(candidate, font).Width > width)
                {
                    lines.Add(line);
                    candidate = word;
                }
                line = candidate;
            }
            lines.Add(line);
            return lines;
        }
    }
}
