// Stand-in for the game's movement preview status line.
using System.Runtime.CompilerServices;

namespace BattleTech.UI
{
    public class MoveStatusPreview
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisplayPreviewStatus()
        {
        }
    }
}
