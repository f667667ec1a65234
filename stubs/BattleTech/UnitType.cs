// Stand-in for the game's kinds of unit and of loadable resource.
namespace BattleTech
{
    public enum UnitType
    {
        UNDEFINED,
        Mech,
        Vehicle,
        Turret
    }

    public enum BattleTechResourceType
    {
        MechDef,
        VehicleDef,
        SVGAsset
    }
}
