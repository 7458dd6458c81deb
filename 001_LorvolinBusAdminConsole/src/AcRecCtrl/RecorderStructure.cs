/*
 * Holds what the console knows about one recorder: a nested record with the recorder's address and
 * model, and a nested record per camera registered on it, with the credentials the recorder uses
 * to reach that camera, the camera's address, port, model and title. The outer class owns one
 * device record and a list of camera records. It exposes the list only as a read-only view, so
 * code outside this class and its subclasses can read the cameras but cannot add or remove them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    /// <summary>記録装置の情報</summary>
    public class RecorderStructure
    {
        /// <summary>記録装置基本情報</summary>
        public class RecorderInformation
        {
            /// <summary>記録装置のIPアドレス情報</summary>
            public InfoIpAddr m_RecIpAddr;
            /// <summary>記録装置のモデルタイプ</summary>
            public string m_strRecModel;

            /// <summary>コンストラクタ</summary>
            public RecorderInformation()
            {
                // A fresh InfoIpAddr is created here, so m_RecIpAddr is non-null right after
                // construction.
                m_RecIpAddr = new InfoIpAddr();
                // The model stays null, not empty, until someone sets it, so readers must check
                // for null.
                m_strRecModel = null;
            }
        }

        /// <summary>記録装置に登録してあるカメラの情報</summary>
        public class RegistCameraInformation
        {
            /// <summary> 記録装置からカメラへアクセスする際のユーザ名 </summary>
            private string m_strUserName;
            /// <summary> 記録装置からカメラへアクセスする際のパスワード </summary>
            private string m_strPassword;
            /// <summary> カメラのIPアドレス </summary>
            private int m_nIpAddr;
            /// <summary> カメラのポート番号 </summary>
            private int m_nHttpPortNo;
            /// <summary> カメラのモデルタイプ </summary>
            private string m_strModel;
            /// <summary> カメラのタイトル </summary>
            private string m_strCameraTitle;

            /// <summary>
            /// 記録装置からカメラへアクセスする際のユーザ名
            /// </summary>
            public string UserName
            {
                get { return m_strUserName; }
                set { m_strUserName = value; }
            }

            /// <summary>
            /// 記録装置からカメラへアクセスする際のパスワード
            /// </summary>
            public string Password
            {
                // The password is held and returned as a plain string.
                get { return m_strPassword; }
                set { m_strPassword = value; }
            }

            /// <summary>
            /// カメラのIPアドレス
            /// </summary>
            public int IPv4Address
            {
                // The address is packed into a single int, the same form that
                // SARecControl.Login(int, ...) turns into bytes with
                // Network.IntIPv4AddrToByteArry.
                get { return m_nIpAddr; }
                set { m_nIpAddr = value; }
            }

            /// <summary>
            /// カメラのポート番号
            /// </summary>
            public int HttpPortNo
            {
                get { return m_nHttpPortNo; }
                set { m_nHttpPortNo = value; }
            }

            /// <summary>
            /// カメラのモデル型番
            /// </summary>
            public string ModelName
            {
                get { return m_strModel; }
                set { m_strModel = value; }
            }

            /// <summary>
            /// カメラのタイトル
            /// </summary>
            public string CameraTitle
            {
                get { return m_strCameraTitle; }
                set { m_strCameraTitle = value; }
            }
        }

        /// <summary> 記録装置機器情報 </summary>
        protected RecorderInformation m_RecInfo;
        /// <summary> 登録カメラリスト(IP4バイナリ&ポート番号) </summary>
        protected List<RegistCameraInformation> m_RegistCamInfo;

        /// <summary>
        /// 記録装置機器情報
        /// </summary>
        public RecorderInformation RecInfo
        {
            // The setter replaces the whole reference, so a caller still holding the previous
            // RecorderInformation will not see later changes.
            get { return m_RecInfo; }
            set { m_RecInfo = value; }
        }

        /// <summary>
        /// 記録装置登録カメラ情報リスト
        /// </summary>
        public ReadOnlyCollection<RegistCameraInformation> RegistCamInfo
        {
            // AsReadOnly wraps the live list rather than a snapshot, so later changes to
            // m_RegistCamInfo show through the returned view. The camera objects inside it can
            // still be changed through their setters.
            get { return m_RegistCamInfo.AsReadOnly(); }
        }
    }
}
