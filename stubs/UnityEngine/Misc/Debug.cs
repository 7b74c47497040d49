// Stand-in for Unity's Debug: log messages go to stdout with a [log], [warning] or [error] prefix.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("log", message);
        }

        public static void LogWarning(object message)
        {
            Write("warning", message);
        }

        public static void LogError(object message)
        {
            Write("error", message);
        }

        private static void Write(string kind, object message)
        {
            var text = message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);
            Console.WriteLine($"[{kind}] {text}");
        }
    }
}
