// Stand-in for the GenieLog logging library, which no registry serves: only what BurnMedia calls.
// Each LogToFile call appends one dated line to the file that the settings name.
using System;
using System.IO;

namespace GenieLog
{
    public enum LogActionStatus
    {
        FAIL,
        Failure,
    }

    public enum LogActionType
    {
        Initialization,
        ERROR,
        Exception,
        RunningTime,
    }

    public class LogSettings
    {
        public string Path;

        public LogSettings(bool enabled, LogActionType level, string path, bool appendDate, bool appendStatus, bool appendType)
        {
            Path = path;
        }
    }

    public class Logger
    {
        private readonly string name;
        private readonly LogSettings settings;

        public Logger(string name, LogSettings settings)
        {
            this.name = name;
            this.settings = settings;
        }

        public void LogToFile(string message)
        {
            Write(message);
        }

        public void LogToFile(string message, LogActionStatus status, LogActionType type)
        {
            Write(status + " " + type + " " + message);
        }

        private void Write(string text)
        {
            lock (settings)
                File.AppendAllText(settings.Path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + name + " " + text.Replace("\n", " ") + Environment.NewLine);
        }
    }
}
