/*
 * Backs one cost tab of a slip screen with a spreadsheet grid: the tab titled by
 * SystemSetting.cost_tab_name2 and matched by SlipEnum.Type.cost2. The constructor sets captions
 * and layout sizes from the login option setting and the slip item pattern, before any grid
 * exists. When the view fires GcGridLoadedCommand, GcGrid_Loaded takes the grid and reattaches the
 * grid event handlers. It also locks the columns when editing is not allowed, and starts the first
 * load and total calculation when this tab is the selected one. The remaining commands pass
 * toolbar and menu actions on to row operations such as insert, delete, copy, paste, sort and bulk
 * supplier, and each ViewModelCommand among them does nothing while IsBusy is true.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WinForms = System.Windows.Forms;
using Livet.Commands;
using PeldeRel.Models;
using PeldeRel.Infrastructures;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using GrapeCity.Windows.SpreadGrid;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 費目_2ViewModel
    /// </summary>
    public class C_2_7_2ViewModel : C_2ViewModel
    {
        /// <summary>
        /// Static, so every instance of C_2_7_2ViewModel shares one grid reference, and a grid
        /// loaded through any instance replaces the one the others see.
        /// </summary>
        private static GcSpreadGrid _gCGrid;

        /// <summary>
        /// グリッド
        /// </summary>
        public GcSpreadGrid GcGrid
        {
            get
            {
                return _gCGrid;
            }
            set
            {
                // Skipping an unchanged reference avoids a redundant GcGrid change notification
                // when the same grid is passed in again.
                if (_gCGrid == value)
                    return;

                _gCGrid = value;

                RaisePropertyChanged("GcGrid");
            }
        }

        private ICommand _loadedCommand;
        /// <summary>
        /// グリッドロードコマンド
        /// </summary>
        public ICommand GcGridLoadedCommand
        {
            get
            {
                // Created on first read and cached, so bindings always get the same command
                // instance. Its parameter goes unchanged to GcGrid_Loaded, which casts it to
                // GcSpreadGrid, so the view must pass the grid control itself.
                if (_loadedCommand == null)
                    _loadedCommand = new RelayCommand<object>(GcGrid_Loaded);
                return _loadedCommand;
            }
        }

        /// <summary>
        /// Caption of this cost tab, read once in the constructor and exposed read-only through
        /// Cost_tab_name.
        /// </summary>
        private string _cost_tab_name;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public C_2_7_2ViewModel()
        {
            //ダイスパッチャー取得
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            //カテゴリー名取得
            //  ～：タイトル表示
            _cost_tab_name = SystemSetting.cost_tab_name2;
            // Prefixes the tab caption onto whatever NameOfSaveToSelf already holds when the
            // constructor runs, so the save name carries the tab title.
            NameOfSaveToSelf = _cost_tab_name + NameOfSaveToSelf;
            // The same caption also becomes the label used for print menu D3.
            NameOfPrintMenuD3 = _cost_tab_name;

            //各金額の枠長さを取得(【契約】や【実行】の金額の枠長さなど)
            SlipHeight = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 268 : 428;
            // Together with SlipHeight above, the pattern id picks one of two layouts: an id of 5
            // or more gives height 268 and width 1060, while 4 or less, including 0, gives height
            // 428 and width 890.
            TotalWidth = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 1060 : 890;
            // Scans the eleven numbered column slots of SlipItemPatterns by reflection, reading
            // column_name_N and, on a match, width_N for the same N. Every property from
            // column_name_1 to column_name_11 and from width_1 to width_11 must exist, because
            // GetProperty returns null for an unknown name and the chained GetValue call would
            // then throw.
            for (int slip_item_index = 1; slip_item_index <= 11; slip_item_index++)
            {
                // A slot whose column name is null is skipped, so its width is never read.
                if (SlipItemPatterns.GetType().GetProperty("column_name_" + slip_item_index).GetValue(SlipItemPatterns) != null)
                {
                    if (SlipItemPatterns.GetType().GetProperty("column_name_" + slip_item_index).GetValue(SlipItemPatterns).ToString() == "amount")
                    {
                        // The slot named amount sets the middle summary width. For example, if
                        // column_name_4 is amount and width_4 is 120, SummaryMiddleWidth becomes
                        // 120. If two slots were named amount, the later one wins. The width
                        // property must hold an int for the cast to succeed.
                        SummaryMiddleWidth = (int)SlipItemPatterns.GetType().GetProperty("width_" + slip_item_index).GetValue(SlipItemPatterns);
                    }
                    if (SlipItemPatterns.GetType().GetProperty("column_name_" + slip_item_index).GetValue(SlipItemPatterns).ToString() == "remark")
                    {
                        // The remark slot sets the end summary width in the same way. If no slot
                        // is named amount or remark, the matching width keeps the value it had
                        // before the loop.
                        SummaryEndWidth = (int)SlipItemPatterns.GetType().GetProperty("width_" + slip_item_index).GetValue(SlipItemPatterns);
                    }
                }
            }

            // Clears the busy flag, so the commands below accept input until a grid load begins.
            IsBusy = false;
        }

        /// <summary>
        /// Gridの設定
        /// </summary>
        /// <param name="obj"></param>
        public void GcGrid_Loaded(object obj)
        {
            // The cast requires the command parameter to be a GcSpreadGrid; any other object
            // throws InvalidCastException here.
            GcGrid = (GcSpreadGrid)obj;

            // Stays true for the whole setup, so commands that return early on IsBusy drop clicks
            // that arrive before the handlers and data are ready.
            IsBusy = true;

            #region 設定読み込み

            // Settings are reloaded on every grid load, so the save dialog and low memory options
            // in effect are the ones on disk at that moment.
            SettingManager.Load();
            DispSaveDialogFlag = SettingManager.Config.ProjectSlipSupport.DispSaveDialogFlag;
            IsLowMemory = SettingManager.Config.ProjectSlipSupport.IsLowMemory;

            #endregion

            #region イベントの定義取消

            // Detaching first means each handler is attached once per load rather than piling up
            // when Loaded fires again for the same grid; removing a handler that is not attached
            // has no effect.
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

            #endregion

            // メンバにコピー
            CenterSlipGrid = GcGrid;

            //仮に結合できた場合、
            if (OnLoad)
            {
                // タブが選択された状態で呼ばれた場合、レイアウト再配置で高さがずれるのを阻止するため、表示可能になったタイミングで呼び出す。
                if (SelectedTabEnum == SlipEnum.Type.cost2)
                {
                    // BeginInvoke only queues WindowLoad on the dispatcher, so it runs after this
                    // method returns. By then the handlers are attached, CallCalcTotalAmount has
                    // run and IsBusy is false again.
                    System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                    {
                        WindowLoad();// 呼び出してよいのはタブが選択された状態のときのみ
                    }));
                }

                // ① 仕訳入力権限
                if (IsEditable == false)
                {
                    // Walks CenterSlipGrid, which was set to the loaded grid just above. When
                    // IsEditable is false, every column becomes unfocusable, and each column with
                    // a ButtonCellType gets a new ButtonCellType showing the arrow; settings of
                    // the old button cell type are not carried over.
                    foreach (var column in CenterSlipGrid.Columns)
                    {
                        column.Focusable = false;
                        if (column.CellType is ButtonCellType)
                        {
                            column.CellType = new ButtonCellType() { Content = "▼" }; // ボタンに▼を入れる（無いとEnterしても開いてくれない）
                        }
                    }
                }
            }

            #region イベントの定義

            // The same handlers are attached again after the detach above, so this instance ends
            // with one subscription to each grid event.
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

            #endregion

            // メンバにコピー
            CenterSlipGrid = GcGrid;

            //初期モード設定
            InitialGrossProfitCalcKubun(0);

            // コリドーへグリッドデータセット
            RaisePropertyChanged("ProjectDetail");

            // ③ 初期の場合、
            if (SelectedTabEnum == SlipEnum.Type.cost2)
            {
                //合計金額計算
                CallCalcTotalAmount();
            }

            // Cleared at the end of setup; the WindowLoad queued earlier still runs after this,
            // with IsBusy already false.
            IsBusy = false;
        }

        /// <summary>
        /// システム設定取得
        /// </summary>
        public m_system_settings SystemSettings
        {
            get
            {
                return SystemSetting;
            }
        }

        /// <summary>
        /// カテゴリー名
        /// </summary>
        public string Cost_tab_name
        {
            get
            {
                return _cost_tab_name;
            }
        }

        /// <summary>
        /// 編集可能フラグ
        /// </summary>
        public override bool IsEditable
        {
            get
            {
                // Editing needs both flags. For example, if base.IsEditable is true but
                // IsEditableInCostTab is false, the result is false, and GcGrid_Loaded then locks
                // the columns.
                return base.IsEditable && IsEditableInCostTab;
            }
        }

        /// <summary>
        /// 繰入行
        /// </summary>
        private ViewModelCommand _gridCrearRowCommand;
        /// <summary>
        /// Built once on first read, like every ViewModelCommand here. Its action returns at once
        /// while IsBusy is true, so clicks during a grid load are dropped, not queued.
        /// </summary>
        public ViewModelCommand GridCrearRowCommand
        {
            get
            {
                if (_gridCrearRowCommand == null)
                {
                    _gridCrearRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; // 処理中は何もしない

                        GridCrearRow();
                    });
                }
                return _gridCrearRowCommand;
            }
        }

        /// <summary>
        /// 行挿入
        /// </summary>
        private ViewModelCommand _gridInsertRowCommand;
        public ViewModelCommand GridInsertRowCommand
        {
            get
            {
                if (_gridInsertRowCommand == null)
                {
                    _gridInsertRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; // 処理中は何もしない

                        // GridInsertRow runs with its default argument, whereas the add command
                        // below passes true. Once the row is in place, the parameterless
                        // SelectionChanged is called directly.
                        GridInsertRow();
                        SelectionChanged();
                    });
                }
                return _gridInsertRowCommand;
            }
        }

        /// <summary>
        /// 行追加
        /// </summary>
        private ViewModelCommand _gridAddRowCommand;
        public ViewModelCommand GridAddRowCommand
        {
            get
            {
                if (_gridAddRowCommand == null)
                {
                    _gridAddRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; // 処理中は何もしない

                        // Same sequence as the insert command, except that GridInsertRow receives
                        // true.
                        GridInsertRow(true);
                        SelectionChanged();
                    });
                }
                return _gridAddRowCommand;
            }
        }

        /// <summary>
        /// 行削除（動作変更）
        /// </summary>
        private ViewModelCommand _gridDeleteRowCommand;
        public ViewModelCommand GridDeleteRowCommand
        {
            get
            {
                if (_gridDeleteRowCommand == null)
                {
                    _gridDeleteRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; // 処理中は何もしない

                        // Deletes without any confirmation prompt, unlike the bulk supplier
                        // command.
                        GridDeleteRow();
                    });
                }
                return _gridDeleteRowCommand;
            }
        }

        private ICommand _gridMoveRowCommand;
        /// <summary>
        /// グリッド行移動
        /// </summary>
        public ICommand GridMoveRowCommand
        {
            get
            {
                // The string parameter from the binding goes straight to GridMoveRows; unlike the
                // ViewModelCommand properties, this command does not check IsBusy itself.
                if (_gridMoveRowCommand == null)
                    _gridMoveRowCommand = new RelayCommand<string>(GridMoveRows);
                return _gridMoveRowCommand;
            }
        }

        private ViewModelCommand _bulkInputCommand;
        /// <summary>
        /// 自社検索
        /// </summary>
        public ViewModelCommand BulkInputCommand
        {
            get
            {
                // The ?? form creates the command on first read and returns the cached one
                // afterwards, the same lazy pattern as the if-null blocks above.
                return _bulkInputCommand
                    ?? (_bulkInputCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; // 処理中は何もしない

                        SelectBulkInput();
                    }));
            }
        }

        private ViewModelCommand _bulkSupplierCommand;
        /// <summary>
        /// 一　括　仕　入　先
        /// </summary>
        public ViewModelCommand BulkSupplierCommand
        {
            get
            {
                return _bulkSupplierCommand
                    ?? (_bulkSupplierCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; // 処理中は何もしない

                        // Warns that rows which already have a supplier will be overwritten with
                        // the standard supplier from the own product number, with Button1 as the
                        // default. Only a No answer cancels; any other result goes on to
                        // BulkSupplier.
                        if (ShowMessage.ShowQuestionMessages(PeldeRel.Enums.MessageQuestion.Q9999, 
                            new String[] { "仕入先設定済みの行は\r\n再度自社品番内の標準仕入先で上書きされます。" }, WinForms.MessageBoxDefaultButton.Button1) == WinForms.DialogResult.No)
                        {
                            return;
                        }

                        BulkSupplier();
                    }));
            }
        }

        #region 複数行挿入　複数行追加　グリッドコピー　グリッド貼付
        /// <summary>
        /// 複数行挿入
        /// </summary>
        private ViewModelCommand _multiInsertRowCommand;
        public ViewModelCommand MultiInsertRowCommand
        {
            get
            {
                // Calls MultiInputRows with its default argument, while the multiple-add command
                // below passes true, mirroring the GridInsertRow pair.
                return _multiInsertRowCommand
                    ?? (_multiInsertRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; // 処理中は何もしない

                        MultiInputRows();
                    }));
            }
        }

        /// <summary>
        /// 複数行追加
        /// </summary>
        private ViewModelCommand _multiAddRowCommand;
        public ViewModelCommand MultiAddRowCommand
        {
            get
            {
                return _multiAddRowCommand
                    ?? (_multiAddRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; // 処理中は何もしない

                        MultiInputRows(true);
                    }));
            }
        }

        /// <summary>
        /// グリッドコピー
        /// </summary>
        private ViewModelCommand _gridRowCopyCommand;
        public ViewModelCommand GridRowCopyCommand
        {
            get
            {
                return _gridRowCopyCommand
                    ?? (_gridRowCopyCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; // 処理中は何もしない

                        GridRowCopy();
                    }));
            }
        }

        /// <summary>
        /// グリッド貼付
        /// </summary>
        private ViewModelCommand _gridRowPasteCommand;
        public ViewModelCommand GridRowPasteCommand
        {
            get
            {
                return _gridRowPasteCommand
                    ?? (_gridRowPasteCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; // 処理中は何もしない

                        GridRowPaste();
                    }));
            }
        }
        #endregion

        private ViewModelCommand _deleteUnlinkRowCommand;

        /// <summary>
        /// リンクのない行を削除
        /// </summary>
        public ViewModelCommand DeleteUnlinkRowCommand
        {
            get
            {
                return _deleteUnlinkRowCommand
                    ?? (_deleteUnlinkRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; // 処理中は何もしない

                        // GrossProfitCalcKubun is read when the command runs, not when the lambda
                        // is created, so the current calculation mode is passed each time.
                        DeleteUnlinkRow(GrossProfitCalcKubun);
                    }));
            }
        }

        private ViewModelCommand _sortCommand;
        /// <summary>
        /// ソート
        /// </summary>
        public ViewModelCommand SortCommand
        {
            get
            {
                return _sortCommand
                    ?? (_sortCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; // 処理中は何もしない

                        SortCenterSlipGrid();
                    }));
            }
        }
    }
}
