// Stand-in for the product's web API server: billing and payment closings and their cancels, the
// monthly receivable/payable closings and the own-company confirmation, computed from the stored
// slips, deposits and payments.
using System.Globalization;
using System.Text.Json.Nodes;

namespace PeldeRel.Server;

public partial class Api
{
    /// <summary>One side of the closings: billing (customers) or payment (suppliers).</summary>
    public class ClosingKind
    {
        public string Summaries, DateKey, ClosingDayKey, PartyFlag, LinkKey, NoKey, Money, MoneyDateKey, Monthly;
        /// <summary>A summary's amounts as the client's models name them: the last closing's amount, the money since, the slips (without and with tax), the amount now, and its issue.</summary>
        public string PreviousKey, MoneyKey, SlipKey, SlipTaxIncludedKey, CurrentKey, IssueFlagKey, IssueDateKey;
        /// <summary>A monthly row's amounts as the client's models name them: the balance, the month's money, slips and tax.</summary>
        public string MonthlyBalanceKey, MonthlyMoneyKey, MonthlySlipKey;
        /// <summary>The slips closed: project invoices (billing) or purchase slips (payment).</summary>
        public SlipKind Slips => SlipType == 5 ? Project : Purchase;
        public int SlipType, NumberingType, ConfirmationType;
    }

    static readonly ClosingKind Billing = new()
    {
        Summaries = "t_billing_summaries", DateKey = "billing_closing_date", ClosingDayKey = "c_closing_date1", PartyFlag = "customer_flag",
        LinkKey = "t_billing_summary_id", NoKey = "billing_no", Money = "t_deposits", MoneyDateKey = "deposit_date",
        Monthly = "t_accounts_receivable_summaries", SlipType = 5, NumberingType = 7, ConfirmationType = 2,
        PreviousKey = "last_billing_amount", MoneyKey = "payment_amount", SlipKey = "total_amount", SlipTaxIncludedKey = "total_amount_tax_included",
        CurrentKey = "billing_amount", IssueFlagKey = "billing_issue_flag", IssueDateKey = "billing_issue_date",
        MonthlyBalanceKey = "current_accounts_receivable_amount", MonthlyMoneyKey = "current_month_deposit_amount", MonthlySlipKey = "current_month_sales_amount",
    };

    static readonly ClosingKind Payment = new()
    {
        Summaries = "t_payment_summaries", DateKey = "payment_closing_date", ClosingDayKey = "s_closing_date", PartyFlag = "supplier_flag",
        LinkKey = "t_payment_summary_id", NoKey = "payment_no", Money = "t_payment_lumps", MoneyDateKey = "withdrawal_date",
        Monthly = "t_accounts_payable_summaries", SlipType = 14, NumberingType = 8, ConfirmationType = 3,
        PreviousKey = "last_payment_amount", MoneyKey = "current_withdrawal_amount", SlipKey = "current_stocking_amount", SlipTaxIncludedKey = "purchase_sum",
        CurrentKey = "current_payment_amount", IssueFlagKey = "payment_issue_flag", IssueDateKey = "payment_form_issuing_date",
        MonthlyBalanceKey = "current_accounts_payable_amount", MonthlyMoneyKey = "current_month_withdrawal_amount", MonthlySlipKey = "current_month_stocking_amount",
    };

    static readonly ClosingKind Receivable = Billing;
    static readonly ClosingKind Payable = Payment;

    /// <summary>The money of a deposit or payment: its total, or the sum of its amount columns 1–3 (an outgoing payment's with its fee and adjustment, as H_2 totals them).</summary>
    static decimal Amount(JsonObject money) => Plain(Store.Num(money["total_amount"]) ?? Store.Num(money["amount"]) ?? Store.Num(money["withdrawal_total_amount"])
        ?? Enumerable.Range(1, 3).Sum(i => Store.Dec(money["deposit_amount_" + i]) + Store.Dec(money["payment_amount_" + i]) + Store.Dec(money["amount_" + i])
            + Store.Dec(money["withdrawal_amount_" + i]) + Store.Dec(money["transfer_fee_" + i]) + Store.Dec(money["adjustment_amount_" + i])));

    /// <summary>A sum without the trailing zeros of its parts (8000.0 + 440.0 → 8440), as the client's int amount columns read it.</summary>
    static decimal Plain(decimal d) => d / 1.000000000000000000000000000000000m;

    /// <summary>A slip's tax (posted as total_tax_amount, kept by the client's header as tax_amount).</summary>
    static decimal Tax(JsonObject h) => Store.Num(h["total_tax_amount"]) ?? Store.Dec(h["tax_amount"]);

    static decimal SlipTotal(JsonObject h) => Store.Num(h["total_amount_tax_included"]) ?? Store.Dec(h["total_amount"]) + Tax(h);

    static DateTime? ParseDate(string s) => Store.Date(s) ?? (DateTime.TryParse(s, new CultureInfo("ja-JP"), DateTimeStyles.None, out var d) ? d : null);

