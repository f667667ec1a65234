// Stand-in for a combat team: the faction it fights for.
namespace BattleTech
{
    public class Team
    {
        public FactionValue FactionValue;
    }
}
