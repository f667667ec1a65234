/*
 * Checks switching ammunition and firing modes under ExtendedCE. Clicking a weapon's HUD slot
 * moves autocannons, LB-X, ATM, SRM and rotary autocannons to their next mode. The AI picks modes
 * at turn start and before an attack, and a completed contract puts every weapon back in its first
 * mode. Each test builds weapons and boxes on one mech through Gun and Box, then reads the ammo
 * category, rounds and stats to see which mode is live, with Floatie reading the floating text of
 * the last switch. Mech lab ammo validation and an inferno box's heat explosion are also covered.
 */
using BattleTech;
using BattleTech.Data;
using BattleTech.UI;
using Localize;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    public class MunitionsTests
    {
        /// <summary>
        /// This is only the left button; Click holds LeftShift when it is passed this value, which
        /// is why the name says shift.
        /// </summary>
        private const PointerEventData.InputButton ShiftLeft = PointerEventData.InputButton.Left;
        private readonly CombatGameState combat = new CombatGameState();
        /// <summary>
        /// Gun adds its weapons to this mech and Box adds its boxes, so within a test every weapon
        /// can see every box.
        /// </summary>
        private readonly Mech mech = new Mech { GUID = "attacker" };

        public MunitionsTests()
        {
            // The combat is set on the game instance that CompleteContract also uses, and the mech
            // is listed among the combat's actors.
            UnityGameInstance.BattleTechGame.Combat = combat;
            mech.Combat = combat;
            combat.AllActors.Add(mech);
        }

        // A weapon on the mech with the given def values; its ranges are 4, 5, 10 and 15 hexes.
        private Weapon Gun(WeaponSubType subType, string ammo, float damage, int shots = 1, float instability = 0f, int heat = 0, string tag = null)
        {
            // VolleyDivisor equals the shot count for multi-shot weapons and is 0 otherwise; the
            // LB-X cluster mode is checked against these values after switching back.
            WeaponDef def = new WeaponDef
            {
                WeaponSubType = subType, AmmoCategoryValue = Category(ammo), Damage = damage, ShotsWhenFired = shots, VolleyDivisor = shots > 1 ? shots : 0,
                Instability = instability, HeatGenerated = heat, MinRange = 120f, RangeSplit = new float[] { 150f, 300f, 450f }, MaxRange = 450f
            };
            def.Description.UIName = subType.ToString();
            if (tag != null) def.ComponentTags.Add(tag);
            // InitStats fills the weapon's stats from the def, and then the weapon gets the boxes
            // the mech has so far; boxes made later reach it through Box.
            Weapon weapon = new Weapon(mech, combat, new MechComponentRef { Def = def }, subType.ToString());
            weapon.InitStats();
            weapon.SetAmmoBoxes(mech.ammoBoxes);
            mech.Weapons.Add(weapon);
            return weapon;
        }

        private AmmunitionBox Box(string ammo, int rounds)
        {
            AmmunitionBoxDef def = new AmmunitionBoxDef { Capacity = 10, Ammo = new AmmunitionDef { AmmoCategoryValue = Category(ammo) } };
            // Both the box def and its ammo def get the id Ammunition_ followed by the category
            // name.
            def.Description.Id = def.Ammo.Description.Id = "Ammunition_" + ammo;
            AmmunitionBox box = new AmmunitionBox(mech, combat, new MechComponentRef { Def = def }, ammo);
            // The rounds go straight into the stat; a weapon switched to this category then
            // reports them, for example 4 after moving to AC10Tracer.
            box.StatCollection.Set("CurrentAmmo", rounds);
            mech.ammoBoxes.Add(box);
            // Every existing weapon is linked to the boxes again, so a weapon made before a box
            // still sees it.
            foreach (Weapon weapon in mech.Weapons) weapon.SetAmmoBoxes(mech.ammoBoxes);
            return box;
        }

        // Clicks the weapon's HUD slot (a left click with shift held) and returns the weapon name the slot then shows.
        private string Click(Weapon weapon, PointerEventData.InputButton button = PointerEventData.InputButton.Middle)
        {
            CombatHUDWeaponSlot slot = new CombatHUDWeaponSlot { HUD = new CombatHUD { SelectedActor = mech }, Combat = combat, displayedWeapon = weapon };
            // Shift is held only around this one OnPointerUp and cleared after it, so the next
            // click starts with no keys held.
            if (button == ShiftLeft) Input.KeysHeld.Add(KeyCode.LeftShift);
            slot.OnPointerUp(slot, combat, new PointerEventData { button = button });
            Input.KeysHeld.Clear();
            return slot.WeaponText.text;
        }

        // One weapon of each kind that switches modes, each in its first mode.
        private (Weapon ac, Weapon lbx, Weapon atm, Weapon srm, Weapon rac) OneOfEach()
        {
            // The ATM is an SRM2 told apart by the component_atm tag and ATM ammo, the SRM4 uses
            // NotSet ammo, and the RAC2 makes 1 heat so that its rapid-fire heat can be read.
            return (Gun(WeaponSubType.AC5, "AC5", 5f), Gun(WeaponSubType.LB5X, "LB5X", 1f, shots: 5), Gun(WeaponSubType.SRM2, "ATM", 2f, tag: "component_atm"),
                Gun(WeaponSubType.SRM4, "NotSet", 2f), Gun(WeaponSubType.RAC2, "AC2", 2f, heat: 1));
        }

        private static AmmoCategoryValue Category(string name)
        {
            return AmmoCategoryEnumeration.GetAmmoCategoryByName(name);
        }

        private string Floatie()
        {
            // Only the last message is read, so this gives the floating text of the switch made
            // just before the call.
            return ((AddSequenceToStackMessage)combat.MessageCenter.messages.Last()).sequence.text;
        }

        private void Attack(ICombatant target)
        {
            // The AI's attack order is built with every weapon the mech carries, and the tests
            // then read which ammo each weapon holds.
            AttackEvaluator.MakeAttackOrder(mech, new BehaviorTreeResults { orderInfo = new AttackOrderInfo { TargetUnit = target, Weapons = mech.Weapons } });
        }

        private void CompleteContract()
        {
            // The contract is in the Complete state, and a default MissionResult is passed.
            new Contract { State = Contract.ContractState.Complete, BattleTechGame = UnityGameInstance.BattleTechGame }.CompleteContract(default(MissionResult), false);
        }

        [Fact]
        public void ClickMovesAutocannonToItsNextAmmo()
        {
            Mods.StartExtendedCE();
            Weapon ac = Gun(WeaponSubType.AC10, "AC10", 10f);
            Box("AC10", 5);
            Box("AC10Tracer", 4);
            Box("AC10Precision", 3);

            // Tracer loads the 4 rounds of its box and cuts damage from 10 to 6 per shot.
            Assert.Equal("AC10 [T]", Click(ac));
            Assert.Equal("TRACER AMMO", Floatie());
            Assert.Equal(("AC10Tracer", 4, 6f), (ac.AmmoCategoryValue.Name, ac.CurrentAmmo, ac.DamagePerShot));

            Assert.Equal("AC10 [P]", Click(ac, ShiftLeft));
            // Precision keeps 10 damage and ignores 2 evasive pips.
            Assert.Equal(("AC10Precision", 3, 10f, 2f), (ac.AmmoCategoryValue.Name, ac.CurrentAmmo, ac.DamagePerShot, ac.EvasivePipsIgnored));
        }

        [Fact]
        public void WithTheCustomBundleAClickLeavesTheAmmoAlone()
        {
            Mods.StartExtendedCE(settings => settings["RunningWithCustomBundle"] = true);
            Weapon ac = Gun(WeaponSubType.AC10, "AC10", 10f);
            Box("AC10Tracer", 4);

            Click(ac);

            // Even with a tracer box on board, the AC10 keeps its own ammo and its 10 damage.
            Assert.Equal(("AC10", 10f), (ac.AmmoCategoryValue.Name, ac.DamagePerShot));
        }

        [Fact]
        public void ClickTogglesLBXBetweenClusterAndSlug()
        {
            Mods.StartExtendedCE();
            Weapon lbx = Gun(WeaponSubType.LB10X, "LB10X", 1f, shots: 10, instability: 1f);
            Box("LB10X", 20);
            Box("AC10", 5);
            (string, int, float, int, float, int, float) Mode() => (lbx.AmmoCategoryValue.Name, lbx.CurrentAmmo, lbx.DamagePerShot, lbx.ShotsWhenFired, lbx.Instability(),
                lbx.StatCollection.GetValue<int>("VolleyDivisor"), lbx.StatCollection.GetValue<float>("AccuracyModifier"));

            // Slug fires one shot of 10 from the AC10 box of 5, with instability 10, no volley
            // divisor and accuracy modifier 2; cluster returns to 10 shots of 1 from the 20 LB10X
            // rounds.
            Assert.Equal("LB10X [SS]", Click(lbx));
            Assert.Equal(("AC10", 5, 10f, 1, 10f, 0, 2f), Mode());

            Assert.Equal("LB10X [C]", Click(lbx, ShiftLeft));
            Assert.Equal(("LB10X", 20, 1f, 10, 1f, 10, 0f), Mode());
        }

        [Fact]
        public void ClickCyclesATMThroughERAndHE()
        {
            Mods.StartExtendedCE();
            Weapon atm = Gun(WeaponSubType.SRM6, "ATM", 2f, tag: "component_atm");
            Box("ATM_ER", 4);

            Assert.Equal("SRM6 [ER]", Click(atm));
            Assert.Equal("ER AMMO", Floatie());
            Assert.Equal(("ATM_ER", 4, 1f), (atm.AmmoCategoryValue.Name, atm.CurrentAmmo, atm.DamagePerShot));
            // ER stretches the 150, 300 and 450 m splits by 1.8 to 270, 540 and 810 m and keeps
            // the 120 m minimum; HE shrinks them by 0.6 to 90, 180 and 270 m with no minimum.
            // Damage goes from 2 to 1 with ER and to 3 with HE.
            Assert.Equal(new[] { 120f, 270f, 540f, 810f, 810f }, new[] { atm.MinRange, atm.ShortRange, atm.MediumRange, atm.LongRange, atm.MaxRange });

            Assert.Equal("SRM6 [HE]", Click(atm, ShiftLeft));
            Assert.Equal(("ATM_HE", 3f), (atm.AmmoCategoryValue.Name, atm.DamagePerShot));
            Assert.Equal(new[] { 0f, 90f, 180f, 270f, 270f }, new[] { atm.MinRange, atm.ShortRange, atm.MediumRange, atm.LongRange, atm.MaxRange });
        }

        [Fact]
        public void ClickTogglesSRMBetweenStandardAndInferno()
        {
            Mods.StartExtendedCE();
            Weapon srm = Gun(WeaponSubType.SRM4, "NotSet", 2f);
            Box("SRMInferno", 6);

            Assert.Equal("SRM4 [INF]", Click(srm));
            Assert.Equal("INFERNO AMMO", Floatie());
            // Inferno turns 2 damage per shot into 0 damage and 6 heat; switching back restores 2
            // damage and no heat.
            Assert.Equal(("SRMInferno", 6, 0f, 6f), (srm.AmmoCategoryValue.Name, srm.CurrentAmmo, srm.DamagePerShot, srm.HeatDamagePerShot));

            Assert.Equal("SRM4", Click(srm, ShiftLeft));
            Assert.Equal(("NotSet", 2f, 0f), (srm.AmmoCategoryValue.Name, srm.DamagePerShot, srm.HeatDamagePerShot));
        }

        [Fact]
        public void ClickStepsRapidFireUpOneShot()
        {
            Mods.StartExtendedCE();
            Weapon rac = Gun(WeaponSubType.RAC5, "AC5", 5f, heat: 2);

            // Each rapid-fire step adds a shot, and heat follows the shot count: 2 shots make 4
            // heat and 3 shots make 6, at the RAC5's 2 per shot.
            Assert.Equal("RAC5 [RF2]", Click(rac));
            Assert.Equal("RAPID FIRE x2", Floatie());
            Assert.Equal((2, 4f), (rac.ShotsWhenFired, rac.HeatGenerated));

            Assert.Equal("RAC5 [RF3]", Click(rac, ShiftLeft));
            Assert.Equal((3, 6f), (rac.ShotsWhenFired, rac.HeatGenerated));
        }

        [Fact]
        public void AITurnStartLoadsEachWeaponsOpeningMode()
        {
            Mods.StartExtendedCE();
            var (ac, lbx, atm, srm, rac) = OneOfEach();
            Box("AC5", 8);
            Box("AC5Precision", 4);
            Box("LB5X", 10);
            Box("ATM", 0);
            Box("ATM_ER", 4);
            Box("SRMInferno", 6);
            Box("AC2", 3);
            // The SRM starts this test on inferno, so the next assertions show turn start moving
            // it back to standard.
            Click(srm);

            // At turn start the AI chooses: precision for the AC5, slug for the LB5X (1 shot of
            // 5), and ER for the ATM, since its standard box holds 0 rounds. The SRM goes back to
            // standard (2 damage, no heat) and the RAC2 goes to 3 shots at 3 heat.
            new AITeam { units = { mech } }.TurnActorProcessActivation(mech);

            Assert.Equal("AC5Precision", ac.AmmoCategoryValue.Name);
            Assert.Equal((1, 5f), (lbx.ShotsWhenFired, lbx.DamagePerShot));
            Assert.Equal(("ATM_ER", 810f), (atm.AmmoCategoryValue.Name, atm.MaxRange));
            Assert.Equal((2f, 0f), (srm.DamagePerShot, srm.HeatDamagePerShot));
            Assert.Equal((3, 3f), (rac.ShotsWhenFired, rac.HeatGenerated));
        }

        [Fact]
        public void AIAttackLoadsTheAmmoThatSuitsItsTarget()
        {
            Mods.StartExtendedCE();
            Weapon ac = Gun(WeaponSubType.AC10, "AC10", 10f);
            Weapon atm = Gun(WeaponSubType.SRM6, "ATM", 2f, tag: "component_atm");
            Weapon srm = Gun(WeaponSubType.SRM4, "NotSet", 2f);
            Box("AC10", 5);
            Box("AC10Precision", 3);
            Box("ATM", 4);
            Box("ATM_HE", 4);
            Box("SRMInferno", 6);
            // The ATM's HE rounds reach 270 m, its standard ones 450 m.
            Mech target = new Mech { EvasivePipsCurrent = 2, CurrentPosition = new Vector3(400f, 0f, 0f) };

            // The target at 400 m is past HE reach but within standard range, so the ATM stays
            // standard at 450 m. Its 2 pips draw the AC10 onto precision, which ignores 2 pips,
            // and the SRM loads inferno for 6 heat. The switch is announced as USING
            // AC10Precision.
            Attack(target);

            Assert.Equal(("AC10Precision", 2f), (ac.AmmoCategoryValue.Name, ac.EvasivePipsIgnored));
            Assert.Equal(("ATM", 450f), (atm.AmmoCategoryValue.Name, atm.MaxRange));
            Assert.Equal(("SRMInferno", 6f), (srm.AmmoCategoryValue.Name, srm.HeatDamagePerShot));
            Assert.Contains("USING AC10Precision", combat.MessageCenter.messages.Select(m => ((AddSequenceToStackMessage)m).sequence.text));
        }

        [Theory]
        [InlineData(50f)]
        [InlineData(5f)]
        public void AIAttackFiresLBXClusterAtAMechWithABareLocationBesideAnArmouredHead(float bareStructure)
        {
            Mods.StartExtendedCE();
            Weapon lbx = Gun(WeaponSubType.LB5X, "LB5X", 1f, shots: 5);
            Box("LB5X", 10);
            Box("AC5", 10);
            Mech target = new Mech();
            // The head (location 1) comes first in the target's hit locations, a bare location second.
            target.armor[(int)ArmorLocation.Head] = 9f;
            target.structure[(int)ArmorLocation.Head] = 3f;
            target.armor[2] = 0f;
            target.structure[2] = bareStructure;

            Attack(target);

            // At both 50 and 5 bare structure the LB5X stays on cluster: 5 shots of 1 from the
            // LB5X box.
            Assert.Equal(("LB5X", 5, 1f), (lbx.AmmoCategoryValue.Name, lbx.ShotsWhenFired, lbx.DamagePerShot));
        }

        [Theory]
        [InlineData("click")]
        [InlineData("turn")]
        [InlineData("attack")]
        [InlineData("contract")]
        public void LBX20BackToClusterRestoresItsInstability(string path)
        {
            // With tabletop weapons and components off, slug reads 1 shot, 110 damage and
            // instability 30. Each of the four paths must then return the gun to 6 shots of 21
            // with instability 11.
            Mods.StartExtendedCE(settings => { settings["TabletopWeapons"] = false; settings["TabletopComponents"] = false; });
            Weapon lbx = Gun(WeaponSubType.LB20X, "LB20X", 21f, shots: 6, instability: 11f);
            Box("LB20X", 12);
            Box("AC20", 5);
            Click(lbx);
            Assert.Equal((1, 110f, 30f), (lbx.ShotsWhenFired, lbx.DamagePerShot, lbx.Instability()));

            if (path == "click") Click(lbx);
            if (path == "turn") new AITeam { units = { mech } }.TurnActorProcessActivation(mech);
            // An attack on a bare Vehicle is enough for the AI path to put the LB20X back on
            // cluster.
            if (path == "attack") Attack(new Vehicle());
            if (path == "contract") CompleteContract();

            Assert.Equal((6, 21f, 11f), (lbx.ShotsWhenFired, lbx.DamagePerShot, lbx.Instability()));
        }

        [Fact]
        public void CompletedContractResetsEveryWeaponToItsFirstMode()
        {
            Mods.StartExtendedCE(settings => settings["TabletopComponents"] = false);
            var (ac, lbx, atm, srm, rac) = OneOfEach();
            Box("AC5Tracer", 2);
            foreach (Weapon weapon in mech.Weapons) Click(weapon);
            // After one click each, every weapon is in its second mode: tracer AC5 at 2 damage,
            // slug LB5X at 1 shot, ER ATM at 810 m, inferno SRM at 6 heat and the RAC at 2 shots.
            Assert.Equal((2f, 1, 810f, 6f, 2), (ac.DamagePerShot, lbx.ShotsWhenFired, atm.MaxRange, srm.HeatDamagePerShot, rac.ShotsWhenFired));

            // One completed contract undoes all five switches at once.
            CompleteContract();

            Assert.Equal(("AC5", 5f), (ac.AmmoCategoryValue.Name, ac.DamagePerShot));
            Assert.Equal(("LB5X", 5, 1f), (lbx.AmmoCategoryValue.Name, lbx.ShotsWhenFired, lbx.DamagePerShot));
            Assert.Equal(("ATM", 450f), (atm.AmmoCategoryValue.Name, atm.MaxRange));
            Assert.Equal(("NotSet", 2f, 0f), (srm.AmmoCategoryValue.Name, srm.DamagePerShot, srm.HeatDamagePerShot));
            Assert.Equal((1, 1f), (rac.ShotsWhenFired, rac.HeatGenerated));
        }

        [Fact]
        public void MechLabAcceptsAlternateAmmoAndFlagsMissingAndExtraAmmo()
        {
            Mods.StartExtendedCE();
            DataManager data = new DataManager();
            // Each part's def is registered in the data manager under its id, so the validation
            // can resolve the ref through the same manager.
            MechComponentRef Part(string id, ComponentType type, MechComponentDef def)
            {
                data.ComponentDefs[id] = def;
                return new MechComponentRef { ComponentDefID = id, ComponentDefType = type, DataManager = data };
            }
            MechComponentRef Bin(string ammo)
            {
                data.AmmoDefs[ammo] = new AmmunitionDef { AmmoCategoryValue = Category(ammo) };
                return Part("bin_" + ammo, ComponentType.AmmunitionBox, new AmmunitionBoxDef { AmmoID = ammo });
            }
            MechDef mechDef = new MechDef
            {
                Inventory = new[] {
                    Part("ac2", ComponentType.Weapon, new WeaponDef { AmmoCategoryValue = Category("AC2") }), Bin("AC2Precision"),
                    Part("ac5", ComponentType.Weapon, new WeaponDef { AmmoCategoryValue = Category("AC5") }), Bin("AC10AP")
                }
            };
            Dictionary<MechValidationType, List<Text>> errors = new Dictionary<MechValidationType, List<Text>>();

            // AC2Precision counts as AC2 ammo, but no bin serves the AC5 and no weapon uses
            // AC10AP, so one missing-ammo error and one extra-ammo error are expected.
            new MechValidationRules().ValidateMechHasAppropriateAmmo(data, mechDef, default(MechValidationLevel), null, ref errors);

            Assert.Equal(new[] { "MISSING AMMO: This 'Mech does not have an undamaged AC5 Ammo Bin" }, errors[MechValidationType.MissingAmmo].Select(t => t.ToString()));
            Assert.Equal(new[] { "EXTRA AMMO: This 'Mech carries unusable AC10AP Ammo" }, errors[MechValidationType.ExtraAmmo].Select(t => t.ToString()));
        }

        [Fact]
        public void InfernoBoxOverHalfFullExplodesIntoHeat()
        {
            Mods.StartExtendedCE(settings => settings["TabletopComponents"] = false);
            AmmunitionBox inferno = Box("SRMInferno", 6);
            inferno.componentDef.CanExplode = true;
            // Sequence 7 is registered so that the hit info's attackSequenceId finds it when the
            // box is destroyed.
            combat.AttackDirector.attackSequences[7] = new AttackDirector.AttackSequence();

            // The box holds 6 of its 10 rounds, over half full; the test expects 36 heat on the
            // mech and the mech's GUID among the sequence's heat-damage targets.
            inferno.DamageComponent(new WeaponHitInfo { attackSequenceId = 7 }, ComponentDamageLevel.Destroyed, true);

            Assert.Equal(36, mech.CurrentHeat);
            Assert.Equal(new[] { "attacker" }, combat.AttackDirector.attackSequences[7].heatDamageTargetIds);
        }
    }
}
