// Stand-in for the Unity engine's Debug (stubs/): log lines go to Console.Error, so stdout stays the game's.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // The stand-in runs as a development build (as in the editor).
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write("", message); }

        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }

        public static void LogWarning(object message) { Write("Warning: ", message); }

        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }

        public static void LogError(object message) { Write("Error: ", message); }

        public static void LogException(Exception exception) { Write("Exception: ", exception); }

        private static void Write(string kind, object message)
        {
            Console.Error.WriteLine(kind + (message ?? "Null"));
        }
    }
}
