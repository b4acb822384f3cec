// Stand-in for the product's web API server: the in-memory record store, seeded from one JSON file,
// with the client's search filters (column=op:value), sort and limit.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace PeldeRel.Server;

public class Store
{
    /// <summary>Every table by resource name; one lock guards them all.</summary>
    public readonly Dictionary<string, List<JsonObject>> Tables = new();
    public readonly object Gate = new();

    /// <summary>Bearer token → m_login_users id and when the token stops working.</summary>
    public readonly Dictionary<string, (int userId, DateTime expires)> Sessions = new();

    /// <summary>How long a token works (the expires_in of auth/login).</summary>
    public static readonly TimeSpan TokenLife = TimeSpan.FromHours(1);

    public Store(string seedPath)
    {
        var seed = JsonNode.Parse(File.ReadAllText(seedPath))!.AsObject();
        foreach (var (name, rows) in seed)
        {
            if (name.StartsWith("//")) continue;
            Tables[name] = rows!.AsArray().Select(r => r!.DeepClone().AsObject()).ToList();
        }
    }

    public List<JsonObject> Table(string name)
    {
        if (!Tables.TryGetValue(name, out var rows)) Tables[name] = rows = new List<JsonObject>();
        return rows;
    }

    public static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

    public int NextId(string table)
    {
        var rows = Table(table);
        return rows.Count == 0 ? 1 : rows.Max(r => Num(r["id"]) is decimal d ? (int)d : 0) + 1;
    }

    #region values

    /// <summary>A JSON value as the text the client's filters compare with (true/false as 1/0).</summary>
    public static string Text(JsonNode node)
    {
        if (node == null) return null;
        if (node is JsonValue v)
        {
            if (v.TryGetValue(out bool b)) return b ? "1" : "0";
            if (v.TryGetValue(out string s)) return s;
            return v.ToJsonString();
        }
        return node.ToJsonString();
    }

    public static decimal? Num(JsonNode node)
    {
        var s = Text(node);
        return decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : null;
    }

    public static decimal Dec(JsonNode node) => Num(node) ?? 0m;

    static readonly Regex MonthOnly = new(@"^(\d{4})[/-]?(\d{2})$");

    public static DateTime? Date(string s)
    {
        if (string.IsNullOrWhiteSpace(s)) return null;
        var m = MonthOnly.Match(s);
        if (m.Success)
        {
            int year = int.Parse(m.Groups[1].Value), month = int.Parse(m.Groups[2].Value);
            // A zero-padded code such as "000003" is not a month.
            return year >= 1 && month >= 1 && month <= 12 ? new DateTime(year, month, 1) : null;
        }
        return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;
    }

    /// <summary>
    /// Compares a stored value with a value from the query: as numbers when both are numbers, as dates
    /// when both are dates (to the query's precision: a month or a day), otherwise as text.
    /// </summary>
    public static int Compare(string stored, string query)
    {
        if (stored == null) return query == null ? 0 : -1;
        if (query == null) return 1;
        // Codes with leading zeros ("0001") are text, not numbers.
        static bool Code(string s) => s.Length > 1 && s[0] == '0' && s[1] != '.';
        if (decimal.TryParse(stored, NumberStyles.Number, CultureInfo.InvariantCulture, out var a)
            && decimal.TryParse(query, NumberStyles.Number, CultureInfo.InvariantCulture, out var b)
            && !Code(stored) && !Code(query))
            return a.CompareTo(b);
        var da = Date(stored);
        var db = Date(query);
        if (da.HasValue && db.HasValue && (!decimal.TryParse(query, out _) || MonthOnly.IsMatch(query.Trim())))
        {
            if (MonthOnly.IsMatch(query.Trim())) return new DateTime(da.Value.Year, da.Value.Month, 1).CompareTo(db.Value);
            if (query.Trim().Length <= 10) return da.Value.Date.CompareTo(db.Value);
            return da.Value.CompareTo(db.Value);
        }
        if (string.Equals(query, "true", StringComparison.OrdinalIgnoreCase)) query = "1";
        if (string.Equals(query, "false", StringComparison.OrdinalIgnoreCase)) query = "0";
        return string.CompareOrdinal(stored, query);
    }

