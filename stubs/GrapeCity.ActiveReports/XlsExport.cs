// Stand-in for GrapeCity ActiveReports (GrapeCity.ActiveReports.Export.Excel.Section.XlsExport). Not
// the real library and no layout engine: it writes an .xlsx workbook (with ClosedXML) holding one
// sheet per page of the document; the texts of a page are put in rows from top to bottom, each row
// holding the texts at one height from left to right.
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using GrapeCity.ActiveReports.Document;

namespace GrapeCity.ActiveReports.Export.Excel.Section
{
    /// <summary>Writes a document as an Excel workbook.</summary>
    public class XlsExport
    {
        /// <summary>Writes <paramref name="document"/> to <paramref name="stream"/>.</summary>
        public void Export(SectionDocument document, Stream stream)
        {
            using (var workbook = new XLWorkbook())
            {
                for (int i = 0; i < document.Pages.Count; i++)
                {
                    var sheet = workbook.AddWorksheet((i + 1).ToString());
                    var rows = document.Pages[i].Items.GroupBy(item => item.Y).OrderBy(g => g.Key).ToList();
                    for (int r = 0; r < rows.Count; r++)
                    {
                        var cells = rows[r].OrderBy(item => item.X).ToList();
                        for (int c = 0; c < cells.Count; c++)
                        {
                            sheet.Cell(r + 1, c + 1).SetValue(cells[c].Text);
                        }
                    }
                }
                // A workbook needs at least one sheet.
                if (document.Pages.Count == 0)
                {
                    workbook.AddWorksheet("1");
                }
                workbook.SaveAs(stream);
            }
        }
    }
}
