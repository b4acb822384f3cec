// Stand-in for the product's web API server: dashboard figures, report rows, electronic storage
// entries and data import, computed from the stored records.
using System.Globalization;
using System.Text.Json.Nodes;

namespace PeldeRel.Server;

public partial class Api
{
    #region dashboard

    static DateTime MonthStart(DateTime d) => new(d.Year, d.Month, 1);

    /// <summary>Rows whose date falls in [from, to).</summary>
    static IEnumerable<JsonObject> In(IEnumerable<JsonObject> rows, string dateKey, DateTime from, DateTime to) =>
        rows.Where(r => DateOf(r[dateKey]) is DateTime d && d >= from && d < to);

    static decimal Sum(IEnumerable<JsonObject> rows, string key) => rows.Sum(r => Store.Dec(r[key]));

    static float Rate(decimal result, decimal budget) => budget == 0 ? 0f : (float)Math.Round(result / budget * 100m, 1);

    IEnumerable<JsonObject> SlipHeaders(Call call, SlipKind k, int type) => Scoped(call, k.Headers).Where(h => Store.Num(h["slip_type"]) == type);

    /// <summary>The month after the own company's closing month (receivable_cclosing_month, 4 when unset), as the budget screen counts the year.</summary>
    int FiscalStartMonth(Call call)
    {
        var m = (int)Store.Dec(Scoped(call, "m_own_companies").FirstOrDefault()?["receivable_cclosing_month"]);
        return (m is >= 1 and <= 12 ? m : 4) % 12 + 1;
    }

    DateTime TermStart(Call call, DateTime day)
    {
        var start = FiscalStartMonth(call);
        var y = day.Month >= start ? day.Year : day.Year - 1;
        return new DateTime(y, start, 1);
    }

    /// <summary>The own company's budget (and gross profit budget) of a calendar month.</summary>
    (decimal sales, decimal gross) Budget(Call call, DateTime month)
    {
        decimal sales = 0, gross = 0;
        var year = TermStart(call, month).Year;
        foreach (var r in Scoped(call, "m_budget_own_companies").Where(r => Store.Num(r["target_year"]) == year))
            for (int i = 1; i <= 12; i++)
                if (Store.Num(r[$"buget_month_{i}"]) == month.Month)
                {
                    sales += Store.Dec(r[$"buget_amount_{i}"]);
                    gross += Store.Dec(r[$"gross_profit_amount_{i}"]);
                }
        return (sales, gross);
    }

    decimal Sales(Call call, DateTime from, DateTime to) => Sum(In(SlipHeaders(call, Project, 5), "slip_date", from, to), "total_amount");

    decimal Costs(Call call, DateTime from, DateTime to) =>
        Project.CostSlips.Sum(t => Sum(In(SlipHeaders(call, Project, t), "slip_date", from, to), "total_amount"))
        + Sum(In(SlipHeaders(call, Purchase, 14), "slip_date", from, to), "total_amount");

    /// <summary>dashboard/…: the figures of the home screen, each from the slips, closings and budgets stored.</summary>
    (int, JsonNode) Dashboard(Call call, string what)
    {
        var today = DateTime.Today;
        var thisMonth = MonthStart(today);
        var nextMonth = thisMonth.AddMonths(1);
        var lastMonth = thisMonth.AddMonths(-1);
        var afterNext = thisMonth.AddMonths(2);
        var term = TermStart(call, today);
        var estimates = SlipHeaders(call, Project, 1).ToList();
        var orders = SlipHeaders(call, Purchase, 13).ToList();
        var purchases = SlipHeaders(call, Purchase, 14).ToList();
        var billing = Scoped(call, Billing.Summaries).ToList();
        var payments = Scoped(call, Payment.Summaries).ToList();

        switch (what)
        {
            case "basis":
                {
                    var budgetType = Store.Text(call.User["budget_type"]);
                    return Ok(new JsonObject
                    {
                        ["budget_type"] = budgetType,
                        ["budget_id"] = call.User["budget_id"]?.DeepClone(),
                        ["budget_name"] = Store.Text(Scoped(call, "m_own_companies").FirstOrDefault()?["company_name_1"]),
                        ["budget_disp"] = budgetType == null ? "自社" : budgetType,
                        ["m_login_users"] = Me(call),
                        ["s_loging_users2"] = Array(Scoped(call, "s_loging_users").Where(r => Store.Num(r["m_login_user_id"]) == call.UserId).TakeLast(2)),
                        ["m_licenses"] = Scoped(call, "m_licenses").FirstOrDefault() is JsonObject l ? Store.Clone(l) : null,
                        ["m_contract"] = ContractOf(call.ContractId) is JsonObject c ? Store.Clone(c) : null,
                    });
                }
            case "project/estimate":
                {
                    var open = estimates.Where(h => Find(call, Project.Bases, Store.Text(h[Project.BaseKey])) is JsonObject b && Store.Num(b["status"]) is null or 1m).ToList();
                    var expired = open.Where(h => Find(call, Project.Bases, Store.Text(h[Project.BaseKey])) is JsonObject b && DateOf(b["expiration_date"]) is DateTime e && e < today).ToList();
                    return Ok(new JsonObject
                    {
                        ["total_amount_tax_sum"] = Sum(open, "total_amount"),
                        ["total_amount_tax_included_sum"] = Sum(open, "total_amount_tax_included"),
                        ["t_project_slip_estimate_headers_count"] = open.Count,
                        ["expired_total_amount_tax_sum"] = Sum(expired, "total_amount"),
                        ["expired_total_amount_tax_included_sum"] = Sum(expired, "total_amount_tax_included"),
                        ["expired_t_project_slip_estimate_headers_count"] = expired.Count,
                    });
                }
            case "project/invoice":
                {
                    var last = In(billing, Billing.DateKey, lastMonth, thisMonth).ToList();
                    var now = In(billing, Billing.DateKey, thisMonth, nextMonth).ToList();
                    return Ok(new JsonObject
                    {
                        ["last_total_amount_tax_sum"] = Sum(last, Billing.SlipKey),
                        ["last_total_amount_tax_included_sum"] = Sum(last, Billing.SlipTaxIncludedKey),
                        ["last_t_billing_summaries_count"] = last.Count,
                        ["this_total_amount_tax_sum"] = Sum(now, Billing.SlipKey),
                        ["this_total_amount_tax_included_sum"] = Sum(now, Billing.SlipTaxIncludedKey),
                        ["this_t_billing_summaries_count"] = now.Count,
                        ["last_total_current_billing_amount_sum"] = Sum(last, Billing.CurrentKey),
                        ["last_unissued_billing_count"] = last.Count(r => Store.Text(r[Billing.IssueFlagKey]) != "1"),
                    });
                }
            case "order/payment":
                {
                    var last = In(purchases, "slip_date", lastMonth, thisMonth).ToList();
                    var now = In(purchases, "slip_date", thisMonth, nextMonth).ToList();
                    var lastPay = In(payments, Payment.DateKey, lastMonth, thisMonth).ToList();
                    return Ok(new JsonObject
                    {
                        ["last_month_total_amount_tax_sum"] = Sum(last, "total_amount"),
                        ["last_total_amount_tax_included_sum"] = Sum(last, "total_amount_tax_included"),
                        ["last_t_purchase_slip_purchase_headers_count"] = last.Count,
                        ["this_month_total_amount_tax_sum"] = Sum(now, "total_amount"),
                        ["this_total_amount_tax_included_sum"] = Sum(now, "total_amount_tax_included"),
                        ["this_t_purchase_slip_purchase_headers_count"] = now.Count,
                        ["last_total_current_payment_amount_sum"] = Sum(lastPay, Payment.CurrentKey),
                        ["last_unissued_payment_count"] = lastPay.Count(r => Store.Text(r[Payment.IssueFlagKey]) != "1"),
                    });
                }
            case "order/order":
                {
                    var now = In(orders, "slip_date", thisMonth, nextMonth).ToList();
                    return Ok(new JsonObject
                    {
                        ["month_total_amount_tax_sum"] = Sum(now, "total_amount"),
                        ["total_amount_tax_included_sum"] = Sum(now, "total_amount_tax_included"),
                        ["t_purchase_slip_purchase_headers_count"] = now.Count,
                    });
                }
            case "sales/sales_cost":
                {
                    var o = new JsonObject();
                    foreach (var (name, from) in new[] { ("this_month", thisMonth), ("next_month", nextMonth), ("last_month", lastMonth) })
                    {
                        var to = from.AddMonths(1);
                        var sales = Sales(call, from, to);
                        var gross = sales - Costs(call, from, to);
                        var (budget, grossBudget) = Budget(call, from);
                        o[name + "_sales_cost"] = sales;
                        o[name + "_sales_budget"] = budget;
                        o[name + "_achievement_rate"] = Rate(sales, budget);
                        if (name != "last_month")
                        {
                            o[name + "_gross_profit"] = gross;
                            o[name + "_gross_profit_budget"] = grossBudget;
                            o[name + "_gross_profit_achievement_rate"] = Rate(gross, grossBudget);
                        }
                    }
                    return Ok(o);
                }
            case "sales/sales_total":
                {
                    var sales = Sales(call, term, today.AddDays(1));
                    var tax = In(SlipHeaders(call, Project, 5), "slip_date", term, today.AddDays(1)).Sum(Tax);
                    var budget = Enumerable.Range(0, 12).Sum(i => Budget(call, term.AddMonths(i)).sales);
                    return Ok(new JsonObject { ["this_term_total_amount_sum"] = sales, ["this_term_total_amount_tax_sum"] = tax, ["this_term_achievement_rate"] = Rate(sales, budget) });
                }
            case "credit/accounts_receivable":
            case "credit/accounts_payable":
                {
                    var k = what.EndsWith("receivable") ? Receivable : Payable;
                    var side = what.EndsWith("receivable") ? "receivable" : "payable";
                    var closed = LastConfirmed(call, k.ConfirmationType);
                    var rows = Scoped(call, k.Monthly).Where(r => closed.HasValue && DateOf(r["current_closing_date"])?.Date == closed.Value.Date);
                    return Ok(new JsonObject
                    {
                        [$"current_accounts_{side}_amount_sum"] = Sum(rows, k.MonthlyBalanceKey),
                        [$"current_accounts_{side}_closing_date"] = closed.HasValue ? Day(closed.Value) : null,
                    });
                }
            case "cost/order":
                {
                    var o = new JsonObject();
                    foreach (var (name, from) in new[] { ("this_month", thisMonth), ("next_month", nextMonth), ("last_month", lastMonth) })
                    {
                        o[name + "_order_amount"] = Sum(In(orders, "slip_date", from, from.AddMonths(1)), "total_amount");
                        o[name + "_purchase_amount"] = Sum(In(purchases, "slip_date", from, from.AddMonths(1)), "total_amount");
                    }
                    return Ok(o);
                }
            case "cost/purchasing":
                {
                    var o = new JsonObject();
                    foreach (var (name, from) in new[] { ("this_month", thisMonth), ("next_month", nextMonth) })
                    {
                        var to = from.AddMonths(1);
                        o[name + "_order_cost"] = Sum(In(orders, "slip_date", from, to), "total_amount");
                        o[name + "_sales_cost"] = Project.CostSlips.Sum(t => Sum(In(SlipHeaders(call, Project, t), "slip_date", from, to), "total_amount"));
                        o[name + "_purchasing_cost"] = Sum(In(purchases, "slip_date", from, to), "total_amount");
                    }
                    return Ok(o);
                }
            case "cost/cost":
                {
                    var to = today.AddDays(1);
                    var cost = Costs(call, term, to);
                    var gross = Sales(call, term, to) - cost;
                    var grossBudget = Enumerable.Range(0, 12).Sum(i => Budget(call, term.AddMonths(i)).gross);
                    return Ok(new JsonObject { ["this_term_total_cost_sum"] = cost, ["this_term_gross_profit_achievement_rate"] = Rate(gross, grossBudget) });
                }
            case "budget/monthly":
                {
                    var months = new JsonArray(); var budgets = new JsonArray(); var results = new JsonArray();
                    for (int i = 0; i < 12; i++)
                    {
                        var m = term.AddMonths(i);
                        months.Add(m.ToString("yyyy/MM"));
                        budgets.Add(Budget(call, m).sales);
                        results.Add(Sales(call, m, m.AddMonths(1)));
                    }
                    return Ok(new JsonObject { ["months"] = months, ["budgets"] = budgets, ["results"] = results });
                }
            case "budget/yearly":
                {
                    var years = new JsonArray(); var budgets = new JsonArray(); var results = new JsonArray();
                    for (int i = -2; i <= 0; i++)
                    {
                        var start = term.AddYears(i);
                        years.Add(start.Year.ToString());
                        budgets.Add(Enumerable.Range(0, 12).Sum(j => Budget(call, start.AddMonths(j)).sales));
                        results.Add(Sales(call, start, start.AddYears(1)));
                    }
                    return Ok(new JsonObject { ["years"] = years, ["budgets"] = budgets, ["results"] = results });
                }
            case "sales_total":
                {
                    int.TryParse(Q(call, "start_year"), out var startYear);
                    int.TryParse(Q(call, "end_year"), out var endYear);
                    var from = startYear > 0 ? new DateTime(startYear, FiscalStartMonth(call), 1) : term;
                    var until = endYear > 0 ? new DateTime(endYear, FiscalStartMonth(call), 1).AddYears(1) : term.AddYears(1);
                    var months = new JsonArray(); var results = new JsonArray();
                    for (var m = from; m < until; m = m.AddMonths(1))
                    {
                        months.Add(m.ToString("yyyy/MM"));
                        results.Add(Sales(call, m, m.AddMonths(1)));
                    }
                    return Ok(new JsonObject { ["months"] = months, ["results"] = results });
                }
        }
        return NotFound();
    }

