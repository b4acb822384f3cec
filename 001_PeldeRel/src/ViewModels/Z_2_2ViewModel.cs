/*
 * Backs a dialog that searches supplier staff records through SupplierStaffsServices and returns
 * the chosen row to the caller. The constructor takes an optional condition and runs a first
 * search on a background task. SearchList and its continuations call back to the UI thread through
 * CurrentDispatcher for every message box, and they set IsBusy while a request runs. When the
 * total exceeds the search limit, the user is asked whether to fetch everything or keep the
 * returned rows. DialogClose, ClearClick and SelectedStaffs share the condition, the result list,
 * Totalw and the commit-button state.
 */
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet;
using Livet.Commands;
using Livet.Messaging.Windows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using static PeldeRel.Enums.SystemSettingEnum;

namespace PeldeRel.ViewModels
{
    public class Z_2_2ViewModel : DialogViewModelBase
    {
        // 取引先担当者マスタ抽出条件
        private m_supplier_staffsCondition _condition = new m_supplier_staffsCondition();
        // 無効も含めるフラグ
        private bool _isIncludeInvalid;
        // 無効フラグ
        private int _invalid_flag;
        // 担当者検索コマンド
        private ViewModelCommand _searchCommand;
        // 検索結果一覧
        private List<m_supplier_staffs> _supplierStaffList = new List<m_supplier_staffs>();
        // 対象行
        private m_supplier_staffs _selectedStaffs = new m_supplier_staffs();
        // 抽出条件ロック
        private Boolean _isConditionLock = true;
        // クリア確認メッセージのパラメータ
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new[] { "表示している検索条件と検索結果", "クリア" });
        // コミットボタン活性非活性
        private bool _isEnabled_Commit = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Z_2_2ViewModel()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="in_condition"></param>
        public Z_2_2ViewModel(m_supplier_staffsCondition in_condition)
        {
            // Captured on the constructing thread so the background continuations in SearchList
            // can show messages through Invoke.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // ボタンの制御
            Initialize();
            // 抽出条件の受け取り
            _condition = in_condition ?? new m_supplier_staffsCondition();
            // A caller that passes a positive supplier id gets the lock turned off. For example,
            // m_supplier_id = 5 gives false, and a later clear resets only staff_cd and
            // staff_name, keeping the supplier.
            IsConditonLock = !(_condition.m_supplier_id > 0);
            IsBusy = true;
            var tasks = Task.Run(() =>
            {
                AddOperationLog("Z_2_2", "Search", FormTitle + "検索");
                // 検索
                SearchList();
            });
            // SearchList returns as soon as it has started its own task and continuation, and
            // those set and clear IsBusy on their own. This continuation only clears the flag that
            // was raised above.
            Task.WhenAll(tasks).ContinueWith((taskResult) =>
            {
                IsBusy = false;
            });
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            IsEnabled_Commit = false;
            base.Initialize();
        }