    IEnumerable<JsonObject> SlipsOf(Call call, ClosingKind k, string supplierId) =>
        Scoped(call, k.Slips.Headers).Where(h => Store.Num(h["slip_type"]) == k.SlipType && Same(h["m_supplier_id"], supplierId));

    IEnumerable<JsonObject> SummariesOf(Call call, ClosingKind k, string supplierId) =>
        Scoped(call, k.Summaries).Where(r => Same(r["m_supplier_id"], supplierId));

    /// <summary>The open balance of a party up to a date: its last closing's amount, less money since, plus slips not yet closed.</summary>
    decimal Balance(Call call, ClosingKind k, string supplierId, DateTime upTo, string exceptBaseId = null)
    {
        var last = SummariesOf(call, k, supplierId).OrderBy(r => DateOf(r[k.DateKey])).LastOrDefault();
        var since = DateOf(last?[k.DateKey]) ?? DateTime.MinValue;
        var money = Scoped(call, k.Money).Where(d => Same(d["m_supplier_id"], supplierId) && DateOf(d[k.MoneyDateKey]) is DateTime dd && dd > since && dd <= upTo).Sum(Amount);
        var open = SlipsOf(call, k, supplierId).Where(h => h[k.LinkKey] == null && !Same(h[k.Slips.BaseKey], exceptBaseId)).Sum(SlipTotal);
        return Store.Dec(last?[k.CurrentKey]) - money + open;
    }

    /// <summary>The answer of a closing or cancel run.</summary>
    static JsonObject RunResult(int ok, List<string> errors, List<int> ids) => new()
    {
        ["success_count"] = ok,
        ["error_count"] = errors.Count,
        ["error_message"] = new JsonArray(errors.Select(e => (JsonNode)e).ToArray()),
        ["id"] = new JsonArray(ids.Select(i => (JsonNode)i).ToArray()),
    };

    /// <summary>
    /// A closing: for each party, its slips up to the date that are not closed yet, with the money
    /// received or paid since its last closing, become one summary; the slips are locked to it. A
    /// one-off payment closing takes only the named outgoing payments (onlyMoney) and locks them too.
    /// </summary>
    JsonNode Close(Call call, ClosingKind k, List<string> supplierIds, string dateText, HashSet<string> onlyBases, HashSet<string> onlyMoney = null)
    {
        var date = ParseDate(dateText) ?? throw new ApiError(422, "E0022", "締日の指定が不足しています。");
        int ok = 0;
        var errors = new List<string>();
        var ids = new List<int>();
        foreach (var supplierId in supplierIds.Distinct())
        {
            var sup = Find(call, "m_suppliers", supplierId);
            if (sup == null) { errors.Add($"{supplierId}：取引先が存在しません。"); continue; }
            var name = Store.Text(sup["supplier_name"]);
            var summaries = SummariesOf(call, k, supplierId).ToList();
            if (onlyBases == null && summaries.Any(r => DateOf(r[k.DateKey])?.Date == date.Date)) { errors.Add($"{name}：{Day(date)}は締め済みです。"); continue; }
            if (summaries.Any(r => DateOf(r[k.DateKey])?.Date > date.Date)) { errors.Add($"{name}：{Day(date)}より後の締めがあります。"); continue; }
            var slips = SlipsOf(call, k, supplierId).Where(h => h[k.LinkKey] == null && (DateOf(h["slip_date"]) ?? DateTime.MinValue).Date <= date.Date
                && (onlyBases == null || onlyBases.Contains(Store.Text(h[k.Slips.BaseKey])))).ToList();
            var last = summaries.OrderBy(r => DateOf(r[k.DateKey])).LastOrDefault();
            var since = DateOf(last?[k.DateKey]) ?? DateTime.MinValue;
            var previous = Store.Dec(last?[k.CurrentKey]);
            var moneyRows = Scoped(call, k.Money).Where(d => Same(d["m_supplier_id"], supplierId) && d[k.LinkKey] == null && (onlyMoney != null ? onlyMoney.Contains(Store.Text(d["id"]))
                : DateOf(d[k.MoneyDateKey]) is DateTime dd && dd.Date > since.Date && dd.Date <= date.Date)).ToList();
            var money = moneyRows.Sum(Amount);
            var amount = slips.Sum(h => Store.Dec(h["total_amount"]));
            var tax = slips.Sum(Tax);
            var (_, number) = Numbering(call, k.NumberingType.ToString());
            var summary = Save(call, k.Summaries, new JsonObject
            {
                ["m_supplier_id"] = sup["id"]!.DeepClone(),
                ["supplier_cd"] = sup["supplier_cd"]?.DeepClone(),
                ["supplier_name"] = name,
                [k.DateKey] = Day(date),
                [k.NoKey] = number is JsonObject o ? o["number"]!.DeepClone() : null,
                ["closing_kubun"] = onlyBases == null ? 1 : 2,
                [k.PreviousKey] = previous,
                [k.MoneyKey] = money,
                ["brought_forward_amount"] = previous - money,
                [k.SlipKey] = amount,
                ["tax_amount"] = tax,
                [k.SlipTaxIncludedKey] = amount + tax,
                [k.CurrentKey] = previous - money + amount + tax,
                ["slip_count"] = slips.Count,
                [k.IssueFlagKey] = 0,
            }, null);
            foreach (var h in onlyMoney != null ? slips.Concat(moneyRows) : slips)
            {
                h[k.LinkKey] = summary["id"]!.DeepClone();
                h["lock_flag"] = 1;
            }
            sup["last_" + k.DateKey] = Day(date);
            ok++;
            ids.Add((int)Store.Dec(summary["id"]));
        }
        return RunResult(ok, errors, ids);
    }

