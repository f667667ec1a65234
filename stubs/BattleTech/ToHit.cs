// Stand-in for the game's to-hit calculator. It models no to-hit rules of its own: each modifier is the statistic the
// parts' effects change where there is one (weapon and attacker accuracy, enemy effects), the constant the parts set
// where there is one (stood up, indirect fire), the whole elevation levels of the height difference, the moving-pip
// modifier of the target's evasive pips, and 0 otherwise; the total is their sum, and the chance is the base chance
// before modifiers.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace BattleTech
{
    public class ToHit
    {
        private CombatGameState combat;

        public ToHit(CombatGameState combat)
        {
            this.combat = combat;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetToHitChance(AbstractActor attacker, Weapon weapon, ICombatant target, Vector3 attackPosition, Vector3 targetPosition, int numTargets, MeleeAttackType meleeAttackType, bool isMoraleAttack)
        {
            // The stub always passes a base chance of 1 and a clear line of fire, and ignores
            // numTargets and meleeAttackType; the game's chance starts from the attacker's own
            // base chance and is then moved by the modifiers.
            return GetUMChance(1f, GetAllModifiers(attacker, weapon, target, attackPosition, targetPosition, LineOfFireLevel.LOFClear, isMoraleAttack));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetUMChance(float baseChance, float totalModifiers)
        {
            // totalModifiers is ignored here, whereas in the game the chance rises or falls with
            // the summed modifiers.
            return baseChance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetAllModifiers(AbstractActor attacker, Weapon weapon, ICombatant target, Vector3 attackPosition, Vector3 targetPosition, LineOfFireLevel lofLevel, bool isCalledShot)
        {
            bool indirect = lofLevel < LineOfFireLevel.LOFObstructed && weapon.IndirectFireCapable;
            return GetRangeModifier(weapon, attackPosition, targetPosition) + GetCoverModifier(attacker, target, lofLevel)
                + GetSelfSpeedModifier(attacker) + GetSelfSprintedModifier(attacker) + GetSelfArmMountedModifier(weapon)
                + GetStoodUpModifier(attacker) + GetHeightModifier(attackPosition.y, targetPosition.y) + GetHeatModifier(attacker)
                + GetSelfTerrainModifier(attackPosition, false) + GetTargetTerrainModifier(target, targetPosition, false)
                + GetTargetSpeedModifier(target, weapon) + GetTargetSizeModifier(target) + GetTargetShutdownModifier(target, false)
                + GetTargetProneModifier(target, false) + GetWeaponAccuracyModifier(attacker, weapon) + GetAttackerAccuracyModifier(attacker)
                + GetEnemyEffectModifier(target, weapon) + GetRefireModifier(weapon) + GetTargetDirectFireModifier(target, indirect)
                + GetIndirectModifier(attacker, indirect) + GetMoraleAttackModifier(target, isCalledShot);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetAllModifiersDescription(AbstractActor attacker, Weapon weapon, ICombatant target, Vector3 attackPosition, Vector3 targetPosition, LineOfFireLevel lofLevel, bool isCalledShot)
        {
            // Always empty in this stub; the game builds a readable list of the to-hit modifiers.
            return "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetAllMeleeModifiers(Mech attacker, ICombatant target, Vector3 targetPosition, MeleeAttackType meleeAttackType)
        {
            return GetSelfSpeedModifier(attacker) + GetSelfSprintedModifier(attacker) + GetTargetTerrainModifier(target, targetPosition, true)
                + GetTargetSizeModifier(target) + GetTargetShutdownModifier(target, true) + GetTargetProneModifier(target, true)
                + GetEnemyEffectModifier(target, attacker.MeleeWeapon) + GetMeleeChassisToHitModifier(attacker, meleeAttackType) + GetDFAModifier(meleeAttackType);
        }

        public float GetRangeModifier(Weapon weapon, Vector3 attackPosition, Vector3 targetPosition)
        {
            return GetRangeModifierForDist(weapon, Vector3.Distance(attackPosition, targetPosition));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetRangeModifierForDist(Weapon weapon, float dist) { return 0f; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetHeightModifier(float attackerY, float targetY)
        {
            // Whole levels the target stands above the attacker (below: negative); no level height read, no levels.
            float levelHeight = combat.Constants.ToHit.ToHitElevationLevelHeight;
            return levelHeight > 0f ? (int)((targetY - attackerY) / levelHeight) : 0f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetSelfArmMountedModifier(Weapon weapon) { return 0f; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetStoodUpModifier(AbstractActor attacker) { return attacker.StoodUpThisRound ? combat.Constants.ToHit.ToHitSelfStoodUp : 0f; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetTargetSpeedModifier(ICombatant target, Weapon weapon)
        {
            // Each evasive pip the target holds reads the next moving-pip modifier.
            AbstractActor actor = target as AbstractActor;
            return actor != null && actor.EvasivePipsCurrent > 0 ? combat.Constants.ToHit.ToHitMovingPipUMs[actor.EvasivePipsCurrent - 1] : 0f;
        }

        public float GetCoverModifier(AbstractActor attacker, ICombatant target, LineOfFireLevel lofLevel) { return 0f; }

        public float GetSelfSpeedModifier(AbstractActor attacker) { return 0f; }

        public float GetSelfSprintedModifier(AbstractActor attacker) { return 0f; }

        public float GetHeatModifier(AbstractActor attacker) { return 0f; }

        public float GetSelfTerrainModifier(Vector3 attackPosition, bool isMelee) { return 0f; }

        public float GetTargetTerrainModifier(ICombatant target, Vector3 targetPosition, bool isMelee) { return 0f; }

        public float GetTargetSizeModifier(ICombatant target) { return 0f; }

        public float GetTargetShutdownModifier(ICombatant target, bool isMelee) { return 0f; }

        public float GetTargetProneModifier(ICombatant target, bool isMelee) { return 0f; }

        public float GetWeaponAccuracyModifier(AbstractActor attacker, Weapon weapon) { return weapon.StatCollection.GetValue<float>("AccuracyModifier"); }

        public float GetAttackerAccuracyModifier(AbstractActor attacker) { return attacker.StatCollection.GetValue<float>("AccuracyModifier"); }

        public float GetEnemyEffectModifier(ICombatant target, Weapon weapon) { return target.StatCollection.GetValue<float>("ToHitThisActor"); }

        public float GetRefireModifier(Weapon weapon) { return 0f; }

        public float GetTargetDirectFireModifier(ICombatant target, bool isIndirect) { return 0f; }

        public float GetIndirectModifier(AbstractActor attacker, bool isIndirect) { return isIndirect ? combat.Constants.ToHit.ToHitIndirect : 0f; }

        public float GetMoraleAttackModifier(ICombatant target, bool isMoraleAttack) { return 0f; }

        public float GetMeleeChassisToHitModifier(AbstractActor attacker, MeleeAttackType meleeAttackType) { return 0f; }

        public float GetDFAModifier(MeleeAttackType meleeAttackType) { return 0f; }
    }
}
