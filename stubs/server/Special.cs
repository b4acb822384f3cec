// Stand-in for the product's web API server: the operations that are not plain record access
// (numbering, slips, copies, credit check, closing and cancel, confirmations, dashboard figures,
// report rows, storage entries, import), each in its plainest form, computed from the stored
// records the request names.
using System.Globalization;
using System.Text.Json.Nodes;

namespace PeldeRel.Server;

public partial class Api
{
    #region helpers

    /// <summary>A query value without its operator (eq:5 → 5).</summary>
    static string Q(Call call, string key) => call.Query.TryGetValue(key, out var v) ? Store.SplitOp(v).value : null;

    /// <summary>A body value as text.</summary>
    static string B(Call call, string key) => call.Body is JsonObject o ? Store.Text(o[key]) : null;

    static List<string> BList(Call call, string key) => call.Body is JsonObject o && o[key] is JsonNode n
        ? (n is JsonArray a ? a.Select(Store.Text).Where(x => x != null).ToList() : new List<string> { Store.Text(n) })
        : new List<string>();

    JsonObject Find(Call call, string table, string id) =>
        id == null ? null : Scoped(call, table).FirstOrDefault(r => Store.Text(r["id"]) == id);

    static bool Same(JsonNode a, string b) => b != null && Store.Text(a) == b;

    static string Day(DateTime d) => d.ToString("yyyy-MM-dd");

    static DateTime? DateOf(JsonNode n) => Store.Date(Store.Text(n));

    static JsonArray Array(IEnumerable<JsonObject> rows) => new(rows.Select(r => (JsonNode)Store.Clone(r)).ToArray());

    static (int, JsonNode) Ok(JsonNode n) => (200, n);

    static (int, JsonNode) NotFound() => (404, Error("E0008", "対象データが存在しません。"));

    /// <summary>
    /// The closing date on or after a date for a closing day (1–29, 30 = month end, 0 = any time:
    /// the date itself).
    /// </summary>
    public static DateTime ClosingDateFor(DateTime date, int closingDay)
    {
        date = date.Date;
        if (closingDay <= 0) return date;
        DateTime InMonth(DateTime m) => closingDay >= 30 || closingDay > DateTime.DaysInMonth(m.Year, m.Month)
            ? new DateTime(m.Year, m.Month, DateTime.DaysInMonth(m.Year, m.Month))
            : new DateTime(m.Year, m.Month, closingDay);
        var d = InMonth(date);
        return d >= date ? d : InMonth(new DateTime(date.Year, date.Month, 1).AddMonths(1));
    }

    #endregion

