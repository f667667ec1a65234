// Stand-in for the game's ability definition; FromJSON reads a def's JSON text into it.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace BattleTech
{
    public class AbilityDef
    {
        public enum TargetingType
        {
            NotSet,
            SelfTarget
        }

        public enum ActivationTiming
        {
            NotSet,
            InitPhase
        }

        public enum SpecialRules
        {
            None
        }

        public DescriptionDef Description { get; set; } = new DescriptionDef();
        public string ShortDesc { get; set; }
        public TargetingType Targeting { get; set; }
        public ActivationTiming ActivationTime { get; set; }
        public int ActivationCooldown { get; set; }
        public List<EffectData> EffectData { get; set; } = new List<EffectData>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FromJSON(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }
    }
}
