/*
 * Holds the search conditions for the per-supplier cost check list, plus the summary figures shown
 * with it, and validates the conditions both field by field and as a whole. Each notifying setter
 * stores a new value and raises PropertyChanged only when the value differs from the old one. The
 * IDataErrorInfo indexer checks just the two period fields. RegistValid runs those two checks plus
 * the supplier-code and variety-code checks and returns the messages that remain. The period start
 * and end setters also notify each other's name, so a bound view re-reads the end field's error
 * whenever either bound changes.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PeldeRel.Models
{
    /// <summary>
    /// 仕入先毎の原価確認一覧の検索条件に使用するクラス。
    /// </summary>
    public class SalesCostCheckListBySupplierCondition : Livet.NotificationObject, IDataErrorInfo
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
            // Raising target_ym_to as well makes a bound view query the indexer for the end field
            // again, because TargetYmToValidation compares the end against this start value;
            // without it an order error could stay shown after the start is moved.
            set
            {
                DateTime? prev = _target_ym_from;
                // Nullable comparison: null equals null, so clearing an already empty start raises
                // nothing.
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
            // Notifies target_ym_from too, mirroring the start setter, so the two period fields
            // are re-validated as a pair.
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
        /// 得意先CD
        /// </summary>
        public string h_supplier_cd
        {
            get
            {
                return _h_supplier_cd;
            }
            set
            {
                string prev = _h_supplier_cd;
                // String == is an ordinal comparison, so a change only in case or in trailing
                // spaces still counts as a new value and is notified.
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
        /// 品種コード
        /// </summary>
        public int? m_varieties_id
        {
            get
            {
                return _m_varieties_id;
            }
            set
            {
                int? prev = _m_varieties_id;
                if (prev == value) return;
                _m_varieties_id = value;
                this.RaisePropertyChanged("m_varieties_id");
            }
        }

        /// <summary>
        /// Backing field for the variety id; no validator reads it, and only h_varieties_code is
        /// checked.
        /// </summary>
        private int? _m_varieties_id;

        /// <summary>
        /// 品種コード
        /// </summary>
        public string h_varieties_code
        {
            get
            {
                return _h_varieties_code;
            }
            set
            {
                string prev = _h_varieties_code;
                if (prev == value) return;
                _h_varieties_code = value;
                this.RaisePropertyChanged("h_varieties_code");
            }
        }

        private string _h_varieties_code;

        /// <summary>
        /// 品種名
        /// </summary>
        public string m_varieties_name
        {
            get
            {
                return _m_varieties_name;
            }
            set
            {
                string prev = _m_varieties_name;
                if (prev == value) return;
                _m_varieties_name = value;
                this.RaisePropertyChanged("m_varieties_name");
            }
        }
        private string _m_varieties_name;

        /// <summary>
        /// 品種
        /// </summary>
        public m_varieties m_varieties { get; set; }

        #region 表示制御用プロパティ
        /// <summary>
        /// ソート条件
        /// </summary>
        public string sort_condition
        {
            // This and the following display-control values are only stored and notified; neither
            // the indexer nor any validator reads them.
            get
            {
                return _sort_condition;
            }
            set
            {
                string prev = _sort_condition;
                if (prev == value) return;
                _sort_condition = value;
                this.RaisePropertyChanged("sort_condition");
            }
        }
        private string _sort_condition;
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
        /// 品種名
        /// </summary> 
        public string variety_name
        {
            get
            {
                return _variety_name;
            }
            set
            {
                string prev = _variety_name;
                if (prev == value) return;
                _variety_name = value;
                this.RaisePropertyChanged("variety_name");
            }
        }
        private string _variety_name;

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
        /// 原価
        /// </summary> 
        public decimal? tab_id1_cost
        {
            get
            {
                return _tab_id1_cost;
            }
            set
            {
                decimal? prev = _tab_id1_cost;
                if (prev == value) return;
                _tab_id1_cost = value;
                this.RaisePropertyChanged("tab_id1_cost");
            }
        }
        private decimal? _tab_id1_cost;

        /// <summary>
        /// 加工費
        /// </summary> 
        public decimal? tab_id2_cost
        {
            get
            {
                return _tab_id2_cost;
            }
            set
            {
                decimal? prev = _tab_id2_cost;
                if (prev == value) return;
                _tab_id2_cost = value;
                this.RaisePropertyChanged("tab_id2_cost");
            }
        }
        private decimal? _tab_id2_cost;
        
        /// <summary>
        /// 運賃
        /// </summary> 
        public decimal? tab_id3_cost
        {
            get
            {
                return _tab_id3_cost;
            }
            set
            {
                decimal? prev = _tab_id3_cost;
                if (prev == value) return;
                _tab_id3_cost = value;
                this.RaisePropertyChanged("tab_id3_cost");
            }
        }
        private decimal? _tab_id3_cost;

        /// <summary>
        /// 合計原価
        /// </summary> 
        public decimal? total_cost
        {
            get
            {
                return _total_cost;
            }
            set
            {
                // Stored as given: no code here derives it from the three tab_id costs, or gross
                // profit from sales_amount.
                decimal? prev = _total_cost;
                if (prev == value) return;
                _total_cost = value;
                this.RaisePropertyChanged("total_cost");
            }
        }
        private decimal? _total_cost;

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
            // The object-level error is always empty, so problems surface only per column or
            // through RegistValid.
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
                // Starts as null, so any column name other than the two below gets null; no
                // per-column check runs for the supplier, variety or display fields, and their
                // codes are checked only by RegistValid.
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
            // Runs all four checks eagerly in this fixed order; each returns string.Empty on
            // success, so before filtering the list holds one entry per check.
            var validResults = new List<string>()
            {
                this.TargetYmFromValidation(),
                this.TargetYmToValidation(),
                this.SupplierCdValidation(),
                this.VarietyValidation(),
            };

            // Drops the passing checks. For example, a missing start with a valid end leaves one
            // message, the E0001 required message for 期間開始, because the end check's order
            // comparison is false when the start is null.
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
            // A null start is already caught above, since the ToString() of a null nullable is an
            // empty string. A set value is formatted with the current culture and parsed back
            // here, and a parse failure yields E0038 with 日付.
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
            // Applies the same required and parse checks as the start, then an order check on the
            // full DateTime values.
            string columnNameFormatted = "期間終了";

            DateTime dt;

            //必須チェック
            if (string.IsNullOrWhiteSpace(target_ym_to.ToString()))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0001, columnNameFormatted);

            //日付に変換できるか
            if (!DateTime.TryParse(target_ym_to.ToString(), out dt))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0038, columnNameFormatted, "日付");



            //開始前を入力できなくする
            if (target_ym_to < target_ym_from)
            {
                // The lifted < is false when either side is null, so an empty start never triggers
                // E0031 here. The comparison uses exact values, not months, so an end even one day
                // before the start fails.
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0031);
            }

            return string.Empty;
        }
        private string SupplierCdValidation()
        {
            //システム名称
            string columnNameFormatted = "得意先";
            // An empty supplier code is optional and passes; only a non-blank code must pass
            // IsAlphaNumChar, otherwise E0038 with 半角英数 is returned.
            if (h_supplier_cd == null || string.IsNullOrWhiteSpace(h_supplier_cd))
                return string.Empty;

            //入力値チェック
            if (!Helpers.ValidationString.IsAlphaNumChar(h_supplier_cd))
                return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0038, columnNameFormatted, "半角英数");

            return string.Empty;
        }
        private string VarietyValidation()
        {
            {
                //システム名称
                string columnNameFormatted = "品種";
                // The same optional rule applies to the variety code; m_varieties_id and
                // m_varieties are not checked at all.
                if (h_varieties_code == null || string.IsNullOrWhiteSpace(h_varieties_code))
                    return string.Empty;

                //入力値チェック
                if (!Helpers.ValidationString.IsAlphaNumChar(h_varieties_code))
                    return Helpers.ShowMessage.GetErrorMessage(Enums.MessageError.E0038, columnNameFormatted, "半角英数");
            }
            return string.Empty;
        }
    }
}
