/*
 * Moves the cost-detail editor between parent slip detail rows, and saves or copies the current
 * row. SetDetailRow and SetMoveDetailRow follow the same sequence. They push pending edits back
 * and write parent_t_project_slip_detail into parent_t_project_slip_details at the index of its
 * row_number. They then switch to the target row, reload the header values and totals, and rebuild
 * CenterSlipGrid with its event handlers detached, before reattaching them and calling
 * SetCostInputHeader and WindowLoad. setDetail finds the nearest row with name_type 0 in a given
 * direction, and the previous/next command checks use it. SaveCostInputData posts the cost lines
 * and all parent rows and closes the window when the status is below 400, while CopyParentDetail
 * duplicates the current parent row and its cost lines under a new key and then moves to the copy.
 */
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Common;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.Messaging.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Web.Security;
using System.Windows;
using System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    /// <summary>原価明細入力</summary>
    public partial class C_2_7_4ViewModel : C_2ViewModel
    {
        #region メソッド
        /// <summary>原価明細を変更</summary>
        public void SetDetailRow(int row)
        {
            // 編集中の原価明細を親IFREAに渡す
            SetChangedCostInput();
            // The grid's handlers are detached before its rows are cleared, so clearing, assigning
            // ItemsSource and padding with blank rows below do not run the edit, value-change and
            // cell-enter handlers; they are attached again only after the grid is refilled.
            if (CenterSlipGrid.RowCount > 0)
            {
                //CenterSlipGridのEvent削除
                CenterSlipGrid.EditElementShowing -= EditElementShowing;
                CenterSlipGrid.CellEditEnding -= CellEditEnding;
                CenterSlipGrid.MouseRightButtonUp -= MouseRightButtonUp;
                CenterSlipGrid.KeyUp -= CenterSlipGrid_KeyUp;
                CenterSlipGrid.CellValueChanged -= CellValueChanged;
                CenterSlipGrid.CellEnter -= CellEntered;
                CenterSlipGrid.Rows.Clear();
            }
            // 編集中の原価明細を親IFREAに渡す
            if (parent_t_project_slip_details.FindIndex(f => f.row_number == parent_t_project_slip_detail.row_number) >= 0)
            {
                // The row being left is written back at the position whose row_number matches, so
                // its edits are kept before the reference moves; if no entry has that row_number,
                // nothing is replaced.
                parent_t_project_slip_details[parent_t_project_slip_details.FindIndex(f => f.row_number == parent_t_project_slip_detail.row_number)] = parent_t_project_slip_detail;
            }
            // 原価明細を変更
            parent_t_project_slip_detail = setDetail(row);
            // setDetail returns null when no row with name_type 0 lies in the requested direction,
            // and the method stops here without loading another row.
            if (parent_t_project_slip_detail == null)
            {
                return;
            }
            // Key, per-category totals and gross profit now come from the newly selected row; a
            // missing total counts as 0.
            disp_cost_input_key = parent_t_project_slip_detail.cost_input_key;
            cost_detail_total1 = parent_t_project_slip_detail.cost_total_material ?? 0;
            cost_detail_total2 = parent_t_project_slip_detail.cost_total_work ?? 0;
            cost_detail_total3 = parent_t_project_slip_detail.cost_total_other ?? 0;
            line_gross_profit = parent_t_project_slip_detail.line_gross_profit;
            InputHeaderRowNumber = parent_t_project_slip_detail.row_number;
            // Quantity, price and amount are refreshed from the slip detail list chosen by
            // gross_profit_calc_kubun, matched on the same row_number: 2 reads the sale details, 5
            // the invoice details, and any other value the estimate details.
            switch (gross_profit_calc_kubun)
            {
                //見積書(受取ベース)
                case 2:
                    parent_t_project_slip_detail.quantity = ProjectDetail.t_project_slip_sale_details.Where(w => w.row_number == parent_t_project_slip_detail.row_number).FirstOrDefault().quantity;
                    parent_t_project_slip_detail.price = ProjectDetail.t_project_slip_sale_details.Where(w => w.row_number == parent_t_project_slip_detail.row_number).FirstOrDefault().price;
                    parent_t_project_slip_detail.amount = ProjectDetail.t_project_slip_sale_details.Where(w => w.row_number == parent_t_project_slip_detail.row_number).FirstOrDefault().amount;
                    break;
                //請求書
                case 5:
                    parent_t_project_slip_detail.quantity = ProjectDetail.t_project_slip_invoice_details.Where(w => w.row_number == parent_t_project_slip_detail.row_number).FirstOrDefault().quantity;
                    parent_t_project_slip_detail.price = ProjectDetail.t_project_slip_invoice_details.Where(w => w.row_number == parent_t_project_slip_detail.row_number).FirstOrDefault().price;
                    parent_t_project_slip_detail.amount = ProjectDetail.t_project_slip_invoice_details.Where(w => w.row_number == parent_t_project_slip_detail.row_number).FirstOrDefault().amount;
                    break;
                //注文書 請求書 以外
                default:
                    // Here a missing estimate row or a null value keeps the value already on the
                    // parent row.
                    parent_t_project_slip_detail.quantity = ProjectDetail.t_project_slip_estimate_details.Where(w => w.row_number == parent_t_project_slip_detail.row_number).FirstOrDefault()?.quantity ?? parent_t_project_slip_detail.quantity;
                    parent_t_project_slip_detail.price = ProjectDetail.t_project_slip_estimate_details.Where(w => w.row_number == parent_t_project_slip_detail.row_number).FirstOrDefault()?.price ?? parent_t_project_slip_detail.price;
                    parent_t_project_slip_detail.amount = ProjectDetail.t_project_slip_estimate_details.Where(w => w.row_number == parent_t_project_slip_detail.row_number).FirstOrDefault()?.amount ?? parent_t_project_slip_detail.amount;
                    break;
            }

            // isSetDetailRow is true only while the three header values are assigned from the row,
            // so code that reads the flag during these assignments can tell them apart from user
            // input.
            isSetDetailRow = true;
            InputHeaderQuantity = parent_t_project_slip_detail.quantity;
            InputHeaderPrice = parent_t_project_slip_detail.price;
            InputHeaderAmount = parent_t_project_slip_detail.amount;
            isSetDetailRow = false;

            // 入力行情報の作成
            disp_project_slip_cost_input_details = new List<t_project_slip_details>();
            // 表示列の調整
            SetDetailVisibility();

            // SetCostInputLine runs after the display list is replaced with a new empty list and
            // the visible columns are set, and the resulting list becomes the grid source.
            SetCostInputLine();
            CenterSlipGrid.ItemsSource = disp_project_slip_cost_input_details;

            // Blank rows are added and committed until the grid holds defaultRowCount rows; with 3
            // cost lines and a defaultRowCount of 20, 17 rows are added, and none are added if
            // there are already enough.
            while (CenterSlipGrid.Rows.Count() < defaultRowCount)
            {
                CenterSlipGrid.Rows.AddNew();
                CenterSlipGrid.Rows.CommitNew();
            }

            // The field is read back from ItemsSource after the blank rows are committed, and the
            // cast expects the source to still be a List of t_project_slip_details.
            disp_project_slip_cost_input_details = (List<t_project_slip_details>)CenterSlipGrid.ItemsSource;

            CenterSlipGrid.EditElementShowing += EditElementShowing;
            CenterSlipGrid.CellEditEnding += CellEditEnding;
            CenterSlipGrid.MouseRightButtonUp += MouseRightButtonUp;
            CenterSlipGrid.KeyUp += CenterSlipGrid_KeyUp;
            CenterSlipGrid.CellValueChanged += CellValueChanged;
            CenterSlipGrid.CellEnter += CellEntered;
            // 原価明細ヘッダ項目変更
            SetCostInputHeader();

            // WindowLoad runs last, after the header and grid are set for the new row.
            WindowLoad();
        }

        /// <summary>原価明細を次に移動する</summary>
        public void SetMoveDetailRow(string param)
        {
            // Moves to the row number typed into the header. The number must lie between 1 and the
            // count of parent rows; otherwise an error is shown and the header is reset to the
            // current row's number.
            if (!InputHeaderRowNumber.HasValue || InputHeaderRowNumber.Value < 1 || InputHeaderRowNumber.Value > parent_t_project_slip_details.Count)
            {
                ShowMessage.ShowErrorMessages(MessageError.E9999, new string[] { "明細行ではありません。" });
                InputHeaderRowNumber = parent_t_project_slip_detail.row_number;
                return;
            }
            // The entry is taken by position, so row 3 is read from index 2; this relies on the
            // list being ordered by row_number from 1 with no gaps.
            t_project_slip_details moveDetail = parent_t_project_slip_details[InputHeaderRowNumber.Value - 1];
            // Only rows with name_type 0 are cost detail rows, and any other type is rejected in
            // the same way as an out-of-range number.
            if (moveDetail.name_type != 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E9999, new string[] { "明細行ではありません。" });
                InputHeaderRowNumber = parent_t_project_slip_detail.row_number;
                return;
            }

            // Choosing the row already shown changes nothing, so the grid is not rebuilt.
            if (moveDetail.row_number == parent_t_project_slip_detail.row_number) return;

            // 編集中の原価明細を親IFREAに渡す
            SetChangedCostInput();
            if (CenterSlipGrid.RowCount > 0)
            {
                //CenterSlipGridのEvent削除
                CenterSlipGrid.EditElementShowing -= EditElementShowing;
                CenterSlipGrid.CellEditEnding -= CellEditEnding;
                CenterSlipGrid.MouseRightButtonUp -= MouseRightButtonUp;
                CenterSlipGrid.KeyUp -= CenterSlipGrid_KeyUp;
                CenterSlipGrid.CellValueChanged -= CellValueChanged;
                CenterSlipGrid.CellEnter -= CellEntered;
                CenterSlipGrid.Rows.Clear();
            }
            // 編集中の原価明細を親IFREAに渡す
            if (parent_t_project_slip_details.FindIndex(f => f.row_number == parent_t_project_slip_detail.row_number) >= 0)
            {
                parent_t_project_slip_details[parent_t_project_slip_details.FindIndex(f => f.row_number == parent_t_project_slip_detail.row_number)] = parent_t_project_slip_detail;
            }
            if (parent_t_project_slip_detail == null)
            {
                return;
            }

            // 原価明細を変更
            isSetDetailRow = true;
            // Unlike SetDetailRow, the header values come straight from the chosen row, without a
            // refresh from the estimate, sale or invoice lists.
            parent_t_project_slip_detail = moveDetail;
            InputHeaderQuantity = parent_t_project_slip_detail.quantity;
            InputHeaderPrice = parent_t_project_slip_detail.price;
            InputHeaderAmount = parent_t_project_slip_detail.amount;
            isSetDetailRow = false;

            disp_cost_input_key = parent_t_project_slip_detail.cost_input_key;
            cost_detail_total1 = parent_t_project_slip_detail.cost_total_material ?? 0;
            cost_detail_total2 = parent_t_project_slip_detail.cost_total_work ?? 0;
            cost_detail_total3 = parent_t_project_slip_detail.cost_total_other ?? 0;
            line_gross_profit = parent_t_project_slip_detail.line_gross_profit;

            // 入力行情報の作成
            disp_project_slip_cost_input_details = new List<t_project_slip_details>();
            // 表示列の調整
            SetDetailVisibility();

            SetCostInputLine();
            CenterSlipGrid.ItemsSource = disp_project_slip_cost_input_details;

            while (CenterSlipGrid.Rows.Count() < defaultRowCount)
            {
                CenterSlipGrid.Rows.AddNew();
                CenterSlipGrid.Rows.CommitNew();
            }

            disp_project_slip_cost_input_details = (List<t_project_slip_details>)CenterSlipGrid.ItemsSource;

            CenterSlipGrid.EditElementShowing += EditElementShowing;
            CenterSlipGrid.CellEditEnding += CellEditEnding;
            CenterSlipGrid.MouseRightButtonUp += MouseRightButtonUp;
            CenterSlipGrid.KeyUp += CenterSlipGrid_KeyUp;
            CenterSlipGrid.CellValueChanged += CellValueChanged;
            CenterSlipGrid.CellEnter += CellEntered;
            // 原価明細ヘッダ項目変更
            SetCostInputHeader();

            // Unless the remember option is checked, the cost extra rate and the gross profit
            // setting rate are cleared on every move to another row.
            if (!RememberCostProfitSettings_IsChecked)
            {
                CostExtraRate = null;
                GrossProfitSettingRate = null;
            }

            WindowLoad();
        }
        #endregion
        #region コマンド
        /// <summary>前の行を表示する</summary>
        private bool CanPrevRow(object obj)
        {
            // Enabled only when setDetail finds a detail row before the current one.
            if (setDetail(-1) == null) return false;
            return true;
        }
        /// <summary>次の行を表示する</summary>
        private bool CanNextRow(object obj)
        {
            // Enabled only when setDetail finds a detail row after the current one.
            if (setDetail(1) == null) return false;
            return true;
        }
        #endregion

        #region 小処理
        /// <summary>原価明細を変更</summary>
        private t_project_slip_details setDetail(int row)
        {
            // Steps from the current row_number by row and returns the first entry with that
            // number and name_type 0. With current row 3, a row of 1 and five parent rows, row 4
            // is checked, then row 5, then 6 exceeds the count and null is returned. If the
            // current row_number is null, the sum is null, the loop condition is false and null is
            // returned.
            int? row_number = parent_t_project_slip_detail.row_number + row;
            while (row_number <= parent_t_project_slip_details.Count() && row_number > 0)
            {
                if (0 < parent_t_project_slip_details.Where(w => w.row_number == row_number && w.name_type == 0).Count())
                {
                    return parent_t_project_slip_details.Where(w => w.row_number == row_number && w.name_type == 0).FirstOrDefault();
                }
                row_number = row_number + row;
            }
            return null;
        }

        /// <summary>原価明細を追加</summary>
        private void SaveCostInputData(object obj)
        {
            // Nothing is saved for a project without an id.
            if (!ProjectDetail.id.HasValue) return;

            // 編集中の原価明細を親IFREAに渡す
            SetChangedCostInput();
            ProjectDetailServices services = new ProjectDetailServices();
            ApiResultModel result = new ApiResultModel();

            // The post runs on a thread-pool task; IsBusy is raised inside it, and the current
            // parent row is written back there too, before the request is sent.
            Task task = Task.Run(async () =>
            {
                IsBusy = true;
                // Only cost lines with a tab_id of -1 or more are sent; a line whose tab_id is
                // null fails the comparison and is left out.
                List<t_project_slip_details> resultDetail = project_slip_cost_input_details.Where(w => w.tab_id > -1).ToList();
                if (parent_t_project_slip_details.FindIndex(f => f.row_number == parent_t_project_slip_detail.row_number) >= 0)
                {
                    parent_t_project_slip_details[parent_t_project_slip_details.FindIndex(f => f.row_number == parent_t_project_slip_detail.row_number)] = parent_t_project_slip_detail;
                }
                // The cost lines, every parent row and the gross profit calculation type are sent
                // together; result is captured by the lambda and read in the continuation.
                result = await services.PostCostInputDetailsAsync(ProjectDetail.id.Value, resultDetail, parent_t_project_slip_details, gross_profit_calc_kubun.Value);
            });
            // The calling thread blocks until the post finishes or 20 seconds pass; a timeout does
            // not stop the task, and the continuation below still waits for it.
            Task.WaitAll(new Task[] { task }, 20000);

            // The continuation runs on a thread-pool thread once the post completes, which is why
            // message boxes go through CurrentDispatcher; since it only starts after the task has
            // finished, IsCompleted is true here whether the post succeeded or faulted.
            Task.WhenAll(task).ContinueWith(taskResult =>
            {
                if (taskResult.IsCompleted)
                {
                    // An exception from the service call, or from the write-back before it, shows
                    // E0070 and is logged.
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() => { ShowMessage.ShowErrorMessages(MessageError.E0070, null); });
                        Logger.Error(MethodInfo.GetCurrentMethod().Name + " 伝票明細登録更新処理失敗①");
                    }
                    else
                    {
                        // A status of 500 or above shows E0033 with the server's message; 400 to
                        // 499 does the same but falls back to E0070 when the server gave no
                        // message.
                        if (result.StatusCode >= 500)
                        {
                            Logger.Error(MethodInfo.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "登録・更新" }));
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(() => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error); });
                            Logger.Error(MethodInfo.GetCurrentMethod().Name + " 伝票明細登録更新処理失敗②");
                        }
                        else if (result.StatusCode >= 400)
                        {
                            Logger.Error(MethodInfo.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "登録・更新" }));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                                errMsgList.Add(result.ErrorMessage);
                            else
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            CurrentDispatcher.Invoke(() => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error); });
                            Logger.Error(MethodInfo.GetCurrentMethod().Name + " 伝票明細登録更新処理失敗③");
                        }
                        else
                        {
                            // Any status below 400 counts as success and closes the window through
                            // the Livet messenger.
                            base.Messenger.Raise(new WindowActionMessage(WindowAction.Close, "Close"));
                        }
                    }
                    //BusyState終了
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Duplicates the parent row being edited, together with its cost lines, as a new last row
        /// and then moves to the copy.
        /// </summary>
        void CopyParentDetail()
        {
            IsBusy = true;
            // 原価明細を追加する
            t_project_slip_details parent_row = new t_project_slip_details();
            // The copy gets no id and a new cost_input_key from Membership.GeneratePassword, a
            // random 20-character string with no required non-alphanumeric characters; that key
            // links the copied cost lines to it.
            DeepCopyHelper.DeepCopy(parent_t_project_slip_detail, parent_row);
            parent_row.id = null;
            parent_row.cost_input_key = Membership.GeneratePassword(20, 0);
            // The copy takes the highest row_number plus 1, and rowNum is its distance from the
            // current row: with current row 3 and highest 8, the copy is row 9 and rowNum is 6.
            parent_row.row_number = parent_t_project_slip_details.Max(m => m.row_number) + 1;
            int rowNum = parent_row.row_number.Value - parent_t_project_slip_detail.row_number.Value;

            t_project_slip_details child_row = new t_project_slip_details();

            // 親行の直前に子明細を追加していく
            foreach (var item in disp_project_slip_cost_input_details.Where(w => w.tab_id.HasValue && w.cost_input_key == parent_t_project_slip_detail.cost_input_key).ToList())
            {
                // Each cost line shown for the current parent is deep-copied without its id, moved
                // under the copy's key and row number, and added to
                // project_slip_cost_input_details; ToList fixes the set of matches before rows are
                // inserted into the grid.
                child_row = new t_project_slip_details();
                DeepCopyHelper.DeepCopy(item, child_row);
                child_row.id = null;
                child_row.cost_input_key = parent_row.cost_input_key;
                child_row.cost_input_parent_row = parent_row.row_number;
                project_slip_cost_input_details.Add(child_row);
                // 最終行に新規行を作るために、最終行を新規行にしてInsertする
                GridInsertRowWithTemplate(false);
            }

            // The copy joins the slip detail list chosen by gross_profit_calc_kubun: 1 estimate, 2
            // sale, 5 invoice; any other value adds it to none of them.
            switch (gross_profit_calc_kubun.Value)
            {
                case 1:
                    ProjectDetail.t_project_slip_estimate_details.Add(parent_row);
                    break;
                case 2:
                    ProjectDetail.t_project_slip_sale_details.Add(parent_row);
                    break;
                //請求書
                case 5:
                    ProjectDetail.t_project_slip_invoice_details.Add(parent_row);
                    break;
                default:
                    break;
            }

            // 合計欄の調整
            SetParentDetails();

            // 表示行・列の調整
            SetDetailVisibility();
            
            // SetDetailRow(rowNum) then steps rowNum rows from the still-current row to the copy's
            // number, 9 in the example above, provided the parent list is long enough for
            // setDetail's bound and that row has name_type 0.
            SetCostInputHeader();

            // 最終行に追加したのでポインタを移動する
            SetDetailRow(rowNum);

            // IsBusy is cleared only after SetDetailRow has rebuilt the grid for the copy.
            IsBusy = false;

        }
        #endregion

    }
}
