// Stand-in for the game's after-action result of one unit.
namespace BattleTech
{
    public class UnitResult
    {
        public Pilot pilot;
    }
}
