/*
 * Builds a .pcs file from a camera's setting data, in three near-identical writers that differ
 * only in the header version number and in how the record total is stored. Each writer reads an
 * optional <name>.dat from the save folder and takes a key block plus four parallel ArrayLists,
 * where index i of each list describes one camera record. It first computes section offsets, sizes
 * and a record total, then writes the sections in a fixed order: a 28-byte header, the .dat bytes,
 * the key block, the total, and the records. Header integers are BitConverter bytes copied in
 * reverse order, which on a little-endian host puts the most significant byte first. Exceptions
 * are logged and turned into a DLL-style failure code, and the stream is closed again in finally.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.IO;
using System.Diagnostics;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using System.Collections;
using System.Windows.Forms;
using Ionic.Zip;

using System.Collections.Generic;
using Lorvolin.Bus.AdminConsole.AcSettingCtrl;

namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    public partial class CamCtrl : DeviceCtrl
    {
   
        /// <summary>
        /// Writes &lt;name&gt;.pcs into strWinSavePath. The file holds a 28-byte header, the
        /// optional &lt;name&gt;.dat bytes, bsetData, then a record total and the per-camera
        /// records. Returns MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS) after the file is closed, and
        /// MakeDllRetCode(7019, 5002) on any exception. If strWinSavePath does not exist, nothing
        /// is written and 0 is returned. numDataList must not be null. sizeDataList and bCamEvrList
        /// need at least as many entries as numDataList, and so does addDataList when the total is
        /// non-zero; otherwise indexing throws and the failure code is returned.
        /// </summary>
        protected int CreatePCSFile_Multi(string strWinSavePath, string strWinSaveFileName, ref byte[] bsetData, ref ArrayList numDataList, ref ArrayList addDataList, ref ArrayList sizeDataList, ref ArrayList bCamEvrList)
        {
            // Start time for the elapsed-seconds debug line written in finally.
            DateTime __tmpDateBegin = DateTime.Now;
            // Only set to success after the whole file is written and closed, so it is still 0
            // when the save folder is missing and the writing branch is skipped.
            int retCode = 0;

            string _resultInfo = String.Empty;
            string startof = String.Empty;
            // Running sum of the first byte of each numDataList entry; this value becomes the
            // record total written ahead of the records.
            int total_Size = 0;
            // Stays null unless the summed total is positive, and a null here keeps the total byte
            // out of the file.
            byte[] addNumSize = null;
            // Declared outside try so that finally can close the stream when an exception is
            // thrown after the file has been opened.
            System.IO.FileStream fs = null;

            try
            {
                {
                    startof = "CS"; // 2バイト固定（バージョンによらず）
                    UInt16 version = 1; // 2バイト固定
                    // Header length, which is also the start of the first section: 2 bytes of
                    // "CS", 2 of version and six 4-byte ints make 28. The literal 28 is added
                    // again below when the key and record offsets are computed, so a header change
                    // has to update all of them together.
                    int dataPos = 28;
                    // The path and name go in as arguments, so braces in them are kept as they are.
                    string EvrInfoFilePath = string.Format("{0}\\{1}.dat", strWinSavePath, strWinSaveFileName);
                    int evrByteCnt = 0;
                    byte[] evrInfoData = null;
                    // A missing .dat is not an error: the section is simply empty and its size
                    // field in the header is written as 0.
                    if (System.IO.File.Exists(EvrInfoFilePath) == true)
                    {
                        evrInfoData = System.IO.File.ReadAllBytes(EvrInfoFilePath);
                        evrByteCnt = evrInfoData.Length;
                    }
                    else
                    {
                        evrByteCnt = 0;
                    }
                    byte[] wKeyData = bsetData;
                    int settingDataPos;
                    int settingDataSize;
                    // With no key block, both its offset and its size are written as 0 instead of
                    // an offset just past the .dat.
                    if (null == wKeyData)
                    {
                        settingDataPos = 0;
                        settingDataSize = 0;
                    }
                    else
                    {
                        // The key block starts right after the header and the .dat; for example, a
                        // 100-byte .dat puts it at 128.
                        settingDataPos = evrByteCnt + 28;   // 後続のシステム（CAMERA）キー設定データの格納先
                        settingDataSize = wKeyData.Length; // PZT情報以外のシステムキー設定データのサイズ
                    }

                    int addDataPos = 0;
                    int addDataSize = 0; // 自動高画質等の追加情報ファイルのサイズ

                    // Indexes the lists in step, so entry i of each list belongs to the same
                    // record. A null numDataList fails on Count before the per-item check below is
                    // reached, and the exception becomes the failure code.
                    for (int i = 0; i < numDataList.Count; i++)
                    {
                        ArrayList tmpal = numDataList;
                        if (tmpal != null)
                        {
                            byte[] findSetNum = (byte[])tmpal[i];
                            int num;
                            // A byte's ToString gives its decimal digits, so the parse yields that
                            // byte's value, 0 to 255. Only the first byte of each entry is
                            // counted: entries starting with 2 and 3 give a total of 5.
                            if (int.TryParse(findSetNum[0].ToString(), out num) == false)
                            {
                                total_Size = 0;
                            }
                            else
                            { 
                                total_Size = num + total_Size;
                            }
                        
                            // A record adds to the size only when its camera data exists and the
                            // running total is non-zero. Otherwise position and size both drop
                            // back to 0, so only records after the last such reset are counted.
                            if (null != (byte[])bCamEvrList[i] && total_Size != 0)
                            {
                                byte[] lenData = (byte[])numDataList[i];
                                byte[] actualSetDataLen = (byte[])sizeDataList[i];
                                byte[] camData = (byte[])bCamEvrList[i];

                                // The records follow the header, the .dat and the key block, which
                                // may be absent. Example: a 100-byte .dat and a 50-byte key block give
                                // 128 + 50 = 178.
                                addDataPos = evrByteCnt + 28 + settingDataSize;
                                // Adds this record's length to the running size as the size-entry
                                // length plus the camera-data length minus one plus the
                                // numDataList-entry length. Example: lengths 1, 10 and 1 give 11,
                                // and a second identical record brings the size to 22.
                                addDataSize = actualSetDataLen.Length + camData.Length - 1 + (lenData.Length + addDataSize);
                            }
                            else
                            {
                                addDataPos = 0;
                                addDataSize = 0; 
                            }
                        }
                        else
                        {
                            total_Size = 0;
                            addDataPos = 0;
                            addDataSize = 0;
                        }
                    }

                    // BitConverter returns the total in host byte order; a total of zero or less
                    // leaves addNumSize null.
                    if (total_Size > 0)
                    {
                        addNumSize = System.BitConverter.GetBytes(total_Size);
                    }
                    // The file is opened and written only when the folder exists; otherwise the
                    // try block ends with nothing written.
                    if (Directory.Exists(strWinSavePath))
                    {
                        // 保存先が存在できた場合

                        // 編集ツールで読み込むPCSファイルのファル名（拡張子含む）
                        string strFileName = string.Format("{0}\\{1}.pcs", strWinSavePath, strWinSaveFileName);

                        // FileMode.Create truncates any existing .pcs with the same name, so a run
                        // that throws partway can leave a partial file behind.
                        fs = new System.IO.FileStream(strFileName,
                            System.IO.FileMode.Create,
                            System.IO.FileAccess.Write);

                        Encoding encUTF8 = Encoding.UTF8;

                        // The two ASCII characters of "CS" encode to exactly two UTF-8 bytes, the
                        // first two bytes of the header.
                        byte[] strData = encUTF8.GetBytes(startof);

                        // GetBytes on the UInt16 version gives two bytes, and copying them in
                        // reverse puts the high byte first on a little-endian host, so version 1
                        // is written as 00 01.
                        byte[] bVer = BitConverter.GetBytes(version);
                        byte[] versionData = new byte[bVer.Length];

                        for (int i = 0; i < bVer.Length; i++)
                        {
                            versionData[i] = bVer[bVer.Length - i - 1];
                        }


                        // Each 4-byte int below is reversed the same way; dataPos 28 is written as
                        // 00 00 00 1C on a little-endian host.
                        byte[] iData = BitConverter.GetBytes(dataPos);
                        byte[] dataPosData = new byte[iData.Length];

                        for (int i = 0; i < iData.Length; i++)
                        {
                            dataPosData[i] = iData[iData.Length - i - 1];
                        }

                        // The .dat length becomes the header's .dat size field; it is 0 when no
                        // .dat was found.
                        byte[] evrCntData = BitConverter.GetBytes(evrByteCnt);
                        byte[] evrByteData = new byte[evrCntData.Length];

                        for (int i = 0; i < evrCntData.Length; i++)
                        {
                            evrByteData[i] = evrCntData[evrCntData.Length - i - 1];
                        }

                        // Key block offset and size; both are 0 when bsetData is null.
                        byte[] settingDataPosData0 = BitConverter.GetBytes(settingDataPos);
                        byte[] settingDataPosData = new byte[settingDataPosData0.Length];

                        for (int i = 0; i < settingDataPosData0.Length; i++)
                        {
                            settingDataPosData[i] = settingDataPosData0[settingDataPosData0.Length - i - 1];
                        }

                        byte[] settingDataSizeData0 = BitConverter.GetBytes(settingDataSize);
                        byte[] settingDataSizeData = new byte[settingDataSizeData0.Length];

                        for (int i = 0; i < settingDataSizeData0.Length; i++)
                        {
                            settingDataSizeData[i] = settingDataSizeData0[settingDataSizeData0.Length - i - 1];
                        }

                        // Record offset and size keep the values left by the last loop pass, so a
                        // reset on the final entry writes both as 0.
                        byte[] addDataPosData0 = BitConverter.GetBytes(addDataPos);
                        byte[] addDataPosData = new byte[addDataPosData0.Length];

                        for (int i = 0; i < addDataPosData0.Length; i++)
                        {
                            addDataPosData[i] = addDataPosData0[addDataPosData0.Length - i - 1];
                        }

                        byte[] addDataSizeData0 = BitConverter.GetBytes(addDataSize);
                        byte[] addDataSizeData = new byte[addDataSizeData0.Length];

                        for (int i = 0; i < addDataSizeData0.Length; i++)
                        {
                            addDataSizeData[i] = addDataSizeData0[addDataSizeData0.Length - i - 1];
                        }


                        // ヘッダ部文字列
                        byte[] c5Data = new byte[addDataSizeData.Length + addDataPosData.Length + settingDataSizeData.Length + settingDataPosData.Length + evrCntData.Length + dataPosData.Length + versionData.Length + strData.Length];

                        // The fields are packed in the order CS, version, data position, .dat
                        // size, key position, key size, record position and record size, at
                        // offsets 0, 2, 4, 8, 12, 16, 20 and 24, which fills 28 bytes. evrCntData
                        // and evrByteData have the same length, so the buffer size matches the
                        // copies.
                        strData.CopyTo(c5Data, 0);
                        versionData.CopyTo(c5Data, strData.Length);
                        dataPosData.CopyTo(c5Data, versionData.Length + strData.Length);
                        evrByteData.CopyTo(c5Data, dataPosData.Length + versionData.Length + strData.Length);
                        settingDataPosData.CopyTo(c5Data, evrByteData.Length + dataPosData.Length + versionData.Length + strData.Length);
                        settingDataSizeData.CopyTo(c5Data, settingDataPosData.Length + evrByteData.Length + dataPosData.Length + versionData.Length + strData.Length);
                        addDataPosData.CopyTo(c5Data, settingDataSizeData.Length + settingDataPosData.Length + evrByteData.Length + dataPosData.Length + versionData.Length + strData.Length);
                        addDataSizeData.CopyTo(c5Data, addDataPosData.Length + settingDataSizeData.Length + settingDataPosData.Length + evrByteData.Length + dataPosData.Length + versionData.Length + strData.Length);


                        // The header goes first so that a reader finds the section offsets at
                        // fixed positions.
                        for (int j = 0; j < c5Data.Length; j++)
                        {
                            fs.WriteByte(c5Data[j]);
                        }


                        // The .dat bytes go directly after the header at offset 28, which matches
                        // the dataPos field.
                        if (null != evrInfoData)
                        {
                            for (int j = 0; j < evrInfoData.Length; j++)
                            {
                                fs.WriteByte(evrInfoData[j]);
                            }
                        }
                        

                        // ③システム（CAMERA）キー設定ファイルを読み込み
                        if (null != wKeyData)
                        {
                            // The key block follows the .dat, at the settingDataPos written in the
                            // header.
                            for (int i = 0; i < wKeyData.Length; i++)
                            {
                                fs.WriteByte(wKeyData[i]);
                            }
                        }

                        // Only element 0 is written, as a single byte. On a little-endian host
                        // this is the low byte, so a total of 5 is written as 05.
                        if (null != addNumSize)
                        {
                            fs.WriteByte(addNumSize[0]);
                        }
 
                        // Records are written only when the total is non-zero. For each index the
                        // writer emits the addDataList bytes, then one byte from the size entry,
                        // then the camera data.
                        if (total_Size != 0)
                        {
                            for (int i = 0; i < numDataList.Count; i++)
                            {
                                // ④-1自動高画質等の追加情報の文字列を読み込み
                                byte[] addData = (byte[])addDataList[i];
                                // A null entry in any of the three lists skips only that part, so
                                // that record is shorter while later records keep their order.
                                if (null != addData)
                                {
                                    for (int j = 0; j < addData.Length; j++)
                                    {
                                        fs.WriteByte(addData[j]);
                                    }
                                }

                                // ④-1自動高画質等の追加情報のサイズを読み込み
                                byte[] actualSetDataLen = (byte[])sizeDataList[i];
                                if (null != actualSetDataLen)
                                {
                                    // Only the first byte of the size entry is written, whatever
                                    // the entry's length.
                                    fs.WriteByte(actualSetDataLen[0]);
                                }
                      
                                // ④-1自動高画質等の追加情報の情報データを読み込み
                                byte[] camData = (byte[])bCamEvrList[i];
                                if (null != camData)
                                {
                                    for (int j = 0; j < camData.Length; j++)
                                    {
                                        fs.WriteByte(camData[j]);
                                    }
                                }
                            }
                        }

                        // 終了処理
                        encUTF8 = null;
                        // Releases the local buffers; the stream is closed afterwards.
                        strData = null;
                        dataPosData = null;
                        iData = null;
                        evrCntData = null;
                        evrByteData = null;
                        versionData = null;
                        bVer = null;
                        settingDataPosData = null;
                        settingDataPosData0 = null;
                        settingDataSizeData = null;
                        settingDataSizeData0 = null;
                        addDataPosData = null;
                        addDataPosData0 = null;
                        addDataSizeData = null;
                        addDataSizeData0 = null;
                        c5Data = null;
                        // The stream is closed before success is set, so an exception raised while
                        // flushing on close is caught and reported as a failure.
                        fs.Close();

                        // Success is recorded only after every section has been written and the
                        // stream closed.
                        retCode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                    }
                }
            }
            catch (AdminConsoleException adminConExp)
            {
                WriteAppLog(adminConExp);
                // Both catch blocks log the exception and set the same code, so the result does
                // not show which kind of exception occurred.
                retCode = MakeDllRetCode(7019, 5002);
            }
            catch (Exception exp)
            {
                WriteAppLog(exp);
                // Any other exception ends the same way, including invalid casts or out-of-range
                // indexes in the lists and file I/O errors.
                retCode = MakeDllRetCode(7019, 5002);
            }
            finally
            {
                string resultStr;
                // 例外で抜けた場合もファイルを閉じる
                if (null != fs)
                {
                    // This also runs after the normal Close above; closing a FileStream that is
                    // already closed has no further effect.
                    fs.Close();
                }
                // IsSuccess only chooses the OK/NG label for the debug line and leaves retCode
                // unchanged.
                if (IsSuccess(retCode))
                {
                    resultStr = "OK";
                }
                else
                {
                    resultStr = "NG";
                }

                TimeSpan __tmpDateSpan = DateTime.Now - __tmpDateBegin;
                // Writes the elapsed seconds and the label to debug output only.
                Debug.WriteLine(string.Format("【所要時間】PCSファイル生成処理: {0}秒 結果:{1}", __tmpDateSpan.TotalSeconds, resultStr));
            }

            return retCode;
        }


        /// <summary>
        /// Writes the same .pcs layout as CreatePCSFile_Multi, but puts 2 in the version field and
        /// stores the record total as two bytes with the higher byte first. Inputs, return codes,
        /// the result of 0 when the folder is missing, and the list-length requirements are the
        /// same as in the version 1 writer.
        /// </summary>
        protected int CreatePCSFile_MultiVer2(string strWinSavePath, string strWinSaveFileName, ref byte[] bsetData, ref ArrayList numDataList, ref ArrayList addDataList, ref ArrayList sizeDataList, ref ArrayList bCamEvrList)
        {
            DateTime __tmpDateBegin = DateTime.Now;
            int retCode = 0;

            string _resultInfo = String.Empty;
            string startof = String.Empty;
            int total_Size = 0;
            byte[] addNumSize = null;
            // Kept outside try so that finally can close the stream after a failure.
            System.IO.FileStream fs = null;


            try
            {
                {
                    startof = "CS"; // 2バイト固定（バージョンによらず）
                    // Version 2 marks files whose record total takes two bytes.
                    UInt16 version = 2; // 2バイト固定
                    int dataPos = 28;
                    string EvrInfoFilePath = string.Format("{0}\\{1}.dat", strWinSavePath, strWinSaveFileName);
                    int evrByteCnt = 0;
                    byte[] evrInfoData = null;
                    // As in version 1, a missing .dat leaves its section empty and its size field
                    // 0.
                    if (System.IO.File.Exists(EvrInfoFilePath) == true)
                    {
                        evrInfoData = System.IO.File.ReadAllBytes(EvrInfoFilePath);
                        evrByteCnt = evrInfoData.Length;
                    }
                    else
                    {
                        evrByteCnt = 0;
                    }
                    byte[] wKeyData = bsetData;
                    int settingDataPos;
                    int settingDataSize;
                    if (null == wKeyData)
                    {
                        settingDataPos = 0;
                        settingDataSize = 0;
                    }
                    else
                    {
                        // The key block is placed after the header and the .dat; with no .dat it
                        // starts at 28.
                        settingDataPos = evrByteCnt + 28;   // 後続のシステム（CAMERA）キー設定データの格納先
                        settingDataSize = wKeyData.Length; // PZT情報以外のシステムキー設定データのサイズ
                    }

                    int addDataPos = 0;
                    int addDataSize = 0; // 自動高画質等の追加情報ファイルのサイズ

                    // Same pass as in the version 1 writer: it sums the first bytes of the
                    // numDataList entries and accumulates the record size.
                    for (int i = 0; i < numDataList.Count; i++)
                    {
                        ArrayList tmpal = numDataList;
                        if (tmpal != null)
                        {
                            byte[] findSetNum = (byte[])tmpal[i];
                            int num;
                            // The parse of a byte's decimal text gives its value, so only the
                            // first byte of each entry adds to the total.
                            if (int.TryParse(findSetNum[0].ToString(), out num) == false)
                            {
                                total_Size = 0;
                            }
                            else
                            {
                                total_Size = num + total_Size;
                            }

                            // A null camera entry, or a total that is still zero, resets both the
                            // position and the size to 0.
                            if (null != (byte[])bCamEvrList[i] && total_Size != 0)
                            {
                                byte[] lenData = (byte[])numDataList[i];
                                byte[] actualSetDataLen = (byte[])sizeDataList[i];
                                byte[] camData = (byte[])bCamEvrList[i];

                                // Example: with no .dat and a 50-byte key block, the records start
                                // at 78.
                                addDataPos = evrByteCnt + 28 + settingDataSize;
                                // Each counted record adds its size-entry and numDataList-entry
                                // lengths plus its camera-data length minus one to the running
                                // size.
                                addDataSize = actualSetDataLen.Length + camData.Length - 1 + (lenData.Length + addDataSize);
                            }
                            else
                            {
                                addDataPos = 0;
                                addDataSize = 0;
                            }
                        }
                        else
                        {
                            total_Size = 0;
                            addDataPos = 0;
                            addDataSize = 0;
                        }
                    }

                    // GetBytes gives four bytes in host order, and only the lowest two are written
                    // below.
                    if (total_Size > 0)
                    {
                        addNumSize = System.BitConverter.GetBytes(total_Size);
                    }

                    if (Directory.Exists(strWinSavePath))
                    {
                        // 保存先が存在できた場合

                        // 編集ツールで読み込むPCSファイルのファル名（拡張子含む）
                        string strFileName = string.Format("{0}\\{1}.pcs", strWinSavePath, strWinSaveFileName);

                        // Creates or truncates <name>.pcs in the save folder.
                        fs = new System.IO.FileStream(strFileName,
                            System.IO.FileMode.Create,
                            System.IO.FileAccess.Write);

                        Encoding encUTF8 = Encoding.UTF8;

                        byte[] strData = encUTF8.GetBytes(startof);

                        byte[] bVer = BitConverter.GetBytes(version);
                        byte[] versionData = new byte[bVer.Length];

                        for (int i = 0; i < bVer.Length; i++)
                        {
                            // The version is copied high byte first, so 2 is written as 00 02 on a
                            // little-endian host.
                            versionData[i] = bVer[bVer.Length - i - 1];
                        }


                        byte[] iData = BitConverter.GetBytes(dataPos);
                        byte[] dataPosData = new byte[iData.Length];

                        for (int i = 0; i < iData.Length; i++)
                        {
                            dataPosData[i] = iData[iData.Length - i - 1];
                        }

                        byte[] evrCntData = BitConverter.GetBytes(evrByteCnt);
                        byte[] evrByteData = new byte[evrCntData.Length];

                        for (int i = 0; i < evrCntData.Length; i++)
                        {
                            evrByteData[i] = evrCntData[evrCntData.Length - i - 1];
                        }

                        byte[] settingDataPosData0 = BitConverter.GetBytes(settingDataPos);
                        byte[] settingDataPosData = new byte[settingDataPosData0.Length];

                        for (int i = 0; i < settingDataPosData0.Length; i++)
                        {
                            settingDataPosData[i] = settingDataPosData0[settingDataPosData0.Length - i - 1];
                        }

                        byte[] settingDataSizeData0 = BitConverter.GetBytes(settingDataSize);
                        byte[] settingDataSizeData = new byte[settingDataSizeData0.Length];

                        for (int i = 0; i < settingDataSizeData0.Length; i++)
                        {
                            settingDataSizeData[i] = settingDataSizeData0[settingDataSizeData0.Length - i - 1];
                        }

                        byte[] addDataPosData0 = BitConverter.GetBytes(addDataPos);
                        byte[] addDataPosData = new byte[addDataPosData0.Length];

                        for (int i = 0; i < addDataPosData0.Length; i++)
                        {
                            addDataPosData[i] = addDataPosData0[addDataPosData0.Length - i - 1];
                        }

                        byte[] addDataSizeData0 = BitConverter.GetBytes(addDataSize);
                        byte[] addDataSizeData = new byte[addDataSizeData0.Length];

                        for (int i = 0; i < addDataSizeData0.Length; i++)
                        {
                            addDataSizeData[i] = addDataSizeData0[addDataSizeData0.Length - i - 1];
                        }


                        // ヘッダ部文字列
                        byte[] c5Data = new byte[addDataSizeData.Length + addDataPosData.Length + settingDataSizeData.Length + settingDataPosData.Length + evrCntData.Length + dataPosData.Length + versionData.Length + strData.Length];

                        // The header layout and offsets are the same as in version 1; only the
                        // version bytes differ.
                        strData.CopyTo(c5Data, 0);
                        versionData.CopyTo(c5Data, strData.Length);
                        dataPosData.CopyTo(c5Data, versionData.Length + strData.Length);
                        evrByteData.CopyTo(c5Data, dataPosData.Length + versionData.Length + strData.Length);
                        settingDataPosData.CopyTo(c5Data, evrByteData.Length + dataPosData.Length + versionData.Length + strData.Length);
                        settingDataSizeData.CopyTo(c5Data, settingDataPosData.Length + evrByteData.Length + dataPosData.Length + versionData.Length + strData.Length);
                        addDataPosData.CopyTo(c5Data, settingDataSizeData.Length + settingDataPosData.Length + evrByteData.Length + dataPosData.Length + versionData.Length + strData.Length);
                        addDataSizeData.CopyTo(c5Data, addDataPosData.Length + settingDataSizeData.Length + settingDataPosData.Length + evrByteData.Length + dataPosData.Length + versionData.Length + strData.Length);


                        // The 28 header bytes are written before any section.
                        for (int j = 0; j < c5Data.Length; j++)
                        {
                            fs.WriteByte(c5Data[j]);
                        }


                        // ②システム（CAMERA）スロットのEvr情報を読み込み
                        if (null != evrInfoData)
                        {
                            for (int j = 0; j < evrInfoData.Length; j++)
                            {
                                fs.WriteByte(evrInfoData[j]);
                            }
                        }

                        // ③システム（CAMERA）キー設定ファイルを読み込み
                        if (null != wKeyData)
                        {
                            for (int i = 0; i < wKeyData.Length; i++)
                            {
                                fs.WriteByte(wKeyData[i]);
                            }
                        }


                        // Unlike version 1, the total bytes are written inside this check,
                        // together with the records.
                        if (total_Size != 0)
                        {
                            //SIZEデータを分かり安くする為、大きいサイズを前に。Verを1から2に変更
                            if (null != addNumSize)
                            {
                                // On a little-endian host elements 1 and 0 are the second-lowest
                                // and lowest bytes, so a total of 300 is written as 01 2C; the two
                                // upper bytes of the int are not written.
                                fs.WriteByte(addNumSize[1]);
                                fs.WriteByte(addNumSize[0]);
                            }

                            // The per-record layout matches version 1: addDataList bytes, one size
                            // byte, then the camera data.
                            for (int i = 0; i < numDataList.Count; i++)
                            {
                                // ④-1自動高画質等の追加情報の文字列を読み込み
                                byte[] addData = (byte[])addDataList[i];
                                if (null != addData)
                                {
                                    for (int j = 0; j < addData.Length; j++)
                                    {
                                        fs.WriteByte(addData[j]);
                                    }
                                }

                                // ④-1自動高画質等の追加情報のサイズを読み込み
                                byte[] actualSetDataLen = (byte[])sizeDataList[i];
                                if (null != actualSetDataLen)
                                {
                                    // Only the first byte of the size entry is written.
                                    fs.WriteByte(actualSetDataLen[0]);
                                }

                                // ④-1自動高画質等の追加情報の情報データを読み込み
                                byte[] camData = (byte[])bCamEvrList[i];
                                if (null != camData)
                                {
                                    for (int j = 0; j < camData.Length; j++)
                                    {
                                        fs.WriteByte(camData[j]);
                                    }
                                }
                            }
                        }

                        // 終了処理
                        encUTF8 = null;
                        strData = null;
                        dataPosData = null;
                        iData = null;
                        evrCntData = null;
                        evrByteData = null;
                        versionData = null;
                        bVer = null;
                        settingDataPosData = null;
                        settingDataPosData0 = null;
                        settingDataSizeData = null;
                        settingDataSizeData0 = null;
                        addDataPosData = null;
                        addDataPosData0 = null;
                        addDataSizeData = null;
                        addDataSizeData0 = null;
                        c5Data = null;
                        // Closing before success is set means an error while flushing is reported
                        // as a failure.
                        fs.Close();

                        retCode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                    }
                }
            }
            catch (AdminConsoleException adminConExp)
            {
                WriteAppLog(adminConExp);
                // Both exception paths return the same failure code after logging.
                retCode = MakeDllRetCode(7019, 5002);
            }
            catch (Exception exp)
            {
                WriteAppLog(exp);
                retCode = MakeDllRetCode(7019, 5002);
            }
            finally
            {
                string resultStr;
                // 例外で抜けた場合もファイルを閉じる
                if (null != fs)
                {
                    // Closing the stream again after a normal Close has no effect; after an
                    // exception, this is the call that releases the file.
                    fs.Close();
                }
                if (IsSuccess(retCode))
                {
                    resultStr = "OK";
                }
                else
                {
                    resultStr = "NG";
                }

                TimeSpan __tmpDateSpan = DateTime.Now - __tmpDateBegin;
                Debug.WriteLine(string.Format("【所要時間】PCSファイル生成処理: {0}秒 結果:{1}", __tmpDateSpan.TotalSeconds, resultStr));
            }

            return retCode;
        }

        /// <summary>
        /// Identical to CreatePCSFile_MultiVer2 in every step except that the version field is 3:
        /// the .dat, key block, two-byte total and record layout are unchanged.
        /// </summary>
        protected int CreatePCSFile_MultiVer3(string strWinSavePath, string strWinSaveFileName, ref byte[] bsetData, ref ArrayList numDataList, ref ArrayList addDataList, ref ArrayList sizeDataList, ref ArrayList bCamEvrList)
        {
            DateTime __tmpDateBegin = DateTime.Now;
            int retCode = 0;

            string _resultInfo = String.Empty;
            string startof = String.Empty;
            int total_Size = 0;
            byte[] addNumSize = null;
            System.IO.FileStream fs = null;


            try
            {
                {
                    startof = "CS"; // 2バイト固定（バージョンによらず）
                    // This is the only value that differs from the version 2 writer; the header
                    // shows it as 00 03 on a little-endian host.
                    UInt16 version = 3; // 2バイト固定
                    int dataPos = 28;
                    string EvrInfoFilePath = string.Format("{0}\\{1}.dat", strWinSavePath, strWinSaveFileName);
                    int evrByteCnt = 0;
                    byte[] evrInfoData = null;
                    // The .dat is optional here too; without it the key block starts right after
                    // the header.
                    if (System.IO.File.Exists(EvrInfoFilePath) == true)
                    {
                        evrInfoData = System.IO.File.ReadAllBytes(EvrInfoFilePath);
                        evrByteCnt = evrInfoData.Length;
                    }
                    else
                    {
                        evrByteCnt = 0;
                    }
                    byte[] wKeyData = bsetData;
                    int settingDataPos;
                    int settingDataSize;
                    if (null == wKeyData)
                    {
                        settingDataPos = 0;
                        settingDataSize = 0;
                    }
                    else
                    {
                        settingDataPos = evrByteCnt + 28;   // 後続のシステム（CAMERA）キー設定データの格納先
                        settingDataSize = wKeyData.Length; // PZT情報以外のシステムキー設定データのサイズ
                    }

                    int addDataPos = 0;
                    int addDataSize = 0; // 自動高画質等の追加情報ファイルのサイズ

                    for (int i = 0; i < numDataList.Count; i++)
                    {
                        ArrayList tmpal = numDataList;
                        if (tmpal != null)
                        {
                            byte[] findSetNum = (byte[])tmpal[i];
                            int num;
                            // Sums the first byte of each numDataList entry, giving the total that
                            // is written as two bytes below.
                            if (int.TryParse(findSetNum[0].ToString(), out num) == false)
                            {
                                total_Size = 0;
                            }
                            else
                            {
                                total_Size = num + total_Size;
                            }

                            if (null != (byte[])bCamEvrList[i] && total_Size != 0)
                            {
                                byte[] lenData = (byte[])numDataList[i];
                                byte[] actualSetDataLen = (byte[])sizeDataList[i];
                                byte[] camData = (byte[])bCamEvrList[i];

                                addDataPos = evrByteCnt + 28 + settingDataSize;
                                // Running size of the record section, reset to 0 whenever a record
                                // has no camera data or the total is still zero.
                                addDataSize = actualSetDataLen.Length + camData.Length - 1 + (lenData.Length + addDataSize);
                            }
                            else
                            {
                                addDataPos = 0;
                                addDataSize = 0;
                            }
                        }
                        else
                        {
                            total_Size = 0;
                            addDataPos = 0;
                            addDataSize = 0;
                        }
                    }

                    if (total_Size > 0)
                    {
                        // A positive total is converted to host-order bytes; otherwise no total is
                        // written.
                        addNumSize = System.BitConverter.GetBytes(total_Size);
                    }

                    // When the folder is missing, nothing is written and retCode stays 0.
                    if (Directory.Exists(strWinSavePath))
                    {
                        // 保存先が存在できた場合

                        // 編集ツールで読み込むPCSファイルのファル名（拡張子含む）
                        string strFileName = string.Format("{0}\\{1}.pcs", strWinSavePath, strWinSaveFileName);

                        fs = new System.IO.FileStream(strFileName,
                            System.IO.FileMode.Create,
                            System.IO.FileAccess.Write);

                        Encoding encUTF8 = Encoding.UTF8;

                        byte[] strData = encUTF8.GetBytes(startof);

                        byte[] bVer = BitConverter.GetBytes(version);
                        byte[] versionData = new byte[bVer.Length];

                        for (int i = 0; i < bVer.Length; i++)
                        {
                            versionData[i] = bVer[bVer.Length - i - 1];
                        }


                        byte[] iData = BitConverter.GetBytes(dataPos);
                        byte[] dataPosData = new byte[iData.Length];

                        for (int i = 0; i < iData.Length; i++)
                        {
                            dataPosData[i] = iData[iData.Length - i - 1];
                        }

                        byte[] evrCntData = BitConverter.GetBytes(evrByteCnt);
                        byte[] evrByteData = new byte[evrCntData.Length];

                        for (int i = 0; i < evrCntData.Length; i++)
                        {
                            evrByteData[i] = evrCntData[evrCntData.Length - i - 1];
                        }

                        byte[] settingDataPosData0 = BitConverter.GetBytes(settingDataPos);
                        byte[] settingDataPosData = new byte[settingDataPosData0.Length];

                        for (int i = 0; i < settingDataPosData0.Length; i++)
                        {
                            settingDataPosData[i] = settingDataPosData0[settingDataPosData0.Length - i - 1];
                        }

                        byte[] settingDataSizeData0 = BitConverter.GetBytes(settingDataSize);
                        byte[] settingDataSizeData = new byte[settingDataSizeData0.Length];

                        for (int i = 0; i < settingDataSizeData0.Length; i++)
                        {
                            settingDataSizeData[i] = settingDataSizeData0[settingDataSizeData0.Length - i - 1];
                        }

                        byte[] addDataPosData0 = BitConverter.GetBytes(addDataPos);
                        byte[] addDataPosData = new byte[addDataPosData0.Length];

                        for (int i = 0; i < addDataPosData0.Length; i++)
                        {
                            addDataPosData[i] = addDataPosData0[addDataPosData0.Length - i - 1];
                        }

                        byte[] addDataSizeData0 = BitConverter.GetBytes(addDataSize);
                        byte[] addDataSizeData = new byte[addDataSizeData0.Length];

                        for (int i = 0; i < addDataSizeData0.Length; i++)
                        {
                            addDataSizeData[i] = addDataSizeData0[addDataSizeData0.Length - i - 1];
                        }


                        // ヘッダ部文字列
                        byte[] c5Data = new byte[addDataSizeData.Length + addDataPosData.Length + settingDataSizeData.Length + settingDataPosData.Length + evrCntData.Length + dataPosData.Length + versionData.Length + strData.Length];

                        strData.CopyTo(c5Data, 0);
                        versionData.CopyTo(c5Data, strData.Length);
                        // The header fields follow the same 28-byte order and offsets as in the
                        // other two writers.
                        dataPosData.CopyTo(c5Data, versionData.Length + strData.Length);
                        evrByteData.CopyTo(c5Data, dataPosData.Length + versionData.Length + strData.Length);
                        settingDataPosData.CopyTo(c5Data, evrByteData.Length + dataPosData.Length + versionData.Length + strData.Length);
                        settingDataSizeData.CopyTo(c5Data, settingDataPosData.Length + evrByteData.Length + dataPosData.Length + versionData.Length + strData.Length);
                        addDataPosData.CopyTo(c5Data, settingDataSizeData.Length + settingDataPosData.Length + evrByteData.Length + dataPosData.Length + versionData.Length + strData.Length);
                        addDataSizeData.CopyTo(c5Data, addDataPosData.Length + settingDataSizeData.Length + settingDataPosData.Length + evrByteData.Length + dataPosData.Length + versionData.Length + strData.Length);


                        for (int j = 0; j < c5Data.Length; j++)
                        {
                            fs.WriteByte(c5Data[j]);
                        }


                        // ②システム（CAMERA）スロットのEvr情報を読み込み
                        if (null != evrInfoData)
                        {
                            // The .dat bytes start at offset 28.
                            for (int j = 0; j < evrInfoData.Length; j++)
                            {
                                fs.WriteByte(evrInfoData[j]);
                            }
                        }

                        // ③システム（CAMERA）キー設定ファイルを読み込み
                        if (null != wKeyData)
                        {
                            // The key block bytes follow the .dat.
                            for (int i = 0; i < wKeyData.Length; i++)
                            {
                                fs.WriteByte(wKeyData[i]);
                            }
                        }


                        if (total_Size != 0)
                        {
                            //SIZEデータを分かり安くする為、大きいサイズを前に。Verを1から2に変更
                            if (null != addNumSize)
                            {
                                // Higher byte first, as in version 2: a total of 5 is written as
                                // 00 05.
                                fs.WriteByte(addNumSize[1]);
                                fs.WriteByte(addNumSize[0]);
                            }

                            // Each record is its addDataList bytes, one size byte, and the camera
                            // data, skipping any null part.
                            for (int i = 0; i < numDataList.Count; i++)
                            {
                                // ④-1自動高画質等の追加情報の文字列を読み込み
                                byte[] addData = (byte[])addDataList[i];
                                if (null != addData)
                                {
                                    for (int j = 0; j < addData.Length; j++)
                                    {
                                        fs.WriteByte(addData[j]);
                                    }
                                }

                                // ④-1自動高画質等の追加情報のサイズを読み込み
                                byte[] actualSetDataLen = (byte[])sizeDataList[i];
                                if (null != actualSetDataLen)
                                {
                                    fs.WriteByte(actualSetDataLen[0]);
                                }

                                // ④-1自動高画質等の追加情報の情報データを読み込み
                                byte[] camData = (byte[])bCamEvrList[i];
                                if (null != camData)
                                {
                                    for (int j = 0; j < camData.Length; j++)
                                    {
                                        fs.WriteByte(camData[j]);
                                    }
                                }
                            }
                        }

                        // 終了処理
                        encUTF8 = null;
                        strData = null;
                        dataPosData = null;
                        iData = null;
                        evrCntData = null;
                        evrByteData = null;
                        versionData = null;
                        bVer = null;
                        settingDataPosData = null;
                        settingDataPosData0 = null;
                        settingDataSizeData = null;
                        settingDataSizeData0 = null;
                        addDataPosData = null;
                        addDataPosData0 = null;
                        addDataSizeData = null;
                        addDataSizeData0 = null;
                        c5Data = null;
                        // Any exception while flushing on close lands in the catch blocks, so
                        // success is not set.
                        fs.Close();

                        retCode = MakeDllRetCode(DLL_RET_SUCCESS, DLL_RET_SUCCESS);
                    }
                }
            }
            catch (AdminConsoleException adminConExp)
            {
                WriteAppLog(adminConExp);
                retCode = MakeDllRetCode(7019, 5002);
            }
            catch (Exception exp)
            {
                WriteAppLog(exp);
                // Every exception path leaves the same failure code.
                retCode = MakeDllRetCode(7019, 5002);
            }
            finally
            {
                string resultStr;
                // 例外で抜けた場合もファイルを閉じる
                if (null != fs)
                {
                    // Makes sure the file is released when an exception left the stream open.
                    fs.Close();
                }
                if (IsSuccess(retCode))
                {
                    resultStr = "OK";
                }
                else
                {
                    resultStr = "NG";
                }

                TimeSpan __tmpDateSpan = DateTime.Now - __tmpDateBegin;
                // Elapsed seconds and the OK/NG label go to debug output only.
                Debug.WriteLine(string.Format("【所要時間】PCSファイル生成処理: {0}秒 結果:{1}", __tmpDateSpan.TotalSeconds, resultStr));
            }

            return retCode;
        }

    }
}
