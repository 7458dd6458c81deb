/*
 * Checks whether a file parses as a GXD400 v1.0x setup file by reading its sections as
 * FILE_TYPE_SETUP and passing the resulting code straight back.
 */
using System.Collections.Generic;

namespace Lorvolin.Bus.AdminConsole.AcFileIO
{
    /// <summary>
    /// GXD400 v1.0x系デコーダの設定ファイル
    /// </summary>
    public class DataFileGxd400V10x : DataFileGxd400
    {
        /// <summary>
        /// 設定ファイルとして正しい形式か
        /// </summary>
        /// <param name="strFilePath">確かめるファイル</param>
        /// <returns>処理結果コード(ファイルが無ければ詳細3019、形式違いは5034)</returns>
        public int IsValidSetupFile(string strFilePath)
        {
            SortedDictionary<int, byte[]> sections;
            // The parsed sections are thrown away; only the result code matters.
            return ReadSections(strFilePath, FILE_TYPE_SETUP, out sections);
        }
    }
}
