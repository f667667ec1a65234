/*
 * Disables saving from the options menu while a combat mission is running and shows a reason in
 * the save tooltip, unless CombatSavesDontWorkEnableAnyway is on. A third patch stops the original
 * failed-to-save popup method from running at all, whatever the setting.
 */
using BattleTech;
using BattleTech.Save.SaveGameStructure;
using BattleTech.UI;
using BattleTech.UI.Tooltips;
using HarmonyLib;
using UnityEngine;

namespace Extended_CE.Functionality
{
    [HarmonyPatch(typeof(SimGameOptionsMenu), "CanSave")]
    public static class SimGameOptionsMenu_CanSave
    {
        /// <summary>
        /// Forces the result to false only while combat exists, has begun and is not over; in every
        /// other case the original answer stands.
        /// </summary>
        private static void Postfix(ref bool __result)
        {
            if(Core.Settings.CombatSavesDontWorkEnableAnyway == false)
            {
                CombatGameState combat = UnityGameInstance.BattleTechGame.Combat;
                if (combat != null && !combat.TurnDirector.IsMissionOver &&
                    combat.TurnDirector.GameHasBegun)
                {
                    __result = false;
                }
            }
        }
    }

    [HarmonyPatch(typeof(SimGameOptionsMenu), "SetSaveTooltip")]
    public static class SimGameOptionsMenu_SetSaveTooltip
    {
        /// <summary>
        /// Harmony injects the menu's saveTooltip field through the triple-underscore parameter; a
        /// missing tooltip makes the patch return early.
        /// </summary>
        private static void Postfix(HBSTooltipHBSButton ___saveTooltip)
        {
            if (Core.Settings.CombatSavesDontWorkEnableAnyway == false)
            {
                if (___saveTooltip == null)
                {
                    return;
                }
                CombatGameState combat = UnityGameInstance.BattleTechGame.Combat;
                if (combat != null && !combat.TurnDirector.IsMissionOver &&
                    combat.TurnDirector.GameHasBegun)
                {
                    string details = "Saving during combat missions disabled to prevent errors and bugs.";
                    BaseDescriptionDef def = new BaseDescriptionDef("SGMTipData", "Unable to Save", details, (string)null);
                    // Only the disabled button state gets this tooltip, so the text appears when
                    // the save button is greyed out.
                    ___saveTooltip.SetStateDataForButtonState(ButtonState.Disabled, TooltipUtilities.GetStateDataFromObject((object)def));
                }
            }
        }
    }

    [HarmonyPatch(typeof(SaveGameStructure), "GetFailedToSavePopup")]
    public static class SaveGameStructure_GetFailedToSavePopup
    {
        /// <summary>
        /// Returning false makes Harmony skip the original method on every call, with no check of
        /// the setting.
        /// </summary>
        private static bool Prefix()
        {
            return false;
        }
    }
}
