/*
 * Checks how Extended_CE reworks pilot abilities, unit stats and the TSM chassis, each through a
 * game entry point: AbilityDef.FromJSON, SGBarracksSkillPip.Initialize, Pilot.InitAbilities,
 * Mech.InitEffectStats, the move and activation events, and
 * CombatHUDWeaponSlot.RefreshDisplayedWeapon. Each test first calls Mods.StartExtendedCE,
 * sometimes with a callback that switches settings off or on. It then builds bare game objects
 * through the helpers below and asserts on the rewritten text, stats or effects. Some gates also
 * read the campaign's Story.MaximumDebt, so those tests set Simulation to null or to a
 * SimGameState with a chosen debt. Unit gives every unit the same uid, "unit", so each call
 * replaces that key's TTRuleInfo in the static MechTTStatStore.
 */
using BattleTech;
using BattleTech.UI;
using System.Linq;
using Xunit;
using static Extended_CE.BTComponents;

namespace Tests
{
    public class AbilitiesAndStatsTests
    {
        /// <summary>
        /// Builds an AbilityDef from inline JSON through FromJSON, so the mod's load-time rewrite
        /// runs just as it would for a def read from disk.
        /// </summary>
        private static AbilityDef Load(string json)
        {
            AbilityDef def = new AbilityDef();
            // Single quotes stand in for double quotes so the JSON can be written inside C#
            // strings without escapes; no value here may hold an apostrophe.
            def.FromJSON(json.Replace('\'', '"'));
            return def;
        }

        private static AbilityDef Def(string id)
        {
            // Details is "stock" and there is one effect with empty durationData, so a test can
            // tell a rewritten description from an untouched one.
            return Load("{'Description':{'Id':'" + id + "','Details':'stock'},'EffectData':[{'durationData':{}}]}");
        }

        /// <summary>
        /// Builds a mech whose pilot holds one Ability per id given, with an empty combat and
        /// chassis; with no ids, the pilot has no abilities.
        /// </summary>
        private static Mech Unit(params string[] abilityIds)
        {
            Pilot pilot = new Pilot { pilotDef = new PilotDef() };
            foreach (string id in abilityIds) pilot.Abilities.Add(new Ability(Def(id)));
            // The store is keyed by uid, and every unit made here has uid "unit", so this replaces
            // any entry left by an earlier call.
            MechTTRuleInfo.MechTTStatStore["unit"] = new TTRuleInfo();
            return new Mech { uid = "unit", pilot = pilot, Combat = new CombatGameState(), MechDef = new MechDef { Chassis = new ChassisDef() } };
        }

        /// <summary>
        /// Mounts a weapon of the given subtype on the mech, with its damage and a fixed heat of
        /// 10, and adds it to allComponents so whole-mech effects reach it.
        /// </summary>
        private static Weapon Arm(Mech mech, WeaponSubType subType, float damage)
        {
            Weapon weapon = new Weapon(mech, mech.Combat, new MechComponentRef { Def = new WeaponDef { WeaponSubType = subType } }, subType.ToString());
            weapon.StatCollection.AddStatistic("DamagePerShot", damage);
            weapon.StatCollection.AddStatistic("HeatGenerated", 10f);
            mech.allComponents.Add(weapon);
            return weapon;
        }

        /// <summary>
        /// Simulates a finished move: the path's MaxCost is 120, so costLeft is the share of the
        /// move left unspent, and the Bulwark decision is read back from BracedLastRound.
        /// </summary>
        private static bool BracedAfterMove(Mech mech, float costLeft)
        {
            mech.Pathing = new Pathing { HasPath = true, CostLeft = costLeft, MaxCost = 120f };
            // OnMoveComplete is where the braced state is decided, so Pathing must be set before
            // this call.
            mech.OnMoveComplete("move", 1);
            return mech.BracedLastRound;
        }

