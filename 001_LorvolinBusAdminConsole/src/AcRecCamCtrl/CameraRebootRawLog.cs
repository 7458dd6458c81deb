/*
 * Pairs one log text with the name of the file it came from. The constructor sets both to empty
 * strings so neither starts null. CameraProductInfo.RawDataList collects these entries for each
 * camera.
 */
namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
    public class CameraRebootRawLog
    {
        private string logData;
        public string LogData
        {
            get
            {
                return this.logData;
            }
            set
            {
                this.logData = value;
            }
        }

        private string logFileName;
        public string LogFileName
        {
            get
            {
                return logFileName;
            }
            set
            {
                this.logFileName = value;
            }
        }

        public CameraRebootRawLog()
        {
            this.logFileName = this.logData = string.Empty;
        }
    }
}
