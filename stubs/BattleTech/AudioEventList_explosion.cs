// Stand-in for the game's explosion sound events.
namespace BattleTech
{
    public enum AudioEventList_explosion
    {
        explosion_friendly_small,
        explosion_impact
    }
}
