// Stand-in for the game's weapon families.
namespace BattleTech
{
    public enum WeaponType
    {
        NotSet,
        Missile,
        LRM,
        Flamer,
        COIL,
        Melee,
        DFASelf
    }
}
