/*
 * Drives the purchase order slip screen ("発注書") on a GrapeCity spread grid. The constructor sizes
 * the layout from the login option setting and reads the amount and remark column widths by
 * reflection. When the grid raises its loaded command, GcGrid_Loaded stores it as CenterSlipGrid,
 * re-wires its events, queues WindowLoad and starts a one-time read-only check. Every row, copy,
 * paste, discount and bulk-input command does nothing while IsBusy is set. DSupliiersSearch fills
 * the delivery target fields of the order header through a chain of search screens, and
 * EraseTarget clears them. The editability properties combine the base rule with a status check
 * for BuyPurchaseOrder, and IsExpander picks which lock indicator shows.
 */
using GrapeCity.Windows.SpreadGrid;
using Livet;
using Livet.Commands;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Models.Common;
using PeldeRel.Enums;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Livet.Messaging;
using System.Threading.Tasks;
using Infragistics.Windows.Editors;

namespace PeldeRel.ViewModels
{
  /// <summary>
  /// Specialises F_2ViewModel for the BuyPurchaseOrder slip type, overriding the target search,
  /// target erase and editability members.
  /// </summary>
  public class F_2_1ViewModel : F_2ViewModel
  {
    #region Fields

    /// <summary>
    /// 自画面が開いたらチェック動作をさせる
    /// </summary>
    private bool IsOpenReadOnlyCheck;

    /// <summary>
    /// Static, so one grid reference is shared by every instance: setting GcGrid on any instance
    /// changes what all instances return.
    /// </summary>
    private static GcSpreadGrid _gCGrid;

    /// <summary>
    /// Starts true, so on a non-editable slip the large lock indicator (IsLockVisibilityFlag) shows
    /// first.
    /// </summary>
    private bool _isExpander = true;

    #endregion //Fields

    #region Constructors

    /// <summary>
    /// Dispatcher.CurrentDispatcher is captured here, so the view model must be built on the UI
    /// thread for CurrentDispatcher to point at it.
    /// </summary>
    public F_2_1ViewModel()
    {

      //ディスパッチャーを保管
      CurrentDispatcher = Dispatcher.CurrentDispatcher;

      //親クラスのデフォルト処理を避けてこちらの画面名称を入れる
      NameOfSelf = "発注書";

      //親クラスのデフォルト処理を入れなおす
      NameOfSaveToSelf = NameOfSelf + NameOfSaveToSelf;

      //明細行が5行以内なら画面縦サイズ小
      SlipHeight = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 268 : 428;

      //テーブル横幅
      TotalWidth = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 1060 : 890;

      // Scans the eleven column slots of SlipItemPatterns; the code expects properties
      // column_name_1 to column_name_11 and width_1 to width_11 to exist, with the widths holding
      // boxed ints.
      for (int i = 1; i <= 11; i++)
      {
        // Empty slots (null name) are skipped; if several slots share a name, the last one scanned
        // wins.
        if (SlipItemPatterns.GetType().GetProperty("column_name_" + i.ToString()).GetValue(SlipItemPatterns) != null)
        {
          if (SlipItemPatterns.GetType().GetProperty("column_name_" + i.ToString()).GetValue(SlipItemPatterns).ToString() == "amount")
          {
            // Example: column_name_3 is "amount" and width_3 is 120, so SummaryMiddleWidth becomes
            // 120.
            SummaryMiddleWidth = (int)SlipItemPatterns.GetType().GetProperty("width_" + i.ToString()).GetValue(SlipItemPatterns);
          }
          if (SlipItemPatterns.GetType().GetProperty("column_name_" + i.ToString()).GetValue(SlipItemPatterns).ToString() == "remark")
          {
            SummaryEndWidth = (int)SlipItemPatterns.GetType().GetProperty("width_" + i.ToString()).GetValue(SlipItemPatterns);
          }
        }
      }

      // Cleared once construction ends; GcGrid_Loaded sets it again while it wires the grid.
      IsBusy = false;
    }

