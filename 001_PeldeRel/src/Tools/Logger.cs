/*
 * Sends error messages to NLog through one static logger shared by every caller.
 */
using NLog;

namespace PeldeRel.Tools
{
    /// <summary>
    /// ログ出力（NLog）
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// NLog names this logger after the declaring class.
        /// </summary>
        private static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// エラーログを出力します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        public static void Error(string message)
        {
            logger.Error(message);
        }
    }
}
