/*
 * Sends a single ICMP echo with a fixed 3000 ms wait and returns its IPStatus as an int, which
 * IsSuccess compares against Success (0).
 */
using System.Net;
using System.Net.NetworkInformation;

namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// ICMPエコー(ping)
    /// </summary>
    public class ProtocolIcmp
    {
        /// <summary>応答待ち時間(ms)</summary>
        private int m_nTimeout = 3000;

        /// <summary>
        /// pingを送る
        /// </summary>
        /// <returns>System.Net.NetworkInformation.IPStatus の値(応答ありは0)</returns>
        public int Ping(IPAddress ipAddr)
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    // A missed reply comes back as a TimedOut status, not as an exception.
                    return (int)ping.Send(ipAddr, m_nTimeout).Status;
                }
            }
            catch (PingException)
            {
                // Send failures wrapped in PingException map to IPStatus.Unknown (-1). A null
                // address is not caught here.
                return (int)IPStatus.Unknown;
            }
        }

        /// <summary>
        /// pingの応答があったか
        /// </summary>
        public bool IsSuccess(int nStatus)
        {
            return (int)IPStatus.Success == nStatus;
        }
    }
}
