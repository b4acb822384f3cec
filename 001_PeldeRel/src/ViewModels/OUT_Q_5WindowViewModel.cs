/*
 * Backs a screen that compares project cost with purchase cost per management number (管理番号別). A
 * nested ManageNoCondition holds the period and supplier filters. SearchAsync checks the period,
 * sends the condition to PlanResultServices.SearchPlanResultManageNoAsync with the code "Q5", and
 * swaps the returned rows into PlanResultManageNoLists. LoadedCommand searches once on first load,
 * ClearClickAsync resets the filters and rows when the answer is Yes, and Export writes the
 * XamDataGrid passed as its parameter to Excel. IsBusy is shared: search and export set it, and
 * LoadedCommand does nothing while it is true.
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
    /// 案件原価と購買原価の比較（管理番号別） 
    /// </summary>
    public class OUT_Q_5WindowViewModel : ViewModelBase
    {
        #region フィールド
        #region サービス
        /// <summary>
        /// 案件原価と購買原価の比較（管理番号別）
        /// </summary>
        public PlanResultServices Service { get; private set; } = new PlanResultServices();
        #endregion

        /// <summary>
        /// Built once from two fixed strings and exposed read-only, so every binding sees the same
        /// instance.
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件", "クリア" });

        #region 検索
        /// <summary>
        /// Cached command instances created on first access by the matching property getters.
        /// </summary>
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _SearchCommand;
        #endregion

        #region 案件原価と購買原価の比較（管理番号別）

        /// <summary>
        /// 案件原価と購買原価の比較（管理番号別）
        /// </summary>
        public ObservableCollection<PlanResultManageNoList> PlanResultManageNoLists { get; set; } = new ObservableCollection<PlanResultManageNoList>();
        #endregion

        /// <summary>
        /// Set to false the first time LoadedCommand passes its busy check, so repeated load events
        /// do not search again.
        /// </summary>
        bool init = true;

        /// <summary>
        /// 抽出条件
        /// </summary>
        public ManageNoCondition Condition { get; set; } = new ManageNoCondition();

        #endregion

        #region プロパティ
        /// <summary>
        /// 初期表示
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Leaves the view model idle so the first LoadedCommand run is not blocked by its
            // IsBusy check.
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
                            // A load that arrives during a search or export is ignored, and init
                            // stays true, so the next load still triggers the first search.
                            if (IsBusy)
                            {
                                return;
                            }

                            if (init)
                            {
                                // Both ends get today's date; ToDictionary sends only year and
                                // month, so the initial search covers the current month only.
                                Condition.target_ym_from = DateTime.Now.Date;
                                Condition.target_ym_to = Condition.target_ym_from;

                                // Execute returns when SearchAsync reaches its first await, so
                                // init becomes false before the rows arrive; IsBusy is already
                                // true by then, so another load is still blocked.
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

            // Nothing is reset unless model.DialogResult is Yes after the base call.
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                // 保持している情報をクリアします。
                Condition.Clear();
                // The rows are emptied and export availability is re-queried so the command's
                // state matches the cleared grid.
                PlanResultManageNoLists.Clear();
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
                    // The command runs this async lambda without awaiting it; errors from the
                    // service call are handled inside SearchAsync's try block.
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
            AddOperationLog("OUT_Q_5", "Search", FormTitle + "検索");

            // Validation runs before IsBusy is set, so an invalid period shows its messages and
            // returns with no request sent.
            var errorMessages = ConditionValidation();

            if (errorMessages.Count() > 0)
            {
                ShowMessage.ShowMessages(errorMessages, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }

            IsBusy = true;
            try
            {
                // Passes the fixed code "Q5"; the per-project screen uses "Q4" with a different
                // search method.
                var response = await Service.SearchPlanResultManageNoAsync(Condition, "Q5");

                // A non-Ok status shows E0033 and keeps the previous rows, because it returns
                // before Clear; finally still resets IsBusy.
                if (response.Status != SearchApiResponse<PlanResultManageNoList>.ResponseStatus.Ok)
                {
                    var message = new List<string>();
                    message.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    ShowMessage.ShowMessages(message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }
                else
                {
                    // With an Ok status the server can still report an error; its field names are
                    // rewritten to the screen labels 期間（FROM） and 期間（TO）, and the rows are
                    // replaced afterwards anyway.
                    if (response.ErrorCode != null)
                    {
                        var srrMsg = response.ErrorMessage.Replace("target ym from.value", "期間（FROM）");
                        srrMsg = srrMsg.Replace("target ym to.value", "期間（TO）");
                        ShowMessage.ShowMessages(new List<string> { srrMsg }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    }
                }

                // Clearing before appending ensures the grid holds only the latest search's rows.
                PlanResultManageNoLists.Clear();
                PlanResultManageNoLists.AddRange(response.Results);

                ExportCommand.RaiseCanExecuteChanged();

                // E0008 tells the user the search returned no rows; the grid has already been
                // emptied at this point.
                if (!PlanResultManageNoLists.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }

                return;
            }
            catch (Exception)
            {
                // Any exception shows E0070 and is logged; a failure after Clear can leave the
                // grid partly filled.
                ShowMessage.ShowErrorMessages(MessageError.E0070, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                Logger.Error(System.Reflection.MethodBase.GetCurrentMethod().Name + "Q-5案件原価と購買原価の比較（管理番号別）検索処理失敗");
            }
            finally
            {
                // Resets the busy flag on every exit path, including the early return after a bad
                // status.
                IsBusy = false;
            }
        }

        /// <summary>
        /// The grid to export is supplied as the command parameter.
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
        /// Always enabled; Export itself shows E0008 when there are no rows.
        /// </summary>
        public bool CanExport()
        {
            return true;
        }
        public void Export(XamDataGrid parameter)
        {
            // The local title serves as both the log text and the Excel title, and it hides the
            // inherited FormTitle used by SearchAsync.
            var FormTitle = "案件原価と購買原価の比較（管理番号別）";
            // 操作ログを記録する
            AddOperationLog("OUT_Q_5", "Export", FormTitle + "Excel出力");
            try
            {

                // With no rows, the method returns before IsBusy is set; the finally block still
                // writes false.
                if (!PlanResultManageNoLists.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }
                IsBusy = true;

                // The header text comes from Condition.ToString(); only the field-format callback
                // does any work, and the other hooks are null or empty.
                ExportToExcel(parameter
                         , FormTitle
                         , Condition.ToString()
                         , null
                         , (e) =>
                         {
                             string currentField = (e.Field as FieldItem).Name;

                             // Rate fields use a percent format (0.0567 shows as 5.67%); all other
                             // fields use #,##0, so 98765.4 shows as 98,765.
                             if (currentField == "gross_profit_rate" || currentField == "sales_gross_profit_rate"  || currentField == "fluctuation_rate"|| currentField == "purchase_gross_profit_rate")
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
                // Errors are logged without a message to the user.
                Logger.Error(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Gathers all period errors together; both dates missing yields two E0001 messages, and
        /// From after To yields E0104.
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
            // The order check needs both dates and compares full dates, so a From later in the
            // same month than To fails even though both send the same yyyy/MM.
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
        /// Filter object for this screen; each setter skips an equal value and otherwise raises
        /// PropertyChanged with its own name.
        /// </summary>
        public class ManageNoCondition : ConditionBase
        {

            public ManageNoCondition()
            {
            }
            #region フィールド
            /// <summary>
            /// m_supplier_id feeds the filter map; code and name are read only by ToString.
            /// </summary>
            private string _m_supplier_id;
            private string _m_supplier_code;
            private string _m_supplier_name;

            #region 対象年月
            /// <summary>
            /// Nullable dates; ConditionValidation rejects null before any search is sent.
            /// </summary>
            private DateTime? _target_ym_from;
            private DateTime? _target_ym_to;
            #endregion

            #endregion

            #region プロパティ
            /// <summary>
            /// Supplies no sort order: the result is an empty string.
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
                // From is set first and To copies it, so both hold today's date; the supplier
                // fields return to null.
                target_ym_from = DateTime.Now.Date;
                target_ym_to = target_ym_from;
                m_supplier_id = null;
                m_supplier_code = null;
                m_supplier_name = null;
            }

            #endregion

            #region パブリックメソッド

            /// <summary>
            /// All three keys are always present. A date becomes "gte:" or "lte:" plus yyyy/MM,
            /// dropping the day. The supplier id is trimmed after "eq:" (" A1 " becomes "eq:A1"),
            /// and a blank id gives an empty value.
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
                // Starts with "&R" and a new line; with no supplier code and no dates, only that
                // prefix is returned.
                StringBuilder result = new StringBuilder("&R" + Environment.NewLine);

                // Checked on the supplier code, but the supplier name is what gets printed.
                if (!string.IsNullOrWhiteSpace(m_supplier_code))
                {
                    result.Append(" 得意先: " + m_supplier_name);
                }

                // A missing end formats as empty, so only To set gives " 期間:  ～ yyyy/MM".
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
