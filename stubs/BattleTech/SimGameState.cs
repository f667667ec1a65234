// Stand-in for the running campaign: its constants.
namespace BattleTech
{
    public class SimGameState
    {
        public SimGameConstants Constants = new SimGameConstants();
    }
}
