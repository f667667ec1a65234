/*
 * Tests for the Extended_CE mod that start it through Mods.StartExtendedCE, often with setting
 * overrides passed as a lambda over the settings map, and then check the effect on game objects
 * built here by hand. The Mech and Weapon helpers build a bare combat with actors and weapons.
 * MinimumRangeModifier, StartCombatWithScout and BlockPatches each reduce one rule to a single
 * value a test can assert on. Several tests read static state (the unit role store, the to-hit
 * modifier registry, the game's DataManager), and the code clears or replaces that state before
 * reading it.
 */
using BattleTech;
using BattleTech.Data;
using BattleTech.UI;
using CustAmmoCategories;
using Extended_CE.Functionality;
using HarmonyLib;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CoreTests
    {
        /// <summary>
        /// A mech in the combat, piloted with the skills, carrying the tags.
        /// </summary>
        internal static Mech Mech(CombatGameState combat, string uid, int gunnery = 5, int piloting = 5, params string[] tags)
        {
            // The uid doubles as the GUID, and the mech is added to AllActors so combat code that
            // walks the actors, such as the _Init in StartCombatWithScout, sees it; the tags go on
            // MechDef.MechTags, where the role test puts unit_role_scout.
            Mech mech = new Mech { uid = uid, GUID = uid, Combat = combat, pilot = new Pilot { Gunnery = gunnery, Piloting = piloting }, MechDef = new MechDef { MechTags = new HBS.Collections.TagSet(tags) } };
            combat.AllActors.Add(mech);
            return mech;
        }

        /// <summary>
        /// A weapon of the type mounted on the unit at the location, its stats initialised.
        /// </summary>
        internal static Weapon Weapon(AbstractActor parent, WeaponType type, ChassisLocations location = ChassisLocations.CenterTorso, float minRange = 0f, params string[] tags)
        {
            // Ranges are fixed at a maximum of 300 with splits at 100, 200 and 300, so only
            // minRange and the tags vary between tests; the weapon id is the parent uid plus the
            // type, e.g. attacker_Missile.
            WeaponDef def = new WeaponDef { Type = type, MinRange = minRange, MaxRange = 300f, RangeSplit = new[] { 100f, 200f, 300f }, ComponentTags = new HBS.Collections.TagSet(tags) };
            Weapon weapon = new Weapon(parent, parent.Combat, new MechComponentRef { Def = def, MountedLocation = location }, parent.uid + "_" + type);
            weapon.InitStats();
            return weapon;
        }

        private static string LogFile
        {
            get { return Path.Combine(Mods.Folder("Extended_CE"), "Extended_CE.log"); }
        }

        [Fact]
        public void ShippedSettingsStartEmptiesTheLogInThePartFolder()
        {
            // Seeding the log with text means an empty result can only come from the start
            // truncating it, and the file is known to exist.
            File.WriteAllText(LogFile, "an earlier run");
            Mods.StartExtendedCE();
            Assert.Equal("", File.ReadAllText(LogFile));
        }

        /// <summary>
        /// The range modifier, under minimum range, of an extended LRM whose multiplier is 1.
        /// </summary>
        private static float MinimumRangeModifier(float minRange, float dist)
        {
            // A fresh combat on each call, so actors and weapons from earlier calls cannot affect
            // the modifier.
            CombatGameState combat = new CombatGameState();
            Weapon weapon = Weapon(Mech(combat, "attacker"), WeaponType.Missile, minRange: minRange, tags: "component_elrm");
            return combat.ToHit.GetRangeModifierForDist(weapon, dist);
        }

        [Fact]
        public void NullSettingsFallBackToDefaults()
        {
            Mods.StartExtendedCE(settings => { settings["TabletopWeapons"] = false; settings["TTMinimumRangeMetresPerMinus"] = 10; });
            // Removes the patches that the first start installed under this Harmony id, so the
            // patches Init installs next run alone.
            Mods.Unpatch("BEX.BattleTech.Extended_CE");
            // Passing "null" as the settings text should leave defaults in place; the expected 3
            // is the tabletop result, not the 4 that TabletopWeapons false gives in the range test
            // below, so the first start's overrides are gone.
            Extended_CE.Core.Init(Mods.Folder("Extended_CE"), "null");
            // Tabletop weapons with 30 m per point: 60 m inside minimum range is 2 points past the first.
            Assert.Equal(3f, MinimumRangeModifier(90f, 30f));
        }

        private static Mech StartCombatWithScout()
        {
            UnityGameInstance.BattleTechGame.DataManager = new DataManager();
            // Clears roles left by earlier tests, so the caller's ContainsKey check sees only this
            // combat's scout.
            TacticalGameChanges.UnitRoleStore.Clear();
            CombatGameState combat = new CombatGameState();
            Mech scout = Mech(combat, "scout", tags: "unit_role_scout");
            // Runs after the scout is in AllActors, so the combat-start role pass can see its
            // unit_role_scout tag.
            combat._Init();
            return scout;
        }

        [Fact]
        public void RunMovementRulesOffForceRoleBonusesOff()
        {
            Mods.StartExtendedCE();
            Assert.Equal(TacticalGameChanges.UnitRole.Scout, TacticalGameChanges.UnitRoleStore[StartCombatWithScout().uid]);

            // Role bonuses are forced on here, so the empty store shows that turning off run
            // movement rules alone stops roles from being recorded.
            Mods.StartExtendedCE(settings => { settings["UsingRunMovementRules"] = false; settings["RoleBonusesMechs"] = true; });
            Assert.False(TacticalGameChanges.UnitRoleStore.ContainsKey(StartCombatWithScout().uid));
        }

        [Fact]
        public void TabletopSettingsChooseTheRangeModifierPatch()
        {
            // Tabletop weapons: the prefix's points under minimum range.
            Mods.StartExtendedCE();
            Assert.Equal(3f, MinimumRangeModifier(90f, 30f));
            // Without: the game's 0 plus the extended LRM's 4.
            Mods.StartExtendedCE(settings => settings["TabletopWeapons"] = false);
            Assert.Equal(4f, MinimumRangeModifier(90f, 30f));
            // Loyal mode: the game's own modifier.
            Mods.StartExtendedCE(settings => settings["TabletopRulesLoyalMode"] = true);
            Assert.Equal(0f, MinimumRangeModifier(90f, 30f));
        }

        [Fact]
        public void UnweightedToHitRollsTakeTheRawRollLessTheStreakBreaker()
        {
            AttackDirector.AttackSequence sequence = new AttackDirector.AttackSequence();
            Team team = new Team { StreakBreakingValue = 0.25f };

            Mods.StartExtendedCE(settings => settings["PlayerHasStreakBreaker"] = true);
            // With the breaker on and unweighted rolls, the 0.5 roll less the team's 0.25 gives
            // 0.25.
            Assert.Equal(0.25f, sequence.GetCorrectedRoll(0.5f, team));

            Mods.StartExtendedCE(settings => { settings["PlayerHasStreakBreaker"] = true; settings["WeightedToHitRolls"] = true; });
            // With weighted rolls the 0.5 roll comes back unchanged, with no 0.25 taken off.
            Assert.Equal(0.5f, sequence.GetCorrectedRoll(0.5f, team));
        }

        /// <summary>
        /// The classes of Core's custom-bundle block patched onto the method.
        /// </summary>
        private static IEnumerable<string> BlockPatches(MethodBase method)
        {
            // A patch counts as part of the block if its class has one of these names, is the
            // streaks GetIndividualHits patch, or is nested in a class named MnMPatches.
            string[] block = { "CombatHUDWeaponSlot_UpdateToolTipsFiring", "MissileLauncherEffect_AllMissilesComplete", "MissileLauncherEffect_LaunchMissile", "ToHit_GetUMChance", "Mech_OnActivationEnd" };
            Patches patches = Harmony.GetPatchInfo(method);
            // Harmony returns no patch info for a method it never patched, so such a method has no
            // block patches.
            if (patches == null) return Enumerable.Empty<string>();
            // Only prefixes and postfixes are collected; transpilers and finalizers are not
            // examined.
            return patches.Prefixes.Concat(patches.Postfixes).Select(patch => patch.PatchMethod.DeclaringType)
                .Where(type => block.Contains(type.Name) || type == typeof(Extended_CE.NewTech.Streaks.AttackDirectorAttackSequence_GetIndividualHits) || type.DeclaringType?.Name == "MnMPatches")
                .Select(type => type.Name);
        }

        [Fact]
        public void CustomBundleInstallsNoneOfItsBlock()
        {
            // get_AmmoCategoryValue is a property getter, so it is named by string rather than
            // with nameof.
            MethodBase[] methods =
            {
                AccessTools.DeclaredMethod(typeof(CombatHUDWeaponSlot), nameof(CombatHUDWeaponSlot.UpdateToolTipsFiring)),
                AccessTools.DeclaredMethod(typeof(MissileLauncherEffect), nameof(MissileLauncherEffect.AllMissilesComplete)),
                AccessTools.DeclaredMethod(typeof(MissileLauncherEffect), nameof(MissileLauncherEffect.LaunchMissile)),
                AccessTools.DeclaredMethod(typeof(AttackDirector.AttackSequence), nameof(AttackDirector.AttackSequence.GetIndividualHits)),
                AccessTools.DeclaredMethod(typeof(ToHit), nameof(ToHit.GetUMChance)),
                AccessTools.DeclaredMethod(typeof(Mech), nameof(BattleTech.Mech.OnActivationEnd)),
                AccessTools.DeclaredMethod(typeof(Contract), nameof(Contract.CompleteContract)),
                AccessTools.DeclaredMethod(typeof(AttackEvaluator), nameof(AttackEvaluator.MakeAttackOrder)),
                AccessTools.DeclaredMethod(typeof(AITeam), nameof(AITeam.TurnActorProcessActivation)),
                AccessTools.DeclaredMethod(typeof(CombatHUDWeaponSlot), nameof(CombatHUDWeaponSlot.OnPointerUp)),
                AccessTools.DeclaredMethod(typeof(Weapon), "get_AmmoCategoryValue"),
                AccessTools.DeclaredMethod(typeof(CombatHUDWeaponSlot), nameof(CombatHUDWeaponSlot.RefreshDisplayedWeapon)),
                AccessTools.DeclaredMethod(typeof(MechValidationRules), nameof(MechValidationRules.ValidateMechHasAppropriateAmmo)),
                AccessTools.DeclaredMethod(typeof(AmmunitionBox), nameof(AmmunitionBox.DamageComponent)),
            };
            Mods.StartExtendedCE();
            // Assert.Single requires exactly one block patch per method under the shipped
            // settings, so a doubled or missing patch fails.
            Assert.All(methods, method => Assert.Single(BlockPatches(method)));

            Mods.StartExtendedCE(settings => settings["RunningWithCustomBundle"] = true);
            // With the custom bundle flag, none of the fourteen methods may carry a block patch.
            Assert.All(methods, method => Assert.Empty(BlockPatches(method)));
        }

        [Fact]
        public void FinishedLoadingRegistersTheArmAndIlluminationModifiers()
        {
            // The registry is static, so it is emptied first; leftover modifiers from earlier runs
            // would otherwise break the exact two-key check.
            ToHitModifiersHelper.modifiers.Clear();
            Mods.StartExtendedCE();
            Extended_CE.Core.FinishedLoading(new List<string>());
            // The keys are sorted before comparing, so registration order does not matter.
            Assert.Equal(new[] { "ARM EFFECTS", "ILLUMINATED" }, ToHitModifiersHelper.modifiers.Keys.OrderBy(id => id));

            CombatGameState combat = new CombatGameState();
            Mech attacker = Mech(combat, "attacker");
            Mech target = Mech(combat, "target");
            // Only the left arm gets an accuracy stat, with a value of 2.
            attacker.StatCollection.AddStatistic("LeftArm.Accuracy", 2f);
            // Builds a new missile weapon at the given location on each call and evaluates only
            // the ARM EFFECTS modifier for it, with zero positions, a clear line of fire and no
            // melee attack.
            float ArmEffects(ChassisLocations location) => ToHitModifiersHelper.evaluateModifier("ARM EFFECTS", combat.ToHit, attacker, Weapon(attacker, WeaponType.Missile, location), target,
                Vector3.zero, Vector3.zero, LineOfFireLevel.LOFClear, MeleeAttackType.NotSet, false);
            // A left-arm weapon picks up the 2 from LeftArm.Accuracy, while a centre-torso weapon
            // reads no arm stat and gets 0.
            Assert.Equal(2f, ArmEffects(ChassisLocations.LeftArm));
            Assert.Equal(0f, ArmEffects(ChassisLocations.CenterTorso));
        }

        [Fact]
        public void CombatStartQueuesTheIconsOnOneLoadRequest()
        {
            Mods.StartExtendedCE();
            DataManager dataManager = new DataManager();
            // A new DataManager, so its LoadRequests holds only what this combat start queues.
            UnityGameInstance.BattleTechGame.DataManager = dataManager;
            new CombatGameState()._Init();

            string[] icons =
            {
                "role_ambusher", "role_brawler", "role_juggernaut", "role_missileBoat", "role_scout", "role_skirmisher", "role_sniper", "role_striker",
                "damage_engineShielding", "damage_handLeft", "damage_handRight", "damage_motive", "condition_night", "condition_dawnDusk",
                "status_halfSpeed", "status_heatResistant",
            };
            // Assert.Single requires exactly one load request, and its requests must list the
            // icons as SVG assets in this order, e.g. role_scout becomes uixSvgIcon_role_scout.
            Assert.Equal(icons.Select(icon => new KeyValuePair<BattleTechResourceType, string>(BattleTechResourceType.SVGAsset, "uixSvgIcon_" + icon)),
                Assert.Single(dataManager.LoadRequests).Requests);
        }
    }
}
