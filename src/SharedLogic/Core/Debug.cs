/*
 * Writes log messages to the console's standard output and error messages to standard error.
 */
using System;

namespace SharedLogic.Core
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
