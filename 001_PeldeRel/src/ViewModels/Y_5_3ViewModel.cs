/*
 * Backs a WPF screen where the user edits the rows of one category of system-related names at a
 * time in an Infragistics XamDataGrid. Five category commands and the initial load set _nameType
 * and the caption, then call SearchSystemNameList, which fetches rows on a background task and
 * fills System_names_List through SetSystemNamesList. Save, delete, insert, move, copy and paste
 * all work on the shared _systemnamesList, and the rows' IsChecked, IsChanged and IsError flags
 * drive command availability, confirmation prompts and validation. Background continuations show
 * dialogs through CurrentDispatcher. grdSystemName must be set by grd_Loaded before insert or move
 * runs, because both scroll the grid.
 */
using Infragistics.Windows.DataPresenter;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using PeldeRel.Views;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using ViewModelCommand = Livet.Commands.ViewModelCommand;

namespace PeldeRel.ViewModels
{
    public class Y_5_3ViewModel : ViewModelBase
    {
        /// <summary>
        /// Category currently shown. Its int value is sent to GetSystemNamesAllAsync, and its byte
        /// value is written into name_type of every row that AddRowBottom renumbers.
        /// </summary>
        private NameKbnEnum.SystemRelated _nameType;

        /// <summary>
        /// Captions for the five category buttons, filled in Initialize from enum values in the
        /// order 1, 3, 5, 2, 4. Caption numbers therefore do not follow enum order: LblNameType4
        /// comes from value 2.
        /// </summary>
        public string LblNameType1 { get; set; }

        public string LblNameType2 { get; set; }

        public string LblNameType3 { get; set; }

        public string LblNameType4 { get; set; }

        public string LblNameType5 { get; set; }

        private string _txtNameType;

        /// <summary>
        /// Caption of the category on screen. Reload treats a null backing field as nothing loaded
        /// yet.
        /// </summary>
        public string TxtNameType
        {
            get => _txtNameType;
            set
            {
                if (_txtNameType != value)
                {
                    _txtNameType = value;
                    RaisePropertyChanged();
                }
            }
        }

        private List<m_system_names> _systemnamesList = new List<m_system_names>();

        /// <summary>
        /// Grid source. The setter compares references, so changing rows inside the same list
        /// raises no notification. Insert, delete, move and load therefore assign a newly built
        /// list to refresh the grid.
        /// </summary>
        public List<m_system_names> System_names_List
        {
            get => _systemnamesList;
            set
            {
                if (_systemnamesList == value)
                    return;
                _systemnamesList = value;
                RaisePropertyChanged();
            }
        }
        
        /// <summary>
        /// Holds the row that RowCopy last took from the single checked row.
        /// </summary>
        private m_system_names _systemname = new m_system_names();

        public m_system_names System_name
        {
            get => _systemname;
            set
            {
                if (_systemname == value)
                    return;
                _systemname = value;
                RaisePropertyChanged();
            }
        }

        public Y_5_3ViewModel()
        {
            // Captured on the creating thread before Initialize starts the search, so background
            // continuations can marshal message boxes back to this dispatcher.
            CurrentDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void Initialize()
        {
            // Started on the thread pool and not awaited, so it runs alongside the rest of
            // initialization rather than before it.
            Task.Run(() => AfterOpenReadOnlyCheck("保存"));

            IsEnabled_AddNew =   ControlAuthority.IsNewDataMakeControl;
            IsBusy = true;

            // Enum.ToObject turns the raw number into the enum value whose display name becomes
            // the caption; a number with no matching member still converts.
            LblNameType1 = EnumDisplayName.GetName((NameKbnEnum.SystemRelated)Enum.ToObject(typeof(NameKbnEnum.SystemRelated), 1));
            LblNameType2 = EnumDisplayName.GetName((NameKbnEnum.SystemRelated)Enum.ToObject(typeof(NameKbnEnum.SystemRelated), 3));
            LblNameType3 = EnumDisplayName.GetName((NameKbnEnum.SystemRelated)Enum.ToObject(typeof(NameKbnEnum.SystemRelated), 5));
            LblNameType4 = EnumDisplayName.GetName((NameKbnEnum.SystemRelated)Enum.ToObject(typeof(NameKbnEnum.SystemRelated), 2));
            LblNameType5 = EnumDisplayName.GetName((NameKbnEnum.SystemRelated)Enum.ToObject(typeof(NameKbnEnum.SystemRelated), 4));

            // Must be set before SearchSystemNameList, which reads _nameType when it builds the
            // request.
            _nameType = NameKbnEnum.SystemRelated.Maker; 
            TxtNameType = LblNameType1;
            // Only starts the background fetch and returns, so the next line runs before any
            // response arrives. The search task sets IsBusy again, and its continuation clears it.
            SearchSystemNameList();
            IsBusy = false;
        }
        #region ICommandプロパティ

        /// <summary>
        /// Window name passed to CloseClick and used as the screen identifier in every operation
        /// log entry.
        /// </summary>
        private const string myWindowName = "Y_5_3";        // 自画面名
        private ViewModelCommand _closeCommand;

        public ViewModelCommand CloseCommand
        {
            get
            {
                // Created once and cached, so RaiseCanExecuteChanged calls made through the field
                // reach the instance the view is bound to.
                return _closeCommand ??
                       (_closeCommand = new ViewModelCommand(() => CloseClick(myWindowName)));
            }
        }
        private ViewModelCommand _deleteCommand;

        private ViewModelCommand _saveCommand;

        public ViewModelCommand SaveCommand
        {
            get
            {
                return _saveCommand ??
                       (_saveCommand = new ViewModelCommand(() =>
                           {
                               // The log entry is written before the busy check, so a click while
                               // busy is still logged even though nothing is saved.
                               AddOperationLog(myWindowName, "Save", FormTitle + "登録");
                               if (!IsBusy)
                               {
                                   SaveSystemNames();
                               }
                           },
                           () =>
                               IsCanControlCheck() &&
                               IsCanExecValidateCheck()));
            }
        }

        /// <summary>
        /// CanExecute needs at least one checked row plus the base control check. Because the Save
        /// command's CanExecute runs IsCanExecValidateCheck, each requery also refreshes the rows'
        /// error flags.
        /// </summary>
        public ViewModelCommand DeleteCommand
        {
            get
            {
                return _deleteCommand ??
                       (_deleteCommand = new ViewModelCommand(() =>
                           {
                               AddOperationLog(myWindowName, "Delete", FormTitle + "削除");
                               if (!IsBusy)
                               {
                                   // A confirmation is asked only when some row has IsChanged set;
                                   // declining leaves the list and the server untouched.
                                   if (IsEditing())
                                   {
                                       if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0028, "削除") == DialogResult.No)
                                           return;
                                   }
                                   DeleteSystemnamesList();
                               }
                           },
                           () =>
                               IsCanExecuteDeleteCheck() &&
                               IsCanControlCheck()));
            }
        }

