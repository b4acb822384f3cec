/*
 * Handles grid events for the slip detail grid of this partial view model and recomputes the
 * slip's money totals. For F8, EditElementShowing attaches CenterSlipGrid_KeyUp to the text editor
 * and CellEditEnding detaches it. The handler uses keyUp_sender so that RegistKeyUp runs once per
 * pair of KeyUp events. Each right click rebuilds the context menu, passing the selected row
 * indexes to its commands. Amount edits go through CallCalcTotalAmount, which runs CalcTotalAmount
 * to total the details by tax type into Header and then marks the header changed if the
 * tax-included total moved. The cost helpers copy per-kubun header and detail properties by
 * reflection and compute legal welfare expenses on the estimate header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GrapeCity.Windows.SpreadGrid;
using GrapeCity.Windows.SpreadGrid.Editors;
using PeldeRel.Enums;
using PeldeRel.Models;
using PeldeRel.Tools;

namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// F8キーの二重処理防止用（直前にKeyUpを処理した送り元）
        /// </summary>
        private object keyUp_sender;

        #region グリッドイベント

        /// <summary>
        /// 列幅変更終了
        /// </summary>
        public void ResizeEnded(object sender, ResizeEventArgs e)
        {
            // 案件伝票の項目幅は保存しない（SettingConfig の項目幅は仕入帳票以外未使用）
        }

        /// <summary>
        /// 編集開始時（編集要素表示）
        /// </summary>
        public void EditElementShowing(object sender, EditElementShowingEventArgs e)
        {
            // The text editor gets the F8 KeyUp handler while it is shown; CellEditEnding takes it
            // off again.
            if (CenterSlipGrid.ActiveCell?.InheritedCellType is TextCellType)
            {
                // An editor that is not a TextEditElement gets no handler, and the method returns
                // without touching anything.
                var textEdit = CenterSlipGrid.EditElement as TextEditElement;
                if (textEdit == null)
                {
                    return;
                }
                // Removing before adding keeps at most one subscription of this handler, even if
                // this event fires again for an editor element that already has it.
                textEdit.KeyUp -= CenterSlipGrid_KeyUp;
                textEdit.KeyUp += CenterSlipGrid_KeyUp;
            }
        }

        /// <summary>
        /// 編集終了時
        /// </summary>
        public void CellEditEnding(object sender, SpreadCellEditEndingEventArgs e)
        {
            // Detach the handler attached while editing, so that reused editor elements do not
            // collect duplicate subscriptions across edits.
            if (CenterSlipGrid[e.CellPosition].InheritedCellType is TextCellType)
            {
                // EditElement is read again at edit end; if it is no longer a TextEditElement,
                // nothing is detached.
                var textEdit = CenterSlipGrid.EditElement as TextEditElement;
                if (textEdit == null)
                {
                    return;
                }
                textEdit.KeyUp -= CenterSlipGrid_KeyUp;
            }
        }

        /// <summary>
        /// 明細のキー入力（F8：登録画面）
        /// </summary>
        public void CenterSlipGrid_KeyUp(object sender, KeyEventArgs e)
        {
            // With no active cell, columnName is null and matches no case below, so the handler
            // does nothing.
            string columnName = CenterSlipGrid.ActiveCell?.Position.ColumnName;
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
                        // A null name_type is read as -1; the (int) cast unboxes, so a stored
                        // value that is not a boxed int throws and lands in the catch below.
                        int nameType = (int)(CenterSlipGrid.ActiveRow.Cells[ColumnPosition["name_type"]].Value ?? -1);
                        // Only empty (-1) or name_type 0 rows react to F8; a name_type 3 row, for
                        // example, ignores the key on these columns.
                        if ((nameType == -1 || nameType == 0) && e.Key == Key.F8)
                        {
                            // A second F8 KeyUp from the same sender only clears keyUp_sender, so
                            // RegistKeyUp runs once for each pair of events from one editor.
                            if (keyUp_sender == sender)
                            {
                                keyUp_sender = null;
                                return;
                            }
                            // keyUp_sender is recorded only after RegistKeyUp returns; if
                            // RegistKeyUp throws, the previous sender stays and the catch logs the
                            // error.
                            RegistKeyUp(CenterSlipGrid);
                            keyUp_sender = sender;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging the method name and stack trace, so a
                // failure here never propagates out of the grid's key event.
                Logger.Error(MethodBase.GetCurrentMethod().Name + ex.StackTrace);
            }
        }

        /// <summary>
        /// 明細の右クリックメニュー
        /// </summary>
        public void MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The list is cleared and refilled on every right click, and every menu item gets this
            // same list instance as CommandParameter. The commands therefore see the rows selected
            // at the last right click.
            selectedRowIndexList.Clear();
            foreach (CellRange range in CenterSlipGrid.SelectedRanges)
            {
                // end is exclusive: a range with Row 2 and RowCount 3 adds 2, 3 and 4. Overlapping
                // ranges add the same index more than once.
                int end = range.Row + range.RowCount;
                for (int row = range.Row; row < end; row++)
                {
                    selectedRowIndexList.Add(row);
                }
            }

            // sender must be a GcSpreadGrid; any other sender makes this cast throw
            // InvalidCastException.
            var grid = (GcSpreadGrid)sender;
            CellPosition activePosition = grid.ActiveCellPosition;
            // A new menu is built on every click and replaces the grid's previous one at the end
            // of the method.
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

            // Column-specific entries are appended after the common ones, each preceded by its own
            // separator.
            switch (activePosition?.ColumnName)
            {
                case "price":
                    // The price matrix entry appears only for rows bound to a product and only
                    // when price_matrix_flag is 1.
                    if (((int?)grid.Rows[activePosition.Row].Cells[ColumnPosition["m_product_id"]].Value).HasValue && SystemSetting.price_matrix_flag == 1)
                    {
                        // Unlike the common items, the matrix command receives the active Row
                        // object instead of the index list.
                        menuItem = new MenuItem { Header = "単価マトリクス", Name = "Matrix", Command = OpenMatrixMenuCommand, CommandParameter = grid.ActiveRow };
                        contextMenu.Items.Add(new Separator());
                        contextMenu.Items.Add(menuItem);
                    }
                    break;
                case "amount":
                    // The as-cast makes a null or non-int name_type compare unequal to 3, so the
                    // amount adjustment entry appears only on rows whose name_type is exactly 3.
                    if ((grid.ActiveRow.Cells[_columnPosition["name_type"]].Value as int?) == 3)
                    {
                        // OpenContextMenuCommand serves both this entry and the scale entry; the
                        // string parameter "Amount" or "Scale" tells them apart.
                        menuItem = new MenuItem { Header = "金額調整", Name = "Amount", Command = OpenContextMenuCommand, CommandParameter = "Amount" };
                        contextMenu.Items.Add(new Separator());
                        contextMenu.Items.Add(menuItem);
                    }
                    break;
                case "quantity":
                    // The scale calculator is offered only when the width function is enabled
                    // and the screen is not in cost input mode, as with F8 on this column.
                    if (SystemSetting.width_function_flag == 1 && IsCostInput == false)
                    {
                        menuItem = new MenuItem { Header = "寸法計算", Name = "Scale", Command = OpenContextMenuCommand, CommandParameter = "Scale" };
                        contextMenu.Items.Add(new Separator());
                        contextMenu.Items.Add(menuItem);
                    }
                    break;
            }

            CenterSlipGrid.ContextMenu = contextMenu;
        }

        /// <summary>
        /// セル値変更前チェック
        /// </summary>
        public virtual void CellValueChanging(object sender, CellValueChangingEventArgs e)
        {
            // The check is delegated to F_2ViewModel.CellValueChanging, which receives this grid,
            // its column positions and the event args.
            F_2ViewModel.CellValueChanging(CenterSlipGrid, _columnPosition, e);
        }

        /// <summary>
        /// 明細選択行変更
        /// </summary>
        public void SelectionChanged(object sender, EventArgs e)
        {
            // Forwards to the parameterless overload, which other code can also call after
            // changing rows.
            SelectionChanged();
        }

        /// <summary>
        /// 明細選択行変更（行の背景色を塗り直す）
        /// </summary>
        public void SelectionChanged()
        {
            // Every row is repainted, so the highlight left on the previously active row goes
            // back to the even/odd stripe.
            for (int row = 0; row < CenterSlipGrid.RowCount; row++)
            {
                // Rows 0, 2 and 4 get the even brush and rows 1, 3 and 5 get the odd brush. Each
                // call touches RowCount × ColumnCount cells.
                SolidColorBrush brush = _listEvenBackgroundBrush;
                if (row % 2 == 1)
                {
                    brush = _listOddBackgroundBrush;
                }
                for (int col = 0; col < CenterSlipGrid.ColumnCount; col++)
                {
                    CenterSlipGrid[row, col].Background = brush;
                }
                // In the active row, every cell except the active one gets the active brush for
                // its parity; row 3, for example, gets _activeOddnBackgroundBrush. The active cell
                // keeps the stripe colour.
                if (CenterSlipGrid.ActiveRowIndex == row)
                {
                    for (int col = 0; col < CenterSlipGrid.ColumnCount; col++)
                    {
                        if (!CenterSlipGrid[row, col].IsActive)
                        {
                            CenterSlipGrid[row, col].Background = row % 2 == 1 ? _activeOddnBackgroundBrush : _activeEvenBackgroundBrush;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 画面読込時の明細設定
        /// </summary>
        public void WindowLoad()
        {
            // Without an ItemsSource no row is processed.
            if (CenterSlipGrid.ItemsSource != null)
            {
                // 名称種別の確認
                foreach ((Row value, int index) in CenterSlipGrid.Rows.Select((value, index) => (value, index)))
                {
                    // Each row's name_type, or -1 when empty, goes to ChangeNameType with its row
                    // index and true as the third argument. A non-int value makes the (int?) cast
                    // throw.
                    ChangeNameType((int?)value.Cells[ColumnPosition["name_type"]].Value ?? -1, index, true);
                }
            }
        }

        #endregion

        #region 金額計算

        /// <summary>
        /// 税額計算
        /// </summary>
        /// <param name="amount">金額</param>
        /// <param name="tax">税率</param>
        /// <returns>金額、税額、税込金額</returns>
        private (decimal amount, decimal tax, decimal notax) CalcTaxAmount(decimal? amount, decimal? tax)
        {
            // 未入力、消費税無しの場合、集計しない
            if (tax == null || tax == 0 || amount == null || amount == 0)
            {
                // For example, a null amount gives (0, 0, 0), and amount 1000 with tax 0 gives
                // (1000, 0, 1000).
                return (amount ?? 0, 0, amount ?? 0);
            }

            // A missing ProjectDetail or a null classification falls back to 3, which returns the
            // amount untaxed below.
            var taxClassification = ProjectDetail?.c_tax_classification ?? 3;

            // 課税区分が「課税対象外」場合
            if (taxClassification == 3)
            {
                return (amount.Value, 0, amount.Value);
            }

            // ProjectDetail cannot be null here, because a null ProjectDetail yields
            // classification 3 and returns above. SlipTool rounds the tax using the classification
            // and the project's fraction rule, and the third element is the amount plus that tax.
            var taxAmount = SlipTool.RoundTheTaxAmount(amount, tax, taxClassification, ProjectDetail.tax_fraction_processing);
            return (amount.Value, taxAmount, amount.Value + taxAmount);
        }

        /// <summary>
        /// 明細金額変更時は当方法から集計作業を呼ぶ
        /// </summary>
        public void CallCalcTotalAmount()
        {
            try
            {
                // The old total is captured before recalculating; a null Header or a null total
                // reads as 0.
                var oldTotalAmount = Header?.total_amount_tax_included ?? 0;
                CalcTotalAmount();
                // SetIsChanged runs only when the tax-included total differs. Moving 500 between
                // two standard-rate rows, for example, leaves the total and the change flag
                // untouched.
                if (oldTotalAmount != Header?.total_amount_tax_included)
                {
                    SetIsChanged(Header, true);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(MethodBase.GetCurrentMethod().Name + ex.StackTrace);
            }
        }

        /// <summary>
        /// 税率区分（0:該当なし、1:軽減、2:標準）
        /// </summary>
        private int checkTaxID(int? m_tax_id)
        {
            // A null or non-positive id fails the lifted comparison and returns 0.
            if (m_tax_id > 0)
            {
                // The reduced list is checked first, so an id that also appears in TaxList counts
                // as reduced.
                if (taxListReduced != null && taxListReduced.Any(item => item == m_tax_id))
                {
                    return 1; // 軽減
                }

                var tax = TaxList?.Where(x => x.id == m_tax_id).FirstOrDefault();
                // An id missing from TaxList, or one whose rate converts to 0, falls through to 0.
                if (tax != null && Convert.ToDecimal(tax.tax_rate) > 0)
                {
                    return 2; // 標準
                }
            }

            return 0;
        }

        /// <summary>
        /// 合計金額の集計処理
        /// </summary>
        protected void CalcTotalAmount()
        {
            // 負の割引額を正数に揃える
            int multiplicationResult = -1;
            // These fixed rates (8 reduced, 10 standard) are passed as the tax rate for the header
            // tax; the per-row rates only choose the bucket.
            var sum = 8; // 軽減税率
            var sup = 10; // 標準税率

            // ItemsSource must be a List<t_project_slip_details>; a null source makes the foreach
            // below throw, and the exception is caught in CallCalcTotalAmount.
            var values = (List<t_project_slip_details>)CenterSlipGrid.ItemsSource;

            decimal? exemptTotalAmount = 0;
            decimal? amountReduction = 0;
            decimal? amountNoReduction = 0;
            decimal? discountAmountExempt = 0;
            decimal? discountAmountReduction = 0;
            decimal? discountAmountNoReduction = 0;

            foreach (var p in values)
            {
                // Only rows with an amount and name_type 0 or 3 are totalled; every other row, and
                // any row with a null amount, is skipped.
                if (p.amount == null || (p.name_type != 0 && p.name_type != 3))
                {
                    continue;
                }

                // 税入力対象外（原価）の明細は対象外に集計する
                int taxType = IsNothingInptTax() ? 0 : checkTaxID(p.m_tax_id);
                if (p.name_type == 3) // 割引
                {
                    // Discounts entered as negative or positive end up positive, e.g. -300 becomes
                    // 300, and are then subtracted from their bucket below.
                    decimal? discount = p.amount >= 0 ? p.amount : p.amount * multiplicationResult;
                    switch (taxType)
                    {
                        case 1:
                            discountAmountReduction += discount;
                            break;
                        case 2:
                            discountAmountNoReduction += discount;
                            break;
                        default:
                            discountAmountExempt += discount;
                            break;
                    }
                }
                else // 本体
                {
                    switch (taxType)
                    {
                        case 1:
                            amountReduction += p.amount;
                            break;
                        case 2:
                            amountNoReduction += p.amount;
                            break;
                        default:
                            exemptTotalAmount += p.amount;
                            break;
                    }
                }
            }

            // Each net bucket is body minus discount; for example, standard rows of 10000 with a
            // 1000 standard discount give 9000.
            Header.total_amount_no_reduction = amountNoReduction - discountAmountNoReduction;
            Header.total_amount_reduction = amountReduction - discountAmountReduction;
            Header.total_amount_exempt = exemptTotalAmount - discountAmountExempt;
            // standard_total_amount and reduction_total_amount repeat the two net values above;
            // the tax is computed from these fields.
            Header.standard_total_amount = amountNoReduction - discountAmountNoReduction;
            Header.reduction_total_amount = amountReduction - discountAmountReduction;
            // The discount total adds all three buckets, the exempt bucket included.
            Header.discount_amount = discountAmountNoReduction + discountAmountReduction + discountAmountExempt;
            Header.discount_amount_no_reduction = discountAmountNoReduction;
            Header.discount_amount_reduction = discountAmountReduction;
            Header.discount_amount_exempt = discountAmountExempt;

            // 消費税（軽減・標準）
            decimal? taxReductionAmount = CalcTaxAmount(Header.reduction_total_amount ?? 0, sum).tax;
            // The exempt bucket gets no tax. For a standard net of 9000, CalcTaxAmount receives
            // rate 10 and SlipTool decides the rounding.
            decimal? taxStandardAmount = CalcTaxAmount(Header.standard_total_amount ?? 0, sup).tax;
            decimal? taxTotalAmount = taxReductionAmount + taxStandardAmount;

            Header.tax_amount = taxTotalAmount;
            Header.reduction_tax_amount = taxReductionAmount;
            Header.standard_tax_amount = taxStandardAmount;

            decimal? totalAmount = amountReduction + amountNoReduction + exemptTotalAmount - (discountAmountReduction + discountAmountNoReduction + discountAmountExempt);
            // In tax-included mode the summed amounts become the tax-included total and the tax is
            // subtracted, e.g. 11000 with tax 1000 gives total_amount 10000. The per-tax-type
            // included totals are set only in the other branch.
            if (IsTaxIncluded)
            {
                // 税込総額、税抜総額 = 税込総額 - 消費税計
                Header.total_amount_tax_included = totalAmount;
                Header.total_amount = totalAmount - taxTotalAmount;
            }
            else
            {
                Header.total_amount = totalAmount;
                Header.total_amount_tax_included = totalAmount + taxTotalAmount;
                Header.total_amount_tax_included_no_reduction = Header.standard_total_amount + taxStandardAmount + Header.total_amount_exempt;
                Header.total_amount_tax_included_reduction = Header.reduction_total_amount + taxReductionAmount;
            }

            // Gross profit is recomputed only while a cost tab is not selected.
            if (!IsCostSelectedTab())
            {
                CalcProjectGrossProfitRate();
            }

            // A single notification at the end lets bindings on ProjectDetail refresh after all
            // header fields are set.
            RaisePropertyChanged("ProjectDetail");
        }

        /// <summary>
        /// 小計行の再計算
        /// </summary>
        /// <param name="rowIndex">明細の行番号</param>
        private void ReCalcSubTotalAmount(int rowIndex)
        {
            var records = (List<t_project_slip_details>)CenterSlipGrid.ItemsSource;
            // An empty source or an out-of-range index returns without recalculating.
            if (records == null || rowIndex < 0 || rowIndex >= records.Count)
            {
                return;
            }

            // 小計・大値引き小計の再計算
            CalcSubTotalAmount(rowIndex);
            // The discount subtotal runs after the plain subtotal for the same row.
            CalcDiscountSubTotalAmount(rowIndex);
        }

        /// <summary>
        /// 工事粗利額・粗利率の計算
        /// </summary>
        private void CalcProjectGrossProfitRate()
        {
            if (Header == null)
            {
                return;
            }

            // 粗利額 = 税抜総額 - 原価合計、粗利率 = 粗利額 / 税抜総額 × 100
            Header.project_gross_profit_amount = (Header.total_amount ?? 0) - (Header.cost_total_amount ?? 0);
            // A zero total gives rate 0 instead of dividing. For example, total 10000 and cost
            // 7000 give a profit of 3000 and a rate of 30.
            Header.project_gross_profit_rate = (Header.total_amount ?? 0) == 0
                ? 0
                : Header.project_gross_profit_amount / Header.total_amount * 100;
        }

        /// <summary>
        /// 原価合計の取得（原価算出区分が一致する原価明細の合計）
        /// </summary>
        /// <param name="slipType">原価算出区分（見積・売上・請求）</param>
        /// <param name="retailSubtotal">原価小計（税抜）</param>
        /// <param name="retailTaxSubtotal">原価消費税</param>
        /// <param name="retailTotal">原価合計（税込）</param>
        /// <returns>原価合計（税抜）</returns>
        private decimal? GetCostTotalAmount(SlipEnum.Type slipType, ref decimal? retailSubtotal, ref decimal? retailTaxSubtotal, ref decimal? retailTotal)
        {
            // Without cost details the method returns 0 and leaves the three ref arguments
            // unchanged.
            var costDetails = ProjectDetail?.t_project_slip_cost_details;
            if (costDetails == null)
            {
                return 0;
            }

            // Only rows whose gross_profit_calc_kubun equals slipType, with name_type 0 and an
            // amount, are added. The values are added to what the caller passed in, and a null
            // accumulator stays null under lifted addition.
            foreach (var detail in costDetails.Where(x => x.gross_profit_calc_kubun == (int)slipType && x.name_type == 0 && x.amount != null))
            {
                // Tax uses the project's classification through CalcTaxAmount; a null tax_rate
                // becomes 0, so that row adds no tax.
                var (amount, tax, _) = CalcTaxAmount(detail.amount, detail.tax_rate ?? 0);
                retailSubtotal += amount;
                retailTaxSubtotal += tax;
            }
            // retailTotal is overwritten rather than accumulated, so it equals the final subtotal
            // plus tax.
            retailTotal = retailSubtotal + retailTaxSubtotal;

            return retailSubtotal;
        }

        /// <summary>
        /// 原価タブのヘッダ・明細を原価算出区分のものに差し替える
        /// </summary>
        /// <param name="projectDetail">工事詳細</param>
        private void setCostHeaderDetails(ProjectDetails projectDetail)
        {
            if (projectDetail == null)
            {
                return;
            }

            // The kubun number becomes the property-name suffix, e.g. 1 selects the properties
            // ending in header1 and details1.
            string kubun = ((int)GrossProfitCalcKubun).ToString();
            foreach (string tabName in new[] { "cost1", "cost2", "cost3" })
            {
                // 例: t_project_slip_cost1_header ← t_project_slip_cost1_header1
                foreach (string part in new[] { "_header", "_details" })
                {
                    PropertyInfo source = projectDetail.GetType().GetProperty("t_project_slip_" + tabName + part + kubun);
                    PropertyInfo target = projectDetail.GetType().GetProperty("t_project_slip_" + tabName + part);
                    // A missing source or target property is skipped silently, so a kubun that has
                    // no matching properties changes nothing.
                    if (source == null || target == null)
                    {
                        continue;
                    }
                    // The target property now holds whatever the kubun-suffixed property holds.
                    target.SetValue(projectDetail, source.GetValue(projectDetail));
                }
            }

            string selectedName = Enum.GetName(typeof(SlipEnum.Type), SelectedTabEnum);
            // Unlike the loop above, a missing property for the selected tab is not skipped:
            // GetProperty returns null and the GetValue call throws.
            Header = (t_project_slip_headers)projectDetail.GetType().GetProperty("t_project_slip_" + selectedName + "_header").GetValue(projectDetail);
            Details = (List<t_project_slip_details>)projectDetail.GetType().GetProperty("t_project_slip_" + selectedName + "_details").GetValue(projectDetail);
        }

        /// <summary>
        /// 原価算出区分の初期化
        /// </summary>
        /// <param name="kubun">原価算出区分</param>
        protected void InitialGrossProfitCalcKubun(int kubun)
        {
            // Only the kubun is stored here; nothing is recalculated.
            _lastGrossProfitCalcKubun = kubun;
        }

        /// <summary>
        /// 法定福利費の計算
        /// </summary>
        private void CalcLegalWelfareExpensesAmount()
        {
            // Only the estimate header is updated, and nothing happens unless the legal welfare
            // flag is on.
            var header = ProjectDetail?.t_project_slip_estimate_header;
            if (header == null || !IsLegalWelfareExpensesFlag)
            {
                return;
            }

            decimal laborAmount = 0;
            decimal legalAmount = 0;
            // A null social insurance rate on the header becomes 0, which makes the legal amount 0
            // for methods B and C.
            decimal socialRate = header.social_insurance_charge_rate ?? 0;
            if (IsLegalWelfareExpenseA)
            {
                // A: 労務費（原価）明細ごとの社会保険料率で按分する
                foreach (var detail in (ProjectDetail.t_project_slip_cost2_details ?? new List<t_project_slip_details>())
                    .Where(x => x.name_type == 0 && x.except_legal_flag != 1))
                {
                    laborAmount += detail.amount ?? 0;
                    // A row's purchase rate overrides the header rate; for example, amount 100000
                    // at rate 15 adds 15000.
                    legalAmount += (detail.amount ?? 0) * (detail.purchase_social_insurance_charge_rate ?? socialRate) / 100;
                }
            }
            else
            {
                // Methods B and C both use the estimate body rows, leaving out rows whose
                // except_legal_flag is 1.
                var details = (ProjectDetail.t_project_slip_estimate_details ?? new List<t_project_slip_details>())
                    .Where(x => x.name_type == 0 && x.except_legal_flag != 1);
                if (IsLegalWelfareExpenseB)
                {
                    // B: 歩掛 × 数量 × 平均日額
                    laborAmount = details.Sum(x => (x.court_productivity_rate ?? 0) * (x.quantity ?? 0)) * (header.average_daily_price ?? 0);
                }
                else
                {
                    // C: 見積金額 × 平均労務費率
                    laborAmount = details.Sum(x => x.amount ?? 0) * (header.average_labor_cost_rate ?? 0) / 100;
                }
                // Example: labor of 300000 at a social rate of 15 gives 45000.
                legalAmount = laborAmount * socialRate / 100;
            }

            // Both amounts are rounded with the project's rounding settings, which default to 1
            // and 0 when ProjectDetail or the values are missing. Each setting is narrowed to a
            // byte for AmountTool.
            header.average_labor_cost_amount = AmountTool.RoundTheAmount(laborAmount,
                (byte)(ProjectDetail?.c_rounding_fractional ?? 1),
                (byte)(ProjectDetail?.c_fractional_processing ?? 0));
            header.legal_welfare_expenses_amount = AmountTool.RoundTheAmount(legalAmount,
                (byte)(ProjectDetail?.c_rounding_fractional ?? 1),
                (byte)(ProjectDetail?.c_fractional_processing ?? 0));
            RaisePropertyChanged("ProjectDetail");
        }

        #endregion
    }
}
