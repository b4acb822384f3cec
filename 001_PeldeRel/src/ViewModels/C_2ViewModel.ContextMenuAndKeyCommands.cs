/*
 * Handles the detail grid's context-menu and key-up actions for a slip editor. These actions paste
 * tab-separated clipboard text into cells, insert, delete, clear and check rows, and open the
 * price matrix, scale calculation and reference windows. Each command is a lazily built
 * RelayCommand that receives selected row indexes (or a row, grid or cell parameter) and works
 * directly on CenterSlipGrid and its bound items, using _columnPosition or ColumnPosition to turn
 * column names into indexes. Row deletion and checking go through the IsChecked flag on the bound
 * t_project_slip_details items. Dialog results come back through each dialog view model's
 * ReturnModel, where code 0 writes back and other codes leave the grid untouched; GetLengths
 * fetches in the background without waiting, while OpenMatrixDialog blocks for up to twenty
 * seconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GrapeCity.Windows.SpreadGrid;
using Infragistics.Controls.Editors;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet.Messaging;
using Livet.Messaging.IO;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// Removes trailing percent signs from copied text when the column index is one of the five
        /// columns checked below; text from any other column comes back unchanged, and a name
        /// absent from _columnPosition never matches. Full-width signs are trimmed before
        /// half-width ones, so "12%％" becomes "12%" and then "12", while "12％%" ends as "12％".
        /// </summary>
        private string copyStringAdjustment(int index, string _colString)
        {
            String returnStr = _colString;

            try
            {
                if (_columnPosition.ContainsKey("rate") && index == _columnPosition["rate"])
                {
                    returnStr = returnStr.TrimEnd('％');
                    returnStr = returnStr.TrimEnd('%');
                    return returnStr;
                }
                else if (_columnPosition.ContainsKey("line_gross_profit") && index == _columnPosition["line_gross_profit"])
                {
                    returnStr = returnStr.TrimEnd('％');
                    returnStr = returnStr.TrimEnd('%');
                    return returnStr;
                }
                else if (_columnPosition.ContainsKey("purchase_social_insurance_charge_rate") && index == _columnPosition["purchase_social_insurance_charge_rate"])
                {
                    returnStr = returnStr.TrimEnd('％');
                    returnStr = returnStr.TrimEnd('%');
                    return returnStr;
                }
                else if (_columnPosition.ContainsKey("tax_rate") && index == _columnPosition["tax_rate"])
                {
                    returnStr = returnStr.TrimEnd('％');
                    returnStr = returnStr.TrimEnd('%');
                    return returnStr;
                }
                else if (_columnPosition.ContainsKey("court_productivity_rate") && index == _columnPosition["court_productivity_rate"])
                {
                    returnStr = returnStr.TrimEnd('％');
                    returnStr = returnStr.TrimEnd('%');
                    return returnStr;
                }
            }
            catch (Exception ex)
            {
                // An exception is logged rather than thrown, and the string as trimmed so far is
                // returned.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }

            return returnStr;
        }
        /// <summary>
        /// Each command property builds its RelayCommand on first access and caches it in a backing
        /// field, so later reads of the property return that same instance.
        /// </summary>
        public ICommand OpenPasteMenuCommand
        {
            get
            {
                if (_openPastMenuCommand == null)
                {
                    _openPastMenuCommand = new RelayCommand<List<int>>
                    (
                        selectedRowIndexList =>
                        {
                            try
                            {
                                // Clipboard text is split on carriage returns and each piece loses
                                // leading and trailing line feeds, so a CRLF-terminated row like
                                // "a\tb\r\n" yields "a\tb" and the "\n" is stripped from the start
                                // of the next piece.
                                String csv = System.Windows.Forms.Clipboard.GetText();
                                List<String> csvArray = new List<String>();
                                try
                                {
                                    int count = 0;
                                    foreach (string lin in csv.Split('\r'))
                                    {
                                        count = count + 1;
                                        string line = lin.TrimStart('\n').TrimEnd('\n');

                                        // Only the final piece can be dropped, and only when it is
                                        // empty and not also the first. For example,
                                        // "a\tb\r\nc\td\r\n" splits into "a\tb", "\nc\td" and
                                        // "\n"; the last trims to empty, leaving two rows. Empty
                                        // pieces in the middle are kept and paste a single empty
                                        // value into the start column.
                                        if ((count == 1) || (count != csv.Split('\r').Count()) || !string.IsNullOrEmpty(line))
                                        {
                                            csvArray.Add(line);
                                        }
                                    }
                                }
                                catch (Exception)
                                { }

                                // Pasting starts at the top-left cell of the first selected range;
                                // with no selection it starts at row 0, column 0.
                                int rowPosition = 0;
                                int colPosition = 0;
                                foreach (CellRange range in CenterSlipGrid.SelectedRanges)
                                {
                                    rowPosition = range.Row;
                                    colPosition = range.Column;
                                    break;
                                }

                                int currentRow = rowPosition;
                                foreach (string col in csvArray)
                                {
                                    // Each clipboard line fills one grid row, its tab-separated
                                    // fields going into consecutive columns from the start column.
                                    string[] rowArray = col.Split('\t');
                                    int currentCol = colPosition;
                                    // Pasting stops at the first line whose target row lies past
                                    // the last grid row, and no rows are added; five lines pasted
                                    // at row 8 of a 10-row grid write rows 8 and 9 only.
                                    if (CenterSlipGrid.Rows.Count < (currentRow + 1))
                                    {
                                        break;
                                    }

                                    foreach (string rowStr in rowArray)
                                    {
                                        CenterSlipGrid[currentRow, currentCol].Value = rowStr;
                                        currentCol = currentCol + 1;
                                    }
                                    currentRow = currentRow + 1;

                                    // A single-line clipboard with several rows selected is also
                                    // written into every selected row at the same start column.
                                    // For example, one line "x\ty" with rows 2, 5 and 7 selected
                                    // puts x and y into each of those rows.
                                    if (csvArray.Count == 1 && selectedRowIndexList.Count() > 1)
                                    {
                                        foreach (int index in selectedRowIndexList)
                                        {
                                            currentCol = colPosition;
                                            foreach (string rowStr in rowArray)
                                            {
                                                CenterSlipGrid[index, currentCol].Value = rowStr;
                                                currentCol = currentCol + 1;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure while writing shows E0053 and logs; cells written
                                // before the failure keep their new values.
                                Helpers.ShowMessage.ShowErrorMessages(Enums.MessageError.E0053);
                                Logger.Error(ex.StackTrace + ":" + ex.Message);
                            }
                        }
                    );
                }
                return _openPastMenuCommand;
            }
        }

        public ICommand OpenInsertRowMenuCommand
        {
            get
            {
                if (_openInsertRowMenuCommand == null)
                {
                    _openInsertRowMenuCommand = new RelayCommand<List<int>>
                    (
                        selectedRowIndexList =>
                        {
                            // An empty selection does nothing.
                            if (selectedRowIndexList.Count() == 0)
                            {
                                return;
                            }

                            // The active cell moves to the lowest selected row, keeping the
                            // current column, and GridInsertRow(false) is then called once per
                            // selected row. Selecting rows 3, 4 and 9 therefore makes three calls
                            // with the active row at 3, regardless of gaps.
                            CenterSlipGrid.ActiveCellPosition = new CellPosition(selectedRowIndexList.Min(), CenterSlipGrid.ActiveColumnIndex);
                            for (int i = 0; i < selectedRowIndexList.Count(); i++)
                            {
                                this.GridInsertRow(false);
                            }
                            // SelectionChanged is called once, after all insertions.
                            SelectionChanged();
                        }
                    );
                }
                return _openInsertRowMenuCommand;
            }
        }

        public ICommand OpenDeleteRowMenuCommand
        {
            get
            {
                if (_openDeleteRowMenuCommand == null)
                {
                    _openDeleteRowMenuCommand = new RelayCommand<List<int>>
                    (
                        selectedRowIndexList =>
                        {
                            if (selectedRowIndexList.Count() == 0)
                            {
                                return;
                            }
                            // index counts positions in ItemsSource, which must be a
                            // List<t_project_slip_details> for the cast to succeed. Matching items
                            // get IsChecked set to true, and rows checked earlier stay checked.
                            int index = -1;
                            foreach (t_project_slip_details model in (List<t_project_slip_details>)CenterSlipGrid.ItemsSource)
                            {
                                index = index + 1;
                                if (selectedRowIndexList.Exists(x => x == index))
                                {
                                    model.IsChecked = true;
                                }
                            }
                            // GridDeleteRow takes no arguments, so the IsChecked marks set above
                            // are the only thing carrying the selection into it.
                            this.GridDeleteRow();
                        }
                    );
                }
                return _openDeleteRowMenuCommand;
            }
        }

        public ICommand OpenClearRowMenuCommand
        {
            get
            {
                if (_openClearRowMenuCommand == null)
                {
                    _openClearRowMenuCommand = new RelayCommand<List<int>>
                    (
                        selectedRowIndexList =>
                        {
                            // Every selected range is cleared cell by cell, setting values to null
                            // except in the protected columns listed below. A column is protected
                            // only when its name is present in ColumnPosition.
                            foreach (CellRange item in CenterSlipGrid.SelectedRanges)
                            {
                                // The protected list is rebuilt for each range, but its contents
                                // are the same every time.
                                List<int> exceptionCell = new List<int>();
                                if (ColumnPosition.ContainsKey("IsChecked"))
                                {
                                    exceptionCell.Add(ColumnPosition["IsChecked"]);
                                }
                                if (ColumnPosition.ContainsKey("heading_flag"))
                                {
                                    exceptionCell.Add(ColumnPosition["heading_flag"]);
                                }
                                if (ColumnPosition.ContainsKey("name_type"))
                                {
                                    exceptionCell.Add(ColumnPosition["name_type"]);
                                }
                                if (ColumnPosition.ContainsKey("tax_rate"))
                                {
                                    exceptionCell.Add(ColumnPosition["tax_rate"]);
                                }
                                if (ColumnPosition.ContainsKey("display_flag"))
                                {
                                    exceptionCell.Add(ColumnPosition["display_flag"]);
                                }
                                if (ColumnPosition.ContainsKey("order_time"))
                                {
                                    exceptionCell.Add(ColumnPosition["order_time"]);
                                }
                                if (ColumnPosition.ContainsKey("order_login_user_name"))
                                {
                                    exceptionCell.Add(ColumnPosition["order_login_user_name"]);
                                }
                                // The bounds are exclusive: a range with Row 2 and RowCount 3
                                // covers rows 2, 3 and 4, and columns work the same way.
                                int row_max = item.Row + item.RowCount;
                                int column_Max = item.Column + item.ColumnCount;
                                for (int i = item.Row; i < row_max; i++)
                                {
                                    for (int j = item.Column; j < column_Max; j++)
                                    {
                                        if (!exceptionCell.Contains(j))
                                        {
                                            CenterSlipGrid[i, j].Value = null;
                                        }
                                    }
                                }
                            }
                        }
                    );
                }
                return _openClearRowMenuCommand;
            }
        }

        public ICommand OpenSelectedMenuCommand
        {
            get
            {
                if (_openSelectedMenuCommand == null)
                {
                    _openSelectedMenuCommand = new RelayCommand<List<int>>
                    (
                        selectedRowIndexList =>
                        {
                            // Marks the bound items at the selected indexes as checked and leaves
                            // every other item's IsChecked as it was.
                            int index = -1;
                            foreach (t_project_slip_details model in (List<t_project_slip_details>)CenterSlipGrid.ItemsSource)
                            {
                                index = index + 1;
                                if (selectedRowIndexList.Exists(x => x == index))
                                {
                                    model.IsChecked = true;
                                }
                            }
                        }
                    );
                }
                return _openSelectedMenuCommand;
            }
        }

        public ICommand OpenMatrixMenuCommand
        {
            get
            {
                if (_openMatrixMenuCommand == null)
                {
                    _openMatrixMenuCommand = new RelayCommand<Row>
                    (
                        row =>
                        {
                            // The price matrix dialog opens only when price_matrix_flag equals 1;
                            // otherwise the command does nothing.
                            if (SystemSetting.price_matrix_flag == 1)
                            {
                                OpenMatrixDialog(row);
                            }
                        }
                    );
                }
                return _openMatrixMenuCommand;
            }
        }

        /// <summary>
        /// Opens the scale calculation dialog for the active row and, on OK, writes back the unit,
        /// the packed calculation setting and the quantity.
        /// </summary>
        private void OpenScaleCalculationSetting()
        {
            var row = CenterSlipGrid.ActiveRow;
            int rowIndex = CenterSlipGrid.ActiveRowIndex;

            ScaleCalculationSetting scaleCalculationSetting = new ScaleCalculationSetting()
            {
                ScaleDimensionList = new List<ScaleDimension>()
            };

            //会場名、計算場所
            if (_columnPosition.ContainsKey("event_place"))
            {
                scaleCalculationSetting.EventPlace = row.Cells[_columnPosition["event_place"]].Value?.ToString();
            }
            if (_columnPosition.ContainsKey("place"))
            {
                scaleCalculationSetting.Place = row.Cells[_columnPosition["place"]].Value?.ToString();
            }

            //種別
            int? varietyType = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[rowIndex].variety_type;

            // The variety type comes from the bound item at the active row index. Only when that
            // is null is it looked up from the row's m_variety_id through getVarietyType, and a
            // missing variety id shows E0129 and stops.
            if (varietyType == null)
            {
                var varietyId = (int?)row.Cells[_columnPosition["m_variety_id"]].Value ?? null;

                if (varietyId == null)
                {
                    Helpers.ShowMessage.ShowErrorMessages(Enums.MessageError.E0129);
                    return;
                }
                varietyType = this.getVarietyType(varietyId);
            }

            // Types 1 and 3 both use ClothA, with 3 adding the cushion-floor flag, and 5 and 6
            // both use Tile, with 6 adding the tile-carpet flag. Type 2 is ClothB, 4 Baseboard and
            // 7 Carpet. Any other value, null included, shows E0129 and no dialog opens.
            switch (varietyType)
            {
                case 1:
                    scaleCalculationSetting.VarietyType = ScaleCalculationSetting.VarietyTypes.ClothA;
                    break;

                case 3:
                    scaleCalculationSetting.VarietyType = ScaleCalculationSetting.VarietyTypes.ClothA;
                    scaleCalculationSetting.IsCushionFloor = true;
                    break;

                case 2:
                    scaleCalculationSetting.VarietyType = ScaleCalculationSetting.VarietyTypes.ClothB;
                    break;

                case 4:
                    scaleCalculationSetting.VarietyType = ScaleCalculationSetting.VarietyTypes.Baseboard;
                    break;

                case 7:
                    scaleCalculationSetting.VarietyType = ScaleCalculationSetting.VarietyTypes.Carpet;
                    break;

                case 5:
                    scaleCalculationSetting.VarietyType = ScaleCalculationSetting.VarietyTypes.Tile;
                    break;

                case 6:
                    scaleCalculationSetting.VarietyType = ScaleCalculationSetting.VarietyTypes.Tile;
                    scaleCalculationSetting.IsTileCarpet = true;
                    break;

                default:
                    Helpers.ShowMessage.ShowErrorMessages(Enums.MessageError.E0129);
                    return;
            }

            //種別コード、種別名
            scaleCalculationSetting.VarietyCode = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[rowIndex].variety_cd;
            // The variety code comes from the bound item, while names and the product code come
            // from cells and fall back to empty strings when a cell is empty.
            scaleCalculationSetting.VarietyName = (string)row.Cells[_columnPosition["m_variety_name"]].Value ?? string.Empty;

            //商品コード、商品名
            scaleCalculationSetting.ProductCd = (string)row.Cells[_columnPosition["product_cd"]].Value ?? string.Empty;
            scaleCalculationSetting.ProductName = (string)row.Cells[_columnPosition["product_name"]].Value ?? string.Empty;

            // 計算式設定＋寸法一覧設定を取得後、設定モデルにセット
            var calculationSetting = string.Empty;
            var scaleDimensionList = string.Empty;
            var scaleResult = string.Empty;
            // The stored calculation_setting packs up to three '$'-separated parts: the formula
            // setting, the dimension list and the result. "A$B$C$D" yields A, B and C and ignores
            // D; "A$B" leaves the result empty; without the column all three stay empty.
            if (_columnPosition.ContainsKey("calculation_setting"))
            {
                calculationSetting = (string)row.Cells[_columnPosition["calculation_setting"]].Value ?? string.Empty;
                string[] temp = calculationSetting.Split('$');
                var i = 0;
                foreach (string t in temp)
                {
                    if (i == 0)
                    {
                        calculationSetting = t;
                    } else if (i == 1)
                    {
                        scaleDimensionList = t;
                    } else
                    {
                        scaleResult = t;
                        break;
                    }
                    i++;
                }
            }
            // The formula setting is passed together with mLengths, while the result part goes
            // through the one-argument overload of the same method.
            scaleCalculationSetting.SetModelScaleCalculationSetting(calculationSetting, mLengths);
            scaleCalculationSetting.SetModelScaleDimensionList(scaleDimensionList);
            scaleCalculationSetting.SetModelScaleCalculationSetting(scaleResult);

            //寸法計算設定画面の呼び出し
            using (var vm = new Z_7_1ViewModel(scaleCalculationSetting))
            {
                // The ReturnModel is read as soon as Raise returns, so the dialog's outcome must
                // be set by then. Code 0 writes back, and every other code leaves the row
                // unchanged.
                this.Messenger.Raise(new TransitionMessage(vm, "OpenScaleCommand"));

                switch (vm.ReturnModel.ReturnCode)
                {
                    //返却コード(0:OK　1:システムエラー　2:入力チェックエラー　3:楽観的排他エラー　9:キャンセル)
                    case 0:
                        var data = (ScaleCalculationSetting)vm.ReturnModel.DataClass;
                        // CellValueChanged is detached only while unit_name and
                        // calculation_setting are written, so those writes skip the handler. It is
                        // reattached before quantity is set, so that write does reach it.
                        CenterSlipGrid.CellValueChanged -= CellValueChanged;
                        //単位、計算設定のセット
                        row.Cells[_columnPosition["unit_name"]].Value = data.Unit;
                        if (_columnPosition.ContainsKey("calculation_setting"))
                        {
                            // The setting is repacked in the same '$' layout, appending the
                            // dimension list and the result only when each is non-empty; for
                            // example, setting S with list L and no result gives "S$L".
                            var settings = data.GetModelScaleCalculationSetting();
                            var list = data.GetModelScaleDimensionList();
                            if (!string.IsNullOrEmpty(list))
                            {
                                settings += "$" + list;
                            }
                            var results = data.GetModelScaleResult();
                            if (!string.IsNullOrEmpty(results))
                            {
                                settings += "$" + results;
                            }
                            row.Cells[_columnPosition["calculation_setting"]].Value = settings;
                        }
                        CenterSlipGrid.CellValueChanged += CellValueChanged;
                        //数量のセット
                        row.Cells[_columnPosition["quantity"]].Value = data.Quantity;
                        break;

                    case 9:     //キャンセル
                        break;

                    default:    //上記以外はすべてエラー
                        break;
                }
            }
        }

        /// <summary>
        /// Loads length master data into _m_lengths in the background. The method returns at once,
        /// and the continuation clears IsBusy when the request finishes.
        /// </summary>
        public void GetLengths()
        {
            MLengthsServices mLengthsServices = new MLengthsServices();
            IsBusy = true;
            ApiResultModel getTask = new ApiResultModel();
            // The async lambda stores its response in getTask, which the continuation reads only
            // after WhenAll has completed.
            var task = System.Threading.Tasks.Task.Run
            (
                async () =>
                {
                    getTask = await mLengthsServices.GetLengthsAsync();
                }
            );

            // The continuation runs off the UI thread, so each message box goes through
            // CurrentDispatcher. A fault shows E0070; a status of 500 or more (such as 503) or of
            // 400 to 499 (such as 404) logs the code and shows E0033 with details; anything lower
            // counts as success.
            var multiTask = System.Threading.Tasks.Task.WhenAll(task).ContinueWith
            (
                resultTask =>
                {
                    if (resultTask.IsCompleted == true)
                    {
                        if (resultTask.IsFaulted == true)
                        {
                            CurrentDispatcher.Invoke
                            (
                                () =>
                                {
                                    Helpers.ShowMessage.ShowErrorMessages(Enums.MessageError.E0070);
                                }
                            );
                        }
                        else if (getTask.StatusCode >= 500)
                        {
                            Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + getTask.StatusCode);
                            List<string> errMsgList = new List<string>();

                            // Server errors always add the API's error message after the E0033
                            // text, with the status code and a search label inserted.
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { getTask.StatusCode.ToString() + " 検索" }));
                            errMsgList.Add(getTask.ErrorMessage);
                            CurrentDispatcher.Invoke
                            (
                                () =>
                                {
                                    ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                }
                            );
                        }
                        else if (getTask.StatusCode >= 400)
                        {
                            Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + getTask.StatusCode);
                            List<string> errMsgList = new List<string>();

                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { getTask.StatusCode.ToString() + " " }));
                            // Client errors fall back to the E0070 text when the API returned no
                            // error message.
                            if (!string.IsNullOrEmpty(getTask.ErrorMessage))
                            {
                                errMsgList.Add(getTask.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }

                            CurrentDispatcher.Invoke
                            (
                                () =>
                                {
                                    ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                }
                            );
                        }
                        else
                        {
                            // Only the first length record is kept, and _m_lengths keeps its
                            // previous value when the total count is zero or the list deserializes
                            // empty.
                            if (getTask.TotalCount > 0)
                            {
                                // APIレスポンスの詳細情報より画面情報を取得
                                var mlengthsJson = JsonConvert.DeserializeObject<List<m_lengths>>(getTask.ResponseBody);
                                if(mlengthsJson.Count() > 0)
                                {
                                    _m_lengths = mlengthsJson.FirstOrDefault();
                                }
                            }
                        }
                        // IsBusy is reset from the continuation thread whether the request
                        // succeeded or failed.
                        IsBusy = false;
                    }
                }
            );
        }
        /// <summary>
        /// Fetches the product for the row's m_product_id and, if it has a non-empty price matrix,
        /// opens the unit price matrix dialog and writes the chosen price back.
        /// </summary>
        public void OpenMatrixDialog(Row row)
        {
            ProductsServices productsServices = new ProductsServices();

            m_productsCondition productDetail = null;
            var task = System.Threading.Tasks.Task.Run
            (
                async () =>
                {
                    // The product id cell must hold an int because it is unboxed directly, and a
                    // response body of "[]" counts as no product.
                    int productId = (int)row.Cells[_columnPosition["m_product_id"]].Value;
                    var getTask = await productsServices.GetProductsDetailAsync(productId);
                    if (getTask != null && getTask.ResponseBody != null)
                    {
                        if (!"[]".Equals(getTask.ResponseBody))
                        {
                            productDetail = JsonConvert.DeserializeObject<m_productsCondition>(getTask.ResponseBody);
                        }
                    }
                }
            );
            try
            {
                // The calling thread blocks for at most 20000 ms (20 seconds). A timeout returns
                // without an exception, and if productDetail has not been set by then the method
                // returns silently.
                System.Threading.Tasks.Task.WaitAll(new System.Threading.Tasks.Task[] { task }, 20000);
            }
            catch (AggregateException ex)
            {
                // A fault inside the fetch surfaces here as an AggregateException, is logged, and
                // then also ends in the silent return below.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }

            if (productDetail == null)
            {
                return;
            }

            // A product without a price matrix shows E0128 instead of opening the dialog.
            if (productDetail.m_product_price_matrix == null || productDetail.m_product_price_matrix.IsEmpty())
            {
                Helpers.ShowMessage.ShowErrorMessages(Enums.MessageError.E0128);
                return;
            }

            using (var vm = new Z_7_8ViewModel(productDetail))
            {
                // The dialog opens only when its view model reports successful initialisation;
                // otherwise nothing happens.
                if (vm.IsInitialize)
                {
                    IsBusy = true;
                    //単価マトリクス画面呼出し
                    this.Messenger.Raise(new TransitionMessage(vm, "UnitPriceMatrixCommand"));
                    CommonPageDataCollection unitPriceMatrixReturnModel = vm.ReturnModel;
                    IsBusy = false;
                    switch (unitPriceMatrixReturnModel.ReturnCode)
                    {
                        //返却コード(0:OK　1:システムエラー　2:入力チェックエラー　3:楽観的排他エラー　9:キャンセル)
                        case 0:
                            // On OK, a missing or empty result writes null into the price cell;
                            // any other result is converted to decimal. Amounts are then
                            // recalculated for the grid's active row index.
                            decimal? price = null;
                            if (vm.ReturnModel.DataClass != null && !string.IsNullOrEmpty(vm.ReturnModel.DataClass.ToString()))
                            {
                                price = Convert.ToDecimal(vm.ReturnModel.DataClass);
                            }
                            row.Cells[ColumnPosition["price"]].Value = price;
                            this.CalcDetailAmount(CenterSlipGrid.ActiveRowIndex);
                            break;
                        default:    //キャンセル、エラー時
                            break;
                    }
                }
            }
        }

        public ICommand KeyUpCommand
        {
            get
            {
                if (_keyUpCommand == null)
                {
                    _keyUpCommand = new RelayCommand<object>(RegistKeyUp);
                }
                return _keyUpCommand;
            }
        }

        public void RegistKeyUp(object obj)
        {
            // The handler replaces CenterSlipGrid with the grid passed in, then ignores the key
            // while the active cell is being edited. The active column's name must be a key in
            // _columnPosition.
            CenterSlipGrid = (GcSpreadGrid)obj;
            var columnName = CenterSlipGrid.ActiveCell.Position.ColumnName;
            int currentRow = CenterSlipGrid.ActiveCell.Position.Row;
            if (CenterSlipGrid[currentRow, _columnPosition[columnName]].IsEditing)
            {
                return;
            }
            var cellName_Type = CenterSlipGrid[currentRow, _columnPosition["name_type"]];
            // A blank or non-numeric name_type counts as 0, so such rows take the non-heading
            // path.
            int name_Type = 0;
            if ((cellName_Type?.Value != null))
            {
                int.TryParse(cellName_Type.Value.ToString(), out name_Type);
            }
            // Types 7 to 11 are heading rows: their product, place, name, maker and standard
            // columns open headline names, and unit_name opens system names. Other rows open
            // products for product code, name, maker code and standard; system names for
            // maker_name and unit_name; and varieties for m_variety_name. Any other column does
            // nothing.
            switch (name_Type)
            {
                case 7:     //見出し
                case 8:
                case 9:
                case 10:
                case 11:
                    switch (columnName)
                    {
                        case "product_cd":
                        case "event_place":
                        case "product_name":
                        case "maker_cd":
                        case "standard":
                        case "maker_name":
                            OpenRefHeadlineNamesWindow(CenterSlipGrid);
                            break;

                        case "unit_name":
                            OpenRefSystemNamesWindow(CenterSlipGrid);
                            break;
                    }

                    break;

                default:   //見出し以外
                    switch (columnName)
                    {
                        case "product_cd":
                        case "product_name":
                        case "maker_cd":
                        case "standard":
                            OpenRefProductsWindow(CenterSlipGrid);
                            break;

                        case "maker_name":
                            OpenRefSystemNamesWindow(CenterSlipGrid);
                            break;

                        case "m_variety_name":
                            OpenRefVarietyWindow(CenterSlipGrid);
                            break;

                        case "unit_name":
                            OpenRefSystemNamesWindow(CenterSlipGrid);
                            break;

                        case "quantity":
                            // From the quantity column, the scale dialog opens only when
                            // width_function_flag equals 1 and IsCostInput is false.
                            if (SystemSetting.width_function_flag == 1 && IsCostInput == false)
                            {
                                OpenScaleCalculationSetting();
                            }
                            break;
                    }
                    break;
            }
        }

        public ICommand OpenRefProductsCommand
        {
            get
            {
                if (_openRefProductsCommand == null)
                {
                    _openRefProductsCommand = new RelayCommand<object>(OpenRefProducts);
                }
                return _openRefProductsCommand;
            }
        }

        /// <summary>
        /// Handles a reference-button click: the clicked row becomes active at product_cd, then
        /// name_type decides which window, if any, opens.
        /// </summary>
        private void OpenRefProducts(object obj)
        {
            //参照ボタンをクリックした行にフォーカスを変更
            int currentRow = ((CellCommandParameter)obj).CellPosition.Row;
            CenterSlipGrid.ActiveCellPosition = new CellPosition(currentRow, "product_cd");

            var cellName_Type = CenterSlipGrid[currentRow, _columnPosition["name_type"]];
            // Unlike the key-up path, a blank or non-numeric name_type opens nothing here. Types 1
            // to 6 and 12 to 15 also open nothing, and 7 to 11 open headline names. Any other
            // number, such as 0 or 16, opens the products window with the button's custom
            // parameter.
            if ((cellName_Type?.Value != null))
            {
                if (int.TryParse(cellName_Type.Value.ToString(), out var name_Type))
                {
                    switch (name_Type)
                    {
                        case 1:     //商品
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                        case 12:
                        case 13:
                        case 14:
                        case 15:
                            break;

                        case 7:     //見出し
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                            OpenRefHeadlineNamesWindow(CenterSlipGrid);
                            break;

                        default:
                            OpenRefProductsWindow(((CellCommandParameter)obj).CustomCommandParameter);
                            break;
                    }
                }
            }
        }
    }
}