        [Fact]
        public void AbilityDefsAreRewrittenAtLoadForRunRulesAndTabletopWeapons()
        {
            // With no callback, every setting keeps its default; other tests switch run rules off
            // to show the contrast.
            Mods.StartExtendedCE();

            AbilityDef p8 = Load("{'Description':{'Id':'AbilityDefP8','Name':'Multi-Target'},'EffectData':[{'durationData':{'duration':3}}]}");
            Assert.Equal("FOCUSED BALANCE", p8.Description.Name);
            Assert.Contains("for this turn. Penalties to movement by increased heat levels are removed.", p8.Description.Details);
            // The rewrite changes a P8 loaded as a 3-turn multi-target ability into a
            // self-targeted ability used in the init phase, with a cooldown of 2 and a duration
            // cut from 3 to 1.
            Assert.Equal((AbilityDef.TargetingType.SelfTarget, AbilityDef.ActivationTiming.InitPhase, 2, 1), (p8.Targeting, p8.ActivationTime, p8.ActivationCooldown, p8.EffectData[0].durationData.duration));

            // Only the first of T8A's two effects survives the rewrite, and a sentence is appended
            // to its details.
            AbilityDef t8a = Load("{'Description':{'Id':'AbilityDefT8A'},'EffectData':[{'Description':{'Id':'kept'}},{'Description':{'Id':'dropped'}}]}");
            Assert.Equal("kept", Assert.Single(t8a.EffectData).Description.Id);
            Assert.EndsWith("if the previous turns movement amounted to zero modifier to accuracy.", t8a.Description.Details);

            // Gunnery trait 7 keeps its own ShortDesc and gains one line per missile or rapid-fire
            // bonus, each at +10%.
            AbilityDef trait = Load("{'Description':{'Id':'TraitDefWeaponHit7'},'ShortDesc':'+1 Hit'}");
            Assert.Equal("+1 Hit\n+10% SRM Missile Modifier\n+10% LRM Missile Modifier\n+10% Rapid Fire Modifier", trait.ShortDesc);
        }

        [Fact]
        public void GunneryTraitBonusCountsTheStepsReachedAndReadsTen()
        {
            // A step size of 0 drops the LRM bonus line that trait 7 shows with default settings.
            Mods.StartExtendedCE(settings => settings["TTLRMStepSize"] = 0);

            // Trait 4 gains no line, so an empty ShortDesc stays empty.
            Assert.Equal("", Load("{'Description':{'Id':'TraitDefWeaponHit4'},'ShortDesc':''}").ShortDesc);
            // Trait 10 gains the SRM and rapid-fire lines at +15%; with the empty ShortDesc, the
            // text starts with the newline.
            Assert.Equal("\n+15% SRM Missile Modifier\n+15% Rapid Fire Modifier", Load("{'Description':{'Id':'TraitDefWeaponHit10'},'ShortDesc':''}").ShortDesc);
        }

        [Fact]
        public void WithoutRunRulesAbilityDefsKeepTheirOwnText()
        {
            Mods.StartExtendedCE(settings => settings["UsingRunMovementRules"] = false);

            AbilityDef p8 = Load("{'Description':{'Id':'AbilityDefP8','Name':'Multi-Target'},'EffectData':[{'durationData':{'duration':3}}]}");
            AbilityDef t8a = Load("{'Description':{'Id':'AbilityDefT8A'},'EffectData':[{},{}]}");
            // Name, duration and both T8A effects stay as loaded, which shows that both rewrites
            // depend on the run rules.
            Assert.Equal(("Multi-Target", 3, 2), (p8.Description.Name, p8.EffectData[0].durationData.duration, t8a.EffectData.Count));
        }

        [Fact]
        public void BulwarkBracesAWalkButNotARun()
        {
            Mods.StartExtendedCE();
            // No campaign is loaded, so only the all-modes setting, left at its default, can turn
            // the Bulwark rework on.
            UnityGameInstance.BattleTechGame.Simulation = null;

            // 41 of 120 is more than a third left, so the move counts as a walk and the Gu5 pilot
            // braces; at exactly 40 it does not.
            Assert.True(BracedAfterMove(Unit("AbilityDefGu5"), 41f));
            // A third of the move's cost left is a run.
            Assert.False(BracedAfterMove(Unit("AbilityDefGu5"), 40f));
        }

        [Fact]
        public void BulwarkNeedsTheAbilityOpenGroundAndItsCampaignMode()
        {
            // With the all-modes switch off, Bulwark depends on the campaign debt gate set just
            // below.
            Mods.StartExtendedCE(settings => settings["UseBulwarkReworkAllModes"] = false);
            UnityGameInstance.BattleTechGame.Simulation = new SimGameState();
            UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt = 42;

            // With 100 of 120 left, the move is a walk, but a pilot without Gu5 does not brace.
            Assert.False(BracedAfterMove(Unit("AbilityDefP8"), 100f));
            Mech inCover = Unit("AbilityDefGu5");
            // A design mask that grants guarded counts as cover, and Bulwark needs open ground.
            inCover.occupiedDesignMask = new DesignMaskDef { grantsGuarded = true };
            Assert.False(BracedAfterMove(inCover, 100f));
            Assert.True(BracedAfterMove(Unit("AbilityDefGu5"), 100f));
            UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt = 41;
            Assert.False(BracedAfterMove(Unit("AbilityDefGu5"), 100f));
        }

