/*
 * Holds the outcome of one HTTP request as a plain data carrier: a status code, a response body
 * kept either as text or as bytes, and the response headers. DeviceCtrl reads StatusCode to decide
 * success and to build error details. When it saves a body, it uses the byte array if that is set
 * and otherwise the text. The nested constants name two timeout statuses that can be compared with
 * StatusCode.
 */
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

        /// <summary>HTTPステータス</summary>
        private int m_nStatusCode;
        /// <summary>応答本文(テキスト)</summary>
        private string m_strResponseString;
        /// <summary>応答本文(バイト列)</summary>
        private byte[] m_ResponseByteArray;
        /// <summary>応答ヘッダ</summary>
        private WebHeaderCollection m_Headers;

        /// <summary>
        /// HTTPステータス(応答が無いときは System.Net.WebExceptionStatus の値)
        /// </summary>
        public int StatusCode
        {
            // Codes of 100 and above are real HTTP statuses; DeviceCtrl.GetInfo treats anything
            // below 100 as no response and reports 2018 instead.
            get { return m_nStatusCode; }
            set { m_nStatusCode = value; }
        }

        /// <summary>
        /// 応答本文(テキストで受けたとき)
        /// </summary>
        public string ResponseString
        {
            get { return m_strResponseString; }
            set { m_strResponseString = value; }
        }

        /// <summary>
        /// 応答本文(バイト列で受けたとき)
        /// </summary>
        public byte[] ResponseByteArray
        {
            get { return m_ResponseByteArray; }
            set { m_ResponseByteArray = value; }
        }

        /// <summary>
        /// 応答ヘッダ
        /// </summary>
        public WebHeaderCollection Headers
        {
            get { return m_Headers; }
            set { m_Headers = value; }
        }
    }
}
