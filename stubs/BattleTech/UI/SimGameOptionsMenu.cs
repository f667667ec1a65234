// Stand-in for the game's options menu: whether saving is allowed and the save button's tooltip.
using System.Runtime.CompilerServices;
using BattleTech.UI.Tooltips;

namespace BattleTech.UI
{
    public class SimGameOptionsMenu
    {
        public HBSTooltipHBSButton saveTooltip = new HBSTooltipHBSButton();

        // Saving needs a campaign.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanSave()
        {
            return UnityGameInstance.BattleTechGame.Simulation != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSaveTooltip()
        {
        }
    }
}
