/*
 * Handles setup-file upload and download for the NX100 recorder over its CGI interface, and adds
 * NX100-specific entries to the log-collection list. Upload and download follow the same sequence.
 * They log in to get a UID, trying HTTPS first when an HTTPS port is given and falling back to
 * plain HTTP, then run the CGI requests, then log out with that UID. Requests without the CGI
 * flag, and uploads of files that are not .BIN, go to the inherited RecCtrlNX100v10x methods
 * unchanged. The download path writes the HTTPS port into the shared m_nHttpPortNo field and
 * restores it in its finally block, so other code on the same instance sees the override while a
 * download runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Collections.ObjectModel;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using DllStdResult = System.UInt32;     //DLLから返却される値。(通信結果を含むエラー、成功等の値を返却)
using DllSettingFileStdResult = System.Int32;   //DLLから返却される値(設定ファイルのダウンロード・リロード用)。(通信結果を含むエラー、成功等の値を返却)

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    /// <summary>
    /// NX100 controller that keeps the inherited setup-file handling and adds CGI-based upload,
    /// download and log-collection paths, chosen by flags passed in by the caller.
    /// </summary>
    public class RecCtrlNX100v40x : RecCtrlNX100v10x
    {
        /// <summary>
        /// コンストラクタ。
        /// 設定ファイル名をNX100向けにする。
        /// </summary>
        public RecCtrlNX100v40x()
            : base()
        {
            // These three fields replace the base-class values, so inherited code that reads them
            // works with the NX100 folder and file names; nx100save.bin is also the file name sent
            // in the CGI upload below.
            m_SetupFolerName = "/user/HDR/USER_DATA";
            m_CurSetupFileName = "nx100set.bin";
            m_NewSetupFileName = "nx100save.bin";
        }

        /// <summary>
        /// Public download entry that never keeps the FTP port open and discards the UID. It goes
        /// through the eight-argument overload, which picks the six-argument transfer or the CGI
        /// export by bCGIDownload.
        /// </summary>
        public override int DownloadSetupFile_Https(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, bool bHttps, bool bCGIDownload, int httpsPortNo)
        {
            string sUid = null;
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, false, ref sUid, bHttps, bCGIDownload, httpsPortNo);
        }

        ///<summary>
        /// DLL外部公開メソッド。
        ///</summary>
        public override int UploadProperty(IPAddress iPAddr, int httpPortNo, int ftpPortNo, string userName, string password, string uploadFileName, string modelName, ref DeviceCtrl.StGetInfo getInfo, bool bHttps, int httpsPortNo)
        {
            // Int32 alias; every value returned from the CGI branch is a packed result code,
            // either built by DeviceCtrl.MakeDllRetCode or passed through from login, reload or
            // logout.
            DllSettingFileStdResult retValue;

            // Only CGI mode uses the HTTP upload path; otherwise the inherited upload runs with
            // every argument unchanged, including getInfo by reference.
            if(getInfo.cgiLogDownload == false)
            {
                return(base.UploadProperty(iPAddr, httpPortNo, ftpPortNo, userName, password, uploadFileName, modelName, ref getInfo, bHttps, httpsPortNo));
            }
            else{
                if (iPAddr == null)
                {
                    throw new System.ArgumentNullException("ipAddr");
                }
                // The extension test ignores case, so both .bin and .BIN take the CGI path; any
                // other extension falls through to the inherited upload at the end of the method.
                if (Path.GetExtension(uploadFileName).ToUpper() == ".BIN")
                {
                    m_IPAddress = iPAddr;

                    int httpPort = httpPortNo;

                    // A non-zero HTTPS port forces HTTPS even when bHttps was false. With
                    // httpPortNo 80 and httpsPortNo 443 the first login goes over HTTPS to 443;
                    // with httpsPortNo 0 the caller's bHttps is kept and httpPort stays 80.
                    if (httpsPortNo != 0)
                    {
                        bHttps = true;
                        httpPort = httpsPortNo;
                    }

                    string sUid = null;
                    //UIDを取得する
                    retValue = DLogin(iPAddr, httpPort, userName, password, ref sUid, bHttps);

                    // If the first login fails, one retry is made over plain HTTP on httpPortNo,
                    // and bHttps stays false for the rest of the method. The protocol object,
                    // reload and logout then all use HTTP; when the first attempt was already
                    // HTTP, the retry repeats the same login.
                    if (DeviceCtrl.IsSuccess(retValue) == false)
                    {
                        bHttps = false;

                        retValue = DLogin(iPAddr, httpPortNo, userName, password, ref sUid, bHttps);

                        if (DeviceCtrl.IsSuccess(retValue) == false)
                        {
                            // 設定ファイル用の利用中UID取得に失敗しました.
                            throw new AdminConsoleException(retValue);
                        }
                    }

                    ProtocolHttp oProtocol;
                    // The port has to match the login that succeeded: HTTP uses httpPortNo, and
                    // HTTPS uses httpPort, which holds httpsPortNo when that was non-zero.
                    if (bHttps == false)
                    {
                        oProtocol = new ProtocolHttp(iPAddr, httpPortNo, userName, password);
                    }
                    else
                    {
                        oProtocol = new ProtocolHttp(iPAddr, httpPort, userName, password);
                        if (bHttps == true)
                        {
                            oProtocol.HostAddressHttps = Lorvolin.Bus.AdminConsole.AcCommon.ConvertIp.ToString(
                                                            iPAddr.GetAddressBytes());
                        }
                    }

                    //バージョンアップ時間に応じたタイムアウトを指定できるように変更
                    int nTimeoutSend = CalculateVersionUpSendTimeout(uploadFileName);
                    // The receive timeout copies the send timeout, which
                    // CalculateVersionUpSendTimeout derives from the upload file.
                    oProtocol.TimeoutSend = nTimeoutSend;
                    oProtocol.TimeoutRecv = oProtocol.TimeoutSend;

                    //バイナリファイルアップロード
                    List<HttpContent> listFilePostItems = new List<HttpContent>();
                    // One form-data part named NX100SAVE_BIN with file name nx100save.bin is
                    // posted to fileupload.cgi, with its content taken from uploadFileName.
                    listFilePostItems.Add(new HttpContent(ProtocolHttp.ContentType.FormData,
                                            "NX100SAVE_BIN",
                                            "nx100save.bin",
                                            ProtocolHttp.EncryptType.None));
                    WebResult oWebResult = oProtocol.HttpPostSetData("/cgi-bin/fileupload.cgi",
                                            new ReadOnlyCollection<HttpContent>(listFilePostItems),
                                            uploadFileName,
                                            StdProtocolCommon.ResponseTypes.SafetyString);

                    // When the upload fails, the session is closed before throwing, on the port
                    // that matches the scheme in use, and the error is 6019 with the HTTP status
                    // as detail.
                    if (oProtocol.IsSuccess(oWebResult.StatusCode) == false)
                    {
                        // NX100、NX100P2のアップロード失敗時
                        SharedInstance.AppLog.Write(String.Format("Error : Upload {0:s}. ip:{1:s} HttpState:{2:d}",
                            Path.GetFileName(uploadFileName), ConvertIp.ToString(iPAddr.GetAddressBytes()), oWebResult.StatusCode));
                        Logout(iPAddr, bHttps ? httpPort : httpPortNo, sUid, bHttps);
                        throw new AdminConsoleException(
                                                    DeviceCtrl.MakeDllRetCode(error: 6019,
                                                                            errDetail: oWebResult.StatusCode));
                    }

                    // Reload arguments are the login UID and a flag equal to
                    // DeviceCtrl.UploadCam[2]; the conditional expression yields the same boolean
                    // it tests.
                    object[] strArgv = new object[2] { sUid, false == DeviceCtrl.UploadCam[2] ? false : true };

                    // ReloadSetupFile takes the target as an int from ConvertIp.ToInt rather than
                    // as an IPAddress.
                    int iIPAddr = ConvertIp.ToInt(iPAddr);

                    int iRetCode;
                    // Reload and logout use the same port and scheme as the upload. Logout runs
                    // before the reload result is checked, so the session is closed either way,
                    // and its own result is kept in iRetCode for the checks below.
                    if (bHttps == false)
                    {
                        retValue = ReloadSetupFile(iIPAddr,
                                                    httpPortNo,
                                                    userName,
                                                    password,
                                                    strArgv,
                                                    false);
                        iRetCode = Logout(iPAddr, httpPortNo, sUid, bHttps);
                    }
                    else
                    {
                        retValue = ReloadSetupFile(iIPAddr,
                                                    httpPort,
                                                    userName,
                                                    password,
                                                    strArgv,
                                                    bHttps);

                        iRetCode = Logout(iPAddr, httpPort, sUid, bHttps);
                    }

                    // A failed reload is logged and returned as it is, ahead of any logout
                    // failure.
                    if (DeviceCtrl.IsSuccess(retValue) == false)
                    {
                        SharedInstance.AppLog.Write(String.Format("Err: Reload request for setup file. IP:{0:s} ret:={1:d}",
                                    ConvertIp.ToString(iPAddr.GetAddressBytes()),
                                    retValue));

                        return retValue;
                    }

                    // ログイン用UIDと同一であれば、UID利用中により失敗する

                    if (DeviceCtrl.UploadCam[2] == true)
                    {
                        // sdアップデートの場合はログアウト(UIDの削除)に失敗しても正常
                        if (DeviceCtrl.IsSuccess(iRetCode) == true)
                        {
                            // With UploadCam[2] set, a logout failure is ignored and the method
                            // ends with the 5000/5000 code assigned after this block. Without it,
                            // a failed logout is returned as the result.
                            retValue = DeviceCtrl.MakeDllRetCode(error: 5000,
                                                                     errDetail: 5000);
                        }
                    }
                    else if (DeviceCtrl.IsSuccess(iRetCode) == false)
                    {
                        return iRetCode;
                    }

                    // ここでUIDが切り替わるので、ログインしていると見なさない。
                    retValue = DeviceCtrl.MakeDllRetCode(error: 5000,
                                                             errDetail: 5000);
                }
                else
                {
                       // Files that are not .BIN still go through the inherited upload, even in
                       // CGI mode.
                       retValue = base.UploadProperty(iPAddr, httpPortNo, ftpPortNo, userName, password, uploadFileName, modelName, ref getInfo, bHttps, httpsPortNo);
                }
            }
            // Holds 5000/5000 after a completed CGI upload, or whatever the inherited upload
            // returned.
            return retValue;
        }

        /// <summary>
        /// 設定ファイルダウンロード処理
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="strWinSavePath"></param>
        /// <param name="strWinSaveFileName"></param>
        /// <param name="bKeepOpenFtpPort"></param>
        /// <param name="bHttps">HttpsかHttpか確認</param>
        protected int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, bool bKeepOpenFtpPort, bool bHttps, bool bCGIDownload, int httpsPortNo)
        {
            // Same as the public HTTPS entry, except that the caller can keep the FTP port open;
            // the UID is discarded.
            string sUid = null;
            return DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, bKeepOpenFtpPort, ref sUid, bHttps, bCGIDownload, httpsPortNo);
        }

        /// <summary>
        /// When bCGIDownload is false, runs the six-argument transfer, which can fill strUID. When
        /// it is true, runs a two-request CGI export into strWinSavePath and leaves strUID
        /// unchanged, because that path logs in with its own local UID. Errors inside the CGI path
        /// come back as a packed code, not as an exception.
        /// </summary>
        protected int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, bool bKeepOpenFtpPort, ref string strUID, bool bHttps, bool bCGIDownload, int httpsPortNo)
        {
            int retValue;
            if (bCGIDownload == false)
            {
                retValue = DownloadSetupFile(ipAddr, strWinSavePath, strWinSaveFileName, bKeepOpenFtpPort, ref strUID, bHttps);
            }
            else
            {
                ProtocolHttp oProtocol = null;
                string sUID = string.Empty;
                WebResult oWebResult = null;

                string sExtension = null;
                string sWinSaveFile = null;

                FileCtrl cFile = null;

                // ログインする際に自動算出して使う。代入で一括更新することはない。
                int http_port_no = m_nHttpPortNo;

                // Starts as success, so the finally block skips the error logout unless a later
                // step replaces the value with a failure code.
                retValue = DeviceCtrl.MakeDllRetCode(error: DeviceCtrl.DLL_RET_SUCCESS, errDetail: DeviceCtrl.DLL_RET_SUCCESS);

                try
                {
                    // 引数が正しいかチェックする。
                    if (string.IsNullOrEmpty(strWinSavePath))
                    {
                        // All argument errors share 5006/5001. They are thrown inside the try, so
                        // the catch turns them into the return value.
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
                    }

                    if (System.IO.Directory.Exists(strWinSavePath) == false)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
                    }

                    if (ipAddr == null)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
                    }

                    if (System.Net.Sockets.AddressFamily.InterNetwork == ipAddr.AddressFamily)
                    {
                        // IPv4 addresses are checked by CheckParam.IpValid with the address cast
                        // to a 32-bit int. IPv6 addresses skip this check, and any other address
                        // family is rejected with detail -996.
                        if (CheckParam.IpValid((int)ipAddr.Address, 0, 0, 1) != 0)
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
                        }
                    }
                    else if (System.Net.Sockets.AddressFamily.InterNetworkV6 != ipAddr.AddressFamily)
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, -996));
                    }

                    m_IPAddress = ipAddr;

                    // From here sUID is null until login fills it. A failure before this point
                    // leaves it as an empty string, and the finally block logs out with whichever
                    // value it holds.
                    sUID = null;

                    //https通信を強制するかどうか
                    if (httpsPortNo != 0)
                    {
                        bHttps = true;
                        // The HTTPS port is written into the instance field, not a local. The
                        // finally block puts the saved HTTP port back.
                        m_nHttpPortNo = httpsPortNo;
                    }

                    // Login uses the admin credentials stored on the instance, not arguments, and
                    // the port read back from m_nHttpPortNo, which is the HTTPS port when one was
                    // given.
                    string sAdminPassword = m_strAdminPassword;
                    string sAdminUsername = m_strAdminUserName;
                    int nHttpPortNo = m_nHttpPortNo;

                    //UIDを取得する
                    retValue = DLogin(ipAddr,
                                           nHttpPortNo,
                                           sAdminUsername,
                                           sAdminPassword,
                                           ref sUID,
                                           bHttps);

                    // On failure, the scheme and the shared port field both return to plain HTTP
                    // before the retry, so later steps and logouts use the HTTP port. With
                    // m_nHttpPortNo 80 and httpsPortNo 443, a failed HTTPS login on 443 is retried
                    // over HTTP on 80.
                    if (DeviceCtrl.IsSuccess(retValue) == false)
                    {
                        bHttps = false;
                        m_nHttpPortNo = http_port_no;    // セッション確立はhttp_portの値をここから使うためhttp/httpsどちらの場合でも入れ替える。

                        string strPassword = m_strAdminPassword;
                        string strUserName = m_strAdminUserName;
                        int nDefaultPort = http_port_no;

                        retValue = DLogin(ipAddr,
                                               nDefaultPort,
                                               strUserName,
                                               strPassword,
                                               ref sUID,
                                               false);
                        if (DeviceCtrl.IsSuccess(retValue) == false)
                        {
                            // 設定ファイル用の利用中UID取得に失敗しました.
                            throw new AdminConsoleException(retValue);
                        }
                    }

                    //Httpに対する処理
                    oProtocol = CreateHttpCtrl();

                    // HostAddressHttps is set only for HTTPS, from the string form that ConvertIp
                    // gives for the address bytes.
                    if (bHttps == true)
                    {
                        oProtocol.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
                    }

                    // Uses the standard DeviceCtrl timeouts, unlike the upload path, whose timeout
                    // depends on the file.
                    oProtocol.TimeoutSend = DeviceCtrl.HttpSendTimeout;
                    oProtocol.TimeoutRecv = DeviceCtrl.HttpRecvTimeout;

                    cFile = new FileCtrl();

                    int iRet = -1;

                    // First request: the face-data export, which carries the login UID in its
                    // query string.
                    oWebResult = oProtocol.HttpGet(string.Format("/cgi-bin/facebinexport.cgi?UID={0:s}", sUID),
                                            StdProtocolCommon.ResponseTypes.Safety);

                    // A non-success status stops the whole download with 6016 and the status as
                    // detail, so the second request is never sent.
                    if (oProtocol.IsSuccess(oWebResult.StatusCode) == false)
                    {
                        throw new AdminConsoleException(
                                        DeviceCtrl.MakeDllRetCode(error: 6016,
                                                                  errDetail: oWebResult.StatusCode));
                    }

                    // Face data is saved under the caller's name without its extension, plus a
                    // suffix. For strWinSaveFileName "site.dat" the file is site_face.nsb when
                    // DeviceCtrlFailOverState is 0 and site_face.bin otherwise.
                    sWinSaveFile = Path.GetFileNameWithoutExtension(strWinSaveFileName);

                    //.binファイル
                    if ((null != oWebResult.ResponseByteArray) && (oWebResult.ContentType == "application/octet-stream"))
                    {
                        sExtension = string.Empty;

                        if (DeviceCtrl.DeviceCtrlFailOverState == 0)
                        {
                            sExtension = "_face.nsb";
                        }
                        else
                        {
                            sExtension = "_face.bin";
                        }
                        iRet = cFile.Save(oWebResult.ResponseByteArray, Path.Combine(strWinSavePath, sWinSaveFile + sExtension));

                        // Save errors use the same 6016 code, with FileCtrl's detail in place of
                        // an HTTP status.
                        if (FileCtrl.IsSuccess(iRet) == false)
                        {
                            throw new AdminConsoleException(
                                            DeviceCtrl.MakeDllRetCode(error: 6016,
                                                                      errDetail: FileCtrl.GetDllErrDetail(iRet)));
                        }
                    }

                    cFile = new FileCtrl();

                    iRet = -1;

                    // Second request: the setup binary itself, with no UID in the query;
                    // string.Format with no arguments returns the literal path.
                    oWebResult = oProtocol.HttpGet(string.Format("/cgi-bin/setbindl.cgi"),
                                            StdProtocolCommon.ResponseTypes.Safety);

                    if (oProtocol.IsSuccess(oWebResult.StatusCode) == false)
                    {
                        throw new AdminConsoleException(
                                        DeviceCtrl.MakeDllRetCode(error: 6016,
                                                                  errDetail: oWebResult.StatusCode));
                    }

                    // The setup file keeps the caller's full name with its extension, e.g.
                    // site.dat, in the same folder as the face file.
                    sWinSaveFile = Path.GetFileName(strWinSaveFileName);

                    //.binファイル
                    if ((null != oWebResult.ResponseByteArray) && (oWebResult.ContentType == "application/octet-stream"))
                    {
                        // Same content-type rule as the face file: any other response is skipped
                        // silently.
                        iRet = cFile.Save(oWebResult.ResponseByteArray, Path.Combine(strWinSavePath, sWinSaveFile));

                        if (FileCtrl.IsSuccess(iRet) == false)
                        {
                            throw new AdminConsoleException(
                                            DeviceCtrl.MakeDllRetCode(error: 6016,
                                                                      errDetail: FileCtrl.GetDllErrDetail(iRet)));
                        }
                    }

                    // Normal logout uses the current m_nHttpPortNo, which matches the login that
                    // succeeded, and the address from IPv4Addr; its result is not checked before
                    // success is reported.
                    int iHttpPortNo = m_nHttpPortNo;
                    Logout(this.IPv4Addr, iHttpPortNo, sUID, bHttps);
                    retValue = DeviceCtrl.MakeDllRetCode(error: DeviceCtrl.DLL_RET_SUCCESS, errDetail: DeviceCtrl.DLL_RET_SUCCESS);
                }
                catch (AdminConsoleException ex)
                {
                    // Errors thrown on purpose above carry their packed code, which becomes the
                    // return value.
                    SharedInstance.AppLog.Write(ex.ToString());
                    retValue = ex.ErrorCode;
                }
                catch (Exception ex)
                {
                    SharedInstance.AppLog.Write(ex.ToString());
                    // Any other exception type is logged and mapped to 5006/5002.
                    retValue = DeviceCtrl.MakeDllRetCode(error: 5006, errDetail: 5002);
                }
                finally
                {
                    // Failure paths still attempt a logout, even when the error came before login,
                    // using whatever sUID holds at that point.
                    if (DeviceCtrl.IsSuccess(retValue) == false)
                    {
                        int iHttpPortNo = m_nHttpPortNo;
                        Logout(this.IPv4Addr, iHttpPortNo, sUID, bHttps);
                    }
                    // Always restores the port saved on entry, so the HTTPS override ends with
                    // this call whether it succeeds or fails.
                    m_nHttpPortNo = http_port_no;
                }
            }
            return retValue;
        }

        /// <summary>ログ収集コマンドを作成します。</summary>
        /// <remarks>
        /// トレース収集コマンドリストが下記
        /// killallcv、dmesg、ps_al、dump
        /// バインダリ収集コマンドリストが下記
        /// mntPatchEtc_files、mntPatchEtc_filesShmto、mntPatchEtc_filesShmtoLog、
        /// mntSetup、varLog、tmpDecdata、tmp、tmpResults、mntPatchEtc_filesMaincore
        /// CSVファイル命令群が下記
        /// AIアラーム実行ログ、録画中/録画開始時刻を取得、ASとのネゴ状態を取得
        ///</remarks>
        protected override void CreateCGILogInformation()
        {
            // Starts from the entries built by the base CreateLogInformation and appends the NX100
            // entries after them, in the order written here.
            base.CreateLogInformation();

            // ==== トレース取得（Linux系の設定ファイルを見に行くコマンド） ====
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/cv.cgi?CMD=killallcv",
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "Response.txt", RetValErr.eErrClasses.RecCtrlTrace));

            // The four cv.cgi trace commands all name Response.txt as their output file.
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/cv.cgi?CMD=dmesg",
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "Response.txt", RetValErr.eErrClasses.RecCtrlTrace));

            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/cv.cgi?CMD=ps_al",
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "Response.txt", RetValErr.eErrClasses.RecCtrlTrace));

            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/cv.cgi?CMD=dump",
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "Response.txt", RetValErr.eErrClasses.RecCtrlTrace));

            // NX100 固有のディレクトリを追加
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_files",
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "mntPatchEtc_files.bin", RetValErr.eErrClasses.RecCtrlTrace));

            // Each filesdl.cgi entry fetches one device path and names its output after the PATH
            // value plus .bin; for example, PATH=varLog gives varLog.bin.
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_filesMaincore",
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "mntPatchEtc_filesMaincore.bin", RetValErr.eErrClasses.RecCtrlTrace));

            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_filesShmto",
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "mntPatchEtc_filesShmto.bin", RetValErr.eErrClasses.RecCtrlTrace));

            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_filesShmtoLog",
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "mntPatchEtc_filesShmtoLog.bin", RetValErr.eErrClasses.RecCtrlTrace));

            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=mntSetup",
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "mntSetup.bin", RetValErr.eErrClasses.RecCtrlTrace));

            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=varLog",
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "varLog.bin", RetValErr.eErrClasses.RecCtrlTrace));

            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=tmpDecdata",
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "tmpDecdata.bin", RetValErr.eErrClasses.RecCtrlTrace));

            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=tmp",
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "tmp.bin", RetValErr.eErrClasses.RecCtrlTrace));

            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/filesdl.cgi?PATH=tmpResults",
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "tmpResults.bin", RetValErr.eErrClasses.RecCtrlTrace));

            // The face alarm log carries its own error class instead of RecCtrlTrace.
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/facealarmlogdl.cgi",
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "facealarmlog.csv", RetValErr.eErrClasses.RecCtrlFaceAlarmLog));

            string sStartTime;
            string sEndTime;

            // The statistics window is fixed when this list is built: it starts at local now and
            // ends ten seconds later, both as yyMMddHHmmss. A start ending in 235955 gives an end
            // ending in 000005 on the next day, so the window can cross a date boundary.
            DateTime dTimeTemp = DateTime.Now;

            sStartTime = dTimeTemp.ToString("yyMMddHHmmss");
            
            dTimeTemp = dTimeTemp + new TimeSpan(0, 0, 10);

            sEndTime = dTimeTemp.ToString("yyMMddHHmmss");

            // The UID stays as a {0:s} placeholder in the path, while both times are joined into
            // it. The output name is prefixed with the start time, and this is the only entry in
            // this method read as SafetyString.
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/statistics_csvdl.cgi?UID={0:s}&BASECH=0"
                                                        + "&STARTTIME=" + sStartTime + "&ENDTIME=" + sEndTime,
                                                StdProtocolCommon.ResponseTypes.SafetyString,
                                                sStartTime + "_statistics.csv", RetValErr.eErrClasses.RecCtrlStatisticsLog));

            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/as_getinfo.cgi?FILE=2",
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "as_getinfo.html", RetValErr.eErrClasses.RecCtrlAsGetInfoHtml));

            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/recordedtime.cgi",
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "recordedtime.html", RetValErr.eErrClasses.RecCtrlRecordedtimeHtml));

            // The six-character TEMP value from StdProtocolCommon.CreateRandString is drawn once
            // per call of this method, so it is fixed in the stored URL for as long as the list is
            // kept.
            string sTemp = StdProtocolCommon.CreateRandString(6);

            // Like the statistics entry, this path keeps a {0:s} UID placeholder instead of a UID
            // value.
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed,
                                                "/cgi-bin/hdrctl.cgi?UID={0:s}&HTML=version.html&TEMP=" + sTemp,
                                                StdProtocolCommon.ResponseTypes.Safety,
                                                "version.html", RetValErr.eErrClasses.RecCtrlUpdaterVersionHtml));
        }
    }
}
