/*
 * Backs the payment list screen: it holds the search condition and result rows, runs the search
 * through the payment summary service, and exports the bound grid to Excel. Loading the screen
 * clears the condition and starts one search. Every search is checked by ConditionValidation
 * first, then fills Items and Total, and refreshes the export command. The nested condition class
 * keeps the closing-day radio buttons and ClosingDay in step, and it turns the condition into
 * query parameters, a sort string and a printable description. IsBusy is set around the service
 * call and the export, and reset in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using Infragistics.Documents.Excel;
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
using Livet.Messaging;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Screen view model: Condition is the input, Items holds the output rows, and Total holds the
    /// row count as text.
    /// </summary>
    public class OUT_L_3ViewModel : ViewModelBase
    {
        #region 画面出力用変数
        /// <summary>
        /// ウインドウタイトルを表す文字列
        /// </summary>
        public const string WindowTitleId = "L-3";

        /// <summary>
        /// ウインドウタイトルを表す文字列
        /// </summary>
        public const string WindowTitle = "支払一覧表";

        #region  ローカル変数
        /// <summary>
        /// Command instances are created on first access by their properties and then reused, so
        /// later reads return the same object.
        /// </summary>
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _SearchCommand;
        private ListenerCommand<XamDataGrid> _ExportCommand;
        #endregion ローカル変数
        #endregion 画面出力用変数

        #region サービス
        /// <summary>
        /// A single service instance, created with the view model, is used for every search.
        /// </summary>
        public PaymentSummaryServices Service { get; private set; } = new PaymentSummaryServices();
        #endregion サービス

        #region 条件リンク
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件", "クリア" });
        #endregion 条件リンク

        #region プロパティ
        /// <summary>
        /// 検索条件
        /// </summary>
        public PaymentConditionL3 Condition { get; set; } = new PaymentConditionL3();
        /// <summary>
        /// DataGrid検索結果
        /// </summary>
        public ObservableCollection<PaymentL3> Items { get; set; } = new ObservableCollection<PaymentL3>();
        #endregion プロパティ

        #region コンストラクタ
        public OUT_L_3ViewModel()
        {
        }
        #endregion コンストラクタ


        #region メソッド
        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            IsBusy = false;
        }


        #region 共通
        #region 初期化
        /// <summary>
        /// Stays true until the first Loaded run that is not blocked by IsBusy, so the initial
        /// clear and search happen only once.
        /// </summary>
        private bool init = true;

        public ViewModelCommand LoadedCommand
        {
            get
            {
                // Returns without acting while busy. init is then still true, so a later Loaded
                // event can still perform the first search.
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy)
                    {
                        return;
                    }


                    if (init)
                    {
                        Condition.Clear();//初期化処理の条件Clear()を行うために更新処理
                        // Execute starts the async search without waiting for it, so init is set
                        // to false while the search may still be running.
                        SearchCommand.Execute();//初期化処理でも検索させたいならコメント削除
                        init = false;
                    }
                }));
            }
        }
        #endregion

        /// <summary>
        /// The base handler runs first and sets DialogResult. Only a Yes answer resets the
        /// condition and the rows. The export command is then told to re-query its state because
        /// Items changed.
        /// </summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            base.ClearClickAsync(model);
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                Condition.Clear();
                Items.Clear();
                ExportCommand.RaiseCanExecuteChanged();
            }
        }




        /// <summary>
        /// [検索ボタン]ClickCommand
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    _SearchCommand = new ViewModelCommand(async() => {
                       await  SearchAsync();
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
            // The operation log entry is written before validation, so rejected searches are also
            // logged.
            AddOperationLog("OUT_L_3", "Search", FormTitle + "検索");

            //性能改善対応 20240318  START
             // 条件検証(未入力時、最低限必要なものに対してエラーを返す)
            List<string> alertMessage = ConditionValidation();
            // A validation failure shows every message in one dialog and returns before IsBusy is
            // set, so the finally block is not involved.
            if (alertMessage.Count() > 0)
            {
                ShowMessage.ShowMessages(alertMessage, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }

            //性能改善対応 20240318  END
               

            IsBusy = true;

            try
            {
                SearchApiResponse<PaymentL3> resultApi = await Service.SearchPaymentL3Async(Condition);

                // A status other than Ok shows a generic search error and returns. Items keeps the
                // previous results, and finally still clears IsBusy.
                if (resultApi.Status != SearchApiResponse<PaymentL3>.ResponseStatus.Ok)
                {
                    List<string> listMsg = new List<string>();
                    listMsg.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                    ShowMessage.ShowMessages(listMsg, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }

                // An error code with an Ok status only shows the service's message. Execution
                // continues and the returned rows still replace Items.
                if (resultApi.ErrorCode != null)
                {
                    ShowMessage.ShowMessages(new List<string>() { resultApi.ErrorMessage }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }

                // Items is cleared and refilled in place rather than replaced, so bindings to the
                // same collection see the new rows.
                Items.Clear();
                Items.AddRange(resultApi.Results);

                ExportCommand.RaiseCanExecuteChanged();

                // Total is the row count as a string, for example "0" after an empty result.
                Total = Items.Count.ToString();

                // The empty-result message comes after Items and Total are updated, so the grid is
                // already cleared when it appears.
                if (!Items.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                    return;
                }

            }
            catch (Exception)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0070);
                Logger.Error(MethodBase.GetCurrentMethod().Name + "L-3支払一覧表検索処理失敗");
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion


        #region エクセル出力
        public ListenerCommand<XamDataGrid> ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                {
                    // Export receives the grid passed as the command parameter. CanExport decides
                    // whether the command can run.
                    _ExportCommand = new ListenerCommand<XamDataGrid>(Export, CanExport);
                }
                return _ExportCommand;
            }
        }

        public bool CanExport()
        {
            return true;
        }

        /// <summary>
        /// Builds the formatting callbacks and hands them, with the sheet name and condition text,
        /// to the inherited ExportToExcel. Any exception is logged and ends the export.
        /// </summary>
        public void Export(XamDataGrid parameter)
        {
            string sheetName = WindowTitle;

            AddOperationLog("OUT_L_3", "Export", sheetName + "Excel出力");


            try
            {
                // With no rows, the error is shown before IsBusy is set. The finally block still
                // sets IsBusy to false.
                if (!Items.Any())
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                    return;
                }

                List<string> columnNames = parameter.FieldLayouts[0].FieldItems.Select(s => s.Name).ToList();
                IsBusy = true;

                #region エクセル出力処理
                // 出力条件
                string conditionDescriptions = Condition.ToString();

                // 出力ファイル名
                string defaultFileName = null;

                // セル出力イベント
                Action<CellExportingEventArgs> cellExported = (e) =>
                {
                    // Every exported data cell gets the "#,##0" format whatever its field is;
                    // fieldName is read but does not affect the format.
                    string fieldName = e.Field.Name;

                    // 数値書式を設定
                    e.FormatSettings.FormatString = "#,##0";
                };

                // サマリー出力イベント
                Action<SummaryCellExportingEventArgs> summaryCellExporting = (e) =>
                {
                    // サマリーの開始
                    if (e.Summary.ParentCollection[0] == e.Summary)
                    {
                        // サマリー設定の対象項目名リスト
                        List<string> summarieFieldNames = e.Summary.ParentCollection.Select(s => s.SourceField.Name).ToList();

                        // フィールド名でループ
                        for (int listNum = 0; listNum < parameter.FieldLayouts[0].FieldItems.Count; listNum++)
                        {
                            // The grid's field index listNum is used directly as the worksheet
                            // column index, so this relies on the fields being exported in grid
                            // order starting at column 0.
                            string fieldItemName = parameter.FieldLayouts[0].FieldItems[listNum].Name;

                            // サマリーを格納している配列にフィールド名が存在しない場合、罫線を引く列
                            if (summarieFieldNames.Contains(fieldItemName) == false)
                            {
                                // Only columns without a summary get the thin black borders here,
                                // so the summary row is framed across its full width.
                                WorksheetCell worksheetCell = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[listNum];
                                // 格子線の設定

                                // 上辺：黒
                                worksheetCell.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                                worksheetCell.CellFormat.TopBorderColorInfo
                                    = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                // 左辺：黒
                                worksheetCell.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                                worksheetCell.CellFormat.LeftBorderColorInfo
                                    = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                // 右辺：黒
                                worksheetCell.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                                worksheetCell.CellFormat.RightBorderColorInfo
                                    = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                                // 下辺：黒
                                worksheetCell.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                                worksheetCell.CellFormat.BottomBorderColorInfo
                                    = new WorkbookColorInfo(System.Windows.Media.Color.FromRgb(0, 0, 0));
                            }
                        }
                    }
                };

                // サマリー出力イベント
                Action<SummaryCellExportedEventArgs> summaryResultCellExported = (e) =>
                {
                    // Each exported summary value cell is right-aligned.
                    e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex].CellFormat.Alignment
                        = HorizontalCellAlignment.Right;
                };

                // The header-label and cell-exported handlers are left null, so ExportToExcel
                // keeps its own handling for those.
                ExportToExcel(parameter, sheetName,
                    conditionDescriptions, null,
                    cellExported, null, summaryCellExporting, summaryResultCellExported, null);
                #endregion エクセル出力処理
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion


        #region ソート
        /// <summary>
        /// Only the direction flag is stored. The sort takes effect on the next search, through the
        /// condition's SortOrder.
        /// </summary>
        public void OnSortChanged(bool value)
        {
            Condition.IsDesc = value;
        }
        #endregion
        #endregion



        #region 検索条件
        
        //性能改善対応 20240318  START
        /// <summary>
        /// 検索時の条件チェック
        /// </summary>
        private List<string> ConditionValidation()
        {
            // Returns an empty list when the condition passes. The checks run only while the date
            // inputs are in use (CanChangeCondition).
            List<string> alertMessage = new List<string>();

            if (this.Condition.CanChangeCondition)
            {
                if (this.Condition.TargetYm == null)
                {
                    alertMessage.Add(ShowMessage.GetErrorMessage(MessageError.E0001,  "年月"));
                }
                // A day is required only when the "other" radio is selected. The "last day" and
                // "anytime" radios set ClosingDay themselves. Example: "other" selected with no
                // day picked gives one message, for 締日.
                if (this.Condition.IsCClosingDateOther)
                {
                    if (this.Condition.ClosingDay == null)
                    {
                        alertMessage.Add(ShowMessage.GetErrorMessage(MessageError.E0001,  "締日"));
                    }
                }
            }
            return alertMessage;
        }


        //性能改善対応 20240318 END

        #endregion

        #region 検索条件クラス
        public class PaymentConditionL3 : ConditionBase
        {
            #region プロパティ
            /// <summary>
            /// Compared against the incoming value so that PropertyChanged is raised only on a real
            /// change. The other property setters in this class follow the same pattern.
            /// </summary>
            private DateTime? _TargetYm;
            /// <summary>
            /// 年月
            /// </summary>
            public DateTime? TargetYm
            {
                get { return _TargetYm; }
                set
                {
                    if (_TargetYm == value)
                    {
                        return;
                    }

                    this._TargetYm = value;
                    RaisePropertyChanged();
                }
            }
            /// <summary>
            /// Holds the closing day sent in the query. The radios set 30 for "last day", 0 for
            /// "anytime", or a day from the list for "other".
            /// </summary>
            private byte? _ClosingDay;
            /// <summary>
            /// 出金締日(1～29)
            /// </summary>
            public byte? ClosingDay
            {
                get { return _ClosingDay; }
                set
                {
                    if (_ClosingDay == value)
                    {
                        return;
                    }

                    this._ClosingDay = value;
                    RaisePropertyChanged();
                }
            }

            /// <summary>
            /// Selecting the radio clears the displayed other-day, sets ClosingDay to 30 and
            /// disables the other-day input. Deselecting clears ClosingDay only if it still holds
            /// 30, so a day set by another radio survives. The setter raises nothing for this
            /// property itself.
            /// </summary>
            private bool _isCClosingDateLastDay;
            /// <summary>
            /// 「末」ラジオボタン制御
            /// </summary>
            public bool IsCClosingDateLastDay
            {
                get { return _isCClosingDateLastDay; }
                set
                {
                    if (_isCClosingDateLastDay == value)
                    {
                        return;
                    }

                    _isCClosingDateLastDay = value;
                    if (value)
                    {
                        this.DispClosingDateOther = null;
                        this.ClosingDay = 30;
                        IsCClosingDateOtherEnabled = false;
                        RaisePropertyChanged(nameof(IsCClosingDateOtherEnabled));
                    }
                    else
                    {
                        if ((int?)this.ClosingDay == 30)
                        {
                            this.ClosingDay = null;
                        }

                    }
                }
            }

            /// <summary>
            /// Selecting sets ClosingDay to 0 and disables the other-day input. Deselecting clears
            /// ClosingDay only if it is still 0.
            /// </summary>
            private bool _isCClosingDateAnytime;
            /// <summary>
            /// 「随時」ラジオボタン制御
            /// </summary>
            public bool IsCClosingDateAnytime
            {
                get { return _isCClosingDateAnytime; }
                set
                {
                    if (_isCClosingDateAnytime == value)
                    {
                        return;
                    }

                    _isCClosingDateAnytime = value;
                    if (value)
                    {
                        this.DispClosingDateOther = null;
                        this.ClosingDay = 0;
                        IsCClosingDateOtherEnabled = false;
                        RaisePropertyChanged(nameof(IsCClosingDateAnytime));
                    }
                    else
                    {
                        //随時締日と 0=締日なしを指定した場合、締日なしが条件になると考える
                        if ((int?)this.ClosingDay == 0)
                        {
                            this.ClosingDay = null;
                        }
                    }
                }
            }


            /// <summary>
            /// The setter raises no PropertyChanged, so the LastDay and Other setters raise it for
            /// IsCClosingDateOtherEnabled themselves.
            /// </summary>
            private bool _isCClosingDateOtherEnabled;
            /// <summary>
            /// 締日「その他」ラジオボタン制御
            /// </summary>
            public bool IsCClosingDateOtherEnabled
            {
                get { return _isCClosingDateOtherEnabled; }
                set
                {
                    if (_isCClosingDateOtherEnabled == value)
                    {
                        return;
                    }

                    _isCClosingDateOtherEnabled = value;
                }
            }

            /// <summary>
            /// The other-day input is enabled exactly when this radio is selected. A stored
            /// other-day is copied into ClosingDay only if its key is in ClosingDateList. A null
            /// other-day clears ClosingDay. A stored value that is not in the list leaves
            /// ClosingDay unchanged.
            /// </summary>
            private bool _isCClosingDateOther;
            /// <summary>
            /// 締日「その他」ラジオボタン制御
            /// </summary>
            public bool IsCClosingDateOther
            {
                get { return _isCClosingDateOther; }
                set
                {
                    if (_isCClosingDateOther == value)
                    {
                        return;
                    }

                    _isCClosingDateOther = value;
                    IsCClosingDateOtherEnabled = value;
                    if (value)
                    {
                        if (this.CClosingDateOther != null && ValidationNumeric.IsNumeric(this.CClosingDateOther.Value))
                        {
                            // The lookup reads the list that ToDictionary fills, with keys 0 and
                            // 30 removed.
                            if (((Dictionary<string, string>)_closingDateList).ContainsKey(CClosingDateOther.ToString()))
                            {
                                this.ClosingDay = byte.Parse(this.CClosingDateOther.ToString());
                            }
                        }
                        else
                        {
                            this.ClosingDay = null;
                        }

                    }
                    RaisePropertyChanged(nameof(IsCClosingDateOtherEnabled));
                }
            }
            /// <summary>
            /// Typed as object but cast to Dictionary&lt;string, string&gt; wherever it is read. It
            /// is filled in ToDictionary.
            /// </summary>
            private object _closingDateList;
            /// <summary>
            /// 出金締日その他リスト
            /// </summary>
            public object ClosingDateList
            {
                get { return _closingDateList; }
                set
                {
                    if (_closingDateList == value)
                    {
                        return;
                    }

                    _closingDateList = value;
                    RaisePropertyChanged();
                }
            }

            /// <summary>
            /// Picking a listed day, for example 15, sets ClosingDay to 15. Clearing the pick sets
            /// ClosingDay to null unless it holds 0 or 30, so a day set by the "anytime" or "last
            /// day" radio is kept.
            /// </summary>
            private int? _cClosingDateOther;
            /// <summary>
            /// 締日「その他」
            /// </summary>
            public int? CClosingDateOther
            {
                get { return _cClosingDateOther; }
                set
                {
                    if (_cClosingDateOther == value)
                    {
                        return;
                    }
                    this._cClosingDateOther = value;

                    if (value != null && ValidationNumeric.IsNumeric(value.Value))
                    {
                        if (((Dictionary<string, string>)_closingDateList).ContainsKey(_cClosingDateOther.ToString()))
                        {
                            this.ClosingDay = byte.Parse(this._cClosingDateOther.ToString());
                        }
                    }
                    else
                    {
                        if ((int?)this.ClosingDay != 0 && (int?)this.ClosingDay != 30)
                        {
                            this.ClosingDay = null;
                        }
                    }
                    RaisePropertyChanged();
                }
            }

            /// <summary>
            /// 画面表示用CClosingDateOther
            /// </summary>
            public string DispClosingDateOther
            {
                get { return _dispClosingDateOther; }
                set
                {
                    if (_dispClosingDateOther == value)
                    {
                        return;
                    }

                    _dispClosingDateOther = value;
                    RaisePropertyChanged();
                }
            }

            #region ソート
            /// <summary>
            /// フィルタ済み項目名
            /// Item1:締日 Item2:カラム名
            /// </summary>
            public List<(int? ClosingDate, string ColumnName)> FilteredItems { get; set; } = new List<(int? ClosingDate, string ColumnName)> { };
            /// <summary>
            /// 一覧ソート用ドロップダウンリスト
            /// Item1:表示名 Item2:Key
            /// </summary>
            public List<Tuple<string, string>> SortItems { get; set; } = new List<Tuple<string, string>>
            {
                new Tuple<string, string>("仕入先","supplier_cd"),
                new Tuple<string, string>("締日","payment_closing_date")
            };

            /// <summary>
            /// 表示切替通貨リストの表示状態を満たすかどうか
            /// </summary>
            public bool CanChangeCondition
            {
                // True when no filtered items were transferred. Date inputs, validation and date
                // parameters apply only in that case.
                get
                {
                    return FilteredItems == null || !FilteredItems.Any();
                }
            }

            /// <summary>
            /// ソートの押下前後
            /// </summary>
            public string SortDirection { get { return IsDesc ? "-" : ""; } }

            /// <summary>
            /// Order用ソート文字列作成関数
            /// </summary>
            public override string SortOrder()
            {
                // With no sort selected, the result is empty. Otherwise the selected key comes
                // first, with its direction, followed by every other key in SortItems, ascending.
                // Example: 締日 descending gives "-payment_closing_date,supplier_cd".
                if (string.IsNullOrEmpty(Sort?.Item2))
                {
                    return "";
                }

                string returnOrder = string.Empty;
                List<string> listOrder = new List<string>();

                // ソート項目リスト分をループ
                foreach (var listParam in this.SortItems)
                {
                    // 選択された項目
                    if (listParam.Item2 == Sort?.Item2)
                    {
                        // 選択されているソート文字列から昇順・降順用の符合と
                        // ソート対象のカラム名を取得し文字列を作成
                        returnOrder = SortDirection + Sort.Item2;
                    }
                    else
                    {
                        // 格納用リストに追加
                        listOrder.Add(listParam.Item2 ?? "");
                    }
                }

                // 格納用リストが存在する場合は、"選択されているソート文字列"の後に
                // カンマをつけて"格納用リストの値"を取得する
                foreach (var listOrderParam in listOrder)
                {
                    // Each remaining key is appended after a comma. With the default sort
                    // ascending, the result is "supplier_cd,payment_closing_date".
                    returnOrder += ",";
                    returnOrder += listOrderParam;
                }

                // 上記で作成した文字列を返却
                return returnOrder;
            }

            /// <summary>
            /// ソートに設定されたTuple
            /// Item1:表示名 Item2:Key
            /// </summary>
            public Tuple<string, string> Sort
            {
                get { return _Sort; }
                set
                {
                    if (_Sort == value)
                    {
                        return;
                    }

                    _Sort = value;
                    RaisePropertyChanged();
                }
            }

            private bool _IsDesc;
            public bool IsDesc
            {
                get { return _IsDesc; }
                set
                {
                    if (_IsDesc == value)
                    {
                        return;
                    }

                    _IsDesc = value;
                    RaisePropertyChanged();
                }
            }
            #endregion ソート
            #endregion プロパティ

            #region local変数
            private string _dispClosingDateOther;
            private Tuple<string, string> _Sort;   //ソートの値を格納する
            #endregion local変数

            #region メソッド

            #region 共通メソッド

            /// <summary>
            ///  検索条件を初期化する
            /// </summary>
            public void Clear()
            {
                if (CanChangeCondition)
                {
                    TargetYm = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    ClosingDay = null;
                    IsCClosingDateLastDay = false;
                    IsCClosingDateAnytime = false;
                    IsCClosingDateOther = false;
                    this.DispClosingDateOther = null;
                    this.CClosingDateOther = null;
                    // The radio setters do not raise PropertyChanged for their own properties, so
                    // the radios are refreshed explicitly once all of them are reset.
                    RaisePropertyChanged(nameof(IsCClosingDateLastDay));
                    RaisePropertyChanged(nameof(IsCClosingDateAnytime));
                    RaisePropertyChanged(nameof(IsCClosingDateOther));
                }

                Sort = SortItems.First();
                IsDesc = false;

            }
            #endregion 共通メソッド

            #region 検索条件文字列生成
            /// <summary>
            /// Builds the query parameters. In date mode, the year and month go under "year_month"
            /// as yyyyMM, and the day under "day", each after the Equal display name.
            /// </summary>
            public override Dictionary<string, string> ToDictionary()
            {
                Dictionary<string, string> condition = new Dictionary<string, string>();

                if (CanChangeCondition)
                {
                    if (TargetYm != null)
                    {
                        condition.Add("year_month", EnumDisplayName.GetName(ConditionTypes.Equal) + TargetYm?.ToString("yyyyMM"));
                    }

                    if (ClosingDay != null)
                    {
                        //仕入先売上締日(1～29)
                        condition.Add("day", (EnumDisplayName.GetName(ConditionTypes.Equal) + this.ClosingDay.ToString()));
                    }

                    // Refills the "other" day list on every call, with keys 0 and 30 removed
                    // because the "anytime" and "last day" radios cover those days. The other-day
                    // setters check their value against this list.
                    ClosingDateList = EnumHelper.ToCollection<ClosingEnum.ClosingDate>(true);
                    if (ClosingDateList != null)
                    {
                        ((Dictionary<string, string>)ClosingDateList).Remove("0");
                        ((Dictionary<string, string>)ClosingDateList).Remove("30");
                    }

                }
                else
                {
                    // 表示切替(条件転送より取得)取引先cdからの転送はリストに名前がないのでテーブルカラム名と統一
                    condition.Add("t_payment_summary_id", EnumDisplayName.GetName(ConditionTypes.IN)
                                                       + string.Join(",", FilteredItems.Where(w => w.ClosingDate != null).Select(s => s.ClosingDate.ToString())));
                }

                return condition;
            }

            /// <summary>
            /// Builds the condition text that Export passes to the workbook. The text always starts
            /// with "&amp;R" and a newline, followed by the year and month, the closing day and the
            /// sort when each is present.
            /// </summary>
            public override string ToString()
            {
                StringBuilder paramList = new StringBuilder("&R" + Environment.NewLine);

                if (CanChangeCondition)
                {
                    if (TargetYm != null)
                    {
                        paramList.Append(string.Format(" 年月: {0:yyyy/MM}", TargetYm));
                    }

                    if (this.ClosingDay != null)
                    {
                        
                        //仕入先売上締日(1～29)
                        var dateList = new Enums.EnumDisplayNameConverter(typeof(ClosingEnum.ClosingDate));
                        // The stored number is parsed as a ClosingDate enum value, and its display
                        // name is printed instead of the raw number.
                        var closingDay = (ClosingEnum.ClosingDate)System.Enum.Parse(typeof(ClosingEnum.ClosingDate), ClosingDay.ToString());
                        paramList.Append(" 締日: " + dateList.ConvertToString(closingDay));
                    }
                }


                if (Sort != null)
                {
                    paramList.Append(" ソート: " + Sort.Item1 + " ");
                    // The sort direction is written as 降順 or 昇順 from IsDesc.
                    paramList.Append(IsDesc ? "降順" : "昇順");
                }

                return paramList.ToString();
            }
            #endregion 検索条件文字列生成

            #endregion メソッド
        }
        #endregion 検索条件クラス
    }
}
