// Stand-in for the game's UI colour constants: the weapon range tick mark colours.
namespace BattleTech.UI
{
    public class UILookAndColorConstants
    {
        public UIColorRef TickMarkOptimal = new UIColorRef();
        public UIColorRef TickMarkNonOptimal = new UIColorRef();
        public UIColorRef TickMarkTargetedOptimal = new UIColorRef();
        public UIColorRef TickMarkTargetedNonOptimal = new UIColorRef();
    }
}
