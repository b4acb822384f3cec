// Stand-in for AdvanceSoftware VBReport (AdvanceSoftware.VBReport.Wpf.ViewerControl, assembly
// VBReport.Wpf.Viewer.v10). Not the real library: it holds the document it is given and has no
// rendering engine, so it shows nothing.
using System.Windows.Controls;

namespace AdvanceSoftware.VBReport.Wpf
{
    /// <summary>Report preview control.</summary>
    public class ViewerControl : Control
    {
        /// <summary>The document shown.</summary>
        public Document Document { get; set; }

        /// <summary>Removes the document shown.</summary>
        public void Clear()
        {
            Document = null;
        }
    }
}
