// Stand-in for the product's web API server: request routing, sign-in (auth/login, auth/me,
// auth/refresh), the Bearer check and the generic resources (list/search, get, create, update,
// bulk upsert, delete) for any resource name.
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PeldeRel.Server;

public partial class Api
{
    readonly Store store;

    /// <summary>The folder whose files are downloaded by name (the launcher's libraries and update packages).</summary>
    readonly string files;

    public Api(Store store, string files) { this.store = store; this.files = Path.GetFullPath(files); }

    /// <summary>One request as the handlers see it.</summary>
    public class Call
    {
        public HttpContext Http;
        public string Method;
        /// <summary>Path segments after the api/v1 prefix, e.g. ["m_suppliers", "12"].</summary>
        public string[] Seg;
        public Dictionary<string, string> Query;
        public JsonNode Body;
        public JsonObject User;
        public int ContractId;
        public int UserId;
    }

    public async Task Handle(HttpContext http)
    {
        var call = new Call { Http = http, Method = http.Request.Method.ToUpperInvariant() };
        // The client's addresses are "<base>/api" + "/api/v1/<path>": the api and v1 segments in
        // front are skipped however many there are.
        var seg = (http.Request.Path.Value ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();
        while (seg.Count > 0 && (seg[0] == "api" || seg[0] == "v1")) seg.RemoveAt(0);
        call.Seg = seg.ToArray();
        call.Query = http.Request.Query.ToDictionary(q => q.Key, q => q.Value.ToString());
        try
        {
            call.Body = await ReadBody(http.Request);
        }
        catch (JsonException)
        {
            await Reply(http, 400, Error("E0007", "リクエストの形式が正しくありません。"));
            return;
        }

        // Files the launcher downloads without signing in (<base>/System.IO.Compression.dll,
        // <base>/<application_path> of a version, …) are served as they are from the files folder;
        // a path ending in a file name is a file, 404 when the folder does not hold it.
        if (call.Method == "GET" && call.Seg.Length > 0 && Path.HasExtension(call.Seg[^1]))
        {
            var file = Path.GetFullPath(Path.Combine(files, Path.Combine(call.Seg)));
            if (file.StartsWith(files + Path.DirectorySeparatorChar) && File.Exists(file))
            {
                http.Response.ContentType = "application/octet-stream";
                await http.Response.SendFileAsync(file);
            }
            else
            {
                await Reply(http, 404, Error("E0008", "対象データが存在しません。"));
            }
            return;
        }

        JsonNode answer;
        int status = 200;
        lock (store.Gate)
        {
            if (call.Seg.Length == 0)
            {
                (status, answer) = (404, Error("E0008", "対象データが存在しません。"));
            }
            else if (call.Seg[0] == "auth" && call.Seg.Length > 1 && call.Seg[1] == "login" && call.Method == "POST")
            {
                (status, answer) = Login(call);
            }
            else if (!Authorize(call))
            {
                // The client recognises an invalid token by an empty code and this exact message.
                (status, answer) = (401, Error("", "トークンが無効です"));
            }
            else
            {
                try
                {
                    (status, answer) = Special(call) ?? Generic(call);
                }
                catch (ApiError e)
                {
                    (status, answer) = (e.Status, Error(e.Code, e.Message));
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    (status, answer) = (500, Error("E0070", e.Message));
                }
            }
        }
        if (answer is JsonObject o && o.TryGetPropertyValue("__total", out var total))
        {
            http.Response.Headers["x-total"] = Store.Text(total);
            answer = o["rows"];
        }
        await Reply(http, status, answer);
    }

    /// <summary>A refusal in the error shape the client reads: {code, message} with a 4xx/5xx status.</summary>
    public class ApiError : Exception
    {
        public int Status;
        public string Code;
        public ApiError(int status, string code, string message) : base(message) { Status = status; Code = code; }
    }

    public static JsonObject Error(string code, string message) => new() { ["code"] = code, ["message"] = message };

    static async Task Reply(HttpContext http, int status, JsonNode body)
    {
        http.Response.StatusCode = status;
        http.Response.ContentType = "application/json; charset=utf-8";
        await http.Response.WriteAsync(body == null ? "[]" : body.ToJsonString(Store.JsonOptions), Encoding.UTF8);
    }

    /// <summary>JSON bodies as sent; form and multipart bodies as one object (files as base64).</summary>
    static async Task<JsonNode> ReadBody(HttpRequest req)
    {
        if (req.HasFormContentType)
        {
            var form = await req.ReadFormAsync();
            var o = new JsonObject();
            // Whole numbers as numbers (flags such as is_ScanSave "0"/"1" are read back as bool or int); "01" stays text.
            foreach (var (k, v) in form) o[k] = long.TryParse(v.ToString(), out var n) && n.ToString() == v.ToString() ? JsonValue.Create(n) : v.ToString();
            foreach (var f in form.Files)
            {
                using var ms = new MemoryStream();
                await f.CopyToAsync(ms);
                // logo_image_file → logo_image_base64, as the client reads the stored image back.
                var name = f.Name.EndsWith("_file") ? f.Name[..^5] + "_base64" : f.Name + "_base64";
                o[name] = Convert.ToBase64String(ms.ToArray());
                o[f.Name.EndsWith("_file") ? f.Name[..^5] + "_name" : f.Name + "_name"] = f.FileName;
            }
            return o;
        }
        using var reader = new StreamReader(req.Body, Encoding.UTF8);
        var text = await reader.ReadToEndAsync();
        return string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text);
    }

