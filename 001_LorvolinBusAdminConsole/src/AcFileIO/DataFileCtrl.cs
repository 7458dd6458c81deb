namespace Lorvolin.Bus.AdminConsole.AcFileIO
{
    /// <summary>
    /// 機器の設定データファイル操作の基底クラス
    /// </summary>
    public class DataFileCtrl
    {
    }
}
