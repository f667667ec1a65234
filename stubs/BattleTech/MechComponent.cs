// Stand-in for the game's component mounted on a unit: its def, its reference, its damage level and its statistics.
using System.Runtime.CompilerServices;

namespace BattleTech
{
    public class MechComponent
    {
        public AbstractActor parent;
        public MechComponentDef componentDef;
        public BaseComponentRef baseComponentRef;
        protected StatCollection statCollection = new StatCollection();

        public MechComponent(AbstractActor parent, CombatGameState combat, BaseComponentRef componentRef, string uid)
        {
            this.parent = parent;
            baseComponentRef = componentRef;
            componentDef = componentRef.Def;
            DamageLevel = componentRef.DamageLevel;
        }

        public StatCollection StatCollection { get { return statCollection; } }
        public MechComponentRef mechComponentRef { get { return baseComponentRef as MechComponentRef; } }
        public DescriptionDef Description { get { return componentDef.Description; } }
        public string Name { get { return Description.Name; } }
        public string UIName { get { return Description.UIName; } }
        public int inventorySize { get { return componentDef.InventorySize; } }
        public ComponentDamageLevel DamageLevel { get; set; }
        public bool IsFunctional { get { return DamageLevel < ComponentDamageLevel.NonFunctional; } }

        public int Location
        {
            get { return baseComponentRef is VehicleComponentRef vehicleRef ? (int)vehicleRef.MountedLocation : (int)mechComponentRef.MountedLocation; }
        }

        public LocationDef LocationDef
        {
            get { return (parent as Mech).MechDef.GetChassisLocationDef((ChassisLocations)Location); }
        }

        /// <summary>
        /// Only stores the new level and ignores hitInfo and applyEffects, unlike the game, which
        /// also reacts to the damage, as when the component is destroyed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void DamageComponent(WeaponHitInfo hitInfo, ComponentDamageLevel damageLevel, bool applyEffects)
        {
            DamageLevel = damageLevel;
        }
    }
}
