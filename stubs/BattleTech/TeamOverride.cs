// Stand-in for the game's team override of a contract: the team's faction.
namespace BattleTech
{
    public class TeamOverride
    {
        public FactionValue FactionValue { get; set; }
    }
}
