/*
 * Holds a report's search period, aggregation settings, customer values and sort settings, plus a
 * group of supplier and purchase detail values, and validates only the period through
 * IDataErrorInfo. Setters skip unchanged values and raise PropertyChanged through Livet's
 * NotificationObject, and each period end also raises for the other so the view checks both again.
 * sort_order, sort_order_asc and sort_order_desc share their backing fields, and whichever of them
 * is set updates the other two fields. The indexer and RegistValid call the same two private
 * checks, so inline errors and the pre-search check agree.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Livet;
using System.ComponentModel;
using PeldeRel.Helpers;
using PeldeRel.Enums;

namespace PeldeRel.Models
{
    /// <summary>
    /// As in the by-status condition, JsonIgnore on Error and the indexer keeps the validation
    /// members out of Newtonsoft.Json output.
    /// </summary>
    public class PurchaseBasesSummaryReportCondition : NotificationObject, IDataErrorInfo
    {
        #region IDataErrorInfoインターフェース
        [JsonIgnore]
        public string Error
        {
            // Always string.Empty, so no object-level error is reported; messages come only from
            // the indexer.
            get { return string.Empty; }
        }
        /// <summary>
        /// 各プロパティでエラーが起こった際のメッセージを取得
        /// </summary>
        /// <param name="columnName">プロパティ名</param>
        /// <returns>エラーメッセージ</returns>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Only the two period ends are validated; any other name, including supplier_cd
                // and the detail values, yields null, which binding treats as no error.
                string result = null;
                //検索条件：期間（開始）テキストボックス
                switch (columnName)
                {
                    case nameof(target_ym_from):
                        result = this.TargetYmFromValidation();
                        break;

                    //検索条件：期間（終了）テキストボックス
                    case nameof(target_ym_to):
                        result = this.TargetYmToValidation();
                        break;
                }

                return result;
            }
        }

        #endregion
        #region 照会条件


        /// <summary>
        /// 期間(From)
        /// </summary>
        public DateTime? target_ym_from
        {
            get
            {
                return _target_ym_from;
            }

            set
            {
                if (_target_ym_from == value)
                    return;

                _target_ym_from = value;
                this.RaisePropertyChanged();
                // Raising target_ym_to makes the view ask the indexer about the end date again;
                // that check reads this start date for the reversal test, so its error updates as
                // soon as the start changes.
                this.RaisePropertyChanged(nameof(target_ym_to));
            }
        }
        /// <summary>
        /// 期間(From)
        /// </summary>
        private DateTime? _target_ym_from = null;

        /// <summary>
        /// 期間(To)
        /// </summary>
        public DateTime? target_ym_to
        {
            get
            {
                return _target_ym_to;
            }

            set
            {
                if (_target_ym_to == value)
                    return;

                _target_ym_to = value;
                this.RaisePropertyChanged();
                // Raising target_ym_from keeps the start date's error display in step with the end
                // date's.
                this.RaisePropertyChanged(nameof(target_ym_from));
            }
        }
        /// <summary>
        /// 期間(To)
        /// </summary>
        private DateTime? _target_ym_to = null;

        /// <summary>
        /// 集計単位
        /// </summary>
        public ViewModels.J_3_6ViewModel.enum_aggregate_unit aggregate_unit
        {
            get
            {
                return _aggregate_unit;
            }

            set
            {
                // aggregate_unit, regular_customer, customer and h_aggregate_type are stored
                // without validation; the ints start at 0 and the enums at their zero value.
                if (_aggregate_unit == value)
                    return;

                _aggregate_unit = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 集計単位
        /// </summary>
        ViewModels.J_3_6ViewModel.enum_aggregate_unit _aggregate_unit;

        /// <summary>
        /// 通常の得意先
        /// </summary>
        public int regular_customer
        {
            get
            {
                return _regular_customer;
            }

            set
            {
                if (_regular_customer == value)
                    return;

                _regular_customer = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 通常の得意先
        /// </summary>
        private int _regular_customer;

        /// <summary>
        /// 得意先
        /// </summary>
        public int customer
        {
            get
            {
                return _customer;
            }

            set
            {
                if (_customer == value)
                    return;

                _customer = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 得意先
        /// </summary>
        private int _customer;

        /// <summary>
        /// 集計区分
        /// </summary>
        public ViewModels.J_3_6ViewModel.enum_aggregate_type h_aggregate_type
        {
            get { return _h_aggregate_type; }
            set
            {
                if (_h_aggregate_type == value)
                    return;

                _h_aggregate_type = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// 集計区分
        /// </summary>
        private ViewModels.J_3_6ViewModel.enum_aggregate_type _h_aggregate_type;

        /// <summary>
        /// ソート項目値
        /// </summary>
        public string sort_item_value
        {
            get
            {
                return _sort_item_value;
            }

            set
            {
                if (_sort_item_value == value)
                    return;

                _sort_item_value = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// ソート項目値
        /// </summary>
        private string _sort_item_value = null;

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
                if (_sort_item == value)
                    return;

                _sort_item = value;
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// ソート項目
        /// </summary>
        private string _sort_item = null;

        /// <summary>
        /// ソート順
        /// </summary>
        public ViewModels.J_3_6ViewModel.enum_sort_order sort_order
        {
            get
            {
                return _sort_order;
            }

            set
            {
                if (_sort_order == value)
                    return;


                _sort_order = value;
                // Only asc and desc update the two flag fields; any other enum value leaves them
                // as they were.
                switch (value)
                {
                    case ViewModels.J_3_6ViewModel.enum_sort_order.asc:
                        this._sort_order_asc = true;
                        this._sort_order_desc = false;
                        break;

                    case ViewModels.J_3_6ViewModel.enum_sort_order.desc:
                        this._sort_order_asc = false;
                        this._sort_order_desc = true;
                        break;
                }
                // Only sort_order is announced. The flag fields change without PropertyChanged, so
                // views bound to sort_order_asc or sort_order_desc are not refreshed by this
                // setter.
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// ソート順
        /// </summary>
        private ViewModels.J_3_6ViewModel.enum_sort_order _sort_order;

        /// <summary>
        /// ソート順（昇順）
        /// </summary>
        public bool sort_order_asc
        {
            get
            {
                return _sort_order_asc;
            }

            set
            {
                if (_sort_order_asc == value)
                    return;

                // Writes the enum field directly, so no PropertyChanged is raised for sort_order;
                // false selects desc. Example: setting sort_order_asc to false while it is true
                // gives _sort_order desc, _sort_order_asc false and _sort_order_desc true.
                this._sort_order = value ? ViewModels.J_3_6ViewModel.enum_sort_order.asc : ViewModels.J_3_6ViewModel.enum_sort_order.desc;

                this._sort_order_asc = value;
                this._sort_order_desc = !value;

                // Only sort_order_asc is announced; bindings on sort_order_desc and sort_order are
                // not notified by this setter.
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// ソート順（昇順）
        /// </summary>
        private bool _sort_order_asc;

        /// <summary>
        /// ソート順（降順）
        /// </summary>
        public bool sort_order_desc
        {
            get
            {
                return _sort_order_desc;
            }

            set
            {
                if (_sort_order_desc == value)
                    return;

                // The mirror of sort_order_asc: true selects desc and false selects asc, with both
                // flag fields set to opposite values.
                this._sort_order = value ? ViewModels.J_3_6ViewModel.enum_sort_order.desc : ViewModels.J_3_6ViewModel.enum_sort_order.asc;

                this._sort_order_asc = !value;
                this._sort_order_desc = value;

                // Only sort_order_desc is announced; bindings on sort_order_asc and sort_order are
                // not notified by this setter.
                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// ソート順（降順）
        /// </summary>
        private bool _sort_order_desc;

        #region ＜更新対象の部門の情報＞
        /// <summary>
        /// The supplier and purchase values from here down are plain notifying properties; neither
        /// the indexer nor RegistValid checks any of them.
        /// </summary>
        public string supplier_cd
        {
            get
            {
                return _supplier_cd;
            }

            set
            {
                if (_supplier_cd == value)
                    return;

                _supplier_cd = value;
                this.RaisePropertyChanged();
            }
        }
        private string _supplier_cd;

        public string supplier_name
        {
            get
            {
                return _supplier_name;
            }

            set
            {
                if (_supplier_name == value)
                    return;

                _supplier_name = value;
                this.RaisePropertyChanged();
            }
        }
        private string _supplier_name;


        public string purchase_code
        {
            get
            {
                return _purchase_code;
            }

            set
            {
                if (_purchase_code == value)
                    return;

                _purchase_code = value;
                this.RaisePropertyChanged();
            }
        }
        private string _purchase_code;

        public DateTime? purchase_date
        {
            get
            {
                return _purchase_date;
            }

            set
            {
                if (_purchase_date == value)
                    return;

                _purchase_date = value;
                this.RaisePropertyChanged();
            }
        }
        private DateTime? _purchase_date = null;

        public string purchase_name
        {
            get
            {
                return _purchase_name;
            }

            set
            {
                if (_purchase_name == value)
                    return;

                _purchase_name = value;
                this.RaisePropertyChanged();
            }
        }
        private string _purchase_name;

        public string aggregate_type
        {
            get
            {
                return _aggregate_type;
            }

            set
            {
                if (_aggregate_type == value)
                    return;

                _aggregate_type = value;
                this.RaisePropertyChanged();
            }
        }
        private string _aggregate_type;

        public decimal? purchase_amount
        {
            get
            {
                return _purchase_amount;
            }

            set
            {
                if (_purchase_amount == value)
                    return;

                _purchase_amount = value;
                this.RaisePropertyChanged();
            }
        }
        private decimal? _purchase_amount = null;

        public decimal? tax
        {
            get
            {
                return _tax;
            }

            set
            {
                if (_tax == value)
                    return;

                _tax = value;
                this.RaisePropertyChanged();
            }
        }
        private decimal? _tax = null;

        /// <summary>
        /// Stored as given; nothing in this class adds purchase_amount and tax into this total, and
        /// the guard treats two nulls as equal.
        /// </summary>
        public decimal? sum_total
        {
            get
            {
                return _sum_total;
            }

            set
            {
                if (_sum_total == value)
                    return;

                _sum_total = value;
                this.RaisePropertyChanged();
            }
        }
        private decimal? _sum_total = null;

        #endregion
        #endregion 照会条件
        #region バリデーション

        /// <summary>
        /// 登録前バリデーション
        /// </summary>
        /// <returns>エラー有無</returns>
        public bool IsRegistValid()
        {
            // Runs both period checks again; true only when neither returned a message.
            return this.RegistValid().Count == 0;
        }

        /// <summary>
        /// 登録前バリデーション
        /// </summary>
        /// <returns>エラーフィールドリスト</returns>
        public List<string> RegistValid()
        {
            // The list always starts with two entries, start then end, and a passing check
            // contributes string.Empty.
            var listResult = new List<string>()
            {
                //検索条件：期間（開始）テキストボックス
                this.TargetYmFromValidation(),
                //検索条件：期間（終了）テキストボックス
                this.TargetYmToValidation()
            };

            // Removing the empty entries leaves only messages, so an empty list means both checks
            // passed.
            listResult.RemoveAll(s => s == string.Empty);

            return listResult;
        }

        /// <summary>
        /// 検索条件：期間（開始）テキストボックスのバリデーション
        /// </summary>
        /// <returns></returns>
        private string TargetYmFromValidation()
        {
            string strItemName = "期間開始";

            // A null start date becomes an empty string through ToString and fails here with the
            // required-input message E0001.
            if (string.IsNullOrWhiteSpace(target_ym_from.ToString()))
            {
                //E0001：必須入力エラー
                return ShowMessage.GetErrorMessage(MessageError.E0001, strItemName);
            }

            //日付型変換
            DateTime convDateTime_from;
            if (!DateTime.TryParse(this.target_ym_from.ToString(), out convDateTime_from))
            {
                //E0038：日付型チェック
                return ShowMessage.GetErrorMessage(MessageError.E0038, strItemName, "日付");
            }

            return string.Empty;
        }

        /// <summary>
        /// 検索条件：期間（終了）テキストボックスのバリデーション
        /// </summary>
        /// <returns></returns>
        private string TargetYmToValidation()
        {
            string strItemName = "期間終了";

            if (string.IsNullOrWhiteSpace(target_ym_to.ToString()))
            {
                //E0001：必須入力エラー
                return ShowMessage.GetErrorMessage(MessageError.E0001, strItemName);
            }

            //日付型変換
            DateTime convDateTime_to;
            // A null end was already caught by the required check, so this parse only sees the
            // text of a real DateTime and returns E0038 if that text does not parse back.
            if (!DateTime.TryParse(target_ym_to.ToString(), out convDateTime_to))
            {
                //E0038：日付型チェック	
                return ShowMessage.GetErrorMessage(MessageError.E0038, strItemName, "日付");
            }

            // The reversal check runs only when the start date has a value; with it unset, an end
            // date that is present and parses passes. Both .Value reads happen only for non-null
            // values, because a null end has already returned above.
            if (!string.IsNullOrWhiteSpace(target_ym_from.ToString()))
            {
                //検索条件（期間）From-To逆転チェック
                if (target_ym_to.Value < target_ym_from.Value)
                {
                    //E0031：From/To逆転エラー
                    return ShowMessage.GetErrorMessage(MessageError.E0031);
                }
            }

            // Full dates are compared, days included, and there is no limit on the length of the
            // period. Example: From and To on the same day pass, To one day before From fails with
            // E0031, and a two-year span passes.
            return string.Empty;
        }
    }
    #endregion バリデーション
}
