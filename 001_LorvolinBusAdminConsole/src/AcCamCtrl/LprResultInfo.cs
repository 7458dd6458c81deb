namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    /// <summary>
    /// ナンバー認識結果1件(Result.csv の1行)。文字列の項目は空文字で始まる。
    /// </summary>
    public class LprResultInfo
    {
        /// <summary>ナンバーを検出した</summary>
        public bool Detected;
        /// <summary>JPEGを保存した</summary>
        public bool Jpeg;
        /// <summary>エリア(1: 上、2: 下)</summary>
        public int Area;
        /// <summary>カメラのモード(1: 4K)</summary>
        public int CameraMode;
        /// <summary>欠損数</summary>
        public int MissingCount;
        /// <summary>JPEGの保存先</summary>
        public string JpegSavePath = string.Empty;
        /// <summary>地名</summary>
        public string Pref = string.Empty;
        /// <summary>分類番号(3桁)</summary>
        public string ThreeNumber = string.Empty;
        /// <summary>ひらがな</summary>
        public string TypeHiragana = string.Empty;
        /// <summary>一連番号(4桁)</summary>
        public string FourNumber = string.Empty;
        /// <summary>通過台数ID</summary>
        public string PlateCountID = string.Empty;
        /// <summary>認識時刻</summary>
        public string RecogTime = string.Empty;
        /// <summary>プレート幅</summary>
        public string Plate_Width = string.Empty;
        /// <summary>PPM</summary>
        public string Ppm = string.Empty;
        /// <summary>輝度差</summary>
        public string BrightDiff = string.Empty;
        /// <summary>エリア内(A)か外(B)か</summary>
        public string AreaIn = string.Empty;
        /// <summary>プレート左上</summary>
        public string Plate_Lpoint = string.Empty;
        /// <summary>プレート右下</summary>
        public string Plate_Rpoint = string.Empty;
        /// <summary>レベル下限</summary>
        public string Level_Lo = string.Empty;
        /// <summary>レベル上限</summary>
        public string Level_Hi = string.Empty;
        /// <summary>スコア</summary>
        public string Score = string.Empty;
        /// <summary>エリア間の時間差</summary>
        public string AreaTimeDiff = string.Empty;
        /// <summary>プレート種別</summary>
        public string PlateType = string.Empty;
        /// <summary>取得開始時刻</summary>
        public string StartTime = string.Empty;
        /// <summary>取得終了時刻</summary>
        public string EndTime = string.Empty;
    }

    /// <summary>
    /// 認識結果の欠損1件(MissingDataInfo.csv の1行)
    /// </summary>
    public class LprMissingDataInfo
    {
        /// <summary>番号</summary>
        public int No;
        /// <summary>エリア</summary>
        public int Area;
        /// <summary>欠損数</summary>
        public int MisCount;
        /// <summary>欠損直前の時刻</summary>
        public string BreforTime;
    }
}
