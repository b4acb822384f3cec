/*
 * Backs a search screen for electronically stored documents. The BudgetControl value, set by a
 * constructor or the radio buttons, decides which status and document-type dictionaries fill the
 * combo boxes and which pipe-separated type filter goes with a search. SearchCommand, or the
 * constructor that takes a document number, runs SearchElectricList. It copies the selected combo
 * labels into Condition, calls ElectricStorageService off the UI thread, and in a continuation
 * either shows an error or fills DspList through SetDspList. Selecting a grid record maps it back
 * into DspList as SelectedRow, which OpenDetail uses to fetch one stored file and open it, while
 * editing a cell posts that row's summary back through the same service. IsBusy is raised around
 * each background call, and CurrentDispatcher, captured in every constructor, brings message boxes
 * back to the UI thread.
 */
namespace PeldeRel.ViewModels
{
    #region Using

    using Infragistics.Windows.DataPresenter;
    using PeldeRel.Enums;
    using PeldeRel.Helpers;
    using PeldeRel.Infrastructures;
    using PeldeRel.Models;
    using PeldeRel.Service;
    using PeldeRel.Views;
    using Livet.Commands;
    using Livet.Messaging;
    using Livet.Messaging.Windows;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;

    #endregion Using

    /// <summary>
    /// M_1ViewModelクラス
    /// </summary>
    public class M_1ViewModel : ViewModelBase
    {
        #region Variable
        /// <summary>
        /// 画面名
        /// </summary>
        private const string myWindowName = "M_1";

        /// <summary>
        /// StatusDataSource
        /// </summary>
        private object _StatusDataSource = null;

        /// <summary>
        /// SelectedStatus
        /// </summary>
        private object _SelectedStatus = null;

        /// <summary>
        /// SaveMethodSource
        /// </summary>
        private object _SaveMethodSource = null;

        /// <summary>
        /// SelectedSaveMethod
        /// </summary>
        private object _SelectedSaveMethod = null;

        /// <summary>
        /// DocumentTypeSource
        /// </summary>
        private object _DocumentTypeSource = null;

        /// <summary>
        /// SelectedDocumentType
        /// </summary>
        private object _SelectedDocumentType = null;

        /// <summary>
        /// OutputMethodSource
        /// </summary>
        private object _OutputMethodSource = null;

        /// <summary>
        /// SelectedOutputMethod
        /// </summary>
        private object _SelectedOutputMethod = null;

        /// <summary>
        /// ラジオボタン 予実選択値
        /// </summary>
        BudgetControl _radioButtonSelectedType;

        /// <summary>
        /// 選択中のグリッドレコード
        /// </summary>
        private object _currentRow;

        /// <summary>
        /// 選択中の行データ
        /// </summary>
        private t_electric_storages _selectedRow;
        #endregion Variable

        #region SearchType
        /// <summary>
        /// エディタの種類
        /// </summary>
        protected override Enums.OtherMasterEnums.SearchType SearchType { get { return Enums.OtherMasterEnums.SearchType.ElectronicBooksPreservation; } }
        #endregion SearchType	

        #region Public

        #region StatusDataSource
        /// <summary>
        /// StatusDataSourceとの結合設定用
        /// </summary>
        public object StatusDataSource
        {
            // Holds the Dictionary<int, string> built by SetStatusDataSource; a bound combo box
            // lists it as KeyValuePair<int, string> entries, the type SearchElectricList casts
            // SelectedStatus back to.
            get { return _StatusDataSource; }

            set
            {
                // This is a reference comparison on object, so assigning a newly built dictionary
                // always raises the change, even when its contents equal the old one.
                if (_StatusDataSource == value)
                {
                    return;
                }
                _StatusDataSource = value;
                RaisePropertyChanged("StatusDataSource");
            }
        }
        #endregion

        #region SelectedStatus
        /// <summary>
        /// SelectedStatusとの結合設定用
        /// </summary>
        public object SelectedStatus
        {
            // Expected to hold one KeyValuePair<int, string> from StatusDataSource, or null;
            // SearchElectricList casts any non-null value to that type, so binding anything else
            // here makes the search throw at that cast.
            get { return _SelectedStatus; }
            set
            {
                if (_SelectedStatus == value)
                {
                    return;
                }
                _SelectedStatus = value;
                RaisePropertyChanged("SelectedStatus");
            }
        }
        #endregion

        #region SaveMethodSource
        /// <summary>
        /// SaveMethodSourceとの結合設定用
        /// </summary>
        public object SaveMethodSource
        {
            // Holds the save-method dictionary, which SetStatusDataSource rebuilds with the same
            // four entries for every BudgetControl value.
            get { return _SaveMethodSource; }

            set
            {
                if (_SaveMethodSource == value)
                {
                    return;
                }
                _SaveMethodSource = value;
                RaisePropertyChanged("SaveMethodSource");
            }
        }
        #endregion

