/*
 * Models a deposit check-list entry as a Livet NotificationObject. It holds filter inputs
 * (supplier type, target month) and row values (dates, supplier name, deposit kinds, amounts,
 * note), and each input raises a change notification when set. The flags IsContinuation and
 * IsGlimpse also push a value into supplier_type when turned on. Validation covers only target_ym:
 * bindings reach it through the IDataErrorInfo indexer, RegistValid calls the same method
 * directly, and IsRegistValid turns the result into pass or fail. Error is marked JsonIgnore, so
 * serialization leaves it out while the data properties are written.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using Livet;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PeldeRel.Models
{
    public class DepositsCheckListCondition : NotificationObject, System.ComponentModel.IDataErrorInfo, ICheckListCondition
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
                // Starts as null, so only target_ym can yield a message and every other column is
                // reported as valid.
                string errmsg = null;

                switch (columnName)
                {
                    case nameof(this.target_ym):
                        // チェック内容；必須入力チェック、日付型チェック
                        errmsg = this.TargetYmValidation();
                        break;
                    default:
                        break;
                }
                return errmsg;
            }
        }

        /// <summary>対象年月のバリデーション </summary>
        private string TargetYmValidation()
        {
            var title = "対象年月";
            // Nullable<DateTime>.ToString returns an empty string when no value is set, so an
            // unset target_ym is caught here as a missing entry.
            if (string.IsNullOrWhiteSpace(this.target_ym.ToString()))
                // 未入力エラー
                return ShowMessage.GetErrorMessage(MessageError.E0001, title);

            // A set value is first rendered with the current culture and then parsed back. This
            // step fails only if that text cannot be read as a date again.
            if (!DateTime.TryParse(this.target_ym.ToString(), out DateTime val))
                            // 日付型エラー
                            return ShowMessage.GetErrorMessage(MessageError.E0038, title, "日付");
            return string.Empty;

        }

        /// <summary>取引先種別プロパティ</summary>
        private Enums.SupplierRelatedEnum.Type _supplier_type;
        public Enums.SupplierRelatedEnum.Type supplier_type
        {
            get
            {
                return _supplier_type;
            }
            set
            {
                // Unchanged assignments return early, so the checkbox setters below notify
                // supplier_type listeners only when the type actually switches.
                if (_supplier_type == value) return;
                _supplier_type = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>続行チェックボックス用プロパティ</summary>
        private bool _isContinuation;
        /// <summary>続行チェックボックス</summary>
        public bool IsContinuation
        {
            get
            {
                return _isContinuation;
            }
            set
            {
                // Unlike the other setters, this one has no equality guard, so every assignment
                // raises IsContinuation's notification even when the value is the same. The field
                // is stored before supplier_type changes, so a handler on supplier_type already
                // sees the new flag.
                _isContinuation = value;
                // Only turning the flag on moves supplier_type to Continuation. Turning it off
                // leaves supplier_type as it was, and IsGlimpse is not cleared here.
                if (value == true)
                {
                    supplier_type = Enums.SupplierRelatedEnum.Type.Continuation;
                }
                RaisePropertyChanged(nameof(IsContinuation));
            }
        }

        /// <summary>チラミチェックボックス用プロパティ</summary>
        private bool _isGlimpse;
        /// <summary>チラミチェックボックス</summary>
        public bool IsGlimpse
        {
            get
            {
                return _isGlimpse;
            }
            set
            {
                _isGlimpse = value;
                // Mirrors IsContinuation: true selects Glimpse, false changes nothing, and
                // IsContinuation is left untouched. As a result, both flags can be true while
                // supplier_type holds whichever was set last.
                if (value == true)
                {
                    supplier_type = Enums.SupplierRelatedEnum.Type.Glimpse;
                }
                RaisePropertyChanged(nameof(IsGlimpse));
            }
        }


        private DateTime? _target_ym;
        /// <summary>対象年月</summary>
        public DateTime? target_ym
        {
            get
            {
                return _target_ym;
            }
            set
            {
                // The indexer validates target_ym, so this notification is what makes a bound view
                // re-run TargetYmValidation.
                if (_target_ym == value) return;
                _target_ym = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts as the empty box character, so a new instance shows it before anything is
        /// assigned.
        /// </summary>
        private string _checkbox = "□";
        /// <summary>チェックボックス</summary>
        public string checkbox
        {
            get
            {
                return _checkbox;
            }
            set
            {
                if (_checkbox == value) return;
                _checkbox = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _deposit_date;
        /// <summary>年月に対する入金日</summary>
        public DateTime? deposit_date
        {
            get
            {
                return _deposit_date;
            }
            set
            {
                if (_deposit_date == value) return;
                _deposit_date = value;
                RaisePropertyChanged();
            }
        }

        private string _m_supplier_name;
        /// <summary>仕入先マスタ名（仕入先名）</summary>
        public string m_supplier_name
        {
            get
            {
                return _m_supplier_name;
            }
            set
            {
                if (_m_supplier_name == value) return;
                _m_supplier_name = value;
                RaisePropertyChanged();
            }
        }



        private string _deposit_classification;
        /// <summary>入金区分（表示例：区分表示）</summary>
        public string deposit_classification
        {
            get
            {
                return _deposit_classification;
            }
            set
            {
                if (_deposit_classification == value) return;
                _deposit_classification = value;
                RaisePropertyChanged();
            }
        }

        private string _deposit_type;
        /// <summary>入金タイプ（表示例：入金方法）</summary>
        public string deposit_type
        {
            get
            {
                return _deposit_type;
            }
            set
            {
                if (_deposit_type == value) return;
                _deposit_type = value;
                RaisePropertyChanged();

            }
        }

        /// <summary>
        /// The amount fields are nullable decimals, so null (not entered) stays distinct from zero.
        /// </summary>
        private decimal? _last_billing_amount;
        /// <summary>前回請求額</summary>
        public decimal? last_billing_amount
        {
            get
            {
                return _last_billing_amount;
            }
            set
            {
                if (_last_billing_amount == value) return;
                _last_billing_amount = value;
                RaisePropertyChanged();

            }
        }

        private decimal? _payment_amount;
        /// <summary>支払額</summary>
        public decimal? payment_amount
        {
            get
            {
                return _payment_amount;
            }
            set
            {
                if (_payment_amount == value) return;
                _payment_amount = value;
                RaisePropertyChanged();

            }
        }

        private decimal? _uncollected_payment;
        /// <summary>未収金</summary>
        public decimal? uncollected_payment
        {
            get
            {
                return _uncollected_payment;
            }
            set
            {
                if (_uncollected_payment == value) return;
                _uncollected_payment = value;
                RaisePropertyChanged();

            }
        }

        private string _note;
        /// <summary>備考</summary>
        public string note
        {
            get
            {
                return _note;
            }
            set
            {
                if (_note == value) return;
                _note = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region バリデーション

        /// <summary>登録バリデーションが成功かどうか</summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            // Runs the full validation each time. Because target_ym is the only checked field, the
            // result is true exactly when TargetYmValidation returned the empty string.
            return RegistValid().Count == 0;
        }

        /// <summary>登録バリデーションリストを返す</summary>
        /// <returns></returns>
        public List<string> RegistValid()
        {
            // 行エラーとして列エラーメッセージを1つのリストで返す
            var rowValidate = new List<string>()
            {
                TargetYmValidation()
            };

            // 文字列を含まないものを削除して返す
            rowValidate.RemoveAll(s => s == string.Empty);
            return rowValidate;
        }
        #endregion
    }

}