    #region sign-in

    JsonObject FindUser(int id) => store.Table("m_login_users").FirstOrDefault(u => Store.Num(u["id"]) == id);

    bool Authorize(Call call)
    {
        var header = call.Http.Request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return false;
        var token = header[7..].Trim();
        if (!store.Sessions.TryGetValue(token, out var session) || session.expires < DateTime.Now) return false;
        var userId = session.userId;
        call.User = FindUser(userId);
        if (call.User == null) return false;
        call.UserId = userId;
        call.ContractId = (int)Store.Dec(call.User["m_contract_id"]);
        return true;
    }

    JsonObject ContractOf(int contractId) =>
        store.Table("m_contracts").FirstOrDefault(c => Store.Num(c["m_contract_id"]) == contractId);

    /// <summary>
    /// auth/login (form body: grant_type, scope, login_id, password, log_flag). The password or the
    /// temporary password (wrk_password, before wrk_password_limit) of a stored user is accepted while
    /// the user's contract and a licence are in their periods; otherwise {code,message} with the code
    /// the client branches on (E0009 wrong id/password, E0021, E0137, E0011).
    /// </summary>
    (int, JsonNode) Login(Call call)
    {
        var form = call.Body as JsonObject ?? new JsonObject();
        var loginId = Store.Text(form["login_id"]) ?? "";
        var password = Store.Text(form["password"]) ?? "";
        var user = store.Table("m_login_users").FirstOrDefault(u => Store.Text(u["login_id"]) == loginId && u["deleted_at"] == null);
        if (user == null || loginId == "")
            return (401, Error("E0009", "ログインＩＤまたはパスワードが違います。"));

        int workLogin;
        var wrk = Store.Text(user["wrk_password"]);
        if (password != "" && password == Store.Text(user["password"]))
        {
            workLogin = 0;
        }
        else if (!string.IsNullOrEmpty(wrk) && password == wrk)
        {
            var limit = Store.Date(Store.Text(user["wrk_password_limit"]));
            if (limit.HasValue && limit.Value < DateTime.Now)
                return (401, Error("E0021", "仮パスワードの有効期限が切れています。"));
            workLogin = 1;
        }
        else
        {
            return (401, Error("E0009", "ログインＩＤまたはパスワードが違います。"));
        }

        var contractId = (int)Store.Dec(user["m_contract_id"]);
        var contract = ContractOf(contractId);
        var today = DateTime.Today;
        var start = Store.Date(Store.Text(contract?["contract_period_start"]));
        var end = Store.Date(Store.Text(contract?["contract_period_end"]));
        if (contract == null || (start.HasValue && today < start.Value.Date) || (end.HasValue && today > end.Value.Date))
            return (403, Error("E0137", "契約期間内ではありません。"));

        var licensed = store.Table("m_licenses").Any(l =>
            Store.Num(l["m_contract_id"]) == contractId
            && (Store.Date(Store.Text(l["effective_period_from"])) ?? DateTime.MinValue).Date <= today
            && (Store.Date(Store.Text(l["effective_period_to"])) ?? DateTime.MaxValue).Date >= today);
        if (!licensed)
            return (403, Error("E0011", "ライセンスの有効期限内ではありません。"));

        var userId = (int)Store.Dec(user["id"]);
        var token = NewToken();
        store.Sessions[token] = (userId, DateTime.Now + Store.TokenLife);
        if (Store.Text(form["log_flag"]) == "1")
        {
            user["lasted_login_time"] = Store.Now();
            store.Table("s_loging_users").Add(new JsonObject
            {
                ["id"] = store.NextId("s_loging_users"),
                ["m_contract_id"] = contractId,
                ["m_login_user_id"] = userId,
                ["login_time"] = Store.Now(),
            });
        }
        return (200, new JsonObject
        {
            ["access_token"] = token,
            ["token_type"] = "bearer",
            ["expires_in"] = (int)Store.TokenLife.TotalSeconds,
            ["is_work_login"] = workLogin,
        });
    }

