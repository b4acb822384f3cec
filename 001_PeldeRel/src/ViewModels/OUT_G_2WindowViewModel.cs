/*
 * Drives a deposit list screen. The nested condition class wb holds a deposit-date range, a sort
 * choice and an optional list of deposit codes, and turns them into API query parameters, a sort
 * string and a printable summary. On the first load the view model fills in a default month range
 * and sort, then starts a search. SearchAsync validates the condition, asks DepositsServices for
 * deposits and replaces the Deposits collection. Export passes the bound grid, the condition
 * summary and cell-formatting callbacks to ExportToExcel. When FilteredDeposits has entries, the
 * dates are not used and the search is keyed by those codes, while IsBusy guards loading and marks
 * work in progress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.IO;
using Livet.EventListeners;
using Livet.Messaging.Windows;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Helpers;
using PeldeRel.Enums;
using PeldeRel.Models.Conditions;
using PeldeRel.Infrastructures;
using System.Reflection;
using Infragistics.Documents.Excel;
using System.Windows.Media;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using System.Windows.Forms;
using System.Web;
using PeldeRel.Models.Common;


namespace PeldeRel.ViewModels
{
    /// <summary>
    /// G-2 入金一覧表Windowのビューモデルクラスです。
    /// </summary>
    public class OUT_G_2WindowViewModel : ViewModelBase
    {
        #region サービス
        /// <summary>
        /// Created once per view model and used by SearchAsync for every search.
        /// </summary>
        public DepositsServices Service { get; private set; } = new DepositsServices();
        #endregion

        #region 初期化
        /// <summary>
        /// 初期化処理です。
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Starts idle, so the IsBusy guard in LoadedCommand lets the first load through.
            IsBusy = false;
        }
        #endregion

        #region 条件クラス
        /// <summary>
        /// Search condition bound by the view; CanChangeCondition decides whether the date range or
        /// the FilteredDeposits code list drives ToDictionary, ToString and validation.
        /// </summary>
        public class wb : ConditionBase
        {
            #region 昇順・降順
            private bool _IsDesc;

            /// <summary>
            /// True requests descending order; read by SortDirection and by ToString.
            /// </summary>
            public bool IsDesc
            {
                get { return _IsDesc; }
                set
                {
                    // Skips unchanged values so bindings are notified only on real changes; the
                    // other setters in this class follow the same rule.
                    if (_IsDesc == value)
                        return;
                    _IsDesc = value;
                    RaisePropertyChanged();
                }
            }
            #endregion

            #region 入金日From
            /// <summary>
            /// バインドデータ
            /// 入金日Fromです。
            /// </summary>
            private DateTime? _DepositDateFrom;
            /// <summary>
            /// Lower bound of the date range; null leaves the bound empty in ToDictionary and blank
            /// in ToString.
            /// </summary>
            public DateTime? DepositDateFrom
            {
                get { return _DepositDateFrom; }
                set
                {
                    if (_DepositDateFrom == value)
                        return;
                    _DepositDateFrom = value;
                    RaisePropertyChanged();
                }
            }
            #endregion

            #region 入金日To
            /// <summary>
            /// バインドデータ
            /// 入金日Toです。
            /// </summary>
            private DateTime? _DepositDateTo;
            /// <summary>
            /// Upper bound, and inclusive, since ToDictionary sends it with an lte: prefix.
            /// </summary>
            public DateTime? DepositDateTo
            {
                get { return _DepositDateTo; }
                set
                {
                    if (_DepositDateTo == value)
                        return;
                    _DepositDateTo = value;
                    RaisePropertyChanged();
                }
            }
            #endregion

            /// <summary>
            /// 条件をクリアするメソッドです。
            /// </summary>
            public void Clear()
            {
                // Direction is reset whether or not the dates are locked by a code filter.
                IsDesc = false;

                // Dates are reset only when no code filter is present, so a filtered condition
                // keeps its dates.
                if (CanChangeCondition)
                {
                    DepositDateFrom = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    // Last day of the month is the first day plus one month minus one day, e.g.
                    // From on February 1st of a leap year gives To on February 29th.
                    DepositDateTo = DepositDateFrom.Value.AddMonths(1).AddDays(-1);
                }

                // Falls back to the first sort item, so Clear leaves deposit number ascending.
                Sort = SortItems[0];
            }

            /// <summary>
            /// 条件をDictionaryにして返すメソッドです。
            /// </summary>
            public override Dictionary<string, string> ToDictionary()
            {
                // Without a filter the API gets the date range; each bound is formatted as
                // yyyy-MM-dd after a gte: or lte: prefix, or sent as an empty string when it is
                // null.
                if (CanChangeCondition)
                {
                    return new Dictionary<string, string>()
                    {
                        // 入金日From
                        { "deposit_date_from", DepositDateFrom.HasValue ? "gte:" + DepositDateFrom?.ToString("yyyy-MM-dd") : "" },
                        // 入金日To
                        { "deposit_date_to", DepositDateTo.HasValue ? "lte:" + DepositDateTo?.ToString("yyyy-MM-dd") : "" }
                    };
                }
                else
                {
                    // With a filter only deposit IDs are sent, comma-joined after in:, and entries
                    // with null codes are dropped, e.g. codes 5, null and 9 give in:5,9.
                    return new Dictionary<string, string>()
                    {
                        { "t_deposit_id", "in:" + string.Join(",",FilteredDeposits.Where( w => w.codes.HasValue).Select(s=>s.codes.ToString())) }
                    };
                }
            }

            /// <summary>
            /// Prefix placed before the sort field key: empty for ascending, a minus sign for
            /// descending.
            /// </summary>
            public string SortDirection
            {
                get
                {
                    if (!IsDesc)
                    {
                        return "";
                    }
                    else
                    {
                        return "-";
                    }
                }
            }

            /// <summary>
            /// APIパラメータに設定すようのソート順
            /// </summary>
            /// <returns></returns>
            public override string SortOrder()
            {
                // Joins direction and field key, e.g. the 入金額 item with IsDesc true yields
                // -sum_horizontal; a null Sort or an empty key gives an empty string.
                if(!String.IsNullOrEmpty(Sort?.Item2))
                    return SortDirection + Sort.Item2;

                return "";
            }

            /// <summary>
            /// 選択したソートアイテム
            /// </summary>
            private Tuple<string, string> _Sort;
            public Tuple<string, string> Sort
            {
                get { return _Sort; }
                set
                {
                    if (_Sort == value)
                        return;
                    _Sort = value;
                    RaisePropertyChanged();
                }
            }

            /// <summary>
            /// 表示用条件パラメータオブジェクト
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Builds the condition text that Export passes to ExportToExcel; it always begins
                // with &R and a line break.
                StringBuilder sb = new StringBuilder("&R" + Environment.NewLine);

                if (CanChangeCondition)
                {
                    // 入金日
                    if (DepositDateFrom.HasValue || DepositDateTo.HasValue)
                    {
                        // Shown when at least one bound is set; a null bound formats as blank, so
                        // only the other date appears beside the separator.
                        sb.Append($" 入金日: {DepositDateFrom:yyyy/MM/dd} ～ {DepositDateTo:yyyy/MM/dd}");
                    }
                }

                if (this.Sort != null)
                {
                    sb.Append($" ソート: {this.Sort.Item1} ");
                    // Direction text is appended only when a sort item is chosen.
                    sb.Append(this.IsDesc ? "降順" : "昇順");
                }

                return sb.ToString();
            }


            /// <summary>
            /// 入金をフィルタしているかどうか
            /// フィルタしている場合、入金日は変更しない
            /// </summary>
            public List<(int? codes, string name)> FilteredDeposits { get; set; } = new List<(int? codes, string name)>();

            /// <summary>
            /// True when the list is null or empty; any entry switches the condition into
            /// code-filter mode.
            /// </summary>
            public bool CanChangeCondition => FilteredDeposits == null || !FilteredDeposits.Any();

            /// <summary>
            /// Each tuple pairs the display label used by ToString with the API field key used by
            /// SortOrder; index 0 is the default chosen by Clear and by the first load.
            /// </summary>
            public List<Tuple<string,string>> SortItems { get; set; } = 
                new List<Tuple<string, string>>() {
                        Tuple.Create("入金No", "deposit_code"),
                        Tuple.Create("得意先", "supplier_cd"),
                        Tuple.Create("入金額", "sum_horizontal"),
                        Tuple.Create("入金日", "deposit_date") 
            };
        }

        /// <summary>
        /// Single condition instance shared by the bindings, LoadedCommand, SearchAsync, validation
        /// and Export.
        /// </summary>
        public wb Condition { get; set; } = new wb();
        #endregion

        EventDeliveryModel clearParam = new EventDeliveryModel("表示している検索条件", "クリア");
        /// <summary>
        /// Exposes the clear-confirmation parameters for binding; the two strings name the target
        /// and the action.
        /// </summary>
        public EventDeliveryModel ClearParam => clearParam;

        /// <summary>
        /// クリア実行確認後操作
        /// </summary>
        /// <param name="model"></param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // Base handling runs first; only a Yes answer resets the condition and empties the
            // grid.
            base.ClearClickAsync(model);
            if (model.DialogResult == DialogResult.Yes)
            {
                Condition.Clear();
                Deposits.Clear();

                // Re-evaluates the export command now that the grid is empty.
                ExportCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// True until the first load has run, so later Loaded events neither reset the condition
        /// nor search again.
        /// </summary>
        bool init = true;
        #region 画面ロード
        /// <summary>
        /// LoadedCommandのコマンド
        /// </summary>
        ViewModelCommand _loadedCommand;
        public ViewModelCommand LoadedCommand
        {
            get
            {
                return _loadedCommand
                    ?? (_loadedCommand = new ViewModelCommand(() =>
                    {
                        // ロード処理中は再度実行されないように処理を制御する
                        if (IsBusy) return;

                        // Defaults are applied once, then the search runs immediately with them.
                        if (init)
                        {
                            // 入金日設定
                            if (Condition.CanChangeCondition)
                            {
                                Condition.DepositDateFrom = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                                Condition.DepositDateTo = Condition.DepositDateFrom.Value.AddMonths(1).AddDays(-1);
                            }
                            else
                            {
                                // With a code filter the dates are cleared, so ToString shows no
                                // date range and only the IDs reach the API.
                                Condition.DepositDateFrom = null;
                                Condition.DepositDateTo = null;
                            }

                            Condition.Sort = Condition.SortItems[0];


                            // 画面表示と同時に実行
                            SearchCommand.Execute();

                            // Cleared right after the search starts; the search is not awaited
                            // here.
                            init = false;
                        }
                    }));
            }
        }
        #endregion

        #region 入金一覧表データ
        /// <summary>
        /// Bound to the grid; replaced as a whole by each successful search and emptied by clear.
        /// </summary>
        public ObservableCollection<Deposit> Deposits { get; set; } = new ObservableCollection<Deposit>();
        #endregion

        #region 検索ボタン
        ViewModelCommand _SearchCommand;
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    // The async lambda lets the command start SearchAsync without its caller
                    // waiting for the result.
                    _SearchCommand = new ViewModelCommand(async () =>
                    {
                        await SearchAsync();
                    });
                }
                return _SearchCommand;
            }
        }

        /// <summary>
        /// 検索
        /// </summary>
        /// <returns></returns>
        public async Task SearchAsync()
        {
            //No.866操作ログ
            AddOperationLog("OUT_G_2", "Search", this.FormTitle + "検索");

            //検索条件チェック
            List<string> messages = ConditionValidation();

            //エラーの場合はエラー表示して抜ける
            if (messages.Count() > 0)
            {
                // Validation errors are shown before IsBusy is set, so a failed check leaves the
                // busy state untouched.
                ShowMessage.ShowMessages(messages);
                return;
            }
            
            //メッセージ表示
            IsBusy = true;
            try
            {
                SearchApiResponse<Deposit> result;

                result = await Service.SearchDepositsAsync(Condition);
 
                // A non-Ok status shows a communication error and returns; the finally block still
                // resets IsBusy, and the previous rows stay in the grid.
                if (result.Status != SearchApiResponse<Deposit>.ResponseStatus.Ok)
                {
                    List<string> errors = new List<string>();
                    // 通信失敗
                    errors.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    ShowMessage.ShowMessages(errors);
                    return;
                }

                // An error code with an Ok status counts as a warning: the message is shown and
                // the results are still loaded.
                if (result.ErrorCode != null)
                {
                    // 警告あり
                    ShowMessage.ShowMessages(new List<string>() { result.ErrorMessage });
                }

                // Old rows are cleared before the new ones are added, so the grid never mixes two
                // searches.
                Deposits.Clear();
                Deposits.AddRange(result.Results);
                ExportCommand.RaiseCanExecuteChanged();

                // An empty result is reported as a no-data error after the grid has already been
                // cleared.
                if (!Deposits.Any())
                {
                    // データなし
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                }
            }
            catch (Exception)
            {
                // Any failure in the call or while filling the grid shows a generic error and logs
                // the method name.
                ShowMessage.ShowErrorMessages(MessageError.E0070);
                Logger.Error(MethodBase.GetCurrentMethod().Name + "G-2入金一覧一覧表検索処理失敗");
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

        #region Excel出力ボタン
        ListenerCommand<XamDataGrid> _ExportCommand;
        public ListenerCommand<XamDataGrid> ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                {
                    // Export receives the grid from the view; CanExport is the can-execute check,
                    // re-run whenever RaiseCanExecuteChanged is called.
                    _ExportCommand = new ListenerCommand<XamDataGrid>(Export,CanExport);
                }
                return _ExportCommand;
            }
        }

        /// <summary>
        /// Excel出力コマンドのCanExecuteメソッドです。
        /// </summary>
        /// <returns>常にコマンドは実行可能です。</returns>
        public bool CanExport()
        {
            return true;
        }

        /// <summary>
        /// Excel出力コマンドの実際の処理を行うメソッドです。
        /// </summary>
        public void Export(XamDataGrid parameter)
        {
            // 出力ファイル名
            var FileName = "入金一覧表";

            //No.866操作ログ
            AddOperationLog("OUT_G_2", "Export", FileName + "Excel出力");

            try
            {
                // No.3217 2020/09/28 明細が0件時メッセージを変更
                // No.1141 検索データ0件の場合、エラーメッセージを表示する
                if (!Deposits.Any())
                {
                    // データなし
                    ShowMessage.ShowErrorMessages(MessageError.E0008);

                    return;
                }

                // Set only after the empty check; the call passes the ToString condition text and
                // formats values with #,##0, e.g. 1234567 becomes 1,234,567.
                IsBusy = true;

                // Excel出力
                ExportToExcel(
                    parameter,
                    FileName,
                    Condition.ToString(),
                    null,
                    e => e.FormatSettings.FormatString = "#,##0",
                    null,
                    _e =>
                    {
                        // When the export reaches column index 2 of a row, the first two cells of
                        // that row get thin black borders on all four sides, and the first also
                        // shrinks its text to fit.
                        if (_e.CurrentColumnIndex == 2)
                        {
                            //---↓ 罫線の適用 右,左,上,下，全部 ************↓
                            var cell = _e.CurrentWorksheet.Rows[_e.CurrentRowIndex].Cells[0];
                            //---↓表示形式 縮小して全体を表示する(TRUE:する、FALSE:しない)--
                            cell.CellFormat.ShrinkToFit = ExcelDefaultableBoolean.True;
                            //---↓表示形式 罫線 (上)--
                            cell.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                            cell.CellFormat.TopBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                            //---↓表示形式 罫線 (左)--
                            cell.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                            cell.CellFormat.LeftBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                            //---↓表示形式 罫線 (右)--
                            cell.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                            cell.CellFormat.RightBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                            //---↓表示形式 罫線 (下)--
                            cell.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                            cell.CellFormat.BottomBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));

                            var cell1 = _e.CurrentWorksheet.Rows[_e.CurrentRowIndex].Cells[1];
                            //---↓表示形式 罫線 (上)--
                            cell1.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                            cell1.CellFormat.TopBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                            //---↓表示形式 罫線 (左)--
                            cell1.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                            cell1.CellFormat.LeftBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                            //---↓表示形式 罫線 (右)--
                            cell1.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                            cell1.CellFormat.RightBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                            //---↓表示形式 罫線 (下)--
                            cell1.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                            cell1.CellFormat.BottomBorderColorInfo = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                            //---↑ 罫線の適用　右,左,上,下，全部 *************↑
                        }
                    },
                    _e =>
                    {
                        // Every cell handed to this callback is right-aligned; at column index 2
                        // its value is replaced.
                        var cell = _e.CurrentWorksheet.Rows[_e.CurrentRowIndex]
                            .Cells[_e.CurrentColumnIndex];
                        
                        //---↓水平位置を右寄せ　LEFT/CENTER/RIGHT/FILL--
                        cell.CellFormat.Alignment = HorizontalCellAlignment.Right;

                        // 合計行の表示制御
                        if (_e.CurrentColumnIndex == 2)
                        {
                            // Overwrites whatever the exporter had written in that cell with the
                            // total label.
                            cell.Value = "【合計】";

                        }
                    }
                );
            }
            catch (Exception ex)
            {
                // ログ
                Logger.Error(ex);
            }
            finally
            {
                // Reset even when the export throws; the exception is only logged, not shown.
                IsBusy = false;
            }
        }

        #endregion

        #region 昇順・降順切り替え

        /// <summary>
        /// Takes the view's descending choice; only the condition flag changes, and the new order
        /// applies on the next search.
        /// </summary>
        public void OnSortChanged(bool value)
        {
            Condition.IsDesc = value;
        }
        #endregion

        #region 入力チェック
        /// <summary>
        /// 入力チェック
        /// </summary>
        private List<string> ConditionValidation()
        {
            // An empty list means the condition passed every check.
            var messages = new List<string>();

            // With a code filter no date check runs, since the dates are not sent.
            if (Condition.CanChangeCondition)
            {
                // 入力チェック（期間日付）
                // 入金日   
                if (Condition.DepositDateFrom == null && Condition.DepositDateTo == null)
                {
                    // 必須エラー
                    messages.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "入金日"));
                }
                else
                {
                    // 入金日From <= 入金日Toチェック
                    if (Condition.DepositDateFrom != null && Condition.DepositDateTo != null)
                    {
                        // Checked only when both bounds are set; a single bound passes, and equal
                        // dates are allowed.
                        if (Condition.DepositDateFrom > Condition.DepositDateTo)
                        {
                            // 大小関係不正
                            messages.Add(ShowMessage.GetErrorMessage(MessageError.E0091, "入金日"));
                        }
                    }
                }
            }

            return messages;
        }
        #endregion
    }
}
