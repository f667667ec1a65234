/*
 * Autocannons carry one of four ammo types, set by adjusting the weapon's own stats. No ammo field
 * is stored. CurrentAmmo reads the type back from which stat changes are present. SwitchAmmo
 * removes the current type's changes, applies the target type's changes, then rebinds the ammo
 * boxes. A player handler steps through the types and skips empty ones. Two AI routines pick a
 * type, once at turn start and again for each attack order. Every ammo change in this file goes
 * through SwitchAmmo.
 */
using BattleTech;
using BattleTech.UI;
using System.Collections.Generic;
using UnityEngine;
using HarmonyLib;

namespace Extended_CE
{
    class MnMAutocannon
    {
        /// <summary>
        /// Unset is never returned by CurrentAmmo. It only tells SwitchAmmo to advance one step.
        /// The declared order is the cycle order, because SwitchAmmo advances with current + 1:
        /// Standard goes to Tracer, Tracer to Precision, Precision to AP, and AP wraps to Standard.
        /// </summary>
        public enum ACAmmo { Unset, Standard, Tracer, Precision, AP }

        /// <summary>
        /// The checks run in priority order, so a weapon that matches several checks reports the
        /// first match. Standard is the fallback, so this never returns Unset. The method assumes
        /// EvasivePipsIgnored and StructureDamagePerShot are zero when no alternate ammo is loaded.
        /// </summary>
        public static ACAmmo CurrentAmmo(Weapon weapon)
        {
            // this could be done a bunch of ways but i chose to be lazy
            if (weapon.EvasivePipsIgnored > 0f)
                return ACAmmo.Precision;
            // AP is the only type that raises StructureDamagePerShot above zero, which is how it
            // is told apart.
            if (weapon.StructureDamagePerShot > 0f)
                return ACAmmo.AP;
            // The Tracer statistic may not exist until a weapon is first switched to Tracer, so
            // the lookup is guarded by ContainsStatistic.
            if (weapon.StatCollection.ContainsStatistic("Tracer") && weapon.StatCollection.GetStatistic("Tracer").Value<bool>())
                return ACAmmo.Tracer;
            return ACAmmo.Standard;
        }

