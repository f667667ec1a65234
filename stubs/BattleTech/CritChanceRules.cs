// Stand-in for the game's critical hit chance rules: the base chance is the share of the location's structure lost,
// at least the minimum crit chance, as the parts' own vehicle rule reckons it; the multiplier is the weapon's statistic.
namespace BattleTech
{
    public class CritChanceRules
    {
        public float GetBaseCritChance(Mech target, ChassisLocations hitLocation, bool shouldLog)
        {
            float lost = 1f - target.StructureForLocation((int)hitLocation) / target.MechDef.GetChassisLocationDef(hitLocation).InternalStructure;
            return System.Math.Max(lost, target.Combat.Constants.ResolutionConstants.MinCritChance);
        }

        public float GetCritMultiplier(ICombatant target, Weapon weapon, bool shouldLog)
        {
            return weapon.StatCollection.GetValue<float>("CriticalChanceMultiplier");
        }

        public float GetCritChance(Mech target, ChassisLocations hitLocation, Weapon weapon, bool shouldLog)
        {
            return GetBaseCritChance(target, hitLocation, shouldLog) * GetCritMultiplier(target, weapon, shouldLog);
        }

        public string GetCritMultiplierDescription(ICombatant target, Weapon weapon)
        {
            return "";
        }
    }
}