    #endregion

    #region reports

    /// <summary>Which stored rows a report lists (by its code's letter and number).</summary>
    (IEnumerable<JsonObject> rows, string dateKey) ReportRows(Call call, string code)
    {
        IEnumerable<JsonObject> Headers(SlipKind k, int type) => WithBase(k, SlipHeaders(call, k, type));
        IEnumerable<JsonObject> WithBase(SlipKind k, IEnumerable<JsonObject> rows) => rows.Select(h =>
        {
            var row = Store.Clone(h);
            if (Find(call, k.Bases, Store.Text(h[k.BaseKey])) is JsonObject b)
                foreach (var (key, v) in b) if (!row.ContainsKey(key)) row[key] = v?.DeepClone();
            return row;
        });
        // The slip reports read lines: one row per detail line with its header's fields merged (a slip without lines as itself),
        // each with the line columns the print pads its pages with (Z_6_1 _setEmptyRow), maker_cd_standard the line's maker
        // code and standard as one text, and tax_amount the slip's tax (the forms' 消費税).
        IEnumerable<JsonObject> Lines(SlipKind k, int type) => Headers(k, type).SelectMany(h =>
        {
            var lines = Scoped(call, k.Details).Where(d => Same(d[k.Prefix + "headers_id"], Store.Text(h["id"]))).Select(d =>
            {
                var row = Store.Clone(d);
                foreach (var (key, v) in h) if (!row.ContainsKey(key)) row[key] = v?.DeepClone();
                return row;
            }).DefaultIfEmpty(h).ToList();
            foreach (var row in lines)
            {
                foreach (var key in new[] { "heading_flag", "maker_cd", "name_type", "product_name", "quantity", "price", "unit_name", "amount", "remark", "event_place", "place", "maker_name" }) row[key] ??= null;
                row["maker_cd_standard"] = string.Join(" ", new[] { Store.Text(row["maker_cd"]), Store.Text(row["standard"]) }.Where(t => !string.IsNullOrEmpty(t)));
                row["tax_amount"] = Tax(h);
            }
            return lines;
        });
        // A deposit's or payment summary's own id, also under the name the lists pick checked rows by.
        IEnumerable<JsonObject> Own(string table, string idKey) => Scoped(call, table).Select(r =>
        {
            var row = Store.Clone(r);
            row[idKey] ??= r["id"]?.DeepClone();
            return row;
        });
        // 合計請求書 (F1, F2) and 支払明細書 (L1, L2): each summary's lines by date, each with the summary's own columns (id the summary's,
        // which their print groups by; a summary without lines as one row): its slips (F2, L2 one row per slip line with its product columns)
        // with the slip's date, number, summary and amount (sales_amount; purchase_amount, purchase_tax, total_amount_tax_included) and the
        // project's or purchase's codes (the _short columns the same), and the deposits or outgoing payments of its period as its detail
        // lists them (is_deposit / is_paymentlump 1) with their methods 1–3.
        IEnumerable<JsonObject> Statement(ClosingKind k, bool detailed) => Scoped(call, k.Summaries).SelectMany(s =>
        {
            var f = k == Billing;
            var id = Store.Text(s["id"]);
            JsonObject Line(JsonObject slip, JsonObject line, JsonObject paid)
            {
                var row = Store.Clone(s);
                var b = slip == null ? null : Find(call, k.Slips.Bases, Store.Text(slip[k.Slips.BaseKey]));
                row["date"] = (slip?["slip_date"] ?? paid?[k.MoneyDateKey])?.DeepClone();
                row["no"] = (slip?["slip_no"] ?? paid?[f ? "deposit_code" : "withdrawal_no"])?.DeepClone();
                row["summary"] = slip?["summary"]?.DeepClone();
                row[f ? "is_deposit" : "is_paymentlump"] = paid == null ? 0 : 1;
                // the party and the closing each statement is split by (the custom templates' print)
                row["supplier_id"] ??= s["m_supplier_id"]?.DeepClone();
                row[f ? "last_billing_closing_date" : "last_payment_closing_date"] = s[k.DateKey]?.DeepClone();
                foreach (var (key, from) in f ? new[] { ("project_code", "project_code"), ("project_name", "project_name"), ("project_name_short", "project_name") }
                    : new[] { ("purchase_manage_code", "purchase_manage_code"), ("purchase_manage_code_short", "purchase_manage_code"), ("delivery_slip_code", "delivery_slip_code") })
                    row[key] = b?[from]?.DeepClone();
                row[f ? "sales_amount" : "purchase_amount"] = slip == null ? null : Store.Dec(slip["total_amount"]);
                if (!f) row["purchase_tax"] = slip == null ? null : Tax(slip);
                if (!f) row["total_amount_tax_included"] = slip == null ? null : SlipTotal(slip);
                for (int i = 1; i <= 3; i++)
                {
                    foreach (var key in f ? new[] { "deposit_classification_", "deposit_amount_", "transfer_commission_", "adjustment_amount_" } : new[] { "kubun_", "withdrawal_amount_", "transfer_fee_", "adjustment_amount_" })
                        row[key + i] = Store.Num(paid?[key + i]);
                    foreach (var key in new[] { f ? "note_" : "recital_", "bill_deadline_" }) row[key + i] = paid?[key + i]?.DeepClone();
                }
                if (detailed) foreach (var key in new[] { "product_cd", "product_name", "quantity", "unit_name", "price", "amount" }) row[key] = line?[key]?.DeepClone();
                if (detailed) row["product_name_short"] = line?["product_name"]?.DeepClone();
                return row;
            }
            var slips = Scoped(call, k.Slips.Headers).Where(h => Same(h[k.LinkKey], id)).SelectMany(h => (detailed
                ? Scoped(call, k.Slips.Details).Where(d => Same(d[k.Slips.Prefix + "headers_id"], Store.Text(h["id"]))).DefaultIfEmpty(null) : new JsonObject[] { null }).Select(d => Line(h, d, null)));
            var money = ((JsonArray)SummaryDetail(call, k, id).Item2[k.Money]!).OfType<JsonObject>().Select(m => Line(null, null, m));
            return slips.Concat(money).OrderBy(r => DateOf(r["date"])).DefaultIfEmpty(Line(null, null, null));
        });
        // 案件原価書 (E_2; A1Cost, B1Cost, C3Cost for gross_profit_calc_kubun 1 estimate, 2 order, 5 invoice): one row per cost line (slip 10)
        // of that kubun with its slip's and project's fields, after its parent line (the slip's line of its cost_input_key; a cost line of
        // none is cost-only, under cost_only_title, its tab's name): the parent's product columns (parent_…), tab_name its tab's name
        // (m_system_settings cost_tab_name1–3), and for the slip (no prefix) and the parent line (parent_) the amount (detail_amount: the
        // slip's total, the line's amount), the total of their cost lines and per tab (1 material, 2 work, 3 other) and the gross profit
        // rate in percent to 2 places (the parent's also as parent_line_gross_profit_amount).
        IEnumerable<JsonObject> CostLines(int kubun) => Headers(Project, kubun).SelectMany(h =>
        {
            var lines = Scoped(call, Project.Details).Where(d => Same(d[Project.BaseKey], Store.Text(h[Project.BaseKey]))).ToList();
            var costs = lines.Where(d => Store.Num(d["slip_type"]) == 10 && Store.Num(d["gross_profit_calc_kubun"]) == kubun).ToList();
            var parents = lines.Where(d => Same(d[Project.Prefix + "headers_id"], Store.Text(h["id"]))).ToList();
            var setting = Scoped(call, "m_system_settings").FirstOrDefault();
            void Totals(JsonObject row, string prefix, decimal? amount, List<JsonObject> of)
            {
                var cost = Sum(of, "amount");
                row[prefix + "detail_amount"] = amount;
                row[prefix + "cost_total_amount"] = amount == null ? null : cost;
                foreach (var (tab, name) in new[] { (1, "material"), (2, "work"), (3, "other") })
                    row[prefix + "cost_total_" + name] = amount == null ? null : Sum(of.Where(d => Store.Num(d["tab_id"]) == tab), "amount");
                row[prefix + "line_gross_profit"] = amount is decimal a && a != 0 ? Math.Round((a - cost) / a * 100m, 2, MidpointRounding.AwayFromZero) : null;
            }
            return costs.Select(c => (c, p: parents.FirstOrDefault(p => Same(p["cost_input_key"], Store.Text(c["cost_input_key"])))))
                .OrderBy(x => x.p == null).ThenBy(x => Store.Dec(x.p?["row_number"])).ThenBy(x => Store.Dec(x.c["cost_input_row_number"])).Select(x =>
            {
                var row = Store.Clone(x.c);
                foreach (var (key, v) in h) if (!row.ContainsKey(key)) row[key] = v?.DeepClone();
                foreach (var key in new[] { "cost_input_key", "tab_id", "purchase_supplier_name", "product_name", "quantity", "price", "unit_name", "amount" }) row[key] ??= null;
                foreach (var key in new[] { "product_name", "quantity", "unit_name", "price", "amount" }) row["parent_" + key] = x.p?[key]?.DeepClone();
                row["tab_name"] = setting?["cost_tab_name" + Store.Text(x.c["tab_id"])]?.DeepClone();
                row["cost_only_title"] = x.p == null ? row["tab_name"]?.DeepClone() : null;
                var mine = costs.Where(d => x.p != null && Same(d["cost_input_key"], Store.Text(x.c["cost_input_key"]))).ToList();
                Totals(row, "", Store.Dec(h["total_amount"]), costs);
                Totals(row, "parent_", x.p == null ? null : Store.Dec(x.p["amount"]), mine);
                row["parent_line_gross_profit_amount"] = x.p == null ? null : Store.Dec(x.p["amount"]) - Sum(mine, "amount");
                return row;
            });
        });
        if (code.EndsWith("Cost")) return (CostLines(code[0] == 'A' ? 1 : code[0] == 'B' ? 2 : 5), "slip_date");
        var c = code.Replace("VB", "").Replace("Cost", "").Replace("Print", "");
        return c switch
        {
            "A1" => (Lines(Project, 1), "slip_date"),
            "A4" or "A5" => (Headers(Project, 1), "slip_date"),
            "B1" or "C2" => (Lines(Project, 2), "slip_date"),
            // 前受金請求書: the advance slips (3); 請求書: output_type 2 (from the provisional sales slip) the provisional slips (4), else the invoices (5)
            "C1" => (Lines(Project, 3), "slip_date"),
            // 受注一覧 (B2, B3): the order acknowledgements (2), as B1
            "B2" or "B3" => (Headers(Project, 2), "order_date"),
            "C3" => (Lines(Project, Q(call, "output_type") == "2" ? 4 : 5), "slip_date"),
            "D1" => (Lines(Project, 6), "slip_date"),
            "I1" or "I2" => (Lines(Purchase, 13), "slip_date"),
            "J2" => (Lines(Purchase, 14), "slip_date"),
            "C8" or "C9" or "U2" or "U3" or "R2" or "R3" or "R5" or "R10" or "S1" => (Headers(Project, 5), "slip_date"),
            "I3" => (Lines(Purchase, 13), "order_date"),
            "I4" => (Headers(Purchase, 13), "order_date"),
            "J1" => (Lines(Purchase, 14), "purchase_date"),
            "J3" => (Headers(Purchase, 14), "purchase_date"),
            // Cost comparisons (OUT_Q_1…6) list the invoiced projects by their sales month.
            "Q1" or "Q2" or "Q3" or "Q4" or "Q5" or "Q6" => (Headers(Project, 5), "slip_date"),
            "F1" or "F2" => (Statement(Billing, c == "F2"), Billing.DateKey),
            "F3" or "F4" => (Scoped(call, Billing.Summaries), Billing.DateKey),
            "G2" or "G3" => (Own("t_deposits", "t_deposit_id"), "deposit_date"),
            // 送付状 (E_1 of projects, K_1 of purchases): the letters with their project's or purchase's fields
            "E1" => (WithBase(Project, Scoped(call, Project.Prefix + "letters")), "slip_date"),
            "K1" => (WithBase(Purchase, Scoped(call, Purchase.Prefix + "letters")), "slip_date"),
            // The allocation table: each allocation with its deposit's and project's fields.
            "G4" => (Scoped(call, "t_deposit_allocations").Select(a =>
            {
                var row = Store.Clone(a);
                foreach (var (table, key) in new[] { ("t_deposits", "t_deposit_id"), (Project.Bases, "t_project_base_id") })
                    if (Find(call, table, Store.Text(a[key])) is JsonObject o)
                        foreach (var (k, v) in o) if (!row.ContainsKey(k)) row[k] = v?.DeepClone();
                return row;
            }), "deposit_date"),
            // 材料・作業原価書, その他経費書: the lines of cost slips 1–3 (types 7–9)
            "D2" or "D3" or "D4" => (Lines(Project, 5 + c[1] - '0'), "slip_date"),
            "S2" or "U22" or "U32" or "T2" or "T4" => (Headers(Purchase, 14), "slip_date"),
            "T3" or "T5" or "T6" => (Scoped(call, Purchase.Bases), "status_date"),
            // The receivable and payable management lists (U_2_3, U_3_3): the monthly rows of the closing month;
            // their item lists the invoices and purchase slips of the month.
            "H1" => (Scoped(call, Receivable.Monthly), "current_closing_date"),
            "N1" => (Scoped(call, Payable.Monthly), "current_closing_date"),
            "H2" => (Headers(Project, 5), "slip_date"),
            "N2" => (Headers(Purchase, 14), "slip_date"),
            "L1" or "L2" => (Statement(Payment, c == "L2"), Payment.DateKey),
            "L3" or "L4" => (Own(Payment.Summaries, Payment.LinkKey), Payment.DateKey),
            "M2" => (Own(Payment.Money, "payment_id"), Payment.MoneyDateKey),
            "M3" => (Scoped(call, Payment.Money), Payment.MoneyDateKey),
            "W1" => (Scoped(call, "m_own_company_staffs"), "created_at"),
            _ => (Scoped(call, Project.Bases), "status_date"),
        };
    }

