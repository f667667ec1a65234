/*
 * Intercepts the game's spawn-point unit request. A tag-driven mech or vehicle slot with a known
 * date gets its unit id from the mod's tables, has that def queued for loading, and skips the
 * game's own selection. Any other slot may have its tags rewritten, then the original method runs.
 */
using BattleTech;
using HBS;
using HBS.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using BattleTech.Data;
using BattleTech.Framework;
using Newtonsoft.Json;
using BattleTech.UI;
using UnityEngine;
using Random = System.Random;
using BattleTech.Save;
using Localize;
using Text = Localize.Text;

namespace FullAlmelioTables
{
    public static class RequestUnit
    {
        [HarmonyPatch(typeof(UnitSpawnPointOverride), "RequestUnit")]
        public static class UnitSpawnPointOverride_RequestUnit
        {
            /// <summary>
            /// Harmony prefix: returning false skips the game's RequestUnit, while returning true
            /// runs it with any tag edits made here.
            /// </summary>
            private static bool Prefix(UnitSpawnPointOverride __instance, LoadRequest request, MetadataDatabase mdd, string lanceName, string lanceDefId, string unitName, int unitIndex, DateTime? currentDate, TagSet companyTags)
            {
                bool isMech = __instance.unitTagSet.Contains("unit_mech");
                bool isVehicle = __instance.unitTagSet.Contains("unit_vehicle");

                // A null currentDate falls through to the tag-rewrite path, because the table
                // lookup needs its Value.
                if (__instance.IsUnitDefTagged && (isMech || isVehicle) && currentDate != null)
                {
                    __instance.selectedUnitDefId = Core.almelioTables.RequestUnit(currentDate.Value, __instance.unitTagSet, __instance.unitExcludedTagSet, companyTags);
                    // A tag set carrying both unit_mech and unit_vehicle is handled as a mech.
                    if (isMech)
                    {
                        __instance.selectedUnitType = UnitType.Mech;
                        // The chosen id is queued as a MechDef, so the def is loaded even though
                        // the original method never runs.
                        request.AddBlindLoadRequest(BattleTechResourceType.MechDef, __instance.selectedUnitDefId, false);
                    }
                    else
                    {
                        __instance.selectedUnitType = UnitType.Vehicle;
                        request.AddBlindLoadRequest(BattleTechResourceType.VehicleDef, __instance.selectedUnitDefId, false);
                    }

                    return false;
                }

                // Stays empty when no excluded tag holds "unit_none_".
                string faction = "";
                foreach (string excludedTag in __instance.unitExcludedTagSet)
                {
                    if (excludedTag.Contains("unit_none_"))
                    {
                        // Everything after the first ten characters is the faction, e.g.
                        // "unit_none_Davion" gives "Davion". Only the first matching tag is used.
                        faction = excludedTag.Substring(10, excludedTag.Length - 10);
                        break;
                    }
                }
                
                if (Core.Settings.UnitTableReferences.Keys.Contains(faction) && Core.Settings.UnitTableReferences[faction].Vehicles != null)
                {
                    // Lowercased, so the rewritten tags use the table name in lower case.
                    string tableName = Core.Settings.UnitTableReferences[faction].Vehicles.ToLower();
                    foreach (string rarity in Core.Settings.VehicleRarityTagCollection)
                    {
                        // For each rarity prefix R, the tag R+faction becomes R+tableName in both
                        // sets, so the original method matches the table's tags instead.
                        if (__instance.unitTagSet.Contains(rarity + faction))
                        {
                            __instance.unitTagSet.Remove(rarity + faction);
                            __instance.unitTagSet.Add(rarity + tableName);
                        }

                        if (__instance.unitExcludedTagSet.Contains(rarity + faction))
                        {
                            __instance.unitExcludedTagSet.Remove(rarity + faction);
                            __instance.unitExcludedTagSet.Add(rarity + tableName);
                        }
                    }
                }
                
                return true;
            }
        }
    }
}
