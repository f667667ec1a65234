// Stand-in for the game's UI button states.
namespace BattleTech.UI
{
    public enum ButtonState
    {
        Disabled
    }
}
