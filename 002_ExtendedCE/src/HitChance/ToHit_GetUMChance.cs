using Extended_CE.Functionality;
using System;

namespace Extended_CE.HitChance
{
    /// <summary>
    /// Has no HarmonyPatch attribute here; Core patches it onto ToHit.GetUMChance unless
    /// RunningWithCustomBundle is set.
    /// </summary>
    public static class ToHit_GetUMChance
    {
        /// <summary>
        /// Replaces the game's chance from a base chance and the total modifiers with the 2d6
        /// table: the base chance is read as the target number whose 2d6 chance is nearest it,
        /// and each whole point of modifiers moves that target one step. Like GetToHitChance's
        /// prefix, the cast truncates fractional modifiers toward zero.
        /// </summary>
        public static bool Prefix(ref float __result, float baseChance, float totalModifiers)
        {
            int target = 2;
            for (int roll = 3; roll <= 12; roll++)
            {
                if (Math.Abs(HBSToTabletop.GetTTRollChance(roll, 0) - baseChance) < Math.Abs(HBSToTabletop.GetTTRollChance(target, 0) - baseChance))
                {
                    target = roll;
                }
            }
            __result = HBSToTabletop.GetTTRollChance(target, (int)totalModifiers);
            return false;
        }
    }
}
