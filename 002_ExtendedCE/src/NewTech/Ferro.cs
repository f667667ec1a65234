/*
 * Reworks mech lab armor editing and armor weight. When tabletop armor rules are active, prefixes
 * take over the front and rear plus and minus buttons, and a SetData postfix clamps loaded values;
 * each location's front and rear caps are derived from each other through ArmorRules. The MaxArmor
 * handler does two things: for ferro chassis it brackets the original with a change to the shared
 * TONNAGE_PER_ARMOR_POINT constant, and under tabletop rules it repairs overfilled torsos
 * afterwards. Two CalculateTonnage postfixes lower the weight of ferro armor, one in the mech lab
 * display and one in the MechDef rules total, using the same formula so the two agree.
 */
using BattleTech;
using BattleTech.UI;
using HarmonyLib;
using System;

namespace Extended_CE.NewTech
{
    /// <summary>
    /// Holds no logic of its own; each nested class names its own patch target in its HarmonyPatch
    /// attribute.
    /// </summary>
    internal class Ferro
    {
        [HarmonyPatch(typeof(MechLabLocationWidget), "OnFrontArmorAdd")]
        public static class MechLabLocationWidgetOnFrontArmorAddPatch
        {
            /// <summary>
            /// Replaces the front-armor plus button under tabletop rules. It adds ARMOR_PER_STEP
            /// minus the front value modulo 5, never past the front ceiling. Returning false skips
            /// the game's own handler, and returning true lets it run unchanged.
            /// </summary>
            private static bool Prefix(MechLabLocationWidget __instance)
            {
                // Tabletop rules apply in every mode with TabletopArmorRulesAllModes, or with
                // TabletopArmorRulesSimulation only while a simulation exists and its story
                // MaximumDebt is at least 42; every handler in this file repeats this test.
                if (Core.Settings.TabletopArmorRulesAllModes || (Core.Settings.TabletopArmorRulesSimulation && UnityGameInstance.BattleTechGame.Simulation != null && UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt >= 42))
                {
                    // chassisLocationDef is a private field of the widget, so it is read through
                    // Traverse by its field name.
                    LocationDef chassisLocationDef = (new Traverse(__instance)).Field<LocationDef>("chassisLocationDef").Value;
                    // Example: with front at 13 and an ARMOR_PER_STEP of 5, the remainder is 3 and
                    // the step is 2, landing on 15. At 15 the remainder is 0, so a full step of 5
                    // is added.
                    var remainder = UnityEngine.Mathf.FloorToInt(__instance.currentArmor) % 5;
                    // MaxFrontArmor is asked with a rear amount of 0 to get the ceiling; the Min
                    // keeps the step from crossing it, and the result is zero or negative once the
                    // front is at or above it.
                    float toadd = Math.Min(ArmorRules.MaxFrontArmor(chassisLocationDef, 0f) - __instance.currentArmor, UnityGameInstance.BattleTechGame.MechStatisticsConstants.ARMOR_PER_STEP - remainder);
                    if (toadd > 0f)
                    {
                        __instance.currentArmor += toadd;
                        // The rear cap is a function of the front value, so it is recomputed after
                        // every front change.
                        __instance.maxRearArmor = ArmorRules.MaxRearArmor(chassisLocationDef, __instance.currentArmor);
                        float exceeds = __instance.currentRearArmor - __instance.maxRearArmor;
                        // If the rear armor no longer fits under the new cap, the excess is cut
                        // from rear and the same amount is added to the front cap maxArmor.
                        if (exceeds > 0)
                        {
                            __instance.currentRearArmor -= exceeds;
                            __instance.maxArmor += exceeds;
                        }
                        // The armor fields were already set directly above, so ModifyArmor gets a
                        // zero amount and false, as every front-side call here does.
                        __instance.ModifyArmor(false, 0f, true);
                    }
                    return false;
                }
                else
                    return true;
            }
        }
        [HarmonyPatch(typeof(MechLabLocationWidget), "OnFrontArmorSubtract")]
        public static class MechLabLocationWidgetOnFrontArmorSubtractPatch
        {
            /// <summary>
            /// Replaces the front-armor minus button under tabletop rules. It drops the value to
            /// the previous multiple of 5, or by a full ARMOR_PER_STEP when already on one, never
            /// below zero. Example: 13 loses 3 to reach 10, and 10 loses ARMOR_PER_STEP. At 0
            /// nothing is removed, but false is still returned, so the original handler stays
            /// skipped.
            /// </summary>
            private static bool Prefix(MechLabLocationWidget __instance)
            {
                if (Core.Settings.TabletopArmorRulesAllModes || (Core.Settings.TabletopArmorRulesSimulation && UnityGameInstance.BattleTechGame.Simulation != null && UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt >= 42))
                {
                    var remainder = UnityEngine.Mathf.FloorToInt(__instance.currentArmor) % 5;
                    float toremove = Math.Min(__instance.currentArmor, remainder == 0 ? UnityGameInstance.BattleTechGame.MechStatisticsConstants.ARMOR_PER_STEP : remainder);
                    if (toremove > 0f)
                    {
                        LocationDef chassisLocationDef = (new Traverse(__instance)).Field<LocationDef>("chassisLocationDef").Value;
                        __instance.currentArmor -= toremove;
                        // Only the rear cap is recomputed here; maxArmor is left as it was.
                        __instance.maxRearArmor = ArmorRules.MaxRearArmor(chassisLocationDef, __instance.currentArmor);
                        __instance.ModifyArmor(false, 0f, true);
                    }
                    return false;
                }
                else
                    return true;
            }
        }
        [HarmonyPatch(typeof(MechLabLocationWidget), "OnRearArmorAdd")]
        public static class MechLabLocationWidgetOnRearArmorAddPatch
        {
            /// <summary>
            /// Mirror of the front plus button for rear armor. The step is capped by MaxRearArmor
            /// with a front amount of 0, and the front cap is then recomputed from the new rear
            /// value.
            /// </summary>
            private static bool Prefix(MechLabLocationWidget __instance)
            {
                if (Core.Settings.TabletopArmorRulesAllModes || (Core.Settings.TabletopArmorRulesSimulation && UnityGameInstance.BattleTechGame.Simulation != null && UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt >= 42))
                {
                    LocationDef chassisLocationDef = (new Traverse(__instance)).Field<LocationDef>("chassisLocationDef").Value;
                    var remainder = UnityEngine.Mathf.FloorToInt(__instance.currentRearArmor) % 5;
                    float toadd = Math.Min(ArmorRules.MaxRearArmor(chassisLocationDef, 0f) - __instance.currentRearArmor, UnityGameInstance.BattleTechGame.MechStatisticsConstants.ARMOR_PER_STEP - remainder);
                    if (toadd > 0f)
                    {
                        __instance.currentRearArmor += toadd;
                        __instance.maxArmor = ArmorRules.MaxFrontArmor(chassisLocationDef, __instance.currentRearArmor);
                        // A front value above the new front cap is trimmed, and the trimmed amount
                        // is added to maxRearArmor, the reverse of the front handler.
                        float exceeds = __instance.currentArmor - __instance.maxArmor;
                        if (exceeds > 0)
                        {
                            __instance.currentArmor -= exceeds;
                            __instance.maxRearArmor += exceeds;
                        }
                        // Passes true, as every rear-armor ModifyArmor call in this file does.
                        __instance.ModifyArmor(true, 0f, true);
                    }
                    return false;
                }
                else
                    return true;
            }
        }
        [HarmonyPatch(typeof(MechLabLocationWidget), "OnRearArmorSubtract")]
        public static class MechLabLocationWidgetOnRearArmorSubtractPatch
        {
            /// <summary>
            /// Rear-armor minus button: steps down like the front version, then recomputes only the
            /// front cap from the lowered rear value.
            /// </summary>
            private static bool Prefix(MechLabLocationWidget __instance)
            {
                if (Core.Settings.TabletopArmorRulesAllModes || (Core.Settings.TabletopArmorRulesSimulation && UnityGameInstance.BattleTechGame.Simulation != null && UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt >= 42))
                {
                    var remainder = UnityEngine.Mathf.FloorToInt(__instance.currentRearArmor) % 5;
                    float toremove = Math.Min(__instance.currentRearArmor, remainder == 0 ? UnityGameInstance.BattleTechGame.MechStatisticsConstants.ARMOR_PER_STEP : remainder);
                    if (toremove > 0f)
                    {
                        LocationDef chassisLocationDef = (new Traverse(__instance)).Field<LocationDef>("chassisLocationDef").Value;
                        __instance.currentRearArmor -= toremove;
                        __instance.maxArmor = ArmorRules.MaxFrontArmor(chassisLocationDef, __instance.currentRearArmor);
                        __instance.ModifyArmor(true, 0f, true);
                    }
                    return false;
                }
                else
                    return true;
            }
        }

