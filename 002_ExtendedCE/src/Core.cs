/*
 * Serves as the mod's entry point. Init reads the settings JSON, forces some settings to depend on
 * others, and then installs Harmony patches: some always, and others only when the matching
 * settings turn them on. FinishedLoading looks through the loaded assemblies for
 * CustomAmmoCategories' registerModifier and uses it to register two to-hit modifiers.
 * registerCACModifier does nothing until that lookup has succeeded, so it depends on
 * FinishedLoading running first. Static fields hold the settings and the biome and condition
 * values shared with other code. A nested patch queues SVG icon loads each time a combat game
 * state initialises.
 */
using BattleTech;
using BattleTech.UI;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using BattleTech.Data;
using Newtonsoft.Json;
using static Extended_CE.Logger;
using Extended_CE.Functionality;
using static Extended_CE.BTComponents;
using Extended_CE.NewTech;
using BattleTech.UI.Tooltips;
using Extended_CE.HitChance;
using System.IO;
using Extended_CE.NewTech.Streaks;

namespace Extended_CE
{
    /// <summary>
    /// Every member is static. Settings stays null until Init assigns it, so UsingComponents and
    /// UsingTTWeaponRanges throw a NullReferenceException if they are called before Init.
    /// </summary>
    public static class Core
    {
        /// <summary>
        /// Stays null until FinishedLoading finds a public static registerModifier. While it is
        /// null, registerCACModifier returns without registering anything.
        /// </summary>
        private static MethodInfo ToHitModifiersHelper_registerModifier = null;
        /// <summary>
        /// These condition fields are internal static so other classes can read and write them;
        /// nothing in this class assigns them.
        /// </summary>
        internal static Biome.BIOMESKIN CurrentBiome;
        internal static WindValue CurrentWind;
        internal static HumidityValue CurrentHumidity;
        internal static FogValue CurrentFog;
        internal static DustyValue CurrentDust;
        internal static RainValue CurrentRain;
        internal static LightValue CurrentLight;
        /// <summary>
        /// Assigned once in Init, either from the JSON or from a default instance, so it is
        /// non-null once Init has returned normally.
        /// </summary>
        internal static ModSettings Settings;


