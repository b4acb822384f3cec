/*
 * Drives the detail grid of the slip screen (CenterSlipGrid, whose ItemsSource is a
 * List<t_project_slip_details>): renumbering, layout heights, moving checked rows, bulk input,
 * multi-row insert, clipboard copy and paste, and checking every row. The list order, the grid row
 * order and each row's 1-based row_number are meant to agree, and SetGridRowNumber restores that
 * after a move; GridMoveRows and GridRowPaste both read row_number as a position. Dialogs are
 * opened by raising a Livet TransitionMessage, and their ReturnModel is read once Raise returns.
 * Copy writes the checked rows to the clipboard as JSON text, and paste reads that text back into
 * existing rows.
 */
using Infragistics.Windows.Editors;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Views;
using Livet.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Enums = PeldeRel.Enums;
using GrapeCity.Windows.SpreadGrid;
using System.Reflection;
using NLog;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using Clipboard = System.Windows.Forms.Clipboard;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 仕切書入力
    /// 伝票の共通ロジックです
    /// </summary>
    public partial class F_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// SetGridRowNumber: 明細No再設定
        /// </summary>
        public void SetGridRowNumber()
        {
            // An empty grid returns at once, so the PropertyChanged raise at the end is also
            // skipped.
            if (CenterSlipGrid.RowCount == 0)
            {
                return;
            }

            // ItemsSource must really be a List<t_project_slip_details>, or this cast throws.
            // Numbers follow list order, so the item at index 2 gets row_number 3.
            var source = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource);

            // The CellValueChanged handler is detached while the numbers are written and attached
            // again right after, so that handler does not run for these writes.
            this.CenterSlipGrid.CellValueChanged -= new System.EventHandler<GrapeCity.Windows.SpreadGrid.CellValueChangedEventArgs>(this.CellValueChanged);
            for (int i = 0; i < source.Count; i++)
            {
                source[i].row_number = i + 1;
            }
            this.CenterSlipGrid.CellValueChanged += new System.EventHandler<GrapeCity.Windows.SpreadGrid.CellValueChangedEventArgs>(this.CellValueChanged);

            // Bindings on PurchaseDetail are told to refresh so the new numbers appear.
            RaisePropertyChanged(nameof(PurchaseDetail));
        }

        /// <summary>
        /// グリッドタイトル枠の高さを計算
        /// </summary>
        public void SetBorderHeight()
        {
            // Only the two purchase tabs get heights. Every other tab leaves the header heights as
            // they were.
            switch (this.SelectedTabEnum)
            {
                case SlipEnum.Type.BuyPurchaseOrder:
                    // SlipHeight ignores the row count, because SetSlipHeight returns a fixed
                    // value.
                    PurchaseDetail.t_purchase_slip_order_header.SlipHeight = this.SetSlipHeight(PurchaseDetail.t_purchase_slip_order_details.Count());
                    // Each detail row adds 40 to a base of 26. For example, 3 rows give 3 * 40 +
                    // 26 = 146.
                    PurchaseDetail.t_purchase_slip_order_header.BorderHeight = (PurchaseDetail.t_purchase_slip_order_details.Count() * 40) + 26;
                    break;
                case SlipEnum.Type.BuyStockingDoc:
                    PurchaseDetail.t_purchase_slip_purchase_header.SlipHeight = this.SetSlipHeight(PurchaseDetail.t_purchase_slip_purchase_details.Count());
                    PurchaseDetail.t_purchase_slip_purchase_header.BorderHeight = (PurchaseDetail.t_purchase_slip_purchase_details.Count() * 40) + 26;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// SetSlipHeight: 仕切枠の高さ計算
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public int SetSlipHeight(int row)
        {
            // The value is 428 whatever row count is passed in.
            return 428;
        }

        /// <summary>
        /// GridMoveRows: 行移動 双方向落とし穴なし
        /// </summary>
        /// <param name="param"></param>
        public void GridMoveRows(string param)
        {
            try
            {
                // Only the exact string "up" moves rows upward. Any other value, null included,
                // moves them down, and mvCal is the matching index offset of -1 or +1.
                var up = "up".Equals(param);
                int mvCal = up ? -1 : 1;
                var moveRows = new List<t_project_slip_details>();
                moveRows.AddRange(((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)
                    .Where(x => x.IsChecked));
                // With nothing checked, the error is shown and the method returns inside the try.
                // The finally block still recalculates totals and marks the header changed.
                if (moveRows.Count() == 0)
                {
                    // 移動対象下さい。
                    ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "移動対象" });
                    return;
                }
                // Rows are processed from the edge they move toward: lowest row_number first when
                // moving up, highest first when moving down. Take list [a,b,c,d] with b and c
                // checked, moving down. c goes to index 3, giving [a,b,d,c], and then b goes to
                // index 2, giving [a,d,b,c]. Moving b first would put it at index 2 and push c
                // back to index 1, where c's own move would return it to index 2, undoing b's
                // move.
                if (up)
                {
                    moveRows = moveRows.OrderBy(o => o.row_number).ToList();
                }
                else
                {
                    moveRows = moveRows.OrderByDescending(o => o.row_number).ToList();
                }

                foreach (var row in moveRows)
                {
                    // The index is looked up again for every row because each earlier move has
                    // shifted positions in the list.
                    int index = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).IndexOf(row);
                    // The last-row test uses the current row, like the edge check for the up
                    // direction.
                    int lastmvIndex = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).IndexOf(row);

                    // The row nearest the edge is handled first. So when a checked row sits on the
                    // first or last row, the return happens before anything has moved, as long as
                    // row_number matches list order.
                    if (up && index == 0)
                    {
                        // 移動行の先頭行移動は出来ません。
                        ShowMessage.ShowErrorMessages(MessageError.E0055, new string[] { "先頭行が選択されているため移動", string.Empty });
                        return;
                    }
                    else if (!up && lastmvIndex == (this.CenterSlipGrid.RowCount - 1))
                    {
                        // 移動行の最終行移動は出来ません。
                        ShowMessage.ShowErrorMessages(MessageError.E0055, new string[] { "最終行が選択されているため移動", string.Empty });
                        return;
                    }
                    // The grid row is moved and the list is reordered the same way, so the two
                    // stay in step. Remove shifts later items left, so Insert at index + mvCal
                    // lands next to the old neighbour: moving a down in [a,b,c] gives [b,c] and
                    // then [b,a,c].
                    this.CenterSlipGrid.Rows.Move(index, index + mvCal, 1);
                    ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Remove(row);
                    ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Insert(index + mvCal, row);
                }

                // When CheckDiscount fails, the rows stay where they were moved, but
                // SetGridRowNumber is skipped.
                if (!CheckDiscount())
                {
                    // S1が存在しません。
                    ShowMessage.ShowErrorMessages(MessageError.E0132, new string[0]);
                    return;
                }

                // Renumbering afterwards restores row_number = index + 1. The next move's sort and
                // the next paste's start row depend on this.
                SetGridRowNumber();
            }
            catch (Exception ex)
            {
                // Errors are only logged. The user sees no message, and the finally block still
                // runs.
                Logger.Error(MethodInfo.GetCurrentMethod().Name + ex.StackTrace);
            }
            finally
            {
                // The totals are recalculated and the header is marked changed on every exit,
                // including the early returns.
                CalcTotalAmount();
                SetIsChanged(Header, true);
            }
        }

        /// <summary>
        /// 一括指定オプション
        /// </summary>
        protected virtual void SelectBulkInput()
        {
            // The active column index is looked up in reverse in ColumnPosition to get the
            // property name. First throws when no entry has that index.
            string columnName = ColumnPosition.First(x => x.Value == CenterSlipGrid.ActiveColumnIndex).Key;

            // Only the quantity, price and project_code columns open the dialog. Any other column
            // returns silently.
            if (String.IsNullOrEmpty(columnName) || (!columnName.Equals(typeof(t_project_slip_details).GetPropertyName(r => r.quantity)) && !columnName.Equals(typeof(t_project_slip_details).GetPropertyName(r => r.price)) && !columnName.Equals(typeof(t_project_slip_details).GetPropertyName(r => r.project_code))))
            {
                return;
            }

            // The dialog receives the column name. Raise shows it, and ReturnModel is read after
            // the dialog closes. The using block disposes the view model.
            using (var Z_7_7 = new Z_7_7ViewModel(columnName))
            {
                Messenger.Raise(new TransitionMessage(Z_7_7, "BulkInputCommand"));
                CommonPageDataCollection MessageList = Z_7_7.ReturnModel;
                // Only ReturnCode.OK changes the grid. Any other code leaves every row as it was.
                switch (MessageList.ReturnCode)
                {
                    case (int)ReturnCode.OK:
                        if(columnName == typeof(t_project_slip_details).GetPropertyName(r => r.quantity) || columnName == typeof(t_project_slip_details).GetPropertyName(r => r.price))
                        {
                            // One entered value is formatted twice. For example, 1234.567 becomes
                            // "1234.57" for quantity and "1235" for price.
                            decimal num = Convert.ToDecimal(MessageList.DataClass);
                            var numDecimal = num.ToString("F2");
                            var numWholeNumber = num.ToString("F0");
                            
                            // 明細
                            foreach (var row in CenterSlipGrid.Rows)
                            {
                                // チェックチェック済みのみ対象
                                if (Convert.ToBoolean(row.Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.IsChecked)]].Value))
                                {
                                    // Whether a row is checked is read from the grid's IsChecked
                                    // cell, not from the model list.
                                    if (columnName.Equals(typeof(t_project_slip_details).GetPropertyName(r => r.quantity)))
                                    {
                                        // Quantity keeps two decimal places.
                                        row.Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.quantity)]].Value = Convert.ToDecimal(numDecimal);
                                    }
                                    else if (columnName.Equals(typeof(t_project_slip_details).GetPropertyName(r => r.price)))
                                    {
                                        // Price is stored as a whole number.
                                        row.Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.price)]].Value = Convert.ToDecimal(numWholeNumber);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // For project_code, the dialog returns a t_project_bases record
                            // instead of a number.
                            t_project_bases num = (t_project_bases)MessageList.DataClass;
                            foreach (var row in CenterSlipGrid.Rows)
                            {
                                // チェックチェック済みのみ対象
                                if (Convert.ToBoolean(row.Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.IsChecked)]].Value))
                                {
                                    // The record's id and code are written together. Unlike paste,
                                    // these cell writes run with CellValueChanged still attached.
                                    row.Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.t_project_base_id)]].Value = (int?)num.id;
                                    row.Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.project_code)]].Value = num.project_code;
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 売上専用：諸掛/割戻を選択した場合のみコンテキストを表示する
        /// </summary>
        public void DiscountAmount()
        {
            // No active column means no context menu.
            if (CenterSlipGrid.ActiveColumn == null)
            {
                return;
            }

            // Row index 0 is excluded as well as -1. The first grid row never gets this menu.
            if (this.CenterSlipGrid.ActiveRowIndex <= 0)
            {
                return;
            }

            // 諸掛/割戻を選択しているか
            if (
                (int)CenterSlipGrid[this.CenterSlipGrid.ActiveRowIndex, _columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.name_type)]].Value != (int)Enums.ClosingreasonEnum.NameType.N3_Amount ||
                !typeof(t_project_slip_details).GetPropertyName(r => r.amount).Equals(CenterSlipGrid.ActiveColumn.Name))
            {
                return;
            }

            // The menu is registered only when the active row's name_type equals N3_Amount and the
            // active column is amount.
            RegistContextMenu("Amount");
        }

        #region 行挿入・複写・貼付・枚数印刷・行移動

        /// <summary>
        /// MultiInputRow: 行挿入
        /// </summary>
        protected virtual void MultiInputRows(bool isAdd = true)
        {
            // The dialog is told whether rows are being added, and it returns the number of rows.
            using (var Z_7_11 = new Z_7_11ViewModel(isAdd))
            {
                Messenger.Raise(new TransitionMessage(Z_7_11, "MultiInputRowCommand"));
                CommonPageDataCollection MessageList = Z_7_11.ReturnModel;
                switch (MessageList.ReturnCode)
                {
                    case (int)ReturnCode.OK:
                        // The count is a decimal, and the loop runs while i < num. For example,
                        // 2.5 gives three insertions (i = 0, 1, 2), and zero or a negative number
                        // gives none.
                        decimal num = Convert.ToDecimal(MessageList.DataClass);
                        for (int i = 0; i < num; i++)
                        {
                            // Each pass inserts one row in the same add or insert mode that was
                            // passed to the dialog.
                            GridInsertRow(isAdd);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// GridRowCopy: 行複写
        /// </summary>
        protected virtual void GridRowCopy()
        {
            // The query is lazy. It is evaluated again for Count, First and the serialization,
            // each against the current list.
            var check = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Where(x => x.IsChecked);
            if (check.Count() == 0)
            {
                // 対象行を選択してください。
                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "対象" });
                return;
            }
            // The first checked row in list order is recorded as the copy's source row number.
            SaveCopyRowNumber = check.First().row_number.Value;

            try
            {
                // Ids are cleared so pasted rows carry no database key from the source row. The
                // ids are cleared on copies, so the checked rows of the grid keep theirs.
                var copies = JsonConvert.DeserializeObject<List<t_project_slip_details>>(JsonConvert.SerializeObject(check));
                copies.First().id = null;
                foreach (var box in copies)
                {
                    box.id = null;
                }

                // The copies go to the clipboard as JSON text, which GridRowPaste later
                // deserializes into the same type.
                Clipboard.SetText(JsonConvert.SerializeObject(copies));

                //コピーしました。
                ShowMessage.ShowInfoMessages(MessageInformation.I0008, new string[] { "コピー" });
                // Checks are cleared only after a successful copy. The empty catch swallows any
                // failure with no message, and the checks stay set.
                this.CheckOff();
            }
            catch{}
        }

        /// <summary>
        /// GridRowPaste: 行貼付
        /// </summary>
        protected virtual void GridRowPaste()
        {
            var check = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Where(x => x.IsChecked);
            // Pasting needs exactly one checked row, which marks the start position.
            if (check.Count() > 1)
            {
                // 開始位置が複数選択されています。 再選択してください。
                ShowMessage.ShowErrorMessages(MessageError.E0014);
                return;
            }
            else if (check.Count() == 0)
            {
                // 対象行を選択してください
                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "対象" });
                return;
            }
            // row_number is treated as 1-based, so no - 1 below is the list index of the start
            // row.
            int no = check.FirstOrDefault().row_number.Value;
            // Without clipboard text, the E0055 branch at the end explains that pasting is not
            // possible.
            if (Clipboard.ContainsText())
            {
                try
                {
                    // Text that is not a JSON list of detail rows throws here and reaches the
                    // outer catch, which shows E0053.
                    var copy = JsonConvert.DeserializeObject<List<t_project_slip_details>>(Clipboard.GetText());

                    var beginNo = no - 1;
                    var isValue = false;
                    // A first pass checks the target rows without writing anything, walking one
                    // grid row per copied row.
                    foreach (var temp in copy)
                    {
                        // 元が対象行数以内であるか? (貼付番号が行数以内か)
                        if (((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Count() <= beginNo)
                        {
                            // No rows are added. Copied rows past the end of the list are dropped.
                            // For example, with 10 rows, a start at row_number 9 and 3 copied
                            // rows, only indexes 8 and 9 are checked and written.
                            break;
                        }
                        // The first target row for which HasValue(row, false) returns false ends
                        // the scan and sets the flag for the overwrite question.
                        if (!t_project_slip_details.HasValue(((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[beginNo], false))
                        {
                            //上書き確認をする
                            isValue = true;
                            break;
                        }
                        beginNo++;
                    }
                    // 上書きの確認
                    if (isValue)
                    {
                        // Answering No returns before any cell is written and before the handler
                        // is detached, so totals and the changed flag are left alone.
                        if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0021) == DialogResult.No)
                        {
                            return;
                        }
                    }


                    try
                    {
                        // The handler stays detached for all pasted cells and is attached again in
                        // the outer finally.
                        this.CenterSlipGrid.CellValueChanged -= new System.EventHandler<GrapeCity.Windows.SpreadGrid.CellValueChangedEventArgs>(this.CellValueChanged);
                        var beginDetail = no - 1;
                        foreach (var temp in copy)
                        {
                            try
                            {
                                // 元が対象行数以内であるか? (貼付番号が行数以内か)
                                if (((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Count() <= beginDetail)
                                {
                                    break;
                                }
                                // Each field is written only when the grid has that column. The
                                // target row keeps its own id and row_number, since neither is
                                // pasted.
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.project_code)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.project_code)]].Value = temp.project_code;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.t_project_base_id)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.t_project_base_id)]].Value = temp.t_project_base_id;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.name_type)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.name_type)]].Value = temp.name_type;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.product_cd)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.product_cd)]].Value = temp.product_cd;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.m_product_id)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.m_product_id)]].Value = temp.m_product_id;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.m_variety_id)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.m_variety_id)]].Value = temp.m_variety_id;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.retail_price_unit_price)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.retail_price_unit_price)]].Value = temp.retail_price_unit_price;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.rate)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.rate)]].Value = temp.rate;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.m_tax_id)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.m_tax_id)]].Value = temp.m_tax_id;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.tax_rate)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.tax_rate)]].Value = temp.tax_rate;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.m_variety_name)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.m_variety_name)]].Value = temp.m_variety_name;
                                }

                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.display_flag)))
                                {
                                    // The stored integer flag becomes a boolean cell value, true
                                    // only when it equals 1.
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.display_flag)]].Value = temp.display_flag == 1;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.event_place)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.event_place)]].Value = temp.event_place;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.place)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.place)]].Value = temp.place;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.maker_cd)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.maker_cd)]].Value = temp.maker_cd;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.maker_name)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.maker_name)]].Value = temp.maker_name;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.product_name)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.product_name)]].Value = temp.product_name;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.standard)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.standard)]].Value = temp.standard;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.quantity)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.quantity)]].Value = temp.quantity;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.unit_name)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.unit_name)]].Value = temp.unit_name;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.price)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.price)]].Value = temp.price;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.amount)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.amount)]].Value = temp.amount;
                                }
                                if (_columnPosition.ContainsKey(typeof(t_project_slip_details).GetPropertyName(r => r.remark)))
                                {
                                    CenterSlipGrid.Rows[beginDetail].Cells[_columnPosition[typeof(t_project_slip_details).GetPropertyName(r => r.remark)]].Value = temp.remark;
                                }
                                // ChangeNameType runs for each pasted row after all of that row's
                                // fields are written.
                                ChangeNameType(0, beginDetail, true);
                            }
                            catch (Exception ex)
                            {
                                // A failing row is only logged. The finally block still moves
                                // beginDetail on, so the next copied row goes to the next grid
                                // row.
                                Logger.Error(MethodInfo.GetCurrentMethod().Name + ex.StackTrace);
                            }
                            finally
                            {
                                beginDetail++;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(MethodInfo.GetCurrentMethod().Name + ex.StackTrace);
                    }
                    finally
                    {
                        // The handler is attached again, totals are recalculated and the header is
                        // marked changed, even when some rows failed.
                        this.CenterSlipGrid.CellValueChanged += new System.EventHandler<GrapeCity.Windows.SpreadGrid.CellValueChangedEventArgs>(this.CellValueChanged);
                        CalcTotalAmount();
                        SetIsChanged(Header, true);
                    }
                }
                catch (Exception ex)
                {
                    // 貼付操作に失敗しました。
                    ShowMessage.ShowErrorMessages(MessageError.E0053);
                    // Failures outside the per-row loop, including bad JSON, show E0053 and are
                    // logged.
                    Logger.Error(MethodInfo.GetCurrentMethod().Name + ex.StackTrace);
                }
            }
            else
            {
                // クリップボードに文字列が存在していないため貼り付けができません。
                ShowMessage.ShowErrorMessages(MessageError.E0055, new string[] { "クリップボードに文字列が存在していないため貼り付けが", "" });
                return;
            }
        }

        /// <summary>
        /// CheckOn: Gridチェックオン
        /// </summary>
        public override void CheckOn()
        {
            try
            {
                // modelList and Details refer to whatever the Details getter returns. Each item is
                // flagged and then assigned back to its own index.
                var modelList = this.Details;
                for (var i = 0; i < Details.Count(); i++)
                {
                    modelList[i].IsChecked = true;
                    Details[i] = modelList[i];
                }


                // PurchaseDetail is raised so the bound grid shows the new checks. Errors are only
                // logged.
                RaisePropertyChanged(nameof(PurchaseDetail));
            }
            catch (Exception ex)
            {
                Logger.Error(MethodInfo.GetCurrentMethod().Name + ex.StackTrace);
            }
        }

        #endregion
    }
}
