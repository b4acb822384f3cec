/*
 * Holds the bindable screen properties of this view model and its two slip save paths. Most
 * setters store and notify only when the value changes. Three properties are backed by static
 * fields, so every instance shares them, and two write straight through to SettingManager.
 * RegistSaveData and AutoRegistSaveData run the same gates in order: tab flags, credit limit,
 * initial balance, control limit and the over-order check. Each then posts the slip on a worker
 * task and routes UI work through CurrentDispatcher. OpenNewParamTab auto-saves first when
 * editing, and TabClose clears change flags after a successful close.
 */
using PeldeRel.Models;
using PeldeRel.Helpers;
using PeldeRel.Enums;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using PeldeRel.Tools;
using Infragistics.Windows.Controls;
using Livet.Messaging;
using Livet.Messaging.IO;
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using NLog;
using GrapeCity.Windows.SpreadGrid;
using GrapeCity.ActiveReports.Document.Section;
using Livet.Commands;
using PeldeRel.Infrastructures;
using Livet;
using Newtonsoft.Json.Linq;
using System.Windows;

namespace PeldeRel.ViewModels
{
    public partial class F_2ViewModel : ViewModelDetail
    {
        // 名前を付けた一時保存
        public string NameOfSelf
        {
            get
            {
                return _nameOfSelf;
            }
            set
            {
                // Strings compare by content here, so assigning the same text again raises no
                // NameOfSelf notification.
                if (_nameOfSelf != value)
                {
                    _nameOfSelf = value;
                    base.RaisePropertyChanged("NameOfSelf");
                }
            }
        }
        public string NameOfPrintMenuI1
        {
            get
            {
                // Computed on every read from the display name of the I_1 report type; there is no
                // backing field or setter, so no change notification is ever raised for it.
                return EnumDisplayName.GetName(ReportTypes.I_1PurchaseOrderReport);
            }
        }
        public string NameOfPrintMenuI2
        {
            get
            {
                // Same pattern as NameOfPrintMenuI1, for the I_2 report type.
                return EnumDisplayName.GetName(ReportTypes.I_2WorkingDirectionsReport);
            }
        }
        // 名前を付けて一時保存
        public string NameOfSaveToSelf
        {
            get
            {
                return _nameOfSaveToSelf;
            }
            set
            {
                if (_nameOfSaveToSelf != value)
                {
                    _nameOfSaveToSelf = value;
                    base.RaisePropertyChanged("NameOfSaveToSelf");
                }
            }
        }

        public string NameOfSaveToPurchase
        {
            get
            {
                return _NameOfSaveToPurchase;
            }
            set
            {
                if (_NameOfSaveToPurchase != value)
                {
                    _NameOfSaveToPurchase = value;
                    base.RaisePropertyChanged("NameOfSaveToPurchase");
                }
            }
        }

        public ViewModelCommand CloseCommand
        {
            get
            {
                // Created on first read and cached in _closeCommand, so repeated reads share one
                // command; the lambda reads MyWindowName when the command executes, not when it is
                // built.
                return this._closeCommand ??
                    (this._closeCommand = new ViewModelCommand((() => this.CloseClick(MyWindowName))));
            }
        }

        /// <summary>
        /// 入力中判定
        /// </summary>
        /// <returns></returns>
        public override bool IsEditing()
        {
            // Editing state comes entirely from IsChanged; OpenNewParamTab uses this result to
            // decide whether to auto-save before navigating.
            return this.IsChanged();
        }

        /// <summary>
        /// タブ閉じるメソッド（独自処理）
        /// </summary>
        public override bool TabClose(TabItemEx tab)
        {
            // The base close decides whether the tab really closes; flags are reset only on true,
            // so a cancelled close keeps the pending-change state for the next IsEditing check.
            bool retBool = base.TabClose(tab);

            // 入力内容をクリア
            if (retBool)
            {
                // 変更フラグ:OFF
                SetIsChanged(Header, false);
                // 伝票・仕入書念のため
                SetIsChangedInitialize(PurchaseDetail);
            }

            return retBool;
        }
        // 伝票・仕入書初期化
        private void SetIsChangedInitialize(PeldeRel.Models.PurchaseDetails purchaseDetail)
        {
            // 発注残の変更フラグ
            base.SetIsChanged(purchaseDetail.t_purchase_slip_order_header, false);
            // 仕入計上の変更フラグ
            base.SetIsChanged(purchaseDetail.t_purchase_slip_purchase_header, false);
            // letterの変更フラグ
            base.SetIsChanged(purchaseDetail.t_purchase_slip_letter, false);
        }

