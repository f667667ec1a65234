/*
 * Checks that Extended_CE's tactical changes give the expected to-hit modifiers and role effects,
 * in combats built by hand. Each test restarts the mod through Mods.StartExtendedCE with its
 * shipped settings, which a test may change. It then builds a CombatGameState with tagged mechs or
 * vehicles and calls combat._Init so that start-of-combat handling runs. Finally it sums the
 * modifiers through Modifiers. TacticalGameChanges keeps role and ambush state in static
 * collections, so the constructor empties them before each test.
 */
using BattleTech;
using BattleTech.Data;
using CustAmmoCategories;
using Extended_CE.Functionality;
using HBS.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Extended_CE.BTComponents;

namespace Tests
{
    public class TacticalGameChangesTests
    {
        public TacticalGameChangesTests()
        {
            // xUnit makes a new instance for each test, so clearing here means each test starts
            // with no roles or ambushers left over from the one before.
            TacticalGameChanges.UnitRoleStore.Clear();
            TacticalGameChanges.AmbushersYetToFire.Clear();
        }

        /// <summary>
        /// A combat in the given light, its constants read through 002's constants patch, and the
        /// data manager its start-of-combat icon preload asks.
        /// </summary>
        internal static CombatGameState NewCombat(MissionLighting lighting = MissionLighting.Day)
        {
            // The data manager is replaced before the combat is built, so the icon preload asks
            // this new one and not one left by an earlier test.
            UnityGameInstance.BattleTechGame.DataManager = new DataManager();
            CombatGameState combat = new CombatGameState { Lighting = lighting };
            // The constants come from an empty JSON object, so these tests rest on no game data
            // file.
            combat.Constants.FromJSON("{}");
            return combat;
        }

        internal static Mech AddMech(CombatGameState combat, string uid, params string[] tags)
        {
            // uid and GUID are set alike so a lookup by either finds this unit. The tags go into
            // MechDef.MechTags, which is where role tags such as unit_role_scout are given to a
            // mech.
            Mech mech = new Mech { uid = uid, GUID = uid, Combat = combat, MechDef = new MechDef { MechTags = new TagSet(tags) } };
            // A unit must be in AllActors before combat._Init, or the start-of-combat handling
            // never sees it.
            combat.AllActors.Add(mech);
            return mech;
        }

        private static Vehicle AddVehicle(CombatGameState combat, string uid, params string[] tags)
        {
            Vehicle vehicle = new Vehicle { uid = uid, GUID = uid, Combat = combat, VehicleDef = new VehicleDef { VehicleTags = new TagSet(tags) } };
            combat.AllActors.Add(vehicle);
            return vehicle;
        }

        private static Weapon NewWeapon(AbstractActor parent)
        {
            // The range bands sit at 90, 180 and 270, and 270 is the maximum range. InitStats
            // builds the StatCollection that the tracer test later sets "Tracer" on.
            Weapon weapon = new Weapon(parent, parent.Combat, new MechComponentRef { Def = new WeaponDef { RangeSplit = new[] { 90f, 180f, 270f }, MaxRange = 270f } }, parent.uid + "_weapon");
            weapon.InitStats();
            return weapon;
        }

        internal static float Modifiers(AbstractActor attacker, ICombatant target, Weapon weapon = null)
        {
            // Sums all to-hit modifiers for a clear line of fire from the attacker's current
            // position to the target's. A weapon is made fresh only when none is passed; the
            // ambusher test passes its own so that the same weapon is checked before and after
            // firing.
            return attacker.Combat.ToHit.GetAllModifiers(attacker, weapon ?? NewWeapon(attacker), target, attacker.CurrentPosition, target.CurrentPosition, LineOfFireLevel.LOFClear, false);
        }

        private static bool HasEffect(AbstractActor actor, string id)
        {
            // An effect is matched by the Id in its description, for example "RoleScoutEffect".
            return actor.Combat.EffectManager.GetAllEffectsTargeting(actor).Exists(effect => effect.EffectData.Description.Id == id);
        }

