/*
 * Keeps the application settings in the static Config property, which is loaded from and saved to
 * a JSON file in the user's roaming application data folder. Until Load runs, Config holds default
 * values.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace PeldeRel.Infrastructures
{
    /// <summary>
    /// アプリケーション設定（SettingConfig）の読込・保存を行います。
    /// 設定はユーザーごとのアプリケーションデータフォルダにJSONで保存し、
    /// ランチャー（FendaFen）と本体とで共有します。
    /// </summary>
    public static class SettingManager
    {
        /// <summary>
        /// 設定ファイルのパス
        /// </summary>
        private static readonly string FilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PeldeRel", "SettingConfig.json");

        /// <summary>
        /// 現在の設定
        /// </summary>
        public static SettingConfig Config { get; private set; } = new SettingConfig();

        /// <summary>
        /// 設定ファイルを読み込みます。ファイルが無い場合は初期設定になります。
        /// ファイルに無い項目は初期値のままです。
        /// </summary>
        public static void Load()
        {
            var config = new SettingConfig();
            if (File.Exists(FilePath))
            {
                // A malformed file throws here and leaves Config unchanged, because Config is
                // replaced only on the next line.
                JsonConvert.PopulateObject(File.ReadAllText(FilePath), config);
            }
            // Swapping in a fresh object means readers never see a half-filled Config.
            Config = config;
        }

        /// <summary>
        /// 現在の設定を設定ファイルに保存します。
        /// </summary>
        public static void Save()
        {
            // Creates the PeldeRel folder on first save; CreateDirectory does nothing if the
            // folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            // Overwrites the whole file with indented JSON of every Config property.
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Config, Formatting.Indented));
        }
    }
}
