// Stand-in for the game's armour locations (only the head is named by the parts).
namespace BattleTech
{
    public enum ArmorLocation
    {
        None,
        Head
    }
}
