/*
 * Derives attachment folder names from enum display labels: event folders from EventFolder, and
 * screen folders from ScreenTypes parsed by member name. Both go through the GetName extension, so
 * changing a label changes the folder name.
 */
using System;
using System.ComponentModel;

namespace PeldeRel.Enums
{
    /// <summary>
    /// 添付ファイルのフォルダ名
    /// </summary>
    public static class FolderEnum
    {
        /// <summary>
        /// 行事（スケジュール）のフォルダ（ScheduleEnum.EventTypeと同じ値）
        /// </summary>
        [TypeConverter(typeof(EnumDisplayNameConverter))]
        public enum EventFolder
        {
            [EnumDisplayName("案件イベント")]
            project_event = 1,
            [EnumDisplayName("工程イベント")]
            process_event = 2,
            [EnumDisplayName("通常イベント")]
            normal_event = 3,
        }

        /// <summary>
        /// 行事のフォルダ名を返します。
        /// </summary>
        /// <param name="folder">行事の種類</param>
        /// <returns>フォルダ名</returns>
        public static string GetEventFolderName(EventFolder folder)
        {
            // Returns the label, not the member name, e.g. normal_event gives its third label.
            return folder.GetName();
        }

        /// <summary>
        /// 画面の添付ファイルのフォルダ名（画面名の表示名）を返します。
        /// </summary>
        /// <param name="windowName">画面名（ScreenTypesの名前）</param>
        /// <returns>フォルダ名</returns>
        public static string GetAttachmentFolderName(string windowName)
        {
            // Enum.Parse matches names case-sensitively, also accepts a numeric string, and throws
            // for null or for a name not in ScreenTypes.
            return ((ScreenTypes)Enum.Parse(typeof(ScreenTypes), windowName)).GetName();
        }
    }
}