    /// <summary>The answer of a special operation, or null when the path is a plain resource.</summary>
    (int, JsonNode)? Special(Call call)
    {
        var s = call.Seg;
        var path = string.Join("/", s);
        var m = call.Method;
        string Last() => s[^1];

        switch (m, path)
        {
            case ("GET", "auth/me"): return Ok(Me(call));
            case ("POST", "auth/refresh"): return Ok(Refresh(call));
            case ("POST", "etc/action_log"): return Ok(Save(call, "t_action_logs", call.Body as JsonObject ?? new JsonObject(), null));
            case ("POST", "m_option_settings"): return OptionSettings(call);

            case ("GET", "m_own_companies"): return OwnCompany(call);
            case ("GET", "m_bank_accounts"): return Ok(ListAnswer(Scoped(call, "m_bank_accounts").Select(a => WithBank(call, a)), call.Query));
            case ("GET", "m_suppliers/get_closing_dates"): return ClosingDates(call);
            case ("GET", "m_product_price_matrixes"): return PriceMatrixes(call);
            case ("DELETE", "t_deposits"):
                {
                    var (status, answer) = Generic(call);
                    if (status == 200) foreach (var id in IdsOf(call.Body)) store.Table("t_deposit_allocations").RemoveAll(a => Same(a["t_deposit_id"], id));
                    return (status, answer);
                }
            case ("DELETE", "m_suppliers"):
                {
                    // A partner's own staff go with it; they do not hold it back as a reference.
                    var ids = IdsOf(call.Body);
                    var own = store.Table("m_supplier_staffs").Where(r => ids.Contains(Store.Text(r["m_supplier_id"]) ?? "") && Scoped(call, "m_supplier_staffs").Contains(r)).ToList();
                    store.Table("m_supplier_staffs").RemoveAll(own.Contains);
                    var (status, answer) = Generic(call);
                    if (status != 200) store.Table("m_supplier_staffs").AddRange(own);
                    return (status, answer);
                }
            case ("GET", "t_deposits/get_closing_date"): return DepositClosingDate(call);
            case ("GET", "m_products"): return Ok(ListAnswer(Scoped(call, "m_products").Select(p => WithNames(call, p)), call.Query));
            case ("GET", "m_products/price"): return ProductPrice(call);
            case ("GET", "m_products/verify_unused_product_cd"): return VerifyUnusedProductCd(call);
            case ("POST", "m_products/catalog"): return Catalog(call);
            case ("GET", "t_billing_summaries/first"): return FirstBalances(call, path, "customer_flag");
            case ("GET", "t_payment_summaries/first"): return FirstBalances(call, path, "supplier_flag");
            case ("GET", "t_accounts_receivable_summaries/first"): return FirstBalances(call, path, "customer_flag");
            case ("GET", "t_accounts_payable_summaries/first"): return FirstBalances(call, path, "supplier_flag");
            case ("POST", "t_accounts_payable_summaries/first"): return SaveFirstBalances(call, path);
            case ("GET", "m_budget_departments"): return Budgets(call, path, Scoped(call, "m_departments"), "m_department_id", "department_cd", "department_name");
            case ("GET", "m_budget_staffs"): return Budgets(call, path, Scoped(call, "m_own_company_staffs"), "m_own_company_staff_id", "staff_cd", "staff_name");
            case ("GET", "m_budget_suppliers"): return Budgets(call, path, Scoped(call, "m_suppliers").Where(sup => Store.Text(sup["customer_flag"]) == "1"), "m_supplier_id", "supplier_cd", "supplier_name");
            case ("GET", "m_supplier_product_price_rates"): return PriceRates(call);
            case ("GET", "credit_limit_check"): return CreditLimit(call, true);
            case ("GET", "credit_limit_check_accounts_payable"): return CreditLimit(call, false);

            case ("POST", "t_project_bases/copy"): return Ok(CopyBase(call, Project, B(call, "id"), false));
            case ("POST", "t_project_bases/same_project_branch_number_copy"): return Ok(CopyBase(call, Project, B(call, "id"), true));
            case ("POST", "t_purchase_bases/copy"): return Ok(CopyBase(call, Purchase, B(call, "id"), false));
            case ("POST", "t_project_bases/internal_copy"): return InternalCopy(call, Project);
            case ("POST", "t_purchase_bases/internal_copy"): return InternalCopy(call, Purchase);
            case ("POST", "t_project_bases/confirm_delete"): return ConfirmDelete(call);
            case ("GET", "t_project_bases"): return BaseSearch(call, Project);
            case ("GET", "t_purchase_bases"): return BaseSearch(call, Purchase);
            case ("DELETE", "t_project_bases"): return DeleteBases(call, Project);
            case ("DELETE", "t_purchase_bases"): return DeleteBases(call, Purchase);
            case ("POST", "t_project_slip_cost_details/update_handover"): return UpdateHandover(call);
            case ("GET", "t_project_slip_cost_details"): return CostDetails(call);
            case ("GET", "t_purchase_slip_order_details/over_order_check"): return OverOrder(call);
            case ("GET", "t_deposits/projects"): return DepositProjects(call);
            case ("GET", "t_deposit_allocations/suppliers"): return DepositProjects(call);
            case ("GET", "t_deposit_allocations/advance_received"): return DepositProjects(call);
            case ("POST", "t_deposit_allocations/suppliers"): return Ok(Allocate(call, call.Body));
            case ("GET", "t_deposit_allocations"): return Allocations(call);

            case ("GET", "m_suppliers/billing_closing"): return ClosingList(call, Billing, false);
            case ("GET", "m_suppliers/billing_closing_cancel"): return ClosingList(call, Billing, true);
            case ("GET", "m_suppliers/payment_closing"): return ClosingList(call, Payment, false);
            case ("GET", "m_suppliers/payment_closing_cancel"): return ClosingList(call, Payment, true);
            case ("GET", "m_suppliers/billing_closing_one"): return ClosingOneList(call, Billing, false);
            case ("GET", "m_suppliers/billing_closing_cancel_one"): return ClosingOneList(call, Billing, true);
            case ("GET", "m_suppliers/payment_closing_one"): return ClosingOneList(call, Payment, false);
            case ("GET", "m_suppliers/payment_closing_cancel_one"): return ClosingOneList(call, Payment, true);
            case ("GET", "m_suppliers/billing_issuing"): return ClosingList(call, Billing, true);
            case ("GET", "m_suppliers/billing_issuing_one"): return Ok(ListAnswer(ClosedSlipRows(call, Billing, false), call.Query));
            case ("GET", "m_suppliers/payment_issuing"): return ClosingList(call, Payment, true);
            case ("GET", "m_suppliers/payment_issuing_one"): return Ok(ListAnswer(ClosedSlipRows(call, Payment, false), call.Query));
            case ("POST", "t_billing_summaries/billing_closing"): return Ok(Close(call, Billing, BList(call, "m_supplier_id"), B(call, "billing_closing_date"), null));
            case ("POST", "t_payment_summaries/payment_closing"): return Ok(Close(call, Payment, BList(call, "m_supplier_id"), B(call, "payment_closing_date"), null));
            case ("POST", "t_billing_summaries/closing_one"): return Ok(CloseOne(call, Billing));
            case ("POST", "t_payment_summaries/closing_one"): return Ok(CloseOne(call, Payment));
            case ("POST", "t_billing_summaries/closing_cancel"): return Ok(Cancel(call, Billing, BList(call, "m_supplier_id"), B(call, "billing_closing_date")));
            case ("POST", "t_payment_summaries/closing_cancel"): return Ok(Cancel(call, Payment, BList(call, "m_supplier_id"), B(call, "payment_closing_date")));
            case ("POST", "t_billing_summaries/closing_cancel_one"): return Ok(CancelOne(call, Billing));
            case ("POST", "t_payment_summaries/closing_cancel_one"): return Ok(CancelOne(call, Payment));
            case ("POST", "t_billing_summaries/billing_issue_flag"): return IssueFlag(call, Billing);
            // The list's not_print=eq:0 (unprinted only) reads the issue flag, its supplier_type (継続/一見) the customer's.
            case ("GET", "t_billing_summaries"):
                return Ok(ListAnswer(Scoped(call, Billing.Summaries).Select(r => { var o = Store.Clone(r); o["not_print"] = Store.Num(r[Billing.IssueFlagKey]) ?? 0;
                    o["supplier_type"] = Find(call, "m_suppliers", Store.Text(r["m_supplier_id"]))?["supplier_type"]?.DeepClone(); return o; }), call.Query));
            case ("POST", "t_payment_summaries/payment_issue_flag"): return IssueFlag(call, Payment);
            case ("GET", "t_billing_summaries/detail_display_check"): return DetailDisplayCheck(call, Billing);
            case ("GET", "t_payment_summaries/detail_display_check"): return DetailDisplayCheck(call, Payment);
            case ("GET", "t_payment_summaries"): return SummaryList(call, Payment);

            case ("GET", "t_accounts_receivable_summaries/closing"): return MonthlyCheck(call, Receivable, false);
            case ("GET", "t_accounts_receivable_summaries/closing_cancel"): return MonthlyCheck(call, Receivable, true);
            case ("GET", "t_accounts_payable_summaries/closing"): return MonthlyCheck(call, Payable, false);
            case ("GET", "t_accounts_payable_summaries/closing_cancel"): return MonthlyCheck(call, Payable, true);
            case ("GET", "t_accounts_receivable_summaries/can_cancel_closing"): return CanCancelMonthly(call, Receivable);
            case ("GET", "t_accounts_payable_summaries/can_cancel_closing"): return CanCancelMonthly(call, Payable);
            case ("POST", "t_accounts_receivable_summaries/closing"): return Ok(MonthlyClose(call, Receivable));
            case ("POST", "t_accounts_payable_summaries/closing"): return Ok(MonthlyClose(call, Payable));
            case ("POST", "t_accounts_receivable_summaries/closing_cancel"): return Ok(MonthlyCancel(call, Receivable));
            case ("POST", "t_accounts_payable_summaries/closing_cancel"): return Ok(MonthlyCancel(call, Payable));
            case ("GET", "t_accounts_summaries/check_last_closing_date"): return CheckLastClosingDate(call);
            case ("POST", "t_accounts_summaries/confirmed_closing"): return Ok(Confirm(call, false));
            case ("POST", "t_accounts_summaries/confirmed_closing_cancel"): return Ok(Confirm(call, true));

            case ("POST", "t_electric_storages/entry"): return StorageEntry(call);
            case ("GET", "t_electric_storages/list"): return StorageList(call);
            case ("GET", "t_electric_storages/pdf"): return StoragePdf(call);
            case ("POST", "t_mail_histories/entry"): return Ok(Save(call, "t_mail_histories", call.Body as JsonObject ?? new JsonObject(), null));
            case ("GET", "t_custom_sheets/document_type"): return Ok(ListAnswer(Scoped(call, "t_custom_sheets"), call.Query));
        }

        if (s[0] == "m_login_users" && s.Length <= 2) return LoginUsers(call);
        if (s[0] == "m_own_companies" && s.Length <= 2 && m == "POST" && call.Body is JsonObject company)
            return SaveOwnCompany(call, company, s.Length == 2 ? s[1] : null);
        if (s[0] == "m_own_company_file_management" && s.Length <= 2 && m == "POST") return OwnCompanyFile(call, s.Length == 2 ? s[1] : null);
        if (s[0] == "m_taxs" && m == "POST" && s.Length <= 2 && call.Body is JsonObject tax && Store.Text(tax["default_flag"]) == "1")
        {
            // A tax rate saved as the default takes the default over from the others.
            var (status, answer) = Generic(call);
            if (status == 200) foreach (var r in Scoped(call, "m_taxs").Where(r => !Same(r["id"], Store.Text(answer["id"])))) r["default_flag"] = 0;
            return (status, answer);
        }
        if (s[0] == "m_suppliers" && m == "POST" && (s.Length == 1 || (s.Length == 2 && IsId(s[1]))) && call.Body is JsonObject partner && partner["m_supplier_staffs"] is JsonArray staffs)
            return SaveSupplier(call, partner, staffs, s.Length == 2 ? s[1] : null);
        if (s[0] == "m_suppliers" && m == "GET" && s.Length == 2 && IsId(s[1])) return SupplierWithStaffs(call);
        // The staff lookups' "include invalid" box (Z_2_2, Z_2_6) sends invalid_flag=eq:1 for the valid and the invalid staff alike.
        if ((s[0] == "m_supplier_staffs" || s[0] == "m_own_company_staffs") && m == "GET" && s.Length == 1 && call.Query.GetValueOrDefault("invalid_flag") == "eq:1") call.Query.Remove("invalid_flag");
        if (s[0] == "m_own_company_staffs" && m == "GET" && (s.Length == 1 || (s.Length == 2 && IsId(s[1])))) return StaffsWithDepartment(call);
        if (path == "password_reminder") return m == "GET" ? ReminderQuestions(call) : m == "POST" ? Reissue(call) : null;
        if (s.Length == 2 && m == "GET" && IsId(s[1]) && (s[0] == "t_billing_summaries" || s[0] == "t_payment_summaries"))
            return SummaryDetail(call, s[0] == "t_billing_summaries" ? Billing : Payment, s[1]);
        if (m == "GET" && (path == "v_receivable_latest" || path == "v_payable_latest")) return Latest(call, path == "v_receivable_latest" ? Receivable : Payable);
        if (s.Length == 2 && s[0] == "m_products" && m == "GET" && IsId(s[1])) return Find(call, "m_products", s[1]) is JsonObject product ? Ok(WithNames(call, product)) : NotFound();
        // The saved product is answered with its names too (Y_4_1_2 shows the save's answer).
        if (s[0] == "m_products" && m == "POST" && (s.Length == 1 || (s.Length == 2 && IsId(s[1]))))
        {
            var (status, answer) = Generic(call);
            return (status, status < 400 && answer is JsonObject saved ? WithNames(call, saved) : answer);
        }
        if (s.Length == 3 && s[0] == "m_numbering_settings" && s[1] == "numbering" && m == "POST") return Numbering(call, Last());
        if (s.Length == 3 && s[0] == "m_suppliers" && s[1] == "code" && m == "GET")
            return Scoped(call, "m_suppliers").FirstOrDefault(r => Same(r["supplier_cd"], s[2])) is JsonObject sup ? Ok(WithInitialBalance(call, sup)) : NotFound();
        if (s.Length == 3 && s[0] == "m_suppliers" && s[1] == "customer_condition" && m == "GET") return CustomerConditionSuppliers(call, s[2]);
        if (s[0] == "t_customer_condition_bases" && s.Length <= 2 && m == "POST" && call.Body is JsonObject conditionBody)
            return SaveCustomerCondition(call, conditionBody, s.Length == 2 ? s[1] : null);
        if (s.Length == 3 && s[1] == "detail" && m == "GET" && (s[0] == "t_project_bases" || s[0] == "t_purchase_bases"))
            return Detail(call, s[0] == "t_project_bases" ? Project : Purchase, s[2]);
        if ((s[0] == "project_slip_denpyo" || s[0] == "purchase_slip_denpyo") && m == "POST")
        {
            var kind = s[0] == "project_slip_denpyo" ? Project : Purchase;
            if (s.Length == 3 && s[1] == "cost") return SaveSlip(call, kind, s[2], "10");
            return SaveSlip(call, kind, s.Length > 1 ? s[1] : null, null);
        }
        if ((s[0] == "t_project_slip_letters" || s[0] == "t_purchase_slip_letters") && m == "POST" && call.Body is JsonObject letter)
            return Ok(Save(call, s[0], letter, s.Length > 1 ? s[1] : null)["id"]!.DeepClone());
        if ((s[0] == "t_project_slip_template" || s[0] == "t_purchase_slip_template") && m == "POST" && call.Body is JsonObject template)
            return s.Length > 1 && Find(call, s[0], s[1]) == null ? NotFound() : Ok(SaveTemplate(call, s[0], template, s.Length > 1 ? s[1] : null));
        if ((s[0] == "t_deposits") && s.Length >= 2 && (s[1] == "projects" || s[1] == "suppliers") && m == "POST")
            return SaveDeposit(call, s.Length > 2 ? s[2] : null);
        if (s[0] == "dashboard" && m == "GET") return Dashboard(call, string.Join("/", s.Skip(1)));
        if (s[0] == "reports" && s.Length == 2) return m == "GET" ? Report(call, s[1]) : ReportFlag(call, s[1]);
        if (s[0] == "imports" && s.Length == 2 && m == "POST") return Import(call, s[1]);
        if (m == "POST" && s.Length == 1 && s[0].StartsWith("m_") && Wrapped(call.Body) is { Count: > 0 } groups) return Ok(SaveWrapped(call, s[0], groups));
        return null;
    }

