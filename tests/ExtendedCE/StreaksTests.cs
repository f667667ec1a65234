/*
 * Tests the streak and AMS rules inside attack resolution. Hits appends the given rolls to the
 * attack director's random cache and runs GetIndividualHits for one weapon, so those rolls decide
 * the hits. StreakVolley turns on the streak breaker and gives the attacker's team a breaking
 * value that forces the streak SRM4's volley to hit or miss; Launch then drives the missile effect
 * to see what actually flies. AttackOnTwoAMS installs the combat globally, adds both units to
 * AllActors and gives the target two operating AMS in the static MechTTStatStore, which the tests
 * read after an attack and after OnActivationEnd.
 */
using BattleTech;
using System.Linq;
using Xunit;
using static Extended_CE.BTComponents;

namespace Tests
{
    public class StreaksTests
    {
        /// <summary>
        /// ShotsWhenFired 4 gives the weapon four shots, matching the four rolls each test seeds.
        /// </summary>
        private static Weapon Weapon(Mech parent, WeaponType type, WeaponSubType subType, params string[] tags)
        {
            WeaponDef def = new WeaponDef { Type = type, WeaponSubType = subType };
            foreach (string tag in tags) def.ComponentTags.Add(tag);
            Weapon weapon = new Weapon(parent, parent.Combat, new MechComponentRef { Def = def }, subType.ToString());
            weapon.StatCollection.AddStatistic("ShotsWhenFired", 4);
            return weapon;
        }

        // The number of the weapon's shots that hit, rolled from the given rolls.
        private static int Hits(AttackDirector.AttackSequence attack, Weapon weapon, float toHitChance, params float[] rolls)
        {
            // Rolls are appended to the cache, so they are seeded just before the call that
            // consumes them.
            attack.attacker.Combat.AttackDirector.randomCache.AddRange(rolls);
            WeaponHitInfo hitInfo = new WeaponHitInfo();
            // hitInfo is filled through ref; its hits field is the count returned.
            attack.GetIndividualHits(ref hitInfo, 0, 0, weapon, toHitChance);
            return hitInfo.hits;
        }

        // A streak launcher's volley, its one roll corrected by the streak breaker to a sure hit (1) or miss (-1).
        private static (AttackDirector.AttackSequence, Weapon) StreakVolley(float streakBreaking)
        {
            // With PlayerHasStreakBreaker off the team's value leaves rolls unchanged, so it is
            // switched on here.
            Mods.StartExtendedCE(settings => settings["PlayerHasStreakBreaker"] = true);
            CombatGameState combat = RunRulesTests.Combat();
            Mech attacker = RunRulesTests.Unit(combat, "st-streak");
            // The breaking value is subtracted from the raw roll: 1 takes a roll of 0.95 to -0.05,
            // below any chance, so it hits; -1 takes 0.1 to 1.1, above any chance, so it misses.
            attacker.team = new Team { StreakBreakingValue = streakBreaking };
            AttackDirector.AttackSequence attack = new AttackDirector.AttackSequence { attacker = attacker, chosenTarget = RunRulesTests.Unit(combat, "st-streak-target") };
            return (attack, Weapon(attacker, WeaponType.Missile, WeaponSubType.SRM4, "component_streak"));
        }

        private static MissileLauncherEffect Launch(Weapon weapon)
        {
            // missileCount 4 matches the four LaunchMissile calls; missilesLaunched counts only
            // those the volley's result lets fly.
            MissileLauncherEffect effect = new MissileLauncherEffect { weapon = weapon, missileCount = 4 };
            for (int i = 0; i < 4; i++) effect.LaunchMissile();
            return effect;
        }

        [Fact]
        public void StreakVolleyThatHitsLandsAllItsMissiles()
        {
            (AttackDirector.AttackSequence attack, Weapon streak) = StreakVolley(1f);

            // At 30% one of these four rolls would hit on its own.
            Assert.Equal(4, Hits(attack, streak, 0.3f, 0.1f, 0.5f, 0.7f, 0.95f));
            // A volley that hit launches all four missiles and the effect reports completion.
            MissileLauncherEffect effect = Launch(streak);
            Assert.Equal(4, effect.missilesLaunched);
            Assert.True(effect.AllMissilesComplete());
        }