    static string NewToken() => Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");

    /// <summary>auth/me: the signed-in user's record with its contract, plan, settings and permissions.</summary>
    JsonNode Me(Call call)
    {
        var me = Store.Clone(call.User);
        me.Remove("password");
        me.Remove("wrk_password");
        var cid = call.ContractId;
        JsonObject OfContract(string table) =>
            store.Table(table).FirstOrDefault(r => Store.Num(r["m_contract_id"]) == cid) is JsonObject r ? Store.Clone(r) : null;
        JsonArray All(string table, Func<JsonObject, bool> where) =>
            new(store.Table(table).Where(where).Select(r => (JsonNode)Store.Clone(r)).ToArray());

        var contract = ContractOf(cid);
        me["m_contract"] = contract == null ? null : LimitFlags(call, Store.Clone(contract));
        me["m_license"] = OfContract("m_licenses");
        me["m_own_company"] = OfContract("m_own_companies");
        me["m_option_setting"] = store.Table("m_option_settings").FirstOrDefault(r => Store.Num(r["m_login_users_staff_id"]) == call.UserId) is JsonObject os
            ? Store.Clone(os) : OfContract("m_option_settings");
        me["m_versions"] = All("m_versions", r => true);
        var planId = Store.Num(contract?["m_plan_id"]);
        me["m_plan"] = store.Table("m_plans").FirstOrDefault(p => Store.Num(p["id"]) == planId) is JsonObject plan ? Store.Clone(plan) : null;
        me["m_system_setting"] = OfContract("m_system_settings");
        me["m_screen_permissions"] = All("m_screen_permissions", r => true);
        me["m_login_user_connections"] = All("m_login_user_connections", r => Store.Num(r["m_login_user_id"]) == call.UserId);
        me["s_loging_users"] = All("s_loging_users", r => Store.Num(r["m_login_user_id"]) == call.UserId);
        me["StorageVolume"] = StorageVolume(call, contract);
        return me;
    }

    /// <summary>
    /// The contract's limit flags as the client reads them, in place of the stored amounts: 9 when the
    /// limit is reached, 8 when m_service_settings.capacity_alert_percent of it is, otherwise 0 (also
    /// without a limit). capacity_limit: the stored documents against max_capacity + additional_capacity
    /// (MB); download_limit: used_download against download_limit; usage_limit: the projects against
    /// count_creatable_project (-1: unlimited).
    /// </summary>
    JsonObject LimitFlags(Call call, JsonObject contract)
    {
        var alert = Store.Dec(Scoped(call, "m_service_settings").FirstOrDefault()?["capacity_alert_percent"]);
        int Flag(decimal used, decimal limit) => limit <= 0 ? 0 : used >= limit ? 9 : alert > 0 && used * 100 >= limit * alert ? 8 : 0;
        var capacity = (Store.Dec(contract["max_capacity"]) + Store.Dec(contract["additional_capacity"])) * 1024 * 1024;
        contract["capacity_limit"] = Flag(Scoped(call, "t_electric_storages").Sum(d => (decimal)Base64Size(Store.Text(d["s3_path"]))), capacity);
        contract["download_limit"] = Flag(Store.Dec(contract["used_download"]), Store.Dec(contract["download_limit"]));
        contract["usage_limit"] = Flag(Scoped(call, "t_project_bases").Count(), Store.Dec(contract["count_creatable_project"]));
        return contract;
    }

