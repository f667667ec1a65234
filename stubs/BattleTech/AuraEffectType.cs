// Stand-in for the game's aura kinds.
namespace BattleTech
{
    public enum AuraEffectType
    {
        None,
        Single
    }
}
