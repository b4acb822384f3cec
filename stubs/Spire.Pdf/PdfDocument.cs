// Stand-in for Spire.PDF (Spire.Pdf.PdfDocument and its page collection). Not the real library
// and no PDF engine: LoadFromFile reads the file's page objects to count the pages and takes the
// orientation from the first page's MediaBox; Print hands the file to the system's PDF handler.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Spire.Pdf.Print;

namespace Spire.Pdf
{
    /// <summary>A PDF file.</summary>
    public class PdfDocument : IDisposable
    {
        private static readonly Regex PageObject = new Regex(@"/Type\s*/Page(?![A-Za-z])");
        private static readonly Regex MediaBox = new Regex(@"/MediaBox\s*\[\s*([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s*\]");

        private string _fileName;

        public PdfPageCollection Pages { get; } = new PdfPageCollection();

        /// <summary>Print settings read from the file.</summary>
        public PdfPrintSettings PrintSettings { get; } = new PdfPrintSettings();

        /// <summary>Reads a PDF file.</summary>
        public void LoadFromFile(string fileName)
        {
            // Latin-1 keeps one character per byte, so the PDF keywords can be searched as text.
            string text = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(fileName));
            _fileName = fileName;
            Pages.Count = PageObject.Matches(text).Count;
            var box = MediaBox.Match(text);
            if (box.Success)
            {
                double width = Math.Abs(Number(box.Groups[3]) - Number(box.Groups[1]));
                double height = Math.Abs(Number(box.Groups[4]) - Number(box.Groups[2]));
                PrintSettings.Landscape = width > height;
            }
        }

        /// <summary>
        /// Prints the file on settings.PrinterName (the default printer when none) through the
        /// system's PDF handler, once per copy. The stand-in cannot pass on page range, duplex,
        /// colour or collation.
        /// </summary>
        public void Print(PdfPrintSettings settings)
        {
            if (_fileName == null)
            {
                throw new InvalidOperationException("No PDF file is loaded.");
            }
            for (int copy = 0; copy < Math.Max((int)settings.Copies, 1); copy++)
            {
                var start = new ProcessStartInfo(_fileName)
                {
                    UseShellExecute = true,
                    CreateNoWindow = true,
                    Verb = string.IsNullOrEmpty(settings.PrinterName) ? "print" : "printto",
                    Arguments = string.IsNullOrEmpty(settings.PrinterName) ? string.Empty : "\"" + settings.PrinterName + "\"",
                };
                using (Process.Start(start))
                {
                }
            }
        }

        /// <summary>Releases the document. LoadFromFile keeps no file open, so there is nothing to free.</summary>
        public void Dispose()
        {
        }

        private static double Number(Group group)
        {
            return double.Parse(group.Value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The pages of a PDF document.</summary>
    public class PdfPageCollection
    {
        public int Count { get; internal set; }
    }

    /// <summary>Page settings of a PDF document.</summary>
    public class PdfPageSettings
    {
    }
}
