/*
 * Handles lookups started from the slip detail grid: a key press or a cell button opens a search
 * or unit-price dialog for a row, and the record the user picks is copied back into that row's
 * t_project_slip_details item. RegistKeyUp and the command handlers store the grid or move its
 * active cell first, because the window methods and the recalculation calls after them read
 * CenterSlipGrid's ActiveRowIndex and SelectedItem. Each dialog is raised through the Livet
 * Messenger, and its ReturnModel is read as soon as Raise returns. Project and variety picks write
 * to the row with CellValueChanged detached. A product pick goes through setProducts, which
 * refreshes prices, tax, names and totals.
 */
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using PeldeRel.Tools;
using PeldeRel.Views;
using Livet.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// F_2 見積・注文・原価
    /// </summary>
    public partial class F_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// 単価内訳ウインドウを開く
        /// </summary>
        public void OpenMatrixDialog(Row row)
        {
            // The product detail is fetched on a worker task so the UI thread can wait on it with
            // a time limit; productDetail is the only result the lambda hands back.
            ProductsServices productsServices = new ProductsServices();
            m_productsCondition productDetail = null;
            var task = Task.Run(async () =>
            {
                // The product id is read from the row's m_product_id cell, so a row with no
                // product gives a null value and the cast to int fails inside the task.
                int m_product_id = (int)row.Cells[_columnPosition["m_product_id"]].Value;
                ApiResultModel result = await productsServices.GetProductsDetailAsync(m_product_id);
                // An empty JSON array body is treated the same as no body, so productDetail stays
                // null and the method returns without a message.
                if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                {
                    productDetail = JsonConvert.DeserializeObject<m_productsCondition>(result.ResponseBody);
                }
            });
            // Waits at most 20000 ms (20 seconds); if the task has not finished by then,
            // productDetail is still null and the method returns quietly.
            Task.WaitAll(new Task[] { task }, 20000);
            if (productDetail == null)
            {
                return;
            }
            // A product with no price matrix has nothing to choose from, so error E0128 is shown
            // and no dialog opens.
            if (productDetail.m_product_price_matrix == null || productDetail.m_product_price_matrix.IsEmpty())
            {
                ShowMessage.ShowErrorMessages(Enums.MessageError.E0128, null, MessageBoxDefaultButton.Button1);
                return;
            }
            // The dialog view model is disposed when the block ends, after ReturnModel has been
            // read.
            using (Z_7_8ViewModel z_7_8 = new Z_7_8ViewModel(productDetail))
            {
                // If the view model fails to initialize, nothing is shown and the row is left
                // unchanged.
                if (z_7_8.IsInitialize)
                {
                    // IsBusy stays true while the modal dialog is open, and it is cleared as soon
                    // as Raise returns.
                    IsBusy = true;
                    Messenger.Raise(new TransitionMessage(z_7_8, "UnitPriceMatrixCommand"));
                    CommonPageDataCollection commonData = z_7_8.ReturnModel;
                    IsBusy = false;
                    if (commonData.ReturnCode == (int)WindowReturn.Ret.NORMAL)
                    {
                        decimal? price = null;
                        // An empty or null DataClass leaves price null, so an OK return with no
                        // value clears the Price cell instead of writing zero.
                        if (z_7_8.ReturnModel.DataClass != null && !string.IsNullOrEmpty(z_7_8.ReturnModel.DataClass.ToString()))
                        {
                            // For example, a returned value of "1250" becomes 1250m; text that is
                            // not numeric makes Convert.ToDecimal throw.
                            price = Convert.ToDecimal(z_7_8.ReturnModel.DataClass);
                        }
                        row.Cells[ColumnPosition[Constants.SlipColumn.Price]].Value = price;
                        // The amount is recalculated for the grid's active row, not for the row
                        // argument.
                        CalcDetailAmount(CenterSlipGrid.ActiveRowIndex);
                    }
                }
            }
        }
        /// <summary>
        /// KeyUpCommand
        /// </summary>
        public ICommand KeyUpCommand
        {
            get
            {
                // Created on first access and cached, so the binding always gets the same command
                // instance.
                if (_keyUpCommand == null)
                    _keyUpCommand = new RelayCommand<object>(RegistKeyUp);
                return _keyUpCommand;
            }
        }
        /// <summary>
        /// SpreadGridのKeyUp時にアクティブセルに応じた検索画面を開く
        /// </summary>
        /// <param name="obj"></param>
        public void RegistKeyUp(object obj)
        {
            // Stores the sender as CenterSlipGrid; the lookup methods below and their
            // recalculation calls read this field.
            CenterSlipGrid = (GcSpreadGrid)obj;

            var ColumnName = CenterSlipGrid.ActiveCell.Position.ColumnName;
            var rowIndex = CenterSlipGrid.ActiveCell.Position.Row;
            // Does nothing while the active cell is in edit mode, so typing into a cell never
            // opens a search window.
            if (CenterSlipGrid[rowIndex, _columnPosition[ColumnName]].IsEditing)
            {
                return;
            }
            switch (ColumnName)
            {
                // The product code, product name, maker code and standard columns all open the
                // same product search.
                case Constants.SlipColumn.ProductCd:
                case Constants.SlipColumn.ProductName:
                case Constants.SlipColumn.MakerCd:
                case Constants.SlipColumn.Standard:
                    OpenRefProductsWindow(CenterSlipGrid);
                    break;
                // The maker name and unit name columns share one window, which tells them apart by
                // the active column name.
                case Constants.SlipColumn.MakerName:
                case Constants.SlipColumn.UnitName:
                    OpenRefSystemNamesWindow(CenterSlipGrid);
                    break;
                case Constants.SlipColumn.MVarietyName:
                    OpenRefVarietyWindow(CenterSlipGrid);
                    break;
                // Key-ups on any other column do nothing.
                default:
                    break;
            }
        }

        // 案件検索
        public ICommand OpenRefProjectsCommand
        {
            get
            {
                // Lazily created and cached, like the other command properties in this class.
                if (_openRefProjectsCommand == null)
                    _openRefProjectsCommand = new RelayCommand<object>(OpenRefProjects);
                return _openRefProjectsCommand;
            }
        }

        /// <summary>
        /// 案件検索画面表示
        /// </summary>
        /// <param name="obj"></param>
        private void OpenRefProjects(object obj)
        {
            // Moves the active cell to the button's row first, because OpenRefProjectsWindow and
            // setNameTypeDetail use ActiveRowIndex to find the row.
            var rowIndex = ((CellCommandParameter)obj).CellPosition.Row;
            this.CenterSlipGrid.ActiveCellPosition = new CellPosition(rowIndex, "project_code");
            OpenRefProjectsWindow(((CellCommandParameter)obj).CustomCommandParameter);
        }

        /// <summary>
        /// 案件検索画面OPEN処理
        /// </summary>
        /// <param name="obj"></param>
        private void OpenRefProjectsWindow(object obj)
        {
            // The row comes from the grid's SelectedItem, so it depends on the grid's selection
            // following the active cell set just before.
            var row = (t_project_slip_details)((GcSpreadGrid)obj).SelectedItem;
            // The search starts from an empty project condition; the meaning of the two numeric
            // arguments is defined by Z_3_1ViewModel.
            using (Z_3_1ViewModel z_3_1 = new Z_3_1ViewModel(new t_project_basesCondition(), 0, 1))
            {
                Messenger.Raise(new TransitionMessage(z_3_1, "ProjectSearchCommand"));
                switch (z_3_1.ReturnModel.ReturnCode)
                {
                    case (int)WindowReturn.Ret.NORMAL:
                        // 親画面項目反映
                        t_project_bases project = (t_project_bases)z_3_1.ReturnModel.DataClass;
                        Header.IsChangedDetails = true;
                        // The change handler is detached while the project id and code are
                        // written, so these writes do not run the CellValueChanged logic, and it
                        // is attached again afterwards.
                        this.CenterSlipGrid.CellValueChanged -= this.CellValueChanged;
                        row.t_project_base_id = project.id;
                        row.project_code = project.project_code;
                        //明細の名称を変更する
                        this.setNameTypeDetail(this.CenterSlipGrid.ActiveRowIndex, "project_code");
                        this.CenterSlipGrid.CellValueChanged += this.CellValueChanged;
                        break;
                    default:
                        break;
                }
            }
        }

        // 商品コード、品種、品名検索
        public ICommand OpenRefProductsCommand
        {
            get
            {
                if (_openRefProductsCommand == null)
                    _openRefProductsCommand = new RelayCommand<object>(OpenRefProducts);
                return _openRefProductsCommand;
            }
        }

        /// <summary>
        /// 商品検索画面表示
        /// </summary>
        /// <param name="obj"></param>
        private void OpenRefProducts(object obj)
        {
            var rowIndex = ((CellCommandParameter)obj).CellPosition.Row;
            // Points the active cell at the product code column of the clicked row, so later code
            // that reads ActiveRowIndex works on this row.
            this.CenterSlipGrid.ActiveCellPosition = new CellPosition(rowIndex, Constants.SlipColumn.ProductCd);

            //名称区分が3:NPの場合は、戻り処理を行わない
            Cell cell = CenterSlipGrid[rowIndex, _columnPosition[Constants.SlipColumn.NameType]];
            int nameType;
            // The search opens only when the name type cell parses as an integer; an empty or
            // non-numeric cell ends the method without a window.
            if (cell?.Value != null && int.TryParse(cell.Value.ToString(), out nameType))
            {
                // Rows of the NP, NPNP or NPExp name types never get product data from the search.
                if (nameType == (int)SlipEnum.NameType.NP || nameType == (int)SlipEnum.NameType.NPNP || nameType == (int)SlipEnum.NameType.NPExp)
                {
                    return;
                }
                OpenRefProductsWindow(((CellCommandParameter)obj).CustomCommandParameter);
            }
        }

        // 商品コード、品種、品名検索
        private void OpenRefProductsWindow(object obj)
        {
            var row = (t_project_slip_details)((GcSpreadGrid)obj).SelectedItem;
            // The search is limited to stock items with effective status.
            m_productsCondition condition = new m_productsCondition
            {
                //在庫品
                purchase_flag = (byte)Constants.ProdutcPurchaseFlag.Stock,
                //有効
                status = (byte)StatusEnum.Effective
            };
            using (Z_2_3ViewModel z_2_3 = new Z_2_3ViewModel(condition, (int)Constants.ProductSortiedFlag.Active))
            {
                Messenger.Raise(new TransitionMessage(z_2_3, "ProductsSearchCommand"));
                switch (z_2_3.ReturnModel.ReturnCode)
                {
                    case (int)WindowReturn.Ret.CANCEL:
                        break;
                    case (int)WindowReturn.Ret.NORMAL:
                        // 親画面項目反映
                        m_products model = (m_products)z_2_3.ReturnModel.DataClass;
                        Header.IsChangedDetails = true;
                        // Copies the product into the row before the handler is re-registered, so
                        // the handler is attached while setProducts writes the row.
                        setProducts(row, model);
                        // The handler is removed before it is added, so it stays subscribed once.
                        this.CenterSlipGrid.CellValueChanged -= this.CellValueChanged;
                        this.CenterSlipGrid.CellValueChanged += this.CellValueChanged;
                        // Runs ChangeNameType with 0 on the active row after the product has been
                        // applied.
                        this.ChangeNameType(0, this.CenterSlipGrid.ActiveRowIndex);
                        break;
                    case (int)WindowReturn.Ret.SHIFT:
                        // A SHIFT return does not fill the row; it opens the Y_4_1_2 tab for the
                        // active row.
                        Y_4_1_2OpenNewTab(CenterSlipGrid.ActiveRowIndex);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 品目マスタの値を設定する
        /// </summary>
        /// <param name="row">設定対象行</param>
        /// <param name="model">品目マスタから取得した値</param>
        private void setProducts(t_project_slip_details row, m_products model, bool isClear = false)
        {
            // Each field uses model?. so a null model writes nulls, but product_cd and the
            // non-clear branch read model directly and need a non-null model.
            row.m_product_id = model?.id;
            // When clearing, the product code the user typed is kept, and only the other product
            // fields are replaced.
            if (!isClear)
            {
                row.product_cd = model.product_cd;
            }
            row.product_name = model?.product_name;
            row.m_variety_id = model?.m_variety_id;
            row.m_variety_name = model?.variety_name;
            row.maker_cd = model?.maker_cd;
            row.maker_name = model?.maker_name;
            //規格=型番+規格
            string standard = null;
            // Standard is made from maker_cd and standard: "AB" and "100" give "AB/100", "AB"
            // alone gives "AB", "100" alone gives "100", and neither gives null.
            if (model?.maker_cd != null)
            {
                if (model?.standard != null)
                {
                    standard = model.maker_cd + "/" + model.standard;
                }
                else
                {
                    standard = model.maker_cd;
                }
            }
            else if (model?.standard != null)
            {
                standard = model.standard;
            }

            row.standard = standard;
            row.cost_unit_price_material = model?.cost_unit_price_material;
            row.cost_unit_price_work = model?.cost_unit_price_work;
            row.cost_unit_price_other = model?.cost_unit_price_other;
            // Clearing also wipes location, quantity, price, tax, rate and project fields, and
            // resets the ids that were copied from the model just above.
            if (isClear)
            {
                row.event_place = null;
                row.place = null;
                row.m_product_id = null;
                row.m_variety_id = null;
                row.m_variety_name = null;
                row.quantity = null;
                row.unit_name = null;
                row.price = null;
                row.amount = null;
                row.remark = null;
                row.retail_price_unit_price = null;
                row.tax_classification = null;
                row.court_productivity_rate = null;
                row.rate = null;
                row.m_tax_id = null;
                row.tax_rate = null;
                row.project_code = null;
                row.t_project_base_id = null;
            }
            else
            {
                ProductsPriceModel productPrice = null;
                // A unit price is looked up only when the purchase detail has both a supplier and
                // a unit price determination; otherwise maker, unit, price, rate and retail price
                // keep their current values.
                if (PurchaseDetail.m_supplier_id.HasValue && PurchaseDetail.s_unit_price_determination.HasValue)
                {
                    productPrice = SlipTool.GetProductsPrice(SelectedTabEnum, PurchaseDetail.m_supplier_id.Value, PurchaseDetail.s_unit_price_determination.Value, model, row.m_product_id, row.m_variety_id);
                }
                if (productPrice != null)
                {
                    // The price fields are written on the dispatcher thread, which the bound grid
                    // rows are tied to.
                    CurrentDispatcher.Invoke(() =>
                    {
                        // A maker name already on the row wins over the one from the price lookup.
                        if (string.IsNullOrEmpty(row.maker_name))
                        {
                            row.maker_name = string.IsNullOrEmpty(productPrice.maker_name) ? string.Empty : productPrice.maker_name;
                        }
                        row.unit_name = string.IsNullOrEmpty(productPrice.unit_name) ? string.Empty : productPrice.unit_name;
                        // A missing price becomes 0, and only prices above 0 are rounded.
                        row.price = productPrice.price ?? 0;
                        // 0円以上の場合端数処理を行う
                        if (row.price > 0)
                        {
                            // Rounding uses the purchase detail's s_rounding_fractional and
                            // s_fractional_processing, and each falls back to 1 when it or
                            // PurchaseDetail is null.
                            row.price = AmountTool.RoundTheAmount(productPrice.price, (byte)(PurchaseDetail?.s_rounding_fractional ?? 1), (byte)(PurchaseDetail?.s_fractional_processing ?? 1));
                        }
                        row.rate = productPrice.rate ?? 0;
                        row.retail_price_unit_price = productPrice.retail_price_unit_price ?? 0;
                    });
                }

                //消費税非課税フラグにより変更
                //非課税
                if (IsTaxExempt)
                {
                    row.m_tax_id = Header.m_tax_id;
                    row.tax_rate = Header.tax_rate;
                }
                else
                {
                    //非課税、内税以外
                    if (model?.purchase_tax_rate_kubun >= 0)
                    {
                        //消費税区分が仕入れの商品の区分より以外の場合
                        if (row.m_tax_id != model?.purchase_tax_rate_kubun)
                        {
                            // Looks up the product's tax code in TaxList; if there is no match,
                            // the row keeps its current tax.
                            IEnumerable<m_taxs> tax = TaxList.Where(x => x.id == model?.purchase_tax_rate_kubun);
                            m_taxs m_tax = tax?.FirstOrDefault();
                            if (m_tax != null)
                            {
                                //行の消費税区分と税率を変更する
                                row.m_tax_id = m_tax.id;
                                row.tax_rate = Convert.ToDecimal(m_tax.tax_rate);
                            }
                        }
                    }
                    // A row that still has no tax id after this gets the header's tax id and rate.
                    if (row.m_tax_id == null)
                    {
                        row.m_tax_id = Header.m_tax_id;
                        row.tax_rate = Header.tax_rate;
                    }
                }
                //明細の名称を変更する
                this.setNameTypeDetail(row.row_number.Value - 1, Constants.SlipColumn.ProductName);
                //明細の金額を計算
                if (row.quantity >= 0 && row.price >= 0)
                {
                    // For example, price 120.5 and quantity 3 give 361.5 before rounding.
                    decimal amount = (row.price ?? 0) * (row.quantity ?? 0);

                    // 端数処理
                    amount = SlipTool.RoundTheAmount(amount, 1, (byte)(PurchaseDetail?.s_fractional_processing ?? 1));
                    row.amount = amount;
                    row.amount_cal = amount;
                }
            }
            // Totals are recalculated in both branches, so clearing a row also updates the slip
            // total.
            CalcTotalAmount();
        }

        /// <summary>
        /// 登録・発注
        /// </summary>
        /// <param name="rowIndex"></param>
        private void Y_4_1_2OpenNewTab(int rowIndex)
        {
            // パラメータ取得
            Type t = Type.GetType("PeldeRel.ViewModels.Y_4_1_2ViewModel");
            Type tWindow = Type.GetType("PeldeRel.Views.Y_4_1_2Window");
            // The constructor is chosen from these four arguments: slip type, null, this window's
            // name, and the grid row index.
            object[] param = { (int)SlipEnum.Type.SLIP, null, MyWindowName, rowIndex };

            // 画面遷移
            Y_4_1_2Window Y_4_1_2Window = (Y_4_1_2Window)Activator.CreateInstance(tWindow);
            dynamic Y_4_1_2ViewModel = Activator.CreateInstance(t, BindingFlags.CreateInstance, null, param, null);
            Y_4_1_2Window.DataContext = Y_4_1_2ViewModel;

            // The new window opens as a tab under the key "Y_4_1_2".
            OpenTabWithParam("Y_4_1_2", Y_4_1_2Window);
        }

        // メーカー・単位選択
        public ICommand OpenRefSystemNamesCommand
        {
            get
            {
                if (_openRefSystemNamesCommand == null)
                    _openRefSystemNamesCommand = new RelayCommand<object>(OpenRefSystemNames);
                return _openRefSystemNamesCommand;
            }
        }

        /// <summary>
        /// メーカー検索・単位検索画面表示
        /// </summary>
        /// <param name="obj"></param>
        private void OpenRefSystemNames(object obj)
        {
            // Passes on only the custom parameter, which must be the grid; the active cell is not
            // moved here.
            OpenRefSystemNamesWindow(((CellCommandParameter)obj).CustomCommandParameter);
        }

        /// <summary>
        /// メーカー検索・単位検索画面OPEN処理
        /// </summary>
        /// <param name="obj"></param>
        private void OpenRefSystemNamesWindow(object obj)
        {
            var row = (t_project_slip_details)((GcSpreadGrid)obj).SelectedItem;
            // The active column name picks maker or unit mode; a "btn_" prefix on button columns
            // is stripped so the button and the text cell behave alike.
            var selectName = ((GcSpreadGrid)obj).ActiveCellPosition.ColumnName;

            // 選択されたセルがメーカー名か単位名で処理を分岐する
            m_system_names condition = new m_system_names();
            // Every column other than maker name searches unit names.
            condition.name_type = Constants.SlipColumn.MakerName.Equals(selectName.Replace("btn_", "")) ? (byte)Constants.SlipNameType.Maker : (byte)Constants.SlipNameType.Unit;

            // Without a selected row, no window opens.
            if (row != null)
            {
                using (Z_2_8ViewModel z_2_8 = new Z_2_8ViewModel(condition))
                {
                    Messenger.Raise(new TransitionMessage(z_2_8, "SystemNamesSearchCommand"));
                    switch (z_2_8.ReturnModel.ReturnCode)
                    {
                        case (int)WindowReturn.Ret.NORMAL:
                            // 親画面項目反映
                            m_system_names model = (m_system_names)z_2_8.ReturnModel.DataClass;
                            // The same column test is repeated, so the chosen name goes to the
                            // column the search was opened for.
                            if (Constants.SlipColumn.MakerName.Equals(selectName.Replace("btn_", "")))
                            {
                                row.maker_name = model.name_value;
                            }
                            else
                            {
                                // Only the name text is written here; no handler is detached and
                                // no change flag is set.
                                row.unit_name = model.name_value;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }


        // 品種コード検索
        public ICommand OpenRefVarietyCommand
        {
            get
            {
                if (_openRefVarietyCommand == null)
                    _openRefVarietyCommand = new RelayCommand<object>(OpenRefVariety);
                return _openRefVarietyCommand;
            }
        }

        /// <summary>
        /// 品種コード、品種選択判定
        /// </summary>
        /// <param name="obj"></param>
        private void OpenRefVariety(object obj)
        {
            var rowIndex = ((CellCommandParameter)obj).CellPosition.Row;
            this.CenterSlipGrid.ActiveCellPosition = new CellPosition(rowIndex, Constants.SlipColumn.MVarietyName);
            //名称区分が3:NPの場合は、戻り処理を行わない
            Cell cell = CenterSlipGrid[rowIndex, _columnPosition[Constants.SlipColumn.NameType]];
            int nameType;
            // As with products, the variety search opens only when the name type cell holds an
            // integer that is not one of the NP types.
            if (cell?.Value != null && int.TryParse(cell.Value.ToString(), out nameType))
            {
                if (nameType == (int)SlipEnum.NameType.NP || nameType == (int)SlipEnum.NameType.NPNP || nameType == (int)SlipEnum.NameType.NPExp)
                {
                    return;
                }
                OpenRefVarietyWindow(((CellCommandParameter)obj).CustomCommandParameter);
            }
        }

        /// <summary>
        /// 品種検索画面表示
        /// </summary>
        /// <param name="obj"></param>
        private void OpenRefVarietyWindow(object obj)
        {
            var row = (t_project_slip_details)((GcSpreadGrid)obj).SelectedItem;
            m_varietiesCondition m_Varieties = new m_varietiesCondition();
            // The search starts with an empty condition, so the dialog is not pre-filtered.
            using (Z_2_5ViewModel z_2_5 = new Z_2_5ViewModel(m_Varieties))
            {
                Messenger.Raise(new TransitionMessage(z_2_5, "VarietySearchCommand"));
                switch (z_2_5.ReturnModel.ReturnCode)
                {
                    case (int)WindowReturn.Ret.CANCEL:
                        break;
                    case (int)WindowReturn.Ret.NORMAL:
                        // The try/finally makes sure CellValueChanged is attached again even if
                        // reading the result throws.
                        try
                        {
                            this.CenterSlipGrid.CellValueChanged -= this.CellValueChanged;
                            // 親画面項目反映
                            m_varieties varietyInfo = (m_varieties)z_2_5.ReturnModel.DataClass;
                            row.m_variety_id = varietyInfo.id;
                            row.m_variety_name = varietyInfo.variety_name;
                            row.variety_cd = varietyInfo.variety_code;
                            row.variety_type = varietyInfo.variety_type;
                            //明細の名称を変更する
                            this.setNameTypeDetail(row.row_number.Value - 1, Constants.SlipColumn.MVarietyName);
                            Header.IsChangedDetails = true;
                        }
                        catch (Exception ex)
                        {
                            // Failures are only logged as the method name followed by the stack
                            // trace, with no message to the user; row fields set before the
                            // failure stay set.
                            Logger.Error(MethodBase.GetCurrentMethod().Name + ex.StackTrace);
                        }
                        finally
                        {
                            this.CenterSlipGrid.CellValueChanged += this.CellValueChanged;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// 開いた行の情報
        /// </summary>
        public Dictionary<string, int> ColumnPosition
        {
            // Maps grid column names to column indexes; the lookups above index it directly, so an
            // unknown column name throws KeyNotFoundException.
            get { return _columnPosition; }
            set
            {
                // Assigning the same dictionary instance does nothing and raises no notification.
                if (_columnPosition == value)
                {
                    return;
                }
                _columnPosition = value;
                RaisePropertyChanged();
            }
        }
    }

}
