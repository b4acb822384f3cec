/*
 * Dialog logic that works out a required discount for a discount setting from one of four inputs
 * and hands the setting back when closed with OK. The constructor takes the caller's
 * DiscountAmountSetting, or a fresh one when given null, and Initialize fills the rounding choices
 * with ten-yen units preselected. RoundTheAmountCommand fills both adjusted prices from the
 * totals. DiscountAmountCommand passes a mode string to _discountAmount, which validates,
 * computes, rounds and stores RequiredDiscountAmount. That method also records whether the
 * gross-profit rate was the last successful input, and DialogClose reads that flag to decide
 * whether to keep the rate in the returned setting.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Tools;
using Livet.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    public class Z_7_2ViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Rounding unit chosen in the combo box; RoundTheAmountCommand reads it.
        /// </summary>
        private EnumHolder<AmountTool.AmountRoundDigits> _selectedRoundingAmountSource;
        private DiscountAmountSetting _discountAmountSet;
        /// <summary>
        /// Set by each successful pass through _discountAmount: true only for mode "1", false for
        /// modes "0", "2" and "3". A failed validation returns before this is touched, so the
        /// previous value stays.
        /// </summary>
        private bool _isGrossProfitRatePreferenceFlag = false;
        /// <summary>
        /// Both commands are created on first access and then reused.
        /// </summary>
        private ViewModelCommand _roundTheAmountCommand;
        private ListenerCommand<String> _discountAmountCommand;

        #region Constructor

        /// <summary>
        /// Leaves DiscountAmountSet null and RoundingAmountSource unset, so isCanRoundTheAmount
        /// returns false.
        /// </summary>
        public Z_7_2ViewModel()
        {
        }

        public Z_7_2ViewModel(DiscountAmountSetting inDiscountAmount)
        {
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // A new setting is assigned first so that DiscountAmountSet is never null when the
            // caller passes null.
            this.DiscountAmountSet = new DiscountAmountSetting();

            if (inDiscountAmount != null)
            {
                this.DiscountAmountSet = inDiscountAmount;
            }

            // Raised explicitly because the setter only notifies when the stored reference
            // changes.
            RaisePropertyChanged(() => this.DiscountAmountSet);

            //ウィンドウの初期処理
            Initialize();
        }

        #endregion Constructor

        #region Overridden基底クラスのメソッド
        /// <summary>
        /// 初期値を取得するメソッドをオーバーライドして、
        /// 必要な処理を追加する。
        /// </summary>
        public override void Initialize()
        {
            // 端数処理のコンボボックス表示
            RoundingAmountSource = EnumHelper.ToCollection<AmountTool.AmountRoundDigits>();

            RaisePropertyChanged(() => this.RoundingAmountSource);

            // FirstOrDefault gives null when the collection has no TenYenUnit entry, which leaves
            // the combo box with no selection.
            this.SelectedRoundingAmountSource =
                this.RoundingAmountSource.FirstOrDefault(w => w.Value == AmountTool.AmountRoundDigits.TenYenUnit);
        }
        #endregion Overridden基底クラスのメソッド

        #region Propertyプロパティ

        /// <summary>
        /// 画面表示用の値取得・設定用ラッパープロパティ
        /// </summary>
        public IEnumerable<EnumHolder<AmountTool.AmountRoundDigits>> RoundingAmountSource
        {
            get;
            set;
        }

        /// <summary>
        /// Notifies only when a different holder is assigned, so re-selecting the same entry raises
        /// nothing.
        /// </summary>
        public EnumHolder<AmountTool.AmountRoundDigits> SelectedRoundingAmountSource
        {
            get
            {
                return _selectedRoundingAmountSource;
            }

            set
            {
                if (this._selectedRoundingAmountSource != value)
                {
                    this._selectedRoundingAmountSource = value;
                    RaisePropertyChanged(() => this.SelectedRoundingAmountSource);
                }
            }
        }

        public ViewModelCommand RoundTheAmountCommand
        {
            get
            {
                if (_roundTheAmountCommand == null)
                {
                    // isCanRoundTheAmount supplies CanExecute, so the button is disabled until the
                    // required amounts are present.
                    _roundTheAmountCommand = new ViewModelCommand(_roundTheAmountSet, isCanRoundTheAmount);
                }

                return _roundTheAmountCommand;
            }
        }

        /// <summary>
        /// コマンドクリックできるかどうか
        /// </summary>
        /// <returns></returns>
        private bool isCanRoundTheAmount()
        {
            // All three values must be non-null before rounding is offered; any one missing
            // disables the command.
            if (DiscountAmountSet == null)
            {
                return false;
            }

            if (DiscountAmountSet.TotalIncludingTax == null)
            {
                return false;
            }

            if (DiscountAmountSet.CTaxFractionProcessing == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 金額を丸める
        /// </summary>
        private void _roundTheAmountSet()
        {
            // The enum value of the selected holder is cast to byte and used as the rounding
            // argument for both amounts.
            var roundDigitsEnumHolder = this.SelectedRoundingAmountSource;
            // The tax-included total is rounded into the tax-included adjusted price, with 2 as
            // the fixed third argument.
            decimal roundTheAmount = AmountTool.RoundTheAmount(this.DiscountAmountSet.TotalIncludingTax, (byte)roundDigitsEnumHolder.Value, 2);
            this.DiscountAmountSet.PriceAfterAdjustmentTaxIncluded = roundTheAmount;

            // The pre-tax detail amount is rounded the same way into the tax-excluded adjusted
            // price.
            roundTheAmount = AmountTool.RoundTheAmount(this.DiscountAmountSet.DetailAmount, (byte)roundDigitsEnumHolder.Value, 2);
            this.DiscountAmountSet.PriceAfterAdjustmentTaxExcluded = roundTheAmount;

            // Notification is raised on the whole setting after both adjusted prices are written.
            this.RaisePropertyChanged(() => this.DiscountAmountSet);
        }

        public ListenerCommand<String> DiscountAmountCommand
        {
            get
            {
                if (this._discountAmountCommand == null)
                {
                    // The command parameter is the mode string that _discountAmount switches on.
                    this._discountAmountCommand = new ListenerCommand<string>(_discountAmount);
                }

                return this._discountAmountCommand;
            }
        }

        /// <summary>
        /// 値引額を算出する。
        /// </summary>
        /// <param name="param"></param>
        private void _discountAmount(string param)
        {
            const int TAX_RATE_CALCULATION_UNIT = 100;
            const int FOUR_FRACTION_DIGITS_CALCULATION_NUMBER = 1;
            string[] messageParameter;
            // Starts at 0, so an unknown mode, or a mode whose null-guard skips the calculation,
            // stores a discount of 0.
            decimal? requiredDiscountAmount = 0;

            // Modes: "0" from the tax-included adjusted price, "3" from the tax-excluded adjusted
            // price, "1" from the gross-profit rate, "2" from the markup rate.
            switch (param)
            {
                case "0":
                    if (this.DiscountAmountSet.PriceAfterAdjustmentTaxIncluded == null)
                    {
                        new CustomMessagebox(MessageError.E0001, "税込調整後金額").ShowError();
                        return;
                    }

                    // The adjusted price must lie between 0 and the tax-included total. When the
                    // total is null, the lifted comparison is false and this check passes.
                    if ((0 > this.DiscountAmountSet.PriceAfterAdjustmentTaxIncluded) ||
                        (this.DiscountAmountSet.TotalIncludingTax < this.DiscountAmountSet.PriceAfterAdjustmentTaxIncluded))
                    {
                        messageParameter = new string[3] { "税込調整後金額", "0円", String.Format("{0:N0}円", this.DiscountAmountSet.TotalIncludingTax) };
                        new CustomMessagebox(MessageError.E0045, messageParameter).ShowError();
                        return;
                    }

                    // 粗利
                    if (this.DiscountAmountSet.DetailAmount != null && this.DiscountAmountSet.CTaxClassification != null && this.DiscountAmountSet.CTaxFractionProcessing != null)
                    {
                        // With the Excluded classification the difference includes tax, so it is
                        // divided by (1 + rate/100) in double arithmetic. Example: total 11000,
                        // adjusted 10000, rate 10 gives 1000 / 1.1 = 909.09…, which the fraction
                        // rule then rounds.
                        if ((TaxRelatedEnum.TaxKbn)(byte)this.DiscountAmountSet.CTaxClassification == TaxRelatedEnum.TaxKbn.Excluded)
                        {
                            requiredDiscountAmount = (decimal)((double)
                                (((this.DiscountAmountSet.TotalIncludingTax
                                - this.DiscountAmountSet.PriceAfterAdjustmentTaxIncluded) == null)
                                ? (decimal?)null : (this.DiscountAmountSet.TotalIncludingTax - this.DiscountAmountSet.PriceAfterAdjustmentTaxIncluded)) /
                                (1 + (double)
                                ((this.DiscountAmountSet.tax_rate == null) ?
                                (decimal?)null :
                                (this.DiscountAmountSet.tax_rate / (decimal)TAX_RATE_CALCULATION_UNIT))));
                        }
                        else
                        {
                            // For any other classification the full tax-included difference is the
                            // discount, with no tax removed.
                            requiredDiscountAmount = (this.DiscountAmountSet.TotalIncludingTax - this.DiscountAmountSet.PriceAfterAdjustmentTaxIncluded);
                        }

                        // The fraction rule code is cast straight to byte. The enclosing check
                        // ensures CTaxFractionProcessing is not null here.
                        requiredDiscountAmount = RoundTheAmount(requiredDiscountAmount, (byte)this.DiscountAmountSet.CTaxFractionProcessing);
                    }

                    // A price-based result means no gross-profit rate is kept on OK.
                    this._isGrossProfitRatePreferenceFlag = false;
                    break;
                case "3":
                    if (this.DiscountAmountSet.PriceAfterAdjustmentTaxExcluded == null)
                    {
                        new CustomMessagebox(MessageError.E0001, "税抜調整後金額").ShowError();
                        return;
                    }

                    // The tax-excluded adjusted price must lie between 0 and DetailAmount.
                    if ((0 > this.DiscountAmountSet.PriceAfterAdjustmentTaxExcluded) ||
                        (this.DiscountAmountSet.DetailAmount < this.DiscountAmountSet.PriceAfterAdjustmentTaxExcluded))
                    {
                        messageParameter = new string[3] { "税抜調整後金額", "0円", String.Format("{0:N0}円", this.DiscountAmountSet.DetailAmount) };
                        new CustomMessagebox(MessageError.E0045, messageParameter).ShowError();
                        return;
                    }

                    // 粗利
                    if (this.DiscountAmountSet.DetailAmount != null && this.DiscountAmountSet.CTaxClassification != null && this.DiscountAmountSet.CTaxFractionProcessing != null)
                    {
                        // As in case "0", CTaxClassification is null-checked before this cast.
                        if ((TaxRelatedEnum.TaxKbn)(byte)this.DiscountAmountSet.CTaxClassification == TaxRelatedEnum.TaxKbn.Excluded)
                        {
                            // With Excluded tax the pre-tax difference is already the discount.
                            requiredDiscountAmount =
                                (this.DiscountAmountSet.DetailAmount - this.DiscountAmountSet.PriceAfterAdjustmentTaxExcluded);
                        }
                        else
                        {
                            // For any other classification the pre-tax difference is grossed up by
                            // the tax rate. Example: DetailAmount 10000, adjusted 9000, rate 10
                            // gives 1000 × 1.1 = 1100 before rounding.
                            requiredDiscountAmount =
                            ((this.DiscountAmountSet.DetailAmount - this.DiscountAmountSet.PriceAfterAdjustmentTaxExcluded) *
                            (decimal)(1 + (double)((this.DiscountAmountSet.tax_rate == null) ? (decimal?)null : (this.DiscountAmountSet.tax_rate / (decimal)TAX_RATE_CALCULATION_UNIT))));

                        }

                        requiredDiscountAmount = RoundTheAmount(requiredDiscountAmount, (byte)this.DiscountAmountSet.CTaxFractionProcessing);
                    }

                    this._isGrossProfitRatePreferenceFlag = false;
                    break;
                case "1":
                    if (this.DiscountAmountSet.GrossProfitRatePreference == null)
                    {
                        new CustomMessagebox(MessageError.E0001, "粗利率設定").ShowError();
                        return;
                    }

                    // The rate must lie between 0 and GrossProfitRatePreferenceMax, and the error
                    // message quotes that upper bound.
                    if ((0d > this.DiscountAmountSet.GrossProfitRatePreference) ||
                        (this.DiscountAmountSet.GrossProfitRatePreferenceMax < this.DiscountAmountSet.GrossProfitRatePreference))
                    {
                        messageParameter = new string[3] { "粗利率設定", "0%", this.DiscountAmountSet.GrossProfitRatePreferenceMax + "%" };
                        new CustomMessagebox(MessageError.E0045, messageParameter).ShowError();
                        return;
                    }

                    // 粗利
                    if (this.DiscountAmountSet.DetailAmount != null && this.DiscountAmountSet.CostAmount != null && this.DiscountAmountSet.CTaxFractionProcessing != null)
                    {
                        // The discount comes from DetailAmount, CostAmount and the target rate;
                        // CostAmount must be present for this mode only.
                        requiredDiscountAmount = AmountTool.DiscountAmountFromGrossProfit(this.DiscountAmountSet.DetailAmount, this.DiscountAmountSet.CostAmount, this.DiscountAmountSet.GrossProfitRatePreference);

                        // Classification code 1 is compared as a number here, and the result is
                        // scaled by (1 + rate/100).
                        if (DiscountAmountSet.CTaxClassification == 1)      //CTaxClassification　1：外税
                        {
                            requiredDiscountAmount = (requiredDiscountAmount * (FOUR_FRACTION_DIGITS_CALCULATION_NUMBER + (DiscountAmountSet.tax_rate / TAX_RATE_CALCULATION_UNIT)));
                        }

                        requiredDiscountAmount = RoundTheAmount(requiredDiscountAmount, (byte)this.DiscountAmountSet.CTaxFractionProcessing);

                        // A negative result after rounding is reported as an error and nothing is
                        // stored.
                        if (0 > requiredDiscountAmount)
                        {
                            new CustomMessagebox(MessageError.E0007, "粗利率設定").ShowError();
                            return;
                        }
                    }

                    // This is the only mode that keeps GrossProfitRatePreference when the dialog
                    // closes with OK.
                    this._isGrossProfitRatePreferenceFlag = true;
                    break;
                case "2":
                    if (this.DiscountAmountSet.MarkupRatePreference == null)
                    {
                        new CustomMessagebox(MessageError.E0001, "掛率設定").ShowError();
                        return;
                    }

                    // The markup rate has a fixed range of 0 to 100 percent.
                    if ((0d > this.DiscountAmountSet.MarkupRatePreference) || (100 < this.DiscountAmountSet.MarkupRatePreference))
                    {
                        messageParameter = new string[3] { "掛率設定", "0%", "100%" };
                        new CustomMessagebox(MessageError.E0045, messageParameter).ShowError();
                        return;
                    }

                    // 掛率
                    if (this.DiscountAmountSet.DetailAmount != null && this.DiscountAmountSet.CTaxFractionProcessing != null)
                    {
                        // Only DetailAmount and the rate are used; no tax scaling is applied in
                        // this mode.
                        requiredDiscountAmount = AmountTool.DiscountAmountFromMarkupRate(this.DiscountAmountSet.DetailAmount, this.DiscountAmountSet.MarkupRatePreference);


                        requiredDiscountAmount = RoundTheAmount(requiredDiscountAmount, (byte)this.DiscountAmountSet.CTaxFractionProcessing);
                    }

                    this._isGrossProfitRatePreferenceFlag = false;
                    break;
                // An unknown mode skips validation, keeps the flag as it was and goes on to store
                // 0.
                default:
                    break;
            }

            // 取引値引以上の場合
            if (requiredDiscountAmount > (this.DiscountAmountSet.DetailAmount - this.DiscountAmountSet.TotalAmountExempt))
            {
                // The discount may not exceed the taxable part, DetailAmount minus
                // TotalAmountExempt. Example: 10000 and 3000 allow at most 7000. When either value
                // is null the comparison is false and the result is accepted.
                new CustomMessagebox(MessageError.E9999, "課税対象より大きな値引は算出出来ません。").ShowError();
                return;
            }

            // The result is stored only after every check above has passed.
            this.DiscountAmountSet.RequiredDiscountAmount = requiredDiscountAmount;
        }

        /// <summary>
        /// 端数処理
        /// </summary>
        /// <param name="requiredDiscountAmount"></param>
        /// <param name="CTaxFractionProcessing"></param>
        /// <returns></returns>
        private decimal RoundTheAmount(decimal? requiredDiscountAmount, byte CTaxFractionProcessing)
        {
            // The fraction-processing code is passed as the third argument, with a fixed second
            // argument of 1.
            byte roundUnit = CTaxFractionProcessing;
            return AmountTool.RoundTheAmount(requiredDiscountAmount, 1, roundUnit);
        }

        public override void DialogClose(SystemSettingEnum.ReturnType param)
        {
            if (param == SystemSettingEnum.ReturnType.OK)
            {
                // OK without a computed discount shows an error and returns before
                // base.DialogClose, so the dialog stays open.
                if (this.DiscountAmountSet.RequiredDiscountAmount == null)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0002, new string[] { "対象" }, MessageBoxDefaultButton.Button1);
                    return;
                }

                // A rate left over from an earlier gross-profit calculation is cleared unless that
                // mode produced the last stored result.
                if (!this._isGrossProfitRatePreferenceFlag)
                {
                    _discountAmountSet.GrossProfitRatePreference = null;
                }

                // The setting is handed back to the caller only on OK; the same object the
                // constructor received is returned.
                ReturnModel.DataClass = this._discountAmountSet;
            }

            // Any other return type closes the dialog without setting DataClass.
            base.DialogClose(param);
        }

        /// <summary>
        /// 画面表示用の値取得・設定用ラッパープロパティ
        /// </summary>
        public DiscountAmountSetting DiscountAmountSet
        {
            get
            {
                return this._discountAmountSet;
            }
            set
            {
                // Assigning the same reference again raises no notification.
                if (this._discountAmountSet == value)
                {
                    return;
                }

                this._discountAmountSet = value;
                this.RaisePropertyChanged(() => this.DiscountAmountSet);
            }
        }

        #endregion Propertyプロパティ
    }
}
