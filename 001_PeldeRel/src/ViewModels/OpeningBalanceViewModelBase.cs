/*
 * Shared logic for the opening-balance screens: it loads rows for a condition, saves the edited
 * rows and deletes the selected row, with subclasses supplying only the row type, its two ID
 * accessors and the three service calls. Every server call goes through Run, which runs the call
 * on the thread pool, sets IsBusy while it is pending, and then on the dispatcher either shows an
 * error or runs a continuation. Save and delete continue with a fresh Search, so the grid shows
 * the stored state after each change.
 */
using System;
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

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 初回残高（Y_2_2_1 請求額・Y_2_2_2 売掛額・Y_2_2_3 支払額）のビューモデルの基底
    /// 画面ごとに異なるのは行の型と呼び出すサービスだけ
    /// </summary>
    public abstract class OpeningBalanceViewModelBase<TRow> : ViewModelBase where TRow : new()
    {
        #region 変数宣言
        /// <summary>
        /// Window name given to CloseClick; fixed at construction.
        /// </summary>
        private readonly string myWindowName;
        #endregion

        #region プロパティ
        /// <summary>
        /// Starts as a default TRow, so the condition bindings have an object from the start;
        /// GetSummariesAsync receives it as it stands.
        /// </summary>
        private TRow _condition = new TRow();
        /// <summary>
        /// 検索条件を取得・設定します。
        /// </summary>
        public TRow Condition
        {
            get { return _condition; }
            set { _condition = value; RaisePropertyChanged(nameof(Condition)); }
        }

        /// <summary>
        /// Search replaces the list as a whole rather than editing it, so the setter's change
        /// notification makes the grid rebind.
        /// </summary>
        private List<TRow> _summariesList = new List<TRow>();
        /// <summary>
        /// 残高設定一覧情報
        /// </summary>
        public List<TRow> summariesList
        {
            get { return _summariesList; }
            set { _summariesList = value; RaisePropertyChanged(nameof(summariesList)); }
        }

        private TRow _selectedSummaries;
        /// <summary>
        /// 選択行
        /// </summary>
        public TRow SelectedSummaries
        {
            get { return _selectedSummaries; }
            set { _selectedSummaries = value; RaisePropertyChanged(nameof(SelectedSummaries)); }
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected OpeningBalanceViewModelBase(string windowName)
        {
            myWindowName = windowName;
            // Captured on the constructing thread so Run can bring results back to it; the view
            // model must be built on the UI thread.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        }

        #region コマンド
        private ViewModelCommand _loadedCommand;
        /// <summary>
        /// 画面ロード時の処理を行います。
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            // IsBusy guard: a load while a call is pending is ignored, not queued.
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
            // Save and delete also use IsCanControlCheck as the command's can-execute; search and
            // close have no such check.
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
        /// <summary>行の仕入先・得意先ID</summary>
        protected abstract int? SupplierId(TRow row);

        /// <summary>行のID（未登録はnull）</summary>
        protected abstract int? Id(TRow row);

        /// <summary>初回残高の一覧を取得する</summary>
        protected abstract Task<ApiResultModel> GetSummariesAsync(TRow condition);

        /// <summary>初回残高を登録する</summary>
        protected abstract Task<ApiResultModel> PostSummaries(List<TRow> rows);

        /// <summary>初回残高を削除する</summary>
        protected abstract Task<ApiResultModel> DeleteSummariesAsync(List<int> ids);

        /// <summary>
        /// 初回残高の検索処理
        /// </summary>
        private void Search()
        {
            Run(() => GetSummariesAsync(Condition), "検索", result =>
            {
                // A body that deserializes to null becomes an empty list, so Count and the grid
                // never see null.
                summariesList = JsonConvert.DeserializeObject<List<TRow>>(result.ResponseBody) ?? new List<TRow>();
                // Total is the row count as text, e.g. 12 rows gives "12".
                Total = summariesList.Count.ToString();
            });
        }

        /// <summary>
        /// 初回残高の登録処理
        /// </summary>
        private void Save()
        {
            // Only rows with a supplier/customer ID are sent; e.g. three rows where one has a null
            // SupplierId send two.
            var paramList = summariesList.Where(x => SupplierId(x) != null).ToList();
            // After a successful save the list is reloaded so the grid shows what the server
            // stored.
            Run(() => PostSummaries(paramList), "登録", result => Search());
        }

        /// <summary>
        /// 選択行の初回残高の削除処理
        /// </summary>
        private void Delete()
        {
            // A row without an Id has not been stored, so there is nothing to delete; both cases
            // show E0003 naming 削除対象.
            if (SelectedSummaries == null || Id(SelectedSummaries) == null)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "削除対象" });
                return;
            }
            // The API takes a list of IDs; only the single selected row is sent.
            var idList = new List<int> { Id(SelectedSummaries).Value };
            Run(() => DeleteSummariesAsync(idList), "削除", result => Search());
        }

        /// <summary>
        /// 通信を行い、エラーがあれば表示し、無ければ画面スレッドで続きの処理を行う
        /// </summary>
        private void Run(Func<Task<ApiResultModel>> call, string processName, Action<ApiResultModel> onSuccess)
        {
            // Written by the background lambda and read in the continuation; stays null if the
            // call throws.
            ApiResultModel result = null;
            // The call runs on the thread pool, and IsBusy is set there, once the task has
            // started.
            Task.Run(async () =>
            {
                IsBusy = true;
                result = await call();
            }).ContinueWith(t =>
            {
                // Cleared before the dispatcher work, whatever the outcome.
                IsBusy = false;
                CurrentDispatcher.Invoke(() =>
                {
                    // A thrown exception and a null result both end here with the generic E0070
                    // message.
                    if (t.IsFaulted || result == null)
                    {
                        // 画面全体に対するエラーメッセージ
                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                        return;
                    }
                    // Status 400 or above shows E0033 with the process name (検索/登録/削除) followed by
                    // the server's ErrorMessage.
                    if (result.StatusCode >= 400)
                    {
                        ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { processName }), result.ErrorMessage },
                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return;
                    }
                    // Runs on the UI thread, so continuations may set bound properties and start a
                    // new Search.
                    onSuccess(result);
                });
            });
        }
        #endregion
    }
}
