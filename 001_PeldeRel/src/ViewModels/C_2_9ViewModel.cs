/*
 * Loads the order history for the current project base from a service and shows it as a list bound
 * to a grid, then opens a purchase editing tab for the chosen row. The request runs on a worker
 * task, and its continuation either logs an error status or passes the response to the UI
 * dispatcher, which turns it into DspList. Selection goes from the grid record through CurrentRow,
 * which maps the record's data item index into DspList to set SelectedRow, and SelectedRow enables
 * the purchase command. Opening builds the view and view model by reflection from a window name
 * and passes them the mode, the id and this window's name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using Livet.Commands;
using Infragistics.Windows.DataPresenter.Events;
using NLog;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Enums;
using System.Reflection;
using Infragistics.Windows.DataPresenter;
using PeldeRel.Helpers;
using System.Windows.Forms;
using PeldeRel.Infrastructures;
using PeldeRel.Views;

namespace PeldeRel.ViewModels
{
    public class C_2_9ViewModel : C_2ViewModel
    {
        //親Window
        private const string myWindowName = @"C_2_9";

        //関連Window
        private const string basesWindowName = "F_1";
        /// <summary>
        /// Tab name used when an existing record is opened, while the base name "F_1" is still used
        /// to resolve the types.
        /// </summary>
        private const string referenceWindowName = "F_1_";
        /// <summary>
        /// If a tab under this name is already open for the same id, no purchase tab is opened and
        /// an info message is shown.
        /// </summary>
        private const string detailWindowName = "F_2";

        //コンストラクタ
        public C_2_9ViewModel()
        {
            //UIのDispatcher取得
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;

            //自タブの名称
            this.NameOfSelf = @"発注履歴";
            // Appends whatever the base class put in NameOfSaveToSelf to the tab name, so
            // NameOfSelf must be set first.
            this.NameOfSaveToSelf = this.NameOfSelf + this.NameOfSaveToSelf;

            //伝票最下行高さ
            this.SlipHeight = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 268 : 428;

            //伝票合計幅
            this.TotalWidth = LoginInfo.m_option_setting.m_slip_item_patterns_id > 4 ? 1060 : 890;

            //検索結果
            SearchList();
        }

        /// <summary>
        /// Only an exception thrown while starting the load is caught here; failures inside the
        /// task are handled by the continuation in SearchList.
        /// </summary>
        public override void Initialize()
        {
            try
            {
                //検索結果
                SearchList();
            }
            catch (Exception ex)
            {
                Logger.Error($"{ex.StackTrace}:{ex.Message}");
            }
        }

        /// <summary>
        /// 検索一覧処理
        /// </summary>
        protected override void SearchList()
        {
            var services = new ProjectDetailServices();
            // The lambda captures this variable and overwrites it when the awaited call returns,
            // and the continuation reads it only after the task ends.
            ApiResultModel result = new ApiResultModel();
            // The request runs on a thread-pool task, so the constructor and Initialize return
            // without waiting, and IsBusy is set from that thread.
            var t = Task.Run(async () =>
            {
                this.IsBusy = true;
                result = await services.GetSlipOrderHistoryAsync(C_2_9ViewModel.ProjectBaseId);
            });
            // The continuation runs after the task finishes, whether it succeeded or threw.
            Task.WhenAll(t).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    //処理中エラー有
                    if (resultTask.IsFaulted)
                    {
                        // A fault logs only a method name, without the exception, and DspList is
                        // left as it was.
                        Logger.Error(MethodBase.GetCurrentMethod().Name);
                    }
                    //処理エラー（サーバ）：StatusCode≧500
                    else if (result.StatusCode >= 500)
                    {
                        // Statuses of 500 and above are logged with the error message, and the
                        // list is not updated.
                        Logger.Error($"{MethodBase.GetCurrentMethod().Name} [result.StatusCode[{result.StatusCode}] [result.ErrorMessage[{result.ErrorMessage}]");
                    }
                    //処理エラー（クライアント）：400≦StatusCode＜500
                    else if (result.StatusCode >= 400)
                    {
                        // A status from 400 to 499, such as 404, ends up here, and anything below
                        // 400 goes on to the else branch.
                        Logger.Error($"{MethodBase.GetCurrentMethod().Name} [result.StatusCode[{result.StatusCode}] [result.ErrorMessage[{result.ErrorMessage}]");
                    }
                    else
                    {
                        // Invoke blocks this thread until SetDspList has run on the UI thread, so
                        // DspList is replaced before IsBusy is cleared.
                        CurrentDispatcher.Invoke(() =>
                        {
                            //DataGridに描画データセット
                            SetDspList(result);
                        });
                    }
                    // IsBusy is cleared on every branch, error branches included.
                    this.IsBusy = false;
                }
            });
        }

        private void SetDspList(ApiResultModel result)
        {
            // Only the exact body "[]" counts as empty: it resets the list and takes Totalw from
            // TotalCount, while any other body is deserialized and leaves Totalw unchanged.
            if ("[]".Equals(result.ResponseBody))
            {

                this.DspList = new List<t_project_slip_order_histories>();
                this.Totalw = result.TotalCount;
            }
            else
            {
                //応答データ（JSON⇒C#オブジェクト）
                this.DspList = JsonConvert.DeserializeObject<List<t_project_slip_order_histories>>(result.ResponseBody);
            }
        }

        /// <summary>
        /// DspList
        /// </summary>
        private List<t_project_slip_order_histories> _dspList = new List<t_project_slip_order_histories>();

        /// <summary>
        /// The setter compares by reference, so assigning a new list always raises the
        /// notification.
        /// </summary>
        public List<t_project_slip_order_histories> DspList
        {
            get
            { return _dspList; }
            set
            {
                if (_dspList == value)
                    return;
                _dspList = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// CurrentRow
        /// </summary>
        public object _currentRow;

        /// <summary>
        /// The grid writes a DataRecord here, and its DataItemIndex is used as an index into
        /// DspList (index 2 selects DspList[2]), so the grid's rows must be DspList in the same
        /// order. A null value is ignored and keeps the previous selection.
        /// </summary>
        public object CurrentRow
        {
            get
            {
                return _currentRow;
            }
            set
            {
                if (value != null)
                {
                    this._currentRow = value;
                    var index = ((Infragistics.Windows.DataPresenter.DataRecord)_currentRow).DataItemIndex;
                    SelectedRow = DspList[index];
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// SelectedRow
        /// </summary>
        public t_project_slip_order_histories _selectedRow;

        /// <summary>
        /// A non-null value here is what enables OpenTabPurchaseCommand through
        /// IsCanExecuteOpenPurchaseCheck.
        /// </summary>
        public t_project_slip_order_histories SelectedRow
        {
            get
            {
                return _selectedRow;
            }
            set
            {
                if (_selectedRow == value)
                    return;
                _selectedRow = value;
                RaisePropertyChanged();
            }
        }

        #region "指示書購買ありから"

        protected ListenerCommand<SystemSettingEnum.ReturnType> _OpenTabPurchaseCommand;

        /// <summary>
        /// The command is created on first access and reused after that.
        /// </summary>
        public ListenerCommand<SystemSettingEnum.ReturnType> OpenTabPurchaseCommand
        {
            get
            {
                if (_OpenTabPurchaseCommand == null)
                {
                    _OpenTabPurchaseCommand = new ListenerCommand<SystemSettingEnum.ReturnType>(OpenNewPurchase, IsCanExecuteOpenPurchaseCheck);
                }
                return _OpenTabPurchaseCommand;
            }
        }

        protected bool IsCanExecuteOpenPurchaseCheck()
        {
            if (_selectedRow == null)
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 購買情報編集画面へ移動（登録または更新）
        /// </summary>
        /// <param name="returnType"></param>
        public void OpenNewPurchase(SystemSettingEnum.ReturnType returnType)
        {
            // Overwrites the row's id with its purchase base id, so the duplicate checks and the
            // opened tab use the purchase record's id; the change also affects the row object held
            // in DspList.
            _selectedRow.id = _selectedRow.t_purchase_base_id;
            openParam = new OpenWindowParameter
            {
                //一覧画面名を入力しOpenWindowParameterに入力
                windowName = basesWindowName,
            };

            //Window名が未設定の場合
            if (String.IsNullOrEmpty(openParam.windowName))
            {
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }

            //選択行があるかと処理モードが新規ではないとき
            if (_selectedRow != null && returnType != SystemSettingEnum.ReturnType.AddNew)
            {
                //購買情報編集画面の重複排除チェック
                if (checkSameTabExist(basesWindowName, _selectedRow?.id))
                {
                    // When checkSameTabExist returns true for the edit window and this id, nothing
                    // is opened and no message is shown.
                    return;
                }

                //購買情報閲覧画面の重複排除チェック
                if (checkSameTabExist(detailWindowName, _selectedRow?.id))
                {
                    // When the id is already open in the detail window, the user sees message
                    // I0021 with the argument "購買", and no tab is opened.
                    ShowMessage.ShowInfoMessages(MessageInformation.I0021, new string[] { "購買" });
                    return;
                }
            }

            //ParamをWindowModelに受け渡す処理
            Type viewModelType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");
            // With "F_1" these names become PeldeRel.ViewModels.F_1ViewModel and
            // PeldeRel.Views.F_1Window.
            Type viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

            // The values are the mode (0 for AddNew, else 1), the id or null, the caller's window
            // name and a null. They must match a view model constructor in count and order: an
            // update for id 15 gives {1, 15, "C_2_9", null}.
            object[] paramArray = { returnType == SystemSettingEnum.ReturnType.AddNew ? 0 : 1, returnType != SystemSettingEnum.ReturnType.AddNew ? this.SelectedRow?.id : null, myWindowName, null };

            // The cast requires the resolved view type to be F_1Window.
            var windowView = (F_1Window)Activator.CreateInstance(viewType);
            var windowViewModel = Activator.CreateInstance(
                viewModelType,
                BindingFlags.CreateInstance,
                null,
                paramArray,
                null);
            windowView.DataContext = windowViewModel;

            // A null id (AddNew, or a row whose id is null) opens the tab under "F_1", and any
            // other id opens it under "F_1_" with that id.
            if (paramArray[1] == null) //処理モードが新規の場合
            {
                OpenTabWithParam(openParam.windowName, windowView, false, null, "");
            }
            else //データ存在場合
            {
                OpenTabWithParam(referenceWindowName, windowView, false, _selectedRow.id, "");
            }
        }
    }
}
