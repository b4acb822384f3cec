/*
 * Backs a screen that compares project cost with purchase cost per project (案件別). A nested
 * ProjectCondition holds the period and supplier filters. SearchAsync validates the period, passes
 * the condition to PlanResultServices with the code "Q4", and replaces PlanResultProjectLists with
 * the returned rows. LoadedCommand runs one automatic search on first load, ClearClickAsync resets
 * the filters and rows after a Yes answer, and Export writes the XamDataGrid passed as its
 * parameter to Excel, using the condition text as extra header text. IsBusy is shared state:
 * search and export set it while they work, and LoadedCommand returns early while it is true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet.Commands;
using PeldeRel.Infrastructures;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using Infragistics.Windows.DataPresenter;

namespace PeldeRel.ViewModels
{
    /// <summary>
    ///案件原価と購買原価の比較（案件別）
    /// </summary>
    public class OUT_Q_4WindowViewModel : ViewModelBase
    {
        #region フィールド
        #region サービス
        /// <summary>
        ///案件原価と購買原価の比較（案件別）
        /// </summary>
        public PlanResultServices Service { get; private set; } = new PlanResultServices();
        #endregion

        /// <summary>
        /// Created once with two fixed strings and exposed read-only, so every binding receives the
        /// same instance.
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件", "クリア" });

        #region 検索
        /// <summary>
        /// Both commands are built lazily in their property getters and cached here, so each getter
        /// returns the same instance on every call.
        /// </summary>
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _SearchCommand;
        #endregion

        #region 案件原価と購買原価の比較（案件別）
        /// <summary>
        /// 案件原価と購買原価の比較（案件別）
        /// </summary>
        public ObservableCollection<PlanResultProjectList> PlanResultProjectLists { get; set; } = new ObservableCollection<PlanResultProjectList>();
        #endregion

        /// <summary>
        /// Stays true until LoadedCommand gets past its busy check once; it keeps the automatic
        /// first search from running again when the load event repeats.
        /// </summary>
        bool init = true;

        /// <summary>
        /// 抽出条件
        /// </summary>
        public ProjectCondition Condition { get; set; } = new ProjectCondition();

        #endregion

        #region プロパティ
        /// <summary>
        /// 初期表示
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Starting idle means the first LoadedCommand run is not skipped by its IsBusy check.
            IsBusy = false;
        }

        /// <summary>
        /// 画面ロード時
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                return _loadedCommand
                        ?? (_loadedCommand = new ViewModelCommand(() =>
                        {
                            // A load that arrives while a search or export is running does
                            // nothing, and init stays true, so a later load still performs the
                            // first search.
                            if (IsBusy)
                            {
                                return;
                            }

                            if (init)
                            {
                                // Both ends start at today's date, and ToDictionary keeps only
                                // year and month, so the first search covers just the current
                                // month.
                                Condition.target_ym_from = DateTime.Now.Date;
                                Condition.target_ym_to = Condition.target_ym_from;

                                // The command runs an async lambda, so Execute returns at the
                                // first await inside SearchAsync and init is cleared before the
                                // results arrive; IsBusy is already true by then, so a repeated
                                // load is ignored either way.
                                SearchCommand.Execute();
                                init = false;
                            }
                        }));
            }
        }

        /// <summary>
        /// クリアが実行されます。
        /// </summary>
        /// <remarks>本メソッドで、画面で保持している情報をクリアしてください。</remarks>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            base.ClearClickAsync(model);

            // The filters and rows are reset only when model.DialogResult is Yes after the base
            // call; any other answer leaves the screen unchanged.
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                // 保持している情報をクリアします。
                Condition.Clear();
                // Emptying the rows and then re-raising CanExecuteChanged keeps the export
                // command's state in step with the now-empty grid.
                PlanResultProjectLists.Clear();
                ExportCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 検索ボタン
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    // Failures in the service call and in row handling are caught inside
                    // SearchAsync's own try block, not by the command.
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
        public async Task SearchAsync()
        {

            // 操作ログを記録する
            AddOperationLog("OUT_Q_4", "Search", FormTitle + "検索");

            // Validation runs before IsBusy is set, so a rejected period shows its messages and
            // returns without sending a request or touching the busy flag.
            var errorMessages = ConditionValidation();

            if (errorMessages.Count() > 0)
            {
                ShowMessage.ShowMessages(errorMessages, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }

            IsBusy = true;
            try
            {
                // The fixed code "Q4" is sent along with the condition; the Q5 screen calls a
                // different search method with its own code.
                var response = await Service.SearchPlanResultProjectAsync(Condition, "Q4");

                // A non-Ok status shows E0033 and returns before the rows are touched, so the
                // previous results stay on screen; finally still clears IsBusy.
                if (response.Status != SearchApiResponse<PlanResultProjectList>.ResponseStatus.Ok)
                {
                    var message = new List<string>();
                    message.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    ShowMessage.ShowMessages(message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }
                else
                {
                    // An Ok status can still carry an error code; the server's field names are
                    // swapped for screen labels, so text mentioning "target ym from.value" reads
                    // "期間（FROM）". Execution then continues, and the rows are still replaced with
                    // whatever Results holds.
                    if (response.ErrorCode != null)
                    {
                        var srrMsg = response.ErrorMessage.Replace("target ym from.value", "期間（FROM）");
                        srrMsg = srrMsg.Replace("target ym to.value", "期間（TO）");
                        ShowMessage.ShowMessages(new List<string> { srrMsg }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    }
                }

                // Old rows are removed before the new ones are appended, so results from two
                // searches never mix.
                PlanResultProjectLists.Clear();
                PlanResultProjectLists.AddRange(response.Results);

                ExportCommand.RaiseCanExecuteChanged();

                // An empty result shows E0008 after the grid has already been emptied, so the user
                // sees both the empty grid and the message.
                if (!PlanResultProjectLists.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }

                return;
            }
            catch (Exception)
            {
                // Any exception from the call or from filling the rows shows E0070 and is logged;
                // if it happens after Clear, the grid may hold only part of the new rows.
                ShowMessage.ShowErrorMessages(MessageError.E0070, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + "Q-4案件原価と購買原価の比較（案件別）検索処理失敗");
            }
            finally
            {
                // Runs on every exit path, including the early return after a bad status, so the
                // busy flag cannot stay set after a search.
                IsBusy = false;
            }
        }

        /// <summary>
        /// The grid to export arrives as the command parameter rather than being held by this view
        /// model.
        /// </summary>
        private ListenerCommand<XamDataGrid> _ExportCommand;
        public ListenerCommand<XamDataGrid> ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                {
                    _ExportCommand = new ListenerCommand<XamDataGrid>(Export, CanExport);
                }
                return _ExportCommand;
            }
        }

        /// <summary>
        /// Export is always enabled; an empty result list is handled inside Export with message
        /// E0008.
        /// </summary>
        public bool CanExport()
        {
            return true;
        }
        public void Export(XamDataGrid parameter)
        {
            // This local title is used for both the log entry and the Excel title, and it hides
            // the inherited FormTitle that SearchAsync uses.
            var FormTitle = "案件原価と購買原価の比較（案件別）";
            // 操作ログを記録する
            AddOperationLog("OUT_Q_4", "Export", FormTitle + "Excel出力");
            try
            {

                // Returns before IsBusy is set, but the finally block still sets IsBusy to false.
                if (!PlanResultProjectLists.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }
                IsBusy = true;

                // Condition.ToString() supplies the period and supplier text; the callback below
                // chooses a number format from each field's name, and the remaining hooks are null
                // or empty.
                ExportToExcel(parameter
                         , FormTitle
                         , Condition.ToString()
                         , null
                         , (e) =>
                         {
                             string currentField = (e.Field as FieldItem).Name;

                             // The four rate fields get a percent format, so a stored 0.1234 shows
                             // as 12.34%; every other field gets #,##0, so 1234567.8 shows as
                             // 1,234,568.
                             if (currentField == "gross_profit_rate" || currentField == "sales_gross_profit_rate" || currentField == "fluctuation_rate" || currentField == "purchase_gross_profit_rate")
                             {
                                 
                                 e.FormatSettings.FormatString = "0.00%";
                             }
                             else
                             {
                                 e.FormatSettings.FormatString = "#,##0";
                             }

                         }
                         , null
                         , (e) => { }
                         , (e) => { }
                         , null);
            }
            catch (Exception e)
            {
                // Export failures are only logged; unlike search failures, they show no message.
                Logger.Error(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Collects every period error instead of stopping at the first one, so a screen with both
        /// dates empty shows two E0001 messages at once.
        /// </summary>
        private List<string> ConditionValidation()
        {
            List<string> errorMessages = new List<string>();

            /*期間（From）*/
            if (!Condition.target_ym_from.HasValue)
            {
                errorMessages.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "期間（FROM）"));
            }
            /* 期間（To）*/
            if (!Condition.target_ym_to.HasValue)
            {
                errorMessages.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "期間（TO）"));
            }
            // Order is checked only when both dates exist, and it compares full dates: a From of
            // the 20th and a To of the 5th in the same month are rejected with E0104, even though
            // both would send the same yyyy/MM.
            if (Condition.target_ym_from.HasValue && Condition.target_ym_to.HasValue)
            {
                if (Condition.target_ym_from.Value > Condition.target_ym_to.Value)
                {
                    errorMessages.Add(ShowMessage.GetErrorMessage(MessageError.E0104, "期間"));
                }
            }


            return errorMessages;

        }
        #endregion

        /// <summary>
        /// Holds this screen's search filters; each setter ignores an equal value and otherwise
        /// raises PropertyChanged with its own name, so bindings refresh only on a real change.
        /// </summary>
        public class ProjectCondition : ConditionBase
        {

            public ProjectCondition()
            {
            }
            #region フィールド
            /// <summary>
            /// In the shown code, m_supplier_id feeds the filter map, while m_supplier_code and
            /// m_supplier_name are read only by ToString.
            /// </summary>
            private string _m_supplier_id;
            private string _m_supplier_code;
            private string _m_supplier_name;

            #region 対象年月
            /// <summary>
            /// Nullable so an unset date can be represented; ConditionValidation rejects a null
            /// value before any search is sent.
            /// </summary>
            private DateTime? _target_ym_from;
            private DateTime? _target_ym_to;
            #endregion

            #endregion

            #region プロパティ
            /// <summary>
            /// Supplies no sort order; it returns an empty string.
            /// </summary>
            public override string SortOrder()
            {
                return "";
            }

            public string m_supplier_id
            {
                get
                {
                    return _m_supplier_id;
                }
                set
                {
                    if (_m_supplier_id == value)
                        return;
                    _m_supplier_id = value;
                    RaisePropertyChanged("m_supplier_id");
                }
            }

            public string m_supplier_code
            {
                get
                {
                    return _m_supplier_code;
                }
                set
                {
                    if (_m_supplier_code == value)
                        return;
                    _m_supplier_code = value;
                    RaisePropertyChanged("m_supplier_code");
                }
            }

            public string m_supplier_name
            {
                get
                {
                    return _m_supplier_name;
                }
                set
                {
                    if (_m_supplier_name == value)
                        return;
                    _m_supplier_name = value;
                    RaisePropertyChanged("m_supplier_name");
                }
            }

            /// <summary>
            /// FROM年月
            /// </summary>
            public DateTime? target_ym_from
            {
                get
                {
                    return _target_ym_from;
                }
                set
                {
                    if (_target_ym_from == value)
                        return;
                    _target_ym_from = value;
                    RaisePropertyChanged("target_ym_from");
                }
            }

            /// <summary>
            /// TO年月
            /// </summary>
            public DateTime? target_ym_to
            {
                get
                {
                    return _target_ym_to;
                }
                set
                {
                    if (_target_ym_to == value)
                        return;
                    _target_ym_to = value;
                    RaisePropertyChanged("target_ym_to");
                }
            }

            /// <summary>
            /// 検索項目をクリア
            /// </summary>
            public void Clear()
            {
                // To is copied from From after From is set, so both hold the same date; the three
                // supplier fields go back to null.
                target_ym_from = DateTime.Now.Date;
                target_ym_to = target_ym_from;
                m_supplier_id = null;
                m_supplier_code = null;
                m_supplier_name = null;
            }

            #endregion

            #region パブリックメソッド

            /// <summary>
            /// Builds the filter map from the condition, and all three keys are always present. A
            /// set date becomes "gte:" or "lte:" plus yyyy/MM, which drops the day. A blank
            /// supplier id gives an empty value, and an id of " 12 " becomes "eq:12".
            /// </summary>
            public override Dictionary<string, string> ToDictionary()
            {
                return new Dictionary<string, string>()
                {
                    { nameof(target_ym_from),target_ym_from==null?"":"gte:"+target_ym_from.Value.ToString("yyyy/MM") },
                    { nameof(target_ym_to),  target_ym_to==null?"":"lte:"+target_ym_to.Value.ToString("yyyy/MM") },
                    { "supplier_id",    (string.IsNullOrWhiteSpace(m_supplier_id)?"":"eq:"+ m_supplier_id.ToString().Trim()) }
                };
            }

            /// <summary>
            ///　検索条件 Excel印刷
            /// </summary>
            public override string ToString()
            {
                // The text always starts with "&R" and a new line; with no supplier code and no
                // dates, that prefix is all that is returned.
                StringBuilder result = new StringBuilder("&R" + Environment.NewLine);

                // The supplier part appears only when a supplier code is set, and it prints the
                // supplier name.
                if (!string.IsNullOrWhiteSpace(m_supplier_code))
                {
                    result.Append(" 得意先: " + m_supplier_name);
                }

                // If only one end is set, the other formats as empty, so only From gives " 期間:
                // yyyy/MM ～ " with nothing after the tilde.
                if (target_ym_from.HasValue || target_ym_to.HasValue)
                {
                    result.Append(string.Format(" 期間: {0:yyyy/MM} ～ {1:yyyy/MM}", target_ym_from, target_ym_to));
                }
                return result.ToString();
            }
            #endregion パブリックメソッド
        }
    }
}
