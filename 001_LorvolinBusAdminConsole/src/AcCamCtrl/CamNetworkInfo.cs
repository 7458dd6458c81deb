/*
 * Fetches the camera's network setup page over HTTP or HTTPS, reads two script variables from the
 * page text, and stores them as the FTP flag and the network speed, which CanAccessFtp and
 * GetNetworkSpeed then return. The overload that takes an address and credentials only builds a
 * ProtocolHttp and hands it to the other overload. Both overloads therefore return the same packed
 * code for success and for errors.
 */
using System;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    public class CamNetworkInfo : DeviceCtrl
    {
        /// <summary>
        /// False until a download parses the FTP value. Any nonzero number sets it true: "1" gives
        /// true and "0" gives false.
        /// </summary>
        protected bool m_bCanAccessFtp;
        public bool CanAccessFtp { get { return m_bCanAccessFtp; } }
        /// <summary>
        /// Null until a download finds a non-empty speed value. A later download that finds no
        /// speed keeps the earlier value instead of clearing it.
        /// </summary>
        protected string m_NetworkSpeed;
        public string GetNetworkSpeed { get { return m_NetworkSpeed; } }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamNetworkInfo() { }

        /// <summary>
        /// NetWork情報をカメラから取得
        /// </summary>
        /// <param name="nIPv4Addr">IPアドレス</param>
        /// <param name="nHttpPortNo">HTTPポート番号</param>
        /// <param name="strUser">HTTP認証ユーザ</param>
        /// <param name="strPass">HTTP認証パスワード</param>
        /// <param name="bHttps">HTTPS使用有無</param>
        /// <returns>戻り値</returns>
        public int DownloadNetworkInfo(int nIPv4Addr, int nHttpPortNo, string strUser, string strPass, bool bHttps)
        {
            ProtocolHttp http = new ProtocolHttp(nIPv4Addr, nHttpPortNo, strUser, strPass);
            return DownloadNetworkInfo(http, bHttps);
        }

        /// <summary>
        /// NetWork情報をカメラから取得
        /// </summary>
        /// <param name="http">プロトコル管理クラス(HTTP)</param>
        /// <param name="bHttps">HTTPS使用有無</param>
        /// <returns>戻り値</returns>
        public int DownloadNetworkInfo(ProtocolHttp http, bool bHttps)
        {
            string strTmpData;

            string strFtpServer = null, strGiSpeed = null;

            // Checked before any request is made, so a null client returns an error code instead
            // of throwing.
            if (null == http)
                return DeviceCtrl.MakeDllRetCode(7011, 5001);

            int nRet;
            int nNetFwID = -1;

            strTmpData = string.Empty;
            // HTTPにてGET
            nRet = http.HttpGet("/admin/setup_network.html", ref nNetFwID, ref strTmpData, bHttps);
            // When the GET fails, its detail is carried through GetDllErrDetail, so the caller
            // sees the HTTP layer's reason combined with 7011.
            if (false == http.IsSuccess(nRet))
                return DeviceCtrl.MakeDllRetCode(7011, DeviceCtrl.GetDllErrDetail(nRet));

            try
            {
                strFtpServer = SaCamStdafx2.get_Item_ss2(strTmpData, "var iFtpServer =");
                // The page may write the assignment with or without a space before the equals
                // sign. The spaced form is tried first, and the unspaced form only when the first
                // lookup gives null or empty.
                if (string.IsNullOrEmpty(strFtpServer) == true)
                {
                    strFtpServer = SaCamStdafx2.get_Item_ss2(strTmpData, "var iFtpServer=");
                }
                strFtpServer = DeviceInfoBasic.RemoveCharExceptForNumeric(strFtpServer);
                // Convert.ToInt32 returns 0 for null and throws on an empty or non-numeric string.
                // Such a throw reaches the catch below, and the method returns the 5014 code.
                if (Convert.ToInt32(strFtpServer) == 0)
                {
                    m_bCanAccessFtp = false;
                }
                else
                {
                    m_bCanAccessFtp = true;
                }
                strGiSpeed = SaCamStdafx2.get_Item_ss2(strTmpData, "var giSpeed =");
                if (string.IsNullOrEmpty(strGiSpeed) == true)
                {
                    strGiSpeed = SaCamStdafx2.get_Item_ss2(strTmpData, "var giSpeed=");
                }
                strGiSpeed = DeviceInfoBasic.RemoveCharExceptForNumeric(strGiSpeed);
                if (string.IsNullOrEmpty(strGiSpeed) == false) 
                {
                    m_NetworkSpeed = strGiSpeed;
                }
            }
            catch (Exception)
            {
                // The FTP flag is assigned before the speed is parsed. An exception in the speed
                // part can therefore leave m_bCanAccessFtp updated while the method still returns
                // failure.
                return DeviceCtrl.MakeDllRetCode(7011, 5014);
            }

            return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
        }
    }
}
