/*
 * Checks the change notifications that screens depend on. m_option_settings raises the property's
 * name and then IsChanged, but only when the value differs. m_contracts raises the name of the
 * property that was set. A Livet PropertyChangedEventListener, registered for one property of a
 * condition object, calls its handler only for that property, even when the listener itself was
 * held only in a local variable.
 */
using System;
using System.Collections.Generic;
using Livet.EventListeners;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// 画面の表示とボタンの有効・無効が頼るモデルの変更通知（Livet / Prism）
    /// </summary>
    public class LivetPrismTests
    {
        [Fact]
        public void OptionSettingFlagNotifiesItsNameThenMarksChanged_EqualValueNotifiesNothing()
        {
            var settings = new m_option_settings();
            var names = new List<string>();
            settings.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            settings.m_slip_item_place_flag = false;
            // The second assignment is equal to the first and raises nothing, so there is only one
            // pair of events.
            settings.m_slip_item_place_flag = false;

            // The property's own name comes before IsChanged.
            Assert.Equal(new[] { "m_slip_item_place_flag", "IsChanged" }, names);
            Assert.True(settings.IsChanged);
        }

        [Fact]
        public void ContractNotifiesThePropertyNamedInItsLambda()
        {
            var contract = new m_contracts();
            var names = new List<string>();
            contract.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            contract.contract_number = "C-001";

            Assert.Equal(new[] { "contract_number" }, names);
        }

        [Fact]
        public void ListenerKeptOnlyInALocalCallsItsHandlerForThatConditionPropertyOnly()
        {
            var condition = new m_departmentsCondition();
            var calls = 0;
            RegisterLocalListener(condition, () => calls++);
            // A collection runs after the only local reference to the listener is gone, and the
            // asserts below then show that the handler still fires.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            condition.department_name = "営業部";
            // department_name is not the registered property, so the handler is not called.
            Assert.Equal(0, calls);

            condition.department_cd = "001";
            Assert.Equal(1, calls);
        }

        private static void RegisterLocalListener(m_departmentsCondition condition, Action onChanged)
        {
            var listener = new PropertyChangedEventListener(condition);
            // The lambda picks which property name the handler reacts to, here department_cd.
            listener.RegisterHandler(() => condition.department_cd, (s, e) => onChanged());
        }
    }
}
