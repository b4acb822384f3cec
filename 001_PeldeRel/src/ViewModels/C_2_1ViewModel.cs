/*
 * Drives the estimate slip screen. The constructor sets the screen names, picks the total width
 * from the slip item pattern id, and reads the amount and remark column widths from the item
 * pattern by reflection. When the grid's Loaded command fires, GcGrid_Loaded stores the grid and
 * loads settings. It then detaches and reattaches the grid event handlers, and on load may
 * schedule WindowLoad, lock columns and start a one-time background expiry check. The row, copy,
 * discount and cost commands are created lazily and forward to inherited methods, mostly ignoring
 * input while IsBusy is set. Editability combines the inherited project check with the estimate
 * status.
 */
using System.Windows.Controls.Primitives;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Views;
using Livet.Commands;
using NLog;
using Spire.Pdf;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using CSharpControls;
using GrapeCity.ActiveReports.Export.Pdf;
using GrapeCity.ActiveReports.Export.Pdf.Section;
using GrapeCity.Windows.SpreadGrid;
using Label = System.Windows.Controls.Label;
using PdfPageSettings = Spire.Pdf.PdfPageSettings;
using System.Threading.Tasks;
using Application = System.Windows.Forms.Application;
using Keys = System.Windows.Forms.Keys;
using PeldeRel.Properties;
using Slip = PeldeRel.Models.t_project_slip_details;
using SlipHeader = PeldeRel.Models.t_project_slip_headers;
using System.Windows.Forms;
using PeldeRel.Controls;

namespace PeldeRel.ViewModels
{
    public class C_2_1ViewModel : C_2ViewModel
    {
        #region Process

        /// <summary>
        /// Static, so every instance of this view model shares one grid, and setting GcGrid on any
        /// instance replaces it for all of them.
        /// </summary>
        private static GcSpreadGrid _gCGrid;
        /// <summary>
        /// Turns true once the background expiry check has been started, so later Loaded events on
        /// this instance do not start it again.
        /// </summary>
        private bool IsInfoExpiredEstimate;

        private ICommand _loadedCommand;

        public C_2_1ViewModel()
        {
            // Captures the constructing thread's dispatcher so AfterOpen, which runs on a pool
            // thread, can show its message on the UI thread.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            NameOfSelf = "見積書";
            // Prefixes the screen name onto the inherited NameOfSaveToSelf value rather than
            // replacing it.
            NameOfSaveToSelf = NameOfSelf + NameOfSaveToSelf;
            // Pattern ids above 4 use the wide 1060 layout; for example, id 5 gives 1060 and id 4
            // gives 890.
            TotalWidth = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 1060 : 890;

            //明細パターンの列名から金額・備考の幅を取得
            for (var i = 1; i <= 11; i++)
            {
                // Scans the eleven numbered column_name_N properties by reflection; a null name
                // marks an unused slot and is skipped.
                var columnName = SlipItemPatterns.GetType().GetProperty("column_name_" + i).GetValue(SlipItemPatterns);
                if (columnName == null) continue;

                // If several slots are named amount, the last one wins; for example, slot 3 named
                // amount with width_3 = 120 gives a SummaryMiddleWidth of 120.
                if (columnName.ToString() == "amount")
                {
                    // The (int) cast unboxes, so the matching width_N value must be a boxed int or
                    // the cast throws.
                    SummaryMiddleWidth = (int)SlipItemPatterns.GetType().GetProperty("width_" + i).GetValue(SlipItemPatterns);
                }
                if (columnName.ToString() == "remark")
                {
                    SummaryEndWidth = (int)SlipItemPatterns.GetType().GetProperty("width_" + i).GetValue(SlipItemPatterns);
                }
            }

            IsBusy = false;
        }

        /// <summary>
        /// 見積入力明細のGCGridのLoadedイベント
        /// </summary>
        public ICommand GcGridLoadedCommand => _loadedCommand ?? (_loadedCommand = new RelayCommand<object>(GcGrid_Loaded));

        /// <summary>
        /// 中央GCGrid
        /// </summary>
        public GcSpreadGrid GcGrid
        {
            get => _gCGrid;
            set
            {
                if (Equals(_gCGrid, value)) return;
                _gCGrid = value;
                RaisePropertyChanged(nameof(GcGrid));
            }
        }

