// Stand-in for the game's weapon impact sound switch.
namespace BattleTech
{
    public enum AudioSwitch_weapon_type
    {
        laser_medium,
        missile_reentry
    }
}
