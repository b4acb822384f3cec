/*
 * Lists the cost details that are still open for ordering on the projects found by an earlier
 * search, and returns the rows the user checks as the order target. The constructor stores the
 * projects, presets the return code to NoChoice and runs SearchList. SearchList fetches the
 * details in the background, keeps only rows whose order_flag is 0, and hooks each row's IsChecked
 * so that ExecCommand is re-evaluated. ExecCommand and DialogClose both require at least one
 * checked row before the checked rows go into ReturnModel.DataClass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 案件検索後の原価発注（F_1_2）
    /// </summary>
    public class F_1_2ViewModel : DialogViewModelBase
    {
        #region 戻り値
        /// <summary>
        /// 戻り値
        /// </summary>
        public enum ReturnCode
        {
            /// <summary>発注</summary>
            OK = (int)SystemSettingEnum.ReturnType.OK,
            /// <summary>選択なし</summary>
            NoChoice = (int)SystemSettingEnum.ReturnType.Close,
        }
        #endregion

        /// <summary>
        /// Projects handed in by the caller; SearchList sends them as the search condition on every
        /// load and redisplay.
        /// </summary>
        private List<t_project_bases> _projectBases;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="t_project_bases">検索した案件</param>
        public F_1_2ViewModel(List<t_project_bases> t_project_bases)
        {
            // Captured on the constructing thread because SearchList's continuation runs on a
            // worker thread and shows message boxes and raises CanExecuteChanged through this
            // dispatcher.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            _projectBases = t_project_bases;
            // Preset so that closing the dialog without a completed order leaves NoChoice as the
            // result.
            ReturnModel.ReturnCode = (int)ReturnCode.NoChoice;
            SearchList();
        }

        #region 一覧
        private List<ProjectSlipCostDetailsOrder> _dspList = new List<ProjectSlipCostDetailsOrder>();
        /// <summary>
        /// 原価明細一覧
        /// </summary>
        public List<ProjectSlipCostDetailsOrder> DspList
        {
            get { return _dspList; }
            set
            {
                // Only a new list instance raises PropertyChanged; changing rows inside the
                // current list, as CheckOn and CheckOff do, raises nothing here.
                if (_dspList != value)
                {
                    _dspList = value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion

        #region コマンド
        private ListenerCommand<SystemSettingEnum.ReturnType> _execCommand;
        /// <summary>
        /// 発注ボタン
        /// </summary>
        public ListenerCommand<SystemSettingEnum.ReturnType> ExecCommand
        {
            get
            {
                if (_execCommand == null)
                {
                    // The can-execute test scans the current rows, so it is refreshed only when
                    // RaiseCanExecuteChanged is called, which the per-row listeners from
                    // SearchList do.
                    _execCommand = new ListenerCommand<SystemSettingEnum.ReturnType>(DialogClose, () => DspList.Any(x => x.IsChecked));
                }
                return _execCommand;
            }
        }

        private ViewModelCommand _redisplayCommand;
        /// <summary>
        /// 再表示ボタン
        /// </summary>
        public ViewModelCommand RedisplayCommand
        {
            get
            {
                if (_redisplayCommand == null)
                {
                    // Redisplay reruns the same search with the stored projects, which replaces
                    // DspList and registers listeners for the new rows.
                    _redisplayCommand = new ViewModelCommand(SearchList);
                }
                return _redisplayCommand;
            }
        }
        #endregion

        #region 検索
        /// <summary>
        /// 案件の原価明細（発注未作成・確定分）を検索
        /// </summary>
        private void SearchList()
        {
            ProjectSlipCostCondition condition = new ProjectSlipCostCondition();
            condition.t_project_bases = _projectBases;
            //集計区分 売上計上日ベース（2）
            condition.gross_profit_calc_kubun = (byte)GrossProfitCalcKubunEnum.Uriagekei;
            //発注データ作成済のみ (0)
            condition.product_order_data_flag = (byte)OrderDataFlagCostItemTypeEnum.Like0;
            //確定のみ（1）
            condition.product_purchase_flag = (byte)ProductPurchaseFlagEnum.Kakutei;

            ProjectSlipCostDetailsServices services = new ProjectSlipCostDetailsServices();
            ApiResultModel result = new ApiResultModel();
            // The fetch runs on the thread pool; result is captured by the lambda and read by the
            // continuation once the task has finished.
            Task task = Task.Run(async () =>
            {
                IsBusy = true;
                result = await services.GetDetailesAsync(condition);
            });
            // The continuation runs on a worker thread whichever way the fetch ends; IsFaulted is
            // true when GetDetailesAsync threw, and result then still holds the empty model
            // created above.
            Task.WhenAll(task).ContinueWith(resultTask =>
            {
                if (resultTask.IsFaulted)
                {
                    CurrentDispatcher.Invoke(() => { ShowMessage.ShowErrorMessages(MessageError.E0070); });
                    //案件情報伝票(原価明細)取得失敗
                    Logger.Error(MethodBase.GetCurrentMethod().Name + " " + "案件情報伝票(原価明細)取得失敗");
                }
                else if (result.StatusCode >= 400)
                {
                    List<string> errMsgList = new List<string>();
                    // 検索
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    // A server error produces two lines: the search-failure message, then the
                    // server's own text, or E0070 when the server sent none.
                    errMsgList.Add(!string.IsNullOrEmpty(result.ErrorMessage) ? result.ErrorMessage : ShowMessage.GetErrorMessage(MessageError.E0070));
                    CurrentDispatcher.Invoke(() => { ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error); });
                }
                else
                {
                    // An empty body or the literal "[]" both give an empty list without calling
                    // the deserializer.
                    var list = "[]".Equals(result.ResponseBody) || string.IsNullOrEmpty(result.ResponseBody)
                        ? new List<ProjectSlipCostDetailsOrder>()
                        : JsonConvert.DeserializeObject<List<ProjectSlipCostDetailsOrder>>(result.ResponseBody);
                    // 発注フラグが0のデータのみ表示する
                    DspList = list.Where(x => x.order_flag == 0).ToList();
                    // 件数
                    Total = DspList.Count.ToString();
                    foreach (var model in DspList)
                    {
                        new PropertyChangedEventListener(model)
                        {
                            { () => model.IsChecked, (s, e) => ExecCommand.RaiseCanExecuteChanged() },
                        };
                    }
                    CurrentDispatcher.Invoke(() => ExecCommand.RaiseCanExecuteChanged());
                    // Zero rows after the order_flag filter shows E0008, even when the server
                    // returned rows that all had another flag.
                    if (DspList.Count == 0)
                    {
                        CurrentDispatcher.Invoke(() => { ShowMessage.ShowErrorMessages(MessageError.E0008); });
                    }
                }
                // Reached after every branch, so the busy state is cleared on failure as well as
                // on success.
                IsBusy = false;
            });
        }
        #endregion

        #region ダイアログ
        /// <summary>
        /// ダイアログを閉じる。発注時はチェックした明細を返す
        /// </summary>
        public override void DialogClose(SystemSettingEnum.ReturnType param)
        {
            if (param == SystemSettingEnum.ReturnType.OK)
            {
                // ExecCommand's rule is checked again here, so an OK close with nothing checked
                // shows E0003 and keeps the dialog open.
                if (!DspList.Any(x => x.IsChecked))
                {
                    // 対象を選択してください。
                    ShowMessage.ShowErrorMessages(MessageError.E0003, "対象");
                    return;
                }
                // Only the checked rows are returned, in display order, as a new list.
                ReturnModel.DataClass = DspList.Where(x => x.IsChecked).ToList();
            }
            base.DialogClose(param);
        }

        /// <summary>
        /// 全行チェック
        /// </summary>
        public override void CheckOn()
        {
            // Rows are changed in place and DspList itself raises nothing, so any re-evaluation of
            // ExecCommand comes from the per-row IsChecked listeners.
            DspList.ForEach(x => x.IsChecked = true);
        }

        /// <summary>
        /// 全行チェック外し
        /// </summary>
        public override void CheckOff()
        {
            DspList.ForEach(x => x.IsChecked = false);
        }
        #endregion
    }
}
