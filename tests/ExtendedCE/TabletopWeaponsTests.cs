/*
 * Tests the mod's tabletop-weapon and grognard rules through the game's own types. The constructor
 * restarts the mod, installs the test's CombatGameState as the running combat and adds a
 * gunnery-10 attacker at the origin; Actor places more units along x, and Ams writes a unit's AMS
 * counters straight into the static MechTTStatStore. Load builds defs through their patched
 * FromJSON, while Mount deserializes weapon JSON directly and runs InitStats. Chance asks the
 * combat's ToHit for a hit chance between the attacker and a target, and Multiplier divides one
 * weapon's chance by a plain MediumLaser's at the same distance, isolating the cluster, AMS,
 * guidance and gunnery factors.
 */
using BattleTech;
using BattleTech.UI;
using HarmonyLib;
using Newtonsoft.Json;
using SVGImporter;
using System.Linq;
using UnityEngine;
using Xunit;
using static Extended_CE.BTComponents;

namespace Tests
{
    /// <summary>
    /// Tabletop weapons and grognard rules (TTWeaponRanges.cs, TTGrognard.cs): defs read from their
    /// JSON text, to-hit, the HUD's tick marks and AMS line, the AMS report and vehicle motive crits.
    /// Started with the shipped settings (tabletop weapons on, loyal mode off) unless a test says.
    /// </summary>
    public class TabletopWeaponsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own combat, actors and
        /// messages; MechTTStatStore and the mod settings are static, so tests restart the mod and
        /// set or remove store entries themselves.
        /// </summary>
        private readonly CombatGameState combat = new CombatGameState();
        private readonly AbstractActor attacker;

        public TabletopWeaponsTests()
        {
            Mods.StartExtendedCE();
            UnityGameInstance.BattleTechGame.Combat = combat;
            // The attacker stands at x = 0; targets made with Actor(uid, 100f) are 100 away,
            // inside every Multiplier weapon's 300 short band.
            attacker = Actor("tt-attacker", 0f);
            // Gunnery 10 reaches every gunnery step of the missile bonus, which is the +0.15 in
            // the to-hit tests.
            attacker.pilot = new Pilot { Gunnery = 10 };
        }

        /// <summary>
        /// Adding the actor to AllActors is what lets the activation-end and HUD tests find it.
        /// </summary>
        private AbstractActor Actor(string uid, float x)
        {
            AbstractActor actor = new AbstractActor { uid = uid, GUID = uid, Combat = combat, CurrentPosition = new Vector3(x, 0f, 0f) };
            combat.AllActors.Add(actor);
            return actor;
        }

        private static TTRuleInfo Ams(string uid, int operating, int used, bool fired)
        {
            // Replaces any earlier entry for the uid and returns the new one, so a test can read
            // its counters after they change.
            return MechTTRuleInfo.MechTTStatStore[uid] = new TTRuleInfo { OperatingAMS = operating, AMSUsedThisTurn = used, AMSFired = fired };
        }

        /// <summary>A def as the game loads it: through its FromJSON and the patches on it.</summary>
        private static T Load<T>(string json) where T : new()
        {
            T def = new T();
            // Traverse finds FromJSON by name through reflection, so the def is filled as the game
            // fills it, with the mod's patches applied.
            Traverse.Create(def).Method("FromJSON", json).GetValue();
            return def;
        }

        /// <summary>A weapon mounted on the unit from the def in the JSON text, as it is (no FromJSON).</summary>
        private static Weapon Mount(AbstractActor parent, string json)
        {
            // InitStats creates the weapon's statistics from the def; the range test then
            // overrides some with Set and AddStatistic.
            Weapon weapon = new Weapon(parent, parent.Combat, new MechComponentRef { Def = JsonConvert.DeserializeObject<WeaponDef>(json) }, "weapon");
            weapon.InitStats();
            return weapon;
        }

        private float Chance(string json, AbstractActor target)
        {
            // Distance comes from the two actors' current positions, so only the x values given to
            // Actor matter.
            return combat.ToHit.GetToHitChance(attacker, Mount(attacker, json), target, attacker.CurrentPosition, target.CurrentPosition, 1, MeleeAttackType.NotSet, false);
        }

        /// <summary>The weapon's hit chance over that of a weapon without a missile or cluster rule at the same range.</summary>
        private float Multiplier(AbstractActor target, string subType, string tags = "", string more = "")
        {
            // Both weapons share ShotsWhenFired 2 and the bands 300/600/900 and differ only in
            // subtype, tags and extra fields; for example, a NarcBeacon against a target with one
            // unused AMS gives 0.5, half the laser's chance.
            string def = "{'ShotsWhenFired':2,'RangeSplit':[300,600,900],'MaxRange':900,'ComponentTags':[" + tags + "]" + more + ",'WeaponSubType':'";
            return Chance(def + subType + "'}", target) / Chance(def + "MediumLaser'}", target);
        }

        // Job 1: weapon defs.

