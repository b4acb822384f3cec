/*
 * Handles the cell events of the detail grid `CenterSlipGrid`, where each row is bound to a
 * `t_project_slip_details` item in the grid's `ItemsSource` list. Row colours come from the
 * `name_type` cell: heading types get heading brushes, and the other rows alternate an even and an
 * odd brush. When focus leaves the configured end column, focus moves to the next row and a row is
 * added if needed. When a text cell gets focus, its cell type is replaced to control IME input.
 * When a value changes, dependent fields are recomputed: product and supplier data, unit price
 * from the reference price and rate, amount, tax and gross profit, then every row subtotal and the
 * grand total. All handlers find columns through `_columnPosition`. The handlers that write back
 * into the grid detach themselves from the grid event first, so their own writes do not re-enter
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Drawing.Imaging;
using System.Threading.Tasks;

using Livet;
using Livet.Messaging;
using Livet.Commands;
using PeldeRel.Models;
using PeldeRel.Service;
using Newtonsoft.Json;
using PeldeRel.Enums;
using NLog;
using PeldeRel.Tools;
using System.IO.Compression;
using GrapeCity.Windows.SpreadGrid;
using System.Data;
using Convert = System.Convert;
using System.Windows.Resources;
using System.Runtime.ExceptionServices;
using PeldeRel.Views;
using System.Security.Policy;
using System.Web.Security;
using System.Windows.Controls;
using static PeldeRel.Tools.SlipTool;

namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {
        #region Private Method
        /// <summary>
        /// Repaints every row of the grid. Each row's background and text brush are chosen from its
        /// `name_type` value and applied to all of its cells. Heading types 7 to 11 get fixed
        /// heading brushes whatever the row index. The types listed as totals keep the even/odd
        /// striping but use `_totalFontColor` for text. All other rows, including those with no
        /// `name_type`, are striped with black text.
        /// </summary>
        private void setBackgroundColor()
        {
            // These starting values only matter as defaults, because every branch below assigns
            // both brushes again for each row.
            SolidColorBrush brush = _listEvenBackgroundBrush;
            SolidColorBrush brushTextColor = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#000000")));

            for (var i = 0; i < CenterSlipGrid.RowCount; i++)
            {
                // The cast accepts only a boxed int or null, so the `name_type` column has to hold
                // integer values. A null value takes the plain striped branch below.
                int? nameType = (int?)CenterSlipGrid[i, _columnPosition["name_type"]].Value;
                if (nameType != null)
                {
                    switch (nameType)
                    {
                        // Types 7 and 8 share one heading brush. Types 9, 10 and 11 each get their
                        // own hierarchy brush.
                        case 7: //■大見出し
                        case 8: //■中見出し
                            brush = _headingBackgroundBrush;
                            brushTextColor = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#000000")));
                            break;
                        case 9: //■小見出し
                            brush = _headingHierarchyBackgroundBrush1;
                            brushTextColor = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#000000")));
                            break;
                        case 10: //■単階層１
                            brush = _headingHierarchyBackgroundBrush2;
                            brushTextColor = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#000000")));
                            break;
                        case 11: //■単階層2
                            brush = _headingHierarchyBackgroundBrush3;
                            brushTextColor = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#000000")));
                            break;
                        // These types keep the row striping, so they stay inside the zebra
                        // pattern, but they are told apart by `_totalFontColor`.
                        case 1: //■小計１
                        case 2: //■小計２
                        case 4: //■集計
                        case 12: //■交通費１
                        case 13: //■交通費２
                        case 14: //■交通費３
                        case 15: //■役務費
                            brush = _listEvenBackgroundBrush;
                            // Striping depends only on the row index: row 0 gets the even brush,
                            // row 1 the odd brush, row 2 the even brush again, and so on.
                            if (i % 2 == 1)
                            {
                                brush = _listOddBackgroundBrush;
                            }
                            brushTextColor = _totalFontColor;
                            break;
                        default:
                            brush = _listEvenBackgroundBrush;
                            if (i % 2 == 1)
                            {
                                brush = _listOddBackgroundBrush;
                            }

                            brushTextColor = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#000000")));
                            break;
                    }
                }
                else
                {
                    // A row whose `name_type` is null is painted the same as the default case.
                    brush = _listEvenBackgroundBrush;
                    if (i % 2 == 1)
                    {
                        brush = _listOddBackgroundBrush;
                    }

                    brushTextColor = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#000000")));
                }

                // Every column of the row gets the same pair of brushes, so no per-cell colour set
                // earlier survives a repaint.
                for (var j = 0; j < CenterSlipGrid.ColumnCount; j++)
                {
                    CenterSlipGrid[i, j].Background = brush;
                    CenterSlipGrid[i, j].Foreground = brushTextColor;
                }
            }
        }

        /// <summary>
        /// Highlights one row as the active row. A negative index means there is no active row, and
        /// nothing is painted. The highlight brush starts from the row's parity and is replaced by
        /// an active heading brush for types 7 to 11. The cell that is itself active keeps the
        /// plain list brush of the row's parity, so it stands out from the rest of the highlighted
        /// row.
        /// </summary>
        private void setActiveBackgroundColor(int ActiveRowIndex)
        {
            if (ActiveRowIndex < 0)
            {
                return;
            }
            int rowIndex = ActiveRowIndex;
            SolidColorBrush brush = _activeEvenBackgroundBrush;
            SolidColorBrush listBrush = _listEvenBackgroundBrush;
            // Example: row 5 is odd, so it uses the active odd brush, and its active cell uses the
            // odd list brush.
            if (rowIndex % 2 == 1)
            {
                brush = _activeOddnBackgroundBrush;
                listBrush = _listOddBackgroundBrush;
            }

            // As in `setBackgroundColor`, the value has to be a boxed int or null. Types not
            // listed below, such as the total types, keep the parity-based highlight.
            int? nameType = (int?)CenterSlipGrid[rowIndex, _columnPosition["name_type"]].Value;
            if (nameType != null)
            {
                switch (nameType)
                {
                    case 7: //■大見出し
                    case 8: //■中見出し
                        brush = _activeHeadingBackgroundBrush;
                        break;
                    case 9: //■小見出し
                        brush = _activeHeadingHierarchyBackgroundBrush1;
                        break;
                    case 10: //■単階層１
                        brush = _activeHeadingHierarchyBackgroundBrush2;
                        break;
                    case 11: //■単階層2
                        brush = _activeHeadingHierarchyBackgroundBrush3;
                        break;
                }
            }


            // Only cells whose `IsActive` flag is set get the list brush. Every other cell of the
            // row gets the highlight brush, so a heading row's active cell shows the striped list
            // colour and not a heading colour.
            for (var j = 0; j < CenterSlipGrid.ColumnCount; j++)
            {
                if (CenterSlipGrid[rowIndex, j].IsActive)
                {
                    CenterSlipGrid[rowIndex, j].Background = listBrush;
                }
                else
                {
                    CenterSlipGrid[rowIndex, j].Background = brush;
                }
            }

        }

        /// <summary>
        /// セルがフォーカスを失った場合のイベント(明細グリッド)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void CellLeave(object sender, SpreadCellLeaveEventArgs e)
        {
            //キャスト
            GcSpreadGrid mcsActiveSheet = (GcSpreadGrid)sender;
            //アクティブセルが設定されている場合
            if (mcsActiveSheet.ActiveCell != null)
            {
                // Focus only jumps when both `_startColName` and `_endColName` are set and found
                // in `_columnPosition`, and the cell being left is in the end column. Leaving any
                // other column does nothing here.
                if (!string.IsNullOrEmpty(_endColName) && !string.IsNullOrEmpty(_startColName))
                {
                    //単価単位が変更された行の場合
                    if (_columnPosition.ContainsKey(_endColName) && _columnPosition.ContainsKey(_startColName) && e.Column == _columnPosition[_endColName])
                    {
                        // `CellEnter` and `CellLeave` are detached because inserting a row and
                        // moving `ActiveCellPosition` raise those events again. Without this, this
                        // handler and `CellEntered` would run on top of the move. The check below
                        // treats `e.Row` as the last row when `Rows.Count - (e.Row + 1)` is zero
                        // or less. For example, with 5 rows, leaving row 4 gives 0, so a row is
                        // inserted before focus moves to row 5. Focus lands one column to the left
                        // of the start column, so with a start column at index 3 the new active
                        // cell is at index 2.
                        try
                        {
                            //処理が衝突しないように明細グリッドの各イベントを削除しておく
                            CenterSlipGrid.CellEnter -= new EventHandler<SpreadCellEnterEventArgs>(CellEntered);
                            CenterSlipGrid.CellLeave -= new EventHandler<SpreadCellLeaveEventArgs>(CellLeave);

                            //最終行の場合
                            if ((CenterSlipGrid.Rows.Count - (e.Row + 1)) <= 0)
                            {
                                //明細行追加
                                GridInsertRow(true);
                            }

                            //次の行の開始列の一つ前をアクティブにする
                            CenterSlipGrid.ActiveCellPosition = new CellPosition(e.Row + 1, (_columnPosition[_startColName] - 1));
                        }
                        catch (Exception ex)
                        {
                            // An exception during the move or insert is logged and not rethrown,
                            // so the user's leave action is not interrupted.
                            Logger.Error(ex.StackTrace + ":" + ex.Message);
                        }
                        finally
                        {
                            //処理が衝突しないように明細グリッドの各イベントをもとに戻す
                            CenterSlipGrid.CellEnter += new EventHandler<SpreadCellEnterEventArgs>(CellEntered);
                            // Reattaching in `finally` keeps navigation live even after a failed
                            // insert. Without it the grid would stop reacting to later enters and
                            // leaves.
                            CenterSlipGrid.CellLeave += new EventHandler<SpreadCellLeaveEventArgs>(CellLeave);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// セルがフォーカスを得た場合のイベント(明細グリッド)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CellEntered(object sender, SpreadCellEnterEventArgs e)
        {
            // The sender is expected to be the grid raising the event. The handler uses the sender
            // only to read the active cell, and writes through `CenterSlipGrid`.
            GcSpreadGrid mcsActiveSheet = (GcSpreadGrid)sender;

            // Without an active cell there is no position to retype, so the handler does nothing.
            if (mcsActiveSheet.ActiveCell != null)
            {
                //アクティブセル取得
                CellPosition position = mcsActiveSheet.ActiveCell.Position;
                //テキストセルの場合
                if (CenterSlipGrid[position].InheritedCellType is TextCellType type)
                {

                    // The current cell's `MaxLength` is carried into the replacement type, so
                    // swapping the type does not change how much text the cell accepts. Each time
                    // a text cell gets focus, its own cell type is replaced. `product_cd` gets an
                    // editable type with the IME on in alphanumeric conversion mode. Every other
                    // text column gets the type that `SlipTool.GetTextCellType` builds from the
                    // same length and the flags false and true.
                    int maxLength = type.MaxLength;

                    //商品コードセルの場合、半角英数記変更可
                    if ("product_cd".Equals(position.ColumnName))
                    {
                        // The length is counted in characters, Enter is not accepted as input, and
                        // edits are pushed to the bound source on every change because of
                        // `PropertyChanged`.
                        TextCellType celT = new TextCellType
                        {
                            IsReadOnly = false,
                            MaxLength = maxLength,
                            MaxLengthUnit = GrapeCity.Windows.SpreadGrid.Editors.LengthUnit.Char,
                            TextTrimming = System.Windows.TextTrimming.CharacterEllipsis,
                            AcceptsReturn = false,
                            IsInputMethodEnabled = true,
                            ImeState = InputMethodState.On,
                            ImeConversionMode = ImeConversionModeValues.Alphanumeric,
                            ImeSentenceMode = ImeSentenceModeValues.DoNotCare,
                            UpdateSourceTrigger = SpreadUpdateSourceTrigger.PropertyChanged,
                            TextWrapping = System.Windows.TextWrapping.Wrap,
                            Multiline = true,
                        };
                        // The type is set on the single cell at the focused position, so other
                        // rows of the same column keep their existing type.
                        CenterSlipGrid[position].CellType = celT;
                    }
                    else
                    {
                        //同様のセル型を取得
                        TextCellType textCellTypeFullWidth = SlipTool.GetTextCellType(maxLength, false, true);

                        //半角で入力できないセルにする
                        CenterSlipGrid[position].CellType = textCellTypeFullWidth;
                    }
                }
            }
        }

        /// <summary>
        /// 値が変更されたときのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            //参照比例基準単価 算出用引数
            int rateBase = 100;

            //編集している列が「選択」列の場合、処理を抜ける
            string columnKey = ColumnPosition.First(x => x.Value == e.Column).Key;
            // The column key is found by searching `ColumnPosition` for the entry whose value is
            // `e.Column`. `First` throws if the column index is not in the map. Changes to the
            // `IsChecked` selection column stop here, so ticking a row never marks the details as
            // changed and never recalculates.
            if (columnKey == "IsChecked")
            {
                return;
            }

            // This flag is set before the row-type guards below, so even an edit that the guards
            // clear and abandon still marks the header's details as changed.
            Header.IsChangedDetails = true;

            //明細のデータ取得
            t_project_slip_details slipData = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[e.Row];
            // The bound list is indexed by the grid row number, so `ItemsSource` has to be a
            // `List<t_project_slip_details>` in the same order as the grid rows. When
            // `IsNameTypeDetail` returns false for the row, the listed price and product columns
            // do not accept input.
            if (!IsNameTypeDetail(e.Row))
            {
                // For these columns, any non-empty text is wiped and the handler returns at once,
                // so no subtotal or total is recomputed for that edit.
                switch (columnKey)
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
                        {
                            // Null text and empty text are left as they are, and only text with
                            // content is replaced by `string.Empty`.
                            if (CenterSlipGrid[e.Row, _columnPosition[columnKey]].Text != null)
                            {
                                if (!string.IsNullOrEmpty(CenterSlipGrid[e.Row, _columnPosition[columnKey]].Text?.ToString()))
                                {
                                    CenterSlipGrid[e.Row, _columnPosition[columnKey]].Text = string.Empty;
                                }
                            }
                            return;
                        }
                    // The tax columns are cleared the same way unless `name_type` is 3. For 3, the
                    // `break` lets the edit fall through to the main switch and its tax
                    // recalculation. The `(int)` cast needs a non-null integer in `name_type`.
                    case "m_tax_id":
                    case "tax_rate":
                        {
                            var nameType = (CenterSlipGrid[e.Row, _columnPosition["name_type"]].Value);
                            if ((int)nameType != 3)
                            {
                                if (CenterSlipGrid[e.Row, _columnPosition[columnKey]].Text != null)
                                {
                                    if (!string.IsNullOrEmpty(CenterSlipGrid[e.Row, _columnPosition[columnKey]].Text?.ToString()))
                                    {
                                        CenterSlipGrid[e.Row, _columnPosition[columnKey]].Text = string.Empty;
                                    }
                                }
                                return;
                            }
                            break;
                        }
                }
            }

            // Each case below reacts to one column. Cases that write back into the grid detach
            // `CellValueChanged` first, so their own writes are not handled again as user edits.
            switch (columnKey)
            {
                #region 商品コード
                // The product code is resolved to product data only when three things hold: the
                // cell is still being edited, `name_type` is at most `NameTypeEnum.Normal`, and
                // `getProductsByCode` finds a product. In that case `setProducts` copies the
                // product onto the row and the row is marked Normal. `setTaxID` runs whether or
                // not a product was found.
                case "product_cd":
                    {
                        // The handler is detached for the whole lookup, so the cells that
                        // `setProducts` and `ChangeNameType` fill in do not trigger this handler
                        // again. The `finally` reattaches it even if the lookup throws.
                        try
                        {
                            //イベント削除
                            CenterSlipGrid.CellValueChanged -=
                                new EventHandler<CellValueChangedEventArgs>(CellValueChanged);

                            //選択されたセルの商品コード取得
                            string productCode = CenterSlipGrid[e.Row, _columnPosition["product_cd"]].Text;

                            //商品情報取得
                            m_products productData = getProductsByCode(productCode);

                            //選択行情報取得
                            var selectById = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[e.Row];

                            //編集中、見出しなし、商品情報が存在する場合
                            if (CenterSlipGrid[e.Row, _columnPosition["product_cd"]].IsEditing
                                && (int)NameTypeEnum.Normal >= (int)CenterSlipGrid[e.Row, _columnPosition["name_type"]].Value
                                && productData != null)
                            {
                                //商品情報⇒明細行情報へ代入
                                setProducts(selectById, productData, false);

                                //見出し区分設定
                                ChangeNameType((int)NameTypeEnum.Normal, e.Row, true);
                            }

                            // This runs for every product code edit that reaches here, including
                            // codes that match no product.
                            setTaxID(e.Row);
                        }
                        finally
                        {
                            //イベント再登録
                            CenterSlipGrid.CellValueChanged +=
                                new EventHandler<CellValueChangedEventArgs>(CellValueChanged);
                        }
                    }
                    // After the break, the shared steps after the switch still run: the cost tab
                    // id, the detail setup, and the recalculation of all subtotals and totals.
                    break;
                #endregion

                // For value-discount and heading rows (types 5 and 7 to 11), when the slip's first
                // continuous input column is `event_place`, the event place is copied into
                // `product_name` so the two fields stay the same.
                case "event_place":
                    {
                        try
                        {
                            //イベント削除
                            CenterSlipGrid.CellValueChanged -=
                                new EventHandler<CellValueChangedEventArgs>(CellValueChanged);

                            // Parsing the text form of the value accepts any numeric
                            // representation in `name_type`. A null or non-numeric value skips the
                            // copy.
                            var tagetNameType = CenterSlipGrid[e.Row, _columnPosition["name_type"]];
                            if ((tagetNameType?.Value != null) && int.TryParse(tagetNameType.Value.ToString(), out int nameType))
                            {
                                //■値引き、■見出し、■単階層１、■単階層２
                                if (nameType == 5 || (nameType >= 7 && nameType <= 11))
                                {
                                    //継続入力項目Ⅰがイベント開催場所の場合
                                    if (_projectDetail.m_slip_item_pattern.column_name_1 == "event_place")
                                    {
                                        // The copy goes to the bound model object, not the grid
                                        // cell, while the handler is detached.
                                        t_project_slip_details cec = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[e.Row];
                                        cec.product_name = cec.event_place;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            //イベント再登録
                            CenterSlipGrid.CellValueChanged +=
                                new EventHandler<CellValueChangedEventArgs>(CellValueChanged);
                        }
                    }

                    break;

                // This mirrors the `event_place` case: for types 5 and 7 to 11, when the first
                // continuous input column is `product_name`, the product name is copied into
                // `event_place`.
                case "product_name":
                    {
                        try
                        {
                            //イベント削除
                            CenterSlipGrid.CellValueChanged -=
                                new EventHandler<CellValueChangedEventArgs>(CellValueChanged);

                            var tagetNameType = CenterSlipGrid[e.Row, _columnPosition["name_type"]];
                            if ((tagetNameType?.Value != null) && int.TryParse(tagetNameType.Value.ToString(), out int nameType))
                            {
                                //■値引き、■見出し、■単階層１、■単階層２
                                if (nameType == 5 || (nameType >= 7 && nameType <= 11))
                                {
                                    //継続入力項目Ⅰが商品名の場合
                                    if (_projectDetail.m_slip_item_pattern.column_name_1 == "product_name")
                                    {
                                        t_project_slip_details cec = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[e.Row];
                                        // The target is the model object, so the grid shows the
                                        // copied value through its binding.
                                        cec.event_place = cec.product_name;
                                    }
                                }
                            }
                            // Unlike `event_place`, a product name change also refreshes the row's
                            // tax id, and it does so for every row type.
                            setTaxID(e.Row);
                        }
                        finally
                        {
                            //イベント再登録
                            CenterSlipGrid.CellValueChanged +=
                                new EventHandler<CellValueChangedEventArgs>(CellValueChanged);
                        }
                    }
                    break;

                #region 仕入先コード
                // A supplier code edit fills in the supplier id, code and name. It then looks up a
                // standard unit price for the row's product, variety and supplier, and from that
                // recomputes amount and tax.
                case "purchase_supplier_cd":
                    {
                        // The handler stays detached throughout, because the supplier, price,
                        // amount and tax fields below are written while the row is being
                        // recalculated. A null `name_type` is treated as `NameTypeEnum.Normal`.
                        // Rows above Normal keep their supplier fields unless the code is blank.
                        try
                        {
                            //イベント削除
                            CenterSlipGrid.CellValueChanged -=
                                new EventHandler<CellValueChangedEventArgs>(CellValueChanged);

                            //選択されたセルの仕入先コード取得
                            string purchase_supplier_cd = CenterSlipGrid[e.Row, _columnPosition["purchase_supplier_cd"]].Text;

                            //仕入先情報取得
                            m_suppliers supplierData = getSupplierByCode(purchase_supplier_cd);

                            //選択行情報取得
                            var selectById = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[e.Row];

                            //見出しなしの場合
                            if ((int)NameTypeEnum.Normal >= ((int?)CenterSlipGrid[e.Row, _columnPosition["name_type"]].Value ?? (int)NameTypeEnum.Normal))
                            {
                                //仕入先情報が存在する場合
                                if (supplierData != null)
                                {
                                    //仕入先情報⇒明細行情報へ代入
                                    selectById.purchase_supplier_id = supplierData?.id; ;
                                    // The supplier's code and name overwrite whatever was typed or
                                    // stored before, and then the row is marked Normal.
                                    selectById.purchase_supplier_cd = supplierData?.supplier_cd;
                                    selectById.purchase_supplier_name = supplierData?.supplier_name;
                                    //見出し区分設定
                                    ChangeNameType((int)NameTypeEnum.Normal, e.Row, true);
                                }
                                else
                                {
                                    //明細行情報に仕入先情報を代入する
                                    selectById.purchase_supplier_cd = null;
                                    // Clearing the local code here makes the blank-code block
                                    // below also clear the supplier id and name. An unknown code
                                    // therefore leaves no supplier on the row.
                                    purchase_supplier_cd = null;
                                }
                            }

                            //仕入先コードに入力がなければ抜ける
                            if (string.IsNullOrWhiteSpace(purchase_supplier_cd))
                            {
                                //明細行情報に仕入先情報を代入する
                                selectById.purchase_supplier_id = null;
                                // This runs for every row type. A blank code removes the supplier
                                // whether or not the row is a heading.
                                selectById.purchase_supplier_name = null;
                            }

                            //商品IDセルの行情報取得
                            string purchase_s_product_cd = CenterSlipGrid[e.Row, ColumnPosition["m_product_id"]].Text;
                            // The product and variety ids are read as cell text and parsed. The
                            // price lookup only happens when the product id text is a valid
                            // integer.
                            string purchase_s_variety_cd = CenterSlipGrid[e.Row, ColumnPosition["m_variety_id"]].Text;
                            // `productId` stays 0 until the parse below succeeds. When the parse
                            // fails, the whole price block is skipped.
                            var productId = 0;

                            // A price is looked up only when the row has a numeric product id and
                            // a positive supplier id, which is either just set from `supplierData`
                            // or already stored on the row.
                            if (purchase_s_product_cd != null && int.TryParse(purchase_s_product_cd, out productId))
                            {
                                //仕入先IDが入力してある場合
                                if (selectById != null && selectById.purchase_supplier_id > 0)
                                {
                                    // The cast is guarded by the positive-id check above.
                                    int supplierId = (int)selectById.purchase_supplier_id;
                                    #region 仕入先設定の標準単価設定の取得
                                    int? standard_s_unit_price_determination = null;
                                    int? variety_id = null;
                                    int tempProductId = 0;
                                    // A variety id that is missing or non-numeric leaves
                                    // `variety_id` null, and the lookup then runs for the product
                                    // without a variety.
                                    if (purchase_s_variety_cd != null && int.TryParse(purchase_s_variety_cd, out tempProductId))
                                    {
                                        variety_id = tempProductId;
                                    }
                                    // 標準単価決定(0:原価優先, 1:売単価優先, 2:最新入力単価優先を配置)
                                    if (supplierData != null && supplierData?.s_unit_price_determination > 0)
                                    {
                                        // The supplier found above is used only when its setting
                                        // is greater than 0. A setting of 0 or null falls through
                                        // to fetching the supplier again by id.
                                        standard_s_unit_price_determination = supplierData?.s_unit_price_determination;
                                    }
                                    else
                                    {
                                        // The async service call runs on a pool thread through
                                        // `Task.Run`, and the UI thread waits for it. The fetched
                                        // setting is written into the captured local variable.
                                        SupplierServices dSupplierService = new SupplierServices();
                                        // 標準単価決定(0:原価優先, 1:売単価優先, 2:最新入力単価優先を配置)
                                        var runSupplierTask = Task.Run(async () =>
                                        {
                                            //仕入先情報を取得
                                            var supplierRes = await dSupplierService.GetSuppliersByIdAsync(supplierId);
                                            // A response body of `"[]"` is treated as no supplier
                                            // found, which leaves the setting null.
                                            if (supplierRes != null && supplierRes.ResponseBody != null && !"[]".Equals(supplierRes.ResponseBody))
                                            {
                                                var supplier = JsonConvert.DeserializeObject<m_suppliers>(supplierRes.ResponseBody);
                                                // 標準単価決定(0:原価優先, 1:売単価優先, 2:最新入力単価優先を配置)
                                                standard_s_unit_price_determination = supplier.s_unit_price_determination;
                                            }
                                        });
                                        // The wait is capped at 20000 ms. If the call is still
                                        // running then, the code carries on with whatever value
                                        // the variable holds at that moment, and a null value
                                        // skips the price lookup.
                                        Task.WaitAll(new Task[] { runSupplierTask }, 20000);
                                    }
                                    #endregion

                                    #region//選択した「標準単価設定」により、明細画面の明細レコードの「単価」に入力する単価を見つける

                                    // These are filled through `ref` by
                                    // `purchaseGetProductsPrice`. The row is updated only when
                                    // that call returns true.
                                    decimal? price = null;
                                    decimal? retail_price_unit_price = null;
                                    decimal? rate = null;
                                    string unit_name1 = null;
                                    //選択した商品、規格やメーカー、仕入先の「標準単価設定」により、明細行の「単価」に入力する単価を検索する
                                    if (standard_s_unit_price_determination != null &&
                                        purchaseGetProductsPrice(supplierId, (int)standard_s_unit_price_determination, productId, variety_id, ref price, ref unit_name1, ref rate, ref retail_price_unit_price))
                                    {
                                        //単位
                                        if (!string.IsNullOrEmpty(unit_name1))
                                        {
                                            // An empty unit name from the lookup keeps the row's
                                            // current unit.
                                            selectById.unit_name = unit_name1;
                                        }

                                        //単価
                                        if ((price ?? 0) != 0)
                                        {
                                            // A null or zero looked-up price leaves the existing
                                            // price in place. The same rule applies to rate and
                                            // reference unit price below.
                                            selectById.price = price;
                                        }

                                        //参照比例
                                        if ((rate ?? 0) != 0)
                                        {
                                            selectById.rate = rate;
                                        }
                                        //参照単価
                                        if ((retail_price_unit_price ?? 0) != 0)
                                        {
                                            selectById.retail_price_unit_price = retail_price_unit_price;
                                        }

                                        //「数量」と「単価」が入力してある場合
                                        if (selectById.quantity >= 0 && selectById.price >= 0)
                                        {
                                            // The block runs only when both quantity and price are
                                            // non-null and not negative, because a lifted
                                            // comparison with null is false. Example: price 1200
                                            // and quantity 3 give 3600 before rounding.
                                            decimal s_price = selectById.price ?? 0;
                                            decimal qua = selectById.quantity ?? 0;
                                            var amounVal = s_price * qua;
                                            //金額=単価×数量
                                            decimal? amountVal = amounVal;

                                            //管理画面システムの設定情報；金額計算方法１．端数処理、２．参照単価計算
                                            decimal amount = SlipTool.RoundTheAmount(amountVal, 1, (byte)(ProjectDetail?.c_fractional_processing ?? 1));
                                            // The raw product is rounded by
                                            // `SlipTool.RoundTheAmount` using the project's
                                            // `c_fractional_processing` setting, or 1 when the
                                            // project or setting is null.
                                            selectById.amount = amount;
                                            // `amount_cal` starts as the rounded amount and is
                                            // then replaced by the result of the tax calculation
                                            // below.
                                            selectById.amount_cal = amount;

                                            //消費税率が未入力の場合はセットしない
                                            if (selectById.tax_rate == null && !IsNothingInptTax() && Header?.tax_rate != null)
                                            {
                                                // The header's tax id and rate are copied to the row
                                                // only when three things hold: the row has no rate,
                                                // `IsNothingInptTax` is false, and the header has a
                                                // rate.
                                                selectById.m_tax_id = Header?.m_tax_id;
                                                selectById.tax_rate = Header?.tax_rate;
                                            }

                                            // 消費税額計算
                                            var amounTaxResult = CalcTaxAmount((selectById.amount ?? 0), (selectById.tax_rate ?? 0));
                                            // `Item2` of the tax result is stored as the tax
                                            // amount, and `Item3` replaces `amount_cal`. A missing
                                            // amount or rate is treated as 0.
                                            selectById.tax_amount = amounTaxResult.Item2;
                                            selectById.amount_cal = amounTaxResult.Item3;
                                        }
                                    }
                                    #endregion
                                }
                            }
                        }
                        finally
                        {
                            //イベント再登録
                            CenterSlipGrid.CellValueChanged +=
                                new EventHandler<CellValueChangedEventArgs>(CellValueChanged);
                        }
                    }
                    break;
                #endregion

                // The legal welfare expense is recomputed only when `IsLegalWelfareExpenseB` is
                // set. Otherwise this edit changes nothing beyond the shared steps after the
                // switch.
                case "court_productivity_rate":
                    if (!IsLegalWelfareExpenseB)
                    {
                        break;
                    }
                    CalcLegalWelfareExpensesAmount();
                    break;
                #region 単価単位
                // The price is recomputed as the reference unit price times the rate over 100. The
                // new value has to be a boxed decimal greater than 0. Null, a value whose text is
                // `"System.Object"`, or a value of 0 or less leaves the price as it is.
                case "retail_price_unit_price":
                    {
                        //単価単位が空ではないことを確認
                        if (e.NewValue == null || "System.Object".Equals(e.NewValue.ToString()) || (decimal)(e.NewValue) <= 0)
                        {
                            break;
                        }

                        //参照比例が未入力かを確認
                        var rateNun = (decimal?)CenterSlipGrid[e.Row, _columnPosition["rate"]].Value;
                        // A missing or non-positive rate also leaves the price unchanged, so both
                        // inputs have to be positive before the price is overwritten.
                        if ((rateNun ?? 0) <= 0)
                        {
                            break;
                        }

                        //単価単位
                        decimal clmVal = (decimal)(e.NewValue);

                        //単価 = 単価単位 * (参照比例 / (100))
                        var val = clmVal * (rateNun / rateBase);

                        //単価を変更する
                        var priceRes = CenterSlipGrid[e.Row, _columnPosition["price"]];
                        // Example: a reference unit price of 2000 and a rate of 75 give 2000 × (75
                        // / 100) = 1500. That result is rounded by `AmountTool.RoundTheAmount`
                        // with the project's `c_rounding_fractional` and
                        // `c_fractional_processing`, each 1 when missing. Writing `price` here is
                        // not done with the handler detached.
                        priceRes.Value = AmountTool.RoundTheAmount(val, (byte)(ProjectDetail?.c_rounding_fractional ?? 1), (byte)(ProjectDetail?.c_fractional_processing ?? 1));
                    }
                    break;
                #endregion
                #region 参照比例
                // This is the same formula as for the reference unit price, now driven by a rate
                // edit. The new rate has to be a positive decimal, and the stored reference unit
                // price has to be positive as well.
                case "rate":
                    {
                        //参照比例が空ではないことを確認
                        if (e.NewValue == null || "System.Object".Equals(e.NewValue.ToString()) || (decimal)(e.NewValue) <= 0)
                        {
                            break;
                        }

                        //単価単位が未入力かを確認
                        var utpNun = (decimal?)CenterSlipGrid[e.Row, _columnPosition["retail_price_unit_price"]].Value;
                        // A null or zero reference unit price means there is nothing to scale, so
                        // the price is left as it is.
                        if ((utpNun ?? 0) <= 0)
                        {
                            break;
                        }

                        //参照比例
                        decimal clmVal = (decimal)(e.NewValue);

                        //単価 = 単価単位 * (参照比例 / (100))
                        var val = utpNun * (clmVal / 100);//単価単位 * (参照比例/ (100)

                        //単価を変更する
                        var priceRes = CenterSlipGrid[e.Row, _columnPosition["price"]];
                        // Example: a reference unit price of 800 and a new rate of 110 give 800 ×
                        // 1.10 = 880, which is then rounded with the project's rounding settings.
                        priceRes.Value = AmountTool.RoundTheAmount(val, (byte)(ProjectDetail?.c_rounding_fractional ?? 1), (byte)(ProjectDetail?.c_fractional_processing ?? 1));
                    }
                    break;
                #endregion
                // An amount edit refreshes the tax id and then recomputes the row's gross profit
                // against the project's cost details.
                case "amount":
                    {
                        setTaxID(e.Row);

                        // The estimate, sale and invoice tabs map to 1, 2 and 5. Any other tab
                        // passes -1.
                        int? tabId = -1;
                        if (SelectedTabEnum == SlipEnum.Type.estimate)
                        {
                            tabId = 1;
                        }
                        if (SelectedTabEnum == SlipEnum.Type.sale)
                        {
                            tabId = 2;
                        }
                        if (SelectedTabEnum == SlipEnum.Type.invoice)
                        {
                            tabId = 5;
                        }

                        // The project's tax classification and tax fraction setting are passed
                        // along, so the gross profit follows the same tax rules as the project.
                        setLineGrossProfit(ProjectDetail.t_project_slip_cost_details, tabId, slipData, ProjectDetail.c_tax_classification, ProjectDetail.tax_fraction_processing);

                    }
                    break;
                #region 数量
                // When legal welfare applies, its amount is recomputed before the row amount,
                // using the new quantity.
                case "quantity":
                    if (IsLegalWelfareExpenseB)
                    {
                        CalcLegalWelfareExpensesAmount();
                    }
                    // The row amount is recomputed from the changed quantity.
                    CalcDetailAmount(e.Row);
                    break;
                #endregion

                #region 消費税率
                // The row amount is recomputed so its tax follows the new rate.
                case "tax_rate":
                    CalcDetailAmount(e.Row);
                    break;
                #endregion
                #region 単価
                // Editing a price forces the row to the Normal name type before its amount is
                // recomputed.
                case "price":
                    ChangeNameType((int)NameTypeEnum.Normal, e.Row, true);
                    CalcDetailAmount(e.Row);
                    break;
                #endregion
                #region 消費税区分
                // Choosing a tax category writes that category's rate into the row's `tax_rate`
                // cell and into the header. A null selection becomes -1 and is ignored.
                case "m_tax_id":
                    {
                        int selectedTaxId = CenterSlipGrid[e.Row, _columnPosition["m_tax_id"]].Value == null ? -1 : (int)CenterSlipGrid[e.Row, _columnPosition["m_tax_id"]].Value;
                        // The handler is detached only inside this branch, because only this
                        // branch writes to `tax_rate`. Without that, the `tax_rate` case would run
                        // for this write.
                        if (selectedTaxId > -1)
                        {
                            //消費税コンボボックスのイベント削除
                            CenterSlipGrid.CellValueChanged -= new EventHandler<CellValueChangedEventArgs>(CellValueChanged);

                            //リストの中から選択項目のIDのamount_rateを特定し名称を表示する
                            m_taxs tax = TaxList.Where(x => x.id == selectedTaxId).FirstOrDefault();
                            // An id that is not in `TaxList` leaves the rate and the header
                            // unchanged.
                            if (tax != null)
                            {
                                // The rate is converted to decimal, which is the type the rate
                                // cases read back from the cells.
                                CenterSlipGrid[e.Row, _columnPosition["tax_rate"]].Value = Convert.ToDecimal(tax.tax_rate);
                                // The header also takes the category, so the header ends up with
                                // the last positive tax id chosen on any row.
                                if (tax?.id > 0)
                                {
                                    //トランザクション情報にも反映する
                                    Header.m_tax_id = tax.id;
                                    Header.tax_rate = Convert.ToDecimal(tax.tax_rate);
                                }
                            }

                            //コンボボックスのイベント再付与
                            CenterSlipGrid.CellValueChanged += new EventHandler<CellValueChangedEventArgs>(CellValueChanged);
                        }
                        // Like every case that does not return early, this falls through to the
                        // shared steps below.
                        break;
                    }
                #endregion
                #region 社会保険料率
                // Changing the social insurance rate only marks the row Normal here. Totals are
                // still recomputed after the switch.
                case "purchase_social_insurance_charge_rate":
                    ChangeNameType((int)NameTypeEnum.Normal, e.Row, true);
                    break;
                #endregion
            }

            // タブ種別(1:見積明細、2:売上明細、3:発注明細、4:原価明細1、5:原価明細2、6:原価明細3)
            if (IsCostSelectedTab())
            {
                //tab_id のセット
                t_project_slip_details detail = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[e.Row];
                // On the cost tabs, cost1, cost2 and cost3 set `tab_id` to 1, 2 and 3, and any
                // other cost tab gets 1. This mapping differs from the one used in the amount
                // case.
                if (_selectedTabEnum == SlipEnum.Type.cost1)
                {
                    detail.tab_id = 1;
                }
                else if (_selectedTabEnum == SlipEnum.Type.cost2)
                {
                    detail.tab_id = 2;
                }
                else if (_selectedTabEnum == SlipEnum.Type.cost3)
                {
                    detail.tab_id = 3;
                }
                else
                {
                    detail.tab_id = 1;
                }
            }

            #region mod 20200103 【システム追加改修】明細項目値のセット。

            //名称、数量、単価、金額の出力設定、標準単価 (維持)
            //社会保険料率、法定福利費適用、労災保険率(民間), 労災保険率(公共), 雇用保険率，協力会の作業員割選択、係数、造成設定パターン、建築設定パターンのセット。
            if (_isSetDeatail)
            {
                // When `_isSetDeatail` is set, the row's detail fields are set for the edited
                // column by `setNameTypeDetail`.
                setNameTypeDetail(e.Row, columnKey);

                // On tabs that are not cost tabs, an existing `cost_input_key` is kept. Otherwise
                // the row gets a new 20-character value from `Membership.GeneratePassword`, with a
                // minimum of 0 non-alphanumeric characters.
                if (!IsCostSelectedTab())
                {
                    //原価画面でなければキーをin,outと共に生成する
                    slipData.cost_input_key = !string.IsNullOrEmpty(slipData.cost_input_key) ? slipData.cost_input_key : System.Web.Security.Membership.GeneratePassword(20, 0);
                }

            }
            #endregion
            // Every row's subtotal is recomputed after each change that gets this far, not only
            // the edited row, so the cost grows with the row count.
            foreach (Row row in CenterSlipGrid.Rows)
            {
                ReCalcSubTotalAmount(row.Index);
            }
            // The grand total is computed last, after every row subtotal has been recomputed.
            CalcTotalAmount();
        }

        #endregion
    }
}
