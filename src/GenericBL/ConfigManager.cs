/*
 * Reads Web.config appSettings values again on every access, with no caching. String settings come
 * back as stored, the stack trace switch comes back as a bool, and the 10.x version list comes
 * back as a lookup built from comma separated text.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

namespace FT.GenericBL
{
    /// <summary>
    /// Settings of the web application, read from Web.config's appSettings.
    /// </summary>
    public static class ConfigManager
    {
        /// <summary>
        /// A missing key gives null, as it does for each raw string setting here.
        /// </summary>
        public static string LBS_NSE_ON
        {
            get { return ConfigurationManager.AppSettings["LBS_NSE_ON"]; }
        }

        public static string LBS_BSE_ON
        {
            get { return ConfigurationManager.AppSettings["LBS_BSE_ON"]; }
        }

        public static string COLLATERALQTYMODIFICATION_MSGCODE
        {
            get { return ConfigurationManager.AppSettings["COLLATERALQTYMODIFICATION_MSGCODE"]; }
        }
    }

    public static class GenericConfigManager
    {
        public static bool EXCEPTION_STACKTRACE_STATUS
        {
            // Only "Y", in any case, gives true; an absent key or any other text gives false.
            get { return string.Equals(ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"], "Y", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// The manager versions of the 10.x list, a comma separated setting.
        /// </summary>
        public static Dictionary<string, string> MANAGER_VERSION_INTEGRATED_10X_LIST
        {
            get
            {
                Dictionary<string, string> dictVersions = new Dictionary<string, string>();
                // Entries are trimmed, empty ones are dropped and a repeat overwrites itself, so "
                // 10.1,10.2,,10.1" gives the keys "10.1" and "10.2". An absent setting gives an
                // empty dictionary.
                string strList = ConfigurationManager.AppSettings["MANAGER_VERSION_INTEGRATED_10X_LIST"] ?? string.Empty;
                foreach (string strVersion in strList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    dictVersions[strVersion.Trim()] = strVersion.Trim();
                }
                return dictVersions;
            }
        }
    }
}
