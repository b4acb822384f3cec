/*
 * Searches suppliers, varieties and stored rates through three chained server calls, builds a
 * DataTable with one row per supplier and one rate column per variety, and binds it to an
 * Infragistics XamDataGrid whose field layout is created in code. A single cell edit is validated
 * and saved on its own. The bulk-input dialog saves one rate for every listed supplier and then
 * reloads the grid from the server. The grid control arrives through XDG1_LoadedCommand and must
 * be set before searching, resizing or reloading after a bulk save. Results export as a flat CSV
 * of supplier code, variety code and rate, or as an Excel copy of the grid.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// State is shared across the handlers. suppliers, varieties and dataList hold the last search
    /// results, and DtGridView is the bound table. The _XDG1_ fields remember the active cell, so
    /// edits and bulk input know which variety column they target.
    /// </summary>
    public class Y_4_2_4ViewModel : ViewModelBase
    {
        /// <summary>
        /// 検索条件
        /// </summary>
        private t_price_rate_Condition _searchCondition;

        /// <summary>
        /// 仕入先一覧
        /// </summary>
        private List<m_suppliers> _suppliers;

        /// <summary>
        /// 品種一覧
        /// </summary>
        private List<m_varieties> _varieties;

        /// <summary>
        /// 掛率データ
        /// </summary>
        private List<m_supplier_variety_rates> _dataList;

        /// <summary>
        /// XamDataGridフィールド
        /// </summary>
        private XamDataGrid _XDG1;
        /// <summary>
        /// データソース
        /// </summary>
        private DataView _dtGridView;
        /// <summary>
        /// Despite its name, this holds the hidden supplier_id field. XDG1_CellUpdated reads each
        /// record's supplier id through it, so it must be the field placed in the grid's current
        /// layout.
        /// </summary>
        private Field _fld_variety_id;
        /// <summary>
        /// Variety id taken from the active cell's field name, so rate_15 gives 15. It stays zero
        /// until a rate cell has been activated, and InputRate does nothing while it is zero.
        /// </summary>
        private int _XDG1_variety_id;
        /// <summary>
        /// Numeric value of the active rate cell when it was activated, or null for an empty cell.
        /// It is used to skip saves when an edit leaves the value unchanged and as the starting
        /// value of the bulk dialog.
        /// </summary>
        private float? _XDG1_value;

        #region フィールド

        /// <summary>
        /// 画面名
        /// </summary>
        private const string myWindowName = "Y_4_2_4";
        /// <summary>
        /// グリッドセルの幅の初期値
        /// </summary>
        private const int GRID_CELL_WIDTH_DEF = 85;

        /// <summary>
        /// 画面起動時コマンド処理
        /// </summary>
        private ViewModelCommand _loadedCommand;
        /// <summary>
        /// 仕入先ランク検索ボタンのコマンド処理
        /// </summary>
        private ViewModelCommand _supplierLankSearchCommand;
        /// <summary>
        /// 検索ボタンのコマンド処理
        /// </summary>
        private ViewModelCommand _searchCommand;

        /// <summary>
        /// エクスポートボタンのコマンド処理
        /// </summary>
        private ICommand _exportType1Command;
        private ICommand _exportType2Command;

        /// <summary>
        /// セルの幅を広げるボタンのコマンド処理
        /// </summary>
        private ViewModelCommand _expandLength;
        /// <summary>
        /// セルの幅を初期化するボタンのコマンド処理
        /// </summary>
        private ViewModelCommand _defaultLength;

        /// <summary>
        /// 掛率一括入力ボタンのコマンド処理
        /// </summary>
        private ViewModelCommand _allInput;
        /// <summary>
        /// エクスポートボタンのコマンド処理
        /// </summary>
        private ViewModelCommand _exportCommand;

        /// <summary>
        /// 画面上の検索入力枠のフォームクリアコマンド
        /// </summary>
        private ViewModelCommand _eraseSupplierLankNameCommand;

        /// <summary>
        /// グリッド読込時のコマンド処理
        /// </summary>
        private ICommand _grid_LoadedCommand;
        /// <summary>
        /// コードor名称の検索条件
        /// </summary>
        private m_suppliersCondition _conditionForSupplierCodeNameBox;

        /// <summary>
        /// Backing value shared by GridCellWidth and GridCellAutoWidth. It is 0 after ExpandLength
        /// and GRID_CELL_WIDTH_DEF after DefaultLength.
        /// </summary>
        private int _gridCellWidth = GRID_CELL_WIDTH_DEF;


        // 編集前のセルの値
        private object PrevValue;

        /// <summary>
        /// クリア確認ダイアログパラメータ
        /// </summary>
        public EventDeliveryModel clearParam { get; } = new EventDeliveryModel(new string[] {
            "表示している検索条件と検索結果",
            "クリア",
        });

        /// <summary>
        /// File name offered by the save dialog for both the CSV and the Excel export.
        /// </summary>
        private string exportFileName = "仕入先別品種別掛率設定";

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_4_2_4ViewModel()
        {
            // Captures the UI thread's dispatcher so continuations on pool threads can show
            // messages and rebuild the grid through CurrentDispatcher.Invoke. It must be set
            // before Initialize, because Initialize starts background work that uses it.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();
        }
        #endregion

        #region 独自メソッド

        /// <summary>
        /// 画面データのクリア
        /// </summary>
        public override void Initialize()
        {
            // The read-only check runs in the background without being awaited, so the rest of
            // initialization does not wait for it.
            _ = Task.Run(() => AfterOpenReadOnlyCheck("保存"));
            // While IsBusy is set, LoadedCommand, SearchCommand and EraseSupplierLankNameCommand
            // do nothing.
            IsBusy = true;

            // 検索条件のクリア
            ClearClick();

            // Button captions for the two export types come from the ExportTypes display names.
            // The Enum.ToObject round trip yields the same CSV and Excel members.
            _exportType1Name = EnumDisplayName.GetName((SystemSettingEnum.ExportTypes)Enum.ToObject(typeof(SystemSettingEnum.ExportTypes), (int)SystemSettingEnum.ExportTypes.CSV));
            _exportType2Name = EnumDisplayName.GetName((SystemSettingEnum.ExportTypes)Enum.ToObject(typeof(SystemSettingEnum.ExportTypes), (int)SystemSettingEnum.ExportTypes.Excel));

            // 区分リスト
            searchCondition.VarietyTypeList = EnumHelper.ToCollection<OtherMasterEnums.Category>("0", "");

            // コード名称クリック時の条件
            ConditionForSupplierCodeNameBox = new m_suppliersCondition() { s_unit_price_determination = 2 };

            // 検索を実行する
            var taskGetRate = Task.Run(() =>
            {
                // The initial search is logged like a user search. At construction XDG1 is still
                // null, so GetRate runs without the grid reset that SearchCommand performs.
                AddOperationLog(myWindowName, "Search", FormTitle + "検索");

                // サーバーから掛率を取得する
                this.GetRate();
            });

            // taskGetRate finishes once GetRate has started its request chain and returned. The
            // continuations inside GetRate clear IsBusy themselves: on each error path, and
            // through SetFieldLayouts on success.
            Task.WhenAll(taskGetRate).ContinueWith(delegate
            {
                IsBusy = false;
            });
        }

        /// <summary>
        /// 画面起動時コマンド処理
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new ViewModelCommand(delegate
                    {
                        // While busy, the hand-off entry stays in CurrentProperties for a later
                        // call.
                        if (IsBusy)
                        {
                            return;
                        }
                        // 持ち回りを保留する前の画面ＩＤ
                        var _beforeScreen = "Y_4_2_4|Y_2_1_2";
                        // Consumes a hand-off stored by another screen under this composite key.
                        // When its ReturnCode is 1 and it carries a supplier, that supplier's id,
                        // code and name become the search condition. The entry is then removed, so
                        // the hand-off is applied only once.
                        if (PeldeRelWindow.CurrentProperties.Contains(_beforeScreen))
                        {
                            var bs = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[_beforeScreen];
                            if (bs != null && bs.ReturnCode != null && bs.ReturnCode == 1)
                            {
                                if (bs.DataClass != null)
                                {
                                    m_suppliers orgV = (m_suppliers)bs.DataClass;

                                    searchCondition.m_suppliers_id = orgV.id;
                                    searchCondition.m_supplier_cd = orgV.supplier_cd;
                                    searchCondition.m_supplier_name = orgV.supplier_name;

                                    PeldeRelWindow.CurrentProperties.Remove(_beforeScreen);
                                }
                            }
                        }
                    });
                }
                return _loadedCommand;
            }
        }
        /// <summary>
        /// 取引先ランク検索ボタン操作
        /// </summary>
        public ViewModelCommand SupplierLankSearchCommand
        {
            get
            {
                if (_supplierLankSearchCommand == null)
                    _supplierLankSearchCommand = new ViewModelCommand(SupplierLankSearch);
                return _supplierLankSearchCommand;
            }
        }
        /// <summary>
        /// 検索ボタン押下時の処理
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                return _searchCommand ?? (_searchCommand = new ViewModelCommand(delegate
                {
                    // The search is logged before the IsBusy test, so it is logged even when the
                    // command then does nothing.
                    AddOperationLog(myWindowName, "Search", FormTitle + "検索");
                    if (IsBusy == false)
                    {
                        // フォーカス移動で異常があった場合はエラーメッセージ表示
                        if (LostFocusSearchingList.Count() != 0)
                        {
                            // LostFocusSearchingList holds the input boxes whose lookup failed
                            // when they lost focus. Their names are joined with commas into one
                            // E0054 message, and the search is abandoned.
                            List<string> strErrMessages = new List<string>();
                            strErrMessages.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { string.Join(",", LostFocusSearchingList.ToArray()), "" }));
                            ShowMessage.ShowMessages(strErrMessages, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            return;
                        }

                        // 初期化
                        DtGridView = new DataView();
                        // Resetting the view, the count and the field layouts removes the previous
                        // result before GetRate refills it. XDG1 must already have been set by
                        // XDG1_Loaded for this step.
                        Totalw = 0;

                        // グリッドメタデータを初期化
                        this.XDG1.FieldLayouts.Clear();
                        this.RaisePropertyChanged(nameof(SearchCommand));
                        this.GetRate();
                    }
                }));
            }
        }


        /// <summary>
        /// セルの幅を広げるボタンのコマンド処理
        /// </summary>
        public ViewModelCommand ExpandLength
        {
            get
            {
                return _expandLength ?? (_expandLength = new ViewModelCommand(delegate
                {
                    ExpandLengthProc();
                }));
            }
        }

        /// <summary>
        /// セルの幅を初期化するボタンのコマンド処理
        /// </summary>
        public ViewModelCommand DefaultLength
        {
            get
            {
                return _defaultLength ?? (_defaultLength = new ViewModelCommand(delegate
                {
                    DefaultLengthProc();
                }));
            }
        }

        /// <summary>
        /// 掛率一括入力ボタンのコマンド処理
        /// </summary>
        public ViewModelCommand AllInput
        {
            get
            {
                if (_allInput == null)
                    _allInput = new ViewModelCommand(InputRate, IsCanControlCheck);

                return _allInput;
            }
        }

        /// <summary>
        /// エクスポートボタンのコマンド処理
        /// </summary>
        public ViewModelCommand ExportCommand
        {
            get
            {
                return _exportCommand ?? (_exportCommand = new ViewModelCommand(delegate
                {
                }));
            }
        }

        /// <summary>
        /// 画面上の検索入力枠のフォームクリアコマンド
        /// </summary>
        public ViewModelCommand EraseSupplierLankNameCommand
        {
            get
            {
                return _eraseSupplierLankNameCommand ?? (_eraseSupplierLankNameCommand = new ViewModelCommand(delegate
                {
                    if (IsBusy == false)
                    {
                        EraseSupplierLankName();
                    }
                }));
            }
        }

        /// <summary>
        /// 画面上の検索入力枠クリア処理
        /// </summary>
        private void EraseSupplierLankName()
        {
            // Clears the displayed rank name and also the rank id that GetRate uses when
            // supplier_lank_checked is set.
            searchCondition.m_supplier_lank_name = null;
            searchCondition.m_supplier_lank.id = null;
        }

        public t_price_rate_Condition searchCondition
        {
            get
            {
                return _searchCondition;
            }
            set
            {
                // The comparison is by reference, so assigning a new condition object always
                // raises PropertyChanged. ClearClick relies on this to refresh every bound search
                // field at once.
                if (_searchCondition == value)
                    return;
                _searchCondition = value;
                RaisePropertyChanged(nameof(searchCondition));
            }
        }
        public List<m_suppliers> suppliers
        {
            get
            {
                return _suppliers;
            }
            set
            {
                if (_suppliers == value)
                    return;
                _suppliers = value;
                RaisePropertyChanged(nameof(suppliers));
            }
        }
        public List<m_varieties> varieties
        {
            get
            {
                return _varieties;
            }
            set
            {
                if (_varieties == value)
                    return;
                _varieties = value;
                RaisePropertyChanged(nameof(varieties));
            }
        }
        public List<m_supplier_variety_rates> dataList
        {
            get
            {
                return _dataList;
            }
            set
            {
                if (_dataList == value)
                    return;
                _dataList = value;
                RaisePropertyChanged(nameof(dataList));
            }
        }
        public DataView DtGridView
        {
            get
            {
                return _dtGridView;
            }
            set
            {
                if (_dtGridView == value)
                    return;
                _dtGridView = value;
                RaisePropertyChanged(nameof(DtGridView));
            }
        }
        public XamDataGrid XDG1
        {
            get
            {
                return _XDG1;
            }
            set
            {
                if (_XDG1 == value)
                    return;
                _XDG1 = value;
                RaisePropertyChanged(nameof(XDG1));
            }
        }
        public m_suppliersCondition ConditionForSupplierCodeNameBox
        {
            get
            {
                return _conditionForSupplierCodeNameBox;
            }
            set
            {
                if (_conditionForSupplierCodeNameBox == value)
                    return;
                _conditionForSupplierCodeNameBox = value;
                RaisePropertyChanged(nameof(ConditionForSupplierCodeNameBox));
            }
        }

        /// <summary>
        /// グリッド初期化処理
        /// </summary>
        /// <param name="obj"></param>
        public ICommand XDG1_LoadedCommand
        {
            get
            {
                if (_grid_LoadedCommand == null)
                {
                    // The view passes the grid control itself as the command parameter, and
                    // XDG1_Loaded is the only place XDG1 is assigned.
                    _grid_LoadedCommand = new RelayCommand<object>(param => this.XDG1_Loaded(param));
                }
                return _grid_LoadedCommand;
            }
        }
        private void XDG1_Loaded(object obj)
        {
            this.XDG1 = (XamDataGrid)obj;
            // Removing the handlers before adding them keeps exactly one handler per event when
            // the Loaded command runs more than once.
            this.XDG1.CellActivated -= XDG1_CellActivated;
            this.XDG1.CellUpdated -= XDG1_CellUpdated;
            this.XDG1.CellActivated += XDG1_CellActivated;
            this.XDG1.CellUpdated += XDG1_CellUpdated;
        }

        /// <summary>
        /// Records which variety column and which value the active cell holds. For rate_15 holding
        /// 80 it sets variety id 15 and value 80. For an empty rate_15 cell the float parse fails,
        /// the id is still set to 15 and the value becomes null.
        /// </summary>
        private void GetCurrentCellValue(XamDataGrid xdg)
        {
            string edit_field_name = xdg.ActiveCell.Field.Name;
            // カラム名から品種IDを取り出す
            edit_field_name = edit_field_name.Replace("rate_", "");
            if (ValidationNumeric.IsNumeric(edit_field_name) && float.TryParse(xdg.ActiveCell.Value.ToString(), out float id))
            {
                _XDG1_variety_id = int.Parse(edit_field_name);
                _XDG1_value = id;
                return;
            }
            // On supplier_cd or supplier_name the previously remembered variety id is kept and
            // only the value is cleared. Clicking a supplier cell therefore leaves the bulk-input
            // target column unchanged.
            if (edit_field_name != "supplier_cd" && edit_field_name != "supplier_name")
            {
                _XDG1_variety_id = int.Parse(edit_field_name);
            }
            _XDG1_value = null;
        }

        /// <summary>
        /// セルがアクティブ状態になったとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void XDG1_CellActivated(object sender, CellActivatedEventArgs e)
        {
            GetCurrentCellValue((XamDataGrid)sender);
            // The remembered variety and value are updated for every column, but PrevValue is
            // replaced only for rate columns. It therefore keeps the last rate cell's value for
            // reverting a rejected edit.
            if (e.Cell.Field.Name.Contains("rate_"))
            {
                // 編集前の値をとる
                this.PrevValue = e.Cell.Value;
            }
        }

        /// <summary>
        /// セルが更新されたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void XDG1_CellUpdated(object sender, CellUpdatedEventArgs e)
        {
            // Saves one edited rate immediately. For a cell activated with 80: editing to 80
            // returns without saving; editing to 120 fails Validation, shows E0040 and restores
            // 80; editing to 90 posts one record for that supplier and variety.
            var cell = e.Cell;
            // 更新された値がnullならば終了
            if (cell.Value == null)
            {
                // A null value, as opposed to DBNull, ends handling with nothing saved.
                return;
            }
            if (cell.Field.Name.Contains("rate_"))
            {
                // Text that parses neither as a float nor as DBNull is left as entered and is not
                // saved.
                if (!float.TryParse(cell.Value.ToString(), out float newVal) && !cell.Value.Equals(DBNull.Value))
                {
                    return;
                }
                // 元値 == 新値ならば終了
                float? newValue = cell.Value.Equals(DBNull.Value) ? (float?)null : newVal;
                // DBNull from a cleared cell maps to null. Clearing an already empty cell
                // therefore counts as unchanged, while clearing a filled cell is saved as a null
                // rate.
                if (newValue == _XDG1_value)
                {
                    return;
                }

                // 編集後、更新する前のバリデーション
                if (!cell.Value.Equals(DBNull.Value))
                {
                    // Only non-empty values are validated; a cleared cell skips this and is sent
                    // as a null rate.
                    var msg = this.Validation((float)cell.Value);
                    if (msg != string.Empty)
                    {
                        // The cell is set back to PrevValue, which holds the value from activation
                        // or from the last accepted edit.
                        this.IsBusy = false;
                        ShowMessage.ShowErrorMessages(msg);
                        cell.Value = PrevValue;
                        return;
                    }
                }
                // Advancing both remembered values makes a repeat of the same edit a no-op. It
                // also gives later rejections this accepted value to revert to.
                _XDG1_value = newValue;
                PrevValue = cell.Value;
                
                // try parseで変換したら、minus oneが適用されてしまう対策で、
                // NullableにParseしたものを明示的にキャストする。
                if (!decimal.TryParse(cell.Value.ToString(), out decimal parsedVal))
                {
                    // A value that does not parse as decimal is marked -1 and sent as a null rate
                    // below; a cleared cell holding DBNull takes this path.
                    parsedVal = -1;
                }
                // 送信データを生成
                m_supplier_variety_rates mod = new m_supplier_variety_rates
                {
                    type_id = (byte)searchCondition.type_id,
                    m_supplier_id = (int)e.Record.GetCellValue(_fld_variety_id),
                    m_variety_id = _XDG1_variety_id,
                    rate = parsedVal == -1 ? (decimal?)null : parsedVal,
                };
                // The supplier id comes from the edited record's hidden supplier_id column, and
                // the variety id from the field activated before the edit. A one-item list makes
                // SaveRate skip the reload, so the grid keeps the value as edited.
                List<m_supplier_variety_rates> tmpList = new List<m_supplier_variety_rates>
                {
                    mod
                };

                SaveRate(tmpList);
            }
        }
        /// <summary>
        /// バリデーション確認用
        /// </summary>
        /// <returns></returns>
        private string Validation(float? rate)
        {
            // Returns an empty string when the rate is acceptable, otherwise the message to show.
            // Both bounds are inclusive: 0 and 100 pass, while 100.01 and -0.5 fail with E0040.
            string strName = "掛率";
            if (!float.TryParse(rate.ToString(), out _))
            {
                return ShowMessage.GetErrorMessage(MessageError.E0038, new string[] { strName, "半角数字" });
            }
            // 0～100の掛率であるかを判定
            if (rate < 0 || rate > 100)
            {
                return ShowMessage.GetErrorMessage(MessageError.E0040, new string[] { strName + "は0以上100" });
            }
            return string.Empty;
        }

        /// <summary>
        /// 仕入先ランク検索ボタン操作
        /// </summary>
        public void SupplierLankSearch()
        {
            // Opens the rank picker seeded with the current rank and reads its result after Raise
            // returns. ReturnCode 0 means a selection was made, and the id is copied with the name
            // so GetRate can filter by it.
            using (var vm = new Z_2_9ViewModel(searchCondition.m_supplier_lank))
            {
                Messenger.Raise(new TransitionMessage(vm, nameof(SupplierLankSearchCommand)));

                if (vm.ReturnModel != null && vm.ReturnModel.ReturnCode == 0)
                {
                    searchCondition.m_supplier_lank.id = vm.SelectedData.id;
                    searchCondition.m_supplier_lank.name_value = vm.SelectedData.name_value;
                    searchCondition.m_supplier_lank_name = vm.SelectedData.name_value;
                }
            }
        }


        /// <summary>
        /// グリッドセルの幅変更を格納する
        /// </summary>
        public int GridCellWidth
        {
            get { return _gridCellWidth; }
            set
            {
                if (_gridCellWidth == value)
                    return;
                _gridCellWidth = value;
                // The width is applied only to rate_ columns; supplier columns keep their own
                // widths. XDG1 must be set. SetFieldLayouts builds new rate fields at
                // GRID_CELL_WIDTH_DEF regardless of this value.
                if (XDG1.FieldLayouts.Count > 0)
                {
                    foreach (var fl in XDG1.FieldLayouts[0].Fields)
                    {
                        if (fl.Name.Contains("rate_"))
                            fl.Width = new FieldLength(_gridCellWidth);
                    }
                }
                RaisePropertyChanged(nameof(GridCellWidth));
            }
        }
        /// <summary>
        /// グリッドセルのautoサイズにする
        /// </summary>
        public int GridCellAutoWidth
        {
            get { return _gridCellWidth; }
            set
            {
                // This property shares _gridCellWidth with GridCellWidth, so the equality check
                // compares against whichever was set last. After ExpandLength the value is 0, so a
                // second ExpandLength returns early. DefaultLength then sets 85, which differs,
                // and fixed widths are restored.
                if (_gridCellWidth == value)
                    return;
                _gridCellWidth = value;
                if (XDG1.FieldLayouts.Count > 0)
                {
                    foreach (var fl in XDG1.FieldLayouts[0].Fields)
                    {
                        if (fl.Name.Contains("rate_"))
                            fl.Width = FieldLength.Auto;
                    }
                }
                RaisePropertyChanged(nameof(GridCellAutoWidth));
            }
        }
        /// <summary>
        /// セルの幅を変更
        /// </summary>
        private void ExpandLengthProc()
        {
            IsBusy = true;
            // 0 serves only as a value different from the default, so the setter's equality check
            // passes. The rate columns become auto-sized, not zero-wide.
            GridCellAutoWidth = 0;
            RaisePropertyChanged(nameof(ExpandLengthProc));
            IsBusy = false;
        }
        /// <summary>
        /// セルの幅を初期化
        /// </summary>
        private void DefaultLengthProc()
        {
            IsBusy = true;
            GridCellWidth = GRID_CELL_WIDTH_DEF;
            RaisePropertyChanged(nameof(DefaultLengthProc));
            IsBusy = false;
        }

        /// <summary>
        /// 掛率を一括入力する
        /// </summary>
        public void InputRate()
        {
            // Needs loaded varieties and an activated rate column, meaning a non-zero
            // _XDG1_variety_id; otherwise the button does nothing.
            if ((varieties == null || varieties.Count == 0))
            {
                return;
            }
            // 適当なレコードを押下していると初回の検索時と同様の値が取れるので、入力枠が開けるかどうかの判定とする。
            if (_XDG1_variety_id != 0)
            {
                // The dialog starts from the active cell's value, which is null for an empty cell.
                using (var vm = new BulkInputRateViewModel("掛率の一括入力", _XDG1_value))
                {
                    Messenger.Raise(new TransitionMessage(vm, nameof(AllInput)));
                    if (vm.ReturnModel != null && vm.ReturnModel.ReturnCode == 0)
                    {
                        var tmpList = new List<m_supplier_variety_rates>();
                        // Builds one record per listed supplier, all with the same variety and the
                        // dialog's rate cast from DataClass to decimal. With 3 suppliers, column
                        // rate_15 and 75 entered, three records with variety 15 and rate 75 are
                        // posted. SaveRate then reloads the grid, except with a single supplier,
                        // where the one-item list skips the reload.
                        suppliers.ForEach(
                            x => {
                                m_supplier_variety_rates mod = new m_supplier_variety_rates
                                {
                                    type_id = (byte)searchCondition.type_id,
                                    m_supplier_id = (int)x.id,
                                    m_variety_id = _XDG1_variety_id,
                                    rate = (decimal)vm.ReturnModel.DataClass,
                                };
                                
                                tmpList.Add(mod);
                            }
                        );
                        SaveRate(tmpList);
                    }
                }
            }
        }


        /// <summary>
        /// 一覧クリア確認処理（非同期処理）
        /// </summary>
        /// <param name="model"></param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // When no search input is set and no result is shown (Totalw 0), the base class
            // confirmation is skipped. The reset below still runs only when model.DialogResult is
            // Yes.
            if ((searchCondition.m_suppliers.id == null ||
                searchCondition.m_suppliers.id == 0) &&
                string.IsNullOrWhiteSpace(searchCondition.disp_supplier_name) &&
                (searchCondition.m_supplier_lank.id == null ||
                searchCondition.m_supplier_lank.id == 0) &&
                searchCondition.stop_flag == false &&
                (searchCondition.m_varietiesCondition.variety_type == null && string.IsNullOrWhiteSpace(searchCondition.m_varieties_code)) &&
                Totalw == 0)
            {
                // クリア条件に制限がある場合は対象外

            }
            else
            {
                // クリアしていいかどうか問い合わせる
                base.ClearClickAsync(model);
            }
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                // suppliers is set to null before the reset, so export reports no data until the
                // next search.
                suppliers = null;
                ClearClick();
            }
        }
        /// <summary>
        /// 検索条件クリア
        /// </summary>
        private void ClearClick()
        {
            // Requires a LoginInfo entry in CurrentProperties. Its system setting gives the
            // maximum number of suppliers fetched per search, and
            // CommonUtility.GetSearchCountLimit is used when that setting is null.
            m_login_users loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

            // 検索条件のクリア
            searchCondition = new t_price_rate_Condition()
            {
                type_id = 2,
                // システム設定から、存在しなければリミット値から取る。
                supplier_price_rates_max_count = loginInfo.m_system_setting.supplier_price_rates_max_count ?? CommonUtility.GetSearchCountLimit(),
                m_suppliers = new m_suppliers { customer_flag = 0, s_unit_price_determination = 2, supplier_flag = 1 },
                m_supplier_lank = new m_client_names { name_type = 2 },

                supplier_code_checked = false,
                supplier_name_checked = false,
                supplier_lank_checked = false,
                stop_flag = false,

                varieties_all_checked = false,
                varieties_code_checked = false,
                varieties_type_checked = false,
            };

            // Assigns the type list to the new condition object so the type selector keeps its
            // options after the condition is replaced.
            searchCondition.VarietyTypeList = EnumHelper.ToCollection<OtherMasterEnums.Category>("0", "");

            // This step is skipped during construction, when the grid has not been loaded yet.
            if ((this.XDG1 != null))
            {
                Totalw = 0;
                DtGridView = new DataView();
                this.XDG1.FieldLayouts.Clear();
            }

            RaisePropertyChanged(nameof(ClearClick));
        }

        /// <summary>
        /// 仕入先掛率一覧を取得する
        /// </summary>
        private void GetRate()
        {
            // Resets the three result lists, then chains three requests: suppliers, varieties,
            // then rates, each started only after the previous one succeeds. Every failure shows a
            // message on the UI thread, clears IsBusy and stops the chain. On success all three
            // results go to SetSupplierVarietyPriceRate on the UI thread.
            suppliers = new List<m_suppliers>();
            varieties = new List<m_varieties>();
            dataList = new List<m_supplier_variety_rates>();

            // 仕入先は、表示以外の条件も含める
            var searchSuppliersCondition = new m_suppliersCondition
            {
                s_unit_price_determination = searchCondition.m_suppliers.s_unit_price_determination,
                supplier_flag = searchCondition.m_suppliers.supplier_flag
            };
            // Each checkbox decides whether its input filters suppliers; an unchecked input is
            // ignored even when filled. The code filter also copies the chosen supplier's id into
            // m_suppliers.id, which ClearClickAsync inspects.
            if (searchCondition.supplier_code_checked == true)
            {
                searchSuppliersCondition.supplier_cd = searchCondition.m_supplier_cd;
                // 誘導したレコードの取引先IDを検索条件に代入
                searchCondition.m_suppliers.id = searchCondition.m_suppliers_id;
            }
            if (searchCondition.supplier_name_checked == true)
            {
                searchSuppliersCondition.supplier_name = searchCondition.disp_supplier_name;
            }
            if (searchCondition.supplier_lank_checked == true)
            {
                searchSuppliersCondition.m_client_name_lank = searchCondition.m_supplier_lank.id;
            }
            // The stop flag and the sort by supplier code apply whichever checkboxes are set.
            searchSuppliersCondition.stop_flag = searchCondition.stop_flag;
            searchSuppliersCondition.sort = nameof(m_suppliers.supplier_cd);


            var searchVarietiesCondition = new m_varietiesCondition();
            if (searchCondition.varieties_type_checked == true)
            {
                searchVarietiesCondition.variety_type = searchCondition.m_varietiesCondition.variety_type;
            }
            if (searchCondition.varieties_code_checked == true)
            {
                // A null variety id becomes 0, and a 0 id makes the varieties step use the list
                // query instead of the detail query.
                searchVarietiesCondition.id = searchCondition.m_varieties_id ?? 0;
            }
            searchVarietiesCondition.sort = nameof(m_varieties.variety_code);
            var supplierServices = new SupplierProductServices();
            ApiResultModel resultSupplier = new ApiResultModel();

            IsBusy = true;
            var taskSupplier = Task.Run(async () =>
            {
                // The first request is capped at supplier_price_rates_max_count rows; TotalCount
                // is compared with that cap below to detect a truncated result.
                resultSupplier = await supplierServices.GetSuppliersAllAsync(searchSuppliersCondition, searchCondition.supplier_price_rates_max_count);
            });

            Task.WhenAll(new[] { taskSupplier }).ContinueWith(delegate (Task taskSupplierResult)
            {
                // IsCompleted is also true for faulted tasks. The IsFaulted test is what separates
                // a failed call, shown as E0070, from a received response.
                if (taskSupplierResult.IsCompleted)
                {
                    // サーバー通信に失敗した場合
                    if (taskSupplierResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        IsBusy = false;
                        return;
                    }
                    // Status codes are tested from the top down. 500 and above show E0033 with the
                    // server's message. 400 to 499 show E0033 with the server's message, or E0070
                    // when that message is empty. The same pattern repeats for the varieties,
                    // rates and save responses.
                    if (resultSupplier.StatusCode >= (int)HttpStatusCode.InternalServerError)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(resultSupplier.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        });
                        IsBusy = false;
                        return;
                    }
                    if (resultSupplier.StatusCode >= (int)HttpStatusCode.BadRequest)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        if (!string.IsNullOrEmpty(resultSupplier.ErrorMessage))
                        {
                            errMsgList.Add(resultSupplier.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        });
                        IsBusy = false;
                        return;
                    }
                    // No matching supplier ends the search with E0008, and the grid is left as it
                    // was.
                    if (resultSupplier.TotalCount == 0)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0008);
                        });
                        IsBusy = false;
                        return;
                    }

                    ApiResultModel resultSupplierAll = null;    // 全件検索の結果を格納する変数
                    // With more matches than the cap, the user is asked whether to fetch all of
                    // them, with No as the default button. Answering No keeps the capped first
                    // result. With a cap of 500 and 800 matches, Yes replaces the 500 rows with
                    // all 800.
                    if (resultSupplier.TotalCount > searchCondition.supplier_price_rates_max_count)
                    {

                        if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0020, new string[] { "取引先", searchCondition.supplier_price_rates_max_count.ToString() }, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                        {
                            resultSupplierAll = new ApiResultModel();
                            var taskSupplierAll = Task.Run(async () =>
                            {
                                resultSupplierAll = await supplierServices.GetSuppliersAllAsync(searchSuppliersCondition);
                            });
                            // Waits at most 20 seconds. If the wait times out or the query fails,
                            // an error is shown and the chain stops.
                            bool completedAll;
                            try
                            {
                                completedAll = Task.WaitAll(new Task[] { taskSupplierAll }, 20000);
                            }
                            catch (AggregateException)
                            {
                                completedAll = false;
                            }
                            // Any status of 400 or higher from the full fetch shows only E0070,
                            // without the detailed messages used for the first request.
                            if (!completedAll || resultSupplierAll.StatusCode >= (int)HttpStatusCode.BadRequest)
                            {
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0070);
                                });
                                IsBusy = false;
                                return;
                            }
                            resultSupplier = resultSupplierAll;
                        }
                    }

                    var varietiesService = new VarietiesServices();
                    var resultVarieties = new ApiResultModel();
                    var taskVarieties = Task.Run(async () =>
                    {
                        // A checked variety code with a resolved id fetches that single variety;
                        // otherwise the filtered list is fetched. The detail call's body is a
                        // single object, which SetSupplierVarietyPriceRate handles separately.
                        if (searchCondition.varieties_code_checked == true && searchVarietiesCondition.id != 0)
                        {
                            resultVarieties = await varietiesService.GetVarietiesDetailAsync(searchVarietiesCondition.id);
                        }
                        else
                        {
                            resultVarieties = await varietiesService.GetVarietiesListAsync(searchVarietiesCondition, 0);
                        }
                    });

                    Task.WhenAll(new[] { taskVarieties }).ContinueWith(delegate (Task taskProductsResult)
                    {
                        if (taskVarieties.IsCompleted)
                        {
                            // サーバー通信に失敗した場合
                            if (taskVarieties.IsFaulted)
                            {
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0070);
                                });
                                IsBusy = false;
                                return;
                            }
                            if (resultVarieties.StatusCode >= (int)HttpStatusCode.InternalServerError)
                            {
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                errMsgList.Add(resultVarieties.ErrorMessage);
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                });
                                IsBusy = false;
                                return;
                            }
                            if (resultVarieties.StatusCode >= (int)HttpStatusCode.BadRequest)
                            {
                                List<string> errMsgList = new List<string>();
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                if (!string.IsNullOrEmpty(resultVarieties.ErrorMessage))
                                {
                                    errMsgList.Add(resultVarieties.ErrorMessage);
                                }
                                else
                                {
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                }
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                });
                                IsBusy = false;
                                return;
                            }

                            var services = new SupplierVarietyRateServices();
                            var result = new ApiResultModel();
                            var taskProducts = Task.Run(async () =>
                            {
                                // Rates are requested with the whole search condition rather than
                                // with the lists fetched above. MakeDataSource later matches them
                                // to rows and columns by id.
                                result = await services.GetRatesAsync(searchCondition, 0);
                            });

                            Task.WhenAll(new[] { taskProducts }).ContinueWith(delegate(Task resultTask)
                            {
                                if (resultTask.IsCompleted)
                                {
                                    if (resultTask.IsFaulted)
                                    {
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                                        });
                                        IsBusy = false;
                                        return;
                                    }
                                    if (result.StatusCode >= (int)HttpStatusCode.InternalServerError)
                                    {
                                        List<string> errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                        errMsgList.Add(result.ErrorMessage);
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                        });
                                        IsBusy = false;
                                        return;
                                    }
                                    if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                                    {
                                        List<string> errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                                        {
                                            errMsgList.Add(result.ErrorMessage);
                                        }
                                        else
                                        {
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                        }
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                        });
                                        IsBusy = false;
                                        return;
                                    }
                                    // Deserializing and rebuilding the grid set bound properties
                                    // and change the grid control, so they run on the UI thread.
                                    CurrentDispatcher.Invoke(() =>
                                    {
                                        this.SetSupplierVarietyPriceRate(resultSupplier, resultVarieties, result);
                                    });
                                }
                            });
                        }
                    });
                }
            });
        }

        /// <summary>
        /// 取引先掛率一覧を表示する
        /// </summary>
        /// <param name="paramSuppliersList"></param>
        /// <param name="paramVarietyList"></param>
        /// <param name="paramDataList"></param>

        private void SetSupplierVarietyPriceRate(ApiResultModel paramSuppliersList, ApiResultModel paramVarietyList, ApiResultModel paramDataList)
        {
            // A null body leaves the corresponding list as the empty list GetRate created.
            if (paramSuppliersList.ResponseBody != null)
            {
                suppliers = JsonConvert.DeserializeObject<List<m_suppliers
                    >>(paramSuppliersList.ResponseBody);
            }

            if (paramVarietyList.ResponseBody != null)
            {
                // The body is parsed as an array first. If that throws, it is taken as the single
                // object from the detail query and wrapped in a one-element list.
                try
                {
                    varieties = JsonConvert.DeserializeObject<List<m_varieties>>(paramVarietyList.ResponseBody);
                }
                catch
                {
                    m_varieties varietyData = JsonConvert.DeserializeObject<m_varieties>(paramVarietyList.ResponseBody);
                    varieties = new List<m_varieties>();
                    varieties.Add(varietyData);
                }
            }

            if (paramDataList.ResponseBody != null)
            {
                dataList = JsonConvert.DeserializeObject<List<m_supplier_variety_rates>>(paramDataList.ResponseBody);
            }

            // MakeDataSource needs suppliers, varieties and dataList filled, and through
            // SetFieldLayouts it ends with IsBusy false. Totalw then records the supplier count
            // that the clear check uses.
            this.MakeDataSource();
            _exportCommand.RaiseCanExecuteChanged();
            Totalw = suppliers.Count;
            // E0008 here covers a supplier body that was present but held no entries.
            if (!suppliers.Any())
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
            }
        }

        private void MakeDataSource()
        {
            // Builds one row per supplier and three columns per variety, of which only rate_N gets
            // a field in SetFieldLayouts. Varieties 15 and 16 give supplier_id, supplier_cd,
            // supplier_name, variety_id_15, variety_cd_15, rate_15, variety_id_16, variety_cd_16
            // and rate_16.
            DtGridView = new DataView();
            // データソースを生成
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("supplier_id", typeof(int));  // 仕入先ID、上書き時の検索キー
            dataTable.Columns.Add("supplier_cd", typeof(string));              // 仕入先コード
            dataTable.Columns.Add("supplier_name", typeof(string));            // 仕入先名
            
            foreach (var v in varieties)
            {
                DataColumn varColId = new DataColumn("variety_id_" + v.id, typeof(int));       // 品種ID
                DataColumn varColCd = new DataColumn("variety_cd_" + v.id, typeof(string));     // 品種コード（検索表示のみで使用）
                DataColumn rateCol = new DataColumn("rate_" + v.id, typeof(float));             // 掛率
                // Rate columns are made read-only at the DataTable level for users who fail
                // IsCanControlCheck.
                rateCol.ReadOnly = !IsCanControlCheck();

                dataTable.Columns.Add(varColId);
                dataTable.Columns.Add(varColCd);
                dataTable.Columns.Add(rateCol);
            }

            foreach (var supplier in suppliers)
            {
                DataRow dr = dataTable.NewRow();
                dr["supplier_id"] = supplier.id;
                dr["supplier_cd"] = supplier.supplier_cd;
                dr["supplier_name"] = supplier.supplier_name;

                foreach (var v in varieties)
                {
                    // エラー防止のため、各品種ごとの値はあらかじめnull埋めする
                    dr["rate_" + v.id] = DBNull.Value;
                }

                // セットしたい定数は固定、品種については紐付けを行う。
                dataList.Where(x => x.m_supplier_id == supplier.id).ToList().ForEach(
                    x => {
                        // A stored rate for a variety without a variety_id_ column in this table
                        // is skipped. Only rates for listed suppliers are looked at, because rows
                        // are driven by suppliers.
                        if (dr.Table.Columns.Contains("variety_id_" + x.m_variety_id))
                        {
                            dr["variety_cd_" + x.m_variety_id] = x.m_variety_code;
                            dr["rate_" + x.m_variety_id] = x.rate;
                        }
                    }
                );
                
                // The primary key on supplier_id is declared after all rows are added. Declaring
                // it then requires every supplier id to be unique, or the DataTable throws.
                dataTable.Rows.Add(dr);
            }
            // 主キーを指定
            dataTable.PrimaryKey = new[] { dataTable.Columns[0] };


            // メタデータセット
            SetFieldLayouts();

            // メタデータセットしてからデータソースのセットを行う
            DtGridView = dataTable.DefaultView;
        }





        private void SetFieldLayouts()
        {
            // Builds the layout from varieties. Three supplier fields sit at columns 0 to 2, and
            // one rate_ field per variety follows from column 3, in the order the varieties
            // arrived. The layout replaces the grid's only when XDG1 is set. IsBusy is cleared at
            // the end in either case, which is how a successful GetRate ends its busy state.
            IsBusy = true;
            FieldLayout mt = new FieldLayout();

            // XamDataGridに仕入先、掛率、定数を追加する
            _fld_variety_id = new Field
            {
                //マージする際の列番号を調整
                Column = 0,
                Name = "supplier_id",
                Label = "取引先ID",
                // 新仕様：ユーザの目に晒さないようにする
                AllowEdit = false,
                Width = new FieldLength(0),
                Visibility = Visibility.Collapsed,
            };
            // This hidden field is kept in _fld_variety_id so XDG1_CellUpdated can read each
            // record's supplier id.
            mt.Fields.Add(_fld_variety_id);
            Field fld_supplier_cd = new Field
            {
                Column = 1,
                Name = "supplier_cd",
                Label = "取引先コード",
                AllowEdit = false,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                Width = new FieldLength(110)
            };
            mt.Fields.Add(fld_supplier_cd);

            Field fld_supplier_name = new Field
            {
                Column = 2,
                Name = "supplier_name",
                Label = "取引先名",
                AllowEdit = false,
                Width = new FieldLength(290)
            };
            mt.Fields.Add(fld_supplier_name);
            
            // Each header has two lines: the variety code centred in 12 characters by padboth,
            // then the variety name.
            string separator = Environment.NewLine;
            var tempcount = 0;

            if (varieties != null)
            {
                foreach (var v in varieties)
                {
                    // 列見出しの文字列を作成
                    string text = padboth(v.variety_code, 12) + separator + v.variety_name;

                    // The field name must be rate_ plus the variety id. GetCurrentCellValue parses
                    // the id out of it, and the width properties and CellUpdated match the prefix.
                    Field fld = new Field
                    {
                        Column = 3 + tempcount,
                        Name = "rate_" + v.id,
                        Label = text,
                        HorizontalContentAlignment = HorizontalAlignment.Right,
                        Width = new FieldLength(GRID_CELL_WIDTH_DEF)
                    };

                    // Each rate field gets its own Style. The mask is set through
                    // XamMaskedEditor.MaskProperty, which XamNumericEditor inherits.
                    FieldSettings setting = fld.Settings;
                    Style style = new Style(typeof(Infragistics.Windows.Editors.XamNumericEditor));
                    style.Setters.Add(new Setter(Infragistics.Windows.Editors.XamMaskedEditor.MaskProperty, "-nnn.nn"));
                    setting.EditorStyle = style;
                    setting.EditorStyle.TargetType = typeof(Infragistics.Windows.Editors.XamNumericEditor);

                    mt.Fields.Add(fld);
                    tempcount += 1;
                }
            }
            // 作成した定義をグリッドに反映
            if ((this.XDG1 != null))
            {
                this.XDG1.FieldLayouts.Clear();
                this.XDG1.FieldLayouts.Add(mt);
                // Fixing the three supplier fields to the near edge keeps codes and names in view
                // while the rate columns scroll horizontally.
                this.XDG1.FieldLayouts[0].Fields["supplier_id"].FixedLocation = FixedFieldLocation.FixedToNearEdge;
                this.XDG1.FieldLayouts[0].Fields["supplier_cd"].FixedLocation = FixedFieldLocation.FixedToNearEdge;
                this.XDG1.FieldLayouts[0].Fields["supplier_name"].FixedLocation = FixedFieldLocation.FixedToNearEdge;
                this.XDG1.ScrollInfo.ScrollOwner.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
                this.XDG1.ScrollInfo.ScrollOwner.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
                this.XDG1.Width = 1630;
                // Tabキーによる移動を除外する
                this.XDG1.FieldLayouts[0].Fields["supplier_id"].IsTabStop = false;
                this.XDG1.FieldLayouts[0].Fields["supplier_cd"].IsTabStop = false;
                this.XDG1.FieldLayouts[0].Fields["supplier_name"].IsTabStop = false;
            }
            IsBusy = false;
        }
        private string padboth(string svalue, int cnt)
        {
            // Centres svalue in cnt characters and gives the odd space to the right. A 3-character
            // code with cnt 12 leaves 9, so 4 spaces go left and 5 go right. A code longer than 12
            // gives negative sizes and is returned unchanged.
            int padSize = (int)Math.Floor((double)(cnt - svalue.Length) / 2);
            int padSizeRemain = (int)Math.Ceiling((double)(cnt - svalue.Length) / 2);
            if (padSize < 0 || padSizeRemain < 0)
            {
                return svalue;
            }
            // 左側にスペースを埋める処理
            var padL = new string(' ', padSize);
            // 右側にスペースを埋める処理
            var padR = new string(' ', padSizeRemain);
            return padL + svalue + padR;
        }

        private string _exportType1Name;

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
        private string _exportType2Name;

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
        public ICommand ExportType1Command
        {
            get
            {
                if (_exportType1Command == null)
                {
                    _exportType1Command = new RelayCommand<object>(param => this.ExportClick1(param));
                }
                return _exportType1Command;
            }
        }
        public ICommand ExportType2Command
        {
            get
            {
                if (_exportType2Command == null)
                {
                    _exportType2Command = new RelayCommand<object>(param => this.ExportClick2(param));
                }
                return _exportType2Command;
            }
        }
        public void ExportClick1(object parameter)
        {
            // The two export buttons differ only in the export type passed; the grid control
            // arrives as the command parameter.
            ExportClick(parameter, (SystemSettingEnum.ExportTypes)Enum.ToObject(typeof(SystemSettingEnum.ExportTypes), (int)SystemSettingEnum.ExportTypes.CSV));
        }
        public void ExportClick2(object parameter)
        {
            ExportClick(parameter, (SystemSettingEnum.ExportTypes)Enum.ToObject(typeof(SystemSettingEnum.ExportTypes), (int)SystemSettingEnum.ExportTypes.Excel));
        }

        public void ExportClick(object parameter, SystemSettingEnum.ExportTypes mode)
        {
            // The export is logged before the empty-result check, so an attempt with no data is
            // logged too.
            AddOperationLog(myWindowName, "Export", FormTitle + mode.ToString() + "エクスポート");
            XamDataGrid dataGrid = parameter as XamDataGrid;
            if (suppliers == null || suppliers.Count == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }
            // A null dialog ends the export without any message.
            System.Windows.Forms.SaveFileDialog saveFileDialog = FileExportService.GetSaveFileDialog(mode, exportFileName);
            if (saveFileDialog != null)
            {
                try
                {
                    // PrepareExport rewrites dataList into one entry per filled rate cell. Only
                    // the CSV path reads that list; the Excel exporter writes the grid as
                    // displayed.
                    PrepareExport();
                    if (mode == SystemSettingEnum.ExportTypes.CSV)
                    {
                        OutputCSV(saveFileDialog, dataGrid);
                    }
                    else if (mode == SystemSettingEnum.ExportTypes.Excel)
                    {
                        Infragistics.Windows.DataPresenter.ExcelExporter.DataPresenterExcelExporter excelExporter = new Infragistics.Windows.DataPresenter.ExcelExporter.DataPresenterExcelExporter();
                        excelExporter.Export(dataGrid, saveFileDialog.FileName, Infragistics.Documents.Excel.WorkbookFormat.Excel2007);
                    }
                    // After either format, the user may open the written file with its default
                    // program.
                    if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, null, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                    {
                        Process.Start(saveFileDialog.FileName);
                    }
                }
                catch (Exception)
                {
                    // Any failure while preparing, writing or opening the file shows one E0033
                    // message for the export.
                    ShowMessage.ShowErrorMessages(MessageError.E0033, new[] { "一覧のエクスポート" });
                }
            }
        }

        private void PrepareExport()
        {
            // Replaces the fetched rate records in dataList with a flat list read back from the
            // grid table, so edits made in the grid are exported. 2 suppliers and 3 varieties with
            // 4 filled cells give 4 entries. Empty cells parse to -1 and are dropped as null.
            dataList.Clear();
            // 保存処理には行ごと、品種ごとに更新するかどうか決めるための情報以外は不要なので整理
            DataTable _sourceTable = DtGridView.Table;
            foreach (DataRow row in _sourceTable.Rows)
            {
                foreach (var v in varieties)
                {
                    string vId = v.id.ToString();
                    // Varieties without a variety_id_ column in the current table are skipped.
                    if (_sourceTable.Columns.Contains("variety_id_"+vId))
                    {
                        // try parseで変換したら、minus oneが適用されてしまう対策で、
                        // NullableにParseしたものを明示的にキャストする。
                        if (!decimal.TryParse(row["rate_" + vId].ToString(), out decimal parsedVal))
                        {
                            parsedVal = -1;
                        }
                        m_supplier_variety_rates mod = new m_supplier_variety_rates
                        {
                            m_supplier_cd = row["supplier_cd"].ToString(),
                            m_variety_code = v.variety_code,
                            rate = parsedVal == -1 ? (decimal?)null : parsedVal,
                        };
                        if (mod.rate != null)
                        {
                            dataList.Add(mod);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CSVエクスポートイベント
        /// </summary>
        /// <param name="saveFileDialog"></param>
        /// <param name="XDG"></param>
        private void OutputCSV(System.Windows.Forms.SaveFileDialog saveFileDialog, XamDataGrid XDG)
        {
            // Writes a header and one line per dataList entry, with every field in double quotes,
            // encoded as Shift_JIS. For supplier S01, variety V1 and rate 75 the line is
            // "S01","V1","75".
            System.Text.StringBuilder buf = new System.Text.StringBuilder();
            string strHead = string.Empty;
            // The header has the same three values as the rows below
            // (supplier code, variety code, rate).
            string[] csvLabels = { "取引先コード", "品種コード", "掛率" };
            for (int columnnum = 0; columnnum < csvLabels.Length; columnnum++)
            {
                if (strHead != string.Empty)
                    strHead += ",";
                strHead += string.Format("\"{0}\"", csvLabels[columnnum]);
            }
            buf.AppendLine(strHead);
            strHead = string.Empty;
            // The cast requires the grid's DataContext to be a Y_4_2_4ViewModel. Here it yields
            // the list PrepareExport has just built.
            List<m_supplier_variety_rates> dataList = ((Y_4_2_4ViewModel)XDG.DataContext).dataList;
            for (int rownum = 0; rownum < dataList.Count(); rownum++)
            {
                strHead = strHead + "\"" + dataList[rownum].m_supplier_cd + "\"";
                strHead += ",";
                strHead = strHead + "\"" + dataList[rownum].m_variety_code + "\"";
                strHead += ",";
                strHead += string.Format("\"{0}\"", dataList[rownum].rate);
                buf.AppendLine(strHead);
                strHead = string.Empty;
            }
            File.WriteAllText(saveFileDialog.FileName, buf.ToString(), Encoding.GetEncoding("Shift_JIS"));
        }

        #endregion


        /// <summary>
        /// 掛率情報を保存する処理
        /// </summary>
        public void SaveRate(List<m_supplier_variety_rates> paramList)
        {
            // Posts the given records in the background. Failures show E0070, or E0033 with the
            // status code and the server's message. After success, a multi-record save reloads the
            // grid through GetRate, whose chain clears IsBusy. A single cell edit only clears
            // IsBusy, because the grid already shows the new value.
            List<string> errMsgList = new List<string>();
            var services = new SupplierVarietyRateServices();
            var result = new ApiResultModel();

            var task = Task.Run(async () =>
            {
                // IsBusy is set inside the task, so it becomes true only once the pool thread
                // starts running it.
                IsBusy = true;
                result = await services.PostRates(paramList);
            });
            Task.WhenAll(new Task[] { task }).ContinueWith(delegate (Task resultTask)
            {
                if (resultTask.IsCompleted)
                {
                    // サーバー通信に失敗した場合
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });

                        IsBusy = false;
                        return;
                    }
                    if (result.StatusCode >= (int)HttpStatusCode.InternalServerError)
                    {
                        errMsgList = new List<string>();
                        // The status code is put in front of the message parameter, so a 500
                        // response shows 500 followed by the save label.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode + " 保存" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        });
                        IsBusy = false;
                        return;
                    }
                    if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                    {
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode + " " }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        });
                        IsBusy = false;
                        return;
                    }
                    // Three records from bulk input take the reload branch; one record from a cell
                    // edit takes the else branch.
                    if (paramList.Count > 1)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            // The reset runs on the UI thread because it sets bound properties and
                            // changes the grid control. GetRate then starts its own background
                            // chain.
                            DtGridView = new DataView();
                            Totalw = 0;
                            this.XDG1.FieldLayouts.Clear();
                            // 行削除が反映されている追加データを再度取得
                            this.GetRate();
                        });
                        RaisePropertyChanged(nameof(SaveRate));
                    }
                    else
                    {
                        IsBusy = false;
                        return;
                    }
                }
            });
        }



    }

}
