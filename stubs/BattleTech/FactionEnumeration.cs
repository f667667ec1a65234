// Stand-in for the game's faction list, holding the pirate factions the parts name.
using System.Collections.Generic;

namespace BattleTech
{
    public static class FactionEnumeration
    {
        private static readonly List<FactionValue> factions = new List<FactionValue>
        {
            new FactionValue { Name = "AuriganPirates" },
            new FactionValue { Name = "PiratesMarch" },
            new FactionValue { Name = "PiratesNorth" },
            new FactionValue { Name = "PiratesSouth" }
        };

        public static FactionValue GetFactionByName(string name)
        {
            return factions.Find(faction => faction.Name == name);
        }
    }
}
