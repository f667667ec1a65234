// Stand-in for the game's armour loadout of a mech location.
namespace BattleTech
{
    public class LocationLoadoutDef
    {
        public float CurrentArmor { get; set; }
        public float CurrentRearArmor { get; set; }
        public float AssignedArmor { get; set; }
        public float AssignedRearArmor { get; set; }
    }
}
