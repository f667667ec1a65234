// Stand-in for a faction as the game enumerates it.
namespace BattleTech
{
    public class FactionValue
    {
        public bool IsClan;
    }
}
