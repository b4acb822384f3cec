/*
 * Runs a search dialog over purchase records and returns the row the user picks. The constructor
 * seeds the shared search condition and the status choices. It also reads the login settings to
 * decide which optional fields and aggregate titles are shown. SearchCommand sends the current
 * _condition to PurchaseBaseServices on a worker task. The task's continuation reports errors,
 * asks whether to fetch past the search count limit, and passes the response to SetDspList, which
 * fills DspList and Totalw. Picking a row toggles its check mark and enables commit, and
 * DialogClose with OK puts that row into ReturnModel.DataClass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using PeldeRel.Infrastructures;
using PeldeRel.Views;
using Livet.Commands;
using Livet.Messaging;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Reflection;
using System.Threading.Tasks;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 購買入力検索ダイアログ ViewModel
    /// Z_3_2
    /// </summary>
    public class Z_3_2ViewModel : DialogViewModelBase
    {
        /// <summary>
        /// ステータスコンボボックスDataSource
        /// </summary>
        private object _statusDataSource;

        /// <summary>
        /// ステータスコンボボックス選択値
        /// </summary>
        private object _selectedStatus;

        /// <summary>
        /// 部門Visible
        /// </summary>
        private bool _isDepartmentVisible;

        /// <summary>
        /// 返却データ
        /// </summary>
        private Models.Common.CommonPageDataCollection _returnModel = new Models.Common.CommonPageDataCollection();

        /// <summary>
        /// 物件Visible
        /// </summary>
        private bool _isPropertyVisible;

        /// <summary>
        /// 伝票ヘッダ集計
        /// </summary>
        private string[] _slipHeaderAggregateTitle = new string[] { "", "", "", "" };

        /// <summary>
        /// コマンド
        /// </summary>
        private ViewModelCommand _searchCommand;
        /// <summary>
        /// One command per aggregate slot, 1 to 4; each is built on its first read and clears the
        /// matching code and name pair on _condition.
        /// </summary>
        private ViewModelCommand _eraseAggregate1Command;
        private ViewModelCommand _eraseAggregate2Command;
        private ViewModelCommand _eraseAggregate3Command;
        private ViewModelCommand _eraseAggregate4Command;

        /// <summary>
        /// Backing list for the result grid; it is always replaced with a new list rather than
        /// edited, so the setter's reference check lets every replacement notify the view.
        /// </summary>
        private List<t_purchase_bases> _dspList = new List<t_purchase_bases>();
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// Starts as an empty placeholder row; DialogClose checks its id before returning it.
        /// </summary>
        private t_purchase_bases _selectedData = new t_purchase_bases();
        /// <summary>
        /// The search condition shared by SearchList, the erase methods and the SelectedStatus
        /// setter; replacing it through Condition changes what the next search sends.
        /// </summary>
        private t_purchase_basesCondition _condition = new t_purchase_basesCondition();
        /// <summary>
        /// Starts true, but the constructor overwrites it from addNewButtonFlg.
        /// </summary>
        private bool _isNewButtonVisible = true;
        private ViewModelCommand _statusSelectionChanged;
        /// <summary>
        /// Both enable flags are overwritten in Initialize: add-new follows
        /// ControlAuthority.IsNewDataMakeControl, and commit stays off until a row is selected.
        /// </summary>
        private bool _isEnabled_AddNew = true;
        private bool _isEnabled_Commit = true;
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Z_3_2ViewModel()
        {
        }

        /// <summary>
        /// A null in_condition becomes an empty condition, and the new button shows only when
        /// addNewButtonFlg is above 0, so the default of 0 hides it.
        /// </summary>
        public Z_3_2ViewModel(t_purchase_basesCondition in_condition, int addNewButtonFlg = 0)
        {
            // Busy is held for the whole setup so the busy-gated commands ignore input until the
            // settings are loaded; IsLocked is set once setup ends.
            IsBusy = true;
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
            Condition = in_condition != null ? in_condition : new t_purchase_basesCondition();
            IsNewButtonVisible = addNewButtonFlg > 0;
            StatusDataSource = EnumHelper.ToCollection<PurchaseSlipEnum.Status>(true);
            RaisePropertyChanged("StatusDataSource");
            // Without a LoginInfo entry, or with a null one, both visibility flags stay false and
            // the four aggregate titles keep their empty-string defaults.
            if (PeldeRelWindow.CurrentProperties.Contains("LoginInfo"))
            {
                var LoginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                if (LoginInfo != null)
                {
                    // A null m_system_setting makes the comparison false, so the department field
                    // stays hidden.
                    IsDepartmentVisible = LoginInfo.m_system_setting?.department_flag == 1;
                    this.RaisePropertyChanged("IsDepartmentVisible");
                    // The property field needs IsAllIndustryVisible to be false and
                    // property_management_flag to be 1; for example, flag 1 with
                    // IsAllIndustryVisible true still hides it.
                    IsPropertyVisible = !IsAllIndustryVisible && LoginInfo.m_system_setting?.property_management_flag == 1;
                    this.RaisePropertyChanged("IsPropertyVisible");
                    // Setting number i fills array index i - 1, so aggregate 1 goes to index 0 and
                    // aggregate 4 to index 3.
                    for (int i = 1; i <= 4; i++)
                    {
                        // Reads slip_header_aggregate_name1 to 4 by reflection, so the settings
                        // type must expose all four names. A null m_system_setting or a null name
                        // leaves the title null.
                        SlipHeaderAggregateTitle[i - 1] = LoginInfo.m_system_setting?.GetType().GetProperty("slip_header_aggregate_name" + i).GetValue(LoginInfo.m_system_setting)?.ToString();
                    }
                    // The elements were written in place, which the setter's reference check
                    // cannot see, so the change is raised by hand.
                    this.RaisePropertyChanged("SlipHeaderAggregateTitle");
                }
            }
            _returnModel = new Models.Common.CommonPageDataCollection() { ReturnCode = 9, ProcessingFlag = 2 };
            IsBusy = false;
            IsLocked = true;
        }
        #endregion コンストラクタ
        /// <summary>
        /// Sets the enable flags before base.Initialize runs: add-new follows the user's authority,
        /// and commit stays off until a row is selected.
        /// </summary>
        public override void Initialize()
        {
            IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;
            IsEnabled_Commit = false;
            base.Initialize();
        }

        /// <summary>
        /// base.ClearClick is skipped only when _condition is null and Totalw is 0; otherwise it
        /// runs first, and the reset below happens only if model.DialogResult ends up Yes.
        /// </summary>
        protected override void ClearClick(EventDeliveryModel model)
        {
            if (!(_condition == null && Totalw == 0))
            {
                base.ClearClick(model);
            }
            if (model.DialogResult == DialogResult.Yes)
            {
                // Resets everything to the empty state: a new condition, status 0, Totalw 0, an
                // empty list and commit disabled.
                Condition = new t_purchase_basesCondition();
                RaisePropertyChanged("Condition");
                // The boxed 0 is not a KeyValuePair, so the SelectedStatus setter looks it up by
                // display text in StatusDataSource and sets the new condition's status from the
                // match, or to 0 when nothing matches.
                SelectedStatus = 0;
                Totalw = 0;
                DspList = new List<t_purchase_bases>();
                IsEnabled_Commit = false;
            }
        }
        /// <summary>
        /// 1.コマンドからメソッドを参照
        /// </summary>
        #region 集計１クリアコマンド
        public ViewModelCommand EraseAggregate1Command
        {
            get
            {
                return _eraseAggregate1Command
                    ?? (_eraseAggregate1Command = new ViewModelCommand(() =>
                    {
                        // Ignored while a search runs; all four erase commands use this same
                        // guard.
                        if (!IsBusy)
                        {
                            EraseAggregate1();
                        }
                    }));
            }
        }
        #endregion
        #region 集計２クリアコマンド
        public ViewModelCommand EraseAggregate2Command
        {
            get
            {
                return _eraseAggregate2Command
                    ?? (_eraseAggregate2Command = new ViewModelCommand(() =>
                    {
                        if (!IsBusy)
                        {
                            EraseAggregate2();
                        }
                    }));
            }
        }
        #endregion
        #region 集計３クリアコマンド
        public ViewModelCommand EraseAggregate3Command
        {
            get
            {
                return _eraseAggregate3Command
                    ?? (_eraseAggregate3Command = new ViewModelCommand(() =>
                    {
                        if (!IsBusy)
                        {
                            EraseAggregate3();
                        }
                    }));
            }
        }
        #endregion
        #region 集計４クリアコマンド
        public ViewModelCommand EraseAggregate4Command
        {
            get
            {
                return _eraseAggregate4Command
                    ?? (_eraseAggregate4Command = new ViewModelCommand(() =>
                    {
                        if (!IsBusy)
                        {
                            EraseAggregate4();
                        }
                    }));
            }
        }
        #endregion

        /// <summary>
        /// 2.コマンドいったメソッド内処理量多い場合はメソッド作成
        /// </summary>
        #region 集計１クリア処理
        private void EraseAggregate1()
        {
            // Clears both the code and the display name of aggregate 1 on the shared condition,
            // and no PropertyChanged is raised here for Condition; the other three erase methods
            // do the same for their own slot.
            _condition.aggregate_type_1 = 0;
            _condition.aggregate_type_name_1 = string.Empty;
        }
        #endregion
        #region 集計２クリア処理
        private void EraseAggregate2()
        {
            _condition.aggregate_type_2 = 0;
            _condition.aggregate_type_name_2 = string.Empty;
        }
        #endregion
        #region 集計３クリア処理
        private void EraseAggregate3()
        {
            _condition.aggregate_type_3 = 0;
            _condition.aggregate_type_name_3 = string.Empty;
        }
        #endregion
        #region 集計４クリア処理
        private void EraseAggregate4()
        {
            _condition.aggregate_type_4 = 0;
            _condition.aggregate_type_name_4 = string.Empty;
        }
        #endregion

        #region 検索ボタンコマンド
        public ViewModelCommand SearchCommand
        {
            get
            {
                // The command is built once on first read, and its CanExecute is delegated to
                // isValidityControl.
                return _searchCommand
                    ?? (_searchCommand = new ViewModelCommand(() =>
                    {
                        // The log entry is written before the busy check, so a click during a
                        // running search is logged even though it does nothing.
                        AddOperationLog("Z_3_2", "Search", FormTitle + "検索");
                        if (!IsBusy)
                        {
                            // Any field still being looked up after losing focus blocks the
                            // search; the names of those fields are joined with commas into one
                            // E0054 message.
                            if (LostFocusSearchingList.Count() > 0)
                            {
                                List<string> messages = new List<string>();
                                messages.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0054, string.Join(",", LostFocusSearchingList.ToArray()), ""));
                                PeldeRel.Helpers.ShowMessage.ShowMessages(messages, MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                return;
                            }
                            SearchList();
                        }
                    }, () => isValidityControl()));
            }
        }
        #endregion

        #region 検索処理
        /// <summary>
        /// 検索メソッド
        /// </summary>
        private void SearchList()
        {
            // The continuations below capture both result holders: result is filled by the first
            // call, and resultRetry only by the second call after the limit question.
            PurchaseBaseServices services = new PurchaseBaseServices();
            ApiResultModel result = new ApiResultModel(); //一覧データ取得用返却変数
            ApiResultModel resultRetry = new ApiResultModel(); //2度目の検索用返却変数

            // The worker sets IsBusy and then awaits the service call with the shared _condition.
            var task = Task.Run(async () =>
            {
                //busy開始
                IsBusy = true;
                result = await services.GetPurchaseBasesConditionAsync(_condition);
            });
            // The continuation is not bound to the UI thread, so every message box below is
            // marshalled through CurrentDispatcher.Invoke.
            Task.WhenAll(task).ContinueWith(resultTask =>
            {
                // Commit is switched off for every outcome, so a row has to be picked again after
                // each search.
                IsEnabled_Commit = false;
                // A continuation made this way runs only after the task has finished, so
                // IsCompleted is true here for success, fault and cancellation alike; IsFaulted
                // tells a fault apart.
                if (resultTask.IsCompleted)
                {
                    // On a fault, result is still the empty model created above, so the status
                    // checks are skipped and control drops to the IsBusy reset at the end.
                    if (resultTask.IsFaulted)
                    {
                        //タスク異常終了時
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            PeldeRel.Helpers.ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0070);
                        }));
                        Logger.Error(MethodBase.GetCurrentMethod().Name + "購買情報基本検索処理失敗");
                        //ここでbusyを閉じてはいけない
                        //いくつか処理が残っているのでそちらを通って閉じてほしい
                    }
                    else if (result.StatusCode >= 500)
                    {
                        //システムエラー時
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        // Status 500 or above shows the generic search-failed text followed by the
                        // server's ErrorMessage as given.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0033, "検索"));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        }));
                        //ここでbusyを閉じてはいけない
                        //いくつか処理が残っているのでそちらを通って閉じてほしい
                    }
                    else if (result.StatusCode >= 400)
                    {
                        //業務エラー
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        // Status 400 to 499 adds the server's ErrorMessage when present and E0070
                        // otherwise; for example, a 404 with an empty ErrorMessage shows E0033 and
                        // then E0070.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0033, "検索"));
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0070, null));
                        }
                        CurrentDispatcher.Invoke((Action)(() =>
                        {
                            PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        }));
                    }
                    else if(result.ResponseBody != "[]")
                    {
                        // Compares the server-reported TotalCount with the client limit; with a
                        // limit of 1000, a TotalCount of 1500 asks the user, while 800 goes
                        // straight to SetDspList.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            //LIMITを超えた
                            //メッセージ表示
                            DialogResult ret = DialogResult.None;
                            // Invoke blocks this thread until the question is answered, so ret
                            // holds the answer when the check below runs.
                            CurrentDispatcher.Invoke((Action)(() =>
                            {
                                ret = PeldeRel.Helpers.ShowMessage.ShowQuestionMessages(PeldeRel.Enums.MessageQuestion.Q0018, CommonUtility.GetSearchCountLimit().ToString());
                            }));
                            // On No the rows from the first response are shown, and Totalw is set
                            // to the limit, replacing the TotalCount that SetDspList has just
                            // stored.
                            if (ret == DialogResult.No)
                            {
                                SetDspList(result);
                                Totalw = CommonUtility.GetSearchCountLimit();
                            }
                            else
                            {
                                //もう一回検索
                                var taskRetry = Task.Run(async () =>
                                {
                                    //busy開始
                                    IsBusy = true;
                                    // The second call passes 0 as an extra argument; its result
                                    // goes through similar fault and status checks, but any status
                                    // of 400 or more shows only E0070, without the server text.
                                    resultRetry = await services.GetPurchaseBasesConditionAsync(_condition, 0);
                                });
                                Task.WhenAll(taskRetry).ContinueWith(resultTask2 =>
                                {
                                    if (resultTask2.IsCompleted)
                                    {
                                        // 結果
                                        if (resultTask2.IsFaulted)
                                        {
                                            // タスク異常終了時
                                            CurrentDispatcher.Invoke((Action)(() =>
                                            {
                                                PeldeRel.Helpers.ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0070);
                                            }));
                                            //ここでbusyを閉じてはいけない
                                            //いくつか処理が残っているのでそちらを通って閉じてほしい
                                        }
                                        else if (resultRetry.StatusCode >= 400)
                                        {
                                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultRetry.StatusCode);
                                            CurrentDispatcher.Invoke((Action)(() =>
                                            {
                                                PeldeRel.Helpers.ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0070);
                                            }));
                                            //ここでbusyを閉じてはいけない
                                            //いくつか処理が残っているのでそちらを通って閉じてほしい
                                        }
                                        else
                                        {
                                            // SetDspList also handles an empty "[]" body from the
                                            // retry by showing the no-data message.
                                            SetDspList(resultRetry);
                                        }
                                        // Busy is cleared inside the retry continuation, because
                                        // the outer continuation returns before reaching its own
                                        // reset.
                                        IsBusy = false;
                                    }
                                });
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
                        // Only an empty "[]" body reaches this branch; SetDspList then shows the
                        // no-data message with an empty list.
                        SetDspList(result);
                    }

                    // Skipped on the limit-exceeded Yes path, so busy stays set until the retry
                    // result arrives.
                    IsBusy = false;
                }
            });
        }

        //検索条件のチェック
        private bool Validate_Search()
        {
            // Collects every failing field into one list so that all problems appear in a single
            // box; returns true only when none failed.
            var messages = new List<string>();

            // A null condition is thrown as an exception rather than reported as a message.
            if (Condition == null)
            {
                throw new ArgumentException("異常終了が発生しました。");
            }

            //購買№
            if (!String.IsNullOrEmpty(Condition.purchase_code) && !PeldeRel.Helpers.ValidationString.IsAlphaNumChar(Condition.purchase_code))
            {
                // Each code field may be left empty; when filled, it must pass IsAlphaNumChar, and
                // this check repeats for every code field below.
                messages.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0038, "購買No.", "半角英数字"));
            }

            //案件
            if (!String.IsNullOrEmpty(Condition.project_code) && !PeldeRel.Helpers.ValidationString.IsAlphaNumChar(Condition.project_code))
            {
                messages.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0038, "案件", "半角英数字"));
            }
            //物件名
            if (!String.IsNullOrEmpty(Condition.property_name) && Encoding.GetEncoding("Shift_JIS").GetByteCount(Condition.property_name) > 40)
            {
                // The property name is limited by its Shift_JIS byte count, not its character
                // count: 20 full-width characters take 40 bytes and pass, 21 take 42 and fail, and
                // 40 half-width characters pass.
                messages.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0045, "物件名", "1バイト", "40バイト"));
            }

            //仕入先
            if (!String.IsNullOrEmpty(Condition.supplier_cd) && !PeldeRel.Helpers.ValidationString.IsAlphaNumChar(Condition.supplier_cd))
            {
                messages.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0038, "仕入先", "半角英数字"));
            }

            //納入先
            if (!String.IsNullOrEmpty(Condition.d_supplier_cd) && !PeldeRel.Helpers.ValidationString.IsAlphaNumChar(Condition.d_supplier_cd))
            {
                messages.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0038, "納入先", "半角英数字"));
            }

            //管理番号
            if (!String.IsNullOrEmpty(Condition.purchase_manage_code) && !PeldeRel.Helpers.ValidationString.IsAlphaNumChar(Condition.purchase_manage_code))
            {
                messages.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0038, "管理番号", "半角英数字"));
            }
            //自社担当者
            if (!String.IsNullOrEmpty(Condition.staff_cd) && !PeldeRel.Helpers.ValidationString.IsAlphaNumChar(Condition.staff_cd))
            {
                messages.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0038, "自社担当者", "半角英数字"));
            }
            //商品
            if (!String.IsNullOrEmpty(Condition.product_cd) && !PeldeRel.Helpers.ValidationString.IsAlphaNumChar(Condition.product_cd))
            {
                messages.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0038, "商品", "半角英数字"));
            }

            //部門
            if (!String.IsNullOrEmpty(Condition.department_cd) && !PeldeRel.Helpers.ValidationString.IsAlphaNumChar(Condition.department_cd))
            {
                messages.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0038, "部門", "半角英数字"));
            }

            //品番/規格
            if (!String.IsNullOrEmpty(Condition.standard_Like) && !PeldeRel.Helpers.ValidationString.IsAlphaNumChar(Condition.standard_Like.Replace(" ", "").Replace("　", "")))
            {
                // Half-width and full-width spaces are removed before the check, so spaces inside
                // the value do not count against it.
                messages.Add(PeldeRel.Helpers.ShowMessage.GetErrorMessage(PeldeRel.Enums.MessageError.E0038, "品番/規格", "半角英数字"));
            }

            if (messages != null && messages.Count() > 0)
            {
                // The messages are shown here, before the result is returned, so callers get only
                // the boolean.
                Helpers.ShowMessage.ShowMessages(messages, MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);

            }
            if (messages.Count() != 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        #endregion

        #region プロパティ
        /// <summary>
        /// 部門Visible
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

        /// <summary>
        /// 物件Visible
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

        /// <summary>
        /// 新規ボタンフラグ
        /// </summary>
        public bool IsNewButtonVisible
        {
            get
            {
                return _isNewButtonVisible;
            }
            set
            {
                if (_isNewButtonVisible == value)
                    return;

                _isNewButtonVisible = value;
                RaisePropertyChanged("IsNewButtonVisible");
            }
        }

        /// <summary>
        /// 新規ボタン使用可否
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
                    return;

                _isEnabled_AddNew = value;
                RaisePropertyChanged("IsEnabled_AddNew");
            }
        }

        /// <summary>
        /// ステータスコンボボックスDataSource
        /// </summary>
        public object StatusDataSource
        {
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
        /// Accepts either a KeyValuePair from the combo box or another value that is matched
        /// against the display texts, and keeps _condition.status in step with it.
        /// </summary>
        public object SelectedStatus
        {
            get
            {
                return _selectedStatus;
            }

            set
            {
                // The comparison is by reference on object, so a newly boxed value such as 0
                // always gets past it.
                if (_selectedStatus == value)
                    return;

                _selectedStatus = value;
                // Status is reset to 0 first, so a null value, an empty key or a non-numeric key
                // all leave it at 0.
                _condition.status = 0;

                if (value != null)
                {
                    if (typeof(KeyValuePair<string, string>) == value.GetType())
                    {
                        if (!String.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                        {
                            int temp = 0;
                            // For example, a pair with Key "2" sets the status to 2.
                            if (Int32.TryParse(((KeyValuePair<string, string>)value).Key, out temp))
                            {
                                _condition.status = (byte)temp;
                            }
                        }
                    }
                    else
                    {
                        // StatusDataSource must be an IDictionary<string, string> here; the first
                        // entry whose Value equals value.ToString() is used.
                        var tmp = ((IDictionary<string, string>)StatusDataSource).Where(x => x.Value.Equals(value.ToString()));
                        if (tmp != null)
                        {
                            // With no match, FirstOrDefault yields a pair with a null Key, so the
                            // status becomes 0 and the stored selection becomes an empty pair.
                            KeyValuePair<string, string> result = tmp.FirstOrDefault();
                            _condition.status = byte.Parse(String.IsNullOrEmpty(result.Key) ? "0" : result.Key);
                            _selectedStatus = new KeyValuePair<string, string>(result.Key, result.Value);
                        }
                    }
                }
                RaisePropertyChanged("SelectedStatus");
            }
        }

        /// <summary>
        /// 伝票ヘッダ集計名称
        /// </summary>
        public string[] SlipHeaderAggregateTitle
        {
            get
            {
                return _slipHeaderAggregateTitle;
            }
            set
            {
                if (_slipHeaderAggregateTitle == value)
                    return;

                _slipHeaderAggregateTitle = value;
                RaisePropertyChanged("SlipHeaderAggregateTitle");
            }
        }

        /// <summary>
        /// 検索条件
        /// </summary>
        public t_purchase_basesCondition Condition
        {
            get { return _condition; }
            set
            {
                if (_condition == value)
                    return;

                _condition = value;
                RaisePropertyChanged("Condition");
            }
        }

        /// <summary>
        /// 検索結果
        /// </summary>
        public List<t_purchase_bases> DspList
        {
            get { return _dspList; }
            set
            {
                if (_dspList == value)
                    return;

                _dspList = value;
                RaisePropertyChanged("DspList");
            }
        }

        /// <summary>
        /// 選択したデータ
        /// </summary>
        public t_purchase_bases SelectedData
        {
            get { return _selectedData; }
            set
            {
                if (_selectedData == value)
                    return;

                _selectedData = value;
                // Picking a different row flips its IsChecked and enables commit; picking the same
                // instance again returns early above, so it does not toggle back, and a null
                // selection leaves commit unchanged.
                if (_selectedData != null)
                {
                    _selectedData.IsChecked = !_selectedData.IsChecked;
                    IsEnabled_Commit = true;
                }
                RaisePropertyChanged("SelectedData");
            }
        }
        /// <summary>
        /// 決定ボタン使用不可フラグ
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
                    return;

                _isEnabled_Commit = value;
                RaisePropertyChanged("IsEnabled_Commit");
            }
        }
        #endregion プロパティ

        /// <summary>
        /// 決定ボタン押下イベント
        /// </summary>
        /// <param name="param"></param>
        public override void DialogClose(Enums.SystemSettingEnum.ReturnType param)
        {
            // Only OK needs a selection; every other return type goes straight to the base close.
            if (param == Enums.SystemSettingEnum.ReturnType.OK)
            {
                // Without a row whose id is set and non-zero, the error is shown and the method
                // returns before base.DialogClose, so the dialog stays open.
                if (_selectedData == null || _selectedData.id == null || _selectedData.id == 0)
                {
                    PeldeRel.Helpers.ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0003, "対象");
                    return;
                }
                else
                {
                    ReturnModel.DataClass = _selectedData;
                }
            }
            base.DialogClose(param);
        }

        /// <summary>
        /// 選択チェック
        /// </summary>
        /// <param name="procFlag">処理フラグ 0:チェック無し 1:複数可能 2:単数</param>
        /// <returns></returns>
        private bool IsSearchCheck(int procFlag = 0)
        {
            // procFlag 0, or any value other than 1 and 2, gives false, and so does a null or
            // empty list.
            bool isCheck = false;
            if (DspList == null || DspList.Count == 0)
            {
                return isCheck;
            }

            // For example, three rows with two checked return true for flag 1 and false for flag
            // 2.
            int cnt = DspList.Where(x => x.IsChecked).Count();
            switch (procFlag)
            {
                case 1:
                    //１つでもチェックすればOK
                    if (cnt > 0)
                    {
                        isCheck = true;
                    }
                    break;
                case 2:
                    //１つだけチェックすればOK
                    if (cnt == 1)
                    {
                        isCheck = true;
                    }
                    break;
                default:
                    break;
            }
            return isCheck;
        }
        /// <summary>
        /// 表示Listに結果を格納する
        /// </summary>
        /// <param name="result"></param>
        private void SetDspList(ApiResultModel result)
        {
            // An empty JSON array clears the list, still copies TotalCount into Totalw, and shows
            // E0008 on the UI thread.
            if (result.ResponseBody == "[]")
            {
                DspList = new List<t_purchase_bases>();
                Totalw = result.TotalCount;
                CurrentDispatcher.Invoke((Action)(() =>
                {
                    PeldeRel.Helpers.ShowMessage.ShowErrorMessages(PeldeRel.Enums.MessageError.E0008);
                }));
                return;
            }
            // Any other body is parsed as a JSON array of t_purchase_bases, and the new list
            // replaces the old one so the grid is notified.
            DspList = JsonConvert.DeserializeObject<List<t_purchase_bases>>(result.ResponseBody);
            Totalw = result.TotalCount;
        }
    }
}
