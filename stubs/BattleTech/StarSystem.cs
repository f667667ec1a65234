// Stand-in for a star system in the campaign.
namespace BattleTech
{
    public class StarSystem
    {
        public string ID;
        public int JumpDistance;
        public StarSystemDef Def;

        public FactionValue OwnerValue { get { return Def.OwnerValue; } }
    }
}
