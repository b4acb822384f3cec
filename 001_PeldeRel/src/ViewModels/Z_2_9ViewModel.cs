/*
 * A dialog view model that fetches the client-name records for one name type, shows them in a list
 * and hands the chosen record back when the dialog is confirmed. The constructor stores the
 * condition, builds the window title and starts the search at once. The search runs on a
 * background task, and its continuation uses the captured dispatcher for every message box. When
 * the server reports more rows than the search limit, the user chooses between the truncated list
 * and a second fetch. Picking a row enables the commit button, and DialogClose checks the pick
 * before storing it in ReturnModel.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    class Z_2_9ViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Holds the search condition; the constructor replaces a null argument with an empty
        /// instance, so GetFormTitle and the search can read name_type without a null check.
        /// </summary>
        private m_client_names _condition = null;
        private List<m_client_names> _dspList = new List<m_client_names>();
        /// <summary>
        /// Starts as an empty instance rather than null, so the null test in DialogClose only fails
        /// after the binding sets the selection to null.
        /// </summary>
        private m_client_names _selectedData = new m_client_names();
        /// <summary>
        /// Starts true, but the constructor calls Initialize, which turns it off until a row is
        /// selected.
        /// </summary>
        private bool _isEnabled_Commit = true;
        private string _formTitle = null;

        public Z_2_9ViewModel() { }

        public Z_2_9ViewModel(m_client_names in_condition)
        {
            // The dispatcher of the creating thread is captured here, because the search
            // continuations run on pool threads and must marshal message boxes back through it.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            // Runs before _condition is assigned, so Initialize must not read Condition.
            Initialize();
            this._condition = in_condition ?? new m_client_names();
            
            GetFormTitle();

            SearchClientNames();
        }

        public override void Initialize()
        {
            IsEnabled_Commit = false;
            base.Initialize();
        }

        private void GetFormTitle()
        {
            // Cleared through the field, so no change notification fires; a title only reaches the
            // view if one of the branches below assigns it.
            _formTitle = null;

            // 原契約者指定の場合
            if (Condition.name_type <= 2)
            {
                // The number is parsed as the enum by its numeric string, for example name_type 2
                // becomes the member whose value is 2, and that member's display name plus the
                // search suffix forms the title.
                NameKbnEnum.CustomerRelated e = (NameKbnEnum.CustomerRelated)Enum.Parse(typeof(NameKbnEnum.CustomerRelated), Convert.ToString(Condition.name_type));
                FormTitle = new EnumDisplayNameConverter(typeof(NameKbnEnum.CustomerRelated)).ConvertToString(e) + "検索";
            }
            // 上記以外の場合
            else
            {
                var viewProperties = PeldeRelWindow.CurrentProperties;
                if (viewProperties.Contains("LoginInfo"))
                {
                    var ret = (m_login_users)viewProperties["LoginInfo"];
                    if (ret != null)
                    {
                        // For larger types the title comes from a system-setting property found by
                        // reflection, whose name ends in name_type minus 2; for example, name_type
                        // 3 reads client_aggregate_name1. With no system setting, only the suffix
                        // is shown; with no login info, the title stays null.
                        FormTitle = ((ret.m_system_setting != null ? (string)ret.m_system_setting.GetType().GetProperty("client_aggregate_name" + (Condition.name_type - 2)).GetValue(ret.m_system_setting, null) : "")) + "検索";
                    }
                }
            }
        }

        /// <summary>
        /// 顧客名称検索
        /// </summary>
        private void SearchClientNames()
        {
            //Validityerror
            if (!isValidityControl())
                return;
            // The result variables are assigned inside the task lambdas and read by the
            // continuations, which only run after those tasks finish.
            var services = new ClientNamesServices();
            ApiResultModel result = new ApiResultModel();
            ApiResultModel resultRetry = new ApiResultModel();


            IsBusy = true;
            // 検索件数取得
            var taskClientNames = Task.Run(async () => result = await services.GetClientNamesAllAsync(Condition.name_type));
            // The continuation runs whether the fetch succeeded or threw, so IsCompleted is true
            // for both outcomes and IsFaulted separates them.
            Task.WhenAll(taskClientNames).ContinueWith(resultTask =>
            {
                IsEnabled_Commit = false;
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(delegate ()
                        { PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0070); });
                        //ログ出力
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " 顧客関連名称マスタ検索処理失敗");
                    }
                    else
                    {
                        // A 5xx status shows the generic search-failed text followed by the
                        // server's message as is; a 4xx status falls back to E0070 when the server
                        // sent no message.
                        if (result.StatusCode >= 500)
                        {
                            List<string> errMsgList = new List<string>
                            {
                                ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "検索" }),
                                result.ErrorMessage
                            };
                            CurrentDispatcher.Invoke(delegate ()
                            {
                                PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else if (result.StatusCode >= 400)
                        {
                            List<string> errMsgList = new List<string>()
                            {
                                ShowMessage.GetErrorMessage(MessageError.E0033, new []{"検索"}),
                            };
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                            }
                            CurrentDispatcher.Invoke(delegate ()
                            {
                                PeldeRel.Helpers.ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            });
                        }
                        else
                        {

                            // The body is compared as the exact text "[]"; any other text,
                            // including an empty array with whitespace, goes on to the limit check
                            // and deserialization.
                            if (!"[]".Equals(result.ResponseBody))
                            {
                                //検索結果が、制限件数以上の場合
                                if (result.TotalCount > PeldeRel.Helpers.CommonUtility.GetSearchCountLimit())
                                {
                                    DialogResult ret = DialogResult.None;
                                    // Invoke blocks until the question box closes, so ret holds
                                    // the user's answer before it is tested.
                                    CurrentDispatcher.Invoke(delegate ()
                                    {
                                        ret = PeldeRel.Helpers.ShowMessage.ShowQuestionMessages(
                                            MessageQuestion.Q0018, new[] { PeldeRel.Helpers.CommonUtility.GetSearchCountLimit().ToString() });
                                    });
                                    if (ret == DialogResult.No)
                                    {
                                        // The rows returned under the limit are shown, and Total
                                        // is then overwritten with the limit itself; for example,
                                        // with a limit of 1000 and 5000 matches, the count shows
                                        // 1000.
                                        SetDspList(result);
                                        Total = PeldeRel.Helpers.CommonUtility.GetSearchCountLimit().ToString();
                                    }

                                    //「はい」の場合制限なしで、再度検索処理実装
                                    else
                                    {
                                        // The second fetch passes 0 as the extra argument, and its
                                        // result replaces the list only when the status is below
                                        // 400.
                                        var taskClientNamesRetry = Task.Run(async () =>
                                        {
                                            // IsBusy is set again so the screen stays busy until
                                            // this retry's own continuation clears it.
                                            IsBusy = true;

                                            resultRetry = await services.GetClientNamesAllAsync(Condition.name_type, 0);
                                        });
                                        Task.WhenAll(taskClientNamesRetry).ContinueWith(resultTask2 =>
                                        {
                                            if (resultTask2.IsCompleted)
                                            {
                                                if (resultTask2.IsFaulted)
                                                {
                                                    CurrentDispatcher.Invoke(delegate ()
                                                    { PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0070); });
                                                }
                                                else
                                                {
                                                    if (resultRetry.StatusCode >= 400)
                                                    {
                                                        CurrentDispatcher.Invoke(delegate ()
                                                        { PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0070); });
                                                    }
                                                    else
                                                    {
                                                        SetDspList(resultRetry);
                                                    }
                                                }
                                                // The busy flag is only cleared when the retry task
                                                // has completed; the outer IsBusy = false is
                                                // skipped on this path.
                                                IsBusy = false;
                                            }
                                        });
                                        // Returning here skips the IsBusy reset at the end of the
                                        // outer continuation, leaving the retry continuation to
                                        // clear it.
                                        return;
                                    }
                                }
                                else
                                {
                                    //UIに検索結果鍋追加
                                    SetDspList(result);
                                }
                            }
                            else
                            {
                                //UIに検索結果鍋追加
                                SetDspList(result);

                                // An empty body with a zero count is the only case that tells the
                                // user nothing was found; an empty body with a nonzero count just
                                // shows an empty list.
                                if (result.TotalCount == 0)
                                {
                                    CurrentDispatcher.Invoke(delegate ()
                                    {
                                        PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0008);
                                    });
                                }
                            }
                        }
                    }

                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Fills the list and the displayed count from one response; the empty-array body gets a
        /// new empty list instead of going through the JSON deserializer.
        /// </summary>
        private void SetDspList(ApiResultModel result)
        {
            if ("[]".Equals(result.ResponseBody))
            {
                DspList = new List<m_client_names>();
                Total = result.TotalCount.ToString();
            }
            else
            {
                DspList = JsonConvert.DeserializeObject<List<m_client_names>>(result.ResponseBody);
                Total = result.TotalCount.ToString();
            }
        }

        /// <summary>
        /// Only the Yes result is checked; every other result closes the dialog without setting
        /// ReturnModel.
        /// </summary>
        public override void DialogClose(SystemSettingEnum.ReturnType param)
        {
            if (param == SystemSettingEnum.ReturnType.Yes)
            {
                // A zero count blocks confirmation even if a row object is still selected, because
                // Total is compared as the string "0".
                if (_selectedData == null || Total == "0")
                {
                    PeldeRel.Helpers.ShowMessage.ShowErrorMessages(
                        MessageError.E0008, new[] {"対象"});
                    return;
                }

                // A selection with a null id, such as the initial empty instance, is rejected with
                // a different message than an empty result.
                if (_selectedData.id == null)
                {
                    PeldeRel.Helpers.ShowMessage.ShowErrorMessages(MessageError.E0013);
                    return;
                }

                // The selected instance itself is handed back, so the caller receives the same
                // object the list displayed.
                ReturnModel.DataClass = _selectedData;
            }

            base.DialogClose(param);
        }

        public List<m_client_names> DspList
        {
            get
            {
                return this._dspList;
            }
            set
            {
                // Equality is by reference, so assigning the same list again raises no
                // notification, while a new list with equal contents does.
                if (this._dspList == value)
                {
                    return;
                }
                this._dspList = value;
                this.RaisePropertyChanged("DspList");
            }
        }

        public m_client_names SelectedData
        {
            get
            {
                return this._selectedData;
            }
            set
            {
                // A non-null selection is also marked checked and turns on the commit button;
                // clearing the selection leaves the button in its current state.
                if (this._selectedData != value)
                {
                    this._selectedData = value;

                    if (SelectedData != null)
                    {
                        SelectedData.IsChecked = true;
                        this.IsEnabled_Commit = true;
                    }

                    this.RaisePropertyChanged("SelectedData");
                }
            }
        }
        /// <summary>
        /// Replacing the condition later only raises a notification; the title and list are not
        /// rebuilt, since both are built only in the constructor.
        /// </summary>
        public m_client_names Condition
        {
            get
            {
                return this._condition;
            }
            set
            {
                if (this._condition == value)
                {
                    return;
                }
                this._condition = value;
                this.RaisePropertyChanged("Condition");
            }
        }

        /// <summary>
        /// Notifies only on an actual change. It is also set from the search continuation, which
        /// runs off the UI thread.
        /// </summary>
        public bool IsEnabled_Commit
        {
            get
            {
                return this._isEnabled_Commit;
            }
            set
            {
                if (this._isEnabled_Commit != value)
                {
                    this._isEnabled_Commit = value;
                    this.RaisePropertyChanged("IsEnabled_Commit");
                }
            }
        }

        /// <summary>
        /// Setting the same string again raises no notification; GetFormTitle's direct clear of the
        /// field also stays silent.
        /// </summary>
        public string FormTitle
        {
            get
            {
                return this._formTitle;
            }
            set
            {
                if (this._formTitle != value)
                {
                    this._formTitle = value;
                    this.RaisePropertyChanged("FormTitle");
                }
            }
        }
    }
}
