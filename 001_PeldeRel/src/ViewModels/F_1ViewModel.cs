/*
 * Runs the purchase header screen. It loads a purchase record, or builds defaults for a new one,
 * and exposes it as PurchaseBases for binding. It validates and posts that record, deletes it, and
 * opens pickers and follow-on tabs. Construction calls Initialize, which loads data in a fixed
 * chain: the prefecture list first, then every supplier, then PurchaseBasesSearch if any supplier
 * came back. SetPurchaseBases turns a loaded record into button flags and display text. It then
 * calls SetListener again, so that edits re-evaluate the save commands. Worker-thread steps show
 * dialogs through CurrentDispatcher, and many commands do nothing while IsBusy is set.
 */
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Service;
using PeldeRel.Views;
using Infragistics.Windows.Controls;
using Livet.Commands;
using Livet.EventListeners;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Reflection;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Threading;
using static PeldeRel.Enums.SettingValues;
using static PeldeRel.Enums.PurchaseSlipEnum;

namespace PeldeRel.ViewModels
{
    /// <summary>
    /// The view model is built with a processing flag, an id, the parent window name and optional
    /// form events. New and Search modes show the detail command, and every other mode is treated
    /// as reference mode with delete, details and attachment enabled. Most of the state below is
    /// kept in step with the single _purchaseBases record. Closing-date caches and status snapshots
    /// carry information from loading through to the save path.
    /// </summary>
    public class F_1ViewModel : ViewModelBase
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ（デザイン時使用）
        /// </summary>
        public F_1ViewModel() { }

        /// <summary>
        /// コンストラクタ（画面間連携対応版）
        /// </summary>
        /// <param name="paramProcessingFlag"></param>
        /// <param name="paramId"></param>
        /// <param name="paramParentName"></param>
        public F_1ViewModel(int? paramProcessingFlag, int? paramId, String paramParentName, PurchaseFormEvents purchaseFormEvents)
        {
            // Dispatcher.CurrentDispatcher returns the dispatcher of the thread that runs this
            // constructor. The view model must therefore be built on the UI thread. Later
            // worker-thread continuations rely on this field to show messages and to open or close
            // tabs on that thread.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            this.ProcessingFlag = paramProcessingFlag;
            // The id is written onto the empty record created by the field initializer.
            // PurchaseBasesSearch later treats a null or 0 id as a new record and any other id as
            // a record to fetch from the API.
            this._purchaseBases.id = paramId;
            // SetReturnProperty uses this name as the first half of the key under which the result
            // is handed back to the calling window.
            this.parentWindowName = paramParentName;
            // When not null, these events seed a new record's manage code, property, status, name
            // and project code in PurchaseBasesSearch. They also decide whether a successful save
            // in dialog mode closes or reloads.
            this._purchaseFormEvents = purchaseFormEvents;

            // Initialize reads ProcessingFlag, and the load chain it starts reads the id and the
            // form events. All four assignments above must therefore come first.
            this.Initialize();
        }
        #endregion

        #region 項目
        /// <summary>
        /// 画面を初期化
        /// </summary>
        public override void Initialize()
        {
            // Every exception in this method is only logged. A failure part way through leaves the
            // screen with whatever flags had been set before it.
            try
            {
                // 処理区分が未設定の場合は何もしない。
                if (this.ProcessingFlag == null)
                {
                    // The parameterless constructor never sets ProcessingFlag, so that path stops
                    // here and nothing is fetched or enabled.
                    return;
                }
                // 読み取り専用チェックを開始する。
                Task.Run(() =>
                {
                    // The read-only check is started on a worker thread and not awaited. It can
                    // therefore finish before or after the data loading below.
                    AfterOpenReadOnlyCheck("保存");
                });

                // タブ起ち上げ用の必要項目を設定。
                this.openParam = new OpenWindowParameter
                {
                    id = null,
                    windowName = DetailsWindowName
                };

                // openParam initially targets DetailsWindowName. OpenNewParamTab, OpenElectronic
                // and ProjectSearch later overwrite its window name. This second parameter object
                // is kept separately for the attachment tab.
                this.openFileAttachmentParam = new OpenWindowParameter
                {
                    id = null,
                    windowName = "W_1"
                };

                // 処理状態から使用可否を初期化
                if (this.ProcessingFlag == (int)ProcessingFlagsEnum.Search || this.ProcessingFlag == (int)ProcessingFlagsEnum.New)
                {
                    // Search and New start without delete, details or attachment and show the
                    // detail command. Every other flag enables those three and hides the detail
                    // command. For a new record, a successful save in PurchaseBasesSave turns the
                    // three buttons on afterwards.
                    this.IsEnableDelete = false;
                    this.IsEnableDetails = false;
                    this.IsEnableFileAttachment = false;
                    this.IsVisibilityDetailCommand = true;
                }
                else
                {
                    this.IsEnableDelete = true;
                    this.IsEnableDetails = true;
                    this.IsEnableFileAttachment = true;
                    this.IsVisibilityDetailCommand = false;
                }

                // The load chain started by GetComboBoxSource clears this flag. It does so when
                // the prefecture fetch faults, when no supplier is returned, or when
                // PurchaseBasesSearch finishes its own work.
                IsBusy = true;
                //ComboBoxソース取得
                GetComboBoxSource();
                // コードから名称ボックスの更新関数の設定
                this.SetCodeNameBoxUpdateAction();
                // 表示エリアの初期化
                this.BaseVisible = false;

            }
            catch (Exception e)
            {
                // ログ
                this.Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }

        /// <summary>
        /// Every binding, command check and listener works on this one instance. When the
        /// PurchaseBases setter replaces it, SetListener has to run again, because the old listener
        /// stays attached to the old object.
        /// </summary>
        private PurchaseBases _purchaseBases { get; set; } = new PurchaseBases();
        /// <summary>
        /// The list is filled asynchronously by GetComboBoxSource. SetPostalCodesData and the
        /// delete path read index 0 from it, so they need it loaded and non-empty.
        /// </summary>
        private List<m_prefectures> _prefectureList; // 都道府県リスト
        private m_prefectures _selectedPrefectures; // 選択している都道府県

        /// <summary>
        /// GetMasterInfoSuppliers fills this list with every supplier. The save path and
        /// SetPurchaseBases search it by m_supplier_id for last_payment_closing_date and
        /// s_tax_classification.
        /// </summary>
        private List<m_suppliers> _suppliers = new List<m_suppliers>(); // 支払先情報一覧
        /// <summary>
        /// Refilled each time SupplierUpdateAction runs. The list is used only to turn the
        /// supplier's four category ids into aggregate type names.
        /// </summary>
        private List<m_category_names> _category_names = new List<m_category_names>();

        /// <summary>
        /// The getters of IsEnableDelete and IsEnableFileAttachment combine these stored flags with
        /// PurchaseBases.IsEnabledEdit. A stored true can therefore still read as false.
        /// </summary>
        private bool _isEnableDelete = false;
        private bool _isEnableDetails = false;
        private bool _isEnableFileAttachment = false;
        private PurchaseFormEvents _purchaseFormEvents = null;

        /// <summary>
        /// Four slots, index 0 to 3. LoadedCommand fills them from the system settings by
        /// reflection and then raises the change notification by hand.
        /// </summary>
        private string[] _slipHeaderAggregateTitle = { "", "", "", "" };

        /// <summary>
        /// Cached closing dates that the status 4 save path compares with purchase_date.
        /// SearchLastClosingDate clears both and refills them in the background whenever the
        /// supplier changes or a record is loaded.
        /// </summary>
        private DateTime? last_payment_date = null;
        private DateTime? last_confirmed_date = null;
        private bool _isCodeEnable = false;

        /// <summary>
        /// SetPurchaseBases clears this flag for a confirmed record. It also clears it for a record
        /// whose status_date is on or before the supplier's last payment closing date. Edits to
        /// status, purchase_date, order_date or order_cancel_date set it back to true.
        /// </summary>
        private bool _isEnableSave = true;

        /// <summary>
        /// Starts at 9. A successful save in PurchaseBasesSave changes it to
        /// ShowMessageReturnTypeEnum.Regist. CloseCommand publishes it through SetReturnProperty.
        /// </summary>
        private int _returnType = 9;
        /// <summary>
        /// Empty until the screen-linking constructor sets it. With an empty name, the return key
        /// in SetReturnProperty becomes "|F_1".
        /// </summary>
        private string parentWindowName = string.Empty;

        #endregion

        #region ViewModelCommand

        /// <summary>
        /// 保存コマンド
        /// </summary>
        private ViewModelCommand _saveCommand;
        /// <summary>
        /// 保存/閉じるコマンド
        /// </summary>
        private ViewModelCommand _saveAndCloseCommand;
        /// <summary>
        /// 保存/移動コマンド
        /// </summary>
        private ViewModelCommand _saveAndDetailCommand;
        /// <summary>
        /// 削除コマンド
        /// </summary>
        private ViewModelCommand _deleteCommand;
        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        private ViewModelCommand _closeCommand;
        /// <summary>
        /// ローデド
        /// </summary>
        private ViewModelCommand _loadedCommand;

        /// <summary>
        /// 郵便番号検索
        /// </summary>
        private ViewModelCommand _postalCodesSearchCommand;

        /// <summary>
        /// 案件検索
        /// </summary>
        private ViewModelCommand _projectSearchCommand;

        /// <summary>
        /// 配送先枝番変化時
        /// </summary>
        private ViewModelCommand _setDTargetCommand;

        /// <summary>
        /// 郵便番号存在チェック
        /// </summary>
        private ViewModelCommand _existsPostsCommand;

        /// <summary>
        /// 集計タイプ1消去
        /// </summary>
        private ViewModelCommand _eraseAggregate1Command;
        /// <summary>
        /// 集計タイプ2消去
        /// </summary>
        private ViewModelCommand _eraseAggregate2Command;
        /// <summary>
        /// 集計タイプ3消去
        /// </summary>
        private ViewModelCommand _eraseAggregate3Command;
        /// <summary>
        /// 集計タイプ4消去
        /// </summary>
        private ViewModelCommand _eraseAggregate4Command;
        /// <summary>
        /// 宛先消去
        /// </summary>
        private ViewModelCommand _eraseTargetCommand;
        #endregion

        #region 画面遷移

        // 自WindowName
        private const string MyWindowName = "F_1";
        // 遷移後WindowName
        private const string DetailsWindowName = "F_2";
        /// <summary>
        /// CloseCommand closes under this name when ProcessingFlag is neither New nor Search, and
        /// under MyWindowName otherwise.
        /// </summary>
        private const string ReferenceWindowName = "F_1_";

        /// <summary>
        /// ファイル添付コマンド
        /// </summary>
        private ListenerCommand<SystemSettingEnum.ReturnType> _fileAttachmentCommand;
        /// <summary>
        /// スキャナ保存
        /// </summary>
        private ViewModelCommand _scanCommand;

        /// <summary>
        /// These five callbacks take a sender and a picked model object. SetCodeNameBoxUpdateAction
        /// assigns them, and the matching public properties near the end of the class expose them.
        /// </summary>
        public System.Action<object, object> _supplierUpdateAction;
        public System.Action<object, object> _supplierStaffUpdateAction;
        public System.Action<object, object> _staffUpdateAction;
        public System.Action<object, object> _propertyUpdateAction;
        public System.Action<object, object> _dSupplierUpdateAction;

        private string _dTargetDisp;
        private bool _IsProjectEnable;
        private bool _BaseVisible;
        /// <summary>
        /// SetPurchaseBases records the status exactly as loaded here. SaveButtonAction compares it
        /// with the current status to decide whether the status change flow runs.
        /// </summary>
        private byte? initialStatus = null;
        /// <summary>
        /// SaveButtonAction sets this flag and the two statuses below before saving.
        /// PurchaseBasesSave and SavePurchaseBaseInternalCopy read them after a successful post.
        /// </summary>
        private bool _isStatusChangeProcess = false;
        /// <summary>
        /// Becomes true only when the status change window returned OK with DataClass 1 or 2. It is
        /// sent to PostPurchaseInternalCopyAsync as 1 or 0.
        /// </summary>
        private bool _isDetailsAddProcess = false;
        private byte? _beforeStatus = null;
        private byte? _afterStatus = null;

        #endregion
        #region コマンド

        #region 保存コマンド
        /// <summary>
        /// 保存コマンド
        /// </summary>
        public ViewModelCommand SaveCommand
        {
            get
            {
                // The command is created on first read and cached. Later calls to
                // RaiseCanExecuteChanged therefore reach the same instance the view is bound to.
                if (_saveCommand == null)
                {
                    // The action and the can-execute check are both methods of this class. The
                    // listener set up in SetListener triggers re-evaluation through
                    // RaiseCanExecuteChanged.
                    _saveCommand = new ViewModelCommand(SaveCommand_Action, SaveCommand_CanExecute);
                }
                return _saveCommand;
            }
        }

        /// <summary>
        /// 上部「登録」ボタンの挙動設定をする関数
        /// 保存コマンド
        /// </summary>
        /// <param name="isForceClose"></param>
        /// <param name="isForceDetail"></param>
        private void SaveButtonAction(bool isForceClose, bool isForceDetail = false) // 閉じる指定を受付
        {

            // Shared by save, save-and-close and save-and-move. The operation log is written
            // before the busy check, so a click while busy is still logged even though nothing
            // else happens.
            AddOperationLog(MyWindowName, "Save", FormTitle + "登録");
            if (IsBusy) return;

            // Save-and-move with nothing changed skips every check and the post, and goes straight
            // to the detail tab through OpenNewParamTab.
            if (!PurchaseBases.IsChanged && isForceDetail)
            {
                // 変更がなく明細へ移動する場合
                CurrentDispatcher.Invoke(new Action(() => OpenNewParamTab(SystemSettingEnum.ReturnType.Change)));
                return;
            }

            // When the control check fails, no save happens for any of the three buttons. The
            // detail tab is opened instead.
            if (!IsCanControlCheck())
            {
                CurrentDispatcher.Invoke(new Action(() => OpenNewParamTab(SystemSettingEnum.ReturnType.Change)));
                return;
            }

            // 実績確定日がセットされている場合は登録しない
            if (_purchaseBases.confirmed_date != null)
            {
                // A record with a confirmed_date is never posted from this path. The detail tab is
                // opened in its place.
                CurrentDispatcher.Invoke(new Action(() => OpenNewParamTab(SystemSettingEnum.ReturnType.Change)));
                return;
            }

            // Any entry in LostFocusSearchingList blocks the save. The entries are joined with
            // commas, for example "A,B", into the first placeholder of E0054.
            if (this.LostFocusSearchingList.Count() != 0)
            {
                // 体系から「{0}コード{1}」に該当するデータを取得に失敗しました。<br/>関連タブのキャッシュ更新をお願いします。
                List<string> errMsgs = new List<string>();
                errMsgs.Add(ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { string.Join(",", this.LostFocusSearchingList.ToArray()), string.Empty }));
                ShowMessage.ShowMessages(errMsgs);
                return;
            }

            // Status 4 requires the supplier to have an initial balance. IsInitialBalance checks
            // this with a blocking lookup by supplier code.
            if (_purchaseBases.status == 4)
            {
                if (!IsInitialBalance(_purchaseBases.supplier_cd))
                {
                    // 入力された仕入先では初回残高が設定されていないため、登録できません。
                    ShowMessage.ShowErrorMessages(MessageError.E0055, new string[] { "仕入先の初回残高が設定されていないため登録", "" });
                    return;
                }
            }

            // Further status 4 rules follow. Both dates must be present and parseable, and
            // purchase_date must fall after the latest accounts payable close and after the
            // supplier's last payment close.
            if (_purchaseBases.status == 4)
            {
                // 必須項目チェック
                string requiredItemCheck = string.Empty;
                requiredItemCheck = "仕入日 又は　支払予定日";

                DateTime test;
                // Each date is turned into text and parsed back with DateTime.TryParse. A null
                // date fails before any parsing, and either failing date shows E0001 naming both
                // fields.
                if (_purchaseBases.purchase_date == null ||
                    !DateTime.TryParse(_purchaseBases.purchase_date.ToString(), out test) ||
                    _purchaseBases.payment_expected_date == null ||
                    !DateTime.TryParse(_purchaseBases.payment_expected_date.ToString(), out test))
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0001, new string[] { requiredItemCheck });
                    return;
                }

