/*
 * Edits the rows of the slip detail grid and keeps its backing List<t_project_slip_details> in
 * step. It inserts a row at or after the active row or at the end, deletes or moves the checked
 * rows, renumbers them and sets the slip's layout heights. Each edit leaves row_number running
 * from 1 in list order. Most edits then recalculate each row's subtotal and run
 * CheckSubtotalAfterDiscount and CheckDiscount, stopping with an error message if either fails.
 * Grid event handlers are detached while rows or cells are rewritten by code, and attached again
 * afterwards.
 */
#pragma warning disable CS0436
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Google.Apis.Util;
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 伝票ビューモデル。
    /// </summary>
    public partial class C_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// 粗利計算区分
        /// </summary>
        public SlipEnum.Type GrossProfitCalcKubun { get; set; }

        /// <summary>
        /// グリッド行挿入
        /// </summary>
        /// <param name="isAdd">追加区分（True:追加、False:挿入）</param>
        /// <returns>行追加処理</returns>
        public void GridInsertRow(bool isAdd = true)
        {
            try
            {
                // With isAdd false the new row takes the active row's place and pushes it down.
                // With isAdd true it lands just below. Example: active index 2 gives target 2 for
                // an insert and 3 for an add.
                var rowResoveIndex = CenterSlipGrid.ActiveRowIndex;

                //分類追加の場合行追加位置を変更
                if (isAdd)
                {
                    rowResoveIndex = CenterSlipGrid.ActiveRowIndex + 1;
                }

                // SelectionChanged is detached while the row is added and moved, so the temporary
                // selection changes do not reach the handler. It is attached again just after the
                // move.
                CenterSlipGrid.SelectionChanged -= SelectionChanged;
                CenterSlipGrid.Rows.AddNew();
                // The code assumes AddNew has made the new row the active one, so ActiveRowIndex
                // addresses the new item in the backing list.
                var slipDetails = (List<t_project_slip_details>)CenterSlipGrid.ItemsSource;
                // The row count after the add is larger than any number SetGridRowNumber has given
                // out. This makes it a unique marker, used below to find the new item again.
                slipDetails[CenterSlipGrid.ActiveRowIndex].row_number = CenterSlipGrid.Rows.Count();
                slipDetails[CenterSlipGrid.ActiveRowIndex].display_flag = 1;
                slipDetails[CenterSlipGrid.ActiveRowIndex].name_type = -1;

                CenterSlipGrid.Rows.CommitNew();

                // The grid row and the list item are moved separately, to the same target index,
                // so the display order and the list order stay the same.
                CenterSlipGrid.Rows.Move(CenterSlipGrid.ActiveRowIndex, rowResoveIndex, 1);
                CenterSlipGrid.SelectionChanged += SelectionChanged;
                // First throws if no item carries the marker number. The catch below then logs the
                // error and the remaining steps are skipped.
                var item = slipDetails
                    .Where(x => x.row_number == CenterSlipGrid.Rows.Count)
                    .First();
                slipDetails.Remove(item);
                slipDetails.Insert(rowResoveIndex, item);

                // Renumbering replaces the marker. Example: with 5 rows and a target index of 3,
                // the new item first holds 6 and then becomes 4.
                SetGridRowNumber();
                SetBorderHeight();

                //新行追加処理
                CenterSlipGrid.Rows[rowResoveIndex].Cells[_columnPosition["name_type"]].Value = -1;
                // Sets the new row's name_type cell to -1 before ChangeNameType runs on it.
                ChangeNameType(0, rowResoveIndex, true);
            }
            catch (Exception ex)
            {
                // Failures are only logged. The user sees no message, and the grid is left in
                // whatever state it reached.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        /// <summary>
        /// グリッド行挿入テンプレート使用
        /// </summary>
        /// <param name="isTemplate">false:行追加;true:テンプレート使用 </param>
        public void GridInsertRowWithTemplate(bool isTemplate = false)
        {
            // The count before the add is the index the new row will have, so it is used later to
            // address and scroll to that row.
            var rowCount = CenterSlipGrid.Rows.Count();

            CenterSlipGrid.Rows.AddNew();

            var slipDetails = (List<t_project_slip_details>)CenterSlipGrid.ItemsSource;
            slipDetails[CenterSlipGrid.ActiveRowIndex].row_number = CenterSlipGrid.Rows.Count();
            slipDetails[CenterSlipGrid.ActiveRowIndex].display_flag = 1;
            slipDetails[CenterSlipGrid.ActiveRowIndex].name_type = -1;
            // On a cost tab the new row starts with name_type 0 instead of -1.
            if (IsCostSelectedTab())
            {
                slipDetails[CenterSlipGrid.ActiveRowIndex].name_type = 0;
            }

            CenterSlipGrid.Rows.CommitNew();

            // The marker row_number (the new row count) finds the new item, which is then put at
            // the end of the backing list to match its place in the grid.
            var item = slipDetails
                        .Where(x => x.row_number == CenterSlipGrid.Rows.Count)
                        .First();
            slipDetails.Remove(item);
            slipDetails.Add(item);

            SetGridRowNumber();
            SetBorderHeight();

            // Subtotals are recalculated for every row, not just the new one, before the checks
            // run.
            foreach (var row in CenterSlipGrid.Rows)
            {
                ReCalcSubTotalAmount(row.Index);
            }

            // If either check fails, the message is shown and the method returns. The new row's
            // name_type cell is not set and the view does not scroll to it.
            if (!CheckSubtotalAfterDiscount())
            {
                ShowMessage.ShowErrorMessages(MessageError.E0093, Array.Empty<string>(), MessageBoxDefaultButton.Button1);
                return;
            }

            if (!CheckDiscount())
            {
                ShowMessage.ShowErrorMessages(MessageError.E0132, Array.Empty<string>(), MessageBoxDefaultButton.Button1);
                return;
            }

            // The new row's name_type cell is set to -1 and ChangeNameType is run on it. ShowRow
            // below then scrolls so that the row sits at the bottom of the view.
            CenterSlipGrid.Rows[rowCount].Cells[_columnPosition["name_type"]].Value = -1;
            ChangeNameType(0, rowCount, true);

            //最下行を表示
            CenterSlipGrid.ShowRow(rowCount, VerticalPosition.Bottom);
        }

        /// <summary>
        /// グリッド行削除
        /// </summary>
        public void GridDeleteRow()
        {
            // Nothing happens on an empty grid, not even the "no target" message.
            if (CenterSlipGrid.RowCount == 0)
            {
                return;
            }

            List<t_project_slip_details> rowToDeletes = new List<t_project_slip_details>();

            // Only rows whose check box is ticked (IsChecked) are deleted. If none are ticked,
            // message E0003 is shown.
            rowToDeletes.AddRange(((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Where(x => x.IsChecked));
            if (rowToDeletes.Count() == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "削除対象" }, MessageBoxDefaultButton.Button1);
                return;
            }

            // A delete confirmation is asked only when the option is 1 or more. If _loginInfo,
            // m_option_setting or the option itself is null, the comparison is false and rows are
            // deleted without asking.
            if (_loginInfo?.m_option_setting?.statement_delete_message >= 1)
            {
                // 伝票明細の削除確認メッセージ
                if (ShowMessage.OpenDeleteConfirmDialg("データ", true) == DialogResult.No)
                {
                    return;
                }
            }

            // A copy of the list is iterated, so replacing ItemsSource below does not change the
            // collection being walked.
            var itemSource = new List<t_project_slip_details>();
            foreach (t_project_slip_details item in (List<t_project_slip_details>)CenterSlipGrid.ItemsSource)
            {
                itemSource.Add(item);
            }

            var returnList = new List<t_project_slip_details>();

            if (CenterSlipGrid.RowCount > 0)
            {
                // These handlers are detached so that swapping ItemsSource and reloading do not
                // fire cell, edit or key events. They are attached again after the new list is in
                // place.
                CenterSlipGrid.EditElementShowing -= EditElementShowing;
                CenterSlipGrid.CellEditEnding -= CellEditEnding;
                CenterSlipGrid.MouseRightButtonUp -= MouseRightButtonUp;
                CenterSlipGrid.KeyUp -= CenterSlipGrid_KeyUp;
                CenterSlipGrid.CellValueChanged -= CellValueChanged;
                CenterSlipGrid.CellEnter -= CellEntered;
            }

            var num = 1;

            // Rows are kept in their existing order and numbered from 1 as they are kept. Example:
            // rows 1 to 5 with rows 2 and 4 checked leave rows 1, 3 and 5, renumbered 1, 2 and 3.
            foreach (t_project_slip_details item in itemSource)
            {
                bool isDelete = false;
                foreach (t_project_slip_details itemToDelete in rowToDeletes)
                {
                    // Matching uses ==, which compares the rows as references unless
                    // t_project_slip_details overloads the operator.
                    if (itemToDelete == item)
                    {
                        isDelete = true;
                    }
                }

                if (!isDelete)
                {
                    item.row_number = num;
                    returnList.Add(item);
                    num++;
                }
            }

            CenterSlipGrid.ItemsSource = returnList;

            if (IsCostSelectedTab())
            {
                string tab = Enum.GetName(typeof(SlipEnum.Type), SelectedTabEnum);
                // On a cost tab the new list is written by reflection to the property named from
                // the tab enum name, for example t_project_slip_cost1_details. It is then written
                // to a second property, whose name is the same with the integer value of
                // GrossProfitCalcKubun added.
                ProjectDetail.GetType().GetProperty("t_project_slip_" + tab + "_details").SetValue(ProjectDetail, returnList);

                int costKubun = (int)GrossProfitCalcKubun;
                string costKubunStr = costKubun.ToString();
                ProjectDetail.GetType().GetProperty("t_project_slip_" + tab + "_details" + costKubunStr).SetValue(ProjectDetail, returnList);
            }

            // Details is replaced only when not in cost input mode.
            if (!IsCostInput)
            {
                Details = returnList;
            }

            CenterSlipGrid.EditElementShowing += EditElementShowing;
            CenterSlipGrid.CellEditEnding += CellEditEnding;
            CenterSlipGrid.MouseRightButtonUp += MouseRightButtonUp;

            // KeyUp is attached again only when IsLowMemory is false. The other handlers are
            // always attached again.
            if (!IsLowMemory)
            {
                CenterSlipGrid.KeyUp += CenterSlipGrid_KeyUp;
            }

            CenterSlipGrid.CellValueChanged += CellValueChanged;
            CenterSlipGrid.CellEnter += CellEntered;

            SetBorderHeight();

            // WindowLoad runs before the subtotals are recalculated and checked.
            WindowLoad();

            foreach (var row in CenterSlipGrid.Rows)
            {
                ReCalcSubTotalAmount(row.Index);
            }

            // If a check fails, the method returns before CalcTotalAmount, SetIsChanged and the
            // ProjectDetail notification. The rows stay deleted.
            if (!CheckSubtotalAfterDiscount())
            {
                ShowMessage.ShowErrorMessages(MessageError.E0093, Array.Empty<string>(), MessageBoxDefaultButton.Button1);
                return;
            }

            if (!CheckDiscount())
            {
                ShowMessage.ShowErrorMessages(MessageError.E0132, Array.Empty<string>(), MessageBoxDefaultButton.Button1);
                return;
            }

            CalcTotalAmount();

            if (!IsCostInput)
            {
                SetIsChanged(Header, true);
            }

            RaisePropertyChanged("ProjectDetail");
        }

        /// <summary>
        /// 合計を計算する
        /// </summary>
        /// <param name="rowIndex">明細の行番号</param>
        private void CalcTotalAmount(int rowIndex)
        {
            // A negative index (no row) does nothing. Otherwise the row's subtotal is set first,
            // then its discount subtotal.
            if (rowIndex < 0)
            {
                return;
            }

            // 金額の取得と設定
            CalcSubTotalAmount(rowIndex);

            // 優良割引行を除く金額の取得と設定
            CalcDiscountSubTotalAmount(rowIndex);
        }

        /// <summary>
        /// 明細の番号設定
        /// </summary>
        public void SetGridRowNumber()
        {
            if (CenterSlipGrid.RowCount == 0)
            {
                return;
            }

            List<t_project_slip_details> itemsource = (List<t_project_slip_details>)CenterSlipGrid.ItemsSource;
            // CellValueChanged is detached so that rewriting row_number does not run the
            // cell-change logic for every row.
            CenterSlipGrid.CellValueChanged -= CellValueChanged;

            // Numbers follow the list order and start at 1. Example: a list of three items is
            // numbered 1, 2, 3, whatever numbers it held before.
            for (int i = 0; i < itemsource.Count; i++)
            {
                itemsource[i].row_number = i + 1;
            }

            CenterSlipGrid.CellValueChanged += CellValueChanged;
            RaisePropertyChanged("ProjectDetail");
        }

        /// <summary>
        /// 伝票出力高さ設定
        /// </summary>
        public void SetBorderHeight()
        {
            // Only the header of the selected tab is updated. Any other SelectedTabEnum value
            // leaves every header unchanged.
            switch (SelectedTabEnum)
            {
                case SlipEnum.Type.estimate:
                    ProjectDetail.t_project_slip_estimate_header.SlipHeight = SetSlipHeight(ProjectDetail.t_project_slip_estimate_details.Count());
                    // Heights are based on the ProjectDetail detail list for the tab, not on the
                    // grid's ItemsSource. BorderHeight is 40 per detail row plus 26, so 3 rows
                    // give 146.
                    ProjectDetail.t_project_slip_estimate_header.BorderHeight = ProjectDetail.t_project_slip_estimate_details.Count() * 40 + 26;
                    break;
                case SlipEnum.Type.sale:
                    ProjectDetail.t_project_slip_sale_header.SlipHeight = SetSlipHeight(ProjectDetail.t_project_slip_sale_details.Count());
                    ProjectDetail.t_project_slip_sale_header.BorderHeight = ProjectDetail.t_project_slip_sale_details.Count() * 40 + 26;
                    break;
                case SlipEnum.Type.advance:
                    ProjectDetail.t_project_slip_advance_header.SlipHeight = SetSlipHeight(ProjectDetail.t_project_slip_advance_details.Count());
                    ProjectDetail.t_project_slip_advance_header.BorderHeight = ProjectDetail.t_project_slip_advance_details.Count() * 40 + 26;
                    break;
                case SlipEnum.Type.temporary:
                    ProjectDetail.t_project_slip_temporary_header.SlipHeight = SetSlipHeight(ProjectDetail.t_project_slip_temporary_details.Count());
                    ProjectDetail.t_project_slip_temporary_header.BorderHeight = ProjectDetail.t_project_slip_temporary_details.Count() * 40 + 26;
                    break;
                case SlipEnum.Type.invoice:
                    ProjectDetail.t_project_slip_invoice_header.SlipHeight = SetSlipHeight(ProjectDetail.t_project_slip_invoice_details.Count());
                    ProjectDetail.t_project_slip_invoice_header.BorderHeight = ProjectDetail.t_project_slip_invoice_details.Count() * 40 + 26;
                    break;
                case SlipEnum.Type.order:
                    ProjectDetail.t_project_slip_order_header.SlipHeight = SetSlipHeight(ProjectDetail.t_project_slip_order_details.Count());
                    ProjectDetail.t_project_slip_order_header.BorderHeight = ProjectDetail.t_project_slip_order_details.Count() * 40 + 26;
                    break;
                case SlipEnum.Type.cost1:
                    ProjectDetail.t_project_slip_cost1_header.SlipHeight = SetSlipHeight(ProjectDetail.t_project_slip_cost1_details.Count());
                    ProjectDetail.t_project_slip_cost1_header.BorderHeight = ProjectDetail.t_project_slip_cost1_details.Count() * 40 + 26;
                    break;
                case SlipEnum.Type.cost2:
                    ProjectDetail.t_project_slip_cost2_header.SlipHeight = SetSlipHeight(ProjectDetail.t_project_slip_cost2_details.Count());
                    ProjectDetail.t_project_slip_cost2_header.BorderHeight = ProjectDetail.t_project_slip_cost2_details.Count() * 40 + 26;
                    break;
                case SlipEnum.Type.cost3:
                    ProjectDetail.t_project_slip_cost3_header.SlipHeight = SetSlipHeight(ProjectDetail.t_project_slip_cost3_details.Count());
                    ProjectDetail.t_project_slip_cost3_header.BorderHeight = ProjectDetail.t_project_slip_cost3_details.Count() * 40 + 26;
                    break;
            }
        }

        /// <summary>
        /// 伝票出力高さ取得
        /// </summary>
        /// <param name="row">明細行数</param>
        /// <returns>出力高さ</returns>
        public int SetSlipHeight(int row)
        {
            // Returns 428 for any row count.
            return 428;
        }

        /// <summary>
        /// グリッド行移動
        /// </summary>
        /// <param name="param">移動方向:up=上方向;down=下方向 </param>
        public void GridMoveRows(string param)
        {
            try
            {
                // Only the exact string "up" moves rows up. Any other value, including null, moves
                // them down.
                bool isUp = "up".Equals(param);
                var buff = isUp ? -1 : 1;

                List<t_project_slip_details> selectedRows = new List<t_project_slip_details>();
                selectedRows.AddRange(((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Where(x => x.IsChecked));

                if (selectedRows.Count() == 0)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "移動対象" }, MessageBoxDefaultButton.Button1);
                    return;
                }

                // Rows moving up are handled from the top and rows moving down from the bottom.
                // This way a block of adjacent checked rows shifts as a whole instead of rows
                // swapping back. Example: checked indices 1 and 2 moving up go to 0 and 1 in turn.
                if (isUp)
                {
                    selectedRows = selectedRows.OrderBy(o => o.row_number).ToList();
                }
                else
                {
                    selectedRows = selectedRows.OrderByDescending(o => o.row_number).ToList();
                }

                // The sort relies on row_number matching list position, which SetGridRowNumber
                // keeps. The current index is still looked up for each row, since earlier moves
                // change it.
                foreach (t_project_slip_details row in selectedRows)
                {
                    int rowIndex = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).IndexOf(row);

                    // With the sort order used, a checked top row (moving up) or bottom row
                    // (moving down) is reached first, so the message appears before any row has
                    // moved.
                    if (isUp && rowIndex == 0)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0055, new string[] { "先頭行が選択されているため移動", string.Empty }, MessageBoxDefaultButton.Button1);
                        return;
                    }

                    if (!isUp && rowIndex == (CenterSlipGrid.RowCount - 1))
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0055, new string[] { "最終行が選択されているため移動", string.Empty }, MessageBoxDefaultButton.Button1);
                        return;
                    }

                    // The grid row and the list item are moved by the same offset, so both orders
                    // stay the same.
                    CenterSlipGrid.Rows.Move(rowIndex, rowIndex + buff, 1);
                    ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Remove(row);
                    ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Insert(rowIndex + buff, row);
                }

                // A failed check returns before renumbering and recalculation, but the finally
                // block still runs.
                if (!CheckSubtotalAfterDiscount())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0093, Array.Empty<string>(), MessageBoxDefaultButton.Button1);
                    return;
                }

                if (!CheckDiscount())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0132, Array.Empty<string>(), MessageBoxDefaultButton.Button1);
                    return;
                }

                // Renumbering happens only after both checks pass.
                SetGridRowNumber();

                foreach (var row in CenterSlipGrid.Rows)
                {
                    ReCalcSubTotalAmount(row.Index);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                // Runs on every exit, including the message returns and logged exceptions. The
                // total is recalculated and, outside cost input, the header is marked as changed.
                CalcTotalAmount();

                if (!IsCostInput)
                {
                    SetIsChanged(Header, true);
                }
            }
        }

        /// <summary>
        /// 小計の行直後の金額がマイナスの小計行かどうかを確認する
        /// 3 優良 OR 0項目行、 かつ 1 小計/メモ OR Nullチェック、 かつ 15 小計/メモ の場合
        /// </summary>
        /// <returns>成否</returns>
        protected bool CheckSubtotalAfterDiscount()
        {
            List<t_project_slip_details> itemsource = (List<t_project_slip_details>)CenterSlipGrid.ItemsSource;
            var result = true;

            // Rows are scanned from last to first. Scanning goes on after a failure, so every row
            // that fails is cleared in one pass.
            for (int i = itemsource.Count() - 1; i >= 0; i--)
            {
                t_project_slip_details item = itemsource[i];

                // Only rows whose name_type is the int 4 are checked. A null name_type never
                // matches.
                if (4.Equals(item.name_type))
                {
                    var isNameContinuation = true;
                    var isNameTypeContinuation = true;
                    var j = i - 1;

                    // A name_type 4 row at index 0 or 1 always fails. It needs a name_type 3 row
                    // directly above it and at least one more row above that.
                    if (j < 1)
                    {
                        isNameContinuation = false;
                    }

                    // The row directly above must be name_type 3. Further up, any run of 3s is
                    // skipped. The first other value must be 1 or 15, or the list must end after
                    // the 3s. Example: 1,3,3,4 passes, 0,3,4 fails, and 3,4 fails.
                    for (int k = j; k >= 0; k--)
                    {
                        // The values above come from the grid cells, while the row being checked
                        // is read from the backing list.
                        int nameType = (int)CenterSlipGrid[k, ColumnPosition["name_type"]].Value;

                        if (j == k)
                        {
                            if (3 != nameType)
                            {
                                isNameContinuation = false;
                                break;
                            }
                        }
                        else
                        {
                            if (3 != nameType)
                            {
                                if (1 == nameType || 15 == nameType)
                                {
                                    break;
                                }

                                isNameTypeContinuation = false;
                                break;
                            }
                        }
                    }

                    // A failing row is cleared with CellValueChanged detached: the cell is
                    // blanked, amount becomes null and name_type becomes -1. Then CheckOff runs
                    // and the rows are renumbered.
                    if (!isNameContinuation || !isNameTypeContinuation)
                    {
                        CenterSlipGrid.CellValueChanged -= CellValueChanged;
                        setNameTypeBlank(i);
                        itemsource[i].amount = null;
                        itemsource[i].name_type = -1;
                        CenterSlipGrid.CellValueChanged += CellValueChanged;
                        CheckOff();
                        SetGridRowNumber();
                        result = false;
                    }
                }
            }

            // Returns true only if no name_type 4 row failed. Callers show E0093 when it is false.
            return result;
        }
    }
}
