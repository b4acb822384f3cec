/*
 * Keeps the rows of the slip grid CenterSlipGrid (GrapeCity SpreadGrid) in line with their
 * t_project_slip_details models. It works out each detail row's gross profit rate from the cost
 * rows that share its cost key. It fetches product and supplier records through services, blocking
 * until they answer. It changes cell types, tax defaults and number formats according to each
 * row's name_type, and it rebuilds the grid when the user clears it. All grid access goes through
 * _columnPosition, which maps column names to column indexes, and CenterSlipGrid.ItemsSource is
 * cast back to List<t_project_slip_details>. _isSetDeatail is switched off while cells are
 * rewritten and switched back on before rows are recalculated, and GridCrearRow detaches the
 * grid's event handlers before rebuilding and reattaches them afterward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using GrapeCity.Windows.SpreadGrid;
using GrapeCity.Windows.SpreadGrid.Editors;
using PeldeRel.Common;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Tools;
using PeldeRel.Service;
using Livet.Messaging;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// 明細行の粗利を設定する
        /// </summary>
        /// <param name="t_project_slip_cost_details">明細リスト</param>
        /// <param name="gross_profit_calc_kubun">粗利計算計算区分</param>
        /// <param name="detail">対象行</param>
        /// <param name="taxClassification">税計算設定</param>
        /// <param name="fractionalProcessing">端数設定</param>
        private void setLineGrossProfit(List<t_project_slip_details> t_project_slip_cost_details, int? gross_profit_calc_kubun, t_project_slip_details detail, byte? taxClassification = 2, byte? fractionalProcessing = 3)
        {
            //割合計算による算出方法
            int NUM_PARCENT = 100;

            // A null gross_profit_calc_kubun does not fail this lifted comparison, so it goes on,
            // and the Where below then matches rows whose kubun is also null.
            if (gross_profit_calc_kubun < 0)
            {
                return;
            }

            if (t_project_slip_cost_details == null)
            {
                return;
            }

            if (detail == null)
            {
                return;
            }

            if (detail.amount == null)
            {
                return;
            }

            // Only rows with name_type 0 get a gross profit, and a row without a cost key has no
            // cost rows to add up.
            if (detail.name_type != 0)
            {
                return;
            }

            if (string.IsNullOrEmpty(detail.cost_input_key))
            {
                return;
            }

            //集計対象の抽出条件
            //原価科目区分が一致
            //同一コストキー

            //集計を行う
            var first = t_project_slip_cost_details
                 .Where(o => o.gross_profit_calc_kubun == gross_profit_calc_kubun && o.cost_input_key == detail.cost_input_key)
                .GroupBy(x => new { x.gross_profit_calc_kubun, x.cost_input_key })
                .Select(k => new
                {
                    key = k.Key,
                    count = k.Count(),
                    amount = k.Sum(y => y.amount)
                })
                .FirstOrDefault();

            // The Where already narrows the rows to one kubun and key pair, so GroupBy makes at
            // most one group. When nothing matches, first is null, null > 0 is false, and the
            // row's profit fields are left as they were. Sum skips null amounts.
            if (first?.count > 0)
            {
                //①対象行の金額
                var first_amount = detail.amount;

                //②対象行と同原価科目区分、原価キーが一致する明細の金額の合計
                var second_amount = first.amount;

                //税計算設定が内税の場合は消費税計算を行う。
                byte? TaxCalc = taxClassification;
                // With the default taxClassification of 2, no tax is taken off. With 1, the row
                // amount is reduced by the value SlipTool.RoundTheTaxAmount returns for that
                // amount and tax rate before the rate is worked out.
                if (TaxCalc == 1)
                {
                    //内税のときは1金額の消費税計算を行った丸めた部分を差し引いたものを行の金額とする。
                    first_amount = (detail.amount ?? 0) - SlipTool.RoundTheTaxAmount(detail.amount ?? 0, detail.tax_rate ?? 0, taxClassification, fractionalProcessing);
                }

                // This guards the division, and a zero amount leaves the earlier profit values in
                // place. Worked example: with amount 3000 and cost total 2000,
                // (3000−2000)/3000×100 = 33.333…. Dividing by 10^-2 gives 3333.33, which rounds
                // away from zero to 3333, and multiplying by 10^-2 gives 33.33.
                if (first_amount != 0)
                {
                    //③（①－②）÷①に100を掛け、小数点第3位で四捨五入し小数点第2位まで計算する
                    var prog_ret = (((first_amount - second_amount) / first_amount) * NUM_PARCENT);

                    //小数点第3位で四捨五入
                    double progVal = (Math.Round((double)prog_ret / Math.Pow(10, -2), 0, MidpointRounding.AwayFromZero) * Math.Pow(10, -2));

                    //粗利
                    detail.line_gross_profit = Convert.ToDecimal(progVal);

                    //対象行と同原価科目区分、原価キーが一致する明細の金額
                    detail.line_cost_total_amount = second_amount;

                    //粗利金額
                    detail.line_gross_profit_amount = (first_amount - second_amount);

                    //第一表明細粗利率が(＋9,999.99%/－9,999.99%）を超える時は上限値または下限値を設定する

                    if (detail.line_gross_profit > (decimal)9999.99)
                    {
                        // The rate is clamped to ±9999.99 to fit the four integer digits that
                        // setNumberCellDigit gives line_gross_profit. For example, amount 1 with
                        // cost 200 gives −19900 and is stored as −9999.99. The cost total and the
                        // profit amount are not clamped.
                        detail.line_gross_profit = (decimal)9999.99;
                    }
                    if (detail.line_gross_profit < (decimal)-9999.99)
                    {
                        detail.line_gross_profit = (decimal)-9999.99;
                    }
                }
            }
        }

        /// <summary>
        /// 共通マスタ法人の品番検索
        /// </summary>
        /// <param name="productCd"></param>
        /// <returns></returns>
        protected m_products getProductsByCode(string productCd)
        {
            // A blank or whitespace code returns null without calling the service.
            m_products model = null;
            if (string.IsNullOrWhiteSpace(productCd))
            {
                return model;
            }

            ProductsServices ps = new ProductsServices();
            ApiResultModel result = new ApiResultModel();
            // The product search is limited to records with sale_flag 1 and status 1.
            m_productsCondition condition = new m_productsCondition()
            {
                product_cd = productCd,
                sale_flag = 1,
                status = 1,
            };

            // The await runs inside Task.Run, so its continuation does not need the calling
            // thread, which is blocked by Task.WaitAll below.
            var task = Task.Run(async () => {

                //品番をAPI呼出して商品情報を取得する
                result = await ps.GetProductsByCodeAsync(condition);

                // A null body or an empty JSON array "[]" means not found, and model stays null.
                if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                {

                    List<m_products> models =
                        JsonConvert.DeserializeObject<List<m_products>>(result.ResponseBody);

                    if (models != null && models.Count > 0)
                    {
                        // When several products match, only the first one in the response is used.
                        model = models.FirstOrDefault();
                    }
                }
            });

            // The wait lasts at most 20000 ms. On timeout the method returns model as it stands,
            // normally null, while the task keeps running. An exception thrown inside the task
            // comes out of WaitAll as an AggregateException.
            Task.WaitAll(new Task[] { task }, 20000);
            return model;

        }
        /// <summary>
        /// 仕入先マスタの仕入先コード検索
        /// </summary>
        /// <param name="purchaseSupplierCode"></param>
        /// <returns></returns>
        protected m_suppliers getSupplierByCode(string purchaseSupplierCode)
        {
            // Works like getProductsByCode: a blank code returns null, and otherwise the supplier
            // service is called with the code and 2.
            m_suppliers model = null;
            if (string.IsNullOrWhiteSpace(purchaseSupplierCode))
            {
                return model;
            }

            SupplierServices ps = new SupplierServices();
            ApiResultModel result = new ApiResultModel();

            var task = Task.Run(async () => {

                //仕入先コードをAPI呼出して仕入先情報を取得する
                result = await ps.GetSuppliersAsync(purchaseSupplierCode, 2);

                // An empty array or a missing body leaves the result null, and otherwise the first
                // supplier listed is returned.
                if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                {
                    List<m_suppliers> models =
                        JsonConvert.DeserializeObject<List<m_suppliers>>(result.ResponseBody);

                    if (models != null && models.Count > 0)
                    {
                        model = models.FirstOrDefault();
                    }
                }
            });

            // As with products, the wait is capped at 20 seconds, and a timeout gives back null
            // unless the task has already finished.
            Task.WaitAll(new Task[] { task }, 20000);
            return model;
        }

        /// <summary>
        /// Returns true when the row's name_type cell holds a value of 0 or less, and false when it
        /// is empty or positive.
        /// </summary>
        private bool IsNameTypeDetail(int rowIndex)
        {
            bool retVal = false;
            
            object type = CenterSlipGrid[rowIndex, _columnPosition["name_type"]].Value;
            if (type != null)
            {
                // The cell value has to be a boxed int for this unboxing cast to succeed.
                if ((int)type <= 0)
                {
                    retVal = true;
                }
            }
            
            return retVal;
        }

        private void setTaxID(int rowIndex)
        {

            if (IsNothingInptTax())
            {
                return;
            }
            
            // Counts the map entries keyed "m_tax_id", so the m_tax_id lookups below only run when
            // that column exists.
            var IndexMTaxID = _columnPosition.Where(w => w.Key == "m_tax_id").Count();
            if (IndexMTaxID <= 0)
            {
                return;
            }

            // On the advance tab the header's tax is cleared, and no row cell is touched.
            if (SelectedTabEnum == SlipEnum.Type.advance)
            {
                Header.m_tax_id = null;
                Header.tax_rate = 0;

                return;
            }

            var cell = CenterSlipGrid[rowIndex, _columnPosition["name_type"]];
            if (cell?.Value != null)
            {
                int type;
                // Parsing the value's text accepts any boxed numeric type. Only name_type values
                // -1, 0 and 3 receive the header tax.
                if (int.TryParse(cell.Value.ToString(), out type)
                    && (type == -1 || type == 0 || type == 3))
                {
                    // The header's tax id and rate are copied only into an empty m_tax_id cell, so
                    // a tax the user has already chosen is kept.
                    if (CenterSlipGrid[rowIndex, _columnPosition["m_tax_id"]].Value == null)
                    {
                        CenterSlipGrid[rowIndex, _columnPosition["m_tax_id"]].Value = Header.m_tax_id;
                        CenterSlipGrid[rowIndex, _columnPosition["tax_rate"]].Value = Header.tax_rate;
                    }
                }
            }
        }

        /// <summary>
        /// Typing into one of the listed input columns of a row whose name_type is -1 turns that
        /// row into a detail row. Edits to any other column are ignored.
        /// </summary>
        private void setNameTypeDetail(int rowIndex, string colName)
        {
            switch (colName)
            {
                case "product_cd":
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
                case "remark":
                case "retail_price_unit_price":
                case "court_productivity_rate":
                case "rate":
                case "m_variety_name":
                case "m_tax_id":
                case "tax_rate":
                    var cell = CenterSlipGrid[rowIndex, _columnPosition["name_type"]];
                    if (cell?.Value != null)
                    {
                        int type;
                        if (int.TryParse(cell.Value.ToString(), out type))
                        {
                            if (type == -1)
                            {
                                // The row is promoted only if the edited cell now has text and the
                                // name_type cell still shows no text.
                                if (!string.IsNullOrEmpty(CenterSlipGrid[rowIndex, _columnPosition[colName]].Text)
                                    && string.IsNullOrEmpty(CenterSlipGrid[rowIndex, _columnPosition["name_type"]].Text))
                                {
                                    CenterSlipGrid.Rows[rowIndex].Cells[_columnPosition["name_type"]].Value = ProjectSlipEnum.ItemCategory.Detail;
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Turns a row into a blank line. Every column except name_type is made read-only or reset,
        /// the amount is cleared, the model's name_type is set to -1, and then the rows are
        /// recalculated.
        /// </summary>
        private void setNameTypeBlank(int row)
        {
            //以降で、配下の更新が走る為、その際の計算処理を防ぐ
            _isSetDeatail = false;

            //明細以外の場合はセルの入力を制御する
            foreach (var itema in ColumnPosition)
            {
                // name_type is skipped so that it stays editable and the row type can be changed
                // back.
                if (itema.Key.Equals("name_type"))
                {
                    continue;
                }


                //コンボボックスセルのとき処理
                if (CenterSlipGrid[row, itema.Value].InheritedCellType is ComboBoxCellType)
                {
                    ComboBoxCellType comboCellType = new ComboBoxCellType();
                    // m_tax_id is rebuilt from TaxList with the value -1, and it cannot be
                    // selected, edited or dropped down. Other combo columns get a new
                    // ComboBoxCellType with none of these settings.
                    if (itema.Key.Equals("m_tax_id"))
                    {
                        comboCellType = SlipTool.GetComboBoxCellType<m_taxs>("display_name", "id", TaxList, false);
                        CenterSlipGrid[row, itema.Value].Value = -1;
                        comboCellType.IsSelectable = false;//選択不可
                        comboCellType.IsReadOnly = true;
                        comboCellType.DropDownButtonVisibility = CellButtonVisibility.Hidden;
                    }
                    CenterSlipGrid[row, itema.Value].CellType = comboCellType;
                    
                }
                //文字列セルのとき処理
                else if (CenterSlipGrid[row, itema.Value].InheritedCellType is TextCellType)
                {
                    // Each text column's name must have an entry in Const.ProjectSlipItemLengh,
                    // and Item1 of that entry goes to GetTextCellType. The cell text is then
                    // emptied.
                    TextCellType textCellType = SlipTool.GetTextCellType(PeldeRel.Common.Const.ProjectSlipItemLengh[itema.Key].Item1, false, false);
                    textCellType.IsReadOnly = true;
                    CenterSlipGrid[row, itema.Value].Text = "";//文字列は空文字列
                    CenterSlipGrid[row, itema.Value].CellType = textCellType;
                }
                //数値セルのとき処理
                else if (CenterSlipGrid[row, itema.Value].InheritedCellType is NumberCellType)
                {
                    NumberCellType numberCellType = SlipTool.GetNumberCellType(null, null, null, true);
                    // Every number column except tax_rate is made editable here, so tax_rate keeps
                    // whatever read-only setting GetNumberCellType gave it.
                    if (!"tax_rate".Equals(itema.Key))
                    {
                        numberCellType.IsReadOnly = false;
                    }
                    // amount stays editable only while price is empty, and once a price is present
                    // amount is read-only.
                    if ("amount".Equals(itema.Key))
                    {
                        string cellValue = CenterSlipGrid[row, _columnPosition["price"]].Value?.ToString();
                        numberCellType.IsReadOnly = string.IsNullOrEmpty(cellValue) ? false : true;

                    }
                    // The spin drop-down is offered only on editable number cells.
                    numberCellType.AllowDropDownOpen = !numberCellType.IsReadOnly;

                    setNumberCellDigit(itema.Key, ref numberCellType);
                    CenterSlipGrid[row, itema.Value].CellType = numberCellType;
                }
            }

            // The amount cell is cleared, and then the bound model's name_type is set to -1
            // directly.
            if (CenterSlipGrid[row, _columnPosition["amount"]].Value != null)
            {
                CenterSlipGrid[row, _columnPosition["amount"]].Value = null;
            }
            ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[row].name_type = -1;

            // An empty string is written so that the name_type cell shows no text for the blank
            // row.
            if (CenterSlipGrid.Cells[row, "name_type"].Value != null)
            {
                if (!string.IsNullOrEmpty(CenterSlipGrid.Cells[row, "name_type"].Value?.ToString()))
                {
                    CenterSlipGrid.Cells[row, "name_type"].Value = string.Empty;
                }
                
            }
            #region 再計算
            // The flag is turned back on before recalculating, so that CalcDetailAmount works as
            // usual.
            _isSetDeatail = true;
            for (int i = 0; i < CenterSlipGrid.RowCount; i++)
            {
                var detail = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[i];
                // The three tests together equal name_type >= 1. For example, rows with -1 or 0
                // are skipped, rows with 1 to 4 are recalculated, and a null name_type is skipped.
                if (1 <= detail.name_type || 2 <= detail.name_type || 4 <= detail.name_type)
                {
                    CalcDetailAmount(i);
                }

            }
            #endregion
        }

        /// <summary>
        /// Sets the range and display pattern for known columns, and leaves unlisted keys as
        /// GetNumberCellType made them.
        /// </summary>
        private void setNumberCellDigit(string Key, ref NumberCellType numberCell)
        {
            switch (Key)
            {
                case "quantity":
                    // quantity is limited to ±99999 with two decimal places shown.
                    numberCell.MaxValue = 99999;
                    numberCell.MinValue = -99999;
                    numberCell.FieldSet = new NumberFieldSet("###,##0.00,,,-,");
                    break;
                case "retail_price_unit_price":
                    numberCell.MaxValue = 999999999;
                    numberCell.MinValue = -999999999;
                    numberCell.FieldSet = new NumberFieldSet("###,###,###,###,,,-,");
                    break;
                case "price":
                case "amount":
                    numberCell.MaxValue = 999999999;
                    numberCell.MinValue = -999999999;
                    numberCell.FieldSet = new NumberFieldSet("###,###,###,##0,,,-,");
                    break;
                case "rate":
                case "purchase_social_insurance_charge_rate":
                case "court_productivity_rate":
                    // The cases from here change the existing FieldSet in place, and the casts
                    // assume its SignSuffix is a NumberSignField. The rate columns get up to three
                    // integer digits, exactly two decimals and a ％ suffix.
                    numberCell.FieldSet.IntegerPart = new NumberIntegerPartField { MinDigits = 1, MaxDigits = 3 };//整数部は最大3
                    numberCell.FieldSet.DecimalPart = new NumberDecimalPartField { MinDigits = 2, MaxDigits = 2 };
                    ((NumberSignField)numberCell.FieldSet.SignSuffix).PositivePattern = "％";

                    break;
                case "tax_rate":
                    // tax_rate is shown as a whole percentage.
                    numberCell.FieldSet.DecimalPart = new NumberDecimalPartField { MinDigits = 0, MaxDigits = 0 };//小数点以下は表示しない
                    ((NumberSignField)numberCell.FieldSet.SignSuffix).PositivePattern = "％";

                    break;
                case "line_gross_profit":
                    (numberCell).IsReadOnly = true;
                    // The four-digit integer limit matches the ±9999.99 clamp in
                    // setLineGrossProfit, and ％ is shown for both positive and negative values.
                    numberCell.FieldSet.IntegerPart = new NumberIntegerPartField { MinDigits = 1, MaxDigits = 4 };//整数部は最大4
                    numberCell.FieldSet.DecimalPart = new NumberDecimalPartField { MinDigits = 2, MaxDigits = 2 };
                    ((NumberSignField)numberCell.FieldSet.SignSuffix).PositivePattern = "％";
                    ((NumberSignField)numberCell.FieldSet.SignSuffix).NegativePattern = "％";
                    break;
                case "cost_input_parent_row":
                    (numberCell).IsReadOnly = true;
                    // cost_input_parent_row is a read-only whole number of up to four digits.
                    numberCell.FieldSet.IntegerPart = new NumberIntegerPartField { MinDigits = 1, MaxDigits = 4 };//整数部は最大4、小数点以下非表示
                    numberCell.FieldSet.DecimalPart = new NumberDecimalPartField { MinDigits = 0, MaxDigits = 0 };
                    break;

            }
        }
        /// <summary>
        /// 数量列でEnterキー押下時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The column is read from CenterSlipGrid's active cell, but the editing state is read
            // from the sender grid. Return runs RegistKeyUp only on the quantity column, and only
            // when no edit is open.
            var columnName = CenterSlipGrid.ActiveCell.Position.ColumnName;
            if ("quantity".Equals(columnName))
            {
                if (!((GcSpreadGrid)sender).ActiveCell.IsEditing)
                {
                    if (e.Key == Key.Return)
                    {
                        RegistKeyUp(CenterSlipGrid);
                    }
                }
            }
        }
        /// <summary>
        /// 明細をクリアして行を作成し直す
        /// </summary>
        /// <param name="isTemplate">true:テンプレート削除用</param>
        public void GridCrearRow(bool isTemplate = false)
        {
            #region 「明細内容をクリアしてもよいですか。」のMessageBoxを表示する
            // Only a No answer cancels, and any other result goes on to clear the rows.
            if (ShowMessage.ShowQuestionMessages(
                   MessageQuestion.Q0037,
                   null,
                   MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                return;
            }
            #endregion

            // The row count is read before clearing, so that the same number of empty rows is
            // rebuilt.
            var rowCnt = CenterSlipGrid.RowCount;
            // The handlers are detached so that clearing and inserting rows does not run the edit,
            // value-change or key logic.
            CenterSlipGrid.EditElementShowing -= EditElementShowing;
            CenterSlipGrid.CellEditEnding -= CellEditEnding;
            CenterSlipGrid.MouseRightButtonUp -= MouseRightButtonUp;
            CenterSlipGrid.KeyUp -= CenterSlipGrid_KeyUp;
            CenterSlipGrid.CellValueChanged -= CellValueChanged;
            CenterSlipGrid.CellEnter -= CellEntered;
            //明細の初期化
            if (CenterSlipGrid.RowCount > 0)
            {
                //gridを削除して、再作成する。resetpで同じ内容を出すと、内容が同じ時再表示しないため、空にする
                CenterSlipGrid.Rows.Clear();
            }
            // The grid source and Details each get their own new empty list.
            CenterSlipGrid.ItemsSource = new List<t_project_slip_details>();
            Details = new List<t_project_slip_details>();

            for (int i = 0; i < rowCnt; i++)
            {
                // Each new row is added through GridInsertRowWithTemplate(false), and CommitNew
                // below then ends the grid's pending new-row state.
                GridInsertRowWithTemplate(false);
            }

            CenterSlipGrid.Rows.CommitNew();

            
            CenterSlipGrid.EditElementShowing += EditElementShowing;
            CenterSlipGrid.CellEditEnding += CellEditEnding;
            CenterSlipGrid.MouseRightButtonUp += MouseRightButtonUp;
            // KeyUp is reattached only when IsLowMemory is false.
            if (!IsLowMemory) CenterSlipGrid.KeyUp += CenterSlipGrid_KeyUp;
            CenterSlipGrid.CellValueChanged += CellValueChanged;
            CenterSlipGrid.CellEnter += CellEntered;
            SetBorderHeight();

            //再計算
            WindowLoad();
            // Every row's subtotal is recalculated before CalcTotalAmount, so the grand total is
            // built from fresh subtotals.
            foreach (var row in CenterSlipGrid.Rows)
            {
                ReCalcSubTotalAmount(row.Index);
            }
            CalcTotalAmount();
            // The header is marked as changed unless the screen is in cost-input mode.
            if(!IsCostInput)
                SetIsChanged(Header, true);
            //画面項目更新
            RaisePropertyChanged(nameof(ProjectDetail));

        }
    }
}
