/*
 * Pushes a saved .dat settings file to a camera and builds the CGI requests that send selected
 * values back. UploadPropertyS2 captures the camera's current settings and works out from their
 * auth keywords, and if needed a reg_user query, whether authentication must be switched on for
 * the upload. It then runs UpdateSetdataS2, captures the settings again into m_SetDataAfter, and
 * calls UploadSetdata3 with the first capture. Setdata3ParamMergeFlgToUpload reads the image mode
 * from m_SetDataAfter, so its H.264 requests depend on that stored capture holding an IMAGESELECT
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using System.Net;
using System.Diagnostics;
using System.IO;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    /// <summary>
    /// Model 168 variant that adds the ST3 and ST4 key tables and an image-mode check on top of the
    /// 631L behaviour.
    /// </summary>
    public class CamCtrlSFV781L : CamCtrlSFV631L
    {
        /// <summary>
        /// Stream 3 setdata keys; their positions match CGI_MULTI_ADDR_TBL, so entries 0 and 1 take
        /// that table's first two parameter names.
        /// </summary>
        private static string[] SET_H264_MULTI_ADDR_ST3_TBL = new string[]{
                 "H264MLADD_3"                       //07
                ,"H264MLPORT_3"                      //08
                };
        /// <summary>
        /// Unlike the other tables these keys end in a comma, which is why stream 4 values start at
        /// key length plus 1 instead of plus 2; both land on the same character.
        /// </summary>
        private static string[] SET_H264_MULTI_ADDR_ST4_TBL = new string[]{
                 "H264MLADD_4,"                      //07
                ,"H264MLPORT_4,"                     //08
                };

        /// <summary>
        /// IMAGESELECT values: all six enable stream 1, every non-empty mode except 8m_30 enables
        /// stream 2, and only 4m enables streams 3 and 4.
        /// </summary>
        private static string Image8MegaPixel_16_9_30fps = "8m_30";
        private static string Image8MegaPixel_16_9_15fps = "8m_15";
        private static string Image12MegaPixel_4_3_15fps = "12m";
        private static string Image5MegaPixel_4_3_30fps = "5m";
        private static string Image4MegaPixel_16_9_30fps = "4m";
        private static string ImageCropping_16_9_30fps = "crop";

        /// <summary>
        /// Settings text read back after the upload; cleared at the start of each UploadPropertyS2
        /// and read by Setdata3ParamMergeFlgToUpload.
        /// </summary>
        protected string m_SetDataAfter;
        /// <summary>
        /// Keywords looked up in the captured setdata text to read the camera's current auth state.
        /// </summary>
        private static string AUTH_TYPE = "UAUTH";
        private static string AUTH_METHOD = "UAUTHMTD";
        /// <summary>
        /// Keywords looked up in the text returned by reg_user when the setdata keywords do not
        /// settle the auth state.
        /// </summary>
        private static string REGUSER_AUTH_TYPE = "var iUser";
        private static string REGUSER_AUTH_METHOD = "var giAuth";

        public override int ModelNo
        {
            get { return 168; }
        }

        public string SetDataAfter
        {
            get { return m_SetDataAfter; }
            set { m_SetDataAfter = value; }
        }

        public CamCtrlSFV781L()
            : base()
        {
        }

        /// <summary>
        /// Returns a DLL result code: failed captures or updates return their code at once,
        /// exceptions inside the try become codes, and a non-.dat file throws before the try, so
        /// that exception reaches the caller.
        /// </summary>
        protected override int UploadPropertyS2(IPAddress iPAddr, int nHttpPortNo, string strUserName, string strPassword, string strExtentionFile, string modelName, bool bHttps)
        {
           int nRetCode;
           bool bSetAuth = true;
           bool bSetAuth2 = true;
           int iRetryCount = 2;
           bool IsSucess = false;

            string strAuthType;
            string strAuthType2;
            ProtocolHttp iProtHttp;
            string strTemp;
            string strTemp2;

            Exception objEx = null;

            strTemp2 = null;
            strTemp = null;
            string strCurSetData = null;
            byte[] RcvBuf = null;

            ProtocolHttp iProtHttp2 = null;
            string headers;
            CamNetworkInfo netInfo;
            string strAfterSetData;
            string strPostParameters2 = null;
            string strCurSetData1Ex = null;
            string strExtension;
            ProtocolHttp iProtHttp3;
            string postParameters;
            ProtocolHttp iProtHttp4;
            string message;

            // m_SetDataAfter is cleared here so a run that fails early leaves no capture from an
            // earlier call.
            m_strAdminUserName = strUserName;
            m_strAdminPassword = strPassword;
            m_nHttpPortNo = nHttpPortNo;
            string tmpSetDataAfter = string.Empty;
            m_SetDataAfter = tmpSetDataAfter;


            // Check Exention
            strExtension = Path.GetExtension(strExtentionFile);
            // Case-insensitive check, so "backup.DAT" passes while "backup.txt" throws code (7021,
            // 5034).
            if (0 != String.Compare(strExtension, ".dat", true, System.Globalization.CultureInfo.CurrentCulture))
            {    // not .dat file
                nRetCode = DeviceCtrl.MakeDllRetCode(7021, 5034);
                throw new AdminConsoleException(nRetCode);
            }

            // キャプチャ
            string tmpHostAddress = ConvertIp.ToString(iPAddr.GetAddressBytes());
            try
            {
                RcvBuf = null;
                // First capture of the current settings; decoded again later as the data for
                // UploadSetdata3.
                nRetCode = GetSetdata(iPAddr, out RcvBuf, bHttps);
                if (!DeviceCtrl.IsSuccess(nRetCode))
                {
                    return nRetCode;
                }
                strCurSetData = Encoding.UTF8.GetString(RcvBuf);

                strTemp2 = string.Empty;
                strTemp = string.Empty;
                strAuthType = AUTH_TYPE;
                // iRetryCount starts at 2 and stays at 2 only when UAUTH is neither 0 nor 1 and
                // UAUTHMTD is empty; for example UAUTH 0 gives 1 and a UAUTHMTD of 1 then gives 0,
                // while UAUTH 5 with an empty UAUTHMTD keeps 2 and triggers the reg_user query.
                strTemp2 = GetKeywordString2(strAuthType, strCurSetData);
                if (strTemp2 == "0")
                {
                    bSetAuth = false;
                    iRetryCount = 1;
                }
                else
                {
                    iRetryCount = (strTemp2 == "1") ? 1 : iRetryCount;
                }
                strAuthType2 = AUTH_METHOD;
                strTemp = GetKeywordString2(strAuthType2, strCurSetData);
                // A method of 2 or an empty value clears bSetAuth2, which is later passed to
                // UpdateSetdataS2; only the empty case leaves the count unchanged.
                if (strTemp == "2")
                {
                    bSetAuth2 = false;
                    iRetryCount--;
                }
                else if (strTemp == string.Empty)
                {
                    bSetAuth2 = false;
                }
                else
                {
                    iRetryCount--;
                }

                // The settings left the auth state open, so the camera is asked directly with an
                // empty POST to reg_user.
                if (2 == iRetryCount)
                {
                    // Administrator権限取得
                    iProtHttp2 = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                    iProtHttp = iProtHttp2;

                    if (bHttps == true)
                    {
                        iProtHttp2.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                    }

                    int rbCount;
                    headers = String.Empty;
                    strPostParameters2 = String.Empty;

                    iProtHttp = iProtHttp2;
                    nRetCode = iProtHttp.HttpPost("/cgi-bin/reg_user", "application/x-www-form-urlencoded", strPostParameters2, out rbCount, out headers, bHttps);
                    iProtHttp3 = iProtHttp2;
                    if (!iProtHttp3.IsSuccess(nRetCode))
                    {
                        // A 404 means the page was not found; both flags are cleared so
                        // authentication is switched on below and UpdateSetdataS2 receives false.
                        // Any other failure code is returned at once.
                        if (404 == nRetCode)
                        {
                            bSetAuth = false;
                            bSetAuth2 = false;
                        }
                        else
                        {
                            return nRetCode;
                        }
                    }
                    else
                    {
                        bSetAuth = true;
                        bSetAuth2 = true;
                        strTemp = string.Empty;
                        strTemp2 = string.Empty;
                        strAuthType = REGUSER_AUTH_TYPE;
                        // Spaces are removed before comparing; bSetAuth stays true only for an
                        // iUser value of exactly 1, and a giAuth of 2 or empty clears bSetAuth2.
                        strTemp = GetKeywordString(strAuthType, headers);
                        strTemp = strTemp.Replace(" ", ""); 
                        bSetAuth = (strTemp != "1") ? false : bSetAuth;

                        strAuthType2 = REGUSER_AUTH_METHOD;
                        strTemp2 = GetKeywordString(strAuthType2, headers);
                        strTemp2 = strTemp2.Replace(" ", ""); 
                        if (strTemp2 == "2" || strTemp2 == string.Empty)
                        {
                            bSetAuth2 = false;
                        }
                    }
                }

                // With authentication off, user=1 is posted to reg_user before the update. The
                // POST result is replaced by a success code, so the upload goes on whatever
                // reg_user answers, and the GetInfo result is not read.
                if (!bSetAuth)
                {
                    iProtHttp4 = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                    iProtHttp = iProtHttp4;

                    if (bHttps == true)
                    {
                        iProtHttp4.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                    }

                    int rbCount2;
                    string headers2;
                    headers2 = String.Empty;
                    postParameters = "user=1";

                    iProtHttp = iProtHttp4;
                    nRetCode = iProtHttp.HttpPost("/cgi-bin/reg_user", "application/x-www-form-urlencoded", postParameters, out rbCount2, out headers2, bHttps);
                    nRetCode = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);

                    DeviceCtrl.StGetInfo getInfo = null;
                    DeviceCtrl.GetInfo(iPAddr, nHttpPortNo, strUserName, strPassword, modelName, out getInfo, bHttps);
                }

                // bSetAuth2 passes on the auth-method state worked out above.
                nRetCode = UpdateSetdataS2(iPAddr, nHttpPortNo, strUserName, strPassword, strExtentionFile, modelName,
                    bHttps, bSetAuth2);
                if (!DeviceCtrl.IsSuccess(nRetCode))
                {
                    return nRetCode;
                }

                // Set before the second capture, so failures from here on no longer trigger the
                // user=0 post in finally.
                IsSucess = true;

                // 転送後設定値をキャプチャ
                byte[] RcvBuf2 = null;
                // Second capture; its text becomes m_SetDataAfter, where
                // Setdata3ParamMergeFlgToUpload finds IMAGESELECT.
                nRetCode = GetSetdata(iPAddr, out RcvBuf2, bHttps);
                if (!DeviceCtrl.IsSuccess(nRetCode))
                {
                    return nRetCode;
                }

                strAfterSetData = Encoding.UTF8.GetString(RcvBuf2);
                m_SetDataAfter = strAfterSetData;

                // ネットワーク設定
                netInfo = null;

                // The first capture is decoded again so UploadSetdata3 works from the settings as
                // they were before the upload, with null network info and the value 1.
                strCurSetData1Ex = Encoding.UTF8.GetString(RcvBuf);

                nRetCode = UploadSetdata3(iPAddr, strCurSetData1Ex, netInfo, 1, bHttps);
                if (!DeviceCtrl.IsSuccess(nRetCode))
                {
                    return nRetCode;
                }
            }
            catch (AdminConsoleException ace)
            {

                // A library error keeps its own code; any other exception maps to (7021, 5002).
                // Both are logged with the camera address.
                nRetCode = ace.ErrorCode;
                Debug.WriteLine(String.Format("IP:{0} UpdateSetdataPics:{1}", tmpHostAddress, ((Exception)ace).ToString()));
                SharedInstance.AppLog.Write(((Exception)ace).ToString());
            }
            catch (Exception ex)
            {
                objEx = (Exception)ex;
                nRetCode = DeviceCtrl.MakeDllRetCode(7021, 5002);
                Debug.WriteLine(String.Format("IP:{0} UpdateSetdataPicsError:{1}", tmpHostAddress, objEx.ToString()));
                SharedInstance.AppLog.Write(objEx.ToString());
            }
            finally
            {
                // エラーならAdmin権限を戻す
                if (!bSetAuth && !IsSucess)
                {
                    iProtHttp4 = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                    iProtHttp = iProtHttp4;
                    if (bHttps == true)
                    {
                        iProtHttp4.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                    }

                    int rbCount;
                    message = string.Empty;
                    postParameters = "user=0";
                    iProtHttp.HttpPost("/cgi-bin/reg_user", "application/x-www-form-urlencoded", postParameters, out rbCount, out message, bHttps);
                }

            }

            return nRetCode;
        }

        // 共通部から呼ばれる。

        protected override int Setdata3ParamMergeFlgToUpload(string strSetData,
                                List<int> iCGIhttpMethodList, List<string> strCGINameList, List<string> strCGIParmList, List<bool> brebootList,
                                long mergeFlg)
        {
            // Appends one entry to each of the four parallel lists per CGI request, so they stay
            // the same length, and returns how many requests it added.
            int varCGICount = 0;
            List<string> storedCGIParms = new List<string>();

            int iLenTmp;
            int nIndex;
            int strTmp2;

            string strImageTmp = String.Empty;

            // A false UploadCam[0] means the camera title is sent with set_basic.
            if (!DeviceCtrl.UploadCam[0])
            {
                // カメラの設定値の転送
                string varName2 = "CAMTITLE";
                // Values are read as name, two characters, then text up to two characters before
                // the next newline; CAMTITLE at 10 with a newline at 30 gives start 20 and length
                // 8. With no later newline the length goes negative and Substring throws
                // ArgumentOutOfRangeException.
                int idx2 = strSetData.IndexOf(varName2, 0);
                if (idx2 >= 0)
                {
                    nIndex = idx2 + varName2.Length + 2;
                    iLenTmp = strSetData.IndexOf("\n", nIndex) - 2 - nIndex;
                    string varValue2 = strSetData.Substring(nIndex, iLenTmp);

                    // ストア処理
                    varCGICount++;
                    iCGIhttpMethodList.Add((int)AcHttpMethod.POST);
                    strCGINameList.Add(string.Format("/cgi-bin/set_basic"));
                    strCGIParmList.Add(string.Format("cam_title={0}", varValue2));
                    brebootList.Add(false);
                }
            }


            if (!DeviceCtrl.UploadCam[1])
            {
                string varName2 = "IMAGESELECT";
                // The image mode comes from m_SetDataAfter, not strSetData; if that capture has no
                // IMAGESELECT, strImageTmp stays empty and no H.264 request is built.
                int idx2 = m_SetDataAfter.IndexOf(varName2, 0);
                if (idx2 >= 0)
                {
                    nIndex = idx2 + varName2.Length + 2;
                    iLenTmp = m_SetDataAfter.IndexOf("\n", nIndex) - 2 - nIndex;
                    strImageTmp = m_SetDataAfter.Substring(nIndex, iLenTmp);

                }

                if (!string.IsNullOrEmpty(strImageTmp))
                {
                    if (strImageTmp.CompareTo(Image8MegaPixel_16_9_30fps) == 0
                        || strImageTmp.CompareTo(Image8MegaPixel_16_9_15fps) == 0
                        || strImageTmp.CompareTo(Image12MegaPixel_4_3_15fps) == 0
                        || strImageTmp.CompareTo(Image5MegaPixel_4_3_30fps) == 0
                        || strImageTmp.CompareTo(Image4MegaPixel_16_9_30fps) == 0
                        || strImageTmp.CompareTo(ImageCropping_16_9_30fps) == 0)
                    {
                        // A stream 1 key can also match the start of a longer name, so the search
                        // repeats until a hit is followed directly by a comma; nIndex++ restarts
                        // it one character past a rejected hit. When no such hit exists IndexOf
                        // returns -1 and the key is skipped.
                        for (int setSrcIdx = 0; setSrcIdx < SET_H264_MULTI_ADDR_ST1_TBL.Length; setSrcIdx++)
                        {
                            nIndex = 0;
                            for (; nIndex <= strSetData.Length; ) // 正規表現の処理などもないので効率は良くないです。
                            {
                                nIndex = strSetData.IndexOf(SET_H264_MULTI_ADDR_ST1_TBL[setSrcIdx], nIndex);
                                if (nIndex < 0)
                                {
                                    break;
                                }
                                if (strSetData.Substring(SET_H264_MULTI_ADDR_ST1_TBL[setSrcIdx].Length + nIndex, 1) == ",")
                                {
                                    break;
                                }
                                nIndex++;
                            }
                            if (nIndex >= 0)
                            {
                                strTmp2 = nIndex + SET_H264_MULTI_ADDR_ST1_TBL[setSrcIdx].Length + 2;
                                iLenTmp = strSetData.IndexOf("\n", strTmp2) - 2 - strTmp2;
                                string varValue2 = strSetData.Substring(strTmp2, iLenTmp);
                                // The same index picks the CGI parameter name, so each setdata key
                                // maps to its CGI_MULTI_ADDR_TBL entry.
                                storedCGIParms.Add(String.Format("{0}={1}", CGI_MULTI_ADDR_TBL[setSrcIdx], varValue2));
                            }

                        }
                        // All stream 1 values go in one set_h264 POST; clearing the list keeps
                        // them out of the stream 2 request.
                        if (storedCGIParms.Count > 0)
                        {
                            varCGICount++;
                            iCGIhttpMethodList.Add((int)AcHttpMethod.POST);
                            strCGINameList.Add(string.Format("/cgi-bin/set_h264"));
                            strCGIParmList.Add(CombainCGIParms(storedCGIParms));
                            storedCGIParms.Clear();
                            brebootList.Add(false);
                        }
                    }
                }

                // Stream 2 is sent for any non-empty mode except 8m_30, including modes outside
                // the six listed above.
                if (!string.IsNullOrEmpty(strImageTmp) && strImageTmp.CompareTo(Image8MegaPixel_16_9_30fps) != 0)
                {
                    for (int setSrcIdx = 0; setSrcIdx < SET_H264_MULTI_ADDR_ST2_TBL.Length; setSrcIdx++)
                    {
                        // Stream 2 keys take their first occurrence, without the comma check used
                        // for stream 1.
                        nIndex = strSetData.IndexOf(SET_H264_MULTI_ADDR_ST2_TBL[setSrcIdx], 0);
                        if (nIndex >= 0)
                        {
                            strTmp2 = nIndex + SET_H264_MULTI_ADDR_ST2_TBL[setSrcIdx].Length + 2;
                            iLenTmp = strSetData.IndexOf("\n", strTmp2) - 2 - strTmp2;
                            string varValue2 = strSetData.Substring(strTmp2, iLenTmp);
                            storedCGIParms.Add(String.Format("{0}={1}", CGI_MULTI_ADDR_TBL[setSrcIdx], varValue2));
                        }

                    }
                    if (storedCGIParms.Count > 0)
                    {
                        varCGICount++;
                        iCGIhttpMethodList.Add((int)AcHttpMethod.POST);
                        strCGINameList.Add(string.Format("/cgi-bin/set_h264_2"));
                        strCGIParmList.Add(CombainCGIParms(storedCGIParms));
                        storedCGIParms.Clear();
                        brebootList.Add(false);
                    }

                }

                // Streams 3 and 4 are sent only in 4m mode, each as its own POST to set_h264_3 and
                // set_h264_4.
                if (!string.IsNullOrEmpty(strImageTmp) && strImageTmp.CompareTo(Image4MegaPixel_16_9_30fps) == 0)
                {
                    for (int setSrcIdx = 0; setSrcIdx < SET_H264_MULTI_ADDR_ST3_TBL.Length; setSrcIdx++)
                    {
                        nIndex = strSetData.IndexOf(SET_H264_MULTI_ADDR_ST3_TBL[setSrcIdx], 0);
                        if (nIndex >= 0)
                        {
                            strTmp2 = nIndex + SET_H264_MULTI_ADDR_ST3_TBL[setSrcIdx].Length + 2;
                            iLenTmp = strSetData.IndexOf("\n", strTmp2) - 2 - strTmp2;
                            string varValue2 = strSetData.Substring(strTmp2, iLenTmp);
                            storedCGIParms.Add(String.Format("{0}={1}", CGI_MULTI_ADDR_TBL[setSrcIdx], varValue2));
                        }

                    }
                    if (storedCGIParms.Count > 0)
                    {
                        varCGICount++;
                        iCGIhttpMethodList.Add((int)AcHttpMethod.POST);
                        strCGINameList.Add(string.Format("/cgi-bin/set_h264_3"));
                        strCGIParmList.Add(CombainCGIParms(storedCGIParms));
                        storedCGIParms.Clear();
                        brebootList.Add(false);
                    }

                }

                if (!string.IsNullOrEmpty(strImageTmp) && strImageTmp.CompareTo(Image4MegaPixel_16_9_30fps) == 0)
                {
                    for (int setSrcIdx = 0; setSrcIdx < SET_H264_MULTI_ADDR_ST4_TBL.Length; setSrcIdx++)
                    {
                        nIndex = strSetData.IndexOf(SET_H264_MULTI_ADDR_ST4_TBL[setSrcIdx], 0);
                        if (nIndex >= 0)
                        {
                            // Plus 1 rather than plus 2 because the ST4 keys already end in a
                            // comma.
                            strTmp2 = nIndex + SET_H264_MULTI_ADDR_ST4_TBL[setSrcIdx].Length + 1;
                            iLenTmp = strSetData.IndexOf("\n", strTmp2) - 2 - strTmp2;
                            string varValue2 = strSetData.Substring(strTmp2, iLenTmp);
                            storedCGIParms.Add(String.Format("{0}={1}", CGI_MULTI_ADDR_TBL[setSrcIdx], varValue2));
                        }

                    }
                    if (storedCGIParms.Count > 0)
                    {
                        varCGICount++;
                        iCGIhttpMethodList.Add((int)AcHttpMethod.POST);
                        strCGINameList.Add(string.Format("/cgi-bin/set_h264_4"));
                        strCGIParmList.Add(CombainCGIParms(storedCGIParms));
                        storedCGIParms.Clear();
                        brebootList.Add(false);
                    }

                }

            }


            // At most five requests are added here: one for the title and one per stream.
            return varCGICount;
        }
    }
}
