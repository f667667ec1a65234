// Stand-in for the game's visual effect of a weapon firing.
namespace BattleTech
{
    public class WeaponEffect
    {
        public AudioSwitch_weapon_type weaponImpactType;
    }
}
