// Stand-in for a faction as the game enumerates it.
namespace BattleTech
{
    public class FactionValue
    {
        public int ID;
        public string Name;
        public bool IsRealFaction;
        public FactionDef FactionDef;
        public bool IsClan;
    }
}
