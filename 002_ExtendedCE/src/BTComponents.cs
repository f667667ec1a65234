/*
 * Harmony patches that lay tabletop-style critical-hit, lighting and to-hit rules over BattleTech
 * combat. When stats initialise, the Mech and Vehicle patches add hidden gear components
 * (actuators, engine, gyro, sensors, life support, motive systems). They also record per-unit rule
 * state in MechTTRuleInfo.MechTTStatStore, keyed by uid. During an attack the CheckForCrit prefix
 * raises CheckingForCrit and picks a slot, which the GetComponentInSlot postfix may filter to
 * null, then calls DamageComponent; its prefix turns each gear crit into status effects and
 * counters, and its postfix applies stability floors, knockdowns and engine deaths. The to-hit
 * postfixes and the tooltip prefix add light, TAG, role and missile cluster figures, and
 * CompleteContract undoes the chassis and component changes and empties the stores once a contract
 * is complete.
 */
using BattleTech;
using BattleTech.UI;
using HarmonyLib;
using Localize;
using System;
using System.Collections.Generic;
using System.Linq;
using static Extended_CE.Functionality.TacticalGameChanges;
using BattleTech.UI.TMProWrapper;
using System.Globalization;
using Extended_CE.Functionality;
using BattleTech.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using BattleTech.UI.Tooltips;
using UnityEngine;

namespace Extended_CE
{
    public static class BTComponents
    {
        /// <summary>
        /// Raised by the CheckForCrit prefix and lowered again by its postfix, which Harmony runs
        /// even when the prefix skips the original. While the flag is raised, the
        /// GetComponentInSlot postfix may swap a found component for null. When BEX components are
        /// off, the prefix returns true with the flag still raised, so the vanilla crit code's own
        /// slot lookups are filtered too until the postfix lowers it.
        /// </summary>
        public static bool CheckingForCrit;

        #region Actuator Rules
        // Holds the vast majority of our data for the tt rules
        static ActuatorInfo actuators;
        /// <summary>
        /// Parses MechSettings.json from the mod directory on first read and keeps the result in
        /// actuators, so every later read reuses the same object. If reading or parsing throws,
        /// nothing is cached and the next read tries again. Mech_InitStats reads its
        /// MechsWithoutLeftArmLower, MechsWithoutLeftHand and matching right-side lists to decide
        /// which arm actuators a mech gets.
        /// </summary>
        private static ActuatorInfo Actuators
        {
            get
            {
                if (actuators == null)
                {                 
                    // The file is read only while actuators is still null; a file that parses to
                    // null leaves the field null, and the next read parses it again.
                    string json = File.ReadAllText(Path.Combine(Core.Settings.modDirectory, "MechSettings.json"));
                    actuators = JsonConvert.DeserializeObject<ActuatorInfo>(json);
                }
                return actuators;
            }
        }
        #endregion

        #region Modifier Helpers
        /// <summary>
        /// Illumination to-hit adjustment, zero unless the target is a Mech and the attacker has no
        /// operating searchlight. At dawn or dusk a target at heat 75 or more gives -1; at night
        /// heat 60 gives -1 and heat 120 gives -2, so a target at 130 heat returns -2. With the
        /// light Off neither branch matches and 0 comes back. The value is negative, lowering the
        /// total the same way the GetAllModifiers postfix handles this condition.
        /// </summary>
        public static float IlluminatedModifier(ToHit toHit, AbstractActor attacker, Weapon weapon, ICombatant target, Vector3 attackPos, Vector3 targetPos, LineOfFireLevel lof, MeleeAttackType meleType, bool isCalled)
        {
            float modifier = 0f;
            // Both casts give null for non-mech units; a null attacker cast means no searchlight
            // lookup, a null target cast means no heat check at all.
            Mech attackingMech = attacker as Mech;
            Mech targetMech = target as Mech;
            bool noSearchlight = true;
            if (attackingMech != null)
            {
                // A mech attacker without a store entry is logged, together with the store size,
                // and counted as having no searchlight, so the heat modifier still applies;
                // non-mech attackers skip the lookup and count as unlit too.
                if (MechTTRuleInfo.MechTTStatStore.ContainsKey(attackingMech.uid))
                {
                    noSearchlight = !MechTTRuleInfo.MechTTStatStore[attackingMech.uid].operatingSearchlight;
                }
                else
                {
                    Logger.Log("IlluminatedModifier: MechTTStatStore doesn't have the attacking Mech, UID: " + attackingMech.uid);
                    Logger.Log("IlluminatedModifier: MechTTStatStore count: " + MechTTRuleInfo.MechTTStatStore.Count);
                }
            }

            // CurrentHeat is only read on a Mech, which is why non-mech targets are excluded
            // before any light check.
            if (targetMech != null && noSearchlight)
            {
                // Dawn/dusk has one threshold and night two; the blocks test different light
                // values, so at most one applies per call.
                if (Core.CurrentLight == LightValue.DawnDusk)
                {
                    if (targetMech.CurrentHeat >= 75)
                    {
                        modifier--;
                    }
                }
                if (Core.CurrentLight == LightValue.Night)
                {
                    int heatModifier = 0;
                    // The checks stack: heat 60 to 119 gives -1, 120 or more gives -2, below 60
                    // gives 0.
                    if (targetMech.CurrentHeat >= 60) { heatModifier--; }
                    if (targetMech.CurrentHeat >= 120) { heatModifier--; }
                    modifier += heatModifier;
                }
            }
            return modifier;
        }

        /// <summary>
        /// Returns the accuracy statistic of the arm a mech's weapon sits in, read from
        /// LeftArm.Accuracy or RightArm.Accuracy. Weapons in any other location and non-mech
        /// attackers get 0. The same statistics are also added by the GetSelfArmMountedModifier
        /// postfix and listed as ARM EFFECTS in the firing tooltip.
        /// </summary>
        public static float ArmEffectsModifier(ToHit toHit, AbstractActor attacker, Weapon weapon, ICombatant target, Vector3 attackPos, Vector3 targetPos, LineOfFireLevel lof, MeleeAttackType meleType, bool isCalled)
        {
            float modifier = 0f;
            Mech attackingMech = attacker as Mech;
            if (attackingMech != null)
            {
                // The location comes from the weapon's mechComponentRef, so for a mech attacker
                // the weapon is expected to carry one.
                switch (weapon.mechComponentRef.MountedLocation)
                {
                    case ChassisLocations.LeftArm:
                        modifier = attacker.StatCollection.GetValue<float>("LeftArm.Accuracy");
                        break;
                    case ChassisLocations.RightArm:
                        modifier = attacker.StatCollection.GetValue<float>("RightArm.Accuracy");
                        break;
                }
            }
            return modifier;
        }
        #endregion

        #region GENERIC FUCKING FUNCTIONS
        /// <summary>
        /// Per-unit rule record kept in MechTTStatStore. Mech_InitStats fills the unit-type flags,
        /// the searchlight flag and the AMS and MASC state. The DamageComponent prefix advances the
        /// crit counters, and the DamageComponent postfix, the heat patches and the to-hit code
        /// read them back to decide knockdowns, engine deaths, pilot injury and modifiers.
        /// </summary>
        public class TTRuleInfo
        {
            /// <summary>
            /// QuadMech comes from the mech_quad chassis tag and FakeVee from the fake_vehicle mech
            /// tag. Both make OnLocationDestroyed skip its arm rules, and FakeVee also keeps the
            /// no-components centre torso filter in GetComponentInSlot from applying.
            /// </summary>
            public bool QuadMech = false, FakeVee = false;
            /// <summary>
            /// EngineCrits is the running total compared with Core.Settings.EngineCritsToKill; the
            /// per-torso counters record how many slots of the engine part in that torso were hit
            /// and set the chance that a repeat crit there is ignored.
            /// </summary>
            public int EngineCrits = 0, EngineCenterCrits = 0, EngineLeftCrits = 0, EngineRightCrits = 0;
            /// <summary>
            /// Raised on every hip crit regardless of applyEffects; for quads the count picks the
            /// two-hip and four-hip effects, and a count of zero removes the stood-up modifier.
            /// </summary>
            public int HipCrits = 0;
            /// <summary>
            /// Set by the first destroyed-gyro crit in the DamageComponent postfix; after that the
            /// gyro crit-ignore roll and the destroyed-gyro knockdown are no longer attempted.
            /// </summary>
            public bool GyroDestroyed = false;
            /// <summary>
            /// Set when the life support gear takes a crit with effects applied; the heat patches
            /// then injure the pilot on overheat, and on shutdown when the game constants do not
            /// already injure on shutdown.
            /// </summary>
            public bool LifeSupportCrit = false;
            /// <summary>
            /// Starts true for chassis carrying a mech_quirk_searchlight tag and is cleared once no
            /// functional Gear_Quirk_Searchlight_CE remains; while true, shots from this unit
            /// ignore the heat illumination modifier.
            /// </summary>
            public bool operatingSearchlight = false;

            /// <summary>
            /// OperatingAMS counts functional Gear_AMS components found at init and drops by one
            /// for each AMS crit that reaches the prefix's default case; the tooltip treats the
            /// target as defended while AMSUsedThisTurn is below it.
            /// </summary>
            public int OperatingAMS, AMSUsedThisTurn = 0;
            public bool AMSFired = false;

            public bool OperatingMASC = false, MASCUsedLastTurn = false;
            public int MASCTurnsUsedStep = 1;

            public int ExternalHeatTracker = 0;
            public float PreviousTurnMoveMalus = 0;
        }
        #endregion

        #region TT Stat Store
        /// <summary>
        /// Static holder for the rule records of the units in the current contract. Mechs always
        /// get an entry in their InitStats postfix, vehicles only when they carry a functional AMS.
        /// Some readers check ContainsKey and log on a miss, others index directly and so need the
        /// entry to exist. CompleteContract empties the store.
        /// </summary>
        public static class MechTTRuleInfo
        {
            public static Dictionary<string, TTRuleInfo> MechTTStatStore = new Dictionary<string, TTRuleInfo>();
        }
        #endregion

        /// <summary>
        /// While BEX components are in use, this replaces the vanilla minimum stability
        /// calculation. The floor then comes only from damaged hip and gyro gear.
        /// </summary>
        [HarmonyPatch(typeof(Mech), "UpdateMinStability")]
        public static class Mech_UpdateMinStability_Patch
        {
            /// <summary>
            /// Builds the floor from scratch on each call. Let c be
            /// LocationDestroyedPermanentStabilityLoss × MaxStability. Each non-functional hip adds
            /// c, a penalized gyro adds c, and a destroyed gyro adds 2c, so a destroyed gyro plus
            /// one critted hip gives 3c. The stat is written with StatOperation.Set, so repeated
            /// calls do not pile up. The prefix returns false, so the original never runs when
            /// components are on.
            /// </summary>
            private static bool Prefix(Mech __instance, WeaponHitInfo hitInfo)
            {
                if (!Core.UsingComponents()) { return true; }
                else
                {
                    float minStability = 0f;
                    foreach (MechComponent mechComponent in __instance.allComponents)
                    {
                        // Hips are matched by exact id, so this counts both the leg hips and the
                        // hips a quad carries in its front legs.
                        if (mechComponent.Description.Id == "Gear_BEX_Hip")
                        {
                            if (mechComponent.DamageLevel != ComponentDamageLevel.Functional)
                            {
                                minStability += __instance.Combat.Constants.PilotingConstants.LocationDestroyedPermanentStabilityLoss * __instance.MaxStability;
                            }
                        }
                        // Both gyro ids count alike; the nested check adds the second share only
                        // at Destroyed.
                        if (mechComponent.Description.Id == "Gear_BEX_Gyro" || mechComponent.Description.Id == "Gear_BEX_Gyro_Compact")
                        {
                            if (mechComponent.DamageLevel != ComponentDamageLevel.Functional)
                            {
                                minStability += __instance.Combat.Constants.PilotingConstants.LocationDestroyedPermanentStabilityLoss * __instance.MaxStability;
                                if (mechComponent.DamageLevel == ComponentDamageLevel.Destroyed)
                                {
                                    minStability += __instance.Combat.Constants.PilotingConstants.LocationDestroyedPermanentStabilityLoss * __instance.MaxStability;
                                }
                            }
                        }
                    }
                    // The hit's attacker id and stack item uid are recorded as the source of the
                    // stat change.
                    __instance.StatCollection.ModifyStat<float>(hitInfo.attackerId, hitInfo.stackItemUID, "MinStability", StatCollection.StatOperation.Set, minStability, -1, true);
                    // If current stability sits below the new floor, Traverse lifts the private
                    // _stability property up to MinStability, so stability is never below the
                    // floor after the floor rises.
                    if (Traverse.Create(__instance).Property("_stability").GetValue<float>() < __instance.MinStability)
                    {
                        Traverse.Create(__instance).Property("_stability").SetValue(__instance.MinStability);
                    }
                    // The message is published even when stability did not move, so listeners
                    // refresh after every recalculation.
                    __instance.Combat.MessageCenter.PublishMessage(new StabilityChangedMessage(__instance.GUID));
                    return false;
                }
            }
        }

        /// <summary>
        /// Keeps the text breakdown of the to-hit modifiers in step with the ToHit_GetAllModifiers
        /// postfix by appending the same tracer and heat-illumination adjustments as text entries.
        /// </summary>
        [HarmonyPatch(typeof(ToHit), "GetAllModifiersDescription")]
        public static class ToHit_GetAllModifiersDescription_Patch
        {
            /// <summary>
            /// Stores the attack position in RunRules.firingPosition before the description is
            /// built, so code reading that static during this call sees the position being
            /// described.
            /// </summary>
            private static void Prefix(Vector3 attackPosition)
            {
                RunRules.firingPosition = attackPosition;
            }



            /// <summary>
            /// Adds entries only when the light is not Off. Tracer ammo adds a fixed -1. Heat
            /// illumination adds -1 at dawn/dusk for targets at 75+ heat. In every other lit state
            /// it adds -1 at 60+ heat and -2 at 120+. A mech attacker is looked up in the store by
            /// index, so it needs an entry.
            /// </summary>
            private static void Postfix(ref string __result, AbstractActor attacker, Weapon weapon, ICombatant target)
            {
                Mech attackingMech = attacker as Mech;
                Mech targetMech = target as Mech;
                // apply target lights effect on the shooter modifier
                if (Core.CurrentLight != LightValue.Off)
                {
                    // These effects stack.  So we should see if we have several effects stacking.
                    // from Illuminated does not affect an attack if the attacker is using a searchlight or holding a flashlight
                    if (weapon.StatCollection.GetStatistic("Tracer").Value<bool>())
                    {
                        // GetStatistic("Tracer") depends on the Weapon_InitStats postfix having
                        // added that statistic to every weapon. The {1:+#;-#} format keeps the
                        // sign, so the entry reads "TRACER AMMO -1; ".
                        __result = string.Format("{0}TRACER AMMO {1:+#;-#}; ", __result, -1);
                    }

                    if (targetMech != null && ((attackingMech == null) || !MechTTRuleInfo.MechTTStatStore[attackingMech.uid].operatingSearchlight))
                    {
                        if (Core.CurrentLight == LightValue.DawnDusk)
                        {
                            if (targetMech.CurrentHeat >= 75)
                            {
                                __result = string.Format("{0}HEAT ILLUMINATED {1:+#;-#}; ", __result, -1);
                            }
                        }
                        else
                        {
                            int modifier = 0;
                            if (targetMech.CurrentHeat >= 60) { modifier--; }
                            // The heat entry is added only when at least one threshold was met; a
                            // 60-heat target shows "HEAT ILLUMINATED -1; ".
                            if (targetMech.CurrentHeat >= 120) { modifier--; }
                            if (modifier < 0) { __result = string.Format("{0}HEAT ILLUMINATED {1:+#;-#}; ", __result, modifier); }
                        }
                    }
                }
            }

        }

        #region TT to Hit Rolls
        /// <summary>
        /// Adds the tabletop adjustments to the final to-hit total after vanilla has summed its
        /// modifiers. Light, TAG and role adjustments come first and the non-negative clamp last. A
        /// bonus can therefore pull the total down to zero, but not below it unless the constants
        /// allow negative totals.
        /// </summary>
        [HarmonyPatch(typeof(ToHit), "GetAllModifiers")]
        public static class ToHit_GetAllModifiers
        {
            /// <summary>
            /// Same firing-position capture as the description patch, so both calls leave
            /// RunRules.firingPosition at the position being evaluated.
            /// </summary>
            private static void Prefix(Vector3 attackPosition)
            {
                RunRules.firingPosition = attackPosition;
            }

