// Stand-in for Prism; not the real library. The project only imports these namespaces
// (no type of them is used), so each holds one internal placeholder for the import to compile.
namespace Prism.Events { internal static class NamespacePlaceholder { } }
namespace Prism.Regions { internal static class NamespacePlaceholder { } }
namespace Prism.Services { internal static class NamespacePlaceholder { } }
namespace Prism.Common { internal static class NamespacePlaceholder { } }
