/*
 * Command-line sample that reads an address, port, user and password from args and acts on one
 * device, chosen by the first argument. For a decoder it reads the serial number and downloads the
 * settings file. For a camera it reads the serial number, model information and a snapshot, and
 * downloads the log if an FTP port is given. For a recorder it logs in, reads the firmware version
 * and logs out. Each library call's result code goes straight to Print. No result stops the later
 * calls, and every branch returns 0.
 */
using System;
using System.Net;
using Lorvolin.Bus.AdminConsole.AcCamCtrl;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCtrl;

namespace Lorvolin.Bus.AdminConsole.Example
{
    /// <summary>
    /// 使用例: AdminConsoleExample &lt;recorder|decoder|camera&gt; &lt;IPアドレス&gt; &lt;ポート&gt; &lt;ユーザー名&gt; &lt;パスワード&gt; [&lt;カメラのFTPポート&gt;]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Five arguments are required, and the camera FTP port is the only optional one, so
            // fewer arguments print the usage text and exit with 2.
            if (5 > args.Length)
            {
                Console.Error.WriteLine("usage: AdminConsoleExample <recorder|decoder|camera> <ip> <port> <user> <password> [<camera's ftp port>]");
                return 2;
            }
            // IPAddress.Parse and int.Parse throw on malformed text, so a bad address or port ends
            // the program with an exception rather than a result code.
            IPAddress ipAddr = IPAddress.Parse(args[1]);
            int nPortNo = int.Parse(args[2]);
            string strUser = args[3];
            string strPassword = args[4];

            // The kind match is exact and case-sensitive, so any first argument other than decoder
            // or camera, a typo included, runs the recorder branch.
            if ("decoder" == args[0])
            {
                // デコーダ: シリアル番号取得、設定ファイルのダウンロード(カレントフォルダに保存)
                DecoderCtrlGXD400v10x decoder = new DecoderCtrlGXD400v10x();
                string strSerialNo = null;
                Print("decoder serial number", decoder.GetSerialNo(ipAddr, nPortNo, strUser, strPassword, ref strSerialNo));
                // The serial number is printed even if the call failed, when it may still be null
                // and prints as an empty value.
                Console.WriteLine("  {0}", strSerialNo);
                string strFileName = string.Empty;
                DeviceCtrl.StGetInfo getInfo = null;
                Print("decoder settings download", decoder.DownloadProperty(ipAddr, nPortNo, 0, strUser, strPassword, Environment.CurrentDirectory, "", ref strFileName, ref getInfo));
                Console.WriteLine("  {0}", strFileName);
                return 0;
            }

            if ("camera" == args[0])
            {
                // カメラ: シリアル番号取得、カメラ画像の保存(カレントフォルダに "機種名_IPアドレス.jpg")
                CamCtrl camera = new CamCtrl();
                string strSerialNo = null;
                Print("camera serial number", camera.GetSerialNo(ipAddr, nPortNo, strUser, strPassword, ref strSerialNo, false));
                Console.WriteLine("  {0}", strSerialNo);
                DeviceCtrl.StGetInfo getInfo = null;
                // GetInfo fills getInfo, which is then passed by ref to the snapshot and log
                // calls, so it must run before them.
                Print("camera model and version", DeviceCtrl.GetInfo(SystemAdmin.eSaDeviceKinds.CAMERA, ipAddr, nPortNo, strUser, strPassword, "", ref getInfo));
                Print("camera snapshot", camera.GetSnapshotCameraImage(ipAddr, nPortNo, strUser, strPassword, Environment.CurrentDirectory, ref getInfo, false));
                if (5 < args.Length)
                {
                    // FTPポートを指定した場合: ログのダウンロード(カレントフォルダの "機種名_IPアドレス_vバージョン" に保存)
                    Print("camera log download", camera.DownloadLog(ipAddr, nPortNo, int.Parse(args[5]), 23, strUser, strPassword, Environment.CurrentDirectory, "", ref getInfo, false));
                }
                return 0;
            }

            // 記録装置: ログイン、ファームウェアバージョン取得、ログアウト
            using (SARecControl recorder = new SARecControl())
            {
                string strUID = string.Empty;
                // The UID returned by Login is what Logout takes, and the using block disposes the
                // recorder only after logout.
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
            // Class and detail are both derived from the same packed code and printed as label:
            // class/detail.
            Console.WriteLine("{0}: {1}/{2}", strWhat, DeviceCtrl.GetDllErrClass(nRetCode), DeviceCtrl.GetDllErrDetail(nRetCode));
        }
    }
}
