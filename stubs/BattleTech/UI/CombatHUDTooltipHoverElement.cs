// Stand-in for the game's HUD tooltip: the total modifier and the listed modifier lines.
using System.Collections.Generic;
using Localize;

namespace BattleTech.UI
{
    public class CombatHUDTooltipHoverElement
    {
        public int BasicModifierInt;
        public List<Text> DebuffStrings = new List<Text>();
    }
}
