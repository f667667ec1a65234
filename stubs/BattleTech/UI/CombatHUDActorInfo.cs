// Stand-in for the game's HUD actor info panel.
using System.Runtime.CompilerServices;

namespace BattleTech.UI
{
    public class CombatHUDActorInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshEvasiveDisplay()
        {
        }
    }
}
