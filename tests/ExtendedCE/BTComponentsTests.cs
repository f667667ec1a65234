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
