// Stand-in for the game's save game structure: whether it built its failed-to-save popup.
using System.Runtime.CompilerServices;

namespace BattleTech.Save.SaveGameStructure
{
    public class SaveGameStructure
    {
        public bool failedToSavePopupBuilt;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetFailedToSavePopup() { failedToSavePopupBuilt = true; }
    }
}
