// Stand-in for the game's attack log: lines are kept while it is enabled.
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
