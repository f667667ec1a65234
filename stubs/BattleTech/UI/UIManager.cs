// Stand-in for the game's UI manager: its colour constants.
namespace BattleTech.UI
{
    public class UIManager
    {
        public UILookAndColorConstants UILookAndColorConstants = new UILookAndColorConstants();
    }
}
