/*
 * Drives the order-slip screen's detail grid. The constructor sizes the slip form from the login
 * option settings and the slip item pattern. The Loaded command captures the GcSpreadGrid, stores
 * it both in a static field and in CenterSlipGrid, and attaches the grid's events to base
 * handlers. Row, bulk-input, discount and copy/paste commands are built on first access and
 * forward to base operations, ignoring input while IsBusy is set. A supplier search override
 * copies the chosen supplier into the order header, and editing is allowed only when two base
 * flags both permit it.
 */
using System;
using System.Data;
using System.Linq;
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
using Livet.Messaging.IO;
using Livet.Messaging.Windows;
using System.Reflection;
using Infragistics.Windows.Themes;

namespace PeldeRel.ViewModels
{
    public class C_2_6ViewModel : C_2ViewModel
    {
        #region メンバー変数

        /// <summary>
        /// Static, so every instance of this class shares one grid reference, and a later
        /// instance's Loaded replaces it for earlier ones too. Static fields belong to their
        /// declaring class, so C_2_7_1ViewModel's field of the same name is a separate slot.
        /// </summary>
        private static GcSpreadGrid _gCGrid;
        /// <summary>
        /// Built on the first read of GcGridLoadedCommand and reused afterwards; the command fields
        /// below follow the same lazy pattern.
        /// </summary>
        private ICommand _loadedCommand;
        private ICommand _gridMoveRowCommand;
        private ViewModelCommand _gridInsertRowCommand;
        private ViewModelCommand _gridAddRowCommand;
        private ViewModelCommand _gridDeleteRowCommand;
        private ViewModelCommand _bulkInputCommand;
        private ViewModelCommand _multiInsertRowCommand;
        private ViewModelCommand _multiAddRowCommand;
        private ViewModelCommand _discountCommand;
        private ViewModelCommand _gridRowCopyCommand;
        private ViewModelCommand _gridRowPasteCommand;
        private ViewModelCommand _gridCrearRowCommand;

        #endregion メンバー変数

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public C_2_6ViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            NameOfSelf = "発注書";
            // Prepends the slip name to the value NameOfSaveToSelf already holds, so it must run
            // only once per instance or the prefix would be doubled.
            NameOfSaveToSelf = NameOfSelf + NameOfSaveToSelf;

            //スリップフォームの調整
            SlipHeight = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 268 : 428;            // スリップフォームの高さ
            // The height is set on the line above. Pattern ids above 4 give the shorter, wider
            // form: id 5 gives height 268 and width 1060, while id 4 or lower gives 428 and 890.
            TotalWidth = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 1060 : 890;           // スリップフォームの幅
            // Scans pattern slots 1 to 11 by reflection. The pattern type must expose
            // column_name_N and an int width_N for each N, or the lookup or the unboxing cast
            // throws. A slot with a null name is skipped, and when two slots share a name the
            // later slot's width wins. Example: if column_name_4 is "amount" and width_4 is 120,
            // SummaryMiddleWidth becomes 120.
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

            // Construction ends idle, so commands accept input until GcGrid_Loaded marks the view
            // busy.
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
                    // The command parameter is handed to GcGrid_Loaded unchanged.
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