        public static void SwitchAmmo(Weapon weapon, ACAmmo desiredAmmo = ACAmmo.Unset)
        {
            ACAmmo target = desiredAmmo;
            ACAmmo current = CurrentAmmo(weapon);
            // Unset can never equal current, because CurrentAmmo never returns Unset. An explicit
            // request for the type already loaded does nothing, and the ammo boxes are not
            // rebound.
            if (target == current) return;

            if (target == ACAmmo.Unset)
            {
                // For example, Precision (3) + 1 gives AP (4), while AP wraps back to Standard
                // instead of stepping past the end of the enum.
                target = current == ACAmmo.AP ? ACAmmo.Standard : current + 1;
            }

            // The current type's changes must be undone before the target's are applied. Otherwise
            // the offsets stack and CurrentAmmo misreads the type. Standard applies no changes, so
            // it has no case here.
            switch (current)
            {
                case ACAmmo.Precision:
                    // This reverses the +2 that Precision added in the second switch, bringing
                    // EvasivePipsIgnored back to zero.
                    weapon.StatCollection.ModifyStat<float>("", -1, "EvasivePipsIgnored", StatCollection.StatOperation.Set, weapon.EvasivePipsIgnored - 2, -1, true);
                    break;
                case ACAmmo.AP:
                    weapon.StatCollection.ModifyStat<float>("", -1, "StructureDamagePerShot", StatCollection.StatOperation.Set, weapon.StructureDamagePerShot - 1, -1, true);
                    // AP also raised AccuracyModifier by 1, so both stats are reverted together.
                    // There is no property for AccuracyModifier, so it is read through GetValue.
                    weapon.StatCollection.ModifyStat<float>("", -1, "AccuracyModifier", StatCollection.StatOperation.Set, weapon.StatCollection.GetValue<float>("AccuracyModifier") - 1, -1, true);
                    break;
                case ACAmmo.Tracer:
                    weapon.StatCollection.ModifyStat<bool>("", -1, "Tracer", StatCollection.StatOperation.Set, false, -1, true);
                    // Tracer cut DamagePerShot by an amount that depends on subtype, and this adds
                    // it back. Other subtypes only have the Tracer flag cleared.
                    switch (weapon.weaponDef.WeaponSubType)
                    {
                        case WeaponSubType.AC2:
                            weapon.StatCollection.ModifyStat<float>("", -1, "DamagePerShot", StatCollection.StatOperation.Set, weapon.DamagePerShot + 2, -1, true);
                            break;
                        case WeaponSubType.AC5:
                            weapon.StatCollection.ModifyStat<float>("", -1, "DamagePerShot", StatCollection.StatOperation.Set, weapon.DamagePerShot + 3, -1, true);
                            break;
                        case WeaponSubType.AC10:
                            weapon.StatCollection.ModifyStat<float>("", -1, "DamagePerShot", StatCollection.StatOperation.Set, weapon.DamagePerShot + 4, -1, true);
                            break;
                        case WeaponSubType.AC20:
                            weapon.StatCollection.ModifyStat<float>("", -1, "DamagePerShot", StatCollection.StatOperation.Set, weapon.DamagePerShot + 5, -1, true);
                            break;
                    }
                    break;
            }

            // Same table as above with the signs flipped. Any type switched in here is switched
            // out exactly by the first switch on the next call.
            switch (target)
            {
                case ACAmmo.Precision:
                    weapon.StatCollection.ModifyStat<float>("", -1, "EvasivePipsIgnored", StatCollection.StatOperation.Set, weapon.EvasivePipsIgnored + 2, -1, true);
                    break;
                case ACAmmo.AP:
                    weapon.StatCollection.ModifyStat<float>("", -1, "StructureDamagePerShot", StatCollection.StatOperation.Set, weapon.StructureDamagePerShot + 1, -1, true);
                    weapon.StatCollection.ModifyStat<float>("", -1, "AccuracyModifier", StatCollection.StatOperation.Set, weapon.StatCollection.GetValue<float>("AccuracyModifier") + 1, -1, true);
                    break;
                case ACAmmo.Tracer:
                    weapon.StatCollection.ModifyStat<bool>("", -1, "Tracer", StatCollection.StatOperation.Set, true, -1, true);
                    switch (weapon.weaponDef.WeaponSubType)
                    {
                        case WeaponSubType.AC2:
                            // For example, an AC10 at 60 damage per shot drops to 56 on Tracer.
                            // Switching away adds 4 and returns it to 60.
                            weapon.StatCollection.ModifyStat<float>("", -1, "DamagePerShot", StatCollection.StatOperation.Set, weapon.DamagePerShot - 2, -1, true);
                            break;
                        case WeaponSubType.AC5:
                            weapon.StatCollection.ModifyStat<float>("", -1, "DamagePerShot", StatCollection.StatOperation.Set, weapon.DamagePerShot - 3, -1, true);
                            break;
                        case WeaponSubType.AC10:
                            weapon.StatCollection.ModifyStat<float>("", -1, "DamagePerShot", StatCollection.StatOperation.Set, weapon.DamagePerShot - 4, -1, true);
                            break;
                        case WeaponSubType.AC20:
                            weapon.StatCollection.ModifyStat<float>("", -1, "DamagePerShot", StatCollection.StatOperation.Set, weapon.DamagePerShot - 5, -1, true);
                            break;
                    }
                    break;
            }

            // Callers check weapon.CurrentAmmo right after each switch. This rebinding against the
            // parent unit's full box list is therefore done last, after all stat changes.
            weapon.SetAmmoBoxes(weapon.parent.ammoBoxes);
        }

