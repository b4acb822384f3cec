/*
 * Persists and restores the detail grid's column widths, and handles that grid's editing, key,
 * mouse, selection and cell-navigation events. Widths are stored as a JSON list of name/width
 * pairs in one of two SettingManager entries, chosen by SelectedTabEnum. WidthReset and
 * ResizeEnded both save through SaveFiledSet, and LoadFiledSet reads the same entry back. Edits
 * are checked by a static CellValueChanging that takes the grid and a column-name-to-index map as
 * parameters. CellLeave and CellEntered adjust navigation and editors as the cursor moves, and
 * SelectionChanged repaints the row stripes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using GrapeCity.Windows.SpreadGrid;
using GrapeCity.Windows.SpreadGrid.Editors;
using PeldeRel.Common;
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using static PeldeRel.Infrastructures.SettingConfig;
using PeldeRel.Models;
using PeldeRel.Tools;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
    public partial class F_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// Restores built-in widths for the columns named in Const.ProjectSlipItemList, then saves
        /// them, so a reset also overwrites the stored layout for the current tab. Columns not in
        /// that list, or with no entry in the table below, keep their current width.
        /// </summary>
        public void WidthReset()
        {
            // A width of 0 leaves those columns with no visible width. Several widths come from
            // application resources, and the cast to double throws if such a resource is missing
            // or not a double; nothing here catches that.
            var defaultWidths = new List<KeyValuePair<string, double>>
            {
                new KeyValuePair<string, double>("IsChecked", 58d),
                new KeyValuePair<string, double>("heading_flag", 40d),
                new KeyValuePair<string, double>("project_code", 80d),
                new KeyValuePair<string, double>("btn_project_code", 20d),
                new KeyValuePair<string, double>("name_type", 80d),
                new KeyValuePair<string, double>("product_cd", 62d),
                new KeyValuePair<string, double>("btn_product_cd", 20d),
                new KeyValuePair<string, double>("m_product_id", 0d),
                new KeyValuePair<string, double>("event_place", (double)Application.Current.Resources["EventPlace_Width"]),
                new KeyValuePair<string, double>("place", (double)Application.Current.Resources["Place_Width"]),
                new KeyValuePair<string, double>("product_name", (double)Application.Current.Resources["ProductName_Width"]),
                new KeyValuePair<string, double>("maker_name", (double)Application.Current.Resources["MakerName_Width"]),
                new KeyValuePair<string, double>("standard", (double)Application.Current.Resources["Standard_Width"]),
                new KeyValuePair<string, double>("quantity", (double)Application.Current.Resources["Quantity_Width"]),
                new KeyValuePair<string, double>("unit_name", (double)Application.Current.Resources["UnitName_Width"]),
                new KeyValuePair<string, double>("price", (double)Application.Current.Resources["Price_Width"]),
                new KeyValuePair<string, double>("amount", (double)Application.Current.Resources["Amount_Width"]),
                new KeyValuePair<string, double>("remark", (double)Application.Current.Resources["Remark_Width"]),
                new KeyValuePair<string, double>("m_variety_id", 0d),
                new KeyValuePair<string, double>("retail_price_unit_price", 60d),
                new KeyValuePair<string, double>("rate", 60d),
                new KeyValuePair<string, double>("purchase_social_insurance_charge_rate_flag", 20d),
                new KeyValuePair<string, double>("purchase_social_insurance_charge_rate", 100d),
                new KeyValuePair<string, double>("line_gross_profit", 80d),
                new KeyValuePair<string, double>("court_productivity_rate", 80d),
                new KeyValuePair<string, double>("m_tax_id", 80d),
                new KeyValuePair<string, double>("tax_rate", 60d),
                new KeyValuePair<string, double>("m_variety_name", 60d),
                new KeyValuePair<string, double>("btn_m_variety_name", 20d),
                new KeyValuePair<string, double>("cost_input_parent_row", 60d),
                new KeyValuePair<string, double>("purchase_supplier_id", 110d),
                new KeyValuePair<string, double>("purchase_supplier_cd", 90d),
                new KeyValuePair<string, double>("btn_purchase_supplier_name", 20d),
                new KeyValuePair<string, double>("purchase_supplier_name", 100d),
                new KeyValuePair<string, double>("order_flag", 40d),
                new KeyValuePair<string, double>("handover_flag", 40d),
                new KeyValuePair<string, double>("order_time", 120d),
                new KeyValuePair<string, double>("order_login_user_name", 60d),
                new KeyValuePair<string, double>("except_legal_flag", 40d),
                new KeyValuePair<string, double>("display_flag", 40d),
                new KeyValuePair<string, double>("variety_type", 0d),
                new KeyValuePair<string, double>("calculation_setting", 0d)
            };

            foreach (KeyValuePair<string, string> item in Const.ProjectSlipItemList)
            {
                // The item list can name columns this grid lacks, and indexing by name then yields
                // null, so those items are skipped.
                if (CenterSlipGrid.Columns[item.Key] == null)
                {
                    continue;
                }
                // FirstOrDefault over a list of structs returns a default pair whose Key is null
                // when nothing matches, and the next check relies on that.
                KeyValuePair<string, double> width = defaultWidths.FirstOrDefault(kv => kv.Key == item.Key);
                if (width.Key != null)
                {
                    CenterSlipGrid.Columns[item.Key].Width = width.Value;
                }
            }
            SaveFiledSet();
        }

        /// <summary>
        /// Writes every column's name and width, in grid column order, as JSON into the current
        /// tab's setting slot, then saves the settings; any failure is only logged.
        /// </summary>
        public void SaveFiledSet()
        {
            try
            {
                var fieldSets = new List<fieldSet>();
                for (int i = 0; i < CenterSlipGrid.Columns.Count; i++)
                {
                    Column column = CenterSlipGrid.Columns[i];
                    // The width is stored as a string, and LoadFiledSet parses it back with
                    // double.TryParse.
                    fieldSets.Add(new fieldSet { Name = column.Name, Width = column.Width.ToString() });
                }
                string json = JsonConvert.SerializeObject(fieldSets);
                // Only the two listed tab types have a slot. For any other tab the JSON is built
                // but not stored, though SettingManager.Save still runs.
                switch (SelectedTabEnum)
                {
                    case SlipEnum.Type.BuyPurchaseOrder:
                        SettingManager.Config.PurchaseSlipSupport.FiledSetPurchaseOrderWidth = json;
                        break;
                    case SlipEnum.Type.BuyStockingDoc:
                        SettingManager.Config.PurchaseSlipSupport.FiledSetPurchaseWidth = json;
                        break;
                }
                SettingManager.Save();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        /// <summary>
        /// Reapplies widths saved by SaveFiledSet for the current tab, matching entries to columns
        /// by name, so the order of entries in the JSON does not matter.
        /// </summary>
        public void LoadFiledSet()
        {
            try
            {
                string json = string.Empty;
                switch (SelectedTabEnum)
                {
                    case SlipEnum.Type.BuyPurchaseOrder:
                        json = SettingManager.Config.PurchaseSlipSupport.FiledSetPurchaseOrderWidth;
                        break;
                    case SlipEnum.Type.BuyStockingDoc:
                        json = SettingManager.Config.PurchaseSlipSupport.FiledSetPurchaseWidth;
                        break;
                }
                // If nothing has been saved for this tab, or the tab has no slot, the current
                // widths stay as they are.
                if (string.IsNullOrEmpty(json))
                {
                    return;
                }
                // Malformed JSON throws here, before any width is applied, and is only logged.
                List<fieldSet> fieldSets = JsonConvert.DeserializeObject<List<fieldSet>>(json);
                if (fieldSets == null)
                {
                    return;
                }
                foreach (fieldSet fs in fieldSets)
                {
                    // Saved names with no current column, and widths that fail to parse, are
                    // skipped one at a time, so the columns that do match are still restored.
                    Column column = CenterSlipGrid.Columns.FirstOrDefault(c => c.Name == fs.Name);
                    double width;
                    if (column != null && double.TryParse(fs.Width, out width))
                    {
                        column.Width = width;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        /// <summary>
        /// Every column resize saves the full width set at once.
        /// </summary>
        public void ResizeEnded(object sender, ResizeEventArgs e)
        {
            SaveFiledSet();
        }

        /// <summary>
        /// When an edit ends, removes a handler from the grid's editor element according to the
        /// cell type: ComboEdit_SelectionChanged from a combo editor, CenterSlipGrid_KeyUp from a
        /// text editor. If the editor is not of the expected class, nothing is removed.
        /// </summary>
        public void CellEditEnding(object sender, SpreadCellEditEndingEventArgs e)
        {
            if (CenterSlipGrid[e.CellPosition].InheritedCellType is ComboBoxCellType)
            {
                var combo = CenterSlipGrid.EditElement as GcComboBox;
                if (combo == null)
                {
                    return;
                }
                combo.SelectionChanged -= ComboEdit_SelectionChanged;
            }
            else if (CenterSlipGrid[e.CellPosition].InheritedCellType is TextCellType)
            {
                var textEdit = CenterSlipGrid.EditElement as TextEditElement;
                if (textEdit == null)
                {
                    return;
                }
                textEdit.KeyUp -= CenterSlipGrid_KeyUp;
            }
        }

        /// <summary>
        /// In the listed product and name columns, F8 on a row whose name_type is empty or 0
        /// triggers RegistKeyUp. Other keys, columns and name types do nothing, and errors are
        /// logged with the method name.
        /// </summary>
        public void CenterSlipGrid_KeyUp(object sender, KeyEventArgs e)
        {
            string columnName = CenterSlipGrid.ActiveCell.Position.ColumnName;
            try
            {
                switch (columnName)
                {
                    case "product_cd":
                    case "product_name":
                    case "maker_cd":
                    case "standard":
                    case "maker_name":
                    case "m_variety_name":
                    case "unit_name":
                        // The cell value is unboxed straight to int, with null mapped to -1. A
                        // value that is not a boxed int throws and ends in the catch block.
                        int nameType = (int)(CenterSlipGrid.ActiveRow.Cells[ColumnPosition["name_type"]].Value ?? -1);
                        if ((nameType == -1 || nameType == 0) && e.Key == Key.F8)
                        {
                            // keyUp_sender makes F8 alternate per sender. The first F8 from an
                            // editor calls RegistKeyUp and records that editor. The next F8 from
                            // the same editor only clears the record, and a third calls
                            // RegistKeyUp again. An F8 from a different sender always makes the
                            // call.
                            if (keyUp_sender == sender)
                            {
                                keyUp_sender = null;
                                return;
                            }
                            RegistKeyUp(CenterSlipGrid);
                            keyUp_sender = sender;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(MethodBase.GetCurrentMethod().Name + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the grid's context menu on every right-button release, from the current
        /// selection and the active cell's column.
        /// </summary>
        public void MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The list is cleared and refilled, and every row-command item below is given this
            // same list instance, so a command sees the rows selected at the latest right click.
            selectedRowIndexList.Clear();
            foreach (CellRange range in CenterSlipGrid.SelectedRanges)
            {
                // Expands each selected range into row indices; for example, Row 3 with RowCount 2
                // adds 3 and 4. Overlapping ranges add the same index twice, since duplicates are
                // not removed.
                int end = range.Row + range.RowCount;
                for (int row = range.Row; row < end; row++)
                {
                    selectedRowIndexList.Add(row);
                }
            }

            // The sender is cast to GcSpreadGrid, so this handler only works on such a grid. The
            // finished menu is assigned to CenterSlipGrid, not to the sender.
            var grid = (GcSpreadGrid)sender;
            CellPosition activePosition = grid.ActiveCellPosition;
            ContextMenu contextMenu = new ContextMenu();
            MenuItem menuItem;

            menuItem = new MenuItem { Header = "コピー", Name = "Copy", Command = OpenCopyMenuCommand, CommandParameter = selectedRowIndexList };
            contextMenu.Items.Add(menuItem);
            menuItem = new MenuItem { Header = "貼り付け", Name = "Paste", Command = OpenPasteMenuCommand, CommandParameter = selectedRowIndexList };
            contextMenu.Items.Add(menuItem);
            contextMenu.Items.Add(new Separator());
            menuItem = new MenuItem { Header = "行挿入", Name = "InsertRow", Command = OpenInsertRowMenuCommand, CommandParameter = selectedRowIndexList };
            contextMenu.Items.Add(menuItem);
            contextMenu.Items.Add(new Separator());
            menuItem = new MenuItem { Header = "行削除", Name = "DeleteRow", Command = OpenDeleteRowMenuCommand, CommandParameter = selectedRowIndexList };
            contextMenu.Items.Add(menuItem);
            menuItem = new MenuItem { Header = "選択範囲クリア", Name = "ClearRow", Command = OpenClearRowMenuCommand, CommandParameter = selectedRowIndexList };
            contextMenu.Items.Add(menuItem);
            contextMenu.Items.Add(new Separator());
            menuItem = new MenuItem { Header = "選択", Name = "SelectedRow", Command = OpenSelectedMenuCommand, CommandParameter = selectedRowIndexList };
            contextMenu.Items.Add(menuItem);

            switch (activePosition.ColumnName)
            {
                case "price":
                    // The price-matrix item is offered on the price column only when the row's
                    // m_product_id has a value and price_matrix_flag is 1. Casting to int? makes
                    // an empty cell count as no product.
                    if (((int?)grid.Rows[activePosition.Row].Cells[ColumnPosition["m_product_id"]].Value).HasValue && SystemSetting.price_matrix_flag == 1)
                    {
                        // Unlike the other items, this one passes the active row itself as its
                        // command parameter.
                        menuItem = new MenuItem { Header = "単価マトリクス", Name = "Matrix", Command = OpenMatrixMenuCommand, CommandParameter = grid.ActiveRow };
                        if (contextMenu.Items.Count > 0)
                        {
                            contextMenu.Items.Add(new Separator());
                        }
                        contextMenu.Items.Add(menuItem);
                    }
                    break;
                case "amount":
                    // The amount-adjust item is offered only on rows whose name_type is 3; with
                    // the as int? cast, an empty or non-int cell does not count as 3.
                    if ((grid.ActiveRow.Cells[_columnPosition["name_type"]].Value as int?) == 3)
                    {
                        menuItem = new MenuItem { Header = "金額調整", Name = "Amount", Command = OpenContextMenuCommand, CommandParameter = "Amount" };
                        if (contextMenu.Items.Count > 0)
                        {
                            contextMenu.Items.Add(new Separator());
                        }
                        contextMenu.Items.Add(menuItem);
                    }
                    break;
            }

            if (contextMenu.Items.Count == 0)
            {
                contextMenu = null;
            }
            CenterSlipGrid.ContextMenu = contextMenu;
        }

        /// <summary>
        /// Passes this grid and its column map to the static overload.
        /// </summary>
        public void CellValueChanging(object sender, CellValueChangingEventArgs e)
        {
            CellValueChanging(CenterSlipGrid, _columnPosition, e);
        }

        /// <summary>
        /// セル値変更前チェック（明細グリッドとカラム位置を受け取り、C_2でも使う）
        /// </summary>
        internal static void CellValueChanging(GcSpreadGrid CenterSlipGrid, Dictionary<string, int> _columnPosition, CellValueChangingEventArgs e)
        {
            // While Delete is held outside permanent edit mode, a change to null is cancelled in
            // every column except the active one, so only the active column's cells are cleared
            // this way. This check reads the live keyboard state.
            if (Keyboard.IsKeyDown(Key.Delete) && !CenterSlipGrid.EditModePermanent && e.NewValue == null && e.Column != CenterSlipGrid.ActiveColumnIndex)
            {
                e.Cancel = true;
                return;
            }

            // Looks up the column name from its index. First throws if the map has no entry for
            // the changed column, so the map must cover every column that can change.
            string columnName = _columnPosition.First(x => x.Value == e.Column).Key;
            // While m_variety_name is in edit mode, any non-empty new value is refused, so typing
            // in it can only empty it.
            if (columnName == "m_variety_name" && CenterSlipGrid[e.Row, _columnPosition[columnName]].IsEditing && !string.IsNullOrEmpty(e.NewValue?.ToString()))
            {
                e.Cancel = true;
                return;
            }

            // The name_type rules below apply only to an edit in progress in the active column of
            // a row whose name_type parses as an integer. Changes made outside edit mode, and rows
            // with an empty or non-numeric name_type, are not restricted here.
            Cell nameTypeCell = CenterSlipGrid[e.Row, _columnPosition["name_type"]];
            int nameType;
            if (nameTypeCell?.Value == null || !int.TryParse(nameTypeCell.Value.ToString(), out nameType)
                || !CenterSlipGrid[e.Row, _columnPosition[columnName]].IsEditing || e.Column != CenterSlipGrid.ActiveColumnIndex)
            {
                return;
            }

            // Each name_type locks its own set of columns by cancelling the edit; any other value,
            // such as 1, 2 or 4, locks nothing.
            switch (nameType)
            {
                // Type 5 locks quantity, unit, price, amount, tax, rate and retail price, and
                // leaves names and places editable.
                case 5:
                    switch (columnName)
                    {
                        case "quantity":
                        case "unit_name":
                        case "price":
                        case "amount":
                        case "m_tax_id":
                        case "rate":
                        case "retail_price_unit_price":
                            e.Cancel = true;
                            return;
                    }
                    break;
                // Type 3 keeps amount editable but locks place, quantity, unit, price, rate,
                // remark and retail price.
                case 3:
                    switch (columnName)
                    {
                        case "place":
                        case "event_place":
                        case "quantity":
                        case "unit_name":
                        case "price":
                        case "rate":
                        case "remark":
                        case "retail_price_unit_price":
                            e.Cancel = true;
                            return;
                    }
                    break;
                // Type 6 locks the widest set, which also includes product_name and amount.
                case 6:
                    switch (columnName)
                    {
                        case "place":
                        case "event_place":
                        case "quantity":
                        case "unit_name":
                        case "price":
                        case "product_name":
                        case "amount":
                        case "remark":
                        case "m_tax_id":
                        case "rate":
                        case "retail_price_unit_price":
                            e.Cancel = true;
                            return;
                    }
                    break;
                // For type 0 only amount is guarded. It is locked when price parses as an int and
                // quantity as a double: price 1200 with quantity 3 locks it. An empty price, or a
                // price like 12.5 that int.TryParse rejects, leaves it editable.
                case 0:
                    if (columnName == "amount")
                    {
                        Cell priceCell = CenterSlipGrid[e.Row, _columnPosition["price"]];
                        int price;
                        if (priceCell?.Value != null && int.TryParse(priceCell.Value.ToString(), out price))
                        {
                            Cell quantityCell = CenterSlipGrid[e.Row, _columnPosition["quantity"]];
                            double quantity;
                            if (quantityCell?.Value != null && double.TryParse(quantityCell.Value.ToString(), out quantity))
                            {
                                e.Cancel = true;
                                return;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Repaints every cell on each selection change, so the work grows with rows times columns.
        /// Rows alternate between the even brush (rows 0, 2, …) and the odd brush (rows 1, 3, …).
        /// </summary>
        public void SelectionChanged(object sender, EventArgs e)
        {
            for (int row = 0; row < CenterSlipGrid.RowCount; row++)
            {
                SolidColorBrush brush = _listEvenBackgroundBrush;
                if (row % 2 == 1)
                {
                    brush = _listOddBackgroundBrush;
                }
                for (int col = 0; col < CenterSlipGrid.ColumnCount; col++)
                {
                    CenterSlipGrid[row, col].Background = brush;
                }
                // Cells of the active row are then repainted with the active brush of the same
                // parity, except the active cell, which keeps its stripe brush.
                if (CenterSlipGrid.ActiveRowIndex == row)
                {
                    for (int col = 0; col < CenterSlipGrid.ColumnCount; col++)
                    {
                        if (!CenterSlipGrid[row, col].IsActive)
                        {
                            if (row % 2 == 1)
                            {
                                CenterSlipGrid[row, col].Background = _activeOddnBackgroundBrush;
                            }
                            else
                            {
                                CenterSlipGrid[row, col].Background = _activeEvenBackgroundBrush;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the cursor leaves the _endColName column, moves it to the next row near the
        /// _startColName column, first adding a row if the current row is the last. If either name
        /// is empty or missing from the map, or the column left is not the end column, nothing
        /// happens.
        /// </summary>
        public void CellLeave(object sender, SpreadCellLeaveEventArgs e)
        {
            if (((GcSpreadGrid)sender).ActiveCell == null
                || string.IsNullOrEmpty(_endColName) || string.IsNullOrEmpty(_startColName)
                || !_columnPosition.ContainsKey(_endColName) || !_columnPosition.ContainsKey(_startColName)
                || e.Column != _columnPosition[_endColName])
            {
                return;
            }

            try
            {
                // Both handlers are removed while the active cell is moved, so the move does not
                // run CellLeave or CellEntered again. The finally block adds them back even if the
                // move throws.
                CenterSlipGrid.CellEnter -= CellEntered;
                CenterSlipGrid.CellLeave -= CellLeave;
                // For example, with 5 rows and e.Row 4, 5 <= 5 holds, so a row is added before
                // moving to row 5.
                if (CenterSlipGrid.Rows.Count <= e.Row + 1)
                {
                    GridInsertRow(true);
                }
                // The target column is one to the left of the start column's index, not the start
                // column itself.
                CenterSlipGrid.ActiveCellPosition = new CellPosition(e.Row + 1, _columnPosition[_startColName] - 1);
            }
            catch (Exception ex)
            {
                Logger.Error(MethodBase.GetCurrentMethod().Name + ex.StackTrace);
            }
            finally
            {
                CenterSlipGrid.CellEnter += CellEntered;
                CenterSlipGrid.CellLeave += CellLeave;
            }
        }

        /// <summary>
        /// On entering a text cell, replaces its cell type with a new editable TextCellType that
        /// keeps the previous MaxLength. Non-text cells, and the case where there is no active
        /// cell, are left alone.
        /// </summary>
        public void CellEntered(object sender, SpreadCellEnterEventArgs e)
        {
            if (((GcSpreadGrid)sender).ActiveCell == null)
            {
                return;
            }
            CellPosition position = ((GcSpreadGrid)sender).ActiveCell.Position;
            // The inherited type is read, but the new type is written to the cell's own CellType,
            // so on later entries that type is what is found here.
            var textCellType = CenterSlipGrid[position].InheritedCellType as TextCellType;
            if (textCellType == null)
            {
                return;
            }

            int maxLength = textCellType.MaxLength;
            // Text columns other than product_cd get SlipTool.GetTextCellType with the same
            // MaxLength. product_cd gets its own type: IME on in alphanumeric conversion mode,
            // multiline wrapping without Return, ellipsis trimming, and a source update on every
            // property change.
            if (!"product_cd".Equals(position.ColumnName))
            {
                textCellType = SlipTool.GetTextCellType(maxLength, false, true);
            }
            else
            {
                textCellType = new TextCellType
                {
                    IsReadOnly = false,
                    MaxLength = maxLength,
                    MaxLengthUnit = LengthUnit.Char,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    AcceptsReturn = false,
                    IsInputMethodEnabled = true,
                    ImeState = InputMethodState.On,
                    ImeConversionMode = ImeConversionModeValues.Alphanumeric,
                    ImeSentenceMode = ImeSentenceModeValues.DoNotCare,
                    UpdateSourceTrigger = SpreadUpdateSourceTrigger.PropertyChanged,
                    TextWrapping = TextWrapping.Wrap,
                    Multiline = true
                };
            }
            CenterSlipGrid[position].CellType = textCellType;
        }
    }
}
