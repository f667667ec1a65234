// Stand-in for the game's surface sound switch.
namespace BattleTech
{
    public enum AudioSwitch_surface_type
    {
        mech_critical,
        volumetric_full
    }
}
