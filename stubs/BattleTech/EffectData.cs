// Stand-in for the game's effect definition.
using Newtonsoft.Json;

namespace BattleTech
{
    public class EffectData
    {
        public EffectNature nature;
        public EffectType effectType;
        public EffectTargetingData targetingData;
        public DescriptionDef Description;
        public EffectDurationData durationData;
        public StatisticEffectData statisticData;
        public VFXEffectData vfxData;

        public static EffectData CreateCopy(EffectData source)
        {
            return JsonConvert.DeserializeObject<EffectData>(JsonConvert.SerializeObject(source));
        }
    }
}