            // The parameter must be a GcSpreadGrid; anything else throws InvalidCastException
            // here, before IsBusy is raised.
            GcGrid = (GcSpreadGrid)obj;
            // Commands return at once while IsBusy is set, so input during loading is dropped. The
            // flag is cleared at the end of this method, but an exception thrown before then
            // leaves it set.
            IsBusy = true;
            // Settings are reloaded on every Loaded, so the save-dialog and low-memory flags
            // follow the stored configuration.
            SettingManager.Load();
            DispSaveDialogFlag = SettingManager.Config.ProjectSlipSupport.DispSaveDialogFlag;
            IsLowMemory = SettingManager.Config.ProjectSlipSupport.IsLowMemory;
            // Each handler is removed before being added again below, so a grid that raises Loaded
            // more than once keeps exactly one subscription per event. Removing a handler that was
            // never attached does nothing. The handlers also stay detached while the columns are
            // changed below.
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
            // CenterSlipGrid must point at this grid before the column loop below reads it.
            CenterSlipGrid = GcGrid;
            if (OnLoad)
            {
                if (SelectedTabEnum == Enums.SlipEnum.Type.order)
                {
                    // BeginInvoke queues WindowLoad on the current thread's dispatcher, so it runs
                    // after this method returns, when the handlers are attached again and IsBusy
                    // is false.
                    Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                    {
                        WindowLoad();
                    }));
                }
                // 帳票表示の場合
                if (IsEditable == false)
                {
                    // For a read-only slip, every column loses focus and each button column gets a
                    // new ButtonCellType whose only setting is the ▼ content.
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

            // Raises change notifications for the prefecture list and project detail, so the bound
            // view fetches them again.
            RaisePropertyChanged("PrefecturesList");//都道府県名
            RaisePropertyChanged("ProjectDetail");

            if (SelectedTabEnum == Enums.SlipEnum.Type.order)
            {
                // Totals are recalculated here only when the order tab is selected.
                CallCalcTotalAmount();
            }
            IsBusy = false;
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
                        // Like every command here except the move command, this one does nothing
                        // while IsBusy is set.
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
                        // false asks GridInsertRow to insert; the add command below passes true to
                        // the same method.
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
                    // The string command parameter goes straight to GridMoveRows, and this command
                    // has no IsBusy check.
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
                        // As with the row commands, false means insert and true, in
                        // MultiAddRowCommand, means add.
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
        /// 単価一括変更
        /// </summary>
        public ViewModelCommand DiscountCommand
        {
            get
            {
                return _discountCommand
                    ?? (_discountCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                            return;
                        DiscountAmount();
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
        #endregion コマンド

        protected override void DSupliiersSearch()
        {
            // Limits the search to suppliers, with customer_flag 0 and supplier_flag 1.
            var con = new m_suppliersCondition();
            con.customer_flag = 0;
            con.supplier_flag = 1;
            // The search view model is disposed when the using block ends, after its ReturnModel
            // has been read.
            using (var viewModel = new Z_2_1ViewModel(con, 0))
            {
                // ReturnModel is read as soon as Raise returns, so the result must already be set
                // by the time the transition hands back control.
                this.Messenger.Raise(
                    new TransitionMessage(viewModel,
                        "SuppliersSearchCommand"));
                // Only return code 0 is handled; any other code leaves the order header unchanged,
                // as does a null DataClass.
                switch (viewModel.ReturnModel.ReturnCode)
                {
                    case 0:
                        var suppliersModel = (m_suppliers)viewModel.ReturnModel.DataClass;
                        if (suppliersModel != null)
                        {
                            //取得したデータをモデルに設定する

                            ProjectDetail.t_project_slip_order_header.d_supplier_name = suppliersModel.supplier_name;
                            ProjectDetail.t_project_slip_order_header.d_postal_code = suppliersModel.postal_code;
                            // FirstOrDefault sets SelectedPrefectures to null when no prefecture
                            // matches the supplier's m_prefecture_id.
                            ProjectDetail.t_project_slip_order_header.SelectedPrefectures = PrefecturesList.Where(x => x.id == suppliersModel.m_prefecture_id).FirstOrDefault();
                            ProjectDetail.t_project_slip_order_header.d_address_1 = suppliersModel.address_1;
                            ProjectDetail.t_project_slip_order_header.d_address_2 = suppliersModel.address_2;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Both base.IsEditable and IsEditableInNotCostTab must be true; GcGrid_Loaded reads this
        /// to lock the columns of a read-only slip.
        /// </summary>
        public override bool IsEditable
        {
            get {
                if (!base.IsEditable) return false;
                if (!IsEditableInNotCostTab) return false;
                return true;
            }
        }

    }
}
