// Stand-in for the game's button tooltip: its content for each button state.
using System.Collections.Generic;

namespace BattleTech.UI.Tooltips
{
    public class HBSTooltipHBSButton
    {
        public readonly Dictionary<ButtonState, HBSTooltipStateData> stateData = new Dictionary<ButtonState, HBSTooltipStateData>();

        public void SetStateDataForButtonState(ButtonState state, HBSTooltipStateData data)
        {
            stateData[state] = data;
        }
    }
}
