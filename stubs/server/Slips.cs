// Stand-in for the product's web API server: projects and purchases with their slips (headers and
// detail rows per slip type), copies, status copies, deletes, credit check and deposits.
using System.Text.Json.Nodes;

namespace PeldeRel.Server;

public partial class Api
{
    /// <summary>Where a project or a purchase and its slips are kept.</summary>
    public class SlipKind
    {
        public string Bases, Headers, Details, Prefix, BaseKey, CodeKey;
        public int NumberingType;
        /// <summary>slip_type → the name in the detail answer (t_project_slip_{name}_header/_details).</summary>
        public Dictionary<int, string> Slips;
        /// <summary>base status → the slip type its rows belong to (for status copies).</summary>
        public Dictionary<int, int> StatusSlip;
        /// <summary>The slip types whose rows are costs.</summary>
        public int[] CostSlips;
    }

    static readonly SlipKind Project = new()
    {
        Bases = "t_project_bases", Headers = "t_project_slip_headers", Details = "t_project_slip_details",
        Prefix = "t_project_slip_", BaseKey = "t_project_base_id", CodeKey = "project_code", NumberingType = 1,
        Slips = new() { [1] = "estimate", [2] = "sale", [3] = "advance", [4] = "temporary", [5] = "invoice", [6] = "order", [7] = "cost1", [8] = "cost2", [9] = "cost3", [10] = "cost" },
        StatusSlip = new() { [1] = 1, [3] = 2, [4] = 2, [5] = 5 },
        CostSlips = new[] { 7, 8, 9, 10 },
    };

    static readonly SlipKind Purchase = new()
    {
        Bases = "t_purchase_bases", Headers = "t_purchase_slip_headers", Details = "t_purchase_slip_details",
        Prefix = "t_purchase_slip_", BaseKey = "t_purchase_base_id", CodeKey = "purchase_code", NumberingType = 2,
        Slips = new() { [13] = "order", [14] = "purchase" },
        StatusSlip = new() { [1] = 13, [2] = 13, [4] = 14 },
        CostSlips = System.Array.Empty<int>(),
    };

    IEnumerable<JsonObject> HeadersOf(Call call, SlipKind k, string baseId) => Scoped(call, k.Headers).Where(h => Same(h[k.BaseKey], baseId));
    IEnumerable<JsonObject> DetailsOf(Call call, SlipKind k, string baseId) => Scoped(call, k.Details).Where(d => Same(d[k.BaseKey], baseId));

    /// <summary>The list screen's status check boxes (sent as name=eq:0 when ticked) → the base status each stands for.</summary>
    static readonly Dictionary<string, int> ProjectStatusBoxes = new()
    {
        ["estimating_status"] = 1, ["discard_status"] = 2, ["ordersReceived_status"] = 3, ["stOrder_status"] = 4, ["ceeds_status"] = 5,
    };

    static readonly Dictionary<string, int> PurchaseStatusBoxes = new()
    {
        ["order_status"] = 1, ["ordersCompleted_status"] = 2, ["orderDiscard_status"] = 3, ["purchase_status"] = 4,
    };

    bool Closed(Call call, SlipKind k, string baseId) =>
        HeadersOf(call, k, baseId).Any(h => h["t_billing_summary_id"] != null || h["t_payment_summary_id"] != null);