        [Fact]
        public void WeaponDefFromJsonTakesGrognardRewriteEvenInLoyalMode()
        {
            // Loyal mode is on here, yet the grognard rewrite still changes a def loaded from
            // JSON.
            Mods.StartExtendedCE(settings => settings["TabletopRulesLoyalMode"] = true);

            WeaponDef ac2 = Load<WeaponDef>("{'Description':{'Id':'Weapon_Autocannon_AC2_2-Kali_Yama','Details':'loaded'},'WeaponSubType':'AC2','Damage':25,'HeatGenerated':1,'RefireModifier':2,'RangeSplit':[100,200,300],'MaxRange':300}");

            Assert.Equal(14f, ac2.Damage);
            Assert.Equal("+ 4 Dmg.", ac2.BonusValueA);
            Assert.Equal(3, ac2.HeatGenerated);
            Assert.Equal(0, ac2.RefireModifier);
            // Only the short band becomes 240; the medium and long bands and MaxRange stay as the
            // JSON gave them.
            Assert.Equal(new[] { 240f, 200f, 300f }, ac2.RangeSplit);
            Assert.Equal(300f, ac2.MaxRange);
            Assert.StartsWith("Intended for use as supporting fire", ac2.Description.Details);
        }

        [Fact]
        public void WeaponDefFromJsonTakesTabletopBandsHeatDamageAndTextBySubtypeAndTag()
        {
            // The same AC2 text is loaded with and without component_lightac so the two results
            // differ only by that tag.
            string ac2 = "{'Description':{'Id':'Weapon_Autocannon_AC2_2-Kali_Yama'},'WeaponSubType':'AC2','Damage':25,'HeatGenerated':1,'RangeSplit':[100,200,300],'MinRange':0,'ComponentTags':[";
            WeaponDef standard = Load<WeaponDef>(ac2 + "]}");
            WeaponDef light = Load<WeaponDef>(ac2 + "'component_lightac']}");
            WeaponDef lrm = Load<WeaponDef>("{'WeaponSubType':'LRM10','ComponentTags':['component_artemis'],'Damage':4,'HeatGenerated':6,'Instability':2,'RangeSplit':[120,240,360],'MinRange':90,'MaxRange':500,'ClusteringModifier':0.5}");

            // The grognard values (damage 14, heat 3) are changed by the tabletop ones.
            Assert.Equal(new[] { 240f, 480f, 720f }, standard.RangeSplit);
            Assert.Equal(120f, standard.MinRange);
            Assert.Equal(720f, standard.MaxRange);
            Assert.Equal(4, standard.HeatGenerated);
            Assert.Equal(4f, standard.Damage);
            // The light autocannon tag gives 180/360/540 and no minimum range, where the standard
            // AC2 gets 240/480/720 and 120.
            Assert.Equal(new[] { 180f, 360f, 540f }, light.RangeSplit);
            Assert.Equal(0f, light.MinRange);
            Assert.Equal(540f, light.MaxRange);

            // The LRM10's bands, minimum range, heat, damage and instability all replace the JSON
            // values; ClusteringModifier ends at 0, AccuracyModifier at 1, and the artemis tag
            // adds an Artemis mention to the new details.
            Assert.Equal(new[] { 210f, 420f, 630f }, lrm.RangeSplit);
            Assert.Equal(180f, lrm.MinRange);
            Assert.Equal(630f, lrm.MaxRange);
            Assert.Equal(8, lrm.HeatGenerated);
            Assert.Equal(5f, lrm.Damage);
            Assert.Equal(6f, lrm.Instability);
            Assert.Equal(1f, lrm.AccuracyModifier);
            Assert.Equal(0f, lrm.ClusteringModifier);
            Assert.StartsWith("The LRM10 rack of Long-Range Missiles", lrm.Description.Details);
            Assert.Contains("Artemis", lrm.Description.Details);
        }

        [Fact]
        public void LaserAndPpcSubtypesTakeBothRewrites()
        {
            // Instability is the grognard rewrite's, the bands the tabletop one's.
            foreach ((string subType, float instability, float[] bands) in new[]
            {
                ("LargeLaserER", 40f, new[] { 210f, 420f, 570f }),
                ("LargeLaserPulse", 45f, new[] { 90f, 210f, 300f }),
                ("MediumLaserER", 25f, new[] { 120f, 240f, 360f }),
                ("MediumLaserPulse", 30f, new[] { 60f, 120f, 180f }),
                ("SmallLaserER", 15f, new[] { 60f, 120f, 150f }),
                ("SmallLaserPulse", 15f, new[] { 30f, 60f, 90f }),
                ("PPCER", 50f, new[] { 210f, 420f, 690f }),
            })
            {
                // Instability 99 and bands 1, 2, 3 match none of the expected values, so equal
                // results show each one was replaced.
                WeaponDef def = Load<WeaponDef>("{'WeaponSubType':'" + subType + "','Instability':99,'RangeSplit':[1,2,3]}");
                Assert.Equal(instability, def.Instability);
                Assert.Equal(bands, def.RangeSplit);
            }
        }

