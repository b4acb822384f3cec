/*
 * Drives a detail screen for one consumption-tax record, backed by an m_taxs_detail held in
 * _m_taxs. Construction with a processing flag starts Initialize, which loads the combo list of
 * other tax records and then calls Search if an id was given; otherwise it only wires the change
 * listeners for a new record. Search, DeleteTaxs and SaveTaxsUpdate each run the service call on a
 * background task and handle the result in a ContinueWith continuation, using
 * CurrentDispatcher.Invoke for every message box and close. IsBusy is set before each call and
 * cleared in the continuation. SetReturnProperty records the outcome for the calling screen under
 * a key built from parentWindowName.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Service;
using PeldeRel.Infrastructures;
using Newtonsoft.Json;
using System.Windows.Threading;
using Livet.Commands;
using Livet.EventListeners;
using System.Collections.Generic;
using System.Linq;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 消費税率ViewModelクラス
    /// </summary>
    public class Y_1_6_2ViewModel : ViewModelBase
    {
        #region メンバ変数
        /// <summary>
        /// 消費税率
        /// </summary>
        private m_taxs_detail _m_taxs = new m_taxs_detail();

        /// <summary>
        /// 移行措置（初期利用時）申込区分
        /// </summary>
        private object _taxsList = new object();

        /// <summary>
        /// 削除ボタン使用可能フラグ
        /// </summary>
        private bool _isEnableDelete;

        /// <summary>
        /// 選択された移行措置（初期利用時）申込区分値
        /// </summary>
        private object _selectTransitionalMeasuresApplying;

        /// <summary>
        /// 親画面ID
        /// </summary>
        private const string myWindowName = "Y_1_6_2";

        /// <summary>
        /// 参照画面ID
        /// </summary>
        private const string referenceWindowName = "Y_1_6_2_";

        /// <summary>
        /// 呼出し元画面名
        /// </summary>
        private string parentWindowName = string.Empty;

        /// <summary>
        /// 戻り値区分
        /// </summary>
        private int _returnType = 9;

        #endregion

        #region コンストラクタ
        /// <summary>
        /// 消費税率コンストラクタ
        /// </summary>
        public Y_1_6_2ViewModel() { }

        /// <summary>
        /// 消費税率コンストラクタ
        /// </summary>
        public Y_1_6_2ViewModel(int? paramProcessingFlag, int? paramId, string paramParentName)
        {
            // The dispatcher is captured on the constructing thread so that continuations running
            // on pool threads can marshal dialogs and closes back to it; it must be set before
            // Initialize starts any task.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            ProcessingFlag = paramProcessingFlag;
            // The id is stored before Initialize so that GetComboBoxSource can leave this record
            // out of the list and Initialize can choose between the new-record and search paths.
            _m_taxs.id = paramId;
            parentWindowName = paramParentName;
            Initialize();
        }

        /// <summary>
        /// 画面初期化
        /// </summary>
        public override void Initialize()
        {
            // Without a processing flag nothing is loaded, which is the case for the parameterless
            // constructor.
            if (!this.ProcessingFlag.HasValue) { return; }

            IsBusy = true;
            var util = new CommonUtility();
            Task taskMTax = Task.Run(async () =>
            {
                // The combo list is filled first because both SetTaxs, through the Taxs setter,
                // and SelectedTransitionalMeasuresApplying look up values in TaxsList.
                await this.GetComboBoxSource(util);
            });

            Task.WhenAll(taskMTax).ContinueWith((result) =>
            {
                // IsCompleted is also true for a faulted task, so the fault test sits inside it
                // and a fault ends with the error message and IsBusy cleared.
                if (result.IsCompleted)
                {
                    if (result.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(
                            () => { ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "消費税のリスト取得" }, MessageBoxDefaultButton.Button1); }
                        );

                        IsBusy = false;
                        return;
                    }

                    // A null or zero id means a new record, so only listeners are attached; with
                    // an existing id, Search clears IsBusy once its own call ends.
                    if (!_m_taxs.id.HasValue || _m_taxs.id == 0)
                    {
                        this.SetListner();
                        IsBusy = false;
                        return;
                    }

                    this.Search();
                }
            });
        }
        #endregion

        #region Command
        /// <summary>
        /// LoadedCommand
        /// </summary>
        private ViewModelCommand _loadedCommand;
        /// <summary>
        /// The action returns while busy and does no other work when not busy either.
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                    _loadedCommand = new ViewModelCommand(() => { if (IsBusy) { return; } });

                return _loadedCommand;
            }
        }

        /// <summary>
        /// 登録ボタン制御
        /// </summary>
        /// <param name="isForceClose">強制終了フラグ</param>
        private void SaveButtonAction(bool isForceClose)
        {
            // The operation is logged before the busy test, so a click made while busy is still
            // logged even though no save runs.
            AddOperationLog(myWindowName, "Save", this.FormTitle + "登録");

            if (!IsBusy)
            {
                this.SaveTaxs(isForceClose);
            }
        }

        /// <summary>
        /// SaveCommand
        /// </summary>
        private ViewModelCommand _saveCommand;
        public ViewModelCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    // Save is enabled only when the record passes IsRegistValid and
                    // IsCanControlCheck allows it; RaiseCanExecuteChanged makes the view query
                    // this again after edits.
                    _saveCommand = new ViewModelCommand(() => { this.SaveButtonAction(false); }, () => { return this.IsCanExecValidateCheck() && this.IsCanControlCheck(); });
                }

                return _saveCommand;
            }
        }

        /// <summary>
        /// 登録して閉じるボタン制御
        /// </summary>
        private ViewModelCommand _saveAndCloseCommand;
        public ViewModelCommand SaveAndCloseCommand
        {
            get
            {
                if (_saveAndCloseCommand == null)
                {
                    // Same conditions as SaveCommand, plus IsEnabledExtraSaveButton, so this
                    // command is disabled when the screen was opened from a dialog.
                    _saveAndCloseCommand = new ViewModelCommand(() => { this.SaveButtonAction(true); }, () => { return this.IsEnabledExtraSaveButton && IsCanExecValidateCheck() && this.IsCanControlCheck(); });
                }

                return _saveAndCloseCommand;
            }
        }

        /// <summary>
        /// 登録して閉じるの有効無効プロパティ
        /// </summary>
        public bool IsEnabledExtraSaveButton
        {
            get
            {
                // A screen opened from a dialog closes itself after a successful save anyway, so
                // save-and-close is disabled there.
                return !IsFromDialog;
            }
        }

        /// <summary>
        /// DeleteCommand
        /// </summary>
        private ViewModelCommand _deleteCommand;
        public ViewModelCommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new ViewModelCommand(
                        () =>
                        {
                            // As with save, logging happens before the busy test.
                            this.AddOperationLog(myWindowName, "Delete", this.FormTitle + "削除");

                            if (!IsBusy)
                            {
                                this.DeleteTaxs();
                            }
                        },
                        this.IsCanControlCheck);
                }

                return _deleteCommand;
            }
        }

        /// <summary>
        /// CloseCommand
        /// </summary>
        private ViewModelCommand _closeCommand;
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new ViewModelCommand(() => {
                        // _returnType stays at its initial value until a successful save sets it
                        // to 1, and that value is what the caller receives.
                        this.SetReturnProperty(_returnType, ProcessingFlag);
                        // Only a flag of exactly 0 closes under the parent screen id; any other
                        // value, including null, closes under the reference id.
                        if (this.ProcessingFlag == 0)
                        {
                            this.CloseClick(myWindowName);
                        }
                        else
                        {
                            this.CloseClick(referenceWindowName);
                        }
                    });

                return _closeCommand;
            }
        }

        #endregion

        #region クローズ確認
        /// <summary>
        /// 画面の編集中判断
        /// </summary>
        /// <returns>true:編集中/false:編集中でない</returns>
        public override bool IsEditing()
        {
            // Editing is judged only by the model's IsChanged flag, which the setters below raise
            // and SetTaxs and a successful save clear.
            return
                (_m_taxs != null && _m_taxs.IsChanged);
        }

        #endregion

        #region プロパティ
        /// <summary>
        /// プロパティ消費税率
        /// </summary>
        public m_taxs_detail Taxs
        {
            get { return this._m_taxs; }
            set
            {
                // The combo selection is synced only when the reference changes; the id is passed
                // as a plain number, so it goes through the dictionary lookup branch of
                // SelectedTransitionalMeasuresApplying.
                if (this._m_taxs != value)
                {
                    this._m_taxs = value;

                    if (_taxsList != null && _m_taxs.transitional_measures_applying_id != null)
                    {
                        SelectedTransitionalMeasuresApplying = _taxsList == null ? null : _m_taxs.transitional_measures_applying_id;
                    }
                }

                // PropertyChanged is raised even when the same instance is assigned again.
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 初期値チェックボックス 用プロパティ
        /// </summary>
        private bool _default_flag_checked = false;
        public bool default_flag_checked
        {
            get { return _default_flag_checked; }
            set
            {
                // Returning on an unchanged value keeps the change flag from being set when
                // SetTaxs copies the loaded default_flag back in.
                if (_default_flag_checked == value)
                {
                    return;
                }
                _default_flag_checked = value;
                // The check box maps to the stored flag as true to 1 and false to 0.
                Taxs.default_flag = _default_flag_checked ? 1 : 0;
                // Any real toggle marks the record as edited and re-evaluates the save commands.
                this._m_taxs.IsChanged = true;
                this.RaiseCanExecuteChanged();
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// プロパティ削除ボタン使用可能フラグ
        /// </summary>
        public bool IsEnableDelete
        {
            get { return this._isEnableDelete; }
            set
            {
                if (this._isEnableDelete == value)
                {
                    return;
                }
                this._isEnableDelete = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Set by SetTaxs: it is false when the loaded record is already the default (default_flag
        /// 1), so that record's check box can't be cleared here.
        /// </summary>
        private bool _isEnableDefault = true;

        /// <summary>
        /// 初期値チェックボックス 使用可能フラグ
        /// </summary>
        public bool IsEnableDefault
        {
            get { return _isEnableDefault; }
            set
            {
                if (_isEnableDefault != value)
                {
                    _isEnableDefault = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// プロパティ選択された移行措置（初期利用時）申込区分値
        /// </summary>
        public object SelectedTransitionalMeasuresApplying
        {
            get { return this._selectTransitionalMeasuresApplying; }
            set
            {
                // This is a reference comparison on object, so a newly boxed number equal to the
                // current value does not count as unchanged.
                if (this._selectTransitionalMeasuresApplying == value)
                {
                    return;
                }

                this._selectTransitionalMeasuresApplying = value;
                // The stored id is cleared first, so a value that can't be parsed leaves the
                // record with no transitional-measures id.
                _m_taxs.transitional_measures_applying_id = null;
                if (value != null)
                {
                    // A KeyValuePair comes from the combo box; its key is the record id as text,
                    // and the blank first entry leaves the id null.
                    if (typeof(KeyValuePair<string, string>) == value.GetType())
                    {
                        if (!String.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                        {
                            int selectedValue;
                            // For example, a selected pair with key "12" stores id 12, while a key
                            // that is not an integer leaves the id null.
                            if (int.TryParse(((KeyValuePair<string, string>)value).Key, out selectedValue))
                            {
                                _m_taxs.transitional_measures_applying_id = selectedValue;
                            }
                        }
                    }
                    else
                    {
                        // Any other value, such as the number passed by the Taxs setter, is
                        // matched by its string form against the dictionary keys that
                        // GetComboBoxSource built, so TaxsList must hold that dictionary at this
                        // point.
                        _selectTransitionalMeasuresApplying = 0;
                        var dict = (_taxsList as IDictionary<string, string>).Where(x => x.Key.Equals(value.ToString()));
                        // Where never returns null, so this branch always runs; if no key matches,
                        // FirstOrDefault yields a pair with a null key, the selection becomes that
                        // empty pair and the id becomes 0.
                        if (dict != null)
                        {
                            KeyValuePair<string, string> valueFirts = dict.FirstOrDefault();
                            _selectTransitionalMeasuresApplying = new KeyValuePair<string, string>(valueFirts.Key, valueFirts.Value);
                            // For example, value 5 with a list containing key "5" selects that
                            // pair and stores id 5.
                            _m_taxs.transitional_measures_applying_id = int.Parse(String.IsNullOrEmpty(valueFirts.Key) ? "0" : valueFirts.Key);
                        }
                    }
                }

                // Any assignment marks the record as edited, including one made while loading;
                // SetTaxs clears the flag again afterwards.
                this._m_taxs.IsChanged = true;

                this.RaiseCanExecuteChanged();
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// コンボボックスのソース取得
        /// </summary>
        /// <param name="util">共通ユーティリティ</param>
        private async Task GetComboBoxSource(CommonUtility util)
        {
            // The dictionary is assigned even when the service returns null, so TaxsList is then
            // an empty dictionary.
            var transitionalMeasuresApplyingList = new Dictionary<string, string>();
            // The false argument differs from the true used by SaveTaxs when it checks for other
            // default records; what it selects is decided inside GetMTaxListAsync.
            var mTaxList = await util.GetMTaxListAsync(false);

            if (mTaxList != null)
            {
                // The empty key comes first so the combo offers a blank choice that maps to no id.
                transitionalMeasuresApplyingList.Add("", "");

                // Entries are ordered with the latest operation start date first, and the record
                // being edited is skipped so it can't point to itself.
                foreach (var item in mTaxList.OrderByDescending(x => x.operation_date_start))
                {
                    if (item.id != _m_taxs.id)
                    {
                        transitionalMeasuresApplyingList.Add(item.id.ToString(), item.tax_name);
                    }
                }
            }

            TaxsList = transitionalMeasuresApplyingList;
        }

        /// <summary>
        /// 移行措置（初期利用時）申込区分用プロパティ
        /// </summary>
        public object TaxsList
        {
            get { return this._taxsList; }
            set
            {
                // A new dictionary instance always raises the notification, since the comparison
                // is by reference.
                if (this._taxsList != value)
                {
                    this._taxsList = value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion

        /// <summary>
        ///  CanExecuteChanged関数
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            // Only the two save commands depend on field values; the delete command's condition is
            // not re-queried here.
            this.SaveCommand.RaiseCanExecuteChanged();
            this.SaveAndCloseCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// イベントリスナ設定
        /// </summary>
        private void SetListner()
        {
            //消費税名称 イベントリスナ
            var objL01 = new PropertyChangedEventListener(_m_taxs);
            // The handlers watch the six fields that bear on validation and re-query the save
            // commands as each field changes; they are tied to the current _m_taxs instance, which
            // is why SetTaxs calls this again after it replaces the record.
            objL01.RegisterHandler(
                () => _m_taxs.tax_name,
                (s, e) =>
                {
                    this.RaiseCanExecuteChanged();
                });
            //適用開始日 イベントリスナ
            objL01.RegisterHandler(
                () => _m_taxs.operation_date_start,
                (s, e) =>
                {
                    this.RaiseCanExecuteChanged();
                });
            //適用終了日 イベントリスナ
            objL01.RegisterHandler(
                () => _m_taxs.operation_date_end,
                (s, e) =>
                {
                    this.RaiseCanExecuteChanged();
                });
            //消費税率 イベントリスナ
            objL01.RegisterHandler(
                () => _m_taxs.tax_rate,
                (s, e) =>
                {
                    this.RaiseCanExecuteChanged();
                });
            //経過措置適用開始 イベントリスナ
            objL01.RegisterHandler(
                () => _m_taxs.transitional_date_start,
                (s, e) =>
                {
                    this.RaiseCanExecuteChanged();
                });
            //経過措置適用終了 イベントリスナ
            objL01.RegisterHandler(
                () => _m_taxs.transitional_date_end,
                (s, e) =>
                {
                    this.RaiseCanExecuteChanged();
                });
        }

        /// <summary>
        /// 検索
        /// </summary>
        public void Search()
        {
            // A null id passes this test and would be sent as 0, but Initialize calls Search only
            // with a non-zero id.
            if (this._m_taxs.id == 0) { return; }

            var services = new TaxServices();
            var result = new ApiResultModel();

            Task taskSearch = Task.Run(async () =>
            {
                // The result is captured by the closure and read in the continuation once the task
                // has finished.
                result = await services.GetTaxDetailByIdAsync(_m_taxs.id ?? 0);
            });

            Task.WhenAll(taskSearch).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(
                            () => { ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1); }
                        );
                    }
                    else
                    {
                        // Status codes are tested from 500 down, so the 400 branch covers only 400
                        // to 499 and any lower code is treated as success.
                        if (result.StatusCode >= 500)
                        {
                            var errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(
                                () => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); }
                            );
                        }
                        else if (result.StatusCode >= 400)
                        {
                            var errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                            // When the server sends no message text, a generic error message takes
                            // its place.
                            if (!String.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }
                            CurrentDispatcher.Invoke(
                                () => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); }
                            );
                        }
                        else
                        {
                            // SetTaxs runs inside this continuation rather than through the
                            // dispatcher.
                            this.SetTaxs(result.ResponseBody);
                        }
                    }
                    // IsBusy is cleared after every outcome of the call, fault or not.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 消費税率をセットする
        /// </summary>
        /// <param name="body">responsebodyデータ</param>
        private void SetTaxs(string body)
        {
            //データが０件の場合
            if ("[]".Equals(body))
            {
                // An empty JSON array gives a blank record and returns at once, so listeners,
                // update info and the button flags are left as they were.
                Taxs = new m_taxs_detail();
                return;
            }
            else
            {
                //データがある場合は取得したlistを格納
                try
                {
                    // The body may be a single object or an array; Json.NET throws when it reads
                    // an array into an object, so the catch retries it as a list.
                    Taxs = JsonConvert.DeserializeObject<m_taxs_detail>(body);
                    default_flag_checked = (Taxs.default_flag == 1);
                }
                catch
                {
                    var listTaxs = JsonConvert.DeserializeObject<List<m_taxs_detail>>(body);
                    // From an array, only the first record is used; an empty list leaves Taxs
                    // unchanged.
                    if (listTaxs != null && listTaxs.Count > 0)
                    {
                        Taxs = listTaxs.FirstOrDefault();
                        default_flag_checked = (Taxs.default_flag == 1);
                    }
                }
            }

            //最終更新者、最終更新日時をセットする
            this.SetLastUpdId(_m_taxs.updated_user, _m_taxs.updated_at);
            // Listeners are attached to the newly loaded instance, because the earlier ones still
            // point at the object that was replaced.
            this.SetListner();
            // This must come after all the setters above, since each of them sets IsChanged and
            // the freshly loaded record would otherwise count as edited.
            _m_taxs.IsChanged = false;
            // For example, default_flag 1 disables the check box and any other value enables it.
            IsEnableDefault = (_m_taxs.default_flag == 1) ? false : true;
            // Delete is enabled only once a stored record has been loaded or saved.
            this.IsEnableDelete = true;
            this.RaisePropertyChanged("Taxs");
            this.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 削除
        /// </summary>
        public void DeleteTaxs()
        {
            // A new record has no id and can't be deleted.
            if (!_m_taxs.id.HasValue || _m_taxs.id == 0) { return; }

            // The confirmation runs on the calling thread before IsBusy is set, so declining it
            // leaves the busy state unchanged.
            if (ShowMessage.OpenDeleteConfirmDialg("消費税率", false) == DialogResult.No) { return; }

            var services = new TaxServices();
            var result = new ApiResultModel();

            IsBusy = true;
            Task taskDelete = Task.Run(async () =>
            {
                result = await services.DeleteTaxsAsync(_m_taxs.id ?? 0);
            });

            Task.WhenAll(taskDelete).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(
                            () => { ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1); }
                        );
                    }
                    else
                    {
                        // The 5xx test comes first; 404 gets its own message, and other 4xx codes
                        // fall through to the generic branch.
                        if (result.StatusCode >= 500)
                        {
                            var errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "削除"));
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(
                                () => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); }
                            );
                        }
                        else if (result.StatusCode == 404)
                        {
                            CurrentDispatcher.Invoke(
                                () => { ShowMessage.ShowErrorMessages(MessageError.E0067, null, MessageBoxDefaultButton.Button1); }
                            );
                        }
                        else if (result.StatusCode >= 400)
                        {
                            var errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "削除"));
                            if (!String.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }
                            CurrentDispatcher.Invoke(
                                () => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); }
                            );
                        }
                        else
                        {
                            // The return code 3 is stored before the window closes so that the
                            // caller can read the delete outcome.
                            SetReturnProperty(3, ProcessingFlag);
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowInfoMessages(MessageInformation.I0001, null, MessageBoxDefaultButton.Button1);
                                // The window is closed only after the user dismisses the info
                                // message, since both run in one dispatcher call.
                                this.CloseClick(myWindowName);
                            });
                        }
                    }
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 登録
        /// </summary>
        /// <param name="isForceClose">強制終了フラグ</param>
        public void SaveTaxs(bool isForceClose)
        {
            // The user confirms before validation runs, so validation messages appear only after a
            // Yes.
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "消費税率", "登録" }, MessageBoxDefaultButton.Button1) == DialogResult.No) { return; }

            // RegistValid returns the error texts; any entry stops the save before a service call
            // is made.
            List<string> errMsgList = _m_taxs.RegistValid();
            if (errMsgList.Count > 0)
            {
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return;
            }

            IsBusy = true;

            var saveflag = true;

            var util = new CommonUtility();

            Task task = Task.Run(async () =>
            {
                // The check for another default record happens only when this record is marked as
                // default.
                if (default_flag_checked)
                {
                    var listTaxs = await util.GetMTaxListAsync(true);
                    // For example, if record 7 already has default_flag 1 and this record has
                    // another id, the count is 1 and the user is asked to switch the default.
                    if ((listTaxs.Where(x => x.id != _m_taxs.id && x.default_flag == 1).Select(x => x.id ?? 0).ToList()).Count > 0)
                    {
                        // 初期値切替確認
                        if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "既に初期値設定された消費税が存在します。初期値", "切替" }, MessageBoxDefaultButton.Button1) == DialogResult.No)
                        {
                            // Declining clears IsBusy here, because SaveTaxsUpdate, which would
                            // otherwise clear it, is skipped.
                            IsBusy = false;
                            saveflag = false;
                        }
                    }
                }
            });
            // The continuation runs whether the task succeeded or failed; a failure while fetching
            // the list leaves saveflag true, so the save still goes ahead.
            Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                if (saveflag)
                {
                    // SaveTaxsUpdate is started through the dispatcher; the post itself still runs
                    // on its own background task.
                    CurrentDispatcher.Invoke(
                        () => { this.SaveTaxsUpdate(isForceClose); }
                    );
                }
            });
        }

        /// <summary>
        /// 消費税率更新
        /// </summary>
        /// <param name="isForceClose">強制終了フラグ</param>
        private void SaveTaxsUpdate(bool isForceClose)
        {
            List<string> errMsgList = null;
            var services = new TaxServices();
            var result = new ApiResultModel();
            var task = Task.Run(async () =>
            {
                // The whole _m_taxs instance is posted, including its default flag and
                // transitional-measures id as set through the properties.
                result = await services.PostTaxs(_m_taxs);
            });

            Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(
                            () => { ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1); }
                        );
                        IsBusy = false;
                    }
                    else
                    {
                        if (result.StatusCode >= 500)
                        {
                            errMsgList = new List<string>();
                            // The status code is placed in front of the message argument, so a 503
                            // produces the text "503 検索" inside message E0033.
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result.StatusCode + " 検索"));
                            errMsgList.Add(result.ErrorMessage);
                            CurrentDispatcher.Invoke(
                                () => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); }
                            );
                        }
                        else if (result.StatusCode == 404)
                        {
                            CurrentDispatcher.Invoke(
                                () => { ShowMessage.ShowErrorMessages(MessageError.E0067, null, MessageBoxDefaultButton.Button1); }
                            );
                        }
                        else if (result.StatusCode >= 400)
                        {
                            errMsgList = new List<string>();
                            // For example, a 422 reply passes "422 " as the message argument,
                            // followed by the server text or the generic fallback.
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result.StatusCode + " "));
                            if (!String.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }
                            CurrentDispatcher.Invoke(
                                () => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); }
                            );
                        }
                        else
                        {
                            //保存したデータが更新対象となるため、画面の再検索を行わない
                            SetTaxs(result.ResponseBody);
                            CurrentDispatcher.Invoke(
                                () => { ShowMessage.ShowInfoMessages(MessageInformation.I0001); }
                            );

                            // A 1 here is what CloseCommand later hands back, so closing after a
                            // successful save reports success instead of the initial value.
                            _returnType = 1;

                            // ダイアログから呼び出された場合、その情報を返却した後に閉じる
                            Taxs.IsChanged = false;
                            // A dialog caller receives the saved model along with code 1 before
                            // the window closes.
                            if (IsFromDialog)
                            {
                                CurrentDispatcher.Invoke(
                                    () =>
                                    {
                                        SetReturnProperty(1, ProcessingFlag, _m_taxs);
                                        CloseClick(myWindowName);
                                    }
                                );
                            }
                            else
                            {
                                // Only the save-and-close path closes a screen that was not opened
                                // from a dialog; a plain save leaves it open with the reloaded
                                // record.
                                if (isForceClose)
                                {
                                    Taxs.IsChanged = false;
                                    CurrentDispatcher.Invoke(
                                        () =>
                                        {
                                            CloseClick();
                                        });
                                }
                            }
                        }
                        IsBusy = false;
                    }
                }
            });
        }

        /// <summary>
        /// Writes the outcome for the calling screen under the key parentWindowName + "|Y_1_6_2";
        /// for a parent "X" the key is "X|Y_1_6_2", and the indexer replaces any earlier entry with
        /// that key, so only the last result stays.
        /// </summary>
        private void SetReturnProperty(int returnCode, int? processFlag, object model = null)
        {
            CommonPageDataCollection cpdc = new CommonPageDataCollection
            {
                ReturnCode = returnCode,
                ProcessingFlag = processFlag,
                DataClass = model
            };
            PeldeRelWindow.CurrentProperties[parentWindowName + "|" + "Y_1_6_2"] = cpdc;
        }

        #region プライベートメソッド

        /// <summary>
        /// 新規登録時のページ遷移時必須チェック
        /// </summary>
        /// <returns>結果</returns>
        private bool IsCanExecValidateCheck()
        {
            // The SaveCommand and SaveAndCloseCommand availability depends on this model-level
            // check, which is separate from the RegistValid message list used when the save
            // actually runs.
            return this._m_taxs.IsRegistValid();
        }
        #endregion
    }
}
