/*
 * Holds the search conditions and row values of the invoice summary report as a Livet
 * NotificationObject, and each setter raises a change notification only on a real change. The
 * period bounds target_ym_from and target_ym_to are validated through the IDataErrorInfo indexer,
 * and through RegistValid, which runs both checks. The end check also compares the two bounds by
 * month, so each bound's setter notifies the other as well, which makes a bound view re-query the
 * paired field's error. Sorting, the aggregation unit, the customer flags and the supplier and
 * project fields carry no validation.
 */
using PeldeRel.ViewModels;
using Livet;
using Livet.Messaging;
using System;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    /// <summary>
    /// 請求集計表
    /// </summary>
    public class InvoiceSummaryReportCondition : NotificationObject, System.ComponentModel.IDataErrorInfo
    {
        #region プロパティ

        /// <summary>バリデーションエラー　プロパティ</summary>
        [JsonIgnore]
        public string Error { get { return string.Empty; } }

        /// <summary>バリデーションエラー　サブプロパティ</summary>
        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Null for any column other than the two period bounds, so those columns report no
                // error.
                string errmsg = null;

                switch (columnName)
                {
                    case nameof(this.target_ym_from):
                        // チェック内容；必須入力チェック、日付型チェック
                        errmsg = this.TargetYmFromValidation();
                        break;

                    case nameof(this.target_ym_to):
                        // チェック内容；必須入力チェック
                        errmsg = this.TargetYmToValidation(); ;
                        break;

                    default:
                        break;
                }
                return errmsg;
            }
        }


        /// <summary>対象年月・開始のバリデーション </summary>
        private string TargetYmFromValidation()
        {
            var title = "期間開始";
            // An unset nullable date prints as an empty string, which this treats as a missing
            // entry.
            if (string.IsNullOrWhiteSpace(this.target_ym_from.ToString()))
                // 未入力エラー
                return ShowMessage.GetErrorMessage(MessageError.E0001, title);

            // A set value is printed and parsed back with the current culture, so this step fails
            // only if that round trip cannot be read back as a date.
            if (!DateTime.TryParse(this.target_ym_from.ToString(), out DateTime val))
                    // 日付型エラー
                    return ShowMessage.GetErrorMessage(MessageError.E0038, title, "日付");
            return string.Empty;
        }


        /// <summary>対象年月・終了のバリデーション</summary>
        private string TargetYmToValidation()
        {
            var titleTo = "期間終了";
            // Same missing-entry rule as the start bound, using the end bound's own label.
            if (string.IsNullOrWhiteSpace(this.target_ym_to.ToString()))
                // 未入力エラー
                return ShowMessage.GetErrorMessage(MessageError.E0001, titleTo);
            if (!DateTime.TryParse(this.target_ym_to.ToString(), out DateTime date))
                // 日付型エラー
                return ShowMessage.GetErrorMessage(MessageError.E0038, titleTo, "日付");
            // Only the end bound carries the ordering rule; the start bound's check never looks at
            // the end.
            DateTime tmp;
            // The parse result is discarded. When target_ym_from is unset, its text is empty, the
            // parse fails and tmp stays DateTime.MinValue, so any valid end passes the ordering
            // check and only the start field reports the missing entry.
            _ = DateTime.TryParse(this.target_ym_from.ToString(), out tmp);
            // Both dates are cut to the first of their month by printing year and month and
            // appending day 01, so the day is ignored. For example, a start on the 20th and an end
            // on the 5th of the same month both become the 1st and pass, while an end in the
            // preceding month comes out earlier and fails.
            tmp = DateTime.Parse(tmp.ToString("yyyy/MM") + "/01");
            date = DateTime.Parse(date.ToString("yyyy/MM") + "/01");
            // Fails only when the end month is strictly earlier; equal months are allowed, so a
            // one-month period is valid.
            if (date < tmp)
                // 選択した日付形式が間違っていてエラー
                return ShowMessage.GetErrorMessage(MessageError.E0031);
            return string.Empty;
        }


        /// <summary>請求集計表対象年月</summary>
        /// <summary>請求集計表等条件の対象年月</summary>
        private DateTime? _target_ym_from;
        public DateTime? target_ym_from
        {
            get
            {
                return _target_ym_from;
            }
            set
            {
                if (_target_ym_from == value) return;
                _target_ym_from = value;
                RaisePropertyChanged();
                // Also notifies target_ym_to because that field's error depends on this value.
                // Without it, a bound view would keep showing a stale ordering error on the end
                // field after the start changes.
                RaisePropertyChanged(nameof(target_ym_to));
            }
        }

        /// <summary>請求集計表対象年月</summary>
        /// <summary>請求集計表等条件の対象年月</summary>
        private DateTime? _target_ym_to;
        public DateTime? target_ym_to
        {
            get
            {
                return _target_ym_to;
            }
            set
            {
                if (_target_ym_to == value) return;
                _target_ym_to = value;
                RaisePropertyChanged();
                // Notifies the start field in return. Its own check does not read target_ym_to, so
                // this only makes the view query it again.
                RaisePropertyChanged(nameof(target_ym_from));
            }
        }

        /// <summary>請求集計表集計単位</summary>
        /// <summary>請求集計表・集計単位</summary>
        private J_1_10ViewModel.enum_aggregate_unit _aggregate_unit;
        /// <summary>
        /// The unit's type is an enum nested in J_1_10ViewModel, so this model depends on that
        /// view-model type.
        /// </summary>
        public J_1_10ViewModel.enum_aggregate_unit aggregate_unit
        {
            get
            {
                return _aggregate_unit;
            }
            set
            {
                if (_aggregate_unit == value) return;
                _aggregate_unit = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>請求集計表定期客チェックボックス</summary>
        private bool _regular_customer;
        public bool regular_customer
        {
            get
            {
                return _regular_customer;
            }
            set
            {
                if (_regular_customer == value) return;
                _regular_customer = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>請求集計表客チェックボックス</summary>
        private bool _customer;
        public bool customer
        {
            get
            {
                return _customer;
            }
            set
            {
                if (_customer == value) return;
                _customer = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>請求集計表 隠し項目（定期客・客抽出フラグ[ビットフラグ]）</summary>
        private int? _h_aggregate_type;
        /// <summary>
        /// Stored independently of regular_customer and customer; this class does not derive it
        /// from those flags.
        /// </summary>
        public int? h_aggregate_type
        {
            get
            {
                return _h_aggregate_type;
            }
            set
            {
                if (_h_aggregate_type == value) return;
                _h_aggregate_type = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>請求集計表のソート条件（値）</summary>
        private string _sort_item_value;
        public string sort_item_value
        {
            get
            {
                return _sort_item_value;
            }
            set
            {
                if (_sort_item_value == value) return;
                _sort_item_value = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>請求集計表のソート条件</summary>
        private string _sort_item;
        public string sort_item
        {
            get
            {
                return _sort_item;
            }
            set
            {
                if (_sort_item == value) return;
                _sort_item = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>請求集計表の昇順チェック</summary>
        private bool _ascending;
        /// <summary>
        /// ascending and descending are stored independently, and nothing in this class clears one
        /// when the other is set.
        /// </summary>
        public bool ascending
        {
            get
            {
                return _ascending;
            }
            set
            {
                if (_ascending == value) return;
                _ascending = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>請求集計表の降順チェック</summary>
        private bool _descending;
        public bool descending
        {
            get
            {
                return _descending;
            }
            set
            {
                if (_descending == value) return;
                _descending = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>請求集計表の取引先CD</summary>
        private string _supplier_cd;
        public string supplier_cd
        {
            get
            {
                return _supplier_cd;
            }
            set
            {
                if (_supplier_cd == value) return;
                _supplier_cd = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>請求集計表の取引先名</summary>
        private string _supplier_name;
        public string supplier_name
        {
            get
            {
                return _supplier_name;
            }
            set
            {
                if (_supplier_name == value) return;
                _supplier_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>請求集計表の案件コード</summary>
        private string _project_code;
        public string project_code
        {
            get
            {
                return _project_code;
            }
            set
            {
                if (_project_code == value) return;
                _project_code = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>請求集計表の売上日</summary>
        private DateTime? _sales_date;
        public DateTime? sales_date
        {
            get
            {
                return _sales_date;
            }
            set
            {
                if (_sales_date == value) return;
                _sales_date = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>請求集計表の案件名</summary>
        private string _project_name;
        public string project_name
        {
            get
            {
                return _project_name;
            }
            set
            {
                if (_project_name == value) return;
                _project_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>請求集計表の請求区分</summary>
        private string _aggregate_type;
        public string aggregate_type
        {
            get
            {
                return _aggregate_type;
            }
            set
            {
                if (_aggregate_type == value) return;
                _aggregate_type = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>請求集計表の売上金額</summary>
        private decimal? _sales_amount;
        /// <summary>
        /// The report amounts are nullable decimals, so an absent value stays null rather than
        /// being treated as zero.
        /// </summary>
        public decimal? sales_amount
        {
            get
            {
                return _sales_amount;
            }
            set
            {
                if (_sales_amount == value) return;
                _sales_amount = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>請求集計表の消費税</summary>
        private decimal? _tax;
        public decimal? tax
        {
            get
            {
                return _tax;
            }
            set
            {
                if (_tax == value) return;
                _tax = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>請求集計表の合計</summary>
        private decimal? _sum_total;
        public decimal? sum_total
        {
            get
            {
                return _sum_total;
            }
            set
            {
                if (_sum_total == value) return;
                _sum_total = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region バリデーション

        /// <summary>登録バリデーションが成功かどうか</summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            // True only when neither bound produced a message. Both checks always run, so a
            // failing call can list up to two messages.
            return RegistValid().Count == 0;
        }

        /// <summary>登録バリデーションリストを返す</summary>
        /// <returns></returns>
        public List<string> RegistValid()
        {
            // 行エラーとして列エラーメッセージを1つのリストで返す
            var rowValidate = new List<string>()
            {
                TargetYmFromValidation(),
                TargetYmToValidation()
            };

            // 文字列を含まないものを削除して返す
            rowValidate.RemoveAll(s => s == string.Empty);
            // Messages keep the order in which the checks run, start bound first, so a caller that
            // shows the first entry sees the start error before the end error.
            return rowValidate;
        }
        #endregion
    }
}
