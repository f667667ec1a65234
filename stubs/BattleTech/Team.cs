// Stand-in for the game's combat team: its units and who controls it.
using System.Collections.Generic;

namespace BattleTech
{
    public class Team
    {
        public FactionValue FactionValue;
        public List<AbstractActor> units = new List<AbstractActor>();
        public bool LocalPlayerControlsTeam;
        public float StreakBreakingValue;

        public bool IsFriendly(Team other) { return other == this; }
    }
}
