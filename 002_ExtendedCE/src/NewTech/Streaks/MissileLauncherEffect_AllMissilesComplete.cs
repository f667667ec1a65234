using BattleTech;
using System;

namespace Extended_CE.NewTech.Streaks
{
    /// <summary>
    /// Has no HarmonyPatch attribute here; Core patches it when RunningWithCustomBundle is off.
    /// A streak launcher whose volley missed launched nothing, so its effect counts as complete.
    /// </summary>
    public static class MissileLauncherEffect_AllMissilesComplete
    {
        public static void Postfix(Weapon ___weapon, ref bool __result)
        {
            try
            {
                if (AttackDirectorAttackSequence_GetIndividualHits.MissedVolleys.Contains(___weapon))
                    __result = true;
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
    }
}
