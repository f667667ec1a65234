// Stand-in for the game's mounted weapon: its kind comes from its def, the values the parts change (ranges and heat too)
// live in its statistics (filled from the def by InitStats), and its ammunition is that of the bins of its ammo category.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace BattleTech
{
    public class Weapon : MechComponent
    {
        private List<AmmunitionBox> ammoBoxes = new List<AmmunitionBox>();

        public Weapon(AbstractActor parent, CombatGameState combat, BaseComponentRef componentRef, string uid)
            : base(parent, combat, componentRef, uid) { }

        public WeaponDef weaponDef { get { return componentDef as WeaponDef; } }
        public WeaponRepresentation weaponRep { get; set; }
        public WeaponType Type { get { return weaponDef.Type; } }
        public WeaponSubType WeaponSubType { get { return weaponDef.WeaponSubType; } }
        public WeaponCategoryValue WeaponCategoryValue { get { return weaponDef.WeaponCategoryValue; } }
        public float MinRange { get { return statCollection.GetValue<float>("MinRange"); } }
        public float ShortRange { get { return statCollection.GetValue<float>("ShortRange"); } }
        public float MediumRange { get { return statCollection.GetValue<float>("MediumRange"); } }
        public float LongRange { get { return statCollection.GetValue<float>("LongRange"); } }
        public float MaxRange { get { return statCollection.GetValue<float>("MaxRange"); } }
        public bool IndirectFireCapable { get { return weaponDef.IndirectFireCapable; } }
        public float HeatGenerated { get { return statCollection.GetValue<float>("HeatGenerated"); } }
        public int DamageVariance { get { return weaponDef.DamageVariance; } }
        public float DamagePerShot { get { return statCollection.GetValue<float>("DamagePerShot"); } }
        public float HeatDamagePerShot { get { return statCollection.GetValue<float>("HeatDamagePerShot"); } }
        public float StructureDamagePerShot { get { return statCollection.GetValue<float>("StructureDamagePerShot"); } }
        public int ShotsWhenFired { get { return statCollection.GetValue<int>("ShotsWhenFired"); } }
        public float EvasivePipsIgnored { get { return statCollection.GetValue<float>("EvasivePipsIgnored"); } }
        public bool IsEnabled { get; set; } = true;
        public bool IsDisabled { get; set; }

        public AmmoCategoryValue AmmoCategoryValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return weaponDef.AmmoCategoryValue; }
        }

        public int CurrentAmmo { get { return ammoBoxes.Sum(box => box.CurrentAmmo); } }
        public bool HasAmmo { get { return AmmoCategoryValue.Is_NotSet || CurrentAmmo > 0; } }

        public float Instability() { return statCollection.GetValue<float>("Instability"); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitStats()
        {
            statCollection.AddStatistic("DamagePerShot", weaponDef.Damage);
            statCollection.AddStatistic("HeatDamagePerShot", weaponDef.HeatDamage);
            statCollection.AddStatistic("StructureDamagePerShot", weaponDef.StructureDamage);
            statCollection.AddStatistic("ShotsWhenFired", weaponDef.ShotsWhenFired);
            statCollection.AddStatistic("AccuracyModifier", weaponDef.AccuracyModifier);
            statCollection.AddStatistic("Instability", weaponDef.Instability);
            statCollection.AddStatistic("EvasivePipsIgnored", weaponDef.EvasivePipsIgnored);
            statCollection.AddStatistic("VolleyDivisor", weaponDef.VolleyDivisor);
            statCollection.AddStatistic("CriticalChanceMultiplier", weaponDef.CriticalChanceMultiplier);
            statCollection.AddStatistic("MinRange", weaponDef.MinRange);
            statCollection.AddStatistic("ShortRange", weaponDef.RangeSplit[0]);
            statCollection.AddStatistic("MediumRange", weaponDef.RangeSplit[1]);
            statCollection.AddStatistic("LongRange", weaponDef.RangeSplit[2]);
            statCollection.AddStatistic("MaxRange", weaponDef.MaxRange);
            statCollection.AddStatistic("HeatGenerated", (float)weaponDef.HeatGenerated);
            statCollection.AddStatistic("MinRangeMultiplier", 1f);
        }

        // Takes the bins holding this weapon's current ammo category.
        public void SetAmmoBoxes(List<AmmunitionBox> boxes)
        {
            ammoBoxes = boxes.Where(box => box.ammoCategoryValue.Equals(AmmoCategoryValue)).ToList();
        }

        public void DisableWeapon() { IsDisabled = true; }

        /// <summary>
        /// The design mask is ignored in this stub, which always returns the DamagePerShot
        /// statistic, whereas the game changes the damage by the mask's modifiers.
        /// </summary>
        public float DamagePerShotAdjusted(DesignMaskDef designMask = null) { return DamagePerShot; }

        public float StructureDamagePerShotAdjusted(DesignMaskDef designMask = null) { return StructureDamagePerShot; }

        /// <summary>
        /// The melee type, attack position and target are ignored here; the game's method can
        /// change the damage for the attack's position and kind.
        /// </summary>
        public float DamagePerShotFromPosition(MeleeAttackType meleeAttackType, Vector3 attackPos, ICombatant target) { return DamagePerShot; }

        /// <summary>
        /// The evasive pips and the jumping and sprinting flags are ignored here. In the game, a
        /// COIL weapon's damage grows with the evasive pips spent.
        /// </summary>
        public float GetCOILDamageFromEvasivePips(int evasivePips, bool jumping, bool sprinting) { return DamagePerShot; }

        public float GetProjectedCOILHeat(int damage) { return HeatGenerated; }
    }
}
