// Stand-in for the game's pilot voice mood switch.
namespace BattleTech
{
    public enum AudioSwitch_dialog_dark_light
    {
        combat
    }
}
