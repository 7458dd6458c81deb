/*
 * Sends GET and POST requests to a device through HttpWebRequest and returns a WebResult. Its
 * StatusCode holds the HTTP status, or a WebExceptionStatus number (all below 100) when no
 * response arrived. Every request overload funnels into Send, which repeats SendOnce until a real
 * HTTP status comes back; SendOnce builds the URL, picks the scheme, sets timeouts, credentials
 * and body, and ReadResponse turns the reply into bytes or decoded text. Multipart overloads first
 * assemble the body in CreateMultipartBody. Each attempt overwrites UriText, EncryptState and
 * CertValidData, so they describe the latest request only, and concurrent calls on one instance
 * overwrite each other.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// 機器とのHTTP(HTTPS)通信
    /// </summary>
    /// <remarks>
    /// 要求は "http://アドレス:ポート" + パスに送る。ユーザー名があれば Basic/Digest 認証に応じる。
    /// 戻り値の int は HTTP ステータス、応答が無いときは System.Net.WebExceptionStatus の値。
    /// </remarks>
    public class ProtocolHttp : StdProtocolCommon
    {
        #region 定義

        /// <summary>
        /// multipart項目の種類
        /// </summary>
        public enum ContentType
        {
            /// <summary>テキスト項目</summary>
            Text = 0,
            /// <summary>ファイル項目(値はファイル名、内容は送信ファイル)</summary>
            File,
        }

        /// <summary>
        /// multipart項目の暗号化の種類
        /// </summary>
        public enum EncryptType
        {
            /// <summary>暗号化しない</summary>
            NONE = 0,
        }

        /// <summary>
        /// 認証方式
        /// </summary>
        private enum AuthSchemes
        {
            /// <summary>機器の求める方式(Basic/Digest)</summary>
            Any,
            /// <summary>Digestのみ</summary>
            Digest,
            /// <summary>Basicのみ</summary>
            Basic,
            /// <summary>認証情報を送らない</summary>
            None,
        }

        /// <summary>
        /// 定数
        /// </summary>
        public static class Const
        {
            /// <summary>アクセス禁止</summary>
            public const int HTTP_FORBIDDEN_ERROR = 403;
        }

        /// <summary>
        /// 機器の証明書の情報
        /// </summary>
        public class CertificateData
        {
            /// <summary>証明書の有効期限</summary>
            private DateTime m_dtServerExpirationDate;

            /// <summary>証明書の有効期限</summary>
            public DateTime ServerExpirationDate
            {
                get { return m_dtServerExpirationDate; }
                set { m_dtServerExpirationDate = value; }
            }
        }

        #endregion

        #region フィールド

        /// <summary>接続先アドレス</summary>
        private string m_strHostAddress;
        /// <summary>HTTPSの接続先アドレス(設定するとHTTPSで通信する)</summary>
        private string m_strHostAddressHttps;
        /// <summary>ポート番号</summary>
        private int m_nPortNo;
        /// <summary>ユーザー名</summary>
        private string m_strUserName;
        /// <summary>パスワード</summary>
        private string m_strPassword;
        /// <summary>送信タイムアウト(ms)</summary>
        private int m_nTimeoutSend;
        /// <summary>受信タイムアウト(ms)</summary>
        private int m_nTimeoutRecv;
        /// <summary>リトライ回数</summary>
        private int m_nRetryCnt;
        /// <summary>リトライ間隔(ms)</summary>
        private int m_nRetryInterval;
        /// <summary>最後に送ったURI</summary>
        private string m_strUriText;
        /// <summary>最後の通信エラーの内容</summary>
        private string m_strLastOsError;
        /// <summary>最後の通信の暗号化状態</summary>
        private int m_nEncryptState;
        /// <summary>最後にHTTPSで受けた証明書の情報</summary>
        private CertificateData m_certValidData;

        #endregion

        #region プロパティ

        /// <summary>接続先アドレス</summary>
        public string HostAddress
        {
            get { return m_strHostAddress; }
            set { m_strHostAddress = value; }
        }

        /// <summary>HTTPSの接続先アドレス(設定するとHTTPSで通信する)</summary>
        public string HostAddressHttps
        {
            get { return m_strHostAddressHttps; }
            // Any non-empty value makes every request use HTTPS with this host, even calls that
            // pass bHttps false.
            set { m_strHostAddressHttps = value; }
        }

        /// <summary>送信タイムアウト(ms、0以下は既定値)</summary>
        public int TimeoutSend
        {
            get { return m_nTimeoutSend; }
            set { m_nTimeoutSend = value; }
        }

        /// <summary>受信タイムアウト(ms、0以下は既定値)</summary>
        public int TimeoutRecv
        {
            get { return m_nTimeoutRecv; }
            set { m_nTimeoutRecv = value; }
        }

        /// <summary>応答が無いときのリトライ回数</summary>
        public int RetryCnt
        {
            get { return m_nRetryCnt; }
            // A value of zero or less still sends once; a value of n gives up to n+1 attempts.
            set { m_nRetryCnt = value; }
        }

        /// <summary>リトライ間隔(ms)</summary>
        public int RetryInterval
        {
            get { return m_nRetryInterval; }
            set { m_nRetryInterval = value; }
        }

        /// <summary>最後に送ったURI</summary>
        public string UriText
        {
            // SendOnce assigns this before each attempt and keeps it when the request fails, so it
            // shows the URL of the last attempt.
            get { return m_strUriText; }
        }

        /// <summary>最後の通信エラーの内容</summary>
        public string LastOsError
        {
            // Written only when an exception is caught and never cleared, so after a success it
            // may still hold an earlier error.
            get { return m_strLastOsError; }
        }

        /// <summary>最後の通信の暗号化状態(1: HTTPS、0: HTTP)</summary>
        public int EncryptState
        {
            get { return m_nEncryptState; }
        }

        /// <summary>最後にHTTPSで受けた証明書の情報(HTTPではnull)</summary>
        public CertificateData CertValidData
        {
            // SendOnce resets this to null on every attempt, and the certificate callback fills it
            // during the TLS handshake.
            get { return m_certValidData; }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ(認証なし)
        /// </summary>
        public ProtocolHttp(IPAddress ipAddr, int nPortNo)
            : this(ipAddr, nPortNo, null, null)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ipAddr">機器のIPアドレス</param>
        /// <param name="nPortNo">ポート番号</param>
        /// <param name="strUserName">ユーザー名</param>
        /// <param name="strPassword">パスワード</param>
        public ProtocolHttp(IPAddress ipAddr, int nPortNo, string strUserName, string strPassword)
        {
            // A null address leaves HostAddress null until the property is set.
            m_strHostAddress = (null == ipAddr) ? null : ConvertIp.ToString(ipAddr.GetAddressBytes());
            m_nPortNo = nPortNo;
            m_strUserName = strUserName;
            m_strPassword = strPassword;
        }

        /// <summary>
        /// コンストラクタ(送受信タイムアウトを指定)
        /// </summary>
        public ProtocolHttp(IPAddress ipAddr, int nPortNo, string strUserName, string strPassword, int nTimeout)
            : this(ipAddr, nPortNo, strUserName, strPassword)
        {
            // One value serves both timeouts; SendOnce treats zero or less as keeping the
            // framework defaults.
            m_nTimeoutSend = nTimeout;
            m_nTimeoutRecv = nTimeout;
        }

        /// <summary>
        /// コンストラクタ(int型のIPv4アドレス)
        /// </summary>
        public ProtocolHttp(int nIPv4Addr, int nPortNo, string strUserName, string strPassword)
            : this(new IPAddress(Network.IntIPv4AddrToByteArry(nIPv4Addr)), nPortNo, strUserName, strPassword)
        {
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// HTTPステータスが成功(2xx)か
        /// </summary>
        public bool IsSuccess(int nStatus)
        {
            // WebExceptionStatus numbers are all below 100, so a transport failure never counts as
            // success.
            return 200 <= nStatus && nStatus < 300;
        }

        /// <summary>
        /// GET要求
        /// </summary>
        public WebResult HttpGet(string strUri, ResponseTypes responseType)
        {
            // Uses HTTPS only when HostAddressHttps is set.
            return HttpGet(strUri, responseType, false);
        }

        /// <summary>
        /// GET要求
        /// </summary>
        /// <param name="strUri">パス(先頭の"/"は省略可)</param>
        /// <param name="responseType">応答の受け取り方</param>
        /// <param name="bHttps">HTTPSで送るとき真</param>
        public WebResult HttpGet(string strUri, ResponseTypes responseType, bool bHttps)
        {
            return Send("GET", strUri, null, null, responseType, bHttps, AuthSchemes.Any);
        }

        /// <summary>
        /// GET要求(テキスト応答)
        /// </summary>
        /// <returns>HTTPステータス、または通信エラーの値</returns>
        public int HttpGet(string strUri, ref int nHttpState, ref string strResult)
        {
            return HttpGet(strUri, ref nHttpState, ref strResult, false);
        }

        /// <summary>
        /// GET要求(テキスト応答)
        /// </summary>
        /// <returns>HTTPステータス、または通信エラーの値</returns>
        public int HttpGet(string strUri, ref int nHttpState, ref string strResult, bool bHttps)
        {
            // The text is decoded by the response charset and normalized to FormC before it
            // reaches strResult.
            return ToState(HttpGet(strUri, ResponseTypes.HtmlToUtf8Normalized, bHttps), ref nHttpState, ref strResult);
        }

        /// <summary>
        /// Digest認証でGET要求
        /// </summary>
        public WebResult HttpGetDigest(string strUri, ResponseTypes responseType)
        {
            // The Digest and Basic variants use plain HTTP unless HostAddressHttps is set, and
            // they answer only challenges of their own scheme.
            return Send("GET", strUri, null, null, responseType, false, AuthSchemes.Digest);
        }

        /// <summary>
        /// Basic認証でGET要求
        /// </summary>
        public WebResult HttpGetBasic(string strUri, ResponseTypes responseType)
        {
            return Send("GET", strUri, null, null, responseType, false, AuthSchemes.Basic);
        }

        /// <summary>
        /// GET要求(画像応答)
        /// </summary>
        /// <param name="image">受けた画像(画像にできなければnull)</param>
        /// <returns>HTTPステータス、または通信エラーの値</returns>
        public int HttpGet(string strUri, ref int nHttpState, ref System.Drawing.Image image, bool bHttps)
        {
            // Raw bytes are requested so the body can be handed to GDI+ as an image.
            WebResult webRes = HttpGet(strUri, ResponseTypes.Byte, bHttps);
            nHttpState = webRes.StatusCode;
            // image stays null on a non-2xx status, an empty body or data that cannot be decoded.
            image = null;
            if (IsSuccess(webRes.StatusCode) && null != webRes.ResponseByteArray)
            {
                try
                {
                    // Image.FromStream needs its stream open for the image's lifetime, so the
                    // MemoryStream stays with the image instead of being disposed.
                    image = System.Drawing.Image.FromStream(new MemoryStream(webRes.ResponseByteArray));
                }
                catch (ArgumentException)
                {
                    // Bytes that are not an image replace the HTTP status. For example, a 200
                    // carrying an HTML page returns ServerProtocolViolation (11).
                    nHttpState = (int)WebExceptionStatus.ServerProtocolViolation;
                }
            }
            return nHttpState;
        }

        /// <summary>
        /// POST要求(本文をそのまま送る)
        /// </summary>
        /// <param name="strContentType">Content-Type(空なら付けない)</param>
        /// <returns>HTTPステータス、または通信エラーの値</returns>
        public int HttpPost(string strUri, string strContentType, string strBody, ref int nHttpState, ref string strResult, bool bHttps)
        {
            // A null body still sends a POST with Content-Length 0, because an empty array is not
            // null.
            byte[] body = Encoding.UTF8.GetBytes((null != strBody) ? strBody : string.Empty);
            return ToState(Send("POST", strUri, strContentType, body, ResponseTypes.HtmlToUtf8Normalized, bHttps, AuthSchemes.Any), ref nHttpState, ref strResult);
        }

        /// <summary>
        /// POST要求(本文をそのまま送る、Content-Typeなし)
        /// </summary>
        public int HttpPost(string strUri, string strBody, ref int nHttpState, ref string strResult, bool bHttps)
        {
            return HttpPost(strUri, null, strBody, ref nHttpState, ref strResult, bHttps);
        }

        /// <summary>
        /// ファームウェアファイルをmultipart/form-dataで送る
        /// </summary>
        /// <param name="bAuth">認証情報を送るとき真</param>
        public int HttpPostFirmUp(string strUri, ReadOnlyCollection<HttpContent> contents, string strFilePath, ref int nHttpState, ref string strResult, bool bAuth)
        {
            // Takes the same path as HttpPostUploadS2. With bAuth false, no credentials are sent
            // even when a user name is set.
            return PostMultipart(strUri, contents, strFilePath, ref nHttpState, ref strResult, bAuth);
        }

        /// <summary>
        /// 設定ファイルをmultipart/form-dataで送る
        /// </summary>
        /// <param name="bAuth">認証情報を送るとき真</param>
        public int HttpPostUploadS2(string strUri, ReadOnlyCollection<HttpContent> contents, string strFilePath, ref int nHttpState, ref string strResult, bool bAuth)
        {
            return PostMultipart(strUri, contents, strFilePath, ref nHttpState, ref strResult, bAuth);
        }

        /// <summary>
        /// multipart/form-dataのPOST要求(テキスト応答)
        /// </summary>
        /// <param name="strUri">パス</param>
        /// <param name="contents">送信項目</param>
        /// <param name="strFilePath">ファイル項目の内容にするファイル</param>
        /// <returns>HTTPステータス、または通信エラーの値</returns>
        public int HttpPost(string strUri, ReadOnlyCollection<HttpContent> contents, string strFilePath, ref int nHttpState, ref string strResult)
        {
            // Credentials go out whenever a user name is set.
            return ToState(HttpPost(strUri, contents, strFilePath, ResponseTypes.HtmlToUtf8Normalized), ref nHttpState, ref strResult);
        }

        /// <summary>
        /// multipart/form-dataのPOST要求
        /// </summary>
        public WebResult HttpPost(string strUri, ReadOnlyCollection<HttpContent> contents, string strFilePath, ResponseTypes responseType)
        {
            return SendMultipart(strUri, contents, strFilePath, responseType, AuthSchemes.Any);
        }

        #endregion

        #region 内部処理

        /// <summary>
        /// multipart/form-dataのPOST要求(認証情報を送るか選ぶ)
        /// </summary>
        private int PostMultipart(string strUri, ReadOnlyCollection<HttpContent> contents, string strFilePath, ref int nHttpState, ref string strResult, bool bAuth)
        {
            // AuthSchemes.None makes SendOnce skip credentials, so a device that requires
            // authentication answers with its 401 status.
            return ToState(SendMultipart(strUri, contents, strFilePath, ResponseTypes.HtmlToUtf8Normalized, bAuth ? AuthSchemes.Any : AuthSchemes.None), ref nHttpState, ref strResult);
        }

        /// <summary>
        /// multipart/form-dataのPOST要求
        /// </summary>
        private WebResult SendMultipart(string strUri, ReadOnlyCollection<HttpContent> contents, string strFilePath, ResponseTypes responseType, AuthSchemes authScheme)
        {
            // The hex tick count gives a boundary of ten dashes followed by hex digits. The same
            // string must appear in the header and in the body, so it is built once here.
            string strBoundary = "----------" + DateTime.Now.Ticks.ToString("x");
            byte[] body = CreateMultipartBody(contents, strFilePath, strBoundary);
            // bHttps is false here, but a set HostAddressHttps still switches the upload to HTTPS.
            return Send("POST", strUri, "multipart/form-data; boundary=" + strBoundary, body, responseType, false, authScheme);
        }

        /// <summary>
        /// 結果をステータスと本文に分ける
        /// </summary>
        private int ToState(WebResult webRes, ref int nHttpState, ref string strResult)
        {
            nHttpState = webRes.StatusCode;
            // When no response arrived, SendOnce never assigns ResponseString, so strResult gets
            // WebResult's initial value.
            strResult = webRes.ResponseString;
            return webRes.StatusCode;
        }

        /// <summary>
        /// multipart/form-dataの本文を作る
        /// </summary>
        private byte[] CreateMultipartBody(ReadOnlyCollection<HttpContent> contents, string strFilePath, string strBoundary)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // A null contents throws here; an empty list yields a body holding only the
                // closing boundary.
                foreach (HttpContent content in contents)
                {
                    StringBuilder header = new StringBuilder();
                    // With boundary B, a text item "mode" = "1" becomes --B, CRLF,
                    // Content-Disposition: form-data; name="mode", a blank line, then 1 and CRLF.
                    header.AppendFormat("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"", strBoundary, content.Name);
                    if (ContentType.File == content.Type)
                    {
                        header.AppendFormat("; filename=\"{0}\"\r\nContent-Type: application/octet-stream\r\n\r\n", content.Value);
                        WriteBytes(ms, Encoding.UTF8.GetBytes(header.ToString()));
                        // Every File item gets the whole content of strFilePath. A missing file
                        // throws from here, before Send is called and outside its catch.
                        WriteBytes(ms, File.ReadAllBytes(strFilePath));
                    }
                    else
                    {
                        header.Append("\r\n\r\n").Append(content.Value);
                        WriteBytes(ms, Encoding.UTF8.GetBytes(header.ToString()));
                    }
                    // This CRLF ends the part, so the next boundary starts on its own line.
                    WriteBytes(ms, Encoding.ASCII.GetBytes("\r\n"));
                }
                // The trailing "--" marks the last part.
                WriteBytes(ms, Encoding.ASCII.GetBytes("--" + strBoundary + "--\r\n"));
                return ms.ToArray();
            }
        }

        /// <summary>
        /// バイト列を書き込む
        /// </summary>
        private static void WriteBytes(Stream stream, byte[] data)
        {
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// 要求を送り、応答が無ければリトライ回数まで送り直す
        /// </summary>
        private WebResult Send(string strMethod, string strUri, string strContentType, byte[] body, ResponseTypes responseType, bool bHttps, AuthSchemes authScheme)
        {
            WebResult webRes = null;
            // nTry runs from 0 to RetryCnt, so RetryCnt 2 gives up to three attempts. A negative
            // count still gives one attempt, so webRes is never null after the loop.
            for (int nTry = 0; nTry <= Math.Max(0, m_nRetryCnt); nTry++)
            {
                // The pause falls only between attempts, never before the first.
                if (0 < nTry && 0 < m_nRetryInterval)
                {
                    Thread.Sleep(m_nRetryInterval);
                }
                webRes = SendOnce(strMethod, strUri, strContentType, body, responseType, bHttps, authScheme);
                // Any HTTP status, even 401 or 500, ends the loop. Only transport failures, whose
                // WebExceptionStatus numbers are below 100, are retried.
                if (100 <= webRes.StatusCode)
                {
                    break;
                }
            }
            return webRes;
        }

        /// <summary>
        /// 要求を1回送る
        /// </summary>
        private WebResult SendOnce(string strMethod, string strUri, string strContentType, byte[] body, ResponseTypes responseType, bool bHttps, AuthSchemes authScheme)
        {
            // A fresh result per attempt keeps a failed attempt's values from leaking into the
            // next.
            WebResult webRes = new WebResult();
            bool bUseHttps = bHttps || false == string.IsNullOrEmpty(m_strHostAddressHttps);
            string strHost = (bUseHttps && false == string.IsNullOrEmpty(m_strHostAddressHttps)) ? m_strHostAddressHttps : m_strHostAddress;
            // A missing leading slash is added, so "cgi/a" and "/cgi/a" build the same URL. A null
            // strUri throws here, before the try.
            m_strUriText = string.Format("{0}://{1}:{2:d}{3}{4}", bUseHttps ? "https" : "http", strHost, m_nPortNo,
                                         strUri.StartsWith("/") ? string.Empty : "/", strUri);
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(m_strUriText);
                request.Method = strMethod;
                // KeepAlive false opens a new connection for each request. Expect100Continue false
                // sends the body at once instead of waiting for 100 Continue; because ServicePoint
                // is shared per host, the setting also holds for other requests to that host.
                request.KeepAlive = false;
                request.ServicePoint.Expect100Continue = false;
                // Timeout bounds GetRequestStream and GetResponse, and ReadWriteTimeout bounds
                // stream reads and writes. Values of zero or less keep the framework defaults of
                // 100 s and 300 s.
                if (0 < m_nTimeoutSend)
                {
                    request.Timeout = m_nTimeoutSend;
                }
                if (0 < m_nTimeoutRecv)
                {
                    request.ReadWriteTimeout = m_nTimeoutRecv;
                }
                // Resetting these before sending means a plain HTTP request leaves CertValidData
                // null.
                m_nEncryptState = bUseHttps ? 1 : 0;
                m_certValidData = null;
                if (bUseHttps)
                {
                    request.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateServerCertificate);
                }
                // Credentials are added only when a user name exists and the scheme is not None; a
                // null password becomes empty.
                if (null != m_strUserName && AuthSchemes.None != authScheme)
                {
                    NetworkCredential credential = new NetworkCredential(m_strUserName, (null != m_strPassword) ? m_strPassword : string.Empty);
                    if (AuthSchemes.Any == authScheme)
                    {
                        // A bare NetworkCredential answers whichever scheme the device's 401
                        // challenge names.
                        request.Credentials = credential;
                    }
                    else
                    {
                        CredentialCache cache = new CredentialCache();
                        // The cache key is the full URL plus the enum name, "Digest" or "Basic",
                        // so the credential answers only that scheme.
                        cache.Add(new Uri(m_strUriText), authScheme.ToString(), credential);
                        request.Credentials = cache;
                    }
                }
                if (null != body)
                {
                    if (false == string.IsNullOrEmpty(strContentType))
                    {
                        request.ContentType = strContentType;
                    }
                    // Content-Length must be set before GetRequestStream. The stream is closed
                    // before GetResponse, so the body is complete when the reply is awaited.
                    request.ContentLength = body.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    ReadResponse(response, responseType, webRes);
                }
            }
            catch (WebException ex)
            {
                // GetResponse also throws for 4xx and 5xx statuses, but the attached response is
                // still read. For example, a 401 yields StatusCode 401 with the device's page.
                m_strLastOsError = ex.Message;
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (null != response)
                {
                    using (response)
                    {
                        ReadResponse(response, responseType, webRes);
                    }
                }
                else
                {
                    // With no response at all, the failure kind is stored, such as ConnectFailure
                    // (2) or Timeout (14), and this makes Send retry.
                    webRes.StatusCode = (int)ex.Status;
                }
            }
            catch (IOException ex)
            {
                m_strLastOsError = ex.Message;
                // Stream errors outside a WebException count as ReceiveFailure (3). Other
                // exceptions propagate to the caller.
                webRes.StatusCode = (int)WebExceptionStatus.ReceiveFailure;
            }
            return webRes;
        }

        /// <summary>
        /// 機器の証明書は自己署名のため検証せず、有効期限だけ記録する
        /// </summary>
        private bool ValidateServerCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate cert,
                                               System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            m_certValidData = new CertificateData();
            // GetExpirationDateString returns local time as text in the current culture, and
            // DateTime.Parse reads it back with the same culture.
            m_certValidData.ServerExpirationDate = DateTime.Parse(cert.GetExpirationDateString());
            return true;
        }

        /// <summary>
        /// 応答のステータス、ヘッダ、本文を読む
        /// </summary>
        private void ReadResponse(HttpWebResponse response, ResponseTypes responseType, WebResult webRes)
        {
            // Status and headers are stored for error responses as well, because the WebException
            // path also calls this method.
            webRes.StatusCode = (int)response.StatusCode;
            webRes.Headers = response.Headers;
            byte[] data;
            using (Stream stream = response.GetResponseStream())
            using (MemoryStream ms = new MemoryStream())
            {
                // The whole body is buffered first, so both modes work from one byte array.
                stream.CopyTo(ms);
                data = ms.ToArray();
            }
            if (ResponseTypes.Byte == responseType)
            {
                // 本文が空なら保存するものは無い
                webRes.ResponseByteArray = (0 < data.Length) ? data : null;
                return;
            }
            Encoding encoding = Encoding.UTF8;
            string strContentType = (null != response.ContentType) ? response.ContentType : string.Empty;
            // For text/html; charset="Shift_JIS", the name after "charset=" is cut at the next ';'
            // and stripped of quotes and spaces, giving Shift_JIS.
            int nCharset = strContentType.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
            if (0 <= nCharset)
            {
                try
                {
                    encoding = Encoding.GetEncoding(strContentType.Substring(nCharset + 8).Split(';')[0].Trim('"', ' '));
                }
                catch (ArgumentException)
                {
                    // Unknown charset names fall back to UTF-8, the same as a missing charset.
                    encoding = Encoding.UTF8;
                }
            }
            // FormC composes character sequences; for example, か followed by a combining voiced
            // mark becomes the single character が.
            webRes.ResponseString = encoding.GetString(data).Normalize(NormalizationForm.FormC);
        }

        #endregion
    }
}
