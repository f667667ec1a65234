// Stand-in for the game's line-of-fire levels, from blocked to clear.
namespace BattleTech
{
    public enum LineOfFireLevel
    {
        LOFBlocked,
        LOFObstructed,
        LOFClear
    }
}