    /// <summary>
    /// t_project_bases / t_purchase_bases (GET list): the ticked status boxes keep the bases in any of
    /// those statuses (billingClosed_status / paymentClosed_status: the closed ones), project_status one
    /// status, s_lock_flag the locked ones; the other conditions as for any resource.
    /// </summary>
    (int, JsonNode) BaseSearch(Call call, SlipKind k)
    {
        var boxes = k == Project ? ProjectStatusBoxes : PurchaseStatusBoxes;
        var closedBox = k == Project ? "billingClosed_status" : "paymentClosed_status";
        var query = new Dictionary<string, string>(call.Query);
        var statuses = boxes.Where(b => query.Remove(b.Key)).Select(b => (decimal)b.Value).ToHashSet();
        var closed = query.Remove(closedBox);
        var one = query.Remove("project_status", out var projectStatus) ? Store.Num(Store.SplitOp(projectStatus).value) : null;
        var locked = query.Remove("s_lock_flag");
        // project_status_date: the range of the base's status_date; product_cd / product_name / standard:
        // a slip row of the project holds them.
        if (k == Project && query.Remove("project_status_date", out var statusDate)) query["status_date"] = statusDate;
        var rowConditions = k != Project ? new Dictionary<string, string>() : new[] { "product_cd", "product_name", "standard" }
            .Where(query.ContainsKey).ToDictionary(c => c, c => query[c]);
        foreach (var c in rowConditions.Keys) query.Remove(c);
        var rows = Scoped(call, k.Bases).Where(b =>
        {
            var status = Store.Num(b["status"]);
            var id = Store.Text(b["id"]);
            if ((statuses.Count > 0 || closed) && !((status.HasValue && statuses.Contains(status.Value)) || (closed && Closed(call, k, id)))) return false;
            if (one.HasValue && status != one) return false;
            if (locked && Store.Text(b["lock_flag"]) != "1" && !Closed(call, k, id)) return false;
            if (rowConditions.Count > 0 && !DetailsOf(call, k, id).Any(r => rowConditions.All(c => Store.Matches(r, c.Key, c.Value)))) return false;
            return true;
        });
        return Ok(ListAnswer(rows, query));
    }

    /// <summary>detail/{id}: the base with its customer's terms and every slip's header and rows.</summary>
    (int, JsonNode) Detail(Call call, SlipKind k, string id)
    {
        var b = Find(call, k.Bases, id);
        if (b == null) return NotFound();
        var d = Store.Clone(b);
        var sup = Find(call, "m_suppliers", Store.Text(b["m_supplier_id"]));
        if (sup != null)
        {
            // The party's own fields (terms, address) where the base has none of that name.
            foreach (var (key, v) in sup)
                if (!d.ContainsKey(key)) d[key] = v?.DeepClone();
            d["s_closing_date1"] ??= sup["s_closing_date"]?.DeepClone();
            d["prefectures_name"] ??= store.Table("m_prefectures").FirstOrDefault(p => Same(p["id"], Store.Text(sup["m_prefecture_id"])))?["prefectures_name"]?.DeepClone();
        }
        foreach (var (type, name) in k.Slips)
        {
            // Cost slips are kept per gross profit calculation (gross_profit_calc_kubun 1, 2, 5) as
            // {name}_header1 … besides the slip itself.
            var kubuns = k.CostSlips.Contains(type) && type != 10 ? new string[] { null, "1", "2", "5" } : new string[] { null };
            foreach (var kubun in kubuns)
            {
                var header = HeadersOf(call, k, id).FirstOrDefault(h => Store.Num(h["slip_type"]) == type && (kubun == null || Same(h["gross_profit_calc_kubun"], kubun)));
                d[k.Prefix + name + "_header" + kubun] = header != null ? Store.Clone(header) : new JsonObject { [k.BaseKey] = b["id"]!.DeepClone(), ["slip_type"] = type };
                d[k.Prefix + name + "_details" + kubun] = Array(DetailsOf(call, k, id).Where(r => Store.Num(r["slip_type"]) == type
                    && (kubun == null ? type == 10 || header == null || Same(r[k.Prefix + "headers_id"], Store.Text(header["id"])) : Same(r["gross_profit_calc_kubun"], kubun))));
            }
        }
        var letters = Scoped(call, k.Prefix + "letters").Where(r => Same(r[k.BaseKey], id)).ToList();
        d[k.Prefix + "letter"] = letters.LastOrDefault() is JsonObject letter ? Store.Clone(letter) : null;
        d[k.Prefix + "letters"] = Array(letters);
        d["m_slip_item_patterns"] = Array(store.Table("m_slip_item_patterns"));
        d[k == Project ? "last_billing_closing_date" : "last_payment_closing_date"] =
            SummariesOf(call, k == Project ? Billing : Payment, Store.Text(b["m_supplier_id"])).Select(r => Store.Text(r[(k == Project ? Billing : Payment).DateKey])).Max();
        if (k == Project) d["t_project_slip_order_histories"] = Array(Scoped(call, "t_project_slip_order_history").Where(r => Same(r[k.BaseKey], id)));
        return Ok(d);
    }

