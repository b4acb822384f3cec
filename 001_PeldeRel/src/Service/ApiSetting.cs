using System;

namespace PeldeRel.Service
{
    /// <summary>
    /// WebAPIの接続先設定です
    /// </summary>
    public static class ApiSetting
    {
        /// <summary>
        /// WebAPIのベースアドレス（末尾は /api、各サービスはこの後ろに "/api/v1/…" を付けます）。
        /// 環境変数 PELDEREL_API_BASE があればその値、なければ既定の接続先です。
        /// </summary>
        public static string BaseAddress { get; set; } = Environment.GetEnvironmentVariable("PELDEREL_API_BASE") ?? "https://manage.example/api";
    }

    /// <summary>
    /// WebAPIのURI
    /// </summary>
    public static class ApiUri
    {
        /// <summary>
        /// WebAPIのベースURI（末尾は /api/v1/）
        /// </summary>
        public static string BaseUri => ApiSetting.BaseAddress + "/api/v1/";
    }

    /// <summary>
    /// WebAPIの接続先ホスト
    /// </summary>
    public static class MHttpClient
    {
        /// <summary>
        /// WebAPIのホスト（末尾は /api）
        /// </summary>
        public static string _apiHost => ApiSetting.BaseAddress;
    }
}
