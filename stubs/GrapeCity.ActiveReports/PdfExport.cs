// Stand-in for GrapeCity ActiveReports (GrapeCity.ActiveReports.Export.Pdf.Section.PdfExport). Not
// the real library and no PDF engine: it writes a valid PDF file with one page of the right size for
// each page of the document, carrying the page's texts at their places (in a Japanese font the
// reader supplies), so that the file can be stored, mailed, opened and counted.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.ActiveReports.Document;

namespace GrapeCity.ActiveReports.Export.Pdf.Section
{
    /// <summary>Writes a document as PDF.</summary>
    public class PdfExport
    {
        /// <summary>Font size of the texts, in points.</summary>
        private const float FontSize = 9f;

        /// <summary>Writes <paramref name="document"/> to <paramref name="stream"/>.</summary>
        public void Export(SectionDocument document, Stream stream)
        {
            // 1 catalog, 2 page tree, 3-5 the font; then each page and its contents.
            var objects = new List<string>();
            var kids = new StringBuilder();
            for (int i = 0; i < document.Pages.Count; i++)
            {
                kids.AppendFormat("{0} 0 R ", 6 + i * 2);
            }
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add(string.Format("<< /Type /Pages /Kids [{0}] /Count {1} >>", kids.ToString().TrimEnd(), document.Pages.Count));
            objects.Add("<< /Type /Font /Subtype /Type0 /BaseFont /HeiseiMin-W3 /Encoding /UniJIS-UCS2-H /DescendantFonts [4 0 R] >>");
            objects.Add("<< /Type /Font /Subtype /CIDFontType0 /BaseFont /HeiseiMin-W3 /CIDSystemInfo << /Registry (Adobe) /Ordering (Japan1) /Supplement 2 >> /FontDescriptor 5 0 R >>");
            objects.Add("<< /Type /FontDescriptor /FontName /HeiseiMin-W3 /Flags 6 /FontBBox [-123 -257 1001 910] /ItalicAngle 0 /Ascent 723 /Descent -241 /CapHeight 709 /StemV 69 >>");
            foreach (var page in document.Pages)
            {
                // Inches to points; PDF measures from the bottom-left corner.
                var contents = new StringBuilder();
                foreach (var item in page.Items)
                {
                    string hex = string.Concat(Encoding.BigEndianUnicode.GetBytes(item.Text).Select(b => b.ToString("X2")));
                    contents.AppendFormat(CultureInfo.InvariantCulture, "BT /F1 {0} Tf {1:0.##} {2:0.##} Td <{3}> Tj ET\n",
                        FontSize, item.X * 72, (page.Height - item.Y) * 72 - FontSize, hex);
                }
                objects.Add(string.Format(CultureInfo.InvariantCulture, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0:0.##} {1:0.##}] /Resources << /Font << /F1 3 0 R >> >> /Contents {2} 0 R >>",
                    page.Width * 72, page.Height * 72, objects.Count + 2));
                objects.Add(string.Format("<< /Length {0} >>\nstream\n{1}endstream", contents.Length, contents));
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.AppendFormat("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]);
            }
            int xref = pdf.Length;
            pdf.AppendFormat("xref\n0 {0}\n0000000000 65535 f \n", objects.Count + 1);
            foreach (var offset in offsets)
            {
                pdf.AppendFormat("{0:D10} 00000 n \n", offset);
            }
            pdf.AppendFormat("trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{1}\n%%EOF\n", objects.Count + 1, xref);

            var bytes = Encoding.ASCII.GetBytes(pdf.ToString());
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }
    }
}