    #endregion

    #region search

    static readonly HashSet<string> Ops = new() { "eq", "neq", "gt", "gte", "lt", "lte", "in", "nin", "btn", "like", "ps", "ss", "nul", "nnul", "likes" };

    /// <summary>Query keys that are not columns.</summary>
    public static readonly HashSet<string> Reserved = new() { "limit", "sort", "offset", "page" };

    /// <summary>
    /// The values a column name reaches in a record: the field itself, a dotted path through related
    /// records (m_supplier_staffs.staff_cd), or else the same field in nested related records.
    /// </summary>
    public static List<JsonNode> Resolve(JsonObject rec, string key, int depth = 0)
    {
        var found = new List<JsonNode>();
        if (rec.TryGetPropertyValue(key, out var direct))
        {
            found.Add(direct);
            return found;
        }
        var dot = key.IndexOf('.');
        if (dot > 0 && rec.TryGetPropertyValue(key[..dot], out var child))
        {
            foreach (var o in Objects(child)) found.AddRange(Resolve(o, key[(dot + 1)..], depth + 1));
            return found;
        }
        if (depth >= 2) return found;
        foreach (var (_, value) in rec)
            if (value is JsonObject || value is JsonArray)
                foreach (var o in Objects(value)) found.AddRange(Resolve(o, key, depth + 1));
        return found;
    }

    static IEnumerable<JsonObject> Objects(JsonNode node) => node switch
    {
        JsonObject o => new[] { o },
        JsonArray a => a.OfType<JsonObject>(),
        _ => Array.Empty<JsonObject>(),
    };

    public static (string op, string value) SplitOp(string raw)
    {
        raw ??= "";
        var colon = raw.IndexOf(':');
        if (colon > 0 && Ops.Contains(raw[..colon])) return (raw[..colon], raw[(colon + 1)..]);
        // nul / nnul need no value and may come bare
        if (raw == "nul" || raw == "nnul") return (raw, "");
        return ("eq", raw);
    }

    static readonly char[] ListSep = { ',' };
    static readonly char[] WordSep = { ',', ' ', '\u3000' };

    public static bool Test(string op, string stored, string value)
    {
        switch (op)
        {
            case "eq": return stored != null && Compare(stored, value) == 0;
            case "neq": return stored == null || Compare(stored, value) != 0;
            case "gt": return stored != null && Compare(stored, value) > 0;
            case "gte": return stored != null && Compare(stored, value) >= 0;
            case "lt": return stored != null && Compare(stored, value) < 0;
            case "lte": return stored != null && Compare(stored, value) <= 0;
            case "in": return stored != null && value.Split(ListSep).Any(v => Compare(stored, v.Trim()) == 0);
            case "nin": return stored == null || !value.Split(ListSep).Any(v => Compare(stored, v.Trim()) == 0);
            case "btn":
                {
                    var parts = value.Split(ListSep, 2);
                    var lo = parts[0].Trim();
                    var hi = parts.Length > 1 ? parts[1].Trim() : "";
                    return stored != null && (lo == "" || Compare(stored, lo) >= 0) && (hi == "" || Compare(stored, hi) <= 0);
                }
            case "like": return stored != null && stored.Contains(value, StringComparison.OrdinalIgnoreCase);
            case "ps": return stored != null && stored.StartsWith(value, StringComparison.OrdinalIgnoreCase);
            case "ss": return stored != null && stored.EndsWith(value, StringComparison.OrdinalIgnoreCase);
            case "likes":
                return stored != null && value.Split(WordSep, StringSplitOptions.RemoveEmptyEntries)
                    .Any(w => stored.Contains(w, StringComparison.OrdinalIgnoreCase));
            case "nul": return string.IsNullOrEmpty(stored);
            case "nnul": return !string.IsNullOrEmpty(stored);
        }
        return false;
    }

