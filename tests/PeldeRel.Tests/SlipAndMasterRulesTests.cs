using System;
using System.Collections.Generic;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Tools;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 伝票の金額計算（SlipTool：消費税額、小計）、拾い出しの数量計算（ScaleCalculationTool）と、マスタ保存前の規則（税率マスタ、取引先マスタ）
    /// </summary>
    public class SlipAndMasterRulesTests
    {
        /// <summary>
        /// 伝票の消費税額：内税は金額から抜き出し、外税は上乗せし、端数処理を掛ける。課税区分が不明なら非課税（0）
        /// </summary>
        [Fact]
        public void SlipTax_IncludedTakenOut_ExcludedAddedOn_Rounded_UnknownClassExempt()
        {
            // The tax is taken out of a tax-included amount: 1100 × 10 / 110 = 100.
            Assert.Equal(100m, SlipTool.RoundTheTaxAmount(1100m, 10m, (byte)TaxRelatedEnum.TaxKbn.Included, 3));
            // Tax is added on: 1001 × 10% = 100.1. Rounding mode 1 gives 101.
            Assert.Equal(101m, SlipTool.RoundTheTaxAmount(1001m, 10m, (byte)TaxRelatedEnum.TaxKbn.Excluded, 1));
            // 1009 × 10% = 100.9. Rounding mode 2 gives 100.
            Assert.Equal(100m, SlipTool.RoundTheTaxAmount(1009m, 10m, (byte)TaxRelatedEnum.TaxKbn.Excluded, 2));
            // Tax class 9 matches neither Included nor Excluded, so the tax is 0.
            Assert.Equal(0m, SlipTool.RoundTheTaxAmount(1000m, 10m, 9, 3));
        }

        /// <summary>
        /// 伝票の小計：値引行は符号によらず差し引き、値引後小計行は二重に数えない。値引後小計は基の小計から値引だけを引く
        /// </summary>
        [Fact]
        public void SlipSubtotal_DiscountsAlwaysSubtract_AfterDiscountRowsNotCountedTwice()
        {
            var rows = new List<t_project_slip_details>
            {
                Row(CommonEnum.SlipSubTotalType.NormalAmount, 10000m),
                Row(CommonEnum.SlipSubTotalType.DiscountAmount, 500m),
                Row(CommonEnum.SlipSubTotalType.DiscountAmount, -300m),
                Row(CommonEnum.SlipSubTotalType.AfterDiscountAmount, 9200m),
                Row(CommonEnum.SlipSubTotalType.NormalAmount, 800m),
            };

            // 10000 − 500 − 300 + 800 = 10000. The −300 discount still subtracts, and the 9200
            // after-discount row is skipped.
            Assert.Equal(10000m, SlipTool.CalcSubTotalAmount(rows, 0, rows.Count));
            // 10000 − 500 − 300 = 9200, counting only the discounts since the base subtotal.
            Assert.Equal(9200m, SlipTool.CalcSubtotalAfterDiscountAmount(rows, 0, 3));
        }

        private static t_project_slip_details Row(CommonEnum.SlipSubTotalType type, decimal amount) =>
            new t_project_slip_details { name_type = (int)type, amount = amount };

        /// <summary>
        /// 拾い出し（Z_7_1）クロスA：ロスは実長にロス率を掛けて購入単位へ切り上げ、㎡は有効幅を掛ける。実量は切り上げない
        /// </summary>
        [Fact]
        public void ClothByLength_LossRoundsUpToBuyUnits_ActualDoesNot()
        {
            var setting = new ScaleCalculationSetting { BuyUnit = 50, LossRate = 10, EffectiveWidth = 92 };
            var rows = new List<ScaleDimension> { new ScaleDimension { Length = 1234, Number = 1 } };

            // The length 1234 is 12.34 m. 12.34 × 1.1 = 13.574, rounded up to the 50 buy unit as
            // 1400, gives 14 m. The last argument is the comparison precision.
            Assert.Equal(14, ScaleCalculationTool.ClothA((int)Dlengths.CrCalculatingType.Loss, (int)Dlengths.CrCalculatingUnit.M, setting, rows), 6);
            // The loss length times the effective width gives the area: 14 × 0.92 = 12.88 ㎡.
            Assert.Equal(12.88, ScaleCalculationTool.ClothA((int)Dlengths.CrCalculatingType.Loss, (int)Dlengths.CrCalculatingUnit.M2, setting, rows), 6);
            // The actual quantity skips both the loss rate and the rounding up, so it stays at
            // 12.34.
            Assert.Equal(12.34, ScaleCalculationTool.ClothA((int)Dlengths.CrCalculatingType.Actual, (int)Dlengths.CrCalculatingUnit.M, setting, rows), 6);
        }

        /// <summary>
        /// 税率マスタ：税率は 0～999.99、運用開始日は終了日以前
        /// </summary>
        [Fact]
        public void TaxMaster_RateWithinRange_OperationStartNotAfterEnd()
        {
            var tax = new m_taxs { tax_name = "消費税", tax_rate = "10", operation_date_start = new DateTime(2019, 10, 1), operation_date_end = new DateTime(2099, 12, 31) };
            Assert.Empty(tax.RegistValid());

            tax.tax_rate = "1000";
            tax.operation_date_end = new DateTime(2019, 9, 30);

            // Assert.Equal compares the messages in order, so the date error E0031 must come
            // before the rate-range error E0045.
            Assert.Equal(new[]
            {
                ShowMessage.GetErrorMessage(MessageError.E0031),
                ShowMessage.GetErrorMessage(MessageError.E0045, "税率", "0", "999.99"),
            }, tax.RegistValid());
        }

        /// <summary>
        /// 取引先マスタ：得意先・仕入先のどちらかの区分と、取引先種別（1・2）がなければ保存できない
        /// </summary>
        [Fact]
        public void SupplierMaster_NeedsCustomerOrSupplierFlag_AndAKnownType()
        {
            var flagMissing = ShowMessage.GetErrorMessage(MessageError.E0001, "取引先区分");
            var typeWrong = ShowMessage.GetErrorMessage(MessageError.E0003, "取引先種別");
            // supplier_type 3 is outside 1–2, and neither the customer nor the supplier flag is
            // set.
            var supplier = new m_suppliers_detail { supplier_cd = "000009", supplier_name = "テスト工務店", supplier_type = 3 };

            // Contains is used because this partial record can produce other messages too.
            Assert.Contains(flagMissing, supplier.RegistValid());
            Assert.Contains(typeWrong, supplier.RegistValid());

            supplier.customer_flag = 1;
            supplier.supplier_type = 1;

            Assert.DoesNotContain(flagMissing, supplier.RegistValid());
            Assert.DoesNotContain(typeWrong, supplier.RegistValid());
        }

        /// <summary>
        /// 取引先マスタ：郵便番号はハイフンなし7桁も可、電話番号はハイフン区切りか 0 始まり10～11桁。形式違いは保存できない
        /// </summary>
        [Fact]
        public void SupplierMaster_PostalCodeAndPhoneFormats()
        {
            var postalWrong = ShowMessage.GetErrorMessage(MessageError.E0069, "郵便番号");
            var telWrong = ShowMessage.GetErrorMessage(MessageError.E0069, "TEL");
            // A 7-digit postal code without a hyphen and a 10-digit phone number starting with 0
            // are both accepted.
            var supplier = new m_suppliers_detail { postal_code = "1000001", tell_number = "0312345678" };

            Assert.DoesNotContain(postalWrong, supplier.RegistValid());
            Assert.DoesNotContain(telWrong, supplier.RegistValid());

            // The hyphen is in the wrong place, and the phone number does not start with 0.
            supplier.postal_code = "10-00001";
            supplier.tell_number = "3-1234-5678";

            Assert.Contains(postalWrong, supplier.RegistValid());
            Assert.Contains(telWrong, supplier.RegistValid());
        }
    }
}
