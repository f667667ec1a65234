using System;
using System.IO;

namespace BEXTimeline
{
    /// <summary>
    /// Appends lines to BEXTimeline.log in the part's folder.
    /// </summary>
    public static class Logger
    {
        public static void Log(string line)
        {
            File.AppendAllText(Path.Combine(Core.Settings.modDirectory, "BEXTimeline.log"), line + Environment.NewLine);
        }

        public static void Error(Exception e)
        {
            Log(e.ToString());
        }
    }
}
