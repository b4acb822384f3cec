// Stand-in for Spire.PDF (Spire.Pdf.Print.PdfPrintSettings). Not the real library: the settings
// keep their values.
using System.Drawing.Printing;

namespace Spire.Pdf.Print
{
    /// <summary>How a PDF document is printed.</summary>
    public class PdfPrintSettings
    {
        public bool Landscape { get; set; }
        public string PrinterName { get; set; }
        public bool Color { get; set; } = true;
        public Duplex Duplex { get; set; } = Duplex.Default;
        public short Copies { get; set; } = 1;
        public bool Collate { get; set; }

        /// <summary>First and last page to print (1-based); 0 when the whole document is printed.</summary>
        internal int FromPage { get; private set; }
        internal int ToPage { get; private set; }

        public void SelectPageRange(int fromPage, int toPage)
        {
            FromPage = fromPage;
            ToPage = toPage;
        }
    }
}