        private ViewModelCommand _addRowBottomCommand;

        public ViewModelCommand AddRowBottomCommand
        {
            get
            {
                if (_addRowBottomCommand == null)
                {
                    // AddRowBottom, Reload, MoveUp, MoveDown, RowCopy and RowPaste commands are
                    // all created lazily and cached in the same way.
                    _addRowBottomCommand = new ViewModelCommand(AddRowBottom);
                }
                return _addRowBottomCommand;
            }
        }

        private ViewModelCommand _reloadCommand;

        public ViewModelCommand ReloadCommand
        {
            get
            {
                if (_reloadCommand == null)
                {
                    _reloadCommand = new ViewModelCommand(Reload);
                }
                return _reloadCommand;
            }
        }

        private ViewModelCommand _moveUpCommand;
        

        public ViewModelCommand MoveUpCommand
        {
            get
            {
                if (_moveUpCommand == null)
                {
                    _moveUpCommand = new ViewModelCommand(MoveUp);
                }
                return _moveUpCommand;
            }
        }

        private ViewModelCommand _moveDownCommand;

        public ViewModelCommand MoveDownCommand
        {
            get
            {
                if (_moveDownCommand == null)
                {
                    _moveDownCommand = new ViewModelCommand(MoveDown);
                }
                return _moveDownCommand;
            }
        }

        private ViewModelCommand _copyCommand;

        public ViewModelCommand CopyCommand
        {
            get
            {
                if (_copyCommand == null)
                {
                    _copyCommand = new ViewModelCommand(RowCopy);
                }
                return _copyCommand;
            }
        }

        private ViewModelCommand _pasteCommand;

        public ViewModelCommand PasteCommand
        {
            get
            {
                if (_pasteCommand == null)
                {
                    _pasteCommand = new ViewModelCommand(RowPaste);
                }
                return _pasteCommand;
            }
        }

        //名称系区分 「メーカー」
        private ViewModelCommand _button1Command;

