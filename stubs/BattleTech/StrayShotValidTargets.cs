// Stand-in for the game's choice of targets a stray shot may hit.
namespace BattleTech
{
    public enum StrayShotValidTargets
    {
        NotSet,
        All
    }
}
