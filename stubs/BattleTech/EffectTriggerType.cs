// Stand-in for the game's effect triggers.
namespace BattleTech
{
    public enum EffectTriggerType
    {
        Passive,
        OnHit,
        OnActivation
    }
}
