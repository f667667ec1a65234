/*
 * Checks the to-hit chance under ExtendedCE. Each modifier point lowers the chance by one 2d6
 * target-number step, and target numbers above 12 or at 2 or below give 0 or 1. Targeting dummies
 * and unhittable targets override the roll, and death from above rolls piloting only against
 * standing mechs. Melee modifiers add the piloting gap to effects and clamp at zero unless the
 * constants allow negatives. Tests build their units with the CoreTests helpers and read chances
 * through Chance or straight from combat.ToHit.
 */
using BattleTech;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HitChanceTests
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets its own combat.
        /// </summary>
        private readonly CombatGameState combat = new CombatGameState();

        public HitChanceTests()
        {
            Mods.StartExtendedCE();
        }

        /// <summary>
        /// The attacker's chance with the weapon (a death from above for the DFA weapon) against
        /// the target 30 m away, whose enemy effects add the modifier points.
        /// </summary>
        private float Chance(Mech attacker, Weapon weapon, AbstractActor target, float modifier = 0f)
        {
            // Each call sets the target's ToHitThisActor stat to this call's modifier, so the same
            // target can be reused with different points.
            target.CurrentPosition = new Vector3(30f, 0f, 0f);
            target.StatCollection.Set("ToHitThisActor", modifier);
            // Only a DFASelf weapon is passed as a DFA melee attack; every other weapon passes
            // NotSet.
            return combat.ToHit.GetToHitChance(attacker, weapon, target, attacker.CurrentPosition, target.CurrentPosition, 1,
                weapon.Type == WeaponType.DFASelf ? MeleeAttackType.DFA : MeleeAttackType.NotSet, false);
        }

        [Fact]
        public void ChanceDropsOneTwoDiceStepPerModifierPoint()
        {
            // Gunnery 5 is tabletop skill 4: 4 or more on 2d6 is 33 rolls in 36, 5 is 30, 6 is 26.
            Mech attacker = CoreTests.Mech(combat, "attacker", gunnery: 5);
            Weapon weapon = CoreTests.Weapon(attacker, WeaponType.COIL);
            Mech target = CoreTests.Mech(combat, "target");
            // Zero, one and two points give target numbers 4, 5 and 6 for the skill-4 attacker.
            Assert.Equal(new[] { 33 / 36f, 30 / 36f, 26 / 36f }, new[] { Chance(attacker, weapon, target), Chance(attacker, weapon, target, 1f), Chance(attacker, weapon, target, 2f) });

            // The game's chance from a base chance: 33 in 36 is the target number 4.
            Assert.Equal(new[] { 33 / 36f, 30 / 36f, 26 / 36f }, new[] { combat.ToHit.GetUMChance(33 / 36f, 0f), combat.ToHit.GetUMChance(33 / 36f, 1f), combat.ToHit.GetUMChance(33 / 36f, 2f) });
        }

        [Fact]
        public void TargetNumberAboveTwelveNeverHitsAndTwoOrLessAlwaysHits()
        {
            // Gunnery 1 is tabletop skill 8, gunnery 10 is 0.
            Mech rookie = CoreTests.Mech(combat, "rookie", gunnery: 1);
            Mech ace = CoreTests.Mech(combat, "ace", gunnery: 10);
            Mech target = CoreTests.Mech(combat, "target");
            // Rookie skill 8 plus 4 points is 12, a double six only, 1 in 36; plus 5 is 13, out of
            // reach, so 0. Ace skill 0 plus 2 is 2, met by every roll, so 1; plus 3 is 3, missed
            // only on a double one, 35 in 36.
            Assert.Equal(1 / 36f, Chance(rookie, CoreTests.Weapon(rookie, WeaponType.COIL), target, 4f));
            Assert.Equal(0f, Chance(rookie, CoreTests.Weapon(rookie, WeaponType.COIL), target, 5f));
            Assert.Equal(1f, Chance(ace, CoreTests.Weapon(ace, WeaponType.COIL), target, 2f));
            Assert.Equal(35 / 36f, Chance(ace, CoreTests.Weapon(ace, WeaponType.COIL), target, 3f));

            // A chance of 1 in 36 is target number 12, and one more point gives 13, so 0; a chance
            // of 1 is 2 or less, and minus 3 stays there, so 1.
            Assert.Equal(0f, combat.ToHit.GetUMChance(1 / 36f, 1f));
            Assert.Equal(1f, combat.ToHit.GetUMChance(1f, -3f));
        }

        [Fact]
        public void TargetingDummyIsAlwaysHitAndUnhittableTargetNever()
        {
            Mech attacker = CoreTests.Mech(combat, "attacker");
            Weapon weapon = CoreTests.Weapon(attacker, WeaponType.COIL);
            Mech target = CoreTests.Mech(combat, "target");
            // Unhittable alone gives 0; with the dummy flag also set, the chance is 1 even at 20
            // points.
            target.StatCollection.AddStatistic("GuaranteeUnhittable", true);
            Assert.Equal(0f, Chance(attacker, weapon, target));
            target.StatCollection.AddStatistic("IsTargetingDummy", true);
            Assert.Equal(1f, Chance(attacker, weapon, target, 20f));
        }

        [Fact]
        public void DeathFromAboveRollsPilotingAgainstStandingMechsOnly()
        {
            // Piloting 5 is tabletop skill 4; the target pilot's one better piloting is +1.
            Mech attacker = CoreTests.Mech(combat, "attacker", gunnery: 1, piloting: 5);
            Weapon dfa = CoreTests.Weapon(attacker, WeaponType.DFASelf);
            attacker.DFAWeapon = dfa;
            Mech mech = CoreTests.Mech(combat, "mech", piloting: 6);
            // Piloting skill 4, plus 1 for the target pilot's better piloting, plus the 1 effect
            // point makes 6, which is 26 in 36.
            Assert.Equal(26 / 36f, Chance(attacker, dfa, mech, 1f));

            Vehicle vehicle = new Vehicle { uid = "vehicle", Combat = combat, pilot = new Pilot() };
            // A vehicle, and then the same mech once shut down, both give 19 in 20 rather than the
            // piloting roll's 26 in 36.
            Assert.Equal(19 / 20f, Chance(attacker, dfa, vehicle, 1f));
            mech.IsShutDown = true;
            Assert.Equal(19 / 20f, Chance(attacker, dfa, mech, 1f));
        }

        [Fact]
        public void MeleeModifiersSumThePilotingGapAndEffectsClampedAtZero()
        {
            Mech attacker = CoreTests.Mech(combat, "attacker", piloting: 4);
            attacker.MeleeWeapon = CoreTests.Weapon(attacker, WeaponType.Melee);
            Mech target = CoreTests.Mech(combat, "target", piloting: 7);
            target.StatCollection.AddStatistic("ToHitThisActor", 1f);
            // Piloting 4 against 7 is a gap of 3, and the 1 effect point makes 4.
            Assert.Equal(4f, combat.ToHit.GetAllMeleeModifiers(attacker, target, target.CurrentPosition, MeleeAttackType.NotSet));

            target.pilot.Piloting = 2;
            // A gap of -2 against piloting 2, plus the 1 effect point, is -1, which is clamped to
            // 0; allowing a negative total lets the -1 stand on the next line.
            Assert.Equal(0f, combat.ToHit.GetAllMeleeModifiers(attacker, target, target.CurrentPosition, MeleeAttackType.NotSet));
            combat.Constants.ResolutionConstants = new CombatGameConstants.ResolutionConstantsDef { AllowTotalNegativeModifier = true };
            Assert.Equal(-1f, combat.ToHit.GetAllMeleeModifiers(attacker, target, target.CurrentPosition, MeleeAttackType.NotSet));
        }
    }
}
