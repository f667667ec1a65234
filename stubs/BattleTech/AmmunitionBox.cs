// Stand-in for the game's mounted ammunition bin: its rounds left are its CurrentAmmo statistic, filled to capacity.
using System.Runtime.CompilerServices;

namespace BattleTech
{
    public class AmmunitionBox : MechComponent
    {
        public AmmunitionBox(AbstractActor parent, CombatGameState combat, BaseComponentRef componentRef, string uid)
            : base(parent, combat, componentRef, uid)
        {
            statCollection.AddStatistic("CurrentAmmo", ammunitionBoxDef.Capacity);
        }

        public AmmunitionBoxDef ammunitionBoxDef { get { return componentDef as AmmunitionBoxDef; } }
        public AmmunitionDef ammoDef { get { return ammunitionBoxDef.Ammo; } }
        public AmmoCategoryValue ammoCategoryValue { get { return ammoDef.AmmoCategoryValue; } }
        public int CurrentAmmo { get { return statCollection.GetValue<int>("CurrentAmmo"); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DamageComponent(WeaponHitInfo hitInfo, ComponentDamageLevel damageLevel, bool applyEffects)
        {
            base.DamageComponent(hitInfo, damageLevel, applyEffects);
        }
    }
}
