// Stand-in for the game's kinds of mech-lab validation error.
namespace BattleTech
{
    public enum MechValidationType
    {
        MissingAmmo,
        ExtraAmmo
    }
}