    /// <summary>Whether a record meets one column condition (any of the values the column reaches).</summary>
    public static bool Matches(JsonObject rec, string key, string raw)
    {
        var (op, value) = SplitOp(raw);
        var values = Resolve(rec, key);
        if (values.Count == 0) values.Add(null);
        return values.Any(v => Test(op, Text(v), value));
    }

    /// <summary>
    /// Filters rows by the query's column conditions. A condition on a column that no row holds (a
    /// search option the stand-in has no column for) is left out.
    /// </summary>
    public static List<JsonObject> Filter(IEnumerable<JsonObject> rows, IDictionary<string, string> query)
    {
        var list = rows.ToList();
        // x_or=eq:D on columns x_start / x_end: D lies in the period; several of them: in any one.
        var periods = query.Where(q => q.Key.EndsWith("_or") && !string.IsNullOrEmpty(q.Value))
            .Select(q => (start: q.Key[..^3] + "_start", end: q.Key[..^3] + "_end", day: SplitOp(q.Value).value))
            .Where(p => list.Any(r => r.ContainsKey(p.start))).ToList();
        if (periods.Count > 0)
            list = list.Where(r => periods.Any(p => Text(r[p.start]) is string s && Compare(s, p.day) <= 0
                && (Text(r[p.end]) is not string e || Compare(e, p.day) >= 0))).ToList();
        foreach (var (key, raw) in query)
        {
            if (Reserved.Contains(key) || string.IsNullOrEmpty(raw)) continue;
            if (key.EndsWith("_or") && periods.Any(p => p.start == key[..^3] + "_start")) continue;
            var column = key;
            var cond = raw;
            if (!list.Any(r => Resolve(r, key).Count > 0))
            {
                // address / search_address on rows that hold address_1 / address_2: the two joined.
                if ((key == "address" || key == "search_address") && list.Any(r => r.ContainsKey("address_1")))
                {
                    var (aop, avalue) = SplitOp(raw);
                    list = list.Where(r => Test(aop, string.Concat(Text(r["address_1"]), Text(r["address_2"])), avalue)).ToList();
                    continue;
                }
                // x_from / x_to on a column x: the lower / upper bound of a range.
                var bound = key.EndsWith("_from") ? "gte" : key.EndsWith("_to") ? "lte" : null;
                column = bound == null ? null : key[..key.LastIndexOf('_')];
                if (column == null || !list.Any(r => Resolve(r, column).Count > 0)) continue;
                var (op, value) = SplitOp(raw);
                if (op == "eq") cond = bound + ":" + value;
            }
            list = list.Where(r => Matches(r, column, cond)).ToList();
        }
        return list;
    }

    /// <summary>sort=a,-b: ascending by a, then descending by b.</summary>
    public static List<JsonObject> Sort(List<JsonObject> rows, string sort)
    {
        if (string.IsNullOrWhiteSpace(sort)) return rows;
        IOrderedEnumerable<JsonObject> ordered = null;
        foreach (var part in sort.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            var desc = part.StartsWith('-');
            var key = part.TrimStart('-', '+');
            Func<JsonObject, string> sel = r => Text(Resolve(r, key).FirstOrDefault());
            var cmp = Comparer<string>.Create(Compare);
            ordered = ordered == null
                ? (desc ? rows.OrderByDescending(sel, cmp) : rows.OrderBy(sel, cmp))
                : (desc ? ordered.ThenByDescending(sel, cmp) : ordered.ThenBy(sel, cmp));
        }
        return ordered?.ToList() ?? rows;
    }

    #endregion

    public static JsonObject Clone(JsonObject o) => o.DeepClone().AsObject();

    public static readonly JsonSerializerOptions JsonOptions = new()
    {
        Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };
}
