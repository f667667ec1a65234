// Stand-in for the game's pilot voice events.
namespace BattleTech
{
    public enum VOEvents
    {
        Mech_Engine_Heat
    }
}