    /// <summary>closing_one: the closing of the named bases' slips only (date, t_project_base_id[] / t_purchase_base_id[]), and for payments of the named outgoing payments (payment_id[]).</summary>
    JsonNode CloseOne(Call call, ClosingKind k)
    {
        var bases = BList(call, k.Slips.BaseKey).ToHashSet();
        var payments = k == Payment ? BList(call, "payment_id").ToHashSet() : null;
        var suppliers = Scoped(call, k.Slips.Bases).Where(b => bases.Contains(Store.Text(b["id"]))).Select(b => Store.Text(b["m_supplier_id"]))
            .Concat(Scoped(call, k.Money).Where(m => payments?.Contains(Store.Text(m["id"])) == true).Select(m => Store.Text(m["m_supplier_id"]))).ToList();
        var date = B(call, "date") ?? B(call, k.DateKey) ?? Day(DateTime.Today);
        return Close(call, k, suppliers, date, bases, payments);
    }

    /// <summary>A cancel: the party's summary of the date is removed and its slips unlocked, if it is the party's last and not in a confirmed month.</summary>
    JsonNode Cancel(Call call, ClosingKind k, List<string> supplierIds, string dateText)
    {
        var date = ParseDate(dateText) ?? throw new ApiError(422, "E0022", "締日の指定が不足しています。");
        var targets = supplierIds.Distinct().Select(id => SummariesOf(call, k, id).FirstOrDefault(r => DateOf(r[k.DateKey])?.Date == date.Date)).ToList();
        return CancelSummaries(call, k, targets);
    }

    JsonNode CancelSummaries(Call call, ClosingKind k, List<JsonObject> targets)
    {
        int ok = 0;
        var errors = new List<string>();
        var ids = new List<int>();
        var confirmed = LastConfirmed(call, k.ConfirmationType);
        foreach (var summary in targets)
        {
            if (summary == null) { errors.Add("締め済みのデータが存在しません。"); continue; }
            var supplierId = Store.Text(summary["m_supplier_id"]);
            var date = DateOf(summary[k.DateKey]) ?? DateTime.MinValue;
            var name = Store.Text(summary["supplier_name"]);
            if (SummariesOf(call, k, supplierId).Any(r => DateOf(r[k.DateKey]) > date)) { errors.Add($"{name}：より後の締めがあるため取り消せません。"); continue; }
            if (confirmed.HasValue && date.Date <= confirmed.Value.Date) { errors.Add($"{name}：月次締め済みのため取り消せません。"); continue; }
            var sid = Store.Text(summary["id"]);
            foreach (var h in Scoped(call, k.Slips.Headers).Concat(Scoped(call, k.Money)).Where(h => Same(h[k.LinkKey], sid)))
            {
                h.Remove(k.LinkKey);
                h["lock_flag"] = 0;
            }
            store.Table(k.Summaries).Remove(summary);
            if (Find(call, "m_suppliers", supplierId) is JsonObject sup)
                sup["last_" + k.DateKey] = SummariesOf(call, k, supplierId).Select(r => Store.Text(r[k.DateKey])).Max();
            ok++;
            ids.Add((int)Store.Dec(summary["id"]));
        }
        return RunResult(ok, errors, ids);
    }

    /// <summary>closing_cancel_one: the named summaries cancelled (project_summary_id[] / purchase_summary_id[], and those the named outgoing payments are closed in: payment_id[]).</summary>
    JsonNode CancelOne(Call call, ClosingKind k)
    {
        var payments = k == Payment ? BList(call, "payment_id").ToHashSet() : new HashSet<string>();
        var ids = BList(call, k == Billing ? "project_summary_id" : "purchase_summary_id").Concat(BList(call, "payment_summary_id"))
            .Concat(BList(call, "t_billing_summary_id")).Concat(BList(call, "t_payment_summary_id")).Concat(BList(call, "id"))
            .Concat(Scoped(call, k.Money).Where(m => payments.Contains(Store.Text(m["id"]))).Select(m => Store.Text(m[k.LinkKey]))).ToHashSet();
        return CancelSummaries(call, k, Scoped(call, k.Summaries).Where(r => ids.Contains(Store.Text(r["id"]))).ToList());
    }

