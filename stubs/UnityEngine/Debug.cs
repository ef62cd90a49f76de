// Stand-in for Unity's Debug: messages go to the console.
using System;

namespace UnityEngine
{
    public static partial class Debug
    {
        /// <summary>Set by the start to keep the console quiet; the messages are still counted.</summary>
        public static bool quiet;

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception e) { Write("Exception: ", e); }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        static void Write(string kind, object message)
        {
            if (!quiet) Console.Error.WriteLine(kind + message);
            Application.ReportLog(kind, message);
        }
    }
}
