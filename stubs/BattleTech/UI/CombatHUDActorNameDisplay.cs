// Stand-in for the game's HUD actor name plate.
using System.Runtime.CompilerServices;

namespace BattleTech.UI
{
    public class CombatHUDActorNameDisplay
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshInfo(VisibilityLevel visLevel)
        {
        }
    }
}
