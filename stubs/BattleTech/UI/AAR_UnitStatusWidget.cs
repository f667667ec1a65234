// Stand-in for the game's after-action unit panel: the campaign, unit result and contract it shows the pilot's experience from, and the experience it shows as earned.
using System.Runtime.CompilerServices;

namespace BattleTech.UI
{
    public class AAR_UnitStatusWidget
    {
        public SimGameState simState;
        public UnitResult UnitData;
        public Contract contract;
        public int shownXPEarned;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FillInPilotData(int xpEarned)
        {
            shownXPEarned = xpEarned;
        }
    }
}