        [Fact]
        public void BarracksPipAndPilotShowTheReworkedAbilityTexts()
        {
            Mods.StartExtendedCE();
            // Outside a campaign, these texts follow only the all-modes defaults.
            UnityGameInstance.BattleTechGame.Simulation = null;

            AbilityDef gu5 = Def("AbilityDefGu5"), p8 = Def("AbilityDefP8"), p5 = Def("AbilityDefP5");
            SGBarracksSkillPip pip = new SGBarracksSkillPip();
            // Initialize rewrites Details on the def it is handed, so the assertions below read
            // the same def objects.
            pip.Initialize(gu5);
            pip.Initialize(p8);
            pip.Initialize(p5);
            Assert.StartsWith("PASSIVE: When walking outside of COVER, if not a run, sprint or jump", gu5.Description.Details);
            Assert.StartsWith("PASSIVE: Accuracy penalties to firing from movement", p8.Description.Details);
            Assert.Contains("Penalties to movement by increased heat levels are halved", p5.Description.Details);

            Pilot pilot = new Pilot { pilotDef = new PilotDef { AbilityDefs = { Def("AbilityDefGu5"), Def("AbilityDefP5") } } };
            // InitAbilities applies the reworked texts to the pilot's own abilities too, and Gu5
            // loses all its effects, since its bracing is handled on move completion.
            pilot.InitAbilities();
            Assert.Equal(gu5.Description.Details, pilot.Abilities[0].Def.Description.Details);
            Assert.Empty(pilot.Abilities[0].Def.EffectData);
            Assert.Equal(p5.Description.Details, pilot.Abilities[1].Def.Description.Details);
        }

        [Fact]
        public void BarracksTextsFollowTheirOwnCampaignModeGates()
        {
            Mods.StartExtendedCE(settings =>
            {
                // All three all-modes switches are off, so the debt of 62 below decides each
                // rework on its own campaign gate.
                settings["UsingRunMovementRules"] = false;
                settings["UseBulwarkReworkAllModes"] = false;
                settings["UseHeatMovementRulesAllModes"] = false;
            });
            UnityGameInstance.BattleTechGame.Simulation = new SimGameState();
            UnityGameInstance.BattleTechGame.Simulation.Constants.Story.MaximumDebt = 62;

            AbilityDef gu5 = Def("AbilityDefGu5"), p8 = Def("AbilityDefP8");
            new SGBarracksSkillPip().Initialize(gu5);
            new SGBarracksSkillPip().Initialize(p8);
            // Bulwark is on by its debt gate, but with run rules off its text says moving and
            // drops the run case.
            Assert.StartsWith("PASSIVE: When moving outside of COVER, if not a sprint or jump", gu5.Description.Details);
            // P8's rework needs run rules, so its details stay "stock" even in this campaign.
            Assert.Equal("stock", p8.Description.Details);
        }

        [Fact]
        public void EffectStatsAreAddedAndMaxEvasivePipsIsFourWithoutRunRules()
        {
            Mods.StartExtendedCE(settings => settings["UsingRunMovementRules"] = false);

            Mech mech = Unit();
            // 6 is above the cap, so the assertion can show the cap of 4 applied without run
            // rules.
            mech.StatCollection.AddStatistic("MaxEvasivePips", 6);
            mech.InitEffectStats();
            Assert.Equal(4, mech.StatCollection.GetValue<int>("MaxEvasivePips"));
            // InitEffectStats adds each of these stats, even for a pilot with no abilities.
            Assert.All(new[] { "HalfHeatMovementPenalties", "LeftArm.Accuracy", "RightArm.Accuracy", "MoraleBonusGainStackable", "CanUseFocusedBalance" },
                stat => Assert.True(mech.StatCollection.ContainsStatistic(stat)));
        }

        [Fact]
        public void RunRulesKeepTheUnitsOwnMaxEvasivePips()
        {
            Mods.StartExtendedCE();

            Mech mech = Unit();
            mech.StatCollection.AddStatistic("MaxEvasivePips", 6);
            mech.InitEffectStats();
            // With run rules on, the unit keeps its 6 pips; the cap of 4 applies only without
            // them.
            Assert.Equal(6, mech.StatCollection.GetValue<int>("MaxEvasivePips"));
        }

