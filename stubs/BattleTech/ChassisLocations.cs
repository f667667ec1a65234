// Stand-in for the game's mech body locations.
namespace BattleTech
{
    public enum ChassisLocations
    {
        None,
        Head,
        LeftArm,
        LeftTorso,
        CenterTorso,
        RightTorso,
        RightArm,
        LeftLeg,
        RightLeg
    }
}
