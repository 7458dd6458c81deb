using System.IO;
using System.Text;

namespace Lorvolin.Bus.AdminConsole.AcFileIO
{
    /// <summary>
    /// 差分検査用の設定CGIファイル
    /// </summary>
    public class DiffControl
    {
        /// <summary>
        /// 設定CGIの内容を差分検査用フォルダに "名前.cgi" として保存する
        /// </summary>
        /// <param name="settingCgiText">設定CGIの内容</param>
        /// <param name="folder">差分検査用フォルダ</param>
        /// <param name="name">保存名</param>
        public void SaveCGIFile(string settingCgiText, string folder, string name)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name + ".cgi"), settingCgiText, Encoding.UTF8);
        }
    }
}
