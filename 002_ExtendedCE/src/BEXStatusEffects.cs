/*
 * Builds the BattleTech status effect templates (EffectData) for crits, actuator damage, light,
 * weather, gravity, status chips, upgrades and unit roles. Each template is a static property that
 * is internal to the assembly and returns a brand new object on every read, so callers can change
 * what they receive without touching the next read. The templates are made from three layers.
 * Shared duration blocks set how long and how often an effect stacks. Shared targeting blocks are
 * all derived from Show and set the trigger, the target and whether a chip is shown. Each effect
 * entry then names one statistic, an operation, an amount formatted with the invariant culture and
 * a type string that matches the operation. Many visible entries have hidden twins that reuse the
 * same text, so that one chip stands for several statistic changes.
 */
using System;
using System.Linq;
using BattleTech;
using BattleTech.UI.TMProWrapper;
using BattleTech.Data;
using System.Reflection.Emit;
using System.Security.Cryptography;
using UnityEngine;
using Localize;

namespace Extended_CE
{
    /// <summary>
    /// Holds only static members and no instance state, so nothing here depends on call order;
    /// every property can be read at any time, in any order, and as often as needed.
    /// </summary>
    class BEXStatusEffects
    {
        /// <summary>
        /// Open-ended block with duration -1 rather than a count of activations, no activation
        /// ticking and a stack limit of 1. Most entries below use it, including every crit,
        /// actuator, light, weather, gravity, role and AMS entry.
        /// </summary>
        private static EffectDurationData Duration => new EffectDurationData { duration = -1, stackLimit = 1 };

        /// <summary>
        /// Also uses duration -1, but sets stackLimit to -1 and clearedWhenAttacked to true; among
        /// the entries below, only AmbushConvoyMovementEffect takes it, so its speed cap ends when
        /// the unit is attacked.
        /// </summary>
        private static EffectDurationData UntilHit => new EffectDurationData { duration = -1, stackLimit = -1, clearedWhenAttacked = true };

        /// <summary>
        /// One-activation block with stack limit 1 that ticks on activations; it has the same
        /// values as OneTurnDuration except that it leaves useActivationsOfTarget unset in its
        /// initializer.
        /// </summary>
        private static EffectDurationData OneTurn => new EffectDurationData { duration = 1, stackLimit = 1, ticksOnActivations = true };

        /// <summary>
        /// One-activation block that counts the target's activations rather than the creator's and
        /// has stackLimit 0, unlike every other block here; NarcHaywireEffect and InfernoSRMEffect
        /// use it.
        /// </summary>
        private static EffectDurationData OneTurnOfTarget => new EffectDurationData { duration = 1, stackLimit = 0, ticksOnActivations = true, useActivationsOfTarget = true };

        /// <summary>
        /// Ticks once on the creator's own activations, with useActivationsOfTarget written out as
        /// false; both external heat chips use it.
        /// </summary>
        private static EffectDurationData OneTurnDuration => new EffectDurationData { duration = 1, stackLimit = 1, ticksOnActivations = true, useActivationsOfTarget = false };

        /// <summary>
        /// Two activations, ticking on the creator's activations with stack limit 1;
        /// TagStatusBarEffect uses it.
        /// </summary>
        private static EffectDurationData TwoTurnDuration => new EffectDurationData { duration = 2, stackLimit = 1, ticksOnActivations = true, useActivationsOfTarget = false };

        /// <summary>
        /// Three-activation version of the same pattern, with only the duration count changed from
        /// the two- and four-activation blocks around it.
        /// </summary>
        private static EffectDurationData ThreeTurnsDuration => new EffectDurationData { duration = 3, stackLimit = 1, ticksOnActivations = true, useActivationsOfTarget = false };

        /// <summary>
        /// Four activations, ticking on the creator's activations with stack limit 1;
        /// NarcStatusBarEffect uses it.
        /// </summary>
        private static EffectDurationData FourTurnsDuration => new EffectDurationData { duration = 4, stackLimit = 1, ticksOnActivations = true, useActivationsOfTarget = false };

        /// <summary>
        /// Base targeting block: a passive trigger, a single target, range 0, the creator not also
        /// affected, no rebuild of paths or visibility, and a chip shown both in the target preview
        /// and in the status panel. Every other targeting property starts from a fresh copy of this
        /// one and overrides only the fields it lists, so any field changed here carries into all
        /// of them unless they set it again.
        /// </summary>
        private static EffectTargetingData Show => new EffectTargetingData
        {
            effectTriggerType = EffectTriggerType.Passive,
            triggerLimit = 0,
            extendDurationOnTrigger = 0,
            specialRules = AbilityDef.SpecialRules.None,
            auraEffectType = AuraEffectType.None,
            effectTargetType = EffectTargetType.SingleTarget,
            alsoAffectCreator = false,
            range = 0,
            forcePathRebuild = false,
            forceVisRebuild = false,
            showInTargetPreview = true,
            showInStatusPanel = true
        };

        /// <summary>
        /// Visible on-hit targeting, used by the TAG, NARC and Haywire NARC entries; it keeps both
        /// preview and panel display from Show.
        /// </summary>
        private static EffectTargetingData OnHit
        {
            get
            {
                // Reading Show builds a new object each time, so changing this local never alters
                // Show itself or the copy held by another property or caller.
                EffectTargetingData targeting = Show;
                // Switching from the passive trigger is what makes the effect fire when an attack
                // lands rather than sit on the unit from the start.
                targeting.effectTriggerType = EffectTriggerType.OnHit;
                // Replaces the SingleTarget value inherited from Show with NotSet, so on-hit
                // effects carry no target type of their own.
                targeting.effectTargetType = EffectTargetType.NotSet;
                return targeting;
            }
        }

        /// <summary>
        /// Hidden version of OnHit, used only by InfernoSRMEffect: same trigger and NotSet target,
        /// but with no chip in either place and no application floatie.
        /// </summary>
        private static EffectTargetingData OnHitDontShow
        {
            get
            {
                // A fresh copy again, so hiding the chip here cannot leak into OnHit, which builds
                // from its own copy of Show.
                EffectTargetingData targeting = Show;
                targeting.effectTriggerType = EffectTriggerType.OnHit;
                targeting.effectTargetType = EffectTargetType.NotSet;
                targeting.showInTargetPreview = false;
                targeting.showInStatusPanel = false;
                // Show leaves hideApplicationFloatie unset, so this is the only targeting block in
                // this class that sets it; it suppresses the floatie as well as the two chip
                // locations.
                targeting.hideApplicationFloatie = true;
                return targeting;
            }
        }