        [Fact]
        public void SrmDefFromJsonResetsEvasionIgnored()
        {
            WeaponDef srm = Load<WeaponDef>("{'WeaponSubType':'SRM4','ShotsWhenFired':4,'EvasivePipsIgnored':2,'BonusValueA':'','BonusValueB':''}");

            // The JSON's 2 pips of evasion ignored are reset to 0.
            Assert.Equal(0f, srm.EvasivePipsIgnored);
        }

        [Fact]
        public void MissileHeatTakesBonusTextsInOrder()
        {
            // (4 / 2 + 1) x 3 = 9; -10% gives ceil(8.1) = 9, then +2 gives 11.
            WeaponDef srm = Load<WeaponDef>("{'WeaponSubType':'SRM4','ShotsWhenFired':4,'BonusValueA':'-10% Heat','BonusValueB':'+ 2 Heat'}");
            // Lower-case "heat" counts too: 6 x 2 = 12, + 20% gives 14.4, rounded up to 15.
            WeaponDef atm = Load<WeaponDef>("{'WeaponSubType':'SRM6','ShotsWhenFired':6,'ComponentTags':['component_type_clan','component_atm'],'BonusValueA':'+20% heat','BonusValueB':''}");

            Assert.Equal(11, srm.HeatGenerated);
            Assert.Equal(15, atm.HeatGenerated);
        }

        [Fact]
        public void AmmunitionBoxDefFromJsonSetsBinCapacityAndText()
        {
            // The LB2X ammo id raises a capacity of 30 to 90 and replaces the details; another
            // ammo id keeps 30 and its loaded text.
            AmmunitionBoxDef lbx = Load<AmmunitionBoxDef>("{'AmmoID':'Ammunition_LB2X','Capacity':30}");
            AmmunitionBoxDef other = Load<AmmunitionBoxDef>("{'AmmoID':'Ammunition_Other','Capacity':30,'Description':{'Details':'loaded'}}");

            Assert.Equal(90, lbx.Capacity);
            Assert.EndsWith("LB 2-X Ammo Bins each contain 45 Cluster Shot rounds and may feed multiple weapons.", lbx.Description.Details);
            Assert.Equal(30, other.Capacity);
            Assert.Equal("loaded", other.Description.Details);
        }

        [Fact]
        public void EcmAndEweIdsPointAtTabletopDefs()
        {
            // ECM and EWE ids gain a TT_ prefix wherever a def lists them: shop CSV rows, chassis
            // fixed equipment, mech and vehicle inventory; other ids and their order stay.
            ItemCollectionDef shop = new ItemCollectionDef();
            shop.FromCSV("Gear_Sensor_ECM_Guardian,1\nGear_HeatSink,2\nGear_Sensor_EWE_Angel,1");
            ChassisDef chassis = Load<ChassisDef>("{'FixedEquipment':[{'ComponentDefID':'Gear_Sensor_ECM_Guardian'},{'ComponentDefID':'Gear_Cockpit'}]}");
            MechDef mech = Load<MechDef>("{'Inventory':[{'ComponentDefID':'Gear_Sensor_EWE_Angel'}]}");
            VehicleDef vehicle = Load<VehicleDef>("{'Inventory':[{'ComponentDefID':'Gear_Sensor_ECM_Guardian'}]}");

            Assert.Equal(new[] { "TT_Gear_Sensor_ECM_Guardian", "Gear_HeatSink", "TT_Gear_Sensor_EWE_Angel" }, shop.Entries.Select(entry => entry.ID));
            Assert.Equal(new[] { "TT_Gear_Sensor_ECM_Guardian", "Gear_Cockpit" }, chassis.FixedEquipment.Select(item => item.ComponentDefID));
            Assert.Equal("TT_Gear_Sensor_EWE_Angel", mech.Inventory[0].ComponentDefID);
            Assert.Equal("TT_Gear_Sensor_ECM_Guardian", vehicle.Inventory[0].ComponentDefID);

            // Without tabletop weapons the ids stay.
            Mods.StartExtendedCE(settings => settings["TabletopWeapons"] = false);
            // The same shop is refilled; Entries[0] being the unprefixed id also shows FromCSV
            // replaced the earlier entries rather than appending to them.
            shop.FromCSV("Gear_Sensor_ECM_Guardian,1");
            Assert.Equal("Gear_Sensor_ECM_Guardian", shop.Entries[0].ID);
        }

