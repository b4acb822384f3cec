// Stand-in for Infragistics WPF: not the product. Namespaces of the library that the project
// imports with `using` but takes no type from; each holds one internal marker so that it exists.
namespace Infragistics.Documents { internal static class NamespaceMarker { } }
namespace Infragistics.Documents.Excel.Serialization.OpenXml { internal static class NamespaceMarker { } }
namespace Infragistics.Documents.Report.Document { internal static class NamespaceMarker { } }
namespace Infragistics.Documents.Report.Document.Table { internal static class NamespaceMarker { } }
namespace Infragistics.Documents.Report.Text { internal static class NamespaceMarker { } }
namespace Infragistics.Documents.Reports.Report.Cell { internal static class NamespaceMarker { } }
namespace Infragistics.Controls.Grids { internal static class NamespaceMarker { } }
namespace Infragistics.Controls.Primitives { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.DataPresenter.Internal { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.Editors.Events { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.Grid { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.Helpers { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.Input.Events { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.Resizing { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.Ribbon { internal static class NamespaceMarker { } }
namespace Infragistics.Windows.Themes { internal static class NamespaceMarker { } }
