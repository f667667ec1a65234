// Stand-in for the game's mech structure rules; it models no damage penalties.
namespace BattleTech
{
    public static class MechStructureRules
    {
        public static float GetToHitModifierLocationDamage(Mech mech, Weapon weapon) { return 0f; }

        public static float GetToHitModifierWeaponDamage(Mech mech, Weapon weapon) { return 0f; }
    }
}
