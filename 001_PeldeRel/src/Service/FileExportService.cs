/*
 * Shows a save dialog for CSV or Excel export. It starts in the last folder used, or in Documents
 * under the user profile when none is stored, and remembers a newly chosen folder in the
 * application settings.
 */
using System;
using System.Windows.Forms;
using System.IO;
using PeldeRel.Enums;

namespace PeldeRel.Service
{
    /// <summary>
    /// ファイル出力サービスクラスです。
    /// </summary>
    public class FileExportService
    {               
        /// <summary>
        /// ファイル出力ダイアログの生成
        /// </summary>
        /// <param name="mode">出力形式</param>
        /// <param name="saveFileName">出力ファイル名</param>
        /// <returns>出力ダイアログ</returns>
        public static SaveFileDialog GetSaveFileDialog(SystemSettingEnum.ExportTypes mode, string saveFileName)
        {
            string DefaultPath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents");
            // An empty stored path means no folder has been saved yet.
            string StartPath = Properties.Settings.Default.FileExportPath == string.Empty ? DefaultPath : Properties.Settings.Default.FileExportPath;

            // ファイル保存ダイアログの生成
            var sfd = new SaveFileDialog();
            sfd.FileName = saveFileName;            
            // Any other mode leaves Filter empty.
            if(mode == SystemSettingEnum.ExportTypes.CSV){
                sfd.Filter = "CSVファイル(*.csv)|*.csv";
            } else if(mode == SystemSettingEnum.ExportTypes.Excel){
                sfd.Filter = "Excelファイル(*.xlsx)|*.xlsx";
            }
            sfd.FilterIndex = 0;
            sfd.InitialDirectory = StartPath;

            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // 出力先フォルダが変わった場合は保存
                string FilePath = Path.GetDirectoryName(sfd.FileName);
                // Settings are written only when the folder differs, and the next call starts from
                // this folder.
                if (StartPath != FilePath)
                {
                    Properties.Settings.Default.FileExportPath = FilePath;
                    Properties.Settings.Default.Save();
                }
                return sfd;
            }
            // Cancel returns null, which callers must check.
            return null;
        }         
    }
}