    /// <summary>
    /// reports/{code}: the report's rows with their customer or supplier names, within the report's
    /// period, filtered and sorted as asked.
    /// </summary>
    (int, JsonNode) Report(Call call, string code)
    {
        if (code is "R3" or "T2") return Transition(call, code);
        if (code == "R10") return SalesReport(call);
        if (code == "T3") return PurchaseByStatus(call);
        if (code == "R5") return SalesCross(call);
        if (code == "O2") return PropertyStatus(call);
        if (code is "U2" or "U22" or "U3" or "U32") return DailyMonthly(call, code);
        if (code is "R6" or "T5") return ItemSummary(call, code);
        if (code is "S1" or "S2") return CostCheck(call, code);
        if (code is "Q1" or "Q2" or "Q3" or "Q4" or "Q5" or "Q6") return CostComparison(call, code);
        if (code is "V1" or "V5" or "V6") return Ledger(call, code);
        if (code is "V2" or "O1") return ProjectLedger(call, code);
        var (source, dateKey) = ReportRows(call, code);
        var rows = source.Select(r =>
        {
            var row = Store.Clone(r);
            if (Find(call, "m_suppliers", Store.Text(r["m_supplier_id"])) is JsonObject sup)
            {
                row["supplier_cd"] ??= sup["supplier_cd"]?.DeepClone();
                row["supplier_name"] ??= sup["supplier_name"]?.DeepClone();
                // the check lists name the party m_supplier_name (I3 and J1 send its id under that name)
                if (code is "G3" or "M3" or "L4" or "M2" or "I3" or "J1") row["m_supplier_name"] ??= sup["supplier_name"]?.DeepClone();
                // and filter by the party's supplier type (継続 1, 一見 2)
                if (code is "G3" or "M3" or "L4") row["supplier_type"] ??= sup["supplier_type"]?.DeepClone();
                if (code == "L4") PaymentPlan(call, sup, row);
                // The report screens name the customer or supplier as supplier_id.
                row["supplier_id"] ??= sup["id"]?.DeepClone();
            }
            if (code == "G3") Outstanding(call, Billing, row, "last_billing_amount", "uncollected_payment");
            if (code == "M3") Outstanding(call, Payment, row, "payment_expected_amount", "unpaid_amount");
            if (code is "A5" or "B3" or "C9") CostFigures(row, code == "A5" ? "estimate_total_amount" : code == "B3" ? "order_total_amount" : "sales_total_amount");
            if (code == "M2") PerMethod(row);
            if (code is "H1" or "H2" or "N1" or "N2") row["target_yearmonth"] = row["current_closing_date"]?.DeepClone();
            // the management lists' print (H_1, N_1) names the balance carried, the month's money and adjustment and the balance now
            if (code is "H1" or "N1")
            {
                row[code == "H1" ? "prev_receivable_amount" : "prev_payable_amount"] = row["previous_balance"]?.DeepClone();
                if (code == "H1") row["current_month_payment_amount"] = row[Receivable.MonthlyMoneyKey]?.DeepClone();
                row["current_month_adjustment_amount"] ??= null;
                row["current_account_balance"] = row[code == "H1" ? Receivable.MonthlyBalanceKey : Payable.MonthlyBalanceKey]?.DeepClone();
            }
            // the item lists (H_2, N_2): each slip's date, tax and total with tax; H_2 what is allocated to the invoice and what is left
            if (code is "H2" or "N2")
            {
                row[code == "H2" ? "sales_date" : "purchase_date"] = r["slip_date"]?.DeepClone();
                row["tax_amount"] = Tax(r);
                row["total_amount_tax_included"] = SlipTotal(r);
            }
            if (code == "H2")
            {
                var allocated = Scoped(call, "t_deposit_allocations").Where(a => Same(a["t_project_slip_invoice_header_id"], Store.Text(r["id"]))).Sum(a => Store.Dec(a["allocations_amount"]));
                row["total_allocations_amount"] = allocated;
                row["account_balance"] = SlipTotal(r) - allocated;
            }
            // the purchase check lists: the purchase's project (t_project_base_id kept, also when empty, as they filter by it)
            if (code is "I3" or "J1")
            {
                row["t_project_base_id"] = Find(call, Purchase.Bases, Store.Text(r[Purchase.BaseKey]))?["t_project_base_id"]?.DeepClone();
                var project = Find(call, Project.Bases, Store.Text(row["t_project_base_id"]));
                row["project_name"] = project?["project_name"]?.DeepClone();
                row["project_status"] = project?["status"]?.DeepClone();
            }
            return row;
        });
        var query = call.Query.ToDictionary(q => q.Key, q => q.Value);
        // E1 and K1 send the projects or purchases as project_base_id / purchase_base_id.
        foreach (var k in new[] { Project, Purchase }) if (query.Remove(k.BaseKey[2..], out var bases)) query[k.BaseKey] = bases;
        // I3 and J1 send the supplier's id as m_supplier_name, the project as project_id and unrelated_project True for the purchases of none.
        if (code is "I3" or "J1")
        {
            if (query.Remove("m_supplier_name", out var party)) query["m_supplier_id"] = party;
            if (query.Remove("project_id", out var projectId)) query["t_project_base_id"] = projectId;
            if (query.Remove("unrelated_project", out var unrelated) && Store.SplitOp(unrelated).value == "True") query["t_project_base_id"] = "nul";
        }
        // The report's period (target_ym_from/to, target_ymd_from/to, target_date_from/to, M2's payment_from/to) bounds the rows' own date.
        foreach (var (key, bound) in new[] { ("target_ym_from", "gte"), ("target_ymd_from", "gte"), ("target_date_from", "gte"), ("payment_from", "gte"), ("target_ym_to", "lte"), ("target_ymd_to", "lte"), ("target_date_to", "lte"), ("payment_to", "lte") })
            if (query.Remove(key, out var v) && !string.IsNullOrEmpty(Store.SplitOp(v).value))
                query[dateKey + (bound == "gte" ? "_from" : "_to")] = bound + ":" + Store.SplitOp(v).value;
        // A month (ym, target_ym, payment_ym, target_yearmonth as yyyyMM, yyyy/MM or yyyy-MM) bounds the rows' own date to that month.
        foreach (var key in new[] { "ym", "target_ym", "payment_ym", "target_yearmonth" })
            if (query.Remove(key, out var ym) && DateTime.TryParseExact(new string(Store.SplitOp(ym).value.Where(char.IsDigit).ToArray()), "yyyyMM",
                    System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var month))
            {
                // the payment plan's month (支払予定年月) is that of its expected payment date
                var monthKey = code == "L4" && key == "payment_ym" ? "payment_expected_date" : dateKey;
                query[monthKey + "_from"] = "gte:" + month.ToString("yyyy-MM-dd");
                query[monthKey + "_to"] = "lte:" + month.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd");
            }
        if (query.TryGetValue("sort_item", out var item) && !query.ContainsKey("sort"))
            query["sort"] = (Q(call, "sort_order") == "2" || Q(call, "sort_order") == "desc" ? "-" : "") + Store.SplitOp(item).value;
        var answer = ListAnswer(rows, query);
        // the payment plan numbers its rows (支払先No)
        if (code == "L4") { int n = 0; foreach (var r in answer["rows"]!.AsArray()) r!["seq_no"] = ++n; }
        // the outgoing payment list ends with its 【合計】 row (none when no payment matches)
        if (code == "M2" && answer["rows"]!.AsArray().Count > 0)
        {
            var total = new JsonObject { ["m_supplier_name"] = "【合計】" };
            foreach (var key in WithdrawalMethods.Values.Concat(new[] { "sum_others", "sum_fee", "sum_Adjustment", "sum_horizontal" })) total[key] = Sum(answer["rows"]!.AsArray().OfType<JsonObject>(), key);
            answer["rows"]!.AsArray().Add(total);
        }
        return Ok(answer);
    }

