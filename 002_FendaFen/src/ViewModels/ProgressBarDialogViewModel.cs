/*
 * Runs one progress dialog whose behaviour is fixed by the DialogMode given to the constructor:
 * the constructor sets the first message and buttons, and LoadedCommand starts the mode's work,
 * either a version comparison, a download wrapped by RunAsync, or a timed splash. Every way out
 * goes through Close, which records a DialogRet in DialogCondition and asks the window through the
 * Livet messenger to close, so a caller reads DialogCondition after the dialog ends. _webClient is
 * shared by the current download, NeutralCommand and Dispose; cancelling it surfaces as a
 * WebException that RunAsync turns into Neutral. A successful update download moves new files over
 * the application folder and may record zip_path and backup_path in
 * SettingManager.Config.UserInfo.
 */
using FendaFen.Models;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using PeldeRel.Service;
using Livet;
using Livet.Commands;
using Livet.Messaging.Windows;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace FendaFen.ViewModels
{
    /// <summary>
    /// 進捗ダイアログViewModelクラス（メッセージ表示、バージョン確認、ダウンロード、起動中表示）
    /// </summary>
    public class ProgressBarDialogViewModel : ViewModel
    {
        #region 列挙型

        /// <summary>
        /// ダイアログの表示モード
        /// </summary>
        public enum DialogMode
        {
            /// <summary>メッセージ表示</summary>
            ShowMessageMode,
            /// <summary>バージョン確認</summary>
            VersionCheckMode,
            /// <summary>更新プログラムのダウンロード</summary>
            DownloadMode,
            /// <summary>起動中表示</summary>
            SplashMode,
            /// <summary>帳票ライブラリのダウンロード</summary>
            VBDownloadMode,
        }

        /// <summary>
        /// ダイアログの戻り値
        /// </summary>
        public enum DialogRet
        {
            /// <summary>はい・更新する・完了</summary>
            Positive,
            /// <summary>いいえ・キャンセル・失敗</summary>
            Negative,
            /// <summary>後で・中断</summary>
            Neutral,
        }

        #endregion

        #region フィールド

        //アプリケーションログの出力
        private static Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 起動中表示の時間（ミリ秒）
        /// </summary>
        private const int SplashMilliseconds = 3000;

        /// <summary>
        /// 対象のバージョン情報
        /// </summary>
        private readonly m_versions _versionInfo;

        /// <summary>
        /// ダウンロード中のクライアント（中断用）
        /// </summary>
        private WebClient _webClient;

        /// <summary>
        /// The four command fields are created lazily by their property getters and then reused for
        /// the life of the view model.
        /// </summary>
        private ViewModelCommand _loadedCommand;
        private ViewModelCommand _positiveCommand;
        private ViewModelCommand _negativeCommand;
        private ViewModelCommand _neutralCommand;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mode">表示モード</param>
        public ProgressBarDialogViewModel(DialogMode mode) : this(mode, null)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mode">表示モード</param>
        /// <param name="versionInfo">配信中の最新バージョン</param>
        public ProgressBarDialogViewModel(DialogMode mode, m_versions versionInfo) : this(mode, versionInfo, null, null)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mode">表示モード</param>
        /// <param name="versionInfo">配信中の最新バージョン</param>
        /// <param name="messages">表示するメッセージ</param>
        /// <param name="buttonText">ボタンの表示文字</param>
        public ProgressBarDialogViewModel(DialogMode mode, m_versions versionInfo, List<string> messages, string buttonText)
        {
            // Mode is fixed here and never changes, so LoadedCommand and PositiveCommand branch on
            // the same value every time.
            Mode = mode;
            _versionInfo = versionInfo;
            // DialogCondition starts with dialogRet Negative, so the result stays Negative until
            // Close records another value.
            DialogCondition = new DialogCondition();

            switch (mode)
            {
                case DialogMode.ShowMessageMode:
                    // A null list gives an empty message; ["A", "B"] becomes "A" and "B" on two
                    // lines joined by Environment.NewLine.
                    Message = string.Join(Environment.NewLine, messages ?? new List<string>());
                    // Only null falls back to 閉じる; an empty string is kept and hides the button,
                    // because IsPositiveVisible tests IsNullOrEmpty.
                    PositiveButtonText = buttonText ?? "閉じる";
                    break;
                // No buttons are set here; CheckVersion either closes at once or sets them after
                // comparing versions.
                case DialogMode.VersionCheckMode:
                    Message = "バージョンを確認しています。";
                    IsProgressVisible = true;
                    break;
                case DialogMode.DownloadMode:
                    Message = "更新プログラムをダウンロードしています。";
                    IsProgressVisible = true;
                    // The neutral button is the only way to cancel a running download, through
                    // NeutralCommand.
                    NeutralButtonText = "中断";
                    break;
                case DialogMode.VBDownloadMode:
                    Message = "帳票ライブラリを確認しています。";
                    IsProgressVisible = true;
                    NeutralButtonText = "中断";
                    break;
                // No buttons are set; LoadedCommand closes the dialog itself after
                // SplashMilliseconds.
                case DialogMode.SplashMode:
                    Message = "起動しています。";
                    IsProgressVisible = true;
                    break;
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 表示モード
        /// </summary>
        public DialogMode Mode { get; }

        /// <summary>
        /// ダイアログの結果
        /// </summary>
        public DialogCondition DialogCondition { get; private set; }

        private string _message;
        /// <summary>
        /// 表示メッセージ
        /// </summary>
        public string Message
        {
            get { return _message; }
            set
            {
                // The equality guard avoids raising PropertyChanged when the value is unchanged;
                // the other setters use the same pattern.
                if (_message == value) { return; }
                _message = value;
                RaisePropertyChanged();
            }
        }

        private bool _isProgressVisible;
        /// <summary>
        /// 進捗バーを表示するか
        /// </summary>
        public bool IsProgressVisible
        {
            get { return _isProgressVisible; }
            set
            {
                if (_isProgressVisible == value) { return; }
                _isProgressVisible = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts true so the bar stays indeterminate until a progress event reports a known total
        /// size.
        /// </summary>
        private bool _isIndeterminate = true;
        /// <summary>
        /// 進捗が不明（ダウンロードの大きさが分からない間）
        /// </summary>
        public bool IsIndeterminate
        {
            get { return _isIndeterminate; }
            set
            {
                if (_isIndeterminate == value) { return; }
                _isIndeterminate = value;
                RaisePropertyChanged();
            }
        }

        private int _progressValue;
        /// <summary>
        /// 進捗（0～100）
        /// </summary>
        public int ProgressValue
        {
            get { return _progressValue; }
            set
            {
                if (_progressValue == value) { return; }
                _progressValue = value;
                RaisePropertyChanged();
            }
        }

        private string _positiveButtonText;
        /// <summary>
        /// はいボタンの表示文字（空なら非表示）
        /// </summary>
        public string PositiveButtonText
        {
            get { return _positiveButtonText; }
            set
            {
                if (_positiveButtonText == value) { return; }
                _positiveButtonText = value;
                RaisePropertyChanged();
                // IsPositiveVisible is computed from the text and has no setter, so its change
                // must be announced here; the other two button texts do the same.
                RaisePropertyChanged(nameof(IsPositiveVisible));
            }
        }

        private string _negativeButtonText;
        /// <summary>
        /// いいえボタンの表示文字（空なら非表示）
        /// </summary>
        public string NegativeButtonText
        {
            get { return _negativeButtonText; }
            set
            {
                if (_negativeButtonText == value) { return; }
                _negativeButtonText = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsNegativeVisible));
            }
        }

        private string _neutralButtonText;
        /// <summary>
        /// 後で・中断ボタンの表示文字（空なら非表示）
        /// </summary>
        public string NeutralButtonText
        {
            get { return _neutralButtonText; }
            set
            {
                if (_neutralButtonText == value) { return; }
                _neutralButtonText = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(IsNeutralVisible));
            }
        }

        /// <summary>はいボタンの表示</summary>
        public bool IsPositiveVisible => !string.IsNullOrEmpty(PositiveButtonText);

        /// <summary>いいえボタンの表示</summary>
        public bool IsNegativeVisible => !string.IsNullOrEmpty(NegativeButtonText);

        /// <summary>後で・中断ボタンの表示</summary>
        public bool IsNeutralVisible => !string.IsNullOrEmpty(NeutralButtonText);

        #endregion

        #region コマンド

        /// <summary>
        /// 画面表示時の処理（モードごとの確認・ダウンロード）
        /// </summary>
        public ViewModelCommand LoadedCommand
        {
            get
            {
                if (_loadedCommand == null)
                {
                    // ViewModelCommand runs this async lambda without awaiting it, so the mode's
                    // work continues after Execute returns; ShowMessageMode has no case and simply
                    // waits for a button.
                    _loadedCommand = new ViewModelCommand(async () =>
                    {
                        switch (Mode)
                        {
                            case DialogMode.VersionCheckMode:
                                // CheckVersion is synchronous and either closes the dialog at once
                                // or leaves it open with the choice buttons.
                                CheckVersion();
                                break;
                            case DialogMode.DownloadMode:
                                await RunAsync(DownloadVersionAsync);
                                break;
                            case DialogMode.VBDownloadMode:
                                await RunAsync(DownloadReportLibraryAsync);
                                break;
                            case DialogMode.SplashMode:
                                // Splash waits 3000 ms, then closes with Positive with no user
                                // action.
                                await Task.Delay(SplashMilliseconds);
                                Close(DialogRet.Positive);
                                break;
                        }
                    });
                }
                return _loadedCommand;
            }
        }

        /// <summary>
        /// はい・更新する
        /// </summary>
        public ViewModelCommand PositiveCommand
        {
            get
            {
                if (_positiveCommand == null)
                {
                    _positiveCommand = new ViewModelCommand(() =>
                    {
                        // バージョン確認で「更新する」を選んだ場合は直ちに更新する
                        if (Mode == DialogMode.VersionCheckMode)
                        {
                            // The flag is set only in VersionCheckMode; in any other mode Positive
                            // just closes the dialog.
                            DialogCondition.VersionUpCheckFlag = true;
                        }
                        Close(DialogRet.Positive);
                    });
                }
                return _positiveCommand;
            }
        }

        /// <summary>
        /// いいえ・キャンセル
        /// </summary>
        public ViewModelCommand NegativeCommand
        {
            get
            {
                if (_negativeCommand == null)
                {
                    _negativeCommand = new ViewModelCommand(() => Close(DialogRet.Negative));
                }
                return _negativeCommand;
            }
        }

        /// <summary>
        /// 後で・中断
        /// </summary>
        public ViewModelCommand NeutralCommand
        {
            get
            {
                if (_neutralCommand == null)
                {
                    _neutralCommand = new ViewModelCommand(() =>
                    {
                        // ダウンロード中なら中断し、終了後に閉じる
                        if (_webClient != null)
                        {
                            // Cancelling does not close the dialog here: the pending download then
                            // throws a WebException with RequestCanceled, and RunAsync closes with
                            // Neutral.
                            _webClient.CancelAsync();
                            return;
                        }
                        // Reached when no download is in progress, for example 後で during version
                        // check.
                        Close(DialogRet.Neutral);
                    });
                }
                return _neutralCommand;
            }
        }

        #endregion

        #region バージョン確認

        /// <summary>
        /// 配信中の最新バージョンと使用中のバージョンを比べる
        /// </summary>
        private void CheckVersion()
        {
            // The user's current version_lineage comes from the settings and is compared with the
            // distributed one.
            var userInfo = SettingManager.Config.UserInfo;

            // 配信中のバージョンが無いか、使用中のバージョン（設定のバージョン系統）が最新
            if (_versionInfo == null || _versionInfo.version_lineage <= userInfo.version_lineage)
            {
                // For example, a distributed lineage of 5 against an installed 5 closes with
                // Positive and no prompt; 6 against 5 shows the update choice.
                Close(DialogRet.Positive);
                return;
            }

            // The bar is hidden once the comparison is done, because the dialog now waits for a
            // button.
            IsProgressVisible = false;
            var text = new List<string>();
            text.Add("新しいバージョン（" + _versionInfo.version_name + "）が配信されています。");
            if (!string.IsNullOrEmpty(_versionInfo.overview))
            {
                text.Add(_versionInfo.overview);
            }
            // 猶予期限を過ぎていれば直ちに更新する（後でにはできない）
            if (_versionInfo.version_upgrade_deadline < DateTime.Today)
            {
                // The comparison is strict, so a deadline equal to today still allows 後で; a
                // deadline of yesterday offers only 更新する and キャンセル.
                text.Add("バージョンアップの期限を過ぎているため、更新が必要です。");
                PositiveButtonText = "更新する";
                NegativeButtonText = "キャンセル";
            }
            else
            {
                // The deadline is shown as yyyy/MM/dd, and the neutral button 後で closes with
                // Neutral.
                text.Add("バージョンアップの期限は " + _versionInfo.version_upgrade_deadline.ToString("yyyy/MM/dd") + " です。今すぐ更新しますか？");
                PositiveButtonText = "更新する";
                NeutralButtonText = "後で";
                NegativeButtonText = "キャンセル";
            }
            // The lines collected above become one message separated by Environment.NewLine.
            Message = string.Join(Environment.NewLine, text);
        }

        #endregion

        #region ダウンロード

        /// <summary>
        /// ダウンロード処理を実行し、結果でダイアログを閉じる
        /// </summary>
        /// <param name="download">ダウンロード処理</param>
        private async Task RunAsync(Func<Task> download)
        {
            try
            {
                await download();
                // Positive is recorded only when the download delegate completes without any
                // exception.
                Close(DialogRet.Positive);
            }
            catch (WebException ex) when (ex.Status == WebExceptionStatus.RequestCanceled)
            {
                // This filter matches the cancellation from NeutralCommand or Dispose, so an
                // interrupted download ends as Neutral instead of as an error.
                Logger.Info("ProgressBarDialog canceled ");
                Close(DialogRet.Neutral);
            }
            catch (Exception ex)
            {
                // Other failures keep the dialog open and show the error; the cancel button is
                // removed and 閉じる, bound to NegativeCommand, closes with Negative.
                Logger.Error(ex.StackTrace + ":" + ex.Message);
                // 失敗を表示し、閉じるボタンで戻る
                IsProgressVisible = false;
                NeutralButtonText = null;
                Message = "ダウンロードできませんでした。" + Environment.NewLine + ex.Message;
                NegativeButtonText = "閉じる";
            }
            finally
            {
                // Clearing the client in finally makes a later NeutralCommand close the dialog
                // instead of calling CancelAsync on a finished client.
                _webClient = null;
            }
        }

        /// <summary>
        /// WebAPIサーバーから1ファイルをダウンロードする（進捗を表示）
        /// </summary>
        /// <param name="url">ダウンロード元</param>
        /// <param name="fileName">保存先</param>
        private async Task DownloadFileAsync(string url, string fileName)
        {
            // The client is stored in the field so NeutralCommand and Dispose can cancel it, and
            // the using block disposes it when the download ends.
            using (_webClient = new WebClient())
            {
                _webClient.DownloadProgressChanged += (s, e) =>
                {
                    // When the server gives no size, TotalBytesToReceive is not positive and the
                    // bar stays indeterminate; 512 of 2048 bytes shows 25.
                    IsIndeterminate = e.TotalBytesToReceive <= 0;
                    ProgressValue = e.ProgressPercentage;
                };
                await _webClient.DownloadFileTaskAsync(new Uri(url), fileName);
            }
            // This is skipped if the download throws, but RunAsync's finally clears the field in
            // that case.
            _webClient = null;
        }

        /// <summary>
        /// 更新プログラムをダウンロードして置き換える。
        /// ログイン画面のexeは起動中のため展開先に残し、メインプログラムの起動時に置き換えさせる（zip_path、backup_path）。
        /// </summary>
        private async Task DownloadVersionAsync()
        {
            // Folders are named from version_name; a version_name of 1.2 gives version1.2 for the
            // archive and staging1.2 for extraction.
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // Leading slashes are trimmed so the URL gets a single "/" after the base address; a
            // null path becomes empty.
            string appPath = (_versionInfo.application_path ?? string.Empty).TrimStart('/');
            string versionDir = Path.Combine(baseDir, "version" + _versionInfo.version_name);
            string stagingDir = Path.Combine(baseDir, "staging" + _versionInfo.version_name);
            string backupDir = Path.Combine(baseDir, "BackUp");

            // ダウンロード
            Directory.CreateDirectory(versionDir);
            // The archive keeps the last segment of application_path, so app/pkg.zip is saved as
            // pkg.zip inside versionDir.
            string zipFile = Path.Combine(versionDir, Path.GetFileName(appPath));
            await DownloadFileAsync(ApiSetting.BaseAddress + "/" + appPath, zipFile);

            // 展開
            if (Directory.Exists(stagingDir))
            {
                // An earlier staging folder for this version is deleted because ExtractToDirectory
                // fails when a target file already exists.
                Directory.Delete(stagingDir, true);
            }
            ZipFile.ExtractToDirectory(zipFile, stagingDir);

            // 使用中のファイルをバックアップし、新しいファイルに置き換える
            // 起動中のログイン画面のexe（このプログラム自身）は展開先に残す
            string loginExe = Path.GetFileName(System.Reflection.Assembly.GetEntryAssembly().Location);
            // Records whether the running executable came in the package; it is left in staging
            // instead of being moved.
            bool hasLoginExe = false;
            foreach (string newFile in Directory.GetFiles(stagingDir, "*", SearchOption.AllDirectories))
            {
                // The staging prefix is cut off, so staging1.2\lib\a.dll becomes lib\a.dll and
                // maps to the same place under baseDir.
                string relative = newFile.Substring(stagingDir.Length).TrimStart(Path.DirectorySeparatorChar);
                // Only a file at the top of the package with exactly the executable's name,
                // ignoring case, matches.
                if (string.Equals(relative, loginExe, StringComparison.OrdinalIgnoreCase))
                {
                    hasLoginExe = true;
                    continue;
                }
                string target = Path.Combine(baseDir, relative);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                // The current file is moved to BackUp at the same relative path; an older backup
                // is deleted first because File.Move fails if the destination exists.
                if (File.Exists(target))
                {
                    string backup = Path.Combine(backupDir, relative);
                    Directory.CreateDirectory(Path.GetDirectoryName(backup));
                    if (File.Exists(backup))
                    {
                        File.Delete(backup);
                    }
                    File.Move(target, backup);
                }
                // Moving, not copying, empties staging, so after the loop only the executable, if
                // present, remains there.
                File.Move(newFile, target);
            }

            if (hasLoginExe)
            {
                // These settings are written only when the package contained the running
                // executable; otherwise they are left unchanged.
                SettingManager.Config.UserInfo.zip_path = stagingDir;
                SettingManager.Config.UserInfo.backup_path = backupDir;
            }
            // The version is recorded only after every file has been moved; a failure earlier
            // leaves m_versions null.
            DialogCondition.m_versions = _versionInfo;
        }

        /// <summary>
        /// メインプログラムが参照する帳票ライブラリのうち、無いものをWebAPIサーバーからダウンロードする
        /// </summary>
        private async Task DownloadReportLibraryAsync()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // Reads the assemblies referenced by ApiSetting's assembly, keeps names starting with
            // VBReport in any case, appends .dll, and lists those not yet in baseDir.
            var missing = typeof(ApiSetting).Assembly.GetReferencedAssemblies()
                .Select(x => x.Name + ".dll")
                .Where(x => x.StartsWith("VBReport", StringComparison.OrdinalIgnoreCase))
                .Where(x => !File.Exists(Path.Combine(baseDir, x)))
                .ToList();
            // Files are downloaded one at a time; an empty list finishes at once and RunAsync
            // closes with Positive.
            foreach (string fileName in missing)
            {
                Message = fileName + " をダウンロードしています。";
                // Each library is fetched from the base address plus its file name and saved under
                // the same name in baseDir.
                await DownloadFileAsync(ApiSetting.BaseAddress + "/" + fileName, Path.Combine(baseDir, fileName));
            }
        }

        #endregion

        #region 閉じる

        /// <summary>
        /// 結果を設定してダイアログを閉じる
        /// </summary>
        /// <param name="ret">戻り値</param>
        private void Close(DialogRet ret)
        {
            // The result is stored before the close message so the caller finds it set once the
            // window has closed.
            DialogCondition.dialogRet = ret;
            // The "WindowAction" key must match the messenger trigger in the dialog's view, or the
            // window will not close.
            Messenger.Raise(new WindowActionMessage(WindowAction.Close, "WindowAction"));
        }

        #endregion

        /// <summary>
        /// 破棄（ダウンロード中なら中断）
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing cancels a running download; the null check covers the case where none
                // is running.
                _webClient?.CancelAsync();
            }
            base.Dispose(disposing);
        }
    }
}
