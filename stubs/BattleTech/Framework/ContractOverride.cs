// Stand-in for a contract's settings: its difficulty and the team it is against.
namespace BattleTech.Framework
{
    public class ContractOverride
    {
        public int finalDifficulty;
        public TeamOverride targetTeam = new TeamOverride();
    }
}
