/*
 * Handles cell edits and row insert, clear and delete for the slip detail grid, whose rows are
 * t_project_slip_details items in the list bound as ItemsSource. CellValueChanged resolves the
 * edited column name and blanks edits that the row's name_type does not allow. It then runs
 * column-specific work: project and product lookups, price from rate times retail price, tax
 * defaults and amount recalculation. Afterwards it marks the row as a detail row and recalculates
 * totals. The row methods keep the bound list in the same order as the grid rows and renumber it.
 * They detach the grid handlers while rebuilding, then reattach them, reload and run the discount
 * check before totals are recalculated.
 */
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Models.Conditions;
using PeldeRel.Tools;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    public partial class F_2ViewModel : ViewModelDetail
    {
        #region CellEvents
        public void CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            const int RATE_BASE = 100;
            // ColumnPosition maps column names to indexes, so the name is found by reverse lookup
            // on the edited index; First throws if the index has no entry.
            var colName = ColumnPosition.First(x => x.Value == e.Column).Key;
            // Checkbox toggles only select rows for deletion and must not mark the slip changed or
            // trigger recalculation.
            if (colName == "IsChecked")
            {
                return;
            }

            Header.IsChangedDetails = true;
            var changeRow = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[e.Row];
            // IsNameTypeDetail is false when name_type is null or positive. In that case edits to
            // the product, quantity and price columns are blanked and the handler stops before any
            // recalculation.
            if (!IsNameTypeDetail(e.Row))
            {
                switch (colName)
                {
                    case "product_cd":
                    case "maker_name":
                    case "quantity":
                    case "standard":
                    case "unit_name":
                    case "price":
                    case "m_variety_id":
                    case "retail_price_unit_price":
                    case "rate":
                        CenterSlipGrid[e.Row, _columnPosition[colName]].Text = string.Empty;
                        return;
                    case "m_tax_id":
                    case "tax_rate":
                        // Tax columns stay editable only when name_type is 3; for any other
                        // non-detail type the typed value is blanked.
                        if ((int?)CenterSlipGrid[e.Row, _columnPosition["name_type"]].Value != 3)
                        {
                            CenterSlipGrid[e.Row, _columnPosition[colName]].Text = string.Empty;
                            return;
                        }
                        break;
                }
            }

            switch (colName)
            {
                case "project_code":
                    try
                    {
                        // The handler is detached for the rest of this branch and reattached in
                        // finally, so it is restored even if the lookup code throws.
                        CenterSlipGrid.CellValueChanged -= new EventHandler<CellValueChangedEventArgs>(this.CellValueChanged);

                        var projectCode = CenterSlipGrid[e.Row, _columnPosition["project_code"]].Text;
                        var nowRow = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[e.Row];
                        // The cast of name_type to int requires the cell to hold a value. Only
                        // rows with name_type 0 or below get a project lookup.
                        if (projectCode != null && 0 >= (int)CenterSlipGrid[e.Row, _columnPosition["name_type"]].Value)
                        {
                            // The lookup runs on the thread pool and is not awaited, so the
                            // handler carries on without its result. t_project_base_id is assigned
                            // on the row item only if a base is found once the call completes.
                            var unusedResult = Task.Run(async () =>
                            {
                                CommonUtility commonUtility = new CommonUtility();
                                t_project_bases t_Base = await commonUtility.GetProjectBaseByCodeAsync(projectCode);
                                if (t_Base != null)
                                {
                                    nowRow.t_project_base_id = t_Base.id;
                                }

                            });
                        }
                        // Runs on every project code change, whatever the lookup condition,
                        // without waiting for the background task.
                        nowRow.t_project_base_id = null;
                    }
                    finally
                    {
                        CenterSlipGrid.CellValueChanged += new EventHandler<CellValueChangedEventArgs>(this.CellValueChanged);
                    }
                    break;
                case "product_cd":
                    try
                    {
                        CenterSlipGrid.CellValueChanged -= new EventHandler<CellValueChangedEventArgs>(this.CellValueChanged);

                        string productCd = CenterSlipGrid[e.Row, _columnPosition["product_cd"]].Text;
                        // This call blocks the UI thread for up to 20 seconds while the product
                        // API responds; it returns null for a blank code, no match or a timeout.
                        m_products products = getProductsByCode(productCd);
                        var changeDetail = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[e.Row];
                        // The product is applied only while the cell is still being edited, the
                        // row is a detail or new row, and the lookup found a product.
                        if (CenterSlipGrid[e.Row, _columnPosition["product_cd"]].IsEditing && 0 >= (int)CenterSlipGrid[e.Row, _columnPosition["name_type"]].Value && products != null)
                        {
                            //レスポンスが返ってきていない場合はクリアしない
                            setProducts(changeDetail, products, false);
                        }

                        // Fills the header's default tax into the row when the row has no tax yet.
                        setTaxID(e.Row);
                    }
                    finally
                    {
                        CenterSlipGrid.CellValueChanged += new EventHandler<CellValueChangedEventArgs>(this.CellValueChanged);
                    }

                    break;
                case "product_name":
                    setTaxID(e.Row);
                    break;
                case "retail_price_unit_price":
                    // The "System.Object" check rejects a bare placeholder object, whose ToString
                    // is its type name, before the value is cast to decimal.
                    if (e.NewValue != null && !"System.Object".Equals(e.NewValue.ToString())
                        && (decimal)e.NewValue > 0)
                    {
                        decimal? rate = (decimal?)CenterSlipGrid[e.Row, _columnPosition["rate"]].Value;
                        // With no positive rate the price is left as it is.
                        if (rate > decimal.Zero)
                        {
                            decimal retailPriceUnitPrice = (decimal)e.NewValue;
                            // Example: rate 80 and retail price 1500 give 80 / 100 * 1500 = 1200.
                            // The result is rounded with the purchase detail's rounding settings,
                            // or with 1 and 1 when PurchaseDetail is null.
                            decimal? p = rate / RATE_BASE * retailPriceUnitPrice;
                            CenterSlipGrid[e.Row, _columnPosition["price"]].Value = AmountTool.RoundTheAmount(p, (byte)(PurchaseDetail?.s_rounding_fractional ?? 1), (byte)(PurchaseDetail?.s_fractional_processing ?? 1));
                        }
                    }
                    break;
                case "rate":
                    if (e.NewValue != null && !"System.Object".Equals(e.NewValue.ToString())
                        && (decimal)e.NewValue > 0)
                    {
                        decimal? retailPriceUnitPrice = (decimal?)CenterSlipGrid[e.Row, _columnPosition["retail_price_unit_price"]].Value;
                        // The same calculation as for retail price, driven from the other operand.
                        // Example: retail price 2000 at rate 75 gives 2000 * 0.75 = 1500 before
                        // rounding.
                        if (retailPriceUnitPrice > decimal.Zero)
                        {
                            decimal rate = (decimal)e.NewValue;
                            decimal? p = retailPriceUnitPrice * (rate / 100);
                            CenterSlipGrid[e.Row, _columnPosition["price"]].Value = AmountTool.RoundTheAmount(p, (byte)(PurchaseDetail?.s_rounding_fractional ?? 1), (byte)(PurchaseDetail?.s_fractional_processing ?? 1));
                        }
                    }
                    break;
                case "amount":
                    setTaxID(e.Row);
                    break;
                case "quantity":
                case "tax_rate":
                    // Quantity or tax rate changes recompute this row's amount; CalcTotalAmount
                    // below then refreshes the totals.
                    CalcDetailAmount(e.Row);
                    break;
                case "price":
                    // Setting a price forces the row's name type to 0 before its amount is
                    // recomputed.
                    ChangeNameType(0, e.Row, true);
                    CalcDetailAmount(e.Row);
                    break;
                case "m_tax_id":
                    // An empty tax selection becomes -1 and is ignored.
                    var selectedTaxId = CenterSlipGrid[e.Row, _columnPosition["m_tax_id"]].Value == null ? -1 : (int)CenterSlipGrid[e.Row, _columnPosition["m_tax_id"]].Value;
                    if (selectedTaxId > -1)
                    {
                        // The handler is detached so that writing tax_rate below is not handled
                        // again as an edit of the tax_rate column.
                        CenterSlipGrid.CellValueChanged -= new EventHandler<CellValueChangedEventArgs>(this.CellValueChanged);
                        var tax = TaxList.Where(x => x.id == selectedTaxId).FirstOrDefault();
                        if (tax != null)
                        {
                            CenterSlipGrid[e.Row, _columnPosition["tax_rate"]].Value = Convert.ToDecimal(tax.tax_rate);
                            // A real tax, with a positive id, also becomes the header default,
                            // which setTaxID later copies into rows that have no tax.
                            if (tax.id > 0)
                            {
                                Header.m_tax_id = tax.id;
                                Header.tax_rate = Convert.ToDecimal(tax.tax_rate);
                            }
                        }
                        CenterSlipGrid.CellValueChanged += new EventHandler<CellValueChangedEventArgs>(this.CellValueChanged);
                    }
                    break;
            }

            // Reached for every column not returned early above, so any value typed into a listed
            // column can promote the row to a detail row.
            setNameTypeDetail(e.Row, colName);
            CalcTotalAmount();
        }

        private m_products getProductsByCode(string productCd)
        {
            m_products model = null;
            // Blank or whitespace codes skip the API call and yield null.
            if (string.IsNullOrWhiteSpace(productCd))
            {
                return model;
            }
            ProductsServices ps = new ProductsServices();
            ApiResultModel result = new ApiResultModel();
            // Only products with purchase_flag 1 and status 1 are requested.
            m_productsCondition condition = new m_productsCondition
            {
                product_cd = productCd,
                purchase_flag = 1,
                status = 1
            };

            var t = Task.Run(async () =>
            {
                result = await ps.GetProductsByCodeAsync(condition);

                // An empty JSON array body means no match and leaves model null.
                if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                {
                    List<m_products> results = JsonConvert.DeserializeObject<List<m_products>>(result.ResponseBody);
                    if (results != null && results.Count > 0)
                    {
                        // When several products match, the first in the response is used.
                        model = results.FirstOrDefault();
                    }
                }
            });
            // The wait is capped at 20000 ms. WaitAll returns false on timeout instead of
            // throwing, so the method then returns whatever model holds, normally null. A faulted
            // task makes WaitAll throw an AggregateException.
            Task.WaitAll(new[] { t }, 20000);//タスクが完了するまで処理をブロックする

            return model;
        }

        /// <summary>
        /// Treats a row as a detail row when name_type is set and is 0 or below. Example: -1, given
        /// to new rows on insert, and 0 both return true; null or 2 return false.
        /// </summary>
        private bool IsNameTypeDetail(int rowIndex)
        {
            var result = false;
            var nameValue = CenterSlipGrid[rowIndex, _columnPosition["name_type"]].Value;
            if (nameValue != null && (int)nameValue <= 0)
            {
                result = true;
            }
            return result;
        }

        private void setTaxID(int rowIndex)
        {
            // Heading rows never receive a tax.
            var headingFlag = CenterSlipGrid[rowIndex, _columnPosition["heading_flag"]].Value;
            if (headingFlag == null || !Convert.ToBoolean(headingFlag))
            {
                var nameValue = CenterSlipGrid[rowIndex, _columnPosition["name_type"]].Value;
                var nameText = CenterSlipGrid[rowIndex, _columnPosition["name_type"]].Text;
                // If the name type text is empty, the check short-circuits and the value is not
                // cast. Otherwise the value must be non-null for the int cast.
                if (string.IsNullOrEmpty(nameText) || (int)nameValue == 0)
                {
                    var taxID = CenterSlipGrid[rowIndex, _columnPosition["m_tax_id"]].Value;
                    // An existing tax is kept; only an empty one takes the header's m_tax_id and
                    // tax_rate.
                    if (taxID == null)
                    {
                        CenterSlipGrid[rowIndex, _columnPosition["m_tax_id"]].Value = Header.m_tax_id;
                        CenterSlipGrid[rowIndex, _columnPosition["tax_rate"]].Value = Header.tax_rate;
                    }
                }
            }
        }

        private void setNameTypeDetail(int rowIndex, string colName)
        {
            // Heading rows keep their category, whatever is typed into them.
            var headingFlag = CenterSlipGrid[rowIndex, _columnPosition["heading_flag"]].Value;
            if (headingFlag == null || !Convert.ToBoolean(headingFlag))
            {
                switch (colName)
                {
                    case "project_code":
                    case "product_cd":
                    case "remark":
                    case "court_productivity_rate":
                    case "event_place":
                    case "place":
                    case "maker_cd":
                    case "maker_name":
                    case "product_name":
                    case "standard":
                    case "quantity":
                    case "unit_name":
                    case "price":
                    case "amount":
                    case "m_variety_name":
                    case "retail_price_unit_price":
                    case "rate":
                    case "m_tax_id":
                    case "tax_rate":
                        var dataValue = CenterSlipGrid[rowIndex, _columnPosition[colName]].Text;
                        var nameValue = CenterSlipGrid[rowIndex, _columnPosition["name_type"]].Text;
                        // A row is classed as Detail only when the edited cell now shows text and
                        // the name type cell is still blank; an already classified row keeps its
                        // type.
                        if (!string.IsNullOrEmpty(dataValue) && string.IsNullOrEmpty(nameValue))
                        {
                            CenterSlipGrid.Rows[rowIndex].Cells[_columnPosition["name_type"]].Value = PurchaseSlipEnum.ItemCategory.Detail;
                        }
                        break;
                }
            }
        }

        #region ボタン関連

        /// <summary>
        /// Rebuilds the grid with the same number of blank rows after the user confirms. isTemplate
        /// is not read here.
        /// </summary>
        public void GridCrearRow(bool isTemplate = false)
        {
            var result = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0037);
            if (result == DialogResult.No)
            {
                return;
            }

            // The count is taken before clearing so the same number of blank rows can be
            // recreated.
            int currentRowCount = CenterSlipGrid.RowCount;
            // All six grid handlers are detached so that clearing and re-adding rows does not run
            // the edit, key or value-change logic for each generated row.
            CenterSlipGrid.EditElementShowing -= new EventHandler<EditElementShowingEventArgs>(this.EditElementShowing);
            CenterSlipGrid.CellEditEnding -= new EventHandler<SpreadCellEditEndingEventArgs>(this.CellEditEnding);
            this.CenterSlipGrid.MouseRightButtonUp -= new System.Windows.Input.MouseButtonEventHandler(this.MouseRightButtonUp);
            this.CenterSlipGrid.KeyUp -= new System.Windows.Input.KeyEventHandler(this.CenterSlipGrid_KeyUp);
            CenterSlipGrid.CellValueChanged -= new EventHandler<CellValueChangedEventArgs>(this.CellValueChanged);
            CenterSlipGrid.CellEnter -= new EventHandler<SpreadCellEnterEventArgs>(this.CellEntered);
            if (currentRowCount > 0)
            {
                CenterSlipGrid.Rows.Clear();
            }
            // The grid and Details each receive a new empty list; the rows added below go into the
            // grid's list.
            CenterSlipGrid.ItemsSource = new List<t_project_slip_details>();
            Details = new List<t_project_slip_details>();
            // Each call appends one row at the end, tagged and ordered as
            // GridInsertRowWithTemplate describes.
            for (int i = 0; i < currentRowCount; i++)
            {
                GridInsertRowWithTemplate();
            }
            CenterSlipGrid.Rows.CommitNew();
            // The handlers are reattached in the same set they were detached in, so each is
            // subscribed once again.
            CenterSlipGrid.EditElementShowing += new EventHandler<EditElementShowingEventArgs>(this.EditElementShowing);
            CenterSlipGrid.CellEditEnding += new EventHandler<SpreadCellEditEndingEventArgs>(this.CellEditEnding);
            this.CenterSlipGrid.MouseRightButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.MouseRightButtonUp);
            this.CenterSlipGrid.KeyUp += new System.Windows.Input.KeyEventHandler(this.CenterSlipGrid_KeyUp);
            CenterSlipGrid.CellValueChanged += new EventHandler<CellValueChangedEventArgs>(this.CellValueChanged);
            CenterSlipGrid.CellEnter += new EventHandler<SpreadCellEnterEventArgs>(this.CellEntered);
            SetBorderHeight();
            WindowLoad();
            // Totals, the changed flag and the PurchaseDetail notification happen only when the
            // discount check passes; otherwise an error is shown.
            if (!CheckDiscount())
            {
                ShowMessage.ShowErrorMessages(MessageError.E0132);
            }
            else
            {
                CalcTotalAmount();

                SetIsChanged(Header, true);
                RaisePropertyChanged(() => PurchaseDetail);
            }
        }

        /// <summary>
        /// データ行を挿入する（アクティブ行の下に挿入）
        /// </summary>
        public void GridInsertRow(bool isAdd = true)
        {
            // Any exception is logged with the method name and stack trace and then swallowed, so
            // a failed insert leaves the grid as it stood at the failure.
            try
            {
                // The target index is the active row, or the row below it when isAdd is true.
                // Example: with 5 rows, active row 2 and isAdd, the target is 3.
                var oldRow = CenterSlipGrid.ActiveRowIndex;
                if (isAdd)
                {
                    oldRow = CenterSlipGrid.ActiveRowIndex + 1;
                }

                // The code below assumes AddNew makes the new last row active, since it writes
                // through list[ActiveRowIndex].
                CenterSlipGrid.Rows.AddNew();
                List<t_project_slip_details> list = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource);

                // Setting row_number to the new row count gives the new item a unique tag, so it
                // can be found again after the grid move.
                list[CenterSlipGrid.ActiveRowIndex].row_number = CenterSlipGrid.Rows.Count();
                list[CenterSlipGrid.ActiveRowIndex].display_flag = 1;
                list[CenterSlipGrid.ActiveRowIndex].name_type = -1;
                CenterSlipGrid.Rows.CommitNew();
                // This moves the grid row to the target index. The bound list is then reordered
                // the same way so that list indexes keep matching grid rows. Example: the item
                // tagged 6 is removed and reinserted at index 3.
                CenterSlipGrid.Rows.Move(CenterSlipGrid.ActiveRowIndex, oldRow, 1);

                var targetList = list.Where(x => x.row_number == CenterSlipGrid.Rows.Count).First();
                list.Remove(targetList);
                list.Insert(oldRow, targetList);

                // Row numbers are rewritten after the move, so the temporary tag does not survive.
                SetGridRowNumber();

                SetBorderHeight();

                // The inserted row's name type is set to 0 at its final index.
                ChangeNameType(0, oldRow, true);

            }
            catch (Exception e)
            {
                Logger.Error(MethodBase.GetCurrentMethod().Name + e.StackTrace);
            }
        }

        /// <summary>
        /// データ行を挿入する（末尾に追加）
        /// </summary>
        public void GridInsertRowWithTemplate(bool isTemplate = false)
        {
            // The count before AddNew is the index the new row will have. Example: 4 rows give
            // index 4.
            var oldRow = CenterSlipGrid.Rows.Count();

            CenterSlipGrid.Rows.AddNew();
            List<t_project_slip_details> list = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource);

            list[CenterSlipGrid.ActiveRowIndex].row_number = CenterSlipGrid.Rows.Count();
            list[CenterSlipGrid.ActiveRowIndex].display_flag = 1;
            list[CenterSlipGrid.ActiveRowIndex].name_type = -1;
            // On the three cost tabs, new rows start as detail rows with name_type 0 instead of
            // -1.
            if (SelectedTabEnum == SlipEnum.Type.cost1 || SelectedTabEnum == SlipEnum.Type.cost2 || SelectedTabEnum == SlipEnum.Type.cost3)
            {
                list[CenterSlipGrid.ActiveRowIndex].name_type = 0;
            }
            CenterSlipGrid.Rows.CommitNew();

            // The tagged item is found by its row_number and placed at the end of the list so the
            // list order matches the grid.
            var targetList = list.Where(x => x.row_number == CenterSlipGrid.Rows.Count).First();
            list.Remove(targetList);
            list.Add(targetList);

            SetGridRowNumber();

            SetBorderHeight();

            // The row stays added even when the discount check fails; only the name type update
            // and scrolling are skipped.
            if (!CheckDiscount())
            {
                ShowMessage.ShowErrorMessages(MessageError.E0132);
            }
            else
            {
                ChangeNameType(0, oldRow, true);
                // Scrolls so the new row is visible at the bottom of the view.
                CenterSlipGrid.ShowRow(oldRow, VerticalPosition.Bottom);
            }
        }

        /// <summary>
        /// データ行を削除する
        /// </summary>
        public void GridDeleteRow()
        {
            //データ行数が0であれば処理を行わない
            if (CenterSlipGrid.RowCount == 0)
            {
                return;
            }

            List<t_project_slip_details> details = new List<t_project_slip_details>();
            // The checked rows are copied into a separate list, so they can still be identified
            // after the grid rows are cleared.
            details.AddRange(((List<t_project_slip_details>)CenterSlipGrid.ItemsSource).Where(x => x.IsChecked));
            if (details.Where(x => Convert.ToBoolean(x.IsChecked)).Count() == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0003, new[] { "削除対象" });
                return;
            }

            // The delete confirmation is shown only when the option is 1 or more. A missing login
            // or option setting makes the comparison false, and rows are deleted without asking.
            if (_loginInfo?.m_option_setting?.statement_delete_message >= 1)
            {
                var dr = ShowMessage.OpenDeleteConfirmDialg("データ", true);
                if (dr == DialogResult.No)
                {
                    //「No」が選択された場合は処理を行わない
                    return;
                }
            }
            List<t_project_slip_details> t_slip_Detail = new List<t_project_slip_details>();
            // A snapshot of all rows is taken before the grid is cleared and rebuilt.
            foreach (t_project_slip_details row in ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource))
            {
                t_slip_Detail.Add(row);
            };

            //削除後の行を格納する配列
            List<t_project_slip_details> details1 = new List<t_project_slip_details>();

            // Always true at this point because an empty grid returned earlier; handlers are
            // detached so clearing rows runs no cell logic.
            if (CenterSlipGrid.RowCount > 0)
            {
                CenterSlipGrid.EditElementShowing -= new EventHandler<EditElementShowingEventArgs>(this.EditElementShowing);
                CenterSlipGrid.CellEditEnding -= new EventHandler<SpreadCellEditEndingEventArgs>(this.CellEditEnding);
                this.CenterSlipGrid.MouseRightButtonUp -= new System.Windows.Input.MouseButtonEventHandler(this.MouseRightButtonUp);
                this.CenterSlipGrid.KeyUp -= new System.Windows.Input.KeyEventHandler(this.CenterSlipGrid_KeyUp);
                CenterSlipGrid.CellValueChanged -= new EventHandler<CellValueChangedEventArgs>(this.CellValueChanged);
                CenterSlipGrid.CellEnter -= new EventHandler<SpreadCellEnterEventArgs>(this.CellEntered);
                CenterSlipGrid.Rows.Clear();
            }

            //削除対象行以外を配列に格納
            var r = 1;
            // Rows are matched to checked items by reference, and survivors are renumbered from 1.
            // Example: deleting rows 2 and 4 of 5 leaves the former rows 1, 3 and 5 numbered 1, 2
            // and 3.
            foreach (var line in t_slip_Detail)
            {
                var isDelTarget = false;
                foreach (var item in details)
                {
                    if (item == line)
                    {
                        isDelTarget = true;
                    }
                }
                if (!isDelTarget)
                {
                    line.row_number = r;
                    details1.Add(line);
                    r++;
                }
            }

            // The grid and Details now share the same filtered list.
            CenterSlipGrid.ItemsSource = details1;
            Details = details1;

            // The handlers are reattached unconditionally, matching the detach above, which always
            // ran.
            CenterSlipGrid.EditElementShowing += new EventHandler<EditElementShowingEventArgs>(this.EditElementShowing);
            CenterSlipGrid.CellEditEnding += new EventHandler<SpreadCellEditEndingEventArgs>(this.CellEditEnding);
            this.CenterSlipGrid.MouseRightButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.MouseRightButtonUp);
            this.CenterSlipGrid.KeyUp += new System.Windows.Input.KeyEventHandler(this.CenterSlipGrid_KeyUp);
            CenterSlipGrid.CellValueChanged += new EventHandler<CellValueChangedEventArgs>(this.CellValueChanged);
            CenterSlipGrid.CellEnter += new EventHandler<SpreadCellEnterEventArgs>(this.CellEntered);
            SetBorderHeight();
            WindowLoad();
            // As in GridCrearRow, totals and the changed state are updated only when the discount
            // check passes.
            if (!CheckDiscount())
            {
                ShowMessage.ShowErrorMessages(MessageError.E0132);
            }
            else
            {
                CalcTotalAmount();

                SetIsChanged(Header, true);
                RaisePropertyChanged(() => PurchaseDetail);
            }
        }
        #endregion

        #endregion
    }
}
