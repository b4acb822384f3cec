/*
 * Runs a screen that compares project order costs with project sales costs per project, using
 * date-range search conditions bound to the view. On first load it defaults the period to today
 * and searches once. SearchAsync validates the conditions, calls the plan-result service with the
 * key "Q1" and replaces the grid's collection with the results. Export writes the bound grid to
 * Excel, with a header string built from the conditions and per-column number formats. The nested
 * condition class feeds the service through ToDictionary and the export through ToString, and
 * Clear resets it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet.Commands;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Shares the IsBusy flag between search, export and load, so a running operation suppresses
    /// the load-time search.
    /// </summary>
    public class OUT_Q_1WindowViewModel : ViewModelBase
    {
        #region ﾌﾟﾛﾊﾟﾃｨ

        /// <summary>
        /// Service that performs the search; SearchAsync is its only caller in this class.
        /// </summary>
        public PlanResultServices Service { get; private set; } = new PlanResultServices();
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new[] { "表示している検索条件", "クリア" });
        // 原価
        public ObservableCollection<PlanResultProjectList> PlanResultProjectLists { get; set; } = new ObservableCollection<PlanResultProjectList>();

        // 初期化動作制御
        bool init = true;

        /// <summary>
        /// One condition instance serves validation, the service query, the Excel header text and
        /// clearing, so the view's edits reach all four.
        /// </summary>
        public iv Condition { get; set; } = new iv();

        #endregion

        #region 初期化

        public override void Initialize()
        {
            base.Initialize();
            // Starts idle so that the first LoadedCommand run is not skipped by its busy guard.
            IsBusy = false;
        }
        #endregion

        #region 画面ロード時処理

        private ViewModelCommand _loadedCommand;
        public ViewModelCommand LoadedCommand
        {
            get
            {
                return this._loadedCommand ?? (this._loadedCommand = new ViewModelCommand(() =>
                {
                    // If the view fires Loaded again while a search or export is running, nothing
                    // happens.
                    if (IsBusy)
                    {
                        return;
                    }
                    // The init flag limits defaulting and the automatic search to the first load.
                    // Later loads keep whatever conditions the user left.
                    if (init)
                    {
                        Condition.target_ym_from = DateTime.Now.Date;
                        Condition.target_ym_to = Condition.target_ym_from;
                        // Execute starts SearchAsync through an async lambda without awaiting it.
                        // As a result, init is cleared as soon as SearchAsync first yields, not
                        // when the search finishes.
                        SearchCommand.Execute();
                        init = false;
                    }
                }));
            }
        }


        #endregion
        #region クリア処理

        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            base.ClearClickAsync(model);
            // Conditions and results are reset only when the confirmation returns Yes. Any other
            // answer leaves the screen unchanged.
            if (model.DialogResult == DialogResult.Yes)
            {
                Condition.Clear();
                PlanResultProjectLists.Clear();
                // Re-queries CanExport after the list changes, but CanExport always returns true,
                // so the export button stays enabled either way.
                ExportCommand.RaiseCanExecuteChanged();
            }
        }



        #endregion
        #region 検索処理

        private ViewModelCommand _SearchCommand;
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                    _SearchCommand = new ViewModelCommand(async () => { await SearchAsync(); });

                return _SearchCommand;
            }
        }

        /// <summary>
        /// The operation log is written before validation, so rejected searches are logged too.
        /// IsBusy is set only after validation passes, and the finally block always clears it
        /// again, including on an early return.
        /// </summary>
        public async Task SearchAsync()
        {
            AddOperationLog("OUT_Q_1", "Search", FormTitle + "検索");

            // 必須入力チェック
            var messages = ConditionValidation();
            // All validation messages are shown together in one box, and no service call is made.
            if (messages.Count() > 0)
            {
                ShowMessage.ShowMessages(messages, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }

            IsBusy = true;

            try
            {
                var searchResult = await Service.SearchPlanResultProjectAsync(Condition, "Q1");
                // Any status other than Ok shows the fixed search-failure message and keeps the
                // previous results on screen.
                if (searchResult.Status != Models.Common.SearchApiResponse<PlanResultProjectList>.ResponseStatus.Ok)
                {
                    // タイムアウトエラー時
                    var errorMessages = new List<string> { ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }) };
                    ShowMessage.ShowMessages(errorMessages, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    return;
                }

                // エラーがあるかチェック
                if (searchResult.ErrorCode != null)
                {
                    // Swaps the API's field paths for screen labels. For example, a message
                    // containing "target ym from.value" is shown with "期間（FROM）" in that place.
                    var message = searchResult.ErrorMessage.Replace("target ym from.value", "期間（FROM）");
                    message = message.Replace("target ym to.value", "期間（TO）");
                    ShowMessage.ShowMessages(new List<string> { message }, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }

                // Results replace the previous list rather than adding to it. This step is reached
                // after an ErrorCode message as well, so whatever Results holds is still shown.
                PlanResultProjectLists.Clear();
                PlanResultProjectLists.AddRange(searchResult.Results);
                ExportCommand.RaiseCanExecuteChanged();
                
                // An empty result set gives an information-style error E0008 after the grid has
                // already been cleared.
                if (!PlanResultProjectLists.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                }
            }
            catch (Exception)
            {
                // Exceptions are reported to the user and logged with a fixed text only. The
                // exception object itself is not passed to the logger here.
                ShowMessage.ShowErrorMessages(MessageError.E0070);
                this.Logger.Error(MethodBase.GetCurrentMethod().Name + "Q-1案件受注原価と案件売上原価の比較（案件別）検索処理失敗");
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion
        #region エクセル作成処理

        private ListenerCommand<XamDataGrid> _ExportCommand;

        public ListenerCommand<XamDataGrid> ExportCommand
        {
            get
            {
                if (this._ExportCommand == null)
                {
                    this._ExportCommand = new ListenerCommand<XamDataGrid>(Export, CanExport);
                }

                return this._ExportCommand;
            }
        }

        /// <summary>
        /// Export is never disabled. The empty-list case is handled inside Export instead.
        /// </summary>
        public bool CanExport()
        {
            return true;
        }

        public void Export(XamDataGrid parameter)
        {
            const string exportName = "案件受注原価と案件売上原価の比較（案件別）";
            AddOperationLog("OUT_Q_1", "Export", exportName + "Excel出力");

            try
            {
                // Refuses to export an empty grid, using the same E0008 message as an empty
                // search.
                if (!PlanResultProjectLists.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                    return;
                }

                IsBusy = true;
                // The grid comes from the view as the command parameter. The condition's ToString
                // supplies the extra text passed with the export, setCellFormat formats each cell,
                // and the summary-cell handlers are empty.
                this.ExportToExcel(parameter, exportName, Condition.ToString(), null, setCellFormat, null, (SummaryCellExportingEventArgs e) => { }, (SummaryCellExportedEventArgs e) => { }, null);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Three rate columns use a percent format, so a value of 0.1234 displays as 12.34%. Every
        /// other column gets a thousands-separated integer format, so 1234567.8 displays as
        /// 1,234,568.
        /// </summary>
        private void setCellFormat(CellExportingEventArgs e)
        {
            var fieldName = e.Field.Name;
            switch (fieldName)
            {
                case "gross_profit_rate":
                case "sales_gross_profit_rate":
                case "fluctuation_rate":
                    // データフォーマット：％（小数点2位）
                    e.FormatSettings.FormatString = "0.00%";
                    break;
                default:
                    // データフォーマット
                    e.FormatSettings.FormatString = "#,##0";
                    break;
            }
        }
        #endregion
        #region 入力チェック

        /// <summary>
        /// Returns an empty list when both dates are set and in order. Each missing date adds its
        /// own E0001 message, and the order check runs only when both dates are present.
        /// </summary>
        private List<string> ConditionValidation()
        {
            var messages = new List<string>();
            if (Condition.target_ym_from == null)
            {
                messages.Add(ShowMessage.GetErrorMessage(MessageError.E0001, new string[] { "期間（FROM）" }));
            }
            if (Condition.target_ym_to == null)
            {
                messages.Add(ShowMessage.GetErrorMessage(MessageError.E0001, new string[] { "期間（TO）" }));
            }
            if (Condition.target_ym_from.HasValue == true)
            {
                if (Condition.target_ym_to.HasValue == true)
                {
                    // Compares full DateTime values including the day. The service receives only
                    // year and month, but two dates in the same month still fail this check if
                    // FROM has the later day.
                    if (Condition.target_ym_from.Value > Condition.target_ym_to.Value)
                    {
                        messages.Add(ShowMessage.GetErrorMessage(MessageError.E0104, new string[] { "期間" }));
                    }
                }
            }
            return messages;
        }

        #endregion
        #region inner class definition

        /// <summary>
        /// Bindable search conditions. Each setter raises PropertyChanged with the property's own
        /// name so that view bindings refresh.
        /// </summary>
        public class iv : ConditionBase
        {
            /// <summary>
            /// No sort order is supplied for this search.
            /// </summary>
            public override string SortOrder()
            {
                return "";
            }

            private string _m_supplier_id;
            public string m_supplier_id
            {
                get
                {
                    return this._m_supplier_id;
                }
                set
                {
                    // Skips assignment and notification when the value is unchanged, so re-setting
                    // the same value raises no PropertyChanged.
                    if (this._m_supplier_id == value)
                        return;
                    this._m_supplier_id = value;
                    this.RaisePropertyChanged("m_supplier_id");
                }
            }

            private string _m_supplier_code;
            public string m_supplier_code
            {
                get
                {
                    return this._m_supplier_code;
                }
                set
                {
                    if (this._m_supplier_code == value)
                        return;
                    this._m_supplier_code = value;
                    this.RaisePropertyChanged("m_supplier_code");
                }
            }

            private string _m_supplier_name;
            public string m_supplier_name
            {
                get
                {
                    return this._m_supplier_name;
                }
                set
                {
                    if (this._m_supplier_name == value)
                        return;
                    this._m_supplier_name = value;
                    this.RaisePropertyChanged("m_supplier_name");
                }
            }

            private DateTime? _target_ym_from;
            public DateTime? target_ym_from
            {
                get
                {
                    return this._target_ym_from;
                }
                set
                {
                    if (this._target_ym_from == value)
                        return;
                    this._target_ym_from = value;
                    this.RaisePropertyChanged("target_ym_from");
                }
            }

            private DateTime? _target_ym_to;
            public DateTime? target_ym_to
            {
                get
                {
                    return this._target_ym_to;
                }
                set
                {
                    if (this._target_ym_to == value)
                        return;
                    this._target_ym_to = value;
                    this.RaisePropertyChanged("target_ym_to");
                }
            }

            /// <summary>
            /// Resets the period to today rather than to null, so a search right after clearing
            /// passes validation. The supplier fields go back to null.
            /// </summary>
            public void Clear()
            {
                this.target_ym_from = DateTime.Now.Date;
                this.target_ym_to = this.target_ym_from;
                this.m_supplier_id = null;
                this.m_supplier_code = null;
                this.m_supplier_name = null;
            }

            /// <summary>
            /// Builds operator-prefixed filter values. A FROM date in March becomes "gte:yyyy/03",
            /// where yyyy is its year, and the TO date uses "lte:". Null dates or a blank supplier
            /// id become "" instead.
            /// </summary>
            public override Dictionary<string, string> ToDictionary()
            {
                return new Dictionary<string, string>
                {
                    { "target_ym_from", this.target_ym_from == null ? "" : "gte:" + this.target_ym_from.Value.ToString("yyyy/MM") },
                    { "target_ym_to", this.target_ym_to == null ? "" : "lte:" + this.target_ym_to.Value.ToString("yyyy/MM") },
                    { "supplier_id", string.IsNullOrWhiteSpace(this.m_supplier_id) ? "" : "eq:" + this.m_supplier_id.ToString().Trim() },
                };
            }

            public override string ToString()
            {
                // Produces the text passed to ExportToExcel. It starts with "&R" and a line break,
                // then appends the supplier and period parts.
                var sb = new StringBuilder("&R" + Environment.NewLine);
                // The test is on the supplier code but the text printed is the supplier name, so a
                // name without a code is left out.
                if (!string.IsNullOrWhiteSpace(this.m_supplier_code))
                {
                    sb.Append(" 得意先: " + this.m_supplier_name);
                }
                if (this.target_ym_from != null || this.target_ym_to != null)
                {
                    // Printed when either date is set. A null date formats as an empty string,
                    // leaving that side of "～" blank.
                    sb.Append(string.Format(" 期間: {0:yyyy/MM} ～ {1:yyyy/MM}", this.target_ym_from, this.target_ym_to));
                }
                return sb.ToString();
            }
        }
        #endregion
    }
}
