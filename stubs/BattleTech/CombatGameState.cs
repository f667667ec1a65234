// Stand-in for the running combat.
namespace BattleTech
{
    public class CombatGameState
    {
        public TurnDirector TurnDirector;
    }
}
