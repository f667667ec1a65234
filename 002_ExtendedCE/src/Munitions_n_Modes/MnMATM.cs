using BattleTech;
using BattleTech.UI;
using UnityEngine;

namespace Extended_CE.Munitions_n_Modes
{
    class MnMATM
    {
        public enum ATMAmmo { Unset, Standard, ER, HE }

        /// <summary>
        /// The current ammo type is not stored anywhere. It is read back from the weapon's maximum
        /// range against its def's, which SwitchATMAmmo moves: ER reaches further, HE less far.
        /// </summary>
        public static ATMAmmo CurrentAmmo(Weapon weapon)
        {
            if (weapon.MaxRange > weapon.weaponDef.MaxRange)
                return ATMAmmo.ER;
            if (weapon.MaxRange < weapon.weaponDef.MaxRange)
                return ATMAmmo.HE;
            return ATMAmmo.Standard;
        }

        /// <summary>
        /// Unset cycles Standard, ER, HE and back to Standard, and names the new type in a floatie;
        /// any other value jumps straight to that type without one.
        /// </summary>
        public static void SwitchATMAmmo(Weapon weapon, ATMAmmo desiredAmmo)
        {
            ATMAmmo current = CurrentAmmo(weapon);
            ATMAmmo target = desiredAmmo;
            if (target == current) return;
            if (target == ATMAmmo.Unset)
                target = current == ATMAmmo.HE ? ATMAmmo.Standard : current + 1;

            // Tabletop ATM ammo, per missile and in hexes (minimum/short/medium/long): Standard 2
            // damage at 4/5/10/15, ER 1 at 4/9/18/27, HE 3 at 0/3/6/9. Each type is stored as its
            // change from Standard, indexed by the enum: damage by half the def's per-missile
            // damage, the short, medium and long bands by 1, 2 and 3 times a step in hexes, and
            // HE's minimum range down to 0. Leaving a type takes back exactly what entering it
            // added, so CurrentAmmo reads the new type back.
            float halfDamage = weapon.weaponDef.Damage / 2f;
            float[] damage = { 0f, 0f, -halfDamage, halfDamage };
            float[] minRange = { 0f, 0f, 0f, -weapon.weaponDef.MinRange };
            float[] bandStep = { 0f, 0f, 4f, -2f };
            int from = (int)current, to = (int)target;
            float step = (bandStep[to] - bandStep[from]) * Core.Settings.TTWpnRangeMetresPerPoint;
            weapon.StatCollection.ModifyStat<float>("", -1, "DamagePerShot", StatCollection.StatOperation.Set, weapon.DamagePerShot + damage[to] - damage[from], -1, true);
            weapon.StatCollection.ModifyStat<float>("", -1, "MinRange", StatCollection.StatOperation.Set, weapon.MinRange + minRange[to] - minRange[from], -1, true);
            weapon.StatCollection.ModifyStat<float>("", -1, "ShortRange", StatCollection.StatOperation.Set, weapon.ShortRange + step, -1, true);
            weapon.StatCollection.ModifyStat<float>("", -1, "MediumRange", StatCollection.StatOperation.Set, weapon.MediumRange + step * 2, -1, true);
            weapon.StatCollection.ModifyStat<float>("", -1, "LongRange", StatCollection.StatOperation.Set, weapon.LongRange + step * 3, -1, true);
            weapon.StatCollection.ModifyStat<float>("", -1, "MaxRange", StatCollection.StatOperation.Set, weapon.MaxRange + step * 3, -1, true);
            weapon.SetAmmoBoxes(weapon.parent.ammoBoxes);

            if (desiredAmmo == ATMAmmo.Unset)
            {
                string[] names = { "", "STANDARD AMMO", "ER AMMO", "HE AMMO" };
                UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(weapon.parent, names[to], FloatieMessage.MessageNature.Neutral, false)));
            }
        }

        /// <summary>
        /// At turn start, with no target yet, AI ATMs load Standard. An empty type gives way to ER,
        /// then HE, and Standard stays loaded when all three are empty.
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
                            if (!weapon.weaponDef.ComponentTags.Contains("component_atm"))
                                break;
                            bool loaded = false;
                            foreach (ATMAmmo ammo in new ATMAmmo[] { ATMAmmo.Standard, ATMAmmo.ER, ATMAmmo.HE })
                            {
                                SwitchATMAmmo(weapon, ammo);
                                if (weapon.CurrentAmmo > 0)
                                {
                                    loaded = true;
                                    break;
                                }
                            }
                            if (!loaded)
                                SwitchATMAmmo(weapon, ATMAmmo.Standard);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Before an AI attack each ATM takes the hardest-hitting type that has ammo and reaches
        /// the target: HE, then Standard, then ER at any distance. The chosen type is named in a
        /// floatie; with all three empty the weapon is left on Standard and none is shown.
        /// </summary>
        public static void AIChooseModeOnShoot(AttackOrderInfo attackOrder)
        {
            foreach (Weapon weapon in attackOrder.Weapons)
            {
                switch (weapon.WeaponSubType)
                {
                    case WeaponSubType.SRM2:
                    case WeaponSubType.SRM4:
                    case WeaponSubType.SRM6:
                        if (!weapon.weaponDef.ComponentTags.Contains("component_atm"))
                            break;
                        float distance = Vector3.Distance(weapon.parent.CurrentPosition, attackOrder.TargetUnit.CurrentPosition);
                        bool loaded = false;
                        foreach (ATMAmmo ammo in new ATMAmmo[] { ATMAmmo.HE, ATMAmmo.Standard, ATMAmmo.ER })
                        {
                            // Each type is loaded before it is tried, so the range checked is its own.
                            SwitchATMAmmo(weapon, ammo);
                            if (weapon.CurrentAmmo > 0 && (ammo == ATMAmmo.ER || distance <= weapon.MaxRange))
                            {
                                loaded = true;
                                break;
                            }
                        }
                        if (loaded)
                        {
                            string ammoname = weapon.AmmoCategoryValue.FriendlyName;
                            UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(weapon.parent, "USING " + ammoname, FloatieMessage.MessageNature.Neutral, false)));
                        }
                        else
                            SwitchATMAmmo(weapon, ATMAmmo.Standard);
                        break;
                }
            }
        }
    }
}
