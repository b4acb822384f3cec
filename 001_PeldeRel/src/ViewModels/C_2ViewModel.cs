/*
 * Holds the state fields and start-up path of the view model behind the C_2 screen, whose content
 * is organised in tabs for one project base record. The parameterised constructor records the
 * dispatcher, processing flag, project id and parent window name, then runs Initialize unless the
 * id is missing. Initialize takes login and system settings from the shared window properties
 * through GetAuth, loads the project base and its details, and builds the tabs only after the
 * details load succeeds. Any failure on that path leaves IsInitialize false. LoadedCommand later
 * reloads user settings and consumes a result that the Y_4_1_2 screen leaves in the shared
 * properties.
 */
using Infragistics.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Livet.Commands;
using System.Runtime.CompilerServices;
using GrapeCity.ActiveReports.Document.Section;
using GrapeCity.Windows.SpreadGrid;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Models.Conditions;
using PeldeRel.Properties;
using PeldeRel.Views;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Threading;
using Dispatcher = System.Windows.Threading.Dispatcher;
using DataTable = System.Data.DataTable;
using System.Diagnostics;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Printing;
using GrapeCity.ActiveReports;
using System.Windows.Controls.Primitives;
using ListBox = System.Windows.Controls.ListBox;

namespace PeldeRel.ViewModels
{
    public partial class C_2ViewModel : ViewModelDetail
    {
        /// <summary>
        /// 再読み込みID
        /// </summary>
        private static int _reloadId;

        #region プロパティ

        /// <summary>
        /// タブ情報
        /// </summary>
        private static ObservableCollection<TabItemEx> _ProjectTabs;

        /// <summary>
        /// 都道府県情報
        /// </summary>
        private static List<m_prefectures> _prefectureList;

        /// <summary>
        /// テンプレート登録保存メニューのタイトルを操作する
        /// </summary>
        private ViewModelCommand _templateSaveCommand;

        /// <summary>
        /// テンプレート選択メニューを操作する
        /// </summary>
        private ViewModelCommand _templateSelectCommand;
        /// <summary>
        /// 明細を他の選択した書類に登録するメニューを操作する
        /// </summary>
        private ViewModelCommand _saveToSelectCommand;
        /// <summary>
        /// ステータスを変更するメニューを操作する
        /// </summary>
        private ViewModelCommand _changeStatusCommand;

        /// <summary>
        /// 明細を原価書に登録するメニューを操作する
        /// </summary>
        private ViewModelCommand _saveToCostCommand;

        /// <summary>
        /// タブ情報
        /// </summary>
        public static Infragistics.Windows.Controls.TabItemEx Content { get; set; }

        /// <summary>
        /// 一時保持するセル位置
        /// </summary>
        public CellPosition tempPosition { get; set; }

        /// <summary>
        /// 表示しているタブインデックス
        /// </summary>
        private int _SelectedTabIndex = -1;
        /// <summary>
        /// ウインドウを閉じる
        /// </summary>
        private ViewModelCommand _closeCommand;

        /// <summary>
        /// 登録処理のICommand
        /// </summary>
        private ICommand _saveCommand;

        private ViewModelCommand _systemNameTradeConditionSearchCommand;

        private ViewModelCommand _textInputCommand;

        /// <summary>
        /// ステータスを変更するメニュータイトル
        /// </summary>
        private string _nameOfChangeStatus = "に変更する";
        /// <summary>
        /// 登録するメニュータイトル
        /// </summary>
        private string _nameOfSaveToSelf = "に登録する";
        /// <summary>
        /// 明細を原価書に登録するメニュータイトル
        /// </summary>
        private string _NameOfSaveToCost = "明細を原価書に登録する";
        /// <summary>
        /// 明細を請求書に登録するメニュータイトル
        /// </summary>
        private string _nameOfSaveToInvoice = "明細を請求書に登録する";
        /// <summary>
        /// 明細を受注(注文)請書に登録するメニュータイトル
        /// </summary>
        private string _nameOfSaveToSales = "明細を受注(注文)請書に登録する";
        /// <summary>
        /// 明細を他のの選択した書類に登録するメニュータイトル
        /// </summary>
        private string _nameOfSaveToSelect = "明細を他の選択した書類に登録する";
        /// <summary>
        /// 他のすべてに登録するメニュータイトル
        /// </summary>
        private string _nameOfSaveToAll = "他のすべてのタブに登録する";
        /// <summary>
        /// 他のすべてに登録するメニュー名称
        /// </summary>
        private string _nameOfSelf = "";

        #region private変数

        /// <summary>
        /// ログイン情報
        /// </summary>
        private static m_login_users _loginInfo;

