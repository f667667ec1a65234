// Stand-in for the game's kinds of melee attack.
namespace BattleTech
{
    public enum MeleeAttackType
    {
        NotSet,
        DFA
    }
}
