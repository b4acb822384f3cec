/*
 * Drives a project list screen. It builds a search condition, sends it to ProjectBaseServices on a
 * worker task, turns the JSON reply into DspList and offers commands that act on the rows whose
 * IsChecked is set. Initialize loads the saved settings and status check boxes, fills the status
 * combo source, then looks up saved conditions and runs the first search in the background.
 * LoadedCommand then copies login and system settings into visibility flags and aggregate titles,
 * and reacts to a return code another window left in PeldeRelWindow.CurrentProperties. Search,
 * delete and copy share the inherited IsBusy flag and raise CanExecuteChanged on the same four
 * commands. Report, open and copy actions take their targets from the checked rows, and the open
 * actions build window and view model types by reflection from window-name strings.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Microsoft.Win32;
using Newtonsoft.Json;
using NLog;
using RestSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 案件画面のバインディング画面
    /// </summary>
    public class C_3ViewModel : ViewModelBase
    {
        #region フィールド

        /// <summary> 画面登録用コンボボックスデータソース </summary>
        private object _statusDataSource;
        /// <summary> 選択オブジェクト </summary>
        private object _selectedStatus;

        #endregion フィールド

        #region コマンド

        /// <summary> "画面ロード完了イベント" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _loadedCommand;

        /// <summary> "検索" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _searchCommand;
        /// <summary> "削除" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _deleteCommand;
        /// <summary> "コピー新規" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _projectCopyCommand;
        /// <summary> "コピー同枝" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _sameProjectBranchNumberCopyCommand;

        /// <summary> "明細を開く" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _openBaseCommand;

        /// <summary> "閉じる" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _closeCommand;

        /// <summary> "集計列クリア①" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _eraseAggregate1Command;
        /// <summary> "集計列クリア②" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _eraseAggregate2Command;
        /// <summary> "集計列クリア③" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _eraseAggregate3Command;
        /// <summary> "集計列クリア④" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _eraseAggregate4Command;

        /// <summary> "状態選択変更処理" イベント用コマンド </summary>
        private ViewModelCommand _statusSelectionChanged;

        /// <summary> "案件見積一覧" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _reportList1Command;
        /// <summary> "案件見積原価一覧" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _reportList2Command;
        /// <summary> "案件受注一覧" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _reportList3Command;
        /// <summary> "案件受注原価一覧" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _reportList4Command;
        /// <summary> "案件売上一覧" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _reportList5Command;
        /// <summary> "案件売上原価一覧" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _reportList6Command;

        /// <summary> "見積書" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _report1Command;
        /// <summary> "受注請書" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _report2Command;
        /// <summary> "前受金請求書" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _report3Command;
        /// <summary> "納品書" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _report4Command;
        /// <summary> "請求書" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _report5Command;
        /// <summary> "発注書（案件）" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _report6Command;
        /// <summary> "集計レポート①" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _report7Command;
        /// <summary> "集計レポート②" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _report8Command;
        /// <summary> "集計レポート③" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _report9Command;
        /// <summary> "送付状" ボタンクリックイベント用コマンド </summary>
        private ViewModelCommand _report10Command;

        /// <summary> 集計レポート① </summary>
        private string _report7Name = null;
        /// <summary> 集計レポート② </summary>
        private string _report8Name = null;
        /// <summary> 集計レポート③ </summary>
        private string _report9Name = null;

        /// <summary>
        /// 案件画面のWindow名
        /// </summary>
        public override string WindowName
        {
            // Returns the constant "C_3". It is the same value LoadedCommand uses as the prefix of
            // its CurrentProperties key, and the one this class passes as the caller name when it
            // creates other view models and writes operation logs.
            get { return myWindowName; }
        }
        /// <summary>
        /// 検索区分
        /// </summary>
        protected override OtherMasterEnums.SearchType SearchType
        {
            // Overridden with a constant, so every instance reports Project whatever its condition
            // or login holds.
            get { return OtherMasterEnums.SearchType.Project; }
        }

        /// <summary> タブ移動先のWindow名 </summary>
        private const string myWindowName = "C_3";
        /// <summary> 基本情報Window名 </summary>
        private const string basesWindowName = "C_1";
        /// <summary> 更新用基本情報Window名 </summary>
        private const string referenceWindowName = "C_1_";
        /// <summary>明細情報Window名 </summary>
        private const string detailWindowName = "C_2";
        #endregion フィールド

        #region IO名称
        /// <summary> レポート名 コピー新規 </summary>
        private const string _copySelect1Name = "コピー(新規案件番号)";
        /// <summary> レポート名 コピー同番号 </summary>
        private const string _copySelect2Name = "コピー(同一案件枝番)";

        /// <summary> リスト名 案件見積一覧表 </summary>
        private const string _reportList1Name = "案件見積一覧表";
        /// <summary> リスト名 案件見積原価一覧表 </summary>
        private const string _reportList2Name = "案件見積原価一覧表";
        /// <summary> リスト名 案件受注一覧表 </summary>
        private const string _reportList3Name = "案件受注一覧表";
        /// <summary> リスト名 案件受注原価一覧表 </summary>
        private const string _reportList4Name = "案件受注原価一覧表";
        /// <summary> リスト名 案件売上一覧表 </summary>
        private const string _reportList5Name = "案件売上一覧表";
        /// <summary> リスト名 案件売上原価一覧表 </summary>
        private const string _reportList6Name = "案件売上原価一覧表";
        /// <summary> リスト名 見積書 </summary>
        private const string _report1Name = "見積書";
        /// <summary> リスト名 受注請書 </summary>
        private const string _report2Name = "受注請書";
        /// <summary> リスト名 前受金請求書 </summary>
        private const string _report3Name = "前受金請求書";
        /// <summary> リスト名 納品書 </summary>
        private const string _report4Name = "納品書";
        /// <summary> リスト名 請求書 </summary>
        private const string _report5Name = "請求書";
        /// <summary> リスト名 発注書（案件） </summary>
        private const string _report6Name = "発注書（案件）";
        /// <summary> リスト名 送付状 </summary>
        private const string _report10Name = "送付状";

        /// <summary> リスト名 集計  </summary>
        public string Report11Name
        {
            get
            {
                // Computed on every read from the display name of
                // ReportTypes.E_2ProjectReportCost. ReportClick(11) previews that same report
                // type, so the button caption and the report it opens always stay matched.
                return EnumDisplayName.GetName(ReportTypes.E_2ProjectReportCost);
            }
        }

        #endregion IO名称

        #region DependencyProperty

        /// <summary>
        /// Created once per instance with two fixed strings and exposed without a setter. The view
        /// therefore binds the same object for every clear request, and ClearClickAsync later reads
        /// DialogResult from the model it receives.
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// Has one slot per header aggregate column. LoadedCommand fills slot i-1 from
        /// slip_header_aggregate_name i, so slot 0 holds name1. The slots start as empty strings so
        /// bindings show blanks before the settings load.
        /// </summary>
        private string[] _slipHeaderAggregateTitle = new string[4] { "", "", "", "" };

        /// <summary>
        /// Holds the single search condition this screen shares. The view binds it, and the
        /// SelectedStatus setter, the EraseAggregate methods, SetSearchConditions and the
        /// branch-copy command all write into it. It is sent unchanged to
        /// GetProjectBasesConditionAsync, so whatever it holds at request time is what gets
        /// searched.
        /// </summary>
        private t_project_basesCondition _condition = new t_project_basesCondition();

        /// <summary>
        /// Holds the rows of the last search. Each row's IsChecked flag decides which commands can
        /// run and which ids the report, delete and copy actions use.
        /// </summary>
        private List<t_project_bases> _dspList = new List<t_project_bases>();

        /// <summary>
        /// Starts as true, and Initialize overwrites it with ControlAuthority.IsNewDataProject.
        /// IsEnabled_Copy also reads this flag, so turning it off disables the copy button as well.
        /// </summary>
        private bool _isEnabled_AddNew = true;
        //登録ボタン
        public bool IsEnabled_AddNew
        {
            get { return _isEnabled_AddNew; }

            set
            {
                // Returning early on an equal value means PropertyChanged is raised only on a real
                // change. Bound buttons are not refreshed for repeated assignments.
                if (_isEnabled_AddNew == value)
                    return;

                _isEnabled_AddNew = value;
                RaisePropertyChanged("IsEnabled_AddNew");
            }
        }

        private bool _isEnabled_Copy;
        //コピーボタン
        public bool IsEnabled_Copy
        {
            // The stored flag is ANDed with IsEnabled_AddNew. Example: one row checked sets the
            // field true, but a user without the new-data right still gets false. A change to
            // IsEnabled_AddNew alone raises no notification for this property.
            get { return _isEnabled_Copy && IsEnabled_AddNew; }

            set
            {
                if (_isEnabled_Copy == value)
                    return;

                _isEnabled_Copy = value;
                RaisePropertyChanged("IsEnabled_Copy");
            }
        }

        /// <summary>
        /// Set by LoadedCommand to true only when the system setting department_flag equals 1. Any
        /// other value, or missing login information, leaves it at its last value.
        /// </summary>
        private bool _isDepartmentVisible;
        /// <summary>
        /// 部署コード操作制御
        /// </summary>
        public bool IsDepartmentVisible
        {
            get
            {
                return _isDepartmentVisible;
            }

            set
            {
                if (_isDepartmentVisible != value)
                {
                    _isDepartmentVisible = value;
                    RaisePropertyChanged("IsDepartmentVisible");
                }
            }
        }

        private bool _isPropertyVisible;
        /// <summary>
        /// 物件コード操作制御
        /// </summary>
        public bool IsPropertyVisible
        {
            get
            {
                // The stored flag is ANDed with the option-setting display flag read through
                // IsPropertyVisibleList. Example: property_management_flag 1 with the display flag
                // off or null still yields false.
                return _isPropertyVisible && IsPropertyVisibleList;
            }

            set
            {
                if (_isPropertyVisible != value)
                {
                    _isPropertyVisible = value;
                    RaisePropertyChanged("IsPropertyVisible");
                }
            }
        }
        /// <summary>
        /// カテゴリ単位の見積書出力の操作の有効性
        /// </summary>
        public bool IsCategoryValidityControl
        {
            get
            {
                // Has no backing field and raises no change notification. Each read asks
                // ControlAuthority again, so a binding sees whatever value that call returns when
                // the view reads it.
                return ControlAuthority.IsBasicPlanOver();
            }
        }

        /// <summary>
        /// Mirrors Condition.estimating_status through ChangeStatusSelection, which runs when the
        /// screen loads and when the status selection command fires.
        /// </summary>
        private bool _isExpirationDateVisible;
        /// <summary>
        /// 有効期限操作制御
        /// </summary>
        public bool IsExpirationDateVisible
        {
            get
            {
                return _isExpirationDateVisible;
            }

            set
            {
                if (_isExpirationDateVisible != value)
                {
                    _isExpirationDateVisible = value;
                    RaisePropertyChanged("IsExpirationDateVisible");
                }
            }
        }

        /// <summary>
        /// 画面登録用コンボボックスデータソース
        /// </summary>
        public object StatusDataSource
        {
            // GetDateSource fills this from EnumHelper.ToCollection. The SelectedStatus setter
            // casts it to IDictionary<string,string> and LoadedCommand casts it to
            // Dictionary<string,string>, so any value placed here must be of that dictionary type.
            get
            {
                return _statusDataSource;
            }
            set
            {
                if (_statusDataSource != value)
                {
                    _statusDataSource = value;
                    RaisePropertyChanged("StatusDataSource");
                }
            }
        }

        /// <summary>
        /// 選択オブジェクト
        /// </summary>
        public object SelectedStatus
        {
            get { return _selectedStatus; }
            set
            {
                // The comparison is between two object references. A freshly boxed KeyValuePair
                // never matches the stored one, so a new pair with the same content still runs the
                // whole setter.
                if (_selectedStatus == value)
                {
                    return;
                }

                _selectedStatus = value;
                // The status is reset to 0 first, so a null selection, an empty key or a key that
                // is not a number leaves the condition with status 0.
                _condition.status = (byte)0;
                if (null != value)
                {
                    // The setter accepts two shapes. A KeyValuePair has its Key parsed as the
                    // status; example: Key "3" sets status 3. Any other value is matched by its
                    // ToString text against the dictionary values in the else branch.
                    if (typeof(KeyValuePair<string, string>) == value.GetType())
                    {
                        if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                        {
                            int number = 0;
                            if (int.TryParse(((KeyValuePair<string, string>)value).Key, out number))
                            {
                                _condition.status = (byte)number;
                            }
                        }
                    }
                    else
                    {
                        // Looks up the key whose display text equals value.ToString(). Example: a
                        // source holding key "2" with some text X and a value whose text is X sets
                        // status 2 and stores the pair ("2", X). If nothing matches,
                        // FirstOrDefault returns a pair with a null key, the "0" fallback sets
                        // status 0, and the stored selection becomes a pair of nulls.
                        var status = ((IDictionary<string, string>)StatusDataSource).Where(x => x.Value.Equals(value.ToString()));
                        if (status != null)
                        {
                            KeyValuePair<string, string> result = status.FirstOrDefault();
                            _condition.status = byte.Parse(string.IsNullOrEmpty(result.Key) ? "0" : result.Key);
                            _selectedStatus = new KeyValuePair<string, string>(result.Key, result.Value);
                        }
                    }
                }
                // The event is raised even when the incoming value was replaced by the matched
                // pair, so the combo box re-reads the value it should show.
                RaisePropertyChanged("SelectedStatus");
            }
        }

        /// <summary>
        /// 案件見出し集計タイトル
        /// </summary>
        public string[] SlipHeaderAggregateTitle
        {
            get { return _slipHeaderAggregateTitle; }
            set
            {
                // The check compares array references only. LoadedCommand writes into the elements
                // of the same array, so it raises the notification itself instead of relying on
                // this setter.
                if (_slipHeaderAggregateTitle == value)
                {
                    return;
                }

                _slipHeaderAggregateTitle = value;
                RaisePropertyChanged("SlipHeaderAggregateTitle");
            }
        }

        /// <summary>
        /// 一覧データ
        /// </summary>
        public List<t_project_bases> DspList
        {
            get
            {
                return _dspList;
            }
            set
            {
                // The check compares list references. Assigning the same list instance raises
                // nothing, so callers that need the grid to refresh must assign a new list.
                if (_dspList == value)
                    return;

                _dspList = value;
                RaisePropertyChanged("DspList");
            }
        }

        /// <summary>
        /// 検索条件
        /// </summary>
        public t_project_basesCondition Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                // Replacing the condition swaps the object that every later search, save and erase
                // works on. Fields written into the old object are not carried over.
                if (_condition == value)
                    return;

                _condition = value;
                RaisePropertyChanged("Condition");
            }
        }

        private bool _searchExpanded_IsChecked;
        /// <summary>
        /// 検索ペインが開いているかどうか
        /// </summary>
        public bool SearchExpanded_IsChecked
        {
            get { return _searchExpanded_IsChecked; }
            set
            {
                // There is no equality check, so every assignment writes to SettingManager and
                // saves it. That includes the assignment LoadContent makes while loading.
                _searchExpanded_IsChecked = value;
                Save_SearchExpand();

                RaisePropertyChanged("SearchExpanded_IsChecked");
            }
        }

        /// <summary>
        /// コピー新規
        /// </summary>
        public string CopySelect1Name
        {
            get
            {
                return _copySelect1Name;
            }
        }

        /// <summary>
        /// コピー同系
        /// </summary>
        public string CopySelect2Name
        {
            get
            {
                return _copySelect2Name;
            }
        }


        /// <summary>
        /// パラメータリスト1
        /// </summary>
        public string ReportList1Name
        {
            // The numbered ReportListNName captions match the mode that ReportListNCommand passes
            // to ReportListClick, so list 1 through list 6 line up with switch cases 1 through 6.
            get
            {
                return _reportList1Name;
            }
        }
        /// <summary>
        /// パラメータリスト2
        /// </summary>
        public string ReportList2Name
        {
            get
            {
                return _reportList2Name;
            }
        }
        /// <summary>
        /// パラメータリスト3
        /// </summary>
        public string ReportList3Name
        {
            get
            {
                return _reportList3Name;
            }
        }
        /// <summary>
        /// パラメータリスト4
        /// </summary>
        public string ReportList4Name
        {
            get
            {
                return _reportList4Name;
            }
        }
        /// <summary>
        /// パラメータリスト5
        /// </summary>
        public string ReportList5Name
        {
            get
            {
                return _reportList5Name;
            }
        }
        /// <summary>
        /// パラメータリスト6
        /// </summary>
        public string ReportList6Name
        {
            get
            {
                return _reportList6Name;
            }
        }

        /// <summary>
        /// レポート名1
        /// </summary>
        public string Report1Name
        {
            // ReportNName for 1 to 6 and 10 are fixed captions matching ReportClick modes of the
            // same number. The captions for 7 to 9 come from login settings, and the caption for
            // 11 comes from Report11Name.
            get
            {
                return _report1Name;
            }
        }

        /// <summary>
        /// レポート名2
        /// </summary>
        public string Report2Name
        {
            get
            {
                return _report2Name;
            }
        }

        /// <summary>
        /// レポート名3
        /// </summary>
        public string Report3Name
        {
            get
            {
                return _report3Name;
            }
        }

        /// <summary>
        /// レポート名4
        /// </summary>
        public string Report4Name
        {
            get
            {
                return _report4Name;
            }
        }
        /// <summary>
        /// レポート名5
        /// </summary>
        public string Report5Name
        {
            get
            {
                return _report5Name;
            }
        }

        /// <summary>
        /// レポート名6
        /// </summary>
        public string Report6Name
        {
            get
            {
                return _report6Name;
            }
        }
        /// <summary>
        /// レポート名7
        /// </summary>
        public string Report7Name
        {
            get
            {
                // Returns the value Initialize captured from cost_tab_name1. It is null before
                // Initialize runs or when login information or its system setting is missing. No
                // change notification is raised when Initialize sets it.
                return _report7Name;
            }
        }

        /// <summary>
        /// レポート名8
        /// </summary>
        public string Report8Name
        {
            get
            {
                return _report8Name;
            }
        }
        /// <summary>
        /// レポート名9
        /// </summary>
        public string Report9Name
        {
            get
            {
                return _report9Name;
            }
        }
        /// <summary>
        /// レポート名10
        /// </summary>
        public string Report10Name
        {
            get
            {
                return _report10Name;
            }
        }

        #endregion DependencyProperty

        #region 初期化

        /// <summary>
        /// Does not capture CurrentDispatcher or call Initialize. An instance built this way keeps
        /// an empty list, null report names and default flags until Initialize runs.
        /// </summary>
        public C_3ViewModel()
        {
        }

        /// <summary>
        /// 検索条件を指定して画面を初期化する
        /// </summary>
        public C_3ViewModel(t_project_basesCondition condition)
        {
            // Captures the dispatcher of the constructing thread. Later continuations run on pool
            // threads and route their message boxes through it, so the instance should be
            // constructed on the UI thread.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // The condition is assigned before Initialize because LoadContent and the status
            // defaulting both read it.
            Condition = condition;
            Initialize();
        }

        /// <summary>
        /// 検索条件を差し替えて再初期化する
        /// </summary>
        public void ReInitialize(t_project_basesCondition condition)
        {
            // Swaps in the new condition and repeats the whole startup, including the settings
            // reload and the background search. The dispatcher captured at construction is kept.
            Condition = condition;
            Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Initialize()
        {
            try
            {
                // Started on a worker thread and never awaited, so the rest of initialization
                // continues at once.
                Task.Run(() =>
                {
                    AfterOpenReadOnlyCheck("削除");
                });

                // The cast assumes the "LoginInfo" entry holds an m_login_users or null. The
                // null-conditional chain then gives null tab names when the login or its system
                // setting is absent.
                var loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                _report7Name = loginInfo?.m_system_setting?.cost_tab_name1;
                _report8Name = loginInfo?.m_system_setting?.cost_tab_name2;
                _report9Name = loginInfo?.m_system_setting?.cost_tab_name3;

                IsEnabled_AddNew = ControlAuthority.IsNewDataProject;
                _selectedSearchConditions = new t_search_conditions();
                _searchConditions = new List<t_search_conditions>();

                // Runs before the defaulting below. Saved status flags fill an empty selection
                // first, and only if those are all false as well do the three default statuses get
                // set. Example: saved settings with only discard checked give discard only.
                // Nothing saved gives estimating, ordersReceived and ceeds.
                LoadContent();

                // 状態が一つも選択されていない場合は既定の状態を選択する
                if (Condition.ProjectAllStatusFalse())
                {
                    Condition.estimating_status = true;
                    Condition.ordersReceived_status = true;
                    Condition.ceeds_status = true;
                }
                // The lock flag is taken from the user configuration on every initialization. Any
                // value passed in with the condition is overwritten.
                Condition.s_lock_flag = SettingManager.Config.UserInfo.project_locked_flg;

                // Gives openParam an object before any open command runs. OpenElectronic only
                // changes the windowName of the existing object, so it relies on this instance
                // being there.
                openParam = new OpenWindowParameter
                {
                    id = null,
                    windowName = basesWindowName
                };

                // Set before the status source is filled and the search starts. During the first
                // load, commands that check IsBusy return early and LoadedCommand skips its status
                // restore.
                IsBusy = true;
                // Runs on the calling thread before the background search, so StatusDataSource is
                // already in place when the view binds and when LoadedCommand casts it.
                GetDateSource();

                // Saved conditions are loaded first, then the list search starts.
                // SearchProjectList starts its own task and returns at once, so this outer task
                // can finish before the search results arrive.
                Task task = Task.Run(() =>
                {
                    SearchCondition();
                    SearchProjectList();
                });
                // WhenAll over a single task completes whether that task succeeds or faults, so
                // this continuation clears IsBusy in either case.
                Task.WhenAll(task).ContinueWith((taskResult) =>
                {
                    IsBusy = false;
                });
            }
            catch (Exception ex)
            {
                // Catches only exceptions thrown while setting up. Failures inside the started
                // tasks do not reach this handler.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        /// <summary>
        /// 保存済み設定の読込
        /// </summary>
        private void LoadContent()
        {
            // Reloads the settings from storage before reading them, so the latest saved values
            // are used.
            SettingManager.Load();
            // Assigning through the property saves the settings again immediately.
            SearchExpanded_IsChecked = SettingManager.Config.SearchExpand.SearchExpanded_IsChecked;

            // Saved status flags are used only when the incoming condition has no status selected.
            // Otherwise the incoming selection is kept and saved as the new default.
            if (Condition.ProjectAllStatusFalse())
            {
                Condition.estimating_status = SettingManager.Config.ProjectStatusChecked.Estimating_IsChecked;
                Condition.discard_status = SettingManager.Config.ProjectStatusChecked.Discard_IsChecked;
                Condition.ordersReceived_status = SettingManager.Config.ProjectStatusChecked.OrdersReceived_IsChecked;
                Condition.stOrder_status = SettingManager.Config.ProjectStatusChecked.StOrder_IsChecked;
                Condition.ceeds_status = SettingManager.Config.ProjectStatusChecked.Ceeds_IsChecked;
                Condition.billingClosed_status = SettingManager.Config.ProjectStatusChecked.BillingClosed_IsChecked;
                return;
            }

            Save_ProjectSearchStatus();
        }

        /// <summary>
        /// 保存する検索条件の作成
        /// </summary>
        protected override t_search_conditions SearchConditionSaveData()
        {
            // Each condition field goes into a fixed valueN slot, and SetSearchConditions reads
            // the same slot numbers back. Adding a field means changing both methods together.
            // Dates are written as yyyy/MM/dd, nullable ids become null instead of text, and
            // booleans become "True" or "False", which bool.TryParse accepts on the way back.
            const string dateFormat = "yyyy/MM/dd";

            return new t_search_conditions()
            {
                search_type = 1,
                search_name = ConditionName,
                value1 = _condition.project_code,
                value2 = _condition.project_name,
                value3 = _condition.m_property_id?.ToString(),
                value4 = _condition.property_code,
                value5 = _condition.property_name,
                value6 = _condition.project_manage_code,
                value7 = _condition.m_supplier_id?.ToString(),
                value8 = _condition.supplier_code,
                value9 = _condition.supplier_name,
                value10 = _condition.m_own_company_staff_id?.ToString(),
                value11 = _condition.own_staff_cd,
                value12 = _condition.own_staff_name,
                value13 = _condition.status?.ToString(),
                value14 = _condition.status_date_from?.ToString(dateFormat),
                value15 = _condition.status_date_to?.ToString(dateFormat),
                value16 = _condition.m_product_id?.ToString(),
                value17 = _condition.product_cd,
                value18 = _condition.product_name,
                value19 = _condition.m_department_id?.ToString(),
                value20 = _condition.department_cd,
                value21 = _condition.department_name,
                value22 = _condition.product_cd_Like,
                value23 = _condition.product_name_Like,
                value24 = _condition.expiration_date_from?.ToString(dateFormat),
                value25 = _condition.expiration_date_to?.ToString(dateFormat),
                value26 = _condition.plan_construction_period_from?.ToString(dateFormat),
                value27 = _condition.plan_construction_period_to?.ToString(dateFormat),
                value28 = _condition.delivery_date_from?.ToString(dateFormat),
                value29 = _condition.delivery_date_to?.ToString(dateFormat),
                value30 = _condition.billing_expected_date_from?.ToString(dateFormat),
                value31 = _condition.billing_expected_date_to?.ToString(dateFormat),
                value32 = _condition.aggregate_type_1?.ToString(),
                value33 = _condition.aggregate_type_name_1,
                value34 = _condition.aggregate_type_2?.ToString(),
                value35 = _condition.aggregate_type_name_2,
                value36 = _condition.aggregate_type_3?.ToString(),
                value37 = _condition.aggregate_type_name_3,
                value38 = _condition.aggregate_type_4?.ToString(),
                value39 = _condition.aggregate_type_name_4,
                value40 = _condition.standard_Like,
                value41 = _condition.not_invoice.ToString(),
                value42 = _condition.estimating_status.ToString(),
                value43 = _condition.discard_status.ToString(),
                value44 = _condition.ordersReceived_status.ToString(),
                value45 = _condition.stOrder_status.ToString(),
                value46 = _condition.ceeds_status.ToString(),
                value47 = _condition.billingClosed_status.ToString()
            };
        }

        /// <summary>
        /// 保存済み検索条件の反映
        /// </summary>
        protected override void SetSearchConditions(t_search_conditions value)
        {
            // A null entry or one without a name is ignored, and the current condition stays as it
            // is.
            if (value == null || string.IsNullOrEmpty(value.search_name))
            {
                return;
            }

            // Null text maps to null ids and dates and to aggregate type 0. int.Parse and
            // DateTime.Parse throw on text they cannot read, and because fields are written one by
            // one, the fields assigned before the throw keep their new values.
            int? ToId(string text) => text != null ? int.Parse(text) : (int?)null;
            int ToAggregateType(string text) => text != null ? int.Parse(text) : 0;
            DateTime? ToDate(string text) => text != null ? DateTime.Parse(text) : (DateTime?)null;
            // TryParse leaves the out value false when it fails, so null or unreadable text
            // becomes false.
            bool ToFlag(string text)
            {
                bool flag;
                bool.TryParse(text, out flag);
                return flag;
            }

            // Null strings become empty strings, so the condition sent to the service never
            // carries null text for these fields.
            _condition.project_code = value.value1 ?? string.Empty;
            _condition.project_name = value.value2 ?? string.Empty;
            _condition.m_property_id = ToId(value.value3);
            _condition.property_code = value.value4 ?? string.Empty;
            _condition.property_name = value.value5 ?? string.Empty;
            _condition.project_manage_code = value.value6 ?? string.Empty;
            _condition.m_supplier_id = ToId(value.value7);
            _condition.supplier_code = value.value8 ?? string.Empty;
            _condition.supplier_name = value.value9 ?? string.Empty;
            _condition.m_own_company_staff_id = ToId(value.value10);
            _condition.own_staff_cd = value.value11 ?? string.Empty;
            _condition.own_staff_name = value.value12 ?? string.Empty;

            // 状態は個別の選択フラグに置き換える
            _condition.status = (byte)0;
            // A single saved status is turned back into the check-box flags. Example: "2" checks
            // discard only, and "5" checks both ceeds and billingClosed. Values outside "1" to "5"
            // leave the flags unchanged here.
            switch (value.value13)
            {
                case "1":
                    SetStatusFlags(true, false, false, false, false, false);
                    break;
                case "2":
                    SetStatusFlags(false, true, false, false, false, false);
                    break;
                case "3":
                    SetStatusFlags(false, false, true, false, false, false);
                    break;
                case "4":
                    SetStatusFlags(false, false, false, true, false, false);
                    break;
                case "5":
                    SetStatusFlags(false, false, false, false, true, true);
                    break;
            }

            _condition.status_date_from = ToDate(value.value14);
            _condition.status_date_to = ToDate(value.value15);
            _condition.m_product_id = ToId(value.value16);
            _condition.product_cd = value.value17 ?? string.Empty;
            _condition.product_name = value.value18 ?? string.Empty;
            _condition.m_department_id = ToId(value.value19);
            _condition.department_cd = value.value20 ?? string.Empty;
            _condition.department_name = value.value21 ?? string.Empty;
            _condition.product_cd_Like = value.value22 ?? string.Empty;
            _condition.product_name_Like = value.value23 ?? string.Empty;
            _condition.expiration_date_from = ToDate(value.value24);
            _condition.expiration_date_to = ToDate(value.value25);
            _condition.plan_construction_period_from = ToDate(value.value26);
            _condition.plan_construction_period_to = ToDate(value.value27);
            _condition.delivery_date_from = ToDate(value.value28);
            _condition.delivery_date_to = ToDate(value.value29);
            _condition.billing_expected_date_from = ToDate(value.value30);
            _condition.billing_expected_date_to = ToDate(value.value31);
            _condition.aggregate_type_1 = ToAggregateType(value.value32);
            _condition.aggregate_type_name_1 = value.value33 ?? string.Empty;
            _condition.aggregate_type_2 = ToAggregateType(value.value34);
            _condition.aggregate_type_name_2 = value.value35 ?? string.Empty;
            _condition.aggregate_type_3 = ToAggregateType(value.value36);
            _condition.aggregate_type_name_3 = value.value37 ?? string.Empty;
            _condition.aggregate_type_4 = ToAggregateType(value.value38);
            _condition.aggregate_type_name_4 = value.value39 ?? string.Empty;
            _condition.standard_Like = value.value40 ?? string.Empty;
            _condition.not_invoice = ToFlag(value.value41);

            // The individual flags from value42 to value47 are restored only when no single status
            // was saved. Example: value13 "0" with value42 "True" and the rest "False" checks
            // estimating only.
            if (value.value13 == null || value.value13 == "0")
            {
                _condition.estimating_status = ToFlag(value.value42);
                _condition.discard_status = ToFlag(value.value43);
                _condition.ordersReceived_status = ToFlag(value.value44);
                _condition.stOrder_status = ToFlag(value.value45);
                _condition.ceeds_status = ToFlag(value.value46);
                _condition.billingClosed_status = ToFlag(value.value47);
            }
        }

        /// <summary>
        /// 状態選択フラグの一括設定
        /// </summary>
        private void SetStatusFlags(bool estimating, bool discard, bool ordersReceived, bool stOrder, bool ceeds, bool billingClosed)
        {
            // Writes all six flags directly into _condition. Every call replaces the whole
            // selection rather than adding to it.
            _condition.estimating_status = estimating;
            _condition.discard_status = discard;
            _condition.ordersReceived_status = ordersReceived;
            _condition.stOrder_status = stOrder;
            _condition.ceeds_status = ceeds;
            _condition.billingClosed_status = billingClosed;
        }

        #endregion 初期化

        /// <summary>
        /// IOコマンド1
        /// </summary>
        public ViewModelCommand ReportList1Command
        {
            get
            {
                // Created on first access and cached, so the view binds one command instance per
                // report list. The number passed here is the switch case in ReportListClick. The
                // other list commands follow the same pattern with 2 to 6.
                return _reportList1Command ?? (_reportList1Command = new ViewModelCommand(() =>
                {
                    ReportListClick(1);
                }));
            }
        }
        /// <summary>
        /// IOコマンド2
        /// </summary>
        public ViewModelCommand ReportList2Command
        {
            get
            {
                return _reportList2Command ?? (_reportList2Command = new ViewModelCommand(() =>
                {
                    ReportListClick(2);
                }));
            }
        }
        /// <summary>
        /// IOコマンド3
        /// </summary>
        public ViewModelCommand ReportList3Command
        {
            get
            {
                return _reportList3Command ?? (_reportList3Command = new ViewModelCommand(() =>
                {
                    ReportListClick(3);
                }));
            }
        }
        /// <summary>
        /// IOコマンド4
        /// </summary>
        public ViewModelCommand ReportList4Command
        {
            get
            {
                return _reportList4Command ?? (_reportList4Command = new ViewModelCommand(() =>
                {
                    ReportListClick(4);
                }));
            }
        }
        /// <summary>
        /// IOコマンド5
        /// </summary>
        public ViewModelCommand ReportList5Command
        {
            get
            {
                return _reportList5Command ?? (_reportList5Command = new ViewModelCommand(() =>
                {
                    ReportListClick(5);
                }));
            }
        }
        /// <summary>
        /// IOコマンド6
        /// </summary>
        public ViewModelCommand ReportList6Command
        {
            get
            {
                return _reportList6Command ?? (_reportList6Command = new ViewModelCommand(() =>
                {
                    ReportListClick(6);
                }));
            }
        }

        /// <summary>
        /// レポートコマンド1
        /// </summary>
        public ViewModelCommand Report1Command
        {
            get
            {
                // Created once and cached. The number is the ReportClick mode, and modes 1 to 11
                // each map to one ReportTypes value there.
                return _report1Command ?? (_report1Command = new ViewModelCommand(() =>
                {
                    ReportClick(1);
                }));
            }
        }
        /// <summary>
        /// レポートコマンド2
        /// </summary>
        public ViewModelCommand Report2Command
        {
            get
            {
                return _report2Command ?? (_report2Command = new ViewModelCommand(() =>
                {
                    ReportClick(2);
                }));
            }
        }
        /// <summary>
        /// レポートコマンド3
        /// </summary>
        public ViewModelCommand Report3Command
        {
            get
            {
                return _report3Command ?? (_report3Command = new ViewModelCommand(() =>
                {
                    ReportClick(3);
                }));
            }
        }
        /// <summary>
        /// レポートコマンド4
        /// </summary>
        public ViewModelCommand Report4Command
        {
            get
            {
                return _report4Command ?? (_report4Command = new ViewModelCommand(() =>
                {
                    ReportClick(4);
                }));
            }
        }
        /// <summary>
        /// レポートコマンド5
        /// </summary>
        public ViewModelCommand Report5Command
        {
            get
            {
                return _report5Command ?? (_report5Command = new ViewModelCommand(() =>
                {
                    ReportClick(5);
                }));
            }
        }
        /// <summary>
        /// レポートコマンド6
        /// </summary>
        public ViewModelCommand Report6Command
        {
            get
            {
                return _report6Command ?? (_report6Command = new ViewModelCommand(() =>
                {
                    ReportClick(6);
                }));
            }
        }
        /// <summary>
        /// レポートコマンド7
        /// </summary>
        public ViewModelCommand Report7Command
        {
            get
            {
                return _report7Command ?? (_report7Command = new ViewModelCommand(() =>
                {
                    ReportClick(7);
                }));
            }
        }
        /// <summary>
        /// レポートコマンド8
        /// </summary>
        public ViewModelCommand Report8Command
        {
            get
            {
                return _report8Command ?? (_report8Command = new ViewModelCommand(() =>
                {
                    ReportClick(8);
                }));
            }
        }
        /// <summary>
        /// レポートコマンド9
        /// </summary>
        public ViewModelCommand Report9Command
        {
            get
            {
                return _report9Command ?? (_report9Command = new ViewModelCommand(() =>
                {
                    ReportClick(9);
                }));
            }
        }
        /// <summary>
        /// レポートコマンド11
        /// </summary>
        public ViewModelCommand Report11Command
        {
            get
            {
                // Mode 11 previews ReportTypes.E_2ProjectReportCost, the same type whose display
                // name Report11Name shows.
                return _report11Command ?? (_report11Command = new ViewModelCommand(() =>
                {
                    ReportClick(11);
                }));
            }
        }
        private ViewModelCommand _report11Command;
        /// <summary>
        /// レポートコマンド10送付状
        /// </summary>
        public ViewModelCommand Report10Command
        {
            get
            {
                return _report10Command ?? (_report10Command = new ViewModelCommand(() =>
                {
                    ReportClick(10);
                }));
            }
        }

        /// <summary>
        /// Each case creates a new list view model, sets its filter to (id, project_code) tuples of
        /// the checked rows in list order, and opens it as a tab under a fixed key. No selection
        /// check is made, so with nothing checked the filter is an empty list.
        /// </summary>
        public void ReportListClick(int mode)
        {
            List<string> errList = new List<string>();
            switch (mode)
            {
                case 1: //案件見積一覧表
                    OUT_A_4WindowViewModel out_a_4 = new OUT_A_4WindowViewModel();
                    // The filter property has different names on the targets: Filter for the first
                    // two, FilteredItems for the next two, FilteredList for the last two. Each
                    // assignment must match its target's condition type.
                    out_a_4.Condition.Filter = DspList
                            .Where(w => w.IsChecked)
                            .Select(s => (s.id, s.project_code))
                            .ToList();
                    OpenTabWithViewModel("OUT_A_4", out_a_4);
                    break;
                case 2: //案件見積原価一覧表
                    OUT_A_5WindowViewModel out_a_5 = new OUT_A_5WindowViewModel();
                    out_a_5.Condition.Filter = DspList
                           .Where(w => w.IsChecked)
                           .Select(s => (s.id, s.project_code))
                           .ToList();
                    OpenTabWithViewModel("OUT_A_5", out_a_5);
                    break;
                case 3: //案件受注一覧表
                    OUT_B_2ViewModel out_b_2 = new OUT_B_2ViewModel();
                    out_b_2.Condition.FilteredItems = DspList
                            .Where(w => w.IsChecked)
                            .Select(s => (s.id, s.project_code))
                            .ToList();
                    OpenTabWithViewModel("OUT_B_2", out_b_2);
                    break;
                case 4: //案件受注原価一覧表
                    OUT_B_3ViewModel out_b_3 = new OUT_B_3ViewModel();
                    out_b_3.Condition.FilteredItems = DspList
                            .Where(w => w.IsChecked)
                            .Select(s => (s.id, s.project_code))
                            .ToList();
                    OpenTabWithViewModel("OUT_B_3", out_b_3);
                    break;
                case 5: //案件売上一覧表
                    OUT_C_8WindowViewModel out_c_8 = new OUT_C_8WindowViewModel();
                    out_c_8.Condition.FilteredList = DspList
                            .Where(w => w.IsChecked)
                            .Select(s => (s.id, s.project_code))
                            .ToList();
                    OpenTabWithViewModel("OUT_C_8", out_c_8);
                    break;
                case 6: //案件売上原価一覧表
                    OUT_C_9WindowViewModel out_c_9 = new OUT_C_9WindowViewModel();
                    out_c_9.Condition.FilteredList = DspList
                            .Where(w => w.IsChecked)
                            .Select(s => (s.id, s.project_code))
                            .ToList();
                    OpenTabWithViewModel("OUT_C_9", out_c_9);
                    break;
                // Reached only by a mode outside 1 to 6. The list commands always pass a number in
                // that range.
                default:
                    errList.Add("error");
                    ShowMessage.ShowMessages(errList, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
            }
        }
        /// <summary>
        /// Each report mode follows the same sequence. It collects the checked ids, builds a
        /// preview view model for the report type of that mode, raises a "PreviewCommand"
        /// transition, and opens a further tab when the preview returns code 5.
        /// </summary>
        public void ReportClick(int mode)
        {
            // プレビュー表示処理
            List<int> ids = DspList
                .Where(w => w.IsChecked)
                .Select(s => s.id.Value).ToList();

            // With nothing checked, E0013 is shown and the method stops. This guard also keeps
            // First() below from throwing on an empty sequence.
            if (!ids.Any())
            {
                ShowMessage.ShowErrorMessages(MessageError.E0013);
                return;
            }
            Z_6_1ViewModel z_6 = null;
            // Takes the project name of the first checked row in list order. It is passed to the
            // preview only when exactly one row is checked.
            string fileName = DspList
                .Where(w => w.IsChecked)
                .Select(s => s.project_name).First();
            List<string> errList = new List<string>();
            switch (mode)
            {
                case 1:
                    // One checked row uses the constructor that takes a file name. Example: rows A
                    // and B checked give two ids, and the overload without a file name is used, so
                    // A's name is not passed.
                    if(ids.Count == 1)
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.A_1ProjectSlipEstimateReport, fileName, ids);
                    }
                    else
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.A_1ProjectSlipEstimateReport, ids);
                    }
                    // The transition message carries the preview view model to the view under the
                    // key "PreviewCommand". ReturnModel.ReturnCode is read as soon as Raise
                    // returns.
                    Messenger.Raise(new TransitionMessage(z_6, "PreviewCommand"));
                    // Only return code 5 opens the Z_6_2 tab, whose view model is built from the
                    // same preview view model. Any other code ends the case with no further
                    // action.
                    if (z_6.ReturnModel.ReturnCode == 5)
                    {
                        var z_6_2 = new Z_6_2Window
                        {
                            DataContext = new Z_6_2ViewModel(z_6)
                        };
                        OpenTabWithParam("Z_6_2", z_6_2);
                    }
                    break;
                // Modes 2 to 11 repeat the mode 1 sequence and differ only in the ReportTypes
                // value. The mode number matches ReportNCommand.
                case 2:
                    if (ids.Count == 1)
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.B_1OrderAcknowledgmentReport, fileName, ids);
                    }
                    else
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.B_1OrderAcknowledgmentReport, ids);
                    }
                    Messenger.Raise(new TransitionMessage(z_6, "PreviewCommand"));
                    if (z_6.ReturnModel.ReturnCode == 5)
                    {
                        var z_6_2 = new Z_6_2Window
                        {
                            DataContext = new Z_6_2ViewModel(z_6)
                        };
                        OpenTabWithParam("Z_6_2", z_6_2);
                    }
                    break;
                case 3:
                    if (ids.Count == 1)
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.C_1ProjectSlipSaleReport, fileName, ids);
                    }
                    else
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.C_1ProjectSlipSaleReport, ids);
                    }
                    Messenger.Raise(new TransitionMessage(z_6, "PreviewCommand"));
                    if (z_6.ReturnModel.ReturnCode == 5)
                    {
                        var z_6_2 = new Z_6_2Window
                        {
                            DataContext = new Z_6_2ViewModel(z_6)
                        };
                        OpenTabWithParam("Z_6_2", z_6_2);
                    }
                    break;
                case 4:
                    if (ids.Count == 1)
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.C_2ProjectSlipSaleReport, fileName, ids);
                    }
                    else
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.C_2ProjectSlipSaleReport, ids);
                    }
                    Messenger.Raise(new TransitionMessage(z_6, "PreviewCommand"));
                    if (z_6.ReturnModel.ReturnCode == 5)
                    {
                        var z_6_2 = new Z_6_2Window
                        {
                            DataContext = new Z_6_2ViewModel(z_6)
                        };
                        OpenTabWithParam("Z_6_2", z_6_2);
                    }
                    break;
                case 5:
                    if (ids.Count == 1)
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.C_3ProjectSlipSaleReport, fileName, ids);
                    }
                    else
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.C_3ProjectSlipSaleReport, ids);
                    }
                    Messenger.Raise(new TransitionMessage(z_6, "PreviewCommand"));
                    if (z_6.ReturnModel.ReturnCode == 5)
                    {
                        var z_6_2 = new Z_6_2Window
                        {
                            DataContext = new Z_6_2ViewModel(z_6)
                        };
                        OpenTabWithParam("Z_6_2", z_6_2);
                    }
                    break;
                case 6:
                    if (ids.Count == 1)
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.D_1PurchaseOrderReport, fileName, ids);
                    }
                    else
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.D_1PurchaseOrderReport, ids);
                    }
                    Messenger.Raise(new TransitionMessage(z_6, "PreviewCommand"));
                    if (z_6.ReturnModel.ReturnCode == 5)
                    {
                        var z_6_2 = new Z_6_2Window
                        {
                            DataContext = new Z_6_2ViewModel(z_6)
                        };
                        OpenTabWithParam("Z_6_2", z_6_2);
                    }
                    break;
                // Modes 7, 8 and 9 belong to the buttons whose captions come from cost_tab_name1
                // to cost_tab_name3. The captions are read at initialization, and the report types
                // here are fixed.
                case 7:
                    if (ids.Count == 1)
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.D_2MaterialCostReport, fileName, ids);
                    }
                    else
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.D_2MaterialCostReport, ids);
                    }
                    Messenger.Raise(new TransitionMessage(z_6, "PreviewCommand"));
                    if (z_6.ReturnModel.ReturnCode == 5)
                    {
                        var z_6_2 = new Z_6_2Window
                        {
                            DataContext = new Z_6_2ViewModel(z_6)
                        };
                        OpenTabWithParam("Z_6_2", z_6_2);
                    }
                    break;
                case 8:
                    if (ids.Count == 1)
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.D_3WorkingCostReport, fileName, ids);
                    }
                    else
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.D_3WorkingCostReport, ids);
                    }
                    Messenger.Raise(new TransitionMessage(z_6, "PreviewCommand"));
                    if (z_6.ReturnModel.ReturnCode == 5)
                    {
                        var z_6_2 = new Z_6_2Window
                        {
                            DataContext = new Z_6_2ViewModel(z_6)
                        };
                        OpenTabWithParam("Z_6_2", z_6_2);
                    }
                    break;
                case 9:
                    if (ids.Count == 1)
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.D_4OtherExpensesReport, fileName, ids);
                    }
                    else
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.D_4OtherExpensesReport, ids);
                    }
                    Messenger.Raise(new TransitionMessage(z_6, "PreviewCommand"));
                    if (z_6.ReturnModel.ReturnCode == 5)
                    {
                        var z_6_2 = new Z_6_2Window
                        {
                            DataContext = new Z_6_2ViewModel(z_6)
                        };
                        OpenTabWithParam("Z_6_2", z_6_2);
                    }
                    break;
                case 10:
                    if (ids.Count == 1)
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.E_1SubmissionLetterReport, fileName, ids);
                    }
                    else
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.E_1SubmissionLetterReport, ids);
                    }
                    Messenger.Raise(new TransitionMessage(z_6, "PreviewCommand"));
                    if (z_6.ReturnModel.ReturnCode == 5)
                    {
                        var z_6_2 = new Z_6_2Window
                        {
                            DataContext = new Z_6_2ViewModel(z_6)
                        };
                        OpenTabWithParam("Z_6_2", z_6_2);
                    }
                    break;
                // Mode 11 is reached only through Report11Command. Mode 10 comes from
                // Report10Command, which is declared after it.
                case 11:
                    if (ids.Count == 1)
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.E_2ProjectReportCost, fileName, ids);
                    }
                    else
                    {
                        z_6 = new Z_6_1ViewModel(ReportTypes.E_2ProjectReportCost, ids);
                    }
                    Messenger.Raise(new TransitionMessage(z_6, "PreviewCommand"));
                    if (z_6.ReturnModel.ReturnCode == 5)
                    {
                        var z_6_2 = new Z_6_2Window
                        {
                            DataContext = new Z_6_2ViewModel(z_6)
                        };
                        OpenTabWithParam("Z_6_2", z_6_2);
                    }
                    break;
                default:
                    errList.Add("error");
                    ShowMessage.ShowMessages(errList, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
            }
        }
        #region 表示制御プロパティ

        /// <summary>
        /// 案件名称の表示制御
        /// </summary>
        public bool IsProjectNameVisible
        {
            get
            {
                // Each display property reads the login information again on every access.
                // Comparing with == true turns a missing login, a missing option setting or a null
                // flag into false. None of these properties raises change notifications.
                return ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.projectlist_project_name_display_flag == true;
            }
        }

        /// <summary>
        /// 物件名称の表示制御
        /// </summary>
        private bool IsPropertyVisibleList
        {
            get
            {
                // Private because it is used only inside IsPropertyVisible, which ANDs it with the
                // system-setting flag.
                return ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.projectlist_property_name_display_flag == true;
            }
        }

        /// <summary>
        /// 案件管理番号の表示制御
        /// </summary>
        public bool IsProjectManageCodeVisible
        {
            get
            {
                return ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.projectlist_project_manage_code_display_flag == true;
            }
        }

        /// <summary>
        /// 元請先コードの表示制御
        /// </summary>
        public bool IsSupplierCodeVisible
        {
            get
            {
                return ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.projectlist_supplier_code_display_flag == true;
            }
        }
        /// <summary>
        /// 元請先名称の表示制御
        /// </summary>
        public bool IsSupplierNameVisible
        {
            get
            {
                return ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.projectlist_supplier_name_display_flag == true;
            }
        }
        /// <summary>
        /// 営業者名の表示制御
        /// </summary>
        public bool IsOwnStaffNameVisible
        {
            get
            {
                return ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.projectlist_own_staff_name_display_flag == true;
            }
        }

        /// <summary>
        /// 状態の表示制御
        /// </summary>
        public bool IsStatusVisible
        {
            get
            {
                return ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.projectlist_status_display_flag == true;
            }
        }

        /// <summary>
        /// 見積合計金額の表示制御
        /// </summary>
        public bool IsEstimateTotalAmountVisible
        {
            get
            {
                return ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.projectlist_estimate_total_amount_display_flag == true;
            }
        }

        /// <summary>
        /// 受注合計金額の表示制御
        /// </summary>
        public bool IsSaleTotalAmountVisible
        {
            get
            {
                return ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.projectlist_sale_total_amount_display_flag == true;
            }
        }

        /// <summary>
        /// 請求合計金額の表示制御
        /// </summary>
        public bool IsInvoiceTotalAmountVisible
        {
            get
            {
                return ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.projectlist_invoice_total_amount_display_flag == true;
            }
        }

        /// <summary>
        /// 入金合計金額の表示制御
        /// </summary>
        public bool IsPaymentTotalAmountVisible
        {
            get
            {
                return ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.projectlist_payment_total_amount_display_flag == true;
            }
        }

        /// <summary>
        /// 請求書印刷の表示制御
        /// </summary>
        public bool IsInvoicePrintVisible
        {
            get
            {
                return ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.projectlist_invoice_print_display_flag == true;
            }
        }

        /// <summary>
        /// 状態更新日の表示制御
        /// </summary>
        public bool IsStatusDateVisible
        {
            get
            {
                return ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.projectlist_status_date_display_flag == true;
            }
        }

        #endregion

        /// <summary>
        /// ロードイベント処理用コマンド
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() =>
                {
                    // The Contains check comes before the cast, so a session without the
                    // "LoginInfo" entry skips all settings-based updates.
                    if (PeldeRelWindow.CurrentProperties.Contains("LoginInfo"))
                    {
                        var loginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                        if (null != loginInfo)
                        {
                            var systemSetting = loginInfo.m_system_setting;
                            if (null != systemSetting)
                            {
                                //部署コード操作識別
                                IsDepartmentVisible = systemSetting.department_flag == 1 ? true : false;
                                // The setter raises only on a change. This explicit raise
                                // refreshes the binding even when the value stays the same.
                                RaisePropertyChanged("IsDepartmentVisible");

                                //物件コード操作識別
                                IsPropertyVisible = IsAllIndustryVisible ? false :
                                                    systemSetting.property_management_flag == 1 ? true : false;
                                // When IsAllIndustryVisible is true, the property flag is forced
                                // off whatever property_management_flag holds. Example: flag 1
                                // with IsAllIndustryVisible false gives true, before
                                // IsPropertyVisible ANDs in the display option.
                                RaisePropertyChanged("IsPropertyVisible");

                                //案件コピーの制御
                                ChangeStatusSelection();

                                //見出し集計名称
                                for (int i = 1; i <= 4; i++)
                                {
                                    // Reads slip_header_aggregate_name1 to 4 by reflection;
                                    // renaming those properties makes GetProperty throw here,
                                    // and an unset name is shown as an empty title.
                                    SlipHeaderAggregateTitle[i - 1] = systemSetting
                                        .GetType().GetProperty("slip_header_aggregate_name" + i).GetValue(systemSetting)?.ToString() ?? string.Empty;
                                }
                            }
                            // The titles were written element by element into the same array, so
                            // the setter would not fire and this raise refreshes the headers.
                            RaisePropertyChanged("SlipHeaderAggregateTitle");
                        }
                    }

                    // While a search is running, the status restore and the return-code handling
                    // below are skipped. A pending CurrentProperties entry stays until a later
                    // load finds the screen idle.
                    if (IsBusy)
                    {
                        //処理中ならスルー
                        return;
                    }

                    //Wi223-361項対応
                    if (null != Condition)
                    {
                        // The saved numeric status is restored into the combo box when the source
                        // has that key. Example: status 2 becomes SelectedStatus ("2", its text),
                        // which the setter turns back into status 2.
                        if (Condition.status != null)
                        {
                            var data = (Dictionary<string, string>)StatusDataSource;
                            string key = Condition.status.Value.ToString();
                            if (data.ContainsKey(key))
                            {
                                SelectedStatus = new KeyValuePair<string, string>(key, data[key]);
                            }
                        }
                    }

                    var messageKey = basesWindowName;
                    // The key is built from both window names, "C_3|C_1". It holds the page data
                    // that window leaves for this screen, and a null entry means there is nothing
                    // to handle.
                    var value = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[$"{myWindowName}|{messageKey}"];
                    if (value != null)
                    {
                        var returnCode = value.ReturnCode;
                        var processingFlag = value.ProcessingFlag;
                        if (null != returnCode)
                        {
                            // Codes 1 and 3 re-run the search. Code 9 returns before the entry is
                            // removed, so the same entry is handled again on the next load. Any
                            // other code, or a null code, only removes the entry.
                            switch (returnCode)
                            {
                                case 1:
                                case 3:
                                    // 基本情報画面で更新が行われた場合
                                    SearchProjectList();
                                    break;
                                default:
                                    break;
                                case 9:
                                    return;
                            }
                        }

                        // Removing the entry keeps the same return code from triggering another
                        // search on the next load.
                        PeldeRelWindow.CurrentProperties.Remove($"{myWindowName}|{messageKey}");
                    }
                }));
            }
        }

        private void GetDateSource()
        {
            // Fills the combo source from the Status enum and raises the change once more, so the
            // view sees the source even when the setter finds no difference.
            StatusDataSource = EnumHelper.ToCollection<ProjectSlipEnum.Status>(true);
            RaisePropertyChanged("StatusDataSource");
        }

        /// <summary>
        /// 状態選択変更処理用コマンド
        /// </summary>
        public ViewModelCommand StatusChangedCommand
        {
            get
            {
                // Uses ChangeStatusSelection directly as the action, the same method LoadedCommand
                // calls, so both paths apply the same visibility rule.
                if (_statusSelectionChanged == null)
                {
                    _statusSelectionChanged = new ViewModelCommand(ChangeStatusSelection);
                }
                return _statusSelectionChanged;
            }
        }
        private void ChangeStatusSelection()
        {
            // The expiration-date controls are shown exactly when the estimating status is
            // checked. The extra raise refreshes them even when the value has not changed.
            IsExpirationDateVisible = Condition.estimating_status;
            RaisePropertyChanged("IsExpirationDateVisible");
        }

        /// <summary>
        /// 閉じるイベント処理用コマンド
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new ViewModelCommand(() =>
                {
                    CloseClick();
                }));
            }
        }

        /// <summary>
        /// The base handling runs only while a condition exists. The local reset runs only when the
        /// dialog result is Yes, so No leaves the condition, the list and the count untouched.
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            if (_condition != null)
            {
                base.ClearClickAsync(model);
            }
            // Resets to the same three default statuses Initialize uses. The project lock flag is
            // turned off in the configuration but not saved here.
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                Condition = new t_project_basesCondition()
                {
                    estimating_status = true,
                    ordersReceived_status = true,
                    ceeds_status = true
                };
                RaisePropertyChanged("Condition");
                // Passes the boxed integer 0. The setter matches its text "0" against the display
                // texts of the status source, and when no text matches, status becomes 0 with a
                // pair of nulls as the selection.
                SelectedStatus = 0;
                SettingManager.Config.UserInfo.project_locked_flg = false;
                //検索条件
                SelectedSearchConditions = _searchConditions[0];
                ConditionName = _searchConditions[0].search_name;
                Totalw = 0;
                DspList = new List<t_project_bases>();
                _deleteCommand?.RaiseCanExecuteChanged();
                _openBaseCommand?.RaiseCanExecuteChanged();
                _projectCopyCommand?.RaiseCanExecuteChanged();
                _sameProjectBranchNumberCopyCommand?.RaiseCanExecuteChanged();
            }

        }
        /// <summary>
        /// 検索イベント処理用コマンド
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                // The operation log is written before the IsBusy check, so clicks that are ignored
                // while busy are still logged.
                return _searchCommand ?? (_searchCommand = new ViewModelCommand(() =>
                {
                    //ログ出力
                    AddOperationLog(myWindowName, "Search", FormTitle + "検索");

                    if (IsBusy)
                    {
                        return;
                    }

                    // 300185 需要№17 隣のTextboxでフォーカスが外れていない場合
                    if (LostFocusSearchingList.Count() != 0)
                    {
                        // When any field is still listed in LostFocusSearchingList, E0054 is shown
                        // with the field names joined by commas and the search does not start.
                        List<string> errList = new List<string>();
                        errList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new[] { string.Join(",", LostFocusSearchingList), "" }));
                        ShowMessage.ShowMessages(errList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }


                    // The current status flags are saved before searching, so the next Initialize
                    // with an empty status selection restores them.
                    Save_ProjectSearchStatus();

                    SearchProjectList();
                }));
            }
        }

        /// <summary>
        /// 集計列クリア1イベント処理用コマンド
        /// </summary>
        public ViewModelCommand EraseAggregate1Command
        {
            get
            {
                // Each clear command does nothing while busy. Otherwise it resets one aggregate
                // type to 0 and its name to empty, and commands 1 to 4 match aggregate fields 1 to
                // 4.
                return _eraseAggregate1Command ?? (_eraseAggregate1Command = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        EraseAggregate1();
                    }
                }));
            }
        }
        /// <summary>
        /// 集計列クリア2イベント処理用コマンド
        /// </summary>
        public ViewModelCommand EraseAggregate2Command
        {
            get
            {
                return _eraseAggregate2Command ?? (_eraseAggregate2Command = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        EraseAggregate2();
                    }
                }));
            }
        }
        /// <summary>
        /// 集計列クリア3イベント処理用コマンド
        /// </summary>
        public ViewModelCommand EraseAggregate3Command
        {
            get
            {
                return _eraseAggregate3Command ?? (_eraseAggregate3Command = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        EraseAggregate3();
                    }
                }));
            }
        }
        /// <summary>
        /// 集計列クリア4イベント処理用コマンド
        /// </summary>
        public ViewModelCommand EraseAggregate4Command
        {
            get
            {
                return _eraseAggregate4Command ?? (_eraseAggregate4Command = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        EraseAggregate4();
                    }
                }));
            }
        }


        /// <summary>
        /// Writes only the condition fields and raises no PropertyChanged here. Whether the bound
        /// fields refresh depends on the condition object itself.
        /// </summary>
        private void EraseAggregate1()
        {
            _condition.aggregate_type_1 = 0;
            _condition.aggregate_type_name_1 = string.Empty;
        }
        private void EraseAggregate2()
        {
            _condition.aggregate_type_2 = 0;
            _condition.aggregate_type_name_2 = string.Empty;
        }
        private void EraseAggregate3()
        {
            _condition.aggregate_type_3 = 0;
            _condition.aggregate_type_name_3 = string.Empty;
        }
        private void EraseAggregate4()
        {
            _condition.aggregate_type_4 = 0;
            _condition.aggregate_type_name_4 = string.Empty;
        }

        /// <summary>
        /// アクティブ状態一覧取得
        /// </summary>
        protected override void SearchList()
        {
            // Overridden so that base-class refresh requests run the same project search as the
            // search button.
            SearchProjectList();
        }

        /// <summary>
        /// 案件一覧情報の取得
        /// </summary>
        private void SearchProjectList()
        {
            // The results are held in locals that the worker writes and the continuation reads.
            // The continuation runs on a pool thread, so every message box goes through
            // CurrentDispatcher.Invoke.
            ProjectBaseServices services = new ProjectBaseServices();
            ApiResultModel result = new ApiResultModel();
            ApiResultModel resultRetry = new ApiResultModel();

            // Sends _condition as it stands when the task runs. Later edits to the shared
            // condition can therefore affect a request that has not started yet.
            Task task = Task.Run(async () =>
            {
                IsBusy = true;
                result = await services.GetProjectBasesConditionAsync(_condition);
            });
            // The four command states are refreshed first, before the outcome is known. SetDspList
            // refreshes them again after the list is replaced.
            Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                _deleteCommand?.RaiseCanExecuteChanged();
                _openBaseCommand?.RaiseCanExecuteChanged();
                _projectCopyCommand?.RaiseCanExecuteChanged();
                _sameProjectBranchNumberCopyCommand?.RaiseCanExecuteChanged();


                if (resultTask.IsCompleted)
                {
                    // A faulted request shows E0070, logs the method name and leaves the current
                    // list and count unchanged.
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        }));
                        Logger.Error(MethodBase.GetCurrentMethod().Name + "案件情報基本検索処理失敗");
                    }
                    else if (result.StatusCode >= 500)
                    {
                        // A 5xx status shows E0033 labelled "検索" followed by the server's
                        // ErrorMessage, which is added even when it is empty.
                        Logger.Error($"{MethodBase.GetCurrentMethod().Name} StatusCode:{result.StatusCode}");
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // A 4xx status shows E0033 plus the server message. When the server
                        // message is empty, the E0070 text is used instead.
                        Logger.Error($"{MethodBase.GetCurrentMethod().Name} StatusCode:{result.StatusCode}");
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "検索" }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                    }
                    else if (!"[]".Equals(result.ResponseBody))
                    {
                        // When the total exceeds the configured limit, Q0018 asks with that limit
                        // as its argument. Example: limit 1000 and TotalCount 1500. No keeps the
                        // rows already received and shows a count of 1000. Yes sends a second
                        // request.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            DialogResult ret = DialogResult.None;
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new[] { CommonUtility.GetSearchCountLimit().ToString() });
                            }));
                            // The question runs through Invoke, so ret is set before this check.
                            // Any answer other than No takes the re-query path.
                            if (ret == DialogResult.No)
                            {
                                // いいえの場合、ラストキャッシュの情報を表示

                                SetDspList(result);
                                // 検索件数の設定
                                Totalw = CommonUtility.GetSearchCountLimit();
                            }
                            else
                            {
                                // The second request passes an extra 0 argument. Its own
                                // continuation fills the list or shows E0070 for a fault or any
                                // status of 400 or above.
                                Task task2 = Task.Run(async () =>
                                {
                                    IsBusy = true;
                                    resultRetry = await services.GetProjectBasesConditionAsync(_condition, 0);
                                });
                                Task.WhenAll(task2).ContinueWith((resultTask2) =>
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
                                        else if (resultRetry.StatusCode >= 400)
                                        {
                                            Logger.Error($"{MethodBase.GetCurrentMethod().Name} StatusCode:{resultRetry.StatusCode}");
                                            CurrentDispatcher.Invoke(new Action(() =>
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0070);
                                            }));

                                        }
                                        else
                                        {
                                            // The re-query result replaces the list and sets the
                                            // count from its own TotalCount.
                                            SetDspList(resultRetry);
                                        }
                                        IsBusy = false;
                                    }
                                });
                                return;
                            }
                        }
                        else
                        {
                            // Within the limit, the first response is shown as received.
                            SetDspList(result);
                        }
                    }
                    else
                    {
                        // An empty "[]" body still goes to SetDspList, which clears the list and
                        // shows E0008.
                        SetDspList(result);
                    }
                    // Skipped on the Yes re-query path, whose inner continuation sets IsBusy
                    // false when the full result arrives.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 案件一覧表示用リスト作成
        /// </summary>
        /// <param name="result"></param>
        private void SetDspList(ApiResultModel result)
        {
            try
            {
                // A "[]" body clears the list, sets the count from TotalCount and shows E0008.
                if ("[]".Equals(result.ResponseBody))
                {
                    DspList = new List<t_project_bases>();
                    Totalw = result.TotalCount;
                    CurrentDispatcher.Invoke(new Action(() =>
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0008);
                    }));
                }
                else
                {
                    // The body is deserialized into a new list. A body of "null" yields null,
                    // which fails the count check below and also shows E0008.
                    DspList = JsonConvert.DeserializeObject<List<t_project_bases>>(result.ResponseBody);
                    _deleteCommand?.RaiseCanExecuteChanged();
                    _openBaseCommand?.RaiseCanExecuteChanged();
                    _projectCopyCommand?.RaiseCanExecuteChanged();
                    _sameProjectBranchNumberCopyCommand?.RaiseCanExecuteChanged();
                    // Each row gets a listener on IsChecked. Checking or unchecking any row
                    // re-evaluates open, delete, both copy commands and the base class's tab
                    // command, and the buttons follow the selection.
                    if (DspList != null && DspList.Count() > 0)
                    {
                        foreach (var model in DspList)
                        {
                            // One listener registers five handlers on the same property. Every
                            // IsChecked change therefore fires five CanExecuteChanged calls.
                            var listener = new PropertyChangedEventListener(model);
                            listener.RegisterHandler(() => model.IsChecked, (s, e) =>
                            {
                                _OpenTabWinthParamCommand?.RaiseCanExecuteChanged();
                            });
                            listener.RegisterHandler(() => model.IsChecked, (s, e) =>
                            {
                                _openBaseCommand?.RaiseCanExecuteChanged();
                            });
                            listener.RegisterHandler(() => model.IsChecked, (s, e) =>
                            {
                                _deleteCommand?.RaiseCanExecuteChanged();
                            });
                            listener.RegisterHandler(() => model.IsChecked, (s, e) =>
                            {
                                _projectCopyCommand?.RaiseCanExecuteChanged();
                            });
                            listener.RegisterHandler(() => model.IsChecked, (s, e) =>
                            {
                                _sameProjectBranchNumberCopyCommand?.RaiseCanExecuteChanged();
                            });
                        }
                    }
                    else
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0008);
                        }));
                    }

                    // 検索件数の設定
                    Totalw = result.TotalCount;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as unreadable JSON, is only logged. The list and the count
                // keep their earlier values when deserialization throws.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        #region グリッド操作

        /// <summary>
        /// "グリッドチェックONクリック" イベント処理
        /// </summary>
        public override void CheckOn()
        {
            if (_dspList != null && _dspList.Count > 0)
            {
                // Select is used for its side effect, and ToList forces it to run over every row.
                // Each assignment fires the row's IsChecked listeners and updates the command
                // states. The list is then assigned back into DspList.
                _dspList.Select(x => x.IsChecked = true).ToList();
                DspList = _dspList;
            }
        }

        /// <summary>
        /// "グリッドチェックOFFクリック" イベント処理
        /// </summary>
        public override void CheckOff()
        {
            if (_dspList != null && _dspList.Count > 0)
            {
                // Clears every row with the same ToList-forced Select, and DspList is not
                // reassigned.
                _dspList.Select(x => x.IsChecked = false).ToList();
            }
        }

        /// <summary>
        /// 案件一覧グリッドの現在の行
        /// </summary>
        public object CurrentRow
        {
            get
            {
                return _currentRow;
            }
            set
            {
                // Null is ignored, so the last row stays selected when the grid clears its current
                // item.
                if (value != null)
                {
                    _currentRow = value;
                    // The Infragistics record's DataItemIndex is used as an index into DspList.
                    // Grid records and list positions must therefore refer to the same list.
                    var index = ((DataRecord)_currentRow).DataItemIndex;
                    SelectedRow = DspList[index];
                    _OpenTabWinthParamCommand?.RaiseCanExecuteChanged();
                    _openBaseCommand?.RaiseCanExecuteChanged();
                    _deleteCommand?.RaiseCanExecuteChanged();
                    _projectCopyCommand?.RaiseCanExecuteChanged();
                    _sameProjectBranchNumberCopyCommand?.RaiseCanExecuteChanged();
                    RaisePropertyChanged("CurrentRow");
                }
            }
        }

        /// <summary>
        /// グリッド選択行
        /// </summary>
        public t_project_bases SelectedRow
        {
            get
            {
                return _selectedRow;
            }
            set
            {
                // A reference comparison. Re-selecting the same row object raises nothing.
                if (_selectedRow != value)
                {
                    _selectedRow = value;
                    RaisePropertyChanged("SelectedRow");
                }
            }
        }
        /// <summary>
        /// Public backing fields. OpenDetail and OpenNewParamTab read _selectedRow directly instead
        /// of going through the property.
        /// </summary>
        public t_project_bases _selectedRow;
        public object _currentRow;
        #endregion グリッド操作

        /// <summary>
        /// 明細を開くイベント処理用コマンド
        /// </summary>
        public ListenerCommand<SystemSettingEnum.ReturnType> OpenDetailCommand
        {
            get
            {
                if (_OpenDetailCommand == null)
                {
                    // Created once, with the base class's isValidityControl as its can-execute
                    // check, so the detail button follows that check rather than the row-count
                    // rules in this class.
                    _OpenDetailCommand = new ListenerCommand<SystemSettingEnum.ReturnType>(OpenDetail, isValidityControl);
                }
                return _OpenDetailCommand;
            }
        }

        protected ListenerCommand<SystemSettingEnum.ReturnType> _OpenDetailCommand;
        /// <summary>
        /// Ignored while busy. It opens the detail window for the selected row, unless that row is
        /// already open in either the detail window or the base window.
        /// </summary>
        public void OpenDetail(SystemSettingEnum.ReturnType returnType)
        {
            if (IsBusy) { return; } //二重起動防止 

            openParam = new OpenWindowParameter
            {
                id = null,
                windowName = detailWindowName
            };
            if (string.IsNullOrEmpty(openParam.windowName))
            {
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }
            //#123663
            if (_selectedRow != null)
            {
                // If the row is already open in the detail window, the method stops silently. If
                // it is open in the base window, I0021 is shown and the method stops, so one
                // project is never open in both windows.
                if (checkSameTabExist(detailWindowName, _selectedRow.id))
                {
                    //すでに編集中である場合は処理終了
                    return;
                }
                else if (checkSameTabExist(basesWindowName, _selectedRow.id))
                {
                    ShowMessage.ShowInfoMessages(MessageInformation.I0021, new[] { "案件" }, MessageBoxDefaultButton.Button1);
                    return;
                    //処理終了
                }
            }

            //案件画面開く画面制御
            Process hProc = new Process();
            // Records whether the busy-indicator process started, so the finally block kills only
            // a process that actually launched.
            bool isStartBusyFormProccess = false;
            try
            {
                //スタートアップ画面の実行
                try
                {
                    // The executable name comes from the "Busy" application resource and is
                    // resolved against the base directory. A failure to start is logged and the
                    // open continues without the indicator.
                    string settingFile = (string)System.Windows.Application.Current.TryFindResource("Busy");
                    hProc.StartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settingFile);
                    hProc.StartInfo.UseShellExecute = true;

                    isStartBusyFormProccess = hProc.Start();

                }
                catch (Exception ex)
                {
                    //何もしない
                    Logger.Error(ex.StackTrace + ":" + ex.Message);
                }
                // The types are looked up from the window name with fixed namespace prefixes.
                // Renaming a view or view model class makes Type.GetType return null, and the open
                // fails inside this try and is only logged.
                Type viewModelClass = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                Type windowClass = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
                // The arguments 1, the row id and "C_3" must match a public constructor of the
                // target view model, because Activator.CreateInstance chooses the constructor by
                // these runtime types.
                object[] parameters = new object[] { 1, _selectedRow.id, myWindowName };
                var window = (C_2Window)Activator.CreateInstance(windowClass);
                var nextViewModel = Activator.CreateInstance(viewModelClass, System.Reflection.BindingFlags.CreateInstance, null, parameters, null);
                // The tab opens only when the new view model reports IsInitialize as true.
                // Otherwise the window is dropped and no message is shown.
                if (((C_2ViewModel)nextViewModel).IsInitialize)
                {
                    window.DataContext = nextViewModel;
                    OpenTabWithParam(openParam.windowName, window, false, _selectedRow.id, _selectedRow.project_name);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                // Runs whether or not the open succeeded. A failure to kill the process is
                // ignored.
                if (isStartBusyFormProccess)
                {
                    try
                    {
                        hProc.Kill();
                    }
                    catch
                    {
                        //何もしない
                    }
                }
            }
            //#123663
        }

        /// <summary>
        /// 電子図面導入処理用コマンド
        /// </summary>
        public ListenerCommand<SystemSettingEnum.ReturnType> OpenElectronicCommand
        {
            get
            {
                if (_OpenElectronicCommand == null)
                {
                    _OpenElectronicCommand = new ListenerCommand<SystemSettingEnum.ReturnType>(OpenElectronic);
                }
                return _OpenElectronicCommand;
            }
        }
        protected ListenerCommand<SystemSettingEnum.ReturnType> _OpenElectronicCommand;
        public void OpenElectronic(SystemSettingEnum.ReturnType returnType)
        {
            if (IsBusy) { return; } //二重起動防止 
            // Changes only the window name of the existing openParam object. Other code that reads
            // openParam afterwards sees "M_1" until another open replaces the object.
            try
            {
                //基本情報画面
                openParam.windowName = "M_1";
               
                if (string.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }
                Type viewModelClass = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                Type windowClass = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
                // Passes BudgetControl.Project and the selected row's project code. Unlike
                // OpenDetail, this path neither checks for an existing tab nor checks an
                // initialization flag before opening.
                object[] parameters = new object[] { M_1ViewModel.BudgetControl.Project, _selectedRow.project_code };
                var window = (M_1Window)Activator.CreateInstance(windowClass);
                var nextViewModel = Activator.CreateInstance(viewModelClass, System.Reflection.BindingFlags.CreateInstance, null, parameters, null);
                window.DataContext = nextViewModel;
                // Opens with true as the third argument, while OpenDetail and OpenNewParamTab pass
                // false.
                OpenTabWithParam(openParam.windowName, window, true);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }

        }

        /// <summary>
        /// 明細を新規に開くイベント処理用コマンド
        /// </summary>
        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            // A new openParam is created on each call, so a window name left behind by
            // OpenElectronic does not carry into this path.
            openParam = new OpenWindowParameter
            {
                windowName = basesWindowName
            };

            if (string.IsNullOrEmpty(openParam.windowName))
            {
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }
            //#123663 更新と参照画面が同一タブで開く場合は処理終了
            if (_selectedRow != null && returnType != SystemSettingEnum.ReturnType.AddNew)
            {
                if (checkSameTabExist(basesWindowName, _selectedRow?.id))
                {
                    //すでに更新中である場合は処理終了
                    return;
                }
            }
            // The duplicate checks run only when editing an existing row. AddNew always opens a
            // new tab. An already open base tab stops silently, and an open detail tab shows I0021
            // first.
            if (_selectedRow != null && returnType != SystemSettingEnum.ReturnType.AddNew)
            {
                if (checkSameTabExist(detailWindowName, _selectedRow?.id))
                {
                    ShowMessage.ShowInfoMessages(MessageInformation.I0021, new[] { "案件" }, MessageBoxDefaultButton.Button1);
                    return;
                    //処理終了
                }
            }
            //#123663

            Type viewModelClass = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            Type windowClass = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
            // AddNew passes mode 0 and a null id. Other modes pass 1 and the selected id. Example:
            // Change on row id 42 passes {1, 42, "C_3"}.
            object[] parameters = new object[] { returnType == SystemSettingEnum.ReturnType.AddNew ? 0 : 1, returnType != SystemSettingEnum.ReturnType.AddNew ? SelectedRow?.id : null, myWindowName };
            var window = (C_1Window)Activator.CreateInstance(windowClass);
            var nextViewModel = Activator.CreateInstance(viewModelClass, System.Reflection.BindingFlags.CreateInstance, null, parameters, null);

            window.DataContext = nextViewModel;
            // #123851 参照でタブオープンの場合はタブ名称に案件名を出す
            if (parameters[1] == null)
            {
                // A null id, which comes from AddNew or from a non-AddNew call with no selected
                // row, opens under the plain window name. Otherwise the tab opens under "C_1_"
                // with the id and project name as its title.
                OpenTabWithParam(openParam.windowName, window, false);
            }
            else
            {
                OpenTabWithParam(referenceWindowName, window, false, _selectedRow?.id, _selectedRow?.project_name);
            }
        }

        /// <summary>
        /// 明細を開くイベント処理用コマンド
        /// </summary>
        public ViewModelCommand OpenBaseCommand
        {
            get
            {
                return _openBaseCommand ?? (_openBaseCommand = new ViewModelCommand(() =>
                {
                    // Opens one tab per checked row, setting SelectedRow to each in turn. The
                    // can-execute check limits this to between 1 and 10 rows, and SelectedRow is
                    // left on the last checked row.
                    foreach (var item in DspList.Where(x => x.IsChecked))
                    {
                        SelectedRow = item;
                        OpenNewParamTab(SystemSettingEnum.ReturnType.Change);
                    }
                }, IsCanExecuteOpenCheck));
            }
        }
        /// <summary>
        /// 削除処理用コマンド
        /// </summary>
        public ViewModelCommand DeleteCommand
        {
            get
            {
                // The log is written before the busy check. An empty list or no checked rows shows
                // E0003 for the delete target, and the delete runs only after the confirmation
                // returns Yes.
                return _deleteCommand ?? (_deleteCommand = new ViewModelCommand(() =>
                {
                    //ログ出力
                    AddOperationLog(myWindowName, "Delete", FormTitle + "削除");
                    if (IsBusy)
                    {
                        return;
                    }
                    if ((DspList == null || DspList.Count() == 0))
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0003, new[] { "削除対象" });
                        return;
                    }
                    if (DspList.Where(x => x.IsChecked).Count() == 0)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0003, new[] { "削除対象" });
                        return;
                    }
                    if (ShowMessage.OpenDeleteConfirmDialg("案件情報", true) == DialogResult.Yes)
                    {
                        //削除リクエスト
                        DeleteList();
                    }
                }, () => IsCanExecuteDeleteCheck() && IsCanControlCheck()));
            }
        }

        /// <summary>
        /// Starts the delete on a worker task and returns at once. The outer catch covers only
        /// failures while starting the task.
        /// </summary>
        private void DeleteList()
        {
            try
            {
                ProjectBaseServices services = new ProjectBaseServices();
                Task task = Task.Run(async () =>
                {
                    IsBusy = true;
                    try
                    {
                        // The ids are the checked rows at the time the task runs, including any
                        // null ids.
                        List<int?> ids = DspList.Where(x => x.IsChecked).Select(x => x.id).ToList();
                        ApiResultModel result = await services.DeleteProjectBases(ids);

                        if (result.StatusCode >= 500)
                        {
                            Logger.Error($"{MethodBase.GetCurrentMethod().Name} StatusCode:{result.StatusCode}");
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "削除" }));
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }));
                        }
                        else if (result.StatusCode >= 400)
                        {
                            Logger.Error($"{MethodBase.GetCurrentMethod().Name} StatusCode:{result.StatusCode}");
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "削除" }));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }));
                        }
                        else if (result != null && result.ResponseBody != null)
                        {
                            // Success is judged by a non-null body below 400. It shows I0001 and
                            // then searches again. A null body below 400 shows nothing and leaves
                            // the list as it is.
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                            }));
                            SearchProjectList();
                        }
                    }
                    catch (Exception ex)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        }));
                        Logger.Error(ex.StackTrace + ":" + ex.Message);
                    }
                    // Reached after both success and a caught exception. It runs on the worker
                    // thread once the request and the message boxes have returned.
                    IsBusy = false;
                });
            }
            catch (Exception ex)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0070);
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        private bool IsCanExecuteDeleteCheck()
        {
            // Delete is allowed when at least one row is checked and IsCanControlCheck passes.
            bool isCanControlCheck = IsCanControlCheck();
            return IsSearchCheck(1) && isCanControlCheck;
        }

        /// <summary>
        /// コピー新規イベント処理用コマンド
        /// </summary>
        public ViewModelCommand ProjectCopyCommand
        {
            get
            {
                // The command needs exactly one checked row. None shows E0003 and more than one
                // shows E0014. Q0003 must be answered Yes before the copy starts with the branch
                // flag left false.
                return _projectCopyCommand ?? (_projectCopyCommand = new ViewModelCommand(() =>
                {
                    //ログ出力
                    AddOperationLog(myWindowName, "ProjectCopy", FormTitle + "コピー");
                    if (IsBusy)
                    {
                        return;
                    }

                    if ((DspList == null || DspList.Count() == 0))
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0003, new[] { "コピー対象" });
                        return;
                    }
                    if (DspList.Where(x => x.IsChecked).Count() == 0)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0003, new[] { "コピー対象" });
                        return;
                    }
                    if (DspList.Where(x => x.IsChecked).Count() > 1)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0014);
                        return;
                    }

                    DialogResult ret = DialogResult.None;
                    // The command already runs on the UI thread, so Invoke shows the question
                    // synchronously and ret is set before it is read.
                    CurrentDispatcher.Invoke(new Action(() =>
                    {
                        ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new[] { "選択された案件情報をコピーして、新規に案件", "作成" });
                    }));
                    if (ret == System.Windows.Forms.DialogResult.Yes)
                    {
                        ProjectCopy();
                    }
                }, () => IsCanExecuteCopyCheck() && IsCanControlCheck()));
            }
        }

        /// <summary>
        /// コピー同系イベント処理用コマンド
        /// </summary>
        public ViewModelCommand SameProjectBranchNumberCopyCommand
        {
            get
            {
                return _sameProjectBranchNumberCopyCommand ?? (_sameProjectBranchNumberCopyCommand = new ViewModelCommand(() =>
                {
                    //ログ出力
                    AddOperationLog(myWindowName, "SameProjectBranchNumberCopy", FormTitle + "コピー");
                    if (IsBusy)
                    {
                        return;
                    }

                    if ((DspList == null || DspList.Count() == 0))
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0003, new[] { "コピー対象" });
                        return;
                    }
                    if (DspList.Where(x => x.IsChecked).Count() == 0)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0003, new[] { "コピー対象" });
                        return;
                    }
                    if (DspList.Where(x => x.IsChecked).Count() > 1)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0014);
                        return;
                    }

                    DialogResult ret = DialogResult.None;
                    CurrentDispatcher.Invoke(new Action(() =>
                    {
                        ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new[] { "選択された案件情報をコピーして、案件(枝番)", "作成" });
                    }));
                    if (ret == DialogResult.Yes)
                    {
                        // The flag is set on the shared condition just before ProjectCopy, which
                        // sends it with the request.
                        _condition.same_project_branch_number_copy = true;
                        ProjectCopy();
                    }
                }, () => IsCanExecuteCopyCheck() && IsCanControlCheck()));
            }
        }

        /// <summary>
        /// 案件情報のコピー
        /// </summary>
        private void ProjectCopy()
        {
            // Takes the id of the first checked row, so callers must make sure at least one row is
            // checked.
            IsBusy = true;
            try
            {
                int id = DspList.Where(x => x.IsChecked).FirstOrDefault().id.Value;
                ProjectBaseServices services = new ProjectBaseServices();
                ApiResultModel result = new ApiResultModel();
                Task task = Task.Run(async () =>
                {
                    try
                    {
                        // Sends the row id and the current branch flag. The same endpoint is used
                        // for both copy commands, and only this flag tells them apart.
                        result = await services.PostProjectCopyAsync(id, _condition.same_project_branch_number_copy);
                    }
                    finally
                    {
                        // The branch-copy flag lives on the shared search condition, so it is
                        // reset after the request whether or not the request succeeds.
                        _condition.same_project_branch_number_copy = false;
                    }
                });
                Task.WhenAll(task).ContinueWith((resultTask) =>
                {
                    if (resultTask.IsCompleted)
                    {
                        if (resultTask.IsFaulted)
                        {
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0070);
                            }));
                        }
                        else if (result.StatusCode >= 500)
                        {
                            Logger.Error($"{MethodBase.GetCurrentMethod().Name} StatusCode:{result.StatusCode}");
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "検索" }));
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }));
                            IsBusy = false;
                        }
                        else if (result.StatusCode >= 400)
                        {
                            Logger.Error($"{MethodBase.GetCurrentMethod().Name} StatusCode:{result.StatusCode}");
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "検索" }));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }));
                            IsBusy = false;
                        }
                        else
                        {
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                            }));
                            SearchProjectList();
                        }
                        IsBusy = false;
                    }
                });
                // Blocks the calling thread for up to 20000 milliseconds waiting for the request
                // task only, not for the continuation that shows the result.
                Task.WaitAll(new Task[] { task }, 20000);
            }
            catch (Exception ex)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0070);
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                // Clears IsBusy as soon as the wait ends or an exception is caught, independent of
                // when the continuation finishes.
                IsBusy = false;
            }
        }

        /// <summary>
        /// 案件情報の複製(C_1連携用
        /// </summary>
        public void SaveProjectAll(int id)
        {
            // Copies the given id with the branch flag false and returns before the request
            // finishes. IsBusy is never set here, but the error branches clear it.
            ProjectBaseServices services = new ProjectBaseServices();
            ApiResultModel result = new ApiResultModel();

            Task task = Task.Run(async () =>
            {
                result = await services.PostProjectCopyAsync(id, false);
            });
            Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        }));
                        IsBusy = false;
                    }
                    else if (result.StatusCode >= 500)
                    {
                        Logger.Error($"{MethodBase.GetCurrentMethod().Name} StatusCode:{result.StatusCode}");
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "登録・更新" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                        IsBusy = false;
                    }
                    else if (result.StatusCode >= 400)
                    {
                        Logger.Error($"{MethodBase.GetCurrentMethod().Name} StatusCode:{result.StatusCode}");
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "登録・更新" }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                        IsBusy = false;
                    }
                    else
                    {
                        // On success the body is read as ProjectBases, and its id is stored for
                        // later reads of the copied record.
                        ProjectBases projectBases = JsonConvert.DeserializeObject<ProjectBases>(result.ResponseBody);
                        savedId = projectBases.id;
                    }
                }
            });
        }
        /// <summary>
        /// Written from a pool-thread continuation only when a copy succeeds. It keeps its previous
        /// value after a failure.
        /// </summary>
        private int? savedId;

        /// <summary>
        /// コピー可否チェック
        /// False:実行中、該当レコードが1件以上あった場合、以外はFALSE
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteCopyCheck()
        {
            // Copy needs exactly one checked row whose status is between 1 and 5, checked through
            // IsSearchCheck mode 4, as well as IsCanControlCheck.
            bool isCanControlCheck = IsCanControlCheck();
            return IsSearchCheck(4) && isCanControlCheck;
        }
        protected override bool IsCanExecuteOpenTabCheck()
        {
            // Opening a tab is allowed whenever the list has at least one row, whether or not any
            // row is checked.
            return IsSearchCheck(2);
        }

        /// <summary>
        /// 開く可否チェック
        /// False:実行中、該当レコードが1件以上ない場合
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteOpenCheck()
        {
            //チェックされたレコードが0件、または10件を超える場合は、開けない

            if (DspList?.Where(x => x.IsChecked)?.Count() == 0
             || DspList?.Where(x => x.IsChecked)?.Count() > 10)
            {
                // Zero checked rows or more than ten block the open. Example: 11 checked rows
                // gives false. With DspList null, both comparisons are false and the method
                // returns true.
                return false;
            }

            return true;
        }
        /// <summary>
        /// 削除＆コピーチェック機能
        /// False:実行中、一覧の1行が選択されていない・2行以上 以外はTrue
        /// </summary>
        /// <param name="procFlag"></param>
        private bool IsSearchCheck(int procFlag = 0)
        {
            // Every can-execute query resets IsEnabled_Copy and then sets it again, so the copy
            // button's enabled state follows the most recent check. An empty list returns before
            // it is set, so it stays false.
            IsEnabled_Copy = false;
            bool checkFlag = false;
            if (DspList == null || DspList.Count == 0)
            {
                return checkFlag;
            }
            // Mode 1 needs at least one checked row, mode 2 only a non-empty list, and modes 3 and
            // 4 exactly one checked row with status 1 to 5. Any other mode, including the default
            // 0, gives false.
            int count = DspList.Where(x => x.IsChecked).Count();
            switch (procFlag)
            {
                case 1:
                    //一覧の1行以上が選択されているか
                    if (count > 0)
                    {
                        checkFlag = true;
                    }
                    break;
                //タブを開く
                case 2:
                    //一覧に表示されているか
                    checkFlag = true;
                    break;
                case 3:
                    // 一覧の1行が選択されているか
                    if (count == 1)
                    {
                        if (DspList.Where(x => (x.IsChecked == true) && ((x.status >= 1) && (x.status <= 5))).Count() == 1)
                        {
                            checkFlag = true;
                        }
                    }
                    break;
                //コピー新規
                case 4:
                    // 一覧の1行が選択されているか
                    if (count == 1)
                    {
                        if (DspList.Where(x => (x.IsChecked == true) && ((x.status >= 1) && (x.status <= 5))).Count() == 1)
                        {
                            checkFlag = true;
                        }
                    }
                    break;
            }
            // Depends only on the checked count, not on the mode. Example: one checked row with
            // status 6 fails mode 4 but still sets IsEnabled_Copy to true.
            if (count == 1)
            {
                IsEnabled_Copy = true;
            }
            return checkFlag;
        }
        /// <summary>
        /// 起動時検索条件の保存
        /// </summary>
        public void Save_SearchExpand()
        {
            // Stores the pane state and saves the settings straight away. It runs on every
            // assignment to SearchExpanded_IsChecked.
            SettingManager.Config.SearchExpand.SearchExpanded_IsChecked = SearchExpanded_IsChecked;
            SettingManager.Save();
        }

        /// <summary>
        /// 起動時検索条件の保存(案件)
        /// </summary>
        public void Save_ProjectSearchStatus()
        {
            // Writes all six status flags and saves. LoadContent reads these back only when a
            // later condition has no status selected.
            SettingManager.Config.ProjectStatusChecked.Estimating_IsChecked = Condition.estimating_status;
            SettingManager.Config.ProjectStatusChecked.Discard_IsChecked = Condition.discard_status;
            SettingManager.Config.ProjectStatusChecked.OrdersReceived_IsChecked = Condition.ordersReceived_status;
            SettingManager.Config.ProjectStatusChecked.StOrder_IsChecked = Condition.stOrder_status;
            SettingManager.Config.ProjectStatusChecked.Ceeds_IsChecked = Condition.ceeds_status;
            SettingManager.Config.ProjectStatusChecked.BillingClosed_IsChecked = Condition.billingClosed_status;
            SettingManager.Save();
        }
    }
}
