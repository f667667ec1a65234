// Stand-in for the running game: the campaign, where one runs.
namespace BattleTech
{
    public class GameInstance
    {
        public SimGameState Simulation;
    }
}
