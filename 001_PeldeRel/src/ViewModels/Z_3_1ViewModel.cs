/*
 * Backs a selection dialog that searches project records through ProjectBaseServices, lists them
 * in DspList and returns either the one chosen row or every checked row. The constructor stores
 * the incoming condition and picks checkbox or radio mode. It also sets the column and button
 * flags from the login user's system setting, and reads the four aggregate titles by reflection.
 * SearchCommand runs SearchList, which calls the service on a background task and sorts the reply
 * by HTTP status. It may ask the user and search again when the count limit is passed, and hands
 * rows to SetDspList. SetDspList attaches IsChecked listeners so ExecCommand is enabled only while
 * a row is checked. DialogClose then fills ReturnModel.DataClass, and the SelectedStatus setter
 * turns the status chosen in the combo box into Condition.status.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using GrapeCity.ActiveReports;
using Livet;
using Newtonsoft.Json.Serialization;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 選択ウィンドウ VM
    /// </summary>
    public class Z_3_1ViewModel : DialogViewModelBase
    {
        #region 戻り値
        /// <summary>
        /// 戻り値
        /// </summary>
        public enum ReturnCode
        {
            /// <summary>決定</summary>
            OK = (int)SystemSettingEnum.ReturnType.OK,
            /// <summary>選択なし</summary>
            NoChoice = (int)SystemSettingEnum.ReturnType.Close,
        }
        #endregion

        #region プロパティ
        #region クリアダイアログ設定
        // クリアダイアログ設定
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(
                                      new string[] { "表示している検索条件と検索結果", "クリア" });
        #endregion クリアダイアログ設定

        #region 決定ボタン活性
        //決定ボタン活性
        private ListenerCommand<SystemSettingEnum.ReturnType> _execCommand;
        #endregion 決定ボタン活性

        #region 集計名1編集取消
        /// <summary>
        /// 集計名1編集取消ボタン操作
        /// </summary>
        private ViewModelCommand _eraseAggregate1Command;
        #endregion 集計名1編集取消

        #region 集計名2編集取消
        /// <summary>
        /// 集計名2編集取消ボタン操作
        /// </summary>
        private ViewModelCommand _eraseAggregate2Command;
        #endregion 集計名2編集取消

        #region 集計名3編集取消
        /// <summary>
        /// 集計名3編集取消ボタン操作
        /// </summary>
        private ViewModelCommand _eraseAggregate3Command;
        #endregion 集計名3編集取消

        #region 集計名4編集取消
        /// <summary>
        /// 集計名4編集取消ボタン操作
        /// </summary>
        private ViewModelCommand _eraseAggregate4Command;
        #endregion 集計名4編集取消

        /// <summary>
        /// 戻り時に受け取る値
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel; set => ReturnModel = value; }

        #region 集計名編集取消
        //集計名編集取消
        private String[] _slipHeaderAggregateTitle= { "", "", "", "" };
        #endregion 集計名編集取消

        #region 検索条件リスト

        // 検索条件リスト
        private Object _statusDataSource;

        #endregion
        #region 選択されたステータス
        /// <summary>
        /// 選択されたステータス
        /// </summary>
        private Object _selectedStatus;
        #endregion

        /// <summary>
        /// 帳票検索結果リスト
        /// </summary>
        private List<t_project_bases> _dspList = new List<t_project_bases>();

        /// <summary>
        /// 検索時使用モデル
        /// </summary>
        private t_project_bases _selectedData = new t_project_bases();

        /// <summary>
        /// 検索条件
        /// </summary>
        private t_project_basesCondition _condition = new t_project_basesCondition();

        /// <summary>
        /// 区分C取引条件名
        /// </summary>
        private string _tradeConditionTitle;

        /// <summary>
        /// 部門項目表示フラグ
        /// </summary>
        private bool _isDepartmentVisible;

        /// <summary>
        /// 物件項目表示フラグ
        /// </summary>
        private bool _isPropertyVisible;

        /// <summary>
        /// 有効期限
        /// </summary>
        private bool _isExpirationDateVisible;

        /// <summary> タブの新規登録　表示フラグ</summary>
        private bool _isNewButtonVisible = true;

        #region 新規ボタン活性
        //新規ボタン活性
        private bool _isEnabled_AddNew = true;
        #endregion  新規ボタン活性

        #region 検索ボタン押下
        /// <summary>
        /// 検索ボタン
        /// </summary>
        private ViewModelCommand _searchCommand;

        #endregion 検索ボタン押下

        #region ステータス変更                                                               
        /// <summary>
        /// ステータス変更
        /// </summary>
        private ViewModelCommand _statusSelectionChanged;

        #endregion ステータス変更                                                               

        #region チェックボックスタイプ表示フラグ
        /// <summary>
        /// チェックボックスタイプ
        /// </summary>
        private bool _isCheckBoxTypeVisibled;
        #endregion

        #region ラジオボタンタイプ表示フラグ
        // ラジオボタンタイプ表示フラグ
        private bool _isRadioButtonTypeVisibled = true;
        #endregion
        #region 選択対象案件モデル
        /// <summary>
        /// 選択対象案件モデルプロパティ
        /// </summary>
        public t_project_bases SelectedData
        {
            get { return _selectedData; }
            set
            {
                // The check uses reference equality, so picking the row that is already selected
                // does nothing; in radio mode this keeps a repeated assignment of the same row
                // from flipping its IsChecked flag back.
                if (_selectedData == value) return;
                _selectedData = value;
                // In radio mode, selecting a row flips its IsChecked flag, and that drives the
                // enabled state of the decide button through the listeners set up in SetListener.
                // Only the newly assigned row is flipped; the row selected before keeps its flag
                // as it was.
                if (IsRadioButtonTypeVisibled && _selectedData != null)
                {
                    //選択かどうか
                    _selectedData.IsChecked = !_selectedData.IsChecked;
                }
                RaisePropertyChanged("SelectedData");
            }
        }
        #endregion

        #region 案件の一覧
        /// <summary>
        /// 案件の一覧プロパティ
        /// </summary>
        public List<t_project_bases> DspList
        {
            get { return _dspList; }
            set
            {
                // Reference comparison: assigning the same list instance raises nothing, so code
                // that changes the rows in place must assign a new list to refresh the binding, as
                // SetDspList and ClearClick do.
                if (_dspList == value) return;
                _dspList = value;
                RaisePropertyChanged("DspList");
            }
        }
        #endregion

        #region 案件の検索条件
        /// <summary>
        /// 案件の検索条件プロパティ
        /// </summary>
        public t_project_basesCondition Condition
        {
            get { return _condition; }
            set
            {
                if (_condition == value) return;
                _condition = value;
                RaisePropertyChanged("Condition");
            }
        }
        #endregion

        #endregion プロパティ

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Z_3_1ViewModel()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Z_3_1ViewModel(t_project_basesCondition in_condition, int addNewButtonFlg = 0, int selectionFormat = 1)
        {
            //IsBusyを制御
            IsBusy = true;
            //メインスレッドのdispatcher
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            //ViewModelの初期化を行う
            Initialize();

            // A null condition is replaced by an empty one, so the rest of the class can use
            // _condition without null checks.
            Condition = in_condition ?? new t_project_basesCondition();

            //選択選択型変数
            if (selectionFormat == (int)ControlEnum.SelectionFormat.CheckBoxType)
            {
                // Only the CheckBoxType value (0) switches to checkbox mode; any other number,
                // including the default 1, keeps the radio mode set by the field initializers.
                IsCheckBoxTypeVisibled = true;
                IsRadioButtonTypeVisibled = false;
            }
            //表示制御処理
            IsNewButtonVisible = addNewButtonFlg > 0  ? true :  false;
            #region システム関連画面取引条件名セット                
            // The converter reads the display name attached to the SystemRelated enum, so the
            // trade-condition label text comes from that enum member, not from this class.
            EnumDisplayNameConverter converter = new EnumDisplayNameConverter(typeof(NameKbnEnum.SystemRelated));

            TradeConditionTitle = converter.ConvertToString(NameKbnEnum.SystemRelated.TradeCondition);
            RaisePropertyChanged("TradeConditionTitle");
            #endregion システム関連画面取引条件名セット

            //ステータスの設定を行う
            StatusDataSource = EnumHelper.ToCollection<ProjectSlipEnum.Status>(true);
            RaisePropertyChanged("StatusDataSource");
            // ヘッダ制御
            if (PeldeRelWindow.CurrentProperties.Contains("LoginInfo"))
            {
                // The login object is cast directly from CurrentProperties; an entry of another
                // type would throw InvalidCastException here, while a null entry is skipped by the
                // next check.
                m_login_users loginuser = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                if (loginuser != null)
                {
                    #region 部門項目表示フラグ
                    // Through the null-conditional operator, a missing m_system_setting makes the
                    // left side null, and null never equals Valid (1), so the department column
                    // stays hidden.
                    IsDepartmentVisible = (loginuser.m_system_setting?.department_flag == (int)ControlEnum.FlagKbn.Valid ? true : false);
                    RaisePropertyChanged("IsDepartmentVisible");
                    #endregion

                    #region 物件項目表示フラグ
                    // The property column shows only when both hold: the all-industry view is off
                    // and property_management_flag is Valid. For example, a flag of 1 with
                    // IsAllIndustryVisible true still hides it.
                    IsPropertyVisible = (!ViewModelBase.IsAllIndustryVisible) && (loginuser.m_system_setting?.property_management_flag == (int)ControlEnum.FlagKbn.Valid ? true : false);
                    RaisePropertyChanged("IsPropertyVisible");
                    #endregion

                    #region 表示制御

                    // 無条件で非表示
                    IsExpirationDateVisible = false;
                    // The expiration column always starts hidden; only ChangeStatusSelection can
                    // show it later, when the status is OrdersReceived.
                    RaisePropertyChanged("IsExpirationDateVisible");
                    #endregion
                    #region 集計名編集取消
                    // The loop runs number from 1 to 4 and reads the property named
                    // slip_header_aggregate_name plus the number by reflection. Number 3 reads
                    // slip_header_aggregate_name3 and stores it at index 2. A null setting yields
                    // null for every slot, and a null property value leaves that slot null. A
                    // missing property name makes GetValue run on a null PropertyInfo and throw.
                    for (int number = (int)ControlEnum.ControlNumber.snum1; number <= (int)ControlEnum.ControlNumber.snum4; number++)
                    {
                        SlipHeaderAggregateTitle[number - 1] = loginuser.m_system_setting?.GetType().GetProperty("slip_header_aggregate_name" + number).GetValue(loginuser.m_system_setting)?.ToString();
                    }
                    // The array is changed in place, so its setter never fires; this explicit
                    // notification is what makes the bindings read the new titles.
                    RaisePropertyChanged("SlipHeaderAggregateTitle");
                    #endregion
                }
            }

            // Default return data: if the dialog closes without a decision, the caller gets
            // ReturnCode OK and ProcessingFlag Normal with no DataClass set. DialogClose adds
            // DataClass only on a successful decide.
            _returnModel = new CommonPageDataCollection()
            {
                ReturnCode = (int)HttpStatusCode.OK
                ,ProcessingFlag = (int)CommonEnums.ProcessingFlags.Normal
            };

            // Busy画面を非表示
            IsBusy = false;
            IsLocked = true;
        }
        #endregion コンストラクタ

        #region ViewModelの初期化を行う

        /// <summary>
        /// ViewModelの初期化を行う
        /// </summary>
        public override void Initialize()
        {
            // 新規登録はコットナビPlanner含む以上
            IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;
            // IsEnabled_AddNew is set from ControlAuthority before base.Initialize runs, so the
            // flag is already in place during base initialization.
            base.Initialize();
        }
        #endregion ViewModelの初期化を行う

        #region Listener

        /// <summary>
        /// Listener
        /// </summary>
        protected void SetListener()
        {
            //検索経結果データ
            if (DspList != null && DspList.Count() > 0)
            {

                // Each row gets its own listener on IsChecked, so checking or unchecking any row
                // re-evaluates whether the decide button can run. Rows in a list assigned later
                // get no listener until SetListener runs again.
                foreach (t_project_bases model in DspList)
                {
                    //Listener設定
                    new PropertyChangedEventListener(model)
                    {
                        {
                            () => model.IsChecked,
                            (s, e) =>
                            {
                                // This uses the backing field, not the ExecCommand getter.
                                // SetDspList reads ExecCommand right after SetListener, which
                                // creates the command before any checkbox can change.
                                _execCommand.RaiseCanExecuteChanged();
                            }
                        }
                    };
                }
            }
        }

        #endregion

        #region ステータス変更
        /// <summary>
        /// ステータス変更
        /// </summary>
        public ViewModelCommand StatusChangedCommand
        {
            get
            {
                if (_statusSelectionChanged == null)
                {
                    // Created lazily on first read, and the same command instance is returned
                    // after that.
                    _statusSelectionChanged = new ViewModelCommand(ChangeStatusSelection);
                }
                return _statusSelectionChanged;
            }
        }
        /// <summary>
        /// 選択したステータス
        /// </summary>
        private void ChangeStatusSelection()
        {
            #region 受注 ルールで有効期限の表示制御実装
            // 受注 ルールで有効期限の表示制御実装
            IsExpirationDateVisible = Condition.status == (int)ProjectSlipEnum.Status.OrdersReceived ? true : false;
            // The expiration column is shown only when Condition.status equals OrdersReceived. The
            // status comes from the SelectedStatus setter, so that setter must run before this
            // command for the check to see the new value.
            RaisePropertyChanged("IsExpirationDateVisible");
            #endregion  受注 ルールで有効期限の表示制御実装
        }
        #endregion

        #region 部門項目表示フラグプロパティ
        /// <summary>
        /// 部門項目表示フラグプロパティ
        /// </summary>
        public bool IsDepartmentVisible
        {
            get
            {
                return _isDepartmentVisible;
            }
            set
            {
                // Like the other flag setters, it raises only on an actual change, so setting the
                // same value twice causes no extra binding refresh.
                if (_isDepartmentVisible != value)
                {
                    _isDepartmentVisible = value;
                    RaisePropertyChanged("IsDepartmentVisible");
                }
            }
        }
        #endregion 部門項目表示フラグプロパティ

        #region 物件項目表示フラグプロパティ
        /// <summary>
        /// 物件項目表示フラグプロパティ
        /// </summary>
        public bool IsPropertyVisible
        {
            get
            {
                return _isPropertyVisible;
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
        #endregion 物件項目表示フラグプロパティ

        #region 産業保存分類表示制御プロパティ
        /// <summary>
        /// 産業保存分類表示制御プロパティ
        /// </summary>
        public bool IsCategoryValidityControl
        {
            // This is computed on every read and has no backing field or change notification, so a
            // view binding to it sees a change in plan only when it reads the value again.
            get
            {
                // 案件情報テーブルの産業分類IDに対しては、ベーシックプラン以上契約のサイトの場合、表示
                return ControlAuthority.IsBasicPlanOver();
            }
        }
        #endregion 産業保存分類表示制御プロパティ

        #region 有効期限表示フラグプロパティ
        /// <summary>
        /// 有効期限表示フラグプロパティ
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
        #endregion 有効期限表示フラグプロパティ

        #region Viewタブの新規追加登録のButton表示プロパティ
        /// <summary>
        /// Viewタブの新規追加登録のButton表示プロパティ
        /// ①案件画面(一覧・詳細)、取引先、商品、物件、従業員、案件が 個別のViewタブ（新規追加・登録ﾎﾞﾀﾝ 表示の場合）
        /// ②案件画面(一覧・詳細)、取引先、商品、物件、従業員、案件が 詳細ViewタブからViewタブをのOに（新規追加・登録ﾎﾞﾀﾝ 表示の場合）
        /// </summary>
        public bool IsNewButtonVisible
        {
            get
            {
                return _isNewButtonVisible;
            }
            set
            {
                if (_isNewButtonVisible == value) return;
                _isNewButtonVisible = value;
                RaisePropertyChanged("IsNewButtonVisible");
            } 

        }
        #endregion Viewタブの新規追加登録のButton表示プロパティ

        #region  新規ボタン活性
        /// <summary>
        /// 新規ボタン活性
        /// </summary>
        public bool IsEnabled_AddNew{
            get
            {
                return _isEnabled_AddNew;
            }
            set
            {
                if (_isEnabled_AddNew == value) return;
                _isEnabled_AddNew = value;
                RaisePropertyChanged("IsEnabled_AddNew");
            }
        }
        #endregion  新規ボタン活性

        #region クリア処理をオーバーライドする
        /// <summary>
        /// クリア処理をオーバーライドする
        /// </summary>
        protected override void ClearClick(EventDeliveryModel model)
        {
            //検索条件または検索結果件数がある場合Yes/Noの確認ダイアログ表示
            if (_condition != null || Totalw != 0)
            {
                //確認ダイアログ表示
                base.ClearClick(model);
            }
            // The clear goes ahead only when the model's DialogResult is Yes, which
            // base.ClearClick sets from the confirmation dialog.
            if (model.DialogResult == DialogResult.Yes)
            {
                //検索エリア内入力内容と検索結果一覧をクリアする
                Condition = new t_project_basesCondition();
                // Condition is replaced before SelectedStatus is set. The SelectedStatus setter
                // writes into _condition, so reversing these two steps would put the status into
                // the discarded condition object.
                RaisePropertyChanged("Condition");

                //選択ステータスを初期状態表示にする
                SelectedStatus = (int)ProjectSlipEnum.Status.All;

                // The total count is reset along with the list, so the result count shown matches
                // the emptied grid.
                Totalw = 0;
                //検索結果一覧をクリアする
                DspList = new List<t_project_bases>();
                // With an empty list IsCanExecuteCheck returns false, so this call disables the
                // decide button after a clear.
                ExecCommand.RaiseCanExecuteChanged();
            }

        }
        #endregion クリア処理をオーバーライドする

        #region 検索処理
        /// <summary>
        /// 検索処理
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                // The command is built once on first read. Its execute action logs the operation
                // first, so every press is logged even when the busy or field checks stop the
                // search.
                return _searchCommand ??
                    (_searchCommand = new ViewModelCommand(() =>
                    {
                        //Eventログ登録
                        AddOperationLog("Z_3_1", "Search", FormTitle + "検索");
                        // A press while a search is still running is ignored, which keeps a second
                        // request from starting before the first one resets IsBusy.
                        if (!IsBusy)
                        {
                            // Any field names left in LostFocusSearchingList block the search. The
                            // names are joined with commas (two entries A and B give "A,B") into
                            // one E0054 message, and the method returns without calling the
                            // service.
                            if (LostFocusSearchingList.Count() != 0)
                            {
                                List<string> erroList = new List<string>();
                                //一覧行で空欄・アクセス不可がある場合
                                erroList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { string.Join(",", LostFocusSearchingList.ToArray()), "" }));
                                // エラー情報表示
                                ShowMessage.ShowMessages(erroList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                return;
                            }
                            SearchList();
                        }
                    }, () =>
                    {
                        // The button's enabled state is delegated to isValidityControl, so WPF
                        // re-queries it through the command's can-execute path, not through this
                        // execute action.
                        return isValidityControl();
                    }));
            }
        }
        /// <summary>
        /// 検索処理
        /// </summary>
        private void SearchList()
        {
            //画面オブジェクトをサービスに渡して、サービスでページを制御出来る様になる
            ProjectBaseServices services = new ProjectBaseServices();
            // Both result holders are captured by the task lambdas below, which replace them. The
            // continuations read the replaced objects, so these assignments exist only as starting
            // values.
            ApiResultModel result = new ApiResultModel();
            ApiResultModel resultRetry = new ApiResultModel();
            //検索処理
            var executer = Task.Run(async () =>
            {
                //Nowローディング
                IsBusy = true;
                // The service call runs on a thread-pool thread, and IsBusy is set from that
                // thread. The first search passes only the condition; the retry below passes a
                // second argument of 0.
                result = await services.GetProjectBasesConditionAsync(_condition);
            });
            // WhenAll over the single task plus ContinueWith runs the continuation whether the
            // task succeeded or failed. It runs on a pool thread, which is why every message box
            // below goes through CurrentDispatcher.Invoke.
            Task.WhenAll(executer).ContinueWith(resultTask =>
            {
                // IsCompleted is true for faulted and canceled tasks as well, so every finished
                // task enters this block and the branches below tell the outcomes apart.
                if (resultTask.IsCompleted)
                {
                    // An exception from the service surfaces here as a faulted task; the user sees
                    // E0070 and the failure is logged under the continuation's method name.
                    if (resultTask.IsFaulted)
                    {
                        //エラー情報表示
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        });
                        //ログ登録
                        Logger.Error(MethodBase.GetCurrentMethod().Name + "案件情報基本検索処理失敗");
                    }
                    else if (result.StatusCode >= (int)HttpStatusCode.InternalServerError)
                    {
                        // Status codes of 500 and above are checked before the 400 range, so a 503
                        // lands here and shows E0033 followed by the server's ErrorMessage, even
                        // when that message is empty.
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        // エラー情報表示
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                    {
                        // Codes from 400 to 499 reach this branch, for example 404. The E0033
                        // message is followed by the server message or, when that is empty, by the
                        // generic E0070 text.
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        // エラー情報表示
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if ("[]".Equals(result.ResponseBody) == false)
                    {
                        // The reply's TotalCount is compared with the configured limit. With a
                        // limit of 1000 and a TotalCount of 1500, the user is asked which result
                        // set to show.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            //検索件数上限に達した場合、どちらを表示するPOPUP画面を表示する
                            DialogResult ret = DialogResult.None;
                            CurrentDispatcher.Invoke(() =>
                            {
                                // Invoke is synchronous, so ret already holds the answer when the
                                // next line checks it; it stays None only if the dialog returns
                                // nothing.
                                ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() }, MessageBoxDefaultButton.Button1);
                            });

                            // The answer No keeps the rows already returned. SetDspList sets
                            // Totalw from TotalCount (1500 in the example) and this line then
                            // overwrites it with the limit (1000), so the order of these two lines
                            // matters.
                            if (ret == DialogResult.No)
                            {
                                SetDspList(result);
                                Totalw = CommonUtility.GetSearchCountLimit();
                            }
                            else
                            {
                                //一覧に出ている、システム最大行数までを再度検索
                                Task executerRetry = Task.Run(async () =>
                                {
                                    //Nowローディング
                                    IsBusy = true;
                                    // Any answer other than No starts a second search with 0 as
                                    // the extra argument, and its outcome is handled entirely by
                                    // the nested continuation.
                                    resultRetry = await services.GetProjectBasesConditionAsync(_condition, 0);
                                });
                                Task.WhenAll(executerRetry).ContinueWith(resultTask2 =>
                                {
                                    // Clears busy state on its own, because the outer continuation
                                    // returns without clearing IsBusy once the retry is started.
                                    if (resultTask2.IsCompleted)
                                    {
                                        if (resultTask2.IsFaulted)
                                        {
                                            //エラー情報表示
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                            });
                                        }
                                        else if (resultRetry.StatusCode >= (int)HttpStatusCode.BadRequest)
                                        {
                                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultRetry.StatusCode);
                                            // エラー情報表示
                                            CurrentDispatcher.Invoke(() =>
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                            });
                                        }
                                        else
                                        {
                                            SetDspList(resultRetry);
                                        }
                                        //Nowローディング
                                        IsBusy = false;
                                    }
                                });
                                // Returning here skips the outer IsBusy reset, so the busy state
                                // stays on until the nested continuation finishes.
                                return;
                            }
                        }
                        else
                        {
                            SetDspList(result);
                        }
                    }
                    else
                    {
                        // A body of exactly "[]" comes here, and SetDspList empties the list and
                        // shows the no-data message. Any other body text, including "[]" with
                        // spaces, takes the branch above.
                        SetDspList(result);
                    }

                    //Nowローディング
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// バリデーションチェックSearchのOK・UPDATE共通の入力内容の半角英数チェック
        /// </summary>
        private bool Validate_Search()
        {
            //半角英数バリデーションリスト
            var harfAlphaNumList = new List<string>();
            //入力チェック
            if (Condition == null) throw new ArgumentException("異常終了が発生しました。");
            // 案件No.
            if (!string.IsNullOrEmpty(Condition.project_code))
            {
                if (!ValidationString.IsAlphaNumChar(Condition.project_code))
                {
                    harfAlphaNumList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, "案件No.", "半角英数字"));
                }
            }

            // 案件名
            if (!string.IsNullOrEmpty(Condition.project_name))
            {
                if (Encoding.GetEncoding("Shift_JIS").GetByteCount(Condition.project_name) > 255)
                {
                    harfAlphaNumList.Add(ShowMessage.GetErrorMessage(MessageError.E0045, "案件名", "1バイト", "255バイト"));
                }
            }

            // 物件
            if (!string.IsNullOrEmpty(Condition.property_code))
            {
                if (!ValidationString.IsAlphaNumChar(Condition.property_code))
                {
                    harfAlphaNumList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, "物件", "半角英数字"));
                }
            }

            // 管理番号
            if (!string.IsNullOrEmpty(Condition.project_manage_code))
            {
                if (!ValidationString.IsAlphaNumChar(Condition.project_manage_code))
                {
                    harfAlphaNumList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, "管理番号", "半角英数字"));
                }
            }

            // 顧客CD
            if (!string.IsNullOrEmpty(Condition.supplier_code))
            {
                if (!ValidationString.IsAlphaNumChar(Condition.supplier_code))
                {
                    harfAlphaNumList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, "得意先", "半角英数字"));
                }
            }
            // 自社担当者
            if (!string.IsNullOrEmpty(Condition.own_staff_cd))
            {
                if (!ValidationString.IsAlphaNumChar(Condition.own_staff_cd))
                {
                    harfAlphaNumList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, "自社担当者", "半角英数字"));
                }
            }

            // 商品
            if (!string.IsNullOrEmpty(Condition.product_cd))
            {
                if (!ValidationString.IsAlphaNumChar(Condition.product_cd))
                {
                    harfAlphaNumList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, "商品", "半角英数字"));
                }
            }

            // 部門
            if (!string.IsNullOrEmpty(Condition.department_cd))
            {
                if (!ValidationString.IsAlphaNumChar(Condition.department_cd))
                {
                    harfAlphaNumList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, "部門", "半角英数字"));
                }
            }

            // 品番/規格
            if (!string.IsNullOrEmpty(Condition.standard_Like))
            {
                if (!ValidationString.IsAlphaNumChar(Condition.standard_Like.Replace(" ", "").Replace("　", "")))
                {
                    harfAlphaNumList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, "品番/規格", "半角英数字"));
                }
            }

            if (harfAlphaNumList != null && harfAlphaNumList.Count() > 0)
            {
                ShowMessage.ShowMessages(harfAlphaNumList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            //エラーがある場合
            if (harfAlphaNumList.Count() != 0) return false;

            return true;
        }

        /// <summary>
        /// 検索結果
        /// </summary>
        private void SetDspList(ApiResultModel result)
        {
            // Only a body that is exactly "[]" counts as empty; anything else is deserialized as a
            // JSON array of project rows.
            if ("[]".Equals(result.ResponseBody) == false)
            {
                // Deserialization creates new row objects, so no IsChecked state carries over from
                // an earlier search.
                this.DspList = JsonConvert.DeserializeObject<List<t_project_bases>>(result.ResponseBody);
                Totalw = result.TotalCount;
                // Listeners must be attached after DspList holds the new rows; attaching before
                // the assignment would watch the old rows.
                SetListener();
                // Reading ExecCommand here also creates the command if it does not exist yet,
                // which the row listeners depend on. It then re-evaluates the decide button
                // against the fresh, unchecked rows.
                ExecCommand.RaiseCanExecuteChanged();
            }
            else
            {
                //取得データ無は処理せず一覧をクリアする
                this.DspList = new List<t_project_bases>();
                // Totalw takes the server's TotalCount even when no rows came back, so the shown
                // count follows the server value.
                Totalw = result.TotalCount;
                CurrentDispatcher.Invoke(() =>
                {
                    // SetDspList is called from the background continuation, so the no-data
                    // message E0008 is marshalled to the UI thread.
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                });
            }

        }
        #endregion 検索処理

        #region 決定ボタン処理

        /// <summary>
        /// 決定
        /// </summary>
        public ListenerCommand<SystemSettingEnum.ReturnType> ExecCommand
        {
            get
            {
                if (_execCommand == null)
                {
                    // The command passes its ReturnType parameter to DialogClose and is enabled
                    // only while IsCanExecuteCheck finds at least one row with IsChecked true. Its
                    // state changes come from the listeners and from the explicit
                    // RaiseCanExecuteChanged calls.
                    _execCommand = new ListenerCommand<SystemSettingEnum.ReturnType>(DialogClose, IsCanExecuteCheck);
                }
                return _execCommand;
            }
        }

        /// <summary>
        /// 決定ボタンアクティブを設定
        /// </summary>
        private bool IsCanExecuteCheck()
        {
            //1個以上選択されている場合
            return DspList.Where(x => x.IsChecked == true).Count() > 0;
        }
        #endregion 決定ボタン処理

        #region アクション

        /// <summary>
        /// 画面を閉じる
        /// </summary>
        public override void DialogClose(SystemSettingEnum.ReturnType param)
        {
            //決定ボタン押下
            if (param == SystemSettingEnum.ReturnType.OK)
            {
                //案件IDが設定されていない場合
                if (_selectedData.id == null || _selectedData.id == 0)
                {
                    // In both modes the decide step requires SelectedData to have a non-null,
                    // non-zero id. If it does not, E0003 is shown and the return keeps the dialog
                    // open without setting any return data.
                    ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "対象" }, MessageBoxDefaultButton.Button1);
                    //ダイアログを開ったままにする
                    return;
                }
                // Checkbox mode returns a new list of every checked row from _dspList (rows 1 and
                // 3 checked give a two-item list). Radio mode returns the single SelectedData
                // object.
                if (IsCheckBoxTypeVisibled)
                {
                    //返却値
                    ReturnModel.DataClass = _dspList.Where(x => x.IsChecked == true).ToList();
                }
                else
                {
                    //返却値
                    ReturnModel.DataClass = _selectedData;
                }
            }
            // Any parameter other than OK skips the return-data step and closes with the defaults
            // set in the constructor.
            base.DialogClose(param);
        }

        #endregion アクション
        #region 集計名1編集取消ボタン操作
        /// <summary>
        /// 集計名1編集取消ボタン操作
        /// </summary>
        public ViewModelCommand EraseAggregate1Command
        {
            get
            {
                // Built once on first read. A press while IsBusy is true is ignored, so aggregate
                // 1 is not reset during a running search; the other three erase commands behave
                // the same way.
                return _eraseAggregate1Command ?? (_eraseAggregate1Command = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        //ボタン押下
                        EraseAggregate1();
                    }
                }));
            }
        }
        #endregion 集計名1編集取消ボタン操作

        #region 集計名2編集取消ボタン操作
        /// <summary>
        /// 集計名2編集取消ボタン操作
        /// </summary>
        public ViewModelCommand EraseAggregate2Command
        {
            get
            {
                return _eraseAggregate2Command ?? (_eraseAggregate2Command = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        //ボタン押下
                        EraseAggregate2();
                    }
                }));
            }
        }
        #endregion 集計名2編集取消ボタン操作

        #region 集計名3編集取消ボタン操作
        /// <summary>
        /// 集計名3編集取消ボタン操作
        /// </summary>
        public ViewModelCommand EraseAggregate3Command
        {
            get
            {
                return _eraseAggregate3Command ?? (_eraseAggregate3Command = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        //ボタン押下
                        EraseAggregate3();
                    }
                }));
            }
        }
        #endregion 集計名3編集取消ボタン操作

        #region 集計名4編集取消ボタン操作
        /// <summary>
        /// 集計名4編集取消ボタン操作
        /// </summary>
        public ViewModelCommand EraseAggregate4Command
        {
            get
            {
                return _eraseAggregate4Command ?? (_eraseAggregate4Command = new ViewModelCommand(() =>
                {
                    if (!IsBusy)
                    {
                        //ボタン押下
                        EraseAggregate4();
                    }
                }));
            }
        }
        #endregion 集計名4編集取消ボタン操作

        #region 集計名1編集取消
        /// <summary>
        /// 集計名1集計名編集取消
        /// </summary>
        private void EraseAggregate1()
        {
            // Resets aggregate type 1 to 0 and empties its name. Only _condition's fields change;
            // this view model raises no notification of its own for them.
            _condition.aggregate_type_1 = (int)ControlEnum.EraseAggregateNameCount.aggregate;
            _condition.aggregate_type_name_1 = string.Empty;
        }
        #endregion 集計名1編集取消

        #region 集計名2編集取消
        /// <summary>
        /// 集計名2集計名編集取消
        /// </summary>
        private void EraseAggregate2()
        {
            // Same reset as for aggregate 1, applied to the second aggregate type and name fields.
            _condition.aggregate_type_2 = (int)ControlEnum.EraseAggregateNameCount.aggregate;
            _condition.aggregate_type_name_2 = string.Empty;
        }
        #endregion 集計名2編集取消

        #region 集計名3編集取消
        /// <summary>
        /// 集計名3集計名編集取消
        /// </summary>
        private void EraseAggregate3()
        {
            // Same reset applied to the third aggregate type and name fields.
            _condition.aggregate_type_3 = (int)ControlEnum.EraseAggregateNameCount.aggregate;
            _condition.aggregate_type_name_3 = string.Empty;
        }

        #endregion 集計名3編集取消

        #region 集計名4編集取消
        /// <summary>
        /// 集計名4集計名編集取消
        /// </summary>
        private void EraseAggregate4()
        {
            // Same reset applied to the fourth aggregate type and name fields.
            _condition.aggregate_type_4 = (int)ControlEnum.EraseAggregateNameCount.aggregate;
            _condition.aggregate_type_name_4 = string.Empty;
        }
        #endregion 集計名4編集取消

        #region 検索
        /// <summary>
        /// チェック確認
        /// </summary>
        /// <param name="procFlag"></param>
        /// <returns></returns>
        private bool IsSearchCheck(int procFlag = 0)
        {

            bool result = false;
            //チェック1個以上
            int ischecked;
            if (DspList == null || DspList.Count == 0)
            {
                return result;
            }
            ischecked = DspList.Where(x => x.IsChecked == true).Count();

            switch (procFlag)
            {
                case 1:
                    if (ischecked > 0)
                    {
                        result = true;
                    }
                    break;
                case 2:
                    //チェック1個
                    if (ischecked == 1)
                    {
                        result = true;
                    }
                    break;

            }
            return result;
        }
        #endregion 検索

        #region ステータスの変数
        /// <summary>
        /// ステータスのプロパティ
        /// </summary>
        public object StatusDataSource
        {
            get { return _statusDataSource; }
            set
            {
                // The data source is compared by reference, so only assigning a different
                // collection object notifies the view.
                if (_statusDataSource != value)
                {
                    this._statusDataSource = value;
                    RaisePropertyChanged("StatusDataSource");
                }
            }
        }
        #endregion

        #region 選択されたステータスの変数
        /// <summary>
        /// 選択されたステータスのプロパティ
        /// </summary>
        public object SelectedStatus
        {
            get { return _selectedStatus; }
            set
            {
                // The value is an object, so a boxed number assigned twice is a new box each time
                // and passes this reference check. For example, ClearClick assigning the All value
                // always runs the full setter.
                if (_selectedStatus == value) return;
                _selectedStatus = value;
                // Status is reset to All first, so any value that cannot be matched or parsed
                // below leaves the condition searching all statuses.
                _condition.status = (int)ProjectSlipEnum.Status.All;
                if (value != null)
                {
                    // The exact type must be KeyValuePair of two strings. Other pair types and
                    // plain values go to the dictionary lookup in the else branch.
                    if (typeof(KeyValuePair<string, string>) == value.GetType())
                    {
                        if (string.IsNullOrEmpty(((KeyValuePair<string, string>)_selectedStatus).Key) == false)
                        {
                            int id = 0;
                            // The key is parsed as an int and stored as a byte: key "3" gives
                            // status 3, and key "x" fails TryParse and leaves All. The byte cast
                            // keeps only the low 8 bits, so keys are expected to lie in 0 to 255.
                            if (int.TryParse(((KeyValuePair<string, string>)_selectedStatus).Key, out id))
                            {
                                _condition.status = (byte)id;
                            }
                        }
                    }
                    else
                    {
                        // StatusDataSource is cast to a dictionary of strings, which throws if the
                        // collection is of another type. Entries are matched on their Value text
                        // against value.ToString(), not on the key.
                        var selectData = ((IDictionary<string, string>)StatusDataSource).Where(x => x.Value.Equals(value.ToString()));//選択した要素のデータ
                        if (selectData != null)
                        {
                            // When nothing matches, FirstOrDefault gives a pair with a null key,
                            // so status becomes 0 through the "0" fallback and the stored
                            // selection becomes a pair of nulls.
                            KeyValuePair<string, string> setData = selectData.FirstOrDefault();
                            // byte.Parse throws for a key that is not a number in 0 to 255, for
                            // example "300" or "abc". Unlike the TryParse branch above, a bad key
                            // here is not silently ignored.
                            _condition.status = byte.Parse(string.IsNullOrEmpty(setData.Key) ? "0" : setData.Key);
                            // The raw value is replaced by the matching pair, so later reads of
                            // SelectedStatus and the next set see the KeyValuePair form handled by
                            // the first branch.
                            _selectedStatus = new KeyValuePair<string, string>(setData.Key, setData.Value);
                        }

                    }
                }
                RaisePropertyChanged("SelectedStatus");
            }
        }
        #endregion

        #region 集計名編集取消
        /// <summary>
        /// 集計名編集取消
        /// </summary>
        public String[] SlipHeaderAggregateTitle
        {
            get { return _slipHeaderAggregateTitle; }
            set
            {

                // Reference check only: changing an element in place does not raise, which is why
                // the constructor raises SlipHeaderAggregateTitle by hand after filling the array.
                if (_slipHeaderAggregateTitle == value) return;
                _slipHeaderAggregateTitle = value;
                RaisePropertyChanged("SlipHeaderAggregateTitle");
            }
        }

        #endregion 集計名編集取消

        #region 取引条件
        /// <summary>
        /// 取引条件のプロパティ
        /// </summary>
        public string TradeConditionTitle
        {
            get { return _tradeConditionTitle; }
            set
            {
                // String equality here compares content, so setting the same label text again does
                // not notify.
                if (_tradeConditionTitle == value) return;
                _tradeConditionTitle = value;
                RaisePropertyChanged("TradeConditionTitle");
            }
        }
        #endregion 取引条件

        #region チェックボックスタイプ
        /// <summary>
        /// チェックボックスタイプ
        /// </summary>
        public bool IsCheckBoxTypeVisibled
        {
            get
            {
                return _isCheckBoxTypeVisibled;
            }
            set
            {
                // The checkbox and radio flags are independent properties. The constructor sets
                // both so that exactly one mode is on, and DialogClose and the SelectedData setter
                // read them to decide how selection and return data work.
                if (_isCheckBoxTypeVisibled == value) return;
                _isCheckBoxTypeVisibled = value;
                RaisePropertyChanged("IsCheckBoxTypeVisibled");
            }
        }
        #endregion チェックボックスタイプ

        #region ラジオボタンタイプ
        /// <summary>
        /// ラジオボタンタイプ
        /// </summary>
        public bool IsRadioButtonTypeVisibled
        {
            get
            {
                return _isRadioButtonTypeVisibled;
            }
            set
            {
                if (_isRadioButtonTypeVisibled == value) return;
                _isRadioButtonTypeVisibled = value;
                RaisePropertyChanged("IsRadioButtonTypeVisibled");
            }
        }
        #endregion ラジオボタンタイプ

        #region 画面制御用の定数
        /// <summary>
        /// 画面制御用の定数
        /// </summary>
        private static class ControlEnum
        {
            /// <summary>
            /// 選択形式（0：チェックボックスで複数選択、1：ラジオボタンで単一選択）
            /// </summary>
            public enum SelectionFormat
            {
                /// <summary>
                /// Compared with the constructor's selectionFormat argument: 0 turns on checkbox
                /// multi-select, and any other value leaves radio single-select.
                /// </summary>
                CheckBoxType = 0,
                RadioButtonType = 1,
            }

            /// <summary>
            /// システム設定のフラグ区分
            /// </summary>
            public enum FlagKbn
            {
                Invalid = 0,
                /// <summary>
                /// Compared with the system-setting flags department_flag and
                /// property_management_flag; only 1 shows the matching column.
                /// </summary>
                Valid = 1,
            }

            /// <summary>
            /// 伝票集計区分の番号（1～4）
            /// </summary>
            public enum ControlNumber
            {
                /// <summary>
                /// Only the loop bounds are named: the constructor iterates 1, 2, 3, 4 and maps
                /// each to array index number minus 1 and to the matching
                /// slip_header_aggregate_name property.
                /// </summary>
                snum1 = 1,
                snum4 = 4,
            }

            /// <summary>
            /// 集計区分を取り消したときの値
            /// </summary>
            public enum EraseAggregateNameCount
            {
                /// <summary>
                /// The value written to each aggregate_type field when an erase command clears that
                /// aggregate.
                /// </summary>
                aggregate = 0,
            }
        }
        #endregion 画面制御用の定数
    }

    /// <summary>
    /// 選択ウィンドウの開き方（Z_3_1ViewModel の選択形式）
    /// </summary>
    public enum Z_3_1WindowControl
    {
        /// <summary>ラジオボタンで単一選択</summary>
        シングルオープン = 1,
    }
}
