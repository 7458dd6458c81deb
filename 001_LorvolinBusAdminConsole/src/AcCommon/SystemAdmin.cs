namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// システム管理で扱う機器の種類とモデル
    /// </summary>
    public static class SystemAdmin
    {
        /// <summary>
        /// 機器の種類
        /// </summary>
        public enum eSaDeviceKinds
        {
            /// <summary>未確定</summary>
            Undetermined = 0,
            /// <summary>記録装置</summary>
            Recorder,
            /// <summary>デコーダ</summary>
            Decoder,
            /// <summary>カメラ</summary>
            CAMERA,
        }

        /// <summary>
        /// 処理の進み具合
        /// </summary>
        public enum eProgressDeviceStates
        {
            /// <summary>未処理</summary>
            NotStarted = 0,
            /// <summary>完了</summary>
            Completed,
        }

        /// <summary>
        /// 記録装置のモデル
        /// </summary>
        public enum ModelRecorder
        {
            /// <summary>HD300-04</summary>
            HD300_04 = 0,
            /// <summary>HD310-08</summary>
            HD310_08,
            /// <summary>HD310-16</summary>
            HD310_16,
            /// <summary>HD310-24</summary>
            HD310_24,
            /// <summary>HD310-32</summary>
            HD310_32,
            /// <summary>HD310-64</summary>
            HD310_64,
            /// <summary>ND400-08</summary>
            ND400_08,
            /// <summary>ND410-08</summary>
            ND410_08,
        }
    }
}
