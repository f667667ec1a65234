// Stand-in for the game's vehicle unit: its def and the structure of each location.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BattleTech
{
    public class Vehicle : AbstractActor
    {
        public VehicleDef VehicleDef { get; set; }
        public readonly Dictionary<VehicleChassisLocations, float> maxStructure = new Dictionary<VehicleChassisLocations, float>();

        public override UnitType UnitType { get { return UnitType.Vehicle; } }

        public float GetCurrentStructure(VehicleChassisLocations location) { return StructureForLocation((int)location); }

        public float GetMaxStructure(VehicleChassisLocations location) { return maxStructure[location]; }

        public bool IsLocationDestroyed(VehicleChassisLocations location) { return GetCurrentStructure(location) <= 0f; }

        public float GetAdjustedDamage(float incomingDamage, WeaponCategoryValue weaponCategoryValue, DesignMaskDef designMask, LineOfFireLevel lofLevel, bool doLogging)
        {
            return incomingDamage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitStats() { }

        /// <summary>
        /// Does nothing in this stub, while the game's vehicle loses armour and structure at the
        /// location hit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TakeWeaponDamage(WeaponHitInfo hitInfo, int hitLocation, Weapon weapon, float damageAmount, float directStructureDamage, int hitIndex, DamageType damageType) { }
    }
}
