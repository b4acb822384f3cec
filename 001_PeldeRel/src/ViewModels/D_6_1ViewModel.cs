/*
 * Searches billing summaries by a condition, which a caller can pass in, and opens the selected
 * summary in the D_6_2 detail screen. SearchCommand logs the operation and, unless a search is
 * already running, fetches on a worker thread up to the configured search count limit. Each fetch
 * replaces DspList and moves the selection to the first row. Every change of SelectedData
 * re-evaluates OpenBaseCommand, which can run only while a row is selected. OpenNewParamTab builds
 * the detail window and its view model by name through reflection and passes the selected
 * summary's id.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet.Commands;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// D_6_1 請求一覧のViewModelクラス
    /// </summary>
    public class D_6_1ViewModel : ViewModelBase
    {
        /// <summary>
        /// 画面名
        /// </summary>
        private const string myWindowName = "D_6_1";

        /// <summary>
        /// 明細画面名
        /// </summary>
        private const string nextWindowName = "D_6_2";

        /// <summary>
        /// 検索パターンの種別
        /// </summary>
        protected override OtherMasterEnums.SearchType SearchType
        {
            get { return OtherMasterEnums.SearchType.BillingSummaries; }
        }

        #region field
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _searchCommand;
        private ViewModelCommand _openBaseCommand;
        private ViewModelCommand _closeCommand;
        /// <summary>
        /// Starts as an empty condition. The parameterized constructor replaces it with the
        /// caller's instance.
        /// </summary>
        private t_billing_summaries _condition = new t_billing_summaries();
        private List<t_billing_summaries> _dspList = new List<t_billing_summaries>();
        private t_billing_summaries _selectedData;
        #endregion

        #region constractor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public D_6_1ViewModel()
        {
            // The dispatcher is captured at construction, so later Invoke calls reach whichever
            // thread created this view model.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// コンストラクタ（検索条件を受け取る：D メニュー、ダッシュボードから）
        /// </summary>
        public D_6_1ViewModel(t_billing_summaries condition) : this()
        {
            // The caller's object is stored by reference, so edits on this screen change that same
            // instance.
            _condition = condition;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 検索条件
        /// </summary>
        public t_billing_summaries Condition
        {
            get { return _condition; }
            set
            {
                // The comparison is by reference: assigning the same instance raises no
                // notification.
                if (_condition == value)
                    return;
                _condition = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 請求一覧
        /// </summary>
        public List<t_billing_summaries> DspList
        {
            get { return _dspList; }
            set
            {
                // Only assigning a different list notifies the view; changing the current list in
                // place raises nothing.
                if (_dspList == value)
                    return;
                _dspList = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 選択行
        /// </summary>
        public t_billing_summaries SelectedData
        {
            get { return _selectedData; }
            set
            {
                if (_selectedData == value)
                    return;
                _selectedData = value;
                RaisePropertyChanged();
                // The null-conditional is needed because the command is created on first access;
                // before that, there is nothing to re-evaluate.
                _openBaseCommand?.RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region コマンド定義
        /// <summary>
        /// 画面ロードコマンド
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    // The load command has an empty action.
                    _loadedCommand = new ViewModelCommand(() => { });
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// 検索コマンド
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    _searchCommand = new ViewModelCommand(() =>
                    {
                        // Logging happens before the busy check, so a click during a running
                        // search is logged but starts nothing.
                        AddOperationLog(myWindowName, "Search", FormTitle + "検索");
                        if (!IsBusy)
                        {
                            // The limit is read again on every search.
                            SearchBillingSummariesList(CommonUtility.GetSearchCountLimit());
                        }
                    });
                }
                return _searchCommand;
            }
        }

        /// <summary>
        /// 明細表示コマンド
        /// </summary>
        public ViewModelCommand OpenBaseCommand
        {
            get
            {
                if (_openBaseCommand == null)
                {
                    _openBaseCommand = new ViewModelCommand(() =>
                    {
                        OpenNewParamTab(SystemSettingEnum.ReturnType.Change);
                    }, () => SelectedData != null);
                }
                return _openBaseCommand;
            }
        }

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(() => { CloseClick(); });
                }
                return _closeCommand;
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 選択行の請求明細（D_6_2）を開きます
        /// </summary>
        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            // openParam is inherited and is overwritten on each call.
            openParam = new OpenWindowParameter()
            {
                windowName = nextWindowName,
            };

            // When checkEditingTab reports the D_6_2 tab, nothing is opened.
            if (TabCloseHelper.checkEditingTab(openParam.windowName))
            {
                return;
            }

            // The types resolve from the namespace plus the window name plus a suffix. The window
            // is then cast to D_6_2Window, so nextWindowName has to name that screen.
            Type viewModelType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            Type windowType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
            // SelectedData must be non-null here. Through OpenBaseCommand, the canExecute check
            // guarantees that.
            var paramObj = new object[] { SelectedData.id };

            var window = (D_6_2Window)Activator.CreateInstance(windowType);
            // The view model constructor is chosen by the single argument, the selected summary's
            // id.
            object model = Activator.CreateInstance(viewModelType, System.Reflection.BindingFlags.CreateInstance, null, paramObj, null);
            window.DataContext = model;

            OpenTabWithParam(openParam.windowName, window, false);
        }

        /// <summary>
        /// 検索処理
        /// </summary>
        private void SearchBillingSummariesList(int limit)
        {
            var service = new BillingSummaryServices();
            IsBusy = true;
            _ = Task.Run(async () =>
            {
                try
                {
                    ApiResultModel result = await service.GetBillingSummariesAsync(_condition, limit);
                    if (result.StatusCode >= 400)
                    {
                        // Only the status code is logged on an API error.
                        Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new String[] { "検索" }));
                        // When the server sends no message, the E0070 text is shown in its place.
                        errMsgList.Add(string.IsNullOrEmpty(result.ErrorMessage) ? ShowMessage.GetErrorMessage(MessageError.E0070, null) : result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error
                                , System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (!"[]".Equals(result.ResponseBody))
                    {
                        // A non-empty result replaces the list and preselects its first row, which
                        // enables the detail command.
                        DspList = JsonConvert.DeserializeObject<List<t_billing_summaries>>(result.ResponseBody);
                        SelectedData = DspList.FirstOrDefault();
                    }
                    else
                    {
                        // A "[]" body clears the list and the selection, disabling the detail
                        // command, and shows the zero-result message E0008.
                        DspList = new List<t_billing_summaries>();
                        SelectedData = null;
                        CurrentDispatcher.Invoke(() =>
                        {
                            // 検索結果[0]件
                            ShowMessage.ShowErrorMessages(MessageError.E0008, null);
                        });
                    }
                }
                catch (Exception e)
                {
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                    });
                    Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + e.Message);
                }
                // Reached after every outcome, including the exception path.
                IsBusy = false;
            });
        }
        #endregion
    }
}