        #region SelectedSaveMethod
        /// <summary>
        /// SelectedSaveMethodとの結合設定用
        /// </summary>
        public object SelectedSaveMethod
        {
            // Like SelectedStatus, this must be null or a KeyValuePair<int, string>; only its
            // Value text reaches the search condition.
            get { return _SelectedSaveMethod; }
            set
            {
                if (_SelectedSaveMethod == value)
                {
                    return;
                }
                _SelectedSaveMethod = value;
                RaisePropertyChanged("SelectedSaveMethod");
            }
        }
        #endregion


        #region DocumentTypeSource
        /// <summary>
        /// DocumentTypeSourceとの結合設定用
        /// </summary>
        public object DocumentTypeSource
        {
            // Holds the document-type dictionary; its keys depend on the BudgetControl value and
            // on ViewModelBase.IsIxravoVisible.
            get { return _DocumentTypeSource; }

            set
            {
                if (_DocumentTypeSource == value)
                {
                    return;
                }
                _DocumentTypeSource = value;
                RaisePropertyChanged("DocumentTypeSource");
            }
        }
        #endregion

        #region SelectedDocumentType
        /// <summary>
        /// SelectedDocumentTypeとの結合設定用
        /// </summary>
        public object SelectedDocumentType
        {
            // Must be null or a KeyValuePair<int, string> from DocumentTypeSource, because
            // SearchElectricList casts it to that type.
            get { return _SelectedDocumentType; }
            set
            {
                if (_SelectedDocumentType == value)
                {
                    return;
                }
                _SelectedDocumentType = value;
                RaisePropertyChanged("SelectedDocumentType");
            }
        }
        #endregion

        #region OutputMethodSource
        /// <summary>
        /// OutputMethodSourceとの結合設定用
        /// </summary>
        public object OutputMethodSource
        {
            // Holds the output-method dictionary, which is rebuilt with the same four entries for
            // every BudgetControl value.
            get { return _OutputMethodSource; }

            set
            {
                if (_OutputMethodSource == value)
                {
                    return;
                }
                _OutputMethodSource = value;
                RaisePropertyChanged("OutputMethodSource");
            }
        }
        #endregion

