using System.Net;

namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// HTTP要求の結果
    /// </summary>
    public class WebResult
    {
        /// <summary>
        /// HTTPステータスの定数
        /// </summary>
        public static class HttpStatus
        {
            /// <summary>Request Timeout</summary>
            public const int RequestTimeout = 408;
            /// <summary>Gateway Timeout</summary>
            public const int GatewayTimeout = 504;
        }

        /// <summary>
        /// HTTPステータス(応答が無いときは System.Net.WebExceptionStatus の値)
        /// </summary>
        public int StatusCode { get; set; }

        /// <summary>
        /// 応答本文(テキストで受けたとき)
        /// </summary>
        public string ResponseString { get; set; }

        /// <summary>
        /// 応答本文(バイト列で受けたとき)
        /// </summary>
        public byte[] ResponseByteArray { get; set; }

        /// <summary>
        /// 応答ヘッダ
        /// </summary>
        public WebHeaderCollection Headers { get; set; }
    }
}