        [Fact]
        public void ChassisDefFromJsonGetsDoubleHeatSinksAndMeleeByTonnage()
        {
            // With DHSEngineCooling 50 the chassis_DHS tag raises Heatsinks from 2 to 12, an
            // untagged chassis keeps 2, and MeleeDamage becomes the tonnage in both cases (55 and
            // 35).
            Mods.StartExtendedCE(settings => settings["DHSEngineCooling"] = 50);
            ChassisDef dhs = Load<ChassisDef>("{'ChassisTags':['chassis_DHS'],'Tonnage':55,'Heatsinks':2,'MeleeDamage':10}");
            ChassisDef single = Load<ChassisDef>("{'Tonnage':35,'Heatsinks':2,'MeleeDamage':10}");

            Assert.Equal(12, dhs.Heatsinks);
            Assert.Equal(55f, dhs.MeleeDamage);
            Assert.Equal(2, single.Heatsinks);
            Assert.Equal(35f, single.MeleeDamage);
        }

        private static UpgradeDef LoadUpgrade(string id, string uiName)
        {
            // Each upgrade starts with WalkSpeed and RunSpeed effects of 1.5, so the tests can see
            // which effects the rewrite keeps, drops or replaces.
            return Load<UpgradeDef>("{'Description':{'Id':'" + id + "','UIName':'" + uiName + "'},'statusEffects':[{'statisticData':{'statName':'WalkSpeed','modValue':'1.5'}},{'statisticData':{'statName':'RunSpeed','modValue':'1.5'}}]}");
        }

        [Fact]
        public void AmsUpgradeFromJsonTakesItsMissileDefenceByName()
        {
            UpgradeDef plain = LoadUpgrade("Gear_AMS", "AMS");
            UpgradeDef plus = LoadUpgrade("Gear_AMS_1", "AMS +");
            UpgradeDef plusPlus = LoadUpgrade("Gear_AMS_2", "AMS + +");

            // Matched by UI name: plain AMS loses both speed effects and gets an empty
            // BonusValueB; AMS + gets one damage-reduction effect and +1; AMS + + gets +2, a
            // missile-mod line and new details.
            Assert.Empty(plain.statusEffects);
            Assert.Equal("", plain.BonusValueB);
            Assert.Equal("StatusEffect-AMS-DMGREDUCED1", Assert.Single(plus.statusEffects).Description.Id);
            Assert.Equal("+1 Missile Defence", plus.BonusValueB);
            Assert.Equal("+2 Missile Defence", plusPlus.BonusValueB);
            Assert.Equal("+ Missile Mod Defence", plusPlus.BonusValueA);
            Assert.StartsWith("Introduced in 2617", plusPlus.Description.Details);
        }

        [Fact]
        public void MascUpgradeFromJsonKeepsOnlyItsSpeedEffect()
        {
            UpgradeDef masc = LoadUpgrade("Gear_MASC_1", "MASC");

            // With tabletop components on, MASC keeps a single speed effect at 1.33333333, stored
            // as text; with them off the kept effect is 1.15 and the bonus text names walk speed.
            Assert.Equal("1.33333333", Assert.Single(masc.statusEffects).statisticData.modValue);
            Assert.Equal("+ Run/Sprint", masc.BonusValueA);

            Mods.StartExtendedCE(settings => settings["TabletopComponents"] = false);
            masc = LoadUpgrade("Gear_MASC_1", "MASC");

            Assert.Equal("1.15", Assert.Single(masc.statusEffects).statisticData.modValue);
            Assert.Equal("+ 15% Walk", masc.BonusValueA);
        }

        [Fact]
        public void MovementFromJsonIsRoundedToWholeHexes()
        {
            MovementCapabilitiesDef movement = Load<MovementCapabilitiesDef>("{'MaxWalkDistance':140,'MaxSprintDistance':200}");
            MovementCapabilitiesDef urbanmech = Load<MovementCapabilitiesDef>("{'Description':{'Id':'movedef_urbanmech'},'MaxWalkDistance':95}");

            // 5 hexes walking, 8 running (7.5 rounded up).
            Assert.Equal(150f, movement.MaxWalkDistance);
            Assert.Equal(240f, movement.MaxSprintDistance);
            // The urbanmech movement def is handled on its own: a walk of 95 becomes 60 and its
            // sprint 90.
            Assert.Equal(60f, urbanmech.MaxWalkDistance);
            Assert.Equal(90f, urbanmech.MaxSprintDistance);

            Mods.StartExtendedCE(settings => settings["PreferSmoothingRatherThanStrict"] = true);
            // FromJSON is called directly on the same def, and MaxSprintDistance is recomputed
            // from the walk even though this JSON omits it.
            movement.FromJSON("{'MaxWalkDistance':140}");
            // With smoothing the sprint stays 7.5 hexes of 30, 225, instead of being rounded up to
            // 8 hexes (240).
            Assert.Equal(225f, movement.MaxSprintDistance);
        }