    /// <summary>
    /// A cost list's row (A5 estimates, B3 orders, C9 sales): its total (the slip's total_amount, kept as
    /// totalKey), the cost (cost_total_amount), the gross profit and the cost and gross profit rates as
    /// fractions of the total, rounded to 4 places as the lists' summaries round them.
    /// </summary>
    static void CostFigures(JsonObject row, string totalKey)
    {
        var total = Store.Num(row["total_amount"]) ?? Store.Dec(row[totalKey]);
        var cost = Store.Dec(row["cost_total_amount"]);
        row[totalKey] = total;
        row["gross_profit_amount"] = total - cost;
        row["cost_rate"] = Fraction(cost, total);
        row["gross_profit_rate"] = Fraction(total - cost, total);
    }

    static decimal Fraction(decimal part, decimal whole) => whole == 0 ? 0 : Math.Round(part / whole, 4, MidpointRounding.AwayFromZero);

    /// <summary>An outgoing payment's method (kubun_1…3) → the column M2 sums its amount in (any other under sum_others).</summary>
    static readonly Dictionary<string, string> WithdrawalMethods = new() { ["1"] = "sum_cash", ["2"] = "sum_check", ["3"] = "sum_bill", ["5"] = "sum_offset", ["6"] = "sum_transfer", ["8"] = "sum_credit" };

    /// <summary>The outgoing payment list's row (M2): its lines' amounts summed per method, its fees, adjustments and their total.</summary>
    static void PerMethod(JsonObject row)
    {
        foreach (var key in WithdrawalMethods.Values.Append("sum_others")) row[key] = 0m;
        for (int i = 1; i <= 3; i++)
            if (Store.Num(row["withdrawal_amount_" + i]) is decimal amount)
            {
                var key = WithdrawalMethods.GetValueOrDefault(Store.Text(row["kubun_" + i]) ?? "", "sum_others");
                row[key] = Store.Dec(row[key]) + amount;
            }
        row["sum_fee"] = Enumerable.Range(1, 3).Sum(i => Store.Dec(row["transfer_fee_" + i]));
        row["sum_Adjustment"] = Enumerable.Range(1, 3).Sum(i => Store.Dec(row["adjustment_amount_" + i]));
        row["sum_horizontal"] = WithdrawalMethods.Values.Concat(new[] { "sum_others", "sum_fee", "sum_Adjustment" }).Sum(key => Store.Dec(row[key]));
    }

    /// <summary>
    /// The check lists' money row (G3 a deposit, M3 a payment): the party's last closing on or before
    /// its date (its billing or payment amount) and what is left of that after the party's money since,
    /// up to and with this row; the row's own amount as payment_amount.
    /// </summary>
    void Outstanding(Call call, ClosingKind k, JsonObject row, string expectedKey, string leftKey)
    {
        var party = Store.Text(row["m_supplier_id"]);
        var date = DateOf(row[k.MoneyDateKey]) ?? DateTime.MaxValue;
        var last = Scoped(call, k.Summaries).Where(s => Same(s["m_supplier_id"], party) && DateOf(s[k.DateKey]) <= date).OrderBy(s => DateOf(s[k.DateKey])).LastOrDefault();
        var closed = DateOf(last?[k.DateKey]) ?? DateTime.MinValue;
        var paid = Scoped(call, k.Money).Where(m => Same(m["m_supplier_id"], party) && DateOf(m[k.MoneyDateKey]) is DateTime d && d > closed
            && (d < date || d == date && Store.Dec(m["id"]) <= Store.Dec(row["id"]))).Sum(Amount);
        row[expectedKey] = Store.Dec(last?[k.CurrentKey]);
        row[leftKey] = Store.Dec(last?[k.CurrentKey]) - paid;
        row["payment_amount"] ??= Amount(row);
    }

    /// <summary>
    /// The payment plan's row (L4): the summary's payment amount as expected, the date the supplier is
    /// paid (s_payment_month 1 the closing's month, 2 the next, 3 the one after; s_payment_day, 30 the
    /// month's end) and the supplier's own staff (also as m_own_company_staff_id, which the plan filters by).
    /// </summary>
    void PaymentPlan(Call call, JsonObject sup, JsonObject row)
    {
        row["payment_expected_amount"] ??= row[Payment.CurrentKey]?.DeepClone();
        row["m_own_company_staff_id"] ??= sup["s_m_own_company_staff_id"]?.DeepClone();
        row["staff"] ??= Find(call, "m_own_company_staffs", Store.Text(sup["s_m_own_company_staff_id"]))?["staff_name"]?.DeepClone();
        if (DateOf(row[Payment.DateKey]) is DateTime closing && Store.Num(sup["s_payment_month"]) is decimal pm and >= 1 && Store.Num(sup["s_payment_day"]) is decimal pd and >= 1)
        {
            var m = MonthStart(closing).AddMonths((int)pm - 1);
            var last = DateTime.DaysInMonth(m.Year, m.Month);
            row["payment_expected_date"] ??= Day(m.AddDays((pd >= 30 ? last : Math.Min((int)pd, last)) - 1));
        }
    }

    /// <summary>
    /// reports/R3 (sales) and T2 (purchases): the monthly totals of the period (12 months at most) and
    /// of the same months a year before, as a row of month labels (row_type 0) and two amount rows.
    /// </summary>
    (int, JsonNode) Transition(Call call, string code)
    {
        var word = code == "R3" ? "sales" : "purchase";
        var from = MonthStart(Store.Date(Q(call, "target_ym_from")) ?? DateTime.Today);
        var to = MonthStart(Store.Date(Q(call, "target_ym_to")) ?? from);
        var query = call.Query.Where(q => !q.Key.StartsWith("target_ym")).ToDictionary(q => q.Key, q => q.Value);
        var slips = Store.Filter(ReportRows(call, code).rows.Select(r => { r["supplier_id"] ??= r["m_supplier_id"]?.DeepClone(); return r; }), query);
        var header = new JsonObject { ["row_type"] = 0, ["sum_header"] = "合計", ["compare_rate_header"] = "前年比" };
        var current = new JsonObject { ["row_type"] = 1, [word + "_period"] = $"{from:yyyy/MM}～{to:yyyy/MM}" };
        var previous = new JsonObject { ["row_type"] = 2, [word + "_period"] = $"{from.AddYears(-1):yyyy/MM}～{to.AddYears(-1):yyyy/MM}" };
        decimal now = 0, before = 0;
        for (int i = 0; i < 12 && from.AddMonths(i) <= to; i++)
        {
            var m = from.AddMonths(i);
            var n = i == 0 ? "" : i.ToString();
            var a = Sum(In(slips, "slip_date", m, m.AddMonths(1)), "total_amount");
            var b = Sum(In(slips, "slip_date", m.AddYears(-1), m.AddYears(-1).AddMonths(1)), "total_amount");
            header[word + "month" + n] = m.ToString("yyyy/MM");
            current[word + "_amount" + n] = a;
            previous[word + "_amount" + n] = b;
            now += a;
            before += b;
        }
        var sumKey = code == "R3" ? "sum_sale_amount" : "sum_purchase_amount";
        current[sumKey] = now;
        previous[sumKey] = before;
        current["compare_rate"] = before == 0 ? null : $"{Math.Round(now / before * 100m, 1)}%";
        return Ok(new JsonArray(header, current, previous));
    }

