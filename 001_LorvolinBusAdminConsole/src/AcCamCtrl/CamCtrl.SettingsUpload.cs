/*
 * Runs the camera-side upload and settings-read operations of CamCtrl over HTTP, plus one FTP
 * transfer. The upload methods build multipart bodies of HttpContent parts, post them through
 * ProtocolHttp, and turn the outcome into a combined code with MakeDllRetCode(category, detail).
 * The read methods fetch a setup page or CGI and pull values out of the text with
 * GetKeywordString, trying fallback keywords when the first one yields nothing. UpdateSceneFileS2
 * and UploadIEEE802_1xCA store their ProtocolHttp in m_protocolHttp. GetLanguageInfo,
 * GetRegistAlarmInfo and both GetImageAdjustInfo overloads reuse that stored object, so it must be
 * assigned before they are called. UploadCamEvr and GetSerialNo use local connections and do not
 * touch it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    public partial class CamCtrl : Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl
    {
        /// <summary>
        /// シーンファイルアップロード
        /// </summary>
        /// <param name="iPAddr">カメラ部のIPアドレス</param>
        /// <param name="strExtentionFile">アップロードSceneFilePath</param>
        /// <returns>0:正常  0以外:異常終了</returns>
        public virtual int UpdateSceneFileS2(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword
                                           , string strExtentionFile, string modelName, bool bHttps, bool bAuth)
        {
            int nRet = 0;
            // Text form of the address, used only in debug output; the connection itself takes the
            // IPAddress.
            string strOrigIP = AcCommon.ConvertIp.ToString(iPAddr.GetAddressBytes());
            try
            {
                ProtocolHttp protocolHttp = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                // Kept in m_protocolHttp so the later Get* read methods reuse this host, port and
                // credentials.
                m_protocolHttp = protocolHttp;
                if (bHttps == true)
                {
                    // HostAddressHttps is assigned only when HTTPS is requested; with bHttps false
                    // it is left as the constructor set it.
                    protocolHttp.HostAddressHttps = AcCommon.ConvertIp.ToString(iPAddr.GetAddressBytes());
                }

                int uriSource = -1;
                string uriResponseString = string.Empty;
                // 送信タイムアウト時間を設定
                int sendTimeOut = CalculateVersionUpSendTimeout(strExtentionFile);
                protocolHttp.TimeoutSend = sendTimeOut;
                // The receive timeout mirrors the send timeout, so both scale with the same
                // file-based value from CalculateVersionUpSendTimeout.
                protocolHttp.TimeoutRecv = protocolHttp.TimeoutSend;
                // HTTPPOST用のデータを作成。
                // デジタルカメラアクセスコントローラ仕様書 2.3.1 バージョン情報アップ 【3. HTTP送受信ヘッダ】 を参照
                List<HttpContent> listContent = new List<HttpContent>();
                Debug.WriteLine(string.Format("IP:{0} Now Sending... new scene file! Send timeout:{1}", strOrigIP, sendTimeOut));
                // File part: the form field carries only the file name, and the full path goes
                // separately to HttpPostUploadS2 as the file to stream.
                listContent.Add(new HttpContent(ProtocolHttp.ContentType.File, "setdata_pics", Path.GetFileName(strExtentionFile),
                    ProtocolHttp.EncryptType.NONE));
                listContent.Add(new HttpContent(ProtocolHttp.ContentType.Text, "datascorp", 0, ProtocolHttp.EncryptType.NONE));
                listContent.Add(new HttpContent(ProtocolHttp.ContentType.Text, "kind", "scenefile", ProtocolHttp.EncryptType.NONE));

                // UPLOAD情報設定
                nRet = protocolHttp.HttpPostUploadS2("/cgi-bin/data_upload", new ReadOnlyCollection<HttpContent>(listContent), strExtentionFile
                                                   , ref uriSource, ref uriResponseString, bAuth);
                // nRet here is the raw result of HttpPostUploadS2; on failure the detail part of
                // the thrown code is uriSource, the HTTP state reported by the post.
                if (protocolHttp.IsSuccess(nRet) == false)
                {
                    SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}"
                        , protocolHttp.UriText, "upload", uriSource, uriResponseString, protocolHttp.LastOsError));
                    throw new AdminConsoleException(MakeDllRetCode((int)DllReturnCodes.DevUpdateSceneFile, uriSource));
                }

                // HTTPレスポンスが200OKでも、実際はイメージがロードされ、受け付けていないケースがあるので確認する
                if (uriResponseString.IndexOf("giVerupState") != -1)
                {
                    SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} Upload File Binary Error", protocolHttp.UriText));
                    throw new AdminConsoleException(MakeDllRetCode((int)DllReturnCodes.DevUpdateSceneFile, (int)uShortHttpState.BINARY_ERROR));
                }

                // Reached only when neither check threw; success is expressed as a Success/CODE_OK
                // pair, not as 0.
                nRet = MakeDllRetCode((int)DllReturnCodes.Success, (int)uShortHttpState.CODE_OK);
            }
            catch (AdminConsoleException exA)
            {
                // AdminConsoleException already carries a combined code built at the throw site,
                // so it is returned unchanged.
                nRet = exA.ErrorCode;
                Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPics:{1}", strOrigIP, exA.ToString()));
                SharedInstance.AppLog.Write(exA.ToString());
            }
            catch (Exception ex)
            {
                // Any other exception, such as from file access inside the post, is reduced to the
                // DevUpdateSceneFile/DevUnknown pair; details go only to the logs.
                nRet = MakeDllRetCode((int)DllReturnCodes.DevUpdateSceneFile, (int)DllReturnCodes.DevUnknown);
                Debug.WriteLine(string.Format("IP:{0} UpdateSetdataPicsError:{1}", strOrigIP, ex.ToString()));
                SharedInstance.AppLog.Write(ex.ToString());
            }
            finally
            {
            }
            return nRet;
        }

        /// <summary>
        /// 言語・画像モード情報の取得
        /// </summary>
        /// <param name="language">言語</param>
        /// <param name="imagemode">画像モード</param>
        /// <returns>true:正常,false異常</returns>
        public virtual bool GetLanguageInfo(ref string language, ref string imagemode, bool bHttps)
        {
            bool bRet = false;
            string Language = string.Empty;

            // Both outputs are cleared first, so a failed GET leaves them empty rather than
            // holding caller values.
            language = string.Empty;
            imagemode = string.Empty;
            WebResult webRes = m_protocolHttp.HttpGet("/cgi-bin/set_basic", ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized, bHttps);
            if (true == m_protocolHttp.IsSuccess(webRes.StatusCode))
            {
                // Language keywords are tried in a fixed order: SETBASIC_LANGUAGE,
                // SETBASIC_LANGUAGE_2, SETBASIC_LANGUAGE_S2, then SETBASIC_LANGUAGE_S2_2. The
                // first non-empty result wins. For example, if only the S2 keyword appears, the
                // first two lookups return empty, the third fills language, and the fourth is
                // skipped.
                Language = SETBASIC_LANGUAGE;
                string strLang = GetKeywordString(Language, webRes.ResponseString);
                language = strLang;
                // 見つからない場合は、２つ目のキーワードで検索
                if (String.IsNullOrEmpty(strLang) == true)
                {
                    Language = SETBASIC_LANGUAGE_2;
                    language = GetKeywordString(Language, webRes.ResponseString);
                }
                // 見つからない場合はS2で検索
                if (String.IsNullOrEmpty(language) == true)
                {
                    Language = SETBASIC_LANGUAGE_S2;
                    language = GetKeywordString(Language, webRes.ResponseString);
                }
                // 見つからない場合はS2で検索
                if (String.IsNullOrEmpty(language) == true)
                {
                    Language = SETBASIC_LANGUAGE_S2_2;
                    language = GetKeywordString(Language, webRes.ResponseString);
                }

                // Image mode follows the same pattern with two keywords, independently of which
                // language keyword matched.
                String ImageMode = SETBASIC_IMG_MODE;
                string strImageMode = GetKeywordString(ImageMode, webRes.ResponseString);
                imagemode = strImageMode;
                // 見つからない場合は、２つ目のキーワードで検索
                if (String.IsNullOrEmpty(strImageMode) == true)
                {
                    ImageMode = SETBASIC_IMG_MODE_2;
                    imagemode = GetKeywordString(ImageMode, webRes.ResponseString);
                }

                // true means only that the page was fetched; either output may still be empty if
                // no keyword matched.
                bRet = true;

            }

            return bRet;
        }

        /// <summary>
        /// 登録アドレス取得
        /// </summary>
        /// <param name="alarm">登録アドレス</param>
        /// <returns>true:正常,false異常</returns>
        public virtual bool GetRegistAlarmInfo(ref string alarm, bool bHttps)
        {
            bool bRet = false;
            string Alarm = string.Empty;
            // Cleared up front so a failed request leaves alarm empty.
            alarm = string.Empty;
            WebResult webRes = m_protocolHttp.HttpGet("admin/setup_notice.html", ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized, bHttps);
            if (true == m_protocolHttp.IsSuccess(webRes.StatusCode))
            {
                // REGADDR_ALARM is tried first, and REGADDR_ALARM_2 only when the first lookup
                // gives null or empty.
                Alarm = REGADDR_ALARM;
                string strAlarm = GetKeywordString(Alarm, webRes.ResponseString);
                alarm = strAlarm;
                
                if (String.IsNullOrEmpty(strAlarm) == true)
                {
                    Alarm = REGADDR_ALARM_2;
                    alarm = GetKeywordString(Alarm, webRes.ResponseString);
                }

                // As with GetLanguageInfo, success depends only on the HTTP status, not on whether
                // an address was found.
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// 現在の画質調整情報取得
        /// </summary>
        /// <param name="imageArry">画質調整情報 0:Gain 1:DNR</param>
        public void GetImageAdjustInfo(ref string[,] imageArry, bool bHttps)
        {
            string Gain = string.Empty;
            string DNR = string.Empty;

            // One row per channel (row 0 = ch=1 … row 3 = ch=4), column 0 = gain, column 1 = DNR.
            // The array is always replaced, and a channel whose request fails keeps null entries,
            // not empty strings.
            imageArry = new string[4, 2];

            // The four channels are queried one after another on the shared m_protocolHttp. A
            // failure on one channel does not stop the others.
            WebResult ResultCam1 = m_protocolHttp.HttpGet("cgi-bin/get_camdetail?picture=detail&ch=1", ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized, bHttps);
            if (true == m_protocolHttp.IsSuccess(ResultCam1.StatusCode))
            {
                Gain = IMAGEADJUST_GAIN;
                imageArry[0, 0] = GetKeywordString(Gain, ResultCam1.ResponseString);

                DNR = IMAGEADJUST_DNR;
                imageArry[0, 1] = GetKeywordString(DNR, ResultCam1.ResponseString);

            }
            WebResult ResultCam2 = m_protocolHttp.HttpGet("cgi-bin/get_camdetail?picture=detail&ch=2", ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized, bHttps);
            if (true == m_protocolHttp.IsSuccess(ResultCam2.StatusCode))
            {
                Gain = IMAGEADJUST_GAIN;
                imageArry[1, 0] = GetKeywordString(Gain, ResultCam2.ResponseString);

                DNR = IMAGEADJUST_DNR;
                imageArry[1, 1] = GetKeywordString(DNR, ResultCam2.ResponseString);
            }

            WebResult ResultCam3 = m_protocolHttp.HttpGet("cgi-bin/get_camdetail?picture=detail&ch=3", ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized, bHttps);
            if (true == m_protocolHttp.IsSuccess(ResultCam3.StatusCode))
            {
                Gain = IMAGEADJUST_GAIN;
                imageArry[2, 0] = GetKeywordString(Gain, ResultCam3.ResponseString);

                DNR = IMAGEADJUST_DNR;
                imageArry[2, 1] = GetKeywordString(DNR, ResultCam3.ResponseString);
            }
            WebResult ResultCam4 = m_protocolHttp.HttpGet("cgi-bin/get_camdetail?picture=detail&ch=4", ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized, bHttps);
            if (true == m_protocolHttp.IsSuccess(ResultCam4.StatusCode))
            {
                Gain = IMAGEADJUST_GAIN;
                imageArry[3, 0] = GetKeywordString(Gain, ResultCam4.ResponseString);

                DNR = IMAGEADJUST_DNR;
                imageArry[3, 1] = GetKeywordString(DNR, ResultCam4.ResponseString);
            }
        }

        public void GetImageAdjustInfo(ref string[] imageArry, bool bHttps)
        {
            string Gain = string.Empty;
            string DNR = string.Empty;
 
            // The array is replaced before the request, so a failed GET returns two null entries.
            imageArry = new string[2]; //画質調整情報 0:Gain 1:DNR

            // Single-page variant: gain and DNR are read from setup_camera_detail.html instead of
            // per-channel CGI calls.
            WebResult Result = m_protocolHttp.HttpGet("admin/setup_camera_detail.html", ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized, bHttps);
            if (true == m_protocolHttp.IsSuccess(Result.StatusCode))
            {
                Gain = IMAGEADJUST_GAIN;
                imageArry[0] = GetKeywordString(Gain, Result.ResponseString);

                DNR = IMAGEADJUST_DNR;
                imageArry[1] = GetKeywordString(DNR, Result.ResponseString);
            }
        }

        /// <summary>
        /// IEEE802.1x CAファイルアップロード
        /// </summary>
        /// <param name="iPAddr">カメラ部のIPアドレス</param>
        /// <param name="strFile">アップロードCAファイルPath</param>
        /// <returns>0:正常  0以外:異常終了</returns>
        public int UploadIEEE802_1xCA(IPAddress iPAddr, string strFile, bool bHttps)
        {
            int nRet = 0;
            string strOrigIP = AcCommon.ConvertIp.ToString(iPAddr.GetAddressBytes());

            try
            {
                // Takes the ExecutiveParallel lock for the whole install; every exit path releases
                // it, either at the end of the try or in finally.
                Lock(LockKids.ExecutiveParallel, true);

                DateTime dtStart = DateTime.Now;


                // Uses the controller's stored port and admin credentials, not parameters, and
                // saves the connection in m_protocolHttp like the scene-file upload.
                ProtocolHttp protocolHttp = new ProtocolHttp(iPAddr, this.m_nHttpPortNo, this.m_strAdminUserName, this.m_strAdminPassword);
                m_protocolHttp = protocolHttp;

                if (bHttps == true)
                {
                    protocolHttp.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                }

                int uriSource = -1;
                string uriResponseString = string.Empty;
                string fileExtension = string.Empty;

                fileExtension = Path.GetExtension(strFile);

                // Extension check ignores case, so "ca.PEM" passes because ".PEM" matches ".pem".
                // Anything other than .pem or .der is rejected with CA_NOT_CORRSPONDING before any
                // request is sent.
                if (0 != string.Compare(fileExtension, ".pem", true, CultureInfo.CurrentCulture)
                    && 0 != string.Compare(fileExtension, ".der", true, CultureInfo.CurrentCulture))
                {
                    throw new AdminConsoleException(MakeDllRetCode((int)DllReturnCodes.DevIeee802_1xCAInstall, (int)uShortHttpState.CA_NOT_CORRSPONDING));
                }

                // Existence is checked after the extension, so a missing "x.txt" reports
                // CA_NOT_CORRSPONDING, not CA_NOT_FOUND.
                if (!File.Exists(strFile))
                {
                    throw new AdminConsoleException(MakeDllRetCode((int)DllReturnCodes.DevIeee802_1xCAInstall, (int)uShortHttpState.CA_NOT_FOUND));
                }

                // 送信タイムアウト時間を設定
                int sendTimeOut = CalculateVersionUpSendTimeout(strFile);
                protocolHttp.TimeoutSend = sendTimeOut;
                protocolHttp.TimeoutRecv = protocolHttp.TimeoutSend;
                // HTTPPOST用のデータを作成。
                // シーンファイルのサンプルを参照
                List<HttpContent> listContent = new List<HttpContent>();
                Debug.WriteLine(string.Format("IP:{0} Now Sending... new CA Certificate! Send timeout:{1}", strOrigIP, sendTimeOut));
                // The field named cafileName carries the bare file name, and strFile is passed to
                // HttpPost as the content to send.
                listContent.Add(new HttpContent(ProtocolHttp.ContentType.File, "cafileName", Path.GetFileName(strFile),
                    ProtocolHttp.EncryptType.NONE));
                // Randomnum is sent with EncryptType.NONE, like the file part.
                listContent.Add(new HttpContent(ProtocolHttp.ContentType.Text, "Randomnum", "9999999999999999", ProtocolHttp.EncryptType.NONE));

                strOrigIP = ConvertIp.ToString(iPAddr.GetAddressBytes());
                nRet = protocolHttp.HttpPost("/cgi-bin/portauth_install_casigned", new ReadOnlyCollection<HttpContent>(listContent), strFile, ref uriSource, ref uriResponseString);
                // Besides IsSuccess, the raw results 204, 503 and 400 are also let through. In
                // those cases the real outcome is decided by the get_portauth query that follows,
                // not by the post.
                if ((false == protocolHttp.IsSuccess(nRet)) && (204 != nRet) && (503 != nRet)&& (400 != nRet))
                {
                    SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}"
                        , protocolHttp.UriText, "portauth_install_casigned", uriSource, uriResponseString, protocolHttp.LastOsError));
                    throw new AdminConsoleException(MakeDllRetCode((int)DllReturnCodes.DevIeee802_1xCAInstall, uriSource));
                }

                AcCommon.SharedInstance.AppLog.Write(string.Format("IP:{0} after /cgi-bin/portauth_install_casigned", strOrigIP));
                

                WebResult webRes = null;
                // The installed certificate's state is read back, and its analysis, not the post
                // result, becomes the method's return value.
                webRes = protocolHttp.HttpGet("/cgi-bin/get_portauth", ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized);
                if (true == protocolHttp.IsSuccess(webRes.StatusCode))
                {
                    nRet = AnalyzeGetIEE802_1xInfo(webRes.ResponseString);
                }
                else
                {
                    throw new AdminConsoleException(MakeDllRetCode((int)DllReturnCodes.DevIeee802_1xCAInstall, webRes.StatusCode));
                }

                // Normal-path release; the finally block covers exits through the catch blocks.
                Lock(LockKids.ExecutiveParallel, false);
            }
            catch (AdminConsoleException exA)
            {
                nRet = exA.ErrorCode;
                Debug.WriteLine(string.Format("IP:{0} UploadIEEE802_1xCA Error:{1}", strOrigIP, exA.ToString()));
                SharedInstance.AppLog.Write(exA.ToString());
            }
            catch (Exception ex)
            {
                // Unexpected exceptions map to the DevIeee802_1xCAInstall category with the fixed
                // detail 25002.
                nRet = MakeDllRetCode((int)DllReturnCodes.DevIeee802_1xCAInstall, 25002);
                Debug.WriteLine(string.Format("IP:{0} UploadIEEE802_1xCA Error:{1}", strOrigIP, ex.ToString()));
                SharedInstance.AppLog.Write(ex.ToString());
            }
            finally
            {
                // Releases only while m_LockExecutiveParallel still shows the lock as held, so the
                // release is not repeated after the one in the try.
                if (m_LockExecutiveParallel == true)
                {
                    Lock(LockKids.ExecutiveParallel, false);
                }
            }

            return nRet;

        }

        /// <summary>
        /// get_portauthの返答解折メソッド
        /// </summary>
        /// <param name="responseText">返答の内容</param>
        /// <returns></returns>
        public int AnalyzeGetIEE802_1xInfo(String responseText)
        {
            int nRet = 0;

            // A null or empty reply is treated as an unsigned certificate (CA_NOT_SIGNED), not as
            // success.
            if (String.IsNullOrEmpty(responseText) == true)
            {
                nRet = MakeDllRetCode((int)DllReturnCodes.DevIeee802_1xCAInstall, (int)uShortHttpState.CA_NOT_SIGNED);
            }
            else
            {
                // The value after the IEEE802_1x_CA_SIGNED keyword is matched exactly against
                // "Invalid" and "Expried". Any other value, including an empty extraction, yields
                // the Success/CODE_OK pair.
                String response = GetKeywordString(IEEE802_1x_CA_SIGNED, responseText);
                if (response.CompareTo("Invalid") == 0)
                {
                    nRet = MakeDllRetCode((int)DllReturnCodes.DevIeee802_1xCAInstall, (int)uShortHttpState.CA_NOT_SIGNED);
                }
                else if (response.CompareTo("Expried") == 0)
                {
                    nRet = MakeDllRetCode((int)DllReturnCodes.DevIeee802_1xCAInstall, (int)uShortHttpState.CA_EXPIRED);
                }
                else
                {
                    nRet = MakeDllRetCode((int)DllReturnCodes.Success, (int)uShortHttpState.CODE_OK);
                }
            }
            return nRet;
        }

        /// <summary>
        /// 言語ファイルをFTPでカメラに送る(FTPポートと管理者アカウントはUploadPropertyLanguageで設定したもの)
        /// </summary>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="uploadFileName">送る言語ファイル(.dat)</param>
        /// <param name="camNwInfo">カメラのネットワーク情報</param>
        /// <param name="bHttps">HTTPSフラグ(FTPには使わない)</param>
        /// <returns>5000/5000: 正常、5005/FTP応答コード: 失敗</returns>
        public virtual int UploadFTPInfoLanguage(IPAddress ipAddr, string uploadFileName, CamNetworkInfo camNwInfo, bool bHttps)
        {
            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(string.Format("ftp://{0}:{1}/{2}",
                    ConvertIp.ToString(ipAddr.GetAddressBytes()), m_nFtpPortNo, Path.GetFileName(uploadFileName)));
                // Binary, passive mode, with no connection reuse after this single transfer.
                request.Method = WebRequestMethods.Ftp.UploadFile;
                request.Credentials = new NetworkCredential(m_strAdminUserName, m_strAdminPassword);
                request.UseBinary = true;
                request.UsePassive = true;
                request.KeepAlive = false;
                // The whole file is read into memory before connecting. Exceptions from
                // File.ReadAllBytes are not WebExceptions and propagate to the caller.
                byte[] data = File.ReadAllBytes(uploadFileName);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                // GetResponse completes the upload; reaching this point without an exception
                // counts as success, and the reply code is not inspected.
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                }
            }
            catch (WebException ex)
            {
                FtpWebResponse response = ex.Response as FtpWebResponse;
                SharedInstance.AppLog.Write(string.Format("FTP Err: ip:{0:s} file:{1:s} {2:s}", ConvertIp.ToString(ipAddr.GetAddressBytes()), uploadFileName, ex.Message));
                // Category 5005 with the FTP reply code when the server answered, otherwise the
                // numeric WebExceptionStatus, for example a name-resolution or connect failure.
                return MakeDllRetCode(5005, (null != response) ? (int)response.StatusCode : (int)ex.Status);
            }
        }

        /// <summary>
        /// 設定情報(カメラ部)アップロード
        /// </summary>
        /// <param name="ipAddr">カメラ部のIPアドレス</param>
        /// <param name="strSetData">アップロードenc_setdata.bin</param>
        /// <returns>0:正常 以外:異常
        /// 60001:システムエラー
        /// 60003:アップロードコマンド失敗
        /// 60005:HTTP通信エラー
        /// 60008:タイムアウト
        /// 60016:アップロードファイル指定エラー
        /// 60018:パスワード不一致
        /// 60002:その他コマンド失敗
        /// 60006:サーバー用パスワードの邪魔
        /// 60012:追加選択可能台数オーバー
        /// 60014:機種不一致
        /// 60017:フォーマット未処理
        /// 60004:設定ファイル不正
        /// 60022:全体の再送回数オーバー
        /// 60023:サーバ間AP再送回数オーバー
        /// 60025:AP用パスワード不一致
        /// 60000:正常終了
        /// 60028:AP接続タイムアウト
        /// 60029:AP制限3台以上異常
        /// 60031:パケット再送回数オーバー
        /// 60032:指定NW内制限3台以上異常
        /// 60033:ACPからのログインに失敗
        /// 60034:ACAからのログインに失敗
        /// </returns>
        public virtual int UploadSetdata1(IPAddress ipAddr, string strSetData, bool bHttps)
        {
            // Returns the 5005/UNSUPPORT pair without contacting the device; being virtual, a
            // derived controller can override it.
            return MakeDllRetCode(5005, (int)uShortHttpState.UNSUPPORT);
        }

        /// <summary>
        /// camevrファイルアップロード
        /// </summary>
        /// <param name="ipAddr">カメラ部のIPアドレス</param>
        /// <param name="idataNum">リストのアイテム数</param>
        /// <param name="strEEPROM">EEPROM情報の文字列配列</param>
        /// <param name="strByte">Byte情報の文字列配列</param>
        /// <param name="strCamEvr">camevrファイルの情報文字列配列</param>
        /// <returns>0:正常 以外:異常
        /// 70001:システムエラー
        /// 70003:アップロードコマンド失敗
        /// 70005:HTTP通信エラー
        /// 70008:タイムアウト
        /// 70016:アップロードファイル指定エラー
        /// 70018:パスワード不一致
        /// 70002:その他コマンド失敗
        /// 70006:サーバー用パスワードの邪魔
        /// 70012:追加選択可能台数オーバー
        /// 70014:機種不一致
        /// 70017:フォーマット未処理
        /// 70004:設定ファイル不正
        /// 70022:全体の再送回数オーバー
        /// 70023:サーバ間AP再送回数オーバー
        /// 70025:AP用パスワード不一致
        /// 70000:正常終了
        /// 70028:AP接続タイムアウト
        /// 70029:AP制限3台以上異常
        /// 70031:パケット再送回数オーバー
        /// 70032:指定NW内制限3台以上異常
        /// 70033:ACPからのログインに失敗
        /// 70034:ACAからのログインに失敗
        /// </returns>
        public virtual int UploadCamEvr(IPAddress ipAddr, ref int idataNum, ref string[] strEEPROM, ref string[] strByte, ref string[] strCamEvr, bool bHttps)
        {
            int nRet = 0;
            DateTime dtStart = DateTime.Now;
            String sResult;

            try
            {
                ProtocolHttp protocolHttp = new ProtocolHttp(ipAddr, this.m_nHttpPortNo, this.m_strAdminUserName, this.m_strAdminPassword);

                if (bHttps == true)
                {
                    protocolHttp.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
                }


                // One POST per entry, using index i of strEEPROM, strByte and strCamEvr. Each
                // array needs at least idataNum elements, otherwise the IndexOutOfRangeException
                // ends in the DevUnknown catch. With idataNum 0 nothing is sent and success is
                // returned.
                for (int i = 0; i < idataNum; i++)
                {
                    int uriState = -1;
                    string cgiResponse = string.Empty;

                    // The form body is built with string.Format, so the add, size and data values
                    // are inserted exactly as given.
                    nRet = protocolHttp.HttpPost("/cgi-bin/cam_evr", string.Empty, string.Format("mode=we&add={0}&size={1}&data={2}", strEEPROM[i], strByte[i], strCamEvr[i]), ref uriState, ref cgiResponse, bHttps);
                    // Stops at the first failed entry; entries already posted stay written on the
                    // device.
                    if (protocolHttp.IsSuccess(nRet) == false)
                    {
                        SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"
                            , protocolHttp.UriText, "/cgi-bin/set_server", "ftpserver=1", uriState, cgiResponse, protocolHttp.LastOsError));
                        // Failure code: DevUploadCamEvr with the raw post result nRet as detail.
                        // The finally block still runs and logs the elapsed time.
                        return MakeDllRetCode((int)DllReturnCodes.DevUploadCamEvr, nRet);
                    }
                    
                }
                
                nRet = MakeDllRetCode((int)DllReturnCodes.Success, (int)uShortHttpState.CODE_OK);
            }
            catch (AdminConsoleException exA)
            {
                WriteAppLog(exA);
                nRet = MakeDllRetCode((int)DllReturnCodes.DevUploadCamEvr, (int)DllReturnCodes.DevUnknown);
            }
            catch (Exception exb)
            {
                WriteAppLog(exb);
                nRet = MakeDllRetCode((int)DllReturnCodes.DevUploadCamEvr, (int)DllReturnCodes.DevUnknown);
            }
            finally
            {
                // OK/NG only labels the timing line in debug output; it does not change the return
                // value.
                if (IsSuccess(nRet) == true)
                {
                    sResult = "OK";
                }
                else
                {
                    sResult = "NG";
                }
                TimeSpan time = (DateTime.Now - dtStart);
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】カメラ部設定アップロード: {0}秒 IPv4Address:{1} 結果:{2}", time.TotalSeconds, ConvertIp.ToString(ipAddr.GetAddressBytes()), sResult));
            }
            return nRet;
        }

        /// <summary>
        /// FTP情報(カメラ部)アップロード
        /// </summary>
        /// <param name="ipAddr">カメラ部のIPアドレス</param>
        /// <param name="getsyscfgData">カメラ部のFTP情報以外</param>
        /// <param name="strFileDataAll">魚眼レンズファイルデータ</param>
        /// <param name="camNwInfo">RPのネットワーク情報構造体</param>
        /// <returns>0:正常 以外:異常
        /// 60001:システムエラー
        /// 60002:その他コマンド失敗
        /// 60003:アップロードコマンド失敗
        /// 60004:設定ファイル不正
        /// 60005:HTTP通信エラー
        /// 60006:サーバー用パスワードの邪魔
        /// 60012:追加選択可能台数オーバー
        /// 60014:機種不一致
        /// 60016:アップロードファイル指定エラー
        /// 60017:フォーマット未処理
        /// 60018:パスワード不一致
        /// 60022:全体の再送回数オーバー
        /// 60023:サーバ間AP再送回数オーバー
        /// 60025:AP用パスワード不一致
        /// 60000:正常終了
        /// 60028:AP接続タイムアウト
        /// 60029:AP制限3台以上異常
        /// 60031:パケット再送回数オーバー
        /// 60032:指定NW内制限3台以上異常
        /// 60033:ACPからのログインに失敗
        /// 60034:ACAからのログインに失敗</returns>
        public virtual int UploadFTPInfo(IPAddress ipAddr, byte[] getsyscfgData, string[] strFileDataAll, CamNetworkInfo camNwInfo
                                        , bool bHttps)
        {
            // Returns the 5005/UNSUPPORT pair without contacting the device; derived controllers
            // may override it.
            return MakeDllRetCode(5005, (int)uShortHttpState.UNSUPPORT);
        }

        /// <summary>
        /// 設定情報(カメラ部)アップロード
        /// </summary>
        /// <param name="ipAddr">カメラ部のIPアドレス</param>
        /// <param name="strSetData">アップロードenc_setdata.bin</param>
        /// <param name="camNwInfo">RPのネットワーク情報構造体</param>
        /// <returns>0:正常 以外:異常
        /// 60001:システムエラー
        /// 60003:アップロードコマンド失敗
        /// 60005:HTTP通信エラー
        /// 60008:タイムアウト
        /// 60016:アップロードファイル指定エラー
        /// 60018:パスワード不一致
        /// 60002:その他コマンド失敗
        /// 60006:サーバー用パスワードの邪魔
        /// 60012:追加選択可能台数オーバー
        /// 60014:機種不一致
        /// 60017:フォーマット未処理
        /// 60004:設定ファイル不正
        /// 60022:全体の再送回数オーバー
        /// 60023:サーバ間AP再送回数オーバー
        /// 60025:AP用パスワード不一致
        /// 60000:正常終了
        /// 60028:AP接続タイムアウト
        /// 60029:AP制限3台以上異常
        /// 60031:パケット再送回数オーバー
        /// 60032:指定NW内制限3台以上異常
        /// 60033:ACPからのログインに失敗
        /// 60034:ACAからのログインに失敗</returns>
        public virtual int UploadSetdata3(IPAddress ipAddr, string strSetData, CamNetworkInfo camNwInfo, long mergeFlg, bool bHttps)
        {
            // Same unsupported result as UploadSetdata1, regardless of mergeFlg or the other
            // arguments.
            return MakeDllRetCode(5005, (int)uShortHttpState.UNSUPPORT);
        }

        /// <summary>
        /// シリアル番号取得
        /// </summary>
        /// <param name="ipAddr">カメラ部のIPアドレス</param>
        /// <param name="httpPortNo">カメラ部のPORT番号</param>
        /// <param name="userName">ユーザー名</param>
        /// <param name="password">パスワード</param>
        /// <param name="serialNo">カメラ部のシリアル番号</param>
        /// <returns>0:正常  0以外:異常終了</returns>
        public virtual int GetSerialNo(IPAddress ipAddr, int httpPortNo, string userName, string password, ref string serialNo, bool bHttps)
        {
            
            serialNo = string.Empty;

            // A null address returns HOST_NOT_FOUND directly, not wrapped by MakeDllRetCode,
            // unlike every other result of this method.
            if (ipAddr == null)
            {
                return (int)uShortHttpState.HOST_NOT_FOUND;
            }

            // Builds its own connection from the given port and credentials, with the
            // DeviceCtrl.TimeoutSetup_verup timeout. m_protocolHttp is left untouched.
            ProtocolHttp protocolHttp = new ProtocolHttp(ipAddr, httpPortNo, userName, password
                                                            , DeviceCtrl.TimeoutSetup_verup);

            if (true == bHttps)
            {
                protocolHttp.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
            }

            WebResult webRes = protocolHttp.HttpGet("/admin/setup_verup.html", ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized, bHttps);

            int nRet;

            if (true == protocolHttp.IsSuccess(webRes.StatusCode))
            {
                // "sSiri = " is tried first and "sSeri = " only when that yields nothing. For
                // example, a page containing only "sSeri = " gives an empty first lookup and the
                // serial comes from the second.
                string serialNoTarget = "sSiri = ";
                string strSerialNo = GetKeywordString(serialNoTarget, webRes.ResponseString);
                serialNo = strSerialNo;

                if (String.IsNullOrEmpty(strSerialNo) == true)
                {
                    serialNoTarget = "sSeri = ";
                    serialNo = GetKeywordString(serialNoTarget, webRes.ResponseString);
                }
                // Success depends on the page fetch alone, so serialNo may still be empty when
                // neither keyword is present.
                nRet = MakeDllRetCode((int)DllReturnCodes.Success, (int)uShortHttpState.CODE_OK);
            }
            else
            {
                nRet = MakeDllRetCode((int)DllReturnCodes.DevGetSerialNo, webRes.StatusCode);
            }

            return nRet;
        }
    }
}
