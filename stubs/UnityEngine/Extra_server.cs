// Stand-in for Unity's log callback: each message Debug writes is handed, with its kind and stack, to the one
// handler registered (a new registration replaces the old, as in Unity).
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback logCallback;

        public static void RegisterLogCallback(LogCallback handler)
        {
            logCallback = handler;
        }

        internal static void ReportLog(string kind, object message)
        {
            LogCallback handler = logCallback;
            if (handler == null) return;
            Exception e = message as Exception;
            if (e != null)
                handler(e.GetType().Name + ": " + e.Message, e.StackTrace ?? Environment.StackTrace, LogType.Exception);
            else
                handler(message == null ? "Null" : message.ToString(), "",
                    kind == "Error: " ? LogType.Error : kind == "Warning: " ? LogType.Warning : LogType.Log);
        }
    }
}
