/*
 * Turns rows of the center slip grid into heading rows and back, and recalculates detail line
 * amounts and subtotals. Joining clears the row's values, spans the pattern's first column across
 * it, locks the price and tax columns, and then checks that the subtotal rows are placed as
 * required. Unbonding removes the spans and gives each cell an editable type again.
 * CalcDetailAmount works out price × quantity, tax and gross profit for one row, then hands off to
 * the subtotal helpers. Those helpers walk upward from the nearest subtotal row to the top of its
 * block and write the sum that SlipTool computes.
 */
using Google.Apis.Auth;
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Common;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Livet.Messaging;
using Prism.Commands;

namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// 見出し行を見出グリッドに合わせて調整する設定
        /// 　row   行の位置
        /// </summary>
        public void HeadingRowJoinSetting(int row, bool onLoad = false)
        {
            // Any exception is logged and swallowed, so the caller never learns that a later step,
            // such as the cell locking or the subtotal checks, was skipped.
            try
            {
                // column_name_1 names the one column that will span the heading row. It is the
                // only column, apart from remark, whose value the clearing loop below leaves
                // alone.
                var singleColumns = _projectDetail.m_slip_item_pattern.column_name_1;
                var printSetting = _projectDetail.print_setting ?? 0;
                // Columns listed in the first switch keep their values and cell types. Every other
                // column is emptied according to the kind of cell it inherits.
                foreach (var item in this.ColumnPosition)
                {
                    //合併対象範囲以外
                    switch (item.Key)
                    {
                        case "IsChecked":
                        case "row_number":
                        case "heading_flag":
                        case "calculation_setting":
                        case "purchase_supplier_id":
                        case "purchase_supplier_cd":
                        case "purchase_supplier_name":
                        case "order_flag":
                        case "handover_flag":
                        case "order_time":
                        case "order_login_user_name":
                        case "copy_button":
                        case "tab_id":
                            break;
                        default:
                            // On initial load the quantity, unit, amount and gross profit values
                            // already stored for the row are kept. `continue` moves on to the next
                            // column without clearing them.
                            if (onLoad)
                            {
                                switch (item.Key)
                                {
                                    case "quantity":
                                    case "unit_name":
                                    case "amount":
                                    case "line_gross_profit":
                                        continue;
                                }
                            }

                            // The heading column is cleared separately further down, because its
                            // value must survive when onLoad is true. remark is never cleared
                            // here.
                            if (!singleColumns.Equals(item.Key) && !"remark".Equals(item.Key))
                            {
                                //contains comboboxのクリア
                                if (this.CenterSlipGrid[row, item.Value].InheritedCellType is ComboBoxCellType)
                                {
                                    // The name_type combo keeps its value, since that value is
                                    // what marks the row's category. Other combos are reset to
                                    // null.
                                    if (!item.Key.Equals("name_type") && CenterSlipGrid[row, item.Value].Value != null)
                                    {
                                        // A write happens only when the value is non-null and
                                        // renders as a non-empty string, so cells that are already
                                        // blank are not touched.
                                        if (!string.IsNullOrEmpty(CenterSlipGrid[row, item.Value].Value?.ToString()))
                                        {
                                            CenterSlipGrid[row, item.Value].Value = null;
                                        }
                                    }
                                }
                                else if (this.CenterSlipGrid[row, item.Value].InheritedCellType is TextCellType)
                                {
                                    // Text cells are reset to an empty string rather than null,
                                    // unlike the combo and number cells.
                                    if (CenterSlipGrid[row, item.Value].Value != null)
                                    {
                                        if (!string.IsNullOrEmpty(CenterSlipGrid[row, item.Value].Value?.ToString()))
                                        {
                                            CenterSlipGrid[row, item.Value].Value = string.Empty;
                                        }
                                    }
                                }
                                else if (this.CenterSlipGrid[row, item.Value].InheritedCellType is NumberCellType)
                                {
                                    // Number cells are reset to null, so they show blank rather
                                    // than zero.
                                    if (CenterSlipGrid[row, item.Value].Value != null)
                                    {
                                        if (!string.IsNullOrEmpty(CenterSlipGrid[row, item.Value].Value?.ToString()))
                                        {
                                            CenterSlipGrid[row, item.Value].Value = null;
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
                // When print_setting is not 0, the heading spans the whole center column count.
                int colspanNum = CenterColCount;
                // The expression below reduces to the quantity column's position minus
                // LeftColCount. For example, LeftColCount 3, CenterColCount 20 and quantity at 15
                // give 20 − (3 + 20 − 15) = 12, so the span stops just before quantity. This line
                // needs a "quantity" key when print_setting is 0.
                if (printSetting == 0)
                {
                    //縦配置の場合、数と単位列の分を減らして見出しを配置する
                    colspanNum = CenterColCount - (LeftColCount + CenterColCount - _columnPosition["quantity"]);
                }

                // If the pattern's column is not in the layout, no span is set, but the locking
                // steps below still run.
                if (this._columnPosition.ContainsKey(singleColumns))
                {
                    this.CenterSlipGrid[row, this._columnPosition[singleColumns]].ColumnSpan = colspanNum;
                    // The heading text is kept on load so that a saved heading is shown. On a
                    // manual join, any leftover text is cleared.
                    if (!onLoad && CenterSlipGrid[row, this._columnPosition[singleColumns]].Value != null)
                    {
                        if (!string.IsNullOrEmpty(CenterSlipGrid[row, this._columnPosition[singleColumns]].Value?.ToString()))
                        {
                            CenterSlipGrid[row, this._columnPosition[singleColumns]].Value = string.Empty;
                        }
                    }

                    // The spanned cell becomes a plain text cell with a limit of 255, centered
                    // vertically so the heading sits in the middle of the merged area.
                    this.CenterSlipGrid[row, this._columnPosition[singleColumns]].CellType = SlipTool.GetTextCellType(255, false, false);
                    this.CenterSlipGrid[row, this._columnPosition[singleColumns]].VerticalAlignment = CellVerticalAlignment.Center;
                }

                //key value IsSelectable 無効
                var cell16 = SlipTool.GetComboBoxCellType<KeyValuePair<int, string>>("Value", "Key", this.ItemCategoryList, true);
                // Seventeen visible drop-down items lets the category list open without scrolling.
                // The true argument is passed for the mode that the comment above marks as
                // disabled.
                cell16.MaxDropDownItems = 17;
                // "name_type" and "product_cd" are looked up without a ContainsKey guard. A layout
                // without them throws here, and the catch below logs it, skipping every later
                // step.
                this.CenterSlipGrid[row, this._columnPosition["name_type"]].CellType = cell16;

                ((TextCellType)this.CenterSlipGrid[row, this._columnPosition["product_cd"]].InheritedCellType).IsReadOnly = true;

                // Each optional column is locked only if it exists in this layout. Number cells
                // also have their drop-down disabled so the value cannot be changed through the
                // picker.
                if (this._columnPosition.ContainsKey("retail_price_unit_price"))
                {
                    ((NumberCellType)this.CenterSlipGrid[row, this._columnPosition["retail_price_unit_price"]].InheritedCellType).IsReadOnly = true;
                    ((NumberCellType)this.CenterSlipGrid[row, this._columnPosition["retail_price_unit_price"]].InheritedCellType).AllowDropDownOpen = false;
                }

                if (this._columnPosition.ContainsKey("rate"))
                {
                    ((NumberCellType)this.CenterSlipGrid[row, this._columnPosition["rate"]].InheritedCellType).IsReadOnly = true;
                    ((NumberCellType)this.CenterSlipGrid[row, this._columnPosition["rate"]].InheritedCellType).AllowDropDownOpen = false;
                }

                if (this._columnPosition.ContainsKey("m_tax_id"))
                {
                    ((ComboBoxCellType)this.CenterSlipGrid[row, this._columnPosition["m_tax_id"]].InheritedCellType).IsSelectable = false;
                }

                if (this._columnPosition.ContainsKey("tax_rate"))
                {
                    ((NumberCellType)this.CenterSlipGrid[row, this._columnPosition["tax_rate"]].InheritedCellType).IsReadOnly = true;
                    ((NumberCellType)this.CenterSlipGrid[row, this._columnPosition["tax_rate"]].InheritedCellType).AllowDropDownOpen = false;
                }

                if (this._columnPosition.ContainsKey("m_variety_name"))
                {
                    ((TextCellType)this.CenterSlipGrid[row, this._columnPosition["m_variety_name"]].InheritedCellType).IsReadOnly = true;
                }

                if (this._columnPosition.ContainsKey("court_productivity_rate"))
                {
                    ((NumberCellType)this.CenterSlipGrid[row, this._columnPosition["court_productivity_rate"]].InheritedCellType).IsReadOnly = true;
                    ((NumberCellType)this.CenterSlipGrid[row, this._columnPosition["court_productivity_rate"]].InheritedCellType).AllowDropDownOpen = false;
                }

                // The inherited cell only has its type checked. A new number cell built by
                // SlipTool replaces it, with its drop-down following its read-only state and its
                // digits set by setNumberCellDigit.
                if (this._columnPosition.ContainsKey("line_gross_profit"))
                {
                    if (this.CenterSlipGrid[row, this._columnPosition["line_gross_profit"]].InheritedCellType is NumberCellType cell)
                    {
                        cell = SlipTool.GetNumberCellType(null, null, null, true);
                        cell.AllowDropDownOpen = !cell.IsReadOnly;
                        setNumberCellDigit("line_gross_profit", ref cell);

                        this.CenterSlipGrid[row, this._columnPosition["line_gross_profit"]].CellType = cell;
                    }
                }

                // A negative category is replaced with 7. The cast needs the cell to hold an int
                // value, not null.
                if (this._columnPosition.ContainsKey("name_type") && (int)this.CenterSlipGrid[row, this._columnPosition["name_type"]].Value < 0)
                {
                    this.CenterSlipGrid[row, this._columnPosition["name_type"]].Value = 7;
                }

                // m_tax_id was already made unselectable above. Here its drop-down is also closed
                // off.
                if (this._columnPosition.ContainsKey("m_tax_id"))
                {
                    ((ComboBoxCellType)this.CenterSlipGrid[row, this._columnPosition["m_tax_id"]].InheritedCellType).AllowDropDownOpen = false;
                }

                //明細小計自動発生チェック
                if (!this.CheckSubtotalAfterDiscount())
                {
                    //「値引小計後」行がありません
                    ShowMessage.ShowErrorMessages(MessageError.E0093);
                    // If the first check fails, its error is shown and the discount check is not
                    // run. The row stays joined either way.
                    return;
                }

                //大値引行後の明細小計自動発生チェック
                if (!CheckDiscount())
                {
                    //「見積内値引」行前に「明細小計」行がありません
                    ShowMessage.ShowErrorMessages(MessageError.E0132);
                    // This error is shown only when the first check has passed.
                    return;
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace and message are logged. Grid changes made before the
                // exception stay in place.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        /// <summary>
        /// 見出し行を初期表示に戻す
        /// 　row   行の位置
        /// </summary>
        public void HeadingRowUnbondSetting(int row)
        {
            // Undoes HeadingRowJoinSetting for one row. It also leaves m_product_id and
            // m_variety_id untouched, which the join loop does not.
            try
            {
                // printSetting is read here but not used in this method.
                var printSetting = _projectDetail.print_setting ?? 0;

                var singleColumns = _projectDetail.m_slip_item_pattern.column_name_1;
                foreach (var item in this.ColumnPosition)
                {
                    ////見出し行項目以外

                    switch (item.Key)
                    {
                        case "IsChecked":
                        case "row_number":
                        case "heading_flag":
                        case "calculation_setting":
                        case "purchase_supplier_id":
                        case "purchase_supplier_cd":
                        case "purchase_supplier_name":
                        case "order_flag":
                        case "handover_flag":
                        case "order_time":
                        case "order_login_user_name":
                        case "copy_button":
                        case "tab_id":
                        case "m_product_id":
                        case "m_variety_id":
                            break;
                        default:
                            // The cell's current ColumnSpan sets the width of the range whose span
                            // is cleared. A cell that was never spanned clears just itself.
                            int colSpan = CenterSlipGrid[row, ColumnPosition[item.Key]].ColumnSpan;
                            CellRange cr = new CellRange(row: row, column: ColumnPosition[item.Key],
                                rowCount: 1, columnCount: colSpan);
                            CenterSlipGrid.ClearSpanInfo(cr);
                            //テキストCell反転
                            if (this.CenterSlipGrid[row, item.Value].InheritedCellType is ComboBoxCellType)
                            {
                                // A plain combo is the fallback. It is used for name_type and
                                // m_tax_id after being rebuilt, and is replaced by a text cell for
                                // every other combo column.
                                ComboBoxCellType cell = new ComboBoxCellType();

                                if (item.Key.Equals("name_type"))
                                {
                                    // Unlike the join, false is passed here, and the same 17-item
                                    // list height is kept.
                                    cell = SlipTool.GetComboBoxCellType<KeyValuePair<int, string>>("Value", "Key", this.ItemCategoryList, false);
                                    cell.MaxDropDownItems = 17;
                                }
                                else if (item.Key.Equals("m_tax_id"))
                                {
                                    // The tax combo is rebound to TaxList, showing display_name
                                    // and storing id.
                                    cell = SlipTool.GetComboBoxCellType<m_taxs>("display_name", "id", this.TaxList, false);
                                }
                                // Combo columns other than m_tax_id and name_type become text
                                // cells in the next block.
                                this.CenterSlipGrid[row, item.Value].CellType = cell;
                                if (!item.Key.Equals("m_tax_id") && !item.Key.Equals("name_type"))
                                {
                                    // The text length comes from Const.ProjectSlipItemLengh by
                                    // column key. A key missing from that table throws, and the
                                    // catch logs it.
                                    TextCellType textCell = SlipTool.GetTextCellType(Const.ProjectSlipItemLengh[item.Key].Item1);
                                    string text = string.Empty;

                                    this.CenterSlipGrid[row, item.Value].Text = text;

                                    // The cell type is assigned both before and after the layout
                                    // properties are set, so the final type is textCell either
                                    // way.
                                    this.CenterSlipGrid[row, item.Value].CellType = textCell;
                                    this.CenterSlipGrid[row, item.Value].VerticalAlignment = CellVerticalAlignment.Top;
                                    this.CenterSlipGrid[row, item.Value].Padding = new System.Windows.Thickness(1, 4, 0, 0);
                                    this.CenterSlipGrid[row, item.Value].FontFamily = new FontFamily("MS Mincho");
                                    this.CenterSlipGrid[row, item.Value].CellType = textCell;
                                }
                                // name_type keeps its value so the row still has a category after
                                // unbonding. Every other combo column is cleared.
                                if (!item.Key.Equals("name_type") && CenterSlipGrid[row, item.Value].Value != null)
                                {
                                    CenterSlipGrid[row, item.Value].Value = null;
                                }
                            }
                            //それ以外
                            else
                            {
                                //テキストCell反転
                                if (this.CenterSlipGrid[row, item.Value].InheritedCellType is TextCellType cell2)
                                {
                                    // The inherited text cell is made editable again and emptied,
                                    // with the same top alignment, padding and font as the
                                    // converted combo cells.
                                    cell2.IsReadOnly = false;
                                    this.CenterSlipGrid[row, item.Value].CellType = cell2;
                                    this.CenterSlipGrid[row, item.Value].Value = string.Empty;
                                    this.CenterSlipGrid[row, item.Value].VerticalAlignment = CellVerticalAlignment.Top;
                                    this.CenterSlipGrid[row, item.Value].Padding = new System.Windows.Thickness(1, 4, 0, 0);
                                    this.CenterSlipGrid[row, item.Value].FontFamily = new FontFamily("MS Mincho");
                                    this.CenterSlipGrid[row, item.Value].CellType = cell2;
                                }
                                //金額Cell反転
                                else if (this.CenterSlipGrid[row, item.Value].InheritedCellType is NumberCellType cell3)
                                {
                                    // tax_rate keeps whatever read-only state it has, so its
                                    // drop-down stays closed if it was locked. Every other number
                                    // column becomes editable.
                                    if (!"tax_rate".Equals(item.Key))
                                    {
                                        cell3.IsReadOnly = false;
                                    }
                                    // The drop-down is allowed exactly when the cell is editable.
                                    cell3.AllowDropDownOpen = !cell3.IsReadOnly;


                                    this.CenterSlipGrid[row, item.Value].CellType = cell3;

                                    if (this.CenterSlipGrid[row, item.Value].Value != null)
                                    {
                                        CenterSlipGrid[row, item.Value].Value = null;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, as in the join method, so a partially
                // restored row can remain.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        /// <summary>
        /// 指定された行内の金額を再計算する
        /// </summary>
        /// <param name="rowIndex"></param>
        protected void CalcDetailAmount(int rowIndex)
        {
            // An out-of-range rowIndex throws here. Because this happens before the handler is
            // detached and there is no catch, the grid stays attached to CellValueChanged.
            var record = this.CenterSlipGrid.ItemsSource.Cast<t_project_slip_details>().ToList()[rowIndex];
            var records = this.CenterSlipGrid.ItemsSource.Cast<t_project_slip_details>().ToList();
            // CellValueChanged is detached while amounts are written so these writes do not
            // re-enter the change handler. The early return for a missing price reattaches the
            // handler first.
            this.CenterSlipGrid.CellValueChanged -= this.CellValueChanged;
            // Only detail-item and detail-subtotal rows are calculated. Every other category goes
            // straight to the discount subtotal step.
            switch (record.name_type)
            {
                case (int?)NameType.DetailsItem:
                    {
                        //明細行の場合
                        //単価、数量の入力がない場合、以下処理を行わない
                        if (record.price == null)
                        {
                            // With no price, the row's amount is left as it was and no subtotal is
                            // recalculated. A missing quantity still goes ahead and counts as 0.
                            this.CenterSlipGrid.CellValueChanged += this.CellValueChanged;
                            return;
                        }

                        var oldAmount = record.amount;
                        // For example, price 1200 and quantity 3 give 3600. It is then rounded
                        // with the project's c_fractional_processing mode, defaulting to 1 when
                        // the project or the value is null.
                        var amount = (record.price ?? 0) * (record.quantity ?? 0);
                        amount = SlipTool.RoundTheAmount(amount, 1, (byte)(ProjectDetail?.c_fractional_processing ?? 1));

                        //■ME11-048―仕様 再確認(No.184)
                        //金額999,999,999円制限 対応
                        if (amount > 999999999)
                        {
                            // The message is suppressed while C_2_7_4ActiveFlag is set, but the
                            // amount is still forced to 0.
                            if (!C_2_7_4ActiveFlag)
                            {
                                //金額は999,999,999円以上にはできません。
                                ShowMessage.ShowErrorMessages(MessageError.E0047, new[] { "金額", });
                            }
                            amount = 0;
                        }

                        // amount_cal is set to the rounded amount first. The tax split below then
                        // overwrites it with the tax-exclusive figure.
                        record.amount = amount;
                        record.amount_cal = amount;
                        // setTaxID runs after the amount is stored, so it sees the new value.
                        setTaxID(rowIndex);



                        // Gross profit is recomputed only when the amount actually changed.
                        // Re-entering the same price and quantity skips it.
                        if (oldAmount != amount) //金額
                        {
                            // The tab selects the booking category passed to setLineGrossProfit.
                            // Tabs other than estimate, sale and invoice pass -1.
                            int? offSetting = -1;

                            //仕様書に記載のとおり、計上タブに応じて、売上の計上区分を参照する。
                            if (SelectedTabEnum == SlipEnum.Type.estimate)
                                offSetting = 1;
                            if (SelectedTabEnum == SlipEnum.Type.sale)
                                offSetting = 2;
                            if (SelectedTabEnum == SlipEnum.Type.invoice)
                                offSetting = 5;
                            setLineGrossProfit(ProjectDetail.t_project_slip_cost_details, offSetting, record, this.ProjectDetail.c_tax_classification, ProjectDetail.tax_fraction_processing);
                        }

                        // CalcTaxAmount returns both the tax and the tax-exclusive amount. A null
                        // amount or tax_rate counts as 0.
                        var result = this.CalcTaxAmount(record.amount ?? 0, record.tax_rate ?? 0);
                        record.tax_amount = result.tax;
                        record.amount_cal = result.notax;

                        //指定行の小計自動計算
                        this.CalcSubTotalAmount(rowIndex);
                        break;
                    }
                // A subtotal row recomputes its own amount from the block of rows directly above
                // it.
                case (int?)NameType.DetailsSubtotal:
                    {
                        // This stays 0 when rowIndex is 0 or the row just above is a stop row, so
                        // the range then starts at row 0.
                        var tmpSubtotalRow = 0;
                        //ひとつ上の小計行を追跡する
                        for (var j = rowIndex - 1; j >= 0; j--)
                        {
                            // Walking up stops at category 1, 15 or 4, or at a heading row. The
                            // last row passed becomes the top. For example, rowIndex 6 with rows
                            // 5, 4 and 3 as plain rows and row 2 a heading gives a range of 3 to
                            // 6.
                            if (1 == records[j].name_type) break;
                            if (15 == records[j].name_type) break;
                            if (4 == records[j].name_type) break;
                            if (records[j].heading_flag ?? false) break;
                            tmpSubtotalRow = j;
                        }

                        record.amount = SlipTool.CalcSubTotalAmount(records, tmpSubtotalRow, rowIndex);
                        break;
                    }
            }
            //大値引行の場合、小計行の再計算
            this.CalcDiscountSubTotalAmount(rowIndex);

            // Reattached here on paths that reach this line; the early return above reattaches it itself.
            this.CenterSlipGrid.CellValueChanged += this.CellValueChanged;
        }

        /// <summary>
        /// 金額・品名変更時の小計合算処理
        /// </summary>
        /// <param name="rowIndex"></param>
        private void CalcSubTotalAmount(int rowIndex)
        {
            // Skipped entirely during cost input. Otherwise it finds the subtotal row that covers
            // rowIndex, sums its block and writes the result into that row.
            if (this.IsCostInput) return;
            var records = this.CenterSlipGrid.ItemsSource.Cast<t_project_slip_details>().ToList();
            var record = this.CenterSlipGrid.ItemsSource.Cast<t_project_slip_details>().ToList()[rowIndex];
            var topBlockLine = 0;
            var subtotalRow = 0;

            //指定行、名称区分が小計行なら上方検索、それ以外は下方検索
            if (1 == record.name_type)
            {
                // When the row itself has category 1, it is its own subtotal row. The block top
                // starts at the row itself and moves up.
                subtotalRow = rowIndex;
                topBlockLine = rowIndex;
                //ひとつ上の小計行を追跡する
                for (var j = rowIndex - 1; j >= 0; j--)
                {
                    // Unlike CalcDetailAmount, category 15 does not stop this walk.
                    if (1 == records[j].name_type) break;
                    if (4 == records[j].name_type) break;
                    if (records[j].heading_flag ?? false) break;
                    topBlockLine = j;
                }
            }
            else
            {
                // For any other category, the covering subtotal is the first DetailsSubtotal row
                // strictly below rowIndex.
                var items = records.Where(x => x.name_type == (int?)NameType.DetailsSubtotal);
                if (items.Count() == 0) return;
                foreach (var item in items)
                {
                    var index = records.IndexOf(item);
                    // If no subtotal row lies below rowIndex, subtotalRow stays 0 and the method
                    // returns after the loop without writing anything.
                    if (index > rowIndex)
                    {
                        subtotalRow = index;
                        break;
                    }
                }

                //必ず取れる
                if (subtotalRow == 0)
                    return;
                //ひとつ上の小計行を追跡する
                for (var j = subtotalRow - 1; j >= 0; j--)
                {
                    // Here topBlockLine starts at 0, so if the row just above the subtotal is a
                    // stop row, the range passed on starts at row 0.
                    if (1 == records[j].name_type) break;
                    if (4 == records[j].name_type) break;
                    if (records[j].heading_flag ?? false) break;
                    topBlockLine = j;
                }
            }

            //subtotalRowからみて上方検索で合計調整を行う
            this.CenterSlipGrid.CellValueChanged -= this.CellValueChanged;
            // The handler is detached only around this single write of the subtotal amount.
            records[subtotalRow].amount = SlipTool.CalcSubTotalAmount(records, topBlockLine, subtotalRow);
            this.CenterSlipGrid.CellValueChanged += this.CellValueChanged;
        }

        /// <summary>
        /// 金額・品名変更時の大値引き小計合算処理
        /// </summary>
        /// <param name="rowIndex"></param>
        private void CalcDiscountSubTotalAmount(int rowIndex)
        {
            // Skipped during cost input. Otherwise it recalculates the first
            // DetailsSubtotalDiscount row at or below rowIndex, using
            // SlipTool.CalcSubtotalAfterDiscountAmount.
            if (this.IsCostInput) return;
            var records = this.CenterSlipGrid.ItemsSource.Cast<t_project_slip_details>().ToList();
            var record = this.CenterSlipGrid.ItemsSource.Cast<t_project_slip_details>().ToList()[rowIndex];

            var discountItems = records.Where(x => x.name_type == (int?)NameType.DetailsSubtotalDiscount);
            if (discountItems.Count() == 0) return;
            var discountTopBlockLine = 0;
            var discountSubtotalRow = 0;
            foreach (var item in discountItems)
            {
                var index = records.IndexOf(item);
                // Using >= means a discount subtotal row passed in as rowIndex recalculates
                // itself. If none is found, the index stays 0 and the method returns without
                // writing.
                if (index >= rowIndex)
                {
                    discountSubtotalRow = index;
                    break;
                }
            }

            //必ず取れる
            if (discountSubtotalRow == 0)
                return;
            //ひとつ上の小計行を追跡する
            for (var j = discountSubtotalRow - 1; j >= 0; j--)
            {
                // The top line is assigned before the stop checks, so the stopping row itself is
                // included. For example, a discount row at 8, a plain row 7 and a category-1 row 6
                // give a range of 6 to 8.
                discountTopBlockLine = j;
                if (1 == records[j].name_type) break;
                if (15 == records[j].name_type) break;
                if (4 == records[j].name_type) break;
                if (records[j].heading_flag ?? false) break;
            }

            //discountSubtotalRowからみて上方検索で合計調整を行う
            this.CenterSlipGrid.CellValueChanged -= this.CellValueChanged;
            // The write is wrapped in detach and reattach of CellValueChanged, as in
            // CalcSubTotalAmount.
            records[discountSubtotalRow].amount = SlipTool.CalcSubtotalAfterDiscountAmount(records, discountTopBlockLine, discountSubtotalRow);
            this.CenterSlipGrid.CellValueChanged += this.CellValueChanged;
        }

    }
}
