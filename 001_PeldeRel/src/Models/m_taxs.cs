/*
 * Holds one tax-rate row as a bindable model. Each setter stores its value and raises a change
 * notification only when the value really differs, and the editable columns also set IsChanged.
 * Validation has two paths that share the same private checks: the IDataErrorInfo indexer returns
 * one column's message when the view binds it, and RegistValid runs all six checks in a fixed
 * order and keeps only the non-empty messages. Setting either start date also re-announces its end
 * date, so a bound view re-reads the end-date error, whose order check depends on both values.
 */
using PeldeRel.Helpers;
using Livet;
using System.Collections.Generic;
using System;

namespace PeldeRel.Models
{
    /// <summary>
    /// IDataErrorInfo lets a binding ask for each column's error text, and a null or empty answer
    /// shows no error. The derived Livet base supplies RaisePropertyChanged, which the setters call
    /// with no argument to report their own property name.
    /// </summary>
    public class m_taxs : NotificationObject, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// 消費税区分（TaxRelatedEnum.TaxKbn の値）
        /// </summary>
        public enum TaxCatEnum
        {
            /// <summary>内税</summary>
            Included = (int)Enums.TaxRelatedEnum.TaxKbn.Included,
            /// <summary>非課税</summary>
            Exempt = (int)Enums.TaxRelatedEnum.TaxKbn.NonTaxable,
        }

        #region フィールド
        /// <summary>
        /// ID
        /// </summary>
        private int? _id;
        /// <summary>
        /// 企業ID
        /// </summary>
        private int _m_contract_id;
        /// <summary>
        /// 名称
        /// </summary>
        private string _tax_name;
        /// <summary>
        /// 運用開始日
        /// </summary>
        private DateTime? _operation_date_start;
        /// <summary>
        /// 運用終了日
        /// </summary>
        private DateTime? _operation_date_end;
        /// <summary>
        /// 税率
        /// </summary>
        private string _tax_rate;
        /// <summary>
        /// 激変緩和適用開始日
        /// </summary>
        private DateTime? _transitional_date_start;
        /// <summary>
        /// 激変緩和適用終了
        /// </summary>
        private DateTime? _transitional_date_end;
        /// <summary>
        /// 表示初期値
        /// </summary>
        private int _default_flag;
        /// <summary>
        /// 公益事業フラグ
        /// </summary>
        private int _ks_flag;
        /// <summary>
        /// 激変緩和Id
        /// </summary>
        private int? _transitional_measures_applying_id;
        /// <summary>
        /// 作成者
        /// </summary>
        private int? _created_user;
        /// <summary>
        /// 作成日
        /// </summary>
        private DateTime? _created_at;
        /// <summary>
        /// 更新者
        /// </summary>
        private int? _updated_user;
        /// <summary>
        /// 更新日
        /// </summary>
        private DateTime? _updated_at;
        /// <summary>
        /// 削除日
        /// </summary>
        private DateTime? _deleted_at;
        /// <summary>
        /// 行チェック
        /// </summary>
        private bool _IsChecked;
        /// <summary>
        /// 表示初期値
        /// </summary>
        private string _disp_default_flag;
        /// <summary>
        /// 激変緩和適用
        /// </summary>
        private string _transitional_measures_applying_tax_name;
        /// <summary>
        /// 変更チェック
        /// </summary>
        private bool _IsChanged;
        /// <summary>
        /// 税率 + 消費税
        /// </summary>
        private string _display_name;
        #endregion

        #region インターフェース 
        #region IDataErrorInfo Error
        /// <summary>
        /// The object-level error is always empty, and every message is reported per column through
        /// the indexer below.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion
        #region IDataErrorInfo this[string columnName]
        /// <summary>
        /// エラーチェック
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                // Starts as null, so any column outside the switch, such as id, default_flag or
                // ks_flag, reports null. A binding reads that as no error, the same as the empty
                // string the validators return when a value passes.
                string message = null;