    /// <summary>project_slip_denpyo: each document-creation flag of the body → the slip type it writes.</summary>
    static readonly Dictionary<string, int> ProjectSlipFlags = new()
    {
        ["quotation_update_flag"] = 1, ["order_update_flag"] = 2, ["advance_received_update_flag"] = 3, ["temporary_sales_update_flag"] = 4, ["billing_update_flag"] = 5,
        ["purchase_order_update_flag"] = 6, ["cost_form_update_flag_1"] = 7, ["cost_form_update_flag_2"] = 8, ["cost_form_update_flag_3"] = 9,
    };

    /// <summary>
    /// project_slip_denpyo[/{base_id}] (and purchase_slip_denpyo): the slip header of the body's
    /// slip_type replaces the stored one and its "data" rows replace the stored rows; the base keeps the
    /// slip's totals as {slip}_total_amount. A project slip is written the same way under each other
    /// slip type whose document-creation flag the body sets.
    /// </summary>
    (int, JsonNode) SaveSlip(Call call, SlipKind k, string baseId, string forcedType)
    {
        if (call.Body is not JsonObject body) return (400, Error("E0007", "登録対象データがありません。"));
        baseId = baseId ?? B(call, "base_id");
        var b = Find(call, k.Bases, baseId);
        if (b == null) return NotFound();
        var typeText = forcedType ?? B(call, "slip_type");
        if (!int.TryParse(typeText, out var type) || !k.Slips.TryGetValue(type, out var name)) return (422, Error("E0007", "伝票種別が正しくありません。"));
        var baseIdText = Store.Text(b["id"]);

        var kubun = k.CostSlips.Contains(type) ? B(call, "gross_profit_calc_kubun") : null;
        bool OfSlip(JsonObject r) => Store.Num(r["slip_type"]) == type && (kubun == null || Same(r["gross_profit_calc_kubun"], kubun));
        var header = HeadersOf(call, k, baseIdText).FirstOrDefault(OfSlip);
        var fields = Store.Clone(body);
        fields.Remove("data");
        fields.Remove("base_id");
        fields.Remove("id");
        fields[k.BaseKey] = b["id"]!.DeepClone();
        fields["slip_type"] = type;
        fields["m_supplier_id"] = b["m_supplier_id"]?.DeepClone();
        if (k == Project && type == 5)
        {
            var slipDate = DateOf(fields["slip_date"]);
            var sup = Find(call, "m_suppliers", Store.Text(b["m_supplier_id"]));
            if (slipDate.HasValue)
                fields["billing_closing_target_date"] = Day(ClosingDateFor(slipDate.Value, (int)Store.Dec(sup?["c_closing_date1"])));
        }
        header = Save(call, k.Headers, fields, Store.Text(header?["id"]));

        var details = store.Table(k.Details);
        details.RemoveAll(r => Same(r[k.BaseKey], baseIdText) && OfSlip(r) && Scoped(call, k.Details).Contains(r));
        int row = 0;
        if (body["data"] is JsonArray rows)
            foreach (var item in rows.OfType<JsonObject>())
            {
                var rec = Store.Clone(item);
                rec.Remove("id");
                rec[k.BaseKey] = b["id"]!.DeepClone();
                rec[k.Prefix + "headers_id"] = header["id"]!.DeepClone();
                rec["slip_type"] = type;
                if (kubun != null) rec["gross_profit_calc_kubun"] = kubun;
                rec["row_no"] = ++row;
                Save(call, k.Details, rec, null);
            }

        // project_slip_denpyo/cost: "parent" are the rows of the slip the costs belong to (kubun 1 estimate,
        // 2 sale, 5 invoice); each stored row of the same row_number takes their cost key and figures.
        if (type == 10 && body["parent"] is JsonArray parents && int.TryParse(kubun, out var pk) && (pk == 1 || pk == 2 || pk == 5))
            foreach (var p in parents.OfType<JsonObject>())
            {
                var stored = DetailsOf(call, k, baseIdText).FirstOrDefault(r => Store.Num(r["slip_type"]) == pk && Same(r["row_number"], Store.Text(p["row_number"])));
                if (stored == null) continue;
                foreach (var (key, v) in p)
                    if (key.StartsWith("cost_") || key.StartsWith("line_")) stored[key] = v?.DeepClone();
            }

        if (k == Project && forcedType == null)
            foreach (var flagged in ProjectSlipFlags.Where(f => f.Value != type && B(call, f.Key) == "1"))
                SaveSlip(call, k, baseIdText, flagged.Value.ToString());

        b[name + "_total_amount"] = header["total_amount"]?.DeepClone();
        b[name + "_total_amount_tax_included"] = header["total_amount_tax_included"]?.DeepClone();
        b["updated_user"] = call.UserId;
        b["updated_at"] = Store.Now();
        return Detail(call, k, baseIdText);
    }

