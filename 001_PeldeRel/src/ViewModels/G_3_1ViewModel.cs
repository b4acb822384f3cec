using PeldeRel.Enums;
using static PeldeRel.Enums.ClosingEnum;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 支払解除（一括）のViewModel
    /// </summary>
    public class G_3_1ViewModel : ViewModelBase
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
        private const string myWindowName = "G_3_1";

        /// <summary>
        /// 締日系情報
        /// </summary>
        public SupplierServices.ClosingDateGroup ClosingDateGroup;

        #endregion

        #region Private変数

        /// <summary>
        /// Condition
        /// </summary>
        private PaymentClosingCancelCondition _condition = new PaymentClosingCancelCondition();

        /// <summary>
        /// _dspList
        /// </summary>
        private List<PaymentClosingCancel> _dspList = new List<PaymentClosingCancel>();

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
        public G_3_1ViewModel()
        {
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // 初期設定
            this.Initialize();
        }

        /// <summary>
        /// 初期化設定
        /// </summary>
        public override void Initialize()
        {
            this.SetListener();
            // The supplier code-name box filters on c_closing_type 1.
            this.ConditionForSupplierCodeNameBox = new m_suppliersCondition() { c_closing_type = 1 };

            // Closing dates and the closing-day group load on a worker thread. The ClosingDays and
            // IsEnabledSupplierClosingDate bindings are raised afterwards so the day list fills
            // once the data arrives.
            Task.Run(async () =>
            {
                ConfirmationProcessesServices confirmationProcessService = new ConfirmationProcessesServices();
                // 最大確定処理締日取得
                Condition.LatestConfirmationProcessClosingDate = await confirmationProcessService.GetLatestConfirmationProcessClosingDate();
                // 締日最新日付取得
                Condition.RecentAccountPayableDate = await confirmationProcessService.GetRecentAccountPayableDate();

                // The dispatcher is passed so that the service can reach the UI thread while it
                // loads.
                this.ClosingDateGroup = await new SupplierServices().GetClosingDateGroup(CurrentDispatcher);
                this.RaisePropertyChanged("ClosingDateGroup");
                this.RaisePropertyChanged("ClosingDays");
                this.RaisePropertyChanged("IsEnabledSupplierClosingDate");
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
                            AddOperationLog(myWindowName, "Search", FormTitle + "検索");
                            if (!IsBusy)
                            {
                                // Search is refused while any input control still has a lookup
                                // pending on lost focus. The pending names are joined with commas
                                // into the message.
                                if (LostFocusSearchingList.Count() != 0)
                                {
                                    List<string> errMsgList = new List<string>();
                                    string sMessage = string.Join(",", LostFocusSearchingList.ToArray());
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { sMessage, "" }));
                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                                    return;
                                }
                                // Remembers the searched closing date for the confirmation prompt
                                // in ExecutionCommand.
                                this.ClosingTime = this.Condition.payment_closing_date;
                                SearchPaymentClosingCancel();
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
            return Condition.IsRegistValid();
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
                                if (DspList == null || DspList.Count() == 0)
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" });
                                    return;
                                }
                                // Only ticked rows are sent. Their ids are the account ids that
                                // are later matched against server error messages.
                                List<int> exeIdList = DspList.Where(x => x.IsChecked).Select(x => x.id.Value).ToList();
                                if (exeIdList.Count == 0)
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" });
                                    return;
                                }

                                // ClosingTime is copied from the condition only when a search
                                // runs. The confirmation therefore names the date that was
                                // searched, while the post below sends the current condition date,
                                // which may have changed since.
                                var closingDate = this.ClosingTime.Value.ToString("yyyy/MM/dd");
                                if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0005, new string[] { closingDate, "処理", "実行" }) == DialogResult.No)
                                {
                                    return;
                                }
                                // The date sent to the server comes from the condition field, not
                                // from ClosingTime.
                                var id = _condition.payment_closing_date;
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
            // Runs the closing-cancel batch and then the cancel itself through U_2_2ViewModel,
            // using the time that the batch returns by ref. The two error lists are merged.
            List<string> errorList1 = new List<string>();
            DateTime time = new DateTime();
            using (U_2_2ViewModel ViewModel = new U_2_2ViewModel())
            {
                closingDate = ViewModel.setDispClosingDate(closingDate);
                errorList1 = ViewModel.ExecuteClosingCancelBatch(ref time, closingDate);

                List<string> errorList2 = ViewModel.ExecuteClosingCancel(time);
                if (errorList2.Count > 0)
                {
                    foreach (var str in errorList2)
                    {
                        // Duplicates are skipped, and additions stop once the list has more than
                        // 50 entries. The check allows one add at a count of 50, so the list can
                        // reach 51.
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
            bool result = false;
            if (this.DspList == null || this.DspList.Count() == 0)
            {
                return result;
            }
            if (this.DspList.Where(x => x.IsChecked).Count() > 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 表示リスト
        /// </summary>
        public List<PaymentClosingCancel> DspList
        {
            get { return this._dspList; }
            set
            {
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
        public PaymentClosingCancelCondition Condition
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
            // Both boxes ticked, or both clear, mean no contract-type filter (null). Exactly one
            // ticked box selects that single type.
            if ((_isSupplierTypeContinuation && _isSupplierTypeGlimpse) ||
                (!_isSupplierTypeContinuation && !_isSupplierTypeGlimpse))
            {
                _condition.supplier_type = null;
            }
            else
            {
                if (_isSupplierTypeContinuation)
                {
                    _condition.supplier_type = (byte)ConSchSupplierType.Continuation;
                }
                else if (_isSupplierTypeGlimpse)
                {
                    _condition.supplier_type = (byte)ConSchSupplierType.Glimpse;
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
            var dateClosingDate = new PropertyChangedEventListener(_condition);
            dateClosingDate.RegisterHandler(() => _condition.payment_closing_date, (s, e) =>
            {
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
            // The clear confirmation from the base class is only shown when this condition holds.
            // Otherwise model.DialogResult keeps whatever value the incoming model already had.
            if (_condition != null && (_condition.payment_closing_date != null ||
                _condition.supplier_name != null ||
                _condition.supplier_cd != null ||
                _condition.supplier_type != null ||
                _condition.id.ToString() != null))
            {
                base.ClearClickAsync(model);
            }

            if (model.DialogResult == DialogResult.Yes)
            {
                this.Condition = new PaymentClosingCancelCondition();
                //稼働に時間がかかる可能性があるため、非同期非動作後に動作させる
                var b = Task.Run(async () =>
                {
                    ConfirmationProcessesServices confirmationProcessService = new ConfirmationProcessesServices();
                    // 最大確定処理締日取得
                    Condition.LatestConfirmationProcessClosingDate = await confirmationProcessService.GetLatestConfirmationProcessClosingDate();
                    // 締日最新日付取得
                    Condition.RecentAccountPayableDate = await confirmationProcessService.GetRecentAccountPayableDate();
                });
                Task.WaitAll(new Task[] { b }, 20000);

                // The listener is registered again because Condition was replaced with a new
                // object, and the earlier listener is attached to the old one.
                this.SetListener();
                //締日
                this.PaymentClosingMonth = null;
                //締日日
                this.PaymentClosingDay = null;
                //契約形態
                this._condition.supplier_type = null;
                this.IsSupplierTypeContinuation = false;
                this.IsSupplierTypeGlimpse = false;

                //ヘッダーボタン制御
                this.RaisePropertyChanged("ClearClickAsync");
                if (_searchCommand != null)
                {
                    _searchCommand.RaiseCanExecuteChanged();
                }

                // The list is reset after the search command is refreshed. The execute command is
                // re-evaluated last so that it sees the empty list.
                this.Totalw = 0;
                this.DspList = new List<PaymentClosingCancel>();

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
        private void SearchPaymentClosingCancel(bool isMessageNotData = true)
        {
            // Validation failures have already been shown to the user, so no request is sent.
            if (!this.Validate())
            {
                return;
            }

            var BCservices = new PaymentClosingCancelServices();
            ApiResultModel model = new ApiResultModel();
            ApiResultModel tempModel = new ApiResultModel();
            IsBusy = true;

            Task task1 = Task.Run(async () =>
            {
                model = await BCservices.GetPaymentClosingCancelListAsync(_condition);
            });

            // This continuation runs on a pool thread, so every dialog is marshalled through
            // CurrentDispatcher.Invoke.
            Task.WhenAll(task1).ContinueWith(resultTask =>
            {
                if (_executionCommand != null)
                {
                    _executionCommand.RaiseCanExecuteChanged();
                }
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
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
                        if (isMessageNotData && model.TotalCount == 0)
                        {
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0008); // データなし
                            });
                        }
                        // Above the configured limit the user chooses between the first page and
                        // the full set. Answering No keeps the first page and sets Totalw to the
                        // limit itself.
                        if (model.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            var ret = DialogResult.None;
                            CurrentDispatcher.Invoke(() =>
                            {
                                ret = ShowMessage.ShowQuestionMessages(
                                    MessageQuestion.Q0018,
                                    new string[] { CommonUtility.GetSearchCountLimit().ToString() }); // xxx件を超える場合は
                            });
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
                                this.IsBusy = true;
                                // Passing 0 as the second argument requests the full result set.
                                tempModel = await BCservices.GetPaymentClosingCancelListAsync(_condition,0);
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
                                        this.SetClosingCancelList(tempModel);
                                    }
                                    // IsBusy is cleared here once the full fetch ends. The outer
                                    // IsBusy = false below has already run, because this
                                    // continuation is not awaited.
                                    this.IsBusy = false;
                                }
                            });
                        }
                        else
                        {
                            this.SetClosingCancelList(model);
                        }
                    }
                    // This also runs straight after the full fetch is started, so IsBusy can
                    // briefly read false while that fetch is still in progress.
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
            // An empty JSON array body clears the list and zeroes the total without deserializing,
            // so the execute button stays disabled.
            if ("[]".Equals(result.ResponseBody))
            {
                this.DspList = new List<PaymentClosingCancel>();
                this.Totalw = 0;
                return;
            }

            // Each deserialized row gets a listener on IsChecked so that ticking or unticking a
            // row re-evaluates whether the execute command can run.
            this.DspList = JsonConvert.DeserializeObject<List<PaymentClosingCancel>>(result.ResponseBody);

            if (_executionCommand != null)
            {
                _executionCommand.RaiseCanExecuteChanged();
            }
            // チェックボックス切り替え時
            if (this.DspList != null && this.DspList.Count() > 0)
            {
                foreach (var model in this.DspList)
                {
                    var check = new PropertyChangedEventListener(model);
                    check.RegisterHandler(() => model.IsChecked, (s, e) =>
                    {
                        if (_executionCommand != null)
                        {
                            _executionCommand.RaiseCanExecuteChanged();
                        }
                    });
                }
            }
            // Totalw takes the server's total count, which can be larger than the number of rows
            // returned when the user declined the full fetch.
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
                // A null condition is treated as a fatal state rather than a validation message.
                throw new ArgumentException("異常終了が発生しました。");
            }

            // 仕入先CD
            if (!string.IsNullOrEmpty(Condition.supplier_cd))
            {
                // The supplier code is optional. When present it must be single-byte alphanumeric.
                if (!ValidationString.IsAlphaNumChar(Condition.supplier_cd))
                {
                    result.Add(ShowMessage.GetErrorMessage(MessageError.E0038, new string[] { "仕入先コード", "半角英数" }));
                }
            }

            if(result!=null && result.Count() > 0)
            {
                ShowMessage.ShowMessages(result, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            if (result.Count() != 0)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// クロージング取消しの実行を行う
        /// </summary>
        /// <param name="exeIdList">実行対象の仕入先管理ID</param>
        /// <param name="paymentCloseDateTime">締日</param>
        private void RegistExeSuppliers(List<int> exeIdList, DateTime? paymentCloseDateTime)
        {
            var closingExecution = new PaymentClosingCancelServices();
            ApiResultModel result = new ApiResultModel();

            IsBusy = true;

            Task task1 = Task.Run(async () =>
            {
                result = await closingExecution.PostPaymentClosingCancelAsync(exeIdList, paymentCloseDateTime);
            });

            // As in the search, the result is handled on a pool thread and every dialog goes
            // through the dispatcher.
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
                        // Only a response under 400 shows the result dialog and then searches the
                        // list again.
                        this.SetClosing(result.ResponseBody);
                    }

                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Handles a successful execution response. It turns the body into a ClosingReleaseResult
        /// and shows the result dialog.
        /// </summary>
        private void SetClosing(string body)
        {
            // An empty array body shows no result dialog and does not refresh the list.
            if ("[]".Equals(body))
            {
                return;
            }
            // A body that cannot be deserialized is reported as a system error. An exception
            // raised inside ShowResultDialog lands in the same catch.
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
            using (Z_9_1ViewModel messageViewModel = new Z_9_1ViewModel())
            {
                messageViewModel.IsPrintCloseFlag = false;
                messageViewModel.SuccessCount = _closingCancelResult.success_count.ToString();
                messageViewModel.ErrorCount = _closingCancelResult.error_count.ToString();
                if (_closingCancelResult.error_message != null)
                {
                    string s = null;
                    for (int i = 0; i < _closingCancelResult.error_message.Count(); i++)
                    {
                        s = _closingCancelResult.error_message[i];
                        // Server error lines carry the account id between "id=" and the next
                        // colon. The id is mapped back to the supplier code of the matching
                        // displayed row.
                        System.Text.RegularExpressions.MatchCollection results = System.Text.RegularExpressions.Regex.Matches(s, "id=(?<ID>.*):");
                        if (results.Count > 0)
                        {
                            // int.Parse throws if the captured text is not a plain integer. The
                            // greedy ".*" runs to the last colon in the line, so a message with
                            // several colons captures more than the id.
                            int id = int.Parse(results[0].Result("${ID}"));
                            string code = string.Empty;
                            foreach (var client in DspList)
                            {
                                if (client.id == id)
                                {
                                    code = client.supplier_cd;
                                    break;
                                }
                            }
                            // If no displayed row has that id, the message is kept unchanged apart
                            // from the id lookup.
                            if (code != string.Empty)
                            {
                                // For example "id=12: message" with supplier_cd "A01" becomes
                                // "仕入先コード（A01）: message". The text from the first colon onward is
                                // kept.
                                s = "仕入先コード（" + code + "）" + s.Substring(s.IndexOf(":"));
                            }
                            _closingCancelResult.error_message[i] = s;
                        }
                    }
                    messageViewModel.ErrorMessage = string.Join("\n", _closingCancelResult.error_message);

                }
                // The result dialog is raised through the Messenger while the using block still
                // holds the dialog view model. It is disposed after Raise returns.
                this.Messenger.Raise(new TransitionMessage(messageViewModel, "ResultCommand"));
            }
            // Ticks are cleared before the list is searched again. The refresh passes false so
            // that an empty result after cancellation shows no "no data" message.
            this.CheckOff();
            SearchPaymentClosingCancel(false);
        }

        /// <summary>
        /// すべてチェックボタンを押したときの動作です。
        /// </summary>
        public override void CheckOn()
        {
            if (_dspList != null && _dspList.Count > 0)
            {
                // ToList forces the Select, so every row is ticked. DspList is assigned the same
                // instance, so the setter raises no change notification. Per-row IsChecked
                // notifications drive the UI instead.
                _dspList.Select(x => x.IsChecked = true).ToList();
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
                // Unticks every row in place. No list change is raised here.
                _dspList.Select(x => x.IsChecked = false).ToList();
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
                // An empty dictionary is returned until the asynchronous load in Initialize
                // finishes.
                if (this.ClosingDateGroup == null)
                {
                    return new Dictionary<ClosingDate, string>();
                }
                return this.ClosingDateGroup.SupplierDays;
            }
        }

        /// <summary>
        /// 締日月
        /// </summary>
        public DateTime? PaymentClosingMonth
        {
            get { return Condition.payment_closing_date; }
            set
            {
                if (!value.HasValue)
                {
                    // null送信に該当する
                    Condition.payment_closing_date = null;
                    this._selectedClosingDay = null;
                }
                else
                {
                    //締日リストの最初で設定する
                    var closingDate = this._selectedClosingDay ?? this.ClosingDateGroup.Suppliers.FirstOrDefault();
                    //締日が未設定の場合は1日とみなす
                    closingDate = closingDate == default(ClosingDate) ? ClosingDate.OneDay : closingDate;
                    //setter から呼ばれるだけなので、再帰はしない
                    Condition.payment_closing_date = closingDate.ToDatetimeFromYM(value.Value.Year, value.Value.Month);
                    this._selectedClosingDay = closingDate;
                }
                this.RaisePropertyChanged("PaymentClosingMonth");
                this.RaisePropertyChanged("PaymentClosingDay");
                if (_searchCommand != null)
                {
                    _searchCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// 締日日
        /// </summary>
        public KeyValuePair<ClosingDate, string>? PaymentClosingDay
        {
            get
            {
                return this._selectedClosingDay.HasValue
                    ? new KeyValuePair<ClosingDate, string>(this._selectedClosingDay.Value, this._selectedClosingDay.GetName())
                    : (KeyValuePair<ClosingDate, string>?)null;
            }
            set
            {
                if (!value.HasValue)
                {
                    // null送信に該当する
                    Condition.payment_closing_date = null;
                    this._selectedClosingDay = null;
                }
                else
                {
                    // With no month chosen, today's date at UTC+9 supplies the year and month.
                    if (!Condition.payment_closing_date.HasValue)
                    {
                        //締日月が未設定の場合は本日を設定する
                        var as_of_date = DateTime.UtcNow.AddHours(9);
                        Condition.payment_closing_date = new DateTime(as_of_date.Year, as_of_date.Month, as_of_date.Day);
                    }
                    // value is never null here, so the key is always used. The OneDay fallback is
                    // never reached.
                    var _supplierClosingDate = value == null ? ClosingDate.OneDay : value.Value.Key;
                    //setter から呼ばれるだけなので、再帰はしない
                    Condition.payment_closing_date = _supplierClosingDate.ToDatetimeFromYM(Condition.payment_closing_date.Value.Year, Condition.payment_closing_date.Value.Month);
                    this._selectedClosingDay = value?.Key;
                }
                // 締日日、締日月を更新する
                this.RaisePropertyChanged("PaymentClosingDay");
                this.RaisePropertyChanged("PaymentClosingMonth");
                if (_searchCommand != null)
                {
                    _searchCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion
    }

}
