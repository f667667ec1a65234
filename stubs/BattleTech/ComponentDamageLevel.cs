// Stand-in for the game's component damage levels.
namespace BattleTech
{
    public enum ComponentDamageLevel
    {
        Functional,
        Penalized,
        NonFunctional,
        Destroyed
    }
}