    /// <summary>
    /// copy: a new base with the same contents and a new code from the numbering setting;
    /// same_project_branch_number_copy keeps the code and takes the next branch number.
    /// </summary>
    JsonNode CopyBase(Call call, SlipKind k, string id, bool sameCodeNextBranch)
    {
        var src = Find(call, k.Bases, id) ?? throw new ApiError(404, "E0008", "対象データが存在しません。");
        var copy = Store.Clone(src);
        copy.Remove("id");
        if (sameCodeNextBranch)
        {
            var code = Store.Text(src[k.CodeKey]);
            copy["branch_number"] = Scoped(call, k.Bases).Where(r => Same(r[k.CodeKey], code)).Max(r => Store.Dec(r["branch_number"])) + 1;
        }
        else
        {
            var (_, number) = Numbering(call, k.NumberingType.ToString());
            copy[k.CodeKey] = number is JsonObject o ? o["number"]!.DeepClone() : Store.Text(src[k.CodeKey]) + "-" + store.NextId(k.Bases);
            copy["branch_number"] = 0;
        }
        var saved = Save(call, k.Bases, copy, null);
        var newId = Store.Text(saved["id"]);
        var headerIds = new Dictionary<string, JsonNode>();
        foreach (var h in HeadersOf(call, k, id).ToList())
        {
            var nh = Store.Clone(h);
            nh.Remove("id");
            nh[k.BaseKey] = saved["id"]!.DeepClone();
            nh.Remove("t_billing_summary_id");
            nh.Remove("t_payment_summary_id");
            nh.Remove("lock_flag");
            headerIds[Store.Text(h["id"])] = Save(call, k.Headers, nh, null)["id"];
        }
        foreach (var d in DetailsOf(call, k, id).ToList())
        {
            var nd = Store.Clone(d);
            nd.Remove("id");
            nd[k.BaseKey] = saved["id"]!.DeepClone();
            if (headerIds.TryGetValue(Store.Text(d[k.Prefix + "headers_id"]) ?? "", out var hid)) nd[k.Prefix + "headers_id"] = hid?.DeepClone();
            Save(call, k.Details, nd, null);
        }
        return Find(call, k.Bases, newId) is JsonObject r ? Store.Clone(r) : saved;
    }

