// Stand-in for the game's turn director: whether the mission has begun or is over.
namespace BattleTech
{
    public class TurnDirector
    {
        public bool GameHasBegun { get; set; }
        public bool IsMissionOver { get; set; }
    }
}
