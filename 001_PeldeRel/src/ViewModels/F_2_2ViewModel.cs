/*
 * Runs the 仕入書 screen on top of F_2ViewModel. The constructor sizes the slip area from the login's
 * slip item pattern id and reads the amount and remark column widths by reflection. The grid's
 * Loaded command hands the GcSpreadGrid to the view model, reloads settings and rewires the grid's
 * event handlers. The row, bulk-input and discount commands are built on first read, and most of
 * them do nothing while IsBusy is set; otherwise they pass the work to base-class routines. The
 * delivery-target override copies the name and address of a record chosen through one or two
 * search dialogs into the purchase slip header, and the lock-icon flags combine status editability
 * with the expander state.
 */
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet.Commands;
using Livet.Messaging;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    public class F_2_2ViewModel : F_2ViewModel
    {
        /// <summary>
        /// Static, so every instance of this class shares one grid reference, and setting GcGrid on
        /// any instance replaces it for all of them.
        /// </summary>
        private static GcSpreadGrid _gCGrid;
        private ICommand _loadedCommand;
        /// <summary>
        /// Backs GridMoveRowCommand, the only command here built without an IsBusy guard; its
        /// string parameter goes straight to GridMoveRows.
        /// </summary>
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

        /// <summary>
        /// Starts true, so before the user toggles anything only the large lock icon can be shown,
        /// never the small one.
        /// </summary>
        private bool _isExpander = true;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public F_2_2ViewModel()
        {
            //初期表示処理
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            // The screen name is prepended to whatever NameOfSaveToSelf already holds from the
            // base class.
            NameOfSelf = "仕入書";
            NameOfSaveToSelf = this.NameOfSelf + NameOfSaveToSelf;

            // Pattern ids up to 4 get the taller, narrower layout (428 high, 890 wide); any higher
            // id gets 268 by 1060.
            SlipHeight = LoginInfo.m_option_setting.m_slip_item_patterns_id <= 4 ? 428 : 268;
            TotalWidth = LoginInfo.m_option_setting.m_slip_item_patterns_id <= 4 ? 890 : 1060;

            // Checks column_name_1 through column_name_11 by reflection; for example, if
            // column_name_3 is "amount" and width_3 is 120, SummaryMiddleWidth becomes 120. If two
            // slots carry the same name, the later slot wins.
            for (var i = 1; i <= 11; i++)
            {
                // Empty slots return null and are skipped, so ToString below is only called on a
                // set column name.
                if (SlipItemPatterns.GetType().GetProperty("column_name_" + i).GetValue(SlipItemPatterns) != null)
                {
                    if (SlipItemPatterns.GetType().GetProperty("column_name_" + i).GetValue(SlipItemPatterns).ToString() ==
                        "amount")
                    {
                        // The width_N value is unboxed directly to int to size the summary's
                        // middle part under the amount column.
                        SummaryMiddleWidth =
                            (int)SlipItemPatterns.GetType().GetProperty("width_" + i).GetValue(SlipItemPatterns);
                    }

                    if (SlipItemPatterns.GetType().GetProperty("column_name_" + i).GetValue(SlipItemPatterns).ToString() ==
                        "remark")
                    {
                        // The remark column's width sizes the end part of the summary.
                        SummaryEndWidth =
                            (int)SlipItemPatterns.GetType().GetProperty("width_" + i).GetValue(SlipItemPatterns);
                    }

                }
            }
            // Cleared at the end of construction so the command guards accept input.
            IsBusy = false;
        }

        #region プロパティ
        /// <summary>
        /// フォーカス移動用
        /// </summary>
        public GcSpreadGrid GcGrid
        {
            get { return _gCGrid; }
            set
            {
                // Same-instance assignments return early, so no redundant change notification is
                // raised.
                if (_gCGrid == value)
                    return;
                _gCGrid = value;
                RaisePropertyChanged("GcGrid");
            }
        }
        /// <summary>
        /// 明細行のクリア
        /// </summary>
        public ViewModelCommand GridCrearRowCommand
        {
            get
            {
                // Created once and cached; later reads return the same command.
                if (_gridCrearRowCommand == null)
                {
                    _gridCrearRowCommand = new ViewModelCommand(() =>
                    {
                        // Ignored while IsBusy is set, for example while the grid is still being
                        // wired up in GcGrid_Loaded.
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

        #endregion

        /// <summary>
        /// GcSpreadGridロードイベント
        /// </summary>
        public ICommand GcGridLoadedCommand =>
            _loadedCommand ?? (_loadedCommand = new RelayCommand<object>(GcGrid_Loaded));

        /// <summary>
        /// GcSpreadGridロードイベント
        /// </summary>
        public void GcGrid_Loaded(object obj)
        {
            // The view passes the grid as the command parameter; anything else fails the cast.
            GcGrid = (GcSpreadGrid)obj;
            // Set for the whole setup so command clicks arriving meanwhile are dropped by their
            // IsBusy guards.
            IsBusy = true;

            // Settings are reloaded on each load so the save-dialog and low-memory flags reflect
            // the current configuration.
            SettingManager.Load();
            DispSaveDialogFlag = SettingManager.Config.ProjectSlipSupport.DispSaveDialogFlag;
            IsLowMemory = SettingManager.Config.ProjectSlipSupport.IsLowMemory;
            #region イベント

            //EditPatternを再登録
            GcGrid.EditElementShowing -= EditElementShowing;
            // Loaded can fire more than once for a WPF element, so each handler is removed before
            // being added again below; without this a reload would subscribe it twice and every
            // grid event would run twice.
            GcGrid.CellEditEnding -= CellEditEnding;
            GcGrid.MouseRightButtonUp -= MouseRightButtonUp;
            GcGrid.KeyUp -= CenterSlipGrid_KeyUp;
            GcGrid.ResizeEnded -= ResizeEnded;
            GcGrid.CellValueChanging -= CellValueChanging;
            GcGrid.CellValueChanged -= CellValueChanged;
            GcGrid.SelectionChanged -= SelectionChanged;
            GcGrid.CellEnter -= CellEntered;
            GcGrid.CellLeave -= CellLeave;

            // Assigned before the column loop below, which reads CenterSlipGrid.Columns.
            CenterSlipGrid = GcGrid;

            // WindowLoad is queued with BeginInvoke, so it runs only after this handler has
            // returned, by which point IsBusy has already been reset to false.
            if (SelectedTabEnum == Enums.SlipEnum.Type.BuyStockingDoc)
            {
                // 再描写が完了してから行います
                Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() =>
                {
                    WindowLoad();
                }));
            }

            // In read-only mode no column can take focus, and each button column is given a fresh
            // ButtonCellType whose only setting is the ▼ content.
            if (!IsEditable)
            {
                foreach (var col in CenterSlipGrid.Columns)
                {
                    col.Focusable = false;
                    if (col.CellType is ButtonCellType)
                    {
                        col.CellType = new ButtonCellType
                        {
                            Content = "▼",
                        };
                    }
                }
            }

            //再登録
            GcGrid.EditElementShowing += EditElementShowing;
            // The handlers removed above are attached again, once each.
            GcGrid.CellEditEnding += CellEditEnding;
            GcGrid.MouseRightButtonUp += MouseRightButtonUp;
            GcGrid.KeyUp += CenterSlipGrid_KeyUp;
            GcGrid.ResizeEnded += ResizeEnded;
            GcGrid.CellValueChanging += CellValueChanging;
            GcGrid.CellValueChanged += CellValueChanged;
            GcGrid.SelectionChanged += SelectionChanged;
            GcGrid.CellEnter += CellEntered;
            GcGrid.CellLeave += CellLeave;

            #endregion

            CenterSlipGrid = GcGrid;
            // Notifies the bindings to re-read PurchaseDetail now that the grid is in place and
            // wired.
            RaisePropertyChanged("PurchaseDetail");
            // Reset here for every load, whichever branches ran above.
            IsBusy = false;
        }

        /// <summary>
        /// 明細行の挿入
        /// </summary>
        public ViewModelCommand GridInsertRowCommand =>
            _gridInsertRowCommand ?? (_gridInsertRowCommand = new ViewModelCommand(() =>
            {
                if (IsBusy)
                {
                    return;
                }
                GridInsertRow();
            }));

        /// <summary>
        /// 明細行の追加（１行挿入して自動下移動）
        /// </summary>
        public ViewModelCommand GridAddRowCommand =>
            _gridAddRowCommand ?? (_gridAddRowCommand = new ViewModelCommand(() =>
            {
                if (IsBusy)
                {
                    return;
                }
                // Uses the same base routine as the insert command; the true argument selects the
                // add-and-move-down variant.
                GridInsertRow(true);
            }));

        /// <summary>
        /// 明細行の削除
        /// </summary>
        public ViewModelCommand GridDeleteRowCommand =>
            _gridDeleteRowCommand ?? (_gridDeleteRowCommand = new ViewModelCommand(() =>
            {
                if (IsBusy)
                {
                    return;
                }
                // Passes row deletion to the base class; nothing here checks which row is
                // selected.
                GridDeleteRow();
            }));

        /// <summary>
        /// 明細行の移動
        /// </summary>
        public ICommand GridMoveRowCommand =>
            _gridMoveRowCommand ?? (_gridMoveRowCommand = new RelayCommand<string>(GridMoveRows));

        /// <summary>
        /// 一括入力
        /// </summary>
        public ViewModelCommand BulkInputCommand =>
            _bulkInputCommand ?? (_bulkInputCommand = new ViewModelCommand(() =>
            {
                if (IsBusy)
                {
                    return;
                }
                // Opens bulk input through the base class, guarded like the other commands.
                SelectBulkInput();
            }));
        /// <summary>
        /// 明細行の挿入（複数）
        /// </summary>
        public ViewModelCommand MultiInsertRowCommand =>
            _multiInsertRowCommand ?? (_multiInsertRowCommand = new ViewModelCommand(() =>
            {
                if (IsBusy)
                {
                    return;
                }
                // With no argument the base routine inserts multiple rows; the add variant below
                // passes true.
                MultiInputRows();
            }));

        /// <summary>
        /// 明細行の追加（複数）
        /// </summary>
        public ViewModelCommand MultiAddRowCommand =>
            _multiAddRowCommand ?? (_multiAddRowCommand = new ViewModelCommand(() =>
            {
                if (IsBusy)
                {
                    return;
                }
                // Multi-row counterpart of the add command: true selects adding rather than
                // inserting.
                MultiInputRows(true);
            }));

        /// <summary>
        /// 値引きウィンドウ
        /// </summary>
        public ViewModelCommand DiscountCommand =>
            _discountCommand ?? (_discountCommand = new ViewModelCommand(() =>
            {
                if (IsBusy)
                {
                    return;
                }
                // Opens the discount entry through the base class.
                DiscountAmount();
            }));

        /// <summary>
        /// 明細行のコピー
        /// </summary>
        public ViewModelCommand GridRowCopyCommand =>
            _gridRowCopyCommand ?? (_gridRowCopyCommand = new ViewModelCommand(() =>
            {
                if (IsBusy)
                {
                    return;
                }
                // Copies the current row through the base class; the paste command below uses the
                // copied data.
                GridRowCopy();
            }));

        /// <summary>
        /// Paste counterpart of the copy command, with the same IsBusy guard.
        /// </summary>
        public ViewModelCommand GridRowPasteCommand =>
            _gridRowPasteCommand ?? (_gridRowPasteCommand = new ViewModelCommand(() =>
            {
                if (IsBusy)
                {
                    return;
                }
                GridRowPaste();
            }));

        #region 納品書のみ修正対象 宛先

        /// <summary>
        /// 自社の納品書の宛先選択
        /// </summary>
        protected override void DSupliiersSearch()
        {
            // The chooser dialog is shown through the messenger, and its result is read after
            // Raise returns; the view model is disposed when the using block ends.
            using (var vm = new Z_2_12ViewModel("F_2"))
            {
                Messenger.Raise(new TransitionMessage(vm, "SetDTargetCommand"));
                var dialogResult = vm.ReturnModel;
                // A null or non-zero return code means no choice was made, and the header is left
                // untouched.
                if (dialogResult.ReturnCode == null || dialogResult.ReturnCode != 0)
                {
                    //データなし
                    return;
                }
                // DataClass holds the chosen target type; a value matching no case changes
                // nothing.
                switch (dialogResult.DataClass)
                {
                    // Department: a second search dialog picks the record, and its name, postal
                    // code, prefecture, address lines and id fill the header. d_target_type
                    // records the type from the first dialog, so the header knows which table
                    // d_target_id refers to.
                    case (byte)DataClassEditEnum.DTargetType.Department:
                        using (var deptVm = new Z_2_10ViewModel(new m_departmentsCondition()))
                        {
                            Messenger.Raise(new TransitionMessage(deptVm, "DepartmentSearchCommand"));
                            var deptResult = deptVm.ReturnModel;
                            if (deptResult.ReturnCode == 0)
                            {
                                var department = (m_departments)deptResult.DataClass;
                                PurchaseDetail.t_purchase_slip_purchase_header.DTargetDisp = department.department_name;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_postal_code = department.postal_code;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_m_prefecture_id = department.m_prefecture_id;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_address_1 = department.address_1;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_address_2 = department.address_2;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_target_id = department.id;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_target_type = (byte?)dialogResult.DataClass;
                            }
                        }
                        break;
                    // Supplier: same copy as the department case, taken from the chosen supplier.
                    case (byte)DataClassEditEnum.DTargetType.Supplier:
                        using (var owsVm = new Z_2_1ViewModel(new m_suppliersCondition()))
                        {
                            Messenger.Raise(new TransitionMessage(owsVm, "SuppliersSearchCommand"));
                            var supplierResult = owsVm.ReturnModel;
                            if (supplierResult.ReturnCode == 0)
                            {
                                var dispSuppliers = (m_suppliers)supplierResult.DataClass;

                                PurchaseDetail.t_purchase_slip_purchase_header.DTargetDisp = dispSuppliers.supplier_name;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_postal_code = dispSuppliers.postal_code;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_m_prefecture_id = dispSuppliers.m_prefecture_id;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_address_1 = dispSuppliers.address_1;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_address_2 = dispSuppliers.address_2;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_target_id = dispSuppliers.id;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_target_type = (byte?)dialogResult.DataClass;
                            }
                        }
                        break;
                    // Property: same copy again, taken from the chosen property record.
                    case (byte)DataClassEditEnum.DTargetType.Property:
                        using (var owsVm = new Z_2_4ViewModel(new m_propertiesCondition()))
                        {
                            Messenger.Raise(new TransitionMessage(owsVm, "PropertySearchCommand"));
                            var propertyResult = owsVm.ReturnModel;
                            if (propertyResult.ReturnCode == 0)
                            {
                                var dispOwnProperty = (m_properties)propertyResult.DataClass;
                                //自社物件
                                PurchaseDetail.t_purchase_slip_purchase_header.DTargetDisp = dispOwnProperty.property_name;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_postal_code = dispOwnProperty.postal_code;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_m_prefecture_id = dispOwnProperty.m_prefecture_id;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_address_1 = dispOwnProperty.address_1;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_address_2 = dispOwnProperty.address_2;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_target_id = dispOwnProperty.id;
                                PurchaseDetail.t_purchase_slip_purchase_header.d_target_type = (byte?)dialogResult.DataClass;
                            }
                        }
                        break;
                    case (byte)DataClassEditEnum.DTargetType.OwnCompany:
                        // Own company needs no second dialog; the data comes from the LoginInfo
                        // entry of PeldeRelWindow.CurrentProperties.
                        var ownCompany = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_own_company;
                        PurchaseDetail.t_purchase_slip_purchase_header.DTargetDisp = ownCompany.company_name_1;
                        PurchaseDetail.t_purchase_slip_purchase_header.d_postal_code = ownCompany.postal_code;
                        PurchaseDetail.t_purchase_slip_purchase_header.d_m_prefecture_id = ownCompany.m_prefecture_id;
                        PurchaseDetail.t_purchase_slip_purchase_header.d_address_1 = ownCompany.address_1;
                        PurchaseDetail.t_purchase_slip_purchase_header.d_address_2 = ownCompany.address_2;
                        PurchaseDetail.t_purchase_slip_purchase_header.d_target_id = ownCompany.id;
                        PurchaseDetail.t_purchase_slip_purchase_header.d_target_type = (byte?)dialogResult.DataClass;
                        break;
                    case (byte)DataClassEditEnum.DTargetType.Purchase:
                        // Purchase copies the values already held on PurchaseDetail itself,
                        // including its own target type rather than the dialog's.
                        PurchaseDetail.t_purchase_slip_purchase_header.DTargetDisp = PurchaseDetail.DTargetDisp;
                        PurchaseDetail.t_purchase_slip_purchase_header.d_postal_code = PurchaseDetail.d_postal_code;
                        PurchaseDetail.t_purchase_slip_purchase_header.d_m_prefecture_id = PurchaseDetail.d_m_prefecture_id;
                        PurchaseDetail.t_purchase_slip_purchase_header.d_address_1 = PurchaseDetail.d_address_1;
                        PurchaseDetail.t_purchase_slip_purchase_header.d_address_2 = PurchaseDetail.d_address_2;
                        PurchaseDetail.t_purchase_slip_purchase_header.d_target_id = PurchaseDetail.d_target_id;
                        PurchaseDetail.t_purchase_slip_purchase_header.d_target_type = PurchaseDetail.d_target_type;
                        break;
                }
            }
        }

        /// <summary>
        /// 宛先のクリア
        /// </summary>
        protected override void EraseTarget()
        {
            // Resets every field that DSupliiersSearch fills: strings to empty, ids to null, and
            // the type to None.
            PurchaseDetail.t_purchase_slip_purchase_header.DTargetDisp = string.Empty;
            PurchaseDetail.t_purchase_slip_purchase_header.d_postal_code = string.Empty;
            PurchaseDetail.t_purchase_slip_purchase_header.d_m_prefecture_id = null;
            PurchaseDetail.t_purchase_slip_purchase_header.d_address_1 = string.Empty;
            PurchaseDetail.t_purchase_slip_purchase_header.d_address_2 = string.Empty;
            PurchaseDetail.t_purchase_slip_purchase_header.d_target_id = null;
            PurchaseDetail.t_purchase_slip_purchase_header.d_target_type = (byte)DataClassEditEnum.DTargetType.None;
        }
        #endregion

        public override bool IsEditable
        {
            get
            {
                // Editing needs both the base rule and a status that allows editing this 仕入書.
                if (!base.IsEditable)
                {
                    return false;
                }
                //編集可能帳票が仕入書以外ならば
                if (!IsEditableStatus(SlipEnum.Type.BuyStockingDoc))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// ステータスから見た編集可能フラグ
        /// </summary>
        public override bool IsEditableStatusView
        {
            // Unlike IsEditable, this checks only the status and ignores the base class's
            // editability rules.
            get
            {
                //編集可能帳票が仕入書以外ならば
                if (!IsEditableStatus(SlipEnum.Type.BuyStockingDoc))
                {
                    return false;
                }
                return true;
            }
        }
        public override bool IsLockVisibilityFlag
        {
            get
            {
                // Large lock: shown only when the status forbids editing and the expander is open.
                if (IsEditableStatusView == true || IsExpander == false)
                {
                    return false;
                }
                return true;
            }
        }
        public override bool IsSmallLockVisibilityFlag
        {
            get
            {
                // Small lock: shown only when the status forbids editing and the expander is
                // collapsed, so at most one of the two locks is ever visible.
                if (IsEditableStatusView == true || IsExpander == true)
                {
                    return false;
                }
                return true;
            }
        }



        public bool IsExpander
        {
            get { return _isExpander; }
            set
            {
                // There is no equality check, so every set raises all three notifications.
                _isExpander = value;
                // Both lock flags are computed from IsExpander and hold no stored value, so they
                // must be re-announced whenever it changes.
                RaisePropertyChanged("IsSmallLockVisibilityFlag");
                RaisePropertyChanged("IsLockVisibilityFlag");

                RaisePropertyChanged("IsExpander");
            }
        }

    }
}
