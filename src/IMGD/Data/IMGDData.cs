/*
 * Reads and writes three stored settings: login ID, password and the VPN flag. Each access opens a
 * fresh CConfig for one key and closes it at once, so every write is saved immediately and every
 * read sees the current file. Errors never reach callers: reads give "" and writes are dropped.
 */
using System;
using com.obvolor.EPCF.IMGD.Data;
using System.Windows.Forms;

namespace com.obvolor.EPCF.IMGD.Data
{ 
    public class IMGDData
    {
        private string m_strConfig = "IMGD";
        public IMGDData()
        {

        }
        public void Init()
        {
            string strPath = "";
            string strLocation = System.Reflection.Assembly.GetEntryAssembly().Location;
            int lastIndex = strLocation.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
            if (lastIndex != -1)
            {
                strPath = System.IO.Path.Combine(strLocation.Substring(0, lastIndex), "Plugin", "IMGD") + System.IO.Path.DirectorySeparatorChar;
            }
            // Call this once before use. For an entry executable in <dir>, the file becomes
            // <dir>\Plugin\IMGD\IMGD.IMGD. A second call prefixes the directory again, and without
            // Init the file is IMGD.IMGD in the current directory.
            m_strConfig = strPath + m_strConfig;
        }

        public string LoginId
        { 
            set
            {
                SetString("LoginId", value);
            }
            get
            {
                return GetString("LoginId");
            }
        }

        public string Password
        {
            set
            {
                SetString("Password", value);
            }
            get
            {
                return GetString("Password");
            }
        }
        /// <summary>
        /// Stored under the key VPN. IMGDForm picks the second portal address only for "0", so an
        /// unset value reads as "" and selects the first.
        /// </summary>
        public string IsVPN
        {
            set
            {
                SetString("VPN", value);
            }
            get
            {
                return GetString("VPN");
            }
        }

        private string GetString(string Key)
        {
            string RetValue = "";
            CConfig cfConfig = null;
            try
            {

                cfConfig = new CConfig(m_strConfig);
                cfConfig.Open();
                if (cfConfig.HaveProPerty(Key))
                {
                    RetValue = cfConfig.GetProperty(Key);
                }
                return RetValue;
            }
            catch
            {
                return "";
            }
            finally
            {
                if (cfConfig != null)
                {
                    cfConfig.Close();
                }
            }

        }
        private void SetString(string Key,string Value)
        {
            CConfig cfConfig = null;
            try
            {
                cfConfig = new CConfig(m_strConfig);
                cfConfig.Open();
                cfConfig.SetProperty(Key, Value);
            }
            catch
            { 
            
            }
            finally
            {
                if (cfConfig != null)
                {
                    cfConfig.Close();
                }
            }
        }

    }
}
