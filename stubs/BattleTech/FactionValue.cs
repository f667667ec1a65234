// Stand-in for the game's faction.
namespace BattleTech
{
    public class FactionValue
    {
        public bool IsClan { get; set; }
    }
}
