/*
 * Drives the 請求一覧表 (billing list) window: on first load it prepares the search condition and runs
 * a search, and later searches replace the BillingLists grid source with the service's results.
 * The nested jd class holds the condition. It works in two modes chosen by its Filter list: an
 * editable mode with year-month, closing day and supplier type, or a fixed mode that queries only
 * the IDs carried in Filter. SearchAsync validates the condition, calls BillingListServices and
 * reports failures through message boxes. Export writes the grid to an Excel sheet, using the
 * condition text as the header and labelling the summary row. IsBusy is raised around searches and
 * exports, and LoadedCommand checks it before acting.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using Livet.Commands;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Excel = Infragistics.Documents.Excel;

namespace PeldeRel.ViewModels
{
    public class OUT_F_3WindowViewModel : ViewModelBase
    {
        #region Commands
        /// <summary>
        /// Each command is created lazily by its property getter and then reused.
        /// </summary>
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _SearchCommand;
        private ListenerCommand<XamDataGrid> _ExportCommand;


        #endregion Commands
        #region Override Methods
        public override void Initialize()
        {
            base.Initialize();
            // Starts the window not busy, so the first Loaded event is not skipped by the IsBusy
            // check.
            this.IsBusy = false;
        }
        #endregion Override Methods

        #region Define events
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (this._loadedCommand == null)
                {
                    this._loadedCommand = new ViewModelCommand(() =>
                    {
                        // 明細一覧取得が実行中はリターンします
                        if (IsBusy) return;
                        // init stays true only until the first load has started a search, so later
                        // Loaded events do not reset the condition or search again.
                        if (init)
                        {
                            //締日が可変なら年月はデフォルト値を与える
                            if (Condition.CanChangeCondition)
                            {
                                // In editable mode the year-month defaults to today. The keys 0
                                // and 30 are then removed from the closing-day choices because
                                // those values are set by the 随時 and 末日 checkboxes, so the
                                // CClosingDateOther lookup only accepts other days; the casts
                                // assume EnumHelper returns a Dictionary<string, string>.
                                Condition.year_month = DateTime.Now.Date;
                                Condition.ClosingDateList = EnumHelper.ToCollection<ClosingEnum.ClosingDate>(true);
                                if (Condition.ClosingDateList != null)
                                {
                                    ((Dictionary<string, string>)Condition.ClosingDateList).Remove(0.ToString());
                                    ((Dictionary<string, string>)Condition.ClosingDateList).Remove(30.ToString());
                                }
                            }
                            else
                            {
                                // In fixed-ID mode no year-month is used, since ToDictionary then
                                // sends only the ID list.
                                Condition.year_month = null;
                            }
                            //各種条件初期化
                            Condition.Sort = Condition.SortItems.First();
                            // Execute starts the async search without awaiting it, so init becomes
                            // false as soon as the search has begun.
                            SearchCommand.Execute();
                            init = false;
                        }
                        return;
                    });
                }
                return _loadedCommand;
            }
        }

        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            base.ClearClickAsync(model);
            // The condition and grid are only cleared when the user confirms with Yes.
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                Condition.Clear();
                BillingLists.Clear();
                ExportCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion Define events

        #region プロパティー

        /// <summary>
        /// Text pieces for the clear-confirmation message: what is being cleared and the action
        /// name.
        /// </summary>
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件", "クリア" });


        public BillingListServices Service { get; private set; } = new BillingListServices();


        public ObservableCollection<BillingList> BillingLists { get; set; } = new ObservableCollection<BillingList>();

        // 初回かどうかのフラグ
        bool init = true;

        #endregion プロパティー

        /// <summary>
        /// Column index used by Export: the summary row gets borders on columns 0 to 2 when this
        /// column is reached, and the 【合計】 label goes in the column just before it.
        /// </summary>
        private const int LC_GRID_COL_TOTAL = 3;

        #region 検索条件の説明
        /// <summary>
        /// Search condition bound to the window. CanChangeCondition (Filter empty or null) selects
        /// between the editable year-month/closing-day/supplier-type filters and a fixed list of
        /// IDs, and both ToDictionary and Clear branch on it.
        /// </summary>
        public class jd : ConditionBase
        {
            public override Dictionary<string, string> ToDictionary()
            {
                // Editable mode sends each filter as "eq:value", or "" when unset. For example,
                // closing_date 15 gives day = "eq:15", and year_month is sent as yyyyMM. Fixed
                // mode sends only "in:" plus the comma-joined non-null IDs from Filter, so Filter
                // [(12,a),(null,b),(7,c)] gives "in:12,7".
                if (CanChangeCondition)
                    return new Dictionary<string, string>
                    {
                        { "t_billing_summary_id", string.IsNullOrWhiteSpace(t_billing_summary_id) ? "" : "eq:" + t_billing_summary_id.ToString() },
                        { "year_month", year_month == null ? "" : "eq:"+ year_month.Value.ToString("yyyyMM") },
                        { "day", closing_date == null ? "" : "eq:"+ closing_date },
                        { "supplier_type", supplier_type == null? "": "eq:" + supplier_type}
                    };
                else
                    return new Dictionary<string, string>
                    {
                        { "t_billing_summary_id", "in:" + string.Join(",", Filter?.Where(w=>w.Item1!= null).Select(s=>s.Item1.ToString()))}
                    };
            }

            private bool _IsDesc;
            /// <summary>
            /// Sort direction flag, read by SortDirection, SortOrder and the export header text.
            /// </summary>
            public bool IsDesc
            {
                get
                {
                    return _IsDesc;
                }
                set
                {
                    if (this._IsDesc == value)
                        return;
                    this._IsDesc = value;
                    this.RaisePropertyChanged("IsDesc");
                }
            }

            /// <summary>
            /// Each tuple's int is a billing summary ID; entries with a null ID are skipped by
            /// ToDictionary. Any entry at all switches the condition into fixed-ID mode.
            /// </summary>
            public List<(int?, string)> Filter { get; set; } = new List<(int?, string)>();

            private string _t_billing_summary_id;
            /// <summary>ID</summary>
            public string t_billing_summary_id
            {
                get
                {
                    return _t_billing_summary_id;
                }
                set
                {
                    if (this._t_billing_summary_id == value)
                        return;
                    this._t_billing_summary_id = value;
                    this.RaisePropertyChanged("t_billing_summary_id");
                }
            }

            private DateTime? _year_month;
            /// <summary>年月</summary>
            public DateTime? year_month
            {
                get
                {
                    return _year_month;
                }
                set
                {
                    if (this._year_month == value)
                        return;
                    this._year_month = value;
                    this.RaisePropertyChanged("year_month");
                }
            }

            #region 締日

            /// <summary>
            /// Holds the chosen closing day. 30 comes from the 末日 checkbox, 0 from the 随時 checkbox,
            /// and any other value comes from CClosingDateOther. ToString parses it as a
            /// ClosingEnum.ClosingDate value.
            /// </summary>
            private byte? _closing_date;
            /// <summary>締日</summary>
            public byte? closing_date
            {
                get
                {
                    return _closing_date;
                }
                set
                {
                    if (this._closing_date == value)
                        return;
                    this._closing_date = value;
                    this.RaisePropertyChanged("closing_date");
                }
            }
            /// <summary>
            /// 締日(末日)
            /// </summary>
            public bool IsCClosingDateLastDay
            {
                get { return _isCClosingDateLastDay; }
                // Checking sets closing_date to 30, clears the free-entry text and disables the
                // other-day input. Unchecking clears closing_date only while it is still 30, so a
                // day chosen another way is kept. This setter raises no change notification for
                // itself; Clear raises it after resetting.
                set
                {
                    if (this._isCClosingDateLastDay == value)
                        return;
                    this._isCClosingDateLastDay = value;
                    if (value)
                    {
                        DispClosingDateOther = null;
                        this.closing_date = 30;
                        IsCClosingDateOtherEnabled = false;
                        this.RaisePropertyChanged("IsCClosingDateOtherEnabled");
                    }
                    else
                    {
                        if (closing_date == 30) this.closing_date = null;
                    }
                }
            }
            private bool _isCClosingDateLastDay;
            /// <summary>
            /// 締日(随時)
            /// </summary>
            public bool IsCClosingDateAnytime
            {
                get { return _isCClosingDateAnytime; }
                // Same pattern as IsCClosingDateLastDay, using 0: checking sets closing_date to 0
                // and disables the other-day input, and unchecking clears closing_date only while
                // it is still 0.
                set
                {
                    if (this._isCClosingDateAnytime == value)
                        return;
                    this._isCClosingDateAnytime = value;
                    if (value)
                    {
                        DispClosingDateOther = null;
                        this.closing_date = 0;
                        IsCClosingDateOtherEnabled = false;
                        this.RaisePropertyChanged("IsCClosingDateAnytime");
                    }
                    else
                    {
                        if (closing_date == 0) this.closing_date = null;
                    }
                }
            }
            private bool _isCClosingDateAnytime;

            /// <summary>
            /// 締日（その他）チェック
            /// </summary>
            public bool IsCClosingDateOtherEnabled
            {
                // Sets the field without notifying; the checkbox setters raise
                // "IsCClosingDateOtherEnabled" themselves after changing it.
                get
                {
                    return _isCClosingDateOtherEnabled;
                }
                set
                {
                    if (this._isCClosingDateOtherEnabled == value)
                        return;
                    this._isCClosingDateOtherEnabled = value;
                }
            }
            private bool _isCClosingDateOtherEnabled;

            /// <summary>
            /// 締日（その他）
            /// </summary>
            public bool IsCClosingDateOther
            {
                get { return _isCClosingDateOther; }
                // Checking enables the other-day input and copies CClosingDateOther into
                // closing_date when that day is a key in ClosingDateList. For example, 20 is
                // applied if "20" is listed, and 30 is not applied because LoadedCommand removes
                // that key. A null CClosingDateOther clears closing_date. Unchecking leaves
                // closing_date unchanged. The lookup casts _closingDateList, which LoadedCommand
                // fills only in editable mode.
                set
                {
                    if (this._isCClosingDateOther == value)
                        return;
                    _isCClosingDateOther = value;
                    IsCClosingDateOtherEnabled = value;
                    if (value)
                    {
                        if (CClosingDateOther != null && ValidationNumeric.IsNumeric((int)CClosingDateOther))
                        {
                            if (((Dictionary<string, string>)_closingDateList).ContainsKey(CClosingDateOther.ToString()))
                                this.closing_date = byte.Parse(this.CClosingDateOther.ToString());
                        }
                        else
                            this.closing_date = null;
                    }
                    this.RaisePropertyChanged("IsCClosingDateOtherEnabled");
                }
            }
            private bool _isCClosingDateOther;
            /// <summary>
            /// 締日（選択肢）
            /// </summary>
            public object ClosingDateList
            {
                // Closing-day choices keyed by the day number as a string, and the lookup table
                // for CClosingDateOther and IsCClosingDateOther.
                get { return _closingDateList; }
                set
                {
                    if (this._closingDateList == value)
                        return;
                    this._closingDateList = value;
                    this.RaisePropertyChanged("ClosingDateList");
                }
            }
            private object _closingDateList;
            /// <summary>
            /// 締日（その他）
            /// </summary>
            public int? CClosingDateOther
            {
                get
                {
                    return _cClosingDateOther;
                }
                // A non-null day found in ClosingDateList becomes closing_date at once, whether or
                // not the other-day checkbox is checked; an unlisted day leaves closing_date as it
                // was. Setting null clears closing_date unless it holds 0 or 30 from the 随時 or 末日
                // checkbox.
                set
                {
                    if (_cClosingDateOther == value)
                        return;
                    _cClosingDateOther = value;
                    if (value != null && ValidationNumeric.IsNumeric((int)value))
                    {
                        if (((Dictionary<string, string>)_closingDateList).ContainsKey(_cClosingDateOther.ToString()))
                            this.closing_date = byte.Parse(CClosingDateOther.ToString());
                    }
                    else
                    {
                        if (closing_date != 0 && closing_date != 30) this.closing_date = null;
                    }
                    this.RaisePropertyChanged("CClosingDateOther");
                }
            }
            private int? _cClosingDateOther;

            /// <summary>
            /// 締日（表示用その他） 締日でも使われる不具合回避のためプロパティを別にする。
            /// </summary>
            public string DispClosingDateOther
            {
                // Display text for the other-day entry, cleared when 末日 or 随時 is checked.
                get
                {
                    return _dispClosingDateOther;
                }
                set
                {
                    if (this._dispClosingDateOther == value)
                        return;
                    this._dispClosingDateOther = value;
                    this.RaisePropertyChanged("DispClosingDateOther");
                }
            }
            private string _dispClosingDateOther;

            #endregion 締日

            #region -- 取引先種別 --
            /// <summary>
            /// 取引先種別
            /// </summary>
            public string supplier_type
            {
                // Derived only from the two flags: continuation alone gives the Continuation code,
                // glimpse alone gives the Glimpse code, and both or neither give null, which
                // ToDictionary sends as "" (no filter). The setter's stored value is not read by
                // this getter.
                get
                {
                    if (supplier_continuation_flag && !supplier_glimpse_flag)
                    {
                        return ((int)SupplierRelatedEnum.Type.Continuation).ToString();
                    }
                    else if (!supplier_continuation_flag && supplier_glimpse_flag)
                    {
                        return ((int)SupplierRelatedEnum.Type.Glimpse).ToString();
                    }
                    return null;
                }
                set
                {
                    if (this._supplier_type == value)
                        return;
                    this._supplier_type = value;
                    this.RaisePropertyChanged("supplier_type");
                }
            }
            private string _supplier_type;

            /// <summary>
            /// 継続
            /// </summary>
            public bool supplier_continuation_flag
            {
                get
                {
                    return _supplier_continuation_flag;
                }
                set
                {
                    if (this._supplier_continuation_flag == value)
                        return;
                    this._supplier_continuation_flag = value;
                    this.RaisePropertyChanged("supplier_continuation_flag");
                }
            }
            private bool _supplier_continuation_flag;
            /// <summary>
            /// 一見
            /// </summary>
            public bool supplier_glimpse_flag
            {
                get
                {
                    return _supplier_glimpse_flag;
                }
                set
                {
                    if (this._supplier_glimpse_flag == value)
                        return;
                    this._supplier_glimpse_flag = value;
                    this.RaisePropertyChanged("supplier_glimpse_flag");
                }
            }
            private bool _supplier_glimpse_flag;
            #endregion

            /// <summary>
            /// Fixed-ID mode resets only the direction and sort. Editable mode also resets
            /// year-month to today, unchecks all closing-day options and clears both supplier
            /// flags. It then raises notifications for the checkboxes, whose setters do not raise
            /// their own.
            /// </summary>
            public void Clear()
            {
                IsDesc = false;
                if (CanChangeCondition)
                {
                    year_month = DateTime.Now.Date;
                    closing_date = null;
                    IsCClosingDateLastDay = false;
                    IsCClosingDateAnytime = false;
                    IsCClosingDateOther = false;
                    DispClosingDateOther = null;
                    CClosingDateOther = null;
                    supplier_continuation_flag = false;
                    supplier_glimpse_flag = false;
                    RaisePropertyChanged("IsCClosingDateLastDay");
                    RaisePropertyChanged("IsCClosingDateAnytime");
                    RaisePropertyChanged("IsCClosingDateOther");
                }
                Sort = SortItems[0];
            }

            /// <summary>
            /// "-" before the sort key marks descending order.
            /// </summary>
            public string SortDirection => IsDesc ? "-" : "";

            public override string SortOrder()
            {
                // With no selected sort key the result is empty.
                if (string.IsNullOrEmpty(Sort?.Item2))
                    return "";
                string result = string.Empty;
                var others = new List<string> { };
                // Puts the selected key first with its direction prefix, then the remaining keys
                // in SortItems order without a prefix. Example: Sort on 締日 with IsDesc gives
                // "-billing_closing_date,supplier_cd".
                foreach (var e in SortItems)
                {
                    if (e.Item2 == Sort?.Item2)
                    {
                        result = SortDirection + Sort.Item2;
                        continue;
                    }
                    others.Add(e.Item2 ?? "");
                }
                foreach (var o in others)
                {
                    result += ",";
                    result += o;
                }
                return result;
            }

            /// <summary>ソート</summary>
            public Tuple<string, string> Sort
            {
                get { return _Sort; }
                set
                {
                    if (this._Sort == value)
                        return;
                    this._Sort = value;
                    this.RaisePropertyChanged("Sort");
                }
            }
            private Tuple<string, string> _Sort;

            /// <summary>
            /// Pairs of display label (Item1, shown in ToString) and sort key (Item2, used by
            /// SortOrder). Clear and LoadedCommand select the first pair.
            /// </summary>
            public List<Tuple<string, string>> SortItems { get; set; } = new List<Tuple<string, string>>()
            {
                Tuple.Create<string,string>("得意先","supplier_cd"),
                Tuple.Create<string,string>("締日","billing_closing_date"),
            };


            /// <summary>
            /// Builds the text Export passes as the sheet header, listing the year-month, closing
            /// day, supplier type and sort that are set. The closing day and supplier type are
            /// shown through their enum display names.
            /// </summary>
            public override string ToString()
            {
                var sb = new StringBuilder($"&R{Environment.NewLine}");

                if (year_month != null)
                {
                    sb.Append(string.Format(" 年月: {0:yyyy/MM}", year_month));
                }

                if (closing_date != null)
                {
                    var converter = new EnumDisplayNameConverter(typeof(ClosingEnum.ClosingDate));
                    var item = (ClosingEnum.ClosingDate)Enum.Parse(typeof(ClosingEnum.ClosingDate), _closing_date.ToString());
                    sb.Append($" 締日: {converter.ConvertToString(item)}");
                }
                if (supplier_type != null)
                {
                    var converter = new EnumDisplayNameConverter(typeof(SupplierRelatedEnum.Type));
                    var item = (SupplierRelatedEnum.Type)Enum.Parse(typeof(SupplierRelatedEnum.Type), supplier_type.ToString());
                    sb.Append($" 取引先種別: {converter.ConvertToString(item)}");
                }
                if (Sort != null)
                {
                    sb.Append($" ソート: {Sort.Item1} {(IsDesc ? "降順" : "昇順")}");
                }
                return sb.ToString();
            }

            /// <summary>
            /// True when Filter is null or empty, meaning the user can edit the date and supplier
            /// filters.
            /// </summary>
            public bool CanChangeCondition => Filter == null || !Filter.Any();
        }

        #endregion 検索条件の説明
        #region Search

        public ViewModelCommand SearchCommand
        {
            get
            {
                // The async lambda is not awaited by the command; SearchAsync catches its own
                // exceptions.
                if (this._SearchCommand == null)
                    this._SearchCommand = new ViewModelCommand(async () =>
                    {
                        await SearchAsync();
                    });

                return this._SearchCommand;
            }
        }

        /// <summary>
        /// 検索を実施する
        /// </summary>
        /// <returns>非同期タスク</returns>
        public async Task SearchAsync()
        {
            // Validation errors are shown before IsBusy is set, so an invalid condition returns
            // without touching the busy flag or the grid.
            AddOperationLog("OUT_F_3", "Search", FormTitle + "検索");

            var inputErrors = this.ConditionValidation();
            if (inputErrors.Count() > 0)
            {
                ShowMessage.ShowMessages(inputErrors, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }

            IsBusy = true;
            try
            {
                // Every return inside this try still runs the finally block, so IsBusy is always
                // reset after the service call.
                var result = await Service.SearchBillingListAsync(Condition);

                // A non-Ok status shows E0033 and returns, leaving the previous grid contents in
                // place.
                if (result.Status != SearchApiResponse<BillingList>.ResponseStatus.Ok)
                {
                    // エラーメッセージ
                    // 明細一覧の検索に失敗しました。
                    List<string> message = new List<string>();
                    message.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new[] { "検索" }));
                    ShowMessage.ShowMessages(message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error,
                        System.Windows.Forms.MessageBoxDefaultButton.Button1);

                    return;
                }
                // An error code with an Ok status only shows its message; the returned results are
                // still loaded below.
                if (result.ErrorCode != null)
                {
                    ShowMessage.ShowMessages(new List<string> { result.ErrorMessage },
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error,
                        System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }

                // The grid is replaced, not appended to. Total then shows the row count as text,
                // and an empty result shows E0008 after the grid has already been cleared.
                BillingLists.Clear();
                BillingLists.AddRange(result.Results);
                this.ExportCommand.RaiseCanExecuteChanged();
                this.Total = this.BillingLists.Count.ToString();
                if (this.BillingLists.Any() == false)
                {
                    // 該当データ無し
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null);
                    return;
                }
            }
            catch (Exception)
            {
                // 予期せぬエラー
                ShowMessage.ShowErrorMessages(MessageError.E0070, null);
                // Unexpected failures show E0070 and log the method name; the exception details
                // themselves are not logged.
                this.Logger.Error(MethodInfo.GetCurrentMethod().Name + "F-3請求一覧表検索処理失敗");
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion Search


        #region Export
        public ListenerCommand<XamDataGrid> ExportCommand
        {
            get
            {
                if (this._ExportCommand == null)
                    this._ExportCommand = new ListenerCommand<XamDataGrid>(this.Export, this.CanExport);

                return this._ExportCommand;
            }
        }

        public bool CanExport()
        {
            return true;
        }


        public void Export(XamDataGrid parameter)
        {
            string sheetName = "請求一覧表";
            AddOperationLog("OUT_F_3", "Export", sheetName + "Excel出力");
            try
            {
                // An empty list shows E0008 and returns before IsBusy is set.
                if (this.BillingLists.Any() == false)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008, null);
                    return;
                }
                IsBusy = true;
                this.ExportToExcel(parameter, sheetName, Condition.ToString(), null, (CellExportingEventArgs e) =>
                {
                    // Every exported data cell gets a thousands-separated integer format.
                    e.FormatSettings.FormatString = "#,##0";
                }, null, (SummaryCellExportingEventArgs e) =>
                {
                    // When the summary row reaches column 3, thin black borders are applied to
                    // columns 0 to 2 of that row.
                    if (e.CurrentColumnIndex == LC_GRID_COL_TOTAL)
                    {
                        for (var i = 0; i < LC_GRID_COL_TOTAL; i++)
                        {
                            var cell = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[i];
                            cell.CellFormat.ShrinkToFit = Excel.ExcelDefaultableBoolean.True;
                            cell.CellFormat.TopBorderStyle = Excel.CellBorderLineStyle.Thin;
                            cell.CellFormat.TopBorderColorInfo = new Excel.WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                            cell.CellFormat.LeftBorderStyle = Excel.CellBorderLineStyle.Thin;
                            cell.CellFormat.LeftBorderColorInfo = new Excel.WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                            cell.CellFormat.RightBorderStyle = Excel.CellBorderLineStyle.Thin;
                            cell.CellFormat.RightBorderColorInfo = new Excel.WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                            cell.CellFormat.BottomBorderStyle = Excel.CellBorderLineStyle.Thin;
                            cell.CellFormat.BottomBorderColorInfo = new Excel.WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                        }
                    }
                }, (SummaryCellExportedEventArgs e) => {
                    var cell = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex];
                    cell.CellFormat.Alignment = Excel.HorizontalCellAlignment.Right;

                    // Every exported summary cell is right-aligned, and column 2 is overwritten
                    // with the 【合計】 label.
                    if (e.CurrentColumnIndex == LC_GRID_COL_TOTAL - 1)
                        cell.Value = "【合計】";
                }, null);
            }
            catch (Exception ex)
            {
                // Export failures are only logged; no message is shown to the user.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion Export

        #region Methods
        #region SortChanged
        public void OnSortChanged(bool value)
        {
            // Called from the view when the sort direction changes; the new direction applies to
            // the next search.
            Condition.IsDesc = value;
        }
        #endregion

        /// <summary>
        /// 条件チェック
        /// </summary>
        private List<string> ConditionValidation()
        {
            // Checks run only in editable mode: year-month is always required, and a closing day
            // is required only when the other-day option is checked. 末日 and 随時 set closing_date
            // themselves, and no closing-day option at all is allowed, which sends an empty day
            // filter.
            List<string> inputErrors = new List<string>();

            // 条件変更が出来る場合、年月、締日は必須
            if (Condition.CanChangeCondition)
            {
                if (!Condition.year_month.HasValue)
                {
                    inputErrors.Add(ShowMessage.GetErrorMessage(MessageError.E0001, new[] { "年月" }));
                }
                if (Condition.IsCClosingDateOther)
                {
                    if (!Condition.closing_date.HasValue)
                    {
                        inputErrors.Add(ShowMessage.GetErrorMessage(MessageError.E0001, new[] { "締日" }));
                    }
                }
            }
            return inputErrors;
        }

        #endregion Methods

        // 検索条件
        public OUT_F_3WindowViewModel.jd Condition { get; set; } = new OUT_F_3WindowViewModel.jd();
    }
}
