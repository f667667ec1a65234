// Stand-in for the game's attack director: its attack sequences by id and its cache of random rolls, taken in order.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BattleTech
{
    public class AttackDirector
    {
        public class AttackSequence
        {
            public int id;
            public AbstractActor attacker;
            public ICombatant chosenTarget;
            public List<string> allAffectedTargetIds = new List<string>();
            public readonly List<string> critTargetIds = new List<string>();
            public readonly List<string> knockdownTargetIds = new List<string>();
            public readonly List<string> heatDamageTargetIds = new List<string>();

            public void FlagAttackScoredCrit(string targetGUID, Weapon weapon, AmmunitionBox ammoBox)
            {
                critTargetIds.Add(targetGUID);
            }

            public void FlagAttackCausedKnockdown(string targetGUID)
            {
                knockdownTargetIds.Add(targetGUID);
            }

            public void FlagAttackDidHeatDamage(string targetGUID)
            {
                heatDamageTargetIds.Add(targetGUID);
            }

            /// <summary>
            /// The game adjusts this roll for the team's recent streak of misses; this stub returns
            /// the roll unchanged and ignores the team.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public float GetCorrectedRoll(float roll, Team team)
            {
                return roll;
            }

            // Rolls each of the weapon's shots against the chance, taking the rolls from the director's cache.
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void GetIndividualHits(ref WeaponHitInfo hitInfo, int groupIdx, int weaponIdx, Weapon weapon, float toHitChance)
            {
                hitInfo.hits = attacker.Combat.AttackDirector.GetRandomFromCache(hitInfo, weapon.ShotsWhenFired).Count(roll => roll < toHitChance);
            }
        }

        public readonly Dictionary<int, AttackSequence> attackSequences = new Dictionary<int, AttackSequence>();
        public readonly List<float> randomCache = new List<float>();

        public AttackSequence GetAttackSequence(int sequenceId)
        {
            attackSequences.TryGetValue(sequenceId, out AttackSequence sequence);
            return sequence;
        }

        public float[] GetRandomFromCache(WeaponHitInfo hitInfo, int amount)
        {
            float[] rolls = randomCache.Take(amount).ToArray();
            randomCache.RemoveRange(0, amount);
            return rolls;
        }
    }
}