    /// <summary>
    /// internal_copy: the base moves from beforeStatus to afterStatus; with isDetailsAddProcess the
    /// rows of the old status's slip are copied into the new status's slip, with isCostsAddProcess its
    /// costs, with isCostDeleteProcess the cost rows are dropped.
    /// </summary>
    (int, JsonNode) InternalCopy(Call call, SlipKind k)
    {
        var id = B(call, "id");
        var b = Find(call, k.Bases, id);
        if (b == null) return NotFound();
        int.TryParse(B(call, "beforeStatus"), out var before);
        int.TryParse(B(call, "afterStatus"), out var after);
        // The client saves the base with its new status first, so the stored status may already be afterStatus.
        if (Store.Num(b["status"]) is decimal current && current != before && current != after)
            return (409, Error("E0133", "ステータスが変更されているため、処理を取り消します。"));
        if (B(call, "isCostDeleteProcess") == "1")
            store.Table(k.Details).RemoveAll(r => Same(r[k.BaseKey], id) && k.CostSlips.Contains((int)Store.Dec(r["slip_type"])));
        if (B(call, "isDetailsAddProcess") == "1" && k.StatusSlip.TryGetValue(before, out var from) && k.StatusSlip.TryGetValue(after, out var to) && from != to)
        {
            var source = DetailsOf(call, k, id).Where(r => Store.Num(r["slip_type"]) == from).ToList();
            if (source.Count > 0)
            {
                var header = HeadersOf(call, k, id).FirstOrDefault(h => Store.Num(h["slip_type"]) == to)
                    ?? Save(call, k.Headers, new JsonObject { [k.BaseKey] = b["id"]!.DeepClone(), ["slip_type"] = to, ["m_supplier_id"] = b["m_supplier_id"]?.DeepClone() }, null);
                int row = DetailsOf(call, k, id).Count(r => Store.Num(r["slip_type"]) == to);
                foreach (var d in source)
                {
                    var nd = Store.Clone(d);
                    nd.Remove("id");
                    nd["slip_type"] = to;
                    nd[k.Prefix + "headers_id"] = header["id"]!.DeepClone();
                    nd["row_no"] = ++row;
                    Save(call, k.Details, nd, null);
                }
            }
        }
        // isCostsAddProcess: the cost slips and cost rows of the old status's gross profit calculation
        // (kubun = its slip type: 1 estimate, 2 sale, 5 invoice) are copied to the new one's.
        if (B(call, "isCostsAddProcess") == "1" && B(call, "isCostDeleteProcess") != "1" && k.StatusSlip.TryGetValue(before, out var fromKubun)
            && k.StatusSlip.TryGetValue(after, out var toKubun) && fromKubun != toKubun)
            foreach (var table in new[] { k.Headers, k.Details })
                foreach (var r in Scoped(call, table).Where(r => Same(r[k.BaseKey], id) && k.CostSlips.Contains((int)Store.Dec(r["slip_type"])) && Same(r["gross_profit_calc_kubun"], fromKubun.ToString())).ToList())
                {
                    var copy = Store.Clone(r);
                    copy.Remove("id");
                    copy["gross_profit_calc_kubun"] = toKubun;
                    Save(call, table, copy, null);
                }
        b["status"] = after;
        b["status_date"] = Day(DateTime.Today);
        b["updated_user"] = call.UserId;
        b["updated_at"] = Store.Now();
        return Ok(Store.Clone(b));
    }

    /// <summary>A base whose slips are in a billing or payment closing may not be deleted.</summary>
    string Locked(Call call, SlipKind k, IEnumerable<string> ids)
    {
        foreach (var id in ids)
            if (HeadersOf(call, k, id).Any(h => h["t_billing_summary_id"] != null || h["t_payment_summary_id"] != null))
                return id;
        return null;
    }

    /// <summary>confirm_delete: 200 when none of the projects has a closed slip.</summary>
    (int, JsonNode) ConfirmDelete(Call call)
    {
        var ids = IdsOf(call.Body);
        return Locked(call, Project, ids) == null ? Ok(new JsonArray(ids.Select(i => (JsonNode)i).ToArray()))
            : (409, Error("E0016", "請求サマリが存在しているため、削除処理を取り消します。"));
    }

    /// <summary>DELETE t_project_bases / t_purchase_bases: the bases with their slips, unless closed.</summary>
    (int, JsonNode) DeleteBases(Call call, SlipKind k)
    {
        var ids = IdsOf(call.Body);
        if (Locked(call, k, ids) != null)
            return (409, k == Project ? Error("E0016", "請求サマリが存在しているため、削除処理を取り消します。") : Error("E0017", "支払サマリが存在しているため、削除処理を取り消します。"));
        var mine = Scoped(call, k.Bases).Where(r => ids.Contains(Store.Text(r["id"]))).ToList();
        foreach (var b in mine)
        {
            var id = Store.Text(b["id"]);
            store.Table(k.Bases).Remove(b);
            store.Table(k.Headers).RemoveAll(r => Same(r[k.BaseKey], id));
            store.Table(k.Details).RemoveAll(r => Same(r[k.BaseKey], id));
        }
        return Ok(new JsonArray(mine.Select(b => (JsonNode)Store.Text(b["id"])).ToArray()));
    }

    /// <summary>update_handover: cost rows handed over to a purchase supplier.</summary>
    (int, JsonNode) UpdateHandover(Call call)
    {
        var done = new JsonArray();
        foreach (var item in (call.Body as JsonArray ?? new JsonArray()).OfType<JsonObject>())
        {
            var row = Find(call, Project.Details, Store.Text(item["id"]));
            if (row == null) continue;
            row["m_supplier_id"] = item["supplier_id"]?.DeepClone();
            row["supplier_cd"] = item["supplier_cd"]?.DeepClone();
            row["supplier_name"] = item["supplier_name"]?.DeepClone();
            row["handover_flag"] = 1;
            row["updated_at"] = Store.Now();
            done.Add(Store.Clone(row));
        }
        return Ok(done);
    }

