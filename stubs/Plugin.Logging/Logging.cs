// Stand-in for the Plugin.Logging package (not served): the static calls SolneTor's Logger makes,
// written to standard error as "level tag: message".
namespace Plugin.Logging
{
    using System;

    public static class Logging
    {
        public static void Debug(string message, string tag) => Write("DEBUG", message, tag);

        public static void Info(string message, string tag) => Write("INFO", message, tag);

        public static void Warning(string message, string tag) => Write("WARNING", message, tag);

        public static void Error(string message, string tag) => Write("ERROR", message, tag);

        private static void Write(string level, string message, string tag) => Console.Error.WriteLine($"{level} {tag}: {message}");
    }
}
