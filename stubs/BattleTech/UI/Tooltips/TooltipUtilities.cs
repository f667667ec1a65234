// Stand-in for the game's tooltip helpers.
namespace BattleTech.UI.Tooltips
{
    public static class TooltipUtilities
    {
        public static HBSTooltipStateData GetStateDataFromObject(object obj)
        {
            return new HBSTooltipStateData { data = obj };
        }
    }
}
