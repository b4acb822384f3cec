using PeldeRel.Enums;
using PeldeRel.Helpers;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace PeldeRel
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public class App : System.Windows.Application
    {
        public ApplicationInitializer ApplicationInitializer { private set; get; }
        private ResourceDictionary dict;
        #region HANDLE APP_Startup
        private void App_Startup(object sender, System.Windows.StartupEventArgs e)
        {
            #region Change Theme.
            /** <summary>契約ソースを格納する変数</summary> */
            int? service_kubun = 0;
            /** <summary>ステータスを格納する</summary> */
            byte? status = 0;
            var tsErp = Task.Run(async () =>
            {
                UserAuthorizationServices userAuthorService = new UserAuthorizationServices();
                (service_kubun, status) = await userAuthorService.getServiceKubun(false, false, false);
            });
            Task.WaitAll(new[] { tsErp }, 20 * 1000);
            if (service_kubun == 1)
            {
                ((App)App.Current).ChangeTheme("IGBrushes2");
                ((App)App.Current).ChangeRemoveTheme("IGBrushes");
            }
            else
            {
                ((App)App.Current).ChangeTheme("IGBrushes");
                ((App)App.Current).ChangeRemoveTheme("IGBrushes2");
            };
            if ((int?)status == 1)
            {
                string json_str = (string)Application.Current.TryFindResource("InvalidId");
                ShowMessage.ShowErrorMessages(MessageError.E9999, new string[] { json_str }, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                System.Environment.Exit(0);
            }
            dict = null;
            dict = new System.Windows.ResourceDictionary();
            dict.Source = new System.Uri("pack://application:,,,/Assets/Brushes.xaml");
            if (!Application.Current.Resources.MergedDictionaries.Contains(dict))
            {
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }
            dict = new System.Windows.ResourceDictionary();
            dict.Source = new System.Uri("pack://application:,,,/Assets/IGControlStyles.xaml");
            if (!Application.Current.Resources.MergedDictionaries.Contains(dict))
            {
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }

            dict = new System.Windows.ResourceDictionary();
            dict.Source = new System.Uri("pack://application:,,,/Assets/SBStyles.xaml");
            if (!Application.Current.Resources.MergedDictionaries.Contains(dict))
            {
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }

            dict = new System.Windows.ResourceDictionary();
            dict.Source = new System.Uri("pack://application:,,,/Assets/LabelResource.xaml");
            if (!Application.Current.Resources.MergedDictionaries.Contains(dict))
            {
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }

            dict = new System.Windows.ResourceDictionary();
            dict.Source = new System.Uri("pack://application:,,,/Assets/ToggleSwitchStyles.xaml");
            if (!Application.Current.Resources.MergedDictionaries.Contains(dict))
            {
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }
            
            dict = new System.Windows.ResourceDictionary();
            dict.Source = new System.Uri("pack://application:,,,/Assets/XamDataGridStyle.xaml");
            if (!Application.Current.Resources.MergedDictionaries.Contains(dict))
            {
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }

            dict = new System.Windows.ResourceDictionary();
            dict.Source = new System.Uri("pack://application:,,,/Resources/Custom.xaml");
            if (!Application.Current.Resources.MergedDictionaries.Contains(dict))
            {
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }

            dict = new System.Windows.ResourceDictionary();
            dict.Source = new System.Uri("pack://application:,,,/Resources/bitmapIcon.xaml");
            if (!Application.Current.Resources.MergedDictionaries.Contains(dict))
            {
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }

            dict = new System.Windows.ResourceDictionary();
            dict.Source = new System.Uri("pack://application:,,,/Resources/Icons.xaml");
            if (!Application.Current.Resources.MergedDictionaries.Contains(dict))
            {
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }

            dict = new System.Windows.ResourceDictionary();
            dict.Source = new System.Uri("pack://application:,,,/Themes/MetroImage.xaml");
            if (!Application.Current.Resources.MergedDictionaries.Contains(dict))
            {
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }

            dict = new System.Windows.ResourceDictionary();
            dict.Source = new System.Uri("pack://application:,,,/Themes/AppBarButton.xaml");
            if (!Application.Current.Resources.MergedDictionaries.Contains(dict))
            {
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }
            #endregion
            Window MainWindow = new PeldeRelWindow();
            MainWindow.Show();

        }
        #endregion

        #region CONSTRUCTOR APP
        public App()
        {
            try
            {
                string[] args = Environment.GetCommandLineArgs();
                Console.WriteLine(args[0]);
                var splitArgs = args[1].Split(',');
                WebApi.UserId = splitArgs[0];
                WebApi.PassWord = splitArgs[1];
                copyFendaFen();
                this.Startup += new StartupEventHandler(this.App_Startup);
            }
            catch (Exception)
            {
                throw;
            }

        }
        #endregion

        #region HELP CHANGE THEME
        public void ChangeTheme(string themeName)
        {
            this.dict = null;
            this.dict = new ResourceDictionary();
            string themeFile = string.Format("pack://application:,,,/Assets/{0}.xaml", themeName);
            this.dict.Source = new Uri(themeFile);
            if (!Application.Current.Resources.MergedDictionaries.Contains(dict))
            {
                Application.Current.Resources.MergedDictionaries.Add(dict);
            }
        }
        public void ChangeRemoveTheme(string themeName)
        {
            this.dict = null;
            this.dict = new ResourceDictionary();
            string themeFile = string.Format("pack://application:,,,/Assets/{0}.xaml", themeName);
            this.dict.Source = new Uri(themeFile);
            if (Application.Current.Resources.MergedDictionaries.Contains(dict))
            {
                Application.Current.Resources.MergedDictionaries.Remove(dict);
            }
        }
        #endregion


        /// <summary>
        /// 旧バージョンのクラウドブラウザログインを終了させ
        /// zipファイルディレクトリにある新バージョンに置き換える
        /// </summary>
        private void copyFendaFen()
        {
            try
            {
                var searchString = "";
                var ksLoginExeFullName = "";
                if (new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $"CotonaviBrowser.exe")).Exists)
                {
                    searchString = "CotonaviLogin";
                    ksLoginExeFullName = "CotonaviLogin.exe";
                }
                else if (new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $"GoolipBrowser.exe")).Exists)
                {
                    searchString = "GoolipLogin";
                    ksLoginExeFullName = "GoolipLogin.exe";
                }
                SettingManager.Load();
                var zipPath = SettingManager.Config.UserInfo.zip_path;
                if (zipPath == null)
                {
                    return;
                }
                //対象のアプリを終了させる
                var processes = Process.GetProcessesByName(searchString);
                foreach (Process p in processes)
                {
                    p.Kill();
                    p.WaitForExit();
                }
                var targetPath = AppDomain.CurrentDomain.BaseDirectory;
                var targetFile = Path.Combine(targetPath, ksLoginExeFullName);
                var backupPath = SettingManager.Config.UserInfo.backup_path;
                



                if (!Directory.Exists(backupPath))
                {
                    DirectoryInfo di = new DirectoryInfo(backupPath);
                    di.Create();
                }
                if (File.Exists(targetFile))
                {
                    File.Move(targetFile, Path.Combine(backupPath, ksLoginExeFullName));
                }
                File.Move(Path.Combine(zipPath, ksLoginExeFullName), Path.Combine(targetPath, ksLoginExeFullName));

                //一時パスをクリア
                SettingManager.Config.UserInfo.zip_path = null;
                SettingManager.Config.UserInfo.backup_path = null;
                SettingManager.Save();
            }
            catch (Exception e2)
            {
                Logger.Error(e2.StackTrace + ":" + e2.Message);
            }


        }
        #region ON_STARTUP
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            EventManager.RegisterClassHandler(typeof(System.Windows.Controls.Control), System.Windows.UIElement.KeyDownEvent, new System.Windows.Input.KeyEventHandler(Control_KeyDown));
            Livet.DispatcherHelper.UIDispatcher = this.Dispatcher;
        }
        /// <summary>
        /// Helper method to load a Pack url resource into a stream.
        /// </summary>
        /// <param name="resourceFile"></param>
        /// <returns></returns>
        public static Stream GetResourceStream(String resourceFile)
        {
            var info = Application.GetResourceStream(new Uri(resourceFile, UriKind.RelativeOrAbsolute));

            if (info == null || info.Stream == null)
                throw new ApplicationException("Missing resource file: " + resourceFile);

            return info.Stream;
        }
        #endregion

        #region HANDLE Control_KeyDown
        /// <summary>
        ///  Only focus change when the enter key is pushed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Control_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                if (sender.GetType().FullName == "System.Windows.Controls.Button" || sender.GetType().FullName == "System.Windows.Controls.ScrollViewer")
                {
                    return;
                }

                if (sender.GetType().FullName == "System.Windows.Controls.TextBox" ||
                    sender.GetType().FullName == "System.Windows.Controls.CheckBox" ||
                    sender.GetType().FullName == "System.Windows.Controls.Primitives.ToggleButton" ||
                    sender.GetType().FullName.StartsWith("Infragistics") ||
                    sender.GetType().FullName.StartsWith("GrapeCity") ||
                    sender.GetType().FullName.StartsWith("PeldeRel"))
                {
                    foreach (var ancestor in FindAncestors(sender as System.Windows.DependencyObject))
                    {

                        // 祖先ノードにいくつかのキー入力を有効にさせないノードがあるパターン
                        // Example: XamDataGrid の ancestor に含まれる ScrollViewer では ENTER に反応するので無効にする
                        if (ancestor.ToString().Contains("XamDataGrid")||ancestor.ToString().Contains("SpreadGrid"))
                        {
                            return;
                        }
                    }
                    // switchで以下のオブジェクトはEnterキーの動作を無効
                    switch (sender.GetType().FullName)
                    {
                        case "GrapeCity.Windows.SpreadGrid.GcSpreadGrid":
                        case "Infragistics.Windows.DataPresenter.XamDataGrid":
                        case "Infragistics.Windows.Controls.XamTabControl":
                            break;
                        case "System.Windows.Controls.TextBox":
                            if ((sender as System.Windows.Controls.TextBox).AcceptsReturn)
                                break;
                            this.MoveToNextUIElement(e);
                            return;
                        // Example: XamCompboBox, XamNumberEditor
                        default:
                            if (sender.GetType().FullName.StartsWith("PeldeRel"))
                                break;
                            this.MoveToNextUIElement(e);
                            return;
                    }

                }
                else
                {
                    this.MoveToNextUIElement(e);
                }
            }
        }

        /// <summary>
        /// 親ノードの列挙
        /// </summary>
        /// <param name="depObj"></param>
        /// <returns></returns>
        private static System.Collections.Generic.IEnumerable<System.Windows.DependencyObject> FindAncestors(System.Windows.DependencyObject depObj)
        {
            // Guard
            if (depObj == null)
                yield break;


            depObj = System.Windows.Media.VisualTreeHelper.GetParent(depObj);
            /// ナビゲートの終点は 存在確認とする
            while (depObj != null)
            {
                yield return depObj;
                depObj = System.Windows.Media.VisualTreeHelper.GetParent(depObj);
            }
        }


        /// <summary>
        /// 次コントロールへ移動する
        /// </summary>
        /// <param name="e"></param>
        private void MoveToNextUIElement(System.Windows.Input.KeyEventArgs e)
        {
            // Creating a FocusNavigationDirection object and setting it to a
            // local field that contains the direction selected.
            System.Windows.Input.TraversalRequest tRequest = new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next);

            // Gets the element with keyboard focus.
            System.Windows.UIElement elementWithFocus = System.Windows.Input.Keyboard.FocusedElement as System.Windows.UIElement;

            // Change keyboard focus.
            if (elementWithFocus != null)
            {
                if (elementWithFocus.MoveFocus(tRequest))
                    e.Handled = true;
            }
        }
        #endregion

        #region MAIN
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            App app = new App();
            app.Run();
        }
        private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        #endregion
    }
}