        /// <summary>
        /// obj is the grid passed by the Loaded command binding; WPF can raise Loaded again when
        /// the grid re-enters the visual tree.
        /// </summary>
        public void GcGrid_Loaded(object obj)
        {
            GcGrid = (GcSpreadGrid)obj;

            // Commands check IsBusy and do nothing until the setup below finishes at the end of
            // this method.
            IsBusy = true;

            //設定Load
            SettingManager.Load();
            //設定からダイアログ保存有無、低メモリモード取得
            DispSaveDialogFlag = SettingManager.Config.ProjectSlipSupport.DispSaveDialogFlag;
            IsLowMemory = SettingManager.Config.ProjectSlipSupport.IsLowMemory;

            // Every handler is removed before being added again below, so repeated Loaded events
            // leave exactly one subscription each; removing a handler that was never added has no
            // effect.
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
                if (SelectedTabEnum == SlipEnum.Type.estimate)
                {
                    // BeginInvoke queues WindowLoad to run after this handler returns instead of
                    // running it inline.
                    Dispatcher.CurrentDispatcher.BeginInvoke((Action)(WindowLoad));
                }

                // In read-only mode every column becomes unfocusable, and each button column gets
                // a new "▼" ButtonCellType in place of its previous one.
                if (!IsEditable)
                {
                    foreach (var cell in CenterSlipGrid.Columns)
                    {
                        cell.Focusable = false;
                        if (cell.CellType is ButtonCellType)
                        {
                            cell.CellType = new ButtonCellType
                            {
                                Content = "▼"
                            };
                        }
                    }
                }

                if (!IsInfoExpiredEstimate)
                {
                    // Runs off the UI thread; AfterOpen runs only when AfterOpenReadOnlyCheck
                    // returns true.
                    Task.Run(() =>
                    {
                        if (!AfterOpenReadOnlyCheck())
                        {
                            return;
                        }
                        AfterOpen();
                    });
                    // Set as soon as the task is queued, not when it finishes, so a quick second
                    // Loaded cannot start another check.
                    IsInfoExpiredEstimate = true;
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
            // Raised after the handlers are reattached so bindings to ProjectDetail refresh.
            RaisePropertyChanged(nameof(ProjectDetail));

            if (SelectedTabEnum == SlipEnum.Type.estimate)
                CallCalcTotalAmount();

            IsBusy = false;
        }
        /// <summary>
        /// Shows info message I0020 when IsEstimatingExpired returns false; Invoke blocks the
        /// calling pool thread until the message call returns.
        /// </summary>
        public async void AfterOpen()
        {
            if (!IsEstimatingExpired())
            {
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowInfoMessages(MessageInformation.I0020, new[] { "有効期限切れ", "編集" }, MessageBoxDefaultButton.Button1);
                });
            }
        }
        #endregion
        #region Command

