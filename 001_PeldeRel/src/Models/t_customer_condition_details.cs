/*
 * Represents one line of a customer extraction condition as bindable properties. A line has an
 * item selector, comparison values in text, date, flag, name and integer forms, and a conjunction
 * with opening and closing parentheses, several of these paired with a key/value source. It also
 * carries many object-typed Selected* values in numbered twins. Every setter stores and notifies
 * only on change via Livet's NotificationObject. Callers validate the line with RegistValid or
 * IsRegistValid, test for emptiness with IsBlankLine, and take a shallow copy with Clone.
 */
using System;
using System.Collections.Generic;
using Livet;
using PeldeRel.Enums;
using PeldeRel.Helpers;

namespace PeldeRel.Models
{
    /// <summary>
    /// 顧客抽出条件の明細行
    /// </summary>
    public class t_customer_condition_details : NotificationObject
    {
        /// <summary>
        /// IsBlankLine reads this text form; the matching _source pair below is not consulted
        /// there.
        /// </summary>
        private string _after_parenthesis;
        public string after_parenthesis
        {
            get { return _after_parenthesis; }
            set
            {
                if (_after_parenthesis == value) return;
                _after_parenthesis = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A KeyValuePair is a struct, so this property is never null. Its default has a null Key
        /// and a null Value.
        /// </summary>
        private KeyValuePair<string, string> _after_parenthesis_source;
        public KeyValuePair<string, string> after_parenthesis_source
        {
            get { return _after_parenthesis_source; }
            set
            {
                // KeyValuePair does not override Equals, so ValueType.Equals compares Key and
                // Value field by field. A new pair holding equal strings counts as unchanged and
                // raises nothing.
                if (_after_parenthesis_source.Equals(value)) return;
                _after_parenthesis_source = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// IsBlankLine uses IsNullOrEmpty on this field, so a single space makes the line
        /// non-blank.
        /// </summary>
        private string _comparing_value_1;
        public string comparing_value_1
        {
            get { return _comparing_value_1; }
            set
            {
                if (_comparing_value_1 == value) return;
                _comparing_value_1 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Stored separately from comparing_value_1. Setting one form does not update the other,
        /// and IsBlankLine ignores this date form.
        /// </summary>
        private DateTime? _comparing_value_1_datetime;
        public DateTime? comparing_value_1_datetime
        {
            get { return _comparing_value_1_datetime; }
            set
            {
                if (_comparing_value_1_datetime == value) return;
                _comparing_value_1_datetime = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A plain bool that defaults to false. IsBlankLine does not read it, so a true flag alone
        /// leaves the line blank.
        /// </summary>
        private bool _comparing_value_1_flag;
        public bool comparing_value_1_flag
        {
            get { return _comparing_value_1_flag; }
            set
            {
                if (_comparing_value_1_flag == value) return;
                _comparing_value_1_flag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Separate from comparing_value_1 and ignored by IsBlankLine.
        /// </summary>
        private string _comparing_value_1_name;
        public string comparing_value_1_name
        {
            get { return _comparing_value_1_name; }
            set
            {
                if (_comparing_value_1_name == value) return;
                _comparing_value_1_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Second text comparison value. Together with its datetime form it follows the same
        /// independent-storage rule as comparing_value_1.
        /// </summary>
        private string _comparing_value_2;
        public string comparing_value_2
        {
            get { return _comparing_value_2; }
            set
            {
                if (_comparing_value_2 == value) return;
                _comparing_value_2 = value;
                RaisePropertyChanged();
            }
        }

        private DateTime? _comparing_value_2_datetime;
        public DateTime? comparing_value_2_datetime
        {
            get { return _comparing_value_2_datetime; }
            set
            {
                if (_comparing_value_2_datetime == value) return;
                _comparing_value_2_datetime = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The only integer comparison value. Null counts as empty in IsBlankLine.
        /// </summary>
        private int? _comparing_value_3;
        public int? comparing_value_3
        {
            get { return _comparing_value_3; }
            set
            {
                if (_comparing_value_3 == value) return;
                _comparing_value_3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Text form read by IsBlankLine. conjunction_source is stored independently, and nothing
        /// in this class keeps the two in step.
        /// </summary>
        private string _conjunction;
        public string conjunction
        {
            get { return _conjunction; }
            set
            {
                if (_conjunction == value) return;
                _conjunction = value;
                RaisePropertyChanged();
            }
        }

        private KeyValuePair<string, string> _conjunction_source;
        public KeyValuePair<string, string> conjunction_source
        {
            get { return _conjunction_source; }
            set
            {
                if (_conjunction_source.Equals(value)) return;
                _conjunction_source = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Display pair with the same struct equality as the _source pairs. IsBlankLine ignores it.
        /// </summary>
        private KeyValuePair<string, string> _DispComparingValue3;
        public KeyValuePair<string, string> DispComparingValue3
        {
            get { return _DispComparingValue3; }
            set
            {
                if (_DispComparingValue3.Equals(value)) return;
                _DispComparingValue3 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Display pair for the item. It is stored apart from item, and setting one does not change
        /// the other.
        /// </summary>
        private KeyValuePair<string, string> _Dispitem;
        public KeyValuePair<string, string> Dispitem
        {
            get { return _Dispitem; }
            set
            {
                if (_Dispitem.Equals(value)) return;
                _Dispitem = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Stored and notified only; no method here sets or reads it.
        /// </summary>
        private bool _IsChanged;
        public bool IsChanged
        {
            get { return _IsChanged; }
            set
            {
                if (_IsChanged == value) return;
                _IsChanged = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Null means no item. ItemValidation rejects null, and IsBlankLine counts null as empty.
        /// </summary>
        private int? _item;
        public int? item
        {
            get { return _item; }
            set
            {
                if (_item == value) return;
                _item = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// A non-nullable int that defaults to 0. No check or method in this class reads it.
        /// </summary>
        private int _Order;
        public int Order
        {
            get { return _Order; }
            set
            {
                if (_Order == value) return;
                _Order = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Text form read by IsBlankLine. previous_parenthesis_source is stored separately.
        /// </summary>
        private string _previous_parenthesis;
        public string previous_parenthesis
        {
            get { return _previous_parenthesis; }
            set
            {
                if (_previous_parenthesis == value) return;
                _previous_parenthesis = value;
                RaisePropertyChanged();
            }
        }

        private KeyValuePair<string, string> _previous_parenthesis_source;
        public KeyValuePair<string, string> previous_parenthesis_source
        {
            get { return _previous_parenthesis_source; }
            set
            {
                if (_previous_parenthesis_source.Equals(value)) return;
                _previous_parenthesis_source = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedAmountRoundDigits;
        public object SelectedAmountRoundDigits
        {
            get { return _SelectedAmountRoundDigits; }
            set
            {
                // The static type here is object, so == compares references. A different boxed
                // instance holding an equal value still counts as a change and notifies, while the
                // very same instance is ignored. Every object-typed Selected* setter below uses
                // this check.
                if (_SelectedAmountRoundDigits == value) return;
                _SelectedAmountRoundDigits = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Each Selected* value has a separately stored twin with suffix 2, and setting one leaves
        /// the other as it was.
        /// </summary>
        private object _SelectedAmountRoundDigits2;
        public object SelectedAmountRoundDigits2
        {
            get { return _SelectedAmountRoundDigits2; }
            set
            {
                if (_SelectedAmountRoundDigits2 == value) return;
                _SelectedAmountRoundDigits2 = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedAmountRounding;
        public object SelectedAmountRounding
        {
            get { return _SelectedAmountRounding; }
            set
            {
                if (_SelectedAmountRounding == value) return;
                _SelectedAmountRounding = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedAmountRounding2;
        public object SelectedAmountRounding2
        {
            get { return _SelectedAmountRounding2; }
            set
            {
                if (_SelectedAmountRounding2 == value) return;
                _SelectedAmountRounding2 = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedClosingDate;
        public object SelectedClosingDate
        {
            get { return _SelectedClosingDate; }
            set
            {
                if (_SelectedClosingDate == value) return;
                _SelectedClosingDate = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedClosingDate2;
        public object SelectedClosingDate2
        {
            get { return _SelectedClosingDate2; }
            set
            {
                if (_SelectedClosingDate2 == value) return;
                _SelectedClosingDate2 = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedPaymentDate;
        public object SelectedPaymentDate
        {
            get { return _SelectedPaymentDate; }
            set
            {
                if (_SelectedPaymentDate == value) return;
                _SelectedPaymentDate = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedPaymentDate2;
        public object SelectedPaymentDate2
        {
            get { return _SelectedPaymentDate2; }
            set
            {
                if (_SelectedPaymentDate2 == value) return;
                _SelectedPaymentDate2 = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedPaymentKbn;
        public object SelectedPaymentKbn
        {
            get { return _SelectedPaymentKbn; }
            set
            {
                if (_SelectedPaymentKbn == value) return;
                _SelectedPaymentKbn = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedPaymentMonth;
        public object SelectedPaymentMonth
        {
            get { return _SelectedPaymentMonth; }
            set
            {
                if (_SelectedPaymentMonth == value) return;
                _SelectedPaymentMonth = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedPaymentMonth2;
        public object SelectedPaymentMonth2
        {
            get { return _SelectedPaymentMonth2; }
            set
            {
                if (_SelectedPaymentMonth2 == value) return;
                _SelectedPaymentMonth2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Typed as m_prefectures rather than object. SelectedPrefectures2 is a separate field that
        /// is not linked to this one.
        /// </summary>
        private m_prefectures _SelectedPrefectures;
        /// <summary>
        /// 都道府県マスタ
        /// </summary>
        public m_prefectures SelectedPrefectures
        {
            get { return _SelectedPrefectures; }
            set
            {
                if (_SelectedPrefectures == value) return;
                _SelectedPrefectures = value;
                RaisePropertyChanged();
            }
        }

        private m_prefectures _SelectedPrefectures2;
        public m_prefectures SelectedPrefectures2
        {
            get { return _SelectedPrefectures2; }
            set
            {
                if (_SelectedPrefectures2 == value) return;
                _SelectedPrefectures2 = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedStatus;
        public object SelectedStatus
        {
            get { return _SelectedStatus; }
            set
            {
                if (_SelectedStatus == value) return;
                _SelectedStatus = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedStatus2;
        public object SelectedStatus2
        {
            get { return _SelectedStatus2; }
            set
            {
                if (_SelectedStatus2 == value) return;
                _SelectedStatus2 = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedTaxationUnit;
        public object SelectedTaxationUnit
        {
            get { return _SelectedTaxationUnit; }
            set
            {
                if (_SelectedTaxationUnit == value) return;
                _SelectedTaxationUnit = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedTaxationUnit2;
        public object SelectedTaxationUnit2
        {
            get { return _SelectedTaxationUnit2; }
            set
            {
                if (_SelectedTaxationUnit2 == value) return;
                _SelectedTaxationUnit2 = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedTaxKbn;
        public object SelectedTaxKbn
        {
            get { return _SelectedTaxKbn; }
            set
            {
                if (_SelectedTaxKbn == value) return;
                _SelectedTaxKbn = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedTaxKbn2;
        public object SelectedTaxKbn2
        {
            get { return _SelectedTaxKbn2; }
            set
            {
                if (_SelectedTaxKbn2 == value) return;
                _SelectedTaxKbn2 = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedTaxRounding;
        public object SelectedTaxRounding
        {
            get { return _SelectedTaxRounding; }
            set
            {
                if (_SelectedTaxRounding == value) return;
                _SelectedTaxRounding = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedTaxRounding2;
        public object SelectedTaxRounding2
        {
            get { return _SelectedTaxRounding2; }
            set
            {
                if (_SelectedTaxRounding2 == value) return;
                _SelectedTaxRounding2 = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedType;
        public object SelectedType
        {
            get { return _SelectedType; }
            set
            {
                if (_SelectedType == value) return;
                _SelectedType = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedType2;
        public object SelectedType2
        {
            get { return _SelectedType2; }
            set
            {
                if (_SelectedType2 == value) return;
                _SelectedType2 = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedUnitPriceDecisionKbn;
        public object SelectedUnitPriceDecisionKbn
        {
            get { return _SelectedUnitPriceDecisionKbn; }
            set
            {
                if (_SelectedUnitPriceDecisionKbn == value) return;
                _SelectedUnitPriceDecisionKbn = value;
                RaisePropertyChanged();
            }
        }

        private object _SelectedUnitPriceDecisionKbn2;
        public object SelectedUnitPriceDecisionKbn2
        {
            get { return _SelectedUnitPriceDecisionKbn2; }
            set
            {
                if (_SelectedUnitPriceDecisionKbn2 == value) return;
                _SelectedUnitPriceDecisionKbn2 = value;
                RaisePropertyChanged();
            }
        }

        #region バリデーション
        /// <summary>
        /// バリデーション（項目：必須入力チェック）
        /// </summary>
        private string ItemValidation()
        {
            // Only item is required. A line with an item but no comparison values, parentheses or
            // conjunction passes, and any line that IsBlankLine reports as blank fails here
            // because its item is null.
            if (this.item == null)
            {
                // The field label is passed with code E0001, and the message that comes back is
                // what RegistValid returns.
                return ShowMessage.GetErrorMessage(MessageError.E0001, "項目");
            }
            return string.Empty;
        }

        /// <summary>
        /// 登録バリデーションが成功かどうか
        /// </summary>
        public bool IsRegistValid()
        {
            // Rebuilds the list on every call. The result is true exactly when ItemValidation
            // returned string.Empty.
            return RegistValid().Count == 0;
        }

        /// <summary>
        /// 登録バリデーションリストを返す
        /// </summary>
        public List<string> RegistValid()
        {
            // Same collect-then-strip pattern as the header class: one entry per check, with empty
            // strings removed afterwards.
            var rowValidate = new List<string>()
            {
                ItemValidation(),
            };
            // 文字列を含まないものを削除して返す
            rowValidate.RemoveAll(s => s == string.Empty);
            // Holds either no entries or the single item message.
            return rowValidate;
        }
        #endregion

        /// <summary>
        /// 空行かどうか（項目・比較値・括弧・接続詞がすべて未入力）
        /// </summary>
        public bool IsBlankLine()
        {
            // Checks only these seven values. The datetime, flag and name forms, the _source and
            // display pairs, Order and all Selected* values are ignored, so a line with only
            // comparing_value_1_datetime set still counts as blank. Strings use IsNullOrEmpty, so
            // whitespace counts as content. Example: item null, every checked string null or empty
            // and comparing_value_3 null gives true, while any non-empty conjunction gives false.
            return item == null
                && string.IsNullOrEmpty(comparing_value_1)
                && string.IsNullOrEmpty(comparing_value_2)
                && comparing_value_3 == null
                && string.IsNullOrEmpty(conjunction)
                && string.IsNullOrEmpty(previous_parenthesis)
                && string.IsNullOrEmpty(after_parenthesis);
        }

        /// <summary>
        /// 複製を返します
        /// </summary>
        public t_customer_condition_details Clone()
        {
            // MemberwiseClone makes a shallow copy. Value-type fields and KeyValuePair structs are
            // copied, and strings are shared but immutable. The object-typed Selected* values and
            // the m_prefectures references point to the same instances as the source. Reassigning
            // a property on the clone leaves the original alone, but mutating a shared referenced
            // object shows in both. The copy itself raises no PropertyChanged.
            return (t_customer_condition_details)MemberwiseClone();
        }
    }
}
