using BattleTech;
using BattleTech.UI;
using HarmonyLib;
using System.Linq;
using Xunit;

namespace Tests
{
    public class ArmorRulesTests
    {
        private static readonly ChassisLocations[] Locations = { ChassisLocations.Head, ChassisLocations.CenterTorso, ChassisLocations.LeftTorso, ChassisLocations.RightTorso, ChassisLocations.LeftArm, ChassisLocations.RightArm, ChassisLocations.LeftLeg, ChassisLocations.RightLeg };

        /// <summary>
        /// Starts 002 with the tabletop armour rules on in every mode (or off), with 5 points a
        /// step, 8 points a tenth of a ton, and rear shares of a quarter (left torso), a half
        /// (right torso) and a fifth (centre torso).
        /// </summary>
        private static void Start(bool rules = true)
        {
            Mods.StartExtendedCE(settings => { settings["TabletopArmorRulesAllModes"] = rules; settings["TabletopArmorRulesSimulation"] = rules; });
            UnityGameInstance.BattleTechGame.MechStatisticsConstants = new MechStatisticsConstantsDef
            {
                ARMOR_PER_STEP = 5f, ARMOR_PER_TENTH_TON = 8f, TONNAGE_PER_ARMOR_POINT = 0.0125f,
                ArmorAllocationRatioLeftTorso = 3f, ArmorAllocationRatioLeftTorsoRear = 1f,
                ArmorAllocationRatioRightTorso = 1f, ArmorAllocationRatioRightTorsoRear = 1f,
                ArmorAllocationRatioCenterTorso = 4f, ArmorAllocationRatioCenterTorsoRear = 1f,
            };
        }

        /// <summary>
        /// A location of the given internal structure, with the game's own caps of 30 front and
        /// (on a torso) 15 rear.
        /// </summary>
        private static LocationDef Location(ChassisLocations location, float structure)
        {
            bool torso = location == ChassisLocations.CenterTorso || location == ChassisLocations.LeftTorso || location == ChassisLocations.RightTorso;
            return new LocationDef { Location = location, InternalStructure = structure, MaxArmor = 30f, MaxRearArmor = torso ? 15f : 0f };
        }

        private static MechLabLocationWidget Widget(ChassisLocations location, float structure, float front, float rear)
        {
            MechLabLocationWidget widget = new MechLabLocationWidget();
            widget.SetData(Location(location, structure), new LocationLoadoutDef { CurrentArmor = front, CurrentRearArmor = rear });
            return widget;
        }

        private static (float, float, float, float) State(MechLabLocationWidget widget)
        {
            return (widget.currentArmor, widget.currentRearArmor, widget.maxArmor, widget.maxRearArmor);
        }

        /// <summary>
        /// A mech lab on a chassis of the given tonnage and tags, every location of structure 10
        /// loaded with the front and rear armour given (rear only on the torsos).
        /// </summary>
        private static MechLabPanel Lab(float tonnage, float front, float rear, params string[] tags)
        {
            ChassisDef chassis = new ChassisDef { Tonnage = tonnage };
            chassis.ChassisTags.AddRange(tags);
            MechLabPanel lab = new MechLabPanel { activeMechDef = new MechDef { Chassis = chassis } };
            MechLabLocationWidget[] widgets = lab.LocationWidgets.ToArray();
            for (int i = 0; i < Locations.Length; i++)
            {
                LocationDef def = Location(Locations[i], 10f);
                Traverse.Create(chassis).Property(Locations[i].ToString()).SetValue(def);
                widgets[i].SetData(def, new LocationLoadoutDef { CurrentArmor = front, CurrentRearArmor = def.MaxRearArmor > 0f ? rear : 0f });
            }
            return lab;
        }

        [Fact]
        public void FrontAddStepsToNextFiveStopsAtCapAndPushesRearDown()
        {
            Start();
            // Structure 10: front and rear share 20.
            MechLabLocationWidget widget = Widget(ChassisLocations.CenterTorso, 10f, 13f, 7f);

            widget.OnFrontArmorAdd();
            Assert.Equal((15f, 5f, 15f, 5f), State(widget));
            widget.OnFrontArmorAdd();
            Assert.Equal((20f, 0f, 20f, 0f), State(widget));
            widget.OnFrontArmorAdd();
            Assert.Equal((20f, 0f, 20f, 0f), State(widget));
        }

        [Fact]
        public void FrontSubtractFreesRearAndRearButtonsStepAndPushFrontDown()
        {
            Start();
            // Structure 15: front and rear share 30.
            MechLabLocationWidget widget = Widget(ChassisLocations.LeftTorso, 15f, 23f, 4f);

            widget.OnFrontArmorSubtract();
            Assert.Equal((20f, 4f, 26f, 10f), State(widget));
            widget.OnFrontArmorSubtract();
            Assert.Equal((15f, 4f, 26f, 15f), State(widget));
            widget.OnRearArmorAdd();
            Assert.Equal((15f, 5f, 25f, 15f), State(widget));
            widget.OnRearArmorAdd();
            widget.OnRearArmorAdd();
            widget.OnRearArmorAdd();
            Assert.Equal((10f, 20f, 10f, 20f), State(widget));
            widget.OnRearArmorSubtract();
            Assert.Equal((10f, 15f, 15f, 20f), State(widget));

            // An arm has no rear armour.
            MechLabLocationWidget arm = Widget(ChassisLocations.LeftArm, 15f, 0f, 0f);
            arm.OnRearArmorAdd();
            Assert.Equal((0f, 0f, 30f, 0f), State(arm));
        }

