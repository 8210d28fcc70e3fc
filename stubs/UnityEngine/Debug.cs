// Stand-in for the Unity engine: Debug writes to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        /// <summary>
        /// Context is ignored; Unity links the message to it.
        /// </summary>
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void Break() { }
    }

    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }
}
