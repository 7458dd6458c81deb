using System;
using System.Net;
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
    /// <summary>
    /// 処理対象の機器と、その処理の進み具合
    /// </summary>
    public class TargetDeviceInfo
    {
        /// <summary>IPアドレス</summary>
        public IPAddress IpAddress { get; set; }
        /// <summary>HTTPポート番号</summary>
        public int HttpPort { get; set; }
        /// <summary>ユーザー名</summary>
        public string UserName { get; set; }
        /// <summary>パスワード</summary>
        public string Password { get; set; }
        /// <summary>モデル名</summary>
        public string ModelName { get; set; }
        /// <summary>ファームウェアバージョン</summary>
        public string Version { get; set; }
        /// <summary>HTTPSで通信するとき真</summary>
        public bool Https { get; set; }
        /// <summary>処理結果コード</summary>
        public int Result { get; set; }
        /// <summary>確認処理の結果</summary>
        public bool Result2 { get; set; }
        /// <summary>ファームウェア更新中</summary>
        public bool FirmUpdate { get; set; }
        /// <summary>再起動を確認した</summary>
        public bool RebootOK { get; set; }
        /// <summary>次に再起動を確認する時刻</summary>
        public DateTime RebootConfirm { get; set; }
        /// <summary>処理の進み具合</summary>
        public SystemAdmin.eProgressDeviceStates DeviceState { get; set; }
    }
}
