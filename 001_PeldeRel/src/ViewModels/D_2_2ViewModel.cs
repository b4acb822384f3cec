using System;
using System.Linq;
using Livet.Commands;
using Livet.Messaging;
using System.Collections.Generic;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Enums;
using System.Threading.Tasks;
using PeldeRel.Service;
using Newtonsoft.Json;
using PeldeRel.Helpers;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// D_2_2 請求締切（一見）のViewModelクラス
    /// </summary>
    public class D_2_2ViewModel : ViewModelBase
    {
        /// <summary>
        /// 画面名
        /// </summary>
        private const string myWindowName = "D_2_2";

        #region field
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _searchCommand;
        private ViewModelCommand _executionCommand;
        private ViewModelCommand _closeCommand;
        private BillingClosingOneCondition _condition = new BillingClosingOneCondition();
        private List<BillingClosingCancelOne> _dspList = new List<BillingClosingCancelOne>();
        private m_suppliersCondition _conditionForSupplierCodeNameBox;
        #endregion

        #region constractor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public D_2_2ViewModel()
        {
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            // 得意先締め
            ConditionForSupplierCodeNameBox = new m_suppliersCondition()
            {
                c_closing_type = 1
            };
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 検索条件
        /// </summary>
        public BillingClosingOneCondition Condition
        {
            get { return _condition; }
            set
            {
                if (_condition == value)
                    return;
                _condition = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 請求締め（一見）一覧
        /// </summary>
        public List<BillingClosingCancelOne> DspList
        {
            get { return _dspList; }
            set
            {
                if (_dspList == value)
                    return;
                _dspList = value;
                RaisePropertyChanged();
                _executionCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 得意先CodeNameBoxの追加条件
        /// </summary>
        public m_suppliersCondition ConditionForSupplierCodeNameBox
        {
            get { return _conditionForSupplierCodeNameBox; }
            set
            {
                if (_conditionForSupplierCodeNameBox == value)
                    return;
                _conditionForSupplierCodeNameBox = value;
                RaisePropertyChanged();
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
                        AddOperationLog(myWindowName, "Search", FormTitle + "検索");
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        _ = Task.Run(async () =>
                        {
                            try
                            {
                                var list = await GetClosingOneListAsync(_condition);
                                CurrentDispatcher.Invoke(() =>
                                {
                                    DspList = list;
                                    foreach (var row in list)
                                    {
                                        // チェックの変化で実行ボタンの活性を切り替える
                                        row.PropertyChanged += (s, e) => _executionCommand?.RaiseCanExecuteChanged();
                                    }
                                    if (list.Count == 0)
                                    {
                                        // 検索結果[0]件
                                        ShowMessage.ShowErrorMessages(MessageError.E0008, null);
                                    }
                                });
                            }
                            catch (Exception e)
                            {
                                Logger.Error(MethodBase.GetCurrentMethod().Name + e.Message);
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                                });
                            }
                            IsBusy = false;
                        });
                    });
                }
                return _searchCommand;
            }
        }

        /// <summary>
        /// 実行コマンド（締め）
        /// </summary>
        public ViewModelCommand ExecutionCommand
        {
            get
            {
                if (_executionCommand == null)
                {
                    _executionCommand = new ViewModelCommand(() =>
                    {
                        AddOperationLog(myWindowName, "Exec", FormTitle + "実行");
                        if (IsBusy)
                            return;
                        List<int> projectIdList = DspList.Where(x => x.IsChecked && x.t_project_base_id != null)
                            .Select(x => x.t_project_base_id.Value).Distinct().ToList();
                        if (projectIdList.Count == 0)
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" }, MessageBoxDefaultButton.Button1);
                            return;
                        }
                        if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "請求締め", "実行" }) == DialogResult.No)
                        {
                            return;
                        }
                        IsBusy = true;
                        ClosingReleaseResult closingResult = null;
                        try
                        {
                            closingResult = Task.Run(() => PostClosingOneAsync(projectIdList, _condition.billing_closing_date)).Result;
                        }
                        catch (Exception e)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + e.Message);
                            ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                        }
                        IsBusy = false;
                        if (closingResult == null)
                            return;
                        using (Z_9_1ViewModel modal = new Z_9_1ViewModel())
                        {
                            modal.IsPrintCloseFlag = false;
                            modal.SuccessCount = closingResult.success_count.ToString();
                            modal.ErrorCount = closingResult.error_count.ToString();
                            if (closingResult.error_message != null)
                            {
                                modal.ErrorMessage = string.Join("\n", closingResult.error_message);
                            }
                            Messenger.Raise(new TransitionMessage(modal, "ResultCommand"));
                        }
                        SearchCommand.Execute();
                    }, () => DspList != null && DspList.Any(x => x.IsChecked));
                }
                return _executionCommand;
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
        /// 締日までの未締めの一見取引をすべて締めます（売掛締めから呼ばれる）
        /// </summary>
        /// <param name="closingDate">締日</param>
        /// <returns>エラーメッセージ</returns>
        public List<string> RegistExeSuppliers(DateTime? closingDate)
        {
            var msgList = new List<string>();
            var condition = new BillingClosingOneCondition() { sales_date_to = closingDate };
            var list = Task.Run(() => GetClosingOneListAsync(condition)).Result;
            List<int> projectIdList = list.Where(x => x.t_project_base_id != null)
                .Select(x => x.t_project_base_id.Value).Distinct().ToList();
            if (projectIdList.Count == 0)
            {
                return msgList;
            }
            var closingResult = Task.Run(() => PostClosingOneAsync(projectIdList, closingDate)).Result;
            if (closingResult?.error_message != null)
            {
                msgList.AddRange(closingResult.error_message);
            }
            return msgList;
        }

        /// <summary>
        /// 一見取引の締め対象を取得します
        /// </summary>
        private async Task<List<BillingClosingCancelOne>> GetClosingOneListAsync(BillingClosingOneCondition condition)
        {
            var service = new BillingClosingOneServices();
            ApiResultModel result = await service.GetBillingClosingOneListAsync(condition);
            if (result.StatusCode >= 400)
            {
                throw new InvalidOperationException(result.ErrorMessage);
            }
            if (string.IsNullOrEmpty(result.ResponseBody) || "[]".Equals(result.ResponseBody))
            {
                return new List<BillingClosingCancelOne>();
            }
            return JsonConvert.DeserializeObject<List<BillingClosingCancelOne>>(result.ResponseBody);
        }

        /// <summary>
        /// 一見取引の締めを実行します
        /// </summary>
        private async Task<ClosingReleaseResult> PostClosingOneAsync(List<int> projectIdList, DateTime? closingDate)
        {
            var service = new BillingClosingOneServices();
            ApiResultModel result = await service.PostBillingClosingOneAsync(projectIdList, closingDate, new List<int>());
            if (result.StatusCode >= 400)
            {
                return new ClosingReleaseResult()
                {
                    error_count = projectIdList.Count,
                    error_message = new List<string>() { ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "実行" }), result.ErrorMessage },
                };
            }
            if (string.IsNullOrEmpty(result.ResponseBody) || "[]".Equals(result.ResponseBody))
            {
                return new ClosingReleaseResult() { error_message = new List<string>() };
            }
            return JsonConvert.DeserializeObject<ClosingReleaseResult>(result.ResponseBody);
        }
        #endregion
    }
}
