using System;
using System.IO;
using Utility;

namespace LoggerdotNET
{
    /// <summary>
    /// Appends time-stamped lines to the log file, NixLog.txt in the program data folder unless set.
    /// </summary>
    public static class Logger
    {
        private static readonly object FileLock = new object();
        private static string logPath;

        public static void SetFileStoreLogPath(string path)
        {
            logPath = path;
        }

        public static void LogException(Exception ex)
        {
            LogMessage(ex.ToString());
        }

        public static void LogMessage(string message)
        {
            try
            {
                lock (FileLock)
                {
                    File.AppendAllText(logPath ?? Path.Combine(UtilityClass.GetProgramDataFolder(), "NixLog.txt"),
                        string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, message, Environment.NewLine));
                }
            }
            catch (Exception)
            {
                // Logging never breaks the caller
            }
        }
    }
}
