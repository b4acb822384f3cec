/*
 * Backs a cost-input window for one parent slip line: it copies the passed line, labels the copy
 * button and row caption by slip kind (1 estimate, 2 order, 5 invoice), sizes columns by the
 * login's item pattern, and fills the cost details, header and line totals. When the grid control
 * loads, GcGrid_Loaded stores it as the grid, reloads settings, and detaches then reattaches its
 * event handlers so each is hooked once before the gross profit data is reloaded. Cell edits then
 * pass through CellValueChanging, which can veto an edit or default a row, and CellValueChanged,
 * which fills product or supplier data, derives price from retail price and rate, recomputes
 * amounts and refreshes the header totals.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Livet.Commands;
using Livet.Messaging;
using PeldeRel.Models;
using PeldeRel.Infrastructures;
using PeldeRel.Views;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Windows.Threading;
using GrapeCity.Windows.SpreadGrid;
using System.Collections.Generic;
using System.Linq;
using PeldeRel.Helpers;
using PeldeRel.Enums;
using PeldeRel.Service;
using PeldeRel.Tools;


namespace PeldeRel.ViewModels
{
    public partial class C_2_7_4ViewModel : C_2ViewModel
    {
        #region メンバー変数

        /// <summary>
        /// Static, so one grid reference is shared by every instance of this view model; the GcGrid
        /// property reads and writes it, but only the instance that sets it raises the change
        /// notification.
        /// </summary>
        private static GcSpreadGrid _gCGrid;

        private ICommand _gridMoveRowCommand;
        private ViewModelCommand _gridInsertRowCommand;
        private ViewModelCommand _gridAddRowCommand;
        private ViewModelCommand _gridDeleteRowCommand;
        private ICommand _closeCostInputCommand;
        private ICommand _prevRowCommand;
        private ICommand _nextRowCommand;
        private ICommand _copyRowCommand;
        private ICommand _detailRowMoveCommand;
        private ViewModelCommand _costAmountCommand;
        private ViewModelCommand _costPriceCommand;
        private ViewModelCommand _grossAmountCommand;
        private ViewModelCommand _grossPriceCommand;
        private ICommand _copyWithCostCommand;

        private const string MyWindowName = "C_2_7_4";
        private const int defaultRowCount = 10;

        private bool isSetDetailRow;
        private List<int> selectedRowIndexList;

        private ICommand _openInsertRowCostInputMenuCommand;
        private ICommand _openDeleteRowMenuCommand;

        public int ooooi;

        /// <summary>
        /// 原価詳細情報
        /// </summary>
        private List<PeldeRel.Models.t_project_slip_details> _project_slip_cost_input_details;

        /// <summary>
        /// 原価詳細情報（リスト）
        /// </summary>
        private List<PeldeRel.Models.t_project_slip_details> _disp_project_slip_cost_input_details;

        /// <summary>
        /// 伝票区分
        /// 1:見積
        /// 2:受注
        /// 5:請求
        /// </summary>
        private int? _gross_profit_calc_kubun;
        /// <summary>
        /// 集計条件の明細一覧　表示用
        /// </summary>
        private string _disp_cost_input_key;

        /// <summary>
        /// Receives a deep copy of the row passed to the constructor; the header row number,
        /// quantity, price and amount are loaded from this copy, not from the caller's object.
        /// </summary>
        private PeldeRel.Models.t_project_slip_details _parent_t_project_slip_detail;
        private List<PeldeRel.Models.t_project_slip_details> _parent_t_project_slip_details;

        /// <summary>
        /// 明細：原価(純額)　表示用
        /// </summary>
        private decimal? _cost_detail_total;

        /// <summary>
        /// 明細：原価(純額)是非計算対象か　表示用
        /// </summary>
        private bool _is_cost_detail_total;

        /// <summary>
        /// 明細：原価(現金)　表示用
        /// </summary>
        private decimal? _cost_detail_total1;

        /// <summary>
        /// 明細：原価(現金)是非計算対象か　表示用
        /// </summary>
        private bool _is_cost_detail_total1;

        /// <summary>
        /// 明細：原価(掛け)　表示用
        /// </summary>
        private decimal? _cost_detail_total2;

        /// <summary>
        /// 明細：原価(掛け)是非計算対象か　表示用
        /// </summary>
        private bool _is_cost_detail_total2;

        /// <summary>
        /// 明細：原価(その他)　表示用
        /// </summary>
        private decimal? _cost_detail_total3;

        /// <summary>
        /// 明細：原価(その他)是非計算対象か　表示用
        /// </summary>
        private bool _is_cost_detail_total3;

        /// <summary>
        /// 明細：粗利益　表示用
        /// </summary>
        private decimal? _line_gross_profit;

        /// <summary>
        /// 明細：粗利益是非計算対象か　表示用
        /// </summary>
        private bool _is_line_gross_profit;

        /// <summary>
        /// 原価割増率
        /// </summary>
        private decimal? _costExtraRate;
        /// <summary>
        /// 粗利設定値
        /// </summary>
        private decimal? _grossProfitSettingRate;

        /// <summary>
        /// コピーボタン表示名
        /// </summary>
        private string _copyBottunName;

        /// <summary>
        /// コピーボタン活性判断
        /// </summary>
        private bool _canCopyBottun;

        /// <summary>
        /// 行番号表示名
        /// </summary>
        private string _rowNumberName;

        /// <summary>
        /// ﾍｯﾀﾞｰ：行番号
        /// </summary>
        private int? _inputHeaderRowNumber;

        /// <summary>
        /// ﾍｯﾀﾞｰ：数量
        /// </summary>
        private decimal? _inputHeaderQuantity;

        private bool isInputHeaderQuantity;

        /// <summary>
        /// ﾍｯﾀﾞｰ：単価
        /// </summary>
        private decimal? _inputHeaderPrice;

        private bool isInputHeaderPrice;

        /// <summary>
        /// ﾍｯﾀﾞｰ：金額
        /// </summary>
        private decimal? _inputHeaderAmount;

        /// <summary>
        /// 画面起動時に自動で粗利を再計算するかどうか
        /// </summary>
        private bool _recalculation_IsChecked;

        /// <summary>
        /// 原価粗利設定値を新規伝票作成時に反映してもよいかどうか
        /// </summary>
        private bool _rememberCostProfitSettings_IsChecked;
        #endregion

        /// <summary>
        /// tab_id becomes the slip kind that picks the button and row captions, and parent_detail
        /// is the line whose costs are edited; tab_id must not be null, because the switch reads
        /// its Value and would throw.
        /// </summary>
        public C_2_7_4ViewModel(int? tab_id, t_project_slip_details parent_detail) : base()
        {
            // These collections and totals are created before the deep copy and the Set calls
            // below, which read and fill them; the totals start at zero rather than null.
            selectedRowIndexList = new List<int>();
            _parent_t_project_slip_detail = new t_project_slip_details();
            _parent_t_project_slip_details = new List<t_project_slip_details>();
            _project_slip_cost_input_details = new List<t_project_slip_details>();
            _disp_project_slip_cost_input_details = new List<t_project_slip_details>();
            _cost_detail_total = 0;
            _cost_detail_total1 = 0;
            _cost_detail_total2 = 0;
            _cost_detail_total3 = 0;
            _canCopyBottun = true;

            //画面から渡された情報
            DeepCopyHelper.DeepCopy(parent_detail, parent_t_project_slip_detail);
            // The switch below reads Value directly, so a null tab_id throws
            // InvalidOperationException here instead of falling to the default case.
            gross_profit_calc_kubun = tab_id;
            disp_cost_input_key = parent_detail.cost_input_key;

            _disp_project_slip_cost_input_details = new List<t_project_slip_details>();

            // Only kinds 1, 2 and 5 set captions; any other kind leaves CopyBottunName and
            // RowNumberName unset.
            switch (gross_profit_calc_kubun.Value)
            {
                case 1:
                    CopyBottunName = "見積書にコピー";
                    RowNumberName = "見積";
                    break;
                case 2:
                    CopyBottunName = "受注請書にコピー";
                    RowNumberName = "受注";
                    break;
                case 5:
                    CopyBottunName = "請求書にコピー";
                    RowNumberName = "請求";
                    break;
                default:
                    break;
            }

            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // ログイン情報取得
            m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            SystemSetting = loginInfo.m_system_setting;

            // Patterns above 4 get the wider layout; for example pattern 5 gives 1060 and pattern
            // 2 gives 890.
            TotalWidth = loginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 1060 : 890;

            // Order matters: the cost details and parent details are filled before the header and
            // line totals are computed from them.
            SetCostInputDetails();
            SetParentDetails();
            SetCostInputHeader();
            SetCostInputLine();
            InputHeaderRowNumber = parent_t_project_slip_detail.row_number;
            // isSetDetailRow is true only across these three assignments and is cleared right
            // after, marking them as values loaded from the parent row rather than typed by the
            // user.
            isSetDetailRow = true;
            InputHeaderQuantity = parent_t_project_slip_detail.quantity;
            InputHeaderPrice = parent_t_project_slip_detail.price;
            InputHeaderAmount = parent_t_project_slip_detail.amount;
            isSetDetailRow = false;

            //項目パターンで、生産者,場所,規格,備考の表示/非表示を制御する
            if (loginInfo.m_option_setting.m_slip_item_patterns_id == 1)
            {
                //①品種/規格/摘要→SAB③(連絡帳相当)、①種苗会社→0、①開催場→0、①規格→120、①備考(摘要)→200
                EventPlaceWidth = 0;
                // Patterns 6 and any value not listed below match no branch, so all five widths
                // keep whatever values they already had.
                PlaceWidth = 0;
                MakerNameWidth = 0;
                StandardWidth = 120;
                RemarkWidth = 200;
            }
            else if (loginInfo.m_option_setting.m_slip_item_patterns_id == 2)
            {
                //②品種/種苗会社/規格→経済作業(JA等)、②種苗会社→120、②開催場→0、②規格→120、②備考（摘要）→0
                EventPlaceWidth = 0;
                PlaceWidth = 0;
                MakerNameWidth = 120;
                StandardWidth = 120;
                RemarkWidth = 0;
            }
            else if (loginInfo.m_option_setting.m_slip_item_patterns_id == 3)
            {
                //③品種/開催場/規格→品評会、③種苗会社→0、③開催場→70、③規格→120、③備考（摘要）→0
                EventPlaceWidth = 70;
                PlaceWidth = 70;
                MakerNameWidth = 0;
                StandardWidth = 120;
                RemarkWidth = 0;
            }
            else if (loginInfo.m_option_setting.m_slip_item_patterns_id == 4)
            {
                //④品種/開催場/備考→イベント、④種苗会社→0、④開催場→70、④規格→0、④備考（摘要）→200
                EventPlaceWidth = 70;
                PlaceWidth = 70;
                MakerNameWidth = 0;
                StandardWidth = 0;
                RemarkWidth = 200;
            }
            else if (loginInfo.m_option_setting.m_slip_item_patterns_id == 5)
            {
                //⑤品種/種苗会社/開催場/規格/備考→商品紹介、⑤種苗会社→0、⑤開催場→70、⑤規格→120、⑤備考（摘要）→200
                EventPlaceWidth = 70;
                PlaceWidth = 70;
                MakerNameWidth = 0;
                StandardWidth = 120;
                RemarkWidth = 200;
            }
            else if (loginInfo.m_option_setting.m_slip_item_patterns_id == 7)
            {
                //⑦品種/種苗会社/備考→フル汎用化　種苗会社0、開催場0、規格0、備考360
                EventPlaceWidth = 0;
                PlaceWidth = 0;
                MakerNameWidth = 0;
                StandardWidth = 0;
                RemarkWidth = 360;
            }
            else if (loginInfo.m_option_setting.m_slip_item_patterns_id == 8)
            {
                //⑧品種/種苗会社/規格/備考→経済作業外　種苗会社0、開催場0、規格120、備考340
                EventPlaceWidth = 0;
                PlaceWidth = 0;
                MakerNameWidth = 0;
                StandardWidth = 120;
                RemarkWidth = 340;
            }

            // ビジー状態を解除する
            IsBusy = false;
        }

        /// <summary>
        /// Left empty; all setup happens in the constructor and in GcGrid_Loaded.
        /// </summary>
        public override void Initialize()
        {

        }
        /// <summary>
        /// Reloads the settings file and copies only the two checkbox states of the line unit cost
        /// input section into the bound properties.
        /// </summary>
        private async void LoadContentAsync()
        {
            SettingManager.Load();
            Recalculation_IsChecked = SettingManager.Config.LineUnitCostInputs.Recalculation_IsChecked;
            RememberCostProfitSettings_IsChecked = SettingManager.Config.LineUnitCostInputs.RememberCostProfitSettings_IsChecked;
        }

        #region IsCostOrder

        /// <summary>
        /// True only when the slip kind is 2 (order); a null kind compares as false.
        /// </summary>
        public override bool IsCostOrder
        {
            get
            {
                return gross_profit_calc_kubun == 2;
            }
        }
        #endregion

        #region GcGrid
        public GcSpreadGrid GcGrid
        {
            get
            {
                return _gCGrid;
            }
            set
            {
                // Skips assignment and notification when the same grid instance is set again.
                if (_gCGrid == value)
                {
                    return;
                }
                _gCGrid = value;
                this.RaisePropertyChanged(nameof(GcGrid));
            }
        }
       
        #region GcGridLoadedCommand
        ICommand _loadedCommand;

        /// <summary>
        /// Created lazily on first read and then reused, so the binding always gets the same
        /// command object.
        /// </summary>
        public ICommand GcGridLoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new RelayCommand<object>(this.GcGrid_Loaded);
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// obj must be a GcSpreadGrid, or the cast throws; the grid is stored before anything else
        /// because every later step uses it.
        /// </summary>
        public void GcGrid_Loaded(object obj)
        {
            GcGrid = (GcSpreadGrid)obj;

            // ビジー状態にする
            IsBusy = true;

            // Settings are reloaded on every Loaded event, so changes saved by other windows are
            // seen each time the grid is shown.
            SettingManager.Load();
            DispSaveDialogFlag = SettingManager.Config.ProjectSlipSupport.DispSaveDialogFlag;
            IsLowMemory = SettingManager.Config.ProjectSlipSupport.IsLowMemory;
            LoadContentAsync();

            // Removing each handler first means a repeated Loaded event does not attach a second
            // copy; removing a handler that was never attached does nothing.
            GcGrid.EditElementShowing -= EditElementShowing;
            GcGrid.CellEditEnding -= CellEditEnding;
            GcGrid.MouseRightButtonUp -= MouseRightButtonUp;
            GcGrid.KeyUp -= CenterSlipGrid_KeyUp;
            GcGrid.CellValueChanging -= CellValueChanging;
            GcGrid.CellValueChanged -= CellValueChanged;
            GcGrid.PreviewKeyDown -= PreviewKeyDown;
            GcGrid.SelectionChanged -= SelectionChanged;
            GcGrid.CellEnter -= CellEntered;
            GcGrid.CellLeave -= CellLeave;

            // The grid is assigned here, before the OnLoad block, because that block reads
            // CenterSlipGrid.Columns.
            CenterSlipGrid = GcGrid;

            // 初回表示以外の場合、表示モードをSlipに応じて変更
            if (OnLoad == true)
            {
                // WindowLoad is queued on the dispatcher rather than called now, so it runs after
                // the current loading work has finished.
                if (SelectedTabEnum == SlipEnum.Type.cost4)
                {
                    var action = new Action(() =>
                    {
                        WindowLoad();
                    });
                    Dispatcher.CurrentDispatcher.BeginInvoke(action);
                }

                // 伝票編集不可の場合、入力・選択を出来ないようにする
                if (IsEditable == false)
                {
                    // For a read-only slip every column loses focus, and each button column is
                    // given a new button cell type showing only the arrow.
                    foreach(Column item in CenterSlipGrid.Columns)
                    {
                        item.Focusable = false;
                        if (item.CellType is ButtonCellType)
                        {
                            item.CellType = new ButtonCellType
                            {
                                Content = "▼"
                            };
                        }
                    }
                }
            }

            GcGrid.EditElementShowing += EditElementShowing;
            GcGrid.CellEditEnding += CellEditEnding;
            GcGrid.MouseRightButtonUp += MouseRightButtonUp;
            GcGrid.KeyUp += CenterSlipGrid_KeyUp;
            GcGrid.CellValueChanging += CellValueChanging;
            GcGrid.CellValueChanged += CellValueChanged;
            GcGrid.PreviewKeyDown += PreviewKeyDown;
            GcGrid.SelectionChanged += SelectionChanged;
            GcGrid.CellEnter += CellEntered;
            GcGrid.CellLeave += CellLeave;

            CenterSlipGrid = GcGrid;

            //各テーブル情報の取得
            InitialGrossProfitCalcKubun(0);
            RaisePropertyChanged("ProjectDetail");

            // ビジー状態を解除する
            IsBusy = false;
        }
        #endregion
        #endregion

        #region 基底クラスの上書き

        /// <summary>
        /// Always true, marking this view model as the cost-input screen for the shared base logic.
        /// </summary>
        protected override bool IsCostInput
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The cost screen has no slip header or detail list of its own: both getters return null
        /// and the setters discard the value.
        /// </summary>
        protected override t_project_slip_headers Header
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        protected override List<t_project_slip_details> Details
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
        #endregion

        #region セル値変更

        /// <summary>
        /// Runs before a cell value is committed; setting e.Cancel keeps the old value.
        /// </summary>
        public override void CellValueChanging(object sender, CellValueChangingEventArgs e)
        {
            // A Delete key press outside permanent edit mode clears only the active column; a null
            // value arriving for any other column in the same gesture is cancelled.
            if (Keyboard.IsKeyDown(Key.Delete) && !CenterSlipGrid.EditModePermanent && e.NewValue == null && e.Column != CenterSlipGrid.ActiveColumnIndex)
            {
                e.Cancel = true;
            }

            // Reverse lookup from column index to column name; First throws if the index has no
            // entry in ColumnPosition.
            string columnName = ColumnPosition.First(x => x.Value == e.Column).Key;
            if (columnName == "m_variety_name" || columnName == "purchase_supplier_name")
            {
                // While the variety name or supplier name cell is being edited, a non-empty
                // incoming value is cancelled.
                if (CenterSlipGrid[e.Row, ColumnPosition[columnName]].IsEditing && !string.IsNullOrEmpty(e.NewValue?.ToString()))
                {
                    e.Cancel = true;
                }
            }

            // ItemsSource must be a List of t_project_slip_details; the row is fetched by its
            // index.
            t_project_slip_details detail = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[e.Row];
            // A row with no kind, or kind -1, is given kind 1 as soon as any column other than the
            // checkbox changes.
            if (detail.tab_id == null || detail.tab_id == -1)
            {
                if (columnName != "IsChecked")
                {
                    detail.tab_id = 1;
                }
            }
        }

        /// <summary>
        /// Runs after a cell value is committed and dispatches by column name to refresh dependent
        /// cells and the header totals.
        /// </summary>
        public override void CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Divisor turning a percentage rate into a fraction, for example 65 becomes 0.65.
            int percentBase = 100;

            string columnName = ColumnPosition.First(x => x.Value == e.Column).Key;
            // Ticking the row checkbox returns before any defaults are applied, so the row is left
            // untouched.
            if (columnName == "IsChecked")
            {
                return;
            }

            t_project_slip_details detail = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[e.Row];
            if (detail.tab_id == null || detail.tab_id == -1)
            {
                detail.tab_id = 1;
            }
            // A null or negative name type is set to 0 before the column cases below, which
            // compare the name type cell with 0.
            if (detail.name_type == null || detail.name_type < 0)
            {
                detail.name_type = 0;
            }

            switch (columnName)
            {
                case "product_cd":
                    try
                    {
                        // The handler is detached while this case writes to the row, so those
                        // writes do not re-enter this method; finally reattaches it even if a
                        // lookup throws.
                        CenterSlipGrid.CellValueChanged -= CellValueChanged;
                        string productCd = CenterSlipGrid[e.Row, ColumnPosition["product_cd"]].Text;
                        m_products product = getProductsByCode(productCd);
                        t_project_slip_details target = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[e.Row];
                        // Product data is applied only while the cell is being edited, the name
                        // type is 0 or less, and the code matched a product.
                        if (CenterSlipGrid[e.Row, ColumnPosition["product_cd"]].IsEditing && 0 >= (int)CenterSlipGrid[e.Row, ColumnPosition["name_type"]].Value && product != null)
                        {
                            setProducts(target, product, false);
                            ChangeNameType(0, e.Row, true);
                        }
                    }
                    finally
                    {
                        CenterSlipGrid.CellValueChanged += CellValueChanged;
                    }
                    break;
                case "purchase_supplier_cd":
                    try
                    {
                        CenterSlipGrid.CellValueChanged -= CellValueChanged;
                        string supplierCd = CenterSlipGrid[e.Row, ColumnPosition["purchase_supplier_cd"]].Text;
                        m_suppliers supplier = getSupplierByCode(supplierCd);
                        t_project_slip_details target = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[e.Row];
                        // With name type 0 or less, a matching supplier fills id, code and name;
                        // an unknown code clears the code and the local copy so the next block
                        // also clears id and name.
                        if (0 >= (int)CenterSlipGrid[e.Row, ColumnPosition["name_type"]].Value)
                        {
                            if (supplier != null)
                            {
                                target.purchase_supplier_id = supplier?.id;
                                target.purchase_supplier_cd = supplier?.supplier_cd;
                                target.purchase_supplier_name = supplier?.supplier_name;
                                ChangeNameType(0, e.Row, true);
                            }
                            else
                            {
                                target.purchase_supplier_cd = null;
                                supplierCd = null;
                            }
                        }
                        // A blank or unmatched code always leaves the row with no supplier id or
                        // name.
                        if (string.IsNullOrWhiteSpace(supplierCd))
                        {
                            target.purchase_supplier_id = null;
                            target.purchase_supplier_name = null;
                        }

                        string productIdText = CenterSlipGrid[e.Row, ColumnPosition["m_product_id"]].Text;
                        string varietyIdText = CenterSlipGrid[e.Row, ColumnPosition["m_variety_id"]].Text;
                        int productId = 0;
                        // A purchase price lookup needs a numeric product id and a positive
                        // supplier id; the variety id is optional and stays null when its cell
                        // does not parse.
                        if (productIdText != null && int.TryParse(productIdText, out productId) && target != null && target.purchase_supplier_id > 0)
                        {
                            int supplierId = target.purchase_supplier_id.Value;

                            int? varietyId = null;
                            int parsedVarietyId = 0;
                            if (varietyIdText != null && int.TryParse(varietyIdText, out parsedVarietyId))
                            {
                                varietyId = parsedVarietyId;
                            }

                            // 仕入先の単価決定方法
                            int? standard_s_unit_price_determination = null;
                            // The supplier's own price determination method is used when it is
                            // positive; otherwise it is fetched by id from the supplier service.
                            if (supplier != null && supplier.s_unit_price_determination > 0)
                            {
                                standard_s_unit_price_determination = supplier?.s_unit_price_determination;
                            }
                            if (!standard_s_unit_price_determination.HasValue)
                            {
                                var supplierService = new SupplierServices();
                                // The fetch runs on the thread pool and this thread waits for it
                                // up to 20000 ms; a null body or an empty JSON array leaves the
                                // method null, so no price lookup is made.
                                Task task = Task.Run(async () =>
                                {
                                    ApiResultModel result = await supplierService.GetSuppliersByIdAsync(supplierId);
                                    if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                                    {
                                        m_suppliers foundSupplier = JsonConvert.DeserializeObject<m_suppliers>(result.ResponseBody);
                                        standard_s_unit_price_determination = foundSupplier.s_unit_price_determination;
                                    }
                                });
                                Task.WaitAll(new[] { task }, 20000);
                            }

                            decimal? price = null;
                            decimal? rate = null;
                            decimal? retailPrice = null;
                            string unitName = null;
                            // The lookup fills price, unit name, rate and retail price through ref
                            // parameters; each value is copied to the row only when it is
                            // non-empty or non-zero.
                            if (standard_s_unit_price_determination.HasValue && purchaseGetProductsPrice(supplierId, standard_s_unit_price_determination.Value, productId, varietyId, ref price, ref unitName, ref rate, ref retailPrice))
                            {
                                if (!string.IsNullOrEmpty(unitName))
                                {
                                    target.unit_name = unitName;
                                }
                                if ((price ?? 0) != 0)
                                {
                                    target.price = price;
                                }
                                if ((rate ?? 0) != 0)
                                {
                                    target.rate = rate;
                                }
                                if ((retailPrice ?? 0) != 0)
                                {
                                    target.retail_price_unit_price = retailPrice;
                                }
                                // Lifted comparisons are false when either value is null, so the
                                // amount is recomputed only when quantity and price are both set
                                // and not negative.
                                if (target.quantity >= 0 && target.price >= 0)
                                {
                                    // Example: price 120 and quantity 3 give 360 before rounding;
                                    // the slip's fractional processing setting is used, or 1 when
                                    // there is no ProjectDetail.
                                    decimal amount = SlipTool.RoundTheAmount((target.price ?? 0) * (target.quantity ?? 0), 1, (byte)(ProjectDetail?.c_fractional_processing ?? 1));
                                    target.amount = amount;
                                    // amount and amount_cal are given the same rounded value, and
                                    // the header totals are refreshed from it.
                                    target.amount_cal = amount;
                                    SetCostInputHeader();
                                }
                            }
                        }
                    }
                    finally
                    {
                        CenterSlipGrid.CellValueChanged += CellValueChanged;
                    }
                    break;
                case "retail_price_unit_price":
                    {
                        // Skips when the new value is null, is a bare object, or is not greater
                        // than zero; the cast to decimal expects a decimal value.
                        if (e.NewValue == null || "System.Object".Equals(e.NewValue.ToString()) || !((decimal)e.NewValue > 0))
                        {
                            break;
                        }
                        decimal? rateValue = (decimal?)CenterSlipGrid[e.Row, ColumnPosition["rate"]].Value;
                        // Price is derived only when the row also has a positive rate.
                        if (!((rateValue ?? 0) > 0))
                        {
                            break;
                        }
                        // Example: retail price 2000 and rate 65 give 2000 × 0.65 = 1300, which is
                        // rounded with the slip's rounding and fraction settings (each 1 when
                        // there is no ProjectDetail) and written to the price cell.
                        decimal? newPrice = (decimal)e.NewValue * (rateValue / percentBase);
                        CenterSlipGrid[e.Row, ColumnPosition["price"]].Value = AmountTool.RoundTheAmount(newPrice, (byte)(ProjectDetail?.c_rounding_fractional ?? 1), (byte)(ProjectDetail?.c_fractional_processing ?? 1));
                    }
                    break;
                case "rate":
                    {
                        // Same checks as the retail price case, applied to the new rate.
                        if (e.NewValue == null || "System.Object".Equals(e.NewValue.ToString()) || !((decimal)e.NewValue > 0))
                        {
                            break;
                        }
                        decimal? retailPriceValue = (decimal?)CenterSlipGrid[e.Row, ColumnPosition["retail_price_unit_price"]].Value;
                        if (!((retailPriceValue ?? 0) > 0))
                        {
                            break;
                        }
                        // Mirror of the retail price case: for example retail price 1500 and rate
                        // 80 give 1500 × 0.8 = 1200 before rounding into the price cell.
                        decimal? newPrice = retailPriceValue * ((decimal)e.NewValue / 100);
                        CenterSlipGrid[e.Row, ColumnPosition["price"]].Value = AmountTool.RoundTheAmount(newPrice, (byte)(ProjectDetail?.c_rounding_fractional ?? 1), (byte)(ProjectDetail?.c_fractional_processing ?? 1));
                    }
                    break;
                case "amount":
                    // A direct amount edit only refreshes the header totals; price and quantity
                    // are left as they are.
                    SetCostInputHeader();
                    break;
                case "quantity":
                    // The row amount is recomputed before the header, so the header totals include
                    // the new amount.
                    CalcDetailAmount(e.Row);
                    SetCostInputHeader();
                    break;
                case "price":
                    // A typed price resets the row's name type to 0 before the row amount and
                    // header totals are recomputed.
                    ChangeNameType(0, e.Row, true);
                    CalcDetailAmount(e.Row);
                    SetCostInputHeader();
                    break;
                case "tab_id":
                    try
                    {
                        // The handler is detached while CostSwitching updates the row for its new
                        // kind with the product matched by the row's code, and is restored in
                        // finally.
                        CenterSlipGrid.CellValueChanged -= CellValueChanged;
                        string productCd = CenterSlipGrid[e.Row, ColumnPosition["product_cd"]].Text;
                        m_products product = getProductsByCode(productCd);
                        CostSwitching(detail, product, null);
                    }
                    finally
                    {
                        CenterSlipGrid.CellValueChanged += CellValueChanged;
                    }
                    // The header totals are refreshed after the handler is restored, so they
                    // reflect the row as CostSwitching left it.
                    SetCostInputHeader();
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
