// Stand-in for a faction's definition: its display name and enumerated value.
namespace BattleTech
{
    public class FactionDef
    {
        public string Name;
        public FactionValue FactionValue;
    }
}
