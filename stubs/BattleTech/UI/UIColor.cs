// Stand-in for the game's named UI colours.
namespace BattleTech.UI
{
    public enum UIColor
    {
        White,
        WhiteHalf,
        Red,
        Gold
    }
}
