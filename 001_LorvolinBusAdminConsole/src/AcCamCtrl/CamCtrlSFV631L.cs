/*
 * Drives one camera model through HTTP CGI calls. It downloads the camera's setup data, scene file
 * and system log to the PC, and uploads a setup (.dat) or scene (.txt) file back to it. Downloads
 * go through DownloadFile_S2, which picks the CGI kind and file extension from a type code; a
 * setup download then copies the file into an SD\SETTINGS folder, asks the camera for an SD-card
 * settings backup and stores the current settings text under ViewingData. Uploads first read the
 * camera's settings to learn its user-authentication state, lift authentication through
 * /cgi-bin/reg_user when needed, send the file, and post user=0 in a finally block to put it back.
 * Setdata3ParamMergeFlgToUpload, an override of a base-class hook, turns a settings text into
 * lists of camera-title and H.264 multicast CGI calls. The admin user, password and HTTP port kept
 * in inherited fields are shared state: the upload methods overwrite them, and the setup download
 * and SD backup read them.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Diagnostics;
using System.Collections.Generic;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Ionic.Zip;
using System.Text;
using System.Threading;
using Lorvolin.Bus.AdminConsole.AcForms;
using System.Net;
using System.Globalization;
using System.Collections.ObjectModel;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcCamCtrl;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    /// <summary>
    /// Specialises CamCtrlNP502 for the model reported as number 132: downloads and uploads go
    /// through the data_download and data_upload CGIs, and reboot waits are stretched to a fixed 90
    /// seconds.
    /// </summary>
    public class CamCtrlSFV631L : CamCtrlNP502
    {
        //----------------------------------------------
        // メンバ変数
        //----------------------------------------------
        private static string[] SET_H264_MULTI_ADDR_ST3_TBL = new string[] { "H264MLADD_3", "H264MLPORT_3" };
        /// <summary>
        /// Like the group 3 table above, these keys are looked up in the settings text; entry i is
        /// paired with CGI_MULTI_ADDR_TBL[i] from the base class, so neither table may be longer
        /// than that one.
        /// </summary>
        private static string[] SET_H264_MULTI_ADDR_ST4_TBL = new string[] { "H264MLADD_4", "H264MLPORT_4" };
        /// <summary>
        /// Keys read from the camera's settings text to get its user-authentication type and
        /// method; both upload paths compare the values with "0", "1" and "2".
        /// </summary>
        private static string AUTH_TYPE = "UAUTH";
        private static string AUTH_METHOD = "UAUTHMTD";
        /// <summary>
        /// Prefixes searched in the /cgi-bin/reg_user reply; spaces are stripped from the text
        /// found after them before the value is compared.
        /// </summary>
        private static string REGUSER_AUTH_TYPE = "var iUser";
        private static string REGUSER_AUTH_METHOD = "var giAuth";

        //----------------------------------------------
        // メソッド
        //----------------------------------------------

        /// <summary>
        /// カメラ機種を判別します。
        /// </summary>
        /// <returns>機種No 132</returns>
        public override int ModelNo
        {
            get
            {
                // Always 132, whatever camera is connected; nothing is queried from the device.
                return 132;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CamCtrlSFV631L()
            : base()
        {
        }

        /// <summary>
        /// 設定データファイルをダウンロードします。
        /// </summary>
        /// <param name="ipAddr">ipアドレス</param>
        /// <param name="strWinSavePath">WindowsPC保存パス</param>
        /// <param name="strWinSaveFileName">WindowsPC保存ファイル名(拡張子を除く)</param>
        /// <param name="bHttps">Https通信フラグ</param>
        /// <return>処理処理の戻り値</return>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, bool bHttps)
        {
            int iRet;
            string diffPath;
            byte[] setDataDat = null;
            string setDataStrBefore;
            // Credentials and port come from the instance fields, not from parameters, so they
            // hold whatever the last upload call or base-class setup stored.
            string strUserName = m_strAdminUserName;
            string strPass = m_strAdminPassword;
            int nHttpPortNo = m_nHttpPortNo;

            // カメラから設定ファイルをダウンロードします。
            iRet = DownloadFile_S2(ipAddr,                      // IPアドレス
                                    nHttpPortNo,                // httpポート番号
                                    strUserName,                // ユーザ名
                                    strPass,                    // パスワード
                                    strWinSavePath,             // WindowsPC保存パス
                                    strWinSaveFileName,         // WindowsPC保存ファイル名(拡張子を除く)
                                    0,                          // Type(設定データ)
                                    bHttps);                    // Httpsフラグ
            // Type code 0 makes DownloadFile_S2 fetch kind=setupdata and write
            // <strWinSaveFileName>.dat into strWinSavePath; a failure stops here before any SD or
            // ViewingData work.
            if (!DeviceCtrl.IsSuccess(iRet))
            {
                return iRet;
            }

            // Must run after the download, because SDCardChangeCameraS2 copies the .dat file just
            // written into SD\SETTINGS. A failing backup CGI status is only logged inside it, so
            // this check mainly stops on exceptions raised in its try block.
            iRet = SDCardChangeCameraS2(ipAddr, strWinSavePath, strWinSaveFileName, bHttps);
            if (!DeviceCtrl.IsSuccess(iRet))
            {
                return iRet;
            }

            // スナップショット設定表示用分一時ファイルへ保存
            iRet = GetSetdata(ipAddr, ref setDataDat, bHttps);
            // Fetches the settings again as raw bytes; they are decoded below and saved in text
            // form for the snapshot settings view, separately from the .dat file.
            if (!DeviceCtrl.IsSuccess(iRet))
            {
                return iRet;
            }

            //  viewingDataフォルダをチェックし、無ければ作成する
            diffPath = Path.Combine(strWinSavePath, "ViewingData");
            // Creates ViewingData under the save path on first use.
            if (!Directory.Exists(diffPath))
            {
                Directory.CreateDirectory(diffPath);
            }
            // The bytes are read as UTF-8; this text, not the .dat file, is what SaveCGIFile
            // receives.
            setDataStrBefore = Encoding.UTF8.GetString(setDataDat);
            DiffControl diffCtrl = new DiffControl();
            // SaveCGIFile receives the same base file name as the .dat download, with ViewingData
            // as its folder.
            diffCtrl.SaveCGIFile(setDataStrBefore, diffPath, strWinSaveFileName);

            // iRet here is the GetSetdata result, which has already passed the success check.
            return iRet;
        }

        /// <summary>
        /// シーンファイルをダウンロードします。
        /// </summary>
        /// <param name="ipAddr">ipアドレス</param>
        /// <param name="strWinSavePath">WindowsPC保存パス</param>
        /// <param name="strWinSaveFileName">WindowsPC保存ファイル名(拡張子を除く)</param>
        /// <param name="bHttps">Https通信フラグ</param>
        /// <return>処理処理の戻り値</return>
        public override int DownloadSceneFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, bool bHttps)
        {
            int iRet = 0;
            string strUserName = m_strAdminUserName;
            string strPass = m_strAdminPassword;
            // Like DownloadSetupFile, this reads the shared admin credentials and port from fields
            // rather than parameters.
            int nHttpPortNo = m_nHttpPortNo;

            // カメラからシーンファイルをダウンロードします。
            iRet = DownloadFile_S2(ipAddr,                  // IPアドレス
                                                nHttpPortNo,            // httpポート番号
                                                strUserName,            // ユーザ名
                                                strPass,                // パスワード
                                                strWinSavePath,         // WindowsPC保存パス
                                                strWinSaveFileName,     // WindowsPC保存ファイル名(拡張子を除く)
                                                2,                      // Type(シーンファイル)
                                                bHttps);                // Httpsフラグ
            DeviceCtrl.IsSuccess(iRet);

            // The DownloadFile_S2 code is returned unchanged, success or not; type 2 means
            // kind=scenefile and a .txt file. DownloadFile_S2 turns exceptions in its try block
            // into codes.
            return iRet;
        }

        /// <summary>
        /// ログファイルをダウロードします。
        /// </summary>
        /// <param name="iPAddr">ipアドレス</param>
        /// <param name="nHttpPortNo">httpポート番号</param>
        /// <param name="nFtpPortNo">ftpポート番号</param>
        /// <param name="telnetPortNo">telnetポート番号</param>
        /// <param name="strUserName">ユーザ名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="strSaveRootPath">WindowsPC保存パス</param>
        /// <param name="bHttps">Https通信フラグ</param>
        /// <return>処理処理の戻り値</return>
        public override int DownloadLog(IPAddress iPAddr, int nHttpPortNo, int nFtpPortNo, int telnetPortNo
                  , string strUserName, string strPassword, string strSaveRootPath, string modelName, ref DeviceCtrl.StGetInfo getInfo, bool bHttps)
        {
            int iRet = 0;

            try
            {
                DeviceCtrl.StGetInfo getStuct = getInfo;
                // The folder is <root>\<name from CreateSaveLogFolderName>\Logs, built from the
                // name, address and version in getInfo; it is created here because DownloadFile_S2
                // rejects a missing folder.
                string strDirectoryPath = Path.Combine(strSaveRootPath, CreateSaveLogFolderName(getStuct.name, iPAddr, getStuct.ver));
                strDirectoryPath = Path.Combine(strDirectoryPath, "Logs");
                if (!System.IO.Directory.Exists(strDirectoryPath))
                {
                    System.IO.Directory.CreateDirectory(strDirectoryPath);
                }
                // The file name is <name>_<address text from ConvertIp>_v<version>; e.g. name CAM
                // and version 1.00 give CAM_<address>_v1.00, and DownloadFile_S2 adds .tgz for
                // type 1.
                string strWinSaveFileName = string.Format(CultureInfo.InvariantCulture, "{0:s}_{1:s}_v{2:s}",
                                                                                       getInfo.name, ConvertIp.ToString(iPAddr.GetAddressBytes()), getInfo.ver);

                // カメラからログファイルをダウンロードします。
                iRet = DownloadFile_S2(iPAddr,                  // IPアドレス
                                                    nHttpPortNo,            // httpポート番号
                                                    strUserName,		    // ユーザ名
                                                    strPassword,            // パスワード
                                                    strDirectoryPath,       // WindowsPC保存パス
                                                    strWinSaveFileName,	    // WindowsPC保存ファイル名(拡張子を除く)
                                                    1,                      // Type(ログ)
                                                    bHttps);                // Httpsフラグ
                // Success and error codes from DownloadFile_S2 both return here; the catch below
                // only sees exceptions from building the path or creating the folder.
                return iRet;
            }
            catch (Exception ex)
            {
                // An exception is logged and replaced by the fixed error code below rather than
                // rethrown.
                SharedInstance.AppLog.Write(ex.ToString());
            }
            //異常終了
            return DeviceCtrl.MakeDllRetCode(5007, 5015);
        }

        /// <summary>
        /// シーンファイルをカメラにアップロードします。
        /// </summary>
        /// <param name="ipAddr">ipアドレス</param>
        /// <param name="httpPortNo">httpポート番号</param>
        /// <param name="userName">ユーザ名</param>
        /// <param name="password">パスワード</param>
        /// <param name="uploadFileName">アップロードするファイル</param>
        /// <returns>処理の戻り値</returns>
        public override int UploadPropertySceneFile(IPAddress ipAddr, int httpPortNo, string userName, string password, string uploadFileName, string modelName, bool bHttps)
        {
            int iRet;
            // bAuthenticationRequire false means authentication is lifted with user=1 and later
            // restored with user=0; bRegResult is handed to UpdateSceneFileS2; iAuthenticationType
            // starts at 2 and is lowered by the settings checks below.
            bool bAuthenticationRequire = true;
            bool bRegResult = true;
            int iAuthenticationType = 2;
            // Never set true in this method, so the finally block restores authentication whenever
            // it was lifted.
            bool bRestartWebServer = false;

            // 認証設定を設定
            m_strAdminUserName = userName;
            // Overwrites the shared fields, so later calls on this instance, such as the SD backup
            // in a setup download, use these credentials too.
            m_strAdminPassword = password;
            m_nHttpPortNo = httpPortNo;

            string strExtention = Path.GetExtension(uploadFileName);
            // Case-insensitive, so .TXT also passes. The check sits before the try block, so a
            // wrong extension throws to the caller instead of returning a code; the camera has not
            // been touched at that point.
            if (0 != string.Compare(strExtention, ".txt", true, CultureInfo.CurrentCulture))
            {
                iRet = DeviceCtrl.MakeDllRetCode(7021, 5034);
                throw new AdminConsoleException(iRet);
            }
            string strIpAddress = ConvertIp.ToString(ipAddr.GetAddressBytes());

            try
            {
                int nIndex = -1;
                int nModelNo = -1;
                string strFileName = Path.GetFileNameWithoutExtension(uploadFileName);
                // The file name without extension must map to a model through
                // DeviceInfoBasic.ChangeModelNo; if not, the throw is caught below and this code
                // is returned.
                if (!DeviceInfoBasic.ChangeModelNo(strFileName, ref nIndex, ref nModelNo))
                {
                    iRet = DeviceCtrl.MakeDllRetCode(7021, 5034);
                    throw new AdminConsoleException(iRet);
                }

                byte[] getdatabyte = null;
                // An early return here still runs finally, but bAuthenticationRequire is still
                // true, so no user=0 post is sent.
                iRet = GetSetdata(ipAddr, ref getdatabyte, bHttps);
                if (!DeviceCtrl.IsSuccess(iRet))
                {
                    return iRet;
                }
                string getdata = Encoding.UTF8.GetString(getdatabyte);
                string uauthtype = GetKeywordString2(AUTH_TYPE, getdata);
                string uauthmethod = GetKeywordString2(AUTH_METHOD, getdata);

                // (注) 認証を外してのcgiアクセスは成否に関わらず認証を戻す必要があるので注意
                if (uauthtype == "0")
                {
                    // Decision table, traced: iAuthenticationType starts at 2; UAUTH "0" or "1"
                    // sets it to 1, any other value keeps 2; UAUTHMTD "2" or any other non-empty
                    // value subtracts 1, an empty value leaves it. Only UAUTH outside "0"/"1"
                    // together with an empty UAUTHMTD keeps 2 and leads to the reg_user query;
                    // e.g. UAUTH "1" with UAUTHMTD "1" gives 0. Only UAUTH "0" marks
                    // authentication for lifting.
                    bAuthenticationRequire = false;
                    iAuthenticationType = 1; // 認証なし
                }
                else if (uauthtype == "1")
                {
                    iAuthenticationType = 1;
                }
                if (uauthmethod == "2")
                {
                    bRegResult = false;
                    iAuthenticationType = iAuthenticationType - 1;
                }
                else if (uauthmethod == string.Empty)
                {
                    // An empty method value clears bRegResult like "2" does, but leaves
                    // iAuthenticationType unchanged.
                    bRegResult = false;
                }
                else
                {
                    iAuthenticationType = iAuthenticationType - 1;
                }

                // Reached only when the settings left the state undetermined; the camera is then
                // asked directly through reg_user with an empty body.
                if (iAuthenticationType == 2)
                {
                    ProtocolHttp methodHttp = new ProtocolHttp(ipAddr, httpPortNo, userName, password);
                    // Kept in m_ProtocolHttp as the instance's last connection object; each
                    // reg_user step here builds a new one.
                    m_ProtocolHttp = methodHttp;

                    if (bHttps)
                    {
                        // For HTTPS the host is set to the address text, as at every ProtocolHttp
                        // construction in this class.
                        methodHttp.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
                    }
                    int httpStatus = -1;
                    string httpString = string.Empty;
                    string uri = "/cgi-bin/reg_user";
                    string defaultQueryString = string.Empty;
                    iRet = methodHttp.HttpPost(uri, "application/x-www-form-urlencoded", defaultQueryString, ref httpStatus, ref httpString, bHttps);
                    if (!methodHttp.IsSuccess(iRet))
                    {
                        // A 404 from reg_user is taken as a camera without that CGI:
                        // authentication is treated as lifted and bRegResult cleared. Any other
                        // failure returns at once, and finally then sends nothing because
                        // bAuthenticationRequire is still true.
                        if (404 == iRet) //製品化後カメラの場合
                        {
                            bAuthenticationRequire = false;
                            bRegResult = false;
                        }
                        else
                        {
                            return iRet;
                        }
                    }
                    else
                    {
                        bAuthenticationRequire = true;
                        // The reply overrides the settings-derived flags: authentication counts as
                        // required only if the value after "var iUser" is "1", and bRegResult
                        // stays true unless the value after "var giAuth" is "2" or empty.
                        bRegResult = true;
                        string contentString3 = string.Empty;
                        string contentString4 = string.Empty;
                        string keystring = REGUSER_AUTH_TYPE;
                        contentString3 = GetKeywordString(keystring, httpString);
                        contentString3 = contentString3.Replace(" ", ""); // 空白削除
                        bAuthenticationRequire = (contentString3 == "1") ? bAuthenticationRequire : false;
                        keystring = REGUSER_AUTH_METHOD;
                        contentString4 = GetKeywordString(keystring, httpString);
                        contentString4 = contentString4.Replace(" ", ""); // 空白削除
                        if (contentString4 == "2" || contentString4 == string.Empty)
                        {
                            bRegResult = false;
                        }
                    }
                }
                // Lifts authentication by posting user=1 to reg_user; from here on the finally
                // block owes the matching user=0 post.
                if (!bAuthenticationRequire)
                {
                    ProtocolHttp methodHttp = new ProtocolHttp(ipAddr, httpPortNo, userName, password);
                    m_ProtocolHttp = methodHttp;
                    if (bHttps)
                    {
                        methodHttp.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
                    }
                    int httpStatus = -1;
                    string httpString = string.Empty;
                    string uri = "/cgi-bin/reg_user";
                    string contentString = "user=1";
                    iRet = methodHttp.HttpPost(uri, "application/x-www-form-urlencoded", contentString, ref httpStatus, ref httpString, bHttps);
                    // The reply to the user=1 post is not inspected; iRet is set to success, so
                    // the scene upload goes ahead whatever the camera answered.
                    iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
                    DeviceCtrl.StGetInfo getStruct = null;
                    DeviceCtrl.GetInfo(ipAddr, httpPortNo, userName, password, modelName, ref getStruct, bHttps);
                }
                // bRegResult, from the settings or the reg_user reply, is passed to
                // UpdateSceneFileS2 as its last argument.
                iRet = UpdateSceneFileS2(ipAddr, httpPortNo, userName, password, uploadFileName, modelName, bHttps, bRegResult);
                if (!DeviceCtrl.IsSuccess(iRet))
                {
                    return iRet;
                }
            }
            catch (AdminConsoleException ex)
            {
                AdminConsoleException acEx = ex;

                // Both catches log and turn the exception into the returned code; the generic one
                // uses a fixed code.
                iRet = acEx.ErrorCode;

                System.Diagnostics.Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPics:{1}", strIpAddress, ((Exception)acEx).ToString()));
                SharedInstance.AppLog.Write(((Exception)acEx).ToString());
            }
            catch (Exception ex)
            {
                iRet = DeviceCtrl.MakeDllRetCode(7021, 5002);

                System.Diagnostics.Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPicsError:{1}", strIpAddress, ex.ToString()));
                SharedInstance.AppLog.Write(ex.ToString());
            }
            finally
            {
                // 認証を戻す
                if (!bAuthenticationRequire && !bRestartWebServer)
                {
                    // Puts authentication back with user=0 when it was lifted; this runs on normal
                    // completion, early returns and caught exceptions alike, and its own result is
                    // ignored.
                    ProtocolHttp methodHttp = new ProtocolHttp(ipAddr, httpPortNo, userName, password);
                    m_ProtocolHttp = methodHttp;
                    if (bHttps)
                    {
                        methodHttp.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
                    }
                    int httpStatus = -1;
                    string httpString = string.Empty;
                    string contentString = "user=0";
                    m_ProtocolHttp.HttpPost("/cgi-bin/reg_user", "application/x-www-form-urlencoded", contentString, ref httpStatus, ref httpString, bHttps);
                }
            }
            // Returns the UpdateSceneFileS2 code, an exception's code, or an earlier failure code.
            return iRet;
        }

        /// <summary>
        /// Delays the base-class wait by a fixed 90,000 ms, blocking the calling thread for that
        /// time.
        /// </summary>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password, bool bHttps)
        {
            System.Threading.Thread.Sleep(90000); //reboot 発生まで90000ms 待つ。
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password, bHttps);
        }

        /// <summary>
        /// Does not contact the camera: it blocks for 90 seconds and always reports success.
        /// </summary>
        protected override int WaitForReboot()
        {
            // 再起動まで90000ms待つ
            Thread.Sleep(90000);
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
        }

        /// <summary>
        /// Uploads a setup .dat file with the same authentication steps as UploadPropertySceneFile,
        /// then, after UpdateSetdataS2 has waited for the camera's restart, passes the settings
        /// text captured before the upload to UploadSetdata3. UploadCam[1] is a shared static flag,
        /// so it is saved and restored around the model-193 override.
        /// </summary>
        protected override int UploadPropertyS2(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword,
                                        string strExtentionFile, string modelName, bool bHttps)
        {
            int iRet;
            bool bAuthenticationRequire = true;
            bool bRegResult = true;
            int iAuthenticationType = 2;
            // Set true once UpdateSetdataS2 succeeds; from then on the finally block skips the
            // user=0 post.
            bool bRestartWebServer = false;
            // bIsMasterMemUploadBefore holds the caller's UploadCam[1] value so it can be put back
            // after UploadSetdata3, and in finally on any other way out.
            bool bIsMasterMemUploadBefore = DeviceCtrl.UploadCam[1];

            // 認証を設定
            m_strAdminUserName = strUserName;
            m_strAdminPassword = strPassword;
            m_nHttpPortNo = nHttpPortNo;

            string strExtention = Path.GetExtension(strExtentionFile);
            // Case-insensitive, so .DAT also passes; a mismatch throws to the caller before the
            // try block, when neither authentication nor UploadCam[1] has been changed.
            if (0 != string.Compare(strExtention, ".dat", true, CultureInfo.CurrentCulture))
            {
                iRet = DeviceCtrl.MakeDllRetCode(7021, 5034);
                throw new AdminConsoleException(iRet);
            }
            string strIpAddress = ConvertIp.ToString(iPAddr.GetAddressBytes());

            try
            {
                int nModelNo = -1;
                int nIndex = -1;
                string strFileName = Path.GetFileNameWithoutExtension(strExtentionFile);
                // ChangeModelNo maps the file name to a model number; only 193 changes behaviour
                // below.
                if (!DeviceInfoBasic.ChangeModelNo(strFileName, ref nIndex, ref nModelNo))
                {
                    iRet = DeviceCtrl.MakeDllRetCode(7021, 5034);
                    throw new AdminConsoleException(iRet);
                }
                // For model 193, UploadCam[1] is forced to true so that the H.264 multicast calls
                // are left out of the re-apply step. The flag is restored right after
                // UploadSetdata3, or in finally.
                if (nModelNo == 193)
                {
                    bIsMasterMemUploadBefore = DeviceCtrl.UploadCam[1];
                    DeviceCtrl.UploadCam[1] = true;
                }

                byte[] setDataDat = null;
                // setDataDat serves twice: as the source of the authentication state, and later as
                // the settings text handed to UploadSetdata3.
                iRet = GetSetdata(iPAddr, ref setDataDat, bHttps);
                if (!DeviceCtrl.IsSuccess(iRet))
                {
                    return iRet;
                }
                string strSetData = Encoding.UTF8.GetString(setDataDat);
                string uauthtype = GetKeywordString2(AUTH_TYPE, strSetData);
                string uauthmethod = GetKeywordString2(AUTH_METHOD, strSetData);

                // (注) 認証を外してのcgiアクセスは成否に関わらず認証を戻す必要があるので注意
                if (uauthtype == "0")
                {
                    // Same decision table as in UploadPropertySceneFile: only UAUTH outside
                    // "0"/"1" with an empty UAUTHMTD keeps 2 and leads to the reg_user query.
                    bAuthenticationRequire = false;
                    iAuthenticationType = 1; // 認証なし
                }
                else if (uauthtype == "1")
                {
                    iAuthenticationType = 1;
                }
                if (uauthmethod == "2")
                {
                    bRegResult = false;
                    iAuthenticationType = iAuthenticationType - 1;
                }
                else if (uauthmethod == string.Empty)
                {
                    bRegResult = false;
                }
                else
                {
                    iAuthenticationType = iAuthenticationType - 1;
                }

                if (iAuthenticationType == 2)
                {
                    ProtocolHttp methodHttp = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                    m_ProtocolHttp = methodHttp;
                    if (bHttps)
                    {
                        methodHttp.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                    }
                    int httpStatus = -1;
                    string httpString = string.Empty;
                    string uri = "/cgi-bin/reg_user";
                    string defaultQueryString = string.Empty;
                    iRet = methodHttp.HttpPost(uri, "application/x-www-form-urlencoded", defaultQueryString, ref httpStatus, ref httpString, bHttps);
                    if (!methodHttp.IsSuccess(iRet))
                    {
                        // 404 means reg_user is missing, so authentication is treated as lifted;
                        // other failures return, and finally then only restores UploadCam[1].
                        if (404 == iRet) //製品化後カメラの場合
                        {
                            bAuthenticationRequire = false;
                            bRegResult = false;
                        }
                        else
                        {
                            return iRet;
                        }
                    }
                    else
                    {
                        bAuthenticationRequire = true;
                        bRegResult = true;
                        string contentString3 = string.Empty;
                        string contentString4 = string.Empty;
                        string keystring = REGUSER_AUTH_TYPE;
                        contentString3 = GetKeywordString(keystring, httpString);
                        contentString3 = contentString3.Replace(" ", ""); // 空白削除
                        // As in the scene upload, the reg_user reply decides both flags.
                        bAuthenticationRequire = (contentString3 == "1") ? bAuthenticationRequire : false;
                        keystring = REGUSER_AUTH_METHOD;
                        contentString4 = GetKeywordString(keystring, httpString);
                        contentString4 = contentString4.Replace(" ", ""); // 空白削除
                        if (contentString4 == "2" || contentString4 == string.Empty)
                        {
                            bRegResult = false;
                        }
                    }
                }
                if (!bAuthenticationRequire)
                {
                    ProtocolHttp methodHttp = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                    m_ProtocolHttp = methodHttp;
                    if (bHttps)
                    {
                        methodHttp.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                    }
                    int httpStatus = -1;
                    string httpString = string.Empty;
                    string uri = "/cgi-bin/reg_user";
                    string contentString = "user=1";
                    iRet = methodHttp.HttpPost(uri, "application/x-www-form-urlencoded", contentString, ref httpStatus, ref httpString, bHttps);
                    // The post result is not checked; iRet is forced to success before the upload.
                    iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
                    DeviceCtrl.StGetInfo getStruct = null;
                    DeviceCtrl.GetInfo(iPAddr, nHttpPortNo, strUserName, strPassword, modelName, ref getStruct, bHttps);
                }

                // Sends the file and waits for the camera's restart; bRegResult is forwarded as
                // the bAuth argument of HttpPostUploadS2.
                iRet = UpdateSetdataS2(iPAddr, nHttpPortNo, strUserName, strPassword, strExtentionFile, modelName, bHttps, bRegResult);
                if (!DeviceCtrl.IsSuccess(iRet))
                {
                    return iRet;
                }
                else
                {
                    // Marks that the upload and the restart wait succeeded, which suppresses the
                    // user=0 post in finally.
                    bRestartWebServer = true;
                }

                // frameCamInfo is passed as null and the merge flag as 1; the text sent is the
                // decode of the settings captured before the upload, not a fresh read.
                CamNetworkInfo frameCamInfo = null;
                string strUploadData = Encoding.UTF8.GetString(setDataDat);
                iRet = UploadSetdata3(iPAddr, strUploadData, frameCamInfo, 1, bHttps);
                if (nModelNo == 193)
                {
                    DeviceCtrl.UploadCam[1] = bIsMasterMemUploadBefore;
                }
                if (!DeviceCtrl.IsSuccess(iRet))
                {
                    return iRet;
                }
            }
            catch (AdminConsoleException ex)
            {
                iRet = ex.ErrorCode;

                System.Diagnostics.Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPics:{1}", strIpAddress, ((Exception)ex).ToString()));
                SharedInstance.AppLog.Write(((Exception)ex).ToString());
            }
            catch (Exception ex)
            {
                iRet = DeviceCtrl.MakeDllRetCode(7021, 5002);

                System.Diagnostics.Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPicsError:{1}", strIpAddress, ex.ToString()));
                SharedInstance.AppLog.Write(ex.ToString());
            }
            finally
            {
                DeviceCtrl.UploadCam[1] = bIsMasterMemUploadBefore;
                // 認証を戻す
                if (!bAuthenticationRequire && !bRestartWebServer)
                {
                    // Authentication is put back only if it was lifted and the upload did not
                    // complete; e.g. an UpdateSetdataS2 failure returns early, and this post still
                    // runs.
                    ProtocolHttp methodHttp = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                    m_ProtocolHttp = methodHttp;
                    if (bHttps)
                    {
                        methodHttp.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                    }
                    int httpStatus = -1;
                    string httpString = string.Empty;
                    string contentString = "user=0";
                    m_ProtocolHttp.HttpPost("/cgi-bin/reg_user", "application/x-www-form-urlencoded", contentString, ref httpStatus, ref httpString, bHttps);
                }
            }
            return iRet;
        }

        /// <summary>
        /// Appends CGI calls to four parallel lists, one element per list for each call: method
        /// code 1, CGI path, query string and a false reboot flag, so index k in every list
        /// describes the same call. Returns the number of calls added, from 0 to 5: one for the
        /// camera title and one for each H.264 group 1 to 4 that has values.
        /// </summary>
        protected override int Setdata3ParamMergeFlgToUpload(string strSetData, List<int> iCGIhttpMethodList,
                                                             List<string> strCGINameList, List<string> strCGIParmList, List<bool> brebootList, long mergeFlg)
        {
            List<string> tmpCGIParmList = new List<string>();
            int srcId = 0;
            int i;

            //カメラ名
            if (DeviceCtrl.UploadCam[0] == false)
            {
                // Title parsing, traced: the value starts two characters after the key and ends
                // two characters before the next newline. For CAMTITLE,"Lobby" followed by CR LF
                // at offset 0, sIndex = 0+8+2 = 10, the newline is at 17, dIndex = 17-2-10 = 5,
                // and the value is Lobby.
                string searchKey1 = "CAMTITLE";
                int srcid1 = strSetData.IndexOf(searchKey1, 0);
                if (0 <= srcid1)
                {
                    int sIndex = srcid1 + searchKey1.Length + 2;
                    int dIndex = (strSetData.IndexOf("\n", sIndex) - 2) - sIndex;
                    string tmp1 = strSetData.Substring(sIndex, dIndex);

                    // srcId is assigned rather than incremented; it starts at 0, so the count is
                    // the same.
                    srcId = 1;
                    iCGIhttpMethodList.Add(1);
                    strCGINameList.Add("/cgi-bin/set_basic");
                    strCGIParmList.Add(string.Format("cam_title={0}", tmp1));
                    brebootList.Add(false);
                }
            }

            // H.264マルチキャストアドレス
            if (DeviceCtrl.UploadCam[1] == false)
            {
                // 1
                for (i = 0; i < SET_H264_MULTI_ADDR_ST1_TBL.Length; i++)
                {
                    // Group 1 scans every occurrence of each key and accepts only one that is
                    // immediately followed by a comma, stepping one character past each rejected
                    // match; the loop ends at the first accepted match or when no further match
                    // exists.
                    int srcid1 = 0;
                    bool bFound = false;
                    do
                    {
                        srcid1 = strSetData.IndexOf(SET_H264_MULTI_ADDR_ST1_TBL[i], srcid1);
                        if (srcid1 < 0)
                        {
                            break;
                        }

                        string tmp2 = strSetData.Substring(SET_H264_MULTI_ADDR_ST1_TBL[i].Length + srcid1, 1);
                        if (tmp2 == ",")
                        {
                            bFound = true;
                            break;
                        }

                        srcid1++;
                    }
                    while (strSetData.Length >= srcid1);

                    if (bFound)
                    {
                        // Same offsets as the title: skip the key plus two characters, stop two
                        // characters before the newline.
                        int sIndex = srcid1 + SET_H264_MULTI_ADDR_ST1_TBL[i].Length + 2;
                        int dIndex = (strSetData.IndexOf("\n", sIndex) - 2) - sIndex;
                        string tmp1 = strSetData.Substring(sIndex, dIndex);

                        // The query name comes from CGI_MULTI_ADDR_TBL at the same index i, so
                        // every group shares one list of CGI parameter names.
                        tmpCGIParmList.Add(string.Format("{0}={1}", CGI_MULTI_ADDR_TBL[i], tmp1));
                    }
                }

                // All values found for a group are joined by CombainCGIParms into one call; a
                // group with no keys found adds nothing, and Clear empties the temporary list for
                // the next group.
                if (tmpCGIParmList.Count > 0)
                {
                    srcId++;
                    iCGIhttpMethodList.Add(1);
                    strCGINameList.Add("/cgi-bin/set_h264");
                    strCGIParmList.Add(CombainCGIParms(tmpCGIParmList));
                    tmpCGIParmList.Clear();
                    brebootList.Add(false);
                }

                // 2
                for (i = 0; i < SET_H264_MULTI_ADDR_ST2_TBL.Length; i++)
                {
                    // Groups 2 to 4 take the first occurrence of each key, with no check for a
                    // following comma.
                    int srcid1 = strSetData.IndexOf(SET_H264_MULTI_ADDR_ST2_TBL[i], 0);
                    if (srcid1 >= 0)
                    {
                        int sIndex = srcid1 + SET_H264_MULTI_ADDR_ST2_TBL[i].Length + 2;
                        int dIndex = (strSetData.IndexOf("\n", sIndex) - 2) - sIndex;
                        string tmp1 = strSetData.Substring(sIndex, dIndex);

                        tmpCGIParmList.Add(string.Format("{0}={1}", CGI_MULTI_ADDR_TBL[i], tmp1));
                    }
                }
                if (tmpCGIParmList.Count > 0)
                {
                    srcId++;
                    iCGIhttpMethodList.Add(1);
                    strCGINameList.Add("/cgi-bin/set_h264_2");
                    strCGIParmList.Add(CombainCGIParms(tmpCGIParmList));
                    tmpCGIParmList.Clear();
                    brebootList.Add(false);
                }

                // 3
                for (i = 0; i < SET_H264_MULTI_ADDR_ST3_TBL.Length; i++)
                {
                    int srcid1 = strSetData.IndexOf(SET_H264_MULTI_ADDR_ST3_TBL[i], 0);
                    if (srcid1 >= 0)
                    {
                        int sIndex = srcid1 + SET_H264_MULTI_ADDR_ST3_TBL[i].Length + 2;
                        int dIndex = (strSetData.IndexOf("\n", sIndex) - 2) - sIndex;
                        string tmp1 = strSetData.Substring(sIndex, dIndex);

                        tmpCGIParmList.Add(string.Format("{0}={1}", CGI_MULTI_ADDR_TBL[i], tmp1));
                    }
                }
                if (tmpCGIParmList.Count > 0)
                {
                    srcId++;
                    iCGIhttpMethodList.Add(1);
                    strCGINameList.Add("/cgi-bin/set_h264_3");
                    strCGIParmList.Add(CombainCGIParms(tmpCGIParmList));
                    tmpCGIParmList.Clear();
                    brebootList.Add(false);
                }

                // 4
                for (i = 0; i < SET_H264_MULTI_ADDR_ST4_TBL.Length; i++)
                {
                    int srcid1 = strSetData.IndexOf(SET_H264_MULTI_ADDR_ST4_TBL[i], 0);
                    if (srcid1 >= 0)
                    {
                        int sIndex = srcid1 + SET_H264_MULTI_ADDR_ST4_TBL[i].Length + 2;
                        int dIndex = (strSetData.IndexOf("\n", sIndex) - 2) - sIndex;
                        string tmp1 = strSetData.Substring(sIndex, dIndex);

                        tmpCGIParmList.Add(string.Format("{0}={1}", CGI_MULTI_ADDR_TBL[i], tmp1));
                    }
                }
                if (tmpCGIParmList.Count > 0)
                {
                    srcId++;
                    iCGIhttpMethodList.Add(1);
                    strCGINameList.Add("/cgi-bin/set_h264_4");
                    strCGIParmList.Add(CombainCGIParms(tmpCGIParmList));
                    tmpCGIParmList.Clear();
                    brebootList.Add(false);
                }
            }

            // Equals the number of entries this call appended to each list.
            return srcId;
        }

        /// <summary>
        /// Posts the setup file to /cgi-bin/data_upload as multipart content, then blocks until the
        /// camera has restarted. Errors come back as codes, not exceptions; a failed post yields a
        /// code built from its HTTP status.
        /// </summary>
        protected int UpdateSetdataS2(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string strExtentionFile, string modelName,
                                  bool bHttps, bool bAuth)
        {
            int iRet;
            string ipAddress = ConvertIp.ToString(iPAddr.GetAddressBytes());
            try
            {
                // timestamp1 times only the file transfer; the reboot wait is timed separately
                // from timestame below.
                DateTime timestamp1 = DateTime.Now;
                ProtocolHttp methodHttp = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                m_ProtocolHttp = methodHttp;
                if (bHttps)
                {
                    methodHttp.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                }
                int httpRetval = -1;
                string httpString = string.Empty;
                int timeoutSec = CalculateVersionUpSendTimeout(strExtentionFile);
                methodHttp.TimeoutSend = timeoutSec;
                methodHttp.TimeoutRecv = methodHttp.TimeoutSend;
                // Content添付ファイルの設定
                List<HttpContent> httpc = new List<HttpContent>();
                Debug.WriteLine(string.Format("IP:{0} Now Sending... new setdata data! Send timeout:{1}", ipAddress, timeoutSec));
                // Three parts are sent: the file under the field setdata_pics, datascorp set to 0,
                // and kind set to setupdata.
                httpc.Add(new HttpContent(ProtocolHttp.ContentType.FILE, "setdata_pics", Path.GetFileName(strExtentionFile), ProtocolHttp.EncryptType.NOT_ENCRPT));
                httpc.Add(new HttpContent(ProtocolHttp.ContentType.STRING, "datascorp", 0, ProtocolHttp.EncryptType.NOT_ENCRPT));
                httpc.Add(new HttpContent(ProtocolHttp.ContentType.STRING, "kind", "setupdata", ProtocolHttp.EncryptType.NOT_ENCRPT));


                // The send timeout comes from CalculateVersionUpSendTimeout on the file and the
                // receive timeout equals it; bAuth is forwarded unchanged.
                iRet = methodHttp.HttpPostUploadS2("/cgi-bin/data_upload"
                                              , new ReadOnlyCollection<HttpContent>(httpc)
                                              , strExtentionFile
                                              , ref httpRetval
                                              , ref httpString
                                              , bAuth);
                if (!methodHttp.IsSuccess(iRet))
                {
                    SharedInstance.AppLog.Write(string.Format(CultureInfo.CurrentCulture,
                                                                      "CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}",
                                                                      methodHttp.UriText,
                                                                      "upload",
                                                                      httpRetval,
                                                                      httpString,
                                                                      methodHttp.LastOsError));
                    // This throw lands in the AdminConsoleException catch below, so the caller
                    // gets the code instead of an exception.
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7021, httpRetval));
                }

                //再起動を行う分、処理時間取得はここで行う
                TimeSpan totalTime1 = DateTime.Now - timestamp1;
                DateTime fetime1 = DateTime.Now;
                Debug.WriteLine(string.Format("{0} IP:{1} ファイル送信所要時間:{2}   Now waiting for reboot...", fetime1.ToString(), ipAddress, totalTime1.ToString()));

                // リブート開始時刻保持
                DateTime timestame = DateTime.Now;

                //設定アップロードに伴う、カメラの自発的再起動を待つ
                if (DeviceCtrl.ChkBoxPing == true)
                {
                    // With ping monitoring on, this class's override sleeps 90 s before running
                    // the base-class wait.
                    iRet = WaitForEndofUpdateFirmware(iPAddr, nHttpPortNo, strUserName, strPassword, bHttps);
                    if (!DeviceCtrl.IsSuccess(iRet))
                    {
                        return iRet;
                    }
                }
                else
                {
                    //遠隔死活監視OFFの場合は、20分間ポーリングを行う。
                    iRet = WaitForRebootNotPing(iPAddr, nHttpPortNo, strUserName, strPassword, 1200000, 60000, bHttps);
                    // 1,200,000 ms is the 20-minute limit of the polling wait; a failing wait
                    // returns its code.
                    if (!DeviceCtrl.IsSuccess(iRet))
                    {
                        return iRet;
                    }
                }

                TimeSpan totalRebootTime = DateTime.Now - timestame;
                DateTime fetimeRtb = DateTime.Now;
                SharedInstance.AppLog.Write(string.Format("{0} IP:{1} 設定アップロードに伴う、カメラの自発的再起動待ち所要時間:{2}", fetimeRtb.ToString(), ipAddress, totalRebootTime.ToString()));

                // Success is reported only after both the upload and the reboot wait have passed.
                iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
            }
            catch (AdminConsoleException ex)
            {
                AdminConsoleException acEx = ex;

                iRet = acEx.ErrorCode;
                Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPics:{1}", ipAddress, ((Exception)acEx).ToString()));
                SharedInstance.AppLog.Write(((Exception)acEx).ToString());
            }
            catch (Exception ex)
            {
                iRet = DeviceCtrl.MakeDllRetCode(7021, 5002);

                Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPicsError:{1}", ipAddress, ex.ToString()));
                SharedInstance.AppLog.Write(ex.ToString());
            }
            return iRet;
        }

        /// <summary>
        /// Fetches one file through /cgi-bin/data_download and saves it as strWinSaveFileName plus
        /// an extension in strWinSavePath: type 0 gives kind=setupdata and .dat, 1 gives systemlog
        /// and .tgz, 2 gives scenefile and .txt. Exceptions inside the try block come back as
        /// codes.
        /// </summary>
        protected virtual int DownloadFile_S2(IPAddress ipAddr
                                          , int nHttpPortNo
                                          , string strUserName
                                          , string strPassword
                                          , string strWinSavePath
                                          , string strWinSaveFileName
                                          , int nType
                                          , bool bHttps)
        {
            string strSaveFile = null;
            ProtocolHttp methodHttp = new ProtocolHttp(ipAddr, nHttpPortNo, strUserName, strPassword);
            if (bHttps)
            {
                methodHttp.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
            }
            WebResult webresult = null;
            strSaveFile = string.Empty;
            try
            {
                // An empty path, a missing folder and a null address all yield the same code; the
                // folder is not created here, so callers must create it first, as DownloadLog
                // does.
                if (true == string.IsNullOrEmpty(strWinSavePath))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7020, 5001));
                }
                if (!System.IO.Directory.Exists(strWinSavePath))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7020, 5001));
                }
                if (null == ipAddr)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7020, 5001));
                }

                // カメラのIPアドレスをインスタンス変数へ保存
                m_IPAddress = ipAddr;

                FileCtrl fileCtrl = new FileCtrl();

                // Timeouts come from the static DeviceCtrl settings, while the retry count and
                // interval are fixed values.
                methodHttp.TimeoutSend = Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl.HttpSendTimeout;
                methodHttp.TimeoutRecv = Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl.HttpRecvTimeout;
                methodHttp.RetryCnt = 3;
                methodHttp.RetryInterval = 3000;

                int httpRetval;
                // Any nType other than 0, 1 or 2 leaves webresult null, so the status check below
                // throws NullReferenceException, which the generic catch turns into code
                // 7020/5002.
                if (nType == 0)
                {
                    webresult = methodHttp.HttpGet("/cgi-bin/data_download?kind=setupdata", ProtocolHttp.ResponseTypes.STRING, bHttps);
                    strSaveFile = string.Format("{0}.dat", strWinSaveFileName);
                    strSaveFile = Path.Combine(strWinSavePath, strSaveFile);
                }
                else if (nType == 1)
                {
                    webresult = methodHttp.HttpGet("/cgi-bin/data_download?kind=systemlog", ProtocolHttp.ResponseTypes.STRING, bHttps);
                    strSaveFile = string.Format("{0}.tgz", strWinSaveFileName);
                    strSaveFile = Path.Combine(strWinSavePath, strSaveFile);
                }
                else if (nType == 2)
                {
                    webresult = methodHttp.HttpGet("/cgi-bin/data_download?kind=scenefile", ProtocolHttp.ResponseTypes.STRING, bHttps);
                    strSaveFile = string.Format("{0}.txt", strWinSaveFileName);
                    strSaveFile = Path.Combine(strWinSavePath, strSaveFile);
                }

                // A non-success HTTP status is thrown with the status as the code detail.
                if (!methodHttp.IsSuccess(webresult.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7020, webresult.StatusCode));
                }
                // A null body writes no file but still returns success; a save failure maps the
                // FileCtrl error detail into the code.
                if (null != webresult.ResponseByteArray)
                {
                    httpRetval = fileCtrl.Save(webresult.ResponseByteArray, strSaveFile);

                    if (!FileCtrl.IsSuccess(httpRetval))
                    {
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7020,
                                                                            FileCtrl.GetDllErrDetail(httpRetval)));
                    }
                }
                httpRetval = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
                return httpRetval;
            }
            catch (AdminConsoleException ex)
            {
                AdminConsoleException acEx = ex;

                SharedInstance.AppLog.Write(((Exception)acEx).ToString());
                return acEx.ErrorCode;
            }
            catch (Exception ex)
            {
                SharedInstance.AppLog.Write(ex.ToString());
                return (DeviceCtrl.MakeDllRetCode(7020, 5002));
            }
        }

        /// <summary>
        /// 設定データをPC上に複製し、カメラのSDカードへバックアップさせます。
        /// </summary>
        /// <param name="ipAddr">ipアドレス</param>
        /// <param name="strWinSavePath">WindowsPC保存パス</param>
        /// <param name="strWinSaveFileName">WindowsPC保存ファイル名(拡張子を除く)</param>
        /// <param name="bHttps">Https通信フラグ</param>
        /// <returns>処理の戻り値</returns>
        protected virtual int SDCardChangeCameraS2(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, bool bHttps)
        {
            int iRet = 0;
            // SD\SETTINGS under the save path receives a copy of the downloaded .dat; the folder
            // creation and File.Copy sit outside the try block, so their exceptions reach the
            // caller.
            string strSdSettingsPath = Path.Combine(strWinSavePath, "SD\\SETTINGS");
            if (!Directory.Exists(strSdSettingsPath))
            {
                Directory.CreateDirectory(strSdSettingsPath);
            }
            int nLocalCamId = -1;
            string tmpFileName = string.Empty;
            string strSaveFileFullPath = string.Format(CultureInfo.InvariantCulture, "{0}.dat", strWinSaveFileName);
            strSaveFileFullPath = Path.Combine(strWinSavePath, strSaveFileFullPath);
            // ChangeModelNoName maps the save file name to a file name for the S2 device kind; the
            // copy is made only if that mapping succeeds and the .dat exists. E.g. a mapped name
            // ABC becomes SD\SETTINGS\abc.dat, overwriting any earlier copy.
            if (DeviceInfoBasic.ChangeModelNoName(SystemAdmin.eSaDeviceKinds.NC_KIND_S2, strWinSaveFileName, ref nLocalCamId, ref tmpFileName))
            {
                tmpFileName = string.Format(CultureInfo.InvariantCulture, "{0}.dat", tmpFileName.ToLower(CultureInfo.CurrentCulture));
                tmpFileName = Path.Combine(strSdSettingsPath, tmpFileName);
                if (!string.IsNullOrEmpty(strSaveFileFullPath))
                {
                    if (File.Exists(strSaveFileFullPath))
                    {
                        File.Copy(strSaveFileFullPath, tmpFileName, true);
                    }
                }
            }
            DateTime timeStamp = DateTime.Now;
            try
            {
                WebResult webres = null;

                //sdcardにコピー
                string sHttpPWord = m_strAdminPassword;
                // Uses the shared admin fields, so the credentials are those last set on this
                // instance.
                string sHUName = m_strAdminUserName;
                int nHttpPNo = m_nHttpPortNo;
                ProtocolHttp methodHttp = new ProtocolHttp(ipAddr, nHttpPNo, sHUName, sHttpPWord);
                if (bHttps)
                {
                    methodHttp.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
                }
                // Asks the camera to back up its settings to its SD card; a non-success status is
                // only logged, and the method still reports success.
                webres = methodHttp.HttpGet("/cgi-bin/sdcard?cmd=bkup_settings", ProtocolHttp.ResponseTypes.STRING, bHttps);
                if (!methodHttp.IsSuccess(webres.StatusCode))
                {
                    SharedInstance.AppLog.Write(string.Format("sdcard?cmd=bkup_settings {0}", webres.StatusCode));
                }
                iRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
            }
            catch (AdminConsoleException ex)
            {
                AdminConsoleException acEx = ex;

                WriteAppLog(acEx);

                iRet = acEx.ErrorCode;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);

                iRet = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }
            finally
            {
                // The elapsed time and OK/NG go only to the debug output, not to the application
                // log.
                string strPassFailMsg = string.Empty;

                if (true == DeviceCtrl.IsSuccess(iRet))
                {
                    strPassFailMsg = "OK";
                }
                else
                {
                    strPassFailMsg = "NG";
                }

                System.TimeSpan resultTime = DateTime.Now - timeStamp;
                Debug.WriteLine(string.Format("【所要時間】sdcard?cmd=bkup_settings: {0}秒 IPv4Address:{1} 結果:{2}"
                                                    , resultTime.TotalSeconds
                                                    , ConvertIp.ToString(ipAddr.GetAddressBytes())
                                                    , strPassFailMsg));
            }
            return iRet;
        }
    }
}
