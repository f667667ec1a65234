using BattleTech;
using BattleTech.Data;
using BattleTech.UI;
using HarmonyLib;
using HBS.Collections;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static BattleTech.ChassisLocations;
using static Extended_CE.BTComponents;
using static Extended_CE.Functionality.TacticalGameChanges;

namespace Tests
{
    /// <summary>
    /// 002's tabletop components (BTComponents.cs): hidden crit parts, crits, heat, stability and
    /// to-hit, started with the components on in every mode, in a combat of the test's own units.
    /// </summary>
    public class BTComponentsTests
    {
        private readonly CombatGameState combat = new CombatGameState();
        private readonly DataManager data = new DataManager();
        private readonly WeaponHitInfo hit = new WeaponHitInfo { attackerId = "attacker", attackSequenceId = 1 };

        public BTComponentsTests()
        {
            Start();
            UnityGameInstance.BattleTechGame.Combat = combat;
            UnityGameInstance.BattleTechGame.DataManager = data;
            UnityGameInstance.BattleTechGame.Simulation = null;
            combat.Constants.PilotingConstants = new CombatGameConstants.PilotingConstantsDef { LocationDestroyedPermanentStabilityLoss = 0.1f };
            combat.Constants.ResolutionConstants = new CombatGameConstants.ResolutionConstantsDef { AllowTotalNegativeModifier = true, MinCritChance = 0.5f };
            combat.Constants.ToHit = new CombatGameConstants.ToHitConstantsDef { ToHitSelfStoodUp = 2, ToHitIndirect = 2, ToHitMediumRange = 2 };
            combat.AttackDirector.attackSequences[1] = new AttackDirector.AttackSequence { id = 1 };
            foreach (string part in "LifeSupport Sensors Gyro Engine Shoulder ArmUpper ArmLower Hand Hip LegUpper LegLower Foot MotiveSystem".Split(' '))
            {
                Def("Gear_BEX_" + part, part == "Engine" ? 6 : part == "Gyro" ? 4 : 1);
            }
            Light(MissionLighting.Day);
        }

        private static void Start(Action<JObject> change = null)
        {
            Mods.StartExtendedCE(settings =>
            {
                settings["TabletopComponents"] = true;
                settings["TabletopComponentsAllModes"] = true;
                change?.Invoke(settings);
            });
        }

        /// <summary>
        /// Sets the mission's light as combat start does (before the test's units join it).
        /// </summary>
        private void Light(MissionLighting light)
        {
            combat.Lighting = light;
            combat._Init();
        }

        private MechComponentDef Def(string id, int size = 1, MechComponentDef def = null)
        {
            def = def ?? new MechComponentDef();
            def.Description = new DescriptionDef { Id = id, Name = id, UIName = id };
            def.InventorySize = size;
            data.ComponentDefs[id] = def;
            return def;
        }

        private static LocationDef Location(ChassisLocations location, int slots)
        {
            return new LocationDef(null, location, 0, slots, 0, 0, 10);
        }

        /// <summary>
        /// A 55 t mech with stock slot counts, 240 m walk and 360 m run, in the combat; its InitStats
        /// is called unless asked not to.
        /// </summary>
        private Mech NewMech(string id = "mechdef_test", bool init = true, params string[] chassisTags)
        {
            string guid = Guid.NewGuid().ToString();
            ChassisDef chassis = new ChassisDef
            {
                ChassisTags = new TagSet(chassisTags), Head = Location(Head, 1), LeftArm = Location(LeftArm, 8), RightArm = Location(RightArm, 8),
                LeftTorso = Location(LeftTorso, 12), CenterTorso = Location(CenterTorso, 4), RightTorso = Location(RightTorso, 12),
                LeftLeg = Location(LeftLeg, 4), RightLeg = Location(RightLeg, 4)
            };
            Mech mech = new Mech
            {
                GUID = guid, uid = guid, Combat = combat, team = new Team(), pilot = new Pilot { Health = 2 }, MaxStability = 100, tonnage = 55,
                MechDef = new MechDef { Description = new DescriptionDef { Id = id }, Chassis = chassis, DataManager = data }
            };
            mech.StatCollection.AddStatistic("WalkSpeed", 240f);
            mech.StatCollection.AddStatistic("RunSpeed", 360f);
            combat.AllActors.Add(mech);
            if (init) mech.InitStats();
            return mech;
        }

