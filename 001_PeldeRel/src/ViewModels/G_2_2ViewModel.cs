/*
 * Screen model for running individual payment closing on rows that the user ticks. A search copies
 * the closing date into ClosingTime, validates the conditions, fetches rows on a worker task and
 * loads them into DspList, where each row's IsChecked toggle re-evaluates the execute command.
 * Execution splits the ticked rows by purchase_flag into two id lists and posts them with the date
 * captured at search time. It then shows the returned counts and messages in a result dialog,
 * unticks the rows and searches again without the no-data message. Search, execution and the batch
 * method RegistExeSuppliers set IsBusy while their service calls run; RegistExeSuppliers runs the
 * fetch and post synchronously for a given date and returns messages instead of showing them.
 */
using Infragistics.Windows.Editors;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Holds the search condition, the result rows and the date captured at the last search.
    /// Commands are created on first get and their fields stay null until then, so every
    /// RaiseCanExecuteChanged call uses ?. to skip a command that was never created.
    /// </summary>
    public class G_2_2ViewModel : ViewModelBase
    {
        /// <summary>
        /// 閉じた時のExecute代入用
        /// </summary>
        private ClosingReleaseResult _closingOneResult;
        /// <summary>
        /// 締め日
        /// </summary>
        private DateTime? _closingTime;
        /// <summary>
        /// 入力欄、一覧クリアボタンで使用する画面名
        /// </summary>
        private const string myWindowName = "G_2_2";

        /// <summary>
        /// 画面ロード命令
        /// </summary>
        private Livet.Commands.ViewModelCommand _loadedCommand;

        /// <summary>
        /// 検索命令
        /// </summary>
        private ViewModelCommand _searchCommand;

        /// <summary>
        /// 閉じる命令
        /// </summary>
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// 実行命令
        /// </summary>
        private ViewModelCommand _executionCommand;

        /// <summary>
        /// Search condition bound to the screen. SetListener attaches to this object, so replacing
        /// it needs SetListener to run again, as ClearClickAsync does.
        /// </summary>
        PaymentClosingOneCondition _condition = new PaymentClosingOneCondition();

        /// <summary>
        /// Rows of the last search. IsChecked on each row selects it for execution, and
        /// ShowResultDialog looks up purchase codes here by id.
        /// </summary>
        List<PaymentClosingOne> _dspList = new List<PaymentClosingOne>();

        PaymentClosingOne _selectedData = new PaymentClosingOne();

        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new String[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// Condition for the supplier code/name box, set once in Initialize.
        /// </summary>
        private m_suppliersCondition _conditionForSupplierCodeNameBox;

        /// <summary>
        /// 初期化
        /// </summary>
        public G_2_2ViewModel()
        {
            // Captured before Initialize so that continuations running on pool threads can show
            // message boxes on the thread that created this model through
            // CurrentDispatcher.Invoke.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
        }

        public override void Initialize()
        {
            //イベント設定
            this.SetListener();

            //コンボボックス情報取得
            this.ConditionForSupplierCodeNameBox = new m_suppliersCondition()
            {
                s_closing_type = 2
            };
            // The latest confirmation-process closing date is fetched without blocking the
            // constructor; IsBusy is cleared only after the date has been stored in Condition.
            Task.Run(async () =>
            {
                ConfirmationProcessesServices services = new ConfirmationProcessesServices();
                DateTime? buyerClosingDate = await services.GetLatestConfirmationProcessClosingDate();
                // Writes into whatever object Condition holds at the moment the call returns.
                Condition.LatestConfirmationProcessClosingDate = buyerClosingDate;
                IsBusy = false;
            });
        }

        /// <summary>
        /// 画面ロード命令
        /// </summary>
        public Livet.Commands.ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new Livet.Commands.ViewModelCommand(() =>
                    {
                        if (!IsBusy)
                        {

                        }
                    });
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// 検索命令
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    _searchCommand = new ViewModelCommand(SearchExecute, IsCanExecuteSearch);
                }
                return _searchCommand;
            }
        }

        /// <summary>
        /// 検索ボタン活性判断
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteSearch()
        {
            // Search enabling depends only on Condition.IsRegistValid. SetListener re-raises this
            // check when any of the three date fields changes.
            return Condition.IsRegistValid();
        }

        /// <summary>
        /// 閉じる命令
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(CloseClick);
                }
                return _closeCommand;
            }
        }

        /// <summary>
        /// 実行命令
        /// </summary>
        public ViewModelCommand ExecutionCommand
        {
            get
            {
                if (_executionCommand == null)
                {
                    _executionCommand = new ViewModelCommand(ExecutionExecute, IsCanExecuteExcution);
                }
                return _executionCommand;
            }
        }

        /// <summary>
        /// 実行ボタン活性判断
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteExcution()
        {
            bool flag = false;
            // Enabled only when at least one row is ticked: a null or empty list returns false,
            // and so does a list with no IsChecked row. SetClosingOneList hooks each row's
            // IsChecked so this is re-checked whenever a tick changes.
            if (DspList == null || DspList.Count == 0)
            {
                return flag;
            }
            if (DspList.Where(x => x.IsChecked).Count() == 0)
            {
                return flag;
            }
            return true;
        }

        /// <summary>
        /// 支払締め実行処理
        /// </summary>
        private void ExecutionExecute()
        {
            //操作履歴テーブル登録
            AddOperationLog(myWindowName, "Exec", FormTitle + "実行");
            // The operation log is written before the IsBusy check, so a click while busy is still
            // logged but does nothing else.
            if (IsBusy) { return; }
            // Both guards show E0003 with "実行対象": the first for an empty list, the second when no
            // row is ticked.
            if (DspList == null || DspList.Count() == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" },
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }
            if (DspList.Where(x => x.IsChecked).Select(x => x.id).ToList().Count == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" },
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }
            // The past-date warning is considered only when at least one ticked row has
            // existence_flag set.
            if (DspList.Count(x => x.IsChecked && x.existence_flag) > 0)
            {
                bool hasUnclosedPast = false;
                foreach (PaymentClosingOne selected in DspList.Where(x => x.IsChecked).ToList())
                {
                    // Counts rows of the same supplier whose purchase_date is on or before the
                    // ticked row's date. The ticked row counts itself once, so a count above one
                    // means another row, ticked or not, sits on that date or earlier. Example:
                    // rows for one supplier on the 3rd and the 5th with the 5th ticked give a
                    // count of 2 and set the flag.
                    if (DspList.Where(x => x.supplier_cd == selected.supplier_cd && x.purchase_date <= selected.purchase_date).ToList().Count() > 1)
                    {
                        hasUnclosedPast = true;
                        break;
                    }
                }
                if (hasUnclosedPast)
                {
                    // Information only: after this warning the flow still goes on to the
                    // confirmation question.
                    ShowMessage.ShowInfoMessages(MessageInformation.I0017,
                        new string[] { "締め", "購買", "支払締対象日", "（同日含む）過去", "仕入先", "締められてない", "締められ" },
                        System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
            }
            // Answering No ends here with nothing posted; any other answer proceeds.
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "支払締め", "実行" },
                System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }
            // Rows with purchase_flag 1 go to the first list and rows with 0 to the second; a
            // ticked row with any other value is sent in neither.
            List<int> purchaseIdList = DspList.Where(x => x.IsChecked).Where(x => x.purchase_flag == 1).Select(x => x.id).ToList();
            List<int> paymentIdList = DspList.Where(x => x.IsChecked).Where(x => x.purchase_flag == 0).Select(x => x.id).ToList();
            // The closing date is taken from ClosingTime captured at search time, not from the
            // condition at the moment of execution.
            DateTime? paymentCloseDateTime = ClosingTime;
            // Returns at once; the post and its result handling run on a worker task.
            RegistExePurchases(purchaseIdList, paymentCloseDateTime, paymentIdList);
        }

        /// <summary>
        /// 検索条件
        /// </summary>
        public PaymentClosingOneCondition Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                if (_condition != value)
                {
                    this._condition = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// リスト画面項目
        /// </summary>
        public List<PaymentClosingOne> DspList
        {
            get
            {
                return _dspList;
            }
            set
            {
                if (_dspList != value)
                {
                    this._dspList = value;
                    this.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 仕入先マスタ情報
        /// </summary>
        public m_suppliersCondition ConditionForSupplierCodeNameBox
        {
            get { return _conditionForSupplierCodeNameBox; }
            set
            {
                if (_conditionForSupplierCodeNameBox == value)
                    return;

                _conditionForSupplierCodeNameBox = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// イベント設定
        /// </summary>
        private void SetListener()
        {
            // The listener is bound to the object held in _condition at call time. Its handlers
            // only re-evaluate SearchCommand when one of the three date fields changes; the code
            // and name fields are not watched.
            var listener = new PropertyChangedEventListener(_condition);

            listener.RegisterHandler(() => _condition.payment_closing_date, (s, e) =>
            {
                _searchCommand?.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => _condition.purchase_date_from, (s, e) =>
            {
                _searchCommand?.RaiseCanExecuteChanged();
            });
            listener.RegisterHandler(() => _condition.purchase_date_to, (s, e) =>
            {
                _searchCommand?.RaiseCanExecuteChanged();
            });
        }

        /// <summary>
        /// クリアボタン押下時処理
        /// </summary>
        /// <param name="model"></param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            if (_condition != null)
            {
                // base.ClearClickAsync is called only when at least one of these seven fields is
                // non-null. When all are null the call is skipped, and the clearing below runs
                // only if model.DialogResult already reads Yes.
                if (_condition.payment_closing_date != null || _condition.purchase_date_from != null
                    || _condition.purchase_date_to != null ||
                    _condition.purchase_code != null || _condition.purchase_name != null ||
                    _condition.supplier_cd != null || _condition.supplier_name != null)
                {
                    base.ClearClickAsync(model);
                }
            }
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                // A new object replaces the condition, so the date fetched in Initialize is
                // dropped and has to be fetched again below.
                Condition = new PaymentClosingOneCondition();

                Task task = Task.Run(async () =>
                {
                    ConfirmationProcessesServices services = new ConfirmationProcessesServices();
                    DateTime? buyerClosingDate = await services.GetLatestConfirmationProcessClosingDate();
                    Condition.LatestConfirmationProcessClosingDate = buyerClosingDate;
                });
                // Blocks the calling thread for up to 20 seconds. If the fetch takes longer, the
                // wait returns and the date is written into the new condition whenever the fetch
                // ends.
                Task.WaitAll(new Task[] { task }, 20000); //20秒

                //イベント設定
                this.SetListener();
                this.RaisePropertyChanged(nameof(ClearClickAsync));
                // SetListener has re-bound to the new condition by this point, so the search
                // command is re-evaluated against it.
                _searchCommand?.RaiseCanExecuteChanged();
                //一覧のクリア
                Totalw = 0;
                // Totalw is reset together with the list, and execution is then re-evaluated
                // against the empty list.
                DspList = new List<PaymentClosingOne>();

                _executionCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 支払締め対象-検索処理
        /// </summary>
        private void SearchExecute()
        {
            //操作履歴テーブル登録
            AddOperationLog(myWindowName, "Search", FormTitle + "検索");
            if (IsBusy) { return; }
            // When LostFocusSearchingList is not empty, its entries are joined with commas into
            // E0054 and the search stops.
            if (LostFocusSearchingList.Count() != 0)
            {
                List<string> msg_danger = new List<string>();
                msg_danger.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { string.Join(",", LostFocusSearchingList.ToArray()), "" }));
                ShowMessage.ShowMessages(
                msg_danger,
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Error,
                                System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }
            // Captured before Validate runs, so ClosingTime takes the condition's date even when
            // validation then rejects the search. ExecutionExecute posts this value.
            ClosingTime = Condition.payment_closing_date;
            //支払締め対象検索処理
            SearchPaymentClosingOne();
        }

        /// <summary>
        /// 支払締め対象-検索処理
        /// </summary>
        private void SearchPaymentClosingOne(bool isMessageNotData = true)
        {
            // Validate shows its own messages. A failure leaves IsBusy untouched because IsBusy is
            // set only after this check.
            if (!Validate())
            {
                return;
            }
            PaymentClosingOneServices services = new PaymentClosingOneServices();
            ApiResultModel result = new ApiResultModel();
            // Cleared in the continuation below, or in the inner continuation when a second fetch
            // is started.
            IsBusy = true;
            // result is a captured local that the worker task overwrites; the continuation reads
            // it only after the task has ended.
            Task task = Task.Run(async () =>
            {
                result = await services.GetPaymentClosingOneListAsync(this._condition);
            });

            // WhenAll over one task gives a continuation that runs on a pool thread once the fetch
            // ends, whether it failed or not. IsCompleted is true for any finished task, faulted
            // ones included, so the branches below are always reached.
            Task.WhenAll(new[] { task }).ContinueWith(resultTask =>
            {
                if (resultTask.IsCompleted)
                {
                    // Branches are tried in order: fault, status 500 or above, status 400 to 499,
                    // then a response body. A success status with a null body updates nothing and
                    // only clears IsBusy.
                    if (resultTask.IsFaulted)
                    {
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " IsFaulted:" + resultTask.IsFaulted.ToString());
                        /*
                         * エラーが発生しました。管理者に確認してください。
                         */
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null,
                                System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode >= 500)
                    {
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(
                            errMsgList,
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Hand,
                            System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(
                            errMsgList,
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Hand,
                            System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result != null && result.ResponseBody != null)
                    {
                        // isMessageNotData is false for the refresh after execution, so an empty
                        // result then shows no message. An empty result still reaches
                        // SetClosingOneList below.
                        if (isMessageNotData && result.TotalCount == 0)
                        {
                            /*
                             * 該当するデータがありません。
                             */
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0008, null,
                                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            });
                        }
                        // A total above the configured limit asks whether to show all rows.
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            /*
                             * 検索件数が{0}以上ですが、表示しますか?
                             * {0}：検索件数上限値
                             */

                            System.Windows.Forms.DialogResult ret = System.Windows.Forms.DialogResult.None;
                            CurrentDispatcher.Invoke(() =>
                            {
                                ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018,
                                new string[] { CommonUtility.GetSearchCountLimit().ToString() }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            });
                            // On No, the rows already returned are loaded. SetClosingOneList sets
                            // Totalw to the server total, and the next line overwrites it with the
                            // limit.
                            if (ret == System.Windows.Forms.DialogResult.No)
                            {
                                IsBusy = false;
                                SetClosingOneList(result);
                                this.Totalw = CommonUtility.GetSearchCountLimit();
                                return;
                            }

                            // On any other answer the list is fetched again with 0 as the extra
                            // argument, and that result replaces the first one.
                            Task task2 = Task.Run(async () =>
                            {
                                result = await services.GetPaymentClosingOneListAsync(this._condition, 0);
                            });

                            Task.WhenAll(new[] { task2 }).ContinueWith(resultTask2 =>
                            {
                                if (resultTask2.IsCompleted)
                                {
                                    if (resultTask2.IsFaulted)
                                    {
                                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " IsFaulted:" + resultTask2.IsFaulted.ToString());
                                        /*
                                         * エラーが発生しました。管理者に確認してください。
                                         */
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowErrorMessages(MessageError.E0070, null,
                                                System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                        });
                                    }
                                    else if (result.StatusCode >= 500)
                                    {
                                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                                        List<string> errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowMessages(
                                            errMsgList,
                                            System.Windows.Forms.MessageBoxButtons.OK,
                                            System.Windows.Forms.MessageBoxIcon.Hand,
                                            System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                        });
                                    }
                                    else if (result.StatusCode >= 400)
                                    {
                                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                                        List<string> errMsgList = new List<string>();
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                        if (!String.IsNullOrEmpty(result.ErrorMessage))
                                        {
                                            errMsgList.Add(result.ErrorMessage);
                                        }
                                        else
                                        {
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                        }
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowMessages(
                                            errMsgList,
                                            System.Windows.Forms.MessageBoxButtons.OK,
                                            System.Windows.Forms.MessageBoxIcon.Hand,
                                            System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                        });
                                    }
                                    else
                                    {
                                        SetClosingOneList(result);
                                    }
                                }
                                // Cleared after the second fetch on every outcome, including a
                                // fault.
                                IsBusy = false;
                            });
                            // Returns before the outer IsBusy reset; the inner continuation above
                            // clears it instead.
                            return;

                        }
                        else
                        {
                            SetClosingOneList(result);
                        }
                    }
                    // Skipped when the second fetch was started; the inner continuation clears
                    // IsBusy when that fetch ends.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 支払締め一対象情報を取得して、テープルに設定
        /// </summary>
        /// <param name="result"></param>
        private void SetClosingOneList(ApiResultModel result)
        {
            // The literal "[]" body is handled without deserialising: the list and total are
            // cleared, and execution is not re-evaluated on this path.
            if ("[]".Equals(result.ResponseBody))
            {
                DspList = new List<PaymentClosingOne>();
                Totalw = 0;
                return;
            }

            // Replaces the list object, so earlier rows and the listeners attached to them are no
            // longer reached through DspList.
            DspList = JsonConvert.DeserializeObject<List<PaymentClosingOne>>(result.ResponseBody);
            _executionCommand?.RaiseCanExecuteChanged();
            if (DspList != null && DspList.Count() > 0)
            {
                foreach (var model in DspList)
                {
                    // Each row gets its own listener, so ticking or unticking it re-evaluates the
                    // execute command.
                    var listener1 = new PropertyChangedEventListener(model);
                    listener1.RegisterHandler(() => model.IsChecked, (s, e) =>
                    {
                        _executionCommand?.RaiseCanExecuteChanged();
                    });
                }
            }
            // Totalw takes the server's total, which can differ from the number of rows
            // deserialised.
            Totalw = result.TotalCount;
        }

        /// <summary>
        /// <para>検索時のチェック処理を行う</para>
        /// </summary>
        /// <returns></returns>
        private bool Validate()
        {
            List<string> msg_danger = new List<string>();
            // A null condition is treated as unrecoverable and throws instead of returning false.
            if (_condition == null) { throw new ArgumentException("異常終了が発生しました。"); }
            // Empty codes pass. A non-empty supplier code or purchase code must pass
            // IsAlphaNumChar, and both messages are gathered so that one box shows every problem.
            if (!String.IsNullOrEmpty(_condition.supplier_cd) && !ValidationString.IsAlphaNumChar(_condition.supplier_cd))
            {
                /*
                 * {0}は{1}で入力してください。
                 */
                msg_danger.Add(ShowMessage.GetErrorMessage(MessageError.E0038, new String[] { "仕入先コード", "半角英数" }));
            }
            if (!String.IsNullOrEmpty(_condition.purchase_code) && !ValidationString.IsAlphaNumChar(_condition.purchase_code))
            {
                /*
                 * {0}は{1}で入力してください。
                 */
                msg_danger.Add(ShowMessage.GetErrorMessage(MessageError.E0038, new String[] { "購買No.", "半角英数" }));
            }

            if (msg_danger != null && msg_danger.Count() > 0)
            {
                ShowMessage.ShowMessages(
                msg_danger,
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Error,
                                System.Windows.Forms.MessageBoxDefaultButton.Button1);
            }

            // Returns false whenever any message was shown above.
            if (msg_danger.Count() != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// チェックが付く明細の情報により更新登録を行う
        /// </summary>
        /// <param name="purchaseIdList"></param>
        /// <param name="PaymentCloseDateTime"></param>
        /// <param name="paymentIdList"></param>
        private void RegistExePurchases(List<int> purchaseIdList, DateTime? PaymentCloseDateTime, List<int> paymentIdList)
        {
            PaymentClosingOneServices closingOneExecution = new PaymentClosingOneServices();
            ApiResultModel result = new ApiResultModel();
            // Cleared in the continuation after any outcome of the post, after SetClosing has
            // returned.
            IsBusy = true;
            Task task = Task.Run(async () =>
            {
                result = await closingOneExecution.PostPaymentClosingOneAsync(purchaseIdList, PaymentCloseDateTime, paymentIdList);
            });

            // Uses the same branching as the search continuation, with "実行" in the E0033 message;
            // only a status below 400 reaches SetClosing.
            Task.WhenAll(new[] { task }).ContinueWith(taskResult =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " IsFaulted:" + taskResult.IsFaulted.ToString());
                        /*
                         * エラーが発生しました。管理者に確認してください。
                         */
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null,
                                System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode >= 500)
                    {
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "実行" }));
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(
                                errMsgList,
                                System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Hand,
                                System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "実行" }));
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(
                                errMsgList,
                                System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Hand,
                                System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        });
                    }
                    else
                    {
                        // Runs on the continuation's thread, so the result dialog and the
                        // follow-up search start from here.
                        SetClosing(result.ResponseBody);
                    }
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// リターンの実行結果をExecuteに渡す
        /// </summary>
        /// <param name="body"></param>
        private void SetClosing(string body)
        {
            // A "[]" body shows no dialog and does not refresh the list.
            if ("[]".Equals(body)) { return; }
            try
            {
                // The catch below covers a body that does not parse and any exception thrown while
                // building the dialog or starting the refresh. Each of these shows E0070.
                this._closingOneResult = JsonConvert.DeserializeObject<ClosingReleaseResult>(body);
                //結果を出力する
                ShowResultDialog();
            }
            catch
            {
                //エラーが発生しました管理者にお問い合わせください
                ShowMessage.ShowErrorMessages(MessageError.E0070, null,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// 戻り値をダイアログでユーザーに返す
        /// </summary>
        private void ShowResultDialog()
        {
            using (Z_9_1ViewModel vm = new Z_9_1ViewModel())
            {
                vm.IsPrintCloseFlag = false;
                // The counts are copied into the dialog model as text.
                vm.SuccessCount = _closingOneResult.success_count.ToString();
                vm.ErrorCount = _closingOneResult.error_count.ToString();
                // With no error list, the dialog gets the counts only and ErrorMessage is left
                // unset.
                if (_closingOneResult.error_message != null)
                {
                    string subStr = null;
                    for (int i = 0; i < _closingOneResult.error_message.Count; i++)
                    {
                        subStr = _closingOneResult.error_message[i];
                        // The capture is lazy and stops at the first colon. "id=12: failed: x"
                        // gives "12". A capture that is not a number makes int.Parse throw, and the
                        // catch in SetClosing shows E0070 in place of the dialog.
                        MatchCollection mc = Regex.Matches(subStr, @"id=(?<ID>.*?):");
                        if (mc.Count > 0)
                        {
                            int id = int.Parse(mc[0].Result(@"${ID}"));
                            string purchaseCode = String.Empty;
                            // Looks up the row by id in the list still on screen; the first match
                            // supplies the purchase code.
                            foreach (PaymentClosingOne detailModel in DspList)
                            {
                                if (detailModel.id == id)
                                {
                                    //購買No.表示用に該当明細の購買No.を格納する
                                    purchaseCode = detailModel.purchase_code;
                                    break;
                                }
                            }
                            // When a row is found, the text before the first colon is replaced by
                            // the purchase code label. For example, "id=12: failed" for a row
                            // whose code is P1 becomes "購買No.（P1）: failed". When no row is found
                            // the message is kept as it is.
                            if (purchaseCode != String.Empty)
                            {
                                //変更したエラー結果を設置する
                                subStr = "購買No.（" + purchaseCode + "）" + subStr.Substring(subStr.IndexOf(":"));
                            }
                            // The entry is written back even when unchanged; messages without
                            // "id=…:" skip this block and are kept.
                            _closingOneResult.error_message[i] = subStr;
                        }

                    }
                    // Joined with line breaks, so the dialog shows one message per line.
                    vm.ErrorMessage = string.Join("\n", _closingOneResult.error_message);
                }
                // The dialog model is disposed when the using block ends, after Raise returns.
                var message = new Livet.Messaging.TransitionMessage(vm, "ResultCommand");
                this.Messenger.Raise(message);
            }
            // Rows are unticked before the refresh, then the list is fetched again without the
            // no-data message, and the refreshed rows replace DspList.
            CheckOff();
            SearchPaymentClosingOne(false);
        }


        /// <summary>
        /// Batch entry point. It overwrites Condition.payment_closing_date with closingDate,
        /// fetches with 0 as the extra argument, and posts every listed row whether ticked or not.
        /// It returns the collected error messages. An exception is logged and adds the general
        /// error message to the list gathered so far.
        /// </summary>
        public List<string> RegistExeSuppliers(DateTime? closingDate)
        {
            // Messages are collected here and returned; this method shows nothing to the user.
            List<string> errMsgList = new List<string>();
            Task task = null;

            try
            {
                IsBusy = true;

                PaymentClosingOneServices BCservices = new PaymentClosingOneServices();
                ApiResultModel result = new ApiResultModel();

                // Overwrites the screen condition's date, so a later search on this instance uses
                // this date as well.
                Condition.payment_closing_date = closingDate;
                task = Task.Run(async () =>
                {
                    result = await BCservices.GetPaymentClosingOneListAsync(this._condition, 0);
                });
                // Waits up to 20 seconds for the fetch before result is read.
                Task.WaitAll(new[] { task }, 20000); //20秒
                // Loads rows through the same path as a search, so DspList and Totalw change here
                // too.
                SetClosingOneList(result);

                if (DspList.Count > 0)
                {
                    // Unlike ExecutionExecute, IsChecked is ignored here: every row is split by
                    // purchase_flag 1 or 0.
                    List<int> projectIdList = DspList.Where(x => x.purchase_flag == 1).Select(x => x.id).ToList();
                    List<int> paymentIdList = DspList.Where(x => x.purchase_flag == 0).Select(x => x.id).ToList();
 
                    // This is closingDate as set above, not ClosingTime.
                    DateTime? paymentCloseDateTime = Condition.payment_closing_date;
                    task = Task.Run(async () =>
                    {
                        result = await BCservices.PostPaymentClosingOneAsync(projectIdList, paymentCloseDateTime, paymentIdList);
                    });
                    // 600000 ms is 10 minutes. Only a timeout adds the timeout message. A finished
                    // call with a status other than 200 or 201 adds the execution error message.
                    if (Task.WaitAll(new[] { task }, 600000))
                    { //10分
                        ClosingReleaseResult returnResult = new ClosingReleaseResult();
                        // Only 200 and 201 count as success. In that case the body is parsed, and
                        // its messages are collected when error_count is above zero.
                        if ((result.StatusCode == 200 || result.StatusCode == 201))
                        {
                            returnResult = JsonConvert.DeserializeObject<ClosingReleaseResult>(result.ResponseBody);
                            string successCount = returnResult.success_count.ToString();//成功件数
                            string errorCount = returnResult.error_count.ToString();//失敗件数

                            if (returnResult.error_count > 0)
                            {
                                foreach (var msg in returnResult.error_message)
                                {
                                    // Duplicates are skipped. A message is added only while the
                                    // list holds 50 or fewer entries, so the list stops growing at
                                    // 51 entries.
                                    if (!errMsgList.Contains(msg) && errMsgList.Count() <= 50)
                                    {
                                        errMsgList.Add(msg);
                                    }
                                }
                            }
                        }
                        else
                        {
                            Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            string strExecErr = ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "実行" });
                            if (!errMsgList.Contains(strExecErr))
                            {
                                errMsgList.Add(strExecErr);
                            }
                        }
                    }
                    else
                    {
                        // The timeout message writes the date as the year, a two-digit month and a
                        // two-digit day; a null date leaves those parts empty.
                        string strErr = ShowMessage.GetErrorMessage(MessageError.E9999, new string[] {
                            paymentCloseDateTime?.Year + "年" + paymentCloseDateTime?.ToString("MM") + "月" + paymentCloseDateTime?.ToString("dd") + "日の支払締め（個別）はタイムアウトしました。" });
                        if (!errMsgList.Contains(strErr))
                        {
                            errMsgList.Add(strErr);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the waits, the parsing or the service calls ends the batch,
                // and E0070 is appended to the messages collected so far.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
            }
            finally
            {
                // Runs on every path, including after an exception.
                IsBusy = false;
            }

            return errMsgList;
        }

        /// <summary>
        /// 明細表示可否チェック
        /// </summary>
        /// <returns></returns>
        private bool isDetailDisplayCheck(List<int> idList)
        {
            // Returns true only when the check call reports status 200 after the wait. Any other
            // status is logged and gives false; an exception is logged and also gives false.
            try
            {
                PaymentSummaryServices services = new PaymentSummaryServices();
                ApiResultModel result = new ApiResultModel();
                Task task = Task.Run(async () =>
                {
                    result = await services.GetDetailDisplayCheck(idList);
                });

                Task.WaitAll(new[] { task }, 20000); //20秒
                if (result.StatusCode == 200)
                {
                    return true;
                }
                else
                {
                    Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }

            return false;
        }

        #region Override
        /// <summary>
        /// オペレーション全チェック
        /// <para>処理概要	：	オペレーションチェックが入ります</para>
        /// </summary>
        public override void CheckOn()
        {
            // Only a non-empty list is changed.
            if (_dspList != null && _dspList.Count > 0)
            {
                // ToList forces the lazy Select, and that is what actually sets IsChecked on every
                // row.
                _dspList.Select(x => x.IsChecked = true).ToList();
                // The setter compares references and this is the same list, so this assignment
                // raises no list change notification.
                DspList = _dspList;
            }
        }
        /// <summary>
        /// オペレーション全チェック外し
        /// <para>処理概要	：	オペレーションチェックが外れます</para>
        /// </summary>
        public override void CheckOff()
        {
            if (_dspList != null && _dspList.Count > 0)
            {
                // Uses the same forced Select as CheckOn, but DspList is not reassigned here.
                _dspList.Select(x => x.IsChecked = false).ToList();
            }
        }
        #endregion

        /// <summary>
        /// 締め日
        /// </summary>
        public DateTime? ClosingTime
        {
            get
            {
                return this._closingTime;
            }
            set
            {
                // Set only from SearchExecute, so ExecutionExecute reads the date of the last
                // search that was started, whether or not it passed validation.
                if (_closingTime != value)
                {
                    this._closingTime = value;
                    this.RaisePropertyChanged();
                }
            }
        }


    }
}
