/*
 * Binds the advance-payment invoice (前受金請求書) slip editor to a GcSpreadGrid, following the same
 * flow as the sale slip view model but keyed to the advance tab. The grid's Loaded command stores
 * the grid in a static field shared by all instances of this class, reloads settings, and detaches
 * then re-attaches the inherited grid handlers around the read-only column setup. Row, bulk-input,
 * discount and copy/paste commands are created lazily, and all of them except row moving ignore
 * calls while IsBusy is set. Editability and lock marks depend on the advance status, and the
 * constructor derives layout sizes from the pattern id and the amount and remark column widths.
 */
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Views;
using Livet.Commands;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// アイテム編集ビューのバインド用オブジェクトです
    /// 前受金請求書
    /// </summary>
    public class C_2_3ViewModel : C_2ViewModel
    {
        /// <summary>
        /// Static: every C_2_3ViewModel instance shares this one grid reference, and the most
        /// recent load replaces it for all of them.
        /// </summary>
        private static GcSpreadGrid _gCGrid;

        /// <summary>
        /// GcGrid 取得/設定
        /// </summary>
        public GcSpreadGrid GcGrid
        {
            get
            {
                return _gCGrid;
            }

            set
            {
                // Reference comparison; setting the same grid again raises no notification.
                if (_gCGrid == value)
                    return;
                _gCGrid = value;
                RaisePropertyChanged("GcGrid");
            }
        }

        private ICommand _loadedCommand;

        public ICommand GcGridLoadedCommand
        {
            get
            {
                // Built once and reused; the loaded grid is delivered as the command parameter.
                if (this._loadedCommand == null)
                    this._loadedCommand = new RelayCommand<object>(GcGrid_Loaded);
                return this._loadedCommand;
            }
        }

        /// <summary>
        /// 内訳スプレッドイベントイベント通知
        /// </summary>
        /// <param name="obj">The object.</param>
        public void GcGrid_Loaded(object obj)
        {
            // The cast throws for a parameter that is not a GcSpreadGrid, and a null one fails at
            // the first handler detach.
            GcGrid = (GcSpreadGrid)obj; // セット
            // Busy for the whole method, so the IsBusy-guarded commands do nothing until the last
            // line.
            IsBusy = true;
            // 設定XMLファイルを取得する
            SettingManager.Load();
            // 登録確認ダイアログ利用可否
            DispSaveDialogFlag = SettingManager.Config.ProjectSlipSupport.DispSaveDialogFlag;
            // ローメモリモード
            IsLowMemory = SettingManager.Config.ProjectSlipSupport.IsLowMemory;

            #region 内訳スプレッド
            // 内訳スプレッドイベントハンドラ定義
            GcGrid.EditElementShowing -= EditElementShowing;
            // Detaching before re-attaching keeps exactly one subscription per event when Loaded
            // fires repeatedly, because removing an unattached handler in C# has no effect.
            GcGrid.CellEditEnding -= CellEditEnding;
            // 内訳詳細にマウス右クリックイベントハンドラを追加
            GcGrid.MouseRightButtonUp -= MouseRightButtonUp;
            GcGrid.KeyUp -= CenterSlipGrid_KeyUp;
            // リサイズ終了時にイベントハンドラを追加
            GcGrid.ResizeEnded -= ResizeEnded;
            GcGrid.CellValueChanging -= CellValueChanging;
            GcGrid.CellValueChanged -= CellValueChanged;
            GcGrid.PreviewKeyDown -= PreviewKeyDown;
            GcGrid.SelectionChanged -= SelectionChanged;
            GcGrid.CellEnter -= CellEntered;
            GcGrid.CellLeave -= CellLeave;
            // Assigned before the OnLoad block so the column loop reads the grid just received.
            CenterSlipGrid = GcGrid;
            #endregion

            if (OnLoad)
            {
                if(SelectedTabEnum == SlipEnum.Type.advance) {
                    // Only for the advance tab, and posted to the current thread's dispatcher, so
                    // WindowLoad runs after this method returns, with the handlers attached and
                    // IsBusy already false.
                    Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                    {
                        WindowLoad();
                    }));
                }

                // When the slip is read-only, each column loses focus and each button column gets
                // a new ButtonCellType with "▼", replacing its previous cell type. This is done
                // while the grid handlers are detached.
                if (!IsEditable)
                {
                    foreach (var x in CenterSlipGrid.Columns)
                    {
                        x.Focusable = false;

                        if (x.CellType is ButtonCellType)
                        {
                            x.CellType = new ButtonCellType()
                            {
                                Content = "▼"
                            };
                        }
                    }
                }
            }
            #region 内訳スプレッド
            // 内訳スプレッドイベントハンドラ定義
            GcGrid.EditElementShowing += EditElementShowing;
            // セル編集確定前イベントハンドラを追加
            GcGrid.CellEditEnding += CellEditEnding;
            // 内訳詳細にマウス右クリックイベントハンドラを追加
            GcGrid.MouseRightButtonUp += MouseRightButtonUp;
            GcGrid.KeyUp += CenterSlipGrid_KeyUp;
            // リサイズ終了時にイベントハンドラを追加
            GcGrid.ResizeEnded += ResizeEnded;
            GcGrid.CellValueChanging += CellValueChanging;
            GcGrid.CellValueChanged += CellValueChanged;
            GcGrid.PreviewKeyDown += PreviewKeyDown;
            GcGrid.SelectionChanged += SelectionChanged;
            GcGrid.CellEnter += CellEntered;
            GcGrid.CellLeave += CellLeave;
            // Grid events reach this view model again from here.
            CenterSlipGrid = GcGrid;
            #endregion

            // Unlike the sale slip, this slip also notifies BankAccountList, and both
            // notifications are raised whether or not the values changed.
            RaisePropertyChanged(nameof(BankAccountList));
            RaisePropertyChanged(nameof(ProjectDetail));

            if(SelectedTabEnum == SlipEnum.Type.advance)
            {
                // Totals are recalculated only when the advance tab is selected, the same test
                // used for WindowLoad.
                CallCalcTotalAmount();
            }

            IsBusy = false;
        }

        /// <summary>
        /// グリッド行をクリア
        /// </summary>

        public ViewModelCommand GridCrearRowCommand
        {
            get
            {
                // Lazily created and cached; returns without effect while IsBusy is true.
                if (_gridCrearRowCommand == null)
                {
                    _gridCrearRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        GridCrearRow(false);
                    });
                }
                return _gridCrearRowCommand;
            }
        }

        private ViewModelCommand _gridCrearRowCommand;




        /// <summary>
        /// グリッド行を追加
        /// </summary>

        public ViewModelCommand GridInsertRowCommand
        {
            get
            {
                if (_gridInsertRowCommand == null)
                {
                    _gridInsertRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        // Insert passes false and add passes true to GridInsertRow. Each then
                        // calls the parameterless SelectionChanged directly.
                        GridInsertRow(false);
                        SelectionChanged();
                    });
                }
                return _gridInsertRowCommand;
            }
        }

        private ViewModelCommand _gridInsertRowCommand;




        /// <summary>
        /// グリッド行を追加
        /// </summary>

        public ViewModelCommand GridAddRowCommand
        {
            get
            {
                if (_gridAddRowCommand == null)
                {
                    _gridAddRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        // Identical to GridInsertRowCommand except for the true flag.
                        GridInsertRow(true);
                        SelectionChanged();
                    });
                }
                return _gridAddRowCommand;
            }
        }

        private ViewModelCommand _gridAddRowCommand;




        /// <summary>
        /// グリッド行を削除
        /// </summary>

        public ViewModelCommand GridDeleteRowCommand
        {
            get
            {
                if (_gridDeleteRowCommand == null)
                {
                    _gridDeleteRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        // Deletion is left to the inherited GridDeleteRow once the IsBusy guard
                        // passes.
                        GridDeleteRow();
                    });
                }
                return _gridDeleteRowCommand;
            }
        }

        private ViewModelCommand _gridDeleteRowCommand;





        /// <summary>
        /// グリッド行を移動
        /// </summary>
        public ICommand GridMoveRowCommand
        {
            get
            {
                if (_gridMoveRowCommand == null)
                {
                    // No IsBusy guard here: the string parameter from the binding is handed
                    // directly to GridMoveRows.
                    _gridMoveRowCommand = new RelayCommand<string>(GridMoveRows);
                }
                return _gridMoveRowCommand;
            }
        }

        private ICommand _gridMoveRowCommand;




        /// <summary>
        /// 一括入力
        /// </summary>

        public ViewModelCommand BulkInputCommand
        {
            get
            {
                // The ?? form assigns and returns the new command on first access, and returns the
                // cached one afterwards.
                return _bulkInputCommand
                    ?? (_bulkInputCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        SelectBulkInput();
                    }));
            }
        }

        private ViewModelCommand _bulkInputCommand;


        /// <summary>
        /// 複数行入力
        /// </summary>

        public ViewModelCommand MultiInsertRowCommand
        {
            get
            {
                return _multiInsertRowCommand
                    ?? (_multiInsertRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        // false here and true in MultiAddRowCommand select between the two
                        // MultiInputRows behaviours.
                        MultiInputRows(false);
                    }));
            }
        }

        private ViewModelCommand _multiInsertRowCommand;



        /// <summary>
        /// 複数行追加
        /// </summary>

        public ViewModelCommand MultiAddRowCommand
        {
            get
            {
                return _multiAddRowCommand
                    ?? (_multiAddRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {

                            return;
                        }
                        MultiInputRows(true);
                    }));
            }
        }

        private ViewModelCommand _multiAddRowCommand;



        /// <summary>
        /// 値引き
        /// </summary>

        public ViewModelCommand DiscountCommand
        {
            get
            {
                return _discountCommand
                    ?? (_discountCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        // The whole discount step is delegated to the inherited DiscountAmount.
                        DiscountAmount();
                    }));
            }
        }

        private ViewModelCommand _discountCommand;


        /// <summary>
        /// コピー
        /// </summary>
        public ViewModelCommand GridRowCopyCommand
        {
            get
            {
                return _gridRowCopyCommand
                    ?? (_gridRowCopyCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        GridRowCopy();
                    }));
            }
        }

        private ViewModelCommand _gridRowCopyCommand;


        /// <summary>
        /// 貼り付け
        /// </summary>
        public ViewModelCommand GridRowPasteCommand
        {
            get
            {
                return _gridRowPasteCommand
                    ?? (_gridRowPasteCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        GridRowPaste();
                    }));
            }
        }

        private ViewModelCommand _gridRowPasteCommand;

        /// <summary>
        /// 編集可能か判定 更新権限・ステータス等
        /// </summary>
        public override bool IsEditable
        {
            // Short-circuits in order: missing update rights return false before the advance
            // status or IsEditableInNotCostTab is checked.
            get
            {
                // 更新権限確認OK
                if (!base.IsEditable)
                    return false;
                // ステータス確認OK
                if (!IsEditableStatus(SlipEnum.Type.advance))
                    return false;
                if (!IsEditableInNotCostTab)
                    return false;
                return true;
            }
        }
        /// <summary>
        /// Advance status only, with no permission check; the lock marks below depend on this value
        /// alone.
        /// </summary>
        public override bool IsEditableStatusView
        {
            get
            {
                // ステータス確認NG
                if (!IsEditableStatus(SlipEnum.Type.advance))
                    return false;
                return true;
            }
        }


        /// <summary>
        /// ロックマークが表示されるかどうか
        /// </summary>
        public override bool IsLockVisibilityFlag
        {
            get
            {
                // Exactly one lock mark shows for a non-editable status (this one when expanded,
                // the small one when collapsed), and none when the status is editable.
                if (!IsEditableStatusView && IsExpander)
                    return true;
                else
                    return false;
            }
        }

        public override bool IsSmallLockVisibilityFlag
        {
            get
            {
                if (!IsEditableStatusView && !IsExpander)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Defaults to expanded, so the large lock mark is the one shown first.
        /// </summary>
        private bool _isExpander = true;
        public bool IsExpander
        {
            get
            {
                return _isExpander;
            }
            set
            {
                // Each assignment raises all three notifications, even when the value is
                // unchanged, because both lock flags are computed from it.
                _isExpander = value;
                RaisePropertyChanged(nameof(IsSmallLockVisibilityFlag));
                RaisePropertyChanged(nameof(IsLockVisibilityFlag));
                RaisePropertyChanged(nameof(IsExpander));
            }
        }


        /// <summary>
        /// 新規作成時に呼ばれる初期化
        /// </summary>
        public C_2_3ViewModel()
        {
            // ディスパッチャを取得
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // 自身の名称を取得
            NameOfSelf = "前受金請求書";
            // The slip name is put in front of the current NameOfSaveToSelf value.
            NameOfSaveToSelf = NameOfSelf + NameOfSaveToSelf;

            // 画面サイズ参照値
            SlipHeight = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 268 : 428;
            // Shares the pattern-id test with SlipHeight above: an id above 4 gives 268/1060,
            // while 4 or less gives 428/890.
            TotalWidth = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 1060 : 890;

            // Reflection over column_name_1..column_name_11: an "amount" slot sets
            // SummaryMiddleWidth and a "remark" slot sets SummaryEndWidth from the matching
            // width_N. For example, column_name_9 = "remark" with width_9 = 200 sets
            // SummaryEndWidth to 200. Null names are skipped, and a repeated name keeps the later
            // slot's width.
            for (int index = 1; index <= 11; index++)
            {
                if (SlipItemPatterns.GetType().GetProperty("column_name_" + index).GetValue(SlipItemPatterns) != null)
                {
                    if (SlipItemPatterns.GetType().GetProperty("column_name_" + index).GetValue(SlipItemPatterns).ToString() == "amount")
                    {
                        // Unboxing cast, so width_N must contain a boxed int.
                        SummaryMiddleWidth = (int)SlipItemPatterns.GetType().GetProperty("width_" + index).GetValue(SlipItemPatterns);
                    }
                    if (SlipItemPatterns.GetType().GetProperty("column_name_" + index).GetValue(SlipItemPatterns).ToString() == "remark")
                    {
                        SummaryEndWidth = (int)SlipItemPatterns.GetType().GetProperty("width_" + index).GetValue(SlipItemPatterns);
                    }
                }
            }

            // Cleared at the end of construction so the guarded commands respond until
            // GcGrid_Loaded sets it again.
            IsBusy = false;
        }
    }
}
