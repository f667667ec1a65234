// Stand-in for a team the game's AI plays.
namespace BattleTech
{
    public class AITeam : Team
    {
        public bool IsDeferringTurn;
    }
}