    /// <summary>
    /// Raises a change notification only when a different grid instance is assigned.
    /// </summary>
    public GcSpreadGrid GcGrid
    {
      get
      {
        return _gCGrid;
      }
      set
      {
        if (_gCGrid != value)
        {
          _gCGrid = value;
          RaisePropertyChanged("GcGrid");
        }
      }
    }

    private ICommand _loadedCommand;

    /// <summary>
    /// Created on first access and reused after that; the command parameter is the grid control
    /// passed from the view.
    /// </summary>
    public ICommand GcGridLoadedCommand
    {
      get
      {
        if (_loadedCommand == null)
        {
          _loadedCommand = new RelayCommand<object>(GcGrid_Loaded);
        }

        return _loadedCommand;
      }
    }

    /// <summary>
    /// Runs each time the grid raises its loaded command, so every step here has to cope with
    /// running again.
    /// </summary>
    public void GcGrid_Loaded(object obj)
    {
      GcGrid = (GcSpreadGrid)obj;

      // Set for the whole setup so every command that checks IsBusy ignores input until the end of
      // this method.
      IsBusy = true;

      //ユーザ設定

      SettingManager.Load();

      // SettingManager.Load must run before these two reads, or they would see stale user
      // settings.
      DispSaveDialogFlag = SettingManager.Config.ProjectSlipSupport.DispSaveDialogFlag;

      IsLowMemory = SettingManager.Config.ProjectSlipSupport.IsLowMemory;



      // ウィンドウ操作
      GcGrid.EditElementShowing -= EditElementShowing;
      // Each handler is removed before it is added again below, so a second load leaves exactly
      // one subscription and events do not fire twice; removing a handler that was never added
      // does nothing.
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

      if (SelectedTabEnum == SlipEnum.Type.BuyPurchaseOrder)
      {
        // Queued with BeginInvoke rather than called, so WindowLoad runs after this method ends,
        // once the handlers are attached again and IsBusy is false.
        Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
        {
          WindowLoad();
        }));
      }

      // On a read-only slip, grid columns cannot take focus and each button cell is swapped for a
      // fresh button showing "▼".
      if (!IsEditable)
      {
        foreach (Column c in CenterSlipGrid.Columns)
        {
          c.Focusable = false;
          if (c.CellType is ButtonCellType)
          {
            c.CellType = new ButtonCellType { Content = "▼" };
          }
        }
      }

      //画面開いた直後に読み取り専用チェック動作を始めさせる
      if (!IsOpenReadOnlyCheck)
      {
        // Runs AfterOpenReadOnlyCheck on a thread-pool thread, not the UI thread, and does not
        // wait for it to finish.
        Task task = Task.Run(() =>
        {
          AfterOpenReadOnlyCheck();
        });

        // Set right after the task starts, so later loads of the same instance never start a
        // second check, even while the first is still running.
        IsOpenReadOnlyCheck = true;
      }

      GcGrid.EditElementShowing += EditElementShowing;
      GcGrid.CellEditEnding += CellEditEnding;
      GcGrid.MouseRightButtonUp += MouseRightButtonUp;
      GcGrid.KeyUp += CenterSlipGrid_KeyUp;
      GcGrid.ResizeEnded += ResizeEnded;
      GcGrid.CellValueChanging += CellValueChanging;
      GcGrid.CellValueChanged += CellValueChanged;
      GcGrid.SelectionChanged += SelectionChanged;
      GcGrid.CellEnter += CellEntered;
      GcGrid.CellLeave += CellLeave;

      CenterSlipGrid = GcGrid;
      // Notifies bindings of PurchaseDetail so the grid rebinds to it after setup.
      RaisePropertyChanged("PurchaseDetail");

