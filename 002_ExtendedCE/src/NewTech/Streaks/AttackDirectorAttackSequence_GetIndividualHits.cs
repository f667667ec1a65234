using BattleTech;
using System;
using System.Collections.Generic;
using static Extended_CE.BTComponents.MechTTRuleInfo;

namespace Extended_CE.NewTech.Streaks
{
    /// <summary>
    /// Has no HarmonyPatch attribute here; Core patches it when RunningWithCustomBundle is off.
    /// Runs before the individual hits of one weapon in an attack are resolved.
    /// </summary>
    public static class AttackDirectorAttackSequence_GetIndividualHits
    {
        /// <summary>
        /// Streak weapons whose last volley missed. The launcher effect of such a weapon fires no
        /// missile. A weapon leaves the set when a later volley of it hits.
        /// </summary>
        internal static HashSet<Weapon> MissedVolleys = new HashSet<Weapon>();

        public static void Prefix(AttackDirector.AttackSequence __instance, Weapon weapon, ref float toHitChance)
        {
            try
            {
                // AMS only affects the first missile attack per turn on its carrier, one attack per
                // AMS. The weapons are those whose to-hit the AMS lowers. AMSFired is counted and
                // cleared when the activation ends.
                switch (weapon.WeaponSubType)
                {
                    case WeaponSubType.NarcBeacon:
                    case WeaponSubType.SRM2:
                    case WeaponSubType.SRM4:
                    case WeaponSubType.SRM6:
                    case WeaponSubType.LRM5:
                    case WeaponSubType.LRM10:
                    case WeaponSubType.LRM15:
                    case WeaponSubType.LRM20:
                    case WeaponSubType.Artillery:
                        string targetUID = __instance.chosenTarget.uid;
                        if (MechTTStatStore.ContainsKey(targetUID))
                        {
                            if (MechTTStatStore[targetUID].AMSUsedThisTurn < MechTTStatStore[targetUID].OperatingAMS)
                                MechTTStatStore[targetUID].AMSFired = true;
                        }
                        break;
                }

                // A streak launcher only fires on a solid lock: one roll for the whole volley. A
                // hit makes every missile hit, a miss makes every missile miss and none is launched.
                if (weapon.weaponDef.ComponentTags.Contains("component_streak"))
                {
                    float roll = __instance.GetCorrectedRoll(UnityEngine.Random.value, weapon.parent.team);
                    if (roll < toHitChance)
                    {
                        toHitChance = 1f;
                        MissedVolleys.Remove(weapon);
                    }
                    else
                    {
                        toHitChance = 0f;
                        MissedVolleys.Add(weapon);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
    }
}