        /// <summary>
        /// Takes the mod directory and the raw settings JSON. PatchAll runs before the settings are
        /// read, so the attribute-marked classes such as CombatGameState_Init_Patch are installed
        /// whatever the settings say. The conditional patches below are applied by hand, which lets
        /// them be skipped.
        /// </summary>
        public static void Init(string modDir, string settings)
        {
            // This id tags every patch that this Harmony instance applies, both through PatchAll
            // and through the explicit Patch calls below.
            var harmony = new Harmony("BEX.BattleTech.Extended_CE");
            harmony.PatchAll(Assembly.GetExecutingAssembly());


            // read settings
            Exception settingsError = null;
            try
            {
                // If the JSON is the literal null, the result is null and the modDirectory
                // assignment throws. The catch then falls back to default settings, as it does for
                // malformed JSON, and the error is logged once the log is emptied below.
                Settings = JsonConvert.DeserializeObject<ModSettings>(settings);
                Settings.modDirectory = modDir;
            }
            catch (Exception e)
            {
                // The default instance is used so that every flag read below has a value.
                // modDirectory is set again because a freshly constructed object has not received
                // it.
                Settings = new ModSettings();
                Settings.modDirectory = modDir;
                settingsError = e;
            }

            // Turns role bonuses off whenever run movement rules are off, overriding the JSON. For
            // example, RoleBonusesMechs true with UsingRunMovementRules false ends up false.
            if (Settings.UsingRunMovementRules == false)
            {
                Settings.RoleBonusesMechs = false;
                Settings.RoleBonusesVehicles = false;
            }

            // Applied unconditionally as a postfix, so CombatGameConstants.FromJSON is patched in
            // every configuration.
            var Core_CGC = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(TTGrognard.CombatGameConstants_FromJSON), nameof(TTGrognard.CombatGameConstants_FromJSON.Postfix)));
            harmony.Patch(AccessTools.DeclaredMethod(typeof(CombatGameConstants), nameof(CombatGameConstants.FromJSON)), null, Core_CGC);
            // TerrainToHitMods
            if (Settings.ToHitHeightModifierMinusCap <= 0 || Settings.ToHitHeightModifierPlusCap >= 0)
            {
                // The patch is applied when the minus cap is zero or below, or when the plus cap
                // is zero or above. Since either test is enough, caps of -2 and 3 patch, and so do
                // caps of 1 and 3. Only a positive minus cap together with a negative plus cap,
                // such as 1 and -1, leaves GetHeightModifier unpatched.
                var Core_hLOF = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(TacticalGameChanges.ToHit_GetHeightModifier), nameof(TacticalGameChanges.ToHit_GetHeightModifier.Postfix)));
                harmony.Patch(AccessTools.DeclaredMethod(typeof(ToHit), nameof(ToHit.GetHeightModifier)), null, Core_hLOF);
            }
            // Evasive Enhancement
            if (Settings.UseEvasiveRework)
            {
                // Three postfixes are installed together: one on the target speed to-hit modifier
                // and two on HUD refreshes that show evasive information.
                var Core_RTSM = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(EvasiveRework), nameof(EvasiveRework.ToHit_GetTargetSpeedModifier)));
                var Core_RIPF = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(EvasiveRework), nameof(EvasiveRework.CombatHUDActorNameDisplay_RefreshInfo_Postfix)));
                var Core_ER = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(EvasiveRework), nameof(EvasiveRework.CombatHUDActorInfo_RefreshEvasiveDisplay_Postfix)));
                harmony.Patch(AccessTools.DeclaredMethod(typeof(ToHit), nameof(ToHit.GetTargetSpeedModifier)), null, Core_RTSM);
                // The Type array selects the RefreshInfo overload whose only parameter is a
                // VisibilityLevel.
                harmony.Patch(AccessTools.DeclaredMethod(typeof(CombatHUDActorNameDisplay), nameof(CombatHUDActorNameDisplay.RefreshInfo), new Type[] { typeof(VisibilityLevel) }), null, Core_RIPF);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(CombatHUDActorInfo), nameof(CombatHUDActorInfo.RefreshEvasiveDisplay)), null, Core_ER);
            }


            // Disabling this will disable all weighted to-hit rolls
            if (Settings.WeightedToHitRolls == false)
            {
                // The postfix is added only when weighted rolls are off. With the setting true,
                // GetCorrectedRoll is left unpatched.
                var Core_AD_GCR = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(TTWeaponRanges.AttackDirectorAttackSequence_GetCorrectedRoll), nameof(TTWeaponRanges.AttackDirectorAttackSequence_GetCorrectedRoll.Postfix)));
                harmony.Patch(AccessTools.DeclaredMethod(typeof(BattleTech.AttackDirector.AttackSequence), nameof(BattleTech.AttackDirector.AttackSequence.GetCorrectedRoll)), null, Core_AD_GCR);
            }

            // CAC/CC stuff
            if (Settings.RunningWithCustomBundle == false)
            {
                // This whole block runs only when RunningWithCustomBundle is false. A Patch call
                // given a single HarmonyMethod installs it as a prefix, as happens here.
                var Core_CHUDWS_UTTF = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(CombatHUDWeaponSlot_UpdateToolTipsFiring), nameof(CombatHUDWeaponSlot_UpdateToolTipsFiring.CombatHUDWeaponSlot_UpdateToolTipsFiring_Prefix)));
                harmony.Patch(AccessTools.DeclaredMethod(typeof(CombatHUDWeaponSlot), nameof(CombatHUDWeaponSlot.UpdateToolTipsFiring)), Core_CHUDWS_UTTF);
                // ATM-AMS Streak Launch
                var Core_MLE_AMC = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(MissileLauncherEffect_AllMissilesComplete), nameof(MissileLauncherEffect_AllMissilesComplete.Postfix)));
                // The streak launch group wraps LaunchMissile and GetIndividualHits with prefixes
                // and AllMissilesComplete with a postfix, so the prefix state is in place before a
                // launch resolves.
                var Core_MLE_LM = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(MissileLauncherEffect_LaunchMissile), nameof(MissileLauncherEffect_LaunchMissile.Prefix)));
                var Core_AD_GIH = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(AttackDirectorAttackSequence_GetIndividualHits), nameof(AttackDirectorAttackSequence_GetIndividualHits.Prefix)));
                harmony.Patch(AccessTools.DeclaredMethod(typeof(MissileLauncherEffect), nameof(MissileLauncherEffect.AllMissilesComplete)), null, Core_MLE_AMC);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(MissileLauncherEffect), nameof(MissileLauncherEffect.LaunchMissile)), Core_MLE_LM, null);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(BattleTech.AttackDirector.AttackSequence), nameof(BattleTech.AttackDirector.AttackSequence.GetIndividualHits)), Core_AD_GIH, null);
                // HitChance stuff
                var Core_TT_GUC = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(ToHit_GetUMChance), nameof(ToHit_GetUMChance.Prefix)));
                harmony.Patch(AccessTools.DeclaredMethod(typeof(ToHit), nameof(ToHit.GetUMChance)), Core_TT_GUC);
                // A postfix on Mech.OnActivationEnd runs after each mech's activation finishes,
                // alongside the GetUMChance prefix installed above.
                var Core_Mech_OAE = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(Mech_OnActivationEnd), nameof(Mech_OnActivationEnd.Postfix)));
                harmony.Patch(AccessTools.DeclaredMethod(typeof(Mech), nameof(Mech.OnActivationEnd)), null, Core_Mech_OAE);
                // MnM stuff
                var Core_MnM_Contract_Complete = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(MnMPatches.Contract_CompleteContract_Patch), nameof(MnMPatches.Contract_CompleteContract_Patch.Prefix)));
                var Core_MnM_AttackEval_MakeAttackOrder = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(MnMPatches.AttackEvaluator_MakeAttackOrder_Patch), nameof(MnMPatches.AttackEvaluator_MakeAttackOrder_Patch.Postfix)));
                var Core_MnM_Team_TurnActorProcessActivation = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(MnMPatches.AITeam_TurnActorProcessActivation_Patch), nameof(MnMPatches.AITeam_TurnActorProcessActivation_Patch.Prefix)));
                var Core_MnM_WepSlot_OnPointerUp = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(MnMPatches.CombatHUDWeaponSlot_OnPointerUp_Patch), nameof(MnMPatches.CombatHUDWeaponSlot_OnPointerUp_Patch.Prefix)));
                var Core_MnM_Weapon_AmmoCatVal = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(MnMPatches.Weapon_AmmoCategoryValue_Patch), nameof( MnMPatches.Weapon_AmmoCategoryValue_Patch.Postfix)));
                var Core_MnM_WepSlot_RefreshDisplayedWeapon = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(MnMPatches.CombatHUDWeaponSlot_RefreshDisplayedWeapon_Patch), nameof(MnMPatches.CombatHUDWeaponSlot_RefreshDisplayedWeapon_Patch.Prefix)));
                var Core_MnM_MechVal_ValidateMechAmmo = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(MnMPatches.MechValidationRules_ValidateMechHasAppropriateAmmo_Patch), nameof(MnMPatches.MechValidationRules_ValidateMechHasAppropriateAmmo_Patch.Prefix)));
                var Core_MnM_AmmoBox_DmgComp = new HarmonyMethod(AccessTools.DeclaredMethod(typeof(MnMPatches.AmmunitionBox_DamageComponent_Patch), nameof(MnMPatches.AmmunitionBox_DamageComponent_Patch.Prefix)));
                // Each MnM patch below is installed as a prefix except MakeAttackOrder and the
                // AmmoCategoryValue getter, which get postfixes through the null first argument.
                harmony.Patch(AccessTools.DeclaredMethod(typeof(Contract), nameof(Contract.CompleteContract)), Core_MnM_Contract_Complete);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(AttackEvaluator), nameof(AttackEvaluator.MakeAttackOrder)), null, Core_MnM_AttackEval_MakeAttackOrder);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(AITeam), nameof(AITeam.TurnActorProcessActivation)), Core_MnM_Team_TurnActorProcessActivation);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(BattleTech.UI.CombatHUDWeaponSlot), nameof(BattleTech.UI.CombatHUDWeaponSlot.OnPointerUp)), Core_MnM_WepSlot_OnPointerUp);
                // The property is patched through its getter name, get_AmmoCategoryValue, because
                // nameof yields the property name and not the accessor's name.
                harmony.Patch(AccessTools.DeclaredMethod(typeof(BattleTech.Weapon), "get_AmmoCategoryValue"), null, Core_MnM_Weapon_AmmoCatVal);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(BattleTech.UI.CombatHUDWeaponSlot), nameof(BattleTech.UI.CombatHUDWeaponSlot.RefreshDisplayedWeapon)), Core_MnM_WepSlot_RefreshDisplayedWeapon);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(BattleTech.MechValidationRules), nameof(BattleTech.MechValidationRules.ValidateMechHasAppropriateAmmo)), Core_MnM_MechVal_ValidateMechAmmo);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(BattleTech.AmmunitionBox), nameof(BattleTech.AmmunitionBox.DamageComponent)), Core_MnM_AmmoBox_DmgComp);
            }



            // TABLETOP
            if (Settings.TabletopRulesLoyalMode)
            {
            }
            else if (Settings.TabletopWeapons == true)
            {
                // This branch is reached only when loyal mode is off and TabletopWeapons is true.
                // With loyal mode on, both weapon branches are skipped and GetRangeModifierForDist
                // stays unpatched.
                var weaponRanges = typeof(TTWeaponRanges);

                var Core_WD_FromJSON = new HarmonyMethod(AccessTools.DeclaredMethod(weaponRanges, nameof(TTWeaponRanges.WeaponDef_FromJSON_Postfix)));
                var Core_ABD_FromJSON = new HarmonyMethod(AccessTools.DeclaredMethod(weaponRanges, nameof(TTWeaponRanges.AmmunitionBoxDef_FromJSON_Postfix)));
                var Core_TT_GTHC = new HarmonyMethod(AccessTools.DeclaredMethod(weaponRanges, nameof(TTWeaponRanges.ToHit_GetToHitChance_Postfix)));
                // This branch gives GetRangeModifierForDist a prefix, while the else branch gives
                // it a postfix. At most one of the two is ever installed.
                var Core_TT_GRMFD = new HarmonyMethod(AccessTools.DeclaredMethod(weaponRanges, nameof(TTWeaponRanges.ToHit_GetRangeModifierForDist_Prefix)));
                var Core_CHUWTM_UTS = new HarmonyMethod(AccessTools.DeclaredMethod(weaponRanges, nameof(TTWeaponRanges.CombatHUDWeaponTickMarks_UpdateTicksShown_Prefix)));
                var Core_AA_OAE = new HarmonyMethod(AccessTools.DeclaredMethod(weaponRanges, nameof(TTWeaponRanges.AbstractActor_OnActivationEnd_Postfix)));
                var Core_TT_CHUDADD_RECMD = new HarmonyMethod(AccessTools.DeclaredMethod(weaponRanges, nameof(TTWeaponRanges.CombatHUDActorDetailsDisplay_RefreshECMDisplay_Postfix)));

                // The FromJSON postfixes only affect weapon and ammunition definitions parsed
                // after this point, because Harmony patches only change calls made once they are
                // installed.
                harmony.Patch(AccessTools.DeclaredMethod(typeof(WeaponDef), nameof(WeaponDef.FromJSON)), null, Core_WD_FromJSON);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(AmmunitionBoxDef), nameof(AmmunitionBoxDef.FromJSON)), null, Core_ABD_FromJSON);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(ToHit), nameof(ToHit.GetToHitChance)), null, Core_TT_GTHC);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(ToHit), nameof(ToHit.GetRangeModifierForDist)), Core_TT_GRMFD);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(CombatHUDWeaponTickMarks), nameof(CombatHUDWeaponTickMarks.UpdateTicksShown)), Core_CHUWTM_UTS);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(AbstractActor), nameof(AbstractActor.OnActivationEnd)), null, Core_AA_OAE);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(CombatHUDActorDetailsDisplay), nameof(CombatHUDActorDetailsDisplay.RefreshECMDisplay)), null, Core_TT_CHUDADD_RECMD);
            }
            else
            {
                // This fallback runs when both loyal mode and TabletopWeapons are off. It installs
                // only the range modifier postfix.
                var weaponRanges = typeof(TTWeaponRanges);
                var Core_TT_GRMFD = new HarmonyMethod(AccessTools.DeclaredMethod(weaponRanges, nameof(TTWeaponRanges.ToHit_GetRangeModifierForDist_Postfix)));
                harmony.Patch(AccessTools.DeclaredMethod(typeof(ToHit), nameof(ToHit.GetRangeModifierForDist)), null, Core_TT_GRMFD);
            }




            // This is the same flag that forced role bonuses off above. When it is true, four
            // movement patches are added: two postfixes and two prefixes.
            if (Settings.UsingRunMovementRules)
            {
                var runRules = typeof(RunRules);
                var Core_MSP_DPS = new HarmonyMethod(AccessTools.DeclaredMethod(runRules, nameof(RunRules.MoveStatusPreview_DisplayPreviewStatus_Postfix)));
                var Core_Mech_OSC = new HarmonyMethod(AccessTools.DeclaredMethod(runRules, nameof(RunRules.Mech_OnSprintComplete_PostFix)));
                var Core_Mech_OMC = new HarmonyMethod(AccessTools.DeclaredMethod(runRules, nameof(RunRules.Mech_OnMoveComplete_Prefix)));
                var Core_Mech_GEPR = new HarmonyMethod(AccessTools.DeclaredMethod(runRules, nameof(RunRules.Mech_GetEvasivePipsResult_PreFix)));

                harmony.Patch(AccessTools.DeclaredMethod(typeof(MoveStatusPreview), nameof(MoveStatusPreview.DisplayPreviewStatus)), null, Core_MSP_DPS);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(Mech), nameof(Mech.OnSprintComplete)), null, Core_Mech_OSC);
                // OnMoveComplete and GetEvasivePipsResult get prefixes, so they run before the
                // game's own movement completion and evasive pip calculation.
                harmony.Patch(AccessTools.DeclaredMethod(typeof(Mech), nameof(Mech.OnMoveComplete)), Core_Mech_OMC, null);
                harmony.Patch(AccessTools.DeclaredMethod(typeof(Mech), nameof(Mech.GetEvasivePipsResult)), Core_Mech_GEPR, null);
            }


            Clear();
            // The held exception is reported only after the log has been cleared and all patches
            // are in place. A successful settings read leaves it null and logs nothing.
            if (settingsError != null) Error(settingsError);
        }

        /// <summary>
        /// Forwards to the located registerModifier by reflection, passing id, name, ranged, melee,
        /// modifier and dname in that order. The target must accept exactly that parameter list, or
        /// Invoke throws. dname may be null, as both calls in FinishedLoading pass.
        /// </summary>
        public static void registerCACModifier(string id, string name, bool ranged, bool melee, Func<ToHit, AbstractActor, Weapon, ICombatant, Vector3, Vector3, LineOfFireLevel, MeleeAttackType, bool, float> modifier, Func<ToHit, AbstractActor, Weapon, ICombatant, Vector3, Vector3, LineOfFireLevel, MeleeAttackType, bool, string> dname)
        {
            // Returns quietly when no registerModifier was found, so calls made before
            // FinishedLoading, or without that assembly loaded, register nothing.
            if (ToHitModifiersHelper_registerModifier == null) { return; }
            // The target is null because registerModifier was looked up with BindingFlags.Static.
            ToHitModifiersHelper_registerModifier.Invoke(null, new object[] { id, name, ranged, melee, modifier, dname });

        }

        //ToHitModifiersHelper
        public static void FinishedLoading(List<string> loadOrder)
        {
            //find CustomAmmoCategories registerModifier
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            // Every loaded assembly is checked. When several match and contain the type, the last
            // one sets the field, even to null if it lacks a public static registerModifier.
            foreach (Assembly assembly in assemblies)
            {
#pragma warning disable CS0618 
                // StartsWith on FullName also matches longer assembly names that begin with the
                // same text.
                if (assembly.FullName.StartsWith("CustomAmmoCategories"))
                {
                    // Assembly.GetType returns null rather than throwing when the type is absent,
                    // which is why the null check follows.
                    Type toHitModifiersHelper = assembly.GetType("CustAmmoCategories.ToHitModifiersHelper");
                    if (toHitModifiersHelper != null)
                    {
                        ToHitModifiersHelper_registerModifier = toHitModifiersHelper.GetMethod("registerModifier", BindingFlags.Public | BindingFlags.Static);
                    }
                }
#pragma warning restore CS0618 
            }


            //Arm Effects CAC
            registerCACModifier("ARM EFFECTS", "ARM EFFECTS", true, false, BTComponents.ArmEffectsModifier, null);
            // Both registrations are ranged only (ranged true, melee false) and pass null as the
            // display-name function. They do nothing if the lookup above failed.
            registerCACModifier("ILLUMINATED", "ILLUMINATED", true, false, BTComponents.IlluminatedModifier, null);
        }

        /// <summary>
        /// Fields are always read from ModSettings, whatever object is passed. settings must
        /// therefore be a ModSettings instance for its instance fields to be read.
        /// </summary>
        internal static void PrintObjectFields(object settings, string name)
        {
            Logger.LogDebug($"[START {name}]");
            // Both public static and public instance fields are listed. Static ones yield the same
            // value whatever object is passed.
            var fields = typeof(ModSettings).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.Instance);
            foreach (var field in fields)
            {
                // Strings are enumerable, so they are excluded in order to print as one value
                // instead of character by character. A null field value fails the is test and
                // falls through to the else branch.
                if (field.GetValue(settings) is System.Collections.IEnumerable enumerable && !(field.GetValue(settings) is string))
                {
                    Logger.LogDebug($"{field.Name}");
                    // Each item prints on its own tab-indented line under the field name, and an
                    // empty collection prints the name alone.
                    foreach (var item in enumerable)
                    {
                        Logger.LogDebug($"\t{item}");
                    }
                }
                else
                {
                    // The format specifier -30 left-aligns the field name in a 30-character column
                    // before the colon and value.
                    Logger.LogDebug($"{field.Name, -30}: {field.GetValue(settings)}");
                }
            }
            Logger.LogDebug($"[END {name}]");
        }

        public static bool UsingComponents()
        {
            // True only when TabletopComponents is set and either all modes are allowed or the
            // simulation's Story.MaximumDebt is at least 63. When Simulation is null, ?. yields a
            // null int?, and null >= 63 is false, so outside a simulation only
            // TabletopComponentsAllModes can make the result true.
            return (Settings.TabletopComponents && (
                Settings.TabletopComponentsAllModes ||
                UnityGameInstance.BattleTechGame.Simulation?.Constants.Story.MaximumDebt >= 63));
        }

        public static bool UsingConditions()
        {
            // No setting is consulted, so the result is true in every case.
            return true;
        }

        public static bool UsingTTWeaponRanges()
        {
            // Reads only TabletopWeapons and ignores TabletopRulesLoyalMode. It can therefore
            // return true even when Init skipped the tabletop weapon range patches.
            return Settings.TabletopWeapons;
        }


        /// <summary>
        /// PatchAll in Init installs this class, and Postfix runs after each CombatGameState._Init.
        /// </summary>
        [HarmonyPatch(typeof(BattleTech.CombatGameState), "_Init")]
        internal static class CombatGameState_Init_Patch
        {
            internal static void Postfix()
            {
                // A single load request on the game's DataManager batches all the icon loads
                // below.
                DataManager dataManager = UnityGameInstance.BattleTechGame.DataManager;
                LoadRequest loadRequest = dataManager.CreateLoadRequest(null, false);
                // Sixteen SVG assets are queued by id: eight role icons, four damage icons, two
                // condition icons and two status icons.
                loadRequest.AddLoadRequest<SVGImporter.SVGAsset>(BattleTechResourceType.SVGAsset, "uixSvgIcon_role_ambusher", null, false);
                loadRequest.AddLoadRequest<SVGImporter.SVGAsset>(BattleTechResourceType.SVGAsset, "uixSvgIcon_role_brawler", null, false);
                loadRequest.AddLoadRequest<SVGImporter.SVGAsset>(BattleTechResourceType.SVGAsset, "uixSvgIcon_role_juggernaut", null, false);
                loadRequest.AddLoadRequest<SVGImporter.SVGAsset>(BattleTechResourceType.SVGAsset, "uixSvgIcon_role_missileBoat", null, false);
                loadRequest.AddLoadRequest<SVGImporter.SVGAsset>(BattleTechResourceType.SVGAsset, "uixSvgIcon_role_scout", null, false);
                loadRequest.AddLoadRequest<SVGImporter.SVGAsset>(BattleTechResourceType.SVGAsset, "uixSvgIcon_role_skirmisher", null, false);
                loadRequest.AddLoadRequest<SVGImporter.SVGAsset>(BattleTechResourceType.SVGAsset, "uixSvgIcon_role_sniper", null, false);
                loadRequest.AddLoadRequest<SVGImporter.SVGAsset>(BattleTechResourceType.SVGAsset, "uixSvgIcon_role_striker", null, false);
                loadRequest.AddLoadRequest<SVGImporter.SVGAsset>(BattleTechResourceType.SVGAsset, "uixSvgIcon_damage_engineShielding", null, false);
                loadRequest.AddLoadRequest<SVGImporter.SVGAsset>(BattleTechResourceType.SVGAsset, "uixSvgIcon_damage_handLeft", null, false);
                loadRequest.AddLoadRequest<SVGImporter.SVGAsset>(BattleTechResourceType.SVGAsset, "uixSvgIcon_damage_handRight", null, false);
                loadRequest.AddLoadRequest<SVGImporter.SVGAsset>(BattleTechResourceType.SVGAsset, "uixSvgIcon_damage_motive", null, false);
                loadRequest.AddLoadRequest<SVGImporter.SVGAsset>(BattleTechResourceType.SVGAsset, "uixSvgIcon_condition_night", null, false);
                loadRequest.AddLoadRequest<SVGImporter.SVGAsset>(BattleTechResourceType.SVGAsset, "uixSvgIcon_condition_dawnDusk", null, false);
                loadRequest.AddLoadRequest<SVGImporter.SVGAsset>(BattleTechResourceType.SVGAsset, "uixSvgIcon_status_halfSpeed", null, false);
                loadRequest.AddLoadRequest<SVGImporter.SVGAsset>(BattleTechResourceType.SVGAsset, "uixSvgIcon_status_heatResistant", null, false);
                // The queued requests are only started here, after all sixteen have been added to
                // the same request.
                loadRequest.ProcessRequests(10u);
            }
        }



    } // End
} // End Namespace
