// Stand-in for the game's UI manager.
using System.Runtime.CompilerServices;

namespace BattleTech.UI
{
    public class UIManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PoolAllModules()
        {
        }
    }
}
