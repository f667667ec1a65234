// Stand-in for the game's contract override: the target team and the final difficulty.
namespace BattleTech
{
    public class ContractOverride
    {
        public TeamOverride targetTeam;
        public int finalDifficulty;
    }
}
