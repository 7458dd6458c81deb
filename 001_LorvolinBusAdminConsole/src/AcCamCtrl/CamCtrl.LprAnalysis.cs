/*
 * Parses a camera's plate recognition responses, which are a run of parts that each carry a
 * Content-Type and a Content-length header, and fetches the camera's setting-area image through a
 * CGI request. LprResultAnalysis walks those parts. Each text part becomes an LprResultInfo
 * holding plate fields, width, tilt angle, brightness span and an in-area flag, and the JPEG part
 * after it is written to disk and linked to that result. Area settings are read from the whole
 * response at the start of every call into class-level fields, and the area checks later in the
 * same call rely on them. GetSettingAreaJpeg stores the fetched response bytes in
 * m_SettingAreaJpeg. SettingAreaJpegAnalysis walks a response of the same layout with the same
 * offset arithmetic, but only saves its image.
 */
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using static Lorvolin.Bus.AdminConsole.AcRecCamCtrl.DeviceCtrl;
using System.Diagnostics;
using System.IO;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    public partial class CamCtrl : AcRecCamCtrl.DeviceCtrl
    {
        /// <summary>
        /// カメラの識別結果を解析し<paramref name="ListLprResult"/>に格納する
        /// </summary>
        /// <param name="resData">カメラからの応答バイト列</param>
        /// <param name="ListLprResult">解析結果を格納するリスト。<c>Null</c>の場合、メソッドの対象外となる。</param>
        public static bool LprResultAnalysis(byte[] resData, List<LprResultInfo> ListLprResult, string savePath, string strFileName, double AreaInX, string lastTime1, string lastTime2, bool isSaveDat)
        {
            string strBody = null;
            LprResultInfo lprRes = null;
            int jpgDataLen = 0;
            int bodyStartPos = 0;
            int jpgStartPos = 0;
            // kindOfImage is 0 for a text part, 1 for a JPEG part and -1 for any other type, and
            // it picks which branch handles the current part's body.
            int kindOfImage = -1;
            int addResult = 0;
            string jpgFileName = null;
            bool LprFlg = false;
            // IsFirst makes only the first RecogTime seen in this call name the .dat file, so
            // later text parts never rename it.
            bool IsFirst = true;
            string type = null;
            string jpgWriteName = null;
            // imgIndex is the position in ListLprResult of the result the next JPEG part belongs
            // to. At -1 the next image has no owner, so it is neither flagged nor saved.
            int imgIndex = -1;
            string plateindex = null;
            string shortPlateNum = null;
            int area = 0;
            string szContentType = "Content-Type:";
            string szContentLength = "Content-length:";
            string szCrLf = "\r\n";
            FileStream fs;
            // A null buffer returns false before the try block, so the .dat write in the finally
            // block does not happen either.
            if (resData == null)
            {
                return false;
            }
            if (ListLprResult == null)
            {
                // The replacement list is local, so parsing still runs but the caller receives no
                // results through this argument.
                ListLprResult = new List<LprResultInfo>();
            }
            int countbuf = resData.Length;
            string LprtxtFileName = null;

            // The whole buffer is decoded once to read the area settings. Each key is searched
            // anywhere in the response, not per part, and its value goes into class-level fields
            // that the area checks below read.
            strBody = Encoding.UTF8.GetString(resData, 0, countbuf);
            string area1_status_index = "Area1.area_status=";
            int area1_status_pos = strBody.IndexOf(area1_status_index);
            if (area1_status_pos >= 0)
            {
                // These fields keep their value between calls, so a response that lacks a key
                // reuses the setting found in an earlier response.
                m_CurArea1Status = SaCamStdafx2.get_Item_ss2(strBody, area1_status_index, area1_status_pos, strBody.Length);
            }
            string area1_recogarea_lpoint_index = "Area1.recogarea_lpoint=";
            int area1_recogarea_lpoint_pos = strBody.IndexOf(area1_recogarea_lpoint_index);
            if (area1_recogarea_lpoint_pos >= 0)
            {
                m_CurArea1RecogareaLpoint = SaCamStdafx2.get_Item_ss2(strBody, area1_recogarea_lpoint_index, area1_recogarea_lpoint_pos, strBody.Length);
            }

            string area1_recogarea_rpoint_index = "Area1.recogarea_rpoint=";
            int area1_recogarea_rpoint_pos = strBody.IndexOf(area1_recogarea_rpoint_index);
            if (area1_recogarea_rpoint_pos >= 0)
            {
                m_CurArea1RecogareaRpoint = SaCamStdafx2.get_Item_ss2(strBody, area1_recogarea_rpoint_index, area1_recogarea_rpoint_pos, strBody.Length);
            }

            string area2_status_index = "Area2.area_status=";
            int area2_status_pos = strBody.IndexOf(area2_status_index);
            if (area2_status_pos >= 0)
            {
                m_CurArea2Status = SaCamStdafx2.get_Item_ss2(strBody, area2_status_index, area2_status_pos, strBody.Length);
            }

            string area2_recogarea_lpoint_index = "Area2.recogarea_lpoint=";
            int area2_recogarea_lpoint_pos = strBody.IndexOf(area2_recogarea_lpoint_index);
            if (area2_recogarea_lpoint_pos >= 0)
            {
                m_CurArea2RecogareaLpoint = SaCamStdafx2.get_Item_ss2(strBody, area2_recogarea_lpoint_index, area2_recogarea_lpoint_pos, strBody.Length);
            }

            string area2_recogarea_rpoint_index = "Area2.recogarea_rpoint=";
            int area2_recogarea_rpoint_pos = strBody.IndexOf(area2_recogarea_rpoint_index);
            if (area2_recogarea_rpoint_pos >= 0)
            {
                m_CurArea2RecogareaRpoint = SaCamStdafx2.get_Item_ss2(strBody, area2_recogarea_rpoint_index, area2_recogarea_rpoint_pos, strBody.Length);
            }

            try
            {
                int phraseStart = 0;                // 解析開始位置
                // Each pass handles one part: it decodes the remaining countbuf bytes from
                // phraseStart, reads the part's headers, handles its body and then moves
                // phraseStart past that body.
                while (phraseStart < resData.Length)
                {
                    // 無条件で画像バイナリも含めてテキストにする。
                    strBody = Encoding.UTF8.GetString(resData, phraseStart, countbuf);

                    // 解析桁数増加によりメソッド内で<see cref="LprResultInfo"/>のインスタンス化を行う
                    lprRes = new LprResultInfo();

                    // テキストオブジェクト毎のContentTypeを探す。
                    bodyStartPos = strBody.IndexOf(szContentType, 0);


                    // break only leaves the loop, so the method still reaches the finally block,
                    // where the .dat may be written.
                    if (bodyStartPos < 0)
                    {
                        // ContentTypeデータがない場合、異常終了
                        break;
                    }
                    

                    // 戻り値で一致不一致の確認が必要な情報 戻り値使用関数をまとめておく get_item_ss2
                    type = SaCamStdafx2.get_Item_ss2(strBody, szContentType, bodyStartPos, strBody.Length);
                    if (type == null)
                    {
                        // Because the returned value is the constant false, the method returns
                        // false even when the finally block then writes the .dat and sets LprFlg.
                        return false;
                    }

                    // metaデータが内包する画像タイプを特定する。
                    if (type.CompareTo("text/plain") == 0)
                    {
                        kindOfImage = 0;
                    }
                    else if (type.CompareTo("image/jpeg") == 0)
                    {
                        kindOfImage = 1;
                    }
                    else
                    {
                        // An unknown part type clears the name, plate number, area and .dat name
                        // carried over from earlier parts, and its body is skipped.
                        kindOfImage = -1;
                        jpgFileName = null;
                        shortPlateNum = null;
                        area = 0;
                        LprtxtFileName = null;
                    }

                    // テキストオブジェクト毎のContentLengthを探す。
                    bodyStartPos = strBody.IndexOf(szContentLength, 0);

                    if (bodyStartPos < 0)
                    {
                        // ContentLengthデータがない場合、異常終了
                        break;
                    }

                    string strBodyLength = SaCamStdafx2.get_Item_ss2(strBody, szContentLength, bodyStartPos, strBody.Length);
                    if (strBodyLength == null)
                    {
                        return false;
                    }

                    // 解析した文字列 'strBodyLength' を数値に変換する。
                    int nBodyLength = 0;
                    // A value that does not parse leaves nBodyLength at 0. The part is then
                    // handled as an empty body, and an empty JPEG is not written.
                    int.TryParse(strBodyLength, out nBodyLength);

                    addResult = szCrLf.Length + strBodyLength.Length;
                    // jpgDataLen is where the body starts in strBody: the header position plus the
                    // tag, the digits and one CRLF, so the body must follow the value directly.
                    // For example, with Content-length: at index 40 and value 1234, it is 40 + 15
                    // + 4 + 2 = 61, and jpgStartPos is 61 + 1234 = 1295, the offset of the next
                    // part.
                    jpgDataLen = szContentLength.Length + addResult + bodyStartPos;

                    jpgStartPos = nBodyLength + jpgDataLen;

                    // textタイプのLPR識別結果から正常判定を確認します
                    if (kindOfImage == 0)
                    {
                        // 前の識別結果のナンバーを画像名に使わない
                        shortPlateNum = null;
                        // The body is cut out only to look for the Not Detected marker. Substring
                        // throws if the stated length runs past the decoded text, which ends the
                        // parse in the catch block.
                        string imgBody = strBody.Substring(jpgDataLen, nBodyLength);
                        if (imgBody.IndexOf("Not Detected") >= 0)
                        {
                            lprRes.Detected = false;
                        }
                        else
                        {
                            lprRes.Detected = true;
                        }

                        // Key lookups below are bounded by jpgDataLen and jpgStartPos, which
                        // limits them to this part's body. Area1 is checked before Area2.
                        string strKind = SaCamStdafx2.get_Item_ss2(strBody, "Area1.", jpgDataLen, jpgStartPos);

                        string strKind2 = SaCamStdafx2.get_Item_ss2(strBody, "Area2.", jpgDataLen, jpgStartPos);

                        if (!string.IsNullOrEmpty(strKind))
                        {
                            lprRes.Area = 1;
                            area = 1;
                        }
                        else if (!string.IsNullOrEmpty(strKind2))
                        {
                            lprRes.Area = 2;
                            area = 2;
                        }
                        else
                        {
                            // Neither prefix leaves lprRes.Area unset, and the local area that
                            // goes into the image name becomes 0.
                            area = 0;
                        }

                        plateindex = SaCamStdafx2.get_Item_ss2(strBody, "PlateCountID=", jpgDataLen, jpgStartPos);

                        if (!string.IsNullOrEmpty(plateindex))
                        {
                            // PlateCountID is stored as raw text, without decoding.
                            lprRes.PlateCountID = plateindex;
                        }

                        string pref = SaCamStdafx2.get_Item_ss2(strBody, "pref=", jpgDataLen, jpgStartPos);

                        if (!string.IsNullOrEmpty(pref))
                        {
                            // GetItem_ss2返回的字符串字与字之前会多加一个空格以及一个%，需要去掉之后才能根据%去转换编码
                            pref = pref.Replace(" ", "");
                            pref = pref.Replace("%", "");

                            // 还原出网络传输包的原始内容
                            if (pref.Length != 16)
                            {
                                lprRes.Pref = string.Empty;
                            }
                            else
                            {
                                byte[] target_area_prefecture = new byte[pref.Length / 2];
                                int byteIndex = 0;
                                for (int i = 0; i < pref.Length; i += 2)
                                {
                                    string plateNumAera2 = pref.Substring(i, 2);
                                    // Each two-digit pair is read as base 16, so a pair such as 8A
                                    // becomes the single byte 0x8A.
                                    target_area_prefecture[byteIndex] = System.Convert.ToByte(plateNumAera2, 16);
                                    ++byteIndex;
                                }
                                lprRes.Pref = System.Text.Encoding.GetEncoding("shift_jis").GetString(target_area_prefecture);
                            }
                        }

                        string num3 = SaCamStdafx2.get_Item_ss2(strBody, "3num=", jpgDataLen, jpgStartPos);

                        // Unlike pref and hira, 3num has no length check. An odd digit count makes
                        // the last Substring throw, and a non-hex pair makes Convert.ToByte throw,
                        // and both end the parse in the catch block.
                        if (!string.IsNullOrEmpty(num3))
                        {
                            num3 = num3.Replace(" ", "");
                            num3 = num3.Replace("%", "");

                            byte[] target_area_number_of_digits = new byte[num3.Length / 2];
                            int byteIndex = 0;

                            for (int i = 0; i < num3.Length; i += 2)
                            {
                                string shortPlateNumPart = num3.Substring(i, 2);
                                target_area_number_of_digits[byteIndex] = System.Convert.ToByte(shortPlateNumPart, 16);
                                ++byteIndex;
                            }
                            lprRes.ThreeNumber = System.Text.Encoding.GetEncoding("shift_jis").GetString(target_area_number_of_digits);
                        }


                        string hira = SaCamStdafx2.get_Item_ss2(strBody, "hira=", jpgDataLen, jpgStartPos);

                        if (!string.IsNullOrEmpty(hira))
                        {
                            hira = hira.Replace(" ", "");
                            hira = hira.Replace("%", "");
                            // The hiragana field must be exactly 4 hex digits, which is 2 bytes of
                            // Shift_JIS. Any other length leaves TypeHiragana empty.
                            if (hira.Length != 4)
                            {
                                lprRes.TypeHiragana = string.Empty;
                            }
                            else
                            {
                                byte[] target_area_plate_type = new byte[hira.Length / 2];
                                int byteIndex = 0;
                                for (int i = 0; i < hira.Length; i += 2)
                                {
                                    string shortPlateType = hira.Substring(i, 2);
                                    target_area_plate_type[byteIndex] = System.Convert.ToByte(shortPlateType, 16);
                                    ++byteIndex;
                                }
                                lprRes.TypeHiragana = System.Text.Encoding.GetEncoding("shift_jis").GetString(target_area_plate_type);
                            }
                        }

                        string num4 = SaCamStdafx2.get_Item_ss2(strBody, "4num=", jpgDataLen, jpgStartPos);

                        // 4num is decoded the same way as 3num, with no length check, so the same
                        // throw rules apply.
                        if (!string.IsNullOrEmpty(num4))
                        {
                            num4 = num4.Replace(" ", "");
                            num4 = num4.Replace("%", "");
                            byte[] target_area_number_of_digits2 = new byte[num4.Length / 2];
                            int byteIndex = 0;
                            for (int i = 0; i < num4.Length; i += 2)
                            {
                                string plateNum = num4.Substring(i, 2);
                                target_area_number_of_digits2[byteIndex] = System.Convert.ToByte(plateNum, 16);
                                ++byteIndex;
                            }
                            lprRes.FourNumber = System.Text.Encoding.GetEncoding("shift_jis").GetString(target_area_number_of_digits2);
                            // The decoded 4num also becomes the plate segment in the name of the
                            // image that follows this text part.
                            shortPlateNum = System.Text.Encoding.GetEncoding("shift_jis").GetString(target_area_number_of_digits2);
                        }

                        string type1 = SaCamStdafx2.get_Item_ss2(strBody, "type=", jpgDataLen, jpgStartPos);

                        if (!string.IsNullOrEmpty(type1))
                        {
                            lprRes.PlateType = type1;
                        }


                        string time_ = SaCamStdafx2.get_Item_ss2(strBody, "RecogTime=", jpgDataLen, jpgStartPos);
                        if (!string.IsNullOrEmpty(time_))
                        {
                            lprRes.RecogTime = time_;

                            // Separators are stripped to make a file name, so a value shaped like
                            // YYYY-MM-DDThh:mm:ss.fffZ becomes YYYYMMDD_hhmmssfff.
                            jpgFileName = lprRes.RecogTime.Replace("-", "");
                            jpgFileName = jpgFileName.Replace("T", "_");
                            jpgFileName = jpgFileName.Replace(":", "");
                            jpgFileName = jpgFileName.Replace(".", "");
                            jpgFileName = jpgFileName.Replace("Z", "");

                            // メソッド全体でtxtFileNameがNullのままだったら
                            if (IsFirst)
                            {
                                LprtxtFileName = jpgFileName;
                                IsFirst = false;
                            }
                        }

                        string left = SaCamStdafx2.get_Item_ss2(strBody, "plate_lpoint=", jpgDataLen, jpgStartPos);

                        if (!string.IsNullOrEmpty(left))
                        {
                            lprRes.Plate_Lpoint = left;
                        }

                        string right = SaCamStdafx2.get_Item_ss2(strBody, "plate_rpoint=", jpgDataLen, jpgStartPos);

                        if (!string.IsNullOrEmpty(right))
                        {
                            lprRes.Plate_Rpoint = right;
                        }

                        string level_lo = SaCamStdafx2.get_Item_ss2(strBody, "level_lo=", jpgDataLen, jpgStartPos);

                        if (!string.IsNullOrEmpty(level_lo))
                        {
                            lprRes.Level_Lo = level_lo;
                        }

                        string level_hi = SaCamStdafx2.get_Item_ss2(strBody, "level_hi=", jpgDataLen, jpgStartPos);
                        if (!string.IsNullOrEmpty(level_hi))
                        {
                            lprRes.Level_Hi = level_hi;
                        }


                        string score = SaCamStdafx2.get_Item_ss2(strBody, "score=", jpgDataLen, jpgStartPos);
                        if (!string.IsNullOrEmpty(score))
                        {
                            lprRes.Score = score;
                        }

                        // nDiv is reused, first for plate width and then for brightness span.
                        int nDiv = 0;

                        // Plate_WidthとBrightDiffを追加
                        if (!string.IsNullOrEmpty(right) && !string.IsNullOrEmpty(left))
                        {
                            string[] arrRight = right.Split(',');
                            string[] arrLeft = left.Split(',');

                            int rightX = 0;
                            int leftX = 0;

                            int.TryParse(arrRight[0], out rightX);
                            int.TryParse(arrLeft[0], out leftX);
                            // Width uses the first comma field of each corner, so a left point of
                            // 100,200 and a right point of 300,250 give 300 - 100 = 200. A field
                            // that does not parse counts as 0.
                            nDiv = rightX - leftX;
                            lprRes.Plate_Width = nDiv.ToString();
                        }

                        if (!string.IsNullOrEmpty(type1) && !string.IsNullOrEmpty(right) && !string.IsNullOrEmpty(left))
                        {
                            double XX;
                            double XX1;
                            double YY;
                            double YY1;
                            double XD;
                            double YD;
                            double atn;
                            // The angle needs both corner points; a type without them leaves Ppm empty.
                            string[] arrright = right.Split(',');
                            string[] arrleft = left.Split(',');
                            // Both corners at 0,0 (no plate position) give no angle.
                            if (right.Equals("0,0") && left.Equals("0,0"))
                            {
                                lprRes.Ppm = string.Empty;
                            }
                            else
                            {
                                XX = 0;
                                XX1 = 0;
                                YY = 0;
                                YY1 = 0;
                                double.TryParse(arrright[0], out XX);
                                double.TryParse(arrleft[0], out XX1);
                                // A point without a comma has no second field, so this index
                                // throws and the parse ends in the catch block.
                                double.TryParse(arrright[1], out YY);
                                double.TryParse(arrleft[1], out YY1);
                                XD = Math.Abs(XX - XX1);
                                YD = Math.Abs(YY - YY1);
                                // The angle is in whole degrees, truncated toward zero. With a
                                // left point of 100,200 and a right point of 300,250, XD=200 and
                                // YD=50, atan(0.25)=0.245 rad and 0.245 × 57.2958 ≈ 14.04, giving
                                // 14. When XD is 0 and YD is positive, the ratio is infinite and
                                // the result is 90.
                                atn = (int)((System.Math.Atan((YD / XD)) * 57.2958));
                                lprRes.Ppm = atn.ToString();
                            }
                        }

                        if (!string.IsNullOrEmpty(level_lo) && !string.IsNullOrEmpty(level_hi))
                        {
                            int lo = 0;
                            int hi = 0;

                            int.TryParse(level_lo, out lo);
                            int.TryParse(level_hi, out hi);

                            nDiv = hi - lo;
                            // For example, level_lo 30 and level_hi 180 give a BrightDiff of 150.
                            // Values that do not parse count as 0.
                            lprRes.BrightDiff = nDiv.ToString();
                        }

                        // エリアごとでメタ解析結果判断 エリアを誤認しないように trueかfalseかを判定する関数
                        if (m_CurArea1Status.Equals("1") && lprRes.Area == 1)
                        {
                            // A result is kept only when its area is enabled, with status "1", in
                            // the settings read at the top. A detected plate that IsInAreaA places
                            // inside the configured area, with AreaInX passed through, gets A. Any
                            // other result, detected or not, gets B.
                            if (lprRes.Detected)
                            {
                                if (IsInAreaA(m_CurArea1RecogareaLpoint, m_CurArea1RecogareaRpoint, lprRes.Plate_Lpoint, lprRes.Plate_Rpoint, AreaInX))
                                {
                                    lprRes.AreaIn = "A";
                                }
                                else
                                {
                                    lprRes.AreaIn = "B";
                                }
                            }
                            else
                            {
                                lprRes.AreaIn = "B";
                            }

                            // With no lastTime1 the result is always appended, and the next image
                            // attaches to the new last entry.
                            if (string.IsNullOrEmpty(lastTime1))
                            {
                                ListLprResult.Add(lprRes);
                                imgIndex = ListLprResult.Count - 1;
                            }
                            else
                            {
                                // When GetTimeSpan(lastTime1, RecogTime) is above 0, the result is
                                // appended. Otherwise an entry with the same RecogTime in Area 1
                                // is replaced, so a repeated result overwrites the listed one
                                // instead of adding a copy.
                                double time = GetTimeSpan(lastTime1, lprRes.RecogTime);
                                if (time > 0)
                                {
                                    ListLprResult.Add(lprRes);
                                    imgIndex = ListLprResult.Count - 1;
                                }
                                else
                                {
                                    bool bReplaced = false;
                                    // Searching from the end finds the most recent matching entry
                                    // first, and only that one is replaced.
                                    for (int i = ListLprResult.Count - 1; i >= 0; i--)
                                    {
                                        if (lprRes.RecogTime.Equals(ListLprResult[i].RecogTime) && ListLprResult[i].Area == 1)
                                        {
                                            ListLprResult[i] = lprRes;
                                            imgIndex = i;
                                            bReplaced = true;
                                            break;
                                        }
                                    }
                                    // When nothing matched, the result is appended and the next
                                    // image goes to it.
                                    if (!bReplaced)
                                    {
                                        ListLprResult.Add(lprRes);
                                        imgIndex = ListLprResult.Count - 1;
                                    }
                                }
                            }
                        }
                        else if (m_CurArea2Status.Equals("1") && lprRes.Area == 2)
                        {
                            // Area2 follows the same rules as Area1, but uses its own area
                            // corners, lastTime2, and only earlier entries whose Area is 2.
                            if (lprRes.Detected)
                            {
                                if (IsInAreaA(m_CurArea2RecogareaLpoint, m_CurArea2RecogareaRpoint, lprRes.Plate_Lpoint, lprRes.Plate_Rpoint, AreaInX))
                                {
                                    lprRes.AreaIn = "A";
                                }
                                else
                                {
                                    lprRes.AreaIn = "B";
                                }
                            }
                            else
                            {
                                lprRes.AreaIn = "B";
                            }


                            if (string.IsNullOrEmpty(lastTime2))
                            {
                                ListLprResult.Add(lprRes);
                                imgIndex = ListLprResult.Count - 1;
                            }
                            else
                            {
                                double time = GetTimeSpan(lastTime2, lprRes.RecogTime);
                                if (time > 0)
                                {
                                    ListLprResult.Add(lprRes);
                                    imgIndex = ListLprResult.Count - 1;
                                }
                                else
                                {
                                    bool bReplaced = false;
                                    for (int i = ListLprResult.Count - 1; i >= 0; i--)
                                    {
                                        if (lprRes.RecogTime.Equals(ListLprResult[i].RecogTime) && ListLprResult[i].Area == 2)
                                        {
                                            ListLprResult[i] = lprRes;
                                            imgIndex = i;
                                            bReplaced = true;
                                            break;
                                        }
                                    }
                                    if (!bReplaced)
                                    {
                                        ListLprResult.Add(lprRes);
                                        imgIndex = ListLprResult.Count - 1;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // 使用していないエリアの結果は保持しないので、続く画像も保存しない
                            jpgFileName = null;
                            imgIndex = -1;
                        }
                    }
                    else if (kindOfImage == 1 && 0 <= imgIndex && ListLprResult[imgIndex] != null)
                    {
                        ListLprResult[imgIndex].Jpeg = true;

                        if (!string.IsNullOrEmpty(savePath) && nBodyLength != 0 && jpgFileName != null)
                        {
                            FileStream writefs = null;
                            // The name combines the RecogTime-based name, the area and the 4num
                            // plate text, as in <time>_Area1_<plate>.jpeg, with characters that
                            // are invalid in file names replaced. A null plate number leaves the
                            // segment after the last underscore empty.
                            jpgWriteName = string.Format("{0}_Area{1}_{2}.jpeg", ToFileNamePart(jpgFileName), area, ToFileNamePart(shortPlateNum));
                            string workPath = savePath + "\\" + "JpegFiles";
                            if (!Directory.Exists(workPath))
                            {
                                Directory.CreateDirectory(workPath);
                            }
                            string writePath = workPath + "\\" + jpgWriteName;
                            writefs = new FileStream(writePath, FileMode.Create);
                            // The image bytes are copied from the raw buffer rather than from the
                            // decoded text, starting at phraseStart + jpgDataLen and running for
                            // nBodyLength bytes.
                            writefs.Write(resData, phraseStart + jpgDataLen, nBodyLength);
                            writefs.Close();
                            string n = "\\";
                            // JpegSavePath is relative to savePath, unlike writePath, which
                            // includes savePath.
                            ListLprResult[imgIndex].JpegSavePath = n + "JpegFiles" + n + jpgWriteName;
                            // Clearing jpgFileName means only the first image after a text part is
                            // written. Later images still set Jpeg but are skipped.
                            jpgFileName = null;
                        }
                    }

                    // countbuf shrinks by the same step, so phraseStart + countbuf stays equal to
                    // resData.Length and the next decode stays inside the buffer.
                    phraseStart = jpgStartPos + phraseStart;
                    countbuf = countbuf - jpgStartPos;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged only when the shared log exists. The result is then
                // false unless the finally block writes the .dat.
                if (null != SharedInstance.AppLog)
                {
                    Lorvolin.Bus.AdminConsole.AcCommon.SharedInstance.AppLog.Write(ex.ToString());
                }
                LprFlg = false;
            }
            finally
            {
                if (isSaveDat)
                {
                    // The .dat holds the whole raw response and is written even after an exception
                    // or an early return false inside the try block. It is named from the first
                    // RecogTime, and when none was seen the name is just .dat.
                    string lastTxtFileName = string.Format("{0}.dat", ToFileNamePart(LprtxtFileName));
                    if (!Directory.Exists(savePath))
                    {
                        Directory.CreateDirectory(savePath);
                    }
                    fs = new FileStream(savePath + "\\" + lastTxtFileName, FileMode.Create);

                    fs.Write(resData, 0, resData.Length);
                    fs.Flush();
                    fs.Close();

                    // Only this write sets the flag to true, so without isSaveDat the method
                    // returns false even after a complete parse.
                    LprFlg = true;
                }
            }
            return LprFlg;
        }

        // ファイル名に使用できない文字を '_' に置き換える
        private static string ToFileNamePart(string value)
        {
            // null stays null, so a caller that formats it into a name gets an empty segment.
            if (value == null)
            {
                return null;
            }
            char[] invalid = Path.GetInvalidFileNameChars();
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                // Each invalid character becomes one underscore and valid ones are kept, so the
                // length is unchanged. For example, a/b becomes a_b.
                sb.Append(Array.IndexOf(invalid, c) >= 0 ? '_' : c);
            }
            return sb.ToString();
        }

        // LPR設定エリアjpeg取得
        // 引数変更対応
        public int GetSettingAreaJpeg(IPAddress iPAddr,
            int nHttpPortNo,
            string strUserName,
            string strPassword,
            int nLprResultNum,
            bool bHttps)
        {
            int nRet = 0;
            string stResult = null;

            // 処理時間計測結果出力
            DateTime dt = DateTime.Now;
            string sText = "NG";

            try
            {
                // A new protocol object is built for each call, with send and receive timeouts
                // taken from the upload CGI settings.
                ProtocolHttp protocol = new Lorvolin.Bus.AdminConsole.AcProtocol.ProtocolHttp(iPAddr, nHttpPortNo, strUserName, strPassword);
                protocol.TimeoutSend = GetTimeoutUploadCgi(eCommTyps.Send);
                protocol.TimeoutRecv = GetTimeoutUploadCgi(eCommTyps.Recv);
                if (bHttps == true)
                {
                    // For HTTPS the host address is set as text built from the IP address bytes.
                    protocol.HostAddressHttps = ConvertIp.ToString(iPAddr.GetAddressBytes());
                }

                // CGI呼び出し
                string senddataToAdamApp_appDataSetStr = "{appMethod:get_setting_area_jpeg}";
                // The method name gets an extra pair of braces, is UTF-8 encoded and is then
                // Base64 encoded into s_appData, so the payload before encoding reads
                // {{appMethod:get_setting_area_jpeg}}.
                string senddataToAdamApp_appDataStr = "{" + senddataToAdamApp_appDataSetStr + "}";
                byte[] byteArray = Encoding.UTF8.GetBytes(senddataToAdamApp_appDataStr);
                string senddataToAdamApp_appData = Convert.ToBase64String(byteArray);
                string cgiParam = "/cgi-bin/adam.cgi?methodName=sendDataToAdamApplication&appName=NumCatchApp&s_appDataType=0&s_appData=" + senddataToAdamApp_appData;
                WebResult result = protocol.HttpGet(cgiParam, StdProtocolCommon.ResponseTypes.Byte, bHttps);

                // ヘッダー格納領域用
                string[] headersKeyCollection = null;

                if (result.Headers != null)
                {
                    // Headerを全てKey-ValueのString配列に変換してHeader格納領域に格納
                    headersKeyCollection = result.Headers.AllKeys;
                }
                byte[] jsonResult = result.ResponseByteArray;
                int statusCode = result.StatusCode;

                // protocol.HttpGet中で想定外HTTPステータスの場合はAdminConsoleException発生
                if (protocol.IsSuccess(statusCode) == false)
                {
                    // A timeout, a 403 and any other failed status each write a log line and map
                    // to their own camera error code. m_SettingAreaJpeg keeps its previous value
                    // in every failure case.
                    switch (statusCode)
                    {
                        case (int)WebResult.HttpStatus.RequestTimeout:
                        case (int)WebResult.HttpStatus.GatewayTimeout:
                            SharedInstance.AppLog.Write(String.Format("CGI TimeOut Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                protocol.UriText, "/cgi-bin/reg_admin", string.Empty, statusCode, stResult, protocol.LastOsError));
                            nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_ERR_CAM, DeviceCtrl.DLL_MINERR_CAM_TIMEOUT_CGI);

                            break;

                        case 403:
                            SharedInstance.AppLog.Write(String.Format("CGI Forbidden Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                protocol.UriText, "/cgi-bin/reg_admin", string.Empty, 403, stResult, protocol.LastOsError));
                            nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_ERR_CAM, DeviceCtrl.DLL_MINERR_CAM_HTTP_FORBIDDEN);
                            break;

                        default:
                            SharedInstance.AppLog.Write(String.Format("CGI Err: Uri:{0:s} cgi:{1:s} cgiParm:{2:s} httpState:{3:d} httpRes:{4:s} .NetErrText{5:s}",
                                protocol.UriText, "/cgi-bin/reg_admin", string.Empty, statusCode, stResult, protocol.LastOsError));
                            nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_ERR_CAM, DeviceCtrl.DLL_MINERR_CAM_ANALYZE_INVALID);
                            break;
                    }
                }
                else
                {
                    // On success the raw response bytes are stored as received, and the return
                    // code is built from 200 and 0.
                    m_SettingAreaJpeg = jsonResult;
                    nRet = DeviceCtrl.MakeDllRetCode(200, 0);
                }
            }
            catch (AdminConsoleException ex_)
            {
                WriteAppLog(ex_);
                // The exception's own error code is returned. The finally block still runs first
                // and writes the timing line.
                nRet = ex_.ErrorCode;
                return nRet;
            }
            catch (Exception ex_)
            {
                WriteAppLog(ex_);
                // Any other exception maps to the camera's internal error code.
                nRet = DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_ERR_CAM, DeviceCtrl.DLL_MINERR_CAM_INTERNAL);
            }
            finally
            {
                // 戻り値が正常系の場合のみOKとする
                if (true == IsSuccess(nRet))
                {
                    // The timing line shows OK only when IsSuccess accepts nRet. It goes through
                    // Debug.WriteLine, so it appears only in builds with DEBUG defined.
                    sText = "OK";
                }

                // 処理時間計測
                TimeSpan ts = DateTime.Now - dt;
                Debug.WriteLine(string.Format("【所要時間】識別結果取得: {0}秒 IPv4Address:{1} 結果:{2}", ts.TotalSeconds, ConvertIp.ToString(iPAddr.GetAddressBytes()), sText));
            }

            return nRet;
        }

        /// <summary>
        /// Walks the same part layout as LprResultAnalysis but only saves images, writing each JPEG
        /// part to savePath\strFileName.jpeg. It returns true when the walk ends, including when a
        /// part lacks headers, and false on a null buffer, a missing type or length value, or an
        /// exception.
        /// </summary>
        public bool SettingAreaJpegAnalysis(byte[] resData, string savePath, string strFileName)
        {
            if (resData == null)
            {
                return false;
            }
            int countbuf = resData.Length;
            string strTextFileName = string.Empty;
            string strBody = null;
            string strSettingArea1 = "Area1.";
            string strSettingArea2 = "Area2.";
            int flag = 0;

            string szContentType = "Content-Type:";
            string szContentLength = "Content-length:";
            string szCrLf = "\r\n";

            int addResult = 0;                  // 前方文字列と後方文字列の連結文字数

            // Content-XXX:から次のContent-XXX:までが１組？
            int kindOfImage = -1;               // Content-Typeタグの画像の種類

            int jpgDataLen = 0;                 // 画像判定のための文字列長を格納
            int jpgStartPos = 0;                // 次ヘッダ探索のための解析開始位置 画像データ本体の文字列長を格納
            int bodyStartPos = 0;               // Body部開始位置（空行後の位置）

            bool LprFlg = false;                // LPR処理結果フラグ
            LprResultInfo lprRes = null;        // 格納先のリスト

            try
            {
                int phraseStart = 0;                // 解析開始位置
                while (phraseStart < resData.Length)
                {
                    // 無条件で画像バイナリも含めてテキストにする。
                    strBody = Encoding.UTF8.GetString(resData, phraseStart, countbuf);

                    // 解析桁数増加によりメソッド内で<see cref="LprResultInfo"/>のインスタンス化を行う
                    lprRes = new LprResultInfo();

                    // テキストオブジェクト毎のContentTypeを探す。
                    bodyStartPos = strBody.IndexOf(szContentType, 0);
                    if (bodyStartPos < 0)
                    {
                        // ContentTypeデータがない場合、異常終了
                        break;
                    }

                    string type = SaCamStdafx2.get_Item_ss2(strBody, szContentType, bodyStartPos, strBody.Length);
                    if (type == null)
                    {
                        return false;
                    }

                    // metaデータが内包する画像タイプを特定する。
                    if (type.Trim().CompareTo("text/plain") == 0)
                    {
                        kindOfImage = 0;
                    }
                    else if (type.Trim().CompareTo("image/jpeg") == 0)
                    {
                        kindOfImage = 1;
                    }

                    // テキストオブジェクト毎のContentLengthを探す。
                    bodyStartPos = strBody.IndexOf(szContentLength, 0);
                    if (bodyStartPos < 0)
                    {
                        // ContentLengthデータがない場合、異常終了
                        break;
                    }

                    string strBodyLength = SaCamStdafx2.get_Item_ss2(strBody, szContentLength, bodyStartPos, strBody.Length);
                    if (strBodyLength == null)
                    {
                        return false;
                    }

                    // 解析した文字列 'strBodyLength' を数値に変換する。
                    int nBodyLength = 0;
                    int.TryParse(strBodyLength, out nBodyLength);

                    addResult = szCrLf.Length + strBodyLength.Length;
                    jpgDataLen = szContentLength.Length + addResult + bodyStartPos;
                    // The same offset arithmetic as in LprResultAnalysis: the body begins right
                    // after the length digits and one CRLF, and jpgStartPos is the start of the
                    // next part.
                    jpgStartPos = nBodyLength + jpgDataLen;

                    if (kindOfImage == 0)
                    {
                        // textタイプのLPR識別結果からエリアを判定する
                        string strKind = SaCamStdafx2.get_Item_ss2(strBody, strSettingArea1, jpgDataLen, jpgStartPos);
                        string strKind2 = SaCamStdafx2.get_Item_ss2(strBody, strSettingArea2, jpgDataLen, jpgStartPos);
                        if (!string.IsNullOrEmpty(strKind))
                        {
                            lprRes.Area = 1;
                            flag = 1;
                        }
                        else if (!string.IsNullOrEmpty(strKind2))
                        {
                            lprRes.Area = 2;
                            flag = 2;
                        }
                        else
                        {
                            flag = 0;
                        }
                    }
                    else if (kindOfImage == 1 && (!string.IsNullOrEmpty(savePath)) && (nBodyLength != 0))
                    {
                        FileStream writefs = null;
                        // ディレクトリが存在しなければ作成
                        if (!Directory.Exists(savePath))
                        {
                            Directory.CreateDirectory(savePath);
                        }

                        strTextFileName = string.Format("{0}.jpeg", strFileName);
                        string writePath = savePath + "\\" + strTextFileName;

                        writefs = new FileStream(writePath, FileMode.Create);

                        // The bytes come from the raw buffer at phraseStart + jpgDataLen, not from
                        // the decoded text.
                        writefs.Write(resData, phraseStart + jpgDataLen, nBodyLength);
                        writefs.Close();
                    }

                    // phraseStart + countbuf stays equal to resData.Length, and the loop ends once
                    // phraseStart reaches or passes the buffer's end.
                    phraseStart = jpgStartPos + phraseStart;
                    countbuf = countbuf - jpgStartPos;
                }
                // Reaching this line means the walk finished, either by using up the buffer or by
                // a part without the headers.
                LprFlg = true;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                // The exception is logged through WriteAppLog, and false is returned. Any image
                // already written stays on disk.
                LprFlg = false;
            }
            return LprFlg;
        }

    }
}
