// Stand-in for Livet; not the real library. The project only imports these namespaces
// (no type of them is used), so each holds one internal placeholder for the import to compile.
namespace Livet.Messaging.IO { internal static class NamespacePlaceholder { } }
namespace Livet.Messaging.Information { internal static class NamespacePlaceholder { } }
namespace Livet.EventListeners.WeakEvents { internal static class NamespacePlaceholder { } }
namespace Livet.Converters { internal static class NamespacePlaceholder { } }
