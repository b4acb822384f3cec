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
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using static PeldeRel.ViewModels.D_5_1ViewModel;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// D_4_1 請求書発行（一括）のViewModelクラス
    /// </summary>
    public class D_4_1ViewModel : ViewModelBase
    {
        /// <summary>
        /// 画面名
        /// </summary>
        private const string myWindowName = "D_4_1";

        #region field
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _searchCommand;
        private ViewModelCommand _executionCommand;
        private ViewModelCommand _closeCommand;
        private BillingIssuingCondition _condition = new BillingIssuingCondition();
        private List<t_billing_summaries> _dspList = new List<t_billing_summaries>();
        private m_suppliersCondition _conditionForSupplierCodeNameBox;
        #endregion

        #region constractor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public D_4_1ViewModel()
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
        public BillingIssuingCondition Condition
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
        /// 請求書発行一覧
        /// </summary>
        public List<t_billing_summaries> DspList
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
                        if (!IsBusy)
                        {
                            Search();
                        }
                    });
                }
                return _searchCommand;
            }
        }

        /// <summary>
        /// 実行コマンド（発行）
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
                        List<int> idList = DspList.Where(x => x.IsChecked).Select(x => x.id.Value).ToList();
                        if (idList.Count == 0)
                        {
                            ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "実行対象" }, MessageBoxDefaultButton.Button1);
                            return;
                        }
                        Print(idList);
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
        /// 検索処理
        /// </summary>
        private void Search()
        {
            var service = new BillingIssuingServices();
            IsBusy = true;
            _ = Task.Run(async () =>
            {
                try
                {
                    ApiResultModel result = await service.GetBillingIssuingListAsync(_condition);
                    if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else
                    {
                        var list = "[]".Equals(result.ResponseBody) ? new List<t_billing_summaries>() : JsonConvert.DeserializeObject<List<t_billing_summaries>>(result.ResponseBody);
                        CurrentDispatcher.Invoke(() =>
                        {
                            DspList = list;
                            // チェックの変化で実行ボタンの活性を切り替える
                            foreach (var row in list)
                            {
                                row.PropertyChanged += (s, e) => _executionCommand?.RaiseCanExecuteChanged();
                            }
                            if (list.Count == 0)
                            {
                                // 検索結果[0]件
                                ShowMessage.ShowErrorMessages(MessageError.E0008, null);
                            }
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
                IsBusy = false;
            });
        }

        /// <summary>
        /// 帳票を選択してプレビューを起動し、出力したら発行日を更新します
        /// </summary>
        private void Print(List<int> idList)
        {
            using (var vm = new Z_9_2ViewModel())
            {
                vm.FormTabList = EnumHelper.ToCollection<PrintForm>(false);
                vm.SelectedForm = new KeyValuePair<string, string>("1", EnumDisplayName.GetName(PrintForm.TotalBillingStandard));
                this.Messenger.Raise(new TransitionMessage(vm, "SelectCommand"));
                if (vm.ReturnModel.ReturnCode != 0 || vm.SelectedForm == null)
                    return;

                PrintForm selectedForm = (PrintForm)Enum.Parse(typeof(PrintForm), ((KeyValuePair<string, string>)vm.SelectedForm).Key);
                ReportTypes reportType = selectedForm == PrintForm.TotalBillingDetail
                    ? ReportTypes.F_2TotalBillingSlipDetailReport
                    : ReportTypes.F_1TotalBillingSlipStandardReport;

                var previewVm = new Z_6_1ViewModel(reportType, idList, this, null);
                this.Messenger.Raise(new TransitionMessage(previewVm, "PreviewCommand"));
                if (previewVm.ReturnModel.ReturnCode == 5)      //5:プレビュー画面の「出力ボタン」押下
                {
                    var window = new Z_6_2Window()
                    {
                        DataContext = new Z_6_2ViewModel(previewVm)
                    };
                    this.OpenTabWithParam("Z_6_2", window, false, null, "");
                    SaveBillingIssue(idList);
                }
            }
        }

        /// <summary>
        /// 請求書の発行日を更新します
        /// </summary>
        private void SaveBillingIssue(List<int> idList)
        {
            var services = new BillingIssuingServices();
            DateTime today = DateTime.Today;
            var billingSummaries = idList.Select(id => new t_billing_summaries { id = id, billing_issue_date = today }).ToList();
            IsBusy = true;
            _ = Task.Run(async () =>
            {
                try
                {
                    ApiResultModel result = await services.PostBillingIssueFlagAsync(billingSummaries);
                    if (result.StatusCode >= 400)
                    {
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode + "登録" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        });
                    }
                }
                catch (Exception e)
                {
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                    });
                    Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + e.Message);
                }
                IsBusy = false;
            });
        }
        #endregion
    }
}