        [HarmonyPatch(typeof(MechLabLocationWidget), "SetData")]
        public static class MechLabLocationWidgetSetDataPatch
        {
            /// <summary>
            /// Runs after the widget has loaded a location's loadout and clamps the loaded armor
            /// under tabletop rules. Order matters: front is clamped to its ceiling first, and rear
            /// is then clamped against that clamped front. Only then are both caps derived from the
            /// final values, so a front above MaxFrontArmor(loc, 0) is cut before the rear check
            /// uses it.
            /// </summary>
            private static void Postfix(MechLabLocationWidget __instance, LocationLoadoutDef loadout)
            {
                if (Core.Settings.TabletopArmorRulesAllModes || (Core.Settings.TabletopArmorRulesSimulation && UnityGameInstance.BattleTechGame.Simulation != null && UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt >= 42))
                {
                    LocationDef chassisLocationDef = (new Traverse(__instance)).Field<LocationDef>("chassisLocationDef").Value;
                    __instance.currentArmor = Math.Min(loadout.CurrentArmor, ArmorRules.MaxFrontArmor(chassisLocationDef, 0f));
                    __instance.currentRearArmor = Math.Min(loadout.CurrentRearArmor, ArmorRules.MaxRearArmor(chassisLocationDef, __instance.currentArmor));
                    __instance.maxArmor = ArmorRules.MaxFrontArmor(chassisLocationDef, __instance.currentRearArmor);
                    __instance.maxRearArmor = ArmorRules.MaxRearArmor(chassisLocationDef, __instance.currentArmor);
                    __instance.ModifyArmor(false, 0f, false);
                }
            }
        }

