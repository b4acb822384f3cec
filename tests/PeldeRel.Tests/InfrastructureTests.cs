/*
 * Checks that SettingManager.Save writes Config to SettingConfig.json under the roaming
 * application data folder and that Load rebuilds Config from that file. Config is static, so the
 * test saves the real file first and puts it back afterwards.
 */
using System.IO;
using PeldeRel.Infrastructures;
using Xunit;

namespace PeldeRel.Tests
{
    /// <summary>
    /// アプリケーション設定の保存と読込（SettingManager）
    /// </summary>
    public class InfrastructureTests
    {
        [Fact]
        public void SavedSettings_AreReadBackByLoad_AndLoadStartsFromTheFileNotFromMemory()
        {
            var path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "PeldeRel", "SettingConfig.json");
            // Any existing file's text is kept so the user's real settings survive the test.
            var kept = File.Exists(path) ? File.ReadAllText(path) : null;
            try
            {
                SettingManager.Load();
                SettingManager.Config.UserInfo.login_id = "user-1";
                SettingManager.Config.UserInfo.login_flag = true;
                SettingManager.Save();

                // 保存後の変更は、保存しなければ読込で元に戻る
                SettingManager.Config.UserInfo.login_id = "changed";
                // Load rereads the file, so the unsaved "changed" is dropped and the saved id
                // comes back.
                SettingManager.Load();

                Assert.Equal("user-1", SettingManager.Config.UserInfo.login_id);
                Assert.True(SettingManager.Config.UserInfo.login_flag);
                // ファイルに無かった設定グループも初期値で使える
                Assert.NotNull(SettingManager.Config.Setting_L_2);
            }
            finally
            {
                // This restores the earlier file, or deletes the file if none existed before.
                if (kept == null) File.Delete(path); else File.WriteAllText(path, kept);
            }
        }
    }
}
