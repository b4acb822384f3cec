/*
 * Shows a grid of accounts-payable summary rows fetched from AccountsPayableSummaryServices for
 * the search Condition, and lets the user check rows and edit them, set their closing date in
 * bulk, save the changed rows, delete checked saved rows, and export the checked rows to CSV or
 * Excel. Initialize blocks until the latest confirmed closing date has been fetched, then starts
 * the first search, so that date is ready to copy into each loaded row. SetSummariesList puts one
 * deserialized list into both summariesList (the full result) and summariesView (what the grid
 * shows). The two filter commands later replace only summariesView, with subsets that share the
 * same row objects. Web calls run on Task.Run, their continuations show messages through
 * CurrentDispatcher, and IsBusy guards the commands while a request is in flight.
 */
namespace PeldeRel.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows.Input;
    using System.Windows.Forms;

    using Livet;
    using Livet.Commands;
    using Livet.Messaging;
    using Livet.Messaging.IO;
    using Livet.Messaging.Windows;
    using PeldeRel.Models;
    using PeldeRel.Infrastructures;
    using PeldeRel.Service;
    using PeldeRel.Enums;
    using NLog;
    using PeldeRel.Helpers;
    using Newtonsoft.Json;

    using System.Windows;
    using Infragistics.Windows.DataPresenter.Events;
    using Infragistics.Windows.Controls.Events;
    using Infragistics.Windows.DataPresenter;
    using Infragistics.Documents.Excel;
    using Infragistics.Windows.DataPresenter.ExcelExporter;

    using System.Threading.Tasks;
    using Livet.EventListeners;

    using Helpers;
    using Models.Common;

    /// <summary>
    /// Row state is shared by reference: summariesList always holds the last full search result,
    /// and summariesView is either that same list or a filtered copy holding the same row objects.
    /// Checking or editing a row through the grid is therefore visible from both lists, and export
    /// reads summariesList while save, delete and IsEditing read summariesView.
    /// </summary>
    public class Y_2_2_4ViewModel : ViewModelBase
    {
        // 検索条件
        private t_accounts_payable_summaries _condition = new t_accounts_payable_summaries();

        // 一覧情報
        private List<t_accounts_payable_summaries> _summariesList = new List<t_accounts_payable_summaries>();
        /// <summary>
        /// 表示用 残高設定一覧
        /// </summary>
        private List<t_accounts_payable_summaries> _summariesView = new List<t_accounts_payable_summaries>();

        /// <summary>
        /// Backing field for SelectedSummaries, which the grid sets. XDG1_CellUpdated validates
        /// this row when a closing-date cell changes, so it must be non-null by the time such an
        /// edit completes.
        /// </summary>
        private t_accounts_payable_summaries _selectedSummaries;

        // 現在行
        public object _currentRow;

        /// <summary>
        /// 締日区分
        /// </summary>
        private byte? _closing_date_kubun = null;

        /// <summary>
        /// 対象年月一括入力
        /// </summary>
        private string _allInputDate = DateTime.Now.ToString();

        /// <summary>
        /// 対象年月一括入力活性化
        /// </summary>
        private string _isAllInputVisibility = System.Windows.Visibility.Visible.ToString();

        /// <summary>
        /// 仕入先別の行編集活性化
        /// </summary>
        private string _allowEditRow = "True";

        /// <summary>最新確定締日</summary>
        private DateTime? _lastConfirmedClosingDate = null;

        /// <summary>
        /// 画面名
        /// </summary>
        private const string myWindowName = "Y_2_2_4";

        /// <summary>
        /// クリア確認のパラメータ
        /// </summary>
        public EventDeliveryModel clearParam { get; } = new EventDeliveryModel(new string[] { "表示している検索条件と検索結果", "クリア" });

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Y_2_2_4ViewModel()
        {
            // Captured on the constructing thread before Initialize runs, because the background
            // tasks and continuations started later call CurrentDispatcher.Invoke to show message
            // boxes on that thread.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            // Runs the whole startup sequence inside the constructor, including a blocking wait on
            // the confirmation fetch, so the constructor does not return until that web call has
            // finished or failed.
            Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Initialize()
        {
            // 参照専用チェック
            Task.Run(() => AfterOpenReadOnlyCheck("保存"));

            // LoadedCommand does nothing while this is true, and the continuation started at the
            // end of Initialize clears it again.
            IsBusy = true;

            // 締日の選択リスト（随時と末日は除く）
            _closingDateList = EnumHelper.ToCollection<ClosingEnum.ClosingDate>(true);
            // The cast assumes EnumHelper.ToCollection returns a Dictionary<string, string> keyed
            // by the numeric enum value as text. Keys "0" and "30" are the kubun values that
            // setClosingDate maps to the anytime and last-day radio buttons, so those two entries
            // are removed from the selectable list.
            if (_closingDateList != null)
            {
                ((Dictionary<string, string>)_closingDateList).Remove("0");
                ((Dictionary<string, string>)_closingDateList).Remove("30");
            }

            // エクスポートメニュー名
            _ExportType1Name = EnumDisplayName.GetName<SystemSettingEnum.ExportTypes>((SystemSettingEnum.ExportTypes)Enum.ToObject(typeof(SystemSettingEnum.ExportTypes), 1));
            // Display names for ExportTypes values 1 and 2 are read here. ExportClick1 and
            // ExportClick2 pass those same two values, so each menu label matches the mode its
            // command exports.
            _ExportType2Name = EnumDisplayName.GetName<SystemSettingEnum.ExportTypes>((SystemSettingEnum.ExportTypes)Enum.ToObject(typeof(SystemSettingEnum.ExportTypes), 2));

            // ログイン会社の締日区分
            if (PeldeRelWindow.CurrentProperties["LoginInfo"] != null)
            {
                // The company's closing-day kubun is kept in _closing_date_kubun. SetSummariesList
                // copies it into every loaded row, and setClosingDate uses it to select the
                // matching radio button. When there is no LoginInfo, it stays null and no radio
                // button is preset here.
                _closing_date_kubun = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_own_company.closing_date_kubun;
                setClosingDate();
            }

            // 最新確定締日の取得
            var confirmResult = new ApiResultModel();
            // The fetch runs on the thread pool and is waited on immediately below, which
            // guarantees _lastConfirmedClosingDate is set before the initial search copies it into
            // each row.
            Task confirmTask = Task.Run(async () =>
            {
                try
                {
                    var confirmServices = new ConfirmationProcessesServices();
                    confirmResult = await confirmServices.GetConfirmationProcessesAsync(ClosingEnum.Process.AccountsPayable, 0, false);
                    // Ordering by closing_date descending and taking the first keeps the newest
                    // confirmation. An empty list yields null through FirstOrDefault()?. and
                    // leaves the field null. A body that deserializes to null makes
                    // OrderByDescending throw, so control goes to the catch block.
                    _lastConfirmedClosingDate = JsonConvert.DeserializeObject<List<t_confirmation_processes>>(confirmResult.ResponseBody)
                                                    .OrderByDescending(x => x.closing_date)
                                                    .FirstOrDefault()?.closing_date;
                }
                catch (Exception ex)
                {
                    // Any failure in the fetch or the parsing shows one error and then stores a
                    // fixed far-future date instead of null. Rows loaded afterwards receive that
                    // value as lastConfirmClosingDate.
                    ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "自社買掛締情報取得" }, MessageBoxDefaultButton.Button1);
                    _lastConfirmedClosingDate = new DateTime(2999, 1, 1);
                    Logger.Debug(ex.Message);
                }
            });
            // Exceptions are caught inside the task, so this wait only blocks and never surfaces
            // an AggregateException from the fetch itself.
            Task.WaitAll(confirmTask);

            // 初期検索
            Task searchTask = Task.Run(() =>
            {
                // SearchSummariesList only launches its own request task and returns. searchTask
                // therefore finishes once the request has started, not when the rows arrive, and
                // the search continuation also clears IsBusy when the rows arrive.
                AddOperationLog(myWindowName, "Search", FormTitle + "検索");
                SearchSummariesList();
            });
            Task.WhenAll(searchTask)
                .ContinueWith((taskResult) =>
                {
                    IsBusy = false;
                });
        }

        /// <summary>
        /// 締日区分から締日選択を設定する
        /// </summary>
        private void setClosingDate()
        {
            // Maps the kubun onto the three radio buttons. For example, 0 selects anytime, 30
            // selects last day, and 20 selects other, enables the input and shows "20日". A null
            // kubun also reaches the other branch and shows only "日", because a null
            // Nullable<byte> turns into an empty string. These setters only ever switch a button
            // on, so callers reset the buttons first.
            if (_closing_date_kubun == 0)
            {
                IsSClosingDateAnytime = true;
            }
            else if (_closing_date_kubun == 30)
            {
                IsSClosingDateLastDay = true;
            }
            else
            {
                IsSClosingDateOther = true;
                DispSClosingDateOther = _closing_date_kubun.ToString() + "日";
            }
        }

        #region コマンド

        /// <summary>
        /// 画面ロード時の処理を行います。
        /// </summary>
        private ViewModelCommand _loadedCommand;

        /// <summary>
        /// 画面ロード時の処理を行います。
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                // The command is created once and cached. When it runs, it applies a supplier
                // picked on another screen: the result is stored in the shared CurrentProperties
                // under the key below, and it is used only when ReturnCode is 1 and DataClass is
                // present.
                if (_loadedCommand == null)
                    _loadedCommand = new ViewModelCommand(
                        () =>
                        {
                            // A load event that arrives while busy ignores the returned selection.
                            // The entry stays in CurrentProperties, so a later load that is not
                            // busy can still apply it.
                            if (IsBusy) return;

                            // 検索の戻り値を反映
                            string key = "Y_2_2_4|Y_2_1_2";
                            if (PeldeRelWindow.CurrentProperties.Contains(key))
                            {
                                CommonPageDataCollection event_data =
                                    (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[key];

                                if (event_data != null && event_data.ReturnCode == 1
                                    && event_data.DataClass != null)
                                {
                                    // OKが返ってきたら取引先コードと取引先名をセットする
                                    m_suppliers src_data = (m_suppliers)event_data.DataClass;

                                    Condition.m_supplier_id = src_data.id;
                                    Condition.supplier_cd = src_data.supplier_cd;
                                    Condition.supplier_name = src_data.supplier_name;

                                    // The key is removed only after a successful hand-back, so the
                                    // same supplier is not copied into Condition again on the next
                                    // load.
                                    PeldeRelWindow.CurrentProperties.Remove(key);
                                }
                            }
                        },
                        null);
                return _loadedCommand;
            }
        }

        /// <summary>
        /// 締日の選択リスト
        /// </summary>
        private object _closingDateList;

        /// <summary>
        /// 締日の選択リスト
        /// </summary>
        public object ClosingDateList
        {
            get { return _closingDateList; }
            set
            {
                // Compares references only, so assigning a different collection object always
                // raises the change notification, even if its contents are the same.
                if (_closingDateList != value)
                {
                    _closingDateList = value;
                    RaisePropertyChanged("ClosingDateList");
                }
            }
        }

        // 締日 末日のラジオボタン操作
        private bool _isSClosingDateLastDay = false;

        /// <summary>
        /// 締日 末日のラジオボタン操作
        /// </summary>
        public bool IsSClosingDateLastDay
        {
            get
            {
                return _isSClosingDateLastDay;
            }
            set
            {
                if (_isSClosingDateLastDay != value)
                {
                    _isSClosingDateLastDay = value;
                    // Choosing last day clears the other-day text and disables its input. Setting
                    // this property to false changes neither, because only IsSClosingDateOther
                    // turns the input back on.
                    if (value)
                    {
                        DispSClosingDateOther = string.Empty;
                        ClosingDateEnabled = false;
                    }
                    RaisePropertyChanged("IsSClosingDateLastDay");
                }
            }
        }

        // 締日 随時のラジオボタン操作
        private bool _isSClosingDateAnytime = false;

        /// <summary>
        /// 締日 随時のラジオボタン操作
        /// </summary>
        public bool IsSClosingDateAnytime
        {
            get
            {
                return _isSClosingDateAnytime;
            }
            set
            {
                if (_isSClosingDateAnytime != value)
                {
                    _isSClosingDateAnytime = value;
                    // Same effect as the last-day setter: the other-day text is emptied and its
                    // input disabled whenever anytime becomes selected.
                    if (value)
                    {
                        DispSClosingDateOther = string.Empty;
                        ClosingDateEnabled = false;
                    }
                    RaisePropertyChanged("IsSClosingDateAnytime");
                }
            }
        }

        /// <summary>
        /// 締日 その他のラジオボタン操作
        /// </summary>
        private bool _isSClosingDateOther = false;

        public bool IsSClosingDateOther
        {
            get
            {
                return _isSClosingDateOther;
            }
            set
            {
                if (_isSClosingDateOther != value)
                {
                    _isSClosingDateOther = value;
                    // Selecting other only enables the day input. The text itself comes from
                    // setClosingDate or from the user, and deselecting other leaves the enabled
                    // state to the other two setters.
                    if (_isSClosingDateOther)
                    {
                        ClosingDateEnabled = true;
                    }
                    RaisePropertyChanged("IsSClosingDateOther");
                }
            }
        }

        // 締日その他
        private int? _sClosingDateOther = default(int?);
        public int? SClosingDateOther
        {
            get
            {
                return _sClosingDateOther;
            }
            set
            {
                if (_sClosingDateOther != value)
                {
                    _sClosingDateOther = value;
                    RaisePropertyChanged("SClosingDateOther");
                }
            }
        }

        /// <summary>
        /// 締日選択のその他
        /// </summary>
        private string _dispSClosingDateOther = null;
        /// <summary>
        /// SearchSummariesList refuses to search while other is selected and this text is null,
        /// empty or whitespace.
        /// </summary>
        public string DispSClosingDateOther
        {
            get
            {
                return _dispSClosingDateOther;
            }
            set
            {
                if (_dispSClosingDateOther != value)
                {
                    _dispSClosingDateOther = value;
                    RaisePropertyChanged("DispSClosingDateOther");
                }
            }
        }

        /// <summary>
        /// 締日選択のその他入力フォームのenabled
        /// </summary>
        private bool _ClosingDateEnabled = false;
        public bool ClosingDateEnabled
        {
            get
            {
                return _ClosingDateEnabled;
            }
            set
            {
                if (_ClosingDateEnabled != value)
                {
                    _ClosingDateEnabled = value;
                    RaisePropertyChanged("ClosingDateEnabled");
                }
            }
        }

        /// <summary>
        /// 検索処理を行います。
        /// </summary>
        private ViewModelCommand _searchCommand;
        /// <summary>
        /// 検索処理を行います。
        /// </summary>
        public ViewModelCommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                    _searchCommand = new ViewModelCommand(
                        () =>
                        {
                            // The operation is logged before the busy and input checks, so clicks
                            // that are then rejected are logged too.
                            AddOperationLog(myWindowName, "Search", FormTitle + "検索");

                            if (!IsBusy)
                            {
                                // Any entries in the base class's LostFocusSearchingList block the
                                // search. They are listed in E0054, joined with commas; for
                                // example, two entries A and B give "A,B".
                                if (LostFocusSearchingList.Count() > 0)
                                {
                                    List<string> errMsgList = new List<string>();
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new[] { String.Join(",", LostFocusSearchingList.ToArray()), "" }));
                                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                                                MessageBoxDefaultButton.Button1);
                                    return;
                                }
                                else
                                {
                                    //画面編集済みチェック
                                    if (IsEditing() == true && ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0028, "検索") == System.Windows.Forms.DialogResult.No)
                                    {
                                        // Only changed rows in summariesView count as edits here,
                                        // and declining the discard prompt keeps them and cancels
                                        // the search.
                                        return;
                                    }

                                    // Returns as soon as the request task has been started; the
                                    // grid is refilled later by the search continuation.
                                    SearchSummariesList();
                                }
                            }
                        },
                        null);
                return _searchCommand;
            }
        }

        /// <summary>
        /// 削除処理を行います。
        /// </summary>
        private ViewModelCommand _deleteCommand;
        /// <summary>
        /// 削除処理を行います。
        /// </summary>
        public ViewModelCommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                    _deleteCommand = new ViewModelCommand(
                        () =>
                        {
                            AddOperationLog(myWindowName, "Delete", FormTitle + "削除");

                            if (!IsBusy)
                            {
                                //画面編集済みチェック
                                if (IsEditing() == true && ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0028, "削除") == System.Windows.Forms.DialogResult.No)
                                {
                                    // Declining the prompt keeps the unsaved edits and aborts the
                                    // delete before any of the checks DeleteSummariesList makes.
                                    return;
                                }

                                DeleteSummariesList();
                            }
                        },
                        () =>
                        {
                            // Enabled only when at least one displayed row is checked and the base
                            // IsCanControlCheck allows it. The per-row listeners added in
                            // SetSummariesList re-query this whenever IsChecked changes.
                            return IsCanExecuteDeleteExportCheck() && IsCanControlCheck();
                        });
                return _deleteCommand;
            }
        }

        /// <summary>
        /// エクスポート処理を行います。
        /// </summary>
        private ViewModelCommand _exportCommand;
        /// <summary>
        /// エクスポート処理を行います。
        /// </summary>
        public ViewModelCommand ExportCommand
        {
            get
            {
                if (_exportCommand == null)
                    _exportCommand = new ViewModelCommand(
                        () =>
                        {
                            // 使用しない
                        },
                        null);
                return _exportCommand;
            }
        }

        ////////////////////////
        //保存
        /// <summary>
        /// 保存するボタンアクション
        /// </summary>
        /// <param name="isForceClose">登録と閉じるかどうか</param>
        private void SaveButtonAction(bool isForceClose)
        {
            AddOperationLog(myWindowName, "Save", FormTitle + "登録");

            // Logging happens first, so a save attempted while a request is running is logged but
            // does nothing.
            if (!IsBusy)
            {
                SaveSummariesList(isForceClose);
            }

        }

        /// <summary>
        /// 登録処理
        /// </summary>
        private ViewModelCommand _saveCommand;
        /// <summary>
        /// 登録処理
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                    _saveCommand = new ViewModelCommand(
                        () =>
                        {
                            SaveButtonAction(false);
                        },
                        () =>
                        {
                            // With no changed rows, IsCanExecValidateCheck returns true, so the
                            // Save button can be enabled even when there is nothing to save.
                            // SaveSummariesList checks that list again itself.
                            return IsCanExecValidateCheck() && IsCanControlCheck();
                        });
                return _saveCommand;
            }
        }

        /// <summary>
        /// 登録して閉じる処理
        /// </summary>
        private ViewModelCommand _saveAndCloseCommand;
        /// <summary>
        /// 登録して閉じる処理
        /// </summary>
        public ViewModelCommand SaveAndCloseCommand
        {
            get
            {
                if (_saveAndCloseCommand == null)
                    _saveAndCloseCommand = new ViewModelCommand(
                        () =>
                        {
                            SaveButtonAction(true);
                        },
                        () =>
                        {
                            // Same rules as Save, and additionally disabled when the screen was
                            // opened from a dialog, as IsEnabledExtraSaveButton reports.
                            return IsEnabledExtraSaveButton && IsCanExecValidateCheck() && IsCanControlCheck();
                        });
                return _saveAndCloseCommand;
            }
        }

        /// <summary>
        /// 「登録して閉じる」ボタンを有効にするフラグ
        /// </summary>
        public bool IsEnabledExtraSaveButton
        {
            get
            {
                return !this.IsFromDialog;
            }
        }

        /// <summary>
        /// 閉じる処理
        /// </summary>
        private ViewModelCommand _closeCommand;
        /// <summary>
        /// 閉じる処理
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new ViewModelCommand(
                        () =>
                        {
                            CloseClick(myWindowName);
                        },
                        null);
                return _closeCommand;
            }
        }

        /// <summary>
        /// 編集中かどうかを取得
        /// </summary>
        /// <returns></returns>
        public override bool IsEditing()
        {
            // Only summariesView is scanned, so a changed row that a filter command has hidden
            // from the grid does not count as an edit.
            return _summariesView.Where(x => x.IsChanged).Count() > 0;
        }

        /// <summary>
        /// 検索条件を取得・設定します。
        /// </summary>
        public t_accounts_payable_summaries Condition
        {
            get { return _condition; }
            set
            {
                if (this._condition != value)
                {
                    _condition = value;
                    RaisePropertyChanged("Condition");
                }
            }
        }

        /// <summary>
        /// 対象年月 入力年月取得・設定
        /// </summary>
        public string AllInputDate
        {
            get { return _allInputDate; }
            set
            {
                // No equality check: assigning the same text again still reruns InputYM and
                // recalculates the closing date of the checked editable rows.
                _allInputDate = value;
                // 入力を反映
                InputYM(value);

                RaisePropertyChanged("AllInputDate");
            }
        }


        ICommand _grd_Loaded;
        /// <summary>
        /// データグリッド読込
        /// </summary>
        public ICommand grd_Loaded
        {
            get
            {
                if (_grd_Loaded == null)
                {
                    // The view passes the grid itself as the command parameter, and XDG1_Loaded
                    // casts it to XamDataGrid.
                    _grd_Loaded = new RelayCommand<object>(XDG1_Loaded);
                }
                return _grd_Loaded;
            }
        }

        /// <summary>
        /// グリッドの読み込みイベント
        /// </summary>
        /// <param name="obj"></param>
        private void XDG1_Loaded(object obj)
        {
            XamDataGrid XDG = (XamDataGrid)obj;

            // グリッドの変更確認イベント
            XDG.CellUpdated -= new EventHandler<CellUpdatedEventArgs>(this.XDG1_CellUpdated);
            XDG.CellUpdated += new EventHandler<CellUpdatedEventArgs>(this.XDG1_CellUpdated);

            XDG.EditModeValidationError -= new EventHandler<EditModeValidationErrorEventArgs>(this.XDG1_EditModeValidationError);
            XDG.EditModeValidationError += new EventHandler<EditModeValidationErrorEventArgs>(this.XDG1_EditModeValidationError);

            XDG.CellActivated -= new EventHandler<CellActivatedEventArgs>(this.XDG1_CellActivated);
            XDG.CellActivated += new EventHandler<CellActivatedEventArgs>(this.XDG1_CellActivated);
        }

        /// <summary>
        /// セルにフォーカスが当たった時の動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void XDG1_CellActivated(object sender, CellActivatedEventArgs e)
        {
            XamDataGrid xig = (XamDataGrid)sender;
            // When the user enters the cell at field index 2 and it is still empty, an editable
            // row (readonly_flag 0) gets a closing date that the row's own CalcClosingDate derives
            // from today. The ActiveDataItem cast assumes the active record is a summary row.
            if (e.Cell.Field.Index == 2 && e.Cell.Value == null)
            {
                var dataItem = (t_accounts_payable_summaries)xig.ActiveDataItem;
                if (dataItem.readonly_flag == 0)
                {
                    //締日区分 にて締日を設定する
                    dataItem.current_closing_date = dataItem.CalcClosingDate(DateTime.Today.ToString());
                }
            }
        }

        /// <summary>
        /// グリッドの変更確認イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void XDG1_CellUpdated(object sender, CellUpdatedEventArgs e)
        {
            Cell aCell = (Cell)e.Cell;

            // Only a non-null value written into a current_closing_date field triggers validation.
            // The messages come from SelectedSummaries, not from the cell's own record.
            if (null != (aCell).Value)
            {
                // 締日の変更
                if (aCell.Field.Name.Contains("current_closing_date"))
                {
                    // バリデーション呼ぶ
                    var msgList = _selectedSummaries.RegistValid(true);
                    if (msgList.Count > 0)
                    {
                        ShowMessage.ShowMessages(msgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                MessageBoxDefaultButton.Button1);
                        // After showing the errors, the method returns early and skips the command
                        // refresh below.
                        return;
                    }
                }
            }
            // 登録判定
            IsCanExecValidateCheck();

            // Re-queries every command's CanExecute. Save and SaveAndClose then run
            // IsCanExecValidateCheck again through their predicates, so the bare call just above
            // has no effect on button state.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// 表示セルごとのエラーメッセージ上書き
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void XDG1_EditModeValidationError(object sender, EditModeValidationErrorEventArgs e)
        {
            Cell aCell = (Cell)e.Cell;
            if (aCell.Field.Name.Contains("current_closing_date"))
            {
                // Replaces the grid's generic invalid-value text for the closing-date column with
                // E0038, built from the column caption and the word for date.
                e.ErrorMessage = ShowMessage.GetErrorMessage(MessageError.E0038, new[] { "前回買掛日", "日付" });
            }
        }

        #endregion コマンド

        /// <summary>
        /// クリアボタンクリック
        /// </summary>
        /// <param name="model"></param>
        protected override void ClearClickAsync(EventDeliveryModel model)
        {
            // The base confirmation runs only when there is something to clear: a supplier id in
            // Condition or a nonzero Totalw. Otherwise model.DialogResult keeps the value it
            // arrived with, and that value alone decides the reset below.
            if (_condition != null && (_condition.m_supplier_id != null || Totalw != 0))
            {
                base.ClearClickAsync(model);
            }

            // クリアボタン押下で次へが選択された場合は処理を行う
            if (model.DialogResult == DialogResult.Yes)
            {
                // 締日選択のクリア
                IsSClosingDateLastDay = true;
                // Last day is switched on first, which clears and disables the other-day input.
                // The remaining flags are then switched off, and setClosingDate re-selects the
                // button that matches the company kubun.
                IsSClosingDateAnytime = false;
                IsSClosingDateOther = false;
                this.SClosingDateOther = null;
                this.DispSClosingDateOther = null;

                // 検索条件クリア
                Condition = new t_accounts_payable_summaries();
                // 締日区分 を表示するもの
                setClosingDate();

                // 件数をクリアする
                Totalw = 0;
                // Replacing summariesView with an empty list also makes IsEditing and the delete
                // check see no rows. summariesList is set to null afterwards, which ExportClick
                // and the filter commands test for.
                summariesView = new List<t_accounts_payable_summaries>();
                this.RaiseCanExecuteChanged();

                // 残高設定一覧情報クリア
                summariesList = null;
            }
        }

        /// <summary>
        /// 検索ボタン処理
        /// </summary>
        private void SearchSummariesList()
        {
            // その他が選択された場合はエラーメッセージを表示して処理を行わない
            if (this.IsSClosingDateOther)
            {
                // May run on a worker thread, when called from Initialize or from a save or delete
                // continuation, so the message is shown through the dispatcher.
                if (string.IsNullOrWhiteSpace(this.DispSClosingDateOther))
                {
                    CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(MessageError.E0001, new string[] { "締日" }, MessageBoxDefaultButton.Button1));
                    return;
                }
            }

            // サービス呼び出し
            var services = new AccountsPayableSummaryServices();
            var result = new ApiResultModel();
            // Holds the result of the second, explicitly limited re-fetch, which runs only when
            // the first result exceeds the search limit and the user agrees.
            var result2 = new ApiResultModel();

            IsBusy = true;

            // WebApiメインスレッドでやるとローディング画像が表示されないためTaskで動かす
            Task mainTask = Task.Run(async () =>
            {
                // The first request passes only the condition. The re-fetch below differs only by
                // an explicit 0 argument.
                result = await services.GetSummariesAsync(this._condition);
            });

            Task.WhenAll(mainTask)
                .ContinueWith((taskResult) =>
            {
                // Inside a ContinueWith continuation the antecedent has already finished, so
                // IsCompleted is true for success, fault and cancellation alike. IsFaulted then
                // separates exceptions thrown by the request from HTTP error codes.
                if (taskResult.IsCompleted)
                {
                    if (taskResult.IsFaulted)
                    {
                        // タスク失敗時
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1));

                    }
                    else if (result.StatusCode >= 500)
                    {
                        // サーバーエラー以上
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                   MessageBoxDefaultButton.Button1));
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // その他エラー
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }

                        CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                   MessageBoxDefaultButton.Button1));
                    }
                    else if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                    {
                        // 検索上限数を超える場合
                        DialogResult ret = DialogResult.None;
                        // Invoke is synchronous, so ret already holds the user's answer when it is
                        // tested on the next line.
                        CurrentDispatcher.Invoke(() => ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, new[] { CommonUtility.GetSearchCountLimit().ToString() }, MessageBoxDefaultButton.Button1));

                        if (ret == DialogResult.No)
                        {
                            IsBusy = false;
                            SetSummariesList(result);

                            // SetSummariesList sets Totalw to TotalCount first, so it is
                            // overwritten here. For example, with a limit of 1000 and 1500
                            // matches, the count shows 1000 after answering No.
                            this.Totalw = CommonUtility.GetSearchCountLimit();
                            return;
                        }
                        // サービス呼び出し
                        Task resultTask2 = Task.Run(async () =>
                        {
                            // Sets busy again because the outer continuation returns without
                            // clearing it. The nested continuation clears it once result2 has been
                            // handled.
                            IsBusy = true;
                            result2 = await services.GetSummariesAsync(this._condition, 0);
                        });

                        Task.WhenAll(resultTask2)
                            .ContinueWith((resultTask) =>
                        {
                            if (resultTask.IsCompleted)
                            {
                                if (resultTask.IsFaulted)
                                {
                                    // タスク失敗時
                                    CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1));

                                }
                                else if (result2.StatusCode >= 500)
                                {
                                    // サーバーエラー以上
                                    List<string> errMsgList = new List<string>();
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));

                                    CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                               MessageBoxDefaultButton.Button1));
                                }
                                else if (result2.StatusCode >= 400)
                                {
                                    // その他エラー
                                    List<string> errMsgList = new List<string>();
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                                    if (!string.IsNullOrEmpty(result2.ErrorMessage))
                                    {
                                        errMsgList.Add(result2.ErrorMessage);
                                    }
                                    else
                                    {
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                                    }

                                    CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                               MessageBoxDefaultButton.Button1));
                                }
                                else
                                {
                                    // Only a second response with a status below 400 reaches the
                                    // grid. The error branches leave the previous rows in place.
                                    SetSummariesList(result2);
                                }
                                IsBusy = false;
                            }
                        });
                        return;
                    }
                    else
                    {
                        SetSummariesList(result);
                    }
                    // Skipped while the second fetch is running; that fetch clears IsBusy when
                    // it ends.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// ボタン制御
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            // Re-evaluates the Save, Delete, Export and SaveAndClose buttons. Export has no
            // CanExecute predicate, so it stays enabled.
            SaveCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            ExportCommand.RaiseCanExecuteChanged();
            SaveAndCloseCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// サービスから取得したデータを格納
        /// </summary>
        /// <param name="param"></param>
        private void SetSummariesList(ApiResultModel param)
        {

            // 月末締が含まれるためデータを扱う前に対象データの締日設定をここで追加
            summariesList = JsonConvert.DeserializeObject<List<t_accounts_payable_summaries>>(param.ResponseBody);

            // The view and the full list become the same List instance here, so a later filter's
            // new list still contains these row objects.
            this.summariesView = summariesList;

            RaiseCanExecuteChanged();

            if (summariesList != null && summariesList.Count() > 0)
            {
                foreach (t_accounts_payable_summaries model in summariesView)
                {
                    // Each row gets a listener, so checking a row or editing its date or amount
                    // re-queries the buttons without a grid event.
                    PropertyChangedEventListener nameValueListener = new PropertyChangedEventListener(model);
                    nameValueListener.RegisterHandler(() => model.IsChecked, (s, e) => RaiseCanExecuteChanged());
                    nameValueListener.RegisterHandler(() => model.current_closing_date, (s, e) => RaiseCanExecuteChanged());
                    nameValueListener.RegisterHandler(() => model.current_accounts_payable_amount, (s, e) => RaiseCanExecuteChanged());

                    // Each row receives the screen's kubun, which the row's own CalcClosingDate
                    // can use when XDG1_CellActivated fills an empty date.
                    model.closing_date_kubun = _closing_date_kubun;

                    // 変更フラグのクリア
                    model.IsChanged = false;

                    // 最新確定締日をセットする
                    model.lastConfirmClosingDate = _lastConfirmedClosingDate;
                }
            }
            // Called again after IsChanged has been reset on every row, so the Save buttons
            // reflect the freshly loaded, unchanged state.
            RaiseCanExecuteChanged();

            // TotalCount is the count the server reports, which can exceed the number of rows
            // received; the over-limit No branch overwrites it with the limit.
            Totalw = param.TotalCount;

            // In anytime mode the bulk year-month input is collapsed, and in every other mode it
            // is shown. The value is stored as the Visibility member's name.
            if (this.IsSClosingDateAnytime == true)
            {
                isAllInputVisibility = System.Windows.Visibility.Collapsed.ToString();
            }
            else
            {
                isAllInputVisibility = System.Windows.Visibility.Visible.ToString();
            }

            if (!summariesList.Any())
            {
                // An empty result still replaces the grid contents before E0008 is shown.
                ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// 削除とエクスポートの完全一致判定
        /// </summary>
        /// <returns>処理判定</returns>
        private bool IsCanExecuteDeleteExportCheck()
        {
            // 処理判定
            bool ret = false;
            // リスト要素があるかどうか、リスト要素があるなら
            if (_summariesView == null || _summariesView.Count == 0) { return ret; }

            // チェックされたらリスト個数が出て0ではなくなる
            if (_summariesView.Where(x => x.IsChecked == true).Count() > 0)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Runs its gates in this order: no checked rows gives E0003 for the delete target, checked
        /// rows that are all unsaved give E0003 for deletable suppliers, and any checked read-only
        /// row gives E0043. Only after those does it ask for confirmation and call the service.
        /// </summary>
        public void DeleteSummariesList()
        {
            // なにもせず戻る
            if (_summariesView == null || _summariesView.Count() == 0) { return; }

            if (_summariesView.Where(x => x.IsChecked == true).Count() == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "削除対象" }, MessageBoxDefaultButton.Button1);
                return;
            }

            // Only checked rows that have an id are collected, so unsaved rows are skipped
            // silently. For example, three checked rows, one with a null id, give two ids. The ??
            // 0 fallback is never used because of the filter.
            var delList = _summariesView.Where(x => x.id != null && x.IsChecked).Select(x => x.id ?? 0).ToList();
            if (delList.Count == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "削除可能な取引先" }, MessageBoxDefaultButton.Button1);
                return;
            }

            // 削除前のメッセージ
            if (_summariesView.Where(x => x.IsChecked == true && x.readonly_flag == 1).ToList().Count() > 0)
            {
                // The first checked read-only row is named by its supplier_cd. One such row stops
                // the whole delete, even if other checked rows could be deleted.
                t_accounts_payable_summaries deleteModel = _summariesView.Where(x => x.IsChecked == true && x.readonly_flag == 1).First();

                ShowMessage.ShowErrorMessages(MessageError.E0043, new string[] { "仕入先コード " + deleteModel.supplier_cd }, MessageBoxDefaultButton.Button1);
                return;
            }

            if (ShowMessage.OpenDeleteConfirmDialg("仕入先の残高設定", true) == DialogResult.No)
            {
                return;
            }

            var services = new AccountsPayableSummaryServices();
            var result = new ApiResultModel();

            // Busy is set on the calling thread before the task starts, so the commands are
            // guarded from the moment the request is launched.
            IsBusy = true;

            // WebApiメインスレッドでやるとローディング画像が表示されないためTaskで動かす
            Task mainTask = Task.Run(async () =>
            {
                result = await services.DeleteSummariesAsync(delList);
            });
            Task.WhenAll(mainTask)
                .ContinueWith((resultTask) =>
                {
                    if (resultTask.IsCompleted)
                    {
                        if (resultTask.IsFaulted)
                        {
                            // タスク失敗時
                            CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1));
                            IsBusy = false;

                        }
                        else if (result.StatusCode >= 500)
                        {
                            // サーバーエラー以上
                            List<string> errMsgList = new List<string>();
                            // For a server error the status code is placed in front of the word
                            // for search inside E0033; for example, 500 gives "500 検索".
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() + " 検索" }));
                            errMsgList.Add(result.ErrorMessage);

                            CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                       MessageBoxDefaultButton.Button1));
                        }
                        else if (result.StatusCode == 404)
                        {
                            // 404の場合
                            CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(MessageError.E0067, null, MessageBoxDefaultButton.Button1));

                        }
                        else if (result.StatusCode >= 400)
                        {
                            // その他エラー
                            List<string> errMsgList = new List<string>();
                            // Reached by 4xx codes other than 404, which has its own E0067 branch
                            // above.
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { result.StatusCode.ToString() + " " }));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            }

                            CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                       MessageBoxDefaultButton.Button1));
                        }
                        else
                        {
                            CurrentDispatcher.Invoke(() => ShowMessage.ShowInfoMessages(MessageInformation.I0001, null, MessageBoxDefaultButton.Button1));
                            // Success triggers a new search, so the deleted rows disappear from
                            // the grid. The search runs its own request and continuation and
                            // manages IsBusy itself.
                            SearchSummariesList();
                        }
                        IsBusy = false;
                    }
                });
        }

        #region エクスポート機能

        /// <summary>
        /// エクスポートメニュー名
        /// </summary>
        private string _ExportType1Name;
        /// <summary>
        /// エクスポートメニュー名
        /// </summary>
        public string ExportType1Name
        {
            get
            {
                return _ExportType1Name;
            }
            set
            {
                // The equality guard skips the notification when the same text is assigned again.
                if (_ExportType1Name == value) { return; }
                _ExportType1Name = value;
                RaisePropertyChanged("ExportType1Name");
            }
        }

        /// <summary>
        /// エクスポートメニュー名
        /// </summary>
        private string _ExportType2Name;
        /// <summary>
        /// エクスポートメニュー名
        /// </summary>
        public string ExportType2Name
        {
            get
            {
                return _ExportType2Name;
            }
            set
            {
                if (_ExportType2Name == value) { return; }
                _ExportType2Name = value;
                RaisePropertyChanged("ExportType2Name");
            }
        }

        /// <summary>
        /// Cached relay command that calls ExportClick1 with the grid passed by the view as its
        /// parameter.
        /// </summary>
        private ICommand _ExportType1Command;
        /// <summary>
        /// エクスポートコマンド1
        /// </summary>
        public ICommand ExportType1Command { get { if (_ExportType1Command == null) { _ExportType1Command = new RelayCommand<object>(ExportClick1); } return _ExportType1Command; } }

        private ICommand _ExportType2Command;

        /// <summary>
        /// エクスポートコマンド2
        /// </summary>
        public ICommand ExportType2Command { get { if (_ExportType2Command == null) { _ExportType2Command = new RelayCommand<object>(ExportClick2); } return _ExportType2Command; } }

        /// <summary>
        /// 出力ボタンクリック
        /// </summary>
        /// <param name="parameter"></param>
        public void ExportClick1(object parameter)
        {
            // Value 1 is the same one whose display name became ExportType1Name in Initialize.
            ExportClick(parameter,
                        (SystemSettingEnum.ExportTypes)Enum.ToObject(
                                                        typeof(SystemSettingEnum.ExportTypes),
                                                        1));
        }

        /// <summary>
        /// 出力ボタンクリック
        /// </summary>
        /// <param name="parameter"></param>
        public void ExportClick2(object parameter)
        {
            ExportClick(parameter, (SystemSettingEnum.ExportTypes)Enum.ToObject(typeof(SystemSettingEnum.ExportTypes), 2));
        }


        /// <summary>
        /// Exports the rows checked in summariesList, which covers the full search result. A
        /// checked row that a filter hides is still exported, because both lists share the row
        /// objects.
        /// </summary>
        public void ExportClick(object parameter, SystemSettingEnum.ExportTypes mode)
        {
            // mode.ToString() puts the enum member's name into the log text.
            AddOperationLog(myWindowName, "Export", FormTitle + mode.ToString() + "エクスポート");

            // エクセル出力機能を使うためのデータを取得
            var XDG = parameter as XamDataGrid;

            // エクスポートする前にデータが選択されているかを判定
            if (summariesList == null || summariesList.Where(x => x.IsChecked).ToList().Count == 0)
            {
                // Also reached after a clear, when summariesList is null.
                ShowMessage.ShowErrorMessages(MessageError.E0008, null, MessageBoxDefaultButton.Button1);
                return;
            }

            // 保存ダイアログの取得
            SaveFileDialog saveFileDialog = FileExportService.GetSaveFileDialog(mode, "初回残高買掛額");

            // When GetSaveFileDialog returns null, nothing is written and no message is shown.
            if (saveFileDialog != null)
            {
                try
                {
                    // ログイン会社情報
                    m_login_users login_user = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];

                    //CSVの保存処理
                    if (mode == SystemSettingEnum.ExportTypes.CSV)
                    {
                        // OutputCSV reads the checked rows again through the grid's DataContext,
                        // not through the list tested above.
                        OutputCSV(saveFileDialog, XDG);
                    }
                        // EXCELの保存処理
                    else if (mode == SystemSettingEnum.ExportTypes.Excel)
                    {
                        // 選択したデータだけをエクスポートする
                        var ExcelExporter = new DataPresenterExcelExporter();
                        // The grid shows only the checked rows during the export, so the
                        // exporter writes just those, and returns to its own source afterwards.
                        XDG.SetCurrentValue(XamDataGrid.DataSourceProperty, summariesList.Where(x => x.IsChecked).ToList());
                        try
                        {
                            ExcelExporter.Export(XDG, saveFileDialog.FileName, WorkbookFormat.Excel2007);
                        }
                        finally
                        {
                            // Running this in finally clears the temporary value set by
                            // SetCurrentValue even when Export throws, so a failed export does not
                            // leave the grid showing only the checked rows.
                            XDG.InvalidateProperty(XamDataGrid.DataSourceProperty);
                        }

                        String TemplatePath = saveFileDialog.FileName;
                        // The workbook the exporter just wrote is loaded again, its first sheet is
                        // renamed, and it is saved over the same path.
                        Workbook book = Workbook.Load(TemplatePath);
                        //シート名の変更
                        book.Sheets[0].Name = "初回残高買掛額";

                        //引数に作成したファイルのパスを指定
                        book.Save(TemplatePath);
                        //ファイルを開くかどうかの判定
                        if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, null, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                        {
                            //開く
                            System.Diagnostics.Process.Start(TemplatePath);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception from either path, including the sheet rename or opening the
                    // file, shows this one message; the file may already have been written by
                    // then.
                    ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "一覧のエクスポート" }, MessageBoxDefaultButton.Button1);
                    return;
                }
            }
        }

        /// <summary>
        /// CSVの出力処理
        /// </summary>
        /// <param name="saveFileDialog"></param>
        /// <param name="XDG"></param>
        private void OutputCSV(System.Windows.Forms.SaveFileDialog saveFileDialog, XamDataGrid XDG)
        {
            // Writes a header built from the labels of the grid's first field layout, each label
            // in double quotes and separated by commas. The data rows that follow always carry
            // four columns, whatever the number of header labels.
            StringBuilder sb = new StringBuilder();
            string log = string.Empty;
            for (int i = 0; i < XDG.FieldLayouts[0].FieldItems.Count; i++)
            {
                if (log != string.Empty)
                {
                    log = log + ",";
                }
                log = log + string.Format("\"{0}\"", XDG.FieldLayouts[0].FieldItems[i].Label);
            }
            sb.AppendLine(log);
            log = string.Empty;
            // 選択したデータだけをエクスポートする
            var selectData = ((Y_2_2_4ViewModel)XDG.DataContext).summariesList.Where(x => x.IsChecked).ToList();
            for (int i = 0; i < selectData.Count; i++)
            {
                log = log + "\"" + selectData[i].supplier_cd + "\"";
                log = log + ",";
                log = log + "\"" + selectData[i].amount_kind + "\"";
                log = log + ",";
                // A null closing date gives an empty quoted field. For example, a row with
                // supplier "A1", kind 2, no date and amount 500 is written as "A1","2","","500".
                log = log + "\"" + (selectData[i].current_closing_date?.ToString("yyyy/MM/dd")) + "\"";
                log = log + ",";
                log = log + "\"" + selectData[i].current_accounts_payable_amount + "\"";
                sb.AppendLine(log);
                log = string.Empty;
            }
            // WriteAllText replaces any existing file at the chosen path, and encodes the text as
            // Shift_JIS.
            System.IO.File.WriteAllText(saveFileDialog.FileName, sb.ToString(), Encoding.GetEncoding("shift_jis"));

            //ファイルを開くかどうかの判定
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036, null, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
            {
                //開く
                System.Diagnostics.Process.Start(saveFileDialog.FileName);
            }
        }

        #endregion エクスポート機能

        /// <summary>
        /// 登録可能かどうかの判定
        /// </summary>
        /// <returns>変更された行がすべて入力規則を満たすか</returns>
        private bool IsCanExecValidateCheck()
        {
            // Only changed rows in summariesView are checked, and the first failure returns false.
            // An empty or fully unchanged view returns true.
            foreach (t_accounts_payable_summaries summary in _summariesView.Where(x => x.IsChanged))
            {
                if (!summary.IsRegistValid())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 登録処理
        /// </summary>
        /// <param name="isForceClose">登録と閉じるかどうか</param>
        public void SaveSummariesList(bool isForceClose)
        {
            // なにもせず戻る
            if (summariesView == null || summariesView.Count() == 0) { return; }

            List<string> errMsgList = new List<string>();
            // Only changed rows are posted. Rows that a filter hides are not sent, even if they
            // were edited.
            var targetList = summariesView.Where(x => x.IsChanged).ToList();

            // 入力チェック
            foreach (t_accounts_payable_summaries target in targetList)
            {
                // Messages from every changed row are collected, so the user sees all problems at
                // once before the method returns.
                errMsgList.AddRange(target.RegistValid(false));
            }
            if (errMsgList.Count > 0)
            {
                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);
                return;
            }

            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "表示されている仕入先の残高設定", "登録" }, MessageBoxDefaultButton.Button1) == DialogResult.No)
            {
                return;
            }

            var services = new AccountsPayableSummaryServices();
            var result = new ApiResultModel();

            // WebApiメインスレッドでやるとローディング画像が表示されないためTaskで動かす
            Task mainTask = Task.Run(async () =>
            {
                // Unlike delete, busy is set inside the task, so there is a short window after the
                // confirmation before the commands see it.
                IsBusy = true;
                result = await services.PostSummaries(targetList);
            });
            Task.WhenAll(mainTask)
                .ContinueWith((resultTask) =>
                {
                    if (resultTask.IsCompleted)
                    {
                        if (resultTask.IsFaulted)
                        {
                            // タスク失敗時
                            CurrentDispatcher.Invoke(() => ShowMessage.ShowErrorMessages(MessageError.E0070, null, MessageBoxDefaultButton.Button1));
                            IsBusy = false;
                        }
                        else if (result.StatusCode >= 500)
                        {
                            // サーバーエラー以上
                            errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "登録" }));
                            errMsgList.Add(result.ErrorMessage);

                            CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                       MessageBoxDefaultButton.Button1));
                        }
                        else if (result.StatusCode >= 400)
                        {
                            // その他エラー
                            errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "登録" }));
                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            }

                            CurrentDispatcher.Invoke(() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error,
                                       MessageBoxDefaultButton.Button1));
                        }
                        else if (result != null && result.ResponseBody != null)
                        {
                            // Success is reached only for a status below 400 with a non-null
                            // ResponseBody. A response without a body shows nothing, and the
                            // continuation just clears busy below.
                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowInfoMessages(MessageInformation.I0001, null, MessageBoxDefaultButton.Button1);
                                if (isForceClose)
                                {
                                    // 変更フラグをクリアして閉じる
                                    _summariesView.ForEach(v => v.IsChanged = false);
                                    CloseClick();
                                    return;
                                }
                                // When the screen stays open, a new search reloads the rows, so
                                // newly saved rows come back with their ids and without change
                                // flags.
                                SearchSummariesList();
                            });
                        }
                        IsBusy = false;
                    }
                });
        }

        /// <summary>
        /// グリッドで使用する支払先一覧
        /// </summary>
        public object SuppliersClosingDatesSource { get; set; }

        #region 一覧情報

        /// <summary>
        /// 残高設定一覧情報
        /// </summary>
        public List<t_accounts_payable_summaries> summariesList
        {
            get { return this._summariesList; }
            set
            {
                if (this._summariesList != value)
                {
                    this._summariesList = value;
                    // Assigning a new list raises the notification, but adding to or removing from
                    // the current list does not.
                    RaisePropertyChanged("summariesList");
                }
            }
        }

        /// <summary>
        /// 表示用 残高設定一覧情報
        /// </summary>
        public List<t_accounts_payable_summaries> summariesView
        {
            get
            {
                return this._summariesView;
            }
            set
            {
                if (this._summariesView != value)
                {
                    this._summariesView = value;
                    RaisePropertyChanged("summariesView");
                }
            }
        }

        #endregion 一覧情報

        /// <summary>
        /// チェックオン
        /// </summary>
        public override void CheckOn()
        {
            if (summariesView != null && summariesView.Count() > 0)
            {
                // Select is lazy, so the ToList call is what actually runs the assignment on each
                // row. Without it, no row would be checked. Only the displayed rows are affected.
                summariesView.Select(x => x.IsChecked = true).ToList();
            }
        }

        /// <summary>
        /// チェックオフ
        /// </summary>
        public override void CheckOff()
        {
            if (summariesView != null && summariesView.Count() > 0)
            {
                // Same forced evaluation as CheckOn: ToList runs the lambda that unchecks each
                // displayed row.
                summariesView.Select(x => x.IsChecked = false).ToList();
            }
        }

        /// <summary>
        /// 入力データ
        /// </summary>
        private ViewModelCommand _showNotYet;
        /// <summary>
        /// 入力データ
        /// </summary>
        public ViewModelCommand ShowNotYet
        {
            get
            {
                if (_showNotYet == null)
                {
                    _showNotYet = new ViewModelCommand(ShowNotYetSummary);
                }
                return _showNotYet;
            }
        }

        /// <summary>
        /// Filters the full summariesList, not the current view, so switching between the two
        /// filters always starts from the whole search result. Rows are shared, so their checks and
        /// edits carry across.
        /// </summary>
        public void ShowNotYetSummary()
        {
            if (summariesList != null && summariesList.Count() > 0)
            {
                //画面編集済みチェック
                if (IsEditing() == true && ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0028, "未入力データを表示") == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }

                // 未入力のみを抽出するためにidがnullになるもの
                summariesView = summariesList.Where(x => x.id == null).Select(x => x).ToList();
                // 再度件数を反映させる処理
                Totalw = summariesView.Count();

                RaisePropertyChanged("ShowNotYetSummary");
            }
        }

        /// <summary>
        /// 表示モードによって対象年月表示欄を表示制御させる
        /// </summary>
        public string isAllInputVisibility
        {
            get
            {
                return _isAllInputVisibility;
            }
            set
            {
                if (_isAllInputVisibility == value) { return; }
                _isAllInputVisibility = value;
                RaisePropertyChanged("isAllInputVisibility");
            }
        }

        /// <summary>
        /// 入力済みデータ
        /// </summary>
        private ViewModelCommand _showAlready;
        /// <summary>
        /// 入力済みデータ
        /// </summary>
        public ViewModelCommand ShowAlready
        {
            get
            {
                if (_showAlready == null)
                {
                    _showAlready = new ViewModelCommand(ShowAlreadySummary);
                }
                return _showAlready;
            }
        }

        /// <summary>
        /// 入力済みの仕入先を抽出する
        /// </summary>
        public void ShowAlreadySummary()
        {
            if (summariesList != null && summariesList.Count() > 0)
            {
                //画面編集済みチェック
                if (IsEditing() == true && ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0028, "入力済みデータを表示") == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }

                // 入力済だけを抽出するためにidがnullにならないもの
                summariesView = summariesList.Where(x => x.id != null).Select(x => x).ToList();
                // 再度件数を反映させる処理
                Totalw = summariesView.Count();

                RaisePropertyChanged("ShowAlreadySummary");

            }

        }

        /// <summary>
        /// SelectedSummaries
        /// </summary>
        public t_accounts_payable_summaries SelectedSummaries
        {
            get { return _selectedSummaries; }
            set
            {
                if (this._selectedSummaries != value)
                {
                    this._selectedSummaries = value;
                    // A null selection leaves AllowEditRow unchanged. Otherwise readonly_flag 0
                    // gives "True" and any other value gives "False".
                    if (value != null)
                    {
                        // 編集不可行の判定
                        AllowEditRow = value.readonly_flag == 0 ? "True" : "False";
                    }
                    RaisePropertyChanged("SelectedSummaries");
                }
            }
        }

        /// <summary>
        /// 前回買掛締日の入力判定
        /// </summary>
        public string AllowEditRow
        {
            get
            {
                return _allowEditRow;
            }
            set
            {
                if (_allowEditRow == value) { return; }
                _allowEditRow = value;
                RaisePropertyChanged("AllowEditRow");
            }
        }

        /// <summary>
        /// 締日区分から締日を算出し返す
        /// </summary>
        /// <param name="closing_date"></param>
        /// <returns>締日</returns>
        private DateTime CalcClosingDate(int? closing_date, DateTime ym)
        {
            // Returns DateTime.MinValue for a null kubun and for 0, which falls through past both
            // branches, so InputYM writes MinValue into rows when the company closes at any time.
            if (closing_date != null)
            {
                if (closing_date != 0 && closing_date != 30)
                {
                    // 集計条件から締日を算定し集計処理はSQL内で日付比較
                    DateTime dt = new DateTime(ym.Year, ym.Month, closing_date.Value);
                    // 対象が当日より未来であれば現在から先月分に戻す
                    if (DateTime.Today < dt)
                    {
                        var tmpY = DateTime.Today.Year;
                        var tmpM = DateTime.Today.Month;
                        // The fallback uses today's month, not ym's. For example, with closing day
                        // 20 and today the 10th, the 20th of this month is still ahead, so the
                        // result becomes the 20th of last month. A ym months in the future gives
                        // that same date.
                        dt = new DateTime(tmpY, tmpM, dt.Day).AddMonths(-1);
                    }
                    return dt;
                }
                else if (closing_date == 30)
                {
                    // 月末を締日とする
                    DateTime dt = new DateTime(ym.Year, ym.Month, 1).AddMonths(1).AddDays(-1);
                    // 対象が当日より未来であれば現在から先月分に戻す
                    if (DateTime.Today < dt)
                    {
                        var tmpY = DateTime.Today.Year;
                        var tmpM = DateTime.Today.Month;
                        // For month-end closing the last day of ym's month is used. If that is
                        // after today, the first of the current month minus one day gives last
                        // month's end; for example, on the 15th of any month the result is the end
                        // of the previous month.
                        dt = new DateTime(tmpY, tmpM, 1).AddDays(-1);
                    }
                    return dt;
                }
            }
            else
            {
                return DateTime.MinValue;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// 対象年月から前回確定締め日を入力する
        /// </summary>
        /// <param name="strYM"></param>
        public void InputYM(string strYM)
        {
            // Does nothing when no rows are shown. Unparsable text is ignored silently, and
            // DateTime.TryParse reads it in the current culture.
            if (this._summariesView != null && this._summariesView.Count() > 0)
            {
                DateTime dt;
                if (!DateTime.TryParse(strYM, out dt))
                {
                    return;
                }
                for (int i = 0; i < this._summariesView.Count(); i++)
                {
                    // Only checked rows with readonly_flag 0 are changed; other rows keep their
                    // current closing date.
                    if (this._summariesView[i].IsChecked == true && this._summariesView[i].readonly_flag == 0)
                    {
                        //集計区分
                        int? closing_date_kubun = (int?)((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_own_company.closing_date_kubun;
                        // The kubun is read from LoginInfo on each iteration, as an int?, rather
                        // than from _closing_date_kubun.
                        this._summariesView[i].current_closing_date = CalcClosingDate(closing_date_kubun, dt);
                    }
                }
                RaisePropertyChanged("InputYM");
                // Assigning current_closing_date also fires the row listeners from
                // SetSummariesList, and this call refreshes the buttons once more after the loop.
                RaiseCanExecuteChanged();
            }
        }
    }
}
