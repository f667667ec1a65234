// Stand-in for the game's mech statistics rules.
using System.Runtime.CompilerServices;

namespace BattleTech
{
    public static class MechStatisticsRules
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CalculateTonnage(MechDef mechDef, ref float currentValue) { }
    }
}