        /// <summary>
        /// Passive and visible like Show, but aimed at AllLanceMates instead of a single target.
        /// </summary>
        private static EffectTargetingData WholeLance
        {
            get
            {
                // Only the target type changes, so the trigger, range and both display flags stay
                // as Show sets them.
                EffectTargetingData targeting = Show;
                targeting.effectTargetType = EffectTargetType.AllLanceMates;
                return targeting;
            }
        }

        /// <summary>
        /// Shows the effect in the target preview but not in the status panel, with Show's passive
        /// trigger and single target otherwise kept.
        /// </summary>
        private static EffectTargetingData ShowInPreview
        {
            get
            {
                // Derived from a new copy, so clearing the panel flag does not affect Show or
                // ShowInStatus.
                EffectTargetingData targeting = Show;
                targeting.showInStatusPanel = false;
                return targeting;
            }
        }

        /// <summary>
        /// Status panel only, keeping SingleTarget; the sticky evasion and AMS entries use it, so
        /// those apply to a single target rather than to the creator.
        /// </summary>
        private static EffectTargetingData ShowInStatus
        {
            get
            {
                // Clearing the preview flag alone leaves showInStatusPanel true from Show.
                EffectTargetingData targeting = Show;
                targeting.showInTargetPreview = false;
                return targeting;
            }
        }

        /// <summary>
        /// Status panel only and aimed at the Creator; this is the visible chip for nearly every
        /// debuff and role entry below.
        /// </summary>
        private static EffectTargetingData ShowInStatusCreator
        {
            get
            {
                // Built from Show and then changed twice, so the resulting chip is panel-only and
                // the target type is Creator.
                EffectTargetingData targeting = Show;
                targeting.showInTargetPreview = false;
                targeting.effectTargetType = EffectTargetType.Creator;
                return targeting;
            }
        }

        /// <summary>
        /// Passive single-target effect with both display flags cleared, so it appears in neither
        /// the preview nor the status panel.
        /// </summary>
        private static EffectTargetingData Hide
        {
            get
            {
                // Both flags must be cleared; clearing only one would still leave the chip visible
                // in the other place.
                EffectTargetingData targeting = Show;
                targeting.showInStatusPanel = false;
                targeting.showInTargetPreview = false;
                return targeting;
            }
        }

        /// <summary>
        /// Hidden and aimed at the Creator; the hidden twins below use it to add a second statistic
        /// change beside a visible chip without showing a second chip.
        /// </summary>
        private static EffectTargetingData HideCreator
        {
            get
            {
                // The same steps as Hide plus the Creator target, applied to its own new copy.
                EffectTargetingData targeting = Show;
                targeting.showInStatusPanel = false;
                targeting.showInTargetPreview = false;
                targeting.effectTargetType = EffectTargetType.Creator;
                return targeting;
            }
        }

        /// <summary>
        /// Hidden, aimed at the Creator and triggered on activation instead of passively.
        /// </summary>
        private static EffectTargetingData OnActivation
        {
            get
            {
                // Starts from Show, so every field not set below keeps Show's value, such as range
                // 0 and alsoAffectCreator false.
                EffectTargetingData targeting = Show;
                targeting.showInStatusPanel = false;
                targeting.showInTargetPreview = false;
                // The activation trigger is the only change from HideCreator apart from the
                // display flags set just above.
                targeting.effectTriggerType = EffectTriggerType.OnActivation;
                targeting.effectTargetType = EffectTargetType.Creator;
                return targeting;
            }
        }

        /// <summary>
        /// Visible activation trigger: unlike OnActivation it keeps both display flags and a single
        /// target.
        /// </summary>
        private static EffectTargetingData OnActivationShow
        {
            get
            {
                // Since both display flags come from Show unchanged, the chip shows in both the
                // preview and the panel.
                EffectTargetingData targeting = Show;
                targeting.effectTriggerType = EffectTriggerType.OnActivation;
                // Restates SingleTarget, the value Show already holds, so the trigger is the only
                // real difference from Show.
                targeting.effectTargetType = EffectTargetType.SingleTarget;
                return targeting;
            }
        }



        // Add new status chips to targets for additional effects

        #region Evasion To-Hit
        internal static EffectData EvasionToHitEffect => new EffectData
        {
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatus,
            Description = new DescriptionDef(
                "StickyEvasionToHitEffect",
                "STICKY EVASION",
                "Movement made last turn provides a [AMT] penalty to all attacks against this unit. Only removed when Unsteady or Knocked down.",
                "uixSvgIcon_action_evasivemove"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "ToHitThisActor",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 0f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        #endregion

        #region Damage Effects

        #region Critical Hit Effects
        /// <summary>
        /// Engine shielding crit chip: Int_Add on EndMoveHeat of the EngineShieldingCritHeat
        /// setting, with the modType set to System.Int32 to match the integer operation; for
        /// example, a setting of 10 is stored as the text "10".
        /// </summary>
        internal static EffectData EngineEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "EngineEffect",
                "ENGINE SHIELDING",
                "Hits against the Engine Shielding are applying [AMT] heat to a 'Mech after it has activated.",
                "uixSvgIcon_damage_engineShielding"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "EndMoveHeat",
                operation = StatCollection.StatOperation.Int_Add,
                modValue = Core.Settings.EngineShieldingCritHeat.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Int32",
            },
        };

        /// <summary>
        /// First sensors crit: a visible chip on the creator that adds 2.0 to AccuracyModifier; the
        /// invariant culture keeps the decimal text in a form that is the same on every machine
        /// locale.
        /// </summary>
        internal static EffectData SensorsEffect1 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "SensorsEffect",
                "SENSORS HIT",
                "A critical hit to the Sensors component adds [AMT] difficulty to accuracy.",
                "uixSvgIcon_equipment_TTS"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "AccuracyModifier",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 2.0f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Second sensors crit with its own ID, so it is a separate effect rather than a second
        /// stack of the first; if both are applied, the Float_Add amounts add up, 2 + 4 = 6.
        /// </summary>
        internal static EffectData SensorsEffect2 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "SensorsEffectSecond",
                "SENSORS DOWN",
                "A second critical hit to the Sensors component adds [AMT] difficulty to accuracy.",
                "uixSvgIcon_equipment_TTS"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "AccuracyModifier",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 4.0f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        #endregion

        #region Location Damage Effects
        #region Mech Torso Broken Shoulder Actuator Effects
        /// <summary>
        /// Left shoulder chip: adds 4 to LeftArm.Accuracy; the integer literal is formatted as "4",
        /// which is still valid text for the System.Single modType.
        /// </summary>
        internal static EffectData LeftShoulderEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "LeftShoulderEffect",
                "LEFT SHOULDER",
                "Losing a Shoulder Actuator overrides the loss of both arm actuators and applies [AMT] To Hit with weapon attacks on the arm.",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "LeftArm.Accuracy",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 4.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Mirror of the left shoulder entry, with the same +4 amount aimed at RightArm.Accuracy
        /// and its own ID and title.
        /// </summary>
        internal static EffectData RightShoulderEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "RightShoulderEffect",
                "RIGHT SHOULDER",
                "Losing a Shoulder Actuator overrides the loss of both arm actuators and applies [AMT] To Hit with weapon attacks on the arm.",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "RightArm.Accuracy",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 4.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        #endregion

