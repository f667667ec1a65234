// Stand-in for the CustomAmmoCategories mod's to-hit modifier registry: other mods register named to-hit modifiers, kept here by id and evaluated by id.
using System;
using System.Collections.Generic;
using BattleTech;
using UnityEngine;

namespace CustAmmoCategories
{
    public class ToHitModifier
    {
        public string name;
        public bool ranged;
        public bool melee;
        public Func<ToHit, AbstractActor, Weapon, ICombatant, Vector3, Vector3, LineOfFireLevel, MeleeAttackType, bool, float> modifier;
        public Func<ToHit, AbstractActor, Weapon, ICombatant, Vector3, Vector3, LineOfFireLevel, MeleeAttackType, bool, string> dname;
    }

    public static class ToHitModifiersHelper
    {
        public static Dictionary<string, ToHitModifier> modifiers = new Dictionary<string, ToHitModifier>();

        public static void registerModifier(string id, string name, bool ranged, bool melee, Func<ToHit, AbstractActor, Weapon, ICombatant, Vector3, Vector3, LineOfFireLevel, MeleeAttackType, bool, float> modifier, Func<ToHit, AbstractActor, Weapon, ICombatant, Vector3, Vector3, LineOfFireLevel, MeleeAttackType, bool, string> dname)
        {
            modifiers[id] = new ToHitModifier { name = name, ranged = ranged, melee = melee, modifier = modifier, dname = dname };
        }

        public static float evaluateModifier(string id, ToHit toHit, AbstractActor attacker, Weapon weapon, ICombatant target, Vector3 attackPos, Vector3 targetPos, LineOfFireLevel lof, MeleeAttackType meleeType, bool isCalled)
        {
            return modifiers[id].modifier(toHit, attacker, weapon, target, attackPos, targetPos, lof, meleeType, isCalled);
        }
    }
}
