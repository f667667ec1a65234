// Stand-in for the game's visual representation of a weapon.
namespace BattleTech
{
    public class WeaponRepresentation
    {
        public WeaponEffect WeaponEffect { get; set; }
        public bool HasWeaponEffect { get { return WeaponEffect != null; } }
    }
}
