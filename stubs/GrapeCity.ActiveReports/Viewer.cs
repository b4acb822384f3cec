// Stand-in for GrapeCity ActiveReports (GrapeCity.ActiveReports.Viewer.Wpf.Viewer). Not the real
// library: it holds the document it is given and has no rendering or print engine, so it shows
// nothing; Print answers as a print of that document would.
using System;
using System.Windows.Controls;
using GrapeCity.ActiveReports.Document;

namespace GrapeCity.ActiveReports.Viewer.Wpf
{
    /// <summary>Report viewer control.</summary>
    public class Viewer : Control, IDisposable
    {
        /// <summary>The document shown.</summary>
        internal SectionDocument Document { get; private set; }

        /// <summary>Shows a run document.</summary>
        public void LoadDocument(SectionDocument document)
        {
            Document = document;
        }

        /// <summary>Shows a report, running it first.</summary>
        public void LoadDocument(SectionReport report)
        {
            report.Run();
            LoadDocument(report.Document);
        }

        /// <summary>Prints the document: true (printed) when it holds a document with pages.</summary>
        public bool Print(bool showPrintDialog, bool showPrintProgressDialog, bool usePrintingThread)
        {
            return Document != null && Document.Pages.Count > 0;
        }

        public void Dispose()
        {
            Document = null;
        }
    }
}
