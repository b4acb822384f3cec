/*
 * Runs a search dialog over variety master records. The constructor sets up the search condition
 * and the category list, then starts a first search on a background task, and the search command
 * can run it again. SearchList calls VarietiesServices, handles the response by status code, may
 * ask the user before loading a result that is too large, and passes good data to SetVarietyList,
 * which fills the list and the category display names. Picking a row through selected_m_varieties
 * enables the commit button, and DialogClose copies that row into ReturnModel. IsBusy, Totalw and
 * _condition are shared by all these steps, and the clear handler resets them.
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
	/// 品種マスタ
	/// </summary>
	internal class Z_2_5ViewModel : DialogViewModelBase
	{
		/// <summary>
		/// The filter sent to the service. SelectedVarietyType writes its variety_type, and
		/// ClearClick either empties its name or replaces the whole object.
		/// </summary>
		private m_varietiesCondition _condition;
        /// <summary>
        /// Only another name for the inherited ReturnModel, so writes through it change what the
        /// caller gets back.
        /// </summary>
        private CommonPageDataCollection _returnModel { get => ReturnModel; set => ReturnModel = value; }
        /// <summary>
        /// Holds the category collection from EnumHelper; SelectedVarietyType casts it to
        /// IDictionary&lt;string, string&gt; to look up entries by key.
        /// </summary>
        private object _varietyTypeList;
        /// <summary>
        /// Holds either a KeyValuePair&lt;string, string&gt; chosen in the combo box or, before it
        /// is looked up, a raw value such as the condition's category number.
        /// </summary>
        private object _selected_variety_type;

        private ViewModelCommand _searchCommand;

        /// <summary>
        /// Starts empty rather than null, so the list binding and the loop in SetVarietyList have
        /// something to read before the first search.
        /// </summary>
        private List<m_varieties> _verietiesList = new List<m_varieties>();

        /// <summary>
        /// Starts as a new record instead of null; DialogClose rejects a record whose id is 0.
        /// </summary>
        private m_varieties _selected_m_varieties = new m_varieties();

        /// <summary>
        /// Passed with the clear request; ClearClick reads its DialogResult to decide whether to
        /// clear.
        /// </summary>
        public EventDeliveryModel ClearParam { get; } =
            new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

        private bool _isEnabled_Commit = true;

        /// <summary>
        /// False when the caller fixed a category, which locks the combo box and makes ClearClick
        /// keep that category. For example, variety_type 3 gives false, and null or 0 gives true.
        /// It is set only in the constructor and raises no change notice.
        /// </summary>
        public bool IsTypeEnable { get; set; } = true;

        public Z_2_5ViewModel()
        {
            //デザイナのみ
        }

        public Z_2_5ViewModel(m_varietiesCondition in_condition)
		{
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();
            // A null argument yields an empty condition, so later code can read _condition without
            // null checks.
            Condition = in_condition ?? new m_varietiesCondition();

            // 画面制御項目
            _returnModel.ReturnCode = (int)SystemSettingEnum.ReturnType.Cancel;
            // ReturnCode starts as Cancel, so any close that does not pass through a successful OK
            // reports a cancel to the caller.
            _returnModel.ProcessingFlag = (int)SystemSettingEnum.ProcessingType.OnlyListDisplay;

            //ビジネスロジック起動
            VarietyTypeList = EnumHelper.ToCollection<OtherMasterEnums.Category>(true);
            //コンボボックスに検索条件を表示する
            SelectedVarietyType = _condition.variety_type;

            //検索条件カテゴリが指定されている場合は入力不可
            IsTypeEnable = _condition.variety_type != null && _condition.variety_type > 0 ? false : true;

            // IsBusy is raised before the task starts, so the search command, which checks it,
            // ignores clicks until the continuation lowers it.
            IsBusy = true;
            var thread001 =
                Task.Run(() =>
                {
                    // The log entry is written even when SearchList then returns at once because
                    // isValidityControl fails.
                    AddOperationLog("Z_2_5", "Search", FormTitle + "検索");

                    SearchList();
                });
            Task.WhenAll(thread001).ContinueWith(taskResult =>
            {
                IsBusy = false;
            });
        }

        public override void Initialize()
        {
            // Commit stays disabled until a row is selected, and it is set before the base
            // initialization runs.
            IsEnabled_Commit = false;

            base.Initialize();
        }

        public ViewModelCommand SearchCommand
        {
            get
            {
                // The command is created once and cached; its second delegate makes it available
                // only while isValidityControl passes.
                return _searchCommand = _searchCommand ?? new ViewModelCommand(() =>
                {
                    AddOperationLog("Z_2_5", "Search", FormTitle + "検索");
                    // A click during a running search is still logged, but it does not search.
                    if (!IsBusy)
                        SearchList();
                }, () => isValidityControl());
            }
        }

        protected override void ClearClick(EventDeliveryModel model)
        {
            // Records whether anything is on screen to clear, and the base confirmation is shown
            // only in that case. With the category locked, only a typed name counts; otherwise a
            // selected category or a name counts; in both cases, listed results count.
            bool mojiretextflg = false;
            if (!IsTypeEnable) {
                if (!string.IsNullOrEmpty(_condition.variety_name)) {
                    mojiretextflg = true;
                }
            }
            else if(!(_selected_variety_type == null && string.IsNullOrEmpty(_condition.variety_name))) {
                mojiretextflg = true;
            }
            if (Totalw != 0){
                mojiretextflg = true;
            }

            if (mojiretextflg) {
                base.ClearClick(model);
            }
            // Only a Yes in model leads to clearing. With the category locked, only the name is
            // emptied so the fixed category stays; otherwise the whole condition and the combo
            // selection are reset.
            if (model.DialogResult == DialogResult.Yes)
            {
                if (!IsTypeEnable) {
                    Condition.variety_name = string.Empty;
                }
                else {
                    Condition = new m_varietiesCondition();
                    SelectedVarietyType = string.Empty;
                }
                //一覧をクリアする
                Totalw = 0;
                // A new empty list replaces the old one, so the setter's reference check sees a
                // change and notifies the view.
                VarietiesList = new List<m_varieties>();
                //決定ボタン無効化
                IsEnabled_Commit = false;
            }
        }

        private void SearchList()
        {
            // Returns without searching when isValidityControl fails, which leaves the current
            // list as it was.
            if (!isValidityControl()) { return; }

            VarietiesServices services = new VarietiesServices();
            ApiResultModel result = new ApiResultModel();
            // Filled only if the user accepts a search past the count limit.
            ApiResultModel resultRetry = new ApiResultModel();

            // The request runs on a thread-pool task and stores its response in the captured
            // result variable, which the continuation reads after the task ends.
            var taskResult =
                Task.Run(async () =>
                {
                    IsBusy = true;
                    result = await services.GetVarietiesListAsync(_condition, null);
                });

            // The continuation runs off the UI thread, so every message box goes through
            // CurrentDispatcher.Invoke.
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
                        IsBusy = false;
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        }));
                        // Only a transport failure is logged; status-code errors are shown to the
                        // user but not logged.
                        Logger.Error($@"{MethodBase.GetCurrentMethod().Name} 品種マスタ検索処理失敗");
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

                        IsBusy = false;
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

                        IsBusy = false;
                        CurrentDispatcher.Invoke(new Action(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        }));
                    }
                    //正常に取得できた場合
                    else if ("[]" != result.ResponseBody)
                    {
                        // 検索件数が上限値を超える場合、ユーザに確認メッセージを表示する
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            // When TotalCount exceeds the limit, the user is asked, with the limit
                            // shown, whether to load everything; Invoke blocks until the answer is
                            // stored in ret.
                            DialogResult ret = DialogResult.None;
                            IsBusy = false;
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() }, MessageBoxDefaultButton.Button1);
                            }));
                            // No keeps the first response, and Totalw then shows the limit rather
                            // than the server total. For example, with a limit of 1000 and 1500
                            // hits, the count reads 1000.
                            if (ret == DialogResult.No)
                            {
                                SetVarietyList(result);
                                Totalw = CommonUtility.GetSearchCountLimit();
                            }
                            else
                            {
                                // Any other answer repeats the request with 0 in place of null as
                                // the second argument, and that response is loaded instead.
                                var thread009 =
                                    Task.Run(async () =>
                                    {
                                        IsBusy = true;
                                        resultRetry = await services.GetVarietiesListAsync(_condition, 0);
                                    });
                                Task.WhenAll(thread009).ContinueWith(resultTask2 =>
                                {
                                    if (resultTask2.IsCompleted)
                                    {
                                        if (resultTask2.IsFaulted)
                                        {
                                            IsBusy = false;
                                            CurrentDispatcher.Invoke(new Action(() =>
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                            }));
                                        }
                                        else if (resultRetry.StatusCode >= (int)HttpStatusCode.BadRequest)
                                        {
                                            IsBusy = false;
                                            CurrentDispatcher.Invoke(new Action(() =>
                                            {
                                                ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                            }));
                                        }
                                        else
                                        {
                                            SetVarietyList(resultRetry);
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
                            // The rows are loaded first; a TotalCount of 0 with a non-empty body
                            // still shows the no-data message.
                            SetVarietyList(result);
                            // データがない場合、ユーザにメッセージを表示する。
                            if (result.TotalCount == 0)
                            {
                                IsBusy = false;
                                CurrentDispatcher.Invoke(new Action(() =>
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                                }));
                            }
                        }
                    }
                    else
                    {
                        // A body of exactly an empty JSON array clears the list and count
                        // directly, without deserializing.
                        VarietiesList = new List<m_varieties>();
                        Totalw = 0;
                        // データがない場合、ユーザにメッセージを表示する。
                        if (result.TotalCount == 0)
                        {
                            IsBusy = false;
                            CurrentDispatcher.Invoke(new Action(() =>
                            {
                                ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                            }));
                        }
                    }
                    // Reached on every branch of the first response except an accepted retry,
                    // which clears IsBusy in its own continuation.
                    IsBusy = false;
                }
            });            
        }

        private void SetVarietyList(ApiResultModel result)
        {
            // The body is parsed as a JSON array of records, and Totalw takes the server's
            // TotalCount rather than the number of rows parsed.
            VarietiesList = JsonConvert.DeserializeObject<List<m_varieties>>(result.ResponseBody);
            Totalw = result.TotalCount;
            // Walks the list just assigned through VarietiesList and fills a display name for each
            // record whose variety_type is positive and a defined Category value; other records
            // keep whatever name they had.
            foreach (var item in _verietiesList)
            {
                if (item.variety_type > 0 && Enum.IsDefined(typeof(OtherMasterEnums.Category), item.variety_type))
                {
                    var baPatternConverter = new EnumDisplayNameConverter(typeof(OtherMasterEnums.Category));
                    item.variety_type_name = (string)baPatternConverter.ConvertToString(item.variety_type);
                }
            }
            RaisePropertyChanged("VerietiesList");
        }

        public override void DialogClose(SystemSettingEnum.ReturnType param)
		{
            // Only OK is validated. It needs a selection and a non-zero Totalw, then a record id
            // other than 0; on failure an error is shown and the dialog stays open. Other return
            // types go straight to the base close.
            if(param == SystemSettingEnum.ReturnType.OK)
            {
                if (_selected_m_varieties == null || Totalw == 0)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, new string[]{"対象"});
                    return;
                }

                if (_selected_m_varieties.id == 0)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0013);
                    return;
                }
                // The picked record becomes the data handed back to the caller.
                ReturnModel.DataClass = _selected_m_varieties;
            }

            base.DialogClose(param);
		}

        public m_varietiesCondition Condition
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

        public object VarietyTypeList
        {
            get { return _varietyTypeList; }
            set
            {
                if (_varietyTypeList != value)
                {
                    _varietyTypeList = value;
                    RaisePropertyChanged();
                }
            }
        }

        public object SelectedVarietyType
        {
            get { return _selected_variety_type; }
            set
            {
                // Both sides are object, so this compares references; a newly boxed number equal
                // to the stored one still passes.
                if (_selected_variety_type == value)
                    return;
                _selected_variety_type = value;

                // A null value is stored as it is, and the condition is not touched.
                if (null != value)
                {
                    // A pair from the combo box writes its key into the condition: "3" sets
                    // variety_type to 3, an empty key sets it to null, and a key that is not a
                    // number leaves it unchanged.
                    if (typeof(KeyValuePair<string, string>) == value.GetType())
                    {
                        if (!string.IsNullOrEmpty(((KeyValuePair<string, string>) value).Key))
                        {
                            int variety_type;
                            if (int.TryParse(((KeyValuePair<string, string>) value).Key, out variety_type))
                                _condition.variety_type = variety_type;
                        }
                        else
                        {
                            _condition.variety_type = null;
                        }
                    }
                    else
                    {
                        // Any other value, such as the category number from the constructor or the
                        // empty string from ClearClick, is looked up by its string form in
                        // VarietyTypeList, which must already be set. For example, 3 finds the
                        // entry keyed "3"; with no match, FirstOrDefault yields a pair of nulls.
                        _selected_variety_type = 0;
                        var setValue = ((IDictionary<string, string>) VarietyTypeList)
                            .Where(x => x.Key.Equals(value.ToString()));
                        if (setValue != null)
                        {
                            KeyValuePair<string, string> tempValue = setValue.FirstOrDefault();
                            _selected_variety_type = new KeyValuePair<string, string>(tempValue.Key,tempValue.Value);
                        }
                    }
                }
                RaisePropertyChanged();
            }
        }

        public List<m_varieties> VarietiesList
        {
            get { return _verietiesList; }
            set
            {
                // Only replacing the list with a new object refreshes the view; changes inside the
                // same list raise nothing.
                if (_verietiesList != value)
                {
                    _verietiesList = value;
                    RaisePropertyChanged();
                }
            }
        }

        public m_varieties selected_m_varieties
        {
            get
            {
                return _selected_m_varieties;
            }
            set
            {
                // Each assignment of a different, non-null record flips that record's IsChecked
                // and enables commit; assigning null leaves the commit state as it was.
                if (_selected_m_varieties != value)
                {
                    _selected_m_varieties = value;
                    if (_selected_m_varieties != null)
                    {
                        _selected_m_varieties.IsChecked = !_selected_m_varieties.IsChecked;
                        IsEnabled_Commit = true;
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