    /// <summary>t_project_slip_cost_details: the cost rows of the projects (t_project_id, one or an in: list).</summary>
    (int, JsonNode) CostDetails(Call call)
    {
        var id = call.Query.GetValueOrDefault("t_project_id") ?? call.Query.GetValueOrDefault("t_project_base_id");
        var rows = Scoped(call, Project.Details).Where(r => Project.CostSlips.Contains((int)Store.Dec(r["slip_type"])) && (id == null || Store.Matches(r, Project.BaseKey, id)));
        var query = call.Query.Where(q => q.Key != "t_project_id").ToDictionary(q => q.Key, q => q.Value);
        var answer = ListAnswer(rows, query);
        // F_1_1 hands a row on to update_handover by its cost_detail_id.
        foreach (var r in ((JsonArray)answer["rows"]!).OfType<JsonObject>()) r["cost_detail_id"] = r["id"]?.DeepClone();
        return Ok(answer);
    }

    /// <summary>
    /// over_order_check: rows of other purchase orders for the same project and product made within
    /// over_order_alert_days; the pairs come as details=[{"t_project_base_id":…,"m_product_id":…}, …]
    /// (a row's project is its own, else its purchase's).
    /// </summary>
    (int, JsonNode) OverOrder(Call call)
    {
        var pairs = (JsonNode.Parse(call.Query.GetValueOrDefault("details") ?? "[]") as JsonArray ?? new JsonArray()).OfType<JsonObject>()
            .Select(p => (Store.Text(p["t_project_base_id"]), Store.Text(p["m_product_id"]))).ToHashSet();
        var self = Q(call, "t_purchase_base_id");
        int.TryParse(Q(call, "over_order_alert_days"), out var days);
        var since = DateTime.Now.AddDays(-(days <= 0 ? 30 : days));
        var others = Scoped(call, Purchase.Bases).Where(b => !Same(b["id"], self)).ToDictionary(b => Store.Text(b["id"]), b => Store.Text(b["t_project_base_id"]));
        var rows = Scoped(call, Purchase.Details).Where(r => Store.Num(r["slip_type"]) == 13 && others.TryGetValue(Store.Text(r[Purchase.BaseKey]) ?? "", out var project)
            && pairs.Contains((Store.Text(r["t_project_base_id"]) ?? project, Store.Text(r["m_product_id"])))
            && (DateOf(r["created_at"]) ?? DateTime.MinValue) >= since);
        return Ok(Array(rows));
    }

    /// <summary>
    /// credit_limit_check: whether the customer's (or supplier's) open balance plus the amount stays
    /// within its credit limit; result "false" when it does not.
    /// </summary>
    (int, JsonNode) CreditLimit(Call call, bool receivable)
    {
        var sup = Find(call, "m_suppliers", Q(call, "m_suppliers_id"));
        if (sup == null) return Ok(new JsonObject());
        var limit = Store.Dec(sup[receivable ? "c_credit_limit" : "s_credit_limit"]);
        var amount = Store.Num(Q(call, "amount")) ?? 0m;
        var k = receivable ? Billing : Payment;
        var self = Q(call, receivable ? "t_project_base_id" : "t_purchase_base_id");
        var balance = Balance(call, k, Store.Text(sup["id"]), DateTime.MaxValue, self);
        var ok = limit <= 0 || balance + amount <= limit;
        return Ok(new JsonObject
        {
            ["result"] = ok ? "true" : "false",
            ["credit_limit_amount"] = limit.ToString(System.Globalization.CultureInfo.InvariantCulture),
            ["balance"] = balance.ToString(System.Globalization.CultureInfo.InvariantCulture),
        });
    }

    #region deposits

