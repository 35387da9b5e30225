/*
 * Appends one timestamped line per call to the file named by ERRORLOG_FILE. The exception overload
 * picks the full exception text or only its message and passes it to the string overload.
 */
using System;
using System.Configuration;
using System.IO;
using System.Web.Hosting;

namespace FT.GenericBL
{
    /// <summary>
    /// Writes errors and messages to the log file that Web.config names (ERRORLOG_FILE).
    /// </summary>
    public static class ErrorLog
    {
        private static readonly object objLock = new object();

        public static void WriteLog(string strPage, string strMethod, bool blnStackTrace, Exception ex)
        {
            // ex.ToString() carries the type, message and stack trace; ex.Message alone omits
            // them.
            WriteLog(strPage, strMethod, blnStackTrace ? ex.ToString() : ex.Message);
        }

        public static void WriteLog(string strPage, string strMethod, string strMessage)
        {
            try
            {
                string strFile = ConfigurationManager.AppSettings["ERRORLOG_FILE"];
                // Without the setting, logging is off.
                if (string.IsNullOrEmpty(strFile))
                    return;
                if (strFile.StartsWith("~"))
                    strFile = HostingEnvironment.MapPath(strFile);

                // The lock stops concurrent appends in this process from interleaving. Any I/O
                // failure is swallowed, so a call never throws.
                lock (objLock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(strFile));
                    File.AppendAllText(strFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + strPage + " " + strMethod + ": " + strMessage + Environment.NewLine);
                }
            }
            catch
            {
            }
        }
    }
}