    /// <summary>Capacity and download figures: the contract's limits against the stored documents.</summary>
    JsonObject StorageVolume(Call call, JsonObject contract)
    {
        var docs = Scoped(call, "t_electric_storages").ToList();
        int used = docs.Sum(d => Base64Size(Store.Text(d["s3_path"]))) / (1024 * 1024);
        int capacity = (int)Store.Dec(contract?["max_capacity"]) + (int)Store.Dec(contract?["additional_capacity"]);
        int downloadLimit = (int)Store.Dec(contract?["download_limit"]);
        int usedDownload = (int)Store.Dec(contract?["used_download"]);
        return new JsonObject
        {
            ["capacity_limit"] = (int)Store.Dec(contract?["capacity_limit"]),
            ["used_capacity"] = used,
            ["total_capacity"] = capacity,
            ["available_capacity"] = Math.Max(0, capacity - used),
            ["download_limit"] = downloadLimit,
            ["used_download"] = usedDownload,
            ["total_download"] = downloadLimit,
            ["available_download"] = Math.Max(0, downloadLimit - usedDownload),
        };
    }

    static int Base64Size(string b64) => string.IsNullOrEmpty(b64) ? 0 : b64.Length / 4 * 3 - (b64.EndsWith("==") ? 2 : b64.EndsWith('=') ? 1 : 0);

    /// <summary>auth/refresh: a new token for the same user; the old one stops working.</summary>
    JsonNode Refresh(Call call)
    {
        var old = call.Http.Request.Headers.Authorization.ToString()[7..].Trim();
        store.Sessions.Remove(old);
        var token = NewToken();
        store.Sessions[token] = (call.UserId, DateTime.Now + Store.TokenLife);
        return new JsonObject { ["token"] = token };
    }

    #endregion

    #region generic resources

    /// <summary>The rows of a table the signed-in user's contract may see.</summary>
    public IEnumerable<JsonObject> Scoped(Call call, string table) =>
        store.Table(table).Where(r => r["deleted_at"] == null
            && (!r.ContainsKey("m_contract_id") || r["m_contract_id"] == null || Store.Num(r["m_contract_id"]) == call.ContractId));

    /// <summary>A list answer: the rows after filter and sort, cut to limit; x-total is the count before the cut.</summary>
    public static JsonObject ListAnswer(IEnumerable<JsonObject> rows, Dictionary<string, string> query, bool filter = true)
    {
        var list = filter ? Store.Filter(rows, query) : rows.ToList();
        list = Store.Sort(list, query.GetValueOrDefault("sort"));
        var total = list.Count;
        if (int.TryParse(query.GetValueOrDefault("limit"), out var limit) && limit > 0) list = list.Take(limit).ToList();
        return new JsonObject
        {
            ["__total"] = total,
            ["rows"] = new JsonArray(list.Select(r => (JsonNode)Store.Clone(r)).ToArray()),
        };
    }

    static bool IsId(string s) => long.TryParse(s, out _);

    /// <summary>
    /// Any resource path: GET list (filters, sort, limit, x-total) or GET …/{id}; POST a record
    /// (create) or a list (upsert by id); POST …/{id} (update); DELETE with an id list. A sub-path
    /// that is not an id (e.g. t_billing_summaries/first) is a table of its own.
    /// </summary>
    (int, JsonNode) Generic(Call call)
    {
        var seg = call.Seg;
        string id = seg.Length > 1 && IsId(seg[^1]) ? seg[^1] : null;
        var table = string.Join("/", id == null ? seg : seg[..^1]);

        switch (call.Method)
        {
            case "GET":
                // m_suppliers closing_date: the customer's billing closing day, any of c_closing_date1 … 3.
                if (id == null && table == "m_suppliers" && call.Query.TryGetValue("closing_date", out var day))
                    return (200, ListAnswer(Scoped(call, table).Where(r => Enumerable.Range(1, 3).Any(n => Store.Matches(r, "c_closing_date" + n, day))), call.Query));
                if (id == null) return (200, ListAnswer(Scoped(call, table), call.Query));
                var one = Scoped(call, table).FirstOrDefault(r => Store.Text(r["id"]) == id);
                return one == null ? (404, Error("E0008", "対象データが存在しません。")) : (200, Store.Clone(one));

            case "POST":
                if (call.Body is JsonArray list)
                {
                    var saved = new JsonArray();
                    foreach (var item in list.OfType<JsonObject>()) saved.Add(Save(call, table, item, null));
                    return (200, saved);
                }
                if (call.Body is JsonObject rec)
                {
                    if (id != null && Scoped(call, table).All(r => Store.Text(r["id"]) != id))
                        return (404, Error("E0008", "対象データが存在しません。"));
                    return (200, Save(call, table, rec, id));
                }
                return (400, Error("E0007", "登録対象データがありません。"));

            case "DELETE":
                {
                    var ids = IdsOf(call.Body);
                    if (id != null) ids.Add(id);
                    var rows = store.Table(table);
                    var gone = rows.Where(r => ids.Contains(Store.Text(r["id"])) && Scoped(call, table).Contains(r)).ToList();
                    if (ReferencedBy(call, table, gone) is string other)
                        return (404, Error("E0018", $"該当データが参照設定されているため、削除処理を取り消します。（{other}）"));
                    foreach (var r in gone) rows.Remove(r);
                    return (200, new JsonArray(gone.Select(r => (JsonNode)Store.Text(r["id"])).ToArray()));
                }
        }
        return (405, Error("E0007", "このメソッドは使えません。"));
    }