    /// <summary>
    /// m_suppliers/billing_closing (and payment_closing): the parties whose closing day falls on the
    /// date, with their last closing and whether open slips exist; the _cancel lists the parties closed
    /// on the date.
    /// </summary>
    (int, JsonNode) ClosingList(Call call, ClosingKind k, bool closed)
    {
        var date = ParseDate(Q(call, k.DateKey) ?? "");
        var rows = new List<JsonObject>();
        foreach (var sup in Scoped(call, "m_suppliers").Where(r => Store.Text(r[k.PartyFlag]) == "1"))
        {
            var id = Store.Text(sup["id"]);
            var summaries = SummariesOf(call, k, id).OrderBy(r => DateOf(r[k.DateKey])).ToList();
            var atDate = date.HasValue ? summaries.FirstOrDefault(r => DateOf(r[k.DateKey])?.Date == date.Value.Date) : summaries.LastOrDefault();
            if (closed && atDate == null) continue;
            if (!closed && date.HasValue && ClosingDateFor(date.Value, (int)Store.Dec(sup[k.ClosingDayKey])) != date.Value.Date) continue;
            var row = closed ? Store.Clone(atDate) : new JsonObject { ["id"] = sup["id"]!.DeepClone() };
            if (closed) row[k.Summaries + "_id"] = atDate["id"]!.DeepClone();
            // A cancel list's row is the party, as a closing list's is (D_2_3 / G_3_1 cancel the row ids as m_supplier_id); the issuing lists keep the summary's id.
            if (call.Seg[^1].EndsWith("_cancel")) row["id"] = sup["id"]!.DeepClone();
            row["m_supplier_id"] = sup["id"]!.DeepClone();
            row["supplier_cd"] = sup["supplier_cd"]?.DeepClone();
            row["supplier_name"] = sup["supplier_name"]?.DeepClone();
            row["suppliers_cd"] = sup["supplier_cd"]?.DeepClone();
            row["suppliers_name"] = sup["supplier_name"]?.DeepClone();
            row["supplier_type"] = sup["supplier_type"]?.DeepClone();
            row[k.DateKey] = date.HasValue ? Day(date.Value) : row[k.DateKey]?.DeepClone();
            row["last_" + k.DateKey] = summaries.LastOrDefault() is JsonObject l ? l[k.DateKey]?.DeepClone() : null;
            row["existence_flag"] = SlipsOf(call, k, id).Any(h => h[k.LinkKey] == null && (!date.HasValue || (DateOf(h["slip_date"]) ?? DateTime.MinValue).Date <= date.Value.Date)) ? 1 : 0;
            rows.Add(row);
        }
        var query = call.Query.Where(q => q.Key != k.DateKey).ToDictionary(q => q.Key, q => q.Value);
        return Ok(ListAnswer(rows, query));
    }

    /// <summary>
    /// m_suppliers/billing_closing_one (and payment): the open slips with their base; _cancel_one the
    /// summaries made by one-off closings.
    /// </summary>
    (int, JsonNode) ClosingOneList(Call call, ClosingKind k, bool closed)
    {
        // The one-off cancel's date (the day after the last monthly closing, D_2_4 / G_3_2) lists the closings on or after it.
        if (closed) return Ok(ListAnswer(ClosedSlipRows(call, k, true), call.Query.ToDictionary(q => q.Key, q => q.Key == k.DateKey && q.Value.StartsWith("eq:") ? "gte:" + q.Value[3..] : q.Value)));
        var rows = new List<JsonObject>();
        foreach (var h in Scoped(call, k.Slips.Headers).Where(h => Store.Num(h["slip_type"]) == k.SlipType && h[k.LinkKey] == null))
        {
            var row = Store.Clone(h);
            if (Find(call, k.Slips.Bases, Store.Text(h[k.Slips.BaseKey])) is JsonObject b)
                foreach (var (key, v) in b) if (!row.ContainsKey(key)) row[key] = v?.DeepClone();
            if (Find(call, "m_suppliers", Store.Text(h["m_supplier_id"])) is JsonObject sup)
            {
                row["supplier_cd"] = sup["supplier_cd"]?.DeepClone();
                row["supplier_name"] = sup["supplier_name"]?.DeepClone();
            }
            row["sales_date"] ??= h["slip_date"]?.DeepClone();
            row["purchase_date"] ??= h["slip_date"]?.DeepClone();
            PurchaseRow(k, row, h);
            rows.Add(row);
        }
        if (k == Payment) rows.AddRange(Scoped(call, k.Money).Where(m => m[k.LinkKey] == null).Select(m => PaymentRow(call, k, m, null)));
        return Ok(ListAnswer(rows, call.Query));
    }

