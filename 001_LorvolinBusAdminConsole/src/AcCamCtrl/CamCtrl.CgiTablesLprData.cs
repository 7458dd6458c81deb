/*
 * Handles camera-specific work for a device controller: waiting for a camera to answer again after
 * a firmware update, filling the CGI name and parameter-format tables, and processing LPR results.
 * IsAvailableCamera sends one result request to the application named in its URI and reports only
 * the HTTP outcome. AreaJpegByteToImage walks a multipart response to pick out its area and JPEG
 * parts. MissingDataInfoAnalysis measures the gaps between successive results of each area, and
 * LprResultReAnalysisSave re-analyses a pooled byte buffer on a worker thread. That thread reads
 * the static lists m_ResultArrayByteList and m_ResultArrayNameList at the shared index
 * m_ResultArrayByteListIndex, and failures come back as packed DLL return codes or false, with
 * exceptions written to the application log.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Lorvolin.Bus.AdminConsole;
using Lorvolin.Bus.AdminConsole.AcCommon;

using Lorvolin.Bus.AdminConsole.AcProtocol;

using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    public partial class CamCtrl : DeviceCtrl
    {
        /// <summary>
        /// Blocks until the device answers again. It pings every 30 seconds and, once a ping
        /// succeeds, asks for the device info with an empty CGI parameter. It returns success when
        /// GetInfo succeeds, and also when GetInfo fails with any 4xx or 5xx detail other than 403.
        /// A 403, a failed ping or any other failure keeps it waiting, and after more than 1200
        /// seconds it returns the code built from 5017 and 2018.
        /// </summary>
        protected virtual int WaitForEndofUpdateFirmware(IPAddress iPAddress,
                                                         int httpPortNo,
                                                         string userName,
                                                         string password,
                                                         bool bHttps)
        {
            int status;
            int rstResult;
            DateTime startTime;
            ProtocolIcmp protIcmpObj;
            string strCgiParam;

            startTime = DateTime.Now;
            protIcmpObj = new ProtocolIcmp();
            StGetInfo stAllTypsInfo = null;

            while (true)
            {
                // A failed ping skips straight to the timeout check and the sleep, so GetInfo is
                // only tried on a host that answers ICMP.
                status = protIcmpObj.Ping(iPAddress);

                if (protIcmpObj.IsSuccess(status))
                {
                    strCgiParam = string.Empty;
                    // stAllTypsInfo is passed by ref and reused on every attempt, but only the
                    // returned status decides what happens next.
                    status = DeviceCtrl.GetInfo(DeviceType,
                                                iPAddress,
                                                httpPortNo,
                                                userName,
                                                password,
                                                strCgiParam,
                                                ref stAllTypsInfo, bHttps);
                    if (DeviceCtrl.IsSuccess(status))
                    {
                        break;
                    }
                    else
                    {
                        //認証エラー以外
                        if (403 != DeviceCtrl.GetDllErrDetail(status))
                        {
                            // The detail is grouped by its hundreds digit. For example, 404 / 100
                            // = 4 and 503 / 100 = 5 both end the wait, while 403 never reaches
                            // this line and so keeps the loop polling.
                            int rt = DeviceCtrl.GetDllErrDetail(status) / 100;
                            if (rt == 4 || rt == 5) // Webエラー4xx/5xx時はリターン
                            {
                                // This early exit builds the same success code as a successful
                                // GetInfo, so the caller gets an identical return value in both
                                // cases.
                                rstResult = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
                                return rstResult;
                            }
                        }
                    }
                }
                // 開始から20分を過ぎた時はタイムアウト
                TimeSpan ts = DateTime.Now - startTime;
                // Whole seconds are taken before scaling to milliseconds. At 1201 elapsed seconds,
                // 1201 * 1000 = 1,201,000 > 1,200,000 and the method gives up, while 1200.9
                // seconds gives exactly 1,200,000 and waits again. The check runs after every
                // attempt, including the first one, before any sleep.
                if ((int)ts.TotalSeconds * 1000 > 1200000)
                {
                    rstResult = DeviceCtrl.MakeDllRetCode(5017, 2018);
                    return rstResult;
                }
                // Each round takes 30 seconds plus the time spent in Ping and GetInfo, so the
                // elapsed time checked above grows in steps of at least 30 seconds.
                Thread.Sleep(30000);
            }

            // Reached only through the break after a successful GetInfo.
            rstResult = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
            return rstResult;
        }

        /// CGIパラメータ配列
        protected override void CreateCgiNameTable()
        {
            // The base table is filled first and the camera's own CGI names are added after it,
            // keyed by eCgiKinds values cast to int.
            base.CreateCgiNameTable();

            //---------------------------------------------------------------------------
            /// CGIパラメータ配列作成
            //---------------------------------------------------------------------------
            m_CgiNameTable.Add((int)eCgiKinds.Network, @"network");
            m_CgiNameTable.Add((int)eCgiKinds.Alarm, @"pana_alm");
            m_CgiNameTable.Add((int)eCgiKinds.Notice, @"reg_addr");
            m_CgiNameTable.Add((int)eCgiKinds.JpegBasic, @"set_basic");
            m_CgiNameTable.Add((int)eCgiKinds.JpegMode, @"set_jpeg");
            m_CgiNameTable.Add((int)eCgiKinds.MpegMode, @"set_stream");
            m_CgiNameTable.Add((int)eCgiKinds.MpegRtspMode, @"set_rtsp");
            m_CgiNameTable.Add((int)eCgiKinds.MpegTransmit, @"set_mpeg");
            m_CgiNameTable.Add((int)eCgiKinds.MpegUnicast, @"set_mpeg_2");
            m_CgiNameTable.Add((int)eCgiKinds.Audio, @"set_audio");
            m_CgiNameTable.Add((int)eCgiKinds.JpegAlarm, @"jpeg_alarm");
            m_CgiNameTable.Add((int)eCgiKinds.VmdArea, @"set_vmdarea");
            m_CgiNameTable.Add((int)eCgiKinds.VmdNotice, @"set_vmdplay");
            m_CgiNameTable.Add((int)eCgiKinds.SdMem, @"set_sdcard");
            m_CgiNameTable.Add((int)eCgiKinds.DateTime, @"time");
            // CopyCamInfo reuses the same CGI name as JpegBasic; the two kinds differ only in
            // their key.
            m_CgiNameTable.Add((int)eCgiKinds.CopyCamInfo, @"set_basic");
            m_CgiNameTable.Add((int)eCgiKinds.User, @"reg_user");
            m_CgiNameTable.Add((int)eCgiKinds.EasyIp, @"easyipset");
            m_CgiNameTable.Add((int)eCgiKinds.ImageMode, @"set_imgmode");
            // Unlike the other entries, this one is a full path with a {0} placeholder for string
            // formatting. PlAppLcmdSet below maps to an empty string.
            m_CgiNameTable.Add((int)eCgiKinds.PlAppLcmd, @"/cgi-bin/set_server?ftpserver={0}");
            m_CgiNameTable.Add((int)eCgiKinds.PlAppLcmdSet, string.Empty);            
        }

        /// 上位アプリ用CGIパラメータ配列
        //
        /// 処理概要：上位アプリ用CGIパラメータ配列作成
        //
        protected override void CreateCgiParameterNameTable()
        {
            //---------------------------------------------------------------------------
            /// カメラパラメータテーブル初期化
            //---------------------------------------------------------------------------
            Dictionary<eCamParamKinds, object> tableCgiParm = new Dictionary<eCamParamKinds, object>();
          
            // A fresh Dictionary replaces any earlier table each time this runs, so calling it
            // again starts from an empty table. Within one call, each eCamParamKinds key may be
            // added only once, or Dictionary.Add throws ArgumentException. Each value is a
            // composite format string; single-placeholder entries take the value as {0}, so
            // speed={0} with 100 gives speed=100.
            m_UploadCgiParmNameTable = tableCgiParm;
            //---------------------------------------------------------------------------
            /// カメラパラメータテーブル作成
            //---------------------------------------------------------------------------
            //メニュー
            //CgiKinds.Network
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmNetworkLineSpeed, @"speed={0}");
            //CgiKinds.Alarm
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAlmEnable, @"pana_alm={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAlmPortNo, @"pana_port={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAlmRetry, @"pana_retry={0}");
            //CgiKinds.Notice
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAlmNoticeAddr, @"notice{0:d}_addr={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAlmNoticeEnable, @"notice{0:d}_onoff={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAlmNoticeSelfEnable, @"notice{0:d}_self_onoff={1}");
            //CgiKinds.JpegBasic
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmCamTitle, @"cam_title={0}");
            // One argument fills both placeholders, so a string value v yields
            // pic_mode=v&img_mode=v and sets both keys in one parameter string.
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmJpegImageCaptureMode, @"pic_mode={0:s}&img_mode={0:s}");
            //CgiKinds.JpegMode
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmJpegInterval, @"jpeg_interval={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmJpegResolution, @"jpeg_resolution={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmJpegQuality, @"jpeg_quality={0}");
            //CgiKinds.MpegMode
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegVideoEncodingFormat, @"stream_mode={0}");
            //CgiKinds.MpegRtspMode
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegRtspMode, @"rtsp_mode={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegRtspPort, @"rtsp_port={0}");
            //CgiKinds.MpegTransmit
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegTransmit, @"mpeg_transmit={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegBandwidth, @"mpeg_bandwidth={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegTransmissionPriority, @"f_priority={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegFrameRate, @"nr_framerate={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegResolution, @"mpeg_resolution={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegQuality, @"mpeg_quality={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegIvop, @"mpeg_Ivop={0}");
            //CgiKinds.MpegUnicast
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegDeliveryType, @"mpeg_unimulti={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegUnicastImagePort, @"unicast_port={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegUnicastAudioPort, @"unicast_audio_port={0}");
            // Only the address takes an index here; the port and TTL below take a single value.
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegMulticastAddr, @"multicast_addr{0:d}={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegMulticastPort, @"multicast_port={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmMpegMulticastTtl, @"multicast_ttl={0}");
            //CgiKinds.Audio
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAudioMode, @"audio={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAudioBitrate, @"audio_bitrate={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAudioSens, @"audio_sens={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmAudioInterval, @"audio_interval={0}");
            //CgiKinds.VmdArea
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdAlarm, @"vmd_alarm={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdCamSiteAlarm, @"cams_alarm{0:d}={1}");
            // The area entries take the area number as {0} and the value as {1}, so area 3 with
            // 120 gives area3_ulx=120. area_sens and vmdinfo below take a single value instead.
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdAreaUlx, @"area{0:d}_ulx={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdAreaUly, @"area{0:d}_uly={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdAreaBrx, @"area{0:d}_brx={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdAreaBry, @"area{0:d}_bry={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdState, @"area{0:d}_state={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdKind, @"area{0:d}_type={1}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdDetectSensitive, @"area_sens={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdAddInfo, @"vmdinfo={0}");
            //CgiKinds.VmdNotice
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmVmdNoticeType, @"{0}");
            //CgiKinds.SdMem
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmSdMemEnable, @"sdcard={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmSdMemRemainNotice, @"remain_notice={0}");
            //CgiKinds.DateTime
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmDateNtpSvrAddr, @"ntp_addr={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmDateNtpPollingTime, @"ntp_interval={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmDateTimeZone, @"timezone={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmDateAdjustTime, @"time_adjust={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmDateNtpPortNo, @"ntp_port={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmDateFmtTime, @"time_display={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmDateFmtDate, @"display_format={0}");
            //CgiKinds.User
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmUserAdminName, @"name={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmUserAdminPassword, @"password={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmUserAdminRepassword, @"repassword={0}");
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmUserAccessLevel, @"access_level={0}");
            //CgiKinds.EasyIp
            m_UploadCgiParmNameTable.Add(eCamParamKinds.CamParmBasicIpEasyValidTime, @"time={0}");
        }
        
        //---------------------------------------------------------------------------
        /// MissingDataAdvice
        //---------------------------------------------------------------------------
        public Boolean MissingDataInfoAnalysis(List<LprResultInfo> ListLprResult, ref List<LprMissingDataInfo> ListLprAdviceInfo)
        {
            // Scans the results in list order and, for each area, measures the gap from the
            // previous entry of that area to each detected entry. It adds one LprMissingDataInfo
            // for every gap longer than the expected frame interval. It returns false when
            // ListLprAdviceInfo is null (left untouched) or when an exception occurs, and true
            // otherwise. As a side effect, it writes AreaTimeDiff on detected entries that have a
            // previous time in their area.
            Int32 i = 0;
            Int32 atimediff = 0;
            string strBeforTimeUp = null;
            string strBeforTimeDown = null;
            LprMissingDataInfo adviceInfoInfoUp = null;
            LprMissingDataInfo adviceInfoInfoDown = null;

            adviceInfoInfoUp = null;
            adviceInfoInfoDown = null;

            double BreforTime;
            double LaterTime;

            Int32 MisCount;
            Int32 iDetectionInterval;
            Boolean bRet = false;

            List<LprMissingDataInfo> AdviceInfolist;

            // AdviceInfolist refers to the same list object as ListLprAdviceInfo, so the Clear
            // below and the later Add calls work on the one list the caller passed in.
            AdviceInfolist = ListLprAdviceInfo;
            //データ更新
            if (AdviceInfolist == null)
            {
                return false;
            }

            // The list is cleared before analysis, so a later exception leaves it holding only the
            // entries added up to that point.
            AdviceInfolist.Clear();
            try
            {
                bool bAnalysisMode = new bool();
                bAnalysisMode = false;

                // The interval mode is taken from the first result only and applied to the whole
                // list. An empty ListLprResult makes this index throw ArgumentOutOfRangeException,
                // which the first catch turns into false.
                if (ListLprResult[0].CameraMode == (int)CameraLprModeBit.ScreenWithPicture)
                {
                    bAnalysisMode = true;
                }

                // The previous-time markers start as null, so the first entry of each area has no
                // earlier time to measure from. atimediff numbers the advice entries 1, 2, 3
                // across both areas together.
                strBeforTimeUp = null;
                strBeforTimeDown = null;
                atimediff = 0;

                for (i = 0; i < ListLprResult.Count; i++)
                {
                    //認識フラグがOFFだったら次へ
                    if (ListLprResult[i].Detected != true)
                    {
                        // An undetected entry still moves its area's previous time forward, so the
                        // next detected gap is measured from it and not from the last detection.
                        // Entries whose area is neither Upper nor Lower are skipped without
                        // touching either marker.
                        if (ListLprResult[i].Area == (int)AreaKubun.Upper)
                        {
                            strBeforTimeUp = ListLprResult[i].RecogTime;
                        }
                        else
                        {
                            if (ListLprResult[i].Area == (int)AreaKubun.Lower)
                            {
                                strBeforTimeDown = ListLprResult[i].RecogTime;
                            }
                        }
                        continue;
                    }

                    if (ListLprResult[i].Area == (int)AreaKubun.Upper)
                    {
                        // Without a previous time, AreaTimeDiff keeps whatever value the entry
                        // already holds, and the empty-string check below decides on that value.
                        if (strBeforTimeUp != null)
                        {
                            //前回認識時刻からの時間
                            ListLprResult[i].AreaTimeDiff = GetTimeSpanString(strBeforTimeUp, ListLprResult[i].RecogTime);
                        }

                        if (ListLprResult[i].AreaTimeDiff != string.Empty)
                        {
                            MisCount = 0;

                            LaterTime = 0;
                            //現在認識時刻との差の時間取得
                            LaterTime = GetTimeSpan(strBeforTimeUp, ListLprResult[i].RecogTime);

                            // A negative span, such as one from times out of order, is clamped to
                            // zero. A zero span gives (0 - 100) / 100 = -1 at 100 ms, so no entry
                            // is added.
                            if (LaterTime < (Double)0)
                            {
                                LaterTime = 0;
                            }

                            // The span is treated as seconds: it is scaled to milliseconds, one
                            // interval is subtracted, and the rest is divided by the interval with
                            // the fraction dropped. A 0.75 s gap gives (750 - 100) / 100 = 6
                            // missing frames at 100 ms, or (750 - 200) / 200 = 2 at 200 ms. A 0.15
                            // s gap gives 50 / 100 = 0 and adds nothing.
                            if (bAnalysisMode)
                            {
                                //通常200ms間隔、補正値200ms
                                MisCount = (Int32)(LaterTime * 1000 - 200) / 200;
                            }
                            else
                            {
                                //通常100ms間隔　補正値100ms
                                MisCount = (Int32)(LaterTime * 1000 - 100) / 100;
                            }

                            //欠損取得
                            if (MisCount > 0)
                            {
                                // The counter is shared with the lower-area branch, so the numbers
                                // interleave in the order the gaps are found in the list.
                                atimediff += 1;
                                //リストビュー作成用変数
                                adviceInfoInfoUp = new LprMissingDataInfo();

                                //リストビュー作成用データ
                                adviceInfoInfoUp.No = atimediff;
                                adviceInfoInfoUp.Area = ListLprResult[i].Area;
                                // BreforTime holds the time the gap starts from, which is the
                                // previous entry of this area, not the current detection.
                                adviceInfoInfoUp.BreforTime = strBeforTimeUp;
                                adviceInfoInfoUp.MisCount = MisCount;
                                //リストに戻り値用データ追加
                                ListLprAdviceInfo.Add(adviceInfoInfoUp);

                            }

                        }

                        // The marker is updated only after the check, so each gap is measured
                        // between consecutive entries of the same area.
                        strBeforTimeUp = ListLprResult[i].RecogTime;

                    }
                    else if (ListLprResult[i].Area == (int)AreaKubun.Lower)
                    {

                        // Mirrors the upper-area branch with its own marker, so a gap in one area
                        // never spans entries of the other.
                        if (strBeforTimeDown != null)
                        {
                            ListLprResult[i].AreaTimeDiff = GetTimeSpanString(strBeforTimeDown, ListLprResult[i].RecogTime);
                        }

                        if (ListLprResult[i].AreaTimeDiff != string.Empty)
                        {
                            iDetectionInterval = 0;
                            BreforTime = 0;
                            BreforTime = GetTimeSpan(strBeforTimeDown, ListLprResult[i].RecogTime);

                            if (BreforTime < (Double)0)
                            {
                                BreforTime = 0;
                            }

                            if (bAnalysisMode)
                            {
                                //通常200ms間隔、補正値200ms
                                iDetectionInterval = (Int32)(BreforTime * 1000 - 200) / 200;
                            }
                            else
                            {
                                //通常100ms間隔　補正値100ms
                                iDetectionInterval = (Int32)(BreforTime * 1000 - 100) / 100;
                            }

                            //欠損取得
                            if (iDetectionInterval > 0)
                            {
                                atimediff += 1;
                                //リストビュー作成用変数
                                adviceInfoInfoDown = new LprMissingDataInfo();

                                //リストビュー作成用データ
                                adviceInfoInfoDown.No = atimediff;
                                adviceInfoInfoDown.Area = ListLprResult[i].Area;
                                adviceInfoInfoDown.BreforTime = strBeforTimeDown;
                                adviceInfoInfoDown.MisCount = iDetectionInterval;
                                //リストに戻り値用データ追加
                                ListLprAdviceInfo.Add(adviceInfoInfoDown);
                            }

                        }
                        // As in the upper branch, the marker moves forward whether or not a gap
                        // was recorded.
                        strBeforTimeDown = ListLprResult[i].RecogTime;

                    }
                }
                // True means the walk finished; the advice list may still be empty when no gap
                // exceeded the interval.
                bRet = true;
            }
            catch (ArgumentOutOfRangeException exc)
            {
                // Both catches log the exception when a log exists and return false. The separate
                // ArgumentOutOfRangeException case covers index failures such as an empty input
                // list.
                if (null != AcCommon.SharedInstance.AppLog)
                {
                    AcCommon.SharedInstance.AppLog.Write(exc.ToString());
                }
                bRet = false;

            }
            catch (Exception exc)
            {
                if (null != AcCommon.SharedInstance.AppLog)
                {
                    AcCommon.SharedInstance.AppLog.Write(exc.ToString());
                }
                bRet = false;
            }

            return bRet;
        }

        //---------------------------------------------------------------------------
        /// LprReAnalysis
        //---------------------------------------------------------------------------
        // 【引数】
        //* object threadParam　スレッドパラメータ
        //---------------------------------------------------------------------------
        public static void LprResultReAnalysisSave(object threadParm)
        {

            // Runs as a thread entry point. Its single argument must be an object[] holding the
            // save folder path at 0, the result list at 1 and the configuration dictionary at 2;
            // any other shape throws from the casts, which are not caught here. It re-analyses the
            // pooled bytes at the current pool index and, when the analysis succeeds, sets that
            // slot to null.
            string strSaveAddPath;
            List<LprResultInfo> ListLprResult;
            object[] parms;
            Int32 j;
            Dictionary<string, string> confAccessDic;
            double dDetectionAreaRate;
            parms = (object[])threadParm;

            //保存先
            strSaveAddPath = (string)parms[0];
            ListLprResult = (List<LprResultInfo>)parms[1];
            confAccessDic = (Dictionary<string, string>)parms[2];

            //プールバイト情報の取得
            if (m_ResultArrayByteList.Count > CamCtrl.m_ResultArrayByteListIndex)
            {
                //ファイルネームの取得
                string strSaveFileBaseName;
                // The name list is read at the same index as the byte list, whose Count was just
                // checked, so the two lists must be kept in step.
                strSaveFileBaseName = m_ResultArrayNameList[CamCtrl.m_ResultArrayByteListIndex];

                string strPreUpRecogTimeData;
                string strPreDownRecogTimeData;

                // When an area has no earlier result, LprResultAnalysis receives an empty string
                // rather than null.
                strPreUpRecogTimeData = string.Empty;
                strPreDownRecogTimeData = string.Empty;

                if (ListLprResult.Count > 0)
                {

                    // Scanning backward finds the most recent result of each area. For areas
                    // [Upper, Lower, Upper], Upper gets the third entry's time and Lower gets the
                    // second entry's time.
                    for (j = (ListLprResult.Count - 1); j >= 0; j--)
                    {
                        if (ListLprResult[j].Area == (int)AreaKubun.Upper)
                        {
                            strPreUpRecogTimeData = ListLprResult[j].RecogTime;
                            break;
                        }
                    }

                    for (j = (ListLprResult.Count - 1); j >= 0; j--)
                    {
                        if (ListLprResult[j].Area == (int)AreaKubun.Lower)
                        {
                            strPreDownRecogTimeData = ListLprResult[j].RecogTime;
                            break;
                        }
                    }

                }

                // The rate comes from configuration. A missing key, or text that double.Parse
                // cannot read, throws here before any analysis starts.
                dDetectionAreaRate = double.Parse(confAccessDic["OptionNumberCatch_DetectionAreaRate"]);

                if (CamCtrl.LprResultAnalysis(
                    CamCtrl.m_ResultArrayByteList[CamCtrl.m_ResultArrayByteListIndex],
                    ListLprResult,
                    strSaveAddPath,
                    strSaveFileBaseName,
                    dDetectionAreaRate,
                    strPreUpRecogTimeData,
                    strPreDownRecogTimeData,
                    false))
                {
                    // Setting the slot to null, rather than removing it, keeps the positions of
                    // the other pooled buffers and of the name list unchanged. When the analysis
                    // fails, the bytes stay in the pool.
                    CamCtrl.m_ResultArrayByteList[CamCtrl.m_ResultArrayByteListIndex] = null;
                }
            }

        }

        //------------------------------------------------------------------------------'
        /// BackUp
        //------------------------------------------------------------------------------'
        public Boolean ReLoadLprResultDatFile(string path, ref byte[] resData)
        {
            // Reads the whole file at path into a new array sized to the file's length and hands
            // it back through resData, returning true. Any exception, such as a missing file, is
            // logged and gives false with resData left as it was. The finally block closes the
            // stream on both paths.
            FileStream fileStream = null;

            try
            {
                fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                // The buffer is sized from the file length at open time, so a zero-length file
                // yields an empty array and true.
                Byte[] buffer = new byte[(int)fileStream.Length];

                fileStream.Read(buffer, 0, (int)fileStream.Length);
                resData = buffer;
                return true;

            }
            catch (Exception exc)
            {
                if (null != AcCommon.SharedInstance.AppLog)
                {
                    AcCommon.SharedInstance.AppLog.Write(exc.ToString());
                }
                return false;
            }
            finally
            {
                if (null != fileStream)
                {
                    fileStream.Close();
                }
            }

        }

        /// <summary>
        /// Sends one request for nLprResultNum results and returns a packed DLL code. That code
        /// depends only on the HTTP status or on an exception thrown along the way. The finally
        /// block writes the elapsed time and OK or NG to the debug output.
        /// </summary>
        public int IsAvailableCamera(IPAddress iPAddr,
                                     int nHttpPortNo,
                                     string strUserName, 
                                     string strPassword,
                                     int nLprResultNum,
                                     bool bHttps)
        {
            int nRetCode = 0;
            ProtocolHttp protHttpObj;
            int iStatus;

            WebResult resResult = null;

            string[] strResultByteKeys = null;
            byte[] resData = null;

            string strUri = null;
            string strRes = null;

            DateTime beforeTime = DateTime.Now;
            try
            {
                //プロトコルクラスをインスタンス化
                protHttpObj = new ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);

                //コマンド送信のタイムアウトを設定
                protHttpObj.TimeoutSend = GetTimeoutUploadCgi(eCommTyps.Send);
                //レスポンス受信のタイムアウトを設定
                protHttpObj.TimeoutRecv = GetTimeoutUploadCgi(eCommTyps.Recv);

                //リモートアクセスを行うとき
                if (bHttps == true)
                {
                    //IPアドレスを変換して記録する
                    protHttpObj.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                }

                iStatus = -1;

                //------------------------------------
                //識別結果獲得
                //------------------------------------
                int iGetNumber = nLprResultNum;

                string appDataMethod = "{appMethod:get_lpr_result}";
                string appDataNum = "{" + string.Format("num:{0}", iGetNumber) + "}";
                string appDataThumbnail = "{" + string.Format("thumbnail:{0}", "on") + "}";
                string appDataArea = "{" + string.Format("area:{0}", "all") + "}";

                string strDel = ",";
                // The pieces are wrapped in one more pair of braces; with nLprResultNum 5 the text
                // is {{appMethod:get_lpr_result},{num:5},{thumbnail:on},{area:all}}. The text is
                // then sent as Base64 of its UTF-8 bytes in the s_appData query parameter.
                string strAppData = "{" + appDataMethod + strDel + appDataNum + strDel + appDataThumbnail + strDel + appDataArea + "}";

                //UTF8でバイト配列を生成
                Byte[] encByte = System.Text.Encoding.UTF8.GetBytes(strAppData);
                //Base64文字列に変換
                string strAppDataChange = Convert.ToBase64String(encByte);

                //アプリ送信メソッド
                strUri = "/cgi-bin/adam.cgi?methodName=sendDataToAdamApplication&appName=NumCatchApp&s_appDataType=0&s_appData="
                         + strAppDataChange;

                //GET送信
                resResult = protHttpObj.HttpGet(strUri, ProtocolHttp.ResponseTypes.Byte, bHttps);
                //ヘッダーサイズの取得
                if (resResult.Headers != null)
                {
                    // Header keys are collected only when headers came back.
                    strResultByteKeys = resResult.Headers.AllKeys;
                }
                resData = resResult.ResponseByteArray;

                iStatus = resResult.StatusCode;
                // Every failure code falls in the GetLprResult group. A timeout or unknown server
                // maps to the search-failed detail, 403 maps to the HTTP status itself, and
                // anything else maps to the unknown-web-error detail.
                if (false == protHttpObj.IsSuccess(iStatus))
                {
                    switch (iStatus)
                    {
                        //タイムアウト＆接続不可：SocketException 10060
                        case (int)Web.HttpStatus.TimeOut:
                        //不正サーバ　ホストが見つかりません　SocketException 10061
                        case (int)Web.HttpStatus.UnknownServer:
                            // The log line records the request URI, the HTTP status and the OS
                            // error text for later diagnosis.
                            AcCommon.SharedInstance.AppLog.Write(string.Format("CGI TimeOut Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                protHttpObj.UriText, "/cgi-bin/reg_admin", "", iStatus, strRes, protHttpObj.LastOsError));
                            nRetCode = DeviceCtrl.MakeDllRetCode((int)eDllErrTop.GetLprResult, (int)eDllErrDetail.CamErr__E_SEARCH_CAM_FAILED);
                            break;
                        //認証エラー、ユーザ名パスワード間違い
                        case (int)Web.HttpStatus.Forbidden:
                            AcCommon.SharedInstance.AppLog.Write(string.Format("CGI Forbidden Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                protHttpObj.UriText, "/cgi-bin/reg_admin", "", (int)Web.HttpStatus.Forbidden, strRes, protHttpObj.LastOsError));
                            nRetCode = DeviceCtrl.MakeDllRetCode((int)eDllErrTop.GetLprResult, (int)Web.HttpStatus.Forbidden);
                            break;
                        default:
                            AcCommon.SharedInstance.AppLog.Write(string.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                protHttpObj.UriText, "/cgi-bin/reg_admin", "", iStatus, strRes, protHttpObj.LastOsError));
                            nRetCode = DeviceCtrl.MakeDllRetCode((int)eDllErrTop.GetLprResult, (int)eDllErrDetail.CamRcvWebErr__E_WEB_UNKOWN_ERROR);
                            break;
                    }
                }
                else
                {
                    // Success pairs the web success status with the GetLprResult success detail.
                    nRetCode = DeviceCtrl.MakeDllRetCode((int)WebStatus.Success,
                                                         (int)eDllErrDetail.GetLprResult__E_SUCCESS);
                }

            }
            catch (AdminConsoleException exc)
            {
                // An AdminConsoleException already carries a packed code, which is returned
                // unchanged. Any other exception becomes the default-failure detail in the
                // GetLprResult group.
                WriteAppLog(exc);
                nRetCode = exc.ErrorCode;
            }
            catch (Exception exc)
            {
                WriteAppLog(exc);
                nRetCode = DeviceCtrl.MakeDllRetCode((int)eDllErrTop.GetLprResult, (int)eDllErrDetail.CamErr__E_AC_DEFFAIL);
            }
            finally
            {
                string strResult;
                if (true == DeviceCtrl.IsSuccess(nRetCode))
                {
                    strResult = "OK";
                }
                else
                {
                    strResult = "NG";
                }

                // The timing line goes only to the debug output, not the application log. It is
                // written on every path, including after exceptions.
                TimeSpan span3 = DateTime.Now - beforeTime;
                Debug.WriteLine(string.Format("【所要時間】{0}: {1}秒 IPv4Address:{2} 結果:{3}", "識別結果取得", span3.TotalSeconds, ConvertIp.ToString(iPAddr.GetAddressBytes()), strResult));
            }

            return nRetCode;

        }

        //------------------------------------------------------------------------------'
        /// RecvAreaDataAnalysis
        //------------------------------------------------------------------------------'
        // 処理概要：マルチパート応答データからJPEG画像を取得
        //------------------------------------------------------------------------------'
        public Boolean AreaJpegByteToImage(Byte[] resData, ref Image image)
        {
            // Walks a multipart response part by part, reading each part's Content-Type and
            // Content-length headers to find where its body starts and ends. Text parts are
            // searched for Area1. or Area2., and JPEG parts are decoded into image, so when
            // several JPEG parts come back the last one wins. It returns false for null input, for
            // a header whose value get_Item_ss2 returns as null, or for any exception. Running out
            // of headers ends the walk and returns true, even if no image was set.
            string strPreData = null;

            int phraseStart;

            string data;

            string aLengthString;
            string strArea1Name;
            string strArea2Name;

            int iLength;
            int iParserAddPos;
            int iDataStartPos;
            int iBoundary;
            int iNextStartPos;

            Int32 iHeaderSize;

            string strDel;
            string strContentType;
            string strContentLength;

            int iResponseTxtSize;

            bool bRet = false;

            // Declared outside the loop, so a part with any other content type is handled as the
            // previous part's type, or skipped if it is the first part (value -1).
            int iMpegType = -1;

            MemoryStream memoryStream = null;

            LprResultInfo respLPRResult = null;

            strContentType = "Content-Type" + ":";
            // IndexOf with a string argument is case-sensitive, so the length header is found only
            // with this exact spelling.
            strContentLength = "Content-length" + ":";
            strDel = "\r\n";

            if (resData == null)
            {
                return false;
            }

            //応答データの残りサイズ
            iResponseTxtSize = resData.Length;

            try
            {
                phraseStart = 0;
                // phraseStart and iResponseTxtSize move by the same amount each round, so their
                // sum stays equal to resData.Length and GetString always decodes exactly the
                // unparsed tail.
                while (phraseStart < resData.Length)
                {
                    // 残りを文字列に変換して、ヘッダを拾う
                    strPreData = System.Text.Encoding.UTF8.GetString(resData, phraseStart, iResponseTxtSize);

                    respLPRResult = new LprResultInfo();

                    // Content-Type 検出
                    iHeaderSize = strPreData.IndexOf(strContentType, 0);
                    // No further Content-Type header means there are no more parts, which ends the
                    // loop normally and returns true.
                    if (iHeaderSize < 0)
                    {
                        break;
                    }

                    data = SaCamStdafx2.get_Item_ss2(strPreData, strContentType, iHeaderSize, strPreData.Length);
                    if (data == null)
                    {
                        return false;
                    }

                    if (data.Trim().CompareTo("text/plain") == 0)
                    {
                        iMpegType = 0;

                    }
                    else if (data.Trim().CompareTo("image/jpeg") == 0)
                    {
                        iMpegType = 1;

                    }

                    // Content-Length 検出
                    iDataStartPos = strPreData.IndexOf(strContentLength, 0);
                    if (iDataStartPos < 0)
                    {
                        break;
                    }

                    aLengthString = SaCamStdafx2.get_Item_ss2(strPreData, strContentLength, iDataStartPos, strPreData.Length);

                    if (aLengthString == null)
                    {
                        return false;
                    }

                    iLength = 0;
                    // A value that TryParse rejects leaves iLength at 0, so no image is decoded
                    // and the next search starts right after the length line.
                    int.TryParse(aLengthString, out iLength);

                    iParserAddPos = strDel.Length + aLengthString.Length;

                    // The body is taken to start right after the length value and one CRLF,
                    // counted from the start of the current tail. A header at 40 with value 1234
                    // gives 40 + 15 + 2 + 4 = 61, and the next part starts at 61 + 1234 = 1295.
                    iBoundary = strContentLength.Length + iParserAddPos + iDataStartPos;

                    iNextStartPos = iLength + iBoundary;

                    if (iMpegType == 0)
                    {
                        //エリア情報取得
                        strArea1Name = SaCamStdafx2.get_Item_ss2(strPreData, "Area1.", iBoundary, iNextStartPos);
                        // Both names are searched only between the body start and the start of the
                        // next part, and Area1 takes precedence when both occur.
                        strArea2Name = SaCamStdafx2.get_Item_ss2(strPreData, "Area2.", iBoundary, iNextStartPos);

                        if (!string.IsNullOrEmpty(strArea1Name))
                        {
                            respLPRResult.Area = (int)AreaKubun.Upper;
                        }
                        else if (!string.IsNullOrEmpty(strArea2Name))
                        {
                            respLPRResult.Area = (int)AreaKubun.Lower;
                        }
                    }
                    // 画像取得
                    else if (iMpegType == 1 && iLength != 0)
                    {
                        // The decoded image is copied into a Bitmap of its own, so it no longer
                        // needs the stream, which is closed right after.
                        memoryStream = new System.IO.MemoryStream(resData, phraseStart + iBoundary, iLength);
                        Image decoded = Image.FromStream(memoryStream);
                        image = new Bitmap(decoded);
                        decoded.Dispose();
                        memoryStream.Close();
                    }

                    //次のバウンダリへシフト
                    phraseStart = iNextStartPos + phraseStart;
                    //The remaining size of the response byte array
                    iResponseTxtSize = iResponseTxtSize - iNextStartPos;
                }
                // Reached when the loop ends, either by consuming all the data or by finding no
                // further header.
                bRet = true;

            }
            catch (Exception exc)
            {
                WriteAppLog(exc);
                bRet = false;
            }

            return bRet;
        }
    }
}
