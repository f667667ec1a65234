// Stand-in for the game's sequence stack: the attack sequences playing.
using System.Collections.Generic;
using System.Linq;

namespace BattleTech
{
    public class StackManager
    {
        public readonly List<AttackDirector.AttackSequence> attackSequences = new List<AttackDirector.AttackSequence>();

        public AttackDirector.AttackSequence GetAnyAttackSequence() { return attackSequences.FirstOrDefault(); }
    }
}