        #region SelectedOutputMethod
        /// <summary>
        /// SelectedOutputMethodとの結合設定用
        /// </summary>
        public object SelectedOutputMethod
        {
            // Must be null or a KeyValuePair<int, string>; its Value becomes
            // Condition.output_method_name when a search runs.
            get { return _SelectedOutputMethod; }
            set
            {
                if (_SelectedOutputMethod == value)
                {
                    return;
                }
                _SelectedOutputMethod = value;
                RaisePropertyChanged("SelectedOutputMethod");
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the radio button selected type.
        /// </summary>
        /// <value>
        /// The radio button selected type.
        /// </value>
        public BudgetControl RadioButtonSelectedType
        {
            get { return _radioButtonSelectedType; }
            set
            {
                // This setter has no equality guard, so assigning the current value again still
                // rebuilds every combo source.
                _radioButtonSelectedType = value;
                RaisePropertyChanged("RadioButtonSelectedType");
                // The constructors get filled combo boxes just by assigning this property.
                // SetStatusDataSource itself does not clear SelectedStatus or the other
                // selections, so an entry picked from the old dictionary stays in its property.
                SetStatusDataSource(value);
            }
        }

        /// <summary>
        /// Conditionとの結合設定用
        /// </summary>
        private t_electric_storagesCondition _condition = new t_electric_storagesCondition();
        /// <summary>
        /// Holds the search criteria passed to the service. SearchElectricList may replace the
        /// whole instance, so bindings to its fields rely on the Condition change notification.
        /// </summary>
        public t_electric_storagesCondition Condition
        {
            get { return this._condition; }
            set
            {
                // Reference comparison: setting the same instance does nothing, while any new
                // instance raises the change even if its fields are equal.
                if (this._condition == value)
                {
                    return;
                }
                this._condition = value;
                this.RaisePropertyChanged("Condition");
            }
        }

        /// <summary>
        /// DspListとの結合設定用
        /// </summary>
        private List<t_electric_storages> _dspList = new List<t_electric_storages>();
        /// <summary>
        /// The grid's item source. It is always replaced with a new list rather than changed in
        /// place, so the reference check below sees a change and the grid rebinds.
        /// </summary>
        public List<t_electric_storages> DspList
        {
            get { return _dspList; }
            set
            {
                if (this._dspList == value)
                {
                    return;
                }
                _dspList = value;
                this.RaisePropertyChanged("DspList");
            }
        }

        /// <summary>
        /// グリッドの選択レコードとの結合設定用
        /// </summary>
        public object CurrentRow
        {
            get { return _currentRow; }
            set
            {
                // A null value, for example while the grid clears its selection, is ignored, so
                // the previous CurrentRow and SelectedRow stay in place.
                if (value != null)
                {
                    _currentRow = value;
                    // The value is cast to an Infragistics DataRecord, and its DataItemIndex is
                    // used as a position in DspList; a record whose DataItemIndex is 2 selects
                    // DspList[2].
                    int index = ((DataRecord)_currentRow).DataItemIndex;
                    // This goes through the SelectedRow setter, so a change notification for
                    // SelectedRow is raised; CurrentRow itself raises none.
                    SelectedRow = DspList[index];
                }
            }
        }

        /// <summary>
        /// 選択行との結合設定用
        /// </summary>
        public t_electric_storages SelectedRow
        {
            get { return _selectedRow; }
            set
            {
                // Reference comparison on the row object; choosing the same row again raises no
                // notification.
                if (_selectedRow != value)
                {
                    _selectedRow = value;
                    this.RaisePropertyChanged("SelectedRow");
                }
            }
        }

        /// <summary>
        /// 画面名
        /// </summary>
        public override string WindowName
        {
            get { return myWindowName; }
        }

        /// <summary>
        /// 条件クリア処理
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

        #region enum
        /// <summary>
        /// このウィンドウを呼び出し先のコードを指定するEnum
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum BudgetControl
        {
            /// <summary>
            /// Each of Project, Purchase, Invoice and Payment picks its own status and
            /// document-type dictionaries in SetStatusDataSource and a type filter in
            /// SearchElectricList; Default lists every entry in SetStatusDataSource and leaves the
            /// filter empty.
            /// </summary>
            [EnumDisplayName("Default")]
            Default = 0,

            [EnumDisplayName("Project")]
            Project = 1,

            [EnumDisplayName("Purchase")]
            Purchase = 2,

            [EnumDisplayName("Invoice")]
            Invoice = 3,

            [EnumDisplayName("Payment")]
            Payment = 4
        }
        #endregion enum
        #endregion Public

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public M_1ViewModel()
        {
            //ディスパッチャーを取得
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // Assigning the property runs SetStatusDataSource, so the combo sources are filled
            // before the window binds; unlike the other constructors, this one does not call
            // Initialize itself.
            RadioButtonSelectedType = BudgetControl.Project;
        }

        /// <summary>
        /// コンストラクタ(コールアウト用)
        /// </summary>
        /// <param name="CallerScreen">呼出元の画面を設定</param>
        public M_1ViewModel(BudgetControl CallerScreen)
        {
            //ディスパッチャーを取得
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            //引数によって表示内容を区分する
            RadioButtonSelectedType = CallerScreen;
            // The mode is assigned before Initialize, so the combo sources already exist when the
            // saved search conditions start loading.
            Initialize();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="CallerScreen">呼出元の画面を指定</param>
        /// <param name="document_no">見積番号</param>
        public M_1ViewModel(BudgetControl CallerScreen, string document_no)
        {
            //ディスパッチャーを取得
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            //引数によって表示内容を区分する
            RadioButtonSelectedType = CallerScreen;

            //値をセットする
            _condition.document_no = document_no;
            // Initialize only starts its background SearchCondition task and returns, so the
            // search below runs straight away, alongside that task.
            Initialize();
            // Because _condition.document_no was set just above, SearchElectricList takes its
            // document-number-only path and discards every other criterion.
            SearchElectricList();
        }
        #endregion

        #region Method
        /// <summary>
        /// initializeメソッド
        /// </summary>
        public override void Initialize()
        {
            // The base class's saved-condition state is reset on each call, before SearchCondition
            // loads it again.
            _selectedSearchConditions = new t_search_conditions();
            _searchConditions = new List<t_search_conditions>();

            // Guards against a Condition set to null from outside, so later field reads and writes
            // on it do not fail.
            if (Condition == null)
            {
                Condition = new t_electric_storagesCondition();
            }

            try
            {
                // IsBusy is set before the task starts. The continuation clears it whether
                // SearchCondition succeeds or throws, because ContinueWith runs for faulted tasks
                // too.
                IsBusy = true;

                // Exceptions thrown inside SearchCondition end up on this task rather than in the
                // catch below, which only sees exceptions thrown while the task is being set up.
                Task t1 = Task.Run(() =>
                {
                    SearchCondition();
                });

                // WhenAll over a single task just waits for t1; the continuation runs on a
                // thread-pool thread, not the UI thread.
                Task.WhenAll(t1).ContinueWith((taskResult) =>
                {
                    IsBusy = false;
                });
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        /// <summary>
        /// 検索コマンド
        /// </summary>
        /// <value>
        /// 検索コマンド
        /// </value>
        private ViewModelCommand _searchCommand;
        public ViewModelCommand SearchCommand
        {
            get
            {
                // The command is created on the first read and cached in _searchCommand, so every
                // later binding gets the same instance.
                return _searchCommand ?? (_searchCommand = new ViewModelCommand(() =>
                {
                    // The operation is logged before the busy check, so a click that is ignored
                    // while busy is still recorded.
                    AddOperationLog(myWindowName, "Search", this.FormTitle + "検索");

                    // A search, or the condition load started by Initialize, is still running, so
                    // the click is dropped without a message.
                    if (IsBusy)
                    {
                        return;
                    }

                    // A non-empty LostFocusSearchingList blocks the search; its entries are joined
                    // with commas into message E0054, which is shown before returning.
                    if (LostFocusSearchingList.Count() != 0)
                    {
                        //検索状態フィールドエラーメッセージ
                        List<string> errormessagelist = new List<string>();
                        errormessagelist.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { string.Join(",", LostFocusSearchingList.ToArray()), "" }));
                        //エラーが発生した場合
                        ShowMessage.ShowMessages(errormessagelist, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        return;
                    }

                    SearchElectricList();
                }));
            }
        }
        /// <summary>
        /// 検索条件保存処理
        /// </summary>
        /// <returns>保存用検索条件</returns>
        protected override t_search_conditions SearchConditionSaveData()
        {
            // Packs the criteria into the generic value1 to value6 columns, tagged with this
            // screen's search type so that only this screen reads them back.
            var retTsCon = new t_search_conditions
            {
                search_type = (int)Enums.OtherMasterEnums.SearchType.ElectronicBooksPreservation,
                search_name = ConditionName,
                value1 = _condition.supplier_cd,
                value2 = _condition.supplier_name,
                value3 = _condition.document_no,
                value4 = _condition.document_name,
                value5 = _condition.staff_cd,
                value6 = (_condition.staff_id > 0) ? _condition.staff_id?.ToString() : null
            };
            return retTsCon;
        }

        /// <summary>
        /// 検索条件キャッシュデータ表示
        /// </summary>
        /// <param name="value">検索条件リスト</param>
        protected override void SetSearchConditions(t_search_conditions value)
        {
            // A condition without a search_name is ignored. Only value1 to value5 are restored,
            // with null turned into an empty string, and staff_id is not read back from value6.
            if (value != null && !string.IsNullOrEmpty(value.search_name))
            {
                // This writes into the existing _condition object rather than replacing it, so no
                // Condition change notification is raised from here.
                _condition.supplier_cd = value.value1 ?? string.Empty;
                _condition.supplier_name = value.value2 ?? string.Empty;
                _condition.document_no = value.value3 ?? string.Empty;
                _condition.document_name = value.value4 ?? string.Empty;
                _condition.staff_cd = value.value5 ?? string.Empty;
            }
        }


        /// <summary>
        /// クリアボタン押下時処理
        /// </summary>
        /// <param name="model">EventDeliveryModel</param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            //検索条件クリア
            if (_condition != null)
            {
                // The Yes check below reads model.DialogResult after this call; when _condition is
                // null the base call is skipped and whatever result the model already holds
                // decides.
                base.ClearClickAsync(model);
            }

            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                //インスタンスを再作成
                Condition = new t_electric_storagesCondition();
                this.RaisePropertyChanged("Condition");

                // Selections are cleared separately because they live on the view model, not on
                // Condition.
                SelectedStatus = null;
                SelectedSaveMethod = null;
                SelectedDocumentType = null;
                SelectedOutputMethod = null;

                //検索結果クリア
                Totalw = 0;
                // Totalw is reset and a new empty list replaces DspList, so the grid shows no rows
                // after a confirmed clear.
                DspList = new List<t_electric_storages>();
            }
        }

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        /// <value>
        /// 閉じるコマンド
        /// </value>
        private ViewModelCommand _closeCommand;
        public ViewModelCommand CloseCommand
        {
            get
            {
                // Created on the first read and cached, like SearchCommand.
                return _closeCommand ?? (_closeCommand = new ViewModelCommand(() =>
                {
                    CloseClick();
                }));
            }
        }

        /// <summary>
        /// 画面表示切替
        /// </summary>
        /// <param name="value"></param>
        private void SetStatusDataSource(BudgetControl value)
        {
            // 予実管理 - 案件管理
            if (value == BudgetControl.Project)
            {
                // ステータス
                StatusDataSource = new Dictionary<int, string>
                {
                    {0, "" },
                    {1, "見積中" },
                    {2, "見積破棄" },
                    {3, "受注" },
                    {4, "失注" },
                    {5, "売上" },
                };

                // Keys are skipped rather than renumbered, so when key 5 is left out the list runs
                // 4 then 6, and every other key keeps the same number as in the Default list.
                Dictionary<int, string> docs = new Dictionary<int, string>();
                docs.Add(0, "");
                docs.Add(1, "見積書");
                docs.Add(2, "受注請書");
                docs.Add(3, "前受金請求書");
                docs.Add(4, "納品書");
                // Key 5 is listed only when IsIxravoVisible is set; the same rule is repeated in
                // the Default branch.
                if (ViewModelBase.IsIxravoVisible)
                {
                    docs.Add(5, "工事完了書");
                }
                docs.Add(6, "請求書");
                docs.Add(7, "発注書(案件)");
                docs.Add(8, "送付状(案件)");
                // The Project list stops at key 8; keys 9 and above appear only in the Purchase,
                // Invoice, Payment or Default lists.
                DocumentTypeSource = docs;

            }
            // 予実管理 - 購買管理
            else if (value == BudgetControl.Purchase)
            {
                // ステータス
                StatusDataSource = new Dictionary<int, string>
                {
                    {0, "" },
                    {7, "発注" },
                    {8, "発注済" },
                    {9, "発注破棄" },
                    {10, "仕入" },
                };

                // The Purchase document keys 9 to 12 match the numbers used for the same labels in
                // the Default list.
                Dictionary<int, string> docs = new Dictionary<int, string>();
                docs.Add(0, "");
                docs.Add(9, "発注書");
                // Key 10 follows the same IsIxravoVisible rule as key 5.
                if (ViewModelBase.IsIxravoVisible)
                {
                    docs.Add(10, "作業指示書");
                }
                docs.Add(11, "仕入書");
                docs.Add(12, "送付状(購買)");
                DocumentTypeSource = docs;
            }
            // 予実管理 - 請求管理
            else if (value == BudgetControl.Invoice)
            {
                // ステータス
                StatusDataSource = new Dictionary<int, string>
                {
                    {0, "" },
                    {12, "請求済" },
                };

                // 帳票種別
                DocumentTypeSource = new Dictionary<int, string>
                {
                    {0, "" },
                    {13, "合計請求書" },
                    {14, "合計請求書（詳細）" },
                };
            }
            // 予実管理 - 支払管理
            else if (value == BudgetControl.Payment)
            {
                // ステータス
                StatusDataSource = new Dictionary<int, string>
                {
                    {0, "" },
                    {14, "支払済" },
                };

                // 帳票種別
                DocumentTypeSource = new Dictionary<int, string>
                {
                    {0, "" },
                    {15, "支払通知書" },
                    {16, "支払通知書（詳細）" },
                };
            }
            // 種別指定なしの場合はすべてを表示する
            else if (value == BudgetControl.Default)
            {
                // ステータス
                StatusDataSource = new Dictionary<int, string>
                {
                    {0, "" },
                    {1, "見積中" },
                    {2, "見積破棄" },
                    {3, "受注" },
                    {4, "失注" },
                    {5, "売上" },
                    {7, "発注" },
                    {8, "発注済" },
                    {9, "発注破棄" },
                    {10, "仕入" },
                    {12, "請求済" },
                    {14, "支払済" },
                };

                // 帳票種別
                Dictionary<int, string> docs = new Dictionary<int, string>();
                // The Default lists are the union of the four modes; the document list also adds
                // keys 17 to 21, which no other mode shows.
                docs.Add(0, "");
                docs.Add(1, "見積書");
                docs.Add(2, "受注請書");
                docs.Add(3, "前受金請求書");
                docs.Add(4, "納品書");
                // Both conditional keys, 5 and 10, depend on the same IsIxravoVisible flag, so
                // they are shown or hidden together.
                if (ViewModelBase.IsIxravoVisible)
                {
                    docs.Add(5, "工事完了書");
                }
                docs.Add(6, "請求書");
                docs.Add(7, "発注書(案件)");
                docs.Add(8, "送付状(案件)");
                docs.Add(9, "発注書");
                if (ViewModelBase.IsIxravoVisible)
                {
                    docs.Add(10, "作業指示書");
                }
                docs.Add(11, "仕入書");
                docs.Add(12, "送付状(購買)");
                docs.Add(13, "合計請求書");
                docs.Add(14, "合計請求書（詳細）");
                docs.Add(15, "支払通知書");
                docs.Add(16, "支払通知書（詳細）");
                docs.Add(17, "領収書");
                docs.Add(18, "検収書");
                docs.Add(19, "契約書");
                docs.Add(20, "注文書");
                docs.Add(21, "その他");
                // With both flags off, this list has 20 entries: keys 0 to 21 without 5 and 10.
                DocumentTypeSource = docs;
            }

            // 保存方法
            SaveMethodSource = new Dictionary<int, string>
            {
                {0, "" },
                {1, "電子保存(出力)" },
                {2, "電子取引" },
                {3, "スキャナ保存" },
            };
            // 出力方法
            OutputMethodSource = new Dictionary<int, string>
            {
                {0, "" },
                {1, "PDF" },
                {2, "印刷" },
                {3, "メール" },
            };
            // The setters have already raised these changes. For a BudgetControl value outside the
            // five named members no branch matches, so the status and document-type sources keep
            // their previous dictionaries while the save and output sources are still rebuilt.
            this.RaisePropertyChanged("StatusDataSource");
            this.RaisePropertyChanged("DocumentTypeSource");
            this.RaisePropertyChanged("SaveMethodSource");
            this.RaisePropertyChanged("OutputMethodSource");


        }

        /// <summary>
        /// 電子保存情報基本検索メソッド
        /// </summary>
        private void SearchElectricList()
        {
            //帳票番号が指定されている場合は帳票番号のみで検索する
            string document_no = "";
            // When a document number is entered it overrides everything else. For example, number
            // "X" with a status selected searches only on "X", and the status selection is cleared
            // on screen as well.
            if (!string.IsNullOrEmpty(Condition.document_no))
            {
                document_no = Condition.document_no;

                // A fresh Condition replaces the old one so that supplier, staff and other fields
                // do not reach the service.
                Condition = new t_electric_storagesCondition();
                Condition.document_no = document_no;

                SelectedStatus = null;
                SelectedSaveMethod = null;
                SelectedDocumentType = null;
                SelectedOutputMethod = null;
            }


            // 帳票種別
            string documentType = "";
            // The filter is one pipe-separated string passed as is to GetElectricStorageListAsync;
            // Default, or any other value, sends an empty string.
            if (_radioButtonSelectedType == BudgetControl.Project)
            {
                documentType = "A-1|B-1|C-1|C-2|C-3|D-1|E-1";
            }
            else if (_radioButtonSelectedType == BudgetControl.Purchase)
            {
                documentType = "I-1|I-2|J-2|K-1";
            }
            else if (_radioButtonSelectedType == BudgetControl.Invoice)
            {
                documentType = "F-1|F-2";
            }
            else if (_radioButtonSelectedType == BudgetControl.Payment)
            {
                documentType = "L-1|L-2";
            }
            // The condition gets the display text of the selected entry, not its key; choosing the
            // entry with key 3 sends its label text. Unselected combos send an empty string.
            Condition.document_status_name = (SelectedStatus != null) ? ((KeyValuePair<int, string>)SelectedStatus).Value : string.Empty;   //条件:経理ステータス
            Condition.property_name = (SelectedSaveMethod != null) ? ((KeyValuePair<int, string>)SelectedSaveMethod).Value : string.Empty;   //条件:保存方法
            Condition.document_type_name = (SelectedDocumentType != null) ? ((KeyValuePair<int, string>)SelectedDocumentType).Value : string.Empty;    // 条件:帳票種別
            Condition.output_method_name = (SelectedOutputMethod != null) ? ((KeyValuePair<int, string>)SelectedOutputMethod).Value : string.Empty;   // 条件:出力方法

            var os = new ElectricStorageService();

            ApiResultModel result = new ApiResultModel();

            // The lambda assigns result, which the continuation reads only after t1 has ended;
            // IsBusy is set from inside the task.
            Task t1 = Task.Run(async () =>
            {
                IsBusy = true;
                result = await os.GetElectricStorageListAsync(documentType, Condition);
            });

            // The continuation runs on a thread-pool thread, so every message box below is shown
            // through CurrentDispatcher.Invoke.
            Task.WhenAll(t1).ContinueWith((resultTask) =>
            {
                // IsCompleted is true for successful, faulted and cancelled tasks alike, so this
                // block runs every time and IsBusy is always cleared at its end.
                if (resultTask.IsCompleted)
                {
                    //エラーまたは回答に失敗した場合
                    if (resultTask.IsFaulted)
                    {
                        //回答に失敗した場合、エラーにして終了する。
                        CurrentDispatcher.Invoke(() =>
                        {
                            //エラーが発生しました。
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        // A faulted task is reported only as a generic error; the exception itself
                        // is not logged, only the method name and a fixed text.
                        Logger.Error(MethodBase.GetCurrentMethod().Name + "電子保存情報基本検索処理失敗");
                    }
                    else if (result.StatusCode >= 500)
                    {
                        List<String> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        List<String> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));

                        // For 4xx responses the server's message is shown when present; otherwise
                        // E0070 stands in, so the box always has two lines.
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            //エラーが発生しました。
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }

                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        });
                    }
                    else if (!"[]".Equals(result.ResponseBody))
                    {
                        //取得上限件数と検索結果件数のチェックを行う
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            var ret = System.Windows.Forms.DialogResult.None;
                            CurrentDispatcher.Invoke(() =>
                            {
                                ret = ShowMessage.ShowQuestionMessages(
                                    MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() });
                            });

                            if (ret == System.Windows.Forms.DialogResult.No)
                            {
                                SetDspList(result);
                                // This overwrites the Totalw that SetDspList just set from
                                // DspList.Count, so the count shown is the limit rather than the
                                // number of rows received.
                                Totalw = CommonUtility.GetSearchCountLimit();
                            }
                        }
                        else
                        {
                            SetDspList(result);
                        }
                    }
                    else
                    {
                        // This path is the "[]" body, which SetDspList turns into an empty list
                        // and a not-found message.
                        SetDspList(result);
                    }
                    // Cleared after every branch, including faulted and error responses.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 検索結果一覧リストセット
        /// </summary>
        /// <param name="result"></param>
        private void SetDspList(ApiResultModel result)
        {
            // APIからの戻り値をリストで保持している
            if ("[]".Equals(result.ResponseBody))
            {
                // An empty result replaces the list, so the grid empties. Totalw comes from the
                // server's TotalCount, but Total is not updated in this branch.
                DspList = new List<t_electric_storages>() { };
				Totalw = result.TotalCount;

                //該当するデータが見つかりませんでした。
                CurrentDispatcher.Invoke(() =>
                {
                    // SetDspList runs on a thread-pool thread, so the message is sent through the
                    // dispatcher.
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                });
            }
            else
            {
                // The whole body is deserialized into a new list. Any earlier CurrentRow index now
                // refers to positions in this new list.
                DspList = JsonConvert.DeserializeObject<List<t_electric_storages>>(result.ResponseBody);
                // Both counters come from the rows actually received; the over-limit path in
                // SearchElectricList then overwrites Totalw.
                Totalw = DspList.Count;
                Total = Totalw.ToString();
            }
        }

