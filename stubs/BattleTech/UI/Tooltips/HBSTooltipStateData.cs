// Stand-in for the game's tooltip content: the object it describes.
namespace BattleTech.UI.Tooltips
{
    public class HBSTooltipStateData
    {
        public object data;
    }
}