    /// <summary>
    /// reports/O2: per property, its projects' count and the estimate, order and sales amounts of their
    /// slips, the purchase order and purchase amounts of its purchases; slips of target_ym (by slip_date) when given.
    /// </summary>
    (int, JsonNode) PropertyStatus(Call call)
    {
        var month = Store.Date(Store.SplitOp(Q(call, "target_ym") ?? "").value);
        bool InMonth(JsonObject h) => month == null || (Store.Date(Store.Text(h["slip_date"])) is DateTime d && d.Year == month.Value.Year && d.Month == month.Value.Month);
        decimal Amount(SlipKind k, int type, string property) => Scoped(call, k.Bases).Where(b => Same(b["m_property_id"], property))
            .SelectMany(b => HeadersOf(call, k, Store.Text(b["id"]))).Where(h => Store.Num(h["slip_type"]) == type && InMonth(h)).Sum(h => Store.Dec(h["total_amount"]));
        var rows = Scoped(call, "m_properties").Select(p =>
        {
            var id = Store.Text(p["id"]);
            return new JsonObject
            {
                ["property_id"] = p["id"]?.DeepClone(),
                ["prm_property_id"] = p["id"]?.DeepClone(),
                ["property_code"] = p["property_code"]?.DeepClone(),
                ["property_name"] = p["property_name"]?.DeepClone(),
                ["project_count"] = Scoped(call, Project.Bases).Count(b => Same(b["m_property_id"], id)),
                ["estimate_amount"] = Amount(Project, 1, id),
                ["order_amount"] = Amount(Project, 2, id),
                ["sale_amount"] = Amount(Project, 5, id),
                ["purchase_order_amount"] = Amount(Purchase, 13, id),
                ["purchase_amount"] = Amount(Purchase, 14, id),
            };
        });
        return Ok(ListAnswer(rows, call.Query.Where(q => q.Key != "target_ym").ToDictionary(q => q.Key, q => q.Value)));
    }

    /// <summary>
    /// reports/R10: the sales (invoice slips) of the period with amount, tax and total, one row per
    /// customer (aggregate_unit 0) or per slip, sorted by sort_item in sort_order.
    /// </summary>
    (int, JsonNode) SalesReport(Call call)
    {
        var from = MonthStart(Store.Date(Q(call, "target_ym_from")) ?? DateTime.Today);
        var to = MonthStart(Store.Date(Q(call, "target_ym_to")) ?? from).AddMonths(1);
        var slips = In(ReportRows(call, "R10").rows, "slip_date", from, to).Select(h =>
        {
            var sup = Find(call, "m_suppliers", Store.Text(h["m_supplier_id"]));
            return new JsonObject
            {
                ["m_supplier_id"] = h["m_supplier_id"]?.DeepClone(),
                ["supplier_cd"] = sup?["supplier_cd"]?.DeepClone(),
                ["supplier_name"] = sup?["supplier_name"]?.DeepClone(),
                ["project_code"] = h["project_code"]?.DeepClone(),
                ["project_name"] = h["project_name"]?.DeepClone(),
                ["sales_date"] = h["slip_date"]?.DeepClone(),
                ["sales_amount"] = Store.Dec(h["total_amount"]),
                ["tax"] = Tax(h),
                ["sum_total"] = Store.Dec(h["total_amount"]) + Tax(h),
            };
        }).ToList();
        var rows = Q(call, "aggregate_unit") != "0" ? slips : slips.GroupBy(r => Store.Text(r["m_supplier_id"])).Select(g => new JsonObject
        {
            ["supplier_cd"] = g.First()["supplier_cd"]?.DeepClone(),
            ["supplier_name"] = g.First()["supplier_name"]?.DeepClone(),
            ["sales_amount"] = Sum(g, "sales_amount"),
            ["tax"] = Sum(g, "tax"),
            ["sum_total"] = Sum(g, "sum_total"),
        }).ToList();
        var sort = Q(call, "sort_item");
        var query = new Dictionary<string, string> { ["sort"] = string.IsNullOrEmpty(sort) ? null : (Q(call, "sort_order") == "desc" ? "-" : "") + sort };
        return Ok(ListAnswer(rows, query, false));
    }

    /// <summary>
    /// reports/T3: the purchases of the period per status (発注, 発注済, 発注破棄, 仕入) and month of their
    /// status date, the order amount or, once purchased, the purchase amount; a row of month labels
    /// (row_type 0) and one row per status (row_type 1).
    /// </summary>
    (int, JsonNode) PurchaseByStatus(Call call)
    {
        var from = MonthStart(Store.Date(Q(call, "target_ym_from")) ?? DateTime.Today);
        var to = MonthStart(Store.Date(Q(call, "target_ym_to")) ?? from);
        var query = call.Query.Where(q => !q.Key.StartsWith("target_ym")).ToDictionary(q => q.Key, q => q.Value);
        var bases = Store.Filter(Scoped(call, Purchase.Bases).Select(b => { var r = Store.Clone(b); r["supplier_id"] ??= b["m_supplier_id"]?.DeepClone(); return r; }), query);
        var header = new JsonObject { ["row_type"] = 0, ["sum_header"] = "合計" };
        var rows = new JsonArray(header);
        foreach (var (status, name) in new[] { (1, "発注"), (2, "発注済"), (3, "発注破棄"), (4, "仕入") })
        {
            var ofStatus = bases.Where(b => Store.Num(b["status"]) == status).ToList();
            var row = new JsonObject { ["row_type"] = 1, ["row_order"] = status, ["status"] = name };
            decimal sum = 0;
            for (int i = 0; i < 12 && from.AddMonths(i) <= to; i++)
            {
                var m = from.AddMonths(i);
                var n = i == 0 ? "" : i.ToString();
                header["month" + n] = m.ToString("yyyy/MM");
                var a = Sum(In(ofStatus, "status_date", m, m.AddMonths(1)), status == 4 ? "purchase_total_amount" : "order_total_amount");
                row["status_amount" + n] = a;
                sum += a;
            }
            row["sum_status_amount"] = sum;
            rows.Add(row);
        }
        return Ok(rows);
    }

    /// <summary>
    /// reports/R5: the period's sales (aggregate_amount 1) or gross profit (2: sales less the project's
    /// cost slips, as the dashboard counts it) crossed by two items, aggregate_item_ver and _hor
    /// (1–4 the project's aggregate types, 5 customer, 6 department, 7 own staff): one row per pair.
    /// </summary>
    (int, JsonNode) SalesCross(Call call)
    {
        var from = MonthStart(Store.Date(Q(call, "target_ym_from")) ?? DateTime.Today);
        var to = MonthStart(Store.Date(Q(call, "target_ym_to")) ?? from).AddMonths(1);
        (string id, string name) Item(JsonObject h, string item)
        {
            string Name(string table, string key, string field) => Store.Text(Find(call, table, Store.Text(h[key]))?[field]);
            return item switch
            {
                "1" or "2" or "3" or "4" => (Store.Text(h["aggregate_type_" + item]), Store.Text(h["aggregate_type_name_" + item])),
                "5" => (Store.Text(h["m_supplier_id"]), Name("m_suppliers", "m_supplier_id", "supplier_name")),
                "6" => (Store.Text(h["m_department_id"]), Name("m_departments", "m_department_id", "department_name")),
                "7" => (Store.Text(h["m_own_company_staff_id"]), Name("m_own_company_staffs", "m_own_company_staff_id", "staff_name")),
                _ => (null, null),
            };
        }
        decimal Amount(JsonObject h) => Store.Dec(h["total_amount"]) - (Q(call, "aggregate_amount") != "2" ? 0
            : Project.CostSlips.Sum(t => Sum(SlipHeaders(call, Project, t).Where(c => Same(c[Project.BaseKey], Store.Text(h[Project.BaseKey]))), "total_amount")));
        var rows = In(ReportRows(call, "R5").rows, "slip_date", from, to)
            .GroupBy(h => (ver: Item(h, Q(call, "aggregate_item_ver")), hor: Item(h, Q(call, "aggregate_item_hor"))))
            .Select(g => new JsonObject
            {
                ["aggregate_id_ver"] = g.Key.ver.id,
                ["aggregate_name_ver"] = g.Key.ver.name,
                ["aggregate_id_hor"] = g.Key.hor.id,
                ["aggregate_name_hor"] = g.Key.hor.name,
                ["sum_amount"] = g.Sum(Amount),
            });
        return Ok(new JsonArray(rows.ToArray<JsonNode>()));
    }

