// Stand-in for the running game: the combat, the campaign, the loaded definitions and the mech-lab constants.
using BattleTech.Data;

namespace BattleTech
{
    public class GameInstance
    {
        public SimGameState Simulation;
        public CombatGameState Combat;
        public DataManager DataManager;
        public MechStatisticsConstantsDef MechStatisticsConstants;
    }
}
