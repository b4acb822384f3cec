/*
 * Drives the first cost tab's detail grid. The tab name comes from SystemSetting.cost_tab_name1
 * and also prefixes the save name and labels the print menu. The constructor sizes the slip form
 * from the option settings and the slip item pattern. The Loaded command stores the grid, attaches
 * its events to base handlers and resets the gross-profit calculation kind. On the cost1 tab it
 * also queues WindowLoad and recalculates totals. Lazily built commands forward row editing,
 * standard-supplier assignment, unlinked-row deletion and sorting to base methods, ignoring input
 * while IsBusy is set.
 */
using System;
using System.Data;
using System.Windows.Input;
using System.Windows.Threading;
using GrapeCity.ActiveReports;
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Controls;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Views;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using System.Windows;

namespace PeldeRel.ViewModels
{
    public class C_2_7_1ViewModel : C_2ViewModel
    {
        #region メンバー変数

        /// <summary>
        /// Static, so all instances of this class share one grid reference, and each Loaded
        /// overwrites it for every instance. The field is separate from the order view model's
        /// static field of the same name.
        /// </summary>
        private static GcSpreadGrid _gCGrid;
        private ICommand _loadedCommand;
        private ICommand _gridMoveRowCommand;
        private ViewModelCommand _gridInsertRowCommand;
        private ViewModelCommand _gridAddRowCommand;
        private ViewModelCommand _gridDeleteRowCommand;
        private ViewModelCommand _bulkInputCommand;
        private ViewModelCommand _multiInsertRowCommand;
        private ViewModelCommand _multiAddRowCommand;
        private ViewModelCommand _gridRowCopyCommand;
        private ViewModelCommand _gridRowPasteCommand;
        private ViewModelCommand _gridCrearRowCommand;
        private ViewModelCommand _bulkSupplierCommand;
        private ViewModelCommand _deleteUnlinkRowCommand;
        private ViewModelCommand _sortCommand;
        /// <summary>
        /// Read once in the constructor, so a later change to SystemSetting.cost_tab_name1 does not
        /// reach Cost_tab_name, the save prefix or the print menu label.
        /// </summary>
        private string _cost_tab_name;

        #endregion メンバー変数

        #region プロパティ

        /// <summary>
        /// 発注集計表
        /// </summary>
        public string ReportName1
        {
            get
            {
                // The four report names are display names taken from ReportTypes values through
                // EnumDisplayName, so this class holds no menu strings itself.
                return EnumDisplayName.GetName(ReportTypes.D_1PurchaseOrderReport);
            }
        }

        /// <summary>
        /// 材料製作比較表
        /// </summary>
        public string ReportName2
        {
            get
            {
                return EnumDisplayName.GetName(ReportTypes.D_2MaterialCostReport);
            }
        }

        /// <summary>
        /// 工事製作比較表
        /// </summary>
        public string ReportName3
        {
            get
            {
                return EnumDisplayName.GetName(ReportTypes.D_3WorkingCostReport);
            }
        }

        /// <summary>
        /// その他経費比較表
        /// </summary>
        public string ReportName4
        {
            get
            {
                return EnumDisplayName.GetName(ReportTypes.D_4OtherExpensesReport);
            }
        }

        #endregion プロパティ

        #region コンストラクタ

        public C_2_7_1ViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            _cost_tab_name = SystemSetting.cost_tab_name1;
            // Prepends the tab name to the inherited save name: tab name "A" and save name "B"
            // give "AB". Running this again would add the prefix twice.
            NameOfSaveToSelf = _cost_tab_name + NameOfSaveToSelf;
            NameOfPrintMenuD2 = _cost_tab_name;

            //スリップフォームの調整
            SlipHeight = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 268 : 428;            // スリップフォームの高さ
            // The height is assigned just above. With a pattern id above 4, for example 6, the
            // form is 268 high and 1060 wide; with ids up to 4 it is 428 and 890.
            TotalWidth = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 1060 : 890;           // スリップフォームの幅
            // Checks slots 1 through 11 by reflection. The pattern type needs column_name_N and an
            // int width_N for each N, or GetValue on a missing property or the unboxing cast
            // throws. Null slot names are skipped, and a repeated name keeps the later slot's
            // width. Example: "remark" in slot 9 with width_9 = 200 sets SummaryEndWidth to 200.
            for (int i = 1; i <= 11; i++)
            {
                if (SlipItemPatterns.GetType().GetProperty("column_name_" + i.ToString()).GetValue(SlipItemPatterns) != null)
                {
                    if (SlipItemPatterns.GetType().GetProperty("column_name_" + i.ToString()).GetValue(SlipItemPatterns).ToString() == "amount")
                    {
                        SummaryMiddleWidth = (int)SlipItemPatterns.GetType().GetProperty("width_" + i.ToString()).GetValue(SlipItemPatterns);          // スリップフォーム上下 合計右左余白（中央にあたる余白部分）
                    }
                    if (SlipItemPatterns.GetType().GetProperty("column_name_" + i.ToString()).GetValue(SlipItemPatterns).ToString() == "remark")
                    {
                        SummaryEndWidth = (int)SlipItemPatterns.GetType().GetProperty("width_" + i.ToString()).GetValue(SlipItemPatterns);            // スリップフォーム上下 合計右余白（最後のスリップにあたる部分）
                    }
                }
            }

