/*
 * Backs a dialog that searches supplier master records and hands back the row the user picks. The
 * constructor takes a search condition. Its supplier and customer flags unlock the condition
 * fields, and its closing types can pin a closing date to Anytime. Initialize then loads the
 * prefecture and closing-day choices and runs a first search, both as background tasks. SearchList
 * sends the shared m_suppliersCondition to SupplierServices, asks before fetching more rows than
 * the search limit, and fills SupplierList and Totalw through SetSupplierList. Picking a row
 * enables commit, DialogClose puts that row into ReturnModel, and ClearClick resets the condition
 * and results according to the lock flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using Newtonsoft.Json;
using PeldeRel.Enums;
using static PeldeRel.Enums.SystemSettingEnum;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 取引先選択のViewModel
    /// </summary>
    public class Z_2_1ViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Stays null until GetComboBoxSource assigns it, so the billing setter's lookup branch can
        /// only succeed after the lists have loaded.
        /// </summary>
        private object _cClosingDayList;
        /// <summary>
        /// 締日リスト（請求用） を取得、設定
        /// </summary>
        public object CClosingDayList
        {
            get
            {
                return _cClosingDayList;
            }

            set
            {
                if (_cClosingDayList != value)
                {
                    _cClosingDayList = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        /// <summary>
        /// Pay-side counterpart of CClosingDayList, also null until GetComboBoxSource runs.
        /// </summary>
        private object _sClosingDayList;
        /// <summary>
        /// 締日リスト（支払用） を取得、設定
        /// </summary>
        public object SClosingDayList
        {
            get
            {
                return _sClosingDayList;
            }

            set
            {
                if (_sClosingDayList != value)
                {
                    _sClosingDayList = value;
                    RaisePropertyChanged();
                }
            }
        }
        
        /// <summary>
        /// Holds the billing combo's current choice and keeps _condition.c_closing_date in step
        /// with it.
        /// </summary>
        private object _selectedClosingBillDate;
        /// <summary>
        /// 締日（請求）を取得、設定
        /// </summary>
        public object SelectedClosingBillDate
        {
            get
            {
                return _selectedClosingBillDate;
            }

            set
            {
                // This is a reference comparison on object, and a boxed KeyValuePair is a new box
                // on each set, so assigning an equal pair still runs the full setter.
                if (_selectedClosingBillDate == value)
                {
                    return;
                }

                // The value is stored first, so null clears the selection. Null leaves
                // _condition.c_closing_date as it was, which is why ClearClick nulls the date
                // itself.
                _selectedClosingBillDate = value;
                if (value != null)
                {
                    if (null != value && typeof(KeyValuePair<string, string>) == value.GetType())
                    {
                        // Key "15" parses and sets c_closing_date to 15. An empty key, the blank
                        // entry, sets it to null. A key that is not a number leaves the date
                        // unchanged.
                        if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                        {
                            int result = 0;
                            if (Int32.TryParse(((KeyValuePair<string, string>)value).Key, out result))
                            {
                                _condition.c_closing_date = result;
                            }
                        }
                        else
                        {
                            _condition.c_closing_date = null;
                        }
                    }
                    else
                    {
                        // A value that is not a KeyValuePair is taken as a key and looked up in
                        // CClosingDayList, read as a sequence of key/value pairs. This covers both
                        // the dictionary and the filtered sequence built in GetComboBoxSource.
                        var selectedItem = ((IEnumerable<KeyValuePair<string, string>>)CClosingDayList).Where(x => x.Key.Equals(value.ToString()));
                        if (selectedItem != null)
                        {
                            KeyValuePair<string, string> newValue = selectedItem.FirstOrDefault();
                            // If no key matches, FirstOrDefault yields a pair with a null key, so
                            // the date becomes 0 and the stored selection becomes a pair of nulls.
                            _condition.c_closing_date = Int32.Parse(String.IsNullOrEmpty(newValue.Key) ? "0" : newValue.Key);
                            // Replaces the raw value with the matched pair, so the getter returns
                            // a KeyValuePair even when the combo set a bare key.
                            _selectedClosingBillDate = new KeyValuePair<string, string>(newValue.Key, newValue.Value);
                        }
                    }
                }
                // Raised for every set that is not reference-equal, including null, after the
                // condition has been updated.
                RaisePropertyChanged();
            }
        }
                
        private object _selectedClosingPayDate;
        /// <summary>
        /// 締日（支払）を取得、設定
        /// </summary>
        public object SelectedClosingPayDate
        {
            get
            {
                return _selectedClosingPayDate;
            }

            set
            {
                // Same reference test as the billing setter, so a freshly boxed pair always gets
                // through.
                if (_selectedClosingPayDate == value)
                {
                    return;
                }

                _selectedClosingPayDate = value;
                if (value != null)
                {
                    if (null != value && typeof(KeyValuePair<string, string>) == value.GetType())
                    {
                        // Mirrors the billing side against s_closing_date: an empty key gives null
                        // and a numeric key gives its value.
                        if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                        {
                            int result = 0;
                            if (Int32.TryParse(((KeyValuePair<string, string>)value).Key, out result))
                            {
                                _condition.s_closing_date = result;
                            }
                        }
                        else
                        {
                            _condition.s_closing_date = null;
                        }
                    }
                    else
                    {
                        // This is the same lookup as the billing setter, against SClosingDayList.
                        // The same sequence rule applies when s_closing_type is 1.
                        var selectedItem = ((IEnumerable<KeyValuePair<string, string>>)SClosingDayList).Where(x => x.Key.Equals(value.ToString()));
                        if (selectedItem != null)
                        {
                            KeyValuePair<string, string> newValue = selectedItem.FirstOrDefault();
                            // An unmatched bare key gives 0 here, as in the billing setter.
                            _condition.s_closing_date = Int32.Parse(String.IsNullOrEmpty(newValue.Key) ? "0" : newValue.Key);
                            _selectedClosingPayDate = new KeyValuePair<string, string>(newValue.Key, newValue.Value);
                        }
                    }
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Private alias of the base class ReturnModel, used by the constructor to set the initial
        /// return values.
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel; set => ReturnModel = value; }

        /// <summary>
        /// Shared search condition. The closing-date and prefecture setters write into it,
        /// SearchList sends it, and ClearClick resets or replaces it.
        /// </summary>
        private m_suppliersCondition _condition = new m_suppliersCondition();
        /// <summary>
        /// Conditionのセッター、ゲッター
        /// </summary>
        public m_suppliersCondition Condition
        {
            get
            {
                return _condition;
            }

            set
            {
                if (_condition == value)
                    return;
                // Replacing the instance does not resync SelectedClosingBillDate,
                // SelectedClosingPayDate or SelectedPrefectures. ClearClick nulls those separately
                // after replacing it.
                _condition = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Rows of the latest search. This class only ever replaces the list as a whole, in
        /// SetSupplierList and ClearClick.
        /// </summary>
        private List<m_suppliers> _supplierList = new List<m_suppliers>();
        /// <summary>
        /// SupplierListを取得、設定
        /// </summary>
        public List<m_suppliers> SupplierList
        {
            get
            {
                return _supplierList;
            }

            set
            {
                if (_supplierList != value)
                {
                    _supplierList = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The row the user last picked. DialogClose returns it on commit.
        /// </summary>
        private m_suppliers _selectedSuppliers = new m_suppliers();
        /// <summary>
        /// SelectedSuppliersのセッター、ゲッター
        /// </summary>
        public m_suppliers SelectedSuppliers
        {
            get
            {
                return _selectedSuppliers;
            }

            set
            {
                if (_selectedSuppliers != value)
                {
                    _selectedSuppliers = value;
                    if (_selectedSuppliers != null)
                    {
                        // Toggles the row's check mark each time it becomes the selection. Picking
                        // A, then B, then A again leaves A unchecked and B checked.
                        _selectedSuppliers.IsChecked = !_selectedSuppliers.IsChecked;
                        // Any non-null pick enables the commit button. SearchList and ClearClick
                        // turn it off again.
                        IsEnabled_Commit = true;
                    }
                    RaisePropertyChanged();
                }
            }
        }

        private bool _isNewButtonVisible = true;
        /// <summary>
        /// 新規ボタン表示
        /// </summary>
        public bool IsNewButtonVisible
        {
            get
            {
                return _isNewButtonVisible;
            }

            set
            {
                if (_isNewButtonVisible != value)
                {
                    _isNewButtonVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Filled by GetComboBoxSource from GetMPrefectureListAsync(true). Initialize reads it to
        /// restore the incoming prefecture.
        /// </summary>
        private List<m_prefectures> _prefectureList = new List<m_prefectures> { };
        /// <summary>
        /// PrefecturesListのセッター、ゲッター
        /// </summary>
        public List<m_prefectures> PrefecturesList
        {
            get
            {
                return _prefectureList;
            }
            set
            {
                if (_prefectureList != value)
                {
                    _prefectureList = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 選択中の都道府県情報
        /// </summary>
        private m_prefectures _selectedPrefectures = new m_prefectures();
        public m_prefectures SelectedPrefectures
        {
            get
            {
                return _selectedPrefectures;
            }
            set
            {
                if (_selectedPrefectures != value)
                {
                    _selectedPrefectures = value;
                    if (_selectedPrefectures != null)
                    {
                        // Copies the picked prefecture's id into the condition. Setting null
                        // leaves m_prefecture_id unchanged, so ClearClick also nulls the id
                        // directly.
                        _condition.m_prefecture_id = _selectedPrefectures.id;
                    }
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 検索条件を編集不可にするどうか
        /// </summary>
        private bool _isConditionLock = true;
        /// <summary>
        /// 検索条件を編集不可にするどうか
        /// </summary>
        public bool IsConditonLock
        {
            // Starts true. The constructor clears it when the incoming condition has supplier_flag
            // or customer_flag above 0, and ClearClick uses it to choose between resetting fields
            // and replacing the condition.
            get { return _isConditionLock; }
            set
            {
                if (_isConditionLock != value)
                {
                    _isConditionLock = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 請求締日を編集不可にするどうか true：編集不可 false：編集可
        /// </summary>
        private bool _isClosingBillDateLock = true;
        /// <summary>
        /// 請求締日を編集不可にするどうか true：編集不可 false：編集可
        /// </summary>
        public bool IsClosingBillDateLock
        {
            // Starts true. The constructor clears it for supplier searches or when c_closing_type
            // is 2. While it is false, ClearClick keeps the billing selection on screen.
            get { return _isClosingBillDateLock; }
            set
            {
                if (_isClosingBillDateLock != value)
                {
                    _isClosingBillDateLock = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 支払締日を編集不可にするどうか　true：編集不可 false：編集可
        /// </summary>
        private bool _isClosingPayDateLock = true;
        /// <summary>
        /// 支払締日を編集不可にするどうか　true：編集不可 false：編集可
        /// </summary>
        public bool IsClosingPayDateLock
        {
            // Starts true. The constructor clears it for customer searches or when s_closing_type
            // is 2. While it is false, ClearClick keeps the pay selection on screen.
            get { return _isClosingPayDateLock; }
            set
            {
                if (_isClosingPayDateLock != value)
                {
                    _isClosingPayDateLock = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// イベント配信Model
        /// </summary>
        public EventDeliveryModel clearParam { get; } = new EventDeliveryModel(new string[]{"表示している検索条件と検索結果","クリア"});

        /// <summary>
        /// 新規登録ボタンを押せるかどうか
        /// </summary>
        private bool _isEnabled_AddNew = true;
        /// <summary>
        /// 新規登録ボタンを押せるかどうか
        /// </summary>
        public bool IsEnabled_AddNew
        {
            get
            {
                return _isEnabled_AddNew;
            }

            set
            {
                if (_isEnabled_AddNew == value)
                {
                    return;
                }
                _isEnabled_AddNew = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 確定ボタンを押せるかどうか
        /// </summary>
        private bool _isEnabled_Commit = true;
        /// <summary>
        /// 確定ボタンを押せるかどうか
        /// </summary>
        public bool IsEnabled_Commit
        {
            get
            {
                return _isEnabled_Commit;
            }

            set
            {
                if (_isEnabled_Commit == value)
                {
                    return;
                }

                _isEnabled_Commit = value;
                RaisePropertyChanged();
            }
        }

        private Livet.Commands.ViewModelCommand _searchCommand;
        /// <summary>
        /// 検索を行う
        /// </summary>
        public Livet.Commands.ViewModelCommand SearchCommand
        {
            get
            {
                // Created once, on first read. The operation log is written on every execute, even
                // when IsBusy makes it skip the search. The can-execute test is the same
                // isValidityControl check that SearchList repeats.
                return _searchCommand ?? (_searchCommand = new Livet.Commands.ViewModelCommand(() =>
                {
                    AddOperationLog("Z_2_1", "Search", FormTitle + "検索");
                    if (!IsBusy)
                    {
                        SearchList();
                    }
                },
                () => isValidityControl()));
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Z_2_1ViewModel() : base()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="in_condition">検索条件</param>
        /// <param name="addNewButtonFlg">1以上で新規ボタンを表示</param>
        public Z_2_1ViewModel(m_suppliersCondition in_condition , int addNewButtonFlg = 0) : base()
        {
            // Result handling later runs on pool threads and marshals message boxes back through
            // this dispatcher, so it must be captured before Initialize starts those tasks.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // A null condition becomes an empty one, so the flag checks below always have an
            // object to read.
            this.Condition = in_condition ?? new m_suppliersCondition(); 
            this.IsNewButtonVisible = addNewButtonFlg > 0;
            // Example: supplier_flag 1 and customer_flag 0 unlock the condition and clear
            // IsClosingBillDateLock only.
            if (_condition.supplier_flag > 0 || _condition.customer_flag > 0)
            {
                // ロックを解除
                IsConditonLock = false;
                if (_condition.customer_flag > 0)
                {
                    // 支払締日は隠す
                    IsClosingPayDateLock = false;
                }
                if (_condition.supplier_flag > 0)
                {
                    // 請求締日は隠す
                    IsClosingBillDateLock = false;
                }

                // Closing type 2 pins the pay date to Anytime. The pair is set before the closing
                // lists exist, which works because a KeyValuePair takes the setter's parsing
                // branch and never reads SClosingDayList. The key is the same GetHashCode string
                // that GetComboBoxSource filters on.
                if (Condition.s_closing_type == 2)
                {
                    // 随時に固定
                    int intVal = PeldeRel.Enums.ClosingEnum.ClosingDate.Anytime.GetHashCode();
                    SelectedClosingPayDate = new KeyValuePair<string, string>(intVal.ToString(), EnumDisplayName.GetName<PeldeRel.Enums.ClosingEnum.ClosingDate>(PeldeRel.Enums.ClosingEnum.ClosingDate.Anytime));
                    IsClosingPayDateLock = false;
                }
                // Same pinning for the billing side, writing c_closing_date through
                // SelectedClosingBillDate.
                if (Condition.c_closing_type == 2)
                {
                    // 随時に固定
                    int intVal = PeldeRel.Enums.ClosingEnum.ClosingDate.Anytime.GetHashCode();
                    SelectedClosingBillDate = new KeyValuePair<string, string>(intVal.ToString(), EnumDisplayName.GetName<PeldeRel.Enums.ClosingEnum.ClosingDate>(PeldeRel.Enums.ClosingEnum.ClosingDate.Anytime));
                    IsClosingBillDateLock = false;
                }
            }

            _returnModel = new CommonPageDataCollection() { ReturnCode = 9 , ProcessingFlag=2};
            IsBusy = false;//初回は処理中にしない

            // Starts the list load and the first search. Both run in the background, so the
            // constructor returns before either finishes.
            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {

            // The new button follows the user's authority, and commit stays off until a row is
            // picked.
            IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;
            IsEnabled_Commit = false;        
            // Busy while the lists load. The continuations below clear it.
            IsBusy = true;
            CommonUtility util = new CommonUtility();

            base.Initialize();

            // Loads the prefectures and both closing-day lists off the UI thread.
            Task t1 = Task.Run(async () => //非同期用
            {
                await GetComboBoxSource(util);
            }
           );

            // ContinueWith runs on a pool thread, so the error box goes through CurrentDispatcher.
            // A fault anywhere in GetComboBoxSource shows the prefecture-list message.
            Task.WhenAll(t1).ContinueWith((Task result) =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "都道府県のリスト取得" }, MessageBoxDefaultButton.Button1);
                        }));

                    }
                    else
                    {
                        if (_prefectureList != null && _prefectureList.Count > 0)
                        {
                            // Reselects the prefecture named by the incoming condition once the
                            // list exists. With no match, FirstOrDefault gives null and the setter
                            // leaves the id alone.
                            if (Condition.m_prefecture_id != null || Condition.m_prefecture_id > 0)
                            {
                                SelectedPrefectures = _prefectureList.Where(x => x.id == Condition.m_prefecture_id).FirstOrDefault();
                            }
                        }
                    }
                    // Cleared whether loading failed or not.
                    IsBusy = false;
                }
            });


            // 初期検索実行
            Task t2 = Task.Run(() => //非同期用
            {
                // Does not wait for the lists. The first search uses the condition as passed in,
                // which already carries the incoming prefecture id and any pinned closing dates.
                AddOperationLog("Z_2_1", "Search", FormTitle + "検索");
                SearchList();
            });

            // SearchList returns as soon as its request task is started, so this continuation can
            // clear IsBusy before the results arrive. SearchList's own continuation clears it
            // again at the end.
            Task.WhenAll(t2).ContinueWith((Task taskResult) =>
            {
                IsBusy = false;
            });
        }

        /// <summary>
        /// クリア初期値
        /// </summary>
        protected override void ClearClick(EventDeliveryModel model)
        {
            // クリアしても画面にデータ残ったままならダイアログ出さない
            bool iscrear = false;
            // The customer and supplier check boxes count as shown data only while the condition
            // is locked.
            if (_isConditionLock == true)
            {
                if (_condition.customer_check == true)
                {
                    iscrear = true;
                }
                if (_condition.supplier_check == true)
                {
                    iscrear = true;
                }
            }
            if (!String.IsNullOrEmpty(_condition.supplier_cd))
            {
                iscrear = true;
            }
            if (!String.IsNullOrEmpty(_condition.supplier_name))
            {
                iscrear = true;
            }
            if (!String.IsNullOrEmpty(_condition.supplier_kana))
            {
                iscrear = true;
            }
            if (_condition.IsSupplierTypeContinuation)
            {
                iscrear = true;
            }
            if (_condition.IsSupplierTypeGlimpse)
            {
                iscrear = true;
            }
            if (!String.IsNullOrEmpty(_condition.tell_number))
            {
                iscrear = true;
            }
            if (!String.IsNullOrEmpty(_condition.address))
            {
                iscrear = true;
            }
            if (_condition.m_prefecture_id > 0)
            {
                iscrear = true;
            }
            // Nullable comparison: null is false here, while 0 counts as data. The blank
            // selection, which sets null, therefore does not trigger the dialog.
            if (_condition.c_closing_date >= 0)
            {
                iscrear = true;
            }
            if (_condition.s_closing_date >= 0)
            {
                iscrear = true;
            }
            // A nonzero result count means rows are on screen.
            if (Totalw != 0)
            {
                iscrear = true;
            }
            
            // base.ClearClick is called only when something would change. Otherwise the check
            // below sees the model's DialogResult as it arrived.
            if (iscrear)
            {
                base.ClearClick(model);
            }

            if (model.DialogResult == DialogResult.Yes)
            {
                // Unlocked: the condition object is kept, so its supplier and customer flags and
                // closing types survive. Only the user-entered fields are reset.
                if (_isConditionLock == false)
                {
                    this.Condition.supplier_cd = string.Empty;
                    this.Condition.supplier_name = string.Empty;
                    this.Condition.supplier_kana = string.Empty;
                    this.Condition.tell_number = string.Empty;
                    this.Condition.address = string.Empty;
                    this.Condition.m_prefecture_id = null;
                    SelectedPrefectures = null;
                    this.Condition.c_closing_date = null;
                    // A selection is nulled only while its lock is true. When the constructor
                    // cleared the lock, for example for a date pinned to Anytime, the shown choice
                    // stays even though c_closing_date was set to null above.
                    if (_isClosingBillDateLock)
                    {
                        SelectedClosingBillDate = null;
                    }
                    this.Condition.s_closing_date = null;
                    if (_isClosingPayDateLock)
                    {
                        SelectedClosingPayDate = null;
                    }
                    Condition.IsSupplierTypeContinuation = false;
                    Condition.IsSupplierTypeGlimpse = false;
                }
                else
                {
                    // Locked: a fresh condition drops everything. The selections are nulled here
                    // because their setters do not write to the new condition on null.
                    this.Condition = new m_suppliersCondition();
                    SelectedPrefectures = null;
                    SelectedClosingBillDate = null;
                    SelectedClosingPayDate = null;
                }

                // Totalw 0 also makes DialogClose refuse a commit until the next search.
                Totalw = default(int);
                //検索結果もクリア
                SupplierList = new List<m_suppliers>();
                this.IsEnabled_Commit = false;
            }
        }

        /// <summary>
        /// 締日・都道府県リスト用アイテムの取得時処理
        /// </summary>
        /// <param name="util"></param>
        /// <returns></returns>
        private async Task GetComboBoxSource(CommonUtility util)
        {
            //都道府県リスト取得を取得
            PrefecturesList = await util.GetMPrefectureListAsync(true);
            // Closing type 1 drops the Anytime entry but keeps any entry with an empty key. The
            // result is a deferred LINQ sequence, not a Dictionary, and it is evaluated again each
            // time a setter searches it. If the prefecture fetch above throws, neither closing
            // list is assigned.
            if (Condition.c_closing_type == 1)
            {
                //請求締日リスト(随時除外）
                CClosingDayList = ((Dictionary<string, string>)(EnumHelper.ToCollection<ClosingEnum.ClosingDate>(true))).Where(x => x.Key == "" || x.Key != PeldeRel.Enums.ClosingEnum.ClosingDate.Anytime.GetHashCode().ToString());
            }
            else
            {
                //請求締日リスト
                CClosingDayList = EnumHelper.ToCollection<ClosingEnum.ClosingDate>(true);
            }

            // Same choice for the pay list, driven by s_closing_type.
            if (Condition.s_closing_type == 1)
            {
                //支払締日リスト（随時除外）
                SClosingDayList = ((Dictionary<string, string>)(EnumHelper.ToCollection<ClosingEnum.ClosingDate>(true))).Where(x => x.Key == "" || x.Key != PeldeRel.Enums.ClosingEnum.ClosingDate.Anytime.GetHashCode().ToString());
            }
            else
            {
                //支払締日リスト
                SClosingDayList = EnumHelper.ToCollection<ClosingEnum.ClosingDate>(true);
            }
        }

        /// <summary>
        /// 指定した条件で検索を行う
        /// </summary>
        private void SearchList()
        {
            // Same validity test as the command's can-execute. On failure nothing is sent and
            // IsBusy is not touched.
            if (!isValidityControl())
            {
                return;
            }
            SupplierServices services = new SupplierServices();
            // 選んだ請求締日は、サービスが読む closing_date で送る
            _condition.closing_date = _condition.c_closing_date;

            // Both are replaced inside the tasks. The continuations read them only after the
            // request task has finished.
            ApiResultModel result = new ApiResultModel();
            ApiResultModel resultRetry = new ApiResultModel();

            Task t1 = Task.Run(async () => //非同期用
            {
                // IsBusy is set on the pool thread just before the request is sent.
                IsBusy = true;
                result = await services.GetSuppliersAllAsync(_condition,null);
            }
           );

            Task.WhenAll(t1).ContinueWith((Task resultTask) =>
            {
                // Commit goes off on every outcome, including failures that leave the old rows in
                // place.
                IsEnabled_Commit = false;
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        }));
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " 取引先マスタ検索処理失敗");
                    }
                    else
                    {
                        // Status 500 and above shows the generic search error followed by the
                        // server's message. Status 400 to 499 uses the E0070 text when the server
                        // sent no message.
                        if (result.StatusCode >= 500)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            }));
                        }
                        else if (result.StatusCode >= 400)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                            if(!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            }));
                        }
                        else
                        {
                            // Any status below 400 with a body counts as success. A null body
                            // shows nothing and only clears IsBusy.
                            if (result != null && result.ResponseBody != null)
                            {
                                // 数量上限超え検索を行うかどうか
                                if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                                {
                                    DialogResult ret = DialogResult.None;
                                    CurrentDispatcher.Invoke(new Action(() =>
                                    {
                                        ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() });
                                    }));

                                    // No keeps the first response's rows and reports Totalw as the
                                    // limit, 1000 in the example, overriding the 2500 that
                                    // SetSupplierList stored.
                                    if (ret == DialogResult.No)
                                    {
                                        SetSupplierList(result);
                                        Totalw = CommonUtility.GetSearchCountLimit();
                                    }
                                    else
                                    {
                                        // Answering Yes starts a second fetch. The IsBusy = false
                                        // at the end of the outer continuation is skipped, so
                                        // IsBusy stays set while this fetch is pending.
                                        Task t2 = Task.Run(async () => //非同期用
                                        {
                                            IsBusy = true;
                                            resultRetry = await services.GetSuppliersAllAsync(_condition, 0);//リトライ時は件数0で
                                        }
                                       );
                                        Task.WhenAll(t2).ContinueWith((Task resultTask2) =>
                                        {
                                            if (resultTask2.IsCompleted)
                                            {
                                                if (resultTask2.IsFaulted)
                                                {
                                                    CurrentDispatcher.Invoke(new Action(() =>
                                                    {
                                                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                                                    }));
                                                }
                                                else
                                                {
                                                    // A retry status of 400 or above shows only E0070,
                                                    // without the server's message.
                                                    if (resultRetry.StatusCode >= 400)
                                                    {
                                                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultRetry.StatusCode);
                                                        CurrentDispatcher.Invoke(new Action(() =>
                                                        {
                                                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                                                        }));
                                                    }
                                                    else
                                                    {
                                                        SetSupplierList(resultRetry);
                                                    }
                                                }
                                                IsBusy = false;
                                            }
                                        });
                                        return;

                                    }
                                }
                                else
                                {
                                    SetSupplierList(result);
                                    // A zero total still replaces the list first, clearing the old
                                    // rows, before the not-found message appears.
                                    if (result.TotalCount == 0)
                                    {
                                        CurrentDispatcher.Invoke(new Action(() =>
                                        {
                                            ShowMessage.ShowErrorMessages(MessageError.E0008);
                                        }));
                                    }
                                }
                            }
                        }
                    }

                    IsBusy = false;
                }
            }
           );
        }

        /// <summary>
        /// Turns a response body into SupplierList and Totalw. A literal "[]" body skips the JSON
        /// parser and gives an empty list with a count of 0. Any other body is deserialized and
        /// paired with the server's TotalCount.
        /// </summary>
        private void SetSupplierList(ApiResultModel result)
        {
            if ("[]".Equals(result.ResponseBody))
            {
                Totalw = default(int);
                SupplierList = new List<m_suppliers>();
            }
            else
            {
                SupplierList = JsonConvert.DeserializeObject<List<m_suppliers>>(result.ResponseBody);
                Totalw = result.TotalCount;
            }
        }




        #region 確定来たらパラメータセットしてclose

        /// <summary>
        /// ダイアログクローズ
        /// </summary>
        /// <param name="param"></param>
        public override void DialogClose(ReturnType param)
        {
            // Only Commit is checked. Any other ReturnType goes straight through to the base
            // close.
            if (param == ReturnType.Commit)
            {
                // Commit needs a picked row and a nonzero count. A row object without an id is
                // refused by the next check.
                if (_selectedSuppliers == null || Totalw == 0)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, new string[] { "対象" });
                    return;
                }
                else if (_selectedSuppliers.id == null)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0013);
                    return;
                }
                // The chosen supplier goes into ReturnModel, whose other values were set in the
                // constructor, before the base closes the dialog.
                ReturnModel.DataClass = _selectedSuppliers;
            }
            base.DialogClose(param);
        }

        #endregion
    }
}
