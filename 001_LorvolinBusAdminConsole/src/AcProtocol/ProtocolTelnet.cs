namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// Telnet通信の定義(ログ取得情報が文字コードの型として使う)
    /// </summary>
    public static class ProtocolTelnet
    {
        /// <summary>
        /// 通信で使う文字コード
        /// </summary>
        public enum OptionCharset
        {
        }
    }
}
