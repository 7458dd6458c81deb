/*
 * Process-wide work folder and the application log kept inside it.
 */
using System.IO;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// アプリケーション共通のインスタンス
    /// </summary>
    public static class SharedInstance
    {
        /// <summary>作業フォルダ</summary>
        private static string m_strWorkPath;

        /// <summary>
        /// アプリケーションログ(作業フォルダのAppLog.txt)
        /// </summary>
        public static AppLogCtrl AppLog = new AppLogCtrl(Path.Combine(WorkPath, "AppLog.txt"));

        /// <summary>
        /// 作業フォルダ(既定は一時フォルダのLorvolinAdminConsole、参照時に作成する)
        /// </summary>
        public static string WorkPath
        {
            get
            {
                // AppLog's initializer reads WorkPath while the class is being initialized, so the
                // log uses the default temp path, and assigning WorkPath later does not move it.
                if (null == m_strWorkPath)
                {
                    m_strWorkPath = Path.Combine(Path.GetTempPath(), "LorvolinAdminConsole");
                }
                // The folder is created on every read, which does nothing if it already exists, so
                // callers can write into it directly.
                Directory.CreateDirectory(m_strWorkPath);
                return m_strWorkPath;
            }
            set { m_strWorkPath = value; }
        }
    }
}