    /// <summary>
    /// m_suppliers(/{id}) with its m_supplier_staffs: the partner saved, its staff list stored in
    /// m_supplier_staffs under the partner's id (staff no longer in the list are removed).
    /// </summary>
    (int, JsonNode) SaveSupplier(Call call, JsonObject body, JsonArray staffs, string id)
    {
        if (id != null && Find(call, "m_suppliers", id) == null) return NotFound();
        var rec = Store.Clone(body);
        rec.Remove("m_supplier_staffs");
        var saved = Save(call, "m_suppliers", rec, id);
        var supplierId = Store.Text(saved["id"]);
        var kept = staffs.OfType<JsonObject>().Select(x => Store.Text(x["id"])).Where(x => !string.IsNullOrEmpty(x) && x != "0").ToHashSet();
        store.Table("m_supplier_staffs").RemoveAll(r => Same(r["m_supplier_id"], supplierId) && !kept.Contains(Store.Text(r["id"])) && Scoped(call, "m_supplier_staffs").Contains(r));
        var list = new JsonArray();
        foreach (var staff in staffs.OfType<JsonObject>())
        {
            var row = Store.Clone(staff);
            row["m_supplier_id"] = saved["id"]!.DeepClone();
            list.Add(Save(call, "m_supplier_staffs", row, null));
        }
        saved["m_supplier_staffs"] = list;
        return Ok(saved);
    }