    /// <summary>
    /// t_billing_summaries/{id} (and payment): the summary with its slips, their bases and the money
    /// of its period.
    /// </summary>
    (int, JsonNode) SummaryDetail(Call call, ClosingKind k, string id)
    {
        var summary = Find(call, k.Summaries, id);
        if (summary == null) return NotFound();
        var d = Store.Clone(summary);
        var slips = Scoped(call, k.Slips.Headers).Where(h => Same(h[k.LinkKey], id)).ToList();
        var supplierId = Store.Text(summary["m_supplier_id"]);
        var date = DateOf(summary[k.DateKey]) ?? DateTime.MaxValue;
        var since = SummariesOf(call, k, supplierId).Select(r => DateOf(r[k.DateKey])).Where(x => x < date).Max() ?? DateTime.MinValue;
        var money = Scoped(call, k.Money).Where(m => Same(m[k.LinkKey], id) || (m[k.LinkKey] == null && Same(m["m_supplier_id"], supplierId) && DateOf(m[k.MoneyDateKey]) is DateTime md && md.Date > since.Date && md.Date <= date.Date));
        var bases = Scoped(call, k.Slips.Bases).Where(b => slips.Any(h => Same(h[k.Slips.BaseKey], Store.Text(b["id"])))).ToList();
        var sup = Find(call, "m_suppliers", supplierId);
        if (k == Billing)
        {
            // Each slip with its project's code and name and its date as the sales date, as D_6_2 lists them.
            d["t_project_slip_invoice_headers"] = new JsonArray(slips.Select(h =>
            {
                var o = Store.Clone(h);
                var b = bases.FirstOrDefault(x => Same(h[k.Slips.BaseKey], Store.Text(x["id"])));
                o["project_code"] = b?["project_code"]?.DeepClone();
                o["project_name"] = b?["project_name"]?.DeepClone();
                o["sales_date"] ??= h["slip_date"]?.DeepClone();
                return (JsonNode)o;
            }).ToArray());
            d["t_deposits"] = Array(money);
            d["t_project_bases"] = Array(bases);
            d["m_supplier_code"] = sup?["supplier_cd"]?.DeepClone();
            d["m_supplier_name"] = sup?["supplier_name"]?.DeepClone();
        }
        else
        {
            // Each slip with its purchase's code and name, as G_6_2 lists them.
            d["t_purchase_slip_purchase_headers"] = new JsonArray(slips.Select(h =>
            {
                var o = Store.Clone(h);
                var b = bases.FirstOrDefault(x => Same(h[k.Slips.BaseKey], Store.Text(x["id"])));
                o["purchase_code"] = b?["purchase_code"]?.DeepClone();
                o["purchase_name"] = b?["purchase_name"]?.DeepClone();
                return (JsonNode)o;
            }).ToArray());
            d["t_payment_lumps"] = Array(money);
            d["purchase_code"] = bases.FirstOrDefault()?["purchase_code"]?.DeepClone();
            d["purchase_name"] = bases.FirstOrDefault()?["purchase_name"]?.DeepClone();
        }
        return Ok(d);
    }

    /// <summary>v_receivable_latest / v_payable_latest: each party's latest monthly closing row, its month as confirmed_date.</summary>
    (int, JsonNode) Latest(Call call, ClosingKind k) => Ok(ListAnswer(Scoped(call, k.Monthly)
        .GroupBy(r => Store.Text(r["m_supplier_id"])).Select(g => g.OrderBy(r => DateOf(r["current_closing_date"])).Last())
        .Select(r => { var o = Store.Clone(r); o["confirmed_date"] = r["current_closing_date"]?.DeepClone(); return o; }), call.Query));

    /// <summary>
    /// The closed slips with their base, party and summary (t_billing_summaries_id, the closing date,
    /// the slip's amount); only those of one-off closings when asked.
    /// </summary>
    List<JsonObject> ClosedSlipRows(Call call, ClosingKind k, bool oneOffOnly)
    {
        var rows = new List<JsonObject>();
        foreach (var h in Scoped(call, k.Slips.Headers).Where(h => Store.Num(h["slip_type"]) == k.SlipType && h[k.LinkKey] != null))
        {
            var summary = Find(call, k.Summaries, Store.Text(h[k.LinkKey]));
            if (summary == null || (oneOffOnly && Store.Num(summary["closing_kubun"]) != 2)) continue;
            var row = Store.Clone(h);
            if (Find(call, k.Slips.Bases, Store.Text(h[k.Slips.BaseKey])) is JsonObject b)
                foreach (var (key, v) in b) if (!row.ContainsKey(key)) row[key] = v?.DeepClone();
            row["id"] = h["id"]!.DeepClone();
            row[k.Summaries + "_id"] = summary["id"]!.DeepClone();
            row[k.DateKey] = summary[k.DateKey]?.DeepClone();
            row["supplier_cd"] = summary["supplier_cd"]?.DeepClone();
            row["supplier_name"] = summary["supplier_name"]?.DeepClone();
            row[k.CurrentKey] = SlipTotal(h);
            row[k == Billing ? "sales_date" : "purchase_date"] = h["slip_date"]?.DeepClone();
            row["existence_flag"] = 1;
            PurchaseRow(k, row, h);
            // A billing row is a project's invoice slip (D_2_4 sends those as t_project_base_id / project_summary_id).
            if (k == Billing) row["project_flag"] = 1;
            rows.Add(row);
        }
        if (k == Payment && oneOffOnly)
            foreach (var m in Scoped(call, k.Money).Where(m => m[k.LinkKey] != null))
                if (Find(call, k.Summaries, Store.Text(m[k.LinkKey])) is JsonObject summary && Store.Num(summary["closing_kubun"]) == 2) rows.Add(PaymentRow(call, k, m, summary));
        return rows;
    }

