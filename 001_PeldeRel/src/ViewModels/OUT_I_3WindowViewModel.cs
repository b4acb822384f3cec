/*
 * Runs a screen that searches records for a month range, lists them and exports the grid to Excel.
 * Condition (the nested hb class) holds the inputs. It turns them into filter parameters through
 * ToDictionary and into a text line passed to the export through ToString. The first LoadedCommand
 * run sets Condition to the current month and starts SearchCommand. SearchAsync validates
 * Condition, refills SearchResults from I3Service and keeps IsBusy true while the service call
 * runs. Export writes the XamDataGrid it receives as its command parameter, and OnCellExporting
 * formats the quantity and money columns.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using static PeldeRel.Enums.I3SearchTypes;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Condition is shared by search, clear and export, so the conditions on screen are both what
    /// SearchAsync checks and what Export prints. SearchResults is emptied and refilled in place by
    /// SearchAsync and ClearClickAsync rather than replaced.
    /// </summary>
    public class OUT_I_3WindowViewModel : ViewModelBase
    {
        public OUT_I_3WindowViewModel()
        {

        }

        /// <summary>
        /// データ取得サービス
        /// </summary>
        public I3Service Service
        { get; set; } = new I3Service();

        /// <summary>
        /// Excel出力時のファイル名
        /// </summary>
        private string ExportFileName => "発注チェックリスト";

        /// <summary>
        /// クリック時の表示メッセージ
        /// </summary>
        public EventDeliveryModel ClearParam
        { get; } = new EventDeliveryModel(new string[] { "表示している検索条件", "クリア" });

        /// <summary>
        /// 検索結果一覧リスト
        /// </summary>
        public ObservableCollection<I3> SearchResults
        { get; set; } = new ObservableCollection<I3>();

        /// <summary>
        /// データ取得に利用するパラメータ
        /// </summary>
        public hb Condition
        { get; set; } = new hb();

        /// <summary>
        /// 画面初期起動フラグ
        /// </summary>
        private bool init = true;

        /// <summary>
        /// 例外用の画面名
        /// </summary>
        private string ExceptionName => "I-3発注チェックリスト";

        /// <summary>
        /// 画面集計の表示カラム番号
        /// </summary>
        private int SummaryCurrentIndex => 6;

        /// <summary>
        /// ウィンドウ遷移時処理
        /// </summary>
        public override void Initialize()
        {
            // The base setup runs first, then IsBusy is reset so that LoadedCommand, which returns
            // while IsBusy is true, does not skip the first search.
            base.Initialize();

            IsBusy = false;
        }

        private ViewModelCommand _loadedCommand;

        public ViewModelCommand LoadedCommand
        {
            get
            {
                // Created on first read and reused afterwards. The body does its work only while
                // init is true, so later Loaded events do nothing.
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() =>
                {
                    // A load during a search or export is ignored. init stays true in that case,
                    // so the next load still runs the first search.
                    if (IsBusy)
                    {
                        return;
                    }
                    if (init)
                    {
                        // 初期表示する月
                        Condition.From = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                        // From is midnight on the 1st of the current month and To is the 1st of
                        // the next month. In December, AddMonths rolls To into January of the
                        // following year.
                        Condition.To = Condition.From.Value.AddMonths(1);

                        // 起動時に初回検索実行
                        SearchCommand.Execute();

                        // The command body awaits SearchAsync, so Execute returns once the search
                        // reaches its first pending await. That means init is cleared while the
                        // search may still be running, and a Loaded event in that gap is stopped
                        // by IsBusy.
                        init = false;
                    }
                }));
            }
        }

        /// <summary>
        /// Excel出力時に書式指定を行う場合に使用
        /// </summary>
        /// <param name="e"></param>
        private void OnCellExporting(CellExportingEventArgs e)
        {
            // The format is chosen by the grid field's Name. Fields not listed here are left
            // untouched.
            switch (e.Field.Name)
            {
                case "Quantity":
                    // Two fixed decimals with thousands separators: for example, 1234.5 is shown
                    // as 1,234.50.
                    e.FormatSettings.FormatString = "#,##0.00";
                    break;

                case "Price":
                case "Amount":
                    // Whole number with separators: for example, 1234567.6 is shown as 1,234,568.
                    e.FormatSettings.FormatString = "#,##0";
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Passed to ExportToExcel as a summary-cell callback. Its empty body changes nothing on
        /// those cells.
        /// </summary>
        private void OnSummaryCellExporting(SummaryCellExportingEventArgs e)
        {
        }

        private void OnSummaryCellExported(SummaryCellExportedEventArgs e)
        {
        }

        /// <summary>
        /// 検索条件のチェック
        /// </summary>
        /// <returns>メッセージのリスト</returns>
        private List<string> ConditionValidation()
        {
            // Every problem is collected rather than stopping at the first one, so one dialog in
            // SearchAsync can list, for example, both a missing FROM and a missing TO. An empty
            // list lets the search go ahead.
            List<string> messages = new List<string>();

            if (!Condition.From.HasValue)
            {
                messages.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0001, new string[] { "対象期間（FROM）" }));
            }
            if (!Condition.To.HasValue)
            {
                messages.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0001, new string[] { "対象期間（TO）" }));
            }
            // Order is checked only when both ends exist, so a missing end produces only its own
            // E0001 message. From equal to To passes.
            if (Condition.From.HasValue && Condition.To.HasValue)
            {
                // The full DateTime values are compared, including the time of day.
                if (Condition.From.Value > Condition.To.Value)
                {
                    messages.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0104, new string[] { "対象期間" }));
                }
            }

            return messages;
        }

        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            base.ClearClickAsync(model);

            // Conditions and results are reset only when the base call leaves DialogResult as Yes.
            // Any other answer keeps both as they are.
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                // Clear sets the same current-month window that LoadedCommand uses and puts the
                // other fields back to their defaults.
                Condition.Clear();
                SearchResults.Clear();
                // Makes the export command query CanExport again now that SearchResults has
                // changed.
                ExportCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 検索コマンド
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                return _SearchCommand
                ?? (_SearchCommand = new ViewModelCommand(async () =>
                {
                    await SearchAsync();
                }));
            }
        }

        private ViewModelCommand _SearchCommand;

        /// <summary>
        /// Logs the operation, validates, calls the service, then refills SearchResults. Each
        /// failure path shows its own message and leaves IsBusy false on exit.
        /// </summary>
        public async Task SearchAsync()
        {
            // Logging comes before validation, so a search rejected by validation is still
            // recorded.
            AddOperationLog("OUT_I_3", "Search", FormTitle + "検索");

            var messages = ConditionValidation();
            if (messages.Count > 0)
            {
                // メッセージ表示
                ShowMessage.ShowMessages(messages, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                // Returns before IsBusy is set, so a rejected search never touches the busy state.
                return;
            }

            // IsBusy is raised only after validation passes. The finally block clears it however
            // the try ends, including the early return for a non-Ok status.
            IsBusy = true;
            try
            {
                ///検索API
                var response = await Service.SearchAsync(Condition);

                // API結果
                if (response.Status != SearchApiResponse<I3>.ResponseStatus.Ok)
                {
                    // A non-Ok status shows error E0033 and leaves the previous SearchResults in
                    // place.
                    List<string> e = new List<string>();
                    e.Add(ShowMessage.GetErrorMessage(Enums.MessageError.E0033, new string[] { "検索" }));
                    ShowMessage.ShowMessages(e, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }

                // エラーコードがあるときメッセージ表示
                if (response.ErrorCode != null)
                {
                    // An error code alongside an Ok status shows the service's own message but
                    // does not stop the update, so the results are still loaded below.
                    ShowMessage.ShowMessages(new List<string> { response.ErrorMessage }, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }

                ///検索結果をリストに反映
                SearchResults.Clear();
                // ObservableCollection has no AddRange member, so this call is an extension
                // method. The existing collection instance is kept, which means bindings stay
                // attached to it.
                SearchResults.AddRange(response.Results);

                ExportCommand.RaiseCanExecuteChanged();

                // 0件の場合メッセージ表示
                if (!SearchResults.Any())
                {
                    // An empty result still clears the old rows before E0008 is shown.
                    ShowMessage.ShowErrorMessages(Enums.MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception)
            {
                // Any exception from the service call or the list update ends up here. It is shown
                // as E0070 and logged with the method name and ExceptionName.
                ShowMessage.ShowErrorMessages(Enums.MessageError.E0070, null, MessageBoxDefaultButton.Button1);
                Logger.Error(MethodBase.GetCurrentMethod().Name + ExceptionName + "検索処理失敗");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Excel出力CanExecute
        /// </summary>
        /// <returns></returns>
        public bool CanExport()
        {
            // Returns true, so the export command stays enabled; Export itself stops when there
            // are no results.
            return true;
        }

        /// <summary>
        /// Excel出力コマンド
        /// </summary>
        public ListenerCommand<XamDataGrid> ExportCommand
        {
            get
            {
                // The grid to export arrives as the command parameter, typed as XamDataGrid.
                return _ExportCommand
                    ?? (_ExportCommand = new ListenerCommand<XamDataGrid>(Export, CanExport));
            }
        }

        private ListenerCommand<XamDataGrid> _ExportCommand;

        /// <summary>
        /// Excel出力処理
        /// </summary>
        /// <param name="parameter">XamDataGrid</param>
        public void Export(XamDataGrid parameter)
        {
            // This local shadows the property of the same name and holds the same text.
            string ExportFileName = this.ExportFileName;
            AddOperationLog("OUT_I_3", "Export", ExportFileName + "Excel出力");

            // 検索結果が0件は処理終了
            if (!SearchResults.Any())
            {
                ShowMessage.ShowErrorMessages(Enums.MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                return;
            }

            try
            {
                // IsBusy is set inside try, so finally clears it even when ExportToExcel throws.
                // An exception while writing is logged but produces no message box.
                IsBusy = true;
                // Condition.ToString reflects the conditions on screen now. These can differ from
                // the last search if the user has edited them since.
                ExportToExcel(
                    parameter,
                    ExportFileName,
                    Condition.ToString(),
                    null,
                    OnCellExporting,
                    null,
                    OnSummaryCellExporting,
                    OnSummaryCellExported,
                    null);
            }
            catch (Exception ex)
            {
                // Excel書き込み時に例外が発生した場合
                Logger.Error(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// ソート変更
        /// </summary>
        /// <param name="value">true:昇順 false:降順</param>
        public void OnSortChanged(bool value)
        {
        }

        /// <summary>
        /// 検索条件クラス
        /// </summary>
        public class hb : ConditionBase
        {
            /// <summary>
            /// Each setter below returns early when the value is unchanged, so PropertyChanged
            /// fires only on a real change.
            /// </summary>
            private DateTime? _From;

            /// <summary>
            /// 対象期間 開始
            /// </summary>
            public DateTime? From
            {
                get
                {
                    return _From;
                }

                set
                {
                    // Nullable equality treats null as equal to null, so assigning null twice
                    // raises nothing.
                    if (_From == value)
                    {
                        return;
                    }

                    _From = value;
                    RaisePropertyChanged(nameof(From));
                }
            }

            private DateTime? _To;

            /// <summary>
            /// 対象期間 終了
            /// </summary>
            public DateTime? To
            {
                get
                {
                    return _To;
                }

                set
                {
                    if (_To == value)
                    {
                        return;
                    }

                    _To = value;
                    RaisePropertyChanged(nameof(To));
                }
            }

            private SearchTypes _SearchType;

            /// <summary>
            /// 検索区分
            /// </summary>
            public SearchTypes SearchType
            {
                get
                {
                    return _SearchType;
                }

                set
                {
                    if (_SearchType == value)
                    {
                        return;
                    }

                    // The two bool views are computed from SearchType and have no field of their
                    // own, so their change notifications are raised here too.
                    _SearchType = value;
                    RaisePropertyChanged(nameof(SearchType));
                    RaisePropertyChanged(nameof(IsSearchTypePurchase));
                    RaisePropertyChanged(nameof(IsSearchTypeProject));
                }
            }

            /// <summary>
            /// 仕入
            /// </summary>
            public bool IsSearchTypePurchase
            {
                get
                {
                    return SearchType == SearchTypes.Purchase;
                }

                // Only true changes SearchType; false does nothing. To switch modes, set the other
                // flag to true.
                set
                {
                    if (value)
                    {
                        SearchType = SearchTypes.Purchase;
                    }
                }
            }

            /// <summary>
            /// 案件
            /// </summary>
            public bool IsSearchTypeProject
            {
                get
                {
                    return SearchType == SearchTypes.Project;
                }

                set
                {
                    if (value)
                    {
                        SearchType = SearchTypes.Project;
                    }
                }
            }

            private int? _SupplierId;

            /// <summary>
            /// 仕入先ID
            /// </summary>
            public int? SupplierId
            {
                get
                {
                    return _SupplierId;
                }

                set
                {
                    if (_SupplierId == value)
                    {
                        return;
                    }

                    _SupplierId = value;
                    RaisePropertyChanged(nameof(SupplierId));
                }
            }

            private string _SupplierCode;

            /// <summary>
            /// 仕入先コード
            /// </summary>
            public string SupplierCode
            {
                get
                {
                    return _SupplierCode;
                }

                set
                {
                    // String == compares by value, so assigning an equal string raises no
                    // PropertyChanged.
                    if (_SupplierCode == value)
                    {
                        return;
                    }

                    _SupplierCode = value;
                    RaisePropertyChanged(nameof(SupplierCode));
                }
            }

            private string _SupplierName;

            /// <summary>
            /// 仕入先名
            /// </summary>
            public string SupplierName
            {
                get
                {
                    return _SupplierName;
                }

                set
                {
                    if (_SupplierName == value)
                    {
                        return;
                    }

                    _SupplierName = value;
                    RaisePropertyChanged(nameof(SupplierName));
                }
            }

            private int? _ProjectId;

            /// <summary>
            /// 案件ID
            /// </summary>
            public int? ProjectId
            {
                get
                {
                    return _ProjectId;
                }

                set
                {
                    if (_ProjectId == value)
                    {
                        return;
                    }

                    _ProjectId = value;
                    RaisePropertyChanged(nameof(ProjectId));
                }
            }

            private string _ProjectCode;

            /// <summary>
            /// 案件コード
            /// </summary>
            public string ProjectCode
            {
                get
                {
                    return _ProjectCode;
                }

                set
                {
                    if (_ProjectCode == value)
                    {
                        return;
                    }

                    _ProjectCode = value;
                    RaisePropertyChanged(nameof(ProjectCode));
                }
            }

            private string _ProjectName;

            /// <summary>
            /// 案件名
            /// </summary>
            public string ProjectName
            {
                get
                {
                    return _ProjectName;
                }

                set
                {
                    if (_ProjectName == value)
                    {
                        return;
                    }

                    _ProjectName = value;
                    RaisePropertyChanged(nameof(ProjectName));
                }
            }

            private bool _IsUnrelatedProject;

            /// <summary>
            /// 関連しない
            /// </summary>
            public bool IsUnrelatedProject
            {
                get
                {
                    return _IsUnrelatedProject;
                }
                set
                {
                    if (_IsUnrelatedProject == value)
                    {
                        return;
                    }

                    _IsUnrelatedProject = value;
                    RaisePropertyChanged(nameof(IsUnrelatedProject));
                }
            }

            /// <summary>
            /// 検索条件クリア
            /// </summary>
            public void Clear()
            {
                // Every assignment goes through its setter, so only fields that actually change
                // raise PropertyChanged.
                From = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                To = From.Value.AddMonths(1);
                SupplierId = null;
                SupplierCode = null;
                SupplierName = null;
                ProjectId = null;
                ProjectCode = null;
                ProjectName = null;
                // Setting SearchType also raises IsSearchTypePurchase and IsSearchTypeProject.
                SearchType = SearchTypes.Purchase;
                IsUnrelatedProject = false;
            }

            /// <summary>
            /// 検索パラメータの出力
            /// </summary>
            /// <returns></returns>
            public override Dictionary<string, string> ToDictionary()
            {
                // Each value is an operator prefix, a colon and the value. SearchType is cast to
                // int, so it becomes eq:N. Dates are cut to yyyyMM, and the seeded month window
                // sends gte with this month and lte with the next month. A null date still adds
                // its key, with an empty string as the value.
                Dictionary<string, string> param = new Dictionary<string, string>
                {
                    { "search_type", string.Format("eq:{0}", (int)SearchType) },
                    { "target_date_from", From == null ? "" : "gte:" + From?.ToString("yyyyMM") },
                    { "target_date_to", To == null ? "" : "lte:" + To?.ToString("yyyyMM") }
                };

                // Only filters for the selected search type are added, so a supplier still set
                // while in project mode is not sent.
                if (IsSearchTypePurchase)
                {
                    if (SupplierId.HasValue)
                    {
                        // The numeric SupplierId is sent: for example, 15 becomes eq:15.
                        param.Add("m_supplier_name", string.Format("eq:{0}", SupplierId));
                    }
                }
                if (IsSearchTypeProject)
                {
                    if (ProjectId.HasValue)
                    {
                        param.Add("project_id", string.Format("eq:{0}", ProjectId));
                    }
                    // Added in every project-mode search. A bool formats as True or False, giving
                    // eq:True or eq:False.
                    param.Add("unrelated_project", string.Format("eq:{0}", IsUnrelatedProject));
                }

                return param;
            }

            /// <summary>
            /// 検索条件表示
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Starts with &R and a line break. The conditions then follow on one line, each
                // beginning with a space.
                StringBuilder sb = new StringBuilder("&R" + Environment.NewLine);

                if (From != null || To != null)
                {
                    // Added when either end is set. A null end formats as empty, so with only From
                    // set the text ends with the tilde and nothing after it.
                    sb.Append(string.Format(" 対象期間: {0:yyyy/MM} ～ {1:yyyy/MM}", From, To));
                }
                if (IsSearchTypeProject)
                {
                    // The check is on ProjectId but the text printed is ProjectName, so a name
                    // without an id is not shown.
                    if (ProjectId != null)
                    {
                        sb.Append(" 案件：" + ProjectName);
                    }
                    sb.Append(IsUnrelatedProject ? " 案件なし" : "");
                }
                if (IsSearchTypePurchase)
                {
                    // The check is on SupplierId but SupplierName is printed, matching the project
                    // case above.
                    if (SupplierId != null)
                    {
                        sb.Append(" 仕入先：" + SupplierName);
                    }
                }

                return sb.ToString();
            }

            /// <summary>
            /// ソート順取得
            /// </summary>
            /// <returns></returns>
            public override string SortOrder()
            {
                // Returns an empty string, so this condition requests no sort order.
                return "";
            }
        }
    }
}
