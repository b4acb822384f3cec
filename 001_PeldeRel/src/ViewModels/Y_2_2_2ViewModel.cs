using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Livet.Commands;
using Newtonsoft.Json;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_2_2_2 初回残高売掛額のビューモデル
    /// </summary>
    public class Y_2_2_2ViewModel : ViewModelBase
    {
        #region 変数宣言
        private const string myWindowName = "Y_2_2_2";
        #endregion

        #region プロパティ
        private t_accounts_receivable_summaries _condition = new t_accounts_receivable_summaries();
        /// <summary>
        /// 検索条件を取得・設定します。
        /// </summary>
        public t_accounts_receivable_summaries Condition
        {
            get { return _condition; }
            set { _condition = value; RaisePropertyChanged(nameof(Condition)); }
        }

        private List<t_accounts_receivable_summaries> _summariesList = new List<t_accounts_receivable_summaries>();
        /// <summary>
        /// 残高設定一覧情報
        /// </summary>
        public List<t_accounts_receivable_summaries> summariesList
        {
            get { return _summariesList; }
            set { _summariesList = value; RaisePropertyChanged(nameof(summariesList)); }
        }

        private t_accounts_receivable_summaries _selectedSummaries;
        /// <summary>
        /// 選択行
        /// </summary>
        public t_accounts_receivable_summaries SelectedSummaries
        {
            get { return _selectedSummaries; }
            set { _selectedSummaries = value; RaisePropertyChanged(nameof(SelectedSummaries)); }
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_2_2_2ViewModel()
        {
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        }

        #region コマンド
        private ViewModelCommand _loadedCommand;
        /// <summary>
        /// 画面ロード時の処理を行います。
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get { return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() => { if (!IsBusy) Search(); })); }
        }

        private ViewModelCommand _searchCommand;
        /// <summary>
        /// 検索処理を行います。
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get { return _searchCommand ?? (_searchCommand = new ViewModelCommand(() => { if (!IsBusy) Search(); })); }
        }

        private ViewModelCommand _saveCommand;
        /// <summary>
        /// 登録処理
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get { return _saveCommand ?? (_saveCommand = new ViewModelCommand(() => { if (!IsBusy) Save(); }, () => IsCanControlCheck())); }
        }

        private ViewModelCommand _deleteCommand;
        /// <summary>
        /// 削除処理を行います。
        /// </summary>
        public ViewModelCommand DeleteCommand
        {
            get { return _deleteCommand ?? (_deleteCommand = new ViewModelCommand(() => { if (!IsBusy) Delete(); }, () => IsCanControlCheck())); }
        }

        private ViewModelCommand _closeCommand;
        /// <summary>
        /// 閉じる処理
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new ViewModelCommand(() => CloseClick(myWindowName))); }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 初回残高の検索処理
        /// </summary>
        private void Search()
        {
            var services = new AccountsReceivableSummaryServices();
            ApiResultModel result = null;
            Task.Run(async () =>
            {
                IsBusy = true;
                result = await services.GetSummariesAsync(Condition, 0);
            }).ContinueWith(t =>
            {
                IsBusy = false;
                CurrentDispatcher.Invoke(() =>
                {
                    if (ShowResultError(t.IsFaulted, result, "検索"))
                        return;
                    summariesList = JsonConvert.DeserializeObject<List<t_accounts_receivable_summaries>>(result.ResponseBody) ?? new List<t_accounts_receivable_summaries>();
                    Total = summariesList.Count.ToString();
                });
            });
        }

        /// <summary>
        /// 初回残高の登録処理
        /// </summary>
        private void Save()
        {
            var services = new AccountsReceivableSummaryServices();
            var paramList = summariesList.Where(x => x.m_supplier_id != null).ToList();
            ApiResultModel result = null;
            Task.Run(async () =>
            {
                IsBusy = true;
                result = await services.PostSummaries(paramList);
            }).ContinueWith(t =>
            {
                IsBusy = false;
                CurrentDispatcher.Invoke(() =>
                {
                    if (ShowResultError(t.IsFaulted, result, "登録"))
                        return;
                    Search();
                });
            });
        }

        /// <summary>
        /// 選択行の初回残高の削除処理
        /// </summary>
        private void Delete()
        {
            if (SelectedSummaries == null || SelectedSummaries.id == null)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "削除対象" });
                return;
            }
            var services = new AccountsReceivableSummaryServices();
            var idList = new List<int> { SelectedSummaries.id.Value };
            ApiResultModel result = null;
            Task.Run(async () =>
            {
                IsBusy = true;
                result = await services.DeleteSummariesAsync(idList);
            }).ContinueWith(t =>
            {
                IsBusy = false;
                CurrentDispatcher.Invoke(() =>
                {
                    if (ShowResultError(t.IsFaulted, result, "削除"))
                        return;
                    Search();
                });
            });
        }

        /// <summary>
        /// 通信結果のエラー表示（エラーがあればtrue）
        /// </summary>
        private bool ShowResultError(bool isFaulted, ApiResultModel result, string processName)
        {
            if (isFaulted || result == null)
            {
                // 画面全体に対するエラーメッセージ
                ShowMessage.ShowErrorMessages(MessageError.E0070);
                return true;
            }
            if (result.StatusCode >= 400)
            {
                ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { processName }), result.ErrorMessage },
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return true;
            }
            return false;
        }
        #endregion
    }
}