        /// <summary>
        /// 品目カテゴリ情報
        /// </summary>
        private static List<KeyValuePair<int, string>> _itemCategoryList;

        /// <summary>
        /// タブ情報
        /// </summary>
        private static List<KeyValuePair<int, string>> _tabList;

        /// <summary>
        /// 消費税情報
        /// </summary>
        private static List<m_taxs> _taxList;

        /// <summary>
        /// 非課税リスト
        /// </summary>
        private static List<m_taxs> taxExempt;

        /// <summary>
        /// 軽減税率リスト
        /// </summary>
        private static List<int?> taxListReduced;

        /// <summary>
        /// Static, so one length record is shared by every C_2ViewModel instance rather than held
        /// per window.
        /// </summary>
        private static m_lengths _m_lengths;

        /// <summary>
        /// デフォルトスリップ高さ
        /// </summary>
        private int _slipHeight = 268;

        /// <summary>
        /// 初期ロード時に１回しか行わない処理を実施するために使用
        /// </summary>
        private ViewModelCommand _LoadedCommand;
        /// <summary>
        /// デフォルトスリップ行数
        /// </summary>
        private int _slipLine = 15;

        /// <summary>
        /// 自画面情報
        /// </summary>
        private const string MyWindowName = "C_2";

        /// <summary>
        /// 親画面情報
        /// </summary>
        private string parentWindowName = String.Empty;

        /// <summary>
        /// 初期画面情報
        /// </summary>
        private const string BasicWindowName = "C_1";

        /// <summary>
        /// 参照渡された初期画面情報
        /// </summary>
        private const string BasicReferenceWindowName = "C_1_";
        /// <summary>
        /// 全体のサイズ
        /// </summary>
        private int _totalWidth = 1060;
        /// <summary>
        /// 利益計のサイズ
        /// </summary>
        private int _summaryMiddleWidth ;
        /// <summary>
        /// 利益計のサイズ
        /// </summary>
        private int _summaryEndWidth;
        /// <summary>
        /// 現場幅
        /// </summary>
        private int _eventPlaceWidth = 70;

        /// <summary>
        /// 現場幅
        /// </summary>
        private int _placeWidth = 70;
        /// <summary>
        /// メーカ幅
        /// </summary>
        private int _makerNameWidth = 120;

        /// <summary>
        /// 規格幅
        /// </summary>
        private int _standardWidth = 120;

        /// <summary>
        /// 備考幅　
        /// </summary>
        private int _remarkWidth = 100;
        /// <summary>
        /// 明細リストの名称をセットするフラグ
        /// </summary>
        private bool _isSetDeatail = true;
        /// <summary>
        /// 削除処理中
        /// </summary>
        private bool _isCostDeleteProcess = false;
        /// <summary>
        /// 追加処理中
        /// </summary>
        private bool _isDetailsAddProcess = false;
        /// <summary>
        /// 原価リストを追加しているか
        /// </summary>
        private bool _isCostsAddProcess = false;

        /// <summary>
        /// 保存元
        /// </summary>
        private string _SavedTabName = String.Empty;

        /// <summary>
        /// ステータスを変更する処理で、正常処理でした場合はfalseに置き換える。
        /// </summary>
        private bool _isStatusChangeProcess = true;

        /// <summary>
        /// 変更前のステータス
        /// </summary>
        private byte? _beforeStatus = null;

        /// <summary>
        /// 変更後のステータス
        /// </summary>
        private byte? _afterStatus = null;

        /// <summary>
        /// Names for three print menu entries; nothing in this part of the class assigns them, so
        /// they stay null until set elsewhere in the class.
        /// </summary>
        private string _nameOfprintMenuD2;
        private string _nameOfprintMenuD3;
        private string _nameOfprintMenuD4;

        /// <summary>
        /// Each brush is built once per instance by parsing an ARGB hex string with ColorConverter
        /// and casting the result to Color.
        /// </summary>
        private System.Windows.Media.SolidColorBrush _listEvenBackgroundBrush = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFFFF"));
        private System.Windows.Media.SolidColorBrush _listOddBackgroundBrush = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFEAEAEA"));
        private System.Windows.Media.SolidColorBrush _activeEvenBackgroundBrush = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFE6F2FB"));
        private System.Windows.Media.SolidColorBrush _activeOddnBackgroundBrush = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFD3DFE8"));
        private System.Windows.Media.SolidColorBrush _headingBackgroundBrush = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFF08200"));
        private System.Windows.Media.SolidColorBrush _headingHierarchyBackgroundBrush1 = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF9BCAED"));
        private System.Windows.Media.SolidColorBrush _headingHierarchyBackgroundBrush2 = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFA4C681"));
        private System.Windows.Media.SolidColorBrush _headingHierarchyBackgroundBrush3 = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFF4B4D0"));

