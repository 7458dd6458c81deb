/*
 * Formats IPv4 addresses as dotted decimal, either from a byte array in octet order or from an int
 * whose high byte is the first octet, which Network splits first.
 */
namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// IPアドレスの文字列変換
    /// </summary>
    public static class ConvertIp
    {
        /// <summary>
        /// アドレスのバイト配列をドット区切りの文字列にする
        /// </summary>
        /// <param name="address">アドレス(第1オクテットが先頭)</param>
        /// <returns>"a.b.c.d"形式の文字列</returns>
        public static string ToString(byte[] address)
        {
            string[] octets = new string[address.Length];
            for (int i = 0; i < address.Length; i++)
            {
                octets[i] = address[i].ToString();
            }
            return string.Join(".", octets);
        }

        /// <summary>
        /// int型のIPv4アドレス(上位バイトが第1オクテット)をドット区切りの文字列にする
        /// </summary>
        /// <param name="nIPv4Addr">IPv4アドレス</param>
        /// <returns>"a.b.c.d"形式の文字列</returns>
        public static string ToString(int nIPv4Addr)
        {
            return ToString(Network.IntIPv4AddrToByteArry(nIPv4Addr));
        }
    }
}
