// Stand-in for the product's web API server: the customer search patterns (t_customer_condition_bases)
// kept with their condition rows, and the suppliers a pattern picks (m_suppliers/customer_condition/{id}).
using System.Text.Json.Nodes;

namespace PeldeRel.Server;

public partial class Api
{
    /// <summary>Columns of the pattern items 101–159 (m_suppliers), as the client's search item list names them.</summary>
    static readonly string[] SupplierColumns =
    {
        "supplier_cd", "supplier_name", "supplier_kana", "supplier_ryaku", "customer_flag", "supplier_flag", "supplier_type",
        "prospect_flag", "stop_flag", "postal_code", "m_prefecture_id", "search_address", "search_tel", "email", "url_address",
        "m_client_name_info", "m_client_name_lank", "m_client_name_id1", "m_client_name_id2", "m_client_name_id3",
        "m_client_name_id4", "m_client_name_id5", "memo", "last_project_slip_invoice_date", "c_unit_price_determination",
        "c_standard_sales_rate", "c_closing_date", "c_payment_month", "c_payment_day", "c_credit_limit",
        "c_m_own_company_staff_id", "c_m_system_name_id", "c_Invoice_flag", "c_tax_classification", "c_taxable_unit",
        "c_tax_fraction_processing", "c_rounding_fractional", "c_fractional_processing", "c_m_category_name_id1",
        "c_m_category_name_id2", "c_m_category_name_id3", "c_m_category_name_id4", "c_memo", "s_unit_price_determination",
        "s_standard_parchase_rate", "purchase_social_insurance_charge_rate", "s_closing_date", "s_payment_month",
        "s_payment_day", "s_credit_limit", "s_m_own_company_staff_id", "s_puchase_category", "s_payment_flag",
        "s_tax_classification", "s_taxable_unit", "s_tax_fraction_processing", "s_rounding_fractional",
        "s_fractional_processing", "s_memo",
    };

    /// <summary>Columns of the pattern items 201–222 (t_project_bases of the supplier); 209 has none.</summary>
    static readonly string[] ProjectColumns =
    {
        "project_code", "project_manage_code", "project_name", "m_property_id", "delivery_date", "m_supplier_id",
        "m_supplier_staff_id", "status", null, "d_search_address", "m_department_id", "m_own_company_staff_id",
        "expiration_date", "billing_expected_date", "tax_classification", "tax_fraction_processing", "aggregate_type_1",
        "aggregate_type_2", "aggregate_type_3", "aggregate_type_4", "memo", "summary",
    };

    /// <summary>comparing_value_3 → the filter operator (1 一致 … 11 範囲指定).</summary>
    static readonly string[] PatternOps = { null, "eq", "neq", "nul", "nnul", "gte", "lte", "lt", "gt", "like", "nlike", "btn" };

    /// <summary>
    /// t_customer_condition_bases POST: the condition rows the client sends as "details" are kept as the
    /// pattern's t_customer_condition_details, the name it reads them back by.
    /// </summary>
    (int, JsonNode) SaveCustomerCondition(Call call, JsonObject body, string id)
    {
        if (id != null && Find(call, "t_customer_condition_bases", id) == null) return NotFound();
        var rec = Store.Clone(body);
        if (rec["details"] is JsonNode details)
        {
            rec.Remove("details");
            rec["t_customer_condition_details"] = details.DeepClone();
        }
        return Ok(Save(call, "t_customer_condition_bases", rec, id));
    }

    /// <summary>
    /// m_suppliers/customer_condition/{id}: the suppliers that meet the pattern's condition rows, read in
    /// condition_number order with their conjunctions (And before Or) and parentheses; a 2xx item is met
    /// when any project of the supplier meets it. Sort, limit and x-total as for any list.
    /// </summary>
    (int, JsonNode) CustomerConditionSuppliers(Call call, string id)
    {
        if (Find(call, "t_customer_condition_bases", id) is not JsonObject pattern) return NotFound();
        var rows = (pattern["t_customer_condition_details"] as JsonArray)?.OfType<JsonObject>()
            .OrderBy(r => Store.Dec(r["condition_number"])).ToList() ?? new List<JsonObject>();
        var tokens = new List<object>();
        foreach (var (r, n) in rows.Select((r, n) => (r, n)))
        {
            var item = (int)Store.Dec(r["item"]);
            var column = item is >= 101 and <= 159 ? SupplierColumns[item - 101] : item is >= 201 and <= 222 ? ProjectColumns[item - 201] : null;
            if (column == null) throw new ApiError(400, "E0007", $"検索項目（{item}）の条件には対応していません。");
            if (n > 0) tokens.Add(Store.Text(r["conjunction"]) == "Or" ? "Or" : "And");
            tokens.AddRange((Store.Text(r["previous_parenthesis"]) ?? "").Where(c => c == '(').Select(c => (object)"("));
            tokens.Add((item < 200, column, r));
            tokens.AddRange((Store.Text(r["after_parenthesis"]) ?? "").Where(c => c == ')').Select(c => (object)")"));
        }
        var projects = Scoped(call, "t_project_bases").ToList();

        static string ValueOf(JsonObject rec, string column) => rec.ContainsKey(column) ? Store.Text(rec[column])
            : column == "search_address" ? string.Concat(Store.Text(rec["address_1"]), Store.Text(rec["address_2"]))
            : column == "search_tel" ? Store.Text(rec["tell_number"]) : null;

        bool Meets(JsonObject sup, (bool ofSupplier, string column, JsonObject row) c)
        {
            var code = (int)Store.Dec(c.row["comparing_value_3"]);
            var op = code > 0 && code < PatternOps.Length ? PatternOps[code] : "eq";
            var value = op == "btn" ? Store.Text(c.row["comparing_value_1"]) + "," + Store.Text(c.row["comparing_value_2"]) : Store.Text(c.row["comparing_value_1"]);
            var recs = c.ofSupplier ? new List<JsonObject> { sup } : projects.Where(p => Same(p["m_supplier_id"], Store.Text(sup["id"]))).ToList();
            return recs.Any(rec => op == "nlike" ? !Store.Test("like", ValueOf(rec, c.column), value) : Store.Test(op, ValueOf(rec, c.column), value));
        }

        bool Picks(JsonObject sup)
        {
            int at = 0;
            bool Any() { var v = All(); while (at < tokens.Count && tokens[at] is "Or") { at++; v = All() | v; } return v; }
            bool All() { var v = One(); while (at < tokens.Count && tokens[at] is "And") { at++; v = One() & v; } return v; }
            bool One()
            {
                if (at < tokens.Count && tokens[at] is "(")
                {
                    at++;
                    var v = Any();
                    if (at < tokens.Count && tokens[at] is ")") at++;
                    return v;
                }
                return at < tokens.Count && tokens[at++] is ValueTuple<bool, string, JsonObject> c && Meets(sup, c);
            }
            return tokens.Count == 0 || Any();
        }

        return Ok(ListAnswer(Scoped(call, "m_suppliers").Where(Picks), call.Query, false));
    }
}
