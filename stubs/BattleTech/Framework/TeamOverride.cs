// Stand-in for a contract team's settings: the faction it fights for.
namespace BattleTech.Framework
{
    public class TeamOverride
    {
        public string faction;
        public FactionValue FactionValue;
    }
}
