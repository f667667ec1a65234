// Stand-in for the game's chassis location definition: hardpoints, slots, armour and structure of one location.
namespace BattleTech
{
    public class LocationDef
    {
        public HardpointDef[] Hardpoints { get; set; }
        public ChassisLocations Location { get; set; }
        public float Tonnage { get; set; }
        public int InventorySlots { get; set; }
        public float MaxArmor { get; set; }
        public float MaxRearArmor { get; set; }
        public float InternalStructure { get; set; }

        public LocationDef() { }

        public LocationDef(HardpointDef[] hardpoints, ChassisLocations location, float tonnage, int inventorySlots, float maxArmor, float maxRearArmor, float internalStructure)
        {
            Hardpoints = hardpoints;
            Location = location;
            Tonnage = tonnage;
            InventorySlots = inventorySlots;
            MaxArmor = maxArmor;
            MaxRearArmor = maxRearArmor;
            InternalStructure = internalStructure;
        }
    }
}