        /// <summary>
        /// These four active heading brushes use the same RGB part as the heading brushes above but
        /// an alpha byte of 3D instead of FF, so they draw translucent over what lies beneath.
        /// </summary>
        private System.Windows.Media.SolidColorBrush _activeHeadingBackgroundBrush = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#3DF08200"));
        private System.Windows.Media.SolidColorBrush _activeHeadingHierarchyBackgroundBrush1 = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#3D9BCAED"));
        private System.Windows.Media.SolidColorBrush _activeHeadingHierarchyBackgroundBrush2 = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#3DA4C681"));
        private System.Windows.Media.SolidColorBrush _activeHeadingHierarchyBackgroundBrush3 = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#3DF4B4D0"));

        private System.Windows.Media.SolidColorBrush _totalFontColor = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF002BFF"));


        /// <summary>
        /// 選択されている行情報のIDリスト
        /// </summary>
        List<int> selectedRowIndexList = new List<int>();
        /// <summary>
        /// Stays null until a grid is attached, so code reading it must allow for the null case.
        /// </summary>
        private GcSpreadGrid _centerSlipGrid = null;
        private int _centerColCount;
        private int _leftColCount;
        /// <summary>
        /// Static like _systemSetting below, so one value is shared by every instance and the
        /// latest writer wins.
        /// </summary>
        private static bool _dispSaveDialogFlag;
        private static m_system_settings _systemSetting;
        private bool _IsBusy;

        /// <summary>
        /// The command takes a ReportTypes parameter, so one command instance serves every report
        /// kind.
        /// </summary>
        private ListenerCommand<ReportTypes> _PrintCommand;
        private ICommand _openContextMenuCommand;
        private ICommand _openCopyMenuCommand;
        private ICommand _openPastMenuCommand;
        private ICommand _openInsertRowMenuCommand;
        private ICommand _openDeleteRowMenuCommand;
        private ICommand _openClearRowMenuCommand;
        private ICommand _openSelectedMenuCommand;
        private ICommand _openMatrixMenuCommand;
        private ICommand _keyUpCommand;
        private ICommand _openRefProductsCommand;
        private ICommand _openRefSystemNamesCommand;
        private ICommand _openRefVarietyCommand;
        private ICommand _openRefSupplierCommand;

        /// <summary>
        /// 列位置
        /// </summary>
        private Dictionary<string, int> _columnPosition;

        /// <summary>
        /// 非課税の税ID
        /// </summary>
        public const int taxID_exempt = 0;
        /// <summary>
        /// 軽減税率の税ID
        /// </summary>
        public const int taxID_reduction = 1;
        /// <summary>
        /// 標準税率の税ID
        /// </summary>
        public const int taxID_standard = 2;

        private bool isCalcHierarchyAmount;
        private ICommand _widthResetCommand;
        private ViewModelCommand _legalWelfareExpensesToDetailCommand;
        private ViewModelCommand _dSupplierSearchCommand;
        /// <summary>
        /// LoadedCommand fills this flag through the IsLowMemory property from the
        /// ProjectSlipSupport section of the loaded configuration.
        /// </summary>
        private bool _isLowMemory;

        /// <summary>
        /// 利益計算区分
        /// </summary>
        private SlipEnum.Type _grossProfitCalcKubun = SlipEnum.Type.estimate;

