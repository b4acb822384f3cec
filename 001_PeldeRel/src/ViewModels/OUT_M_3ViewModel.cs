/*
 * Runs a check-list screen with search, clear and Excel export, using a TCondition that is both
 * the search condition and the grid row type, while a concrete subclass supplies the screen code,
 * list name and service call. The first read of SearchCommand attaches a change listener to the
 * condition and runs an initial search, so binding that command in the view starts the first
 * query. SearchList calls the service on the thread pool and then handles the response in a
 * continuation, sending dialogs and most grid updates through CurrentDispatcher; when the server
 * count is above the search limit it can start a second, unlimited query. SetDspList fills DspList
 * and Total and builds the header text that the exporter events later write into the workbook.
 * ExportByExcel then reopens the saved file to rename the sheet and format the amount columns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;
using Color = System.Windows.Media.Color;
using DialogResult = System.Windows.Forms.DialogResult;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// Payment check list: ties the shared flow to the OUT_M_3 screen code and the payment-lumps
    /// service, with PaymentLumpsCheckListCondition as both the condition type and the row type.
    /// </summary>
    public class OUT_M_3ViewModel : OUT_M_3ViewModel<PaymentLumpsCheckListCondition>
    {
        /// <summary>
        /// 操作ログの画面コード
        /// </summary>
        protected override string FormCode => "OUT_M_3";

        /// <summary>
        /// 帳票名（シート名・出力ファイル名）
        /// </summary>
        protected override string ListName => "出金チェックリスト";

        /// <summary>
        /// 出金チェックリストの検索
        /// </summary>
        protected override Task<ApiResultModel> GetCheckListAllAsync(PaymentLumpsCheckListCondition condition, int? limit = null)
        {
            // A new service instance is created for each search, and limit is passed on unchanged,
            // so the service receives null from the first search and 0 from the full-fetch search.
            return new PaymentLumpsCheckListServices().GetPaymentLumpsAllAsync(condition, limit);
        }
    }

    /// <summary>
    /// 出金チェックリスト（M-3）、入金チェックリスト（G-3）の共通処理（TCondition：検索条件兼 一覧の行）
    /// </summary>
    public abstract class OUT_M_3ViewModel<TCondition> : ViewModelBase
        where TCondition : class, ICheckListCondition, new()
    {
        #region Properties

        /// <summary>
        /// 検索条件
        /// </summary>
        private TCondition _condition = new TCondition();

        /// <summary>
        /// 表示リスト
        /// </summary>
        private List<TCondition> _dspList = new List<TCondition>();

        /// <summary>
        /// 特殊クリア用
        /// </summary>
        public EventDeliveryModel ClearParam { get; } =
            new EventDeliveryModel(new[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// 対象年月
        /// </summary>
        private DateTime _targetYm;

        /// <summary>
        /// 画面表示用グリッド
        /// </summary>
        private XamDataGrid _dspGrid;

        /// <summary>
        /// Excel出力用グリッド
        /// </summary>
        private XamDataGrid _exportGrid;

        /// <summary>
        /// Header fragment for the Excel page header. SetReportHeader rebuilds it after each search
        /// whose body is not "[]", and Exporter_ExportStarted appends it. It stays empty until such
        /// a search has run, and it keeps the condition values from that search even if the user
        /// edits the condition afterwards.
        /// </summary>
        private string _report_header = "";
        /// <summary>
        /// 金額の書式文字列
        /// </summary>
        private const string AmountFmt = "#,##0";

        /// <summary>
        /// 操作ログの画面コード
        /// </summary>
        protected abstract string FormCode { get; }

        /// <summary>
        /// 帳票名（シート名・出力ファイル名）
        /// </summary>
        protected abstract string ListName { get; }

        /// <summary>
        /// チェックリストの検索（limit：件数上限、0は全件）
        /// </summary>
        protected abstract Task<ApiResultModel> GetCheckListAllAsync(TCondition condition, int? limit = null);

        #endregion

        #region Command

        /// <summary>
        /// Each getter creates its command on first read and caches it here. While _searchCommand
        /// is null, the Condition setter skips listener registration.
        /// </summary>
        private ViewModelCommand _closeCommand;
        private ViewModelCommand _searchCommand;
        private ICommand _reportCommand;
        private ICommand _xamDataGrid_LoadedCommand;
        private ICommand _xamDataGrid_LoadedCommand2;

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OUT_M_3ViewModel()
        {
            // ディスパッチャ保存
            CurrentDispatcher = Dispatcher.CurrentDispatcher;

            // 初期化
            Initialize();
        }

        /// <summary>
        /// Puts the screen back to its start state: the target month is today and the continuation
        /// flag is on. _targetYm keeps that month as the baseline for clearing. When the
        /// constructor calls this, _searchCommand is still null, so the Condition setter only
        /// raises PropertyChanged.
        /// </summary>
        public override void Initialize()
        {
            // ビジーフラグを立てる
            IsBusy = true;

            // 対象年月の初期化
            _targetYm = DateTime.Today;

            // 条件データを新規作成して設定する
            Condition = new TCondition
            {
                target_ym = _targetYm, //対象年月プロパティに変更
                IsContinuation = true
            };

            // ビジーフラグを外す
            IsBusy = false;
        }

        public ViewModelCommand CloseCommand
        {
            get
            {
                // Created once and reused. No can-execute delegate is passed, so nothing here
                // disables closing.
                return _closeCommand ?? (_closeCommand = new ViewModelCommand(() =>
                {
                    CloseClick();
                }));
            }
        }

        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    // Each run logs the search first and then does nothing while IsBusy is set, so
                    // a click during a running search is logged but starts no new query.
                    _searchCommand = new ViewModelCommand(() =>
                    {
                        // ビューモデルの現在の状態をログファイルに記録する
                        AddOperationLog(FormCode, "Search", FormTitle + "検索");

                        // すでに検索中である場合、
                        if (IsBusy)
                        {
                            return;
                        }

                        // 検索
                        SearchList();

                    }, IsCanExecuteSearch);

                    // The first read of this getter also attaches the target-month listener and
                    // runs an initial search without an operation log entry.
                    SetListner();

                    SearchList();
                }
                return _searchCommand;
            }
        }

        public ICommand ExportExcelCommand
        {
            get
            {
                if (_reportCommand == null)
                {
                    // The command parameter goes straight to ExportByExcel, which uses it as the
                    // grid to export.
                    _reportCommand = new RelayCommand<object>(ExportByExcel);
                }
                return _reportCommand;
            }
        }

        /// <summary>
        /// 画面表示用グリッドロードコマンド
        /// </summary>
        public ICommand XamDataGrid_LoadedCommand
        {
            get
            {
                if (_xamDataGrid_LoadedCommand == null)
                    _xamDataGrid_LoadedCommand = new RelayCommand<object>(XamDataGrid_Loaded);
                return _xamDataGrid_LoadedCommand;
            }
        }

        /// <summary>
        /// グリッド変更処理
        /// </summary>
        /// <param name="obj"></param>
        private void XamDataGrid_Loaded(object obj)
        {
            // This is a direct cast: a parameter that is not a XamDataGrid throws
            // InvalidCastException, and null stores null.
            DspGrid = (XamDataGrid)obj;
        }

        /// <summary>
        /// 画面表示用グリッドロードコマンド2
        /// </summary>
        public ICommand XamDataGrid_LoadedCommand2
        {
            get
            {
                if (_xamDataGrid_LoadedCommand2 == null)
                    _xamDataGrid_LoadedCommand2 = new RelayCommand<object>(XamDataGrid_Loaded2);
                return _xamDataGrid_LoadedCommand2;
            }
        }

        /// <summary>
        /// グリッド変更処理
        /// </summary>
        /// <param name="obj"></param>
        private void XamDataGrid_Loaded2(object obj)
        {
            // This uses the same direct cast as XamDataGrid_Loaded and stores the grid sent by the
            // second Loaded binding.
            ExportGrid = (XamDataGrid)obj;
        }

        #region  Public Method プロパティ

        /// <summary>
        /// 条件プロパティ
        /// </summary>
        public TCondition Condition
        {
            get => _condition;
            set
            {
                // This is a reference comparison. Assigning the same instance is ignored, but a
                // new instance with equal values still replaces the old one.
                if (_condition == value) return;

                _condition = value;
                // Once SearchCommand exists, the new condition object needs its own target-month
                // listener, because any earlier listener watched the replaced instance. The
                // can-execute state is then re-checked against the new values.
                if (_searchCommand != null)
                {
                    SetListner();
                    _searchCommand.RaiseCanExecuteChanged();
                }
                RaisePropertyChanged();
            }
        }

        public List<TCondition> DspList
        {
            get => _dspList;
            set
            {
                // This uses the same reference check as Condition. SetDspList assigns a new list
                // or a freshly deserialized one, so each displayed search raises PropertyChanged.
                if (_dspList == value) return;

                _dspList = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 画面表示用グリッド
        /// </summary>
        public XamDataGrid DspGrid
        {
            get => _dspGrid;
            set
            {
                if (_dspGrid == value) return;

                _dspGrid = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Excel出力用グリッド
        /// </summary>
        public XamDataGrid ExportGrid
        {
            get => _exportGrid;
            set
            {
                if (_exportGrid == value) return;

                _exportGrid = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Private function

        /// <summary>
        /// リスナー設定
        /// </summary>
        private void SetListner()
        {
            // プロパティが変更された場合
            //対象年月
            new PropertyChangedEventListener(_condition).RegisterHandler(
                () => Condition.target_ym,
                (sender, e) =>
                {
                    // 参照できる条件が存在するかチェック
                    _searchCommand.RaiseCanExecuteChanged();
                });
        }

        /// <summary>
        /// クリア時の処理
        /// </summary>
        /// <param name="model"></param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // If target_ym does not parse, tmp stays DateTime.MinValue and formats as 000101. That
            // never equals the saved month, so it counts as a change.
            DateTime.TryParse(_condition.target_ym.ToString(), out var tmp);

            // The base clear handler runs only when the screen differs from its start state: a
            // different month, the continuation flag off, or rows on the grid. Otherwise it is
            // skipped, and the reset below happens only if model already carries Yes.
            if (tmp.ToString("yyyyMM") != _targetYm.ToString("yyyyMM") || !_condition.IsContinuation ||
                _dspList.Count > 0)
            {
                base.ClearClickAsync(model);
            }

            // Resets to the month saved by Initialize, not to a new Today. A screen left open past
            // a month end therefore clears back to the month it opened in.
            if (model.DialogResult == DialogResult.Yes)
            {
                // 条件を初期化
                Condition = new TCondition
                {
                    target_ym = _targetYm,
                    IsContinuation = true
                };
                RaisePropertyChanged(nameof(Condition));

                // グリッド情報を初期化
                Total = 0.ToString();
                // Total is reset to "0" and the grid emptied. A later clear with an untouched
                // condition then skips the base handler.
                DspList = new List<TCondition>();
            }
        }

        /// <summary>
        /// 参照できる条件が存在するかチェック
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecuteSearch()
        {
            // SearchCommand is enabled according to the condition's own IsRegistValid.
            return _condition.IsRegistValid();
        }

        /// <summary>
        /// リスト検索
        /// </summary>
        /// <returns></returns>
        protected override void SearchList()
        {
            //バリデーションチェック
            if (!Validate_Search())
            {
                // Validate_Search has already shown the messages, and no busy flag has been set
                // yet.
                return;
            }

            // The background lambdas and the continuations below capture these locals. Each
            // continuation reads the result only after its task has finished.
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();
            // This flag is set on the continuation thread before the final busy check runs, which
            // lets the outer continuation leave IsBusy to the full fetch.
            bool fullFetchStarted = false;

            // The first search leaves limit as null. The service call runs on a thread-pool
            // thread, not on the UI thread.
            Task task = Task.Run(async () =>
            {
                // IsBusy is set from the thread pool. SearchCommand reads it to ignore repeated
                // clicks.
                IsBusy = true;
                //バックグラウンドで実行する処理
                result = await GetCheckListAllAsync(_condition);
            });

            // The continuation runs on a thread-pool thread, so the dialogs and most grid updates
            // below go through CurrentDispatcher.Invoke.
            Task.WhenAll(task).ContinueWith(resultTask =>
            {
                // 終了判定(タイムアウト抑止)
                if (resultTask.IsCompleted)
                {
                    // 処理成功判定
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(() =>
                        {
                            // 処理失敗時のエラーメッセージ
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        // The log entry holds the method name and list name only. The exception
                        // itself is not written.
                        Logger.Error(MethodInfo.GetCurrentMethod().Name + ListName + "検索処理失敗");
                    }
                    else
                    {
                        // 内部例外対応
                        if (result.StatusCode >= 500)
                        {
                            // For 5xx responses the server's ErrorMessage is added as it is. The
                            // 4xx branch instead substitutes the E0070 text when that message is
                            // empty.
                            var errMsgList = new List<string>();
                            //サーバに問題がありますのでリトライしてください
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                            // サーバから返却された例外がある場合、メッセージに追加
                            errMsgList.Add(result.ErrorMessage);

                            CurrentDispatcher.Invoke(() =>
                            {
                                // エラー時の処理
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                            });

                        }
                        else if (result.StatusCode >= 400)
                        {
                            // For 4xx responses the list holds the E0033 retry text plus the
                            // server's message, or the E0070 text when the server sent none.
                            var errMsgList = new List<string>();
                            //サーバに問題がありますのでリトライしてください
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            }

                            CurrentDispatcher.Invoke(() => { ShowMessage.ShowMessages(errMsgList); });
                        }
                        else if (!"[]".Equals(result.ResponseBody))
                        {
                            // レスポンスに件数が含まれており、検索件数上限以上だった場合
                            if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                            {
                                // 取得できるデータが上限以上である旨を表示する
                                var ret = DialogResult.None;
                                // Only a count strictly above the limit triggers the question.
                                // With a limit of 1000, 1000 rows go straight to the grid and 1001
                                // prompt. ret starts as None, so any answer other than No leads to
                                // the full fetch.
                                CurrentDispatcher.Invoke(() =>
                                {
                                    ret =
                                        ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018,
                                            CommonUtility.GetSearchCountLimit().ToString());
                                });

                                // No keeps the rows already returned by the first search.
                                if (ret == DialogResult.No)
                                {
                                    // グリッドに取得データを設定する
                                    SetDspList(result);
                                    // Total is overwritten after SetDspList, so it shows the limit
                                    // rather than the server's TotalCount. With a limit of 1000
                                    // and 2500 matches, Total reads 1000.
                                    Total = CommonUtility.GetSearchCountLimit().ToString();
                                }
                                else
                                {
                                    //全件取得を推奨しているため前回検索を参考に全件取得
                                    fullFetchStarted = true;
                                    Task task2 = Task.Run(async () =>
                                        {
                                            // Yes re-queries with 0 as the second argument to
                                            // fetch every row. This search manages its own busy
                                            // flag, and the outer continuation leaves IsBusy set
                                            // for it.
                                            IsBusy = true;
                                            // バックグラウンドで実行する処理
                                            result2 = await GetCheckListAllAsync(_condition, 0);
                                        }
                                    );
                                    
                                    // Handles the second search like the outer continuation, with
                                    // two differences: a fault is not logged, and a 5xx response
                                    // shows only the retry text without the server's message.
                                    Task.WhenAll(task2).ContinueWith(resultTask2 =>
                                    {
                                        // 終了判定(タイムアウト抑止)
                                        if (resultTask2.IsCompleted)
                                        {
                                            // 処理成功判定
                                            if (resultTask2.IsFaulted)
                                            {
                                                CurrentDispatcher.Invoke(() =>
                                                {
                                                    // 処理失敗時のエラーメッセージ
                                                    ShowMessage.ShowErrorMessages(MessageError.E0070);
                                                });
                                            }
                                            else
                                            {
                                                // 内部例外対応
                                                if (result2.StatusCode >= 500)
                                                {
                                                    var errMsgList = new List<string>();
                                                    //サーバに問題がありますのでリトライしてください
                                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033,
                                                        "検索"));

                                                    CurrentDispatcher.Invoke(() =>
                                                    {
                                                        // エラー時の処理
                                                        ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK,
                                                            MessageBoxIcon.Error);
                                                    });
                                                }
                                                else if (result2.StatusCode >= 400)
                                                {
                                                    var errMsgList = new List<string>();
                                                    //サーバに問題がありますのでリトライしてください
                                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033,
                                                        "検索"));
                                                    if (!string.IsNullOrEmpty(result2.ErrorMessage))
                                                    {
                                                        errMsgList.Add(result2.ErrorMessage);
                                                    }
                                                    else
                                                    {
                                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                                                    }

                                                    CurrentDispatcher.Invoke(() =>
                                                    {
                                                        ShowMessage.ShowMessages(errMsgList);
                                                    });
                                                }
                                                else
                                                {
                                                    // Rows from the unlimited search replace the grid,
                                                    // and inside SetDspList Total becomes
                                                    // result2.TotalCount.
                                                    CurrentDispatcher.Invoke(() =>
                                                    {
                                                        // グリッドに取得データを設定する
                                                        SetDspList(result2);
                                                    });
                                                }
                                            }

                                            // Cleared on every outcome of the second search,
                                            // faults included, since this continuation runs only
                                            // once task2 has finished.
                                            IsBusy = false;
                                        }
                                    });
                                }
                            }
                            else
                            {
                                // The count is within the limit, so the rows of the first search
                                // are shown as they are.
                                CurrentDispatcher.Invoke(() =>
                                {
                                    // グリッドに取得データを設定する
                                    SetDspList(result);
                                });
                            }
                        }
                        else
                        {
                            // For a "[]" body, SetDspList empties the grid and shows E0008.
                            CurrentDispatcher.Invoke(() =>
                            {
                                // グリッドに取得データを設定する
                                SetDspList(result);
                            });
                        }
                    }

                    // Reached for every outcome of the first search. When the full-fetch search
                    // has been started, its own continuation clears the flag instead.
                    if (!fullFetchStarted)
                    {
                        IsBusy = false;
                    }
                }
            });
        }

        /// <summary>
        /// バリデーションチェック
        /// </summary>
        /// <returns></returns>
        private bool Validate_Search()
        {
            // The empty list is replaced by whatever RegistValid returns.
            var errorList = new List<string>();
            if (Condition == null)
            {
                // A null condition is thrown as an exception rather than reported as a validation
                // message.
                throw new ArgumentException("異常終了が発生しました。");
            }

            errorList = _condition.RegistValid();

            // All messages appear together in one dialog. The method returns true, and the search
            // goes ahead, only when the list is empty.
            if (errorList != null && errorList.Count() > 0)
            {
                ShowMessage.ShowMessages(errorList);
            }

            // 必須入力以外のエラー入力がないかどうか
            return errorList.Count() == 0 ? true : false;
        }

        /// <summary>
        /// グリッドに検索情報を設定
        /// </summary>
        /// <param name="result"></param>
        private void SetDspList(ApiResultModel result)
        {
            // An empty JSON array skips deserialization and the header rebuild, so _report_header
            // keeps the text from the last search whose body was not "[]".
            if ("[]".Equals(result.ResponseBody))
            {
                DspList = new List<TCondition>();
                Total = result.TotalCount.ToString();
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }

            // Rows are deserialized straight into TCondition, the same type as the search
            // condition. A body of "null" gives a null DspList.
            DspList = JsonConvert
                .DeserializeObject<List<TCondition>>(result.ResponseBody);

            // A body other than "[]" that still yields no rows shows the same E0008 message. Total
            // and the report header are still updated after it.
            if (DspList == null || DspList.Count() <= 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
            }

            Total = result.TotalCount.ToString();

            // The header is built from _condition as it stands when the results arrive.
            SetReportHeader();
        }

        /// <summary>
        /// ExcelExport時のヘッダー文字列の作成
        /// </summary>
        private void SetReportHeader()
        {
            // ① 抽出条件
            DateTime.TryParse(_condition.target_ym.ToString(), out var tmp);
            // &R opens the right-hand section of the Excel page header, and the leading line break
            // moves the condition text onto a second line.
            _report_header = "&R" + Environment.NewLine;
            // If target_ym does not parse, tmp is DateTime.MinValue and the header shows 0001/01.
            _report_header = _report_header + "対象年月:" + tmp.ToString("yyyy/MM");

            // 【③取引先種別】
            _report_header += " 取引先種別";
            // Only the two listed supplier types add a display name. Any other value leaves the
            // header ending at the label.
            switch (_condition.supplier_type)
            {
                case SupplierRelatedEnum.Type.Continuation:
                    _report_header += EnumDisplayName.GetName(SupplierRelatedEnum.Type.Continuation);
                    break;
                case SupplierRelatedEnum.Type.Glimpse:
                    _report_header += EnumDisplayName.GetName(SupplierRelatedEnum.Type.Glimpse);
                    break;
            }
        }

        /// <summary>
        /// Excel出力
        /// </summary>
        private void ExportByExcel(object param)
        {
            // ビューモデルの現在の状態をログファイルに記録する
            AddOperationLog(FormCode, "Export", ListName + "Excel出力");

            // The grid comes from the command parameter. ExportGrid and DspGrid are not read here.
            XamDataGrid gridView = param as XamDataGrid;

            // With no rows, export stops with E0008 before any file dialog opens.
            if (_dspList.ToList().Count == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }

            try
            {
                // Nothing is exported when the helper returns null.
                var sf = FileExportService.GetSaveFileDialog(SystemSettingEnum.ExportTypes.Excel, ListName);
                if (sf != null)
                {
                    var exporter = new DataPresenterExcelExporter();
                    // The export grid is bound to a copy of the displayed rows, so the file
                    // reflects the list at the moment of export.
                    gridView.DataSource = _dspList.ToList();

                    // イベントハンドラ解除（解除してから登録）
                    exporter.ExportStarted -= Exporter_ExportStarted;
                    // A new exporter is created for each export. Removing each handler before
                    // adding it keeps every handler attached exactly once.
                    exporter.SummaryCellExporting -= Exporter_SummaryCellExpoting;
                    exporter.SummaryCellExported -= Exporter_SummaryCellExported;

                    // Excel出力用のイベントを登録
                    exporter.ExportStarted += Exporter_ExportStarted;
                    exporter.SummaryCellExporting += Exporter_SummaryCellExpoting;
                    exporter.SummaryCellExported += Exporter_SummaryCellExported;

                    // コレクションをDataGridに結びつける
                    exporter.Export(gridView, sf.FileName, WorkbookFormat.Excel2007);

                    // シート名をつける
                    string exceltemplatepath = sf.FileName;
                    // After the export, the file is loaded again so the first sheet can be renamed
                    // to ListName and the columns formatted, then saved over the same path.
                    Workbook currWkbk = Workbook.Load(exceltemplatepath, null);
                    currWkbk.Sheets[0].Name = ListName;

                    // 金額列の書式を設定する
                    currWkbk.Worksheets[0].Columns[4].CellFormat.FormatString = AmountFmt;
                    // Zero-based columns 4, 5 and 6 get the amount format, so 1234567 shows as
                    // 1,234,567.
                    currWkbk.Worksheets[0].Columns[5].CellFormat.FormatString = AmountFmt;
                    currWkbk.Worksheets[0].Columns[6].CellFormat.FormatString = AmountFmt;
                    currWkbk.Save(exceltemplatepath, null);

                    // On Yes, the saved file is opened through the shell with the program
                    // registered for it.
                    if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036) == DialogResult.Yes)
                    {
                        System.Diagnostics.Process.Start(sf.FileName);
                    }
                }
            }
            catch (IOException ex)
            {
                // Only IOException is caught, such as when the target file is locked by another
                // process. Its message is shown above the E0079 text, and other exceptions leave
                // this method.
                var errMsgList = new List<string>();
                errMsgList.Add(ex.Message);
                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0079));
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Excel出力開始イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exporter_ExportStarted(object sender, ExportStartedEventArgs e)
        {
            // Runs when the exporter starts a worksheet. It sets A4 portrait, scaled to one page
            // wide with no limit on page count down.
            PrintOptions po = e.CurrentWorksheet.PrintOptions;
            po.PaperSize = PaperSize.A4;
            po.Orientation = Infragistics.Documents.Excel.Orientation.Portrait;
            po.ScalingType =
                ScalingType.FitToPages;
            po.MaxPagesHorizontally = 1;
            po.MaxPagesVertically = 0; //0:指定なし
            // Margins are given in inches: 2.0 cm becomes 2.0 / 2.54, about 0.787, and 0.5 cm
            // becomes about 0.197.
            po.TopMargin = CmToInch(2.0);
            po.BottomMargin = CmToInch(1.0);
            po.LeftMargin = CmToInch(0.5);
            po.RightMargin = CmToInch(0.5);
            po.HeaderMargin = CmToInch(0.8);
            po.FooterMargin = CmToInch(0.5);

            //任意で1行目の行見出しの印刷の有無を指定できる
            //★すでに指定した行、列の定義を削除（既定値:開始1行,0行終了）
            po.RowsToRepeatAtTop = new RepeatTitleRange(0, 0); //0,0 で、0～0行（1行目を印刷する）

            // ヘッダー、フッターの設定
            po.Header = "&L&A";
            // &L&A puts the sheet name on the left, and _report_header adds the right section, so
            // the header shows only the sheet name when no search has filled it.
            po.Header = po.Header + _report_header;
            // &P and &N are the current page and the page count, right-aligned, for example 2/5
            // ページ.
            po.Footer = "&R&P/&N ページ";
        }
        /// <summary>
        /// Excelのセルが出力される前に発生するイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exporter_SummaryCellExpoting(object sender, SummaryCellExportingEventArgs e)
        {
            // 合計行目のボーダーをExcelセル書式で指定
            if (e.CurrentColumnIndex == 3)
            {
                // Runs for each summary cell, but only column 3 triggers it. It then draws thin
                // black borders on cells 0, 1, 2 and 7 of the summary row, and cell 0 also shrinks
                // its text to fit.
                WorksheetCell cellr = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[0];//各行単位でセルを取得
                cellr.CellFormat.ShrinkToFit = ExcelDefaultableBoolean.True; //ラベルの結合セルに対しては自動縮小をする
                cellr.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                cellr.CellFormat.TopBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                cellr.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                cellr.CellFormat.LeftBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                cellr.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                cellr.CellFormat.RightBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                cellr.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                cellr.CellFormat.BottomBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));

                WorksheetCell cellr1 = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[1];//各行単位でセルを取得
                cellr1.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                cellr1.CellFormat.TopBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                cellr1.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                cellr1.CellFormat.LeftBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                cellr1.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                cellr1.CellFormat.RightBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                cellr1.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                cellr1.CellFormat.BottomBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));

                WorksheetCell cellr2 = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[2];//各行単位でセルを取得
                cellr2.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                cellr2.CellFormat.TopBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                cellr2.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                cellr2.CellFormat.LeftBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                cellr2.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                cellr2.CellFormat.RightBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                cellr2.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                cellr2.CellFormat.BottomBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));

                // Column 7 gets the same border. Columns 3 to 6 are not touched by this handler.
                WorksheetCell cellr7 = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[7];//各行単位でセルを取得
                cellr7.CellFormat.TopBorderStyle = CellBorderLineStyle.Thin;
                cellr7.CellFormat.TopBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                cellr7.CellFormat.LeftBorderStyle = CellBorderLineStyle.Thin;
                cellr7.CellFormat.LeftBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                cellr7.CellFormat.RightBorderStyle = CellBorderLineStyle.Thin;
                cellr7.CellFormat.RightBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
                cellr7.CellFormat.BottomBorderStyle = CellBorderLineStyle.Thin;
                cellr7.CellFormat.BottomBorderColorInfo = new WorkbookColorInfo(Color.FromRgb(0, 0, 0));
            }
        }
        /// <summary>
        /// Excelのセルを出力した後に発生するイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exporter_SummaryCellExported(object sender, SummaryCellExportedEventArgs e)
        {
            // This is the cell the exporter has just written for this summary.
            WorksheetCell cell = e.CurrentWorksheet.Rows[e.CurrentRowIndex].Cells[e.CurrentColumnIndex];

            // The summary value in column 3 is replaced by the centred label 【合計】. Other summary
            // cells keep their values and are right-aligned.
            if (e.CurrentColumnIndex == 3)
            {
                cell.CellFormat.Alignment = HorizontalCellAlignment.Center; //ラベルを中央寄せ
                cell.Value = "【合計】"; //合計行の先頭を合計にする
            }
            else
            {
                // 合計値は右寄せ
                cell.CellFormat.Alignment = HorizontalCellAlignment.Right;
            }
        }
        /// <summary>
        /// センチメートルをインチに変換
        /// </summary>
        /// <param name="dCm"></param>
        /// <returns></returns>
        private double CmToInch(double dCm)
        {
            // Divides by 2.54, so the 0.8 cm header margin becomes about 0.315 inch.
            double dInch;

            // 2.54cmを１インチとする
            dInch = dCm / 2.54;

            return dInch;
        }
        #endregion
    }
}
