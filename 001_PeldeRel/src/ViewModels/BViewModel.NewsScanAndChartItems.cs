/*
 * Opens a chain of modal dialogs from the main screen (project search, then cost-order selection,
 * then a purchase tab), chooses between the scan screen and capacity warnings, and loads the news
 * list from an API. Contract limits are read from the shared "LoginInfo" entry in
 * PeldeRelWindow.CurrentProperties. Dialogs are raised through the Livet Messenger, and their
 * results are read from ReturnModel after Raise returns. The news call runs on a worker task, and
 * only its continuation updates DspList or shows an error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet.Commands;
using Livet.Messaging;
using Newtonsoft.Json;
using WinForms = System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    public partial class BViewModel : ViewModelBase
    {

        /// <summary>
        /// 案件検索
        /// </summary>
        public void ProjectSearch()
        {
            // The operation is logged before the search dialog opens, so it is recorded even when
            // the user cancels.
            AddOperationLog("B", "Search", FormTitle + "案件検索");
            // The dialog starts from an empty project condition; the two integer arguments are
            // passed to Z_3_1ViewModel as they are.
            using (var vm = new Z_3_1ViewModel(new t_project_basesCondition(), 0, 1)
            )
            {
                Messenger.Raise(new TransitionMessage(vm, "ProjectSearchCommand"));
                // Only return code 0 continues; code 9 and any other code leave without further
                // action.
                switch (vm.ReturnModel.ReturnCode)
                {
                    case 9:
                        break;
                    case 0:
                        // A code 0 with a null DataClass also ends here, because the cost-order
                        // dialog needs a project.
                        var res = (t_project_bases)vm.ReturnModel.DataClass;
                        if (res != null)
                        {
                            // The selected project is wrapped in a one-element list to match what
                            // the F_1_2ViewModel constructor takes.
                            using (var s6 = new F_1_2ViewModel(new List<t_project_bases> { res }))
                            {
                                Messenger.Raise(new TransitionMessage(s6, "CostOrderOpenCommand"));
                                switch (s6.ReturnModel.ReturnCode)
                                {
                                    case 9:
                                        break;
                                    case 0:
                                        // The returned cost-detail list is read here, but the
                                        // purchase tab below is opened from the project fields
                                        // alone.
                                        var dtl = (List<ProjectSlipCostDetailsOrder>)s6.ReturnModel.DataClass;
                                        
                                        // windowName is written onto the shared openParam field,
                                        // so later readers of openParam see "F_3".
                                        openParam.windowName = "F_3";
                                        // The project id, code and name are copied into locals and
                                        // then into the purchase search condition, which filters
                                        // the new tab to this project.
                                        int? project_id = res.id;
                                        string project_code = res.project_code;
                                        string project_name = res.project_name;

                                        try
                                        {
                                            // Both types are resolved by name from windowName, so
                                            // the ViewModel and Window classes must keep the
                                            // "PeldeRel.ViewModels.<name>ViewModel" and
                                            // "PeldeRel.Views.<name>Window" naming; a mismatch
                                            // yields null and the CreateInstance calls throw into
                                            // the catch below.
                                            Type viewModel = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
                                            Type window = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
                                            t_purchase_basesCondition condition = new t_purchase_basesCondition();

                                            condition.t_project_base_id = project_id;
                                            condition.project_code = project_code;
                                            condition.project_name = project_name;
                                            condition.order_status = true;
                                            // Activator passes these values positionally, so the
                                            // target ViewModel needs a constructor taking an int,
                                            // a t_purchase_basesCondition and a string in this
                                            // order; otherwise CreateInstance throws and the catch
                                            // logs it.
                                            object[] objParam = new object[] { 1, condition, "B" };

                                            // The hard cast ties this block to F_3Window;
                                            // resolving any other window name would throw
                                            // InvalidCastException, which the catch handles.
                                            Views.F_3Window viewWindow = (Views.F_3Window)Activator.CreateInstance(window);

                                            object viewModelInstance = Activator.CreateInstance(viewModel, BindingFlags.CreateInstance, null, objParam, null);

                                            viewWindow.DataContext = viewModelInstance;

                                            // The window's DataContext is set before the tab
                                            // opens, so its bindings resolve against the new
                                            // ViewModel from the start.
                                            OpenTabWithParam(openParam.windowName, viewWindow, true);
                                        }
                                        catch (Exception ex)
                                        {
                                            // Any failure only logs the stack trace and message;
                                            // the user gets no dialog and no tab opens.
                                            Logger.Error(ex.StackTrace + ":" + ex.Message);
                                        }
                                        break;
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// ニュース一覧のリンク
        /// </summary>
        public string NewsLinkAll
        {
            get
            {
                // TryFindResource gives null when the key is missing, so the property then returns
                // null; a non-string resource would make the cast throw.
                return (string)System.Windows.Application.Current.TryFindResource("NewsHttpAll");
            }
        }
        /// <summary>
        /// ニュースデータ格納
        /// </summary>
        public List<t_news> DspList
        {
            get { return _dspList; }
            set
            {
                // This compares list references, so assigning a new list with the same contents
                // still raises PropertyChanged.
                if (_dspList == value)
                    return;
                _dspList = value;
                RaisePropertyChanged();
            }
        }
        #region ScanCommand 疑似スキャナを開く

        public ViewModelCommand ScanCommand
        {
            get
            {
                // The command is created on the first get and cached in _scanCommand, so later
                // bindings share one instance.
                return _scanCommand ?? (_scanCommand = new ViewModelCommand(() =>
                {
                    AddOperationLog("B", "Scan", FormTitle + "スキャナ保存");

                    OpenRefScanWindow();
                }));
            }
        }
        private void OpenRefScanWindow()
        {

            var postalCodeCondition = new PostalCodeCondition();


            var logInUser = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // With no login info or no contract, the null-conditional chain gives null, every
            // comparison is false, and the else branch opens the scanner screen.
            if (logInUser?.m_contract?.additional_capacity < 0)
            {
                using (var vm = new Z_10ViewModel(0))
                {
                    //モーダル表示のメッセージ
                    Messenger.Raise(new TransitionMessage(vm, "ScanSureCommand"));
                }
            }
            else if (logInUser?.m_contract?.capacity_limit == 9)
            {
                using (var vm = new Z_10ViewModel(1))
                {
                    //モーダル表示のメッセージ
                    Messenger.Raise(new TransitionMessage(vm, "ScanSureCommand"));
                }
                return;
            }
            else
            {
                // The scanner screen opens only when additional_capacity is not negative and
                // capacity_limit is not 9; a negative additional_capacity is checked first and
                // wins.
                using (var vm = new M_5ViewModel(new t_electric_storages()))
                {
                    // 疑似スキャナ画面を開く
                    Messenger.Raise(new TransitionMessage(vm, "ScanCommand"));
                }
            }
           
        }
        #endregion

        #region IsVisible_M_5 変更通知プロパティ

        /// <summary>
        /// This and the two properties below use the same pattern: setting an equal value does
        /// nothing, and any change raises PropertyChanged.
        /// </summary>
        public bool IsVisible_M_5
        {
            get
            { return _isVisible_M_5; }
            set
            {
                if (_isVisible_M_5 == value)
                    return;
                _isVisible_M_5 = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region IsVisible_M_1 変更通知プロパティ

        public bool IsVisible_M_1
        {
            get
            { return _isVisible_M_1; }
            set
            {
                if (_isVisible_M_1 == value)
                    return;
                _isVisible_M_1 = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region IsVisible_M_4 変更通知プロパティ

        public bool IsVisible_M_4
        {
            get
            { return _isVisible_M_4; }
            set
            {
                if (_isVisible_M_4 == value)
                    return;
                _isVisible_M_4 = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// 使用容量のチェック実行
        /// </summary>
        private void CheckCapacity()
        {
            var logInUser = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // A capacity_limit of 8 shows warning 2 and 9 shows warning 3; any other value, or
            // missing login data, shows nothing. The method returns nothing, so callers cannot
            // tell whether a warning appeared.
            if (logInUser?.m_contract?.capacity_limit == 8)
            {
                using (var vm = new Z_10ViewModel(2))
                {
                    //モーダル表示のメッセージ。使用容量を超えている場合の表示
                    Messenger.Raise(new TransitionMessage(vm, "ScanSureCommand"));
                }
            }
            else if (logInUser?.m_contract?.capacity_limit == 9)
            {
                using (var vm = new Z_10ViewModel(3))
                {
                    //モーダル表示のメッセージ。使用容量を超えている場合の表示
                    Messenger.Raise(new TransitionMessage(vm, "ScanSureCommand"));
                }
            }
        }
       

        /// <summary>
        /// ダウンロード容量のチェック実行
        /// </summary>
        private bool CheckDownload()
        {
            var logInUser = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // A download_limit of 8 or 9 shows warning 4 or 5 and returns false; every other case,
            // missing login data included, returns true.
            if (logInUser?.m_contract?.download_limit == 8)
            {
                using (var vm = new Z_10ViewModel(4))
                {
                    //モーダル表示のメッセージ。ダウンロード容量を超えている場合の表示
                    Messenger.Raise(new TransitionMessage(vm, "ScanSureCommand"));
                    // Returning inside the using block still disposes the dialog ViewModel before
                    // control leaves.
                    return false;
                }
            }
            else if (logInUser?.m_contract?.download_limit == 9)
            {
                using (var vm = new Z_10ViewModel(5))
                {
                    //モーダル表示のメッセージ。ダウンロード容量を超えている場合の表示
                    Messenger.Raise(new TransitionMessage(vm, "ScanSureCommand"));
                    return false;
                }
            }

            return true;

        }

        /// <summary>
        /// Excelの確認
        /// </summary>
        private bool CheckExcelInstanceMessage()
        {
            try
            {
                // Excel is looked up by ProgID; if it is not registered, GetTypeFromProgID gives
                // null and CreateInstance throws, which the catch below handles.
                object excel = Activator.CreateInstance(Type.GetTypeFromProgID("Excel.Application"));
            }
            catch (Exception ex)
            {
                // The saved flag makes the warning appear only once per user; later failures
                // return false without logging or a message.
                if (!SettingManager.Config.UserInfo.check_excel_instance_message)
                {
                    Logger.Error(ex.StackTrace + ":" + ex.Message);
                    ShowMessage.ShowInfoMessages(MessageInformation.I9999, new string[] { "MicrosoftExcel®が検出できませんでした。\r\nデザインテンプレートを利用した印刷が行えない可能性があります。\r\n※最新のExcelをご利用ではない場合、Excelを正しく検出できない場合があります。" }, WinForms.MessageBoxDefaultButton.Button1);
                    // The flag is set and then saved straight away, so the one-time warning holds
                    // across restarts.
                    SettingManager.Config.UserInfo.check_excel_instance_message = true;
                    SettingManager.Save();
                }
                // False is returned whether or not the message was shown, so callers always learn
                // that Excel was not found.
                return false;

            }
            return true;
        }

        /// <summary>
        /// ニュース検索
        /// </summary>
        private void NewsSearch()
        {
            var newsServices = new NewsServices();
            // result is captured by the lambda below and replaced inside the task; the
            // continuation reads it only after the task finishes, so it sees the API response.
            var result = new ApiResultModel();

            //非ブロッキングメソッド
            var task2 = Task.Run(async () =>
            {
                // ニュースを取得するためにAPIを利用
                result = await newsServices.GetNewsAsync();
            });
            // WhenAll over a single task finishes when task2 finishes, with or without a fault; UI
            // work inside goes through CurrentDispatcher because the continuation may run off the
            // UI thread.
            Task.WhenAll(task2).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            // なんらか原因で取得に失敗
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                        });
                    }
                    else
                    {
                        // The 500 check must come before the 400 check, since 503 would also pass
                        // the second test. For example, 503 takes this branch, 404 the next one,
                        // and 200 falls through to deserialization.
                        if (result.StatusCode >= (int)HttpStatusCode.InternalServerError)
                        {
                            //InternalServerError(500)以上のエラー
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            // 結果取得に失敗
                            List<string> errors = new List<string>();
                            errors.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                            errors.Add(result.ErrorMessage);
                        }
                        else if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                        {
                            //BadRequest(400)以上のエラー
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                            // 結果取得に失敗
                            List<string> errors = new List<string>();
                            errors.Add(ShowMessage.GetErrorMessage(MessageError.E0033, result.StatusCode.ToString()));
                            // An empty ErrorMessage from the API is replaced by the generic E0070
                            // text, so the list always ends up with two entries.
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errors.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errors.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            }
                        }
                        else
                        {
                            // DspList is set only for status codes below 400; with a null body,
                            // DeserializeObject gives null and the list is cleared.
                            DspList = JsonConvert.DeserializeObject<List<t_news>>(result.ResponseBody);
                        }
                    }
                }

                // This removal runs after every outcome, faulted tasks included, because it sits
                // outside all the branches.
                LostFocusSearchingList.Remove(EnumDisplayName.GetName(CodeNameBoxEnum.Type.SupplierOnly));
            });
        }


        #region インナークラス

        /// <summary>
        /// A plain pair of double values with no validation or behaviour of its own.
        /// </summary>
        public class CategoryDataPoint
        {
            public double Value1 { get; set; }
            public double Value2 { get; set; }
        }

        public class ChartGridData
        {
            /// <summary>
            /// The list is created with the object and Cols has no setter, so callers fill this
            /// same list and cannot replace it.
            /// </summary>
            private List<String> _Cols = new List<String>();
            public List<String> Cols
            {
                get { return this._Cols; }
            }
        }
        #endregion
    }
}
