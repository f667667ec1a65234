// Stand-in for the game's AI attack evaluator.
using System.Runtime.CompilerServices;

namespace BattleTech
{
    public static class AttackEvaluator
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BehaviorTreeResults MakeAttackOrder(AbstractActor unit, BehaviorTreeResults results)
        {
            return results;
        }
    }
}
