/*
 * Adapts the SC384v18 camera control to a model that reports number 55 and moves settings through
 * .pcs files. A download writes the camera's setup data to <name>.pcs, then saves the current
 * setdata text into a ViewingData subfolder through DiffControl. An upload first reads setdata to
 * decide whether an anonymous user must be registered and whether the post is authenticated. It
 * then sends the .pcs file, waits for the camera to reboot, and sends the saved setdata back with
 * merge flag 1. Scene file download is not performed, and the firmware reboot wait gains a fixed
 * 60-second pause before the inherited wait.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.Net;
using System.Collections.ObjectModel;
using System.Security.Cryptography.X509Certificates;
using System.Globalization;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
   public class CamCtrlSC384v42 : CamCtrlSC384v18
    {
        #region プロパティ

        public override Int32 ModelNo
        {
            get { return 55; }
        }


        #endregion

       	#region 外部メモリプロード/ダウンロード（AW-UE40以降対応版）


        /// <summary>
        /// SETUPファイルのダウンロード
        /// </summary>
        /// <param name="ipAddr">カメラ WAN側IPアドレス</param>
        /// <param name="strWinSavePath">PCに保存する時の保存先のパス（本デヴァイスから保存パスを渡す）</param>
        /// <param name="strWinSaveFileName">PCに保存する時のファイル名</param>
        /// <returns>処理結果(メンバ変数 RetCode のプロパティも参照)</returns>
        public override Int32 DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, Boolean bHttps)
        {
            Int32 nRet;
            String setdataDir, newText;
            Byte[] setdata = null;

            // The download uses the port and admin credentials already held on the instance, such
            // as those stored by UploadPropertyS2.
            Int32 nHttpPortNo = m_nHttpPortNo;
            String strUserName = this.m_strAdminUserName;
            String strPassword = this.m_strAdminPassword;

            setdata = null;
            // nType 0 selects the setupdata download; if it fails, the method returns before
            // setdata is fetched, so no ViewingData file is written.
            nRet = this.DownloadFile_S2(ipAddr, nHttpPortNo, strUserName, strPassword, strWinSavePath, strWinSaveFileName, 0, bHttps);
            if (!DeviceCtrl.IsSuccess(nRet))
            {
                return nRet;
            }

            // setdata is fetched only after the .pcs file is saved, so a failure here returns the
            // error but leaves the .pcs file on disk.
            nRet = GetSetdata(ipAddr, ref setdata, bHttps);
            if (!DeviceCtrl.IsSuccess(nRet))
            {
                return nRet;
            }

            /*setdataから新しいファイルを作る */
            setdataDir = Path.Combine(strWinSavePath, "ViewingData");

            // The subfolder is created on first use, and later downloads to the same save path
            // reuse it.
            if (!Directory.Exists(setdataDir))
            {
                Directory.CreateDirectory(setdataDir);
            }

            // setdata is decoded as UTF-8 and stored under the same base file name as the .pcs
            // file, so both copies from one download share a name.
            newText = Encoding.UTF8.GetString(setdata);

            DiffControl diffCon = new DiffControl();

            diffCon.SaveCGIFile(newText, setdataDir, strWinSaveFileName);
            return nRet;
        }

       
        /// <summary>
        /// シーンファイルのダウンロード
        /// 
        /// </summary>
        /// <param name="ipAddr">カメラ WAN側IPアドレス</param>
        /// <param name="strWinSavePath">PCに保存する時の保存先のパス（本デヴァイスから保存パスを渡す）</param>
        /// <param name="strWinSaveFileName">PCに保存する時のファイル名(これを元に、末尾に「-テンキー値」を付け足し、３つの拡張子ファイルを作る)</param>
        /// <returns>処理結果(メンバ変数 RetCode のプロパティも参照)</returns>
        public override Int32 DownloadSceneFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, Boolean bHttps)
        {
            // Returns a fixed code built from 5006 and 3015 without contacting the camera or
            // touching the save path.
            return DeviceCtrl.MakeDllRetCode(5006, 3015);
        }

    


        /// <summary>
        /// ファームウェアバージョンアップ時の再起動待ち
        /// </summary>
        /// <param name="iPAddress"></param>
        /// <param name="httpPortNo"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="bHttps"></param>
        /// <returns></returns>
        protected override int WaitForEndofUpdateFirmware(IPAddress iPAddress, int httpPortNo, string userName, string password, Boolean bHttps)
        {
            //カメラが再起動に入り、リセット通信が出来なくなる時間待機する
            Thread.Sleep(60000);
            // The extra 60 seconds apply to every caller, including UpdateSetdataS2 when
            // ChkBoxPing is true, so that reboot wait lasts at least a minute.
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password, bHttps);
        }


        #region プロパティファイルのアップロード　軽量版署名対応ファームウェアコード


        /// <summary>
        /// プロパティファイルのアップロード
        /// </summary>
        /// <param name="iPAddr">カメラのIPアドレス</param>
        /// <param name="nHttpPortNo">カメラのポート番号</param>
        /// <param name="strUserName">カメラの認証ユーザー名</param>
        /// <param name="strPassword">カメラの認証ユーザー名に対するパスワード</param>
        /// <param name="strExtentionFile">プロパティファイルのフルパス</param>
        /// <param name="modelName">モデル名</param>
        /// <param name="bHttps">通信でのhttps対応可否</param>
        /// <returns>処理結果(メンバ変数 RetCode のプロパティも参照)</returns>

		protected override Int32 UploadPropertyS2(IPAddress iPAddr, Int32 nHttpPortNo, String strUserName, String strPassword, String strExtentionFile, String modelName, Boolean bHttps)
        {
            Byte[] setdata = null;
            String setdataString = null;
            Boolean bUploadAnonymous = true;//匿名ユーザーの登録が不要か否か
            Boolean bUploadAuth = true;//認証ありでアップロードするか否か
            Boolean bUploaded = false;
            Int32 nRet;
            Int32 nUploadAuthorityLevel = 2;
            ProtocolHttp http = null;
            Int32 httpState;
            String httpRes = null;
            String strBody = null;
            String authType = null;
            String authMethod = null;

            // The credentials and port are stored on the instance before the extension check, so
            // they are updated even when the file is rejected.
            this.m_strAdminUserName = strUserName;
            this.m_strAdminPassword = strPassword;
            this.m_nHttpPortNo = (int)nHttpPortNo;

            String strExtension = Path.GetExtension(strExtentionFile);
            // Only a .pcs extension is accepted, compared case-insensitively. This check runs
            // outside the try, so its AdminConsoleException reaches the caller instead of becoming
            // a return code, and the finally block does not run.
            if (0 != String.Compare(strExtension, ".pcs", true, CultureInfo.CurrentCulture))
            {
                nRet = DeviceCtrl.MakeDllRetCode(5005, 5034);
                throw new AdminConsoleException(nRet);
            }

            // ipAdr is used only in debug and log messages.
            String ipAdr = ConvertIp.ToString(iPAddr.GetAddressBytes()); //アップロードするカメラのIP情報
            try
            {
                // setdata.txtのダウンロード
                setdata = null;
                // The setdata read here is used twice: its UAUTH and UAUTHMTD values set the flags
                // below, and the same bytes are sent back after the property file upload.
                nRet = GetSetdata(iPAddr, ref setdata, bHttps);
                if (!DeviceCtrl.IsSuccess(nRet))
                {
                    return nRet;
                }

                setdataString = Encoding.UTF8.GetString(setdata);

                // 認証レベル
                authType = GetKeywordString2(AUTH_TYPE, setdataString);
                // nUploadAuthorityLevel starts at 2, and recognized values lower it: UAUTH 0 or 1
                // drops it to 1, and any non-empty UAUTHMTD lowers it by one more. For example,
                // UAUTH 1 with UAUTHMTD 0 gives 0 with both flags true. UAUTH 0 with UAUTHMTD 2
                // gives 0 with both flags false.
                if (authType == "0")
                {
                    bUploadAnonymous = false;
                    nUploadAuthorityLevel = 1;
                }
                else if (authType == "1")
                {
                    nUploadAuthorityLevel = 1;
                }

                // 認証対象
                authMethod = GetKeywordString2(AUTH_METHOD, setdataString);
                // An empty UAUTHMTD turns off authenticated upload but leaves the level unchanged,
                // which is how the level can remain at 2.
                if (authMethod == "2")
                {
                    bUploadAuth = false;
                    nUploadAuthorityLevel = nUploadAuthorityLevel - 1;
                }
                else if (authMethod == String.Empty)
                {
                    bUploadAuth = false;
                }
                else
                {
                    nUploadAuthorityLevel = nUploadAuthorityLevel - 1;
                }

                // The level is still 2 only when UAUTH is neither 0 nor 1 and UAUTHMTD is empty;
                // the flags are then rebuilt from the camera's reg_user response instead of from
                // setdata.
                if (nUploadAuthorityLevel == 2)
                {
                    // setdataから判定できない場合はユーザー登録情報を問い合わせる
                    http = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword); //カメラへHTTP送信するプロトコル
                    m_protocol = http;
                    if (bHttps == true)
                    {
                        http.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                    }
                    httpState = -1;
                    httpRes = String.Empty;
                    strBody = String.Empty;
                    // An empty-body POST to reg_user serves as a query; the response text is
                    // searched below for the var iUser and var giAuth values.
                    nRet = http.HttpPost("/cgi-bin/reg_user", "application/x-www-form-urlencoded", strBody, ref httpState, ref httpRes, bHttps);
                    if (!http.IsSuccess(nRet))
                    {
                        // A result of 404 is not treated as an error: both flags become false, so
                        // anonymous registration follows and the upload goes unauthenticated. Any
                        // other failure returns at once, and the finally block posts nothing
                        // because bUploadAnonymous is still true.
                        if (404 != nRet)
                        {
                            return nRet;
                        }
                        bUploadAnonymous = false;
                        bUploadAuth = false;
                    }
                    else
                    {
                        bUploadAnonymous = true;
                        bUploadAuth = true;

                        String regAuthType = GetKeywordString(REGUSER_AUTH_TYPE, httpRes);
                        // Spaces are removed before comparing, so a value with spaces around 1
                        // still counts as 1.
                        regAuthType = regAuthType.Replace(" ", "");
                        if (regAuthType != "1")
                        {
                            bUploadAnonymous = false;
                        }

                        String regAuthMethod = GetKeywordString(REGUSER_AUTH_METHOD, httpRes);
                        regAuthMethod = regAuthMethod.Replace(" ", "");
                        // An empty giAuth value is treated like 2 and turns off authenticated
                        // upload.
                        if (regAuthMethod == "2" || regAuthMethod == String.Empty)
                        {
                            bUploadAuth = false;
                        }
                    }
                }

                // Registration is posted before the file is sent. From this point the finally
                // block posts user=0 unless execution reaches bUploaded = true.
                if (bUploadAnonymous == false)
                {
                    #region 匿名ユーザー登録
                    http = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword); //カメラへHTTP送信するプロトコル
                    m_protocol = http;
                    if (bHttps == true)
                    {
                        http.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                    }
                    httpState = -1;
                    httpRes = String.Empty;
                    strBody = "user=1";
                    http.HttpPost("/cgi-bin/reg_user", "application/x-www-form-urlencoded", strBody, ref httpState, ref httpRes, bHttps);
                    nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);

                    DeviceCtrl.StGetInfo info = null;
                    DeviceCtrl.GetInfo(iPAddr, nHttpPortNo, strUserName, strPassword, modelName, ref info, bHttps);
                    #endregion
                }

                // プロパティファイル送信
                nRet = UpdateSetdataS2(iPAddr, nHttpPortNo, strUserName, strPassword, strExtentionFile, modelName, bHttps, bUploadAuth);
                if (!DeviceCtrl.IsSuccess(nRet))
                {
                    return nRet;
                }
                // This is set right after the file upload succeeds, so a later failure while
                // resending setdata does not undo the anonymous registration.
                bUploaded = true;

                // 元のsetdataを送信
                CamNetworkInfo networkInfo = null;
                Int64 mergeFlg = 1L;
                String setdataText = Encoding.UTF8.GetString(setdata);
                // networkInfo is passed as null and mergeFlg as 1. The text comes from the bytes
                // read before the upload, so the camera receives the setdata it had beforehand.
                nRet = UploadSetdata3(iPAddr, setdataText, networkInfo, mergeFlg, bHttps);
                if (!DeviceCtrl.IsSuccess(nRet))
                {
                    return nRet;
                }
            }
            catch (AdminConsoleException e)
            {
                // AdminConsoleException keeps its own code, other exceptions become (7021, 5002),
                // and both are logged with the camera address.
                nRet = e.ErrorCode;
                System.Diagnostics.Debug.WriteLine(String.Format("IP:{0} UpdateSetdataPics:{1}", ipAdr, e.ToString()));
                SharedInstance.AppLog.Write(e.ToString());
            }
            catch (Exception e)
            {
                nRet = DeviceCtrl.MakeDllRetCode(7021, 5002);
                System.Diagnostics.Debug.WriteLine(String.Format("IP:{0} UpdateSetdataPicsError:{1}", ipAdr, e.ToString()));
                SharedInstance.AppLog.Write(e.ToString());
            }
            finally
            {
                // The anonymous-user registration is undone only if this method turned it on and
                // the upload did not complete. This also runs after an early return, and the
                // failure code is kept.
                if (!bUploadAnonymous && !bUploaded)
                {
                    // 匿名ユーザー登録を元に戻す
                    http = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword); //カメラへHTTP送信するプロトコル
                    m_protocol = http;
                    if (bHttps == true)
                    {
                        http.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                    }
                    httpState = -1;
                    httpRes = String.Empty;
                    strBody = "user=0";
                    m_protocol.HttpPost("/cgi-bin/reg_user", "application/x-www-form-urlencoded", strBody, ref httpState, ref httpRes, bHttps);
                }
            }

            return nRet;
        }
        #region プロパティフォーマット用メソッド追加

       
        /// <summary>
        /// UploadSetdata3 パラメータを連結(setdata2をpcs化する際に必要とするパラメータ情報を収集していく）
        /// </summary>
        /// <param name="strSetData"></param>
        /// <param name="iCGIhttpMethodList"></param>
        /// <param name="strCGINameList"></param>
        /// <param name="strCGIParmList"></param>
        /// <param name="brebootList"></param>
        /// <param name="mergeFlg"></param>
        /// <returns></returns>
        protected override int Setdata3ParamMergeFlgToUpload(string strSetData, List<int> iCGIhttpMethodList, List<string> strCGINameList, List<string> strCGIParmList, List<Boolean> brebootList, Int64 mergeFlg)
        {
            // Delegates unchanged to the inherited implementation, which fills the lists in place.
            return base.Setdata3ParamMergeFlgToUpload(strSetData, iCGIhttpMethodList, strCGINameList, strCGIParmList, brebootList, mergeFlg);
       }
        #endregion
        #endregion

        #region privateメソッド

        #region DOWNLOAD_C2ADMIN_SD_SCENEFILE_TEMP_FILENAME
        /// <summary>
        /// 設定データファイルのダウンロード
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="nHttpPortNo"></param>
        /// <param name="strUserName"></param>
        /// <param name="strPassword"></param>
        /// <param name="strWinSavePath"></param>
        /// <param name="strWinSaveFileName"></param>
        /// <param name="nType"></param>
        /// <param name="bHttps"></param>
        /// <returns></returns>
		protected Int32 DownloadFile_S2(IPAddress ipAddr, Int32 nHttpPortNo, String strUserName, String strPassword, String strWinSavePath, String strWinSaveFileName, Int32 nType, Boolean bHttps)
        {
            // bHttp200 is always true, so the first check throws exactly when strWinSavePath is
            // null or empty.
            Boolean bHttp200 = true;
            ProtocolHttp http = new ProtocolHttp(ipAddr,nHttpPortNo, strUserName, strPassword); //カメラへHTTP送信するプロトコル
            Int32 result;
            WebResult httpWR = null;
            String tempPath = String.Empty;
            FileCtrl fileCtrl = null;

            if (bHttps == true)
            {
                http.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
            }
            try
            {
                if (bHttp200 == string.IsNullOrEmpty(strWinSavePath))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
                }
                if (!Directory.Exists(strWinSavePath))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
                }

                if (null == ipAddr)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, 5001));
                }

                // The address is stored on the instance only after the path and address checks
                // have passed.
                this.m_IPAddress = ipAddr;
                fileCtrl = new FileCtrl();
                http.TimeoutSend = DeviceCtrl.HttpSendTimeout;
                http.TimeoutRecv = DeviceCtrl.HttpRecvTimeout;
                // Each request is tried up to three times with a RetryInterval of 3000, on top of
                // the shared send and receive timeouts.
                http.RetryCnt = 3;
                http.RetryInterval = 3000;

                // Only nType 0 issues a request: it fetches kind=setupdata and targets
                // <strWinSaveFileName>.pcs in strWinSavePath, so a name of cam1 gives cam1.pcs.
                if (0 == nType)
                {
                    httpWR = http.HttpGet("/cgi-bin/data_download?kind=setupdata", ProtocolHttp.ResponseTypes.File, bHttps);
                    tempPath = String.Format("{0}.pcs", strWinSaveFileName);
                    tempPath = Path.Combine(strWinSavePath, tempPath);
                }
                // The HTTP status code itself becomes the detail part of the returned code.
                if (!http.IsSuccess(httpWR.StatusCode))
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, httpWR.StatusCode));
                }
                // When the response carries no byte array, nothing is saved and the method still
                // reports success.
                if (null != httpWR.ResponseByteArray)
                {
                    result = fileCtrl.Save(httpWR.ResponseByteArray, tempPath);
                    if (!FileCtrl.IsSuccess(result))
                    {
                        // A file save failure keeps FileCtrl's detail but moves into the 5006
                        // group.
                        throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5006, FileCtrl.GetDllErrDetail(result)));
                    }

                }
                result = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS); //カメラから戻ってきた処理結果IDをMakeDllResultに渡して結果取得
            }
            catch (AdminConsoleException e)
            {
                SharedInstance.AppLog.Write(e.ToString());
                result = e.ErrorCode;
            }
            catch (Exception e)
            {
                SharedInstance.AppLog.Write(e.ToString());
                result = DeviceCtrl.MakeDllRetCode(5006, 5002);
            }

            return result;
        }
        #endregion
        #region ADMIN_SEDATA のパスを変更
        /// <summary>
        /// 設定データファイルのアップロード
        /// </summary>
        /// <param name="iPAddr"></param>
        /// <param name="nHttpPortNo"></param>
        /// <param name="strUserName"></param>
        /// <param name="strPassword"></param>
        /// <param name="strExtentionFile"></param>
        /// <param name="modelName"></param>
        /// <param name="bHttps"></param>
        /// <param name="bAuth"></param>
        /// <returns></returns>
		protected Int32 UpdateSetdataS2(IPAddress iPAddr, Int32 nHttpPortNo, String strUserName, String strPassword, String strExtentionFile, String modelName, Boolean bHttps, bool bAuth)
        {
            Int32 result;
            List<HttpContent> httpContentlist = null;
            Int32 httpState;
            String httpRes = null;
            String ipAdr = ConvertIp.ToString(iPAddr.GetAddressBytes()); //アップロードするカメラのIP情報
            try
            {
                DateTime currDateTime = DateTime.Now;

                ProtocolHttp http = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword); //カメラへHTTP送信するプロトコル
                m_protocol = http;

                if (bHttps == true)
                {
                    http.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                }
                httpState = -1;
                httpRes = String.Empty;
                // The timeout is computed from strExtentionFile and used for both sending and
                // receiving, so each direction gets the same limit.
                Int32 timeout = CalculateVersionUpSendTimeout(strExtentionFile);
                http.TimeoutSend = timeout;
                http.TimeoutRecv = http.TimeoutSend;
                httpContentlist = new List<HttpContent>();

                System.Diagnostics.Debug.WriteLine(String.Format("IP:{0} Now Sending... new setdata data! Send timeout:{1}", ipAdr, timeout));

                // The file part is named setdata_pics and carries only the file name, while the
                // full path is passed separately to HttpPostUploadS2. datascorp is 0, and kind is
                // setupdata, the same kind the download requests.
                httpContentlist.Add(new HttpContent(ProtocolHttp.ContentType.File, "setdata_pics", Path.GetFileName(strExtentionFile), ProtocolHttp.EncryptType.Nothing));
                httpContentlist.Add(new HttpContent(ProtocolHttp.ContentType.String, "datascorp", 0, ProtocolHttp.EncryptType.Nothing));
                httpContentlist.Add(new HttpContent(ProtocolHttp.ContentType.String, "kind", "setupdata", ProtocolHttp.EncryptType.Nothing));
                httpContentlist.Add(new HttpContent(ProtocolHttp.ContentType.String, "Randomnum", "9999999999999999", ProtocolHttp.EncryptType.Nothing));

                result = http.HttpPostUploadS2("/cgi-bin/data_upload", new ReadOnlyCollection<HttpContent>(httpContentlist),
                                           strExtentionFile, ref httpState, ref httpRes, bAuth);

                // On failure the URI, HTTP state, response and last OS error are logged, and
                // httpState, not result, becomes the detail of code 7021.
                if (!http.IsSuccess(result))
                {
                    SharedInstance.AppLog.Write(String.Format(null, "CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}", http.UriText, "upload", httpState, httpRes, http.LastOsError));
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(7021, httpState));


                }
                TimeSpan sendTime = DateTime.Now - currDateTime;
                DateTime sendEndTime = DateTime.Now;
                System.Diagnostics.Debug.WriteLine(String.Format("{0} IP:{1} ファイル送信所要時間:{2}   Now waiting for reboot...", sendEndTime.ToString(), ipAdr, sendTime.ToString()));
                DateTime nowReset = DateTime.Now;
                // ChkBoxPing chooses the reboot wait. If true, this class's
                // WaitForEndofUpdateFirmware runs and first sleeps 60 s. If false,
                // WaitForRebootNotPing gets 6*10*20*1000 = 1,200,000 ms, which is 20 minutes, and
                // 60 * 1000 = 60,000 ms.
                if (DeviceCtrl.ChkBoxPing == true)
                {
                    result = WaitForEndofUpdateFirmware(iPAddr, nHttpPortNo, strUserName, strPassword, bHttps);
                    if (!DeviceCtrl.IsSuccess(result))
                    {
                        // Returning here keeps the wait's own failure code and skips the
                        // reboot-time log entry.
                        return result;
                    }
                }
                else
                {
                    result = WaitForRebootNotPing(iPAddr, nHttpPortNo, strUserName, strPassword, (6 * 10 * 20 * 1000)/*20分*/,
                		60 * 1000/*60sec*/, bHttps);
                    if (!DeviceCtrl.IsSuccess(result))
                    {
                        return result;
                    }
                }
                TimeSpan resetTime = DateTime.Now - nowReset;
                DateTime resetEndTime = DateTime.Now;
                SharedInstance.AppLog.Write(String.Format("{0} IP:{1} 設定アップロードに伴う、カメラの自発的再起動待ち所要時間:{2}", resetEndTime.ToString(), ipAdr, resetTime.ToString()));
                // Success is set only after the wait has finished, so callers see success only
                // when both the upload and the reboot wait succeeded.
                result = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS); //カメラから戻ってきた処理結果IDをMakeDllResultに渡して結果取得
            }
            catch (AdminConsoleException e)
            {
                result = e.ErrorCode;
                System.Diagnostics.Debug.WriteLine(String.Format("IP:{0} UpdateSetdataPics:{1}", ipAdr, e.ToString()));
                SharedInstance.AppLog.Write(e.ToString());
            }
            catch (Exception e)
            {
                result = DeviceCtrl.MakeDllRetCode(7021, 5002);
                System.Diagnostics.Debug.WriteLine(String.Format("IP:{0} UpdateSetdataPicsError:{1}", ipAdr, e.ToString()));
                SharedInstance.AppLog.Write(e.ToString());
            }

            return result;
        }
        #endregion
        #endregion
        #region プロパティファイルのバージョンフォーマット用プロパティ
        /// <summary>
        /// UAUTH and UAUTHMTD are keys looked up in setdata text with GetKeywordString2; the
        /// var-prefixed keys are looked up in the reg_user response with GetKeywordString.
        /// </summary>
        private static string AUTH_TYPE = "UAUTH";//認証レベル
        private static string AUTH_METHOD = "UAUTHMTD";//認証対象
        private static string REGUSER_AUTH_TYPE = "var iUser";//認証レベル
        private static string REGUSER_AUTH_METHOD = "var giAuth"; //認証例外ユーザーの認証
        #endregion
	}
     #endregion
 }
