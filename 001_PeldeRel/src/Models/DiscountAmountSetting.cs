/*
 * Holds the values of one discount-amount entry as bindable properties. Each setter returns early
 * on an unchanged value; otherwise it stores the value and raises PropertyChanged through the
 * Livet NotificationObject base. A few read-only properties turn stored byte codes into display
 * names through the tax enums. The CostAmount setter switches IsCostEnabled off when the cost
 * becomes zero. No property here computes an amount from another, so the totals, tax, cost and
 * profit figures only ever hold what callers assign. Validation runs through IDataErrorInfo: a
 * binding asks the indexer about one property name at a time, and four properties get a range
 * check whose text comes from ShowMessage with error E0045.
 */
using PeldeRel.Helpers;
using PeldeRel.Enums;
using Livet;
using System.ComponentModel;

namespace PeldeRel.Models
{
    /// <summary>
    ///  割引額設定モデルクラス
    /// </summary>
    public class DiscountAmountSetting : NotificationObject, IDataErrorInfo
    {
        #region メンバ定義

        /// <summary> 明細金額(プロジェクト明細の割引後合計金額+割引額の合計)</summary>
        private decimal? _detailAmount;

        /// <summary> 割引額（指定値引きする金額）</summary>
        private int? _discountAmount;

        /// <summary> 税込出荷前金額</summary>
        private decimal? _totalIncludingTax;

        /// <summary> 消費税</summary>
        private decimal? _taxAmount;

        /// <summary> T：課税区分 </summary>
        private byte? _cTaxClassification;

        /// <summary> T：課税単位名 </summary>
        private byte? _CTaxableUnitName;

        /// <summary> T：課税端数処理 </summary>
        private byte? _CTaxFractionProcessing;

        /// <summary> T：端数処理位置 </summary>
        private byte? _cRoundingFractional;

        /// <summary> T：端数処理</summary>
        private byte? _CFractionalProcessing;

        /// <summary> 原価金額計算チェック</summary>
        private bool _isCostFunctionFlag;

        /// <summary> 原価金額</summary>
        private decimal? _costAmount;

        /// <summary> 粗利額</summary>
        private int? _grossProfitAmount;

        /// <summary> 粗利率</summary>
        private double? _grossProfitRate;

        /// <summary>原価金額編集可否</summary>
        private bool _isCostEnabled;

        /// <summary>税込調整後金額</summary>
        private decimal? _priceAfterAdjustmentTaxIncluded;

        /// <summary>税抜調整後金額</summary>
        private decimal? _priceAfterAdjustmentTaxExcluded;

        /// <summary>粗利率設定</summary>
        private double? _grossProfitRatePreference;

        /// <summary>掛率設定</summary>
        private double? _markupRatePreference;

        /// <summary>割引額</summary>
        private decimal? _requiredDiscountAmount;

        /// <summary>税率</summary>
        private decimal? _taxRate;

        /// <summary>粗利率設定Max</summary>
        private double? _grossProfitRatePreferenceMax;

        private decimal? _totalAmountExempt;

        #endregion

        #region プロパティ
        /// <summary>明細金額(プロジェクト明細の割引後合計金額+割引額の合計)</summary>
        public decimal? DetailAmount
        {
            get
            {
                return _detailAmount;
            }
            set
            {
                // Lifted equality treats two nulls as equal and a null as unequal to any number,
                // so going between null and 0 still counts as a change and notifies.
                if (_detailAmount == value)
                { return; }
                _detailAmount = value;
                // Raised only after the field is stored, so a handler that reads DetailAmount in
                // response sees the new value.
                RaisePropertyChanged();
            }
        }

