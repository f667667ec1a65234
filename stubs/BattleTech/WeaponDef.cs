// Stand-in for the game's weapon definition; FromJSON reads a def's JSON text into it.
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace BattleTech
{
    public class WeaponDef : MechComponentDef
    {
        public WeaponType Type { get; set; }
        public WeaponSubType WeaponSubType { get; set; }
        public WeaponCategoryValue WeaponCategoryValue { get; set; }
        public AmmoCategoryValue AmmoCategoryValue { get; set; } = AmmoCategoryEnumeration.GetAmmoCategoryByID(0);
        public float MinRange { get; set; }
        public float MaxRange { get; set; }
        public float[] RangeSplit { get; set; } = new float[3];
        public float Damage { get; set; }
        public int DamageVariance { get; set; }
        public float HeatDamage { get; set; }
        public float StructureDamage { get; set; }
        public int HeatGenerated { get; set; }
        public float AccuracyModifier { get; set; }
        public float Instability { get; set; }
        public float EvasivePipsIgnored { get; set; }
        public int ShotsWhenFired { get; set; } = 1;
        public int ProjectilesPerShot { get; set; } = 1;
        public int VolleyDivisor { get; set; }
        public float ClusteringModifier { get; set; }
        public int RefireModifier { get; set; }
        public bool IndirectFireCapable { get; set; }
        public string BonusValueA { get; set; }
        public string BonusValueB { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FromJSON(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }
    }
}
