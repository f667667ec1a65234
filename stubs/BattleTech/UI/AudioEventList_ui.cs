// Stand-in for the game's UI sound events.
namespace BattleTech.UI
{
    public enum AudioEventList_ui
    {
        ui_enemy_activate,
        ui_generic_select,
        cmd_icon_cancel
    }
}
