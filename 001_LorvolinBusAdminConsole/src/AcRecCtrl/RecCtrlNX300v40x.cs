/*
 * Specializes an inherited recorder controller for one device model. It points the setup-file
 * fields at a memory-card folder and two file names. It adds CGI routes for uploading setup or
 * group files, downloading setup, face and group files, and listing log sources. The upload and
 * download routes first log in over HTTPS when an HTTPS port is given and retry over plain HTTP if
 * that login fails. They then make their CGI calls and log out. Requests that do not qualify for a
 * CGI route are handed to the inherited implementations. The download route overwrites the shared
 * m_nHttpPortNo field for the session and restores it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    /// <summary>
    /// Extends RecCtrlNX300v10x. The upload and download overrides defer to the inherited behavior
    /// when their CGI condition is not met.
    /// </summary>
    public class RecCtrlNX300v40x : RecCtrlNX300v10x
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public RecCtrlNX300v40x()
        {
            // bSuccess stays false only if an assignment below throws. In that case the finally
            // block disposes the partly built object before the exception propagates.
            var bSuccess = false;
            try
            {

                // These fields are read by inherited setup-file handling. The new-file name
                // matches the device-side target name that UploadProperty uses for .BIN uploads.
                m_SetupFolerName = "/user/HDR/USER_DATA";
                m_CurSetupFileName = "nx300set.bin";
                m_NewSetupFileName = "nx300save.bin";

                bSuccess = true;
            }
            finally
            {
                if(!bSuccess)
                {
                    Dispose(true);
                }
            }
        }


        /// <summary>
        /// カメラの設定情報ファイルを取得する
        /// メモリーカードから取得します。
        /// </summary>
        /// <param name="ipAddr">設定するIPアドレス</param>
        /// <param name="strWinSavePath">PCのパス名</param>
        /// <param name="winSaveFileName">PCのパスのファイル名</param>
        /// <param name="httpsPortNo">HTTPSのポート番号</param>
        /// <param name="bHttps">Https通信用のフラグ（trueはhttps通信）</param>
        /// <param name="bCGIDownload">CGI使用してダウンロードするかのフラグ（trueは使用する）</param>
        /// <returns>0を返す時は正常終了。それ以外はエラー情報。</returns>
        public override int DownloadSetupFile_Https(
            System.Net.IPAddress ipAddr
          , string strWinSavePath
          , string[] winSaveFileName
          , bool bHttps
          , bool bCGIDownload
          , int httpsPortNo)
        {
            // Passes false for keeping the FTP port open, and a local UID variable, so the session
            // ID from the login never reaches the caller.
            string strUID = null;
            return DownloadSetupFile(ipAddr, strWinSavePath, winSaveFileName, false, ref strUID, bHttps, bCGIDownload, httpsPortNo);
        }

        /// <summary>
        /// カメラのバージョンアップファイルを取得する
        /// カメラからCGI とFTPにより取得したバージョンアップファイルを
        /// アップロードします。
        /// </summary>
        /// <param name="iPAddr">デバイスのIPアドレス</param>
        /// <param name="httpPortNo">HTTPポート番号</param>
        /// <param name="ftpPortNo">FTPポート番号</param>
        /// <param name="userName">登録ユーザー名</param>
        /// <param name="password">登録パスワード</param>
        /// <param name="uploadFileName">アップロードするファイル名</param>
        /// <param name="modelName">モデル名を指定します。</param>
        /// <param name="getInfo">バージョンアップに必要な情報</param>
        /// <param name="bHttps">Https通信用のフラグ（trueはhttps通信）</param>
        /// <param name="httpsPortNo">HTTPSのポート番号</param>
        /// <returns>0を返す時は正常終了。それ以外はエラー情報。</returns>
        public override int UploadProperty(
          IPAddress iPAddr
          , int httpPortNo
          , int ftpPortNo
          , string userName
          , string password
          , string uploadFileName
          , string modelName
          , ref DeviceCtrl.StGetInfo getInfo
          , bool bHttps
          , int httpsPortNo)
        {
            int ret;
            object[] urlPara;
            int nRet;
            string strUID = null;

            // Without the CGI flag in getInfo, the whole request goes to the base class before any
            // check here runs.
            if(!getInfo.cgiLogDownload)
            {
                return base.UploadProperty(iPAddr, httpPortNo, ftpPortNo, userName, password, uploadFileName, modelName, ref getInfo,
                    bHttps, httpsPortNo);
            }

            // This null check runs only on the CGI route, because the flag test above returns
            // first.
            if(null == iPAddr)
            {
                throw new ArgumentNullException("ipAddr");
            }

            //拡張子取得
            string ext = Path.GetExtension(uploadFileName);
            WebResult wr = null;
            // Only .GRP and .BIN take the CGI route, compared after ToUpper so case does not
            // matter. For example "a.bin" qualifies, while "a.txt" or a name with no extension (an
            // empty ext) goes to the base.
            if((ext.ToUpper() != ".GRP") && (ext.ToUpper() != ".BIN"))
            {
                return base.UploadProperty(iPAddr, httpPortNo, ftpPortNo, userName, password, uploadFileName, modelName, ref getInfo,
                    bHttps, httpsPortNo);
            }

            // Records the target address in the shared field before any connection is made.
            m_IPAddress = iPAddr;
            int activePort;
            List<HttpContent> contents;
            string defTargetFile; //送信元のファイル名
            string uploadTarget; //送信先のファイル名
            ProtocolHttp httpCtrl;
            ProtocolHttp _httpCtrl;

            // A nonzero httpsPortNo forces HTTPS whatever bHttps was. For example, httpPortNo 80
            // with httpsPortNo 443 gives activePort 443. With httpsPortNo 0 the caller's bHttps is
            // kept and activePort stays the HTTP port.
            activePort = httpPortNo;
            if(0 != httpsPortNo)
            {
                bHttps = true;
                activePort = httpsPortNo;
            }

            strUID = null;
            // The first login uses activePort. If it fails, one retry goes over plain HTTP on
            // httpPortNo, and a second failure throws AdminConsoleException with the login code.
            // Clearing bHttps makes the later reload and logout use HTTP as well.
            ret = DLogin(iPAddr, activePort, userName, password, ref strUID, bHttps);
            if(!DeviceCtrl.IsSuccess(ret))
            {
                bHttps = false;
                ret = DLogin(iPAddr, httpPortNo, userName, password, ref strUID, bHttps);
                if(!DeviceCtrl.IsSuccess(ret))
                {
                    throw new AdminConsoleException(ret);
                }

                httpCtrl = new ProtocolHttp(iPAddr, httpPortNo, userName, password);
            }
            else
            {
                // After a successful first login, the client is built on activePort and, for
                // HTTPS, is given the dotted address string as its HTTPS host.
                if(bHttps)
                {
                    _httpCtrl = new ProtocolHttp(iPAddr, activePort, userName, password);
                    httpCtrl = _httpCtrl;

                    if(bHttps)
                    {
                        _httpCtrl.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                    }
                }
                else
                {
                    httpCtrl = new ProtocolHttp(iPAddr, httpPortNo, userName, password);
                }
            }

            //送信タイムアウト時間算出
            httpCtrl.TimeoutSend = CalculateVersionUpSendTimeout(uploadFileName);
            httpCtrl.TimeoutRecv = httpCtrl.TimeoutSend;

            // The device-side field and file name are fixed by the extension alone. .BIN maps to
            // NX300SAVE_BIN/nx300save.bin, and anything else here (.GRP) maps to
            // RECGROUP_BIN/recgroup.bin, whatever the local file is called.
            if(ext.ToUpper() == ".BIN")
            {
                uploadTarget = "NX300SAVE_BIN";
                defTargetFile = "nx300save.bin";
            }
            else //".GRP"
            {
                uploadTarget = "RECGROUP_BIN";
                defTargetFile = "recgroup.bin";
            }

            // Posts one unencrypted file part whose data is read from uploadFileName, and asks for
            // the response to be parsed as XML.
            contents = new List<HttpContent>();
            contents.Add(new HttpContent(ProtocolHttp.ContentType.FILE, uploadTarget, defTargetFile, ProtocolHttp.EncryptType.NONE));
            wr = httpCtrl.HttpPostSetData("/cgi-bin/fileupload.cgi",
                new ReadOnlyCollection<HttpContent>(contents), uploadFileName, ProtocolHttp.ResponseTypes.XML);

            // On an HTTP failure it logs the file name, address and status, logs out on the port
            // used for login, then throws code 6019 combined with the HTTP status.
            if(!httpCtrl.IsSuccess(wr.StatusCode))
            {
                SharedInstance.AppLog.Write(string.Format(null, "Error : Upload {0:s}. ip:{1:s} HttpState:{2:d}",
                    Path.GetFileName(uploadFileName), ConvertIp.ToString(iPAddr.GetAddressBytes()), wr.StatusCode));
                Logout(iPAddr, bHttps ? activePort : httpPortNo, strUID, bHttps);
                throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(6019, wr.StatusCode));
            }

            //レコーディング設定ファイルの場合
            if(IsSetupBinFile(uploadFileName))
            {
                urlPara = new object[2];
                urlPara[0] = strUID;

                // The second reload parameter is the UploadCam[2] flag, placed after the session
                // UID.
                if(!DeviceCtrl.UploadCam[2])
                {
                    urlPara[1] = false; //使い先無し
                }
                else
                {
                    urlPara[1] = true; //バックアップ先へ保存を促す
                }

                // ReloadSetupFile takes the address in integer form. The port follows whichever
                // protocol the login ended up using.
                nRet = ConvertIp.ToInt(iPAddr);
                if(!bHttps)
                {
                    ret = ReloadSetupFile(nRet, httpPortNo, userName, password, urlPara, false);
                }
                else
                {
                    ret = ReloadSetupFile(nRet, activePort, userName, password, urlPara, bHttps);
                }
            }

            // Logout always runs once the upload succeeds. Its result is kept in nRet, apart from
            // the reload result in ret.
            if(!bHttps)
            {
                nRet = Logout(iPAddr, httpPortNo, strUID, bHttps);
            }
            else
            {
                nRet = Logout(iPAddr, activePort, strUID, bHttps);
            }

            // A failed reload is returned as is, after the logout has already run.
            if(!DeviceCtrl.IsSuccess(ret))
            {
                SharedInstance.AppLog.Write(string.Format(null, "Err: Reload request for setup file. IP:{0:s} ret:={1:d}", ConvertIp.ToString(iPAddr.GetAddressBytes()), ret));
                return ret;
            }

            // With UploadCam[2] set, the result is success whatever the logout returned. Otherwise
            // a failed logout code is returned, and success is returned if the logout succeeded.
            if(DeviceCtrl.UploadCam[2])
            {
                if(!DeviceCtrl.IsSuccess(nRet))
                {
                    ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
                }
                else
                {
                    ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
                }
            }
            else
            {
                if(!DeviceCtrl.IsSuccess(nRet))
                {
                    ret = nRet;
                }
                else
                {
                    ret = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
                }
            }

            return ret;
        }


        /// <summary>
        /// カメラの設定情報ファイルを取得する
        /// バックアップメモリカードから取得します。
        /// </summary>
        /// <param name="ipAddr">設定するIPアドレス</param>
        /// <param name="strWinSavePath">PCのパス名</param>
        /// <param name="winSaveFileName">PCのパスのファイル名</param>
        /// <param name="bKeepOpenFtpPort">FTPポートをOpenTimeoutの時間維持するフラグ（trueはそのまま）</param>
        /// <param name="bCGIDownload">CGI使用してダウンロードするかのフラグ（trueは使用する）</param>
        /// <returns>0を返す時は正常終了。それ以外はエラー情報。</returns>
        protected int DownloadSetupFile(
                System.Net.IPAddress ipAddr
              , string strWinSavePath
              , string[] winSaveFileName
              , bool bKeepOpenFtpPort
              , bool bHttps
              , bool bCGIDownload
              , int httpsPortNo)
        {
            // Same as the ref overload, but the session UID is kept in a local variable and
            // dropped.
            string strUID = null;
            return DownloadSetupFile(ipAddr, strWinSavePath, winSaveFileName, bKeepOpenFtpPort, ref strUID, bHttps, bCGIDownload, httpsPortNo);
        }


        /// <summary>
        /// カメラの設定情報ファイルを取得する
        /// バックアップメモリカードから取得します。
        /// </summary>
        /// <param name="strUID">ログインユーザーID</param>
        /// <param name="ipAddr">設定するIPアドレス</param>
        /// <param name="strWinSavePath">PCのパス名</param>
        /// <param name="winSaveFileName">PCのパスのファイル名</param>
        /// <param name="bKeepOpenFtpPort">FTPポートをOpenTimeoutの時間維持するフラグ（trueはそのまま）</param>
        /// <param name="bCGIDownload">CGI使用してダウンロードするかのフラグ（trueは使用する）</param>
        /// <returns>0を返す時は正常終了。それ以外はエラー情報。</returns>
        protected int DownloadSetupFile(
                System.Net.IPAddress ipAddr
              , string strWinSavePath
              , string[] winSaveFileName
              , bool bKeepOpenFtpPort
              , ref string strUID
              , bool bHttps
              , bool bCGIDownload
              , int httpsPortNo)
        {
            int nRet = 0;

            // Non-CGI requests go to the inherited six-argument overload, with the same UID
            // reference.
            if(!bCGIDownload)
            {
                return DownloadSetupFile(ipAddr, strWinSavePath, winSaveFileName, bKeepOpenFtpPort, ref strUID, bHttps);
            }

            ProtocolHttp httpCtrl = null;
            string strFilePath = string.Empty;
            FileCtrl fileCtrl = null;
            WebResult wr = null;
            string strSrc = null;
            string strUser = null;
            string strPass = null;
            string strTarget;
            int nSetupBackUpHttpPortNo;
            int _nHttpPortNo;

            string strFacefilePath = string.Empty;

            // Saves the current port so the finally block can put it back, because an HTTPS port
            // may overwrite m_nHttpPortNo below.
            nSetupBackUpHttpPortNo = m_nHttpPortNo;

            try
            {
                // Each argument failure throws 5006/5001 into the catch below, which turns it into
                // the return value, so no exception leaves the method for these.
                if(string.IsNullOrEmpty(strWinSavePath))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
                }

                if(!Directory.Exists(strWinSavePath))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
                }

                if(null == ipAddr)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
                }

                // IPv4 addresses are checked with CheckParam.IpValid. IPv6 passes without that
                // check, and any other family gives 5006/-996.
                if(System.Net.Sockets.AddressFamily.InterNetwork == ipAddr.AddressFamily)
                {
                    if(0 != CheckParam.IpValid((int)ipAddr.Address, 0, 0, 1))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
                    }
                }
                else if(System.Net.Sockets.AddressFamily.InterNetworkV6 != ipAddr.AddressFamily)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, -996));
                }

                m_IPAddress = ipAddr;
                strFilePath = null;

                // A nonzero HTTPS port replaces m_nHttpPortNo for this session and forces HTTPS.
                if(0 != httpsPortNo)
                {
                    bHttps = true;
                    m_nHttpPortNo = httpsPortNo;
                }

                // ログイン
                strSrc = m_strAdminPassword;
                strUser = m_strAdminUserName;
                _nHttpPortNo = m_nHttpPortNo;
                // DLogin writes the session UID into strFilePath. That value is later placed in
                // the face export query and passed to every Logout call.
                nRet = DLogin(ipAddr, _nHttpPortNo, strUser, strSrc, ref strFilePath, bHttps);
                if(!DeviceCtrl.IsSuccess(nRet)) // ログインエラーの場合
                {
                    //Https通信NGなので、HTTPで再度トライ
                    bHttps = false;

                    //HTTP用ポート番号に戻す
                    m_nHttpPortNo = nSetupBackUpHttpPortNo;

                    strPass = m_strAdminPassword;
                    strUser = m_strAdminUserName;
                    _nHttpPortNo = nSetupBackUpHttpPortNo;
                    // The retry uses the saved HTTP port. A second failure throws with the login
                    // code.
                    nRet = DLogin(ipAddr, nSetupBackUpHttpPortNo, strUser, strPass, ref strFilePath, bHttps);
                    if(!DeviceCtrl.IsSuccess(nRet))
                    {
                        throw new AdminConsoleException(nRet);
                    }
                }

                // The client is created after the port field has settled. With HTTPS on, it gets
                // the dotted address string as its HTTPS host.
                httpCtrl = CreateHttpCtrl();
                if(bHttps)
                {
                    httpCtrl.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
                }

                httpCtrl.TimeoutSend = DeviceCtrl.HttpSendTimeout;
                httpCtrl.TimeoutRecv = DeviceCtrl.HttpRecvTimeout;

                // 顔照合ファイルのダウンロード
                fileCtrl = new FileCtrl();

                // The face export query carries the session UID. A failed status throws 6016
                // combined with that status.
                wr = httpCtrl.HttpGet(string.Format(null, "/cgi-bin/facebinexport.cgi?UID={0:s}", strFilePath), ProtocolHttp.ResponseTypes.NONE);
                if(!httpCtrl.IsSuccess(wr.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(6016, wr.StatusCode));
                }

                // The face file name is the first save name without its extension plus a suffix.
                // For example, "cam1.bin" becomes "cam1_face.nsb" when DeviceCtrlFailOverState is
                // 0 and "cam1_face.bin" otherwise.
                strTarget = Path.GetFileNameWithoutExtension(winSaveFileName[0]);

                // Data is written only when a body exists and the content type is exactly
                // application/octet-stream. Otherwise this step is skipped and the method goes on
                // without error.
                if((null != wr.ResponseByteArray) && (wr.ContentType == "application/octet-stream"))
                {
                    strFacefilePath = string.Empty;
                    if((DeviceCtrl.DeviceCtrlFailOverState == 0))
                    {
                        strFacefilePath = "_face.nsb";
                    }
                    else
                    {
                        strFacefilePath = "_face.bin";
                    }

                    nRet = fileCtrl.Save(wr.ResponseByteArray, Path.Combine(strWinSavePath, strTarget + strFacefilePath));
                    if(!FileCtrl.IsSuccess(nRet))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(6016, FileCtrl.GetDllErrDetail(nRet)));
                    }
                }

                // 設定ファイルのダウンロード
                fileCtrl = new FileCtrl();
                // The setup file is saved under the file-name part of winSaveFileName[0] inside
                // strWinSavePath, so any folder in that name is dropped. For example,
                // "sub\cam1.bin" is written as strWinSavePath\cam1.bin.
                wr = httpCtrl.HttpGet("/cgi-bin/setbindl.cgi", ProtocolHttp.ResponseTypes.NONE);
                if(!httpCtrl.IsSuccess(wr.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(6016, wr.StatusCode));
                }

                strTarget = Path.GetFileName(winSaveFileName[0]);

                if((null != wr.ResponseByteArray) && (wr.ContentType == "application/octet-stream"))
                {
                    nRet = fileCtrl.Save(wr.ResponseByteArray, Path.Combine(strWinSavePath, strTarget));
                    if(!FileCtrl.IsSuccess(nRet))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(6016, FileCtrl.GetDllErrDetail(nRet)));
                    }
                }

                // The group file is fetched only when a second name is given. An array with fewer
                // than two entries throws IndexOutOfRangeException here, which the general catch
                // maps to 5006/5002.
                if(!string.IsNullOrEmpty(winSaveFileName[1]))
                {
                    // バックアップファイルのダウンロード
                    fileCtrl = new FileCtrl();
                    wr = httpCtrl.HttpGet("/cgi-bin/recgpdl.cgi", ProtocolHttp.ResponseTypes.NONE);
                    if(!httpCtrl.IsSuccess(wr.StatusCode))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(6016, wr.StatusCode));
                    }

                    strTarget = Path.GetFileName(winSaveFileName[1]);

                    if((null != wr.ResponseByteArray) && (wr.ContentType == "application/octet-stream"))
                    {
                        nRet = fileCtrl.Save(wr.ResponseByteArray, Path.Combine(strWinSavePath, strTarget));
                        if(!FileCtrl.IsSuccess(nRet))
                        {
                            throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(6016, FileCtrl.GetDllErrDetail(nRet)));
                        }
                    }
                }

                // On the success path it logs out on the current port field, which is the HTTPS
                // port if one was set. The logout result is not checked.
                _nHttpPortNo = m_nHttpPortNo;
                Logout(IPv4Addr, _nHttpPortNo, strFilePath, bHttps);
                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
            }
            catch(AdminConsoleException ace)
            {
                SharedInstance.AppLog.Write(ace.ToString());
                nRet = ace.ErrorCode;
            }
            catch(Exception exc)
            {
                SharedInstance.AppLog.Write(exc.ToString());
                nRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                // Any failure triggers a logout attempt. The port field is restored in every case,
                // so callers see m_nHttpPortNo unchanged.
                if(!DeviceCtrl.IsSuccess(nRet))
                {
                    _nHttpPortNo = m_nHttpPortNo;
                    Logout(IPv4Addr, _nHttpPortNo, strFilePath, bHttps);
                }
                m_nHttpPortNo = nSetupBackUpHttpPortNo;
            }

            return nRet;
        }

        /// <summary>
        /// カメラログ作成
        /// Camera 個別。複数台存在する場合は継承して作成
        /// </summary>
        protected override void CreateCGILogInformation()
        {
            //共通
            base.CreateLogInformation();

            string strFrom;
            string strTo;

            // The base entries are added first, then these. Each entry pairs a CGI path with a
            // local output name, a response type and an error class, and several share
            // "Response.txt" as their output name.
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/cv.cgi?CMD=killallcv", ProtocolHttp.ResponseTypes.NONE, "Response.txt", RetValErr.eErrClasses.FIX_CGI_TEXT_RES_FILE));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/cv.cgi?CMD=dmesg", ProtocolHttp.ResponseTypes.NONE, "Response.txt", RetValErr.eErrClasses.FIX_CGI_TEXT_RES_FILE));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/cv.cgi?CMD=ps_al", ProtocolHttp.ResponseTypes.NONE, "Response.txt", RetValErr.eErrClasses.FIX_CGI_TEXT_RES_FILE));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/cv.cgi?CMD=dump", ProtocolHttp.ResponseTypes.NONE, "Response.txt", RetValErr.eErrClasses.FIX_CGI_TEXT_RES_FILE));

            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_files", ProtocolHttp.ResponseTypes.NONE, "mntPatchEtc_files.bin", RetValErr.eErrClasses.FIX_CGI_TEXT_RES_FILE));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_filesMaincore", ProtocolHttp.ResponseTypes.NONE, "mntPatchEtc_filesMaincore.bin", RetValErr.eErrClasses.FIX_CGI_TEXT_RES_FILE));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_filesShmto", ProtocolHttp.ResponseTypes.NONE, "mntPatchEtc_filesShmto.bin", RetValErr.eErrClasses.FIX_CGI_TEXT_RES_FILE));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=mntPatchEtc_filesShmtoLog", ProtocolHttp.ResponseTypes.NONE, "mntPatchEtc_filesShmtoLog.bin", RetValErr.eErrClasses.FIX_CGI_TEXT_RES_FILE));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=mntSetup", ProtocolHttp.ResponseTypes.NONE, "mntSetup.bin", RetValErr.eErrClasses.FIX_CGI_TEXT_RES_FILE));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=varLog", ProtocolHttp.ResponseTypes.NONE, "varLog.bin", RetValErr.eErrClasses.FIX_CGI_TEXT_RES_FILE));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=tmpDecdata", ProtocolHttp.ResponseTypes.NONE, "tmpDecdata.bin", RetValErr.eErrClasses.FIX_CGI_TEXT_RES_FILE));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=tmp", ProtocolHttp.ResponseTypes.NONE, "tmp.bin", RetValErr.eErrClasses.FIX_CGI_TEXT_RES_FILE));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/filesdl.cgi?PATH=tmpResults", ProtocolHttp.ResponseTypes.NONE, "tmpResults.bin", RetValErr.eErrClasses.FIX_CGI_TEXT_RES_FILE));
            m_LogInfoList.Add(new LogInfoHttp(LogInfoHttp.CGITypes.Fixed, "/cgi-bin/facealarmlogdl.cgi", ProtocolHttp.ResponseTypes.NONE, "facealarmlog.csv", RetValErr.eErrClasses.FIX_CGI_FLOWINLOG_FILE));

            // The statistics window runs from now to ten seconds later, with both ends as
            // yyMMddHHmmss stamps. A start at second 55 ends at second 05 of the next minute. The
            // start stamp also prefixes the CSV name.
            DateTime dtNow = DateTime.Now;
            strFrom = dtNow.ToString("yyMMddHHmmss");
            strTo = dtNow.AddSeconds(10).ToString("yyMMddHHmmss");
            // The UID={0:s} placeholder stays unfilled in this path string.
            m_LogInfoList.Add(new LogInfoHttp(
                LogInfoHttp.CGITypes.Fixed,
                "/cgi-bin/statistics_csvdl.cgi?"
                    + "UID={0:s}&BASECH=0&STARTTIME=" + strFrom + "&ENDTIME=" + strTo,
                ProtocolHttp.ResponseTypes.XML,
                strFrom + "_statistics.csv",
                RetValErr.eErrClasses.FIX_CGI_STATISTICSALLLOG_FILE
               )
            );

            m_LogInfoList.Add(new LogInfoHttp(
                LogInfoHttp.CGITypes.Fixed,
                "/cgi-bin/as_getinfo.cgi?FILE=2",
                ProtocolHttp.ResponseTypes.NONE,
                "as_getinfo.html",
                RetValErr.eErrClasses.OTHERS_LOG_FILE
               )
            );

            m_LogInfoList.Add(new LogInfoHttp(
                 LogInfoHttp.CGITypes.Fixed,
                 "/cgi-bin/recordedtime.cgi",
                 ProtocolHttp.ResponseTypes.NONE,
                 "recordedtime.html",
                 RetValErr.eErrClasses.SCHEDULING_RECORDING_HDR10
                )
            );

            // A six-character random string goes into the TEMP parameter, so the version page URL
            // differs each time the list is built.
            var strBrowserCacheRef = ProtocolHttp.CreateRandString(6);
            m_LogInfoList.Add(new LogInfoHttp(
                 LogInfoHttp.CGITypes.Fixed,
                 "/cgi-bin/hdrctl.cgi?UID={0:s}&HTML=version.html&TEMP=" + strBrowserCacheRef,
                 ProtocolHttp.ResponseTypes.NONE,
                 "version.html",
                 RetValErr.eErrClasses.PROTOCOL_VERSION_INFO_FILE
                )
            );

        }

    }
}
