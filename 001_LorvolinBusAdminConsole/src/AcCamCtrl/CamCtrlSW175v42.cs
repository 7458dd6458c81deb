/*
 * Camera control for model number 106, built on CamCtrlSW175. A download saves the camera's setup
 * data as a .pcs file, then fetches the settings text again and turns it into viewing files. An
 * upload works in this order: read the current settings, decide from them (or from the reg_user
 * page) whether a user must be registered and whether authentication is used, post the .pcs file,
 * wait for the camera to restart, then push the settings read earlier back to the camera. Several
 * methods overwrite the instance fields oHttp, m_strAdminUserName, m_strAdminPassword,
 * m_nHttpPortNo and m_IPAddress, so these hold the values of the most recent call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Collections.ObjectModel;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcForms;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    public class CamCtrlSW175v42 : CamCtrlSW175
    {
        #region プロパティ

        /// <summary>
        /// Fixed model number for this camera type; it does not depend on any camera response.
        /// </summary>
        public override int ModelNo
        {
            get
            {
                return 106;
            }
        }

        /// <summary>
        /// Keys that GetKeywordString2 looks up in the settings text from GetSetdata;
        /// UploadPropertyS2 compares the values it finds as strings such as "0", "1" and "2".
        /// </summary>
        private static string AUTH_TYPE = "UAUTH"; // 認証種別(0 なし 1 ダイジェスト認証)
        private static string AUTH_METHOD = "UAUTHMTD"; // ダイジェスト認証方式(0 MD5 1 SHA-256 2 なし)
        /// <summary>
        /// Keys that GetKeywordString looks up in the reg_user page; spaces are stripped from the
        /// values before comparing, and they are read only when the settings text left the
        /// authentication mode undecided.
        /// </summary>
        private static string REGUSER_AUTH_TYPE = "var iUser"; // 認証種別(0 VAPIX 1(ダイジェスト認証) 2 なし)
        private static string REGUSER_AUTH_METHOD = "var giAuth"; // ダイジェスト認証方式(0 MD5 1 SHA-256 2 なし)

        #endregion

        #region コンストラクタ

        /// <summary>
        /// カメラ制御モジュール　コンストラクタ
        /// </summary>
        public CamCtrlSW175v42()
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 設定データファイル (XMLファイル) をカメラから Windows 上にダウンロードする
        /// </summary>
        /// <param name="ipAddr">カメラの IPアドレス</param>
        /// <param name="strWinSavePath">カメラの設定データファイルの Windows上での保存先フォルダ</param>
        /// <param name="strWinSaveFileName">カメラの設定データファイルの Windows上での保存ファイル名</param>
        /// <param name="bHttps">true (HTTPS), false (HTTP)</param>
        /// <returns>戻り値</returns>
        public override int DownloadSetupFile(System.Net.IPAddress ipAddr, string strWinSavePath
                                    , string strWinSaveFileName, bool bHttps)
        {
            // Download runs in two stages. First the raw setup data is saved as
            // <strWinSaveFileName>.pcs in strWinSavePath, then the settings text is fetched
            // through GetSetdata and handed to DiffControl, which writes into a ViewingData
            // subfolder. A failure in either stage returns that stage's code at once.
            int ret;

            // Viewing画面閲覧データファイルを保存するフォルダ名
            string strViewingDataSavePath;

            // Basic認証のユーザ名/パスワード
            string userName, password;

            // カメラから返された設定データ
            byte[] btSetData;

            // Basic認証のユーザ名/パスワード
            int httpPortNo;
            // Port and admin credentials come from the instance, not from parameters, so they must
            // already be set, for example by an earlier UploadPropertyS2.
            httpPortNo = m_nHttpPortNo;
            userName = m_strAdminUserName;
            password = m_strAdminPassword;

            // Filled by GetSetdata through its ref parameter; decoding below relies on it holding
            // bytes whenever GetSetdata reports success.
            btSetData = null;

            //カメラから設定データを取得し Windows上に保存する
            ret = DownloadFile_S2(ipAddr, httpPortNo, userName, password, strWinSavePath, strWinSaveFileName, 0, bHttps);

            // A failed .pcs download returns before any viewing data is made, so no ViewingData
            // folder is created.
            if (!DeviceCtrl.IsSuccess(ret))
            {
                return ret; // エラー終了
            }

            // 2021/09/15 SW17.5インターフェイス対応 ViewingData作成処理を変更する

            //CGIから取得する最新の設定データ(JSON)を取得する(ダウンロード時点で既に合致はしているが一応取得しておく2021/09/04)
            ret = GetSetdata(ipAddr, ref btSetData, bHttps);
            if (!DeviceCtrl.IsSuccess(ret))
            {
                return ret; // エラー終了
            }

            //参照データ用のフォルダがなければ作成する
            strViewingDataSavePath = Path.Combine(strWinSavePath, "ViewingData");
            // The folder is created only when missing, so repeated downloads into the same folder
            // reuse it.
            if (!Directory.Exists(strViewingDataSavePath))
            {
                Directory.CreateDirectory(strViewingDataSavePath);
            }

            // JSON → 各種ファイル作成処理へ
            string strResult;
            // The settings bytes are decoded as UTF-8, and SaveCGIFile gets the same base name as
            // the .pcs file, so both outputs share that name.
            strResult = Encoding.UTF8.GetString(btSetData);
            DiffControl diff = new DiffControl();
            diff.SaveCGIFile(strResult, strViewingDataSavePath, strWinSaveFileName);

            // On success this is the code from GetSetdata, not the one from the file download.
            return ret;
        }

        /// <summary>
        /// 切出画像指定窓ファイル (XMLファイル) をカメラから Windows 上にダウンロードする
        /// </summary>
        /// <param name="ipAddr">カメラの IPアドレス</param>
        /// <param name="strWinSavePath">カメラの設定データファイルの Windows上での保存先フォルダ</param>
        /// <param name="strWinSaveFileName">カメラの設定データファイルの Windows上での保存ファイル名</param>
        /// <param name="bHttps">true (HTTPS), false (HTTP)</param>
        /// <returns>戻り値</returns>
        public override int DownloadSceneFile(System.Net.IPAddress ipAddr, string strWinSavePath
                                    , string strWinSaveFileName, bool bHttps)
        {
            // 2021/09/20 このカメラは切出対応していないためエラーを返却する
            int ret = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.DllFuncCode.DownloadiNihilFile, (int)DeviceCtrl.HttpStateCode.DeviceNotSupport);

            // No request is sent: every call returns DeviceNotSupport under the DownloadiNihilFile
            // function code, so callers always get a not-supported result for this model.
            return ret;
        }

        /// <summary>
        /// カメラファームウェアバージョンアップ完了待ち(設定アップロード時)
        /// </summary>
        /// <param name="iPAddress">IPアドレス</param>
        /// <param name="httpPortNo">HTTPポート番号</param>
        /// <param name="userName">ユーザ名</param>
        /// <param name="password">パスワード</param>
        /// <returns>HTTPコード</returns>
        protected override int WaitForEndofUpdateFirmware(System.Net.IPAddress iPAddress, int httpPortNo, string userName, string password, bool bHttps)
        {
            //ファームウェアバージョンアップ時待ち(カメラのFW書込み時間待ち)
            System.Threading.Thread.Sleep(60000);

            // The base wait starts only after the fixed 60-second sleep above, so an upload on the
            // ping path always spends at least a minute here, even if the camera is already back.
            return base.WaitForEndofUpdateFirmware(iPAddress, httpPortNo, userName, password, bHttps);
        }

        /// <summary>
        /// 本体の自動再起動待ちを行う処理を追加する
        /// </summary>
        /// <returns>戻り値</returns>
        protected override int WaitForReboot()
        {
            //設定のアップロードファイルを送信後はカメラの自発的再起動待ち
            int nRet;

            // Only a fixed 60-second sleep; the camera is never contacted. The OK code is always
            // returned, so a camera that has not restarted within that time goes undetected here.
            System.Threading.Thread.Sleep(60000);

            nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.DllFuncCode.Common, (int)DeviceCtrl.HttpStateCode.OK);

            return nRet;
        }

        /// <summary>
        /// pcsファイルをカメラにアップロードする(SC175)
        /// </summary>
        /// <param name="iPAddr"></param>
        /// <param name="nHttpPortNo"></param>
        /// <param name="strUserName"></param>
        /// <param name="strPassword"></param>
        /// <param name="strExtentionFile"></param>
        /// <param name="modelName"></param>
        /// <returns></returns>
        protected override int UploadPropertyS2(System.Net.IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string strExtentionFile, string modelName, bool bHttps)
        {
            // Stores the port and credentials on the instance; DownloadSetupFile reads these same
            // fields later.
            m_strAdminUserName = strUserName;
            m_strAdminPassword = strPassword;
            m_nHttpPortNo = nHttpPortNo;

            bool bRet1 = true;
            bool bRet2 = true;
            // Updated below from the UAUTH and UAUTHMTD values; the reg_user page is consulted
            // only when it ends at 2.
            int retAuth = 2;                    // 認証方式 0:認証機密通信 1:認証通信 2:なし
            bool bUnRegered = false;            // 登録解除

            // Only the extension is checked, case-insensitively, so "x.PCS" passes and "x.pcs.bak"
            // fails. This check sits before the try block, so the exception reaches the caller
            // directly and the finally release does not run.
            if (0 != string.Compare(Path.GetExtension(strExtentionFile), ".pcs", true, System.Globalization.CultureInfo.CurrentCulture))
            {
                int ret = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.DllFuncCode.UploadProp,
                                                        (int)DeviceCtrl.PCScodeFileTypeChk);
                throw (new AdminConsoleException(ret));
            }

            string ipstr;
            ipstr = ConvertIp.ToString(iPAddr.GetAddressBytes());

            int httpRet;
            try
            {
                byte[] btSetData = null;
                // The current settings are captured before the upload and kept in btSetData; they
                // are pushed back after the .pcs upload and the restart.
                httpRet = GetSetdata(iPAddr, ref btSetData, bHttps);

                if (!DeviceCtrl.IsSuccess(httpRet))
                {
                    return httpRet;
                }

                string strResult = Encoding.UTF8.GetString(btSetData);

                string szAUTH_type = string.Empty;
                string szAUTH_method = string.Empty;
                string key = AUTH_TYPE;
                szAUTH_type = this.GetKeywordString2(key, strResult);
                // UAUTH "0" clears bRet1. That later triggers the user=1 registration post and, if
                // the upload does not complete, the user=0 release in finally.
                if (szAUTH_type == "0")
                {
                    bRet1 = false;      // 認証なしなので取得しない
                    retAuth = 1;
                }
                else if (szAUTH_type == "1")
                {
                    retAuth = 1;
                }

                // bRet2 becomes the bAuth argument of UpdateSetdataS2; it stays true only when
                // UAUTHMTD has a value other than "2".
                key = AUTH_METHOD;
                szAUTH_method = this.GetKeywordString2(key, strResult);
                if (szAUTH_method == "2")
                {
                    bRet2 = false;      // 認証なしなので取得しない
                    retAuth -= 1;
                }
                else if (szAUTH_method == string.Empty)
                {
                    bRet2 = false;
                }
                else
                {
                    retAuth -= 1;
                }

                // retAuth stays 2 only when UAUTH is neither "0" nor "1" and UAUTHMTD is empty.
                // Example: UAUTH "1" with UAUTHMTD "1" gives 2-1-1 = 0, so this block is skipped
                // with both flags true. UAUTH "2" with an empty UAUTHMTD keeps 2, so the reg_user
                // page is read.
                if(retAuth == 2)
                {
                    ProtocolHttp oHead = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                    // The new connection also replaces the shared oHttp field, which the request
                    // below goes through.
                    oHttp = oHead;

                    if (bHttps == true) { oHead.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes()); }

                    int state1 = -1;

                    string strResult1 = string.Empty;

                    // 認証設定を確認するためにカメラのユーザ登録画面を取得する
                    string param1 = "";
                    // An empty form body is posted just to read the page; the response text
                    // decides both flags.
                    httpRet = oHttp.HttpPost("/cgi-bin/reg_user",
                                            "application/x-www-form-urlencoded", param1, ref state1, ref strResult1, bHttps);

                    if (!oHttp.IsSuccess(httpRet))
                    {
                        // A 404 is taken as no authentication. Any other failure ends the method
                        // with that code; bRet1 is still true here, so finally sends no release.
                        if (404 != httpRet)
                        {
                            return httpRet;
                        }

                        // カメラ画面遷移で404エラーが発生した場合は認証なしのため処理を継続する
                        bRet1 = false;
                        bRet2 = false;
                    }
                    else
                    {
                        // Both flags are reset to true and then cleared only by the page values,
                        // so the settings-text results do not carry over.
                        bRet1 = true;
                        bRet2 = true;

                        // 認証方式、認証種別取得
                        szAUTH_type = string.Empty;
                        szAUTH_method = string.Empty;
                        string key1 = REGUSER_AUTH_TYPE;
                        szAUTH_type = this.GetKeywordString(key1, strResult1);
                        // Spaces are removed before comparing, so a value such as " 1" still
                        // counts as "1".
                        szAUTH_type = szAUTH_type.Replace(" ", "");
                        if (szAUTH_type != "1")
                        {
                            bRet1 = false;      // 認証なしなので取得しない
                        }

                        key1 = REGUSER_AUTH_METHOD;
                        szAUTH_method = this.GetKeywordString(key1, strResult1);
                        szAUTH_method = szAUTH_method.Replace(" ", "");
                        // An empty giAuth value is treated like "2" and turns off the
                        // authenticated upload.
                        if (szAUTH_method == "2" || szAUTH_method == string.Empty)
                        {
                            bRet2 = false;      // 認証なしなので取得しない
                        }
                    }
                } // if(retAuth == 2)

                // With bRet1 false, a user is registered with user=1 before uploading; finally
                // undoes this with user=0 only if UpdateSetdataS2 did not succeed.
                if (!bRet1)
                {
                    // CGI [register_user]
                    ProtocolHttp oHead = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                    oHttp = oHead;

                    if (bHttps == true) { oHead.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes()); }

                    int state1 = -1;

                    string strResult1 = string.Empty;
                    string param1 = "user=1";
                    httpRet = oHttp.HttpPost("/cgi-bin/reg_user",
                                            "application/x-www-form-urlencoded", param1, ref state1, ref strResult1, bHttps);

                    // 2021/09/20 ユーザアカウント登録済みなののステータスを接続成功に変更する
                    httpRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.DllFuncCode.Common, (int)DeviceCtrl.HttpStateCode.OK);

                    // The registration result has already been replaced by the OK code, so a
                    // failed user=1 post does not stop the upload.
                    DeviceCtrl.StGetInfo tmp = null;
                    DeviceCtrl.GetInfo(iPAddr, nHttpPortNo, strUserName, strPassword, modelName, ref tmp, bHttps);
                }

                // bRet2 decides whether the multipart upload uses authentication.
                httpRet = UpdateSetdataS2(iPAddr, nHttpPortNo, strUserName, strPassword, strExtentionFile, modelName, bHttps, bRet2);
                if (!DeviceCtrl.IsSuccess(httpRet))
                { 
                    return httpRet;
                }

                // Set once the .pcs upload and restart wait succeed, so finally no longer releases
                // the user, even if re-applying the settings fails.
                bUnRegered = true;

                // 取得した設定データをアップロードする
                long nIndex = 1;
                CamNetworkInfo propertyNetworkNow = null;

                string str = string.Empty;
                str = Encoding.UTF8.GetString(btSetData);

                // Re-applies the settings captured before the upload, passing null network info
                // and index 1.
                httpRet = UploadSetdata3(iPAddr, str, propertyNetworkNow, nIndex, bHttps);
                if (!DeviceCtrl.IsSuccess(httpRet))
                {
                    return httpRet;
                }
            }
            catch(AdminConsoleException ex)
            {
               // Errors thrown in the try become the return value instead of propagating; the
               // finally block still runs afterwards.
               httpRet = ex.ErrorCode;

                System.Diagnostics.Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPics:{1}", ipstr, ex.ToString()));
                SharedInstance.AppLog.Write(ex.ToString());
            }
            catch (Exception e)
            {
                // Any other exception is reported as ParameterErrCode under the UpdateSetdataPics
                // function code.
                httpRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.DllFuncCode.UpdateSetdataPics, (int)DeviceCtrl.ParameterErrCode);
                
                System.Diagnostics.Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPicsError:{1}", ipstr, e.ToString()));
                SharedInstance.AppLog.Write(e.ToString());
            }
            finally
            {
                // アカウント解除
                if ((bRet1 == false) 
                    && (bUnRegered == false))
                {
                    // Runs on every exit from the try, early returns included. The user=0 post is
                    // sent only when bRet1 is false and UpdateSetdataS2 has not succeeded.
                    ProtocolHttp oHead = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                    oHttp = oHead;

                    if (bHttps == true) { oHead.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes()); }

                    // 終了CGI
                    int state = -1;
                    string strResult = string.Empty;
                    string param = "user=0";
                    oHttp.HttpPost("/cgi-bin/reg_user",
                                        "application/x-www-form-urlencoded", param, ref state, ref strResult, bHttps);
                }

            } // try

            // On a full success this is the result of UploadSetdata3.
            return httpRet;
        }

        /// <summary>
        /// 利用レンジの小さいパラメータの値変更処理に対応する(SW175 + 認証対応)
        /// </summary>
        /// <param name="strSetData"></param>
        /// <param name="iCGIhttpMethodList"></param>
        /// <param name="strCGINameList"></param>
        /// <param name="strCGIParmList"></param>
        /// <param name="mergeFlg"></param>
        /// <returns></returns>
        protected override int Setdata3ParamMergeFlgToUpload(string strSetData, List<int> iCGIhttpMethodList, List<string> strCGINameList,
                                 List<string> strCGIParmList, List<bool> brebootList, long mergeFlg)
        {
            // Passes every argument unchanged to CamCtrlSW175 and returns its result.
            int ret = base.Setdata3ParamMergeFlgToUpload(strSetData, iCGIhttpMethodList, strCGINameList,
                                                                    strCGIParmList, brebootList, mergeFlg);
            return ret;
        }

        #region Method

        /// <summary>
        /// 初期設定ファイルをダウンロードする(SW175)
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="nHttpPortNo"></param>
        /// <param name="strUserName"></param>
        /// <param name="strPassword"></param>
        /// <param name="strWinSavePath"></param>
        /// <param name="strWinSaveFileName"></param>
        /// <param name="nType"></param>
        /// <returns></returns>
        private int DownloadFile_S2(System.Net.IPAddress ipAddr, int nHttpPortNo, string strUserName
                            , string strPassword, string strWinSavePath, string strWinSaveFileName
                            , int nType, bool bHttps)
        {
            // Downloads the setup data with a binary GET and saves it to disk. Every failure is
            // logged and turned into a return code instead of being thrown: checked errors use the
            // DownloadiNihilFile code, anything unexpected becomes ParameterErrCode.
            ProtocolHttp http = new ProtocolHttp(ipAddr, nHttpPortNo, strUserName, strPassword);
            // Only nType 0 sends a request. For any other value wr stays null, the status check
            // throws, and the general catch returns ParameterErrCode.
            WebResult wr = null;

            string strSaveFilePath = string.Empty;

            FileCtrl fCtrl = null;

            if (bHttps == true) { http.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes()); }

            try
            {
                // ファイル保存先フォルダチェック
                if (true == string.IsNullOrEmpty(strWinSavePath))
                {
                    // フォルダが空なのでエラーとする
                    throw new AdminConsoleException(
                        DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.DllFuncCode.DownloadiNihilFile,
                                                    (int)DeviceCtrl.FilePathNotFound));
                }

                // 指定したフォルダが存在しない場合はエラーとする
                if (Directory.Exists(strWinSavePath) == false)
                {
                    // A missing folder returns the same FilePathNotFound code as an empty path or
                    // a null address, so callers cannot tell these cases apart.
                    throw new AdminConsoleException(
                        DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.DllFuncCode.DownloadiNihilFile,
                                                    (int)DeviceCtrl.FilePathNotFound));
                }

                // IPアドレスのnullチェック
                if (ipAddr == null)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.DllFuncCode.DownloadiNihilFile, (int)DeviceCtrl.FilePathNotFound));
                }

                // The address is stored on the instance only after all argument checks pass.
                m_IPAddress = ipAddr;

                fCtrl = new FileCtrl();

                // HTTP設定
                http.TimeoutSend = DeviceCtrl.HttpSendTimeout;
                http.TimeoutRecv = DeviceCtrl.HttpRecvTimeout;

                // Three retries with a RetryInterval of 3000, on top of the shared send and
                // receive timeouts.
                http.RetryCnt = 3;
                http.RetryInterval = 3000;

                // カメラから初期設定ファイルをダウンロードする
                if (nType == 0)
                {
                    // CGI [data_download(COMMANDUPDATE)]
                    wr = http.HttpGet("/cgi-bin/data_download?kind=setupdata"
                                , ProtocolHttp.ResponseTypes.Binary, bHttps);

                    // Example: folder C:\cfg and name cam1 give C:\cfg\cam1.pcs.
                    strSaveFilePath = string.Format("{0}.pcs", strWinSaveFileName);
                    strSaveFilePath = Path.Combine(strWinSavePath, strSaveFilePath);

                }

                // HTTP返却ステータスの判定
                if (!http.IsSuccess(wr.StatusCode))
                {
                    // A non-success HTTP status becomes the detail value of the returned code.
                    throw new AdminConsoleException(
                        DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.DllFuncCode.DownloadiNihilFile,
                                        wr.StatusCode));
                }

                // 保存する為にカメラからダウンロードしたバイナリデータがnullでないか判定する
                if (null != wr.ResponseByteArray)
                {
                    // カメラからダウンロードしたバイナリデータをファイルに保存する
                    int nSaveRet = fCtrl.Save(wr.ResponseByteArray
                        , strSaveFilePath);

                    // A save failure maps FileCtrl's error detail into a DownloadiNihilFile code.
                    // If the response has no bytes, nothing is written, yet the method still
                    // returns OK.
                    if (FileCtrl.IsSuccess(nSaveRet) == false)
                    {
                        throw new AdminConsoleException(
                            DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.DllFuncCode.DownloadiNihilFile
                            , FileCtrl.GetDllErrDetail(nSaveRet)));
                    }
                }

                // すべて成功したら、正常終了コードを設定する
                int nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.DllFuncCode.Common, (int)DeviceCtrl.HttpStateCode.OK);

                return nRet;
            }
            catch (AdminConsoleException aex)
            {
                SharedInstance.AppLog.Write(aex.ToString());

                return aex.ErrorCode;
            }
            catch (Exception ex)
            {
                SharedInstance.AppLog.Write(ex.ToString());

                return DeviceCtrl.MakeDllRetCode(
                    (int)DeviceCtrl.DllFuncCode.DownloadiNihilFile
                           , (int)DeviceCtrl.ParameterErrCode);
            }

        }

        private int UpdateSetdataS2(System.Net.IPAddress iPAddr, int nHttpPortNo, string strUserName
                                    , string strPassword, string strExtentionFile, string modelName,
                                    bool bHttps, bool bAuth)
        {
            // Posts the .pcs file as a multipart upload to data_upload, then waits for the camera
            // to restart, using DeviceCtrl.ChkBoxPing to pick the wait. Failures are logged and
            // returned as codes.
            int nRet;

            ProtocolHttp http =null;
            List<HttpContent> contents = null;
            string ipStr;

            
            string cgiName = null;

            ipStr = ConvertIp.ToString(iPAddr.GetAddressBytes());
            try
            {
                DateTime timeStrStateSend = DateTime.Now;

                ProtocolHttp httpTmp = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                http = httpTmp;
                // The connection is stored in the shared oHttp field as well as in the local
                // variable.
                oHttp = httpTmp;

                if (bHttps == true) { httpTmp.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes()); }

                // CGI [data_upload]
                int nStateCode = -1;
                cgiName = string.Empty;

                // HTTP 送信タイムアウト時間を求める
                int sendTimeOut = CalculateVersionUpSendTimeout(strExtentionFile);
                // The send timeout is computed from the upload file, and the receive timeout
                // reuses the same value.
                http.TimeoutSend = sendTimeOut;
                http.TimeoutRecv = http.TimeoutSend;

                // 設定ファイルのアップロード
                contents = new List<HttpContent>();

                Debug.WriteLine(string.Format("IP:{0} Now Sending... new setdata data! Send timeout:{1}"
                                                , ipStr, sendTimeOut));


                // Form fields: the file part setdata_pics named after the file, plus the text
                // fields datascorp, kind=setupdata and Randomnum. The full path strExtentionFile
                // is passed separately to HttpPostUploadS2.
                contents.Add(new HttpContent(ProtocolHttp.ContentType.BinaryFile
            , "setdata_pics", Path.GetFileName(strExtentionFile), ProtocolHttp.EncryptType.None));

                contents.Add(new HttpContent(ProtocolHttp.ContentType.Text, "datascorp", 0
                                , ProtocolHttp.EncryptType.None));
                contents.Add(new HttpContent(ProtocolHttp.ContentType.Text, "kind", "setupdata"
                                , ProtocolHttp.EncryptType.None));
                contents.Add(new HttpContent(ProtocolHttp.ContentType.Text, "Randomnum", "9999999999999999"
                                , ProtocolHttp.EncryptType.None));

                // bAuth comes from the authentication checks in UploadPropertyS2; cgiName receives
                // the response text that the error log prints.
                nRet = http.HttpPostUploadS2("/cgi-bin/data_upload", new ReadOnlyCollection<HttpContent>(contents), strExtentionFile, ref nStateCode, ref cgiName, bAuth);

                if (!http.IsSuccess(nRet))
                {
                    SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}"
                        , http.UriText, "upload", nStateCode, cgiName, http.LastOsError));

                    // The HTTP state of the upload becomes the detail of the returned
                    // UpdateSetdataPics code.
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.DllFuncCode.UpdateSetdataPics
                            , nStateCode));
                }
                Debug.WriteLine(string.Format("{0} IP:{1} ファイル送信所要時間:{2}   Now waiting for reboot..."
                                                , DateTime.Now.ToString(), ipStr, (DateTime.Now - timeStrStateSend).ToString()));
                // Start of the restart wait; the elapsed time is logged below only if the wait
                // succeeds.
                DateTime timeStartSendto = DateTime.Now;

                // pingを実行するかどうかのチェック
                if (DeviceCtrl.ChkBoxPing == true)
                {

                    // ファームウェアアップデート完了待ち
                    nRet = WaitForEndofUpdateFirmware(iPAddr, nHttpPortNo, strUserName, strPassword, bHttps);

                    // With ping enabled, this class's override first sleeps 60 seconds and then
                    // runs the base wait; a failure returns at once and skips the timing log.
                    if (DeviceCtrl.IsSuccess(nRet) == false)
                    { return nRet; }

                }
                else
                {
                    // ping未実行時：起動中と思われるためしばらく待つ
                    nRet = WaitForRebootNotPing(iPAddr, nHttpPortNo, strUserName, strPassword, 1200000, 60000, bHttps);
                    // Without ping, the wait goes to WaitForRebootNotPing with the values 1200000
                    // and 60000; a failure returns at once and skips the timing log.
                    if (DeviceCtrl.IsSuccess(nRet) == false)
                    { return nRet; }

                }

                TimeSpan tsRebootWait = DateTime.Now - timeStartSendto;
                SharedInstance.AppLog.Write(string.Format("{0} IP:{1} 設定アップロードに伴う、カメラの自発的再起動待ち所要時間:{2}"
                                                                , DateTime.Now.ToString(), ipStr, tsRebootWait.ToString()));

                // OK HTTPコードを返却する
                nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.DllFuncCode.Common
                                , (int)DeviceCtrl.HttpStateCode.OK);
            }
            catch (AdminConsoleException ex)
            {
                // Checked errors return their own code after logging, instead of propagating.
                nRet = ex.ErrorCode;

                Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPics:{1}", ipStr, ex.ToString()));
                SharedInstance.AppLog.Write(ex.ToString());

            }
            catch (Exception ex)
            {
                // Any other exception is reported as ParameterErrCode under UpdateSetdataPics.
                nRet = DeviceCtrl.MakeDllRetCode((int)DeviceCtrl.DllFuncCode.UpdateSetdataPics
                        , (int)DeviceCtrl.ParameterErrCode);

                Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPicsError:{1}", ipStr, ex.ToString()));
                SharedInstance.AppLog.Write(ex.ToString());
            }

            // OK only when both the upload and the chosen restart wait succeed.
            return nRet;
        }

        #endregion   // Method

        #endregion

    }
}
