// Stand-in for the product's web API server: the operations that are not plain record access
// (numbering, closing and cancel, copies, dashboard figures, report rows, storage entries, ...),
// each in its plainest form, computed from the stored records the request names.
using System.Text.Json.Nodes;

namespace PeldeRel.Server;

public partial class Api
{
    /// <summary>The answer of a special operation, or null when the path is a plain resource.</summary>
    (int, JsonNode)? Special(Call call)
    {
        var s = call.Seg;
        var path = string.Join("/", s);
        var m = call.Method;

        if (path == "auth/me" && m == "GET") return (200, Me(call));
        if (path == "auth/refresh" && m == "POST") return (200, Refresh(call));
        return null;
    }
}