        /// <summary>
        /// 担当者検索ボタン
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                // The command is built once on first access and then reused. Its CanExecute
                // delegate is the same validity check that SearchList repeats.
                return _searchCommand
                        ?? (_searchCommand = new ViewModelCommand(() =>
                        {
                            AddOperationLog("Z_2_2", "Search", FormTitle + "検索");
                            // The operation log is written even when a busy search makes the click
                            // do nothing.
                            if (IsBusy == false)
                                SearchList();
                        },
                        () =>
                        {
                            return isValidityControl();
                        }));
            }
        }
        /// <summary>
        /// 検索
        /// </summary>
        private void SearchList()
        {
            //入力情報の整合性チェック
            if (!isValidityControl())
                return;

            // result and resultRetry are captured by the lambdas below, so the continuations read
            // the values the awaited service calls assigned.
            var SupplierStaffsServices = new SupplierStaffsServices();
            var result = new ApiResultModel();
            var resultRetry = new ApiResultModel();

            // 取得
            var tasks = Task.Run(async () =>
            {
                IsBusy = true;
                // The null second argument is the normal request. The retry below sends 0 instead
                // to ask for the full set.
                result = await SupplierStaffsServices.GetSupplierStaffsListAsync(_condition, null, _invalid_flag);
            });
            // 渡したTaskがすべて終了したら呼ばれる
            Task.WhenAll(tasks).ContinueWith((resultTask) =>
            {
                // The commit button is disabled on every outcome, because the previous selection
                // no longer matches the list about to be shown.
                IsEnabled_Commit = false;
                // A continuation only runs on a finished task, and IsCompleted is also true for a
                // faulted one, so IsFaulted is checked next.
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)//異常終了
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(Enums.MessageError.E0070);
                        }));
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " 取引先担当者マスタ検索処理失敗");
                    }
                    else
                    {
                        // Server errors always add result.ErrorMessage after the generic search
                        // failure text, even when that message is empty.
                        if (result.StatusCode >= 500)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, "検索"));
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList);
                            }));
                        }
                        else if (result.StatusCode >= 400)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            List<string> errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, "検索"));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                                errMsgList.Add(result.ErrorMessage);
                            else
                                errMsgList.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0070));
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList);
                            }));
                        }
                        else if (result != null && result.ResponseBody != null)
                        {
                            // 閾値件数を超えた場合
                            if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                            {
                                DialogResult ret = DialogResult.None;
                                CurrentDispatcher.Invoke(new Action(() =>
                                {
                                    // Invoke blocks until the question is answered, so ret holds
                                    // the user's choice before the check below.
                                    ret = ShowMessage.ShowQuestionMessages(Enums.MessageQuestion.Q0018, CommonUtility.GetSearchCountLimit().ToString());
                                }));

                                // 「いいえ」を押下した場合、取得した件数を画面にセットする
                                if (ret == DialogResult.No)
                                {
                                    SetSupplierStaffList(result);

                                    // 総件数には閾値件数をセットする
                                    Totalw = CommonUtility.GetSearchCountLimit();
                                }
                                // 「はい」を押下した場合、全ての件数を取得する
                                else
                                {
                                    var tasksRetry = Task.Run(async () =>
                                    {
                                        IsBusy = true;
                                        resultRetry = await SupplierStaffsServices.GetSupplierStaffsListAsync(_condition, 0, _invalid_flag);
                                    });
                                    // 渡したTaskがすべて終了したら呼ばれる
                                    Task.WhenAll(tasksRetry).ContinueWith((resultTaskRetry) =>
                                    {
                                        if (resultTaskRetry.IsCompleted)
                                        {
                                            // A faulted retry shows E0070 without writing a log
                                            // entry, unlike the first search.
                                            if (resultTaskRetry.IsFaulted)//異常終了
                                            {
                                                CurrentDispatcher.Invoke(new Action(() =>
                                                {
                                                    ShowMessage.ShowErrorMessages(Enums.MessageError.E0070);
                                                }));
                                            }
                                            else
                                            {
                                                // Any 4xx or 5xx code on the retry shows only E0070;
                                                // the server's own message is not displayed.
                                                if (resultRetry.StatusCode >= 400)
                                                {
                                                    Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + resultRetry.StatusCode);
                                                    CurrentDispatcher.Invoke(new Action(() =>
                                                    {
                                                        ShowMessage.ShowErrorMessages(Enums.MessageError.E0070);
                                                    }));
                                                }
                                                else
                                                {
                                                    SetSupplierStaffList(resultRetry);
                                                }
                                            }
                                            // IsBusy is cleared here for the retry; the outer
                                            // continuation returns without clearing it while the
                                            // retry is still running.
                                            IsBusy = false;
                                        }
                                    });
                                    // Returning here skips the IsBusy reset at the end of the
                                    // outer continuation, so the retry continuation alone clears
                                    // the busy flag.
                                    return;
                                }
                            }
                            else
                            {
                                SetSupplierStaffList(result);

                                // A zero total still replaces the list with the empty result
                                // before the not-found message is shown.
                                if (result.TotalCount == 0)
                                {
                                    CurrentDispatcher.Invoke(new Action(() =>
                                    {
                                        ShowMessage.ShowErrorMessages(Enums.MessageError.E0008);
                                    }));
                                }
                            }
                        }
                    }
                    // Reached on every completed outcome of the first search, including errors and
                    // the over-limit branch when no full fetch is started.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// List<m_supplider_staffs>にセットする
        /// </summary>
        /// <param name="result"></param>
        private void SetSupplierStaffList(ApiResultModel result)
        {
            // An empty JSON array skips deserialization and gives a fresh empty list. Both
            // branches set Totalw from the API total, not from the number of deserialized rows.
            if ("[]".Equals(result.ResponseBody))
            {
                SupplierStaffList = new List<m_supplier_staffs>();
                Totalw = result.TotalCount;
            }
            else
            {
                SupplierStaffList = JsonConvert.DeserializeObject<List<m_supplier_staffs>>(result.ResponseBody);
                Totalw = result.TotalCount;
            }
        }

        /// <summary>
        /// ダイアログのクローズ時に実行する前処理
        /// </summary>
        public override void DialogClose(ReturnType param)
        {
            // Only the OK path is validated; any other ReturnType goes straight to the base close.
            if (param == ReturnType.OK)
            {
                // Totalw 0 means nothing has been searched, or the list was cleared, so a leftover
                // selection is rejected as well.
                if (_selectedStaffs == null || Totalw == 0)
                {
                    ShowMessage.ShowErrorMessages(Enums.MessageError.E0008, "対象");
                    // Returning without calling base.DialogClose keeps the dialog open so the user
                    // can pick a row.
                    return;
                }
                
                if (_selectedStaffs.id == null)
                {
                    ShowMessage.ShowErrorMessages(Enums.MessageError.E0013);
                    return;
                }
                // The selected row object is handed back to the caller through
                // ReturnModel.DataClass.
                ReturnModel.DataClass = this._selectedStaffs;
            }
            base.DialogClose(param);
        }

        /// <summary>
        /// [クリア]ボタン押下時
        /// </summary>
        /// <param name="model"></param>
        protected override void ClearClick(EventDeliveryModel model)
        {
            // Becomes true when there is any entered condition or any current result. Supplier
            // fields count only while the condition lock is on, because otherwise clearing keeps
            // them.
            bool isSearchCheck = false;

            if (_isConditionLock)
            {
                if (!string.IsNullOrEmpty(_condition.supplier_cd))
                    isSearchCheck = true;

                if (!string.IsNullOrEmpty(_condition.supplier_name))
                    isSearchCheck = true;
            }

            if (!string.IsNullOrEmpty(_condition.staff_cd))
                isSearchCheck = true;

            if (!string.IsNullOrEmpty(_condition.staff_name))
                isSearchCheck = true;

            if (_isIncludeInvalid)
                isSearchCheck = true;

            if (Totalw != 0)
                isSearchCheck = true;

            //検索条件または検索結果がある場合
            if (isSearchCheck)
                base.ClearClick(model);

            //クリアを押下した場合
            if (model.DialogResult == DialogResult.Yes)
            {
                if (_isConditionLock)
                {
                    // Replacing the object through the Condition setter raises a change for the
                    // whole condition.
                    Condition = new m_supplier_staffsCondition();
                }
                else
                {
                    // Only the staff fields are reset here, so the supplier filter passed to the
                    // constructor stays in place.
                    _condition.staff_cd = string.Empty;
                    _condition.staff_name = string.Empty;
                }
                IsIncludeInvalid = false;
                // Resetting Totalw to 0 also makes DialogClose refuse OK until a new search has
                // run.
                Totalw = 0;
                SupplierStaffList = new List<m_supplier_staffs>();
                IsEnabled_Commit = false;
            }
        }

        /// <summary>
        /// 画面で選択した行
        /// </summary>
        public m_supplier_staffs SelectedStaffs
        {
            get { return _selectedStaffs; }
            set
            {
                // Assigning the row that is already selected does nothing, so IsChecked is not
                // toggled twice for the same row.
                if (_selectedStaffs != value)
                {
                    _selectedStaffs = value;
                    if (_selectedStaffs != null)
                    {
                        // IsChecked is flipped each time a different non-null row becomes
                        // selected.
                        _selectedStaffs.IsChecked = !_selectedStaffs.IsChecked;
                        // A null selection leaves the commit state as it was; only a real row
                        // enables it.
                        IsEnabled_Commit = true;
                    }
                    RaisePropertyChanged("SelectedStaffs");
                }
            }
        }

        /// <summary>
        /// 取引先担当者マスタレコード
        /// </summary>
        public List<m_supplier_staffs> SupplierStaffList
        {
            get { return this._supplierStaffList; }
            set
            {
                // The check compares references, so assigning a new list object always raises the
                // change, even if its contents are the same.
                if (this._supplierStaffList != value)
                {
                    this._supplierStaffList = value;
                    RaisePropertyChanged(nameof(SupplierStaffList));
                }
            }
        }

        /// <summary>
        /// 取引先担当者マスタ抽出条件
        /// </summary>
        public m_supplier_staffsCondition Condition
        {
            get { return _condition; }
            set
            {
                if (_condition != value)
                {
                    _condition = value;
                    RaisePropertyChanged("Condition");
                }
            }
        }

        /// <summary>
        /// 抽出条件ロック
        /// </summary>
        public bool IsConditonLock
        {
            get { return _isConditionLock; }
            set
            {
                if (_isConditionLock != value)
                {
                    _isConditionLock = value;
                    RaisePropertyChanged(nameof(IsConditonLock));
                }
            }
        }
        /// <summary>
        /// 無効も含めるプロパティ
        /// </summary>
        public bool IsIncludeInvalid
        {
            get { return this._isIncludeInvalid; }
            set
            {
                if (this._isIncludeInvalid != value)
                {
                    this._isIncludeInvalid = value;
                    // Keeps _invalid_flag in step with the checkbox: true maps to 1, false to 0.
                    if (this._isIncludeInvalid)
                        this._invalid_flag = 1;
                    else
                        this._invalid_flag = 0;
                    RaisePropertyChanged(nameof(IsIncludeInvalid));
                }
            }
        }

        /// <summary>
        /// コミットボタン活性制御
        /// </summary>
        public bool IsEnabled_Commit
        {
            get { return this._isEnabled_Commit; }
            set
            {
                // The early return keeps repeated assignments, such as the false set on every
                // search outcome, from raising redundant notifications.
                if (this._isEnabled_Commit == value) return;
                this._isEnabled_Commit = value;
                RaisePropertyChanged(nameof(IsEnabled_Commit));
            }
        }
    }
}
