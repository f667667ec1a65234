// Stand-in for the game's line-of-fire rules: the attacker's line of fire to the target as its visibility cache holds it.
using UnityEngine;

namespace BattleTech
{
    public class LineOfFire
    {
        public LineOfFireLevel GetLineOfFire(AbstractActor source, Vector3 sourcePosition, ICombatant target, Vector3 targetPosition, Vector3 targetRotation, out Vector3 collisionWorldPos)
        {
            collisionWorldPos = targetPosition;
            return source.VisibilityCache.VisibilityToTarget(target).LineOfFireLevel;
        }
    }
}
