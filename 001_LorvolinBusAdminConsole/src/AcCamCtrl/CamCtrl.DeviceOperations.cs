/*
 * Queries network cameras through HTTP CGI requests and turns each outcome into a packed return
 * code built by MakeDllRetCode. Each method that talks to a camera follows the same path: it
 * builds a ProtocolHttp with the caller's credentials and the upload-CGI timeouts, switches it to
 * HTTPS addressing when asked, sends one request, maps the HTTP or transport status to a code and
 * a log message, and writes the elapsed time in a finally block. Two methods read authentication
 * or registration state and store it in a DevSettingData or in a caller-supplied int. One waits
 * for a camera to come back after a restart. One fetches recognition results and appends them to
 * the class's result lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Net;
using Ionic.Zip;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using System.Net.NetworkInformation;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    public partial class CamCtrl : DeviceCtrl
    {
        #region メソッド(機器操作系、APIから呼ばれる)

        #region 機器設定情報取得
        /// <summary>
        ///     ユーザ認証状態および登録状態を取得(bb専用)
        /// </summary>
        /// <param name="iPAddr">[in]対象機器IPアドレス</param>
        /// <param name="nHttpPortNo">[in]接続ポート番号</param>
        /// <param name="strUserName">[in]認証ユーザID</param>
        /// <param name="strPassword">[in]認証パスワード</param>
        /// <param name="camera">[in,out]DevSettungDataインスタンス</param>
        /// <param name="bHttps">[in]Https使用の有無</param>
        /// <returns>処理結果</returns>
        public int ResolveUserAuthConfiguration_BB(IPAddress iPAddr
                                            , int nHttpPortNo
                                            , string strUserName
                                            , string strPassword
                                            , DevSettingData camera
                                            , bool bHttps)
        {
            int nRet = 0;

            ProtocolHttp objProtHttp;

            // Start time for the elapsed-seconds debug line in finally, which runs on every path,
            // including exceptions.
            DateTime dtBegin = DateTime.Now;
            // IsSuccessFlag is never changed and acts as the constant true, so comparing bHttps or
            // IsSuccess(nRet) with it is the same as testing those values directly.
            bool IsSuccessFlag = true;
            int nResStatus = 0;
            string strResData = null;
            try
            {
                // CGI通信を開始する
                objProtHttp = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                // Both directions take their limits from GetTimeoutUploadCgi, so this status query
                // uses the same timeout settings as upload CGI calls.
                objProtHttp.TimeoutSend = GetTimeoutUploadCgi(eCommTyps.Send);
                objProtHttp.TimeoutRecv = GetTimeoutUploadCgi(eCommTyps.Recv);

                // Https使用の場合、IPアドレスをHttpsアクセス用に変換して応答を行う
                if (bHttps == IsSuccessFlag)
                    objProtHttp.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());

                //--ユーザ認証状態及び登録状態を取得
                string postData = "Func=Admin";

                // Posts Func=Admin to the relative path Set. nHttpState holds either an HTTP
                // status or a ProtocolCommon.eCommStatus transport code, and nResStatus and
                // strResData are filled by reference only for the log lines below.
                int nHttpState = objProtHttp.HttpPost(
                                        "Set"
                                        , "application/x-www-form-urlencoded"
                                        , postData
                                        , ref nResStatus
                                        , ref strResData
                                        , bHttps);

                // The failure branches are ordered. A 401 means the camera answered but rejected
                // the credentials, so it is stored in camera.UserAuthState and returned as a
                // normal result. Timeouts, 403 and anything else become error codes and leave
                // UserAuthState untouched.
                if (!objProtHttp.IsSuccess(nHttpState))
                {
                    // HTTP応答エラーの場合
                    if (nHttpState == (int)ProtocolCommon.eCommStatus.HttpUnauthorized)
                    {
                        camera.UserAuthState = (int)DeviceCtrl.eUserAuthState.Auth_fails;
                        // A rejected login returns the same code as a successful one, so callers
                        // must read camera.UserAuthState to tell the two apart.
                        nRet = MakeDllRetCode(200, 0);
                    }
                    else
                    {
                        // CGI通信でタイムアウトエラーの場合 (cgi送信にて)
                        if (nHttpState == (int)ProtocolCommon.eCommStatus.ConnectTimeOut
                            || nHttpState == (int)ProtocolCommon.eCommStatus.OtherTimeOut)
                        {
                            // 送受信タイムアウトエラーを登録する
                            SharedInstance.AppLog.Write(string.Format(
                                "CGI TimeOut Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
                                , objProtHttp.UriText
                                , "/cgi-bin/reg_admin"
                                , "" //--cgiパラメータ情報
                                , nResStatus
                                , strResData
                                , objProtHttp.LastOsError
                            ));

                            // タイムアウトエラー登録
                            nRet = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_TIMEOUT_CGI);
                        }
                        else
                        {
                            // HTTPアクセス拒否の場合(cgi送信にて)
                            if (nHttpState == (int)ProtocolCommon.eCommStatus.HttpForbidden)
                            {
                                // システムログにメッセージを格納する
                                SharedInstance.AppLog.Write(string.Format(
                                    "CGI Forbidden Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
                                    , objProtHttp.UriText
                                    , "/cgi-bin/reg_admin"
                                    , "" //--cgiパラメータ情報
                                    , nResStatus
                                    , strResData
                                    , objProtHttp.LastOsError
                                ));

                                // 403 gets its own minor code, so callers can tell an access
                                // refusal apart from a malformed or unexpected reply.
                                nRet = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_HTTP_FORBIDDEN);
                            }
                            else
                            {
                                // システムログにメッセージを格納する
                                SharedInstance.AppLog.Write(string.Format(
                                    "CGI Err(HttpRes): Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
                                    , objProtHttp.UriText
                                    , "Set"
                                    , "" //--cgiパラメータ情報
                                    , nResStatus
                                    , strResData
                                    , objProtHttp.LastOsError
                                ));

                                // Every other failing status ends here, for example a 500
                                // response. Unlike the branches above, this log line names Set as
                                // the cgi.
                                nRet = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_ANALYZE_INVALID);
                            }
                        }
                    }
                }
                else
                {
                    //--認証成功
                    camera.UserAuthState = (int)DeviceCtrl.eUserAuthState.Auth_succeeds;
                    nRet = MakeDllRetCode(200, 0);
                }
            }
            catch (AdminConsoleException ace)
            {
                // UserAuthState is written only after a status is known, so a request that throws
                // leaves the previous value in camera.
                WriteAppLog(ace);
                nRet = ace.ErrorCode; //--AdminConsoleExceptionの例外はエラーコードをそのまま利用する
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                // Any exception type other than AdminConsoleException maps to the internal-error
                // code.
                nRet = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_INTERNAL);
            }
            finally
            {
                // The label depends only on nRet. A 401 therefore prints OK, because its code is
                // the success code.
                string ret = IsSuccess(nRet) == IsSuccessFlag ? "OK" : "NG";
                TimeSpan ts = DateTime.Now - dtBegin;
                System.Diagnostics.Debug.WriteLine(
                    string.Format("【所要時間】ユーザ認証状態取得: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(iPAddr.GetAddressBytes()), ret)
                );
            }
            return nRet;
        }
        /// <summary>
        ///     ユーザ認証状態および登録状態を取得(工場出荷状態確認用)
        /// </summary>
        /// <param name="iPAddr">[in]対象機器IPアドレス</param>
        /// <param name="nHttpPortNo">[in]接続ポート番号</param>
        /// <param name="strUserName">[in]認証ユーザID</param>
        /// <param name="strPassword">[in]認証パスワード</param>
        /// <param name="deviceState">[out]カメラ状態</param>
        /// <param name="bHttps">[in]Https使用の有無</param>
        /// <returns>処理結果</returns>
        public unsafe int ResolveUserAuthConfigOutSeg(IPAddress iPAddr
                                            , int nHttpPortNo
                                            , string strUserName
                                            , string strPassword
                                            , int* deviceState
                                            , bool bHttps)
        {
            int nRet = 0;

            ProtocolHttp objProtHttp;

            DateTime dtBegin = DateTime.Now;
            bool IsSuccessFlag = true;
            int nResStatus = 0;
            // strResData receives the response body by reference. On success it is the text that
            // AnalyzeUserAuth parses.
            string strResData;
            strResData = null;
            try
            {
                // CGI通信を開始する
                objProtHttp = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                objProtHttp.TimeoutSend = GetTimeoutUploadCgi(eCommTyps.Send);
                objProtHttp.TimeoutRecv = GetTimeoutUploadCgi(eCommTyps.Recv);

                // Https使用の場合、IPアドレスをHttpsアクセス用に変換して応答を行う
                if (bHttps == IsSuccessFlag)
                    objProtHttp.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());

                //--ユーザ認証状態及び登録状態を取得
                string postData = string.Empty;
                // Posts an empty form body to /cgi-bin/reg_admin. The status code alone decides
                // between a booting camera, a factory-default camera and an error.
                int nHttpState = objProtHttp.HttpPost(
                                           "/cgi-bin/reg_admin"
                                         , "application/x-www-form-urlencoded"
                                         , postData
                                         , ref nResStatus
                                         , ref strResData
                                         , bHttps);

                // Each failing branch writes *deviceState and returns from inside try. finally
                // still writes the timing line, and the early return keeps later checks from
                // overwriting the state.
                if (!objProtHttp.IsSuccess(nHttpState))
                {
                    // HTTP応答エラーの場合
                    if (nHttpState == (int)HttpStatusCode.ServiceUnavailable)
                    {
                        //--カメラ起動中(503エラー)
                        *deviceState = (int)eDeviceState.BootingState;
                        nRet = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                        return nRet;

                    }

                    // A 404 is reported as NotRegState with a success code, just as 503 is.
                    // Callers therefore have to read *deviceState and not only the return value.
                    if (nHttpState == (int)HttpStatusCode.NotFound)
                    {
                        //--工場出荷状態(404エラー)
                        *deviceState = (int)eDeviceState.NotRegState;
                        nRet = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                        return nRet;
                    }


                    // CGI通信でタイムアウトエラーの場合
                    if (nHttpState == (int)ProtocolCommon.eCommStatus.ConnectTimeOut
                            || nHttpState == (int)ProtocolCommon.eCommStatus.OtherTimeOut)
                    {
                        // 送受信タイムアウトエラーを登録する
                        *deviceState = (int)eDeviceState.UnknownState;
                        // A timeout gives UnknownState plus the CGI timeout code. It is the only
                        // failure that reports the camera state as unknown together with a
                        // timeout-specific code.
                        SharedInstance.AppLog.Write(string.Format(
                            "CGI TimeOut Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
                            , objProtHttp.UriText
                            , "/cgi-bin/reg_admin"
                            , "" //--cgiパラメータ情報
                            , nResStatus
                            , strResData
                            , objProtHttp.LastOsError
                        ));

                        // タイムアウトエラー登録
                        nRet = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_TIMEOUT_CGI);
                        return nRet;
                    }
                    
                    //デバイス未特定状態
                    *deviceState = (int)eDeviceState.UnknownState;

                    // システムログにメッセージを格納する
                    SharedInstance.AppLog.Write(string.Format(
                        "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
                        , objProtHttp.UriText
                        , "/cgi-bin/reg_admin"
                        , "" //--cgiパラメータ情報
                        , nResStatus
                        , strResData
                        , objProtHttp.LastOsError
                    ));

                    nRet = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_ANALYZE_INVALID);
                    return nRet;

                }
                else
                {
                    // After a successful request, AnalyzeUserAuth parses the body. A result other
                    // than NotRegState is only logged and does not change what this method
                    // returns.
                    if (AnalyzeUserAuth(strResData) != (int)eUserAuthState.NotRegState)
                    {
                        SharedInstance.AppLog.Write(string.Format(
                            "CGI Err(HttpRes) No NotRegistered: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
                            , objProtHttp.UriText
                            , "/cgi-bin/reg_admin"
                            , "" //--cgiパラメータ情報
                            , nResStatus
                            , strResData
                            , objProtHttp.LastOsError
                        ));
                    }

                    //--カメラが初期状態であることを確認
                    *deviceState = (int)eDeviceState.InitialState;
                    // Every successful request ends with InitialState, whatever AnalyzeUserAuth
                    // found, so callers cannot see that analysis through deviceState.
                    nRet = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                }
            }
            catch (AdminConsoleException ace)
            {
                // If the exception is thrown before any branch writes *deviceState, the caller's
                // original value stays in place.
                WriteAppLog(ace);
                nRet = ace.ErrorCode; //--AdminConsoleExceptionの例外はエラーコードをそのまま利用する
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                // Unexpected exceptions give the internal-error code. No device state is written
                // on this path.
                nRet = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_INTERNAL);
            }
            finally
            {
                var ret = IsSuccess(nRet) == IsSuccessFlag ? "OK" : "NG";
                TimeSpan ts = DateTime.Now - dtBegin;
                // Runs for the early returns as well, because they leave from inside try.
                Debug.WriteLine(
                    string.Format("【所要時間】ユーザ認証状態取得: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(iPAddr.GetAddressBytes()), ret)
                );
            }
            return nRet;
        }
        #endregion

        #region KMSカメラ向け専用


        /// <summary>
        /// kmsカメラ再起動
        /// </summary>
        /// <param name="iPAddr">[in]IPアドレスオブジェクト</param>
        /// <param name="nHttpPortNo">[in]httpで利用するポート番号</param>
        /// <param name="strUserName">[in]ユーザーネーム</param>
        /// <param name="strPassword">[in]パスワード</param>
        /// <param name="bHttps">[in]Https使用の有無</param>
        /// <returns>処理結果</returns>
        public int KmsCameraRestart(IPAddress iPAddr
                                            , int nHttpPortNo
                                            , string strUserName
                                            , string strPassword
                                            , bool bHttps)
        {

            // Blocks the calling thread for a fixed 60 000 ms before polling, and sends no restart
            // command itself. Each call therefore takes at least one minute.
            Thread.Sleep(60000);

            // カメラ復帰が確認できるまで待機する
            int nretval = WaitForEndofUpdateFirmware(iPAddr, nHttpPortNo, strUserName, strPassword, bHttps);

            // カメラ立ち上げ確認できない場合は、エラーリターンする
            if (!IsSuccess(nretval))
            {
                // The waiter's own error code is passed back unchanged, so callers see the
                // specific reason the camera did not come back.
                return nretval;
            }
            // On success the waiter's code is replaced with the plain success code.
            return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
        }

        /// <summary>
        /// kms識別結果取得
        /// </summary>
        /// <param name="iPAddr">[in]IPアドレスオブジェクト</param>
        /// <param name="nHttpPortNo">[in]httpで利用するポート番号</param>
        /// <param name="strUserName">[in]ユーザーネーム</param>
        /// <param name="strPassword">[in]パスワード</param>
        /// <param name="strPath">[in]保存ファイルパス</param>
        /// <param name="camera">[in,out]DevSettungDataインスタンス</param>
        /// <param name="nLprResultNum">[in]識別結果ファイル数</param>
        /// <param name="bHttps">[in]Https使用の有無</param>
        /// <returns>処理結果</returns>
        public int LprResultGet(IPAddress iPAddr
                                            , int nHttpPortNo
                                            , string strUserName
                                            , string strPassword
                                            , string strPath
                                            , ref DevSettingData camera
                                            , int nLprResultNum
                                            , bool bHttps)
        {
            int retVal = 0;

            // One ProtocolHttp serves the whole call. Its UriText and LastOsError feed the log
            // lines after the request.
            ProtocolHttp objProtHttp;

            DateTime dtBegin = DateTime.Now;
            bool IsSuccessFlag = true;
            string[] HeadersName = null;
            string strResHttp;
            strResHttp = null;
            byte[] resData = null;

            try
            {
                // CGI通信を開始する
                objProtHttp = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                objProtHttp.TimeoutSend = GetTimeoutUploadCgi(eCommTyps.Send);
                objProtHttp.TimeoutRecv = GetTimeoutUploadCgi(eCommTyps.Recv);

                // Https使用の場合、IPアドレスをHttpsアクセス用に変換して応答を行う
                if (bHttps == IsSuccessFlag)
                    objProtHttp.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());

                // devName starts as an empty string, and GetItemValue overwrites it by reference
                // with the camera's Name setting. It becomes the first part of the result name.
                object devName = string.Empty;
                camera.GetItemValue(DevSettingData.DeviceProperty.Name, ref devName);

                DateTime date = DateTime.Now;
                // For a device named Cam1 at address A, the name becomes Cam1_A_ followed by the
                // query time as yyyyMMdd_HHmmss. Two calls for the same device within one second
                // produce the same name.
                string resFileName = string.Format("{0:s}_{1:s}_{2:s}", devName, ConvertIp.ToString(iPAddr.GetAddressBytes()), date.ToString("yyyyMMdd_HHmmss"));

                // 識別結果取得要求を送信する
                {
                    // The request text is built from brace-wrapped key:value groups. The keys and
                    // values are not quoted.
                    string appMethod = "{appMethod:get_lpr_result}";

                    string strPostParam = "{" + string.Format("thumbnail:{0}", "on") + "}";

                    // nLprResultNum is inserted without a range check, so whatever count the
                    // caller passes goes to the camera as is.
                    string strParam = "{" + string.Format("num:{0}", nLprResultNum) + "}";

                    string strParamAdam = "{" + string.Format("area:{0}", "all") + "}";

                    string reqPostFormat = ",";

                    // With nLprResultNum = 5, the assembled text is
                    // {{appMethod:get_lpr_result},{num:5},{thumbnail:on},{area:all}}, with the
                    // groups joined by commas in this fixed order.
                    string strPostData = "{" + appMethod + reqPostFormat + strParam + reqPostFormat + strPostParam + reqPostFormat + strParamAdam + "}";

                    // The UTF-8 bytes are Base64-encoded, so the braces, colons and commas travel
                    // as Base64 characters in the s_appData query value.
                    string jsonBase64 = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(strPostData));

                    // The query asks adam.cgi to pass the data to the application named
                    // NumCatchApp, with s_appDataType set to 0.
                    string cgiPath = "/cgi-bin/adam.cgi?methodName=sendDataToAdamApplication&appName=NumCatchApp&s_appDataType=0&s_appData="
                        + jsonBase64;

                    // ResponseTypes.Byte keeps the reply as raw bytes in ResponseByteArray instead
                    // of text. These bytes are what gets stored on success.
                    WebResult webResult = objProtHttp.HttpGet(cgiPath, ProtocolHttp.ResponseTypes.Byte, bHttps);

                    if (webResult.Headers != null)
                    {
                        HeadersName = webResult.Headers.AllKeys;
                    }

                    resData = webResult.ResponseByteArray;
                    // StatusCode holds either the HTTP status or an eCommStatus transport code, so
                    // the same timeout and forbidden checks as in the methods above apply.
                    int nHttpState = webResult.StatusCode;
                    // strResHttp is never filled from this reply, so the response field in the log
                    // lines below stays empty.
                    if (false == objProtHttp.IsSuccess(nHttpState))
                    {
                        // HTTP応答エラーの場合
                        // CGI通信でタイムアウトエラーの場合
                        if (nHttpState == (int)ProtocolCommon.eCommStatus.ConnectTimeOut
                                || nHttpState == (int)ProtocolCommon.eCommStatus.OtherTimeOut)
                        {
                            // 送受信タイムアウトエラーを登録する
                            SharedInstance.AppLog.Write(string.Format(
                                "CGI TimeOut Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
                                , objProtHttp.UriText
                                , "/cgi-bin/reg_admin"
                                , "" //--cgiパラメータ情報
                                , nHttpState
                                , strResHttp
                                , objProtHttp.LastOsError
                            ));

                            // タイムアウトエラー登録
                            retVal = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_TIMEOUT_CGI);
                        }
                        else
                        {
                            // HTTPアクセス拒否の場合
                            if (nHttpState == (int)ProtocolCommon.eCommStatus.HttpForbidden)
                            {
                                // The status field is written as the literal 403, which matches
                                // the branch condition.
                                SharedInstance.AppLog.Write(string.Format(
                                    "CGI Forbidden Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
                                    , objProtHttp.UriText
                                    , "/cgi-bin/reg_admin"
                                    , "" //--cgiパラメータ情報
                                    , 403
                                    , strResHttp
                                    , objProtHttp.LastOsError
                                ));

                                // アクセス拒否エラー登録
                                retVal = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_HTTP_FORBIDDEN);
                            }
                            else
                            {
                                // システムログにメッセージを格納する
                                SharedInstance.AppLog.Write(string.Format(
                                    "CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
                                    , objProtHttp.UriText
                                    , "/cgi-bin/reg_admin"
                                    , "" //--cgiパラメータ情報
                                    , nHttpState
                                    , strResHttp
                                    , objProtHttp.LastOsError
                                ));

                                // Any other failing status gives the analyze-invalid code, and
                                // nothing is added to the result lists.
                                retVal = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_ANALYZE_INVALID);
                            }
                        }
                    }
                    else
                    {
                        // 取得結果を格納する
                        m_ResultArrayByteList.Add(resData);
                        // The name is appended right after its bytes, so the same index in
                        // m_ResultArrayByteList and m_ResultArrayNameList refers to one result.
                        // Failed calls add nothing, so the lists grow only with successful
                        // results.
                        m_ResultArrayNameList.Add(resFileName);
                        retVal = MakeDllRetCode(200, 0);
                    }


                }

            }
            catch (AdminConsoleException ace)
            {
                // The exception is logged and its own code returned. Nothing was appended, because
                // the Add calls come last.
                WriteAppLog(ace);
                retVal = ace.ErrorCode; //--AdminConsoleExceptionの例外はエラーコードをそのまま利用する
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                // Any other exception gives the internal-error code. The result lists are
                // unchanged unless the exception came after the first Add.
                retVal = MakeDllRetCode(DLL_ERR_CAM, DLL_MINERR_CAM_INTERNAL);
            }
            finally
            {
                // Same timing report as above, labelled as the recognition-result fetch.
                string ret = IsSuccess(retVal) == IsSuccessFlag ? "OK" : "NG";
                TimeSpan ts = DateTime.Now - dtBegin;
                Debug.WriteLine(
                    string.Format("【所要時間】識別結果取得: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(iPAddr.GetAddressBytes()), ret)
                );
            }
            return retVal;


        }

        #endregion
        #endregion
    }
}
