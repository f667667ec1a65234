using BattleTech;
using System;

namespace Extended_CE.NewTech.Streaks
{
    /// <summary>
    /// Has no HarmonyPatch attribute here; Core patches it when RunningWithCustomBundle is off.
    /// A streak launcher whose volley missed launches no missile.
    /// </summary>
    public static class MissileLauncherEffect_LaunchMissile
    {
        public static bool Prefix(Weapon ___weapon)
        {
            try
            {
                return !AttackDirectorAttackSequence_GetIndividualHits.MissedVolleys.Contains(___weapon);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return true;
            }
        }
    }
}