        [Fact]
        public void CombatConstantsFromJsonTakeTabletopValuesAndTexts()
        {
            CombatGameConstants constants = Load<CombatGameConstants>("{'Heat':{'MaxHeat':100,'ShutdownCausesInjury':true},'ToHit':{'ToHitLongRange':9}}");

            // Tabletop values replace the JSON's MaxHeat 100 and ToHitLongRange 9 and fill fields
            // it omits, such as walk heat, sensor distance, moving-target distances, move table
            // and the RUN and END TURN texts, while ShutdownCausesInjury keeps the JSON's true.
            Assert.Equal(150, constants.Heat.MaxHeat);
            Assert.Equal(3, constants.Heat.WalkHeat);
            Assert.True(constants.Heat.ShutdownCausesInjury);
            Assert.Equal(480f, constants.Visibility.BaseSensorDistance);
            Assert.Equal(4f, constants.ToHit.ToHitLongRange);
            Assert.Equal(new[] { 61f, 121f, 181f, 271f, 511f, 721f }, constants.ToHit.ToHitMovingTargetDistances);
            Assert.True(constants.ResolutionConstants.AllowTotalNegativeModifier);
            Assert.Equal(420f, constants.MoveConstants.MoveTable[13]);
            Assert.Equal("RUN", constants.CombatUIConstants.SprintDescription.Name);
            Assert.EndsWith("Running generates 6 heat.", constants.CombatUIConstants.SprintDescription.Details);
            Assert.Equal("END TURN", constants.CombatUIConstants.DoneDescriptionNoBrace.Name);
        }

        // Job 2: to-hit.

        [Fact]
        public void RangeModifierIsTheTabletopBandsModifier()
        {
            // Loading an empty constants object gives this combat the tabletop to-hit constants,
            // long range 4 among them.
            combat.Constants.FromJSON("{}");
            Weapon weapon = Mount(attacker, "{'MinRange':90,'RangeSplit':[180,360,540],'MaxRange':540}");
            // The multiplier and band modifiers go on the weapon's own statistics, on top of what
            // InitStats created.
            weapon.StatCollection.Set("MinRangeMultiplier", 2f);
            weapon.StatCollection.Set("ShortRangeModifier", -1f);
            weapon.StatCollection.AddStatistic("LongRangeModifier", 1f);

            // Inside minimum range: one more per 30 m inside it, from 1, times the multiplier.
            Assert.Equal(6f, combat.ToHit.GetRangeModifierForDist(weapon, 29f));
            // At exactly 90 only the short band applies: its modifier -1.
            Assert.Equal(-1f, combat.ToHit.GetRangeModifierForDist(weapon, 90f));
            // 180, the short band's edge, already counts as medium: 2; 540 is long, 4 plus the
            // added LongRangeModifier 1; beyond MaxRange, 6.
            Assert.Equal(2f, combat.ToHit.GetRangeModifierForDist(weapon, 180f));
            Assert.Equal(5f, combat.ToHit.GetRangeModifierForDist(weapon, 540f));
            Assert.Equal(6f, combat.ToHit.GetRangeModifierForDist(weapon, 541f));
        }

        [Fact]
        public void ExtendedLrmInsideMinimumRangeTakesFourMoreWithoutTabletopWeapons()
        {
            Mods.StartExtendedCE(settings => settings["TabletopWeapons"] = false);
            Weapon elrm = Mount(attacker, "{'MinRange':300,'ComponentTags':['component_elrm']}");
            Weapon lrm = Mount(attacker, "{'MinRange':300}");

            // Without tabletop weapons only a component_elrm weapon inside its 300 minimum takes a
            // flat 4; at the minimum, or for an untagged weapon, it is 0.
            Assert.Equal(4f, combat.ToHit.GetRangeModifierForDist(elrm, 100f));
            Assert.Equal(0f, combat.ToHit.GetRangeModifierForDist(elrm, 300f));
            Assert.Equal(0f, combat.ToHit.GetRangeModifierForDist(lrm, 100f));
        }

        [Fact]
        public void MissileHitChanceIsScaledByClusterAmsAndGunnery()
        {
            AbstractActor target = Actor("tt-target", 100f);
            // One operating AMS, none used or fired yet.
            Ams(target.uid, 1, 0, false);

            // Gunnery 10 reaches all three steps of 5 %.
            Assert.Equal(0.416666657f + 0.15f, Multiplier(target, "LRM10"), 5);
            Assert.Equal(0.5f, Multiplier(target, "NarcBeacon"), 5);
            // Gunnery 7 reaches two of the three steps: +0.10.
            attacker.pilot.Gunnery = 7;
            Assert.Equal(0.416666657f + 0.1f, Multiplier(target, "LRM10"), 5);
            // With the target's store entry gone the LRM10 factor rises from 0.4167 to 0.6333 and
            // the beacon keeps its full chance.
            MechTTRuleInfo.MechTTStatStore.Remove(target.uid);
            Assert.Equal(0.633333333f + 0.1f, Multiplier(target, "LRM10"), 5);
            Assert.Equal(1f, Multiplier(target, "NarcBeacon"), 5);
        }

