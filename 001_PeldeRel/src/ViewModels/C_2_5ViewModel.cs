/*
 * Runs the invoice screen's spreadsheet grid. It follows the same load path as the provisional
 * invoice screen: settings reload, handler rewiring including ResizeEnded, read-only column
 * locking, and on the invoice tab a total recalculation and a queued WindowLoad. The constructor
 * leaves IsBusy false, so the guarded commands respond before the grid has loaded. A cost-input
 * command opens a window for the active detail row. A supplier search fills the invoice header's
 * recipient and address fields. Editability adds an invoice-status check, and two lock indicators
 * are derived from that status and the IsExpander display flag.
 */
using GrapeCity.Windows.SpreadGrid;
using Infragistics.Windows.Editors;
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
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    public class C_2_5ViewModel : C_2ViewModel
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
        private ViewModelCommand _costInputCommand;

        public C_2_5ViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            NameOfSelf = "請求書";
            // The screen name is put in front of the value NameOfSaveToSelf got from the base
            // class, so this must run only once per instance.
            NameOfSaveToSelf = NameOfSelf + NameOfSaveToSelf;
            // A pattern id above 4 gives height 268 and width 1060. Id 4 or lower gives 428 and
            // 890.
            SlipHeight = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 268 : 428;
            TotalWidth = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 1060 : 890;

            // Reads the numbered slots column_name_1 to column_name_11 through reflection. The
            // runtime type must have every column_name_N and width_N property, and each width_N
            // must hold a boxed int.
            var patternType = ((object)SlipItemPatterns).GetType();
            for (int i = 1; i <= 11; i++)
            {
                var columnName = patternType.GetProperty("column_name_" + i.ToString()).GetValue(SlipItemPatterns);
                // Empty slots are skipped. For example, if slot 7 is "remark" with width_7 of 200,
                // SummaryEndWidth becomes 200. With duplicate names, the last matching slot
                // overwrites the earlier ones.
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

            // IsBusy starts false here, so the guarded commands run even before GcGrid_Loaded.
            // That method sets IsBusy true only while it is running.
            IsBusy = false;
        }

        /// <summary>
        /// GC                     
        /// </summary>
        public GcSpreadGrid GcGrid
        {
            // Static backing field: every instance of this view model shares the grid assigned
            // last.
            get { return _gCGrid; }
            set
            {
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
            // The view passes the grid control as the parameter. The command is cached after first
            // use and doesn't check IsBusy.
            get { return _loadedCommand ?? (_loadedCommand = new RelayCommand<object>(GcGrid_Loaded)); }
        }

        public void GcGrid_Loaded(object obj)
        {
            GcGrid = (GcSpreadGrid)obj;
            IsBusy = true;

            // Reloading on each load keeps the save-dialog and low-memory flags in step with the
            // stored configuration.
            SettingManager.Load();
            DispSaveDialogFlag = SettingManager.Config.ProjectSlipSupport.DispSaveDialogFlag;
            IsLowMemory = SettingManager.Config.ProjectSlipSupport.IsLowMemory;

            // Every handler is removed before it is added again below. Removing an unattached
            // handler does nothing, so repeated loads never attach a handler twice, and the
            // columns are changed while the handlers are detached.
            GcGrid.EditElementShowing -= EditElementShowing;
            GcGrid.CellEditEnding -= CellEditEnding;
            GcGrid.MouseRightButtonUp -= MouseRightButtonUp;
            GcGrid.KeyUp -= CenterSlipGrid_KeyUp;

            // ResizeEnded uses the same remove-then-add pattern as the other grid events.
            GcGrid.ResizeEnded -= ResizeEnded;

            GcGrid.CellValueChanging -= CellValueChanging;
            GcGrid.CellValueChanged -= CellValueChanged;
            GcGrid.PreviewKeyDown -= PreviewKeyDown;
            GcGrid.SelectionChanged -= SelectionChanged;
            GcGrid.CellEnter -= CellEntered;
            GcGrid.CellLeave -= CellLeave;

            CenterSlipGrid = GcGrid;

            // The queued load and the read-only locking happen only when the base-class OnLoad
            // flag is set.
            if (OnLoad)
            {
                if (SelectedTabEnum == SlipEnum.Type.invoice)
                {
                    // WindowLoad is queued on the dispatcher, so it runs after this method has
                    // finished. By then CallCalcTotalAmount has run, the handlers are attached and
                    // IsBusy is false.
                    Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                    {
                        WindowLoad();
                    }));

                }
                if (!IsEditable)
                {
                    // On a read-only slip, columns stop taking focus. Each button column gets a
                    // new ButtonCellType showing ▼, which drops any settings of the cell type it
                    // replaces.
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

            GcGrid.ResizeEnded += ResizeEnded;

            GcGrid.CellValueChanging += CellValueChanging;
            GcGrid.CellValueChanged += CellValueChanged;
            GcGrid.PreviewKeyDown += PreviewKeyDown;
            GcGrid.SelectionChanged += SelectionChanged;
            GcGrid.CellEnter += CellEntered;
            GcGrid.CellLeave += CellLeave;

            CenterSlipGrid = GcGrid;

            // Tells bindings to re-read the bank accounts, prefectures and slip detail now that
            // the grid is connected. The prefecture list is also what the supplier search matches
            // against.
            RaisePropertyChanged("BankAccountList");
            RaisePropertyChanged("PrefecturesList");
            RaisePropertyChanged("ProjectDetail");

            if (SelectedTabEnum == SlipEnum.Type.invoice)
            {
                // Totals are recalculated synchronously only on the invoice tab.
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
                    // Like the other commands below except GridMoveRowCommand, this is built on
                    // first access, cached, and ignored while IsBusy is true.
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
                        // Calls the selection handler directly so selection-based processing runs
                        // after the insert, as it would after a grid selection event.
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

                        // Same as GridInsertRowCommand, except that GridInsertRow receives true.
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
            // The command parameter string goes straight to GridMoveRows, and this command has no
            // IsBusy check.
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

                    // Same as MultiInsertRowCommand, except that MultiInputRows receives true.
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

        #region 原価入力ウインドウ   

        /// <summary>
        /// Opens the cost input window for the active detail row. It passes through three gates
        /// first: the view model must not be busy, the cost input feature flag must be set, and a
        /// row must be active.
        /// </summary>
        public ViewModelCommand CostInputCommand
        {
            get
            {
                return _costInputCommand ?? (_costInputCommand = new ViewModelCommand(() =>
                        {
                            if (IsBusy)
                            {
                                return;
                            }

                            if (!IsCostInputFunctionFlag)
                            {
                                return;
                            }

                            // A negative ActiveRowIndex, such as -1, means no row is active, so no
                            // window opens.
                            if (CenterSlipGrid.ActiveRowIndex < 0)
                            {
                                return;
                            }

                            // ItemsSource must be a List<t_project_slip_details>. The active grid
                            // row index is used directly as the list index, so row 2 of the grid
                            // maps to the list's third item.
                            t_project_slip_details model = ((List<t_project_slip_details>)CenterSlipGrid.ItemsSource)[CenterSlipGrid.ActiveRowIndex];

                            // Passes the fixed value 5 and the chosen detail model to the
                            // base-class cost input window.
                            CostInputWindow(5, model);
                        }
                ));
            }
        }

        #endregion

        /// <summary>
        /// 取引先検索
        /// </summary>
        protected override void DSupliiersSearch()
        {
            // Limits the search to entries with supplier_flag 1 and customer_flag 0.
            m_suppliersCondition condition = new m_suppliersCondition();
            condition.customer_flag = 0;
            condition.supplier_flag = 1;

            // The using block disposes the search view model once its return code and model have
            // been read.
            using (Z_2_1ViewModel z_2_1ViewModel = new Z_2_1ViewModel(condition))
            {
                Messenger.Raise(new TransitionMessage(z_2_1ViewModel, "SuppliersSearchCommand"));

                // The search window is shown through Messenger.Raise, and its return code is read
                // only after that call. Only the commit code with a model copies fields, so any other
                // result leaves the header unchanged.
                switch (z_2_1ViewModel.ReturnModel.ReturnCode)
                {
                    case (int)SystemSettingEnum.ReturnType.Commit:
                        var model = (m_suppliers)z_2_1ViewModel.ReturnModel.DataClass;
                        // A commit that returns no model leaves the header unchanged.
                        if (model != null)
                        {
                            // 取引先検索結果を反映
                            ProjectDetail.t_project_slip_invoice_header.d_supplier_name = model.supplier_name;
                            ProjectDetail.t_project_slip_invoice_header.d_postal_code = model.postal_code;
                            ProjectDetail.t_project_slip_invoice_header.d_m_prefecture_id = model.m_prefecture_id;
                            // Picks the list entry whose id equals the supplier's prefecture id.
                            // If m_prefecture_id is 13 and the list holds id 13, that entry is
                            // selected. If nothing matches, FirstOrDefault gives null while
                            // d_m_prefecture_id still holds 13.
                            ProjectDetail.t_project_slip_invoice_header.SelectedPrefectures = PrefecturesList.Where(x => x.id == model.m_prefecture_id).FirstOrDefault();
                            ProjectDetail.t_project_slip_invoice_header.d_address_1 = model.address_1;
                            ProjectDetail.t_project_slip_invoice_header.d_address_2 = model.address_2;
                        }
                        break;

                    default:
                        break;
                }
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
                // The checks short-circuit in order: base rule, then invoice status, then the
                // cost-tab condition. All three must allow editing.
                if (!base.IsEditable)
                    return false;
                if (!IsEditableStatus(SlipEnum.Type.invoice))
                    return false;
                if (!IsEditableInNotCostTab)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// IsEditableStatusの処理だけを呼び出す
        /// </summary>
        public override bool IsEditableStatusView
        {
            get
            {
                // Applies only the invoice status rule, without the base and cost-tab checks that
                // IsEditable adds. A slip can pass this check and still be read-only.
                if (!IsEditableStatus(SlipEnum.Type.invoice))
                    return false;
                return true;
            }
        }

        public override bool IsLockVisibilityFlag
        {
            // True only when the status forbids editing and the multi-row display is on. For a
            // locked slip, IsExpander true shows this lock and false shows the small lock, so at
            // most one of the two flags is ever true.
            get { return !IsEditableStatusView && IsExpander; }
        }

        public override bool IsSmallLockVisibilityFlag
        {
            // The counterpart of IsLockVisibilityFlag for the collapsed display. Both flags are
            // false whenever the status allows editing.
            get { return !IsEditableStatusView && !IsExpander; }
        }

        /// <summary>
        /// 多段表示状態フラグ
        /// </summary>
        private bool _isExpander = true;
        /// <summary>
        /// The backing field starts true, so a status-locked slip first shows the full-size lock
        /// indicator.
        /// </summary>
        public bool IsExpander
        {
            get { return _isExpander; }
            set
            {
                // The setter doesn't compare against the old value. Every assignment raises
                // notifications for both lock flags, which depend on this one, and then for
                // IsExpander itself.
                _isExpander = value;
                RaisePropertyChanged("IsSmallLockVisibilityFlag");
                RaisePropertyChanged("IsLockVisibilityFlag");
                RaisePropertyChanged("IsExpander");
            }
        }
        #endregion
    }

}
