// Stand-in for the game's kinds of combat selection (move, jump, attacks).
namespace BattleTech.UI
{
    public enum SelectionType
    {
        JumpMove,
        Melee,
        MeleeAttack,
        DFASelect,
        FireMorale,
        FireJump,
        ChargeFullThrust,
        VstepForward,
        HullDown
    }
}
