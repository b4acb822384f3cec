/*
 * Code-behind for a main window with its own window chrome. The constructor restores saved window
 * bounds from SettingManager, and WindowClosing writes them back, or stores zeros when maximized
 * so the next start opens maximized. A side menu column is collapsed or expanded by a per-frame
 * callback on CompositionTarget.Rendering that shares the menuTimer, menuDelta and
 * menuPreviousWidth fields with the methods that start it. Rectangle edge handles resize the
 * window while ResizeInProcess is set. Tab closing is decided by the view model's TabClose result.
 * The Win32 interop structs let WmGetMinMaxInfo fit a maximized window to the nearest monitor's
 * work area.
 */
using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;
using PeldeRel.Converters.CSharpColorizer;
using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PeldeRel
{
    /// <summary>
    /// Interaction logic for PeldeRelWindow.xaml
    /// </summary>
    public partial class PeldeRelWindow : Window
    {
        /// <summary>ウィンドウ最大化ボタンの表示を指定または取得する依存関係プロパティ</summary>
        public static readonly DependencyProperty IsMaximizeButtonVisibleProperty = DependencyProperty.Register("IsMaximizeButtonVisible", typeof(Boolean), typeof(PeldeRelWindow), new PropertyMetadata(false));
        /// <summary>ウィンドウ元に戻すボタンの表示を指定または取得する依存関係プロパティ</summary>
        public static readonly DependencyProperty IsRestoreButtonVisibleProperty = DependencyProperty.Register("IsRestoreButtonVisible", typeof(Boolean), typeof(PeldeRelWindow), new PropertyMetadata(false));
        /// <summary>アプリケーション全体で共有するプロパティを取得する静的なプロパティ。</summary>
        public static IDictionary CurrentProperties
        {
            // Returns the application-wide property bag, so any window or class reads the same
            // entries, such as the "LoginInfo" value the constructor reads.
            get { return System.Windows.Application.Current.Properties; }
        }

        /// <summary>ウィンドウ最大化ボタンの表示を指定または取得する依存関係プロパティ</summary>
        public Boolean IsMaximizeButtonVisible
        {
            get { return (Boolean)GetValue(IsMaximizeButtonVisibleProperty); }
            set { SetValue(IsMaximizeButtonVisibleProperty, value); }
        }
        /// <summary>ウィンドウ元に戻すボタンの表示を指定または取得する依存関係プロパティ</summary>
        public Boolean IsRestoreButtonVisible
        {
            get { return (Boolean)GetValue(IsRestoreButtonVisibleProperty); }
            set { SetValue(IsRestoreButtonVisibleProperty, value); }
        }

        /// <summary>
        /// Rewrites the MINMAXINFO that lParam points to so a maximized window fills the work area
        /// of its nearest monitor instead of the whole monitor. Example: monitor 0,0,1920,1080 with
        /// a 40 px taskbar on the left gives work area 40,0,1920,1080, so the maximized position
        /// becomes (40,0) and the size becomes (1880,1080).
        /// </summary>
        static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            // Adjust the maximized size and position to fit the work area of the correct monitor
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            // The nearest-monitor flag makes the call return a monitor even when the window lies
            // off every screen; the zero check below still guards against a failed call.
            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            if (monitor != IntPtr.Zero)
            {
                // cbSize is filled from Marshal.SizeOf when the object is built, as GetMonitorInfo
                // requires. The object is a class, so it is passed by reference and filled in
                // place.
                MONITORINFO monitorInfo = new MONITORINFO();
                GetMonitorInfo(monitor, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;
                // The maximized position is relative to the monitor's own origin, so the offset
                // between the work area and the monitor rectangle is used rather than the absolute
                // coordinates.
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
            }

            // Copies the edited struct back into the caller's buffer; without this, the changes
            // made to the local copy would have no effect.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        /// <summary>
        /// Fills a MONITORINFO with the monitor and work-area rectangles of a monitor handle
        /// returned by MonitorFromWindow.
        /// </summary>
        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);
        /// <summary>
        /// Win32 POINT struct
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            /// <summary>
            /// x coordinate of point.
            /// </summary>
            public int x;
            /// <summary>
            /// y coordinate of point.
            /// </summary>
            public int y;

            /// <summary>
            /// Construct a point of coordinates (x,y).
            /// </summary>
            public POINT(int x, int y)
            {
                // Sequential layout with two ints matches the Win32 POINT, so it can be marshalled
                // inside MINMAXINFO.
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// Win32 MINMAXINFO struct
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            /// <summary>
            /// Field order must stay as declared, because Marshal.PtrToStructure maps the fields by
            /// position onto the native MINMAXINFO.
            /// </summary>
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        /// <summary>Win32 MONITORINFO struct</summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            /// <summary>Initializes a new instance of the <see cref="MONITORINFO"/> class.</summary>
            public MONITORINFO()
            {
            }

            /// <summary>size</summary>
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));

            /// <summary>monitor rectangle</summary>
            public RECT rcMonitor;

            /// <summary>work area</summary>
            public RECT rcWork;

            /// <summary>flags</summary>
            public int dwFlags = 0;
        }

        /// <summary>Win32 RECT struct</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 0)]
        public struct RECT
        {
            /// <summary>
            /// Default instance with all four edges at zero; ToString compares against it.
            /// </summary>
            public static readonly RECT Empty = new RECT();

            /// <summary>left</summary>
            public int left;

            /// <summary>top</summary>
            public int top;

            /// <summary>right</summary>
            public int right;

            /// <summary>bottom</summary>
            public int bottom;

            /// <summary>Gets or sets the width.</summary>
            public int Width
            {
                // Width is taken as an absolute value, so swapped left and right still give a
                // positive width, while Height below keeps its sign.
                get { return Math.Abs(this.right - this.left); }
            }

            /// <summary>Gets or sets the height.</summary>
            public int Height
            {
                get { return this.bottom - this.top; }
            }

            /// <summary>Initializes a new instance of the <see cref="RECT"/> struct.</summary>
            /// <param name="left">The left.</param>
            /// <param name="top">The top.</param>
            /// <param name="right">The right.</param>
            /// <param name="bottom">The bottom.</param>
            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }

            /// <summary>Initializes a new instance of the <see cref="RECT"/> struct.</summary>
            /// <param name="rcSrc">The rc SRC.</param>
            public RECT(RECT rcSrc)
            {
                this.left = rcSrc.left;
                this.top = rcSrc.top;
                this.right = rcSrc.right;
                this.bottom = rcSrc.bottom;
            }

            /// <summary>Gets a value indicating whether this instance is empty.</summary>
            public bool IsEmpty
            {
                get
                {
                    // A rectangle with zero width or height already counts as empty, e.g.
                    // (10,10,10,50).
                    return (this.left >= this.right) || (this.top >= this.bottom);
                }
            }

            /// <summary>Return a user friendly representation of this struct</summary>
            public override string ToString()
            {
                // Uses the == operator below, so any rectangle whose four edges are zero prints as
                // empty.
                if (this == RECT.Empty)
                {
                    return "RECT {Empty}";
                }

                return
                    "RECT { left : " + this.left + " / top : " + this.top + " / right : " + this.right + " / bottom : " + this.bottom + " }";
            }

            /// <summary>Determine if 2 RECT are equal (deep compare)</summary>
            public override bool Equals(object obj)
            {
                if (!(obj is RECT))
                {
                    return false;
                }

                return this == (RECT)obj;
            }

            /// <summary>Return the HashCode for this struct (not garanteed to be unique)</summary>
            public override int GetHashCode()
            {
                // Equal rectangles give equal hashes because the sum depends only on the four
                // edges. Different rectangles can collide, e.g. (1,2,3,4) and (4,3,2,1) both give
                // 10.
                return this.left.GetHashCode() + this.top.GetHashCode() + this.right.GetHashCode() + this.bottom.GetHashCode();
            }

            /// <summary>Determine if 2 RECT are equal (deep compare)</summary>
            public static bool operator ==(RECT rect1, RECT rect2)
            {
                // Field-by-field comparison. Equals delegates here, so the two stay consistent.
                return (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);
            }

            /// <summary>Determine if 2 RECT are different(deep compare)</summary>
            public static bool operator !=(RECT rect1, RECT rect2)
            {
                return !(rect1 == rect2);
            }
        }

        /// <summary>
        /// Win32 WINDOWPOS struct, used in event handling
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct WINDOWPOS
        {
            /// <summary>
            /// Sequential layout mirroring the native WINDOWPOS so a message's lParam can be
            /// marshalled into it.
            /// </summary>
            public IntPtr hwnd;
            public IntPtr hwndInsertAfter;
            public int x;
            public int y;
            public int cx;
            public int cy;
            public int flags;
        }

        private CSharpFormat cSharpFormat = new CSharpFormat();
        public bool firstNavi = true;
        public TabItemEx tabwindow;
        #region ICommand

        private delegate void ArgsDelegate0();

        /// <summary>
        /// COM interface declared with IUnknown as its base; QueryService returns an
        /// IUnknown-marshalled object for a service GUID and interface GUID passed by reference.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), GuidAttribute("6d5140c1-7436-11ce-8034-00aa006009fa")]
        private interface IServiceProvider
        {
            [return: MarshalAs(UnmanagedType.IUnknown)]
            object QueryService(ref Guid guidService, ref Guid riid);
        }

        #endregion ICommand

        #region SelectionChanged

        /// <summary>
        /// This overload does not call InitializeComponent, so a window built through it has none
        /// of the XAML-defined parts that the other members use.
        /// </summary>
        public PeldeRelWindow(PeldeRelWindow ks)
        {

        }

        public PeldeRelWindow()
        {
            this.InitializeComponent();
            // The property's registered default is false, so it is set to true here to match the
            // menu column's initial expanded width.
            this.IsMenuExpanded = true;
            // Keeping the column's minimum at the collapsed size stops the splitter from dragging
            // the menu narrower than 31 px, which MenuBodySplitter_DragCompleted relies on when it
            // decides the collapsed state.
            this.MenuColumn.MinWidth = MENU_COLLAPSED_SIZE;

            this.MenuBodySplitter.DragCompleted += new System.Windows.Controls.Primitives.DragCompletedEventHandler(this.MenuBodySplitter_DragCompleted);

            // WindowClosing stores zero width and height when the window closes maximized, so
            // zeros here mean the window reopens centered and maximized; any other values restore
            // the saved position and size.
            if (SettingManager.Config.UserInfo.window_width == 0 || SettingManager.Config.UserInfo.window_height == 0)
            {
                //保存前処理
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                WindowState = WindowState.Maximized;
            }
            else
            {
                //保存後処理
                WindowStartupLocation = WindowStartupLocation.Manual;
                this.Top = SettingManager.Config.UserInfo.window_top;
                this.Left = SettingManager.Config.UserInfo.window_left;
                this.Width = SettingManager.Config.UserInfo.window_width;
                this.Height = SettingManager.Config.UserInfo.window_height;                
            }

            // Reads the login entry from the shared application properties; the cast requires the
            // stored object to be an m_login_users or null.
            m_login_users login_users = (m_login_users)CurrentProperties["LoginInfo"];
        }

        private void OnNewWindow(System.String URL, System.Int32 Flags, System.String TargetFrameName, ref System.Object PostData, System.String Headers, ref System.Boolean Processed)
        {
            // Marking the event processed keeps the hosting browser from opening its own window;
            // the URL is handed to the shell instead, and an empty URL opens nothing.
            Processed = true;

            if(!String.IsNullOrEmpty(URL))
            {
                System.Diagnostics.Process.Start(URL);
            }
        }

        [DllImport("User32", EntryPoint = "MonitorFromWindow")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);
        private void frSample_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            // Only Back and Refresh navigations are cancelled, so new and forward navigations in
            // the frame still go through.
            if (e.NavigationMode == System.Windows.Navigation.NavigationMode.Back ||
                e.NavigationMode == System.Windows.Navigation.NavigationMode.Refresh)
            {
                e.Cancel = true;
            }
        }

        private void btnToggleMenu_Click(object sender, RoutedEventArgs e)
        {
            // The animation is chosen from the state before the toggle. The flag flips right
            // after, before the first Rendering callback runs, so AnimateMenu snaps to the width
            // that matches the new state.
            if (this.IsMenuExpanded)
            {
                this.CollapseMenu();
            }
            else
            {
                this.ExpandMenu();
            }
            this.IsMenuExpanded = !this.IsMenuExpanded;
        }

        private void OnOpenWebPageButtonClick(object sender, RoutedEventArgs e)
        {
            // Handles clicks from buttons only; the target URI comes from the button's
            // CommandParameter.
            Button button = sender as Button;
            if (button == null)
            {
                return;
            }

            string navigateUri = button.CommandParameter as string; // navigateUri = 格納先URL
            if (string.IsNullOrEmpty(navigateUri))
            {
                return;
            }
            // Any exception from Process.Start, such as an unregistered URI scheme, is swallowed,
            // so a bad link does nothing.
            try
            {
                if (!String.IsNullOrEmpty(navigateUri))
                {
                    Process.Start(navigateUri);
                }
            }
            catch { }


        }


        private void MenuBodySplitter_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // Brings the flag back in line after a manual splitter drag. Because MinWidth is the
            // collapsed size, a column dragged to its minimum counts as collapsed, and anything
            // wider counts as expanded.
            if (this.MenuColumn.ActualWidth <= MENU_COLLAPSED_SIZE)
            {
                this.IsMenuExpanded = false;
            }
            else
            {
                this.IsMenuExpanded = true;
            }
        }
        private void tabViews_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Comparing OriginalSource with Source ignores SelectionChanged events that bubble up
            // from nested selectors such as combo boxes or lists inside a tab.
            if(e.OriginalSource == e.Source && e.Source is System.Windows.Controls.TabControl)
            {
                string path = string.Empty;
                string title = string.Empty;
                try
                {
                    // Only index 1 does any work; all exceptions inside the switch are caught and
                    // dropped.
                    switch (this.tabViews.SelectedIndex)
                    {
                        case 1: // .Xaml Code
                            string[] texts = path.Split(';');
                            title = texts[0];
                            path = texts[1].Replace("component/Samples/", "");
                            break;

                        case 0: // .Run Locally
                            break;
                        case 2: // .Cs Code
                            break;
                        case 3: // .NavigationTest
                            break;
                        case 4:
                            break;
                    }
                }
                catch (Exception) { }
            }            
        }

        #endregion SelectionChanged



        #region Event

        private void CodeFilesCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler acts only while the tab at index 4 is selected.
            if (this.tabViews.SelectedIndex != 4)
            {
                return;
            }

            string path = string.Empty;
            string title = path.Split(';')[0];
        }

        private void CategoryTree_Loaded(object sender, RoutedEventArgs e)
        {
            Uri uri = new Uri("Views\\WelcomePage.xaml", UriKind.Relative);
        }

        private void CategoryTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        }

        private void CategoryTree_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Casts the tree's selected item to MenuTreeSource and hands it to the view model, so
            // the window's DataContext must be a PeldeRelViewModel.
            MenuTreeSource menuTreeSource = (MenuTreeSource)((TreeView)sender).SelectedItem;
            var PeldeRelViewModel = this.DataContext as ViewModels.PeldeRelViewModel;
            PeldeRelViewModel.SelectedItemsSource = menuTreeSource;           
        }  

        private void Treeview_Selected(object sender, RoutedEventArgs e)
        {
            // Walks up from the clicked element to its enclosing TreeViewItem, so clicks on a
            // header's text or icon toggle the item too.
            var selectedItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            // Clearing the selection afterwards lets a second click on the same item raise
            // Selected again.
            if (selectedItem != null)
            {
                // 開閉する機能はFolder又は、Itemどちらも動作
                selectedItem.IsExpanded = !selectedItem.IsExpanded;
            }
            // メニューツリーのItemを選択する処理を実施する為、タブの開閉に反応しないように選択をFalseにする
            selectedItem.IsSelected = false;
        }

        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // Compares the exact runtime type, so a subclass of T does not match. Returns null
            // when no ancestor matches.
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);

            return source;
        }


        /// <summary>
        /// 最初にファイルを開くので、ファイルの先頭位置にカーソルを移動させる。
        /// </summary>
        private void txtCurrentItemDescription_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((TextBox)sender).ScrollToHome();
        }



        private void MainWindowOnStateChanged(object sender, EventArgs e)
        {
            // Keeps the custom maximize and restore buttons in step with every WindowState change,
            // including a double-click on the title bar.
            this.UpdateMaximizeAndRestoreButtonsState();
        }

        #endregion

        #region バリューズ
        [Category("Behavior")]
        public bool IsMenuExpanded
        {
            // Shared flag read by AnimateMenu to pick the final width and written by the toggle
            // button and the splitter handler.
            get { return (bool)GetValue(IsMenuExpandedProperty); }
            set { SetValue(IsMenuExpandedProperty, value); }
        }

        /// <summary>ウィンドウの状態からボタンの表示を切り替える</summary>
        private void UpdateMaximizeAndRestoreButtonsState()
        {
            // The Minimized state matches no case, so both button flags keep their previous values
            // while minimized.
            switch (this.WindowState)
            {
                case System.Windows.WindowState.Normal:
                    this.IsMaximizeButtonVisible = true;       // 最大化ボタンを表示
                    this.IsRestoreButtonVisible = false;    // 元のサイズに戻すボタンを非表示

                    break;
                case System.Windows.WindowState.Maximized:
                    this.IsMaximizeButtonVisible = false;      // 最大化ボタンを非表示
                    this.IsRestoreButtonVisible = true;     // 元のサイズに戻すボタンを表示

                    break;
            }
        }

        /// <summary>
        /// Registered with default false; the constructor sets it to true.
        /// </summary>
        public static readonly DependencyProperty IsMenuExpandedProperty =
            DependencyProperty.Register("IsMenuExpanded", typeof(bool), typeof(PeldeRelWindow), new FrameworkPropertyMetadata());

        /// <summary>
        /// String properties with no default metadata, so both read null until something sets them.
        /// </summary>
        public static DependencyProperty CurrentXamlTextProperty = DependencyProperty.Register("CurrentXamlText", typeof(string), typeof(PeldeRelWindow));
        /// <summary>
        /// 現在選択中のサンプルのxaml。動的に変更する。
        /// </summary>
        public string CurrentXamlText
        {
            get { return (string)GetValue(CurrentXamlTextProperty); }
            set { SetValue(CurrentXamlTextProperty, value); }
        }
        
        public static DependencyProperty CurrentCSharpCodeProperty = DependencyProperty.Register("CurrentCSharpCode", typeof(string), typeof(PeldeRelWindow));      
        /// <summary>
        /// 現在選択中のサンプルのC#コード。動的に変更する。
        /// </summary>
        public string CurrentCSharpCode
        {
            get { return (string)GetValue(CurrentCSharpCodeProperty); }
            set { SetValue(CurrentCSharpCodeProperty, value); }
        }

        #endregion

        #region リサイズ幅拡大系

        private void MainWindowLoaded(object sender, RoutedEventArgs e)
        {

            // Both button flags default to false, so this first call makes one of the two buttons
            // visible once the window is loaded.
            this.UpdateMaximizeAndRestoreButtonsState();
        }

        private void Resize_Init(object sender, MouseButtonEventArgs e)
        {
            Rectangle senderRect = sender as Rectangle;
            if (senderRect != null)
            {
                // Capturing the mouse keeps move events coming to the handle even when the cursor
                // leaves the thin rectangle during a fast drag.
                ResizeInProcess = true;
                senderRect.CaptureMouse();
            }
        }

        private void Resize_End(object sender, MouseButtonEventArgs e)
        {
            Rectangle senderRect = sender as Rectangle;
            if (senderRect != null)
            {
                // Clearing the flag before releasing capture stops Resizeing_Form from acting on
                // any move that arrives during the release.
                ResizeInProcess = false;
                senderRect.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// True only between a mouse-down and mouse-up on a resize handle.
        /// </summary>
        private bool ResizeInProcess = false;
        private void Resizeing_Form(object sender, MouseEventArgs e)
        {
            // A handle's Tag must hold the window to resize, and its Name decides which edges
            // move; a corner name such as "TopLeft" matches two branches and resizes both.
            if (ResizeInProcess)
            {
                Rectangle senderRect = sender as Rectangle;
                if (senderRect != null)
                {
                    Window mainWindow = senderRect.Tag as Window;
                    if (senderRect != null)
                    {
                        // The position is relative to the window, so for the right and bottom
                        // edges it equals the new width or height before the 5 px offset.
                        double tmpWidth = e.GetPosition(mainWindow).X;
                        double tmpHight = e.GetPosition(mainWindow).Y;
                        senderRect.CaptureMouse();
                        if (senderRect.Name.ToLower().Contains("right"))
                        {
                            // Example: the cursor at X=795 gives a width of 800, never less than
                            // MinWidth.
                            tmpWidth += 5;
                            mainWindow.Width = Math.Max(tmpWidth, mainWindow.MinWidth);
                        }
                        if (senderRect.Name.ToLower().Contains("left"))
                        {
                            tmpWidth -= 5;
                            // For the left edge, a negative X means the cursor is left of the
                            // window. Example: X=-20 gives tmpWidth=-25, so the width grows by 25
                            // and Left moves 25 to the left.
                            double iNewWidth = mainWindow.Width - tmpWidth;
                            if (iNewWidth >= mainWindow.MinWidth)
                            {
                                // Left moves only when the new width is at least MinWidth;
                                // otherwise the width is clamped and the right edge shifts instead
                                // of the window sliding.
                                mainWindow.Left += tmpWidth;
                            }
                            mainWindow.Width = Math.Max(iNewWidth, mainWindow.MinWidth);
                        }
                        if (senderRect.Name.ToLower().Contains("bottom"))
                        {
                            tmpHight += 5;
                            mainWindow.Height = Math.Max(tmpHight, mainWindow.MinHeight);
                        }
                        if (senderRect.Name.ToLower().Contains("top"))
                        {
                            // Same handling as the left edge, applied to Top and Height.
                            tmpHight -= 5;
                            double iNewHight = mainWindow.Height - tmpHight;
                            if (iNewHight >= mainWindow.MinHeight)
                            {
                                mainWindow.Top += tmpHight;
                            }
                            mainWindow.Height = Math.Max(iNewHight, mainWindow.MinHeight);
                        }
                    }
                }
            }
        }

        

        #endregion リサイズ幅拡大系

        #region Methods

        private void TitleBarMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                // A double-click switches Normal to Maximized and any other state, including
                // Minimized, to Normal.
                this.WindowState = this.WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
            }
        }

        /// <summary>
        /// With a duration of 0, AnimateMenu finishes on its first frame, so the menu snaps to its
        /// final width with no intermediate steps.
        /// </summary>
        private const double MENU_ANIMATE_MAXTIME = 0;
        /// <summary>
        /// Expanded and collapsed menu widths in device-independent pixels; the collapsed size is
        /// also the column's MinWidth.
        /// </summary>
        private const double MENU_EXPANDED_SIZE = 240;
        private const double MENU_COLLAPSED_SIZE = 31;

        /// <summary>
        /// Frame counter for the running animation, reset to 0 each time an animation starts.
        /// </summary>
        private double menuTimer = 0;
        /// <summary>
        /// Signed distance from the starting width to the target width, e.g. 240 - 31 = 209 when
        /// expanding from fully collapsed.
        /// </summary>
        private double menuDelta;
        /// <summary>
        /// Width of the menu column when the animation started.
        /// </summary>
        private double menuPreviousWidth;

        private void ExpandMenu()
        {                        
            this.menuTimer = 0;
            this.menuPreviousWidth = this.MenuColumn.ActualWidth;
            // Measured from the current actual width, so expanding a menu dragged to 150 px covers
            // only 90 px.
            this.menuDelta = MENU_EXPANDED_SIZE - this.MenuColumn.ActualWidth;
            // Each call adds one more Rendering subscription; AnimateMenu removes one per finish.
            CompositionTarget.Rendering += this.AnimateMenu;
            sidebarWebBrowser.Visibility = Visibility.Hidden;
        }

        private void CollapseMenu()
        {            
            this.menuTimer = 0;
            this.menuPreviousWidth = this.MenuColumn.ActualWidth;
            this.menuDelta = MENU_COLLAPSED_SIZE - this.MenuColumn.ActualWidth;
            CompositionTarget.Rendering += this.AnimateMenu;
            sidebarWebBrowser.Visibility = Visibility.Hidden;
        }

        private void AnimateMenu(object sender, EventArgs e)
        {
            // The end check runs before the easing call, so with a zero duration easeInQuad is
            // never reached and no division by zero happens.
            if (this.menuTimer == MENU_ANIMATE_MAXTIME)
            {
                // Unsubscribing first stops the callback once the final width is set.
                CompositionTarget.Rendering -= this.AnimateMenu;

                if (this.IsMenuExpanded)
                {
                    // メニュー幅を240にする。
                    this.MenuColumn.Width = new GridLength(MENU_EXPANDED_SIZE, GridUnitType.Pixel);
                }
                else
                {
                    // メニュー幅を31にする。
                    this.MenuColumn.Width = new GridLength(MENU_COLLAPSED_SIZE, GridUnitType.Pixel);
                }
            }
            else
            {
                // メニュー幅をアニメーションさせる。
                this.MenuColumn.Width = new GridLength(easeInQuad(this.menuTimer, this.menuPreviousWidth, this.menuDelta, MENU_ANIMATE_MAXTIME), GridUnitType.Pixel);
                // One step per rendered frame, so the animation's length is counted in frames
                // rather than time.
                this.menuTimer++;
            }
        }

        #region EasingFunctions

        /// <summary>
        /// 1<=timeの値が1<=durationに達するまでは、値を返す再利用可能な関数を作成する。
        /// 引数time   経過時間
        /// 引数startVal 始値はisOpenに依存する(0か150のいずれかになる)
        /// 引数newVal 最終値はターゲットに依存する(初めに計算しておく)
        /// 引数duration アニメーションを完了させる時間
        /// </summary>
        public static double easeInQuad(double time, double startVal, double newVal, double duration)
        {
            // a*t^2+b  newVal*t^2+startVal

            double a = newVal;
            // Maps the elapsed frames to the range 0–1 and returns newVal·t² + startVal, so newVal
            // is the change in width, not the end width. Example: time 5, duration 10, start 31,
            // delta 209 gives t=0.5 and 209·0.25+31 = 83.25.
            var t = time / duration; time = t;
            return ((a * t * time) + startVal);
        }

        #endregion //EasingFunctions

        /// <summary>
        /// 読み込み済みのアセンブリから名前が前方一致するものを返す。無ければ読み込む。
        /// </summary>
        private Assembly LoadAssembly(string assemblyName)
        {
            // Ordering by FullName makes the result fixed when several loaded assemblies share the
            // prefix: the first in sort order wins.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().ToList().OrderBy(a => a.FullName))
            {
                if (assembly.FullName.StartsWith(assemblyName))
                {
                    return assembly;
                }
            }

            // Falls back to loading by name when nothing loaded matches; Assembly.Load throws if
            // the assembly cannot be found.
            return Assembly.Load(assemblyName);
        }

        /// <summary>
        /// アセンブリが指定した型名の公開型を含むかを判定する。
        /// </summary>
        private bool Contains(Assembly assembly, string typeName)
        {
            // Only public exported types are checked, and names must match exactly, including
            // namespace and case; nested types use '+' in FullName.
            foreach (Type type in assembly.GetExportedTypes())
            {
                if (type.FullName.Equals(typeName))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion Methods

        #region WindowsEventHandler

       

        private void OnTabClosed(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as ViewModelBase;
            var tab = e.OriginalSource as TabItemEx;
            
            // Hands the closed tab to the view model's TabClose; the DataContext must derive from
            // ViewModelBase.
            viewModel.TabClose(tab);            
        }

        private void btnMenuPopup_Click(object sender, RoutedEventArgs e)
        {
            popupTabList.IsOpen = true;

            // Rebuilds the popup list on each open from the current tab order; every item in
            // tabViews must be a TabItemEx with a non-null Header.
            ItemCollection ic = tabViews.Items;
            List<TabData> lsTabs = new List<TabData>();
            int index = 0;

            foreach (TabItemEx tie in ic)
            {
                // TabIndex records the tab's position at build time, which
                // tabList_SelectionChanged uses to select that tab.
                lsTabs.Add(new TabData { TabIndex = index, TabName = tie.Header.ToString() });
                index++;
            }
            this.tabList.ItemsSource = lsTabs;
        }

        private void tabList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Only the first newly selected row is used; an event that only removes a selection is
            // ignored.
            if(e.AddedItems != null && e.AddedItems.Count > 0)
            {
                TabData td = e.AddedItems[0] as TabData;
                this.tabViews.SelectedIndex = td.TabIndex;
                popupTabList.IsOpen = false;
            }           
        }        

        /// <summary>
        /// タブを閉じる時の処理
        /// </summary>
        private void OnTabClosing(object sender, TabClosingEventArgs e)
        {
            var viewModel = this.DataContext as ViewModelBase;

            var tab = e.OriginalSource as TabItemEx;

            // A false result from the view model cancels the close, so the tab stays open.
            if (!viewModel.TabClose(tab)) { e.Cancel = true; return; }
        }

        private void TabCustom_ExecutedCommand(object sender, ExecutedCommandEventArgs e)
        {
                        
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            // ウィンドウのサイズ保存
            try
            {
                // The edit check spans every tab in the shared ViewModelBase.Tabs collection; each
                // tab's Content must be a UserControl whose DataContext is a ViewModelBase.
                var tabs = ViewModelBase.Tabs;
                bool isEdit = false;              

                foreach (TabItemEx tab in tabs)
                {
                    if (((PeldeRel.Infrastructures.ViewModelBase)((System.Windows.Controls.UserControl)tab.Content).DataContext).IsEditing())
                    {
                        isEdit = true;
                    }
                }

                //編集中、新規登録中のカタログがあるかを判定
                if (isEdit)
                {
                    //警告メッセージ
                    var result = ShowMessage.ShowQuestionMessages(MessageQuestion.Q0035);

                    // Answering No cancels the close. Any other answer lets the window close
                    // without saving its size or position, because saving runs only in the else
                    // branch.
                    if (result == System.Windows.Forms.DialogResult.No)
                    {
                        e.Cancel = true;
                    }
                    
                }
                else
                {
                    // ウィンドウサイズ・位置保存
                    if (this.WindowState == WindowState.Maximized)
                    {
                        // Zeros mark a maximized window; the constructor reads them back as
                        // maximized and centered on the next start.
                        SettingManager.Config.UserInfo.window_width = 0;
                        SettingManager.Config.UserInfo.window_height = 0;
                        SettingManager.Config.UserInfo.window_top = 0;
                        SettingManager.Config.UserInfo.window_left = 0;
                    }
                    else
                    {
                        // Only the normal-state bounds are stored, and the constructor applies
                        // them with a manual startup location.
                        SettingManager.Config.UserInfo.window_width = this.Width;
                        SettingManager.Config.UserInfo.window_height = this.Height;
                        SettingManager.Config.UserInfo.window_top = this.Top;
                        SettingManager.Config.UserInfo.window_left = this.Left;
                    }

                    // Writes the updated UserInfo values out so the next start can restore them.
                    SettingManager.Save();
                }                
            }
            catch {
                // On any failure an error message is shown, and the close still goes ahead unless
                // Cancel was already set.
                ShowMessage.ShowErrorMessages(MessageError.E0070);
            }
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Opens the link's URI through the shell when its text is not empty.
            if (!String.IsNullOrEmpty(e.Uri.ToString()))
            {
                Process.Start(e.Uri.ToString());
            }
        }

        /// <summary>
        /// Row model for the tab-list popup: the tab's position in tabViews and its header text.
        /// </summary>
        public class TabData
        {
            public int TabIndex { get; set; }

            public string TabName { get; set; }
        }
        #endregion
    }
}
