/*
 * Reads and writes the GXD400 settings file layout described in the remarks, and merges chosen
 * sections of a user's file into the file taken from the device. Merge parses both files with
 * ReadSections into dictionaries keyed by section number. It then overwrites or adds each source
 * section whose flag bit is set, rebuilds the bytes with ToBytes and saves them over the
 * destination. A read failure returns its code before anything is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcFileIO
{
    /// <summary>
    /// GXD400系デコーダの設定ファイル(/cgi-bin/getinfo?FILE=3 で取得する .bin)
    /// </summary>
    /// <remarks>
    /// 形式: 先頭4バイト "GXD4"、1バイトのファイル種別(1: 設定ファイル)、続いてセクションの並び。
    /// セクションは 1バイトの番号(0～63)、4バイトのデータ長(ビッグエンディアン)、データ。
    /// Merge の flags はビット n でセクション番号 n を選ぶ。
    /// </remarks>
    public class DataFileGxd400 : DataFileCtrl
    {
        /// <summary>ファイル先頭の識別子</summary>
        public static readonly byte[] FILE_MAGIC = { 0x47, 0x58, 0x44, 0x34 }; // 'G','X','D','4'
        /// <summary>ファイル種別: 設定ファイル</summary>
        public const int FILE_TYPE_SETUP = 1;
        /// <summary>セクション番号の上限(この値を含まない)</summary>
        public const int SECTION_MAX = 64;
        /// <summary>形式が正しくない</summary>
        public const int FILE_ERR_FORMAT = 5034;

        /// <summary>
        /// 選んだセクションを src から dest に写す(dest に無いセクションは加える)
        /// </summary>
        /// <param name="nFileType">両ファイルのファイル種別</param>
        /// <param name="strDestFile">書き込み先(機器から取得したファイル)</param>
        /// <param name="strSrcFile">写すセクションを持つファイル(ユーザーのファイル)</param>
        /// <param name="lFlags">写すセクションのビット</param>
        /// <returns>処理結果コード</returns>
        public int Merge(int nFileType, string strDestFile, string strSrcFile, long lFlags)
        {
            SortedDictionary<int, byte[]> destSections;
            SortedDictionary<int, byte[]> srcSections;
            int nRetCode = ReadSections(strDestFile, nFileType, out destSections);
            if (false == FileCtrl.IsSuccess(nRetCode))
            {
                return nRetCode;
            }
            nRetCode = ReadSections(strSrcFile, nFileType, out srcSections);
            if (false == FileCtrl.IsSuccess(nRetCode))
            {
                return nRetCode;
            }
            foreach (KeyValuePair<int, byte[]> section in srcSections)
            {
                // Bit n of lFlags selects section n, and ReadSections keeps keys below 64, so the
                // shift stays in range. For example, flags 0x5 copies sections 0 and 2 if src has
                // them, and sections found only in dest keep their data.
                if (0 != ((lFlags >> section.Key) & 1L))
                {
                    destSections[section.Key] = section.Value;
                }
            }
            // The sorted dictionary makes the saved file list sections in ascending number,
            // whatever their order was on disk.
            return new FileCtrl().Save(ToBytes(nFileType, destSections), strDestFile);
        }

        /// <summary>
        /// ファイルを読み、セクション番号ごとのデータにする
        /// </summary>
        /// <param name="strFilePath">読むファイル</param>
        /// <param name="nFileType">求めるファイル種別</param>
        /// <param name="sections">セクション番号ごとのデータ</param>
        /// <returns>処理結果コード(ファイルが無ければ詳細3019、形式違いは5034)</returns>
        protected int ReadSections(string strFilePath, int nFileType, out SortedDictionary<int, byte[]> sections)
        {
            sections = new SortedDictionary<int, byte[]>();
            if (string.IsNullOrEmpty(strFilePath) || false == File.Exists(strFilePath))
            {
                return DeviceCtrl.MakeDllRetCode(FileCtrl.FILE_ERR_CLASS, FileCtrl.FILE_ERR_NOT_FOUND);
            }
            byte[] data = File.ReadAllBytes(strFilePath);
            // The type byte directly follows the four-byte magic, so at least five bytes are
            // needed before either check.
            if (data.Length < FILE_MAGIC.Length + 1 || nFileType != data[FILE_MAGIC.Length])
            {
                return DeviceCtrl.MakeDllRetCode(FileCtrl.FILE_ERR_CLASS, FILE_ERR_FORMAT);
            }
            for (int nIndex = 0; nIndex < FILE_MAGIC.Length; nIndex++)
            {
                if (FILE_MAGIC[nIndex] != data[nIndex])
                {
                    return DeviceCtrl.MakeDllRetCode(FileCtrl.FILE_ERR_CLASS, FILE_ERR_FORMAT);
                }
            }
            int nPos = FILE_MAGIC.Length + 1;
            while (nPos < data.Length)
            {
                // Each header needs five bytes. A section number of 64 or more, or one already
                // seen, rejects the whole file rather than being skipped or overwritten.
                if (nPos + 5 > data.Length || SECTION_MAX <= data[nPos] || sections.ContainsKey(data[nPos]))
                {
                    return DeviceCtrl.MakeDllRetCode(FileCtrl.FILE_ERR_CLASS, FILE_ERR_FORMAT);
                }
                int nSection = data[nPos];
                // The big-endian length is built in a long, so a set top bit cannot make it
                // negative; for example, bytes 00 00 01 02 give 258.
                long lLength = ((long)data[nPos + 1] << 24) | ((long)data[nPos + 2] << 16) | ((long)data[nPos + 3] << 8) | data[nPos + 4];
                nPos += 5;
                // A length reaching past the end of the data is rejected, so a truncated file
                // never yields a short section.
                if (nPos + lLength > data.Length)
                {
                    return DeviceCtrl.MakeDllRetCode(FileCtrl.FILE_ERR_CLASS, FILE_ERR_FORMAT);
                }
                byte[] section = new byte[lLength];
                Array.Copy(data, nPos, section, 0, lLength);
                sections.Add(nSection, section);
                nPos += (int)lLength;
            }
            // Success packs DLL_RET_SUCCESS as both the class and the detail.
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
        }

        /// <summary>
        /// セクションをファイルの形式のバイト列にする
        /// </summary>
        protected static byte[] ToBytes(int nFileType, SortedDictionary<int, byte[]> sections)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(FILE_MAGIC, 0, FILE_MAGIC.Length);
                ms.WriteByte((byte)nFileType);
                foreach (KeyValuePair<int, byte[]> section in sections)
                {
                    int nLength = section.Value.Length;
                    // The header written back mirrors the reader: the number byte, then the length
                    // with its high byte first. The byte cast holds because the keys came from
                    // ReadSections.
                    ms.Write(new byte[] { (byte)section.Key, (byte)(nLength >> 24), (byte)(nLength >> 16), (byte)(nLength >> 8), (byte)nLength }, 0, 5);
                    ms.Write(section.Value, 0, nLength);
                }
                return ms.ToArray();
            }
        }
    }
}
