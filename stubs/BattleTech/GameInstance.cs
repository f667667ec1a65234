// Stand-in for the game's running game: the combat, the campaign, the data and the mech-lab constants.
using BattleTech.Data;

namespace BattleTech
{
    public class GameInstance
    {
        public CombatGameState Combat { get; set; }
        public SimGameState Simulation { get; set; }
        public DataManager DataManager { get; set; }
        public MechStatisticsConstantsDef MechStatisticsConstants { get; set; }
    }
}
