/*
 * Keeps the bindable header, total and gross-profit values of the cost-detail input screen, and
 * moves cost rows between the project's cost list, a working list for one gross_profit_calc_kubun,
 * and the grid's display list. SetCostInputDetails and SetParentDetails pick the rows of the
 * current kubun. SetCostInputLine loads the rows that share the edited parent's cost_input_key
 * into the display list, and SetChangedCostInput writes the edited rows back to both lists under
 * that key. Editing the header quantity, price or amount writes through to
 * parent_t_project_slip_detail, and SetCostInputHeader then recomputes the totals and gross
 * profit. Row commands insert, delete and move rows in the display list, and CostGridResetRow then
 * rebinds the grid.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Security;
using System.Windows.Forms;
using System.Windows.Input;

namespace PeldeRel.ViewModels
{
    /// <summary>原価明細入力（プロパティ・明細の受け渡し）</summary>
    public partial class C_2_7_4ViewModel : C_2ViewModel
    {
        #region プロパティ

        /// <summary>
        /// 伝票区分（粗利計算区分）
        /// 1:見積
        /// 2:受注
        /// 5:請求
        /// </summary>
        public int? gross_profit_calc_kubun
        {
            get { return _gross_profit_calc_kubun; }
            set
            {
                if (_gross_profit_calc_kubun == value) return;
                _gross_profit_calc_kubun = value;
                RaisePropertyChanged("gross_profit_calc_kubun");
            }
        }

        /// <summary>
        /// 集計条件の明細一覧　表示用
        /// </summary>
        public string disp_cost_input_key
        {
            get { return _disp_cost_input_key; }
            set
            {
                if (_disp_cost_input_key == value) return;
                _disp_cost_input_key = value;
                RaisePropertyChanged("disp_cost_input_key");
            }
        }

        /// <summary>
        /// 親明細（見積・受注・請求の明細）
        /// </summary>
        public List<t_project_slip_details> parent_t_project_slip_details
        {
            get { return _parent_t_project_slip_details; }
            set
            {
                if (_parent_t_project_slip_details == value) return;
                _parent_t_project_slip_details = value;
                RaisePropertyChanged("parent_t_project_slip_details");
            }
        }

        /// <summary>
        /// 原価詳細情報
        /// </summary>
        public List<t_project_slip_details> project_slip_cost_input_details
        {
            get { return _project_slip_cost_input_details; }
            set
            {
                if (_project_slip_cost_input_details == value) return;
                _project_slip_cost_input_details = value;
                RaisePropertyChanged("project_slip_cost_input_details");
            }
        }

        /// <summary>
        /// 明細：原価(純額)　表示用
        /// </summary>
        public decimal? cost_detail_total
        {
            get { return _cost_detail_total; }
            set
            {
                if (_cost_detail_total == value) return;
                _cost_detail_total = value;
                RaisePropertyChanged("cost_detail_total");
            }
        }

        /// <summary>
        /// 明細：原価(現金)　表示用
        /// </summary>
        public decimal? cost_detail_total1
        {
            get { return _cost_detail_total1; }
            set
            {
                if (_cost_detail_total1 == value) return;
                _cost_detail_total1 = value;
                RaisePropertyChanged("cost_detail_total1");
            }
        }

        /// <summary>
        /// 明細：原価(掛け)　表示用
        /// </summary>
        public decimal? cost_detail_total2
        {
            get { return _cost_detail_total2; }
            set
            {
                if (_cost_detail_total2 == value) return;
                _cost_detail_total2 = value;
                RaisePropertyChanged("cost_detail_total2");
            }
        }

        /// <summary>
        /// 明細：原価(その他)　表示用
        /// </summary>
        public decimal? cost_detail_total3
        {
            get { return _cost_detail_total3; }
            set
            {
                if (_cost_detail_total3 == value) return;
                _cost_detail_total3 = value;
                RaisePropertyChanged("cost_detail_total3");
            }
        }

        /// <summary>
        /// 明細：粗利益　表示用
        /// </summary>
        public decimal? line_gross_profit
        {
            get { return _line_gross_profit; }
            set
            {
                if (_line_gross_profit == value) return;
                _line_gross_profit = value;
                RaisePropertyChanged("line_gross_profit");
            }
        }

        /// <summary>
        /// 原価割増率
        /// </summary>
        public decimal? CostExtraRate
        {
            get { return _costExtraRate; }
            set
            {
                if (_costExtraRate == value) return;
                _costExtraRate = value;
                RaisePropertyChanged("CostExtraRate");
            }
        }

        /// <summary>
        /// 粗利設定値
        /// </summary>
        public decimal? GrossProfitSettingRate
        {
            get { return _grossProfitSettingRate; }
            set
            {
                if (_grossProfitSettingRate == value) return;
                _grossProfitSettingRate = value;
                RaisePropertyChanged("GrossProfitSettingRate");
            }
        }

        /// <summary>
        /// コピーボタン表示名
        /// </summary>
        public string CopyBottunName
        {
            get { return _copyBottunName; }
            set
            {
                if (_copyBottunName == value) return;
                _copyBottunName = value;
                RaisePropertyChanged("CopyBottunName");
            }
        }

        /// <summary>
        /// 行番号表示名
        /// </summary>
        public string RowNumberName
        {
            get { return _rowNumberName; }
            set
            {
                if (_rowNumberName == value) return;
                _rowNumberName = value;
                RaisePropertyChanged("RowNumberName");
            }
        }

        /// <summary>
        /// ﾍｯﾀﾞｰ：行番号
        /// </summary>
        public int? InputHeaderRowNumber
        {
            get { return _inputHeaderRowNumber; }
            set
            {
                if (_inputHeaderRowNumber == value) return;
                _inputHeaderRowNumber = value;
                RaisePropertyChanged("InputHeaderRowNumber");
            }
        }

        /// <summary>
        /// ﾍｯﾀﾞｰ：数量
        /// </summary>
        public decimal? InputHeaderQuantity
        {
            get { return _inputHeaderQuantity; }
            set
            {
                if (_inputHeaderQuantity == value) return;
                _inputHeaderQuantity = value;
                RaisePropertyChanged("InputHeaderQuantity");

                // 親明細からの読込み中、または単価・金額からの変更中は親明細へ戻さない
                if (isSetDetailRow || isInputHeaderPrice) return;

                // The flag marks this setter as the source of the change. The InputHeaderAmount
                // assignment inside SetHeaderAmount then only updates the display and does not
                // write back or recompute a second time, and the price setter stays silent
                // meanwhile.
                isInputHeaderQuantity = true;
                // The value is written to the parent first because SetHeaderAmount reads quantity
                // and price from the parent detail, not from the header fields.
                parent_t_project_slip_detail.quantity = value;
                SetHeaderAmount();
                isInputHeaderQuantity = false;
            }
        }

        /// <summary>
        /// ﾍｯﾀﾞｰ：単価
        /// </summary>
        public decimal? InputHeaderPrice
        {
            get { return _inputHeaderPrice; }
            set
            {
                if (_inputHeaderPrice == value) return;
                _inputHeaderPrice = value;
                RaisePropertyChanged("InputHeaderPrice");

                // These are the quantity setter's guards, mirrored: loading a row through
                // SetDetailRow or a quantity edit in progress leaves the parent untouched.
                if (isSetDetailRow || isInputHeaderQuantity) return;

                isInputHeaderPrice = true;
                parent_t_project_slip_detail.price = value;
                SetHeaderAmount();
                isInputHeaderPrice = false;
            }
        }

        /// <summary>
        /// ﾍｯﾀﾞｰ：金額
        /// </summary>
        public decimal? InputHeaderAmount
        {
            get { return _inputHeaderAmount; }
            set
            {
                if (_inputHeaderAmount == value) return;
                _inputHeaderAmount = value;
                RaisePropertyChanged("InputHeaderAmount");

                // Only a direct amount edit gets past this check. It skips SetHeaderAmount, so the
                // typed amount is kept as entered, and only the cost totals and gross profit are
                // recomputed from it.
                if (isSetDetailRow || isInputHeaderQuantity || isInputHeaderPrice) return;

                parent_t_project_slip_detail.amount = value;
                SetCostInputHeader();
            }
        }
        #endregion

        #region コマンド
        /// <summary>前の行を表示する</summary>
        public ICommand PrevRowCommand
        {
            get
            {
                // Each command is created on first access and cached, so bindings keep getting the
                // same instance. CanPrevRow decides whether it can run.
                if (_prevRowCommand == null)
                    _prevRowCommand = new RelayCommand<object>(obj => SetDetailRow(-1), CanPrevRow);
                return _prevRowCommand;
            }
        }

        /// <summary>次の行を表示する</summary>
        public ICommand NextRowCommand
        {
            get
            {
                if (_nextRowCommand == null)
                    _nextRowCommand = new RelayCommand<object>(obj => SetDetailRow(1), CanNextRow);
                return _nextRowCommand;
            }
        }

        /// <summary>行番号で指定した原価明細を表示する</summary>
        public ICommand DetailRowMoveCommand
        {
            get
            {
                // The command parameter arrives as a row-number string and is handled by
                // SetMoveDetailRow.
                if (_detailRowMoveCommand == null)
                    _detailRowMoveCommand = new RelayCommand<string>(SetMoveDetailRow);
                return _detailRowMoveCommand;
            }
        }

        /// <summary>原価明細を登録して閉じる</summary>
        public ICommand CloseCostInputCommand
        {
            get
            {
                if (_closeCostInputCommand == null)
                    _closeCostInputCommand = new RelayCommand<object>(SaveCostInputData);
                return _closeCostInputCommand;
            }
        }
        #endregion

        #region 明細の受け渡し
        /// <summary>
        /// 粗利計算区分の原価明細を取得する
        /// </summary>
        private void SetCostInputDetails()
        {
            // A missing cost list is treated as empty. ToList builds a new list, so removing rows
            // from it later does not touch ProjectDetail.t_project_slip_cost_details. The row
            // objects are shared, which is why SetChangedCostInput updates both lists.
            project_slip_cost_input_details = (ProjectDetail?.t_project_slip_cost_details ?? new List<t_project_slip_details>())
                .Where(w => w.gross_profit_calc_kubun == gross_profit_calc_kubun)
                .ToList();
        }

        /// <summary>
        /// 粗利計算区分の親明細（見積・受注・請求）を取得する
        /// </summary>
        private void SetParentDetails()
        {
            // Kubun 2 selects the sale details and 5 the invoice details. Every other value,
            // including 1 and null, falls to the estimate details. ProjectDetail is dereferenced
            // here without a null check.
            switch (gross_profit_calc_kubun)
            {
                //受注
                case 2:
                    parent_t_project_slip_details = ProjectDetail.t_project_slip_sale_details;
                    break;
                //請求書
                case 5:
                    parent_t_project_slip_details = ProjectDetail.t_project_slip_invoice_details;
                    break;
                //見積
                default:
                    parent_t_project_slip_details = ProjectDetail.t_project_slip_estimate_details;
                    break;
            }
        }

        /// <summary>
        /// 編集中の親明細の原価明細を表示用リストに作成する
        /// </summary>
        private void SetCostInputLine()
        {
            // A parent without a key gets a new 20-character random string from
            // Membership.GeneratePassword, with a minimum of zero non-alphanumeric characters.
            // disp_cost_input_key is refreshed only in this branch.
            if (string.IsNullOrEmpty(parent_t_project_slip_detail.cost_input_key))
            {
                parent_t_project_slip_detail.cost_input_key = Membership.GeneratePassword(20, 0);
                disp_cost_input_key = parent_t_project_slip_detail.cost_input_key;
            }

            // The rows are appended to whatever the display list already holds, in
            // cost_input_row_number order. With a newly generated key no stored row matches, so
            // only blank rows follow.
            disp_project_slip_cost_input_details.AddRange(project_slip_cost_input_details
                .Where(w => w.cost_input_key == parent_t_project_slip_detail.cost_input_key)
                .OrderBy(o => o.cost_input_row_number));

            // 入力用の空行
            while (disp_project_slip_cost_input_details.Count < defaultRowCount)
            {
                // Blank rows are added up to defaultRowCount; for example, 3 stored rows and a
                // defaultRowCount of 20 add 17 blanks. Nothing is added once the count is reached
                // or exceeded.
                disp_project_slip_cost_input_details.Add(new t_project_slip_details());
            }
        }

        /// <summary>
        /// 編集中の原価明細を原価明細一覧と案件の原価明細に戻す
        /// </summary>
        private void SetChangedCostInput()
        {
            string key = parent_t_project_slip_detail.cost_input_key;
            // Rows whose tab_id is not above zero are dropped, so rows never assigned a tab are
            // not saved.
            List<t_project_slip_details> inputs = disp_project_slip_cost_input_details.Where(w => w.tab_id > 0).ToList();
            int number = 1;
            foreach (var item in inputs)
            {
                item.cost_input_key = key;
                item.cost_input_parent_row = parent_t_project_slip_detail.row_number;
                // Row numbers are reassigned from 1 in the current display order, so moves and
                // deletions in the grid become the saved order. Three kept rows get 1, 2, 3
                // whatever their earlier numbers were.
                item.cost_input_row_number = number++;
                item.gross_profit_calc_kubun = gross_profit_calc_kubun;
            }

            // Old rows of this key are removed before the edited ones are added. Deleted rows
            // therefore disappear, and no row is stored twice.
            project_slip_cost_input_details.RemoveAll(w => w.cost_input_key == key);
            project_slip_cost_input_details.AddRange(inputs);

            if (ProjectDetail.t_project_slip_cost_details == null)
            {
                ProjectDetail.t_project_slip_cost_details = new List<t_project_slip_details>();
            }
            // The project list holds rows of every kubun, so removal also matches
            // gross_profit_calc_kubun. Rows with the same key under another kubun stay.
            ProjectDetail.t_project_slip_cost_details.RemoveAll(w => w.gross_profit_calc_kubun == gross_profit_calc_kubun && w.cost_input_key == key);
            ProjectDetail.t_project_slip_cost_details.AddRange(inputs);

            // Totals are recomputed from the display list, which still holds the edited rows.
            SetCostInputHeader();
        }

        /// <summary>
        /// 原価明細の合計と親明細の粗利を設定する
        /// </summary>
        private void SetCostInputHeader()
        {
            // 表示前（画面起動時）は原価明細一覧の同じ原価キーの明細から集計する
            IEnumerable<t_project_slip_details> rows = disp_project_slip_cost_input_details;
            // An empty display list means no rows have been shown yet, so the totals come from the
            // stored rows of the parent's key instead.
            if (disp_project_slip_cost_input_details.Count == 0)
            {
                rows = project_slip_cost_input_details.Where(w => w.cost_input_key == parent_t_project_slip_detail.cost_input_key);
            }
            // Amounts are summed separately for tab_id 1, 2 and 3, with a null amount counted as
            // 0. Rows with any other tab_id are left out of every total.
            cost_detail_total1 = rows.Where(w => w.tab_id == 1).Sum(s => s.amount ?? 0);
            cost_detail_total2 = rows.Where(w => w.tab_id == 2).Sum(s => s.amount ?? 0);
            cost_detail_total3 = rows.Where(w => w.tab_id == 3).Sum(s => s.amount ?? 0);
            cost_detail_total = cost_detail_total1 + cost_detail_total2 + cost_detail_total3;

            // The totals are also stored on the parent detail, so the parent slip carries the same
            // figures as the screen.
            parent_t_project_slip_detail.cost_total_material = cost_detail_total1;
            parent_t_project_slip_detail.cost_total_work = cost_detail_total2;
            parent_t_project_slip_detail.cost_total_other = cost_detail_total3;
            parent_t_project_slip_detail.line_cost_total_amount = cost_detail_total;

            // 粗利率 =（金額－原価）÷金額×100、小数点第3位で四捨五入（±9,999.99%で止める）
            // 内税のときは金額から消費税分を差し引いた額を金額とする（伝票明細の粗利と同じ計算）
            decimal amount = parent_t_project_slip_detail.amount ?? 0;
            if (ProjectDetail?.c_tax_classification == 1)
            {
                amount -= SlipTool.RoundTheTaxAmount(amount, parent_t_project_slip_detail.tax_rate ?? 0, ProjectDetail.c_tax_classification, ProjectDetail.tax_fraction_processing);
            }
            // An amount of 0 cannot be divided by, so line_gross_profit and
            // line_gross_profit_amount keep whatever values they had before.
            if (amount != 0)
            {
                // Example: an amount of 10000 and a cost of 7000 give (10000 - 7000) / 10000 * 100
                // = 30.00. An amount of 100 and a cost of 200000 give -199900, which the next line
                // clamps to -9999.99.
                decimal rate = Math.Round((amount - cost_detail_total.Value) / amount * 100, 2, MidpointRounding.AwayFromZero);
                parent_t_project_slip_detail.line_gross_profit = Math.Max(Math.Min(rate, 9999.99m), -9999.99m);
                // The profit amount uses the same adjusted amount, so for tax-inclusive slips it
                // excludes the tax portion.
                parent_t_project_slip_detail.line_gross_profit_amount = amount - cost_detail_total;
            }
            line_gross_profit = parent_t_project_slip_detail.line_gross_profit;
        }

        /// <summary>
        /// ﾍｯﾀﾞｰの数量・単価から金額を計算する
        /// </summary>
        private void SetHeaderAmount()
        {
            // If quantity or price is null, the stored amount stays as it is, but the totals and
            // gross profit are still recomputed.
            if (parent_t_project_slip_detail.quantity != null && parent_t_project_slip_detail.price != null)
            {
                // Example: quantity 3 and price 1200 give 3600 before SlipTool rounding. The
                // rounding uses the project's c_fractional_processing, or 1 when that is missing.
                decimal amount = SlipTool.RoundTheAmount(parent_t_project_slip_detail.price * parent_t_project_slip_detail.quantity, 1, (byte)(ProjectDetail?.c_fractional_processing ?? 1));
                parent_t_project_slip_detail.amount = amount;
                // This reaches the InputHeaderAmount setter while the calling setter's flag is
                // set, so it only updates the display.
                InputHeaderAmount = amount;
            }
            SetCostInputHeader();
        }

        /// <summary>
        /// 表示列の調整（発注関連の列は受注の原価だけに表示する）
        /// </summary>
        private void SetDetailVisibility()
        {
            // Names missing from ColumnPosition are skipped. Columns that are found are shown only
            // when IsCostOrder is true and hidden otherwise.
            foreach (var name in new[] { "order_flag", "handover_flag", "order_time", "order_login_user_name" })
            {
                if (ColumnPosition.ContainsKey(name))
                {
                    CenterSlipGrid.Columns[ColumnPosition[name]].IsVisible = IsCostOrder;
                }
            }
        }
        #endregion

        #region 原価明細グリッドの行操作
        /// <summary>
        /// [原価入力]行挿入・行追加
        /// </summary>
        /// <param name="isAdd">追加区分（True:追加、False:挿入）</param>
        private void GridInsertRowCost(bool isAdd)
        {
            // With no active row (an index below 0), the row goes in at the top.
            var index = CenterSlipGrid.ActiveRowIndex < 0 ? 0 : CenterSlipGrid.ActiveRowIndex;
            if (isAdd)
            {
                // Adding puts the row after the active row, capped at the list length: with 5 rows
                // and row 4 active, the index becomes 5 and the row is appended. Inserting puts it
                // at the active row and pushes that row down.
                index = Math.Min(index + 1, disp_project_slip_cost_input_details.Count);
            }
            disp_project_slip_cost_input_details.Insert(index, new t_project_slip_details());
        }

        /// <summary>
        /// [原価入力]行削除
        /// </summary>
        private void CostGridDeleteRow()
        {
            // An empty grid leaves nothing to delete.
            if (CenterSlipGrid.RowCount == 0)
            {
                return;
            }

            if (!disp_project_slip_cost_input_details.Any(x => x.IsChecked))
            {
                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "削除対象" }, MessageBoxDefaultButton.Button1);
                return;
            }

            m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // The confirmation appears only when the login's statement_delete_message is 1 or
            // more. Missing login info or option settings skip the question and delete at once.
            if (loginInfo?.m_option_setting?.statement_delete_message >= 1)
            {
                // 伝票明細の削除確認メッセージ
                if (ShowMessage.OpenDeleteConfirmDialg("データ", true) == DialogResult.No)
                {
                    return;
                }
            }

            // All checked rows are removed in one call. CostGridResetRow then tops the list back
            // up with blank rows and rebinds the grid.
            disp_project_slip_cost_input_details.RemoveAll(x => x.IsChecked);
            CostGridResetRow();
        }

        /// <summary>
        /// [原価入力]行移動
        /// </summary>
        /// <param name="param">移動方向:up=上方向;down=下方向 </param>
        private void CostGridMoveRows(string param)
        {
            // Any value other than "up" is treated as down.
            bool isUp = "up".Equals(param);
            var buff = isUp ? -1 : 1;

            List<t_project_slip_details> selectedRows = disp_project_slip_cost_input_details.Where(x => x.IsChecked).ToList();
            if (selectedRows.Count() == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "移動対象" }, MessageBoxDefaultButton.Button1);
                return;
            }

            // 上へは上の行から、下へは下の行から動かす
            if (!isUp)
            {
                // Where keeps display order, so reversing makes downward moves start from the
                // lowest row. For example, with rows 2 and 3 checked, row 3 moves to 4 before row
                // 2 moves to 3, so the pair keeps its order instead of swapping.
                selectedRows.Reverse();
            }

            foreach (t_project_slip_details row in selectedRows)
            {
                int rowIndex = disp_project_slip_cost_input_details.IndexOf(row);
                // Upward moves start with the topmost checked row and downward moves with the
                // lowest. A checked row at the edge is therefore met first, and the loop stops
                // before anything has moved.
                if (isUp && rowIndex == 0)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0055, new string[] { "先頭行が選択されているため移動", string.Empty }, MessageBoxDefaultButton.Button1);
                    break;
                }
                if (!isUp && rowIndex == disp_project_slip_cost_input_details.Count - 1)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0055, new string[] { "最終行が選択されているため移動", string.Empty }, MessageBoxDefaultButton.Button1);
                    break;
                }
                // Removing the row and inserting it at the old index plus or minus one swaps it
                // with its neighbour.
                disp_project_slip_cost_input_details.Remove(row);
                disp_project_slip_cost_input_details.Insert(rowIndex + buff, row);
            }

            CostGridResetRow();
            CostSetGridRowNumber();
        }

        /// <summary>
        /// [原価入力]明細をグリッドに再表示する
        /// </summary>
        private void CostGridResetRow()
        {
            // The grid handlers are detached while ItemsSource is reset, so rebinding runs no edit
            // or value-change logic. They are attached again afterwards.
            CenterSlipGrid.EditElementShowing -= EditElementShowing;
            CenterSlipGrid.CellEditEnding -= CellEditEnding;
            CenterSlipGrid.CellValueChanged -= CellValueChanged;
            CenterSlipGrid.CellEnter -= CellEntered;

            while (disp_project_slip_cost_input_details.Count < defaultRowCount)
            {
                disp_project_slip_cost_input_details.Add(new t_project_slip_details());
            }
            // Setting null first makes the grid bind the same list instance anew.
            CenterSlipGrid.ItemsSource = null;
            CenterSlipGrid.ItemsSource = disp_project_slip_cost_input_details;

            CenterSlipGrid.EditElementShowing += EditElementShowing;
            CenterSlipGrid.CellEditEnding += CellEditEnding;
            CenterSlipGrid.CellValueChanged += CellValueChanged;
            CenterSlipGrid.CellEnter += CellEntered;

            SetCostInputHeader();
            WindowLoad();
        }
        #endregion
    }
}
