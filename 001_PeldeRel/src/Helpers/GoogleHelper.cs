/*
 * Uses PeldeRelWindow.CurrentProperties as a shared store: SetCredential puts an OAuth client
 * JSON, wrapped in a MemoryStream, under the "credential" key, and CreateLocalFolder builds a
 * nested local folder path under the user's root_path. Both read "LoginInfo" as an m_login_users.
 */
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms;

namespace PeldeRel.Helpers
{
    /// <summary>
    /// Google Drive helpers that use the logged-in user's system settings from
    /// PeldeRelWindow.CurrentProperties.
    /// </summary>
    public class GoogleHelper: Livet.NotificationObject
    {

        /// <summary>ログ</summary>
        protected static Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 認証Json作成
        /// </summary>
        public static void SetCredential()
        {
            try
            {
                // A value that is not an m_login_users makes this cast throw, which ends in the
                // catch below and its error dialog.
                var loginedSevicer = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]);

                // The credential is created only once; later calls keep the first stream.
                if (PeldeRelWindow.CurrentProperties["credential"] == null)
                {
                    InstalledSecrets credentialData = new InstalledSecrets
                    {
                        installed = new GOAuthModel
                        {
                            client_id = "YOUR_GOOGLE_CLIENT_ID",
                            client_secret = "YOUR_GOOGLE_CLIENT_SECRET"
                        }
                    };

                    var jsonStr = JsonConvert.SerializeObject(credentialData);
                    // The stream holds JSON shaped
                    // {"installed":{"client_id":...,"client_secret":...}} and is stored at
                    // position 0, not disposed, for whatever reads the "credential" entry later.
                    MemoryStream credential = new MemoryStream(Encoding.UTF8.GetBytes(jsonStr));
                    PeldeRelWindow.CurrentProperties["credential"] = credential;
                }
            }
            catch (Exception ex)
            {

                // Errors are not rethrown: they are logged and shown as a message box, and the
                // caller carries on with no credential stored.
                _logger.Error(ex.StackTrace);

                List<string> messageList = new List<string>();
                messageList.Add(ShowMessage.GetErrorMessage(MessageError.E9999, "接続先が完了していません。Googleドライブを使用する場合はシステム管理/Googleアカウント認証へ"));
                ShowMessage.ShowMessages(messageList,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
            }
        }
        /// <summary>
        /// フォルダ作成
        /// </summary>
        /// <param name="driveFolders"></param>
        public static string CreateLocalFolder(List<string> driveFolders)
        {


            string localFolderPath = "";
            try
            {

                var loginedSevicer = ((m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"]);
                if (!System.IO.Directory.Exists(loginedSevicer.m_system_setting.root_path))
                {
                    System.IO.Directory.CreateDirectory(loginedSevicer.m_system_setting.root_path);
                }

                localFolderPath = loginedSevicer.m_system_setting.root_path;
                // Each name is one more level below the last and is created if missing; with
                // root_path "D:\Root" and ["A","B"] it creates D:\Root\A and D:\Root\A\B and
                // returns the latter. An empty list returns root_path itself, and any failure is
                // logged and rethrown.
                foreach (string item in driveFolders)
                {
                    localFolderPath = localFolderPath + "\\" + item;
                    if (!System.IO.Directory.Exists(localFolderPath))
                    {
                        System.IO.Directory.CreateDirectory(localFolderPath);
                    }
                }
            }

            catch (Exception ex)
            {
                _logger.Error(ex.StackTrace);

                throw;
            }

            return localFolderPath;

        }

    }
}