        #endregion
        #endregion
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public C_2ViewModel() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public C_2ViewModel(int? paramProcessingFlag, int? paramId, string paramParentName)
        {
            // The dispatcher is captured first because the null-id error path below posts its
            // message through it.
            CurrentDispatcher = Dispatcher.CurrentDispatcher;
            ProcessingFlag = paramProcessingFlag;
            // Chained assignment gives ProjectBaseId and ReloadId the same value; a null id
            // becomes 0 here, but the check below stops before that 0 is ever used for loading.
            ProjectBaseId = ReloadId = paramId.GetValueOrDefault();

            parentWindowName = paramParentName;

            if (paramId == null)
            {
                // The async lambda becomes an Action, so Invoke returns at the first await. The
                // error box is then posted back to the UI thread from a pool thread and does not
                // hold up the constructor, which goes on to log and return.
                CurrentDispatcher.Invoke(async () =>
                {
                    await Task.Run(() =>
                    {
                        CurrentDispatcher.Invoke(() =>
                            ShowMessage.ShowErrorMessages(MessageError.E0002,
                                new string[] { "案件基本情報" }, System.Windows.Forms.MessageBoxDefaultButton.Button1
                                ));
                    });
                });
                // Inside a constructor GetCurrentMethod().Name yields ".ctor", so the log line
                // carries that name followed by the same E0002 text the user sees.
                Logger.Error(MethodBase.GetCurrentMethod().Name + ":" + ShowMessage.GetErrorMessage(MessageError.E0002, new string[] { "案件基本情報" }));
                // Returning here skips Initialize entirely, so no project data or tabs are loaded
                // for this instance.
                IsInitialize = false;
                return;
            }
            Initialize();

        }
        #endregion
        #region コマンド

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            try
            {
                // Reset to -1 at the start of every Initialize call, before any step that can
                // fail.
                _lastGrossProfitCalcKubun = -1;
                OnLoad = true;
                // GetAuth must run before the check below, since it is what fills the login
                // information that the check reads.
                GetAuth();
                // The null-conditional covers both a missing login record and a login whose option
                // setting is null; either case shows E0002 without blocking and marks the instance
                // as not initialised.
                if (_loginInfo?.m_option_setting == null)
                {
                    CurrentDispatcher.Invoke(async () =>
                    {
                        await Task.Run(() =>
                        {
                            CurrentDispatcher.Invoke(() =>
                                ShowMessage.ShowErrorMessages(MessageError.E0002,
                                    new string[] { "オプション設定" }, System.Windows.Forms.MessageBoxDefaultButton.Button1
                                ));
                        });
                    });
                    IsInitialize = false;
                    return;
                }

                // Its return value is not checked, unlike the details search on the next step.
                SearchProjectBase(ProjectBaseId);

                // A false result stops start-up before tabs are created, so the screen never shows
                // tabs for details that failed to load.
                if (!SearchProjectDetails(ProjectBaseId))
                {
                    IsInitialize = false;
                    return;
                }

                // Runs only when the base search returned normally and the details search reported
                // success.
                CraeteTabs();
            }
            catch (Exception ex)
            {
                // Any exception from the steps above lands here. It is logged with stack trace and
                // message and not shown to the user, and IsInitialize is set false.
                IsInitialize = false;
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        /// <summary>
        /// 初期ロード時一回だけ処理する
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                // The command is created on first access and cached, so every binding reads the
                // same instance.
                return _LoadedCommand ?? (_LoadedCommand = new ViewModelCommand(() =>
                {
                    // While IsBusy is set the load step is skipped outright, including the
                    // settings reload and the hand-off below.
                    if (IsBusy)
                    {
                        return;
                    }
                    // Settings are reloaded on every run that is not skipped, so the two flags
                    // below reflect the configuration as it is stored at that moment.
                    SettingManager.Load();
                    DispSaveDialogFlag = SettingManager.Config.ProjectSlipSupport.DispSaveDialogFlag;
                    IsLowMemory = SettingManager.Config.ProjectSlipSupport.IsLowMemory;

                    // The key joins this screen's name and the Y_4_1_2 screen's name with "|";
                    // that is the slot where Y_4_1_2 leaves its result for C_2.
                    string key = "C_2" + "|" + "Y_4_1_2";
                    if (PeldeRelWindow.CurrentProperties.Contains(key))
                    {
                        // Y_4_1_2から商品企画検索の結果を受取る
                        CommonPageDataCollection dataSet = (CommonPageDataCollection)PeldeRelWindow.CurrentProperties[key];
                        if (dataSet != null)
                        {
                            // The stored code is cast to a nullable ReturnCode, so a value outside
                            // the enum falls to default and the entry is removed.
                            switch ((ReturnCode?)dataSet.ReturnCode)
                            {
                                case ReturnCode.OK:
                                    if (dataSet.DataClass != null)
                                    {
                                        m_productsCondition returnCondition = (m_productsCondition)dataSet.DataClass;
                                    }
                                    break;
                                // For None or NG the command returns before the Remove below, so
                                // the result stays in the shared properties and is seen again on
                                // the next load.
                                case ReturnCode.None:
                                case ReturnCode.NG:
                                    return;
                                default:
                                    break;
                            }
                        }
                        // Reached for OK, for any other code, and for a null entry, so each of
                        // these cases consumes the hand-off exactly once.
                        PeldeRelWindow.CurrentProperties.Remove(key);
                    }
                }));
            }
        }
        private void GetAuth()
        {
            // The hard cast yields null when the entry holds null and throws InvalidCastException
            // when it holds another type.
            LoginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
            // When no login object is present, SystemSetting is not touched and keeps whatever
            // value it already had.
            if (_loginInfo != null)
            {
                SystemSetting = _loginInfo.m_system_setting;
            }
        }



        #endregion
    }
}
