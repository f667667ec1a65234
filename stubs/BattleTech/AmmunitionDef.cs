// Stand-in for the game's ammunition definition.
namespace BattleTech
{
    public class AmmunitionDef
    {
        public DescriptionDef Description { get; set; } = new DescriptionDef();
        public AmmoCategoryValue AmmoCategoryValue { get; set; }
    }
}
