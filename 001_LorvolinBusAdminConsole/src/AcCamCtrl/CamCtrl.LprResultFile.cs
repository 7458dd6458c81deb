/*
 * Reads and writes tab-separated LPR result files in one folder, checks over HTTP whether a camera
 * streams 3840x2160, and runs a background loop that analyses queued result buffers.
 * SaveLprResultFile writes Result.csv as a title row, an info row (camera type, start, end,
 * missing count), a field-name row and one row per result, and writes per-area gaps to
 * MissingDataInfo.csv; the three loaders read these layouts back as UTF-16.
 * StartLprResultAnalysisThread clears DevInfo.ListLprResultInfo and then starts
 * LprResultAnalysisSave. That loop walks m_ResultArrayByteList through m_ResultArrayByteListIndex
 * until m_LprIsCancel is set.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Threading;

using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    public partial class CamCtrl : DeviceCtrl
    {
        #region "Public Method"
        /// <summary>
        /// Appends one LprResultInfo per data row of Result.csv to ListLprResult, creating the list
        /// when null and keeping any entries already in it. It returns true only when reading
        /// reaches end of file. An empty first line, or any exception, returns false, and rows
        /// parsed before a failure stay in the list. A file with only one line also ends with
        /// false, because line.Split on the missing info row throws and is caught below.
        /// </summary>
        public bool LoadLprResultFile(String LoadPath, ref List<LprResultInfo> ListLprResult)
        {
            bool IsRet = false;
            FileStream FS = null;
            StreamReader ResultReader = null;

            const String Filename = "Result.csv";
            // The path is built with a backslash separator, so LoadPath must not already end with
            // one or the path will hold a doubled separator.
            String strPath = LoadPath + "\\" + Filename;
            try
            {
                FS = new FileStream(strPath, FileMode.Open, FileAccess.Read);
                ResultReader = new StreamReader(FS);
                // Before any read, CurrentEncoding still reports the default UTF-8, so this branch
                // replaces the reader with one using Encoding.Unicode, the encoding
                // SaveLprResultFile writes.
                if (Encoding.Unicode != ResultReader.CurrentEncoding)
                {
                    ResultReader = new StreamReader(FS, Encoding.Unicode);
                }

                if (ListLprResult == null)
                {
                    ListLprResult = new List<LprResultInfo>();
                }

                String line = ResultReader.ReadLine();          //1行目のタイトル行を捨てる
                if (String.IsNullOrEmpty(line))
                {
                    IsRet = false;
                    return IsRet;
                }

                int cameraMode = -1;
                line = ResultReader.ReadLine();                 //2行目の情報行を記憶
                // The info row holds camera type, start time, end time and missing count. "FDH"
                // maps to 0, "4K" to 1, and any other text leaves -1.
                String[] elm = line.Split(new Char[] { '\t' });
                if (elm[0] == "FDH")
                {
                    cameraMode = 0;
                }
                else if (elm[0] == "4K")
                {
                    cameraMode = 1;
                }

                // The field-name row is discarded without any check of its content.
                line = ResultReader.ReadLine();                 //3行目のフィールド名の行を捨てる
                for (; ; )
                {
                    string s = ResultReader.ReadLine();
                    // A null from ReadLine means end of stream, which is the only path that yields
                    // true.
                    if (s == null)
                    {
                        IsRet = true;
                        break;
                    }

                    // Blank or whitespace-only rows are skipped, and so is any row with no tab.
                    if (!String.IsNullOrEmpty(s) && !String.IsNullOrWhiteSpace(s))
                    {
                        if (s.IndexOf('\t') < 0)
                        {
                            continue;
                        }

                        String[] field = s.Split(new Char[] { '\t' });
                        LprResultInfo lprResultInfo = new LprResultInfo();
                        int cnt = 0;
                        foreach (string val in field)
                        {
                            // The switch uses cnt - 1, so column 0 (the 1-based No written by
                            // SaveLprResultFile) falls to default. For example, the row
                            // "3\tTrue\t..." gives cnt 0 → -1, which is ignored, then cnt 1 → case
                            // 0, which sets Detected to True. Columns past index 19 are ignored.
                            switch (cnt - 1)
                            {
                                case 0:
                                    // Boolean.Parse accepts only True/False, case-insensitive. Any
                                    // other value throws and ends the whole load with false.
                                    lprResultInfo.Detected = Boolean.Parse(val);
                                    break;
                                case 1:
                                    lprResultInfo.JpegSavePath = val;
                                    break;
                                case 2:
                                    lprResultInfo.Pref = val;
                                    break;
                                case 3:
                                    lprResultInfo.ThreeNumber = val;
                                    break;
                                case 4:
                                    lprResultInfo.TypeHiragana = val;
                                    break;
                                case 5:
                                    lprResultInfo.FourNumber = val;
                                    break;
                                case 6:
                                    lprResultInfo.PlateCountID = val;
                                    break;
                                case 7:
                                    lprResultInfo.RecogTime = val;
                                    break;
                                case 8:
                                    // Area values other than "1" or "2", including an empty
                                    // string, become 0.
                                    if (val.Equals("1"))
                                    {
                                        lprResultInfo.Area = 1;
                                    }
                                    else if (val.Equals("2"))
                                    {
                                        lprResultInfo.Area = 2;
                                    }
                                    else
                                    {
                                        lprResultInfo.Area = 0;
                                    }
                                    break;
                                case 9:
                                    lprResultInfo.Plate_Width = val;
                                    break;
                                case 10:
                                    lprResultInfo.Ppm = val;
                                    break;
                                case 11:
                                    lprResultInfo.BrightDiff = val;
                                    break;
                                case 12:
                                    lprResultInfo.AreaIn = val;
                                    break;
                                case 13:
                                    lprResultInfo.Plate_Lpoint = val;
                                    break;
                                case 14:
                                    lprResultInfo.Plate_Rpoint = val;
                                    break;
                                case 15:
                                    lprResultInfo.Level_Lo = val;
                                    break;
                                case 16:
                                    lprResultInfo.Level_Hi = val;
                                    break;
                                case 17:
                                    lprResultInfo.Score = val;
                                    break;
                                case 18:
                                    lprResultInfo.AreaTimeDiff = val;
                                    break;
                                default:
                                    break;
                            }
                            ++cnt;
                        }

                        // The info row values are stamped onto every result. They are only indexed
                        // and parsed here, so a short or malformed info row fails at the first
                        // data row, while a file with no data rows still returns true.
                        lprResultInfo.CameraMode = cameraMode;
                        lprResultInfo.StartTime = elm[1];
                        lprResultInfo.EndTime = elm[2];
                        lprResultInfo.MissingCount = int.Parse(elm[3]);

                        ListLprResult.Add(lprResultInfo);
                    }
                }

            }
            catch (ArgumentOutOfRangeException ex)
            {
                // The exception is logged only when AppLog exists, and the method then reports
                // false.
                if (null != SharedInstance.AppLog)
                {
                    SharedInstance.AppLog.Write(ex.ToString());
                }
                IsRet = false;
            }
            catch (Exception ex)
            {
                if (null != SharedInstance.AppLog)
                {
                    SharedInstance.AppLog.Write(ex.ToString());
                }
                IsRet = false;
            }
            finally
            {
                // Closing the reader also closes FS. The separate FS.Close covers the case where
                // the reader was never created.
                if (null != ResultReader)
                {
                    ResultReader.Close();
                }

                if (null != FS)
                {
                    FS.Close();
                }
            }

            return IsRet;
        }

        /// <summary>
        /// Reads only the title row and the info row of Result.csv and returns their values through
        /// the ref parameters. It returns true when the info row has exactly four tab fields and
        /// the last one parses as an int. CameraMode is boxed as an int: 0 for FDH, 1 for 4K, -1
        /// for anything else. StartTime or EndTime must not contain a tab, or the field count check
        /// fails.
        /// </summary>
        public bool LoadLprResultFileBaseInfo(String LoadPath, ref ValueType CameraMode, ref string StartTime, ref string EndTime, ref ValueType MissCount)
        {
            bool IsRet = false;
            FileStream FS = null;
            StreamReader ResultReader = null;

            const String Filename = "Result.csv";
            String strPath = LoadPath + "\\" + Filename;
            try
            {
                FS = new FileStream(strPath, FileMode.Open, FileAccess.Read);
                ResultReader = new StreamReader(FS);
                if (Encoding.Unicode != ResultReader.CurrentEncoding)
                {
                    ResultReader = new StreamReader(FS, Encoding.Unicode);
                }

                String line = ResultReader.ReadLine();          //1行目のタイトル行を捨てる
                if (String.IsNullOrEmpty(line))
                {
                    IsRet = false;
                    return IsRet;
                }

                int cameraMode = -1;
                line = ResultReader.ReadLine();                 //2行目の情報行を記憶
                String[] elm = line.Split(new Char[] { '\t' });
                // A wrong field count ends reading with false.
                if (elm.Length != 4)
                {
                    IsRet = false;
                    return IsRet;
                }

                if (elm[0] == "FDH")
                {
                    cameraMode = 0;
                }
                else if (elm[0] == "4K")
                {
                    cameraMode = 1;
                }

                // The outputs are assigned in order, so if int.Parse on elm[3] throws, CameraMode,
                // StartTime and EndTime are already set even though the method returns false.
                CameraMode = (int)cameraMode;
                StartTime = elm[1];
                EndTime = elm[2];
                MissCount = int.Parse(elm[3]);

                IsRet = true;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                if (null != SharedInstance.AppLog)
                {
                    SharedInstance.AppLog.Write(ex.ToString());
                }
                IsRet = false;
            }
            catch (Exception ex)
            {
                if (null != SharedInstance.AppLog)
                {
                    SharedInstance.AppLog.Write(ex.ToString());
                }
                IsRet = false;
            }
            finally
            {
                if (null != ResultReader)
                {
                    ResultReader.Close();
                }

                if (null != FS)
                {
                    FS.Close();
                }
            }

            return IsRet;
        }

        /// <summary>
        /// Creates SavePath if needed and overwrites Result.csv and MissingDataInfo.csv. Besides
        /// writing, it updates AreaTimeDiff on the passed entries of Area 1 or 2 that have an
        /// earlier entry of the same area. It returns true when every row is written. On an
        /// exception it returns false, and files already created keep whatever rows were written.
        /// </summary>
        public bool SaveLprResultFile(String SavePath, List<LprResultInfo> ListLprResult, bool Is4KMode,
            string StartTime, string EndTime, int MissCount)
        {
            FileStream FS = null;
            StreamWriter Sw = null;
            bool IsRet = false;

            const String Filename = "Result.csv";
            String strPath = SavePath + "\\" + Filename;

            const String MissingDataFilename = "MissingDataInfo.csv";
            String strMissingDataPath = SavePath + "\\" + MissingDataFilename;
            FileStream FSMissingData = null;
            StreamWriter SwMissingData = null;

            try
            {
                if (!Directory.Exists(SavePath))
                {
                    Directory.CreateDirectory(SavePath);
                }

                // Both files are opened with FileMode.Create before anything is written, so
                // earlier content is truncated even if a later step fails.
                FS = new FileStream(strPath, FileMode.Create, FileAccess.Write);
                Sw = new StreamWriter(FS, Encoding.Unicode);

                FSMissingData = new FileStream(strMissingDataPath, FileMode.Create, FileAccess.Write);
                SwMissingData = new StreamWriter(FSMissingData, Encoding.Unicode);

                string line = null;
                // The loaders discard this title row, but it must be non-empty or they return
                // false.
                line = "カメラ種別\t開始タイム\t最終タイム\t受信パケット欠損数";
                Sw.WriteLine(line);

                string line2 = null;
                string categoryStr = null;
                if (Is4KMode == true)
                {
                    categoryStr = "4K";
                }
                else
                {
                    categoryStr = "FDH";
                }
                // The info row must keep exactly four tab-separated fields, because
                // LoadLprResultFileBaseInfo rejects any other count. MissCount is written as given
                // and is not recomputed from the rows below.
                line2 = string.Format("{0}\t{1}\t{2}\t{3}", categoryStr, StartTime, EndTime, MissCount);
                Sw.WriteLine(line2);

                string line3 = null;
                // The field-name row ends with a tab. It is only skipped on load, so its text does
                // not affect parsing.
                line3 = "No\t有効/無効\tJepgファイル\t陸運支局\t車種\t種別\t一連番号\t車両識別ID\t時間\tエリア\t横幅(px)\t傾き(°)\t輝度差\tエリア内位置\t左中央座標\t右中央座標\t輝度値(低照度)\t輝度値(高照度)\t文字認識信頼度\tエリア毎の時間差\t";
                Sw.WriteLine(line3);

                string line4 = null;
                line4 = "No\tエリア\t欠損前最終時刻\t欠損回数";
                SwMissingData.WriteLine(line4);

                // cnt numbers the MissingDataInfo rows from 1. timeAreaLeft and timeAreaRight hold
                // the previous RecogTime seen for areas 1 and 2, and entries with any other Area
                // leave both unchanged.
                int cnt = 0;
                int dataMisCount = 0;
                String timeAreaLeft = null;
                String timeAreaRight = null;

                for(int i = 0; i < ListLprResult.Count; i++)
                {
                    String strOut = null;

                    // For the first Area 1 entry, timeAreaLeft is null, so AreaTimeDiff keeps its
                    // existing value. A gap is only computed when AreaTimeDiff is not the empty
                    // string.
                    if (ListLprResult[i].Area == 1)
                    {
                        if (timeAreaLeft != null)
                        {
                            ListLprResult[i].AreaTimeDiff = GetTimeSpanString(timeAreaLeft, ListLprResult[i].RecogTime);
                        }

                        if (ListLprResult[i].AreaTimeDiff != string.Empty)
                        {
                            dataMisCount = 0;

                            // Negative gaps are clamped to 0. The value is multiplied by 1000
                            // below, so it is treated as seconds.
                            double dPacketDiffTime = GetTimeSpan(timeAreaLeft, ListLprResult[i].RecogTime);

                            if (dPacketDiffTime < 0)
                            {
                                dPacketDiffTime = 0;
                            }

                            // The cast truncates toward zero. For example, a 0.35 s gap in FDH
                            // mode gives (350-100)/100 = 2.5 → 2, while in 4K mode it gives
                            // (350-200)/200 = 0.75 → 0. A gap of 0 gives -1, so no row is written
                            // for it.
                            if (Is4KMode)
                                dataMisCount = (Int32)(((dPacketDiffTime * 1000) - 200) / 200);    //200msに1回エリア情報が発生するタイプは200msを引いて200msで割る
                            else
                            {
                                dataMisCount = (Int32)(((dPacketDiffTime * 1000) - 100) / 100);    //欠損カウントは小数点切捨
                            }

                            // Only a positive count is recorded. The row stores the area, the
                            // recognition time before the gap, and the count.
                            if (0 < dataMisCount)
                            {
                                cnt++;
                                strOut = string.Format("{0}\t{1}\t{2}\t{3}", cnt, ListLprResult[i].Area, timeAreaLeft, dataMisCount);
                                SwMissingData.WriteLine(strOut);
                            }
                        }

                        // The previous time is updated after the comparison, so the next Area 1
                        // entry measures its gap from this one.
                        timeAreaLeft = ListLprResult[i].RecogTime;
                    }
                    else if (ListLprResult[i].Area == 2)
                    { 
                        // This branch mirrors the Area 1 branch, using timeAreaRight for Area 2
                        // entries.
                        if (timeAreaRight != null)
                        {
                            ListLprResult[i].AreaTimeDiff = GetTimeSpanString(timeAreaRight, ListLprResult[i].RecogTime);
                        }

                        if (ListLprResult[i].AreaTimeDiff != string.Empty)
                        {
                            dataMisCount = 0;

                            double dPacketDiffTime = GetTimeSpan(timeAreaRight, ListLprResult[i].RecogTime);

                            if (dPacketDiffTime < 0)
                            {
                                dPacketDiffTime = 0;
                            }

                            if (Is4KMode)
                                dataMisCount = (Int32)(((dPacketDiffTime * 1000) - 200) / 200);    //200msに1回エリア情報が発生するタイプは200msを引いて200msで割る
                            else
                            {
                                dataMisCount = (Int32)(((dPacketDiffTime * 1000) - 100) / 100);    //欠損カウントは小数点切捨
                            }

                            if (0 < dataMisCount)
                            {
                                cnt++;
                                strOut = string.Format("{0}\t{1}\t{2}\t{3}", cnt, ListLprResult[i].Area, timeAreaRight, dataMisCount);
                                SwMissingData.WriteLine(strOut);
                            }
                        }

                        timeAreaRight = ListLprResult[i].RecogTime;
                    } 

                    line = null;
                    // Writes 20 columns: i + 1, then the fields in the order LoadLprResultFile
                    // maps columns 1 to 19. Detected is written as True/False and Area as its
                    // integer, which are the forms the loader parses back.
                    line = string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t{13}\t{14}\t{15}\t{16}\t{17}\t{18}\t{19}",
                         i + 1, ListLprResult[i].Detected, ListLprResult[i].JpegSavePath,
                         ListLprResult[i].Pref, ListLprResult[i].ThreeNumber, ListLprResult[i].TypeHiragana, ListLprResult[i].FourNumber,
                         ListLprResult[i].PlateCountID, ListLprResult[i].RecogTime, ListLprResult[i].Area, ListLprResult[i].Plate_Width,
                         ListLprResult[i].Ppm, ListLprResult[i].BrightDiff, ListLprResult[i].AreaIn, ListLprResult[i].Plate_Lpoint,
                         ListLprResult[i].Plate_Rpoint, ListLprResult[i].Level_Lo, ListLprResult[i].Level_Hi, ListLprResult[i].Score, ListLprResult[i].AreaTimeDiff );
                    Sw.WriteLine(line);
                }

                IsRet = true;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                if (null != SharedInstance.AppLog)
                {
                    SharedInstance.AppLog.Write(ex.ToString());
                }
                IsRet = false;
            }
            catch (Exception ex)
            {
                if (null != SharedInstance.AppLog)
                {
                    SharedInstance.AppLog.Write(ex.ToString());
                }
                IsRet = false;
            }
            finally
            {
                // Each StreamWriter is closed before its FileStream so that buffered text is
                // flushed to the file.
                if (null != Sw)
                {
                    Sw.Close();
                }

                if (null != FS)
                {
                    FS.Close();
                }

                if (null != SwMissingData)
                {
                    SwMissingData.Close();
                }

                if (null != FSMissingData)
                {
                    FSMissingData.Close();
                }
            }

            return IsRet;
        }
        /// <summary>
        /// Sends GET /cgi-bin/get_capability with the upload CGI timeouts and returns true only
        /// when the status is a success, the body has the video_server.image.h264.resolution= key,
        /// and that line contains 3840x2160. Every failure, including exceptions, is logged and
        /// returns false.
        /// </summary>
        public bool Is4Kmode(System.Net.IPAddress iPAddr, int nHttpPortNo, String strUserName, String strPassword, bool bHttps)
        {
            bool bResult = false;
            bool bIs4K = false;
            string strRet = String.Empty;
            string strCgi = String.Empty;
            int iPosStart;
            string strTemp;
            int iPosEnd;
            int iResultLen;
            ProtocolHttp protocolHttp = null;
            byte[] recvParam = null;

            DateTime dt = System.DateTime.Now;
            String[] allKeys = null;

            try
            {
                protocolHttp = new ProtocolHttp(iPAddr,
                                                 nHttpPortNo,
                                                 strUserName,
                                                 strPassword);

                protocolHttp.TimeoutSend = GetTimeoutUploadCgi(eCommTyps.Send);
                protocolHttp.TimeoutRecv = GetTimeoutUploadCgi(eCommTyps.Recv);

                if (bHttps == true)
                {
                    // For HTTPS, HostAddressHttps is set to the device IP text.
                    protocolHttp.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                }

                int iRet = -1;

                strCgi = "/cgi-bin/get_capability";

                WebResult webResult = protocolHttp.HttpGet(strCgi, ProtocolHttp.ResponseTypes.Byte, bHttps);

                if (null != webResult.Headers) allKeys = webResult.Headers.AllKeys;
                recvParam = webResult.ResponseByteArray;
                iRet = webResult.StatusCode;

                // Failure statuses are split for logging. Codes 2 and 14 get the timeout message,
                // HTTP_FORBIDDEN_ERROR gets the forbidden message, and all others get the generic
                // one.
                if (!protocolHttp.IsSuccess(iRet))
                {
                    if (iRet == 2 ||
                         iRet == 14)
                    {
                        SharedInstance.AppLog.Write(String.Format(("CGI TimeOut Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"),
                                                              protocolHttp.UriText, "/cgi-bin/reg_admin", "",
                                                              iRet, strRet, protocolHttp.LastOsError));
                        bResult = false;
                    }
                    else if (iRet == ProtocolHttp.Const.HTTP_FORBIDDEN_ERROR)
                    {
                        SharedInstance.AppLog.Write(String.Format(("CGI Forbidden Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"),
                                                           protocolHttp.UriText, "/cgi-bin/reg_admin", "",
                                                           ProtocolHttp.Const.HTTP_FORBIDDEN_ERROR, strRet, protocolHttp.LastOsError));
                        bResult = false;
                    }
                    else
                    {
                        SharedInstance.AppLog.Write(String.Format(("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}"),
                                                             protocolHttp.UriText, "/cgi-bin/reg_admin", "",
                                                             iRet, strRet, protocolHttp.LastOsError));
                        bResult = false;
                    }
                }
                else
                {
                    iResultLen = recvParam.Length;
                    strRet = String.Empty;
                    // The body is decoded as UTF-8, and only the first occurrence of the key is
                    // examined. For example,
                    // "...\r\nvideo_server.image.h264.resolution=3840x2160\r\n..." is cut at the
                    // CRLF to "video_server.image.h264.resolution=3840x2160", which gives true,
                    // while a value of 1920x1080 gives false.
                    strRet = System.Text.Encoding.UTF8.GetString(recvParam, 0, iResultLen);
                    iPosStart = strRet.IndexOf("video_server.image.h264.resolution=");
                    if (iPosStart >= 0)
                    {
                        strTemp = strRet.Substring(iPosStart);
                        // The resolution line ends at CRLF, or at the end of the text when it is
                        // the last line.
                        iPosEnd = strTemp.IndexOf("\r\n");
                        strTemp = (0 > iPosEnd) ? strTemp : strTemp.Substring(0, iPosEnd);
                        
                        if (strTemp.IndexOf("3840x2160") >= 0)
                        {
                            bIs4K = true;
                        }

                        bResult = bIs4K;
                    }
                    else
                    {
                        bResult = false;
                    }
                }

            }
            catch (AdminConsoleException ex)
            {
                WriteAppLog(ex);
                bResult = false;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                bResult = false;
            }
            finally
            {

                String strMessage = null;
                // The finally block maps bResult to 1 or 0 for IsSuccess to label the result OK or
                // NG. It then prints the elapsed seconds through Debug.WriteLine, which only
                // produces output in builds with DEBUG defined.
                if (IsSuccess(bResult? 1 : 0) == true)
                {
                   strMessage = "OK";
                }
                else
                {
                    strMessage = "NG";
                }
                TimeSpan ts = DateTime.Now - dt;
                System.Diagnostics.Debug.WriteLine(string.Format("【所要時間】識別結果取得: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(iPAddr.GetAddressBytes()), strMessage));
            }
            return bResult;
        }

        /// <summary>
        /// Appends one LprMissingDataInfo per line after the title row of MissingDataInfo.csv,
        /// creating the list when null. Fields 0 to 3 are parsed as No, Area, BreforTime and
        /// MisCount. Unlike the result loader, blank lines are not skipped, so an empty line makes
        /// int.Parse throw and the load returns false, keeping the rows added so far. An empty file
        /// returns true with nothing added.
        /// </summary>
        public bool LoadLprMissingDataInfoFile(String LoadPath, ref List<LprMissingDataInfo> ListLprResult)
        {
            bool IsRet = false;
            FileStream FS = null;
            StreamReader ResultReader = null;

            const String Filename = "MissingDataInfo.csv";
            String strPath = LoadPath + "\\" + Filename;
            try
            {
                FS = new FileStream(strPath, FileMode.Open, FileAccess.Read);
                ResultReader = new StreamReader(FS);
                if (Encoding.Unicode != ResultReader.CurrentEncoding)
                {
                    ResultReader = new StreamReader(FS, Encoding.Unicode);
                }

                if (ListLprResult == null)
                {
                    ListLprResult = new List<LprMissingDataInfo>();
                }

                String line = ResultReader.ReadLine();          //1行目のタイトル行を捨てる
                for (; ; )
                {
                    string s = ResultReader.ReadLine();
                    if (s == null)
                    {
                        IsRet = true;
                        break;
                    }


                    String[] field = s.Split(new Char[] { '\t' });
                    LprMissingDataInfo lprResultInfo = new LprMissingDataInfo();
                    int cnt = 0;
                    foreach (string val in field)
                    {
                        switch (cnt)
                        {
                            case 0:
                                lprResultInfo.No = int.Parse(val);
                                break;
                            case 1:
                                lprResultInfo.Area = int.Parse(val);
                                break;
                            case 2:
                                lprResultInfo.BreforTime = val;
                                break;
                            case 3:
                                lprResultInfo.MisCount = int.Parse(val);
                                break;
                            default:
                                break;
                        }
                        ++cnt;
                    }

                    ListLprResult.Add(lprResultInfo);
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                if (null != SharedInstance.AppLog)
                {
                    SharedInstance.AppLog.Write(ex.ToString());
                }
                IsRet = false;
            }
            catch (Exception ex)
            {
                if (null != SharedInstance.AppLog)
                {
                    SharedInstance.AppLog.Write(ex.ToString());
                }
                IsRet = false;
            }
            finally
            {
                if (null != ResultReader)
                {
                    ResultReader.Close();
                }

                if (null != FS)
                {
                    FS.Close();
                }
            }

            return IsRet;
        }

        /// <summary>
        /// Thread body started by StartLprResultAnalysisThread, which unpacks the parameter array
        /// by ThreadParameter index. It resets m_ResultArrayByteListIndex to 0 and, unless cancel
        /// is already set, polls m_ResultArrayByteList. Each unprocessed buffer is passed to
        /// LprResultAnalysis together with the latest Area 1 and Area 2 recognition times from
        /// DevInfo.ListLprResultInfo. When no buffer is waiting, it keeps looping without any wait
        /// until m_LprIsCancel becomes true.
        /// </summary>
        public static void LprResultAnalysisSave(Object threadParameter)
        {
            Object[] parms = (Object[])threadParameter;
            TargetDeviceInfo targetDeviceInfo = (TargetDeviceInfo)parms[(int)ThreadParameter.eTargetDeviceInfo];
            DevSettingData DevInfo = (DevSettingData)parms[(int)ThreadParameter.eDevData];
            DeviceCtrl.DelegateCallbackChangedExecuteState callbackSetExcuteState = (DeviceCtrl.DelegateCallbackChangedExecuteState)parms[(int)ThreadParameter.eCallbackSetExcuteState];
            CancellationTokenSource cancellationTokenSourceFromWindows = (CancellationTokenSource)parms[(int)ThreadParameter.eCancellationTokenSourceFromWindow];
            string resultDirectoryPath = (string)parms[(int)ThreadParameter.eLprResultDirectoryPath];
            Dictionary<string, string> LprSetInfo = (Dictionary<string, string>)parms[(int)ThreadParameter.eLprSetInfo];

            m_ResultArrayByteListIndex = 0;

            if (false == m_LprIsCancel)
            {
                for (; ; )
                {
                    if (m_ResultArrayByteList.Count > m_ResultArrayByteListIndex)
                    {
                        object[] oLine = new object[] { };

                        string filePath = null;
                        DateTime dt = DateTime.Now;
                        // The timestamp text is used as a format string with no arguments. It
                        // holds only digits and an underscore, so the output is the timestamp
                        // itself: 8 date digits, "_", and hours, minutes, seconds and hundredths.
                        filePath = string.Format(dt.ToString("yyyyMMdd_HHmmssff"), oLine);

                        string agoTimeLeft = string.Empty;
                        string agoTimeRight = string.Empty;

                        // The lists are searched from the end for the newest entry of each area.
                        // agoTimeLeft or agoTimeRight stays empty when no entry of that area
                        // exists yet.
                        if (DevInfo.ListLprResultInfo.Count > 0)
                        {
                            for (int j = DevInfo.ListLprResultInfo.Count - 1; 0 <= j; j--)
                            {
                                if (DevInfo.ListLprResultInfo[j].Area == 1)
                                {
                                    agoTimeLeft = DevInfo.ListLprResultInfo[j].RecogTime;
                                    break;

                                }
                            }

                            for (int j = DevInfo.ListLprResultInfo.Count - 1; 0 <= j; j--)
                            {
                                if (DevInfo.ListLprResultInfo[j].Area == 2)
                                {
                                    agoTimeRight = DevInfo.ListLprResultInfo[j].RecogTime;
                                    break;

                                }
                            }
                        }

                        // The detection area rate is read from LprSetInfo for every buffer and
                        // parsed with double.Parse under the current culture. A buffer is set to
                        // null only when analysis succeeds.
                        if (LprResultAnalysis(m_ResultArrayByteList[m_ResultArrayByteListIndex], DevInfo.ListLprResultInfo, resultDirectoryPath, filePath, double.Parse(LprSetInfo["OptionNumberCatch_DetectionAreaRate"]), agoTimeLeft, agoTimeRight, true) == true)
                        {
                            //解析したらnullをセットして解放
                            m_ResultArrayByteList[m_ResultArrayByteListIndex] = null;
                        }

                        // The index advances whether or not analysis succeeded, so a failed buffer
                        // stays in the list but is not retried.
                        m_ResultArrayByteListIndex++;

                    }

                    // The cancel flag is checked on every pass, including passes that find no
                    // buffer.
                    if(true == m_LprIsCancel)
                    {
                        break;
                    }

                }

            }

        }


        /// <summary>
        /// Clears DevInfo.ListLprResultInfo before the worker starts, so the worker's first
        /// per-area time search begins empty. It then fetches the framed still image with
        /// GetSettingAreaJpeg and passes m_SettingAreaJpeg to SettingAreaJpegAnalysis as
        /// "Still_ImageWithFrame" under resultDirectoryPath. Failures of either step are only
        /// logged, and the thread is started regardless.
        /// </summary>
        public void StartLprResultAnalysisThread(object[] threadParmArry)
        {
            TargetDeviceInfo targetDeviceInfo = (TargetDeviceInfo)threadParmArry[(int)ThreadParameter.eTargetDeviceInfo];
            string resultDirectoryPath = (string)threadParmArry[(int)ThreadParameter.eLprResultDirectoryPath];
            DevSettingData DevInfo = (DevSettingData)threadParmArry[(int)ThreadParameter.eDevData];
            //解析結果をクリア
            DevInfo.ListLprResultInfo.Clear();

            //現状のエリア枠付き静止画を取得

            int iRet = GetSettingAreaJpeg(targetDeviceInfo.IpAddress, targetDeviceInfo.HttpPort, targetDeviceInfo.UserName, targetDeviceInfo.Password, LprResultNum, targetDeviceInfo.Https);
            // A failed fetch is logged and execution continues, so SettingAreaJpegAnalysis still
            // runs on whatever m_SettingAreaJpeg holds.
            if (IsSuccess(iRet) == false)
            {
                SharedInstance.AppLog.Write(AppLogCtrl.LogLevel.ERROR, targetDeviceInfo.ModelName,
                                      ConvertIp.ToString(targetDeviceInfo.IpAddress.GetAddressBytes()),
                                      "エリア枠付き静止画",
                                      "ThreadResolveUserAuthConfiguration",
                                      "Exception",
                                      "",
                                      "GetSettingAreaJpeg");
            }

            //取得したエリア枠付き静止画を解析
            if (SettingAreaJpegAnalysis(m_SettingAreaJpeg, resultDirectoryPath, "Still_ImageWithFrame") == false)
            {
                SharedInstance.AppLog.Write(AppLogCtrl.LogLevel.ERROR, targetDeviceInfo.ModelName,
                                     ConvertIp.ToString(targetDeviceInfo.IpAddress.GetAddressBytes()),
                                     "エリア枠付き静止画",
                                     "ThreadResolveUserAuthConfiguration",
                                     "Exception",
                                     "",
                                     "SettingAreaJpegAnalysis");
            }

            // The thread is a foreground thread by default, so it keeps the process alive until
            // m_LprIsCancel ends its loop. The same parameter array is passed on to
            // LprResultAnalysisSave.
            lprResultArrayAnalysisThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(LprResultAnalysisSave));
            lprResultArrayAnalysisThread.Start(threadParmArry);
        }

#endregion
    }

 }