      IsBusy = false;
    }

    /// <summary>
    /// 空行を末尾に追加するCommand
    /// </summary>
    private ViewModelCommand _gridCrearRowCommand;

    /// <summary>
    /// Appends an empty row at the end; false is the argument passed to GridCrearRow.
    /// </summary>
    public ViewModelCommand GridCrearRowCommand
    {
      get
      {
        if (_gridCrearRowCommand == null)
        {
          _gridCrearRowCommand = new ViewModelCommand(() =>
          {
            if (IsBusy)
              return;
            GridCrearRow(false);
          });
        }
        return _gridCrearRowCommand;
      }
    }

    /// <summary>
    /// 指定行に行を挿入するCommand
    /// </summary>
    private ViewModelCommand _gridInsertRowCommand;

    /// <summary>
    /// Inserts at the selected row; shares GridInsertRow with GridAddRowCommand, which passes true
    /// to insert below instead.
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
              return;
            GridInsertRow(false);
          });
        }
        return _gridInsertRowCommand;
      }
    }

    /// <summary>
    /// 下方に行を挿入するCommand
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
            if (IsBusy)
              return;
            GridInsertRow(true);
          });
        }
        return _gridAddRowCommand;
      }
    }

    /// <summary>
    /// 指定行から行を削除するCommand
    /// </summary>
    private ViewModelCommand _gridDeleteRowCommand;

    /// <summary>
    /// Deletes from the selected row; ignored while IsBusy.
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
              return;
            GridDeleteRow();
          });
        }
        return _gridDeleteRowCommand;
      }
    }

    /// <summary>
    /// 行を上下に移動させるCommand
    /// </summary>
    private ICommand _gridMoveRowCommand;

    /// <summary>
    /// Unlike the other commands it takes a string parameter from the view and passes it to
    /// GridMoveRows to choose the direction, and it has no IsBusy guard.
    /// </summary>
    public ICommand GridMoveRowCommand
    {
      get
      {
        if (_gridMoveRowCommand == null)
        {
          _gridMoveRowCommand = new RelayCommand<string>(GridMoveRows);
        }

        return _gridMoveRowCommand;
      }
    }

    /// <summary>
    /// 一括入力ボタンCommand
    /// </summary>
    private ViewModelCommand _bulkInputCommand;

    public ViewModelCommand BulkInputCommand
    {
      get
      {
        // Lazily created with ??, the same pattern as the remaining commands.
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
    /// 複数行を入力するCommand
    /// </summary>
    private ViewModelCommand _multiInsertRowCommand;

    /// <summary>
    /// MultiInputRows(false) enters several rows at the current position; MultiAddRowCommand passes
    /// true to append them at the end.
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
              MultiInputRows(false);
            }));
      }
    }

    /// <summary>
    /// 複数行を末尾に追加するCommand
    /// </summary>
    private ViewModelCommand _multiAddRowCommand;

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
    /// 値引入力Command
    /// </summary>
    private ViewModelCommand _discountCommand;

    /// <summary>
    /// Opens discount entry through DiscountAmount; ignored while IsBusy.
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

    #region コピー、ペーストコマンド
    /// <summary>
    /// 行コピーコマンド
    /// </summary>
    private ViewModelCommand _gridRowCopyCommand;

    /// <summary>
    /// Row copy and paste, each ignored while IsBusy.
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
    /// 行ペーストコマンド
    /// </summary>
    private ViewModelCommand _gridRowPasteCommand;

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
    #endregion

    #endregion //Constructors

    #region Methods
    #region SearchEvents - 検索イベント

    /// <summary>
    /// 仕入先、得意先の検索処理
    /// </summary>
    protected override void DSupliiersSearch()
    {
      // The "F_2" argument is passed to the target chooser; ReturnModel is read right after Raise,
      // so the code relies on the transition returning only once the chooser has closed.
      using (Z_2_12ViewModel browser = new Z_2_12ViewModel("F_2"))
      {
        this.Messenger.Raise(new TransitionMessage(browser, "SetDTargetCommand"));

        CommonPageDataCollection collection = browser.ReturnModel;

        // Nothing changes unless the chooser returns code 0 with a type code; codes outside 1 to 5
        // fall through the switch untouched.
        if (collection.ReturnCode == 0 && collection.DataClass != null)
        {
          switch ((byte)collection.DataClass)
          {
            // Type 1 takes the address from the own company on the LoginInfo entry of
            // PeldeRelWindow.CurrentProperties, with no further search screen.
            case 1:
              // 得意先登録
              m_own_companies own_company = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_own_company;
              PurchaseDetail.t_purchase_slip_order_header.DTargetDisp = own_company.company_name_1;
              PurchaseDetail.t_purchase_slip_order_header.d_postal_code = own_company.postal_code;
              PurchaseDetail.t_purchase_slip_order_header.d_m_prefecture_id = own_company.m_prefecture_id;
              PurchaseDetail.t_purchase_slip_order_header.d_address_1 = own_company.address_1;
              PurchaseDetail.t_purchase_slip_order_header.d_address_2 = own_company.address_2;
              PurchaseDetail.t_purchase_slip_order_header.d_target_id = own_company.id;
              PurchaseDetail.t_purchase_slip_order_header.d_target_type = (byte)collection.DataClass;
              break;
            case 2:
              // 仕入先登録
              using (Z_2_1ViewModel browser2 = new Z_2_1ViewModel(new m_suppliersCondition(), 0))
              {
                this.Messenger.Raise(new TransitionMessage(browser2, "SuppliersSearchCommand"));

                CommonPageDataCollection collection2 = browser2.ReturnModel;

                // A second search screen opens; only its ReturnCode is checked before its
                // DataClass is cast to m_suppliers.
                if (collection2.ReturnCode == 0)
                {
                  m_suppliers model = (m_suppliers)collection2.DataClass;
                  PurchaseDetail.t_purchase_slip_order_header.DTargetDisp = model.supplier_name;
                  PurchaseDetail.t_purchase_slip_order_header.d_postal_code = model.postal_code;
                  PurchaseDetail.t_purchase_slip_order_header.d_m_prefecture_id = model.m_prefecture_id;
                  PurchaseDetail.t_purchase_slip_order_header.d_address_1 = model.address_1;
                  PurchaseDetail.t_purchase_slip_order_header.d_address_2 = model.address_2;
                  PurchaseDetail.t_purchase_slip_order_header.d_target_id = model.id;
                  // The stored type is the code from the first chooser (2 here), not anything from
                  // the supplier search.
                  PurchaseDetail.t_purchase_slip_order_header.d_target_type = (byte)collection.DataClass;
                }
              }
              break;
            // Type 3 follows the same pattern with a property search and m_properties.
            case 3:
              // 物件登録
              using (Z_2_4ViewModel browserProp = new Z_2_4ViewModel(new m_propertiesCondition(), 0))
              {
                this.Messenger.Raise(new TransitionMessage(browserProp, "PropertySearchCommand"));

                CommonPageDataCollection property = browserProp.ReturnModel;

                if (property.ReturnCode == 0)
                {
                  m_properties model = (m_properties)property.DataClass;
                  PurchaseDetail.t_purchase_slip_order_header.DTargetDisp = model.property_name;
                  PurchaseDetail.t_purchase_slip_order_header.d_postal_code = model.postal_code;
                  PurchaseDetail.t_purchase_slip_order_header.d_m_prefecture_id = model.m_prefecture_id;
                  PurchaseDetail.t_purchase_slip_order_header.d_address_1 = model.address_1;
                  PurchaseDetail.t_purchase_slip_order_header.d_address_2 = model.address_2;
                  PurchaseDetail.t_purchase_slip_order_header.d_target_id = model.id;
                  PurchaseDetail.t_purchase_slip_order_header.d_target_type = (byte)collection.DataClass;
                }
              }
              break;
            // Type 4 follows the same pattern with a department search and m_departments.
            case 4:
              // 部門登録
              using (Z_2_10ViewModel browserDept = new Z_2_10ViewModel(new m_departmentsCondition(), 0))
              {
                this.Messenger.Raise(new TransitionMessage(browserDept, "DepartmentSearchCommand"));

                CommonPageDataCollection department = browserDept.ReturnModel;

                if (department.ReturnCode == 0)
                {
                  m_departments model = (m_departments)department.DataClass;
                  PurchaseDetail.t_purchase_slip_order_header.DTargetDisp = model.department_name;
                  PurchaseDetail.t_purchase_slip_order_header.d_postal_code = model.postal_code;
                  PurchaseDetail.t_purchase_slip_order_header.d_m_prefecture_id = model.m_prefecture_id;
                  PurchaseDetail.t_purchase_slip_order_header.d_address_1 = model.address_1;
                  PurchaseDetail.t_purchase_slip_order_header.d_address_2 = model.address_2;
                  PurchaseDetail.t_purchase_slip_order_header.d_target_id = model.id;
                  PurchaseDetail.t_purchase_slip_order_header.d_target_type = (byte)collection.DataClass;
                }
              }
              break;
            // Type 5 opens no search; it copies the target fields already held on PurchaseDetail
            // itself, including its own d_target_type, onto the order header.
            case 5:
              PurchaseDetail.t_purchase_slip_order_header.DTargetDisp = PurchaseDetail.DTargetDisp;
              PurchaseDetail.t_purchase_slip_order_header.d_postal_code = PurchaseDetail.d_postal_code;
              PurchaseDetail.t_purchase_slip_order_header.d_m_prefecture_id = PurchaseDetail.d_m_prefecture_id;
              PurchaseDetail.t_purchase_slip_order_header.d_address_1 = PurchaseDetail.d_address_1;
              PurchaseDetail.t_purchase_slip_order_header.d_address_2 = PurchaseDetail.d_address_2;
              PurchaseDetail.t_purchase_slip_order_header.d_target_id = PurchaseDetail.d_target_id;
              PurchaseDetail.t_purchase_slip_order_header.d_target_type = PurchaseDetail.d_target_type;
              break;
          }

        }
      }

    }

    /// <summary>
    /// Resets every field DSupliiersSearch sets: text to empty, the nullable ids to null, and the
    /// type to 0, which is none of the codes 1 to 5 that the search handles.
    /// </summary>
    protected override void EraseTarget()
    {
      PurchaseDetail.t_purchase_slip_order_header.DTargetDisp = string.Empty;
      PurchaseDetail.t_purchase_slip_order_header.d_postal_code = string.Empty;
      PurchaseDetail.t_purchase_slip_order_header.d_m_prefecture_id = new int?();
      PurchaseDetail.t_purchase_slip_order_header.d_address_1 = string.Empty;
      PurchaseDetail.t_purchase_slip_order_header.d_address_2 = string.Empty;
      PurchaseDetail.t_purchase_slip_order_header.d_target_id = new int?();
      PurchaseDetail.t_purchase_slip_order_header.d_target_type = 0;
    }
    #endregion //SearchEvents
    #endregion //Methods

    #region Properties

    /// <summary>
    /// 編集可能か取得
    /// </summary>
    /// <returns></returns>
    public override bool IsEditable
    {
      // Both the base rule and the BuyPurchaseOrder status check must pass; either one failing
      // makes the slip read-only, which GcGrid_Loaded then applies to the grid columns.
      get
      {
        if (!base.IsEditable)
          return false;

        if (!IsEditableStatus(SlipEnum.Type.BuyPurchaseOrder))
          return false;

        return true;
      }
    }

    /// <summary>
    /// ステータスでEditableになる画面はここで判定をして同時に非表示も判断する
    /// ActiveReportViewPartialは除く
    /// </summary>
    public override bool IsEditableStatusView
    {
      // Unlike IsEditable, this ignores the base rule and looks only at the status check.
      get
      {
        if (!IsEditableStatus(SlipEnum.Type.BuyPurchaseOrder))
          return false;

        return true;
      }
    }

    public override bool IsLockVisibilityFlag
    {
      get
      {
        // While the slip is not editable by status, exactly one of the two lock flags is true,
        // chosen by IsExpander; while it is editable, both are false.
        return !IsEditableStatusView && IsExpander;
      }
    }

    public override bool IsSmallLockVisibilityFlag
    {
      get
      {
        return !IsEditableStatusView && !IsExpander;
      }
    }

    public bool IsExpander
    {
      get
      {
        return this._isExpander;
      }
      set
      {
        // Notifications go out on every set, even when the value does not change, so both lock
        // flags are always re-read along with IsExpander.
        _isExpander = value;

        RaisePropertyChanged("IsSmallLockVisibilityFlag");
        RaisePropertyChanged("IsLockVisibilityFlag");
        RaisePropertyChanged("IsExpander");
      }
    }
    #endregion //Properties
  }
}
