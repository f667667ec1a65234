// Stand-in for the game's terrain design mask.
namespace BattleTech
{
    public class DesignMaskDef
    {
        public BaseDescriptionDef Description { get; set; } = new BaseDescriptionDef();
        public bool grantsGuarded { get; set; }
    }
}
