// Stand-in for the game's reference to a component in a mech's inventory, with the location it is mounted in.
namespace BattleTech
{
    public class MechComponentRef : BaseComponentRef
    {
        public ChassisLocations MountedLocation { get; set; }

        public MechComponentRef() { }

        public MechComponentRef(string componentDefID, string simGameUID, ComponentType componentType, ChassisLocations location, int hardpointSlot, ComponentDamageLevel damageLevel, bool isFixed)
            : base(componentDefID, simGameUID, componentType, hardpointSlot, damageLevel)
        {
            MountedLocation = location;
        }
    }
}
