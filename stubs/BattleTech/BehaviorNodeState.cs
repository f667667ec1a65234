// Stand-in for the game's AI behaviour node states.
namespace BattleTech
{
    public enum BehaviorNodeState
    {
        NotSet,
        Ready
    }
}
