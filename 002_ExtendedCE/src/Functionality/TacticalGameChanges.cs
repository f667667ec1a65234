using BattleTech;
using HarmonyLib;
using System;
using System.Collections.Generic;
using static Extended_CE.BTComponents;

namespace Extended_CE.Functionality
{
    /// <summary>
    /// Height to-hit caps, unit roles and the light condition of the current mission. The role
    /// stores are read by the to-hit patches and the firing tooltip, and cleared when a contract
    /// completes.
    /// </summary>
    public static class TacticalGameChanges
    {
        public enum UnitRole
        {
            Ambusher,
            Brawler,
            Juggernaut,
            MissileBoat,
            Scout,
            Skirmisher,
            Sniper,
            Striker
        }

        /// <summary>
        /// Unit uid → role, filled when combat starts from a unit tag "unit_role_" + the role in
        /// lower case, such as "unit_role_missileboat".
        /// </summary>
        public static Dictionary<string, UnitRole> UnitRoleStore = new Dictionary<string, UnitRole>();

        /// <summary>
        /// Uids of ambushers that have not attacked yet this mission. An ambusher leaves the set
        /// when the hits of its first attack are rolled.
        /// </summary>
        public static HashSet<string> AmbushersYetToFire = new HashSet<string>();

        /// <summary>
        /// Holds the height modifier within ToHitHeightModifierMinusCap … ToHitHeightModifierPlusCap.
        /// A cap on the wrong side of 0 is no cap, matching the gate Core patches this under.
        /// </summary>
        public static class ToHit_GetHeightModifier
        {
            public static void Postfix(ref float __result)
            {
                if (Core.Settings.ToHitHeightModifierMinusCap <= 0 && __result < Core.Settings.ToHitHeightModifierMinusCap)
                {
                    __result = Core.Settings.ToHitHeightModifierMinusCap;
                }
                if (Core.Settings.ToHitHeightModifierPlusCap >= 0 && __result > Core.Settings.ToHitHeightModifierPlusCap)
                {
                    __result = Core.Settings.ToHitHeightModifierPlusCap;
                }
            }
        }

        /// <summary>
        /// Combat start, after Core's own icon preload on the same method. Sets the light of the
        /// mission and gives each mech without a searchlight its low-light effects, then gives
        /// each mech and vehicle its role, when role bonuses are on for its kind.
        /// </summary>
        [HarmonyPatch(typeof(CombatGameState), "_Init")]
        public static class CombatGameState_Init
        {
            public static void Postfix(CombatGameState __instance)
            {
                try
                {
                    if (Core.UsingConditions())
                    {
                        switch (__instance.Lighting)
                        {
                            case MissionLighting.Dawn:
                            case MissionLighting.Dusk:
                                Core.CurrentLight = LightValue.DawnDusk;
                                break;
                            case MissionLighting.Night:
                                Core.CurrentLight = LightValue.Night;
                                break;
                            default:
                                Core.CurrentLight = LightValue.Off;
                                break;
                        }
                    }

                    foreach (ICombatant combatant in __instance.GetAllCombatants())
                    {
                        Mech mech = combatant as Mech;
                        Vehicle vehicle = combatant as Vehicle;
                        if (mech == null && vehicle == null) { continue; }
                        AbstractActor actor = (AbstractActor)combatant;
                        List<EffectData> effects = new List<EffectData>();

                        // The same effects the searchlight loss applies, so a mech with a working
                        // searchlight starts without them.
                        if (mech != null && !(MechTTRuleInfo.MechTTStatStore.ContainsKey(mech.uid) && MechTTRuleInfo.MechTTStatStore[mech.uid].operatingSearchlight))
                        {
                            if (Core.CurrentLight == LightValue.DawnDusk)
                            {
                                effects.Add(BEXStatusEffects.LowLightAccuracyEffect);
                            }
                            else if (Core.CurrentLight == LightValue.Night)
                            {
                                effects.Add(BEXStatusEffects.NoLightAccuracyEffect);
                                effects.Add(BEXStatusEffects.NoLightMovementEffect);
                                effects.Add(BEXStatusEffects.NoLightMovementEffect2);
                            }
                        }

                        if ((Core.Settings.RoleBonusesMechs && mech != null) || (Core.Settings.RoleBonusesVehicles && vehicle != null))
                        {
                            foreach (UnitRole role in Enum.GetValues(typeof(UnitRole)))
                            {
                                string tag = "unit_role_" + role.ToString().ToLowerInvariant();
                                if ((mech != null && mech.MechDef.MechTags.Contains(tag)) || (vehicle != null && vehicle.VehicleDef.VehicleTags.Contains(tag)))
                                {
                                    UnitRoleStore[actor.uid] = role;
                                    switch (role)
                                    {
                                        case UnitRole.Ambusher:
                                            AmbushersYetToFire.Add(actor.uid);
                                            effects.Add(BEXStatusEffects.RoleAmbusherEffect);
                                            break;
                                        case UnitRole.Brawler:
                                            effects.Add(BEXStatusEffects.RoleBrawlerEffect);
                                            break;
                                        case UnitRole.Juggernaut:
                                            effects.Add(vehicle != null ? BEXStatusEffects.RoleJuggernautVeeEffect : BEXStatusEffects.RoleJuggernautMechEffect);
                                            break;
                                        case UnitRole.MissileBoat:
                                            effects.Add(BEXStatusEffects.RoleMissileBoatEffect1);
                                            effects.Add(BEXStatusEffects.RoleMissileBoatEffect2);
                                            effects.Add(BEXStatusEffects.RoleMissileBoatEffect3);
                                            effects.Add(BEXStatusEffects.RoleMissileBoatEffect4);
                                            break;
                                        case UnitRole.Scout:
                                            effects.Add(BEXStatusEffects.RoleScoutEffect);
                                            break;
                                        case UnitRole.Skirmisher:
                                            effects.Add(BEXStatusEffects.RoleSkirmisherEffect);
                                            break;
                                        case UnitRole.Sniper:
                                            effects.Add(BEXStatusEffects.RoleSniperEffect);
                                            break;
                                        case UnitRole.Striker:
                                            effects.Add(BEXStatusEffects.RoleStrikerEffect);
                                            break;
                                    }
                                    // A unit has one role; the first tag found in enum order wins.
                                    break;
                                }
                            }
                        }

                        foreach (EffectData effect in effects)
                        {
                            __instance.EffectManager.CreateEffect(effect, effect.Description.Id, UnityEngine.Random.Range(1, int.MaxValue), actor, actor, default(WeaponHitInfo), 0, false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// Runs after the hits of a weapon in an attack are rolled from its to-hit chance, so the
        /// attacker is no longer an ambusher yet to fire for any later to-hit computation.
        /// </summary>
        [HarmonyPatch(typeof(AttackDirector.AttackSequence), "GetIndividualHits")]
        public static class AttackDirectorAttackSequence_GetIndividualHits
        {
            public static void Postfix(AttackDirector.AttackSequence __instance)
            {
                AmbushersYetToFire.Remove(__instance.attacker.uid);
            }
        }
    }
}
