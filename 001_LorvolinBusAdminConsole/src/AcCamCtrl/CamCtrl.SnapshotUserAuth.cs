/*
 * Fetches JPEG snapshots from a camera's CGI and sets up or reads its user authentication, turning
 * each HTTP outcome into a code built by MakeDllRetCode. GetSnapshotCameraImage names a file from
 * the device name and IP address, asks GetSnapshotCameraImageRetry for a resolution-640 image and
 * saves it; the retry method first sends a request with resolution, a random page value and
 * channel, then one with the channel only. SetEasyIpDetail, UserAuthConfiguration and
 * UserAuthConfiguration_BB post settings, and the two auth setters copy the credentials into the
 * DevSettingData and set its UserAuthState when the post succeeds. ResolveUserAuthConfiguration
 * posts an empty body and maps the reply to UserAuthState 0, 1 or 2. Each method builds its own
 * ProtocolHttp, and its finally block writes elapsed time and OK/NG through Debug.WriteLine, which
 * the #define DEBUG keeps compiled in this file in any build configuration.
 */
#define DEBUG

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using System;
using System.Diagnostics;
using System.Net;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    /// <summary>
    /// CamCtrl Class
    /// AdminConsoleのカメラ機器コントロールクラス
    /// </summary>
    public partial class CamCtrl : DeviceCtrl
    {
        #region + 保存型カメラ画像取得処理
        /// <summary>
        /// カメラ画像取得処理(任意の解像度)
        /// </summary>
        /// <param name="iPAddr">IPアドレス</param>
        /// <param name="nHttpPortNo">HTTPポート番号</param>
        /// <param name="strUserName">ユーザ名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="rootSavePath">画像を保存するパス</param>
        /// <param name="getInfo">確認プロトコルで取得した機器情報</param>
        /// <param name="bHttps">HTTPS通信フラグ(true:HTTPS通信 false:HTTP通信)</param>
        /// <returns>処理結果コード</returns>
        public override int GetSnapshotCameraImage(System.Net.IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string rootSavePath, ref StGetInfo getInfo, bool bHttps)
        {
            int ret;
            string strSaveFilePath;
            // Starts null and is filled through ref by GetSnapshotCameraImageRetry only when a
            // fetch succeeds.
            System.Drawing.Bitmap bmp = null;

            // 保存ファイルパスを生成
            strSaveFilePath = string.Format("{0}_{1}.jpg", ReplaceInvalidSnapshotFileNameChars(getInfo.name), ConvertIp.ToString(iPAddr.GetAddressBytes()));
            // The file name is the cleaned device name, an underscore, the IP text and ".jpg",
            // placed under rootSavePath; for example a name "Cam/1" gives "Cam_1_" followed by the
            // IP text. A null name is passed through by ReplaceInvalidSnapshotFileNameChars and
            // string.Format renders it as empty, so the name then starts with "_".
            strSaveFilePath = System.IO.Path.Combine(rootSavePath, strSaveFilePath);

            // カメラ画像取得を行う
            ret = GetSnapshotCameraImageRetry(iPAddr, nHttpPortNo, strUserName, strPassword, 640, ref bmp, -1, bHttps);

            // Returning here, before the try, keeps the finally below from calling Dispose on a
            // bitmap that the retry did not assign.
            if (!IsSuccess(ret))
            {
                return ret;
            }

            try
            {
                // 画像ファイルの保存
                bmp.Save(strSaveFilePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                // Success is reported as a code whose two parts are both DLL_RET_SUCCESS.
                ret = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
            }
            catch (System.ArgumentNullException args)
            {
                //nullが引数についていたらここにくる
                SharedInstance.AppLog.Write(args.ToString());
                // A null argument to Save is logged on its own but yields the same internal camera
                // error as any other exception.
                ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_INTERNAL);
            }
            catch (Exception ex)
            {
                //その他例外ならここにくる
                SharedInstance.AppLog.Write(ex.ToString());
                // Any other save failure, such as an unwritable path, is logged and mapped to the
                // internal camera error.
                ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_INTERNAL);
            }
            finally
            {
                // The bitmap is disposed whether or not Save succeeded; the result of this method
                // is the file on disk, not the image.
                bmp.Dispose();
            }

            // The return code is either the success code or the internal camera error from the
            // save step.
            return ret;
        }

        /// <summary>
        /// ファイル名に使用できない文字を'_'に置き換えます
        /// </summary>
        /// <param name="name">機器名</param>
        /// <returns>ファイル名に使用できる文字列</returns>
        private static string ReplaceInvalidSnapshotFileNameChars(string name)
        {
            // Null and empty names are returned unchanged, with no replacement.
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            // The invalid set comes from the platform, so the characters replaced can differ
            // between operating systems.
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
            char[] chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // Each character found in the invalid set is swapped for '_' in place, so the
                // result keeps the input's length; "Cam/1" becomes "Cam_1".
                if (Array.IndexOf(invalidChars, chars[i]) >= 0)
                {
                    chars[i] = '_';
                }
            }
            // A new string is built from the edited array; the input string itself is not changed.
            return new string(chars);
        }
        #endregion

        #region + 保存型カメラ画像取得処理
        /// <summary>
        /// カメラ画像取得処理(リトライ)
        /// </summary>
        /// <param name="iPAddr">IPアドレス</param>
        /// <param name="nHttpPortNo">HTTPポート番号</param>
        /// <param name="strUserName">ユーザ名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="nSize">サイズ識別子(大大0、大1、中0、中1、小)</param>
        /// <param name="imageBitmap">取得したサムネイル画像</param>
        /// <param name="nChNo">チャンネル番号(0始まり:デフォルト値)</param>
        /// <param name="bHttps">HTTPS通信フラグ(true:HTTPS通信 false:HTTP通信)</param>
        /// <returns>処理結果コード</returns>
        public int GetSnapshotCameraImageRetry(System.Net.IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, int nSize, ref System.Drawing.Bitmap imageBitmap, int nChNo, bool bHttps)
        {
            // Every path below overwrites this value, through the try branches or the catch.
            int ret = -1;
            string cgiParm;
            System.Drawing.Image image = null;
            ProtocolHttp Http;
            int httpState = 0;
            int nEncryptState;

            cgiParm = string.Empty;

            // Start time for the elapsed-seconds figure written to the debug output in the finally
            // block.
            DateTime transStart = System.DateTime.Now;
            var random = new Random();
            // キャッシュされないように整数値を設定
            int nPage = random.Next(1000, 100000);
            // Channels 0 to 3 are sent 1-based, so nChNo 2 with nSize 640 and page 4321 gives
            // "/cgi-bin/camera?resolution=640&page=4321&ch=3"; any other channel, such as the
            // default -1, omits ch. The page value is a random integer from 1000 to 99999, so the
            // URL differs between calls.
            if (0 <= nChNo && nChNo <= 3) cgiParm = string.Format("/cgi-bin/camera?resolution={0:d}&page={1:d}&ch={2:d}", nSize, nPage, nChNo + 1);
            else cgiParm = string.Format("/cgi-bin/camera?resolution={0:d}&page={1:d}", nSize, nPage);
            // 大大0＋大1＋中0＋中1固定のCGIパラメータ
            var cgiParamSizeAllconst = string.Format("/cgi-bin/camera?ch={0:d}", Math.Max(0, nChNo) + 1);

            // The fallback URL carries only the channel, clamped at 0 before adding 1: nChNo -1
            // gives ch=1, and nChNo 5 gives ch=6 because no upper limit applies here.
            try
            {
                // CGIプロトコル通信用インスタンス生成
                Http = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                // For HTTPS, the host text is set to the IP address string before any request is
                // made.
                if (bHttps == true)
                {
                    Http.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                }

                // Cleared so that only an image returned by this HttpGet call is used and later
                // disposed.
                image = null;
                // HttpGet returns its code and fills both httpState and image through ref.
                ret = Http.HttpGet(cgiParm, ref httpState, ref image, bHttps);

                if (Http.IsSuccess(ret) == true)
                {
                    // The returned image is copied into a new Bitmap so the original can be
                    // disposed in the finally block while the copy goes back to the caller.
                    imageBitmap = new System.Drawing.Bitmap(image);
                    nEncryptState = Http.EncryptState;
                    // The encryption state is stored on the instance only after a successful
                    // fetch, so a failed fetch leaves the earlier value in m_nEncryptState.
                    m_nEncryptState = nEncryptState;
                    ret = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                }
                else
                {
                    // 固定パラメータで再取得
                    image = null;
                    // Second and last attempt, using the channel-only URL built above.
                    ret = Http.HttpGet(cgiParamSizeAllconst, ref httpState, ref image, bHttps);

                    if (Http.IsSuccess(ret) == true)
                    {
                        imageBitmap = new System.Drawing.Bitmap(image);
                        nEncryptState = Http.EncryptState;
                        m_nEncryptState = nEncryptState;
                        ret = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                    }
                    else
                    {
                        // When both requests fail, httpState from the second request becomes the
                        // minor part of the error code.
                        ret = MakeDllRetCode(DLL_ERR_CAM, httpState);
                    }
                }
            }
            catch (System.Exception ex)
            {
                SharedInstance.AppLog.Write(ex.ToString());
                // An exception from ProtocolHttp or from the Bitmap copy is logged and reported as
                // the internal camera error.
                ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_INTERNAL);
            }
            finally
            {
                string tmpStr;

                // 取得した画像はBitmapへ複製済みなので解放する
                if (null != image)
                {
                    // Only the image from the last HttpGet call is disposed here; the caller
                    // receives the copied Bitmap.
                    image.Dispose();
                }

                // The success test uses the final ret, so an exception shows as NG.
                if (true == IsSuccess(ret))
                {
                    tmpStr = "OK";
                }
                else
                {
                    tmpStr = "NG";
                }
                // 処理結果をデバッグ出力ウィンドウに表示する
                var sendTime = DateTime.Now - transStart;
                // Debug-only trace of the elapsed seconds, the IP address and OK/NG; it does not
                // change the returned code.
                Debug.WriteLine(string.Format("【所要時間】カメラサムネイル取得: {0}秒 IPv4Address:{1} 結果:{2}", sendTime.TotalSeconds, ConvertIp.ToString(iPAddr.GetAddressBytes()), tmpStr));
            }

            return ret;
        }
        #endregion

        #region + IPアドレス直接登録(IP簡単有効設定_詳細設定)

        /// <summary>
        /// IP簡単有効設定(無制限)を行います
        /// </summary>
        /// <param name="iPAddr">IPアドレス</param>
        /// <param name="nHttpPortNo">HTTPポート番号</param>
        /// <param name="strUserName">ユーザ名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="camera">複数機器設定情報</param>
        /// <param name="bHttps">HTTPS通信フラグ(true:HTTPS通信 false:HTTP通信)</param>
        /// <returns>処理結果コード</returns>
        public int SetEasyIpDetail(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, DevSettingData camera, bool bHttps)
        {
            // Starts as the internal camera error, so an exception before the post is reported
            // that way unless a catch below sets a code.
            int ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_INTERNAL);
            int httpState = 0;

            DateTime transStart = System.DateTime.Now;
            try
            {
                // CGIプロトコル通信用インスタンス生成
                ProtocolHttp Http = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                if (bHttps == true)
                {
                    // For HTTPS, the host text is set to the IP address string before the post.
                    Http.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                }

                string httpRes = null;

                // Sends the fixed body "time=unlimited" to /cgi-bin/easyipset; httpState and
                // httpRes are filled through ref.
                ret = Http.HttpPost("/cgi-bin/easyipset", "time=unlimited", ref httpState, ref httpRes, bHttps);

                if (!Http.IsSuccess(ret))
                {
                    // The log records the URI, CGI path, body, HTTP state, response text and the
                    // last OS error text.
                    SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                        Http.UriText, "/cgi-bin/easyipset", "time=unlimited", httpState, httpRes, Http.LastOsError));
                    // A failed post is reported with the fixed minor code 5045 rather than
                    // httpState.
                    ret = MakeDllRetCode(DLL_ERR_CAM, 5045);
                }
                else
                {
                    ret = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                }
            }
            catch (AcCommon.AdminConsoleException adminEx)
            {
                // An AdminConsoleException carries its own result code, which is returned as it
                // stands.
                WriteAppLog(adminEx);
                ret = adminEx.ErrorCode;
            }
            catch (System.Exception ex)
            {
                WriteAppLog(ex);
                // Any other exception is logged and mapped to the internal camera error.
                ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_INTERNAL);
            }
            finally
            {
                string tmpStr;

                if (true == IsSuccess(ret))
                {
                    tmpStr = "OK";
                }
                else
                {
                    tmpStr = "NG";
                }
                // 処理結果をデバッグ出力ウィンドウに表示する
                var sendTime = DateTime.Now - transStart;
                // Debug-only trace of the elapsed seconds, IP address and OK/NG for this setting.
                Debug.WriteLine(string.Format("【所要時間】IP簡単有効設定(無制限): {0}秒 " + "IPv4Address:" + ConvertIp.ToString(iPAddr.GetAddressBytes()) + " " + "結果:" + tmpStr, sendTime.TotalSeconds));
            }

            return ret;
        }
        #endregion 

        #region + ユーザ認証設定
        /// <summary>
        /// ユーザ認証設定を行います（カメラ）
        /// </summary>
        /// <param name="iPAddr">IPアドレス</param>
        /// <param name="nHttpPortNo">HTTPポート番号</param>
        /// <param name="strUserName">ユーザ名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="camera">複数機器設定情報</param>
        /// <param name="bHttps">HTTPS通信フラグ(true:HTTPS通信 false:HTTP通信)</param>
        /// <returns></returns>
        public int UserAuthConfiguration(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, DevSettingData camera, bool bHttps)
        {
            // Starts as the internal camera error, the result if an exception occurs before ret is
            // reassigned.
            int ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_INTERNAL);
            int httpState = 0;
            string httpRes = null;

            DateTime transStart = System.DateTime.Now;
            try
            {
                // CGIプロトコル通信用インスタンス生成
                ProtocolHttp Http = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);

                // CGI⇔DLL間にタイムアウトを設定する。
                Http.TimeoutSend = GetTimeoutUploadCgi(eCommTyps.Send);
                // Both send and receive timeouts come from GetTimeoutUploadCgi and are set before
                // the post is made.
                Http.TimeoutRecv = GetTimeoutUploadCgi(eCommTyps.Recv);

                if (bHttps == true)
                {
                    Http.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                }

                // Basic認証生成のため、ユーザ名とパスワードを生成
                string strUserNameBasic = string.Empty;
                string strPasswordBasic = string.Empty;
                strUserNameBasic = camera.UserAuth_User;
                // The credentials to register come from the DevSettingData, not from strUserName
                // and strPassword, which only authenticate this request.
                strPasswordBasic = camera.UserAuth_Password;

                // ユーザ名を生成
                byte[] baseByteUser = System.Text.Encoding.UTF8.GetBytes(strUserNameBasic);
                // バスワードを生成
                byte[] baseBytePass = System.Text.Encoding.UTF8.GetBytes(strPasswordBasic);

                // ユーザ名をBase64変換
                string baseStringUser = System.Convert.ToBase64String(baseByteUser);
                // バスワードをBase64変換
                string baseStringPass = System.Convert.ToBase64String(baseBytePass);

                // UrlEncode
                string strUserNameUrlencode = System.Web.HttpUtility.UrlEncode(baseStringUser);
                // Each value goes UTF-8, then Base64, then URL encoding, because Base64 can
                // contain '+', '/' and '='. For example "admin" becomes Base64 "YWRtaW4=" and then
                // "YWRtaW4%3d" in the body.
                string strPassWordUrlencode = System.Web.HttpUtility.UrlEncode(baseStringPass);

                // CGI送信用のパラメータを生成
                string postParam = string.Empty;
                // The same encoded password fills both password and repassword.
                postParam = string.Format("name={0}&password={1}&repassword={2}",
                     strUserNameUrlencode,
                     strPassWordUrlencode,
                     strPassWordUrlencode);

                // 地域情報付加
                if (camera.RegionInfo != -1)
                {
                    // The region is appended only when RegionInfo is not -1; a RegionInfo of 2
                    // adds "&region=2".
                    postParam = postParam + "&" + string.Format("region={0}", camera.RegionInfo);
                }

                // Posted as a form body to /cgi-bin/reg_admin; on failure ret is compared with
                // HTTP status numbers below.
                ret = Http.HttpPost("/cgi-bin/reg_admin", "application/x-www-form-urlencoded", postParam, ref httpState, ref httpRes, bHttps);

                if (!Http.IsSuccess(ret))
                {
                    // A 503 reply is treated as success: UserAuthState becomes 2, but the
                    // credentials are not copied into the settings.
                    if (ret == 503) // Service Unavailable(503)
                    {
                        camera.UserAuthState = 2;

                        // 成功を返す
                        ret = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                    }
                    else if (ret == 403) // Forbidden(403)
                    {
                        SharedInstance.AppLog.Write(string.Format("CGI Forbidden Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                            Http.UriText, "/cgi-bin/reg_admin", "", httpState, httpRes, Http.LastOsError));
                        // A 403 reply is logged and reported with the HTTP-forbidden minor code.
                        ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_HTTP_FORBIDDEN);
                    }
                    else
                    {
                        // The logged parameter text has the field names only, so the sent
                        // credentials do not reach the log.
                        SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                            Http.UriText, "/cgi-bin/reg_admi", "name=&password=&repassword=", httpState, httpRes, Http.LastOsError));
                        // Any other failure status is reported with the analyze-invalid minor
                        // code.
                        ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_ANALYZE_INVALID);
                    }
                }
                else
                {
                    // Only an AnalyzeUserAuth result of 0 counts as accepted; the code handles no
                    // other value.
                    var userAuthRes = AnalyzeUserAuth(httpRes);
                    if (userAuthRes == 0)
                    {
                        //登録中
                        camera.UserAuthState = 2;

                        // 認証ID/PWを入力
                        string userAuthUser = camera.UserAuth_User;
                        // The credentials just posted are copied into the CameraUserAuth1 and
                        // CameraUserAuth2 properties of the settings.
                        camera.SetItemValue(DevSettingData.DeviceProperty.CameraUserAuth1,
                            userAuthUser
                            );
                        string userAuthPassword = camera.UserAuth_Password;
                        camera.SetItemValue(DevSettingData.DeviceProperty.CameraUserAuth2,
                            userAuthPassword
                        );

                        // 認証ID[5-7](ユーザ認証操作)
                        if (DeviceModel.SendCameraCgiLevelCheck(camera.ModelType, camera.ModelNo) == true)
                        {
                            // For models that pass SendCameraCgiLevelCheck, properties 5 and 6
                            // also get the credentials and property 7 gets 1, with before-values
                            // of empty, empty and -1.
                            camera.SetItemValue(DevSettingData.DeviceProperty.CameraUserAuth5, userAuthUser);
                            camera.SetItemBeforeValue(DevSettingData.DeviceProperty.CameraUserAuth5, string.Empty);
                            camera.SetItemValue(DevSettingData.DeviceProperty.CameraUserAuth6, userAuthPassword);
                            camera.SetItemBeforeValue(DevSettingData.DeviceProperty.CameraUserAuth6, string.Empty);
                            camera.SetItemValue(DevSettingData.DeviceProperty.CameraUserAuth7, 1);
                            camera.SetItemBeforeValue(DevSettingData.DeviceProperty.CameraUserAuth7, -1);
                        }

                        // 成功を返す
                        ret = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                    }
                    else
                    {
                        // A successful HTTP reply whose body does not analyze to 0 is still
                        // reported as an analyze-invalid error.
                        ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_ANALYZE_INVALID);
                    }
                }
            }
            catch (AcCommon.AdminConsoleException wrightCgiEx)
            {
                WriteAppLog(wrightCgiEx);
                // The exception is logged, and its own error code becomes the result.
                ret = wrightCgiEx.ErrorCode;
            }
            catch (System.Exception ex)
            {
                // Any exception other than AdminConsoleException is logged and mapped to the
                // internal camera error.
                WriteAppLog(ex);
                ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_INTERNAL);
            }
            finally
            {
                string tmpStr;

                // The OK/NG label reflects the final ret, including the 503 case that was turned
                // into success.
                if (true == IsSuccess(ret))
                {
                    tmpStr = "OK";
                }
                else
                {
                    tmpStr = "NG";
                }
                // 処理結果をデバッグ出力ウィンドウに表示する
                var sendTime = DateTime.Now - transStart;
                // Debug-only trace of the elapsed seconds, IP address and OK/NG for the user-auth
                // setting.
                Debug.WriteLine(string.Format("【所要時間】ユーザ認証設定: {0}秒 " + "IPv4Address:" + ConvertIp.ToString(iPAddr.GetAddressBytes()) + " " + "結果:" + tmpStr, sendTime.TotalSeconds));
            }

            return ret;
        }
        #endregion

        #region + ユーザ認証状態取得
        /// <summary>
        /// ユーザ認証状態取得を行います（カメラ）
        /// </summary>
        /// <param name="iPAddr">IPアドレス</param>
        /// <param name="nHttpPortNo">HTTPポート番号</param>
        /// <param name="strUserName">ユーザ名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="camera">複数機器設定情報</param>
        /// <param name="bHttps">HTTPS通信フラグ(true:HTTPS通信 false:HTTP通信)</param>
        /// <returns></returns>
        public int ResolveUserAuthConfiguration(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, DevSettingData camera, bool bHttps)
        {
            // Starts as the internal camera error, the result if an exception occurs before ret is
            // reassigned.
            int ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_INTERNAL);
            int httpState = 0;
            string httpRes = null;

            DateTime transStart = System.DateTime.Now;
            try
            {
                // CGIプロトコル通信用インスタンス生成
                ProtocolHttp Http = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);

                // CGI⇔DLL間にタイムアウトを設定する。
                Http.TimeoutSend = GetTimeoutUploadCgi(eCommTyps.Send);
                // Both timeouts come from GetTimeoutUploadCgi, as in UserAuthConfiguration.
                Http.TimeoutRecv = GetTimeoutUploadCgi(eCommTyps.Recv);

                if (bHttps == true)
                {
                    Http.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                }

                // CGI送信用のパラメータを生成
                string postParam = string.Empty;

                // The same endpoint as UserAuthConfiguration, but with an empty body, so the reply
                // only reports the registration state.
                ret = Http.HttpPost("/cgi-bin/reg_admin", "application/x-www-form-urlencoded", postParam, ref httpState, ref httpRes, bHttps);

                if (!Http.IsSuccess(ret))
                {
                    // 503 maps to UserAuthState 2, the same value the setter uses after
                    // registering, and the code MakeDllRetCode(200, 0).
                    if (ret == 503) // Service Unavailable(503)
                    {
                        camera.UserAuthState = 2;

                        // 200(成功)を返す
                        ret = MakeDllRetCode(200, 0);
                    }
                    else if (ret == 404) // Not Found(404)
                    {
                        //未登録
                        camera.UserAuthState = 0;

                        // 200(成功)を返す
                        ret = MakeDllRetCode(200, 0);
                    }
                    else if (ret == 2 || ret == 14) // （「エラーHTTPステータスCODE：2」または「エラーNVSTatus：14」返却時）
                    {
                        // エラーログの出力
                        SharedInstance.AppLog.Write(string.Format("CGI TimeOut Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                            Http.UriText, "/cgi-bin/reg_admin", "", httpState, httpRes, Http.LastOsError));

                        // ret values 2 and 14 are logged as a CGI timeout and reported with the
                        // CGI-timeout minor code.
                        ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_TIMEOUT_CGI);
                    }
                    else
                    {
                        // 403 gets the forbidden minor code; every other failure status gets the
                        // analyze-invalid code.
                        if (ret == 403) // Forbidden(403)
                        {
                            SharedInstance.AppLog.Write(string.Format("CGI Forbidden Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                Http.UriText, "/cgi-bin/reg_admin", "", httpState, httpRes, Http.LastOsError));
                            ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_HTTP_FORBIDDEN);
                        }
                        else
                        {
                            SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                Http.UriText, "/cgi-bin/reg_admin", "", httpState, httpRes, Http.LastOsError));
                            ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_ANALYZE_INVALID);
                        }
                    }
                }
                else
                {
                    // On a successful reply, a body that does not analyze to 3 is only logged;
                    // UserAuthState is still set to 1 below.
                    if (AnalyzeUserAuth(httpRes) != 3)
                    {
                        SharedInstance.AppLog.Write(string.Format("CGI Err(HttpRes) No NotRegistered: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                            Http.UriText, "/cgi-bin/reg_admin", "", httpState, httpRes, Http.LastOsError));
                    }

                    //登録済
                    camera.UserAuthState = 1;

                    // 200(成功)を返す
                    ret = MakeDllRetCode(200, 0);
                }
            }
            catch (AcCommon.AdminConsoleException wrightCgiEx)
            {
                WriteAppLog(wrightCgiEx);
                // An AdminConsoleException's own result code is returned as it stands.
                ret = wrightCgiEx.ErrorCode;
            }
            catch (System.Exception ex)
            {
                WriteAppLog(ex);
                // Any other exception is logged and mapped to the internal camera error.
                ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_INTERNAL);
            }
            finally
            {
                string tmpStr;

                // Success here includes the 503 and 404 cases mapped to MakeDllRetCode(200, 0).
                if (true == IsSuccess(ret))
                {
                    tmpStr = "OK";
                }
                else
                {
                    tmpStr = "NG";
                }
                // 処理結果をデバッグ出力ウィンドウに表示する
                var sendTime = DateTime.Now - transStart;
                // Debug-only trace of the elapsed seconds, IP address and OK/NG for the state
                // query.
                Debug.WriteLine(string.Format("【所要時間】ユーザ認証状態取得: {0}秒 " + "IPv4Address:" + ConvertIp.ToString(iPAddr.GetAddressBytes()) + " " + "結果:" + tmpStr, sendTime.TotalSeconds));
            }

            return ret;
        }
        #endregion

        #region ユーザ認証設定 スタック
        /// <summary>
        /// ユーザ認証設定を行います（カメラ 範囲BB）
        /// </summary>
        /// <param name="iPAddr">IPアドレス</param>
        /// <param name="nHttpPortNo">HTTPポート番号</param>
        /// <param name="strUserName">ユーザ名</param>
        /// <param name="strPassword">パスワード</param>
        /// <param name="camera">複数機器設定情報</param>
        /// <param name="bHttps">HTTPS通信フラグ(true:HTTPS通信 false:HTTP通信)</param>
        /// <returns></returns>
        public int UserAuthConfiguration_BB(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, DevSettingData camera, bool bHttps)
        {
            // Starts as the internal camera error, the result if an exception occurs before ret is
            // reassigned.
            int ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_INTERNAL);
            int httpState = 0;

            string userAuthUser = null;
            string userAuthPassword = null;
            string postParam = null;

            string httpRes = null;

            DateTime transStart = System.DateTime.Now;
            try
            {
                // CGIプロトコル通信用インスタンス生成
                ProtocolHttp Http = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);

                // CGI⇔DLL間にタイムアウトを設定する。
                Http.TimeoutSend = GetTimeoutUploadCgi(eCommTyps.Send);
                // Both timeouts come from GetTimeoutUploadCgi and are set before the post.
                Http.TimeoutRecv = GetTimeoutUploadCgi(eCommTyps.Recv);

                if (bHttps == true)
                {
                    // For HTTPS, the host text is set to the IP address string before the post.
                    Http.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                }
                userAuthUser = string.Empty;
                userAuthPassword = string.Empty;

                // CGI送信用のパラメータを生成
                userAuthUser = camera.UserAuth_User;
                // As in UserAuthConfiguration, the credentials come from the DevSettingData, not
                // from the login parameters.
                userAuthPassword = camera.UserAuth_Password;
                // This form puts ID and Pass in URL-encoded, with no Base64, unlike
                // UserAuthConfiguration.
                postParam = string.Format("Func=Admin&Kind=1&Mode=3&ID={0}&Pass={1}", System.Web.HttpUtility.UrlEncode(userAuthUser), System.Web.HttpUtility.UrlEncode(userAuthPassword));

                // This form is posted to the path "Set" instead of /cgi-bin/reg_admin.
                ret = Http.HttpPost("Set", "application/x-www-form-urlencoded", postParam, ref httpState, ref httpRes, bHttps);

                if (!Http.IsSuccess(ret))
                {
                    // Here 401 is the status treated as success, setting UserAuthState to 2
                    // without copying the credentials into the settings.
                    if (ret == 401) // Unauthorized(401)
                    {
                        // Unauthorized(401)ではあるがユーザ認証設定完了を返す
                        camera.UserAuthState = 2;

                        // 成功を返す
                        ret = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                    }
                    else if (ret == 403) // Forbidden(403)
                    {
                        SharedInstance.AppLog.Write(string.Format("CGI Forbidden Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                            Http.UriText, "/cgi-bin/reg_admin", "", httpState, httpRes, Http.LastOsError));
                        // A 403 reply is logged and reported with the HTTP-forbidden minor code.
                        ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_HTTP_FORBIDDEN);
                    }
                    else
                    {
                        // The logged parameter text keeps ID and Pass empty, so the sent values do
                        // not reach the log.
                        SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                            Http.UriText, "Set", "Func=Admin&Kind=1&Mode=3&ID=&Pass=", httpState, httpRes, Http.LastOsError));
                        // Any other failure status is reported with the analyze-invalid minor
                        // code.
                        ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_ANALYZE_INVALID);
                    }
                }
                else
                {
                    // Unlike UserAuthConfiguration, a successful reply is accepted without
                    // analyzing the body, and properties 5 to 7 are not set.
                    camera.UserAuthState = 2;

                    // 認証ID/PWを入力
                    userAuthUser = camera.UserAuth_User;
                    // The credentials are read again from the settings and stored in
                    // CameraUserAuth1 and CameraUserAuth2.
                    camera.SetItemValue(DevSettingData.DeviceProperty.CameraUserAuth1,
                        userAuthUser
                        );

                    userAuthPassword = camera.UserAuth_Password;
                    camera.SetItemValue(DevSettingData.DeviceProperty.CameraUserAuth2,
                        userAuthPassword
                    );

                    // 成功を返す
                    ret = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                }
            }
            catch (AcCommon.AdminConsoleException wrightCgiEx)
            {
                WriteAppLog(wrightCgiEx);
                // An AdminConsoleException's own result code is returned as it stands.
                ret = wrightCgiEx.ErrorCode;
            }
            catch (System.Exception ex)
            {
                WriteAppLog(ex);
                // Any other exception is logged and mapped to the internal camera error.
                ret = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_INTERNAL);
            }
            finally
            {
                string tmpStr;

                // The OK/NG label reflects the final ret, including the 401 case that was turned
                // into success.
                if (true == IsSuccess(ret))
                {
                    tmpStr = "OK";
                }
                else
                {
                    tmpStr = "NG";
                }
                // 処理結果をデバッグ出力ウィンドウに表示する
                var sendTime = DateTime.Now - transStart;
                // Debug-only trace with the same label as UserAuthConfiguration, so the two
                // setters cannot be told apart in this output.
                Debug.WriteLine(string.Format("【所要時間】ユーザ認証設定: {0}秒 " + "IPv4Address:" + ConvertIp.ToString(iPAddr.GetAddressBytes()) + " " + "結果:" + tmpStr, sendTime.TotalSeconds));
            }

            return ret;
        }
        #endregion
    }
}
