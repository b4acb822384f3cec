/*
 * Holds the conditions for the sales cost summary report: the period, gross-profit calculation
 * mode, output unit, aggregation type, supplier and staff filters, sort settings, and row values
 * used for display. Notifying setters raise PropertyChanged only when the value changes, except
 * the two calculation flags, which always notify and also switch gross_profit_calc when set to
 * true. The IDataErrorInfo indexer and RegistValid check only the period. Both ends are required,
 * the end may not fall in an earlier month than the start, and the span must stay within twelve
 * months. The period setters notify each other so the end's cross-checks re-run when the start
 * moves.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PeldeRel.Models
{
    /// <summary>
    /// 売上原価一覧表の検索条件に使用するクラス。
    /// </summary>
    public class SalesCostsSummaryReportCondition : Livet.NotificationObject,IDataErrorInfo
    {
        /// <summary>
        /// 対象年月（開始）
        /// </summary>
        public DateTime? target_ym_from
        {
            get
            {
                return _target_ym_from;
            }
            // Also raises target_ym_to so the view re-reads the end field's error, which depends
            // on this start month for both the order check and the one-year check.
            set
            {
                DateTime? prev = _target_ym_from;
                if(prev == value) return;
                _target_ym_from = value;
                this.RaisePropertyChanged("target_ym_from");
                this.RaisePropertyChanged("target_ym_to");
            }
        }
        private DateTime? _target_ym_from;

        /// <summary>
        /// 対象年月（終了）
        /// </summary>
        public DateTime? target_ym_to
        {
            get
            {
                return _target_ym_to;
            }
            // Mirrors the start setter by notifying target_ym_from as well.
            set
            {
                DateTime? prev = _target_ym_to;
                if (prev == value) return;
                _target_ym_to = value;
                this.RaisePropertyChanged("target_ym_to");
                this.RaisePropertyChanged("target_ym_from");
            }
        }
        private DateTime? _target_ym_to;

        /// <summary>
        /// 赤伝修正単価反映
        /// </summary>
        public bool project_slip_cost
        {

            get
            {
                return _project_slip_cost;
            }
            // No equality guard: every assignment, even of the same value, raises
            // project_slip_cost. Setting true selects ProjectSlipCost in gross_profit_calc, while
            // setting false leaves gross_profit_calc as it was. actual_cost is not cleared, so
            // both flags can be true, with gross_profit_calc holding whichever was set true last.
            set
            {
                _project_slip_cost = value;
                if (value)
                {
                    // Goes through the property setter, so gross_profit_calc is notified only if
                    // its value actually changes.
                    gross_profit_calc = PeldeRel.ViewModels.J_1_2ViewModel.enum_gross_profit_calc.ProjectSlipCost;
                }
                this.RaisePropertyChanged("project_slip_cost");
            }
        }
        private bool _project_slip_cost;

        /// <summary>
        /// 現場伝票原価
        /// </summary>
        public bool actual_cost
        {
            get
            {
                return _actual_cost;
            }
            // Follows the same pattern as project_slip_cost, selecting ActualCost when set to true
            // and raising actual_cost on every assignment.
            set
            {
                _actual_cost = value;
                if (value)
                {
                    gross_profit_calc = PeldeRel.ViewModels.J_1_2ViewModel.enum_gross_profit_calc.ActualCost;
                }
                this.RaisePropertyChanged("actual_cost");
            }
        }
        private bool _actual_cost;

        /// <summary>
        /// 粗利益計算方法
        /// </summary>
        public PeldeRel.ViewModels.J_1_2ViewModel.enum_gross_profit_calc gross_profit_calc
        {
            get
            {
                return _gross_profit_calc;
            }
            // Assigning the enum directly does not update project_slip_cost or actual_cost; the
            // link runs only from the flags to this value.
            set
            {
                var prev = _gross_profit_calc;
                if (prev == value) return;
                _gross_profit_calc = value;
                this.RaisePropertyChanged("gross_profit_calc");
            }
        }
        /// <summary>
        /// Until a flag or a caller sets it, this holds the enum's zero value.
        /// </summary>
        private PeldeRel.ViewModels.J_1_2ViewModel.enum_gross_profit_calc _gross_profit_calc;

        /// <summary>
        /// 出力単位
        /// </summary>
        public PeldeRel.ViewModels.J_1_2ViewModel.enum_aggregate_unit aggregate_unit
        {
            get
            {
                return _aggregate_unit;
            }
            set
            {
                var prev = _aggregate_unit;
                if (prev == value) return;
                _aggregate_unit = value;
                this.RaisePropertyChanged("aggregate_unit");
            }
        }
        private PeldeRel.ViewModels.J_1_2ViewModel.enum_aggregate_unit _aggregate_unit;

        /// <summary>
        /// 得意先CD
        /// </summary>
        public string h_supplier_cd
        {
            get
            {
                return _h_supplier_cd;
            }
            // No validator here reads the supplier code, so any string, blank included, is
            // accepted; the same holds for the staff code below.
            set
            {
                string prev = _h_supplier_cd;
                if (prev == value) return;
                _h_supplier_cd = value;
                this.RaisePropertyChanged("h_supplier_cd");
            }
        }
        private string _h_supplier_cd;

        /// <summary>
        /// 得意先
        /// </summary>
        public m_suppliers m_suppliers { get; set; }

        /// <summary>
        /// 自社・担当者CD
        /// </summary>
        public string h_own_company_staff_cd
        {
            get
            {
                return _h_own_company_staff_cd;
            }
            set
            {
                string prev = _h_own_company_staff_cd;
                if (prev == value) return;
                _h_own_company_staff_cd = value;
                this.RaisePropertyChanged("h_own_company_staff_cd");
            }
        }
        private string _h_own_company_staff_cd;


        /// <summary>
        /// 自社・担当者
        /// </summary>
        public m_own_company_staffs m_own_company_staffs { get; set; }

        /// <summary>
        /// 集計タイプ
        /// </summary>
        public PeldeRel.ViewModels.J_1_2ViewModel.enum_aggregate_type h_aggregate_type
        {
            get
            {
                return _h_aggregate_type;
            }
            set
            {
                var prev = _h_aggregate_type;
                if (prev == value) return;
                _h_aggregate_type = value;
                this.RaisePropertyChanged("h_aggregate_type");
            }
        }
        private PeldeRel.ViewModels.J_1_2ViewModel.enum_aggregate_type _h_aggregate_type;

        /// <summary>
        /// ソート項目
        /// </summary>
        public string sort_item_value
        {
            get
            {
                return _sort_item_value;
            }
            // sort_item_value and sort_item are separate strings; nothing in this class keeps them
            // in step.
            set
            {
                string prev = _sort_item_value;
                if (prev == value) return;
                _sort_item_value = value;
                this.RaisePropertyChanged("sort_item_value");
            }
        }
        private string _sort_item_value;

        /// <summary>
        /// ソート項目
        /// </summary>
        public string sort_item
        {
            get
            {
                return _sort_item;
            }
            set
            {
                string prev = _sort_item;
                if (prev == value) return;
                _sort_item = value;
                this.RaisePropertyChanged("sort_item");
            }
        }
        private string _sort_item;

        /// <summary>
        /// 昇順
        /// </summary>
        public bool ascending
        {

            get
            {
                return _ascending;
            }
            // ascending and descending are independent: setting one does not clear the other, so
            // keeping exactly one of them true is left to the caller.
            set
            {
                bool prev = _ascending;
                if (prev == value) return;
                _ascending = value;
                this.RaisePropertyChanged("ascending");
            }
        }
        private bool _ascending;

        /// <summary>
        /// 降順
        /// </summary>
        public bool descending
        {
            get
            {
                return _descending;
            }
            set
            {
                bool prev = _descending;
                if (prev == value) return;
                _descending = value;
                this.RaisePropertyChanged("descending");
            }
        }
        private bool _descending;


        #region 表示制御用プロパティ
        /// <summary>
        /// 得意先CD
        /// </summary> 
        public string supplier_cd
        {
            // The display-control values from here on are only stored and notified; neither the
            // indexer nor RegistValid reads them.
            get
            {
                return _supplier_cd;
            }
            set
            {
                string prev = _supplier_cd;
                if (prev == value) return;
                _supplier_cd = value;
                this.RaisePropertyChanged("supplier_cd");
            }
        }
        private string _supplier_cd;
        /// <summary>
        /// 得意先名
        /// </summary> 
        public string supplier_name
        {
            get
            {
                return _supplier_name;
            }
            set
            {
                string prev = _supplier_name;
                if (prev == value) return;
                _supplier_name = value;
                this.RaisePropertyChanged("supplier_name");
            }
        }
        private string _supplier_name;
        /// <summary>
        /// 自社・担当者名
        /// </summary> 
        public string own_company_staff
        {
            get
            {
                return _own_company_staff;
            }
            set
            {
                string prev = _own_company_staff;
                if (prev == value) return;
                _own_company_staff = value;
                this.RaisePropertyChanged("own_company_staff");
            }
        }
        private string _own_company_staff;

        /// <summary>
        /// 工事案件CD
        /// </summary> 
        public string project_code
        {
            get
            {
                return _project_code;
            }
            set
            {
                string prev = _project_code;
                if (prev == value) return;
                _project_code = value;
                this.RaisePropertyChanged("project_code");
            }
        }
        private string _project_code;
        /// <summary>
        /// 売上日時
        /// </summary> 
        public DateTime? sales_date
        {
            get
            {
                return _sales_date;
            }
            set
            {
                DateTime? prev = _sales_date;
                if (prev == value) return;
                _sales_date = value;
                this.RaisePropertyChanged("sales_date");
            }
        }
        private DateTime? _sales_date;
        /// <summary>
        /// 工事案件名
        /// </summary>
        public string project_name
        {
            get
            {
                return _project_name;
            }
            set
            {
                string prev = _project_name;
                if (prev == value) return;
                _project_name = value;
                this.RaisePropertyChanged("project_name");
            }
        }
        private string _project_name;
        /// <summary>
        /// 集計タイプ
        /// </summary> 
        public string aggregate_type
        {
            get
            {
                return _aggregate_type;
            }
            set
            {
                string prev = _aggregate_type;
                if (prev == value) return;
                _aggregate_type = value;
                this.RaisePropertyChanged("aggregate_type");
            }
        }
        private string _aggregate_type;
        /// <summary>
        /// 売上金額
        /// </summary> 
        public decimal? sales_amount
        {
            get
            {
                return _sales_amount;
            }
            set
            {
                decimal? prev = _sales_amount;
                if (prev == value) return;
                _sales_amount = value;
                this.RaisePropertyChanged("sales_amount");
            }
        }
        private decimal? _sales_amount;
        /// <summary>
        /// 工事原価
        /// </summary> 
        public decimal? project_cost
        {
            get
            {
                return _project_cost;
            }
            set
            {
                decimal? prev = _project_cost;
                if (prev == value) return;
                _project_cost = value;
                this.RaisePropertyChanged("project_cost");
            }
        }
        private decimal? _project_cost;
        /// <summary>
        /// 工事原価（％）
        /// </summary> 
        public float? project_cost_rate
        {
            get
            {
                return _project_cost_rate;
            }
            set
            {
                float? prev = _project_cost_rate;
                if (prev == value) return;
                _project_cost_rate = value;
                this.RaisePropertyChanged("project_cost_rate");
            }
        }
        private float? _project_cost_rate;

        /// <summary>
        /// 仕入原価
        /// </summary> 
        public decimal? purchase_cost
        {
            get
            {
                return _purchase_cost;
            }
            set
            {
                decimal? prev = _purchase_cost;
                if (prev == value) return;
                _purchase_cost = value;
                this.RaisePropertyChanged("purchase_cost");
            }
        }
        private decimal? _purchase_cost;
        /// <summary>
        /// 仕入原価（％）
        /// </summary> 
        public decimal? purchase_cost_rate
        {
            get
            {
                return _purchase_cost_rate;
            }
            set
            {
                decimal? prev = _purchase_cost_rate;
                if (prev == value) return;
                _purchase_cost_rate = value;
                this.RaisePropertyChanged("purchase_cost_rate");
            }
        }
        private decimal? _purchase_cost_rate;
        /// <summary>
        /// 売上総利益
        /// </summary> 
        public decimal? gross_profit_amount
        {
            get
            {
                return _gross_profit_amount;
            }
            set
            {
                decimal? prev = _gross_profit_amount;
                if (prev == value) return;
                _gross_profit_amount = value;
                this.RaisePropertyChanged("gross_profit_amount");
            }
        }
        private decimal? _gross_profit_amount;
        /// <summary>
        /// 粗利率
        /// </summary> 
        public float? gross_profit_rate
        {
            get
            {
                return _gross_profit_rate;
            }
            set
            {
                float? prev = _gross_profit_rate;
                if (prev == value) return;
                _gross_profit_rate = value;
                this.RaisePropertyChanged("gross_profit_rate");
            }
        }
        private float? _gross_profit_rate;

        #endregion

        #region IDataErrorInfo 実装部

        /// <summary>
        /// Notifies that there is an error in the data of the object.
        /// </summary>
        [JsonIgnore]
        public string Error
        {
            get
            {
                //複数列をまたぐチェックは非サポート
                return String.Empty;
            }
        }

        /// <summary>
        /// Notifies that there is an error in the column name of the object.
        /// </summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Null for any other column, so only the two period fields show per-field errors;
                // the end field's message covers the required, parse, order and one-year checks.
                string validResult = null;

                switch (columnName)
                {
                    case "target_ym_from":
                        validResult = TargetYmFromValidation();
                        break;
                    case "target_ym_to":
                        validResult = TargetYmToValidation();
                        break;
                }

                return validResult;
            }
        }

        #endregion


        /// <summary>
        /// 登録処理時のバリデーションチェック（全項目チェック済み）
        /// </summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            //エラーメッセージの取得
            var errorList = this.RegistValid();
            //エラーがないかどうか
            return (errorList.Count == 0);
        }

        /// <summary>
        /// 登録処理時のバリデーションチェック（全項目チェック済み）
        /// </summary>
        /// <returns></returns>
        public List<string> RegistValid()
        {
            // Only the period checks run. The supplier, staff, sort and calculation settings are
            // not validated, so an empty result means only that the period is acceptable.
            var validResults = new List<string>()
            {
                this.TargetYmFromValidation(),
                this.TargetYmToValidation()
            };

            // Removes the passing checks, which return string.Empty. For example, a valid start
            // with an end month a full year or more later leaves just the E0098 message.
            validResults.RemoveAll(s => s == String.Empty);

            return validResults;
        }

        /// <summary>
        /// 対象年月（開始）のバリデーションチェック。
        /// </summary>
        /// <returns></returns>
        private string TargetYmFromValidation()
        {
            //システム名称
            string columnNameFormatted = "期間開始";
            //必須チェック
            if (string.IsNullOrWhiteSpace(target_ym_from.ToString()))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, columnNameFormatted);

            //日付に変換できるか
            DateTime dt;
            // A non-null start is formatted with the current culture and parsed back, and a
            // failure returns E0038 with 日付. A null start was already reported as required,
            // because its ToString() is empty.
            if (!DateTime.TryParse(target_ym_from.ToString(), out dt))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0038, columnNameFormatted, "日付");
            return string.Empty;
        }
        /// <summary>
        /// 対象年月（終了）のバリデーションチェック。
        /// </summary>
        /// <returns></returns>
        private string TargetYmToValidation()
        {
            //システム名称
            string columnNameFormatted = "期間終了";

            // Reused below: after the parse check it holds the end value, which is then truncated
            // to the first day of its month.
            DateTime dt;

            //必須チェック
            if (string.IsNullOrWhiteSpace(target_ym_to.ToString()))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, columnNameFormatted);

            //日付に変換できるか
            if (!DateTime.TryParse(target_ym_to.ToString(), out dt))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0038, columnNameFormatted, "日付");

            //日付チェック
            DateTime dtFrom;
            // The return value is ignored. If target_ym_from is null, its ToString() is empty,
            // TryParse fails and dtFrom stays DateTime.MinValue, which truncates to the first
            // month of year 1. The one-year check below then returns E0098 for any end in year 2
            // or later.
            DateTime.TryParse(target_ym_from.ToString(), out dtFrom);
            //月初度にしておく。
            dtFrom = DateTime.Parse(dtFrom.ToString("yyyy/MM") + "/01");
            // Both values are rebuilt as the first of their month by formatting yyyy/MM with the
            // current culture and appending /01, so days and times are ignored. A start on the
            // 20th and an end on the 5th of the same month therefore compare equal and pass.
            dt = DateTime.Parse(dt.ToString("yyyy/MM") + "/01");


            //開始前を入力できなくする
            if (dt < dtFrom)
            {
                // E0031 takes no arguments; it fires only when the end month is earlier than the
                // start month.
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0031);
            }
            //1年以上期間指定しない
            if (dtFrom.AddYears(1) <= dt)
            {
                // The bound is exclusive. With a start month of April in year N, the latest
                // accepted end month is March of year N+1, because April of N+1 equals
                // dtFrom.AddYears(1) and fails, so at most twelve months can be selected.
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0098, columnNameFormatted, "期間");
            }

            // Reached only when the end is set, parses, and lies within twelve months from the
            // start month.
            return string.Empty;
        }
    }
}
