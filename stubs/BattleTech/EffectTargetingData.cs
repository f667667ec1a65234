// Stand-in for the game's effect targeting settings.
namespace BattleTech
{
    public class EffectTargetingData
    {
        public EffectTriggerType effectTriggerType;
        public int triggerLimit;
        public int extendDurationOnTrigger;
        public AbilityDef.SpecialRules specialRules;
        public AuraEffectType auraEffectType;
        public EffectTargetType effectTargetType;
        public bool alsoAffectCreator;
        public float range;
        public bool forcePathRebuild;
        public bool forceVisRebuild;
        public bool showInTargetPreview;
        public bool showInStatusPanel;
        public bool hideApplicationFloatie;
    }
}
