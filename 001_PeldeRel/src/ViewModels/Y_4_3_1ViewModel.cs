/*
 * Loads the variety list when LoadedCommand runs. VarietiesServices is called on a worker thread,
 * and the JSON result is applied on the dispatcher captured in the constructor. The type choices
 * are the VarietyEnum.VarietyType entries plus a leading "0" entry for all. The selected key only
 * changes how Total is counted; VarietyList always holds every fetched row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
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
    /// Y_4_3_1 品種一覧のビューモデル
    /// </summary>
    public class Y_4_3_1ViewModel : ViewModelBase
    {
        #region プロパティ
        private List<m_varieties> _varietyList = new List<m_varieties>();
        /// <summary>
        /// 品種一覧
        /// </summary>
        public List<m_varieties> VarietyList
        {
            get { return _varietyList; }
            set { _varietyList = value; RaisePropertyChanged(nameof(VarietyList)); }
        }

        private Dictionary<string, string> _varietyTypeList;
        /// <summary>
        /// 品目区分（キー"0"は全件）
        /// </summary>
        public Dictionary<string, string> VarietyTypeList
        {
            get { return _varietyTypeList; }
            set { _varietyTypeList = value; RaisePropertyChanged(nameof(VarietyTypeList)); }
        }

        /// <summary>
        /// Starts at "0", so the first count covers every row.
        /// </summary>
        private string _selectedVarietyType = "0";
        /// <summary>
        /// 選択された品目区分のキー
        /// </summary>
        public string SelectedVarietyType
        {
            get { return _selectedVarietyType; }
            set { _selectedVarietyType = value; RaisePropertyChanged(nameof(SelectedVarietyType)); }
        }

        private string _total = "0";
        /// <summary>
        /// 件数
        /// </summary>
        public string Total
        {
            get { return _total; }
            set { _total = value; RaisePropertyChanged(nameof(Total)); }
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_4_3_1ViewModel()
        {
            // CurrentDispatcher belongs to the calling thread, so the view model must be built on
            // the UI thread for the later Invoke to reach the screen.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            VarietyTypeList = new Dictionary<string, string> { { "0", "全て" } };
            // "0" is added first and the enum entries follow. The indexer assignment means an enum
            // key of "0" would replace the all label rather than throw.
            foreach (var item in (Dictionary<string, string>)EnumHelper.ToCollection(typeof(VarietyEnum.VarietyType)))
            {
                VarietyTypeList[item.Key] = item.Value;
            }
        }

        /// <summary>
        /// コンストラクタ（商品新規登録から開く場合）
        /// </summary>
        /// <param name="paramProcessingFlag">処理区分</param>
        /// <param name="paramId">ID</param>
        /// <param name="paramParentName">呼び出し元の画面名</param>
        public Y_4_3_1ViewModel(int? paramProcessingFlag, int? paramId, string paramParentName) : this()
        {
            ProcessingFlag = paramProcessingFlag;
        }

        #region LoadedCommand
        private ViewModelCommand _loadedCommand;
        /// <summary>
        /// 画面ロード時に品種一覧を取得する
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    // Search is wrapped once and the same command is reused on later accesses.
                    _loadedCommand = new ViewModelCommand(Search);
                }
                return _loadedCommand;
            }
        }
        #endregion

        /// <summary>
        /// 品種一覧の検索処理
        /// </summary>
        private void Search()
        {
            var service = new VarietiesServices();
            ApiResultModel result = null;
            // IsBusy is raised on the worker thread. result is captured in the closure so the
            // continuation can read it after the await completes.
            Task.Run(async () =>
            {
                IsBusy = true;
                // A null condition and 0 are passed to fetch the list.
                result = await service.GetVarietiesListAsync(null, 0);
            }).ContinueWith(t =>
            {
                // ContinueWith runs whether the task succeeded or faulted, so IsBusy is cleared in
                // every case.
                IsBusy = false;
                CurrentDispatcher.Invoke(() =>
                {
                    // An exception, a missing result or a status of 400 or higher shows E0070 and
                    // leaves the current list and count as they were.
                    if (t.IsFaulted || result == null || result.StatusCode >= 400)
                    {
                        // 画面全体に対するエラーメッセージ
                        ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                        return;
                    }
                    // A body that deserializes to null yields an empty list, so Count below never
                    // sees null.
                    VarietyList = JsonConvert.DeserializeObject<List<m_varieties>>(result.ResponseBody) ?? new List<m_varieties>();
                    // Each row's variety_type is compared as a string with the selected key. For
                    // example, if five rows are fetched and three have variety_type 2, key "2"
                    // gives "3" and key "0" gives "5".
                    Total = ("0".Equals(SelectedVarietyType)
                        ? VarietyList.Count
                        : VarietyList.Count(x => x.variety_type.ToString().Equals(SelectedVarietyType))).ToString();
                });
            });
        }
    }
}