        /// <summary>
        /// 戻り値を設定
        /// </summary>
        /// <param name="returnCode"></param>
        /// <param name="processFlag"></param>
        /// <param name="model"></param>
        private void SetReturnProperty(int returnCode, int? processFlag, object model = null)
        {
            var retObj = new CommonPageDataCollection()
            {
                ReturnCode = returnCode,
                ProcessingFlag = processFlag,
                DataClass = model
            };
            // The key joins the parent and own window names with '|', e.g. parent "A" and own "B"
            // give "A|B"; a later call for the same pair overwrites the earlier entry.
            PeldeRelWindow.CurrentProperties[parentWindowName + "|" + MyWindowName] = retObj;
        }

        /// <summary>
        /// F_1 の参照タブを開く
        /// </summary>
        /// <param name="returnType"></param>
        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            // A fresh parameter object replaces any earlier openParam on each call; windowName is
            // the only field set here.
            this.openParam = new OpenWindowParameter();
            this.openParam.windowName = BasicWindowName;
            // A null or empty name could not be resolved to types below, so the method throws
            // before any auto-save or tab change happens.
            if (string.IsNullOrEmpty(this.openParam.windowName))
            {
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }

            #region Auto save and show message
            // Pending edits are posted before navigation; AutoRegistSaveData returning early on a
            // failed check does not stop the tab from opening.
            if (this.IsEditing())
            {
                // オートセーブ処理
                this.AutoRegistSaveData();
            }
            #endregion

            List<TabItemEx> searchList = null;

            // Snapshot taken before a new tab opens, so the tab removed at the end is the one
            // selected on entry.
            searchList = Tabs.Where(w => w.IsSelected == true).ToList();

            // 指定した画面ですでに開いていた場合は、元の画面に戻ります
            if (!checkSameTabExist(BasicWindowName, ProjectBaseId))
            {
                // ウィンドウ画面
                Type modelType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");

                // Types are found by naming convention: a window name N resolves to
                // PeldeRel.ViewModels.NViewModel and PeldeRel.Views.NWindow. Type.GetType returns
                // null when no such type exists, and the CreateInstance calls below then throw.
                Type winType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");
                // 遷移元と遷移先の区別
                object[] param = { returnType == SystemSettingEnum.ReturnType.AddNew ? 0 : 1, returnType != SystemSettingEnum.ReturnType.AddNew ? ProjectBaseId : (int?)null, MyWindowName, null };

                // Constructor arguments are positional: 0 and a null id for AddNew, otherwise 1
                // and ProjectBaseId, then this window's name and a trailing null. The window is
                // cast to F_1Window, so a name that resolves to another view type throws
                // InvalidCastException.
                var win = (Views.F_1Window)Activator.CreateInstance(winType);
                // Needs a view model constructor that matches the four-element param array;
                // otherwise CreateInstance throws MissingMethodException.
                var model = Activator.CreateInstance(modelType, System.Reflection.BindingFlags.CreateInstance, null, param, null);
                // The view model is attached before OpenTabWithParam runs, and that call reads
                // _purchaseDetail.purchase_name, so _purchaseDetail must be non-null here.
                win.DataContext = model;
                // 新規画面を開く
                this.OpenTabWithParam(BasicReferenceWindowName, win, false, ProjectBaseId, _purchaseDetail.purchase_name);
            }
            // Runs whether or not a new tab was opened, so the tab selected on entry is removed
            // even when checkSameTabExist found an existing one.
            if (searchList != null && searchList != null && searchList.Count() > 0)
            {
                foreach (var tab in searchList)
                {
                    // The break limits removal to the first tab in the snapshot; any other entries
                    // stay open.
                    Tabs.RemoveAt(Tabs.IndexOf(tab));
                    break;
                }
            }
        }

        // テキスト入力用ダイアログ
        public ViewModelCommand TextInputCommand
        {
            get
            {
                // Created on first read and cached, like CloseCommand.
                if (this._textInputCommand == null)
                {
                    this._textInputCommand = new ViewModelCommand(TextInput);
                }
                return this._textInputCommand;
            }
        }