    /// <summary>
    /// t_deposits/projects: a customer's invoice slips with what is allocated to them
    /// (total_allocations_amount), the deposit they are tied to and their project's staff; t_deposit_allocations/suppliers
    /// (t_deposit_id=eq:D, not a filter): each slip with deposit D's allocation to it, if any.
    /// </summary>
    (int, JsonNode) DepositProjects(Call call)
    {
        var query = new Dictionary<string, string>(call.Query);
        var deposit = query.Remove("t_deposit_id", out var depositText) ? Store.SplitOp(depositText).value : null;
        var rows = new List<JsonObject>();
        foreach (var h in Scoped(call, Project.Headers).Where(h => Store.Num(h["slip_type"]) == 5 || Store.Num(h["slip_type"]) == 3))
        {
            var b = Find(call, Project.Bases, Store.Text(h[Project.BaseKey]));
            var r = Store.Clone(h);
            r["t_project_base_project_code"] = b?["project_code"]?.DeepClone();
            r["t_project_base_project_name"] = b?["project_name"]?.DeepClone();
            r["project_code"] = b?["project_code"]?.DeepClone();
            r["project_name"] = b?["project_name"]?.DeepClone();
            r["sales_date"] ??= h["slip_date"]?.DeepClone();
            r["t_project_base_sales_date"] = r["sales_date"]?.DeepClone();
            r["m_own_company_staff_id"] = b?["m_own_company_staff_id"]?.DeepClone();
            var sup = Find(call, "m_suppliers", Store.Text(h["m_supplier_id"]));
            r["supplier_code"] = sup?["supplier_cd"]?.DeepClone();
            r["supplier_name"] = sup?["supplier_name"]?.DeepClone();
            var allocations = Scoped(call, "t_deposit_allocations").Where(a => Same(a["t_project_slip_invoice_header_id"], Store.Text(h["id"]))).ToList();
            var allocated = allocations.Sum(a => Store.Dec(a["allocations_amount"]));
            var mine = deposit == null ? allocations.LastOrDefault() : allocations.FirstOrDefault(a => Same(a["t_deposit_id"], deposit));
            r["total_allocations_amount"] = allocated;
            r["allocation_remains"] = Store.Dec(h["total_amount_tax_included"]) - allocated;
            r["t_deposit_id"] = mine?["t_deposit_id"]?.DeepClone();
            r["t_deposit_allocation_id"] = mine?["id"]?.DeepClone();
            r["allocations_amount"] = Store.Dec(mine?["allocations_amount"]);
            r["t_project_slip_invoice_header_id"] = h["id"]!.DeepClone();
            rows.Add(r);
        }
        return Ok(ListAnswer(rows, query));
    }

    /// <summary>t_deposits/projects|suppliers[/{id}]: a deposit with its allocations to invoice slips.</summary>
    (int, JsonNode) SaveDeposit(Call call, string id)
    {
        if (call.Body is not JsonObject body) return (400, Error("E0007", "登録対象データがありません。"));
        var rec = Store.Clone(body);
        var allocations = rec["allocations"] ?? rec["t_deposit_allocations"];
        rec.Remove("allocations");
        rec.Remove("t_deposit_allocations");
        // t_deposits/projects is an individual deposit (deposit_method 0), t_deposits/suppliers a bulk one (1).
        rec["deposit_method"] ??= call.Seg[1] == "projects" ? 0 : 1;
        if (string.IsNullOrEmpty(id) && string.IsNullOrEmpty(Store.Text(rec["deposit_code"])))
            rec["deposit_code"] = Numbering(call, "3").Item2 is JsonObject n ? n["number"]!.DeepClone() : null;
        if (rec["total_amount"] == null)
            rec["total_amount"] = Enumerable.Range(1, 3).Sum(i => Store.Num(rec["total_payment_" + i]) ?? Store.Dec(rec["deposit_amount_" + i]));
        // A deposit on one invoice slip (t_deposits/projects) carries its allocation flat; an advance received (deposit_type 1) on its project.
        var invoiceId = Store.Text(rec["t_project_slip_invoice_header_id"]);
        var advance = Store.Text(rec["deposit_type"]) == "1" && !string.IsNullOrEmpty(Store.Text(rec["t_project_base_id"]));
        if (allocations == null && (advance || (!string.IsNullOrEmpty(invoiceId) && invoiceId != "0")))
        {
            allocations = new JsonObject
            {
                ["t_project_slip_invoice_header_id"] = invoiceId,
                ["t_project_base_id"] = rec["t_project_base_id"]?.DeepClone(),
                ["allocations_amount"] = rec["allocations_amount"]?.DeepClone(),
            };
            if (Find(call, Project.Headers, invoiceId) is JsonObject invoice) invoice["payment_complete_flag"] = Store.Num(rec["payment_complete_flag"]) ?? 0;
        }
        var saved = Save(call, "t_deposits", rec, id);
        var depositId = Store.Text(saved["id"]);
        if (allocations != null)
        {
            store.Table("t_deposit_allocations").RemoveAll(a => Same(a["t_deposit_id"], depositId));
            foreach (var a in Objects(allocations))
            {
                var ar = Store.Clone(a);
                ar.Remove("id");
                ar["t_deposit_id"] = saved["id"]!.DeepClone();
                Save(call, "t_deposit_allocations", ar, null);
            }
        }
        return Ok(saved);
    }

