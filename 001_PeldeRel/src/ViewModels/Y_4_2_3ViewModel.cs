/*
 * Edits rates per supplier and variety. GetRate chains background API calls for suppliers,
 * varieties and stored rates. Then, on the dispatcher, MakeDataSource pivots them into a DataTable
 * with one row per supplier and one rate_<id> column per variety, and SetFieldLayouts builds
 * XamDataGrid fields to match. Activating a cell records its variety id and value; an edit is
 * compared with that value, checked against 0–100 and posted alone through SaveRate, while bulk
 * input posts one rate per listed supplier and reloads. Export rebuilds dataList from the grid
 * table. XDG1 must be captured by the grid's Loaded command before a search clears its layouts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using Infragistics.Windows.Editors;
using PeldeRel.Enums;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Newtonsoft.Json;
using Livet.Commands;
using Livet.Messaging;
using PeldeRel.Helpers;
using Livet.Messaging.Windows;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// ViewModelBase supplies the members used here without being declared, such as IsBusy,
    /// CurrentDispatcher, Messenger, FormTitle, Totalw and LostFocusSearchingList. It also supplies
    /// the clear confirmation that ClearClickAsync overrides.
    /// </summary>
    public class Y_4_2_3ViewModel : PeldeRel.Infrastructures.ViewModelBase
    {
        #region プロパティ

        /// <summary>
        /// Search form state. ClearClick replaces the whole object rather than resetting its
        /// fields, so views bound to its members rely on the change notification below to pick up
        /// the new instance. GetRate also writes back into it (m_suppliers.id) while building its
        /// filters.
        /// </summary>
        private Models.Conditions.t_price_rate_Condition _searchCondition;

        public Models.Conditions.t_price_rate_Condition searchCondition
        {
            get { return _searchCondition; }
            set
            {
                if (_searchCondition == value) return;
                _searchCondition = value;
                RaisePropertyChanged(nameof(searchCondition));
            }
        }

        /// <summary>
        /// Suppliers from the last search, one grid row each. GetRate resets it to an empty list
        /// before the request, and SetSupplierVarietyPriceRate fills it from JSON. ClearClickAsync
        /// sets it to null, which InputRate and ExportClick treat as having no data.
        /// </summary>
        private List<m_suppliers> _suppliers;

        public List<m_suppliers> suppliers
        {
            get { return _suppliers; }
            set
            {
                if (_suppliers == value) return;
                _suppliers = value;
                RaisePropertyChanged(nameof(suppliers));
            }
        }

        /// <summary>
        /// Varieties from the last search. Each one becomes a rate_&lt;id&gt; column, and their
        /// order sets the column order in both the DataTable and the field layout.
        /// </summary>
        private List<m_varieties> _varieties;

        public List<m_varieties> varieties
        {
            get { return _varieties; }
            set
            {
                if (_varieties == value) return;
                _varieties = value;
                RaisePropertyChanged(nameof(varieties));
            }
        }

        /// <summary>
        /// Holds the rates returned by the API, which MakeDataSource matches to rows by
        /// m_supplier_id. PrepareExport clears and refills the same list with only supplier code,
        /// variety code and rate. After an export it therefore carries no supplier ids until the
        /// next search replaces it.
        /// </summary>
        private List<m_supplier_variety_rates> _dataList;

        public List<m_supplier_variety_rates> dataList
        {
            get { return _dataList; }
            set
            {
                if (_dataList == value) return;
                _dataList = value;
                RaisePropertyChanged(nameof(dataList));
            }
        }

        /// <summary>
        /// Grid source. MakeDataSource first swaps in an empty view and at the end assigns the new
        /// table's DefaultView, after the field layout is already in place.
        /// </summary>
        private DataView _dtGridView = null;

        public DataView DtGridView
        {
            get { return _dtGridView; }
            set
            {
                if (_dtGridView == value) return;
                _dtGridView = value;
                RaisePropertyChanged(nameof(DtGridView));
            }
        }

        /// <summary>
        /// The grid control itself, handed over by XDG1_LoadedCommand. Layout rebuilds, column
        /// widths and cell events all go through it, so searches, clears and the width commands
        /// depend on it being set.
        /// </summary>
        private XamDataGrid _XDG1 = null;

        public XamDataGrid XDG1
        {
            get { return _XDG1; }
            set
            {
                if (_XDG1 == value) return;
                _XDG1 = value;
                RaisePropertyChanged(nameof(XDG1));
            }
        }

        /// <summary>
        /// Filter for the supplier code/name box. Initialize sets its c_unit_price_determination to
        /// 2, the same value ClearClick puts into the search filter.
        /// </summary>
        private PeldeRel.Models.Conditions.m_suppliersCondition _conditionForSupplierCodeNameBox;

        public PeldeRel.Models.Conditions.m_suppliersCondition ConditionForSupplierCodeNameBox
        {
            get { return _conditionForSupplierCodeNameBox; }
            set
            {
                if (_conditionForSupplierCodeNameBox == value) return;
                _conditionForSupplierCodeNameBox = value;
                RaisePropertyChanged(nameof(ConditionForSupplierCodeNameBox));
            }
        }

        /// <summary>
        /// Two display strings for the clear action, created once together with the view model.
        /// </summary>
        public PeldeRel.Models.EventDeliveryModel clearParam { get; } = new PeldeRel.Models.EventDeliveryModel("表示している検索条件と検索結果", "クリア");

        /// <summary>
        /// Holds the hidden supplier_id field built by SetFieldLayouts, not a variety field.
        /// XDG1_CellUpdated reads the edited record's supplier id through it, so it must refer to a
        /// field of the layout currently shown.
        /// </summary>
        private Field _fld_variety_id = null;

        /// <summary>
        /// Variety id taken from the active cell's field name by GetCurrentCellValue. InputRate
        /// does nothing while it is 0, which is its value until a rate cell has been activated.
        /// </summary>
        private int _XDG1_variety_id = 0;

        /// <summary>
        /// Rate of the active cell as it was when activated, or null for an empty cell. CellUpdated
        /// compares edits against it and then overwrites it with the value it sends. InputRate
        /// shows it as the starting value of the bulk dialog.
        /// </summary>
        private float? _XDG1_value = null;

        #endregion

        #region 変数

        /// <summary>
        /// Window id used in operation log entries and as the first half of the CurrentProperties
        /// key read by LoadedCommand.
        /// </summary>
        private const string myWindowName = "Y_4_2_3";

        /// <summary>
        /// Standard rate column width, restored by DefaultLengthProc.
        /// </summary>
        private const int GRID_CELL_WIDTH_DEF = 85;

        /// <summary>
        /// Shared by GridCellWidth and GridCellAutoWidth. The auto setter stores 0, so after
        /// ExpandLength the next DefaultLength sees 85 as a change and resizes the columns.
        /// </summary>
        private int _gridCellWidth = GRID_CELL_WIDTH_DEF;

        #endregion
        // 出力先ファイル名
        string exportFileName = "得意先別品種別掛率設定";
        /// <summary>
        /// Display names of export types 1 and 2. Initialize fills them, and ExportType1Name and
        /// ExportType2Name expose them.
        /// </summary>
        private string _exportType1Name;
        private string _exportType2Name;
        #region ViewModel生成

        /// <summary>
        /// Captures the dispatcher of the creating thread before Initialize runs. Every background
        /// continuation of GetRate and SaveRate shows messages and touches the grid through
        /// CurrentDispatcher.Invoke.
        /// </summary>
        public Y_4_2_3ViewModel()
        {
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();
        }

        /// <summary>
        /// Sets up the screen and starts the first search. ClearClick has to run before
        /// VarietyTypeList is set, because it creates the searchCondition object that receives the
        /// list.
        /// </summary>
        public override void Initialize()
        {
            // The read-only check runs on a pool thread and is not awaited, so the search below
            // starts without waiting for it.
            Task Y_4_2_3_taskApproval = Task.Run(() =>
            {
                AfterOpenReadOnlyCheck("保存");
            });

            // While IsBusy is set, LoadedCommand and the search and erase commands return early.
            IsBusy = true;
            // When called from the constructor, XDG1 is still null. ClearClick then only builds
            // the default condition and skips the grid reset.
            ClearClick();

            // Names for ExportTypes values 1 and 2, the same values ExportClick1 and ExportClick2
            // pass to ExportClick.
            _exportType1Name = EnumDisplayName.GetName((PeldeRel.Enums.SystemSettingEnum.ExportTypes)Enum.ToObject(typeof(PeldeRel.Enums.SystemSettingEnum.ExportTypes), 1));
            _exportType2Name = EnumDisplayName.GetName((PeldeRel.Enums.SystemSettingEnum.ExportTypes)Enum.ToObject(typeof(PeldeRel.Enums.SystemSettingEnum.ExportTypes), 2));
            searchCondition.VarietyTypeList = EnumHelper.ToCollection<PeldeRel.Enums.OtherMasterEnums.Category>("0", "");
            // Limits the supplier code/name box to c_unit_price_determination 2, matching the
            // supplier filter in the default search condition.
            ConditionForSupplierCodeNameBox = new PeldeRel.Models.Conditions.m_suppliersCondition()
            {
                c_unit_price_determination = 2
            };

            Task taskSearch = Task.Run(() =>
            {
                // Logs the startup search under the same action name SearchCommand uses, then
                // calls GetRate on a pool thread.
                AddOperationLog(myWindowName, "Search", this.FormTitle + "検索");
                this.GetRate();

            });

            // GetRate returns as soon as its first API call is scheduled, so this continuation
            // clears IsBusy before the results arrive. The request chain sets IsBusy again itself
            // and clears it in its error branches or, on success, at the end of SetFieldLayouts.
            Task.WhenAll(taskSearch).ContinueWith(
                (task) =>
                {
                    this.IsBusy = false;
                }
            );
        }

        #endregion

        #region コマンド

        #region LoadedCommand

        /// <summary>
        /// Runs when the view loads. It applies a supplier chosen on another screen, stored in
        /// CurrentProperties under the key "Y_4_2_3|Y_2_1_2", to the search condition. It then
        /// removes the entry so the choice is used only once.
        /// </summary>
        private ViewModelCommand _loadedCommand;
        public ViewModelCommand LoadedCommand
        {
            get
            {
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() =>
                {
                    // While busy, the entry stays in CurrentProperties, so a later Loaded applies
                    // it instead.
                    if (IsBusy) { return; }
                    string key = string.Format("{0}|{1}", myWindowName, "Y_2_1_2");
                    if (PeldeRelWindow.CurrentProperties.Contains(key))
                    {
                        var properties = (PeldeRel.Models.Common.CommonPageDataCollection)PeldeRelWindow.CurrentProperties[key];
                        // Only ReturnCode 1 with a DataClass present counts as a selection. A null
                        // entry, a missing code or any other code leaves the entry in place.
                        if (properties != null && properties.ReturnCode.HasValue)
                        {
                            int warehouseForm = (int)properties.ReturnCode;
                            if (warehouseForm == 1 && properties.DataClass != null)
                            {
                                // DataClass must hold an m_suppliers. Its id, code and name are
                                // copied so the code/name box and GetRate's supplier code filter
                                // see the choice.
                                m_suppliers getInfo = (m_suppliers)(properties.DataClass);

                                searchCondition.m_suppliers_id = getInfo.id;
                                searchCondition.m_supplier_cd = getInfo.supplier_cd;
                                searchCondition.m_supplier_name = getInfo.supplier_name;

                                PeldeRelWindow.CurrentProperties.Remove(key);
                            }
                        }
                    }
                }));
            }
        }

        #endregion

        #region SupplierLankSearchCommand

        private ViewModelCommand _supplierLankSearchCommand;
        public ViewModelCommand SupplierLankSearchCommand
        {
            get
            {
                if (_supplierLankSearchCommand == null)
                {
                    // Created on first read and bound to SupplierLankSearch.
                    _supplierLankSearchCommand = new ViewModelCommand(SupplierLankSearch);
                }
                return _supplierLankSearchCommand;
            }
        }

        #endregion

        #region SearchCommand

        private ViewModelCommand _searchCommand;

        public ViewModelCommand SearchCommand
        {
            get
            {
                return _searchCommand ?? (_searchCommand = new ViewModelCommand(() =>
                {
                    // The log entry is written before the IsBusy check, so a click during a
                    // running search is logged but otherwise ignored.
                    AddOperationLog(myWindowName, "Search", this.FormTitle + "検索");
                    if (!IsBusy)
                    {
                        // While LostFocusSearchingList has any entries, the search is refused and
                        // E0054 is shown with the entries joined by commas, for example "A,B".
                        if (LostFocusSearchingList.Count() > 0)
                        {
                            var errMsgs = new List<string>();
                            errMsgs.Add(ShowMessage.GetErrorMessage(MessageError.E0054, string.Join(",", LostFocusSearchingList.ToArray()), ""));
                            ShowMessage.ShowMessages(
                                                errMsgs,
                                                System.Windows.Forms.MessageBoxButtons.OK,
                                                MessageBoxIcon.Hand,
                                                MessageBoxDefaultButton.Button1);
                            return;
                        }

                        // Empties the grid before the request: a blank view, a zero count and no
                        // field layouts, so SetFieldLayouts later builds columns for the new
                        // variety set. XDG1 must already be set here.
                        this.DtGridView = new DataView();
                        this.Totalw = 0;
                        this.XDG1.FieldLayouts.Clear();
                        this.RaisePropertyChanged(nameof(SearchCommand));
                        GetRate();
                    }
                }));
            }
        }

        #endregion

        #region ExpandLength

        private ViewModelCommand _expandLength;

        public ViewModelCommand ExpandLength
        {
            get
            {
                return _expandLength ?? (_expandLength = new ViewModelCommand(() =>
                {
                    // Switches the rate columns to automatic width through GridCellAutoWidth.
                    ExpandLengthProc();
                }));
            }
        }

        #endregion

        #region DefaultLength

        private ViewModelCommand _defaultLength;

        public ViewModelCommand DefaultLength
        {
            get
            {
                return _defaultLength ?? (_defaultLength = new ViewModelCommand(() =>
                {
                    // Restores the rate columns to GRID_CELL_WIDTH_DEF through GridCellWidth.
                    DefaultLengthProc();
                }));
            }
        }

        #endregion

        #region AllInput

        private ViewModelCommand _allInput;

        public ViewModelCommand AllInput
        {
            get
            {
                if (_allInput == null)
                {
                    // IsCanControlCheck serves as CanExecute. MakeDataSource uses the same check
                    // to make rate columns read-only, so a user who cannot edit cells cannot bulk
                    // input either.
                    _allInput = new ViewModelCommand(InputRate, IsCanControlCheck);
                }
                return _allInput;
            }
        }

        #endregion

        #region ExportCommand

        private ViewModelCommand _exportCommand;
        public ViewModelCommand ExportCommand
        {
            get
            {
                return _exportCommand ?? (_exportCommand = new ViewModelCommand(() =>
                {
                }));
            }
        }

        #endregion

        #region EraseSupplierLankNameCommand

        private ViewModelCommand _eraseSupplierLankNameCommand;
        public ViewModelCommand EraseSupplierLankNameCommand
        {
            get
            {
                return _eraseSupplierLankNameCommand ?? (_eraseSupplierLankNameCommand = new ViewModelCommand(() =>
                {
                    // Ignored while busy. Otherwise it clears the rank, so GetRate sends a null
                    // m_client_name_lank when the rank filter is checked.
                    if (!IsBusy)
                    {
                        EraseSupplierLankName();
                    }
                }));
            }
        }
        private void EraseSupplierLankName()
        {
            // Clears both the shown name and the id. GetRate's rank filter and ClearClickAsync
            // read only the id, so the id must be cleared as well.
            searchCondition.m_supplier_lank_name = null;
            searchCondition.m_supplier_lank.id = null;
        }

        #endregion

        #endregion

        #region Gridの処理

        #region Grid初期処理

        private ICommand _grid_LoadedCommand = null;

        public ICommand XDG1_LoadedCommand
        {
            get
            {
                if (_grid_LoadedCommand == null)
                {
                    // The view passes the grid itself as the command parameter when it loads.
                    _grid_LoadedCommand = new PeldeRel.Infrastructures.RelayCommand<object>(XDG1_Loaded);
                }
                return _grid_LoadedCommand;
            }
        }

        private void XDG1_Loaded(object obj)
        {
            // The parameter must be a XamDataGrid; the cast throws for anything else.
            XamDataGrid xdg = (XamDataGrid)obj;
            XDG1 = xdg;

            // CellUpdateはダブルクリック以外で発生する事があるのでイベント解除後に登録する。(2重登録防止)
            xdg.CellActivated -= this.XDG1_CellActivated;
            xdg.CellUpdated -= this.XDG1_CellUpdated;

            xdg.CellActivated += this.XDG1_CellActivated;
            xdg.CellUpdated += this.XDG1_CellUpdated;
        }

        /// <summary>
        /// Reads the active cell's field name and value. Rate fields are named "rate_&lt;variety
        /// id&gt;", so stripping "rate_" leaves the id. A "rate_17" cell holding 12.5 gives id 17
        /// and value 12.5, while an empty "rate_17" cell gives id 17 and value null. For
        /// supplier_cd or supplier_name, the id stays as it was and the value becomes null.
        /// </summary>
        private void GetCurrentCellValue(XamDataGrid xdg)
        {
            string field_name = xdg.ActiveCell.Field.Name;
            field_name = field_name.Replace("rate_", "");
            float float_val;
            // IsNumeric is checked first so int.Parse below only sees digits. An empty cell holds
            // DBNull, whose text is an empty string, so it fails float.TryParse and goes to the
            // else branch.
            if (ValidationNumeric.IsNumeric(field_name) && float.TryParse(xdg.ActiveCell.Value.ToString(), out float_val))
            {
                _XDG1_variety_id = int.Parse(field_name);
                _XDG1_value = float_val;
            }
            else
            {
                // Apart from these two text fields and the collapsed supplier_id, every field in
                // the layout is a rate_ field. Here the stripped name is therefore the variety id
                // of an empty rate cell.
                if (field_name != "supplier_cd" && field_name != "supplier_name")
                {
                    _XDG1_variety_id = int.Parse(field_name);
                }
                _XDG1_value = null;
            }
        }

        // 数字の変更値を保持、編集前の値を取得する
        private object PrevValue;

        /// <summary>
        /// CellActivated時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void XDG1_CellActivated(object sender, CellActivatedEventArgs e)
        {
            // Records the variety id and value before editing starts, so CellUpdated compares an
            // edit with the value the cell had when it was activated.
            GetCurrentCellValue((XamDataGrid)sender);

            // Only rate cells store PrevValue. Activating a supplier text cell keeps the last rate
            // cell's value in it.
            if (e.Cell.Field.Name.Contains("rate_"))
            {
                PrevValue = e.Cell.Value;
            }
        }

        /// <summary>
        /// CellUpdated時の処理
        /// 更新すると発生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void XDG1_CellUpdated(object sender, CellUpdatedEventArgs e)
        {
            // Saves a single edited rate. Non-rate fields and text that is not a number are
            // ignored, and a value equal to the one recorded at activation is skipped. Non-empty
            // values are validated, and then one m_supplier_variety_rates is posted, with a null
            // rate for a cleared cell. For example, a cell activated at 12.5 and changed to 15
            // posts 15; changing it back to 12.5 posts again, since _XDG1_value is now 15.
            var activeCell = e.Cell;

            // A cleared cell holds DBNull rather than null, so it passes this check and is posted
            // as a null rate.
            if (activeCell.Value != null && activeCell.Field.Name.Contains("rate_"))
            {
                float rate_val;
                // 任意の値以外は更新しない、編集を戻されるのみ
                if (!float.TryParse(activeCell.Value.ToString(), out rate_val) && !((object)activeCell.Value).Equals(DBNull.Value)) return;
                // 値が変わっていない場合は処理を行わない
                float? newValue = activeCell.Value.Equals(DBNull.Value) ? (float?)null : rate_val;
                // Compares with the value recorded at activation. An empty cell left empty gives
                // null on both sides, so nothing is posted.
                if (newValue == _XDG1_value) return;

                // 未入力は更新対象
                if (!activeCell.Value.Equals(DBNull.Value))
                {
                    // バリデーション
                    string checkMsg = Validation((float?)activeCell.Value);

                    // A rejected value, for example 150, puts PrevValue back into the cell, and
                    // nothing is posted.
                    if (checkMsg != string.Empty)
                    {
                        IsBusy = false;
                        ShowMessage.ShowErrorMessages(checkMsg, MessageBoxDefaultButton.Button1);
                        activeCell.Value = PrevValue;
                        return;
                    }
                }

                // キャストの最後を-1にしているので、変更依頼の条件としてダメ
                decimal rate;
                // The value is parsed again as decimal from its text. A cleared cell's empty text
                // fails the parse and becomes -1, which maps to a null rate below. Validation
                // rejects negatives, so -1 cannot come from a typed value.
                if (!decimal.TryParse(activeCell.Value.ToString(), out rate))
                {
                    rate = -1;
                }
                // 変更依頼
                var updData = new PeldeRel.Models.m_supplier_variety_rates()
                {
                    type_id = (byte)searchCondition.type_id,
                    m_supplier_id = (int)e.Record.GetCellValue(_fld_variety_id),
                    m_variety_id = _XDG1_variety_id,
                    rate = rate == -1 ? null : (decimal?)rate,
                };
                // A one-element list makes SaveRate skip the reload. _XDG1_value and PrevValue
                // move to the new value before the request finishes, so later edits of the same
                // cell compare against what was sent.
                var editList = new List<m_supplier_variety_rates>() { updData };
                _XDG1_value = newValue;
                PrevValue = activeCell.Value;
                SaveRate(editList);

            }
        }


        /// <summary>
        /// バリデーション(単価・掛率・集計単価・伝票単価)
        /// </summary>
        /// <returns></returns>
        private string Validation(float? rate)
        {
            // Returns an empty string when the rate is acceptable and the message text otherwise.
            // A null rate prints as an empty string and fails the parse, which gives E0038. The
            // range check is inclusive: 0 and 100 pass, while -0.5 and 100.5 return E0040.
            var validationStr = "掛率";

            if (!float.TryParse(rate.ToString(), out _))
            {
                // E0038=" <{0}> に誤った値が入力されました。数値には {1} を入力してください。";
                return ShowMessage.GetErrorMessage(MessageError.E0038, validationStr, "半角数字");
            }
            if (rate < 0 || 100 < rate)
            {
                // E0040=" {0} の値は、{1} の範囲以内で入力してください。";
                return ShowMessage.GetErrorMessage(MessageError.E0040, validationStr + "は0以上100");
            }
            return string.Empty;
        }
        /// <summary>
        /// 取引先ランク検索処理
        /// </summary>
        public void SupplierLankSearch()
        {
            // Opens Z_2_9ViewModel with the current rank through a Livet TransitionMessage keyed
            // "SupplierLankSearchCommand" and reads its result as soon as Raise returns.
            // ReturnCode 0 copies the chosen id and name into m_supplier_lank and into the
            // displayed m_supplier_lank_name; other codes leave the condition unchanged. The using
            // block disposes that view model afterwards.
            using (var vm = new Z_2_9ViewModel(this.searchCondition.m_supplier_lank))
            {
                Messenger.Raise(new TransitionMessage(vm, "SupplierLankSearchCommand"));
                if (vm.ReturnModel.ReturnCode == 0)
                {
                    this.searchCondition.m_supplier_lank.id = vm.SelectedData.id;
                    this.searchCondition.m_supplier_lank.name_value = vm.SelectedData.name_value;
                    this.searchCondition.m_supplier_lank_name = vm.SelectedData.name_value;
                }
            }
        }
        /// <summary>
        /// 幅の変更
        /// </summary>
        public int GridCellWidth
        {
            get { return _gridCellWidth; }
            set
            {
                // Assigning the width already stored does nothing, so a DefaultLength right after
                // another DefaultLength leaves the columns untouched.
                if (_gridCellWidth == value) return;
                _gridCellWidth = value;
                // Only rate_ fields of the first layout are resized; the supplier fields keep
                // their own widths. With no layout yet, only the stored number changes, and
                // SetFieldLayouts builds new rate fields at 85 whatever it holds.
                if (_XDG1.FieldLayouts.Count > 0)
                {
                    foreach (Field fld in _XDG1.FieldLayouts[0].Fields)
                    {
                        if (fld.Name.Contains("rate_"))
                        {
                            fld.Width = new FieldLength(_gridCellWidth);
                        }
                    }
                }
                RaisePropertyChanged(nameof(GridCellWidth));
            }
        }

        /// <summary>
        /// 幅の変更
        /// </summary>
        public int GridCellAutoWidth
        {
            get { return _gridCellWidth; }
            set
            {
                // The number assigned only marks a change: any new value sets every rate_ field to
                // FieldLength.Auto. ExpandLengthProc assigns 0, so a second ExpandLength in a row
                // finds 0 already stored and returns.
                if (_gridCellWidth == value) return;
                _gridCellWidth = value;
                if (_XDG1.FieldLayouts.Count > 0)
                {
                    foreach (Field fld in _XDG1.FieldLayouts[0].Fields)
                    {
                        if (fld.Name.Contains("rate_"))
                        {
                            fld.Width = FieldLength.Auto;
                        }
                    }
                }
                RaisePropertyChanged(nameof(GridCellAutoWidth));
            }
        }

        /// <summary>
        /// 幅の変更 - 可変
        /// </summary>
        private void ExpandLengthProc()
        {
            // IsBusy is set and cleared on the same thread around the width change, so other
            // commands see it only for that span.
            IsBusy = true;

            GridCellAutoWidth = 0;

            RaisePropertyChanged(nameof(ExpandLengthProc));

            IsBusy = false;
        }

        /// <summary>
        /// 幅の変更 - 標準
        /// </summary>
        private void DefaultLengthProc()
        {
            IsBusy = true;

            // GRID_CELL_WIDTH_DEF is 85. After ExpandLength has stored 0, this counts as a change
            // and resets every rate column.
            GridCellWidth = GRID_CELL_WIDTH_DEF;

            RaisePropertyChanged(nameof(DefaultLengthProc));

            IsBusy = false;
        }
        /// <summary>
        /// 【掛率一括入力】
        /// </summary>
        public void InputRate()
        {
            // Bulk input needs a completed search: with no varieties or a null supplier list it
            // returns at once.
            if (varieties == null || varieties.Count == 0 || suppliers == null)
            {
                return;
            }

            // 選択されている品種
            if (_XDG1_variety_id != 0)
            {
                // The variety is known only after a rate cell has been activated. The dialog
                // starts from _XDG1_value and is read as soon as Raise returns.
                using (var vm = new BulkInputRateViewModel("掛率の一括入力", _XDG1_value))
                {
                    Messenger.Raise(new TransitionMessage(vm, "AllInput"));

                    if (vm.ReturnModel != null)
                    {
                        // ReturnCode 0 is the confirmed case; any other code posts nothing.
                        switch (vm.ReturnModel.ReturnCode)
                        {
                            case 0: //はいの場合
                                // カスタマイズしている訳では無いが、品種側の内容は取引先をベースにしているため修正はしない
                                var tmpList = new List<m_supplier_variety_rates>();
                                // Builds one rate for every supplier in the list for the chosen
                                // variety. With 30 suppliers, 30 rows are posted and SaveRate
                                // reloads the grid. With a single supplier, the list has one
                                // element and SaveRate takes its no-reload branch.
                                suppliers.ForEach(x =>
                                {
                                    // DataClass is unboxed straight to decimal, so the dialog must
                                    // return a boxed decimal.
                                    var upd = new m_supplier_variety_rates
                                    {
                                        type_id = (byte)searchCondition.type_id,
                                        m_supplier_id = (int)x.id,
                                        m_variety_id = _XDG1_variety_id,
                                        rate = (decimal)vm.ReturnModel.DataClass,
                                    };
                                    tmpList.Add(upd);
                                });
                                SaveRate(tmpList);

                                break;
                        }
                    }
                }
            }
        }

        #endregion
        #region クリア確認
        protected override void ClearClickAsync(PeldeRel.Models.EventDeliveryModel model)
        {
            // base.ClearClickAsync is called only when something is set: a supplier id, a supplier
            // name, a rank id, the stop flag, a variety type, a variety code, or rows on screen.
            // In every case, the clear itself runs only when model.DialogResult is Yes.
            if ((this.searchCondition.m_suppliers.id ?? 0) != 0
                || !string.IsNullOrWhiteSpace(this.searchCondition.disp_supplier_name)
                || (this.searchCondition.m_supplier_lank.id ?? 0) != 0
                || this.searchCondition.stop_flag
                || this.searchCondition.m_varietiesCondition.variety_type != null
                || !string.IsNullOrWhiteSpace(this.searchCondition.m_varieties_code)
                || this.Totalw != 0)
            {
                base.ClearClickAsync(model);
            }
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                // Dropping suppliers makes InputRate and ExportClick report no data. varieties and
                // dataList keep their old contents until the next search.
                suppliers = null;

                ClearClick();
            }
        }
        #endregion
        #region クリア

        private void ClearClick()
        {
            var searchCaption = string.Empty;
            //※操作者IDに紐づく取引先、社員情報を取得
            var OperatorCompany = (PeldeRel.Models.m_login_users)(PeldeRelWindow.CurrentProperties["LoginInfo"]);
            // Default condition: type_id 1; suppliers filtered by customer_flag 1, supplier_flag 0
            // and c_unit_price_determination 2; rank names of name_type 2; every filter checkbox
            // off. GetRate then applies only the fixed filters and the stop flag.
            this.searchCondition = (new PeldeRel.Models.Conditions.t_price_rate_Condition()
            {
                type_id = 1,
                supplier_price_rates_max_count =
                        OperatorCompany.m_system_setting.supplier_price_rates_max_count ?? CommonUtility.GetSearchCountLimit(),
                m_suppliers = new PeldeRel.Models.m_suppliers
                {
                    customer_flag = 1,
                    c_unit_price_determination = (byte)2,
                    supplier_flag = 0
                },
                m_supplier_lank = new m_client_names()
                {
                    name_type = 2,
                },
                supplier_code_checked = false,
                supplier_name_checked = false,
                supplier_lank_checked = false,
                stop_flag = false,
                varieties_all_checked = false,
                varieties_code_checked = false,
                varieties_type_checked = false
            });
            this.searchCondition.VarietyTypeList = EnumHelper.ToCollection<PeldeRel.Enums.OtherMasterEnums.Category>("0", "");
            // The grid is reset only once XDG1 exists, so the call from Initialize skips this.
            if (this.XDG1 != null)
            {
                this.Totalw = 0;
                this.DtGridView = new DataView();
                this.XDG1.FieldLayouts.Clear();
            }
            RaisePropertyChanged("ClearClick");
        }

        #endregion

        #endregion

        #region 検索処理

        /// <summary>
        /// 検索結果取得
        /// </summary>
        private void GetRate()
        {
            // Resets the three lists first, so a failed search leaves them empty rather than
            // holding the previous results.
            suppliers = new List<m_suppliers>();
            varieties = new List<m_varieties>();
            dataList = new List<m_supplier_variety_rates>();

            // 検索条件
            var searchSuppliersCondition = new m_suppliersCondition();
            // Fixed filters copied from the condition. The optional filters below apply only when
            // their nullable checkbox is true.
            searchSuppliersCondition.c_unit_price_determination = (int?)searchCondition.m_suppliers.c_unit_price_determination;
            searchSuppliersCondition.customer_flag = searchCondition.m_suppliers.customer_flag;

            // With the code box checked, the code is sent as a filter, and the id picked in the
            // supplier box is written into m_suppliers.id, which ClearClickAsync reads.
            if (searchCondition.supplier_code_checked != null && (bool)searchCondition.supplier_code_checked)
            {
                searchSuppliersCondition.supplier_cd = searchCondition.m_supplier_cd;
                // 取引先検索から選択しない場合未選択で検索
                searchCondition.m_suppliers.id = searchCondition.m_suppliers_id;
            }
            if (searchCondition.supplier_name_checked != null && (bool)searchCondition.supplier_name_checked)
            {
                searchSuppliersCondition.supplier_name = searchCondition.disp_supplier_name;
            }
            if (searchCondition.supplier_lank_checked != null && (bool)searchCondition.supplier_lank_checked)
            {
                searchSuppliersCondition.m_client_name_lank = searchCondition.m_supplier_lank.id;
            }
            // stop_flag is sent on every search, whatever the checkboxes hold.
            searchSuppliersCondition.stop_flag = (bool)searchCondition.stop_flag;
            // Sorting by supplier_cd gives the row order of both the grid and the CSV.
            searchSuppliersCondition.sort = "supplier_cd";

            // 取得品種
            var searchVarietiesCondition = new m_varietiesCondition();
            if (searchCondition.varieties_type_checked != null && (bool)searchCondition.varieties_type_checked)
            {
                searchVarietiesCondition.variety_type = searchCondition.m_varietiesCondition.variety_type;
            }
            if (searchCondition.varieties_code_checked != null && (bool)searchCondition.varieties_code_checked)
            {
                // An unchecked or empty variety id leaves id at 0, which later selects the list
                // call instead of the detail call.
                searchVarietiesCondition.id = searchCondition.m_varieties_id ?? 0;
            }
            searchVarietiesCondition.sort = "variety_code";

            // APIサービス
            var supplierServices = new SupplierProductServices();
            // API結果
            var resultSupplier = new ApiResultModel();

            // IsBusy stays set through the chain. Each error branch clears it, and on success
            // SetFieldLayouts clears it.
            IsBusy = true;

            // 非同期処理 取引先取得
            Task taskSuppliersResult = Task.Run(async () =>
            {
                // The first request is capped at supplier_price_rates_max_count. The lambda writes
                // the captured resultSupplier, which the continuation reads after the task has
                // ended.
                resultSupplier = await supplierServices.GetSuppliersAllAsync(searchSuppliersCondition, searchCondition.supplier_price_rates_max_count);
            });

            // ContinueWith without options runs after the task ends in any state and on a pool
            // thread. IsCompleted therefore holds, IsFaulted selects the exception branch, and
            // message boxes go through CurrentDispatcher.Invoke.
            Task.WhenAll(taskSuppliersResult).ContinueWith(
                (taskSupplierResult) =>
                {
                    if (taskSupplierResult.IsCompleted)
                    {
                        if (taskSupplierResult.IsFaulted)
                        {
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0070, MessageBoxDefaultButton.Button1);
                            });
                            IsBusy = false;
                        }
                        else
                        {
                            // Status handling used at every step of the chain. A code of 500 or
                            // above shows E0033 with the server text. A code from 400 to 499 shows
                            // E0033 with the server text, or E0070 when there is none; for
                            // example, a 404 lands in the second branch. Lower codes continue.
                            if (resultSupplier.StatusCode >= (int)System.Net.HttpStatusCode.InternalServerError)  // 500
                            {
                                var errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                errMsgList.Add(resultSupplier.ErrorMessage);
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowMessages(
                                        errMsgList,
                                        System.Windows.Forms.MessageBoxButtons.OK,
                                        MessageBoxIcon.Hand,
                                        MessageBoxDefaultButton.Button1);
                                });
                                this.IsBusy = false;
                            }
                            else if (resultSupplier.StatusCode >= (int)System.Net.HttpStatusCode.BadRequest)  // 400
                            {
                                var errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                if (!string.IsNullOrEmpty(resultSupplier.ErrorMessage))
                                {
                                    errMsgList.Add(resultSupplier.ErrorMessage);
                                }
                                else
                                {
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                                }
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowMessages(
                                        errMsgList,
                                        System.Windows.Forms.MessageBoxButtons.OK,
                                        MessageBoxIcon.Hand,
                                        MessageBoxDefaultButton.Button1);
                                });
                                this.IsBusy = false;
                            }
                            else if (resultSupplier.TotalCount == 0)
                            {
                                // No supplier matched: E0008 is shown, and the chain stops before
                                // varieties are requested.
                                this.CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowErrorMessages(
                                        MessageError.E0008,
                                        MessageBoxDefaultButton.Button1);
                                });
                                this.IsBusy = false;
                            }
                            else
                            {
                                var resultSupplierAll = new ApiResultModel();
                                // When more suppliers match than the cap, for example 1200 against
                                // a cap of 500, Q0038 asks the user and shows the cap. No keeps
                                // the first, capped response.
                                if (resultSupplier.TotalCount > searchCondition.supplier_price_rates_max_count)
                                {
                                    if (ShowMessage.ShowQuestionMessages(
                                            MessageQuestion.Q0038,
                                            new[] {
                                                        "取引先",
                                                        searchCondition.supplier_price_rates_max_count.ToString()},
                                            MessageBoxDefaultButton.Button2)
                                        == DialogResult.Yes)
                                    {
                                        resultSupplierAll = new ApiResultModel();
                                        // 非同期処理 取引先全件取得
                                        Task taskSuppliersAllResult = Task.Run(async () =>
                                        {
                                            // Yes refetches with no cap, passing null, and the
                                            // pool thread blocks below for up to 20000 ms.
                                            resultSupplierAll = await supplierServices.GetSuppliersAllAsync(searchSuppliersCondition, null);
                                        });
                                        Task.WaitAll(new Task[] { taskSuppliersAllResult }, 20000);
                                        // resultSupplier takes resultSupplierAll as it stands when
                                        // the wait ends. After a timeout, that is the
                                        // ApiResultModel created at the start of this branch, and
                                        // a later reply only updates the local variable.
                                        resultSupplier = resultSupplierAll;
                                    }
                                }
                                var varietiesService = new VarietiesServices();
                                var resultVarieties = new ApiResultModel();
                                // A variety id given with the code box checked fetches that single
                                // variety's detail. Otherwise the list call runs with the type
                                // filter and limit 0.
                                Task taskVarieties = Task.Run(async () =>
                                {
                                    // 品種ID指定されている場合は詳細検索
                                    if (searchCondition.varieties_code_checked == true && searchVarietiesCondition.id != 0)
                                    {
                                        resultVarieties = await varietiesService.GetVarietiesDetailAsync(searchVarietiesCondition.id);
                                    }
                                    else
                                    {
                                        resultVarieties = await varietiesService.GetVarietiesListAsync(searchVarietiesCondition, 0);
                                    }
                                });

                                // Same completion and status handling as for suppliers. There is
                                // no zero-count check here, so an empty variety list still goes on
                                // to the rates call.
                                Task.WhenAll(taskVarieties).ContinueWith(
                                    (taskProductsResult) =>
                                    {
                                        if (taskVarieties.IsCompleted)
                                        {
                                            if (taskVarieties.IsFaulted)
                                            {
                                                CurrentDispatcher.Invoke(() =>
                                                {
                                                    ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0070, MessageBoxDefaultButton.Button1);
                                                });
                                                IsBusy = false;
                                            }
                                            else
                                            {
                                                if (resultVarieties.StatusCode >= (int)System.Net.HttpStatusCode.InternalServerError)  // 500
                                                {
                                                    var errMsgList = new List<string>();
                                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                                    errMsgList.Add(resultVarieties.ErrorMessage);
                                                    CurrentDispatcher.Invoke(() =>
                                                    {
                                                        ShowMessage.ShowMessages(
                                                            errMsgList,
                                                            System.Windows.Forms.MessageBoxButtons.OK,
                                                            MessageBoxIcon.Hand,
                                                            MessageBoxDefaultButton.Button1);
                                                    });
                                                    this.IsBusy = false;
                                                }
                                                else if (resultVarieties.StatusCode >= (int)System.Net.HttpStatusCode.BadRequest)  // 400
                                                {
                                                    var errMsgList = new List<string>();
                                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                                    if (!string.IsNullOrEmpty(resultVarieties.ErrorMessage))
                                                    {
                                                        errMsgList.Add(resultVarieties.ErrorMessage);
                                                    }
                                                    else
                                                    {
                                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                                                    }
                                                    CurrentDispatcher.Invoke(() =>
                                                    {
                                                        ShowMessage.ShowMessages(
                                                            errMsgList,
                                                            System.Windows.Forms.MessageBoxButtons.OK,
                                                            MessageBoxIcon.Hand,
                                                            MessageBoxDefaultButton.Button1);
                                                    });
                                                    this.IsBusy = false;
                                                }
                                                else
                                                {
                                                    var services = new SupplierVarietyRateServices();
                                                    var result = new ApiResultModel();
                                                    // Rates are requested with only searchCondition and
                                                    // 0 as arguments, not with the supplier or variety
                                                    // results.
                                                    var taskRates = Task.Run(async () =>
                                                    {
                                                        result = await services.GetRatesAsync(searchCondition, 0);
                                                    });

                                                    Task.WhenAll(taskRates).ContinueWith(
                                                        (resultTask) =>
                                                        {
                                                            if (resultTask.IsCompleted)
                                                            {
                                                                if (resultTask.IsFaulted)
                                                                {
                                                                    this.CurrentDispatcher.Invoke(() =>
                                                                    {
                                                                        ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0070, MessageBoxDefaultButton.Button1);
                                                                    });
                                                                    this.IsBusy = false;
                                                                }
                                                                else
                                                                {
                                                                    if (result.StatusCode >= (int)System.Net.HttpStatusCode.InternalServerError)  // 500
                                                                    {
                                                                        var errMsgList = new List<string>();
                                                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                                                        errMsgList.Add(result.ErrorMessage);
                                                                        this.CurrentDispatcher.Invoke(() =>
                                                                        {
                                                                            ShowMessage.ShowMessages(
                                                                                errMsgList,
                                                                                System.Windows.Forms.MessageBoxButtons.OK,
                                                                                MessageBoxIcon.Hand,
                                                                                MessageBoxDefaultButton.Button1);
                                                                        });
                                                                        this.IsBusy = false;
                                                                    }
                                                                    else if (result.StatusCode >= (int)System.Net.HttpStatusCode.BadRequest)  // 400
                                                                    {
                                                                        var errMsgList = new List<string>();
                                                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                                                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                                                                        {
                                                                            errMsgList.Add(result.ErrorMessage);
                                                                        }
                                                                        else
                                                                        {
                                                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                                                                        }
                                                                        this.CurrentDispatcher.Invoke(() =>
                                                                        {
                                                                            ShowMessage.ShowMessages(
                                                                                errMsgList,
                                                                                System.Windows.Forms.MessageBoxButtons.OK,
                                                                                MessageBoxIcon.Hand,
                                                                                MessageBoxDefaultButton.Button1);
                                                                        });
                                                                        this.IsBusy = false;
                                                                    }
                                                                    else
                                                                    {
                                                                        // The last step runs on the dispatcher because it
                                                                        // replaces bound collections and the grid's layouts.
                                                                        CurrentDispatcher.Invoke(() =>
                                                                        {
                                                                            SetSupplierVarietyPriceRate(resultSupplier, resultVarieties, result);
                                                                        });
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        );
                                                }
                                            }
                                        }
                                    }
                                );
                            }
                        }
                    }
                }
            );
        }

        /// <summary>
        /// ヘッダー設定
        /// </summary>
        /// <param name="paramSuppliersList"></param>
        /// <param name="paramVarietyList"></param>
        /// <param name="paramDataList"></param>
        private void SetSupplierVarietyPriceRate(ApiResultModel paramSuppliersList, ApiResultModel paramVarietyList, ApiResultModel paramDataList)
        {
            // 検索結果取引先一覧
            if (paramSuppliersList.ResponseBody != null)
            {
                // A null body leaves in place the empty list GetRate set; the same holds for
                // varieties and rates below.
                suppliers = JsonConvert.DeserializeObject<List<m_suppliers>>(paramSuppliersList.ResponseBody);
            }

            // 品種
            if (paramVarietyList.ResponseBody != null)
            {
                // 品種は配列以外もあり得るため配列の場合はそのまま、配列でない場合は配列にして設定
                try
                {
                    // Any exception from the list parse falls back to parsing a single m_varieties
                    // and wrapping it in a one-item list. An exception from that second parse
                    // leaves this method.
                    varieties = JsonConvert.DeserializeObject<List<m_varieties>>(paramVarietyList.ResponseBody);
                }
                catch
                {
                    m_varieties tmpData = JsonConvert.DeserializeObject<m_varieties>(paramVarietyList.ResponseBody);
                    varieties = new List<m_varieties>();
                    varieties.Add(tmpData);
                }

            }
            // 掛率
            if (paramDataList.ResponseBody != null)
            {
                dataList = JsonConvert.DeserializeObject<List<m_supplier_variety_rates>>(paramDataList.ResponseBody);
            }

            // DataGridのソースを作成
            MakeDataSource();
            _exportCommand.RaiseCanExecuteChanged();

            // Totalw counts suppliers, not cells. MakeDataSource has already run even when it is
            // zero, so an empty table and layout are shown with E0008.
            this.Totalw = suppliers.Count;

            if (suppliers.Any() == false)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// 非同期処理を呼ぶと落ちるので同期処理
        /// </summary>
        private void MakeDataSource()
        {
            // データソースの作成 
            DtGridView = new DataView();
            // Builds the pivot table. For varieties 3 and 7, the columns are supplier_id,
            // supplier_cd, supplier_name, variety_id_3, variety_cd_3, rate_3, variety_id_7,
            // variety_cd_7 and rate_7.
            DataTable dt = new DataTable();
            DataColumn[] paramPrimaryKey = new DataColumn[] { dt.Columns.Add("supplier_id", typeof(int)) };

            dt.Columns.Add("supplier_cd", typeof(string));
            dt.Columns.Add("supplier_name", typeof(string));

            foreach (m_varieties tmp in varieties)
            {
                // The variety_id_ column marks a variety as present on screen; rates from dataList
                // are copied below only when it exists.
                DataColumn colid = new DataColumn("variety_id_" + tmp.id, typeof(int));
                DataColumn colcd = new DataColumn("variety_cd_" + tmp.id, typeof(string));
                DataColumn col = new DataColumn("rate_" + tmp.id, typeof(float));
                // Rate columns are float, and read-only whenever IsCanControlCheck returns false.
                col.ReadOnly = !IsCanControlCheck();
                dt.Columns.Add(colid);
                dt.Columns.Add(colcd);
                dt.Columns.Add(col);
            }
            foreach (m_suppliers supplier in suppliers)
            {
                // 新しい行を作成
                DataRow dr = dt.NewRow();

                dr["supplier_id"] = supplier.id;
                dr["supplier_cd"] = supplier.supplier_cd;
                dr["supplier_name"] = supplier.supplier_name;

                foreach (m_varieties varietyTmp in varieties)
                {
                    // Every rate starts as DBNull, which shows as an empty cell and is posted as a
                    // null rate if edited and left empty.
                    dr["rate_" + varietyTmp.id] = System.DBNull.Value;
                }
                // Copies the supplier's stored rates into the row; a rate for a variety not in the
                // current list is skipped because its column is missing. For example, supplier 12
                // with rates for varieties 3 and 9, where only 3 is listed, fills rate_3 and
                // variety_cd_3 only.
                dataList.Where(x => x.m_supplier_id == supplier.id).ToList().ForEach(x =>
                {
                    if (dr.Table.Columns.Contains("variety_id_" + (x.m_variety_id)))
                    {
                        dr["variety_cd_" + x.m_variety_id] = x.m_variety_code;
                        dr["rate_" + x.m_variety_id] = x.rate;
                    }
                });

                // Rows go in first, and the primary key over supplier_id is set afterwards.
                // Setting the key throws if two suppliers share an id.
                dt.Rows.Add(dr);
            }

            // primary keyを設定
            dt.PrimaryKey = paramPrimaryKey;

            // ヘッダ設定
            SetFieldLayouts();

            // SetFieldLayouts has run before this assignment, so the grid already has its layout
            // when the rows arrive.
            DtGridView = dt.DefaultView;
        }

        /// <summary>
        /// ヘッダー設定
        /// </summary>
        private void SetFieldLayouts()
        {
            // Builds one layout. It holds a collapsed supplier_id field kept in _fld_variety_id
            // for CellUpdated, then read-only code (110) and name (290) fields. After those comes
            // one editable rate field per variety, width 85, in the same order as the table's rate
            // columns.
            IsBusy = true;
            var fieldLayout = new FieldLayout();

            _fld_variety_id = new Field
            {
                Column = 0,
                Name = "supplier_id",
                Label = "取引先ID",
                AllowEdit = false,
                Width = new FieldLength(0),
                Visibility = Visibility.Collapsed
            };
            fieldLayout.Fields.Add(_fld_variety_id);

            var fld_supplier_cd = new Field
            {
                Column = 1,
                Name = "supplier_cd",
                Label = "取引先コード",
                AllowEdit = false,
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center,
                Width = new FieldLength(110),
            };
            fieldLayout.Fields.Add(fld_supplier_cd);

            var fld_supplier_name = new Field
            {
                Column = 2,
                Name = "supplier_name",
                Label = "取引先名",
                AllowEdit = false,
                Width = new FieldLength(290),
            };
            fieldLayout.Fields.Add(fld_supplier_name);

            var br = System.Environment.NewLine;
            int index = 0;
            // With varieties null or empty, only the three supplier fields are built.
            if (varieties != null)
            {
                foreach (m_varieties varieties_tmp in varieties)
                {
                    // The header is the variety code centred in 12 characters, a line break, then
                    // the variety name.
                    string name = padboth(varieties_tmp.variety_code, 12) + br + varieties_tmp.variety_name;

                    System.Diagnostics.Debug.WriteLine(index + " " + name);

                    // Rate fields start at column 3, after the three supplier fields. The
                    // variety_id_ and variety_cd_ table columns get no field.
                    var fieldTmp = new Field
                    {
                        Column = 3 + index,
                        Name = "rate_" + varieties_tmp.id,
                        Label = name,
                        HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right,
                        Width = new FieldLength(85),
                    };

                    // 数値の属性変更
                    var fs = fieldTmp.Settings;
                    // Rate cells are edited through a XamNumericEditor with the mask -nnn.nn.
                    Style style = new Style(typeof(XamNumericEditor));
                    style.Setters.Add(new Setter(XamMaskedEditor.MaskProperty, "-nnn.nn"));
                    fs.EditorStyle = style;
                    fs.EditorStyle.TargetType = typeof(XamNumericEditor);
                    fieldLayout.Fields.Add(fieldTmp);
                    index++;
                }
            }
            // 後始末
            if (XDG1 != null)
            {
                // Replacing the layouts drops the old fields, so widths set by the width commands
                // are not carried over.
                XDG1.FieldLayouts.Clear();

                XDG1.FieldLayouts.Add(fieldLayout);
                // The three supplier fields are fixed to the near edge, so code and name stay
                // visible while the rate columns scroll.
                XDG1.FieldLayouts[0].Fields["supplier_id"].FixedLocation = FixedFieldLocation.FixedToNearEdge;
                XDG1.FieldLayouts[0].Fields["supplier_cd"].FixedLocation = FixedFieldLocation.FixedToNearEdge;
                XDG1.FieldLayouts[0].Fields["supplier_name"].FixedLocation = FixedFieldLocation.FixedToNearEdge;

                // スクロールバーを表示(なんかたまに表示されないときあるからここに配置)
                XDG1.ScrollInfo.ScrollOwner.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                XDG1.ScrollInfo.ScrollOwner.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                // The grid width is set to 1630 on every layout build.
                XDG1.Width = 1630;
                // Tab skips the supplier fields and moves between rate cells.
                XDG1.FieldLayouts[0].Fields["supplier_id"].IsTabStop = false;
                XDG1.FieldLayouts[0].Fields["supplier_cd"].IsTabStop = false;
                XDG1.FieldLayouts[0].Fields["supplier_name"].IsTabStop = false;
            }
            // This is where a successful GetRate chain clears IsBusy.
            IsBusy = false;

        }

        private String padboth(String svalue, int cnt)
        {
            // Centres svalue in cnt characters with spaces, putting the odd space on the right.
            // "A12" in 12 gives 4 spaces, "A12", then 5 spaces.
            int padAmountL = (int)Math.Floor((double)(cnt - svalue.Length) / 2);
            int padAmountR = (int)Math.Ceiling((double)(cnt - svalue.Length) / 2);

            // A value longer than cnt gives at least one negative amount and comes back unchanged;
            // a value of exactly cnt gets no padding.
            if (padAmountL < 0 || padAmountR < 0)
            {
                return svalue;
            }
            else
            {
                var strPadL = new string(' ', padAmountL);
                var strPadR = new string(' ', padAmountR);
                return strPadL + svalue + strPadR;
            }
        }
        #endregion

        #region エクセル/CSV出力処理

        public string ExportType1Name
        {
            get { return _exportType1Name; }
            set
            {
                if (_exportType1Name == value) return;
                _exportType1Name = value;
                RaisePropertyChanged(nameof(ExportType1Name));
            }
        }
        public string ExportType2Name
        {
            get { return _exportType2Name; }
            set
            {
                if (_exportType2Name == value) return;
                _exportType2Name = value;
                RaisePropertyChanged(nameof(ExportType2Name));
            }
        }

        #region ExportType1Command

        private ICommand _exportType1Command = null;

        /// <summary>
        /// 出力コマンド(ボタン実行)
        /// </summary>
        public ICommand ExportType1Command
        {
            get
            {
                if (_exportType1Command == null)
                {
                    // RelayCommand hands the view's parameter, expected to be the grid, on to
                    // ExportClick1.
                    _exportType1Command = new Infrastructures.RelayCommand<object>(ExportClick1);
                }
                return _exportType1Command;
            }
        }

        #endregion

        #region ExportType2Command

        private ICommand _exportType2Command = null;

        /// <summary>
        /// 出力コマンド(ボタン実行)
        /// </summary>
        public ICommand ExportType2Command
        {

            get
            {
                if (_exportType2Command == null)
                {
                    _exportType2Command = new Infrastructures.RelayCommand<object>(ExportClick2);
                }
                return _exportType2Command;
            }
        }

        #endregion


        public void ExportClick1(object parameter)
        {
            // Uses ExportTypes value 1; ExportClick2 uses 2, matching the names read in
            // Initialize.
            ExportClick(parameter, (PeldeRel.Enums.SystemSettingEnum.ExportTypes)Enum.ToObject(typeof(PeldeRel.Enums.SystemSettingEnum.ExportTypes), 1));
        }
        public void ExportClick2(object parameter)
        {
            ExportClick(parameter, (PeldeRel.Enums.SystemSettingEnum.ExportTypes)Enum.ToObject(typeof(PeldeRel.Enums.SystemSettingEnum.ExportTypes), 2));
        }

        /// <summary>
        /// 【システム環境の出力形式で出力】ボタン押下処理
        /// </summary>
        public void ExportClick(object parameter, PeldeRel.Enums.SystemSettingEnum.ExportTypes mode)
        {
            // Exports the grid passed as parameter. The operation is logged first; with no
            // suppliers, E0008 is shown and nothing is written.
            AddOperationLog(myWindowName, "Export", this.FormTitle + mode.ToString() + "エクスポート");
            XamDataGrid xdg = parameter as XamDataGrid;

            if (suppliers == null || suppliers.Count == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008, MessageBoxDefaultButton.Button1);
                return;
            }

            // Export goes on only when the service returns a dialog, and the path chosen there is
            // the target file.
            System.Windows.Forms.SaveFileDialog saveFileDialog = PeldeRel.Service.FileExportService.GetSaveFileDialog(mode, exportFileName);
            if (saveFileDialog != null)
            {
                try
                {
                    // PrepareExport replaces dataList with the grid's current values before either
                    // format is written; only the CSV path reads dataList.
                    PrepareExport();
                    if (mode == SystemSettingEnum.ExportTypes.CSV)
                    {
                        OutputCSV(saveFileDialog, xdg);
                    }
                    else if (mode == SystemSettingEnum.ExportTypes.Excel)
                    {
                        // エクスポートの実装
                        DataPresenterExcelExporter exporter = new DataPresenterExcelExporter();
                        // The Excel file is produced from the grid itself in the Excel2007
                        // workbook format, so it follows the grid's fields and rows, not dataList.
                        exporter.Export(xdg, saveFileDialog.FileName, WorkbookFormat.Excel2007);
                    }

                    // 処理終了後、ファイルを開くかの確認
                    if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        // Process.Start with a file path opens the file in the program associated
                        // with its type.
                        Process.Start(saveFileDialog.FileName);
                    }
                }
                catch (Exception)
                {
                    // Any exception while preparing, writing or opening shows E0033 for the list
                    // export, without the exception text.
                    ShowMessage.ShowErrorMessages(
                        MessageError.E0033,
                        new[] { "一覧のエクスポート" },
                        MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// 品種ごとのデータを取得しやすいように変更！DataTableはクリアされないので毎回Clear()を呼び出さないとダメ
        /// 品種が変更されなければ場合はClear()もいらない
        /// </summary>
        private void PrepareExport()
        {
            // 初期化
            dataList.Clear();
            // Walks the grid's table rather than the search response, so edits made since the
            // search are included. ExportClick calls this only when suppliers is non-empty, so a
            // search has built the table.
            DataTable dt = DtGridView.Table;

            foreach (DataRow dr in dt.Rows)
            {
                // 品種ごとにデータを作成
                foreach (m_varieties v_tmp in varieties)
                {
                    // Rows and varieties are walked in table and variety order, which gives the
                    // CSV its order: all varieties of the first supplier, then those of the next.
                    string vId = v_tmp.id.ToString();
                    if (dt.Columns.Contains("variety_id_" + vId))
                    {
                        decimal rateUpd;
                        // Empty cells print as an empty string, fail the parse and become -1, and
                        // are then left out. For example, a row S001 with rate_3 = 12.5 and rate_7
                        // empty adds one entry: S001, variety 3's code and 12.5.
                        if (!decimal.TryParse(dr["rate_" + vId].ToString(), out rateUpd))
                        {
                            rateUpd = -1;
                        }

                        var tmpData = new PeldeRel.Models.m_supplier_variety_rates()
                        {
                            m_supplier_cd = dr["supplier_cd"].ToString(),
                            m_variety_code = v_tmp.variety_code,
                            rate = rateUpd == -1 ? (decimal?)null : rateUpd,
                        };
                        if (tmpData.rate != null)
                        {
                            dataList.Add(tmpData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes a header line of the three column names. After it comes one line per rate in
        /// dataList, each with the customer code, variety code and rate, all quoted. The file is
        /// written in Shift_JIS.
        /// </summary>
        private void OutputCSV(System.Windows.Forms.SaveFileDialog saveFileDialog, XamDataGrid XDG)
        {
            // tempStr first builds the header; the first label gets no leading comma because
            // tempStr is still empty.
            StringBuilder csvData = new StringBuilder();
            string tempStr = string.Empty;

            //ヘッダ一行目
            string[] csvLabels = { "取引先コード", "品種コード", "掛率" };
            for (int i = 0; i < csvLabels.Length; i++)
            {
                if (tempStr != string.Empty)
                {
                    tempStr += ",";
                }
                tempStr += string.Format("\"{0}\"", csvLabels[i]);
            }
            csvData.AppendLine(tempStr);

            tempStr = string.Empty;
            // dataList is read from the grid's DataContext, which has to be a Y_4_2_3ViewModel.
            // The local variable hides this instance's property.
            Y_4_2_3ViewModel vm = (Y_4_2_3ViewModel)XDG.DataContext;
            List<m_supplier_variety_rates> dataList = vm.dataList;
            for (int iRow = 0; iRow < dataList.Count(); iRow++)
            {
                tempStr +=       "\"" + dataList[iRow].m_supplier_cd + "\"";
                tempStr += ",";
                tempStr +=       "\"" + dataList[iRow].m_variety_code + "\"";
                tempStr += ",";
                // The rate is formatted with the current culture, giving lines such as
                // "S001","V10","12.5".
                tempStr += string.Format("\"{0}\"", dataList[iRow].rate);
                csvData.AppendLine(tempStr);
                tempStr = string.Empty;

            }
            // File.WriteAllText replaces any existing file at the chosen path.
            File.WriteAllText(saveFileDialog.FileName, csvData.ToString(), Encoding.GetEncoding("shift_jis"));

        }
        #endregion

        #region 更新処理

        /// <summary>
        /// 掛率更新
        /// </summary>
        /// <param name="paramList"></param>
        public void SaveRate(List<PeldeRel.Models.m_supplier_variety_rates> paramList)
        {
            // Posts the given rates in one request and handles the reply on a pool thread. One
            // element means a single cell edit that the grid already shows, so only IsBusy is
            // cleared. More than one means bulk input, and on the dispatcher the grid is cleared
            // and GetRate runs again.
            var errMsgList = new List<string>();

            // 変更依頼
            SupplierVarietyRateServices services = new SupplierVarietyRateServices();

            // API結果
            var result = new ApiResultModel();
            // IsBusy is set inside the pool task, so it turns on only once the task starts.
            var taskInfo = Task.Run(async () =>
            {
                IsBusy = true;
                result = await services.PostRates(paramList);
            });

            Task.WhenAll(taskInfo).ContinueWith(
                (resultTask) =>
                {
                    if (resultTask.IsCompleted)
                    {
                        if (resultTask.IsFaulted)
                        {
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0070, MessageBoxDefaultButton.Button1);
                            });
                            IsBusy = false;
                        }
                        else
                        {
                            if (result.StatusCode >= (int)System.Net.HttpStatusCode.InternalServerError)  // 500
                            {
                                errMsgList = new List<string>();
                                // Unlike the search messages, the status code is part of the E0033
                                // text here, for example "500 保存".
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result.StatusCode.ToString() + " 保存"));
                                errMsgList.Add(result.ErrorMessage);
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowMessages(
                                        errMsgList,
                                        System.Windows.Forms.MessageBoxButtons.OK,
                                        MessageBoxIcon.Hand,
                                        MessageBoxDefaultButton.Button1);
                                });
                                IsBusy = false;
                            }
                            else if (result.StatusCode >= (int)System.Net.HttpStatusCode.BadRequest)  // 400
                            {
                                errMsgList = new List<string>();
                                // A 4xx reply shows its code followed by a space, for example "409
                                // ", then the server text, or E0070 when there is none.
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result.StatusCode.ToString() + " "));
                                if (!string.IsNullOrEmpty(result.ErrorMessage))
                                {
                                    errMsgList.Add(result.ErrorMessage);
                                }
                                else
                                {
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                                }
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowMessages(
                                        errMsgList,
                                        System.Windows.Forms.MessageBoxButtons.OK,
                                        MessageBoxIcon.Hand,
                                        MessageBoxDefaultButton.Button1);
                                });
                                IsBusy = false;
                            }

                            else
                            {
                                // 一括登録の場合は画面のリロードを行う
                                if (paramList.Count() > 1)
                                {
                                    // The reload runs on the dispatcher because it clears the
                                    // grid's layouts. GetRate then sets IsBusy and drives its
                                    // chain again.
                                    CurrentDispatcher.Invoke(() =>
                                    {
                                        DtGridView = new DataView();
                                        Totalw = 0;
                                        this.XDG1.FieldLayouts.Clear();
                                        GetRate();
                                    });
                                    RaisePropertyChanged(nameof(SaveRate));
                                }
                                else
                                {
                                    IsBusy = false;
                                }

                            }
                        }
                    }
                });
        }

        #endregion
    }
}
