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
using PeldeRel.Service;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Y_2_2_3 初回残高支払額のビューモデル
    /// </summary>
    public class Y_2_2_3ViewModel : ViewModelBase
    {
        #region 変数宣言
        private const string myWindowName = "Y_2_2_3";
        #endregion

        #region プロパティ
        private t_payment_summaries_first _condition = new t_payment_summaries_first();
        /// <summary>
        /// 検索条件を取得・設定します。
        /// </summary>
        public t_payment_summaries_first Condition
        {
            get { return _condition; }
            set { _condition = value; RaisePropertyChanged(nameof(Condition)); }
        }

        private List<t_payment_summaries_first> _summariesList = new List<t_payment_summaries_first>();
        /// <summary>
        /// 残高設定一覧情報
        /// </summary>
        public List<t_payment_summaries_first> summariesList
        {
            get { return _summariesList; }
            set { _summariesList = value; RaisePropertyChanged(nameof(summariesList)); }
        }

        private t_payment_summaries_first _selectedSummaries;
        /// <summary>
        /// 選択行
        /// </summary>
        public t_payment_summaries_first SelectedSummaries
        {
            get { return _selectedSummaries; }
            set { _selectedSummaries = value; RaisePropertyChanged(nameof(SelectedSummaries)); }
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_2_2_3ViewModel()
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
            Run(services => services.GetSummariesAsync(Condition, 0), "検索", result =>
            {
                summariesList = JsonConvert.DeserializeObject<List<t_payment_summaries_first>>(result.ResponseBody) ?? new List<t_payment_summaries_first>();
                Total = summariesList.Count.ToString();
            });
        }

        /// <summary>
        /// 初回残高の登録処理
        /// </summary>
        private void Save()
        {
            var paramList = summariesList.Where(x => x.m_supplier_id != null).ToList();
            Run(services => services.PostSummaries(paramList), "登録", result => Search());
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
            var idList = new List<int> { SelectedSummaries.id.Value };
            Run(services => services.DeleteSummariesAsync(idList), "削除", result => Search());
        }

        /// <summary>
        /// 通信を行い、エラーがあれば表示し、無ければ画面スレッドで続きの処理を行う
        /// </summary>
        private void Run(Func<PaymentSummaryServices, Task<ApiResultModel>> call, string processName, Action<ApiResultModel> onSuccess)
        {
            ApiResultModel result = null;
            Task.Run(async () =>
            {
                IsBusy = true;
                result = await call(new PaymentSummaryServices());
            }).ContinueWith(t =>
            {
                IsBusy = false;
                CurrentDispatcher.Invoke(() =>
                {
                    if (t.IsFaulted || result == null)
                    {
                        // 画面全体に対するエラーメッセージ
                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                        return;
                    }
                    if (result.StatusCode >= 400)
                    {
                        ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { processName }), result.ErrorMessage },
                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return;
                    }
                    onSuccess(result);
                });
            });
        }
        #endregion
    }
}
