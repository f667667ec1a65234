// Stand-in for the game's toggle button: its checked state.
namespace BattleTech.UI
{
    public class UIToggle
    {
        public bool isChecked;
    }
}
