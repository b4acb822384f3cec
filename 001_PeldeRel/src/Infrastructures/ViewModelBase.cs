/*
 * Shared base view model for the tabbed screens. It opens screens as tabs in one static Tabs
 * collection that every view model shares, closes them, and reloads detail tabs; it also holds
 * common search-pattern, permission and Excel-export helpers. Most tab openers find the view type
 * by reflection from "PeldeRel.Views." + name + "Window", take the header from the ScreenTypes
 * display name, add a TabItemEx, rebuild TabController over Tabs and write an operation log.
 * Closing goes through the closing tab's own view model, which may auto-save or ask the user
 * first. Search patterns are loaded, saved and deleted through SearchConditionsServices, with
 * blocking waits of up to 20 seconds, and each list loaded by SearchCondition starts with a blank
 * entry.
 */
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using PeldeRel.Controls;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Models;
using PeldeRel.Models.Common;
using PeldeRel.Service;
using PeldeRel.ViewModels;
using PeldeRel.Views;
using Livet;
using Livet.Commands;
using Livet.Messaging;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace PeldeRel.Infrastructures
{
    public partial class ViewModelBase : ViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Dispatcher that the search-pattern and read-only paths call Invoke on to show messages.
        /// It must be assigned before those paths run, because they call Invoke on it directly.
        /// </summary>
        public Dispatcher CurrentDispatcher;

        /// <summary>
        /// Backing list for SearchConditions. DeleteSearchCondition reads its index 0, which
        /// SearchCondition fills with the blank pattern.
        /// </summary>
        protected List<t_search_conditions> _searchConditions;
        /// <summary>
        /// Selected pattern. _SaveSearchCondition and the selection handler write this field
        /// directly, so they skip the property's change notification.
        /// </summary>
        protected t_search_conditions _selectedSearchConditions;
        /// <summary>
        /// Created lazily by SaveSearchConditionsCommand. ConditionName uses null-conditional calls
        /// on this field and on the delete command because both stay null until they are first
        /// read.
        /// </summary>
        protected ViewModelCommand _SaveSearchConditionsCommand;
        protected ViewModelCommand _DeleteSearchConditionsCommand;
        /// <summary>
        /// キック元に返す値
        /// </summary>

        public CommonPageDataCollection ReturnModel { get; set; }
        /// <summary>
        /// 集計フラグを保持
        /// </summary>
        protected bool c_2_7_4flag;
        public Process app;
        /// <summary>
        /// A logger is fetched from NLog on every access instead of being kept in a field.
        /// </summary>
        public Logger Logger
        {
            get
            {
                return LogManager.GetCurrentClassLogger();
            }
        }
        /// <summary>
        /// Fixed return codes exposed as read-only properties; each getter returns the same
        /// constant on every call.
        /// </summary>
        public int ReturnTypeClose
        {
            get { return 9; }
        }
        public int ReturnTypeAddNew
        {
            get { return 1; }
        }
        public int ReturnTypeChange
        {
            get { return 2; }
        }

        /// <summary>
        /// _total starts at "0" and _totalw at 0 because the Total and Totalw setters only assign
        /// while the stored value is non-null.
        /// </summary>
        protected string _conditionName = string.Empty;
        private string _total = "0";
        private int? _totalw = 0;
        private string _lastUpdater = string.Empty;
        private string _formTitle = string.Empty;

        // 画面名
        public virtual string WindowName { get { return GetType().Name; } }

        public static bool IsGoolipVisible
        {
            get
            {
                // A missing login entry or contract leaves the null-conditional chain null, which
                // counts as service_kubun 0, so the property is then true. IsAllIndustryVisible is
                // always its opposite.
                var serviceKubun = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"])?.m_contract?.service_kubun ?? 0;
                return serviceKubun == 0;
            }
        }

        public static bool IsAllIndustryVisible
        {
            get { return !IsGoolipVisible; }
        }

        /// <summary>
        /// 検索フィルタで指定された日が調整されているか保持するリスト
        /// 終了日付があるControlのLostFocusとGotFocusで利用する
        /// </summary>
        private List<string> _lostFocusSearchingList = new List<string>();

        /// <summary>
        /// パラメータなしCosnt
        /// </summary>
        public ViewModelBase()
        {
            // For instances whose ToString text starts with one of these prefixes, the constructor
            // returns before fetching login info. ToString gives the full type name unless a
            // subclass overrides it, so "PeldeRel.ViewModels.C_2ViewModel" matches the third
            // prefix.
            if (this.ToString().StartsWith("FendaFen.ViewModels.A_1")
                                                        || this.ToString().StartsWith("FendaFen.ViewModels.A_2")
                                                        || this.ToString().StartsWith("PeldeRel.ViewModels.C_2_")
                                                        || this.ToString().StartsWith("PeldeRel.ViewModels.PeldeRelViewModel"))
            {
                return;
            }
            // Every other instance runs GetLonginInfo on a fresh CommonUtility as part of
            // construction.
            CommonUtility commUtil = new CommonUtility();
            commUtil.GetLonginInfo();
        }

        /// <summary>
        /// 新規生成と、明細のデータ取得メソッドのセット（検索結果から詳細画面を開く時は画面オープンのタイミングを調整する必要があるので）
        /// </summary>
        /// <param name="controller"></param>
        public ViewModelBase(ITabController controller)
        {
            // This constructor does not chain to the parameterless one, so GetLonginInfo is not
            // called on this path; it only stores the controller.
            TabController = controller;
        }

        /// <summary>
        /// コントローラーの初期化（明細のみ）
        /// </summary>
        public virtual void Initialize()
        {
        }
        /// <summary>
        /// 選択changed時のイベント（明細のみ）
        /// </summary>
        public virtual void AnyChecked()
        {
        }

        /// <summary>
        /// タブの参照を保持する（アイテム移動）
        /// </summary>
        public ITabController TabController { get; set; }

        /// <summary>
        /// Static, so every view model instance reads and changes the same tab list. The setter
        /// ignores the same reference and raises no change notification, so bindings see only
        /// changes made inside the collection.
        /// </summary>
        public static ObservableCollection<TabItemEx> Tabs
        {
            get { return _Tabs; }
            set
            {
                if (_Tabs == value)
                    return;
                _Tabs = value;
            }
        }

        private ICommand _OpenTabCommand;
        /// <summary>
        /// Created on first read and reused afterwards. The command's string parameter is the
        /// window name handed to OpenClick2.
        /// </summary>
        public ICommand OpenTabCommand
        {
            get
            {
                if (_OpenTabCommand == null)
                    _OpenTabCommand = new RelayCommand<string>(OpenClick2);
                return _OpenTabCommand;
            }
        }

        /// <summary>
        /// ビューモデルとウィンドウ名を渡してタブを開く（仕向けvm対応と詳細画面オープン時のデータ渡しを含めなければならないので改変）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="windowName"></param>
        /// <param name="viewModel"></param>
        public void OpenTabWithViewModel<T>(string windowName, T viewModel) where T : ViewModelBase
        {
            // The selected tab's name is read first, for the log. With no tab selected,
            // FirstOrDefault yields null, the .Name access throws and the catch shows the error.
            try
            {
                var title = Tabs.Where(x => x.IsSelected).FirstOrDefault().Name;
                // The view is built and given viewModel before the duplicate check, so when
                // checkTabs finds an open tab this new view is dropped. An unknown window name
                // makes Type.GetType return null, and CreateInstance then throws.
                var newTab = Activator.CreateInstance(Type.GetType("PeldeRel.Views." + windowName + "Window"));
                ((FrameworkElement)newTab).DataContext = viewModel;
                EnumDisplayNameConverter importEnum = new EnumDisplayNameConverter(typeof(ScreenTypes));
                // Enum.Parse throws for a name that is not a ScreenTypes member, and the catch
                // reports it. The header is that member's display name.
                ScreenTypes screenType = (ScreenTypes)Enum.Parse(typeof(ScreenTypes), windowName);
                var headerStr = importEnum.ConvertToString(screenType);

                if (checkTabs(windowName))
                    return;

                var element = new FrameworkElement();
                // A fresh element outside any tree has no parent resources, so the lookup falls
                // through to application resources. A missing key gives a null Style.
                var customTabStyle = (Style)element.TryFindResource("myCustomTab");

                Tabs.Add(new TabItemEx { Header = headerStr, Name = windowName, Content = newTab, IsSelected = true, CloseButtonVisibility = TabItemCloseButtonVisibility.Visible, Style = customTabStyle });
                // TabController is rebuilt around the shared Tabs after each add or remove, so it
                // reflects the current tab list.
                TabController = new TabController(Tabs);
                AddOperationLog(title, windowName + " OpenTab", headerStr + "タブを開く");
                // FormTitle is set on this calling view model, not on viewModel.
                FormTitle = headerStr;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                MessageBox.Show(ex.Message + Environment.NewLine + ex.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// 名前＝画面名でタブを開く処理（コマンド側処理）
        /// </summary>
        /// <param name="windowName"></param>
        public void OpenClick2(string windowName)
        {
            try
            {
                // Same steps as OpenTabWithViewModel, except that the new view gets no DataContext
                // here and the log records windowName as the caller.
                var newTab = Activator.CreateInstance(Type.GetType("PeldeRel.Views." + windowName + "Window"));


                EnumDisplayNameConverter importEnum = new EnumDisplayNameConverter(typeof(ScreenTypes));
                ScreenTypes screenType = (ScreenTypes)Enum.Parse(typeof(ScreenTypes), windowName);
                var headerStr = importEnum.ConvertToString(screenType);

                // checkTabs lets names starting with C_1, C_2, F_1, F_2 or Y_4_1_2 open again. Any
                // other name that is already open is selected instead.
                if (checkTabs(windowName))
                    return;

                var element = new FrameworkElement();
                var customTabStyle = (Style)element.TryFindResource("myCustomTab");

                Tabs.Add(new TabItemEx { Header = headerStr, Name = windowName, Content = newTab, IsSelected = true, CloseButtonVisibility = TabItemCloseButtonVisibility.Visible, Style = customTabStyle });
                TabController = new TabController(Tabs);
                AddOperationLog(windowName, "Open", headerStr + "タブを開く");
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                MessageBox.Show(ex.Message + Environment.NewLine + ex.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private ICommand _OpenUniqueTabCommand;
        public ICommand OpenUniqueTabCommand
        {
            get
            {
                if (_OpenUniqueTabCommand == null)
                    _OpenUniqueTabCommand = new RelayCommand<string>(OpenUniqueClick);
                return _OpenUniqueTabCommand;
            }
        }

        /// <summary>
        /// メニュー、ページを呼び出し処理（開いているウィンドウが複数あると開けない処理）
        /// </summary>
        /// <param name="windowName"></param>
        public void OpenUniqueClick(string windowName)
        {
            try
            {
                var newTab = Activator.CreateInstance(Type.GetType("PeldeRel.Views." + windowName + "Window"));

                EnumDisplayNameConverter importEnum = new EnumDisplayNameConverter(typeof(ScreenTypes));
                ScreenTypes screenType = (ScreenTypes)Enum.Parse(typeof(ScreenTypes), windowName);
                var headerStr = importEnum.ConvertToString(screenType);

                // Unlike checkTabs, this test exempts no names: any tab with the same Name is
                // selected. The empty exception then jumps to the catch, which shows nothing
                // because the message is empty.
                if (Tabs.Where(w => w.Name == windowName).Count() > 0)
                {
                    Tabs.Where(w => w.Name == windowName).FirstOrDefault().IsSelected = true;
                    throw new Exception("");
                }

                var element = new FrameworkElement();
                var customTabStyle = (Style)element.TryFindResource("myCustomTab");

                Tabs.Add(new TabItemEx { Header = headerStr, Name = windowName, Content = newTab, IsSelected = true, CloseButtonVisibility = TabItemCloseButtonVisibility.Visible, Style = customTabStyle });
                TabController = new TabController(Tabs);
                AddOperationLog(windowName, "Open", headerStr + "タブを開く");
            }
            catch (Exception e)
            {

                // A dialog appears only when both the exception message and an inner exception
                // message are non-empty; an error without an inner exception shows no dialog.
                if (!string.IsNullOrEmpty(e.Message))
                {
                    if (!string.IsNullOrEmpty(e.InnerException?.Message))
                    {
                        MessageBox.Show(e.Message + Environment.NewLine + e.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }

        /// <summary>
        ///  タブを開く、詳細画面用、パラメータを設定できる
        /// </summary>
        /// <param name="windowName">画面名</param>
        /// <param name="newTab">オープンするタブ</param>
        /// <param name="isReOpen">reopenフラグ(true:再度開く時)</param>
        /// <param name="id">開くタブのID</param>
        public void OpenTabWithParam(string windowName, Object newTab, bool isReOpen = false, int? id = null, string content = "")
        {
            try
            {
                EnumDisplayNameConverter importEnum = new EnumDisplayNameConverter(typeof(ScreenTypes));
                ScreenTypes screenType = (ScreenTypes)Enum.Parse(typeof(ScreenTypes), windowName);
                var headerStr = importEnum.ConvertToString(screenType);

                // uid ties the tab to a record. GetUid("C_2", 15) and GetUid("C_2_", 15) both give
                // "C_2_15", which checkSameTabExist and detailReload later match on.
                var uid = GetUid(windowName, id);

                // checkTabs compares names only, so id plays no part here. On a reopen the check
                // is skipped so the old tabs can be replaced. The finally block still runs
                // SelectedTab after this return.
                if (checkTabs(windowName, id) && !isReOpen)
                    return;

                if (isReOpen)
                {
                    //破棄する画面名はWindowの後に_がない画面名を取得する
                    string oldWindowName = windowName;
                    // The trailing underscore is stripped, so "C_2_" becomes "C_2"; tabs opened
                    // under both "C_2" and "C_2_" are then collected and closed.
                    if (oldWindowName.Substring(oldWindowName.Length - 1) == ("_"))
                    {
                        oldWindowName = oldWindowName.Substring(0, oldWindowName.Length - 1);
                    }

                    var oldTabs = GetTabItemExs(oldWindowName);
                    oldTabs.AddRange(GetTabItemExs(oldWindowName + "_"));
                    foreach (var oldTab in oldTabs)
                    {
                        // Each old tab is closed through its own view model's TabClose, which may
                        // save or ask the user. If it returns false the new tab is not added,
                        // though SelectedTab still runs from finally.
                        if (!((ViewModelBase)((UserControl)oldTab.Content).DataContext).TabClose(oldTab))
                        {
                            return;
                        }
                    }
                }
                var element = new FrameworkElement();
                var customTabStyle = (Style)element.TryFindResource("myCustomTab");
                var tab = new TabItemEx
                {
                    Header = headerStr,
                    Content = newTab,
                    Name = windowName,
                    IsSelected = true,
                    CloseButtonVisibility = TabItemCloseButtonVisibility.Visible,
                    Style = customTabStyle,
                    Uid = uid,
                };
                // A tooltip is added only when content is not equal to the empty string. A null
                // content also passes this test and gets a tooltip with null content.
                if (!string.Empty.Equals(content))
                {
                    var tooltip = new ToolTip();
                    tooltip.Content = content;
                    tooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
                    tooltip.PlacementRectangle = new Rect(-5, 5, 100, 50);
                    tab.ToolTip = tooltip;
                }
                Tabs.Add(tab);
                TabController = new TabController(Tabs);
                // newTab must be a UserControl whose DataContext is a ViewModelBase. Its
                // ProcessingFlag chooses the logged operation name and display text, and "Open" is
                // used when the flag is null.
                var parseResult = ((ViewModelBase)((System.Windows.Controls.UserControl)newTab).DataContext).ProcessingFlag;
                AddOperationLog(windowName, parseResult != null ? ((SystemSettingEnum.ProcessingFlag)parseResult).ToString() : "Open", headerStr + " " + (parseResult != null ? EnumDisplayName.GetName((SystemSettingEnum.ProcessingFlag)parseResult) : "タブを開く"));
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + Environment.NewLine + e.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                SelectedTab(windowName);
            }
        }

        /// <summary>
        /// Selects by display header, not by Name. Among tabs whose Header equals the screen's
        /// display name, the last one in Tabs wins, because the list is reversed and the loop stops
        /// after its first item. The selection is queued with BeginInvoke on the current thread's
        /// dispatcher, so it runs after the current work. Failures, including a non-string Header,
        /// are only logged.
        /// </summary>
        private void SelectedTab(string windowName)
        {
            try
            {
                EnumDisplayNameConverter importEnum = new EnumDisplayNameConverter(typeof(ScreenTypes));
                ScreenTypes screenType = (ScreenTypes)Enum.Parse(typeof(ScreenTypes), windowName);
                var dispName = importEnum.ConvertToString(screenType);

                var isSelectedTabs = Tabs.Where(w => (string)w.Header == dispName).Reverse().ToList();
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                {
                    foreach (var selectTab in isSelectedTabs)
                    {
                        selectTab.IsSelected = true;
                        break;
                    }
                }));

            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
        }

        private ICommand _CloseTabCommand;
        public ICommand CloseTabCommand
        {
            get
            {
                if (_CloseTabCommand == null)
                    _CloseTabCommand = new RelayCommand<string>(CloseClick);
                return _CloseTabCommand;
            }
        }

        /// <summary>
        /// By default the view model reports that it is not editing. TabClose asks the closing
        /// tab's view model, so a subclass that overrides this decides whether closing saves or
        /// asks first.
        /// </summary>
        public virtual bool IsEditing()
        {
            return false;
        }
        /// <summary>
        ///　リストから詳細画面を開く処理（戻り値がタブアイテムなので処理の改変が必要）
        /// </summary>
        /// <param name="windowname"></param>

        public TabItemEx OpenClick3(string windowname)
        {
            // This path has no duplicate check and no custom style, so a new tab is always added.
            // The header comes from scanning ScreenTypes for a member whose name equals
            // windowname; with no match it stays empty.
            try
            {
                var newTab = Activator.CreateInstance(Type.GetType("PeldeRel.Views." + windowname + "Window"));
                EnumDisplayNameConverter importEnum = new EnumDisplayNameConverter(typeof(ScreenTypes));
                var tabHeader = string.Empty;
                foreach (var cnt in Enum.GetValues(typeof(ScreenTypes)))
                {
                    if (cnt.ToString() == windowname)
                    {
                        // The member is converted to its Int16 value first, so ConvertToString
                        // receives a number rather than the enum value.
                        tabHeader = new EnumDisplayNameConverter(typeof(ScreenTypes)).ConvertToString(Convert.ToInt16(cnt));
                        break;
                    }
                }
                var newTabItem = new TabItemEx { Header = tabHeader, Name = windowname, Content = newTab, IsSelected = true, CloseButtonVisibility = TabItemCloseButtonVisibility.Visible };
                Tabs.Add(newTabItem);
                TabController = new TabController(Tabs);
                AddOperationLog(windowname, "Open", tabHeader + " タブを開く");
                return newTabItem;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + Environment.NewLine + e.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
                // On failure an empty, unattached TabItemEx is returned, so callers always get a
                // non-null tab.
                return new TabItemEx();
            }
        }

        /// <summary>
        /// Like OpenClick3, but the caller supplies the header text, so no ScreenTypes lookup is
        /// made and any resolvable view name works.
        /// </summary>
        public TabItemEx OpenClickRpt(string windowname, string dispName)
        {
            try
            {
                var newTab = Activator.CreateInstance(Type.GetType("PeldeRel.Views." + windowname + "Window"));

                var newTabItem = new TabItemEx { Header = dispName, Name = windowname, Content = newTab, IsSelected = true, CloseButtonVisibility = TabItemCloseButtonVisibility.Visible };
                Tabs.Add(newTabItem);
                TabController = new TabController(Tabs);
                AddOperationLog(windowname, "Open", dispName + "タブを開く");
                return newTabItem;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + Environment.NewLine + e.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
                return new TabItemEx();
            }
        }

        /// <summary>
        /// Backing store for the static Tabs property, shared by every instance.
        /// </summary>
        private static ObservableCollection<TabItemEx> _Tabs;
        /// <summary>
        /// ユーザー選択によりたブを開く（検索品目、検索単品品目の除外したい）
        /// </summary>
        public void OpenClick(MenuTreeSource tocItem)
        {
            try
            {
                // If any open tab is disabled, the menu click is ignored altogether.
                foreach (var tab in Tabs)
                {
                    if (!tab.IsEnabled)
                    {
                        return;
                    }
                }

                // This is a substring test against one string, so every window name found inside
                // it, such as "M_5" or "Z_1", opens as a modal dialog instead of a tab.
                if ("IJKVZ_1M_5".Contains(tocItem.windowname))
                {
                    openDialog(tocItem);
                    return;
                }

                var newTab = Activator.CreateInstance(Type.GetType("PeldeRel.Views." + tocItem.windowname + "Window"));

                EnumDisplayNameConverter importEnum = new EnumDisplayNameConverter(typeof(ScreenTypes));
                ScreenTypes screenType = (ScreenTypes)Enum.Parse(typeof(ScreenTypes), tocItem.windowname);
                var headerStr = importEnum.ConvertToString(screenType);

                // An already open screen with this name is selected, and the empty exception ends
                // the method without a message, as in OpenUniqueClick.
                if (Tabs.Where(w => w.Name == tocItem.windowname).Count() > 0)
                {
                    Tabs.Where(w => w.Name == tocItem.windowname).FirstOrDefault().IsSelected = true;
                    throw new Exception("");
                }

                var element = new FrameworkElement();
                var customTabStyle = (Style)element.TryFindResource("myCustomTab");

                Tabs.Add(new TabItemEx { Header = headerStr, Name = tocItem.windowname, Content = newTab, IsSelected = true, CloseButtonVisibility = TabItemCloseButtonVisibility.Visible, Style = customTabStyle });
            }
            catch (Exception e)
            {
                if (!string.IsNullOrEmpty(e.Message))
                {
                    if (!string.IsNullOrEmpty(e.InnerException?.Message))
                    {
                        MessageBox.Show(e.Message + Environment.NewLine + e.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the screen as a modal window instead of a tab. The view model and window types are
        /// found by reflection, and if either is missing the method ends without a message. The
        /// view model is built through its parameterless constructor, and ShowDialog blocks until
        /// the window closes.
        /// </summary>
        private void openDialog(MenuTreeSource tocItem)
        {
            try
            {
                Type viewModelType = Type.GetType($"PeldeRel.ViewModels.{tocItem.windowname}ViewModel");
                if (viewModelType == null)
                {
                    return;
                }
                Type viewType = Type.GetType($"PeldeRel.Views.{tocItem.windowname}Window");
                if (viewType == null)
                {
                    return;
                }
                object[] args = { };
                var window = Activator.CreateInstance(viewType) as Window;

                object viewModel = Activator.CreateInstance(viewModelType, System.Reflection.BindingFlags.CreateInstance, null, args, null);
                window.DataContext = viewModel;
                window.ShowDialog();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + Environment.NewLine + e.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// True when this instance is the DataContext of the selected tab's content. It throws when
        /// no tab is selected or the content is not a UserControl.
        /// </summary>
        public bool IsExistsInTabs()
        {
            var tabViewModel = ((UserControl)Tabs.Where(w => w.IsSelected).FirstOrDefault().Content).DataContext;
            if (this == tabViewModel)
                return true;
            else
                return false;
        }

        /// <summary>
        /// オープン処理の前に判定
        /// オープンされているウインドウがあるか判定し、オープンされていれば、オープンされているウインドウをアクティブに。
        /// </summary>
        /// <param name="windowName"></param>
        /// <returns></returns>
        protected bool checkTabs(string windowName, int? id = null)
        {
            Console.WriteLine(windowName);
            // Only the name is compared; id does not affect the result. An open tab with this name
            // is selected and true is returned, except for names starting with C_1, C_2, F_1, F_2
            // or Y_4_1_2, which may be open several times and always give false.
            if (Tabs.Where(w => w.Name == windowName).Count() > 0 && !windowName.StartsWith("C_1") && !windowName.StartsWith("C_2") && !windowName.StartsWith("F_1") && !windowName.StartsWith("F_2") && !windowName.StartsWith("Y_4_1_2"))
            {
                Tabs.Where(w => w.Name == windowName).FirstOrDefault().IsSelected = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 同じ画面が、同じ行が開かれているかどうか判定、同じ行が開かれているならばフォーカスを合わせる。
        /// </summary>
        /// <param name="windowName"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        protected bool checkSameTabExist(string windowName, int? id = null)
        {
            // Matches by Uid, so the same screen showing another record does not count. A null id
            // always gives false without searching.
            bool exsistFlg = false;
            if (id != null)
            {
                var sameTabs = new List<TabItemEx>();
                var uid = GetUid(windowName, id);
                sameTabs = Tabs.Where(w => w.Uid == uid).ToList();
                if (sameTabs.Count() > 0)
                {
                    exsistFlg = true;
                    sameTabs.FirstOrDefault().IsSelected = true;  //すでに開いている同じIDのタブが存在している場合はそのタブを開いて遷移する
                }
            }
            return exsistFlg;
        }

        protected string GetUid(string windowName, int? id)
        {
            // Joins name and id with "_" unless the name already ends in "_". ("F_2", 7) gives
            // "F_2_7", and ("F_2_", 7) also gives "F_2_7"; a null id gives "F_2_" either way. An
            // empty name makes Substring throw.
            var uid = windowName + "_" + id;
            if (windowName.Substring(windowName.Length - 1) == ("_")) //windowの後に　"_"が存在している時は詳細画面から開いたタブと特定する
            {
                uid = windowName + id;
            }

            return uid;
        }

        protected void SetUid(string windowName, int? id)
        {
            var uid = GetUid(windowName, id);

            Tabs.Where(w => w.IsSelected).FirstOrDefault();

            // Stamps the Uid on whichever tab is selected now, so this must run while the tab
            // being identified is the selected one. With no selected tab it throws.
            Tabs.Where(w => w.IsSelected).FirstOrDefault().Uid = uid;
        }

        /// <summary>
        /// 編集中破棄確認
        /// （タイトル、市場情報、VCなどで利用）
        /// </summary>
        /// <param name="Uid"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        protected bool CheckIsEditing(string Uid, int index)
        {
            // For a C_2 or F_2 Uid, the view model at index must be of that type. If its ReloadId
            // is 0, true is returned without saving; otherwise pending edits are saved by
            // AutoRegistSaveData. Every path returns true, and other Uids pass through untouched.
            if (Uid.StartsWith("C_2"))  //Uidのタブがタイトル詳細の場合は編集中画面破棄の確認
            {
                var c_2ViewModel = (C_2ViewModel)((UserControl)Tabs[index].Content).DataContext;
                if (c_2ViewModel.ReloadId == 0)
                {
                    return true;
                }
                if (c_2ViewModel.IsEditing())
                {
                    c_2ViewModel.AutoRegistSaveData();
                }
            }

            if (Uid.StartsWith("F_2"))  //Uidのタブが市場詳細の場合は編集中画面破棄の確認
            {
                var f_2ViewModel = (F_2ViewModel)((UserControl)Tabs[index].Content).DataContext;
                if (f_2ViewModel.ReloadId == 0)
                {
                    return true;
                }
                if (f_2ViewModel.IsEditing())
                {
                    f_2ViewModel.AutoRegistSaveData();
                }
            }

            return true;
        }

        /// <summary>
        /// 詳細画面の１行表示リロード処理(両詳細で処理が違うので処理を分割中)
        /// </summary>
        /// <param name="Uid"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        protected bool detailReload(string Uid, int index)
        {
            // A reload runs only if a tab with exactly this Uid exists, and the Uid prefix chooses
            // reloadC_2 or reloadF_2. The base versions of both return true on every path, so a
            // false result can come only from an override.
            if (Uid.StartsWith("C_2") && Tabs.Where(w => w.Uid == Uid).Count() > 0)  //同じタイトルかどうかの判定重複で表示抑止
            {
                if (!reloadC_2(Uid, index)) return false;
            }
            if (Uid.StartsWith("F_2") && Tabs.Where(w => w.Uid == Uid).Count() > 0)  //同じ市場を表示しているか判定
            {
                if (!reloadF_2(Uid, index)) return false;
            }

            return true;
        }

        public virtual bool reloadC_2(string Uid, int index)
        {
            // The id is the text after the last underscore. "C_2_15" gives 15, while "C_2_" leaves
            // an empty tail that fails TryParse, so the id stays null.
            int tryreslt = 0;
            int? reloadTitleId = null;
            if (int.TryParse(Uid.Split('_').LastOrDefault(), out tryreslt))
            {
                reloadTitleId = int.Parse(Uid.Split('_').LastOrDefault());
            }
            // If the tab already shows that id, nothing is rebuilt and true is returned.
            if (((C_2ViewModel)((UserControl)Tabs[index].Content).DataContext).ReloadId == reloadTitleId)
            {
                return true;
            }

            Process process = new Process();
            bool Processstart = false;
            try
            {
                try
                {
                    // The program path comes from the "Busy" application resource, relative to the
                    // app's base directory, and is started through the shell. If it fails to
                    // start, the failure is only logged and the reload still goes ahead.
                    string path = (string)App.Current.TryFindResource("Busy");
                    process.StartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
                    process.StartInfo.UseShellExecute = true;
                    Processstart = process.Start();
                }
                catch (Exception procerr)
                {
                    Logger.Error(procerr.StackTrace + ":" + procerr.Message);
                }

                Type type = Type.GetType("PeldeRel.ViewModels.C_2ViewModel");
                Type viewType = Type.GetType("PeldeRel.Views.C_2Window");
                // The argument order must match a C_2ViewModel constructor. The processing flag is
                // New (0) only for id 0; a null id gives Reference (1).
                object[] args = { reloadTitleId == 0 ? 0 : 1, reloadTitleId, "C_1" };

                // A fresh window and view model are built. The tab's content is swapped only when
                // the view model reports IsInitialize; otherwise the old screen stays.
                C_2Window C_2_window = (C_2Window)Activator.CreateInstance(viewType);
                var c_2ViewModel = (C_2ViewModel)Activator.CreateInstance(type, System.Reflection.BindingFlags.CreateInstance, null, args, null);
                if (c_2ViewModel.IsInitialize)
                {
                    C_2_window.DataContext = c_2ViewModel;
                    Tabs[index].Content = C_2_window;

                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                // The started process is killed whether or not the rebuild succeeded. Errors from
                // Kill, such as the process having already exited, are ignored.
                if (Processstart)
                {
                    try
                    {
                        process.Kill();
                    }
                    catch
                    {

                    }

                }
            }
            // Always true, even when building the new screen failed and only a log entry was
            // written.
            return true;
        }

        public virtual bool reloadF_2(string Uid, int index)
        {
            int tryreslt = 0;
            int? reloadMarketId = null;
            if (int.TryParse(Uid.Split('_').LastOrDefault(), out tryreslt))
            {
                reloadMarketId = int.Parse(Uid.Split('_').LastOrDefault());
            }
            var f_2VM = (F_2ViewModel)((UserControl)Tabs[index].Content).DataContext;
            if (f_2VM.ReloadId == reloadMarketId)
            {
                return true;
            }
            // A view model still at ReloadId 0 adopts the parsed id and keeps its screen. A Uid
            // with no numeric tail makes .Value throw here, outside the try.
            if (f_2VM.ReloadId == 0)
            {
                f_2VM.ReloadId = reloadMarketId.Value;
                return true;
            }

            Process process = new Process();
            bool Processstart = false;
            try
            {
                try
                {
                    string path = (string)App.Current.TryFindResource("Busy");
                    process.StartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
                    process.StartInfo.UseShellExecute = true;
                    Processstart = process.Start();
                }
                catch (Exception procerr)
                {
                    Logger.Error(procerr.StackTrace + ":" + procerr.Message);
                }

                Type type = Type.GetType("PeldeRel.ViewModels.F_2ViewModel");
                Type viewType = Type.GetType("PeldeRel.Views.F_2Window");
                // Arguments follow reloadC_2, with "F_1" as the last one. An id of 0 gives flag 0;
                // any other id, null included, gives 1.
                object[] args = { reloadMarketId == 0 ? 0 : 1, reloadMarketId, "F_1" };

                F_2Window f_2Window = (F_2Window)Activator.CreateInstance(viewType);
                F_2ViewModel f_2ViewModel = (F_2ViewModel)Activator.CreateInstance(type, System.Reflection.BindingFlags.CreateInstance, null, args, null);
                {
                    if (f_2ViewModel.IsInitialize)
                    {
                        f_2Window.DataContext = f_2ViewModel;
                        Tabs[index].Content = f_2Window;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            finally
            {
                if (Processstart)
                {
                    // Unlike reloadC_2, the busy process is left running for another 500 ms before
                    // it is killed.
                    Thread.Sleep(500);
                    try
                    {
                        process.Kill();
                    }
                    catch
                    {

                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a copy as a list, so callers such as OwnTabClose can remove tabs from Tabs while
        /// looping. Enumerating the ObservableCollection directly during removal would raise a
        /// collection-modified error.
        /// </summary>
        protected List<TabItemEx> GetTabItemExs(string windowName)
        {
            return Tabs.Where(w => w.Name == windowName).ToList();
        }

        /// <summary>
        /// Each matching tab's content must be a UserControl with a ViewModelBase DataContext, or
        /// the cast throws.
        /// </summary>
        protected List<ViewModelBase> GetViewModelInTabs(string windowName)
        {
            List<ViewModelBase> viewModels = new List<ViewModelBase>();
            foreach (var tab in GetTabItemExs(windowName))
            {
                viewModels.Add((ViewModelBase)((UserControl)tab.Content).DataContext);
            }
            return viewModels;
        }

        public void CloseClick()
        {
            CloseClick(null);
        }

        /// <summary>
        /// タブを閉じる処理
        /// </summary>
        /// <param name="windowname"></param>
        public void CloseClick(string windowname = null)
        {
            TabItemEx tab = null;

            try
            {
                // windowname is not used; the selected tab is closed. First throws when nothing is
                // selected, and the catch shows that error.
                tab = Tabs.Where(x => x.IsSelected).Select(x => x).First();
                if (tab != null)
                {
                    TabClose(tab);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + Environment.NewLine + e.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// タブを閉じるときに実施しないといけないチェックなどを実施する
        /// </summary>
        /// <param name="tab">閉じるタブのモデル</param>
        /// <returns></returns>
        private bool TabCloseCheck(TabItemEx tab)
        {
            // Always allows the close. TabClose consults it before anything else.
            return true;
        }
        /// <summary>
        /// Raised at the end of TabClose with this view model's ReturnModel, whether or not the
        /// removal step succeeded.
        /// </summary>
        public event EventHandler<CommonPageDataCollection> CloseHandler;
        /// <summary>
        /// タブを閉じる処理
        /// </summary>
        /// <param name="tab"></param>
        public virtual bool TabClose(TabItemEx tab)
        {
            if (!TabCloseCheck(tab)) { return false; }

            //編集中のデータの保存処理
            if (((ViewModelBase)((UserControl)tab.Content).DataContext).IsEditing())
            {
                // Saving or confirming happens for every editing tab; the tab is shown first.
                {
                    tab.IsSelected = true;  //保存対象のタブを表示する
                    // The Uid prefix decides what happens. "C_2" and "F_2" tabs save automatically
                    // through AutoRegistSaveData. Any other editing tab asks Q0002, and a No
                    // answer leaves it open and returns false.
                    if (tab.Uid.StartsWith("C_2"))  //Uidのタブがタイトル詳細の場合は編集中画面破棄の確認
                    {
                        var c_2ViewModel = (C_2ViewModel)((UserControl)tab.Content).DataContext;
                        
                        c_2ViewModel.AutoRegistSaveData();
                    }
                    else if (tab.Uid.StartsWith("F_2"))  //Uidのタブが市場詳細の場合は編集中画面破棄の確認
                    {
                        var f_2ViewModel = (F_2ViewModel)((UserControl)tab.Content).DataContext;
                        
                        f_2ViewModel.AutoRegistSaveData();
                    }
                    else
                    {

                        if (ShowMessage.OpenEditDateResetConfirmDialog(MessageQuestion.Q0002) == System.Windows.Forms.DialogResult.No)
                        {
                            return false;
                        }
                    }
                }
            }

            try
            {
                // Before removal, the tab to the right is selected. With 3 tabs, closing selected
                // index 1 selects index 2, while closing index 2 clamps newIndex back to 2, the
                // closing tab itself. Removal errors are shown, but the handler still fires and
                // true is returned.
                int index = Tabs.IndexOf(tab);
                if (tab.IsSelected)
                {
                    int newIndex = index + 1;
                    if (newIndex > (Tabs.Count - 1))
                        newIndex = (Tabs.Count - 1);
                    Tabs[newIndex].IsSelected = true;
                }
                Tabs.RemoveAt(index);
                TabController = new TabController(Tabs);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + Environment.NewLine + e.InnerException?.Message, "エラー", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            CloseHandler?.Invoke(this, ReturnModel);
            return true;
        }
        /// <summary>
        /// Closes every tab named windowName, each through its own view model, so edits are saved
        /// or confirmed tab by tab. A refusal leaves that tab open, and the loop continues.
        /// </summary>
        protected void OwnTabClose(string windowName)
        {
            foreach (var tabitem in GetTabItemExs(windowName))
            {
                ((ViewModelBase)((UserControl)tabitem.Content).DataContext).TabClose(tabitem);
            }
        }

        /// <summary>
        /// Menu tree source. The setter skips the same reference and raises no change notification.
        /// </summary>
        private List<MenuTreeSource> _ItemsSource;
        public List<MenuTreeSource> ItemsSource
        {
            get
            {
                return _ItemsSource;
            }
            set
            {
                if (_ItemsSource == value)
                {
                    return;
                }
                _ItemsSource = value;
            }
        }

        private MenuTreeSource _SelectedItemsSource;
        public MenuTreeSource SelectedItemsSource
        {
            get { return _SelectedItemsSource; }
            set
            {
                _SelectedItemsSource = value;
                // Choosing M_5 first checks the logged-in contract. A negative additional_capacity
                // opens Z_10 with compact 0, and a capacity_limit of 9 opens it with compact 1; in
                // either case nothing else opens. Without a contract both comparisons are false,
                // and M_5 reaches OpenClick, whose substring test shows it as a dialog. A null
                // value throws here.
                if (value.windowname == "M_5")
                {
                    var compact = 0;
                    var contractData = ((m_login_users)(PeldeRelWindow.CurrentProperties["LoginInfo"]))?.m_contract;
                    if (contractData?.additional_capacity < 0)
                    {
                        // The Z_10 view model reaches the view through a Livet TransitionMessage
                        // keyed "ScanSureCommand" and is disposed when Raise returns.
                        using (Z_10ViewModel vm = new Z_10ViewModel(compact))
                        {
                            Messenger.Raise(new TransitionMessage(vm, "ScanSureCommand"));
                        }
                        return;
                    }
                    else if (contractData?.capacity_limit == 9)
                    {
                        compact = 1;
                        using (Z_10ViewModel vm = new Z_10ViewModel(compact))
                        {
                            Messenger.Raise(new TransitionMessage(vm, "ScanSureCommand"));
                        }
                        return;
                    }
                }
                OpenClick(SelectedItemsSource);
            }
        }
        public string Total
        {
            get
            {
                return _total;
            }
            set
            {
                // The guard checks the stored value, not the new one, so once Total is set to null
                // every later assignment is ignored.
                if (_total != null)
                {
                    _total = value;
                    RaisePropertyChanged("Total");
                }
            }
        }

        public int? Totalw
        {
            get
            {
                return _totalw;
            }
            set
            {
                if (_totalw != null)
                {
                    _totalw = value;
                    // Total is kept in step as a grouped number, so 1234567 becomes "1,234,567"
                    // with the current culture's group separator. Setting null gives an empty
                    // Total and freezes Totalw, whose guard then fails.
                    Total = string.Format("{0:#,##0}", _totalw);
                    RaisePropertyChanged("Totalw");
                }
            }
        }
        private ListenerCommand<EventDeliveryModel> _ClearCommand;
        public ListenerCommand<EventDeliveryModel> ClearCommand
        {
            get
            {
                if (_ClearCommand == null)
                {
                    _ClearCommand = new ListenerCommand<EventDeliveryModel>(ClearClickAsync);
                }
                return _ClearCommand;
            }
        }

        /// <summary>
        /// 検索条件初期化処理
        /// </summary>
        /// <param name="model"></param>
        protected virtual void ClearClickAsync(EventDeliveryModel model)
        {
            // Only asks Q0003. The answer goes back through model.DialogResult rather than a
            // return value, and nothing is cleared here.
            var result = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0003, model.Messages, System.Windows.Forms.MessageBoxDefaultButton.Button1);
            model.DialogResult = result;
        }

        private ViewModelCommand _AllCheckOn;

        public ViewModelCommand AllCheckOn
        {
            get
            {
                if (_AllCheckOn == null)
                {

                    // AllCheckOn and AllCheckOff are created once and call the virtual CheckOn and
                    // CheckOff, which do nothing unless a subclass overrides them.
                    _AllCheckOn = new ViewModelCommand(CheckOn);
                }

                return _AllCheckOn;
            }
        }
        /// <summary>
        /// 印刷物に関わる画面で利用させるため
        /// </summary>
        public virtual void CheckOn()
        {
        }

        private ViewModelCommand _AllCheckOff;
        public ViewModelCommand AllCheckOff
        {
            get
            {
                if (_AllCheckOff == null)
                {
                    _AllCheckOff = new ViewModelCommand(CheckOff);
                }
                return _AllCheckOff;
            }
        }
        /// <summary>
        /// 印刷物に関わる画面で利用させるため
        /// </summary>
        public virtual void CheckOff()
        {
        }

        private bool _IsBusy;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                if (_IsBusy != value)
                {
                    _IsBusy = value;
                    RaisePropertyChanged("IsBusy");
                }
                // IsLocked is reassigned on every set, even when IsBusy did not change, so after
                // any assignment IsLocked is the inverse of IsBusy. Before the first assignment
                // both are false.
                IsLocked = !_IsBusy;
            }
        }
        private bool _IsLocked;
        public bool IsLocked
        {
            get { return _IsLocked; }
            set
            {
                if (_IsLocked != value)
                {
                    _IsLocked = value;
                    RaisePropertyChanged("IsLocked");
                }
            }
        }

        private bool isReadOnlyControl()
        {
            // Starts at true and stays true when the class-name segment is empty or any step
            // throws. Otherwise ControlAuthority's answer for the screen key is returned.
            var result = true;
            try
            {
                string[] classNames = this.ToString().Split('.');
                List<string> nameSpaceList = new List<string>();
                nameSpaceList.AddRange(classNames);
                string classString = "";
                // Only the last dotted segment survives the loop.
                // "PeldeRel.ViewModels.C_1ViewModel" gives "C_1", and every "ViewModel" occurrence
                // is removed.
                foreach (var name in nameSpaceList)
                {
                    classString = name.Replace("ViewModel", "");
                }
                if (!string.IsNullOrEmpty(classString))
                {
                    result = ControlAuthority.IsReadOnlyControl(classString);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            return result;
        }

        protected bool AfterOpenReadOnlyCheck(string edit = "保存")
        {
            bool result = true;
            // A false result from IsCanControlCheck shows I0020 with edit as the second argument,
            // brings the main PeldeRelWindow to the front and returns false. Invoke runs on
            // CurrentDispatcher's thread and waits, so CurrentDispatcher must be set.
            if (!IsCanControlCheck())
            {
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowInfoMessages(MessageInformation.I0020, new string[] { "読取専用権限", edit }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    ((PeldeRelWindow)Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w is PeldeRelWindow)).Activate();
                });
                return false;
            }
            return result;
        }

        protected bool IsCanControlCheck()
        {
            // Returns isReadOnlyControl unchanged, and AfterOpenReadOnlyCheck treats false as
            // blocked.
            return isReadOnlyControl();
        }
        protected bool isValidityControl()
        {
            // Derives the screen key the same way as isReadOnlyControl, but asks
            // ControlAuthority.IsValidityControl. True is also the result on error.
            var result = true;
            try
            {
                string[] classNames = this.ToString().Split('.');
                List<string> nameSpaceList = new List<string>();
                nameSpaceList.AddRange(classNames);
                string classString = null;
                foreach (var name in nameSpaceList)
                {
                    classString = name.Replace("ViewModel", "");
                }
                if (!string.IsNullOrEmpty(classString))
                {
                    result = ControlAuthority.IsValidityControl(classString);
                }

            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Recomputed on each read and never raises change notification, so a binding keeps the
        /// value it read last.
        /// </summary>
        public bool IsValidityControl
        {
            get { return isValidityControl(); }
        }

        /// <summary>
        /// 新規作成ボタンを押せるか判定、既に新規作成ボタン押していたら押せなくする
        /// </summary>
        /// <returns></returns>
        protected bool IsCanControlLimitCheck()
        {
            bool result = true;
            // Blocks only when ControlAuthority.IsNewDataMakeControl is false and ProcessingFlag
            // is 0 or 2. A null flag or any other value keeps the result true.
            if (!ControlAuthority.IsNewDataMakeControl)
            {
                if (ProcessingFlag == 2
                    || ProcessingFlag == 0)
                {
                    result = false;
                }
            }
            return result;
        }

        protected ListenerCommand<SystemSettingEnum.ReturnType> _OpenTabWinthParamNoCheckCommand;
        public ListenerCommand<SystemSettingEnum.ReturnType> OpenTabWinthParamNoCheckCommand
        {
            get
            {
                if (_OpenTabWinthParamNoCheckCommand == null)
                {
                    // This command has no CanExecute, so it is always enabled.
                    // OpenTabWinthParamCommand below is disabled by default because
                    // IsCanExecuteOpenTabCheck returns false.
                    _OpenTabWinthParamNoCheckCommand = new ListenerCommand<SystemSettingEnum.ReturnType>(OpenNewParamTab);
                }
                return _OpenTabWinthParamNoCheckCommand;
            }
        }

        public OpenWindowParameter openParam { get; set; }

        //各ViewModelで読取専用等の制限が必要な場合コンストラクタやOverrideしてください
        protected ListenerCommand<SystemSettingEnum.ReturnType> _OpenTabWinthParamCommand;
        public ListenerCommand<SystemSettingEnum.ReturnType> OpenTabWinthParamCommand
        {
            get
            {
                if (_OpenTabWinthParamCommand == null)
                {
                    _OpenTabWinthParamCommand = new ListenerCommand<SystemSettingEnum.ReturnType>(OpenNewParamTab, IsCanExecuteOpenTabCheck);
                }
                return _OpenTabWinthParamCommand;
            }
        }
        /// <summary>
        /// Disabled by default; a subclass must override this for OpenTabWinthParamCommand to run.
        /// </summary>
        protected virtual bool IsCanExecuteOpenTabCheck()
        {
            return false;
        }
        /// <summary>
        /// Both open-tab commands call this, and the base does nothing.
        /// </summary>
        public virtual void OpenNewParamTab(SystemSettingEnum.ReturnType type)
        {
        }

        /// <summary>
        /// 画面が新規作成、明細表示化、削除、複写、で開かれたのかを保持する
        /// </summary>
        private int? _ProcessingFlag;
        public int? ProcessingFlag
        {
            get
            {
                return _ProcessingFlag;
            }
            set
            {
                // Equal values are skipped, so no redundant notification is raised.
                // OpenTabWithParam reads this on the new screen's view model to choose the log
                // text.
                if (_ProcessingFlag == value) return;

                _ProcessingFlag = value;
                RaisePropertyChanged("ProcessingFlag");
            }
        }

        protected bool IsFromDialog
        {
            get
            {
                // True only for flags 2 and 3; null and any other value give false.
                return ProcessingFlag == 2
                        || ProcessingFlag == 3;
            }
        }

        /// <summary>
        /// 最終更新者
        /// </summary>
        public string LastUpdater
        {
            get
            {
                return _lastUpdater;
            }
            set
            {
                if (_lastUpdater != value)
                {
                    _lastUpdater = value;
                    RaisePropertyChanged("LastUpdater");
                }
            }
        }

        public void SetLastUpdId(int? id, DateTime? updated_at)
        {
            // A null id clears the text at once. Otherwise the name is fetched on a pool thread
            // and the method returns before it arrives. The task is not awaited, so its exceptions
            // never reach the caller, and an empty name leaves the previous text in place.
            if (id == null)
            {
                LastUpdater = string.Empty;
                return;
            }
            var util = new CommonUtility();
            Task.Run(async () =>
            {
                var userName = await util.GetLastUpdUserAsync(id);
                if (userName != "")
                {
                    // LastUpdater is set from the pool thread. A null updated_at leaves the date
                    // part blank.
                    LastUpdater = string.Format("最終更新日 {0} 更新者 {1}", updated_at?.ToString("yyyy年MM月dd日 HH時mm分"), userName);
                }
            });
        }

        private bool _isClosingCheck;
        public bool IsClosingCheck
        {
            get
            {
                return _isClosingCheck;
            }
            set
            {
                if (_isClosingCheck != value)
                {
                    _isClosingCheck = value;
                    RaisePropertyChanged("IsClosingCheck");
                }
            }
        }

        public string FormTitle
        {
            get { return _formTitle; }
            set
            {
                // Once _formTitle becomes null, no later value is accepted. It starts as an empty
                // string, so this happens only after an explicit null.
                if (_formTitle == value || _formTitle == null) return;
                _formTitle = value;
                RaisePropertyChanged("FormTitle");
            }
        }

        /// <summary>
        /// SaveSearchConditionsCommand refuses to save while this list has entries and names them
        /// in E0054.
        /// </summary>
        public List<string> LostFocusSearchingList
        {
            get
            {
                return _lostFocusSearchingList;
            }
            set
            {
                if (_lostFocusSearchingList != value)
                {
                    _lostFocusSearchingList = value;
                    RaisePropertyChanged("LostFocusSearchingList");
                }
            }
        }

        /// <summary>
        /// Removes by index without the editing check, the selection move or the CloseHandler call
        /// that TabClose performs.
        /// </summary>
        public virtual void TabClosing(int CloseTabIndex)
        {
            Tabs.RemoveAt(CloseTabIndex);
            TabController = new TabController(Tabs);
        }

        /// <summary>
        /// コンボボックスの入力値と選択テキストをセットする
        /// </summary>
        /// <param name="list">リスト</param>
        /// <param name="value">入力値</param>
        /// <returns></returns>
        protected object SetCombobox(object list, object value, out object setValue)
        {
            // Returns the item to select and sets setValue to the byte key. A KeyValuePair value
            // is returned as is, and its key becomes setValue only if it parses in the range 0 to
            // 255, so "3" gives 3 while "300" leaves null. A null value or list returns null, with
            // setValue null.
            object setItem = null;
            setValue = null;

            if (value != null && list != null)
            {
                if (typeof(KeyValuePair<string, string>) == value.GetType())
                {
                    if (!string.IsNullOrEmpty(((KeyValuePair<string, string>)value).Key))
                    {
                        if (byte.TryParse(((KeyValuePair<string, string>)value).Key, out byte resultByte))
                        {
                            setValue = resultByte;
                        }
                    }
                    setItem = value;
                }
                else
                {
                    // Any other value is looked up as a key in list, which must be an
                    // IDictionary<string,string>; value 2 finds key "2" and gives setValue 2. With
                    // no match, FirstOrDefault yields a default pair whose null Key becomes 0. A
                    // matched key that is non-numeric or outside 0 to 255 makes byte.Parse throw.
                    var resultList = ((IDictionary<string, string>)list).Where(x => x.Key.Equals(value.ToString()));

                    if (resultList != null)
                    {
                        var result = resultList.FirstOrDefault();
                        setValue = byte.Parse(string.IsNullOrEmpty(result.Key) ? "0" : result.Key);
                        setItem = new KeyValuePair<string, string>(result.Key, result.Value);
                    }
                    else
                    {
                        setItem = ((IDictionary<string, string>)list).Where(x => "0".Equals(x.Key));//"0"はEnum.Cs内のNullを意味するので、ここを編集する際は要注意
                    }
                }
            }
            return setItem;
        }

        public void FileAttach(string folderName, string myWindowName)
        {
            try
            {
                // Any error from the helper is logged and reported as E0070 instead of
                // propagating.
                var attach = new AttachFileHelper();
                attach.FileAttachForScreen(folderName, myWindowName);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.StackTrace + ":" + ex.Message); ShowMessage.ShowMessages(new List<string> { ShowMessage.GetErrorMessage(MessageError.E0070, null) }, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
            }
        }

        protected void ExportToExcel(Infragistics.Windows.DataPresenter.XamDataGrid source, string functionName, string header, Action<HeaderLabelExportingEventArgs> OnHeaderLabelExporting = null, Action<CellExportingEventArgs> OnCellExporting = null, Action<CellExportedEventArgs> OnCellExported = null, Action<SummaryCellExportingEventArgs> OnSummaryCellExporting = null, Action<SummaryCellExportedEventArgs> OnSummaryCellExported = null, Action<ExportEndedEventArgs> OnExportEnded = null)
        {
            // A null dialog means no file was chosen, so nothing is exported. An existing file
            // that cannot be opened exclusively is reported with E0122 and not written.
            var dialog = Service.FileExportService.GetSaveFileDialog(SystemSettingEnum.ExportTypes.Excel, functionName);
            if (dialog == null)
            {
                return;
            }
            if (IsFileinUse(dialog.FileName))
            {
                var messages = new List<string> {
                                         ShowMessage.GetErrorMessage(MessageError.E0122, new string[] { dialog.FileName })
                                        };
                ShowMessage.ShowMessages(messages, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }
            var exporter = new DataPresenterExcelExporter();

            // Each formatting handler applies the shared defaults first and then calls the
            // caller's callback, so a callback can override any setting for that cell.
            exporter.HeaderLabelExporting += (sender, e) =>
            {
                e.FormatSettings.BorderColor = Color.FromRgb(0x00, 0x00, 0x00);
                e.FormatSettings.BorderStyle = Infragistics.Documents.Excel.CellBorderLineStyle.Thin;
                e.FormatSettings.FillPattern = Infragistics.Documents.Excel.FillPatternStyle.Solid;
                e.FormatSettings.FillPatternForegroundColor = Color.FromArgb(0xFF, 0xD9, 0xD9, 0xD9);
                e.FormatSettings.FontColor = Color.FromRgb(0x00, 0x00, 0x00);
                e.FormatSettings.FontFamily = new FontFamily("Yu Gothic");
                e.FormatSettings.HorizontalAlignment = Infragistics.Documents.Excel.HorizontalCellAlignment.Center;
                e.FormatSettings.VerticalAlignment = Infragistics.Documents.Excel.VerticalCellAlignment.Center;
                e.FormatSettings.FontSize = new Infragistics.Windows.DeviceUnitLength(10, Infragistics.Windows.DeviceUnitType.Point);
                OnHeaderLabelExporting?.Invoke(e);
            };
            exporter.CellExporting += (sender, e) =>
            {
                e.FormatSettings.BorderColor = Color.FromRgb(0x00, 0x00, 0x00);
                e.FormatSettings.BorderStyle = Infragistics.Documents.Excel.CellBorderLineStyle.Thin;
                e.FormatSettings.FontColor = Color.FromRgb(0x00, 0x00, 0x00);
                e.FormatSettings.FontFamily = new FontFamily("Yu Gothic");
                e.FormatSettings.VerticalAlignment = Infragistics.Documents.Excel.VerticalCellAlignment.Center;
                e.FormatSettings.FontSize = new Infragistics.Windows.DeviceUnitLength(10, Infragistics.Windows.DeviceUnitType.Point);
                OnCellExporting?.Invoke(e);
            };
            exporter.CellExported += (sender, e) =>
            {
                OnCellExported?.Invoke(e);
            };
            exporter.SummaryCellExporting += (sender, e) =>
            {
                e.FormatSettings.BorderColor = Color.FromRgb(0x00, 0x00, 0x00);
                e.FormatSettings.BorderStyle = Infragistics.Documents.Excel.CellBorderLineStyle.Thin;
                e.FormatSettings.FontColor = Color.FromRgb(0x00, 0x00, 0x00);
                e.FormatSettings.FontFamily = new FontFamily("Yu Gothic");
                e.FormatSettings.VerticalAlignment = Infragistics.Documents.Excel.VerticalCellAlignment.Center;
                e.FormatSettings.FontSize = new Infragistics.Windows.DeviceUnitLength(10, Infragistics.Windows.DeviceUnitType.Point);
                OnSummaryCellExporting?.Invoke(e);
            };
            exporter.SummaryCellExported += (sender, e) =>
            {
                OnSummaryCellExported?.Invoke(e);
            };
            exporter.ExportStarted += (sender, e) =>
            {
                // Print setup for the sheet: A4 portrait, scaled to one page wide, with
                // MaxPagesVertically 0 setting no page limit downward.
                var options = e.CurrentWorksheet.PrintOptions;
                options.PaperSize = Infragistics.Documents.Excel.PaperSize.A4;
                options.Orientation = Infragistics.Documents.Excel.Orientation.Portrait;
                options.ScalingType = Infragistics.Documents.Excel.ScalingType.FitToPages;
                options.MaxPagesHorizontally = 1;
                options.MaxPagesVertically = 0;
                options.TopMargin = (2d).ToInch();
                options.BottomMargin = (1d).ToInch();
                options.LeftMargin = (0.5d).ToInch();
                options.RightMargin = (0.5d).ToInch();
                options.HeaderMargin = (0.8d).ToInch();
                options.FooterMargin = (0.5d).ToInch();
                // RepeatTitleRange(0, 0) repeats the sheet's first row at the top of each printed
                // page.
                options.RowsToRepeatAtTop = new Infragistics.Documents.Excel.RepeatTitleRange(0, 0);
                // These are Excel header codes: &L starts the left section and &A prints the sheet
                // name, and the header text follows it. The footer's &R&P/&N prints, for example,
                // "2/5 ページ" on the right.
                options.Header = "&L&A";
                options.Header += header;
                options.Footer = "&R&P/&N ページ";
            };
            exporter.ExportEnding += (sender, e) =>
            {
                // The sheet is named after functionName as the export ends.
                e.CurrentWorksheet.Name = functionName;
            };
            exporter.ExportEnded += (sender, e) =>
            {
                OnExportEnded?.Invoke(e);
            };
            // The file is written in the Excel 2007 format to the chosen path. Afterwards the user
            // is asked with Q0036 whether to open it.
            exporter.Export(source, dialog.FileName, Infragistics.Documents.Excel.WorkbookFormat.Excel2007);
            if (ShowMessage.ShowQuestionMessages(MessageQuestion.Q0036) == System.Windows.Forms.DialogResult.Yes)
            {
                System.Diagnostics.Process.Start(dialog.FileName);
            }
        }

        public void AddOperationLog(string windowName, string manipulationType, string manipulationDetail)
        {
            // Builds one OperationLog record from the three arguments and hands it to
            // SetOperationLog. Callers pass the screen name as caller_id and short type words such
            // as "Open" or "Save".
            CommonUtility commonUtility = new CommonUtility();
            var model = new Models.OperationLog
            {
                caller_id = windowName,
                manipulation_type = manipulationType,
                manipulation_detail = manipulationDetail
            };
            commonUtility.SetOperationLog(model);
        }

        /// <summary>
        /// 検索パターンを取得
        /// </summary>
        protected void SearchCondition()
        {
            var service = new SearchConditionsServices();
            ApiResultModel result = new ApiResultModel();
            try
            {
                // The service call runs on a pool thread while this thread blocks for at most 20
                // seconds. After a timeout, WaitAll returns false and result holds whatever the
                // task has assigned by then.
                var apiSearchConditionsResult = Task.Run(async () =>
                {
                    result = await service.GetSearchConditionsAsync((int)SearchType);
                });
                Task.WaitAll(new[] { apiSearchConditionsResult }, 20000);
                // A status of 400 or above shows the API error on CurrentDispatcher and leaves the
                // current list and selection unchanged.
                if (result.StatusCode >= 400)
                {
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessage(result, "検索", System.Windows.Forms.MessageBoxDefaultButton.Button1, true);
                    });
                    return;
                }

                List<t_search_conditions> searchConditions = JsonConvert.DeserializeObject<List<t_search_conditions>>(result.ResponseBody);

                if (searchConditions != null)
                {
                    // A blank pattern goes at index 0, so the list offers "no pattern" and
                    // DeleteSearchCondition can fall back to it. The selection is restored by
                    // matching ConditionName, or set to null when nothing matches; an empty
                    // ConditionName selects the blank entry itself.
                    searchConditions.Insert(0, new t_search_conditions { search_name = "" });
                    SearchConditions = searchConditions;
                    SelectedSearchConditions = _searchConditions.Where(x => x.search_name == ConditionName).FirstOrDefault();
                }
            }
            catch
            {
                // Any exception, including a deserialization failure, is reported as E0070.
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0070);
                });

            }
        }

        /// <summary>
        /// 検索パターンをクリア
        /// </summary>
        protected void ClearSearchCondition()
        {
            // Applies a blank pattern through SetSearchConditions; the list and selection are left
            // as they are.
            SetSearchConditions(new t_search_conditions { search_name = "" });
        }

        public string ConditionName
        {
            get
            {
                return _conditionName;
            }
            set
            {
                if (_conditionName != value)
                {
                    _conditionName = value;
                    RaisePropertyChanged("ConditionName");
                    // Save and delete availability depend on the name and the selection, so both
                    // commands re-query CanExecute. The null checks cover commands that have not
                    // been created yet.
                    _SaveSearchConditionsCommand?.RaiseCanExecuteChanged();
                    _DeleteSearchConditionsCommand?.RaiseCanExecuteChanged();
                }
            }
        }

        public List<t_search_conditions> SearchConditions
        {
            get { return _searchConditions; }
            set
            {
                // Reference comparison, so assigning the same list instance raises nothing;
                // SearchCondition always supplies a new list.
                if (_searchConditions != value)
                {
                    _searchConditions = value;
                    RaisePropertyChanged("SearchConditions");
                }
            }
        }

        public ViewModelCommand SaveSearchConditionsCommand
        {
            get
            {
                return _SaveSearchConditionsCommand ?? (_SaveSearchConditionsCommand = new ViewModelCommand(() =>
                {
                    // The operation is logged before the busy check, so a press while busy is
                    // logged but does nothing else.
                    AddOperationLog(WindowName, "Save", FormTitle + "検索パターン登録");
                    if (!IsBusy)
                    {
                        // A non-empty LostFocusSearchingList blocks saving, and its names are
                        // joined with commas into E0054; entries "a" and "b" give "a,b".
                        if (LostFocusSearchingList.Count() != 0)
                        {
                            var messages = new List<string> { ShowMessage.GetErrorMessage(MessageError.E0054, new string[] { string.Join(",", LostFocusSearchingList.ToArray()), "" }) };
                            ShowMessage.ShowMessages(messages, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            return;
                        }
                        _SaveSearchCondition();
                    }

                }, IsCanExecuteConditionSave));
            }
        }

        protected bool IsCanExecuteConditionSave()
        {
            // A null, empty or whitespace-only name keeps the save button disabled.
            return !string.IsNullOrWhiteSpace(ConditionName);
        }

        protected bool IsCanExecuteConditionDelete()
        {
            // The blank entry inserted by SearchCondition has no positive id, so it never enables
            // delete or copy.
            return _selectedSearchConditions != null && _selectedSearchConditions.id > 0;
        }

        /// <summary>
        /// 検索パターンを保存可能か判定
        /// </summary>
        /// <returns></returns>
        protected virtual bool ValidateSearchCondition()
        {
            // Hook for subclasses to veto saving. Returning false stops _SaveSearchCondition
            // without a message, so any message is up to the override.
            return true;
        }


        /// <summary>
        /// 検索パターンを保存
        /// </summary>
        private void _SaveSearchCondition()
        {

            var messages = new List<string>();
            //検索パターン名称の入力チェック
            messages = ConditionValidation();
            // An empty name produces E0001 and stops before the hook, the data gathering and the
            // API call.
            if (messages.Count() > 0)
            {
                ShowMessage.ShowMessages(messages, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return;
            }

            //検索パターンの整合性チェックなどを
            if (!ValidateSearchCondition()) return;

            // SearchConditionSaveData supplies the payload for the current screen, and it is read
            // before IsBusy is set.
            var param = SearchConditionSaveData();

            //登録処理実行
            var service = new SearchConditionsServices();
            // IsBusy stays true for the blocking post and the reload, and the finally block resets
            // it even after the early error return.
            IsBusy = true;
            ApiResultModel result = new ApiResultModel();
            try
            {
                var apiSearchConditionsPostResult = Task.Run(async () =>
                {
                    result = await service.PostSearchConditionsAsync(param);
                });
                Task.WaitAll(new[] { apiSearchConditionsPostResult }, 20000);

                if (result.StatusCode >= 400)
                {
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessage(result, "登録", System.Windows.Forms.MessageBoxDefaultButton.Button1, true);
                    });
                    return;
                }

                ShowMessage.ShowInfoMessages(MessageInformation.I0008, new string[] { "検索パターンを登録" }, System.Windows.Forms.MessageBoxDefaultButton.Button1);

                // The saved pattern returned by the API becomes the selection directly, without
                // change notification. The delete field is used without a null check, so
                // DeleteSearchConditionsCommand must have been read before this runs.
                _selectedSearchConditions = JsonConvert.DeserializeObject<t_search_conditions>(result.ResponseBody);
                _DeleteSearchConditionsCommand.RaiseCanExecuteChanged();
                _CopySearchConditionsCommand?.RaiseCanExecuteChanged();

                // Reloading rebuilds the list and reselects by ConditionName, replacing the object
                // just deserialized with the matching list entry.
                SearchCondition();

            }
            catch
            {
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0070);
                });

            }
            finally
            {
                IsBusy = false;
            }
        }

        public ViewModelCommand DeleteSearchConditionsCommand
        {
            get
            {
                return _DeleteSearchConditionsCommand ?? (_DeleteSearchConditionsCommand = new ViewModelCommand(() =>
                {
                    // Logged before the busy check, as with save. CanExecute needs a selected
                    // pattern with a positive id.
                    AddOperationLog(WindowName, "Delete", FormTitle + "検索パターン削除");
                    if (!IsBusy)
                    {
                        DeleteSearchCondition();
                    }
                }, IsCanExecuteConditionDelete));
            }
        }

        private ViewModelCommand _CopySearchConditionsCommand;
        public ViewModelCommand CopySearchConditionsCommand
        {
            get
            {
                // Saves the selected pattern's conditions, which selecting it put on the screen, as
                // a new pattern under the name in the box. A saved pattern is always added.
                return _CopySearchConditionsCommand ?? (_CopySearchConditionsCommand = new ViewModelCommand(() =>
                {
                    AddOperationLog(WindowName, "Copy", FormTitle + "検索パターン複写");
                    if (!IsBusy)
                    {
                        _SaveSearchCondition();
                    }
                }, IsCanExecuteConditionDelete));
            }
        }

        protected void DeleteSearchCondition()
        {
            // Repeats the id check for direct callers, then asks for confirmation; a No answer
            // ends without calling the API.
            if (_selectedSearchConditions == null || _selectedSearchConditions.id == 0)
            {
                ShowMessage.ShowErrorMessages(MessageError.E0003, new string[] { "検索パターン" });
                return;
            }

            if (ShowMessage.OpenDeleteConfirmDialg("検索パターン", true) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }
            var service = new SearchConditionsServices();
            this.IsBusy = true;
            ApiResultModel result = new ApiResultModel();
            try
            {
                var deleteSearchConditionsResult = Task.Run(async () =>
                {
                    result = await service.DeleteSearchConditionsAsync(_selectedSearchConditions.id);
                });
                Task.WaitAll(new[] { deleteSearchConditionsResult }, 20000);
                if (result.StatusCode >= 400)
                {
                    CurrentDispatcher.Invoke(() =>
                    {
                        ShowMessage.ShowErrorMessage(result, "削除", System.Windows.Forms.MessageBoxDefaultButton.Button1, true);
                    });
                    return;

                }
                ShowMessage.ShowInfoMessages(MessageInformation.I0008, new string[] { "検索パターンを削除" }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                // After the reload, the blank entry at index 0 is selected and applied to the
                // screen, which clears the deleted pattern's conditions.
                SearchCondition();
                this.SelectedSearchConditions = _searchConditions[0];
                SetSearchConditions(this.SelectedSearchConditions);

            }
            catch
            {
                CurrentDispatcher.Invoke(() =>
                {
                    ShowMessage.ShowErrorMessages(MessageError.E0070);
                });

            }
            finally
            {
                IsBusy = false;
            }
        }

        private List<string> ConditionValidation()
        {
            var messages = new List<string>();
            // Returns an empty list when the name is present; a null or empty ConditionName adds
            // E0001.
            if (string.IsNullOrEmpty(ConditionName))
            {
                messages.Add(ShowMessage.GetErrorMessage(MessageError.E0001, new string[] { "検索パターン名称" }));
            }
            return messages;
        }

        public t_search_conditions SelectedSearchConditions
        {
            get { return _selectedSearchConditions; }
            set
            {
                // Setting this only raises notification. Applying the pattern and refreshing the
                // commands happen in searchCondition_SelectedItemChangedEx.
                if (_selectedSearchConditions != value)
                {
                    _selectedSearchConditions = value;
                    RaisePropertyChanged("SelectedSearchConditions");
                }
            }
        }

        public void searchCondition_SelectedItemChangedEx(object sender, SelectedItemChangedExEventArgs e)
        {
            // Acts only on selections made from the list. A null selection is replaced by an empty
            // pattern, which is applied without searching. The save and delete fields are used
            // without null checks, so those commands must already exist.
            if (e.IsListSelecting)
            {
                if (_selectedSearchConditions == null)
                {
                    _selectedSearchConditions = new t_search_conditions();
                }
                SetSearchConditions(_selectedSearchConditions);
                _SaveSearchConditionsCommand.RaiseCanExecuteChanged();
                _DeleteSearchConditionsCommand.RaiseCanExecuteChanged();
                _CopySearchConditionsCommand?.RaiseCanExecuteChanged();
                if (!string.IsNullOrEmpty(_selectedSearchConditions.search_name))
                {
                    // Choosing a named pattern runs SearchList at once; choosing the blank entry
                    // only clears the conditions.
                    SearchList();
                }
            }
        }

        /// <summary>
        /// 検索可能か判定（パターンを選択した際に、検索するか選択できるよう分離）
        /// </summary>
        /// <returns></returns>
        protected virtual void SearchList()
        {
        }

        /// <summary>
        /// ファイルが専有されていないか判定する
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns></returns>
        protected virtual bool IsFileinUse(string fileName)
        {
            // A missing file counts as not in use. An existing file is opened read-write with no
            // sharing, and an IOException means another process holds it. Other exceptions, such
            // as UnauthorizedAccessException, are not caught and leave this method.
            if (!File.Exists(fileName))
            {
                // ファイルが存在しない場合
                return false;
            }
            var fileInfo = new FileInfo(fileName);
            FileStream stream = null;

            try
            {
                stream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                //ファイルが使用中の場合
                return true;
            }
            finally
            {
                // The exclusive handle is closed straight away, so the file is free again for the
                // export that follows.
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
            }
            return false;
        }
    }
}
