/*
 * Collects the integer communication results shared by the protocol classes, where HTTP statuses
 * and WebExceptionStatus numbers share one int range. It also decodes the class half of a packed
 * result code.
 */
namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// 通信結果の共通定義
    /// </summary>
    public static class ProtocolCommon
    {
        /// <summary>
        /// 通信結果(HTTPステータス、または通信で起きた System.Net.WebExceptionStatus の値)
        /// </summary>
        public enum eCommStatus
        {
            /// <summary>接続できない(WebExceptionStatus.ConnectFailure)</summary>
            ConnectTimeOut = 2,
            /// <summary>応答待ちの時間切れ(WebExceptionStatus.Timeout)</summary>
            OtherTimeOut = 14,
            /// <summary>認証エラー</summary>
            HttpUnauthorized = 401,
            /// <summary>アクセス禁止</summary>
            HttpForbidden = 403,
        }

        /// <summary>
        /// 処理結果コードからエラー分類を取り出す(DeviceCtrl.GetDllErrClassと同じ)
        /// </summary>
        /// <param name="nRetCode">処理結果コード</param>
        /// <returns>エラー分類</returns>
        public static int GetDllErrClass(int nRetCode)
        {
            // Masking after the arithmetic shift removes sign extension. For example, 0x0BB80BCC
            // gives 0x0BB8 = 3000, and -1 gives 0xFFFF.
            return (nRetCode >> 16) & 0xFFFF;
        }
    }
}
