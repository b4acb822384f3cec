/*
 * Code-behind for a user control that filters VarietyGrid by the variety type picked in a combo
 * box and keeps the view model's SelectedVarietyType and Total in step with that choice.
 */
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using Infragistics.Windows.Editors;
using PeldeRel.Models;
using PeldeRel.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_4_3_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_4_3_1Window : UserControl
    {
        public Y_4_3_1Window()
        {
            InitializeComponent();
            NameScope.SetNameScope(ExportMenu, NameScope.GetNameScope(this));

            // Starts with the first entry selected.
            variety_type.SelectedIndex = 0;
        }

        private void VarietyType_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            // The items are assumed to be KeyValuePair<string, string>: the Key is the type code
            // and the Value is the display name that the grid filter compares against.
            KeyValuePair<string, string> selectedVarietyType = (KeyValuePair<string, string>)(sender as XamComboEditor).SelectedItem;
            // Clears earlier filters so each selection replaces the previous one instead of
            // stacking.
            VarietyGrid.FieldLayouts[0].RecordFilters.Clear();
            String selectedKey = selectedVarietyType.Key ?? string.Empty;
            Y_4_3_1ViewModel model = DataContext as Y_4_3_1ViewModel;
            model.SelectedVarietyType = selectedKey;
            // A key of "0" applies no filter and counts every entry.
            if (!"0".Equals(selectedKey))
            {
                RecordFilter filter = new RecordFilter();
                filter.FieldName = "variety_type_name";

                filter.Conditions.Add(new ComparisonCondition(ComparisonOperator.Equals, selectedVarietyType.Value, "Value"));
                VarietyGrid.FieldLayouts[0].RecordFilters.Add(filter);
                // Counts entries whose variety_type, as a string, equals the key; for key "2",
                // only items with variety_type 2 are counted.
                model.Total = model.VarietyList.Where(x => x.variety_type.ToString().Equals(selectedKey)).Count().ToString();
            } else
            {
                model.Total = model.VarietyList.Count.ToString();
            }
        }
}
}
