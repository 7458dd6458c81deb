namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// 処理結果コードのエラー分類
    /// </summary>
    public static class RetValErr
    {
        /// <summary>
        /// エラー分類(処理結果コードの上位に入る)
        /// </summary>
        public enum eErrClasses
        {
            /// <summary>HTTP/XML通信</summary>
            ERR_HTTPXML = 5016,
            /// <summary>システムログ取得</summary>
            SystemLog = 5018,
            /// <summary>ネットワークログ取得</summary>
            NetworkLog = 5019,
            /// <summary>ログファイル取得</summary>
            GetLogFile = 5020,
        }
    }
}
