/*
 * Holds one multipart/form-data field as a kind, a name and a value, all fixed at construction and
 * only read afterwards. ProtocolHttp.CreateMultipartBody writes a Text item's value as the part
 * body; for a File item, the value becomes the filename and the bytes come from a separate file
 * path. All constructors end in the four-argument string constructor, and the numeric ones convert
 * the int with ToString.
 */
namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// multipart/form-dataで送る1項目
    /// </summary>
    public class HttpContent
    {
        /// <summary>項目の種類</summary>
        private ProtocolHttp.ContentType m_contentType;
        /// <summary>項目名</summary>
        private string m_strName;
        /// <summary>値(ファイル項目ではファイル名)</summary>
        private string m_strValue;

        /// <summary>項目の種類</summary>
        public ProtocolHttp.ContentType Type
        {
            // ProtocolHttp only compares this to ContentType.File; any other value is sent as a
            // text part.
            get { return m_contentType; }
        }

        /// <summary>項目名</summary>
        public string Name
        {
            get { return m_strName; }
        }

        /// <summary>値(ファイル項目ではファイル名)</summary>
        public string Value
        {
            get { return m_strValue; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="contentType">項目の種類</param>
        /// <param name="strName">項目名</param>
        /// <param name="strValue">値(ファイル項目ではファイル名)</param>
        /// <param name="encryptType">暗号化の種類(暗号化しない NONE のみ)</param>
        public HttpContent(ProtocolHttp.ContentType contentType, string strName, string strValue, ProtocolHttp.EncryptType encryptType)
        {
            // No argument is checked, so a null name or value reaches the multipart body as an
            // empty string through AppendFormat or Append.
            m_contentType = contentType;
            m_strName = strName;
            m_strValue = strValue;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HttpContent(ProtocolHttp.ContentType contentType, string strName, string strValue)
            : this(contentType, strName, strValue, ProtocolHttp.EncryptType.NONE)
        {
        }

        /// <summary>
        /// コンストラクタ(数値の値)
        /// </summary>
        public HttpContent(ProtocolHttp.ContentType contentType, string strName, int nValue, ProtocolHttp.EncryptType encryptType)
            : this(contentType, strName, nValue.ToString(), encryptType)
        {
        }

        /// <summary>
        /// コンストラクタ(数値の値)
        /// </summary>
        public HttpContent(ProtocolHttp.ContentType contentType, string strName, int nValue)
            : this(contentType, strName, nValue.ToString(), ProtocolHttp.EncryptType.NONE)
        {
        }
    }
}
