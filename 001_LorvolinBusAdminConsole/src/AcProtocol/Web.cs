namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// 通信結果(WebResult.StatusCode)の定数
    /// </summary>
    public static class Web
    {
        /// <summary>
        /// 通信結果
        /// </summary>
        public enum HttpStatus
        {
            /// <summary>接続できない(WebExceptionStatus.ConnectFailure)</summary>
            UnknownServer = 2,
            /// <summary>時間切れ(WebExceptionStatus.Timeout)</summary>
            TimeOut = 14,
            /// <summary>アクセス禁止</summary>
            Forbidden = 403,
        }
    }

    /// <summary>
    /// 通信処理の結果コードの分類
    /// </summary>
    public enum WebStatus
    {
        /// <summary>成功</summary>
        Success = 5000,
    }
}
