/*
 * Builds and initializes the F_2 view model for purchase details. Both constructors record the
 * processing flag, base id and parent window name, and run Initialize only when an id is given.
 * Initialize reads the login user from the shared window properties and requires its option
 * settings. It then loads purchase details for ProjectBaseId and only after that creates the tabs;
 * a failure at any step leaves IsInitialize false. LoadedCommand reloads user settings and
 * consumes a result another screen left in the shared properties, and AfterOpenReadOnlyCheck turns
 * two control-authority lookups into a yes/no answer with a message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GrapeCity.Windows.SpreadGrid;
using Livet.Commands;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Conditions;
using PeldeRel.Models.Common;
using Infragistics.Windows.Controls;
using MessageBoxDefaultButton = System.Windows.Forms.MessageBoxDefaultButton;

namespace PeldeRel.ViewModels
{
    public partial class F_2ViewModel: ViewModelDetail
    {
        #region フィールド
        private int _SelectedTabIndex = -1;
        /// <summary>
        /// Static, like several fields below, so one value is shared by every instance of this view
        /// model rather than held per window.
        /// </summary>
        private static int _reloadId;
        /// <summary>
        /// 都道府県のリスト
        /// </summary>
        private static List<KeyValuePair<int, string>> _prefectureList;

        private static ObservableCollection<TabItemEx> _PurchaseTabs;

        public static TabItemEx Content { get; set; }
        #region 機能メニューテンプレート操作
        /// <summary>
        /// テンプレート「慣習」操作クラス
        /// </summary>
        private ViewModelCommand _templateSaveCommand;
        /// <summary>
        /// テンプレート「慣習」操作クラス
        /// </summary>
        private ViewModelCommand _templateSelectCommand;
        private ViewModelCommand _closeCommand;
        #endregion
        /// <summary>
        /// 保存操作用クラス
        /// </summary>
        private ICommand _saveCommand;
        /// <summary>
        /// テキスト入力後のイベントクラス
        /// </summary>
        private ViewModelCommand _textInputCommand;
        private string _nameOfSaveToSelf = "に登録する";
        private string _NameOfSaveToPurchase = "明細を仕入書に登録する";
        private string _nameOfSelf = "";

        private static m_login_users _loginInfo;
        private static List<KeyValuePair<int, string>> _itemCategoryList;
        private static List<m_taxs> _taxList;
        private static List<m_taxs> taxExempt;
        private static List<int?> taxListReduced;
        private int _slipHeight = 268;
        private int _slipLine = 15;
        private List<t_project_slip_details> purchase_slip_order_details;
        /// <summary>
        /// Used as a prefix: AfterOpenReadOnlyCheck appends "_1" and "_2" to it, and LoadedCommand
        /// builds the shared-property key "F_2|Y_4_1_2" from it.
        /// </summary>
        private const string MyWindowName = "F_2";
        private const string BasicWindowName = "F_1";
        private const string BasicReferenceWindowName = "F_1_";
        private int _summaryMiddleWidth;
        private int _summaryEndWidth;
        int _totalWidth = 500;
        private string parentWindowName = string.Empty;
        private ViewModelCommand _LoadedCommand;
        private ViewModelCommand _dSupplierSearchCommand;
        private ViewModelCommand _eraseTargetCommand;
        private GcSpreadGrid _centerSlipGrid;
        /* セルのカラー */
        private string _SavedTabName = string.Empty;
        /// <summary>
        /// Each brush is built from an ARGB hex string; the cast to Color is needed because
        /// ColorConverter.ConvertFromString returns object.
        /// </summary>
        private SolidColorBrush _listEvenBackgroundBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
        private SolidColorBrush _listOddBackgroundBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFEAEAEA"));
        private SolidColorBrush _activeEvenBackgroundBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFE6F2FB"));
        private SolidColorBrush _activeOddnBackgroundBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFD3DFE8"));
        /// <summary>
        /// Created empty here, so the list is already non-null when the object is constructed.
        /// </summary>
        private List<int> selectedRowIndexList = new List<int>();

        private int _centerColCount;
        private int _leftColCount;
        private static bool _dispSaveDialogFlag;
        private bool _isLowMemory;
        private static m_system_settings _systemSetting;

        private bool _IsBusy;
        #endregion

        #region プロパティ
        private ListenerCommand<Enums.ReportTypes> _PrintCommand;

        #region 機能メニューテンプレート操作
        #endregion
        #region 右クリックコンテキストメニュー操作
        /// <summary>
        /// コンテキストメニュー操作用クラス
        /// </summary>
        private ICommand _openContextMenuCommand;
        /// <summary>
        /// 貼り付け形式操作用クラス
        /// </summary>
        private ICommand _openCopyMenuCommand;
        /// <summary>
        /// コピー範囲操作用クラス
        /// </summary>
        private ICommand _openPastMenuCommand;
        /// <summary>
        /// [行挿入]操作用クラス
        /// </summary>
        private ICommand _openInsertRowMenuCommand;
        /// <summary>
        /// [行削除]操作用クラス
        /// </summary>
        private ICommand _openDeleteRowMenuCommand;
        /// <summary>
        /// [値をクリア]操作用クラス
        /// </summary>
        private ICommand _openClearRowMenuCommand;
        /// <summary>
        /// [選択列の移動]操作用クラス
        /// </summary>
        private ICommand _openSelectedMenuCommand;
        /// <summary>
        /// 「行の入替」操作用クラス
        /// </summary>
        private ICommand _openMatrixMenuCommand;
        #endregion

        /// <summary>
        /// フォーカスアウト操作用クラス
        /// </summary>
        private ICommand _keyUpCommand;
        /// <summary>
        /// 参照：案件一覧表
        /// </summary>
        private ICommand _openRefProjectsCommand;

        /// <summary>
        /// 参照：製品マスタ
        /// </summary>
        private ICommand _openRefProductsCommand;

        /// <summary>
        /// 参照：システム名称マスタ
        /// </summary>
        private ICommand _openRefSystemNamesCommand;

        /// <summary>
        /// 参照：品種マスタ
        /// </summary>
        private ICommand _openRefVarietyCommand;

        #region カラムの列数
        /// <summary>カラムの列数を格納するディクショナリ</summary>
        private Dictionary<String, Int32> _columnPosition;