    /// <summary>
    /// reports/U2, U22 (daily) and U3, U32 (monthly): the sales (invoice slips) or purchase slips of the
    /// day target_ymd_from or month target_ym_from, narrowed to the customer or supplier (supplier_id),
    /// department (m_department_id) or own staff (own_company_staff_id): one row (row_type 1) per
    /// customer or supplier, department or staff by aggregate_unit (1–3); daily after the day's total
    /// (row_type 0, with the count), monthly titled by its name (the own company when aggregate_unit is 0,
    /// then with the achievement of its budget by the term's sales up to the month's end).
    /// Sales carry the project's cost slips and its purchases' slips as costs; the gross profit takes
    /// the one gross_profit_calc names (0 cost slips, 1 purchases). Purchases carry the discount
    /// (discount_amount) beside the amount after it (total_amount) and the tax.
    /// </summary>
    (int, JsonNode) DailyMonthly(Call call, string code)
    {
        var sales = code is "U2" or "U3";
        var daily = code is "U2" or "U22";
        var k = sales ? Project : Purchase;
        var day = Store.Date(Q(call, daily ? "target_ymd_from" : "target_ym_from")) ?? DateTime.Today;
        var slips = SlipHeaders(call, k, sales ? 5 : 14).Select(h =>
        {
            var row = Store.Clone(h);
            if (Find(call, k.Bases, Store.Text(h[k.BaseKey])) is JsonObject b)
                foreach (var (key, v) in b) if (!row.ContainsKey(key)) row[key] = v?.DeepClone();
            return row;
        }).Where(r => (Q(call, "supplier_id") is not { Length: > 0 } s || Same(r["m_supplier_id"], s))
            && (Q(call, "m_department_id") is not { Length: > 0 } d || Same(r["m_department_id"], d))
            && (Q(call, "own_company_staff_id") is not { Length: > 0 } o || Same(r["m_own_company_staff_id"], o))).ToList();
        decimal ProjectCost(JsonObject h) => Project.CostSlips.Sum(t => Sum(SlipHeaders(call, Project, t).Where(c => Same(c[Project.BaseKey], Store.Text(h[Project.BaseKey]))), "total_amount"));
        decimal PurchaseCost(JsonObject h) => Scoped(call, Purchase.Bases).Where(b => Same(b["t_project_base_id"], Store.Text(h[Project.BaseKey])))
            .Sum(b => Sum(SlipHeaders(call, Purchase, 14).Where(p => Same(p[Purchase.BaseKey], Store.Text(b["id"]))), "total_amount"));
        JsonObject Figures(List<JsonObject> rows, string prefix)
        {
            var o = new JsonObject();
            if (sales)
            {
                var amount = Sum(rows, "total_amount");
                var projectCost = rows.Sum(ProjectCost);
                var purchaseCost = rows.Sum(PurchaseCost);
                var gross = amount - (Q(call, "gross_profit_calc") == "1" ? purchaseCost : projectCost);
                o[prefix + (daily ? "sales_amount" : "amount")] = amount;
                o[prefix + "project_cost"] = projectCost;
                o[prefix + "purchase_cost"] = purchaseCost;
                o[prefix + "gross_profit_amount"] = gross;
                o[prefix + "gross_profit_rate"] = Rate(gross, amount);
            }
            else
            {
                var after = Sum(rows, "total_amount");
                var discount = Sum(rows, "discount_amount");
                var tax = rows.Sum(Tax);
                o["purchase_amount"] = after + discount;
                o["discount_amount"] = discount;
                if (daily) o["discounted_amount"] = after;
                o["tax_amount"] = tax;
                o["total_amount"] = after + tax;
                o["discount_rate"] = Rate(discount, after + discount);
            }
            return o;
        }
        var (from, to) = daily ? (day.Date, day.Date.AddDays(1)) : (MonthStart(day), MonthStart(day).AddMonths(1));
        var inPeriod = In(slips, "slip_date", from, to).ToList();
        var result = new JsonArray();
        string Count(IEnumerable<JsonObject> rows) => rows.Select(r => Store.Text(r[k.BaseKey])).Distinct().Count().ToString();
        if (daily)
        {
            var total = Figures(inPeriod, sales ? "sum_" : "");
            total["row_type"] = 0;
            total[sales ? "project_count" : "purchase_count"] = Count(inPeriod);
            result.Add(total);
        }
        var (idKey, table, cd, name) = Q(call, "aggregate_unit") switch
        {
            "1" => ("m_supplier_id", "m_suppliers", "supplier_cd", "supplier_name"),
            "2" => ("m_department_id", "m_departments", "department_cd", "department_name"),
            "3" => ("m_own_company_staff_id", "m_own_company_staffs", "staff_cd", "staff_name"),
            _ => (null, null, null, null),
        };
        if (idKey == null && daily) return Ok(result);
        foreach (var g in inPeriod.GroupBy(r => idKey == null ? null : Store.Text(r[idKey])))
        {
            var row = Figures(g.ToList(), daily && sales ? "sum_" : "");
            row["row_type"] = 1;
            if (daily) row[sales ? "project_count" : "purchase_count"] = Count(g);
            if (idKey != null)
            {
                row[cd] = Find(call, table, g.Key)?[cd]?.DeepClone();
                row[name] = Find(call, table, g.Key)?[name]?.DeepClone();
            }
            if (!daily)
            {
                row["title"] = idKey == null ? Store.Text(Scoped(call, "m_own_companies").FirstOrDefault()?["company_name_1"]) : Store.Text(row[name]);
                // the own company's budget only: the sales of the term up to the month's end against the budget of those months
                var term = TermStart(call, from);
                if (sales && idKey == null)
                    row["progress_rate"] = Rate(Sum(In(slips, "slip_date", term, to), "total_amount"),
                        Enumerable.Range(0, (from.Year - term.Year) * 12 + from.Month - term.Month + 1).Sum(i => Budget(call, term.AddMonths(i)).sales));
            }
            result.Add(row);
        }
        return Ok(result);
    }

    /// <summary>
    /// reports/R6 (sales, the invoice slips) and T5 (purchases, the purchase slips) by item: the slips'
    /// rows of the period (by slip_date) grouped by aggregate_item (1–4 the aggregate types, 5 customer
    /// or supplier, 6 department, 7 own staff, 8 variety, 9 product), each with its count of projects or
    /// purchases, quantity, amount (aggregate_amount 1 the rows' amount, 2 their gross profit) and share;
    /// largest first, after the 15th also summed as その他, and the 【合計】 row last.
    /// </summary>
    (int, JsonNode) ItemSummary(Call call, string code)
    {
        var k = code == "R6" ? Project : Purchase;
        var from = MonthStart(Store.Date(Q(call, "target_ym_from")) ?? DateTime.Today);
        var to = MonthStart(Store.Date(Q(call, "target_ym_to")) ?? from).AddMonths(1);
        var slips = In(SlipHeaders(call, k, code == "R6" ? 5 : 14), "slip_date", from, to).ToDictionary(h => Store.Text(h["id"]));
        var lines = Scoped(call, k.Details).Where(d => Store.Text(d[k.Prefix + "headers_id"]) is string h && slips.ContainsKey(h)).Select(d =>
        {
            var row = Store.Clone(d);
            var h = slips[Store.Text(d[k.Prefix + "headers_id"])];
            foreach (var src in new[] { h, Find(call, k.Bases, Store.Text(h[k.BaseKey])) })
                if (src != null) foreach (var (key, v) in src) if (!row.ContainsKey(key)) row[key] = v?.DeepClone();
            return row;
        }).ToList();
        (string id, string code, string name) Item(JsonObject d)
        {
            (string, string, string) Master(string key, string table, string cd, string name) =>
                (Store.Text(d[key]), Store.Text(Find(call, table, Store.Text(d[key]))?[cd] ?? d[cd]), Store.Text(Find(call, table, Store.Text(d[key]))?[name] ?? d[name]));
            var item = Q(call, "aggregate_item");
            return item switch
            {
                "1" or "2" or "3" or "4" => (Store.Text(d["aggregate_type_" + item]), Store.Text(d["aggregate_type_" + item]), Store.Text(d["aggregate_type_name_" + item])),
                "5" => Master("m_supplier_id", "m_suppliers", "supplier_cd", "supplier_name"),
                "6" => Master("m_department_id", "m_departments", "department_cd", "department_name"),
                "7" => Master("m_own_company_staff_id", "m_own_company_staffs", "staff_cd", "staff_name"),
                "8" => Master("m_variety_id", "m_varieties", "variety_code", "variety_name"),
                "9" => Master("m_product_id", "m_products", "product_cd", "product_name"),
                _ => (null, null, null),
            };
        }
        var amountKey = Q(call, "aggregate_amount") == "2" ? "line_gross_profit_amount" : "amount";
        JsonObject Row(string itemCode, string name, IEnumerable<JsonObject> rows) => new()
        {
            ["code"] = itemCode,
            ["aggregate_item"] = name,
            ["count"] = rows.Select(r => Store.Text(r[k.BaseKey])).Distinct().Count(),
            ["quantity"] = Sum(rows, "quantity"),
            ["amount"] = Sum(rows, amountKey),
        };
        var groups = lines.GroupBy(l => Item(l).id).Select(g => (row: Row(Item(g.First()).code, Item(g.First()).name, g), rows: g.ToList()))
            .OrderByDescending(g => Store.Dec(g.row["amount"])).ToList();
        var total = Row(null, "【合計】", lines);
        var result = new JsonArray(groups.Select(g => (JsonNode)g.row).ToArray());
        if (groups.Count > 15) result.Add(Row(null, "その他", groups.Skip(15).SelectMany(g => g.rows)));
        result.Add(total);
        foreach (var r in result.OfType<JsonObject>()) r["rate"] = Rate(Store.Dec(r["amount"]), Store.Dec(total["amount"]));
        return Ok(result);
    }

    /// <summary>
    /// reports/S1 and S2: the cost check lists of the period's slips (target_ym_from/to as days, by
    /// slip_date) of the customer or supplier (supplier_id), by variety (variety_id narrows). Each slip's
    /// rows count under their variety (a slip without rows under none, with its total). S1: the invoiced
    /// projects per customer and variety, their sales and the rows of the projects' cost slip by tab
    /// (1 cost, 2 processing, 3 freight); S2: per purchase and variety, its cost beside the sales of its
    /// project (the project's name and last sales date); both with the gross profit and its rate.
    /// </summary>
    (int, JsonNode) CostCheck(Call call, string code)
    {
        var k = code == "S1" ? Project : Purchase;
        var from = Store.Date(Q(call, "target_ym_from")) ?? MonthStart(DateTime.Today);
        var to = (Store.Date(Q(call, "target_ym_to")) ?? from.AddMonths(1).AddDays(-1)).AddDays(1);
        var variety = Q(call, "variety_id");
        IEnumerable<JsonObject> Lines(SlipKind kind, JsonObject h)
        {
            var rows = Scoped(call, kind.Details).Where(d => Same(d[kind.Prefix + "headers_id"], Store.Text(h["id"]))).ToList();
            return rows.Count > 0 ? rows : new[] { new JsonObject { ["amount"] = Store.Dec(h["total_amount"]) } };
        }
        bool OfVariety(JsonObject l) => string.IsNullOrEmpty(variety) || Same(l["m_variety_id"], variety);
        var slips = In(SlipHeaders(call, k, code == "S1" ? 5 : 14), "slip_date", from, to)
            .Where(h => Q(call, "supplier_id") is not { Length: > 0 } sup || Same(h["m_supplier_id"], sup) || Same(Find(call, k.Bases, Store.Text(h[k.BaseKey]))?["m_supplier_id"], sup));
        var lines = slips.SelectMany(h => Lines(k, h).Where(OfVariety).Select(l => (h, l))).ToList();
        JsonObject Row(string supplierId, string varietyId, string varietyName, decimal sales, decimal cost)
        {
            var sup = Find(call, "m_suppliers", supplierId);
            return new JsonObject
            {
                ["supplier_cd"] = sup?["supplier_cd"]?.DeepClone(),
                ["supplier_name"] = sup?["supplier_name"]?.DeepClone(),
                ["variety_name"] = Store.Text(Find(call, "m_varieties", varietyId)?["variety_name"]) ?? varietyName,
                ["sales_amount"] = sales,
                ["total_cost"] = cost,
                ["gross_profit_amount"] = sales - cost,
                ["gross_profit_rate"] = Rate(sales - cost, sales),
            };
        }
        var rows = new List<JsonObject>();
        if (code == "S1")
            foreach (var g in lines.GroupBy(x => (sup: Store.Text(x.h["m_supplier_id"]), variety: Store.Text(x.l["m_variety_id"]))))
            {
                // the cost slip's rows of the group's projects, each project once
                var costs = g.Select(x => Store.Text(x.h[Project.BaseKey])).Distinct().SelectMany(b => SlipHeaders(call, Project, 10).Where(c => Same(c[Project.BaseKey], b)))
                    .SelectMany(c => Lines(Project, c)).Where(l => Store.Text(l["m_variety_id"]) == g.Key.variety).ToList();
                var tabs = Enumerable.Range(1, 3).Select(t => Sum(costs.Where(l => Store.Num(l["tab_id"]) == t), "amount")).ToArray();
                var row = Row(g.Key.sup, g.Key.variety, Store.Text(g.First().l["variety_name"]), g.Sum(x => Store.Dec(x.l["amount"])), tabs.Sum());
                for (int t = 0; t < 3; t++) row[$"tab_id{t + 1}_cost"] = tabs[t];
                rows.Add(row);
            }
        else
            foreach (var g in lines.GroupBy(x => (purchase: Store.Text(x.h[Purchase.BaseKey]), variety: Store.Text(x.l["m_variety_id"]))))
            {
                var purchase = Find(call, Purchase.Bases, g.Key.purchase);
                var projectId = Store.Text(purchase?["t_project_base_id"]);
                var invoices = SlipHeaders(call, Project, 5).Where(h => Same(h[Project.BaseKey], projectId)).ToList();
                var sales = invoices.SelectMany(h => Lines(Project, h)).Where(l => Store.Text(l["m_variety_id"]) == g.Key.variety).Sum(l => Store.Dec(l["amount"]));
                var row = Row(Store.Text(g.First().h["m_supplier_id"] ?? purchase?["m_supplier_id"]), g.Key.variety, Store.Text(g.First().l["variety_name"]), sales, g.Sum(x => Store.Dec(x.l["amount"])));
                row["purchase_name"] = purchase?["purchase_name"]?.DeepClone();
                row["project_name"] = Find(call, Project.Bases, projectId)?["project_name"]?.DeepClone();
                row["sales_date"] = invoices.Select(h => Store.Text(h["slip_date"])).Max();
                rows.Add(row);
            }
        return Ok(ListAnswer(rows, new Dictionary<string, string> { ["sort"] = "supplier_cd,variety_name", ["limit"] = Q(call, "limit") }, false));
    }