            // The view model starts idle; GcGrid_Loaded raises IsBusy while the grid is being set
            // up.
            IsBusy = false;
        }

        #endregion コンストラクタ

        #region デリゲートコマンド

        /// <summary>
        /// DataModel
        /// </summary>
        public GcSpreadGrid GcGrid
        {
            get { return _gCGrid; }
            set
            {
                // Assigning the same grid again sends no change notification.
                if (_gCGrid == value)
                    return;
                _gCGrid = value;
                RaisePropertyChanged();
            }
        }

        public ICommand GcGridLoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    // Whatever the view passes as the parameter reaches GcGrid_Loaded unchanged.
                    _loadedCommand = new RelayCommand<object>(GcGrid_Loaded);
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// Grid Loadedイベント
        /// </summary>
        /// <param name="obj"></param>
        public void GcGrid_Loaded(object obj)
        {
            // A parameter that is not a GcSpreadGrid throws InvalidCastException before any state
            // changes.
            GcGrid = (GcSpreadGrid)obj;
            // Commands dropped while this flag is set are not replayed later. An exception before
            // the end of the method leaves the view busy.
            IsBusy = true;
            SettingManager.Load();
            DispSaveDialogFlag = SettingManager.Config.ProjectSlipSupport.DispSaveDialogFlag;
            IsLowMemory=SettingManager.Config.ProjectSlipSupport.IsLowMemory;
            // Detach first, attach below: repeated Loaded events then leave a single subscription
            // per event instead of accumulating handlers, and no handler fires while the read-only
            // column changes run.
            GcGrid.EditElementShowing -= EditElementShowing;
            GcGrid.CellEditEnding -= CellEditEnding;
            GcGrid.MouseRightButtonUp -= MouseRightButtonUp;
            GcGrid.KeyUp -= CenterSlipGrid_KeyUp;
            GcGrid.ResizeEnded -= ResizeEnded;
            GcGrid.CellValueChanging -= CellValueChanging;
            GcGrid.CellValueChanged -= CellValueChanged;
            GcGrid.PreviewKeyDown -= PreviewKeyDown;
            GcGrid.SelectionChanged -= SelectionChanged;
            GcGrid.CellEnter -= CellEntered;
            GcGrid.CellLeave -= CellLeave;
            CenterSlipGrid = GcGrid;
            if (OnLoad)
            {
                // WindowLoad is queued only when the cost1 tab is the selected tab.
                if (SelectedTabEnum == Enums.SlipEnum.Type.cost1)
                {
                    // Posting through BeginInvoke defers WindowLoad until this handler has
                    // returned, so it runs with events attached and IsBusy already cleared.
                    Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                    {
                        WindowLoad();
                    }));
                }
                // 帳票表示の場合
                if (IsEditable == false)
                {
                    // A read-only slip makes every column unfocusable and swaps each button
                    // column's cell type for a new one showing ▼.
                    foreach (Column c in CenterSlipGrid.Columns)
                    {
                        c.Focusable = false;
                        if (c.CellType is GrapeCity.Windows.SpreadGrid.ButtonCellType)
                        {
                            c.CellType = new GrapeCity.Windows.SpreadGrid.ButtonCellType { Content = "▼" };
                        }
                    }
                }
            }
            GcGrid.EditElementShowing += EditElementShowing;
            GcGrid.CellEditEnding += CellEditEnding;
            GcGrid.MouseRightButtonUp += MouseRightButtonUp;
            GcGrid.KeyUp += CenterSlipGrid_KeyUp;
            GcGrid.ResizeEnded += ResizeEnded;
            GcGrid.CellValueChanging += CellValueChanging;
            GcGrid.CellValueChanged += CellValueChanged;
            GcGrid.PreviewKeyDown += PreviewKeyDown;
            GcGrid.SelectionChanged += SelectionChanged;
            GcGrid.CellEnter += CellEntered;
            GcGrid.CellLeave += CellLeave;
            CenterSlipGrid = GcGrid;

            // Called with 0 on every load, whatever tab is selected, before ProjectDetail is
            // announced again to the view.
            InitialGrossProfitCalcKubun(0);
            RaisePropertyChanged("ProjectDetail");

            // The total recalculation is likewise limited to the cost1 tab.
            if (SelectedTabEnum == Enums.SlipEnum.Type.cost1)
            {
                CallCalcTotalAmount();
            }
            IsBusy = false;

        }

        /// <summary>
        /// Returns the base's SystemSetting on each read, so bindings see whatever the base
        /// currently holds.
        /// </summary>
        public m_system_settings SystemSettings
        {
            get { return SystemSetting; }
        }

        /// <summary>
        /// Read-only; the value fixed in the constructor.
        /// </summary>
        public string Cost_tab_name
        {
            get { return _cost_tab_name; }
        }

        #endregion デリゲートコマンド

        #region コマンド

        /// <summary>
        /// フォーム初期化
        /// </summary>
        public ViewModelCommand GridCrearRowCommand
        {
            get
            {

                return _gridCrearRowCommand
                    ?? (_gridCrearRowCommand = new ViewModelCommand(() =>
                    {
                        // Each command below first returns without action while IsBusy is set.
                        if (IsBusy)
                            return;
                        GridCrearRow(false);
                    }));
            }
        }
        /// <summary>
        /// 行挿入
        /// </summary>
        public ViewModelCommand GridInsertRowCommand
        {
            get
            {

                return _gridInsertRowCommand
                    ?? (_gridInsertRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                            return;
                        // false inserts; GridAddRowCommand calls the same method with true to add.
                        GridInsertRow(false);
                        SelectionChanged(); // 明細選択行変更
                    }));
            }
        }
        /// <summary>
        /// 行追加
        /// </summary>
        public ViewModelCommand GridAddRowCommand
        {
            get
            {

                return _gridAddRowCommand == null ? (_gridAddRowCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy)
                        return;
                    GridInsertRow(true);
                    SelectionChanged(); // 明細選択行変更
                })) : _gridAddRowCommand;
            }
        }

        /// <summary>
        /// 行削除
        /// </summary>
        public ViewModelCommand GridDeleteRowCommand
        {
            get
            {

                return _gridDeleteRowCommand == null ? (_gridDeleteRowCommand =
                    new ViewModelCommand(() =>
                    {

                        if (IsBusy)
                            return;
                        GridDeleteRow();
                    })) : _gridDeleteRowCommand;
            }
        }

        /// <summary>
        /// 行移動
        /// </summary>
        public ICommand GridMoveRowCommand
        {
            get
            {
                if (_gridMoveRowCommand == null)
                {
                    // No IsBusy guard here: the string parameter is passed straight to
                    // GridMoveRows.
                    _gridMoveRowCommand = new RelayCommand<string>(GridMoveRows);
                }
                return _gridMoveRowCommand;
            }
        }
        /// <summary>
        /// 連続入力
        /// </summary>
        public ViewModelCommand BulkInputCommand
        {
            get
            {
                return _bulkInputCommand
                    ?? (_bulkInputCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                            return;
                        SelectBulkInput();
                    }));
            }
        }
        /// <summary>
        /// 標準仕入先一括反映
        /// </summary>
        public ViewModelCommand BulkSupplierCommand
        {
            get
            {
                return _bulkSupplierCommand
                    ?? (_bulkSupplierCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                            return;

                        // The question warns that rows whose supplier is already set will be
                        // overwritten with the standard supplier. Answering No cancels; Button1 is
                        // the default button.
                        if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q9999, new string[] { "仕入先設定済みの行は\r\n再度自社品番内の標準仕入先で上書きされます。" }, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                            return;

                        BulkSupplier();
                    }));
            }
        }
        /// <summary>
        /// 複数行入力（挿入）
        /// </summary>
        public ViewModelCommand MultiInsertRowCommand
        {
            get
            {
                return _multiInsertRowCommand
                    ?? (_multiInsertRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                            return;
                        // false and true select insert and add, as with the single-row commands.
                        MultiInputRows(false);
                    }));
            }
        }

        /// <summary>
        /// 複数行入力（追加）
        /// </summary>
        public ViewModelCommand MultiAddRowCommand
        {
            get
            {
                return _multiAddRowCommand
                    ?? (_multiAddRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                            return;

                        MultiInputRows(true);
                    }));
            }
        }

        /// <summary>
        /// 行コピー
        /// </summary>
        public ViewModelCommand GridRowCopyCommand
        {
            get
            {
                return _gridRowCopyCommand
                    ?? (_gridRowCopyCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                            return;
                        GridRowCopy();
                    }));
            }
        }

        /// <summary>
        /// 行貼付
        /// </summary>
        public ViewModelCommand GridRowPasteCommand
        {
            get
            {
                return _gridRowPasteCommand
                    ?? (_gridRowPasteCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                            return;
                        GridRowPaste();
                    }));
            }
        }
        /// <summary>
        /// リンク外品行削除
        /// </summary>
        public ViewModelCommand DeleteUnlinkRowCommand
        {
            get
            {

                return _deleteUnlinkRowCommand == null ? (_deleteUnlinkRowCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy)
                        return;
                    // Passes the current GrossProfitCalcKubun, which GcGrid_Loaded resets to 0
                    // unless it has been changed since.
                    DeleteUnlinkRow(GrossProfitCalcKubun);
                })) : _deleteUnlinkRowCommand;
            }
        }
        /// <summary>
        /// 明細ソート
        /// </summary>
        public ViewModelCommand SortCommand
        {
            get
            {

                return _sortCommand == null ? (_sortCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy)
                        return;
                    SortCenterSlipGrid();
                })) : _sortCommand;
            }
        }
        public override bool IsEditable
        {
            get
            {
                // The && skips IsEditableInCostTab when the base already forbids editing; both
                // must be true for the grid to stay editable on load.
                return base.IsEditable && IsEditableInCostTab;
            }
        }
        #endregion コマンド
    }

}