        [Fact]
        public void SetDataClampsLoadedArmourFrontFirst()
        {
            Start();

            Assert.Equal((20f, 0f, 20f, 0f), State(Widget(ChassisLocations.RightTorso, 10f, 25f, 10f)));
            Assert.Equal((12f, 8f, 12f, 8f), State(Widget(ChassisLocations.RightTorso, 10f, 12f, 10f)));
        }

        [Fact]
        public void MaxArmorRebalancesEachTorsoByRearAllocationRatio()
        {
            Start();
            // Empty torsos get caps of 20 front and 20 rear; the game fills both.
            MechLabPanel lab = Lab(100f, 0f, 0f);

            lab.OnMaxArmor();

            Assert.Equal((15f, 5f, 15f, 5f), State(lab.leftTorsoWidget));
            Assert.Equal((10f, 10f, 10f, 10f), State(lab.rightTorsoWidget));
            // A fifth of 20 is 4, rounded down to 0.
            Assert.Equal((20f, 0f, 20f, 0f), State(lab.centerTorsoWidget));
            Assert.Equal((20f, 0f, 20f, 0f), State(lab.headWidget));
        }

        [Fact]
        public void RulesOffLeaveTheGamesOwnHandlers()
        {
            Start(false);
            // Loaded over the shared total of 20, within the game's caps of 30 and 15.
            MechLabLocationWidget widget = Widget(ChassisLocations.CenterTorso, 10f, 23f, 12f);
            Assert.Equal((23f, 12f, 30f, 15f), State(widget));

            widget.OnFrontArmorAdd();
            widget.OnRearArmorAdd();
            Assert.Equal((28f, 15f, 30f, 15f), State(widget));
            widget.OnFrontArmorSubtract();
            widget.OnRearArmorSubtract();
            Assert.Equal((23f, 10f, 30f, 15f), State(widget));

            MechLabPanel lab = Lab(100f, 0f, 0f);
            lab.OnMaxArmor();
            Assert.Equal((30f, 15f, 30f, 15f), State(lab.leftTorsoWidget));
        }

        [Fact]
        public void FerroArmourWeighsLessInTheLabTonnage()
        {
            Start();
            // 112 points: 1.4 tons of standard armour, 1.25 of ferro.
            MechLabPanel lab = Lab(50f, 11f, 8f, "chassis_ferro");
            MechLabMechInfoWidget info = new MechLabMechInfoWidget { mechLab = lab };

            info.CalculateTonnage();

            Assert.Equal(1.25f, info.currentTonnage, 4);
            Assert.Equal("1.25 / 50", info.totalTonnage.text);
            Assert.Equal("48.75 tons remaining", info.remainingTonnage.text);
            Assert.Equal(UIColor.White, info.remainingTonnageColor.colorRef);
        }

        [Fact]
        public void FerroArmourWeighsLessInTheMechTonnage()
        {
            Start();
            // 96 points: 1.2 tons of standard armour, 1 of Clan ferro.
            MechDef mech = new MechDef { Chassis = new ChassisDef() };
            mech.Chassis.ChassisTags.AddRange(new[] { "chassis_ferro", "chassis_clan" });
            foreach (ChassisLocations location in Locations)
                Traverse.Create(mech).Property(location.ToString()).SetValue(new LocationLoadoutDef { AssignedArmor = 9f, AssignedRearArmor = Location(location, 10f).MaxRearArmor > 0f ? 8f : 0f });
            float tonnage = 10f;

            MechStatisticsRules.CalculateTonnage(mech, ref tonnage);

            Assert.Equal(9.8f, tonnage, 4);
        }

        [Fact]
        public void MaxArmorFitsMoreFerroPoints()
        {
            Start();
            // Torsos loaded 15 front and 5 rear are capped there; a ton buys 80 standard points.
            MechLabPanel standard = Lab(1f, 15f, 5f);
            MechLabPanel ferro = Lab(1f, 15f, 5f, "chassis_ferro");

            standard.OnMaxArmor();
            ferro.OnMaxArmor();

            Assert.Equal(80f, standard.LocationWidgets.Sum(w => w.currentArmor + w.currentRearArmor));
            Assert.Equal(89f, ferro.LocationWidgets.Sum(w => w.currentArmor + w.currentRearArmor));
            Assert.Equal(0.0125f, UnityGameInstance.BattleTechGame.MechStatisticsConstants.TONNAGE_PER_ARMOR_POINT);
        }
    }
}