        [Fact]
        public void GuidanceNeedsArtemisOrNarcOutsideEcmAndKeepsTheAmsPenalty()
        {
            AbstractActor target = Actor("tt-guided", 100f);
            Ams(target.uid, 1, 0, false);

            // Artemis helps an LRM's direct shot only: without a line of fire it fires indirectly.
            string lrm = ",'Type':'LRM','IndirectFireCapable':true";
            Assert.Equal(0.416666657f + 0.15f, Multiplier(target, "LRM10", "'component_artemis'", lrm), 5);
            // With a clear line of fire Artemis applies, raising the LRM10's 0.4167 to 0.5148.
            attacker.VisibilityCache.targets[target] = new VisibilityCache.TargetVisibility { LineOfFireLevel = LineOfFireLevel.LOFClear };
            Assert.Equal(0.514814854f + 0.15f, Multiplier(target, "LRM10", "'component_artemis'", lrm), 5);
            // A NARC beacon on the target gives an untagged LRM10 the same guided value and an
            // SRM2 0.5833.
            combat.EffectManager.effects.Add(new Effect("narc", new EffectData { Description = new DescriptionDef("StatusEffect-NARC-Beacon", "", "", "") }, target));
            Assert.Equal(0.514814854f + 0.15f, Multiplier(target, "LRM10"), 5);
            Assert.Equal(0.583333313f + 0.15f, Multiplier(target, "SRM2"), 5);
            // An ECM ghost effect on the target cancels the guidance: the Artemis LRM10 falls back
            // to 0.4167 though the beacon is still there.
            combat.EffectManager.effects.Add(new Effect("ecm", new EffectData { Description = new DescriptionDef("ECMStealth_GhostEffect_Allies", "", "", "") }, target));
            Assert.Equal(0.416666657f + 0.15f, Multiplier(target, "LRM10", "'component_artemis'"), 5);
        }

        [Fact]
        public void StreakKeepsFullChanceUnlessAmsButInfernoTakesTheClusterRule()
        {
            AbstractActor target = Actor("tt-streak", 100f);
            MechTTRuleInfo.MechTTStatStore.Remove(target.uid);

            // No AMS entry: a streak SRM4 keeps the full chance 1, but HeatDamage 6 makes it take
            // the cluster factor 0.6597 plus 0.15.
            Assert.Equal(1f, Multiplier(target, "SRM4", "'component_streak'"), 5);
            Assert.Equal(0.659722209f + 0.15f, Multiplier(target, "SRM4", "'component_streak'", ",'HeatDamage':6"), 5);
            // Two operating AMS with one unused cut the streak to 0.6.
            Ams(target.uid, 2, 1, false);
            Assert.Equal(0.6f, Multiplier(target, "SRM4", "'component_streak'"), 5);
            // Once every AMS is used the penalty stops.
            Ams(target.uid, 2, 2, false);
            // With both AMS used an SRM2 gets only its cluster factor 0.7083 and the gunnery
            // bonus.
            Assert.Equal(0.708333313f + 0.15f, Multiplier(target, "SRM2"), 5);
        }

        [Fact]
        public void UltraAndLbxAutocannonsTakeTheClusterRuleByShotsAndSetting()
        {
            AbstractActor target = Actor("tt-cluster", 100f);
            MechTTRuleInfo.MechTTStatStore.Remove(target.uid);

            // Two shots take the two-shot table and the rapid-fire steps.
            Assert.Equal(0.708333313f + 0.15f, Multiplier(target, "UAC5"), 5);
            // LB10X takes the cluster factor 0.6333 without the gunnery bonus, and none at all
            // once TTWpnRangeLBXClusterModifier is off.
            Assert.Equal(0.633333333f, Multiplier(target, "LB10X"), 5);
            Mods.StartExtendedCE(settings => settings["TTWpnRangeLBXClusterModifier"] = false);
            Assert.Equal(1f, Multiplier(target, "LB10X"), 5);
        }

        [Fact]
        public void ExtendedLrmInsideMinimumRangeHalvesItsClusterChance()
        {
            AbstractActor target = Actor("tt-close", 100f);
            MechTTRuleInfo.MechTTStatStore.Remove(target.uid);

            // (0.633 + 0.15) x (0.5 + 0.075)
            Assert.Equal((0.633333333f + 0.15f) * 0.575f, Multiplier(target, "LRM20", "'component_elrm'", ",'MinRange':300"), 5);
            // With MinRange 90 the target at 100 is outside minimum range, so there is no halving.
            Assert.Equal(0.633333333f + 0.15f, Multiplier(target, "LRM20", "'component_elrm'", ",'MinRange':90"), 5);
        }

        [Fact]
        public void CorrectedRollIsTheRawRollLessTheStreakBreaker()
        {
            AttackDirector.AttackSequence sequence = new AttackDirector.AttackSequence();
            Team team = new Team { StreakBreakingValue = 0.25f };

            // With the setting off the team's value is ignored; on, 0.7 - 0.25 = 0.45; a null team
            // leaves the roll as it is.
            Assert.Equal(0.7f, sequence.GetCorrectedRoll(0.7f, team));
            Mods.StartExtendedCE(settings => settings["PlayerHasStreakBreaker"] = true);
            Assert.Equal(0.45f, sequence.GetCorrectedRoll(0.7f, team), 5);
            Assert.Equal(0.7f, sequence.GetCorrectedRoll(0.7f, null));
        }