            /// <summary>
            /// Worked example: a vanilla total of 4 at night, with tracer ammo, gives 3. A target
            /// at heat 70 takes it to 2, and an ambusher that has not fired yet takes it to 0. Any
            /// exception is logged and swallowed, so __result keeps whatever adjustments were made
            /// before the throw. ___combat is ToHit's private combat field, injected by Harmony.
            /// </summary>
            private static void Postfix(ToHit __instance, ref float __result, ref CombatGameState ___combat, AbstractActor attacker, Weapon weapon, ICombatant target, LineOfFireLevel lofLevel)
            {
                try
                {
                    // Role bonuses depend on the attacker type: mechs need RoleBonusesMechs,
                    // vehicles need RoleBonusesVehicles, and other unit types never get them.
                    bool UsingRoleBonuses = ((Core.Settings.RoleBonusesMechs && attacker.UnitType == UnitType.Mech) || (Core.Settings.RoleBonusesVehicles && attacker.UnitType == UnitType.Vehicle));
                    AbstractActor targetAsActor = target as AbstractActor;
                    Mech attackingMech = attacker as Mech;
                    Mech targetMech = target as Mech;
                    // apply target lights effect on the shooter modifier
                    if (Core.CurrentLight != LightValue.Off)
                    {
                        // these effects stack.  So we should see if we have several effects stacking.
                        // from Illuminated does not affect an attack if the attacker is using a searchlight or holding a flashlight
                        if (weapon.StatCollection.GetStatistic("Tracer").Value<bool>())
                        {
                            __result = __result - 1;
                        }

                        // Heat illumination applies only to mech targets, because it reads
                        // CurrentHeat. A mech attacker without a store entry is logged and counted
                        // as unlit.
                        if (targetMech != null)
                        {
                            bool noSearchlight = true;
                            if (attackingMech != null)
                            {
                                if (MechTTRuleInfo.MechTTStatStore.ContainsKey(attackingMech.uid))
                                {
                                    noSearchlight = !MechTTRuleInfo.MechTTStatStore[attackingMech.uid].operatingSearchlight;
                                }
                                else 
                                { 
                                    Logger.Log("ToHit_GetAllModifiers: MechTTStatStore doesn't have the attacking Mech, UID: " + attackingMech.uid);
                                    Logger.Log("ToHit_GetAllModifiers: MechTTStatStore count: " + MechTTRuleInfo.MechTTStatStore.Count);
                                }
                            }

                            if (noSearchlight)
                            {
                                if (Core.CurrentLight == LightValue.DawnDusk)
                                {
                                    if (targetMech.CurrentHeat >= 75)
                                    {
                                        __result = __result - 1;
                                    }
                                }
                                else
                                {
                                    // Every lit state other than dawn/dusk uses the night
                                    // thresholds: 60+ heat gives -1 and 120+ gives -2.
                                    int modifier = 0;
                                    if (targetMech.CurrentHeat >= 60) { modifier--; }
                                    if (targetMech.CurrentHeat >= 120) { modifier--; }
                                    __result = __result + modifier;
                                }
                            }
                        }
                    }

                    bool unitHasTag = false;
                    // unitHasTag is true when any effect on the target has an id containing
                    // TagStatusBarEffect; it gates the tabletop missile adjustments below.
                    List<Effect> allEffectsTargetingWithTag = ___combat.EffectManager.GetAllEffectsTargeting(target);
                    if (allEffectsTargetingWithTag.Count > 0)
                    {
                        foreach (Effect effect in allEffectsTargetingWithTag)
                        {
                            if (effect.EffectData.Description.Id.Contains("TagStatusBarEffect"))
                            {
                                unitHasTag = true;
                            }
                        }
                    }

                    // TabletopWeapons
                    if (Core.Settings.TabletopWeapons)
                    {
                        // The tabletop TAG rules touch only missile weapons fired at a tagged
                        // target.
                        if (weapon.Type == WeaponType.Missile)
                        {
                            if (unitHasTag)
                            {
                                // The indirect modifier is requested as indirect fire when line of
                                // fire is below LOFObstructed and the weapon can fire indirectly;
                                // its value decides both branches below.
                                float indirectModifier = __instance.GetIndirectModifier(attacker, lofLevel < LineOfFireLevel.LOFObstructed && weapon.IndirectFireCapable);

                                bool unitHasNARC = false;
                                // NARC and stealth suppression are found by substring matches on
                                // the ids of effects targeting the unit, in the same way as the
                                // TAG check.
                                List<Effect> enemyEffectsWithNARCTag = ___combat.EffectManager.GetAllEffectsTargeting(target);
                                if (enemyEffectsWithNARCTag.Count > 0)
                                {
                                    foreach (Effect effect in enemyEffectsWithNARCTag)
                                    {
                                        if (effect.EffectData.Description.Id.Contains("StatusEffect-NARC"))
                                        {
                                            unitHasNARC = true;
                                        }
                                    }
                                }

                                // check for stealth armor
                                bool hasStealthSuppression = false;
                                List<Effect> allEffectsTargetingWithHasStealthSuppression = ___combat.EffectManager.GetAllEffectsTargeting(target);
                                if (allEffectsTargetingWithHasStealthSuppression.Count > 0)
                                {
                                    foreach (Effect effect in allEffectsTargetingWithHasStealthSuppression)
                                    {
                                        if (effect.EffectData.Description.Id.Contains("ECMStealth_GhostEffect_Allies"))
                                        {
                                            hasStealthSuppression = true;
                                        }
                                    }
                                }

                                // TT
                                if (weapon.weaponDef.ComponentTags.Contains("component_usestag") && (!unitHasNARC || hasStealthSuppression)) // narc allows it to apply, except against stealth vehicles
                                {
                                    // For TAG-guided missiles (tagged component_usestag), the
                                    // target speed and indirect modifiers are subtracted back out,
                                    // which cancels them from the total. NARC on the target blocks
                                    // this unless stealth suppression is present. Example: a speed
                                    // modifier of 2 and an indirect modifier of 1 on a total of 6
                                    // leave 3.
                                    __result = __result - __instance.GetTargetSpeedModifier(target, weapon);
                                    __result = __result - indirectModifier;
                                }
                                else
                                {
                                    // Other missiles at a tagged target take one point off only
                                    // when the indirect modifier is positive.
                                    if (indirectModifier > 0)
                                    {
                                        __result = __result - 1;
                                    }
                                }
                            }
                        }
                    }

                    // UnitRoles bonus stuff
                    if (UsingRoleBonuses)
                    {
                        // UnitRoleStore and AmbushersYetToFire come from TacticalGameChanges;
                        // attackers without a stored role get nothing. Ambusher gets -2 while
                        // still listed as yet to fire. Scout gets -1 only against a target whose
                        // stored role is also Scout. Striker gets -1 against vehicles, turrets and
                        // buildings.
                        if (UnitRoleStore.ContainsKey(attacker.uid))
                        {
                            switch (UnitRoleStore[attacker.uid])
                            {
                                case UnitRole.Ambusher:
                                    if (AmbushersYetToFire.Contains(attacker.uid)) { __result = __result - 2; }
                                    break;
                                case UnitRole.Scout:
                                    if (targetAsActor != null && UnitRoleStore.ContainsKey(targetAsActor.uid) && UnitRoleStore[targetAsActor.uid] == UnitRole.Scout) { __result = __result - 1; }
                                    break;
                                case UnitRole.Striker:
                                    if (target is Vehicle || target is Turret || target is BattleTech.Building) { __result = __result - 1; }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                    // Negative totals are clamped to 0 unless the combat constants allow a total
                    // negative modifier. The clamp runs after every bonus, so it sees the final
                    // value.
                    if (__result < 0f && !___combat.Constants.ResolutionConstants.AllowTotalNegativeModifier)
                    {
                        __result = 0;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }
        #endregion
        #region TT Tooltip
        // Rebuilds the firing tooltip with the TT modifiers, including missile cluster modifiers
        public static class CombatHUDWeaponSlot_UpdateToolTipsFiring
        {
            /// <summary>
            /// Rebuilds a weapon slot's firing tooltip and returns false, so the vanilla builder
            /// does not run. BasicModifierInt is the full GetAllModifiers total, which already
            /// includes the postfix above. Each detail line comes from a separate ToHit getter and
            /// is passed to the private AddToolTipDetail through Traverse. ___modifier, the slot's
            /// private field, is overwritten before each line. With TabletopWeapons on, missile and
            /// cluster percentages are also added to DebuffStrings.
            /// </summary>
            public static bool CombatHUDWeaponSlot_UpdateToolTipsFiring_Prefix(CombatHUDWeaponSlot __instance, CombatGameState ___Combat, CombatHUD ___HUD, ref int ___modifier, Weapon ___displayedWeapon, ICombatant target)
            {
                bool UsingRoleBonuses = ((Core.Settings.RoleBonusesMechs && ___HUD.SelectedActor.UnitType == UnitType.Mech) || (Core.Settings.RoleBonusesVehicles && ___HUD.SelectedActor.UnitType == UnitType.Vehicle));
                // The active selection state's preview position is used as the attack position,
                // both for RunRules.firingPosition and for every range, height and terrain lookup
                // below.
                RunRules.firingPosition = ___HUD.SelectionHandler.ActiveState.PreviewPos;
                bool insideMinRange = false;
                AbstractActor targetAsActor = target as AbstractActor;
                // Line of fire comes from the firing preview for this target, and the melee flag
                // from the selection type; both are reused by several getters.
                LineOfFireLevel lof = ___HUD.SelectionHandler.ActiveState.FiringPreview.GetPreviewInfo(targetAsActor).LOFLevel;
                bool isMelee = ___HUD.SelectionHandler.ActiveState.SelectionType == SelectionType.MeleeAttack;

                __instance.ToolTipHoverElement.BasicModifierInt = (int)___Combat.ToHit.GetAllModifiers(___HUD.SelectedActor, ___displayedWeapon, target, ___HUD.SelectionHandler.ActiveState.PreviewPos, target.TargetPosition, lof, isMelee);
                // The range modifier is computed once and then labelled by the distance band it
                // falls in. Bands are tested in order with strict less-than: with MinRange 90 and
                // ShortRange 270, a distance of 200 is SHORT RANGE and exactly 270 goes on to the
                // medium check. insideMinRange is kept for the ELRM rule further down.
                ___modifier = (int)___Combat.ToHit.GetRangeModifier(___displayedWeapon, ___HUD.SelectionHandler.ActiveState.PreviewPos, target.TargetPosition);

                float distance = Vector3.Distance(___HUD.SelectionHandler.ActiveState.PreviewPos, target.TargetPosition);
                if (distance < ___displayedWeapon.MinRange) { insideMinRange = true; Traverse.Create(__instance).Method("AddToolTipDetail", "MIN RANGE", ___modifier).GetValue(); }
                else if (distance < ___displayedWeapon.ShortRange) { Traverse.Create(__instance).Method("AddToolTipDetail", "SHORT RANGE", ___modifier).GetValue(); }
                else if (distance < ___displayedWeapon.MediumRange) { Traverse.Create(__instance).Method("AddToolTipDetail", "MEDIUM RANGE", ___modifier).GetValue(); }
                else if (distance < ___displayedWeapon.LongRange) { Traverse.Create(__instance).Method("AddToolTipDetail", "LONG RANGE", ___modifier).GetValue(); }
                else if (distance < ___displayedWeapon.MaxRange) { Traverse.Create(__instance).Method("AddToolTipDetail", "MAX RANGE", ___modifier).GetValue(); }
                else { Traverse.Create(__instance).Method("AddToolTipDetail", "OUT OF RANGE", ___modifier).GetValue(); }

                // Cover and the getters that follow each overwrite ___modifier and add one line;
                // the vanilla AddToolTipDetail decides how a zero value is shown.
                ___modifier = (int)___Combat.ToHit.GetCoverModifier(___HUD.SelectedActor, target, lof);
                Traverse.Create(__instance).Method("AddToolTipDetail", "OBSTRUCTED", ___modifier).GetValue();

                ___modifier = (int)___Combat.ToHit.GetSelfSpeedModifier(___displayedWeapon.parent);
                // A negative self-speed modifier is labelled ROLE SNIPER when role bonuses are
                // active for the selected unit's type; otherwise the same value is shown as MOVED
                // SELF.
                if (UsingRoleBonuses && ___modifier < 0)
                    Traverse.Create(__instance).Method("AddToolTipDetail", "ROLE SNIPER", ___modifier).GetValue();
                else Traverse.Create(__instance).Method("AddToolTipDetail", "MOVED SELF", ___modifier).GetValue();

                ___modifier = (int)___Combat.ToHit.GetSelfSprintedModifier(___displayedWeapon.parent);
                Traverse.Create(__instance).Method("AddToolTipDetail", "SPRINTED", ___modifier).GetValue();

                ___modifier = (int)___Combat.ToHit.GetSelfArmMountedModifier(___displayedWeapon);
                Traverse.Create(__instance).Method("AddToolTipDetail", "WEAPON MOUNT", ___modifier).GetValue();

                ___modifier = (int)___Combat.ToHit.GetStoodUpModifier(___displayedWeapon.parent);
                Traverse.Create(__instance).Method("AddToolTipDetail", "STOOD UP", ___modifier).GetValue();

                ___modifier = (int)___Combat.ToHit.GetHeightModifier(___HUD.SelectionHandler.ActiveState.PreviewPos.y, target.TargetPosition.y);
                Traverse.Create(__instance).Method("AddToolTipDetail", "HEIGHT DIFF", ___modifier).GetValue();

                ___modifier = (int)___Combat.ToHit.GetHeatModifier(___displayedWeapon.parent);
                Traverse.Create(__instance).Method("AddToolTipDetail", "HEAT", ___modifier).GetValue();

                // Terrain lines need an actor target. Each line is added only when the attacker or
                // the target occupies a design mask, and it is named after that mask.
                if (targetAsActor != null)
                {
                    if (___displayedWeapon.parent.occupiedDesignMask != null)
                    {
                        ___modifier = (int)___Combat.ToHit.GetSelfTerrainModifier(___HUD.SelectionHandler.ActiveState.PreviewPos, false);
                        Traverse.Create(__instance).Method("AddToolTipDetail", Strings.T("FROM {0}", ___displayedWeapon.parent.occupiedDesignMask.Description.Name), ___modifier).GetValue();
                    }
                    if (targetAsActor.occupiedDesignMask != null)
                    {
                        ___modifier = (int)___Combat.ToHit.GetTargetTerrainModifier(target, target.CurrentPosition, false);
                        Traverse.Create(__instance).Method("AddToolTipDetail", Strings.T("INTO {0}", targetAsActor.occupiedDesignMask.Description.Name), ___modifier).GetValue();
                    }
                }

                // tagReplacesModifiers hides the TARGET MOVED and INDIRECT FIRE lines when TAG
                // guidance applies. The tooltip detects TAG through effect ids containing
                // StatusEffect-TAG.
                bool tagReplacesModifiers = false;
                bool unitHasTag = false;
                List<Effect> allEffectsTargetingWithTag = ___Combat.EffectManager.GetAllEffectsTargeting(target);
                if (allEffectsTargetingWithTag.Count > 0)
                {
                    foreach (Effect effect in allEffectsTargetingWithTag)
                    {
                        if (effect.EffectData.Description.Id.Contains("StatusEffect-TAG"))
                        {
                            unitHasTag = true;
                        }
                    }
                }

                bool unitHasNARC = false, hasStealthSuppression = false;
                // NARC and stealth suppression are looked for only when the weapon is a flamer or
                // a missile. NARC is searched only when no stealth suppression was found, so
                // against a stealth-suppressed target unitHasNARC stays false and no NARC variant
                // can be picked.
                if (___displayedWeapon.Type == WeaponType.Flamer || ___displayedWeapon.Type == WeaponType.Missile)
                {
                    // check for stealth armor
                    List<Effect> allEffectsTargetingWithHasStealthSuppression = ___Combat.EffectManager.GetAllEffectsTargeting(target);
                    if (allEffectsTargetingWithHasStealthSuppression.Count > 0)
                    {
                        foreach (Effect effect in allEffectsTargetingWithHasStealthSuppression)
                        {
                            if (effect.EffectData.Description.Id.Contains("ECMStealth_GhostEffect_Allies"))
                            {
                                hasStealthSuppression = true;
                            }
                        }
                    }

                    if (!hasStealthSuppression)
                    {
                        List<Effect> enemyEffectsWithNARCTag = ___Combat.EffectManager.GetAllEffectsTargeting(target);
                        if (enemyEffectsWithNARCTag.Count > 0)
                        {
                            foreach (Effect effect in enemyEffectsWithNARCTag)
                            {
                                if (effect.EffectData.Description.Id.Contains("StatusEffect-NARC"))
                                {
                                    unitHasNARC = true;
                                }
                            }
                        }
                    }
                }

                // TAG removes target movement and indirect fire modifiers for TAG-guided missiles
                if (Core.Settings.TabletopWeapons && unitHasTag && !unitHasNARC && ___displayedWeapon.Type == WeaponType.Missile && ___displayedWeapon.weaponDef.ComponentTags.Contains("component_usestag"))
                {
                    // TAG takes over only for tabletop missile weapons tagged component_usestag,
                    // fired at a target that is tagged and not NARCed.
                    tagReplacesModifiers = true;
                }
                if (!tagReplacesModifiers)
                {
                    // Without TAG guidance the target's movement modifier is listed as usual.
                    ___modifier = (int)___Combat.ToHit.GetTargetSpeedModifier(target, ___displayedWeapon);
                    Traverse.Create(__instance).Method("AddToolTipDetail", "TARGET MOVED", ___modifier).GetValue();
                }

                // The location and weapon damage lines come from MechStructureRules; the location
                // label uses the abbreviated chassis location of the weapon.
                ___modifier = (int)MechStructureRules.GetToHitModifierLocationDamage((Mech)___displayedWeapon.parent, ___displayedWeapon);
                Traverse.Create(__instance).Method("AddToolTipDetail", Strings.T("{0} DAMAGED", Mech.GetAbbreviatedChassisLocation((ChassisLocations)___displayedWeapon.Location)), ___modifier).GetValue();

                ___modifier = (int)MechStructureRules.GetToHitModifierWeaponDamage((Mech)___displayedWeapon.parent, ___displayedWeapon);
                Traverse.Create(__instance).Method("AddToolTipDetail", "WEAPON DAMAGED", ___modifier).GetValue();

                // Target size, shutdown, prone and weapon accuracy lines use their vanilla getters
                // unchanged.
                ___modifier = (int)___Combat.ToHit.GetTargetSizeModifier(target);
                Traverse.Create(__instance).Method("AddToolTipDetail", "TARGET SIZE", ___modifier).GetValue();

                ___modifier = (int)___Combat.ToHit.GetTargetShutdownModifier(target, false);
                Traverse.Create(__instance).Method("AddToolTipDetail", "TARGET SHUTDOWN", ___modifier).GetValue();

                ___modifier = (int)___Combat.ToHit.GetTargetProneModifier(target, false);
                Traverse.Create(__instance).Method("AddToolTipDetail", "TARGET PRONE", ___modifier).GetValue();

                ___modifier = (int)___Combat.ToHit.GetWeaponAccuracyModifier(___HUD.SelectedActor, ___displayedWeapon);
                Traverse.Create(__instance).Method("AddToolTipDetail", "WEAPON ACCURACY", ___modifier).GetValue();

                ___modifier = (int)___Combat.ToHit.GetAttackerAccuracyModifier(___HUD.SelectedActor);
                // A positive attacker accuracy value is shown as SENSORS IMPAIRED, and anything
                // else, including 0, as INSPIRED.
                if (___modifier > 0)
                {
                    Traverse.Create(__instance).Method("AddToolTipDetail", "SENSORS IMPAIRED", ___modifier).GetValue();
                }
                else
                {
                    Traverse.Create(__instance).Method("AddToolTipDetail", "INSPIRED", ___modifier).GetValue();
                }

                ___modifier = (int)___Combat.ToHit.GetEnemyEffectModifier(target, ___displayedWeapon);
                Traverse.Create(__instance).Method("AddToolTipDetail", "ENEMY EFFECTS", ___modifier).GetValue();

                ___modifier = (int)___Combat.ToHit.GetRefireModifier(___displayedWeapon);
                Traverse.Create(__instance).Method("AddToolTipDetail", "REFIRE", ___modifier).GetValue();

                // The SENSOR LOCK line is given the same indirect test that isIndirectFire stores
                // just below.
                ___modifier = (int)___Combat.ToHit.GetTargetDirectFireModifier(target, (lof < LineOfFireLevel.LOFObstructed && ___displayedWeapon.IndirectFireCapable));
                Traverse.Create(__instance).Method("AddToolTipDetail", "SENSOR LOCK", ___modifier).GetValue();

                // Stored for the INDIRECT FIRE line, the TAG line and the Artemis check on
                // long-range missiles.
                bool isIndirectFire = (lof < LineOfFireLevel.LOFObstructed && ___displayedWeapon.IndirectFireCapable);
                if (!tagReplacesModifiers)
                {
                    ___modifier = (int)___Combat.ToHit.GetIndirectModifier(___displayedWeapon.parent, isIndirectFire);
                    Traverse.Create(__instance).Method("AddToolTipDetail", "INDIRECT FIRE", ___modifier).GetValue();
                    // A fixed TAG -1 line is added for indirect shots at a tagged target when TAG
                    // has not already replaced the modifiers.
                    if (unitHasTag && isIndirectFire)
                    {
                        Traverse.Create(__instance).Method("AddToolTipDetail", "TAG", -1).GetValue();
                    }
                }

                // The morale line is labelled with the name from the combat UI constants.
                ___modifier = (int)___Combat.ToHit.GetMoraleAttackModifier(target, isMelee);
                Traverse.Create(__instance).Method("AddToolTipDetail", ___Combat.Constants.CombatUIConstants.MoraleAttackDescription.Name, ___modifier).GetValue();

                // arm accuracy
                AbstractActor actor = __instance.DisplayedWeapon.parent;
                // Arm accuracy is shown only when the stat for the weapon's arm is non-zero. The
                // float is truncated to an int for the line, so 1.5 shows as 1.
                float armAccMod = 0f;
                switch (__instance.DisplayedWeapon.mechComponentRef.MountedLocation)
                {
                    case ChassisLocations.LeftArm:
                        armAccMod = actor.StatCollection.GetValue<float>("LeftArm.Accuracy");
                        if (armAccMod != 0) { Traverse.Create(__instance).Method("AddToolTipDetail", "ARM EFFECTS", (int)armAccMod).GetValue(); }
                        break;
                    case ChassisLocations.RightArm:
                        armAccMod = actor.StatCollection.GetValue<float>("RightArm.Accuracy");
                        if (armAccMod != 0) { Traverse.Create(__instance).Method("AddToolTipDetail", "ARM EFFECTS", (int)armAccMod).GetValue(); }
                        break;
                }

                // Tracers 
                if (Core.CurrentLight != LightValue.Off)
                {
                    // these effects stack.  So we should see if we have several effects stacking.
                    // from Illuminated does not affect an attack if the attacker is using a searchlight or holding a flashlight
                    if (___displayedWeapon.StatCollection.GetStatistic("Tracer").Value<bool>())
                    {
                        // Tracer ammo always shows -1 in any lit state.
                        Traverse.Create(__instance).Method("AddToolTipDetail", "TRACER AMMO", -1).GetValue();
                    }

                    // The attacker here is the displayed weapon's parent. A mech attacker is
                    // looked up in the store by index. Only DawnDusk and Night produce a heat line
                    // in this tooltip.
                    Mech attackingMech = actor as Mech;
                    Mech targetMech = target as Mech;
                    if (targetMech != null && (attackingMech == null || !MechTTRuleInfo.MechTTStatStore[attackingMech.uid].operatingSearchlight))
                    {
                        if (Core.CurrentLight == LightValue.DawnDusk)
                        {
                            if (targetMech.CurrentHeat >= 75)
                            {
                                Traverse.Create(__instance).Method("AddToolTipDetail", "HEAT ILLUMINATED", -1).GetValue();
                            }
                        }
                        if (Core.CurrentLight == LightValue.Night)
                        {
                            int modifier = 0;
                            if (targetMech.CurrentHeat >= 60) { modifier--; }
                            if (targetMech.CurrentHeat >= 120) { modifier--; }
                            // As in the to-hit code, heat 60 gives -1 and 120 gives -2; no line is
                            // shown below 60.
                            if (modifier < 0) { Traverse.Create(__instance).Method("AddToolTipDetail", "HEAT ILLUMINATED", modifier).GetValue(); }
                        }
                    }
                }

                //UnitRole bonus stuff
                if (UsingRoleBonuses)
                {
                    // The role lines use the same conditions as the GetAllModifiers role bonuses:
                    // ROLE SCOUT -1, ROLE STRIKER -1 and ROLE AMBUSHER -2.
                    if (UnitRoleStore.ContainsKey(___HUD.SelectedActor.uid))
                    {
                        switch (UnitRoleStore[___HUD.SelectedActor.uid])
                        {
                            case UnitRole.Scout:
                                if (targetAsActor != null && UnitRoleStore.ContainsKey(targetAsActor.uid) && UnitRoleStore[targetAsActor.uid] == UnitRole.Scout) { Traverse.Create(__instance).Method("AddToolTipDetail", "ROLE SCOUT", -1).GetValue(); }
                                break;
                            case UnitRole.Striker:
                                if (target is Vehicle || target is Turret || target is BattleTech.Building) { Traverse.Create(__instance).Method("AddToolTipDetail", "ROLE STRIKER", -1).GetValue(); }
                                break;
                            case UnitRole.Ambusher:
                                if (AmbushersYetToFire.Contains(___HUD.SelectedActor.uid)) { Traverse.Create(__instance).Method("AddToolTipDetail", "ROLE AMBUSHER", -2).GetValue(); }
                                break;
                            default:
                                break;
                        }
                    }
                }

                // Tabletop cluster section. Each DebuffStrings entry is a percentage, usually
                // Mathf.Round(cluster value × 100 + gunnery bonus). The cluster values come from
                // TTWeaponRanges fields and are picked by weapon subtype, component tags, target
                // AMS, NARC and stealth state.
                if (Core.Settings.TabletopWeapons)
                {
                    // When no pilot is returned, all three gunnery bonuses stay 0.
                    Pilot pilot = actor.GetPilot();

                    bool hasAMS = false;
                    float gunneryHeatSRMMod = 0;
                    float gunneryHeatLRMMod = 0;
                    float gunneryRapidFireMod = 0;
                    // Pilot stuff
                    if (pilot != null)
                    {
                        int pilotGunnery = pilot.Gunnery;

                        // Each bonus adds its step size once for every listed step the pilot's
                        // gunnery reaches. With steps [4, 6, 8], step size 5 and gunnery 7, two
                        // steps pass and the bonus is 10, added as percentage points to the
                        // rounded figure.
                        foreach (int step in Core.Settings.TTSRMBonusSteps) { if (!(pilotGunnery < step)) { gunneryHeatSRMMod += Core.Settings.TTSRMStepSize; } }
                        foreach (int step in Core.Settings.TTLRMBonusSteps) { if (!(pilotGunnery < step)) { gunneryHeatLRMMod += Core.Settings.TTLRMStepSize; } }
                        foreach (int step in Core.Settings.TTRFBonusSteps) { if (!(pilotGunnery < step)) { gunneryRapidFireMod += Core.Settings.TTRFStepSize; } }
                    }

                    // AMS
                    if (targetAsActor != null && MechTTRuleInfo.MechTTStatStore.ContainsKey(targetAsActor.uid))
                    {
                        if (MechTTRuleInfo.MechTTStatStore[targetAsActor.uid].AMSUsedThisTurn < MechTTRuleInfo.MechTTStatStore[targetAsActor.uid].OperatingAMS)
                        {
                            if (!___displayedWeapon.weaponDef.ComponentTags.Contains("component_arrowiv")) { hasAMS = true; }
                        }
                    }

                    // Missiles
                    switch (___displayedWeapon.WeaponSubType)
                    {
                        case WeaponSubType.NARC:
                            if (hasAMS)
                            {
                                // NARC launchers show a flat 50% line, and only against an
                                // AMS-defended target.
                                __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "NARC AMS MOD", 50));
                            }
                            break;
                        case WeaponSubType.UAC2:
                        case WeaponSubType.UAC5:
                        case WeaponSubType.UAC10:
                        case WeaponSubType.UAC20:
                            // Ultra autocannons scale with shots per firing. One shot shows
                            // nothing; two to four shots use clusterModTwo, clusterModThree or
                            // clusterModFour; any other count uses clusterMod. Example:
                            // clusterModTwo 0.5 with a rapid-fire bonus of 10 shows 60%.
                            switch (___displayedWeapon.ShotsWhenFired)
                            {
                                // NO BUFF SS
                                case 1:
                                    break;
                                case 2:
                                    __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "RAPID FIRE MOD", Mathf.Round(TTWeaponRanges.clusterModTwo * 100 + gunneryRapidFireMod)));
                                    break;
                                case 3:
                                    __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "RAPID FIRE MOD", Mathf.Round(TTWeaponRanges.clusterModThree * 100 + gunneryRapidFireMod)));
                                    break;
                                case 4:
                                    __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "RAPID FIRE MOD", Mathf.Round(TTWeaponRanges.clusterModFour * 100 + gunneryRapidFireMod)));
                                    break;
                                default:
                                    __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "RAPID FIRE MOD", Mathf.Round(TTWeaponRanges.clusterMod * 100 + gunneryRapidFireMod)));
                                    break;
                            }
                            break;
                        // LB-X and silver-bullet lines appear only with
                        // TTWpnRangeLBXClusterModifier on and take no gunnery bonus. The LB 2-X
                        // uses the two-shot value and larger LB-X use the general value.
                        case WeaponSubType.LB2X:
                            if (Core.Settings.TTWpnRangeLBXClusterModifier)
                            {
                                __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MUNITION MODIFIER", Mathf.Round(TTWeaponRanges.clusterModTwo * 100)));
                            }
                            break;
                        case WeaponSubType.LB5X:
                        case WeaponSubType.LB10X:
                        case WeaponSubType.LB20X:
                            if (Core.Settings.TTWpnRangeLBXClusterModifier)
                            {
                                __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MUNITION MODIFIER", Mathf.Round(TTWeaponRanges.clusterMod * 100)));
                            }
                            break;
                        // Gauss rifles show a line only when tagged component_sbgauss.
                        case WeaponSubType.Gauss:
                            if (Core.Settings.TTWpnRangeLBXClusterModifier && ___displayedWeapon.weaponDef.ComponentTags.Contains("component_sbgauss"))
                            {
                                __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "SB MODIFIER", Mathf.Round(TTWeaponRanges.clusterMod * 100)));
                            }
                            break;
                        // SRM2 branch order: heat-dealing ammo first (plain or AMS value only),
                        // then dead-fire, then streak (AMS line only), then guided variants.
                        // Guidance counts only without stealth suppression, and Artemis is checked
                        // before NARC, so a weapon with both shows the Artemis line. Every path
                        // that shows a value adds the SRM gunnery bonus, except streak.
                        case WeaponSubType.SRM2:
                            if (___displayedWeapon.HeatDamagePerShot > 0f)
                            {
                                if (!hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MODIFIER", Mathf.Round(TTWeaponRanges.clusterModTwo * 100 + gunneryHeatSRMMod))); }
                                else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD AMS", Mathf.Round(TTWeaponRanges.clusterModTwo_MinusFour * 100 + gunneryHeatSRMMod))); }
                            }
                            else
                            {
                                if (___displayedWeapon.weaponDef.ComponentTags.Contains("component_deadfire"))
                                {
                                    if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "DF MISSILE MOD AMS", Mathf.Round(TTWeaponRanges.clusterModTwoDeadFire_MinusFour * 100 + gunneryHeatSRMMod))); }
                                    else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "DF MISSILE MOD", Mathf.Round(TTWeaponRanges.clusterModTwoDeadFire * 100 + gunneryHeatSRMMod))); }
                                }
                                else if (___displayedWeapon.weaponDef.ComponentTags.Contains("component_streak"))
                                {
                                    // A streak launcher shows a line only against AMS, with no
                                    // gunnery bonus; without AMS nothing is added for it.
                                    if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "STREAK AMS MOD", Mathf.Round(TTWeaponRanges.clusterModStreakAMS * 100))); }
                                    // Streak is meant to work against stealth, fuck off NARC
                                }
                                else
                                {
                                    if (!hasStealthSuppression) // no bonus vs stealth
                                    {
                                        bool weaponArtemisState = ___displayedWeapon.weaponDef.ComponentTags.Contains("component_artemis");
                                        if (weaponArtemisState)
                                        {
                                            if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD ARTIV+AMS", Mathf.Round(TTWeaponRanges.clusterModTwo_MinusTwo * 100 + gunneryHeatSRMMod))); }
                                            else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD ARTIV", Mathf.Round(TTWeaponRanges.clusterModTwo_PlusTwo * 100 + gunneryHeatSRMMod))); }
                                        }
                                        else if (unitHasNARC)
                                        {
                                            if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD NARC+AMS", Mathf.Round(TTWeaponRanges.clusterModTwo_MinusTwo * 100 + gunneryHeatSRMMod))); }
                                            else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD NARC", Mathf.Round(TTWeaponRanges.clusterModTwo_PlusTwo * 100 + gunneryHeatSRMMod))); }
                                        }
                                        else
                                        {
                                            if (!hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MODIFIER", Mathf.Round(TTWeaponRanges.clusterModTwo * 100 + gunneryHeatSRMMod))); }
                                            else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD AMS", Mathf.Round(TTWeaponRanges.clusterModTwo_MinusFour * 100 + gunneryHeatSRMMod))); }
                                        }
                                    }
                                    else
                                    {
                                        // Against stealth suppression the guidance variants are
                                        // skipped and only the plain or AMS value is shown.
                                        if (!hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MODIFIER", Mathf.Round(TTWeaponRanges.clusterModTwo * 100 + gunneryHeatSRMMod))); }
                                        else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD AMS", Mathf.Round(TTWeaponRanges.clusterModTwo_MinusFour * 100 + gunneryHeatSRMMod))); }
                                    }
                                }
                            }
                            break;
                        // SRM4 follows the SRM2 order with the four-missile values. It adds an ATM
                        // branch that takes the three-missile values and the LRM gunnery bonus,
                        // and ATM keeps its own plain or AMS values under stealth suppression.
                        case WeaponSubType.SRM4:
                            if (___displayedWeapon.HeatDamagePerShot > 0f)
                            {
                                if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD AMS", Mathf.Round(TTWeaponRanges.clusterModFour_MinusFour * 100 + gunneryHeatSRMMod))); }
                                else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MODIFIER", Mathf.Round(TTWeaponRanges.clusterModFour * 100 + gunneryHeatSRMMod))); }
                            }
                            else
                            {
                                if (___displayedWeapon.weaponDef.ComponentTags.Contains("component_deadfire"))
                                {
                                    if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "DF MISSILE MOD AMS", Mathf.Round(TTWeaponRanges.clusterModFourDeadFire_MinusFour * 100 + gunneryHeatSRMMod))); }
                                    else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "DF MISSILE MOD", Mathf.Round(TTWeaponRanges.clusterModFourDeadFire * 100 + gunneryHeatSRMMod))); }
                                }
                                else if (___displayedWeapon.weaponDef.ComponentTags.Contains("component_streak"))
                                {
                                    if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "STREAK AMS MOD", Mathf.Round(TTWeaponRanges.clusterModStreakAMS * 100))); }
                                    // Streak is meant to work against stealth, fuck off NARC
                                }
                                else
                                {
                                    // isATM is read before the stealth check because both the
                                    // guided branch and the stealth-suppressed branch split on it.
                                    bool isATM = ___displayedWeapon.weaponDef.ComponentTags.Contains("component_atm");
                                    if (!hasStealthSuppression) // no bonus vs stealth
                                    {
                                        if (isATM)
                                        {
                                            if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD ATM+AMS", Mathf.Round(TTWeaponRanges.clusterModThree_MinusTwo * 100 + gunneryHeatLRMMod))); }
                                            else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD ATM", Mathf.Round(TTWeaponRanges.clusterModThree_PlusTwo * 100 + gunneryHeatLRMMod))); }
                                        }
                                        else
                                        {
                                            bool weaponArtemisState = ___displayedWeapon.weaponDef.ComponentTags.Contains("component_artemis");
                                            if (weaponArtemisState)
                                            {
                                                if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD ARTIV+AMS", Mathf.Round(TTWeaponRanges.clusterModFour_MinusTwo * 100 + gunneryHeatSRMMod))); }
                                                else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD ARTIV", Mathf.Round(TTWeaponRanges.clusterModFour_PlusTwo * 100 + gunneryHeatSRMMod))); }
                                            }
                                            else if (unitHasNARC)
                                            {
                                                if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD NARC+AMS", Mathf.Round(TTWeaponRanges.clusterModFour_MinusTwo * 100 + gunneryHeatSRMMod))); }
                                                else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD NARC", Mathf.Round(TTWeaponRanges.clusterModFour_PlusTwo * 100 + gunneryHeatSRMMod))); }
                                            }
                                            else
                                            {
                                                if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD AMS", Mathf.Round(TTWeaponRanges.clusterModFour_MinusFour * 100 + gunneryHeatSRMMod))); }
                                                else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MODIFIER", Mathf.Round(TTWeaponRanges.clusterModFour * 100 + gunneryHeatSRMMod))); }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Against stealth armor the guidance bonuses do not apply
                                        if (isATM)
                                        {
                                            if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD AMS", Mathf.Round(TTWeaponRanges.clusterModThree_MinusFour * 100 + gunneryHeatLRMMod))); }
                                            else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MODIFIER", Mathf.Round(TTWeaponRanges.clusterModThree * 100 + gunneryHeatLRMMod))); }
                                        }
                                        else
                                        {
                                            if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD AMS", Mathf.Round(TTWeaponRanges.clusterModFour_MinusFour * 100 + gunneryHeatSRMMod))); }
                                            else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MODIFIER", Mathf.Round(TTWeaponRanges.clusterModFour * 100 + gunneryHeatSRMMod))); }
                                        }
                                    }
                                }
                            }
                            break;
                        // Larger launchers share one path. The gunnery bonus is the LRM one,
                        // except for SRM6, which uses the SRM bonus.
                        case WeaponSubType.LRM5:
                        case WeaponSubType.LRM10:
                        case WeaponSubType.LRM15:
                        case WeaponSubType.LRM20:
                        case WeaponSubType.SRM6:
                        case WeaponSubType.StreakSRM:
                            float gunneryStepMissiles = gunneryHeatLRMMod;
                            if (___displayedWeapon.WeaponSubType == WeaponSubType.SRM6) { gunneryStepMissiles = gunneryHeatSRMMod; }

                            // Single-shot launchers of these subtypes show only a 50% line against
                            // AMS and nothing otherwise; this test comes before the heat and tag
                            // checks.
                            if (___displayedWeapon.weaponDef.ShotsWhenFired == 1)
                            {
                                if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "THUNDERBOLT AMS MOD", 50)); }
                            }
                            else if (___displayedWeapon.HeatDamagePerShot > 0f)
                            {
                                // Heat-dealing ammo skips the dead-fire, streak and guidance
                                // variants.
                                if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD AMS", Mathf.Round(TTWeaponRanges.clusterMod_MinusFour * 100 + gunneryStepMissiles))); }
                                else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MODIFIER", Mathf.Round(TTWeaponRanges.clusterMod * 100 + gunneryStepMissiles))); }
                            }
                            else
                            {
                                if (___displayedWeapon.weaponDef.ComponentTags.Contains("component_deadfire"))
                                {
                                    if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "DF MISSILE MOD AMS", Mathf.Round(TTWeaponRanges.clusterModDeadFire_MinusFour * 100 + gunneryStepMissiles))); }
                                    else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "DF MISSILE MOD", Mathf.Round(TTWeaponRanges.clusterModDeadFire * 100 + gunneryStepMissiles))); }
                                }
                                else if (___displayedWeapon.weaponDef.ComponentTags.Contains("component_streak"))
                                {
                                    if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "STREAK AMS MOD", Mathf.Round(TTWeaponRanges.clusterModStreakAMS * 100))); }
                                    // Streak is meant to work against stealth, fuck off NARC
                                }
                                else
                                {
                                    // ELRMs inside minimum range only get half the cluster modifier
                                    float elrmModifier = 100;
                                    // elrmModifier replaces the usual ×100 scaling. A
                                    // component_elrm weapon fired from inside minimum range uses
                                    // 50, which halves the cluster share: clusterMod 0.6 shows 30%
                                    // instead of 60%, before the gunnery bonus.
                                    if (insideMinRange && ___displayedWeapon.weaponDef.ComponentTags.Contains("component_elrm")) elrmModifier = 50f;

                                    // Rockets and stealth-suppressed targets get no guidance.
                                    // Artemis counts only for direct fire, and a NARC line needs a
                                    // weapon without Artemis, so an Artemis weapon firing
                                    // indirectly falls to the plain values.
                                    if (!hasStealthSuppression && !___displayedWeapon.weaponDef.ComponentTags.Contains("component_rocket")) // no bonus vs stealth
                                    {
                                        bool weaponArtemisState = ___displayedWeapon.weaponDef.ComponentTags.Contains("component_artemis");
                                        if (weaponArtemisState && !isIndirectFire)
                                        {
                                            if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD ARTIV+AMS", Mathf.Round(TTWeaponRanges.clusterMod_MinusTwo * elrmModifier + gunneryStepMissiles))); }
                                            else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD ARTIV", Mathf.Round(TTWeaponRanges.clusterMod_PlusTwo * elrmModifier + gunneryStepMissiles))); }
                                        }
                                        else if (unitHasNARC && !weaponArtemisState)
                                        {
                                            if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD NARC+AMS", Mathf.Round(TTWeaponRanges.clusterMod_MinusTwo * elrmModifier + gunneryStepMissiles))); }
                                            else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD NARC", Mathf.Round(TTWeaponRanges.clusterMod_PlusTwo * elrmModifier + gunneryStepMissiles))); }
                                        }
                                        else
                                        {
                                            if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD AMS", Mathf.Round(TTWeaponRanges.clusterMod_MinusFour * elrmModifier + gunneryStepMissiles))); }
                                            else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MODIFIER", Mathf.Round(TTWeaponRanges.clusterMod * elrmModifier + gunneryStepMissiles))); }
                                        }
                                    }
                                    else
                                    {
                                        if (hasAMS) { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MOD AMS", Mathf.Round(TTWeaponRanges.clusterMod_MinusFour * elrmModifier + gunneryStepMissiles))); }
                                        else { __instance.ToolTipHoverElement.DebuffStrings.Add(new Text("{0} {1:0}%", "MISSILE MODIFIER", Mathf.Round(TTWeaponRanges.clusterMod * elrmModifier + gunneryStepMissiles))); }
                                    }
                                }
                            }
                            break;
                    }
                }

                // Returning false skips the vanilla tooltip builder entirely.
                return false;
            }
        }
        #endregion TT Tooltip

        #region TT Weapon Range Protections and Buffs
        /// <summary>
        /// Adds the accuracy statistic of the weapon's arm to the arm-mount modifier for weapons on
        /// a mech. Every caller of GetSelfArmMountedModifier, including the WEAPON MOUNT tooltip
        /// line, receives the sum.
        /// </summary>
        [HarmonyPatch(typeof(ToHit), "GetSelfArmMountedModifier")]
        public static class ToHit_GetSelfArmMountedModifier
        {
            public static void Postfix(ToHit __instance, ref float __result, Weapon weapon)
            {
                Mech actor = weapon.parent as Mech;
                if (actor != null)
                {
                    // Weapons outside the two arm locations keep the vanilla value.
                    switch (weapon.mechComponentRef.MountedLocation)
                    {
                        case ChassisLocations.LeftArm:
                            __result = __result + actor.StatCollection.GetValue<float>("LeftArm.Accuracy");
                            break;
                        case ChassisLocations.RightArm:
                            __result = __result + actor.StatCollection.GetValue<float>("RightArm.Accuracy");
                            break;
                    }
                }
            }
        }
        #endregion

        #region Weapon Init dynamictt
        [HarmonyPatch(typeof(Weapon), "InitStats")]
        public static class Weapon_InitStats
        {
            /// <summary>
            /// Adds the statistics the rest of this code reads from weapons: Tracer (false) on
            /// every weapon, and range modifier stats when tabletop ranges are on. With BEX
            /// components on, non-DFA melee weapons get AccuracyModifier reset to 0, and without
            /// the run movement rules a mech's melee DamagePerShot becomes a figure based on
            /// tonnage.
            /// </summary>
            private static void Postfix(Weapon __instance, StatCollection ___statCollection)
            {
                // Added before any early return, so GetStatistic("Tracer") in the light code finds
                // it on every weapon.
                ___statCollection.AddStatistic("Tracer", false);
                if (Core.UsingTTWeaponRanges())
                {
                    ___statCollection.AddStatistic("ShortRangeModifier", 0f);
                    ___statCollection.AddStatistic("MediumRangeModifier", 0f);
                }

                if (!Core.UsingComponents()) { return; }
                // Make fists better
                if (__instance.Type == WeaponType.Melee)
                {
                    if (__instance.WeaponSubType != WeaponSubType.DFA)
                    {
                        // The statistic is removed and added again, so it starts from the new
                        // value as its base.
                        ___statCollection.RemoveStatistic("AccuracyModifier");
                        ___statCollection.AddStatistic("AccuracyModifier", 0f);

                        Mech actor = __instance.parent as Mech;
                        if (!Core.Settings.UsingRunMovementRules && actor != null)
                        {
                            // Damage is tonnage × 1.3 rounded to a multiple of 5: 50 tons gives
                            // 65, and 55 tons gives 71.5, which becomes 70. Mathf.Round sends
                            // halves to the even integer, so 25 tons gives 32.5 / 5 = 6.5, rounded
                            // to 6, for 30. Quads use the tonnage alone, so 55 tons stays 55.
                            float tonnageDamageModifier = Mathf.Round(actor.tonnage * 1.3f / 5f) * 5f;
                            if (actor.MechDef.Chassis != null && actor.MechDef.Chassis.ChassisTags.Contains("mech_quad"))
                            {
                                tonnageDamageModifier = Mathf.Round(actor.tonnage / 5f) * 5f;
                            }

                            ___statCollection.RemoveStatistic("DamagePerShot");
                            ___statCollection.AddStatistic("DamagePerShot", tonnageDamageModifier);
                        }
                    }
                }
            }
        }
        #endregion

        #region Vehicle Init
        /// <summary>
        /// Before stats initialise, gives ground vehicles four hidden motive system components, one
        /// for each facing; VTOLs, tagged unit_vtol, get none. After initialisation it records the
        /// vehicle's AMS count in the store.
        /// </summary>
        [HarmonyPatch(typeof(Vehicle), "InitStats")]
        public static class Vehicle_InitStats
        {
            /// <summary>
            /// Random id from 1 to int.MaxValue - 1, because the integer Range excludes its upper
            /// bound; it is turned into a string for the new ref and for the new component.
            /// </summary>
            internal static int RandomComponentId() => UnityEngine.Random.Range(1, int.MaxValue);

            /// <summary>
            /// The ref is built as a functional upgrade with hardpoint slot -1. DataManager is
            /// assigned before RefreshComponentDef, which looks the def up by id. The component is
            /// added to both miscComponents and allComponents, so the patches that scan
            /// allComponents see it.
            /// </summary>
            private static void AddOurComponent(Vehicle vehicle, string componentId, VehicleChassisLocations location)
            {
                VehicleComponentRef vehicleComponentRef = new VehicleComponentRef(componentId, RandomComponentId().ToString(), ComponentType.Upgrade, location, -1, ComponentDamageLevel.Functional);
                vehicleComponentRef.DataManager = vehicle.VehicleDef.DataManager;
                vehicleComponentRef.RefreshComponentDef();

                MechComponent item = new MechComponent(vehicle, vehicle.Combat, vehicleComponentRef, RandomComponentId().ToString());

                vehicle.miscComponents.Add(item);
                vehicle.allComponents.Add(item);
            }

            /// <summary>
            /// Runs before vanilla InitStats, so the motive components are already in the component
            /// lists while it executes.
            /// </summary>
            private static void Prefix(Vehicle __instance)
            {
                if (!__instance.VehicleDef.VehicleTags.Contains("unit_vtol"))
                {
                    AddOurComponent(__instance, "Gear_BEX_MotiveSystem", VehicleChassisLocations.Front);
                    AddOurComponent(__instance, "Gear_BEX_MotiveSystem", VehicleChassisLocations.Left);
                    AddOurComponent(__instance, "Gear_BEX_MotiveSystem", VehicleChassisLocations.Right);
                    AddOurComponent(__instance, "Gear_BEX_MotiveSystem", VehicleChassisLocations.Rear);
                }
            }

            /// <summary>
            /// A store entry is created only for vehicles with at least one functional component
            /// whose id contains Gear_AMS. The shared newInfo is added on the first match, and each
            /// match raises OperatingAMS. A vehicle without AMS gets no entry, so store lookups by
            /// its uid find nothing.
            /// </summary>
            private static void Postfix(Vehicle __instance)
            {
                if (!MechTTRuleInfo.MechTTStatStore.ContainsKey(__instance.uid))
                {
                    TTRuleInfo newInfo = new TTRuleInfo();

                    foreach (MechComponent component in __instance.allComponents)
                    {
                        if (component.Description.Id.Contains("Gear_AMS") && component.IsFunctional)
                        {
                            // The inner check adds the record on the first AMS only; later matches
                            // just raise the counter.
                            if (!MechTTRuleInfo.MechTTStatStore.ContainsKey(__instance.uid))
                            {
                                MechTTRuleInfo.MechTTStatStore.Add(__instance.uid, newInfo);
                            }
                            MechTTRuleInfo.MechTTStatStore[__instance.uid].OperatingAMS++;
                        }
                    }  
                }
            }
        }
        #endregion

        #region Mech Init
        /// <summary>
        /// Applies the tabletop structure to mechs when their stats initialise. The prefix rewrites
        /// the chassis location defs and adds actuator and system gear; the postfix creates the
        /// store entry and applies missing-hand and missing-lower-arm effects. The four static
        /// flags carry the arm findings from the prefix to the postfix of the same call.
        /// </summary>
        [HarmonyPatch(typeof(Mech), "InitStats")]
        public static class Mech_InitStats
        {
            /// <summary>
            /// True means the arm lacks that actuator. The prefix resets all four to true for each
            /// component-using mech and clears them as parts are added. The early returns leave
            /// earlier values in place, but the postfix's effect block has the same fake_vehicle
            /// and UsingComponents gates.
            /// </summary>
            private static bool noLowerLeft = true;
            private static bool noLowerRight = true;
            private static bool noHandLeft = true;
            private static bool noHandRight = true;

            /// <summary>
            /// Same random id helper as the vehicle patch, used for both the ref id and the
            /// component id.
            /// </summary>
            internal static int RandomComponentId() => UnityEngine.Random.Range(1, int.MaxValue);

            /// <summary>
            /// Same construction as the vehicle helper, using a MechComponentRef. Components are
            /// appended after any gear the mech already carries.
            /// </summary>
            private static void AddOurComponent(Mech mech, string componentId, ChassisLocations location)
            {
                MechComponentRef mechComponentRef = new MechComponentRef(componentId, RandomComponentId().ToString(), ComponentType.Upgrade, location, -1, ComponentDamageLevel.Functional, true);
                mechComponentRef.DataManager = mech.MechDef.DataManager;
                mechComponentRef.RefreshComponentDef();

                MechComponent item = new MechComponent(mech, mech.Combat, mechComponentRef, RandomComponentId().ToString());
                mech.miscComponents.Add(item);
                mech.allComponents.Add(item);
            }

            /// <summary>
            /// Fake vehicles, and games without BEX components, are left alone. Otherwise each
            /// location def is rebuilt with the same hardpoints, tonnage, armor and structure, but
            /// with a new fourth constructor value. The new defs are written onto the chassis
            /// through Traverse, and CompleteContract later rebuilds them with other values.
            /// </summary>
            private static void Prefix(Mech __instance)
            {
                // Vehicle bypass the extra rules
                if (__instance.MechDef.MechTags.Contains("fake_vehicle"))
                {
                    return;
                }
                // Don't apply TT if components aren't loaded
                if (!Core.UsingComponents())
                {
                    return;
                }

                // Create the new structure
                LocationDef head = __instance.MechDef.Chassis.Head;
                // The fourth value becomes 5 for the head, 14 for the centre torso, 12 for each
                // biped arm and 8 for each leg.
                LocationDef newHead = new LocationDef(head.Hardpoints, head.Location, head.Tonnage, 5, head.MaxArmor, head.MaxRearArmor, head.InternalStructure);
                // Set the properties through Harmony
                Traverse.Create(__instance.MechDef.Chassis).Property("Head").SetValue(newHead);

                // Create the new structure
                LocationDef centerTorso = __instance.MechDef.Chassis.CenterTorso;
                LocationDef newCenterTorso = new LocationDef(centerTorso.Hardpoints, centerTorso.Location, centerTorso.Tonnage, 14, centerTorso.MaxArmor, centerTorso.MaxRearArmor, centerTorso.InternalStructure);
                // Set the properties through Harmony
                Traverse.Create(__instance.MechDef.Chassis).Property("CenterTorso").SetValue(newCenterTorso);

                // Quads keep their arm structure
                if (!__instance.MechDef.Chassis.ChassisTags.Contains("mech_quad"))
                {
                    // Create the left arm new structure
                    LocationDef leftArm = __instance.MechDef.Chassis.LeftArm;
                    // Quads skip this block, so their front-leg locations keep their existing
                    // defs.
                    LocationDef newLeftArm = new LocationDef(leftArm.Hardpoints, leftArm.Location, leftArm.Tonnage, 12, leftArm.MaxArmor, leftArm.MaxRearArmor, leftArm.InternalStructure);
                    // Set the properties through Harmony
                    Traverse.Create(__instance.MechDef.Chassis).Property("LeftArm").SetValue(newLeftArm);

                    // Create the right arm new structure
                    LocationDef rightArm = __instance.MechDef.Chassis.RightArm;
                    LocationDef newRightArm = new LocationDef(rightArm.Hardpoints, rightArm.Location, rightArm.Tonnage, 12, rightArm.MaxArmor, rightArm.MaxRearArmor, rightArm.InternalStructure);
                    // Set the properties through Harmony
                    Traverse.Create(__instance.MechDef.Chassis).Property("RightArm").SetValue(newRightArm);
                }

                // Create the left leg new structure
                LocationDef leftLeg = __instance.MechDef.Chassis.LeftLeg;
                LocationDef newLeftLeg = new LocationDef(leftLeg.Hardpoints, leftLeg.Location, leftLeg.Tonnage, 8, leftLeg.MaxArmor, leftLeg.MaxRearArmor, leftLeg.InternalStructure);
                // Set the properties through Harmony
                Traverse.Create(__instance.MechDef.Chassis).Property("LeftLeg").SetValue(newLeftLeg);

                // Create the right leg new structure
                LocationDef rightLeg = __instance.MechDef.Chassis.RightLeg;
                LocationDef newRightLeg = new LocationDef(rightLeg.Hardpoints, rightLeg.Location, rightLeg.Tonnage, 8, rightLeg.MaxArmor, rightLeg.MaxRearArmor, rightLeg.InternalStructure);
                // Set the properties through Harmony
                Traverse.Create(__instance.MechDef.Chassis).Property("RightLeg").SetValue(newRightLeg);

                // Reset before each mech's gear is added, so findings from an earlier init do not
                // carry over.
                noLowerLeft = true;
                noLowerRight = true;
                noHandLeft = true;
                noHandRight = true;

                // Barrel fists count as hands
                if (__instance.MechDef.Chassis != null)
                {
                    // Barrel fist quirk tags mark that arm as having a hand, although no hand
                    // actuator is added for it.
                    if (__instance.MechDef.Chassis.ChassisTags.Contains("mech_quirk_barrelfist_la")) noHandLeft = false;
                    if (__instance.MechDef.Chassis.ChassisTags.Contains("mech_quirk_barrelfist_ra")) noHandRight = false;
                }

                // Add our new components to the mech        

                // Add Life Support
                AddOurComponent(__instance, "Gear_BEX_LifeSupport", ChassisLocations.Head);

                // Add Sensors
                if (__instance.MechDef.Chassis != null && !__instance.MechDef.Chassis.ChassisTags.Contains("mech_quirk_improvedsensors")) AddOurComponent(__instance, "Gear_BEX_Sensors", ChassisLocations.Head);

                // Add Gyro
                if (__instance.MechDef.Chassis != null)
                {
                    // Chassis tagged chassis_compactgyro get Gear_BEX_Gyro_Compact; the crit and
                    // stability code treats both gyro ids alike.
                    if (!__instance.MechDef.Chassis.ChassisTags.Contains("chassis_compactgyro"))
                    {
                        AddOurComponent(__instance, "Gear_BEX_Gyro", ChassisLocations.CenterTorso);
                    }
                    else
                    {
                        AddOurComponent(__instance, "Gear_BEX_Gyro_Compact", ChassisLocations.CenterTorso);
                    }
                }

                // Add Engine
                AddOurComponent(__instance, "Gear_BEX_Engine", ChassisLocations.CenterTorso);

                // Handling for bipeds
                if (!__instance.MechDef.Chassis.ChassisTags.Contains("mech_quad"))
                {
                    // Add Left Arm
                    AddOurComponent(__instance, "Gear_BEX_Shoulder", ChassisLocations.LeftArm);
                    // Every biped arm gets a shoulder and an upper arm. A lower arm is added
                    // unless the mech def id is on the Actuators exclusion list. A hand or battle
                    // fist is added only when the lower arm exists and the id is not on the hand
                    // list. Battle fist quirks, for both arms or for this arm, swap the hand for
                    // Gear_BEX_Battlefist.
                    AddOurComponent(__instance, "Gear_BEX_ArmUpper", ChassisLocations.LeftArm);

                    // The first read of Actuators here loads and caches MechSettings.json.
                    if (!BTComponents.Actuators.MechsWithoutLeftArmLower.Contains(__instance.MechDef.Description.Id))
                    {
                        AddOurComponent(__instance, "Gear_BEX_ArmLower", ChassisLocations.LeftArm);
                        noLowerLeft = false;

                        if (!BTComponents.Actuators.MechsWithoutLeftHand.Contains(__instance.MechDef.Description.Id))
                        {
                            if (__instance.MechDef.Chassis != null && (__instance.MechDef.Chassis.ChassisTags.Contains("mech_quirk_battlefists") || __instance.MechDef.Chassis.ChassisTags.Contains("mech_quirk_battlefists_la")))
                            {
                                AddOurComponent(__instance, "Gear_BEX_Battlefist", ChassisLocations.LeftArm);
                            }
                            else AddOurComponent(__instance, "Gear_BEX_Hand", ChassisLocations.LeftArm);
                            // A battle fist clears noHandLeft just as a hand does, so neither gets
                            // the missing-hand effect.
                            noHandLeft = false;
                        }
                    }

                    // Add Right Arm
                    AddOurComponent(__instance, "Gear_BEX_Shoulder", ChassisLocations.RightArm);
                    AddOurComponent(__instance, "Gear_BEX_ArmUpper", ChassisLocations.RightArm);

                    if (!BTComponents.Actuators.MechsWithoutRightArmLower.Contains(__instance.MechDef.Description.Id))
                    {
                        AddOurComponent(__instance, "Gear_BEX_ArmLower", ChassisLocations.RightArm);
                        noLowerRight = false;

                        if (!BTComponents.Actuators.MechsWithoutRightHand.Contains(__instance.MechDef.Description.Id))
                        {
                            if (__instance.MechDef.Chassis != null && (__instance.MechDef.Chassis.ChassisTags.Contains("mech_quirk_battlefists") || __instance.MechDef.Chassis.ChassisTags.Contains("mech_quirk_battlefists_ra")))
                            {
                                AddOurComponent(__instance, "Gear_BEX_Battlefist", ChassisLocations.RightArm);
                            }
                            else AddOurComponent(__instance, "Gear_BEX_Hand", ChassisLocations.RightArm);
                            noHandRight = false;
                        }
                    }
                }
                // Handling for quads
                else
                {
                    // Quads take no arm penalties, so all four flags are cleared. Their stock
                    // Gear_Quad_Actuators are removed from both lists, and each front leg, held in
                    // an arm location, gets hip, upper leg, lower leg and foot gear.
                    noLowerLeft = false;
                    noLowerRight = false;
                    noHandLeft = false;
                    noHandRight = false;

                    __instance.allComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_Quad_Actuators");
                    __instance.miscComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_Quad_Actuators");

                    AddOurComponent(__instance, "Gear_BEX_Hip", ChassisLocations.LeftArm);
                    AddOurComponent(__instance, "Gear_BEX_Hip", ChassisLocations.RightArm);

                    AddOurComponent(__instance, "Gear_BEX_LegUpper", ChassisLocations.LeftArm);
                    AddOurComponent(__instance, "Gear_BEX_LegUpper", ChassisLocations.RightArm);

                    AddOurComponent(__instance, "Gear_BEX_LegLower", ChassisLocations.LeftArm);
                    AddOurComponent(__instance, "Gear_BEX_LegLower", ChassisLocations.RightArm);

                    AddOurComponent(__instance, "Gear_BEX_Foot", ChassisLocations.LeftArm);
                    AddOurComponent(__instance, "Gear_BEX_Foot", ChassisLocations.RightArm);
                }

                // Add Hips
                AddOurComponent(__instance, "Gear_BEX_Hip", ChassisLocations.LeftLeg);
                // Both leg locations get the same four actuators on every component-using mech,
                // biped or quad.
                AddOurComponent(__instance, "Gear_BEX_Hip", ChassisLocations.RightLeg);

                // Add Upper Leg
                AddOurComponent(__instance, "Gear_BEX_LegUpper", ChassisLocations.LeftLeg);
                AddOurComponent(__instance, "Gear_BEX_LegUpper", ChassisLocations.RightLeg);

                // Add Lower Leg
                AddOurComponent(__instance, "Gear_BEX_LegLower", ChassisLocations.LeftLeg);
                AddOurComponent(__instance, "Gear_BEX_LegLower", ChassisLocations.RightLeg);

                // Add Foot
                AddOurComponent(__instance, "Gear_BEX_Foot", ChassisLocations.LeftLeg);
                AddOurComponent(__instance, "Gear_BEX_Foot", ChassisLocations.RightLeg);
            }


            /// <summary>
            /// The store entry is created once per uid, and later inits of the same uid keep the
            /// existing record with its crit counters. The penalty effects below, by contrast, are
            /// created on every init.
            /// </summary>
            private static void Postfix(Mech __instance)
            {
                if (!MechTTRuleInfo.MechTTStatStore.ContainsKey(__instance.uid))
                {
                    MechTTRuleInfo.MechTTStatStore.Add(__instance.uid, new TTRuleInfo());

                    // Both flags are recorded here, though the prefix returned early for fake
                    // vehicles; OnLocationDestroyed and the slot filter read them.
                    if (__instance.MechDef.Chassis != null && __instance.MechDef.Chassis.ChassisTags.Contains("mech_quad")) { MechTTRuleInfo.MechTTStatStore[__instance.uid].QuadMech = true; }
                    if (__instance.MechDef.Chassis != null && __instance.MechDef.MechTags.Contains("fake_vehicle")) { MechTTRuleInfo.MechTTStatStore[__instance.uid].FakeVee = true; }

                    // Search for and read the keywords from the chassis tags
                    if (__instance.MechDef.Chassis != null)
                    {
                        foreach (string tag in __instance.MechDef.Chassis.ChassisTags)
                        {
                            // Any chassis tag containing mech_quirk_searchlight starts the unit
                            // with an operating searchlight.
                            if (tag.Contains("mech_quirk_searchlight")) { MechTTRuleInfo.MechTTStatStore[__instance.uid].operatingSearchlight = true; }
                        }
                    }

                    foreach (MechComponent component in __instance.allComponents)
                    {
                        // Counts functional components whose id contains Gear_AMS; any functional
                        // Gear_MASC turns MASC on.
                        if (component.Description.Id.Contains("Gear_AMS") && component.IsFunctional) { MechTTRuleInfo.MechTTStatStore[__instance.uid].OperatingAMS++; }
                        if (component.Description.Id.Contains("Gear_MASC") && component.IsFunctional) { MechTTRuleInfo.MechTTStatStore[__instance.uid].OperatingMASC = true; }
                    }
                }

                // Missing-hand and missing-lower-arm penalties are applied on every init but a fake vehicle's.
                if (Core.UsingComponents() && !__instance.MechDef.MechTags.Contains("fake_vehicle"))
                {
                    // Check arm loss effects every time we load in a new one just in case
                    EffectManager effectManager = UnityGameInstance.BattleTechGame.Combat.EffectManager;
                    // Add Check for non-actuator actuators
                    if (noHandLeft)
                    {
                                                // Each missing hand or lower arm gets its penalty
                                                // effect, created on the mech by the mech itself.
                                                // Quads never reach here with a flag set, because
                                                // their prefix cleared all four.
                                                effectManager.CreateEffect(BEXStatusEffects.LeftHandEffect, "leftHandEffect", RandomEffectId(), __instance, __instance, default(WeaponHitInfo), 0, false);
                    }
                    if (noHandRight)
                    {
                                                effectManager.CreateEffect(BEXStatusEffects.RightHandEffect, "rightHandEffect", RandomEffectId(), __instance, __instance, default(WeaponHitInfo), 0, false);
                    }
                    if (noLowerLeft)
                    {
                                                effectManager.CreateEffect(BEXStatusEffects.LeftLowerArmDmgEffect, "leftarmLowerDmgEffect", RandomEffectId(), __instance, __instance, default(WeaponHitInfo), 0, false);
                    }
                    if (noLowerRight)
                    {
                                                effectManager.CreateEffect(BEXStatusEffects.RightLowerArmDmgEffect, "rightarmLowerDmgEffect", RandomEffectId(), __instance, __instance, default(WeaponHitInfo), 0, false);
                    }
                }
            }

            /// <summary>
            /// Random positive integer passed to CreateEffect together with the effect id string.
            /// </summary>
            internal static int RandomEffectId() => UnityEngine.Random.Range(1, int.MaxValue);
        }
        #endregion

        #region Mech UI
        /// <summary>
        /// Undoes the combat-time changes when a contract finishes. It restores the chassis
        /// location defs and strips the added gear from every non-fake mech, then empties
        /// MechTTStatStore and the unit role stores so nothing carries into the next contract.
        /// </summary>
        [HarmonyPatch(typeof(Contract), "CompleteContract")]
        public static class Contract_CompleteContract
        {
            /// <summary>
            /// Same helper pair as in Mech_InitStats, used here only to give quads their stock
            /// actuators back.
            /// </summary>
            internal static int RandomComponentId() => UnityEngine.Random.Range(1, int.MaxValue);

            private static void AddOurComponent(Mech mech, string componentId, ChassisLocations location)
            {
                MechComponentRef mechComponentRef = new MechComponentRef(componentId, RandomComponentId().ToString(), ComponentType.Upgrade, location, -1, ComponentDamageLevel.Functional, true);
                mechComponentRef.DataManager = mech.MechDef.DataManager;
                mechComponentRef.RefreshComponentDef();

                MechComponent item = new MechComponent(mech, mech.Combat, mechComponentRef, RandomComponentId().ToString());
                mech.miscComponents.Add(item);
                mech.allComponents.Add(item);
            }

            /// <summary>
            /// Acts only when the contract's state is already Complete at the moment
            /// CompleteContract is called.
            /// </summary>
            private static void Prefix(Contract __instance)
            {
                if (__instance.State == Contract.ContractState.Complete)
                {
                    // Revert our fucking jank changes
                    if (Core.UsingComponents())
                    {
                        // Walks every mech in the current combat state, friendly or enemy.
                        List<Mech> allMechs = __instance.BattleTechGame.Combat.AllMechs;
                        for (int i = 0; i < allMechs.Count; i++)
                        {
                            Mech mech = allMechs[i];

                            if (!mech.MechDef.MechTags.Contains("fake_vehicle"))
                            {
                                // Create the head new structure
                                LocationDef head = allMechs[i].MechDef.Chassis.Head;
                                // Location defs are rebuilt with the fourth value set to 1 for the
                                // head, 8 for each arm, 4 for the centre torso and 4 for each leg.
                                // Arms are rebuilt for quads as well.
                                LocationDef newHead = new LocationDef(head.Hardpoints, head.Location, head.Tonnage, 1, head.MaxArmor, head.MaxRearArmor, head.InternalStructure);
                                // Set the properties through Harmony
                                Traverse.Create(allMechs[i].MechDef.Chassis).Property("Head").SetValue(newHead);

                                // Create the left arm new structure
                                LocationDef leftArm = allMechs[i].MechDef.Chassis.LeftArm;
                                LocationDef newLeftArm = new LocationDef(leftArm.Hardpoints, leftArm.Location, leftArm.Tonnage, 8, leftArm.MaxArmor, leftArm.MaxRearArmor, leftArm.InternalStructure);
                                // Set the properties through Harmony
                                Traverse.Create(allMechs[i].MechDef.Chassis).Property("LeftArm").SetValue(newLeftArm);

                                // Create the torso new structure
                                LocationDef centerTorso = allMechs[i].MechDef.Chassis.CenterTorso;
                                LocationDef newCenterTorso = new LocationDef(centerTorso.Hardpoints, centerTorso.Location, centerTorso.Tonnage, 4, centerTorso.MaxArmor, centerTorso.MaxRearArmor, centerTorso.InternalStructure);
                                // Set the properties through Harmony
                                Traverse.Create(allMechs[i].MechDef.Chassis).Property("CenterTorso").SetValue(newCenterTorso);

                                // Create the right arm new structure
                                LocationDef rightArm = allMechs[i].MechDef.Chassis.RightArm;
                                LocationDef newRightArm = new LocationDef(rightArm.Hardpoints, rightArm.Location, rightArm.Tonnage, 8, rightArm.MaxArmor, rightArm.MaxRearArmor, rightArm.InternalStructure);
                                // Set the properties through Harmony
                                Traverse.Create(allMechs[i].MechDef.Chassis).Property("RightArm").SetValue(newRightArm);

                                // Create the left leg new structure
                                LocationDef leftLeg = allMechs[i].MechDef.Chassis.LeftLeg;
                                LocationDef newLeftLeg = new LocationDef(leftLeg.Hardpoints, leftLeg.Location, leftLeg.Tonnage, 4, leftLeg.MaxArmor, leftLeg.MaxRearArmor, leftLeg.InternalStructure);
                                // Set the properties through Harmony
                                Traverse.Create(allMechs[i].MechDef.Chassis).Property("LeftLeg").SetValue(newLeftLeg);

                                // Create the right leg new structure
                                LocationDef rightLeg = allMechs[i].MechDef.Chassis.RightLeg;
                                LocationDef newRightLeg = new LocationDef(rightLeg.Hardpoints, rightLeg.Location, rightLeg.Tonnage, 4, rightLeg.MaxArmor, rightLeg.MaxRearArmor, rightLeg.InternalStructure);
                                // Set the properties through Harmony
                                Traverse.Create(allMechs[i].MechDef.Chassis).Property("RightLeg").SetValue(newRightLeg);

                                // Remove rest of components

                                // Life Support
                                mech.allComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_LifeSupport");
                                // Each added id is removed from both allComponents and
                                // miscComponents, the two lists the helpers append to. RemoveAll
                                // drops every copy, so duplicates from repeated inits go too.
                                mech.miscComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_LifeSupport");
                                // Sensors
                                mech.allComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Sensors");
                                mech.miscComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Sensors");
                                // Gyro
                                mech.allComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Gyro");
                                mech.miscComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Gyro");
                                mech.allComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Gyro_Compact");
                                mech.miscComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Gyro_Compact");
                                // Engine
                                mech.allComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Engine");
                                mech.miscComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Engine");
                                // Shoulder
                                mech.allComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Shoulder");
                                mech.miscComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Shoulder");
                                // ArmUpper
                                mech.allComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_ArmUpper");
                                mech.miscComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_ArmUpper");
                                // ArmLower
                                mech.allComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_ArmLower");
                                mech.miscComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_ArmLower");
                                // Hand
                                mech.allComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Hand");
                                mech.miscComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Hand");
                                // Battlefist
                                mech.allComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Battlefist");
                                mech.miscComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Battlefist");
                                // Hip
                                mech.allComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Hip");
                                mech.miscComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Hip");
                                // LegUpper
                                mech.allComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_LegUpper");
                                mech.miscComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_LegUpper");
                                // LegLower
                                mech.allComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_LegLower");
                                mech.miscComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_LegLower");
                                // Foot
                                mech.allComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Foot");
                                mech.miscComponents.RemoveAll((MechComponent mechComponent) => mechComponent.Description.Id == "Gear_BEX_Foot");

                                // And replace with stock actuators
                                if (mech.MechDef.Chassis.ChassisTags.Contains("mech_quad"))
                                {
                                    // Quads get one Gear_Quad_Actuators back in each front-leg
                                    // location, replacing the set the InitStats prefix removed.
                                    AddOurComponent(mech, "Gear_Quad_Actuators", ChassisLocations.LeftArm);
                                    AddOurComponent(mech, "Gear_Quad_Actuators", ChassisLocations.RightArm);
                                }
                            }
                        }
                    }


                    // Clear the TT stat store
                    MechTTRuleInfo.MechTTStatStore.Clear();

                    // Unit Roles need to be deleted at the end of a mission
                    UnitRoleStore.Clear();
                    // The store, the role map and the ambusher list are emptied whether or not BEX
                    // components are in use.
                    AmbushersYetToFire.Clear();
                }
            }
        }
        #endregion



        #region Torso Protection Trickery
        [HarmonyPatch(typeof(ToHit), "GetStoodUpModifier")]
        public static class ToHit_GetStoodUpModifier
        {
            /// <summary>
            /// For quads the stood-up modifier drops to 0 while they have no hip crits; other mechs
            /// and hip-damaged quads keep the vanilla value. A missing store entry throws inside
            /// the try, is logged, and leaves the value unchanged.
            /// </summary>
            private static void Postfix(ToHit __instance, ref float __result, AbstractActor attacker)
            {
                try
                {
                    Mech asMech = (attacker as Mech);
                    if (asMech != null)
                    {
                        if (attacker.StoodUpThisRound)
                        {
                            // Quads without hip crits have no stood up penalty
                            if (MechTTRuleInfo.MechTTStatStore[asMech.uid].QuadMech && MechTTRuleInfo.MechTTStatStore[asMech.uid].HipCrits <= 0) { __result = 0; }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }
        #endregion




        #region Life Support Injury
        [HarmonyPatch(typeof(Mech), "CheckForHeatDamage")]
        public static class Mech_CheckForHeatDamage_Patch
        {
            /// <summary>
            /// Before vanilla heat damage, an overheated, living mech that is not past max heat and
            /// has a life support crit has its pilot injured by 1. A pilot still conscious triggers
            /// voice, music for the local player's team and a floatie. An incapacitated pilot gets
            /// the mech flagged for death and the death handled at once. Errors, such as a missing
            /// store entry, are logged and swallowed.
            /// </summary>
            public static void Prefix(Mech __instance, int stackID, string attackerID)
            {
                try
                {
                    if (!__instance.IsFlaggedForDeath && !__instance.IsDead && __instance.IsOverheated && !__instance.IsPastMaxHeat
                            && MechTTRuleInfo.MechTTStatStore[__instance.uid].LifeSupportCrit)
                    {
                        // The attacker is resolved from the GUID passed into CheckForHeatDamage.
                        AbstractActor sourceActor = __instance.Combat.FindActorByGUID(attackerID);
                        // Damage counts as self-inflicted overheat when the attacker GUID is the
                        // mech's own, and as enemy overheat otherwise.
                        DamageType instigatorDamageType = sourceActor.GUID == __instance.GUID ? DamageType.OverheatSelf : DamageType.OverheatEnemy;
                        __instance.pilot.InjurePilot(__instance.GUID, stackID, 1, instigatorDamageType, null, sourceActor);
                        if (!__instance.pilot.IsIncapacitated)
                        {
                            AudioEventManager.SetPilotVOSwitch(AudioSwitch_dialog_dark_light.combat, __instance);
                            AudioEventManager.PlayPilotVO(VOEvents.Mech_Engine_Heat, __instance, null, null);

                            if (__instance.team.LocalPlayerControlsTeam)
                            {
                                AudioEventManager.PlayAudioEvent("audioeventdef_musictriggers_combat", "friendly_warrior_injured", null, null);
                            }

                            // Text update
                            UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(__instance, "DAMAGED LIFE SUPPORT: PILOT INJURED", FloatieMessage.MessageNature.Debuff, true)));
                        }
                        else
                        {
                            // The mech is flagged for death with the pilot-killed method and the
                            // overheat damage type, then HandleDeath is called with the attacker
                            // id.
                            __instance.FlagForDeath("Pilot Killed", DeathMethod.PilotKilled, instigatorDamageType, 1, stackID, attackerID, false);
                            UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(__instance, new Text("DAMAGED LIFE SUPPORT: PILOT INCAPACITATED!"), FloatieMessage.MessageNature.Debuff, true)));
                            __instance.HandleDeath(attackerID);
                            return;   // skip rest of method in case the mech was destroyed
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        [HarmonyPatch(typeof(MechShutdownSequence), "CheckForHeatDamage")]
        public static class MechShutdownSequence_CheckForHeatDamage_Patch
        {
            /// <summary>
            /// Adds the life support injury to shutdowns only when the game constants say a
            /// shutdown does not already cause injury. The owning mech is read from the sequence's
            /// OwningMech property through Traverse, and the sequence's GUID and root GUID are
            /// passed as the ids for the injury and death calls.
            /// </summary>
            public static void Postfix(MechShutdownSequence __instance, string ___instigatorGUID)
            {
                try
                {
                    if (!UnityGameInstance.BattleTechGame.Combat.Constants.Heat.ShutdownCausesInjury)
                    {
                        Mech ownerMech = Traverse.Create(__instance).Property("OwningMech").GetValue<Mech>();

                        // No overheat check is made here: any shutdown of a living mech with a
                        // life support crit injures the pilot.
                        if (!ownerMech.IsFlaggedForDeath && !ownerMech.IsDead && MechTTRuleInfo.MechTTStatStore[ownerMech.uid].LifeSupportCrit)
                        {
                            DamageType instigatorDamageType = ___instigatorGUID == ownerMech.GUID ? DamageType.OverheatSelf : DamageType.OverheatEnemy;
                            AbstractActor sourceActor = UnityGameInstance.BattleTechGame.Combat.FindActorByGUID(___instigatorGUID);
                            ownerMech.pilot.InjurePilot(__instance.SequenceGUID.ToString(), __instance.RootSequenceGUID, 1, instigatorDamageType, null, sourceActor);
                            
                            if (!ownerMech.pilot.IsIncapacitated)
                            {
                                AudioEventManager.SetPilotVOSwitch(AudioSwitch_dialog_dark_light.combat, ownerMech);
                                AudioEventManager.PlayPilotVO(VOEvents.Mech_Engine_Heat, ownerMech, null, null);

                                if (ownerMech.team.LocalPlayerControlsTeam)
                                {
                                    AudioEventManager.PlayAudioEvent("audioeventdef_musictriggers_combat", "friendly_warrior_injured", null, null);
                                }

                                // Show output
                                UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(ownerMech, new Text("DAMAGED LIFE SUPPORT: PILOT INJURED"), FloatieMessage.MessageNature.Debuff, true)));
                            }
                            else
                            {
                                ownerMech.FlagForDeath("Pilot Killed", DeathMethod.PilotKilled, instigatorDamageType, 1, __instance.RootSequenceGUID, ___instigatorGUID, false);
                                UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(ownerMech, new Text("DAMAGED LIFE SUPPORT: PILOT INCAPACITATED!"), FloatieMessage.MessageNature.Debuff, true)));
                                ownerMech.HandleDeath(___instigatorGUID);
                                return;   // skip rest of method in case the mech was destroyed
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }
        #endregion




        #region Overridden GetComponentInSlot
        // While checking for crits, filters out slots that cannot be critted
        [HarmonyPatch(typeof(Mech), "GetComponentInSlot")]
        public static class Mech_GetComponentInSlot
        {
            /// <summary>
            /// Acts only on a found component during crit checks. When BEX components are off and
            /// the mech is not a fake vehicle, a centre torso slot survives only when a new
            /// NetworkRandom roll is at or below CTSlotCritChance, and components tagged
            /// not_critable_wo_components are dropped. Not_critable and destroyed components are
            /// dropped whether or not components are on. The CheckForCrit prefix treats a null as
            /// an empty slot.
            /// </summary>
            public static void Postfix(Mech __instance, ref MechComponent __result, ChassisLocations location)
            {
                if (__result != null)
                {
                    if (BTComponents.CheckingForCrit)
                    {
                        // MechTTStatStore is indexed directly here, so the mech needs an entry;
                        // Mech_InitStats adds one for every mech.
                        if (!Core.UsingComponents() && !MechTTRuleInfo.MechTTStatStore[__instance.uid].FakeVee)
                        {
                            if (location == ChassisLocations.CenterTorso)
                            {
                                NetworkRandom random = new NetworkRandom();
                                float roll = random.Float(0, 1);
                                // Example: with CTSlotCritChance 0.25, a roll of 0.6 discards the
                                // slot and a roll of 0.2 keeps it.
                                if (roll > Core.Settings.CTSlotCritChance)
                                {
                                    __result = null;
                                    return;
                                }
                            }
                            if (__result.componentDef != null)
                            {
                                if (__result.componentDef.ComponentTags.Contains("not_critable_wo_components"))
                                {
                                    __result = null;
                                    return;
                                }
                            }
                        }
                        if (__result.componentDef != null)
                        {
                            // This filter runs with or without BEX components, so destroyed gear
                            // is never chosen again by a crit check.
                            if (__result.componentDef.ComponentTags.Contains("not_critable") || __result.DamageLevel == ComponentDamageLevel.Destroyed)
                            {
                                __result = null;
                                return;
                            }
                        }
                    }
                }
            }
        }
        #endregion




        #region OnLocationDestroyed
        [HarmonyPatch(typeof(Mech), "OnLocationDestroyed")]
        public static class Mech_OnLocationDestroyed
        {
            /// <summary>
            /// For bipeds that are not fake vehicles, losing an arm cancels that arm's accuracy
            /// effect and adds its hand effect unless one already exists. Only one of the two hand
            /// branches runs per call, matching the single destroyed location. The store is indexed
            /// directly, so the mech must have an entry.
            /// </summary>
            public static void Postfix(Mech __instance, ChassisLocations location)
            {
                if (!MechTTRuleInfo.MechTTStatStore[__instance.uid].FakeVee && !MechTTRuleInfo.MechTTStatStore[__instance.uid].QuadMech)
                {
                    EffectManager effectManager = UnityGameInstance.BattleTechGame.Combat.EffectManager;
                    List<Effect> allEffectsTargeting = effectManager.GetAllEffectsTargeting(__instance);
                    bool leftArmDestroyed = location == ChassisLocations.LeftArm;
                    bool rightArmDestroyed = location == ChassisLocations.RightArm;
                    bool hadLeftHandEffect = false;
                    bool hadRightHandEffect = false;
                    foreach (Effect item in allEffectsTargeting)
                    {
                        // Effects are matched by the id string they were created with, so the ids
                        // used in DamageComponent and here must stay the same.
                        if (leftArmDestroyed && item.id == "LeftArmAccuracyEffect")
                        {
                            effectManager.CancelEffect(item, true);
                        }
                        if (rightArmDestroyed && item.id == "RightArmAccuracyEffect")
                        {
                            effectManager.CancelEffect(item, true);
                        }
                        if (item.id == "leftHandEffect")
                        {
                            hadLeftHandEffect = true;
                        }
                        if (item.id == "rightHandEffect")
                        {
                            hadRightHandEffect = true;
                        }
                    }
                    if (leftArmDestroyed && !hadLeftHandEffect)
                    {
                                                effectManager.CreateEffect(BEXStatusEffects.LeftHandEffect, "leftHandEffect", RandomEffectId(), __instance, __instance, default(WeaponHitInfo), 0, false);
                    }
                    else if (rightArmDestroyed && !hadRightHandEffect)
                    {
                                                effectManager.CreateEffect(BEXStatusEffects.RightHandEffect, "rightHandEffect", RandomEffectId(), __instance, __instance, default(WeaponHitInfo), 0, false);
                    }
                }
            }

            internal static int RandomEffectId() => UnityEngine.Random.Range(1, int.MaxValue);
        }
        #endregion



        #region Overriden DamageComponent!!
        /// <summary>
        /// Turns crits on the added gear into tabletop effects and counters. The prefix can refuse
        /// a crit by returning false; ignoringCrit then tells the postfix, which Harmony still
        /// runs, to skip its work once and reset the flag. Motive system crits also return false,
        /// but without raising the flag.
        /// </summary>
        [HarmonyPatch(typeof(MechComponent), "DamageComponent")]
        public static class MechComponent_DamageComponent
        {
            /// <summary>
            /// Raised by each crit-ignore branch of the prefix and cleared by the next postfix,
            /// which relies on the prefix and postfix of one DamageComponent call running back to
            /// back.
            /// </summary>
            private static bool ignoringCrit = false;


            /// <summary>
            /// damageLevel is passed by ref, so the engine branch can raise it to Destroyed and the
            /// original then records full destruction. The prefix returns true on every path that
            /// neither ignores a crit nor handles a motive system, so the original damage still
            /// applies.
            /// </summary>
            public static bool Prefix(MechComponent __instance, ref ComponentDamageLevel damageLevel, bool applyEffects)
            {
                EffectManager combatEffMan = UnityGameInstance.BattleTechGame.Combat.EffectManager;
                // Handling for motive systems
                if (__instance.Description.Id.StartsWith("Gear_BEX_MotiveSystem"))
                {
                    // Motive system crits are handled only at Penalized with effects applied;
                    // other levels fall through to the generic code below.
                    if (applyEffects && damageLevel == ComponentDamageLevel.Penalized)
                    {
                        List<Effect> allEffectsTargeting = combatEffMan.GetAllEffectsTargeting(__instance.parent);
                        bool hadMotiveEffect = false;
                        foreach (Effect effect in allEffectsTargeting)
                        {
                            // Check for motive damage to walk/sprint
                            if (effect.id == "motiveSystemLoss")
                            {
                                // Existing walk and sprint loss effects are grown rather than
                                // duplicated: each value is parsed, the effect is cancelled, and
                                // it is recreated from its own EffectData with the new value. With
                                // MotiveCritMovementLoss L, walk grows by L and sprint by 1.5L, or
                                // by L / 1.5 × 2 under the run movement rules; L = 30 gives 45 or
                                // 40.
                                float originalWalkValue = float.Parse(effect.EffectData.statisticData.modValue, CultureInfo.InvariantCulture);
                                EffectData statusEffectData = effect.EffectData;
                                combatEffMan.CancelEffect(effect, true);
                                statusEffectData.statisticData.modValue = (originalWalkValue + Core.Settings.MotiveCritMovementLoss).ToString(CultureInfo.InvariantCulture);
                                combatEffMan.CreateEffect(statusEffectData, "motiveSystemLoss", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                hadMotiveEffect = true;
                            }
                            if (effect.id == "motiveSystemLossSprint")
                            {
                                float originalSprintValue = float.Parse(effect.EffectData.statisticData.modValue, CultureInfo.InvariantCulture);
                                EffectData statusEffectData = effect.EffectData;
                                combatEffMan.CancelEffect(effect, true);
                                // Apply loss 1.5x as much and 2x in TT run?
                                if (Core.Settings.UsingRunMovementRules)
                                    statusEffectData.statisticData.modValue = (originalSprintValue + (Core.Settings.MotiveCritMovementLoss / 1.5f * 2f)).ToString(CultureInfo.InvariantCulture);
                                else statusEffectData.statisticData.modValue = (originalSprintValue + (Core.Settings.MotiveCritMovementLoss * 1.5f)).ToString(CultureInfo.InvariantCulture);
                                combatEffMan.CreateEffect(statusEffectData, "motiveSystemLossSprint", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                            }
                        }
                        // Motive effect at value does not exist
                        if (!hadMotiveEffect)
                        {
                            // On the first motive crit both templates are created. Under run rules
                            // the sprint template's value is first set to L / 1.5 × 2, computed as
                            // a double.
                            EffectData statusEffectData = BEXStatusEffects.MotiveSystemEffect1;
                            EffectData statusEffectData2 = BEXStatusEffects.MotiveSystemEffect2;
                            if (Core.Settings.UsingRunMovementRules) statusEffectData2.statisticData.modValue = (Core.Settings.MotiveCritMovementLoss / 1.5 * 2d).ToString(CultureInfo.InvariantCulture);
                            combatEffMan.CreateEffect(statusEffectData, "motiveSystemLoss", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                            combatEffMan.CreateEffect(statusEffectData2, "motiveSystemLossSprint", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                        }

                        // Show output
                        if (!__instance.parent.IsFlaggedForDeath && !__instance.parent.IsDead)
                        {
                            // The floatie is skipped for units already flagged for death or dead.
                            UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(__instance.parent, "MOTIVE SYSTEM DAMAGE", FloatieMessage.MessageNature.CriticalHit, false)));
                        }

                        // End immediately to block criticals messages but do nothing
                        return false;
                    }
                }
                // Components that are not yet destroyed, plus engines, get their crit effects applied
                bool isVanillaEngine = __instance.Description.Id.StartsWith("Gear_XL_Engine") || __instance.Description.Id.StartsWith("Gear_Light_Engine");
                // Component rules run only with BEX components on and for any damage level above
                // Functional. They skip components already destroyed, except the BEX engine and
                // vanilla XL and Light engines, including Gear_XL_Engine_Clan through its prefix;
                // engines keep counting crits after destruction.
                bool doingComponentStuff = Core.UsingComponents() && ((__instance.DamageLevel != ComponentDamageLevel.Destroyed || __instance.Description.Id == "Gear_BEX_Engine") || isVanillaEngine) && damageLevel != ComponentDamageLevel.Functional;
                if (doingComponentStuff)
                {
                    Mech parentMech = __instance.parent as Mech;
                    // Vehicles and other non-mech parents skip every rule below, and the prefix
                    // returns true.
                    if (parentMech != null)
                    {
                        List<Effect> allEffectsTargeting = combatEffMan.GetAllEffectsTargeting(__instance.parent);
                        bool applyLegActuatorLoss = false;
                        // First pass, for leg gear only. With applyEffects on a chassis tagged
                        // mech_quirk_protectedactuators, a crit is ignored when Random.value is
                        // above 0.5, which is about half of them; a floatie is shown before any
                        // effect is created.
                        switch (__instance.Description.Id)
                        {
                            case "Gear_BEX_Hip":
                            case "Gear_BEX_LegUpper":
                            case "Gear_BEX_LegLower":
                            case "Gear_BEX_Foot":

                                // Handling for protected actuator quirk
                                if (applyEffects && parentMech.MechDef.Chassis != null && parentMech.MechDef.Chassis.ChassisTags.Contains("mech_quirk_protectedactuators"))
                                {
                                    bool isCritIgnored = UnityEngine.Random.value > 0.5f;
                                    if (isCritIgnored)
                                    {
                                        string str = Strings.T("MECH QUIRK: PROTECTED ACTUATORS {0} CRIT IGNORED", __instance.Name);
                                        __instance.parent.Combat.MessageCenter.PublishMessage(new FloatieMessage(__instance.parent.GUID, __instance.parent.GUID, str, FloatieMessage.MessageNature.CriticalHit));

                                        ignoringCrit = true;
                                        return false;
                                    }
                                }
                                break;
                            // Ignore
                            default:
                                break;
                        }

                        // Second pass: per-gear effects and counters. Cases that check
                        // applyEffects skip their work when it is false; the hand, hip and leg
                        // cases act either way.
                        switch (__instance.Description.Id)
                        {
                            case "Gear_BEX_LifeSupport":
                                if (applyEffects)
                                {
                                    // Only the flag is set here; the pilot injuries happen later
                                    // in the heat patches.
                                    MechTTRuleInfo.MechTTStatStore[parentMech.uid].LifeSupportCrit = true;
                                }
                                break;
                            case "Gear_BEX_Sensors":
                            case "Gear_Quirk_TRSS2L3_Tracking_Equipment_CE":
                                if (applyEffects)
                                {
                                    // A sensor crit below Destroyed adds the first sensor effect.
                                    // A destroying crit either swaps sensorsHitEffect for the
                                    // destroyed effect or, about half the time, is ignored with a
                                    // floatie while the component keeps its level.
                                    if (damageLevel != ComponentDamageLevel.Destroyed)
                                    {
                                                                                combatEffMan.CreateEffect(BEXStatusEffects.SensorsEffect1, "sensorsHitEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                    }
                                    else
                                    {
                                        if (UnityEngine.Random.value > 0.5)
                                        {
                                            foreach (Effect effect in allEffectsTargeting)
                                            {
                                                if (effect.id == "sensorsHitEffect")
                                                {
                                                    combatEffMan.CancelEffect(effect, true);
                                                }
                                            }
                                                                                        combatEffMan.CreateEffect(BEXStatusEffects.SensorsEffect2, "sensorsDestroyedEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                        }
                                        else
                                        {
                                            string str = Strings.T("SENSORS CRIT IGNORED, HIT PREVIOUS CRIT LOCATION");
                                            __instance.parent.Combat.MessageCenter.PublishMessage(new FloatieMessage(__instance.parent.GUID, __instance.parent.GUID, str, FloatieMessage.MessageNature.CriticalHit));
                                            ignoringCrit = true;
                                            return false;
                                        }
                                    }
                                }
                                break;
                            case "Gear_BEX_Engine":
                            case "Gear_XL_Engine":
                            case "Gear_Light_Engine":
                            case "Gear_XL_Engine_Clan":
                                // A crit may land on an already critted engine slot and be ignored
                                if (applyEffects)
                                {
                                    // Random.value can return exactly 1, which is folded to 0 so
                                    // the roll stays below 1. For each torso side, the chance to
                                    // ignore a crit is the crits already counted on that side
                                    // divided by the engine component's inventory size.
                                    float roll = UnityEngine.Random.value;
                                    if (roll >= 1) { roll = 0; }

                                    // Left torso
                                    if (__instance.LocationDef.Location == ChassisLocations.LeftTorso)
                                    {
                                        // Example for a side engine part of size 3 with one prior
                                        // crit: a roll below 0.333 is ignored; otherwise the count
                                        // becomes 2, and a third crit reaches 3 and forces
                                        // damageLevel to Destroyed. The first crit on a side is
                                        // never ignored, because its count is 0.
                                        if (MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineLeftCrits != 0 && (roll < (float)MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineLeftCrits / __instance.inventorySize))
                                        {
                                            string str = Strings.T("ENGINE CRIT IGNORED, HIT PREVIOUS CRIT LOCATION");
                                            __instance.parent.Combat.MessageCenter.PublishMessage(new FloatieMessage(__instance.parent.GUID, __instance.parent.GUID, str, FloatieMessage.MessageNature.CriticalHit));
                                            ignoringCrit = true;
                                            return false;
                                        }
                                        MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineLeftCrits++;
                                        if (MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineLeftCrits >= __instance.inventorySize) { damageLevel = ComponentDamageLevel.Destroyed; }
                                    }
                                    // Right torso
                                    else if (__instance.LocationDef.Location == ChassisLocations.RightTorso)
                                    {
                                        if (MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineRightCrits != 0 && (roll < (float)MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineRightCrits / __instance.inventorySize))
                                        {
                                            string str = Strings.T("ENGINE CRIT IGNORED, HIT PREVIOUS CRIT LOCATION");
                                            __instance.parent.Combat.MessageCenter.PublishMessage(new FloatieMessage(__instance.parent.GUID, __instance.parent.GUID, str, FloatieMessage.MessageNature.CriticalHit));
                                            ignoringCrit = true;
                                            return false;
                                        }
                                        MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineRightCrits++;
                                        if (MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineRightCrits >= __instance.inventorySize) { damageLevel = ComponentDamageLevel.Destroyed; }
                                    }
                                    // Center torso
                                    else if (__instance.LocationDef.Location == ChassisLocations.CenterTorso)
                                    {
                                        // The centre torso follows the same rule with its own
                                        // counter, so crits on one torso never change the ignore
                                        // chance in another.
                                        if (MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineCenterCrits != 0 && 
                                            (roll < (float)MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineCenterCrits / __instance.inventorySize))
                                        {
                                            string str = Strings.T("ENGINE CRIT IGNORED, HIT PREVIOUS CRIT LOCATION");
                                            __instance.parent.Combat.MessageCenter.PublishMessage(new FloatieMessage(__instance.parent.GUID, __instance.parent.GUID, str, FloatieMessage.MessageNature.CriticalHit));
                                            ignoringCrit = true;
                                            return false;
                                        }
                                        MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineCenterCrits++;
                                        if (MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineCenterCrits >= __instance.inventorySize) { damageLevel = ComponentDamageLevel.Destroyed; }
                                    }

                                    // General stuff - every engine crit counts towards the total
                                    MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineCrits++;
                                }
                                // Without effects, count the side torso engine slots as fully critted
                                else
                                {
                                    // Left torso
                                    if (__instance.LocationDef.Location == ChassisLocations.LeftTorso)
                                    {
                                        // A crit without effects marks that side's engine part as
                                        // fully critted. The total rises by the slots not yet
                                        // counted, so a size-3 part with one slot counted adds 2.
                                        // Centre torso parts are not counted on this path.
                                        MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineCrits += __instance.inventorySize - MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineLeftCrits;
                                        MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineLeftCrits = __instance.inventorySize;
                                    }
                                    // Right torso
                                    if (__instance.LocationDef.Location == ChassisLocations.RightTorso)
                                    {
                                        MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineCrits += __instance.inventorySize - MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineRightCrits;
                                        MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineRightCrits = __instance.inventorySize;
                                    }
                                }

                                // General stuff
                                if (MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineCrits > 0)
                                {
                                    // Cancel any existing one so we can update it
                                    foreach (Effect effect in allEffectsTargeting)
                                    {
                                        // The engine heat effect is replaced, not stacked: any
                                        // existing ctCritEffect is cancelled before a new one is
                                        // made.
                                        if (effect.id == "ctCritEffect")
                                        {
                                            combatEffMan.CancelEffect(effect, true);
                                        }
                                    }
                                    // The new value is EngineShieldingCritHeat × EngineCrits, so 5
                                    // per crit with 3 crits gives 15.
                                    EffectData statusEffectData = BEXStatusEffects.EngineEffect;
                                    // Set some value
                                    statusEffectData.statisticData.modValue = (Core.Settings.EngineShieldingCritHeat * MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineCrits).ToString(CultureInfo.InvariantCulture);
                                    combatEffMan.CreateEffect(statusEffectData, "ctCritEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                }
                                break;
                            // A crit that would destroy the gyro, before the first destruction is
                            // recorded, is ignored with chance 1 / inventorySize: 25% for a gyro
                            // of size 4. Penalized gyro crits, and crits after GyroDestroyed is
                            // set, are never ignored here.
                            case "Gear_BEX_Gyro":
                            case "Gear_BEX_Gyro_Compact":
                                if (applyEffects)
                                {
                                    if (damageLevel == ComponentDamageLevel.Destroyed && MechTTRuleInfo.MechTTStatStore[parentMech.uid].GyroDestroyed == false)
                                    {
                                        // Attempt Crit Ignore
                                        if (UnityEngine.Random.value < 1f / __instance.inventorySize)
                                        {
                                            string str = Strings.T("GYRO CRIT IGNORED, HIT PREVIOUS CRIT LOCATION");
                                            __instance.parent.Combat.MessageCenter.PublishMessage(new FloatieMessage(__instance.parent.GUID, __instance.parent.GUID, str, FloatieMessage.MessageNature.CriticalHit));
                                            ignoringCrit = true;
                                            return false;
                                        }
                                    }
                                }
                                break;
                            case "Gear_BEX_Shoulder":
                                if (applyEffects)
                                {
                                    // A shoulder crit replaces any existing accuracy effect for
                                    // that arm with one set to 4. Any location other than LeftArm
                                    // is treated as the right arm.
                                    if (__instance.LocationDef.Location == ChassisLocations.LeftArm)
                                    {
                                        foreach (Effect effect in allEffectsTargeting)
                                        {
                                            if (effect.id == "LeftArmAccuracyEffect")
                                            {
                                                combatEffMan.CancelEffect(effect, true);
                                            }
                                        }
                                        EffectData statusEffectData = BEXStatusEffects.LeftArmAccuracyEffect;
                                        statusEffectData.statisticData.modValue = (4f).ToString(CultureInfo.InvariantCulture);
                                        combatEffMan.CreateEffect(statusEffectData, "LeftArmAccuracyEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                    }
                                    else
                                    {
                                        foreach (Effect effect in allEffectsTargeting)
                                        {
                                            if (effect.id == "RightArmAccuracyEffect")
                                            {
                                                combatEffMan.CancelEffect(effect, true);
                                            }
                                        }
                                        EffectData statusEffectData = BEXStatusEffects.RightArmAccuracyEffect;
                                        statusEffectData.statisticData.modValue = (4f).ToString(CultureInfo.InvariantCulture);
                                        combatEffMan.CreateEffect(statusEffectData, "RightArmAccuracyEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                    }
                                }
                                break;
                            case "Gear_BEX_ArmUpper":
                            case "Gear_BEX_ArmLower":
                                if (applyEffects)
                                {
                                    // Upper and lower arm crits raise an existing arm accuracy
                                    // effect by 1 only while it is below 2, so 1 becomes 2 and
                                    // then stops; a 4 from a shoulder crit is left alone. An
                                    // existing effect at 2 or more still counts as found, so no
                                    // template copy is added.
                                    bool effectAffectedYet = false;
                                    if (__instance.LocationDef.Location == ChassisLocations.LeftArm)
                                    {
                                        foreach (Effect effect in allEffectsTargeting)
                                        {
                                            if (effect.id == "LeftArmAccuracyEffect")
                                            {
                                                EffectData statusEffectData = effect.EffectData;
                                                float oldAccuracyValue = float.Parse(statusEffectData.statisticData.modValue, CultureInfo.InvariantCulture);
                                                // DO NOT PENALIZE MORE THAN 2 TO ACC FROM THIS
                                                if (oldAccuracyValue < 2f)
                                                {
                                                    combatEffMan.CancelEffect(effect, true);
                                                    statusEffectData.statisticData.modValue = (oldAccuracyValue + 1f).ToString(CultureInfo.InvariantCulture);
                                                    combatEffMan.CreateEffect(statusEffectData, "LeftArmAccuracyEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                                }
                                                effectAffectedYet = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        foreach (Effect effect in allEffectsTargeting)
                                        {
                                            if (effect.id == "RightArmAccuracyEffect")
                                            {
                                                EffectData statusEffectData = effect.EffectData;
                                                float oldAccuracyValue = float.Parse(statusEffectData.statisticData.modValue, CultureInfo.InvariantCulture);
                                                // DO NOT PENALIZE MORE THAN 2 TO ACC FROM THIS
                                                if (oldAccuracyValue < 2f)
                                                {
                                                    combatEffMan.CancelEffect(effect, true);
                                                    statusEffectData.statisticData.modValue = (oldAccuracyValue + 1f).ToString(CultureInfo.InvariantCulture);
                                                    combatEffMan.CreateEffect(statusEffectData, "RightArmAccuracyEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                                }
                                                effectAffectedYet = true;
                                            }
                                        }
                                    }

                                    // When no accuracy effect exists yet, the template is created
                                    // with its own value.
                                    if (!effectAffectedYet)
                                    {
                                        if (__instance.LocationDef.Location == ChassisLocations.LeftArm)
                                        {
                                                                                        combatEffMan.CreateEffect(BEXStatusEffects.LeftArmAccuracyEffect, "LeftArmAccuracyEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                        }
                                        else
                                        {
                                                                                        combatEffMan.CreateEffect(BEXStatusEffects.RightArmAccuracyEffect, "RightArmAccuracyEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                        }
                                    }
                                }
                                break;
                            // Hand and battle fist crits add that arm's hand effect on every crit,
                            // whatever applyEffects is.
                            case "Gear_BEX_Hand":
                            case "Gear_BEX_Battlefist":
                                if (__instance.LocationDef.Location == ChassisLocations.LeftArm)
                                {
                                                                        combatEffMan.CreateEffect(BEXStatusEffects.LeftHandEffect, "leftHandEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                }
                                else
                                {
                                                                        combatEffMan.CreateEffect(BEXStatusEffects.RightHandEffect, "rightHandEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                }
                                break;
                            case "Gear_BEX_Hip":
                                // Every hip crit raises HipCrits. For quads, the second hip crit
                                // adds the two-hip effect pair, and the fourth or any later one
                                // adds the four-hip pair; the third adds neither. A front-leg hip
                                // crit also adds 4 to the quad melee accuracy effect. Bipeds get
                                // the hip effect pair for the side that was hit.
                                MechTTRuleInfo.MechTTStatStore[parentMech.uid].HipCrits++;
                                if (MechTTRuleInfo.MechTTStatStore[parentMech.uid].QuadMech)
                                {
                                    if (MechTTRuleInfo.MechTTStatStore[parentMech.uid].HipCrits >= 4)
                                    {
                                                                                combatEffMan.CreateEffect(BEXStatusEffects.QuadHipEffect2, "quadfourhipEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                                                                combatEffMan.CreateEffect(BEXStatusEffects.RightHipEffect2, "righthipEffect2", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                    }
                                    else if (MechTTRuleInfo.MechTTStatStore[parentMech.uid].HipCrits == 2)
                                    {
                                                                                combatEffMan.CreateEffect(BEXStatusEffects.QuadHipEffect1, "quadtwohipEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                                                                combatEffMan.CreateEffect(BEXStatusEffects.LeftHipEffect2, "lefthipEffect2", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                    }

                                    // Direct hip crit in the front legs worsens melee accuracy
                                    if (__instance.LocationDef.Location == ChassisLocations.LeftArm || __instance.LocationDef.Location == ChassisLocations.RightArm)
                                    {
                                        // A front-leg hip crit adds 4 to the existing
                                        // QuadLegAccuracyEffect or starts a new one at 4.
                                        float valueToSet = 4;
                                        bool effectAffectedHip = false;
                                        foreach (Effect effect in allEffectsTargeting)
                                        {
                                            if (effect.id == "QuadLegAccuracyEffect")
                                            {
                                                EffectData statusEffectData = effect.EffectData;
                                                float oldAccuracyValue = float.Parse(statusEffectData.statisticData.modValue, CultureInfo.InvariantCulture);
                                                combatEffMan.CancelEffect(effect, true);
                                                statusEffectData.statisticData.modValue = (oldAccuracyValue + valueToSet).ToString(CultureInfo.InvariantCulture);
                                                combatEffMan.CreateEffect(statusEffectData, "QuadLegAccuracyEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                                effectAffectedHip = true;
                                            }
                                        }
                                        if (!effectAffectedHip)
                                        {
                                            EffectData statusEffectData = BEXStatusEffects.QuadLegMeleeAccEffect;
                                            statusEffectData.statisticData.modValue = valueToSet.ToString(CultureInfo.InvariantCulture);
                                            combatEffMan.CreateEffect(statusEffectData, "QuadLegAccuracyEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                        }
                                    }
                                }
                                else
                                {
                                    if (__instance.LocationDef.Location == ChassisLocations.LeftLeg)
                                    {
                                                                                combatEffMan.CreateEffect(BEXStatusEffects.LeftHipEffect1, "lefthipEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                                                                combatEffMan.CreateEffect(BEXStatusEffects.LeftHipEffect2, "lefthipEffect2", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                    }
                                    else
                                    {
                                                                                combatEffMan.CreateEffect(BEXStatusEffects.RightHipEffect1, "righthipEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                                                                combatEffMan.CreateEffect(BEXStatusEffects.RightHipEffect2, "righthipEffect2", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                    }
                                }
                                break;
                            // Damage to individual legs adds to the existing walk and run loss
                            case "Gear_BEX_LegUpper":
                            case "Gear_BEX_LegLower":
                            case "Gear_BEX_Foot":
                                // Upper leg, lower leg and foot crits grow existing leg loss
                                // effects: walk by ActuatorMovementLoss and sprint by 1.5 times
                                // that, for example 20 and 30. When no walk effect exists,
                                // applyLegActuatorLoss creates both templates after the switch.
                                bool legAffectedYet = false;
                                foreach (Effect effect in allEffectsTargeting)
                                {
                                    if (effect.id == "legActuatorLoss")
                                    {
                                        float originalWalkValue = float.Parse(effect.EffectData.statisticData.modValue, CultureInfo.InvariantCulture);
                                        EffectData statusEffectData = effect.EffectData;
                                        combatEffMan.CancelEffect(effect, true);
                                        statusEffectData.statisticData.modValue = (originalWalkValue + (Core.Settings.ActuatorMovementLoss)).ToString(CultureInfo.InvariantCulture);
                                        combatEffMan.CreateEffect(statusEffectData, "legActuatorLoss", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                        legAffectedYet = true;
                                    }
                                    if (effect.id == "legActuatorLossSprint")
                                    {
                                        float originalSprintValue = float.Parse(effect.EffectData.statisticData.modValue, CultureInfo.InvariantCulture);
                                        EffectData statusEffectData = effect.EffectData;
                                        combatEffMan.CancelEffect(effect, true);
                                        statusEffectData.statisticData.modValue = (originalSprintValue + (Core.Settings.ActuatorMovementLoss * 1.5f)).ToString(CultureInfo.InvariantCulture);
                                        combatEffMan.CreateEffect(statusEffectData, "legActuatorLossSprint", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                    }
                                }
                                if (!legAffectedYet)
                                {
                                    applyLegActuatorLoss = true;
                                }

                                // Direct legs crit in the front quad legs worsens melee accuracy
                                if (MechTTRuleInfo.MechTTStatStore[parentMech.uid].QuadMech && (__instance.LocationDef.Location == ChassisLocations.LeftArm || __instance.LocationDef.Location == ChassisLocations.RightArm))
                                {
                                    // On a quad's front legs these crits also worsen melee
                                    // accuracy: +1 for a foot, +2 for an upper or lower leg, added
                                    // to the existing QuadLegAccuracyEffect or set on a new one.
                                    float valueToSet;
                                    if (__instance.Description.Id == "Gear_BEX_Foot") { valueToSet = 1; }
                                    else valueToSet = 2;
                                    bool effectAffectedLeg = false;
                                    foreach (Effect effect in allEffectsTargeting)
                                    {
                                        if (effect.id == "QuadLegAccuracyEffect")
                                        {
                                            EffectData statusEffectData = effect.EffectData;
                                            float oldAccuracyValue = float.Parse(statusEffectData.statisticData.modValue, CultureInfo.InvariantCulture);
                                            combatEffMan.CancelEffect(effect, true);
                                            statusEffectData.statisticData.modValue = (oldAccuracyValue + valueToSet).ToString(CultureInfo.InvariantCulture);
                                            combatEffMan.CreateEffect(statusEffectData, "QuadLegAccuracyEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                            effectAffectedLeg = true;
                                        }
                                    }
                                    if (!effectAffectedLeg)
                                    {
                                        EffectData statusEffectData = BEXStatusEffects.QuadLegMeleeAccEffect;
                                        statusEffectData.statisticData.modValue = valueToSet.ToString(CultureInfo.InvariantCulture);
                                        combatEffMan.CreateEffect(statusEffectData, "QuadLegAccuracyEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                    }
                                }
                                break;
                            // Ignore
                            default:
                                // Handling for AMS and MASC
                                if (__instance.Description.Id.Contains("Gear_AMS"))
                                {
                                    // Any other component with Gear_AMS in its id lowers the
                                    // operating AMS count by one for each crit that reaches this
                                    // case; Gear_MASC turns MASC off.
                                    MechTTRuleInfo.MechTTStatStore[parentMech.uid].OperatingAMS--;
                                }
                                else if (__instance.Description.Id.Contains("Gear_MASC"))
                                {
                                    MechTTRuleInfo.MechTTStatStore[parentMech.uid].OperatingMASC = false;
                                }
                                break;
                        }


                        // Apply leg actuator loss if it was not there yet
                        if (applyLegActuatorLoss)
                        {
                            // Created once with the template values; later leg crits grow these
                            // through the loop in the leg case.
                            EffectData statusEffectData = BEXStatusEffects.LegActuatorEffect1;
                            EffectData statusEffectData2 = BEXStatusEffects.LegActuatorEffect2;
                            combatEffMan.CreateEffect(statusEffectData, "legActuatorLoss", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                            combatEffMan.CreateEffect(statusEffectData2, "legActuatorLossSprint", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                        }



                        // Arm protection, given stuff like hands... do this regardless of how far damage went just for flavour reasons
                        if (__instance.Description.Id == "Gear_BEX_Shoulder" || __instance.Description.Id == "Gear_BEX_ArmUpper")
                        {
                            // Shoulder and upper arm crits add the upper arm damage effect, and
                            // shoulder and lower arm crits add the lower arm damage effect. Each
                            // is added only if that arm does not already have it, so a shoulder
                            // crit adds both.
                            bool effectAffectedArm = false;
                            if (__instance.LocationDef.Location == ChassisLocations.LeftArm)
                            {
                                foreach (Effect effect in allEffectsTargeting)
                                {
                                    if (effect.id == "leftarmUpperDmgEffect")
                                        effectAffectedArm = true;
                                }
                                if (!effectAffectedArm)
                                {
                                                                        combatEffMan.CreateEffect(BEXStatusEffects.LeftUpperArmDmgEffect, "leftarmUpperDmgEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                }
                            }
                            else
                            {
                                foreach (Effect effect in allEffectsTargeting)
                                {
                                    if (effect.id == "rightarmUpperDmgEffect")
                                        effectAffectedArm = true;
                                }
                                if (!effectAffectedArm)
                                {
                                                                        combatEffMan.CreateEffect(BEXStatusEffects.RightUpperArmDmgEffect, "rightarmUpperDmgEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                }
                            }
                        }
                        if (__instance.Description.Id == "Gear_BEX_Shoulder" || __instance.Description.Id == "Gear_BEX_ArmLower")
                        {
                            bool effectAffectedArm = false;
                            if (__instance.LocationDef.Location == ChassisLocations.LeftArm)
                            {
                                foreach (Effect effect in allEffectsTargeting)
                                {
                                    if (effect.id == "leftarmLowerDmgEffect")
                                        effectAffectedArm = true;
                                }
                                if (!effectAffectedArm)
                                {
                                                                        combatEffMan.CreateEffect(BEXStatusEffects.LeftLowerArmDmgEffect, "leftarmLowerDmgEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                }
                            }
                            else
                            {
                                foreach (Effect effect in allEffectsTargeting)
                                {
                                    if (effect.id == "rightarmLowerDmgEffect")
                                        effectAffectedArm = true;
                                }
                                if (!effectAffectedArm)
                                {
                                                                        combatEffMan.CreateEffect(BEXStatusEffects.RightLowerArmDmgEffect, "rightarmLowerDmgEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                }
                            }
                        }

                        // Bonus stuff
                        if (MechTTRuleInfo.MechTTStatStore[parentMech.uid].QuadMech && (__instance.Description.Id == "Gear_BEX_Hip" || __instance.Description.Id == "Gear_BEX_LegUpper") && (__instance.LocationDef.Location == ChassisLocations.LeftArm || __instance.LocationDef.Location == ChassisLocations.RightArm))
                        {
                            // Quad front hip and upper leg crits add 5 to the quad actuator damage
                            // effect each time; the first one creates it from the template.
                            bool effectAffectedRQuad = false;
                            foreach (Effect effect in allEffectsTargeting)
                            {
                                if (effect.id == "quadActuatorLowerDmgEffect")
                                {
                                    EffectData statusEffectData = effect.EffectData;
                                    float oldAccuracyValue = float.Parse(statusEffectData.statisticData.modValue, CultureInfo.InvariantCulture);
                                    combatEffMan.CancelEffect(effect, true);
                                    statusEffectData.statisticData.modValue = (oldAccuracyValue + 5).ToString(CultureInfo.InvariantCulture);
                                    combatEffMan.CreateEffect(statusEffectData, "quadActuatorLowerDmgEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                    effectAffectedRQuad = true;
                                }
                            }
                            if (!effectAffectedRQuad)
                            {
                                                                combatEffMan.CreateEffect(BEXStatusEffects.QuadLegActuatorDmgEffect, "quadActuatorLowerDmgEffect", RandomEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                            }
                        }
                    }
                }

                // Don't skip any damage yet
                return true;
            }

            /// <summary>
            /// Runs after every DamageComponent call, even when the prefix skipped the original. It
            /// first consumes ignoringCrit. Otherwise, for a living mech, it settles vanilla engine
            /// crits when components are off and handles searchlight loss. With components on, it
            /// also applies the hip and gyro stability and knockdown rules and the engine-crit
            /// death.
            /// </summary>
            public static void Postfix(MechComponent __instance, WeaponHitInfo hitInfo, ComponentDamageLevel damageLevel, bool applyEffects)
            {
                #region no components damage code

                // A refused crit clears the flag and does nothing else, so no death, knockdown or
                // stability update follows from it.
                if (ignoringCrit) { ignoringCrit = false; }
                else
                {
                    Mech parentMech = __instance.parent as Mech;
                    if (parentMech != null && !parentMech.IsDead && !parentMech.IsFlaggedForDeath)
                    {
                        // If Mech Components aren't loaded, deal with it in this area now that we're in the damge component calls
                        if (!Core.UsingComponents())
                        {
                            // Gear_XL_Engine_Clan also starts with Gear_XL_Engine, so it is
                            // excluded by name when plain XL engines are identified.
                            bool VanillaClanXLEngine = __instance.Description.Id.StartsWith("Gear_XL_Engine_Clan");
                            // Light Engines get 2 slots to critout
                            bool VanillaLightEngine = __instance.Description.Id.StartsWith("Gear_Light_Engine");
                            bool VanillaXLEngine = !VanillaClanXLEngine && __instance.Description.Id.StartsWith("Gear_XL_Engine");

                            // Clan XL and Light engines, and plain XL when EngineCritsToKill is
                            // above 3, survive while any XL or Light engine part is still
                            // functional; with none left the mech dies. A plain XL with
                            // EngineCritsToKill at 3 or less dies on the first crit that reaches
                            // here.
                            if (VanillaClanXLEngine || VanillaLightEngine || (Core.Settings.EngineCritsToKill > 3 && VanillaXLEngine))
                            {
                                bool hasEngineLeft = false;
                                // Find an engine left
                                foreach (MechComponent component in parentMech.allComponents)
                                {
                                    if (component.Description.Id.StartsWith("Gear_XL_Engine") && component.DamageLevel == ComponentDamageLevel.Functional) hasEngineLeft = true;
                                    if (component.Description.Id.StartsWith("Gear_Light_Engine") && component.DamageLevel == ComponentDamageLevel.Functional) hasEngineLeft = true;
                                }
                                if (!hasEngineLeft)
                                {
                                    __instance.parent.FlagForDeath("Vital component destroyed: " + __instance.Description.Name, DeathMethod.VitalComponentDestroyed, DamageType.Combat, __instance.Location, hitInfo.stackItemUID, hitInfo.attackerId, false);
                                }
                                // Code for giving Vanilla Engines heat equivilant penalties with no component
                                else
                                {
                                    EffectManager effMan = UnityGameInstance.BattleTechGame.Combat.EffectManager;
                                    // A surviving mech gets a ctCritEffect worth
                                    // EngineShieldingCritHeat × 2 for Clan XL and Light, or × 3
                                    // for plain XL: 5 per crit gives 10 or 15.
                                    int critsBeforeDestruction = 3;
                                    if (VanillaClanXLEngine || VanillaLightEngine) { critsBeforeDestruction = 2; }

                                    EffectData statusEffectData = BEXStatusEffects.EngineEffect;
                                    statusEffectData.statisticData.modValue = (Core.Settings.EngineShieldingCritHeat * critsBeforeDestruction).ToString(CultureInfo.InvariantCulture);
                                    effMan.CreateEffect(statusEffectData, "ctCritEffect", RandomEngineEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                }
                            }
                            else if (VanillaXLEngine)
                            {
                                __instance.parent.FlagForDeath("Vital component destroyed: " + __instance.Description.Name, DeathMethod.VitalComponentDestroyed, DamageType.Combat, __instance.Location, hitInfo.stackItemUID, hitInfo.attackerId, false);
                            }
                        }


                        // GENERIC Tabletop critical stuff
                        if (__instance.Description.Id == ("Gear_Quirk_Searchlight_CE"))
                        {
                            // When no functional Gear_Quirk_Searchlight_CE remains, the unit stops
                            // counting as lit and gets the low-light effects for the current
                            // light: one accuracy effect at dawn/dusk, and accuracy plus walk and
                            // run effects at night.
                            bool hasSearchlightLeft = false;
                            // Find a searchlight left
                            foreach (MechComponent component in parentMech.allComponents)
                            {
                                if (component.Description.Id == "Gear_Quirk_Searchlight_CE" && component.DamageLevel == ComponentDamageLevel.Functional) hasSearchlightLeft = true;
                            }
                            if (!hasSearchlightLeft)
                            {
                                if (parentMech != null)
                                {
                                    MechTTRuleInfo.MechTTStatStore[parentMech.uid].operatingSearchlight = false;
                                }
                                EffectManager effMan = UnityGameInstance.BattleTechGame.Combat.EffectManager;
                                // Without a working searchlight the low light penalties apply
                                if (Core.CurrentLight == LightValue.DawnDusk)
                                {
                                                                        effMan.CreateEffect(BEXStatusEffects.LowLightAccuracyEffect, "DawnDuskAccuracy", RandomLightEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                }
                                else if (Core.CurrentLight == LightValue.Night)
                                {
                                    EffectData statusEffectData = BEXStatusEffects.NoLightAccuracyEffect;
                                    EffectData statusEffectData2 = BEXStatusEffects.NoLightMovementEffect;
                                    EffectData statusEffectData3 = BEXStatusEffects.NoLightMovementEffect2;
                                    effMan.CreateEffect(statusEffectData, "NightAccuracy", RandomLightEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                    effMan.CreateEffect(statusEffectData2, "NightMovementSpeed", RandomLightEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                    effMan.CreateEffect(statusEffectData3, "NightRunSpeed", RandomLightEffectId(), __instance.parent, __instance.parent, default(WeaponHitInfo), 0, false);
                                }
                            }
                        }

                        // Code below here needs the components
                        if (!Core.UsingComponents()) { return; }



                        // The attack sequence can be null; the knockdown attribution below checks
                        // for that.
                        AttackDirector.AttackSequence attackSequence = __instance.parent.Combat.AttackDirector.GetAttackSequence(hitInfo.attackSequenceId);

                        // Hip crit causing minstability stuff
                        if (__instance.Description.Id == "Gear_BEX_Hip")
                        {
                            // Hip crits re-run UpdateMinStability through Traverse; the patch at
                            // the top of this class replaces that method with the hip and gyro
                            // floor.
                            Traverse.Create(parentMech).Method("UpdateMinStability", hitInfo).GetValue();
                        }


                        // Gyro crits can knock the mech down
                        if (__instance.Description.Id == "Gear_BEX_Gyro" || __instance.Description.Id == "Gear_BEX_Gyro_Compact")
                        {
                            // This rule makes it so that Gyro Crit's only instant kill once
                            if (damageLevel == ComponentDamageLevel.Destroyed && MechTTRuleInfo.MechTTStatStore[parentMech.uid].GyroDestroyed == false)
                            {
                                // The first destroyed-gyro crit knocks the mech down once. The
                                // attack is credited with the knockdown only when the attacker is
                                // another unit and the mech is among the sequence's affected
                                // targets.
                                MechTTRuleInfo.MechTTStatStore[parentMech.uid].GyroDestroyed = true;
                                parentMech.FlagForKnockdown();

                                if (attackSequence != null)
                                {
                                    if (__instance.parent != attackSequence.attacker)
                                    {
                                        if (attackSequence.allAffectedTargetIds.Contains(parentMech.GUID))
                                        {
                                            attackSequence.FlagAttackCausedKnockdown(parentMech.GUID);
                                        }
                                    }
                                }
                            }

                            // Update Standy-Byer State
                            Traverse.Create(parentMech).Method("UpdateMinStability", hitInfo).GetValue();
                            // While the gyro is not destroyed, a gyro crit knocks the mech down if
                            // it is unsteady once the stability floor has been raised.
                            if (MechTTRuleInfo.MechTTStatStore[parentMech.uid].GyroDestroyed == false)
                            {
                                if (parentMech.IsUnsteady)
                                {
                                    parentMech.FlagForKnockdown();

                                    if (attackSequence != null)
                                    {
                                        if (__instance.parent != attackSequence.attacker)
                                        {
                                            if (attackSequence.allAffectedTargetIds.Contains(parentMech.GUID))
                                            {
                                                attackSequence.FlagAttackCausedKnockdown(parentMech.GUID);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Enough engine crits kill the mech
                        if (MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineCrits >= Core.Settings.EngineCritsToKill)
                        {
                            // Checked after every non-ignored component crit on a living mech.
                            // Once EngineCrits reaches EngineCritsToKill, the crit count is shown
                            // and the mech is flagged for death as centre torso destruction.
                            __instance.parent.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(__instance.parent, new Text("{0} ENGINE CRITS", MechTTRuleInfo.MechTTStatStore[parentMech.uid].EngineCrits.ToString()), FloatieMessage.MessageNature.CriticalHit, true)));
                            __instance.parent.FlagForDeath("Engine destroyed: " + __instance.Description.Name, DeathMethod.CenterTorsoDestruction, DamageType.Combat, __instance.Location, hitInfo.stackItemUID, hitInfo.attackerId, false);
                        }
                    }
                }
                #endregion
            }


            /// <summary>
            /// Three identical random id helpers for the effects created by this patch.
            /// </summary>
            internal static int RandomEffectId() => UnityEngine.Random.Range(1, int.MaxValue);
            internal static int RandomEngineEffectId() => UnityEngine.Random.Range(1, int.MaxValue);
            internal static int RandomLightEffectId() => UnityEngine.Random.Range(1, int.MaxValue);
        }
        #endregion




        #region Overriden Crit Checking
        [HarmonyPatch(typeof(Mech), "CheckForCrit")]
        public static class Mech_CheckForCrit
        {
            /// <summary>
            /// Replaces vanilla crit resolution when BEX components are on. It rolls against
            /// GetCritChance with the first cached random and picks a slot with the second. It then
            /// looks the slot up through the filtered GetComponentInSlot, plays audio and VFX,
            /// flags the crit on the attack sequence, chooses the new damage level and calls
            /// DamageComponent with effects applied. A null weapon logs an error and skips the
            /// crit.
            /// </summary>
            public static bool Prefix(Mech __instance, WeaponHitInfo hitInfo, ChassisLocations location, Weapon weapon)
            {
                CheckingForCrit = true;
                // Without BEX Components the original method runs
                if (!Core.UsingComponents())
                {
                    return true;
                }

                if (weapon == null)
                {
                    AbstractActor.attackLogger.LogError("CheckForCrit had a null weapon!");
                    CheckingForCrit = false;
                    return false;
                }
                if (AbstractActor.attackLogger.IsLogEnabled)
                {
                    AbstractActor.attackLogger.Log(string.Format("SEQ:{0}: WEAP:{1} Loc:{2} Base crit chance: {3:P2}", new object[]
                    {
                    hitInfo.attackSequenceId,
                    hitInfo.attackWeaponIndex,
                    location.ToString(),
                    __instance.Combat.CritChance.GetBaseCritChance(__instance, location, true)
                    }));
                    AbstractActor.attackLogger.Log(string.Format("SEQ:{0}: WEAP:{1} Loc:{2} Modifiers : {3}", new object[]
                    {
                    hitInfo.attackSequenceId,
                    hitInfo.attackWeaponIndex,
                    location.ToString(),
                    __instance.Combat.CritChance.GetCritMultiplierDescription(__instance, weapon)
                    }));
                }
                float critChance = __instance.Combat.CritChance.GetCritChance(__instance, location, weapon, true);
                // Both randoms come from the attack director's cache for this hit, one for the
                // crit roll and one for the slot.
                float[] randomFromCache = __instance.Combat.AttackDirector.GetRandomFromCache(hitInfo, 2);
                if (AbstractActor.attackLogger.IsLogEnabled)
                {
                    AbstractActor.attackLogger.Log(string.Format("SEQ:{0}: WEAP:{1} Loc:{2} Final crit chance: {3:P2}", new object[]
                    {
                    hitInfo.attackSequenceId,
                    hitInfo.attackWeaponIndex,
                    location.ToString(),
                    critChance
                    }));
                    AbstractActor.attackLogger.Log(string.Format("SEQ:{0}: WEAP:{1} Loc:{2} Crit roll: {3:P2}", new object[]
                    {
                    hitInfo.attackSequenceId,
                    hitInfo.attackWeaponIndex,
                    location.ToString(),
                    randomFromCache[0]
                    }));
                }
                if (randomFromCache[0] <= critChance)
                {
                    // The slot index is InventorySlots × the second random, truncated: 12 slots
                    // and 0.55 give slot 6. The slot count comes from the location def rebuilt in
                    // Mech_InitStats.
                    int slotIndex = (int)(__instance.MechDef.GetChassisLocationDef(location).InventorySlots * randomFromCache[1]);
                    MechComponent mechComponent = __instance.GetComponentInSlot(location, slotIndex);
                    if (mechComponent != null)
                    {
                        if (AbstractActor.attackLogger.IsLogEnabled)
                        {
                            AbstractActor.attackLogger.Log(string.Format("SEQ:{0}: WEAP:{1} Loc:{2} Critical Hit! Found {3} in slot {4}", new object[]
                            {
                            hitInfo.attackSequenceId,
                            hitInfo.attackWeaponIndex,
                            location.ToString(),
                            mechComponent.Name,
                            slotIndex
                            }));
                        }
                        Weapon critWeapon = mechComponent as Weapon;
                        AmmunitionBox ammunitionBox = mechComponent as AmmunitionBox;
                        Jumpjet jumpJet = mechComponent as Jumpjet;
                        HeatSinkDef heatSinkDef = mechComponent.componentDef as HeatSinkDef;
                        // Weapons start the set of components that are only penalized on their
                        // first crit; gyros, sensors, tracking gear and engines join it below.
                        bool doesDamageComponent = critWeapon != null;
                        if (__instance.GameRep != null)
                        {
                            if (weapon.weaponRep != null && weapon.weaponRep.HasWeaponEffect)
                            {
                                WwiseManager.SetSwitch<AudioSwitch_weapon_type>(weapon.weaponRep.WeaponEffect.weaponImpactType, __instance.GameRep.audioObject);
                            }
                            else
                            {
                                WwiseManager.SetSwitch<AudioSwitch_weapon_type>(AudioSwitch_weapon_type.laser_medium, __instance.GameRep.audioObject);
                            }
                            WwiseManager.SetSwitch<AudioSwitch_surface_type>(AudioSwitch_surface_type.mech_critical, __instance.GameRep.audioObject);
                            WwiseManager.PostEvent<AudioEventList_impact>(AudioEventList_impact.impact_weapon, __instance.GameRep.audioObject, null, null);
                            WwiseManager.PostEvent<AudioEventList_explosion>(AudioEventList_explosion.explosion_friendly_small, __instance.GameRep.audioObject, null, null);
                            if (__instance.team.LocalPlayerControlsTeam)
                            {
                                AudioEventManager.PlayAudioEvent("audioeventdef_musictriggers_combat", "critical_hit_friendly ", null, null);
                            }
                            else if (!__instance.team.IsFriendly(__instance.Combat.LocalPlayerTeam))
                            {
                                AudioEventManager.PlayAudioEvent("audioeventdef_musictriggers_combat", "critical_hit_enemy", null, null);
                            }
                            // The component crit VFX uses the component's level before this crit,
                            // and skips jump jets, heat sinks and ammo boxes.
                            if (jumpJet == null && heatSinkDef == null && ammunitionBox == null && mechComponent.DamageLevel > ComponentDamageLevel.Functional)
                            {
                                __instance.GameRep.PlayComponentCritVFX((int)location);
                            }
                            if (ammunitionBox != null && mechComponent.DamageLevel > ComponentDamageLevel.Functional)
                            {
                                __instance.GameRep.PlayVFX((int)location, __instance.Combat.Constants.VFXNames.componentDestruction_AmmoExplosion, true, Vector3.zero, true, -1f);
                            }
                        }
                        AttackDirector.AttackSequence attackSequence = __instance.Combat.AttackDirector.GetAttackSequence(hitInfo.attackSequenceId);
                        if (attackSequence != null)
                        {
                            attackSequence.FlagAttackScoredCrit(__instance.GUID, critWeapon, ammunitionBox);
                        }
                        ComponentDamageLevel damageLevel = mechComponent.DamageLevel;
                        // Engine crits are always sent as Penalized, whatever the current level;
                        // the DamageComponent prefix counts them and raises the level to Destroyed
                        // when a torso part is full. Other components go Functional to Penalized
                        // (weapons and the listed gear) or Functional to Destroyed (everything
                        // else), and Penalized to Destroyed. A destroyed component stays destroyed
                        // and shows no floatie.
                        bool doingEngineStuff = mechComponent.Description.Id == "Gear_BEX_Engine" || mechComponent.Description.Id.StartsWith("Gear_XL_Engine") || mechComponent.Description.Id.StartsWith("Gear_Light_Engine");
                        doesDamageComponent = doesDamageComponent || mechComponent.Description.Id == "Gear_BEX_Gyro" || mechComponent.Description.Id == "Gear_BEX_Gyro_Compact" || mechComponent.Description.Id == "Gear_BEX_Sensors" || mechComponent.Description.Id == "Gear_Quirk_TRSS2L3_Tracking_Equipment_CE" || doingEngineStuff;
                        if (doingEngineStuff)
                        {
                            damageLevel = ComponentDamageLevel.Penalized;
                            __instance.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(__instance, new Text("{0} CRIT", mechComponent.UIName), FloatieMessage.MessageNature.CriticalHit, true)));
                        }
                        else if (damageLevel == ComponentDamageLevel.Functional)
                        {
                            if (doesDamageComponent)
                            {
                                // Can't permadestroy these invisible components- Gear_BEX_Sensors had to be added to this list
                                damageLevel = ComponentDamageLevel.Penalized;
                                __instance.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(__instance, new Text("{0} CRIT", mechComponent.UIName), FloatieMessage.MessageNature.CriticalHit, true)));
                            }
                            else
                            {
                                damageLevel = ComponentDamageLevel.Destroyed;
                                __instance.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(__instance, new Text("{0} DESTROYED", mechComponent.UIName), FloatieMessage.MessageNature.ComponentDestroyed, true)));
                            }
                        }
                        else if (damageLevel != ComponentDamageLevel.Destroyed)
                        {
                            damageLevel = ComponentDamageLevel.Destroyed;
                            __instance.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(__instance, new Text("{0} DESTROYED", mechComponent.UIName), FloatieMessage.MessageNature.ComponentDestroyed, true)));
                        }
                        // applyEffects is true, so the prefix's crit-ignore rolls and effect rules
                        // all apply.
                        mechComponent.DamageComponent(hitInfo, damageLevel, true);
                        if (AbstractActor.attackLogger.IsLogEnabled)
                        {
                            AbstractActor.attackLogger.Log(string.Format("SEQ:{0}: WEAP:{1} Loc:{2} Critical: {3} new damage state: {4}", new object[]
                            {
                            hitInfo.attackSequenceId,
                            hitInfo.attackWeaponIndex,
                            location.ToString(),
                            mechComponent.Name,
                            damageLevel
                            }));
                            // With logging on or off, this path ends the same way: the flag is
                            // lowered and the original is skipped.
                            CheckingForCrit = false;
                            return false;
                        }
                    }
                    else if (AbstractActor.attackLogger.IsLogEnabled)
                    {
                        AbstractActor.attackLogger.Log(string.Format("SEQ:{0}: WEAP:{1} Loc:{2} Critical Hit! No component in slot {3}", new object[]
                        {
                        hitInfo.attackSequenceId,
                        hitInfo.attackWeaponIndex,
                        location.ToString(),
                        slotIndex
                        }));
                        CheckingForCrit = false;
                        return false;
                    }
                }
                else if (AbstractActor.attackLogger.IsLogEnabled)
                {
                    AbstractActor.attackLogger.Log(string.Format("SEQ:{0}: WEAP:{1} Loc:{2} No crit", hitInfo.attackSequenceId, hitInfo.attackWeaponIndex, location.ToString()));
                }
                // Reached when there was no crit, when logging is off, or after a crit resolved
                // without logging.
                CheckingForCrit = false;
                return false;
            }

            /// <summary>
            /// Lowers CheckingForCrit after every CheckForCrit call, including the vanilla path
            /// taken when components are off.
            /// </summary>
            public static void Postfix()
            {
                CheckingForCrit = false;
            }
        }
        #endregion
    }
}
