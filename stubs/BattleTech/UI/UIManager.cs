// Stand-in for the game's UI manager: its colour constants.
using System.Runtime.CompilerServices;

namespace BattleTech.UI
{
    public class UIManager
    {
        public UILookAndColorConstants UILookAndColorConstants = new UILookAndColorConstants();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PoolAllModules()
        {
        }
    }
}