        /// <summary>
        /// テキスト入力用ダイアログ
        /// </summary>
        public void TextInput()
        {
            // The dialog starts with the current summary; using disposes the dialog view model
            // after its result has been read.
            using (var vm = new Z_7_10ViewModel(Header.summary, null))
            {
                this.Messenger.Raise(new TransitionMessage(vm, "TextInputCommand"));
                // The summary is overwritten only when the dialog reports OK; any other code
                // leaves Header.summary unchanged.
                if (vm.ReturnModel.ReturnCode == (int)ReturnCode.OK)
                {
                    Header.summary = vm.text;
                }
            }
        }
        public PeldeRel.Models.m_login_users LoginInfo
        {
            get
            {
                // Backed by a static field, so all instances share one login user; the
                // notification is raised only on the instance whose setter ran.
                return F_2ViewModel._loginInfo;
            }
            set
            {
                if (F_2ViewModel._loginInfo != value)
                {
                    F_2ViewModel._loginInfo = value;
                    base.RaisePropertyChanged("LoginInfo");
                }
            }
        }
        #region プロパティ

        /// <summary>
        /// 発注残・仕入計上情報以降のPurchaseDetailのプロパティ
        /// </summary>
        public PeldeRel.Models.PurchaseDetails PurchaseDetail
        {
            get
            {
                return _purchaseDetail;
            }
            set
            {
                // Assigning the instance already held returns here and raises nothing.
                if (_purchaseDetail == value)
                {
                    return;
                }
                _purchaseDetail = value;
                base.RaisePropertyChanged("PurchaseDetail");
            }
        }

        /// <summary>
        /// プレビューで選択されている種類
        /// </summary>
        public PeldeRel.Enums.SlipEnum.Type SelectedTabEnum
        {
            get
            {
                // Static like LoginInfo. Both save methods read the static field directly, so they
                // see whatever value any instance set last.
                return F_2ViewModel._selectedTabEnum;
            }
            set
            {
                if (F_2ViewModel._selectedTabEnum != value)
                {
                    F_2ViewModel._selectedTabEnum = value;
                    base.RaisePropertyChanged("SelectedTabEnum");
                }
            }
        }
        #endregion プロパティ

        #region 共通プロパティ

        /// <summary>
        /// 全体の横幅
        /// </summary>
        public int TotalWidth
        {
            get
            {
                // Every layout value in this region uses the same setter pattern: store and notify
                // on change, with no range check, so zero or negative widths and counts are
                // accepted as given.
                return _totalWidth;
            }
            set
            {
                if (_totalWidth != value)
                {
                    this._totalWidth = value;
                    base.RaisePropertyChanged("TotalWidth");
                }
            }
        }
        /// <summary>
        /// 中央の横幅
        /// </summary>
        public int CenterColCount
        {
            get
            {
                return _centerColCount;
            }
            set
            {
                if (_centerColCount != value)
                {
                    this._centerColCount = value;
                    base.RaisePropertyChanged("CenterColCount");
                }
            }
        }
        /// <summary>
        /// 左列数
        /// </summary>
        public int LeftColCount
        {
            get
            {
                return this._leftColCount;
            }
            set
            {
                if (this._leftColCount != value)
                {
                    this._leftColCount = value;
                    base.RaisePropertyChanged("LeftColCount");
                }
            }
        }
        /// <summary>
        /// 中央のデータ入れる
        /// </summary>
        public GcSpreadGrid CenterSlipGrid
        {
            get
            {
                // This is the grid control itself; after a successful manual save RegistSaveData
                // clears its rows and detaches and reattaches its cell handlers through this
                // property.
                return this._centerSlipGrid;
            }
            set
            {
                if (this._centerSlipGrid != value)
                {
                    this._centerSlipGrid = value;
                    base.RaisePropertyChanged("CenterSlipGrid");
                }
            }
        }

        /// <summary>
        /// 中央の上の高さ
        /// </summary>
        public int SummaryMiddleWidth
        {
            get
            {
                return this._summaryMiddleWidth;
            }
            set
            {
                if (this._summaryMiddleWidth != value)
                {
                    this._summaryMiddleWidth = value;
                    base.RaisePropertyChanged("SummaryMiddleWidth");
                }
            }
        }

