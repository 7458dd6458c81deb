/*
 * Reads sections out of the byte image of a pcs file and pushes settings to a camera. Bytes 4 to
 * 27 of the image hold three pairs of big-endian 32-bit offset and length: one for the network
 * part, one for the device setting text and one for the camera EVR entries. Each Get...FromPCSFile
 * method decodes one pair and then copies or parses its section, returns a code built by
 * MakeDllRetCode, and writes its elapsed time to the debug output. SDCardChangeCamera copies a
 * saved .dat file under a model-based name and asks the camera over HTTP to back up its settings.
 * UserAuthenticationProc sends the camera's CGI table in two rounds around a switch of the shared
 * m_protocolHttp connection to the newly read admin account, and CreateCGIText splits a format
 * from m_CgiNameTable into CGI name and parameters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Diagnostics;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    /// <summary>
    /// カメラクラス
    /// </summary>
    public partial class CamCtrl : DeviceCtrl
    {
        /// ************************************************************* <summary>
        /// GetSystemcfgFromPCSFile
        /// pcsファイルからネットワーク部設定を取得します。
        /// </summary>
        /// <param name="originalData">Byte配列Instance</param>
        /// <param name="getsyscfgData">ネットワーク部byte配列Instance</param>
        /// <param name="intFileVer">ファイルバー</param>
        /// <returns>DLL ERROR CODE</returns>
        /// <remarks>
        /// 
        /// </remarks>
        /// **************************************************************
        protected int GetSystemcfgFromPCSFile(ref byte[] originalData, ref byte[] getsyscfgData, int intFileVer)
        {
            int retCode = 0;
            // Captured before parsing so the finally block can report how long the whole
            // extraction took, whichever path leaves the method.
            DateTime dtStart = DateTime.Now;
            int intSystemcfgOffset = 0;
            int cnt = 0;
            int index = 0;
            int val1 = 0;
            int val2 = 0;
            int val3 = 0;
            int val4 = 0;
            int vala1 = 0;
            int vala2 = 0;
            int vala3 = 0;
            int vala4 = 0;
            int intSystemcfgLen = 0;
            string strStopWatch;

            index = 0;

            #region "解析処理"
            try
            {
                #region "systemcfg情報の取得"

                #region "4バイト目の取得"
                // Bytes 4 to 7 hold the network section offset, most significant byte first. A
                // byte's decimal text always parses, so each value read here lies in 0..255.
                byte bt = originalData[4];
                if (!int.TryParse(bt.ToString(), out val1))
                {
                    retCode = MakeDllRetCode(7023, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion

                #region "5バイト目の取得"
                byte bt1 = originalData[5];
                if (!int.TryParse(bt1.ToString(), out val2))
                {

                    retCode = MakeDllRetCode(7023, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion


                #region "6バイト目の取得"
                byte bt2 = originalData[6];
                if (!int.TryParse(bt2.ToString(), out val3))
                {

                    retCode = MakeDllRetCode(7023, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion

                #region "7バイト目の取得"
                byte bt3 = originalData[7];
                if (!int.TryParse(bt3.ToString(), out val4))
                {
                    retCode = MakeDllRetCode(7023, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion

                // Big-endian combine, for example bytes 00 00 01 2C give ((0*256+0)*256+1)*256+44
                // = 300. A first byte of 128 or more does not fit a positive int, and the sign
                // test below rejects any negative result.
                intSystemcfgOffset = ((((val1 * 256) + val2) * 256) + val3) * 256 + val4;

                #region "8バイト目の取得"
                byte bt4 = originalData[8];
                if (!int.TryParse(bt4.ToString(), out vala1))
                {
                    retCode = MakeDllRetCode(7023, 5034);
                    throw new AdminConsoleException(retCode);

                }
                #endregion

                #region "9バイト目の取得"
                byte bt5 = originalData[9];
                if (!int.TryParse(bt5.ToString(), out vala2))
                {
                    retCode = MakeDllRetCode(7023, 5034);
                    throw new AdminConsoleException(retCode);

                }
                #endregion

                #region "10バイト目の取得"
                byte bt6 = originalData[10];
                if (!int.TryParse(bt6.ToString(), out vala3))
                {
                    retCode = MakeDllRetCode(7023, 5034);
                    throw new AdminConsoleException(retCode);


                }
                #endregion

                #region "11バイト目の取得"
                byte bt7 = originalData[11];
                if (!int.TryParse(bt7.ToString(), out vala4))
                {

                    retCode = MakeDllRetCode(7023, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion


                // Bytes 8 to 11 give the section length in the same big-endian form as the offset.
                intSystemcfgLen = ((((vala1 * 256) + vala2) * 256) + vala3) * 256 + vala4;

                #region "ネットワーク部設定のデータがある場合"
                // A zero offset or a zero length means the file has no network part. That case
                // skips this block and reaches the error at the end of the try, so a missing
                // network section counts as failure, unlike the setting text and EVR sections.
                if (0 != intSystemcfgOffset && 0 != intSystemcfgLen)
                {
                    // The sum is taken as long so a large offset plus a large length cannot wrap
                    // around and slip past the test. For example, offset 300 and length 64 need an
                    // image of at least 364 bytes.
                    if (0 > intSystemcfgOffset || 0 > intSystemcfgLen ||
                        (long)intSystemcfgOffset + intSystemcfgLen > originalData.Length)
                    {
                        retCode = MakeDllRetCode(7023, 5034);
                        throw new AdminConsoleException(retCode);
                    }
                    // A new array of exactly the section length replaces whatever the caller's
                    // reference held. It is filled from index 0 while cnt walks the source range.
                    getsyscfgData = new byte[intSystemcfgLen];
                    // Copies the half-open range [offset, offset+length). With offset 300 and
                    // length 64, source bytes 300 to 363 become result bytes 0 to 63.
                    for (cnt = intSystemcfgOffset; cnt < (intSystemcfgLen + intSystemcfgOffset); cnt++)
                    { getsyscfgData[index++] = originalData[cnt]; }	//ネットワーク部設定情報
                    retCode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                    return retCode;
                }
                #endregion

                #endregion

                // Reached only when the offset or the length is zero.
                retCode = MakeDllRetCode(7023, 5034);
                throw new AdminConsoleException(retCode);
            }
            #endregion

            #region "例外処理"
            catch (AdminConsoleException ex)
            {
                // The 7023/5034 code thrown above is logged and then replaced by 5006/5002.
                // Callers therefore see only that generic code, and control falls through to the
                // final return.
                WriteAppLog(ex);
                retCode = MakeDllRetCode(5006, 5002);
            }
            catch (Exception ex)
            {
                // Covers runtime faults such as an image shorter than 12 bytes, which makes the
                // header reads throw. These are reported with the same 5006/5002 code.
                WriteAppLog(ex);
                retCode = MakeDllRetCode(5006, 5002);
                return retCode;
            }
            #endregion
            finally
            {
                string resultVal;
                // This block also runs after the returns inside the try. retCode is assigned
                // before each return, so the OK/NG label matches the value handed back.
                if (true == IsSuccess(retCode))
                {
                    resultVal = "OK";
                }
                else
                {
                    resultVal = "NG";
                }
                TimeSpan tsStopWatch = DateTime.Now - dtStart;
                strStopWatch = string.Format("【所要時間】ネットワーク部設定取得処理: {0}秒 結果:{1}", tsStopWatch.TotalSeconds, resultVal);
                System.Diagnostics.Debug.WriteLine(strStopWatch);
            }
            return retCode;
        }


        /// ************************************************************* <summary>
        /// GetSetdataFromPCSFile
        /// pcsファイルから機器の設定を取得します。
        /// </summary>
        /// <param name="originalData">Byte配列Instance</param>
        /// <param name="strSetData">機器Data</param>
        /// <param name="intFileVer">ファイルバー</param>
        /// <returns>DLL ERROR CODE</returns>
        /// <remarks>
        /// 
        /// </remarks>
        /// **************************************************************
        protected int GetSetdataFromPCSFile(ref byte[] originalData, ref string strSetData, int intFileVer)
        {
            int retCode = 0;
            DateTime dtStart = DateTime.Now;
            string strStopWatch;
            int setdataOffset = 0;
            Encoding enc = Encoding.UTF8;
            int val1 = 0;
            int val2 = 0;
            int val3 = 0;
            int val4 = 0;
            int vala1 = 0;
            int vala2 = 0;
            int vala3 = 0;
            int vala4 = 0;
            string s_Setdata;
            int setdataLen = 0;

            // Same header scheme as the network section, but reads bytes 12 to 19 and reports
            // 7024/5034 for its own failures before they are mapped to 5006/5002.
            try
            {
                #region "12バイト目の取得"
                byte bt12 = originalData[12];
                if (!int.TryParse(bt12.ToString(), out val1))
                {
                    retCode = MakeDllRetCode(7024, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion

                #region "13バイト目の取得"
                byte bt13 = originalData[13];
                if (!int.TryParse(bt13.ToString(), out val2))
                {

                    retCode = MakeDllRetCode(7024, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion

                #region "14バイト目の取得"
                byte bt14 = originalData[14];
                if (!int.TryParse(bt14.ToString(), out val3))
                {

                    retCode = MakeDllRetCode(7024, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion

                #region "15バイト目の取得"
                byte bt15 = originalData[15];
                if (!int.TryParse(bt15.ToString(), out val4))
                {
                    retCode = MakeDllRetCode(7024, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion
                // Setting text offset, big-endian from bytes 12 to 15. For example, 00 00 02 00
                // gives 512.
                setdataOffset = (((val1 * 256) + val2) * 256 + val3) * 256 + val4;

                #region "16バイト目の取得"
                byte bt16 = originalData[16];
                if (!int.TryParse(bt16.ToString(), out vala1))
                {
                    retCode = MakeDllRetCode(7024, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion

                #region "17バイト目の取得"
                byte bt17 = originalData[17];
                if (!int.TryParse(bt17.ToString(), out vala2))
                {

                    retCode = MakeDllRetCode(7024, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion

                #region "18バイト目の取得"
                byte bt18 = originalData[18];
                if (!int.TryParse(bt18.ToString(), out vala3))
                {
                    retCode = MakeDllRetCode(7024, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion

                #region "19バイト目の取得"
                byte bt19 = originalData[19];
                if (!int.TryParse(bt19.ToString(), out vala4))
                {
                    retCode = MakeDllRetCode(7024, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion
                // Setting text length from bytes 16 to 19.
                setdataLen = (((vala1 * 256) + vala2) * 256 + vala3) * 256 + vala4;

                // The section is decoded only when both values are nonzero. Otherwise the else
                // branch reports success and leaves strSetData unchanged, so an absent setting
                // block is not an error.
                if (0 != setdataOffset && 0 != setdataLen)
                {
                    // The same bounds rule as the network section: the whole byte range must lie
                    // inside the image before decoding.
                    if (0 > setdataOffset || 0 > setdataLen ||
                        (long)setdataOffset + setdataLen > originalData.Length)
                    {
                        retCode = MakeDllRetCode(7024, 5034);
                        throw new AdminConsoleException(retCode);
                    }
                    // The section bytes are decoded as UTF-8 text. For example, offset 512 and
                    // length 40 decode bytes 512 to 551.
                    s_Setdata = enc.GetString(originalData, setdataOffset, setdataLen);
                    // An empty decoded string is treated as a format error, like an out-of-range
                    // header.
                    if (string.IsNullOrEmpty(s_Setdata))
                    {
                        retCode = MakeDllRetCode(7024, 5034);
                        throw new AdminConsoleException(retCode);
                    }

                    // The caller's string is assigned only after decoding succeeds, so a failure
                    // leaves its earlier value in place.
                    strSetData = s_Setdata;
                    retCode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                    return retCode;
                }
                else
                {
                    retCode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                    return retCode;
                }
            }
            #region "例外処理"
            catch (AdminConsoleException ex)
            {
                // As in the network method, the 7024/5034 detail is logged and then replaced by
                // 5006/5002 in the value returned.
                WriteAppLog(ex);
                retCode = MakeDllRetCode(5006, 5002);
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                retCode = MakeDllRetCode(5006, 5002);
                return retCode;
            }
            #endregion
            finally
            {
                string resultVal;
                if (true == IsSuccess(retCode))
                {
                    resultVal = "OK";
                }
                else
                {
                    resultVal = "NG";
                }
                TimeSpan tsStopWatch = DateTime.Now - dtStart;
                strStopWatch = string.Format("【所要時間】ネットワーク部設定取得処理: {0}秒 結果:{1}", tsStopWatch.TotalSeconds, resultVal);
                System.Diagnostics.Debug.WriteLine(strStopWatch);
            }
            return retCode;
        }

        /// ************************************************************* <summary>
        /// GetCamEvrFromPCSFile
        /// pcsファイルからカメラ部EVR設定を取得します。
        /// </summary>
        /// <param name="originalData">Byte配列Instance</param>
        /// <param name="idataNum">pcsファイルEVR部 データ数</param>
        /// <param name="strEEPROM">pcsファイルEVR部 strEEPROMData配列サイズ</param>
        /// <param name="strByte">byteDataサイズ</param>
        /// <param name="strCamEvr">camEVRData</param>
        /// <param name="intFileVer">ファイルバー</param>
        /// <returns>DLL ERROR CODE</returns>
        /// <remarks>
        /// 
        /// </remarks>
        /// **************************************************************
        protected int GetCamEvrFromPCSFile(ref byte[] originalData, ref int idataNum, ref string[] strEEPROM, ref string[] strByte, ref string[] strCamEvr, int intFileVer)
        {
            int retCode = 0;
            DateTime dtStart = DateTime.Now;
            string strStopWatch;
            int cnt1 = 0;
            Encoding enc = Encoding.UTF8;
            int val1 = 0;
            int val2 = 0;
            int val3 = 0;
            int val4 = 0;
            int vala1 = 0;
            int vala2 = 0;
            int val5 = 0;
            int val6 = 0;
            int returnVal;
            string returnStrVal;
            int camevrOffst;
            int camevrLen;

            #region "ローカル変数"
            int entryAddr = 0;
            int dataCount = 0;
            #endregion

            #region "解析処理"
            try
            {
                #region "20バイト目の取得"
                // Bytes 20 to 23 hold the EVR section offset, combined big-endian as in the other
                // sections.
                byte bt20 = originalData[20];
                if (!int.TryParse(bt20.ToString(), out val1))
                {
                    retCode = MakeDllRetCode(7025, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion

                #region "21バイト目の取得"
                byte bt21 = originalData[21];
                if (!int.TryParse(bt21.ToString(), out val2))
                {
                    retCode = MakeDllRetCode(7025, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion

                #region "22バイト目の取得"
                byte bt22 = originalData[22];
                if (!int.TryParse(bt22.ToString(), out val3))
                {

                    retCode = MakeDllRetCode(7025, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion

                #region "23バイト目の取得"
                byte bt23 = originalData[23];
                if (!int.TryParse(bt23.ToString(), out val4))
                {
                    retCode = MakeDllRetCode(7025, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion
                camevrOffst = (((val1 * 256) + val2) * 256 + val3) * 256 + val4;

                #region "24バイト目の取得"
                byte bt24 = originalData[24];
                if (!int.TryParse(bt24.ToString(), out vala1))
                {
                    retCode = MakeDllRetCode(7025, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion

                #region "25バイト目の取得"
                byte bt25 = originalData[25];
                if (!int.TryParse(bt25.ToString(), out vala2))
                {

                    retCode = MakeDllRetCode(7025, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion

                #region "26バイト目の取得"
                byte bt26 = originalData[26];
                if (!int.TryParse(bt26.ToString(), out val5))
                {
                    retCode = MakeDllRetCode(7025, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion

                #region "27バイト目の取得"
                byte bt27 = originalData[27];
                if (!int.TryParse(bt27.ToString(), out val6))
                {
                    retCode = MakeDllRetCode(7025, 5034);
                    throw new AdminConsoleException(retCode);
                }
                #endregion
                // The length comes from bytes 24 to 27. vala1 and vala2 hold the upper two bytes
                // here and are reused below for the entry count, so their values must not be
                // relied on after this line.
                camevrLen = (((vala1 * 256) + vala2) * 256 + val5) * 256 + val6;

                // Parsing starts only when both the offset and the length are nonzero. Otherwise
                // the method reports success and leaves idataNum and the three arrays as the
                // caller passed them.
                if (0 != camevrOffst && 0 != camevrLen)
                {
                    // Reset so that a failure while reading the count never leaves the caller's
                    // earlier count in place.
                    idataNum = 0;
                    // The file version selects the count width. Any version other than 1 stores a
                    // two-byte big-endian count at the section offset; version 1 stores a single
                    // byte.
                    if (intFileVer != 1)
                    {
                        #region "camevrOffstバイト目の取得"
                        byte btoffst = originalData[camevrOffst];
                        if (!int.TryParse(btoffst.ToString(), out vala1))
                        {
                            retCode = MakeDllRetCode(7025, 5034);
                            throw new AdminConsoleException(retCode);
                        }
                        #endregion

                        #region "camevrOffst1バイト目の取得"
                        byte btoffst1 = originalData[camevrOffst + 1];
                        if (!int.TryParse(btoffst1.ToString(), out vala2))
                        {
                            retCode = MakeDllRetCode(7025, 5034);
                            throw new AdminConsoleException(retCode);
                        }
                        #endregion
                        // For example, the count bytes 00 03 give three entries, and the first
                        // entry then starts at offset + 2.
                        idataNum = (vala1 * 256) + vala2;
                    }
                    else
                    {
                        #region "camevrOffstバイト目の取得"
                        // In version 1 the count is the one byte at the offset, so at most 255
                        // entries, and the first entry follows at offset + 1.
                        byte btoffst = originalData[camevrOffst];
                        if (!int.TryParse(btoffst.ToString(), out idataNum))
                        {
                            retCode = MakeDllRetCode(7025, 5034);
                            throw new AdminConsoleException(retCode);
                        }
                        #endregion
                    }

                    dataCount = idataNum;
                    // A zero count succeeds at once without allocating arrays, so the caller's
                    // arrays stay as they were.
                    if (dataCount == 0)
                    {
                        retCode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                        return retCode;
                    }
                    else
                    {
                        // entryAddr skips the count field, whose width was chosen by the version
                        // test above.
                        if (intFileVer != 1)
                        { entryAddr = camevrOffst + 2; }
                        else
                        { entryAddr = camevrOffst + 1; }

                        #region "EEPROMのデータ数取得処理"
                        int eListcount = 0;
                        int val10 = 0;
                        int val20 = 0;
                        int wLength = 0;

                        // All three arrays get one slot per entry and are filled in step with the
                        // same index cnt1.
                        strEEPROM = new string[dataCount];
                        strByte = new string[idataNum];
                        strCamEvr = new string[idataNum];

                        // Each entry is a two-byte big-endian address, then a one-byte length,
                        // then twice that many bytes of text. entryAddr advances through these
                        // fields in that order.
                        for (cnt1 = 0; cnt1 < idataNum; cnt1++)
                        {
                            // Reading past the end of the image throws here or below. The generic
                            // catch turns that into 5006/5002.
                            byte btDatanum = originalData[entryAddr];
                            if (!int.TryParse(btDatanum.ToString(), out val10))
                            {

                                retCode = MakeDllRetCode(7025, 5034);
                                throw new AdminConsoleException(retCode);
                            }
                            entryAddr++;

                            byte btDatanum2 = originalData[entryAddr];
                            if (!int.TryParse(btDatanum2.ToString(), out val20))
                            {
                                retCode = MakeDllRetCode(7025, 5034);
                                throw new AdminConsoleException(retCode);
                            }
                            entryAddr++;

                            // For example, address bytes 01 2A give 298.
                            eListcount = val10 * 256 + val20;
                            returnVal = eListcount;
                            // Stored as uppercase hex padded to four digits, so 298 becomes
                            // "012A". A two-byte value never exceeds four digits.
                            strEEPROM[cnt1] = returnVal.ToString("X").PadLeft(4, '0');

                            // The single length byte counts units that each take two bytes of text
                            // in the file.
                            byte bytelen = originalData[entryAddr];
                            if (!int.TryParse(bytelen.ToString(), out wLength))
                            {
                                retCode = MakeDllRetCode(7025, 5034);
                                throw new AdminConsoleException(retCode);
                            }
                            entryAddr++;
                            returnVal = wLength;
                            // Stored as two-digit hex, so a length of 3 becomes "03".
                            strByte[cnt1] = returnVal.ToString("X").PadLeft(2, '0');

                            #region "EVR_DATA"
                            // Reads wLength * 2 bytes, written as wLength << 1. For example, a
                            // length of 3 decodes the next six bytes as UTF-8.
                            returnStrVal = enc.GetString(originalData, entryAddr, wLength << 1);

                            // A zero length decodes nothing and yields an empty string, which is
                            // reported as a format error.
                            if (string.IsNullOrEmpty(returnStrVal))
                            {
                                retCode = MakeDllRetCode(7025, 5034);
                                throw new AdminConsoleException(retCode);
                            }
                            strCamEvr[cnt1] = returnStrVal;
                            #endregion
                            // Steps past the text just read. With the first entry at 102 and a
                            // length of 3, the header takes bytes 102 to 104 and the text bytes
                            // 105 to 110, so the next entry starts at 111.
                            entryAddr = wLength * 2 + entryAddr;
                        }
                        #endregion

                        retCode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                        return retCode;
                    }
                }
                else
                {
                    // A zero offset or length means no EVR section. This counts as success,
                    // matching the setting text method.
                    retCode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                    return retCode;
                }
            }
            #endregion
            #region "例外処理"
            catch (AdminConsoleException ex)
            {
                // The 7025/5034 detail is logged and the caller receives 5006/5002. The arrays may
                // already be partly filled at this point.
                WriteAppLog(ex);
                retCode = MakeDllRetCode(5006, 5002);
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                retCode = MakeDllRetCode(5006, 5002);
                return retCode;
            }
            #endregion
            finally
            {
                string resultVal;
                if (true == IsSuccess(retCode))
                {
                    resultVal = "OK";
                }
                else
                {
                    resultVal = "NG";
                }
                TimeSpan tsStopWatch = System.DateTime.Now - dtStart;
                strStopWatch = string.Format("【所要時間】カメラ部設定取得処理: {0}秒 結果:{1}", tsStopWatch.TotalSeconds, resultVal);
                Debug.WriteLine(strStopWatch);
            }

            return retCode;
        }

        /// ************************************************************* <summary>
        /// UploadCamEvr2
        /// EEPROM設定値のアップロード実行2
        /// </summary>
        /// <param name="ipAddr">通信先IPAddress</param>
        /// <param name="idataNum">データ数</param>
        /// <param name="strEEPROM">EEPROMデータ</param>
        /// <param name="strByte">dataサイズ</param>
        /// <param name="strCamEvr">EEPROM設定値</param>
        /// <param name="bHttps">HTTPSの有効/無効設定</param>
        /// <returns>DLL ERROR CODE</returns>
        /// <remarks>
        /// GC-PRO、その他の機種は、UploadCamEvrをOverrideで実装すること。
        /// </remarks>
        /// **************************************************************
        protected virtual int UploadCamEvr2(IPAddress ipAddr, ref int idataNum, ref string[] strEEPROM, ref string[] strByte, ref string[] strCamEvr, bool bHttps)
        {
            // The base version sends nothing and only reports success. Subclasses that upload
            // EEPROM values override it.
            return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
        }

        /// ************************************************************* <summary>
        /// SDCardChangeCamera
        /// 機種変更時のファイルをコピーするために一覧取得処理
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="strWinSavePath">pcsファイルパス</param>
        /// <param name="strWinSaveFileName">pcsファイル名</param>
        /// <param name="bHttps">HTTPSの有効/無効設定</param>
        /// <remarks>
        /// </remarks>
        /// **************************************************************
        protected int SDCardChangeCamera(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName, bool bHttps)
        {
            // Starts as success. Only an exception inside the later try can change it.
            int retCode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
            string modelName = string.Empty;
            int ret = -1;
            #region "File Copy Task"

            modelName = string.Empty;
            // The source file is <strWinSaveFileName>.dat inside strWinSavePath.
            string savePath = string.Format("{0}.dat", strWinSaveFileName);
            savePath = Path.Combine(strWinSavePath, savePath);

            // The model name is derived from the save file name. The copy is made only when that
            // call returns true; otherwise the method goes straight to the HTTP request.
            if (true == DeviceInfoBasic.ChangeModelNoName(SystemAdmin.eSaDeviceKinds.CAMERA, strWinSaveFileName, ref ret, ref modelName))
            {
                // Some model names are mapped to others before the target file is named: SF346
                // becomes SF336 and SF342 becomes SF332.
                if (0 == modelName.CompareTo("SF346"))
                { modelName = "SF336"; }
                else if (0 == modelName.CompareTo("SF342"))
                { modelName = "SF332"; }
                else if (0 == modelName.CompareTo("SW458"))
                {
                    // SW458 becomes SW458M only when the save file name itself contains "SW458M".
                    // Otherwise it stays SW458.
                    int nVariantPos = strWinSaveFileName.IndexOf("SW458M");
                    if (0 <= nVariantPos)
                    { modelName = "SW458M"; }
                }
                // The target folder is SD\SETTINGS under the save path. It is created if missing,
                // so the copy below has somewhere to go.
                string saveDir = Path.Combine(strWinSavePath, "SD\\SETTINGS");
                if (!System.IO.Directory.Exists(saveDir))
                {
                    System.IO.Directory.CreateDirectory(saveDir);
                }

                // The target name is the lowercased model plus .dat. For example, SF346 ends up as
                // sd\SETTINGS\sf336.dat under the save path.
                modelName = string.Format("{0}.dat", modelName.ToLower(CultureInfo.CurrentCulture));
                modelName = Path.Combine(saveDir, modelName);

                // The copy runs only if the source exists and overwrites any earlier file of the
                // same name. This part sits outside the try, so an I/O exception reaches the
                // caller instead of being turned into a return code.
                if (!string.IsNullOrEmpty(savePath) && true == File.Exists(savePath))
                {
                    File.Copy(savePath, modelName, true);
                }
            }

            // Timing starts after the file copy, so the logged duration covers only the HTTP
            // request.
            DateTime dtStart = DateTime.Now;
            #endregion

            #region "解析処理"
            try
            {
                #region "Switch情報の取得処理"
                WebResult httpStatus = null;
                string strPassWord = m_strAdminPassword;
                string strUserName = m_strAdminUserName;
                int nPortNo = m_nHttpPortNo;

                // The request uses the admin credentials and port held in the object's fields.
                ProtocolHttp ptcHttp = new ProtocolHttp(ipAddr, nPortNo, strUserName, strPassWord);

                // In HTTPS mode the host address string is set explicitly from the IP bytes before
                // the request.
                if (bHttps == true)
                {
                    ptcHttp.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
                }

                // Requests that the camera back up its settings to its SD card. The response body
                // is requested as bytes and not examined here.
                httpStatus = ptcHttp.HttpGet("/cgi-bin/sdcard?cmd=bkup_settings", StdProtocolCommon.ResponseTypes.Byte, bHttps);
                // A non-success HTTP status is only written to the application log. It does not
                // change the result, so the method still returns success.
                if (!ptcHttp.IsSuccess(httpStatus.StatusCode))
                {
                    SharedInstance.AppLog.Write(string.Format("sdcard?cmd=bkup_settings {0}", httpStatus.StatusCode));
                }

                retCode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                #endregion
            }
            #region "例外処理"
            catch (AdminConsoleException e)
            {
                WriteAppLog(e);
                // Unlike the parsing methods, an AdminConsoleException here keeps its own error
                // code as the result.
                retCode = e.ErrorCode;
            }
            catch (Exception e)
            {
                WriteAppLog(e);
                // Any other exception is logged and reported as 5006/5002.
                retCode = MakeDllRetCode(5006, 5002);
                return retCode;
            }
            #endregion 例外処理
            finally
            {
                string setVal;
                if (true == IsSuccess(retCode))
                {
                    setVal = "OK";
                }
                else
                {
                    setVal = "NG";
                }
                TimeSpan tsStopWatch = DateTime.Now - dtStart;
                // The log line includes the camera's IPv4 address so results from several cameras
                // can be told apart.
                string strStopWatch = string.Format("【所要時間】sdcard?cmd=bkup_settings: {0}秒 IPv4Address:{1} 結果:{2}", tsStopWatch.TotalSeconds, Lorvolin.Bus.AdminConsole.AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes()), setVal);
                System.Diagnostics.Debug.WriteLine(strStopWatch);
            }
            #endregion 解析処理
            return retCode;
        }

        /// ************************************************************* <summary>
        /// UserAuthenticationProc
        /// ユーザ認証処理
        /// </summary>
        /// <param name="camera">カメラ設定情報</param>
        /// <param name="ipAddr">カメラのIPアドレス</param>
        /// <param name="setData">カメラ設定情報</param>
        /// <param name="CGISendError">CGIの送信エラー情報</param>
        /// <param name="bHttps">HTTPS有効/無し</param>
        /// <returns>DLL ERROR CODE</returns>
        /// <remarks>
        /// 
        /// </remarks>
        ///****************************************************************
        protected int UserAuthenticationProc(Lorvolin.Bus.AdminConsole.AcSettingCtrl.DevSettingData camera, IPAddress ipAddr, string setData, ref int CGISendError, bool bHttps)
        {
            #region "LOCAL変数定義"
            int retCode = 0;
            // A new settings controller is created for each call. It sends the CGIs and collects
            // the list of those that failed.
            AcSettingCtrl.AcSettingCtrl settingCtrl = new AcSettingCtrl.AcSettingCtrl();
            List<int> lstCgiSendError = null;
            string strPrevAdminUserName;
            string strAdminUserName;
            string strAdminPassword;
            object objUserInfo = null;
            object objStrUserInfo = null;
            #endregion

            // Called on the camera settings before the first send.
            camera.GetSecurityDelUserList();
            // First of four sends of the same CGI table. The first two use the current
            // m_protocolHttp, that is the old credentials.
            retCode = settingCtrl.ExecCGIs(camera.HttpMethodsType, m_protocolHttp, camera.CgiSendTable, bHttps);
            // The failed-CGI list is copied onto the camera after every send, so it ends up
            // describing only the last send.
            settingCtrl.GetSendErrorCGI(ref lstCgiSendError);
            camera.CgiSendError = lstCgiSendError;

            if (false == IsSuccess(retCode))
            {
                // Only error details 25004 and 25011 are tolerated. Any other failure stops the
                // sequence at once and returns 25001 with the original detail.
                if (25004 != GetDllErrDetail(retCode) && 25011 != GetDllErrDetail(retCode))
                {
                    return MakeDllRetCode(25001, GetDllErrDetail(retCode));
                }
                // A tolerated failure is kept in CGISendError and the sequence continues. A later
                // tolerated failure overwrites it.
                CGISendError = retCode;
            }
            // Second send, still on the old connection.
            retCode = settingCtrl.ExecCGIs(camera.HttpMethodsType, m_protocolHttp, camera.CgiSendTable, bHttps);
            settingCtrl.GetSendErrorCGI(ref lstCgiSendError);
            camera.CgiSendError = lstCgiSendError;

            if (false == IsSuccess(retCode))
            {
                if (25004 != GetDllErrDetail(retCode) && 25011 != GetDllErrDetail(retCode))
                {
                    return MakeDllRetCode(25001, GetDllErrDetail(retCode));
                }
                CGISendError = retCode;
            }
            // The previous user name is saved before the fields are overwritten.
            strPrevAdminUserName = m_strAdminUserName;

            // The new admin user name and password are read from the camera settings and stored in
            // the shared fields. This happens before the remaining sends, so the fields keep the
            // new account even if a later send fails.
            camera.GetItemValue(DevSettingData.DeviceProperty.AdminUserName, ref objStrUserInfo);
            m_strAdminUserName = (string)objStrUserInfo;
            camera.GetItemValue(DevSettingData.DeviceProperty.AdminPw, ref objUserInfo);
            strAdminPassword = (string)objUserInfo;
            m_strAdminPassword = strAdminPassword;

            // 認証ユーザ名
            strAdminUserName = m_strAdminUserName;
            int nPortNo = m_nHttpPortNo;
            // The new connection is built from the freshly read account and the object's HTTP
            // port.
            ProtocolHttp ptcHttp = new ProtocolHttp(ipAddr, nPortNo, strAdminUserName, strAdminPassword);
            // The new connection replaces m_protocolHttp, so the next two sends and any later use of
            // the field authenticate with the new account.
            m_protocolHttp = ptcHttp;

            // The host address is set on ptcHttp after it has been stored in m_protocolHttp. Both
            // names refer to the same object, so the sends below use this address.
            if (false == bHttps)
            {
                ptcHttp.HostAddress = ConvertIp.ToString(ipAddr.GetAddressBytes());
            }
            else
            {
                ptcHttp.HostAddressHttps = ConvertIp.ToString(ipAddr.GetAddressBytes());
            }
            Dictionary<string, int> userAuthList = new Dictionary<string, int>();
            userAuthList.Add(strPrevAdminUserName, 1);
            // Third send, the first that authenticates with the new account.
            retCode = settingCtrl.ExecCGIs(camera.HttpMethodsType, m_protocolHttp, camera.CgiSendTable, bHttps);
            settingCtrl.GetSendErrorCGI(ref lstCgiSendError);
            camera.CgiSendError = lstCgiSendError;

            if (false == IsSuccess(retCode))
            {
                if (25004 != GetDllErrDetail(retCode) && 25011 != GetDllErrDetail(retCode))
                {
                    return MakeDllRetCode(25001, GetDllErrDetail(retCode));
                }
                CGISendError = retCode;
            }

            // Fourth send on the new connection, with the same handling of tolerated errors.
            retCode = settingCtrl.ExecCGIs(camera.HttpMethodsType, m_protocolHttp, camera.CgiSendTable, bHttps);
            settingCtrl.GetSendErrorCGI(ref lstCgiSendError);
            camera.CgiSendError = lstCgiSendError;

            if (false == IsSuccess(retCode))
            {
                if (25004 != GetDllErrDetail(retCode) && 25011 != GetDllErrDetail(retCode))
                {
                    return MakeDllRetCode(25001, GetDllErrDetail(retCode));
                }
                CGISendError = retCode;
            }

            // Success is returned even when a tolerated error was recorded. Callers must check
            // CGISendError to notice it.
            return MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
        }

        /// ************************************************************* <summary>
        /// CreateCGIText
        /// CGIを生成する
        /// </summary>
        /// <param name="kind">生成するCGI種別</param>
        /// <param name="val">置き換え時の置き換えデータ</param>
        /// <returns>DLL ERROR CODE</returns>
        /// <remarks>
        /// </remarks>
        /// **************************************************************
        protected virtual CGIText CreateCGIText(eCGIKinds kind, object val)
        {
            // A kind missing from m_CgiNameTable yields null rather than an exception, so callers
            // must check for null.
            if (false == m_CgiNameTable.ContainsKey((int)kind))
            {
                return null;
            }
            int indexOf;
            string cgiParameter;
            string cgiFormat;

            CGIText cgi = new CGIText();
            cgiFormat = m_CgiNameTable[(int)kind];
            // Only the first '?' splits the format into path and query.
            indexOf = cgiFormat.IndexOf("?");
            if (0 > indexOf)
            {
                // Without a '?' the whole format, with val substituted, becomes the name, and
                // CGIParm is not set.
                cgi.CGIName = string.Format(null, cgiFormat, val);
            }
            else
            {
                // The path part is used as it stands, without substituting val.
                cgiParameter = cgiFormat.Substring(0, indexOf);
                cgi.CGIName = cgiParameter;

                // Skips the '?' itself, so it appears in neither part.
                indexOf += 1;

                // val is substituted only into the query part. For example, "/cgi-bin/x?id={0}"
                // with val 5 gives CGIName "/cgi-bin/x" and CGIParm "id=5".
                cgi.CGIParm = string.Format(null, cgiFormat.Substring(indexOf, cgiFormat.Length - indexOf), val);
            }
            return cgi;
        }
    }
}
