using BattleTech;

namespace Extended_CE.NewTech
{
    /// <summary>
    /// Tabletop armour caps for the mech lab. Front and rear share one location total, twice the
    /// location's internal structure, so each side's cap is that total less the other side's
    /// current armour. Only the three torsos have rear armour; any other location has a rear cap
    /// of 0.
    /// </summary>
    internal static class ArmorRules
    {
        public static float MaxFrontArmor(LocationDef locationDef, float currentRearArmor)
        {
            return locationDef.InternalStructure * 2f - currentRearArmor;
        }

        public static float MaxRearArmor(LocationDef locationDef, float currentFrontArmor)
        {
            if (locationDef.Location != ChassisLocations.CenterTorso && locationDef.Location != ChassisLocations.LeftTorso && locationDef.Location != ChassisLocations.RightTorso)
                return 0f;
            return locationDef.InternalStructure * 2f - currentFrontArmor;
        }
    }
}
