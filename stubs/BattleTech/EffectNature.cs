// Stand-in for the game's effect natures.
namespace BattleTech
{
    public enum EffectNature
    {
        Buff,
        Debuff
    }
}
