// Stand-in for the game's kinds of damage.
namespace BattleTech
{
    public enum DamageType
    {
        Combat,
        OverheatSelf,
        OverheatEnemy
    }
}