    /// <summary>
    /// A master (m_xxxs) row that another table's row names by m_xxx_id (or m_xxx_id1, m_xxx_id_2, …)
    /// may not be deleted: the name of the first such table, or null.
    /// </summary>
    string ReferencedBy(Call call, string table, List<JsonObject> rows)
    {
        if (!table.StartsWith("m_") || table.Contains('/') || rows.Count == 0) return null;
        var fk = table.EndsWith("ies") ? table[..^3] + "y_id" : table.EndsWith("s") ? table[..^1] + "_id" : table + "_id";
        var ids = rows.Select(r => Store.Text(r["id"])).ToHashSet();
        foreach (var (name, others) in store.Tables)
        {
            if (name == table) continue;
            foreach (var r in others)
                foreach (var (key, v) in r)
                    if (key.StartsWith(fk) && (key.Length == fk.Length || char.IsDigit(key[^1])) && ids.Contains(Store.Text(v) ?? "")
                        && (!r.ContainsKey("m_contract_id") || Store.Num(r["m_contract_id"]) == call.ContractId))
                        return name;
        }
        return null;
    }

    /// <summary>The ids of a delete body: [{"id":"3"},…], {"id":["1","2"]}, {"id":"3"} or [3,…].</summary>
    public static HashSet<string> IdsOf(JsonNode body)
    {
        var ids = new HashSet<string>();
        void Add(JsonNode n)
        {
            switch (n)
            {
                case JsonArray a: foreach (var x in a) Add(x); break;
                case JsonObject o: if (o.TryGetPropertyValue("id", out var v)) Add(v); break;
                case JsonValue: var s = Store.Text(n); if (!string.IsNullOrEmpty(s)) ids.Add(s.Trim()); break;
            }
        }
        Add(body);
        return ids;
    }

    /// <summary>
    /// Inserts a record (a new id) or updates the stored one named by id (the path's or the body's),
    /// keeping the contract and audit fields the server owns.
    /// </summary>
    public JsonObject Save(Call call, string table, JsonObject item, string id)
    {
        var rec = Store.Clone(item);
        id ??= Store.Text(rec["id"]);
        var rows = store.Table(table);
        var existing = string.IsNullOrEmpty(id) || id == "0" ? null : Scoped(call, table).FirstOrDefault(r => Store.Text(r["id"]) == id);
        foreach (var k in new[] { "m_contract_id", "created_user", "created_at", "updated_user", "updated_at", "deleted_at", "IsChanged", "IsChecked" })
            rec.Remove(k);
        if (existing != null)
        {
            rec.Remove("id");
            foreach (var (k, v) in rec) existing[k] = v?.DeepClone();
            existing["updated_user"] = call.UserId;
            existing["updated_at"] = Store.Now();
            return Store.Clone(existing);
        }
        var created = new JsonObject { ["id"] = store.NextId(table) };
        rec.Remove("id");
        foreach (var (k, v) in rec) created[k] = v?.DeepClone();
        created["m_contract_id"] = call.ContractId;
        created["created_user"] = call.UserId;
        created["created_at"] = Store.Now();
        created["updated_user"] = call.UserId;
        created["updated_at"] = Store.Now();
        rows.Add(created);
        return Store.Clone(created);
    }

    #endregion
}
