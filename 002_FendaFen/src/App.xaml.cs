/*
 * Runs startup checks before WPF startup: the mode follows which browser executable sits beside
 * the program, matching login or browser processes already running stop the launch, and every
 * referenced assembly must load. Each failed check exits with code 1, so base startup and Livet
 * setup run only when all checks pass. Enter in single-line text boxes moves focus onward.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using NLog;
using System.IO;
using System.Diagnostics;

namespace FendaFen
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        public NLog.Logger Logger => LogManager.GetCurrentClassLogger();


        protected override void OnStartup(StartupEventArgs e)
        {
            // The first file is checked first, so with both present the flag stays false; with
            // neither present, the process exits.
            bool isGoolipMode = false;
            if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CotonaviBrowser.exe")))
            {
                // コトナビモードで起動
                isGoolipMode = false;
            }else if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GoolipBrowser.exe")))
            {
                // Goolipモードで起動
                isGoolipMode = true;
            }else
            {
                // どちらも無い場合は起動できない為終了
                MessageBox.Show("起動ファイルが見つかりません。");
                Environment.Exit(1);
            }

            //プロセスを検索    
            Process[] ps = { }; 
            Process[] psBrowser = { }; 
            if (!isGoolipMode)
            {
                ps = Process.GetProcessesByName("CotonaviLogin");
                psBrowser = Process.GetProcessesByName("CotonaviBrowser");
            }else
            {
                ps = Process.GetProcessesByName("GoolipLogin");
                psBrowser = Process.GetProcessesByName("GoolipBrowser");
            }
            //該当するプロセスがあった時は既に起動しているので終了する
            if (ps.Count() > 1 || psBrowser.Count() > Convert.ToInt32(e.Args.Contains("-logout")))
            {
                // Reached with more than one login-named process, or more browsers than -logout
                // allows: with -logout one browser is tolerated (2 > 1 triggers, 1 > 1 does not),
                // and without it a single browser (1 > 0) triggers.
                Logger.Error("loginProcess" + ps.Count());
                Logger.Error("browserProcess" + psBrowser.Count());
                Logger.Error("-logout" + Convert.ToInt32(e.Args.Contains("-logout")));
                string strMessage = string.Empty;
                if (isGoolipMode)
                {
                    strMessage = "Goolipが起動している可能性があります。\r\n起動していないことを確認できる場合は「はい」を押し、\r\n再度起動させてください。\r\nGoolipが起動している場合は「いいえ」を押してキャンセルしてください。";
                }
                else
                {
                    strMessage = "コトナビが起動している可能性があります。\r\n起動していないことを確認できる場合は「はい」を押し、\r\n再度起動させてください。\r\nコトナビが起動している場合は「いいえ」を押してキャンセルしてください。";
                }
                // The default is the second button, so Enter does not confirm; Yes kills only the
                // browser processes, never the login ones.
                if (PeldeRel.Helpers.ShowMessage.ShowQuestionMessages(PeldeRel.Enums.MessageQuestion.ConfirmPath, new string[] { strMessage }, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                {
                    foreach (var browserPs in psBrowser)
                    {
                        browserPs.Kill();
                    }
                }
                // Exits whatever the answer, so the user has to start again after the kill.
                Environment.Exit(1);
            }

            // 参照しているライブラリのロードができるかどうか起動時にチェックする
            Assembly __Assem = Assembly.GetExecutingAssembly();
            // Loading each reference now reports a missing library by name instead of failing
            // later when its types are first used.
            foreach (AssemblyName item in __Assem.GetReferencedAssemblies())
            {
                try
                {
                    Assembly.Load(item.FullName);
                }
                catch (Exception)
                {
                    // 参照しているライブラリがロードできなかった場合はエラーメッセージを出して
                    // アプリケーションを終了する
                    MessageBox.Show(
                          "下記の参照をロードできませんでした。" + "\r\n"
                        + "\r\n" + item.Name + " ");
                    Environment.Exit(1);
                }
            }


            // The Livet dispatcher is then pointed at this application's UI dispatcher.
            base.OnStartup(e);

            // Livet使用
            Livet.DispatcherHelper.UIDispatcher = Dispatcher;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
        }

        /// <summary>
        /// キーボードのリターンキーで、テキストボックスではないとき次の項目にフォーカスを移す処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Text boxes that accept Return keep it for a line break; others turn Enter into a
            // move to the next element.
            if ((e.Key == Key.Return) & !((TextBox)sender).AcceptsReturn)
            {
                MoveToNextUIElement(e);
            }
        }

        private void MoveToNextUIElement(KeyEventArgs e)
        {
            //次の項目へ移動する要求を作成
            TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);

            // Change keyboard focus.
            UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;
            // Handled is set only when focus really moved, so otherwise the key routes on as
            // usual.
            if ((elementWithFocus != null) && elementWithFocus.MoveFocus(request))
            {
                e.Handled = true;
            }
        }
    }
}
