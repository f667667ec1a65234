/*
 * Checks the run movement rules under ExtendedCE. Walks and runs earn pips from the moving-target
 * table, and a run still lets the mech fire while storing a penalty of 2 for the next turn. The
 * move preview names walk or run with its penalty, and firing before moving uses last turn's
 * penalty. Combat and Unit are internal so other test classes can build the same setup. The last
 * test restarts the mod with the setting off and expects no ambusher bonus and no mod patch on the
 * four movement methods.
 */
using BattleTech;
using BattleTech.UI;
using Extended_CE.Functionality;
using HarmonyLib;
using UnityEngine;
using Xunit;
using static Extended_CE.BTComponents;

namespace Tests
{
    public class RunRulesTests
    {
        // A combat whose constants have loaded, so 002's to-hit and moving-target tables are in place.
        internal static CombatGameState Combat()
        {
            CombatGameState combat = new CombatGameState();
            combat.Constants.FromJSON("{}");
            return combat;
        }

        internal static Mech Unit(CombatGameState combat, string uid, params string[] abilities)
        {
            Pilot pilot = new Pilot { pilotDef = new PilotDef() };
            foreach (string id in abilities) pilot.pilotDef.AbilityDefs.Add(new AbilityDef { Description = new DescriptionDef { Id = id } });
            // InitAbilities runs after the ability defs are added, so the pilot has the listed
            // abilities.
            pilot.InitAbilities();
            // The store is static, so each Unit call gives its uid a fresh TTRuleInfo that
            // replaces anything an earlier test left under the same uid.
            MechTTRuleInfo.MechTTStatStore[uid] = new TTRuleInfo();
            return new Mech { uid = uid, Combat = combat, pilot = pilot, CurrentPosition = new Vector3(0f, 0f, 0f) };
        }

        private static Weapon Laser(Mech parent)
        {
            // The ranges split at 100, 200 and 300 m, so the targets placed 90 m away sit in the
            // first band.
            WeaponDef def = new WeaponDef { Type = WeaponType.NotSet, WeaponSubType = WeaponSubType.MediumLaser, RangeSplit = new[] { 100f, 200f, 300f }, MaxRange = 300f };
            Weapon weapon = new Weapon(parent, parent.Combat, new MechComponentRef { Def = def }, "laser");
            weapon.InitStats();
            return weapon;
        }

        private static string Preview(AbstractActor actor, MoveType moveType)
        {
            MoveStatusPreview preview = new MoveStatusPreview();
            preview.DisplayPreviewStatus(actor, moveType);
            return preview.MoveTypeText.text;
        }

        [Fact]
        public void WalkAndRunEarnThePipsOfTheMovingTargetTable()
        {
            Mods.StartExtendedCE();
            Mech mech = Unit(Combat(), "rr-pips");

            // 5 hexes of 30 pass 61 and 121; 9 hexes stop one metre short of 271.
            Assert.Equal(2, mech.GetEvasivePipsResult(150f, false, false, false));
            Assert.Equal(3, mech.GetEvasivePipsResult(270f, false, true, false));
        }

        [Fact]
        public void RunLeavesMechAbleToFireWithRunPenalty()
        {
            Mods.StartExtendedCE();
            Mech mech = Unit(Combat(), "rr-run");

            // The sprint completes under the mech's own uid, so its penalty lands in that uid's
            // store entry.
            mech.OnSprintComplete("rr-run", 1);

            Assert.True(mech.CanFireAfterSprint);
            Assert.Equal(2f, MechTTRuleInfo.MechTTStatStore["rr-run"].PreviousTurnMoveMalus);
        }

        [Fact]
        public void PreviewNamesWalkOrRunWithItsPenalty()
        {
            Mods.StartExtendedCE();
            Mech mech = Unit(Combat(), "rr-preview");

            // Walk carries +1 and run carries +2, the same 2 that a finished run stores.
            Assert.Equal("WALK +1", Preview(mech, MoveType.Walking));
            Assert.Equal("RUN +2", Preview(mech, MoveType.Sprinting));
        }

        [Fact]
        public void ShootingBeforeMovingUsesPreviousTurnsMovementPenalty()
        {
            Mods.StartExtendedCE();
            CombatGameState combat = Combat();
            Mech mech = Unit(combat, "rr-t8a", "AbilityDefT8A");
            Mech target = Unit(combat, "rr-t8a-target");
            target.CurrentPosition = new Vector3(90f, 0f, 0f);
            Weapon laser = Laser(mech);

            // Last turn's run, then this turn the mech has not moved.
            mech.OnSprintComplete("rr-t8a", 1);
            // The sprint leaves the mech marked as moved, so the flag is cleared to stand for a
            // new turn with no move yet.
            mech.HasMovedThisRound = false;

            // Firing from where it stands: the previous turn's run penalty.
            combat.ToHit.GetAllModifiersDescription(mech, laser, target, mech.CurrentPosition, target.CurrentPosition, LineOfFireLevel.LOFClear, false);
            Assert.Equal("WALK +2", Preview(mech, MoveType.Walking));

            // Firing from elsewhere is a move first: the walk penalty.
            combat.ToHit.GetAllModifiersDescription(mech, laser, target, new Vector3(30f, 0f, 0f), target.CurrentPosition, LineOfFireLevel.LOFClear, false);
            Assert.Equal("WALK +1", Preview(mech, MoveType.Walking));
        }

        [Fact]
        public void RunRulesOffPatchesNoneOfTheFourAndTurnsRoleBonusesOff()
        {
            Mods.StartExtendedCE();
            CombatGameState combat = Combat();
            Mech ambusher = Unit(combat, "rr-ambusher");
            Mech target = Unit(combat, "rr-ambusher-target");
            target.CurrentPosition = new Vector3(90f, 0f, 0f);
            Weapon laser = Laser(ambusher);
            // An ambusher yet to fire: its role gives -2 where role bonuses are on.
            TacticalGameChanges.UnitRoleStore["rr-ambusher"] = TacticalGameChanges.UnitRole.Ambusher;
            TacticalGameChanges.AmbushersYetToFire.Add("rr-ambusher");
            float Modifiers() => combat.ToHit.GetAllModifiers(ambusher, laser, target, ambusher.CurrentPosition, target.CurrentPosition, LineOfFireLevel.LOFClear, false);

            // With run rules on, the ambusher's role gives -2 against the target 90 m away.
            Assert.Equal(-2f, Modifiers());

            // Restarting the mod with run rules off drops the role bonus to 0 for the same units
            // and laser.
            Mods.StartExtendedCE(settings => settings["UsingRunMovementRules"] = false);
            Assert.Equal(0f, Modifiers());
            foreach (var method in new[] {
                AccessTools.Method(typeof(MoveStatusPreview), nameof(MoveStatusPreview.DisplayPreviewStatus)),
                AccessTools.Method(typeof(Mech), nameof(Mech.OnSprintComplete)),
                AccessTools.Method(typeof(Mech), nameof(Mech.OnMoveComplete)),
                AccessTools.Method(typeof(Mech), nameof(Mech.GetEvasivePipsResult)) })
            {
                // Comparing with != true passes both when a method has no patch info and when the
                // mod's id is not among its owners.
                Assert.True(Harmony.GetPatchInfo(method)?.Owners.Contains("BEX.BattleTech.Extended_CE") != true);
            }
        }
    }
}
