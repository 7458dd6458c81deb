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
            /// <summary>完了</summary>
            Completed,
        }

        /// <summary>
        /// カメラのモデル
        /// </summary>
        public enum ModelCamera
        {
            /// <summary>不明</summary>
            Unknown = -1,
            /// <summary>SF332</summary>
            SF332 = 0,
            /// <summary>SF336</summary>
            SF336,
            /// <summary>SF342</summary>
            SF342,
            /// <summary>SF346</summary>
            SF346,
            /// <summary>SW458</summary>
            SW458,
            /// <summary>SFV631L</summary>
            SFV631L,
            /// <summary>SFV781L</summary>
            SFV781L,
            /// <summary>X1551L</summary>
            X1551L,
            /// <summary>S3111L</summary>
            S3111L,
            /// <summary>SUD638</summary>
            SUD638,
            /// <summary>SC384</summary>
            SC384,
            /// <summary>SP104W</summary>
            SP104W,
            /// <summary>SW175</summary>
            SW175,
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