#endregion
        // 税区分 ID
        public const int taxID_exempt = 0;        // 非課税
        public const int taxID_reduction = 1;
        public const int taxID_standard = 2;      // 外税
        /// <summary>
        /// 列幅リセット用のクラス
        /// </summary>
        private ICommand _widthResetCommand;
        private object keyUp_sender;

        private Boolean _isSameProductNumber;
        private Boolean _isSameProductName;
        #endregion

        public F_2ViewModel()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="paramProcessingFlag">前画面の処理フラグ</param>
        /// <param name="paramId"></param>
        /// <param name="paramParentName"></param>
        public F_2ViewModel(int? paramProcessingFlag, int? paramId, string paramParentName)
        {
            // Captures the dispatcher of the creating thread; the message boxes shown later are
            // marshalled back through it.
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            this.ProcessingFlag = paramProcessingFlag;
            // Both ids take the given value, or 0 when it is null; the null case is then rejected
            // below.
            ProjectBaseId = this.ReloadId = paramId ?? 0;
            this.parentWindowName = paramParentName;

            // Without an id nothing can be loaded, so the error is only logged and Initialize is
            // skipped, leaving IsInitialize false.
            if (paramId == null)
            {
                Logger.Error(MethodBase.GetCurrentMethod().Name + ":" + ShowMessage.GetErrorMessage(Enums.MessageError.E0002, new string[] { "購買基本情報" }));
                this.IsInitialize = false;
                return;
            }
            Initialize();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="paramProcessingFlag">前画面の処理フラグ</param>
        /// <param name="paramId"></param>
        /// <param name="paramParentName"></param>
        public F_2ViewModel(int? paramProcessingFlag, int? paramId, string paramParentName, List<t_project_slip_details> t_purchase_slip_order_details)
        {
            this.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            this.ProcessingFlag = paramProcessingFlag;
            this.ReloadId = 0;//複製品名読込の場合、再読込なし
            ProjectBaseId = paramId ?? 0;
            this.parentWindowName = paramParentName;
            // Stores the caller's list reference itself; the list is not copied here.
            this.purchase_slip_order_details = t_purchase_slip_order_details;

            if (paramId == null)
            {
                // Invoke starts the async lambda, which returns at its first await; the message
                // box is then sent back to the UI thread from a pool thread, so it appears after
                // this constructor has returned instead of blocking it.
                CurrentDispatcher.Invoke(async () => {
                    await Task.Run(() => {
                        CurrentDispatcher.Invoke(() => {
                            ShowMessage.ShowErrorMessages(Enums.MessageError.E0002, new string[] { "購買基本情報" }, MessageBoxDefaultButton.Button1);
                        });
                    });
                });
                this.IsInitialize = false;
                return;

            }
            Initialize();
        }

        public override void Initialize()
        {
            try {
                // Set at the start of loading; nothing in this method resets it, including the
                // failure paths.
                OnLoad = true;

                // Must run first, because the option-settings check below reads the login user
                // that GetAuth fetches.
                GetAuth();

                // The null-conditional covers both a missing login user and a user without option
                // settings; either case shows E0002 in the same deferred way as the constructor
                // and stops initialization.
                if (_loginInfo?.m_option_setting == null) {
                    CurrentDispatcher.Invoke(async () => {
                        await Task.Run(() => {
                            CurrentDispatcher.Invoke(() => {
                                ShowMessage.ShowErrorMessages(Enums.MessageError.E0002, new string[] { "オプション設定" }, MessageBoxDefaultButton.Button1);
                            });
                        });
                    });
                    this.IsInitialize = false;
                    return;
                }

                // SearchPurchaseDetails loads the data for ProjectBaseId and reports success; the
                // tabs are created only when it returns true.
                if (!SearchPurchaseDetails(ProjectBaseId))
                {
                    this.IsInitialize = false;
                    return;
                }

                CraeteTabs();

            } catch (Exception ex) {
                // Any exception from the steps above is logged with its stack trace and swallowed,
                // so callers see the failure only through IsInitialize.
                this.IsInitialize = false;
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        /// <summary>
        /// Created on first access and reused afterwards, so every binding gets the same command
        /// instance.
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get {
                return this._LoadedCommand ?? (this._LoadedCommand = new ViewModelCommand(() => {
                    // While the view model is busy, the Loaded event does nothing at all, not even
                    // the settings reload.
                    if (this.IsBusy) {
                        return;
                    }
                    // Reloads the settings before copying the two ProjectSlipSupport options, so
                    // each load of the view takes their current values.
                    SettingManager.Load();
                    DispSaveDialogFlag = SettingManager.Config.ProjectSlipSupport.DispSaveDialogFlag;
                    IsLowMemory = SettingManager.Config.ProjectSlipSupport.IsLowMemory;
                    var windowOfName = MyWindowName + "|Y_4_1_2";
                    // Another screen leaves its result under this key. For example, MyWindowName
                    // "F_2" plus "|Y_4_1_2" gives "F_2|Y_4_1_2".
                    if (PeldeRelWindow.CurrentProperties.Contains(windowOfName))
                    {
                        var result1 = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[windowOfName];
                        if (result1 != null)
                        {
                            // Code 1 casts DataClass to m_productsCondition when it is set. Codes
                            // 0 and 9 return before the removal, so their entry stays in
                            // CurrentProperties. Any other code, or a null entry, falls through to
                            // the removal.
                            switch (result1.ReturnCode)
                            {
                                case 1:                    // 通常終了
                                    if (result1.DataClass != null)
                                    {
                                        m_productsCondition _product =
                                            (m_productsCondition)result1.DataClass;

                                    }
                                    break;
                                case 0:                     // F-10キー閉じる時
                                case 9:                     // 異常終了
                                    return;
                            }
                        }
                        PeldeRelWindow.CurrentProperties.Remove(windowOfName);
                    }
                }));
            }
        }
        #region 登録、編集リードオンリー制御
        /// <summary>
        /// 読取専用権限時のチェック
        /// </summary>
        protected Boolean AfterOpenReadOnlyCheck()
        {
            const Boolean returnBool = true;

            // Each lookup asks about one control id built from the window name; here those ids are
            // F_2_1 and F_2_2.
            var isOwnReadOnly = ControlAuthority.IsReadOnlyControl(MyWindowName + "_1");    // 仕入書
            var isOtherReadOnly = ControlAuthority.IsReadOnlyControl(MyWindowName + "_2");  // 製品名
            // The method returns true only when both lookups report read-only; each of the three
            // other combinations shows its own information message and returns false.
            if (!isOwnReadOnly && !isOtherReadOnly)                                                // 両方WriteOnlyのとき
            {
                // The message and the activation of the first PeldeRelWindow among the open
                // windows run synchronously on the captured dispatcher, so the method returns only
                // after the user closes the message.
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowInfoMessages(Enums.MessageInformation.I0020, new[] {
                        "読取専用権限",
                        "保存"}, MessageBoxDefaultButton.Button1);
                    // メインタスクバーを最前面に替える
                    ((PeldeRelWindow)Application.Current.Windows
                        .OfType<Window>()
                        .FirstOrDefault(w => w is PeldeRelWindow))
                        .Activate();
                });
                return false;
            }
            if (!isOwnReadOnly)             // 仕入書のみ WriteOnly
            {
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowInfoMessages(Enums.MessageInformation.I0023, new[] {
                        "仕入書",
                        "編集保存" }, MessageBoxDefaultButton.Button1);
                    // メインタスクバーを最前面に替える
                    ((PeldeRelWindow)Application.Current.Windows
                        .OfType<Window>()
                        .FirstOrDefault(w => w is PeldeRelWindow))
                        .Activate();
                });
                return false;
            }
            if (!isOtherReadOnly)           // 製品名のみ WriteOnly
            {
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowInfoMessages(Enums.MessageInformation.I0020, new[] {
                        "仕入書は読取専用権限",
                        "保存"  }, MessageBoxDefaultButton.Button1);
                    // メインタスクバーを最前面に替える
                    ((PeldeRelWindow)Application.Current.Windows
                        .OfType<Window>()
                        .FirstOrDefault(w => w is PeldeRelWindow))
                        .Activate();
                });
                return false;
            }

            return returnBool;
        }
        #endregion

        private void GetAuth()
        {
            // The entry is cast directly, so it must be null or an m_login_users; any other type
            // throws InvalidCastException, which Initialize catches and logs.
            this.LoginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // SystemSetting is updated only when a login user is present; otherwise it keeps
            // whatever value it already had.
            if (_loginInfo != null)
            {
                this.SystemSetting = _loginInfo.m_system_setting;
            }
        }
    }
}
