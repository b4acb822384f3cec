/*
 * Holds the extraction conditions for the supplier purchase-cost check list (a period, an optional
 * supplier code and an optional variety code) together with result-row fields such as sales
 * amount, cost and gross profit. Setters raise PropertyChanged through Livet's NotificationObject,
 * so WPF bindings refresh and query the IDataErrorInfo indexer. The indexer checks only the two
 * period dates per field, while RegistValid also runs the supplier and variety code checks and
 * returns the remaining messages. The two date setters do not raise each other's names, so the
 * order check on the end date runs again only when the end date's own binding refreshes.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.ViewModels;
using Livet;
using System.Collections.Generic;
using System.ComponentModel;
using static PeldeRel.Helpers.ShowMessage;

namespace PeldeRel.Models
{
    /// <summary>
    /// 仕入コストチェック表の抽出条件
    /// </summary>
    public class PurchaseCostCheckListBySupplierCondition : NotificationObject, IDataErrorInfo
    {
        #region 項目定義

        /// <summary>
        /// 期間開始
        /// </summary>
        private System.Nullable<System.DateTime> _target_ym_from;

        /// <summary>
        /// 期間終了
        /// </summary>
        private System.Nullable<System.DateTime> _target_ym_to;

        /// <summary>
        /// 仕入先CD(抽出用)
        /// </summary>
        private string _h_supplier_cd;

        /// <summary>
        /// 品種ID
        /// </summary>
        private System.Nullable<int> _m_varieties_id;

        /// <summary>
        /// 品種CD(抽出用)
        /// </summary>
        private string _h_varieties_code;

        /// <summary>
        /// 品種名(表示用)
        /// </summary>
        private string _m_varieties_name;

        /// <summary>
        /// 仕入先名
        /// </summary>
        private string _supplier_name;

        /// <summary>
        /// 仕入先名(略称)
        /// </summary>
        private string _purchase_name;

        /// <summary>
        /// プロジェクト名
        /// </summary>
        private string _project_name;

        /// <summary>
        /// 売上日付
        /// </summary>
        private System.Nullable<System.DateTime> _sales_date;

        /// <summary>
        /// 品種
        /// </summary>
        private string _variety_name;

        /// <summary>
        /// 売上金額
        /// </summary>
        private System.Nullable<decimal> _sales_amount;

        /// <summary>
        /// 原価
        /// </summary>
        private System.Nullable<decimal> _total_cost;

        /// <summary>
        /// 粗利金額
        /// </summary>
        private System.Nullable<decimal> _gross_profit_amount;

        /// <summary>
        /// 粗利率
        /// </summary>
        private System.Nullable<float> _gross_profit_rate;

        #endregion

        #region IDataErrorInfo メンバーです

        /// <summary>
        /// Always empty; errors are reported per column through the indexer.
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string Error { get { return string.Empty; } }

        [Newtonsoft.Json.JsonIgnoreAttribute]
        public string this[string columnName]
        {
            get
            {
                // Only the two dates are validated per field. Any other name, including
                // h_supplier_cd and h_varieties_code, returns null here, so code errors surface
                // only through RegistValid.
                string resultValidation = null;
                switch (columnName)
                {
                    case "target_ym_from":
                        resultValidation = TargetYmFromValidation();
                        break;
                    case "target_ym_to":
                        resultValidation = TargetYmToValidation();
                        break;
                }
                return resultValidation;
            }
        }
        #endregion

        #region 補助項目

        /// <summary>
        /// 期間開始
        /// </summary>
        public System.Nullable<System.DateTime> target_ym_from
        {
            get { return _target_ym_from; }
            set
            {
                // Unchanged values raise nothing, and the end date's name is not re-raised when
                // the start changes.
                if (_target_ym_from == value) { return; }
                _target_ym_from = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 期間終了
        /// </summary>
        public System.Nullable<System.DateTime> target_ym_to
        {
            get { return _target_ym_to; }
            set
            {
                if (_target_ym_to == value) { return; }
                _target_ym_to = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入先CD(抽出用)
        /// </summary>
        public string h_supplier_cd
        {
            get { return _h_supplier_cd; }
            set
            {
                // The raw code entered for extraction; SupplierCdValidation checks only its
                // characters, not whether a supplier with this code exists.
                if (_h_supplier_cd == value) { return; }
                _h_supplier_cd = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入先Entity
        /// </summary>
        public m_suppliers m_suppliers { get; set; }

        /// <summary>
        /// 品種ID
        /// </summary>
        public System.Nullable<int> m_varieties_id
        {
            get { return this._m_varieties_id; }
            set
            {
                // Nullable<int> equality: null over null is no change, while null to a number, or
                // the reverse, is a change.
                if (_m_varieties_id == value) { return; }
                this._m_varieties_id = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 品種(抽出用)
        /// </summary>
        public string h_varieties_code
        {
            get { return _h_varieties_code; }
            set
            {
                // Checked by VarietyValidation for half-width alphanumerics only; m_varieties_id
                // and m_varieties_name are stored separately and not derived from it here.
                if (_h_varieties_code == value) { return; }
                _h_varieties_code = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 品種名(表示用)
        /// </summary>
        public string m_varieties_name
        {
            get { return _m_varieties_name; }
            set
            {
                if (_m_varieties_name == value) { return; }
                _m_varieties_name = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 品種Entity
        /// </summary>
        public m_varieties m_varieties { get; set; }

        /// <summary>
        /// 仕入先名
        /// </summary>
        public string supplier_name
        {
            get { return _supplier_name; }
            set
            {
                if (_supplier_name == value) { return; }
                _supplier_name = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 仕入先名(略称)
        /// </summary>
        public string purchase_name
        {
            get { return _purchase_name; }
            set
            {
                if (_purchase_name == value) { return; }
                _purchase_name = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// プロジェクト名
        /// </summary>
        public string project_name
        {
            get { return _project_name; }
            set
            {
                if (_project_name == value) { return; }
                _project_name = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 売上日付
        /// </summary>
        public System.Nullable<System.DateTime> sales_date
        {
            get { return _sales_date; }
            set
            {
                if (_sales_date == value) { return; }
                _sales_date = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 品種
        /// </summary>
        public string variety_name
        {
            get { return _variety_name; }
            set
            {
                if (_variety_name == value) { return; }
                _variety_name = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 売上金額
        /// </summary>
        public System.Nullable<decimal> sales_amount
        {
            get { return _sales_amount; }
            set
            {
                if (_sales_amount == value) { return; }
                _sales_amount = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 原価
        /// </summary>
        public System.Nullable<decimal> total_cost
        {
            get { return _total_cost; }
            set
            {
                if (_total_cost == value) { return; }
                // Cost, gross profit amount and gross profit rate are independent stored values;
                // this class does not compute profit from sales_amount and total_cost.
                _total_cost = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 粗利金額
        /// </summary>
        public System.Nullable<decimal> gross_profit_amount
        {
            get { return _gross_profit_amount; }
            set
            {
                if (_gross_profit_amount == value) { return; }
                _gross_profit_amount = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 粗利率
        /// </summary>
        public System.Nullable<float> gross_profit_rate
        {
            get { return _gross_profit_rate; }
            set
            {
                // Nullable<float> == compares by value, so a NaN rate never equals itself and is
                // re-raised on every assignment.
                if (_gross_profit_rate == value) { return; }
                _gross_profit_rate = value;
                this.RaisePropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// 登録時のValidation
        /// </summary>
        /// <returns></returns>
        public bool IsRegistValid()
        {
            // True only when all four validators return string.Empty.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 登録時のValidation
        /// </summary>
        /// <returns></returns>
        public List<string> RegistValid()
        {
            // Four entries in the order start, end, supplier, variety; each is either a message or
            // string.Empty.
            List<string> result = new List<string>
            {
                TargetYmFromValidation(),
                TargetYmToValidation(),
                SupplierCdValidation(),
                VarietyValidation()
            };
            // Passing entries are removed, so the count reflects errors only.
            result.RemoveAll(s => s == string.Empty);
            return result;
        }

        /// <summary>
        /// 期間開始のValidation
        /// </summary>
        /// <returns></returns>
        private string TargetYmFromValidation()
        {
            string columnCaption = "期間開始";

            //必須チェック
            if (string.IsNullOrWhiteSpace(this.target_ym_from.ToString()))
            {
                // Null start date: Nullable<DateTime>.ToString() gives an empty string, which the
                // whitespace test catches.
                return GetErrorMessage(MessageError.E0001, columnCaption);
            }

            //有効な日付チェック
            System.DateTime date;
            if (!System.DateTime.TryParse(this.target_ym_from.ToString(), out date))
            {
                return GetErrorMessage(MessageError.E0038, columnCaption, "日付");
            }
            return string.Empty;
        }

        /// <summary>
        /// 期間終了のValidation
        /// </summary>
        /// <returns></returns>
        private string TargetYmToValidation()
        {
            string columnCaption = "期間終了";

            //必須チェック
            if (string.IsNullOrWhiteSpace(this.target_ym_to.ToString()))
            {
                return GetErrorMessage(MessageError.E0001, columnCaption);
            }

            //有効な日付チェック
            System.DateTime date;
            if (!System.DateTime.TryParse(this.target_ym_to.ToString(), out date))
            {
                return GetErrorMessage(MessageError.E0038, columnCaption, "日付");
            }

            // Lifted comparison: if the start is null the result is false, so no order error is
            // raised and no .Value access can throw; the start's own required error covers that
            // case. Equal dates pass, and there is no one-year limit on the span here.
            if (this.target_ym_to < this.target_ym_from)
            {
                return GetErrorMessage(MessageError.E0031);
            }
            return string.Empty;
        }

        /// <summary>
        /// 仕入先コードのValidation
        /// </summary>
        /// <returns></returns>
        private string SupplierCdValidation()
        {
            string attributeCaption = "仕入先";

            // A null, empty or whitespace-only code passes, so leaving the supplier code blank is
            // allowed.
            if (this.h_supplier_cd == null || string.IsNullOrWhiteSpace(this.h_supplier_cd)) { return string.Empty; }
            
            //半角英数字のみかをを確認
            if (!ValidationString.IsAlphaNumChar(this.h_supplier_cd))
            {
                // Returned when ValidationString.IsAlphaNumChar rejects the text; the caption and
                // the half-width alphanumeric wording are passed with E0038.
                return GetErrorMessage(MessageError.E0038, attributeCaption, "半角英数");
            }
            return string.Empty;
        }

        /// <summary>
        /// 品種コードのValidation
        /// </summary>
        /// <returns></returns>
        private string VarietyValidation()
        {
            string attributeCaption = "品種";

            // Same optional rule for the variety code: a blank code passes, otherwise it must
            // satisfy ValidationString.IsAlphaNumChar.
            if (this.h_varieties_code == null || string.IsNullOrWhiteSpace(this.h_varieties_code)) { return string.Empty; }
            //半角英数字のみかをを確認
            if (!ValidationString.IsAlphaNumChar(this.h_varieties_code))
            {
                return GetErrorMessage(MessageError.E0038, attributeCaption, "半角英数");
            }
            return string.Empty;
        }

    }
}
