using System;
using System.Net;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCtrl;

namespace Lorvolin.Bus.AdminConsole.Example
{
    /// <summary>
    /// 使用例: AdminConsoleExample &lt;IPアドレス&gt; &lt;ポート&gt; &lt;ユーザー名&gt; &lt;パスワード&gt;
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (4 > args.Length)
            {
                Console.Error.WriteLine("usage: AdminConsoleExample <ip> <port> <user> <password>");
                return 2;
            }
            IPAddress ipAddr = IPAddress.Parse(args[0]);
            int nPortNo = int.Parse(args[1]);
            string strUser = args[2];
            string strPassword = args[3];

            // 記録装置: ログイン、ファームウェアバージョン取得、ログアウト
            using (SARecControl recorder = new SARecControl())
            {
                string strUID = string.Empty;
                Print("recorder login", recorder.Login(ipAddr, nPortNo, strUser, strPassword, ref strUID));
                string strFirmware = null;
                Print("recorder firmware version", recorder.GetCurrentFirmwareSystemVersion(ipAddr, nPortNo, strUser, strPassword, "", ref strFirmware, false));
                Print("recorder logout", recorder.Logout(ipAddr, nPortNo, strUID));
            }
            return 0;
        }

        /// <summary>
        /// 処理結果コードを "分類/詳細" で表示する
        /// </summary>
        private static void Print(string strWhat, int nRetCode)
        {
            Console.WriteLine("{0}: {1}/{2}", strWhat, DeviceCtrl.GetDllErrClass(nRetCode), DeviceCtrl.GetDllErrDetail(nRetCode));
        }
    }
}