    /// <summary>
    /// t_deposit_allocations (GET): each allocation asked for (e.g. t_deposit_id=eq:D, as E_4_2 reads its
    /// deposit) as its invoice slip: the slip's fields and id, the allocation's id, deposit and amount,
    /// the project's totals (t_project_base_*, as an advance received is read) and what is allocated to the slip in all.
    /// </summary>
    (int, JsonNode) Allocations(Call call)
    {
        var rows = new List<JsonObject>();
        foreach (var a in Store.Filter(Scoped(call, "t_deposit_allocations"), call.Query))
        {
            var h = Find(call, Project.Headers, Store.Text(a["t_project_slip_invoice_header_id"]));
            var r = h == null ? new JsonObject() : Store.Clone(h);
            var b = Find(call, Project.Bases, Store.Text(a[Project.BaseKey]) ?? Store.Text(h?[Project.BaseKey]));
            r[Project.BaseKey] = b?["id"]?.DeepClone();
            r["t_project_base_project_code"] = b?["project_code"]?.DeepClone();
            r["t_project_base_project_name"] = b?["project_name"]?.DeepClone();
            r["t_project_base_total_amount"] = Store.Dec(b?["total_amount"]);
            r["t_project_base_tax_amount"] = Store.Dec(b?["tax_amount"]);
            r["t_project_base_total_amount_tax_included"] = Store.Dec(b?["total_amount_tax_included"]);
            r["t_deposit_allocation_id"] = a["id"]?.DeepClone();
            r["t_deposit_id"] = a["t_deposit_id"]?.DeepClone();
            r["allocations_amount"] = Store.Dec(a["allocations_amount"]);
            r["current_sum_allocations_amount"] = Store.Dec(a["allocations_amount"]);
            r["total_allocations_amount"] = h == null ? Store.Dec(a["allocations_amount"])
                : Scoped(call, "t_deposit_allocations").Where(o => Same(o["t_project_slip_invoice_header_id"], Store.Text(h["id"]))).Sum(o => Store.Dec(o["allocations_amount"]));
            rows.Add(r);
        }
        return Ok(ListAnswer(rows, call.Query, false));
    }

    static IEnumerable<JsonObject> Objects(JsonNode n) => n switch
    {
        JsonArray a => a.OfType<JsonObject>(),
        JsonObject o => new[] { o },
        _ => System.Array.Empty<JsonObject>(),
    };

    /// <summary>t_deposit_allocations/suppliers (POST): allocation rows saved (upsert by id); a body
    /// {t_deposit_id, data: [rows]} as E_3_2 sends it replaces that deposit's allocations with one row
    /// per entry of data.</summary>
    JsonNode Allocate(Call call, JsonNode body)
    {
        var saved = new JsonArray();
        foreach (var o in Objects(body))
        {
            var rows = o["data"] is JsonArray data ? data.OfType<JsonObject>().Select(Store.Clone).ToList() : new List<JsonObject> { o };
            if (o["data"] != null) store.Table("t_deposit_allocations").RemoveAll(a => Same(a["t_deposit_id"], Store.Text(o["t_deposit_id"])));
            foreach (var a in rows)
            {
                if (o["data"] != null) a["t_deposit_id"] = o["t_deposit_id"]?.DeepClone();
                saved.Add(Save(call, "t_deposit_allocations", a, null));
            }
        }
        return saved;
    }

    #endregion
}