        // Job 3: HUD and AMS.

        [Fact]
        public void TickMarksAreColouredByRangeBand()
        {
            AbstractActor target = Actor("tt-marked", 100f);
            UIManager ui = new UIManager();
            UILookAndColorConstants colours = ui.UILookAndColorConstants;
            // Each tick colour gets its own red value so the assertions can tell which colour a
            // bracket took.
            colours.TickMarkOptimal.color.r = 0.1f;
            colours.TickMarkNonOptimal.color.r = 0.2f;
            colours.TickMarkTargetedOptimal.color.r = 0.3f;
            colours.TickMarkTargetedNonOptimal.color.r = 0.4f;
            CombatHUD hud = new CombatHUD { SelectedActor = attacker };
            hud.SelectionHandler.ActiveState.FiringPreview.previews[target] = new FiringPreviewManager.PreviewInfo { availability = FiringPreviewManager.TargetAvailability.Available, LOFLevel = LineOfFireLevel.LOFClear };
            // Three weapons, all reaching the target at 100: inside the first's short band, on the
            // second's short-band edge, and inside the third's 120 minimum range.
            foreach (string json in new[] { "{'Damage':10,'RangeSplit':[150,300,450],'MaxRange':450}", "{'RangeSplit':[100,200,300],'MaxRange':300}", "{'MinRange':120,'RangeSplit':[200,300,400],'MaxRange':400}" })
            {
                hud.WeaponPanel.WeaponSlots.Add(new CombatHUDWeaponSlot { displayedWeapon = Mount(attacker, json) });
            }
            // Four brackets per side for three weapons; the assertions expect the fourth hidden,
            // and sizes scaled between 0.5 and 1.5 by damage over maxDamage 40.
            CombatHUDWeaponTickMarks marks = new CombatHUDWeaponTickMarks
            {
                Owner = target, HUD = hud, uiManager = ui, tickMarksShown = 3, timeSinceLastTickMarkChange = 1f, timeEachTickMark = 0.1f,
                maxDamage = 40f, minIndividualScale = 0.5f, maxIndividualScale = 1.5f,
                LeftBrackets = new[] { new GameObject(), new GameObject(), new GameObject(), new GameObject() },
                RightBrackets = new[] { new GameObject(), new GameObject(), new GameObject(), new GameObject() },
            };
            SVGImage[] left = { new SVGImage(), new SVGImage(), new SVGImage(), new SVGImage() };
            Traverse.Create(marks).Property("LeftBracketSVGs").SetValue(left);
            Traverse.Create(marks).Property("RightBracketSVGs").SetValue(new[] { new SVGImage(), new SVGImage(), new SVGImage(), new SVGImage() });

            marks.UpdateTicksShown();

            // Short band: the targeted optimal colour made green; the short edge is medium; inside minimum range is not optimal.
            Assert.Equal(new[] { 0.3f, 0.1f, 0.2f }, left.Take(3).Select(svg => svg.color.r));
            Assert.Equal(1f, left[0].color.g);
            Assert.Equal(new[] { true, true, true, false }, marks.LeftBrackets.Select(bracket => bracket.activeSelf));
            // 10 damage of the largest volley's 40: a quarter of the way from the smallest scale to the largest.
            Assert.Equal(0.75f, marks.LeftBrackets[0].transform.localScale.x, 5);

            // Once the target is selected, the short-edge slot takes the targeted optimal colour
            // and the minimum-range slot the targeted non-optimal one.
            hud.SelectedTarget = target;
            marks.UpdateTicksShown();
            Assert.Equal(new[] { 0.3f, 0.3f, 0.4f }, left.Take(3).Select(svg => svg.color.r));
        }

        [Fact]
        public void ActorPanelShowsAmsLeftThisTurn()
        {
            AbstractActor actor = Actor("tt-panel", 0f);
            // Three operating, one used and one fired: the panel shows 1 active, so a fired AMS
            // counts as spent before activation end.
            Ams(actor.uid, 3, 1, true);
            CombatHUDActorDetailsDisplay panel = new CombatHUDActorDetailsDisplay { DisplayedActor = actor };

            panel.RefreshECMDisplay();
            Assert.True(panel.ECMHolder.activeSelf);
            Assert.Equal("1 Active AMS", panel.ECMText.text);

            // With ECM installed the AMS count is appended to the ECM text.
            actor.HasECMAbilityInstalled = true;
            panel.ECMText.SetText("ECM");
            panel.RefreshECMDisplay();
            Assert.Equal("ECM + 1 Active AMS", panel.ECMText.text);

            // A unit with no store entry leaves the text as it was.
            panel.DisplayedActor = Actor("tt-no-ams", 0f);
            MechTTRuleInfo.MechTTStatStore.Remove("tt-no-ams");
            panel.RefreshECMDisplay();
            Assert.Equal("ECM + 1 Active AMS", panel.ECMText.text);
        }

