/*
 * Scales the XP a pilot earns from a contract against per-difficulty caps and an overall maximum
 * before the after-action screen shows it. It rewrites xpEarned by reference and removes the same
 * cut from the pilot's stored unspent XP, so the two stay in step.
 */
using BattleTech;
using BattleTech.UI;
using HarmonyLib;
using System;

namespace Extended_CE.Functionality
{
    class DifficultyXPCap
    {
        [HarmonyPatch(typeof(AAR_UnitStatusWidget), "FillInPilotData")]
        public static class AAR_UnitStatusWidget_FillInPilotData
        {
            private static void Prefix(AAR_UnitStatusWidget __instance, ref int xpEarned, SimGameState ___simState, UnitResult ___UnitData, Contract ___contract)
            {
                // Below 21 the method returns early and xpEarned passes through unchanged.
                if (___simState.Constants.Story.MaximumDebt < 21)
                {
                    return;
                }
                bool isClanTarget = ___contract.Override.targetTeam.FactionValue.IsClan;
                int totalXP = ___UnitData.pilot.TotalXP;
                int unspentXP = ___UnitData.pilot.UnspentXP;
                // Clamps finalDifficulty - 1 to 0..9, so XPDifficultyCaps must hold ten entries;
                // difficulty 1 gives index 0, where the previous cap equals the current one.
                int difficultyIndex = Math.Min(9, Math.Max(0, ___contract.Override.finalDifficulty - 1));
                int currentCap = Core.Settings.XPDifficultyCaps[difficultyIndex];
                int previousCap = currentCap;
                if (difficultyIndex > 0)
                {
                    previousCap = Core.Settings.XPDifficultyCaps[difficultyIndex - 1];
                }
                float xp = (float)xpEarned;
                // Contracts against clan factions skip the falloff entirely.
                if (isClanTarget == false)
                {
                    if (totalXP >= currentCap)
                    {
                        xp *= Core.Settings.MinXPMultiplier;
                    }
                    else if (totalXP > previousCap)
                    {
                        // Linear falloff between the previous and current cap: with previousCap
                        // 1000, currentCap 2000 and 1500 total XP, xpBelowCap is 500 and capSpan
                        // 1000, so xp is halved, floored at MinXPMultiplier.
                        int xpBelowCap = currentCap - totalXP;
                        int capSpan = currentCap - previousCap;
                        xp *= Math.Max(Core.Settings.MinXPMultiplier, (float)xpBelowCap / (float)capSpan);
                    }
                }
                // With XPMax 10000, 9800 total XP and the XPCap setting on, xp becomes the smaller
                // of the unreduced xpEarned and 200.
                if (___simState.Constants.Story.MaximumDebt >= 42 && totalXP + xp >= Core.Settings.XPMax && Core.Settings.XPCap == true)
                {
                    xp = Math.Min((float)xpEarned, (float)(Core.Settings.XPMax - totalXP));
                    // As below, only the cut is taken from the pilot's unspent XP.
                    ___UnitData.pilot.StatCollection.Set("ExperienceUnspent", unspentXP - (xpEarned - (int)xp));
                }
                else
                {
                    ___UnitData.pilot.StatCollection.Set("ExperienceUnspent", unspentXP - (xpEarned - (int)xp));
                }
                // Truncates xp toward zero and floors it at zero, so the caller never receives
                // negative XP.
                xpEarned = Math.Max(0, (int)xp);
            }
        }
    }
}