        /// <summary>割引額（指定値引きする金額）</summary>
        public int? DiscountAmount
        {
            get
            {
                return _discountAmount;
            }
            set
            {
                if (_discountAmount == value)
                { return; }
                _discountAmount = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>税込出荷前金額</summary>
        public decimal? TotalIncludingTax
        {
            get
            {
                return _totalIncludingTax;
            }
            set
            {
                if (_totalIncludingTax == value)
                { return; }
                _totalIncludingTax = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>消費税</summary>
        public decimal? TaxAmount
        {
            get
            {
                return _taxAmount;
            }
            set
            {
                if (_taxAmount == value)
                { return; }
                _taxAmount = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>T：課税区分 </summary>
        public byte? CTaxClassification
        {
            get
            {
                return _cTaxClassification;
            }
            set
            {
                if (_cTaxClassification == value)
                { return; }
                _cTaxClassification = value;
                RaisePropertyChanged();
            }
        }

        /// <summary> 課税区分</summary>
        public string DispCTaxClassification
        {
            get
            {
                // A new converter over TaxRelatedEnum.TaxKbn is built on every read, so the text
                // always follows the current _cTaxClassification. This property has no field of
                // its own and no setter raises a notification naming it.
                EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(TaxRelatedEnum.TaxKbn));
                return converter.ConvertToString(_cTaxClassification);
            }
        }

        /// <summary>T：課税単位名 </summary>
        public byte? CTaxableUnitName
        {
            get
            {
                return _CTaxableUnitName;
            }
            set
            {
                if (_CTaxableUnitName == value)
                { return; }
                _CTaxableUnitName = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>T：課税端数処理 </summary>
        public byte? CTaxFractionProcessing
        {
            get
            {
                return _CTaxFractionProcessing;
            }
            set
            {
                if (_CTaxFractionProcessing == value)
                { return; }
                _CTaxFractionProcessing = value;
                RaisePropertyChanged();
            }
        }

        /// <summary> T：課税端数処理</summary>
        public string STaxFractionProcessingName
        {
            get
            {
                // Null and 0 both give an empty string, so a code of 0 is never looked up. Any
                // code above 0, for example 3, is cast straight to TaxRounding and its display
                // name returned. The cast itself does not check that a matching member exists.
                if ((CTaxFractionProcessing.HasValue) && (CTaxFractionProcessing.Value > 0))
                {
                    return EnumDisplayName.GetName((TaxRelatedEnum.TaxRounding)CTaxFractionProcessing.Value);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary> T：課税単位名</summary>
        public string STaxableUnitName
        {
            get
            {
                // Same rule as STaxFractionProcessingName: null or 0 gives an empty string, and
                // any positive code is cast to TaxationUnit before the name lookup.
                if ((CTaxableUnitName.HasValue) && (CTaxableUnitName.Value > 0))
                {
                    return EnumDisplayName.GetName((TaxRelatedEnum.TaxationUnit)CTaxableUnitName.Value);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>T：端数処理位置 </summary>
        public byte? CRoundingFractional
        {
            get
            {
                return _cRoundingFractional;
            }
            set
            {
                // A null assignment is dropped before anything else, so once this property holds a
                // code it cannot be cleared back to null through the setter. Only the field's
                // initial state is null.
                if (!value.HasValue)
                { return; }

                if (_cRoundingFractional == value)
                { return; }
                _cRoundingFractional = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>T：端数処理 </summary>
        public byte? CFractionalProcessing
        {
            get
            {
                return _CFractionalProcessing;
            }
            set
            {
                // As with CRoundingFractional, null is ignored before the equality check, so the
                // stored code survives a null assignment and no notification is raised.
                if (!value.HasValue)
                { return; }

                if (_CFractionalProcessing == value)
                { return; }
                _CFractionalProcessing = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>原価金額計算チェック </summary>
        public bool IsCostFunctionFlag
        {
            get
            {
                return _isCostFunctionFlag;
            }
            set
            {
                if (_isCostFunctionFlag == value)
                { return; }
                _isCostFunctionFlag = value;
                RaisePropertyChanged();
            }
        }

        /// <summary> 原価金額</summary>
        public decimal? CostAmount
        {
            get
            {
                return _costAmount;
            }
            set
            {
                if (_costAmount == value)
                { return; }
                _costAmount = value;
                // A cost of exactly 0 also turns IsCostEnabled off, and that notification fires
                // before this property's own. A null or non-zero cost leaves IsCostEnabled as it
                // is, so nothing in this setter switches it back on.
                if (_costAmount == 0)
                {
                    IsCostEnabled = false;
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>粗利額</summary>
        public int? GrossProfitAmount
        {
            get
            {
                return _grossProfitAmount;
            }
            set
            {
                if (_grossProfitAmount == value)
                { return; }
                _grossProfitAmount = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>粗利率</summary>
        public double? GrossProfitRate
        {
            get
            {
                return _grossProfitRate;
            }
            set
            {
                // Stored without any range check. The indexer validates only the two adjusted
                // prices and the two preference rates, so a rate assigned here outside 0 to 100 is
                // accepted.
                if (_grossProfitRate == value)
                { return; }
                _grossProfitRate = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>原価金額編集可否</summary>
        public bool IsCostEnabled
        {
            get
            {
                return _isCostEnabled;
            }
            set
            {
                if (_isCostEnabled == value)
                { return; }
                _isCostEnabled = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>調整後金額(税込)</summary>
        public decimal? PriceAfterAdjustmentTaxIncluded
        {
            get
            {
                return _priceAfterAdjustmentTaxIncluded;
            }
            set
            {
                if (_priceAfterAdjustmentTaxIncluded == value)
                {
                    return;
                }
                _priceAfterAdjustmentTaxIncluded = value;
                RaisePropertyChanged();
            }
        }

        /// <summary> 調整後金額(税抜)</summary>
        public decimal? PriceAfterAdjustmentTaxExcluded
        {
            get
            {
                return _priceAfterAdjustmentTaxExcluded;
            }
            set
            {
                if (_priceAfterAdjustmentTaxExcluded == value)
                {
                    return;
                }
                _priceAfterAdjustmentTaxExcluded = value;
                RaisePropertyChanged();
            }
        }

        /// <summary> 粗利率設定</summary>
        public double? GrossProfitRatePreference
        {
            get
            {
                return _grossProfitRatePreference;
            }
            set
            {
                if (_grossProfitRatePreference == value)
                {
                    return;
                }
                _grossProfitRatePreference = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>掛率設定</summary>
        public double? MarkupRatePreference
        {
            get
            {
                return _markupRatePreference;
            }
            set
            {
                if (_markupRatePreference == value)
                {
                    return;
                }
                _markupRatePreference = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>割引額</summary>
        public decimal? RequiredDiscountAmount
        {
            get
            {
                return _requiredDiscountAmount;
            }
            set
            {
                if (_requiredDiscountAmount == value)
                { return; }
                // Decimal, unlike the int? DiscountAmount, so a fractional amount is kept as given
                // here.
                _requiredDiscountAmount = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>税率 </summary>
        public decimal? tax_rate
        {
            get
            {
                return _taxRate;
            }
            set
            {
                // Same rule as the other setters written as an inequality: the store and the
                // notification happen only when the value differs, null included.
                if (_taxRate != value)
                {
                    _taxRate = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary> 粗利率設定Max</summary>
        public double? GrossProfitRatePreferenceMax
        {
            get
            {
                return _grossProfitRatePreferenceMax;
            }
            set
            {
                if (_grossProfitRatePreferenceMax == value)
                {
                    return;
                }
                _grossProfitRatePreferenceMax = value;
                RaisePropertyChanged();
            }
        }

        public decimal? TotalAmountExempt
        {
            get
            {
                return _totalAmountExempt;
            }
            set
            {
                if (_totalAmountExempt == value)
                { return; }
                _totalAmountExempt = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region IDataErrorInfo メンバ

        public string Error
        {
            // Null means the object as a whole has no error; every message comes per property from
            // the indexer below.
            get { return null; }
        }

        public string this[string propertyName]
        {
            get
            {
                // A null result tells the binding the property is valid. Names the switch does not
                // handle stay valid, and so does any handled property whose value is null.
                string result = null;

                switch (propertyName)
                {
                    #region 調整後金額(税込)
                    // Each case checks only a non-null value, so an empty tax-included price never
                    // produces an error.
                    case "PriceAfterAdjustmentTaxIncluded":
                        {
                            if (this.PriceAfterAdjustmentTaxIncluded != null)
                            {
                                // The upper bound is the tax-included pre-shipment total. If that
                                // total is null, the lifted < yields false and only the negative
                                // check can fail.
                                decimal? WdecTotalAmount = this.TotalIncludingTax;
                                // Both ends are inclusive. With TotalIncludingTax at 10000, an
                                // entry of 12000 fails because 10000 < 12000, while 0 and 10000
                                // both pass.
                                if ((this.PriceAfterAdjustmentTaxIncluded < 0) || (WdecTotalAmount < this.PriceAfterAdjustmentTaxIncluded))
                                {
                                    // E0045 receives the item name, the lower limit and the total
                                    // formatted with N0 in the current culture, for example
                                    // 10,000円 for 10000. A null total formats as an empty string.
                                    result = ShowMessage.GetErrorMessage(MessageError.E0045, new string[]
                                        {"税込調整後金額","0円",string.Format("{0:N0}円",WdecTotalAmount)});
                                }
                            }
                            break;
                        }
                    #endregion
                    #region 調整後金額(税抜)
                    case "PriceAfterAdjustmentTaxExcluded":
                        {
                            if (this.PriceAfterAdjustmentTaxExcluded != null)
                            {
                                // This case also takes TotalIncludingTax as its upper bound and
                                // treats a null total the same way as the tax-included case above.
                                decimal? WdecTotalAmount = this.TotalIncludingTax;
                                if ((PriceAfterAdjustmentTaxExcluded < 0) || (WdecTotalAmount < PriceAfterAdjustmentTaxExcluded))
                                {
                                    result = ShowMessage.GetErrorMessage(MessageError.E0045, new string[]
                                        {"税抜調整後金額","0円",string.Format("{0:N0}円",WdecTotalAmount)});
                                }
                            }
                            break;
                        }
                    #endregion
                    #region 粗利率設定
                    case "GrossProfitRatePreference":
                        {
                            if (this.GrossProfitRatePreference != null)
                            {
                                // The upper limit comes from GrossProfitRatePreferenceMax. When
                                // that maximum is null the comparison is false and only a negative
                                // rate is rejected. With a maximum of 40, the value 40 passes and
                                // 40.5 fails.
                                if ((0 > this.GrossProfitRatePreference) || (this.GrossProfitRatePreferenceMax < this.GrossProfitRatePreference))
                                {
                                    // The maximum is appended as its default double text, so a
                                    // maximum of 40 is shown as 40%.
                                    result = ShowMessage.GetErrorMessage(MessageError.E0045, new string[] { "粗利率設定", "0%", this.GrossProfitRatePreferenceMax + "%" });
                                }
                            }
                            break;
                        }
                    #endregion
                    #region 掛率設定
                    case "MarkupRatePreference":
                        {
                            if (this.MarkupRatePreference != null)
                            {
                                // Fixed inclusive range of 0 to 100: the values 0 and 100 pass,
                                // while -1 and 100.5 fail.
                                if ((0 > this.MarkupRatePreference) || (100 < this.MarkupRatePreference))
                                {
                                    result = ShowMessage.GetErrorMessage(MessageError.E0045, new string[] { "掛率設定", "0%", "100%" });
                                }
                            }
                            break;
                        }
                        #endregion
                }
                // Only the property being asked about is checked. A change to TotalIncludingTax or
                // GrossProfitRatePreferenceMax therefore does not by itself re-evaluate the
                // dependent fields; they are checked again when their own binding queries the
                // indexer.
                return result;
            }
        }
        #endregion
    }
}
