// Stand-in for the Unity engine: UnityEngine.Debug (messages to the console; lines are not drawn).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object _lock = new object();

        public static void Log(object message)
        {
            Write(Console.Out, null, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(Console.Out, null, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(Console.Out, "Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write(Console.Error, "Error: ", message);
        }

        // An exception thrown by a script: logged, and the player loop goes on.
        internal static void LogScriptException(Exception exception)
        {
            Write(Console.Error, "Exception: ", exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        private static void Write(System.IO.TextWriter writer, string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (_lock)
            {
                writer.WriteLine(prefix + text);
            }
        }
    }
}