    /// <summary>
    /// m_suppliers/{id}: the partner with its customer and supplier staff (c_/s_m_own_company_staff_id) as
    /// c_m_own_company_staff and s_m_own_company_staff (left out when there is none: the client keeps its empty
    /// one), and the names of its categories (c_m_category_name_id1 … 4) as c_m_category_name_id{n}_name.
    /// </summary>
    (int, JsonNode) SupplierWithStaffs(Call call)
    {
        var (status, answer) = Generic(call);
        if (status != 200 || answer is not JsonObject sup) return (status, answer);
        foreach (var side in new[] { "c", "s" })
            if (Find(call, "m_own_company_staffs", Store.Text(sup[side + "_m_own_company_staff_id"])) is JsonObject staff) sup[side + "_m_own_company_staff"] = Store.Clone(staff);
        for (var n = 1; n <= 4; n++)
            sup[$"c_m_category_name_id{n}_name"] = Find(call, "m_category_names", Store.Text(sup[$"c_m_category_name_id{n}"]))?["name_value"]?.DeepClone();
        return (status, answer);
    }

    /// <summary>
    /// The groups of a bulk body that wraps its rows in "data": {name_type|target_year, data:[…]}
    /// (name masters, budgets) or [{type_id, m_supplier_id, data:[…]}, …] (rates); else none.
    /// </summary>
    static List<JsonObject> Wrapped(JsonNode body) => body switch
    {
        JsonObject o when o["data"] is JsonArray => new() { o },
        JsonArray a when a.Count > 0 && a.All(x => x is JsonObject g && g["data"] is JsonArray) => a.Cast<JsonObject>().ToList(),
        _ => new(),
    };

    /// <summary>
    /// Saves each row of the groups with its group's fields written into it: onto the row its id
    /// names, else (a row naming m_xxx_id keys, e.g. a supplier's rate for one product) onto the
    /// stored row with the same group fields and keys, else as a new row.
    /// </summary>
    JsonArray SaveWrapped(Call call, string table, List<JsonObject> groups)
    {
        var saved = new JsonArray();
        foreach (var g in groups)
            foreach (var item in ((JsonArray)g["data"]!).OfType<JsonObject>())
            {
                var row = Store.Clone(item);
                foreach (var (k, v) in g) if (k != "data") row[k] = v?.DeepClone();
                var id = Store.Text(row["id"]);
                var keys = item.Select(p => p.Key).Where(k => k.StartsWith("m_") && k.EndsWith("_id")).ToList();
                if (string.IsNullOrEmpty(id) && keys.Count > 0)
                {
                    var match = g.Select(p => p.Key).Where(k => k != "data").Concat(keys).ToList();
                    id = Store.Text(Scoped(call, table).FirstOrDefault(r => match.All(k => Store.Text(r[k]) == Store.Text(row[k])))?["id"]);
                }
                saved.Add(Save(call, table, row, id));
            }
        return saved;
    }

    #region settings, numbering, lookups

    /// <summary>
    /// m_login_users: read without the stored passwords; saved with a password change checked (the
    /// old password must match, the new one its confirmation), refused with 422 otherwise.
    /// </summary>
    (int, JsonNode)? LoginUsers(Call call)
    {
        static JsonObject Public(JsonObject u) { var c = Store.Clone(u); c.Remove("password"); c.Remove("wrk_password"); return c; }
        var id = call.Seg.Length == 2 ? call.Seg[1] : null;
        if (call.Method == "GET")
        {
            if (id != null && Find(call, "m_login_users", id) is JsonObject u)
            {
                // With the user's staff connections, as auth/me sends them.
                var one = Public(u);
                one["m_login_user_connections"] = new JsonArray(store.Table("m_login_user_connections").Where(r => Same(r["m_login_user_id"], id)).Select(r => (JsonNode)Store.Clone(r)).ToArray());
                return Ok(one);
            }
            if (id != null) return NotFound();
            var answer = ListAnswer(Scoped(call, "m_login_users"), call.Query);
            answer["rows"] = new JsonArray(((JsonArray)answer["rows"]!).OfType<JsonObject>().Select(u => (JsonNode)Public(u)).ToArray());
            return Ok(answer);
        }
        if (call.Method != "POST" || call.Body is not JsonObject body) return null;
        id ??= Store.Text(body["id"]);
        var stored = Find(call, "m_login_users", id);
        var rec = new JsonObject();
        foreach (var (k, v) in body)
            if (v is not JsonObject && v is not JsonArray && k != "password_old" && k != "password_check" && !k.StartsWith("Has") && k != "Error")
                rec[k] = v?.DeepClone();
        var password = B(call, "password");
        if (!string.IsNullOrEmpty(password))
        {
            var old = B(call, "password_old");
            if (stored != null && old != null && old != Store.Text(stored["password"]) && old != Store.Text(stored["wrk_password"]))
                return (422, Error("E0110", "現在のパスワードが違います。"));
            var check = B(call, "password_check");
            if (check != null && check != password)
                return (422, Error("E0110", "パスワードと確認用パスワードが一致しません。"));
        }
        var login = Store.Text(rec["login_id"]);
        if (login != null && store.Table("m_login_users").Any(u => Same(u["login_id"], login) && !Same(u["id"], id)))
            return (422, Error("E0015", "入力されたコードは既に存在しています。"));
        return Ok(Public(Save(call, "m_login_users", rec, stored == null ? null : id)));
    }

