/*
 * Exception carrying a packed result code, whose message shows the upper and lower 16 bits
 * separately; for example, 0x00020003 gives Error code 2/3.
 */
using System;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// 処理結果コードを運ぶ例外
    /// </summary>
    public class AdminConsoleException : Exception
    {
        /// <summary>処理結果コード</summary>
        private int m_nErrorCode;

        /// <summary>
        /// 処理結果コード(DeviceCtrl.MakeDllRetCodeの値)
        /// </summary>
        public int ErrorCode
        {
            get { return m_nErrorCode; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="nErrorCode">処理結果コード</param>
        public AdminConsoleException(int nErrorCode)
            : base(string.Format("Error code {0:d}/{1:d}", nErrorCode >> 16, nErrorCode & 0xFFFF))
        {
            // The full code is kept unchanged for ErrorCode.
            m_nErrorCode = nErrorCode;
        }
    }
}