                // Case labels must match the property names exactly, because the binding passes
                // the property name. A renamed property would fall through to default and lose its
                // check without any warning.
                switch (columnName)
                {
                    case "tax_name": // 税名
                        message = TaxNameValidation();
                        break;
                    case "operation_date_start": // 運用期間開始日
                        message = OperationDateStartValidation();
                        break;
                    case "operation_date_end": // 運用期間終了日
                        message = OperationDateEndValidation();
                        break;
                    case "tax_rate": // 税率
                        message = TaxRateValidation();
                        break;
                    case "transitional_date_start": // 激変緩和適用開始日
                        message = TransitionalDateStartValidation();
                        break;
                    case "transitional_date_end": // 激変緩和適用終了日
                        message = TransitionalDateEndValidation();
                        break;
                    default:
                        break;
                }
                return message;
            }
        }
        #endregion
        #endregion

        #region プロパティ

        /// <summary>
        /// ID
        /// </summary>
        /// 
        public int? id
        {
            get
            {
                return _id;
            }
            set
            {
                // id and m_contract_id notify without setting IsChanged, so filling the keys after
                // a row is loaded does not mark that row as edited.
                if (_id == value) { return; }
                _id = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// 企業ID
        /// </summary>
        public int m_contract_id
        {
            get
            {
                return _m_contract_id;
            }
            set
            {
                if (_m_contract_id == value) { return; }
                _m_contract_id = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string tax_name
        {
            get
            {
                return _tax_name;
            }
            set
            {
                // String == compares by value, so replacing null with an empty string still counts
                // as a change: it sets IsChanged and raises a notification.
                if (_tax_name == value) { return; }
                _tax_name = value;
                // Inside this class IsChanged is only ever set to true; no member here sets it
                // back to false.
                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 運用期間開始日
        /// </summary>
        public DateTime? operation_date_start
        {
            get
            {
                return _operation_date_start;
            }
            set
            {
                if (_operation_date_start == value) { return; }
                _operation_date_start = value;
                IsChanged = true;
                RaisePropertyChanged();
                // Re-announces the end date because OperationDateEndValidation compares both
                // dates. Without this, moving only the start past the end would leave the end
                // column showing no error until the end itself was edited.
                RaisePropertyChanged("operation_date_end");
            }
        }

        /// <summary>
        /// 運用期間終了日
        /// </summary>
        public DateTime? operation_date_end
        {
            get
            {
                return _operation_date_end;
            }
            set
            {
                if (_operation_date_end == value) { return; }
                _operation_date_end = value;
                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 税率
        /// </summary>
        public string tax_rate
        {
            get
            {
                return _tax_rate;
            }
            set
            {
                // The rate is kept as text so that whatever was typed survives even when it is not
                // a number. TaxRateValidation does the parsing and the range check.
                if (_tax_rate == value) { return; }
                _tax_rate = value;
                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 激変緩和措置開始日
        /// </summary>
        public DateTime? transitional_date_start
        {
            get
            {
                return _transitional_date_start;
            }
            set
            {
                if (_transitional_date_start == value) { return; }
                _transitional_date_start = value;
                IsChanged = true;
                RaisePropertyChanged();
                // Same reason as for the operation dates: TransitionalDateEndValidation depends on
                // the start, so the end column must be re-validated whenever the start changes.
                RaisePropertyChanged("transitional_date_end");
            }
        }

        /// <summary>
        ///  激変緩和措置終了日
        /// </summary>
        public DateTime? transitional_date_end
        {
            get
            {
                return _transitional_date_end;
            }
            set
            {
                if (_transitional_date_end == value) { return; }
                _transitional_date_end = value;
                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 表示初期値
        /// </summary>
        public int default_flag
        {
            get
            {
                return _default_flag;
            }
            set
            {
                if (_default_flag == value) { return; }
                _default_flag = value;
                IsChanged = true;
                // Reads the property after the assignment. A value of 1 puts the 〇 mark in
                // disp_default_flag, and any other value, such as 0 or 2, puts an empty string
                // there. disp_default_flag raises its own notification before default_flag raises
                // its notification.
                if (default_flag == 1)
                {
                    disp_default_flag = "〇";
                }
                else
                {
                    disp_default_flag = "";
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 公益事業フラグ
        /// </summary>
        public int ks_flag
        {
            get
            {
                return _ks_flag;
            }
            set
            {
                // ks_flag notifies but does not set IsChanged, so changing it alone does not mark
                // the row as edited.
                if (_ks_flag == value) { return; }
                _ks_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        ///  激変緩和Id
        /// </summary>
        public int? transitional_measures_applying_id
        {
            get
            {
                return _transitional_measures_applying_id;
            }
            set
            {
                if (_transitional_measures_applying_id == value) { return; }
                _transitional_measures_applying_id = value;
                // The transitional id marks the row as changed, but its display name below does
                // not. Refreshing that label therefore leaves IsChanged as it was.
                IsChanged = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 作成者 (create_user)
        /// </summary>
        public int? created_user
        {
            get
            {
                return _created_user;
            }
            set
            {
                if (_created_user == value) { return; }
                _created_user = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 作成日 (create_at)
        /// </summary>
        public DateTime? created_at
        {
            get
            {
                return _created_at;
            }
            set
            {
                if (_created_at == value) { return; }
                _created_at = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 更新者 (update_user)
        /// </summary>
        public int? updated_user
        {
            get
            {
                return _updated_user;
            }
            set
            {
                if (_updated_user == value) { return; }
                _updated_user = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 更新日 (update_at)
        /// </summary>
        public DateTime? updated_at
        {
            get
            {
                return _updated_at;
            }
            set
            {
                if (_updated_at == value) { return; }
                _updated_at = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 削除日 (deleted_at)
        /// </summary>
        public DateTime? deleted_at
        {
            get
            {
                return _deleted_at;
            }
            set
            {
                if (_deleted_at == value) { return; }
                _deleted_at = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 行チェック
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                if (_IsChecked == value) { return; }
                _IsChecked = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 表示初期値
        /// </summary>
        public string disp_default_flag
        {
            get
            {
                return _disp_default_flag;
            }
            set
            {
                if (_disp_default_flag == value) { return; }
                _disp_default_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 激変緩和適用名称
        /// </summary>
        public string transitional_measures_applying_tax_name
        {
            get
            {
                return _transitional_measures_applying_tax_name;
            }
            set
            {
                if (_transitional_measures_applying_tax_name == value) { return; }
                _transitional_measures_applying_tax_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 変更チェック
        /// </summary>
        public bool IsChanged
        {
            get
            {
                return _IsChanged;
            }
            set
            {
                // The equality guard means that when several setters assign true in turn, only the
                // first assignment raises a notification.
                if (_IsChanged == value) { return; }
                _IsChanged = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 税率＋％
        /// </summary>
        public string display_name
        {
            get
            {
                return _display_name;
            }
            set
            {
                if (_display_name == value) { return; }
                _display_name = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region 表作成バリデーション
        /// <summary>
        /// バリデーションチェック
        /// </summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            // True only when every check returns an empty string. RegistValid builds a new list on
            // each call, so each call to this method runs all six checks again.
            return RegistValid().Count == 0;
        }

        public List<string> RegistValid()
        {
            List<string> errList = new List<string>();
            // One entry is added per check, in this order: name, operation start, operation end,
            // rate, transitional start, transitional end.
            errList.Add(TaxNameValidation());
            errList.Add(OperationDateStartValidation());
            errList.Add(OperationDateEndValidation());
            errList.Add(TaxRateValidation());
            errList.Add(TransitionalDateStartValidation());
            errList.Add(TransitionalDateEndValidation());
            // Empty strings mean no error, and removing them leaves only messages, still in check
            // order. For example, a row with a blank name and a rate of 1000 yields two entries,
            // with the name message first.
            errList.RemoveAll((s) => s == string.Empty);

            return errList;
        }

        // 入力項目のバリデーション
        #region 税名バリデーション
        private string TaxNameValidation()
        {
            ///名称
            const string colName = "名称";

            // A null, empty or whitespace-only name fails as missing. Otherwise a name longer than
            // 20 characters fails, so 20 characters pass and 21 fail.
            if (string.IsNullOrWhiteSpace(tax_name))
            {
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, colName);
            }
            else if (tax_name.Length > 20)
            {
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0047, colName);
            }
            return string.Empty;
        }
        #endregion

        #region 運用期間開始日バリデーション
        private string OperationDateStartValidation()
        {
            /// 運用期間開始日
            const string colName = "運用開始日";

            // Year 1 is DateTime's default value, so a date that was never really chosen is
            // treated as missing, just like null.
            if (operation_date_start == null || operation_date_start.Value.Year == 1)
            {
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, colName);
            }
            return string.Empty;
        }
        #endregion

        #region 運用期間終了日バリデーション
        private string OperationDateEndValidation()
        {
            /// 運用期間終了日
            const string colName = "運用終了日";
            // A missing end date returns the required-field message before any order check. The
            // order check runs only when both dates are present.
            if (operation_date_end == null || operation_date_end.Value.Year == 1)
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, colName);
            // 開始終了日付大小チェック
            else if (operation_date_start != null && operation_date_end != null)
            {
                // Equal dates pass. Only a start strictly later than the end returns E0031.
                if (operation_date_start > operation_date_end)
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0031);
                }
            }
            return string.Empty;
        }
        #endregion

        #region 税率バリデーション
        private string TaxRateValidation()
        {
            // This becomes the decimal upper bound x below. Converting a float to decimal keeps at
            // most seven significant digits, so x is exactly 999.99, matching the bound quoted in
            // the message.
            float num = 999.99f;
            /// 税率
            const string colName = "税率";
            if (string.IsNullOrWhiteSpace(tax_rate))
            {
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0001, colName);
            }
            else if (!ValidationNumeric.IsNumeric(tax_rate))
            {
                float floatValue;
                if (!float.TryParse(tax_rate, out floatValue))
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0038, colName, "半角英数");
                }
            }
            decimal x = (decimal)num;

            decimal y;
            decimal.TryParse(tax_rate, out y);

            // The range check is inclusive at both ends: Compare returns -1 below zero and 1 above
            // x. So 0 and 999.99 pass, while -0.01 or 1000 return E0045.
            if ((decimal.Compare(y, decimal.Zero) == -1) || (decimal.Compare(y, x) == 1))
            {
                return ShowMessage.GetErrorMessage(Enums.MessageError.E0045, "税率", "0", "999.99");
            }
            return string.Empty;
        }
        #endregion

        #region 激変緩和適用開始日バリデーション
        /// <summary>
        /// 激変緩和適用開始日
        /// </summary>
        /// <returns></returns>
        private string TransitionalDateStartValidation()
        {
            /// 未入力許容 20200227時点
            return string.Empty;
        }
        #endregion

        #region 激変緩和適用終了日バリデーション
        /// <summary>
        /// Transitional dates are optional. If either one is missing this returns empty; if both
        /// are present, only a start later than the end returns E0031, and equal dates pass.
        /// </summary>
        private string TransitionalDateEndValidation()
        {
            /// 未入力許容 20200227時点
            // 開始終了日付大小チェック
            if (transitional_date_start != null && transitional_date_end != null)
            {
                if (transitional_date_start > transitional_date_end)
                {
                    return ShowMessage.GetErrorMessage(Enums.MessageError.E0031);
                }
            }
            return string.Empty;
        }
        #endregion

        #endregion    
        /// <summary>
        /// 浅いコピー
        /// </summary>
        /// <returns></returns>
        public m_taxs Clone()
        {
            // コピー元とコピー先は紐づきません
            return (m_taxs)this.MemberwiseClone();
        }

        /// <summary>
        /// 深いコピー
        /// </summary>
        /// <returns></returns>
        public object DeepCopy()
        {
            this.Clone();
            return this.Clone();
        }
    }
}