    /// <summary>t_*_slip_template: a template saved with its detail rows numbered (id, contract, template), flags as 0/1 and the variety under its template names, as its list reads them.</summary>
    JsonObject SaveTemplate(Call call, string table, JsonObject body, string id)
    {
        var saved = Save(call, table, body, id);
        var key = table + "_details";
        var last = Scoped(call, table).SelectMany(t => (t[key] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            .Select(d => Store.Num(d["id"]) is decimal n ? (int)n : 0).DefaultIfEmpty(0).Max();
        var stored = Find(call, table, Store.Text(saved["id"]))!;
        foreach (var row in (stored[key] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
        {
            row["id"] = ++last;
            row["m_contract_id"] = call.ContractId;
            row["template_header_id"] = saved["id"]!.DeepClone();
            // the variety is read back under the template detail's own names
            row["m_varietie_id"] = row["m_variety_id"]?.DeepClone();
            row["variety_name"] = row["m_variety_name"]?.DeepClone();
            // flags are stored as the 0/1 of their columns
            foreach (var (k, v) in row.ToList())
                if (v is JsonValue flag && flag.TryGetValue<bool>(out var on)) row[k] = on ? 1 : 0;
        }
        return Store.Clone(stored);
    }

    /// <summary>m_option_settings: the user's display flags saved; answers who saved them and when.</summary>
    (int, JsonNode) OptionSettings(Call call)
    {
        var body = call.Body as JsonObject ?? new JsonObject();
        var mine = Scoped(call, "m_option_settings").FirstOrDefault(r => Store.Num(r["m_login_users_staff_id"]) == call.UserId);
        var rec = Store.Clone(body);
        // The client sends its yes/no settings as "1" / "0" and reads them back as booleans.
        var sample = mine ?? Scoped(call, "m_option_settings").FirstOrDefault();
        foreach (var (k, v) in body)
            if (sample?[k] is JsonValue b && b.GetValueKind() is System.Text.Json.JsonValueKind.True or System.Text.Json.JsonValueKind.False && Store.Text(v) is "1" or "0") rec[k] = Store.Text(v) == "1";
        rec["m_login_users_staff_id"] = call.UserId;
        var saved = Save(call, "m_option_settings", rec, Store.Text(mine?["id"]));
        return Ok(new JsonObject { ["updated_user"] = saved["updated_user"]?.DeepClone(), ["updated_at"] = saved["updated_at"]?.DeepClone() });
    }

    /// <summary>
    /// numbering/{type}: the next number of the contract's numbering setting (final_number + 1,
    /// number_of_digits wide, after YY or YYMM by numbering_rule, with the identifier before or after
    /// by prefix_suffix); "[]" when the type has no setting.
    /// </summary>
    (int, JsonNode) Numbering(Call call, string type)
    {
        var setting = Scoped(call, "m_numbering_settings").FirstOrDefault(r => Same(r["numbering_type"], type));
        if (setting == null) return Ok(new JsonArray());
        var next = (long)Store.Dec(setting["final_number"]) + 1;
        setting["final_number"] = next;
        setting["updated_at"] = Store.Now();
        var digits = (int)Store.Dec(setting["number_of_digits"]);
        var core = next.ToString(CultureInfo.InvariantCulture).PadLeft(digits, '0');
        var now = DateTime.Now;
        core = (int)Store.Dec(setting["numbering_rule"]) switch
        {
            2 => now.ToString("yy") + core,
            3 => now.ToString("yyMM") + core,
            _ => core,
        };
        var id = Store.Text(setting["identifier"]) ?? "";
        var number = (int)Store.Dec(setting["prefix_suffix"]) switch { 1 => id + core, 2 => core + id, _ => core };
        return Ok(new JsonObject { ["number"] = number });
    }

    /// <summary>get_closing_dates: the closing days in use by customers and by suppliers.</summary>
    (int, JsonNode) ClosingDates(Call call)
    {
        var sups = Scoped(call, "m_suppliers").ToList();
        JsonArray Days(Func<JsonObject, bool> who, params string[] keys) => new(sups.Where(who)
            .SelectMany(r => keys.Select(k => Store.Num(r[k]))).Where(d => d.HasValue).Select(d => (int)d.Value)
            .Distinct().OrderBy(d => d).Select(d => (JsonNode)d).ToArray());
        return Ok(new JsonObject
        {
            ["customers"] = Days(r => Store.Text(r["customer_flag"]) == "1", "c_closing_date1", "c_closing_date2", "c_closing_date3"),
            ["suppliers"] = Days(r => Store.Text(r["supplier_flag"]) == "1", "s_closing_date"),
        });
    }

    /// <summary>t_deposits/get_closing_date: the supplier's closing date on or after the date.</summary>
    (int, JsonNode) DepositClosingDate(Call call)
    {
        var sup = Find(call, "m_suppliers", Q(call, "supplier_id"));
        var date = Store.Date(Q(call, "date"));
        if (sup == null || date == null) return NotFound();
        var isSupplier = string.Equals(Q(call, "is_supplier"), "true", StringComparison.OrdinalIgnoreCase);
        var day = (int)Store.Dec(sup[isSupplier ? "s_closing_date" : "c_closing_date1"]);
        return Ok(new JsonObject { ["date"] = Day(ClosingDateFor(date.Value, day)) });
    }

    /// <summary>
    /// m_products/price: the product's unit price for the supplier: the product's selling or purchase
    /// price, times the supplier's rate for the product (or its variety) where one is stored, of the
    /// slip's kind (type_id 1 the customer's for a sale, 2 the supplier's for a purchase); where none
    /// applies, the supplier's stored unit price for the product of that kind (type_id 3 / 4), if any.
    /// </summary>
    (int, JsonNode) ProductPrice(Call call)
    {
        var product = Find(call, "m_products", Q(call, "m_product_id")) is JsonObject found ? WithNames(call, found) : null;
        if (product == null) return Ok(new JsonObject());
        var sale = Q(call, "sale_purchase_flag") != "2";
        var supplierId = Q(call, "m_supplier_id");
        var varietyId = Q(call, "m_variety_id") ?? Store.Text(product["m_variety_id"]);
        bool Rate(JsonObject r) => Same(r["type_id"], sale ? "1" : "2") && Store.Num(r["rate"]) != null && Same(r["m_supplier_id"], supplierId);
        var rateRow = Scoped(call, "m_supplier_product_price_rates").FirstOrDefault(r => Rate(r) && Same(r["m_product_id"], Store.Text(product["id"])))
            ?? Scoped(call, "m_supplier_variety_rates").FirstOrDefault(r => Rate(r) && Same(r["m_variety_id"], varietyId));
        var rate = Store.Num(rateRow?["rate"]) ?? 100m;
        var retail = Store.Dec(product["retail_price_unit_price_tax_excluded"]);
        var basePrice = Store.Dec(product[sale ? "sale_price_tax_excluded" : "purchase_price_unit_price_tax_excluded"]);
        var unitPrice = Scoped(call, "m_supplier_product_price_rates").FirstOrDefault(r => Same(r["type_id"], sale ? "3" : "4")
            && Same(r["m_supplier_id"], supplierId) && Same(r["m_product_id"], Store.Text(product["id"])) && Store.Num(r["price"]) != null);
        var price = rateRow != null ? Math.Round(retail * rate / 100m, 0) : Store.Num(unitPrice?["price"]) ?? basePrice;
        string T(decimal d) => d.ToString(CultureInfo.InvariantCulture);
        return Ok(new JsonObject
        {
            ["rate"] = T(rate),
            ["unit_price"] = T(price),
            ["unit_price_tax"] = T(retail),
            ["maker_name"] = Store.Text(product["maker_name"]) ?? "",
            ["unit_name"] = Store.Text(product["unit_name"]) ?? "",
            ["purchase_unit"] = Store.Text(product["purchase_unit_name"]) ?? Store.Text(product["unit_name"]) ?? "",
        });
    }

    /// <summary>
    /// A product with the names of its unit (unit), purchase unit (purchase_unit) and maker (maker_id)
    /// from m_system_names and of its variety (m_variety_id) from m_varieties, with the variety's type, where
    /// the stored id names one (Y_4_1_2 saves the ids only); else the names stored on the row.
    /// </summary>
    JsonObject WithNames(Call call, JsonObject product)
    {
        var p = Store.Clone(product);
        void Name(string nameKey, string table, string idKey, string valueKey)
        {
            if (Find(call, table, Store.Text(p[idKey])) is JsonObject named) p[nameKey] = named[valueKey]?.DeepClone();
        }
        Name("unit_name", "m_system_names", "unit", "name_value");
        Name("purchase_unit_name", "m_system_names", "purchase_unit", "name_value");
        Name("maker_name", "m_system_names", "maker_id", "name_value");
        Name("variety_name", "m_varieties", "m_variety_id", "variety_name");
        Name("variety_type", "m_varieties", "m_variety_id", "variety_type");
        return p;
    }

    JsonObject UserByLoginId(string loginId) => string.IsNullOrEmpty(loginId) ? null
        : store.Table("m_login_users").FirstOrDefault(u => Same(u["login_id"], loginId) && u["deleted_at"] == null);

    /// <summary>password_reminder (GET): the secret questions of a login id (any contract), without answers.</summary>
    (int, JsonNode) ReminderQuestions(Call call)
    {
        var user = UserByLoginId(Q(call, "login_id"));
        if (user == null) return (404, Error("E0010", "ログインＩＤが違います。"));
        var o = new JsonObject { ["id"] = user["id"]!.DeepClone(), ["login_id"] = user["login_id"]!.DeepClone(), ["login_user_name"] = user["login_user_name"]?.DeepClone() };
        for (int i = 1; i <= 3; i++) o["secret_question_" + i] = user["secret_question_" + i]?.DeepClone();
        return Ok(o);
    }

    /// <summary>
    /// password_reminder (POST): with the answers sent right (the launcher asks two of the user's
    /// secret questions and sends only the answers given; a user without questions sends none), a
    /// temporary password is issued (wrk_password, valid for the service setting's
    /// temporary_password_limit hours) and its mail kept in t_password_reissue_mails; a wrong answer,
    /// or fewer answers than questions asked, is refused (E0012).
    /// </summary>
    (int, JsonNode) Reissue(Call call)
    {
        var user = UserByLoginId(B(call, "login_id"));
        if (user == null) return (404, Error("E0010", "ログインＩＤが違います。"));
        var questions = Enumerable.Range(1, 3).Count(i => user["secret_question_" + i] != null);
        var answered = 0;
        for (int i = 1; i <= 3; i++)
        {
            var answer = B(call, "secret_answer_" + i);
            if (answer == null) continue;
            if (user["secret_question_" + i] == null || Store.Text(user["secret_answer_" + i]) != answer)
                return (422, Error("E0012", "秘密の質問の答えが違います。"));
            answered++;
        }
        if (answered < Math.Min(questions, 2))
            return (422, Error("E0012", "秘密の質問の答えが違います。"));
        var hours = (int)(Store.Num(store.Table("m_service_settings").FirstOrDefault()?["temporary_password_limit"]) ?? 24);
        var temporary = Guid.NewGuid().ToString("N")[..8];
        var limit = DateTime.Now.AddHours(hours).ToString("yyyy-MM-dd HH:mm:ss");
        user["wrk_password"] = temporary;
        user["wrk_password_limit"] = limit;
        store.Table("t_password_reissue_mails").Add(new JsonObject
        {
            ["id"] = store.NextId("t_password_reissue_mails"),
            ["m_contract_id"] = user["m_contract_id"]?.DeepClone(),
            ["login_id"] = user["login_id"]!.DeepClone(),
            ["wrk_password"] = temporary,
            ["wrk_password_limit"] = limit,
            ["created_at"] = Store.Now(),
        });
        return Ok(new JsonObject { ["login_id"] = user["login_id"]!.DeepClone(), ["wrk_password_limit"] = limit });
    }

    /// <summary>
    /// m_own_company_file_management (POST, multipart): name_value and, when sent, the uploaded file
    /// (upload_file, read as upload_base64 and upload_name) kept as file_name, file_name_base64 and
    /// its place file_path; answers the record without the file's content.
    /// </summary>
    (int, JsonNode) OwnCompanyFile(Call call, string id)
    {
        const string table = "m_own_company_file_management";
        var body = call.Body as JsonObject ?? new JsonObject();
        if (id != null && Find(call, table, id) == null) return NotFound();
        var rec = new JsonObject { ["name_value"] = body["name_value"]?.DeepClone() };
        var saved = Save(call, table, rec, id);
        if (body["upload_base64"] is JsonNode content)
        {
            var name = Store.Text(body["upload_name"]);
            rec = new JsonObject
            {
                ["file_name"] = name,
                ["file_name_base64"] = content.DeepClone(),
                ["file_path"] = $"{table}/{Store.Text(saved["id"])}/{name}",
            };
            saved = Save(call, table, rec, Store.Text(saved["id"]));
        }
        saved.Remove("file_name_base64");
        return Ok(saved);
    }

    /// <summary>A bank account with its bank (m_bank_id) as m_bank.</summary>
    JsonObject WithBank(Call call, JsonObject account)
    {
        var a = Store.Clone(account);
        a["m_bank"] = Find(call, "m_banks", Store.Text(a["m_bank_id"])) is JsonObject bank ? Store.Clone(bank) : null;
        return a;
    }

    /// <summary>
    /// m_own_companies (GET): the contract's own company with its bank accounts (those of no
    /// department), its files (without their content) and the counts of its stored projects,
    /// purchases and budgets (t_project_bases_count, t_purchase_bases_count,
    /// m_budget_{own_company,department,staff}_count); "[]" when there is none.
    /// </summary>
    (int, JsonNode) OwnCompany(Call call)
    {
        if (Scoped(call, "m_own_companies").FirstOrDefault() is not JsonObject stored) return Ok(new JsonArray());
        var own = Store.Clone(stored);
        own["m_bank_accounts"] = Array(Scoped(call, "m_bank_accounts").Where(a => a["m_department_id"] == null).Select(a => WithBank(call, a)));
        var files = Array(Scoped(call, "m_own_company_file_management"));
        foreach (var f in files.OfType<JsonObject>()) f.Remove("file_name_base64");
        own["m_own_file_management"] = files;
        own["t_project_bases_count"] = Scoped(call, "t_project_bases").Count();
        own["t_purchase_bases_count"] = Scoped(call, "t_purchase_bases").Count();
        own["m_budget_own_company_count"] = Scoped(call, "m_budget_own_companies").Count();
        own["m_budget_department_count"] = Scoped(call, "m_budget_departments").Count();
        own["m_budget_staff_count"] = Scoped(call, "m_budget_staffs").Count();
        return Ok(own);
    }

    /// <summary>
    /// m_own_companies (POST, multipart): the own company saved, and its bank accounts 1–3 from the
    /// fields bank_account_code{n}, bank_account_type{n}, m_bank_id{n}, deposit_type{n},
    /// bank_account_name{n} and bank_account_number{n} (one account per code).
    /// </summary>
    (int, JsonNode) SaveOwnCompany(Call call, JsonObject body, string id)
    {
        if (id != null && Find(call, "m_own_companies", id) == null) return NotFound();
        var saved = Save(call, "m_own_companies", body, id);
        for (int n = 1; n <= 3; n++)
        {
            var code = B(call, "bank_account_code" + n);
            if (string.IsNullOrEmpty(code)) continue;
            var account = new JsonObject
            {
                ["bank_account_code"] = code,
                ["bank_account_type"] = B(call, "bank_account_type" + n),
                ["m_bank_id"] = B(call, "m_bank_id" + n) is string bank && bank != "" ? bank : null,
                ["deposit_type"] = B(call, "deposit_type" + n) is string dep && dep != "" ? dep : null,
                ["bank_account_name"] = B(call, "bank_account_name" + n),
                ["bank_account_number"] = B(call, "bank_account_number" + n),
                ["m_department_id"] = null,
            };
            var existing = Scoped(call, "m_bank_accounts").FirstOrDefault(a => a["m_department_id"] == null && Same(a["bank_account_code"], code));
            Save(call, "m_bank_accounts", account, Store.Text(existing?["id"]));
        }
        return Ok(saved);
    }

    /// <summary>m_own_company_staffs (list or one): each staff with its department (m_department_id) as m_department.</summary>
    (int, JsonNode) StaffsWithDepartment(Call call)
    {
        var (status, answer) = Generic(call);
        var rows = answer is JsonObject list && list["rows"] is JsonArray a ? a.OfType<JsonObject>()
            : answer is JsonObject one && status == 200 ? new[] { one } : Enumerable.Empty<JsonObject>();
        foreach (var staff in rows)
            staff["m_department"] = Find(call, "m_departments", Store.Text(staff["m_department_id"])) is JsonObject d ? Store.Clone(d) : null;
        return (status, answer);
    }

    /// <summary>m_product_price_matrixes: the price matrices saved with the products (m_product_price_matrix), by m_product_id.</summary>
    (int, JsonNode) PriceMatrixes(Call call)
    {
        var rows = Scoped(call, "m_product_price_matrixes").ToList();
        foreach (var p in Scoped(call, "m_products"))
            if (p["m_product_price_matrix"] is JsonObject matrix)
            {
                var row = Store.Clone(matrix);
                row["m_product_id"] = p["id"]!.DeepClone();
                rows.Add(row);
            }
        return Ok(ListAnswer(rows, call.Query));
    }

    /// <summary>verify_unused_product_cd: the given product codes that are already in use.</summary>
    (int, JsonNode) VerifyUnusedProductCd(Call call)
    {
        var codes = (Q(call, "product_cd") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var used = Scoped(call, "m_products").Select(r => Store.Text(r["product_cd"])).ToHashSet();
        return Ok(new JsonArray(codes.Where(used.Contains).Select(c => (JsonNode)c).ToArray()));
    }

    /// <summary>
    /// m_products/catalog ([{id, use_m_length}]): the catalog items named by id made products (by
    /// product_cd, updated when it exists); the item keeps the product's id in m_product_id.
    /// </summary>
    (int, JsonNode) Catalog(Call call)
    {
        var saved = new JsonArray();
        foreach (var item in (call.Body as JsonArray ?? new JsonArray()).OfType<JsonObject>())
        {
            var catalog = Find(call, "m_catalog_products", Store.Text(item["id"]));
            var rec = Store.Clone(catalog ?? item);
            foreach (var k in new[] { "id", "catalog_id", "catalog_name", "m_product_id" }) rec.Remove(k);
            rec["use_m_length"] = item["use_m_length"]?.DeepClone();
            var existing = Scoped(call, "m_products").FirstOrDefault(r => Same(r["product_cd"], Store.Text(rec["product_cd"])));
            var product = Save(call, "m_products", rec, Store.Text(existing?["id"]));
            if (catalog != null) catalog["m_product_id"] = product["id"]!.DeepClone();
            saved.Add(product);
        }
        return Ok(saved);
    }

    /// <summary>
    /// …/first: one opening-balance row per customer (customer_flag) or supplier (supplier_flag),
    /// the stored one or an empty one (no id), with the partner's code and name.
    /// </summary>
    (int, JsonNode) FirstBalances(Call call, string table, string flag)
    {
        var rows = Scoped(call, "m_suppliers").Where(sup => Store.Text(sup[flag]) == "1").Select(sup =>
        {
            var row = Scoped(call, table).FirstOrDefault(r => Same(r["m_supplier_id"], Store.Text(sup["id"]))) is JsonObject stored
                ? Store.Clone(stored) : new JsonObject { ["id"] = null, ["m_supplier_id"] = sup["id"]!.DeepClone() };
            foreach (var k in new[] { "supplier_cd", "supplier_name", "c_closing_date1", "c_closing_date2", "c_closing_date3", "s_closing_date" })
                row[k] = sup[k]?.DeepClone();
            return row;
        });
        return Ok(ListAnswer(rows, call.Query));
    }

    /// <summary>
    /// A partner with is_initial_balance_customer / is_initial_balance_supplier: whether an opening
    /// receivable (Y_2_2_2) / payable (Y_2_2_4) balance is stored for it.
    /// </summary>
    JsonObject WithInitialBalance(Call call, JsonObject sup)
    {
        var rec = Store.Clone(sup);
        bool Has(string table) => Scoped(call, table).Any(r => Same(r["m_supplier_id"], Store.Text(sup["id"])) && Store.Text(r["delete_flag"]) != "1");
        rec["is_initial_balance_customer"] = Has("t_accounts_receivable_summaries/first");
        rec["is_initial_balance_supplier"] = Has("t_accounts_payable_summaries/first");
        return rec;
    }

    /// <summary>
    /// m_budget_departments / m_budget_staffs / m_budget_suppliers: one row per department, staff member or
    /// customer, the year's (target_year) stored budget or an empty one (no id), with its code and name.
    /// </summary>
    (int, JsonNode) Budgets(Call call, string table, IEnumerable<JsonObject> owners, string key, string code, string name)
    {
        var year = Q(call, "target_year");
        var rows = owners.Select(owner =>
        {
            var row = Scoped(call, table).FirstOrDefault(r => Same(r[key], Store.Text(owner["id"])) && Same(r["target_year"], year)) is JsonObject stored
                ? Store.Clone(stored) : new JsonObject { ["id"] = null, ["target_year"] = null, [key] = owner["id"]!.DeepClone() };
            for (int i = 1; i <= 12; i++)
                foreach (var k in new[] { $"buget_month_{i}", $"buget_amount_{i}", $"gross_profit_amount_{i}" })
                    if (!row.ContainsKey(k)) row[k] = null;
            row[code] = owner[code]?.DeepClone();
            row[name] = owner[name]?.DeepClone();
            return row;
        });
        return Ok(ListAnswer(rows, call.Query.Where(q => q.Key != "target_year").ToDictionary(q => q.Key, q => q.Value)));
    }

    /// <summary>
    /// m_supplier_product_price_rates: one row per supplier (the m_supplier_… conditions on its fields,
    /// rank on m_client_name_lank) and product (m_product_id, m_variety_id, …), the stored rate or price
    /// of the type (type_id) or an empty one, with the codes and names of the supplier, product and variety.
    /// </summary>
    (int, JsonNode) PriceRates(Call call)
    {
        var type = Q(call, "type_id");
        var bySupplier = new Dictionary<string, string>();
        var byProduct = new Dictionary<string, string>();
        foreach (var (k, v) in call.Query)
            if (k.StartsWith("m_supplier_"))
                bySupplier[k switch { "m_supplier_id" => "id", "m_supplier_name" => "supplier_name", "m_supplier_rank" => "m_client_name_lank", _ => k["m_supplier_".Length..] }] = v;
            else if (k != "type_id" && !Store.Reserved.Contains(k))
                byProduct[k == "m_product_id" ? "id" : k] = v;
        var stored = Scoped(call, "m_supplier_product_price_rates").Where(r => Same(r["type_id"], type)).ToList();
        var products = Store.Filter(Scoped(call, "m_products"), byProduct);
        var rows = Store.Filter(Scoped(call, "m_suppliers"), bySupplier).SelectMany(sup => products.Select(p =>
        {
            var row = stored.FirstOrDefault(r => Same(r["m_supplier_id"], Store.Text(sup["id"])) && Same(r["m_product_id"], Store.Text(p["id"]))) is JsonObject rate
                ? Store.Clone(rate) : new JsonObject { ["type_id"] = int.TryParse(type, out var t) ? t : 0, ["m_supplier_id"] = sup["id"]!.DeepClone(), ["m_product_id"] = p["id"]!.DeepClone(), ["price"] = null, ["rate"] = null };
            var variety = Find(call, "m_varieties", Store.Text(p["m_variety_id"]));
            row["m_supplier_code"] = sup["supplier_cd"]?.DeepClone();
            row["m_supplier_name"] = sup["supplier_name"]?.DeepClone();
            row["m_product_code"] = p["product_cd"]?.DeepClone();
            row["m_product_name"] = p["product_name"]?.DeepClone();
            row["m_variety_code"] = variety?["variety_code"]?.DeepClone();
            row["m_variety_name"] = variety?["variety_name"]?.DeepClone();
            return row;
        }));
        return Ok(ListAnswer(rows, call.Query, false));
    }

    /// <summary>t_accounts_payable_summaries/first: rows saved by id; a row sent with delete_flag 1 is removed.</summary>
    (int, JsonNode) SaveFirstBalances(Call call, string table)
    {
        var saved = new JsonArray();
        foreach (var item in (call.Body as JsonArray ?? new JsonArray()).OfType<JsonObject>())
        {
            if (Store.Text(item["delete_flag"]) == "1")
                store.Table(table).RemoveAll(r => Same(r["id"], Store.Text(item["id"])) && Scoped(call, table).Contains(r));
            else
                saved.Add(Save(call, table, item, null));
        }
        return Ok(saved);
    }

    #endregion
}
