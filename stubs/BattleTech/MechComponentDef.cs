// Stand-in for the game's component definition.
using HBS.Collections;

namespace BattleTech
{
    public class MechComponentDef
    {
        public DescriptionDef Description { get; set; } = new DescriptionDef();
        public TagSet ComponentTags { get; set; } = new TagSet();
        public int InventorySize { get; set; } = 1;
        public bool CanExplode { get; set; }
        public float CriticalChanceMultiplier { get; set; } = 1f;
        public EffectData[] statusEffects { get; set; } = new EffectData[0];
    }
}
