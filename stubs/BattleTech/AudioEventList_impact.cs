// Stand-in for the game's impact sound events.
namespace BattleTech
{
    public enum AudioEventList_impact
    {
        impact_weapon
    }
}