        private Vehicle NewVehicle(params string[] tags)
        {
            string guid = Guid.NewGuid().ToString();
            Vehicle vehicle = new Vehicle { GUID = guid, uid = guid, Combat = combat, VehicleDef = new VehicleDef { VehicleTags = new TagSet(tags), DataManager = data } };
            vehicle.StatCollection.AddStatistic("CruiseSpeed", 200f);
            vehicle.StatCollection.AddStatistic("FlankSpeed", 300f);
            combat.AllActors.Add(vehicle);
            vehicle.InitStats();
            return vehicle;
        }

        private MechComponent Add(Mech mech, string id, ChassisLocations location, int size = 1)
        {
            MechComponent part = new MechComponent(mech, combat, new MechComponentRef { Def = Def(id, size), MountedLocation = location }, id);
            mech.allComponents.Add(part);
            return part;
        }

        /// <summary>
        /// A weapon of 50 damage and ranges 90/180/270 that can fire indirectly; melee weapons have a
        /// def accuracy modifier of 1.
        /// </summary>
        private Weapon Gun(Mech mech, ChassisLocations location, WeaponType type, WeaponSubType subType, params string[] tags)
        {
            WeaponDef def = new WeaponDef
            {
                Type = type, WeaponSubType = subType, ComponentTags = new TagSet(tags), Damage = 50, AccuracyModifier = type == WeaponType.Melee ? 1 : 0,
                CriticalChanceMultiplier = 1, ShotsWhenFired = 2, IndirectFireCapable = true, RangeSplit = new float[] { 90, 180, 270 }, MaxRange = 360
            };
            Weapon weapon = new Weapon(mech, combat, new MechComponentRef { Def = Def("Weapon_" + subType, 1, def), MountedLocation = location }, "weapon");
            mech.allComponents.Add(weapon);
            weapon.InitStats();
            return weapon;
        }

        private static MechComponent Part(AbstractActor unit, string name, ChassisLocations location)
        {
            return unit.allComponents.First(part => part.Description.Id == "Gear_BEX_" + name && part.Location == (int)location);
        }

        private static string Parts(AbstractActor unit, ChassisLocations location)
        {
            return string.Join(" ", unit.allComponents.Where(part => part.Location == (int)location).Select(part => part.Description.Id.Replace("Gear_BEX_", "")));
        }

        private static string Slots(Mech mech)
        {
            return string.Join(" ", new[] { Head, LeftArm, CenterTorso, RightArm, LeftLeg, RightLeg }.Select(location => mech.MechDef.GetChassisLocationDef(location).InventorySlots));
        }

        private static TTRuleInfo Store(AbstractActor unit) => MechTTRuleInfo.MechTTStatStore[unit.uid];

        private static float Stat(ICombatant unit, string name) => unit.StatCollection.GetValue<float>(name);

        private static float Stat(MechComponent part, string name) => part.StatCollection.GetValue<float>(name);

        private List<string> Ids(ICombatant unit) => combat.EffectManager.GetAllEffectsTargeting(unit).Select(effect => effect.id).ToList();

        /// <summary>
        /// The floating texts shown, in order.
        /// </summary>
        private List<string> Said()
        {
            return combat.MessageCenter.messages.Select(message => (message as FloatieMessage)?.text ?? (message as AddSequenceToStackMessage)?.sequence.text).Where(text => text != null).ToList();
        }

        private float Modifiers(Mech attacker, Weapon weapon, ICombatant target, LineOfFireLevel lof = LineOfFireLevel.LOFClear)
        {
            return combat.ToHit.GetAllModifiers(attacker, weapon, target, attacker.CurrentPosition, target.TargetPosition, lof, false);
        }

        private void Mark(ICombatant target, string id)
        {
            combat.EffectManager.CreateEffect(new EffectData { Description = new DescriptionDef { Id = id } }, id, 0, target, target, hit, 0);
        }