        [Fact]
        public void HeightModifierIsHeldAtTheCapsAndLeftAloneInside()
        {
            // With caps of -2 and +2 and a level height of 10, a drop of 50 is 5 levels and is
            // held at 2. A drop of 15 gives 1, so the half level is dropped and not rounded up.
            Mods.StartExtendedCE(settings => { settings["ToHitHeightModifierMinusCap"] = -2; settings["ToHitHeightModifierPlusCap"] = 2; });
            CombatGameState combat = new CombatGameState();
            combat.Constants.ToHit = new CombatGameConstants.ToHitConstantsDef { ToHitElevationLevelHeight = 10f };

            Assert.Equal(2f, combat.ToHit.GetHeightModifier(0f, 50f));
            Assert.Equal(1f, combat.ToHit.GetHeightModifier(0f, 15f));
            Assert.Equal(-1f, combat.ToHit.GetHeightModifier(15f, 0f));
            Assert.Equal(-2f, combat.ToHit.GetHeightModifier(50f, 0f));
        }

        [Fact]
        public void HeightCapOnTheWrongSideOfZeroIsNoCap()
        {
            // A minus cap of +1 is on the wrong side of zero, so nothing limits the negative side
            // and 50 down to 0 gives the full -5. The plus cap of 1 still holds 0 up to 50 at 1.
            Mods.StartExtendedCE(settings => { settings["ToHitHeightModifierMinusCap"] = 1; settings["ToHitHeightModifierPlusCap"] = 1; });
            CombatGameState combat = new CombatGameState();
            combat.Constants.ToHit = new CombatGameConstants.ToHitConstantsDef { ToHitElevationLevelHeight = 10f };

            Assert.Equal(1f, combat.ToHit.GetHeightModifier(0f, 50f));
            Assert.Equal(-5f, combat.ToHit.GetHeightModifier(50f, 0f));
        }

        [Fact]
        public void TaggedRolesGiveScoutAndStrikerBonusesAndTheirEffects()
        {
            Mods.StartExtendedCE();
            CombatGameState combat = NewCombat();
            Mech scout = AddMech(combat, "tgc_scout", "unit_role_scout");
            Mech otherScout = AddMech(combat, "tgc_scout2", "unit_role_scout");
            Mech striker = AddMech(combat, "tgc_striker", "unit_role_striker");
            Mech plain = AddMech(combat, "tgc_plain");
            Vehicle vehicle = AddVehicle(combat, "tgc_vehicle");
            // _Init runs only after every unit has been added, so roles are set up for all of
            // them.
            combat._Init();

            // A scout gets -1 only against another scout. A striker gets -1 against the vehicle
            // but nothing against a scout mech.
            Assert.Equal(-1f, Modifiers(scout, otherScout));
            Assert.Equal(0f, Modifiers(scout, plain));
            Assert.Equal(-1f, Modifiers(striker, vehicle));
            Assert.Equal(0f, Modifiers(striker, scout));
            Assert.True(HasEffect(scout, "RoleScoutEffect"));
            Assert.True(HasEffect(striker, "RoleStrikerEffect"));
            Assert.False(HasEffect(plain, "RoleScoutEffect"));
        }

        [Fact]
        public void AmbusherGetsItsBonusOnItsFirstAttackOnly()
        {
            Mods.StartExtendedCE();
            CombatGameState combat = NewCombat();
            Mech ambusher = AddMech(combat, "tgc_ambusher", "unit_role_ambusher");
            Mech target = AddMech(combat, "tgc_target");
            combat._Init();
            Weapon weapon = NewWeapon(ambusher);

            // The ambusher's first attack on the target is worth -2.
            Assert.Equal(-2f, Modifiers(ambusher, target, weapon));
            WeaponHitInfo hitInfo = new WeaponHitInfo();
            // The random cache gets one zero for each shot, so the hit roll has a number to draw
            // for every shot.
            combat.AttackDirector.randomCache.AddRange(new float[weapon.ShotsWhenFired]);
            // Resolving hits counts as the ambusher's first attack, so the bonus is gone when the
            // modifiers are read again.
            new AttackDirector.AttackSequence { attacker = ambusher, chosenTarget = target }.GetIndividualHits(ref hitInfo, 0, 0, weapon, 0.5f);
            Assert.Equal(0f, Modifiers(ambusher, target, weapon));
        }

