/*
 * Reads a camera's serial number and network version from its admin web pages, uploads firmware
 * through an upload CGI, and installs an application package through a separate install CGI. Each
 * method builds its own ProtocolHttp for the given address, port and credentials, and sets
 * HostAddressHttps only when HTTPS is requested. Each method reports its outcome as an int from
 * MakeDllRetCode: the read methods return a failure code, and the upload methods turn failures
 * into AdminConsoleException, catch it and return its ErrorCode. The two upload methods keep their
 * ProtocolHttp in the shared m_protocolHttp field. InstallKmsApplicationS2 holds the
 * ExecutiveParallel lock only while the package is being posted.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.ObjectModel;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    /// <summary>
    /// カメラ制御クラス
    /// </summary>
	public partial class CamCtrl : DeviceCtrl
	{

        /// <summary>
        /// Fetches /admin/setup_verup.html with Digest authentication, normalized to UTF-8, and
        /// pulls the serial number from the text after a keyword. A null address returns 9 before
        /// any request is made.
        /// </summary>
        public int GetSerialNoDigest(System.Net.IPAddress ipAddr, int httpPortNo, string userName, string password, ref String serialNo, bool bHttps)
        {
            // Both branches below overwrite this value, so -1 is never returned.
            int ret = -1;
            // ENABLED is just true, so comparisons of the form x == ENABLED mean "x is true".
            const bool ENABLED = true;

            // The serial number is cleared before the null check, so even the early return of 9
            // leaves the caller with an empty string rather than a stale value.
            serialNo = string.Empty;

            if (ipAddr == null)
            {
                return 9;
            }

            WebResult webRes;

            ProtocolHttp p = new ProtocolHttp(ipAddr,
                                               httpPortNo,
                                               userName,
                                               password,
                                               DeviceCtrl.TimeoutSetup_verup);

            // Only the HTTPS case sets HostAddressHttps, using dotted text built from the same
            // address bytes as the target; the HTTP case leaves the property as the constructor
            // set it.
            if (bHttps == ENABLED)
            {
                p.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
            }

            //Digest認証でHTTPGETでアクセスした後ページを受信
            webRes = p.HttpGetDigest("/admin/setup_verup.html", 
                                        ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized);
            
            //送受信に成功した場合
            if (ENABLED == p.IsSuccess(webRes.StatusCode))
            {
                const string SD_SERIAL_STR_ADMINTOP = "sSiri = ";
                const string SD_SERIAL_STR = "sSeri = ";
                // The "sSiri = " keyword is tried first and "sSeri = " only as a fallback. For
                // example, a page that contains only "sSeri = " gives an empty result on the first
                // lookup and a value on the second.
                string pat = SD_SERIAL_STR_ADMINTOP;
                serialNo = GetKeywordString(pat, webRes.ResponseString);
                // IsNullOrEmpty covers both a null and an empty result from GetKeywordString, so
                // either one triggers the fallback lookup.
                if (string.IsNullOrEmpty(serialNo) == ENABLED)
                {
                    pat = SD_SERIAL_STR;
                    serialNo = GetKeywordString(pat, webRes.ResponseString);
                }

                // Success reflects only the HTTP exchange. If neither keyword is found, the call
                // still succeeds and serialNo stays empty, so callers must check the string
                // itself.
                ret = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
            }
            //HTTP通信に失敗した場合
            else
            {
                // The HTTP status code from the failed exchange is passed as the second part of
                // the return code, so callers can tell, for example, a 401 from a 404.
                ret = MakeDllRetCode(5015,
                                     webRes.StatusCode);
            }

            return ret;
        }

        /// <summary>
        /// Works the same way as GetSerialNoDigest, except that the page is fetched with Basic
        /// authentication through HttpGetBasic.
        /// </summary>
        public int GetSerialNoBasic(System.Net.IPAddress ipAddr, int httpPortNo, string userName, string password, ref String serialNo, bool bHttps)
        {
            int ret = -1;
            const bool ENABLED = true;

            serialNo = string.Empty;

            if (ipAddr == null)
            {
                return 9;
            }

            WebResult webRes;

            ProtocolHttp p = new ProtocolHttp(ipAddr,
                                               httpPortNo,
                                               userName,
                                               password,
                                               DeviceCtrl.TimeoutSetup_verup);

            if (bHttps == ENABLED)
            {
                p.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
            }

            //Basic認証でHTTPGETでアクセスした後ページを受信
            webRes = p.HttpGetBasic("/admin/setup_verup.html",
                                        ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized);

            //送受信に成功した場合
            if (ENABLED == p.IsSuccess(webRes.StatusCode))
            {
                const string SD_SERIAL_STR_ADMINTOP = "sSiri = ";
                const string SD_SERIAL_STR = "sSeri = ";
                string pat = SD_SERIAL_STR_ADMINTOP;
                serialNo = GetKeywordString(pat, webRes.ResponseString);
                if (string.IsNullOrEmpty(serialNo) == ENABLED)
                {
                    pat = SD_SERIAL_STR;
                    serialNo = GetKeywordString(pat, webRes.ResponseString);
                }

                ret = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
            }
            //HTTP通信に失敗した場合
            else
            {
                ret = MakeDllRetCode(5015,
                                     webRes.StatusCode);
            }

            return ret;
        }

        /// <summary>
        /// Fetches /admin/conf_ver_disp.html with Digest authentication and returns, as the
        /// version, whatever get_Item_ss2 yields for the keyword "NW:". A null address returns 9.
        /// </summary>
        public int GetConfVerDispDigest(IPAddress ipAddr, int httpPortNo, string userName, string password, ref string version, bool bHttps)
        {
            const bool ENABLED = true;
            version = String.Empty;

            if (ipAddr == null)
            {
                return 9;
            }

            String strRes;
            WebResult webRes;

            ProtocolHttp p = new ProtocolHttp(ipAddr,
                                              httpPortNo,
                                              userName,
                                              password,
                                              DeviceCtrl.TimeoutSetup_verup);

            if (bHttps == ENABLED)
            {
                p.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
            }

            //Digest認証でHTTPGETでアクセスした後ページを受信
            webRes = p.HttpGetDigest("/admin/conf_ver_disp.html",
                                        ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized);

            //送受信に成功した場合
            if (ENABLED == p.IsSuccess(webRes.StatusCode))
            {
                // Both <br> and </p> become newlines before the lookup. For example, "NW:x<br>"
                // becomes "NW:x\n", so every item ends at a line break instead of at markup.
                strRes = webRes.ResponseString.Replace("<br>", "\n");
                strRes = strRes.Replace("</p>", "\n");

                const string SD_NETWORK_VERSION_KEYWORD = "NW:";
                version = SaCamStdafx2.get_Item_ss2(strRes, SD_NETWORK_VERSION_KEYWORD);

                // As with the serial number, success reflects only the HTTP exchange. An absent
                // "NW:" item still returns success with whatever get_Item_ss2 produced.
                return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
            }
            //HTTP通信に失敗した場合
            else
            {
                return MakeDllRetCode(5015,
                                      webRes.StatusCode);
            }
        }

        /// <summary>
        /// Works the same way as GetConfVerDispDigest, except that the page is fetched with Basic
        /// authentication.
        /// </summary>
        public int GetConfVerDispBasic(IPAddress ipAddr, int httpPortNo, string userName, string password, ref string version, bool bHttps)
        {
            const bool ENABLED = true;
            version = String.Empty;

            if (ipAddr == null)
            {
                return 9;
            }

            String strRes;
            WebResult webRes;

            ProtocolHttp p = new ProtocolHttp(ipAddr,
                                              httpPortNo,
                                              userName,
                                              password,
                                              DeviceCtrl.TimeoutSetup_verup);

            if (bHttps == ENABLED)
            {
                p.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
            }

            //Basic認証でHTTPGETでアクセスした後ページを受信
            webRes = p.HttpGetBasic("/admin/conf_ver_disp.html",
                                        ProtocolHttp.ResponseTypes.HtmlToUtf8Normalized);

            //送受信に成功した場合
            if (ENABLED == p.IsSuccess(webRes.StatusCode))
            {
                strRes = webRes.ResponseString.Replace("<br>", "\n");
                strRes = strRes.Replace("</p>", "\n");

                const string SD_NETWORK_VERSION_KEYWORD = "NW:";
                version = SaCamStdafx2.get_Item_ss2(strRes, SD_NETWORK_VERSION_KEYWORD);

                return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
            }
            //HTTP通信に失敗した場合
            else
            {
                return MakeDllRetCode(5015,
                                      webRes.StatusCode);
            }
        }

        /// <summary>
        /// Posts a firmware file as a multipart form to /cgi-bin/upload. The form has a file field
        /// "pics" and an "initial" flag, plus a fixed "Randomnum" field for .bin files only. Only
        /// .bin uploads are retried. iPAddr must not be null, because the address is converted
        /// outside the try block, so a null would throw to the caller instead of becoming a return
        /// code.
        /// </summary>
        public virtual int UpdateFirmware(System.Net.IPAddress iPAddr,
                                            int nHttpPortNo,
                                            String strUserName,
                                            String strPassword,
                                            String strCurFirmVer,
                                            String strFirmDataFile,
                                            string strBinDataFile,
                                            string modelName,
                                            bool bHttps,
                                            bool bAuth)
        {
            const bool ENABLED = true;

            //返却コード初期化
            int ret = 0x00000000;

            List<HttpContent> arrContents = null;    //テキスト

            // This dotted-address text is used only in log lines.
            String ipaddr = ConvertIp.ToString(iPAddr.GetAddressBytes());
            
            // Counts whole HttpPostFirmUp attempts and is used only on the .bin path.
            int nTransferRetry = 0;

            // The extension alone decides between the retrying .bin path and the single-attempt
            // path.
            String extension = Path.GetExtension(strFirmDataFile);

            try
            {
                DateTime dtStart = DateTime.Now;
                ProtocolHttp p = ((bHttps == ENABLED) ? (new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword)
                                                               { HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes()) })
                                                : new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword));
                // Storing p in the shared field keeps this upload's protocol object reachable
                // after the call returns.
                m_protocolHttp = p;

                int nHttpErr = -1;
                string strHttpRes = String.Empty;
                // These retry settings belong to p itself. The five-attempt .bin loop below is
                // separate from them and counts whole calls to HttpPostFirmUp.
                p.RetryCnt = 30;       //30回
                p.RetryInterval = 20000; //20秒
                //正常なファームデータファイルを送信する場合
                int timeout = CalculateVersionUpSendTimeout(strFirmDataFile);
                p.TimeoutSend = timeout;
                p.TimeoutRecv = p.TimeoutSend;

                arrContents = new List<HttpContent>();

                AcCommon.SharedInstance.AppLog.Write(String.Format("IP:{0} Now Sending... new firmware data! Send timeout:{1}", 
                                                                   ipaddr, 
                                                                   timeout));
                
                //アップロードファイルの添付処理
                arrContents.Add(new HttpContent(ProtocolHttp.ContentType.File,
                                                "pics",
                                                Path.GetFileName(strFirmDataFile)));

                // The "initial" field is sent as 1 when DeviceCtrl.InitialVersionUP is true and as
                // 0 otherwise. Because it is added after the file field, it follows "pics" in the
                // form.
                if (DeviceCtrl.InitialVersionUP == false)
                {
                    arrContents.Add(new HttpContent(ProtocolHttp.ContentType.Text,
                                                                "initial",
                                                                0));
                }
                else
                {
                    arrContents.Add(new HttpContent(ProtocolHttp.ContentType.Text,
                                                                "initial",
                                                                1));
                }
                
                // The extension is compared ignoring case, so ".BIN" and ".bin" both take the
                // retrying path.
                if ( string.Compare(extension, ".bin", true, System.Globalization.CultureInfo.CurrentCulture) == 0 )
                {
                    // This literal is sent unchanged on every attempt and is not generated per
                    // call.
                    arrContents.Add(new HttpContent(ProtocolHttp.ContentType.Text,
                                                                "Randomnum",
                                                                "9999999999999999"));
                    // At most 5 attempts are made. Only an HTTP 500 leads to another try, after a
                    // 60000 ms pause, so five 500 replies take about 4 minutes of pauses alone.
                    while (nTransferRetry < 5)
                    {
                        // HttpPostFirmUp returns a code that p.IsSuccess judges, and it reports
                        // the HTTP status through nHttpErr. The loop decides whether to retry from
                        // nHttpErr, not from ret. For example, the replies 500, 500, 200 give two
                        // 60-second pauses and then a break on the third attempt.
                        ret = p.HttpPostFirmUp("/cgi-bin/upload",
                                   new ReadOnlyCollection<HttpContent>(arrContents),
                                   strFirmDataFile,
                                   ref nHttpErr,
                                   ref strHttpRes,
                                   bAuth);
                        nTransferRetry++;
                        if (p.IsSuccess(ret))
                        {
                            break;
                        }
                        // Any failure other than HTTP 500, or a fifth 500, is logged and ends the
                        // loop at once with code 7017.
                        if (nHttpErr == 500 && nTransferRetry < 5)
                        {
                            Thread.Sleep(60000);
                            continue;
                        }
                        AcCommon.SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}",
                                                             p.UriText, "upload", nHttpErr, strHttpRes, p.LastOsError));

                        // This throw happens inside the try block, so the catch below turns it
                        // into the return value, which is the 7017 code combined with the last
                        // HTTP status.
                        throw new AdminConsoleException(MakeDllRetCode(7017,
                                                                           nHttpErr));
                    }
                }
                else
                {
                    // Non-.bin files get exactly one attempt. Any failure is logged and becomes
                    // the 7018 code combined with the HTTP status.
                    ret = p.HttpPostFirmUp("/cgi-bin/upload",
                                       new ReadOnlyCollection<HttpContent>(arrContents),
                                       strFirmDataFile,
                                       ref nHttpErr,
                                       ref strHttpRes,
                                       bAuth);
                    if (!(p.IsSuccess(ret)))
                    {
                        AcCommon.SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}",
                                                             p.UriText, "upload", nHttpErr, strHttpRes, p.LastOsError));

                        throw new AdminConsoleException(MakeDllRetCode(7018,
                                                                       nHttpErr));
                    }
                }

                // 送信に成功した場合は成功コードを返す
                if (p.IsSuccess(ret))
                {
                    ret = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                }

                // Measures the time from just before p was built to the end of a successful
                // upload, including any 60-second retry pauses.
                TimeSpan tsUpdateSend = DateTime.Now - dtStart;

                DateTime dtNow = DateTime.Now;
                AcCommon.SharedInstance.AppLog.Write(String.Format("{0} IP:{1} ファームウェアファイル送信所要時間:{2}   Now waiting for reboot...",
                                               dtNow.ToString(),
                                               ipaddr,
                                               tsUpdateSend.ToString()));

                DateTime dtRebootStart = new DateTime();

                dtRebootStart = DateTime.Now;
                dtStart = dtRebootStart;
                TimeSpan tsRebootWait = DateTime.Now - dtRebootStart;
                DateTime dtRebootWaitEnd = DateTime.Now;
                AcCommon.SharedInstance.AppLog.Write(String.Format("{0} IP:{1} ファーム更新に伴う、カメラの自発的再起動待ち所要時間:{2}",
                                               dtRebootWaitEnd.ToString(),
                                               ipaddr,
                                               tsRebootWait.ToString()));

                TimeSpan tsVersionUpEnd = DateTime.Now - dtRebootStart;
                DateTime dtVersionUpEnd = DateTime.Now;
                Debug.WriteLine(String.Format("{0} IP:{1} カメラバージョン変更確認所要時間:{2}",
                                               dtVersionUpEnd.ToString(),
                                               ipaddr,
                                               tsVersionUpEnd.ToString()));

                p.RetryCnt = 5;
                p.RetryInterval = 5000;
                dtNow = DateTime.Now;
                dtStart = dtNow;
            }
            catch (AdminConsoleException adEx)
            {
                // Errors raised on purpose above already carry a full return code, so it is passed
                // through unchanged.
                ret = adEx.ErrorCode;
                Debug.WriteLine(String.Format("IP:{0} UpdateFirmError:{1}",
                                              ipaddr,
                                              adEx.ToString()));
                AcCommon.SharedInstance.AppLog.Write(adEx.ToString());
            }
            catch (Exception ex)
            {
                // Any other exception, such as a file or network error raised inside p, is mapped
                // to the generic pair 5004/5002.
                ret = MakeDllRetCode(5004,
                                     5002);
                Debug.WriteLine(String.Format("IP:{0} UpdateFirmError:{1}",
                                              ipaddr,
                                              ex.ToString()));
                AcCommon.SharedInstance.AppLog.Write(ex.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Posts an application package to /cgi-bin/adam_install.cgi as a multipart form with
        /// methodName=installApplication and a file field "applicationPackage". It then pauses for
        /// ten seconds and returns the code built from 5000/5000. iPAddr must not be null, because
        /// it is converted before the try block.
        /// </summary>
        public virtual int InstallKmsApplicationS2(System.Net.IPAddress iPAddr,
                                            int nHttpPortNo,
                                            String strUserName,
                                            String strPassword,
                                            String strExtentionFile,
                                            bool bHttps)
        {
            const bool ENABLED = true;

            //返却コード初期化
            int ret = 0x00000000;

            List<HttpContent> arrContents = null;    //テキスト

            String ipaddr = ConvertIp.ToString(iPAddr.GetAddressBytes());

            try
            {
                // The lock is taken inside the try block, so the finally clause can release it if
                // the post throws.
                Lock(DeviceCtrl.LockKids.ExecutiveParallel, ENABLED);
                DateTime dtStart = DateTime.Now;
                ProtocolHttp p = ((bHttps == ENABLED) ? (new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword)
                                                               { HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes()) })
                                                : new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword));
                m_protocolHttp = p;

                int nHttpErr = -1;
                string strHttpRes = String.Empty;
                // As in UpdateFirmware, the send timeout and the receive timeout share one value
                // computed from the package file.
                int timeout = CalculateVersionUpSendTimeout(strExtentionFile);
                p.TimeoutSend = timeout;
                p.TimeoutRecv = p.TimeoutSend;
                
                arrContents = new List<HttpContent>();
                Debug.WriteLine(String.Format("IP:{0} Now Sending... new Application file! Send timeout:{1}",
                                              ipaddr,
                                              timeout));

                // The text field is added before the file field, so methodName comes first in the
                // form.
                arrContents.Add(new HttpContent(ProtocolHttp.ContentType.Text, "methodName", "installApplication"));
                //アップロードファイルの添付処理
                arrContents.Add(new HttpContent(ProtocolHttp.ContentType.File, "applicationPackage", Path.GetFileName(strExtentionFile)));

                String ipAddress = ConvertIp.ToString(iPAddr.GetAddressBytes());
                AcCommon.SharedInstance.AppLog.Write(String.Format("IP:{0} before /cgi-bin/adam.cgi?methodName=installApplication&applicationPackage=",
                                                                ipAddress));

                // HttpPost takes no authentication flag, unlike HttpPostFirmUp in UpdateFirmware.
                int rcnt = p.HttpPost("/cgi-bin/adam_install.cgi",
                                      new ReadOnlyCollection<HttpContent>(arrContents),
                                      strExtentionFile,
                                      ref nHttpErr,
                                      ref strHttpRes);
                // This check uses rcnt, the value HttpPost returned. A value of 500 does not throw
                // and carries on to the wait, while any other failure throws and becomes 28009
                // combined with nHttpErr.
                if((!( p.IsSuccess(rcnt))) && ( 500 != rcnt))
                {
                    AcCommon.SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} httpState:{2:d} httpRes:{3:s} .NetErrText{4:s}",
                                                         p.UriText, "upload", nHttpErr, strHttpRes, p.LastOsError));
                    throw new AdminConsoleException(MakeDllRetCode(28009,
                                                                    nHttpErr));
                }
                AcCommon.SharedInstance.AppLog.Write(String.Format("IP:{0} after /cgi-bin/adam.cgi?methodName=installApplication&applicationPackage=",
                                                            ipAddress));

                TimeSpan tsUpdateSend = DateTime.Now - dtStart;

                DateTime dtNow = DateTime.Now;
                Debug.WriteLine(String.Format("{0} IP:{1} アプリケーションファイル送信所要時間:{2}   Now waiting for reboot...",
                                               dtNow.ToString(),
                                               ipaddr,
                                               tsUpdateSend.ToString()));

                // The lock is released before the ten-second sleep, so other work can proceed
                // while this thread waits.
                Lock(DeviceCtrl.LockKids.ExecutiveParallel, false);

                DateTime dtRebootStart = new DateTime();

                dtRebootStart = DateTime.Now;
                dtStart = dtRebootStart;
                // This is a fixed ten-second block on the calling thread; nothing is polled while
                // it waits.
                Thread.Sleep(10000);
                TimeSpan tsRebootWait = DateTime.Now - dtRebootStart;
                DateTime dtRebootWaitEnd = DateTime.Now;
                Debug.WriteLine(String.Format("{0} IP:{1} アプリケーション追加に伴う、カメラの自発的再起動待ち所要時間:{2}",
                                               dtRebootWaitEnd.ToString(),
                                               ipaddr,
                                               tsRebootWait.ToString()));
                // Success here is reported as the pair 5000/5000, not DLL_RET_SUCCESS as in the
                // other methods, so callers must compare against this value.
                ret = MakeDllRetCode(5000,
                                         5000);
            }
            catch (AdminConsoleException adEx)
            {
                ret = adEx.ErrorCode;
                Debug.WriteLine(String.Format("IP:{0} UpdateKmsApplicationError:{1}",
                                              ipaddr,
                                              adEx.ToString()));
                AcCommon.SharedInstance.AppLog.Write(adEx.ToString());
            }
            catch (Exception ex)
            {
                // Unexpected exceptions map to 28009/28002, which keeps them apart from the 28009
                // plus HTTP status code thrown above.
                ret = MakeDllRetCode(28009,
                                     28002);
                Debug.WriteLine(String.Format("IP:{0} UpdateKmsApplicationError:{1}",
                                              ipaddr,
                                              ex.ToString()));
                AcCommon.SharedInstance.AppLog.Write(ex.ToString());
            }
            finally
            {
                // The release runs only when m_LockExecutiveParallel is still true. This avoids a
                // second unlock after the explicit release, for example when the code fails during
                // the sleep.
                if (ENABLED == m_LockExecutiveParallel)
                {
                    Lock(DeviceCtrl.LockKids.ExecutiveParallel, false);
                }
            }

            return ret;
        }


    }
}