        [Fact]
        public void MechInitAddsHiddenPartsAndSlotsAndContractCompleteRevertsThem()
        {
            Def("Gear_Quad_Actuators");
            Mech vindicator = NewMech("mechdef_vindicator_VND-1R");
            Mech quad = NewMech("mechdef_quad", false, "mech_quad");
            Add(quad, "Gear_Quad_Actuators", LeftArm);
            quad.InitStats();
            UnitRoleStore[quad.uid] = UnitRole.Scout;

            Assert.Equal("5 12 14 12 8 8", Slots(vindicator));
            Assert.Equal("LifeSupport Sensors", Parts(vindicator, Head));
            Assert.Equal("Gyro Engine", Parts(vindicator, CenterTorso));
            // MechSettings.json lists the Vindicator without a left hand.
            Assert.Equal("Shoulder ArmUpper ArmLower", Parts(vindicator, LeftArm));
            Assert.Equal("Shoulder ArmUpper ArmLower Hand", Parts(vindicator, RightArm));
            Assert.Equal("Hip LegUpper LegLower Foot", Parts(vindicator, LeftLeg));
            Assert.Equal(new[] { "leftHandEffect" }, Ids(vindicator));
            Assert.Equal("5 8 14 8 8 8", Slots(quad));
            Assert.Equal("Hip LegUpper LegLower Foot", Parts(quad, LeftArm));
            Assert.True(Store(quad).QuadMech);
            Assert.Empty(Ids(quad));

            new Contract { State = Contract.ContractState.Complete, BattleTechGame = UnityGameInstance.BattleTechGame }.CompleteContract(default, true);

            Assert.Equal("1 8 4 8 4 4", Slots(vindicator));
            Assert.Empty(vindicator.allComponents);
            Assert.Empty(vindicator.miscComponents);
            Assert.Equal("Gear_Quad_Actuators", Parts(quad, LeftArm));
            Assert.Equal("Gear_Quad_Actuators", Parts(quad, RightArm));
            Assert.Empty(MechTTRuleInfo.MechTTStatStore);
            Assert.Empty(UnitRoleStore);
        }

        [Fact]
        public void WithoutAllModesTheComponentsNeedACampaignWithTheDebtRule()
        {
            Start(settings => settings["TabletopComponentsAllModes"] = false);
            Assert.Equal("", Parts(NewMech(), Head));
            UnityGameInstance.BattleTechGame.Simulation = new SimGameState();
            UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt = 62;
            Assert.Equal("", Parts(NewMech(), Head));
            UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt = 63;
            Assert.Equal("LifeSupport Sensors", Parts(NewMech(), Head));
        }

        [Fact]
        public void CritRollPicksTheSlotByTheSecondRollAndHiddenPartsAreOnlyPenalized()
        {
            Mech mech = NewMech();
            Weapon gun = Gun(NewMech(), LeftTorso, WeaponType.Missile, WeaponSubType.LRM10);
            mech.structure[(int)CenterTorso] = 10;
            combat.AttackDirector.randomCache.AddRange(new[] { 0.6f, 0.5f, 0.5f, 0.5f, 0.5f, 0.2f, 0.1f, 0f, 0.1f, 0f });

            // An intact location has the minimum crit chance, 0.5, which a roll of 0.6 misses.
            mech.CheckForCrit(hit, CenterTorso, gun);
            Assert.Equal(ComponentDamageLevel.Functional, Part(mech, "Engine", CenterTorso).DamageLevel);
            // 14 slots × 0.5 is slot 7: past the gyro's 4 slots, in the engine.
            mech.CheckForCrit(hit, CenterTorso, gun);
            Assert.Equal(ComponentDamageLevel.Penalized, Part(mech, "Engine", CenterTorso).DamageLevel);
            Assert.Equal(5, mech.StatCollection.GetValue<int>("EndMoveHeat"));
            mech.CheckForCrit(hit, CenterTorso, gun);
            Assert.Equal(ComponentDamageLevel.Penalized, Part(mech, "Gyro", CenterTorso).DamageLevel);
            mech.CheckForCrit(hit, Head, gun);
            Assert.Equal(ComponentDamageLevel.Destroyed, Part(mech, "LifeSupport", Head).DamageLevel);
            Assert.True(Store(mech).LifeSupportCrit);
            // A destroyed part is no longer picked.
            mech.CheckForCrit(hit, Head, gun);

            Assert.Equal(new[] { "Gear_BEX_Engine CRIT", "Gear_BEX_Gyro CRIT", "Gear_BEX_LifeSupport DESTROYED" }, Said());
            Assert.Equal(3, combat.AttackDirector.attackSequences[1].critTargetIds.Count);
            Assert.False(CheckingForCrit);
        }

        [Fact]
        public void SensorCritsAddAccuracyPenaltyAndASecondMayHitTheFirstSlot()
        {
            Mech mech = NewMech();
            MechComponent sensors = Part(mech, "Sensors", Head);
            sensors.DamageComponent(hit, ComponentDamageLevel.Penalized, true);
            Assert.Equal(2f, Stat(mech, "AccuracyModifier"));

            int tries = 0;
            while (sensors.DamageLevel != ComponentDamageLevel.Destroyed && tries++ < 100) sensors.DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            Assert.Equal(4f, Stat(mech, "AccuracyModifier"));
            Assert.Equal(new[] { "sensorsDestroyedEffect" }, Ids(mech));
            Assert.Equal(tries - 1, Said().Count(text => text == "SENSORS CRIT IGNORED, HIT PREVIOUS CRIT LOCATION"));
        }

