// Stand-in for a definition's description.
namespace BattleTech
{
    public class DescriptionDef
    {
        public string Details;
    }
}