        /// <summary>
        /// 選択行のファイルを開くコマンド
        /// </summary>
        private ICommand _OpenDetailCommand;
        public ICommand OpenDetailCommand
        {
            get
            {
                // A new command object is built on every read of this property rather than cached.
                this._OpenDetailCommand = new ViewModelCommand(() =>
                {
                    this.OpenDetail();
                });
                return this._OpenDetailCommand;
            }
        }

        /// <summary>
        /// Opens the file of SelectedRow after the download check; SelectedRow must already be set,
        /// through CurrentRow, before this runs.
        /// </summary>
        public void OpenDetail()
        {
            // ダウンロードが制限されている場合は処理しない
            if (CheckDownload() == false)
            {
                return;
            }

            // A return code of 5 sends GetElectricStorage down the path that opens the file
            // directly; any other value shows a save dialog instead.
            int? returnCode = 5;
            GetElectricStorage(this.SelectedRow.id, returnCode);
        }

        /// <summary>
        /// 電子保存情報取得メソッド
        /// </summary>
        /// <param name="id">電子保存情報ID</param>
        /// <param name="returnCode">処理区分</param>
        private void GetElectricStorage(int? id, int? returnCode)
        {
            /**
             * 取得処理用
             */
            var os = new ElectricStorageService();

            ApiResultModel result = new ApiResultModel();

            Task t1 = Task.Run(async () =>
            {
                IsBusy = true;
                // The single-record request runs on the thread pool, and result is read by the
                // continuation only after t1 ends.
                result = await os.GetElectricStorageByIdAsync(id, true);
            });
            // The rest runs on the UI thread once the request ends, without blocking it.
            t1.ContinueWith((resultTask) =>
            {
            // A faulted request is logged with its exception message and ends without any message
            // box.
            if (resultTask.IsFaulted)
            {
                IsBusy = false;
                Logger.Error(resultTask.Exception?.Message);
                return;
            }

            //回答に失敗した場合
            if (result.StatusCode >= 400)
            {
                IsBusy = false;
                return;
            }

            string json = result.ResponseBody;

            //データが取得できなかった場合は終了する
            if (json == null)
            {
                IsBusy = false;
                return;
            }
            else if ("[]".Equals(json))
            {
                IsBusy = false;
                return;
            }

            //検索結果取得
            var ele = JsonConvert.DeserializeObject<t_electric_storages>(json);

            // 一時ファイルに書き出す
            string tempFilePath = string.Empty;
            try
            {
                // Records without s3_path_base64 open nothing; the finally block still clears
                // IsBusy.
                if (ele.s3_path_base64 != null)
                {
                    // An invalid base64 string throws FormatException here, which is caught below
                    // and logged only at debug level.
                    byte[] base64Byte = Convert.FromBase64String(ele.s3_path_base64);
                    // Path.GetTempFileName creates an empty .tmp file, and the decoded bytes then
                    // replace its contents.
                    tempFilePath = Path.GetTempFileName();
                    using (var stream = new FileStream(tempFilePath, FileMode.Create, FileAccess.Write))
                    {
                        stream.Write(base64Byte, 0, base64Byte.Length);
                    }

                    if (returnCode == 5)
                    {
                        // The temp path is passed to msedge.exe as its argument, so the file opens
                        // in that browser whatever its real type is.
                        System.Diagnostics.Process.Start("msedge.exe", tempFilePath);
                    }
                    else
                    {
                        // This runs on the UI thread, as the continuation is scheduled there,
                        // which a WinForms dialog needs.
                        using (System.Windows.Forms.SaveFileDialog sf = new System.Windows.Forms.SaveFileDialog())
                        {
                            // ファイル名が指定されていない場合は、S3のファイル名を使用する
                            string fileName = ele.summary;
                            // An empty summary falls back to the last path segment of s3_file, so
                            // a record with s3_file "a/b/report.pdf" suggests "report.pdf".
                            if (String.IsNullOrEmpty(fileName))
                            {
                                fileName = Path.GetFileName(ele.s3_file);
                            }

                            //「名前を付けて保存」のダイアログボックスを開くファイルの種類を指定するには、
                            //FilterIndex、Filterプロパティを使用します。
                            sf.FileName = fileName;
                            // One catch-all filter, so the user can keep any extension; the chosen
                            // file is overwritten if it already exists.
                            sf.Filter = "すべてのファイル(*.*)|*.*";
                            //ダイアログを表示する
                            if (sf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                //OKボタンがクリックされたとき、選択されたファイル名でファイルをコピーする
                                File.Copy(tempFilePath, sf.FileName, true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Decoding, file and dialog errors are only logged at debug level; the user sees
                // no message.
                Logger.Debug(ex.Message);
            }
            finally
            {
                // Runs on every path past the early returns, so IsBusy never stays set after an
                // exception.
                IsBusy = false;
            }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// ダウンロード可能かチェックする
        /// </summary>
        /// <returns>Boolean : true(ダウンロード制限なしなのでダウンロード可)</returns>
        private bool CheckDownload()
        {
            // The login user is read from the window's shared properties. If none is stored,
            // contract is null and the comparison below is false, so the download is allowed.
            m_contracts contract = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_contract;
            // ダウンロードが制限されている場合、
            if (contract?.download_limit == 9)
            {
                // A download_limit of 9 blocks the download; a Z_10ViewModel built with 5 is shown
                // through the messenger instead.
                using (var vm = new Z_10ViewModel(5))
                {
                    Messenger.Raise(new TransitionMessage(vm, "ScanSureCommand"));
                    // The using block disposes vm when this return leaves it, right after the
                    // transition message has been raised.
                    return false;
                }
            }
            // Any other download_limit value, or a missing contract, allows the download.
            return true;
        }



        /// <summary>
        /// グリッドのセルの編集用コマンド
        /// </summary>
        /// <value>グリッドのセルの編集用コマンド</value>
        private ICommand _cellActivatingCommand;
        public ICommand CellActivatingCommand
        {
            get
            {
                if (this._cellActivatingCommand == null)
                {
                    // Created once and cached; the grid passes itself as the command parameter.
                    _cellActivatingCommand = new RelayCommand<object>(this.RegistCellChange);
                }
                return this._cellActivatingCommand;
            }
        }

        /// <summary>
        /// グリッドのセルの編集実行
        /// </summary>
        /// <param name="obj">グリッドのセル</param>
        private void RegistCellChange(Object obj)
        {
            XamDataGrid grid = (XamDataGrid)obj;
            // The grid must be passed as the parameter; a null parameter leaves no handler
            // attached.
            if (obj == null)
            {
                return;
            }
            // The handler is removed before it is added, so it is attached only once.
            grid.CellUpdated -= new EventHandler<Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs>(this.StaffGridCellDeactivating);
            grid.CellUpdated += new EventHandler<Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs>(this.StaffGridCellDeactivating);
        }

        /// <summary>
        /// グリッドのセルの編集
        /// </summary>
        /// <param name="sender">グリッドのセル</param>
        /// <param name="e"></param>
        private void StaffGridCellDeactivating(object sender, Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs e)
        {
            // The active data item is assumed to be a t_electric_storages row from DspList.
            XamDataGrid grid = (XamDataGrid)sender;
            t_electric_storages item = (t_electric_storages)grid.ActiveDataItem;
            Cell cell;
            cell = e.Cell;
            string value = string.Empty;
            if (cell.Value == null)
            {
                value = grid.ActiveCell.Field.Name;
            }
            else
            {
                value = cell.Field.Name;
            }

            // The update is started without awaiting it, and it sends the row's id and current
            // summary whichever cell was edited.
            Task.Run(async () =>
            {
                CallEntryElectricStorageApiAsync(item.id, item.summary);
            });
        }

        /// <summary>
        /// 添付ファイルの簡易説明を更新する。
        /// </summary>
        public void CallEntryElectricStorageApiAsync(int? t_electric_storages_id, string summary)
        {
            // Only id and summary are set, so this request carries just the row identity and its
            // new summary.
            t_electric_storages _t_electric_storages = new t_electric_storages()
            {
            id = t_electric_storages_id,
            summary = summary,
            };

            ApiResultModel result = new ApiResultModel();

            ElectricStorageService service = new ElectricStorageService();
            // This is not awaited, so the method returns before the request finishes and result is
            // never read here.
            Task.Run(async () =>
            {
                result = await service.PostElectricStorageAsyncUpdateSummary(_t_electric_storages);
            });
        }

        #endregion
    }
}
