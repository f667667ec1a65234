/*
 * Harmony patches that use a JSON unit-settings file to swap whole factions for specific units,
 * and to show faction names in combat and on the star map. The settings are loaded lazily into a
 * static cache. The contract patch clears that cache when it finishes, so the file is read again
 * on the next access. The contract patch rebuilds the shared neighbour-system list, reads it to
 * gather candidate units, and clears it on every exit path. Candidates come from the current and
 * neighbouring systems and are keyed by the latest date not after the game's current date;
 * GetUnitByRules then filters them by difficulty and picks one at random. Other patches put the
 * faction's own name on turn banners, list extra active factions in the system view, and replace
 * generic pirates, and sometimes the employer, before a contract is prepared.
 */
using BattleTech;
using BattleTech.UI;
using BattleTech.UI.TMProWrapper;
using HarmonyLib;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BEXTimeline
{
    /// <summary>
    /// Holds only static state and nested patch classes. Each nested class carries a HarmonyPatch
    /// attribute naming the game method it hooks, so the statics below are shared by every hook.
    /// </summary>
    class FactionUnits
    {
        /// <summary>
        /// One generator for the whole process. It is used only by GetUnitByRules for its uniform
        /// pick among the candidates that pass the filter.
        /// </summary>
        static System.Random Rnd = new System.Random();
        /// <summary>
        /// Neighbouring systems of the current system. Both the UI pooling prefix and the contract
        /// prefix fill it. The contract prefix reads it when gathering neighbour units and clears
        /// it when it finishes, so a stale list never carries over from one contract to the next.
        /// </summary>
        static List<StarSystem> neighborSystemList = new List<StarSystem>();
        /// <summary>
        /// Cache behind the UnitSettings property; null means not loaded yet. The contract prefix
        /// resets it to null on every run, so each later access reads the file from disk again.
        /// </summary>
        static UnitSettings settings = null;

        /// <summary>
        /// Lazy loader: the first access after a reset reads and parses UnitSettings.json from the
        /// mod directory, and later accesses return the cached object. A missing file or bad JSON
        /// throws straight to the caller. Callers inside try blocks only log it; PrepContract has
        /// no try around its use.
        /// </summary>
        private static UnitSettings UnitSettings
        {
            get
            {
                if (settings == null)
                {
                    // The file path is built from Core.Settings.modDirectory, so the file must sit
                    // directly in the mod's folder.
                    string content = File.ReadAllText(Path.Combine(Core.Settings.modDirectory, "UnitSettings.json"));
                    // If the file deserializes to null, the cache stays null and the next access
                    // tries the read again.
                    settings = JsonConvert.DeserializeObject<UnitSettings>(content);
                }
                return settings;
            }
        }

        /// <summary>
        /// Filters the candidates by weight-class tags against the contract difficulty, then picks
        /// one uniformly. Units with no entry in UnitSpecialRules always pass. If a name appears
        /// twice in the input, it is added twice and so is twice as likely to be picked. Returns an
        /// empty string when nothing passes, and every caller treats that as "leave the faction
        /// unchanged".
        /// </summary>
        private static string GetUnitByRules(List<string> units, int difficulty)
        {
            // The empty string is the "no unit" result that callers test with != "".
            string retVal = "";
            List<string> choices = new List<string>();
            foreach (string unit in units)
            {
                if (UnitSettings.UnitSpecialRules.ContainsKey(unit))
                {
                    bool addUnit = true;
                    // The tag checks form an else-if chain, so only the first tag found in the
                    // order Assault, Heavy, Medium, Light, LightOnly decides. Assault and Heavy
                    // set minimum difficulties; the rest set maximums.
                    if (UnitSettings.UnitSpecialRules[unit].Contains("Assault"))
                    {
                        // The test is strict, so a difficulty equal to the minimum keeps the unit.
                        // For example, with MinAssaultDifficulty 6, difficulty 5 drops an Assault
                        // unit and difficulty 6 keeps it.
                        if (difficulty < UnitSettings.MinAssaultDifficulty)
                        {
                            addUnit = false;
                        }                        
                    }
                    else if (UnitSettings.UnitSpecialRules[unit].Contains("Heavy"))
                    {
                        // Same minimum rule as Assault, with its own threshold: difficulty must
                        // reach MinHeavyDifficulty.
                        if (difficulty < UnitSettings.MinHeavyDifficulty)
                        {
                            addUnit = false;
                        }
                    }
                    else if (UnitSettings.UnitSpecialRules[unit].Contains("Medium"))
                    {
                        // Medium units drop out only when the difficulty is above the maximum.
                        // With MaxMediumDifficulty 4, difficulty 4 keeps the unit and 5 drops it.
                        if (difficulty > UnitSettings.MaxMediumDifficulty)
                        {
                            addUnit = false;
                        }
                    }
                    else if (UnitSettings.UnitSpecialRules[unit].Contains("Light"))
                    {
                        // Same maximum rule as Medium, using MaxLightDifficulty.
                        if (difficulty > UnitSettings.MaxLightDifficulty)
                        {
                            addUnit = false;
                        }
                    }
                    else if (UnitSettings.UnitSpecialRules[unit].Contains("LightOnly"))
                    {
                        // Same maximum rule again, using MaxLightOnlyDifficulty.
                        if (difficulty > UnitSettings.MaxLightOnlyDifficulty)
                        {
                            addUnit = false;
                        }
                    }
                    // A unit that has rules but matches none of the five tags keeps addUnit true
                    // and is added.
                    if (addUnit)
                        choices.Add(unit);
                }
                else
                    choices.Add(unit);
            }
            // Without this guard an empty list would mean indexing choices[0] on an empty list and
            // throwing. With it, the empty-string result stands.
            if(choices.Count > 0)
            {
                // Next(n) returns 0 to n-1, so with three choices each index 0, 1 or 2 is equally
                // likely.
                int i = Rnd.Next(choices.Count);
                retVal = choices[i];
            }

            return retVal;
        }


        #region turn head by text "enemy turn" etc...let by faction not an alliance...

        /// <summary>
        /// Replaces the friendly turn banner so it shows the team's own faction name. Teams that
        /// fail the faction test fall back to the game's original method.
        /// </summary>
        [HarmonyPatch(typeof(TurnEventNotification), "ShowFriendlyTeamNotify")]
        public static class TurnEventNotification_ShowFriendlyTeamNotify_Patch
        {
            /// <summary>
            /// Harmony injects the private fields isFriendlyTurnSuppressed and Combat through the
            /// triple-underscore parameters. Returning true runs the original method; returning
            /// false skips it.
            /// </summary>
            static bool Prefix(TurnEventNotification __instance, Team team, bool ___isFriendlyTurnSuppressed, CombatGameState ___Combat)
            {
                // && binds tighter than ||, so this reads as (not a real faction and ID not 0 and
                // not 15) or ID 16. ID 16 therefore always goes to the original, even for a real
                // faction. IDs 0 and 15 always reach the custom banner.
                if (!team.FactionValue.IsRealFaction && team.FactionValue.ID != 0 && team.FactionValue.ID != 15
                    || team.FactionValue.ID == 16)
                    return true;


                // When the friendly turn is suppressed, the prefix still returns false, so neither
                // this banner nor the original one is shown.
                if (!___isFriendlyTurnSuppressed)
                {
                    // Traverse calls the private ShowTeamNotification by reflection with the team,
                    // the friendly hex colour, the faction's display name and a sound event.
                    // GetValue is what actually performs the call.
                    Traverse.Create(__instance).Method("ShowTeamNotification", new object[] { team, __instance.FriendlyHexColor, team.FactionValue.FactionDef.Name, AudioEventList_ui.ui_enemy_activate }).GetValue();
                    // Fires the friendly-turn music trigger by hand, since the original method
                    // that would run is skipped.
                    AudioEventManager.PlayAudioEvent("audioeventdef_musictriggers_combat", "friendly_turn", null, null);
                    return false;
                }

                // Suppressed case: the original is skipped as well, so nothing is shown.
                return false;
            }
        }

        /// <summary>
        /// Enemy-turn counterpart of the friendly patch, with the same faction test deciding
        /// whether the original runs.
        /// </summary>
        [HarmonyPatch(typeof(TurnEventNotification), "ShowEnemyTeamNotify")]
        public static class TurnEventNotification_ShowEnemyTeamNotify_Patch
        {
            /// <summary>
            /// Combat is injected here because the interleaved-turn state is read from its
            /// TurnDirector.
            /// </summary>
            static bool Prefix(TurnEventNotification __instance, Team team, bool ___isEnemyTurnSuppressed, CombatGameState ___Combat)
            {
                // The same precedence as in the friendly patch applies: ID 16 or an unreal faction
                // other than IDs 0 and 15 runs the original.
                if (!team.FactionValue.IsRealFaction && team.FactionValue.ID != 0 && team.FactionValue.ID != 15
                    || team.FactionValue.ID == 16)
                    return true;


                if (!___isEnemyTurnSuppressed)
                {
                    // The as-cast yields null for teams that are not AI teams. The check below
                    // treats null as "show the banner".
                    AITeam aiTeam = team as AITeam;
                    // The banner is skipped only when an AI team is deferring its turn outside
                    // interleaved mode. Non-AI teams and interleaved combat always show it.
                    if ((aiTeam == null || ___Combat.TurnDirector.IsInterleaved) || !aiTeam.IsDeferringTurn)
                    {
                        // The enemy hex colour is passed here, so enemy banners keep their own
                        // colour.
                        Traverse.Create(__instance).Method("ShowTeamNotification", new object[] { team, __instance.EnemyHexColor, team.FactionValue.FactionDef.Name, AudioEventList_ui.ui_enemy_activate }).GetValue();
                        // Plays the enemy-turn music cue only in the case where the banner was
                        // shown.
                        AudioEventManager.PlayAudioEvent("audioeventdef_musictriggers_combat", "enemy_turn", null, null);
                    }
                }

                // Every path past the faction filter returns false, so the original enemy banner
                // never runs for these teams.
                return false;
            }
        }

        #endregion
        //Planet Enemies
        #region Show All Active Factions on Planet

        [HarmonyPatch(typeof(SGSystemViewPopulator), "UpdateRoutedSystem")]
        public static class SGSystemViewPopulator_UpdateRoutedSystem_Patch
        {
            /// <summary>
            /// Runs after the game has filled the routed-system panel. It rewrites the description
            /// text and adds date-keyed planet units to the factions the widgets show. The whole
            /// body is in a try, so a failure is logged and leaves the panel as far as it got.
            /// </summary>
            static void Postfix(SGSystemViewPopulator __instance, List<SGNavigationActiveFactionWidget> ___SystemActiveFactionWidget, List<LocalizableText> ___SystemDescriptionFields)
            {
                try
                {
                    // The current system is held in a private field, so it is read by reflection.
                    // The string must match that field's name exactly, or GetValue fails and the
                    // catch logs the error.
                    StarSystem starSystem = (StarSystem)AccessTools.Field(typeof(SGSystemViewPopulator), "starSystem").GetValue(__instance);

                    // The text is the jump distance, two line breaks, then the system's details. A
                    // jump distance of 3 gives "[JUMP DISTANCE (IN-SYSTEM): 3DAYS]", with no space
                    // before DAYS.
                    __instance.SetField(___SystemDescriptionFields, string.Format("[JUMP DISTANCE (IN-SYSTEM): {0}DAYS]{1}{2}{3}", new object[]
                        { starSystem.JumpDistance, Environment.NewLine, Environment.NewLine, starSystem.Def.Description.Details}));

                    // With no widget list there is nothing to fill, so the faction gathering is
                    // skipped and only the description changes.
                    if (___SystemActiveFactionWidget != null)
                    {
                        // A fresh list copied from the definition, so the removals below do not
                        // touch the system's own employer list.
                        List<string> contractEmployerIDList = new List<string>();
                        contractEmployerIDList.AddRange(starSystem.Def.ContractEmployerIDList);
                        SimGameState simGame = UnityGameInstance.BattleTechGame.Simulation;
                        // Without a sim game there is no current date, so only the system's base
                        // employers are shown.
                        if (simGame != null)
                        {
                            // Uses the latest date key that is not after the current date. With
                            // keys D1 < D2 < D3 and a current date between D2 and D3, D2 is
                            // chosen.
                            if (UnitSettings.UnitsOnPlanets.ContainsKey(starSystem.ID))
                            {
                                // DateTime(0) equals DateTime.MinValue and serves as "nothing
                                // found yet". It starts the scan for the latest date key.
                                DateTime base_for_unit_choice = new DateTime(0);
                                foreach (DateTime timepiece in UnitSettings.UnitsOnPlanets[starSystem.ID].Keys)
                                {
                                    // The > test also keeps the latest date when the keys are not
                                    // sorted.
                                    if (simGame.CurrentDate >= timepiece && timepiece > base_for_unit_choice)
                                        base_for_unit_choice = timepiece;
                                }
                                // If every key is in the future, base stays at tick 0 and this
                                // lookup fails, so nothing is added. The exception is a key that
                                // is exactly MinValue.
                                if (UnitSettings.UnitsOnPlanets[starSystem.ID].ContainsKey(base_for_unit_choice))
                                {
                                    foreach (string key in UnitSettings.UnitsOnPlanets[starSystem.ID][base_for_unit_choice].Keys)
                                    {
                                        // Adds the names from every group, including any name
                                        // equal to its group key. The contract patch instead
                                        // filters such names out.
                                        contractEmployerIDList.AddRange(UnitSettings.UnitsOnPlanets[starSystem.ID][base_for_unit_choice][key]);
                                    }
                                }
                            }
                            // The planet-only table is read with the same latest-date rule. Its
                            // names are appended to the same list, and the HashSet below removes
                            // overlaps.
                            if (UnitSettings.UnitsOnlyOnThisPlanet.ContainsKey(starSystem.ID))
                            {
                                DateTime base_for_unit_choice = new DateTime(0);
                                foreach (DateTime timepiece in UnitSettings.UnitsOnlyOnThisPlanet[starSystem.ID].Keys)
                                {
                                    if (simGame.CurrentDate >= timepiece && timepiece > base_for_unit_choice)
                                        base_for_unit_choice = timepiece;
                                }
                                if (UnitSettings.UnitsOnlyOnThisPlanet[starSystem.ID].ContainsKey(base_for_unit_choice))
                                {
                                    foreach (string key in UnitSettings.UnitsOnlyOnThisPlanet[starSystem.ID][base_for_unit_choice].Keys)
                                    {
                                        contractEmployerIDList.AddRange(UnitSettings.UnitsOnlyOnThisPlanet[starSystem.ID][base_for_unit_choice][key]);
                                    }
                                }
                            }
                        }
                        // Generic pirates and the configured corporations are not shown as active
                        // factions. Every occurrence of each is removed, and the HashSet below
                        // collapses any other copies so each name is shown at most once.
                        while (contractEmployerIDList.Contains("AuriganPirates"))
                            contractEmployerIDList.Remove("AuriganPirates");
                        // Each configured corporation name from Core.Settings.AddCorporation is
                        // stripped in the same way, whatever table it came from.
                        foreach (string corp in Core.Settings.AddCorporation.Values)
                        {
                            while (contractEmployerIDList.Contains(corp))
                                contractEmployerIDList.Remove(corp);
                        }
                        // The set keeps one copy of each name. HashSet does not promise an order,
                        // so the widgets may not show the names in list order.
                        HashSet<string> duplicatesRemoved = new HashSet<string>(contractEmployerIDList);
                        ___SystemActiveFactionWidget.ForEach(delegate (SGNavigationActiveFactionWidget widget)
                        {
                            // Each widget gets its own list copy, along with the system owner's
                            // name.
                            widget.ActivateFactions(duplicatesRemoved.ToList(), starSystem.Def.OwnerValue.Name);
                        });
                    }
                }
                catch (Exception e)
                {
                    // Any failure, such as a reflection miss or an exception while loading the
                    // settings, ends here, and the panel keeps whatever state it had reached.
                    Logger.Error(e);
                }
            }
        }

        #endregion
        #region Get Neighbours when Pooling UI

        /// <summary>
        /// Fills the shared neighbour list whenever the UI pools its modules. The contract prefix
        /// rebuilds it again when a starmap exists.
        /// </summary>
        [HarmonyPatch(typeof(UIManager), "PoolAllModules")]
        public static class UIManager_PoolAllModules
        {
            public static void Prefix()
            {
                // Outside the sim game the simulation is null and the list is left as it was.
                SimGameState simGame = UnityGameInstance.BattleTechGame.Simulation;

                if (simGame != null)
                {
                    // Neighbours come from the starmap's available neighbours of the current
                    // system. With no starmap, the list keeps its previous contents, which are
                    // empty after a contract prefix has cleared it.
                    if (simGame.Starmap != null) neighborSystemList = simGame.Starmap.GetAvailableNeighborSystem(simGame.CurSystem);
                }
            }
        }

        #endregion
        #region Choose Enemy Force For Contract

        /// <summary>
        /// Before a contract loads its resources, this prefix rewrites the faction names on the
        /// override's teams so that specific units fight instead of whole factions. It follows one
        /// of three paths: leave the teams alone, pick a mercenary target by allegiance, or pick
        /// units by location.
        /// </summary>
        [HarmonyPatch(typeof(Contract), "BeginRequestResources")]
        public static class Contract_BeginRequestResources
        {
            /// <summary>
            /// The faction strings on __instance.Override are changed in place, so the resource
            /// request that follows sees the new names. The cleanup after the try runs on every
            /// path.
            /// </summary>
            public static void Prefix(Contract __instance)
            {
                try
                {
                    SimGameState simGame = UnityGameInstance.BattleTechGame.Simulation;
                    if (simGame != null)
                    {                        
                        // Contracts marked as excluded from procedural generation, and calls with
                        // no current system, keep their teams; only the cleanup runs.
                        if(simGame.CurSystem != null && !__instance.Override.excludedFromProceduralGeneration)
                        {
                            bool useFedComPolitics = false;
                            // From the fixed cutoff date in the code onward (the day itself
                            // included, because of >=), Steiner, Davion and Arc-RoyalDC are
                            // treated as one combined side.
                            if (simGame.CurrentDate >= new DateTime(3040, 1, 19))
                            {
                                useFedComPolitics = true;
                            }
                            // Rebuilds the neighbour list for the current system, so the location
                            // path does not depend on when the UI last pooled its modules.
                            if (simGame.Starmap != null) neighborSystemList = simGame.Starmap.GetAvailableNeighborSystem(simGame.CurSystem);
                            // An empty branch: duel contract types and mission IDs in
                            // MissionsToNotUseUnits keep their teams unchanged.
                            if ((__instance.Override.ContractTypeValue.FriendlyName == "Duo Duel" || __instance.Override.ContractTypeValue.FriendlyName == "Solo Duel") 
                                || UnitSettings.MissionsToNotUseUnits.Contains(__instance.Override.ID))
                            {
                            }
                            else if (UnitSettings.MissionsTargetIsMercs.Contains(__instance.Override.ID))
                            {
                                // Mercenary path: only the target team is changed. Its faction
                                // name picks which allegiance lists in MercenariesAllegiance
                                // supply the candidates.
                                string enemyToUse = __instance.Override.targetTeam.faction;
                                string secondEnemyOption = "";
                                // Under the combined-side rule, a Davion target also draws on
                                // Steiner's list and the reverse. An Arc-RoyalDC target uses
                                // Steiner's list first, then Davion's. Before the cutoff, only the
                                // target's own list is used.
                                if (useFedComPolitics)
                                {
                                    if (__instance.Override.targetTeam.faction == "Davion")
                                        secondEnemyOption = "Steiner";
                                    else if (__instance.Override.targetTeam.faction == "Steiner")
                                        secondEnemyOption = "Davion";
                                    else if (__instance.Override.targetTeam.faction == "Arc-RoyalDC")
                                    {
                                        enemyToUse = "Steiner";
                                        secondEnemyOption = "Davion";
                                    }
                                }
                                
                                DateTime base_for_unit_choice = new DateTime(0);
                                List<String> factions = new List<string>();
                                if (UnitSettings.MercenariesAllegiance.Keys.Contains(enemyToUse))
                                {
                                    // Resetting to MinValue starts the latest-date search for this
                                    // allegiance afresh.
                                    base_for_unit_choice = DateTime.MinValue;
                                    // The same rule as elsewhere: take the latest date key that is
                                    // not after the current date.
                                    foreach (DateTime timepiece in UnitSettings.MercenariesAllegiance[enemyToUse].Keys)
                                    {
                                        if (simGame.CurrentDate >= timepiece && timepiece > base_for_unit_choice)
                                            base_for_unit_choice = timepiece;
                                    }
                                    if (UnitSettings.MercenariesAllegiance[enemyToUse].ContainsKey(base_for_unit_choice))
                                    {
                                        // The Contains check keeps a mercenary listed under both
                                        // allegiances from appearing twice, which would double its
                                        // chance of being picked.
                                        foreach (string mercenary in UnitSettings.MercenariesAllegiance[enemyToUse][base_for_unit_choice])
                                        {
                                            if (!factions.Contains(mercenary))
                                            {
                                                factions.Add(mercenary);
                                            }
                                        }
                                    }
                                }
                                // The second allegiance is merged into the same list with the same
                                // duplicate check, so both sides' mercenaries compete equally.
                                if (secondEnemyOption != "")
                                {
                                    if (UnitSettings.MercenariesAllegiance.Keys.Contains(secondEnemyOption))
                                    {
                                        base_for_unit_choice = DateTime.MinValue;
                                        foreach (DateTime timepiece in UnitSettings.MercenariesAllegiance[secondEnemyOption].Keys)
                                        {
                                            if (simGame.CurrentDate >= timepiece && timepiece > base_for_unit_choice)
                                                base_for_unit_choice = timepiece;
                                        }
                                        if (UnitSettings.MercenariesAllegiance[secondEnemyOption].ContainsKey(base_for_unit_choice))
                                        {
                                            foreach (string mercenary in UnitSettings.MercenariesAllegiance[secondEnemyOption][base_for_unit_choice])
                                            {
                                                if (!factions.Contains(mercenary))
                                                {
                                                    factions.Add(mercenary);
                                                }
                                            }
                                        }
                                    }
                                }
                                // With no candidates, or none that pass the difficulty filter, the
                                // target keeps its original faction.
                                if(factions.Count > 0)
                                {
                                    string unitToUse = GetUnitByRules(factions, __instance.Override.finalDifficulty);

                                    if (unitToUse != "")
                                    {
                                        __instance.Override.targetTeam.faction = unitToUse;

                                        if (UnitSettings.UnitLogging)
                                            Logger.Log("Mercenary Team changed to: " + __instance.Override.targetTeam.faction);
                                    }
                                }
                                           
                            }
                            else
                            {
                                //Choose Enemies
                                Dictionary<string, List<string>> system_units_at_play = new Dictionary<string, List<string>>();

                                Dictionary<string, List<string>> neighbouring_system_units_at_play = new Dictionary<string, List<string>>();

                                #region first add possible planet units as the willscape

                                // Local units use the latest date key, as in the system view.
                                // Names equal to their group key are dropped, and a group whose
                                // list ends up empty gets no entry at all.
                                if (UnitSettings.UnitsOnPlanets.ContainsKey(simGame.CurSystem.ID))
                                {
                                    DateTime base_for_unit_choice = new DateTime(0);
                                    foreach (DateTime timepiece in UnitSettings.UnitsOnPlanets[simGame.CurSystem.ID].Keys)
                                    {
                                        if (simGame.CurrentDate >= timepiece && timepiece > base_for_unit_choice)
                                            base_for_unit_choice = timepiece;
                                    }
                                    if (UnitSettings.UnitsOnPlanets[simGame.CurSystem.ID].ContainsKey(base_for_unit_choice))
                                    {
                                        // The map starts empty and the keys of one dictionary are
                                        // unique, so Add cannot hit an existing key in this loop.
                                        List<string> additional_units = new List<string>();
                                        foreach (string corp in UnitSettings.UnitsOnPlanets[simGame.CurSystem.ID][base_for_unit_choice].Keys)
                                        {
                                            additional_units = new List<string>();
                                            foreach (string unit in UnitSettings.UnitsOnPlanets[simGame.CurSystem.ID][base_for_unit_choice][corp])
                                            {
                                                if (unit != corp)
                                                {
                                                    additional_units.Add(unit);
                                                }
                                            }
                                            if (additional_units.Count > 0)
                                                system_units_at_play.Add(corp, additional_units);
                                        }
                                    }
                                }
                                //Whenever you have to stop attacking the planet for FedCom Vanilla, and another faction takes over the fight.
                                if (UnitSettings.UnitsOnlyOnThisPlanet.ContainsKey(simGame.CurSystem.ID))
                                {
                                    // Planet-only units are read by the same date rule. Groups
                                    // already present are merged with Union; new groups are added
                                    // only when their list is not empty.
                                    DateTime base_for_unit_choice = new DateTime(0);
                                    foreach (DateTime timepiece in UnitSettings.UnitsOnlyOnThisPlanet[simGame.CurSystem.ID].Keys)
                                    {
                                        if (simGame.CurrentDate >= timepiece && timepiece > base_for_unit_choice)
                                            base_for_unit_choice = timepiece;
                                    }
                                    if (UnitSettings.UnitsOnlyOnThisPlanet[simGame.CurSystem.ID].ContainsKey(base_for_unit_choice))
                                    {
                                        List<string> additional_units = new List<string>();
                                        foreach (string corp in UnitSettings.UnitsOnlyOnThisPlanet[simGame.CurSystem.ID][base_for_unit_choice].Keys)
                                        {
                                            additional_units = new List<string>();
                                            foreach (string unit in UnitSettings.UnitsOnlyOnThisPlanet[simGame.CurSystem.ID][base_for_unit_choice][corp])
                                            {
                                                if (unit != corp)
                                                {
                                                    additional_units.Add(unit);
                                                }
                                            }
                                            if (system_units_at_play.ContainsKey(corp))
                                            {
                                                // Union keeps the first list's order and drops
                                                // duplicates. For example, [A, B] union [B, C] gives
                                                // [A, B, C].
                                                system_units_at_play[corp] = system_units_at_play[corp].Union(additional_units).ToList();
                                            }
                                            else
                                            {
                                                if (additional_units.Count > 0)
                                                    system_units_at_play.Add(corp, additional_units);
                                            }
                                        }
                                    }
                                }

                                #endregion

                                #region now check neighbour systems

                                // Collects units from every neighbour, skipping the Locals group,
                                // and merges groups across systems with Union. An empty neighbour
                                // list leaves this map empty.
                                foreach (StarSystem neighbour_system in neighborSystemList)
                                {
                                    if (UnitSettings.UnitsOnPlanets.ContainsKey(neighbour_system.ID))
                                    {
                                        DateTime base_for_unit_choice = new DateTime(0);
                                        foreach (DateTime timepiece in UnitSettings.UnitsOnPlanets[neighbour_system.ID].Keys)
                                        {
                                            if (simGame.CurrentDate >= timepiece && timepiece > base_for_unit_choice)
                                                base_for_unit_choice = timepiece;
                                        }
                                        if (UnitSettings.UnitsOnPlanets[neighbour_system.ID].ContainsKey(base_for_unit_choice))
                                        {
                                            List<string> additional_units = new List<string>();
                                            foreach (string corp in UnitSettings.UnitsOnPlanets[neighbour_system.ID][base_for_unit_choice].Keys)
                                            {
                                                // Locals groups stay local: they are never taken
                                                // from a neighbouring system.
                                                if (corp != "Locals")
                                                {
                                                    additional_units = new List<string>();
                                                    foreach (string unit in UnitSettings.UnitsOnPlanets[neighbour_system.ID][base_for_unit_choice][corp])
                                                    {
                                                        if (unit != corp)
                                                        {
                                                            additional_units.Add(unit);
                                                        }
                                                    }
                                                    if (neighbouring_system_units_at_play.ContainsKey(corp))
                                                    {
                                                        neighbouring_system_units_at_play[corp] = neighbouring_system_units_at_play[corp].Union(additional_units).ToList();
                                                    }
                                                    else
                                                    {
                                                        // As with local units, an empty group is never
                                                        // added. A group already present is still replaced
                                                        // by the union, even when nothing new is added.
                                                        if (additional_units.Count > 0)
                                                            neighbouring_system_units_at_play.Add(corp, additional_units);
                                                    }
                                                }
                                                
                                            }
                                        }
                                    }
                                }

                                #endregion

                                //Put it all together - as FW vanilla doesn't have milita one
                                if (!system_units_at_play.ContainsKey("FedCom"))
                                {
                                    // Builds a FedCom group when none exists, from Steiner's units
                                    // followed by Davion's units not already listed. Team names
                                    // become FedCom only under the combined-side rule, so the
                                    // group is looked up only then, though it is built every time.
                                    List<string> additional_units = new List<string>();
                                    if(system_units_at_play.ContainsKey("Steiner"))
                                    {
                                        foreach (string unit in system_units_at_play["Steiner"])
                                        {
                                            additional_units.Add(unit);
                                        }
                                    }
                                    if (system_units_at_play.ContainsKey("Davion"))
                                    {
                                        foreach (string unit in system_units_at_play["Davion"])
                                        {
                                            if (!additional_units.Contains(unit))
                                                additional_units.Add(unit);
                                        }
                                    }
                                    if (additional_units.Count > 0)
                                        system_units_at_play.Add("FedCom", additional_units);
                                }

                                // The same FedCom build for the neighbour map. It runs before the
                                // subtraction below, so local FedCom units are also removed from
                                // it.
                                if (!neighbouring_system_units_at_play.ContainsKey("FedCom"))
                                {
                                    List<string> additional_units = new List<string>();
                                    if (neighbouring_system_units_at_play.ContainsKey("Steiner"))
                                    {
                                        foreach (string unit in neighbouring_system_units_at_play["Steiner"])
                                        {
                                            additional_units.Add(unit);
                                        }
                                    }
                                    if (neighbouring_system_units_at_play.ContainsKey("Davion"))
                                    {
                                        foreach (string unit in neighbouring_system_units_at_play["Davion"])
                                        {
                                            if (!additional_units.Contains(unit))
                                                additional_units.Add(unit);
                                        }
                                    }
                                    if (additional_units.Count > 0)
                                        neighbouring_system_units_at_play.Add("FedCom", additional_units);
                                }


                                // Removes from each neighbour group any unit that the same group
                                // already has locally, so no unit can be picked twice through both
                                // maps. Each list's duplicates were removed by Union or Contains,
                                // so one Remove per unit is enough.
                                foreach (string key in system_units_at_play.Keys)
                                {
                                    if (neighbouring_system_units_at_play.ContainsKey(key))
                                    {
                                        foreach (string unit in system_units_at_play[key])
                                        {
                                            if (neighbouring_system_units_at_play[key].Contains(unit))
                                            {
                                                neighbouring_system_units_at_play[key].Remove(unit);
                                            }
                                        }
                                    }
                                }

                                #region Check Aligments

                                // Copies the six team factions into lookup keys. The keys may be
                                // renamed below, while the writes still go to the override's real
                                // fields.
                                string targetTeamToUse = __instance.Override.targetTeam.faction;
                                string hostileToAllTeamToUse = __instance.Override.hostileToAllTeam.faction;
                                string employerTeamToUse = __instance.Override.employerTeam.faction;
                                string targetsAllyTeamToUse = __instance.Override.targetsAllyTeam.faction;
                                string employersAllyTeamToUse = __instance.Override.employersAllyTeam.faction;
                                string neutralToAllTeamToUse = __instance.Override.neutralToAllTeam.faction;

                                // Under the combined-side rule, each role whose faction is
                                // Steiner, Davion or Arc-RoyalDC looks up the FedCom group
                                // instead. An Arc-RoyalDC employer, for example, draws on the
                                // merged FedCom units.
                                if (useFedComPolitics)
                                {
                                    //Replace Steiner...same with Davion
                                    if (targetTeamToUse == "Steiner" || targetTeamToUse == "Davion"
                                        || targetTeamToUse == "Arc-RoyalDC")
                                        targetTeamToUse = "FedCom";
                                    if (hostileToAllTeamToUse == "Steiner" || hostileToAllTeamToUse == "Davion"
                                        || hostileToAllTeamToUse == "Arc-RoyalDC")
                                        hostileToAllTeamToUse = "FedCom";
                                    if (employerTeamToUse == "Steiner" || employerTeamToUse == "Davion"
                                        || employerTeamToUse == "Arc-RoyalDC")
                                        employerTeamToUse = "FedCom";
                                    if (targetsAllyTeamToUse == "Steiner" || targetsAllyTeamToUse == "Davion"
                                        || targetsAllyTeamToUse == "Arc-RoyalDC")
                                        targetsAllyTeamToUse = "FedCom";
                                    if (employersAllyTeamToUse == "Steiner" || employersAllyTeamToUse == "Davion"
                                        || employersAllyTeamToUse == "Arc-RoyalDC")
                                        employersAllyTeamToUse = "FedCom";
                                    if (neutralToAllTeamToUse == "Steiner" || neutralToAllTeamToUse == "Davion"
                                        || neutralToAllTeamToUse == "Arc-RoyalDC")
                                        neutralToAllTeamToUse = "FedCom";

                                }

                                // Each role tries the local map first and the neighbour map
                                // second. A picked unit is removed from its list, so a later role
                                // keyed to the same faction cannot get it again. Roles are handled
                                // in order: target, hostile, employer, target's ally, employer's
                                // ally, neutral.
                                bool has_changed_unit = false;
                                bool neighbour_changed = false;
                                string unitToUse;
                                if (system_units_at_play.Keys.Contains(targetTeamToUse) && system_units_at_play[targetTeamToUse].Count > 0)
                                {
                                    // If the difficulty filter rejects every local unit, the
                                    // result is empty and the flag stays false, so the neighbour
                                    // map is tried next.
                                    unitToUse = GetUnitByRules(system_units_at_play[targetTeamToUse], __instance.Override.finalDifficulty);
                                    if (unitToUse != "")
                                    {
                                        __instance.Override.targetTeam.faction = unitToUse;

                                        if (UnitSettings.UnitLogging)
                                            Logger.Log("targetTeam changed to: " + __instance.Override.targetTeam.faction);

                                        // For example, if target and target's ally are both keyed
                                        // to a group with local [U1, U2] and the target gets U1,
                                        // the ally can only get U2.
                                        system_units_at_play[targetTeamToUse].Remove(unitToUse);

                                        has_changed_unit = true;
                                    }
                                }
                                if (!has_changed_unit && neighbouring_system_units_at_play.Keys.Contains(targetTeamToUse) && neighbouring_system_units_at_play[targetTeamToUse].Count > 0)
                                {
                                    unitToUse = GetUnitByRules(neighbouring_system_units_at_play[targetTeamToUse], __instance.Override.finalDifficulty);
                                    if (unitToUse != "")
                                    {
                                        __instance.Override.targetTeam.faction = unitToUse;

                                        if (UnitSettings.UnitLogging)
                                            Logger.Log("targetTeam changed to neighbour unit: " + __instance.Override.targetTeam.faction);

                                        neighbouring_system_units_at_play[targetTeamToUse].Remove(unitToUse);
                                        neighbour_changed = true;
                                    }
                                }
                                // Fallback when no unit was placed. If the target's faction, as it
                                // stands on the override, is the system owner, it becomes that
                                // owner's militia. Steiner and Arc-RoyalDC both map to
                                // SteinerMilitia, and owners not listed keep their faction.
                                if(!has_changed_unit && !neighbour_changed)
                                {
                                    if (simGame.CurSystem.OwnerValue.Name == __instance.Override.targetTeam.faction)
                                    {
                                        switch (simGame.CurSystem.OwnerValue.Name)
                                        {
                                            case "Davion":
                                                __instance.Override.targetTeam.faction = "DavionMilitia";
                                                break;
                                            case "Kurita":
                                                __instance.Override.targetTeam.faction = "KuritaMilitia";
                                                break;
                                            case "Liao":
                                                __instance.Override.targetTeam.faction = "LiaoMilitia";
                                                break;
                                            case "Marik":
                                                __instance.Override.targetTeam.faction = "MarikMilitia";
                                                break;
                                            case "Steiner":
                                            case "Arc-RoyalDC":
                                                __instance.Override.targetTeam.faction = "SteinerMilitia";
                                                break;
                                            case "Rasalhague":
                                                __instance.Override.targetTeam.faction = "RasalhagueMilitia";
                                                break;
                                            case "Ives":
                                                __instance.Override.targetTeam.faction = "IvesMilitia";
                                                break;
                                        }
                                    }
                                }

                                // The flag is reset so the hostile role's neighbour fallback
                                // depends only on its own local pick.
                                has_changed_unit = false;
                                if (system_units_at_play.Keys.Contains(hostileToAllTeamToUse) && system_units_at_play[hostileToAllTeamToUse].Count > 0)
                                {
                                    unitToUse = GetUnitByRules(system_units_at_play[hostileToAllTeamToUse], __instance.Override.finalDifficulty);
                                    if (unitToUse != "")
                                    {
                                        __instance.Override.hostileToAllTeam.faction = unitToUse;

                                        if (UnitSettings.UnitLogging)
                                            Logger.Log("hostileToAllTeam changed to: " + __instance.Override.hostileToAllTeam.faction);

                                        system_units_at_play[hostileToAllTeamToUse].Remove(unitToUse);
                                        
                                        has_changed_unit = true;
                                    }
                                }
                                // No neighbour flag is kept past this point, because only the
                                // target role has a militia fallback.
                                if(!has_changed_unit && neighbouring_system_units_at_play.Keys.Contains(hostileToAllTeamToUse) && neighbouring_system_units_at_play[hostileToAllTeamToUse].Count > 0)
                                {
                                    unitToUse = GetUnitByRules(neighbouring_system_units_at_play[hostileToAllTeamToUse], __instance.Override.finalDifficulty);
                                    if (unitToUse != "")
                                    {
                                        __instance.Override.hostileToAllTeam.faction = unitToUse;

                                        if (UnitSettings.UnitLogging)
                                            Logger.Log("hostileToAllTeam changed to neighbour unit: " + __instance.Override.hostileToAllTeam.faction);

                                        neighbouring_system_units_at_play[hostileToAllTeamToUse].Remove(unitToUse);
                                    }
                                }

                                // The employer is changed only for mission IDs listed in
                                // MissionsToUseUnitsForEmployer; all other contracts keep their
                                // employer.
                                if(UnitSettings.MissionsToUseUnitsForEmployer.Contains(__instance.Override.ID))
                                {
                                    has_changed_unit = false;
                                    if (system_units_at_play.Keys.Contains(employerTeamToUse) && system_units_at_play[employerTeamToUse].Count > 0)
                                    {
                                        unitToUse = GetUnitByRules(system_units_at_play[employerTeamToUse], __instance.Override.finalDifficulty);
                                        if (unitToUse != "")
                                        {
                                            __instance.Override.employerTeam.faction = unitToUse;

                                            if (UnitSettings.UnitLogging)
                                                Logger.Log("employerTeam changed to: " + __instance.Override.employerTeam.faction);

                                            system_units_at_play[employerTeamToUse].Remove(unitToUse);

                                            has_changed_unit = true;
                                        }
                                    }
                                    if (!has_changed_unit && neighbouring_system_units_at_play.Keys.Contains(employerTeamToUse) && neighbouring_system_units_at_play[employerTeamToUse].Count > 0)
                                    {
                                        unitToUse = GetUnitByRules(neighbouring_system_units_at_play[employerTeamToUse], __instance.Override.finalDifficulty);
                                        if (unitToUse != "")
                                        {
                                            __instance.Override.employerTeam.faction = unitToUse;

                                            if (UnitSettings.UnitLogging)
                                                Logger.Log("employerTeam changed to neighbour unit: " + __instance.Override.employerTeam.faction);

                                            neighbouring_system_units_at_play[employerTeamToUse].Remove(unitToUse);
                                        }
                                    }
                                }

                                

                                // The target's ally picks after the target and hostile roles, so
                                // units they took are no longer in the lists.
                                has_changed_unit = false;
                                if (system_units_at_play.Keys.Contains(targetsAllyTeamToUse) && system_units_at_play[targetsAllyTeamToUse].Count > 0)
                                {
                                    unitToUse = GetUnitByRules(system_units_at_play[targetsAllyTeamToUse], __instance.Override.finalDifficulty);
                                    if (unitToUse != "")
                                    {
                                        __instance.Override.targetsAllyTeam.faction = unitToUse;

                                        if (UnitSettings.UnitLogging)
                                            Logger.Log("targetsAllyTeam changed to: " + __instance.Override.targetsAllyTeam.faction);

                                        system_units_at_play[targetsAllyTeamToUse].Remove(unitToUse);

                                        has_changed_unit = true;
                                    }
                                }
                                if (!has_changed_unit && neighbouring_system_units_at_play.Keys.Contains(targetsAllyTeamToUse) && neighbouring_system_units_at_play[targetsAllyTeamToUse].Count > 0)
                                {
                                    unitToUse = GetUnitByRules(neighbouring_system_units_at_play[targetsAllyTeamToUse], __instance.Override.finalDifficulty);
                                    if (unitToUse != "")
                                    {
                                        __instance.Override.targetsAllyTeam.faction = unitToUse;

                                        if (UnitSettings.UnitLogging)
                                            Logger.Log("targetsAllyTeam changed to neighbour unit: " + __instance.Override.targetsAllyTeam.faction);

                                        neighbouring_system_units_at_play[targetsAllyTeamToUse].Remove(unitToUse);
                                    }
                                }

                                // The employer's ally uses the same local-then-neighbour order,
                                // from whatever remains after the earlier roles.
                                has_changed_unit = false;
                                if (system_units_at_play.Keys.Contains(employersAllyTeamToUse) && system_units_at_play[employersAllyTeamToUse].Count > 0)
                                {
                                    unitToUse = GetUnitByRules(system_units_at_play[employersAllyTeamToUse], __instance.Override.finalDifficulty);
                                    if (unitToUse != "")
                                    {
                                        __instance.Override.employersAllyTeam.faction = unitToUse;

                                        if (UnitSettings.UnitLogging)
                                            Logger.Log("employerAllyTeam changed to: " + __instance.Override.employersAllyTeam.faction);

                                        system_units_at_play[employersAllyTeamToUse].Remove(unitToUse);

                                        has_changed_unit = true;
                                    }
                                }
                                if (!has_changed_unit && neighbouring_system_units_at_play.Keys.Contains(employersAllyTeamToUse) && neighbouring_system_units_at_play[employersAllyTeamToUse].Count > 0)
                                {
                                    unitToUse = GetUnitByRules(neighbouring_system_units_at_play[employersAllyTeamToUse], __instance.Override.finalDifficulty);
                                    if (unitToUse != "")
                                    {
                                        __instance.Override.employersAllyTeam.faction = unitToUse;

                                        if (UnitSettings.UnitLogging)
                                            Logger.Log("employerAllyTeam changed to neighbour unit: " + __instance.Override.employersAllyTeam.faction);

                                        neighbouring_system_units_at_play[employersAllyTeamToUse].Remove(unitToUse);
                                    }
                                }

                                // The neutral role picks last and gets whatever units the other
                                // five roles left.
                                has_changed_unit = false;
                                if (system_units_at_play.Keys.Contains(neutralToAllTeamToUse) && system_units_at_play[neutralToAllTeamToUse].Count > 0)
                                {
                                    unitToUse = GetUnitByRules(system_units_at_play[neutralToAllTeamToUse], __instance.Override.finalDifficulty);
                                    if (unitToUse != "")
                                    {
                                        __instance.Override.neutralToAllTeam.faction = unitToUse;

                                        if (UnitSettings.UnitLogging)
                                            Logger.Log("neutralToAllTeam changed to: " + __instance.Override.neutralToAllTeam.faction);

                                        system_units_at_play[neutralToAllTeamToUse].Remove(unitToUse);

                                        has_changed_unit = true;
                                    }
                                }
                                if (!has_changed_unit && neighbouring_system_units_at_play.Keys.Contains(neutralToAllTeamToUse) && neighbouring_system_units_at_play[neutralToAllTeamToUse].Count > 0)
                                {
                                    unitToUse = GetUnitByRules(neighbouring_system_units_at_play[neutralToAllTeamToUse], __instance.Override.finalDifficulty);
                                    if (unitToUse != "")
                                    {
                                        __instance.Override.neutralToAllTeam.faction = unitToUse;

                                        if (UnitSettings.UnitLogging)
                                            Logger.Log("neutralToAllTeam changed to neighbour unit: " + __instance.Override.neutralToAllTeam.faction);

                                        neighbouring_system_units_at_play[neutralToAllTeamToUse].Remove(unitToUse);
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure partway through leaves any roles changed so far as they are; later
                    // roles keep their factions.
                    Logger.Error(e);
                }
                // Runs on every path, including skipped contracts and exceptions, so the next
                // contract starts with an empty neighbour list.
                neighborSystemList.Clear();
                // Dropping the cache makes the next UnitSettings access reload the file, which
                // picks up any edits made between contracts.
                settings = null;
            }
        }

        #endregion
        #region Days Of Blood - Wolf's Dragoons

        /// <summary>
        /// Before a contract is prepared, this prefix may make the configured dragoons faction the
        /// employer. It also replaces the generic AurigaPirates placeholder in every role with a
        /// pirate faction chosen for the system.
        /// </summary>
        [HarmonyPatch(typeof(SimGameState), "PrepContract")]
        public static class SimGameState_PrepContract
        {
            /// <summary>
            /// Every faction role is a ref parameter, so assigning to it changes the value the
            /// original PrepContract receives.
            /// </summary>
            public static void Prefix(SimGameState __instance, Contract contract, ref FactionValue employer, ref FactionValue employersAlly, ref FactionValue target, ref FactionValue targetsAlly, ref FactionValue NeutralToAll, ref FactionValue HostileToAll, StarSystem system)
            {
                // Listed missions always get this employer. Missions in the low-chance list get it
                // with probability WDragoonsChance; a value of 0.25, for example, gives about one
                // contract in four.
                if (UnitSettings.MissionsWDragoons.Contains(contract.Override.ID))
                    employer = __instance.DataManager.Factions.Get("faction_WolfsDragoons").FactionValue;
                else if (UnitSettings.MissionsWDragoonsLowChance.Contains(contract.Override.ID))
                {
                    if (UnityEngine.Random.Range(0.0f, 1.0f) < UnitSettings.WDragoonsChance)
                    {
                        employer = __instance.DataManager.Factions.Get("faction_WolfsDragoons").FactionValue;
                    }
                }

                // The pirate replacement is worked out on every call, even when no role uses
                // pirates. ChaosMarch systems use PiratesMarch; all others use the name
                // PirateHelper.GetClosestPirate returns for the system's x and y position.
                string overrideFaction;
                if (system.OwnerValue.Name == "ChaosMarch")
                    overrideFaction = "PiratesMarch";
                else
                    overrideFaction = PirateHelper.GetClosestPirate(system.Def.Position.x, system.Def.Position.y, true);

                // Each of the six roles is checked on its own, so every role that is
                // AuriganPirates gets the same replacement. The employer check sees the dragoons
                // faction if it was set above.
                if (employer.Name == "AuriganPirates")
                {
                    employer = FactionEnumeration.GetFactionByName(overrideFaction);
                }
                // The target is replaced the same way as the employer, with the same pirate
                // faction chosen for this system.
                if (target.Name == "AuriganPirates")
                {
                    target = FactionEnumeration.GetFactionByName(overrideFaction);
                }
                // The hostile role gets the same replacement, so a contract's pirate roles all
                // share one faction.
                if (HostileToAll.Name == "AuriganPirates")
                {
                    HostileToAll = FactionEnumeration.GetFactionByName(overrideFaction);
                }
                // The target's ally is replaced by the same rule.
                if (targetsAlly.Name == "AuriganPirates")
                {
                    targetsAlly = FactionEnumeration.GetFactionByName(overrideFaction);
                }
                // The employer's ally is replaced by the same rule.
                if (employersAlly.Name == "AuriganPirates")
                {
                    employersAlly = FactionEnumeration.GetFactionByName(overrideFaction);
                }
                // The neutral role is checked last. This and every earlier replacement goes back
                // to PrepContract through the ref parameters.
                if (NeutralToAll.Name == "AuriganPirates")
                {
                    NeutralToAll = FactionEnumeration.GetFactionByName(overrideFaction);
                }

            }
        }

        #endregion
    }
}
