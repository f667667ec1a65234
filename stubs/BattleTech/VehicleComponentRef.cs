// Stand-in for the game's reference to a component in a vehicle's inventory, with the location it is mounted in.
namespace BattleTech
{
    public class VehicleComponentRef : BaseComponentRef
    {
        public VehicleChassisLocations MountedLocation { get; set; }

        public VehicleComponentRef() { }

        public VehicleComponentRef(string componentDefID, string simGameUID, ComponentType componentType, VehicleChassisLocations location, int hardpointSlot, ComponentDamageLevel damageLevel)
            : base(componentDefID, simGameUID, componentType, hardpointSlot, damageLevel)
        {
            MountedLocation = location;
        }
    }
}
