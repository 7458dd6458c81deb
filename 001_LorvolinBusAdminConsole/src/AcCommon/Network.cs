/*
 * Splits an int IPv4 address into bytes, high byte first.
 */
namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// ネットワークアドレスの変換
    /// </summary>
    public static class Network
    {
        /// <summary>
        /// int型のIPv4アドレス(上位バイトが第1オクテット)をバイト配列にする
        /// </summary>
        /// <param name="nIPv4Addr">IPv4アドレス</param>
        /// <returns>4バイトのアドレス(第1オクテットが先頭)</returns>
        public static byte[] IntIPv4AddrToByteArry(int nIPv4Addr)
        {
            // The byte casts keep only the low eight bits of each shift, so 0xC0A8000A gives
            // {192,168,0,10} even though that int is negative.
            return new byte[] { (byte)(nIPv4Addr >> 24), (byte)(nIPv4Addr >> 16), (byte)(nIPv4Addr >> 8), (byte)nIPv4Addr };
        }
    }
}
