/*
 * Changes pilot ability definitions and their shown texts according to mod settings, and sets a
 * braced state after moves for one ability. When an AbilityDef is read from JSON, the FromJSON
 * postfix reshapes AbilityDefP8 and AbilityDefT8A under the run movement rules and appends
 * weapon-count bonus lines to the short description of TraitDefWeaponHit defs. Barracks skill pips
 * and pilot ability setup overwrite the Details text of AbilityDefGu5, AbilityDefP5 and
 * AbilityDefP8, and pilot ability setup also empties the effect list of Gu5. The OnMoveComplete
 * postfix sets BracedLastRound after a qualifying move for pilots who hold Gu5. Most steps read
 * the shared Core.Settings and compare the simulation's MaximumDebt constant against fixed
 * thresholds unless an all-modes setting is on.
 */
using BattleTech;
using HarmonyLib;
using System.Collections.Generic;

namespace Extended_CE
{
    public static class Abilities
    {
        /// <summary>
        /// Runs after each AbilityDef is deserialised, so the changes land on the loaded definition
        /// itself and every later user of that def sees them.
        /// </summary>
        [HarmonyPatch(typeof(AbilityDef), "FromJSON")]
        public static class AbilityDef_FromJSON
        {
            public static void Postfix(AbilityDef __instance)
            {
                // Only the two ability edits depend on the run rules; the weapon-hit trait text
                // below is handled whether or not this block runs.
                if (Core.Settings.UsingRunMovementRules == true)
                {
                    //edit focused balance ability, focused and damage modifying decay are incompatible, cooldown would solve this
                    if (__instance.Description.Id == "AbilityDefP8")
                    {
                        // Name, Details, Targeting and the activation fields are set through
                        // Traverse because they are written as properties by name rather than
                        // assigned directly here.
                        Traverse.Create(__instance.Description).Property("Name").SetValue("FOCUSED BALANCE");
                        string newdetails = "PASSIVE: Accuracy penalties to firing from movement or Jump Jets are reduced by 1 while this ability is not on cooldown.";
                        newdetails += "\r\n\r\nACTION: Removes accuracy penalties to firing from movement or Jump Jets for this turn.";
                        if (Core.Settings.UseHeatMovementRules) newdetails += " Penalties to movement by increased heat levels are removed.";
                        newdetails += " While this ability is on cooldown all movement accuracy penalties are fully active.";
                        Traverse.Create(__instance.Description).Property("Details").SetValue(newdetails);
                        // Together these turn P8 into a self-targeted ability used in the init
                        // phase with a cooldown of 2, so the Details text promising an active
                        // one-turn effect matches the def.
                        Traverse.Create(__instance).Property("Targeting").SetValue(AbilityDef.TargetingType.SelfTarget);
                        Traverse.Create(__instance).Property("ActivationTime").SetValue(AbilityDef.ActivationTiming.InitPhase);
                        Traverse.Create(__instance).Property("ActivationCooldown").SetValue(2);
                        // Assumes EffectData holds at least one entry; the first effect is
                        // shortened to last one turn, which matches the "for this turn" wording in
                        // the text.
                        __instance.EffectData[0].durationData.duration = 1;
                    }
                    //edit leverage self ability, due to 'Mechs with passive moving options, in theory you could shoot before moving, which even tho not impossible to gain sniper, is unlikely.
                    if (__instance.Description.Id == "AbilityDefT8A")
                    {
                        // The Sniper sentence is appended only when RoleBonusesMechs is on, so the
                        // text does not mention a role bonus that is not in play.
                        string newdetails = "PASSIVE: 'Mechs piloted by this MechWarrior can move after shooting if it has not moved yet. The moved self modifier to accuracy will use the previous turns movement.";
                        if (Core.Settings.RoleBonusesMechs) newdetails += " When shooting before moving the Sniper unit Role bonus can be attained if the previous turns movement amounted to zero modifier to accuracy.";
                        Traverse.Create(__instance.Description).Property("Details").SetValue(newdetails);
                        List<EffectData> effectList = __instance.EffectData;
                        // Drops the second effect of T8A in place; the list must hold at least two
                        // entries or RemoveAt throws ArgumentOutOfRangeException.
                        effectList.RemoveAt(1);
                        Traverse.Create(__instance).Property("EffectData").SetValue(effectList);
                    }
                }
                //handle TT Weapons tag display
                if (Core.Settings.TabletopWeapons)
                {
                    // Trait ids are expected to end in their weapon count, which is read from the
                    // last characters of the id.
                    if (__instance.Description.Id.StartsWith("TraitDefWeaponHit"))
                    {
                        //fetch amount of weapons
                        int weaponCount;
                        // Checked before the single-digit parse because an id ending in "10" would
                        // otherwise be read from its last character as 0.
                        if (__instance.Description.Id.EndsWith("10"))
                        {
                            weaponCount = 10;
                        }
                        else
                        {
                            // For an id ending in "3" this yields 3; a final character that is not
                            // a digit makes int.Parse throw a FormatException.
                            weaponCount = int.Parse(__instance.Description.Id[__instance.Description.Id.Length - 1].ToString());
                        }
                        // bonus calc
                        float bonusSRM = 0f;
                        float bonusLRM = 0f;
                        float bonusRF = 0f;
                        // Each threshold the weapon count reaches adds one step, so with steps {2,
                        // 4, 6}, a step size of 5 and 4 weapons the SRM bonus is 10; the LRM and
                        // rapid fire loops work the same way with their own lists.
                        foreach (int threshold in Core.Settings.TTSRMBonusSteps)
                        {
                            if (weaponCount >= threshold) bonusSRM += Core.Settings.TTSRMStepSize;
                        }
                        foreach (int threshold in Core.Settings.TTLRMBonusSteps)
                        {
                            if (weaponCount >= threshold) bonusLRM += Core.Settings.TTLRMStepSize;
                        }
                        foreach (int threshold in Core.Settings.TTRFBonusSteps)
                        {
                            if (weaponCount >= threshold) bonusRF += Core.Settings.TTRFStepSize;
                        }
                        if (bonusSRM > 0)
                        {
                            // Each SetValue reads the current ShortDesc, so the lines pile up in
                            // the order SRM, LRM, rapid fire; the cast to int drops any fraction,
                            // so 7.5 shows as 7.
                            Traverse.Create(__instance).Property("ShortDesc").SetValue(__instance.ShortDesc + "\n+" + ((int)bonusSRM).ToString() + "% SRM Missile Modifier");
                        }
                        if (bonusLRM > 0)
                        {
                            Traverse.Create(__instance).Property("ShortDesc").SetValue(__instance.ShortDesc + "\n+" + ((int)bonusLRM).ToString() + "% LRM Missile Modifier");
                        }
                        if (bonusRF > 0)
                        {
                            Traverse.Create(__instance).Property("ShortDesc").SetValue(__instance.ShortDesc + "\n+" + ((int)bonusRF).ToString() + "% Rapid Fire Modifier");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Grants braced state after a move ends, for pilots who hold AbilityDefGu5.
        /// </summary>
        [HarmonyPatch(typeof(AbstractActor), "OnMoveComplete")]
        public static class AbstractActor_OnMoveComplete
        {
            private static void Postfix(AbstractActor __instance)
            {
                try
                {
                    //guarded while walking behaviour from initial implementation
                    if (Core.Settings.UseBulwarkRework == true)
                    {
                        SimGameState simGame = UnityGameInstance.BattleTechGame.Simulation;
                        // Without the all-modes setting the rework needs a running simulation
                        // whose MaximumDebt is at least 42; with no simulation and no all-modes
                        // setting nothing happens.
                        if (Core.Settings.UseBulwarkReworkAllModes || (simGame != null && simGame.Constants.Story.MaximumDebt >= 42))
                        {
                            // Skipped when the occupied cell's design mask already grants guarded,
                            // so the ability only adds the state outside such terrain.
                            if (__instance.occupiedDesignMask == null || !__instance.occupiedDesignMask.grantsGuarded)
                            {
                                bool pilotHasBulwark = false;
                                // A linear scan that stops at the first Gu5 match.
                                foreach (Ability a in __instance.GetPilot().Abilities)
                                {
                                    if (a.Def.Description.Id == "AbilityDefGu5")
                                    {
                                        pilotHasBulwark = true;
                                        break;
                                    }
                                }
                                if (pilotHasBulwark)
                                {
                                    if (Core.Settings.UsingRunMovementRules)
                                    {
                                        if (__instance.Pathing != null)
                                        {
                                            if (__instance.Pathing.HasPath)
                                            {
                                                // Under the run rules a move only counts if more
                                                // than a third of the movement budget is left: with
                                                // MaxCost 120, a CostLeft of 50 is above 40 and
                                                // braces, 30 does not.
                                                if (__instance.Pathing.CostLeft > __instance.Pathing.MaxCost / 3.0F)
                                                {
                                                    __instance.BracedLastRound = true;
                                                }
                                            }
                                        }
                                    }
                                    else __instance.BracedLastRound = true;
                                }
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // Any exception during the check is logged and swallowed, so a failure here
                    // never interrupts the move completion.
                    Logger.Error(e);
                }
            }
        }

        /// <summary>
        /// Rewrites ability Details text when a barracks skill pip is initialised with an
        /// AbilityDef; a null ability is ignored.
        /// </summary>
        [HarmonyPatch(typeof(SGBarracksSkillPip), "Initialize")]
        public static class SGBarracksSkillPip_Initialize_Patch
        {
            /// <summary>
            /// The conditions here mirror the Gu5 and P5 gates in pilot ability setup, so the pip
            /// shows the same text the pilot's ability will carry.
            /// </summary>
            public static void Prefix(AbilityDef ability)
            {
                if (ability != null)
                {
                    //mwabilityconfig files dynamically load meaning the ones dump on the disk dont work; a custom description is still needed.
                    if (Core.Settings.UseBulwarkRework == true && ability.Description.Id == "AbilityDefGu5" && (Core.Settings.UseBulwarkReworkAllModes || (UnityGameInstance.BattleTechGame.Simulation != null && UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt >= 42)))
                    {
                        if (Core.Settings.UsingRunMovementRules) Traverse.Create(ability.Description).Property("Details").SetValue("PASSIVE: When walking outside of COVER, if not a run, sprint or jump, the 'Mech also gains GUARDED (20% damage reduction).");
                        else Traverse.Create(ability.Description).Property("Details").SetValue("PASSIVE: When moving outside of COVER, if not a sprint or jump, the 'Mech also gains GUARDED (20% damage reduction).");
                    }
                    // The AbilityDefP8 text is set only in the prefix and only without the run
                    // rules, which rewrite P8 at load; heat rules gate on MaximumDebt 63 where the
                    // bulwark rework gates on 42.
                    if (Core.Settings.UseHeatMovementRules && Core.Settings.UsingRunMovementRules == false && ability.Description.Id == "AbilityDefP8" && (Core.Settings.UseHeatMovementRulesAllModes || (UnityGameInstance.BattleTechGame.Simulation != null && UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt >= 63)))
                    {
                        // This text is written only here, not in the postfix, so P8's look after
                        // Initialize is not reapplied when the original method changes it.
                        Traverse.Create(ability.Description).Property("Details").SetValue("PASSIVE: A 'Mech piloted by this MechWarrior has a chance to not lose evasion when fired upon.  The faster the BattleMech, the more evasion can be kept. Penalties to movement by increased heat levels are removed.");
                    }
                    // P5 only needs the heat movement rules; unlike the P8 branch it applies
                    // whatever the run rules setting is.
                    if (Core.Settings.UseHeatMovementRules && ability.Description.Id == "AbilityDefP5" && (Core.Settings.UseHeatMovementRulesAllModes || (UnityGameInstance.BattleTechGame.Simulation != null && UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt >= 63)))
                    {
                        Traverse.Create(ability.Description).Property("Details").SetValue("PASSIVE: 'Mechs piloted by this MechWarrior gain one bonus Evasion charge after moving (can exceed the unit's maximum). If the move is not a sprint, jump, or charge to melee, the 'Mech also gains ENTRENCHED (50% stability damage reduction). Penalties to movement by increased heat levels are halved,  Foggy or Dusty conditions penalties are ignored.");
                    }
                }
            }
            /// <summary>
            /// Writes the Gu5 and P5 texts again after the original Initialize has run, so those
            /// descriptions still hold them afterwards.
            /// </summary>
            public static void Postfix(AbilityDef ability)
            {
                if (ability != null)
                {
                    //mwabilityconfig files dynamically load meaning the ones dump on the disk dont work; a custom description is still needed.
                    if (Core.Settings.UseBulwarkRework == true && ability.Description.Id == "AbilityDefGu5" && (Core.Settings.UseBulwarkReworkAllModes || (UnityGameInstance.BattleTechGame.Simulation != null && UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt >= 42)))
                    {
                        if (Core.Settings.UsingRunMovementRules) Traverse.Create(ability.Description).Property("Details").SetValue("PASSIVE: When walking outside of COVER, if not a run, sprint or jump, the 'Mech also gains GUARDED (20% damage reduction).");
                        else Traverse.Create(ability.Description).Property("Details").SetValue("PASSIVE: When moving outside of COVER, if not a sprint or jump, the 'Mech also gains GUARDED (20% damage reduction).");
                    }
                    if (Core.Settings.UseHeatMovementRules && ability.Description.Id == "AbilityDefP5" && (Core.Settings.UseHeatMovementRulesAllModes || (UnityGameInstance.BattleTechGame.Simulation != null && UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt >= 63)))
                    {
                        Traverse.Create(ability.Description).Property("Details").SetValue("PASSIVE: 'Mechs piloted by this MechWarrior gain one bonus Evasion charge after moving (can exceed the unit's maximum). If the move is not a sprint, jump, or charge to melee, the 'Mech also gains ENTRENCHED (50% stability damage reduction). Penalties to movement by increased heat levels are halved,  Foggy or Dusty conditions penalties are ignored.");
                    }
                }
            }
        }
        /// <summary>
        /// Prepares the AbilityDefs in a pilot's definition before the pilot's abilities are built
        /// from them.
        /// </summary>
        [HarmonyPatch(typeof(Pilot), "InitAbilities")]
        public static class Pilot_InitAbilities_Patch
        {
            public static void Prefix(Pilot __instance)
            {
                // Pilots without a definition or ability list are left untouched.
                if (__instance != null && __instance.pilotDef != null && __instance.pilotDef.AbilityDefs != null)
                {
                    //mwabilityconfig files dynamically load meaning the ones dump on the disk dont work; a custom description is still needed.
                    if (Core.Settings.UseBulwarkRework == true && (Core.Settings.UseBulwarkReworkAllModes || (UnityGameInstance.BattleTechGame.Simulation != null && UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt >= 42)))
                    {
                        foreach (AbilityDef a in __instance.pilotDef.AbilityDefs)
                        {
                            if (a.Description.Id == "AbilityDefGu5")
                            {
                                if (Core.Settings.UsingRunMovementRules) Traverse.Create(a.Description).Property("Details").SetValue("PASSIVE: When walking outside of COVER, if not a run, sprint or jump, the 'Mech also gains GUARDED (20% damage reduction).");
                                else Traverse.Create(a.Description).Property("Details").SetValue("PASSIVE: When moving outside of COVER, if not a sprint or jump, the 'Mech also gains GUARDED (20% damage reduction).");
                                // Gu5 is given an empty effect list, so the ability carries no
                                // effects of its own once built.
                                Traverse.Create(a).Property("EffectData").SetValue(new List<EffectData>());
                            }
                        }
                    }
                    // Repeats the P5 text change on the pilot's own defs, under the same
                    // MaximumDebt 63 or all-modes gate used for the skill pips.
                    if (Core.Settings.UseHeatMovementRules && (Core.Settings.UseHeatMovementRulesAllModes || (UnityGameInstance.BattleTechGame.Simulation != null && UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt >= 63)))
                    {
                        foreach (AbilityDef a in __instance.pilotDef.AbilityDefs)
                        {
                            if (a.Description.Id == "AbilityDefP5")
                            {
                                Traverse.Create(a.Description).Property("Details").SetValue("PASSIVE: 'Mechs piloted by this MechWarrior gain one bonus Evasion charge after moving (can exceed the unit's maximum). If the move is not a sprint, jump, or charge to melee, the 'Mech also gains ENTRENCHED (50% stability damage reduction). Penalties to movement by increased heat levels are halved,  Foggy or Dusty conditions penalties are ignored.");
                            }
                        }
                    }
                }
            }
        }
    }
}
