/*
 * Searches records of type J1 over a month range, filtered by either a supplier or a project,
 * shows them in a bound collection, and exports the grid to Excel. On the first Loaded run it
 * fills in a one-month default range and runs SearchAsync once. SearchAsync validates the nested
 * SearchCondition, sends it through J1Service and replaces SearchResults with the reply. Export
 * hands the grid, the condition's ToString text and a cell-format hook to ExportToExcel.
 * SearchCondition is the state everything shares: the view binds to it, ToDictionary renders it as
 * filter pairs, and Clear resets it along with the results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Infragistics.Windows.DataPresenter;
using System.Reflection;
using System.Windows.Forms;

namespace PeldeRel.ViewModels
{
    public class OUT_J_1WindowViewModel : ViewModelBase
    {
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件", "クリア" });

        /// <summary>
        /// Queried by SearchAsync with the current Condition; the reply's Status, ErrorCode and
        /// Results decide what the screen shows.
        /// </summary>
        public J1Service Service { get; set; } = new J1Service();

        #region 画面フィールド用
        /// <summary>
        /// SearchAsync refills this same instance with Clear and AddRange instead of assigning a
        /// new collection, so the view keeps receiving change notifications from the object it
        /// bound to.
        /// </summary>
        public ObservableCollection<J1> SearchResults { get; set; } = new ObservableCollection<J1>();

        public SearchCondition Condition { get; set; } = new SearchCondition();
        #endregion

        /// <summary>
        /// Stays true until a Loaded run gets past the busy check, so the default dates and the
        /// automatic search happen once and a later Loaded run does not overwrite what the user has
        /// entered.
        /// </summary>
        private bool init = true;

        #region コマンド
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _SearchCommand;
        private ListenerCommand<XamDataGrid> _ExportCommand;
        #endregion

        #region 画面指定情報
        /// <summary>
        /// 出力ファイル名
        /// </summary>
        private string ExportFileName => "仕入チェックリスト";

        /// <summary>
        /// Exception等出力ファイル名
        /// </summary>
        private string ExceptionName => "J_1仕入チェックリスト";

        /// <summary>
        /// サマリー項目が存在する場合の現在の小数点桁数
        /// </summary>
        private int SummaryCurrentIndex => 6;
        #endregion

        #region コマンド

        #region 初期処理

        /// <summary>
        /// 初期処理
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.IsBusy = false;
        }
        #endregion
        #region LoadedCommand

        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    // Lazily created once and cached in the field, so every binding gets the same
                    // command instance.
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        // While busy, this run exits before touching init, so the next Loaded run
                        // still applies the defaults.
                        if (this.IsBusy) return;
                        //結びつける際とりあえず
                        if (this.init)
                        {
                            // If today is in month M, From becomes day 1 of M and To becomes day 1
                            // of M+1. In December, AddMonths rolls To over into January of the
                            // following year.
                            this.Condition.From = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                            this.Condition.To = this.Condition.From.Value.AddMonths(1);
                            // Execute starts the async search and returns without waiting for it,
                            // so init is cleared while the search may still be running.
                            this.SearchCommand.Execute();
                            this.init = false;
                        }
                    });
                }
                return _loadedCommand;
            }
        }

        #endregion

        #region ExcelOutEvent

        /// <summary>
        /// エクセルのセルのデータ形式を変更する
        /// </summary>
        /// <param name="e"></param>
        private void OnCellExporting(CellExportingEventArgs e)
        {
            // Picks an Excel number format by the grid field's name; fields not listed here keep
            // their default format.
            var fieldname = ((FieldItem)e.Field).Name;
            switch (fieldname)
            {
                case nameof(J1.Quantity):
                    // Quantity keeps two decimals with thousands separators, e.g. 1234.5 is
                    // written as 1,234.50.
                    e.FormatSettings.FormatString = "#,##0.00";
                    break;
                case nameof(J1.Price):
                case nameof(J1.Amount):
                    // Price and Amount are rounded to whole numbers with separators, e.g.
                    // 1234567.4 shows as 1,234,567.
                    e.FormatSettings.FormatString = "#,##0";
                    break;
                default: break;
            }
        }

        #region サマリー項目が存在する場合

        /// <summary>
        /// Summary部のセル出力前処理
        /// </summary>
        /// <param name="e"></param>
        private void OnSummaryCellExporting(SummaryCellExportingEventArgs e)
        {
        }

        /// <summary>
        /// Summary部のセル出力後処理
        /// </summary>
        /// <param name="e"></param>
        private void OnSummaryCellExported(SummaryCellExportedEventArgs e)
        {
        }

        #endregion

        #endregion

        #region 条件検証
        /// <summary>
        /// Collects every problem instead of stopping at the first, so a missing FROM and a missing
        /// TO are reported together; SearchAsync only proceeds when the list is empty.
        /// </summary>
        private List<string> ConditionValidation()
        {
            List<string> ret = new List<string>();

            if (!this.Condition.From.HasValue)
            {
                ret.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "対象期間（FROM）"));
            }

            if (!this.Condition.To.HasValue)
            {
                ret.Add(ShowMessage.GetErrorMessage(MessageError.E0001, "対象期間（TO）"));
            }

            if (this.Condition.From.HasValue && this.Condition.To.HasValue)
            {
                // Only a strictly later From fails, so From equal to To is accepted; the order
                // check is skipped when either end is missing, since those cases already produced
                // E0001.
                if (this.Condition.From.Value > this.Condition.To.Value)
                {
                    ret.Add(ShowMessage.GetErrorMessage(MessageError.E0104, "対象期間"));
                }
            }

            return ret;
        }

        #endregion

        #region update検索用の検討事項
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            base.ClearClickAsync(model);

            // クリアの場合
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                // Runs only when the dialog result carried by model is Yes. Condition.Clear
                // restores the one-month default rather than nulls, so a search right after a
                // clear passes validation; RaiseCanExecuteChanged lets bound export controls
                // re-query CanExport.
                this.Condition.Clear();
                this.SearchResults.Clear();
                this.ExportCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region SearchCommand

        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    _SearchCommand = new ViewModelCommand(async () => { await this.SearchAsync(); });
                }
                return _SearchCommand;
            }
        }

        /// <summary>
        /// Order is log, validate, mark busy, query, then show results; validation failures return
        /// before IsBusy is set, so the busy state is never left on by them.
        /// </summary>
        public async Task SearchAsync()
        {
            // 画面名とボタン名を引数にして、これまでのメソッドを呼んでログを出す。
            this.AddOperationLog("OUT_J_1", "Search", this.FormTitle + "検索");

            // 入力チェック
            List<string> errors = ConditionValidation();
            if (errors.Count > 0)
            {
                ShowMessage.ShowMessages(errors);
                return;
            }
            // From here on, the finally block resets IsBusy on every path, including the early
            // return for a non-Ok status and any exception.
            this.IsBusy = true;
            try
            {
                // サーバーに問い合わせ
                SearchApiResponse<J1> result = await this.Service.SearchAsync(Condition);

                // ステータスがエラーの場合
                if (result.Status != SearchApiResponse<J1>.ResponseStatus.Ok)
                {
                    // A non-Ok status shows only the generic E0033 search error and leaves the
                    // previous SearchResults untouched.
                    List<string> errorMessages = new List<string>();
                    errorMessages.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    ShowMessage.ShowMessages(errorMessages);
                    return;
                }
                // データが取得できたらビューモデルにデータを設定する

                if(result.ErrorCode != null)
                {
                    // A non-null ErrorCode shows the server's ErrorMessage but does not return, so
                    // any results in the same reply are still loaded below.
                    List<string> errorMessage = new List<string>();
                    errorMessage.Add(result.ErrorMessage);
                    ShowMessage.ShowMessages(errorMessage);
                }
                // Old rows are cleared before the new ones are added, so the grid never mixes two
                // searches.
                this.SearchResults.Clear();
                this.SearchResults.AddRange(result.Results);
                this.ExportCommand.RaiseCanExecuteChanged();

                // An Ok reply with no rows still counts as a completed search; the user gets E0008
                // and an empty grid.
                if (!this.SearchResults.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                }
            }
            catch (Exception)
            {
                // Any exception from the query or from loading results shows E0070 and writes a
                // log entry; SearchResults may then hold whatever was loaded before the failure.
                ShowMessage.ShowErrorMessages(MessageError.E0070);
                this.Logger.Error(MethodBase.GetCurrentMethod().Name + ExceptionName + "検索処理失敗");
            }
            finally
            {
                this.IsBusy = false;
            }
        }
        #endregion
        /// <summary>
        /// Exportが許可されているか
        /// </summary>
        /// <returns>Boolean</returns>
        public bool CanExport() => true;

        #region ExportCommand

        public ListenerCommand<XamDataGrid> ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                {
                    // The view passes its XamDataGrid as the command parameter, so Export receives
                    // the grid it should write out.
                    _ExportCommand = new ListenerCommand<XamDataGrid>(Export, CanExport);
                }
                return _ExportCommand;
            }
        }

        /// <summary>
        /// Execute
        /// </summary>
        /// <param name="parameter"></param>
        public void Export(XamDataGrid parameter)
        {
            // ExportFileName serves both as the label in the operation log and as the name
            // argument passed to ExportToExcel.
            var appstatus = this.ExportFileName;
            // 画面名とボタン名を引数にして、これまでのメソッドを呼んでログを出す。
            this.AddOperationLog("OUT_J_1", "Export", appstatus + "Excel出力");

            // Export is refused with the same E0008 message used for an empty search, so nothing
            // is written when there are no rows.
            if(!this.SearchResults.Any())
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }
            try
            {
                this.IsBusy = true;
                // Passes the condition's ToString text, OnCellExporting for number formats and the
                // two summary hooks; the remaining hook arguments are null.
                this.ExportToExcel(parameter, appstatus, this.Condition.ToString(), null, OnCellExporting, null, OnSummaryCellExporting, OnSummaryCellExported, null);
            }
            catch (Exception e)
            {
                // Export failures are only logged and no message is shown to the user; IsBusy is
                // still reset by the finally block.
                this.Logger.Error(e);
            }
            finally
            {
                this.IsBusy = false;
            }
        }
        #endregion

        public void OnSortChanged(bool value)
        {
        }

        #endregion

        /// <summary>
        /// Holds the bindable search inputs. Each setter compares before assigning, so
        /// PropertyChanged fires only on real changes, and SearchType drives which of the supplier
        /// or project fields ToDictionary and ToString use.
        /// </summary>
        public class SearchCondition : ConditionBase
        {
            /// <summary>
            /// 対象期間・取引日（開始）
            /// </summary>
            private DateTime? _From;

            public DateTime? From
            {
                get { return this._From; }
                set
                {
                    if (this._From == value) return;
                    this._From = value;
                    RaisePropertyChanged();
                }
            }

            /// <summary>
            /// 対象期間・取引日（終了）
            /// </summary>
            private DateTime? _To;

            
            public DateTime? To
            {
                get { return this._To; }
                set
                {
                    if (this._To == value) return;
                    this._To = value;
                    RaisePropertyChanged();
                }
            }

            /// <summary>
            /// 検索区分
            /// </summary>
            private I3SearchTypes.SearchTypes _SearchType;
            public I3SearchTypes.SearchTypes SearchType
            {
                get { return this._SearchType; }
                set
                {
                    if (this._SearchType == value) return;
                    this._SearchType = value;
                    RaisePropertyChanged();
                    // The two Is* flags are computed from SearchType, so they must be raised here
                    // or radio buttons bound to them would not refresh.
                    RaisePropertyChanged(nameof(this.IsSearchTypePurchase));
                    RaisePropertyChanged(nameof(this.IsSearchTypeProject));
                }
            }

            /// <summary>
            /// Built for radio-button binding: setting true switches SearchType, while setting
            /// false is ignored, so the unchecked button cannot change the type on its own.
            /// </summary>
            public bool IsSearchTypePurchase
            {
                get { return this.SearchType == I3SearchTypes.SearchTypes.Purchase; }
                set { if (value) { this.SearchType = I3SearchTypes.SearchTypes.Purchase; } }
            }

            public bool IsSearchTypeProject
            {
                get { return this.SearchType == I3SearchTypes.SearchTypes.Project; }
                set { if (value) { this.SearchType = I3SearchTypes.SearchTypes.Project; } }
            }

            #region 仕入先コード
            /// <summary>
            /// 仕入先ID
            /// </summary>
            private int? _SupplierId;
            public int? SupplierId
            {
                get { return this._SupplierId; }
                set
                {
                    if (this._SupplierId == value) return;
                    this._SupplierId = value;
                    this.RaisePropertyChanged();
                }
            }

            /// <summary>
            /// 仕入先コード
            /// </summary>
            private string _SupplierCode;
            public string SupplierCode
            {
                get { return this._SupplierCode; }
                set
                {
                    if (this._SupplierCode == value) return;
                    this._SupplierCode = value;
                    this.RaisePropertyChanged();
                }
            }

            /// <summary>
            /// 仕入先名
            /// </summary>
            private string _SupplierName;
            public string SupplierName
            {
                get { return this._SupplierName; }
                set
                {
                    if (this._SupplierName == value) return;
                    this._SupplierName = value;
                    this.RaisePropertyChanged();
                }
            }

            #endregion

            #region 案件コード

            /// <summary>
            /// 案件ID
            /// </summary>
            private int? _ProjectId;

            public int? ProjectId
            {
                get { return this._ProjectId; }
                set
                {
                    if (this._ProjectId == value) return;
                    this._ProjectId = value;
                    this.RaisePropertyChanged();
                }
            }
            /// <summary>
            /// 案件コード
            /// </summary>
            private string _ProjectCode;
            public string ProjectCode
            {
                get { return this._ProjectCode; }
                set
                {
                    if (this._ProjectCode == value) return;
                    this._ProjectCode = value;
                    this.RaisePropertyChanged();
                }
            }

            /// <summary>
            /// 案件名
            /// </summary>
            private string _ProjectName;
            public string ProjectName
            {
                get { return this._ProjectName; }
                set
                {
                    if (this._ProjectName == value) return;
                    this._ProjectName = value;
                    this.RaisePropertyChanged();
                }
            }

            /// <summary>
            /// 案件指定なし
            /// </summary>
            private bool _IsUnrelatedProject;
            public bool IsUnrelatedProject
            {
                get { return this._IsUnrelatedProject; }
                set
                {
                    if (this._IsUnrelatedProject == value) return;
                    this._IsUnrelatedProject = value;
                    this.RaisePropertyChanged();
                }
            }

            #endregion

            /// <summary>
            /// Resets to the same one-month range that LoadedCommand applies, to Purchase mode and
            /// to no supplier or project; it does not touch the result list, which ClearClickAsync
            /// clears separately.
            /// </summary>
            public void Clear()
            {
                this.From = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                this.To = this.From.Value.AddMonths(1);
                this.SupplierId = null;
                this.SupplierCode = null;
                this.SupplierName = null;
                this.ProjectId = null;
                this.ProjectCode = null;
                this.ProjectName = null;
                this.SearchType = I3SearchTypes.SearchTypes.Purchase;
                this.IsUnrelatedProject = false;
            }

            #region ToDictionary
            /// <summary>
            /// Dates are sent at month precision. For From on day 1 of month M and To on day 1 of
            /// M+1, the pairs are gte:M and lte:M+1 in yyyyMM form. search_type carries the enum's
            /// integer value.
            /// </summary>
            public override Dictionary<string, string> ToDictionary()
            {
                var ret = new Dictionary<string, string> { { "search_type", $"eq:{(int)this.SearchType}" } };

                // A null date still adds its key, with an empty value, so both date keys are
                // always present.
                ret.Add("target_date_from", this.From == null ? "" : "gte:" + this.From?.ToString("yyyyMM"));
                ret.Add("target_date_to", this.To == null ? "" : "lte:" + this.To?.ToString("yyyyMM"));

                // Only the filters of the active type are added; supplier fields entered in
                // Project mode, or project fields in Purchase mode, are left out.
                if (this.IsSearchTypePurchase)
                {
                    if (this.SupplierId != null)
                    {
                        ret.Add("m_supplier_name", $"eq:{this.SupplierId}");
                    }
                }
                if (this.IsSearchTypeProject)
                {
                    if (this.ProjectId != null)
                    {
                        ret.Add("project_id", $"eq:{this.ProjectId}");
                    }
                    // Always sent in Project mode, as eq:True or eq:False from bool.ToString.
                    ret.Add("unrelated_project", $"eq:{this.IsUnrelatedProject}");
                }
                return ret;
            }
            #endregion

            #region ToString
            /// <summary>
            /// ConditionをToStringで文字列にする
            /// </summary>
            /// <returns>string</returns>
            public override string ToString()
            {
                // The text begins with &R and a newline, the Excel header/footer code for the
                // right section. Export passes the result to ExportToExcel.
                StringBuilder ret = new StringBuilder("&R" + Environment.NewLine);

                if (this.From.HasValue || this.To.HasValue)
                {
                    // A null end formats as an empty string in the interpolation, so with only
                    // From set the line ends with the separator and nothing after it.
                    ret.Append($" 対象期間: {this.From:yyyy/MM} ～ {this.To:yyyy/MM}");
                }
                if (this.IsSearchTypeProject)
                {
                    if (this.ProjectId != null)
                    {
                        // The name is appended only when ProjectId is set, so a typed name without
                        // a chosen ID is not shown; the supplier part below follows the same rule.
                        ret.Append(" 案件：" + this.ProjectName);
                    }
                    ret.Append(this.IsUnrelatedProject ? " 案件なし" : "");
                }
                if (this.IsSearchTypePurchase)
                {
                    if (this.SupplierId != null)
                    {
                        ret.Append(" 仕入先：" + this.SupplierName);
                    }
                }

                return ret.ToString();
            }
            #endregion
            #region SortOrder
            public override string SortOrder()
            {
                return "";
            }
            #endregion
        }
    }
}
