namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// 通信プロトコル共通の定義
    /// </summary>
    public class StdProtocolCommon
    {
        /// <summary>
        /// 応答の受け取り方
        /// </summary>
        public enum ResponseTypes
        {
            /// <summary>テキスト(文字コードを解釈し、正規化した文字列をResponseStringに入れる)</summary>
            HtmlToUtf8Normalized = 0,
            /// <summary>バイト列(ResponseByteArrayに入れる)</summary>
            Byte,
        }
    }
}