    /// <summary>A report's period: target_ymd_from/to as days, else target_ym_from/to as whole months (to exclusive).</summary>
    static (DateTime from, DateTime to) Period(Call call)
    {
        if (Store.Date(Q(call, "target_ymd_from")) is DateTime day) return (day, (Store.Date(Q(call, "target_ymd_to")) ?? day).AddDays(1));
        var from = MonthStart(Store.Date(Q(call, "target_ym_from")) ?? DateTime.Today);
        return (from, MonthStart(Store.Date(Q(call, "target_ym_to")) ?? from).AddMonths(1));
    }

    /// <summary>
    /// reports/Q1…Q6: the cost comparisons of the projects invoiced in the period (target_ym_from/to by
    /// the invoice's slip_date; supplier_id the customer), one row per project (Q1, Q4), manage code
    /// (Q2, Q5) or property (Q3, Q6): the invoices' sales; the order cost and the sales cost, the
    /// projects' cost slips kept for the order acknowledgement (gross_profit_calc_kubun 2) and for the
    /// invoice (5), the latter also as the project cost; the purchase cost, the purchase slips of the
    /// projects' purchases; the gross profit of each; and the fluctuation of the cost compared (Q1–3
    /// the sales cost, Q4–6 the purchase cost) from its base (the order cost, the project cost).
    /// Rates are fractions, as the lists show them in percent.
    /// </summary>
    (int, JsonNode) CostComparison(Call call, string code)
    {
        var (from, to) = Period(call);
        var invoices = In(ReportRows(call, code).rows, "slip_date", from, to).Where(h => Q(call, "supplier_id") is not { Length: > 0 } c || Same(h["m_supplier_id"], c));
        var (groupKey, sortKey) = code is "Q1" or "Q4" ? (Project.BaseKey, "project_code") : code is "Q2" or "Q5" ? ("project_manage_code", "project_manage_code") : ("m_property_id", "property_code");
        decimal Cost(IEnumerable<string> projects, string kubun) => Project.CostSlips.Sum(t => Sum(SlipHeaders(call, Project, t)
            .Where(c => projects.Contains(Store.Text(c[Project.BaseKey])) && Same(c["gross_profit_calc_kubun"], kubun)), "total_amount"));
        var rows = invoices.GroupBy(h => Store.Text(h[groupKey])).Select(g =>
        {
            var projects = g.Select(h => Store.Text(h[Project.BaseKey])).ToHashSet();
            var sales = Sum(g, "total_amount");
            var (order, salesCost) = (Cost(projects, "2"), Cost(projects, "5"));
            var purchaseCost = Scoped(call, Purchase.Bases).Where(b => projects.Contains(Store.Text(b["t_project_base_id"])))
                .Sum(b => Sum(SlipHeaders(call, Purchase, 14).Where(p => Same(p[Purchase.BaseKey], Store.Text(b["id"]))), "total_amount"));
            var (baseCost, compared) = code is "Q1" or "Q2" or "Q3" ? (order, salesCost) : (salesCost, purchaseCost);
            var property = Find(call, "m_properties", Store.Text(g.First()["m_property_id"]));
            var dates = g.Select(h => DateOf(h["slip_date"])).OrderBy(d => d).ToList();
            return new JsonObject
            {
                ["project_code"] = g.First()["project_code"]?.DeepClone(),
                ["project_name"] = g.First()["project_name"]?.DeepClone(),
                ["project_manage_code"] = g.First()["project_manage_code"]?.DeepClone(),
                ["property_code"] = property?["property_code"]?.DeepClone(),
                ["property_name"] = property?["property_name"]?.DeepClone(),
                ["sales_date"] = Day(dates.Last()!.Value),
                ["sales_priod"] = $"{dates.First():yyyy/MM/dd}～{dates.Last():yyyy/MM/dd}",
                ["sales_amount"] = sales,
                ["order_cost"] = order,
                ["gross_profit_amount"] = sales - baseCost,
                ["gross_profit_rate"] = Fraction(sales - baseCost, sales),
                ["sales_cost"] = salesCost,
                ["sales_gross_profit_amount"] = sales - salesCost,
                ["sales_gross_profit_rate"] = Fraction(sales - salesCost, sales),
                ["project_cost"] = salesCost,
                ["purchase_cost"] = purchaseCost,
                ["purchase_gross_profit_amount"] = sales - purchaseCost,
                ["purchase_gross_profit_rate"] = Fraction(sales - purchaseCost, sales),
                ["fluctuation_amount"] = compared - baseCost,
                ["fluctuation_rate"] = Fraction(compared - baseCost, baseCost),
                ["fluctuation_sign"] = compared > baseCost ? "+" : compared < baseCost ? "-" : "",
            };
        });
        return Ok(ListAnswer(rows, new Dictionary<string, string> { ["sort"] = sortKey }, false));
    }

    /// <summary>
    /// reports/V1, V5 (customer ledgers) and V6 (supplier ledger): per customer or supplier (narrowed by
    /// supplier_id, customer_id, prm_customer_id; by code, descending with sort_order 1) with anything to
    /// show, the balance carried into the period (its slips with tax less its money before it) as a 繰越
    /// row, then its invoices or purchase slips and its deposits or payments of the period by date, each
    /// with the balance after it. Every row carries the same columns (project_code, the slip's project,
    /// is what the ledger's print groups by).
    /// </summary>
    (int, JsonNode) Ledger(Call call, string code)
    {
        var k = code == "V6" ? Payable : Receivable;
        var (from, to) = Period(call);
        var parties = new[] { "supplier_id", "customer_id", "prm_customer_id" }.Select(key => Q(call, key)).Where(v => !string.IsNullOrEmpty(v)).Select(v => v.Split(',')).ToList();
        var (slipKey, moneyKey) = code == "V6" ? ("purchase_amount", "payment_amount") : ("sales_amount", "deposit_amount");
        var rows = new JsonArray();
        var suppliers = Scoped(call, "m_suppliers").Where(s => parties.All(p => p.Contains(Store.Text(s["id"])))).OrderBy(s => Store.Text(s["supplier_cd"]));
        foreach (var sup in Q(call, "sort_order") == "1" ? suppliers.Reverse() : suppliers)
        {
            var id = Store.Text(sup["id"]);
            var slips = SlipsOf(call, k, id).ToList();
            var money = Scoped(call, k.Money).Where(m => Same(m["m_supplier_id"], id)).ToList();
            var balance = slips.Where(h => DateOf(h["slip_date"]) < from).Sum(SlipTotal) - money.Where(m => DateOf(m[k.MoneyDateKey]) < from).Sum(Amount);
            var entries = In(slips, "slip_date", from, to).Select(h => (date: DateOf(h["slip_date"])!.Value, slip: h, paid: (JsonObject)null))
                .Concat(In(money, k.MoneyDateKey, from, to).Select(m => (date: DateOf(m[k.MoneyDateKey])!.Value, slip: (JsonObject)null, paid: m))).OrderBy(e => e.date).ToList();
            if (entries.Count == 0 && balance == 0) continue;
            JsonObject Row(DateTime date, string summary, JsonObject slip, JsonObject paid)
            {
                var b = slip == null ? null : Find(call, k.Slips.Bases, Store.Text(slip[k.Slips.BaseKey]));
                var project = k == Receivable ? b : Find(call, Project.Bases, Store.Text(b?["t_project_base_id"]));
                balance += (slip == null ? 0 : SlipTotal(slip)) - (paid == null ? 0 : Amount(paid));
                return new JsonObject
                {
                    ["supplier_id"] = sup["id"]?.DeepClone(),
                    ["supplier_cd"] = sup["supplier_cd"]?.DeepClone(),
                    ["supplier_name"] = sup["supplier_name"]?.DeepClone(),
                    ["slip_date"] = Day(date),
                    ["summary"] = summary,
                    ["slip_no"] = slip?["slip_no"]?.DeepClone(),
                    ["project_code"] = project?["project_code"]?.DeepClone(),
                    ["project_name"] = project?["project_name"]?.DeepClone(),
                    ["purchase_code"] = k == Payable ? b?["purchase_code"]?.DeepClone() : null,
                    ["purchase_name"] = k == Payable ? b?["purchase_name"]?.DeepClone() : null,
                    [slipKey] = slip == null ? null : Store.Dec(slip["total_amount"]),
                    ["tax_amount"] = slip == null ? null : Tax(slip),
                    [moneyKey] = paid == null ? null : Amount(paid),
                    ["balance"] = balance,
                };
            }
            rows.Add(Row(from, "繰越", null, null));
            foreach (var (date, slip, paid) in entries)
                rows.Add(Row(date, slip != null ? (k == Receivable ? "売上" : "仕入") : k == Receivable ? "入金" : "支払", slip, paid));
        }
        return Ok(rows);
    }

