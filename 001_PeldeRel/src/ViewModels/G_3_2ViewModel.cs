/*
 * Backs a Livet screen that searches for rows whose payment closing can be cancelled and posts the
 * cancellation for the rows the user checks. Initialize sets up the search condition, loads the
 * latest closing dates in the background and derives payment_closing_date from them. A search
 * validates the condition, queries PaymentClosingCancelOneServices, may offer to re-query when the
 * result passes the search limit, and fills DspList with one row per id. Execution splits the
 * checked rows by purchase_flag, posts them, shows the counts and errors in a Z_9_1ViewModel
 * dialog, then unchecks all rows and searches again.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Web;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    public class G_3_2ViewModel : ViewModelBase
    {
        /// <summary>
        /// Search condition bound to the screen. The listeners from SetListener are attached to
        /// this exact instance, so any code that replaces it must call SetListener again, as
        /// ClearClickAsync does.
        /// </summary>
        private PaymentClosingCancelOneCondition _condition = new PaymentClosingCancelOneCondition();

        /// <summary>
        /// 仕入先（発注先）名横の取引先コードボックス条件
        /// </summary>
        private m_suppliersCondition _conditionForSupplierCodeNameBox;
        public object _currentRow;

        /// <summary>
        /// Last deserialized execution result. ShowResultDialog reads the counts from it and
        /// rewrites its error_message entries in place before they are joined for display.
        /// </summary>
        private ClosingReleaseResult _closingCancelOneResult;

        /// <summary>
        /// Rows shown in the grid. A successful search replaces the whole list, while CheckOn and
        /// CheckOff change IsChecked on the existing rows.
        /// </summary>
        private List<PaymentClosingCancelOne> _dspList = new List<PaymentClosingCancelOne>();
        /// <summary>
        /// Holds the payment_closing_date in effect when a search was last accepted past the
        /// supplier-name check.
        /// </summary>
        private DateTime? _closingTime;
        private PaymentClosingCancelOne _selectedDate = new PaymentClosingCancelOne();
        /// <summary>
        /// Built once per instance from two fixed strings. ClearClickAsync reads DialogResult from
        /// whichever EventDeliveryModel it receives.
        /// </summary>
        public EventDeliveryModel clearParam { get; } = new EventDeliveryModel(new string[]{ "表示している検索条件と検索結果", "クリア"});
        /// <summary>
        /// Only operation_date_start is filled, from the logged-in user's company. setClosingDate
        /// uses it as the fallback when no recent payable date is known.
        /// </summary>
        private m_own_companies _ownCompanies = new m_own_companies();

        /// <summary>
        /// ウィンドウ名を定数とする
        /// </summary>
        private const string myWindowName = "G_3_2";

        /// <summary>
        /// 画面ロード
        /// </summary>
        private ViewModelCommand _loadedCommand;

        /// <summary>
        /// 検索
        /// </summary>
        private ViewModelCommand _searchCommand;

        /// <summary>
        /// 閉じる
        /// </summary>
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// 支払解除実行
        /// </summary>
        private ViewModelCommand _executionCommand;

        /// <summary>
        /// Captures the dispatcher of the constructing thread before Initialize runs. Every
        /// background continuation below shows its message boxes through CurrentDispatcher.Invoke,
        /// so the view model must be created on the UI thread.
        /// </summary>
        public G_3_2ViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            Initialize();
        }

        /// <summary>
        /// Runs from the constructor. Listeners go on first so that the dates set later by the
        /// background task refresh the search button. The task returns at once, so the constructor
        /// does not wait for the dates.
        /// </summary>
        public override void Initialize()
        {
            SetListener();
            //「仕入先マスタ」（Z_2_1）で、「支払締区分」の条件初期値は”月末締め翌々月払い”とする。
            ConditionForSupplierCodeNameBox = new m_suppliersCondition();
            ConditionForSupplierCodeNameBox.s_closing_type = 2;

            // The cast assumes the "LoginInfo" entry holds an m_login_users. Any other value makes
            // the cast throw during construction.
            m_login_users m = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

            _ownCompanies.operation_date_start = m.m_own_company.operation_date_start;

            //「直近の確定処理締日」列、「直近の支払締日」列の取得
            //取得できない場合、空欄表示
            Task.Run(async() =>
            {
                //値の設定
                ConfirmationProcessesServices confirmationProcessService = new ConfirmationProcessesServices();
                // The two dates are awaited one after the other. RecentAccountPayableDate has to
                // be set before setClosingDate reads it. If either call throws, the rest of the
                // lambda is skipped, so no default closing date is set and IsBusy keeps its value.
                Condition.LatestConfirmationProcessClosingDate = await confirmationProcessService.GetLatestConfirmationProcessClosingDate();
                Condition.RecentAccountPayableDate = await confirmationProcessService.GetRecentAccountPayableDate();


                // Derives the default payment_closing_date from the dates just loaded. For
                // example, a payable date that falls on the last day of a month gives the first
                // day of the next month.
                setClosingDate();

                this.IsBusy = false;
            });


        }
        /// <summary>
        /// 画面ロード
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            // Created lazily on first read. Its action is empty.
            get
            {
                if (_loadedCommand == null)
                {
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        //ロード処理を長時間かけて行う場合、この辺で_isBusyをtrueにして下さい
                    });
                }
                return _loadedCommand;
            }
        }
        /// <summary>
        /// 検索
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            // Created once through ??. IsCanExecuteSearch decides whether the command can run, and
            // SetListener re-raises that check whenever one of the three date fields changes.
            get
            {
                return _searchCommand ??
                  (_searchCommand = new ViewModelCommand(() =>
                  {
                      // The log entry is written before the IsBusy check, so a click that is
                      // ignored because a search is running is still logged.
                      AddOperationLog(myWindowName, OperationType.Search.ToString(), FormTitle + "検索");

                      if (IsBusy)
                          return;

                      //検索ボタン押下時に、仕入先（発注先）名に空欄以外が入力されており、
                      //仕入先コード名参照ボックスに表示されている仕入先コードが入力されていない場合は、
                      //検索は行わず、メッセージE0054を表示する
                      List<string> InputBlurNameBoxList = this.LostFocusSearchingList;

                      // LostFocusSearchingList holds the names of supplier name boxes whose text
                      // was not resolved to a code. They are joined with "," into E0054, and any
                      // entry stops the search.
                      if (InputBlurNameBoxList.Count() != 0)
                      {
                          List<string> errMsgList = new List<string>();
                          errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { String.Join(",", LostFocusSearchingList.ToArray()), "" }));
                          ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                          return;
                      }
                      else
                      {
                          // ClosingTime is taken before SearchPaymentClosingCancelOneList runs
                          // Validate, so it is updated even when validation then rejects the
                          // search.
                          ClosingTime = _condition.payment_closing_date;
                          SearchPaymentClosingCancelOneList();
                      }

                  }, IsCanExecuteSearch));
            }
        }

        /// <summary>
        /// 検索ボタン押下可否
        /// </summary>
        /// <returns>判定結果</returns>
        private bool IsCanExecuteSearch()
        {
            // Enablement rests entirely on the condition's own IsRegistValid. Fields other than
            // the three listened dates do not re-raise this check.
            return Condition.IsRegistValid();
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                // Created once. It only delegates to CloseClick.
                return _closeCommand ??
                  (_closeCommand = new ViewModelCommand(() =>
                  {
                      CloseClick();
                  }));
            }
        }

        /// <summary>
        /// 支払締解除
        /// </summary>
        public ViewModelCommand ExecutionCommand
        {
            get
            {
                // The steps run in a fixed order: log, busy check, empty and unchecked checks, the
                // optional I0017 notice, the Q0003 confirmation, and then the post. The notice
                // does not stop execution.
                return _executionCommand ??
                  (_executionCommand = new ViewModelCommand(() =>
                  {
                      AddOperationLog(myWindowName, OperationType.Exec.ToString(), FormTitle + "実行");

                      if (IsBusy)
                          return;
                      // An empty list and a list with nothing checked both end with the same E0003
                      // message.
                      if (DspList == null || DspList.Count() == 0)
                      {

                          ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" }, MessageBoxDefaultButton.Button1);
                          return;
                      }
                      if (DspList.Where(x => x.IsChecked).Select(x => x.id).ToList().Count == 0)
                      {
                          ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" }, MessageBoxDefaultButton.Button1);
                          return;
                      }
                      //解除する行で、締が解除されている行において、同仕入先で同じ支払締対象日か未来の支払締がされている場合は、
                      //メッセージI0017を表示する
                      if (DspList.Where(x => x.IsChecked && x.existence_flag).Count() > 0)
                      {
                          bool existsPaymentClosing = false;
                          foreach (var selected in DspList.Where(x => x.IsChecked).ToList())
                          {
                              // The count includes the selected row itself, so a count above 1
                              // means another row of the same supplier has the same or a later
                              // purchase_date. For example, supplier rows dated the 10th and the
                              // 20th give a count of 2 when the 10th is checked, and 1 when only
                              // the 20th is checked.
                              var count = DspList.Where(x => x.supplier_cd == selected.supplier_cd && x.purchase_date >= selected.purchase_date).ToList().Count;
                              if (count > 1)
                              {
                                  existsPaymentClosing = true;
                                  break;

                              }
                          }
                          if (existsPaymentClosing)
                          {
                              ShowMessage.ShowInfoMessages(MessageInformation.I0017, new string[] { "締め解除", "購買", "支払締対象日", "（同日含む）未来", "仕入先", "締められている", "解除され" }, MessageBoxDefaultButton.Button1);

                          }
                      }

                      // On Yes, checked rows with purchase_flag 1 go to the purchase lists and
                      // rows with purchase_flag 0 go to the payment lists. Rows with any other
                      // flag are sent in neither. Each id list and its summary-id list use the
                      // same filter, so they pair by index. The date sent is the current
                      // Condition.payment_closing_date, not ClosingTime.
                      if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new[] { "支払解除", "実行" }) == DialogResult.Yes)
                      {
                          RegistExeSuppliers(
                              DspList.Where(x => x.IsChecked).Where(x => x.purchase_flag == 1).Select(x => x.id).ToList()
                              , DspList.Where(x => x.IsChecked).Where(x => x.purchase_flag == 1).Select(x => x.t_payment_summaries_id).ToList()
                              , Condition.payment_closing_date
                              , DspList.Where(x => x.IsChecked).Where(x => x.purchase_flag == 0).Select(x => x.id).ToList()
                              , DspList.Where(x => x.IsChecked).Where(x => x.purchase_flag == 0).Select(x => x.t_payment_summaries_id).ToList()
                              );
                      }
                  }, IsCanExecuteExcution));
            }
        }

        /// <summary>
        /// True only when the list has at least one checked row. It is re-evaluated when a search
        /// replaces the list and whenever a row's IsChecked changes, through the per-row listeners.
        /// </summary>
        private bool IsCanExecuteExcution()
        {
            var result = false;

            if (DspList == null || DspList.Count == 0)
                return result;

            if (DspList.Where(x => x.IsChecked).Count() > 0)
            {
                result = true;
            }

            return result;
        }

        #region プロパティ
        /// <summary>
        /// 検索条件格納クラス取得・設定
        /// </summary>
        public PaymentClosingCancelOneCondition Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                // Equality here is by reference. Assigning a new instance raises the change but
                // does not move the listeners from SetListener.
                if (_condition == value)
                    return;

                _condition = value;
                RaisePropertyChanged("Condition");
            }
        }
        /// <summary>
        /// BindingList検索結果格納クラス取得・設定
        /// </summary>
        public List<PaymentClosingCancelOne> DspList
        {
            get
            {
                return _dspList;
            }
            set
            {
                // The check is by reference. Reassigning the same list instance raises no
                // notification, even after its rows have changed.
                if (_dspList == value)
                    return;
                _dspList = value;
                RaisePropertyChanged("DspList");
            }
        }

        /// <summary>
        /// m_own_companies取得・設定
        /// </summary>
        public m_own_companies ownCompanies
        {
            get
            {
                return _ownCompanies;
            }
            set
            {
                if (_ownCompanies == value)
                    return;
                _ownCompanies = value;
                RaisePropertyChanged("ownCompanies");
            }
        }


        /// <summary>
        /// 仕入先（発注先）名横の取引先コードボックス条件を取得・設定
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
                RaisePropertyChanged("ConditionForSupplierCodeNameBox");
            }
        }
        /// <summary>
        /// プロパティ変更のリスナを登録
        /// </summary>
        private void SetListener()
        {
            // The listener is tied to the _condition instance present at call time and is not
            // stored. Each handler only refreshes the search command's enablement. A condition
            // that has been replaced needs a fresh call.
            var pcListener = new PropertyChangedEventListener(_condition);
            pcListener.RegisterHandler(() => _condition.payment_closing_date, (s, e) => { _searchCommand?.RaiseCanExecuteChanged(); });
            pcListener.RegisterHandler(() => _condition.purchase_date_from, (s, e) => { _searchCommand?.RaiseCanExecuteChanged(); });
            pcListener.RegisterHandler(() => _condition.purchase_date_to, (s, e) => { _searchCommand?.RaiseCanExecuteChanged(); });
        }
        #endregion プロパティ

        /// <summary>
        /// 基本クリアボタンクリック
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            if (Condition != null)
            {
                // The base clear is called only when at least one listed field is set. When all
                // are null, the check below sees model.DialogResult exactly as it arrived.
                if (_condition.payment_closing_date != null || _condition.purchase_date_from != null || _condition.purchase_date_to != null || _condition.purchase_code != null || _condition.purchase_name != null || _condition.supplier_cd != null || _condition.supplier_name != null)
                {
                    base.ClearClickAsync(model);
                }

                if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
                {
                    // The new condition starts without the two display dates, so they are fetched
                    // again. Unlike Initialize, this path does not call setClosingDate, so
                    // payment_closing_date stays empty after a clear.
                    Condition = new PaymentClosingCancelOneCondition();                    

                    //値を新規で設定する
                    //値の設定
                    var task = Task.Run(async () =>
                    {
                        ConfirmationProcessesServices confirmationProcessService = new ConfirmationProcessesServices();
                        Condition.LatestConfirmationProcessClosingDate = await confirmationProcessService.GetLatestConfirmationProcessClosingDate();
                        Condition.RecentAccountPayableDate = await confirmationProcessService.GetRecentAccountPayableDate();
                    });

                    // 20秒以内に。タイムアウト時は取れるところまで表示させて完了させてしまう。
                    Task.WaitAll(new[] { task }, 20000);

                    // Must follow the replacement of Condition, because the old listener still
                    // points at the previous instance.
                    SetListener();

                    RaisePropertyChanged("ClearClickAsync");

                    //ボタンの活性状態を更新
                    this._searchCommand?.RaiseCanExecuteChanged();
                    // The count and the list are reset together, and then the execute button is
                    // re-evaluated against the empty list.
                    Totalw = 0;

                    DspList = new List<PaymentClosingCancelOne>();
                    _executionCommand?.RaiseCanExecuteChanged();
                }
            }
        }
        /// <summary>
        /// 一覧情報検索
        /// </summary>
        /// <param name="isMessageNotData">検索結果0件時にメッセージを表示するか</param>
        private void SearchPaymentClosingCancelOneList(bool isMessageNotData = true)
        {
            // Validation runs synchronously on the calling thread and shows its own messages.
            // After that, IsBusy stays true until one of the continuations below clears it.
            if (!Validate())
            {
                return;
            }

            PaymentClosingCancelOneServices services = new PaymentClosingCancelOneServices();
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();

            IsBusy = true;

            Task task = Task.Run(async () =>
            {
                result = await services.GetPaymentClosingCancelOneListAsync(_condition);

            });

            // The continuation runs as a task rather than on the UI thread, so every message box
            // is marshalled through CurrentDispatcher.Invoke. A fault gives E0070. A status of 500
            // or more gives E0033 alone. A status from 400 to 499 adds the server text, or E0070
            // when there is none.
            Task.WhenAll(new[] { task }).ContinueWith((resultTask) =>
            {
                //例外処理
                if (resultTask.IsFaulted)
                {
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                    });
                }
                //ステータスコードが5xx系だったらエラーを表示する
                else if (result.StatusCode >= 500)
                {
                    Logger.Error(string.Format("{0} StatusCode:{1}", System.Reflection.MethodBase.GetCurrentMethod().Name, result.StatusCode));
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));

                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1);
                    });
                }
                //ステータスコードが4xx系だったらエラーを表示する
                else if (result.StatusCode >= 400)
                {
                    Logger.Error(string.Format("{0} StatusCode:{1}", System.Reflection.MethodBase.GetCurrentMethod().Name, result.StatusCode));
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    //エラーメッセージもある場合は表示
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
                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1);
                    });
                }
                //検索結果が空だったらエラーを表示する
                else if (result != null && result.ResponseBody != null)
                {
                    // With isMessageNotData false, as in the re-search after execution, zero rows
                    // give no E0008. Either way, TotalCount 0 is below the limit, so the else
                    // branch still clears the grid.
                    if (isMessageNotData && result.TotalCount == 0)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            //対象資料無しの知らせ
                            ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                        });
                    }
                    //検索結果が上限件数を超えたら再検索確認メッセージを表示する
                    if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                    {
                        DialogResult ret = DialogResult.None;
                        CurrentDispatcher.Invoke(() =>
                        {
                            ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new[] { CommonUtility.GetSearchCountLimit().ToString() }, MessageBoxDefaultButton.Button1);
                        });
                        // IsBusy is cleared before the rows are set. Totalw is then overwritten
                        // with the limit. For example, with a limit of 1000 and a TotalCount of
                        // 1500, the count shows 1000, whatever number of rows
                        // SetClosingCancelOneList put in the grid.
                        if (ret == DialogResult.No)
                        {
                            IsBusy = false;
                            SetClosingCancelOneList(result);
                            Totalw = CommonUtility.GetSearchCountLimit();
                            return;
                        }
                        else
                        {
                            // The same condition is re-queried with a second argument of 0. On
                            // success, result2 goes straight to SetClosingCancelOneList, with no
                            // empty-result or limit check.
                            Task task2 = Task.Run(async () =>
                            {
                                result2 = await services.GetPaymentClosingCancelOneListAsync(_condition, 0);
                            });

                            // This continuation repeats the fault and status handling of the first
                            // query and clears IsBusy itself, because the outer continuation
                            // returns right after starting it.
                            Task.WhenAll(new[] { task2 }).ContinueWith((resultTask2) =>
                            {
                                //例外処理
                                if (resultTask2.IsFaulted)
                                {
                                    CurrentDispatcher.Invoke(() =>
                                    {
                                        ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                    });
                                }
                                //ステータスコードが5xx系だったらエラーを表示する
                                else if (result2.StatusCode >= 500)
                                {
                                    Logger.Error(string.Format("{0} StatusCode:{1}", System.Reflection.MethodBase.GetCurrentMethod().Name, result2.StatusCode));
                                    List<string> errMsgList = new List<string>();
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));

                                    CurrentDispatcher.Invoke(() =>
                                    {
                                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                            MessageBoxDefaultButton.Button1);
                                    });
                                }
                                //ステータスコードが4xx系だったらエラーを表示する
                                else if (result2.StatusCode >= 400)
                                {
                                    Logger.Error(string.Format("{0} StatusCode:{1}", System.Reflection.MethodBase.GetCurrentMethod().Name, result2.StatusCode));
                                    List<string> errMsgList = new List<string>();
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                    //エラーメッセージもある場合は表示
                                    if (!string.IsNullOrEmpty(result2.ErrorMessage))
                                    {
                                        errMsgList.Add(result2.ErrorMessage);
                                    }
                                    else
                                    {
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                    }

                                    CurrentDispatcher.Invoke(() =>
                                    {
                                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                            MessageBoxDefaultButton.Button1);
                                    });
                                }
                                else
                                {
                                    SetClosingCancelOneList(result2);
                                }
                                this.IsBusy = false;
                            });
                            return;
                        }
                    }
                    else
                    {
                        SetClosingCancelOneList(result);
                    }
                }
                // The Yes branch returns before this line; the inner continuation clears IsBusy
                // when the second query finishes.
                this.IsBusy = false;
            });

        }
        /// <summary>
        /// 一覧格納リストにデータをセットする
        /// </summary>
        /// <param name="result">検索結果</param>
        private void SetClosingCancelOneList(ApiResultModel result)
        {
            // Only the exact text "[]" takes this shortcut. Any other body, including an empty
            // array written with whitespace, goes through deserialization.
            if ("[]".Equals(result.ResponseBody))
            {
                DspList = new List<PaymentClosingCancelOne>();
                Totalw = 0;
            }
            else
            {
                DspList = JsonConvert.DeserializeObject<List<PaymentClosingCancelOne>>(result.ResponseBody);
                // Keeps one row per id, the first one the server sent, in order of first
                // appearance. For example, ids 5, 5, 7 become rows 5 and 7.
                DspList = DspList.GroupBy(x=>x.id).Where(x => x.Count() > 0).Select(x => x.FirstOrDefault()).ToList();
                _executionCommand?.RaiseCanExecuteChanged();


                if (DspList != null && DspList.Count() > 0)
                {
                    foreach (var model in DspList)
                    {
                        // Each row gets its own listener, so checking or unchecking any row
                        // re-evaluates the execute button. The listeners are not stored and are
                        // replaced along with the rows on the next search.
                        var lis = new PropertyChangedEventListener(model);

                        lis.RegisterHandler(() => model.IsChecked,
                             (s, e) =>
                             {
                                 _executionCommand?.RaiseCanExecuteChanged();
                             });
                    }
                }

                // The second assignment replaces the server total with the count after removing
                // duplicates. For example, ids 5, 5, 7 with a TotalCount of 3 give a Totalw of 2.
                Totalw = result.TotalCount;
                Totalw = DspList.Count();
            }
        }

        /// <summary>
        /// Validatorチェック
        /// </summary>
        private bool Validate()
        {
            // Error texts are collected and then shown together in one box, so both field errors
            // can appear at once.
            List<string> errMsgList = new List<string>();
            if (Condition == null)
            {
                // A missing condition raises an exception instead of a user message.
                throw new ArgumentException("異常終了が発生しました。");
            }
                      
            // Empty codes are allowed. A code is checked only when text is present, and the E0038
            // text names the field and the allowed characters.
            if (!string.IsNullOrEmpty(Condition.supplier_cd))
            {
                if (!ValidationString.IsAlphaNumChar(Condition.supplier_cd))
                {
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, new string[] { "仕入先コード", "半角英数" }));
                }
            }
            if (!string.IsNullOrEmpty(Condition.purchase_code))
            {
                if (!ValidationString.IsAlphaNumChar(Condition.purchase_code))
                {
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0038, new string[] { "案件No.", "半角英数" }));
                }
            }

            //エラーメッセージがある場合表示する
            if (errMsgList != null && errMsgList.Count() > 0)
            {
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK,
                    MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

            }
            if (errMsgList.Count() != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 支払いデータ更新を行うメソッド
        /// </summary>
        /// <param name="purchaseIdList">購買ID一覧</param>
        /// <param name="purchaseSummaryIdList">購買の支払集計ID一覧</param>
        /// <param name="paymentCloseDateTime">支払締日</param>
        /// <param name="paymentIdList">支払ID一覧</param>
        /// <param name="paymentSummaryIdList">支払の支払集計ID一覧</param>
        private void RegistExeSuppliers(List<int> purchaseIdList, List<int> purchaseSummaryIdList, DateTime? paymentCloseDateTime, List<int> paymentIdList, List<int> paymentSummaryIdList)
        {
            // IsBusy goes true before the post. The continuation clears it after the error
            // handling or after SetClosingCancelOne returns, which includes the result dialog and
            // the start of the re-search.
            var services = new PaymentClosingCancelOneServices();
            var result = new ApiResultModel();
            IsBusy = true;

            Task task = Task.Run(async () =>
            {
                result = await services.PostPaymentClosingCancelOneAsync(purchaseIdList, purchaseSummaryIdList, paymentCloseDateTime, paymentIdList, paymentSummaryIdList);
            });
            // The status handling mirrors the search, with "実行" in E0033. Only a status below 400
            // passes the response body on to SetClosingCancelOne.
            Task.WhenAll(new[] { task })
                .ContinueWith(taskResult =>
                {
                    if (taskResult.IsCompleted)
                    {
                        // 例外チェック
                        if (taskResult.IsFaulted)
                        {
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                            });
                        }

                        else if (result.StatusCode >= 500)
                        {
                            Logger.Error(string.Format("{0} StatusCode:{1}", System.Reflection.MethodBase.GetCurrentMethod().Name, result.StatusCode));

                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "実行"));

                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                    MessageBoxDefaultButton.Button1);
                            });
                        }
                        else if (result.StatusCode >= 400)
                        {
                            Logger.Error(string.Format("{0} StatusCode:{1}", System.Reflection.MethodBase.GetCurrentMethod().Name, result.StatusCode));
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "実行"));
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
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                    MessageBoxDefaultButton.Button1);
                            });
                        }
                        else
                        {
                            //更新時の処理
                            SetClosingCancelOne(result.ResponseBody);
                        }

                        this.IsBusy = false;
                    }
                });
        }

        /// <summary>
        /// 支払締処理の実行の結果をセットするメソッド
        /// </summary>
        /// <param name="body">結果のテキスト</param>
        private void SetClosingCancelOne(string body)
        {
            // 空配列なら処理を終了する
            if ("[]".Equals(body))
            {
                // An empty array ends here with no dialog, no unchecking and no re-search, so the
                // grid keeps its checked rows.
                return;
            }

            // Any exception from deserialization or from ShowResultDialog, including a failed
            // int.Parse of an error id, lands in this catch and is reported as E0070.
            try
            {
                this._closingCancelOneResult = JsonConvert.DeserializeObject<ClosingReleaseResult>(body);
                ShowResultDialog();
            }
            catch 
            {
                ShowMessage.ShowErrorMessages(MessageError.E0070);
            }

        }
        /// <summary>
        /// 支払締結果ダイアログ表示処理
        /// </summary>
        private void ShowResultDialog()
        {
            //支払締結果画面起動用のViewModel
            Z_9_1ViewModel VM = new Z_9_1ViewModel();
            // The dialog view model is disposed when the using block ends, right after the
            // transition message has been raised.
            using (VM)
            {

                VM.IsPrintCloseFlag = false;
                VM.SuccessCount = this._closingCancelOneResult.success_count.ToString();
                VM.ErrorCount = this._closingCancelOneResult.error_count.ToString();
                //取消できなかったもののみ表示する
                if (_closingCancelOneResult.error_message != null)
                {
                    // Only entries that contain the id pattern are rewritten. An entry without it,
                    // or whose id matches no row in DspList, is stored back or left unchanged.
                    string tmpErrorMessage = null;

                    for (int i = 0; i < _closingCancelOneResult.error_message.Count; i++)
                    {
                        tmpErrorMessage = _closingCancelOneResult.error_message[i];
                        // The lazy ".*?" captures up to the first colon in the message. int.Parse
                        // throws if the captured text is not a plain integer, and that exception
                        // is caught by the catch in SetClosingCancelOne. For example,
                        // "id=15:locked: x" gives the ID 15.
                        var matches = Regex.Matches(tmpErrorMessage, @"id=(?<ID>.*?):");
                        if (matches.Count > 0)
                        {
                            // The id is looked up in the rows currently shown. The first row with
                            // that id supplies its purchase_code.
                            var id = int.Parse(matches[0].Result("${ID}"));
                            string jGyomu = string.Empty;
                            foreach (var item in DspList)
                            {
                                if (item.id == id)
                                {
                                    jGyomu = item.purchase_code;
                                    break;
                                }
                            }
                            if (jGyomu != string.Empty)
                            {
                                // The kept text starts at the first colon anywhere in the message.
                                // For example, "id=15: locked" with row 15's purchase_code "P1"
                                // becomes "購買No.（P1）: locked".
                                tmpErrorMessage = "購買No.（" + jGyomu + "）" + tmpErrorMessage.Substring(tmpErrorMessage.IndexOf(":"));
                            }
                            _closingCancelOneResult.error_message[i] = tmpErrorMessage;
                        }
                    }
                    // The entries are joined with "\n", one per line in the dialog. When
                    // error_message is null, ErrorMessage is not set at all.
                    VM.ErrorMessage = string.Join("\n", this._closingCancelOneResult.error_message);
                }
                //表示
                this.Messenger.Raise(new TransitionMessage(VM, "ResultCommand"));
            }
            //全Non チェックに戻す
            CheckOff();
            //取消処理実施後は画面を再検索する
            SearchPaymentClosingCancelOneList(false);
        }

        /// <summary>
        /// The Select runs only because ToList forces it, and it sets IsChecked to true on every
        /// row. Assigning the same list back to DspList raises no property change, because the
        /// setter compares references.
        /// </summary>
        public override void CheckOn()
        {
            if (_dspList != null && _dspList.Count > 0)
            {
                _dspList.Select(x => x.IsChecked = true).ToList();
                this.DspList = _dspList;
            }
        }

        /// <summary>
        /// Sets IsChecked to false on every row in place, without replacing the list. After an
        /// execution this runs before the re-search replaces the rows.
        /// </summary>
        public override void CheckOff()
        {
            if (_dspList != null && _dspList.Count > 0)
            {
                _dspList.Select(x => x.IsChecked = false).ToList();
            }
        }

        /// <summary>
        /// Set only from the search command, just before it runs a search.
        /// </summary>
        public DateTime? ClosingTime
        {

            get
            {
                return _closingTime;
            }
            set
            {
                if (_closingTime != value)
                {
                    _closingTime = value;
                    RaisePropertyChanged("ClosingTime");
                }
            }
        }

        /// <summary>
        /// The most recent payable date takes priority. The company's operation start date is used
        /// only when that date is missing. When both are null, payment_closing_date is left as it
        /// was. In each case the result is the chosen date plus one day.
        /// </summary>
        private void setClosingDate()
        {
            if (Condition.RecentAccountPayableDate != null)
            {
                Condition.payment_closing_date = Condition.RecentAccountPayableDate.Value.AddDays(1);
            }
            else
            {
                if (ownCompanies.operation_date_start != null)
                {
                    Condition.payment_closing_date = ownCompanies.operation_date_start.Value.AddDays(1);
                }
            }
        }

    }
}