        /// <summary>
        /// Each of the five category commands follows the same flow: confirm discarding edits,
        /// switch _nameType and the caption, then reload.
        /// </summary>
        public ViewModelCommand Button1Command
        {
            get
            {
                return _button1Command ??
                       (_button1Command = new ViewModelCommand(() =>
                       {
                           // If the user declines, the category, caption and rows stay as they
                           // were.
                           if (IsEditing())
                           {
                               if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0006) == DialogResult.No)
                                   return;
                           }
                           // Category and caption change before the reload starts, so the search
                           // requests the new category.
                           _nameType = NameKbnEnum.SystemRelated.Maker;
                           TxtNameType = LblNameType1;
                           SearchSystemNameList();

                       }));
            }
        }

        //名称系区分 「成約条件」
        private ViewModelCommand _button2Command;

        /// <summary>
        /// Same flow as Button1Command, for TradeCondition with the second caption.
        /// </summary>
        public ViewModelCommand Button2Command
        {
            get
            {
                return _button2Command ??
                       (_button2Command = new ViewModelCommand(() =>
                       {
                           if (IsEditing())
                           {
                               if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0006) == DialogResult.No)
                                   return;
                           }
                           _nameType = NameKbnEnum.SystemRelated.TradeCondition;
                           TxtNameType = LblNameType2;
                           SearchSystemNameList();

                       }));
            }
        }

        //名称系区分 「注残事由」
        private ViewModelCommand _button3Command;

        /// <summary>
        /// Same flow, for OrderCancel with the third caption.
        /// </summary>
        public ViewModelCommand Button3Command
        {
            get
            {
                return _button3Command ??
                       (_button3Command = new ViewModelCommand(() =>
                       {
                           if (IsEditing())
                           {
                               if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0006) == DialogResult.No)
                                   return;
                           }
                           _nameType = NameKbnEnum.SystemRelated.OrderCancel;
                           TxtNameType = LblNameType3;
                           SearchSystemNameList();

                       }));
            }
        }

        //名称系区分 「単位」
        private ViewModelCommand _button4Command;

        /// <summary>
        /// Same flow, for Unit with the fourth caption (enum value 2).
        /// </summary>
        public ViewModelCommand Button4Command
        {
            get
            {
                return _button4Command ??
                       (_button4Command = new ViewModelCommand(() =>
                       {
                           if (IsEditing())
                           {
                               if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0006) == DialogResult.No)
                                   return;
                           }
                           _nameType = NameKbnEnum.SystemRelated.Unit;
                           TxtNameType = LblNameType4;
                           SearchSystemNameList();

                       }));
            }
        }

        //名称系区分 「故障原因」
        private ViewModelCommand _button5Command;

        /// <summary>
        /// Same flow, for FailureCause with the fifth caption (enum value 4).
        /// </summary>
        public ViewModelCommand Button5Command
        {
            get
            {
                return _button5Command ??
                       (_button5Command = new ViewModelCommand(() =>
                       {
                           if (IsEditing())
                           {
                               if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0006) == DialogResult.No)
                                   return;
                           }
                           _nameType = NameKbnEnum.SystemRelated.FailureCause;
                           TxtNameType = LblNameType5;
                           SearchSystemNameList();

                       }));
            }
        }

        #endregion ICommandプロパティ

        #region 検索

        /// <summary>
        /// システム関連名称マスタを取得
        /// </summary>
        private void SearchSystemNameList()
        {
            // result and result2 are captured by the lambdas: the background task assigns them and
            // the continuation reads them once the task has finished.
            var services = new SystemNamesServices();
            ApiResultModel result = new ApiResultModel();
            ApiResultModel result2 = new ApiResultModel();

            // IsBusy is set inside the task, so it becomes true slightly after the caller
            // continues.
            Task task = Task.Run(async () =>
            {
                IsBusy = true;
                result = await services.GetSystemNamesAllAsync((int)_nameType);
            });

            // The continuation runs on a pool thread, which is why every dialog below goes through
            // CurrentDispatcher.Invoke. SetSystemNamesList is called directly from this thread.
            Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                // A ContinueWith continuation starts only after the task has finished, and
                // IsCompleted is true for faulted and cancelled tasks as well, so this branch
                // always runs.
                if (resultTask.IsCompleted)
                {
                    // On a faulted task, result is still the empty model created above, so only
                    // the generic E0070 message is shown and no rows are loaded.
                    if (resultTask.IsFaulted)
                    {
                        // 検索に失敗しました。
                        CurrentDispatcher.Invoke((() => ShowMessage.ShowErrorMessages(MessageError.E0070)));
                    }
                    else if (result.StatusCode >= 500)
                    {
                        // さらにエラーがある場合、そのメッセージもリストに追加します。
                        List<string> errMsgList = new List<string>();
                        // Status 500 and above: the E0033 text with "検索" is followed by the
                        // server's ErrorMessage, which is added even when it is empty.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                        errMsgList.Add(result.ErrorMessage);

                        // 500番台エラーの場合ダイアログを表示
                        CurrentDispatcher.Invoke((() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1)));
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // エラーがある場合、メッセージをリストに格納します。
                        List<string> errMsgList = new List<string>();
                        // Status 400 to 499, since 500 and above was caught first. The server
                        // message is used if present, otherwise E0070.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }

                        // 400番台エラーの場合ダイアログを表示
                        CurrentDispatcher.Invoke((() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1)));
                    }
                    else if (result.TotalCount > CommonUtility.GetSearchCountLimit())
                    {
                        // 取得件数が、パラメータで与えられた上限件数を超えているかどうか
                        DialogResult ret = DialogResult.None;
                        // Invoke runs synchronously, so ret holds the user's answer when the next
                        // line reads it.
                        CurrentDispatcher.Invoke((() => ret = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0018, CommonUtility.GetSearchCountLimit().ToString())));
                        // With limit 1000 and TotalCount 1500, answering No keeps the rows from
                        // the first response. Total is then overwritten from 1500 to "1000",
                        // because SetSystemNamesList sets TotalCount first.
                        if (ret == DialogResult.No)
                        {
                            IsBusy = false;
                            SetSystemNamesList(result);
                            Total = CommonUtility.GetSearchCountLimit().ToString();
                            return;
                        }

                        // Answering Yes sends a second request that differs only by the extra
                        // argument 0.
                        Task task2 = Task.Run(async () =>
                        {
                            IsBusy = true;
                            result2 = await services.GetSystemNamesAllAsync((int)_nameType, 0);
                        });

                        // Result handling for the second request, checked in the same order as for
                        // the first.
                        Task.WhenAll(task2).ContinueWith((resultTask2) =>
                        {
                            if (resultTask2.IsCompleted)
                            {
                                if (resultTask2.IsFaulted)
                                {
                                    // 検索に失敗しました。
                                    CurrentDispatcher.Invoke((() => ShowMessage.ShowErrorMessages(MessageError.E0070)));
                                }
                                else if (result2.StatusCode >= 500)
                                {
                                    List<string> errMsgList = new List<string>();
                                    // Unlike the first request's 500 branch, only the E0033 text
                                    // is shown here, without the server's ErrorMessage.
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));

                                    // 500番台エラーの場合ダイアログを表示
                                    CurrentDispatcher.Invoke((() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1)));
                                }
                                else if (result2.StatusCode >= 400)
                                {
                                    // エラーがある場合、メッセージをリストに格納します。
                                    List<string> errMsgList = new List<string>();
                                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "検索"));
                                    if (!string.IsNullOrEmpty(result2.ErrorMessage))
                                    {
                                        errMsgList.Add(result2.ErrorMessage);
                                    }
                                    else
                                    {
                                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                                    }

                                    // 400番台エラーの場合ダイアログを表示
                                    CurrentDispatcher.Invoke((() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1)));
                                }
                                else
                                {
                                    // Only a status below 400 replaces the list. On any error the
                                    // rows from before the search stay on screen.
                                    SetSystemNamesList(result2);
                                }
                                // Cleared after every outcome of the second request, because the
                                // outer path returns without clearing it.
                                IsBusy = false;
                            }
                        });
                        return;
                    }
                    else
                    {
                        // Status below 400 and TotalCount within the limit.
                        SetSystemNamesList(result);
                    }

                    // Skipped once the second request has been started; the inner continuation
                    // clears IsBusy when the second response arrives.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// システム関連名称リストをセットする
        /// </summary>
        /// <param name="param"></param>
        private void SetSystemNamesList(ApiResultModel param)
        {
            // 取得成功
            List<m_system_names> retList = JsonConvert.DeserializeObject<List<m_system_names>>(param.ResponseBody);
            // order順にする
            System_names_List = retList.OrderBy(x => x.order).ToList();
            // The response body has just been deserialized as a JSON array of rows, sorted by
            // order and assigned as a new list. ?. is used because the command fields stay null
            // until the view first reads the command properties.
            _deleteCommand?.RaiseCanExecuteChanged();
            // Attaches row handlers and resets every row's IsChanged, so freshly loaded rows do
            // not count as edits for IsEditing.
            setListener();
            // Sets the rows' error flags and tooltips before the save command re-evaluates.
            IsCanExecValidateCheck();
            _saveCommand?.RaiseCanExecuteChanged();
            // Shows the server's TotalCount, which can differ from the number of rows received.
            Total = param.TotalCount.ToString();
        }

        /// <summary>
        /// スクロールで取得した要素にプロパティ変更イベントをセットする
        /// </summary>
        private void setListener()
        {
            // Each row gets two handlers: a change of IsChecked requeries Delete, and a change of
            // name_value requeries Save.
            if (System_names_List != null)
            {
                if (System_names_List.Count() > 0)
                {
                    foreach (m_system_names model in System_names_List)
                    {
                        PropertyChangedEventListener pcel = new PropertyChangedEventListener(model);
                        pcel.RegisterHandler(() => model.IsChecked, (s, e) =>
                        {
                            _deleteCommand.RaiseCanExecuteChanged();
                        }
                        );
                        pcel.RegisterHandler(() => model.name_value, (s, e) =>
                        {
                            _saveCommand.RaiseCanExecuteChanged();
                        }
                        );
                        // Runs for every row handled here, which is why AddRowBottom saves and
                        // restores the flag around its call.
                        model.IsChanged = false;
                    }
                }
            }
        }

        /// <summary>
        /// 名称入力チェック
        /// </summary>
        /// <returns></returns>
        private bool IsCanExecValidateCheck()
        {
            // An empty or null list returns false, so Save stays disabled when there are no rows.
            bool ret = false;

            if (_systemnamesList == null || _systemnamesList.Count == 0)
            {
                return ret;
            }


            //-----------------------------------
            // 入力チェック
            //-----------------------------------
            string itemName = "名称";
            int count = 0;
            bool checkRet = true;
            // All marks are cleared first, so after this pass only duplicates present now are
            // flagged.
            foreach(var item in _systemnamesList)
            {
                item.IsError = false;
                item.ToolTipString = "";
            }

            // count tracks the outer row's position, since it is incremented in both branches, and
            // is compared with index to skip a row matching itself.
            foreach (m_system_names item in _systemnamesList)
            {
                // Rows with null, empty or whitespace-only names are never the outer row. Names
                // are compared exactly, so "A" and "A " are not duplicates.
                if (!String.IsNullOrWhiteSpace(item.name_value))
                {
                    // The inner loop stops one row short of the end, but every pair i<j is still
                    // found when j is the outer row, because i is at most Count-2. For rows A,B,A
                    // the pair is found with the outer row at 2 and the inner index at 0.
                    for (int index = 0; index < _systemnamesList.Count - 1;index++)
                    {
                        if (_systemnamesList[index].name_value == item.name_value && count != index)
                        {
                            //重複する入力内容エラーメッセージ格納
                            String Alert = ShowMessage.GetErrorMessage(MessageError.E0077, itemName);
                            
                            //既に入力されていたものへの通知
                            _systemnamesList[index].IsError = true;
                            // Both rows of a duplicate pair receive the same E0077 tooltip.
                            _systemnamesList[index].ToolTipString = Alert;

                            //現在入力を反映しようとしているものへの通知
                            item.IsError = true;
                            item.ToolTipString = Alert;

                            // Scanning continues after the first duplicate so every duplicated row
                            // is marked.
                            checkRet = false;

                        }
                    }
                    count++;
                }
                else
                {
                    count++;
                }
            }

            // 重複した場合は、これよりも下は表示しない

            if (!checkRet)
            {
                // With duplicates present the per-row checks below are skipped and the duplicate
                // marks stay visible.
                return checkRet;
            }

            // Only rows with IsChanged are checked by their own IsRegistValid, and the first
            // failure returns false. Unchanged loaded rows are not rechecked.
            foreach (m_system_names alert in _systemnamesList.Where(x => x.IsChanged))
            {
                if (!alert.IsRegistValid())
                {
                    return false;
                }
            }

            return true;
        }

        #endregion 検索

        #region 登録

        /// <summary>
        /// 登録処理
        /// </summary>
        private void SaveSystemNames()
        {
            // Keeps rows that already have a server id or have any non-null name, including an
            // empty string. A new row with no id (a null id compares false) and a null name is
            // left out.
            List<m_system_names> targetList = _systemnamesList.Where(x => x.id > 0 || x.name_value != null).ToList();
            // E0008 when nothing qualifies, for example when the only rows are new blank ones.
            if (targetList.Count < 1)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }

            // Asked on the calling thread before any request; No ends the save with no change.
            DialogResult dialogResult = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, "表示されている名称", "登録");

            if (dialogResult == DialogResult.No)
            {
                //「いいえ」を押下した場合
                return;
            }

            var services = new SystemNamesServices();
            ApiResultModel result = new ApiResultModel();
            IsBusy = true;

            Task task = Task.Run(async () =>
            {
                // The filtered rows are posted in their current list order with their current
                // order values.
                result = await services.PostSystemNames(targetList);
            });

            Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    // The faulted branch clears IsBusy itself, and the line after the branches
                    // clears it again.
                    if (resultTask.IsFaulted)
                    {
                        // 登録に失敗しました。
                        CurrentDispatcher.Invoke((() => ShowMessage.ShowErrorMessages(MessageError.E0070)));
                        IsBusy = false;
                    }
                    else if (result.StatusCode >= 500)
                    {
                        // さらにエラーがある場合、そのメッセージもリストに追加します。
                        List<string> errMsgList = new List<string>();
                        // 500 and above adds the server's ErrorMessage even when it is empty; 400
                        // to 499 falls back to E0070.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "登録"));
                        errMsgList.Add(result.ErrorMessage);

                        // 500番台エラーの場合ダイアログを表示
                        CurrentDispatcher.Invoke((() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1)));
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // エラーがある場合、メッセージをリストに格納します。
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "登録"));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }

                        // 400番台エラーの場合ダイアログを表示
                        CurrentDispatcher.Invoke((() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1)));
                    }
                    else
                    {
                        // On success the info message is shown first, then the list is reloaded,
                        // which resets every row's IsChanged through setListener.
                        CurrentDispatcher.Invoke(() => ShowMessage.ShowInfoMessages(MessageInformation.I0001));
                        SearchSystemNameList();
                    }
                    // Runs right after the reload has been started, not after it ends; the search
                    // task sets IsBusy again itself.
                    IsBusy = false;
                }
            });
        }

        #endregion

        #region 削除

        /// <summary>
        /// 削除ボタンクリック可能チェック処理
        /// </summary>
        private bool IsCanExecuteDeleteCheck()
        {
            // True only when at least one row is checked, through IsSearchCheck with procFlag 1.
            return IsSearchCheck(1);
        }

        /// <summary>
        /// 削除行を一覧の表示から消し、登録確認ボタンを活性する
        /// </summary>
        private void DeleteListItems()
        {
            //削除対象以外を抽出する
            List<m_system_names> updateList = _systemnamesList.Where(w => !w.IsChecked).ToList();
            // Unchecked rows are kept in their current order, and order values are not renumbered.
            // A new list instance is assigned so the grid refreshes.
            System_names_List = updateList;

            // Counts the rows left locally rather than a server total.
            Total = System_names_List.Count().ToString(); //総件数
            _deleteCommand.RaiseCanExecuteChanged();//削除ボタンを活性非活性化する
            _saveCommand.RaiseCanExecuteChanged();//登録ボタンを活性非活性化する
        }

        /// <summary>
        /// 削除ボタン押下
        /// </summary>
        private void DeleteSystemnamesList()
        {            
            // E0008 when the list is empty, before any confirmation.
            if (_systemnamesList.Count < 1)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0008);
                return;
            }

            // Declining leaves both the list and the server untouched.
            DialogResult dialogResult = ShowMessage.OpenDeleteConfirmDialg("名称", true);

            if (dialogResult == DialogResult.No)
            {
                //「いいえ」を押下した場合
                return;
            }

            // The service is created, but it is called only when some checked row has a positive
            // id.
            var services = new SystemNamesServices();
            ApiResultModel result = new ApiResultModel();            

            //削除行のチェックされたものの「id」を抽出
            List<int> delItems = _systemnamesList
                .Where(x => x.IsChecked && x.id > 0)
                .Select(x => x.id ?? 0).ToList();

            //「id」が抽出できない場合（削除対象がない場合）
            if (!delItems.Any())
            {                   
                // Reached when no checked row has a positive id, for example rows added but never
                // saved. They are removed locally with no server call.
                ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                DeleteListItems();
                return;
            }

            // delItems holds the ids of checked rows with an id above 0. With checked rows whose
            // ids are 5 and null, only 5 is sent, yet both rows disappear after success.
            IsBusy = true;

            Task task = Task.Run(async () =>
            {
                // Sends only the collected ids; the server is not told about unsaved checked rows.
                result = await services.DeleteSystemNames(delItems);
            });

            Task.WhenAll(task).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke((() => ShowMessage.ShowErrorMessages(MessageError.E0070)));
                    }
                    else if (result.StatusCode >= 500)
                    {
                        List<string> errMsgList = new List<string>();
                        // 500 and above shows only the E0033 text with "削除", without the server
                        // message.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "削除"));

                        // 500番台エラーの場合ダイアログを表示
                        CurrentDispatcher.Invoke((() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1)));
                    }
                    else if (result.StatusCode == 404)
                    {
                        // 削除対象のデータが見つからない場合
                        CurrentDispatcher.Invoke((() => ShowMessage.ShowErrorMessages(MessageError.E0067)));
                    }
                    else if (result.StatusCode >= 400)
                    {
                        // エラーがある場合、メッセージをリストに格納します。
                        List<string> errMsgList = new List<string>();
                        // Covers 400 to 499 except 404, which gets its own E0067 message in the
                        // branch above.
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, "削除"));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070));
                        }

                        // 400番台エラーの場合ダイアログを表示
                        CurrentDispatcher.Invoke((() => ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1)));
                    }
                    else
                    {
                        ShowMessage.ShowInfoMessages(MessageInformation.I0001);
                        // On success the checked rows are removed locally and the list is not
                        // reloaded, so other unsaved edits stay on screen.
                        DeleteListItems();
                    }
                    // Cleared after every outcome of the delete request.
                    IsBusy = false;
                }
            });
        }
            
        #endregion 削除

        #region 行挿入

        /// <summary>
        /// Inserts one blank row after the single checked row, or after the last row when none is
        /// checked, then renumbers order by position.
        /// </summary>
        public void AddRowBottom()
        {
            // Nothing happens when the list is null.
            if (System_names_List != null)
            {
                // More than one checked row is rejected with E0014 before the list is touched.
                if (System_names_List.Where(x => x.IsChecked).Count() > 1)
                {
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0014));
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }

                List<m_system_names> newList = new List<m_system_names>();
                int addposition = 0;

                //リストに表示する要素が存在する場合
                if (System_names_List.Count() > 0)
                {
                    // Position of the row after which the new row is inserted.
                    int selectCount = 0;

                    // スクロールの都合により一度保持データを取得して処理する必要がある為 _systemnamesListとする(System_names_List=>_systemnamesList)
                    if (_systemnamesList.Where(x => x.IsChecked).Count() == 1)
                    {
                        // With exactly one checked row, the loop leaves selectCount at that row's
                        // index.
                        for (int index = 0; index < _systemnamesList.Count(); index++)
                        {
                            if (_systemnamesList[index].IsChecked)
                            {
                                selectCount = index;
                            }
                        }
                    }
                    else
                    {
                        // With no checked row, the new row goes after the last row.
                        selectCount = _systemnamesList.Count() - 1;
                    }

                    // Becomes 1 once the new row is added, shifting the indexes and order values
                    // of all later rows by one.
                    int tmp = 0;

                    // Example with 3 rows and row 1 checked: rows 0 and 1 get order 0 and 1, the
                    // new row is added with order 2, and the last row becomes newList[3] with
                    // order 3. addposition is 2.
                    for (int index = 0; index < System_names_List.Count(); index++)
                    {
                        newList.Add(System_names_List[index]);
                        // Every existing row gets the current category's name_type and an order
                        // equal to its new position.
                        newList[index + tmp].name_type = (byte)_nameType;
                        newList[index + tmp].order = index + tmp;
                        if (selectCount == index)
                        {
                            // The code then reads newList[index + 1] as the added row, which is
                            // the end of newList at this moment.
                            newList = ToolBarHelper.AddLine(newList, false, true);
                            newList[index + 1].name_type = (byte)_nameType;
                            newList[index + 1].order = index + 1;
                            tmp = 1;
                        }
                    }
                    // Index of the new row, used below to scroll it into view.
                    addposition = selectCount + 1;
                }
                else
                {
                    //リストに表示する要素が０件の場合
                    newList = ToolBarHelper.AddLine(newList, false, true);
                    // An empty list gets a single row with order 0 at position 0.
                    newList[0].name_type = (byte)_nameType;
                    newList[0].order = 0;
                    addposition = 0;
                }

                // Sorted by the renumbered order and assigned as a new list so the grid refreshes.
                System_names_List = newList.OrderBy(x => x.order).ToList();

                // Adds handlers for the new row and clears IsChanged on all rows. Rows that were
                // already edited get their edited flag back afterwards.
                List<m_system_names> changedRows = System_names_List.Where(x => x.IsChanged).ToList();
                setListener();
                changedRows.ForEach(x => x.IsChanged = true);

                // Total becomes the local row count, including the unsaved new row.
                Total = System_names_List.Count().ToString(); //総件数
                // Requires grdSystemName to have been set by grd_Loaded.
                grdSystemName.BringRecordIntoView(grdSystemName.Records[addposition]);

                // Revalidates so that a new row can show duplicate marks before Save is requeried.
                IsCanExecValidateCheck();
                _saveCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        /// <summary>
        /// Reloads the current category after an optional confirmation when there are unsaved
        /// edits.
        /// </summary>
        public void Reload()
        {
            // No category caption yet means there is nothing to reload.
            if (_txtNameType == null) return;
            // The confirmation and the search start on a pool thread, so Reload returns before
            // either finishes.
            Task.Run(() =>
            {
                if (IsEditing())
                {
                    if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0028, "更新") == DialogResult.No)
                        return;
                }
                SearchSystemNameList();
            });
        }

        #region 移動

        //上に移動
        public void MoveUp()
        {
            // Swaps the single checked row with the row above it by exchanging their order values.
            if (System_names_List != null)
            {
                // Only exactly one checked row proceeds; more than one gives E0014 and none gives
                // E0013.
                if (System_names_List.Where(x => x.IsChecked).Count() == 1)
                {
                    int selectCount = 0;

                    // Finds the checked row and first renumbers every row's order to its current
                    // index.
                    for (int index = 0; index < System_names_List.Count(); index++)
                    {
                        if (System_names_List[index].IsChecked)
                        {
                            selectCount = index;
                        }
                        System_names_List[index].order = index;
                    }

                    // Index 0 is already at the top, so no reorder, scroll or flag change happens.
                    if (selectCount > 0)
                    {
                        List<m_system_names> tmp = new List<m_system_names>();
                        for (int index = 0; index < System_names_List.Count(); index++)
                        {
                            if (index == selectCount - 1)
                            {
                                // With 4 rows and row 2 checked, row 1 gets order 2 and row 2 gets
                                // order 1, so sorting puts the checked row at index 1. Both rows
                                // are marked IsChanged so IsEditing sees the change.
                                System_names_List[index].order = index + 1;
                                System_names_List[index].IsChanged = true;
                            }
                            else if (index == selectCount)
                            {
                                System_names_List[index].order = index - 1;
                                System_names_List[index].IsChanged = true;
                            }
                            else
                            {
                                System_names_List[index].order = index;
                            }
                            tmp.Add(System_names_List[index]);
                        }
                        // A new sorted list is assigned so the grid shows the swap.
                        System_names_List = tmp.OrderBy(x => x.order).ToList();
                        // Scrolls to the record at the checked row's former index, which is next
                        // to where it now sits.
                        grdSystemName.BringRecordIntoView(grdSystemName.Records[selectCount]);
                        _systemname.IsChanged = true;
                    }
                }
                else if (_systemnamesList.Where(x => x.IsChecked).Count() > 1)
                {
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0014));
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else if (_systemnamesList.Where(x => x.IsChecked).Count() == 0)
                {
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0013));
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
            // Save is requeried after every outcome, including the error paths.
            _saveCommand.RaiseCanExecuteChanged();
        }

        //下に移動
        public void MoveDown()
        {
            // Mirror of MoveUp: swaps the single checked row with the row below it.
            if (System_names_List != null)
            {
                if (System_names_List.Where(x => x.IsChecked).Count() == 1)
                {
                    int selectCount = 0;

                    for (int index = 0; index < System_names_List.Count(); index++)
                    {
                        if (System_names_List[index].IsChecked)
                        {
                            selectCount = index;
                        }
                        System_names_List[index].order = index;
                    }

                    // The last row cannot move down, so nothing changes for it.
                    if (selectCount < System_names_List.Count() - 1)
                    {
                        List<m_system_names> tmp = new List<m_system_names>();
                        for (int index = 0; index < System_names_List.Count(); index++)
                        {
                            if (index == selectCount)
                            {
                                // With 4 rows and row 1 checked, row 1 gets order 2 and row 2 gets
                                // order 1; both rows are marked IsChanged.
                                System_names_List[index].order = index + 1;
                                System_names_List[index].IsChanged = true;
                            }
                            else if (index == selectCount + 1)
                            {
                                System_names_List[index].order = index - 1;
                                System_names_List[index].IsChanged = true;
                            }
                            else
                            {
                                System_names_List[index].order = index;
                            }
                            tmp.Add(System_names_List[index]);
                        }
                        System_names_List = tmp.OrderBy(x => x.order).ToList();
                        grdSystemName.BringRecordIntoView(grdSystemName.Records[selectCount]);
                        _systemname.IsChanged = true;
                    }
                }
                else if (_systemnamesList.Where(x => x.IsChecked).Count() > 1)
                {
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0014));
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else if (_systemnamesList.Where(x => x.IsChecked).Count() == 0)
                {
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0013));
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
            _saveCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region コピー

        //コピー
        public void RowCopy()
        {
            if (System_names_List != null)
            {
                // Only exactly one checked row proceeds; more than one gives E0014 and none gives
                // E0013.
                if (System_names_List.Where(x => x.IsChecked).Count() == 1)
                {
                    // The checked row is kept in System_name, even when its name turns out to be
                    // blank.
                    System_name = System_names_List.Where(x => x.IsChecked).First();
                    // A blank name copies nothing and shows no message.
                    if (!string.IsNullOrWhiteSpace(System_name.name_value))
                    {
                        // Puts only the name text on the Windows Forms clipboard.
                        Clipboard.SetText(System_name.name_value);
                        ShowMessage.ShowInfoMessages(MessageInformation.I0008, "コピー");
                    }
                }
                else if (System_names_List.Where(x => x.IsChecked).Count() > 1)
                {
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0014));
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else if (System_names_List.Where(x => x.IsChecked).Count() == 0)
                {
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0013));
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
            _saveCommand.RaiseCanExecuteChanged();
        }

        //貼り付け
        public void RowPaste()
        {
            if (System_names_List != null)
            {
                if (System_names_List.Where(x => x.IsChecked).Count() == 1)
                {
                    // Non-text clipboard content gives E0055; otherwise the text is split on tabs.
                    if (Clipboard.ContainsText())
                    {
                        string[] retSt;
                        // Only tabs split the text, so "a\tb" gives two parts and is rejected with
                        // E0108. Text with line breaks but no tab is pasted whole into one name.
                        retSt = Clipboard.GetText().Split('\t');

                        //一行だけ入力する為、
                        if (retSt.Count() != 1)
                        {
                            var errMsgList = new List<string>();
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0108, "コピーしたデータ", "システム関連名称"));
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            return;
                        }

                        // Exactly one row is checked at this point, so only that row's name is
                        // replaced.
                        for (int index = 0; index <= System_names_List.Count() - 1; index++)
                        {
                            if (System_names_List[index].IsChecked)
                            {
                                System_names_List[index].name_value = retSt[0];
                                // Marking the row edited makes it part of IsEditing and of the
                                // per-row IsRegistValid check.
                                System_names_List[index].IsChanged = true;
                            }
                        }
                    }
                    else
                    {
                        // No text on the clipboard gives E0055 and leaves the row unchanged.
                        var errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0055,
                                 "クリップボードに文字列が存在していないため貼り付けが", ""));
                        ShowMessage.ShowMessages(errMsgList,
                                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                }
                else if (System_names_List.Where(x => x.IsChecked).Count() > 1)
                {
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0014));
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else if (System_names_List.Where(x => x.IsChecked).Count() == 0)
                {
                    List<string> errMsgList = new List<string>();
                    errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0013));
                    ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
            _saveCommand.RaiseCanExecuteChanged();
        }

        #endregion

        /// <summary>
        /// [全選択ボタン]の押下時処理
        /// </summary>
        public override void CheckOn()
        {
            if(_systemnamesList != null && _systemnamesList.Count > 0)
            {
                // Select assigns IsChecked inside the projection, and ToList forces that
                // projection to run over every row.
                _systemnamesList.Select(x => x.IsChecked = true).ToList();
                System_names_List = _systemnamesList;
            }
        }

        /// <summary> 
        /// [全解除ボタン]の押下時処理
        /// </summary>
        public override void CheckOff()
        {
            if (_systemnamesList != null && _systemnamesList.Count > 0)
            {
                // Same forced projection, clearing every row's IsChecked; the list itself is not
                // reassigned.
                _systemnamesList.Select(x => x.IsChecked = false).ToList();
            }
        }

        /// <summary>
        /// 検索ボタンの表示制御
        /// </summary>
        /// <param name="procFlag">0:登録 1:削除</param>
        /// <returns></returns>
        private bool IsSearchCheck(int procFlag = 0)
        {
            // A null or empty list returns false.
            bool ret = false;

            if (System_names_List == null || System_names_List.Count == 0)
            {
                return ret;
            }

            // Number of rows currently checked.
            int checkCount = System_names_List.Where(x => x.IsChecked).Count();
            // Only procFlag 1 with at least one checked row returns true; any other procFlag
            // always returns false.
            if (procFlag == 1 && checkCount > 0)
            {
                ret = true;
            }
            return ret;
        }

        #region 未着手・要ヒアリング

        /// <summary>
        /// 『新規作成』ボタン 活性／非活性
        /// </summary>
        private bool _isEnabled_AddNew = true;

        /// <summary>
        /// Set from ControlAuthority in Initialize; raises a change only when the value differs.
        /// </summary>
        public bool IsEnabled_AddNew
        {
            get => _isEnabled_AddNew;
            set
            {
                if (_isEnabled_AddNew == value)
                    return;
                _isEnabled_AddNew = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region グリッドの操作
        private ICommand _grd_Loaded;

        public ICommand grd_Loaded
        {
            get
            {
                if (_grd_Loaded == null)
                {
                    // Bound to the grid's Loaded event, with the grid passed as the command
                    // parameter.
                    _grd_Loaded = new RelayCommand<object>(GrdLoaded);
                }

                return _grd_Loaded;
            }
        }

        /// <summary>
        /// Stored only through GrdLoaded; AddRowBottom, MoveUp and MoveDown use it to scroll
        /// records into view.
        /// </summary>
        public XamDataGrid grdSystemName;
        private void GrdLoaded(object obj)
        {
            // The parameter is cast directly to XamDataGrid, so any other argument throws.
            grdSystemName = (XamDataGrid)obj;
        }

        private ICommand _grdSystemName_cell_activating;

        public ICommand grdSystemName_cell_activating
        {
            get
            {
                if (_grdSystemName_cell_activating == null)
                {
                    _grdSystemName_cell_activating = new RelayCommand<object>(CellActivating);
                }

                return _grdSystemName_cell_activating;
            }
        }

        /// <summary>
        /// Adds grdSystemName_CellUpdated to the CellUpdated event of the grid passed in. A handler
        /// added twice runs twice, and grdSystemName_CellDeactivating removes one subscription per
        /// call.
        /// </summary>
        private void CellActivating(object obj)
        {
            ((XamDataGrid)obj).CellUpdated +=
                new EventHandler<Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs>(grdSystemName_CellUpdated);
        }
        /// <summary>
        /// グリッドのセル内容が確定した時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdSystemName_CellUpdated(object sender,
            Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs e)
        {
            //セルの活性非活性化に更新があった場合とおく
            IsCanExecValidateCheck();

            //入力チェック後:登録ボタンを有効化させる
            _saveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// セルが非アクティブになったら、イベントハンドラを削除する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdSystemName_CellDeactivating(object sender,
            Infragistics.Windows.DataPresenter.Events.CellDeactivatingEventArgs e)
        {
            // The sender is cast directly to XamDataGrid, and both handlers are removed from that
            // grid.
            XamDataGrid grid = (XamDataGrid)sender;
            grid.CellUpdated -= grdSystemName_CellUpdated;
            grid.CellDeactivating -= grdSystemName_CellDeactivating;
        }

        /// <summary>
        /// 独自で定義した編集を判定する処理。定義すると表示時に*と実線が表示されます
        /// </summary>
        /// <returns></returns>
        public override bool IsEditing()
        {
            if (_systemnamesList != null)
            {
                // True when any row has IsChanged set. Category switching, delete and reload use
                // this to decide whether to ask before discarding edits.
                return _systemnamesList.Where(x => x.IsChanged).Count() > 0;
            }
            return false;
        }

        #endregion
    }
}
