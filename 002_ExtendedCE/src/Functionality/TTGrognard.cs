/*
 * Rewrites game data as it loads and replaces two to-hit calculations, using Harmony patches held
 * as nested static classes. Postfixes on three FromJSON(string) loaders change each movement
 * definition, the combat constants and each weapon definition after parsing. Movement distances
 * become whole multiples of Core.Settings.Movement1Hex, and the same setting scales the
 * moving-target thresholds and the move table, so changing it rescales all of them together.
 * Prefixes on ToHit.GetToHitChance and ToHit.GetAllMeleeModifiers return false, so the game's own
 * versions do not run. The hit-chance prefix calls GetAllMeleeModifiers for jump attacks, and that
 * call lands in the melee prefix, whose clamp reads the AllowTotalNegativeModifier value set by
 * the constants postfix.
 */
namespace Extended_CE.Functionality
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using BattleTech;
    using BattleTech.UI;
    using HarmonyLib;
    using UnityEngine;

    /// <summary>
    /// Holds only the nested patch classes and has no fields, so nothing here carries state between
    /// patch calls; each postfix or prefix works only from its arguments and Core.Settings.
    /// </summary>
    internal class TTGrognard
    {
        /// <summary>
        /// Targets the FromJSON overload that takes a string. Because the hook is a postfix, the
        /// loader has already filled the definition, so MaxWalkDistance below still holds the value
        /// read from JSON when the patch reads it.
        /// </summary>
        [HarmonyPatch(typeof(MovementCapabilitiesDef), "FromJSON")]
        [HarmonyPatch(new[] { typeof(string) })]
        public static class MovementCapabilitiesDef_FromJSON
        {
            // Turns the JSON walk distance into a whole number of movement points (baseMP), then
            // rebuilds both walk and sprint distances from that count. The original walk distance
            // is read only to pick baseMP and is then replaced, so the final distances depend only
            // on baseMP and the settings.
            public static void Postfix(MovementCapabilitiesDef __instance)
            {
                // Stays 0 when no rule below matches, which makes both distances 0. That happens
                // for a walk distance of 95 or more that equals no case label, such as 100 or 350.
                int baseMP = 0;
                // Any walk distance under 95, whether 60 or 94.9, gets 2 MP. None of the case
                // labels below is under 95, so the switch never changes this value.
                if (__instance.MaxWalkDistance < 95f)
                {
                    baseMP = 2;
                }

                // A switch on a float compares for exact equality. A value that is close to a
                // label but not equal to it, such as 120.5, falls through with no match and leaves
                // baseMP at its earlier value.
                switch (__instance.MaxWalkDistance)
                {
                    case 95f:
                        // Contains is an ordinal, case-sensitive substring test, so each listed
                        // fragment must appear in the Id with exactly this casing. Any definition
                        // whose Id includes one of them, anywhere in the string, drops from 3 MP
                        // to 2 even at a walk distance of 95.
                        if (__instance.Description.Id.Contains("urbanmech") || __instance.Description.Id.Contains("annihilator") || __instance.Description.Id.Contains("BEHEMOTH") || __instance.Description.Id.Contains("HEAVYLRM") || __instance.Description.Id.Contains("LONGTOM") || __instance.Description.Id.Contains("LRM_3055"))
                        {
                            baseMP = 2;
                        }
                        else
                        {
                            baseMP = 3;
                        }
                        break;
                    // From 95 upward, each label adds one MP, with gaps of 25 or 20 between labels
                    // (95, 120, 140, 165, 190, 210 and so on). A new walk distance needs its own
                    // exact label here to get a count.
                    case 120f:
                        baseMP = 4;
                        break;
                    case 140f:
                        baseMP = 5;
                        break;
                    case 165f:
                        baseMP = 6;
                        break;
                    case 190f:
                        baseMP = 7;
                        break;
                    case 210f:
                        baseMP = 8;
                        break;
                    case 235f:
                        baseMP = 9;
                        break;
                    case 260f:
                        baseMP = 10;
                        break;
                    case 280f:
                        baseMP = 11;
                        break;
                    case 305f:
                        baseMP = 12;
                        break;
                    case 330f:
                        baseMP = 13;
                        break;
                }

                // The walk distance is a whole number of hexes. If Movement1Hex were 30, a def
                // that loaded 165 would get baseMP 6 and a walk distance of 180.
                float walkDistance = baseMP * Core.Settings.Movement1Hex;
                float sprintDistance;
                // The settings flag chooses how the 1.5 ratio is applied. Smoothing keeps
                // fractional hexes: baseMP 5 gives 7.5 hexes. Strict mode rounds the MP count up
                // first: Math.Ceiling(7.5) is 8 hexes. For an even baseMP such as 4, both modes
                // give 6 hexes.
                if (Core.Settings.PreferSmoothingRatherThanStrict)
                {
                    sprintDistance = walkDistance * 1.5f;
                }
                else
                {
                    // The ceiling is taken in double on the MP count, before the multiply, so the
                    // sprint always covers a whole number of hexes. The cast back to float happens
                    // before the multiply by Movement1Hex.
                    sprintDistance = (float)Math.Ceiling(baseMP * 1.5) * Core.Settings.Movement1Hex;
                }

                // Traverse sets both properties by name through reflection, so the write does not
                // need a public setter. Both values come from baseMP, so the order of these two
                // writes does not change the result.
                Traverse.Create(__instance).Property("MaxWalkDistance").SetValue(walkDistance);
                Traverse.Create(__instance).Property("MaxSprintDistance").SetValue(sprintDistance);
            }
        }

        /// <summary>
        /// Postfix on the combat-constants loader. It overwrites the heat, visibility, to-hit,
        /// resolution and move groups, plus several action tooltips, after the JSON is parsed. Any
        /// value in those groups that it does not name keeps its loaded value.
        /// </summary>
        [HarmonyPatch(typeof(CombatGameConstants), "FromJSON")]
        [HarmonyPatch(new[] { typeof(string) })]
        public static class CombatGameConstants_FromJSON
        {
            // Each group is read into a local, edited and then assigned back through its property
            // with Traverse. The write-back is kept for every group, so the edits reach the
            // instance however the property's value is held.
            public static void Postfix(CombatGameConstants __instance)
            {
                // heat constants
                var heat = __instance.Heat;
                // Set as a fraction of MaxHeat, which is set on the next line: 0.38 × 150 = 57
                // heat.
                heat.OverheatLevel = 0.38f;
                heat.MaxHeat = 150;
                heat.WalkHeat = 3;
                heat.SprintHeat = 6;
                // Together with the per-unit and minimum values below, these are the only
                // jump-heat inputs set here. Their literal values are the ones quoted by the jump
                // tooltip further down.
                heat.JumpHeatUnitSize = 10f;
                heat.JumpHeatPerUnit = 1;
                heat.JumpHeatMin = 9;
                // Written back before the next group is read, so the heat edits are stored on the
                // instance whatever kind of value Heat returns.
                Traverse.Create(__instance).Property("Heat").SetValue(heat);

                // visibility constants
                var vis = __instance.Visibility;
                // Spotting and sensor base distances are fixed numbers here, not multiples of
                // Movement1Hex, so a change to the hex size does not rescale them.
                vis.BaseSpotterDistance = 900f;
                vis.BaseSensorDistance = 480f;
                vis.NumSensorLockImpairedEffects = 0;
                Traverse.Create(__instance).Property("Visibility").SetValue(vis);

                // to hit constants
                var toHit = __instance.ToHit;
                // The light and medium values are zeroed while the range values are set to 2, 4
                // and 6. These are plain assignments, with no checks, so any number given here is
                // used as it is.
                toHit.ToHitMedium = 0f;
                toHit.ToHitLight = 0f;
                toHit.ToHitElevationLevelHeight = 9999f;
                toHit.ToHitMediumRange = 2f;
                toHit.ToHitLongRange = 4f;
                toHit.ToHitMaximumRange = 6f;
                toHit.ToHitCoverObstructed = 1f;
                toHit.ToHitIndirect = 1f;
                // Both melee bonuses are negative. They are read back through
                // GetTargetShutdownModifier and GetTargetProneModifier in the melee prefix at the
                // end of this class.
                toHit.ToHitShutdownTargetBonusMelee = -4f;
                toHit.ToHitProneTargetBonusMelee = -2f;
                // Every walking weight class and vehicles get the same +1, and sprinting also gets
                // +1. The move and run tooltip text below quotes these penalties as literals, so
                // changing a number here also needs a text edit.
                toHit.ToHitSelfSprinted = 1f;
                toHit.ToHitSelfWalkLight = 1f;
                toHit.ToHitSelfWalkMedium = 1f;
                toHit.ToHitSelfWalkHeavy = 1f;
                toHit.ToHitSelfWalkAssault = 1f;
                toHit.ToHitSelfWalkVehicle = 1f;
                toHit.ToHitSelfStoodUp = 2f;
                toHit.SensorLockStripsEvasivePips = false;
                toHit.SensorLockPipsStripped = 0;
                // Six distance thresholds at 2, 4, 6, 9, 17 and 24 hexes, each one world unit past
                // the whole-hex distance. With Movement1Hex at 30 they are 61, 121, 181, 271, 511
                // and 721.
                toHit.ToHitMovingTargetDistances = new float[]
                {
                Core.Settings.Movement1Hex * 2f + 1f, Core.Settings.Movement1Hex * 4f + 1f, Core.Settings.Movement1Hex * 6f + 1f,
                Core.Settings.Movement1Hex * 9f + 1f, Core.Settings.Movement1Hex * 17f + 1f, Core.Settings.Movement1Hex * 24f + 1f
                };
                // Eight values that rise by one, replacing the whole array read from JSON.
                toHit.ToHitMovingPipUMs = new float[]
                {
                1f, 2f, 3f, 4f,
                5f, 6f, 7f, 8f
                };
                toHit.UseMultipleGuardLevels = false;
                // Lists the integers 1 through 12 as the weapons affected by evasive. An empty
                // array on the next line clears the guaranteed-strip list rather than leaving it
                // null.
                toHit.WeaponsAffectedByEvasive = new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
                toHit.WeaponTypesGuaranteedEvasiveStrip = new int[] { };
                toHit.ToHitOffensivePush = -2f;
                toHit.StrayShotValidTargets = StrayShotValidTargets.All;

                Traverse.Create(__instance).Property("ToHit").SetValue(toHit);

                // damage resolution constants
                var reso = __instance.ResolutionConstants;
                // All three hit-quality damage multipliers are 1.0, so normal, glancing and
                // ineffective results deal the same damage.
                reso.NormalBlowDamageMultiplier = 1.0f;
                reso.GlancingBlowDamageMultiplier = 1.0f;
                reso.IneffectiveBlowDamageMultiplier = 1.0f;
                reso.UnsteadyCountersEvasive = false;
                reso.VehicleEvasiveResultMultiplier = 1.0f;
                // Read by the melee prefix below. With this set to true, that prefix never clamps
                // a negative melee total to zero for constants loaded through this postfix.
                reso.AllowTotalNegativeModifier = true;

                // Written back after all six resolution fields are set, so they reach the instance
                // together.
                Traverse.Create(__instance).Property("ResolutionConstants").SetValue(reso);

                // attack and unit descriptions
                Traverse.Create(__instance.CombatUIConstants.MoveDescription).
                    Property("Details").SetValue("Execute a normal move, gaining EVASIVE charges based on distance (+1 Difficulty to hit this unit with ranged attacks per EVASIVE charge). " +
                    "May also use to initiate a Melee attack on nearby enemies. Attacks made after a Move action are at +1 difficulty. Moving generates 3 heat.");
                // The tooltip strings contain literal numbers, such as 3 heat for a move and 6 for
                // a run, that are not read from the heat constants set above. If WalkHeat or
                // SprintHeat changes, these strings must be edited with them.
                Traverse.Create(__instance.CombatUIConstants.SprintDescription).
                    Property("Name").SetValue("RUN");
                Traverse.Create(__instance.CombatUIConstants.SprintDescription).
                    Property("Details").SetValue("Execute a run move to travel farther, gaining EVASIVE charges based on distance " +
                    "(+1 Difficulty to hit this unit with ranged attacks per EVASIVE charge). Attacks made after a Run action are at +2 difficulty. Running generates 6 heat.");
                Traverse.Create(__instance.CombatUIConstants.JumpDescription).
                    Property("Details").SetValue("Execute a jump move, gaining EVASIVE charges based on distance (+1 Difficulty to hit this unit with ranged attacks per EVASIVE charge) " +
                    "but attacks with this unit are at +3 difficulty. You may also use Jump to initiate a 'Death from Above' attack on nearby enemies.");
                // Only Details is replaced for the morale attack, so its name keeps the loaded
                // value. The string ends in a newline.
                Traverse.Create(__instance.CombatUIConstants.MoraleAttackDescription).Property("Details").
                    SetValue("Take a Called Shot against a single target at -2 Difficulty. The target's next Initiative is reduced by 1 (to a minimum of 1).\n");
                // The three Done description variants (plain, Bulwark and NoBrace) each get the
                // same name and details, so the end-turn button reads the same in every case.
                Traverse.Create(__instance.CombatUIConstants.DoneDescription).
                    Property("Name").SetValue("END TURN");
                Traverse.Create(__instance.CombatUIConstants.DoneDescription).
                    Property("Details").SetValue("End this 'Mech's turn.");

                Traverse.Create(__instance.CombatUIConstants.DoneDescriptionBulwark).
                    Property("Name").SetValue("END TURN");
                Traverse.Create(__instance.CombatUIConstants.DoneDescriptionBulwark).
                    Property("Details").SetValue("End this 'Mech's turn.");

                Traverse.Create(__instance.CombatUIConstants.DoneDescriptionNoBrace).
                    Property("Name").SetValue("END TURN");
                Traverse.Create(__instance.CombatUIConstants.DoneDescriptionNoBrace).
                    Property("Details").SetValue("End this 'Mech's turn.");

                // move constants
                var move = __instance.MoveConstants;
                // Fourteen entries, 1 through 14 hexes, so each entry equals its index plus one,
                // times Movement1Hex. With Movement1Hex at 30 the table runs 30, 60 and so on up
                // to 420. The highest baseMP from the movement patch is 13, which fits inside the
                // table.
                move.MoveTable = new float[]
                {
                Core.Settings.Movement1Hex, Core.Settings.Movement1Hex * 2f, Core.Settings.Movement1Hex * 3f, Core.Settings.Movement1Hex * 4f,
                Core.Settings.Movement1Hex * 5f, Core.Settings.Movement1Hex * 6f, Core.Settings.Movement1Hex * 7f, Core.Settings.Movement1Hex * 8f,
                Core.Settings.Movement1Hex * 9f, Core.Settings.Movement1Hex * 10f, Core.Settings.Movement1Hex * 11f, Core.Settings.Movement1Hex * 12f,
                Core.Settings.Movement1Hex * 13f, Core.Settings.Movement1Hex * 14f,
                };

                // Stored last. The move table is the only edit to MoveConstants, so other move
                // fields keep their JSON values.
                Traverse.Create(__instance).Property("MoveConstants").SetValue(move);
            }
        }

        /// <summary>
        /// Postfix on the weapon loader. It overrides stats per WeaponSubType, and inside some
        /// cases per Description.Id or per component tag. Subtypes with no case keep every loaded
        /// value except RefireModifier.
        /// </summary>
        [HarmonyPatch(typeof(WeaponDef), "FromJSON")]
        [HarmonyPatch(new[] { typeof(string) })]
        public static class WeaponDef_FromJSON
        {
            // Edits the RangeSplit array in place through a local, then assigns it back after the
            // switch. Writes to index 2 assume the array holds at least three entries, and writes
            // to index 1 assume at least two. A shorter array would throw
            // IndexOutOfRangeException.
            public static void Postfix(WeaponDef __instance)
            {
                // Within each case, only the entries that case writes change. Every other entry
                // keeps its loaded value, and so do MinRange and MaxRange unless the case sets
                // them.
                var weaponRanges = __instance.RangeSplit;

                // Runs before the switch, so every weapon, including subtypes with no case below,
                // ends up with RefireModifier 0.
                Traverse.Create(__instance).Property("RefireModifier").SetValue(0);

                // Case order is irrelevant because each subtype matches one label. Within a case,
                // separate if-chains run one after another, so a later chain can overwrite
                // BonusValueA or BonusValueB set by an earlier one when an Id matches both.
                switch (__instance.WeaponSubType)
                {
                    // AC/2s
                    case WeaponSubType.AC2:
                        // Each Id chain below matches exact Ids with ordinal equality. An Id that
                        // matches none of the damage branches gets the base damage of 10 and no
                        // bonus label.
                        Traverse.Create(__instance.Description).Property("Details").SetValue("Intended for use as supporting fire at very long range, AC/2s deal low damage with low heat and a large ammunition count per ton.");

                        // bonus damage, Kali Yama modded
                        if (__instance.Description.Id == "Weapon_Autocannon_AC2_1-Kali_Yama")
                        {
                            // Damage and the bonus label are set together. The number in the label
                            // is the difference from the base damage of 10 set in the else branch:
                            // 12 − 10 gives "+ 2 Dmg.".
                            Traverse.Create(__instance).Property("Damage").SetValue(12f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 2 Dmg.");
                        }
                        // bonus damage, Kali Yama modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_AC2_2-Kali_Yama")
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(14f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 4 Dmg.");
                        }
                        else
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(10f);
                        }

                        // instability damage, Mydron modded
                        if (__instance.Description.Id == "Weapon_Autocannon_AC2_1-Mydron")
                        {
                            // Instability is changed only for the two listed Ids and no else
                            // branch follows, so every other AC/2 keeps its loaded Instability.
                            Traverse.Create(__instance).Property("Instability").SetValue(12f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 2 Stb.Dmg.");
                        }
                        // instability damage, Mydron modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_AC2_2-Mydron")
                        {
                            Traverse.Create(__instance).Property("Instability").SetValue(14f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 4 Stb.Dmg.");
                        }

                        // to-hit penalty, Defiance modded
                        if (__instance.Description.Id == "Weapon_Autocannon_AC2_1-Defiance")
                        {
                            // For this Id only Rarity is set, and it is set on Description, not on
                            // the weapon. Accuracy and labels keep their loaded values.
                            Traverse.Create(__instance.Description).Property("Rarity").SetValue(3f);
                        }
                        // to-hit penalty, Defiance modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_AC2_2-Defiance")
                        {
                            Traverse.Create(__instance).Property("AccuracyModifier").SetValue(-1f);
                            Traverse.Create(__instance).Property("Instability").SetValue(12f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 1 Acc.");
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 2 Stb.Dmg.");
                        }

                        // to-hit penalty, Imperator modded
                        if (__instance.Description.Id == "Weapon_Autocannon_AC2_3-Imperator")
                        {
                            Traverse.Create(__instance.Description).Property("Rarity").SetValue(4f);
                            Traverse.Create(__instance).Property("AccuracyModifier").SetValue(-1f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 1 Acc.");
                        }

                        // Heat and the first range split are set last for every AC/2, after all
                        // the Id chains, so no Id-specific branch can change them.
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(3);
                        weaponRanges[0] = 240f;
                        break;

                    // AC/5s
                    case WeaponSubType.AC5:
                        Traverse.Create(__instance.Description).Property("Details").SetValue("A flexible weapon, AC/5s strike a balance between long range, power, and performance. "
                            + "These weapons are commonly found on medium 'Mechs as their primary source of reliable damage.");

                        // bonus damage, Kali Yama modded
                        if (__instance.Description.Id == "Weapon_Autocannon_AC5_1-Kali_Yama")
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(30f);
                        }
                        // bonus damage, Kali Yama modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_AC5_2-Kali_Yama")
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(35f);
                        }
                        else
                        {
                            // The AC/5 keeps the AC/2 pattern with a base of 25: the damage chain
                            // and the Instability chain each have an else branch, so every AC/5
                            // gets a value for both.
                            Traverse.Create(__instance).Property("Damage").SetValue(25f);
                        }

                        // instability, Imperator modded
                        if (__instance.Description.Id == "Weapon_Autocannon_AC5_1-Imperator")
                        {
                            Traverse.Create(__instance).Property("Instability").SetValue(28f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 3 Stb.Dmg.");
                        }
                        // instability, Imperator modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_AC5_2-Imperator")
                        {
                            Traverse.Create(__instance).Property("Instability").SetValue(30f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 5 Stb.Dmg.");
                        }
                        else
                        {
                            Traverse.Create(__instance).Property("Instability").SetValue(25f);
                        }

                        // to-hit penalty, Defiance modded
                        if (__instance.Description.Id == "Weapon_Autocannon_AC5_1-Defiance")
                        {
                            Traverse.Create(__instance.Description).Property("Rarity").SetValue(3f);
                        }
                        // to-hit penalty, Defiance modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_AC5_2-Defiance")
                        {
                            Traverse.Create(__instance).Property("AccuracyModifier").SetValue(-1f);
                            Traverse.Create(__instance).Property("Instability").SetValue(28f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 1 Acc.");
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 3 Stb.Dmg.");
                        }

                        // crit chance, Mydron modded
                        if (__instance.Description.Id == "Weapon_Autocannon_AC5_2-Mydron")
                        {
                            // The critical multiplier and its label match: 1.25 reads "+ 25%
                            // Crit.", and 1.5 on the next Id reads "+ 50% Crit.". This chain
                            // writes BonusValueB, so the BonusValueA labels set earlier survive.
                            Traverse.Create(__instance.Description).Property("Rarity").SetValue(4f);
                            Traverse.Create(__instance).Property("CriticalChanceMultiplier").SetValue(1.25f);
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 25% Crit.");
                        }
                        // to-hit penalty, damage, crit chance, Mydron modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_AC5_3-Mydron")
                        {
                            Traverse.Create(__instance.Description).Property("Rarity").SetValue(5f);
                            Traverse.Create(__instance).Property("AccuracyModifier").SetValue(-1f);
                            Traverse.Create(__instance).Property("CriticalChanceMultiplier").SetValue(1.5f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 1 Acc.");
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 50% Crit.");
                        }

                        // Heat 3 and a first split of 180 apply to every AC/5, whatever Id chains
                        // matched above.
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(3);
                        weaponRanges[0] = 180f;
                        break;

                    // AC/10s
                    case WeaponSubType.AC10:
                        // The AC/10 uses a base of 50 for both damage and Instability. The bonus
                        // labels again state the difference from 50, for example 55 gives "+ 5
                        // Stb.Dmg.".
                        Traverse.Create(__instance.Description).Property("Details").SetValue("One of the most powerful and efficient weapons mounted in combat, AC/10s are known for their heavy damage and ability to stagger opponents.");

                        // bonus damage, Kali Yama modded
                        if (__instance.Description.Id == "Weapon_Autocannon_AC10_1-Kali_Yama")
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(55f);
                        }
                        // bonus damage, Kali Yama modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_AC10_2-Kali_Yama")
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(60f);
                        }
                        else
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(50f);
                        }

                        // instability, Mydron modded
                        if (__instance.Description.Id == "Weapon_Autocannon_AC10_1-Mydron")
                        {
                            Traverse.Create(__instance).Property("Instability").SetValue(55f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 5 Stb.Dmg.");
                        }
                        // instability, Mydron modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_AC10_2-Mydron")
                        {
                            Traverse.Create(__instance).Property("Instability").SetValue(60f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 10 Stb.Dmg.");
                        }
                        else
                        {
                            Traverse.Create(__instance).Property("Instability").SetValue(50f);
                        }

                        // to-hit penalty, Defiance modded
                        if (__instance.Description.Id == "Weapon_Autocannon_AC10_1-Defiance")
                        {
                            Traverse.Create(__instance.Description).Property("Rarity").SetValue(3f);
                        }
                        // to-hit penalty, Defiance modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_AC10_2-Defiance")
                        {
                            Traverse.Create(__instance).Property("AccuracyModifier").SetValue(-1f);
                            Traverse.Create(__instance).Property("CriticalChanceMultiplier").SetValue(1.25f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 1 Acc.");
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 25% Crit.");
                        }

                        // instability, Federated modded
                        if (__instance.Description.Id == "Weapon_Autocannon_AC10_2-Federated")
                        {
                            // This chain runs after the Instability chain above, so for these Ids
                            // it replaces the base 50 with 55 or 60. It writes BonusValueB, which
                            // leaves any BonusValueA already set untouched.
                            Traverse.Create(__instance).Property("Instability").SetValue(55f);
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 5 Stb.Dmg.");
                        }
                        // instability, Federated modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_AC10_3-Federated")
                        {
                            Traverse.Create(__instance).Property("Instability").SetValue(60f);
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 10 Stb.Dmg.");
                        }

                        // Heat and first split are fixed for every AC/10. Damage, Instability and
                        // the remaining splits come from the chains above or from JSON.
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(9);
                        weaponRanges[0] = 150f;
                        break;

                    // AC/20s
                    case WeaponSubType.AC20:
                        // Damage and Instability are not set for the AC/20, so both keep their
                        // loaded values. Only one Id gets accuracy and critical changes.
                        Traverse.Create(__instance.Description).Property("Details").SetValue("The king of the battlefield in terms of raw damage, AC/20s hit harder than any other weapon. However, this comes at "
                            + "the expense of weight, range, and severely limited ammunition.");

                        // to-hit penalty, crit chance, Defiance modded
                        if (__instance.Description.Id == "Weapon_Autocannon_AC20_2-Defiance")
                        {
                            Traverse.Create(__instance).Property("AccuracyModifier").SetValue(-1f);
                            Traverse.Create(__instance).Property("CriticalChanceMultiplier").SetValue(1.25f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 1 Acc.");
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 25% Crit.");
                        }

                        // Heat 21 and a first split of 90, the shortest of the standard autocannon
                        // cases here.
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(21);
                        weaponRanges[0] = 90f;
                        break;

                    // Ultra AC/2s
                    case WeaponSubType.UAC2:
                        Traverse.Create(__instance.Description).Property("Details").SetValue("Ultra AC/2s deal twice the damage at extreme range—a massive upgrade over the standard model.");

                        // Set before the Id chain so that every UAC/2 starts at 10 Instability.
                        // Only the NU_2 branch below raises it.
                        Traverse.Create(__instance).Property("Instability").SetValue(10f);

                        // no changes, careful not to break stock weapons here
                        if (__instance.Description.Id == "Weapon_Autocannon_UAC2_0-STOCK" || __instance.Description.Id == "Weapon_Autocannon_UAC2_NU_0-STOCK"
                            || __instance.Description.Id == "Weapon_Autocannon_CUAC2_0-STOCK")
                        {
                            // The three listed Ids get damage 10 and no label write. Every UAC/2
                            // Id not named in any branch falls to the final else and gets 12
                            // damage with a "+ 2 Dmg." label.
                            Traverse.Create(__instance).Property("Damage").SetValue(10f);
                        }
                        // bonus damage, Mydron modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_UAC2_NU_3-Mydron" || __instance.Description.Id == "Weapon_Autocannon_UAC2_2-Imperator")
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(14f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 4 Dmg.");
                        }
                        // bonus damage, instability, Mydron modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_UAC2_NU_2-Mydron")
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(12f);
                            Traverse.Create(__instance).Property("Instability").SetValue(12f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 2 Dmg.");
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 2 Stb.Dmg.");
                        }
                        else
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(12f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 2 Dmg.");
                        }

                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(3);

                        // Weapons without the clan component tag get all three splits plus
                        // MinRange and MaxRange set, with MaxRange equal to the third split (750).
                        // Clan weapons change only the first split, so their remaining ranges stay
                        // as loaded.
                        if (!__instance.ComponentTags.Contains("component_type_clan"))
                        {
                            weaponRanges[0] = 240f;
                            weaponRanges[1] = 510f;
                            weaponRanges[2] = 750f;
                            Traverse.Create(__instance).Property("MinRange").SetValue(90f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(750f);
                        }
                        else
                        {
                            weaponRanges[0] = 270f;
                        }
                        break;

                    // Ultra AC/5s
                    case WeaponSubType.UAC5:
                        Traverse.Create(__instance.Description).
                            Property("Details").SetValue("Retaining the perfomance niche of the standard model, Ultra AC/5s are a serious force to be reckoned with.");

                        // bonus damage, Kali Yama modded
                        if (__instance.Description.Id == "Weapon_Autocannon_UAC5_NU_1-Kali_Yama")
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(30f);
                        }
                        // bonus damage, Kali Yama modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_UAC5_NU_2-Kali_Yama")
                        {
                            Traverse.Create(__instance).Property("Damage").SetValue(35f);
                        }
                        else
                        {
                            // Damage for the UAC/5 follows the AC/5 pattern: 30 and 35 for the two
                            // listed Ids, and 25 for all others.
                            Traverse.Create(__instance).Property("Damage").SetValue(25f);
                        }

                        // instability, Imperator modded
                        if (__instance.Description.Id == "Weapon_Autocannon_UAC5_NU_1-Imperator")
                        {
                            Traverse.Create(__instance).Property("Instability").SetValue(28f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 3 Stb.Dmg.");
                        }
                        // instability, Imperator modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_UAC5_NU_2-Imperator")
                        {
                            Traverse.Create(__instance).Property("Instability").SetValue(30f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 5 Stb.Dmg.");
                        }
                        // stability, Mydron modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_UAC5_NU_2-Mydron")
                        {
                            Traverse.Create(__instance.Description).Property("Rarity").SetValue(4f);
                            Traverse.Create(__instance).Property("Instability").SetValue(28f);
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 3 Stb.Dmg.");
                        }
                        // stability, Mydron modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_UAC5_NU_3-Mydron")
                        {
                            Traverse.Create(__instance.Description).Property("Rarity").SetValue(5f);
                            Traverse.Create(__instance).Property("Instability").SetValue(30f);
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 5 Stb.Dmg.");
                        }
                        else
                        {
                            // This else is reached only when none of the four Ids above matched,
                            // so each UAC/5 gets exactly one Instability value from this chain.
                            Traverse.Create(__instance).Property("Instability").SetValue(25f);
                        }

                        // to-hit penalty, Defiance modded
                        if (__instance.Description.Id == "Weapon_Autocannon_UAC5_NU_1-Defiance")
                        {
                            Traverse.Create(__instance.Description).Property("Rarity").SetValue(3f);
                        }
                        // to-hit penalty, damage, Defiance modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_UAC5_NU_2-Defiance")
                        {
                            Traverse.Create(__instance).Property("AccuracyModifier").SetValue(-1f);
                            Traverse.Create(__instance).Property("CriticalChanceMultiplier").SetValue(1.25f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 1 Acc.");
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 25% Crit.");
                        }

                        // to-hit penalty, Mydron modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_UAC5_NU_3-Mydron")
                        {
                            // The else-if attaches to the Defiance chain, so only one of these
                            // three Ids can match here. The NU_3 Id also matched the Instability
                            // chain above, which set its BonusValueB.
                            Traverse.Create(__instance).Property("AccuracyModifier").SetValue(-1f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 1 Acc.");
                        }

                        // weight, tonnage, Mydron modded
                        if (__instance.Description.Id == "Weapon_Autocannon_UAC5_1-Mydron")
                        {
                            // These Ids carry no NU in their names and match no chain above. They
                            // get only label text: BonusValueA gets the tonnage label and
                            // BonusValueB is set to an empty string. No weight property is written
                            // here.
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("- 1 Ton");
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("");
                        }
                        else if (__instance.Description.Id == "Weapon_Autocannon_UAC5_2-Mydron")
                        {
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("- 2 Tons");
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("");
                        }
                        // Heat 3 is applied to every UAC/5 after the Id chains.
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(3);

                        // Non-clan UAC/5s get splits of 180, 390 and 600 and a MinRange of 60.
                        // Clan UAC/5s change only the first split.
                        if (!__instance.ComponentTags.Contains("component_type_clan"))
                        {
                            weaponRanges[0] = 180f;
                            weaponRanges[1] = 390f;
                            weaponRanges[2] = 600f;
                            Traverse.Create(__instance).Property("MinRange").SetValue(60f);
                            Traverse.Create(__instance).Property("MaxRange").SetValue(600f);
                        }
                        else
                        {
                            weaponRanges[0] = 210f;
                        }
                        break;

                    // Ultra AC/10s
                    case WeaponSubType.UAC10:
                        Traverse.Create(__instance.Description).
                            Property("Details").SetValue("Ultra AC/10s improve upon the already impressive capabilities of the standard models.");

                        // Damage is 50 for every UAC/10. No Id branch changes it.
                        Traverse.Create(__instance).Property("Damage").SetValue(50f);

                        // instability, Mydron modded
                        if (__instance.Description.Id == "Weapon_Autocannon_UAC10_NU_1-Mydron" || __instance.Description.Id == "Weapon_Autocannon_UAC10_1-Federated")
                        {
                            Traverse.Create(__instance).Property("Instability").SetValue(55f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 5 Stb.Dmg.");
                        }
                        // instability, damage, Mydron modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_UAC10_NU_2-Mydron" || __instance.Description.Id == "Weapon_Autocannon_UAC10_2-Federated")
                        {
                            Traverse.Create(__instance).Property("Instability").SetValue(60f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 10 Stb.Dmg.");
                        }

                        // instability, Federated modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_UAC10_NU_2-Federated")
                        {
                            Traverse.Create(__instance).Property("Instability").SetValue(55f);
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 5 Stb.Dmg.");
                        }
                        // instability, Federated modded
                        else if (__instance.Description.Id == "Weapon_Autocannon_UAC10_NU_3-Federated")
                        {
                            Traverse.Create(__instance).Property("Instability").SetValue(60f);
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 10 Stb.Dmg.");
                        }
                        else
                        {
                            // The else belongs to the whole chain, so any UAC/10 Id outside the
                            // six listed gets Instability 50.
                            Traverse.Create(__instance).Property("Instability").SetValue(50f);
                        }

                        // Heat depends on the clan tag here: 12 without it and 9 with it. Only
                        // non-clan weapons get all three splits and a MaxRange of 540.
                        if (!__instance.ComponentTags.Contains("component_type_clan"))
                        {
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(12);
                            weaponRanges[0] = 180f;
                            weaponRanges[1] = 360f;
                            weaponRanges[2] = 540f;
                            Traverse.Create(__instance).Property("MaxRange").SetValue(540f);
                        }
                        else
                        {
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(9);
                            weaponRanges[0] = 180f;
                        }
                        break;

                    // Ultra AC/20s
                    case WeaponSubType.UAC20:
                        Traverse.Create(__instance.Description).
                            Property("Details").SetValue("Delivering unparalleled damage output, Ultra AC/20s issue nightmarish volleys of devastation.");

                        // crit chance, Defiance modded
                        if (__instance.Description.Id == "Weapon_Autocannon_UAC20_NU_2-Defiance")
                        {
                            Traverse.Create(__instance).Property("AccuracyModifier").SetValue(-1f);
                            Traverse.Create(__instance).Property("CriticalChanceMultiplier").SetValue(1.25f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 1 Acc.");
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 25% Crit.");
                        }

                        // Non-clan UAC/20s get heat 24, splits of 90, 210 and 300, and a MaxRange
                        // of 300. Clan UAC/20s get heat 21 and a first split of 120.
                        if (!__instance.ComponentTags.Contains("component_type_clan"))
                        {
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(24);
                            weaponRanges[0] = 90f;
                            weaponRanges[1] = 210f;
                            weaponRanges[2] = 300f;
                            Traverse.Create(__instance).Property("MaxRange").SetValue(300f);
                        }
                        else
                        {
                            Traverse.Create(__instance).Property("HeatGenerated").SetValue(21);
                            weaponRanges[0] = 120f;
                        }
                        break;

                    // LB 2-Xs
                    case WeaponSubType.LB2X:
                        // The LB-X cases set only ranges. Non-clan and clan variants each set all
                        // three splits, with MaxRange equal to the third split.
                        if (!__instance.ComponentTags.Contains("component_type_clan"))
                        {
                            weaponRanges[0] = 270f;
                            weaponRanges[1] = 540f;
                            weaponRanges[2] = 810f;
                            Traverse.Create(__instance).Property("MaxRange").SetValue(810f);
                        }
                        else
                        {
                            weaponRanges[0] = 300f;
                            weaponRanges[1] = 600f;
                            weaponRanges[2] = 900f;
                            Traverse.Create(__instance).Property("MaxRange").SetValue(900f);
                        }
                        break;

                    // LB 5-Xs
                    case WeaponSubType.LB5X:
                        if (!__instance.ComponentTags.Contains("component_type_clan"))
                        {
                            weaponRanges[0] = 210f;
                            weaponRanges[1] = 420f;
                            weaponRanges[2] = 630f;
                            Traverse.Create(__instance).Property("MaxRange").SetValue(630f);
                        }
                        else
                        {
                            weaponRanges[0] = 240f;
                            weaponRanges[1] = 450f;
                            weaponRanges[2] = 720f;
                            Traverse.Create(__instance).Property("MaxRange").SetValue(720f);
                        }
                        break;

                    // LB 10-Xs
                    case WeaponSubType.LB10X:
                        // No clan check here, so every LB 10-X gets the same splits and MaxRange.
                        weaponRanges[0] = 180f;
                        weaponRanges[1] = 360f;
                        weaponRanges[2] = 540f;
                        Traverse.Create(__instance).Property("MaxRange").SetValue(540f);
                        break;

                    // LB 20-Xs
                    case WeaponSubType.LB20X:
                        weaponRanges[0] = 120f;
                        weaponRanges[1] = 240f;
                        weaponRanges[2] = 360f;
                        Traverse.Create(__instance).Property("MaxRange").SetValue(360f);
                        break;

                    // Gauss Rifles
                    case WeaponSubType.Gauss:
                        // The tags are tested in order (light, heavy, silver-bullet), so a weapon
                        // carrying more than one gets the first matching text. A weapon with none
                        // of the three tags gets the generic text.
                        if (__instance.ComponentTags.Contains("component_lightgauss"))
                            Traverse.Create(__instance.Description).Property("Details").SetValue("A Gauss Rifle uses electromagnetic charges to accelerate metallic rounds at extremely high speed, dealing massive damage by kinetic force alone. "
                                + "The slug and damage caused by the Light Gauss Rifle is decreased in size, although the rifle is able to propel the smaller slug farther.\n\n"
                                + "Gauss Rifles explode if destroyed, taking the entire mounted location with them.");
                        else if (__instance.ComponentTags.Contains("component_heavygauss"))
                            Traverse.Create(__instance.Description).Property("Details").SetValue("A Gauss Rifle uses electromagnetic charges to accelerate metallic rounds at extremely high speed, dealing massive damage by kinetic force alone. "
                                + "Heavy Gauss Rifles hit harder than any other weapon. However, this comes at the expense of weight, range, and severely limited ammunition.\n\n"
                                + "Gauss Rifles explode if destroyed, taking the entire mounted location with them.");
                        else if (__instance.ComponentTags.Contains("component_sbgauss"))
                            Traverse.Create(__instance.Description).Property("Details").SetValue("The NAIS developed the Silver Bullet Gauss Rifle (or SB Gauss) "
                                + "in an attempt to bring the functionality of an LB-X Autocannon to the Gauss Rifle.\n\n"
                                + "Gauss Rifles explode if destroyed, taking the entire mounted location with them.");
                        else
                            Traverse.Create(__instance.Description).Property("Details").SetValue("A Gauss Rifle uses electromagnetic charges to accelerate metallic rounds at extremely high speed, dealing massive damage by kinetic force alone.\n\n"
                                + "Gauss Rifles explode if destroyed, taking the entire mounted location with them.");

                        // StructureDamage becomes 0 for every Gauss weapon, whatever its tags or
                        // Id.
                        Traverse.Create(__instance).Property("StructureDamage").SetValue(0f);

                        // to-hit penalty, crit chance, Grizzard modded
                        if (__instance.Description.Id == "Weapon_Gauss_Gauss_NU_2-Grizzard")
                        {
                            // Only this Id gets both accuracy and critical changes along with
                            // labels. The three Ids in the next branch get −1 accuracy with no
                            // label change.
                            Traverse.Create(__instance).Property("AccuracyModifier").SetValue(-1f);
                            Traverse.Create(__instance).Property("CriticalChanceMultiplier").SetValue(1.25f);
                            Traverse.Create(__instance).Property("BonusValueA").SetValue("+ 1 Acc.");
                            Traverse.Create(__instance).Property("BonusValueB").SetValue("+ 25% Crit.");
                        }
                        else if (__instance.Description.Id == "Weapon_Gauss_Gauss_NU_1-Grizzard" || __instance.Description.Id == "Weapon_Gauss_LightGauss_1-Krupp"
                            || __instance.Description.Id == "Weapon_Gauss_Silver_Bullet_Gauss_0-STOCK")
                            Traverse.Create(__instance).Property("AccuracyModifier").SetValue(-1f);
                        else Traverse.Create(__instance).Property("AccuracyModifier").SetValue(0f);

                        // Ranges depend on both the clan tag and the Gauss-kind tags. Non-clan
                        // heavy Gauss sets only the first split, so its second split stays as
                        // loaded.
                        if (!__instance.ComponentTags.Contains("component_type_clan"))
                        {
                            if (__instance.ComponentTags.Contains("component_lightgauss"))
                            {
                                weaponRanges[0] = 240f;
                                weaponRanges[1] = 510f;
                                Traverse.Create(__instance).Property("MinRange").SetValue(90f);
                            }
                            else if (__instance.ComponentTags.Contains("component_heavygauss"))
                            {
                                weaponRanges[0] = 180f;
                                Traverse.Create(__instance).Property("MinRange").SetValue(90f);
                            }
                            else
                            {
                                weaponRanges[0] = 210f;
                                weaponRanges[1] = 450f;
                                Traverse.Create(__instance).Property("MinRange").SetValue(60f);
                            }
                        }
                        else
                        {
                            // Clan Gauss weapons all get the standard 210/450 splits and a
                            // MinRange of 60, even when they carry a light or heavy Gauss tag.
                            weaponRanges[0] = 210f;
                            weaponRanges[1] = 450f;
                            Traverse.Create(__instance).Property("MinRange").SetValue(60f);
                        }

                        break;

                    // Machine Guns
                    case WeaponSubType.MachineGun:
                        Traverse.Create(__instance.Description).
                            Property("Details").SetValue("Machine Guns deal very little damage, have severely limited range, and depend upon volatile ammunition stores.");
                        // Replaces damage, accuracy and critical values outright, then fixes
                        // firing at one shot of five projectiles.
                        Traverse.Create(__instance).Property("Damage").SetValue(10f);
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(1f);
                        Traverse.Create(__instance).Property("CriticalChanceMultiplier").SetValue(1f);
                        Traverse.Create(__instance).Property("ShotsWhenFired").SetValue(1);
                        Traverse.Create(__instance).Property("ProjectilesPerShot").SetValue(5);
                        weaponRanges[0] = 30f;
                        weaponRanges[1] = 60f;
                        break;

                    // Large Lasers
                    case WeaponSubType.LargeLaser:
                        Traverse.Create(__instance.Description).
                            Property("Details").SetValue("Large Lasers exhibit a powerful combination of damage, range, and compactness but generate a substantial amount of heat.");

                        // Large lasers get fixed heat, zero accuracy modifier and Instability 40,
                        // but only the first split changes.
                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(24);
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(0f);
                        Traverse.Create(__instance).Property("Instability").SetValue(40f);
                        weaponRanges[0] = 150f;
                        break;

                    // Extended-Range Large Lasers
                    case WeaponSubType.LargeLaserER:
                        Traverse.Create(__instance.Description).
                            Property("Details").SetValue("An improvement upon standard Large Lasers, Extended-Range Large Lasers extend their effective range at the cost of massive heat generation.");

                        Traverse.Create(__instance).Property("HeatGenerated").SetValue(36);
                        Traverse.Create(__instance).Property("AccuracyModifier").SetValue(0f);
                        Traverse.Create(__instance).Property("Instability").SetValue(40f);
                        // Non-clan ER large lasers get two splits, 210 and 420. Clan ones change
                        // only the first, to 240.
                        if (!__instance.ComponentTags.Contains("component_type_clan"))
                        {
                            weaponRanges[0] = 210f;
                            weaponRanges[1] = 420f;
                        }
                        else
                        {
                            weaponRanges[0] = 240f;
                        }
                        break;

                    // Large Pulse Lasers
                    case WeaponSubType.LargeLaserPulse:
                        // Pulse-laser ranges depend on two tags. Non-clan weapons tagged
                        // component_xpulse get a longer first split than untagged non-clan ones.
                        // Clan weapons get the longest first split, whatever their xpulse tag.
                        Traverse.Create(__instance).Property("Instability").SetValue(45f);
                        if (!__instance.ComponentTags.Contains("component_type_clan"))
                        {
                            if (__instance.ComponentTags.Contains("component_xpulse"))
                            {
                                weaponRanges[0] = 150f;
                            }
                            else
                            {
                                weaponRanges[0] = 90f;
                            }
                        }
                        else
                        {
                            weaponRanges[0] = 180f;
                        }
                        break;

                    // Medium Lasers
                    case WeaponSubType.MediumLaser:
                        // Medium and small laser cases set Instability to a fixed value, 25 here
                        // and 15 for the small lasers, and adjust only the first one or two
                        // splits.
                        Traverse.Create(__instance).Property("Instability").SetValue(25f);
                        weaponRanges[0] = 90f;
                        break;

                    // Extended-Range Medium Lasers
                    case WeaponSubType.MediumLaserER:
                        Traverse.Create(__instance).Property("Instability").SetValue(25f);
                        if (!__instance.ComponentTags.Contains("component_type_clan"))
                        {
                            weaponRanges[0] = 120f;
                            weaponRanges[1] = 240f;
                        }
                        else
                        {
                            weaponRanges[0] = 150f;
                        }
                        break;

                    // Medium Pulse Lasers
                    case WeaponSubType.MediumLaserPulse:
                        Traverse.Create(__instance).Property("Instability").SetValue(30f);
                        if (!__instance.ComponentTags.Contains("component_type_clan"))
                        {
                            if (__instance.ComponentTags.Contains("component_xpulse"))
                            {
                                weaponRanges[0] = 90f;
                            }
                            else
                            {
                                weaponRanges[0] = 60f;
                            }
                        }
                        else
                        {
                            weaponRanges[0] = 120f;
                        }
                        break;

                    // Small Lasers
                    case WeaponSubType.SmallLaser:
                        Traverse.Create(__instance).Property("Instability").SetValue(15f);
                        weaponRanges[0] = 30f;
                        weaponRanges[1] = 60f;
                        break;

                    // Extended-Range Small Lasers
                    case WeaponSubType.SmallLaserER:
                        Traverse.Create(__instance).Property("Instability").SetValue(15f);
                        // The microlaser tag takes the shorter 30/60 pair. Every other ER small
                        // laser gets 60/120.
                        if (__instance.ComponentTags.Contains("component_microlaser"))
                        {
                            weaponRanges[0] = 30f;
                            weaponRanges[1] = 60f;
                        }
                        else
                        {
                            weaponRanges[0] = 60f;
                            weaponRanges[1] = 120f;
                        }
                        break;

                    // Small Pulse Lasers
                    case WeaponSubType.SmallLaserPulse:
                        Traverse.Create(__instance).Property("Instability").SetValue(15f);
                        if (!__instance.ComponentTags.Contains("component_type_clan"))
                        {
                            if (__instance.ComponentTags.Contains("component_xpulse"))
                            {
                                weaponRanges[0] = 60f;
                                weaponRanges[1] = 120f;
                            }
                            else
                            {
                                weaponRanges[0] = 30f;
                                weaponRanges[1] = 60f;
                            }
                        }
                        else
                        {
                            // Among clan small pulse lasers, those with the microlaser tag keep
                            // the short pair. The rest get three splits and a MaxRange of 180.
                            if (__instance.ComponentTags.Contains("component_microlaser"))
                            {
                                weaponRanges[0] = 30f;
                                weaponRanges[1] = 60f;
                            }
                            else
                            {
                                weaponRanges[0] = 60f;
                                weaponRanges[1] = 120f;
                                weaponRanges[2] = 180f;
                                Traverse.Create(__instance).Property("MaxRange").SetValue(180f);
                            }
                        }
                        break;

                    // PPCs
                    case WeaponSubType.PPC:
                        // PPC and ER PPC both get Instability 50. Only the ER version also sets a
                        // second split.
                        Traverse.Create(__instance).Property("Instability").SetValue(50f);
                        weaponRanges[0] = 180f;
                        break;

                    // ERPPCs
                    case WeaponSubType.PPCER:
                        Traverse.Create(__instance).Property("Instability").SetValue(50f);
                        weaponRanges[0] = 210f;
                        weaponRanges[1] = 420f;
                        break;

                    // LRTs
                    case WeaponSubType.LRM10_LRT:
                        weaponRanges[0] = 120f;
                        weaponRanges[1] = 240f;
                        break;

                    // LRT 5
                    case WeaponSubType.LRM5_LRT:
                        // Derived from the loaded second split, since nothing in this case changes
                        // it first: a loaded value of 240 gives a first split of 120.
                        weaponRanges[0] = weaponRanges[1] / 2;
                        break;

                    // Flamers
                    case WeaponSubType.Flamer:
                        weaponRanges[0] = 30f;
                        weaponRanges[1] = 60f;
                        break;

                    // LRM 5s
                    case WeaponSubType.LRM5:
                        Traverse.Create(__instance).Property("Instability").SetValue(5f);
                        // The MRM tag gives a first split of 90. Any other LRM 5 gets 210. Every
                        // LRM size gets Instability 5.
                        if (__instance.ComponentTags.Contains("component_mrm"))
                        {
                            weaponRanges[0] = 90f;
                        }
                        else
                        {
                            weaponRanges[0] = 210f;
                        }
                        break;

                    // LRM 10s
                    case WeaponSubType.LRM10:
                        Traverse.Create(__instance).Property("Instability").SetValue(5f);
                        // The rocket tag is tested before the MRM tag, so a weapon with both gets
                        // the rocket range.
                        if (__instance.ComponentTags.Contains("component_rocket"))
                        {
                            weaponRanges[0] = 150f;
                        }
                        else if (__instance.ComponentTags.Contains("component_mrm"))
                        {
                            weaponRanges[0] = 90f;
                        }
                        else
                        {
                            weaponRanges[0] = 210f;
                        }
                        break;

                    // LRM 15s
                    case WeaponSubType.LRM15:
                        Traverse.Create(__instance).Property("Instability").SetValue(5f);
                        if (__instance.ComponentTags.Contains("component_rocket"))
                        {
                            weaponRanges[0] = 120f;
                        }
                        else if (__instance.ComponentTags.Contains("component_mrm"))
                        {
                            weaponRanges[0] = 90f;
                        }
                        else
                        {
                            weaponRanges[0] = 210f;
                        }
                        break;

                    // LRM 20s
                    case WeaponSubType.LRM20:
                        Traverse.Create(__instance).Property("Instability").SetValue(5f);
                        // In the LRM 20 case, rocket and MRM launchers share one first split of
                        // 90.
                        if (__instance.ComponentTags.Contains("component_rocket") || __instance.ComponentTags.Contains("component_mrm"))
                        {
                            weaponRanges[0] = 90f;
                        }
                        else
                        {
                            weaponRanges[0] = 210f;
                        }
                        break;

                    // SRMs
                    case WeaponSubType.SRM2:
                    // The three SRM subtypes share this block. Clan launchers get 150 with the ATM
                    // tag, 120 with the streak tag, and 90 otherwise. ATM is checked first.
                    case WeaponSubType.SRM4:
                    case WeaponSubType.SRM6:
                        Traverse.Create(__instance).Property("Instability").SetValue(10f);
                        if (!__instance.ComponentTags.Contains("component_type_clan"))
                        {
                            weaponRanges[0] = 90f;
                        }
                        else
                        {
                            if (__instance.ComponentTags.Contains("component_atm"))
                            {
                                weaponRanges[0] = 150f;
                            }
                            else if (__instance.ComponentTags.Contains("component_streak"))
                            {
                                weaponRanges[0] = 120f;
                            }
                            else
                            {
                                weaponRanges[0] = 90f;
                            }
                        }
                        break;

                    // Artillery
                    case WeaponSubType.ArtilleryCannonLRM20:
                        weaponRanges[0] = 90f;
                        break;

                    // Vehicular Lasers
                    case WeaponSubType.VehicularLaser:
                        // Either the inarc tag or the clan tag gives 120. All other vehicular
                        // lasers get 90.
                        if (__instance.ComponentTags.Contains("component_inarc") || __instance.ComponentTags.Contains("component_type_clan"))
                        {
                            weaponRanges[0] = 120f;
                        }
                        else
                        {
                            weaponRanges[0] = 90f;
                        }
                        break;

                    // Artillery Cannon SRM 45
                    case WeaponSubType.SRM45_ArtilleryCannon:
                        weaponRanges[0] = 150f;
                        break;

                    // Artillery Cannon LRM 40
                    case WeaponSubType.LRM40_ArtilleryCannon:
                        weaponRanges[0] = 90f;
                        break;

                    // Ultra AC/40s
                    case WeaponSubType.UAC40:
                        // Sets the first two splits. Damage, heat and max range stay as loaded.
                        weaponRanges[0] = 60f;
                        weaponRanges[1] = 120f;
                        break;
                }
                // Runs after the switch for every subtype, including those with no case, so
                // RangeSplit is always reassigned to the edited array.
                Traverse.Create(__instance).Property("RangeSplit").SetValue(weaponRanges);
            }
        }

        // Overrides for calculating to-hits.

        [HarmonyPatch(typeof(ToHit), "GetToHitChance", new[]
       {
            typeof(AbstractActor),
            typeof(Weapon),
            typeof(ICombatant),
            typeof(Vector3),
            typeof(Vector3),
            typeof(int),
            typeof(MeleeAttackType),
            typeof(bool),
        })]
        public static class ToHit_GetToHitChance
        {
            // Returning false skips the original GetToHitChance, so __result is the final chance.
            // ___combat is Harmony's injection of the ToHit instance's private combat field. The
            // checks run in a fixed order: targeting dummy, unhittable, fury shortcut, then the
            // skill-and-modifier roll.
            private static bool Prefix(ToHit __instance, ref float __result, CombatGameState ___combat, AbstractActor attacker, Weapon weapon, ICombatant target, Vector3 attackPosition, Vector3 targetPosition, int numTargets, MeleeAttackType meleeAttackType, bool isMoraleAttack)
            {
                // The stat is read before any distance or skill work, so a dummy target always
                // gets 1, even at a range the weapon can't reach.
                if (target.StatCollection.GetValue<bool>("IsTargetingDummy"))
                {
                    __result = 1f;
                    return false;
                }
                else if (target.StatCollection.GetValue<bool>("GuaranteeUnhittable"))
                {
                    // This branch is reached only when the target is not a dummy. If both stats
                    // are set, the dummy branch wins and the chance is 1.
                    __result = 0f;
                    return false;
                }
                else
                {
                    // Straight-line distance between the two positions passed in, not the units'
                    // current positions, so a planned attack from another spot is measured from
                    // there.
                    float distance = Vector3.Distance(attackPosition, targetPosition);
                    // Both range comparisons are strict. A distance exactly equal to MinRange or
                    // MaxRange does not qualify and falls through to the full calculation. DFASelf
                    // skips the range test entirely.
                    if (attacker.IsFuryInspired && (weapon.Type == WeaponType.DFASelf || (distance < weapon.MaxRange && distance > weapon.MinRange)))
                    {
                        // 19 / 20f promotes the int to float and gives 0.95f. The same value is
                        // used for the easy-target jump attack shortcut below.
                        __result = 19 / 20f;
                        return false;
                    }
                    else
                    {
                        float totalHitModifier;
                        int pilotSkill;

                        // Weapon attacks use gunnery and ranged modifiers. DFASelf uses piloting
                        // and melee modifiers. Either way pilotSkill and totalHitModifier are both
                        // set before the final roll.
                        if (weapon.Type != WeaponType.DFASelf)
                        {
                            pilotSkill = HBSToTabletop.GetTTSkillFromHBSSkill(attacker.SkillGunnery);

                            // When the attack position is more than 0.1 units from where the
                            // attacker stands, line of fire is computed fresh from that position.
                            // Otherwise the cached visibility to the target is reused.
                            LineOfFireLevel lineOfFireLevel;
                            // Check for off-axis attacks
                            if (Vector3.Distance(attacker.CurrentPosition, attackPosition) > 0.1f)
                            {
                                Vector3 vector;
                                // The out vector is required by the call's signature but is not
                                // used afterward.
                                lineOfFireLevel = ___combat.LOS.GetLineOfFire(attacker, attackPosition, target, target.CurrentPosition, target.CurrentRotation, out vector);
                            }
                            else
                            {
                                lineOfFireLevel = attacker.VisibilityCache.VisibilityToTarget(target).LineOfFireLevel;
                            }

                            // The ranged modifiers come from the game's own GetAllModifiers, given
                            // the line-of-fire level chosen above.
                            totalHitModifier = __instance.GetAllModifiers(attacker, weapon, target, attackPosition, targetPosition, lineOfFireLevel, isMoraleAttack);
                        }
                        else
                        {
                            pilotSkill = HBSToTabletop.GetTTSkillFromHBSSkill(attacker.SkillPiloting);

                            // Returns the flat 0.95 when the target is shut down, or when it is
                            // neither Mech nor turret, is not prone, and the attacker is not
                            // fury-inspired. All other jump attacks get the melee modifier sum.
                            if ((target.UnitType != UnitType.Mech && target.UnitType != UnitType.Turret && !attacker.IsFuryInspired && !target.IsProne)
                                    || target.IsShutDown)
                            {
                                __result = 19 / 20f;
                                return false;
                            }
                            // This path expects the attacker to be a Mech. The as-cast gives null
                            // otherwise, and the melee prefix below reads members of its attacker.
                            Mech attackingMech = attacker as Mech;
                            // Calls into GetAllMeleeModifiers, which the patch below replaces, so
                            // the melee total comes from that prefix.
                            totalHitModifier = __instance.GetAllMeleeModifiers(attackingMech, target, targetPosition, meleeAttackType);
                        }
                        // The float total is cast to int, which truncates toward zero: 2.9 becomes
                        // 2 and −1.5 becomes −1. The truncated value is then passed with the
                        // converted skill to GetTTRollChance.
                        __result = HBSToTabletop.GetTTRollChance(pilotSkill, (int)totalHitModifier);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the melee modifier sum for the four-argument overload. Its result feeds the
        /// jump-attack branch of the prefix above and any other caller of this method.
        /// </summary>
        [HarmonyPatch(typeof(ToHit), "GetAllMeleeModifiers")]
        [HarmonyPatch(new[]
        {
            typeof(Mech),
            typeof(ICombatant),
            typeof(Vector3),
            typeof(MeleeAttackType),
        })]
        public static class ToHit_GetAllMeleeModifiers
        {
            // Sums twelve terms and returns false, so the original never runs. The ToHit getters
            // it calls are not patched in this class, so they run as the game defines them.
            private static bool Prefix(ToHit __instance, CombatGameState ___combat, ref float __result, Mech attacker, ICombatant target, Vector3 targetPosition, MeleeAttackType meleeAttackType)
            {
                AbstractActor targetActor = target as AbstractActor;
                // Positive when the target's piloting skill is higher: a target at 6 against an
                // attacker at 4 adds +2. Non-actor targets add 0.
                float pilotingDifference = (targetActor != null) ? (targetActor.SkillPiloting - attacker.SkillPiloting) : 0f;
                Weapon weapon;
                // Death from above draws its speed, enemy-effect and accuracy terms from the DFA
                // weapon. Every other melee type uses the regular melee weapon.
                if (meleeAttackType == MeleeAttackType.DFA)
                {
                    weapon = attacker.DFAWeapon;
                }
                else
                {
                    weapon = attacker.MeleeWeapon;
                }
                // Terrain under the target counts for every melee type except DFA, which gets 0
                // for this term.
                float targetTerrainModifier = (meleeAttackType == MeleeAttackType.DFA) ? 0f : __instance.GetTargetTerrainModifier(target, targetPosition, false);
                float selfSpeedModifier = __instance.GetSelfSpeedModifier(attacker);
                float selfSprintedModifier = __instance.GetSelfSprintedModifier(attacker);
                float targetSpeedModifier = __instance.GetTargetSpeedModifier(target, weapon);
                float targetSizeModifier = __instance.GetTargetSizeModifier(target);
                float targetShutdownModifier = __instance.GetTargetShutdownModifier(target, true);
                float targetProneModifier = __instance.GetTargetProneModifier(target, true);
                float enemyEffectModifier = __instance.GetEnemyEffectModifier(target, weapon);
                float meleeChassisToHitModifier = __instance.GetMeleeChassisToHitModifier(attacker, meleeAttackType);
                float weaponAccuracyModifier = __instance.GetWeaponAccuracyModifier(attacker, weapon);
                float dfaModifier = __instance.GetDFAModifier(meleeAttackType);
                // Plain addition of all twelve terms. No term is clamped or weighted on its own,
                // and each keeps its sign.
                float totalModifiers = pilotingDifference + selfSpeedModifier + selfSprintedModifier + targetSpeedModifier + targetSizeModifier + targetShutdownModifier
                    + targetProneModifier + targetTerrainModifier + enemyEffectModifier + meleeChassisToHitModifier + weaponAccuracyModifier + dfaModifier;
                // Clamps to zero only when the constants forbid negative totals. The constants
                // postfix above sets AllowTotalNegativeModifier to true, so negative totals pass
                // through unless that value is changed later.
                if (totalModifiers < 0f && !___combat.Constants.ResolutionConstants.AllowTotalNegativeModifier)
                {
                    totalModifiers = 0f;
                }
                // This float is returned as is. The hit-chance prefix above truncates it to an int
                // before rolling.
                __result = totalModifiers;
                return false;
            }
        }
    }
}
