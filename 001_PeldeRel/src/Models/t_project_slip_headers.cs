/*
 * Holds the header values of one project slip as a change-notifying model. Each value sits in a
 * private field behind a property whose setter returns early when the new value equals the old
 * one; otherwise it stores the value and calls RaisePropertyChanged with the property's own name.
 * Some setters also set IsChangedHeader to true, while the rest change values without touching
 * that flag. Several setters keep another value in step: the two tax amounts recompute a combined
 * tax, the billing closing date recomputes a later date, and the supplier, prefecture and
 * bank-account selections copy a name, id or key into a plain property. Two read-only properties
 * report whichever print time is later, and Clone returns a memberwise copy.
 */
using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// 案件伝票ヘッダクラス
    /// </summary>
    public class t_project_slip_headers : slip_headers
    {
        #region 変数定義

        /// <summary>ID</summary>
        private int? _id;

        /// <summary>取引条件</summary>
        private int? _m_contract_id;

        /// <summary>案件基本ID</summary>
        private int? _t_project_base_id;

        /// <summary>仕入基本ID</summary>
        private int? _t_purchase_base_id;

        /// <summary>伝票No</summary>
        private string _slip_no;

        /// <summary>タブ情報</summary>
        private int? _tab_id;

        /// <summary>伝票日付</summary>
        private DateTime? _slip_date;

        /// <summary>取引条件</summary>
        private string _trading_condition;

        /// <summary>摘要</summary>
        private string _summary;

        /// <summary>原価小計</summary>
        private decimal? _total_amount_cost;

        /// <summary>原価消費税</summary>
        private decimal? _tax_amount_cost;

        /// <summary>原価合計金額</summary>
        private decimal? _total_amount_tax_included_cost;

        /// <summary>原価値引額</summary>
        private decimal? _discount_amount_cost;

        /// <summary>標準小計</summary>
        private decimal? _total_amount;

        /// <summary>標準内非課税</summary>
        private decimal? _total_amount_exempt;

        /// <summary>標準値引額非課</summary>
        private decimal? _discount_amount_exempt;

        /// <summary>標準内非軽小計</summary>
        private decimal? _total_amount_no_reduction;

        /// <summary>標準内非軽合計</summary>
        private decimal? _total_amount_tax_included_no_reduction;

        /// <summary>標準値引額非軽</summary>
        private decimal? _discount_amount_no_reduction;

        /// <summary>標準内軽減対象小計</summary>
        private decimal? _total_amount_reduction;

        /// <summary>標準内軽減対象合計</summary>
        private decimal? _total_amount_tax_included_reduction;

        /// <summary>標準値引額軽</summary>
        private decimal? _discount_amount_reduction;

        /// <summary>標準消費税</summary>
        private decimal? _tax_amount;

        /// <summary>標準軽消費税</summary>
        private decimal? _reduction_tax_amount;

        /// <summary>標準合計消費税</summary>
        private decimal? _disp_purchase_tax_amount;

        /// <summary>標準合計金額</summary>
        private decimal? _total_amount_tax_included;

        /// <summary>標準値引額</summary>
        private decimal? _discount_amount;

        /// <summary>粗利率</summary>
        private decimal? _project_gross_profit_rate;

        /// <summary>粗利金額</summary>
        private decimal? _project_gross_profit_amount;

        /// <summary>平均人件費給与金額</summary>
        private decimal? _average_labor_cost_amount;

        /// <summary>平均人件費給与率</summary>
        private decimal? _average_labor_cost_rate;

        /// <summary>平均人件費給与日価格</summary>
        private decimal? _average_daily_price;

        /// <summary>社保負担金率</summary>
        private decimal? _social_insurance_charge_rate;

        /// <summary>法定福利費金額</summary>
        private decimal? _legal_welfare_expenses_amount;

        /// <summary>原価科目A</summary>
        private decimal? _cost_tab_1;

        /// <summary>原価科目B</summary>
        private decimal? _cost_tab_2;

        /// <summary>原価科目C</summary>
        private decimal? _cost_tab_3;

        /// <summary>原価科目D</summary>
        private decimal? _cost_total_amount;

        /// <summary>粗利計算区分</summary>
        private byte? _gross_profit_calc_kubun;

        /// <summary>振込先情報</summary>
        private int? _billing_transfer_target_information;

        /// <summary>送付先_郵便番号</summary>
        private string _d_postal_code;

        /// <summary>送付先_都道府県ID</summary>
        private int? _d_m_prefecture_id;

        /// <summary>送付先_住所1</summary>
        private string _d_address_1;

        /// <summary>送付先_住所2</summary>
        private string _d_address_2;

        /// <summary>送付先_対象ID</summary>
        private int? _d_target_id;

        /// <summary>送付先_対象区分</summary>
        private byte? _d_target_type;

        /// <summary>送付先_対象表示</summary>
        private string _dTargetDisp;

        /// <summary>ロックフラグ</summary>
        private int? _lock_flag;

        /// <summary>入金完了フラグ</summary>
        private byte _payment_complete_flag;

        /// <summary>請求締め対象年月</summary>
        private DateTime? _billing_closing_target_date;

        /// <summary>入金締め対象年月</summary>
        private DateTime? _payment_closing_target_date;

        /// <summary>見積書発行状態</summary>
        private byte? _estimate_issue_flag;

        /// <summary>見積書発行日</summary>
        private DateTime? _estimate_issue_date;

        /// <summary>販売請求書発行状態</summary>
        private byte? _sale_issue_flag;

        /// <summary>販売請求書発行日</summary>
        private DateTime? _sale_issue_date;

        /// <summary>発注書発行状態</summary>
        private int? _order_form_issuing_flag;

        /// <summary>発注書発行日</summary>
        private DateTime? _order_form_issuing_date;

        /// <summary>更新社員ID</summary>
        private int? _updated_user;

        /// <summary>使用帳票名</summary>
        private string _templateName;

        /// <summary>テンプレートID</summary>
        private int? _templateId;

        /// <summary>動的明細行の行数</summary>
        private int _maxDetailRowNumber;

        /// <summary>金額、消費税欄縦幅調整</summary>
        private int _borderHeight;

        /// <summary>伝票縦幅(共通)</summary>
        private int _slipHeight;

        /// <summary>税区分</summary>
        private int? _m_tax_id;

        /// <summary>税率</summary>
        private decimal? _tax_rate;
        // 送付先情報
        /// <summary>支払先マスタ</summary>
        private m_suppliers _d_m_suppliers;

        /// <summary>送付先_送付先名</summary>
        private string _d_supplier_name;
 
        /// <summary>都道府県マスタ</summary>
        private m_prefectures _selectedPrefectures;

        /// <summary>選択中銀行名称キー</summary>
        private KeyValuePair<int, string> _selectedBankAccount;

        /// <summary>納品書見積書コード</summary>
        private string _delivery_slip_code;
        
        /// <summary>印刷日時_請求書</summary>
        private DateTime? _print_time;

        /// <summary>印刷日時_納品書</summary>
        private DateTime? _print_time_delivery;
        
        /// <summary>標準小計</summary>
        private decimal? _standard_total_amount;
        /// <summary>軽減小計</summary>
        private decimal? _reduction_total_amount;
        /// <summary>標準消費税</summary>
        private decimal? _standard_tax_amount;

        /// <summary>
        /// 工期
        /// </summary>
        private DateTime _desired_delivery_date;
        /// <summary>
        /// 備考
        /// </summary>
        private string _deadline_free_text;

        #endregion

        #region プロパティ

        /// <summary>
        /// ID
        /// </summary>
        public int? id
        {
            get
            {
                return _id;
            }
            // This is a lifted nullable comparison, so null equals null. Assigning null to an id
            // that is already null returns before any notification, while null against 5 compares
            // unequal and goes on to store the value.
            set
            {
                if (_id == value)
                {
                    return;
                }
                _id = value;
                // The string passed is this property's own name, and every setter in the class
                // follows that pattern. A renamed property needs its string renamed as well, or
                // the two fall out of step.
                this.RaisePropertyChanged("id");
            }
        }

        /// <summary>
        /// 取引形態ID
        /// </summary>
        public int? m_contract_id
        {
            get
            {
                return _m_contract_id;
            }
            // Assigning the same key twice has no effect the second time, so repeated writes of
            // one key raise at most one notification.
            set
            {
                if (_m_contract_id == value)
                {
                    return;
                }
                _m_contract_id = value;
                // Unlike trading_condition, slip_date and summary, changing this id leaves
                // IsChangedHeader untouched.
                this.RaisePropertyChanged("m_contract_id");
            }
        }

        /// <summary>
        /// 案件基本ID
        /// </summary>
        public int? t_project_base_id
        {
            get
            {
                return _t_project_base_id;
            }
            set
            {
                if (_t_project_base_id == value)
                {
                    return;
                }
                // The value is stored as given. There is no check that the id exists or is
                // positive, and null is accepted.
                _t_project_base_id = value;
                this.RaisePropertyChanged("t_project_base_id");
            }
        }

        /// <summary>
        /// 仕入基本ID
        /// </summary>
        public int? t_purchase_base_id
        {
            get
            {
                return _t_purchase_base_id;
            }
            set
            {
                // This id is independent of t_project_base_id. Both can hold values at once, and
                // nothing here clears one when the other is set.
                if (_t_purchase_base_id == value)
                {
                    return;
                }
                _t_purchase_base_id = value;
                this.RaisePropertyChanged("t_purchase_base_id");
            }
        }

        /// <summary>
        /// 伝票No
        /// </summary>
        public string slip_no
        {
            get
            {
                return _slip_no;
            }
            set
            {
                // String == compares text, not references, so a new string with the same
                // characters returns early. Null and an empty string count as different values, so
                // moving between them notifies.
                if (_slip_no == value)
                {
                    return;
                }
                _slip_no = value;
                this.RaisePropertyChanged("slip_no");
            }
        }

        /// <summary>
        /// タブ情報
        /// </summary>
        public int? tab_id
        {
            get
            {
                return _tab_id;
            }
            set
            {
                // A tab id of 0 differs from null, so the first assignment of 0 to a new instance
                // counts as a change and notifies.
                if (_tab_id == value)
                {
                    return;
                }
                _tab_id = value;
                this.RaisePropertyChanged("tab_id");
            }
        }

        /// <summary>
        /// 伝票日付
        /// </summary>
        public DateTime? slip_date
        {
            get
            {
                return _slip_date;
            }
            // DateTime comparison includes the time of day, so the same calendar day with a
            // different time counts as a change and marks the header below.
            set
            {
                if (_slip_date == value)
                {
                    return;
                }
                _slip_date = value;
                // The flag is set only on a real change, because the equality check above has
                // already returned otherwise. Nothing in this class ever sets it back to false.
                this.IsChangedHeader = true;
                this.RaisePropertyChanged("slip_date");
            }
        }

        /// <summary>
        /// 取引条件
        /// </summary>
        public string trading_condition
        {
            get
            {
                return _trading_condition;
            }
            set
            {
                if (_trading_condition == value)
                {
                    return;
                }
                _trading_condition = value;
                // The flag is assigned before the notification is raised, so anything reacting to
                // the trading_condition notification already finds IsChangedHeader true.
                this.IsChangedHeader = true;
                this.RaisePropertyChanged("trading_condition");
            }
        }

        /// <summary>
        /// 件名
        /// </summary>
        public string summary
        {
            get
            {
                return _summary;
            }
            set
            {
                if (_summary == value)
                {
                    return;
                }
                _summary = value;
                // Clearing the text to null or an empty string also sets the flag, as long as the
                // old text was different.
                this.IsChangedHeader = true;
                this.RaisePropertyChanged("summary");
            }
        }

        /// <summary>
        /// 原価小計
        /// </summary>
        public decimal? total_amount_cost
        {
            get
            {
                return _total_amount_cost;
            }
            set
            {
                if (_total_amount_cost == value)
                {
                    return;
                }
                // The cost subtotal is stored as given. This class neither adds tax_amount_cost to
                // it nor derives total_amount_tax_included_cost, so any agreement among the three
                // cost figures comes from the caller.
                _total_amount_cost = value;
                this.RaisePropertyChanged("total_amount_cost");
            }
        }

        /// <summary>
        /// 原価消費税
        /// </summary>
        public decimal? tax_amount_cost
        {
            get
            {
                return _tax_amount_cost;
            }
            set
            {
                if (_tax_amount_cost == value)
                {
                    return;
                }
                // Unlike tax_amount, changing the cost-side tax does not touch
                // DispPurchaseTaxAmount. That combined figure follows only the standard and
                // reduced tax amounts.
                _tax_amount_cost = value;
                this.RaisePropertyChanged("tax_amount_cost");
            }
        }

        /// <summary>
        /// 原価合計金額
        /// </summary>
        public decimal? total_amount_tax_included_cost
        {
            get
            {
                return _total_amount_tax_included_cost;
            }
            set
            {
                if (_total_amount_tax_included_cost == value)
                {
                    return;
                }
                // Decimal equality ignores scale, so 100 and 100.00 compare equal. Assigning
                // 100.00 after 100 returns early, and the stored value keeps the scale of the
                // first assignment.
                _total_amount_tax_included_cost = value;
                this.RaisePropertyChanged("total_amount_tax_included_cost");
            }
        }

        /// <summary>
        /// 原価値引額
        /// </summary>
        public decimal? discount_amount_cost
        {
            get
            {
                return _discount_amount_cost;
            }
            set
            {
                if (_discount_amount_cost == value)
                {
                    return;
                }
                // The discount is stored with whatever sign the caller gives; no sign or range
                // check is made here.
                _discount_amount_cost = value;
                this.RaisePropertyChanged("discount_amount_cost");
            }
        }

        /// <summary>
        /// 標準小計
        /// </summary>
        public decimal? total_amount
        {
            get
            {
                return _total_amount;
            }
            set
            {
                if (_total_amount == value)
                {
                    return;
                }
                // Only this notification is raised. The tax-included total and the gross-profit
                // figures are not recomputed from the subtotal in this class.
                _total_amount = value;
                this.RaisePropertyChanged("total_amount");
            }
        }

        /// <summary>
        /// 標準軽減対象外金額合計
        /// </summary>
        public decimal? total_amount_exempt
        {
            get
            {
                return _total_amount_exempt;
            }
            set
            {
                if (_total_amount_exempt == value)
                {
                    return;
                }
                // This field starts at 0 rather than null because the constructor assigns it
                // directly. A first assignment of 0 therefore returns early and raises nothing.
                _total_amount_exempt = value;
                this.RaisePropertyChanged("total_amount_exempt");
            }
        }

        /// <summary>
        /// 標準軽減対象外値引額
        /// </summary>
        public decimal? discount_amount_exempt
        {
            get
            {
                return _discount_amount_exempt;
            }
            set
            {
                if (_discount_amount_exempt == value)
                {
                    return;
                }
                _discount_amount_exempt = value;
                this.RaisePropertyChanged("discount_amount_exempt");
            }
        }

        /// <summary>
        /// 標準軽減対象外小計
        /// </summary>
        public decimal? total_amount_no_reduction
        {
            get
            {
                return _total_amount_no_reduction;
            }
            set
            {
                if (_total_amount_no_reduction == value)
                {
                    return;
                }
                // The non-reduced and reduced-rate groups each hold a subtotal, a tax-included
                // total and a discount. None of these six values is derived from another inside
                // this class.
                _total_amount_no_reduction = value;
                this.RaisePropertyChanged("total_amount_no_reduction");
            }
        }

        /// <summary>
        /// 標準軽減対象外合計金額
        /// </summary>
        public decimal? total_amount_tax_included_no_reduction
        {
            get
            {
                return _total_amount_tax_included_no_reduction;
            }
            set
            {
                if (_total_amount_tax_included_no_reduction == value)
                {
                    return;
                }
                _total_amount_tax_included_no_reduction = value;
                this.RaisePropertyChanged("total_amount_tax_included_no_reduction");
            }
        }

        /// <summary>
        /// 標準軽減対象外値引額
        /// </summary>
        public decimal? discount_amount_no_reduction
        {
            get
            {
                return _discount_amount_no_reduction;
            }
            set
            {
                if (_discount_amount_no_reduction == value)
                {
                    return;
                }
                _discount_amount_no_reduction = value;
                this.RaisePropertyChanged("discount_amount_no_reduction");
            }
        }

        /// <summary>
        /// 標準軽減税率対象金額
        /// </summary>
        public decimal? total_amount_reduction
        {
            get
            {
                return _total_amount_reduction;
            }
            set
            {
                if (_total_amount_reduction == value)
                {
                    return;
                }
                _total_amount_reduction = value;
                this.RaisePropertyChanged("total_amount_reduction");
            }
        }

        /// <summary>
        /// 標準軽減税率対象合計金額
        /// </summary>
        public decimal? total_amount_tax_included_reduction
        {
            get
            {
                return _total_amount_tax_included_reduction;
            }
            set
            {
                if (_total_amount_tax_included_reduction == value)
                {
                    return;
                }
                _total_amount_tax_included_reduction = value;
                this.RaisePropertyChanged("total_amount_tax_included_reduction");
            }
        }

        /// <summary>
        /// 標準軽減税率値引額
        /// </summary>
        public decimal? discount_amount_reduction
        {
            get
            {
                return _discount_amount_reduction;
            }
            set
            {
                if (_discount_amount_reduction == value)
                {
                    return;
                }
                _discount_amount_reduction = value;
                this.RaisePropertyChanged("discount_amount_reduction");
            }
        }

        /// <summary>
        /// 標準消費税
        /// </summary>
        public decimal? tax_amount
        {
            get
            {
                return _tax_amount;
            }
            set
            {
                // Returning early on an unchanged value also skips the recompute below. A
                // DispPurchaseTaxAmount written directly therefore stays as written until one of
                // the two tax amounts actually changes.
                if (_tax_amount == value)
                {
                    return;
                }
                _tax_amount = value;
                // The combined tax is recomputed with a missing side counted as 0. For example,
                // tax_amount 800 with reduction_tax_amount null gives 800, and setting
                // reduction_tax_amount to 80 afterwards gives 880. The total is assigned before
                // this property's own notification, so DispPurchaseTaxAmount is announced first.
                this.DispPurchaseTaxAmount = (_tax_amount ?? 0) + (_reduction_tax_amount ?? 0);
                this.RaisePropertyChanged("tax_amount");
            }
        }

        /// <summary>
        /// 標準軽消費税
        /// </summary>
        public decimal? reduction_tax_amount
        {
            get
            {
                return _reduction_tax_amount;
            }
            set
            {
                // This setter uses an inverted condition instead of an early return, but it
                // behaves the same way: an equal value skips both the recompute and the
                // notification.
                if (_reduction_tax_amount != value)
                {
                    _reduction_tax_amount = value;
                    // This is the same sum as in tax_amount, so whichever of the two is set last,
                    // the combined value reflects both current fields. When both are null the
                    // result is 0, not null.
                    this.DispPurchaseTaxAmount = (_tax_amount ?? 0) + (_reduction_tax_amount ?? 0);
                    this.RaisePropertyChanged("reduction_tax_amount");
                }
            }
        }

        /// <summary>
        /// 標準合計消費税
        /// </summary>
        public decimal? DispPurchaseTaxAmount
        {
            get
            {
                return _disp_purchase_tax_amount;
            }
            // This setter has no equality guard, so every assignment raises a notification. That
            // includes a recomputed sum equal to the old one, as when tax_amount moves from null
            // to 0 and the total stays the same.
            set
            {
                // A caller may write this value directly, but the next real change to tax_amount
                // or reduction_tax_amount replaces it with their sum.
                this._disp_purchase_tax_amount = value;
                this.RaisePropertyChanged("DispPurchaseTaxAmount");
            }
        }

        /// <summary>
        /// 標準合計金額
        /// </summary>
        public decimal? total_amount_tax_included
        {
            get
            {
                return _total_amount_tax_included;
            }
            set
            {
                if (_total_amount_tax_included == value)
                {
                    return;
                }
                // The tax-included total is not recomputed from total_amount and the tax figures;
                // it holds whatever was last assigned.
                _total_amount_tax_included = value;
                this.RaisePropertyChanged("total_amount_tax_included");
            }
        }

        /// <summary>
        /// 標準値引額
        /// </summary>
        public decimal? discount_amount
        {
            get
            {
                return _discount_amount;
            }
            set
            {
                if (_discount_amount == value)
                {
                    return;
                }
                _discount_amount = value;
                this.RaisePropertyChanged("discount_amount");
            }
        }

        /// <summary>
        /// 粗利率
        /// </summary>
        public decimal? project_gross_profit_rate
        {
            get
            {
                return _project_gross_profit_rate;
            }
            set
            {
                if (_project_gross_profit_rate == value)
                {
                    return;
                }
                // The rate and the amount below are stored independently. Setting one does not
                // recompute the other, and this class does not fix whether the rate is a fraction
                // or a percentage.
                _project_gross_profit_rate = value;
                this.RaisePropertyChanged("project_gross_profit_rate");
            }
        }

        /// <summary>
        /// 粗利金額
        /// </summary>
        public decimal? project_gross_profit_amount
        {
            get
            {
                return _project_gross_profit_amount;
            }
            set
            {
                if (_project_gross_profit_amount == value)
                {
                    return;
                }
                _project_gross_profit_amount = value;
                this.RaisePropertyChanged("project_gross_profit_amount");
            }
        }

        /// <summary>
        /// 平均人件費給与金額
        /// </summary>
        public decimal? average_labor_cost_amount
        {
            get
            {
                return _average_labor_cost_amount;
            }
            set
            {
                if (_average_labor_cost_amount == value)
                {
                    return;
                }
                // Unlike the rate, daily price and social insurance rate that follow, the amount
                // setter leaves IsChangedHeader alone.
                _average_labor_cost_amount = value;
                this.RaisePropertyChanged("average_labor_cost_amount");
            }
        }

        /// <summary>
        /// 平均人件費給与率
        /// </summary>
        public decimal? average_labor_cost_rate
        {
            get
            {
                return _average_labor_cost_rate;
            }
            set
            {
                if (_average_labor_cost_rate == value)
                {
                    return;
                }
                _average_labor_cost_rate = value;
                // Of the labor-cost figures, only this rate, average_daily_price and
                // social_insurance_charge_rate set the header-changed flag.
                this.IsChangedHeader = true;
                this.RaisePropertyChanged("average_labor_cost_rate");
            }
        }

        /// <summary>
        /// 平均人件費給与日価格
        /// </summary>
        public decimal? average_daily_price
        {
            get
            {
                return _average_daily_price;
            }
            set
            {
                if (_average_daily_price == value)
                {
                    return;
                }
                _average_daily_price = value;
                // A daily price of 0 and null are distinct values, so moving between them notifies
                // and also sets the flag.
                this.IsChangedHeader = true;
                this.RaisePropertyChanged("average_daily_price");
            }
        }

        /// <summary>
        /// 社保負担金率
        /// </summary>
        public decimal? social_insurance_charge_rate
        {
            get
            {
                return _social_insurance_charge_rate;
            }
            set
            {
                if (_social_insurance_charge_rate == value)
                {
                    return;
                }
                _social_insurance_charge_rate = value;
                this.IsChangedHeader = true;
                this.RaisePropertyChanged("social_insurance_charge_rate");
            }
        }

        /// <summary>
        /// 法定福利費金額
        /// </summary>
        public decimal? legal_welfare_expenses_amount
        {
            get
            {
                return _legal_welfare_expenses_amount;
            }
            set
            {
                if (_legal_welfare_expenses_amount == value)
                {
                    return;
                }
                // This amount is not recomputed here when social_insurance_charge_rate or the
                // labor-cost figures change.
                _legal_welfare_expenses_amount = value;
                this.RaisePropertyChanged("legal_welfare_expenses_amount");
            }
        }

        /// <summary>
        /// 原価科目A
        /// </summary>
        public decimal? cost_tab_1
        {
            get
            {
                return _cost_tab_1;
            }
            set
            {
                if (_cost_tab_1 == value)
                {
                    return;
                }
                // The three cost tab figures and cost_total_amount are independent fields. Within
                // this class, cost_total_amount is not the sum of the others, and no tab setter
                // updates it.
                _cost_tab_1 = value;
                this.RaisePropertyChanged("cost_tab_1");
            }
        }

        /// <summary>
        /// 原価科目B
        /// </summary>
        public decimal? cost_tab_2
        {
            get
            {
                return _cost_tab_2;
            }
            set
            {
                if (_cost_tab_2 == value)
                {
                    return;
                }
                _cost_tab_2 = value;
                this.RaisePropertyChanged("cost_tab_2");
            }
        }

        /// <summary>
        /// 原価科目C
        /// </summary>
        public decimal? cost_tab_3
        {
            get
            {
                return _cost_tab_3;
            }
            set
            {
                if (_cost_tab_3 == value)
                {
                    return;
                }
                _cost_tab_3 = value;
                this.RaisePropertyChanged("cost_tab_3");
            }
        }

        /// <summary>
        /// 原価科目D
        /// </summary>
        public decimal? cost_total_amount
        {
            get
            {
                return _cost_total_amount;
            }
            set
            {
                if (_cost_total_amount == value)
                {
                    return;
                }
                _cost_total_amount = value;
                this.RaisePropertyChanged("cost_total_amount");
            }
        }

        /// <summary>
        /// 粗利計算区分
        /// </summary>
        public byte? gross_profit_calc_kubun
        {
            get
            {
                return _gross_profit_calc_kubun;
            }
            set
            {
                if (_gross_profit_calc_kubun == value)
                {
                    return;
                }
                // A byte? holds 0 to 255 or null. This class only stores and announces the value
                // and gives no meaning to any particular number.
                _gross_profit_calc_kubun = value;
                this.RaisePropertyChanged("gross_profit_calc_kubun");
            }
        }

        /// <summary>
        /// 振込先情報
        /// </summary>
        public int? billing_transfer_target_information
        {
            get
            {
                return _billing_transfer_target_information;
            }
            set
            {
                if (_billing_transfer_target_information == value)
                {
                    return;
                }
                // SelectedBankAccount also writes this property with the selected key. A direct
                // write here does not update SelectedBankAccount, so the two can disagree when
                // this is set on its own.
                _billing_transfer_target_information = value;
                this.RaisePropertyChanged("billing_transfer_target_information");
            }
        }

        /// <summary>
        /// 送付先郵便番号
        /// </summary>
        public string d_postal_code
        {
            get
            {
                return _d_postal_code;
            }
            set
            {
                if (_d_postal_code == value)
                {
                    return;
                }
                // The postal code is kept as entered, with no format check or trimming. Text that
                // differs only in spacing therefore counts as a change.
                _d_postal_code = value;
                this.RaisePropertyChanged("d_postal_code");
            }
        }

        /// <summary>
        /// 送付先住所県ID
        /// </summary>
        public int? d_m_prefecture_id
        {
            get
            {
                return _d_m_prefecture_id;
            }
            set
            {
                if (_d_m_prefecture_id == value)
                {
                    return;
                }
                // SelectedPrefectures writes this id when a non-null prefecture is chosen. Setting
                // the id directly leaves SelectedPrefectures as it was.
                _d_m_prefecture_id = value;
                this.RaisePropertyChanged("d_m_prefecture_id");
            }
        }

        /// <summary>
        /// 送付先住所1
        /// </summary>
        public string d_address_1
        {
            get
            {
                return _d_address_1;
            }
            set
            {
                if (_d_address_1 == value)
                {
                    return;
                }
                // The two address lines are independent strings. Neither setter touches the other
                // line, the postal code or the prefecture id, and none of these four marks the
                // header changed.
                _d_address_1 = value;
                this.RaisePropertyChanged("d_address_1");
            }
        }

        /// <summary>
        /// 送付先住所2
        /// </summary>
        public string d_address_2
        {
            get
            {
                return _d_address_2;
            }
            set
            {
                if (_d_address_2 == value)
                {
                    return;
                }
                _d_address_2 = value;
                this.RaisePropertyChanged("d_address_2");
            }
        }

        /// <summary>
        /// 送付先対象ID
        /// </summary>
        public int? d_target_id
        {
            get
            {
                return _d_target_id;
            }
            set
            {
                if (_d_target_id == value)
                {
                    return;
                }
                _d_target_id = value;
                // The delivery target id and type both set the header-changed flag, while the
                // address, postal code and prefecture fields above do not.
                this.IsChangedHeader = true;
                this.RaisePropertyChanged("d_target_id");
            }
        }

        /// <summary>
        /// 送付先対象区分
        /// </summary>
        public byte? d_target_type
        {
            get
            {
                return _d_target_type;
            }
            set
            {
                if (_d_target_type == value)
                {
                    return;
                }
                _d_target_type = value;
                // Setting id and type one after the other sets the flag twice and raises two
                // separate notifications. The pair is not checked against each other.
                this.IsChangedHeader = true;
                this.RaisePropertyChanged("d_target_type");
            }
        }

        /// <summary>
        /// 送付先先対象表示
        /// </summary>
        public string DTargetDisp
        {
            get
            {
                return _dTargetDisp;
            }
            set
            {
                if (_dTargetDisp == value)
                {
                    return;
                }
                // The display text is kept separately from d_target_id and d_target_type and is
                // not rebuilt when either of them changes.
                _dTargetDisp = value;
                this.RaisePropertyChanged("DTargetDisp");
            }
        }

        /// <summary>
        /// ロックフラグ
        /// </summary>
        public int? lock_flag
        {
            get
            {
                return _lock_flag;
            }
            set
            {
                if (_lock_flag == value)
                {
                    return;
                }
                // As an int?, null, 0 and other values are all distinct. Nothing in this class
                // stops other setters from running while the flag holds a value.
                _lock_flag = value;
                this.RaisePropertyChanged("lock_flag");
            }
        }

        /// <summary>
        /// 入金完了フラグ
        /// </summary>
        public byte payment_complete_flag
        {
            get
            {
                return _payment_complete_flag;
            }
            set
            {
                // This is a non-nullable byte, so a new instance reads 0 until assigned, and
                // assigning 0 to a fresh instance raises nothing.
                if (_payment_complete_flag != value)
                {
                    _payment_complete_flag = value;
                    this.RaisePropertyChanged("payment_complete_flag");
                }
            }
        }

        /// <summary>
        /// 請求締め対象年月
        /// </summary>
        public DateTime? billing_closing_target_date
        {
            get
            {
                return _billing_closing_target_date;
            }
            set
            {
                // The later date is recomputed only on a real change. It is written before this
                // property's notification, and no notification is raised for the derived date
                // itself.
                if (_billing_closing_target_date != value)
                {
                    _billing_closing_target_date = value;
                    if (_billing_closing_target_date.HasValue)
                    {
                        // This tests whether the value is exactly midnight on the last day of its
                        // month. A plain AddMonths(3) on the 30th of April would give the 30th of
                        // July, not its last day, which is why this branch exists. A month-end
                        // value with a time of day other than midnight does not match and takes
                        // the plain branch.
                        if (_billing_closing_target_date == new DateTime(_billing_closing_target_date.Value.Year, _billing_closing_target_date.Value.Month, DateTime.DaysInMonth(_billing_closing_target_date.Value.Year, _billing_closing_target_date.Value.Month)))
                        {
                            // For a month-end value, this moves to the first of the month, adds
                            // four months and steps back one day, landing on the last day of the
                            // month three months later at midnight. For example, the 30th of
                            // November becomes 1 November, then 1 March, then the last day of
                            // February, whether that is the 28th or the 29th.
                            this.billing_closing_target_date_addMonths3 = new DateTime(_billing_closing_target_date.Value.Year, _billing_closing_target_date.Value.Month, 1).AddMonths(4).AddDays(-1);
                        }
                        else
                        {
                            // Other values add three calendar months, and AddMonths clamps to the
                            // length of the target month while keeping the time of day. For
                            // example, the 29th of November gives the 29th of February in a leap
                            // year and the 28th otherwise.
                            this.billing_closing_target_date_addMonths3 = _billing_closing_target_date.Value.AddMonths(3);
                        }
                    }
                    else
                    {
                        // Clearing the closing date clears the derived date too, so after this
                        // setter runs the derived value is null exactly when the closing date is
                        // null.
                        this.billing_closing_target_date_addMonths3 = null;
                    }
                    this.RaisePropertyChanged("billing_closing_target_date");
                }
            }
        }

        /// <summary>
        /// This is an auto-property with a public setter and no notification. Any value written
        /// here directly is replaced the next time billing_closing_target_date actually changes.
        /// </summary>
        public DateTime? billing_closing_target_date_addMonths3 { get; set; }
        /// <summary>
        /// 入金締め対象年月
        /// </summary>
        public DateTime? payment_closing_target_date
        {
            get
            {
                return _payment_closing_target_date;
            }
            set
            {
                if (_payment_closing_target_date != value)
                {
                    // Unlike billing_closing_target_date, no derived date is kept for the payment
                    // closing date; the setter only stores and announces.
                    _payment_closing_target_date = value;
                    this.RaisePropertyChanged("payment_closing_target_date");
                }
            }
        }

        /// <summary>
        /// 見積書発行状態
        /// </summary>
        public byte? estimate_issue_flag
        {
            get
            {
                return _estimate_issue_flag;
            }
            set
            {
                if (_estimate_issue_flag != value)
                {
                    // The issue flag and issue date are separate properties. Setting the flag does
                    // not stamp the date, and neither one clears the other.
                    _estimate_issue_flag = value;
                    this.RaisePropertyChanged("estimate_issue_flag");
                }
            }
        }

        /// <summary>
        /// 見積書発行日
        /// </summary>
        public DateTime? estimate_issue_date
        {
            get
            {
                return _estimate_issue_date;
            }
            set
            {
                if (_estimate_issue_date != value)
                {
                    _estimate_issue_date = value;
                    this.RaisePropertyChanged("estimate_issue_date");
                }
            }
        }

        /// <summary>
        /// 販売請求書発行状態
        /// </summary>
        public byte? sale_issue_flag
        {
            get
            {
                return _sale_issue_flag;
            }
            set
            {
                if (_sale_issue_flag != value)
                {
                    // The sale flag and sale date are just as independent as the estimate pair:
                    // each is stored and announced on its own.
                    _sale_issue_flag = value;
                    this.RaisePropertyChanged("sale_issue_flag");
                }
            }
        }

        /// <summary>
        /// 販売請求書発行日
        /// </summary>
        public DateTime? sale_issue_date
        {
            get
            {
                return _sale_issue_date;
            }
            set
            {
                if (_sale_issue_date != value)
                {
                    _sale_issue_date = value;
                    this.RaisePropertyChanged("sale_issue_date");
                }
            }
        }

        /// <summary>
        /// 発注書発行状態
        /// </summary>
        public int? order_form_issuing_flag
        {
            get
            {
                return _order_form_issuing_flag;
            }
            set
            {
                if (_order_form_issuing_flag != value)
                {
                    // This flag is an int? rather than a byte? like the other two issue flags, so
                    // values outside 0 to 255 are accepted here.
                    _order_form_issuing_flag = value;
                    this.RaisePropertyChanged("order_form_issuing_flag");
                }
            }
        }

        /// <summary>
        /// 発注書発行日
        /// </summary>
        public DateTime? order_form_issuing_date
        {
            get
            {
                return _order_form_issuing_date;
            }
            set
            {
                if (_order_form_issuing_date != value)
                {
                    _order_form_issuing_date = value;
                    this.RaisePropertyChanged("order_form_issuing_date");
                }
            }
        }

        /// <summary>
        /// 更新社員ID
        /// </summary>
        public int? updated_user
        {
            get
            {
                return _updated_user;
            }
            set
            {
                if (_updated_user == value)
                {
                    return;
                }
                // The value is stored as given; this class does not fill it in when other fields
                // change.
                _updated_user = value;
                this.RaisePropertyChanged("updated_user");
            }
        }

        /// <summary>
        /// 使用帳票名
        /// </summary>
        public string template_name
        {
            get
            {
                return _templateName;
            }
            set
            {
                // The property name template_name differs from its field _templateName, and the
                // notification string follows the property name.
                if (_templateName != value)
                {
                    _templateName = value;
                    this.RaisePropertyChanged("template_name");
                }
            }
        }

        /// <summary>
        /// テンプレートID
        /// </summary>
        public int? template_id
        {
            get
            {
                return _templateId;
            }
            set
            {
                // The id is not linked to template_name, so changing it neither looks up nor
                // updates the name.
                if (_templateId != value)
                {
                    _templateId = value;
                    this.RaisePropertyChanged("template_id");
                }
            }
        }

        /// <summary>
        /// 動的明細行の行数
        /// </summary>
        public int MaxDetailRowNumber
        {
            get
            {
                return _maxDetailRowNumber;
            }
            set
            {
                // An int defaults to 0 on a new instance. No lower or upper bound is enforced, so
                // negative row counts are stored as given.
                if (_maxDetailRowNumber != value)
                {
                    _maxDetailRowNumber = value;
                    this.RaisePropertyChanged("MaxDetailRowNumber");
                }
            }
        }

        /// <summary>
        /// 金額、消費税欄縦幅調整 値
        /// </summary>
        public int BorderHeight
        {
            get
            {
                return _borderHeight;
            }
            set
            {
                if (_borderHeight != value)
                {
                    _borderHeight = value;
                    this.RaisePropertyChanged("BorderHeight");
                }
            }
        }

        /// <summary>
        /// 伝票縦幅(共通)
        /// </summary>
        public int SlipHeight
        {
            get
            {
                return _slipHeight;
            }
            set
            {
                // BorderHeight and SlipHeight are separate integers, and neither is derived from
                // MaxDetailRowNumber in this class.
                if (_slipHeight != value)
                {
                    _slipHeight = value;
                    this.RaisePropertyChanged("SlipHeight");
                }
            }
        }

        /// <summary>
        /// 税区分
        /// </summary>
        public int? m_tax_id
        {
            get
            {
                return _m_tax_id;
            }
            set
            {
                // The constructor starts this value at 0, not null, so assigning null later counts
                // as a change and notifies.
                if (this._m_tax_id == value)
                {
                    return;
                }
                this._m_tax_id = value;
                this.RaisePropertyChanged("m_tax_id");
            }
        }

        /// <summary>
        /// 税率
        /// </summary>
        public decimal? tax_rate
        {
            get
            {
                return _tax_rate;
            }
            set
            {
                // The rate is not applied to any amount here; changing it leaves tax_amount and
                // the other totals as they were.
                if (this._tax_rate == value)
                {
                    return;
                }
                this._tax_rate = value;
                this.RaisePropertyChanged("tax_rate");
            }
        }

        /// <summary>
        /// 支払先マスタ
        /// </summary>
        public m_suppliers d_m_suppliers
        {
            get
            {
                return this._d_m_suppliers;
            }
            set
            {
                // 同じ値をセットされた場合、処理終了
                if (this._d_m_suppliers == value)
                {
                    return;
                }
                this._d_m_suppliers = value;
                // The supplier's name is copied into d_supplier_name only when the supplier is
                // non-null, so clearing the supplier to null keeps the last copied name. The
                // name's own notification, if any, is raised before the one for d_m_suppliers.
                if (this._d_m_suppliers != null)
                {
                    // The copy goes through the d_supplier_name setter, so an unchanged name
                    // raises nothing there. A name edited later is not written back to the
                    // supplier object.
                    this.d_supplier_name = this._d_m_suppliers.supplier_name;
                }
                this.RaisePropertyChanged("d_m_suppliers");
            }
        }

        /// <summary>
        /// 送付先先送付先名
        /// </summary>
        public string d_supplier_name
        {
            get
            {
                return _d_supplier_name;
            }
            set
            {
                if (_d_supplier_name == value)
                {
                    return;
                }
                _d_supplier_name = value;
                this.RaisePropertyChanged("d_supplier_name");
            }
        }

        /// <summary>
        /// 都道府県マスタ
        /// </summary>
        public m_prefectures SelectedPrefectures
        {
            get
            {
                return this._selectedPrefectures;
            }
            set
            {
                // 同じ値をセットされた場合、処理終了
                if (this._selectedPrefectures != value)
                {
                    this._selectedPrefectures = value;
                    // The prefecture's id is copied into d_m_prefecture_id, which raises its own
                    // notification when the id differs. A null selection leaves the previous id in
                    // place.
                    if (_selectedPrefectures != null)
                    {
                        this.d_m_prefecture_id = _selectedPrefectures.id;
                    }
                    this.RaisePropertyChanged("SelectedPrefectures");
                }
            }
        }

        /// <summary>
        /// 選択中銀行名称キー
        /// </summary>
        public KeyValuePair<int, string> SelectedBankAccount
        {
            get
            {
                return this._selectedBankAccount;
            }
            set
            {
                // Only the Key is compared, so a pair with the same key but different text is
                // ignored entirely and the stored text stays as it was. On a new instance the
                // stored pair is the default with Key 0, so selecting an entry whose key is 0 does
                // nothing.
                if (this._selectedBankAccount.Key == value.Key)
                {
                    return;
                }
                this._selectedBankAccount = value;
                this.IsChangedHeader = true;
                // Key is an int and the target property is an int?, so the transfer id is never
                // null after a selection. That property's notification, when its value changes,
                // comes before the one for SelectedBankAccount.
                this.billing_transfer_target_information = _selectedBankAccount.Key;
                this.RaisePropertyChanged("SelectedBankAccount");
            }
        }

        /// <summary>
        /// プロパティのクローン
        /// (MemberwiseClone()のラッピングメソッド)
        /// </summary>
        /// <returns>クローンしたインスタンス</returns>
        public new t_project_slip_headers Clone()
        {
            // MemberwiseClone copies every field, inherited ones included, as a shallow copy.
            // Values and strings are carried over, while _d_m_suppliers and _selectedPrefectures
            // still refer to the same objects as the original. Because the method is declared new
            // rather than as an override, which Clone runs depends on the static type of the
            // reference it is called through.
            return (t_project_slip_headers)this.MemberwiseClone();
        }

        /// <summary>
        /// 納品書見積書コード
        /// </summary>
        public string delivery_slip_code
        {
            get
            {
                return _delivery_slip_code;
            }
            set
            {
                if (_delivery_slip_code == value)
                {
                    return;
                }
                // The code is stored independently of slip_no, and neither setter updates the
                // other.
                _delivery_slip_code = value;
                this.RaisePropertyChanged("delivery_slip_code");
            }
        }

        /// <summary>
        /// 印刷時間_見積書又は請求書
        /// </summary>
        public DateTime? print_time
        {
            get
            {
                return _print_time;
            }
            set
            {
                if (_print_time == value)
                {
                    return;
                }
                // Only print_time is announced here. DisplayPrintTime and DisplayPrintTimeTitle
                // are computed on read and get no notification from this setter.
                _print_time = value;
                this.RaisePropertyChanged("print_time");
            }
        }

        /// <summary>
        /// 印刷時間_納品書
        /// </summary>
        public DateTime? print_time_delivery
        {
            get
            {
                return _print_time_delivery;
            }
            set
            {
                if (_print_time_delivery == value)
                {
                    return;
                }
                // The delivery print time behaves the same way: the two display properties show
                // the new value only when they are read again.
                _print_time_delivery = value;
                this.RaisePropertyChanged("print_time_delivery");
            }
        }

        /// <summary>
        /// This picks the label for whichever print time is later. With an invoice time of 10:00
        /// and a delivery time of 11:00, the delivery label is shown. With both at 10:00 the strict
        /// &lt; fails and the invoice label is shown, so ties favour the invoice.
        /// </summary>
        public String DisplayPrintTimeTitle
        {
            get
            {
                if (print_time_delivery != null && print_time != null && print_time < print_time_delivery)
                {
                    return "印刷日時(納品書)：";
                }
                else if (print_time_delivery != null && print_time == null)
                {
                    // When only a delivery time is recorded, the delivery label is used. When
                    // neither time is set, control falls through to the invoice label even though
                    // there is no time to show.
                    return "印刷日時(納品書)：";
                }
                return "印刷日時(請求書)：";
            }
        }

        /// <summary>
        /// This mirrors DisplayPrintTimeTitle case for case, so the label and the time always
        /// describe the same print. Changing a condition in one without the other would pair a
        /// label with the wrong time.
        /// </summary>
        public DateTime? DisplayPrintTime
        {
            get
            {
                if (print_time_delivery != null && print_time != null && print_time < print_time_delivery)
                {
                    return print_time_delivery;
                }
                else if (print_time_delivery != null && print_time == null)
                {
                    return print_time_delivery;
                }
                // This is reached when print_time is the later or equal time, when only print_time
                // is set, or when both are null, in which case the result is null.
                return print_time;
            }
        }

        /// <summary>
        /// 標準小計
        /// </summary>
        public decimal? standard_total_amount
        {
            get
            {
                return _standard_total_amount;
            }
            set
            {
                if (_standard_total_amount != value)
                {
                    // This value is separate from total_amount despite the shared 標準小計 label;
                    // writing one leaves the other unchanged.
                    _standard_total_amount = value;
                    this.RaisePropertyChanged("standard_total_amount");
                }
            }
        }

        /// <summary>
        /// 軽減小計
        /// </summary>
        public decimal? reduction_total_amount
        {
            get
            {
                return _reduction_total_amount;
            }
            set
            {
                if (_reduction_total_amount != value)
                {
                    // This is kept apart from total_amount_reduction; the class stores both, and
                    // neither updates the other.
                    _reduction_total_amount = value;
                    this.RaisePropertyChanged("reduction_total_amount");
                }
            }
        }

        /// <summary>
        /// 標準消費税
        /// </summary>
        public decimal? standard_tax_amount
        {
            get
            {
                return _standard_tax_amount;
            }
            set
            {
                if (_standard_tax_amount != value)
                {
                    // This is separate from tax_amount and is not part of the
                    // DispPurchaseTaxAmount sum.
                    _standard_tax_amount = value;
                    this.RaisePropertyChanged("standard_tax_amount");
                }
            }
        }

        /// <summary>
        /// 希望納品日
        /// </summary>
        public DateTime desired_delivery_date
        {
            get
            {
                return _desired_delivery_date;
            }
            set
            {
                // This is a non-nullable DateTime, so an unassigned instance reads
                // DateTime.MinValue rather than null, and assigning that value to a fresh instance
                // raises nothing.
                if (_desired_delivery_date != value)
                {
                    _desired_delivery_date = value;
                    this.RaisePropertyChanged("desired_delivery_date");
                }
            }
        }

        /// <summary>
        /// 備考
        /// </summary>
        public string deadline_free_text
        {
            get
            {
                return _deadline_free_text;
            }
            set
            {
                // The text is compared by value, and setting it does not change
                // desired_delivery_date.
                if (_deadline_free_text != value)
                {
                    _deadline_free_text = value;
                    this.RaisePropertyChanged("deadline_free_text");
                }
            }
        }
        #endregion
        /// <summary>
        /// Three fields are set directly instead of through their setters, so construction raises
        /// no notifications and leaves IsChangedHeader untouched. All other nullable fields start
        /// null, and later writes of 0 to these three return early.
        /// </summary>
        public t_project_slip_headers()
        {
            _total_amount_exempt = 0;
            _m_tax_id = 0;
            _tax_rate = 0;
        }
    }
}