        [HarmonyPatch(typeof(MechLabPanel), "OnMaxArmor")]                                                                                              //hook MaxArmor to fix tabletop rules if they are enabled
        public static class MechLabPanel_OnMaxArmor_Patch
        {
            /// <summary>
            /// Runs before the original MaxArmor handler. For ferro chassis it overwrites the
            /// game-wide TONNAGE_PER_ARMOR_POINT constant, with one value when the chassis is also
            /// tagged chassis_clan and another otherwise, so the original computes with it. The
            /// constant is shared by every reader and stays changed until the Postfix resets it.
            /// </summary>
            public static void Prefix(MechLabPanel __instance)
            {
                if (__instance.activeMechDef.Chassis.ChassisTags.Contains("chassis_ferro"))
                {
                    if (__instance.activeMechDef.Chassis.ChassisTags.Contains("chassis_clan"))
                        UnityGameInstance.BattleTechGame.MechStatisticsConstants.TONNAGE_PER_ARMOR_POINT = 0.010416667f;
                    else
                        UnityGameInstance.BattleTechGame.MechStatisticsConstants.TONNAGE_PER_ARMOR_POINT = 0.011160715f;
                }
            }
            /// <summary>
            /// Runs after the original MaxArmor handler. Under tabletop rules it repairs each torso
            /// whose front plus rear exceeds the front ceiling. For ferro chassis it then trims one
            /// head point if overweight and resets TONNAGE_PER_ARMOR_POINT.
            /// </summary>
            public static void Postfix(MechLabPanel __instance)
            {

                if (Core.Settings.TabletopArmorRulesAllModes || (Core.Settings.TabletopArmorRulesSimulation && UnityGameInstance.BattleTechGame.Simulation != null && UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt >= 42))
                {
                    MechStatisticsConstantsDef mscd = UnityGameInstance.BattleTechGame.MechStatisticsConstants;
                    LocationDef location = new Traverse(__instance.leftTorsoWidget).Field<LocationDef>("chassisLocationDef").Value;
                    // Front ceiling with a rear of 0, used here as the limit for front and rear
                    // together.
                    float maxArmor = ArmorRules.MaxFrontArmor(location, 0);

                    if (__instance.leftTorsoWidget.currentArmor + __instance.leftTorsoWidget.currentRearArmor > maxArmor)
                    {
                        // Fraction of this torso's armor that the game's allocation ratios give to
                        // the rear, as rear / (rear + front).
                        var rearPercent = mscd.ArmorAllocationRatioLeftTorsoRear / (mscd.ArmorAllocationRatioLeftTorsoRear + mscd.ArmorAllocationRatioLeftTorso);
                        // Example: a ceiling of 50 with rear and front ratios of 1 and 3 gives
                        // 0.25, so 12.5, floored to a multiple of 5: 10.
                        var bestRearValue = UnityEngine.Mathf.Floor((maxArmor * rearPercent) / 5f) * 5f; //calculate a valid value and then remove as much as possible from frontside
                        // Rear is set first, and the front cap is derived from it and applied.
                        // Front is then filled to that cap, and the rear cap is derived from the
                        // final front. Each side goes through ModifyArmor after its fields are
                        // set.
                        __instance.leftTorsoWidget.currentRearArmor = bestRearValue;
                        __instance.leftTorsoWidget.maxArmor = ArmorRules.MaxFrontArmor(location, bestRearValue);
                        __instance.leftTorsoWidget.ModifyArmor(true);
                        __instance.leftTorsoWidget.currentArmor = __instance.leftTorsoWidget.maxArmor;
                        __instance.leftTorsoWidget.maxRearArmor = ArmorRules.MaxRearArmor(location, __instance.leftTorsoWidget.currentArmor);
                        __instance.leftTorsoWidget.ModifyArmor(false);
                    }
                    // The right and center torso blocks repeat the same steps with their own
                    // allocation ratios.
                    location = new Traverse(__instance.rightTorsoWidget).Field<LocationDef>("chassisLocationDef").Value;
                    maxArmor = ArmorRules.MaxFrontArmor(location, 0); ;
                    if (__instance.rightTorsoWidget.currentArmor + __instance.rightTorsoWidget.currentRearArmor > maxArmor)
                    {
                        var rearPercent = mscd.ArmorAllocationRatioRightTorsoRear / (mscd.ArmorAllocationRatioRightTorsoRear + mscd.ArmorAllocationRatioRightTorso);
                        var bestRearValue = UnityEngine.Mathf.Floor((maxArmor * rearPercent) / 5f) * 5f; //calculate a valid value and then remove as much as possible from frontside
                        __instance.rightTorsoWidget.currentRearArmor = bestRearValue;
                        __instance.rightTorsoWidget.maxArmor = ArmorRules.MaxFrontArmor(location, bestRearValue);
                        __instance.rightTorsoWidget.ModifyArmor(true);
                        __instance.rightTorsoWidget.currentArmor = __instance.rightTorsoWidget.maxArmor;
                        __instance.rightTorsoWidget.maxRearArmor = ArmorRules.MaxRearArmor(location, __instance.rightTorsoWidget.currentArmor);
                        __instance.rightTorsoWidget.ModifyArmor(false);
                    }
                    location = new Traverse(__instance.centerTorsoWidget).Field<LocationDef>("chassisLocationDef").Value;
                    maxArmor = ArmorRules.MaxFrontArmor(location, 0);
                    if (__instance.centerTorsoWidget.currentArmor + __instance.centerTorsoWidget.currentRearArmor > maxArmor)
                    {
                        var rearPercent = mscd.ArmorAllocationRatioCenterTorsoRear / (mscd.ArmorAllocationRatioCenterTorsoRear + mscd.ArmorAllocationRatioCenterTorso);
                        var bestRearValue = UnityEngine.Mathf.Floor((maxArmor * rearPercent) / 5f) * 5f; //calculate a valid value and then remove as much as possible from frontside
                        __instance.centerTorsoWidget.currentRearArmor = bestRearValue;
                        __instance.centerTorsoWidget.maxArmor = ArmorRules.MaxFrontArmor(location, bestRearValue);
                        __instance.centerTorsoWidget.ModifyArmor(true);
                        __instance.centerTorsoWidget.currentArmor = __instance.centerTorsoWidget.maxArmor;
                        __instance.centerTorsoWidget.maxRearArmor = ArmorRules.MaxRearArmor(location, __instance.centerTorsoWidget.currentArmor);
                        __instance.centerTorsoWidget.ModifyArmor(false);
                    }
                    // mechInfoWidget is private and reached through Traverse. Refreshing it and
                    // validating run whenever tabletop rules are on, even if no torso changed.
                    Traverse.Create(__instance).Field("mechInfoWidget").GetValue<MechLabMechInfoWidget>().RefreshInfo();
                    __instance.ValidateLoadout(false);
                }

                if (__instance.activeMechDef.Chassis.ChassisTags.Contains("chassis_ferro"))
                {
                    // Overweight when chassis tonnage minus the info widget's current tonnage is
                    // below zero.
                    if ((__instance.activeMechDef.Chassis.Tonnage - Traverse.Create(__instance).Field("mechInfoWidget").GetValue<MechLabMechInfoWidget>().currentTonnage) < 0f)
                    {
                        // At most one head point is removed per call, and only when the head holds
                        // at least one.
                        if (__instance.headWidget.currentArmor >= 1f)
                        {
                            __instance.headWidget.ModifyArmor(false, -1f);//substract one point to get back max tonnage due to rounding errors
                            Traverse.Create(__instance).Field("mechInfoWidget").GetValue<MechLabMechInfoWidget>().RefreshInfo();
                            __instance.ValidateLoadout(false);
                        }
                    }
                    // Runs for every ferro chassis whether or not the trim happened, closing the
                    // change made in the Prefix.
                    UnityGameInstance.BattleTechGame.MechStatisticsConstants.TONNAGE_PER_ARMOR_POINT = 0.0125f;//set TPA to default to ensure valid calculations
                }

            }
        }

