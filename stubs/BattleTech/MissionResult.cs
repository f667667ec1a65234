// Stand-in for the game's mission outcomes.
namespace BattleTech
{
    public enum MissionResult
    {
    }
}