        /// <summary>
        /// 右の上の高さ
        /// </summary>
        public int SummaryEndWidth
        {
            get
            {
                return this._summaryEndWidth;
            }
            set
            {
                if (this._summaryEndWidth != value)
                {
                    this._summaryEndWidth = value;
                    base.RaisePropertyChanged("SummaryEndWidth");
                }
            }
        }

        /// <summary>
        /// 行の高さ
        /// </summary>
        public int SlipHeight
        {
            get
            {
                return this._slipHeight;
            }
            set
            {
                if (this._slipHeight != value)
                {
                    this._slipHeight = value;
                    base.RaisePropertyChanged("SlipHeight");
                }
            }
        }

        /// <summary>
        /// 行数
        /// </summary>
        public int SlipLine
        {
            get
            {
                return this._slipLine;
            }
            set
            {
                if (this._slipLine != value)
                {
                    this._slipLine = value;
                    base.RaisePropertyChanged("SlipLine");
                }
            }
        }

        /// <summary>
        /// 保存後に登録前の伝票に戻すかどうか
        /// </summary>
        public bool DispSaveDialogFlag
        {
            get
            {
                return _dispSaveDialogFlag;
            }
            set
            {
                // A change reloads the settings, writes the new value into ProjectSlipSupport and
                // saves at once, so the value persists. Loading first means the save starts from
                // the stored settings rather than an older in-memory copy.
                if (_dispSaveDialogFlag != value)
                {
                    // 設定保存
                    SettingManager.Load();
                    var setCommon = SettingManager.Config.ProjectSlipSupport;

                    setCommon.DispSaveDialogFlag = value;

                    SettingManager.Save();
                    _dispSaveDialogFlag = value;
                }
                // Raised on every assignment, even when the value is unchanged, unlike most
                // setters here.
                base.RaisePropertyChanged("DispSaveDialogFlag");
            }
        }

        /// <summary>
        /// low memory
        /// </summary>
        public bool IsLowMemory
        {
            get
            {
                return _isLowMemory;
            }
            set
            {
                // Same persist-on-change sequence as DispSaveDialogFlag, writing IsLowMemory; the
                // notification below also fires on every assignment.
                if (_isLowMemory != value)
                {
                    // 設定保存
                    SettingManager.Load();
                    var setCommon = SettingManager.Config.ProjectSlipSupport;
                    setCommon.IsLowMemory = value;

                    SettingManager.Save();
                    _isLowMemory = value;
                }
                base.RaisePropertyChanged("IsLowMemory");
            }
        }

        public int ReloadId
        {
            get
            {
                return _reloadId;
            }
            set
            {
                // Assigning the same id again raises nothing, so a listener that reacts to
                // ReloadId needs a different value each time.
                if (_reloadId == value)
                {
                    return;
                }

                _reloadId = value;
                base.RaisePropertyChanged("ReloadId");
            }
        }

        /// <summary>
        /// 名前を付けて保存の遷移元の行数を保持
        /// </summary>
        public int SaveCopyRowNumber
        {
            get
            {
                return _saveCopyRow;
            }
            set
            {
                if (_saveCopyRow != value)
                {
                    _saveCopyRow = value;
                    base.RaisePropertyChanged("SaveCopyRowNumber");
                }
            }
        }

        /// <summary>
        /// システム環境
        /// </summary>
        public PeldeRel.Models.m_system_settings SystemSetting
        {
            get
            {
                // Static field, shared across instances like LoginInfo.
                return F_2ViewModel._systemSetting;
            }
            set
            {
                if (F_2ViewModel._systemSetting != value)
                {
                    // Null is swapped for a new empty settings object, e.g. current X and value
                    // null store a fresh instance and notify. If the field is already null,
                    // assigning null fails the inequality test, and the field stays null.
                    if (value == null)
                    {
                        value = new PeldeRel.Models.m_system_settings();
                    }
                    F_2ViewModel._systemSetting = value;
                    base.RaisePropertyChanged("SystemSetting");
                }
            }
        }

        /// <summary>
        /// パターンプロパティ
        /// </summary>
        public m_slip_item_patterns SlipItemPatterns
        {
            get
            {
                return _slipItemPattern;
            }
            set
            {
                if (_slipItemPattern != value)
                {
                    _slipItemPattern = value;
                    RaisePropertyChanged("SlipItemPatterns");
                }
            }
        }