        [HarmonyPatch(typeof(MechLabMechInfoWidget), "CalculateTonnage")]                                   //hook for tonnage calculation to change weight for ferro
        public static class MechLabMechInfoWidget_CalculateTonnage_Patch
        {
            /// <summary>
            /// Runs after the mech lab info widget computes its tonnage; the triple-underscore
            /// parameters are the widget's private fields, injected by Harmony. For ferro chassis
            /// it swaps the standard armor weight for the ferro weight in currentTonnage. It then
            /// rewrites the total and remaining texts and their colors from the adjusted value.
            /// </summary>
            public static void Postfix(MechLabMechInfoWidget __instance, MechLabPanel ___mechLab,
                BattleTech.UI.TMProWrapper.LocalizableText ___totalTonnage, UIColorRefTracker ___totalTonnageColor, BattleTech.UI.TMProWrapper.LocalizableText ___remainingTonnage, UIColorRefTracker ___remainingTonnageColor)
            {
                try
                {
                    // Without an active mech nothing is adjusted and the widget keeps what the
                    // original set.
                    if (___mechLab.activeMechDef != null)
                    {
                        if (___mechLab.activeMechDef.Chassis.ChassisTags.Contains("chassis_ferro"))
                        {
                            float maxtons = ___mechLab.activeMechDef.Chassis.Tonnage;
                            // Sums eleven armor values: the front of every location plus the rear
                            // of the three torsos.
                            float curArmor = ___mechLab.headWidget.currentArmor;
                            curArmor += ___mechLab.centerTorsoWidget.currentArmor;
                            curArmor += ___mechLab.centerTorsoWidget.currentRearArmor;
                            curArmor += ___mechLab.leftTorsoWidget.currentArmor;
                            curArmor += ___mechLab.leftTorsoWidget.currentRearArmor;
                            curArmor += ___mechLab.rightTorsoWidget.currentArmor;
                            curArmor += ___mechLab.rightTorsoWidget.currentRearArmor;
                            curArmor += ___mechLab.leftArmWidget.currentArmor;
                            curArmor += ___mechLab.rightArmWidget.currentArmor;
                            curArmor += ___mechLab.leftLegWidget.currentArmor;
                            curArmor += ___mechLab.rightLegWidget.currentArmor;
                            // Standard weight is armor / (ARMOR_PER_TENTH_TON * 10). Ferro uses a
                            // multiplier of 12 for chassis_clan and 11.2 otherwise, so the added
                            // difference is negative. Example: with ARMOR_PER_TENTH_TON of 5 and
                            // 200 points, standard is 4 t and the 11.2 case is about 3.57 t,
                            // lowering currentTonnage by about 0.43 t.
                            float subtractStandardArmorTonnage = curArmor / (UnityGameInstance.BattleTechGame.MechStatisticsConstants.ARMOR_PER_TENTH_TON * 10);
                            float subtractFerroArmorTonnage;
                            if (___mechLab.activeMechDef.Chassis.ChassisTags.Contains("chassis_clan"))
                                subtractFerroArmorTonnage = curArmor / (UnityGameInstance.BattleTechGame.MechStatisticsConstants.ARMOR_PER_TENTH_TON * 12);
                            else
                                subtractFerroArmorTonnage = curArmor / (UnityGameInstance.BattleTechGame.MechStatisticsConstants.ARMOR_PER_TENTH_TON * 11.2f);
                            __instance.currentTonnage += subtractFerroArmorTonnage - subtractStandardArmorTonnage;
                            float remainingTons = maxtons - __instance.currentTonnage;
                            // The total turns red when overweight and half white otherwise. The
                            // remaining text is red when overweight, gold at 5 tons or less left,
                            // and white above that.
                            UIColor totalTonnageTextColor = ((remainingTons < 0f) ? UIColor.Red : UIColor.WhiteHalf);
                            UIColor remainingTonnageTextColor = ((remainingTons < 0f) ? UIColor.Red : ((remainingTons <= 5f) ? UIColor.Gold : UIColor.White));
                            ___totalTonnage.SetText("{0:0.##} / {1}", __instance.currentTonnage, maxtons);
                            ___totalTonnageColor.SetUIColor(totalTonnageTextColor);
                            // Overweight is shown as a positive amount followed by overweight; the
                            // plural s is dropped only at exactly 1 ton.
                            if (remainingTons < 0f)
                            {
                                remainingTons = UnityEngine.Mathf.Abs(remainingTons);
                                ___remainingTonnage.SetText("{0:0.##} ton{1} overweight", remainingTons, (remainingTons == 1f) ? "" : "s");
                            }
                            else
                            {
                                ___remainingTonnage.SetText("{0:0.##} ton{1} remaining", remainingTons, (remainingTons == 1f) ? "" : "s");
                            }
                            ___remainingTonnageColor.SetUIColor(remainingTonnageTextColor);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged and not rethrown, so the patched method still returns
                    // normally.
                    Logger.Error(e);
                }
            }
        }
        [HarmonyPatch(typeof(MechStatisticsRules), "CalculateTonnage")]                                     //hook to reduce armor tonnage for ferro
        public static class MechStatisticsRules_CalculateTonnage_Patch
        {
            /// <summary>
            /// For ferro chassis, sums the MechDef's assigned armor the same eleven ways and adds
            /// the same ferro-minus-standard difference as the mech lab postfix. currentValue is a
            /// ref argument of the original, so the change reaches its caller.
            /// </summary>
            public static void Postfix(MechDef mechDef, ref float currentValue)
            {
                try
                {
                    if (mechDef.Chassis.ChassisTags.Contains("chassis_ferro"))
                    {
                        float curArmor = mechDef.Head.AssignedArmor;
                        curArmor += mechDef.CenterTorso.AssignedArmor;
                        curArmor += mechDef.CenterTorso.AssignedRearArmor;
                        curArmor += mechDef.LeftTorso.AssignedArmor;
                        curArmor += mechDef.LeftTorso.AssignedRearArmor;
                        curArmor += mechDef.RightTorso.AssignedArmor;
                        curArmor += mechDef.RightTorso.AssignedRearArmor;
                        curArmor += mechDef.LeftArm.AssignedArmor;
                        curArmor += mechDef.RightArm.AssignedArmor;
                        curArmor += mechDef.LeftLeg.AssignedArmor;
                        curArmor += mechDef.RightLeg.AssignedArmor;
                        float subtractStandardArmorTonnage = curArmor / (UnityGameInstance.BattleTechGame.MechStatisticsConstants.ARMOR_PER_TENTH_TON * 10);
                        float subtractFerroArmorTonnage;
                        if (mechDef.Chassis.ChassisTags.Contains("chassis_clan"))
                            subtractFerroArmorTonnage = curArmor / (UnityGameInstance.BattleTechGame.MechStatisticsConstants.ARMOR_PER_TENTH_TON * 12);
                        else
                            subtractFerroArmorTonnage = curArmor / (UnityGameInstance.BattleTechGame.MechStatisticsConstants.ARMOR_PER_TENTH_TON * 11.2f);
                        currentValue += subtractFerroArmorTonnage - subtractStandardArmorTonnage;
                    }
                }
                catch (Exception e)
                {
                    // An exception leaves currentValue as the original computed it, since the only
                    // write is the last step, and is only logged.
                    Logger.Error(e);
                }
            }
        }
    }
}
