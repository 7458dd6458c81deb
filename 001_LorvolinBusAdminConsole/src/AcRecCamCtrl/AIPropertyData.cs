/*
 * Holds device property strings as plain get/set pairs. There are three numbered slots each for an
 * install ID, a version and a kind under the AI_Ext prefix. There are also a result, a firmware
 * version and a model name under the AI_VMD prefix. The class has no behaviour of its own: callers
 * fill the values and read them back.
 */
namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
    public class AIPropertyData
    {
        /// <summary>
        /// The nine AI_Ext fields are not set in the constructor, so they stay null until a caller
        /// assigns them. Check for null before calling string methods on them.
        /// </summary>
        private string m_AI_Ext_InstallID1;
        public string AI_Ext_InstallID1
        {
            get { return m_AI_Ext_InstallID1; }
            set { m_AI_Ext_InstallID1 = value; }
        }

        private string m_AI_Ext_InstallID2;
        public string AI_Ext_InstallID2
        {
            get { return m_AI_Ext_InstallID2; }
            set { m_AI_Ext_InstallID2 = value; }
        }

        private string m_AI_Ext_InstallID3;
        public string AI_Ext_InstallID3
        {
            get { return m_AI_Ext_InstallID3; }
            set { m_AI_Ext_InstallID3 = value; }
        }

        private string m_AI_Ext_Version1;
        public string AI_Ext_Version1
        {
            get { return m_AI_Ext_Version1; }
            set { m_AI_Ext_Version1 = value; }
        }

        private string m_AI_Ext_Version2;
        public string AI_Ext_Version2
        {
            get { return m_AI_Ext_Version2; }
            set { m_AI_Ext_Version2 = value; }
        }

        private string m_AI_Ext_Version3;
        public string AI_Ext_Version3
        {
            get { return m_AI_Ext_Version3; }
            set { m_AI_Ext_Version3 = value; }
        }

        private string m_AI_Ext_Kind1;
        public string AI_Ext_Kind1
        {
            get { return m_AI_Ext_Kind1; }
            set { m_AI_Ext_Kind1 = value; }
        }

        private string m_AI_Ext_Kind2;
        public string AI_Ext_Kind2
        {
            get { return m_AI_Ext_Kind2; }
            set { m_AI_Ext_Kind2 = value; }
        }

        private string m_AI_Ext_Kind3;
        public string AI_Ext_Kind3
        {
            get { return m_AI_Ext_Kind3; }
            set { m_AI_Ext_Kind3 = value; }
        }

        /// <summary>
        /// Stored as free text. Nothing here checks, parses or converts the result value.
        /// </summary>
        private string m_AI_VMD_UL_Result;
        public string AI_VMD_UL_Result
        {
            get { return m_AI_VMD_UL_Result; }
            set { m_AI_VMD_UL_Result = value; }
        }

        private string m_AI_VMD_Fw_Version;
        public string AI_VMD_Fw_Version
        {
            get { return m_AI_VMD_Fw_Version; }
            set { m_AI_VMD_Fw_Version = value; }
        }

        private string m_AI_VMD_ModelName;
        public string AI_VMD_ModelName
        {
            get { return m_AI_VMD_ModelName; }
            set { m_AI_VMD_ModelName = value; }
        }

        /// <summary>
        /// Only the three AI_VMD fields start as empty strings. On a fresh instance those read as
        /// "", while every AI_Ext property reads as null.
        /// </summary>
        public AIPropertyData()
        {
            m_AI_VMD_UL_Result = string.Empty;
            m_AI_VMD_Fw_Version = string.Empty;
            m_AI_VMD_ModelName = string.Empty;
        }
    }
}
