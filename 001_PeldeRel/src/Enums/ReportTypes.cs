/*
 * Names the report kinds as one enum. Each member carries a Japanese display name through
 * EnumDisplayNameAttribute, and the type-level TypeConverter attribute sends TypeDescriptor-based
 * conversion of a ReportTypes value through EnumDisplayNameConverter. No member sets an explicit
 * number, so each value is its position in declaration order, counting from 0. The
 * letter-and-number prefix in a member name (A_1, C_8, Y_2_1_1) has no effect on that value.
 * Several members share one display name, so only the member value, not the text, tells those
 * reports apart.
 */
using System.ComponentModel;
using System.Security.Policy;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 帳票種類
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum ReportTypes
    {
        /// <summary>
        /// Numbering starts here at 0 and rises by one per member, whatever the prefix says: A_1 is
        /// 0, A_4 is 1 and B_1 is 3. Gaps in the prefixes, such as the missing A_2 and A_3, leave
        /// no gap in the values. Moving, removing or inserting any member above the last one
        /// renumbers every member after it.
        /// </summary>
        [EnumDisplayNameAttribute("見積書")]
        A_1ProjectSlipEstimateReport,
        [EnumDisplayNameAttribute("案件見積一覧表")]
        A_4ProjectEstimateListReport,
        [EnumDisplayNameAttribute("案件見積原価一覧表")]
        A_5ProjectEstimateCostListReport,
        [EnumDisplayNameAttribute("受注請書")]
        B_1OrderAcknowledgmentReport,
        [EnumDisplayNameAttribute("案件受注一覧表")]
        B_2ProjectOrderListReport,
        [EnumDisplayNameAttribute("案件受注原価一覧表")]
        B_3ProjectOrderCostListReport,
        /// <summary>
        /// C_1, C_2, C_3, C_8 and C_9 share the same name after the prefix. Only the prefix and the
        /// display name (advance-payment invoice, delivery note, invoice, sales list, sales cost
        /// list) separate them, so pick the member by prefix, not by the rest of the name.
        /// </summary>
        [EnumDisplayNameAttribute("前受金請求書")]
        C_1ProjectSlipSaleReport,
        [EnumDisplayNameAttribute("納品書")]
        C_2ProjectSlipSaleReport,
        [EnumDisplayNameAttribute("請求書")]
        C_3ProjectSlipSaleReport,
        [EnumDisplayNameAttribute("案件売上一覧表")]
        C_8ProjectSlipSaleReport,
        [EnumDisplayNameAttribute("案件売上原価一覧表")]
        C_9ProjectSlipSaleReport,
        [EnumDisplayNameAttribute("発注書（案件）")]
        D_1PurchaseOrderReport,
        [EnumDisplayNameAttribute("材料原価書")]
        D_2MaterialCostReport,
        [EnumDisplayNameAttribute("作業原価書")]
        D_3WorkingCostReport,
        [EnumDisplayNameAttribute("その他経費書")]
        D_4OtherExpensesReport,
        /// <summary>
        /// Shares the display name 送付状 with K_1SubmissionLetterReport further down. A lookup by
        /// display text cannot tell these two apart.
        /// </summary>
        [EnumDisplayNameAttribute("送付状")]
        E_1SubmissionLetterReport,
        /// <summary>
        /// Holds value 16. The appended E_2SubmissionBillReport ends up at 83 rather than here: put
        /// directly after this line, it would take 17, and F_1TotalBillingSlipStandardReport and
        /// everything after it would each move up by one.
        /// </summary>
        [EnumDisplayNameAttribute("案件原価書")]
        E_2ProjectReportCost,
        [EnumDisplayNameAttribute("合計請求書")]
        F_1TotalBillingSlipStandardReport,
        [EnumDisplayNameAttribute("合計請求書（詳細）")]
        F_2TotalBillingSlipDetailReport,
        [EnumDisplayNameAttribute("請求一覧表")]
        F_3BillingListReport,
        [EnumDisplayNameAttribute("回収予定表")]
        F_4PCollectionProgramReport,
        [EnumDisplayNameAttribute("入金一覧表")]
        G_2PaymentListReport,
        [EnumDisplayNameAttribute("入金チェックリスト")]
        G_3PaymentCheckListReport,
        [EnumDisplayNameAttribute("入金割振表")]
        G_4FrontAllocationPaymentReport,
        /// <summary>
        /// Ends with the same name as G_4FrontAllocationPaymentReport, but its display name is the
        /// accounts-receivable management table. The display name, not the name suffix, says which
        /// report it is.
        /// </summary>
        [EnumDisplayNameAttribute("売掛管理表")]
        H_1FrontAllocationPaymentReport,
        [EnumDisplayNameAttribute("売掛明細管理表")]
        H_2AccountsReceivableItemManagementReport,
        [EnumDisplayNameAttribute("発注書（購買）")]
        I_1PurchaseOrderReport,
        [EnumDisplayNameAttribute("作業指示書（購買）")]
        I_2WorkingDirectionsReport,
        [EnumDisplayNameAttribute("発注チェックリスト")]
        I_3OrderCheckListReport,
        [EnumDisplayNameAttribute("発注一覧表")]
        I_4OrderListReport,
        [EnumDisplayNameAttribute("仕入チェックリスト")]
        J_1PurchaseCheckListReport,
        [EnumDisplayNameAttribute("仕入書")]
        J_2PurchaseReport,
        [EnumDisplayNameAttribute("仕入一覧表")]
        J_3PurchaseListReport,
        [EnumDisplayNameAttribute("送付状")]
        K_1SubmissionLetterReport,
        [EnumDisplayNameAttribute("支払通知書")]
        L_1TotalPaymentFormStandardReport,
        [EnumDisplayNameAttribute("支払通知書（詳細）")]
        L_2TotalPaymentFormDetailReport,
        [EnumDisplayNameAttribute("支払一覧表")]
        L_3PaymentListReport,
        [EnumDisplayNameAttribute("支払予定表")]
        L_4PaymentProgramReport,
        [EnumDisplayNameAttribute("出金一覧表")]
        M_2WithdrawalListReport,
        [EnumDisplayNameAttribute("出金チェックリスト")]
        M_3WithdrawalCheckListReport,
        [EnumDisplayNameAttribute("買掛管理表")]
        N_1AccountsPayableManagementReport,
        [EnumDisplayNameAttribute("買掛明細管理表")]
        N_2AccountsPayableBalanceAggregateReport,
        [EnumDisplayNameAttribute("物件台帳")]
        O_1PropertyLedgerReport,
        [EnumDisplayNameAttribute("物件状況一覧")]
        O_2PropertyStatusListReport,
        [EnumDisplayNameAttribute("物件状況表")]
        O_3PropertyStatusReport,
        [EnumDisplayNameAttribute("スケジュールリスト")]
        P_1ScheduleListReport,
        [EnumDisplayNameAttribute("案件受注原価と案件売上原価の比較（案件別）")]
        Q_1ProjectOrderCostWithProjectCostOfSalesComparisonProjectAnotherReport,
        [EnumDisplayNameAttribute("案件受注原価と案件売上原価の比較（管理番号別）")]
        Q_2ProjectOrderCostWithProjectCostOfSalesComparisonManagementNoAnotherReport,
        [EnumDisplayNameAttribute("案件受注原価と案件売上原価の比較（物件別）")]
        Q_3ProjectOrderCostWithProjectCostOfSalesComparisonPropertyAnotherReport,
        [EnumDisplayNameAttribute("案件原価と購買原価の比較（案件別）")]
        Q_4ProjectCostWithPurchasingCostComparisonProjectAnotherReport,
        [EnumDisplayNameAttribute("案件原価と購買原価の比較（管理番号別）")]
        Q_5ProjectCostWithPurchasingCostComparisonManagementNoAnotherReport,
        [EnumDisplayNameAttribute("案件原価と購買原価の比較（物件別）")]
        Q_6ProjectCostWithPurchasingCostComparisonPropertyAnotherReport,
        [EnumDisplayNameAttribute("売上集計表")]
        R_1SalesAggregateReport,
        [EnumDisplayNameAttribute("売上原価集計表")]
        R_2SalesCostAggregateReport,
        [EnumDisplayNameAttribute("売上推移レポート")]
        R_3SalesTrendReport,
        /// <summary>
        /// R_4, R_5 and R_6 share their display names with T_3, T_4 and T_5 in the purchase group.
        /// Each pair differs only by member value and prefix.
        /// </summary>
        [EnumDisplayNameAttribute("ステータス別集計表")]
        R_4AggregateTableByStatusReport,
        [EnumDisplayNameAttribute("クロス別集計表")]
        R_5CrossTabulationReport,
        [EnumDisplayNameAttribute("項目別集計表")]
        R_6AggregateTableByItemsReport,
        [EnumDisplayNameAttribute("月別売上計画対実績")]
        R_7MonthlySalesPlanningPairAchievementReport,
        [EnumDisplayNameAttribute("売上分析表")]
        R_8SalesAnalysisReport,
        [EnumDisplayNameAttribute("売上管理表（得意先別）")]
        R_9SalesManagementTableCustomerAnotherReport,
        [EnumDisplayNameAttribute("売上管理表（案件別）")]
        R_10SalesManagementTableProjectAnotherReport,
        [EnumDisplayNameAttribute("得意先別案件別案件原価チェックリスト（品種区分別グラフ）")]
        S_1CustomerAnotherProjectAnotherProjectCostCheckListReport,
        [EnumDisplayNameAttribute("仕入先別購買別実績原価チェックリスト（品種区分別グラフ）")]
        S_2SupplierAnotherPurchasingAnotherAchievementCostCheckListReport,
        [EnumDisplayNameAttribute("仕入集計表")]
        T_1PurchaseAggregateReport,
        [EnumDisplayNameAttribute("仕入推移レポート")]
        T_2PurchaseTransitiveReport,
        [EnumDisplayNameAttribute("ステータス別集計表")]
        T_3AggregateTableByStatusReport,
        /// <summary>
        /// Its name differs from R_5CrossTabulationReport, yet both show クロス別集計表. So the display
        /// text gives no clue which of the two was chosen.
        /// </summary>
        [EnumDisplayNameAttribute("クロス別集計表")]
        T_4AggregateTableByClothReport,
        [EnumDisplayNameAttribute("項目別集計表")]
        T_5AggregateTableByItemsReport,
        [EnumDisplayNameAttribute("仕入管理表")]
        T_6PurchaseManagementReport,
        [EnumDisplayNameAttribute("売上・仕入日報（得意先・自社担当）")]
        U_1SalesStockingDailyReportCustomerReport,
        [EnumDisplayNameAttribute("売上・仕入月報（得意先・自社担当）")]
        U_2SalesStockingMonthlyReportCustomerReport,
        [EnumDisplayNameAttribute("得意先元帳")]
        V_1CustomerLedgerReport,
        [EnumDisplayNameAttribute("工事台帳")]
        V_2ConstructionLedgerReport,
        [EnumDisplayNameAttribute("案件台帳（詳細）")]
        V_3ProjectLedgerDetailReport,
        [EnumDisplayNameAttribute("顧客台帳")]
        V_5CustomerLedgerReport,
        [EnumDisplayNameAttribute("仕入先元帳")]
        V_6SupplierLedgerReport,
        [EnumDisplayNameAttribute("自社担当者一覧")]
        W_1OwnCompanyStaffListReport,
        [EnumDisplayNameAttribute("商品一覧")]
        W_2LineupReport,
        [EnumDisplayNameAttribute("ＤＭラベル")]
        X_1DMLabelReport,
        [EnumDisplayNameAttribute("顧客住所録")]
        X_2CustomerAddressBookReport,
        [EnumDisplayNameAttribute("取引先一覧")]
        X_3ClientListReport,
        /// <summary>
        /// Shares 取引先一覧 with X_3ClientListReport. At value 82, this is the last member in prefix
        /// order; the member below sits after it only to keep the values above unchanged.
        /// </summary>
        [EnumDisplayNameAttribute("取引先一覧")]
        Y_2_1_1SupplierListReport,
        /// <summary>
        /// Appended at the end so the numbers of the members above do not move.
        /// </summary>
        [EnumDisplayNameAttribute("請求書送付状")]
        E_2SubmissionBillReport,
    }
}