        /// <summary>
        /// Each command below is built on first access and cached in its field, so bindings always
        /// get the same instance.
        /// </summary>
        private ViewModelCommand _gridCrearRowCommand;
        public ViewModelCommand GridCrearRowCommand
        {
            get
            {
                if (_gridCrearRowCommand == null)
                {
                    _gridCrearRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; GridCrearRow(false);
                    });
                }
                return _gridCrearRowCommand;
            }
        }

        private ViewModelCommand _gridInsertRowCommand;
        public ViewModelCommand GridInsertRowCommand
        {
            get
            {
                if (_gridInsertRowCommand == null)
                {
                    _gridInsertRowCommand = new ViewModelCommand(() =>
                    {
                        // GridInsertRow(false) serves this insert command and GridInsertRow(true)
                        // serves the add command below; both then call SelectionChanged directly.
                        if (IsBusy) return; GridInsertRow(false);
                        SelectionChanged();
                    });
                }
                return _gridInsertRowCommand;
            }
        }

        private ViewModelCommand _gridAddRowCommand;
        public ViewModelCommand GridAddRowCommand
        {
            get
            {
                if (_gridAddRowCommand == null)
                {
                    _gridAddRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; GridInsertRow(true);
                        SelectionChanged();
                    });
                }
                return _gridAddRowCommand;
            }
        }
        private ViewModelCommand _gridDeleteRowCommand;
        public ViewModelCommand GridDeleteRowCommand
        {
            get
            {
                if (_gridDeleteRowCommand == null)
                {
                    _gridDeleteRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; GridDeleteRow();
                    });
                }
                return _gridDeleteRowCommand;
            }
        }
        private ICommand _gridMoveRowCommand;
        public ICommand GridMoveRowCommand
        {
            get
            {
                if (_gridMoveRowCommand == null)
                {
                    // The command parameter string goes straight to GridMoveRows; unlike the other
                    // commands, this one has no IsBusy check.
                    _gridMoveRowCommand = new RelayCommand<string>(GridMoveRows);
                }

                return _gridMoveRowCommand;
            }
        }

        private ViewModelCommand _bulkInputCommand;
        /// <summary>
        /// new hides the inherited BulkInputCommand, so only bindings or code that see this type
        /// get this instance.
        /// </summary>
        public new ViewModelCommand BulkInputCommand
        {
            get
            {
                if (_bulkInputCommand == null)
                {
                    _bulkInputCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; SelectBulkInput();
                    });
                }
                return _bulkInputCommand;
            }
        }

        private ViewModelCommand _multiInsertRowCommand;
        public ViewModelCommand MultiInsertRowCommand
        {
            get
            {
                if (_multiInsertRowCommand == null)
                {
                    _multiInsertRowCommand = new ViewModelCommand(() =>
                    {
                        // MultiInputRows takes false here and true in MultiAddRowCommand,
                        // mirroring the insert/add pair above.
                        if (IsBusy) return; MultiInputRows(false);
                    });
                }
                return _multiInsertRowCommand;
            }
        }


        private ViewModelCommand _multiAddRowCommand;
        public ViewModelCommand MultiAddRowCommand
        {
            get
            {
                if (_multiAddRowCommand == null)
                {
                    _multiAddRowCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; MultiInputRows(true);
                    });
                }
                return _multiAddRowCommand;
            }
        }

        private ViewModelCommand _discountCommand;
        public ViewModelCommand DiscountCommand
        {
            get
            {
                if (_discountCommand == null)
                {
                    _discountCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; DiscountAmount();
                    });
                }
                return _discountCommand;
            }
        }

        private ViewModelCommand _gridRowCopyCommand;
        public ViewModelCommand GridRowCopyCommand
        {
            get
            {
                if (_gridRowCopyCommand == null)
                {
                    _gridRowCopyCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; GridRowCopy();
                    });
                }
                return _gridRowCopyCommand;
            }
        }

        private ViewModelCommand _gridRowPasteCommand;
        public ViewModelCommand GridRowPasteCommand
        {
            get
            {
                if (_gridRowPasteCommand == null)
                {
                    _gridRowPasteCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return; GridRowPaste();
                    });
                }
                return _gridRowPasteCommand;
            }
        }

        private ViewModelCommand _costInputCommand;
        public ViewModelCommand CostInputCommand
        {
            get
            {
                if (_costInputCommand == null)
                {
                    _costInputCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return;
                        // Does nothing when the cost input feature is off or the grid has no
                        // active row (ActiveRowIndex below 0).
                        if (!IsCostInputFunctionFlag) return;

                        if (CenterSlipGrid.ActiveRowIndex < 0)
                        {
                            return;
                        }
                        // The cast requires ItemsSource to be a List<Slip>, and the active row
                        // index is used directly as the list index, so grid rows must line up
                        // one-to-one with list items.
                        var slipDetail = (List<Slip>)CenterSlipGrid.ItemsSource;

                        CostInputWindow(1, slipDetail[CenterSlipGrid.ActiveRowIndex]);
                    });
                }
                return _costInputCommand;
            }
        }

        /// <summary>
        /// 以下の条件を満たしていると、編集モードへ切替え可能
        /// ・プロジェクトが編集可能である(プロジェクトレベルの編集可能不可チェックがTrue)
        /// ・見積中のステータスである
        /// ・実行予算書・実行予算の情報一覧以外のタブにいる
        /// </summary>
        public override bool IsEditable
        {
            // All three checks must pass; the inherited project-level check runs first and
            // short-circuits the rest.
            get
            {
                // まだプロジェクトが編集できない状態だった場合false
                if (!base.IsEditable) return false;
                if (!IsEditableStatus(SlipEnum.Type.estimate)) return false;
                if (!IsEditableInNotCostTab) return false;
                return true;
            }
        }

        public override bool IsEditableStatusView
        {
            get
            {
                // Checks only the estimate status, without the project-level and tab conditions
                // that IsEditable adds.
                if (!IsEditableStatus(SlipEnum.Type.estimate)) return false;
                return true;
            }
        }

        /// <summary>
        /// When the status is not editable, exactly one lock icon shows: the large one when
        /// expanded, the small one when collapsed; when it is editable, neither shows.
        /// </summary>
        public override bool IsLockVisibilityFlag => !IsEditableStatusView && IsExpander;

        public override bool IsSmallLockVisibilityFlag => !IsEditableStatusView && !IsExpander;

        private bool _isExpander = true;

        public bool IsExpander
        {
            get => _isExpander;
            set
            {
                // There is no equality check, so every set raises all three notifications,
                // including for the two lock flags that depend on this value.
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
                // With a null ProjectDetail the lifted comparison is false, so the result falls
                // through to false.
                if (ProjectDetail?.status ==
                         (int)ProjectDetailEnums.EstimateProgress.Estimating)
                {
                    return true;
                }
                else if (ProjectDetail?.status ==
                         (int)ProjectDetailEnums.EstimateProgress.Submitted)
                {
                    return true;
                }
                //見積中・提出済み以外はステータス変更不可
                return false;
            }
        }

        #endregion
    }
}
