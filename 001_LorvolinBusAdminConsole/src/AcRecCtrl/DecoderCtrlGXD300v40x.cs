/*
 * Extends the GXD300v10x decoder control so that setup files move through the decoder's own CGI
 * endpoints when requested, and otherwise hands the work to the inherited methods. An upload posts
 * a .bin setup file to fileupload.cgi and then asks the device to reload it. A download fetches
 * setbindl.cgi and saves the returned bytes into a local folder. Both paths log in first, using
 * HTTPS when an HTTPS port is given and dropping to plain HTTP if that login fails, and both log
 * out afterwards. The download path changes the shared m_nHttpPortNo field while it runs and
 * restores it in a finally block. The class also appends diagnostic CGI requests to the log
 * collection list.
 */
namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Collections.Generic;

    using Lorvolin.Bus.AdminConsole.AcCommon;
    using Lorvolin.Bus.AdminConsole.AcFileIO;
    using Lorvolin.Bus.AdminConsole.AcProtocol;
    using System.Collections.ObjectModel;
    using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

    public class DecoderCtrlGXD300v40x : DecoderCtrlGXD300v10x
    {
        /// <summary>
        /// ダウンロード処理の引数・シーケンスエラー種別
        /// </summary>
        private const int DOWNLOAD_PARAM_ERR_TYPE = 5006;

        /// <summary>
        /// 構築
        /// </summary>
        public DecoderCtrlGXD300v40x()
            : base()
        {
            // Only field assignments are guarded here. If anything throws, Dispose(true) runs
            // before the exception is rethrown to the caller.
            try
            {
                // Sets the folder and the current and new setup file names held in the inherited
                // fields.
                this.m_SetupFolerName = "/user/HDR/USER_DATA";
                this.m_CurSetupFileName = "gxd300set.bin";
                this.m_NewSetupFileName = "gxd300save.bin";
            }
            catch (Exception)
            {
                Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// デコーダCGIによるセットアップファイルのダウンロードインターフェース
        /// </summary>
        /// <param name="ipAddr">端末情報</param>
        /// <param name="strWinSavePath">保存先パス</param>
        /// <param name="bHttps">プロトコル(http/https)指定</param>
        /// <param name="bCGIDownload">ダウンロード方法(CGI/FTP)指定</param>
        /// <param name="httpsPortNo">httpSポートNo</param>
        /// <returns>結果コード</returns>
        public override int DownloadSetupFile_Https(IPAddress ipAddr, string strWinSavePath, string[] winSaveFileName, bool bHttps, bool bCGIDownload, int httpsPortNo)
        {
            // A fresh null UID is passed and then thrown away, and the FTP port is not kept open,
            // so callers of this entry point get only the result code.
            string strUID = null;
            return this.DownloadSetupFile(ipAddr, strWinSavePath, winSaveFileName, false, ref strUID, bHttps, bCGIDownload, httpsPortNo);
        }

        /// <summary>
        /// アップロード
        /// </summary>
        /// <param name="iPAddr">端末情報</param>
        /// <param name="httpPortNo">HTTPポート番号</param>
        /// <param name="ftpPortNo">FTPポート番号</param>
        /// <param name="userName">ユーザ情報</param>
        /// <param name="password">パスワード</param>
        /// <param name="uploadFileName">アップロードファイル名</param>
        /// <param name="modelName">モデル名</param>
        /// <param name="getInfo">バージョンチェック情報</param>
        /// <param name="bHttps">httpsプロトコルを使用するかどうか</param>
        /// <param name="httpsPortNo">httpsポート番号</param>
        /// <returns>結果コード</returns>
        public override int UploadProperty(IPAddress iPAddr, int httpPortNo, int ftpPortNo, String userName, String password, String uploadFileName, string modelName, ref DeviceCtrl.StGetInfo getInfo, bool bHttps, int httpsPortNo)
        {
            int retCode = 0;
            // When getInfo.cgiLogDownload is false, the whole upload is left to the inherited
            // method with the same arguments.
            if (false == getInfo.cgiLogDownload)
            {
                retCode = base.UploadProperty(iPAddr, httpPortNo, ftpPortNo, userName, password, uploadFileName, modelName, ref getInfo, bHttps, httpsPortNo);
            }
            else
            {
                if (null == iPAddr)
                {
                    throw new ArgumentNullException("ipAddr");
                }

                //セットアップファイル拡張子確認
                string strFileExtens = Path.GetExtension(uploadFileName);
                // Path.GetExtension keeps the dot, and ToUpper makes the test case-insensitive, so
                // both setup.bin and SETUP.BIN take the CGI route. Any other extension goes to the
                // inherited upload.
                if (strFileExtens.ToUpper() == ".BIN")
                {//セットアップファイル
                    // The target address is stored on the instance before any network call is
                    // made.
                    this.m_IPAddress = iPAddr;

                    string uid = null;

                    int portNo = httpPortNo;

                    // A non-zero httpsPortNo forces HTTPS on that port even if bHttps was false.
                    // When it is zero, the passed bHttps is kept and portNo stays httpPortNo. For
                    // example, httpPortNo 80 with httpsPortNo 443 tries HTTPS on 443 first.
                    if (0 != httpsPortNo)
                    {
                        bHttps = true;
                        portNo = httpsPortNo;
                    }

                    uid = null;
                    retCode = base.Login(iPAddr, portNo, userName, password, ref uid, bHttps);

                    // If this login fails, HTTPS is dropped and one plain HTTP login on httpPortNo
                    // is tried; the method throws only if that also fails. Every later step must
                    // therefore use the protocol and port of whichever login succeeded, which
                    // bHttps now records.
                    if (false == DeviceCtrl.IsSuccess(retCode))
                    {
                        //https失敗したらhttp接続を呼び出す
                        bHttps = false;

                        retCode = base.Login(iPAddr, httpPortNo, userName, password, ref uid, false);
                        if (false == DeviceCtrl.IsSuccess(retCode))
                        {
                            throw new AdminConsoleException(retCode);
                        }
                    }

                    //CGIセットアップファイルアップロード

                    ProtocolHttp protocolHttp = null;
                    // The HTTP client is built on the same port and protocol as the successful
                    // login. For HTTPS, the host address is also set from the address bytes.
                    if (!bHttps)
                    {
                        protocolHttp = new ProtocolHttp(iPAddr, httpPortNo, userName, password);
                    }
                    else
                    {
                        protocolHttp = new ProtocolHttp(iPAddr, portNo, userName, password);
                        if (bHttps == true)
                            protocolHttp.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                    }

                    // The send timeout comes from the inherited version-up calculation applied to
                    // the upload file, and the receive timeout copies that value.
                    int nTimeout = base.CalculateVersionUpSendTimeout(uploadFileName);
                    protocolHttp.TimeoutSend = nTimeout;
                    protocolHttp.TimeoutRecv = protocolHttp.TimeoutSend;

                    List<HttpContent> listHttpData = new System.Collections.Generic.List<HttpContent>();
                    // One file part is posted under the field GXD300SAVE_BIN with the fixed name
                    // gxd300save.bin, whatever the local file is called. Its content is read from
                    // uploadFileName.
                    listHttpData.Add(new HttpContent(ProtocolHttp.ContentType.File, "GXD300SAVE_BIN", "gxd300save.bin", ProtocolHttp.EncryptType.NONE));

                    WebResult webCgiResult =
                         protocolHttp.HttpPostSetData("/cgi-bin/fileupload.cgi",
                                                       new System.Collections.ObjectModel.ReadOnlyCollection<HttpContent>(
                                                            listHttpData
                                                       ),
                                                       uploadFileName, StdProtocolCommon.ResponseTypes.HTM);
                    // A failed HTTP status is logged, the session logged out, and the status thrown
                    // as the error detail, before the reload is ever asked for.
                    if (false == protocolHttp.IsSuccess(webCgiResult.StatusCode))
                    {
                        SharedInstance.AppLog.Write(String.Format("Error : Upload {0:s}. ip:{1:s} HttpState:{2:d}", Path.GetFileName(uploadFileName),
                                                                                                                    ConvertIp.ToString(iPAddr.GetAddressBytes()),
                                                                                                                    webCgiResult.StatusCode));
                        Logout(iPAddr, bHttps ? portNo : httpPortNo, uid, bHttps);
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.UPLOAD_ERR_TYPE, webCgiResult.StatusCode));
                    }
                    //セットアップファイルのチェックサム取得
                    object[] myArgs = new object[2];
                    myArgs[0] = uid;
                    // The first reload argument is the session UID from login. The second is
                    // copied from the UploadCam flag at index 2 as a boxed bool.
                    if (DeviceCtrl.UploadCam[2])
                    {
                        myArgs[1] = (Object)true;
                    }
                    else
                    {
                        myArgs[1] = (Object)false;
                    }

                    // The address is converted to an int because ReloadSetupFile takes it in that
                    // form.
                    int iPAddrInt = ConvertIp.ToInt(iPAddr);
                    if (!bHttps)
                    {
                        // Logout follows the reload on the same port and protocol whatever the
                        // reload returns, so a failed reload still closes the session.
                        retCode = ReloadSetupFile(iPAddrInt, httpPortNo, userName, password, myArgs, bHttps);

                        Logout(iPAddr, httpPortNo, uid, bHttps);
                    }
                    else
                    {
                        retCode = ReloadSetupFile(iPAddrInt, portNo, userName, password, myArgs, bHttps);

                        Logout(iPAddr, portNo, uid, bHttps);
                    }

                    // A failed reload is logged and its code is returned, not thrown, unlike the
                    // login and upload failures above, which leave the method as exceptions.
                    if (false == DeviceCtrl.IsSuccess(retCode))
                    {
                        SharedInstance.AppLog.Write(String.Format("Err: Reload request for setup file. IP:{0:s} ret:={1:d}",
                                                                                    ConvertIp.ToString(iPAddr.GetAddressBytes()),
                                                                                    retCode
                                                       ));
                        return retCode;
                    }
                    // On success, the reload's own code is replaced by the standard success value.
                    retCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
                }
                else
                {
                    retCode = base.UploadProperty(iPAddr, httpPortNo, ftpPortNo, userName, password, uploadFileName, modelName, ref getInfo, bHttps, httpsPortNo);
                }
            }

            return retCode;
        }

        /// <summary>
        /// ダウンロード
        /// </summary>
        /// <param name="ipAddr">端末情報</param>
        /// <param name="strWinSavePath">保存先パス</param>
        /// <param name="bKeepOpenFtpPort">FTPポートをオープンにしておくかどうか</param>
        /// <param name="bHttps">Httpsプロトコルを使用するか？</param>
        /// <param name="bCGIDownload">CGIを使用してダウンロードするかどうか</param>
        /// <param name="httpsPortNo">httpsポート番号</param>
        /// <returns>結果コード</returns>
        protected int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string[] winSaveFileName, bool bKeepOpenFtpPort, bool bHttps, bool bCGIDownload, int httpsPortNo)
        {
            // This overload is for callers that do not need the session UID; the UID is discarded.
            string strUID = null;
            return this.DownloadSetupFile(ipAddr, strWinSavePath, winSaveFileName, bKeepOpenFtpPort, ref strUID, bHttps, bCGIDownload, httpsPortNo);
        }
        /// <summary>
        /// ダウンロード
        /// </summary>
        /// <param name="ipAddr">端末情報</param>
        /// <param name="strWinSavePath">保存先パス</param>
        /// <param name="bKeepOpenFtpPort">FTPポートをオープンにしておくかどうか</param>
        /// <param name="strUID">UID</param>
        /// <param name="bHttps">Httpsプロトコルを使用するか？</param>
        /// <param name="bCGIDownload">CGIを使用してダウンロードするかどうか</param>
        /// <param name="httpsPortNo">httpsポート番号</param>
        /// <returns>結果コード</returns>
        protected int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string[] winSaveFileName, bool bKeepOpenFtpPort, ref string strUID, bool bHttps, bool bCGIDownload, int httpsPortNo)
        {
            int nRetCode = 0;
            // Without CGI, the inherited download does all the work and receives strUID by
            // reference. The CGI branch below works with a local uid and never writes strUID.
            if (!bCGIDownload)
            {
                nRetCode = base.DownloadSetupFile(ipAddr, strWinSavePath, winSaveFileName, bKeepOpenFtpPort, ref strUID, bHttps);
            }
            else
            {

                ProtocolHttp protocolHttp = null;
                string uid = String.Empty;
                // httpPortNo holds the port the instance had on entry. The finally block writes it
                // back, so any change this call makes to m_nHttpPortNo does not outlast the call.
                int httpPortNo = this.m_nHttpPortNo; // 05.00 00.から04.XXにダウングレードした時、httpsで接続できなくなるのでスコープ上に設定
                try
                {
                    //引数チェック
                    if (String.IsNullOrEmpty(strWinSavePath))
                    {
                        // Every argument failure, including a missing directory and a null
                        // address, is reported with the same AC_ERR_PARA_PATH detail under
                        // DOWNLOAD_PARAM_ERR_TYPE.
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DOWNLOAD_PARAM_ERR_TYPE, DeviceCtrl.AC_ERR_PARA_PATH));
                    }
                    if (false == Directory.Exists(strWinSavePath))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DOWNLOAD_PARAM_ERR_TYPE, DeviceCtrl.AC_ERR_PARA_PATH));
                    }
                    if (null == ipAddr)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DOWNLOAD_PARAM_ERR_TYPE, DeviceCtrl.AC_ERR_PARA_PATH));
                    }
                    // IPv4 addresses are checked with CheckParam.IpValid and rejected on any
                    // non-zero result. IPv6 addresses pass without a check, and any other family
                    // fails with detail -996.
                    if (AddressFamily.InterNetwork == ipAddr.AddressFamily)
                    {
                        if (0 != CheckParam.IpValid((int)ipAddr.Address, 0, 0, 1))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DOWNLOAD_PARAM_ERR_TYPE, DeviceCtrl.AC_ERR_PARA_PATH));
                        }
                    }
                    else if (AddressFamily.InterNetworkV6 != ipAddr.AddressFamily)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DOWNLOAD_PARAM_ERR_TYPE, -996));
                    }

                    m_IPAddress = ipAddr;
                    uid = null;

                    // This sets m_nHttpPortNo on the instance; the fallback path and the finally
                    // block put the saved port back.
                    if (0 != httpsPortNo)
                    {
                        bHttps = true;
                        this.m_nHttpPortNo = httpsPortNo;
                    }

                    //Login
                    nRetCode = this.Login(ipAddr, this.m_nHttpPortNo, this.m_strAdminUserName, this.m_strAdminPassword, ref uid, bHttps);
                    // Login uses the admin name and password stored on the instance, not values
                    // passed by the caller. On failure, the port field is reset to the saved value
                    // before the plain HTTP retry, so later logouts use the same port as the
                    // session.
                    if (false == DeviceCtrl.IsSuccess(nRetCode))
                    {
                        //https失敗したらhttp接続を呼び出す
                        bHttps = false;
                        this.m_nHttpPortNo = httpPortNo;
                        nRetCode = this.Login(ipAddr, httpPortNo, this.m_strAdminUserName, this.m_strAdminPassword, ref uid, false);
                        if (false == DeviceCtrl.IsSuccess(nRetCode))
                        {
                            throw new AdminConsoleException(nRetCode);
                        }
                    }



                    //CGIセットアップ取得

                    //HTTPモジュールインスタンス作成
                    protocolHttp = base.CreateHttpCtrl();
                    if (bHttps == true)
                        protocolHttp.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());

                    // Fixed global send and receive timeouts are used here, unlike the upload
                    // path, which derives its timeout from the file.
                    protocolHttp.TimeoutSend = DeviceCtrl.HttpSendTimeout;
                    protocolHttp.TimeoutRecv = DeviceCtrl.HttpRecvTimeout;

                    //BAIND情報取得
                    FileCtrl fileCtrl = new FileCtrl();
                    int iRetCode = -1;
                    // A failed status is thrown under DOWNLOAD_ERR_TYPE, with the HTTP status as
                    // the error detail.
                    WebResult webResult = protocolHttp.HttpGet("/cgi-bin/setbindl.cgi", StdProtocolCommon.ResponseTypes.BIN);
                    if (false == protocolHttp.IsSuccess(webResult.StatusCode))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.DOWNLOAD_ERR_TYPE,
                                                                                  webResult.StatusCode));
                    }
                    // Only the file name part of the first winSaveFileName entry is used, joined
                    // to strWinSavePath, so a.bin with C:\save becomes C:\save\a.bin. An empty or
                    // null array throws at this point, and the general catch turns that into a
                    // sequence error.
                    string saveFileName = Path.GetFileName(winSaveFileName[0]);
                    // Bytes are saved only when they are present and the content type equals
                    // application/octet-stream exactly. Otherwise nothing is written and the
                    // method still reports success.
                    if (null != webResult.ResponseByteArray && webResult.ContentType == "application/octet-stream")
                    {
                        iRetCode = fileCtrl.Save(webResult.ResponseByteArray,
                                                            Path.Combine(strWinSavePath, saveFileName));
                        if (false == FileCtrl.IsSuccess(iRetCode))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(DeviceCtrl.DOWNLOAD_ERR_TYPE, FileCtrl.GetDllErrDetail(iRetCode)));
                        }
                    }

                    //ログアウト
                    this.Logout(IPv4Addr, this.m_nHttpPortNo, uid, bHttps);
                    // The success code is set only after the logout inside the try block, so the
                    // finally block sees success and does not log out a second time.
                    nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
                }
                catch (AdminConsoleException ex)
                {
                    //error ログをセットして Shared にぶち込む
                    SharedInstance.AppLog.Write(ex.ToString());
                    // An AdminConsoleException passes its packed code through unchanged.
                    nRetCode = ex.ErrorCode;
                }
                catch (Exception ex)
                {
                    //error ログをセットして Shared にぶち込む
                    SharedInstance.AppLog.Write(ex.ToString());
                    // Any other exception becomes a sequence error under DOWNLOAD_PARAM_ERR_TYPE.
                    nRetCode = DeviceCtrl.MakeDllRetCode(DOWNLOAD_PARAM_ERR_TYPE, (int)DeviceCtrl.AC_ERR_SEQUENCE);
                }
                finally
                {
                    // Every failure leads to a logout attempt with whatever uid holds at that
                    // moment. This includes argument check failures that happen before any login.
                    if (false == DeviceCtrl.IsSuccess(nRetCode))
                    {
                        this.Logout(IPv4Addr, this.m_nHttpPortNo, uid, bHttps);
                    }
                    // The port is restored on every path, whether the call succeeded or failed.
                    this.m_nHttpPortNo = httpPortNo;
                }
            }//end if (false == bCGIDownload) else

            return nRetCode;
        }

        /// <summary>
        /// CGIで解析をおこなうためのもの．
        /// </summary>
        protected override void CreateCGILogInformation()
        {
            // The inherited log list is built first by base.CreateLogInformation, and the CGI
            // entries below are appended after it, so they come last in m_LogInfoList.
            base.CreateLogInformation();
            // The four cv.cgi command entries all use Command.txt as their target name, while each
            // filesdl.cgi entry that follows gets its own .bin name. All of them use the CGI
            // command timeout value as their error value.
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                   "/cgi-bin/cv.cgi?CMD=killallcv",
                                                   StdProtocolCommon.ResponseTypes.BIN,
                                                   "Command.txt",
                                                    DeviceCtrl.DEVICE_TIMEOUT_ERRRETVAL_CGICOMMAND_RESPONSE));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                           "/cgi-bin/cv.cgi?CMD=dmesg",
                                           StdProtocolCommon.ResponseTypes.BIN,
                                           "Command.txt",
                                           DeviceCtrl.DEVICE_TIMEOUT_ERRRETVAL_CGICOMMAND_RESPONSE));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                   "/cgi-bin/cv.cgi?CMD=ps_al",
                                                   StdProtocolCommon.ResponseTypes.BIN,
                                                   "Command.txt",
                                                   DeviceCtrl.DEVICE_TIMEOUT_ERRRETVAL_CGICOMMAND_RESPONSE));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                   "/cgi-bin/cv.cgi?CMD=dump",
                                                   StdProtocolCommon.ResponseTypes.BIN,
                                                   "Command.txt",
                                                   DeviceCtrl.DEVICE_TIMEOUT_ERRRETVAL_CGICOMMAND_RESPONSE));

            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                   "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_files",
                                                   StdProtocolCommon.ResponseTypes.BIN,
                                                   "mntPatchEtc_files.bin",
                                                   DeviceCtrl.DEVICE_TIMEOUT_ERRRETVAL_CGICOMMAND_RESPONSE));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_filesMaincore",
                                                StdProtocolCommon.ResponseTypes.BIN,
                                                "mntPatchEtc_filesMaincore.bin",
                                                DeviceCtrl.DEVICE_TIMEOUT_ERRRETVAL_CGICOMMAND_RESPONSE));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_filesShmto",
                                                StdProtocolCommon.ResponseTypes.BIN,
                                                "mntPatchEtc_filesShmto.bin",
                                                DeviceCtrl.DEVICE_TIMEOUT_ERRRETVAL_CGICOMMAND_RESPONSE));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_filesShmtoLog",
                                                StdProtocolCommon.ResponseTypes.BIN,
                                                "mntPatchEtc_filesShmtoLog.bin",
                                                DeviceCtrl.DEVICE_TIMEOUT_ERRRETVAL_CGICOMMAND_RESPONSE));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=mntSetup",
                                                StdProtocolCommon.ResponseTypes.BIN,
                                                "mntSetup.bin",
                                                DeviceCtrl.DEVICE_TIMEOUT_ERRRETVAL_CGICOMMAND_RESPONSE));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=varLog",
                                                StdProtocolCommon.ResponseTypes.BIN,
                                                "varLog.bin",
                                                DeviceCtrl.DEVICE_TIMEOUT_ERRRETVAL_CGICOMMAND_RESPONSE));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=tmpDecdata",
                                                StdProtocolCommon.ResponseTypes.BIN,
                                                "tmpDecdata.bin",
                                                DeviceCtrl.DEVICE_TIMEOUT_ERRRETVAL_CGICOMMAND_RESPONSE));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=tmp",
                                                StdProtocolCommon.ResponseTypes.BIN,
                                                "tmp.bin",
                                                DeviceCtrl.DEVICE_TIMEOUT_ERRRETVAL_CGICOMMAND_RESPONSE));
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=tmpResults",
                                                StdProtocolCommon.ResponseTypes.BIN,
                                                "tmpResults.bin",
                                                DeviceCtrl.DEVICE_TIMEOUT_ERRRETVAL_CGICOMMAND_RESPONSE));

            // Six random characters are made once per call and appended as the TEMP parameter, so
            // the version request URL differs between calls to this method.
            String strRand = StdProtocolCommon.CreateRandString(6);

            // The URL keeps a {0:s} placeholder for the UID, which is not formatted here. This
            // entry reports ERR_VERSION_HTML as its error value instead of the command timeout
            // value.
            this.m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                    "/cgi-bin/hdrctl.cgi?UID={0:s}&HTML=version.html&TEMP=" + strRand,
                                                    StdProtocolCommon.ResponseTypes.BIN,
                                                    "version.html",
                                                    RetValErr.eErrClasses.ERR_VERSION_HTML));

        }

    }
}
