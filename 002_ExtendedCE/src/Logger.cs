using System;
using System.IO;

namespace Extended_CE
{
    /// <summary>
    /// Writes the mod's log to Extended_CE.log in the part's folder (Core.Settings.modDirectory).
    /// Core.Init empties it at start.
    /// </summary>
    public static class Logger
    {
        private static string LogFile => Path.Combine(Core.Settings.modDirectory, "Extended_CE.log");

        public static void Clear()
        {
            File.WriteAllText(LogFile, string.Empty);
        }

        public static void Log(string line)
        {
            File.AppendAllText(LogFile, line + Environment.NewLine);
        }

        public static void LogDebug(string line)
        {
            Log("[Debug] " + line);
        }

        public static void Error(Exception ex)
        {
            Log("[Error] " + ex);
        }
    }
}