    /// <summary>
    /// reports/V2 (construction ledger) and O1 (property ledger): the slips of the period (target_ym_from/to
    /// by slip_date) of the projects of a property (property_id; O1 also prm_property_id) and, for V2,
    /// of a status (status): each project's sales slips (its slips of that status, invoices by default)
    /// as sales_amount and its costs as cost_amount (gross_profit_calc 1 its purchases' purchase slips,
    /// otherwise its cost slips), each with the header's, the project's and its property's fields
    /// (property_code, which O1's print groups by), by property, project and date. O1 has one row per
    /// project with an amount in the period instead, with the columns its print pads its pages with: the
    /// totals of the period's estimates, order acknowledgements (order_amount), invoices (sale_amount),
    /// cost slips (project_cost), its purchases' orders and purchase slips (purchase_cost), and the
    /// gross profit over the cost that gross_profit_calc picks, with its rate.
    /// </summary>
    (int, JsonNode) ProjectLedger(Call call, string code)
    {
        var (from, to) = Period(call);
        var properties = new[] { "property_id", "prm_property_id" }.Select(key => Q(call, key)).Where(v => !string.IsNullOrEmpty(v)).Select(v => v.Split(',')).ToList();
        var status = code == "V2" ? Q(call, "status") : null;
        var salesType = Project.StatusSlip.GetValueOrDefault(int.TryParse(status, out var st) ? st : 5, 5);
        var rows = new List<JsonObject>();
        foreach (var b in Scoped(call, Project.Bases).Where(b => properties.All(p => p.Contains(Store.Text(b["m_property_id"]))) && (string.IsNullOrEmpty(status) || Same(b["status"], status))))
        {
            var id = Store.Text(b["id"]);
            var costs = Q(call, "gross_profit_calc") == "1"
                ? Scoped(call, Purchase.Bases).Where(p => Same(p["t_project_base_id"], id)).SelectMany(p => HeadersOf(call, Purchase, Store.Text(p["id"])).Where(h => Store.Num(h["slip_type"]) == 14))
                : HeadersOf(call, Project, id).Where(h => Project.CostSlips.Contains((int)Store.Dec(h["slip_type"])));
            var property = Find(call, "m_properties", Store.Text(b["m_property_id"]));
            if (code == "O1")
            {
                var purchases = Scoped(call, Purchase.Bases).Where(p => Same(p["t_project_base_id"], id)).Select(p => Store.Text(p["id"])).ToList();
                decimal Of(SlipKind k, IEnumerable<string> baseIds, params int[] types) =>
                    In(baseIds.SelectMany(x => HeadersOf(call, k, x)).Where(h => types.Contains((int)Store.Dec(h["slip_type"]))), "slip_date", from, to).Sum(h => Store.Dec(h["total_amount"]));
                var o = Store.Clone(b);
                if (property != null) foreach (var (key, v) in property) if (!o.ContainsKey(key)) o[key] = v?.DeepClone();
                o["property_code"] = property?["property_code"]?.DeepClone();
                o["status"] ??= null;
                var amounts = new[] { ("estimate_amount", Of(Project, new[] { id }, 1)), ("order_amount", Of(Project, new[] { id }, 2)), ("sale_amount", Of(Project, new[] { id }, 5)),
                    ("project_cost", Of(Project, new[] { id }, Project.CostSlips)), ("purchase_order_amount", Of(Purchase, purchases, 13)), ("purchase_cost", Of(Purchase, purchases, 14)) };
                if (amounts.All(a => a.Item2 == 0)) continue;
                foreach (var (key, amount) in amounts) o[key] = amount;
                var gross = amounts[2].Item2 - (Q(call, "gross_profit_calc") == "1" ? amounts[5].Item2 : amounts[3].Item2);
                o["gross_profit_amount"] = gross;
                o["gross_profit_rate"] = Fraction(gross, amounts[2].Item2);
                rows.Add(o);
                continue;
            }
            var sales = In(HeadersOf(call, Project, id).Where(h => Store.Num(h["slip_type"]) == salesType), "slip_date", from, to).Select(h => (h, isSales: true));
            foreach (var (h, isSales) in sales.Concat(In(costs, "slip_date", from, to).Select(h => (h, isSales: false))))
            {
                var row = Store.Clone(h);
                foreach (var src in new[] { b, property }) if (src != null) foreach (var (key, v) in src) if (!row.ContainsKey(key)) row[key] = v?.DeepClone();
                row["property_code"] = property?["property_code"]?.DeepClone();
                row["sales_amount"] = isSales ? Store.Dec(h["total_amount"]) : null;
                row["cost_amount"] = isSales ? null : Store.Dec(h["total_amount"]);
                rows.Add(row);
            }
        }
        return Ok(ListAnswer(rows, new Dictionary<string, string> { ["sort"] = "property_code,project_code,slip_date" }, false));
    }

    /// <summary>
    /// reports/{code} (POST): the issue flag or print time set on the slips named by headerIds, of the kind the report
    /// prints (as ReportRows reads it: I purchase orders and working directions, J purchases, K their letters are purchase
    /// slips, the others project slips).
    /// </summary>
    (int, JsonNode) ReportFlag(Call call, string code)
    {
        var raw = B(call, "headerIds") ?? "[]";
        var ids = IdsOf(raw.TrimStart().StartsWith("[") ? JsonNode.Parse(raw) : JsonValue.Create(raw));
        var done = new JsonArray();
        foreach (var k in new[] { "IJK".Contains(code[0]) ? Purchase : Project })
            foreach (var h in Scoped(call, k.Headers).Where(h => ids.Contains(Store.Text(h["id"]))))
            {
                if (code.EndsWith("Print")) h["print_time"] = Store.Now(); else h["issue_flag"] = 1;
                done.Add(Store.Clone(h));
            }
        return Ok(done);
    }

    #endregion

    #region electronic storage, import

    /// <summary>
    /// t_electric_storages/entry: a document stored (s3_path holds the PDF as base64), one entry for each
    /// document of document_id (a comma list), or, with an id, its mail, status and summary fields updated.
    /// The answer is the list of entries (the client reads it as an array); output_method_name is the
    /// name of output_method as the client shows it.
    /// </summary>
    (int, JsonNode) StorageEntry(Call call)
    {
        if (call.Body is not JsonObject body) return (400, Error("E0007", "登録対象データがありません。"));
        var id = Store.Text(body["id"]);
        if (!string.IsNullOrEmpty(id) && Find(call, "t_electric_storages", id) == null) return NotFound();
        var rec = Store.Clone(body);
        if (OutputMethodNames.TryGetValue(Store.Text(rec["output_method"]) ?? "", out var methodName)) rec["output_method_name"] = methodName;
        // The display flags come as "1"/"0" and are kept as the booleans the client's list model reads.
        foreach (var flag in rec.Where(x => x.Key.StartsWith("is_")).Select(x => x.Key).ToList()) rec[flag] = Store.Text(rec[flag]) == "1";
        var documents = new[] { Store.Text(rec["document_id"]) };
        if (string.IsNullOrEmpty(id))
        {
            documents = (documents[0] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (documents.Length == 0) documents = new string[] { null };
            var contract = ContractOf(call.ContractId);
            var capacity = ((int)Store.Dec(contract?["max_capacity"]) + (int)Store.Dec(contract?["additional_capacity"])) * 1024L * 1024L;
            var used = Scoped(call, "t_electric_storages").Sum(d => (long)Base64Size(Store.Text(d["s3_path"])));
            if (capacity > 0 && used + (long)Base64Size(Store.Text(rec["s3_path"])) * documents.Length > capacity)
                return (422, Error("E0110", "保存容量の上限を超えています。"));
            rec["file_size"] = Base64Size(Store.Text(rec["s3_path"]));
        }
        var saved = new JsonArray();
        foreach (var document in documents)
        {
            if (document != null) rec["document_id"] = document;
            var one = Save(call, "t_electric_storages", rec, id);
            one.Remove("s3_path");
            saved.Add(one);
        }
        return Ok(saved);
    }

    /// <summary>The names of output_method, as the client's storage list (M_1) shows them.</summary>
    static readonly Dictionary<string, string> OutputMethodNames = new() { ["1"] = "PDF", ["2"] = "印刷", ["3"] = "メール" };

    /// <summary>t_electric_storages/list: the stored documents (without their files) filtered as asked; document_type as A-1|B-1|… is any of them.</summary>
    (int, JsonNode) StorageList(Call call)
    {
        var rows = Scoped(call, "t_electric_storages").Select(r => { var c = Store.Clone(r); c.Remove("s3_path"); return c; });
        var query = call.Query.ToDictionary(q => q.Key, q => q.Key == "document_type" && q.Value.Contains('|') ? "in:" + q.Value.Replace('|', ',') : q.Value);
        return Ok(ListAnswer(rows, query));
    }

    /// <summary>t_electric_storages/pdf: one document with its file as s3_path_base64.</summary>
    (int, JsonNode) StoragePdf(Call call)
    {
        var doc = Find(call, "t_electric_storages", Q(call, "id"));
        if (doc == null) return NotFound();
        var r = Store.Clone(doc);
        r["s3_path_base64"] = r["s3_path"]?.DeepClone();
        r.Remove("s3_path");
        if (Q(call, "is_NotDownLoad") != "1")
        {
            var contract = ContractOf(call.ContractId);
            if (contract != null) contract["used_download"] = (int)Store.Dec(contract["used_download"]) + 1;
        }
        return Ok(r);
    }

    /// <summary>
    /// imports/{target}: rows saved into the target's table (updated where the key code exists);
    /// rows that are not objects or lack the key are counted as errors with their row number;
    /// count is every row sent (the client shows count − error_count as the rows saved).
    /// </summary>
    (int, JsonNode) Import(Call call, string target)
    {
        var table = System.Text.RegularExpressions.Regex.Replace(target, @"\d+$", "");
        var key = table switch
        {
            "m_suppliers" => "supplier_cd",
            "m_supplier_staffs" => "staff_cd",
            "m_products" => "product_cd",
            "m_varieties" => "variety_code",
            "m_properties" => "property_code",
            _ => null,
        };
        var rows = call.Body as JsonArray ?? (call.Body is JsonObject o && o["data"] is JsonArray a ? a : new JsonArray());
        int rowNo = 0;
        var errRows = new JsonArray(); var keys = new JsonArray(); var details = new JsonArray(); var oya = new JsonArray();
        foreach (var item in rows)
        {
            rowNo++;
            if (item is not JsonObject rec || (key != null && string.IsNullOrEmpty(Store.Text(rec[key]))))
            {
                errRows.Add(rowNo);
                keys.Add(item is JsonObject r ? Store.Text(r[key ?? "id"]) : null);
                details.Add(new JsonArray(key == null ? "行の形式が正しくありません。" : $"{key}が指定されていません。"));
                oya.Add(0);
                continue;
            }
            var existing = key == null ? null : Scoped(call, table).FirstOrDefault(r => Same(r[key], Store.Text(rec[key])));
            var copy = Store.Clone(rec);
            copy.Remove("id");
            // Balances and rates name their party by supplier_cd; the closings find it by m_supplier_id.
            if (table != "m_suppliers" && copy["m_supplier_id"] == null && Scoped(call, "m_suppliers").FirstOrDefault(r => Same(r["supplier_cd"], Store.Text(copy["supplier_cd"]))) is JsonObject party)
                copy["m_supplier_id"] = party["id"]!.DeepClone();
            Save(call, table, copy, Store.Text(existing?["id"]));
        }
        return Ok(new JsonObject { ["count"] = rowNo, ["error_count"] = errRows.Count, ["row_no"] = errRows, ["key_value"] = keys, ["error_detail"] = details, ["oya_flag"] = oya });
    }

    #endregion
}
