/*
 * Runs the shared flow of the closing-cancel screens and leaves row and condition types, services,
 * names and condition fields to subclasses through the abstract members. Initialize loads the
 * closing limits and the closing-day group on a worker thread. The month and day properties then
 * rebuild ConditionClosingDate, the date that search and execution both use. SearchClosingCancel
 * validates, fetches rows and offers a full fetch past the search limit; SetClosingCancelList
 * deserializes the rows and watches their check boxes. ExecutionCommand posts the checked row ids,
 * and ShowResultDialog reports the result, clears the checks and searches again, with IsBusy set
 * for each request and cleared in its continuation.
 */
using PeldeRel.Enums;
using static PeldeRel.Enums.ClosingEnum;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 締め取消し（D_2_3 請求・G_3_1 支払）のViewModelの基底
    /// 画面ごとに異なるのは行・検索条件の型、呼び出すサービス、名称だけ
    /// </summary>
    public abstract class ClosingCancelViewModelBase<TRow, TCondition> : ViewModelBase
        where TRow : NotificationObject
        where TCondition : NotificationObject, new()
    {
        #region Propertys
        /// <summary>
        /// クリア後のメッセージ
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel("表示している検索条件と検索結果", "クリア");

        /// <summary>
        /// 締め取消し結果
        /// </summary>
        private ClosingReleaseResult _closingCancelResult = null;

        /// <summary>
        /// 締め日
        /// </summary>
        private DateTime? _closingTime = null;

        /// <summary>
        /// ウィンドウ名
        /// </summary>
        private readonly string myWindowName;

        /// <summary>
        /// 取引先の呼び名（得意先・仕入先）
        /// </summary>
        private readonly string partnerName;

        /// <summary>
        /// 締日月・締日日・締日有効のプロパティ名
        /// </summary>
        private readonly string monthPropertyName, dayPropertyName, isEnabledPropertyName;

        /// <summary>
        /// 締日系情報
        /// </summary>
        public SupplierServices.ClosingDateGroup ClosingDateGroup;

        #endregion

        #region Private変数

        /// <summary>
        /// Condition
        /// </summary>
        private TCondition _condition = new TCondition();

        /// <summary>
        /// _dspList
        /// </summary>
        private List<TRow> _dspList = new List<TRow>();

        /// <summary>
        /// 起動時コマンド
        /// </summary>
        private ViewModelCommand _loadedCommand;

        /// <summary>
        /// 検索コマンド
        /// </summary>
        private ViewModelCommand _searchCommand;

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// 実行コマンド
        /// </summary>
        private ViewModelCommand _executionCommand;

        /// <summary>
        /// 契約形態 継続
        /// </summary>
        private bool _isSupplierTypeContinuation = false;

        /// <summary>
        /// 契約形態 一見
        /// </summary>
        private bool _isSupplierTypeGlimpse = false;

        /// <summary>
        /// 取引先コード名表示ボックス
        /// </summary>
        private m_suppliersCondition _conditionForSupplierCodeNameBox;

        /// <summary>
        /// 選択中の締日日
        /// </summary>
        private ClosingDate? _selectedClosingDay;

        #endregion


        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected ClosingCancelViewModelBase(string windowName, string partnerName, string monthPropertyName, string dayPropertyName, string isEnabledPropertyName)
        {
            // The three names are the subclass's bindable month, day and enabled-state properties.
            // This class raises them by name after ConditionClosingDate changes and after the
            // closing-day group has loaded.
            this.myWindowName = windowName;
            this.partnerName = partnerName;
            this.monthPropertyName = monthPropertyName;
            this.dayPropertyName = dayPropertyName;
            this.isEnabledPropertyName = isEnabledPropertyName;
        }

        /// <summary>
        /// 初期化設定
        /// </summary>
        public override void Initialize()
        {
            // The listener attaches to the condition object current at this point. ClearClickAsync
            // replaces the condition and attaches the listener again.
            this.SetListener();
            this.ConditionForSupplierCodeNameBox = new m_suppliersCondition() { c_closing_type = 1 };

            // Closing dates and the closing-day group load on a worker thread. The ClosingDays and
            // IsEnabled…ClosingDate bindings are raised afterwards so the day list fills
            // once the data arrives.
            Task.Run(async () =>
            {
                ConfirmationProcessesServices confirmationProcessService = new ConfirmationProcessesServices();
                await this.SetClosingLimitsAsync(confirmationProcessService);

                this.ClosingDateGroup = await new SupplierServices().GetClosingDateGroup(CurrentDispatcher);
                this.RaisePropertyChanged("ClosingDateGroup");
                this.RaisePropertyChanged("ClosingDays");
                this.RaisePropertyChanged(isEnabledPropertyName);
                IsBusy = false;
            });
        }

        /// <summary>
        /// 起動時初期データ取得
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() =>
                {
                }));
            }
        }

        /// <summary>
        /// 検索
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                return _searchCommand ?? (_searchCommand = new ViewModelCommand(
                        () =>
                        {
                            // The log entry is written on every press, before the busy check, so
                            // presses ignored while busy are logged too.
                            AddOperationLog(myWindowName, "Search", FormTitle + "検索");
                            if (!IsBusy)
                            {
                                // Fields whose lost-focus lookup is still pending block the
                                // search. Their names are joined with commas into one E0054
                                // message.
                                if (LostFocusSearchingList.Count() != 0)
                                {
                                    List<string> errMsgList = new List<string>();
                                    string sMessage = string.Join(",", LostFocusSearchingList.ToArray());
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { sMessage, "" }));
                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                                    return;
                                }
                                // The searched date is kept in ClosingTime, which the execution
                                // confirmation displays later.
                                this.ClosingTime = this.ConditionClosingDate;
                                SearchClosingCancel();
                            }
                        },
                        () =>
                        {
                            //実行
                            return this.IsCanExecuteSearch();
                        }));
            }
        }

        /// <summary>
        /// 検索可能かチェック
        /// </summary>
        /// <returns>検索可能：true / 不可能：false</returns>
        private bool IsCanExecuteSearch()
        {
            // Whether search can run is left entirely to the subclass's IsConditionValid.
            return this.IsConditionValid();
        }

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new ViewModelCommand(() =>
                {
                    this.CloseClick();
                }));
            }
        }

        /// <summary>
        /// 実行
        /// </summary>
        public ViewModelCommand ExecutionCommand
        {
            get
            {
                return _executionCommand ?? (_executionCommand = new ViewModelCommand(
                        () =>
                        {
                            AddOperationLog(myWindowName, "Exec", FormTitle + "実行");
                            if (!IsBusy)
                            {
                                // These checks repeat the rules of IsCanExecuteExcution inside the
                                // command body, and each failure answers with E0003.
                                if (DspList == null || DspList.Count() == 0)
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" });
                                    return;
                                }
                                // Ids of checked rows are collected in display order. .Value
                                // requires every checked row to return a non-null RowId; a null
                                // throws here.
                                List<int> exeIdList = DspList.Where(x => IsRowChecked(x)).Select(x => RowId(x).Value).ToList();
                                if (exeIdList.Count == 0)
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" });
                                    return;
                                }

                                // The question shows ClosingTime from the last search in
                                // yyyy/MM/dd form. The date actually posted is read from
                                // ConditionClosingDate at this moment.
                                var closingDate = this.ClosingTime.Value.ToString("yyyy/MM/dd");
                                if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0005, new string[] { closingDate, "処理", "実行" }) == DialogResult.No)
                                {
                                    return;
                                }
                                var id = this.ConditionClosingDate;
                                RegistExeSuppliers(exeIdList, id);
                            }
                        },
                        () =>
                        {
                            //実行
                            return IsCanExecuteExcution();
                        }));
            }
        }

        /// <summary>
        /// 締め取消しバッチと締め取消しを実行する
        /// </summary>
        /// <param name="closingDate">締日</param>
        /// <returns>エラーメッセージ一覧</returns>
        private List<string> U_2_2(DateTime? closingDate)
        {
            // Runs the cancel batch and then the closing cancel on a U_2_2ViewModel. The batch
            // fills time through ref, and that time is handed to the second step. The view model
            // is disposed when the block ends.
            List<string> errorList1 = new List<string>();
            DateTime time = new DateTime();
            using (U_2_2ViewModel ViewModel = new U_2_2ViewModel())
            {
                // The date first passes through setDispClosingDate, and the batch receives the
                // returned value.
                closingDate = ViewModel.setDispClosingDate(closingDate);
                errorList1 = ViewModel.ExecuteClosingCancelBatch(ref time, closingDate);

                List<string> errorList2 = ViewModel.ExecuteClosingCancel(time);
                if (errorList2.Count > 0)
                {
                    foreach (var str in errorList2)
                    {
                        // Second-step errors are merged without duplicates and only while the list
                        // holds 50 or fewer entries, so it can end at 51. For example, 50 batch
                        // errors let exactly one new error in.
                        if (!errorList1.Contains(str) && errorList1.Count() <= 50)
                        {
                            errorList1.Add(str);
                        }
                    }
                }
            }
            return errorList1;
        }

        /// <summary>
        /// 実行可能かチェック
        /// </summary>
        /// <returns>実行可能：true / 不可能：false</returns>
        private bool IsCanExecuteExcution()
        {
            // Returns true only when the list has rows and at least one of them is checked. A null
            // or empty list gives false.
            bool result = false;
            if (this.DspList == null || this.DspList.Count() == 0)
            {
                return result;
            }
            if (this.DspList.Where(x => IsRowChecked(x)).Count() > 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 表示リスト
        /// </summary>
        public List<TRow> DspList
        {
            get { return this._dspList; }
            set
            {
                // Lists are compared by reference, so assigning the same list instance raises no
                // change.
                if (_dspList != value)
                {
                    _dspList = value;
                    this.RaisePropertyChanged("DspList");
                }
            }
        }

        /// <summary>
        /// 検索条件
        /// </summary>
        public TCondition Condition
        {
            get
            {
                return this._condition;
            }
            set
            {
                if (_condition != value)
                {
                    _condition = value;
                    this.RaisePropertyChanged("Condition");
                }
            }

        }


        /// <summary>
        /// 契約形態 継続
        /// </summary>
        public bool IsSupplierTypeContinuation
        {
            get
            {
                return _isSupplierTypeContinuation;
            }
            set
            {
                // There is no equality check: every assignment recomputes the condition's supplier
                // type and raises the change.
                _isSupplierTypeContinuation = value;
                SetSupplierType();
                this.RaisePropertyChanged("IsSupplierTypeContinuation");
            }
        }

        /// <summary>
        /// 契約形態 一見
        /// </summary>
        public bool IsSupplierTypeGlimpse
        {
            get
            {
                return _isSupplierTypeGlimpse;
            }
            set
            {
                _isSupplierTypeGlimpse = value;
                SetSupplierType();
                this.RaisePropertyChanged("IsSupplierTypeGlimpse");
            }
        }


        /// <summary>
        /// 契約形態選択欄の値制御
        /// </summary>
        private void SetSupplierType()
        {
            // Both boxes on, or both off, means no filter (null). When only one is on, that single
            // type is set.
            if ((_isSupplierTypeContinuation && _isSupplierTypeGlimpse) ||
                (!_isSupplierTypeContinuation && !_isSupplierTypeGlimpse))
            {
                this.SetConditionSupplierType(null);
            }
            else
            {
                if (_isSupplierTypeContinuation)
                {
                    this.SetConditionSupplierType((byte)ConSchSupplierType.Continuation);
                }
                else if (_isSupplierTypeGlimpse)
                {
                    this.SetConditionSupplierType((byte)ConSchSupplierType.Glimpse);
                }
            }
        }


        /// <summary>
        /// 取引先コード名表示ボックス
        /// </summary>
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
                this.RaisePropertyChanged("ConditionForSupplierCodeNameBox");
            }
        }

        /// <summary>
        /// データチェンジリスナーをセットする
        /// </summary>
        private void SetListener()
        {
            //締日月
            this.ListenClosingDate(_condition, (s, e) =>
            {
                // Search availability depends on the closing date, so it is re-evaluated on each
                // change of the watched condition. Until SearchCommand is first read, the field is
                // null and nothing is raised.
                if (_searchCommand != null)
                {
                    _searchCommand.RaiseCanExecuteChanged();
                }
            });

        }

        /// <summary>
        /// クリアボタンを押したときの動作です。
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // The base clear handling runs only when a condition exists and the subclass reports
            // input. The reset below runs only when model.DialogResult is Yes, whichever way it
            // was set.
            if (_condition != null && this.HasConditionInput())
            {
                base.ClearClickAsync(model);
            }

            if (model.DialogResult == DialogResult.Yes)
            {
                // The new condition is created first so that SetClosingLimitsAsync writes its
                // limits into it.
                this.Condition = new TCondition();
                //稼働に時間がかかる可能性があるため、非同期非動作後に動作させる
                var b = Task.Run(async () =>
                {
                    ConfirmationProcessesServices confirmationProcessService = new ConfirmationProcessesServices();
                    await this.SetClosingLimitsAsync(confirmationProcessService);
                });
                // This blocks the calling thread for up to 20000 ms. After that the reset
                // continues whether or not the limits were set.
                Task.WaitAll(new Task[] { b }, 20000);

                // The old listener was bound to the replaced condition object, so a new one is
                // attached here.
                this.SetListener();
                //締日
                this.ClosingMonth = null;
                //締日日
                this.ClosingDay = null;
                //契約形態
                this.SetConditionSupplierType(null);
                // Each of these setters calls SetSupplierType. With both flags off, it sets the
                // supplier type to null once more.
                this.IsSupplierTypeContinuation = false;
                this.IsSupplierTypeGlimpse = false;

                //ヘッダーボタン制御
                this.RaisePropertyChanged("ClearClickAsync");
                if (_searchCommand != null)
                {
                    _searchCommand.RaiseCanExecuteChanged();
                }

                // The count and list are emptied last, and the execute command is re-evaluated so
                // it becomes unavailable.
                this.Totalw = 0;
                this.DspList = new List<TRow>();

                if (_executionCommand != null)
                {
                    _executionCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// クロージング取消しの検索
        /// </summary>
        /// <param name="isMessageNotData">データが0件のメッセージ表示有無</param>
        private void SearchClosingCancel(bool isMessageNotData = true)
        {
            // Validation runs on the calling thread and shows its own messages before any request
            // is sent.
            if (!this.Validate())
            {
                return;
            }

            // Both models are replaced by the awaited results. If the request throws, model stays
            // this empty instance and the fault branch handles it.
            ApiResultModel model = new ApiResultModel();
            ApiResultModel tempModel = new ApiResultModel();
            IsBusy = true;

            // The first request passes null as the limit; the full fetch below passes 0, which
            // means all rows.
            Task task1 = Task.Run(async () =>
            {
                model = await this.GetClosingCancelListAsync(_condition, null);
            });

            // The continuation is not tied to the UI thread, so each message box is marshalled
            // through CurrentDispatcher.Invoke.
            Task.WhenAll(task1).ContinueWith(resultTask =>
            {
                if (_executionCommand != null)
                {
                    _executionCommand.RaiseCanExecuteChanged();
                }
                // IsCompleted is also true for faulted tasks, so faults are handled inside this
                // block.
                if (resultTask.IsCompleted)
                {
                    // Cases are tested in this order: task fault, status 500 and above, status 400
                    // and above, then a present response body. A success without a body only
                    // clears IsBusy.
                    if (resultTask.IsFaulted)
                    {
                        // A faulted request shows only the generic system error and writes no log.
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070); // システムエラー
                        });
                    }
                    else if (model.StatusCode >= Convert.ToInt32(HttpStatusCode.InternalServerError))
                    {
                        //500系のエラー
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + model.StatusCode);
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(model.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (model.StatusCode >= Convert.ToInt32(HttpStatusCode.BadRequest))
                    {
                        //400系のエラー
                        Logger.Error(System.Reflection.MethodInfo.GetCurrentMethod().Name + " StatusCode:" + model.StatusCode);
                        var errMsgList = new List<string>();
                        // For 4xx errors the status code fills the E0033 placeholder, while the
                        // 5xx branch passes the operation name.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { model.StatusCode.ToString() }));
                        if (!string.IsNullOrEmpty(model.ErrorMessage))
                        {
                            errMsgList.Add(model.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }

                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (model != null && model.ResponseBody != null)
                    {
                        // With isMessageNotData false, as on the re-search after execution, an
                        // empty result shows no message. The empty list is still applied below.
                        if (isMessageNotData && model.TotalCount == 0)
                        {
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0008); // データなし
                            });
                        }
                        // Above the configured search limit, the user chooses between the first
                        // result and a full fetch.
                        if (model.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            var ret = DialogResult.None;
                            CurrentDispatcher.Invoke(() =>
                            {
                                ret = ShowMessage.ShowQuestionMessages(
                                    MessageQuestion.Q0018,
                                    new string[] { CommonUtility.GetSearchCountLimit().ToString() }); // xxx件を超える場合は
                            });
                            // Choosing No keeps the first result. Totalw is set after
                            // SetClosingCancelList, so the limit overrides the TotalCount written
                            // there.
                            if (ret == DialogResult.No)
                            {
                                this.IsBusy = false;
                                this.SetClosingCancelList(model);
                                this.Totalw = CommonUtility.GetSearchCountLimit();
                                return;
                            }

                            //全件取得
                            Task task2 = Task.Run(async () =>
                            {
                                // IsBusy has stayed set since the first request, and the full
                                // fetch keeps it set until its own continuation ends.
                                this.IsBusy = true;
                                tempModel = await this.GetClosingCancelListAsync(_condition, 0);
                            });
                            Task.WhenAll(task2).ContinueWith(resultTask2 =>
                            {
                                if (resultTask2.IsCompleted)
                                {
                                    if (resultTask2.IsFaulted)
                                    {
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowErrorMessages(MessageError.E0070); // システムエラー
                                        });
                                    }
                                    else if (tempModel.StatusCode >= Convert.ToInt32(HttpStatusCode.InternalServerError))
                                    {
                                        // The full fetch reports errors like the first request,
                                        // but its 5xx message carries no server error text.
                                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + tempModel.StatusCode);
                                        //500系のエラー
                                        var errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                                        });
                                    }
                                    else if (tempModel.StatusCode >= Convert.ToInt32(HttpStatusCode.BadRequest))
                                    {
                                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + tempModel.StatusCode);
                                        //400系のエラー
                                        var errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                        if (!string.IsNullOrEmpty(tempModel.ErrorMessage))
                                        {
                                            errMsgList.Add(tempModel.ErrorMessage);
                                        }
                                        else
                                        {
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                        }

                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                                        });
                                    }
                                    else
                                    {
                                        // Only a successful full result replaces the list. On an
                                        // error, the list shown before this search remains.
                                        this.SetClosingCancelList(tempModel);
                                    }
                                    // IsBusy is cleared here once the full fetch ends. The outer
                                    // IsBusy = false below is skipped on this path, so IsBusy
                                    // stays set until then.
                                    this.IsBusy = false;
                                }
                            });
                            return;
                        }
                        else
                        {
                            this.SetClosingCancelList(model);
                        }
                    }
                    // Skipped when the full fetch is started; that fetch clears IsBusy itself
                    // when it ends.
                    this.IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 検索結果を一覧に設定する
        /// </summary>
        /// <param name="result">検索結果</param>
        private void SetClosingCancelList(ApiResultModel result)
        {
            // An empty JSON array clears the list and the count, and skips deserialization and
            // listeners.
            if ("[]".Equals(result.ResponseBody))
            {
                this.DspList = new List<TRow>();
                this.Totalw = 0;
                return;
            }

            // Each search deserializes new row objects, so the listeners below are attached once
            // per row of the current result.
            this.DspList = JsonConvert.DeserializeObject<List<TRow>>(result.ResponseBody);

            if (_executionCommand != null)
            {
                _executionCommand.RaiseCanExecuteChanged();
            }
            // チェックボックス切り替え時
            if (this.DspList != null && this.DspList.Count() > 0)
            {
                foreach (var model in this.DspList)
                {
                    // A change to any row's check re-evaluates ExecutionCommand, whose
                    // availability comes from IsCanExecuteExcution.
                    this.ListenRowChecked(model, (s, e) =>
                    {
                        if (_executionCommand != null)
                        {
                            _executionCommand.RaiseCanExecuteChanged();
                        }
                    });
                }
            }
            this.Totalw = result.TotalCount;
        }

        /// <summary>
        /// パラメータを検証する
        /// </summary>
        private bool Validate()
        {
            var result = new List<string>();

            //入力チェック
            if (this.Condition == null)
            {
                // A null condition is not reported as a message; it is thrown as an exception.
                throw new ArgumentException("異常終了が発生しました。");
            }

            // 得意先CD・仕入先CD
            if (!string.IsNullOrEmpty(this.ConditionSupplierCd))
            {
                // The customer/supplier code is optional. When present it must be single-byte alphanumeric.
                if (!ValidationString.IsAlphaNumChar(this.ConditionSupplierCd))
                {
                    // The message names the partner kind that the subclass passed to the
                    // constructor.
                    result.Add(ShowMessage.GetErrorMessage(MessageError.E0038, new string[] { partnerName + "コード", "半角英数" }));
                }
            }

            if(result!=null && result.Count() > 0)
            {
                ShowMessage.ShowMessages(result, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            // Any collected message makes validation fail after all messages have been shown
            // together.
            if (result.Count() != 0)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// クロージング取消しの実行を行う
        /// </summary>
        /// <param name="exeIdList">実行対象の取引先管理ID</param>
        /// <param name="closeDateTime">締日</param>
        private void RegistExeSuppliers(List<int> exeIdList, DateTime? closeDateTime)
        {
            ApiResultModel result = new ApiResultModel();

            IsBusy = true;

            // The request and status handling match the search, but messages name the execute step
            // and a success hands the response body to SetClosing.
            Task task1 = Task.Run(async () =>
            {
                result = await this.PostClosingCancelAsync(exeIdList, closeDateTime);
            });

            Task.WhenAll(task1).ContinueWith(taskResult =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070); // システムエラー
                        });
                    }
                    else if (result.StatusCode >= Convert.ToInt32(HttpStatusCode.InternalServerError))
                    {
                        //500系のエラー
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "実行" }));
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode >= Convert.ToInt32(HttpStatusCode.BadRequest))
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        //400系のエラー
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "実行" }));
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
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else
                    {
                        this.SetClosing(result.ResponseBody);
                    }

                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Turns the execution response into the result dialog. An empty JSON array shows nothing
        /// and skips the uncheck and re-search that ShowResultDialog would do.
        /// </summary>
        private void SetClosing(string body)
        {
            if ("[]".Equals(body))
            {
                return;
            }
            // Any exception in deserialization or inside ShowResultDialog, including a failed
            // int.Parse of an error id, ends here with E0070. The uncheck and re-search at the end
            // of ShowResultDialog are then skipped.
            try
            {
                //結果を表示
                this._closingCancelResult = JsonConvert.DeserializeObject<ClosingReleaseResult>(body);
                this.ShowResultDialog();
                // JSONオブジェクトへ変換不可
            }
            catch
            {
                ShowMessage.ShowErrorMessages(MessageError.E0070); // システムエラー
            }
        }

        /// <summary>
        /// 結果ダイアログを表示する
        /// </summary>
        private void ShowResultDialog()
        {
            // The dialog view model is disposed when the using block ends, after the messenger has
            // raised the transition.
            using (Z_9_1ViewModel messageViewModel = new Z_9_1ViewModel())
            {
                messageViewModel.IsPrintCloseFlag = false;
                messageViewModel.SuccessCount = _closingCancelResult.success_count.ToString();
                messageViewModel.ErrorCount = _closingCancelResult.error_count.ToString();
                // When there are no error messages, the dialog gets only the two counts.
                if (_closingCancelResult.error_message != null)
                {
                    string s = null;
                    for (int i = 0; i < _closingCancelResult.error_message.Count(); i++)
                    {
                        s = _closingCancelResult.error_message[i];
                        // Server error lines carry the account id between "id=" and the next
                        // colon. The id is mapped back to the customer/supplier code of the matching
                        // displayed row.
                        System.Text.RegularExpressions.MatchCollection results = System.Text.RegularExpressions.Regex.Matches(s, "id=(?<ID>.*?):");
                        if (results.Count > 0)
                        {
                            // int.Parse throws if the captured text is not a plain integer. The
                            // lazy ".*?" stops at the first colon, so later colons in the line stay
                            // out of the id.
                            int id = int.Parse(results[0].Result("${ID}"));
                            // If no displayed row has the id, code stays empty and the line is
                            // stored back unchanged.
                            string code = string.Empty;
                            foreach (var client in DspList)
                            {
                                // Ids are compared through RowId, so a row whose id is null never
                                // matches.
                                if (RowId(client) == id)
                                {
                                    code = RowSupplierCd(client);
                                    break;
                                }
                            }
                            if (code != string.Empty)
                            {
                                // For example "id=12: message" with supplier_cd "A01" becomes
                                // "得意先コード（A01）: message" (仕入先 on the payment screen). The text from the first colon onward is
                                // kept.
                                s = partnerName + "コード（" + code + "）" + s.Substring(s.IndexOf(":"));
                            }
                            // Lines are rewritten in place in the result object's list, then
                            // joined with line breaks for the dialog.
                            _closingCancelResult.error_message[i] = s;
                        }
                    }
                    messageViewModel.ErrorMessage = string.Join("\n", _closingCancelResult.error_message);

                }
                // The transition opens the result view through the ResultCommand messenger key.
                this.Messenger.Raise(new TransitionMessage(messageViewModel, "ResultCommand"));
            }
            // Checks are cleared before the re-search. Passing false means an empty result shows
            // no no-data message.
            this.CheckOff();
            SearchClosingCancel(false);
        }

        /// <summary>
        /// すべてチェックボタンを押したときの動作です。
        /// </summary>
        public override void CheckOn()
        {
            // Only a non-empty list is touched. The setter receives the same instance, so DspList
            // itself raises no change.
            if (_dspList != null && _dspList.Count > 0)
            {
                _dspList.ForEach(x => SetRowChecked(x, true));
                this.DspList = _dspList;
            }

        }

        /// <summary>
        /// すべて解除ボタンを押したときの動作です。
        /// </summary>
        public override void CheckOff()
        {
            if (_dspList != null && _dspList.Count > 0)
            {
                // Unlike CheckOn, the list is not reassigned; only the rows change.
                _dspList.ForEach(x => SetRowChecked(x, false));
            }
        }

        #region "コントロール"

        /// <summary>
        /// 締日月
        /// </summary>
        public DateTime? ClosingTime
        {
            get => _closingTime;
            set
            {
                if (_closingTime != value)
                {
                    _closingTime = value;
                    this.RaisePropertyChanged("ClosingTime");
                }
            }
        }

        /// <summary>
        /// 「締日日」リスト
        /// </summary>
        public Dictionary<ClosingDate, string> ClosingDays
        {
            get
            {
                // Until the group has loaded this returns an empty dictionary. The notification
                // raised after loading makes bindings read it again.
                if (this.ClosingDateGroup == null)
                {
                    return new Dictionary<ClosingDate, string>();
                }
                return this.GroupClosingDays(this.ClosingDateGroup);
            }
        }

        /// <summary>
        /// 締日月
        /// </summary>
        protected DateTime? ClosingMonth
        {
            get { return this.ConditionClosingDate; }
            set
            {
                // A null month clears both the closing date and the chosen day.
                if (!value.HasValue)
                {
                    // null送信に該当する
                    this.ConditionClosingDate = null;
                    this._selectedClosingDay = null;
                }
                else
                {
                    //締日リストの最初で設定する
                    var closingDate = this._selectedClosingDay ?? this.GroupClosingDates(this.ClosingDateGroup).FirstOrDefault();
                    //締日が未設定の場合は1日とみなす
                    closingDate = closingDate == default(ClosingDate) ? ClosingDate.OneDay : closingDate;
                    //setter から呼ばれるだけなので、再帰はしない
                    this.ConditionClosingDate = closingDate.ToDatetimeFromYM(value.Value.Year, value.Value.Month);
                    // The day kept or picked here is remembered, so later month changes keep it. A
                    // default(ClosingDate) day was already replaced by OneDay above.
                    this._selectedClosingDay = closingDate;
                }
                // Month and day both derive from ConditionClosingDate, so both subclass properties
                // are raised by name.
                this.RaisePropertyChanged(monthPropertyName);
                this.RaisePropertyChanged(dayPropertyName);
                if (_searchCommand != null)
                {
                    _searchCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// 締日日
        /// </summary>
        protected KeyValuePair<ClosingDate, string>? ClosingDay
        {
            get
            {
                // Gives the chosen day paired with its GetName text, or null when no day is
                // chosen.
                return this._selectedClosingDay.HasValue
                    ? new KeyValuePair<ClosingDate, string>(this._selectedClosingDay.Value, this._selectedClosingDay.GetName())
                    : (KeyValuePair<ClosingDate, string>?)null;
            }
            set
            {
                if (!value.HasValue)
                {
                    // null送信に該当する
                    this.ConditionClosingDate = null;
                    this._selectedClosingDay = null;
                }
                else
                {
                    // Without a month, today's date is taken from the current time shifted nine
                    // hours ahead of UTC. Only its year and month survive the next step.
                    if (!this.ConditionClosingDate.HasValue)
                    {
                        //締日月が未設定の場合は本日を設定する
                        var as_of_date = DateTime.UtcNow.AddHours(9);
                        this.ConditionClosingDate = new DateTime(as_of_date.Year, as_of_date.Month, as_of_date.Day);
                    }
                    var _partnerClosingDate = value == null ? ClosingDate.OneDay : value.Value.Key;
                    //setter から呼ばれるだけなので、再帰はしない
                    this.ConditionClosingDate = _partnerClosingDate.ToDatetimeFromYM(this.ConditionClosingDate.Value.Year, this.ConditionClosingDate.Value.Month);
                    // The day is stored after the date has been rebuilt from the new day and the
                    // current year and month.
                    this._selectedClosingDay = value?.Key;
                }
                // 締日日、締日月を更新する
                this.RaisePropertyChanged(dayPropertyName);
                this.RaisePropertyChanged(monthPropertyName);
                if (_searchCommand != null)
                {
                    _searchCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion

        #region 画面ごとの処理

        /// <summary>
        /// 検索条件の締日
        /// </summary>
        protected abstract DateTime? ConditionClosingDate { get; set; }

        /// <summary>
        /// 検索条件の取引先コード
        /// </summary>
        protected abstract string ConditionSupplierCd { get; }

        /// <summary>
        /// 検索条件の契約形態を設定する
        /// </summary>
        /// <param name="supplierType">契約形態</param>
        protected abstract void SetConditionSupplierType(byte? supplierType);

        /// <summary>
        /// 検索条件に入力があるか（クリア確認の要否）
        /// </summary>
        protected abstract bool HasConditionInput();

        /// <summary>
        /// 検索条件の入力検証の結果
        /// </summary>
        protected abstract bool IsConditionValid();

        /// <summary>
        /// 最大確定処理締日と締日最新日付を検索条件に設定する
        /// </summary>
        /// <param name="confirmationProcessService">確定処理サービス</param>
        protected abstract Task SetClosingLimitsAsync(ConfirmationProcessesServices confirmationProcessService);

        /// <summary>
        /// 検索条件の締日の変更を監視する
        /// </summary>
        protected abstract void ListenClosingDate(TCondition condition, System.ComponentModel.PropertyChangedEventHandler handler);

        /// <summary>
        /// 行のチェックの変更を監視する
        /// </summary>
        protected abstract void ListenRowChecked(TRow row, System.ComponentModel.PropertyChangedEventHandler handler);

        /// <summary>
        /// 行がチェックされているか
        /// </summary>
        protected abstract bool IsRowChecked(TRow row);

        /// <summary>
        /// 行のチェックを設定する
        /// </summary>
        protected abstract void SetRowChecked(TRow row, bool isChecked);

        /// <summary>
        /// 行の取引先管理ID
        /// </summary>
        protected abstract int? RowId(TRow row);

        /// <summary>
        /// 行の取引先コード
        /// </summary>
        protected abstract string RowSupplierCd(TRow row);

        /// <summary>
        /// 締日系情報のうちこの画面の「締日日」リスト
        /// </summary>
        protected abstract Dictionary<ClosingDate, string> GroupClosingDays(SupplierServices.ClosingDateGroup group);

        /// <summary>
        /// 締日系情報のうちこの画面の締日一覧
        /// </summary>
        protected abstract List<ClosingDate> GroupClosingDates(SupplierServices.ClosingDateGroup group);

        /// <summary>
        /// 締め取消し対象の一覧を取得する
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <param name="limit">取得件数（0：全件）</param>
        protected abstract Task<ApiResultModel> GetClosingCancelListAsync(TCondition condition, int? limit);

        /// <summary>
        /// 締め取消しを実行する
        /// </summary>
        /// <param name="idList">実行対象の取引先管理ID</param>
        /// <param name="closeTime">締日</param>
        protected abstract Task<ApiResultModel> PostClosingCancelAsync(List<int> idList, DateTime? closeTime);

        #endregion
    }

}
