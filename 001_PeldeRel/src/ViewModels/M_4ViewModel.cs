/*
 * Backs a screen that lists stored electronic documents whose output method is email. Initialize
 * seeds the search condition with that method name. SearchCommand sends the condition to
 * ElectricStorageService on a pool task, and the continuation returns to the captured UI
 * dispatcher to clear IsBusy and either fill DspList or show an error.
 */
namespace PeldeRel.ViewModels
{
    using PeldeRel.Enums;
    using PeldeRel.Helpers;
    using PeldeRel.Infrastructures;
    using PeldeRel.Models;
    using PeldeRel.Service;
    using Livet.Commands;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Threading.Tasks;

    /// <summary>
    /// メール送信管理
    /// 出力方法がメールの電子保存情報を送信履歴として一覧表示する
    /// </summary>
    public class M_4ViewModel : ViewModelBase
    {
        #region プロパティ

        /// <summary>
        /// 検索条件
        /// </summary>
        public t_electric_storagesCondition Condition
        {
            get { return _condition; }
            set
            {
                // Assigning the same condition object again returns without raising a change
                // notification.
                if (_condition == value)
                    return;
                _condition = value;
                RaisePropertyChanged();
            }
        }
        private t_electric_storagesCondition _condition;

        /// <summary>
        /// 表示リスト
        /// </summary>
        public List<t_electric_storages> DspList
        {
            get { return _dspList; }
            set
            {
                // This setter always notifies, so every search result refreshes the bound list,
                // even an empty one.
                _dspList = value;
                RaisePropertyChanged();
            }
        }
        private List<t_electric_storages> _dspList = new List<t_electric_storages>();

        #endregion

        public M_4ViewModel()
        {
            // Captured on the constructing UI thread; the search continuation runs on a pool
            // thread and uses this dispatcher for UI work.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        public override void Initialize()
        {
            // 出力方法：メール（M_1の出力方法の表示名と同じ）
            Condition = new t_electric_storagesCondition() { output_method_name = "メール" };
            IsBusy = false;
        }

        #region[Command]

        /// <summary>
        /// 検索コマンド
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                return _searchCommand ?? (_searchCommand = new ViewModelCommand(() =>
                {
                    // Logging comes before the busy check, so clicks during a running search are
                    // logged but ignored.
                    AddOperationLog("M_4", "Search", "メール送信管理検索");
                    if (IsBusy == true) return;
                    SearchList();
                }));
            }
        }
        private ViewModelCommand _searchCommand;

        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new ViewModelCommand(() => CloseClick())); }
        }
        private ViewModelCommand _closeCommand;

        #endregion

        /// <summary>
        /// 検索
        /// </summary>
        protected override void SearchList()
        {
            var os = new ElectricStorageService();
            var result = new ApiResultModel();
            IsBusy = true;
            Task.Run(async () =>
            {
                // Passes null as the first argument and the current Condition, including the
                // output method name set in Initialize.
                result = await os.GetElectricStorageListAsync(null, Condition);
            }).ContinueWith(t =>
            {
                // Property changes and message boxes must run on the UI thread, so the
                // continuation invokes back here.
                CurrentDispatcher.Invoke(() =>
                {
                    IsBusy = false;
                    // A faulted task is caught before the status code is read; any status of 400
                    // or above is also treated as a failure.
                    if (t.IsFaulted || result.StatusCode >= 400)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                        Logger.Error(MethodBase.GetCurrentMethod().Name + "メール送信履歴検索処理失敗");
                        return;
                    }
                    // A null deserialization result becomes an empty list, so the Count check
                    // below is always valid.
                    DspList = JsonConvert.DeserializeObject<List<t_electric_storages>>(result.ResponseBody) ?? new List<t_electric_storages>();
                    // An empty result still replaces DspList, clearing the grid, and then shows
                    // the E0008 message.
                    if (DspList.Count == 0)
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0008);
                    }
                });
            });
        }
    }
}