        [Fact]
        public void StreakVolleyThatMissesLaunchesNoneAndItsEffectCompletes()
        {
            (AttackDirector.AttackSequence attack, Weapon streak) = StreakVolley(-1f);

            // At 90% three of these four rolls would hit on their own.
            Assert.Equal(0, Hits(attack, streak, 0.9f, 0.1f, 0.5f, 0.7f, 0.95f));
            // A missed streak volley launches nothing, yet AllMissilesComplete still reports true
            // with zero launched.
            MissileLauncherEffect effect = Launch(streak);
            Assert.Equal(0, effect.missilesLaunched);
            Assert.True(effect.AllMissilesComplete());
        }

        // An attacker and a target with two working AMS, in the running combat.
        private static (Mech, AttackDirector.AttackSequence) AttackOnTwoAMS(string uid)
        {
            Mods.StartExtendedCE();
            CombatGameState combat = RunRulesTests.Combat();
            // The units are created in this combat, which is also installed as the game's running
            // combat.
            UnityGameInstance.BattleTechGame.Combat = combat;
            Mech attacker = RunRulesTests.Unit(combat, uid);
            Mech target = RunRulesTests.Unit(combat, uid + "-target");
            // Both units are added to AllActors; OnActivationEnd's AMS report and counts are read
            // from the target's entry afterwards.
            combat.AllActors.AddRange(new[] { attacker, target });
            // The store is keyed by uid, so the target's entry is reached through its uid.
            MechTTRuleInfo.MechTTStatStore[target.uid].OperatingAMS = 2;
            return (attacker, new AttackDirector.AttackSequence { attacker = attacker, chosenTarget = target });
        }

        [Fact]
        public void MissileAttackFiresAnUnusedAMSCountedAtActivationEnd()
        {
            (Mech attacker, AttackDirector.AttackSequence attack) = AttackOnTwoAMS("st-ams");
            TTRuleInfo target = MechTTRuleInfo.MechTTStatStore["st-ams-target"];

            // An LRM attack marks the target's AMS as fired during hit resolution, before any
            // activation ends.
            Hits(attack, Weapon(attacker, WeaponType.LRM, WeaponSubType.LRM10), 0.5f, 0.1f, 0.2f, 0.3f, 0.4f);
            Assert.True(target.AMSFired);

            // Activation end turns the fired flag into one used AMS, clears the flag and posts one
            // report on the target: 1 used of 2 operating.
            attacker.OnActivationEnd("st-ams", 1);
            Assert.False(target.AMSFired);
            Assert.Equal(1, target.AMSUsedThisTurn);
            // Single() also proves exactly one sequence message was posted.
            ShowActorInfoSequence floatie = attacker.Combat.MessageCenter.messages.OfType<AddSequenceToStackMessage>().Single().sequence;
            Assert.Same(attack.chosenTarget, floatie.actor);
            Assert.Equal("1 AMS FIRED OF 2", floatie.text);
        }

        [Fact]
        public void NonMissileAttackLeavesTheAMSAlone()
        {
            (Mech attacker, AttackDirector.AttackSequence attack) = AttackOnTwoAMS("st-laser");

            // A laser goes through the same hit path, but the target's AMS is not fired, so
            // activation end counts nothing and posts no message.
            Hits(attack, Weapon(attacker, WeaponType.NotSet, WeaponSubType.MediumLaser), 0.5f, 0.1f, 0.2f, 0.3f, 0.4f);
            attacker.OnActivationEnd("st-laser", 1);

            Assert.False(MechTTRuleInfo.MechTTStatStore["st-laser-target"].AMSFired);
            Assert.Equal(0, MechTTRuleInfo.MechTTStatStore["st-laser-target"].AMSUsedThisTurn);
            Assert.Empty(attacker.Combat.MessageCenter.messages);
        }
    }
}