        /// <summary>
        /// 処理中
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                // The save tasks set this property from worker and continuation threads, so the
                // notification can be raised off the UI thread.
                if (_IsBusy != value)
                {
                    _IsBusy = value;
                    base.RaisePropertyChanged("IsBusy");
                    // Only the change to false touches IsLocked, setting it to true; becoming busy
                    // leaves IsLocked as it was.
                    if (!_IsBusy)
                    {
                        IsLocked = !_IsBusy;
                    }
                }
            }
        }

        #endregion 共通プロパティ

        // 帳票出力プロパティ
        public ListenerCommand<PeldeRel.Enums.ReportTypes> PrintCommand
        {
            get
            {
                // Created on first read; the ReportTypes command parameter is passed to Print.
                if (_PrintCommand == null)
                {
                    _PrintCommand = new ListenerCommand<PeldeRel.Enums.ReportTypes>(Print);
                }
                return _PrintCommand;
            }
        }

        /// <summary>
        /// 手動保存処理
        ///   ※保存ボタン用
        /// </summary>
        private void RegistSaveData(ProjectSlipRegistModel registModel = null)
        {
            // A caller may pass a prepared model; the flags below are added on top of whatever
            // that model already holds.
            if (registModel == null)
            {
                registModel = new ProjectSlipRegistModel();
            }

            // The selected tab picks the update flag: purchase order sets
            // purchase_order_update_flag and stocking document sets purchase_update_flag. Any
            // other tab sets neither.
            if (SlipEnum.Type.BuyPurchaseOrder == F_2ViewModel._selectedTabEnum)
            {
                registModel.purchase_order_update_flag = 1;
            }
            if (SlipEnum.Type.BuyStockingDoc == F_2ViewModel._selectedTabEnum)
            {
                registModel.purchase_update_flag = 1;
            }

            // 与信限度額ＮＧの場合は登録処理を実施しないで終了
            if (registModel.purchase_order_update_flag == 1)
            {
                // 与信限度額チェック
                decimal? lastProggressCreditLimitTax = _purchaseDetail?.t_purchase_slip_order_header?.total_amount_tax_included;

                // 与信限度額・制御チェック
                if (!IsCreditLimitCheck(lastProggressCreditLimitTax))
                {
                    // The credit check takes the order header's tax-included total, which is null
                    // when the detail or header is missing; a rejection ends the save with nothing
                    // posted.
                    return;
                }
            }

            // Slips in InitialStock status need an initial balance for the supplier; without one,
            // E0055 is shown and the save stops.
            if (_purchaseDetail.status == (byte)LowLevelCodeEnum.PurchaseOrderProgressStatus.InitialStock)
            {
                if (!IsInitialBalance(_purchaseDetail.supplier_cd))
                {
                    // 仕入先の初回残高が設定されていないため登録出来ません。
                    ShowMessage.ShowErrorMessages(MessageError.E0055, new string[] { "仕入先の初回残高が設定されていないため登録", "" });
                    return;
                }
            }

            // The control-limit check receives the flagged model; a failure shows E0103 and stops
            // the save.
            if (!isCanControlLimitCheck(registModel))
            {
                // 派生先で計上も急発注もされています。入力し直していただく必要があります。
                ShowMessage.ShowErrorMessages(MessageError.E0103);
                return;
            }

            // Runs only after every gate above has passed, so a rejected save never fills
            // registModel.
            SlipTool.SetRegistData(_selectedTabEnum, null, _purchaseDetail, registModel, this._columnPosition, 1);

            // The numeric value of the selected tab; it decides below whether the over-order check
            // runs.
            registModel.slip_type = (int)_selectedTabEnum;

            #region 過剰発注チェック
            if (registModel.slip_type == (int)SlipEnum.Type.BuyPurchaseOrder)
            {
                List<SlipDetailModel> overAlertDetails = new List<SlipDetailModel>();

                var service = new PurchaseDetailServices();
                // The check runs on a worker task and writes its result into the captured list.
                // That list starts empty, so a check that returns no alerts lets the save go on.
                var req = Task.Run(async () =>
                {
                    overAlertDetails = await service.GetOverOrderAsync(PurchaseDetail, registModel, SystemSetting);
                });
                // Waits at most 20000 ms (20 s). If the check is still running then, fails, or
                // the service returns null, the save stops here.
                bool overOrderChecked;
                try
                {
                    // WaitAll blocks the calling thread while it waits and wraps a faulted task in
                    // AggregateException, which is treated below as a failed check.
                    overOrderChecked = Task.WaitAll(new[] { req }, 20000);
                }
                catch (AggregateException)
                {
                    overOrderChecked = false;
                }
                if (!overOrderChecked || overAlertDetails == null)
                {
                    // 過剰発注チェックに失敗しました。管理者に連絡してください。
                    ShowMessage.ShowErrorMessages(MessageError.E0033, new[] { "過剰発注チェック" });
                    return;
                }
                else if (overAlertDetails.Count > 0)
                {
                    // Product names are de-duplicated and comma-joined, e.g. alerts for A, B, A
                    // give "A,B"; answering No cancels the save before anything is posted.
                    string productNames = string.Join(",", overAlertDetails.Select(x => x.product_name).Distinct().ToArray());
                    var overPurchaseChoice = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0033, new[] { productNames });
                    if (overPurchaseChoice == DialogResult.No)
                        return;
                }
            }
            #endregion

            // 登録用情報用
            var service2 = new PurchaseDetailServices();

            // Starts as an empty model and is replaced inside the task; the continuation reads it
            // only after the task has finished.
            ApiResultModel result = new ApiResultModel();

            // IsBusy is set on the worker just before the post, and the post itself runs off the
            // UI thread.
            var request = Task.Run(async () =>
            {
                IsBusy = true;
                result = await service2.PostSlipDetailsAsync(registModel);
            });


            // RegistSaveData returns as soon as this continuation is scheduled, so callers cannot
            // wait for the outcome. The continuation runs on a pool thread, so UI work goes
            // through CurrentDispatcher.Invoke. IsCompleted is also true for faulted and cancelled
            // tasks, so the IsFaulted check separates the failure case.
            Task.WhenAll(request).ContinueWith((taskResult) =>
            {
                if (taskResult.IsCompleted)
                {
                    // A faulted task leaves result as the empty ApiResultModel created before the
                    // request. IsBusy is cleared before the return after this failure.
                    if (taskResult.IsFaulted)
                    {
                        // 異常発生時
                        CurrentDispatcher.Invoke(() =>
                        {
                            // 登録・更新処理に失敗しました。管理者に連絡してください。
                            // (実際のエラーメッセージはログ参照)
                            ShowMessage.ShowErrorMessages(MessageError.E0070);
                        });
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " 伝票明細登録更新処理失敗①");
                        IsBusy = false;
                        return;
                    }
                    // Status codes fall into buckets: 500 and up shows E0033 plus ErrorMessage as
                    // given. 400–499 shows E0033 plus the message, or E0070 when the message is
                    // empty. Anything lower counts as success, e.g. 503 takes this branch, 404 the
                    // next and 200 the success path.
                    if (result.StatusCode >= 500)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);

                        List<string> errMsgList = new List<string>();

                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033,
                            new string[] { "登録・更新" }));

                        errMsgList.Add(result.ErrorMessage);

                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        });

                        Logger.Error(MethodBase.GetCurrentMethod().Name + " 伝票明細登録更新処理失敗②");
                    }
                    else if (result.StatusCode >= 400)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);

                        List<string> errMsgList = new List<string>();

                        // 「登録・更新」処理に失敗しました。
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033,
                            new string[] { "登録・更新" }));

                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        // 登録・更新処理に失敗しました。管理者に連絡してください。(実際のエラーメッセージはログ参照)
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }

                        CurrentDispatcher.Invoke(() =>
                        {
                            ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        });

                        Logger.Error(MethodBase.GetCurrentMethod().Name + " 伝票明細登録更新処理失敗③");
                    }
                    else
                    {
                        //タブの名前登録
                        if (SelectedTabEnum == SlipEnum.Type.BuyPurchaseOrder)
                        {
                            // Records which tab was saved as a fixed string: BuyPurchaseOrder for
                            // purchase orders and BuyStockingDoc for every other tab.
                            _SavedTabName = "BuyPurchaseOrder";
                        }
                        else
                        {
                            _SavedTabName = "BuyStockingDoc";
                        }

                        CurrentDispatcher.Invoke(() =>
                        {
                            // After a success the grid is emptied, the change flag cleared and the
                            // screen re-initialised on the UI thread, before WindowLoad reloads
                            // it.
                            if (this.CenterSlipGrid != null)
                            {
                                this.CenterSlipGrid.Rows.Clear();
                            }

                            SetIsChanged(Header, false);
                            Initialize();
                            SetActiveTab(SelectedTabIndex);
                            SetBorderHeight();
                        });

                        CurrentDispatcher.Invoke(() =>
                        {
                            try
                            {
                                // The cell handlers are detached while WindowLoad refills the
                                // grid, so the reload's own cell writes and entries do not trigger
                                // them; finally reattaches them even if WindowLoad throws.
                                CenterSlipGrid.CellValueChanged -= CellValueChanged;
                                CenterSlipGrid.CellEnter -= CellEntered;
                                WindowLoad();
                            }
                            finally
                            {
                                CenterSlipGrid.CellValueChanged += CellValueChanged;
                                CenterSlipGrid.CellEnter += CellEntered;
                            }
                        });
                    }
                }
                // Reached by every non-faulted outcome, success or error status; the faulted path
                // clears IsBusy itself before returning.
                IsBusy = false;

            });
        }

        /// <summary>
        /// 登録保存の確認をする
        ///   ※F_1からのみ使用
        /// </summary>
        public bool IsCheckRegistSaveData()
        {
            // Returns true on every call, so AutoRegistSaveData always continues past its input
            // check.
            return true;
        }

        /// <summary>
        /// 自動保存処理
        ///   ※戻り値を持たないメソッドは自動保存の対象
        /// </summary>
        public void AutoRegistSaveData(ProjectSlipRegistModel registModel = null)
        {
            // The auto save stops without any message when validation cannot run, and the change
            // flag stays as it was.
            if (!IsCanExecuteValidation())
            {
                return;
            }
            // The letter tab is saved through its own view model, not through the posting path
            // below.
            if (SlipEnum.Type.BuySubmitLatter == F_2ViewModel._selectedTabEnum)
            {
                // First throws InvalidOperationException when no tab is named F_2_3. The tab's
                // TabIndex is then used as an index into PurchaseTabs, and 0 is skipped, e.g.
                // TabIndex 2 calls SaveToLetter on the DataContext of PurchaseTabs[2].
                int number = PurchaseTabs.First(x => x.Name.Equals("F_2_3")).TabIndex;
                if (number > 0)
                {
                    ((F_2_3ViewModel)((System.Windows.Controls.UserControl)PurchaseTabs[number].Content).DataContext).SaveToLetter();
                }
            }
            else
            {
                // 入力チェック
                if (!IsCheckRegistSaveData())
                {
                    // 変更フラグ初期化
                    SetIsChanged(Header, false);
                    return;
                }

                // From here the steps mirror RegistSaveData: the same flags, gates and 20-second
                // over-order check, with every rejection returning before anything is posted.
                if (registModel == null)
                {
                    registModel = new ProjectSlipRegistModel();
                }

                if (SlipEnum.Type.BuyPurchaseOrder == F_2ViewModel._selectedTabEnum)
                {
                    registModel.purchase_order_update_flag = 1;
                }
                if (SlipEnum.Type.BuyStockingDoc == F_2ViewModel._selectedTabEnum)
                {
                    registModel.purchase_update_flag = 1;
                }

                // 与信限度額ＮＧの場合は登録処理を実施しないで終了
                if (registModel.purchase_order_update_flag == 1)
                {
                    // 与信限度額チェック
                    decimal? lastProggressCreditLimitTax = _purchaseDetail?.t_purchase_slip_order_header?.total_amount_tax_included;

                    // 与信限度額・制御チェック
                    if (!IsCreditLimitCheck(lastProggressCreditLimitTax))
                    {
                        return;
                    }
                }

                if (_purchaseDetail.status == (byte)LowLevelCodeEnum.PurchaseOrderProgressStatus.InitialStock)
                {
                    if (!IsInitialBalance(_purchaseDetail.supplier_cd))
                    {
                        // 仕入先の初回残高が設定されていないため登録出来ません。
                        ShowMessage.ShowErrorMessages(MessageError.E0055, new string[] { "仕入先の初回残高が設定されていないため登録", "" });
                        return;
                    }
                }

                if (!isCanControlLimitCheck(registModel))
                {
                    // 派生先で計上も急発注もされています。入力し直していただく必要があります。
                    ShowMessage.ShowErrorMessages(MessageError.E0103);
                    return;
                }

                SlipTool.SetRegistData(_selectedTabEnum, null, _purchaseDetail, registModel, this._columnPosition, 1);

                registModel.slip_type = (int)_selectedTabEnum;

                #region 過剰発注チェック
                if (registModel.slip_type == (int)SlipEnum.Type.BuyPurchaseOrder)
                {
                    List<SlipDetailModel> overAlertDetails = new List<SlipDetailModel>();

                    var service = new PurchaseDetailServices();
                    var req = Task.Run(async () =>
                    {
                        overAlertDetails = await service.GetOverOrderAsync(PurchaseDetail, registModel, SystemSetting);
                    });
                    // Waits at most 20000 ms (20 s). If the check is still running then, fails,
                    // or the service returns null, the auto save stops here.
                    bool overOrderChecked;
                    try
                    {
                        overOrderChecked = Task.WaitAll(new[] { req }, 20000);
                    }
                    catch (AggregateException)
                    {
                        overOrderChecked = false;
                    }
                    if (!overOrderChecked || overAlertDetails == null)
                    {
                        // 過剰発注チェックに失敗しました。管理者に連絡してください。
                        ShowMessage.ShowErrorMessages(MessageError.E0033, new[] { "過剰発注チェック" });
                        return;
                    }
                    else if (overAlertDetails.Count > 0)
                    {
                        string productNames = string.Join(",", overAlertDetails.Select(x => x.product_name).Distinct().ToArray());
                        var overPurchaseChoice = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0033, new[] { productNames });
                        if (overPurchaseChoice == DialogResult.No)
                            return;
                    }
                }
                #endregion

                ApiResultModel result = new ApiResultModel();
                // 登録用情報用
                var service2 = new PurchaseDetailServices();

                // AutoRegistSaveData returns without waiting for this post, so OpenNewParamTab
                // goes on opening its tab while the save is still running.
                var request = Task.Run(async () =>
                {
                    IsBusy = true;
                    result = await service2.PostSlipDetailsAsync(registModel);
                });


                // Error handling matches RegistSaveData; only the success branch differs.
                Task.WhenAll(request).ContinueWith((taskResult) =>
                {
                    if (taskResult.IsCompleted)
                    {
                        // IsBusy is cleared before the return after a faulted request.
                        if (taskResult.IsFaulted)
                        {
                            // 異常発生時
                            CurrentDispatcher.Invoke(() =>
                            {
                                // 登録・更新処理に失敗しました。管理者に連絡してください。
                                // (実際のエラーメッセージはログ参照)
                                ShowMessage.ShowErrorMessages(MessageError.E0070);
                            });
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " 伝票明細登録更新処理失敗①");
                            IsBusy = false;
                            return;
                        }
                        if (result.StatusCode >= 500)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);

                            List<string> errMsgList = new List<string>();

                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033,
                                new string[] { "登録・更新" }));

                            errMsgList.Add(result.ErrorMessage);

                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            });

                            Logger.Error(MethodBase.GetCurrentMethod().Name + " 伝票明細登録更新処理失敗②");
                        }
                        else if (result.StatusCode >= 400)
                        {
                            Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);

                            List<string> errMsgList = new List<string>();

                            // 「登録・更新」処理に失敗しました。
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033,
                                new string[] { "登録・更新" }));

                            if (!string.IsNullOrEmpty(result.ErrorMessage))
                            {
                                errMsgList.Add(result.ErrorMessage);
                            }
                            // 登録・更新処理に失敗しました。管理者に連絡してください。(実際のエラーメッセージはログ参照)
                            else
                            {
                                errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                            }

                            CurrentDispatcher.Invoke(() =>
                            {
                                ShowMessage.ShowMessages(errMsgList, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            });

                            Logger.Error(MethodBase.GetCurrentMethod().Name + " 伝票明細登録更新処理失敗③");
                        }
                        else
                        {
                            // On success the auto save only resets the three slip headers' flags
                            // and the header flag; unlike the manual save, it does not clear the
                            // grid or reload the window.
                            SetIsChangedInitialize(PurchaseDetail);
                            // 変更フラグ初期化
                            SetIsChanged(Header, false);
                        }
                    }
                    // Cleared for every non-faulted outcome; the faulted branch clears it before
                    // its early return.
                    IsBusy = false;
                });
            }
        }
    }
}
