using BattleTech;
using BattleTech.UI;

namespace Extended_CE.Munitions_n_Modes
{
    class MnMSRM
    {
        /// <summary>
        /// Toggles a standard SRM launcher between Standard and Inferno ammo and names the new type
        /// in a floatie. The type is not stored anywhere: a launcher whose HeatDamagePerShot is
        /// above 0 is loaded with Inferno.
        /// </summary>
        public static void SwitchSRMAmmo(Weapon weapon)
        {
            // Inferno missiles do no damage and apply 6 heat each instead (the Inferno ammo bin
            // description). Entering takes away the def's per-missile damage and adds the heat,
            // leaving gives both back.
            bool inferno = weapon.HeatDamagePerShot > 0;
            float sign = inferno ? -1f : 1f;
            weapon.StatCollection.ModifyStat<float>("", -1, "DamagePerShot", StatCollection.StatOperation.Set, weapon.DamagePerShot - sign * weapon.weaponDef.Damage, -1, true);
            weapon.StatCollection.ModifyStat<float>("", -1, "HeatDamagePerShot", StatCollection.StatOperation.Set, weapon.HeatDamagePerShot + sign * 6f, -1, true);
            weapon.SetAmmoBoxes(weapon.parent.ammoBoxes);
            UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(weapon.parent, inferno ? "STANDARD AMMO" : "INFERNO AMMO", FloatieMessage.MessageNature.Neutral, false)));
        }

        /// <summary>
        /// At turn start AI launchers go back to Standard, so the attack evaluation sees their
        /// damage; the choice before each attack may load Inferno again.
        /// </summary>
        public static void AITurnStart(AITeam aiTeam)
        {
            foreach (AbstractActor unit in aiTeam.units)
            {
                foreach (Weapon weapon in unit.Weapons)
                {
                    switch (weapon.WeaponSubType)
                    {
                        case WeaponSubType.SRM2:
                        case WeaponSubType.SRM4:
                        case WeaponSubType.SRM6:
                            if (!weapon.weaponDef.ComponentTags.Contains("component_atm") && !weapon.weaponDef.ComponentTags.Contains("component_streak") && weapon.HeatDamagePerShot > 0)
                                SwitchSRMAmmo(weapon);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Before an AI attack each standard SRM launcher loads Inferno when the target is a Mech,
        /// the only kind heat hurts, and Standard otherwise. Inferno needs rounds left in the unit's
        /// Inferno bins; it is also loaded, whatever the target, when the launcher's own Standard
        /// bins are empty.
        /// </summary>
        public static void AIChooseModeOnShoot(AbstractActor unit, AttackOrderInfo attackOrder)
        {
            bool targetMech = attackOrder.TargetUnit is Mech;
            AmmoCategoryValue infernoAmmo = AmmoCategoryEnumeration.GetAmmoCategoryByName("SRMInferno");
            foreach (Weapon weapon in attackOrder.Weapons)
            {
                switch (weapon.WeaponSubType)
                {
                    case WeaponSubType.SRM2:
                    case WeaponSubType.SRM4:
                    case WeaponSubType.SRM6:
                        if (weapon.weaponDef.ComponentTags.Contains("component_atm") || weapon.weaponDef.ComponentTags.Contains("component_streak"))
                            break;
                        int infernoCount = 0, standardCount = 0;
                        foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
                        {
                            if (ammoBox.ammoCategoryValue.Equals(infernoAmmo))
                                infernoCount += ammoBox.CurrentAmmo;
                            else if (ammoBox.ammoCategoryValue.Equals(weapon.weaponDef.AmmoCategoryValue))
                                standardCount += ammoBox.CurrentAmmo;
                        }
                        bool useInferno = infernoCount > 0 && (targetMech || standardCount < 1);
                        if (useInferno != weapon.HeatDamagePerShot > 0)
                            SwitchSRMAmmo(weapon);
                        break;
                }
            }
        }
    }
}
