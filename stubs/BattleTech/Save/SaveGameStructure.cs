// Stand-in for the game's save game structure.
using System.Runtime.CompilerServices;

namespace BattleTech.Save.SaveGameStructure
{
    public class SaveGameStructure
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetFailedToSavePopup() { }
    }
}
