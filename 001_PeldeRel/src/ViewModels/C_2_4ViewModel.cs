/*
 * Runs the provisional sales invoice screen's spreadsheet grid. The view's loaded command passes
 * the GcSpreadGrid to GcGrid_Loaded. That method reloads settings and reconnects the grid events
 * to handlers in C_2ViewModel. It also locks the columns when the slip is read-only, and on the
 * temporary tab it recalculates totals and queues WindowLoad. Each toolbar command is built once,
 * cached, and calls a base-class grid routine only while IsBusy is false. IsBusy is set true in
 * the constructor and cleared only at the end of GcGrid_Loaded, so those guarded commands do
 * nothing until the grid has loaded.
 */
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Views;
using Livet.Commands;
using Livet.Messaging;
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    public class C_2_4ViewModel : C_2ViewModel
    {
        // スプレッドシート
        private static GcSpreadGrid _gCGrid;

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

        public C_2_4ViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            NameOfSelf = "仮売上請求書";
            // NameOfSaveToSelf already holds a value from the base class, and the screen name is
            // put in front of it. Running this a second time on the same instance would add the
            // name twice.
            NameOfSaveToSelf = NameOfSelf + NameOfSaveToSelf;
            // A pattern id above 4 picks the shorter, wider layout. For example, id 5 gives height
            // 268 and width 1060, while id 4 or lower gives height 428 and width 890.
            SlipHeight = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 268 : 428;
            TotalWidth = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 1060 : 890;

            // Reflection walks the numbered slots column_name_1 to column_name_11 and their
            // matching width_N. The pattern's runtime type must have all eleven of each, and each
            // width_N must hold a boxed int or the cast fails.
            var patternType = ((object)SlipItemPatterns).GetType();
            for (int i = 1; i <= 11; i++)
            {
                var columnName = patternType.GetProperty("column_name_" + i.ToString()).GetValue(SlipItemPatterns);
                // Empty slots are skipped. If column_name_3 is "amount" and width_3 is 120,
                // SummaryMiddleWidth becomes 120. If several slots have the same name, the
                // highest-numbered one wins because later assignments overwrite earlier ones.
                if (columnName == null)
                {
                    continue;
                }
                if (columnName.ToString() == "amount")
                {
                    SummaryMiddleWidth = (int)patternType.GetProperty("width_" + i.ToString()).GetValue(SlipItemPatterns);
                }
                if (columnName.ToString() == "remark")
                {
                    SummaryEndWidth = (int)patternType.GetProperty("width_" + i.ToString()).GetValue(SlipItemPatterns);
                }
            }

            // Keeps every IsBusy-guarded command inactive until GcGrid_Loaded finishes and sets
            // IsBusy back to false.
            IsBusy = true;
        }

        /// <summary>
        /// GC
        /// </summary>
        public GcSpreadGrid GcGrid
        {
            // The backing field is static, so every instance of this view model shares whichever
            // grid was assigned last.
            get { return _gCGrid; }
            set
            {
                // Change notification is raised only when a different grid instance is assigned.
                if (_gCGrid == value)
                {
                    return;
                }
                _gCGrid = value;
                RaisePropertyChanged("GcGrid");
            }
        }

        public ICommand GcGridLoadedCommand
        {
            // The view passes the grid control itself as the command parameter. The command is
            // created on first access, cached, and has no IsBusy check of its own.
            get { return _loadedCommand ?? (_loadedCommand = new RelayCommand<object>(GcGrid_Loaded)); }
        }

        public void GcGrid_Loaded(object obj)
        {
            GcGrid = (GcSpreadGrid)obj;
            IsBusy = true;

            // Settings are reloaded on every load, so the save-dialog and low-memory flags follow
            // the current configuration.
            SettingManager.Load();
            DispSaveDialogFlag = SettingManager.Config.ProjectSlipSupport.DispSaveDialogFlag;
            IsLowMemory = SettingManager.Config.ProjectSlipSupport.IsLowMemory;

            // Each handler is removed before it is added again below. Removing a handler that
            // isn't attached does nothing, so repeated Loaded calls still leave one subscription
            // per event. The column changes in between also run with these handlers detached.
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

            CenterSlipGrid = GcGrid;

            // Both the queued window load and the read-only column locking depend on the
            // base-class OnLoad flag.
            if (OnLoad)
            {
                if (SelectedTabEnum == SlipEnum.Type.temporary)
                {
                    // BeginInvoke queues WindowLoad on the current dispatcher. It therefore runs
                    // after this method returns: after CallCalcTotalAmount, with the handlers
                    // reattached and IsBusy already false.
                    Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                    {
                        WindowLoad();
                    }));

                }
                if (!IsEditable)
                {
                    // For a read-only slip, every column stops taking focus. Each button column
                    // gets a new ButtonCellType showing ▼, which replaces the old cell type object
                    // and any settings it held.
                    foreach (var column in CenterSlipGrid.Columns)
                    {
                        column.Focusable = false;
                        if (column.CellType is ButtonCellType)
                        {
                            column.CellType = new ButtonCellType()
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

            // Tells bindings to re-read the bank account list and slip detail now that the grid is
            // connected.
            RaisePropertyChanged("BankAccountList");
            RaisePropertyChanged("ProjectDetail");

            if (SelectedTabEnum == SlipEnum.Type.temporary)
            {
                // Totals are recalculated here, synchronously, only on the temporary-slip tab.
                CallCalcTotalAmount();
            }

            IsBusy = false;
        }

        public ViewModelCommand GridCrearRowCommand
        {
            get
            {
                if (_gridCrearRowCommand == null)
                {
                    // As with each command below except GridMoveRowCommand, the action is created
                    // once, cached, and ignored while IsBusy is true.
                    _gridCrearRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy)
                        {
                            return;
                        }

                        GridCrearRow();
                    });
                }
                return _gridCrearRowCommand;
            }
        }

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

                        GridInsertRow();
                        // Calls the selection handler directly so its selection-based processing
                        // runs after the insert, just as it would after a grid selection event.
                        SelectionChanged();
                    });
                }
                return _gridInsertRowCommand;
            }
        }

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

                        // Identical to GridInsertRowCommand, except that GridInsertRow receives
                        // true.
                        GridInsertRow(true);
                        SelectionChanged();
                    });
                }
                return _gridAddRowCommand;
            }
        }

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

                        GridDeleteRow();
                    });
                }
                return _gridDeleteRowCommand;
            }
        }

        // 行移動
        public ICommand GridMoveRowCommand
        {
            // Passes the command parameter string unchanged to GridMoveRows. Unlike the other row
            // commands, nothing is checked here while the view model is busy.
            get { return _gridMoveRowCommand ?? (_gridMoveRowCommand = new RelayCommand<string>(GridMoveRows)); }
        }

        public ViewModelCommand BulkInputCommand
        {
            get
            {
                return _bulkInputCommand ?? (_bulkInputCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    SelectBulkInput();
                }
                ));
            }
        }

        public ViewModelCommand MultiInsertRowCommand
        {
            get
            {
                return _multiInsertRowCommand ?? (_multiInsertRowCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    MultiInputRows();
                }
                ));
            }
        }

        public ViewModelCommand MultiAddRowCommand
        {
            get
            {
                return _multiAddRowCommand ?? (_multiAddRowCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    // Identical to MultiInsertRowCommand, except that MultiInputRows receives
                    // true.
                    MultiInputRows(true);
                }
                ));
            }
        }

        // 値引入力
        public ViewModelCommand DiscountCommand
        {
            get
            {
                return _discountCommand ?? (_discountCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    DiscountAmount();
                }
                ));
            }
        }

        /// <summary>
        /// コピー
        /// </summary>
        public ViewModelCommand GridRowCopyCommand
        {
            get
            {
                return _gridRowCopyCommand ?? (_gridRowCopyCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    GridRowCopy();
                }
                ));
            }
        }

        /// <summary>
        /// ペースト
        /// </summary>
        public ViewModelCommand GridRowPasteCommand
        {
            get
            {
                return _gridRowPasteCommand ?? (_gridRowPasteCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    GridRowPaste();
                }
                ));
            }
        }


        #region フォームの制御   

        /// <summary>
        /// GUI制御に使用する
        /// </summary>
        public override bool IsEditable
        {
            get
            {
                // The checks short-circuit in order: base rule first, then the cost-tab condition.
                // The slip is editable only when both allow it.
                if (!base.IsEditable)
                    return false;
                if (!IsEditableInNotCostTab)
                    return false;
                return true;
            }
        }
        #endregion
    }

}