        [Theory]
        [InlineData("RoleBonusesMechs")]
        [InlineData("UsingRunMovementRules")]
        public void NoMechRoleWithTheRoleSettingsOff(string setting)
        {
            // Turning off either setting alone is enough to give mechs no role bonus and no role
            // effect.
            Mods.StartExtendedCE(settings => settings[setting] = false);
            CombatGameState combat = NewCombat();
            Mech scout = AddMech(combat, "tgc_scout", "unit_role_scout");
            Mech otherScout = AddMech(combat, "tgc_scout2", "unit_role_scout");
            combat._Init();

            Assert.Equal(0f, Modifiers(scout, otherScout));
            Assert.False(HasEffect(scout, "RoleScoutEffect"));
        }

        /// <summary>
        /// The light sets the shooter's own low-light accuracy effect; a hot target is lit up by
        /// its heat (also as the CAC ILLUMINATED modifier); tracer ammo helps in low light.
        /// </summary>
        [Theory]
        [InlineData(MissionLighting.Day, 120, 0f, 0f, 0f)]
        [InlineData(MissionLighting.Dawn, 74, 1f, 0f, -1f)]
        [InlineData(MissionLighting.Dusk, 75, 1f, -1f, -1f)]
        [InlineData(MissionLighting.Night, 59, 2f, 0f, -1f)]
        [InlineData(MissionLighting.Night, 60, 2f, -1f, -1f)]
        [InlineData(MissionLighting.Night, 120, 2f, -2f, -1f)]
        public void LightSetsLowLightPenaltyHeatIlluminationAndTracerBonus(MissionLighting lighting, int heat, float lowLight, float illuminated, float tracer)
        {
            Mods.StartExtendedCE();
            // The mod's post-load step runs with an empty list before the combat is built.
            Extended_CE.Core.FinishedLoading(new List<string>());
            CombatGameState combat = NewCombat(lighting);
            Mech shooter = AddMech(combat, "tgc_shooter");
            Mech cool = AddMech(combat, "tgc_cool");
            Mech hot = AddMech(combat, "tgc_hot");
            // The heat thresholds can be read from the cases. At 74 the Dawn case gets no
            // illumination, while at 75 the Dusk case gets -1. At Night, 59 gets nothing, 60 gets
            // -1 and 120 gets -2.
            hot.CurrentHeat = heat;
            combat._Init();
            Weapon weapon = NewWeapon(shooter);

            Assert.Equal(lowLight, Modifiers(shooter, cool, weapon));
            Assert.Equal(lowLight + illuminated, Modifiers(shooter, hot, weapon));
            // ILLUMINATED is evaluated on its own through CAC's helper, and it must equal the heat
            // part of the summed modifiers.
            Assert.Equal(illuminated, ToHitModifiersHelper.evaluateModifier("ILLUMINATED", combat.ToHit, shooter, weapon, hot, Vector3.zero, Vector3.zero, LineOfFireLevel.LOFClear, MeleeAttackType.NotSet, false));
            // The Tracer stat gives -1 against the cool target in each low-light case and nothing
            // in Day.
            weapon.StatCollection.Set("Tracer", true);
            Assert.Equal(lowLight + tracer, Modifiers(shooter, cool, weapon));
        }

        [Fact]
        public void ShooterWithASearchlightTakesNoLowLightPenaltyAndLightsNoTarget()
        {
            Mods.StartExtendedCE();
            Extended_CE.Core.FinishedLoading(new List<string>());
            CombatGameState combat = NewCombat(MissionLighting.Night);
            Mech shooter = AddMech(combat, "tgc_searchlight");
            // The searchlight flag is keyed by the shooter's uid and set before _Init.
            MechTTRuleInfo.MechTTStatStore["tgc_searchlight"] = new TTRuleInfo { operatingSearchlight = true };
            Mech hot = AddMech(combat, "tgc_hot");
            hot.CurrentHeat = 120;
            combat._Init();
            Weapon weapon = NewWeapon(shooter);

            // The result is 0 at Night even against a target at heat 120: the shooter has no
            // low-light penalty, and the target gets no illumination.
            Assert.Equal(0f, Modifiers(shooter, hot, weapon));
            Assert.Equal(0f, ToHitModifiersHelper.evaluateModifier("ILLUMINATED", combat.ToHit, shooter, weapon, hot, Vector3.zero, Vector3.zero, LineOfFireLevel.LOFClear, MeleeAttackType.NotSet, false));
        }
    }
}