                // 直近の買掛締め日を取得
                Task taskConfirmedDate = Task.Run(async () =>
                {
                    // The lookup runs on a worker thread so that the async call can be waited on
                    // synchronously just below.
                    ConfirmationProcessesServices sw = new ConfirmationProcessesServices();
                    last_confirmed_date = await sw.GetRecentAccountPayableDate();
                });
                // The calling thread blocks for at most TimeoutsEnum.WaitTaskAll milliseconds. If
                // that time runs out, the check below uses whatever value last_confirmed_date
                // already held.
                Task.WaitAll(new Task[] { taskConfirmedDate }, (int)TimeoutsEnum.WaitTaskAll);

                // The test is less-than-or-equal, so a purchase_date on the closing date itself is
                // rejected. Only a later date passes, and a null closing date skips the check.
                if (last_confirmed_date != null && PurchaseBases.purchase_date <= last_confirmed_date)
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0126, new string[] { "購買", Convert.ToDateTime(this.last_confirmed_date).ToString("yyyy/MM/dd"), "買掛締め処理", "仕入日" });
                    return;

                }

                // The cached supplier list is searched first. A missing supplier or a null closing
                // date triggers one full refetch of all suppliers, followed by a second search.
                last_payment_date = _suppliers.Where(x => x.id == _purchaseBases.m_supplier_id).Select(x => x.last_payment_closing_date).FirstOrDefault();

                if (last_payment_date == null)
                {
                    GetMasterInfoSuppliers();
                    last_payment_date = _suppliers.Where(x => x.id == _purchaseBases.m_supplier_id).Select(x => x.last_payment_closing_date).FirstOrDefault();
                }

                // The same less-than-or-equal rule applies here. A purchase dated on the
                // supplier's last payment closing day is rejected with E0126, and a null date
                // skips the check.
                if (last_payment_date != null && PurchaseBases.purchase_date <= last_payment_date)
                {
                    // 仕入日が{0}締日以前です。【{1}、{2}処理】をお願いします。
                    ShowMessage.ShowErrorMessages(MessageError.E0126, new string[] { "仕入先", Convert.ToDateTime(last_payment_date).ToString("yyyy/MM/dd"), "支払締め処理", "仕入日" });
                    return;
                }
            }

            // Starts as None. The save only proceeds if one of the branches below sets Yes, so any
            // other dialog answer leaves the record unsaved.
            DialogResult dialogResult = DialogResult.None;

            _isStatusChangeProcess = false;
            _beforeStatus = initialStatus;
            _afterStatus = PurchaseBases.status;

            // The status change flow runs only when the loaded status was 1 or 2 and the new
            // status is 4. For example, loaded 2 and now 4 gives true, while loaded 4 and now 4
            // gives false. A new record has initialStatus null, and null > 0 evaluates to false.
            if (_beforeStatus > 0 && _beforeStatus != _afterStatus &&
                (_beforeStatus == 1 || _beforeStatus == 2) && _afterStatus == 4)
                _isStatusChangeProcess = true;

            if (_isStatusChangeProcess)
            {
                // 費用登録確認画面
                _isDetailsAddProcess = false;
                // The code reads ReturnModel straight after Raise. It therefore depends on the
                // transition having finished before Raise returns.
                using (Z_7_12ViewModel viewModel = new Z_7_12ViewModel(false, _beforeStatus, _afterStatus, false))
                {
                    this.Messenger.Raise(new Livet.Messaging.TransitionMessage(viewModel, "SaveToCostCommand"));
                    // Only an OK return code leads to the save. Any other code leaves dialogResult
                    // at None, and nothing is posted.
                    if (viewModel.ReturnModel.ReturnCode == (int)Models.Common.CommonPageDataCollection.ReturnCodeClass.OK)
                    {
                        int? dataClass = viewModel.ReturnModel.DataClass as int?;
                        if (dataClass == 1 || dataClass == 2)
                        {
                            _isDetailsAddProcess = true;
                        }
                        dialogResult = DialogResult.Yes;
                    }
                }
            }
            else if (isForceDetail)
            {
                // Save-and-move asks no question when the detail command is visible, which is
                // Search or New mode, or when nothing has changed.
                if (IsVisibilityDetailCommand || !PurchaseBases.IsChanged)
                {
                    dialogResult = DialogResult.Yes;
                }
                else
                {
                    dialogResult = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "購買基本情報", "登録" }, MessageBoxDefaultButton.Button1);
                }
            }
            else
            {
                // Plain save and save-and-close always ask Q0003 unless the status change window
                // has already answered.
                dialogResult = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, new string[] { "購買基本情報", "登録" }, MessageBoxDefaultButton.Button1);
            }

            if (dialogResult == DialogResult.Yes)
            {
                // PurchaseBasesSave repeats the field validation and may number the record. It
                // then posts asynchronously, so this method returns before the result is known.
                PurchaseBasesSave(isForceClose, isForceDetail);
            }
        }

        /// <summary>
        /// 内容を保存する。
        /// </summary>
        private void SaveCommand_Action()
        {
            // Plain save: the tab neither closes nor moves after a successful post.
            SaveButtonAction(false);
        }

        /// <summary>
        /// 内容の保存コマンドが実行可能かを判定します。
        /// </summary>
        private bool SaveCommand_CanExecute()
        {
            // Both checks must hold for the command to be enabled. Changes to the listened fields
            // re-run this check through RaiseCanExecuteChanged.
            return IsCanExecuteSaveCheck() && IsCanControlCheck();
        }
        #endregion

        #region 保存/閉じるコマンド
        /// <summary>
        /// 保存/閉じるコマンド
        /// </summary>
        public ViewModelCommand SaveAndCloseCommand
        {
            get
            {
                if (_saveAndCloseCommand == null)
                {
                    _saveAndCloseCommand = new ViewModelCommand(SaveAndCloseCommand_Action, SaveAndCloseSaveCommand_CanExecute);
                }
                return _saveAndCloseCommand;
            }
        }

        /// <summary>
        /// 内容を保存する。
        /// </summary>
        private void SaveAndCloseCommand_Action()
        {
            // Save-and-close: after a successful post, PurchaseBasesSave closes this tab.
            SaveButtonAction(true);
        }

        /// <summary>
        /// 内容の保存/閉じるコマンドが実行可能かを判定します。
        /// </summary>
        private bool SaveAndCloseSaveCommand_CanExecute()
        {
            // Adds one rule to the plain save check: the view model must not have been opened from
            // a dialog.
            return IsEnabledExtraSaveButton && IsCanExecuteSaveCheck() && IsCanControlCheck();
        }
        #endregion

        #region 保存/移動コマンド
        /// <summary>
        /// 保存/移動コマンド
        /// </summary>
        public ViewModelCommand SaveAndMoveCommand
        {
            get
            {
                if (_saveAndDetailCommand == null)
                {
                    _saveAndDetailCommand = new ViewModelCommand(SaveAndMoveCommand_Action, SaveAndMoveCommand_CanExecute);
                }
                return _saveAndDetailCommand;
            }
        }

        /// <summary>
        /// 内容を保存する。
        /// </summary>
        private void SaveAndMoveCommand_Action()
        {
            // Save-and-move: the detail tab opens after a successful post, or without posting when
            // nothing changed.
            SaveButtonAction(false, true);
        }

        /// <summary>
        /// 内容の保存/移動コマンドが実行可能かを判定します。
        /// </summary>
        private bool SaveAndMoveCommand_CanExecute()
        {
            // This check ignores _isEnableSave and IsEnabledEdit. It needs a valid record within
            // limits, plus either a passing control check or an existing id.
            return IsCanDetailExecuteSaveCheck() && (IsCanControlCheck() || PurchaseBases.id != null);
        }

        /// <summary>
        /// 保存/閉じるボタンの使用可否（ダイアログ表示時は不可）
        /// </summary>
        public bool IsEnabledExtraSaveButton
        {
            get
            {
                // Reads the IsFromDialog flag, so the extra save buttons are disabled whenever the
                // screen is shown as a dialog.
                return !IsFromDialog;
            }
        }

        /// <summary>
        /// 保存が実行可能かを判定します。
        /// </summary>
        private bool IsCanExecuteSaveCheck()
        {
            bool isRegistValid = _purchaseBases.IsRegistValid();
            bool isCanControlLimit = IsCanControlLimitCheck();
            // Both results were computed into locals before this line. IsCanControlLimitCheck
            // therefore runs even when the record is invalid, and the edit flags are checked last.
            return (isRegistValid && _isEnableSave && PurchaseBases.IsEnabledEdit) & isCanControlLimit;
        }

        /// <summary>
        /// 保存/移動が実行可能かを判定します。
        /// </summary>
        private bool IsCanDetailExecuteSaveCheck()
        {
            bool isRegistValid = _purchaseBases.IsRegistValid();
            bool isCanControlLimit = IsCanControlLimitCheck();
            return isRegistValid & isCanControlLimit;
        }

        #endregion

        #region 配送先枝番変化時
        /// <summary>
        /// The user first picks a destination kind in a Z_2_12ViewModel window. The delivery name,
        /// postal code, prefecture and addresses are then filled from the chosen source, and its id
        /// and kind are stored.
        /// </summary>
        public ViewModelCommand SetDTargetCommand
        {
            get
            {
                if (_setDTargetCommand == null)
                {
                    _setDTargetCommand = new ViewModelCommand(() =>
                    {

                        using (Z_2_12ViewModel viewModel = new Z_2_12ViewModel(MyWindowName))
                        {
                            this.Messenger.Raise(new Livet.Messaging.TransitionMessage(viewModel, "SetDTargetCommand"));
                            Models.Common.CommonPageDataCollection model = viewModel.ReturnModel;
                            if (model.ReturnCode == (int)Models.Common.CommonPageDataCollection.ReturnCodeClass.OK)
                            {
                                // DataClass of the first window is read as the kind. Kind 1 copies
                                // the login user's own company at once. Kinds 2 to 4 open a
                                // further picker and copy only on OK. Any other value changes
                                // nothing.
                                switch ((byte?)model.DataClass)
                                {
                                    case (byte)1:// 自社
                                        {
                                            // The own company comes from the login info cached in
                                            // CurrentProperties, so this case makes no API call.
                                            m_own_companies own_company = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_own_company;
                                            DTargetDisp = own_company.company_name_1;
                                            PurchaseBases.d_postal_code = own_company.postal_code;
                                            // Setting SelectedPrefectures also writes
                                            // d_m_prefecture_id through its setter. A prefecture
                                            // id not in the list yields null and leaves the stored
                                            // id unchanged.
                                            SelectedPrefectures = _prefectureList.Where(x => x.id == own_company.m_prefecture_id).FirstOrDefault();
                                            PurchaseBases.d_address_1 = own_company.address_1;
                                            PurchaseBases.d_address_2 = own_company.address_2;
                                            PurchaseBases.d_target_id = own_company.id;
                                            // The kind comes from the first window's DataClass, so
                                            // d_target_type records the chosen kind as 1 to 4.
                                            PurchaseBases.d_target_type = (byte?)model.DataClass;
                                            break;
                                        }
                                    case (byte)2:// 仕入先
                                        {
                                            using (Z_2_1ViewModel viewModel1 = new Z_2_1ViewModel(new m_suppliersCondition(), 0))
                                            {
                                                this.Messenger.Raise(new Livet.Messaging.TransitionMessage(viewModel1, "SuppliersSearchCommand"));
                                                Models.Common.CommonPageDataCollection model1 = viewModel1.ReturnModel;
                                                if (model1.ReturnCode == (int)Models.Common.CommonPageDataCollection.ReturnCodeClass.OK)
                                                {
                                                    // The picker's DataClass is cast directly, so it
                                                    // must hold an m_suppliers object whenever the
                                                    // return code is OK.
                                                    m_suppliers supplier = (m_suppliers)model1.DataClass;
                                                    DTargetDisp = supplier.supplier_name;
                                                    PurchaseBases.d_postal_code = supplier.postal_code;
                                                    SelectedPrefectures = _prefectureList.Where(x => x.id == supplier.m_prefecture_id).FirstOrDefault();
                                                    PurchaseBases.d_address_1 = supplier.address_1;
                                                    PurchaseBases.d_address_2 = supplier.address_2;
                                                    PurchaseBases.d_target_id = supplier.id;
                                                    PurchaseBases.d_target_type = (byte?)model.DataClass;
                                                }
                                            }
                                            break;
                                        }
                                    case (byte)3:// 物件
                                        {
                                            using (Z_2_4ViewModel viewModel2 = new Z_2_4ViewModel(new m_propertiesCondition(), 0))
                                            {
                                                this.Messenger.Raise(new Livet.Messaging.TransitionMessage(viewModel2, "PropertySearchCommand"));
                                                Models.Common.CommonPageDataCollection model2 = viewModel2.ReturnModel;
                                                if (model2.ReturnCode == (int)Models.Common.CommonPageDataCollection.ReturnCodeClass.OK)
                                                {
                                                    // Same pattern as the supplier case, using the
                                                    // property picker's result for the name and address
                                                    // fields.
                                                    m_properties proprty = (m_properties)model2.DataClass;
                                                    DTargetDisp = proprty.property_name;
                                                    PurchaseBases.d_postal_code = proprty.postal_code;
                                                    SelectedPrefectures = _prefectureList.Where(x => x.id == proprty.m_prefecture_id).FirstOrDefault();
                                                    PurchaseBases.d_address_1 = proprty.address_1;
                                                    PurchaseBases.d_address_2 = proprty.address_2;
                                                    PurchaseBases.d_target_id = proprty.id;
                                                    PurchaseBases.d_target_type = (byte?)model.DataClass;
                                                }
                                            }
                                            break;
                                        }
                                    case (byte)4:// 部門
                                        {
                                            using (Z_2_10ViewModel viewModel3 = new Z_2_10ViewModel(new m_departmentsCondition(), 0))
                                            {
                                                this.Messenger.Raise(new Livet.Messaging.TransitionMessage(viewModel3, "DepartmentSearchCommand"));
                                                Models.Common.CommonPageDataCollection model3 = viewModel3.ReturnModel;
                                                if (model3.ReturnCode == (int)Models.Common.CommonPageDataCollection.ReturnCodeClass.OK)
                                                {
                                                    // Same pattern again, using the picked department's
                                                    // name, postal code, prefecture and addresses.
                                                    m_departments department = (m_departments)model3.DataClass;
                                                    DTargetDisp = department.department_name;
                                                    PurchaseBases.d_postal_code = department.postal_code;
                                                    SelectedPrefectures = _prefectureList.Where(x => x.id == department.m_prefecture_id).FirstOrDefault();
                                                    PurchaseBases.d_address_1 = department.address_1;
                                                    PurchaseBases.d_address_2 = department.address_2;
                                                    PurchaseBases.d_target_id = department.id;
                                                    PurchaseBases.d_target_type = (byte?)model.DataClass;
                                                }
                                            }
                                            break;
                                        }
                                }
                            }
                        }
                    }
                     );

                }
                return _setDTargetCommand;
            }
        }
        #endregion

        #region 削除コマンド
        /// <summary>
        /// 削除コマンド
        /// </summary>
        public ViewModelCommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new ViewModelCommand(() =>
                    {
                        AddOperationLog(MyWindowName, "Delete", FormTitle + "削除");
                        // The delete itself asks for confirmation and runs asynchronously in
                        // PurchaseBasesDelete, after this operation log entry is written.
                        PurchaseBasesDelete();
                    }, DeleteCommand_CanExecute);
                }
                return _deleteCommand;
            }
        }

        /// <summary>
        /// 削除コマンドが実行可能かを判定します。
        /// </summary>
        /// <returns></returns>
        private bool DeleteCommand_CanExecute()
        {
            // Deletion is allowed whenever the control check passes. The IsEnableDelete flag
            // controls the button separately through binding.
            return IsCanControlCheck();
        }
        #endregion

        #region  閉じるコマンド
        /// <summary>
        /// 閉じるコマンド
        /// </summary>
        public ViewModelCommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new ViewModelCommand(() =>
                    {
                        // The return value is published before closing, so the caller sees 9
                        // unless a save succeeded earlier in this session.
                        SetReturnProperty(_returnType, ProcessingFlag);

                        // New and Search tabs close under MyWindowName, and every other mode
                        // closes under ReferenceWindowName.
                        if (ProcessingFlag == (int)ProcessingFlagsEnum.New || ProcessingFlag == (int)ProcessingFlagsEnum.Search)
                            CloseClick(MyWindowName);
                        else
                            CloseClick(ReferenceWindowName);
                    });
                }
                return _closeCommand;
            }
        }
        #endregion

        /// <summary>
        /// 編集中かを判定する。
        /// </summary>
        /// <returns></returns>
        public override bool IsEditing()
        {
            // OpenNewParamTab uses this check to ask before leaving a tab with unsaved edits. A
            // null record counts as not editing.
            return _purchaseBases != null && _purchaseBases.IsChanged;
        }

        /// <summary>
        /// ファイル添付コマンド
        /// </summary>
        public ListenerCommand<SystemSettingEnum.ReturnType> FileAttachmentCommand
        {
            get
            {
                if (_fileAttachmentCommand == null)
                {
                    // The record is re-read by id. Files are attached only if the server's
                    // identifying code still equals the one on screen: purchase_code when
                    // folder_code_flag is 1, purchase_manage_code when it is 0. Other cases show
                    // E0133. A status other than 200 does nothing.
                    _fileAttachmentCommand = new ListenerCommand<SystemSettingEnum.ReturnType>(async returnType =>
                    {
                        IsBusy = true;
                        PurchaseBaseServices services = new PurchaseBaseServices();
                        ApiResultModel result = await services.GetPurchaseBaseOfDetailByIdAsync(PurchaseBases.id.Value);
                        // Busy is cleared before the result is examined, so the attachment window
                        // or the error appears with the screen already free.
                        IsBusy = false;
                        if (result.StatusCode == 200)
                        {
                            PurchaseBases purchaseBase = JsonConvert.DeserializeObject<PurchaseBases>(result.ResponseBody);
                            m_system_settings systemSetting = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_system_setting;
                            if (systemSetting.folder_code_flag == 1 && purchaseBase.purchase_code == PurchaseBases.purchase_code)
                            {
                                FileAttach(PurchaseBases.purchase_code, MyWindowName);
                            }
                            else if (systemSetting.folder_code_flag == 0 && purchaseBase.purchase_manage_code == PurchaseBases.purchase_manage_code)
                            {
                                FileAttach(PurchaseBases.purchase_manage_code, MyWindowName);
                            }
                            else
                            {
                                CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowErrorMessages(MessageError.E0133)));
                            }
                        }
                    });
                }
                return _fileAttachmentCommand;
            }
        }
        /// <summary>
        /// スキャナ保存
        /// </summary>
        public ViewModelCommand ScanCommand
        {
            get
            {
                if (_scanCommand == null)
                {
                    _scanCommand = new ViewModelCommand(() =>
                    {
                        AddOperationLog(MyWindowName, "Scan", FormTitle + "スキャナ保存");
                        OpenRefScanWindow();
                    });
                }
                return _scanCommand;
            }
        }
        /// <summary>
        /// Chooses one of three outcomes from the login contract. Negative additional_capacity
        /// shows Z_10ViewModel with status 0. A capacity_limit equal to Exceeded shows it with
        /// status 1. Otherwise the user chooses between a new scan and a reference search.
        /// </summary>
        private void OpenRefScanWindow()
        {
            PostalCodeCondition condition = new PostalCodeCondition();
            //チェック結果
            int paramStatus = 0;

            // A missing login info or contract gives null here, and the ?? 0 below turns that into
            // 0. The negative-capacity branch is then skipped.
            m_contracts contracts = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_contract;

            //電帳法追加容量が0未満
            if ((contracts?.additional_capacity ?? 0) < 0)
            {
                using (Z_10ViewModel viewModel = new Z_10ViewModel(paramStatus))
                {
                    this.Messenger.Raise(new Livet.Messaging.TransitionMessage(viewModel, "ScanSureCommand"));
                }
            }
            else
            {
                if (contracts?.capacity_limit == (byte)ContainerCapacityExceeded.Exceeded)
                {
                    paramStatus = 1;
                    using (Z_10ViewModel viewModel = new Z_10ViewModel(paramStatus))
                    {
                        this.Messenger.Raise(new Livet.Messaging.TransitionMessage(viewModel, "ScanSureCommand"));
                    }
                }
                else
                {
                    // Yes opens a new storage record prefilled from this purchase. Any other
                    // answer opens the search tab through OpenElectronic.
                    if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q9999, new string[] { "新規作成時は「はい」\r\n参照検索時は「いいえ」\r\nを押下してください。" }) == DialogResult.Yes)
                    {
                        // The storage record takes the purchase id, code and name with
                        // document_type "purchasing", plus the supplier and staff ids, codes and
                        // names as shown on screen, whether saved or not.
                        t_electric_storages electricStorage = new t_electric_storages()
                        {
                            document_id = PurchaseBases.id,
                            document_no = PurchaseBases.purchase_code,
                            document_name = PurchaseBases.purchase_name,
                            document_type = "purchasing", // 購買
                            supplier_id = PurchaseBases.m_supplier_id,
                            supplier_cd = PurchaseBases.supplier_cd,
                            supplier_name = PurchaseBases.supplier_name,
                            staff_id = PurchaseBases.m_own_company_staff_id,
                            staff_cd = PurchaseBases.staff_cd,
                            staff_name = PurchaseBases.staff_name
                        };

                        using (M_5ViewModel viewModel = new M_5ViewModel(electricStorage))
                        {
                            this.Messenger.Raise(new Livet.Messaging.TransitionMessage(viewModel, "ScanCommand"));
                        }
                    }
                    else
                    {
                        OpenElectronic();
                    }
                }
            }
        }

        public void OpenElectronic()
        {
            // Nothing opens while a load or save is running.
            if (IsBusy)
                return;

            try
            {
                // タブ起ち上げ用の必要項目を設定。
                this.openParam = new OpenWindowParameter
                {
                    windowName = "M_1",
                };

                if (String.IsNullOrEmpty(openParam.windowName))
                {
                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                }

                // 遷移先パラメータの取得。
                Type viewModelType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");

                // ビュー
                Type viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                // Activator.CreateInstance chooses the constructor at run time from these argument
                // types. The order must therefore match an M_1ViewModel constructor that takes a
                // BudgetControl and a string.
                object[] args = new object[] { M_1ViewModel.BudgetControl.Default, PurchaseBases.purchase_code };
                var view = (M_1Window)Activator.CreateInstance(viewType);

                var viewModel = Activator.CreateInstance(viewModelType, BindingFlags.CreateInstance, null, args, null);
                view.DataContext = viewModel;
                // Opens the view as a tab under the name "M_1", passing true as the third
                // argument.
                OpenTabWithParam(openParam.windowName, view, true);
            }
            catch (Exception e)
            {
                // ログ
                Logger.Error(e.StackTrace + ":" + e.Message);
            }
        }
        #region 案件検索
        /// <summary>
        /// 案件コードの横の「案件検索」ボタンを押すと動くコマンド
        /// </summary>
        public ViewModelCommand ProjectSearchCommand
        {
            get
            {
                if (_projectSearchCommand == null)
                {
                    _projectSearchCommand = new ViewModelCommand(() =>
                    {
                        // The busy guard keeps the picker chain from opening while a load or save
                        // is still changing the record.
                        if (IsBusy) return;
                        ProjectSearch();
                    },
 () => IsCanControlCheckF_1_1());
                }
                return _projectSearchCommand;
            }
        }

        // 案件検索が実行可能かを判定する。
        private bool IsCanControlCheckF_1_1()
        {
            // The command is enabled exactly when IsReadOnlyControl returns true for "F_1_1".
            return PeldeRel.Helpers.ControlAuthority.IsReadOnlyControl("F_1_1");
        }


        /// <summary>
        /// 購買の案件管理コードに入力したコードから、案件のデータを取ってくる。
        /// </summary>
        public void ProjectSearch()
        {
            // Runs a chain of windows. A Z_3_1ViewModel search seeded with schedule_project_code
            // returns project bases. F_1_1ViewModel returns ProjectSlipCostDetailsOrderF11
            // records. Those become detail rows passed to a new F_2 tab, while cost details and
            // per-project histories are posted in the background.
            AddOperationLog(MyWindowName, "Search", FormTitle + "案件検索");
            t_project_basesCondition condition = new t_project_basesCondition
            {
                project_code = PurchaseBases.schedule_project_code
            };

            using (Z_3_1ViewModel viewModel = new Z_3_1ViewModel(condition, 0,0))
            {
                this.Messenger.Raise(new Livet.Messaging.TransitionMessage(viewModel, "ProjectSearchCommand"));
                int? returnCode = viewModel.ReturnModel.ReturnCode;
                // Cancel ends the search at once. Any code other than OK also falls through
                // without change.
                if (returnCode == (int)Models.Common.CommonPageDataCollection.ReturnCodeClass.Cancel)
                    return;
                if (returnCode == (int)Models.Common.CommonPageDataCollection.ReturnCodeClass.OK)
                {
                    List<t_project_bases> projectList = (List<t_project_bases>)viewModel.ReturnModel.DataClass;
                    // An empty project list skips the second window, and nothing else happens.
                    if (projectList.Count > 0)
                    {
                        using (F_1_1ViewModel viewModel1 = new F_1_1ViewModel(projectList))
                        {
                            this.Messenger.Raise(new Livet.Messaging.TransitionMessage(viewModel1, "CostOrderOpenCommand"));
                            int? returnCode1 = viewModel1.ReturnModel.ReturnCode;
                            if (returnCode1 == (int)Models.Common.CommonPageDataCollection.ReturnCodeClass.Cancel)
                                return;
                            if (returnCode1 == (int)Models.Common.CommonPageDataCollection.ReturnCodeClass.OK)
                            {
                                List<ProjectSlipCostDetailsOrderF11> slipCostDetailsOrders = (List<ProjectSlipCostDetailsOrderF11>)viewModel1.ReturnModel.DataClass;

                                // 原価注文書明細からF_2の明細情報へ引き継ぐ。
                                // タブ起ち上げ用の必要項目を設定。
                                this.openParam.windowName = DetailsWindowName;

                                if (String.IsNullOrEmpty(openParam.windowName))
                                {
                                    throw new ArgumentException("新規で開くWindow名が未設定です！！");
                                }
                                // 遷移先パラメータの取得。
                                Type viewModelType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");

                                // ビュー
                                Type viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                                // Both lists are filled in step, so position i in each belongs to
                                // the same source record.
                                List<t_project_slip_details> projectSlipCostDetails = new List<t_project_slip_details>();
                                List<int?> _slipCostDetailsOrders = new List<int?>();
                                // row_number is 1-based. For example, three source records produce
                                // rows 1, 2 and 3 in the order the second window returned them.
                                int rowCount = 0;

                                foreach (var f11Record in slipCostDetailsOrders)
                                {
                                    // Each row is a non-heading line with name_type 0 and
                                    // display_flag 1. product_cd_standard is copied into standard,
                                    // and every other field is copied from the field of the same
                                    // name.
                                    t_project_slip_details projectSlipCostDetail = new t_project_slip_details()
                                    {
                                        t_project_base_id = f11Record.t_project_base_id,
                                        project_code = f11Record.project_code,
                                        row_number = rowCount + 1,
                                        heading_flag = false,
                                        name_type = 0,
                                        event_place = f11Record.event_place,
                                        place = f11Record.place,
                                        product_cd = f11Record.product_cd,
                                        maker_cd = f11Record.maker_cd,
                                        maker_name = f11Record.maker_name,
                                        m_product_id = f11Record.m_product_id,
                                        product_name = f11Record.product_name,
                                        standard = f11Record.product_cd_standard,
                                        m_variety_id = f11Record.m_variety_id,
                                        m_variety_name = f11Record.m_variety_name,
                                        quantity = f11Record.quantity,
                                        unit_name = f11Record.unit_name,
                                        price = f11Record.price,
                                        amount = f11Record.amount,
                                        remark = f11Record.remark,
                                        retail_price_unit_price = f11Record.retail_price_unit_price,
                                        tax_classification = f11Record.tax_classification,
                                        rate = f11Record.rate,
                                        m_tax_id = f11Record.m_tax_id,
                                        tax_rate = f11Record.tax_rate,
                                        court_productivity_rate = f11Record.court_productivity_rate,
                                        tax_amount = f11Record.tax_amount,
                                        display_flag = 1

                                    };
                                    projectSlipCostDetails.Add(projectSlipCostDetail);
                                    // cost_detail_id values are collected so that the background
                                    // update can mark those cost details for the current supplier.
                                    _slipCostDetailsOrders.Add(f11Record.cost_detail_id);
                                    rowCount++;
                                }

                                // The supplier sent with the update is the one currently on
                                // screen, whether or not it has been saved.
                                var suppliers = new m_suppliers()
                                {
                                    id = _purchaseBases.m_supplier_id,
                                    supplier_cd = _purchaseBases.supplier_cd,
                                    supplier_name = _purchaseBases.supplier_name
                                };


                                var servicesP = new ProjectDetailServices();

                                // The update runs on an unawaited worker task. The tab opening
                                // below neither waits for it nor sees its outcome.
                                Task.Run(async () =>
                                {
                                    //登録処理(原価注文書明細登録処理)
                                    await servicesP.PostSlipCostDetailUpdateAsync(_slipCostDetailsOrders, suppliers);
                                });

                                // 発行履歴を案件ごとに登録する。
                                var slipOrderHistorys =
                                    from g in projectSlipCostDetails
                                    group g by g.t_project_base_id into x
                                    select new
                                    {
                                        // Rows are grouped by project base id, and each group
                                        // yields its row count and the sum of amount. For example,
                                        // rows for projects A, A and B with amounts 100, 200 and
                                        // 50 give A with count 2 and 300, and B with count 1 and
                                        // 50.
                                        t_project_base_id = x.Key,
                                        count = x.Count(),
                                        amount = x.Sum(y => y.amount)
                                    };

                                foreach (var val in slipOrderHistorys)
                                {
                                    // One history is written per project. It carries the local
                                    // DateTime.Now and the current purchase id, code and supplier.
                                    t_project_slip_order_histories _slipOrderHistory = new t_project_slip_order_histories()
                                    {
                                        t_project_base_id = val.t_project_base_id,
                                        handover_time = DateTime.Now,
                                        t_purchase_base_id = _purchaseBases.id,
                                        purchase_code = _purchaseBases.purchase_code,
                                        purchase_supplier_id = _purchaseBases.m_supplier_id,
                                        purchase_supplier_name = _purchaseBases.supplier_name,
                                        col_count = val.count,
                                        amount = val.amount
                                    };
                                    // Each history is posted in its own unawaited task, so the
                                    // posts can finish in any order.
                                    Task.Run(async () =>
                                    {
                                        await servicesP.PostSlipOrderHistoryAsync(_slipOrderHistory);
                                    });
                                }


                                // The fourth argument, the prepared rows, selects an F_2ViewModel
                                // constructor that takes the detail list alongside the Reference
                                // flag, the id and the window name.
                                object[] args = new object[] { (int)ProcessingFlagsEnum.Reference, PurchaseBases.id, MyWindowName, projectSlipCostDetails };

                                var view = (F_2Window)Activator.CreateInstance(viewType);
                                var f2ViewModel = Activator.CreateInstance(viewModelType, BindingFlags.CreateInstance, null, args, null);

                                // If the new view model reports that it did not initialize, no tab
                                // opens and the current tab stays. The background posts started
                                // above still run.
                                if (((F_2ViewModel)f2ViewModel).IsInitialize)
                                {
                                    view.DataContext = f2ViewModel;


                                    // The selected tab is remembered before the new tab opens, so
                                    // that it can be removed once the new one replaces it.
                                    List<TabItemEx> getDeleteTabItemExList = null;
                                    // 転記元のタブをテンポラリーで格納
                                    getDeleteTabItemExList = ViewModelBase.Tabs.Where(w => w.IsSelected == true).ToList();

                                    // The new tab is taken to be the last entry in Tabs and is
                                    // selected explicitly.
                                    OpenTabWithParam(openParam.windowName, view, false, _purchaseBases.id, _purchaseBases.purchase_name);
                                    // 該当タブを選択
                                    ViewModelBase.Tabs[ViewModelBase.Tabs.Count - 1].IsSelected = true;


                                    // テンポラリーに取得したタブ情報を削除
                                    if (getDeleteTabItemExList != null &&
                                        getDeleteTabItemExList != null &&
                                        getDeleteTabItemExList.Count() > 0)
                                    {
                                        foreach (TabItemEx delTabIndex in getDeleteTabItemExList)
                                        {
                                            // The loop breaks after the first removal, so at most
                                            // one remembered tab is closed.
                                            ViewModelBase.Tabs.RemoveAt(ViewModelBase.Tabs.IndexOf(delTabIndex));
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #endregion

        #region EVENTS

        /// <summary>
        /// 郵便番号検索コマンド
        /// </summary>
        public ViewModelCommand PostalCodesSearchCommand
        {
            get
            {
                if (_postalCodesSearchCommand == null)
                {
                    _postalCodesSearchCommand = new ViewModelCommand(() =>
                    {
                        AddOperationLog(MyWindowName, "Search", FormTitle + "郵便番号検索");
                        // Opens the postal code picker. On OK, OpenRefPostalCodesWindow copies its
                        // result into the delivery fields.
                        OpenRefPostalCodesWindow();
                    });
                }
                return _postalCodesSearchCommand;
            }
        }

        /// <summary>
        /// 郵便番号存在チェック
        /// </summary>
        public ViewModelCommand ExistsPostsCommand
        {
            get
            {
                if (_existsPostsCommand == null)
                {
                    _existsPostsCommand = new ViewModelCommand(() =>
                    {
                        if (IsBusy) return;

                        // Does nothing while busy. SetPostalCodesData checks IsBusy again itself.
                        SetPostalCodesData();
                    });
                }
                return _existsPostsCommand;
            }
        }

        /// <summary>
        /// ローデド
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    // Runs when the view loads and reads the system settings from the login info.
                    // They decide project, department and property visibility and the four
                    // aggregate titles, and the area heights are recomputed afterwards. Without
                    // "LoginInfo" in CurrentProperties, nothing happens.
                    _loadedCommand = new ViewModelCommand(() =>
                    {
                        if (PeldeRelWindow.CurrentProperties.Contains("LoginInfo"))
                        {
                            m_system_settings systeminfo = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_system_setting;
                            if (systeminfo != null)
                            {
                                // The project code is enabled only when cost_function_flag equals
                                // CurrentUsageStatus.Estimate and the mode is neither Search nor
                                // New.
                                IsProjectEnable = systeminfo.cost_function_flag == (int)CurrentUsageStatus.Estimate;
                                if (IsProjectEnable)
                                {
                                    if (ProcessingFlag == (int)ProcessingFlagsEnum.Search || ProcessingFlag == (int)ProcessingFlagsEnum.New)
                                    {
                                        IsProjectEnable = false;
                                    }
                                }

                                IsDepartmentVisible = systeminfo.department_flag == (int)CurrentUsageStatus.Estimate;
                                // Property rows stay hidden whenever IsAllIndustryVisible is true,
                                // whatever property_management_flag says.
                                IsPropertyVisible = !IsAllIndustryVisible && systeminfo.property_management_flag == (int)CurrentUsageStatus.Estimate;
                                // The loop index is 1-based so it can build the property name, and
                                // the array slot is i - 1. For example, i = 3 reads
                                // slip_header_aggregate_name3 into slot 2.
                                for (int i = 1; i <= 4; i++)
                                {
                                    // The four aggregate titles are read by reflection from
                                    // slip_header_aggregate_name1 to slip_header_aggregate_name4.
                                    // A null value leaves the title null.
                                    SlipHeaderAggregateTitle[i - 1] = systeminfo.GetType().GetProperty("slip_header_aggregate_name" + i).GetValue(systeminfo)?.ToString();
                                }
                            }
                            // Runs even when m_system_setting is null, using the visibility flags
                            // as they currently stand.
                            BaseVisibleHeight();
                            // The array was changed in place rather than replaced, so its setter
                            // never ran. The change notification is therefore raised here by hand.
                            RaisePropertyChanged(nameof(SlipHeaderAggregateTitle));
                        }
                    });
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// マスタ情報を更新する。
        /// </summary>
        private void GetMasterInfo()
        {
            // The record is searched only when at least one supplier was loaded. Otherwise busy is
            // cleared, and no record is fetched or given defaults.
            GetMasterInfoSuppliers();
            if (_suppliers.Count() > 0)
            {
                // 一覧情報を取得する。
                PurchaseBasesSearch();
            }
            else
            {
                IsBusy = false;
            }
        }

        private void GetMasterInfoSuppliers()
        {
            // Runs on the thread that calls it. On the Initialize path, that is the continuation
            // thread of GetComboBoxSource.
            var supplier = new SupplierServices();
            ApiResultModel supplierResult = new ApiResultModel();
            var supplierparam = new Models.Conditions.m_suppliersCondition();

            var task = Task.Run(async () => {
                supplierResult = await supplier.GetSuppliersAllAsync(supplierparam, null);
                // A null body or the text "[]" keeps the previous list. Only a non-empty response
                // replaces _suppliers.
                if (supplierResult != null && supplierResult.ResponseBody != null && !"[]".Equals(supplierResult.ResponseBody))
                {
                    _suppliers = JsonConvert.DeserializeObject<List<m_suppliers>>(supplierResult.ResponseBody);
                }
            });
            // Blocks for at most TimeoutsEnum.WaitTaskAll milliseconds. If the wait ends first,
            // the task can still replace _suppliers later.
            Task.WaitAll(new Task[] { task }, (int)TimeoutsEnum.WaitTaskAll);
        }
        /// <summary>
        /// ComboBoxソース取得
        /// </summary>
        private void GetComboBoxSource()
        {
            // The prefecture fetch runs first. Its continuation moves on to GetMasterInfo, which
            // in turn loads suppliers and then the record.
            CommonUtility util = new CommonUtility();
            Task taskPrefectures = Task.Run(async () =>
            {
                PrefecturesList = await util.GetMPrefectureListAsync(true);
            });
            // Task.WhenAll over one task only gives a place to attach the continuation.
            // IsCompleted is also true for faulted tasks, so the IsFaulted test inside decides the
            // branch.
            Task.WhenAll(new Task[] { taskPrefectures }).ContinueWith((result) =>
            {
                if (result.IsCompleted)
                {
                    if (result.IsFaulted)
                    {
                        // A faulted fetch shows E0033 on the UI thread and clears busy. Suppliers
                        // and the record are then never loaded.
                        CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowErrorMessages(MessageError.E0033, new string[] { "都道府県のリスト取得" })));
                        IsBusy = false;
                        return;
                    }
                    // マスタ情報を更新する。
                    GetMasterInfo();
                }
            });
        }

        /// <summary>
        /// 都道府県リスト
        /// </summary>
        public List<m_prefectures> PrefecturesList
        {
            get
            {
                return _prefectureList;
            }
            set
            {
                // The comparison is by reference, so assigning the same list instance raises no
                // notification.
                if (_prefectureList == value)
                    return;

                _prefectureList = value;

                RaisePropertyChanged(nameof(PrefecturesList));
            }
        }

        /// <summary>
        /// 選択している都道府県
        /// </summary>
        public m_prefectures SelectedPrefectures
        {
            get
            {
                return _selectedPrefectures;
            }
            set
            {
                if (_selectedPrefectures == value)
                    return;

                _selectedPrefectures = value;

                // A null selection leaves d_m_prefecture_id as it was. A real prefecture writes
                // its id after a cast to byte.
                if (value != null)
                {
                    _purchaseBases.d_m_prefecture_id = (byte)value.id;
                }

                RaisePropertyChanged(nameof(SelectedPrefectures));
            }
        }

        /// <summary>
        /// 集計タイプ1消去コマンド
        /// </summary>
        public ViewModelCommand EraseAggregate1Command
        {
            get
            {
                if (_eraseAggregate1Command == null)
                {
                    _eraseAggregate1Command = new ViewModelCommand(() =>
                    {
                        // All four aggregate erase commands and EraseTargetCommand do nothing
                        // while IsBusy is true.
                        if (!IsBusy)
                        {
                            EraseAggregate1();
                        }
                    }
                    );
                }
                return _eraseAggregate1Command;
            }
        }

        /// <summary>
        /// 集計タイプ2消去コマンド
        /// </summary>
        public ViewModelCommand EraseAggregate2Command
        {
            get
            {
                if (_eraseAggregate2Command == null)
                {
                    _eraseAggregate2Command = new ViewModelCommand(() =>
                    {
                        if (!IsBusy)
                        {
                            EraseAggregate2();
                        }
                    }
                    );
                }
                return _eraseAggregate2Command;
            }
        }

        /// <summary>
        /// 集計タイプ3消去コマンド
        /// </summary>
        public ViewModelCommand EraseAggregate3Command
        {
            get
            {
                if (_eraseAggregate3Command == null)
                {
                    _eraseAggregate3Command = new ViewModelCommand(() =>
                    {
                        if (!IsBusy)
                        {
                            EraseAggregate3();
                        }
                    }
                    );
                }
                return _eraseAggregate3Command;
            }
        }

        /// <summary>
        /// 集計タイプ4消去コマンド
        /// </summary>
        public ViewModelCommand EraseAggregate4Command
        {
            get
            {
                if (_eraseAggregate4Command == null)
                {
                    _eraseAggregate4Command = new ViewModelCommand(() =>
                    {
                        if (!IsBusy)
                        {
                            EraseAggregate4();
                        }
                    }
                    );
                }
                return _eraseAggregate4Command;
            }
        }

        /// <summary>
        /// 宛先消去コマンド
        /// </summary>
        public ViewModelCommand EraseTargetCommand
        {
            get
            {
                if (_eraseTargetCommand == null)
                {
                    _eraseTargetCommand = new ViewModelCommand(() =>
                    {
                        if (!IsBusy)
                        {
                            EraseTarget();
                        }
                    }
                    );
                }
                return _eraseTargetCommand;
            }
        }

        /// <summary>
        /// 集計タイプ1を消去する。
        /// </summary>
        private void EraseAggregate1()
        {
            // Clearing sets the type to 0 rather than null, the same value SupplierUpdateAction
            // stores when the supplier has no category. The other three erase methods follow the
            // same rule.
            _purchaseBases.aggregate_type_1 = 0;
            _purchaseBases.aggregate_type_name_1 = String.Empty;
        }

        /// <summary>
        /// 集計タイプ2を消去する。
        /// </summary>
        private void EraseAggregate2()
        {
            _purchaseBases.aggregate_type_2 = 0;
            _purchaseBases.aggregate_type_name_2 = String.Empty;
        }

        /// <summary>
        /// 集計タイプ3を消去する。
        /// </summary>
        private void EraseAggregate3()
        {
            _purchaseBases.aggregate_type_3 = 0;
            _purchaseBases.aggregate_type_name_3 = String.Empty;
        }

        /// <summary>
        /// 集計タイプ4を消去する。
        /// </summary>
        private void EraseAggregate4()
        {
            _purchaseBases.aggregate_type_4 = 0;
            _purchaseBases.aggregate_type_name_4 = String.Empty;
        }

        /// <summary>
        /// 宛先を消去する。
        /// </summary>
        private void EraseTarget()
        {
            // Only the display text, target id and kind are cleared. The postal code, prefecture
            // and addresses copied with the target stay as they are.
            DTargetDisp = String.Empty;
            _purchaseBases.d_target_id = null;
            _purchaseBases.d_target_type = null;
        }
        #endregion

        #region Events
        /// <summary>
        /// 「登録」「閉じて登録」「登録して移動」が利用可能かを再判定させるメソッド
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            // Only the three save commands are refreshed here. The PurchaseBases setter refreshes
            // the delete command separately.
            SaveCommand.RaiseCanExecuteChanged();
            SaveAndCloseCommand.RaiseCanExecuteChanged();
            SaveAndMoveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Viewで利用するVMで管理しているプロパティをセットする。
        /// </summary>
        private void SetListener()
        {
            // Viewで利用するVMで管理しているプロパティが更新された時に呼びたいメソッドをセットする。
            PropertyChangedEventListener listener = new PropertyChangedEventListener(_purchaseBases);
            // Every call creates a new listener bound to the current _purchaseBases instance. It
            // must run again whenever PurchaseBases is replaced, or edits to the new record will
            // not re-evaluate the save commands.
            listener.RegisterHandler(() => _purchaseBases.purchase_name, (s, e) => RaiseCanExecuteChanged());
            listener.RegisterHandler(() => _purchaseBases.purchase_manage_code, (s, e) => RaiseCanExecuteChanged());
            listener.RegisterHandler(() => _purchaseBases.supplier_cd, (s, e) => RaiseCanExecuteChanged());
            listener.RegisterHandler(() => _purchaseBases.c_staff_cd, (s, e) => RaiseCanExecuteChanged());
            listener.RegisterHandler(() => _purchaseBases.property_code, (s, e) => RaiseCanExecuteChanged());
            listener.RegisterHandler(() => _purchaseBases.d_supplier_cd, (s, e) => RaiseCanExecuteChanged());
            listener.RegisterHandler(() => _purchaseBases.department_cd, (s, e) => RaiseCanExecuteChanged());
            listener.RegisterHandler(() => _purchaseBases.staff_cd, (s, e) => RaiseCanExecuteChanged());
            listener.RegisterHandler(() => _purchaseBases.d_postal_code, (s, e) => RaiseCanExecuteChanged());
            listener.RegisterHandler(() => _purchaseBases.d_m_prefecture_id, (s, e) => RaiseCanExecuteChanged());
            listener.RegisterHandler(() => _purchaseBases.d_address_1, (s, e) => RaiseCanExecuteChanged());
            listener.RegisterHandler(() => _purchaseBases.d_address_2, (s, e) => RaiseCanExecuteChanged());
            listener.RegisterHandler(() => _purchaseBases.memo, (s, e) => RaiseCanExecuteChanged());
            // Edits to status, purchase_date, order_date and order_cancel_date also set
            // _isEnableSave back to true. This lifts a lock applied by SetPurchaseBases until the
            // next load.
            listener.RegisterHandler(() => _purchaseBases.status, (s, e) => { RaiseCanExecuteChanged(); _isEnableSave = true; });
            listener.RegisterHandler(() => _purchaseBases.payment_expected_date, (s, e) => RaiseCanExecuteChanged());
            // A purchase_date change also recomputes payment_expected_date from the supplier's
            // closing rules.
            listener.RegisterHandler(() => _purchaseBases.purchase_date, (s, e) => { RaiseCanExecuteChanged(); _isEnableSave = true; InitializePaymentExpectedDate(); });
            listener.RegisterHandler(() => _purchaseBases.order_date, (s, e) => { RaiseCanExecuteChanged(); _isEnableSave = true; });
            listener.RegisterHandler(() => _purchaseBases.order_cancel_date, (s, e) => { RaiseCanExecuteChanged(); _isEnableSave = true; });
            // A supplier change does four things. It refreshes the closing-date cache, recomputes
            // the expected payment date and pulls in the supplier's own company staff. It also
            // locks the code box when an id above 0 is set.
            listener.RegisterHandler(() => _purchaseBases.m_supplier_id, (s, e) =>
            { RaiseCanExecuteChanged(); SearchLastClosingDate(); InitializePaymentExpectedDate(); SetOwnCompanyStaffFromSupplier();
                // A null supplier id compares false against 0. Clearing the supplier therefore
                // unlocks the code box again.
                if (_purchaseBases.m_supplier_id > 0)
                {
                    IsCodeEnable = false;
                }
                else
                {
                    IsCodeEnable = true;
                }
            });

        }
        // 仕入先の自社担当者を購買の担当者に設定する。
        private void SetOwnCompanyStaffFromSupplier()
        {
            // Runs on an unawaited worker task. It reads the supplier by id, then the staff named
            // in s_m_own_company_staff_id, and copies that staff's id, code, name and department
            // onto the record. A status other than 200 at either step leaves the fields unchanged.
            if (PurchaseBases.m_supplier_id != null)
            {
                Task.Run(async () =>
                {
                    IsBusy = true;
                    try
                    {
                        SupplierServices supplierServices = new SupplierServices();
                        ApiResultModel result = await supplierServices.GetSuppliersByIdAsync((int)PurchaseBases.m_supplier_id);
                        if (result.StatusCode == 200)
                        {
                            m_suppliers suppliers = JsonConvert.DeserializeObject<m_suppliers>(result.ResponseBody);
                            if (suppliers.s_m_own_company_staff_id != null)
                            {
                                OwnCompanyStaffServices services = new OwnCompanyStaffServices();
                                result = await services.GetOwnCompanyStaffsByIdAsync((int)suppliers.s_m_own_company_staff_id);
                                if (result.StatusCode == 200)
                                {
                                    m_own_company_staffs staff = JsonConvert.DeserializeObject<m_own_company_staffs>(result.ResponseBody);
                                    // Fields are copied only when the fetched staff record carries
                                    // an id.
                                    if (staff.id != null)
                                    {
                                        PurchaseBases.m_own_company_staff_id = staff.id;
                                        PurchaseBases.staff_cd = staff.staff_cd;
                                        PurchaseBases.staff_name = staff.staff_name;
                                        PurchaseBases.m_department_id = staff.department.id;
                                        PurchaseBases.department_cd = staff.department.department_cd;
                                        PurchaseBases.department_name = staff.department.department_name;
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // The finally block clears busy even when one of the calls above throws.
                        IsBusy = false;
                    }
                });
            }
        }
        // 支払予定日を計算する。
        private void InitializePaymentExpectedDate()
        {
            // payment_expected_date is cleared unless both purchase_date and m_supplier_id are
            // set. With both set, getClosingDate computes the date on a worker task while IsBusy
            // is raised.
            if (PurchaseBases.purchase_date != null)
            {
                if (PurchaseBases.m_supplier_id != null)
                {
                    IsBusy = true;
                    Task.Run(async () =>
                    {
                        DepositsServices depositsServices = new DepositsServices();
                        PurchaseBases.payment_expected_date = await depositsServices.getClosingDate((int)PurchaseBases.m_supplier_id, (DateTime)PurchaseBases.purchase_date, true);
                        IsBusy = false;
                    });
                }
                else
                {
                    PurchaseBases.payment_expected_date = null;
                }
            }
            else
            {
                PurchaseBases.payment_expected_date = null;
            }
        }

        /// <summary>
        /// 直近の支払締め日と買掛締め日を取得する。
        /// </summary>
        private void SearchLastClosingDate()
        {
            // With a supplier set, both cached dates are cleared at once and refilled by an
            // unawaited task. last_payment_date becomes the latest closing date among the
            // supplier's payment summaries, and last_confirmed_date the most recent accounts
            // payable date. A status other than 200 leaves both null.
            if (PurchaseBases.m_supplier_id != null)
            {
                last_confirmed_date = null;
                last_payment_date = null;
                Task.Run(async () => {
                    PaymentSummaryServices sv = new PaymentSummaryServices();
                    ApiResultModel result = await sv.GetPaymentSummariesAsync(new Models.t_payment_summariesCondition
                    {
                        m_supplier_id = this.PurchaseBases.m_supplier_id,
                    }, 0);

                    if (result.StatusCode == 200)
                    {
                        List<t_payment_summaries> tpaymentSummaries = JsonConvert.DeserializeObject<List<t_payment_summaries>>(result.ResponseBody);

                        if (tpaymentSummaries != null && tpaymentSummaries.Any())
                        {
                            // The summaries are sorted newest first and the first closing date is
                            // taken. For example, closing dates D1 < D2 < D3, in any order, give
                            // D3.
                            this.last_payment_date = tpaymentSummaries.OrderByDescending(v => v.payment_closing_date).First().payment_closing_date;
                        }
                        if (last_confirmed_date == null)
                        {
                            ConfirmationProcessesServices sw = new ConfirmationProcessesServices();
                            this.last_confirmed_date = await sw.GetRecentAccountPayableDate();
                        }
                    }

                });
            }
        }

        /// <summary>
        /// 購買基本情報を取得して画面に表示する。
        /// 新規の場合はログインユーザーと呼び出し元の情報から初期値を設定する。
        /// </summary>
        public void PurchaseBasesSearch()
        {
            // A null or 0 id means a new record. Defaults come from the login user's first staff
            // link and from _purchaseFormEvents, and nothing is fetched by id.
            if (_purchaseBases.id == null || _purchaseBases.id == 0)
            {
                IsCodeEnable = true;
                List<Task> taskDefaultValue = new List<Task>();
                // The login info is cast without a null check, so this branch needs "LoginInfo"
                // present in CurrentProperties.
                m_login_users CurrentLoginUserModel = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                // ログインユーザーに紐づく自社担当者を初期値に設定する。
                if (CurrentLoginUserModel.m_login_user_connections.Any())
                {
                    // Only the first connection is used. Its staff is then fetched to fill code,
                    // name and department, and a status other than 200 clears the staff id again.
                    PurchaseBases.m_own_company_staff_id = CurrentLoginUserModel.m_login_user_connections.FirstOrDefault().m_own_company_staff_id;
                    taskDefaultValue.Add(Task.Run(async () =>
                    {
                        OwnCompanyStaffServices staffServices = new OwnCompanyStaffServices();
                        ApiResultModel staffResult = await staffServices.GetOwnCompanyStaffsByIdAsync(PurchaseBases.m_own_company_staff_id.Value);
                        if (staffResult.StatusCode == 200)
                        {
                            m_own_company_staffs staff = JsonConvert.DeserializeObject<m_own_company_staffs>(staffResult.ResponseBody);
                            PurchaseBases.staff_cd = staff.staff_cd;
                            PurchaseBases.staff_name = staff.staff_name;
                            PurchaseBases.m_department_id = staff.department.id;
                            PurchaseBases.department_cd = staff.department.department_cd;
                            PurchaseBases.department_name = staff.department.department_name;
                        }
                        else
                        {
                            PurchaseBases.m_own_company_staff_id = null;
                        }
                    }));
                }
                if (_purchaseFormEvents != null)
                {
                    PurchaseBases.purchase_manage_code = _purchaseFormEvents.ProjectManageCode;
                    PurchaseBases.m_property_id = _purchaseFormEvents.Property;
                    PurchaseBases.PurchaseStatus = (PurchaseSlipEnum.Status)_purchaseFormEvents.PurchaseStatus;
                    PurchaseBases.purchase_name = _purchaseFormEvents.PurchaseName;
                    PurchaseBases.schedule_project_code = _purchaseFormEvents.ProjectCode;

                    // A property id of null or 0 skips the lookup. Otherwise the code and name are
                    // fetched, and a status other than 200 clears the property id.
                    if (PurchaseBases.m_property_id != null && PurchaseBases.m_property_id != 0)
                    {
                        taskDefaultValue.Add(Task.Run(async () =>
                        {
                            PropertyServices propertyServices = new PropertyServices();
                            ApiResultModel propertyResult = await propertyServices.GetPropertyByIdAsync(PurchaseBases.m_property_id.Value);
                            if (propertyResult.StatusCode == 200)
                            {
                                m_properties property = JsonConvert.DeserializeObject<m_properties>(propertyResult.ResponseBody);
                                PurchaseBases.property_code = property.property_code;
                                PurchaseBases.property_name = property.property_name;
                            }
                            else
                            {
                                PurchaseBases.m_property_id = null;
                            }
                        }));
                    }
                }

                // The listener is registered before the default lookups finish. Their writes to
                // staff, department and property codes therefore trigger a re-evaluation of the
                // save commands.
                SetListener();

                // Busy stays set until every default lookup has ended, whether it succeeded or
                // not. With no lookups started, it is cleared at once.
                IsBusy = true;
                if (taskDefaultValue.Any())
                {
                    Task.WhenAll(taskDefaultValue).ContinueWith((taskResult) =>
                    {
                        IsBusy = false;
                    });
                    return;
                }
                IsBusy = false;
                return;
            }

            // An existing record is fetched on a worker task and applied in a continuation. That
            // continuation clears busy whatever the outcome.
            PurchaseBaseServices services = new PurchaseBaseServices();
            ApiResultModel result = new ApiResultModel();
            var taskPurchaseBase = Task.Run(async () =>
            {
                result = await services.GetPurchaseBase(_purchaseBases.id ?? 0);
            });
            Task.WhenAll(new Task[] { taskPurchaseBase }).ContinueWith((resultTask) =>
            {
                // A fault shows E0070. A status of 500 or more shows E0033 with the server
                // message. 400 to 499 shows E0033 with the server message, or E0070 when that
                // message is empty. Anything lower counts as success.
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowErrorMessages(MessageError.E0070)));
                    }
                    else if (result.StatusCode >= (int)HttpStatusCode.InternalServerError)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowMessages(errMsgList)));
                    }
                    else if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "検索" }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }
                        CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowMessages(errMsgList)));
                    }
                    else
                    {
                        // SetPurchaseBases runs on the continuation's worker thread, not through
                        // CurrentDispatcher.
                        SetPurchaseBases(result.ResponseBody);
                    }
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 取得した購買基本情報を画面に展開する。
        /// </summary>
        private void SetPurchaseBases(String body)
        {
            // A body of exactly "[]" resets to an empty record and returns early. Flags, listener
            // and status snapshot are then left untouched.
            if ("[]".Equals(body))
            {
                //0件の場合は空のデータをセットする。
                PurchaseBases = new PurchaseBases();
                return;
            }

            PurchaseBases response;
            // The body is first read as one object. If that throws, it is read as a list and its
            // first element is used. An empty list leaves the previous record in place.
            try
            {
                response = JsonConvert.DeserializeObject<PurchaseBases>(body);
                PurchaseBases = response;
            }
            catch
            {
                var response_list = JsonConvert.DeserializeObject<List<PurchaseBases>>(body);
                if (response_list != null && response_list.Count > 0)
                {
                    PurchaseBases = response_list.FirstOrDefault();
                }
            }
            // These initial copies snapshot the loaded dates before any edit is made.
            PurchaseBases.initialOrderDate = PurchaseBases.order_date;
            PurchaseBases.initialOrderCancelDate = PurchaseBases.order_cancel_date;
            PurchaseBases.initialPurchaseDate = PurchaseBases.purchase_date;

            // tax_classification comes from the cached supplier list. No matching supplier gives
            // the default value of the property's type.
            _purchaseBases.tax_classification = _suppliers.Where(x => x.id == _purchaseBases.m_supplier_id).Select(x => x.s_tax_classification).FirstOrDefault();

            // 伝票印刷フラグ
            _purchaseBases.IsPrintSettingChecked = (_purchaseBases.print_setting == 1) ? true : false;

            // ファイル添付ボタンの活性制御
            m_system_settings systeminfo = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_system_setting;
            // Attachment is enabled only when the code the folders are keyed on is non-blank. That
            // code is purchase_code when folder_code_flag equals Settings.Yes, and
            // purchase_manage_code otherwise.
            if (systeminfo.folder_code_flag == (int)Settings.Yes)
            {
                IsEnableFileAttachment = (string.IsNullOrWhiteSpace(_purchaseBases.purchase_code)) ? false : true;
            }
            else
            {
                IsEnableFileAttachment = (string.IsNullOrWhiteSpace(_purchaseBases.purchase_manage_code)) ? false : true;
            }

            // Here cost_function_flag is compared with 1. A missing setting becomes 0 and disables
            // the project code.
            var system_Setti = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_system_setting?.cost_function_flag ?? 0;
            IsProjectEnable = system_Setti == 1;
            // A record with a confirmed_date can be neither deleted nor saved.
            IsEnableDelete = _purchaseBases.confirmed_date == null;


            _isEnableSave = _purchaseBases.confirmed_date == null;
            if (_suppliers != null)
            {
                // The lock below needs a supplier id above 0 and a status_date. A status_date on
                // or before the supplier's last payment closing date blocks delete and save, while
                // a date one day later does not. A null closing date blocks nothing.
                if (_purchaseBases.m_supplier_id > 0 && _purchaseBases.status_date != null)
                {
                    last_payment_date = _suppliers.Where(x => x.id == _purchaseBases.m_supplier_id).Select(x => x.last_payment_closing_date).FirstOrDefault();

                    if (_purchaseBases.status_date <= last_payment_date)
                    {
                        IsEnableDelete = false;
                        _isEnableSave = false;
                    }
                }
            }

            // Snapshot of the loaded status, used by the status change rule in SaveButtonAction.
            initialStatus = PurchaseBases.status;

            _purchaseBases.PurchaseStatus = (PurchaseSlipEnum.Status)Enum.ToObject(typeof(PurchaseSlipEnum.Status), _purchaseBases.status);
            // A record whose header is locked gets its status selector and purchase date disabled.
            if (PurchaseBases.IsHeaderRecordLocked)
            {
                IsPurchaseStatusEnable = false;
                PurchaseBases.IsEnablePurchaseDate = false;
            }

            // 宛先種類
            switch (PurchaseBases.d_target_type)
            {
                // The destination text is rebuilt from d_target_type. Kind 1 reads the login's own
                // company. Kinds 2 to 4 fetch the supplier, property or department by d_target_id,
                // each blocking up to the task timeout. A null id or unknown kind leaves
                // DTargetDisp as it was.
                case (byte)1:// 自社
                    m_own_companies own_company = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]).m_own_company;
                    DTargetDisp = own_company.company_name_1;
                    break;
                case (byte)2:// 仕入先
                    if (PurchaseBases.d_target_id == null)
                        break;

                    var dSupplierService = new SupplierServices();
                    var taskDSupplier = Task.Run(async () =>
                    {
                        ApiResultModel apiResult = await dSupplierService.GetSuppliersByIdAsync((int)PurchaseBases.d_target_id);
                        if (apiResult != null && apiResult.ResponseBody != null && !"[]".Equals(apiResult.ResponseBody))
                        {
                            m_suppliers dSupplier = JsonConvert.DeserializeObject<m_suppliers>(apiResult.ResponseBody);
                            DTargetDisp = dSupplier.supplier_name;
                        }
                    });
                    Task.WaitAll(new Task[] { taskDSupplier }, (int)TimeoutsEnum.WaitTaskAll);
                    break;
                case (byte)3:// 物件
                    if (PurchaseBases.d_target_id == null)
                        break;

                    var dPropertyService = new PropertyServices();
                    var taskDProperty = Task.Run(async () =>
                    {
                        ApiResultModel apiResult = await dPropertyService.GetPropertyByIdAsync((int)PurchaseBases.d_target_id);
                        if (apiResult != null && apiResult.ResponseBody != null && !"[]".Equals(apiResult.ResponseBody))
                        {
                            m_properties dProperty = JsonConvert.DeserializeObject<m_properties>(apiResult.ResponseBody);
                            DTargetDisp = dProperty.property_name;
                        }
                    });
                    Task.WaitAll(new Task[] { taskDProperty }, (int)TimeoutsEnum.WaitTaskAll);
                    break;
                case (byte)4:// 部門
                    if (PurchaseBases.d_target_id == null)
                        break;

                    var dDepartmentService = new DepartmentServices();
                    var taskDDepartment = Task.Run(async () =>
                    {
                        ApiResultModel apiResult = await dDepartmentService.GetDepartmentsByIdAsync((int)PurchaseBases.d_target_id);
                        if (apiResult != null && apiResult.ResponseBody != null && !"[]".Equals(apiResult.ResponseBody))
                        {
                            m_departments dDepartment = JsonConvert.DeserializeObject<m_departments>(apiResult.ResponseBody);
                            DTargetDisp = dDepartment.department_name;
                        }
                    });
                    Task.WaitAll(new Task[] { taskDDepartment }, (int)TimeoutsEnum.WaitTaskAll);
                    break;
            }

            // 最終更新者の表示を更新する。
            SetLastUpdId(_purchaseBases.updated_user, _purchaseBases.updated_at);

            // Viewで利用するVMで管理しているプロパティが更新された時に呼びたいメソッドをセットする。
            SetListener();

            // IsChanged is cleared after all the writes above, so that loading does not count as
            // an edit.
            _purchaseBases.IsChanged = false;
            RaisePropertyChanged(nameof(PurchaseBases));
            RaisePropertyChanged(nameof(IsPurchaseStatusOrderedEnable));
            RaiseCanExecuteChanged();
            // The closing-date cache is refreshed in the background once the record is on screen.
            SearchLastClosingDate();
        }

        /// <summary>
        /// 購買基本情報更新のAPI
        /// </summary>
        public void PurchaseBasesSave(bool isForceClose, bool isForceDetail = false) // 画面を閉じるかを指定可能 明細画面へ移動を指定可能
        {

            // All errors from RegistValid are shown together, and any error stops the save before
            // numbering or posting.
            List<string> errMsgList = _purchaseBases.RegistValid();
            if (errMsgList.Count > 0)
            {
                ShowMessage.ShowMessages(errMsgList);
                return;
            }

            // A blank purchase_code is numbered first, blocking up to the task timeout. If no code
            // comes back, the save stops without a message.
            if (string.IsNullOrWhiteSpace(_purchaseBases.purchase_code))
            {
                CommonUtility util = new CommonUtility();
                var taskPurchaseCode = Task.Run(async () =>
                {
                    _purchaseBases.purchase_code = await util.GetNumberingAsync(NumberingEnum.Type.PurchasingNo);
                });
                Task.WaitAll(new Task[] { taskPurchaseCode }, (int)TimeoutsEnum.WaitTaskAll);
                if (string.IsNullOrEmpty(_purchaseBases.purchase_code))
                    return;
            }

            IsBusy = true;
            PurchaseBaseServices pbs = new PurchaseBaseServices();
            ApiResultModel result = new ApiResultModel();
            // For an existing record, both slip update markers are reset to 0 before the post.
            if (_purchaseBases.id > 0)
            {
                _purchaseBases.slip_order_update = 0;
                _purchaseBases.slip_purchase_update = 0;
            }
            var taskUpdatePurchaseBases = Task.Run(async () =>
            {
                result = await pbs.PostPurchaseBase(_purchaseBases);
            });
            // Response handling is the same as in PurchaseBasesSearch, except that 404 gets its
            // own message, E0067. A faulted task shows E0070 and returns after clearing busy.
            Task.WhenAll(new Task[] { taskUpdatePurchaseBases }).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowErrorMessages(MessageError.E0070)));
                        IsBusy = false;
                        return;
                    }

                    if (result.StatusCode >= (int)HttpStatusCode.InternalServerError)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "登録・更新" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowMessages(errMsgList)));
                    }
                    else if (result.StatusCode == (int)HttpStatusCode.NotFound)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowErrorMessages(MessageError.E0067)));
                    }
                    else if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "登録・更新" }));
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }
                        CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowMessages(errMsgList)));
                    }
                    else
                    {
                        // The copy request uses the id on screen, before the response replaces
                        // PurchaseBases. The flag can only be set for a loaded record whose status
                        // was 1 or 2.
                        if (_isStatusChangeProcess)
                        {
                            SavePurchaseBaseInternalCopy();
                        }

                        // The server response becomes the new record. Its setter re-selects the
                        // prefecture and refreshes the command states.
                        PurchaseBases = JsonConvert.DeserializeObject<PurchaseBases>(result.ResponseBody);

                        IsEnableDelete = true;
                        IsEnableDetails = true;
                        IsEnableFileAttachment = true;
                        // Cleared so that the freshly applied response does not count as an edit.
                        _purchaseBases.IsChanged = false;

                        // 情報
                        CurrentDispatcher.Invoke(new Action(() => SetUid(MyWindowName, PurchaseBases.id)));

                        // タブを閉じた時に、一覧リフレッシュするための処理。
                        _returnType = (int)ShowMessageReturnTypeEnum.Regist;
                        // The Regist code and the saved record are published so that the caller
                        // can refresh its list when this tab closes.
                        SetReturnProperty(_returnType, ProcessingFlag, _purchaseBases);

                        // コマンド経由の場合は抑止
                        if (!isForceDetail || !IsVisibilityDetailCommand)
                        {
                            // The success message is suppressed only for save-and-move in Search
                            // or New mode.
                            CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowInfoMessages(MessageInformation.I0001)));
                        }

                        // In dialog mode, the dialog closes when there are no form events or on
                        // save-and-close, and otherwise reloads. In tab mode, the tab closes,
                        // opens the detail tab or reloads, depending on the button used.
                        if (IsFromDialog) // F_1_
                        {
                            // 呼び出し元がない場合
                            if (this._purchaseFormEvents == null)
                            {
                                CurrentDispatcher.Invoke(new Action(() => CloseClick(MyWindowName)));
                            }
                            else if (isForceClose)
                            {
                                _purchaseBases.IsChanged = false;
                                CurrentDispatcher.Invoke(new Action(() => CloseClick(MyWindowName)));
                            }
                            else
                            {
                                // The reload goes through SetPurchaseBases, which re-registers the
                                // listener on the new record and resets the status snapshot.
                                PurchaseBasesSearch();
                            }
                        }
                        else // F_1
                        {
                            if (isForceClose)
                            {
                                _purchaseBases.IsChanged = false;
                                CurrentDispatcher.Invoke(new Action(() => CloseClick(MyWindowName)));
                            }
                            else if (isForceDetail)
                            {
                                // 明細タブを開く。
                                CurrentDispatcher.Invoke(new Action(() => OpenNewParamTab(SystemSettingEnum.ReturnType.Change)));
                            }
                            else
                            {
                                PurchaseBasesSearch();
                            }
                        }
                    }
                    // Reached for every status code. Only the faulted path returned earlier, after
                    // clearing busy itself.
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// 登録時一緒に費用にレコード生成
        /// 引数：なし
        /// 戻り値：なし
        /// </summary>
        public void SavePurchaseBaseInternalCopy()
        {
            // Posts the copy request on an unawaited task with the record id, both statuses and 1
            // or 0 for the details flag. The method returns without waiting for the call.
            var service = new PurchaseBaseServices();
            var result = new ApiResultModel();

            var task = Task.Run(async () =>
            {
                result = await service.PostPurchaseInternalCopyAsync((int)PurchaseBases.id, (byte)_beforeStatus, (byte)_afterStatus, _isDetailsAddProcess ? 1 : 0);
            });
        }

        /// <summary>
        /// 購買基本情報を削除するAPI
        /// </summary>
        public void PurchaseBasesDelete()
        {
            // A record with an id of 0 or less returns at once, without any confirmation dialog.
            if (_purchaseBases.id <= 0)
            {
                return;
            }

            // Only an explicit No cancels. Any other dialog result goes ahead with the delete.
            if (ShowMessage.OpenDeleteConfirmDialg("購買基本情報") == DialogResult.No)
            {
                return;
            }

            PurchaseBaseServices pbs = new PurchaseBaseServices();
            ApiResultModel result = new ApiResultModel();

            IsBusy = true;
            var taskDelete = Task.Run(async () =>
            {
                List<int> _myurchaselist = new List<int>();
                // The API takes a list, so a single id is sent, with null mapped to 0.
                _myurchaselist.Add(_purchaseBases.id ?? 0);
                result = await pbs.DeletePurchaseBases(_myurchaselist);
            });

            // The status classification matches the search path: fault, 500 and above, and 400 and
            // above, each with its own messages.
            Task.WhenAll(new Task[] { taskDelete }).ContinueWith((resultTask) =>
            {
                if (resultTask.IsCompleted)
                {
                    if (resultTask.IsFaulted)
                    {
                        CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowErrorMessages(MessageError.E0070)));
                    }
                    else if (result.StatusCode >= (int)HttpStatusCode.InternalServerError)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                        errMsgList.Add(result.ErrorMessage);
                        CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowMessages(errMsgList)));
                    }
                    else if (result.StatusCode >= (int)HttpStatusCode.BadRequest)
                    {
                        Logger.Error(MethodBase.GetCurrentMethod().Name + " StatusCode:" + result.StatusCode);
                        List<string> errMsgList = new List<string>();
                        errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0033, new string[] { "削除" }));
                        if (!String.IsNullOrEmpty(result.ErrorMessage))
                        {
                            errMsgList.Add(result.ErrorMessage);
                        }
                        else
                        {
                            errMsgList.Add(ShowMessage.GetErrorMessage(MessageError.E0070, null));
                        }
                        CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowMessages(errMsgList)));
                    }
                    else
                    {
                        // 削除後は画面を初期状態に戻す。
                        PurchaseBases = new PurchaseBases();
                        // Indexing 0 needs the prefecture list to be loaded and non-empty.
                        SelectedPrefectures = _prefectureList[0];
                        IsEnableDelete = false;
                        IsEnableDetails = false;
                        IsEnableFileAttachment = false;
                        _isEnableSave = true;
                        // Viewで利用するVMで管理しているプロパティが更新された時に呼びたいメソッドをセットする。
                        SetListener();
                        _purchaseBases.IsChanged = false;
                        RaiseCanExecuteChanged();

                        // The Delete return code is published first. The success message and
                        // CloseClick then run on the UI thread.
                        SetReturnProperty((int)ShowMessageReturnTypeEnum.Delete, ProcessingFlag);
                        CurrentDispatcher.Invoke(new Action(() => ShowMessage.ShowInfoMessages(MessageInformation.I0001)));
                        CurrentDispatcher.Invoke(new Action(() => CloseClick()));
                    }
                    IsBusy = false;
                }
            });
        }


        /// <summary>
        /// 詳細を開く
        /// </summary>
        public override void OpenNewParamTab(SystemSettingEnum.ReturnType returnType)
        {
            // タブ起ち上げ用の必要項目を設定。
            this.openParam.windowName = DetailsWindowName;

            // Opens the F_2 detail tab for this record and closes the current tab. The guard can
            // only trip if openParam.windowName becomes empty after the assignment above.
            if (String.IsNullOrEmpty(openParam.windowName))
            {
                throw new ArgumentException("新規で開くWindow名が未設定です！！");
            }

            // Unsaved edits prompt Q0002. Only No cancels the move.
            if (IsEditing() &&
                 ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0002) == DialogResult.No)
            {
                return;
            }

            // 遷移元のタブ情報を取得する。
            List<TabItemEx> getDeleteTabItemExList = null;
            bool alreadyExistFlag = false;
            // For a saved record, the selected tab is remembered for closing, and
            // checkSameTabExist reports whether a detail tab for this id is already open. If it
            // is, no new tab is built, but the current tab still closes.
            if (_purchaseBases.id != null)
            {
                getDeleteTabItemExList = ViewModelBase.Tabs.Where(w => w.IsSelected == true).ToList();
                alreadyExistFlag = checkSameTabExist(DetailsWindowName, _purchaseBases.id);
            }

            if (!alreadyExistFlag)
            {
                // 明細画面の表示が完了するまでビジー表示
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                bool result = false;
                try
                {
                    try
                    {
                        // The "Busy" resource names a file that is started through the shell from
                        // the application folder while the detail view is built. A failure to
                        // start it is only logged.
                        string fileName = (string)System.Windows.Application.Current.TryFindResource("Busy");
                        p.StartInfo.FileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
                        p.StartInfo.UseShellExecute = true;
                        result = p.Start();
                    }
                    catch (Exception e)
                    {
                        // ログ
                        this.Logger.Error(e.StackTrace + ":" + e.Message);
                    }

                    // 遷移先パラメータの取得。
                    Type viewModelType = Type.GetType("PeldeRel.ViewModels." + openParam.windowName + "ViewModel");

                    // ビュー
                    Type viewType = Type.GetType("PeldeRel.Views." + openParam.windowName + "Window");

                    // 遷移先画面用タブの作成
                    object[] args = new object[] { returnType == SystemSettingEnum.ReturnType.AddNew ? (int)ProcessingFlagsEnum.New : (int)ProcessingFlagsEnum.Reference,
                                                   returnType == SystemSettingEnum.ReturnType.AddNew ? null : _purchaseBases.id,
                                                   MyWindowName
                    };

                    // AddNew opens F_2 in New mode without an id. Any other return type opens it
                    // in Reference mode with this record's id.
                    var view = (F_2Window)Activator.CreateInstance(viewType);
                    var viewModel = Activator.CreateInstance(viewModelType, BindingFlags.CreateInstance, null, args, null);
                    // If F_2 reports that it did not initialize, the remembered tab is dropped, so
                    // the current tab stays open.
                    if (((F_2ViewModel)viewModel).IsInitialize)
                    {
                        view.DataContext = viewModel;
                        OpenTabWithParam(openParam.windowName, view, false, _purchaseBases.id, _purchaseBases.purchase_name);
                    }
                    else
                    {
                        //遷移中止のため、遷移元のタブは閉じない
                        getDeleteTabItemExList = null;
                    }
                }
                catch (Exception e)
                {
                    // ログ
                    this.Logger.Error(e.StackTrace + ":" + e.Message);
                }
                finally
                {
                    // When the busy process started, it keeps running for 500 ms after the tab
                    // work and is then killed. A kill failure, for example if it had already
                    // exited, is ignored.
                    if (result)
                    {
                        System.Threading.Thread.Sleep(500);
                        try
                        {
                            p.Kill();
                        }
                        catch
                        { }
                    }
                }
            }

            // 遷移元のタブを閉じる。
            if (getDeleteTabItemExList != null &&
                getDeleteTabItemExList != null &&
                getDeleteTabItemExList.Count() > 0)
            {
                foreach (TabItemEx delTabIndex in getDeleteTabItemExList)
                {
                    // The loop breaks after one removal, so only the first remembered tab closes.
                    ViewModelBase.Tabs.RemoveAt(ViewModelBase.Tabs.IndexOf(delTabIndex));
                    break;
                }
            }
        }

        /// <summary>
        /// ファイル添付画面の起ち上げパラメータ
        /// </summary>
        public OpenWindowParameter openFileAttachmentParam { get; set; }

        /// <summary>
        /// 郵便番号窓を利用するメソッド
        /// </summary>
        private void OpenRefPostalCodesWindow()
        {
            // On OK with a result, the postal code and address are copied into the delivery
            // fields, and the prefecture is matched by prefectures_name. No match sets the
            // selection to null, which leaves d_m_prefecture_id unchanged. d_address_2 is not
            // touched.
            PostalCodeCondition condition = new PostalCodeCondition();
            using (Z_4_1ViewModel viewModel = new Z_4_1ViewModel(condition))
            {
                this.Messenger.Raise(new Livet.Messaging.TransitionMessage(viewModel, "PostalCodesSearchCommand"));

                switch (viewModel.ReturnModel.ReturnCode)
                {
                    case (int)Models.Common.CommonPageDataCollection.ReturnCodeClass.OK:
                        m_postal_codes model = (m_postal_codes)viewModel.ReturnModel.DataClass;
                        if (model != null)
                        {
                            PurchaseBases.d_postal_code = model.postal_code;
                            PurchaseBases.d_address_1 = model.address;

                            //都道府県リストと照らし合わせて、名称をもとにIDを探し、設定する処理
                            SelectedPrefectures = _prefectureList.Where(x => (x.prefectures_name != null && x.prefectures_name.Equals(model.prefectures_name))).FirstOrDefault();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 郵便番号から住所を設定する処理
        /// 郵便番号が空の場合は住所と都道府県を初期化する。
        /// </summary>
        private void SetPostalCodesData()
        {
            // A blank postal code clears both address lines and selects the first prefecture, with
            // no lookup.
            if (IsBusy) return;

            //入力がない場合は初期化する。
            if (String.IsNullOrWhiteSpace(_purchaseBases.d_postal_code))
            {
                _purchaseBases.d_address_1 = null;
                _purchaseBases.d_address_2 = null;
                SelectedPrefectures = _prefectureList[0];
                return;
            }

            PostalCodesServices pcs = new PostalCodesServices();
            ApiResultModel resultModel = new ApiResultModel();

            PostalCodeCondition condition = new PostalCodeCondition
            {
                postal_code = _purchaseBases.d_postal_code
            };

            // Address and prefecture are cleared before the lookup. They stay cleared if it
            // faults, returns "[]" or returns more than one match.
            _purchaseBases.d_address_1 = null;
            _purchaseBases.d_address_2 = null;
            SelectedPrefectures = _prefectureList[0];

            Task task = Task.Run(async () =>
            {
                resultModel = await pcs.GetPostalCodesAsync(condition);
            });

            Task.WhenAll(new Task[] { task }).ContinueWith((resulTask) =>
            {
                if (resulTask.IsCompleted && !resulTask.IsFaulted)
                {
                    if (resultModel != null && !"[]".Equals(resultModel.ResponseBody))
                    {
                        List<m_postal_codes> response = (JsonConvert.DeserializeObject<List<m_postal_codes>>(resultModel.ResponseBody));
                        // Only a lookup returning exactly one entry fills the fields, so the loop
                        // then runs once. For example, a code matching two towns leaves the fields
                        // empty.
                        if (response != null && response.Count() == 1)
                        {
                            foreach (var model in response)
                            {
                                _purchaseBases.d_postal_code = model.postal_code;
                                _purchaseBases.d_address_1 = model.address;

                                //都道府県リストと照らし合わせて、名称をもとにIDを探し、設定する処理
                                SelectedPrefectures = _prefectureList.Where(x => (x.prefectures_name != null && x.prefectures_name.Equals(model.prefectures_name))).FirstOrDefault();
                            }
                        }
                    }
                }

            });
        }

        #endregion

        /// <summary>
        /// Each of these five setters compares delegates for equality, so assigning one equal to
        /// the current value raises nothing.
        /// </summary>
        public System.Action<object, object> SupplierUpdateAction
        {
            get => _supplierUpdateAction;
            set
            {
                if (_supplierUpdateAction == value)
                    return;

                _supplierUpdateAction = value;
                RaisePropertyChanged(nameof(SupplierUpdateAction));
            }
        }
        public System.Action<object, object> SupplierStaffUpdateAction
        {
            get => _supplierStaffUpdateAction;
            set
            {
                if (_supplierStaffUpdateAction == value)
                    return;

                _supplierStaffUpdateAction = value;
                RaisePropertyChanged(nameof(SupplierStaffUpdateAction));
            }
        }
        public System.Action<object, object> StaffUpdateAction
        {
            get => _staffUpdateAction;
            set
            {
                if (_staffUpdateAction == value)
                    return;

                _staffUpdateAction = value;
                RaisePropertyChanged(nameof(StaffUpdateAction));
            }
        }
        public System.Action<object, object> PropertyUpdateAction
        {
            get => _propertyUpdateAction;
            set
            {
                if (_propertyUpdateAction == value)
                    return;

                _propertyUpdateAction = value;
                RaisePropertyChanged(nameof(PropertyUpdateAction));
            }
        }
        public System.Action<object, object> DSupplierUpdateAction
        {
            get => _dSupplierUpdateAction;
            set
            {
                if (_dSupplierUpdateAction == value)
                    return;

                _dSupplierUpdateAction = value;
                RaisePropertyChanged(nameof(DSupplierUpdateAction));
            }
        }

        /// <summary>
        /// Installs the callbacks that the code and name boxes call with a chosen model object,
        /// which may be null. Each callback copies related fields onto the record, and Initialize
        /// calls this method once.
        /// </summary>
        protected void SetCodeNameBoxUpdateAction()
        {
            SupplierUpdateAction = (sender, modelObject) =>
                {
                    if (modelObject != null)
                    {
                        m_suppliers model = (m_suppliers)modelObject;
                        // A missing category id becomes 0, the same value the erase commands
                        // store.
                        PurchaseBases.aggregate_type_1 = model.c_m_category_name_id1 == null ? 0 : model.c_m_category_name_id1;
                        PurchaseBases.aggregate_type_2 = model.c_m_category_name_id2 == null ? 0 : model.c_m_category_name_id2;
                        PurchaseBases.aggregate_type_3 = model.c_m_category_name_id3 == null ? 0 : model.c_m_category_name_id3;
                        PurchaseBases.aggregate_type_4 = model.c_m_category_name_id4 == null ? 0 : model.c_m_category_name_id4;

                        //集計タイプの名称を取得して表示する。
                        CategoryNamesServices category = new CategoryNamesServices();
                        ApiResultModel categoryResult = new ApiResultModel();

                        // All category names are fetched each time. The names are matched in a
                        // continuation, and an id with no match gives a null name.
                        var task = Task.Run(async () =>
                        {
                            categoryResult = await category.GetCategoryNamesAllAsync(Convert.ToInt32(0));
                        });

                        Task.WhenAll(new Task[] { task }).ContinueWith((result) =>
                        {
                            _category_names = JsonConvert.DeserializeObject<List<m_category_names>>(categoryResult.ResponseBody);
                            PurchaseBases.aggregate_type_name_1 = _category_names.Where(x => x.id == model.c_m_category_name_id1).Select(x => x.name_value).FirstOrDefault();
                            PurchaseBases.aggregate_type_name_2 = _category_names.Where(x => x.id == model.c_m_category_name_id2).Select(x => x.name_value).FirstOrDefault();
                            PurchaseBases.aggregate_type_name_3 = _category_names.Where(x => x.id == model.c_m_category_name_id3).Select(x => x.name_value).FirstOrDefault();
                            PurchaseBases.aggregate_type_name_4 = _category_names.Where(x => x.id == model.c_m_category_name_id4).Select(x => x.name_value).FirstOrDefault();
                        });
                    }
                    // These lines run for a null model too, so any supplier change or clear
                    // empties the supplier staff fields.
                    PurchaseBases.m_supplier_staff_id = null;
                    PurchaseBases.c_staff_cd = null;
                    PurchaseBases.c_staff_name = null;
                };
            SupplierStaffUpdateAction = (sender, modelObject) =>
                {
                    if (modelObject != null)
                    {
                        m_supplier_staffs model = (m_supplier_staffs)modelObject;
                        // A staff chosen while no supplier is set fills the supplier from that
                        // staff's record. An existing supplier is never overwritten.
                        if (PurchaseBases.m_supplier_id == null)
                        {
                            PurchaseBases.m_supplier_id = model.m_supplier_id;
                            PurchaseBases.supplier_cd = model.supplier_cd;
                            PurchaseBases.supplier_name = model.supplier_name;
                        }
                    }
                };
            StaffUpdateAction = (sender, modelObject) =>
            {
                if (modelObject != null)
                {
                    m_own_company_staffs model = (m_own_company_staffs)modelObject;
                    // The department follows the staff. A staff with no department gives a null
                    // code and name, while m_department_id is copied as it is.
                    PurchaseBases.m_department_id = model.m_department_id;
                    PurchaseBases.department_cd = model.department?.department_cd;
                    PurchaseBases.department_name = model.department?.department_name;
                }
            };
            PropertyUpdateAction = (sender, modelObject) =>
            {
                if (modelObject != null)
                {
                    m_properties model = (m_properties)modelObject;
                    // Choosing a property copies its postal code, addresses and prefecture into
                    // the delivery fields unconditionally.
                    _purchaseBases.d_postal_code = model.postal_code;
                    _purchaseBases.d_address_1 = model.address_1;
                    _purchaseBases.d_address_2 = model.address_2;

                    //都道府県リストと照らし合わせて、IDを設定する処理
                    SelectedPrefectures = _prefectureList.Where(x => (x.id == model.m_prefecture_id)).FirstOrDefault();
                }
            };
            DSupplierUpdateAction = (sender, modelObject) =>
                {
                    if (modelObject != null)
                    {
                        // 都道府県が未設定の場合のみ住所を更新する
                        if (PurchaseBases.d_m_prefecture_id == null || PurchaseBases.d_m_prefecture_id == 0)
                        {
                            // With any non-zero prefecture already set, nothing changes. With null
                            // or 0, the supplier's postal code, addresses and prefecture are
                            // copied.
                            m_suppliers model = (m_suppliers)modelObject;

                            // 都道府県、郵便番号、住所
                            _purchaseBases.d_postal_code = model.postal_code;
                            _purchaseBases.d_address_1 = model.address_1;
                            _purchaseBases.d_address_2 = model.address_2;

                            //都道府県リストと照らし合わせて、IDを設定する処理
                            SelectedPrefectures = _prefectureList.Where(x => (x.id == model.m_prefecture_id)).FirstOrDefault();
                        }
                    }
                };
        }


        /// <summary>
        /// 返却値を戻すメソッド
        /// </summary>
        /// <param name="returnCode"></param>
        /// <param name="processFlag"></param>
        void SetReturnProperty(int returnCode, int? processFlag, object model = null)
        {
            // ReturnModel is rebuilt and also stored under the key formed from parentWindowName,
            // "|" and MyWindowName. For example, a parent named "X" gives "X|F_1", and each call
            // overwrites the previous value.
            ReturnModel =
                new Models.Common.CommonPageDataCollection
                {
                    ReturnCode = returnCode,
                    ProcessingFlag = processFlag,
                    DataClass = model,
                };

            // 呼び出し元向けに返却値を保持する。
            PeldeRelWindow.CurrentProperties[parentWindowName + "|" + MyWindowName] = ReturnModel;
        }
        #region プロパティ

        /// <summary>
        /// 購買基本情報モデル
        /// </summary>
        public PurchaseBases PurchaseBases
        {
            // The comparison is by reference, so assigning the same instance does nothing.
            get => _purchaseBases;
            set
            {
                if (_purchaseBases == value)
                    return;

                _purchaseBases = value;

                //都道府県の選択を合わせる。
                if (PrefecturesList != null)
                {
                    // The prefecture is re-selected only when both the list and the new
                    // d_m_prefecture_id are present. Otherwise the previous selection stays.
                    if (_purchaseBases.d_m_prefecture_id != null)
                        SelectedPrefectures = _prefectureList.Where(x => x.id == (int?)_purchaseBases.d_m_prefecture_id).FirstOrDefault();
                }
                RaisePropertyChanged(nameof(PurchaseBases));

                RaiseCanExecuteChanged();
                // The field is read directly, so DeleteCommand must have been read once, for
                // example by binding, before the first replacement.
                _deleteCommand.RaiseCanExecuteChanged();
                // These three getters read PurchaseBases.IsEnabledEdit, so they are raised again
                // for the new record.
                RaisePropertyChanged(nameof(IsProjectEnable));
                RaisePropertyChanged(nameof(IsEnableDelete));
                RaisePropertyChanged(nameof(IsEnableFileAttachment));
            }
        }

        /// <summary>
        /// 集計タイプ
        /// </summary>
        public string[] SlipHeaderAggregateTitle
        {
            get
            {
                return _slipHeaderAggregateTitle;
            }
            set
            {
                if (_slipHeaderAggregateTitle == value)
                {
                    return;
                }
                _slipHeaderAggregateTitle = value;
                RaisePropertyChanged(nameof(SlipHeaderAggregateTitle));
            }
        }
        /// <summary>
        /// 配送先枝番表示
        /// </summary>
        public string DTargetDisp
        {
            get
            {
                return _dTargetDisp;
            }
            set
            {
                if (_dTargetDisp == value)
                {
                    return;
                }
                _dTargetDisp = value;
                RaisePropertyChanged(nameof(DTargetDisp));
            }
        }
        /// <summary>
        /// 削除ボタンの表示制御
        /// </summary>
        public bool IsEnableDelete
        {
            get
            {
                // The stored flag counts only while the current record is editable.
                return PurchaseBases.IsEnabledEdit && _isEnableDelete;
            }
            set
            {
                if (_isEnableDelete != value)
                {
                    _isEnableDelete = value;
                    RaisePropertyChanged(nameof(IsEnableDelete));
                }
            }
        }
        /// <summary>
        /// ファイル添付ボタン可能
        /// </summary>
        public bool IsEnableFileAttachment
        {
            get
            {
                return PurchaseBases.IsEnabledEdit && _isEnableFileAttachment;
            }
            set
            {
                if (_isEnableFileAttachment == value)
                {
                    return;
                }
                _isEnableFileAttachment = value;
                RaisePropertyChanged(nameof(IsEnableFileAttachment));
            }
        }

        /// <summary>
        /// 管理コードの表示制御
        /// </summary>
        public bool IsCodeEnable
        {
            get
            {
                return _isCodeEnable;
            }
            set
            {
                if (_isCodeEnable == value)
                {
                    return;
                }
                _isCodeEnable = value;
                RaisePropertyChanged(nameof(IsCodeEnable));
            }
        }

        /// <summary>
        /// 明細ボタンの表示制御
        /// </summary>
        public bool IsEnableDetails
        {
            get
            {
                return _isEnableDetails;
            }
            set
            {
                if (_isEnableDetails == value)
                    return;

                _isEnableDetails = value;
                RaisePropertyChanged(nameof(IsEnableDetails));
            }
        }

        private bool _IsPurchaseStatusEnable = true;
        /// <summary>
        /// 購買ステータスの表示制御
        /// </summary>
        public bool IsPurchaseStatusEnable
        {
            get
            {
                return _IsPurchaseStatusEnable;
            }
            set
            {
                if (_IsPurchaseStatusEnable == value)
                    return;

                _IsPurchaseStatusEnable = value;

                RaisePropertyChanged(nameof(IsPurchaseStatusEnable));

            }
        }

        /// <summary>
        /// 発注済みステータスの使用可否
        /// </summary>
        public bool IsPurchaseStatusOrderedEnable
        {
            get
            {
                if (!IsPurchaseStatusEnable)
                {
                    return false;
                }

                // The ordered option is enabled when the status selector is enabled and
                // o_lock_flag has any value, including 0.
                return PurchaseBases.o_lock_flag != null;
            }
        }

        /// <summary>
        /// 案件管理コードの表示制御
        /// </summary>
        public bool IsProjectEnable
        {
            get
            {
                // [新規データ制御]を判定
                return PurchaseBases.IsEnabledEdit && _IsProjectEnable && ControlAuthority.IsNewDataMakeControl;
            }
            set
            {
                if (_IsProjectEnable == value)
                    return;

                _IsProjectEnable = value;

                RaisePropertyChanged(nameof(IsProjectEnable));

            }
        }

        private bool _IsDepartmentVisible = true;
        /// <summary>
        /// 部門表示
        /// </summary>
        public bool IsDepartmentVisible
        {
            get
            {
                // Both must be true: this flag, set from the system setting in LoadedCommand, and
                // DepartmentVisible, set from the option setting in BaseVisible.
                return _IsDepartmentVisible && DepartmentVisible;
            }
            set
            {
                if (_IsDepartmentVisible == value)
                    return;

                _IsDepartmentVisible = value;

                RaisePropertyChanged(nameof(IsDepartmentVisible));
            }
        }
        
        private bool _IsPropertyVisible = true;
        /// <summary>
        /// 物件表示
        /// </summary>
        public bool IsPropertyVisible
        {
            get
            {
                // Same two-flag rule as departments. This flag also already includes the
                // IsAllIndustryVisible test made in LoadedCommand.
                return _IsPropertyVisible && PropertyVisible;
            }
            set
            {
                if (_IsPropertyVisible == value)
                    return;

                _IsPropertyVisible = value;

                RaisePropertyChanged(nameof(IsPropertyVisible));
            }
        }

        /// <summary>
        /// 集計タイプを表示するかを判定する。
        /// </summary>
        public bool IsCategoryValidityControl
        {
            get
            {
                // Aggregate types show only when the plan check passes and the option setting
                // allows them.
                return ControlAuthority.IsBasicPlanOver() && AggregationTypeVisible;
            }
        }

        /// <summary>
        /// オプション設定による各エリアの表示非表示
        /// </summary>
        public bool BaseVisible
        {
            get
            {
                return _BaseVisible;
            }
            set
            {
                // There is no equality check, so every assignment reapplies all nine flags and the
                // heights. True shows all nine areas. False reads each one from the login's
                // m_option_setting, and a missing setting hides it.
                _BaseVisible = value;

                if (BaseVisible)
                {
                    OwnCompanyStaffVisible = true;
                    DepartmentVisible = true;
                    PropertyVisible = true;
                    SupplierStaffVisible = true;
                    DeliveryVisible = true;
                    DeliveryAddressVisible = true;
                    AggregationTypeVisible = true;
                    SummaryVisible = true;
                    MemoVisible = true;
                }
                else
                {
                    // m_option_settings
                    OwnCompanyStaffVisible = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.purchase_own_company_staff_display_flag ?? false;
                    DepartmentVisible = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.purchase_department_display_flag ?? false;
                    PropertyVisible = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.purchase_property_display_flag ?? false;
                    SupplierStaffVisible = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.purchase_supplier_staff_display_flag ?? false;
                    DeliveryVisible = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.purchase_delivery_display_flag ?? false;
                    DeliveryAddressVisible = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.purchase_delivery_address_display_flag ?? false;
                    AggregationTypeVisible = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.purchase_aggregation_type_display_flag ?? false;
                    SummaryVisible = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.purchase_summary_display_flag ?? false;
                    MemoVisible = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_option_setting?.purchase_memo_display_flag ?? false;
                }
                BaseVisibleHeight();
                RaisePropertyChanged(nameof(BaseVisible));

            }
        }

        /// <summary>
        /// オプション設定による各エリアの高さ
        /// </summary>
        public void BaseVisibleHeight()
        {
            // Visible single-line areas get 45 and the summary and memo 110, while hidden areas
            // get 0. Department, property and aggregate also need their second flag. For example,
            // DepartmentVisible true with IsDepartmentVisible false gives 0.
            if (OwnCompanyStaffVisible == false) OwnCompanyStaffHeight = 0; else OwnCompanyStaffHeight = 45;
            if ((DepartmentVisible == false) || (IsDepartmentVisible == false)) DepartmentHeight = 0; else DepartmentHeight = 45;
            if ((PropertyVisible == false) || (IsPropertyVisible == false)) PropertyHeight = 0; else PropertyHeight = 45;
            if (SupplierStaffVisible == false) SupplierStaffHeight = 0; else SupplierStaffHeight = 45;
            if (DeliveryVisible == false) DeliveryHeight = 0; else DeliveryHeight = 45;
            if (DeliveryAddressVisible == false) DeliveryAddressHeight = 0; else DeliveryAddressHeight = 45;
            if ((AggregationTypeVisible == false) || (IsCategoryValidityControl == false)) AggregationTypeHeight = 0; else AggregationTypeHeight = 45;
            if (SummaryVisible == false) SummaryHeight = 0; else SummaryHeight =110;
            if (MemoVisible == false) MemoHeight = 0; else MemoHeight =110;
        }

        private bool _OwnCompanyStaffVisible = true;
        /// <summary>
        /// 自社担当者表示
        /// </summary>
        public bool OwnCompanyStaffVisible
        {
            get
            {
                return _OwnCompanyStaffVisible;
            }
            set
            {
                if (_OwnCompanyStaffVisible != value)
                {
                    _OwnCompanyStaffVisible = value;
                    RaisePropertyChanged(nameof(OwnCompanyStaffVisible));
                }
            }
        }

        private bool _DepartmentVisible = true;
        /// <summary>
        /// 部門表示
        /// </summary>
        public bool DepartmentVisible
        {
            get
            {
                return _DepartmentVisible;
            }
            set
            {
                if (_DepartmentVisible != value)
                {
                    _DepartmentVisible = value;
                    // IsDepartmentVisible is computed from this value, so it is raised here as
                    // well.
                    RaisePropertyChanged(nameof(IsDepartmentVisible));
                    RaisePropertyChanged(nameof(DepartmentVisible));
                }
            }
        }

        private bool _PropertyVisible = true;
        /// <summary>
        /// 物件表示
        /// </summary>
        public bool PropertyVisible
        {
            get
            {
                return _PropertyVisible;
            }
            set
            {
                if (_PropertyVisible != value)
                {
                    _PropertyVisible = value;
                    // IsPropertyVisible is computed from this value, so it is raised here as well.
                    RaisePropertyChanged(nameof(IsPropertyVisible));
                    RaisePropertyChanged(nameof(PropertyVisible));
                }
            }
        }

        private bool _SupplierStaffVisible = true;
        /// <summary>
        /// 仕入先担当者表示
        /// </summary>
        public bool SupplierStaffVisible
        {
            get
            {
                return _SupplierStaffVisible;
            }
            set
            {
                if (_SupplierStaffVisible == value)
                    return;

                _SupplierStaffVisible = value;

                RaisePropertyChanged(nameof(SupplierStaffVisible));
            }
        }

        private bool _DeliveryVisible = true;
        /// <summary>
        /// 納品
        /// </summary>
        public bool DeliveryVisible
        {
            get
            {
                return _DeliveryVisible;
            }
            set
            {
                if (_DeliveryVisible == value)
                    return;

                _DeliveryVisible = value;

                RaisePropertyChanged(nameof(DeliveryVisible));
            }
        }

        private bool _DeliveryAddressVisible = true;
        /// <summary>
        /// 納品先
        /// </summary>
        public bool DeliveryAddressVisible
        {
            get
            {
                return _DeliveryAddressVisible;
            }
            set
            {
                if (_DeliveryAddressVisible == value)
                    return;

                _DeliveryAddressVisible = value;

                RaisePropertyChanged(nameof(DeliveryAddressVisible));
            }
        }

        private bool _AggregationTypeVisible = true;
        /// <summary>
        /// 集計タイプ
        /// </summary>
        public bool AggregationTypeVisible
        {
            get
            {
                return _AggregationTypeVisible;
            }
            set
            {
                if (_AggregationTypeVisible == value)
                    return;

                _AggregationTypeVisible = value;

                // IsCategoryValidityControl is computed from this value, so it is raised here as
                // well.
                RaisePropertyChanged(nameof(IsCategoryValidityControl));
                RaisePropertyChanged(nameof(AggregationTypeVisible));
            }
        }

        private bool _SummaryVisible = true;
        /// <summary>
        /// 概要
        /// </summary>
        public bool SummaryVisible
        {
            get
            {
                return _SummaryVisible;
            }
            set
            {
                if (_SummaryVisible == value)
                    return;

                _SummaryVisible = value;

                RaisePropertyChanged(nameof(SummaryVisible));
            }
        }

        private bool _MemoVisible = true;
        /// <summary>
        /// メモ
        /// </summary>
        public bool MemoVisible
        {
            get
            {
                return _MemoVisible;
            }
            set
            {
                if (_MemoVisible == value)
                    return;

                _MemoVisible = value;

                RaisePropertyChanged(nameof(MemoVisible));
            }
        }

        /// <summary>
        /// The height fields start at the values BaseVisibleHeight gives visible areas, so the
        /// layout matches before that method first runs.
        /// </summary>
        private int _SupplierStaffHeight = 45;
        /// <summary>
        /// 仕入先担当者　高さ
        /// </summary>
        public int SupplierStaffHeight
        {
            get
            {
                return _SupplierStaffHeight;
            }
            set
            {
                if (_SupplierStaffHeight == value)
                    return;

                _SupplierStaffHeight = value;

                RaisePropertyChanged(nameof(SupplierStaffHeight));
            }
        }
        private int _OwnCompanyStaffHeight = 45;
        /// <summary>
        /// 自社担当者　高さ
        /// </summary>
        public int OwnCompanyStaffHeight
        {
            get
            {
                return _OwnCompanyStaffHeight;
            }
            set
            {
                if (_OwnCompanyStaffHeight == value)
                    return;

                _OwnCompanyStaffHeight = value;

                RaisePropertyChanged(nameof(OwnCompanyStaffHeight));
            }
        }

        private int _DepartmentHeight = 45;
        /// <summary>
        /// 部門　高さ
        /// </summary>
        public int DepartmentHeight
        {
            get
            {
                return _DepartmentHeight;
            }
            set
            {
                if (_DepartmentHeight == value)
                    return;

                _DepartmentHeight = value;

                RaisePropertyChanged(nameof(DepartmentHeight));
            }
        }

        private int _PropertyHeight = 45;
        /// <summary>
        /// 物件　高さ
        /// </summary>
        public int PropertyHeight
        {
            get
            {
                return _PropertyHeight;
            }
            set
            {
                if (_PropertyHeight == value)
                    return;

                _PropertyHeight = value;

                RaisePropertyChanged(nameof(PropertyHeight));
            }
        }
        private int _DeliveryHeight = 45;
        /// <summary>
        /// 納品　高さ
        /// </summary>
        public int DeliveryHeight
        {
            get
            {
                return _DeliveryHeight;
            }
            set
            {
                if (_DeliveryHeight == value)
                    return;

                _DeliveryHeight = value;

                RaisePropertyChanged(nameof(DeliveryHeight));
            }
        }
        private int _DeliveryAddressHeight = 45;
        /// <summary>
        /// 納品先　高さ
        /// </summary>
        public int DeliveryAddressHeight
        {
            get
            {
                return _DeliveryAddressHeight;
            }
            set
            {
                if (_DeliveryAddressHeight == value)
                    return;

                _DeliveryAddressHeight = value;

                RaisePropertyChanged(nameof(DeliveryAddressHeight));
            }
        }

        private int _AggregationTypeHeight = 45;
        /// <summary>
        /// 集計タイプ　高さ
        /// </summary>
        public int AggregationTypeHeight
        {
            get
            {
                return _AggregationTypeHeight;
            }
            set
            {
                if (_AggregationTypeHeight == value)
                    return;

                _AggregationTypeHeight = value;

                RaisePropertyChanged(nameof(AggregationTypeHeight));
            }
        }
        private int _SummaryHeight = 110;
        /// <summary>
        /// 概要　高さ
        /// </summary>
        public int SummaryHeight
        {
            get
            {
                return _SummaryHeight;
            }
            set
            {
                if (_SummaryHeight == value)
                    return;

                _SummaryHeight = value;

                RaisePropertyChanged(nameof(SummaryHeight));
            }
        }
        
        private int _MemoHeight = 110;
        /// <summary>
        /// メモ　高さ
        /// </summary>
        public int MemoHeight
        {
            get
            {
                return _MemoHeight;
            }
            set
            {
                if (_MemoHeight == value)
                    return;

                _MemoHeight = value;

                RaisePropertyChanged(nameof(MemoHeight));
            }
        }

        /// <summary>
        /// 仕入先に初回残高が設定されているかをAPIで判定する。
        /// </summary>
        /// <param name="supplier_cd"></param>
        private bool IsInitialBalance(string supplier_cd)
        {
            // Looks up the supplier by code on a worker task and blocks for at most the task
            // timeout. No match, "[]", a null body or an expired wait all return false, which
            // SaveButtonAction treats as no initial balance.
            bool isInitialBalance = false;
            var services = new SupplierServices();
            ApiResultModel result = new ApiResultModel();
            var task = Task.Run(async () =>
            {
                result = await services.GetSuppliersByCodeAsync(supplier_cd);
                if (result != null && result.ResponseBody != null && !"[]".Equals(result.ResponseBody))
                {
                    m_suppliers model = JsonConvert.DeserializeObject<m_suppliers>(result.ResponseBody);
                    if (model != null)
                    {
                        isInitialBalance = model.is_initial_balance_supplier;
                    }
                }
            });
            Task.WaitAll(new Task[] { task }, (int)TimeoutsEnum.WaitTaskAll);
            return isInitialBalance;
        }

        /// <summary>
        /// Initialize sets this to true for Search and New and to false for every other mode.
        /// SaveButtonAction skips its save-and-move question when it is true, and PurchaseBasesSave
        /// uses it to suppress the success message.
        /// </summary>
        private bool _isVisibilityDetailCommand = true;
        public bool IsVisibilityDetailCommand
        {
            get { return _isVisibilityDetailCommand; }
            set
            {
                if (_isVisibilityDetailCommand == value)
                    return;

                _isVisibilityDetailCommand = value;

                RaisePropertyChanged(nameof(IsVisibilityDetailCommand));

            }
        }
        #endregion
    }
}