        #region Arm Upper Actuator Effects
        /// <summary>
        /// Visible upper arm chip for the left side, adding 1 to LeftArm.Accuracy; the melee damage
        /// part named in its text comes from the hidden LeftUpperArmDmgEffect, which reuses the
        /// same text.
        /// </summary>
        internal static EffectData LeftUpperArmEffect1 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "LeftUpperArmEffect",
                "LEFT ARM UPPER ACTUATOR",
                "Losing an Upper Arm Actuator adds [AMT] To Hit with weapon attacks on the arm.  Melee damage is reduced by 25%",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "LeftArm.Accuracy",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Hidden twin of the left upper arm chip: it subtracts a flat 5 from DamagePerShot on the
        /// Weapon collection, limited to the Melee subtype, so a melee weapon at 40 damage per shot
        /// falls to 35; effectsPersistAfterDestruction is false.
        /// </summary>
        internal static EffectData LeftUpperArmDmgEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "LeftUpperArmEffectMelee",
                "LAUA HIDDEN",
                "Losing an Upper Arm Actuator adds [AMT] To Hit with weapon attacks on the arm.  Melee damage is reduced by 25%",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "DamagePerShot",
                operation = StatCollection.StatOperation.Float_Subtract,
                modValue = 5f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                effectsPersistAfterDestruction = false,
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponSubType = WeaponSubType.Melee
            },
        };
        /// <summary>
        /// Right-side counterpart of the upper arm chip, adding 1 to RightArm.Accuracy and paired
        /// with RightUpperArmDmgEffect.
        /// </summary>
        internal static EffectData RightUpperArmEffect1 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "RightUpperArmEffect",
                "RIGHT ARM UPPER ACTUATOR",
                "Losing an Upper Arm Actuator adds [AMT] To Hit with weapon attacks on the arm.  Melee damage is reduced by 25%",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "RightArm.Accuracy",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Hidden right upper arm melee penalty, the same flat 5 subtracted from melee
        /// DamagePerShot as the left entry but with its own ID so both sides can be applied
        /// separately.
        /// </summary>
        internal static EffectData RightUpperArmDmgEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "RightUpperArmEffectMelee",
                "RAUA HIDDEN",
                "Losing an Upper Arm Actuator adds [AMT] To Hit with weapon attacks on the arm.  Melee damage is reduced by 25%",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "DamagePerShot",
                operation = StatCollection.StatOperation.Float_Subtract,
                modValue = 5f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                effectsPersistAfterDestruction = false,
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponSubType = WeaponSubType.Melee
            },
        };
        #endregion

        #region Arm Lower Actuator Effects
        /// <summary>
        /// Visible lower arm chip for the left side, adding 1 to LeftArm.Accuracy.
        /// </summary>
        internal static EffectData LeftLowerArmEffect1 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "LeftLowerArmEffect",
                "LEFT ARM LOWER ACTUATOR",
                "Losing a Lower Arm Actuator adds [AMT] To Hit with weapon attacks on the arm.  Melee damage is reduced by 25%",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "LeftArm.Accuracy",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Hidden left lower arm melee damage penalty: Float_Subtract of 5 from DamagePerShot on
        /// Melee-subtype weapons, for example 25 to 20.
        /// </summary>
        internal static EffectData LeftLowerArmDmgEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "LeftLowerArmEffectMeleeDmg",
                "LALA HIDDEN",
                "Losing a Lower Arm Actuator adds [AMT] To Hit with weapon attacks on the arm.  Melee damage is reduced by 25%",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "DamagePerShot",
                operation = StatCollection.StatOperation.Float_Subtract,
                modValue = 5f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                effectsPersistAfterDestruction = false,
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponSubType = WeaponSubType.Melee
            },
        };
        /// <summary>
        /// Second hidden left lower arm entry: instead of damage, it adds 1 to AccuracyModifier on
        /// the Weapon collection, filtered to Melee, so it changes the melee attack's modifier
        /// only.
        /// </summary>
        internal static EffectData LeftLowerArmEffect3 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "LeftLowerArmEffectMelee",
                "LALA MELEE HIDDEN",
                "Losing a Lower Arm Actuator adds [AMT] To Hit with weapon attacks on the arm.  Melee damage is reduced by 25%",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "AccuracyModifier",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 1f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                effectsPersistAfterDestruction = false,
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponSubType = WeaponSubType.Melee
            },
        };
        /// <summary>
        /// Visible right lower arm chip, adding 1 to RightArm.Accuracy.
        /// </summary>
        internal static EffectData RightLowerArmEffect1 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "RightLowerArmEffect",
                "RIGHT ARM LOWER ACTUATOR",
                "Losing a Lower Arm Actuator adds [AMT] To Hit with weapon attacks on the arm.  Melee damage is reduced by 25%",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "RightArm.Accuracy",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Hidden right lower arm melee penalty, the same flat 5 subtracted from Melee-subtype
        /// DamagePerShot as its left-side match.
        /// </summary>
        internal static EffectData RightLowerArmDmgEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "RightLowerArmEffectMelee",
                "RALA HIDDEN",
                "Losing a Lower Arm Actuator adds [AMT] To Hit with weapon attacks on the arm.  Melee damage is reduced by 25%",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "DamagePerShot",
                operation = StatCollection.StatOperation.Float_Subtract,
                modValue = 5f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                effectsPersistAfterDestruction = false,
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponSubType = WeaponSubType.Melee
            },
        };

        /// <summary>
        /// Hidden melee damage penalty for quad leg actuators, with the same Float_Subtract of 5 on
        /// Melee-subtype DamagePerShot as the arm entries, for example 30 to 25; no visible chip is
        /// paired with it here.
        /// </summary>
        internal static EffectData QuadLegActuatorDmgEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "QuadLegActuatorDmgEffectMelee",
                "QUAD MELEE HIDDEN",
                "Losing a Quad Leg Actuator reduces melee damage",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "DamagePerShot",
                operation = StatCollection.StatOperation.Float_Subtract,
                modValue = 5f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                effectsPersistAfterDestruction = false,
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponSubType = WeaponSubType.Melee
            },
        };
        #endregion

        #region Hand Actuator Effects
        /// <summary>
        /// Visible left hand chip that adds 1 to AccuracyModifier on Melee-subtype weapons only, so
        /// ranged weapons on that side are left alone.
        /// </summary>
        internal static EffectData LeftHandEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "LeftHandEffectMelee",
                "LEFT HAND",
                "Not having or losing a Hand actuator adds [AMT] To Hit with Melee attacks.",
                "uixSvgIcon_damage_handLeft"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "AccuracyModifier",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 1f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                effectsPersistAfterDestruction = false,
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponSubType = WeaponSubType.Melee
            },
        };
        /// <summary>
        /// Right hand counterpart, with its own ID and icon, giving the same +1 melee accuracy
        /// modifier.
        /// </summary>
        internal static EffectData RightHandEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "RightHandEffectMelee",
                "RIGHT HAND",
                "Not having or losing a Hand actuator adds [AMT] To Hit with Melee attacks.",
                "uixSvgIcon_damage_handRight"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "AccuracyModifier",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 1f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                effectsPersistAfterDestruction = false,
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponSubType = WeaponSubType.Melee
            },
        };
        #endregion

        #region Hip Actuator Effects
        /// <summary>
        /// Visible left hip chip: Float_Multiply by 0.5 on WalkSpeed, so 120 becomes 60; RunSpeed
        /// is halved by the hidden LeftHipEffect2.
        /// </summary>
        internal static EffectData LeftHipEffect1 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "LeftHipEffect",
                "LEFT LEG HIP",
                "Losing a Hip halves movement and Sprint speed.",
                "uixSvgIcon_equipment_ActuatorLeg"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "WalkSpeed",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.5f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Hidden sprint half of the left hip pair: RunSpeed times 0.5, for example 180 to 90.
        /// </summary>
        internal static EffectData LeftHipEffect2 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "LeftHipEffectSprint",
                "LEFT LEG HIP HIDDEN",
                "Losing a Hip halves movement and Sprint speed.",
                "uixSvgIcon_equipment_ActuatorLeg"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "RunSpeed",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.5f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Visible right hip chip with the same WalkSpeed times 0.5 as the left; because the
        /// factors multiply, if both hip chips are applied 120 falls to 60 and then to 30.
        /// </summary>
        internal static EffectData RightHipEffect1 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "RightHipEffect",
                "RIGHT LEG HIP",
                "Losing a Hip halves movement and Sprint speed.",
                "uixSvgIcon_equipment_ActuatorLeg"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "WalkSpeed",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.5f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Hidden RunSpeed times 0.5 for the right hip, under its own ID, separate from the left.
        /// </summary>
        internal static EffectData RightHipEffect2 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "RightHipEffectSprint",
                "RIGHT LEG HIP HIDDEN",
                "Losing a Hip halves movement and Sprint speed.",
                "uixSvgIcon_equipment_ActuatorLeg"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "RunSpeed",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.5f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        #endregion

        #region Leg Actuator Effects
        /// <summary>
        /// Visible leg actuator chip: subtracts the ActuatorMovementLoss setting from WalkSpeed as
        /// a flat amount in metres, not as a factor.
        /// </summary>
        internal static EffectData LegActuatorEffect1 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "legActuatorLoss",
                "LEG ACTUATOR LOSS",
                "Loss of leg actuators is removing [AMT]m movement and this effect x1.5 to Sprinting.",
                "uixSvgIcon_equipment_ActuatorLeg"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "WalkSpeed",
                operation = StatCollection.StatOperation.Float_Subtract,
                modValue = Core.Settings.ActuatorMovementLoss.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Hidden sprint twin: subtracts the setting times 1.5 from RunSpeed. The literal 1.5 is a
        /// double, so the product is formatted as a double; a setting of 20 becomes the text "30".
        /// </summary>
        internal static EffectData LegActuatorEffect2 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "legActuatorLossSprint",
                "LEG ACTUATOR LOSS HIDDEN",
                "Loss of leg actuators is removing [AMT]m movement and this effect x1.5 to Sprinting.",
                "uixSvgIcon_equipment_ActuatorLeg"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "RunSpeed",
                operation = StatCollection.StatOperation.Float_Subtract,
                modValue = (Core.Settings.ActuatorMovementLoss * 1.5).ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        #endregion
        #endregion

        #region Accuracy Effects
        /// <summary>
        /// Left arm accuracy chip, adding 1 to LeftArm.Accuracy, under an ID separate from the
        /// actuator entries, so it can apply next to them.
        /// </summary>
        internal static EffectData LeftArmAccuracyEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "LeftArmAccuracyEffect",
                "LEFT ARM ACCURACY",
                "Reduced use of the left arm is applying a [AMT] penalty To Hit with weapon attacks on the arm.",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "LeftArm.Accuracy",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Right arm accuracy chip, adding 1 to RightArm.Accuracy.
        /// </summary>
        internal static EffectData RightArmAccuracyEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "RightArmAccuracyEffect",
                "RIGHT ARM ACCURACY",
                "Reduced use of the right arm is applying a [AMT] penalty To Hit with weapon attacks on the arm.",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "RightArm.Accuracy",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };

        /// <summary>
        /// Visible arm actuator melee chip: Float_Add of the ActuatorMeleeAccLoss setting to
        /// AccuracyModifier on Melee-subtype weapons, so the setting's own sign decides the
        /// direction.
        /// </summary>
        internal static EffectData ArmMeleeAccEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "ArmMeleeAccEffect",
                "ARM ACTUATOR LOSS",
                "Not having or losing the use of arm actuators is reducing melee damage and accuracy of melee attacks by [AMT].",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "AccuracyModifier",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = Core.Settings.ActuatorMeleeAccLoss.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                effectsPersistAfterDestruction = false,
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponSubType = WeaponSubType.Melee
            },
        };
        /// <summary>
        /// Quad-leg version of the melee accuracy chip: the same statistic, filter and setting as
        /// ArmMeleeAccEffect, but with its own ID and leg wording, so both can coexist.
        /// </summary>
        internal static EffectData QuadLegMeleeAccEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "QuadLegMeleeAccEffect",
                "LEG ACTUATOR LOSS",
                "Not having or losing the use of leg actuators is reducing melee damage and accuracy of melee attacks by [AMT].",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "AccuracyModifier",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = Core.Settings.ActuatorMeleeAccLoss.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                effectsPersistAfterDestruction = false,
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponSubType = WeaponSubType.Melee
            },
        };

        /// <summary>
        /// Hidden melee damage change: Float_Add of ActuatorMeleeDmgLoss to Melee-subtype
        /// DamagePerShot. Because it adds, the sign of the setting decides the direction; a setting
        /// of -10 takes 40 to 30.
        /// </summary>
        internal static EffectData ArmMeleeDmgEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "ArmMeleeDmgEffect",
                "ACTUATOR MELEE DAMAGE",
                "Not having or losing the use of arm actuators is reducing melee damage by [AMT].",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "DamagePerShot",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = Core.Settings.ActuatorMeleeDmgLoss.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                effectsPersistAfterDestruction = false,
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponSubType = WeaponSubType.Melee
            },
        };
        /// <summary>
        /// Hidden shoulder melee penalty: multiplies Melee-subtype DamagePerShot by 0.875, so 40
        /// becomes 35 and 64 becomes 56.
        /// </summary>
        internal static EffectData ShoulderMeleeDmgEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "ShoulderMeleeDmgEffect",
                "SHOULDER ACTUATOR LOSS",
                "Not having or losing the use of shoulder actuators is reducing melee damage by [AMT].",
                "uixSvgIcon_equipment_ActuatorArm"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "DamagePerShot",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.875f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                effectsPersistAfterDestruction = false,
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponSubType = WeaponSubType.Melee
            },
        };

        /// <summary>
        /// Visible quad hip chip: WalkSpeed times 0.5, for example 100 to 50; it has no RunSpeed
        /// twin here.
        /// </summary>
        internal static EffectData QuadHipEffect1 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "QuadHipEffect1",
                "HIP LOSS",
                "Losing two or more Hips halves movement and Sprint speed.",
                "uixSvgIcon_equipment_ActuatorLeg"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "WalkSpeed",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.5f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };

        /// <summary>
        /// Second quad hip chip with its own ID and a second visible chip, again multiplying
        /// WalkSpeed by 0.5; when both are applied the factors compound, so 120 falls to 60 and
        /// then to 30.
        /// </summary>
        internal static EffectData QuadHipEffect2 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "QuadHipEffect2",
                "HIP LOSS",
                "Losing four or more Hips further halves movement and Sprint speed.",
                "uixSvgIcon_equipment_ActuatorLeg"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "WalkSpeed",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.5f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };

        /// <summary>
        /// Visible vehicle motive chip: subtracts the MotiveCritMovementLoss setting from
        /// CruiseSpeed as a flat amount.
        /// </summary>
        internal static EffectData MotiveSystemEffect1 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "motiveSystemLoss",
                "MOTIVE SYSTEM DAMAGE",
                "Damage to the vehicle's motive system is removing [AMT]m movement.",
                "uixSvgIcon_damage_motive"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "CruiseSpeed",
                operation = StatCollection.StatOperation.Float_Subtract,
                modValue = Core.Settings.MotiveCritMovementLoss.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Hidden flank-speed twin: subtracts 1.5 times the setting from FlankSpeed, formatted as a
        /// double because 1.5 is a double literal; a setting of 30 gives "45".
        /// </summary>
        internal static EffectData MotiveSystemEffect2 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "motiveSystemLossSprint",
                "MOTIVE SYSTEM DAMAGE HIDDEN",
                "Damage to the vehicle's motive system is removing [AMT]m movement.",
                "uixSvgIcon_damage_motive"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "FlankSpeed",
                operation = StatCollection.StatOperation.Float_Subtract,
                modValue = (Core.Settings.MotiveCritMovementLoss * 1.5).ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        #endregion
        #endregion

        #region Light Level Effects
        /// <summary>
        /// Dawn/dusk chip: adds 1 to AccuracyModifier for the creator.
        /// </summary>
        internal static EffectData LowLightAccuracyEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "LowLightAccuracyEffect",
                "Dawn/Dusk",
                "Low light conditions are applying [AMT] difficulty to weapon accuracy.",
                "uixSvgIcon_condition_dawnDusk"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "AccuracyModifier",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Night chip: adds 2 to AccuracyModifier; the movement cut named in its text is carried by
        /// the two hidden NoLight movement entries.
        /// </summary>
        internal static EffectData NoLightAccuracyEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "NoLightAccuracyEffect",
                "Night",
                "Low light conditions are applying [AMT] difficulty to weapon accuracy and a 10% movement reduction.",
                "uixSvgIcon_condition_night"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "AccuracyModifier",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 2.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Hidden night walk penalty: WalkSpeed times 0.9, so 120 becomes 108. Its text writes +2
        /// out literally, matching NoLightAccuracyEffect's amount, because its own modValue is the
        /// 0.9 factor.
        /// </summary>
        internal static EffectData NoLightMovementEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "NoLightMovementEffect",
                "Night",
                "Low light conditions are applying +2 difficulty to weapon accuracy and a 10% movement reduction.",
                "uixSvgIcon_condition_night"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "WalkSpeed",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.9f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Hidden night run penalty: RunSpeed times 0.9, for example 180 to 162.
        /// </summary>
        internal static EffectData NoLightMovementEffect2 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "NoLightMovementEffect2",
                "Night",
                "Low light conditions are applying +2 difficulty to weapon accuracy and a 10% movement reduction.",
                "uixSvgIcon_condition_night"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "RunSpeed",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.9f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };

        /// <summary>
        /// Visible fog chip: WalkSpeed times 0.9; it carries no accuracy change.
        /// </summary>
        internal static EffectData FoggyMovementEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "FoggyMovementEffect",
                "Foggy",
                "Foggy conditions are applying a 10% movement reduction.",
                "uixSvgIcon_ability_sureFooting"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "WalkSpeed",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.9f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Hidden fog run penalty, RunSpeed times 0.9, under its own ID so it stacks apart from the
        /// walk entry.
        /// </summary>
        internal static EffectData FoggyMovementEffect2 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "FoggyMovementEffect2",
                "Foggy",
                "Foggy conditions are applying a 10% movement reduction.",
                "uixSvgIcon_ability_sureFooting"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "RunSpeed",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.9f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };

        /// <summary>
        /// Visible dust chip, the same WalkSpeed times 0.9 as fog but under its own ID, title and
        /// text.
        /// </summary>
        internal static EffectData DustyMovementEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "DustyMovementEffect",
                "Dusty",
                "Dusty conditions are applying a 10% movement reduction.",
                "uixSvgIcon_ability_sureFooting"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "WalkSpeed",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.9f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Hidden dust run penalty: RunSpeed times 0.9.
        /// </summary>
        internal static EffectData DustyMovementEffect2 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "DustyMovementEffect2",
                "Dusty",
                "Dusty conditions are applying a 10% movement reduction.",
                "uixSvgIcon_ability_sureFooting"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "RunSpeed",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.9f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        #endregion

        #region Weather Effects
        /// <summary>
        /// Rain chip: adds 1 to AccuracyModifier and carries no movement change.
        /// </summary>
        internal static EffectData RainAccuracyEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "RainAccuracyEffect",
                "Rain",
                "Rainy conditions are applying [AMT] difficulty to weapon accuracy.",
                "uixSvgIcon_designMask_water"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "AccuracyModifier",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Heavy rain chip: the same +1 accuracy as rain under its own ID; the movement cut comes
        /// from the two hidden entries below.
        /// </summary>
        internal static EffectData HeavyRainAccuracyEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "HeavyRainAccuracyEffect",
                "Heavy Rain",
                "Heavy Rain conditions are applying [AMT] difficulty to weapon accuracy and a 10% movement reduction.",
                "uixSvgIcon_designMask_water"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "AccuracyModifier",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Hidden heavy rain walk penalty, WalkSpeed times 0.9; its text writes +1 out literally,
        /// matching HeavyRainAccuracyEffect, since this entry's own amount is 0.9.
        /// </summary>
        internal static EffectData HeavyRainMovementEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "HeavyRainMovementEffect",
                "Heavy Rain",
                "Heavy Rain conditions are applying +1 difficulty to weapon accuracy and a 10% movement reduction.",
                "uixSvgIcon_designMask_water"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "WalkSpeed",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.9f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Hidden heavy rain run penalty, RunSpeed times 0.9.
        /// </summary>
        internal static EffectData HeavyRainMovementEffect2 => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "HeavyRainMovementEffect2",
                "Heavy Rain",
                "Heavy Rain conditions are applying +1 difficulty to weapon accuracy and a 10% movement reduction.",
                "uixSvgIcon_designMask_water"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "RunSpeed",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.9f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        #endregion

        #region Gravity Effects
        /// <summary>
        /// Low gravity chip: adds the GravityEffect setting to JumpDistanceMultiplier, so a setting
        /// of 0.2 raises it by 0.2; nature is still Debuff.
        /// </summary>
        internal static EffectData LowGravityEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "LowGravityEffect",
                "LOW GRAVITY",
                "Jump jet heat generated is reduced and ranges are increased. Death From Above damage is reduced. The effect is [AMT].",
                "uixSvgIcon_action_jump"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "JumpDistanceMultiplier",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = Core.Settings.GravityEffect.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Hidden low gravity DFA change: multiplies DFA-subtype DamagePerShot by one minus the
        /// setting, so 0.2 gives a 0.8 factor and 100 damage falls to 80.
        /// </summary>
        internal static EffectData LowGravityDFAEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "LowGravityDFAEffect",
                "LOW GRAVITY",
                "Jump jet heat generated is reduced and ranges are increased. Death From Above damage is reduced. The effect is [AMT].",
                "uixSvgIcon_action_jump"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "DamagePerShot",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = (1f - Core.Settings.GravityEffect).ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                effectsPersistAfterDestruction = false,
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponSubType = WeaponSubType.DFA
            },
        };
        /// <summary>
        /// High gravity chip: adds minus the setting to JumpDistanceMultiplier, so 0.2 lowers it by
        /// 0.2. The parentheses are required, since without them the minus sign would apply to the
        /// string returned by ToString.
        /// </summary>
        internal static EffectData HighGravityEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "HighGravityEffect",
                "HIGH GRAVITY",
                "Jump jet heat generated is increased and ranges are reduced. Death From Above damage is increased. Each is affected by [AMT].",
                "uixSvgIcon_action_jump"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "JumpDistanceMultiplier",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = (-Core.Settings.GravityEffect).ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Hidden high gravity DFA change: multiplies DFA DamagePerShot by one plus the setting, so
        /// 0.2 gives a 1.2 factor and 100 rises to 120.
        /// </summary>
        internal static EffectData HighGravityDFAEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "HighGravityDFAEffect",
                "HIGH GRAVITY",
                "Jump jet heat generated is increased and ranges are reduced. Death From Above damage is increased. Each is affected by [AMT].",
                "uixSvgIcon_action_jump"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "DamagePerShot",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = (1f + Core.Settings.GravityEffect).ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                effectsPersistAfterDestruction = false,
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponSubType = WeaponSubType.DFA
            },
        };
        #endregion

        #region Status Border Effects
        /// <summary>
        /// Visible TAG chip: on-hit targeting and the two-activation block. Its only statistic
        /// change is +1 to TurnRadius as an Int32; none of the to-hit rules in its text are set by
        /// this entry.
        /// </summary>
        internal static EffectData TagStatusBarEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = OnHit,
            Description = new DescriptionDef(
                "TagStatusBarEffect",
                "TAG MARKED",
                "This unit is giving -1 To Hit for indirect fire targeting it even when under the effects of a Narc Missile Beacon or targeted with Artemis IV.\n" +
                    "If targeted by non Clan LRMs/NLRMs this unit does not have an indirect fire modifier and all evasion is ignored. This effect does not stack with Artemis IV or a Narc Missile Beacon.",
                "uixSvgIcon_statusMarked"
                ),
            durationData = TwoTurnDuration,
            statisticData = new StatisticEffectData
            {
                statName = "TurnRadius",
                operation = StatCollection.StatOperation.Int_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Int32",
            },
        };
        /// <summary>
        /// Visible NARC chip: on-hit, lasting four of the creator's activations, and again only +1
        /// to TurnRadius; the missile bonus in its text is not part of this entry's statistic data.
        /// </summary>
        internal static EffectData NarcStatusBarEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = OnHit,
            Description = new DescriptionDef(
                "NarcStatusBarEffect",
                "NARC BEACON ATTACHED",
                "This unit will give a Missile Modifier bonus to any attacks.",
                "uixSvgIcon_statusMarked"
                ),
            durationData = FourTurnsDuration,
            statisticData = new StatisticEffectData
            {
                statName = "TurnRadius",
                operation = StatCollection.StatOperation.Int_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Int32",
            },
        };
        /// <summary>
        /// External heat immunity chip, marked Buff, aimed at the creator and lasting one
        /// activation; it adds the ExternalHeatPerActivationCap setting to TurnRadius as an Int32.
        /// </summary>
        internal static EffectData ExternalHeatImmuneStatusBarEffect => new EffectData
        {
            nature = EffectNature.Buff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "ExternalHeatImmuneStatusBarEffect",
                "External Heat Immune",
                "This unit has taken at least [AMT] Heat from external sources since it's last activation, and will not be affected by external heat again until it is activated.",
                "uixSvgIcon_status_heatResistant"
                ),
            durationData = OneTurnDuration,
            statisticData = new StatisticEffectData
            {
                statName = "TurnRadius",
                operation = StatCollection.StatOperation.Int_Add,
                modValue = Core.Settings.ExternalHeatPerActivationCap.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Int32",
            },
        };
        /// <summary>
        /// External heat total chip: panel-only on the creator, one activation, with +1 TurnRadius
        /// as its only statistic change.
        /// </summary>
        internal static EffectData ExternalHeatTotalStatusBarEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "ExternalHeatTotalStatusBarEffect",
                "External Heat",
                "This unit has taken [AMT] Heat from external sources since it's last activation.",
                "uixSvgIcon_status_heatResistant"
                ),
            durationData = OneTurnDuration,
            statisticData = new StatisticEffectData
            {
                statName = "TurnRadius",
                operation = StatCollection.StatOperation.Int_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Int32",
            },
        };
        /// <summary>
        /// Haywire NARC on-hit effect: adds 1 to AccuracyModifier for one of the target's
        /// activations, with effectsPersistAfterDestruction false; its description ID differs from
        /// the property name.
        /// </summary>
        internal static EffectData NarcHaywireEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = OnHit,
            Description = new DescriptionDef(
                "AbilityDefHaywireNarc",
                "HAYWIRE NARC",
                "[AMT] Difficulty to all of this unit's attacks until its next activation.",
                "uixSvgIcon_status_sensorsImpaired"
                ),
            durationData = OneTurnOfTarget,
            statisticData = new StatisticEffectData
            {
                statName = "AccuracyModifier",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                effectsPersistAfterDestruction = false,
            },
        };

        /// <summary>
        /// Inferno visual: a VFXEffect, not a statistic effect, so it has vfxData and no
        /// statisticData. It is hidden by OnHitDontShow and lasts one of the target's activations.
        /// The particle is attached at the impact point, is not one-shot, does not face the
        /// attacker and has duration -1f.
        /// </summary>
        internal static EffectData InfernoSRMEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.VFXEffect,
            targetingData = OnHitDontShow,
            Description = new DescriptionDef(
                "StatusEffect-Inferno-VFX",
                "Inferno VFX",
                "Visual indicator of the Inferno effect",
                "uixSvgIcon_status_sensorsImpaired"
                ),
            durationData = OneTurnOfTarget,
            vfxData = new VFXEffectData
            {
                vfxName = "vfxPrfPrtl_weaponLRM_napalmStatus_B",
                attachToImpactPoint = true,
                location = -1,
                isAttached = true,
                facesAttacker = false,
                isOneShot = false,
                duration = -1f,
            },
        };
        #endregion

        #region Effects for Upgrades
        /// <summary>
        /// First AMS tier: adds 1 to ToHitThisActorMissile, shown only in the panel. Unlike the
        /// debuff entries, it sets no nature and targets a single target rather than the creator.
        /// </summary>
        internal static EffectData AMSUpgradedToHitEffect1 => new EffectData
        {
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatus,
            Description = new DescriptionDef(
                "StatusEffect-AMS-DMGREDUCED1",
                "AMS MISSILE DEFENSE",
                "An AMS system is applying +[AMT] Difficulty for missile attacks against this unit.",
                "uixSvgIcon_status_ECM-missileDef"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "ToHitThisActorMissile",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 1f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Second AMS tier under a different ID, adding 2; if both tiers are applied together, the
        /// two Float_Add amounts total 3.
        /// </summary>
        internal static EffectData AMSUpgradedToHitEffect2 => new EffectData
        {
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatus,
            Description = new DescriptionDef(
                "StatusEffect-AMS-DMGREDUCED2",
                "AMS MISSILE DEFENSE",
                "An AMS system is applying +[AMT] Difficulty for missile attacks against this unit.",
                "uixSvgIcon_status_ECM-missileDef"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "ToHitThisActorMissile",
                operation = StatCollection.StatOperation.Float_Add,
                modValue = 2f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Convoy speed cap: CruiseSpeed times 0.67, so 150 becomes 100.5, under the UntilHit block
        /// whose clearedWhenAttacked flag ends the cap once the unit is attacked.
        /// </summary>
        internal static EffectData AmbushConvoyMovementEffect => new EffectData
        {
            nature = EffectNature.Debuff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "AmbushConvoyMovementEffect",
                "Maintaining Formation",
                "This vehicle is using only 66% of it's movement to stay within range of the convoy and it's escort. It will abandon this limit if it is fired upon.",
                "uixSvgIcon_status_halfSpeed"
                ),
            durationData = UntilHit,
            statisticData = new StatisticEffectData
            {
                statName = "CruiseSpeed",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.67f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        #endregion



        #region Scout Effect
        /// <summary>
        /// Scout role chip, marked Buff and shown on the creator; its only statistic change is +1
        /// TurnRadius, so the accuracy bonus in its text is not applied by this entry.
        /// </summary>
        internal static EffectData RoleScoutEffect => new EffectData
        {
            nature = EffectNature.Buff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "RoleScoutEffect",
                "Scout",
                "Scouts operate in the dangerous role of reconnaissance for the main force, utilizing their considerable speed advantage to complete the intelligence mission and avoid hostile weapons fire.\nScouts gain +1 Accuracy when targeting other Scouts.",
                "uixSvgIcon_role_scout"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "TurnRadius",
                operation = StatCollection.StatOperation.Int_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Int32",
            },
        };
        #endregion

        #region Striker Effect
        /// <summary>
        /// Striker role chip: multiplies CriticalChanceMultiplier by 1.25 across the whole Weapon
        /// collection with no type filter, so 1.0 becomes 1.25; the accuracy bonus in its text is
        /// not set here.
        /// </summary>
        internal static EffectData RoleStrikerEffect => new EffectData
        {
            nature = EffectNature.Buff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "RoleStrikerEffect",
                "Striker",
                "Strikers are generally fast BattleMechs or Vehicles, second only to scouts, and armed with what would be considered a loadout of heavy, close-in weapons. They tend to fit between scouts and skirmishers on the combat platform spectrum.\n" +
                "Strikers gain +25% chance to crit and gain +1 Accuracy when targeting Vehicles, Turrets or Buildings.",
                "uixSvgIcon_role_striker"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "CriticalChanceMultiplier",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 1.25f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                targetCollection = StatisticEffectData.TargetCollection.Weapon
            },
        };
        #endregion

        #region Skirmisher Effect
        /// <summary>
        /// Skirmisher role chip, whose only statistic change is +1 TurnRadius; the running accuracy
        /// bonus in its text is not carried by this entry.
        /// </summary>
        internal static EffectData RoleSkirmisherEffect => new EffectData
        {
            nature = EffectNature.Buff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "RoleSkirmisherEffect",
                "Skirmisher",
                "Skirmishers are considered to be 'Mechs suitably adapted to a fluid combat environment, due in part to their weaponry, armor and speed, able to directly engage the enemy well enough to inflict appreciable damage. Their flexibility allows a battlefield commander considerable leeway when compensating for both tactical situations and local topography.\n" +
                "Skirmishers, 'Mechs/Vehicles, gain +1 Accuracy when running / flanking.",
                "uixSvgIcon_role_skirmisher"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "TurnRadius",
                operation = StatCollection.StatOperation.Int_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Int32",
            },
        };
        #endregion

        #region Brawler Effect
        /// <summary>
        /// Brawler role chip: multiplies MediumRange by 1.1 on every weapon, with no type filter,
        /// so 270 becomes 297.
        /// </summary>
        internal static EffectData RoleBrawlerEffect => new EffectData
        {
            nature = EffectNature.Buff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "RoleBrawlerEffect",
                "Brawler",
                "Brawlers are line units, typically assigned to battle lances, and are considered to have less mobility than some other combatants, such as Skirmishers. However, they compensate for this with some long-range weaponry and more or heavier armor.\n" +
                "Brawlers gain +10% range in the Medium Range bracket for all weapons.",
                "uixSvgIcon_role_brawler"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "MediumRange",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 1.1f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                targetCollection = StatisticEffectData.TargetCollection.Weapon
            },
        };
        #endregion

        #region Juggernaut Effect
        /// <summary>
        /// Juggernaut chip for 'Mechs: ReceivedInstabilityMultiplier times 0.9, so 100 incoming
        /// stability damage counts as 90.
        /// </summary>
        internal static EffectData RoleJuggernautMechEffect => new EffectData
        {
            nature = EffectNature.Buff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "RoleJuggernautMechEffect",
                "Juggernaut",
                "Juggernauts are categorically the slowest combat units, but make up for this sluggishness with excellent amounts of short-range, heavy weaponry. As they are lacking both long-range weapons and speed, they rely on the sheer inertia of their forward movement, supported by copious amounts of armor.\n" +
                "Juggernaut 'Mechs suffer 10% less stability damage.",
                "uixSvgIcon_role_juggernaut"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "ReceivedInstabilityMultiplier",

                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.9f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        /// <summary>
        /// Juggernaut chip for vehicles under its own ID: CriticalHitChanceReceivedMultiplier times
        /// 0.75, so 1.0 becomes 0.75.
        /// </summary>
        internal static EffectData RoleJuggernautVeeEffect => new EffectData
        {
            nature = EffectNature.Buff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "RoleJuggernautVeeEffect",
                "Juggernaut",
                "Juggernauts are categorically the slowest combat units, but make up for this sluggishness with excellent amounts of short-range, heavy weaponry. As they are lacking both long-range weapons and speed, they rely on the sheer inertia of their forward movement, supported by copious amounts of armor.\n" +
                "Juggernaut Vehicles have 25% critical chance reduction.",
                "uixSvgIcon_role_juggernaut"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "CriticalHitChanceReceivedMultiplier",

                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 0.75f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
            },
        };
        #endregion

        #region Missile Boat Effect
        /// <summary>
        /// Visible missile boat chip: ShortRange times 1.1, limited to LRM-type weapons. Its three
        /// hidden partners cover the medium, long and maximum brackets, so minimum range is
        /// untouched.
        /// </summary>
        internal static EffectData RoleMissileBoatEffect1 => new EffectData
        {
            nature = EffectNature.Buff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "RoleMissileBoatEffect1",
                "Missile Boat",
                "Missile boats are identified by their function as providers of heavy, long-range fire support, whereby they attack the enemy from a protective distance with indirect fire.\n" +
                "Missile Boats gain +10% range in all range brackets except Minimum Range to all indirect fire weaponry.",
                "uixSvgIcon_role_missileBoat"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "ShortRange",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 1.1f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponType = WeaponType.LRM
            },
        };
        /// <summary>
        /// Hidden MediumRange times 1.1 for LRM weapons; its text is only "Description." because it
        /// is never shown.
        /// </summary>
        internal static EffectData RoleMissileBoatEffect2 => new EffectData
        {
            nature = EffectNature.Buff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "RoleMissileBoatEffect2",
                "Missile Boat",
                "Description.",
                "uixSvgIcon_role_missileBoat"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "MediumRange",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 1.1f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponType = WeaponType.LRM
            },
        };
        /// <summary>
        /// Hidden LongRange times 1.1 for LRM weapons, for example 450 to 495.
        /// </summary>
        internal static EffectData RoleMissileBoatEffect3 => new EffectData
        {
            nature = EffectNature.Buff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "RoleMissileBoatEffect3",
                "Missile Boat",
                "Description.",
                "uixSvgIcon_role_missileBoat"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "LongRange",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 1.1f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponType = WeaponType.LRM
            },
        };
        /// <summary>
        /// Hidden MaxRange times 1.1 for LRM weapons, for example 630 to 693; it completes the
        /// four-bracket set begun by RoleMissileBoatEffect1.
        /// </summary>
        internal static EffectData RoleMissileBoatEffect4 => new EffectData
        {
            nature = EffectNature.Buff,
            effectType = EffectType.StatisticEffect,
            targetingData = HideCreator,
            Description = new DescriptionDef(
                "RoleMissileBoatEffect4",
                "Missile Boat",
                "Description.",
                "uixSvgIcon_role_missileBoat"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "MaxRange",
                operation = StatCollection.StatOperation.Float_Multiply,
                modValue = 1.1f.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Single",
                targetCollection = StatisticEffectData.TargetCollection.Weapon,
                targetWeaponType = WeaponType.LRM
            },
        };
        #endregion

        #region Sniper Effect
        /// <summary>
        /// Sniper role chip: a visible Buff whose only statistic change is +1 TurnRadius; the
        /// standing-still accuracy in its text is not part of this entry.
        /// </summary>
        internal static EffectData RoleSniperEffect => new EffectData
        {
            nature = EffectNature.Buff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "RoleSniperEffect",
                "Sniper",
                "Snipers are BattleMechs associated with a specific fire-support mission on the battlefield, as characterized by the powerful long-range, direct-fire primary weapons, and operate as the direct-fire counterpart to missile boats.\nSnipers gain +1 Accuracy when standing still.",
                "uixSvgIcon_role_sniper"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "TurnRadius",
                operation = StatCollection.StatOperation.Int_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Int32",
            },
        };
        #endregion

        #region Ambusher Effect
        /// <summary>
        /// Ambusher role chip: the same +1 TurnRadius pattern, with the first-attack accuracy bonus
        /// described in text only.
        /// </summary>
        internal static EffectData RoleAmbusherEffect => new EffectData
        {
            nature = EffectNature.Buff,
            effectType = EffectType.StatisticEffect,
            targetingData = ShowInStatusCreator,
            Description = new DescriptionDef(
                "RoleAmbusherEffect",
                "Ambusher",
                "Ambushers are combat units that are intended to lie in wait for a targeted victim before they attack. Once the target enters effective weapon distance, the ambusher strikes.\nAmbushers gain +2 Accuracy on the first attack of a mission.",
                "uixSvgIcon_role_ambusher"
                ),
            durationData = Duration,
            statisticData = new StatisticEffectData
            {
                statName = "TurnRadius",
                operation = StatCollection.StatOperation.Int_Add,
                modValue = 1.ToString(System.Globalization.CultureInfo.InvariantCulture),
                modType = "System.Int32",
            },
        };
        #endregion

    }
}
