/*
 * Appends timestamped UTF-8 lines to one log file, with a lock so concurrent writers in this
 * process cannot interleave lines. The tab-separated overload joins a level and seven items and
 * passes the line to the plain Write.
 */
using System;
using System.IO;
using System.Text;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// アプリケーションログ(1行ずつファイルに追記する)
    /// </summary>
    public class AppLogCtrl
    {
        /// <summary>
        /// ログレベル
        /// </summary>
        public enum LogLevel
        {
            /// <summary>エラー</summary>
            ERROR,
        }

        /// <summary>ログファイルのパス</summary>
        private string m_strLogFilePath;
        /// <summary>書き込みの排他用</summary>
        private readonly object m_lock = new object();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="strLogFilePath">ログファイルのパス</param>
        public AppLogCtrl(string strLogFilePath)
        {
            m_strLogFilePath = strLogFilePath;
        }

        /// <summary>
        /// 1行書き込む
        /// </summary>
        /// <param name="strText">ログ内容</param>
        public void Write(string strText)
        {
            lock (m_lock)
            {
                try
                {
                    // AppendAllText opens, writes and closes the file on each call, creating it if
                    // absent. Each line is prefixed with local time to the millisecond and a
                    // space.
                    File.AppendAllText(m_strLogFilePath, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff ") + strText + Environment.NewLine, Encoding.UTF8);
                }
                catch (IOException)
                {
                    // ログが書けなくても処理は続ける
                }
            }
        }

        /// <summary>
        /// レベルと項目をタブ区切りで1行書き込む
        /// </summary>
        public void Write(LogLevel level, string strItem1, string strItem2, string strItem3, string strItem4, string strItem5, string strItem6, string strItem7)
        {
            // string.Join writes null items as empty fields, so every line keeps eight
            // tab-separated fields.
            Write(string.Join("\t", new string[] { level.ToString(), strItem1, strItem2, strItem3, strItem4, strItem5, strItem6, strItem7 }));
        }
    }
}
