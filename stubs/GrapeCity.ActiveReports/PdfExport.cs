// Stand-in for GrapeCity ActiveReports (GrapeCity.ActiveReports.Export.Pdf.Section.PdfExport). Not
// the real library and no PDF engine: it writes a valid PDF file with one blank page of the right
// size for each page of the document, so that the file can be stored, mailed, opened and counted.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GrapeCity.ActiveReports.Document;

namespace GrapeCity.ActiveReports.Export.Pdf.Section
{
    /// <summary>Writes a document as PDF.</summary>
    public class PdfExport
    {
        /// <summary>Writes <paramref name="document"/> to <paramref name="stream"/>.</summary>
        public void Export(SectionDocument document, Stream stream)
        {
            var objects = new List<string>();
            var kids = new StringBuilder();
            for (int i = 0; i < document.Pages.Count; i++)
            {
                kids.AppendFormat("{0} 0 R ", i + 3);
            }
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add(string.Format("<< /Type /Pages /Kids [{0}] /Count {1} >>", kids.ToString().TrimEnd(), document.Pages.Count));
            foreach (var page in document.Pages)
            {
                // Inches to points.
                objects.Add(string.Format(CultureInfo.InvariantCulture, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0:0.##} {1:0.##}] >>", page.Width * 72, page.Height * 72));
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
