/*
 * Distributes one deposit, passed in as Condition, across supplier invoice header rows shown in a
 * grid. The constructor picks the input pattern from the sign of the deposit total, sets the
 * default return value and starts a background search; the result is deserialized, filtered by
 * project and deposit link, pre-checked and stored in ProjectSlipInvoiceHeadersConditionList,
 * which every command then reads and changes. FullAllocations spreads the deposit total over the
 * checked rows in list order, RestoreCommand clears them, and SetAssignmentRemains keeps
 * disp_assignment_remains_sum equal to the deposit total minus the row amounts. Save validates,
 * builds a JSON body by hand, posts it and closes the dialog with Commit on success. Background
 * continuations show dialogs through CurrentDispatcher, and IsBusy makes commands ignore clicks
 * while work runs.
 */
using Infragistics.Documents.Excel;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Helpers;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using static PeldeRel.Enums.SystemSettingEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// E_3_2のViewModelクラス
    /// </summary>
    public class E_3_2ViewModel : DialogViewModelBase
    {
        #region "メンバ変数"
        /// <summary>
        /// 入金データ
        /// </summary>
        private t_depositsCondition _condition;

        /// <summary>
        /// 取引先請求書明細一覧
        /// </summary>
        private List<t_project_slip_invoice_headersCondition> _projectSlipInvoiceHeadersConditionList;

        /// <summary>
        /// 選択行のデータ
        /// </summary>
        private t_project_slip_invoice_headersCondition _selectedt_project_slip_invoice_headersCondition;

        /// <summary>
        /// Gridの行
        /// </summary>
        public object _currentRow = null;

        /// <summary>
        /// 正規表現(DepositAllocationsSuppliers_assignment_remains)
        /// </summary>
        public string _regex = "";

        /// <summary>
        /// グリッドのヘッダIDデータ
        /// </summary>
        private t_project_slip_invoice_headersCondition _headersCondition;

        /// <summary>
        /// 割当済みの取引先を取得するフラグ
        /// </summary>
        private bool _depositedProjectFlag;

        #endregion

        #region カスタムコマンド

        // 検索
        private ViewModelCommand _searchCommand;

        // 全件割振
        private ViewModelCommand _fullCommand;

        // 割振戻し
        private ViewModelCommand _restoreCommand;

        // 登録
        private ViewModelCommand _saveCommand;

        // 終了
        private ViewModelCommand _closeCommand;

        #endregion カスタムコマンド

        /// <summary>
        /// Passed as the first argument to every AddOperationLog call in this class, so all
        /// operation log entries from this dialog share one window name.
        /// </summary>
        private const string myWindowName = "E_3_2";

        #region フィールド
        // 実割合計
        private decimal? _disp_assignment_remains_sum;

        // Loadedコマンド
        private ICommand _grd_Loaded;

        /// <summary>
        /// 戻り値
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel; set => ReturnModel = value; }
        #endregion フィールド

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public E_3_2ViewModel()
        {

        }

        /// <summary>
        /// オーバーロード
        /// </summary>
        /// <param name="in_condition">入力条件</param>
        public E_3_2ViewModel(t_depositsCondition in_condition)
        {
            // Dispatcher.CurrentDispatcher returns the dispatcher of the calling thread, so this
            // captures the thread that builds the view model; the search and save continuations
            // later Invoke through it to show message boxes and close the dialog.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // A null input becomes an empty condition so later reads of total_payment_sum and id
            // find an object; the sign of total_payment_sum then selects _regex: a positive total
            // allows up to ten leading digits, and a zero or negative total requires a leading
            // minus sign before them.
            Condition = in_condition == null ? new t_depositsCondition() : in_condition;

            //A-050 正規表現を条件により切り替える
            //入金総額>0
            _regex = Condition.total_payment_sum > 0 ? @"^\d{1,10}" : @"^-\d{1,10}";
            IsBusy = false;

            // Written through _returnModel, which reads and writes the base ReturnModel, so the
            // base class holds this value from construction until something replaces it.
            _returnModel = new CommonPageDataCollection()
            {
                ReturnCode = 9,                  //戻り値
                ProcessingFlag = 2     //継続フラグ
            };

            // The base implementation is called by name because the plain Initialize call below
            // dispatches to this class's override, which only starts the search.
            base.Initialize();

            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            // IsBusy stays true until the search continuation clears it, so commands that test
            // IsBusy do nothing while the first load is still running.
            IsBusy = true;

            //検索処理を行う。
            SearchDepositAllocationsSuppliersAsync();
        }

        /// <summary>
        /// 検索コマンド
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                // The command is built on first read and cached in _searchCommand; the other
                // commands in this class follow the same lazy pattern.
                return this._searchCommand ?? (this._searchCommand = new ViewModelCommand(() =>
                {
                    //操作ログ出力
                    AddOperationLog(myWindowName, "Search", FormTitle + "検索");

                    // The operation log is written before this check, so a click while busy is
                    // still logged but starts no search.
                    if (!IsBusy)
                    {
                        //編集中の場合は確認ダイアログを出す
                        if (IsEditing())
                        {
                            // Answering No leaves the current rows and their unsaved edits
                            // untouched; any other answer discards them by reloading.
                            if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0028, "検索") == DialogResult.No)
                            {
                                return;
                            }
                        }
                        //検索メソッドを呼ぶ
                        SearchDepositAllocationsSuppliersAsync();
                    }
                }));
            }
        }

        /// <summary>
        /// 終了コマンド
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                return this._closeCommand ?? (this._closeCommand = new ViewModelCommand(() =>
                {
                    // Closes without checking IsEditing, so unsaved allocations are dropped.
                    DialogClose(ReturnType.Close);
                }));
            }
        }

        /// <summary>
        /// 編集されているか確認
        /// </summary>
        /// <returns>編集があるか</returns>
        protected override bool IsEditing()
        {
            if (ProjectSlipInvoiceHeadersConditionList != null)
            {
                // True as soon as any row has IsChanged set;
                // SetProjectSlipInvoiceHeadersConditionList clears that flag on every row it
                // loads, so a fresh search reports no edits.
                return ProjectSlipInvoiceHeadersConditionList.Where(x => x.IsChanged).ToList().Count > 0;
            }
            // Before the first search finishes the list is null, which counts as not editing.
            return false;
        }

        /// <summary>
        /// 入金割振先の検索メソッド
        /// </summary>
        public void SearchDepositAllocationsSuppliersAsync()
        {
            // result and result2 are captured by the lambdas below; the continuations read them
            // only after the task that fills them has finished.
            DepositAllocationsServices ds = new DepositAllocationsServices();
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();

            //入金データから取引先請求書明細の一覧を取得する
            Task mainTask = Task.Run(async () =>
            {
                // This first call uses the overload without a second argument; the Yes branch
                // further down calls it again with null to get every record.
                result = await ds.GetDepositAllocationsSuppliersAllAsync(Condition);
            });

            // WhenAll over a single task just wraps mainTask; with no scheduler given, the
            // continuation normally runs off the UI thread, which is why every message box below
            // goes through CurrentDispatcher.Invoke.
            Task.WhenAll(mainTask).ContinueWith((resultTask) =>
            {
                // IsCompleted is true for finished, faulted and canceled tasks alike, so this
                // block runs once mainTask ends; IsFaulted then separates an exception thrown by
                // the service call from an HTTP error status.
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " 部門マスタ検索処理失敗");
                    }
                    else if (result.StatusCode >= (int)HttpStatusCode.InternalServerError)
                    {
                        // 500台はtry-catch内で処理を落としてるので処理はここで終了する
                        List<string> errMsgList = new List<string>();
                        // The 500 check comes before the 400 check, so a status such as 503 lands
                        // here; the message names the search operation and the server's error text
                        // is appended as given.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        });
                    }
                    else if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                    {
                        // 400系はtry-catch内で処理を落としてるので処理はここで終了する
                        List<string> errMsgList = new List<string>();
                        // Unlike the 500 branch, the status code itself is the message argument,
                        // so a 404 response puts "404" into E0033.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result.StatusCode.ToString()));
                        // When the server sent no error text, the generic E0070 message is shown
                        // in its place so the dialog always has a second line.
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
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        });
                    }
                    else if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                    {
                        //検索結果が表示制限(10000件)を超えるときの処理
                        DialogResult ret = DialogResult.None;
                        // Invoke is synchronous, so ret holds the user's answer before the checks
                        // below read it.
                        CurrentDispatcher.Invoke(() =>
                        {
                            ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, CommonUtility.GetSearchCountLimit().ToString());
                        });
                        // Only No and Yes are handled; any other result leaves the list as it was.
                        if (ret == DialogResult.No)
                        {
                            //「いいえ」を選択した場合はループ停止して画面に表示
                            IsBusy = false;
                            // Shows the rows from the first, limited response; Total, already set
                            // to the row count by the call, is then overwritten with the limit, so
                            // a TotalCount of 12000 with a limit of 10000 shows "10000".
                            SetProjectSlipInvoiceHeadersConditionList(result);
                            Total = CommonUtility.GetSearchCountLimit().ToString();
                        }
                        else if (ret == DialogResult.Yes)
                        {
                            // 全データ取得
                            Task playLoadTask = Task.Run(async () =>
                            {
                                // The null argument asks the service for every record rather than
                                // the limited first page.
                                result2 = await ds.GetDepositAllocationsSuppliersAllAsync(Condition, null);     // null:全レコード
                            });
                            // Same pattern as the outer continuation: result2 is read only after
                            // playLoadTask has finished.
                            Task.WhenAll(playLoadTask).ContinueWith((resultTask2) =>
                            {
                                if (resultTask2.IsCompleted)
                                {
                                    if (resultTask2.IsFaulted)
                                    {
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                                        });
                                    }
                                    else if (result2.StatusCode >= (int)HttpStatusCode.InternalServerError)
                                    {
                                        // 500台はtry-catch内で処理を落としてるので処理はここで終了する
                                        List<string> errMsgList = new List<string>();
                                        // In this second fetch the 500 branch shows only the
                                        // generic message, without the server's error text.
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                        CurrentDispatcher.Invoke(() =>
                                        {
                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        });
                                    }
                                    else if (result2.StatusCode >= (int)HttpStatusCode.BadRequest)
                                    {
                                        // 400系はtry-catch内で処理を落としてるので処理はここで終了する
                                        List<string> errMsgList = new List<string>();
                                        // Here the 400 branch passes the search word rather than
                                        // the status code into E0033.
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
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
                                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        });
                                    }
                                    else
                                    {
                                        // Replaces the list with the full result, so Total becomes
                                        // the real row count instead of the limit.
                                        SetProjectSlipInvoiceHeadersConditionList(result2);
                                    }
                                }
                            });
                        }
                    }
                    else
                    {
                        // Normal path when the total count is within the limit.
                        SetProjectSlipInvoiceHeadersConditionList(result);
                    }

                    // Cleared on every outcome of the first fetch, including errors, so the
                    // commands respond again.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 取引先請求書明細のリストをセットする処理
        /// </summary>
        /// <param name="param">検索結果</param>
        private void SetProjectSlipInvoiceHeadersConditionList(ApiResultModel param)
        {
            //検索結果をModelに変換
            List<t_project_slip_invoice_headersCondition> model = JsonConvert.DeserializeObject<List<t_project_slip_invoice_headersCondition>>(param.ResponseBody);

            //検索結果のレスポンスを取得
            if (model != null && model.Count() > 0)
            {
                //各行の今回割振額の入力チェックを行うために、値が変更された時のイベントを追加する
                foreach (t_project_slip_invoice_headersCondition t in model)
                {
                    // One listener per row: whenever a row's IsChecked changes, the save command
                    // re-evaluates IsCanSaveCommand, so the Save button follows checkbox clicks.
                    PropertyChangedEventListener lsn = new PropertyChangedEventListener(t);

                    lsn.RegisterHandler(() => t.IsChecked, (s, e) =>
                    {
                        this._saveCommand.RaiseCanExecuteChanged();
                    });
                }
            }

            //リストから紐づく取引先ヘッダと入金で割当てが無い場合はリストから削除する
            //紐づく取引先ヘッダ
            for (int i = model.Count - 1; i >= 0; i--)
            {
                // The loop walks backwards so RemoveAt does not shift rows that are still to be
                // visited.
                t_project_slip_invoice_headersCondition h = model[i];
                bool isRemove = false;
                // Counts run on the list as already shrunk by earlier removals. Example with
                // deposit id 5: project P rows [A dep 5, B dep 7, C dep 9] gives C and B removed
                // because A links to this deposit, then A is alone and kept; project Q rows [D dep
                // 7, E dep 9] gives E removed, then D is alone, kept, and has allocations_amount
                // zeroed.
                if (model.Where(y => y.t_project_base_id == h.t_project_base_id).Count() > 1)
                {
                    if (model.Where(y => y.t_project_base_id == h.t_project_base_id && y.t_deposit_id == _condition.id).Count() > 0)
                    {
                        if (h.t_deposit_id != _condition.id)
                        {
                            isRemove = true;
                        }
                    }
                    else
                    {
                        isRemove = true;
                    }
                }
                else
                {
                    //入金
                    if (h.t_deposit_id != _condition.id)
                    {
                        // A single row for its project that belongs to another deposit stays in
                        // the list, but its allocations_amount is set to zero.
                        h.allocations_amount = 0;
                    }
                }

                if (isRemove)
                {
                    model.RemoveAt(i);
                }
            }

            //チェックボックスが入金に割当ての取引先にチェックを入れる
            //チェック状態の更新
            if (!DepositedProjectFlag)
            {
                //割り当済み取引先指定がない場合は最初から取引化を抜き出す
                model = model.Where(x => x.total_amount_tax_included > x.total_allocations_amount ||
                    x.total_allocations_amount == 0 || x.dsp_allocations_amount != 0).ToList();
            }

            //割当済みの取引先請求Noかを確認して更新する
            model.Where(x => x.t_deposit_id != _condition.id).Select(x => x.IsChecked = false).ToList();
            // The Select calls are used only for their assignment side effect, and ToList forces
            // them to run; rows whose t_deposit_id matches this deposit end up checked and all
            // others unchecked.
            model.Where(x => x.t_deposit_id == _condition.id).Select(x => x.IsChecked = true).ToList();

            //IsChangedセット時にチェックが更新されないのでチェック後にIsChangedを外す
            model.ForEach(x => x.IsChanged = false);

            //必要データをセット
            Total = model.Count().ToString();
            // A new list instance passes the setter's reference check, raises PropertyChanged and
            // lets bound views pick up the rows.
            ProjectSlipInvoiceHeadersConditionList = model;
            // Re-evaluates Save availability against the new rows before the remaining amount is
            // recomputed.
            this._saveCommand.RaiseCanExecuteChanged();

            // 実割の合計セット
            SetAssignmentRemains();
        }

        /// <summary>
        /// 登録コマンド
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                // IsCanSaveCommand is the CanExecute delegate, re-queried whenever
                // RaiseCanExecuteChanged is called from the row listeners, CurrentRow or a list
                // reload.
                return this._saveCommand ?? (this._saveCommand = new ViewModelCommand(() =>
                {
                    //操作ログ出力
                    AddOperationLog(myWindowName, "Save", FormTitle + "登録");

                    // Save runs synchronously up to the post; its own IsBusy handling covers the
                    // network part.
                    if (!IsBusy)
                    {
                        Save();
                    }
                },
                IsCanSaveCommand));
            }
        }

        /// <summary>
        /// 登録コマンドが実行可能かを確認する
        /// </summary>
        /// <returns>実行可能ならtrue</returns>
        private bool IsCanSaveCommand()
        {
            // Stays false unless at least one row is changed or checked.
            bool result = false;

            // With no rows there is nothing to save.
            if (ProjectSlipInvoiceHeadersConditionList == null || ProjectSlipInvoiceHeadersConditionList.Count == 0)
            {
                //検索結果がないとき
                return result;
            }

            //編集があるか
            if (ProjectSlipInvoiceHeadersConditionList.Where(x => x.IsChanged).Count() > 0)
            {
                result = true;
            }
            //チェックボックスがチェックされているか
            if (ProjectSlipInvoiceHeadersConditionList.Where(x => x.IsChecked).Count() > 0)
            {
                result = true;
            }

            //登録時のValidRegistValidチェックをボタン押下前にする（変更がなくてもチェック）
            foreach (t_project_slip_invoice_headersCondition input in _projectSlipInvoiceHeadersConditionList.Where(x => x.IsChanged))
            {
                // Any changed row that fails IsRegistValid disables saving, even when other rows
                // are checked and valid.
                bool valid = input.IsRegistValid();
                if (!valid)
                {
                    return false;
                }
            }

            // Reached only when every changed row passed IsRegistValid.
            return result;
        }

        /// <summary>
        /// 入金割振先の登録
        /// </summary>
        public void Save()
        {
            //入力値のValidationチェックを行う。
            List<string> errMsgList = Validate();

            // Row errors from Validate stop the save before any totals are compared.
            if (errMsgList.Count() > 0)
            {
                // エラーメッセージ表示
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            errMsgList = new List<string>();

            //入力値のValidationチェックを行う。
            decimal dsp_allocations_amount_Sum = 0;
            // Null amounts count as zero and every row is summed, checked or not. The sum is then
            // compared by sign: a total of 100000 rejects a sum of 120000, and a total of -50000
            // rejects a sum of -60000; both show E0055 and return without posting.
            ProjectSlipInvoiceHeadersConditionList.ForEach(item => dsp_allocations_amount_Sum += item.dsp_allocations_amount ?? 0);

            // 入金総額＞0なら総額より少ない場合はエラー
            // 入金総額<=0なら総額より多い場合はエラー
            if (Condition.total_payment_sum > 0 && dsp_allocations_amount_Sum > Condition.total_payment_sum)
            {
                // エラーメッセージ
                ShowMessage.ShowErrorMessages(MessageError.E0055, new string[] { "入金総額より多く割振", "\n入金総額以下で割振してください。" });

                return;
            }
            else if (Condition.total_payment_sum <= 0 && dsp_allocations_amount_Sum < Condition.total_payment_sum)
            {
                // エラーメッセージ
                ShowMessage.ShowErrorMessages(MessageError.E0055, new string[] { "入金総額より多く割振", "\n入金総額以下で割振してください。" });

                return;
            }

            // A-090　未割り振り表示メッセージ
            if (disp_assignment_remains_sum > 0)
            {
                // Only a positive remainder triggers this warning, and saving continues after it.
                ShowMessage.ShowWarnMessages(MessageError.E9999, new string[] { "未割振額があります。" });
            }

            //登録処理を行うのでよいかを確認する。
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "入金割振", "登録" }) == DialogResult.No)
            {
                // No leaves the dialog open with the user's input.
                return;
            }

            // Set before the post and cleared by the continuation on every outcome.
            IsBusy = true;

            DepositAllocationsServices ds = new DepositAllocationsServices();
            ApiResultModel result = new ApiResultModel();

            // Builds
            // {"t_deposit_id":id,"data":[{"t_project_base_id":..,"t_project_slip_invoice_header_id":..,"allocations_amount":..},...]}
            // from the checked rows only; with no checked rows "data" is an empty array.
            string param = "{";
            param += string.Format("\"t_deposit_id\":{0},", _condition.id);
            param += "\"data\":[";

            List<t_project_slip_invoice_headersCondition> tmp = ProjectSlipInvoiceHeadersConditionList.Where(x => x.IsChecked).ToList();
            tmp.ForEach(x =>
            {
                // A comma is written before each element except the one whose id equals the first
                // element's id, so checked ids 11 and 12 produce an element for 11, then a comma,
                // then an element for 12.
                if (x.id != tmp.First().id) param += ",";
                param += "{";
                param += string.Format("\"t_project_base_id\":{0},", x.t_project_base_id);
                param += string.Format("\"t_project_slip_invoice_header_id\":{0},", x.id);
                param += string.Format("\"allocations_amount\":{0}", x.dsp_allocations_amount);
                param += "}";
            });

            param += "]";
            param += "}";

            //必要データを抽出する。
            //データをセットする
            Task mainTask = Task.Run(async () =>
            {
                // The hand-built string is passed to the service as the request body.
                result = await ds.PostDepositAllocationsSuppliers(param);
            });
            Task.WhenAll(mainTask).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    // An exception from the post shows E0070 and leaves the dialog open.
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                    }
                    //登録失敗・成功判定
                    else if (result.StatusCode >= (int)HttpStatusCode.InternalServerError)
                    {
                        // 500系はメッセージだけ表示する
                        errMsgList = new List<string>();
                        // Same status order as the search: 500 and above first, then 400 and
                        // above, with the register word as the E0033 argument.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "登録"));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        });
                    }
                    else if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                    {
                        // 400系はメッセージだけ表示する
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "登録"));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            // Falls back to E0070 when the server sent no error text.
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        });
                    }
                    else
                    {
                        //編集フラグの初期化
                        if (ProjectSlipInvoiceHeadersConditionList != null)
                        {
                            // Clearing IsChanged makes IsEditing report no edits once the save has
                            // succeeded.
                            ProjectSlipInvoiceHeadersConditionList.ForEach(x => x.IsChanged = false);
                        }

                        if (ProjectSlipInvoiceHeadersConditionList != null)
                        {
                            ProjectSlipInvoiceHeadersConditionList.ForEach(e => e.IsChanged = false);
                        }

                        //画面を閉じます。
                        CurrentDispatcher.Invoke(() =>
                        {
                            // The dialog closes with Commit only on a successful status; every
                            // error path leaves it open with the input intact.
                            DialogClose(ReturnType.Commit);
                        });
                    }
                    // Reset on every outcome, including after the dialog has closed.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 全件割振コマンド
        /// </summary>
        public ViewModelCommand FullCommand
        {
            get
            {
                // IsBusy brackets a synchronous call, so it only guards against re-entry during
                // FullAllocations itself.
                return this._fullCommand ?? (this._fullCommand = new ViewModelCommand(() =>
                {
                    //操作ログ出力
                    AddOperationLog(myWindowName, "Allocation", FormTitle + "割振");

                    if (!IsBusy)
                    {
                        IsBusy = true;
                        FullAllocations();
                        IsBusy = false;
                    }
                }));
            }
        }

        /// <summary>
        /// 全件割振 A-070
        /// </summary>
        public void FullAllocations()
        {
            // Acts as a sign flip: for a zero or negative deposit the remaining total and each
            // row's remainder are multiplied by it so both branches compare positive numbers.
            int sum_percent = -1;

            // 選択済の使用を抜き出し
            List<t_project_slip_invoice_headersCondition> sumTotalAmountTaxedincluded = ProjectSlipInvoiceHeadersConditionList.Where(x => x.IsChecked).ToList();

            //入力チェックを行う
            if (sumTotalAmountTaxedincluded.Count <= 0)
            {
                // Nothing checked means no target rows, so E0003 is shown and no amounts are
                // touched.
                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "対象" });
                return;
            }
            //全件割振の初期化（使用）
            ProjectSlipInvoiceHeadersConditionList.ForEach(x => x.dsp_allocations_amount = 0);

            // 最終データ
            t_project_slip_invoice_headersCondition tmpLast = sumTotalAmountTaxedincluded.Last();
            // A-080 全件割振
            decimal? sum_total_amount_tax_included = new decimal?(_condition.total_payment_sum.Value);

            // プラス金額の計算 入金額が＋の場合
            if (_condition.total_payment_sum > 0)
            {
                // Positive deposit, rows in list order. Example: total 100000, checked remains
                // [30000, 50000, 40000] gives 30000 (left 70000), then 50000 (left 20000), then
                // the last row gets the smaller of its remainder and what is left, 20000. Non-last
                // rows with a remainder of zero or less are skipped.
                sumTotalAmountTaxedincluded.ForEach(x =>
                {
                    // 今回割振額にnullを入力時に発生のエラー回避
                    if (sum_total_amount_tax_included == 0)
                    {
                        // return leaves only this row's lambda; ForEach moves on, and every later
                        // row returns here as well once nothing is left.
                        return;
                    }

                    //最終データのとき
                    if (x.id == tmpLast.id)
                    {
                        if (x.assignment_remains <= sum_total_amount_tax_included)
                        {
                            x.dsp_allocations_amount = x.assignment_remains;
                        }
                        else
                        {
                            x.dsp_allocations_amount = sum_total_amount_tax_included;
                        }
                    }
                    else
                    {
                        if (x.assignment_remains > 0)
                        {
                            if (sum_total_amount_tax_included > x.assignment_remains)
                            {
                                // 割振額を入れると配賦残は0に再計算されるため、先に控えておく
                                decimal? wk_assignment_remains = x.assignment_remains;
                                x.dsp_allocations_amount = wk_assignment_remains;
                                sum_total_amount_tax_included = sum_total_amount_tax_included - wk_assignment_remains;
                            }
                            else
                            {
                                x.dsp_allocations_amount = sum_total_amount_tax_included;

                                sum_total_amount_tax_included = 0;
                            }
                        }
                    }
                });
            }
            // マイナス金額の計算 入金額が－の場合
            else
            {
                // メイン項目のセット
                sum_total_amount_tax_included = sum_percent * sum_total_amount_tax_included;

                // Negative or zero deposit. Example: total -100000 is flipped to 100000; checked
                // remains [-30000, -90000] give -30000 (left 70000), then the last row gets
                // -70000. A zero total flips to 0, so every row returns at once and all amounts
                // stay zero.
                sumTotalAmountTaxedincluded.ForEach(x =>
                {
                    int percent = sum_percent;

                    // 今回割振額にnullを入力時に発生のエラー回避
                    if (sum_total_amount_tax_included == 0)
                    {
                        return;
                    }

                    //最終データのとき
                    if (x.id == tmpLast.id)
                    {
                        //最終データは総額の残を使用するか前頁までの余り分
                        decimal? wk_dsp_assignment_remains = percent * x.assignment_remains;

                        //処理残がマイナスの場合は以下処理を行わないので抜ける。
                        if (!(wk_dsp_assignment_remains > 0))
                        {
                            // A last row whose remainder is zero or positive gets no amount in the
                            // negative case.
                            return;
                        }
                        if (wk_dsp_assignment_remains <= sum_total_amount_tax_included)
                        {
                            x.dsp_allocations_amount = percent * wk_dsp_assignment_remains;
                        }
                        else
                        {
                            x.dsp_allocations_amount = percent * sum_total_amount_tax_included;
                        }
                    }
                    else
                    {
                        decimal? wk_dsp_assignment_remains = percent * x.assignment_remains;

                        // 実割データがプラスの場合は処理
                        if (wk_dsp_assignment_remains > 0)
                        {
                            // 今回割振額の符号を反転した額を今回対象の実割の額と比較する
                            if (sum_total_amount_tax_included > wk_dsp_assignment_remains)
                            {
                                // The flipped remainder is turned back to a negative amount for
                                // the row while the positive running total is reduced.
                                x.dsp_allocations_amount = percent * wk_dsp_assignment_remains;
                                sum_total_amount_tax_included = sum_total_amount_tax_included - wk_dsp_assignment_remains;
                            }
                            else
                            {
                                x.dsp_allocations_amount = percent * sum_total_amount_tax_included;

                                sum_total_amount_tax_included = 0;
                            }
                        }
                    }
                });
            }
            // Recomputes the remaining amount from the amounts just written, including the zeroed
            // unchecked rows.
            SetAssignmentRemains();
        }

        /// <summary>
        /// 実割合計の計算
        /// </summary>
        public void SetAssignmentRemains()
        {
            // Nullable Sum ignores null amounts and returns 0 for an empty list.
            decimal? allocations_amount_sum = ProjectSlipInvoiceHeadersConditionList.Sum(s => s.dsp_allocations_amount);
            // Example: a total of 100000 with 80000 allocated gives 20000; a null
            // total_payment_sum gives null.
            disp_assignment_remains_sum = Condition.total_payment_sum - allocations_amount_sum;
        }

        /// <summary>
        /// 実割数値のセット
        /// </summary>
        /// <param name="senderId">対象行のid</param>
        /// <param name="val">今回割振額</param>
        public void SetAssignmentRemain(int senderId, decimal val)
        {
            // Writes the amount for the row with senderId and recomputes the remaining sum; an id
            // with no matching row makes FirstOrDefault return null and the assignment throws
            // NullReferenceException.
            ProjectSlipInvoiceHeadersConditionList.Where(w => w.id == senderId).FirstOrDefault().dsp_allocations_amount = val;
            SetAssignmentRemains();
        }

        /// <summary>
        /// 割振戻しコマンド
        /// </summary>
        public ViewModelCommand RestoreCommand
        {
            get
            {
                return this._restoreCommand ?? (this._restoreCommand = new ViewModelCommand(() =>
                {
                    //操作ログ出力
                    AddOperationLog(myWindowName, "Restore", FormTitle + "割振戻し");

                    if (!IsBusy)
                    {
                        IsBusy = true;

                        // Unchecks every row and zeroes its amount, so the whole deposit becomes
                        // unallocated.
                        ProjectSlipInvoiceHeadersConditionList.ForEach(x =>
                        {
                            x.IsChecked = false;
                            x.dsp_allocations_amount = 0;
                        });

                        IsBusy = false;
                    }
                    // Runs outside the IsBusy check, so the remaining sum is recomputed even when
                    // the reset was skipped.
                    SetAssignmentRemains();
                }));
            }
        }

        /// <summary>
        /// Deposit total minus the sum of row amounts, kept current by SetAssignmentRemains; Save
        /// warns when it is positive.
        /// </summary>
        public decimal? disp_assignment_remains_sum
        {
            get
            {
                return _disp_assignment_remains_sum;
            }

            set
            {
                // An equal value raises no PropertyChanged.
                if (_disp_assignment_remains_sum == value)
                {
                    return;
                }

                _disp_assignment_remains_sum = value;
                RaisePropertyChanged("disp_assignment_remains_sum");
            }
        }

        /// <summary>
        /// 入金データ
        /// </summary>
        public t_depositsCondition Condition
        {
            get
            {
                return _condition;
            }

            set
            {
                // Reference comparison: assigning the same object raises no notification.
                if (this._condition == value)
                {
                    return;
                }

                this._condition = value;
                this.RaisePropertyChanged("Condition");
            }
        }

        /// <summary>
        /// 取引先請求書明細一覧
        /// </summary>
        public List<t_project_slip_invoice_headersCondition> ProjectSlipInvoiceHeadersConditionList
        {
            get
            {
                return this._projectSlipInvoiceHeadersConditionList;
            }

            set
            {
                // Same reference means no notification, so changes made inside the list do not
                // announce a new list; SetProjectSlipInvoiceHeadersConditionList always assigns a
                // new instance.
                if (this._projectSlipInvoiceHeadersConditionList == value)
                {
                    return;
                }

                this._projectSlipInvoiceHeadersConditionList = value;
                this.RaisePropertyChanged("ProjectSlipInvoiceHeadersConditionList");
            }
        }

        /// <summary>
        /// 実割正規表現
        /// </summary>
        public string Regex
        {
            get
            {
                // Returns the pattern chosen in the constructor from the deposit sign.
                return _regex;
            }

            set
            {
                if (this._regex == value)
                {
                    return;
                }

                this._regex = value;
                this.RaisePropertyChanged("Regex");
            }
        }

        /// <summary>
        /// 選択行のデータ
        /// </summary>
        public t_project_slip_invoice_headersCondition selectedt_project_slip_invoice_headersCondition
        {
            get
            {
                return _selectedt_project_slip_invoice_headersCondition;
            }

            set
            {
                // Reference comparison, as in the other setters.
                if (this._selectedt_project_slip_invoice_headersCondition == value)
                {
                    return;
                }

                this._selectedt_project_slip_invoice_headersCondition = value;
                this.RaisePropertyChanged("selectedt_project_slip_invoice_headersCondition");
            }
        }

        /// <summary>
        /// Gridの行
        /// </summary>
        public object CurrentRow
        {
            get
            {
                return _currentRow;
            }

            set
            {
                // A null value is ignored, so the previous row and selection remain in place.
                if (value != null)
                {
                    this._currentRow = value;

                    //非同期処理中のデータ取得対策
                    int index = ((DataRecord)this._currentRow).DataItemIndex;
                    // The value must be a DataRecord, or the cast throws InvalidCastException; its
                    // DataItemIndex is used as an index into
                    // ProjectSlipInvoiceHeadersConditionList.
                    this.selectedt_project_slip_invoice_headersCondition = ProjectSlipInvoiceHeadersConditionList[index];

                    // Lets the Save button re-check its CanExecute whenever the current row moves.
                    this._saveCommand.RaiseCanExecuteChanged();

                    this.RaisePropertyChanged("CurrentRow");
                }
            }
        }

        /// <summary>
        /// 割当済み取引先データ取得
        /// </summary>
        public bool DepositedProjectFlag
        {
            get
            {
                // Read only when a result list is set, so a change takes effect at the next
                // search.
                return _depositedProjectFlag;
            }

            set
            {
                if (this._depositedProjectFlag == value)
                {
                    return;
                }

                this._depositedProjectFlag = value;
                this.RaisePropertyChanged("DepositedProjectFlag");
            }
        }

        /// <summary>
        /// 全部確認
        /// </summary>
        /// <returns>エラーメッセージリスト</returns>
        private List<string> Validate()
        {
            List<string> errMsgList = new List<string>();

            // One-based row number used in the messages, counted over every row, checked or not.
            int rowno = 0;
            foreach (var item in ProjectSlipInvoiceHeadersConditionList)
            {
                rowno += 1;

                if (item.IsChecked)
                {
                    // A checked row with an amount of exactly zero is reported; a null amount does
                    // not equal zero and passes this check.
                    if (item.dsp_allocations_amount == 0)
                    {
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0001, $"{rowno}行目の今回割振額"));
                    }
                }

                if (!item.IsChecked)
                {
                    // An unchecked row with a positive amount is reported, so for row 3 the
                    // message argument is "3行目の選択"; negative amounts on unchecked rows pass.
                    if (item.dsp_allocations_amount > 0)
                    {
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0001, $"{rowno}行目の選択"));
                    }
                }
            }

            // An empty list means Save may continue to the totals check.
            return errMsgList;
        }

        /// <summary>
        /// LoadedCommandのリレーコマンド
        /// </summary>
        public ICommand grd_Loaded
        {
            get
            {
                // Built once; the RelayCommand hands the command parameter to XDG1_Loaded.
                if (this._grd_Loaded == null)
                {
                    this._grd_Loaded = new RelayCommand<object>(this.XDG1_Loaded);
                }

                return this._grd_Loaded;
            }
        }

        /// <summary>
        /// Gridのロード処理
        /// </summary>
        /// <param name="obj"></param>
        private void XDG1_Loaded(object obj)
        {
            // The command parameter must be the XamDataGrid itself, or the cast throws.
            XamDataGrid xamDataGrid = (XamDataGrid)obj;

            // Each handler is removed before it is added, so repeated Loaded events do not attach
            // it twice.
            xamDataGrid.CellUpdated -= XDG1_CellUpdated;
            xamDataGrid.CellUpdated += XDG1_CellUpdated;
            xamDataGrid.EditModeValidationError -= XDG1_EditModeValidationError;
            xamDataGrid.EditModeValidationError += XDG1_EditModeValidationError;
            xamDataGrid.CellActivated -= XDG1_CellActivated;
            xamDataGrid.CellActivated += XDG1_CellActivated;
        }

        /// <summary>
        /// Gridのセル移動を実行した後に発生するイベント
        /// </summary>
        /// <param name="sender">セルを操作したオブジェクト</param>
        /// <param name="e">イベント</param>
        private void XDG1_CellActivated(object sender, CellActivatedEventArgs e)
        {
            //[納品日]の場合
            if (e.Cell.Field.Index == 5 && e.Cell.Value == null)
            {
                // as yields null for any other item type, in which case nothing is set.
                t_accounts_payable_summaries model = ((XamDataGrid)sender).ActiveDataItem as t_accounts_payable_summaries;

                //読取専用で無い場合
                if (model != null && model.readonly_flag == 0)
                {
                    //[納品日]を本日日付、[締日]を単価マスタの締日区分とマスタの値に従い自動セットする
                    //取引先の締日を判定して[締日]をセットする
                    model.current_closing_date = model.CalcClosingDate(DateTime.Today.ToString()); //本日の日付で判定する
                }
            }
        }

        /// <summary>
        /// グリッド更新後に発生するイベント
        /// </summary>
        /// <param name="sender">セルを操作したオブジェクト</param>
        /// <param name="e">イベント</param>
        private void XDG1_CellUpdated(object sender, CellUpdatedEventArgs e)
        {
            Cell cell = e.Cell;

            //全てNULLでない場合
            if (cell.Value != null && cell.Field.Name.Contains("dsp_allocations_amount"))
            {
                //更新された行のデータを取得
                this._headersCondition = cell.Record.DataItem as t_project_slip_invoice_headersCondition;
                // The edited row is kept in _headersCondition; a data item of another type stops
                // the check here.
                if (this._headersCondition == null)
                {
                    return;
                }

                // Detailsを全件チェック入力規則
                List<string> errMsgList = this._headersCondition.RegistValid();
                //入力値のValidationチェックを行う。
                if (errMsgList.Count > 0)
                {
                    // The messages are only shown; the edited value stays in the row, and
                    // IsCanSaveCommand later blocks saving while IsRegistValid fails.
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// EditモードのValidationチェックでエラーが発生した場合のイベント
        /// </summary>
        /// <param name="sender">セルを操作したオブジェクト</param>
        /// <param name="e">イベント</param>
        private void XDG1_EditModeValidationError(object sender, EditModeValidationErrorEventArgs e)
        {
            Cell cell = e.Cell;
        }
    }
}
