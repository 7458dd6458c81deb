/*
 * Holds the connection details for one encoder (model number, IP address, admin user name and
 * password) and gathers CGI texts from repeated AddCGITexts calls into one list. Only the first
 * entry seen for each CGIParm value is kept. The list and a hash of already-seen CGIParm keys are
 * updated together, so anything added to the list directly is not checked for duplicates.
 */
namespace Lorvolin.Bus.AdminConsole.AcCamCtrl
{
    using Lorvolin.Bus.AdminConsole.AcCommon;
    using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
    using System.Collections;
    using System.Collections.Generic;

    public class CGIEncoderCommon
    {
        protected InfoIpAddr m_InfoIPAddr;
        protected int m_nModelNo;
        protected string m_strAdminUsername;
        protected string m_strAdminPassword;
        protected List<CGIText> m_IntegratedCgiTextList;
        /// <summary>
        /// Keys are CGIParm values already placed in m_IntegratedCgiTextList; the stored value 0 is
        /// never read here.
        /// </summary>
        protected Hashtable m_CheckCgiDuplicateHash;

        public CGIEncoderCommon(int nModelNo, InfoIpAddr ipAddr, string strUser, string strPass)
        {
            this.m_nModelNo = nModelNo;
            this.m_InfoIPAddr = ipAddr;
            this.m_strAdminUsername = strUser;
            this.m_strAdminPassword = strPass;
            this.m_IntegratedCgiTextList = new List<CGIText>();
            this.m_CheckCgiDuplicateHash = new Hashtable();
        }

        /// <summary>
        /// Appends entries in input order. An empty list adds nothing, and a CGIParm repeated
        /// within one call keeps only its first entry, because the key is recorded before the next
        /// item is checked.
        /// </summary>
        public void AddCGITexts(CamCtrl.eCGIKinds kind, List<CGIText> strCGIs)
        {
            bool flag = false;
            int count = strCGIs.Count;
            if (0 < count)
            {
                for (int i = 0; i < count; i++)
                {
                    // flag is false, so this test reads "this CGIParm has not been seen yet".
                    if (flag == this.m_CheckCgiDuplicateHash.ContainsKey(strCGIs[i].CGIParm))
                    {
                        this.m_IntegratedCgiTextList.Add(strCGIs[i]);
                        if (!this.m_CheckCgiDuplicateHash.ContainsKey(strCGIs[i].CGIParm))
                        {
                            this.m_CheckCgiDuplicateHash.Add(strCGIs[i].CGIParm, 0);
                        }
                    }
                }
            }
        }

        public InfoIpAddr IPAddr
        {
            get
            {
                return this.m_InfoIPAddr;
            }
        }

        public int ModelNo
        {
            get
            {
                return this.m_nModelNo;
            }
        }

        public string AdminUsername
        {
            get
            {
                return this.m_strAdminUsername;
            }
        }

        public string AdminPassword
        {
            get
            {
                return this.m_strAdminPassword;
            }
        }

        public List<CGIText> CGITexts
        {
            get
            {
                // Returns the same list object that AddCGITexts appends to, not a copy, so changes
                // made through it skip the duplicate hash.
                return this.m_IntegratedCgiTextList;
            }
        }
    }
}
