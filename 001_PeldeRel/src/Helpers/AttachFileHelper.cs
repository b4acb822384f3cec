/*
 * Builds folder paths for attachments under a fixed "Goolip" top segment and either opens them or
 * returns them as text. Each pattern (screen, project event, process event, normal event) has a
 * GetFoldersFor… method that produces an ordered segment list: "Goolip", a category folder name
 * from FolderEnum, then values that identify the item. The FileAttachFor… methods pass that list
 * to FileAttach, which gets a path from GoogleHelper.CreateLocalFolder and hands it to
 * Process.Start. The GetFolderPathFor… methods pass it to EditFolderPathName instead, which joins
 * the segments in list order under the logged-in user's root path and launches nothing.
 */
using PeldeRel.Enums;
using PeldeRel.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

namespace PeldeRel.Helpers
{
    class AttachFileHelper
    {
        /// <summary>
        /// 画面用パターン
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="windowName"></param>
        public void FileAttachForScreen(string folderName, string windowName)
        {
            List<string> driveFolders = GetFoldersForScreen(folderName, windowName);
            FileAttach(driveFolders);
        }

        /// <summary>
        /// 画面用パターン 取得
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="windowName"></param>
        /// <returns></returns>
        public List<string> GetFoldersForScreen(string folderName, string windowName)
        {
            // The window name is mapped through FolderEnum.GetAttachmentFolderName to pick the
            // category folder, and folderName becomes the innermost segment.
            return new List<string>() {
                "Goolip",
                FolderEnum.GetAttachmentFolderName(windowName),
                folderName,
            };
        }

        /// <summary>
        /// プロジェクト行事用パターン
        /// </summary>
        /// <param name="projectManageCode"></param>
        public void FileAttachForProjectEvent(string projectManageCode)
        {
            List<string> driveFolders = GetFoldersForProjectEvent(projectManageCode);
            FileAttach(driveFolders);
        }

        /// <summary>
        /// プロジェクト行事用パターン 取得
        /// </summary>
        /// <param name="projectManageCode"></param>
        public string GetFolderPathForProjectEvent(string projectManageCode)
        {
            List<string> driveFolders = GetFoldersForProjectEvent(projectManageCode);
            // Returns an empty string rather than throwing when the login info cannot be read; see
            // EditFolderPathName.
            return this.EditFolderPathName(driveFolders);
        }

        /// <summary>
        /// プロジェクト行事用パターン 取得
        /// </summary>
        /// <param name="projectManageCode"></param>
        /// <returns></returns>
        public List<string> GetFoldersForProjectEvent(string projectManageCode)
        {
            // Three segments: Goolip, the project-event category folder, and the project manage
            // code, so every file for one project code lands in the same folder.
            return new List<string>() {
                "Goolip",
                FolderEnum.GetEventFolderName(FolderEnum.EventFolder.project_event),
                projectManageCode,
            };
        }

        /// <summary>
        /// プロセス行事用パターン
        /// </summary>
        /// <param name="events"></param>
        public void FileAttachForProcessEvent(t_events events)
        {
            List<string> driveFolders = GetFoldersForProcessEvent(events);
            FileAttach(driveFolders);
        }

        /// <summary>
        /// プロセス行事用パターン 取得
        /// </summary>
        /// <param name="events"></param>
        public string GetFolderPathForProcessEvent(t_events events)
        {
            List<string> driveFolders = GetFoldersForProcessEvent(events);
            return this.EditFolderPathName(driveFolders);
        }

        /// <summary>
        /// プロセス行事用パターン 取得
        /// </summary>
        /// <param name="events"></param>
        /// <returns></returns>
        public List<string> GetFoldersForProcessEvent(t_events events)
        {
            // Events are grouped by the year and two-digit month of event_date_start, then by id.
            // For example, an April event with id 57 yields "Goolip", the category name, its
            // four-digit year, "04" and "57". "MM" zero-pads, so the month folders sort by name in
            // month order.
            return new List<string>() {
                "Goolip",
                FolderEnum.GetEventFolderName(FolderEnum.EventFolder.process_event),
                events.event_date_start.ToString("yyyy"),
                events.event_date_start.ToString("MM"),
                events.id.ToString(),
            };
        }

        /// <summary>
        /// 通常行事用パターン
        /// </summary>
        /// <param name="events"></param>
        public void FileAttachForNormalEvent(t_events events)
        {
            List<string> driveFolders = GetFoldersForNormalEvent(events);
            FileAttach(driveFolders);
        }

        /// <summary>
        /// 通常行事用パターン 取得
        /// </summary>
        /// <param name="events"></param>
        public string GetFolderPathForNormalEvent(t_events events)
        {
            List<string> driveFolders = GetFoldersForNormalEvent(events);
            return this.EditFolderPathName(driveFolders);
        }

        /// <summary>
        /// 通常行事用パターン 取得
        /// </summary>
        /// <param name="events"></param>
        public List<string> GetFoldersForNormalEvent(t_events events)
        {
            // Same layout as the process-event pattern; only the category folder value differs.
            return new List<string>() {
                "Goolip",
                FolderEnum.GetEventFolderName(FolderEnum.EventFolder.normal_event),
                events.event_date_start.ToString("yyyy"),
                events.event_date_start.ToString("MM"),
                events.id.ToString(),
            };
        }

        /// <summary>
        /// 共通
        /// </summary>
        /// <param name="driveFolders"></param>
        public void FileAttach(List<string> driveFolders)
        {
            // Any exception, whether from creating the folder or from starting the process, is
            // caught and reported as error E0106 in an OK-only error dialog. Nothing is rethrown,
            // so callers cannot tell whether the open succeeded.
            try
            {
                Process.Start(GoogleHelper.CreateLocalFolder(driveFolders));
            }
            catch (Exception)
            {
                ShowMessage.ShowMessages(new List<string>() { ShowMessage.GetErrorMessage(MessageError.E0106, null) }, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// フォルダ編集 取得
        /// </summary>
        /// <param name="driveFolders"></param>
        public string EditFolderPathName(List<string> driveFolders)
        {
            StringBuilder strBuilder = new StringBuilder();
            try
            {
                // Reads the login record stored under "LoginInfo" in
                // PeldeRelWindow.CurrentProperties. If that record or its system setting cannot be
                // used, the resulting exception is caught below and an empty string is returned.
                m_login_users currentLoginInfo = (m_login_users)PeldeRelWindow.CurrentProperties["LoginInfo"];
                strBuilder.Append(currentLoginInfo.m_system_setting.root_path);
                foreach (string driveFolder in driveFolders)
                {
                    // Each segment is prefixed with a backslash, so root_path R and segments
                    // Goolip, X, ABC give R\Goolip\X\ABC. Segments are not checked for separators
                    // or empty values.
                    strBuilder.Append("\\").Append(driveFolder);
                }
                return strBuilder.ToString();
            }
            catch (Exception)
            {
                // Callers receive an empty string on failure and must check for it before using
                // the path.
                return "";
            }
        }
    }
}
