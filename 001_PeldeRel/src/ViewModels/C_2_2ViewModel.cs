/*
 * Binds the order-acknowledgement (受注請書) slip editor to a GcSpreadGrid. When the grid's Loaded
 * command fires, it stores the grid in a static field shared by every instance of this class,
 * reloads settings, and re-attaches the grid event handlers inherited from the base classes,
 * detaching them first. Row editing, bulk input, discount, copy/paste and cost input are exposed
 * as commands that are built on first access. Each of them except row moving does nothing while
 * IsBusy is set, and otherwise calls inherited methods. Editability and lock-mark visibility
 * combine the base permission check with the sale status, and the constructor sizes the layout
 * from the option pattern id and the widths of the amount and remark columns.
 */
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Views;
using Livet.Commands;
using System;
using System.Windows.Threading;
using System.Windows.Input;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// アイテム編集ビューのバインド用オブジェクトです
    /// 受注請書
    /// </summary>
    public class C_2_2ViewModel : C_2ViewModel
    {
        /// <summary>
        /// Static, so one grid reference is shared by all C_2_2ViewModel instances; a load in any
        /// instance replaces it for every other one.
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
                // Reference comparison: assigning the grid already held raises no change
                // notification.
                if (_gCGrid == value)
                    return;
                _gCGrid = value;
                RaisePropertyChanged(nameof(GcGrid));
            }
        }

        private ICommand _loadedCommand;

        public ICommand GcGridLoadedCommand
        {
            get
            {
                // Built on first read and cached, so the view binds to one command instance; the
                // grid itself arrives as the command parameter.
                if (_loadedCommand == null)
                    _loadedCommand = new RelayCommand<object>(GcGrid_Loaded);
                return _loadedCommand;
            }
        }

        /// <summary>
        /// 内訳スプレッドイベントイベント通知
        /// </summary>
        /// <param name="obj">The object.</param>
        public void GcGrid_Loaded(object obj)
        {
            // Hard cast: a parameter that is not a GcSpreadGrid throws InvalidCastException, and a
            // null one makes the first handler detach below throw.
            GcGrid = (GcSpreadGrid)obj; // セット
            // IsBusy stays true until the last line of this method, so every IsBusy-guarded
            // command in this class returns immediately while the grid is being wired up.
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
            // Each handler is detached here and re-attached after the OnLoad block. Removing a
            // handler that was never attached is a no-op in C#, so a grid that raises Loaded more
            // than once still ends up with exactly one subscription per event instead of stacked
            // duplicates.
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
            // Set here as well as after re-attaching, so the OnLoad block below reads its columns
            // from the grid just received.
            CenterSlipGrid = GcGrid;
            #endregion

            if (OnLoad)
            {
                if (SelectedTabEnum == SlipEnum.Type.sale)
                {
                    // Queued on the current thread's dispatcher instead of being called directly,
                    // so WindowLoad runs after this method returns, by which time the handlers are
                    // attached again and IsBusy is false. It is only queued when the sale tab is
                    // selected.
                    Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                    {
                        WindowLoad();
                    }));
                }

                // For a read-only slip, every column becomes unfocusable and every button column
                // gets a new ButtonCellType showing "▼", which replaces its previous cell type
                // object. This happens while the grid handlers are detached.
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
            // From here on the grid events reach this view model again.
            CenterSlipGrid = GcGrid;
            #endregion

            // Notifies bindings of ProjectDetail unconditionally, after the grid is wired, whether
            // or not the value changed.
            RaisePropertyChanged(nameof(ProjectDetail));

            if(SelectedTabEnum == SlipEnum.Type.sale)
            {
                // Totals are recalculated only for the sale tab, the same condition that gates
                // WindowLoad above.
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
                // Created on first access and cached; the lambda returns at once while IsBusy is
                // true, for example during GcGrid_Loaded.
                if (_gridCrearRowCommand == null)
                {
                    _gridCrearRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        // The false flag is passed unchanged to GridCrearRow, which decides what
                        // it means.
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
                        // Insert and add differ only in this flag: false here, true in
                        // GridAddRowCommand. Both call the parameterless SelectionChanged directly
                        // after the row operation.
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
                        // Same call as GridInsertRowCommand but with true.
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
                        // Guarded by IsBusy like the other row commands; the deletion itself is
                        // done by the inherited GridDeleteRow.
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
                    // Unlike the other commands in this class, there is no IsBusy guard: the
                    // string command parameter goes straight to GridMoveRows.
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
                // Same lazy caching written with ??: the assignment inside the parentheses both
                // stores and returns the new command.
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
                        // MultiInputRows takes false here and true in MultiAddRowCommand, matching
                        // the GridInsertRow pair.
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
                        // Discount handling is done entirely by the inherited DiscountAmount.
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
        /// 原単価入力
        /// </summary>
        public ViewModelCommand CostInputCommand
        {
            get
            {
                return _costInputCommand
                    ?? (_costInputCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return;
                        // The checks run in order: busy, the cost-input feature flag, then an
                        // active row. An ActiveRowIndex below zero means no row is active, so the
                        // list indexer below is never reached with -1.
                        if (!IsCostInputFunctionFlag)
                            return;
                        if (CenterSlipGrid.ActiveRowIndex < 0) return;
                        // ItemsSource is cast to List<t_project_slip_details>, and the grid's
                        // active row index is used as the list index. The item at that index is
                        // then passed with 2 to CostInputWindow.
                        var itemDetail = ((System.Collections.Generic.List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[CenterSlipGrid.ActiveRowIndex];
                        CostInputWindow(2, itemDetail);

                    }));
            }
        }

        private ViewModelCommand _costInputCommand;

        /// <summary>
        /// 編集可能か判定 更新権限・ステータス等
        /// </summary>
        public override bool IsEditable
        {
            // All three checks must pass, and they short-circuit in order: a user without update
            // rights gets false before the sale status or IsEditableInNotCostTab is examined.
            get
            {
                // 更新権限確認OK
                if (!base.IsEditable)
                    return false;
                // ステータス確認OK
                if (!IsEditableStatus(SlipEnum.Type.sale))
                    return false;
                if (!IsEditableInNotCostTab)
                    return false;
                return true;
            }
        }
        /// <summary>
        /// Checks the sale status only, ignoring permission and IsEditableInNotCostTab. The lock
        /// marks below depend solely on this value.
        /// </summary>
        public override bool IsEditableStatusView
        {
            get
            {
                // ステータス確認NG
                if (!IsEditableStatus(SlipEnum.Type.sale))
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
                // At most one of this flag and IsSmallLockVisibilityFlag is true. A non-editable
                // status with IsExpander true shows this mark, with IsExpander false it shows the
                // small one, and an editable status shows neither.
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
        /// Starts expanded, so a slip with a non-editable status initially shows the large lock
        /// mark.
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
                // There is no equality check, so every assignment raises all three notifications,
                // including both lock flags that are derived from this value.
                _isExpander = value;
                RaisePropertyChanged(nameof(IsSmallLockVisibilityFlag));
                RaisePropertyChanged(nameof(IsLockVisibilityFlag));
                RaisePropertyChanged(nameof(IsExpander));
            }
        }

        public override bool IsChangeStatus
        {
            get
            {
                // True only for status 3 or 4. A null ProjectDetail makes both lifted comparisons
                // true (null != 3), so the getter returns false.
                if (ProjectDetail?.status != 3 && ProjectDetail?.status != 4)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 新規作成時に呼ばれる初期化
        /// </summary>
        public C_2_2ViewModel()
        {
            // ディスパッチャを取得
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // 自身の名称を取得
            NameOfSelf = "受注請書";
            // Prepends the slip name to whatever NameOfSaveToSelf already holds when this line
            // runs.
            NameOfSaveToSelf = NameOfSelf + NameOfSaveToSelf;

            // 画面サイズ参照値
            SlipHeight = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 268 : 428;
            // SlipHeight above and TotalWidth use the same test on the pattern id: an id above 4
            // gives 268 and 1060, otherwise 428 and 890. For example, id 5 gives 268/1060 and id 4
            // gives 428/890.
            TotalWidth = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 1060 : 890;

            // Looks up column_name_1 through column_name_11 by reflection. A slot whose name is
            // "amount" supplies SummaryMiddleWidth from width_N, and one named "remark" supplies
            // SummaryEndWidth. For example, column_name_3 = "amount" with width_3 = 120 sets
            // SummaryMiddleWidth to 120. Null slots are skipped, and when a name repeats the
            // higher index wins.
            for (int index = 1; index <= 11; index++)
            {
                if (SlipItemPatterns.GetType().GetProperty("column_name_" + index).GetValue(SlipItemPatterns) != null)
                {
                    if (SlipItemPatterns.GetType().GetProperty("column_name_" + index).GetValue(SlipItemPatterns).ToString() == "amount")
                    {
                        // The (int) cast unboxes, so width_N must hold a boxed int.
                        SummaryMiddleWidth = (int)SlipItemPatterns.GetType().GetProperty("width_" + index).GetValue(SlipItemPatterns);
                    }
                    if (SlipItemPatterns.GetType().GetProperty("column_name_" + index).GetValue(SlipItemPatterns).ToString() == "remark")
                    {
                        SummaryEndWidth = (int)SlipItemPatterns.GetType().GetProperty("width_" + index).GetValue(SlipItemPatterns);
                    }
                }
            }

            // Reset at the end of construction so the guarded commands respond until a grid load
            // sets it again.
            IsBusy = false;
        }
    }
}