    /// <summary>A payment one-off row of an outgoing payment (purchase_flag 0): its id, number, supplier and date (as purchase_date), and its summary once closed.</summary>
    JsonObject PaymentRow(Call call, ClosingKind k, JsonObject m, JsonObject summary)
    {
        var row = Store.Clone(m);
        row["purchase_flag"] = 0;
        row["purchase_date"] = m[k.MoneyDateKey]?.DeepClone();
        if (Find(call, "m_suppliers", Store.Text(m["m_supplier_id"])) is JsonObject sup)
        {
            row["supplier_cd"] = sup["supplier_cd"]?.DeepClone();
            row["supplier_name"] = sup["supplier_name"]?.DeepClone();
        }
        if (summary != null)
        {
            row[k.Summaries + "_id"] = summary["id"]!.DeepClone();
            row[k.DateKey] = summary[k.DateKey]?.DeepClone();
            row["existence_flag"] = 1;
        }
        return row;
    }

    /// <summary>A payment one-off row is a purchase (purchase_flag 1), keyed by its base as closing_one / closing_cancel_one take it (t_purchase_base_id).</summary>
    static void PurchaseRow(ClosingKind k, JsonObject row, JsonObject h)
    {
        if (k != Payment) return;
        row["id"] = h[k.Slips.BaseKey]?.DeepClone();
        row["purchase_flag"] = 1;
    }

    /// <summary>t_payment_summaries (GET list): not_print=eq:0 keeps the summaries not issued yet.</summary>
    (int, JsonNode) SummaryList(Call call, ClosingKind k)
    {
        var rows = Scoped(call, k.Summaries);
        if (call.Query.ContainsKey("not_print")) rows = rows.Where(r => Store.Text(r[k.IssueFlagKey]) != "1");
        return Ok(ListAnswer(rows, call.Query.Where(q => q.Key != "not_print").ToDictionary(q => q.Key, q => q.Value)));
    }

    /// <summary>billing_issue_flag: the given summaries are marked issued, on the issue date each is sent with (today where none is sent).</summary>
    (int, JsonNode) IssueFlag(Call call, ClosingKind k)
    {
        var ids = IdsOf(call.Body);
        var sent = Objects(call.Body).Where(o => o[k.IssueDateKey] != null).GroupBy(o => Store.Text(o["id"]) ?? "").ToDictionary(g => g.Key, g => g.First()[k.IssueDateKey]);
        var done = new JsonArray();
        foreach (var r in Scoped(call, k.Summaries).Where(r => ids.Contains(Store.Text(r["id"]))))
        {
            r[k.IssueFlagKey] = 1;
            r[k.IssueDateKey] = sent.TryGetValue(Store.Text(r["id"]) ?? "", out var date) ? date!.DeepClone() : Store.Now();
            done.Add(Store.Clone(r));
        }
        return Ok(done);
    }

