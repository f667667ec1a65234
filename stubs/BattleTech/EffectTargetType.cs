// Stand-in for the game's effect target kinds.
namespace BattleTech
{
    public enum EffectTargetType
    {
        NotSet,
        Creator,
        SingleTarget,
        AllLanceMates
    }
}
