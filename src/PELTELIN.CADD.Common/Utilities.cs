using System;
using System.IO;

namespace PELTELIN.CADD.Common
{
    /// <summary>
    /// Helpers shared by the CADD applications.
    /// </summary>
    public class Utilities
    {
        /// <summary>
        /// Appends a dated line to the log file, with the exception's message and stack trace when
        /// one is given. The log file's folder is created when missing.
        /// </summary>
        public static void WriteToLogFile(string logFilePath, string message, Exception ex)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(logFilePath));

            string logEntry = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message;
            if (ex != null)
            {
                logEntry = logEntry + Environment.NewLine + "Exception Message: " + ex.Message + Environment.NewLine + ex.StackTrace;
            }

            File.AppendAllText(logFilePath, logEntry + Environment.NewLine);
        }
    }
}