    /// <summary>detail_display_check: 200 when no row of the summaries' slips is hidden (display_flag 0).</summary>
    (int, JsonNode) DetailDisplayCheck(Call call, ClosingKind k)
    {
        var ids = (Q(call, "id") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToHashSet();
        var headers = Scoped(call, k.Slips.Headers).Where(h => ids.Contains(Store.Text(h[k.LinkKey]) ?? "")).Select(h => Store.Text(h["id"])).ToHashSet();
        var hidden = Scoped(call, k.Slips.Details).Any(d => headers.Contains(Store.Text(d[k.Slips.Prefix + "headers_id"]) ?? "") && Store.Text(d["display_flag"]) == "0");
        return hidden ? (409, Error("W0001", "非表示設定の行が存在します。")) : Ok(new JsonArray());
    }

    #region monthly closing and confirmation

    static DateTime MonthEnd(DateTime d) => new DateTime(d.Year, d.Month, DateTime.DaysInMonth(d.Year, d.Month));

    DateTime? LastConfirmed(Call call, int type) =>
        Scoped(call, "t_confirmation_processes").Where(r => Store.Num(r["confirmation_processes_type"]) == type).Select(r => DateOf(r["closing_date"])).Max();

    /// <summary>
    /// closing / closing_cancel (GET): the pre-check of a monthly closing: the parties whose slips of
    /// the month are not all billing/payment-closed (for a closing), or whether a later month is closed
    /// (for a cancel).
    /// </summary>
    (int, JsonNode) MonthlyCheck(Call call, ClosingKind k, bool cancel)
    {
        var month = MonthEnd(ParseDate(Q(call, "closing_date_ym") ?? "") ?? throw new ApiError(422, "E0022", "締年月の指定が不足しています。"));
        var ids = new JsonArray();
        var days = new JsonArray();
        var dates = new JsonArray();
        var errors = new JsonArray();
        if (cancel)
        {
            var last = LastConfirmed(call, k.ConfirmationType);
            if (last.HasValue && last.Value.Date > month) errors.Add($"{last.Value:yyyy/MM}が締め済みのため取り消せません。");
            if (LastConfirmed(call, 1) is DateTime own && own.Date >= month) errors.Add($"{own:yyyy/MM}の自社締めが確定済みです。");
        }
        else
        {
            foreach (var sup in Scoped(call, "m_suppliers").Where(r => Store.Text(r[k.PartyFlag]) == "1"))
            {
                var open = SlipsOf(call, k, Store.Text(sup["id"])).Where(h => h[k.LinkKey] == null && (DateOf(h["slip_date"]) ?? DateTime.MaxValue).Date <= month).ToList();
                if (open.Count == 0) continue;
                ids.Add(sup["id"]!.DeepClone());
                days.Add(Store.Text(sup[k.ClosingDayKey]));
                dates.Add(Day(ClosingDateFor(DateOf(open.Min(h => Store.Text(h["slip_date"]))) ?? month, (int)Store.Dec(sup[k.ClosingDayKey]))));
                errors.Add($"{Store.Text(sup["supplier_name"])}：{month:yyyy/MM}までの締め処理が済んでいません。");
            }
        }
        return Ok(new JsonObject { ["m_supplier_id"] = ids, ["c_closing_date1"] = days, ["billing_closing_date"] = dates, ["errorMessage"] = errors });
    }

    /// <summary>can_cancel_closing: 200 when the month is the last monthly closing and no own-company confirmation covers it.</summary>
    (int, JsonNode) CanCancelMonthly(Call call, ClosingKind k)
    {
        var month = MonthEnd(ParseDate(Q(call, "current_closing_date") ?? "") ?? DateTime.Today);
        var last = LastConfirmed(call, k.ConfirmationType);
        if (last == null || last.Value.Date != month) return (409, Error("E0008", "取り消せる締めがありません。"));
        if (LastConfirmed(call, 1) is DateTime own && own.Date >= month) return (409, Error("E0008", "自社締めが確定済みです。"));
        return Ok(new JsonObject { ["status"] = 1 });
    }

    /// <summary>
    /// closing (POST): the monthly closing: for each party, its closings of the month summed into one
    /// receivable/payable row (previous balance, slips, money, balance), and the month recorded in
    /// t_confirmation_processes.
    /// </summary>
    JsonNode MonthlyClose(Call call, ClosingKind k)
    {
        var month = MonthEnd(ParseDate(B(call, "current_closing_date") ?? "") ?? throw new ApiError(422, "E0022", "締年月の指定が不足しています。"));
        var errors = new List<string>();
        var last = LastConfirmed(call, k.ConfirmationType);
        if (last.HasValue && last.Value.Date >= month)
        {
            errors.Add($"{month:yyyy/MM}は締め済みです。");
            return RunResult(0, errors, new List<int>());
        }
        int ok = 0;
        var ids = new List<int>();
        var from = new DateTime(month.Year, month.Month, 1);
        foreach (var sup in Scoped(call, "m_suppliers").Where(r => Store.Text(r[k.PartyFlag]) == "1"))
        {
            var id = Store.Text(sup["id"]);
            var ofMonth = SummariesOf(call, k, id).Where(r => DateOf(r[k.DateKey]) is DateTime d && d.Date >= from && d.Date <= month).ToList();
            var previous = Scoped(call, k.Monthly).Where(r => Same(r["m_supplier_id"], id)).OrderBy(r => DateOf(r["current_closing_date"])).LastOrDefault();
            var prevBalance = Store.Dec(previous?[k.MonthlyBalanceKey]);
            var slips = ofMonth.Sum(r => Store.Dec(r[k.SlipKey]));
            var tax = ofMonth.Sum(r => Store.Dec(r["tax_amount"]));
            var money = Scoped(call, k.Money).Where(d => Same(d["m_supplier_id"], id) && DateOf(d[k.MoneyDateKey]) is DateTime dd && dd.Date >= from && dd.Date <= month).Sum(Amount);
            var row = Save(call, k.Monthly, new JsonObject
            {
                ["m_supplier_id"] = sup["id"]!.DeepClone(),
                ["supplier_cd"] = sup["supplier_cd"]?.DeepClone(),
                ["supplier_name"] = sup["supplier_name"]?.DeepClone(),
                ["current_closing_date"] = Day(month),
                ["previous_balance"] = prevBalance,
                [k.MonthlySlipKey] = slips,
                ["current_month_tax"] = tax,
                [k.MonthlyMoneyKey] = money,
                [k.MonthlyBalanceKey] = prevBalance + slips + tax - money,
            }, null);
            ids.Add((int)Store.Dec(row["id"]));
            ok++;
        }
        Save(call, "t_confirmation_processes", new JsonObject { ["confirmation_processes_type"] = k.ConfirmationType, ["closing_date"] = Day(month) }, null);
        return RunResult(ok, errors, ids);
    }

    /// <summary>closing_cancel (POST): the month's monthly rows and its record removed, if it is the last one.</summary>
    JsonNode MonthlyCancel(Call call, ClosingKind k)
    {
        var month = MonthEnd(ParseDate(B(call, "current_closing_date") ?? "") ?? throw new ApiError(422, "E0022", "締年月の指定が不足しています。"));
        var (status, answer) = CanCancelMonthly(call, k, month);
        if (status != 200) return RunResult(0, new List<string> { Store.Text(answer["message"]) }, new List<int>());
        var rows = Scoped(call, k.Monthly).Where(r => DateOf(r["current_closing_date"])?.Date == month).ToList();
        foreach (var r in rows) store.Table(k.Monthly).Remove(r);
        store.Table("t_confirmation_processes").RemoveAll(r => Store.Num(r["confirmation_processes_type"]) == k.ConfirmationType && DateOf(r["closing_date"])?.Date == month && Scoped(call, "t_confirmation_processes").Contains(r));
        return RunResult(rows.Count, new List<string>(), rows.Select(r => (int)Store.Dec(r["id"])).ToList());
    }

    (int, JsonNode) CanCancelMonthly(Call call, ClosingKind k, DateTime month)
    {
        call.Query["current_closing_date"] = Day(month);
        return CanCancelMonthly(call, k);
    }

    /// <summary>
    /// check_last_closing_date: whether the month can be confirmed: its receivable and payable monthly
    /// closings are done and it follows the last confirmed month.
    /// </summary>
    (int, JsonNode) CheckLastClosingDate(Call call)
    {
        var month = MonthEnd(ParseDate(Q(call, "closing_date_ym") ?? "") ?? DateTime.Today);
        var errors = new JsonArray();
        var own = LastConfirmed(call, 1);
        if (LastConfirmed(call, 2) is not DateTime ar || ar.Date < month) errors.Add($"{month:yyyy/MM}の売掛締めが済んでいません。");
        if (LastConfirmed(call, 3) is not DateTime ap || ap.Date < month) errors.Add($"{month:yyyy/MM}の買掛締めが済んでいません。");
        if (own.HasValue && own.Value.Date >= month) errors.Add($"{month:yyyy/MM}は確定済みです。");
        return Ok(new JsonObject
        {
            ["last_closing_date_ok"] = errors.Count == 0 ? "1" : "0",
            ["error_message"] = errors,
            ["min_closing_date"] = own.HasValue ? Day(MonthEnd(own.Value.AddDays(1))) : null,
        });
    }

    /// <summary>confirmed_closing (_cancel): the own-company month confirmed (or its last confirmation undone).</summary>
    JsonNode Confirm(Call call, bool cancel)
    {
        var month = MonthEnd(ParseDate(B(call, "closing_date_ym") ?? B(call, "current_closing_date") ?? "") ?? DateTime.Today);
        var own = LastConfirmed(call, 1);
        if (cancel)
        {
            if (own?.Date != month) return RunResult(0, new List<string> { $"{month:yyyy/MM}は最後の確定ではありません。" }, new List<int>());
            store.Table("t_confirmation_processes").RemoveAll(r => Store.Num(r["confirmation_processes_type"]) == 1 && DateOf(r["closing_date"])?.Date == month && Scoped(call, "t_confirmation_processes").Contains(r));
            return RunResult(1, new List<string>(), new List<int>());
        }
        call.Query["closing_date_ym"] = Day(month);
        var (_, check) = CheckLastClosingDate(call);
        var errors = ((JsonArray)check["error_message"]!).Select(Store.Text).ToList();
        if (errors.Count > 0) return RunResult(0, errors, new List<int>());
        var rec = Save(call, "t_confirmation_processes", new JsonObject { ["confirmation_processes_type"] = 1, ["closing_date"] = Day(month) }, null);
        return RunResult(1, errors, new List<int> { (int)Store.Dec(rec["id"]) });
    }

    #endregion
}
