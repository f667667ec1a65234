// Stand-in for the game's causes of a unit's death.
namespace BattleTech
{
    public enum DeathMethod
    {
        CenterTorsoDestruction,
        PilotKilled,
        VitalComponentDestroyed
    }
}
