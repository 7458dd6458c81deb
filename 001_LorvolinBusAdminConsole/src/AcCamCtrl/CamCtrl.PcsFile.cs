/*
 * Fetches the camera's setdata blob over HTTP or HTTPS, and writes .pcs files that put a local
 * .dat file, wizard data and an optional device and video block behind a fixed 28-byte header.
 * GetSetdataFirmUp sends the request using the instance's admin credentials and port, and it also
 * stores the server certificate's expiry in m_CertExpiratDate. The three virtual getters only
 * return fixed codes at this level, so a derived class can override them. CreatePCSFile and
 * CreatePCSFileVer2 build the same header layout and body order, and differ only in the version
 * number and in how the device count bytes are written. The request method and both file writers
 * report through a MakeDllRetCode value instead of throwing, log caught exceptions with
 * WriteAppLog, and print their elapsed time in a finally block.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Schema;
using System.Net;
using Ionic.Zip;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    /// <summary>
    /// カメラ制御のクラス
    /// </summary>
    public partial class CamCtrl :DeviceCtrl
    {
        /// <summary>
        /// 付加情報データ取得.
        /// </summary>
        /// <param name="ipAddr">[I/ ]IP アドレス</param>
        /// <param name="resData">[ /O]取得データ</param>
        /// <returns>戻り値</returns>
        protected int GetSetdataFirmUp(IPAddress ipAddr, ref byte[] resData, bool bHttps)
        {
            int iRet = 0;
            string sBoolean="OK";
            // The start time is taken before the client is built, so the logged duration covers
            // connecting, waiting up to the timeout, and error handling.
            DateTime timeBgn = DateTime.Now;

            try
            {
                WebResult resWeb = null;
                //カメラCGIにアクセスする際に,必要となる認証データ
                string strAdminPassword = m_strAdminPassword;
                string strAdminUser = m_strAdminUserName;
                int nPort = m_nHttpPortNo;

                // A new client is built on every call, using the admin user, password and port
                // held on the instance and the TimeoutGetSetdata limit, so credential changes take
                // effect on the next call.
                ProtocolHttp prot = new ProtocolHttp(ipAddr, nPort, strAdminUser, strAdminPassword, TimeoutGetSetdata);
                // For HTTPS the host address is also set as text built from the IPv4 address
                // bytes, in addition to the IPAddress passed to the constructor.
                if( bHttps==true )
                {
                    prot.HostAddressHttps = AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes());
                }

                // The response is requested as raw bytes because the setdata payload is passed on
                // unchanged as a byte array. The bHttps flag picks the scheme for this one
                // request.
                resWeb = prot.HttpGet("/cgi-bin/setdata", StdProtocolCommon.ResponseTypes.Byte, bHttps);

                // The certificate expiry is copied before the status check, so it is stored even
                // when the camera answers with a failing status. If no certificate data is
                // present, the previous m_CertExpiratDate value is kept.
                if( prot.CertValidData != null )
                {
                    DateTime validDate = prot.CertValidData.ServerExpirationDate;
                    m_CertExpiratDate = validDate;
                }

                //----------------------------------------------------------
                //異常系処理
                //----------------------------------------------------------
                if (( prot.IsSuccess(resWeb.StatusCode) ) == false)
                {
                    // A non-success HTTP status becomes code 7016 paired with the status itself.
                    // It is thrown so that the AdminConsoleException handler below returns this
                    // exact code instead of the generic 7016/5002.
                    throw new AdminConsoleException(MakeDllRetCode(7016,
                        resWeb.StatusCode));
                }

                //----------------------------------------------------------
                //正常系処理
                //----------------------------------------------------------
                resData = resWeb.ResponseByteArray;
                // resData is assigned only on this success path. On any failure the caller's array
                // is left as it was, so callers must check the return code before they use it.
                iRet = MakeDllRetCode(
                    (int)DLLRET_CODE.C_DLLRET_STATUS_OK,
                    (int)DLLRET_CODE.C_DLLRET_STATUS_OK);
            }
            catch (AdminConsoleException ex)
            {
                // The logged exception carries the HTTP status code that was packed into
                // ErrorCode.
                WriteAppLog(ex);
                iRet = ex.ErrorCode;
                // Returning from inside the catch still runs the finally block, so the timing line
                // is printed on this path as well.
                return iRet;
            }
            catch (Exception ex)
            {
                WriteAppLog(ex);
                // Any other failure, such as a network error, a timeout or a missing response
                // object, collapses to the fixed pair 7016/5002.
                iRet = MakeDllRetCode(
                        7016,
                        5002);
            }
            finally
            {
                // The OK/NG label is taken from the final return code, so an early return from a
                // handler is labelled correctly.
                if (( IsSuccess(iRet) ) == true)
                {
                    sBoolean = "OK";
                }
                else
                {
                    sBoolean = "NG";
                }
                TimeSpan span = DateTime.Now - timeBgn;
                // Debug.WriteLine is conditional on the DEBUG symbol, so this timing line is left
                // out of release builds.
                System.Diagnostics.Debug.WriteLine(
                    $"【所要時間】付加情報データ取得: {span.TotalSeconds}秒 IPv4Address:{AcCommon.ConvertIp.ToString(ipAddr.GetAddressBytes())} 結果:{sBoolean}");
            }
            return iRet;
        }

        /// <summary>
        /// MASK画像データ取得.
        /// </summary>
        /// <param name="ipAddr">[I/ ]IP アドレス</param>
        /// <param name="resData">[ /O]取得データ</param>
        /// <returns>戻り値</returns>
        protected virtual int GetSetdata_Mask(IPAddress ipAddr, ref byte[] resData, bool bHttps)
        {
            // At this level nothing is sent to the camera and resData is not touched. The method
            // returns the fixed pair 5006/5008, and a derived class may override it.
            return MakeDllRetCode(
                    5006,
                    5008);
        }

        /// <summary>
        /// ビデモ定義情報データ取得.
        /// </summary>
        /// <param name="ipAddr">[I/ ]IP アドレス</param>
        /// <param name="resData">[ /O]取得データ</param>
        /// <returns>戻り値</returns>
        protected virtual int GetSetdata_iVMDBitmap(IPAddress ipAddr, ref byte[] resData, bool bHttps)
        {
            // Reports the OK status without filling resData. A caller that checks only the return
            // code gets success and keeps whatever array it passed in.
            return MakeDllRetCode(
                    (int)DLLRET_CODE.C_DLLRET_STATUS_OK,
                    (int)DLLRET_CODE.C_DLLRET_STATUS_OK);
        }

        /// <summary>
        /// 管理スロットのイベント情報データ取得.
        /// </summary>
        /// <param name="ipAddr">[I/ ]IP アドレス</param>
        /// <param name="numData">[ /O]取得データの機器数</param>
        /// <param name="addData">[ /O]取得データの追加情報</param>
        /// <param name="sizeData">[ /O]取得データのサイズ情報</param>
        /// <param name="resData">[ /O]取得データ</param>
        /// <returns>戻り値</returns>
        protected virtual int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData, bool bHttps)
        {
            // Like the mask getter, this returns 5006/5008 and leaves all four ref arrays
            // untouched unless a derived class overrides it.
            return MakeDllRetCode(
                    5006,
                    5008);
        }

        /// <summary>
        /// PCSファイルデータ生成.
        /// </summary>
        /// <param name="strWinSavePath">[I/ ]ダウンロードフォルダパス</param>
        /// <param name="strWinSaveFileName">[I/ ]ファイル名</param>
        /// <param name="bsetData">[I/ ]ウィザードファイルデータ</param>
        /// <param name="numData">[I/ ]取得データの機器数</param>
        /// <param name="addData">[I/ ]取得データの追加情報</param>
        /// <param name="sizeData">[I/ ]取得データのサイズ情報</param>
        /// <param name="bCamEvr">[I/ ]ビデオ用頭部情報データ</param>
        /// <returns>戻り値</returns>
        protected int CreatePCSFile(string strWinSavePath, string strWinSaveFileName,ref byte[] bsetData,ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] bCamEvr)
        {
            //--------------------------------------------------------------------
            // 変数定義
            //--------------------------------------------------------------------
            int iRet = 0;
            string strFileData = string.Empty;
            string strFileSpecifi = string.Empty;
            string strMagic = string.Empty;
            byte[] FileData = null;
            string sBoolean="OK";
            // Timing starts before the .dat file is read, so file I/O is included in the logged
            // duration.
            DateTime timeBgn = DateTime.Now;
            //--------------------------------------------------------------------
            const ushort usVersion=1;
            FileStream fileStream = null;
            byte[] cs_magic = null;
            byte[] byte_usVersion = null;
            byte[] usVersionLen = null;
            byte[] byte_length_head = null;
            byte[] byte_length_data = null;
            byte[] byte_post_head = null;
            byte[] byte_post_data = null;
            byte[] byte_video_head = null;
            byte[] byte_video_data = null;
            byte[] byte_length_head_len = null;
            byte[] byte_length_data_len = null;
            byte[] byte_post_head_len = null;
            byte[] byte_post_data_len = null;
            byte[] byte_video_head_len = null;
            byte[] byte_video_data_len = null;
            byte[] dataLength = null;
            UTF8Encoding utf8 = new UTF8Encoding(false);

            Encoding enc = utf8;
            int iFlag = 0;
            //--------------------------------------------------------------------
            // 処理
            //--------------------------------------------------------------------
            try
            {
                // 28 is the full header size: 2 magic bytes, plus 2 version bytes, plus six 4-byte
                // ints (2+2+24). The .dat contents therefore begin at offset 28, and this value is
                // also stored as the first offset field.
                const int Length = 28;
                iFlag = 0;

                //PCSファイル生成処理実行処理
                int i = 0;
                // The folder and file name are joined with a literal backslash and no
                // normalisation, so a folder path that already ends in a separator produces a
                // doubled backslash.
                strFileData = string.Format("{0}\\{1}{2}", strWinSavePath, strWinSaveFileName, ".dat");
                strMagic = "CS";

                byte[] sSetData;
                // A missing .dat file is not an error. Its length counts as 0 and no bytes from it
                // are written.
                if (System.IO.File.Exists(strFileData) == true)
                {
                    //.datファイル読込み
                    FileData = System.IO.File.ReadAllBytes(strFileData);
                    // i holds the .dat length only until the header is built. After that it is
                    // reused as the loop counter for writing, so the header field must be taken
                    // from it before the first write loop.
                    i = FileData.Length;
                }
                else
                {
                    //Nothing Process
                    i = 0;
                }

                // This equals the 28-byte header size, because the .dat data starts right after
                // the header.
                const ushort post_head = 28;            // post情報頭データの長さ
                int post_data=0;
                int post_head_pos=0;
                // With no wizard data, both the post offset and the post length are written as 0,
                // whether or not a .dat file exists.
                if(bsetData==null)
                {
                    post_head_pos=0;
                    post_data=0;
                }
                else
                {
                    // The wizard data follows the header and the .dat contents. For example, a
                    // 100-byte .dat gives an offset of 100 + 28 = 128.
                    post_head_pos=i+post_head;           // ハードログの終了位置
                    post_data=(bsetData.Length); // (EVRヘッド)のサイズ
                }

                int video_head_pos = 0;
                int video_data = 0;
                byte[] data = numData;
                // Without numData there is no device count, so the video fields are 0 and nothing
                // after the wizard data is written.
                if (data != null)
                {
                    //機器数のデータが数字であるか調べます
                    if (!int.TryParse(data[0].ToString(), out int temp))
                    {
                        //数字ではないので初期値0を設定
                        iFlag = 0;
                    }
                    else
                    {
                        //データが数字であるのでキャスト
                        iFlag = int.Parse(data[0].ToString());
                    }
                    sSetData = bCamEvr;
                    // The video section needs both a non-zero count and bCamEvr. When it is
                    // enabled, addData and sizeData must be non-null too, or the length
                    // calculation throws and the call fails with 7019/5002.
                    if (null != sSetData && iFlag != 0)
                    {
                        // The video section starts where the wizard data ends. For example, offset
                        // 128 plus 50 bytes of wizard data gives 178.
                        video_head_pos = post_data + post_head_pos;                 // ビデオ頭部情報データの位置
                        // For example, 200 bytes of bCamEvr, 10 bytes of addData and 1 byte of
                        // sizeData give 200 + 9 + 1 = 210.
                        video_data = (bCamEvr.Length + (addData.Length - 1)) + sizeData.Length;  // ビデオ頭部情報データの長さ
                    }
                    else
                    {
                        video_head_pos=0;
                        video_data=0;
                    }
                }
                else
                {
                    iFlag=0;
                    video_head_pos = 0;
                    video_data = 0;
                }
                
                // If the folder does not exist, no file is created and iRet keeps its initial 0.
                // That value is returned as it is, not the code built from C_DLLRET_STATUS_OK.
                if ( true == System.IO.Directory.Exists(strWinSavePath))
                {
                    strFileSpecifi = string.Format("{0}\\{1}{2}", strWinSavePath, strWinSaveFileName, ".pcs");
                    // FileMode.Create overwrites an existing .pcs file. If a later step throws,
                    // the partly written file stays on disk after the finally block closes it.
                    fileStream = new FileStream(strFileSpecifi, FileMode.Create, FileAccess.Write);
                    // UTF-8 without a byte order mark turns "CS" into exactly 2 bytes, which fills
                    // offsets 0–1.
                    cs_magic = enc.GetBytes(strMagic);                                                                                                        //マジック情報
                    // BitConverter returns bytes in host order. The loop below reverses them, so
                    // on a little-endian host every header number is stored most significant byte
                    // first. Version 1 becomes 00 01.
                    byte_usVersion = BitConverter.GetBytes(usVersion);                  //PCSファイル情報のバージョン
                    usVersionLen = new byte[byte_usVersion.Length];                     //PCSファイル情報のバージョンのデータ長 
                    for (int l = 0; l < byte_usVersion.Length; l++)
                    {
                        usVersionLen[l] = byte_usVersion[byte_usVersion.Length - l - 1];
                    }
                    // The same reversal is applied to every 4-byte field. On a little-endian host,
                    // 28 is stored as 00 00 00 1C.
                    byte_length_head = BitConverter.GetBytes(Length);                                                                                         //もととなるファイル情報の位置
                    byte_length_head_len = new byte[byte_length_head.Length];                                                                    //もととなるファイル情報のデータ長 
                    for (int l = 0; l < byte_length_head.Length; l++)
                    {
                        byte_length_head_len[l] = byte_length_head[byte_length_head.Length - l - 1];
                    }
                    // This must run while i still holds the .dat length. A missing .dat file gives
                    // 0.
                    byte_length_data = BitConverter.GetBytes(i);                                                                                                  //もととなるファイルデータ長
                    byte_length_data_len = new byte[byte_length_data.Length];                                                                     //もととなるファイルデータ長のデータ長 
                    for (int l = 0; l < byte_length_data.Length; l++)
                    {
                        byte_length_data_len[l] = byte_length_data[byte_length_data.Length - l - 1];
                    }
                    // post_head_pos is 0 when there is no wizard data, and otherwise it is the
                    // header size plus the .dat length.
                    byte_post_head = BitConverter.GetBytes(post_head_pos);                                                              //post情報頭データの位置
                    byte_post_head_len = new byte[byte_post_head.Length];                                                                   //post情報頭データの位置のデータ長 
                    for (int l = 0; l < byte_post_head.Length; l++)
                    {
                        byte_post_head_len[l] = byte_post_head[byte_post_head.Length - l - 1];
                    }
                    byte_post_data = BitConverter.GetBytes(post_data);                                                                               //post情報頭データの長さ
                    byte_post_data_len = new byte[byte_post_data.Length];                                                                     //post情報頭データの長さのデータ長 
                    for (int l = 0; l < byte_post_data.Length; l++)
                    {
                        byte_post_data_len[l] = byte_post_data[byte_post_data.Length - l - 1];
                    }
                    // The video offset and length are 0 when the video section is disabled, so a
                    // reader can tell from these fields that the section is absent.
                    byte_video_head = BitConverter.GetBytes(video_head_pos);                                                            //EVRヘッドデータの位置
                    byte_video_head_len = new byte[byte_video_head.Length];                                                                  //EVRヘッドデータの位置のデータ長 
                    for (int l = 0; l < byte_video_head.Length; l++)
                    {
                        byte_video_head_len[l] = byte_video_head[byte_video_head.Length - l - 1];
                    }
                    byte_video_data = BitConverter.GetBytes(video_data);                                                                            //EVRヘッドデータの長さ
                    byte_video_data_len = new byte[byte_video_data.Length];                                                                 //EVRヘッドデータの長さのデータ長 
                    for (int l = 0; l < byte_video_data.Length; l++)
                    {
                        byte_video_data_len[l] = byte_video_data[byte_video_data.Length - l - 1];
                    }
                    // The buffer is 28 bytes, laid out as magic 0–1, version 2–3, .dat offset 4–7,
                    // .dat length 8–11, post offset 12–15, post length 16–19, video offset 20–23
                    // and video length 24–27.
                    dataLength = new byte[byte_video_data_len.Length + byte_video_head_len.Length + byte_post_data_len.Length + byte_post_head_len.Length + byte_length_data_len.Length + byte_length_head_len.Length + usVersionLen.Length + cs_magic.Length]; // 全体ヘッダの長さ
                    cs_magic.CopyTo(dataLength, 0);
                    usVersionLen.CopyTo(dataLength, cs_magic.Length);
                    byte_length_head_len.CopyTo(dataLength, usVersionLen.Length + cs_magic.Length);
                    byte_length_data_len.CopyTo(dataLength, byte_length_head_len.Length + usVersionLen.Length + cs_magic.Length);
                    // Doubling the length-head size stands in for the two leading 4-byte int
                    // fields, which is valid only while both are 4 bytes. The result is 8+2+2 =
                    // 12.
                    byte_post_head_len.CopyTo(dataLength, (byte_length_head_len.Length * 2) + usVersionLen.Length + cs_magic.Length);
                    byte_post_data_len.CopyTo(dataLength, (byte_length_head_len.Length * 2) + byte_post_head_len.Length + usVersionLen.Length + cs_magic.Length);
                    byte_video_head_len.CopyTo(dataLength, (byte_length_head_len.Length * 2) + byte_post_data_len.Length + byte_post_head_len.Length + usVersionLen.Length + cs_magic.Length);
                    // Every field before this one adds up to 24, so the last int fills bytes 24–27
                    // and the buffer is filled exactly.
                    byte_video_data_len.CopyTo(dataLength, (byte_length_head_len.Length * 2) + byte_video_head_len.Length + byte_post_data_len.Length + byte_post_head_len.Length + usVersionLen.Length + cs_magic.Length);
                    
                    //.pcs作成作業開始
                    for (i = 0; i < dataLength.Length; i++)
                    {
                        fileStream.WriteByte(dataLength[i]);
                    }
                    // The .dat contents start at offset 28, which matches the first offset field.
                    if (null != FileData)
                    {   
                        for (i = 0; i < FileData.Length; i++)
                        {
                            fileStream.WriteByte(FileData[i]);
                        }
                    }
                    // The wizard data follows straight after the .dat bytes, at the offset stored
                    // as the post position.
                    if (null != bsetData)
                    {
                        for (i = 0; i < bsetData.Length; i++)
                        {
                            fileStream.WriteByte(bsetData[i]);
                        }
                    }
                    data = numData;
                    if (null != data)
                    {
                        // Version 1 writes the single count byte whenever numData exists,
                        // including a count of 0. In that case the file ends with one zero byte
                        // after the wizard data.
                        fileStream.WriteByte(numData[0]);
                    }
                    // The video block order is addData, then the first byte of sizeData, then
                    // bCamEvr. It is written only for a non-zero count.
                    if (iFlag != 0)
                    {
                        if (null != addData)
                        {
                            for (i = 0; i < addData.Length; i++)
                            {
                                fileStream.WriteByte(addData[i]);
                            }
                        }
                        data = sizeData;
                        if (null != data)
                        {
                            // Only the first byte of sizeData is written, however long the array
                            // is.
                            fileStream.WriteByte(sizeData[0]);
                        }
                        // When the count is non-zero but bCamEvr is null, addData and the size
                        // byte are still written, while the header's video fields stay 0.
                        if (null != bCamEvr)
                        {
                            for (i = 0; i < bCamEvr.Length; i++)
                            {
                                fileStream.WriteByte(bCamEvr[i]);
                            }
                        }
                    }
                    // Clearing these locals only drops references and does not change the file's
                    // contents.
                    FileData = null;
                    cs_magic = null;
                    byte_usVersion = null;
                    usVersionLen = null;
                    byte_length_head = null;
                    byte_length_data = null;
                    byte_post_head = null;
                    byte_post_data = null;
                    byte_video_head = null;
                    byte_video_data = null;
                    dataLength = null;
                    byte_length_head_len = null;
                    byte_length_data_len = null;
                    byte_post_head_len = null;
                    byte_post_data_len = null;
                    byte_video_head_len = null;
                    byte_video_data_len = null;
                    // An exception after the stream opens goes to the handlers below, and the
                    // finally block closes the stream.
                    fileStream.Close();
                //成功
                    iRet = MakeDllRetCode(
                        (int)DLLRET_CODE.C_DLLRET_STATUS_OK,
                        (int)DLLRET_CODE.C_DLLRET_STATUS_OK);
                }
            }
            catch (AdminConsoleException adminException)
            {
                //異常系処理
                WriteAppLog(adminException);
                // An AdminConsoleException is logged on its own branch, but it returns the same
                // 7019/5002 code as any other failure.
                iRet = MakeDllRetCode(
                        7019,
                        5002);
            }
            catch (Exception exception)
            {
                //異常系処理
                WriteAppLog(exception);
                // Failures when reading the .dat file, opening the .pcs file or indexing the input
                // arrays all end up here as 7019/5002.
                iRet = MakeDllRetCode(
                        7019,
                        5002);
            }
            finally
            {
                // 例外で抜けた場合もファイルを閉じる
                if (null != fileStream)
                {
                    // On the success path the stream is already closed. Closing it again has no
                    // effect, so this call matters only when an exception skipped the earlier
                    // Close.
                    fileStream.Close();
                }
                // The label is taken from the final code. The missing-folder path, which returns
                // 0, is labelled by what IsSuccess makes of 0.
                if (( IsSuccess(iRet) ) == true)
                {
                    sBoolean = "OK";
                }
                else
                {
                    sBoolean = "NG";

                }
                TimeSpan span = DateTime.Now - timeBgn;
                System.Diagnostics.Debug.WriteLine(
                    $"【所要時間】PCSファイル生成処理: {span.TotalSeconds}秒 結果:{sBoolean}");
            }
            // The result is 7019/5002 on any exception, the OK pair after a complete write, or 0
            // when the folder is missing.
            return iRet;
        }

        /// <summary>
        /// PCSファイルデータ生成Ver2
        /// </summary>
        /// <param name="strWinSavePath">[I/ ]ダウンロードフォルダパス</param>
        /// <param name="strWinSaveFileName">[I/ ]ファイル名</param>
        /// <param name="bsetData">[I/ ]ウィザードファイルデータ</param>
        /// <param name="numData">[I/ ]取得データの機器数</param>
        /// <param name="addData">[I/ ]取得データの追加情報</param>
        /// <param name="sizeData">[I/ ]取得データのサイズ情報</param>
        /// <param name="bCamEvr">[I/ ]ビデオ用頭部情報データ</param>
        /// <returns>戻り値</returns>
        protected int CreatePCSFileVer2(string strWinSavePath, string strWinSaveFileName, ref byte[] bsetData, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] bCamEvr)
        {
            //--------------------------------------------------------------------
            // 変数定義
            //--------------------------------------------------------------------
            int iRet = 0;
            string strFileData = string.Empty;
            string strFileSpecifi = string.Empty;
            string strMagic = string.Empty;
            byte[] FileData = null;
            string sBoolean = "OK";
            // As in the version 1 writer, the timing covers reading the .dat file as well as
            // writing the .pcs file.
            DateTime timeBgn = DateTime.Now;
            //--------------------------------------------------------------------
            const ushort usVersion = 2;
            FileStream fileStream = null;
            byte[] cs_magic = null;
            byte[] byte_usVersion = null;
            byte[] usVersionLen = null;
            byte[] byte_length_head = null;
            byte[] byte_length_data = null;
            byte[] byte_post_head = null;
            byte[] byte_post_data = null;
            byte[] byte_video_head = null;
            byte[] byte_video_data = null;
            byte[] byte_length_head_len = null;
            byte[] byte_length_data_len = null;
            byte[] byte_post_head_len = null;
            byte[] byte_post_data_len = null;
            byte[] byte_video_head_len = null;
            byte[] byte_video_data_len = null;
            byte[] dataLength = null;
            UTF8Encoding utf8 = new UTF8Encoding(false);

            Encoding enc = utf8;
            int iFlag = 0;
            //--------------------------------------------------------------------
            // 処理
            //--------------------------------------------------------------------
            try
            {
                // The header is still 28 bytes, and this constant also sets where the wizard data
                // begins.
                const int Length = 28;
                iFlag = 0;

                //PCSファイル生成処理実行処理
                int i = 0;
                strFileData = string.Format("{0}\\{1}{2}", strWinSavePath, strWinSaveFileName, ".dat");
                strMagic = "CS";

                byte[] sSetData;
                // A missing .dat file again counts as zero length and adds no body bytes.
                if (System.IO.File.Exists(strFileData) == true)
                {
                    //.datファイル読込み
                    FileData = System.IO.File.ReadAllBytes(strFileData);
                    // As before, i must keep the .dat length until the header field is built from
                    // it, because the write loops reuse it.
                    i = FileData.Length;
                }
                else
                {
                    //Nothing Process
                    i = 0;
                }

                int post_head_pos = 0;
                int post_data = 0;
                if (bsetData == null)
                {
                    post_head_pos = 0;
                    post_data = 0;
                }
                else
                {
                    // This uses the header-size constant directly and gives the same offset as
                    // version 1. For example, a 100-byte .dat gives 128.
                    post_head_pos = i + Length;           // ハードログの終了位置
                    post_data = (bsetData.Length); // (EVRヘッド)のサイズ
                }

                int video_head_pos = 0;
                int video_data = 0;
                byte[] sdata = numData;
                // A null numData turns the video section off, and in version 2 it also means no
                // count bytes are written.
                if (sdata != null)
                {
                    //機器数のデータが数字であるか調べます
                    if (!int.TryParse(sdata[0].ToString(), out int temp))
                    {
                        //数字ではないので初期値0を設定
                        iFlag = 0;
                    }
                    else
                    {
                        //データが数字であるのでキャスト
                        iFlag = int.Parse(numData[0].ToString());
                    }
                    sSetData = bCamEvr;
                    // The same rule as version 1 applies: the section needs bCamEvr and a non-zero
                    // count, and addData and sizeData must then be non-null for the length
                    // calculation.
                    if (null != sSetData && iFlag != 0)
                    {
                        video_head_pos = post_data + post_head_pos;                 // ビデオ頭部情報データの位置
                        // For example, 200 + (10 − 1) + 1 = 210 for 200 bytes of bCamEvr, 10 of
                        // addData and 1 of sizeData.
                        video_data = (bCamEvr.Length + (addData.Length - 1)) + sizeData.Length;  // ビデオ頭部情報データの長さ
                    }
                    else
                    {
                        video_head_pos = 0;
                        video_data = 0;
                    }
                }
                else
                {
                    iFlag = 0;
                    video_head_pos = 0;
                    video_data = 0;
                }

                // A missing folder skips the write and returns the initial 0, as in version 1.
                if (true == System.IO.Directory.Exists(strWinSavePath))
                {
                    strFileSpecifi = string.Format("{0}\\{1}{2}", strWinSavePath, strWinSaveFileName, ".pcs");
                    // An existing .pcs file is overwritten, and a failure part-way through leaves
                    // a truncated file.
                    fileStream = new FileStream(strFileSpecifi, FileMode.Create, FileAccess.Write);
                    cs_magic = enc.GetBytes(strMagic);                                                                                                        //マジック情報
                    // The version goes through the same byte reversal, so it is stored as 00 02 on
                    // a little-endian host.
                    byte_usVersion = BitConverter.GetBytes(usVersion);                  //PCSファイル情報のバージョン
                    usVersionLen = new byte[byte_usVersion.Length];                     //PCSファイル情報のバージョンのデータ長 
                    for (int l = 0; l < byte_usVersion.Length; l++)
                    {
                        usVersionLen[l] = byte_usVersion[byte_usVersion.Length - l - 1];
                    }
                    byte_length_head = BitConverter.GetBytes(Length);                                                                                         //もととなるファイル情報の位置
                    byte_length_head_len = new byte[byte_length_head.Length];                                                                    //もととなるファイル情報のデータ長 
                    for (int l = 0; l < byte_length_head.Length; l++)
                    {
                        byte_length_head_len[l] = byte_length_head[byte_length_head.Length - l - 1];
                    }
                    byte_length_data = BitConverter.GetBytes(i);                                                                                                  //もととなるファイルデータ長
                    byte_length_data_len = new byte[byte_length_data.Length];                                                                     //もととなるファイルデータ長のデータ長 
                    for (int l = 0; l < byte_length_data.Length; l++)
                    {
                        byte_length_data_len[l] = byte_length_data[byte_length_data.Length - l - 1];
                    }
                    byte_post_head = BitConverter.GetBytes(post_head_pos);                                                              //post情報頭データの位置
                    byte_post_head_len = new byte[byte_post_head.Length];                                                                   //post情報頭データの位置のデータ長 
                    for (int l = 0; l < byte_post_head.Length; l++)
                    {
                        byte_post_head_len[l] = byte_post_head[byte_post_head.Length - l - 1];
                    }
                    byte_post_data = BitConverter.GetBytes(post_data);                                                                               //post情報頭データの長さ
                    byte_post_data_len = new byte[byte_post_data.Length];                                                                     //post情報頭データの長さのデータ長 
                    for (int l = 0; l < byte_post_data.Length; l++)
                    {
                        byte_post_data_len[l] = byte_post_data[byte_post_data.Length - l - 1];
                    }
                    byte_video_head = BitConverter.GetBytes(video_head_pos);                                                            //EVRヘッドデータの位置
                    byte_video_head_len = new byte[byte_video_head.Length];                                                                  //EVRヘッドデータの位置のデータ長 
                    for (int l = 0; l < byte_video_head.Length; l++)
                    {
                        byte_video_head_len[l] = byte_video_head[byte_video_head.Length - l - 1];
                    }
                    byte_video_data = BitConverter.GetBytes(video_data);                                                                            //EVRヘッドデータの長さ
                    byte_video_data_len = new byte[byte_video_data.Length];                                                                 //EVRヘッドデータの長さのデータ長 
                    for (int l = 0; l < byte_video_data.Length; l++)
                    {
                        byte_video_data_len[l] = byte_video_data[byte_video_data.Length - l - 1];
                    }
                    // The field order and offsets are the same 28-byte layout that CreatePCSFile
                    // uses.
                    dataLength = new byte[byte_video_data_len.Length + byte_video_head_len.Length + byte_post_data_len.Length + byte_post_head_len.Length + byte_length_data_len.Length + byte_length_head_len.Length + usVersionLen.Length + cs_magic.Length]; // 全体ヘッダの長さ
                    cs_magic.CopyTo(dataLength, 0);
                    usVersionLen.CopyTo(dataLength, cs_magic.Length);
                    byte_length_head_len.CopyTo(dataLength, usVersionLen.Length + cs_magic.Length);
                    byte_length_data_len.CopyTo(dataLength, byte_length_head_len.Length + usVersionLen.Length + cs_magic.Length);
                    byte_post_head_len.CopyTo(dataLength, (byte_length_head_len.Length * 2) + usVersionLen.Length + cs_magic.Length);
                    byte_post_data_len.CopyTo(dataLength, (byte_length_head_len.Length * 2) + byte_post_head_len.Length + usVersionLen.Length + cs_magic.Length);
                    byte_video_head_len.CopyTo(dataLength, (byte_length_head_len.Length * 2) + byte_post_data_len.Length + byte_post_head_len.Length + usVersionLen.Length + cs_magic.Length);
                    byte_video_data_len.CopyTo(dataLength, (byte_length_head_len.Length * 2) + byte_video_head_len.Length + byte_post_data_len.Length + byte_post_head_len.Length + usVersionLen.Length + cs_magic.Length);

                    //.pcs作成作業開始
                    for (i = 0; i < dataLength.Length; i++)
                    {
                        fileStream.WriteByte(dataLength[i]);
                    }
                    if (null != FileData)
                    {
                        for (i = 0; i < FileData.Length; i++)
                        {
                            fileStream.WriteByte(FileData[i]);
                        }
                    }
                    if (null != bsetData)
                    {
                        for (i = 0; i < bsetData.Length; i++)
                        {
                            fileStream.WriteByte(bsetData[i]);
                        }
                    }
                    // Unlike version 1, the count bytes are written only when the count is
                    // non-zero, so a zero count adds nothing after the wizard data.
                    if (iFlag != 0)
                    {
                        sdata = numData;
                        if (null != sdata)
                        {
                            // Two count bytes are written, index 1 before index 0, so numData must
                            // hold at least two elements whenever the count is non-zero. A
                            // one-element array throws after the header, .dat and wizard data are
                            // already written, which leaves a partial file and returns 7019/5002.
                            fileStream.WriteByte(numData[1]);
                            fileStream.WriteByte(numData[0]);
                        }
                        if (null != addData)
                        {
                            for (i = 0; i < addData.Length; i++)
                            {
                                fileStream.WriteByte(addData[i]);
                            }
                        }
                        sdata = sizeData;
                        if (null != sdata)
                        {
                            // Only the first byte of sizeData is written here, just as in version
                            // 1.
                            fileStream.WriteByte(sizeData[0]);
                        }
                        if (null != bCamEvr)
                        {
                            for (i = 0; i < bCamEvr.Length; i++)
                            {
                                // bCamEvr closes the file. When it is null, the count, addData and
                                // size bytes are still written, but the header's video fields are
                                // 0.
                                fileStream.WriteByte(bCamEvr[i]);
                            }
                        }
                    }
                    FileData = null;
                    cs_magic = null;
                    byte_usVersion = null;
                    usVersionLen = null;
                    byte_length_head = null;
                    byte_length_data = null;
                    byte_post_head = null;
                    byte_post_data = null;
                    byte_video_head = null;
                    byte_video_data = null;
                    dataLength = null;
                    byte_length_head_len = null;
                    byte_length_data_len = null;
                    byte_post_head_len = null;
                    byte_post_data_len = null;
                    byte_video_head_len = null;
                    byte_video_data_len = null;
                    fileStream.Close();
                    //成功
                    iRet = MakeDllRetCode(
                        (int)DLLRET_CODE.C_DLLRET_STATUS_OK,
                        (int)DLLRET_CODE.C_DLLRET_STATUS_OK);
                }
            }
            catch (AdminConsoleException adminException)
            {
                //異常系処理
                WriteAppLog(adminException);
                // This branch returns the same failure code as the generic handler and differs
                // only in the exception type it logs.
                iRet = MakeDllRetCode(
                        7019,
                        5002);
            }
            catch (Exception exception)
            {
                //異常系処理
                WriteAppLog(exception);
                // Any I/O or indexing failure is reported as 7019/5002, and whatever was already
                // written stays in the .pcs file.
                iRet = MakeDllRetCode(
                        7019,
                        5002);
            }
            finally
            {
                // 例外で抜けた場合もファイルを閉じる
                if (null != fileStream)
                {
                    // A second Close after a normal write has no effect, so this call matters only
                    // when an exception skipped the one in the try block.
                    fileStream.Close();
                }
                if ((IsSuccess(iRet)) == true)
                {
                    sBoolean = "OK";
                }
                else
                {
                    sBoolean = "NG";

                }
                TimeSpan span = DateTime.Now - timeBgn;
                // This prints the same message text as the version 1 writer, so the debug output
                // does not show which version produced the file.
                System.Diagnostics.Debug.WriteLine(
                    $"【所要時間】PCSファイル生成処理: {span.TotalSeconds}秒 結果:{sBoolean}");
            }
            // The result is the OK pair after a complete write, 7019/5002 after any exception, or
            // 0 when the folder does not exist.
            return iRet;
        }
    }
}
