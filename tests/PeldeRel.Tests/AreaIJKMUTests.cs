using System;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.ViewModels;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 実績レポート（J）：仕入推移レポート（J_3_2）の検索条件の規則
    /// </summary>
    public class AreaIJKMUTests
    {
        /// <summary>
        /// 仕入推移：選んだ集計単位が送信する集計単位になり、その単位のコードが必須になる
        /// </summary>
        [Fact]
        public void PurchaseTransition_AggregateUnit_SetsUnitAndRequiresItsCode()
        {
            var condition = new PurchaseBasesTransitionCondition
            {
                target_ym_from = new DateTime(2026, 4, 1),
                target_ym_to = new DateTime(2027, 3, 1),
                aggregate_unit_supplier = true,
            };

            Assert.Equal(J_3_2ViewModel.enum_aggregate_unit.supplier, condition.aggregate_unit);
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0001, "仕入先") }, condition.RegistValid());
            condition.supplier_cd = "S001";
            Assert.True(condition.IsRegistValid());
        }

        /// <summary>
        /// 仕入推移：期間は開始以降で、1年未満まで
        /// </summary>
        [Fact]
        public void PurchaseTransition_Period_MustBeOrderedAndUnderOneYear()
        {
            var condition = new PurchaseBasesTransitionCondition
            {
                target_ym_from = new DateTime(2026, 4, 1),
                target_ym_to = new DateTime(2026, 3, 1),
                aggregate_unit_all = true,
            };
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0031) }, condition.RegistValid());

            condition.target_ym_to = new DateTime(2027, 4, 1);
            Assert.Equal(new[] { ShowMessage.GetErrorMessage(MessageError.E0098, "期間終了", "終了年月") }, condition.RegistValid());
        }
    }
}
