/*
 * Searches comparison rows for a month range and an optional supplier, shows them in a grid and
 * exports that grid to Excel. LoadedCommand fills both period ends with today's date and runs
 * SearchCommand once. SearchAsync then validates Condition, sends it to PlanResultServices with
 * the "Q2" key and replaces PlanResultManageNoLists with the returned rows. Export reads the same
 * collection and uses Condition.ToString() as the header text. IsBusy is shared by all of these:
 * the load step checks it, and search and export set it and clear it in their finally blocks.
 */
using Infragistics.Windows.DataPresenter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Livet.Commands;
using Infragistics.Documents.Excel;
using Infragistics.Documents.Reports.Report.Cell;
using Infragistics.Windows.Editors;
using System.Windows;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// 案件受注原価と案件売上原価の比較（管理番号別） Q-2
    /// </summary>
    public class OUT_Q_2WindowViewModel : ViewModelBase
    {
        #region PROPERTIES
        /// <summary>
        /// One service instance is kept for the view model's lifetime, and SearchAsync passes it
        /// Condition together with the "Q2" key.
        /// </summary>
        public PlanResultServices Service { get; private set; } = new PlanResultServices();
        /// <summary>
        /// Holds the texts for clearing the shown search conditions; ClearClickAsync acts on the
        /// DialogResult of the model it receives.
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel("表示している検索条件", "クリア");
        /// <summary>
        /// Rows bound to the grid and the only data Export checks for emptiness; SearchAsync and
        /// ClearClickAsync change it in place, so the bound instance never changes.
        /// </summary>
        public ObservableCollection<PlanResultManageNoList> PlanResultManageNoLists { get; set; } = new ObservableCollection<PlanResultManageNoList>();

        /// <summary>
        /// Stays true until LoadedCommand runs its first search; if the view loads while IsBusy is
        /// set, it stays true so that a later load still runs that search.
        /// </summary>
        private bool init = true;

        #endregion

        /// <summary>
        /// 検索条件クラス
        /// </summary>
        public class SearchCondition : ConditionBase
        {
            /// <summary>得意先ID</summary>
            private string _m_supplier_id;

            /// <summary>得意先CD</summary>
            private string _m_supplier_code;

            /// <summary>得意先名</summary>
            private string _m_supplier_name;

            /// <summary>期間（FROM）</summary>
            private DateTime? _target_ym_from;

            /// <summary>期間（TO）</summary>
            private DateTime? _target_ym_to;

            //
            // キャッシュフレッシュでソートする時、渡さないため
            // override　して空文字　を返す。
            //
            public override string SortOrder()
            {
                return "";
            }

            /// <summary>
            /// Each setter returns early on an equal value, so PropertyChanged fires only on a real
            /// change; a second Clear that sets null again raises nothing.
            /// </summary>
            public string m_supplier_id
            {
                get { return _m_supplier_id; }
                set
                {
                    if (_m_supplier_id == value)
                        return;
                    _m_supplier_id = value;
                    RaisePropertyChanged();
                }
            }

            public string m_supplier_code
            {
                get { return _m_supplier_code; }
                set
                {
                    if (_m_supplier_code == value)
                        return;
                    _m_supplier_code = value;
                    RaisePropertyChanged();
                }
            }

            public string m_supplier_name
            {
                get { return _m_supplier_name; }
                set
                {
                    if (_m_supplier_name == value)
                        return;
                    _m_supplier_name = value;
                    RaisePropertyChanged();
                }
            }

            public DateTime? target_ym_from
            {
                get { return _target_ym_from; }
                set
                {
                    if (_target_ym_from == value)
                        return;
                    _target_ym_from = value;
                    RaisePropertyChanged();
                }
            }

            public DateTime? target_ym_to
            {
                get { return _target_ym_to; }
                set
                {
                    if (_target_ym_to == value)
                        return;
                    _target_ym_to = value;
                    RaisePropertyChanged();
                }
            }

            /// <summary>
            /// Both ends are reset to today's date, with the time at midnight, rather than to null,
            /// so ConditionValidation passes on the next search; the supplier is dropped.
            /// </summary>
            public void Clear()
            {
                target_ym_from = DateTime.Now.Date;
                target_ym_to = target_ym_from;
                m_supplier_id = null;
                m_supplier_code = null;
                m_supplier_name = null;
            }

            /// <summary>
            /// All three keys are always present, and a missing value becomes an empty string.
            /// Dates keep only year and month, so a FROM on any day of a month gives the same gte:
            /// filter; the supplier id is trimmed, so " 42 " becomes "eq:42".
            /// </summary>
            public override Dictionary<string, string> ToDictionary()
            {
                return new Dictionary<string, string>
                {
                    {"target_ym_from", (this.target_ym_from == null) ? "" : ("gte:" + this.target_ym_from.Value.ToString("yyyy/MM"))},
                    {"target_ym_to", (this.target_ym_to == null) ? "" : ("lte:" + this.target_ym_to.Value.ToString("yyyy/MM"))},
                    {"supplier_id", string.IsNullOrWhiteSpace(this.m_supplier_id) ? "" : ("eq:" + this.m_supplier_id.ToString().Trim())}
                };
            }

            /// <summary>
            /// Builds the header text for the Excel export, starting with "&amp;R" and a line
            /// break. The supplier part is added only when the code is non-blank, yet it prints the
            /// name. The period part appears when either end is set, and a null end formats as
            /// empty text.
            /// </summary>
            public override string ToString()
            {
                StringBuilder result = new StringBuilder("&R" + Environment.NewLine);
                if (!string.IsNullOrWhiteSpace(this.m_supplier_code))
                    result.Append(" 得意先: " + this.m_supplier_name);

                if (this.target_ym_from != null || this.target_ym_to != null)
                    result.Append(string.Format(" 期間: {0:yyyy/MM} ～ {1:yyyy/MM}", this.target_ym_from, this.target_ym_to));

                return result.ToString();
            }
        }

        public SearchCondition Condition { get; set; } = new SearchCondition();

        #region 初期化
        /// <summary>
        /// IsBusy is cleared after base setup so that LoadedCommand's busy check does not skip the
        /// first load.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.IsBusy = false;
        }
        #endregion

        #region LoadedCommand

        private ViewModelCommand _loadedCommand;
        public ViewModelCommand LoadedCommand
        {
            get
            {
                // The command is built once and cached. On the first load it seeds both period
                // ends so validation passes, then starts the search. Execute returns at the
                // search's first await, so init becomes false while the search may still be
                // running.
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() =>
                {
                    if (this.IsBusy)
                        return;

                    if (this.init)
                    {
                        this.Condition.target_ym_from = DateTime.Now.Date;
                        this.Condition.target_ym_to = this.Condition.target_ym_from;
                        this.SearchCommand.Execute();//検索処理
                        this.init = false;
                    }
                }));
            }
        }

        /// <summary>
        /// The base call runs first. Only a Yes result resets the condition, empties the rows and
        /// makes ExportCommand query CanExport again.
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            base.ClearClickAsync(model);

            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                this.Condition.Clear();
                this.PlanResultManageNoLists.Clear();
                this.ExportCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region SearchCommand

        private ViewModelCommand _SearchCommand;

        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    // The command's caller gets no task to await, so SearchAsync must catch its
                    // own failures.
                    _SearchCommand = new ViewModelCommand(async () => await SearchAsync());
                }
                return _SearchCommand;
            }
        }


        public async Task SearchAsync()
        {
            AddOperationLog("OUT_Q_2", "Search", this.FormTitle + "検索");

            // Validation errors are shown and the method returns before IsBusy is set, so the try
            // and finally below are skipped.
            var errors = ConditionValidation();
            if (errors.Count() > 0)
            {
                ShowMessage.ShowMessages(errors, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }
            this.IsBusy = true;

            try
            {

                var result = await this.Service.SearchPlanResultManageNoAsync(this.Condition, "Q2");
                // A non-Ok status shows a generic search error and leaves the current rows
                // untouched; finally still clears IsBusy.
                if (result.Status != SearchApiResponse<PlanResultManageNoList>.ResponseStatus.Ok)
                {
                    var message = new List<string>();
                    message.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    ShowMessage.ShowMessages(message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }

                // A set ErrorCode shows the server message with the period field names swapped for
                // on-screen labels. The code still goes on to replace the rows with
                // result.Results.
                if (result.ErrorCode != null)
                {
                    var resultErrorMessage = result.ErrorMessage.Replace("target ym from.value", "期間（FROM）");
                    resultErrorMessage = resultErrorMessage.Replace("target ym to.value", "期間（TO）");
                    ShowMessage.ShowMessages(new List<string> { resultErrorMessage }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }

                // The collection is cleared and refilled in place, so the grid bound to it sees
                // the change; ExportCommand then queries CanExport again.
                this.PlanResultManageNoLists.Clear();
                this.PlanResultManageNoLists.AddRange(result.Results);
                this.ExportCommand.RaiseCanExecuteChanged();

                // An empty result leaves an empty grid and shows the no-data message.
                if (!this.PlanResultManageNoLists.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }

                return;
            }
            catch (Exception)
            {
                // Any exception, whether from the service or from filling the list, shows a
                // failure message and logs the method name; if it came after Clear, the rows stay
                // cleared.
                ShowMessage.ShowErrorMessages(MessageError.E0070, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                Logger.Error($"{MethodBase.GetCurrentMethod().Name}" + "Q-2案件受注原価と案件売上原価の比較（管理番号別）検索処理失敗");
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        #endregion

        #region Excel出力

        /// <summary>
        /// The command is created on first access and takes the grid as its parameter. CanExport
        /// returns true, so the command stays enabled and Export checks for rows itself.
        /// </summary>
        public Livet.Commands.ListenerCommand<XamDataGrid> ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                {
                    _ExportCommand = new Livet.Commands.ListenerCommand<XamDataGrid>(Export, CanExport);
                }
                return _ExportCommand;
            }
        }
        private Livet.Commands.ListenerCommand<XamDataGrid> _ExportCommand;
    
        public bool CanExport()
        {
            return true;
        }

        public void Export(XamDataGrid parameter)
        {
            // A fixed title is used for both the log and the export, while SearchAsync logs
            // FormTitle.
            string formTitle = "案件受注原価と案件売上原価の比較（管理番号別）";
            AddOperationLog("OUT_Q_2", "Export", formTitle + "Excel出力");
            try
            {

                // With no rows, the export stops here before IsBusy is set.
                if (!this.PlanResultManageNoLists.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }

                this.IsBusy = true;
                // Receives the grid, the title and Condition.ToString() as header; the callback
                // below sets the number format of each field.
                this.ExportToExcel(parameter,
                    formTitle,
                    this.Condition.ToString(),
                    null,
                    (e) =>
                    {
                        var name = ((Infragistics.Windows.DataPresenter.FieldItem)e.Field).Name;
                        // The three rate fields get 0.00%, so 0.1234 shows as 12.34%. Every other
                        // field, whatever its type, gets #,##0, so 1234567.8 shows as 1,234,568.
                        if (name == "gross_profit_rate" || name == "sales_gross_profit_rate" || name == "fluctuation_rate")
                        {
                            e.FormatSettings.FormatString = "0.00%";
                        }
                        else
                        {
                            e.FormatSettings.FormatString = "#,##0";
                        }
                    }, null,
                    (e) =>
                    {
                    },
                    (e) =>
                    {
                    },
                    null
                    );
            }
            catch (Exception ex)
            {
                // Export failures are only logged, with no message shown; finally still clears
                // IsBusy.
                Logger.Error(ex);
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        #endregion

        #region Validation

        /// <summary>
        ///  検索条件 validation
        /// </summary>
        private List<string> ConditionValidation()
        {
            // Collects every error instead of stopping at the first, so a condition with both ends
            // missing gives two messages and skips the order check.
            var errorList = new List<string>();

            if (this.Condition.target_ym_from == null)
            {
                errorList.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "期間（FROM）"));
            }
            if (this.Condition.target_ym_to == null)
            {
                errorList.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "期間（TO）"));
            }
            if (this.Condition.target_ym_from != null && this.Condition.target_ym_to != null)
            {
                // Compares full dates, not just months. A FROM on the 10th and a TO on the 1st of
                // the same month fail, although both print as the same yyyy/MM.
                if (this.Condition.target_ym_from > this.Condition.target_ym_to)
                {
                    errorList.Add(ShowMessage.GetErrorMessage(MessageError.E0104, "期間"));
                }
            }
            return errorList;
        }
        #endregion
    }
}
