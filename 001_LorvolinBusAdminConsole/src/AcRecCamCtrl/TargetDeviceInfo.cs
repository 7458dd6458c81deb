/*
 * Holds one target device's connection details (address, HTTP port, user name, password, HTTPS
 * flag), its model name and firmware version, and the state of the work on it: a result code, a
 * second boolean result, firmware-update and reboot flags, the time of the next reboot check and a
 * progress state. Every property reads and writes its own private field directly, with no checks,
 * conversions or side effects. Callers can therefore set and read the values in any order, and no
 * property depends on another. Until a value is set it keeps its default: null for the address and
 * strings, 0 for the port and result code, false for the flags, DateTime.MinValue for the reboot
 * time and the enum's zero value for the state.
 */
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
        #region フィールド

        /// <summary>IPアドレス</summary>
        private IPAddress m_IpAddress;
        /// <summary>HTTPポート番号</summary>
        private int m_nHttpPort;
        /// <summary>ユーザー名</summary>
        private string m_strUserName;
        /// <summary>パスワード</summary>
        private string m_strPassword;
        /// <summary>モデル名</summary>
        private string m_strModelName;
        /// <summary>ファームウェアバージョン</summary>
        private string m_strVersion;
        /// <summary>HTTPSで通信するとき真</summary>
        private bool m_bHttps;
        /// <summary>処理結果コード</summary>
        private int m_nResult;
        /// <summary>確認処理の結果</summary>
        private bool m_bResult2;
        /// <summary>ファームウェア更新中</summary>
        private bool m_bFirmUpdate;
        /// <summary>再起動を確認した</summary>
        private bool m_bRebootOK;
        /// <summary>次に再起動を確認する時刻</summary>
        private DateTime m_dtRebootConfirm;
        /// <summary>処理の進み具合</summary>
        private SystemAdmin.eProgressDeviceStates m_DeviceState;

        #endregion

        #region プロパティ

        /// <summary>IPアドレス</summary>
        public IPAddress IpAddress
        {
            get { return m_IpAddress; }
            // Null is accepted here, so code that reads IpAddress must allow for a device that has
            // no address set.
            set { m_IpAddress = value; }
        }

        /// <summary>HTTPポート番号</summary>
        public int HttpPort
        {
            get { return m_nHttpPort; }
            // Any int is stored as given, including 0, negative values or values above 65535,
            // because there is no range check.
            set { m_nHttpPort = value; }
        }

        /// <summary>ユーザー名</summary>
        public string UserName
        {
            get { return m_strUserName; }
            set { m_strUserName = value; }
        }

        /// <summary>パスワード</summary>
        public string Password
        {
            get { return m_strPassword; }
            set { m_strPassword = value; }
        }

        /// <summary>モデル名</summary>
        public string ModelName
        {
            get { return m_strModelName; }
            set { m_strModelName = value; }
        }

        /// <summary>ファームウェアバージョン</summary>
        public string Version
        {
            get { return m_strVersion; }
            set { m_strVersion = value; }
        }

        /// <summary>HTTPSで通信するとき真</summary>
        public bool Https
        {
            get { return m_bHttps; }
            set { m_bHttps = value; }
        }

        /// <summary>処理結果コード</summary>
        public int Result
        {
            get { return m_nResult; }
            // Only the number is stored, and no meaning is attached to any value in this class, so
            // the code that sets it decides how it is read.
            set { m_nResult = value; }
        }

        /// <summary>確認処理の結果</summary>
        public bool Result2
        {
            get { return m_bResult2; }
            set { m_bResult2 = value; }
        }

        /// <summary>ファームウェア更新中</summary>
        public bool FirmUpdate
        {
            get { return m_bFirmUpdate; }
            set { m_bFirmUpdate = value; }
        }

        /// <summary>再起動を確認した</summary>
        public bool RebootOK
        {
            get { return m_bRebootOK; }
            set { m_bRebootOK = value; }
        }

        /// <summary>次に再起動を確認する時刻</summary>
        public DateTime RebootConfirm
        {
            get { return m_dtRebootConfirm; }
            // The value is kept exactly as given, including its DateTimeKind, and DateTime
            // comparisons ignore the kind, so the code that sets this time and the code that
            // compares it must use the same clock.
            set { m_dtRebootConfirm = value; }
        }

        /// <summary>処理の進み具合</summary>
        public SystemAdmin.eProgressDeviceStates DeviceState
        {
            get { return m_DeviceState; }
            set { m_DeviceState = value; }
        }

        #endregion
    }
}
