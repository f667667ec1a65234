/*
 * Patches BattleTech combat and definition loading to apply tabletop-style weapon rules. At load
 * time, postfixes rewrite weapon, ammo, chassis, mech, vehicle and upgrade definitions: range
 * thresholds become multiples of a configured metres-per-point, and heat, damage, accuracy, shot
 * counts, tags and description text are changed. In combat, a to-hit postfix multiplies the game's
 * hit chance by a cluster factor chosen from weapon subtype, tags, pilot gunnery and the target's
 * AMS, Narc and ECM-ghost state. A range prefix and postfix replace the range-band modifiers, and
 * a HUD prefix redraws weapon tick marks by the same bands. AMS state is shared through
 * MechTTStatStore, keyed by actor uid: to-hit reads it, the activation-end postfix turns pending
 * fires into used counts, and the details panel shows what remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BattleTech;
using BattleTech.UI;
using HarmonyLib;
using UnityEngine;
using Newtonsoft.Json;
using FluffyUnderware.DevTools.Extensions;
using static Extended_CE.BTComponents.MechTTRuleInfo;

namespace Extended_CE.Functionality
{
    /// <summary>
    /// Holds only static members: the cluster factors below and patch methods whose parameter names
    /// (__instance, __result, ___field) follow Harmony's injection conventions. The factors are
    /// public mutable statics, so changing one at runtime changes every later to-hit result that
    /// reads it.
    /// </summary>
    class TTWeaponRanges
    {
        /// <summary>
        /// Base cluster factor that the to-hit postfix multiplies into the hit chance for LRMs,
        /// SRM6, artillery, the larger LB-X types, SB Gauss and UACs with an unlisted shot count.
        /// Example: an 80% chance becomes 0.8 × 0.6333 ≈ 50.7%. The suffixed variants are chosen by
        /// context in that postfix: _PlusTwo when Artemis or a Narc effect helps and the target has
        /// no AMS left, _MinusTwo when both apply, and _MinusFour when only AMS applies.
        /// </summary>
        public static float clusterMod = 0.633333333f;
        /// <summary>
        /// Largest member of the base family, used only on the Artemis/Narc path. With no gunnery
        /// bonus, an 80% chance becomes about 61.3% here rather than 50.7% with the plain factor.
        /// </summary>
        public static float clusterMod_PlusTwo = 0.766666650f;
        public static float clusterMod_MinusTwo = 0.514814854f;
        /// <summary>
        /// Used against a target with AMS left when no Artemis or Narc upgrade applies, and also
        /// for heat-damage launchers of the base family facing AMS.
        /// </summary>
        public static float clusterMod_MinusFour = 0.416666657f;
        /// <summary>
        /// Two-shot family, used for UACs firing two shots, for LB2X when the LB-X setting is on,
        /// and for SRM2 launchers. Selection follows the same rules as the base family, and the
        /// values keep the same order: _PlusTwo 0.861 is above the plain 0.708, which is above
        /// _MinusTwo and _MinusFour.
        /// </summary>
        public static float clusterModTwo = 0.708333313f;
        public static float clusterModTwo_PlusTwo = 0.861111104f;
        public static float clusterModTwo_MinusTwo = 0.583333313f;
        public static float clusterModTwo_MinusFour = 0.513888896f;
        /// <summary>
        /// Three-shot family, used for UACs firing three shots and for SRM4-subtype launchers
        /// tagged component_atm. The ATM path adds the LRM gunnery bonus to these values rather
        /// than the SRM bonus.
        /// </summary>
        public static float clusterModThree = 0.666666687f;
        public static float clusterModThree_PlusTwo = 0.796296298f;
        public static float clusterModThree_MinusTwo = 0.537037015f;
        public static float clusterModThree_MinusFour = 0.425925910f;
        /// <summary>
        /// Four-shot family, used for UACs firing four shots and for non-ATM SRM4 launchers. Its
        /// _MinusFour member holds the same value as clusterMod_MinusFour.
        /// </summary>
        public static float clusterModFour = 0.659722209f;
        public static float clusterModFour_PlusTwo = 0.777777791f;
        public static float clusterModFour_MinusTwo = 0.527777791f;
        public static float clusterModFour_MinusFour = 0.416666657f;
        /// <summary>
        /// Flat factor for Streak launchers, applied only when the target still has AMS uses left,
        /// and with no gunnery bonus added. Against a target without AMS, a Streak launcher keeps
        /// the neutral factor of 1.
        /// </summary>
        public static float clusterModStreakAMS = 0.6f;

        /// <summary>
        /// Dead-fire families have no _PlusTwo or _MinusTwo member because the dead-fire branches
        /// of the to-hit postfix never test Artemis or Narc; they choose between the plain value
        /// and _MinusFour by AMS alone. This one serves LRMs, SRM6 and artillery; the Two and Four
        /// members serve SRM2 and SRM4.
        /// </summary>
        public static float clusterModDeadFire = 0.543209851f;
        public static float clusterModDeadFire_MinusFour = 0.368827164f;
        public static float clusterModTwoDeadFire = 0.599537015f;
        public static float clusterModTwoDeadFire_MinusFour = 0.502314806f;
        public static float clusterModFourDeadFire = 0.568287015f;
        public static float clusterModFourDeadFire_MinusFour = 0.336805552f;

        #region AMSDisplay

        /// <summary>
        /// Runs after the actor details panel refreshes its ECM line, and uses that line to show
        /// how many AMS the displayed actor can still use this turn. The count is OperatingAMS
        /// minus AMSUsedThisTurn, minus one more while AMSFired is set. Example: 2 operating, 0
        /// used and a pending fire gives "1 Active AMS". Actors without a MechTTStatStore entry, or
        /// with no operating AMS, keep the panel as the game drew it.
        /// </summary>
        public static void CombatHUDActorDetailsDisplay_RefreshECMDisplay_Postfix(CombatHUDActorDetailsDisplay __instance)
        {
            if (__instance.DisplayedActor != null)
            {
                // MechTTStatStore is keyed by actor uid; units without an entry are skipped here,
                // which keeps the indexer lookups below from being reached for them.
                if (MechTTStatStore.ContainsKey(__instance.DisplayedActor.uid))
                {
                    // Units with zero operating AMS show nothing extra, even if their used count
                    // or pending flag is set.
                    if (MechTTStatStore[__instance.DisplayedActor.uid].OperatingAMS > 0)
                    {
                        int extraAMSFired = 0;
                        // AMSFired marks a use that the activation-end postfix has not yet folded
                        // into AMSUsedThisTurn, so it is subtracted here to keep the displayed
                        // count current in the middle of an activation.
                        if (MechTTStatStore[__instance.DisplayedActor.uid].AMSFired)
                            extraAMSFired++;

                        // When the ECM holder exists and the actor has an ECM ability, the AMS
                        // count is appended to the ECM text as " + N Active AMS", so both stay
                        // visible in one holder.
                        if (__instance.ECMHolder != null && __instance.DisplayedActor.HasECMAbilityInstalled)
                        {
                            __instance.ECMText.SetText(__instance.ECMText.text + " + " + (MechTTStatStore[__instance.DisplayedActor.uid].OperatingAMS - MechTTStatStore[__instance.DisplayedActor.uid].AMSUsedThisTurn - extraAMSFired).ToString() + " Active AMS");
                        }
                        else
                        {
                            // Otherwise the ECM holder is switched on just to carry the AMS count,
                            // and its text is replaced rather than appended to.
                            __instance.ECMHolder.SetActive(true);

                            __instance.ECMText.SetText((MechTTStatStore[__instance.DisplayedActor.uid].OperatingAMS - MechTTStatStore[__instance.DisplayedActor.uid].AMSUsedThisTurn - extraAMSFired).ToString() + " Active AMS");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// At the end of any actor's activation, turns pending AMS fires into consumed uses for
        /// every tracked actor and shows a floatie over each one that fired. The ending actor's own
        /// used count is reset first, so an AMS it fired during its own activation still leaves it
        /// at 1, not 0: reset to 0, then the loop below adds 1.
        /// </summary>
        public static void AbstractActor_OnActivationEnd_Postfix(AbstractActor __instance)
        {
            // Only the actor whose activation ended has its per-turn usage cleared; other actors
            // keep their counts until their own activation ends.
            if (MechTTStatStore.ContainsKey(__instance.uid))
            {
                MechTTStatStore[__instance.uid].AMSUsedThisTurn = 0;
            }

            // Walks every tracked uid, not just the ending actor, because any tracked actor may
            // carry a pending AMSFired flag at this point.
            foreach (string actorUID in MechTTStatStore.Keys)
            {
                if (MechTTStatStore[actorUID].AMSFired)
                {
                    // Increment then clear, so each pending fire is counted once even when several
                    // activations end one after another.
                    MechTTStatStore[actorUID].AMSUsedThisTurn++;
                    MechTTStatStore[actorUID].AMSFired = false;

                    // Linear search over all combatants for the matching uid. If none matches, the
                    // counters above are still updated but no floatie is shown.
                    ICombatant combatant = UnityGameInstance.BattleTechGame.Combat.GetAllCombatants().FirstOrDefault(a => a.uid == actorUID);
                    if (combatant != null)
                    {
                        // Dead or dying units get no floatie; their counters were already updated
                        // above.
                        if (!combatant.IsDead && !combatant.IsFlaggedForDeath)
                        {
                            // Message example: 1 used of 2 operating gives "1 AMS FIRED OF 2".
                            // Once the used count reaches or passes the operating count, the text
                            // becomes "ALL AMS FIRED".
                            string amsString = string.Format("{0} AMS FIRED OF {1}", MechTTStatStore[actorUID].AMSUsedThisTurn, MechTTStatStore[actorUID].OperatingAMS);
                            if (MechTTStatStore[actorUID].AMSUsedThisTurn >= MechTTStatStore[actorUID].OperatingAMS)
                                amsString = "ALL AMS FIRED";

                            // The floatie is queued on the combat message center as a sequence and
                            // shown over the actor with debuff styling.
                            UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(combatant, amsString, FloatieMessage.MessageNature.Debuff, false)));
                        }
                    }
                }
            }
        }

        #endregion AMSDisplay

        #region ToHit

        /// <summary>
        /// Postfix on the game's hit-chance calculation. It keeps the game's computed value and
        /// multiplies it by a factor chosen from weapon subtype, weapon tags, attacker gunnery and
        /// the target's AMS, Narc and ECM-ghost effects. Subtypes not listed in the switch keep a
        /// factor of 1. Worked case: an Inner Sphere multi-shot LRM10 with Artemis firing directly,
        /// at a target with no AMS left and with no gunnery bonus, turns a 70% chance into 0.7 ×
        /// 0.7667 ≈ 53.7%.
        /// </summary>
        public static void ToHit_GetToHitChance_Postfix(ToHit __instance, ref float __result, 
            CombatGameState ___combat, AbstractActor attacker, Weapon weapon, ICombatant target, 
            Vector3 attackPosition, Vector3 targetPosition, int numTargets, MeleeAttackType meleeAttackType, bool isMoraleAttack)
        {
            // Targeting dummies and units flagged GuaranteeUnhittable fall through the empty
            // branches, so their hit chance is returned exactly as the game computed it.
            if (target.StatCollection.GetValue<bool>("IsTargetingDummy")) { }
            else if (target.StatCollection.GetValue<bool>("GuaranteeUnhittable")) { }
            else
            {
                // Combatants that are not actors cast to null here and are treated as having no
                // AMS.
                AbstractActor actor = target as AbstractActor;
                // Without a pilot, all three gunnery bonuses stay at 0.
                Pilot pilot = attacker.GetPilot();

                // Starting at 1 means any subtype or branch that never assigns a factor leaves the
                // game's hit chance unchanged.
                float modifier = 1f;

                bool clusterAMSTarget = false;
                bool ecmGhostEffectExists = false;

                // Three separate gunnery bonuses. They are added to the cluster factors of
                // SRM-family, LRM-family and rapid-fire (UAC) weapons respectively, so a skilled
                // pilot raises the factor before it multiplies the hit chance.
                float TTSRMClusterAccuracyBonus = 0f;
                float TTLRMClusterAccuracyBonus = 0f;
                float TTRFClusterAccuracyBonus = 0f;

                if (pilot != null)
                {
                    int gunneryLevel = pilot.Gunnery;
                    // Each cutoff in the SRM step list that the pilot's Gunnery meets or exceeds
                    // adds one step of StepSize/100. Example: cutoffs 4, 7 and 10 with step size 5
                    // and Gunnery 8 add 0.05 twice, for 0.10. The two loops below work the same
                    // way on their own lists and step sizes.
                    foreach (int cutoffValue in Core.Settings.TTSRMBonusSteps)
                    {
                        if (gunneryLevel >= cutoffValue)
                            TTSRMClusterAccuracyBonus += Core.Settings.TTSRMStepSize / 100f;
                    }
                    foreach (int cutoffValue in Core.Settings.TTLRMBonusSteps)
                    {
                        if (gunneryLevel >= cutoffValue)
                            TTLRMClusterAccuracyBonus += Core.Settings.TTLRMStepSize / 100f;
                    }
                    foreach (int cutoffValue in Core.Settings.TTRFBonusSteps)
                    {
                        if (gunneryLevel >= cutoffValue)
                            TTRFClusterAccuracyBonus += Core.Settings.TTRFStepSize / 100f;
                    }
                }

                if (actor != null)
                {
                    // The target counts as an AMS target while it has uses left this turn, that
                    // is, while AMSUsedThisTurn is below OperatingAMS. Example: 1 operating and 0
                    // used gives true; once the activation-end postfix has folded in one use it
                    // gives false. A pending AMSFired flag is not counted as used here.
                    if (MechTTStatStore.ContainsKey(actor.uid))
                    {
                        if (MechTTStatStore[actor.uid].AMSUsedThisTurn < MechTTStatStore[actor.uid].OperatingAMS)
                        {
                            clusterAMSTarget = true;
                        }
                    }
                }

                // Each case assigns the factor and breaks. Inside a case the first matching branch
                // wins, so the order of the heat, dead-fire, Streak and Artemis/Narc checks sets
                // their priority.
                switch (weapon.WeaponSubType)
                {
                    #region Narc
                    // Narc
                    case WeaponSubType.NarcBeacon:
                        // A Narc beacon shot is halved against a target with AMS left and
                        // otherwise keeps factor 1.
                        if (clusterAMSTarget)
                            modifier = 0.5f;
                        break;
                    #endregion Narc
                    #region Cluster
                    // Cluster
                    case WeaponSubType.UAC2:
                    case WeaponSubType.UAC5:
                    case WeaponSubType.UAC10:
                    case WeaponSubType.UAC20:
                        // UACs take their factor from the live weapon's ShotsWhenFired: 1 keeps 1,
                        // 2 to 4 use the matching family, any other count uses clusterMod. UACs
                        // ignore AMS, Artemis and Narc.
                        switch (weapon.ShotsWhenFired)
                        {
                            case 1:
                                break;
                            case 2:
                                modifier = clusterModTwo;
                                break;
                            case 3:
                                modifier = clusterModThree;
                                break;
                            case 4:
                                modifier = clusterModFour;
                                break;
                            default:
                                modifier = clusterMod;
                                break;
                        }
                        // The rapid-fire gunnery bonus is added in every UAC case, so a
                        // single-shot UAC with a 0.1 bonus ends at 1.1 and raises the game's hit
                        // chance rather than lowering it.
                        modifier += TTRFClusterAccuracyBonus;
                        break;
                    // LB-X and SB Gauss factors depend only on the LB-X setting: no gunnery bonus,
                    // AMS, Artemis or Narc is considered, and with the setting off they keep
                    // factor 1. LB2X takes the two-shot factor, matching the two shots the
                    // weapon-definition postfix gives it.
                    case WeaponSubType.LB2X:
                        if (Core.Settings.TTWpnRangeLBXClusterModifier)
                            modifier = clusterModTwo;
                        break;
                    case WeaponSubType.LB5X:
                    case WeaponSubType.LB10X:
                    case WeaponSubType.LB20X:
                        if (Core.Settings.TTWpnRangeLBXClusterModifier)
                            modifier = clusterMod;
                        break;
                    case WeaponSubType.Gauss:
                        if (Core.Settings.TTWpnRangeLBXClusterModifier)
                        {
                            // Among Gauss rifles, only those tagged component_sbgauss are treated
                            // as cluster weapons.
                            if (weapon.weaponDef.ComponentTags.Contains("component_sbgauss"))
                                modifier = clusterMod;
                        }
                        break;
                    #endregion Cluster
                    #region Cluster HeatBonus
                    // Heat Bonus Cluster
                    case WeaponSubType.SRM2:
                        // Launchers that deal heat damage per shot are checked first and take only
                        // the plain or AMS factor, so they skip the dead-fire, Streak and
                        // Artemis/Narc paths even when tagged for them.
                        if (weapon.HeatDamagePerShot > 0)
                        {
                            if (clusterAMSTarget)
                                modifier = clusterModTwo_MinusFour + TTSRMClusterAccuracyBonus;
                            else
                                modifier = clusterModTwo + TTSRMClusterAccuracyBonus;
                            break;
                        }
                        else if (weapon.weaponDef.ComponentTags.Contains("component_deadfire"))
                        {
                            // Dead-fire SRM2 takes the dead-fire two-shot factor plus the SRM
                            // gunnery bonus, or its _MinusFour member against AMS; Artemis and
                            // Narc are not considered.
                            if (clusterAMSTarget)
                                modifier = clusterModTwoDeadFire_MinusFour + TTSRMClusterAccuracyBonus;
                            else
                                modifier = clusterModTwoDeadFire + TTSRMClusterAccuracyBonus;
                            break;
                        }
                        else if (weapon.weaponDef.ComponentTags.Contains("component_streak"))
                        {
                            // Streak SRM2 keeps factor 1 unless the target has AMS left, and then
                            // takes the flat Streak factor with no gunnery bonus.
                            if (clusterAMSTarget)
                                modifier = clusterModStreakAMS;
                            break;
                        }
                        else
                        {
                            // Standard SRM2 sets the plain or AMS factor first. That value stays
                            // when an ECM ghost effect is on the target or when neither Artemis
                            // nor Narc applies.
                            if (clusterAMSTarget)
                                modifier = clusterModTwo_MinusFour + TTSRMClusterAccuracyBonus;
                            else
                                modifier = clusterModTwo + TTSRMClusterAccuracyBonus;
                            // Scans every effect targeting the target for an id containing the
                            // ECM-ghost marker; any match blocks the Artemis and Narc upgrades for
                            // this shot.
                            ecmGhostEffectExists = ___combat.EffectManager.GetAllEffectsTargeting(target).FindAll(x => x.EffectData.Description.Id.Contains("ECMStealth_GhostEffect_Allies")).Count > 0;
                            if (!ecmGhostEffectExists)
                            {
                                bool artemisSystem = weapon.weaponDef.ComponentTags.Contains("component_artemis");
                                // Artemis on the weapon, or any Narc status effect on the target,
                                // upgrades the factor: _PlusTwo normally, _MinusTwo when AMS is
                                // also active. Example with a bonus of 0: 0.708 becomes 0.861, or
                                // 0.583 against AMS.
                                if (artemisSystem || ___combat.EffectManager.GetAllEffectsTargeting(target).FindAll(x => x.EffectData.Description.Id.Contains("StatusEffect-NARC")).Count > 0)
                                {
                                    if (clusterAMSTarget)
                                        modifier = clusterModTwo_MinusTwo + TTSRMClusterAccuracyBonus;
                                    else
                                        modifier = clusterModTwo_PlusTwo + TTSRMClusterAccuracyBonus;
                                }
                            }
                            break;
                        }
                    // SRM4 mirrors SRM2 with the four-shot family, and adds a sub-branch for
                    // launchers tagged component_atm that uses the three-shot family and the LRM
                    // gunnery bonus.
                    case WeaponSubType.SRM4:
                        if (weapon.HeatDamagePerShot > 0)
                        {
                            if (clusterAMSTarget)
                                modifier = clusterModFour_MinusFour + TTSRMClusterAccuracyBonus;
                            else
                                modifier = clusterModFour + TTSRMClusterAccuracyBonus;
                            break;
                        }
                        else if (weapon.weaponDef.ComponentTags.Contains("component_deadfire"))
                        {
                            if (clusterAMSTarget)
                                modifier = clusterModFourDeadFire_MinusFour + TTSRMClusterAccuracyBonus;
                            else
                                modifier = clusterModFourDeadFire + TTSRMClusterAccuracyBonus;
                            break;
                        }
                        else if (weapon.weaponDef.ComponentTags.Contains("component_streak"))
                        {
                            if (clusterAMSTarget)
                                modifier = clusterModStreakAMS;
                            break;
                        }
                        else
                        {
                            // The ATM tag is read once and reused below, both for the first factor
                            // and for the ghost-effect upgrade.
                            bool atmWeapon = weapon.weaponDef.ComponentTags.Contains("component_atm");
                            if (atmWeapon)
                            {
                                if (clusterAMSTarget)
                                    modifier = clusterModThree_MinusFour + TTLRMClusterAccuracyBonus;
                                else
                                    modifier = clusterModThree + TTLRMClusterAccuracyBonus;
                            }
                            else
                            {
                                if (clusterAMSTarget)
                                    modifier = clusterModFour_MinusFour + TTSRMClusterAccuracyBonus;
                                else
                                    modifier = clusterModFour + TTSRMClusterAccuracyBonus;
                            }
                            ecmGhostEffectExists = ___combat.EffectManager.GetAllEffectsTargeting(target).FindAll(x => x.EffectData.Description.Id.Contains("ECMStealth_GhostEffect_Allies")).Count > 0;
                            if (!ecmGhostEffectExists)
                            {
                                // ATM launchers take the upgraded three-shot factor whenever no
                                // ghost effect is present, without needing Artemis or a Narc
                                // effect.
                                if (atmWeapon)
                                {
                                    if (clusterAMSTarget)
                                        modifier = clusterModThree_MinusTwo + TTLRMClusterAccuracyBonus;
                                    else
                                        modifier = clusterModThree_PlusTwo + TTLRMClusterAccuracyBonus;
                                }
                                else
                                {
                                    // Non-ATM SRM4 follows the SRM2 rule: Artemis on the weapon or
                                    // a Narc effect on the target.
                                    bool artemisSystem = weapon.weaponDef.ComponentTags.Contains("component_artemis");
                                    if (artemisSystem || ___combat.EffectManager.GetAllEffectsTargeting(target).FindAll(x => x.EffectData.Description.Id.Contains("StatusEffect-NARC")).Count > 0)
                                    {
                                        if (clusterAMSTarget)
                                            modifier = clusterModFour_MinusTwo + TTSRMClusterAccuracyBonus;
                                        else
                                            modifier = clusterModFour_PlusTwo + TTSRMClusterAccuracyBonus;
                                    }
                                }
                            }
                            break;
                        }
                    #endregion Cluster HeatBonus
                    #region Cluster DeadFire/AMS
                    // Standard
                    case WeaponSubType.LRM5:
                    case WeaponSubType.LRM10:
                    case WeaponSubType.LRM15:
                    case WeaponSubType.LRM20:
                    case WeaponSubType.SRM6:
                    case WeaponSubType.Artillery:
                        // LRMs, SRM6 and artillery share the base cluster family. SRM6 swaps in
                        // the SRM gunnery bonus, while LRMs and artillery keep the LRM one.
                        float clusterAccuracyBonus = TTLRMClusterAccuracyBonus;
                        if (weapon.WeaponSubType == WeaponSubType.SRM6)
                            clusterAccuracyBonus = TTSRMClusterAccuracyBonus;

                        // Branch order for this case is heat damage, single-shot definition,
                        // dead-fire, Streak, then standard; the first match breaks out.
                        if (weapon.HeatDamagePerShot > 0)
                        {
                            if (clusterAMSTarget)
                                modifier = clusterMod_MinusFour + clusterAccuracyBonus;
                            else
                                modifier = clusterMod + clusterAccuracyBonus;
                            break;
                        }
                        else if (weapon.weaponDef.ShotsWhenFired == 1)
                        {
                            if (clusterAMSTarget)
                                modifier = 0.5f;
                            break;
                        }
                        else if (weapon.weaponDef.ComponentTags.Contains("component_deadfire"))
                        {
                            // Dead-fire launchers in this case choose between the dead-fire factor
                            // and its _MinusFour member by AMS alone, plus the selected gunnery
                            // bonus.
                            if (clusterAMSTarget)
                                modifier = clusterModDeadFire_MinusFour + clusterAccuracyBonus;
                            else
                                modifier = clusterModDeadFire + clusterAccuracyBonus;
                            break;
                        }
                        else if (weapon.weaponDef.ComponentTags.Contains("component_streak"))
                        {
                            // Streak launchers here behave as in the SRM cases: factor 1, or the
                            // flat Streak factor against AMS.
                            if (clusterAMSTarget)
                                modifier = clusterModStreakAMS;
                            break;
                        }
                        else
                        {
                            // Standard launchers set the plain or AMS factor, may then be upgraded
                            // by Artemis or Narc, and may finally be scaled for an ELRM
                            // minimum-range shot.
                            if (clusterAMSTarget)
                                modifier = clusterMod_MinusFour + clusterAccuracyBonus;
                            else
                                modifier = clusterMod + clusterAccuracyBonus;
                            ecmGhostEffectExists = ___combat.EffectManager.GetAllEffectsTargeting(target).FindAll(x => x.EffectData.Description.Id.Contains("ECMStealth_GhostEffect_Allies")).Count > 0;
                            // Launchers tagged component_rocket never receive the Artemis or Narc
                            // upgrade, and no launcher receives it while an ECM ghost effect is on
                            // the target.
                            if (!ecmGhostEffectExists && !weapon.weaponDef.ComponentTags.Contains("component_rocket"))
                            {
                                bool artemisSystem = weapon.weaponDef.ComponentTags.Contains("component_artemis");
                                if (artemisSystem)
                                {
                                    // Artemis on an LRM helps only a direct shot. The bonus is
                                    // withheld when the launcher can fire indirectly and its line
                                    // of fire is below obstructed, so the shot goes indirect. For
                                    // any non-LRM weapon type here, isIndirectFire stays false
                                    // and Artemis always applies.
                                    bool isIndirectFire = false;
                                    if (weapon.Type == WeaponType.LRM)
                                    {
                                        LineOfFireLevel tempLOFLevel;
                                        // When attackPosition is more than 0.1 units from where
                                        // the attacker stands, the shot is judged from that
                                        // position, so line of fire is computed from it; otherwise
                                        // the attacker's cached visibility to the target is
                                        // reused. The collision point output is not used.
                                        if (Vector3.Distance(attacker.CurrentPosition, attackPosition) > .1f)
                                        {
                                            Vector3 collisionWorldPos;
                                            tempLOFLevel = ___combat.LOS.GetLineOfFire(attacker, attackPosition, target, target.CurrentPosition, target.CurrentRotation, out collisionWorldPos);
                                        }
                                        else
                                        {
                                            tempLOFLevel = attacker.VisibilityCache.VisibilityToTarget(target).LineOfFireLevel;
                                        }

                                        // Both conditions are needed for indirect fire: a line of
                                        // fire at or above LOFObstructed in the enum ordering
                                        // keeps the Artemis upgrade, and so does a launcher that
                                        // cannot fire indirectly.
                                        isIndirectFire = tempLOFLevel < LineOfFireLevel.LOFObstructed && weapon.IndirectFireCapable;
                                    }
                                    if (!isIndirectFire)
                                    {
                                        if (clusterAMSTarget)
                                            modifier = clusterMod_MinusTwo + clusterAccuracyBonus;
                                        else
                                            modifier = clusterMod_PlusTwo + clusterAccuracyBonus;
                                    }
                                }
                                else if (___combat.EffectManager.GetAllEffectsTargeting(target).FindAll(x => x.EffectData.Description.Id.Contains("StatusEffect-NARC")).Count > 0)
                                {
                                    // Narc is checked only when the weapon lacks Artemis, so an
                                    // Artemis launcher that fires indirectly gets neither upgrade.
                                    if (clusterAMSTarget)
                                        modifier = clusterMod_MinusTwo + clusterAccuracyBonus;
                                    else
                                        modifier = clusterMod_PlusTwo + clusterAccuracyBonus;
                                }
                            }
                            // Extended LRMs inside minimum range have the factor scaled by 0.5
                            // plus half the selected gunnery bonus. Example: base 0.633 plus a 0.1
                            // bonus is 0.733; times 0.55 that gives about 0.403. The distance runs
                            // between the passed attack and target positions, so a shot judged
                            // from a planned position uses that position.
                            Vector3 attackVector = targetPosition - attackPosition;
                            if (attackVector.magnitude < weapon.MinRange)
                            {
                                if (weapon.weaponDef.ComponentTags.Contains("component_elrm"))
                                    modifier *= 0.5f + clusterAccuracyBonus * 0.5f;
                            }
                            break;
                        }
                    #endregion Standard
                }
                // The factor scales the game's final probability multiplicatively, not additively:
                // 0.75 with factor 0.708 becomes about 0.531.
                __result = __result * modifier;
            }
        }

        #endregion ToHit

        #region TTWeaponRange

        /// <summary>
        /// Prefix that takes over the game's tick-mark update. It collects the weapon slots that
        /// can reach this target, moves the shown bracket count one step per interval toward that
        /// number, sizes each bracket pair by that weapon's share of maxDamage, and colours it by
        /// the range band the distance falls in. Returning false stops the game's own update from
        /// running, so this method keeps the bracket objects, their scales and the two counters
        /// consistent by itself.
        /// </summary>
        public static bool CombatHUDWeaponTickMarks_UpdateTicksShown_Prefix(CombatHUDWeaponTickMarks __instance, CombatHUD ___HUD,
            ref int ___tickMarksShown, ref float ___timeSinceLastTickMarkChange, Vector3 ___origScale, UIManager ___uiManager)
        {
            // Color is a struct, so setting green on this copy gives a distinct short-band colour
            // without changing the shared UI constant.
            Color shortBandColor = ___uiManager.UILookAndColorConstants.TickMarkTargetedOptimal.color;
            shortBandColor.g = 1f;
            List<CombatHUDWeaponSlot> tickMarkWeapons = new List<CombatHUDWeaponSlot>();
            // Traverse gives reflection access to the instance's non-public ShouldShowTickMarks,
            // GetValidSlots and bracket SVG properties used below.
            Traverse traverseCHUDTickMarks = Traverse.Create(__instance);
            // When tick marks should not show, the slot list stays empty and the shown count winds
            // down to zero, one step per interval.
            if (traverseCHUDTickMarks.Property("ShouldShowTickMarks").GetValue<bool>())
            {
                FiringPreviewManager.PreviewInfo previewInfo = ___HUD.SelectionHandler.ActiveState.FiringPreview.GetPreviewInfo(__instance.Owner);
                // The list is filled only for targets with some availability, and out-of-arc
                // targets only when showOutOfFiringArcTargets is set.
                if (previewInfo.availability != FiringPreviewManager.TargetAvailability.None && (previewInfo.IsCurrentlyAvailable || __instance.showOutOfFiringArcTargets))
                {
                    float distanceFromOwner = Vector3.Distance(___HUD.SelectionHandler.ActiveState.PreviewPos, __instance.Owner.CurrentPosition);
                    // GetValidSlots receives the list object and fills it, so tickMarkWeapons
                    // holds the usable slots afterward. The preview distance from the owner and
                    // the line-of-fire state decide which slots qualify.
                    traverseCHUDTickMarks.Method("GetValidSlots", new object[] { tickMarkWeapons, distanceFromOwner, previewInfo.HasLOF }).GetValue();
                }
            }

            // Colour bands use the distance from the preview position to the owner's
            // TargetPosition, which can differ from distanceFromOwner above.
            float distanceToTarget = Vector3.Distance(___HUD.SelectionHandler.ActiveState.PreviewPos, __instance.Owner.TargetPosition);
            // The shown count moves at most one step toward the slot count, and only once
            // timeEachTickMark has passed since the last change. Example: 0 shown and 3 slots
            // takes three intervals to show all three, and the timer is reset to 0 at each step.
            if (tickMarkWeapons.Count != ___tickMarksShown && ___timeSinceLastTickMarkChange > __instance.timeEachTickMark)
            {
                if (tickMarkWeapons.Count < ___tickMarksShown)
                {
                    ___tickMarksShown--;
                }
                else
                {
                    ___tickMarksShown++;
                }
                ___timeSinceLastTickMarkChange = 0f;
            }
            SVGImporter.SVGImage[] leftBracket = traverseCHUDTickMarks.Property("LeftBracketSVGs").GetValue<SVGImporter.SVGImage[]>();
            SVGImporter.SVGImage[] rightBracket = traverseCHUDTickMarks.Property("RightBracketSVGs").GetValue<SVGImporter.SVGImage[]>();

            // Brackets up to the shown count are activated. The count can briefly exceed the slot
            // list while it is shrinking, which the else branch below handles.
            for (int i = 0; i < ___tickMarksShown; i++)
            {
                if (!__instance.LeftBrackets[i].activeSelf)
                {
                    __instance.LeftBrackets[i].SetActive(true);
                }
                if (!__instance.RightBrackets[i].activeSelf)
                {
                    __instance.RightBrackets[i].SetActive(true);
                }
                // Only indices that have a real slot are sized and coloured; the rest are the
                // brackets being removed.
                if (i < tickMarkWeapons.Count)
                {
                    Weapon weapon = tickMarkWeapons[i].DisplayedWeapon;
                    // Scale starts as this weapon's full volley damage from the preview position
                    // divided by maxDamage, then maps into the min and max individual scale.
                    // Mathf.Lerp clamps its input to 0..1. Example: 20 damage per shot and 2 shots
                    // with maxDamage 80 gives 0.5, the midpoint.
                    float scale = weapon.DamagePerShotFromPosition(MeleeAttackType.NotSet, ___HUD.SelectionHandler.ActiveState.PreviewPos, __instance.Owner) * (float)weapon.ShotsWhenFired / __instance.maxDamage;
                    scale = Mathf.Lerp(__instance.minIndividualScale, __instance.maxIndividualScale, scale);
                    if (___HUD.SelectionHandler.ActiveState.FacingEnemy == __instance.Owner)
                    {
                        // A target that the selection state is facing gets an extra scale
                        // multiplier on all its brackets.
                        scale *= __instance.scaleFacingTarget;
                    }
                    // The newest bracket grows from zero across its interval, so marks appear one
                    // at a time instead of all at once.
                    if (___timeSinceLastTickMarkChange < __instance.timeEachTickMark && i == ___tickMarksShown - 1)
                    {
                        scale = Mathf.Lerp(0f, scale, ___timeSinceLastTickMarkChange / __instance.timeEachTickMark);
                    }
                    Vector3 bracketScale = ___origScale * scale;
                    __instance.LeftBrackets[i].transform.localScale = bracketScale;
                    __instance.RightBrackets[i].transform.localScale = bracketScale;
                    // Slots not aimed at any target, while no target is selected, use the
                    // untargeted palette; the rest use the targeted one. Both palettes use the
                    // same forced-green colour for the short band.
                    if (tickMarkWeapons[i].TargetIndex == -1 && ___HUD.SelectedTarget == null)
                    {
                        // Band tests are exclusive on both ends: strictly above MinRange and below
                        // ShortRange is short, below MediumRange is medium, and everything else,
                        // including inside minimum range or past medium, is non-optimal. Example
                        // with min 90, short 270 and medium 540: distances of 60 and 600 both get
                        // the non-optimal colour.
                        if (distanceToTarget < weapon.ShortRange && distanceToTarget > weapon.MinRange)
                        {
                            leftBracket[i].color = shortBandColor;
                            rightBracket[i].color = shortBandColor;
                        }
                        else if (distanceToTarget < weapon.MediumRange && distanceToTarget > weapon.MinRange)
                        {
                            leftBracket[i].color = ___uiManager.UILookAndColorConstants.TickMarkOptimal.color;
                            rightBracket[i].color = ___uiManager.UILookAndColorConstants.TickMarkOptimal.color;
                        }
                        else
                        {
                            leftBracket[i].color = ___uiManager.UILookAndColorConstants.TickMarkNonOptimal.color;
                            rightBracket[i].color = ___uiManager.UILookAndColorConstants.TickMarkNonOptimal.color;
                        }
                    }
                    else if (distanceToTarget < weapon.ShortRange && distanceToTarget > weapon.MinRange)
                    {
                        leftBracket[i].color = shortBandColor;
                        rightBracket[i].color = shortBandColor;
                    }
                    else if (distanceToTarget < weapon.MediumRange && distanceToTarget > weapon.MinRange)
                    {
                        leftBracket[i].color = ___uiManager.UILookAndColorConstants.TickMarkTargetedOptimal.color;
                        rightBracket[i].color = ___uiManager.UILookAndColorConstants.TickMarkTargetedOptimal.color;
                    }
                    else
                    {
                        leftBracket[i].color = ___uiManager.UILookAndColorConstants.TickMarkTargetedNonOptimal.color;
                        rightBracket[i].color = ___uiManager.UILookAndColorConstants.TickMarkTargetedNonOptimal.color;
                    }
                }
                else if (i == ___tickMarksShown - 1)
                {
                    // A bracket past the slot list that is also the last shown one is on its way
                    // out; it loses 5% of its scale per update until the shown count drops.
                    __instance.LeftBrackets[i].transform.localScale *= 0.95f;
                    __instance.RightBrackets[i].transform.localScale *= 0.95f;
                }
            }
            // Brackets beyond the shown count are switched off, with activeSelf checked first so
            // SetActive is only called on a change.
            for (int j = ___tickMarksShown; j < __instance.LeftBrackets.Length; j++)
            {
                if (__instance.LeftBrackets[j].activeSelf)
                {
                    __instance.LeftBrackets[j].SetActive(false);
                }
                if (__instance.RightBrackets[j].activeSelf)
                {
                    __instance.RightBrackets[j].SetActive(false);
                }
            }
            // The SVG arrays whose entries were recoloured are written back through the same
            // properties before the game's update is skipped.
            traverseCHUDTickMarks.Property("LeftBracketSVGs").SetValue(leftBracket);
            traverseCHUDTickMarks.Property("RightBracketSVGs").SetValue(rightBracket);

            return false;
        }

        #endregion TTWeaponRange

        #region TTWeaponRangeMechanics

        /// <summary>
        /// Prefix that replaces the game's range modifier with tabletop bands and returns false on
        /// every path. Inside MinRange the penalty grows by one step per
        /// TTMinimumRangeMetresPerMinus metres of shortfall, starting at one step; the other bands
        /// take the game's constant for that band plus the weapon's own per-band statistic.
        /// </summary>
        public static bool ToHit_GetRangeModifierForDist_Prefix(ToHit __instance, CombatGameState ___combat, ref float __result, Weapon weapon, float dist)
        {
            if (dist < weapon.MinRange)
            {
                // Example: MinRange 180, dist 100, 30 metres per step: (180 - 100) / 30 = 2.67,
                // truncated to 2, plus 1 is 3, times MinRangeMultiplier. A shortfall of less than
                // one step still costs 1.
                __result = (float)(Math.Truncate((weapon.MinRange - dist) / Core.Settings.TTMinimumRangeMetresPerMinus) + 1f) * weapon.StatCollection.GetValue<float>("MinRangeMultiplier");
                return false;
            }
            else if (dist < weapon.ShortRange)
            {
                // Short and medium bands are exclusive at their upper bound, so a distance exactly
                // at ShortRange falls to medium.
                __result = ___combat.Constants.ToHit.ToHitShortRange + weapon.StatCollection.GetValue<float>("ShortRangeModifier");
                return false;
            }
            else if (dist < weapon.MediumRange)
            {
                __result = ___combat.Constants.ToHit.ToHitMediumRange + weapon.StatCollection.GetValue<float>("MediumRangeModifier");
                return false;
            }
            else if (dist <= weapon.LongRange)
            {
                // Long range is inclusive at LongRange, so a target exactly at LongRange still
                // counts as long rather than maximum range.
                __result = ___combat.Constants.ToHit.ToHitLongRange + weapon.StatCollection.GetValue<float>("LongRangeModifier");
                return false;
            }
            else
            {
                __result = ___combat.Constants.ToHit.ToHitMaximumRange + weapon.StatCollection.GetValue<float>("MaxRangeModifier");
                return false;
            }
        }

        /// <summary>
        /// Postfix that adds 4 more for extended LRMs inside minimum range, on top of the penalty
        /// the prefix set. Harmony runs postfixes even when a prefix returns false, so this still
        /// applies. Example: a min-range penalty of 3 becomes 7.
        /// </summary>
        public static void ToHit_GetRangeModifierForDist_Postfix(ToHit __instance, CombatGameState ___combat, ref float __result, Weapon weapon, float dist)
        {
            if (dist < weapon.MinRange)
            {
                if (weapon.weaponDef.ComponentTags.Contains("component_elrm"))
                    __result += 4f;
            }
        }

        #endregion TTWeaponRangeMechanics

        #region Weapons Damage

        /// <summary>
        /// Postfix that gives ground vehicles a separate chance of a motive-system critical when a
        /// side location takes a hit. It rolls from the attack's cached randoms, so the outcome is
        /// fixed for a given attack, and on success it damages the first motive component found in
        /// the hit location.
        /// </summary>
        [HarmonyPatch(typeof(Vehicle), "TakeWeaponDamage", new Type[] { typeof(WeaponHitInfo), typeof(int), typeof(Weapon), typeof(float), typeof(float), typeof(int), typeof(DamageType) })]
        public static class Vehicle_TakeWeaponDamage
        {
            static void Postfix(Vehicle __instance, WeaponHitInfo hitInfo, int hitLocation,
                Weapon weapon, float damageAmount)
            {
                // Vehicles tagged unit_vtol are left alone.
                if (__instance.VehicleDef.VehicleTags.Contains("unit_vtol"))
                    return;
                else
                {
                    float damagePerShotAdjusted;
                    float structureDamagePerShotAdjusted;
                    if (weapon.parent == null)
                    {
                        damagePerShotAdjusted = weapon.DamagePerShot;
                        structureDamagePerShotAdjusted = weapon.StructureDamagePerShot;
                    }
                    else
                    {
                        damagePerShotAdjusted = weapon.DamagePerShotAdjusted(weapon.parent.occupiedDesignMask);
                        structureDamagePerShotAdjusted = weapon.StructureDamagePerShotAdjusted(weapon.parent.occupiedDesignMask);
                    }
                    LineOfFireLevel lofLevel = __instance.Combat.FindActorByGUID(hitInfo.attackerId).VisibilityCache.VisibilityToTarget(__instance).LineOfFireLevel;
                    damagePerShotAdjusted = __instance.GetAdjustedDamage(damagePerShotAdjusted, weapon.WeaponCategoryValue, __instance.occupiedDesignMask, lofLevel, false);
                    structureDamagePerShotAdjusted = __instance.GetAdjustedDamage(structureDamagePerShotAdjusted, weapon.WeaponCategoryValue, __instance.occupiedDesignMask, lofLevel, false);
                    VehicleChassisLocations vehicleLocation = (VehicleChassisLocations)hitLocation;
                    // Only the four side locations qualify, and only while still intact, for a
                    // non-null weapon whose base DamagePerShot is above 1.
                    if ((vehicleLocation ==
                        VehicleChassisLocations.Left ||
                        vehicleLocation ==
                        VehicleChassisLocations.Right ||
                        vehicleLocation ==
                        VehicleChassisLocations.Front ||
                        vehicleLocation ==
                        VehicleChassisLocations.Rear) &&
                        !__instance.IsLocationDestroyed(vehicleLocation) &&
                        weapon != null && weapon.DamagePerShot > 1f)
                    {
                        // Base chance is the fraction of structure already lost, floored at the
                        // game's MinCritChance. Example: 6 of 10 structure left gives 0.4.
                        float critChance = 1f - __instance.GetCurrentStructure(vehicleLocation) / __instance.GetMaxStructure(vehicleLocation);
                        critChance = Mathf.Max(critChance, __instance.Combat.Constants.ResolutionConstants.MinCritChance);
                        // The game's crit multiplier for this vehicle and weapon scales the chance
                        // before the location and motive factors.
                        float critMultiplier = __instance.Combat.CritChance.GetCritMultiplier(__instance, weapon, false);
                        critChance *= critMultiplier;
                        // Location scaling: front ×0.5, rear ×0.75, left and right unchanged.
                        if (vehicleLocation == VehicleChassisLocations.Front)
                        {
                            critChance *= 0.5f;
                        }
                        else if (vehicleLocation == VehicleChassisLocations.Rear)
                        {
                            critChance *= 0.75f;
                        }
                        // Motive scaling by vehicle tag: unit_tracks ×0.5, unit_hover unchanged,
                        // any other vehicle ×0.75.
                        if (__instance.VehicleDef.VehicleTags.Contains("unit_tracks"))
                        {
                            critChance *= 0.5f;
                        }
                        else if (!__instance.VehicleDef.VehicleTags.Contains("unit_hover"))
                        {
                            critChance *= 0.75f;
                        }
                        // Multi-shot LRM definitions are scaled by 0.2; a single-shot LRM
                        // definition and other subtypes are not. Worked chain: 0.4 × multiplier 1
                        // × front 0.5 × tracks 0.5 × 0.2 = 0.02.
                        switch (weapon.WeaponSubType)
                        {
                            case WeaponSubType.LRM5:
                            case WeaponSubType.LRM10:
                            case WeaponSubType.LRM15:
                            case WeaponSubType.LRM20:
                                if (weapon.weaponDef.ShotsWhenFired != 1)
                                    critChance *= 0.2f;
                                break;
                        }
                        // One value is taken from the attack director's cache for this hit info,
                        // and a crit happens when it is at or below the chance.
                        float[] randomFromCache = __instance.Combat.AttackDirector.GetRandomFromCache(hitInfo, 1);
                        if (randomFromCache[0] <= critChance)
                        {
                            MechComponent motiveComponent = null;
                            // Searches the vehicle's components for one in the hit location whose
                            // id starts with the motive-system prefix. Without one, a successful
                            // roll has no effect.
                            foreach (MechComponent component in __instance.allComponents)
                            {
                                if (component.Location == hitLocation && component.Description.Id.StartsWith("Gear_BEX_MotiveSystem"))
                                {
                                    motiveComponent = component;
                                    break;
                                }
                            }

                            if (motiveComponent != null)
                            {
                                // Sound and music play only when the vehicle has a game
                                // representation; the component damage below happens either way.
                                if (__instance.GameRep != null)
                                {
                                    if (weapon.weaponRep != null && weapon.weaponRep.HasWeaponEffect)
                                    {
                                        // The impact sound uses the weapon's own effect type when
                                        // it has one, and a fixed missile impact type otherwise.
                                        WwiseManager.SetSwitch(weapon.weaponRep.WeaponEffect.weaponImpactType, __instance.GameRep.audioObject);
                                    }
                                    else
                                    {
                                        WwiseManager.SetSwitch(AudioSwitch_weapon_type.missile_reentry, __instance.GameRep.audioObject);
                                    }
                                    WwiseManager.SetSwitch(AudioSwitch_surface_type.volumetric_full, __instance.GameRep.audioObject);
                                    WwiseManager.PostEvent(AudioEventList_impact.impact_weapon, __instance.GameRep.audioObject);
                                    WwiseManager.PostEvent(AudioEventList_explosion.explosion_impact, __instance.GameRep.audioObject);
                                    // Music trigger depends on side: friendly when the local
                                    // player controls the vehicle's team, enemy when the team is
                                    // not friendly to the local team. Other teams get no trigger.
                                    if (__instance.team.LocalPlayerControlsTeam)
                                    {
                                        AudioEventManager.PlayAudioEvent("audioeventdef_musictriggers_combat", "critical_hit_friendly ");
                                    }
                                    else if (!__instance.team.IsFriendly(__instance.Combat.LocalPlayerTeam))
                                    {
                                        AudioEventManager.PlayAudioEvent("audioeventdef_musictriggers_combat", "critical_hit_enemy");
                                    }
                                }
                                // The motive component is set to Penalized rather than destroyed.
                                motiveComponent.DamageComponent(hitInfo, ComponentDamageLevel.Penalized, true);
                            }
                        }
                    }
                }
            }
        }

        #endregion Weapons Damage

        #region Damage

        /// <summary>
        /// Holder for a roll-correction postfix on the attack sequence.
        /// </summary>
        public static class AttackDirectorAttackSequence_GetCorrectedRoll
        {
            /// <summary>
            /// Discards the game's corrected roll and returns the raw roll, minus the team's
            /// streak-breaking value when PlayerHasStreakBreaker is set. Example: roll 0.7 with a
            /// value of 0.1 gives 0.6; with the setting off or a null team it stays 0.7.
            /// </summary>
            public static void Postfix(AttackDirector.AttackSequence __instance, ref float __result, float roll, Team team)
            {
                __result = roll;
                if (Core.Settings.PlayerHasStreakBreaker)
                {
                    if (team != null)
                    {
                        __result -= team.StreakBreakingValue;
                    }
                }
            }
        }

        #endregion Damage

        #region StructureAmmoAndWeaponDefinitions

        /// <summary>
        /// When tabletop weapons are on, entries loaded from CSV whose id starts with either sensor
        /// prefix get a TT_ prefix. A renamed id then starts with TT_, so running again on the same
        /// entry does not prefix it twice. The same rename is applied below to chassis fixed
        /// equipment and to mech and vehicle inventories.
        /// </summary>
        [HarmonyPatch(typeof(ItemCollectionDef), "FromCSV")]
        public class ItemCollectionDef_FromCSV_Patch
        {
            static void Postfix(ItemCollectionDef __instance)
            {
                if (Core.Settings.TabletopWeapons)
                {
                    if (__instance.Entries != null)
                    {
                        foreach (ItemCollectionDef.Entry entry in __instance.Entries)
                        {
                            if (entry.ID.StartsWith("Gear_Sensor_EWE") || entry.ID.StartsWith("Gear_Sensor_ECM"))
                            {
                                entry.ID = "TT_" + entry.ID;
                            }
                        }
                    }
                }
            }
        }

        [HarmonyPatch(typeof(ChassisDef), "FromJSON")]
        public class ChassisDef_FromJSON_Patch
        {
            static void Postfix(ChassisDef __instance)
            {
                // Chassis tagged chassis_DHS gain DHSEngineCooling minus 40 heat sinks, so 40
                // means no change. Example: 50 adds 10, 30 removes 10. The change adds to the
                // loaded value each time this runs on the same chassis.
                if (__instance.ChassisTags.Contains("chassis_DHS") && Core.Settings.DHSEngineCooling != 40)
                {
                    int additionalDHSHeatsinks = Core.Settings.DHSEngineCooling - 40;
                    Traverse.Create(__instance).Property("Heatsinks").SetValue(__instance.Heatsinks + additionalDHSHeatsinks);
                }
                if (Core.Settings.TabletopWeapons)
                {
                    if (__instance.FixedEquipment != null)
                    {
                        // Fixed equipment is renamed the same way as shop entries, so the sensor
                        // ids referenced by a chassis keep the TT_ form used elsewhere.
                        foreach (MechComponentRef fixedComponent in __instance.FixedEquipment)
                        {
                            if (fixedComponent.ComponentDefID.StartsWith("Gear_Sensor_EWE") || fixedComponent.ComponentDefID.StartsWith("Gear_Sensor_ECM"))
                            {
                                fixedComponent.ComponentDefID = "TT_" + fixedComponent.ComponentDefID;
                            }
                        }
                    }
                }
                // Under run movement rules, a chassis' melee damage is set to its tonnage; a
                // 55-ton chassis gets 55.
                if (Core.Settings.UsingRunMovementRules)
                {
                    Traverse.Create(__instance).Property("MeleeDamage").SetValue(__instance.Tonnage);
                }
            }
        }

        [HarmonyPatch(typeof(MechDef), "FromJSON")]
        public class MechDef_FromJSON_Patch
        {
            static void Postfix(MechDef __instance)
            {
                if (Core.Settings.TabletopWeapons)
                {
                    // Mech inventory references are renamed with the same prefix rule as shop
                    // entries and chassis fixed equipment.
                    if (__instance.Inventory != null)
                    {
                        foreach (MechComponentRef inventoryComponent in __instance.Inventory)
                        {
                            if (inventoryComponent.ComponentDefID.StartsWith("Gear_Sensor_EWE") || inventoryComponent.ComponentDefID.StartsWith("Gear_Sensor_ECM"))
                            {
                                inventoryComponent.ComponentDefID = "TT_" + inventoryComponent.ComponentDefID;
                            }
                        }
                    }
                }
            }
        }

        [HarmonyPatch(typeof(VehicleDef), "FromJSON")]
        public class VehicleDef_FromJSON_Patch
        {
            static void Postfix(VehicleDef __instance)
            {
                if (Core.Settings.TabletopWeapons)
                {
                    // Vehicle inventories use VehicleComponentRef but follow the same rename rule.
                    if (__instance.Inventory != null)
                    {
                        foreach (VehicleComponentRef inventoryComponent in __instance.Inventory)
                        {
                            if (inventoryComponent.ComponentDefID.StartsWith("Gear_Sensor_EWE") || inventoryComponent.ComponentDefID.StartsWith("Gear_Sensor_ECM"))
                            {
                                inventoryComponent.ComponentDefID = "TT_" + inventoryComponent.ComponentDefID;
                            }
                        }
                    }
                }
            }
        }

        [HarmonyPatch(typeof(UpgradeDef), "FromJSON")]
        public class UpgradeDef_FromJSON_Patch
        {
            /// <summary>
            /// Rewrites MASC and AMS upgrades. Under run movement rules, MASC keeps its first
            /// status effect with a new multiplier, drops its second, and gets new bonus labels and
            /// details; the multiplier is 1.33333333 when Core.UsingComponents() is true and 1.15
            /// otherwise.
            /// </summary>
            static void Postfix(UpgradeDef __instance)
            {
                if (Core.Settings.UsingRunMovementRules)
                {
                    if (Core.UsingComponents())
                    {
                        if (__instance.Description.Id.Contains("Gear_MASC"))
                        {
                            // Works on a cloned array: the first effect's modValue is written as a
                            // string and the entry at index 1 is removed, so MASC definitions here
                            // are expected to carry at least two status effects.
                            EffectData[] tempEffects = (EffectData[])__instance.statusEffects.Clone();
                            tempEffects[0].statisticData.modValue = "1.33333333";
                            tempEffects = tempEffects.RemoveAt<EffectData>(1);
                            Traverse.Create(__instance).Property("statusEffects").SetValue(tempEffects);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ Run/Sprint");
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("- Risky");
                            Traverse.Create(__instance.Description).Property("Details").SetValue("Myomer Accelerator Signal Circuitry (MASC) is a piece of equipment that allows a BattleMech to Run at twice its walking speed or Sprint at one point two five times it's normal Sprint speed. However, actuators were not built for this kind of stress, and prolonged usage of MASC systems can damage the leg actuators of a BattleMech. Risk to damaging actuators is based on the amount of turns used consecutively:\r\n\r\nTurn 1: 3% - Turn 2: 17% - Turn 3: 42% - Turn 4: 92% - Turn 5: 100%\r\n\r\nIn the result of a failure a crit is applied in each leg.  By not using the MASC system for a turn the chance to inflict damage is reduced along the same steps, in reverse, one turn at at a time.\r\n\r\nWarning: Sprinting with MASC applies stability damage to the 'Mech.");
                        }
                    }
                    else
                    {
                        if (__instance.Description.Id.Contains("Gear_MASC"))
                        {
                            // Same rewrite as the branch above with the 1.15 multiplier and
                            // walk/run labels instead of run/sprint ones.
                            EffectData[] tempEffects = (EffectData[])__instance.statusEffects.Clone();
                            tempEffects[0].statisticData.modValue = "1.15";
                            tempEffects = tempEffects.RemoveAt<EffectData>(1);
                            Traverse.Create(__instance).Property("statusEffects").SetValue(tempEffects);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 15% Walk");
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 15% Run");
                            Traverse.Create(__instance.Description).Property("Details").SetValue("Myomer Accelerator Signal Circuitry (MASC) is a piece of equipment that allows a BattleMech to move at twice its walking speed. However, actuators were not built for this kind of stress, and prolonged usage of MASC systems can damage the leg actuators of a BattleMech. Although this is unlikely to immobilize the BattleMech, the danger of destroyed actuators is enough for cautious warriors to limit their use in battle.");
                        }
                    }
                }

                // Under tabletop weapons every AMS upgrade gets new details and a bonus label, and
                // its status effects are replaced by tier. The "+ +" test must come before "+"
                // because a name containing "+ +" also contains "+".
                if (Core.Settings.TabletopWeapons)
                {
                    if (__instance.Description.Id.Contains("Gear_AMS"))
                    {
                        Traverse.Create(__instance.Description).Property("Details").SetValue("Introduced in 2617 by the Terran Hegemony, the anti-missile system is used to destroy missiles before they strike their target. This is accomplished by using a short ranged rapid firing weapon which shoots at the missiles. Because missiles in BattleTech are usually fired in salvos of up to forty at a time, anti-missile systems are rarely capable of destroying them all. AMS provides a significant penalty to the Missile Modifier of missile weapons fired upon the carrier.  AMS will only affect the first attack per turn that contains missiles, additional AMS systems will affect later attacks, one incomming attack per AMS system. AMS systems explode if destroyed, taking the entire mounted location with them.");
                        Traverse.Create(__instance).Property("BonusValueA").SetValue("+ Missile Mod Defence");
                        if (__instance.Description.UIName.Contains("+ +"))
                        {
                            // Top tier carries the second upgraded to-hit effect and the "+2"
                            // label; the middle tier below carries the first and "+1".
                            EffectData[] statusEffects = { BEXStatusEffects.AMSUpgradedToHitEffect2 };
                            Traverse.Create(__instance).Property("statusEffects").SetValue(statusEffects);
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+2 Missile Defence");
                        }
                        else if (__instance.Description.UIName.Contains("+"))
                        {
                            EffectData[] statusEffects = { BEXStatusEffects.AMSUpgradedToHitEffect1 };
                            Traverse.Create(__instance).Property("statusEffects").SetValue(statusEffects);
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+1 Missile Defence");
                        }
                        else
                        {
                            // Unmarked AMS carries no status effects and an empty second bonus
                            // label.
                            Traverse.Create(__instance).Property("statusEffects").SetValue(new EffectData[] { });
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets ammo bin capacity and description by AmmoID; ids not listed keep their loaded
        /// values. Values are assigned rather than added, so repeated calls give the same result.
        /// AP and Precision bins hold about half the standard count: 22 against 45 for AC/2, 10
        /// against 20 for AC/5.
        /// </summary>
        public static void AmmunitionBoxDef_FromJSON_Postfix(AmmunitionBoxDef __instance)
        {
            switch (__instance.AmmoID)
            {
                // AC2 and variants
                case "Ammunition_AC2":
                    Traverse.Create(__instance).Property("Capacity").SetValue(45);
                    Traverse.Create(__instance.Description).Property("Details").SetValue("Ammo Bins contain the rounds needed for projectile-based weaponry, with at least one bin required per weapon type. Ammo Bins will explode and destroy their installed location when they receive a Critical Hit.\n\nAC/2 Ammo Bins each contain 45 rounds and may feed multiple weapons.");
                    break;
                case "Ammunition_AC2Tracer":
                    Traverse.Create(__instance).Property("Capacity").SetValue(45);
                    Traverse.Create(__instance.Description).Property("Details").SetValue("Ammo Bins contain the rounds needed for projectile-based weaponry, with at least one bin required per weapon type. Ammo Bins will explode and destroy their installed location when they receive a Critical Hit.\n\nAC/2 Tracer Ammo Bins each contain 45 rounds and may feed multiple weapons.\n\nTracer AC/2 Ammo is +1 Accuracy in low light conditions at the cost of 2 damage.");
                    break;
                // AP and Precision AC/2 bins share the reduced capacity of 22 and differ only in
                // their description text.
                case "Ammunition_AC2AP":
                    Traverse.Create(__instance).Property("Capacity").SetValue(22);
                    Traverse.Create(__instance.Description).Property("Details").SetValue("Ammo Bins contain the rounds needed for projectile-based weaponry, with at least one bin required per weapon type. Ammo Bins will explode and destroy their installed location when they receive a Critical Hit.\n\nAP AC/2 Ammo Bins each contain 22 rounds and may feed multiple weapons.\n\nArmor Piercing rounds do a single damage to internal structure even through armor. This can potentially mean internal components are damaged. AP Ammo however, has -1 accuracy.");
                    break;
                case "Ammunition_AC2Precision":
                    Traverse.Create(__instance).Property("Capacity").SetValue(22);
                    Traverse.Create(__instance.Description).Property("Details").SetValue("Ammo Bins contain the rounds needed for projectile-based weaponry, with at least one bin required per weapon type. Ammo Bins will explode and destroy their installed location when they receive a Critical Hit.\n\nPrecision AC/2 Ammo Bins each contain 22 rounds and may feed multiple weapons.\n\nPrecision rounds ignore 2 Evasion Charges.");
                    break;

                // AC5 and variants
                case "Ammunition_AC5":
                    Traverse.Create(__instance).Property("Capacity").SetValue(20);
                    Traverse.Create(__instance.Description).Property("Details").SetValue("Ammo Bins contain the rounds needed for projectile-based weaponry, with at least one bin required per weapon type. Ammo Bins will explode and destroy their installed location when they receive a Critical Hit.\n\nAC/5 Ammo Bins each contain 20 rounds and may feed multiple weapons.");
                    break;
                case "Ammunition_AC5Tracer":
                    Traverse.Create(__instance).Property("Capacity").SetValue(20);
                    Traverse.Create(__instance.Description).Property("Details").SetValue("Ammo Bins contain the rounds needed for projectile-based weaponry, with at least one bin required per weapon type. Ammo Bins will explode and destroy their installed location when they receive a Critical Hit.\n\nAC/5 Tracer Ammo Bins each contain 20 rounds and may feed multiple weapons.\n\nTracer AC/5 Ammo is +1 Accuracy in low light conditions at the cost of 3 damage.");
                    break;
                case "Ammunition_AC5AP":
                    Traverse.Create(__instance).Property("Capacity").SetValue(10);
                    Traverse.Create(__instance.Description).Property("Details").SetValue("Ammo Bins contain the rounds needed for projectile-based weaponry, with at least one bin required per weapon type. Ammo Bins will explode and destroy their installed location when they receive a Critical Hit.\n\nAP AC/5 Ammo Bins each contain 10 rounds and may feed multiple weapons.\n\nArmor Piercing rounds do a single damage to internal structure even through armor. This can potentially mean internal components are damaged. AP Ammo however, has -1 accuracy.");
                    break;
                case "Ammunition_AC5Precision":
                    Traverse.Create(__instance).Property("Capacity").SetValue(10);
                    Traverse.Create(__instance.Description).Property("Details").SetValue("Ammo Bins contain the rounds needed for projectile-based weaponry, with at least one bin required per weapon type. Ammo Bins will explode and destroy their installed location when they receive a Critical Hit.\n\nPrecision AC/5 Ammo Bins each contain 10 rounds and may feed multiple weapons.\n\nPrecision rounds ignore 2 Evasion Charges.");
                    break;

                // LB variants
                case "Ammunition_LB2X":
                    // LB-X and SB Gauss bins get capacity changes; LB 2-X and 5-X also get new
                    // details, while LB 10-X, LB 20-X and SB Gauss keep their loaded descriptions.
                    Traverse.Create(__instance).Property("Capacity").SetValue(90);
                    Traverse.Create(__instance.Description).Property("Details").SetValue("Ammo Bins contain the rounds needed for projectile-based weaponry, with at least one bin required per weapon type. Ammo Bins will explode and destroy their installed location when they receive a Critical Hit.\n\nLB 2-X Ammo Bins each contain 45 Cluster Shot rounds and may feed multiple weapons.");
                    break;
                case "Ammunition_LB5X":
                    Traverse.Create(__instance).Property("Capacity").SetValue(100);
                    Traverse.Create(__instance.Description).Property("Details").SetValue("Ammo Bins contain the rounds needed for projectile-based weaponry, with at least one bin required per weapon type. Ammo Bins will explode and destroy their installed location when they receive a Critical Hit.\n\nLB 5-X Ammo Bins each contain 20 Cluster Shot rounds and may feed multiple weapons.");
                    break;
                case "Ammunition_LB10X":
                    Traverse.Create(__instance).Property("Capacity").SetValue(100);
                    break;
                case "Ammunition_LB20X":
                    Traverse.Create(__instance).Property("Capacity").SetValue(100);
                    break;

                // Gauss variants
                case "Ammunition_SBGAUSS":
                    Traverse.Create(__instance).Property("Capacity").SetValue(120);
                    break;

                // SRM variants
                case "Ammunition_SRMInferno":
                    // Inferno SRM bins only get new details; their capacity is left as loaded.
                    Traverse.Create(__instance.Description).Property("Details").SetValue("Ammo Bins contain the rounds needed for projectile-based weaponry, with at least one bin required per weapon type. Ammo Bins will explode and destroy their installed location when they receive a Critical Hit.\n\nInferno SRM Ammo Bins each contain 100 rounds and may feed multiple weapons. Inferno Ammo is an alternative ammo for standard SRM launchers that apply 6 heat instead of damage. SRM launchers can be switched to use Inferno Ammo with the middle mouse button in mission.\n\nInferno SRM Ammo Bins decrease the overheat threshold of any 'Mech it is installed in.  Inferno SRM Ammo can also explode when the heat of the 'Mech goes over the overheat threshold.  Any explosion of this ammo bin will engulf the 'Mech in flames, causing 6 heat damage per missile left.  Inferno Ammo cannot benefit from the use of Artemis IV or a Narc Missile Beacon.");
                    break;
            }
        }

        /// <summary>
        /// Rewrites each weapon definition at load by subtype: range thresholds, min and max range
        /// as multiples of TTWpnRangeMetresPerPoint, and relative changes to heat, damage,
        /// accuracy, instability and shot counts, plus details text and tags. Ranges are assigned
        /// and repeat to the same result, but the relative changes add to the loaded values each
        /// time this runs on the same definition. Subtypes without a case only get their range
        /// split written back unchanged.
        /// </summary>
        public static void WeaponDef_FromJSON_Postfix(WeaponDef __instance)
        {
            // myRangeSplit is the definition's own array; entries 0 to 2 are filled with the three
            // range thresholds and the array is set back at the end. Example with 30 metres per
            // point: a standard AC/2 gets 240, 480 and 720, MinRange 120 and MaxRange 720.
            float[] myRangeSplit = __instance.RangeSplit;
            float metresPerPoint = Core.Settings.TTWpnRangeMetresPerPoint;
            switch (__instance.WeaponSubType)
            {
                #region Autocannon
                // Autocannons
                case WeaponSubType.AC2:
                    // Autocannons tagged component_lightac get shorter bands and no minimum range;
                    // the others keep a minimum of a few points.
                    if (!__instance.ComponentTags.Contains("component_lightac"))
                    {
                        myRangeSplit[0] = 8 * metresPerPoint;
                        myRangeSplit[1] = 16 * metresPerPoint;
                        myRangeSplit[2] = 24 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(4 * metresPerPoint);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(24 * metresPerPoint);
                    }
                    else
                    {
                        myRangeSplit[0] = 6 * metresPerPoint;
                        myRangeSplit[1] = 12 * metresPerPoint;
                        myRangeSplit[2] = 18 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(18 * metresPerPoint);
                    }
                    Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 1);
                    // TTWeaponsStrictNotBalanced selects a larger damage cut and a zero refire
                    // modifier; otherwise only a smaller damage cut applies. For the AC/2 that is
                    // -20 against -10.
                    if (Core.Settings.TTWeaponsStrictNotBalanced)
                    {
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 20);
                        Traverse.Create(__instance).Property("RefireModifier").SetValue(0);
                    }
                    else
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 10);
                    break;
                case WeaponSubType.AC5:
                    if (!__instance.ComponentTags.Contains("component_lightac"))
                    {
                        myRangeSplit[0] = 6 * metresPerPoint;
                        myRangeSplit[1] = 12 * metresPerPoint;
                        myRangeSplit[2] = 18 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(3 * metresPerPoint);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(18 * metresPerPoint);
                    }
                    else
                    {
                        myRangeSplit[0] = 5 * metresPerPoint;
                        myRangeSplit[1] = 10 * metresPerPoint;
                        myRangeSplit[2] = 15 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                    }
                    // AC/5s lose 1 heat and 20 damage in strict mode or 5 otherwise, light or not.
                    Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 1);
                    if (Core.Settings.TTWeaponsStrictNotBalanced)
                    {
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 20);
                        Traverse.Create(__instance).Property("RefireModifier").SetValue(0);
                    }
                    else
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 5);
                    break;
                // AC/10 and AC/20 keep their damage outside strict mode. In strict mode the AC/10
                // loses 10 and the AC/20 loses nothing, though both get a zero refire modifier.
                case WeaponSubType.AC10:
                    myRangeSplit[0] = 5 * metresPerPoint;
                    myRangeSplit[1] = 10 * metresPerPoint;
                    myRangeSplit[2] = 15 * metresPerPoint;
                    Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                    Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                    Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 3);
                    if (Core.Settings.TTWeaponsStrictNotBalanced)
                    {
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 10);
                        Traverse.Create(__instance).Property("RefireModifier").SetValue(0);
                    }
                    break;
                case WeaponSubType.AC20:
                    myRangeSplit[0] = 3 * metresPerPoint;
                    myRangeSplit[1] = 6 * metresPerPoint;
                    myRangeSplit[2] = 9 * metresPerPoint;
                    Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                    Traverse.Create(__instance).Property("MaxRange").SetValue(9 * metresPerPoint);
                    // AC/20s gain 9 heat regardless of mode.
                    Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 9);
                    if (Core.Settings.TTWeaponsStrictNotBalanced)
                    {
                        Traverse.Create(__instance).Property("RefireModifier").SetValue(0);
                    }
                    break;
                #endregion Autocannon

                #region Cluster
                // Cluster
                case WeaponSubType.UAC2:
                    // Clan, rotary (component_rac) and standard UAC/2s get their own bands. Every
                    // branch loses 3 accuracy; the rotary one gains 6 heat with no damage change,
                    // while the others lose damage by mode and gain 2 heat.
                    if (__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        myRangeSplit[0] = 9 * metresPerPoint;
                        myRangeSplit[1] = 18 * metresPerPoint;
                        myRangeSplit[2] = 27 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(2 * metresPerPoint);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(27 * metresPerPoint);
                        if (Core.Settings.TTWeaponsStrictNotBalanced)
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 20);
                        else
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 10);
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 2);
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 3);
                    }
                    else
                    {
                        // The rotary test only runs for non-Clan weapons, so a Clan weapon tagged
                        // component_rac takes the Clan values.
                        if (__instance.ComponentTags.Contains("component_rac"))
                        {
                            myRangeSplit[0] = 6 * metresPerPoint;
                            myRangeSplit[1] = 12 * metresPerPoint;
                            myRangeSplit[2] = 18 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(18 * metresPerPoint);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 6);
                        }
                        else
                        {
                            myRangeSplit[0] = 8 * metresPerPoint;
                            myRangeSplit[1] = 17 * metresPerPoint;
                            myRangeSplit[2] = 25 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(3 * metresPerPoint);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(25 * metresPerPoint);
                            if (Core.Settings.TTWeaponsStrictNotBalanced)
                                Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 15);
                            else
                                Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 5);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 2);
                        }
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 3);
                    }
                    if (Core.Settings.TTWeaponsStrictNotBalanced)
                        Traverse.Create(__instance).Property("RefireModifier").SetValue(0);
                    break;
                case WeaponSubType.UAC5:
                    if (__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        myRangeSplit[0] = 7 * metresPerPoint;
                        myRangeSplit[1] = 14 * metresPerPoint;
                        myRangeSplit[2] = 21 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(21 * metresPerPoint);
                        if (Core.Settings.TTWeaponsStrictNotBalanced)
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 20);
                        else
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 5);
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 2);
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 3);
                    }
                    else
                    {
                        if (__instance.ComponentTags.Contains("component_rac"))
                        {
                            myRangeSplit[0] = 5 * metresPerPoint;
                            myRangeSplit[1] = 10 * metresPerPoint;
                            myRangeSplit[2] = 15 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 6);
                        }
                        else
                        {
                            // Non-rotary Inner Sphere UAC/5s whose display name starts with SLDF
                            // get a 7/14/21 split instead of 6/13/20; heat, damage and accuracy
                            // changes are the same for both.
                            if (__instance.Description.Name.StartsWith("SLDF"))
                            {
                                myRangeSplit[0] = 7 * metresPerPoint;
                                myRangeSplit[1] = 14 * metresPerPoint;
                                myRangeSplit[2] = 21 * metresPerPoint;
                                Traverse.Create(__instance).Property("MinRange").SetValue(2 * metresPerPoint);
                                Traverse.Create(__instance).Property("MaxRange").SetValue(21 * metresPerPoint);
                            }
                            else
                            {
                                myRangeSplit[0] = 6 * metresPerPoint;
                                myRangeSplit[1] = 13 * metresPerPoint;
                                myRangeSplit[2] = 20 * metresPerPoint;
                                Traverse.Create(__instance).Property("MinRange").SetValue(2 * metresPerPoint);
                                Traverse.Create(__instance).Property("MaxRange").SetValue(20 * metresPerPoint);
                            }
                            if (Core.Settings.TTWeaponsStrictNotBalanced)
                                Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 20);
                            else
                                Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 5);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 2);
                        }
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 3);
                    }
                    if (Core.Settings.TTWeaponsStrictNotBalanced)
                        Traverse.Create(__instance).Property("RefireModifier").SetValue(0);
                    break;
                // UAC/10s share one split whatever their origin; Clan ones gain 6 heat and the
                // others 12.
                case WeaponSubType.UAC10:
                    if (__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        myRangeSplit[0] = 6 * metresPerPoint;
                        myRangeSplit[1] = 12 * metresPerPoint;
                        myRangeSplit[2] = 18 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(18 * metresPerPoint);
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 6);
                    }
                    else
                    {
                        myRangeSplit[0] = 6 * metresPerPoint;
                        myRangeSplit[1] = 12 * metresPerPoint;
                        myRangeSplit[2] = 18 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(18 * metresPerPoint);
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 12);
                        // Inner Sphere UAC/10s move a range_long tag to range_very-long, and the
                        // new tag is added only when absent so no duplicate appears.
                        if (__instance.ComponentTags.Contains("range_long"))
                        {
                            __instance.ComponentTags.Remove("range_long");
                            if (!__instance.ComponentTags.Contains("range_very-long"))
                                __instance.ComponentTags.Add("range_very-long");
                        }
                    }
                    Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 3);
                    // UAC/10 damage drops only in strict mode, by 10.
                    if (Core.Settings.TTWeaponsStrictNotBalanced)
                    {
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 10);
                        Traverse.Create(__instance).Property("RefireModifier").SetValue(0);
                    }
                    break;
                // UAC/20s gain heavy heat, 18 for Clan and 24 otherwise, and their damage is not
                // changed here in either mode.
                case WeaponSubType.UAC20:
                    if (__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        myRangeSplit[0] = 4 * metresPerPoint;
                        myRangeSplit[1] = 8 * metresPerPoint;
                        myRangeSplit[2] = 12 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(12 * metresPerPoint);
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 18);
                    }
                    else
                    {
                        myRangeSplit[0] = 3 * metresPerPoint;
                        myRangeSplit[1] = 7 * metresPerPoint;
                        myRangeSplit[2] = 10 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(10 * metresPerPoint);
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 24);
                    }
                    Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 3);
                    if (Core.Settings.TTWeaponsStrictNotBalanced)
                    {
                        Traverse.Create(__instance).Property("RefireModifier").SetValue(0);
                    }
                    break;
                // LB 2-X damage rises here instead of falling: +1 strict or +6 otherwise for Clan,
                // +2 strict or +7 otherwise for Inner Sphere.
                case WeaponSubType.LB2X:
                    if (__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        myRangeSplit[0] = 10 * metresPerPoint;
                        myRangeSplit[1] = 20 * metresPerPoint;
                        myRangeSplit[2] = 30 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(4 * metresPerPoint);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(30 * metresPerPoint);
                        if (Core.Settings.TTWeaponsStrictNotBalanced)
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 1);
                            Traverse.Create(__instance).Property("RefireModifier").SetValue(0);
                        }
                        else
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 6);
                    }
                    else
                    {
                        myRangeSplit[0] = 9 * metresPerPoint;
                        myRangeSplit[1] = 18 * metresPerPoint;
                        myRangeSplit[2] = 27 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(4 * metresPerPoint);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(27 * metresPerPoint);
                        if (Core.Settings.TTWeaponsStrictNotBalanced)
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 2);
                            Traverse.Create(__instance).Property("RefireModifier").SetValue(0);
                        }
                        else
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 7);
                    }
                    Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 1);
                    // Shots and volley divisor are both forced to 2, matching the two-shot cluster
                    // factor the to-hit postfix gives LB2X.
                    Traverse.Create(__instance).Property("ShotsWhenFired").SetValue(2);
                    Traverse.Create(__instance).Property("VolleyDivisor").SetValue(2);
                    Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability + 4);
                    // The -2 accuracy applies only with the LB-X cluster setting, the same switch
                    // that turns on the LB-X factors at to-hit time.
                    if (Core.Settings.TTWpnRangeLBXClusterModifier)
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 2);
                    break;
                // Inner Sphere LB 5-X gets a 7/14/21 split and moves range_very-long to
                // range_extreme; Clan LB 5-X gets 8/15/24 and keeps its tags. Both fire five
                // shots.
                case WeaponSubType.LB5X:
                    if (!__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        myRangeSplit[0] = 7 * metresPerPoint;
                        myRangeSplit[1] = 14 * metresPerPoint;
                        myRangeSplit[2] = 21 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(3 * metresPerPoint);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(21 * metresPerPoint);
                        if (__instance.ComponentTags.Contains("range_very-long"))
                        {
                            __instance.ComponentTags.Remove("range_very-long");
                            if (!__instance.ComponentTags.Contains("range_extreme"))
                                __instance.ComponentTags.Add("range_extreme");
                        }
                    }
                    else
                    {
                        myRangeSplit[0] = 8 * metresPerPoint;
                        myRangeSplit[1] = 15 * metresPerPoint;
                        myRangeSplit[2] = 24 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(3 * metresPerPoint);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(24 * metresPerPoint);
                    }
                    Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 3);
                    // LB 5-X damage falls by 1 in strict mode but rises by 2 otherwise.
                    if (Core.Settings.TTWeaponsStrictNotBalanced)
                    {
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 1);
                        Traverse.Create(__instance).Property("RefireModifier").SetValue(0);
                    }
                    else
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 2);
                    Traverse.Create(__instance).Property("ShotsWhenFired").SetValue(5);
                    Traverse.Create(__instance).Property("VolleyDivisor").SetValue(5);
                    if (Core.Settings.TTWpnRangeLBXClusterModifier)
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 2);
                    Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability + 1);
                    break;
                // LB 10-X fires ten shots with a matching divisor and moves range_long to
                // range_very-long, adding the new tag only when absent.
                case WeaponSubType.LB10X:
                    myRangeSplit[0] = 6 * metresPerPoint;
                    myRangeSplit[1] = 12 * metresPerPoint;
                    myRangeSplit[2] = 18 * metresPerPoint;
                    Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                    Traverse.Create(__instance).Property("MaxRange").SetValue(18 * metresPerPoint);
                    if (__instance.ComponentTags.Contains("range_long"))
                    {
                        __instance.ComponentTags.Remove("range_long");
                        if (!__instance.ComponentTags.Contains("range_very-long"))
                            __instance.ComponentTags.Add("range_very-long");
                    }
                    Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 4);
                    Traverse.Create(__instance).Property("ShotsWhenFired").SetValue(10);
                    Traverse.Create(__instance).Property("VolleyDivisor").SetValue(10);
                    if (Core.Settings.TTWpnRangeLBXClusterModifier)
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 2);
                    // Clan LB 10-X loses one more point of damage and instability than the Inner
                    // Sphere version in both modes.
                    if (!__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        if (Core.Settings.TTWeaponsStrictNotBalanced)
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 4);
                            Traverse.Create(__instance).Property("RefireModifier").SetValue(0);
                        }
                        else
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 3);
                        Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability - 2);
                    }
                    else
                    {
                        if (Core.Settings.TTWeaponsStrictNotBalanced)
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 5);
                            Traverse.Create(__instance).Property("RefireModifier").SetValue(0);
                        }
                        else
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 4);
                        Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability - 3);
                    }
                    break;
                // LB 20-X loses 15 damage in either mode, fires twenty shots and loses 8
                // instability.
                case WeaponSubType.LB20X:
                    myRangeSplit[0] = 4 * metresPerPoint;
                    myRangeSplit[1] = 8 * metresPerPoint;
                    myRangeSplit[2] = 12 * metresPerPoint;
                    Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                    Traverse.Create(__instance).Property("MaxRange").SetValue(12 * metresPerPoint);
                    Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 2);
                    Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 15);
                    Traverse.Create(__instance).Property("ShotsWhenFired").SetValue(20);
                    Traverse.Create(__instance).Property("VolleyDivisor").SetValue(20);
                    if (Core.Settings.TTWpnRangeLBXClusterModifier)
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 2);
                    Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability - 8);
                    if (Core.Settings.TTWeaponsStrictNotBalanced)
                    {
                        Traverse.Create(__instance).Property("RefireModifier").SetValue(0);
                    }
                    break;
                // Inner Sphere Gauss variants are picked by tag in the order magshot, light,
                // heavy, SB, then standard; Clan Gauss uses the standard split and text.
                case WeaponSubType.Gauss:
                    if (!__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        if (__instance.ComponentTags.Contains("component_magshot"))
                        {
                            myRangeSplit[0] = 3 * metresPerPoint;
                            myRangeSplit[1] = 6 * metresPerPoint;
                            myRangeSplit[2] = 9 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(9 * metresPerPoint);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 2);
                            Traverse.Create(__instance.Description).Property("Details").SetValue("A miniature version of vehicle-mounted Gauss rifles, the Magshot accelerates a small projectile to incredible speeds by use of a magnetic accelerator. Unlike Autocannons, Magnetic Gauss Rifles do not suffer recoil effects from firing.\n\nMagnetic Gauss Rifles explode if destroyed, taking the entire mounted location with them.");
                        }
                        else if (__instance.ComponentTags.Contains("component_lightgauss"))
                        {
                            myRangeSplit[0] = 8 * metresPerPoint;
                            myRangeSplit[1] = 17 * metresPerPoint;
                            myRangeSplit[2] = 25 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(3 * metresPerPoint);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(25 * metresPerPoint);
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 15);
                            Traverse.Create(__instance.Description).Property("Details").SetValue("A Gauss Rifle uses electromagnetic charges to accelerate metallic rounds at extremely high speed, dealing massive damage by kinetic force alone. The slug and damage caused by the Light Gauss Rifle is decreased in size, although the rifle is able to propel the smaller slug farther. Unlike Autocannons, Gauss Rifles do not suffer recoil effects from firing.\n\nGauss Rifles explode if destroyed, taking the entire mounted location with them.");
                        }
                        else if (__instance.ComponentTags.Contains("component_heavygauss"))
                        {
                            myRangeSplit[0] = 6 * metresPerPoint;
                            myRangeSplit[1] = 12 * metresPerPoint;
                            myRangeSplit[2] = 19 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(3 * metresPerPoint);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(19 * metresPerPoint);
                            Traverse.Create(__instance.Description).Property("Details").SetValue("A Gauss Rifle uses electromagnetic charges to accelerate metallic rounds at extremely high speed, dealing massive damage by kinetic force alone. Heavy Gauss Rifles hit harder than any other weapon. However, this comes at the expense of weight, range, and severely limited ammunition. Unlike other Gauss Rifles the Heavy Gauss Rifle does suffer a slight recoil effect from firing.\n\nGauss Rifles explode if destroyed, taking the entire mounted location with them.");
                        }
                        else if (__instance.ComponentTags.Contains("component_sbgauss"))
                        {
                            myRangeSplit[0] = 7 * metresPerPoint;
                            myRangeSplit[1] = 15 * metresPerPoint;
                            myRangeSplit[2] = 22 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(2 * metresPerPoint);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(22 * metresPerPoint);
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 4);
                            // SB Gauss fires fifteen shots with a matching divisor, which pairs
                            // with the cluster factor it gets at to-hit time when the LB-X setting
                            // is on.
                            Traverse.Create(__instance).Property("ShotsWhenFired").SetValue(15);
                            Traverse.Create(__instance).Property("VolleyDivisor").SetValue(15);
                            if (Core.Settings.TTWpnRangeLBXClusterModifier)
                                Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 2);
                            Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability - 2);
                            Traverse.Create(__instance.Description).Property("Details").SetValue("The NAIS developed the Silver Bullet Gauss Rifle (or SB Gauss) in an attempt to bring the functionality of an LB-X Autocannon to the Gauss Rifle. Unlike Autocannons, Gauss Rifles do not suffer recoil effects from firing.\n\nGauss Rifles explode if destroyed, taking the entire mounted location with them.");
                        }
                        else
                        {
                            myRangeSplit[0] = 7 * metresPerPoint;
                            myRangeSplit[1] = 15 * metresPerPoint;
                            myRangeSplit[2] = 22 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(2 * metresPerPoint);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(22 * metresPerPoint);
                            Traverse.Create(__instance.Description).Property("Details").SetValue("A Gauss Rifle uses electromagnetic charges to accelerate metallic rounds at extremely high speed, dealing massive damage by kinetic force alone. Unlike Autocannons, Gauss Rifles do not suffer recoil effects from firing.\n\nGauss Rifles explode if destroyed, taking the entire mounted location with them.");
                        }
                    }
                    else
                    {
                        myRangeSplit[0] = 7 * metresPerPoint;
                        myRangeSplit[1] = 15 * metresPerPoint;
                        myRangeSplit[2] = 22 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(2 * metresPerPoint);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(22 * metresPerPoint);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("A Gauss Rifle uses electromagnetic charges to accelerate metallic rounds at extremely high speed, dealing massive damage by kinetic force alone. Unlike Autocannons, Gauss Rifles do not suffer recoil effects from firing.\n\nGauss Rifles explode if destroyed, taking the entire mounted location with them.");
                    }
                    // Every Gauss rifle except the SB variant gains 1 accuracy here.
                    if (!__instance.ComponentTags.Contains("component_sbgauss"))
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                    if (Core.Settings.TTWeaponsStrictNotBalanced)
                    {
                        Traverse.Create(__instance).Property("RefireModifier").SetValue(0);
                    }
                    break;
                // Machine guns lose 1 accuracy and have no minimum range in every variant.
                case WeaponSubType.MachineGun:
                    Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                    Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 1);
                    if (__instance.ComponentTags.Contains("component_heavymg"))
                    {
                        // Heavy MGs get thresholds of 1, 2 and 2 points, so the second and third
                        // coincide; light MGs get 2/4/6 and standard ones 1/2/3.
                        myRangeSplit[0] = 1 * metresPerPoint;
                        myRangeSplit[1] = 2 * metresPerPoint;
                        myRangeSplit[2] = 2 * metresPerPoint;
                        Traverse.Create(__instance).Property("MaxRange").SetValue(2 * metresPerPoint);
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 2);
                    }
                    else if (__instance.ComponentTags.Contains("component_lightmg"))
                    {
                        myRangeSplit[0] = 2 * metresPerPoint;
                        myRangeSplit[1] = 4 * metresPerPoint;
                        myRangeSplit[2] = 6 * metresPerPoint;
                        Traverse.Create(__instance).Property("MaxRange").SetValue(6 * metresPerPoint);
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 1);
                    }
                    else
                    {
                        myRangeSplit[0] = 1 * metresPerPoint;
                        myRangeSplit[1] = 2 * metresPerPoint;
                        myRangeSplit[2] = 3 * metresPerPoint;
                        Traverse.Create(__instance).Property("MaxRange").SetValue(3 * metresPerPoint);
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 1);
                    }
                    // Only standard Inner Sphere MGs get the plain text; light and heavy Inner
                    // Sphere MGs keep their loaded details, and Clan MGs of any kind get the Clan
                    // text.
                    if (!__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        if (!__instance.ComponentTags.Contains("component_lightmg") && !__instance.ComponentTags.Contains("component_heavymg"))
                            Traverse.Create(__instance.Description).Property("Details").SetValue("Machine Guns deal very little damage, have severely limited range, and depend upon volatile ammunition stores. However, they have a greatly increased chance to cause Criticals when they impact a target that has been stripped of its armor.");
                    }
                    else
                    {
                        Traverse.Create(__instance.Description).Property("Details").SetValue("Machine Guns deal very little damage, have severely limited range, and depend upon volatile ammunition stores. However, they have a greatly increased chance to cause Criticals when they impact a target that has been stripped of its armor. Clan Machine Guns are lighter weight than their Inner Sphere counterparts.");
                    }
                    break;
                #endregion Cluster

                #region Beam
                // Beams
                case WeaponSubType.LargeLaser:
                    myRangeSplit[0] = 5 * metresPerPoint;
                    myRangeSplit[1] = 10 * metresPerPoint;
                    myRangeSplit[2] = 15 * metresPerPoint;
                    Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                    Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                    if (!__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        if (!__instance.ComponentTags.Contains("component_blaser"))
                        {
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 6);
                            Traverse.Create(__instance.Description).Property("Details").SetValue("Large Lasers exhibit a powerful combination of damage, range, and compactness but generate a substantial amount of heat. Like all Lasers, Large Lasers do not do stability damage.");
                        }
                        else
                        {
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 12);
                        }
                    }
                    else
                    {
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 14);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("Clan Star Adder developed the family of Heavy Lasers in 3059 as a way of packing more punch into a relatively small package. All Heavy Lasers, however, build a tremendous amount of heat and interfere with a 'Mech's sensors. A subtle firing delay and interference with a BattleMech's sensors means that a Heavy Large Laser suffers with accuracy loss.");
                    }
                    Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                    break;
                // Clan ER large lasers reach 25 points against 19 for Inner Sphere; both gain 11
                // heat and 1 accuracy.
                case WeaponSubType.LargeLaserER:
                    if (!__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        myRangeSplit[0] = 7 * metresPerPoint;
                        myRangeSplit[1] = 14 * metresPerPoint;
                        myRangeSplit[2] = 19 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(19 * metresPerPoint);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("An improvement upon standard Large Lasers, Extended-Range Large Lasers extend their effective range at the cost of massive heat generation. Like all Lasers, ER Large Lasers do not do stability damage.");
                    }
                    else
                    {
                        myRangeSplit[0] = 8 * metresPerPoint;
                        myRangeSplit[1] = 15 * metresPerPoint;
                        myRangeSplit[2] = 25 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(25 * metresPerPoint);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("An improvement upon standard Large Lasers, Extended-Range Large Lasers extend their effective range at the cost of massive heat generation. Like all Lasers, ER Large Lasers do not do stability damage. Clan Extended Range weapons are longer range than their Inner Sphere counterparts.");
                    }
                    Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 11);
                    Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                    break;
                // PPCs share one split with a 3-point minimum. Heavy PPCs gain 12 heat and others
                // 3.
                case WeaponSubType.PPC:
                    Traverse.Create(__instance).Property("MinRange").SetValue(3 * metresPerPoint);
                    Traverse.Create(__instance).Property("MaxRange").SetValue(18 * metresPerPoint);
                    myRangeSplit[0] = 6 * metresPerPoint;
                    myRangeSplit[1] = 12 * metresPerPoint;
                    myRangeSplit[2] = 18 * metresPerPoint;
                    if (__instance.ComponentTags.Contains("component_heavyppc"))
                    {
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 12);
                    }
                    else
                    {
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 3);
                    }
                    // Strict mode replaces the PPC's status effects with an empty list.
                    if (Core.Settings.TTWeaponsStrictNotBalanced) Traverse.Create(__instance).Property("statusEffects").SetValue(new EffectData[] { });
                    break;
                case WeaponSubType.PPCER:
                    // ER PPCs have no minimum range and a 23-point reach; Clan ones gain 12 heat
                    // against 13 for Inner Sphere.
                    Traverse.Create(__instance).Property("MaxRange").SetValue(23 * metresPerPoint);
                    Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                    myRangeSplit[0] = 7 * metresPerPoint;
                    myRangeSplit[1] = 14 * metresPerPoint;
                    myRangeSplit[2] = 23 * metresPerPoint;
                    if (!__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 13);
                    }
                    else
                    {
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 12);
                    }
                    if (Core.Settings.TTWeaponsStrictNotBalanced) Traverse.Create(__instance).Property("statusEffects").SetValue(new EffectData[] { });
                    break;
                case WeaponSubType.COIL:
                    // Plasma-tagged COIL weapons get a points-based split, no minimum and 3 more
                    // heat.
                    if (__instance.ComponentTags.Contains("component_plasma"))
                    {
                        myRangeSplit[0] = 5 * metresPerPoint;
                        myRangeSplit[1] = 10 * metresPerPoint;
                        myRangeSplit[2] = 15 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 3);
                    }
                    else
                    {
                        // Other COIL weapons only have the first two thresholds set to fixed 120
                        // and 240, independent of metres per point; the third threshold and min
                        // and max range stay as loaded.
                        myRangeSplit[0] = 120f;
                        myRangeSplit[1] = 240f;
                    }
                    break;
                #endregion Beam

                #region Laser
                // Lasers
                case WeaponSubType.LargeLaserPulse:
                    if (!__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        // Inner Sphere X-pulse large lasers become one shot of three projectiles
                        // with +30 damage and +16 heat on a 5/10/15 split.
                        if (__instance.ComponentTags.Contains("component_xpulse"))
                        {
                            myRangeSplit[0] = 5 * metresPerPoint;
                            myRangeSplit[1] = 10 * metresPerPoint;
                            myRangeSplit[2] = 15 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 30);
                            Traverse.Create(__instance).Property("ShotsWhenFired").SetValue(1);
                            Traverse.Create(__instance).Property("ProjectilesPerShot").SetValue(3);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 16);
                            Traverse.Create(__instance.Description).Property("Details").SetValue("X-Pulse Lasers were an attempt, started in 3055, by the Federated Commonwealth technicians to increase the range of pulse lasers. An improvement upon standard Large Lasers, Large X-Pulse Lasers use pulses of light instead of a single beam. This results in better accuracy and damage output but with greatly increased heat and weight. Large X-Pulse Lasers are extremely accurate.");
                        }
                        else
                        {
                            myRangeSplit[0] = 3 * metresPerPoint;
                            myRangeSplit[1] = 7 * metresPerPoint;
                            myRangeSplit[2] = 10 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(10 * metresPerPoint);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 7);
                            Traverse.Create(__instance.Description).Property("Details").SetValue("An improvement upon standard Large Lasers, Large Pulse Lasers use pulses of light instead of a single beam. This results in better accuracy and damage output but with greatly increased heat and weight. Large Pulse Lasers are extremely accurate.");
                        }
                    }
                    else
                    {
                        myRangeSplit[0] = 6 * metresPerPoint;
                        myRangeSplit[1] = 14 * metresPerPoint;
                        myRangeSplit[2] = 20 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(20 * metresPerPoint);
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 7);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("An improvement upon standard Large Lasers, Large Pulse Lasers use pulses of light instead of a single beam. This results in better accuracy and damage output but with greatly increased heat and weight. Large Pulse Lasers are extremely accurate. Clan Pulse weapons are longer range than their Inner Sphere counterparts.");
                    }
                    // Every large pulse laser branch ends with 1 more accuracy.
                    Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                    break;
                // Inner Sphere medium lasers lose 3 heat only in strict mode; Clan medium lasers
                // keep their heat and get the Clan text. Both gain 1 accuracy.
                case WeaponSubType.MediumLaser:
                    myRangeSplit[0] = 3 * metresPerPoint;
                    myRangeSplit[1] = 6 * metresPerPoint;
                    myRangeSplit[2] = 9 * metresPerPoint;
                    Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                    Traverse.Create(__instance).Property("MaxRange").SetValue(9 * metresPerPoint);
                    if (!__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        if (Core.Settings.TTWeaponsStrictNotBalanced) Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 3);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("Medium Lasers are lightweight with respectable damage. Because of this, at least one can be found mounted on most units that cross the battlefield. Like all Lasers, Medium Lasers do not do stability damage.");
                    }
                    else
                    {
                        Traverse.Create(__instance.Description).Property("Details").SetValue("Clan Star Adder developed the family of Heavy Lasers in 3059 as a way of packing more punch into a relatively small package. All Heavy Lasers, however, build a tremendous amount of heat and interfere with a 'Mech's sensors. A subtle firing delay and interference with a BattleMech's sensors means that a Heavy Medium Laser suffers with accuracy loss.");
                    }
                    Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                    break;
                // ER medium lasers lose 5 heat and gain 1 accuracy; Clan ones get 5/10/15 against
                // 4/8/12.
                case WeaponSubType.MediumLaserER:
                    if (!__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        myRangeSplit[0] = 4 * metresPerPoint;
                        myRangeSplit[1] = 8 * metresPerPoint;
                        myRangeSplit[2] = 12 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(12 * metresPerPoint);
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 5);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("An improvement upon standard Medium Lasers, Extended-Range Medium Lasers extend their effective range at the cost of considerable heat generation. Like all Lasers, ER Medium Lasers do not do stability damage.");
                    }
                    else
                    {
                        myRangeSplit[0] = 5 * metresPerPoint;
                        myRangeSplit[1] = 10 * metresPerPoint;
                        myRangeSplit[2] = 15 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 5);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("An improvement upon standard Medium Lasers, Extended-Range Medium Lasers extend their effective range at the cost of considerable heat generation. Like all Lasers, ER Medium Lasers do not do stability damage. Clan Extended Range weapons are longer range than their Inner Sphere counterparts.");
                    }
                    Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                    break;
                case WeaponSubType.MediumLaserPulse:
                    if (!__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        // X-pulse medium lasers become one shot of three projectiles with +20
                        // damage; unlike the large X-pulse, their heat is not changed.
                        if (__instance.ComponentTags.Contains("component_xpulse"))
                        {
                            myRangeSplit[0] = 3 * metresPerPoint;
                            myRangeSplit[1] = 6 * metresPerPoint;
                            myRangeSplit[2] = 9 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(9 * metresPerPoint);
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 20);
                            Traverse.Create(__instance).Property("ShotsWhenFired").SetValue(1);
                            Traverse.Create(__instance).Property("ProjectilesPerShot").SetValue(3);
                            Traverse.Create(__instance.Description).Property("Details").SetValue("X-Pulse Lasers were an attempt, started in 3055, by the Federated Commonwealth technicians to increase the range of pulse lasers. An improvement upon standard Medium Lasers, Medium X-Pulse Lasers use pulses of light instead of a single beam. This results in better accuracy and damage output but with increased heat and weight. Medium X-Pulse Lasers are extremely accurate.");
                        }
                        else
                        {
                            myRangeSplit[0] = 2 * metresPerPoint;
                            myRangeSplit[1] = 4 * metresPerPoint;
                            myRangeSplit[2] = 6 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(6 * metresPerPoint);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 4);
                            Traverse.Create(__instance.Description).Property("Details").SetValue("An improvement upon standard Medium Lasers, Medium Pulse Lasers use pulses of light instead of a single beam. This results in better accuracy and damage output but with increased heat and weight. Medium Pulse Lasers are extremely accurate.");
                        }
                    }
                    else
                    {
                        myRangeSplit[0] = 4 * metresPerPoint;
                        myRangeSplit[1] = 8 * metresPerPoint;
                        myRangeSplit[2] = 12 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(12 * metresPerPoint);
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 4);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("An improvement upon standard Medium Lasers, Medium Pulse Lasers use pulses of light instead of a single beam. This results in better accuracy and damage output but with increased heat and weight. Medium Pulse Lasers are extremely accurate. Clan Pulse weapons are longer range than their Inner Sphere counterparts.");
                    }
                    Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                    break;
                // Small lasers share a 1/2/3 split. Inner Sphere ones lose 3 heat and 5 damage;
                // Clan ones lose 10 damage and keep their heat.
                case WeaponSubType.SmallLaser:
                    myRangeSplit[0] = 1 * metresPerPoint;
                    myRangeSplit[1] = 2 * metresPerPoint;
                    myRangeSplit[2] = 3 * metresPerPoint;
                    Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                    Traverse.Create(__instance).Property("MaxRange").SetValue(3 * metresPerPoint);
                    if (!__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 3);
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 5);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("Small Lasers deal superb damage for their weight and heat generation but have extremely limited range. Like all Lasers, Small Lasers do not do stability damage.");
                    }
                    else
                    {
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 10);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("Clan Star Adder developed the family of Heavy Lasers in 3059 as a way of packing more punch into a relatively small package. All Heavy Lasers, however, build a tremendous amount of heat and interfere with a 'Mech's sensors. A subtle firing delay and interference with a BattleMech's sensors means that a Heavy Small Laser suffers with accuracy loss.");
                    }
                    break;
                case WeaponSubType.SmallLaserER:
                    // The micro tag is tested before the Clan tag, so a Clan micro laser takes the
                    // micro values.
                    if (__instance.ComponentTags.Contains("component_microlaser"))
                    {
                        myRangeSplit[0] = 1 * metresPerPoint;
                        myRangeSplit[1] = 2 * metresPerPoint;
                        myRangeSplit[2] = 4 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(4 * metresPerPoint);
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 3);
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 10);
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("The Extended-Range Micro Laser is a very compact version of conventional ER laser weaponry. Like all Lasers, ER Micro Lasers do not do stability damage.");
                    }
                    else
                    {
                        if (__instance.ComponentTags.Contains("component_type_clan"))
                        {
                            myRangeSplit[0] = 2 * metresPerPoint;
                            myRangeSplit[1] = 4 * metresPerPoint;
                            myRangeSplit[2] = 6 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(6 * metresPerPoint);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 4);
                            Traverse.Create(__instance.Description).Property("Details").SetValue("An improvement upon standard Small Lasers, Extended-Range Small Lasers extend their effective range at the cost of more heat generation. Like all Lasers, ER Small Lasers do not do stability damage. Clan Extended Range weapons are longer range than their Inner Sphere counterparts.");
                        }
                        else
                        {
                            myRangeSplit[0] = 2 * metresPerPoint;
                            myRangeSplit[1] = 4 * metresPerPoint;
                            myRangeSplit[2] = 5 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(5 * metresPerPoint);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 4);
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 5);
                            Traverse.Create(__instance.Description).Property("Details").SetValue("An improvement upon standard Small Lasers, Extended-Range Small Lasers extend their effective range at the cost of more heat generation. Like all Lasers, ER Small Lasers do not do stability damage.");
                        }
                    }
                    break;
                // Inner Sphere X-pulse small lasers become one shot of three projectiles with +5
                // damage and 4 less heat.
                case WeaponSubType.SmallLaserPulse:
                    if (!__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        if (__instance.ComponentTags.Contains("component_xpulse"))
                        {
                            myRangeSplit[0] = 2 * metresPerPoint;
                            myRangeSplit[1] = 4 * metresPerPoint;
                            myRangeSplit[2] = 5 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(5 * metresPerPoint);
                            Traverse.Create(__instance).Property("ShotsWhenFired").SetValue(1);
                            Traverse.Create(__instance).Property("ProjectilesPerShot").SetValue(3);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 4);
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 5);
                            Traverse.Create(__instance.Description).Property("Details").SetValue("X-Pulse Lasers were an attempt, started in 3055, by the Federated Commonwealth technicians to increase the range of pulse lasers. An improvement upon standard Small Lasers, Small X-Pulse Lasers use pulses of light instead of a single beam. This results in better accuracy and damage output but with increased heat and weight. Small X-Pulse Lasers are extremely accurate.");
                        }
                        else
                        {
                            myRangeSplit[0] = 1 * metresPerPoint;
                            myRangeSplit[1] = 2 * metresPerPoint;
                            myRangeSplit[2] = 3 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(3 * metresPerPoint);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 3);
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 15);
                            Traverse.Create(__instance.Description).Property("Details").SetValue("An improvement upon standard Small Lasers, Small Pulse Lasers use pulses of light instead of a single beam. This results in better accuracy but with increased heat and weight. Small Pulse Lasers are extremely accurate.");
                        }
                    }
                    else
                    {
                        // Clan small pulse lasers, micro or not, lose 3 heat and 15 damage after
                        // their split is chosen.
                        if (__instance.ComponentTags.Contains("component_microlaser"))
                        {
                            myRangeSplit[0] = 1 * metresPerPoint;
                            myRangeSplit[1] = 2 * metresPerPoint;
                            myRangeSplit[2] = 3 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(3 * metresPerPoint);
                            Traverse.Create(__instance.Description).Property("Details").SetValue("The Micro Pulse Laser is a very compact version of conventional Pulse laser weaponry. An improvement upon standard Small Lasers, Micro Pulse Lasers use pulses of light instead of a single beam. This results in better accuracy at the same range and damage. Like all Pulse Lasers, Micro Pulse Lasers are extremely accurate.");
                        }
                        else
                        {
                            myRangeSplit[0] = 2 * metresPerPoint;
                            myRangeSplit[1] = 4 * metresPerPoint;
                            myRangeSplit[2] = 6 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(6 * metresPerPoint);
                            Traverse.Create(__instance.Description).Property("Details").SetValue("An improvement upon standard Small Lasers, Small Pulse Lasers use pulses of light instead of a single beam. This results in better accuracy but with increased heat and weight. Like all Pulse Lasers, Small Pulse Lasers are extremely accurate. Clan Pulse weapons are longer range than their Inner Sphere counterparts.");
                        }
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 3);
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage - 15);
                    }
                    // Small pulse lasers end with -2 accuracy, unlike the +1 the other laser cases
                    // apply.
                    Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 2);
                    break;
                #endregion Laser

                #region Missile
                // Missiles

                #region Flamer
                // Flamers
                case WeaponSubType.Flamer:
                    // Flamers get a 1/2/3 split, +5 damage and +3 heat damage.
                    myRangeSplit[0] = 1 * metresPerPoint;
                    myRangeSplit[1] = 2 * metresPerPoint;
                    myRangeSplit[2] = 3 * metresPerPoint;
                    Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                    Traverse.Create(__instance).Property("MaxRange").SetValue(3 * metresPerPoint);
                    Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 5);
                    Traverse.Create(__instance).Property("HeatDamage").SetValue(__instance.HeatDamage + 3);
                    // The flamer's status effects are replaced by a single inferno effect,
                    // dropping whatever effects it loaded with.
                    EffectData[] myEffects = { BEXStatusEffects.InfernoSRMEffect };
                    Traverse.Create(__instance).Property("statusEffects").SetValue(myEffects);
                    if (!__instance.ComponentTags.Contains("component_type_clan"))
                        Traverse.Create(__instance.Description).Property("Details").SetValue("Flamer weapons are unique in that they deal both physical damage and expel superheated plasma, applying substantial heat to their target. When done properly, this can hamper enemy return fire or even cause the targeted unit to shut down from overheating.");
                    else
                        Traverse.Create(__instance.Description).Property("Details").SetValue("Flamer weapons are unique in that they deal both physical damage and expel superheated plasma, applying substantial heat to their target. When done properly, this can hamper enemy return fire or even cause the targeted unit to shut down from overheating. Clan Flamers are lighter weight than their Inner Sphere counterparts.");
                    // Flamer heat generated rises by 9 in strict mode and 6 otherwise.
                    if (Core.Settings.TTWeaponsStrictNotBalanced) Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 9);
                    else Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 6);
                    break;
                #endregion Flamer

                // LRM5 branches in order: dead-fire, MRM, Thunderbolt, then ELRM against standard
                // LRM. Dead-fire launchers gain 2 damage and 1 instability but lose 3 accuracy on
                // a 5/10/15 split with a 4-point minimum.
                case WeaponSubType.LRM5:
                    if (__instance.ComponentTags.Contains("component_deadfire"))
                    {
                        myRangeSplit[0] = 5 * metresPerPoint;
                        myRangeSplit[1] = 10 * metresPerPoint;
                        myRangeSplit[2] = 15 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(4 * metresPerPoint);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 2);
                        Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability + 1);
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 3);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("Dead-Fire Missiles are one of the most effective weapons to emerge from a search to find cheaper alternatives to the spiraling costs of conventional military hardware in the wake of the Clan Invasion. The Dead-Fire missile lacks any internal guidance system because they are generally the most expensive component, and their removal made the new missile substantially cheaper to produce. Weight savings enabled manufacturers to pack the warheads with more explosives, giving the DF missile nearly twice the punch of its standard cousins although range is compromised. Dead Fire missiles cannot be affected by Narc Missile Beacons or TAG painted targets and also have a compromised Missile Modifier when calculating accuracy.");
                    }
                    else
                    {
                        if (__instance.ComponentTags.Contains("component_mrm"))
                        {
                            myRangeSplit[0] = 3 * metresPerPoint;
                            myRangeSplit[1] = 8 * metresPerPoint;
                            myRangeSplit[2] = 15 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                            // MRM heat is assigned from a base of 12 adjusted by the bonus labels,
                            // ignoring the loaded HeatGenerated.
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(HeatAdjustedByBonus(12, __instance.BonusValueA, __instance.BonusValueB));
                            Traverse.Create(__instance.Description).Property("Details").SetValue("Medium Range Missiles are dead-fire missiles with the guidance systems removed, making the whole package smaller. The MRM-10 was designed to be easily swapped in for an SRM6. MRMs suffer a baseline innacuracy over other missile systems, but are more accurate than Dead-Fire modified LRMs.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. MRM weapons accuracy modifier is not affected by a Narc Missile Beacon, however will be negatively affected by Anti Missile Systems.");
                        }
                        else if (__instance.ComponentTags.Contains("component_thunderbolt"))
                        {
                            // Thunderbolts only get new ranges here and are left out of the damage
                            // and instability bump at the end of the case.
                            myRangeSplit[0] = 6 * metresPerPoint;
                            myRangeSplit[1] = 12 * metresPerPoint;
                            myRangeSplit[2] = 18 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(5 * metresPerPoint);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(18 * metresPerPoint);
                        }
                        else
                        {
                            if (!__instance.ComponentTags.Contains("component_elrm"))
                            {
                                myRangeSplit[0] = 7 * metresPerPoint;
                                myRangeSplit[1] = 14 * metresPerPoint;
                                myRangeSplit[2] = 21 * metresPerPoint;
                                Traverse.Create(__instance).Property("MaxRange").SetValue(21 * metresPerPoint);
                                // Standard LRMs have ClusteringModifier set to 0.
                                Traverse.Create(__instance).Property("ClusteringModifier").SetValue(0f);
                                if (!__instance.ComponentTags.Contains("component_type_clan"))
                                {
                                    string instanceDescription;
                                    if (!__instance.ComponentTags.Contains("component_artemis"))
                                        instanceDescription = "The smallest rack of Long-Range Missiles, LRM5s are efficient and tend to serve as harassment weapons. Like all LRMs, LRM5s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. LRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.";
                                    else
                                    {
                                        instanceDescription = "The smallest rack of Long-Range Missiles, LRM5s are efficient and tend to serve as harassment weapons. Like all LRMs, LRM5s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit. Artemis IV FCS is a guidance system that utilizes an infrared laser designator and tight-beam microwave transmitter which improves the Missile accuracy modifier of LRMs when used in a direct fire attack. Artemis IV FCS weapons cannot benefit from the effects of a Narc Missile Beacon.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. LRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.";
                                        // Inner Sphere LRMs with Artemis gain 1 accuracy along
                                        // with the Artemis text.
                                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                                    }
                                    if (__instance.ComponentTags.Contains("component_nlrm"))
                                    {
                                        // MinRange by origin: component_nlrm 3 points, other Inner
                                        // Sphere 6 points, Clan 0. The NLRM sentence is appended
                                        // to whichever text the Artemis test chose.
                                        Traverse.Create(__instance).Property("MinRange").SetValue(3 * metresPerPoint);
                                        instanceDescription += " Enhanced LRMs use a more sophisticated arming mechanism to increase their viability at close range.";
                                    }
                                    else
                                    {
                                        Traverse.Create(__instance).Property("MinRange").SetValue(6 * metresPerPoint);
                                    }
                                    Traverse.Create(__instance.Description).Property("Details").SetValue(instanceDescription);
                                }
                                else
                                {
                                    if (!__instance.ComponentTags.Contains("component_artemis"))
                                        Traverse.Create(__instance.Description).Property("Details").SetValue("The smallest rack of Long-Range Missiles, LRM5s are efficient and tend to serve as harassment weapons. Like all LRMs, LRM5s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit. Clan LRMs do not have a minimum range.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. LRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.");
                                    else
                                    {
                                        Traverse.Create(__instance.Description).Property("Details").SetValue("The smallest rack of Long-Range Missiles, LRM5s are efficient and tend to serve as harassment weapons. Like all LRMs, LRM5s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit. Artemis IV FCS is a guidance system that utilizes an infrared laser designator and tight-beam microwave transmitter which improves the Missile accuracy modifier of LRMs when used in a direct fire attack. Artemis IV FCS weapons cannot benefit from the effects of a Narc Missile Beacon. Clan LRMs do not have a minimum range.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. LRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.");
                                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                                    }
                                    Traverse.Create(__instance).Property("MinRange").SetValue(0);
                                }
                            }
                            else
                            {
                                // ELRMs reach 38 points with a 10-point minimum. Inside that
                                // minimum, the range postfix adds 4 and the to-hit postfix scales
                                // their cluster factor.
                                myRangeSplit[0] = 12 * metresPerPoint;
                                myRangeSplit[1] = 22 * metresPerPoint;
                                myRangeSplit[2] = 38 * metresPerPoint;
                                Traverse.Create(__instance).Property("MaxRange").SetValue(38 * metresPerPoint);
                                Traverse.Create(__instance).Property("MinRange").SetValue(10 * metresPerPoint);
                                Traverse.Create(__instance.Description).Property("Details").SetValue("The smallest rack of Long-Range Missiles, ELRM5s are efficient and tend to serve as harassment weapons. Like all ELRMs, ELRM5s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit. Extended LRMs missile modifier is twice as detrimental when within minimum range and cannot benefit from a Narc Missile Beacon.");
                            }
                        }
                        // Every non-dead-fire, non-Thunderbolt LRM5, including MRM and ELRM
                        // versions, gains 1 damage and 1 instability.
                        if (!__instance.ComponentTags.Contains("component_thunderbolt"))
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 1);
                            Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability + 1);
                        }
                    }
                    break;
                // LRM10 follows the LRM5 layout and adds a rocket-launcher branch ahead of MRM.
                case WeaponSubType.LRM10:
                    if (__instance.ComponentTags.Contains("component_deadfire"))
                    {
                        myRangeSplit[0] = 5 * metresPerPoint;
                        myRangeSplit[1] = 10 * metresPerPoint;
                        myRangeSplit[2] = 15 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(4 * metresPerPoint);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 2);
                        Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability + 1);
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 3);
                        // Dead-fire LRM10s also gain 2 heat; the dead-fire LRM15 gains 1 and LRM5
                        // and LRM20 none.
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 2);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("Dead-Fire Missiles are one of the most effective weapons to emerge from a search to find cheaper alternatives to the spiraling costs of conventional military hardware in the wake of the Clan Invasion. The Dead-Fire missile lacks any internal guidance system because they are generally the most expensive component, and their removal made the new missile substantially cheaper to produce. Weight savings enabled manufacturers to pack the warheads with more explosives, giving the DF missile nearly twice the punch of its standard cousins although range is compromised. Dead Fire missiles cannot be affected by Narc Missile Beacons or TAG painted targets and also have a compromised Missile Modifier when calculating accuracy.");
                    }
                    else
                    {
                        if (__instance.ComponentTags.Contains("component_rocket"))
                        {
                            myRangeSplit[0] = 5 * metresPerPoint;
                            myRangeSplit[1] = 11 * metresPerPoint;
                            myRangeSplit[2] = 18 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(18 * metresPerPoint);
                            // Rocket heat is assigned from a base of 9 adjusted by the bonus
                            // labels; the component_rocket tag also keeps these launchers out of
                            // the Artemis and Narc cluster upgrades.
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(HeatAdjustedByBonus(9, __instance.BonusValueA, __instance.BonusValueB));
                            Traverse.Create(__instance.Description).Property("Details").SetValue("Rocket Launchers are cheap, unguided, one-shot missile launchers. The Rocket Launcher 10 fires ten unguided rockets. Rocket Launchers suffer a to hit penalty over missile launchers.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. Rocket Launcher weapons accuracy modifier is not affected by a Narc Missile Beacon, however will be negatively affected by Anti Missile Systems.");
                        }
                        else if (__instance.ComponentTags.Contains("component_mrm"))
                        {
                            myRangeSplit[0] = 3 * metresPerPoint;
                            myRangeSplit[1] = 8 * metresPerPoint;
                            myRangeSplit[2] = 15 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(HeatAdjustedByBonus(18, __instance.BonusValueA, __instance.BonusValueB));
                            Traverse.Create(__instance.Description).Property("Details").SetValue("Medium Range Missiles are dead-fire missiles with the guidance systems removed, making the whole package smaller. The MRM-20 was designed to be easily swapped in for an LRM15. MRMs suffer a baseline innacuracy over other missile systems, but are more accurate than Dead-Fire modified LRMs.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. MRM weapons accuracy modifier is not affected by a Narc Missile Beacon, however will be negatively affected by Anti Missile Systems.");
                        }
                        else if (__instance.ComponentTags.Contains("component_thunderbolt"))
                        {
                            myRangeSplit[0] = 6 * metresPerPoint;
                            myRangeSplit[1] = 12 * metresPerPoint;
                            myRangeSplit[2] = 18 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(5 * metresPerPoint);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(18 * metresPerPoint);
                        }
                        else
                        {
                            if (!__instance.ComponentTags.Contains("component_elrm"))
                            {
                                myRangeSplit[0] = 7 * metresPerPoint;
                                myRangeSplit[1] = 14 * metresPerPoint;
                                myRangeSplit[2] = 21 * metresPerPoint;
                                Traverse.Create(__instance).Property("MaxRange").SetValue(21 * metresPerPoint);
                                // Standard LRM10s gain 2 heat; LRM15s lose 1 and LRM20s lose 2 at
                                // the same point in their cases.
                                Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 2);
                                Traverse.Create(__instance).Property("ClusteringModifier").SetValue(0f);
                                if (!__instance.ComponentTags.Contains("component_type_clan"))
                                {
                                    string instanceDescription;
                                    if (!__instance.ComponentTags.Contains("component_artemis"))
                                        instanceDescription = "The LRM10 rack of Long-Range Missiles occupies a supporting fire role when mounted on most units, with fairly low damage balanced by low heat and ammunition consumption. Like all LRMs, LRM10s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. LRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.";
                                    else
                                    {
                                        instanceDescription = "The LRM10 rack of Long-Range Missiles occupies a supporting fire role when mounted on most units, with fairly low damage balanced by low heat and ammunition consumption. Like all LRMs, LRM10s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit. Artemis IV FCS is a guidance system that utilizes an infrared laser designator and tight-beam microwave transmitter which improves the Missile accuracy modifier of LRMs when used in a direct fire attack. Artemis IV FCS weapons cannot benefit from the effects of a Narc Missile Beacon.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. LRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.";
                                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                                    }
                                    if (__instance.ComponentTags.Contains("component_nlrm"))
                                    {
                                        Traverse.Create(__instance).Property("MinRange").SetValue(3 * metresPerPoint);
                                        instanceDescription += " Enhanced LRMs use a more sophisticated arming mechanism to increase their viability at close range.";
                                    }
                                    else
                                    {
                                        Traverse.Create(__instance).Property("MinRange").SetValue(6 * metresPerPoint);
                                    }
                                    Traverse.Create(__instance.Description).Property("Details").SetValue(instanceDescription);
                                }
                                else
                                {
                                    if (!__instance.ComponentTags.Contains("component_artemis"))
                                        Traverse.Create(__instance.Description).Property("Details").SetValue("The LRM10 rack of Long-Range Missiles occupies a supporting fire role when mounted on most units, with fairly low damage balanced by low heat and ammunition consumption. Like all LRMs, LRM10s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit. Clan LRMs do not have a minimum range.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. LRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.");
                                    else
                                    {
                                        Traverse.Create(__instance.Description).Property("Details").SetValue("The LRM10 rack of Long-Range Missiles occupies a supporting fire role when mounted on most units, with fairly low damage balanced by low heat and ammunition consumption. Like all LRMs, LRM10s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit. Artemis IV FCS is a guidance system that utilizes an infrared laser designator and tight-beam microwave transmitter which improves the Missile accuracy modifier of LRMs when used in a direct fire attack. Artemis IV FCS weapons cannot benefit from the effects of a Narc Missile Beacon. Clan LRMs do not have a minimum range.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. LRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.");
                                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                                    }
                                    Traverse.Create(__instance).Property("MinRange").SetValue(0);
                                }
                            }
                            else
                            {
                                myRangeSplit[0] = 12 * metresPerPoint;
                                myRangeSplit[1] = 22 * metresPerPoint;
                                myRangeSplit[2] = 38 * metresPerPoint;
                                Traverse.Create(__instance).Property("MaxRange").SetValue(38 * metresPerPoint);
                                Traverse.Create(__instance).Property("MinRange").SetValue(10 * metresPerPoint);
                                Traverse.Create(__instance.Description).Property("Details").SetValue("The ELRM10 rack of Long-Range Missiles occupies a supporting fire role when mounted on most units, with fairly low damage balanced by low heat and ammunition consumption. Like all ELRMs, ELRM10s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit. Extended LRMs missile modifier is twice as detrimental when within minimum range and cannot benefit from a Narc Missile Beacon.");
                            }
                        }
                        if (!__instance.ComponentTags.Contains("component_thunderbolt"))
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 1);
                            Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability + 1);
                        }
                    }
                    break;
                // LRM15 repeats the LRM10 layout with its own rocket and MRM splits and heat bases
                // of 12 and 30.
                case WeaponSubType.LRM15:
                    if (__instance.ComponentTags.Contains("component_deadfire"))
                    {
                        myRangeSplit[0] = 5 * metresPerPoint;
                        myRangeSplit[1] = 10 * metresPerPoint;
                        myRangeSplit[2] = 15 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(4 * metresPerPoint);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 2);
                        Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability + 1);
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 3);
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated + 1);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("Dead-Fire Missiles are one of the most effective weapons to emerge from a search to find cheaper alternatives to the spiraling costs of conventional military hardware in the wake of the Clan Invasion. The Dead-Fire missile lacks any internal guidance system because they are generally the most expensive component, and their removal made the new missile substantially cheaper to produce. Weight savings enabled manufacturers to pack the warheads with more explosives, giving the DF missile nearly twice the punch of its standard cousins although range is compromised. Dead Fire missiles cannot be affected by Narc Missile Beacons or TAG painted targets and also have a compromised Missile Modifier when calculating accuracy.");
                    }
                    else
                    {
                        if (__instance.ComponentTags.Contains("component_rocket"))
                        {
                            myRangeSplit[0] = 4 * metresPerPoint;
                            myRangeSplit[1] = 9 * metresPerPoint;
                            myRangeSplit[2] = 15 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(HeatAdjustedByBonus(12, __instance.BonusValueA, __instance.BonusValueB));
                            Traverse.Create(__instance.Description).Property("Details").SetValue("Rocket Launchers are cheap, unguided, one-shot missile launchers. The Rocket Launcher 15 fires fifteen unguided rockets. Rocket Launchers suffer a to hit penalty over missile launchers.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. Rocket Launcher weapons accuracy modifier is not affected by a Narc Missile Beacon, however will be negatively affected by Anti Missile Systems.");
                        }
                        else if (__instance.ComponentTags.Contains("component_mrm"))
                        {
                            myRangeSplit[0] = 3 * metresPerPoint;
                            myRangeSplit[1] = 8 * metresPerPoint;
                            myRangeSplit[2] = 15 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(HeatAdjustedByBonus(30, __instance.BonusValueA, __instance.BonusValueB));
                            Traverse.Create(__instance.Description).Property("Details").SetValue("Medium Range Missiles are dead-fire missiles with the guidance systems removed, making the whole package smaller. The MRM-30 was designed to be easily swapped in for an LRM20. MRMs suffer a baseline innacuracy over other missile systems, but are more accurate than Dead-Fire modified LRMs.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. MRM weapons accuracy modifier is not affected by a Narc Missile Beacon, however will be negatively affected by Anti Missile Systems.");
                        }
                        else if (__instance.ComponentTags.Contains("component_thunderbolt"))
                        {
                            myRangeSplit[0] = 6 * metresPerPoint;
                            myRangeSplit[1] = 12 * metresPerPoint;
                            myRangeSplit[2] = 18 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(5 * metresPerPoint);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(18 * metresPerPoint);
                        }
                        else
                        {
                            if (!__instance.ComponentTags.Contains("component_elrm"))
                            {
                                myRangeSplit[0] = 7 * metresPerPoint;
                                myRangeSplit[1] = 14 * metresPerPoint;
                                myRangeSplit[2] = 21 * metresPerPoint;
                                Traverse.Create(__instance).Property("MaxRange").SetValue(21 * metresPerPoint);
                                Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 1);
                                Traverse.Create(__instance).Property("ClusteringModifier").SetValue(0f);
                                if (!__instance.ComponentTags.Contains("component_type_clan"))
                                {
                                    string instanceDescription;
                                    if (!__instance.ComponentTags.Contains("component_artemis"))
                                        instanceDescription = "LRM15 Long-Range Missile racks deal substantial damage and stability impact over distance, often found in pairs on indirect-fire support units. Like all LRMs, LRM15s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. LRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.";
                                    else
                                    {
                                        instanceDescription = "LRM15 Long-Range Missile racks deal substantial damage and stability impact over distance, often found in pairs on indirect-fire support units. Like all LRMs, LRM15s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit. Artemis IV FCS is a guidance system that utilizes an infrared laser designator and tight-beam microwave transmitter which improves the Missile accuracy modifier of LRMs when used in a direct fire attack. Artemis IV FCS weapons cannot benefit from the effects of a Narc Missile Beacon.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. LRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.";
                                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                                    }
                                    if (__instance.ComponentTags.Contains("component_nlrm"))
                                    {
                                        Traverse.Create(__instance).Property("MinRange").SetValue(3 * metresPerPoint);
                                        instanceDescription += " Enhanced LRMs use a more sophisticated arming mechanism to increase their viability at close range.";
                                    }
                                    else
                                    {
                                        Traverse.Create(__instance).Property("MinRange").SetValue(6 * metresPerPoint);
                                    }
                                    Traverse.Create(__instance.Description).Property("Details").SetValue(instanceDescription);
                                }
                                else
                                {
                                    if (!__instance.ComponentTags.Contains("component_artemis"))
                                        Traverse.Create(__instance.Description).Property("Details").SetValue("LRM15 Long-Range Missile racks deal substantial damage and stability impact over distance, often found in pairs on indirect-fire support units. Like all LRMs, LRM15s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit. Clan LRMs do not have a minimum range.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. LRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.");
                                    else
                                    {
                                        Traverse.Create(__instance.Description).Property("Details").SetValue("LRM15 Long-Range Missile racks deal substantial damage and stability impact over distance, often found in pairs on indirect-fire support units. Like all LRMs, LRM15s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit. Artemis IV FCS is a guidance system that utilizes an infrared laser designator and tight-beam microwave transmitter which improves the Missile accuracy modifier of LRMs when used in a direct fire attack. Artemis IV FCS weapons cannot benefit from the effects of a Narc Missile Beacon. Clan LRMs do not have a minimum range.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. LRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.");
                                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                                    }
                                    Traverse.Create(__instance).Property("MinRange").SetValue(0);
                                }
                            }
                            else
                            {
                                myRangeSplit[0] = 12 * metresPerPoint;
                                myRangeSplit[1] = 22 * metresPerPoint;
                                myRangeSplit[2] = 38 * metresPerPoint;
                                Traverse.Create(__instance).Property("MaxRange").SetValue(38 * metresPerPoint);
                                Traverse.Create(__instance).Property("MinRange").SetValue(10 * metresPerPoint);
                                Traverse.Create(__instance.Description).Property("Details").SetValue("ELRM15 Long-Range Missile racks deal substantial damage and stability impact over distance, often found in pairs on indirect-fire support units. Like all ELRMs, ELRM15s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit. Extended LRMs missile modifier is twice as detrimental when within minimum range and cannot benefit from a Narc Missile Beacon.");
                            }
                        }
                        if (!__instance.ComponentTags.Contains("component_thunderbolt"))
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 1);
                            Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability + 1);
                        }
                    }
                    break;
                // LRM20 repeats the layout with rocket and MRM splits of 3/7/12 and heat bases of
                // 15 and 36.
                case WeaponSubType.LRM20:
                    if (__instance.ComponentTags.Contains("component_deadfire"))
                    {
                        myRangeSplit[0] = 5 * metresPerPoint;
                        myRangeSplit[1] = 10 * metresPerPoint;
                        myRangeSplit[2] = 15 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(4 * metresPerPoint);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 2);
                        Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability + 1);
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 3);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("Dead-Fire Missiles are one of the most effective weapons to emerge from a search to find cheaper alternatives to the spiraling costs of conventional military hardware in the wake of the Clan Invasion. The Dead-Fire missile lacks any internal guidance system because they are generally the most expensive component, and their removal made the new missile substantially cheaper to produce. Weight savings enabled manufacturers to pack the warheads with more explosives, giving the DF missile nearly twice the punch of its standard cousins although range is compromised. Dead Fire missiles cannot be affected by Narc Missile Beacons or TAG painted targets and also have a compromised Missile Modifier when calculating accuracy.");
                    }
                    else
                    {
                        if (__instance.ComponentTags.Contains("component_rocket"))
                        {
                            myRangeSplit[0] = 3 * metresPerPoint;
                            myRangeSplit[1] = 7 * metresPerPoint;
                            myRangeSplit[2] = 12 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(12 * metresPerPoint);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(HeatAdjustedByBonus(15, __instance.BonusValueA, __instance.BonusValueB));
                            Traverse.Create(__instance.Description).Property("Details").SetValue("Rocket Launchers are cheap, unguided, one-shot missile launchers. The Rocket Launcher 20 fires twenty unguided rockets. Rocket Launchers suffer a to hit penalty over missile launchers.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. Rocket Launcher weapons accuracy modifier is not affected by a Narc Missile Beacon, however will be negatively affected by Anti Missile Systems.");
                        }
                        else if (__instance.ComponentTags.Contains("component_mrm"))
                        {
                            myRangeSplit[0] = 3 * metresPerPoint;
                            myRangeSplit[1] = 7 * metresPerPoint;
                            myRangeSplit[2] = 12 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(12 * metresPerPoint);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(HeatAdjustedByBonus(36, __instance.BonusValueA, __instance.BonusValueB));
                            Traverse.Create(__instance.Description).Property("Details").SetValue("Medium Range Missiles are dead-fire missiles with the guidance systems removed, making the whole package smaller. The MRM-40 is the largest and bulkiest of the MRMs. MRMs suffer a baseline innacuracy over other missile systems, but are more accurate than Dead-Fire modified LRMs.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. MRM weapons accuracy modifier is not affected by a Narc Missile Beacon, however will be negatively affected by Anti Missile Systems.");
                        }
                        else if (__instance.ComponentTags.Contains("component_thunderbolt"))
                        {
                            myRangeSplit[0] = 6 * metresPerPoint;
                            myRangeSplit[1] = 12 * metresPerPoint;
                            myRangeSplit[2] = 18 * metresPerPoint;
                            Traverse.Create(__instance).Property("MinRange").SetValue(5 * metresPerPoint);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(18 * metresPerPoint);
                        }
                        else
                        {
                            if (!__instance.ComponentTags.Contains("component_elrm"))
                            {
                                myRangeSplit[0] = 7 * metresPerPoint;
                                myRangeSplit[1] = 14 * metresPerPoint;
                                myRangeSplit[2] = 21 * metresPerPoint;
                                Traverse.Create(__instance).Property("MaxRange").SetValue(21 * metresPerPoint);
                                Traverse.Create(__instance).Property("HeatGenerated").SetValue(__instance.HeatGenerated - 2);
                                Traverse.Create(__instance).Property("ClusteringModifier").SetValue(0f);
                                if (!__instance.ComponentTags.Contains("component_type_clan"))
                                {
                                    string instanceDescription;
                                    if (!__instance.ComponentTags.Contains("component_artemis"))
                                        instanceDescription = "Often found as the secondary weapon on heavier units, LRM20 racks of Long-Range Missiles can deal decent damage while a unit closes range, but they chew through ammunition. Like all LRMs, LRM20s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. LRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.";
                                    else
                                    {
                                        instanceDescription = "Often found as the secondary weapon on heavier units, LRM20 racks of Long-Range Missiles can deal decent damage while a unit closes range, but they chew through ammunition. Like all LRMs, LRM20s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit. Artemis IV FCS is a guidance system that utilizes an infrared laser designator and tight-beam microwave transmitter which improves the Missile accuracy modifier of LRMs when used in a direct fire attack. Artemis IV FCS weapons cannot benefit from the effects of a Narc Missile Beacon.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. LRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.";
                                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                                    }
                                    if (__instance.ComponentTags.Contains("component_nlrm"))
                                    {
                                        Traverse.Create(__instance).Property("MinRange").SetValue(3 * metresPerPoint);
                                        instanceDescription += " Enhanced LRMs use a more sophisticated arming mechanism to increase their viability at close range.";
                                    }
                                    else
                                    {
                                        Traverse.Create(__instance).Property("MinRange").SetValue(6 * metresPerPoint);
                                    }
                                    Traverse.Create(__instance.Description).Property("Details").SetValue(instanceDescription);
                                }
                                else
                                {
                                    if (!__instance.ComponentTags.Contains("component_artemis"))
                                        Traverse.Create(__instance.Description).Property("Details").SetValue("Often found as the secondary weapon on heavier units, LRM20 racks of Long-Range Missiles can deal decent damage while a unit closes range, but they chew through ammunition. Like all LRMs, LRM20s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit. Clan LRMs do not have a minimum range.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. LRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.");
                                    else
                                    {
                                        Traverse.Create(__instance.Description).Property("Details").SetValue("Often found as the secondary weapon on heavier units, LRM20 racks of Long-Range Missiles can deal decent damage while a unit closes range, but they chew through ammunition. Like all LRMs, LRM20s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit. Artemis IV FCS is a guidance system that utilizes an infrared laser designator and tight-beam microwave transmitter which improves the Missile accuracy modifier of LRMs when used in a direct fire attack. Artemis IV FCS weapons cannot benefit from the effects of a Narc Missile Beacon. Clan LRMs do not have a minimum range.\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. LRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.");
                                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                                    }
                                    Traverse.Create(__instance).Property("MinRange").SetValue(0);
                                }
                            }
                            else
                            {
                                myRangeSplit[0] = 12 * metresPerPoint;
                                myRangeSplit[1] = 22 * metresPerPoint;
                                myRangeSplit[2] = 38 * metresPerPoint;
                                Traverse.Create(__instance).Property("MaxRange").SetValue(38 * metresPerPoint);
                                Traverse.Create(__instance).Property("MinRange").SetValue(10 * metresPerPoint);
                                Traverse.Create(__instance.Description).Property("Details").SetValue("Often found as the secondary weapon on heavier units, ELRM20 racks of Long-Range Missiles can deal decent damage while a unit closes range, but they chew through ammunition. Like all ELRMs, ELRM20s are capable of indirect fire over obstacles and terrain with the benefit of a spotter unit. Extended LRMs missile modifier is twice as detrimental when within minimum range and cannot benefit from a Narc Missile Beacon.");
                            }
                        }
                        if (!__instance.ComponentTags.Contains("component_thunderbolt"))
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 1);
                            Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability + 1);
                        }
                    }
                    break;
                // SRM2, SRM4 and SRM6 share one case: dead-fire first, then Inner Sphere, Clan
                // ATM, Clan Streak and Clan standard splits. Heat is assigned through
                // HeatAdjustedByBonus rather than added to the loaded value.
                case WeaponSubType.SRM2:
                case WeaponSubType.SRM4:
                case WeaponSubType.SRM6:
                    if (__instance.ComponentTags.Contains("component_deadfire"))
                    {
                        myRangeSplit[0] = 2 * metresPerPoint;
                        myRangeSplit[1] = 4 * metresPerPoint;
                        myRangeSplit[2] = 6 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(1 * metresPerPoint);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(6 * metresPerPoint);
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 3);
                        Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability + 1);
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 2);
                        // Dead-fire heat base is ((shots / 2) + 1) × 3 with integer division: 2
                        // shots give 6, 4 give 9, 6 give 12, before the bonus labels adjust it.
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(HeatAdjustedByBonus(((__instance.ShotsWhenFired / 2) + 1) * 3, __instance.BonusValueA, __instance.BonusValueB));
                        Traverse.Create(__instance.Description).Property("Details").SetValue("Dead-Fire Missiles are one of the most effective weapons to emerge from a search to find cheaper alternatives to the spiraling costs of conventional military hardware in the wake of the Clan Invasion. The Dead-Fire missile lacks any internal guidance system because they are generally the most expensive component, and their removal made the new missile substantially cheaper to produce. Weight savings enabled manufacturers to pack the warheads with more explosives, giving the DF missile nearly twice the punch of its standard cousins although range is compromised. Dead Fire missiles also have a compromised Missile Modifier when calculating accuracy.");
                    }
                    else
                    {
                        if (!__instance.ComponentTags.Contains("component_type_clan"))
                        {
                            myRangeSplit[0] = 3 * metresPerPoint;
                            myRangeSplit[1] = 6 * metresPerPoint;
                            myRangeSplit[2] = 9 * metresPerPoint;
                            // Inner Sphere SRMs, Streak or not, share a 3/6/9 split with no
                            // minimum.
                            Traverse.Create(__instance).Property("MinRange").SetValue(0 * metresPerPoint);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(9 * metresPerPoint);
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(HeatAdjustedByBonus(((__instance.ShotsWhenFired / 2) + 1) * 3, __instance.BonusValueA, __instance.BonusValueB));
                        }
                        else
                        {
                            if (__instance.ComponentTags.Contains("component_atm"))
                            {
                                myRangeSplit[0] = 5 * metresPerPoint;
                                myRangeSplit[1] = 10 * metresPerPoint;
                                myRangeSplit[2] = 15 * metresPerPoint;
                                Traverse.Create(__instance).Property("MinRange").SetValue(4 * metresPerPoint);
                                Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                                // ATM heat base is shots × 2, so a 6-shot ATM starts at 12; ATMs
                                // also keep a 4-point minimum.
                                Traverse.Create(__instance).Property("HeatGenerated").SetValue(HeatAdjustedByBonus((__instance.ShotsWhenFired * 2), __instance.BonusValueA, __instance.BonusValueB));
                            }
                            else if (__instance.ComponentTags.Contains("component_streak"))
                            {
                                myRangeSplit[0] = 4 * metresPerPoint;
                                myRangeSplit[1] = 8 * metresPerPoint;
                                myRangeSplit[2] = 12 * metresPerPoint;
                                Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                                Traverse.Create(__instance).Property("MaxRange").SetValue(12 * metresPerPoint);
                                Traverse.Create(__instance).Property("HeatGenerated").SetValue(HeatAdjustedByBonus(((__instance.ShotsWhenFired / 2) + 1) * 3, __instance.BonusValueA, __instance.BonusValueB));
                            }
                            else
                            {
                                myRangeSplit[0] = 3 * metresPerPoint;
                                myRangeSplit[1] = 6 * metresPerPoint;
                                myRangeSplit[2] = 9 * metresPerPoint;
                                Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                                Traverse.Create(__instance).Property("MaxRange").SetValue(9 * metresPerPoint);
                                Traverse.Create(__instance).Property("HeatGenerated").SetValue(HeatAdjustedByBonus(((__instance.ShotsWhenFired / 2) + 1) * 3, __instance.BonusValueA, __instance.BonusValueB));
                            }
                        }
                        // Non-dead-fire SRMs, including ATMs, gain 2 damage.
                        Traverse.Create(__instance).Property("Damage").SetValue(__instance.Damage + 2);
                        string instanceDescription;
                        if (!__instance.ComponentTags.Contains("component_atm"))
                        {
                            // Text by shot count: 2 and 4 pick their own texts, and any other
                            // count takes the SRM6 text.
                            if (__instance.ShotsWhenFired == 2)
                                instanceDescription = "A tiny rack of Short-Range Missiles, SRM2s deal little damage but also cost almost nothing in the way of weight, space, heat, or ammunition consumption. As for all SRMs, SRM2 shots deal above-average stability impact per hit compared to other weapons.";
                            else if (__instance.ShotsWhenFired == 4)
                                instanceDescription = "The midtier rack of Short-Range Missiles, SRM4s deal good damage for comparatively few negatives other than their inherently short range and need for ammunition. As for all SRMs, SRM4 shots deal above-average stability impact per hit compared to other weapons.";
                            else
                                instanceDescription = "SRM6s are the largest available rack of Short-Range Missiles and pack considerable punch while also being lightweight. As for all SRMs, SRM6 shots deal above-average stability impact per hit compared to other weapons.";
                            // SRMs with Artemis gain 1 accuracy; those without gain 1 instability
                            // instead.
                            if (__instance.ComponentTags.Contains("component_artemis"))
                            {
                                Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                                instanceDescription += " Artemis IV FCS is a guidance system that utilizes an infrared laser designator and tight-beam microwave transmitter which improves the Missile accuracy modifier of SRMs. Artemis IV FCS weapons cannot benefit from the effects of a Narc Missile Beacon.";
                            }
                            else
                            {
                                Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability + 1);
                            }
                            // Streak launchers get the Streak paragraph in place of the general
                            // missile-modifier paragraph.
                            if (__instance.ComponentTags.Contains("component_streak"))
                            {
                                instanceDescription += " The Streak Missile Launcher is a specialized version of the standard Short Range Missile launcher which withholds fire until it receives a solid lock ensuring all missiles will hit. If the launcher cannot gain a lock on the target the missiles won't fire.\n\nUnlike other missile systems, Streak based weaponry does not suffer from a Missile accuracy modifier, unless the target is using an active Anti Missile System.";
                            }
                            else
                            {
                                instanceDescription += "\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. SRM weapons accuracy modifier can be positively affected by Artemis IV, Narc Missile Beacon, or negatively affected by Anti Missile Systems.";
                            }
                        }
                        else
                        {
                            Traverse.Create(__instance).Property("Instability").SetValue(__instance.Instability - 2);
                            Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 1);
                            // ATMs keep their loaded details and append the missile paragraph, so
                            // running this again on the same definition appends it again.
                            instanceDescription = __instance.Description.Details;
                            instanceDescription += "\n\nMissile weapons have a negative accuracy modifier that is percentage based and applied after the standard To Hit chance is calculated. ATM weapons accuracy modifier is positively affected by an integrated Artemis IV, and negatively affected by a target's Anti Missile Systems. ATM systems cannot benefit from a Narc Missile Beacon.";
                        }
                        Traverse.Create(__instance.Description).Property("Details").SetValue(instanceDescription);
                        // Every non-dead-fire SRM has EvasivePipsIgnored set to 0.
                        Traverse.Create(__instance).Property("EvasivePipsIgnored").SetValue(0f);
                    }
                    break;
                case WeaponSubType.Artillery:
                    // Artillery gets a 3/6/9 split, no minimum and a fixed details text.
                    myRangeSplit[0] = 3 * metresPerPoint;
                    myRangeSplit[1] = 6 * metresPerPoint;
                    myRangeSplit[2] = 9 * metresPerPoint;
                    Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                    Traverse.Create(__instance).Property("MaxRange").SetValue(9 * metresPerPoint);
                    Traverse.Create(__instance.Description).Property("Details").SetValue("Applying your own mods to BattleTech Extended can create bugs or imbalance issues.");
                    break;
                // Narc launchers get a split by Clan, component_inarc or standard, then 4 more
                // accuracy and a status list rebuilt around one copied statistic effect.
                case WeaponSubType.NarcBeacon:
                    if (__instance.ComponentTags.Contains("component_type_clan"))
                    {
                        myRangeSplit[0] = 4 * metresPerPoint;
                        myRangeSplit[1] = 8 * metresPerPoint;
                        myRangeSplit[2] = 12 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(12 * metresPerPoint);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("The Narc Missile Beacon launcher is designed to fire a single, highly specialized missile that deploys a homing beacon upon impact. The attached beacon transmits data to allied units, causing the linked target to receive a better Missile accuracy modifier for standard LRM, NLRM or SRM based attacks. Artemis IV linked weaponry cannot benefit from a Narc Missile Beacon.");
                    }
                    else if (__instance.ComponentTags.Contains("component_inarc"))
                    {
                        myRangeSplit[0] = 4 * metresPerPoint;
                        myRangeSplit[1] = 9 * metresPerPoint;
                        myRangeSplit[2] = 15 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("The Improved Narc Missile Beacon launcher is designed to fire a single, highly specialized missile that deploys a homing beacon upon impact. The attached beacon transmits data to allied units, causing the linked target to receive a better Missile accuracy modifier for standard LRM, NLRM or SRM based attacks. Artemis IV linked weaponry cannot benefit from a Narc Missile Beacon. The Improved Narc Missile Beacon was developed by Comstar and boasts improved range.");
                    }
                    else
                    {
                        myRangeSplit[0] = 3 * metresPerPoint;
                        myRangeSplit[1] = 6 * metresPerPoint;
                        myRangeSplit[2] = 9 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(9 * metresPerPoint);
                        Traverse.Create(__instance.Description).Property("Details").SetValue("The Narc Missile Beacon launcher is designed to fire a single, highly specialized missile that deploys a homing beacon upon impact. The attached beacon transmits data to allied units, causing the linked target to receive a better Missile accuracy modifier for standard LRM, NLRM or SRM based attacks. Artemis IV linked weaponry cannot benefit from a Narc Missile Beacon.");
                    }
                    Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier + 4);
                    Traverse.Create(__instance).Property("BonusValueA").SetValue("+ LRM Acc Mod");
                    // Copies the last StatisticEffect found in the loaded list; if the list holds
                    // none, the freshly built EffectData is used. Its duration is then set to 4.
                    EffectData tempBonusEffect = new EffectData();
                    foreach (EffectData effect in __instance.statusEffects)
                    {
                        if (effect.effectType == EffectType.StatisticEffect)
                        {
                            tempBonusEffect = EffectData.CreateCopy(effect);
                        }
                    }
                    tempBonusEffect.durationData.duration = 4;
                    // The "+ +" tier adds the haywire effect and rarity 5; the "+" tier gives back
                    // 1 of the 4 accuracy and gets rarity 3. The order matters because a "+ +"
                    // name also contains "+".
                    if (__instance.Description.UIName.Contains("+ +"))
                    {
                        EffectData[] statusEffects = { BEXStatusEffects.NarcStatusBarEffect, BEXStatusEffects.NarcHaywireEffect, tempBonusEffect };
                        Traverse.Create(__instance).Property("statusEffects").SetValue(statusEffects);
                        Traverse.Create(__instance).Property("BonusValueB").SetValue("Sensors Impaired");
                        Traverse.Create(__instance.Description).Property("Rarity").SetValue(5f);
                        Traverse.Create(__instance.Description).Property("Model").SetValue("Haywire Enhanced");
                    }
                    else if (__instance.Description.UIName.Contains("+"))
                    {
                        EffectData[] statusEffects = { BEXStatusEffects.NarcStatusBarEffect, tempBonusEffect };
                        Traverse.Create(__instance).Property("statusEffects").SetValue(statusEffects);
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 1);
                        Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 1 Acc.");
                        Traverse.Create(__instance.Description).Property("Rarity").SetValue(3f);
                        Traverse.Create(__instance.Description).Property("Model").SetValue("Homing Enhanced");
                    }
                    else
                    {
                        EffectData[] statusEffects = { BEXStatusEffects.NarcStatusBarEffect, tempBonusEffect };
                        Traverse.Create(__instance).Property("statusEffects").SetValue(statusEffects);
                        Traverse.Create(__instance).Property("BonusValueB").SetValue("");
                    }
                    break;
                // TAG produces no heat in either version. The light version gets 3/6/9; the
                // standard one gets 5/9/15 and a range_standard to range_long tag move.
                case WeaponSubType.TAG:
                    if (__instance.ComponentTags.Contains("component_lightTAG"))
                    {
                        myRangeSplit[0] = 3 * metresPerPoint;
                        myRangeSplit[1] = 6 * metresPerPoint;
                        myRangeSplit[2] = 9 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(9 * metresPerPoint);
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(0);
                    }
                    else
                    {
                        myRangeSplit[0] = 5 * metresPerPoint;
                        myRangeSplit[1] = 9 * metresPerPoint;
                        myRangeSplit[2] = 15 * metresPerPoint;
                        Traverse.Create(__instance).Property("MinRange").SetValue(0f);
                        Traverse.Create(__instance).Property("MaxRange").SetValue(15 * metresPerPoint);
                        if (__instance.ComponentTags.Contains("range_standard"))
                        {
                            __instance.ComponentTags.Remove("range_standard");
                            if (!__instance.ComponentTags.Contains("range_long"))
                                __instance.ComponentTags.Add("range_long");
                        }
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(0);
                    }
                    Traverse.Create(__instance.Description).Property("Details").SetValue("Target Acquistion Gear—TAG—is a specialized piece of equipment that \"paints\" a target for homing munitions. Any indirect fire weapon targeting a marked target will have the indirect fire penalty reduced by 1. Any Inner Sphere LRM or NLRM that is not equpied with Artemis IV will receive additional advantages against the TAG marked target. This additional bonus will not work alongside a Narc Missile Beacon marked target, and does not benefit Clan LRMs. TAG is not affected by ECM fields.\r\n" + "\r\n" + "Inner Sphere LRMs/NLRMs without Artemis IV fired at a TAG marked target will ignore all movement modifiers of the target. Indirect fire can also be used against the target at the same accuracy as direct fire.");
                    EffectData tempTagBonusEffect = new EffectData();
                    // As with Narc, the last StatisticEffect is copied and paired with the TAG
                    // status-bar effect, replacing the loaded list.
                    foreach (EffectData effect in __instance.statusEffects)
                    {
                        if (effect.effectType == EffectType.StatisticEffect)
                        {
                            tempTagBonusEffect = EffectData.CreateCopy(effect);
                        }
                    }
                    EffectData[] tagStatusEffects = { BEXStatusEffects.TagStatusBarEffect, tempTagBonusEffect };
                    Traverse.Create(__instance).Property("statusEffects").SetValue(tagStatusEffects);
                    // TAG tiers: "+ +" loses 2 accuracy, "+" loses 1, and the base version keeps
                    // accuracy but gets different labels.
                    if (__instance.Description.UIName.Contains("+ +"))
                    {
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 2);
                        Traverse.Create(__instance).Property("BonusValueA").SetValue("- LRM Ev/Indirect");
                        Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 2 Acc.");
                    }
                    else if (__instance.Description.UIName.Contains("+"))
                    {
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(__instance.AccuracyModifier - 1);
                        Traverse.Create(__instance).Property("BonusValueA").SetValue("- LRM Ev/Indirect");
                        Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 1 Acc.");
                    }
                    else
                    {
                        Traverse.Create(__instance).Property("BonusValueA").SetValue("LRM Ev Ignore");
                        Traverse.Create(__instance).Property("BonusValueB").SetValue("Indirect Ignore");
                    }
                    break;
                // Rocket launcher and MRM30 subtypes only move their first one or two thresholds;
                // the rest of the split stays as loaded.
                case WeaponSubType.RocketLauncher15:
                    myRangeSplit[0] = 3 * metresPerPoint;
                    break;
                case WeaponSubType.RocketLauncher10:
                    myRangeSplit[0] = 2 * metresPerPoint;
                    myRangeSplit[1] = 4 * metresPerPoint;
                    break;
                case WeaponSubType.MRM30:
                    myRangeSplit[0] = 5 * metresPerPoint;
                    break;
                    #endregion Missile
            }
            // Writes the array back through Traverse so the property is assigned after its entries
            // were edited in place.
            Traverse.Create(__instance).Property("RangeSplit").SetValue(myRangeSplit);
        }

        /// <summary>
        /// Returns a heat value built from unadjustedHeat and two bonus labels. A label counts only
        /// if it contains "Heat" or, failing that, "heat". The number is the text before the first
        /// '%' when the label has one, else before the first 'H' or 'h'. A leading '-' or '+'
        /// chooses subtract or add; flat values are added directly, percentages scale and round up.
        /// Example: 12 with "-25% Heat" then "+2 Heat" gives ceil(0.75 × 12) = 9, then 11.
        /// </summary>
        private static int HeatAdjustedByBonus(int unadjustedHeat, string bonusA, string bonusB)
        {
            int adjustedHeat = unadjustedHeat;
            string heatAdjustment = "";
            // The percent flag is set when '%' appears anywhere in the label, not only next to the
            // heat number.
            bool percentageHeatAdjustA = bonusA.Contains("%");
            bool percentageHeatAdjustB = bonusB.Contains("%");
            if (bonusA.Contains("Heat"))
            {
                // Flat form keeps the text before the first 'H', such as "-2 " from "-2 Heat",
                // which is trimmed of its sign and spaces before parsing.
                if (!percentageHeatAdjustA)
                    heatAdjustment = bonusA.Remove(bonusA.IndexOf('H'));
                else
                    heatAdjustment = bonusA.Remove(bonusA.IndexOf('%'));
                // A cut-off text starting with neither sign, such as "2 Heat", leaves the heat
                // unchanged.
                if (heatAdjustment[0] == '-')
                {
                    if (!percentageHeatAdjustA)
                        adjustedHeat -= int.Parse(heatAdjustment.TrimStart('-').Trim());
                    else
                    {
                        // Percentage reduction scales by (100 - p) / 100 and rounds up: 10 heat
                        // with -15% gives ceil(8.5) = 9.
                        adjustedHeat = (int)Math.Ceiling(((100 - (int.Parse(heatAdjustment.TrimStart('-').Trim()))) / 100f) * adjustedHeat);
                    }
                }
                else if (heatAdjustment[0] == '+')
                {
                    if (!percentageHeatAdjustA)
                        adjustedHeat += int.Parse(heatAdjustment.TrimStart('+').Trim());
                    else
                    {
                        // Percentage increases round up too: 9 heat with +10% gives ceil(9.9) =
                        // 10.
                        adjustedHeat = (int)Math.Ceiling(((100 + (int.Parse(heatAdjustment.TrimStart('+').Trim()))) / 100f) * adjustedHeat);
                    }
                }
            }
            else if (bonusA.Contains("heat"))
            {
                // The lowercase form is read only when "Heat" is absent, and its flat value is cut
                // at the first 'h' instead.
                if (!percentageHeatAdjustA)
                    heatAdjustment = bonusA.Remove(bonusA.IndexOf('h'));
                else
                    heatAdjustment = bonusA.Remove(bonusA.IndexOf('%'));
                if (heatAdjustment[0] == '-')
                {
                    if (!percentageHeatAdjustA)
                        adjustedHeat -= int.Parse(heatAdjustment.TrimStart('-').Trim());
                    else
                    {
                        adjustedHeat = (int)Math.Ceiling(((100 - (int.Parse(heatAdjustment.TrimStart('-').Trim()))) / 100f) * adjustedHeat);
                    }
                }
                else if (heatAdjustment[0] == '+')
                {
                    if (!percentageHeatAdjustA)
                        adjustedHeat += int.Parse(heatAdjustment.TrimStart('+').Trim());
                    else
                    {
                        adjustedHeat = (int)Math.Ceiling(((100 + (int.Parse(heatAdjustment.TrimStart('+').Trim()))) / 100f) * adjustedHeat);
                    }
                }
            }

            // Label B repeats the same parse on the already adjusted value, so a percentage in B
            // applies to the result of A.
            if (bonusB.Contains("Heat"))
            {
                if (!percentageHeatAdjustB)
                    heatAdjustment = bonusB.Remove(bonusB.IndexOf('H'));
                else
                    heatAdjustment = bonusB.Remove(bonusB.IndexOf('%'));
                if (heatAdjustment[0] == '-')
                {
                    if (!percentageHeatAdjustB)
                        adjustedHeat -= int.Parse(heatAdjustment.TrimStart('-').Trim());
                    else
                    {
                        adjustedHeat = (int)Math.Ceiling(((100 - (int.Parse(heatAdjustment.TrimStart('-').Trim()))) / 100f) * adjustedHeat);
                    }
                }
                else if (heatAdjustment[0] == '+')
                {
                    if (!percentageHeatAdjustB)
                        adjustedHeat += int.Parse(heatAdjustment.TrimStart('+').Trim());
                    else
                    {
                        adjustedHeat = (int)Math.Ceiling(((100 + (int.Parse(heatAdjustment.TrimStart('+').Trim()))) / 100f) * adjustedHeat);
                    }
                }
            }
            else if (bonusB.Contains("heat"))
            {
                if (!percentageHeatAdjustB)
                    heatAdjustment = bonusB.Remove(bonusB.IndexOf('h'));
                else
                    heatAdjustment = bonusB.Remove(bonusB.IndexOf('%'));
                if (heatAdjustment[0] == '-')
                {
                    if (!percentageHeatAdjustB)
                        adjustedHeat -= int.Parse(heatAdjustment.TrimStart('-').Trim());
                    else
                    {
                        adjustedHeat = (int)Math.Ceiling(((100 - (int.Parse(heatAdjustment.TrimStart('-').Trim()))) / 100f) * adjustedHeat);
                    }
                }
                else if (heatAdjustment[0] == '+')
                {
                    if (!percentageHeatAdjustB)
                        adjustedHeat += int.Parse(heatAdjustment.TrimStart('+').Trim());
                    else
                    {
                        adjustedHeat = (int)Math.Ceiling(((100 + (int.Parse(heatAdjustment.TrimStart('+').Trim()))) / 100f) * adjustedHeat);
                    }
                }
            }
            // Labels that mention no heat leave the base unchanged, so a weapon with unrelated
            // bonus labels gets exactly the base passed in.
            return adjustedHeat;
        }

        #endregion StructureAmmoAndWeaponDefinitions
    }
}