        /// <summary>
        /// Each call advances one step. If the new type has no rounds, it advances up to three more
        /// times. With four types, the fourth step lands back on the starting type.
        /// </summary>
        public static void MiddleMouseClick(Weapon weapon)
        {
            bool hasAmmo = true;
            SwitchAmmo(weapon);
            if (weapon.CurrentAmmo < 1)
            {
                MnMAutocannon.SwitchAmmo(weapon);
                if (weapon.CurrentAmmo < 1)
                {
                    MnMAutocannon.SwitchAmmo(weapon);
                    if (weapon.CurrentAmmo < 1)
                    {
                        MnMAutocannon.SwitchAmmo(weapon);
                        // At this point all three other types were empty. The weapon has cycled
                        // back to where it began, whatever rounds that type has.
                        UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(weapon.parent, "NO ALT AMMO", FloatieMessage.MessageNature.Neutral, false)));
                        hasAmmo = false;
                    }
                }
            }
            if (hasAmmo)
            {
                // The floatie names whichever type the cycling stopped on, read back from the
                // weapon's stats.
                switch (CurrentAmmo(weapon))
                {
                    case ACAmmo.Standard:
                        UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(weapon.parent, "STANDARD AMMO", FloatieMessage.MessageNature.Neutral, false)));
                        break;
                    case ACAmmo.Tracer:
                        UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(weapon.parent, "TRACER AMMO", FloatieMessage.MessageNature.Neutral, false)));
                        break;
                    case ACAmmo.Precision:
                        UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(weapon.parent, "PRECISION AMMO", FloatieMessage.MessageNature.Neutral, false)));
                        break;
                    case ACAmmo.AP:
                        UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(weapon.parent, "AP AMMO", FloatieMessage.MessageNature.Neutral, false)));
                        break;
                }
            }
        }

        /// <summary>
        /// Each AC weapon on every AI unit gets a turn-start preference, and weapons of other
        /// subtypes are left untouched.
        /// </summary>
        public static void AITurnStart(AITeam aiTeam)
        {
            foreach (AbstractActor unit in aiTeam.units)
            {
                foreach (Weapon weapon in unit.Weapons)
                {
                    switch (weapon.WeaponSubType)
                    {
                        case WeaponSubType.AC2:
                        case WeaponSubType.AC5:
                        case WeaponSubType.AC10:
                        case WeaponSubType.AC20:
                            SwitchAmmo(weapon, ACAmmo.Precision);
                            // Precision is preferred. The other types are tried only when the
                            // Precision load reports fewer than one round.
                            if (weapon.CurrentAmmo < 1)
                            {
                                bool used = false;
                                // Tracer is only tried when Core.CurrentLight differs from its
                                // default value.
                                if (Core.CurrentLight != default(LightValue))
                                {
                                    SwitchAmmo(weapon, ACAmmo.Tracer);
                                    if (weapon.CurrentAmmo > 0)
                                        used = true;
                                }
                                if (!used)
                                {
                                    SwitchAmmo(weapon, ACAmmo.AP);
                                    if (weapon.CurrentAmmo < 1)
                                    {
                                        // Standard is the last resort and is set without checking
                                        // its count.
                                        SwitchAmmo(weapon, ACAmmo.Standard);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Ammo is chosen for each weapon in one attack order by target conditions, in order.
        /// Precision comes first against a target with at least two evasive pips. AP comes next
        /// against a Mech with armor at any location the attacker can hit. Tracer follows when
        /// Core.CurrentLight is not its default. Standard is last, with its own fallback chain.
        /// </summary>
        public static void AIChooseModeOnShoot(AbstractActor unit, AttackOrderInfo attackOrder)
        {
            AbstractActor targetUnit = attackOrder.TargetUnit as AbstractActor;
            bool lightTrace = Core.CurrentLight != default(LightValue);
            bool targetMech = attackOrder.TargetUnit is Mech;
            bool precisionTarget = false;
            // targetUnit is null when the target is not an AbstractActor. Precision is then never
            // preferred, though a Mech target still enables the AP check.
            if (targetUnit != null && targetUnit.EvasivePipsCurrent >= 2) precisionTarget = true;

            // The table holds an estimated round count for each ammo type and subtype, with -999
            // meaning not yet read. Weapons of the same subtype in one order share one estimate.
            // For example, with two AC5s, Precision CurrentAmmo 3 and ShotsWhenFired 2, the first
            // weapon reads 3, uses Precision and leaves 1. The second sees 1 > 0 and also uses it,
            // leaving -1. A third AC5 would fall through.
            Dictionary<ACAmmo, Dictionary<WeaponSubType, int>> trackedAmmo = new Dictionary<ACAmmo, Dictionary<WeaponSubType, int>>
            {
                { ACAmmo.Standard, new Dictionary<WeaponSubType, int> {{ WeaponSubType.AC2, -999}, { WeaponSubType.AC5, -999}, { WeaponSubType.AC10, -999 }, { WeaponSubType.AC20, -999 } } },
                { ACAmmo.Tracer, new Dictionary<WeaponSubType, int> {{ WeaponSubType.AC2, -999}, { WeaponSubType.AC5, -999}, { WeaponSubType.AC10, -999 }, { WeaponSubType.AC20, -999 } } },
                { ACAmmo.Precision, new Dictionary<WeaponSubType, int> {{ WeaponSubType.AC2, -999}, { WeaponSubType.AC5, -999}, { WeaponSubType.AC10, -999 }, { WeaponSubType.AC20, -999 } } },
                { ACAmmo.AP, new Dictionary<WeaponSubType, int> {{ WeaponSubType.AC2, -999}, { WeaponSubType.AC5, -999}, { WeaponSubType.AC10, -999 }, { WeaponSubType.AC20, -999 } } }
            };

            foreach (Weapon weapon in attackOrder.Weapons)
            {
                switch (weapon.WeaponSubType)
                {
                    case WeaponSubType.AC2:
                    case WeaponSubType.AC5:
                    case WeaponSubType.AC10:
                    case WeaponSubType.AC20:
                        if (precisionTarget)
                        {
                            SwitchAmmo(weapon, ACAmmo.Precision);
                            if (trackedAmmo[ACAmmo.Precision][weapon.WeaponSubType] == -999) trackedAmmo[ACAmmo.Precision][weapon.WeaponSubType] = weapon.CurrentAmmo;
                            // If the estimate is spent, the weapon is left on Precision for now.
                            // The next SwitchAmmo call below undoes those changes.
                            if (trackedAmmo[ACAmmo.Precision][weapon.WeaponSubType] > 0)
                            {
                                trackedAmmo[ACAmmo.Precision][weapon.WeaponSubType] = trackedAmmo[ACAmmo.Precision][weapon.WeaponSubType] - weapon.ShotsWhenFired;
                                string ammoname = weapon.AmmoCategoryValue.FriendlyName;
                                UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(unit, "USING " + ammoname, FloatieMessage.MessageNature.Neutral, false)));
                                // continue ends this weapon's choice at the first preference with
                                // rounds left, so later branches never override it.
                                continue;
                            } 
                        }
                        if (targetMech)
                        {
                            bool hasArmor = false;
                            // hasArmor becomes true if any location the attacker can hit has armor
                            // above zero. AP is skipped only when every reachable location is
                            // stripped.
                            List<int> possibleHitLocations = attackOrder.TargetUnit.GetPossibleHitLocations(unit);
                            for (int i = 0; i < possibleHitLocations.Count; i++)
                            {
                                if (attackOrder.TargetUnit.ArmorForLocation(possibleHitLocations[i]) > 0f)
                                {
                                    hasArmor = true;
                                }
                            }
                            if (hasArmor)
                            { 
                                SwitchAmmo(weapon, ACAmmo.AP);
                                if (trackedAmmo[ACAmmo.AP][weapon.WeaponSubType] == -999) trackedAmmo[ACAmmo.AP][weapon.WeaponSubType] = weapon.CurrentAmmo;
                                if (trackedAmmo[ACAmmo.AP][weapon.WeaponSubType] > 0)
                                {
                                    trackedAmmo[ACAmmo.AP][weapon.WeaponSubType] = trackedAmmo[ACAmmo.AP][weapon.WeaponSubType] - weapon.ShotsWhenFired;
                                    string ammoname = weapon.AmmoCategoryValue.FriendlyName;
                                    UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(unit, "USING " + ammoname, FloatieMessage.MessageNature.Neutral, false)));
                                    continue;
                                }
                            }
                        }
                        // As at turn start, Tracer depends only on Core.CurrentLight and not on
                        // the target.
                        if (lightTrace)
                        {
                            SwitchAmmo(weapon, ACAmmo.Tracer);
                            if (trackedAmmo[ACAmmo.Tracer][weapon.WeaponSubType] == -999) trackedAmmo[ACAmmo.Tracer][weapon.WeaponSubType] = weapon.CurrentAmmo;
                            if (trackedAmmo[ACAmmo.Tracer][weapon.WeaponSubType] > 0)
                            {
                                trackedAmmo[ACAmmo.Tracer][weapon.WeaponSubType] = trackedAmmo[ACAmmo.Tracer][weapon.WeaponSubType] - weapon.ShotsWhenFired;
                                string ammoname = weapon.AmmoCategoryValue.FriendlyName;
                                UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(unit, "USING " + ammoname, FloatieMessage.MessageNature.Neutral, false)));
                                continue;
                            }
                        }
                        // This chain runs Standard, Tracer, AP, Precision. Unlike the preference
                        // branches, it only reads the estimates and does not subtract
                        // ShotsWhenFired.
                        SwitchAmmo(weapon, ACAmmo.Standard);
                        if (trackedAmmo[ACAmmo.Standard][weapon.WeaponSubType] == -999) trackedAmmo[ACAmmo.Standard][weapon.WeaponSubType] = weapon.CurrentAmmo;
                        // When Standard has rounds, the weapon keeps it and no floatie is shown.
                        // Only the alternate types announce themselves.
                        if (trackedAmmo[ACAmmo.Standard][weapon.WeaponSubType] < 1)
                        {
                            SwitchAmmo(weapon, ACAmmo.Tracer);
                            if (trackedAmmo[ACAmmo.Tracer][weapon.WeaponSubType] == -999) trackedAmmo[ACAmmo.Tracer][weapon.WeaponSubType] = weapon.CurrentAmmo;
                            if (trackedAmmo[ACAmmo.Tracer][weapon.WeaponSubType] < 1)
                            {
                                SwitchAmmo(weapon, ACAmmo.AP);
                                if (trackedAmmo[ACAmmo.AP][weapon.WeaponSubType] == -999) trackedAmmo[ACAmmo.AP][weapon.WeaponSubType] = weapon.CurrentAmmo;
                                if (trackedAmmo[ACAmmo.AP][weapon.WeaponSubType] < 1)
                                {
                                    SwitchAmmo(weapon, ACAmmo.Precision);
                                    if (trackedAmmo[ACAmmo.Precision][weapon.WeaponSubType] == -999) trackedAmmo[ACAmmo.Precision][weapon.WeaponSubType] = weapon.CurrentAmmo;
                                    if (trackedAmmo[ACAmmo.Precision][weapon.WeaponSubType] < 1)
                                    {
                                        // Every estimate is below one, so the weapon returns to
                                        // Standard with no message.
                                        SwitchAmmo(weapon, ACAmmo.Standard);
                                    }
                                    else
                                    {
                                        string ammoname = weapon.AmmoCategoryValue.FriendlyName;
                                        UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(unit, "USING " + ammoname, FloatieMessage.MessageNature.Neutral, false)));
                                    }
                                }
                                else
                                {
                                    string ammoname = weapon.AmmoCategoryValue.FriendlyName;
                                    UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(unit, "USING " + ammoname, FloatieMessage.MessageNature.Neutral, false)));
                                }
                            }
                            else
                            {
                                string ammoname = weapon.AmmoCategoryValue.FriendlyName;
                                UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(unit, "USING " + ammoname, FloatieMessage.MessageNature.Neutral, false)));
                            }
                        }
                        break;
                }
            }
        }
    }
}
