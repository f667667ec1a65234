// Stand-in for the game's record of one weapon's hits in an attack: how many of its shots hit.
namespace BattleTech
{
    public struct WeaponHitInfo
    {
        public string attackerId;
        public int attackSequenceId;
        public int attackWeaponIndex;
        public int stackItemUID;
        public int hits;
    }
}
