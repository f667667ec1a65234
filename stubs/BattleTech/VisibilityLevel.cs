// Stand-in for the game's levels of what a unit can see of another.
namespace BattleTech
{
    public enum VisibilityLevel
    {
    }
}
