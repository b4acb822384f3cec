/*
 * Drives a WPF search screen for own-company staff: it holds a search condition, fills the status
 * and sort combo boxes, sends the condition to OwnCompanyStaffListServices and shows the returned
 * rows with their count. The shared _condition object is replaced by Initialize and the clear
 * handler, written by the SelectedStatus setter, and read by the service call and by
 * SetReportHeader. Searches run on a pool thread, and their continuations marshal most dialogs and
 * list updates to the UI through the dispatcher captured in the constructor. After a search that
 * returns rows, SetReportHeader stores header text that the Excel export later prints in each page
 * header.
 */
using GrapeCity.ActiveReports;
using GrapeCity.ActiveReports.Export.Pdf;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet.Commands;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// IsBusy, Total and CurrentDispatcher are not declared here and come from ViewModelBase;
    /// searches set IsBusy, and SearchCommand reads it to ignore clicks while a search runs.
    /// </summary>
    public class OUT_W_1ViewModel : ViewModelBase
    {
        /// <summary>
        /// The status setter writes h_status straight into this object through the field, so
        /// Condition itself gets no change notification at that moment.
        /// </summary>
        private OwnCompanyStaffsList _condition = new OwnCompanyStaffsList();
        private List<OwnCompanyStaffsList> _dspList = new List<OwnCompanyStaffsList>();
        private object _statusList;
        private object _selectedStatus;
        private object _sortList;
        private object _selectedSort;
        /// <summary>
        /// Stays null until the first search with rows; an empty "[]" search does not rebuild it,
        /// so the export header shows the conditions of the last search that had rows.
        /// </summary>
        private string _report_header;
        public EventDeliveryModel ClearParam { get; } = new EventDeliveryModel(
                "表示している検索条件と検索結果",
                "クリア"
            );
        public OUT_W_1ViewModel()
        {
            // Captures the dispatcher of the thread that builds the view model, normally the UI
            // thread, so continuations running on pool threads can show dialogs and set bound
            // lists through Invoke.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();
        }
        public override void Initialize()
        {
            IsBusy = true;
            // The empty-key entry means no status filter: choosing it leaves h_status null, so the
            // search is not limited by status.
            StatusList = new Dictionary<string, string> { { "", "" }, { "0", "有効" }, { "1", "無効" } };
            SortList = new Dictionary<string, string> { { "0", "担当者コード" } };
            // 検索条件初期化
            Condition = new OwnCompanyStaffsList();
            // Together with the SelectedStatus = 0 that follows, this gives the initial state that
            // ClearClickAsync compares against; the int 0 takes the lookup path in the status
            // setter, which selects the "0" entry and sets h_status to 0.
            Condition.ascending = true;
            // 検索条件初期化(ステータス)
            SelectedStatus = 0;
            // 検索条件初期化(ソート)
            SelectedSort = 0;
            IsBusy = false;
        }

        #region イベント
        private ViewModelCommand _loadedCommand;
        public ViewModelCommand LoadedCommand
        {
            get
            {
                return _loadedCommand ?? (_loadedCommand = new ViewModelCommand(() =>
                {
                    if (IsBusy)
                    {
                    }
                }));
            }
        }
        private ViewModelCommand _closeCommand;

        public ViewModelCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new ViewModelCommand(() =>
                {
                    CloseClick();
                }));
            }
        }
        private ViewModelCommand _searchCommand;

        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    _searchCommand = new ViewModelCommand(() =>
                    {
                        this.AddOperationLog("OUT_W_1", "Search", this.FormTitle + "検索");
                        // The operation log is written even when the click is ignored because a
                        // search is already running.
                        if (!IsBusy)
                        {
                            SearchOwnCompanyStaffs();
                        }
                    });
                    // Reading the property for the first time, normally when the view binds it,
                    // also runs a search at once, so the screen opens with results for the initial
                    // condition; later reads only return the cached command.
                    SearchOwnCompanyStaffs();
                }
                return _searchCommand;
            }
        }

        private ICommand _reportCommand;
        public ICommand ExportExcelCommand
        {
            get
            {
                if (_reportCommand == null)
                {
                    // The command hands its parameter to ExportByExcel, which expects it to be the
                    // XamDataGrid being exported.
                    _reportCommand = new RelayCommand<object>(ExportByExcel);
                }
                return _reportCommand;
            }
        }
        #endregion
        // ボタンとかメニューとか
        #region プロパティ

        public OwnCompanyStaffsList Condition
        {
            get { return _condition; }
            set
            {
                if (_condition != value)
                {
                    _condition = value;
                }

                // The notification is outside the inequality check, so every assignment refreshes
                // the view, even when the same object is assigned again.
                this.RaisePropertyChanged("Condition");
            }
        }
        public List<OwnCompanyStaffsList> DspList
        {
            get { return _dspList; }
            set
            {
                if (_dspList != value)
                {
                    _dspList = value;
                }

                // As with Condition, assigning a list always notifies, including when the same
                // list is assigned again.
                this.RaisePropertyChanged("DspList");
            }
        }

        // ComboBox
        // StatusList
        public object StatusList
        {
            get
            {
                return this._statusList;
            }
            set
            {
                if (this._statusList != value)
                {
                    this._statusList = value;
                    // Unlike Condition and DspList, this property raises its notification only
                    // when the reference actually changes.
                    this.RaisePropertyChanged("StatusList");
                }
            }
        }

        // ソート
        public object SortList
        {
            get
            {
                return this._sortList;
            }
            set
            {
                if (this._sortList != value)
                {
                    this._sortList = value;
                    this.RaisePropertyChanged("SortList");
                }
            }
        }
        #endregion

        /// <summary>クリア押下時次処理</summary>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // 初期状態ではなければクリアを確認するメッセージを表示する。
            if (Condition.h_status != 0
                || !Condition.ascending
                || _dspList.Count > 0)
            {
                // The base handler runs only when the screen differs from its initial state: a
                // status other than 有効 (h_status not 0, including null from the blank entry),
                // descending order, or rows on screen.
                base.ClearClickAsync(model);
            }
            // The reset runs only when model.DialogResult is Yes; when the base handler was
            // skipped, this depends on the DialogResult value the model already holds.
            if (model.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                // 検索条件初期化
                Condition = new OwnCompanyStaffsList();
                // Restores the same state as Initialize; Condition is raised again afterwards
                // because the status setter changes h_status on this new object through the field,
                // without notifying Condition.
                Condition.ascending = true;
                // 検索条件初期化(ステータス)
                SelectedStatus = 0;
                // 検索条件初期化(ソート)
                SelectedSort = 0;
                // 検索条件設定
                this.RaisePropertyChanged("Condition");
                // 件数表示
                Total = "0";
                // 検索結果初期化
                DspList = new List<OwnCompanyStaffsList>();
            }
        }

        // 選択中のStatus
        public object SelectedStatus
        {
            get
            {
                return this._selectedStatus;
            }
            set
            {
                if (this._selectedStatus != value)
                {
                    // Status is cleared first so that a blank or unparsable choice leaves no
                    // status filter on the condition.
                    this._condition.h_status = null;

                    if (value != null)
                    {
                        // Items picked in the combo box arrive as KeyValuePair entries of
                        // StatusList; any other value, such as the int 0 from Initialize, is
                        // matched by its string form against the keys.
                        if (typeof(KeyValuePair<string, string>) == value.GetType())
                        {
                            this._selectedStatus = value;
                            if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                            {
                                int tmp = 0;
                                // Example: the pair ("1","無効") sets h_status to 1, while the blank
                                // pair ("","") skips parsing and leaves h_status null.
                                if (Int32.TryParse(((KeyValuePair<string, string>)value).Key, out tmp))
                                {
                                    this._condition.h_status = tmp;
                                }
                            }
                        }
                        else
                        {
                            this._selectedStatus = 0;
                            // The value's string form must match a key of StatusList; for 0 it
                            // becomes "0", which finds ("0","有効") and sets h_status to 0.
                            var selectedStatus = ((IDictionary<string, string>)this.StatusList).Where(x => x.Key.Equals(value.ToString()));
                            if (selectedStatus != null)
                            {
                                var statusSearch = selectedStatus.FirstOrDefault();
                                // The match is stored as a KeyValuePair, the same kind of item the
                                // list holds, so later reads of SelectedStatus return a pair just
                                // like a combo box pick.
                                this._selectedStatus = new KeyValuePair<string, string>(statusSearch.Key, statusSearch.Value);
                                this._condition.h_status = int.Parse(statusSearch.Key);
                            }
                        }
                    }
                    this.RaisePropertyChanged("SelectedStatus");
                }
            }
        }

        // 選択中のソート順
        public object SelectedSort
        {
            get
            {
                return this._selectedSort;
            }
            set
            {
                if (this._selectedSort != value)
                {
                    if (value != null)
                    {
                        // SortList holds only the key "0", so a value whose string form is "0"
                        // selects ("0","担当者コード"); the choice is not copied into Condition, whose
                        // ascending flag alone sets the direction.
                        var selectedSort = ((IDictionary<string, string>)this.SortList).Where(x => x.Key.Equals(value.ToString()));
                        if (selectedSort != null)
                        {
                            var sortSearch = selectedSort.FirstOrDefault();
                            this._selectedSort = new KeyValuePair<string, string>(sortSearch.Key, sortSearch.Value);
                        }
                    }
                    this.RaisePropertyChanged("SelectedSort");
                }
            }
        }


        #region 検索
        private void SearchOwnCompanyStaffs()
        {
            // 必須チェック
            if (!this.Validate_Search())
            {
                return;
            }

            OwnCompanyStaffListServices services = new OwnCompanyStaffListServices();
            // result is captured by every closure below and replaced by each service call, so each
            // continuation reads whatever the latest call stored.
            ApiResultModel result = new ApiResultModel();
            // IsBusy is set inside the pool task and cleared by the continuations, so
            // SearchCommand ignores clicks until the whole search, including any second fetch, has
            // finished.
            Task task = Task.Run(async () =>
            {
                // ロード画面表示
                IsBusy = true;
                result = await services.GetOwnCompanyStaffListAllAsync(Condition);
            });
            // ContinueWith without a scheduler runs on a pool thread, which is why dialogs and
            // list updates below go through CurrentDispatcher.Invoke.
            Task.WhenAll(task).ContinueWith(resultTask =>
            {
                // 1.例外チェック
                if (resultTask.IsFaulted)
                {
                    //例外発生時処理
                    this.CurrentDispatcher.Invoke(() =>
                    {
                        // Any exception thrown by the service call ends up here and shows E0070
                        // instead of any rows.
                        ShowMessage.ShowErrorMessages(MessageError.E0070);
                    });
                    this.Logger.Error(MethodBase.GetCurrentMethod().Name + "自社担当者一覧検索処理失敗");
                }
                else
                {
                    // 2.HttpStatusがエラーだった場合
                    if (result.StatusCode >= 500)
                    {
                        // 2-1.500以降
                        List<string> errMsgList = new List<string>();
                        // 500 and above is tested before 400, so a 503 takes this branch and a 404
                        // the next; the server's ErrorMessage is added as the second line even
                        // when it is empty.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // 2-2. 400系
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        // For 4xx replies without a server message, the E0070 text fills the
                        // second line instead.
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        });
                    }
                    else if (!"[]".Equals(result.ResponseBody))
                    {
                        // 3.ResponseBodyがnullでは無かった場合
                        // 3-1.取得件数が閾値より大きかったら
                        if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                        {
                            DialogResult ret = DialogResult.None;
                            this.CurrentDispatcher.Invoke(() =>
                            {
                                //「確認」メッセージを<Q0018>を表示する。
                                ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new string[] { CommonUtility.GetSearchCountLimit().ToString() });
                            });
                            // Example: with a limit of 1000 and TotalCount 1500, Q0018 asks with
                            // "1000"; answering No keeps the rows of the first response and shows
                            // 1000 as the count.
                            if (ret == System.Windows.Forms.DialogResult.No)
                            {
                                // 3-2.[はい]が押下されない場合
                                this.SetDspList(result);
                                // Setting Total after SetDspList overwrites the TotalCount value
                                // it has just written.
                                int limit = CommonUtility.GetSearchCountLimit();
                                Total = limit.ToString();
                            }
                            else
                            {
                                // 3-3.[はい]が押下された場合
                                Task task2 = Task.Run(async () =>
                                {
                                    IsBusy = true;
                                    // Any answer other than No, Yes included, fetches again with 0
                                    // as an extra argument to the service, and that response
                                    // replaces result.
                                    result = await services.GetOwnCompanyStaffListAllAsync(Condition, 0);
                                });
                                Task.WhenAll(task2).ContinueWith(resultTask2 =>
                                {
                                    // 1.例外チェック
                                    if (resultTask2.IsFaulted)
                                    {
                                        this.CurrentDispatcher.Invoke(() =>
                                        {
                                            //例外発生時処理
                                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                                        });
                                    }
                                    else
                                    {
                                        // 2.HttpStatusがエラーだった場合
                                        if (result.StatusCode >= 500)
                                        {
                                            // 2-1.500以降
                                            List<string> errMsgList = new List<string>();
                                            // Unlike the first pass, the 5xx dialog here shows
                                            // only the E0033 text, without the server's
                                            // ErrorMessage.
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                            this.CurrentDispatcher.Invoke(() =>
                                            {
                                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                            });
                                        }
                                        else if (result.StatusCode >= 400)
                                        {
                                            // 2-2. 400系
                                            List<string> errMsgList = new List<string>();
                                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                                            {
                                                errMsgList.Add(result.ErrorMessage);
                                            }
                                            else
                                            {
                                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                            }
                                            this.CurrentDispatcher.Invoke(() =>
                                            {
                                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                                            });

                                        }
                                        else 
                                        {
                                            // 3.正常系処理
                                            this.CurrentDispatcher.Invoke(() =>
                                            {
                                                // Every status below 400 counts as success here,
                                                // including an empty "[]" body, which SetDspList
                                                // reports as zero hits.
                                                this.SetDspList(result);
                                            });
                                        }
                                    }
                                    //通信完了 || 正常処理完了
                                    this.IsBusy = false;
                                });
                                // Returning here skips the outer IsBusy reset, so the loading
                                // state lasts until the second fetch's continuation clears it.
                                return;
                            }
                        }
                        else
                        {
                            // 3-4.取得件数が閾値以下の場合
                            this.CurrentDispatcher.Invoke(() =>
                            {
                                // A total within the limit is shown in full, with Total set from
                                // TotalCount inside SetDspList.
                                this.SetDspList(result);
                            });
                        }
                    }
                    else
                    {
                        this.CurrentDispatcher.Invoke(() =>
                        {
                            // An "[]" body, below 400, reaches SetDspList, which empties the list,
                            // sets Total and shows E0008.
                            this.SetDspList(result);
                        });
                    }
                }
                //通信完了 || 正常処理完了
                this.IsBusy = false;
            });
        }

        #region Validate_Search
        /// <summary>
        /// 検索条件のエラーチェック
        /// </summary>
        /// <returns>エラーであればfalse</returns>
        private bool Validate_Search()
        {
            // None of the shown checks add a message to this list, so the method returns true
            // whenever Condition is set; a null Condition throws rather than returning false.
            List<string> errMsgList = new List<string>();
            //1.検索条件の存在チェック
            if (Condition == null)
            {
                throw new ArgumentException("異常終了が発生しました。");
            }

            if (errMsgList != null && errMsgList.Count() > 0)
            {
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }

            if (errMsgList.Count() != 0)
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 検索結果をデータセットに詰める
        /// </summary>
        /// <param name="result"></param>
        private void SetDspList(ApiResultModel result)
        {
            // An "[]" body returns early, before SetReportHeader, so _report_header keeps the text
            // from the last search that had rows.
            if ("[]".Equals(result.ResponseBody))
            {
                DspList = new List<OwnCompanyStaffsList>();
                Total = result.TotalCount.ToString();
                // 「検索結果0件」エラーメッセージ<E0008>が表示される。
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }
            else
            {
                // エラーがない場合でも検索結果１件以上なければリストは残らない。
                DspList = JsonConvert.DeserializeObject<List<OwnCompanyStaffsList>>(result.ResponseBody);
                // A body that deserializes to null or to no rows still shows E0008, but Total is
                // set and the header is rebuilt anyway.
                if (DspList == null || DspList.Count() == 0)
                {
                    // 「検索結果0件」エラーメッセージ<E0008>が表示される。
                    ShowMessage.ShowErrorMessages(MessageError.E0008);
                }
                Total = result.TotalCount.ToString();
                SetReportHeader();
            }
        }
        private void SetReportHeader()
        {
            // &R switches to the right section of the Excel page header built in
            // Exporter_ExportStarted, and the new line puts the conditions on the following line.
            // Example: status 0 with ascending order gives "&R", a new line, then " ステータス:有効
            // ソート:担当者コード 昇順".
            this._report_header = "&R" + Environment.NewLine; ;

            // A null status from the blank choice adds no status text, and values other than 0 and
            // 1 add none either.
            if (_condition.h_status != null)
            {
                switch (_condition.h_status)
                {
                    case 0:
                        this._report_header += " ステータス:有効";
                        break;
                    case 1:
                        this._report_header += " ステータス:無効";
                        break;
                }
            }

            // Only the direction varies here, because SortList has the staff code as its single
            // sort key.
            this._report_header += " ソート:担当者コード" + (this._condition.ascending ? " 昇順" : " 降順");
        }
        #endregion

        #region Excel出力
        private void ExportByExcel(object param)
        {
            this.AddOperationLog("OUT_W_1", "Export", "自社担当者一覧表Excel出力");
            Infragistics.Windows.DataPresenter.XamDataGrid grid = param as Infragistics.Windows.DataPresenter.XamDataGrid;

            // With no rows the export stops before any save dialog is shown.
            if (_dspList.ToList().Count() == 0)
            {
                // プレビュー表示対象のデータが無い場合は、エラーメッセージを出力
                // メッセージ「E0008：検索結果0件のエラーメッセージ」が出力される。
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }
            try
            {
                var saveDialog = FileExportService.GetSaveFileDialog(SystemSettingEnum.ExportTypes.Excel, "自社担当者一覧表");
                // A null dialog ends the method without exporting anything.
                if (saveDialog != null)
                {
                    // Excel出力処理
                    Infragistics.Windows.DataPresenter.ExcelExporter.DataPresenterExcelExporter exporter = new Infragistics.Windows.DataPresenter.ExcelExporter.DataPresenterExcelExporter();
                    // The grid is bound to a copy of the current rows, so the exporter writes the
                    // latest search results.
                    grid.DataSource = _dspList.ToList();
                    // Removing the handler before adding it keeps exactly one subscription on this
                    // exporter.
                    exporter.ExportStarted -= Exporter_ExportStarted;
                    exporter.ExportStarted += Exporter_ExportStarted;
                    // Excel2007 is the .xlsx workbook format; ExportStarted fires during this call
                    // and applies the print settings to the sheet.
                    exporter.Export(grid, saveDialog.FileName, Infragistics.Documents.Excel.WorkbookFormat.Excel2007);

                    //ワークブック作成
                    var path = saveDialog.FileName;
                    // The exported file is loaded again, its first sheet is renamed and it is
                    // saved over itself, so the file is written twice.
                    var book = Infragistics.Documents.Excel.Workbook.Load(path);

                    //シート名を変更
                    book.Sheets[0].Name = "自社担当者一覧表";
                    //ワークブックを保存
                    book.Save(path);

                    // 出力終了メッセージを出力
                    if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036) == DialogResult.Yes)
                    {
                        // Process.Start with a file path opens the file in the application
                        // associated with its extension.
                        System.Diagnostics.Process.Start(saveDialog.FileName);
                    }
                }
            }
            catch (IOException ex)
            {
                // Only IOException is caught, such as when the target file is held open by another
                // program; the dialog shows the system message followed by the E0079 text.
                ShowMessage.ShowMessages(new List<string> { ex.Message, ShowMessage.GetErrorMessage(MessageError.E0079) }, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// 出力開始時点で出力用の設定を行います
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exporter_ExportStarted(object sender, Infragistics.Windows.DataPresenter.ExcelExporter.ExportStartedEventArgs e)
        {
            // Sets the print layout of the worksheet being exported, so the saved file prints
            // without manual setup.
            var printOptions = e.CurrentWorksheet.PrintOptions;
            printOptions.PaperSize = Infragistics.Documents.Excel.PaperSize.A4;
            printOptions.Orientation = Infragistics.Documents.Excel.Orientation.Portrait;
            // FitToPages with 1 page across and 0 down scales all columns to one page width while
            // the rows run onto as many pages as they need.
            printOptions.ScalingType = Infragistics.Documents.Excel.ScalingType.FitToPages;
            printOptions.MaxPagesHorizontally = 1; // ページ幅を1ページに収める
            printOptions.MaxPagesVertically = 0;  // 値0：指定しない

            // Margins are given in centimetres and converted to the inches the print options take:
            // 2.0 cm becomes about 0.787 inch.
            printOptions.TopMargin = CmToInch(2.0);
            printOptions.BottomMargin = CmToInch(1.0);
            printOptions.LeftMargin = CmToInch(0.5);
            printOptions.RightMargin = CmToInch(0.5);
            printOptions.HeaderMargin = CmToInch(0.8);
            printOptions.FooterMargin = CmToInch(0.5);

            // RepeatTitleRange(0, 0) repeats the first row at the top of every printed page.
            printOptions.RowsToRepeatAtTop = new Infragistics.Documents.Excel.RepeatTitleRange(0, 0);

            // &L&A prints the sheet name in the left section; the _report_header appended next
            // switches to the right section for the search conditions.
            printOptions.Header = "&L&A";
            printOptions.Header += _report_header;
            // &P/&N prints the page number over the page count in the right footer, for example
            // 2/5 ページ on the second of five pages.
            printOptions.Footer = "&R&P/&N ページ";
        }
        private double CmToInch(double dCm)
        {
            // Divides by 2.54 cm per inch; 0.5 cm gives about 0.197 inch.
            return (dCm / 2.54d);
        }

        #endregion
    }
}
