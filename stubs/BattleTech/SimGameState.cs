// Stand-in for the game's campaign state.
namespace BattleTech
{
    public class SimGameState
    {
        public SimGameConstants Constants { get; set; } = new SimGameConstants();
    }
}
