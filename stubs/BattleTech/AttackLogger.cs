// Stand-in for the game's attack log: whether it is enabled, and the lines logged to it.
using System.Collections.Generic;

namespace BattleTech
{
    public class AttackLogger
    {
        public bool IsLogEnabled { get; set; }
        public readonly List<string> lines = new List<string>();

        public void Log(string message)
        {
            lines.Add(message);
        }

        public void LogError(string message)
        {
            lines.Add(message);
        }
    }
}
