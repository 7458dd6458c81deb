/*
 * Sends add-on application packages to a camera and downloads setup and scene files from it, with
 * every outcome turned into a DLL return code by MakeDllRetCode. UpdateKmsApplicationS2 builds a
 * ProtocolHttp client, stores it in the shared m_protocolHttp field, sizes its timeouts from the
 * package file and posts a multipart form. It then releases the ExecutiveParallel lock and sleeps
 * while the camera reboots. DownloadProperty and DownloadSceneProperty write the caller's
 * credentials and ports into instance fields and then call the virtual DownloadSetupFile and
 * DownloadSceneFile. In this class those two return a fixed code without any transfer. All four
 * public entry points catch exceptions and return a code instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
#pragma warning disable
namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    public partial class  CamCtrl : DeviceCtrl
    {

        /// <summary>
        /// Applicationのアップデートを行う
        /// </summary>
        /// <param name="iPAddr">カメラIPアドレス</param>
        /// <param name="nHttpPortNo">カメラポート番号</param>
        /// <param name="strUserName">カメラログインユーザー名</param>
        /// <param name="strPassword">カメラログインパスワード</param>
        /// <param name="strExtentionFile">Applicationのファイル名</param>
        /// <param name="bHttps">HTTPSかどうか</param>
        /// <param name="strInstallID">インストールID</param>
        public virtual int UpdateKmsApplicationS2(
            System.Net.IPAddress iPAddr,
            int nHttpPortNo,
            string strUserName,
            string strPassword,
            string strExtentionFile,
            bool bHttps,
            string strInstallID)
        {
            int nRetCode;
            // The address text is built before the try block so both catch blocks can include it
            // in their log lines.
            string strIP = ConvertIp.ToString(iPAddr.GetAddressBytes());
            try
            {
                // The ExecutiveParallel lock is held only for the upload. It is released before
                // the reboot wait, and the finally block releases it again only while
                // m_LockExecutiveParallel is still true, which covers a failure thrown before that
                // release.
                Lock(LockKids.ExecutiveParallel, true);
                DateTime base_UpdateKmsApplicationS2 = DateTime.Now;

                ProtocolHttp httpMaker = new ProtocolHttp(iPAddr, nHttpPortNo,
                        strUserName, strPassword);
                // The client is kept in the m_protocolHttp field rather than a local, so the rest
                // of this method works through the field and later reads of it see this camera's
                // connection.
                m_protocolHttp = httpMaker;
                if (bHttps == true)
                {
                    // For HTTPS only the host address used for HTTPS is set, to the same address
                    // text; the port passed to the constructor is still nHttpPortNo.
                    httpMaker.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                }
                int httpHttpState = -1;
                string httpResponse = string.Empty;
                // The send timeout comes from the package file, and the receive timeout is set to
                // the same value so the wait for the response is as long as the wait for the send.
                int SendTimeout = CalculateVersionUpSendTimeout(strExtentionFile);//可変タイムアウト
                m_protocolHttp.TimeoutSend = SendTimeout;//可変タイムアウト
                m_protocolHttp.TimeoutRecv = m_protocolHttp.TimeoutSend;//可変タイムアウト
                List<HttpContent> listContents = new List<HttpContent>();
                Debug.WriteLine(string.Format("IP:{0} Now Sending... new Application file! Send timeout:{1}", strIP, SendTimeout));
                // The file part carries only the file name without its directory, while the full
                // path strExtentionFile is passed separately to HttpPost, which reads the bytes
                // from it.
                listContents.Add(new HttpContent(
                                    ProtocolHttp.ContentType.File,
                                    "applicationPackage",
                                    Path.GetFileName(strExtentionFile),
                                    ProtocolHttp.EncryptType.NONE));
                // The install ID goes both into this text form field and into the log line below.
                listContents.Add(new HttpContent(
                                    ProtocolHttp.ContentType.Text,
                                    "InstallID",
                                    strInstallID,
                                    ProtocolHttp.EncryptType.NONE));
                strIP = ConvertIp.ToString(iPAddr.GetAddressBytes());
                SharedInstance.AppLog.Write(string.Format("IP:{0} after /cgi-bin/addon_update?InstallID={1}", strIP, strInstallID));
                nRetCode = m_protocolHttp.HttpPost(
                                    "/cgi-bin/addon_update",
                                    new ReadOnlyCollection<HttpContent>(listContents),
                                    strExtentionFile,
                                    ref httpHttpState,
                                    ref httpResponse);
                // A failed call whose return code is 500 is not thrown: the method goes on to the
                // reboot wait and returns the success code.
                if (m_protocolHttp.IsSuccess(nRetCode) == false)
                {
                    if (nRetCode != 500)
                    {
                        SharedInstance.AppLog.Write(string.Format(
                            "CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}",
                            m_protocolHttp.UriText,
                            @"upload",
                            httpHttpState,
                            httpResponse,
                            m_protocolHttp.LastOsError));
                        // The returned code pairs 28009 with the HTTP status from the camera's
                        // response rather than with a fixed detail code.
                        throw new AdminConsoleException(
                            MakeDllRetCode(
                            28009,
                            httpHttpState));
                    }
                }

                //アプリケーションファイル送信に要した時間を表示
                TimeSpan dt1 = DateTime.Now - base_UpdateKmsApplicationS2;
                DateTime now1 = DateTime.Now;
                Debug.WriteLine(string.Format("{0} IP:{1} アプリケーションファイル送信所要時間:{2}   Now waiting for reboot...", now1.ToString(), strIP, dt1.ToString()));

                // Releasing here lets other work run under ExecutiveParallel during the reboot
                // wait below.
                Lock(LockKids.ExecutiveParallel, false);
                //10秒待つ
                DateTime base_Reboot = DateTime.Now;
                base_UpdateKmsApplicationS2 = base_Reboot;
                // Blocks the calling thread for a fixed 10000 ms, about 10 seconds, without
                // polling whether the camera is back up.
                System.Threading.Thread.Sleep(10000);

                //10秒待ちに要した時間を表示
                TimeSpan dt2 = DateTime.Now - base_Reboot;
                DateTime now2 = DateTime.Now;
                Debug.WriteLine(string.Format("{0} IP:{1} アプリケーション更新に伴う、カメラの自発的再起動待ち所要時間:{2}",
                                                now2.ToString(), strIP, dt2.ToString()));

                nRetCode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                return nRetCode;
            }
            catch (AdminConsoleException aplExc)
            {
                // An AdminConsoleException already carries a composed code, such as the 28009 code
                // built above, so it is returned unchanged.
                nRetCode = aplExc.ErrorCode;
                Debug.WriteLine(string.Format("IP:{0} UpdateKmsApplicationError:{1}", strIP, aplExc.ToString()));
                SharedInstance.AppLog.Write(aplExc.ToString());
            }
            catch (Exception aplExcAll)
            {
                // Any other exception, for example one from file access or the HTTP layer, is
                // reported as 28009 with detail 28002.
                nRetCode = MakeDllRetCode(
                    28009,
                    28002);
                Debug.WriteLine(string.Format("IP:{0} UpdateKmsApplicationError:{1}", strIP, aplExcAll.ToString()));
                SharedInstance.AppLog.Write(aplExcAll.ToString());
            }
            finally
            {
                if (true == m_LockExecutiveParallel)
                {
                    Lock(LockKids.ExecutiveParallel, false);
                }
            }
            // Reached only from the catch paths, because the try block returns on its own.
            return nRetCode;
        }

        /// <summary>
        /// 様々なファイルをダウンロードする
        /// </summary>
        /// <param name="iPAddr">カメラIPアドレス</param>
        /// <param name="httpPortNo">カメラHTTPポート番号</param>
        /// <param name="ftpPortNo">カメラFTPポート番号</param>
        /// <param name="userName">カメラログインユーザー名</param>
        /// <param name="password">カメラログインパスワード</param>
        /// <param name="rootSavePath">保存ディレクトリ</param>
        /// <param name="modelName">モデル名</param>
        /// <param name="fileName">保存ファイル名</param>
        /// <param name="getInfo">ファイルの情報</param>
        /// <param name="bHttps">HTTPSかどうか</param>
        /// <param name="httpsPortNo">カメラHTTPSポート番号</param>
        public override int DownloadProperty(System.Net.IPAddress iPAddr,
                                             int httpPortNo,
                                             int ftpPortNo,
                                             string userName,
                                             string password,
                                             string rootSavePath,
                                             string modelName,
                                             ref string fileName,
                                             ref StGetInfo getInfo,
                                             bool bHttps,
                                             int httpsPortNo)
        {
            int dllReturnCode = 0;
            try
            {
                // These overwrite instance fields that other members of the class read, so the
                // last caller's credentials and ports stay on the object after the call.
                m_strAdminUserName = userName;
                m_strAdminPassword = password;
                m_nFtpPortNo = ftpPortNo;
                m_nHttpPortNo = httpPortNo;
                //ダウンロード開始
                string winSaveFileName = string.Format(
                    "{0:s}_{1:s}_v{2:s}",
                    getInfo.name,
                    ConvertIp.ToString(iPAddr.GetAddressBytes()),
                    getInfo.ver);
                //セットアップファイルの取得
                dllReturnCode = DownloadSetupFile(iPAddr,
                    rootSavePath,
                    winSaveFileName,
                    bHttps);
                // The save name has the form name_address_vversion. For example, getInfo.name
                // "cfg" and getInfo.ver "2.1" give "cfg_" followed by the address text and
                // "_v2.1". The helper's code is rethrown as-is when IsSuccess rejects it.
                if (!IsSuccess(dllReturnCode))
                {
                    throw new AdminConsoleException(dllReturnCode);
                }
                // On success the helper's own code is replaced by the fixed 5000/5000 code.
                dllReturnCode = MakeDllRetCode(
                    5000,
                    5000);
            }
            catch (AdminConsoleException ace)
            {
                Debug.WriteLine(ace.ToString());
                // The code from the helper, or from any AdminConsoleException, becomes the
                // method's result.
                dllReturnCode = ace.ErrorCode;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                // Unexpected exceptions are reported as 5006 with detail 5002.
                dllReturnCode = MakeDllRetCode(
                    5006,
                    5002);
            }
            return dllReturnCode;
        }

        /// <summary>
        /// セットアップファイルをダウンロードする
        /// </summary>
        /// <param name="ipAddr">カメラのアドレス</param>
        /// <param name="strWinSavePath">保存ディレクトリ</param>
        /// <param name="strWinSaveFileName">保存ファイル名</param>
        /// <param name="bHttps">HTTPSかどうか</param>
        public virtual int DownloadSetupFile(IPAddress ipAddr,
                                             string strWinSavePath,
                                             string strWinSaveFileName,
                                             bool bHttps)
        {
            int result;
            // No file is transferred here; the fixed 5006/5008 code is returned as it is, and
            // DownloadProperty turns it into its result through the IsSuccess check.
            result = MakeDllRetCode(5006, 5008);
            return result;
        }
        /// <summary>
        /// Downloads the scene file after deriving a save name from the model name, and uses the
        /// same error and success codes as DownloadProperty.
        /// </summary>
        public override int DownloadSceneProperty(IPAddress iPAddr,
                                                  int httpPortNo,
                                                  int ftpPortNo,
                                                  string userName,
                                                  string password,
                                                  string rootSavePath,
                                                  string modelName,
                                                  ref string fileName,
                                                  ref StGetInfo getInfo,
                                                  bool bHttps,
                                                  int httpsPortNo)
        {
            // This flag is never changed, so the comparison below simply tests whether
            // ChangeModelNoName returned true.
            bool isModelNameChanged = true;
            int dllRetCode;
            string modelNameToSave = null;
            try
            {
                m_strAdminUserName = userName;
                m_strAdminPassword = password;
                m_nFtpPortNo = ftpPortNo;
                m_nHttpPortNo = httpPortNo;
                // ChangeModelNoName fills changedLength, but this method does not read it.
                int changedLength = -1;
                modelNameToSave = modelName;
                if (isModelNameChanged
                    == DeviceInfoBasic.ChangeModelNoName(
                        SystemAdmin.eSaDeviceKinds.CAMERA,
                        rootSavePath,
                        ref changedLength,
                        ref modelNameToSave))
                {
                    // Only a name that ChangeModelNoName rewrote is lowercased, using the current
                    // culture; otherwise the caller's modelName is used unchanged.
                    modelNameToSave = modelNameToSave.ToLower(CultureInfo.CurrentCulture);
                }
                //セットアップファイルの取得
                dllRetCode = DownloadSceneFile(iPAddr,
                    rootSavePath,
                    modelNameToSave,
                    bHttps);
                // The model-derived name is passed as the save-file-name argument, and a rejected
                // code is rethrown as an AdminConsoleException.
                if (!IsSuccess(dllRetCode))
                {
                    throw new AdminConsoleException(dllRetCode);
                }
                // On success the result is the fixed 5000/5000 code, whatever code
                // DownloadSceneFile returned.
                dllRetCode = MakeDllRetCode(
                    5000,
                    5000);
            }
            catch (AdminConsoleException ace)
            {
                Debug.WriteLine(ace.ToString());
                // A code raised above, or by ChangeModelNoName or DownloadSceneFile through an
                // AdminConsoleException, is returned as the result.
                dllRetCode = ace.ErrorCode;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                // Other exceptions, including one from lowercasing a null name, map to 5006 with
                // detail 5002.
                dllRetCode = MakeDllRetCode(
                    5006,
                    5002);
            }
            return dllRetCode;
        }

        /// <summary>
        /// シーンファイルをダウンロードする
        /// </summary>
        /// <param name="ipAddr">カメラのアドレス</param>
        /// <param name="strWinSavePath">保存ディレクトリ</param>
        /// <param name="strWinSaveFileName">保存ファイル名</param>
        /// <param name="bHttps">HTTPSかどうか</param>
        public virtual int DownloadSceneFile(IPAddress ipAddr,
            string strWinSavePath,
            string strWinSaveFileName,
            bool bHttps)
        {
            int result;
            // As with DownloadSetupFile, this returns the fixed 5006/5008 code without contacting
            // the camera.
            result = MakeDllRetCode(5006, 5008);
            return result;
        }
    }
}
