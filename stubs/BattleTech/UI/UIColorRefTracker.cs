// Stand-in for the game's UI element that follows a named colour.
namespace BattleTech.UI
{
    public class UIColorRefTracker
    {
        public UIColor colorRef;

        public void SetUIColor(UIColor color)
        {
            colorRef = color;
        }
    }
}
