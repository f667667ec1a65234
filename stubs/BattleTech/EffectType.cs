// Stand-in for the game's kinds of effect.
namespace BattleTech
{
    public enum EffectType
    {
        NotSet,
        StatisticEffect,
        VFXEffect
    }
}
