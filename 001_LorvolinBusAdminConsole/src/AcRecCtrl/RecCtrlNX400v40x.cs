/*
 * Handles setup-file transfer and CGI log collection for one recorder variant over HTTP or HTTPS,
 * and falls back to the inherited code for any case it does not handle. The upload path logs in,
 * trying the HTTPS port first and then plain HTTP, posts a .BIN or .GRP file to fileupload.cgi,
 * asks the device to reload setup files, and logs out, folding the reload and logout results into
 * one return code. The CGI download path checks its arguments and logs in with the same fallback.
 * It then fetches up to three files by HTTP GET into a local folder and logs out. It changes the
 * shared field m_nHttpPortNo while it runs and restores it in a finally block.
 * CreateCGILogInformation adds this variant's fixed CGI requests to m_LogInfoList after the base
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.ComponentModel;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    /// <summary>
    /// Extends the v20x controller; only the setup-file transfer entry points and the CGI log list
    /// differ here.
    /// </summary>
    public class RecCtrlNX400v40x : RecCtrlNX400v20x
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecCtrlNX400v40x()
        {
            // bValid becomes true only after the setup file name is assigned, so the finally block
            // disposes the object only when the constructor body leaves through an exception.
            bool bValid = false;

            try
            {
                // Setup file name for this variant, kept in the inherited field
                // m_CurSetupFileName.
                m_CurSetupFileName = "nx400set.bin";
                bValid = true;
            }
            finally
            {
                if (!bValid)
                {
                    Dispose(true);
                }
            }
        }

        /// <summary>
        /// 設定情報ファイル取得
        /// </summary>
        /// <param name="ipAddr">IP Address</param>
        /// <param name="strWinSavePath">PCダウンロードフォルダ</param>
        /// <param name="winSaveFileName">PCに保存するファイル名</param>
        /// <param name="bHttps">TRUE: Https通信する FALSE: Https通信しない。</param>
        /// <param name="bCGIDownload">TRUE: CGIで設定情報ファイルを取得する FALSE: 従来の方法で取得する</param>
        /// <param name="httpsPortNo">HTTPS Port No</param>
        public override int DownloadSetupFile_Https(System.Net.IPAddress ipAddr, string strWinSavePath, string[] winSaveFileName, bool bHttps, bool bCGIDownload, int httpsPortNo)
        {
            // The UID from the download session is thrown away, and bKeepOpenFtpPort is always
            // false on this entry point.
            string strUID = null;
            return DownloadSetupFile(ipAddr, strWinSavePath, winSaveFileName, false, ref strUID, bHttps, bCGIDownload, httpsPortNo);
        }

        /// <summary>
        /// パラメータファイルをカメラにﾛｸﾞｲﾝしてHTTPPOSTする
        /// </summary>
        /// <param name="iPAddr">IP Address</param>
        /// <param name="httpPortNo">HTTP Port No</param>
        /// <param name="ftpPortNo">FTP Port No</param>
        /// <param name="userName">ログインID</param>
        /// <param name="password">ログインパスワード</param>
        /// <param name="uploadFileName">PC側のフルパスのファイル名</param>
        /// <param name="modelName">機種(Model)</param>
        /// <param name="getInfo">旧プロトコルダウンロード・旧プロトコルログダウンロード・CGIログダウンロードフラグセット用情報</param>
        /// <param name="bHttps">HTTPSを使用する場合はTrue</param>
        /// <param name="httpsPortNo">HTTPS Port No</param>
        /// <returns>DllCommon.cs RetCode</returns>
        public override int UploadProperty(System.Net.IPAddress iPAddr,
                                     int httpPortNo,
                                     int ftpPortNo,
                                     string userName,
                                     string password,
                                     string uploadFileName,
                                     string modelName,
                                     ref DeviceCtrl.StGetInfo getInfo,
                                     bool bHttps,
                                     int httpsPortNo)
        {
            int nRetCode;

            // Only the CGI path is handled in this override; when getInfo.cgiLogDownload is false,
            // the whole call goes to the base class below.
            if (getInfo.cgiLogDownload == true)
            {
                if (null == iPAddr)
                {
                    // A null address is rejected here, before any device contact or state change.
                    throw new ArgumentNullException("ipAddr");
                }

                WebResult oWebAnswer;
                // The extension is compared in upper case, so ".bin" and ".Bin" both count as
                // .BIN. Any extension other than .BIN or .GRP goes to the base implementation
                // unchanged.
                string fileExt = System.IO.Path.GetExtension(uploadFileName);
                if ((fileExt.ToUpper() != ".GRP") && (fileExt.ToUpper() != ".BIN"))
                {
                    return base.UploadProperty(iPAddr, httpPortNo, ftpPortNo, userName, password, uploadFileName, modelName, ref getInfo, bHttps, httpsPortNo);
                }

                // Stores the target address in the shared field before login, so inherited members
                // that read m_IPAddress see this device.
                m_IPAddress = iPAddr;

                int iPWord;
                string strUploadFileName;
                int nRet;
                List<HttpContent> cContentList;
                string strUID;
                string strSettingTypes;
                ProtocolHttp oCgiHttp;
                ProtocolHttp oSetupHttp = null;

                // A nonzero httpsPortNo forces HTTPS whatever bHttps was passed. Example:
                // httpPortNo 80 and httpsPortNo 443 log in over HTTPS on 443; httpsPortNo 0 logs
                // in on 80 with the caller's bHttps.
                int nPortNo = httpPortNo;
                if (0 != httpsPortNo)
                {
                    bHttps = true;
                    nPortNo = httpsPortNo;
                }

                strUID = null;
                // DLogin fills strUID, which the reload arguments and every later Logout need.
                nRetCode = DLogin(iPAddr, nPortNo, userName, password, ref strUID, bHttps);

                // 指定ポートで通信できた場合は、以降はそのポートで通信する
                if (!DeviceCtrl.IsSuccess(nRetCode))
                {
                    // The fallback is plain HTTP on httpPortNo. bHttps is cleared so that the
                    // reload and logout below use the same port and protocol as the login that
                    // worked.
                    bHttps = false;
                    nRetCode = DLogin(iPAddr, httpPortNo, userName, password, ref strUID, bHttps);

                    if (DeviceCtrl.IsSuccess(nRetCode))
                    {
                        oSetupHttp = new ProtocolHttp(iPAddr, httpPortNo, userName, password);
                    }
                    else
                    {
                        // When both logins fail, the exception leaves this method uncaught, and
                        // the caller receives the login error code in it.
                        throw new AdminConsoleException(nRetCode);
                    }
                }
                else
                {
                    if (bHttps == false)
                    {
                        // Plain-HTTP session on the HTTP port, matching the login that succeeded.
                        oSetupHttp = new ProtocolHttp(iPAddr, httpPortNo, userName, password);
                    }
                    else
                    {
                        // HTTPS session on nPortNo. HostAddressHttps is given the address as a
                        // string so the certificate check has a host to compare against.
                        oSetupHttp = new ProtocolHttp(iPAddr, nPortNo, userName, password);

                        //証明書検証有効の場合
                        if (true == bHttps)
                        {
                            oSetupHttp.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                        }
                    }
                }

                //setup転送時間に応じて送信ﾀｲﾑｱｳﾄ設定
                int iTransSetupTimeout = CalculateVersionUpSendTimeout(uploadFileName);

                oSetupHttp.TimeoutSend = iTransSetupTimeout;
                oSetupHttp.TimeoutRecv = oSetupHttp.TimeoutSend;

                //nx400save.binをﾌｧｲﾙ転送
                if (fileExt.ToUpper() == ".BIN")
                {
                    strSettingTypes = "NX400SAVE_BIN";
                    strUploadFileName = "nx400save.bin";
                }
                else
                {
                    strSettingTypes = "RECGROUP_BIN";
                    strUploadFileName = "recgroup.bin";
                }

                cContentList = new List<HttpContent>();
                cContentList.Add(new HttpContent(ProtocolHttp.ContentType.FormData,
                                                 strSettingTypes,
                                                 strUploadFileName));
                // Posts the local file uploadFileName as form data to the upload CGI, using the
                // content entry built above.
                oWebAnswer = oSetupHttp.HttpPostSetData("/cgi-bin/fileupload.cgi",
                                                        new System.Collections.ObjectModel.ReadOnlyCollection<HttpContent>(cContentList),
                                                        uploadFileName,
                                                        ProtocolHttp.ResponseTypes.Part);
                // On a failing status the session is logged out and the exception leaves this
                // method before any reload is sent.
                if (false == oSetupHttp.IsSuccess(oWebAnswer.StatusCode))
                {
                    SharedInstance.AppLog.Write(string.Format(
                        null,
                        "Error : Upload {0:s}. ip:{1:s} HttpState:{2:d}",
                        Path.GetFileName(uploadFileName),
                        ConvertIp.ToString(iPAddr.GetAddressBytes()),
                        oWebAnswer.StatusCode));
                    // Logs out on the same port the session used before the exception is thrown.
                    Logout(iPAddr, bHttps ? nPortNo : httpPortNo, strUID, bHttps);
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDeviceFuncNo.UploadCGI,
                                                                              oWebAnswer.StatusCode));
                }

                //設定情報かどうか判定
                if (true == IsSetupBinFile(uploadFileName))
                {

                    // The reload gets two arguments: the session UID, and a Wake On Lan flag
                    // copied from DeviceCtrl.UploadCam[2].
                    Object[] oArg = new Object[2]; //引数の個数
                    oArg[0] = strUID;                   //UID
                    if (true == DeviceCtrl.UploadCam[2])
                    {
                        oArg[1] = true; //Wake On Lan
                    }
                    else
                    {
                        oArg[1] = false;
                    }
                    // ReloadSetupFile takes the address as an integer, so it is converted here.
                    iPWord = ConvertIp.ToInt(iPAddr);

                    // The reload uses the same port and protocol choice as the login.
                    if(bHttps == false)
                    {
                        nRetCode = ReloadSetupFile(iPWord, httpPortNo, userName, password, oArg, false);
                    }
                    else
                    {
                        nRetCode = ReloadSetupFile(iPWord, nPortNo, userName, password, oArg, bHttps);
                    }
                }

                //ログアウト
                // UploadIndex:2,3の時はカメラ側で再起動中で黙っても切れるのでLogout()を発行しない為、
                // ret:0が戻ってくる。その為、UploadIndex:2,3の時はログアウト失敗を返却しない。
                // ログアウト失敗は無線LAN非対応品番（UploadIndex:2）の時のみ返却する、Wake On Lan(UploadIndex:3)は返却しないよにした。
                // (UploadIndex:3を判別できれば、このif文はいらない)
                // 接続先がset情報と違うポートになっているかもしれないのでbHttpsのtrue/falseで
                // わける。
                if (false == bHttps)
                {
                    // The logout result goes into nRet, separate from nRetCode, so a reload error
                    // can still take precedence over it.
                    nRet = Logout(iPAddr,
                                  httpPortNo,
                                  strUID,
                                  false);
                }
                else
                {
                    nRet = Logout(iPAddr,
                                  nPortNo,
                                  strUID,
                                  bHttps);
                }

                //パラメータ転送後の再読み込みログインでNGが戻ってきたか確認
                if (DeviceCtrl.IsSuccess(nRetCode) == false)
                {
                    SharedInstance.AppLog.Write(string.Format(
                        null,
                        "Err: Reload request for setup file. IP:{0:s} ret:={1:d}",
                        ConvertIp.ToString(iPAddr.GetAddressBytes()),
                        nRetCode));
                    return nRetCode;
                }

                //ログアウト失敗ログ出し/10 11 12識別用コード付与
                //UploadIndex:2(無線LAN非対応)の場合返却値にログアウト失敗がないか確認
                if ((DeviceCtrl.UploadCam[2] == true))
                {
                    if (DeviceCtrl.IsSuccess(nRet) == false)
                    {
                        return DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDeviceFuncNo.LogoutCGI,
                                                         (int)DeviceCtrl.eDeviceErrCode.CommonLogoutFail);
                    }
                }
                //UploadIndex:0,1の場合返却値にログアウト失敗を付与して返却
                else
                {

                    //再読み込みで成功が戻ってきていてかつログアウト失敗の場合、ログアウト失敗を返却
                    if (DeviceCtrl.IsSuccess(nRet) == false)
                    {
                        return nRet;
                    }
                }

                // Success is reported with the LogoutCGI function number, so callers see the
                // upload and reload sequence as ending at logout.
                nRetCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDeviceFuncNo.LogoutCGI,
                                                     (int)DeviceCtrl.eDeviceErrCode.Success);
            }
            else
            {
                // The non-CGI path is fully delegated, including the HTTPS port handling.
                nRetCode = base.UploadProperty(iPAddr, httpPortNo, ftpPortNo, userName, password, uploadFileName, modelName, ref getInfo, bHttps, httpsPortNo);
            }

            return nRetCode;
        }

        //------------------------------------------------------------------------------
        // Function   : DownloadSetupFile       protected
        // Description: 設定情報ファイル取得
        //------------------------------------------------------------------------------
        // Parameter  : IPAddress ipAddr                     接続先IP
        //              stringd strWinSavePath               ﾀﾞｳﾝﾛｰﾄﾞするﾌｧｲﾙの保存パス(終端にﾊﾟｽﾃﾞﾘﾐﾀは付けない)
        //              string[] winSaveFileName             win側に保存するﾌｧｲﾙﾊﾟｽ名
        // Return     : int ﾀﾞｳﾝﾛｰﾄﾞ成功時  成功コード
        //                        失敗時   エラーコード
        //         bCGIDownload == falseの場合
        //              従来の方法で取得する
        //         bCGIDownload == trueの場合
        //              1. facebinexport.cgiからUIDを付与して顔情報ファイルを取得
        //              2. setbindl.cgiから設定情報ファイルを取得
        //              3. winSaveFileName[1]が指定されていればrecgpdl.cgiからファイルを取得
        //------------------------------------------------------------------------------

        protected int DownloadSetupFile(System.Net.IPAddress ipAddr, string strWinSavePath, string[] winSaveFileName, bool bKeepOpenFtpPort, bool bHttps, bool bCGIDownload, int httpsPortNo)
        {
            // Overload for callers that don't need the session UID; a local placeholder is passed
            // by ref.
            string strUID = null;
            return DownloadSetupFile(ipAddr, strWinSavePath, winSaveFileName, bKeepOpenFtpPort, ref strUID, bHttps, bCGIDownload, httpsPortNo);
        }

        protected int DownloadSetupFile(System.Net.IPAddress ipAddr, string strWinSavePath, string[] winSaveFileName, bool bKeepOpenFtpPort, ref string strUID, bool bHttps, bool bCGIDownload, int httpsPortNo)
        {
            int iRetCode = 0;
            // Without the CGI flag, the overload that takes no CGI arguments does the work. In the
            // CGI path below, the caller's strUID is never assigned, because the session UID is
            // kept in strUIDWork.
            if (bCGIDownload == false)
            {
                iRetCode = DownloadSetupFile(ipAddr, strWinSavePath, winSaveFileName, bKeepOpenFtpPort, ref strUID, bHttps);
                return iRetCode;
            }

            ProtocolHttp oHttp = null;
            WebResult oWebAnswer = null;
            FileCtrl cFileCtrl = null;
            string strRecvFileName = null;
            string strUIDWork = string.Empty;
            int iRetTmp;
            int nHttpPortNoTemp;

            // Kept so the plain-HTTP retry and the finally block can restore the port.
            nHttpPortNoTemp = m_nHttpPortNo;

            try
            {
                //パラメータﾁｪｯｸ
                if (true == String.IsNullOrEmpty(strWinSavePath))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDeviceFuncNo.DownloadLogin,
                                                                              (int)DeviceCtrl.eDeviceErrCode.ArgumentNg));
                }

                if (false == Directory.Exists(strWinSavePath))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDeviceFuncNo.DownloadLogin,
                                                                              (int)DeviceCtrl.eDeviceErrCode.ArgumentNg));
                }

                if (null == ipAddr)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDeviceFuncNo.DownloadLogin,
                                                                              (int)DeviceCtrl.eDeviceErrCode.ArgumentNg));
                }

                //ﾁｪｯｸしてからでないとﾄﾞﾒ
                if (AddressFamily.InterNetwork == ipAddr.AddressFamily)
                {
                    // IPAddress.Address can be read only for IPv4, which is why the family is
                    // checked first. The address's integer form must pass CheckParam.IpValid, and
                    // any nonzero result is rejected.
                    if (0 != CheckParam.IpValid((int)ipAddr.Address))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDeviceFuncNo.DownloadLogin,
                                                                                  (int)DeviceCtrl.eDeviceErrCode.ArgumentNg));
                    }
                }
                // IPv6であればチェックしない
                else
                {
                    // IPv6 addresses skip the validity check. Any other family ends with a code
                    // built from -996.
                    if (AddressFamily.InterNetworkV6 != ipAddr.AddressFamily)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDeviceFuncNo.DownloadLogin,
                                                                                   -996));
                    }
                }

                //UID書き換え文字列初期化
                strUIDWork = null;

                //--------------------------------------------
                // Login
                //--------------------------------------------
                m_IPAddress = ipAddr;
                strUIDWork = null;
                // A nonzero httpsPortNo forces HTTPS and overwrites the shared m_nHttpPortNo. The
                // saved value restores it on fallback and in finally.
                if (0 != httpsPortNo)
                {
                    bHttps = true;
                    m_nHttpPortNo = httpsPortNo;
                }
                // Login uses the stored admin credentials from the inherited fields; this method
                // takes no credential parameters.
                string strHttpUserName = m_strAdminUserName;
                string strHttpPassword = m_strAdminPassword;
                int iProtocolPort = m_nHttpPortNo;

                iRetTmp = DLogin(ipAddr, iProtocolPort, strHttpUserName, strHttpPassword, ref strUIDWork, bHttps);
                if (false == DeviceCtrl.IsSuccess(iRetTmp))
                {
                    // The plain-HTTP retry puts the original port back before logging in, so later
                    // code that reads m_nHttpPortNo uses the port that actually worked.
                    bHttps = false;
                    m_nHttpPortNo = nHttpPortNoTemp;
                    strHttpUserName = m_strAdminUserName;
                    strHttpPassword = m_strAdminPassword;
                    iRetTmp = DLogin(ipAddr, nHttpPortNoTemp, strHttpUserName, strHttpPassword, ref strUIDWork, bHttps);
                    if (false == DeviceCtrl.IsSuccess(iRetTmp))
                    {
                        // When both logins fail, the code is thrown; the catch returns it, and the
                        // finally block still tries to log out.
                        throw new AdminConsoleException(iRetTmp);
                    }
                }

                // The HTTP controller is created only after the login attempts have settled bHttps
                // and m_nHttpPortNo.
                oHttp = CreateHttpCtrl();

                //通信試験を行った場合、サーバ証明書の検証を行うとHttpsの情報を保持しているため
                //HostAddressHttpsの設定が必要
                if (true == bHttps)
                {
                    oHttp.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
                }
                //送信ﾀｲﾑｱｳﾄ時間を標準設定へ
                oHttp.TimeoutSend = DeviceCtrl.HttpSendTimeout;
                oHttp.TimeoutRecv = DeviceCtrl.HttpRecvTimeout;

                //UIDを添付してダウンロード
                cFileCtrl = new FileCtrl();
                // iRetTmp is reset before each step and then holds that step's FileCtrl.Save
                // result.
                iRetTmp = -1;

                //nx400save.bin取得
                oWebAnswer = oHttp.HttpGet(string.Format(null, "/cgi-bin/facebinexport.cgi?UID={0:s}", strUIDWork), ProtocolHttp.ResponseTypes.Part);
                if (false == oHttp.IsSuccess(oWebAnswer.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDeviceFuncNo.SetupBinDLCGI,
                                                                              oWebAnswer.StatusCode));
                }

                // The face file is named from winSaveFileName[0] without its extension, plus a
                // suffix. Example: "cam1.bin" becomes "cam1_face.nsb" when DeviceCtrlFailOverState
                // equals DoNotSupportFailOver, and "cam1_face.bin" otherwise.
                strRecvFileName = Path.GetFileNameWithoutExtension(winSaveFileName[0]);

                // A success status with a null body or a content type other than
                // application/octet-stream writes no file and raises no error; the next step still
                // runs.
                if (((null != oWebAnswer.ResponseByteArray) &&
                     (oWebAnswer.ContentType == "application/octet-stream")))
                {
                    string sInfo = string.Empty;
                    if (DeviceCtrl.DeviceCtrlFailOverState == (int)DeviceCtrl.eDeviceFailOverState.DoNotSupportFailOver)
                    {
                        sInfo = "_face.nsb";
                    }
                    else
                    {
                        sInfo = "_face.bin";
                    }
                    iRetTmp = cFileCtrl.Save(oWebAnswer.ResponseByteArray,
                                             Path.Combine(strWinSavePath, strRecvFileName + sInfo));
                    if (false == FileCtrl.IsSuccess(iRetTmp))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                            (int)DeviceCtrl.eDeviceFuncNo.SetupBinDLCGI,
                            FileCtrl.GetDllErrDetail(iRetTmp)));
                    }
                }

                //setbindl.cgi取得
                cFileCtrl = new FileCtrl();
                iRetTmp = -1;
                // The setup file is requested without a UID and saved under the file-name part of
                // winSaveFileName[0]. Any directory in that entry is dropped, so "D:\x\cam1.bin"
                // is written as strWinSavePath\cam1.bin.
                oWebAnswer = oHttp.HttpGet("/cgi-bin/setbindl.cgi", ProtocolHttp.ResponseTypes.Part);

                if (false == oHttp.IsSuccess(oWebAnswer.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                        (int)DeviceCtrl.eDeviceFuncNo.SetupBinDLCGI,
                        oWebAnswer.StatusCode));
                }

                strRecvFileName = Path.GetFileName(winSaveFileName[0]);

                if (((null != oWebAnswer.ResponseByteArray) &&
                     (oWebAnswer.ContentType == "application/octet-stream")))
                {
                    iRetTmp = cFileCtrl.Save(oWebAnswer.ResponseByteArray,
                                             Path.Combine(strWinSavePath, strRecvFileName));
                    if (false == FileCtrl.IsSuccess(iRetTmp))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                            (int)DeviceCtrl.eDeviceFuncNo.SetupBinDLCGI,
                            FileCtrl.GetDllErrDetail(iRetTmp)));
                    }
                }

                //winSaveFileName[1]が指定されていたらrecgpdl.cgiのファイルを取得
                if (false == String.IsNullOrEmpty(winSaveFileName[1]))
                {
                    cFileCtrl = new FileCtrl();
                    iRetTmp = -1;
                    oWebAnswer = oHttp.HttpGet("/cgi-bin/recgpdl.cgi", ProtocolHttp.ResponseTypes.Part);
                    if (false == oHttp.IsSuccess(oWebAnswer.StatusCode))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                            (int)DeviceCtrl.eDeviceFuncNo.SetupBinDLCGI,
                            oWebAnswer.StatusCode));
                    }
                    // Saved like the setup file: the file-name part of winSaveFileName[1], placed
                    // in strWinSavePath, with the same content-type check.
                    strRecvFileName = Path.GetFileName(winSaveFileName[1]);
                    if (((null != oWebAnswer.ResponseByteArray) &&
                         (oWebAnswer.ContentType == "application/octet-stream")))
                    {
                        iRetTmp = cFileCtrl.Save(oWebAnswer.ResponseByteArray,
                                                 Path.Combine(strWinSavePath, strRecvFileName));
                        if (false == FileCtrl.IsSuccess(iRetTmp))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(
                                (int)DeviceCtrl.eDeviceFuncNo.SetupBinDLCGI,
                                FileCtrl.GetDllErrDetail(iRetTmp)));
                        }
                    }
                }

                //ログアウト
                iProtocolPort = m_nHttpPortNo;
                // The normal logout uses whichever port m_nHttpPortNo holds after login, and its
                // result is ignored.
                Logout(IPv4Addr, iProtocolPort, strUIDWork, bHttps);

                // Success is tagged with the DownloadLogout function number.
                iRetCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDeviceFuncNo.DownloadLogout, (int)DeviceCtrl.eDeviceErrCode.Success);
            }
            catch (AdminConsoleException ace)
            {
                SharedInstance.AppLog.Write(ace.ToString());
                // AdminConsoleException already carries a complete return code, so it is passed on
                // unchanged.
                iRetCode = ace.ErrorCode;
            }
            catch (Exception e)
            {
                SharedInstance.AppLog.Write(e.ToString());
                // Any other exception, such as a file or index error, collapses to
                // DownloadLogin/OtherErr.
                iRetCode = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.eDeviceFuncNo.DownloadLogin,
                                                     (int)DeviceCtrl.eDeviceErrCode.OtherErr);
            }
            finally
            {
                // On any failure another logout is sent, whether or not a session was opened, and
                // its result is ignored.
                if (false == DeviceCtrl.IsSuccess(iRetCode))
                {
                    // CGIを送信して失敗したかどうかはわかりません。
                    // Loginの失敗のみの対応です。
                    Logout(IPv4Addr, m_nHttpPortNo, strUIDWork, bHttps);
                }
                // The shared port field is restored on every path, so later calls on this object
                // don't inherit the HTTPS port.
                m_nHttpPortNo = nHttpPortNoTemp;
            }
            return iRetCode;
        }

        /// <summary>
        /// Builds the ordered list of CGI requests for log collection. The base entries come first,
        /// then this variant's fixed entries. Each entry holds a request path, a response type, the
        /// file name to save under and an error class that identifies a failure at that step.
        /// </summary>
        protected override void CreateCGILogInformation()
        {
            // このメソッドはカメラ製品のプロトコルと密接に関わっています。
            // 仕様が深く関わる関数のためここに関数化した
            base.CreateLogInformation();        // 基本情報
            // The four cv.cgi commands all save under the same name, "Response.txt".
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              "/cgi-bin/cv.cgi?CMD=killallcv",
                                              ProtocolHttp.ResponseTypes.Part,
                                              "Response.txt",
                                              RetValErr.eErrClasses.CgiLogGet_killallcv));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              "/cgi-bin/cv.cgi?CMD=dmesg",
                                              ProtocolHttp.ResponseTypes.Part,
                                              "Response.txt",
                                              RetValErr.eErrClasses.CgiLogGet_dmesg));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              "/cgi-bin/cv.cgi?CMD=ps_al",
                                              ProtocolHttp.ResponseTypes.Part,
                                              "Response.txt",
                                              RetValErr.eErrClasses.CgiLogGet_ps_al));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              "/cgi-bin/cv.cgi?CMD=dump",
                                              ProtocolHttp.ResponseTypes.Part,
                                              "Response.txt",
                                              RetValErr.eErrClasses.CgiLogGet_dump));

            // Each filesdl.cgi PATH value is saved under its own .bin name, which repeats the PATH
            // value.
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_files",
                                              ProtocolHttp.ResponseTypes.Part,
                                              "mntPatchEtc_files.bin",
                                              RetValErr.eErrClasses.CgiLogGet_mntPatchEtc_files));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_filesMaincore",
                                              ProtocolHttp.ResponseTypes.Part,
                                              "mntPatchEtc_filesMaincore.bin",
                                              RetValErr.eErrClasses.CgiLogGet_mntPatchEtc_filesMaincore));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_filesShmto",
                                              ProtocolHttp.ResponseTypes.Part,
                                              "mntPatchEtc_filesShmto.bin",
                                              RetValErr.eErrClasses.CgiLogGet_mntPatchEtc_filesShmto));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_filesShmtoLog",
                                              ProtocolHttp.ResponseTypes.Part,
                                              "mntPatchEtc_filesShmtoLog.bin",
                                              RetValErr.eErrClasses.CgiLogGet_mntPatchEtc_filesShmtoLog));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              "/cgi-bin/filesdl.cgi?PATH=mntSetup",
                                              ProtocolHttp.ResponseTypes.Part,
                                              "mntSetup.bin",
                                              RetValErr.eErrClasses.CgiLogGet_mntSetup));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              "/cgi-bin/filesdl.cgi?PATH=varLog",
                                              ProtocolHttp.ResponseTypes.Part,
                                              "varLog.bin",
                                              RetValErr.eErrClasses.CgiLogGet_varLog));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              "/cgi-bin/filesdl.cgi?PATH=tmpDecdata",
                                              ProtocolHttp.ResponseTypes.Part,
                                              "tmpDecdata.bin",
                                              RetValErr.eErrClasses.CgiLogGet_tmpDecdata));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              "/cgi-bin/filesdl.cgi?PATH=tmp",
                                              ProtocolHttp.ResponseTypes.Part,
                                              "tmp.bin",
                                              RetValErr.eErrClasses.CgiLogGet_tmp));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              "/cgi-bin/filesdl.cgi?PATH=tmpResults",
                                              ProtocolHttp.ResponseTypes.Part,
                                              "tmpResults.bin",
                                              RetValErr.eErrClasses.CgiLogGet_tmpResults));

            // The face alarm log is saved as a CSV file.
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              "/cgi-bin/facealarmlogdl.cgi",
                                              ProtocolHttp.ResponseTypes.Part,
                                              "facealarmlog.csv",
                                              RetValErr.eErrClasses.CgiLogGet_facealarmlog));

            // システム表示情報取得（52）
            DateTime dtNow = DateTime.Now;
            string strStartTime = dtNow.ToString("yyMMddHHmmss");
            dtNow = dtNow.AddSeconds(10);
            string strEndTime = dtNow.ToString("yyMMddHHmmss");
            // The "{0:s}" UID placeholder is stored unformatted in this request path; only the
            // time values are joined in here.
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              @"/cgi-bin/statistics_csvdl.cgi?UID={0:s}" +
                                              "&BASECH=0" +
                                              "&STARTTIME=" + strStartTime +
                                              "&ENDTIME=" + strEndTime,
                                              ProtocolHttp.ResponseTypes.Part,
                                              strStartTime + "_statistics.csv",
                                              RetValErr.eErrClasses.CgiLogGet_statistics));

            // as_getinfo.cgi with FILE=2 and recordedtime.cgi are saved as HTML pages.
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              "/cgi-bin/as_getinfo.cgi?FILE=2",
                                              ProtocolHttp.ResponseTypes.Part,
                                              "as_getinfo.html",
                                              RetValErr.eErrClasses.CgiLogGet_as_getinfo));

            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              "/cgi-bin/recordedtime.cgi",
                                              ProtocolHttp.ResponseTypes.Part,
                                              "recordedtime.html",
                                              RetValErr.eErrClasses.CgiLogGet_recordedtime));

            // A six-character random string for the TEMP parameter is created once per list build
            // and reused for every request made from that list.
            string strTempRandom = ProtocolHttp.CreateRandString(6);
            // Like the statistics entry, this path keeps the "{0:s}" UID placeholder unformatted.
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                              @"/cgi-bin/hdrctl.cgi?UID={0:s}&HTML=version.html&TEMP=" + strTempRandom,
                                              ProtocolHttp.ResponseTypes.Part,
                                              "version.html",
                                              RetValErr.eErrClasses.CgiLogGet_version));
        }
    }
}
