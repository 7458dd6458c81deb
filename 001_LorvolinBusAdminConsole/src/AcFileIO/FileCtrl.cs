/*
 * Writes byte arrays or UTF-8 text to disk, creating the parent folder first, and deletes files,
 * reporting save outcomes as packed DeviceCtrl result codes. The text overload only encodes and
 * calls the byte overload, so both share one error mapping. The static helpers forward to
 * DeviceCtrl to decode those codes.
 */
using System;
using System.IO;
using System.Text;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcFileIO
{
    /// <summary>
    /// ファイルの保存と削除
    /// </summary>
    /// <remarks>
    /// 結果は DeviceCtrl.MakeDllRetCode の処理結果コードで返す。
    /// </remarks>
    public class FileCtrl
    {
        /// <summary>ファイル操作のエラー分類</summary>
        public const int FILE_ERR_CLASS = 3000;
        /// <summary>ファイルが無い</summary>
        public const int FILE_ERR_NOT_FOUND = 3019;
        /// <summary>ファイルを書けない</summary>
        public const int FILE_ERR_WRITE = 3020;

        /// <summary>
        /// バイト列をファイルに保存する(フォルダが無ければ作る)
        /// </summary>
        /// <param name="data">保存する内容</param>
        /// <param name="strFilePath">保存先</param>
        /// <returns>処理結果コード</returns>
        public int Save(byte[] data, string strFilePath)
        {
            try
            {
                // A bare name such as "a.bin" yields an empty folder, so no folder is created and
                // the file is written relative to the current directory.
                string strFolder = Path.GetDirectoryName(strFilePath);
                if (false == string.IsNullOrEmpty(strFolder))
                {
                    Directory.CreateDirectory(strFolder);
                }
                // Any existing file at the path is overwritten.
                File.WriteAllBytes(strFilePath, data);
            }
            catch (Exception ex)
            {
                // Only these file-system failures become the write-error code. A null data array
                // also lands here, because ArgumentNullException derives from ArgumentException.
                if (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
                {
                    return DeviceCtrl.MakeDllRetCode(FILE_ERR_CLASS, FILE_ERR_WRITE);
                }
                // Any other exception is rethrown with its original stack trace.
                throw;
            }
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.DLL_RET_SUCCESS, DeviceCtrl.DLL_RET_SUCCESS);
        }

        /// <summary>
        /// 文字列をUTF-8でファイルに保存する
        /// </summary>
        /// <param name="strText">保存する内容</param>
        /// <param name="strFilePath">保存先</param>
        /// <returns>処理結果コード</returns>
        public int Save(string strText, string strFilePath)
        {
            // A null strText throws here, outside Save's catch, instead of returning a code.
            return Save(Encoding.UTF8.GetBytes(strText), strFilePath);
        }

        /// <summary>
        /// 処理結果コードが成功か
        /// </summary>
        public static bool IsSuccess(int nRetCode)
        {
            return DeviceCtrl.IsSuccess(nRetCode);
        }

        /// <summary>
        /// 処理結果コードから詳細を取り出す
        /// </summary>
        public static int GetDllErrDetail(int nRetCode)
        {
            return DeviceCtrl.GetDllErrDetail(nRetCode);
        }

        /// <summary>
        /// ファイルを削除する(無ければ何もしない)
        /// </summary>
        /// <param name="strFilePath">削除するファイル</param>
        public static void RemoveFile(string strFilePath)
        {
            if (File.Exists(strFilePath))
            {
                // A delete that fails, for example on a read-only or locked file, throws to the
                // caller.
                File.Delete(strFilePath);
            }
        }
    }
}
