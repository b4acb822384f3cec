/*
 * Runs a search dialog over the company's own staff records. The constructor sets up the
 * condition, decides whether the new button and the department field show, and starts a first
 * search on a background task, which the search command can repeat. SearchList calls
 * OwnCompanyStaffServices with the condition and an include-invalid flag, handles the response by
 * status code, may ask before loading a result that is too large, and passes usable data to
 * SetOwnStaffsList. Choosing a row through SelectedOwnStaff enables commit, and DialogClose
 * returns that row in ReturnModel. IsBusy, Totalw, _condition and _invalid_flag are shared across
 * these steps, and the clear handler resets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using Livet.Commands;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
	/// <summary>
	/// 自社担当者
	/// </summary>
	public class Z_2_6ViewModel : DialogViewModelBase
	{
		/// <summary>
		/// The filter sent to the service; ClearClick swaps in a fresh instance.
		/// </summary>
		private m_own_company_staffsCondition _condition;
        private List<m_own_company_staffs> _ownStaffList = new List<m_own_company_staffs>();

        /// <summary>
        /// Starts as a new record instead of null; DialogClose rejects a record whose id is null.
        /// </summary>
        private m_own_company_staffs _selectedOwnStaffs = new m_own_company_staffs();

        private ViewModelCommand _searchCommand;
        private ViewModelCommand _departmentsSearchCommand;
        /// <summary>
        /// Only another name for the inherited ReturnModel; the constructor assigns a new
        /// collection through it.
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel; set => ReturnModel = value; }

        private bool _isIncludeInvalid;
        /// <summary>
        /// Mirrors IsIncludeInvalid as 1 or 0 and is the number sent with each search.
        /// </summary>
        private int _invalid_flag;

        /// <summary>
        /// Defaults to true, but the constructor sets it from addNewButtonFlg.
        /// </summary>
        private bool _isNewButtonVisible = true;

        /// <summary>
        /// Stays true when no login info is stored; otherwise it follows the user's system setting.
        /// </summary>
        private bool _IsDepartmentVisible = true;

        public EventDeliveryModel ClearParam { get; } =
            new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// Overwritten by Initialize with the user's permission to create data.
        /// </summary>
        private bool _isEnabled_AddNew = true;
        private bool _isEnabled_Commit = true;

        public Z_2_6ViewModel()
        {
            //デザイナのみ
        }

        /// <summary>
        /// addNewButtonFlg shows the new button only when positive: 1 shows it, while the default 0
        /// or any negative value hides it.
        /// </summary>
        public Z_2_6ViewModel(m_own_company_staffsCondition in_condition,int addNewButtonFlg=0)
        {
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();
            // A null argument yields an empty condition, so later code can read _condition without
            // null checks.
            Condition = in_condition ?? new m_own_company_staffsCondition();

            IsNewButtonVisible = (addNewButtonFlg > 0);
            
            // 画面制御項目
            _returnModel = new CommonPageDataCollection
            {
                ReturnCode = (int)SystemSettingEnum.ReturnType.Cancel,
                ProcessingFlag = (int)SystemSettingEnum.ProcessingType.SeltctionSearch
            };
            
            // Department visibility follows department_flag == 1 in the logged-in user's system
            // setting. A missing setting hides the field, while missing login info leaves it
            // visible.
            if (PeldeRelWindow.CurrentProperties.Contains("LoginInfo"))
            {
                m_login_users LoginUserInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                if (LoginUserInfo != null){
                    IsDepartmentVisible = LoginUserInfo.m_system_setting != null ? LoginUserInfo.m_system_setting.department_flag == 1 : false;
                }
            }

            // IsBusy is raised before the task starts, so SearchCommand ignores clicks until the
            // continuation lowers it.
            IsBusy = true;        
            
            var thread001 =
                Task.Run(() =>
                {
                    // The log entry is written even when SearchList then returns at once because
                    // isValidityControl fails.
                    AddOperationLog("Z_2_6", "Search", FormTitle + "検索");

                    SearchList();
                });
            Task.WhenAll(thread001).ContinueWith(taskResult =>
            {
                IsBusy = false;
            });         
        }

        public override void Initialize()
        {
            // The add-new button follows the user's permission, and commit stays off until a row
            // is chosen.
            IsEnabled_AddNew = ControlAuthority.IsNewDataMakeControl;
            IsEnabled_Commit = false;
            base.Initialize();
        }

        public ViewModelCommand SearchCommand
        {
            get
            {
                // The command is created once and cached; its second delegate makes it available
                // only while isValidityControl passes.
                return _searchCommand =
                    _searchCommand ?? new ViewModelCommand(() =>
                    {
                        AddOperationLog("Z_2_6", "Search", FormTitle + "検索");
                        // A click during a running search is logged, but it does not search.
                        if (!IsBusy)
                            SearchList();
                    }, () => isValidityControl());
            }
        }

        protected override void ClearClick(EventDeliveryModel model)
        {
            // The confirmation is asked only when a staff code, name, department code, the
            // include-invalid box or listed results are present.
            bool mojiretextflg = false;

            if(!string.IsNullOrEmpty(_condition.staff_cd)){ mojiretextflg = true; }
            if(!string.IsNullOrEmpty(_condition.staff_name)){ mojiretextflg = true; }
            if (!string.IsNullOrEmpty(_condition.department_cd)) { mojiretextflg = true; }
            if(IsIncludeInvalid){ mojiretextflg = true; }

            if(Totalw != 0){ mojiretextflg = true; }

            if (mojiretextflg)
            {
                base.ClearClick(model);
            }
            // Only a Yes in model clears. The condition is replaced, and unticking the
            // include-invalid box also sets _invalid_flag to 0. A new empty list replaces the old
            // one, so the view is notified.
            if (model.DialogResult == DialogResult.Yes)
            {
                Condition = new m_own_company_staffsCondition();
                IsIncludeInvalid = false;
                Totalw = 0;
                OwnStaffList = new List<m_own_company_staffs>();
                //決定ボタン無効化
                IsEnabled_Commit = false;
            }
        }

        private void SearchList()
        {
            if (!isValidityControl()) { return; }

            OwnCompanyStaffServices services = new OwnCompanyStaffServices();
            ApiResultModel result = new ApiResultModel();
            // Filled only if the user accepts a search past the count limit.
            ApiResultModel resultRetry = new ApiResultModel();

            // The first request passes null as the second argument together with the current
            // _invalid_flag, and the response is captured for the continuation.
            var taskResult =
                Task.Run(async () =>
                {
                    IsBusy = true;
                    result = await services.GetOwnCompanyStaffsListAsync(_condition, null, _invalid_flag);
                });

            // Runs off the UI thread, so every message box goes through CurrentDispatcher.Invoke.
            // IsBusy stays set while any message is shown and is lowered once at the end.
            Task.WhenAll(taskResult).ContinueWith(resultTask =>
            {
                // Commit is disabled on every outcome, because the list the earlier selection came
                // from may be replaced.
                IsEnabled_Commit = false;
                if (resultTask.IsCompleted)
                {
                    //통신에 실패한 경우
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        }));
                        // Only a transport failure is logged; status-code errors are shown to the
                        // user but not logged.
                        Logger.Error($@"{MethodBase.GetCurrentMethod().Name} 自社担当者マスタ検索処理失敗");
                    }
                    //응답이 500인 경우
                    else if (result.StatusCode >= (int)HttpStatusCode.InternalServerError)
                    {
                        // The 500 test comes before the 400 test, so 503 lands here and 404 in the
                        // next branch; the server's error text follows the generic search-failed
                        // line.
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    //응답이 400인 경우
                    else if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "検索" }));
                        // When the server sent no error text, a generic communication message
                        // takes its place.
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                            errMsgList.Add(result.ErrorMessage);
                        else
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));

                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    //正常に取得できた場合
                    else if (result != null && result.ResponseBody != null)
                    {
                        // 検索件数が上限値を超える場合、ユーザに確認メッセージを表示する
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            // When TotalCount exceeds the limit, the user is asked, with the limit
                            // shown, whether to load everything; Invoke blocks until the answer is
                            // stored in ret.
                            DialogResult ret = DialogResult.None;
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() }, MessageBoxDefaultButton.Button1);
                            }));
                            // No keeps the first response, and Totalw then shows the limit rather
                            // than the server total. For example, with a limit of 1000 and 1500
                            // hits, the count reads 1000.
                            if (ret == DialogResult.No)
                            {
                                SetOwnStaffsList(result);
                                Totalw = CommonUtility.GetSearchCountLimit();
                            }
                            else
                            {
                                // Any other answer repeats the request with 0 in place of null and
                                // the same _invalid_flag, and that response is loaded instead.
                                var thread009 =
                                    Task.Run(async () =>
                                    {
                                        IsBusy = true;
                                        resultRetry = await services.GetOwnCompanyStaffsListAsync(_condition, 0,_invalid_flag);
                                    });
                                Task.WhenAll(thread009).ContinueWith(resultTask2 =>
                                {
                                    if (resultTask2.IsCompleted)
                                    {
                                        if (resultTask2.IsFaulted)
                                        {
                                            CurrentDispatcher.Invoke(new Action(() =>
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                            }));
                                        }
                                        else if (resultRetry.StatusCode >= (int)HttpStatusCode.BadRequest)
                                        {
                                            CurrentDispatcher.Invoke(new Action(() =>
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                            }));
                                        }
                                        else
                                        {
                                            SetOwnStaffsList(resultRetry);
                                        }
                                        // Runs on every path of the retry, because the outer
                                        // IsBusy reset is skipped once the retry has been
                                        // started.
                                        IsBusy = false;
                                    }
                                });
                                // Returning here skips the outer IsBusy reset, so the busy state
                                // lasts until the retry's continuation ends.
                                return;
                            }

                        }
                        else
                        {
                            // An empty array in the body is handled inside SetOwnStaffsList; a
                            // TotalCount of 0 then also shows the no-data message.
                            SetOwnStaffsList(result);                            
                            // データがない場合、ユーザにメッセージを表示する。
                            if (result.TotalCount == 0)
                            {
                                CurrentDispatcher.Invoke(new Action(() =>
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                                }));
                            }
                        }
                    }
                    // Reached on every branch of the first response except an accepted retry,
                    // which clears IsBusy in its own continuation.
                    IsBusy = false;
                }
            });            
        }

        private void SetOwnStaffsList(ApiResultModel result)
        {
            // データがない場合、一覧をクリアする。
            if ("[]" == result.ResponseBody)
            {                
                // A body of exactly an empty JSON array zeroes the count and clears the list
                // without deserializing.
                Totalw = 0;
                OwnStaffList = new List<m_own_company_staffs>();
                return;
            }
        
            // Any other body is parsed as a JSON array of staff records, and Totalw takes the
            // server's TotalCount rather than the number of rows parsed.
            OwnStaffList = JsonConvert.DeserializeObject<List<m_own_company_staffs>>(result.ResponseBody);
            this.Totalw = result.TotalCount;
        }

        public override void DialogClose(SystemSettingEnum.ReturnType param)
		{
            // Only OK is validated. It needs a selection and a non-zero Totalw, then a non-null
            // id; on failure an error is shown and the dialog stays open. Other return types go
            // straight to the base close.
            if(param == SystemSettingEnum.ReturnType.OK)
            {
                if (_selectedOwnStaffs == null || Totalw == 0)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008 ,new string[]{ "対象" });
                    return;
                }

                if (_selectedOwnStaffs.id == null)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0013);
                    return;
                }
                // The picked record becomes the data handed back to the caller.
                ReturnModel.DataClass = _selectedOwnStaffs;
            }

            base.DialogClose(param);
		}

        public m_own_company_staffsCondition Condition
        {
            get { return _condition; }
            set
            {
                // Notifies only when a different object is assigned; editing fields of the same
                // object raises nothing here.
                if (_condition != value)
                {
                    _condition = value;
                    RaisePropertyChanged();
                }
            }
        }

        public List<m_own_company_staffs> OwnStaffList
        {
            get { return _ownStaffList; }
            set
            {
                // Only replacing the list with a new object refreshes the view; changes inside the
                // same list raise nothing.
                if (_ownStaffList != value)
                {
                    _ownStaffList = value;
                    RaisePropertyChanged();
                }
            }
        }

        public m_own_company_staffs SelectedOwnStaff
        {
            get { return _selectedOwnStaffs; }
            set
            {
                // Each assignment of a different, non-null record flips that record's IsChecked
                // and enables commit; assigning null leaves the commit state as it was.
                if (_selectedOwnStaffs != value)
                {
                    _selectedOwnStaffs = value;
                    if (_selectedOwnStaffs != null)
                    {
                        _selectedOwnStaffs.IsChecked = !_selectedOwnStaffs.IsChecked;
                        IsEnabled_Commit = true;
                    }
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsNewButtonVisible
        {
            get { return _isNewButtonVisible; }
            set
            {
                if (_isNewButtonVisible == value)
                    return;
                _isNewButtonVisible = value;
                RaisePropertyChanged();
            }
        }

        public bool IsDepartmentVisible
        {
            get { return _IsDepartmentVisible; }
            set
            {
                if (_IsDepartmentVisible != value)
                {
                    _IsDepartmentVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsEnabled_AddNew
        {
            get { return _isEnabled_AddNew; }
            set
            {
                if (_isEnabled_AddNew == value)
                    return;
                _isEnabled_AddNew = value;
                RaisePropertyChanged();
            }
        }

        public bool IsIncludeInvalid
        {
            get { return _isIncludeInvalid; }
            set
            {
                // _invalid_flag changes only on a real change of this value: true maps to 1 and
                // false to 0, and the next search sends that number.
                if (_isIncludeInvalid != value)
                {
                    _isIncludeInvalid = value;
                    if(_isIncludeInvalid)
                    {
                        _invalid_flag = 1;
                    }
                    else
                    {
                        _invalid_flag = 0;
                    }
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Drives the commit button: Initialize, ClearClick and every search set it false, and a
        /// selection sets it true.
        /// </summary>
        public bool IsEnabled_Commit
        {
            get { return _isEnabled_Commit; }
            set
            {
                if (_isEnabled_Commit == value)
                    return;
                _isEnabled_Commit = value;
                RaisePropertyChanged();
            }
        }
    }
}
