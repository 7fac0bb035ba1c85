// Stand-in for the platform's logger: appends one line a call to the file named by
// OVERVIEW_LOG_FILE, else overview.log beside this assembly. Nothing is sent to a log server.
using System;
using System.IO;

namespace Welbetor.IA.iPCS.Platform.Infra.Common
{
    public enum LogType
    {
        FILE_ONLY,
        FILE_AND_SERVER,
        DEBUG_ONLY
    }

    public static class DisplayMessage
    {
        public const int MSGID_COMMONLOGGERID = 0;
    }

    public static class Logger
    {
        private static readonly object fileLock = new object();

        public static void SetLog(LogType logType, int messageId, string source, string message)
        {
            string file = Environment.GetEnvironmentVariable("OVERVIEW_LOG_FILE") ??
                          Path.Combine(AppContext.BaseDirectory, "overview.log");
            lock (fileLock)
            {
                File.AppendAllText(file, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2} {3} {4}{5}",
                    DateTime.Now, logType, messageId, source, message.Replace(Environment.NewLine, " | "),
                    Environment.NewLine));
            }
        }

        public static void SetExceptionLog(LogType logType, int messageId, string source, Exception exception)
        {
            SetLog(logType, messageId, source, exception.ToString());
        }
    }
}
