// Stand-in for the game's after-action unit panel: the campaign, unit result and contract it shows the pilot's experience from.
using System.Runtime.CompilerServices;

namespace BattleTech.UI
{
    public class AAR_UnitStatusWidget
    {
        public SimGameState simState;
        public UnitResult UnitData;
        public Contract contract;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FillInPilotData(int xpEarned)
        {
        }
    }
}