        [Fact]
        public void EngineCritsAddHeatAndKillAtTheSettingsCount()
        {
            Mech mech = NewMech();
            MechComponent engine = Part(mech, "Engine", CenterTorso);
            int tries = 0;
            while (!mech.IsFlaggedForDeath && tries++ < 100) engine.DamageComponent(hit, ComponentDamageLevel.Penalized, true);

            Assert.Equal(3, Store(mech).EngineCenterCrits);
            Assert.Equal(15, mech.StatCollection.GetValue<int>("EndMoveHeat"));
            Assert.Equal(new[] { "ctCritEffect" }, Ids(mech));
            Assert.Equal(tries - 3, Said().Count(text => text == "ENGINE CRIT IGNORED, HIT PREVIOUS CRIT LOCATION"));
            Assert.Equal("3 ENGINE CRITS", Said().Last());
        }

        [Fact]
        public void ALostSideTorsoCountsEachOfItsEngineSlotsAsACrit()
        {
            Mech mech = NewMech();
            Add(mech, "Gear_XL_Engine", LeftTorso, 3).DamageComponent(hit, ComponentDamageLevel.Destroyed, false);
            Assert.Equal(3, Store(mech).EngineLeftCrits);
            Assert.Equal(15, mech.StatCollection.GetValue<int>("EndMoveHeat"));
            Assert.True(mech.IsFlaggedForDeath);
        }

        [Fact]
        public void ADestroyedGyroKnocksTheMechDownOnceAndRaisesItsMinStability()
        {
            Mech attacker = NewMech(), mech = NewMech();
            AttackDirector.AttackSequence attack = combat.AttackDirector.attackSequences[1];
            attack.attacker = attacker;
            attack.allAffectedTargetIds.Add(mech.GUID);
            MechComponent gyro = Part(mech, "Gyro", CenterTorso);
            int tries = 0;
            while (!Store(mech).GyroDestroyed && tries++ < 100) gyro.DamageComponent(hit, ComponentDamageLevel.Destroyed, true);

            Assert.True(mech.IsFlaggedForKnockdown);
            Assert.Equal(new[] { mech.GUID }, attack.knockdownTargetIds);
            Assert.Equal(20f, mech.MinStability, 3);
            Assert.Equal(tries - 1, Said().Count(text => text == "GYRO CRIT IGNORED, HIT PREVIOUS CRIT LOCATION"));
        }

        [Fact]
        public void AGyroHitKnocksDownOnlyAnUnsteadyMech()
        {
            Mech steady = NewMech(), unsteady = NewMech();
            unsteady.IsUnsteady = true;
            Part(steady, "Gyro", CenterTorso).DamageComponent(hit, ComponentDamageLevel.Penalized, true);
            Part(unsteady, "Gyro", CenterTorso).DamageComponent(hit, ComponentDamageLevel.Penalized, true);
            Assert.False(steady.IsFlaggedForKnockdown);
            Assert.True(unsteady.IsFlaggedForKnockdown);
            Assert.Equal(10f, steady.MinStability, 3);
        }

        [Fact]
        public void ArmCritsRaiseArmAccuracyToTwoAShoulderToFourAndHandsAndArmsWeakenMelee()
        {
            Mech mech = NewMech();
            Weapon fist = Gun(mech, CenterTorso, WeaponType.Melee, WeaponSubType.Melee);
            Part(mech, "ArmUpper", LeftArm).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            Part(mech, "ArmLower", LeftArm).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            Part(mech, "Hand", LeftArm).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            Part(mech, "Shoulder", RightArm).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            Part(mech, "ArmUpper", RightArm).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);

            Assert.Equal(2f, Stat(mech, "LeftArm.Accuracy"));
            Assert.Equal(4f, Stat(mech, "RightArm.Accuracy"));
            Assert.Equal(1f, Stat(fist, "AccuracyModifier"));
            // 5 less for each arm's upper and lower arm effects, once each.
            Assert.Equal(30f, fist.DamagePerShot);
        }

        [Fact]
        public void AHipCritHalvesMovementAndLegActuatorCritsAddUpTheirLoss()
        {
            Mech mech = NewMech();
            Part(mech, "Hip", LeftLeg).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            Part(mech, "LegUpper", RightLeg).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            Part(mech, "Foot", RightLeg).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);

