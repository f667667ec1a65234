// Stand-in for the game's visibility cache of a unit: the line of fire to each target.
using System.Collections.Generic;

namespace BattleTech
{
    public class VisibilityCache
    {
        public class TargetVisibility
        {
            public LineOfFireLevel LineOfFireLevel;
        }

        public readonly Dictionary<ICombatant, TargetVisibility> targets = new Dictionary<ICombatant, TargetVisibility>();

        public TargetVisibility VisibilityToTarget(ICombatant target)
        {
            return targets.TryGetValue(target, out TargetVisibility visibility) ? visibility : new TargetVisibility();
        }
    }
}
