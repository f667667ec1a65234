/*
 * Gives mechs tagged chassis_TSM temporary bonuses when Postfix runs while their heat is 27 or
 * more. It builds three statistic effects aimed at the mech itself: +45 WalkSpeed, +75 RunSpeed,
 * and a doubling of DamagePerShot for its melee-subtype weapons. Each effect is handed to the
 * combat EffectManager with the mech as both creator and target, with a duration of 2 and
 * end-of-round ticking. Any exception is caught and logged.
 */
using BattleTech;
using System;
using UnityEngine;

namespace Extended_CE.NewTech
{
    /// <summary>
    /// Static holder for the Postfix; __instance is the Harmony parameter name for the patched
    /// object, here a Mech.
    /// </summary>
    public static class Mech_OnActivationEnd
    {
        public static void Postfix(Mech __instance)
        {
            try
            {
                // Both conditions must hold, and heat of exactly 27 qualifies because the test is
                // >=. The test is made on every call, so a mech that stays at or above 27 gets
                // three new effects created each time.
                if ((__instance.CurrentHeat) >= 27 && (__instance.MechDef.Chassis.ChassisTags.Contains("chassis_TSM")))
                {
                    // The current combat's effect manager, taken from the global game instance
                    // rather than from the mech.
                    var effectManager = UnityGameInstance.BattleTechGame.Combat.EffectManager;
                    // Walk bonus: a passive effect targeting its creator that adds 45 to
                    // WalkSpeed. It is the only one of the three shown in the target preview and
                    // status panel, so its description covers all three.
                    var effectDataWalk = new EffectData
                    {
                        effectType = EffectType.StatisticEffect,
                        targetingData = new EffectTargetingData
                        {
                            effectTriggerType = EffectTriggerType.Passive,
                            triggerLimit = 0,
                            extendDurationOnTrigger = 0,
                            specialRules = AbilityDef.SpecialRules.None,
                            auraEffectType = AuraEffectType.Single,
                            effectTargetType = EffectTargetType.Creator,
                            alsoAffectCreator = false,
                            range = 0f,
                            forcePathRebuild = false,
                            forceVisRebuild = false,
                            showInTargetPreview = true,
                            showInStatusPanel = true
                        },
                        Description = new DescriptionDef(
                            "TSMBonusWalk",
                            "TSM",
                            "Unit is over heat threshold and gains movement speed and double melee damage",
                            "uixSvgIcon_equipment_Gyro",
                            0,
                            0f,
                            false,
                            null,
                            null,
                            null
                        ),
                        durationData = new EffectDurationData
                        {
                            duration = 2,
                            stackLimit = 1,
                            ticksOnEndOfRound = true
                        },
                        statisticData = new StatisticEffectData
                        {
                            statName = "WalkSpeed",
                            operation = StatCollection.StatOperation.Float_Add,
                            modValue = "45",
                            modType = "System.Single"
                        }
                    };
                    // Run bonus: same targeting and duration as the walk bonus, adds 75 to
                    // RunSpeed, and is hidden from the preview and status panel.
                    var effectDataRun = new EffectData
                    {
                        effectType = EffectType.StatisticEffect,
                        targetingData = new EffectTargetingData
                        {
                            effectTriggerType = EffectTriggerType.Passive,
                            triggerLimit = 0,
                            extendDurationOnTrigger = 0,
                            specialRules = AbilityDef.SpecialRules.None,
                            auraEffectType = AuraEffectType.Single,
                            effectTargetType = EffectTargetType.Creator,
                            alsoAffectCreator = false,
                            range = 0f,
                            forcePathRebuild = false,
                            forceVisRebuild = false,
                            showInTargetPreview = false,
                            showInStatusPanel = false
                        },
                        Description = new DescriptionDef(
                            "TSMBonusRun",
                            "TSM Run",
                            "",
                            "uixSvgIcon_equipment_Gyro",
                            0,
                            0f,
                            false,
                            null,
                            null,
                            null
                        ),
                        durationData = new EffectDurationData
                        {
                            duration = 2,
                            stackLimit = 1,
                            ticksOnEndOfRound = true
                        },
                        statisticData = new StatisticEffectData
                        {
                            statName = "RunSpeed",
                            operation = StatCollection.StatOperation.Float_Add,
                            modValue = "75",
                            modType = "System.Single"
                        }
                    };
                    // Melee bonus: multiplies DamagePerShot by 2.0. Through targetCollection and
                    // targetWeaponSubType, it applies to the mech's weapons of the Melee subtype
                    // rather than to the mech's own stats.
                    var effectDataMelee = new EffectData
                    {
                        effectType = EffectType.StatisticEffect,
                        targetingData = new EffectTargetingData
                        {
                            effectTriggerType = EffectTriggerType.Passive,
                            triggerLimit = 0,
                            extendDurationOnTrigger = 0,
                            specialRules = AbilityDef.SpecialRules.None,
                            auraEffectType = AuraEffectType.Single,
                            effectTargetType = EffectTargetType.Creator,
                            alsoAffectCreator = false,
                            range = 0f,
                            forcePathRebuild = false,
                            forceVisRebuild = false,
                            showInTargetPreview = false,
                            showInStatusPanel = false
                        },
                        Description = new DescriptionDef(
                            "TSMBonusMelee",
                            "TSM Melee",
                            "",
                            "uixSvgIcon_equipment_Gyro",
                            0,
                            0f,
                            false,
                            null,
                            null,
                            null
                        ),
                        durationData = new EffectDurationData
                        {
                            duration = 2,
                            stackLimit = 1,
                            ticksOnEndOfRound = true
                        },
                        statisticData = new StatisticEffectData
                        {
                            statName = "DamagePerShot",
                            operation = StatCollection.StatOperation.Float_Multiply,
                            modValue = "2.0",
                            modType = "System.Single",
                            targetCollection = StatisticEffectData.TargetCollection.WeaponSubtype,
                            targetWeaponSubType = WeaponSubType.Melee
                        }
                    };

                    // Each effect gets an ID from UnityEngine.Random.Range(1, int.MaxValue), whose
                    // integer upper bound is exclusive, so IDs fall between 1 and int.MaxValue -
                    // 1. The mech is passed as both creator and target, matching the Creator
                    // target type above.
                    effectManager.CreateEffect(effectDataWalk, "TSMBonusWalkEffect", UnityEngine.Random.Range(1, int.MaxValue), __instance, __instance, default(WeaponHitInfo), 0, false);
                    effectManager.CreateEffect(effectDataRun, "TSMBonusRunEffect", UnityEngine.Random.Range(1, int.MaxValue), __instance, __instance, default(WeaponHitInfo), 0, false);
                    effectManager.CreateEffect(effectDataMelee, "TSMBonusMeleeEffect", UnityEngine.Random.Range(1, int.MaxValue), __instance, __instance, default(WeaponHitInfo), 0, false);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so any effect created before a failure
                // stays in place.
                Logger.Error(e);
            }
        }
    }
}
