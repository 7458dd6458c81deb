/*
 * Holds an IPv4 address, stored as an int with the first octet in the high byte, together with an
 * HTTP port. A new instance starts at address 0 and port 80, and neither setter checks its value.
 */
namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// IPアドレス情報(IPv4アドレスとHTTPポート番号)
    /// </summary>
    public class InfoIpAddr
    {
        /// <summary>IPv4アドレス(上位バイトが第1オクテット)</summary>
        private int m_nIpAddr;
        /// <summary>HTTPポート番号</summary>
        private int m_nHttpPortNo;

        /// <summary>
        /// IPv4アドレス(上位バイトが第1オクテット)
        /// </summary>
        public int IpAddr
        {
            get { return m_nIpAddr; }
            set { m_nIpAddr = value; }
        }

        /// <summary>
        /// HTTPポート番号
        /// </summary>
        public int HttpPortNo
        {
            get { return m_nHttpPortNo; }
            set { m_nHttpPortNo = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InfoIpAddr()
        {
            m_nIpAddr = 0;
            m_nHttpPortNo = 80;
        }
    }
}
