// Stand-in for the combat's turn order: whether the mission has begun or is over.
namespace BattleTech
{
    public class TurnDirector
    {
        public bool IsInterleaved;
        public bool GameHasBegun;
        public bool IsMissionOver;
    }
}