        [Fact]
        public void ActivationEndReportsEachFiredAmsOfLiveUnits()
        {
            AbstractActor ending = Actor("tt-ending", 0f);
            TTRuleInfo endingAms = Ams(ending.uid, 1, 1, false);
            TTRuleInfo lastAms = Ams(Actor("tt-last", 0f).uid, 2, 1, true);
            AbstractActor dead = Actor("tt-dead", 0f);
            dead.IsDead = true;
            TTRuleInfo deadAms = Ams(dead.uid, 2, 0, true);

            // The ending unit's used count goes back to 0; each fired AMS, the dead unit's too,
            // becomes one more used and loses its flag, but only the live tt-last, now 2 of 2,
            // gets a report.
            ending.OnActivationEnd("ending", 1);

            Assert.Equal(0, endingAms.AMSUsedThisTurn);
            Assert.Equal(2, lastAms.AMSUsedThisTurn);
            Assert.Equal(1, deadAms.AMSUsedThisTurn);
            Assert.False(lastAms.AMSFired || deadAms.AMSFired);
            ShowActorInfoSequence report = Assert.Single(combat.MessageCenter.messages.OfType<AddSequenceToStackMessage>()).sequence;
            Assert.Equal("tt-last", report.actor.uid);
            Assert.Equal("ALL AMS FIRED", report.text);
        }

        // Job 4: vehicle motive crits.

        private Vehicle Tank(string tags, VehicleChassisLocations location)
        {
            // The unit has 30 of 40 structure at the given location and one motive-system
            // component mounted there; the tags pass through VehicleDef.FromJSON.
            Vehicle tank = new Vehicle { uid = "tt-tank", GUID = "tt-tank", Combat = combat, VehicleDef = Load<VehicleDef>("{'VehicleTags':[" + tags + "]}") };
            tank.structure[(int)location] = 30f;
            tank.maxStructure[location] = 40f;
            MechComponentDef motive = new MechComponentDef { Description = new DescriptionDef("Gear_BEX_MotiveSystem", "", "", "") };
            tank.allComponents.Add(new MechComponent(tank, combat, new VehicleComponentRef { Def = motive, MountedLocation = location }, "motive"));
            return tank;
        }

        private int MotiveCrits(Vehicle tank, VehicleChassisLocations location, string weapon, params float[] rolls)
        {
            // Each roll is seeded and paired with one 20-damage hit, and the count covers every
            // motive-damage message the combat has posted so far, not only this call's.
            combat.Constants.FromJSON("{'ResolutionConstants':{'MinCritChance':0.1}}");
            combat.AttackDirector.randomCache.AddRange(rolls);
            foreach (float roll in rolls)
            {
                tank.TakeWeaponDamage(new WeaponHitInfo { attackerId = attacker.GUID }, (int)location, Mount(attacker, weapon), 20f, 0f, 0, DamageType.Combat);
            }
            return combat.MessageCenter.messages.OfType<AddSequenceToStackMessage>().Count(message => message.sequence.text == "MOTIVE SYSTEM DAMAGE");
        }

        [Fact]
        public void WeaponDamageMayCritAVehicleMotiveSystem()
        {
            Vehicle tank = Tank("'unit_tracks'", VehicleChassisLocations.Left);

            // A quarter of the structure lost, halved for tracks: 0.125.
            Assert.Equal(0, MotiveCrits(tank, VehicleChassisLocations.Left, "{'Damage':20}", 0.13f));
            Assert.Equal(1, MotiveCrits(tank, VehicleChassisLocations.Left, "{'Damage':20}", 0.12f));
            Assert.Contains(combat.EffectManager.GetAllEffectsTargeting(tank), effect => effect.id == "motiveSystemLoss");
        }

        [Fact]
        public void MotiveCritChanceFallsForFrontAndMissileVolleysAndVtolsHaveNone()
        {
            Vehicle hover = Tank("'unit_hover'", VehicleChassisLocations.Front);
            // 0.25 halved at the front, a fifth for each missile of a volley: 0.025.
            Assert.Equal(0, MotiveCrits(hover, VehicleChassisLocations.Front, "{'WeaponSubType':'LRM10','ShotsWhenFired':10,'Damage':4}", 0.03f));
            Assert.Equal(1, MotiveCrits(hover, VehicleChassisLocations.Front, "{'WeaponSubType':'LRM10','ShotsWhenFired':10,'Damage':4}", 0.02f));

            Vehicle vtol = Tank("'unit_vtol'", VehicleChassisLocations.Rear);
            // The count is cumulative, so this 1 is the hover's earlier message: a roll of 0 still
            // adds no crit for the VTOL.
            Assert.Equal(1, MotiveCrits(vtol, VehicleChassisLocations.Rear, "{'Damage':20}", 0f));
        }
    }
}