        [Fact]
        public void ActivationLetsOnlyAFocusedBalancePilotUseIt()
        {
            Mods.StartExtendedCE();

            // Both pilots have Gu5; only focused also has P8, which alone grants the Focused
            // Balance ability.
            Mech focused = Unit("AbilityDefGu5", "AbilityDefP8"), other = Unit("AbilityDefGu5");
            foreach (Mech mech in new[] { focused, other })
            {
                mech.InitEffectStats();
                // InitEffectStats must come first, since it adds the CanUseFocusedBalance stat
                // that activation then sets.
                mech.OnActivationBegin("begin", 1);
            }
            Assert.True(focused.StatCollection.GetValue<bool>("CanUseFocusedBalance"));
            Assert.False(other.StatCollection.GetValue<bool>("CanUseFocusedBalance"));
        }

        /// <summary>
        /// Builds a TSM mech at the given heat, with walk 120, run 180, a 40-damage melee weapon
        /// and a 25-damage medium laser.
        /// </summary>
        private static (Mech, Weapon, Weapon) HotTSM(int heat)
        {
            Mech mech = Unit();
            // The game instance's Combat is pointed at this mech's combat, whose EffectManager the
            // assertions then read.
            UnityGameInstance.BattleTechGame.Combat = mech.Combat;
            mech.MechDef.Chassis.ChassisTags.Add("chassis_TSM");
            mech.CurrentHeat = heat;
            mech.StatCollection.AddStatistic("WalkSpeed", 120f);
            mech.StatCollection.AddStatistic("RunSpeed", 180f);
            return (mech, Arm(mech, WeaponSubType.Melee, 40f), Arm(mech, WeaponSubType.MediumLaser, 25f));
        }

        [Fact]
        public void HotTSMChassisGainsWalkRunAndMeleeEffects()
        {
            Mods.StartExtendedCE();

            (Mech mech, Weapon fist, Weapon laser) = HotTSM(27);
            // OnActivationEnd is where the TSM bonuses are applied, given the chassis_TSM tag and
            // enough heat.
            mech.OnActivationEnd("end", 1);
            Assert.Equal(new[] { "TSMBonusWalkEffect", "TSMBonusRunEffect", "TSMBonusMeleeEffect" }, mech.Combat.EffectManager.GetAllEffectsTargeting(mech).Select(e => e.id));
            // At heat 27, walk goes from 120 to 165 (+45), run from 180 to 255 (+75), and melee
            // damage doubles from 40 to 80; the laser keeps its 25.
            Assert.Equal((165f, 255f, 80f, 25f), (mech.StatCollection.GetValue<float>("WalkSpeed"), mech.StatCollection.GetValue<float>("RunSpeed"), fist.DamagePerShot, laser.DamagePerShot));
        }

        [Fact]
        public void TSMNeedsHeat27AndCoreManualPatch()
        {
            Mods.StartExtendedCE();
            (Mech cool, _, _) = HotTSM(26);
            cool.OnActivationEnd("end", 1);
            // At heat 26 no TSM effect is created, so 27 is the lowest heat that triggers it.
            Assert.Empty(cool.Combat.EffectManager.effects);

            // With RunningWithCustomBundle on, TSM stays off even at heat 27.
            Mods.StartExtendedCE(settings => settings["RunningWithCustomBundle"] = true);
            (Mech hot, _, _) = HotTSM(27);
            hot.OnActivationEnd("end", 1);
            Assert.Empty(hot.Combat.EffectManager.effects);
        }

        [Fact]
        public void WeaponSlotShowsTheNewAttackModesAsMelee()
        {
            // RunningWithCustomBundle turns on the extra selection types tested below.
            Mods.StartExtendedCE(settings => settings["RunningWithCustomBundle"] = true);
            Mech mech = Unit();
            CombatHUDWeaponSlot slot = new CombatHUDWeaponSlot { HUD = new CombatHUD(), displayedWeapon = Arm(mech, WeaponSubType.MediumLaser, 25f) };
            // The melee display leaves the ranged damage and heat unset.
            foreach (SelectionType selection in new[] { SelectionType.Melee, SelectionType.FireJump, SelectionType.ChargeFullThrust, SelectionType.VstepForward, SelectionType.HullDown })
            {
                slot.HUD.SelectionHandler.ActiveState.SelectionType = selection;
                slot.RefreshDisplayedWeapon();
                Assert.Equal((0, 0), (slot.displayedDamage, slot.displayedHeat));
            }
            // FireMorale is not among the melee-style selections, so the slot shows the weapon's
            // own damage and heat.
            slot.HUD.SelectionHandler.ActiveState.SelectionType = SelectionType.FireMorale;
            slot.RefreshDisplayedWeapon();
            // 25 and 10 are the DamagePerShot and HeatGenerated stats set by Arm.
            Assert.Equal((25, 10), (slot.displayedDamage, slot.displayedHeat));
        }
    }
}