            Assert.Equal(240f / 2 - 2 * 30, Stat(mech, "WalkSpeed"));
            Assert.Equal(360f / 2 - 2 * 45, Stat(mech, "RunSpeed"));
            Assert.Equal(10f, mech.MinStability, 3);
        }

        [Fact]
        public void QuadFrontLegCritsWorsenMeleeAndTheSecondHipCritSlowsIt()
        {
            Mech quad = NewMech("mechdef_quad", true, "mech_quad");
            Weapon fist = Gun(quad, CenterTorso, WeaponType.Melee, WeaponSubType.Melee);
            Part(quad, "Hip", LeftArm).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            Part(quad, "LegLower", LeftArm).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            Assert.Equal(4f + 2f, Stat(fist, "AccuracyModifier"));
            Assert.Equal(45f, fist.DamagePerShot);
            Assert.Equal(210f, Stat(quad, "WalkSpeed"));

            Part(quad, "Hip", RightLeg).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            Assert.Equal(105f, Stat(quad, "WalkSpeed"));
            Assert.Equal((360f - 45) / 2, Stat(quad, "RunSpeed"));
        }

        [Fact]
        public void ProtectedActuatorsIgnoreSomeLegCrits()
        {
            Mech mech = NewMech("mechdef_test", true, "mech_quirk_protectedactuators");
            MechComponent leg = Part(mech, "LegUpper", LeftLeg);
            for (int i = 0; i < 30; i++) leg.DamageComponent(hit, ComponentDamageLevel.Penalized, true);

            int ignored = Said().Count(text => text == "MECH QUIRK: PROTECTED ACTUATORS Gear_BEX_LegUpper CRIT IGNORED");
            Assert.InRange(ignored, 1, 29);
            Assert.Equal(240f - 30 * (30 - ignored), Stat(mech, "WalkSpeed"));
        }

        [Fact]
        public void LosingAmsMascOrTheLastSearchlightTurnsThemOff()
        {
            Light(MissionLighting.Night);
            Mech mech = NewMech("mechdef_test", false, "mech_quirk_searchlight");
            MechComponent ams = Add(mech, "Gear_AMS", LeftTorso), masc = Add(mech, "Gear_MASC", CenterTorso);
            MechComponent light = Add(mech, "Gear_Quirk_Searchlight_CE", LeftTorso), spare = Add(mech, "Gear_Quirk_Searchlight_CE", RightTorso);
            mech.InitStats();
            Assert.Equal(1, Store(mech).OperatingAMS);
            Assert.True(Store(mech).OperatingMASC);

            foreach (MechComponent part in new[] { ams, masc, light }) part.DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            Assert.Equal(0, Store(mech).OperatingAMS);
            Assert.False(Store(mech).OperatingMASC);
            Assert.True(Store(mech).operatingSearchlight);
            Assert.Empty(Ids(mech));

            spare.DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            Assert.False(Store(mech).operatingSearchlight);
            Assert.Equal(new[] { "NightAccuracy", "NightMovementSpeed", "NightRunSpeed" }, Ids(mech));
        }

        [Fact]
        public void VehiclesGetMotivePartsWhoseCritsSlowThem()
        {
            Vehicle vehicle = NewVehicle(), vtol = NewVehicle("unit_vtol");
            Assert.Equal("Front Left Right Rear", string.Join(" ", vehicle.allComponents.Select(part => (VehicleChassisLocations)part.Location)));
            Assert.Empty(vtol.allComponents);

            MechComponent motive = vehicle.allComponents[0];
            motive.DamageComponent(hit, ComponentDamageLevel.Penalized, true);
            motive.DamageComponent(hit, ComponentDamageLevel.Penalized, true);
            Assert.Equal(200f - 2 * 30, Stat(vehicle, "CruiseSpeed"));
            // Run rules: the flank loss is the cruise loss / 1.5 × 2.
            Assert.Equal(300f - 2 * 40, Stat(vehicle, "FlankSpeed"));
            Assert.Equal(ComponentDamageLevel.Functional, motive.DamageLevel);
            Assert.Equal(new[] { "MOTIVE SYSTEM DAMAGE", "MOTIVE SYSTEM DAMAGE" }, Said());
        }

        [Fact]
        public void AfterALifeSupportCritHeatInjuresThePilotUntilIncapacitated()
        {
            Mech mech = NewMech();
            mech.IsOverheated = true;
            mech.CheckForHeatDamage(1, mech.GUID);
            Part(mech, "LifeSupport", Head).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            mech.IsPastMaxHeat = true;
            mech.CheckForHeatDamage(1, mech.GUID);
            Assert.Equal(0, mech.pilot.Injuries);
            mech.IsPastMaxHeat = false;
            mech.CheckForHeatDamage(1, mech.GUID);
            Assert.Equal(1, mech.pilot.Injuries);

            // When shutdown injures by the game's own rule, life support adds no second injury.
            combat.Constants.Heat = new CombatGameConstants.HeatConstantsDef { ShutdownCausesInjury = true };
            new MechShutdownSequence(mech, mech.GUID, 2, 3).CheckForHeatDamage();
            Assert.Equal(1, mech.pilot.Injuries);
            combat.Constants.Heat = default;
            new MechShutdownSequence(mech, mech.GUID, 2, 3).CheckForHeatDamage();
            Assert.True(mech.IsDead);
            Assert.Equal(new[] { "DAMAGED LIFE SUPPORT: PILOT INJURED", "DAMAGED LIFE SUPPORT: PILOT INCAPACITATED!" }, Said());
        }

        [Fact]
        public void MinStabilityTakesAStepPerDamagedHipOrGyroAndTwoForADestroyedGyro()
        {
            Mech mech = NewMech();
            Traverse stability = Traverse.Create(mech).Property("_stability");
            stability.SetValue(5f);
            Part(mech, "Hip", LeftLeg).DamageLevel = ComponentDamageLevel.Penalized;
            Part(mech, "Gyro", CenterTorso).DamageLevel = ComponentDamageLevel.Destroyed;
            mech.UpdateMinStability(hit);
            Assert.Equal(30f, mech.MinStability, 3);
            Assert.Equal(30f, stability.GetValue<float>(), 3);
            Assert.Contains(combat.MessageCenter.messages, message => message is StabilityChangedMessage changed && changed.affectedObjectGuid == mech.GUID);

            stability.SetValue(50f);
            Part(mech, "Gyro", CenterTorso).DamageLevel = ComponentDamageLevel.Penalized;
            mech.UpdateMinStability(hit);
            Assert.Equal(20f, mech.MinStability, 3);
            Assert.Equal(50f, stability.GetValue<float>());
        }

        [Fact]
        public void LosingAnArmSwapsItsAccuracyEffectForOneHandEffect()
        {
            Mech mech = NewMech(), quad = NewMech("mechdef_quad", true, "mech_quad");
            Weapon fist = Gun(mech, CenterTorso, WeaponType.Melee, WeaponSubType.Melee);
            Part(mech, "Shoulder", LeftArm).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            Part(mech, "Hand", RightArm).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            mech.OnLocationDestroyed(LeftArm);
            mech.OnLocationDestroyed(RightArm);
            quad.OnLocationDestroyed(LeftArm);

            Assert.Equal(0f, Stat(mech, "LeftArm.Accuracy"));
            Assert.Equal(2f, Stat(fist, "AccuracyModifier"));
            Assert.Empty(Ids(quad));
        }

        [Fact]
        public void ArmWeaponsTakeTheArmAccuracyAndAStoodUpQuadWithoutHipCritsHasNoPenalty()
        {
            Mech mech = NewMech(), quad = NewMech("mechdef_quad", true, "mech_quad"), target = NewMech();
            Weapon arm = Gun(mech, LeftArm, WeaponType.Missile, WeaponSubType.LRM10), torso = Gun(mech, LeftTorso, WeaponType.Missile, WeaponSubType.LRM10);
            Part(mech, "Shoulder", LeftArm).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            Assert.Equal(4f, combat.ToHit.GetSelfArmMountedModifier(arm));
            Assert.Equal(0f, combat.ToHit.GetSelfArmMountedModifier(torso));
            Assert.Equal(4f, Modifiers(mech, arm, target));

            mech.StoodUpThisRound = quad.StoodUpThisRound = true;
            Assert.Equal(2f, combat.ToHit.GetStoodUpModifier(mech));
            Assert.Equal(0f, combat.ToHit.GetStoodUpModifier(quad));
            Part(quad, "Hip", LeftLeg).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            Assert.Equal(2f, combat.ToHit.GetStoodUpModifier(quad));
        }

        [Fact]
        public void AtNightTracersAndHotTargetsLowerTheModifiersAndAreDescribed()
        {
            Light(MissionLighting.Night);
            Mech mech = NewMech(), lit = NewMech("mechdef_test", true, "mech_quirk_searchlight"), target = NewMech();
            Weapon gun = Gun(mech, LeftTorso, WeaponType.Missile, WeaponSubType.LRM10), litGun = Gun(lit, LeftTorso, WeaponType.Missile, WeaponSubType.LRM10);
            gun.StatCollection.Set("Tracer", true);
            target.CurrentHeat = 120;
            Assert.Equal(-3f, Modifiers(mech, gun, target));
            Assert.Equal("TRACER AMMO -1; HEAT ILLUMINATED -2; ", combat.ToHit.GetAllModifiersDescription(mech, gun, target, default, default, LineOfFireLevel.LOFClear, false));
            // A searchlight leaves the target unlit.
            Assert.Equal(0f, Modifiers(lit, litGun, target));
            target.CurrentHeat = 60;
            Assert.Equal(-2f, Modifiers(mech, gun, target));
        }

        [Fact]
        public void AtDawnOrDuskOnlyATargetAtHeat75IsLitByOne()
        {
            Light(MissionLighting.Dusk);
            Mech mech = NewMech(), target = NewMech();
            Weapon gun = Gun(mech, LeftTorso, WeaponType.Missile, WeaponSubType.LRM10);
            target.CurrentHeat = 74;
            Assert.Equal("", combat.ToHit.GetAllModifiersDescription(mech, gun, target, default, default, LineOfFireLevel.LOFClear, false));
            target.CurrentHeat = 75;
            Assert.Equal("HEAT ILLUMINATED -1; ", combat.ToHit.GetAllModifiersDescription(mech, gun, target, default, default, LineOfFireLevel.LOFClear, false));
        }

        [Fact]
        public void TagLetsTagGuidedMissilesDropTheIndirectPenaltyUnlessNarcedWithoutStealth()
        {
            Mech mech = NewMech(), target = NewMech();
            Weapon guided = Gun(mech, LeftTorso, WeaponType.Missile, WeaponSubType.LRM10, "component_usestag"), plain = Gun(mech, LeftTorso, WeaponType.Missile, WeaponSubType.LRM5);
            Assert.Equal(2f, Modifiers(mech, guided, target, LineOfFireLevel.LOFBlocked));
            Mark(target, "TagStatusBarEffect");
            Assert.Equal(0f, Modifiers(mech, guided, target, LineOfFireLevel.LOFBlocked));
            Assert.Equal(1f, Modifiers(mech, plain, target, LineOfFireLevel.LOFBlocked));
            Mark(target, "StatusEffect-NARC");
            Assert.Equal(1f, Modifiers(mech, guided, target, LineOfFireLevel.LOFBlocked));
            Mark(target, "ECMStealth_GhostEffect_Allies");
            Assert.Equal(0f, Modifiers(mech, guided, target, LineOfFireLevel.LOFBlocked));
        }

        [Fact]
        public void RolesGiveAmbushersTheirFirstShotScoutsScoutsAndStrikersVehicles()
        {
            Mech ambusher = NewMech(), scout = NewMech(), striker = NewMech(), target = NewMech();
            Vehicle vehicle = NewVehicle();
            Weapon ambush = Gun(ambusher, LeftTorso, WeaponType.Missile, WeaponSubType.LRM10), spot = Gun(scout, LeftTorso, WeaponType.Missile, WeaponSubType.LRM10), strike = Gun(striker, LeftTorso, WeaponType.Missile, WeaponSubType.LRM10);
            UnitRoleStore[ambusher.uid] = UnitRole.Ambusher;
            UnitRoleStore[scout.uid] = UnitRole.Scout;
            UnitRoleStore[striker.uid] = UnitRole.Striker;
            AmbushersYetToFire.Add(ambusher.uid);

            Assert.Equal(-2f, Modifiers(ambusher, ambush, target));
            AmbushersYetToFire.Remove(ambusher.uid);
            Assert.Equal(0f, Modifiers(ambusher, ambush, target));
            Assert.Equal(0f, Modifiers(scout, spot, target));
            Assert.Equal(-1f, Modifiers(scout, spot, scout));
            Assert.Equal(0f, Modifiers(striker, strike, target));
            Assert.Equal(-1f, Modifiers(striker, strike, vehicle));
            // A negative total is 0 unless the constants allow it.
            combat.Constants.ResolutionConstants = default;
            Assert.Equal(0f, Modifiers(striker, strike, vehicle));
            Start(settings => settings["RoleBonusesMechs"] = false);
            Assert.Equal(0f, Modifiers(scout, spot, scout));
        }

        [Fact]
        public void FiringTooltipListsEachModifierLineAndTheClusterPercentage()
        {
            Light(MissionLighting.Night);
            Mech mech = NewMech(), target = NewMech();
            mech.pilot.Gunnery = 7;
            Weapon lrm = Gun(mech, LeftArm, WeaponType.Missile, WeaponSubType.LRM10);
            lrm.StatCollection.Set("Tracer", true);
            Part(mech, "ArmUpper", LeftArm).DamageComponent(hit, ComponentDamageLevel.Destroyed, true);
            Part(mech, "Sensors", Head).DamageComponent(hit, ComponentDamageLevel.Penalized, true);
            target.CurrentHeat = 60;
            target.CurrentPosition = new Vector3(100, 0, 0);

            CombatHUDWeaponSlot slot = Tooltip(mech, lrm, target);
            // Gunnery 7 reaches two of the three LRM steps: 63.3% + 10.
            Assert.Equal(new[] { "MEDIUM RANGE +2", "WEAPON MOUNT +1", "SENSORS IMPAIRED +2", "ARM EFFECTS +1", "TRACER AMMO -1", "HEAT ILLUMINATED -1", "MISSILE MODIFIER 73%" },
                slot.ToolTipHoverElement.DebuffStrings.Select(line => line.ToString()));
            Assert.Equal(3, slot.ToolTipHoverElement.BasicModifierInt);
            Store(target).OperatingAMS = 1;
            Assert.Equal("MISSILE MOD AMS 52%", Tooltip(mech, lrm, target).ToolTipHoverElement.DebuffStrings.Last().ToString());
            Store(target).AMSUsedThisTurn = 1;
            Assert.Equal("MISSILE MODIFIER 73%", Tooltip(mech, lrm, target).ToolTipHoverElement.DebuffStrings.Last().ToString());
        }

        private CombatHUDWeaponSlot Tooltip(Mech attacker, Weapon weapon, ICombatant target)
        {
            CombatHUDWeaponSlot slot = new CombatHUDWeaponSlot { Combat = combat, displayedWeapon = weapon, HUD = new CombatHUD { SelectedActor = attacker } };
            slot.HUD.SelectionHandler.ActiveState.PreviewPos = attacker.CurrentPosition;
            slot.HUD.SelectionHandler.ActiveState.FiringPreview.previews[target] = new FiringPreviewManager.PreviewInfo { LOFLevel = LineOfFireLevel.LOFClear };
            slot.UpdateToolTipsFiring(target);
            return slot;
        }

        [Fact]
        public void WeaponInitAddsTracerAndRangeStatsAndMeleeDamageByTonnageWithoutRunRules()
        {
            Mech mech = NewMech();
            Weapon gun = Gun(mech, LeftTorso, WeaponType.Missile, WeaponSubType.LRM10), fist = Gun(mech, CenterTorso, WeaponType.Melee, WeaponSubType.Melee);
            Assert.False(gun.StatCollection.GetValue<bool>("Tracer"));
            Assert.True(gun.StatCollection.ContainsStatistic("ShortRangeModifier") && gun.StatCollection.ContainsStatistic("MediumRangeModifier"));
            Assert.Equal(0f, Stat(fist, "AccuracyModifier"));
            Assert.Equal(1f, Stat(Gun(mech, CenterTorso, WeaponType.Melee, WeaponSubType.DFA), "AccuracyModifier"));
            Assert.Equal(50f, fist.DamagePerShot);

            Start(settings => settings["UsingRunMovementRules"] = false);
            // 55 t × 1.3 = 71.5, to the nearest 5; a quad does its tonnage.
            Assert.Equal(70f, Gun(mech, CenterTorso, WeaponType.Melee, WeaponSubType.Melee).DamagePerShot);
            Assert.Equal(55f, Gun(NewMech("mechdef_quad", true, "mech_quad"), CenterTorso, WeaponType.Melee, WeaponSubType.Melee).DamagePerShot);

            Start(settings => settings["TabletopWeapons"] = false);
            Weapon plain = Gun(mech, LeftTorso, WeaponType.Missile, WeaponSubType.LRM10);
            Assert.True(plain.StatCollection.ContainsStatistic("Tracer") && !plain.StatCollection.ContainsStatistic("ShortRangeModifier"));
        }

        /// <summary>
        /// The slip: the hand and lower-arm flags were read for a fake vehicle whose
        /// prefix returned before setting them, so it took the previous mech's penalties.
        /// </summary>
        [Fact]
        public void FakeVehicleTakesNoArmPenaltiesFromThePreviousMech()
        {
            Mech catapult = NewMech("mechdef_catapult_CPLT-C1");
            Mech fakeVehicle = NewMech("mechdef_fake", false);
            fakeVehicle.MechDef.MechTags.Add("fake_vehicle");
            fakeVehicle.InitStats();

            Assert.Equal(new[] { "leftHandEffect", "rightHandEffect", "leftarmLowerDmgEffect", "rightarmLowerDmgEffect" }, Ids(catapult));
            Assert.Equal("", Parts(fakeVehicle, Head));
            Assert.Empty(Ids(fakeVehicle));
        }
    }
}
